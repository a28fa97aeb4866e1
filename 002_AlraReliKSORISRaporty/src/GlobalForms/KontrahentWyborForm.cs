/*
 * Lets the user pick one contractor from a list that is loaded in full when the form first loads
 * and is narrowed as text is typed into the search box. The Kontrahent property works in both
 * directions. If it is set before the form is shown, the record with the same Id is preselected.
 * When the form closes with OK, Kontrahent is replaced by the list's selection, which can be null.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.Tools.Common;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    /// <summary>
    /// Wybór kontrahenta (filtry nabywcy, odbiorcy, klienta...): lista zawężana wpisanym tekstem
    /// </summary>
    public class KontrahentWyborForm : XtraForm
    {
        private TextBox tbSzukaj;
        private ListBox lbKontrahenci;
        private Button btnOK;
        private Button btnAnuluj;
        /// <summary>
        /// Holds the full, unfiltered list. Pokaz always filters from it, so changing the search
        /// text never runs another query.
        /// </summary>
        private List<Kontrahent> _Wszyscy = new List<Kontrahent>();

        public KontrahentWyborForm()
        {
            tbSzukaj = new TextBox { Dock = DockStyle.Top };
            lbKontrahenci = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Nazwa" };
            btnOK = new Button { Text = "{ok}".Translate("OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            btnAnuluj = new Button { Text = "{anuluj}".Translate("Anuluj"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel panelPrzyciski = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            panelPrzyciski.Controls.Add(btnOK);
            panelPrzyciski.Controls.Add(btnAnuluj);

            // Docked controls are laid out in reverse order of addition. The Fill list box, added
            // first, therefore takes whatever space the top search box and the bottom button panel
            // leave.
            Controls.Add(lbKontrahenci);
            Controls.Add(tbSzukaj);
            Controls.Add(panelPrzyciski);
            Text = "{kontrahent}".Translate("Kontrahent");
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(500, 400);
            AcceptButton = btnOK;
            CancelButton = btnAnuluj;

            tbSzukaj.TextChanged += (s, e) => Pokaz();
            // A double-click closes the form only when an item is selected. The FormClosing
            // handler then copies that selection into Kontrahent.
            lbKontrahenci.DoubleClick += (s, e) => { if (lbKontrahenci.SelectedItem != null) DialogResult = DialogResult.OK; };
            FormClosing += KontrahentWyborForm_FormClosing;
        }

        public Kontrahent Kontrahent { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The data is fetched with an empty filter, so every record GetData returns for it
            // becomes available for searching.
            _Wszyscy = Kontrahent.GetData(new DBFilterData()).ToList();
            Pokaz();
        }

        private void Pokaz()
        {
            string szukaj = tbSzukaj.Text.Trim();
            // Matches are case-insensitive substrings under the current culture, so "kow" matches
            // "Kowalski". A null name counts as empty and matches only an empty search.
            lbKontrahenci.DataSource = _Wszyscy.Where(k => szukaj.Length == 0 || (k.Nazwa ?? string.Empty).IndexOf(szukaj, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            // The preselection is reapplied after every rebind. If the current Kontrahent is
            // filtered out, FirstOrDefault returns null and nothing stays selected.
            if (Kontrahent != null)
                lbKontrahenci.SelectedItem = (lbKontrahenci.DataSource as List<Kontrahent>).FirstOrDefault(k => k.Id == Kontrahent.Id);
        }

        private void KontrahentWyborForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Kontrahent is overwritten only on OK. Cancel or closing the window keeps the value
            // the caller passed in.
            if (DialogResult == DialogResult.OK)
            {
                Kontrahent = lbKontrahenci.SelectedItem as Kontrahent;
            }
        }
    }
}
