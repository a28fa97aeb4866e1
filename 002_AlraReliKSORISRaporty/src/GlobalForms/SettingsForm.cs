/*
 * Shows the setting file names supplied through Names and returns the one the user picks. Setting
 * Names copies the strings into the list and selects the first entry. FileName reads the current
 * selection. OK, Enter or a double-click closes the dialog with DialogResult.OK only when
 * something is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    /// <summary>
    /// Wybór jednego z kilku plików ustawień AppSettings*.xml przy starcie programu.
    /// </summary>
    public class SettingsForm : Form
    {
        private readonly ListBox listPliki = new ListBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnAnuluj = new Button();

        /// <summary>
        /// Nazwy plików do wyboru
        /// </summary>
        public List<string> Names
        {
            get
            {
                var names = new List<string>();
                foreach (var item in listPliki.Items)
                    names.Add((string)item);
                return names;
            }
            set
            {
                listPliki.Items.Clear();
                foreach (var name in value)
                    listPliki.Items.Add(name);
                // With the first entry selected, Enter confirms at once. An empty list leaves
                // nothing selected, so OK has no effect.
                if (listPliki.Items.Count > 0)
                    listPliki.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Wybrany plik
        /// </summary>
        public string FileName
        {
            // Returns null when nothing is selected.
            get { return listPliki.SelectedItem as string; }
        }

        public SettingsForm()
        {
            // Centered on the screen instead of on a parent window, which is what Dialog.Ustaw
            // does by default.
            Dialog.Ustaw(this, "Wybór ustawień", new Size(340, 260), FormStartPosition.CenterScreen);

            listPliki.Location = new Point(12, 12);
            listPliki.Size = new Size(316, 200);
            listPliki.DoubleClick += (s, e) => Zatwierdz();
            Controls.Add(listPliki);

            btnOK.Text = "OK";
            btnOK.Location = new Point(160, 225);
            btnOK.Click += (s, e) => Zatwierdz();
            Controls.Add(btnOK);

            btnAnuluj.Text = "Anuluj";
            btnAnuluj.Location = new Point(250, 225);
            btnAnuluj.DialogResult = DialogResult.Cancel;
            Controls.Add(btnAnuluj);

            AcceptButton = btnOK;
            CancelButton = btnAnuluj;
        }

        private void Zatwierdz()
        {
            // This guard keeps the dialog open when nothing is selected. A caller that gets OK
            // therefore always finds a non-null FileName.
            if (FileName != null)
                DialogResult = DialogResult.OK;
        }
    }
}
