/*
 * Edits the name, notes and public flag of the SzablonRaportu passed in, and saves it. The fields
 * start from the object's current values. On Save the name is checked, the values are written onto
 * that same object and its Save is called. Only a successful save closes the dialog with OK. The
 * caller's object is changed in place, so after a failed save it already holds the edited values
 * while the dialog stays open.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Raporty;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    /// <summary>
    /// Nazwa, uwagi i widoczność szablonu raportu; OK zapisuje szablon.
    /// </summary>
    public class SzablonRaportuForm : Form
    {
        /// <summary>
        /// The same instance the caller passed in; edits land directly on it.
        /// </summary>
        private readonly SzablonRaportu _Szablon;
        private readonly TextBox tbNazwa = new TextBox();
        private readonly TextBox tbUwagi = new TextBox();
        private readonly CheckBox cbPubliczny = new CheckBox();
        private readonly Button btnZapisz = new Button();
        private readonly Button btnAnuluj = new Button();
        private readonly Label labelKomunikat = new Label();

        public SzablonRaportuForm(SzablonRaportu szablon)
        {
            tbNazwa.Name = "tbNazwa";
            tbUwagi.Name = "tbUwagi";
            cbPubliczny.Name = "cbPubliczny";
            btnZapisz.Name = "btnZapisz";
            btnAnuluj.Name = "btnAnuluj";
            labelKomunikat.Name = "labelKomunikat";
            _Szablon = szablon;

            Dialog.Ustaw(this, "{szablon_raportu}".Translate("Szablon raportu"), new Size(420, 230));

            Controls.Add(new Label { Text = "{nazwa}".Translate("Nazwa"), Location = new Point(12, 15), AutoSize = true });
            tbNazwa.Location = new Point(100, 12);
            tbNazwa.Width = 305;
            tbNazwa.Text = szablon.Nazwa;
            Controls.Add(tbNazwa);

            Controls.Add(new Label { Text = "{uwagi}".Translate("Uwagi"), Location = new Point(12, 45), AutoSize = true });
            tbUwagi.Location = new Point(100, 42);
            tbUwagi.Size = new Size(305, 100);
            tbUwagi.Multiline = true;
            tbUwagi.Text = szablon.Uwagi;
            Controls.Add(tbUwagi);

            cbPubliczny.Text = "{publiczny}".Translate("Publiczny");
            cbPubliczny.Location = new Point(100, 150);
            cbPubliczny.AutoSize = true;
            cbPubliczny.Checked = szablon.Publiczny;
            Controls.Add(cbPubliczny);

            // Shows the validation message at the bottom left, next to the buttons.
            labelKomunikat.Location = new Point(12, 190);
            labelKomunikat.Size = new Size(210, 30);
            labelKomunikat.ForeColor = Color.DarkRed;
            Controls.Add(labelKomunikat);

            btnZapisz.Text = "{zapisz}".Translate("Zapisz");
            btnZapisz.Location = new Point(230, 190);
            btnZapisz.Click += BtnZapisz_Click;
            Controls.Add(btnZapisz);

            btnAnuluj.Text = "{anuluj}".Translate("Anuluj");
            btnAnuluj.Location = new Point(320, 190);
            btnAnuluj.DialogResult = DialogResult.Cancel;
            Controls.Add(btnAnuluj);

            // Enter runs the same validation and save as the Zapisz button.
            AcceptButton = btnZapisz;
            CancelButton = btnAnuluj;
        }

        private void BtnZapisz_Click(object sender, EventArgs e)
        {
            // A name that is empty or only whitespace is rejected before any field is written. The
            // message appears in the label and the dialog stays open.
            if (string.IsNullOrWhiteSpace(tbNazwa.Text))
            {
                labelKomunikat.Text = "{podaj_nazwe}".Translate("Podaj nazwę");
                return;
            }
            try
            {
                // The name is trimmed, while the notes are stored exactly as typed.
                _Szablon.Nazwa = tbNazwa.Text.Trim();
                _Szablon.Uwagi = tbUwagi.Text;
                _Szablon.Publiczny = cbPubliczny.Checked;
                _Szablon.Save();
                // Set only after Save returns, so a failed save leaves the dialog open for another
                // attempt.
                DialogResult = DialogResult.OK;
            }
            catch (iKsorisException exc)
            {
                // Only iKsorisException is handled here, by logging it and showing it over this
                // dialog. Any other exception leaves the click handler unhandled.
                exc.log();
                exc.Show(this);
            }
        }
    }
}
