using AlraRel.DevExpressTools.Translations;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.WiadomosciWewnetrzne;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.CommonForms.WiadmosciWewnetrzne
{
    /// <summary>
    /// Wiadomości wewnętrzne, które dotarły do zalogowanego pracownika (t_wiadomosciwewnetrzneadresaci),
    /// nieodczytane pogrubione; wybranie wiadomości pokazuje jej treść i oznacza ją jako odczytaną.
    /// "Nowa wiadomość" wysyła wiadomość innemu pracownikowi.
    /// </summary>
    public class WiadomosciWewnetrzneForm : Form
    {
        /// <summary>
        /// Item i of listWiadomosci shows _Wiadomosci[i]. The selection handler depends on both
        /// being filled in the same order.
        /// </summary>
        private readonly ListView listWiadomosci = new ListView();
        private readonly TextBox tbTresc = new TextBox();
        private readonly Button btnNowa = new Button();
        private readonly Button btnZamknij = new Button();
        private List<WiadomoscWewnetrzna> _Wiadomosci = new List<WiadomoscWewnetrzna>();
        /// <summary>
        /// Maps a message id to its read state, only for messages addressed to the logged-in
        /// employee. A message missing from this map is not listed.
        /// </summary>
        private Dictionary<int, bool> _Odczytane = new Dictionary<int, bool>();

        public WiadomosciWewnetrzneForm()
        {
            Text = "{komunikaty}".Translate("Komunikaty");
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(800, 560);

            listWiadomosci.Dock = DockStyle.Top;
            listWiadomosci.Height = 260;
            listWiadomosci.View = View.Details;
            listWiadomosci.FullRowSelect = true;
            listWiadomosci.MultiSelect = false;
            listWiadomosci.HideSelection = false;
            listWiadomosci.Columns.Add("{data}".Translate("Data"), 130);
            listWiadomosci.Columns.Add("{nadawca}".Translate("Nadawca"), 180);
            listWiadomosci.Columns.Add("{temat}".Translate("Temat"), 440);
            listWiadomosci.SelectedIndexChanged += ListWiadomosci_SelectedIndexChanged;

            tbTresc.Dock = DockStyle.Fill;
            tbTresc.Multiline = true;
            tbTresc.ReadOnly = true;
            tbTresc.ScrollBars = ScrollBars.Vertical;

            var panelPrzyciskow = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            btnNowa.Name = "btnNowa";
            btnNowa.Text = "{nowa_wiadomosc}".Translate("Nowa wiadomość");
            btnNowa.Location = new Point(8, 8);
            btnNowa.Width = 140;
            btnNowa.Click += BtnNowa_Click;
            btnZamknij.Text = "{zamknij}".Translate("Zamknij");
            btnZamknij.Location = new Point(690, 8);
            btnZamknij.DialogResult = DialogResult.Cancel;
            panelPrzyciskow.Controls.Add(btnNowa);
            panelPrzyciskow.Controls.Add(btnZamknij);
            CancelButton = btnZamknij;

            // Docking runs from the last added control back to the first. The list takes the top
            // and the panel the bottom before the text box fills what is left. Adding tbTresc
            // later would let it cover the others.
            Controls.Add(tbTresc);
            Controls.Add(panelPrzyciskow);
            Controls.Add(listWiadomosci);

            // Messages are read each time the form loads, not when it is constructed.
            Load += (s, e) => Wczytaj();
        }

        private void Wczytaj()
        {
            try
            {
                // wiadomości, które dotarły do zalogowanego pracownika, i daty ich odczytania
                var qb = new DBQueryBuilder();
                qb.AppendSelect("wwa_idwiadomosci, wwa_dataodczytania");
                qb.AppendFrom("t_wiadomosciwewnetrzneadresaci");
                qb.AppendWhere("wwa_idpracownika = :IdPracownika");
                qb.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
                var adresaci = (DataSet)iDB.instance.Query(qb.GetQuery(), "Adresaci").Result;
                // A fresh dictionary on each load, so read states from an earlier load do not
                // linger.
                _Odczytane = new Dictionary<int, bool>();
                // Without the result table the dictionary stays empty, and so does the list.
                if (adresaci.Tables.Contains("Adresaci"))
                {
                    // A row with no read date marks the message unread. If an id repeats, the last
                    // row decides.
                    foreach (DataRow row in adresaci.Tables["Adresaci"].Rows)
                        _Odczytane[DBHelper.GetIntVal("wwa_idwiadomosci", row)] = !row.IsNull("wwa_dataodczytania");
                }

                // Only sent, non-deleted messages are fetched, then narrowed to those addressed to
                // this employee.
                var filtr = new DBFilterData();
                filtr.Add("Wyslane", true);
                filtr.Add("Usunieta", false);
                // Newest first. Messages with no send date sort after all dated ones and show an
                // empty date cell.
                _Wiadomosci = WiadomoscWewnetrzna.GetData(filtr)
                    .Where(w => _Odczytane.ContainsKey(w.Id))
                    .OrderByDescending(w => w.DataWyslania)
                    .ToList();

                // Cleared before refilling so the item order keeps matching _Wiadomosci.
                listWiadomosci.Items.Clear();
                foreach (var wiadomosc in _Wiadomosci)
                {
                    var item = new ListViewItem(wiadomosc.DataWyslania.HasValue ? wiadomosc.DataWyslania.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                    item.SubItems.Add(wiadomosc.NadawcaImieNazwisko);
                    item.SubItems.Add(wiadomosc.Temat);
                    // The key is always present, because _Wiadomosci was filtered by ContainsKey.
                    if (!_Odczytane[wiadomosc.Id])
                        item.Font = new Font(listWiadomosci.Font, FontStyle.Bold);
                    listWiadomosci.Items.Add(item);
                }
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
        }

        private void BtnNowa_Click(object sender, EventArgs e)
        {
            using (var form = new WiadomoscWewnetrznaNowaForm())
                form.ShowDialog(this);
        }

        private void ListWiadomosci_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event also fires when the selection is cleared, and then there is no index to
            // read.
            if (listWiadomosci.SelectedIndices.Count == 0)
                return;
            var wiadomosc = _Wiadomosci[listWiadomosci.SelectedIndices[0]];
            // The body is fetched on every selection, read or not.
            tbTresc.Text = wiadomosc.GetTresc();
            // An already read message needs no database call.
            if (_Odczytane[wiadomosc.Id])
                return;
            try
            {
                wiadomosc.Odczytaj();
                // The local state changes only after Odczytaj succeeds. A failed call keeps the
                // row bold, and the next selection tries again.
                _Odczytane[wiadomosc.Id] = true;
                // SelectedItems[0] is the same row as SelectedIndices[0] because MultiSelect is
                // off.
                listWiadomosci.SelectedItems[0].Font = listWiadomosci.Font;
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
        }
    }
}
