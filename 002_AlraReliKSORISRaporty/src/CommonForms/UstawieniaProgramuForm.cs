/*
 * Edits four values kept on ConfigRaporty: the language, whether the report preview opens
 * maximised, and the preview width and height. The constructor copies the current values into the
 * controls, and only the Save handler writes them back, so Cancel leaves ConfigRaporty as it was.
 * The asterisk on the language label points to the footnote saying that this change applies after
 * a restart.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.CommonForms
{
    /// <summary>
    /// Ustawienia programu zapisywane w pliku ustawień: język i okno podglądu raportu.
    /// </summary>
    public class UstawieniaProgramuForm : Form
    {
        private readonly ComboBox cbJezyk = new ComboBox();
        private readonly CheckBox cbPodgladMaksymalny = new CheckBox();
        private readonly NumericUpDown nudSzerokosc = new NumericUpDown();
        private readonly NumericUpDown nudWysokosc = new NumericUpDown();

        public UstawieniaProgramuForm()
        {
            Dialog.Ustaw(this, "{ustawienia}".Translate("Ustawienia"), new Size(360, 200));

            Controls.Add(new Label { Text = "{jezyk}".Translate("Język") + " *", Location = new Point(12, 15), AutoSize = true });
            cbJezyk.Location = new Point(180, 12);
            // The combo keeps its default editable style, so a language code that is not in the
            // list can still be typed in. Text, not SelectedItem, is used both to load the value
            // and to save it.
            cbJezyk.Items.AddRange(new object[] { "pl", "en" });
            cbJezyk.Text = ConfigRaporty.Jezyk;
            Controls.Add(cbJezyk);

            cbPodgladMaksymalny.Text = "{podglad_zmaksymalizowany}".Translate("Podgląd zmaksymalizowany");
            cbPodgladMaksymalny.Location = new Point(12, 45);
            cbPodgladMaksymalny.AutoSize = true;
            cbPodgladMaksymalny.Checked = ConfigRaporty.W_Podglad_Maximized;
            Controls.Add(cbPodgladMaksymalny);

            Controls.Add(new Label { Text = "{podglad_szerokosc}".Translate("Podgląd - szerokość"), Location = new Point(12, 78), AutoSize = true });
            nudSzerokosc.Location = new Point(180, 75);
            // NumericUpDown allows 0-100 by default, so Maximum has to be raised before Value is
            // assigned. A stored width such as 1280 would otherwise throw
            // ArgumentOutOfRangeException. Minimum stays at 0, so a negative stored value throws
            // as well.
            nudSzerokosc.Maximum = 10000;
            nudSzerokosc.Value = ConfigRaporty.W_Podglad_Width;
            Controls.Add(nudSzerokosc);

            Controls.Add(new Label { Text = "{podglad_wysokosc}".Translate("Podgląd - wysokość"), Location = new Point(12, 108), AutoSize = true });
            nudWysokosc.Location = new Point(180, 105);
            nudWysokosc.Maximum = 10000;
            nudWysokosc.Value = ConfigRaporty.W_Podglad_Height;
            Controls.Add(nudWysokosc);

            Controls.Add(new Label { Text = "* " + "{zmiana_po_ponownym_uruchomieniu}".Translate("zmiana po ponownym uruchomieniu programu"), Location = new Point(12, 138), AutoSize = true });

            var btnZapisz = new Button { Text = "{zapisz}".Translate("Zapisz"), Location = new Point(180, 165) };
            // Save runs a handler rather than carrying a DialogResult, so the values are written
            // before the form closes.
            btnZapisz.Click += BtnZapisz_Click;
            Controls.Add(btnZapisz);
            var btnAnuluj = new Button { Text = "{anuluj}".Translate("Anuluj"), Location = new Point(270, 165), DialogResult = DialogResult.Cancel };
            Controls.Add(btnAnuluj);
            AcceptButton = btnZapisz;
            CancelButton = btnAnuluj;
        }

        private void BtnZapisz_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only entry keeps the previous language. Other entries are
            // trimmed: " en " is stored as "en".
            if (!string.IsNullOrWhiteSpace(cbJezyk.Text))
                ConfigRaporty.Jezyk = cbJezyk.Text.Trim();
            ConfigRaporty.W_Podglad_Maximized = cbPodgladMaksymalny.Checked;
            // DecimalPlaces is left at 0, so Value holds a whole number and the int cast loses
            // nothing.
            ConfigRaporty.W_Podglad_Width = (int)nudSzerokosc.Value;
            ConfigRaporty.W_Podglad_Height = (int)nudWysokosc.Value;
            // Setting DialogResult on a modal form closes it, which is the only way Save closes
            // the dialog.
            DialogResult = DialogResult.OK;
        }
    }
}
