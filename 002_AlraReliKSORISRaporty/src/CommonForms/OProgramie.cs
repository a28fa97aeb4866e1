/*
 * Shows a fixed-size about dialog with one label that lists the program name, program version,
 * database version, database name and licence holder, and one OK button. Every value is read once
 * in the constructor, so the text does not change while the dialog stays open.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.CommonForms
{
    /// <summary>
    /// Informacje o programie: wersja programu i bazy, baza danych, licencja.
    /// </summary>
    public class OProgramie : Form
    {
        public OProgramie()
        {
            Dialog.Ustaw(this, "{o_programie}".Translate("O programie"), new Size(400, 190));

            Version v = Assembly.GetEntryAssembly() != null ? Assembly.GetEntryAssembly().GetName().Version : Assembly.GetExecutingAssembly().GetName().Version;
            var opis = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(376, 130),
                Text = "iKSORIS - Raporty" + Environment.NewLine + Environment.NewLine
                    + "{wersja}".Translate("Wersja") + ": " + v.Major + "." + v.Minor + "." + v.Build + Environment.NewLine
                    + "{wersja_bazy}".Translate("Wersja bazy") + ": " + WersjaBazy.AktualnaWersja.Text + Environment.NewLine
                    + "{baza_danych}".Translate("Baza danych") + ": " + Config.DB_Database + Environment.NewLine
                    + "{licencja_dla}".Translate("Licencja dla") + ": " + DaneFirmy.Aktualne.Firma.LicencjaDla
            };
            Controls.Add(opis);

            var btnOK = new Button { Text = "OK", Location = new Point(310, 150), DialogResult = DialogResult.OK };
            Controls.Add(btnOK);
            // One button serves as both AcceptButton and CancelButton, so Enter and Esc both close
            // the dialog with DialogResult.OK.
            AcceptButton = btnOK;
            CancelButton = btnOK;
        }
    }
}
