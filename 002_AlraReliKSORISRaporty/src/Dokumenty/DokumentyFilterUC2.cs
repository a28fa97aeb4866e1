/*
 * Side panel that filters a document list by type, issue date range, number and client. The caller
 * calls InitFilter once to load the types and set today as the default range, and subscribes to
 * OnZastosujClickEvent. When that event fires, the caller reads Filter, which builds a new
 * DBFilterData from the current control state on every read. All controls are stacked with Dock
 * Top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.Tools.Common;
using DevExpress.XtraEditors;

namespace AlraRel.iKSORIS.Raporty.Dokumenty
{
    /// <summary>
    /// Filtr przeglądu dokumentów: typ, okres wystawienia, numer i klient; Filter daje klucze
    /// rozumiane przez Dokument.GetData.
    /// </summary>
    public class DokumentyFilterUC2 : XtraUserControl
    {
        /// <summary>
        /// The event carries no arguments, so the handler has to read Filter itself to get the
        /// conditions.
        /// </summary>
        public delegate void OnZastosujClickDelegate();

        public event OnZastosujClickDelegate OnZastosujClickEvent;

        private ComboBox cbTyp;
        private DateTimePicker dtpOd;
        private DateTimePicker dtpDo;
        private TextBox tbNumer;
        private TextBox tbKlient;
        private Button btnZastosuj;

        public DokumentyFilterUC2()
        {
            cbTyp = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Nazwa", ValueMember = "Id" };
            // ShowCheckBox lets the user switch each bound off; an unchecked bound adds no date
            // key to the filter.
            dtpOd = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true };
            dtpDo = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true };
            tbNumer = new TextBox();
            tbKlient = new TextBox();
            btnZastosuj = new Button { Text = "{zastosuj}".Translate("Zastosuj"), Height = 28 };
            // The null-conditional call makes a click do nothing when no handler is subscribed.
            btnZastosuj.Click += (s, e) => OnZastosujClickEvent?.Invoke();

            // Dock Top układa od dołu: ostatnio dodany jest na górze
            var wiersze = new List<Control>
            {
                Etykieta("{typ_dokumentu}".Translate("Typ dokumentu")), cbTyp,
                Etykieta("{data_wystawienia_od}".Translate("Data wystawienia od")), dtpOd,
                Etykieta("{data_wystawienia_do}".Translate("Data wystawienia do")), dtpDo,
                Etykieta("{numer}".Translate("Numer")), tbNumer,
                Etykieta("{klient}".Translate("Klient")), tbKlient,
                btnZastosuj
            };
            // The list is written top to bottom. Because the last Dock Top control ends up at the
            // top, reversing the list keeps "Typ dokumentu" first and the button last.
            wiersze.Reverse();
            foreach (Control c in wiersze)
            {
                c.Dock = DockStyle.Top;
                Controls.Add(c);
            }
        }

        private static Label Etykieta(string tekst)
        {
            return new Label { Text = tekst, Height = 18 };
        }

        /// <summary>
        /// Lista typów dokumentów i domyślny okres: dzisiaj
        /// </summary>
        public void InitFilter()
        {
            // Id 0 is a placeholder meaning any type. Filter skips values that are not greater
            // than 0, so choosing it adds no type condition.
            List<BaseObject> typy = new List<BaseObject> { new BaseObject { Id = 0, Nazwa = "{wszystkie}".Translate("Wszystkie") } };
            typy.AddRange(TypDokumentu.GetData(new DBFilterData()).Cast<BaseObject>());
            cbTyp.DataSource = typy;
            dtpOd.Value = DateTime.Today;
            dtpDo.Value = DateTime.Today;
            // Checked is set after Value, so both bounds start active and set to today, and a
            // fresh filter shows only today's documents.
            dtpOd.Checked = true;
            dtpDo.Checked = true;
        }

        public DBFilterData Filter
        {
            get
            {
                DBFilterData filter = new DBFilterData();
                // Before InitFilter sets the DataSource, SelectedValue is not an int, so no type
                // key is added.
                if (cbTyp.SelectedValue is int && (int)cbTyp.SelectedValue > 0)
                    filter.Add("IdTypuDokumentu", (int)cbTyp.SelectedValue);
                if (dtpOd.Checked)
                    filter.Add("DataWystawieniaOd", dtpOd.Value.Date);
                if (dtpDo.Checked)
                    filter.Add("DataWystawieniaDo", dtpDo.Value.Date);
                // Blank or whitespace-only text adds no key: "   " produces no number condition.
                if (tbNumer.Text.Trim().Length > 0)
                    filter.Add("NumerSearch", tbNumer.Text);
                if (tbKlient.Text.Trim().Length > 0)
                    filter.Add("KlientSearch", tbKlient.Text.Trim());
                return filter;
            }
        }
    }
}
