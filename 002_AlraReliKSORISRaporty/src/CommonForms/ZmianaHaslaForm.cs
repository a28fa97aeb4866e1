/*
 * Changes the password of the logged-in employee using three masked fields: old password, new
 * password and repeat. The Change handler first compares the new password with the repeat locally
 * and reports a mismatch in the red label. Only when they match does it pass the old and new
 * passwords to Pracownik.Zalogowany.ZmienHaslo. Success closes the dialog with OK, while an
 * iKsorisException is logged and shown and the dialog stays open.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.CommonForms.Pracownicy
{
    /// <summary>
    /// Zmiana hasła zalogowanego pracownika (Pracownik.ZmienHaslo).
    /// </summary>
    public class ZmianaHaslaForm : Form
    {
        private readonly TextBox tbStareHaslo = new TextBox();
        private readonly TextBox tbNoweHaslo = new TextBox();
        private readonly TextBox tbPowtorzHaslo = new TextBox();
        private readonly Button btnZmien = new Button();
        private readonly Button btnAnuluj = new Button();
        private readonly Label labelKomunikat = new Label();

        public ZmianaHaslaForm()
        {
            tbStareHaslo.Name = "tbStareHaslo";
            tbNoweHaslo.Name = "tbNoweHaslo";
            tbPowtorzHaslo.Name = "tbPowtorzHaslo";
            btnZmien.Name = "btnZmien";
            btnAnuluj.Name = "btnAnuluj";
            labelKomunikat.Name = "labelKomunikat";
            Dialog.Ustaw(this, "{zmiana_hasla}".Translate("Zmiana hasła"), new Size(380, 160));

            int y = 12;
            // UseSystemPasswordChar masks the typed characters with the system password character.
            tbStareHaslo.UseSystemPasswordChar = true;
            Dialog.DodajPole(this, "{stare_haslo}".Translate("Stare hasło"), tbStareHaslo, ref y, 140, 228, 32);
            tbNoweHaslo.UseSystemPasswordChar = true;
            Dialog.DodajPole(this, "{nowe_haslo}".Translate("Nowe hasło"), tbNoweHaslo, ref y, 140, 228, 32);
            tbPowtorzHaslo.UseSystemPasswordChar = true;
            Dialog.DodajPole(this, "{powtorz_haslo}".Translate("Powtórz hasło"), tbPowtorzHaslo, ref y, 140, 228, 32);

            labelKomunikat.Location = new Point(12, 124);
            labelKomunikat.Size = new Size(180, 30);
            labelKomunikat.ForeColor = Color.DarkRed;
            Controls.Add(labelKomunikat);

            btnZmien.Text = "{zmien}".Translate("Zmień");
            btnZmien.Location = new Point(200, 120);
            btnZmien.Click += BtnZmien_Click;
            Controls.Add(btnZmien);

            btnAnuluj.Text = "{anuluj}".Translate("Anuluj");
            btnAnuluj.Location = new Point(290, 120);
            btnAnuluj.DialogResult = DialogResult.Cancel;
            Controls.Add(btnAnuluj);

            // Enter triggers Change and Esc triggers Cancel.
            AcceptButton = btnZmien;
            CancelButton = btnAnuluj;
        }


        private void BtnZmien_Click(object sender, EventArgs e)
        {
            // The comparison is ordinal and case-sensitive: "Abc" and "abc" do not match. Two
            // empty fields count as equal and are passed on to ZmienHaslo.
            if (tbNoweHaslo.Text != tbPowtorzHaslo.Text)
            {
                labelKomunikat.Text = "{hasla_nie_sa_zgodne}".Translate("Hasła nie są zgodne");
                return;
            }
            try
            {
                // Only the old and new passwords are passed on; the repeated one is used solely
                // for the local check above.
                Pracownik.Zalogowany.ZmienHaslo(tbStareHaslo.Text, tbNoweHaslo.Text);
                // DialogResult is reached only if ZmienHaslo does not throw, so a rejected old
                // password keeps the dialog open.
                DialogResult = DialogResult.OK;
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
        }
    }
}
