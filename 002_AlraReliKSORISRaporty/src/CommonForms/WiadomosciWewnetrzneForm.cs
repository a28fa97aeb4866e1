using AlraRel.DevExpressTools.Translations;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.WiadomosciWewnetrzne;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.CommonForms.WiadmosciWewnetrzne
{
    /// <summary>
    /// Wiadomości wewnętrzne wysłane do zalogowanego pracownika (bezpośrednio lub do jego grupy);
    /// wybranie wiadomości pokazuje jej treść i oznacza ją jako odczytaną.
    /// </summary>
    public class WiadomosciWewnetrzneForm : Form
    {
        private readonly ListView listWiadomosci = new ListView();
        private readonly TextBox tbTresc = new TextBox();
        private List<WiadomoscWewnetrzna> _Wiadomosci = new List<WiadomoscWewnetrzna>();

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

            Controls.Add(tbTresc);
            Controls.Add(listWiadomosci);

            Load += (s, e) => Wczytaj();
        }

        private void Wczytaj()
        {
            try
            {
                var filtr = new DBFilterData();
                filtr.Add("Wyslane", true);
                filtr.Add("Usunieta", false);
                int idPracownika = Pracownik.Zalogowany.Id;
                int idGrupy = Pracownik.Zalogowany.IdGrupy;
                _Wiadomosci = WiadomoscWewnetrzna.GetData(filtr)
                    .Where(w => w.PracownicyDoIds.Contains(idPracownika) || w.PracownicyDwIds.Contains(idPracownika) || w.PracownicyUdwIds.Contains(idPracownika)
                             || w.GrupyDoIds.Contains(idGrupy) || w.GrupyDwIds.Contains(idGrupy) || w.GrupyUdwIds.Contains(idGrupy))
                    .OrderByDescending(w => w.DataWyslania)
                    .ToList();

                listWiadomosci.Items.Clear();
                foreach (var wiadomosc in _Wiadomosci)
                {
                    var item = new ListViewItem(wiadomosc.DataWyslania.HasValue ? wiadomosc.DataWyslania.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty);
                    item.SubItems.Add(wiadomosc.NadawcaImieNazwisko);
                    item.SubItems.Add(wiadomosc.Temat);
                    listWiadomosci.Items.Add(item);
                }
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
        }

        private void ListWiadomosci_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listWiadomosci.SelectedIndices.Count == 0)
                return;
            var wiadomosc = _Wiadomosci[listWiadomosci.SelectedIndices[0]];
            tbTresc.Text = wiadomosc.GetTresc();
            try
            {
                wiadomosc.Odczytaj();
            }
            catch (iKsorisException exc)
            {
                exc.log();
                exc.Show(this);
            }
        }
    }
}
