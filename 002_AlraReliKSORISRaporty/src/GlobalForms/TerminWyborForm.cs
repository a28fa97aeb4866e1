/*
 * Lets the user pick a Termin by first choosing a day and then one of the terms loaded for that
 * day. If Termin is set before the form is shown, it decides the starting day and which item is
 * preselected. Every date change reruns the query. Closing with OK replaces Termin with the
 * selected item, which can be null.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.Tools.Common;
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    /// <summary>
    /// Wybór terminu (filtr "termin"): terminy rozpoczynające się w wybranym dniu
    /// </summary>
    public class TerminWyborForm : XtraForm
    {
        private DateTimePicker dtpData;
        private ListBox lbTerminy;
        private Button btnOK;
        private Button btnAnuluj;

        public TerminWyborForm()
        {
            dtpData = new DateTimePicker { Dock = DockStyle.Top, Format = DateTimePickerFormat.Short };
            lbTerminy = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Nazwa" };
            btnOK = new Button { Text = "{ok}".Translate("OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            btnAnuluj = new Button { Text = "{anuluj}".Translate("Anuluj"), DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel panelPrzyciski = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            panelPrzyciski.Controls.Add(btnOK);
            panelPrzyciski.Controls.Add(btnAnuluj);

            Controls.Add(lbTerminy);
            Controls.Add(dtpData);
            Controls.Add(panelPrzyciski);
            Text = "{termin}".Translate("Termin");
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(500, 400);
            AcceptButton = btnOK;
            CancelButton = btnAnuluj;

            dtpData.ValueChanged += (s, e) => WczytajTerminy();
            lbTerminy.DoubleClick += (s, e) => { if (lbTerminy.SelectedItem != null) DialogResult = DialogResult.OK; };
            FormClosing += TerminWyborForm_FormClosing;
        }

        public Termin Termin { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Setting Value can raise ValueChanged, which already reloads the list. The explicit
            // call covers the case where the value does not change and no event fires, at the cost
            // of the query sometimes running twice.
            dtpData.Value = Termin != null ? Termin.TerminOd.Date : DateTime.Today;
            WczytajTerminy();
        }

        private void WczytajTerminy()
        {
            // DataOd and DataDo are both set to the chosen date, so the query covers that single
            // day.
            lbTerminy.DataSource = Termin.GetData(new DBFilterData { { "DataOd", dtpData.Value.Date }, { "DataDo", dtpData.Value.Date } });
            if (Termin != null)
            {
                // The loop does not stop at the first match, so if two items share an Id, the last
                // one stays selected.
                foreach (Termin t in (TerminCollection)lbTerminy.DataSource)
                {
                    if (t.Id == Termin.Id)
                        lbTerminy.SelectedItem = t;
                }
            }
        }

        private void TerminWyborForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                // Termin is replaced only on OK. Cancel keeps the caller's value.
                Termin = lbTerminy.SelectedItem as Termin;
            }
        }
    }
}
