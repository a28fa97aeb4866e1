/*
 * Writes an internal message to one active colleague and sends it at once. The constructor fills
 * the recipient list and lays out three labelled fields through Dialog.DodajPole, which shares the
 * vertical offset y. The Send handler checks the input and shows any problem in the red label,
 * leaving the dialog open. It closes with OK only after the send succeeds. An iKsorisException is
 * logged and shown, and the user can retry.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.WiadomosciWewnetrzne;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.CommonForms.WiadmosciWewnetrzne
{
    /// <summary>
    /// Nowa wiadomość wewnętrzna do wybranego pracownika, wysyłana od razu (WiadomoscWewnetrzna.Wyslij).
    /// </summary>
    public class WiadomoscWewnetrznaNowaForm : Form
    {
        private readonly ComboBox cbAdresat = new ComboBox();
        private readonly TextBox tbTemat = new TextBox();
        private readonly TextBox tbTresc = new TextBox();
        private readonly Button btnWyslij = new Button();
        private readonly Button btnAnuluj = new Button();
        private readonly Label labelKomunikat = new Label();

        public WiadomoscWewnetrznaNowaForm()
        {
            cbAdresat.Name = "cbAdresat";
            tbTemat.Name = "tbTemat";
            tbTresc.Name = "tbTresc";
            btnWyslij.Name = "btnWyslij";
            labelKomunikat.Name = "labelKomunikat";
            Dialog.Ustaw(this, "{nowa_wiadomosc}".Translate("Nowa wiadomość"), new Size(460, 300));

            // y is passed by reference to every DodajPole call, so the order of those calls
            // decides the order of the fields.
            int y = 12;
            // DropDownList blocks free typing, so SelectedItem is always an entry from the list or
            // null.
            cbAdresat.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAdresat.DisplayMember = nameof(Pracownik.ImieNazwisko);
            // Inactive employees and the logged-in user are left out. ToList takes a snapshot when
            // the dialog opens. If nobody qualifies, SelectedItem stays null and Send shows the
            // validation message.
            cbAdresat.DataSource = Pracownik.Pracownicy.Where(p => p.Aktywny && p.Id != Pracownik.Zalogowany.Id).ToList();
            Dialog.DodajPole(this, "{adresat}".Translate("Adresat"), cbAdresat, ref y, 100, 348);
            Dialog.DodajPole(this, "{temat}".Translate("Temat"), tbTemat, ref y, 100, 348);
            tbTresc.Multiline = true;
            tbTresc.ScrollBars = ScrollBars.Vertical;
            tbTresc.Height = 160;
            Dialog.DodajPole(this, "{tresc}".Translate("Treść"), tbTresc, ref y, 100, 348);

            labelKomunikat.Location = new Point(12, 268);
            labelKomunikat.Size = new Size(250, 30);
            labelKomunikat.ForeColor = Color.DarkRed;
            Controls.Add(labelKomunikat);

            btnWyslij.Text = "{wyslij}".Translate("Wyślij");
            btnWyslij.Location = new Point(280, 264);
            btnWyslij.Click += BtnWyslij_Click;
            Controls.Add(btnWyslij);

            btnAnuluj.Text = "{anuluj}".Translate("Anuluj");
            btnAnuluj.Location = new Point(370, 264);
            btnAnuluj.DialogResult = DialogResult.Cancel;
            Controls.Add(btnAnuluj);

            CancelButton = btnAnuluj;
        }

        private void BtnWyslij_Click(object sender, EventArgs e)
        {
            var adresat = cbAdresat.SelectedItem as Pracownik;
            // A subject or body made only of whitespace counts as empty, just like a recipient
            // that was not chosen.
            if (adresat == null || string.IsNullOrWhiteSpace(tbTemat.Text) || string.IsNullOrWhiteSpace(tbTresc.Text))
            {
                labelKomunikat.Text = "{wybierz_adresata_podaj_temat_i_tresc}".Translate("Wybierz adresata, podaj temat i treść");
                return;
            }
            try
            {
                // The subject is trimmed, but the body is kept exactly as typed so its leading
                // spaces and line breaks survive.
                var wiadomosc = new WiadomoscWewnetrzna
                {
                    Temat = tbTemat.Text.Trim(),
                    Tresc = tbTresc.Text,
                    PracownicyDoIds = new[] { adresat.Id }
                };
                wiadomosc.Wyslij();
                // DialogResult is set only after Wyslij returns normally, so a thrown exception
                // leaves the form open with the input intact.
                DialogResult = DialogResult.OK;
            }
            catch (iKsorisException exc)
            {
                // Only iKsorisException is caught here; any other exception type propagates out of
                // the click handler.
                exc.log();
                exc.Show(this);
            }
        }
    }
}
