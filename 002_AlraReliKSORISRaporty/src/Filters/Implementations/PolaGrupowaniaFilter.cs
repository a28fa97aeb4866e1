/*
 * Lets the user build an ordered list of grouping fields and turns that choice into report
 * parameters. UpdateSettings fills _Dostepne with the fields whose category appears in the
 * settings' Kategorie, then UpdateLists rebuilds both list boxes from _Dostepne and the current
 * right-hand list. The add and remove handlers change lbWybrane and call UpdateLists, while Up and
 * Down only reorder lbWybrane. GetFilterData writes the right-hand list, in display order, into
 * the header, JSON, stored-procedure and print parameters. UpdateValuesJSON reads that same JSON
 * back, and it can only restore fields already in _Dostepne, so UpdateSettings must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public partial class PolaGrupowaniaFilter : BaseFilter
    {
        /// <summary>
        /// Upper limit on the number of selected fields, checked by the two add handlers before
        /// they add an item.
        /// </summary>
        private static int _MaksIloscPol = 30;
        /// <summary>
        /// Wybrane pola
        /// </summary>
        private List<DataTypes.PoleGrupowania> Wybrane
        {
            get
            {
                // Builds a new list on each read, so callers get a snapshot that stays valid after
                // lbWybrane is cleared.
                List<DataTypes.PoleGrupowania> wybrane = new List<DataTypes.PoleGrupowania>();
                foreach (DataTypes.PoleGrupowania o in this.lbWybrane.Items)
                {
                    wybrane.Add(o);
                }
                return wybrane;
            }
        }
        /// <summary>
        /// The fields allowed by the current categories, kept in the order they came from
        /// DostepnePola. It is the source for the left list and for matching saved values.
        /// </summary>
        private List<DataTypes.PoleGrupowania> _Dostepne = new List<DataTypes.PoleGrupowania>();

        public PolaGrupowaniaFilter()
        {
            InitializeComponent();

            this.Settings = new PolaGrupowaniaFilterSettings();
        }

        public PolaGrupowaniaFilterSettings PolaGrupowaniaFilterSettings
        {
            get
            {
                // The "as" cast gives null if Settings was replaced by an object of another type,
                // and UpdateSettings would then fail when it reads Kategorie.
                return this.Settings as PolaGrupowaniaFilterSettings;
            }
            set
            {
                this.Settings = value;
            }
        }

        /// <summary>
        /// Aktualizuje ustawienia filtru
        /// </summary>
        public override void UpdateSettings()
        {
            // A field passes only if its Kategoria is in the settings' list, so an empty Kategorie
            // leaves both lists empty.
            this._Dostepne = DataTypes.PoleGrupowania.DostepnePola.Values
                .Where(pg => this.PolaGrupowaniaFilterSettings.Kategorie.Contains(pg.Kategoria))
                .ToList();
            this.UpdateLists();
        }

        /// <summary>
        /// Aktualizuje zawartość list
        /// </summary>
        private void UpdateLists()
        {
            // Pobieranie zaznaczonych elementów
            var wybrane = this.Wybrane;

            // The snapshot is taken before the clear, because the clear wipes the only record of
            // what was chosen.
            this.lbDostepne.Items.Clear();
            this.lbWybrane.Items.Clear();

            // Umieszczanie niezaznaczonych w Dostepnych
            foreach (DataTypes.PoleGrupowania pg in this._Dostepne)
            {
                // The left list keeps _Dostepne order and skips fields that are already chosen.
                if (!wybrane.Contains(pg))
                {
                    this.lbDostepne.Items.Add(pg);
                }
            }

            // Umieszczanie zaznaczonych w Wybranych
            foreach (DataTypes.PoleGrupowania pg in wybrane)
            {
                // Chosen fields keep their own order, but any field no longer in _Dostepne is
                // dropped, for example after a category change.
                if (this._Dostepne.Contains(pg))
                {
                    this.lbWybrane.Items.Add(pg);
                }
            }

            this.UpdateItem();
        }

        /// <summary>
        /// Powoduje dodanie pola do grupowania po dwuklikniecu na nim w liscie pol dostepnych
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbDostepne_DoubleClick(object sender, EventArgs e)
        {
            if (lbDostepne.SelectedItem != null)
            {
                if (this.lbWybrane.Items.Count < _MaksIloscPol)
                {
                    // The index is saved before UpdateLists so that, once the item leaves the left
                    // list, the selection falls on the item that took its place.
                    int index = this.lbDostepne.SelectedIndex;

                    // The item goes to the end of the right list, and the snapshot taken in
                    // UpdateLists then removes it from the left list.
                    this.lbWybrane.Items.Add(lbDostepne.SelectedItem);
                    this.UpdateLists();

                    if (this.lbDostepne.Items.Count > 0)
                    {
                        // Example: the left list has 5 items and index 4 is selected. After the
                        // move 4 items remain, 4 is not less than 4, so index 3 is selected.
                        lbDostepne.SetSelected(index < lbDostepne.Items.Count ? index : lbDostepne.Items.Count - 1, true);
                        lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Powoduje usuniecie pola z grupowania po dwuklikniecu na nim w liscie pol wybranych
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbWybrane_DoubleClick(object sender, EventArgs e)
        {
            if (lbWybrane.SelectedItem != null)
            {
                // The item is kept before removal so it can be found and selected in the left list
                // after the rebuild.
                var wybrane = (DataTypes.PoleGrupowania)lbWybrane.SelectedItem;
                this.lbWybrane.Items.Remove(lbWybrane.SelectedItem);
                this.UpdateLists();

                // The field reappears only if it is still in _Dostepne, and then at its _Dostepne
                // position rather than at the end.
                if (this.lbDostepne.Items.IndexOf(wybrane) > -1)
                {
                    lbDostepne.SetSelected(lbDostepne.Items.IndexOf(wybrane), true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Powoduje dodanie pola do grupowania po naciśnieciu przycisku Dodaj
        /// </summary>
        private void btnDodaj_Click(object sender, System.EventArgs e)
        {
            // Same steps as lbDostepne_DoubleClick.
            if (this.lbDostepne.SelectedItem != null)
            {
                if (this.lbWybrane.Items.Count < _MaksIloscPol)
                {
                    int index = this.lbDostepne.SelectedIndex;

                    this.lbWybrane.Items.Add(lbDostepne.SelectedItem);
                    this.UpdateLists();

                    if (this.lbDostepne.Items.Count > 0)
                    {
                        lbDostepne.SetSelected(index < lbDostepne.Items.Count ? index : lbDostepne.Items.Count - 1, true);
                        lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Powoduje usuniecie pola z grupowania po naciśnięciu przycisku Usun
        /// </summary>
        private void btnUsun_Click(object sender, System.EventArgs e)
        {
            // Same steps as lbWybrane_DoubleClick.
            if (this.lbWybrane.SelectedItem != null)
            {
                var wybrane = (DataTypes.PoleGrupowania)lbWybrane.SelectedItem;
                this.lbWybrane.Items.Remove(lbWybrane.SelectedItem);
                this.UpdateLists();

                if (this.lbDostepne.Items.IndexOf(wybrane) > -1)
                {
                    lbDostepne.SetSelected(lbDostepne.Items.IndexOf(wybrane), true);
                    lbDostepne.MakeItemVisible(lbDostepne.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Przesuniecie aktualnie zaznaczonego grupowania w gore po nacisnieciu przycisku Up
        /// </summary>
        private void btnUp_Click(object sender, System.EventArgs e)
        {
            // Zabezpieczenie pierwsze
            if (this.lbWybrane.SelectedItem != null)
            {
                var wybrane = (DataTypes.PoleGrupowania)lbWybrane.SelectedItem;
                // Example: index 2 is removed and reinserted at 1, then selected again. The index
                // > 0 check keeps the top item in place.
                int index = this.lbWybrane.SelectedIndex;

                // Zabezpieczenie drugie
                if (index > 0)
                {
                    this.lbWybrane.Items.Remove(wybrane);
                    this.lbWybrane.Items.Insert(index - 1, wybrane);
                    lbWybrane.SetSelected(index - 1, true);
                    lbWybrane.MakeItemVisible(lbWybrane.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Przesuniecie aktualnie zaznaczonego grupowania w dol po nacisnieciu przycisku Down
        /// </summary>
        private void btnDown_Click(object sender, System.EventArgs e)
        {
            if (this.lbWybrane.SelectedItem != null)
            {
                var wybrane = (DataTypes.PoleGrupowania)lbWybrane.SelectedItem;
                int index = this.lbWybrane.SelectedIndex;

                // Example: with 3 items, index 1 is less than 2, so the item moves to 2. The last
                // item cannot move down.
                if (index < lbWybrane.Items.Count - 1)
                {
                    this.lbWybrane.Items.Remove(wybrane);
                    this.lbWybrane.Items.Insert(index + 1, wybrane);
                    lbWybrane.SetSelected(index + 1, true);
                    lbWybrane.MakeItemVisible(lbWybrane.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Pobranie danych z filtru
        /// </summary>
        /// <param name="data"></param>
        public override void GetFilterData(FilterData data)
        {
            bool doDoKolumny = this.cbPokazDaneWKolumnach.Checked;

            // With no fields chosen, none of the four outputs gets an entry for this filter.
            if (this.IsSet())
            {
                List<string> headerData = new List<string>();
                List<string> jsonData = new List<string>();
                List<string> dbData = new List<string>();

                foreach (DataTypes.PoleGrupowania pg in this.lbWybrane.Items)
                {
                    // The header shows the display text, while the JSON and the parameters carry
                    // each field's Value.
                    headerData.Add(pg.ToString());
                    jsonData.Add(pg.Value);
                    dbData.Add(pg.Value);
                }

                // Wypełnienie nagłówka
                data.HeaderParams.Add(this.Settings.DisplayName, String.Join(",", headerData.ToArray()));

                var pola = new Newtonsoft.Json.Linq.JArray(jsonData);
                var ustawienia = new Newtonsoft.Json.Linq.JObject();
                ustawienia.Add("pola", pola);
                // Example: fields with Value "a" and "b" and the checkbox ticked give
                // {"pola":["a","b"],"liczba_pol_w_kolumnach":2}. Unticked, the count is 0.
                ustawienia.Add("liczba_pol_w_kolumnach", doDoKolumny ? this.lbWybrane.Items.Count : 0);

                // Wypełnienie danych zapisanych w JSON
                data.JSONSettings.Add(this.DataName, ustawienia);

                // Wypełnienie parametrów procedury składowanej
                data.DBParams.Add(this.DataName, dbData);

                // Wypełnienie parametrów wydruku
                data.WydrukParams.Add("pola_grupowania", dbData);
                // Unlike the JSON and DB entries, the print entries use fixed keys rather than
                // DataName.
                data.WydrukParams.Add("liczba_pol_w_kolumnach", doDoKolumny ? this.lbWybrane.Items.Count : 0);
            }
        }

        public override void UpdateValuesJSON(Newtonsoft.Json.Linq.JObject values)
        {
            // The starting object is replaced by TryGetValue's out value.
            Newtonsoft.Json.Linq.JToken data = new Newtonsoft.Json.Linq.JObject();

            if (values.TryGetValue(this.DataName, out data))
            {
                Newtonsoft.Json.Linq.JToken grupowania;

                if ((data as Newtonsoft.Json.Linq.JObject).TryGetValue("pola", out grupowania))
                {
                    // Saved values are read as strings in their stored order, and that order
                    // becomes the order of the right list.
                    List<string> grupowaniaLista = (grupowania as Newtonsoft.Json.Linq.JArray).Values<string>().ToList();

                    this.lbWybrane.Items.Clear();
                    foreach (string pole in grupowaniaLista)
                    {
                        // Saved values with no match in _Dostepne are skipped, and the rest keep
                        // their relative order.
                        if (this._Dostepne.Where(pg => pg.Value == pole).Count() > 0)
                        {
                            this.lbWybrane.Items.Add(this._Dostepne.Where(pg => pg.Value == pole).First());
                        }
                    }
                    // Rebuilds the left list so that restored fields are removed from it.
                    this.UpdateLists();
                }

                Newtonsoft.Json.Linq.JToken doKolumny;

                // If the key is absent, the checkbox keeps its current state.
                if ((data as Newtonsoft.Json.Linq.JObject).TryGetValue("liczba_pol_w_kolumnach", out doKolumny))
                {
                    // Any positive count ticks the box, and 0 unticks it, which matches what
                    // GetFilterData writes.
                    this.cbPokazDaneWKolumnach.Checked = doKolumny.Value<int>() > 0;
                }
            }
            else
            {
                // With no saved entry the selection is reset to empty, but the checkbox is left
                // unchanged.
                this.lbWybrane.Items.Clear();
                this.UpdateLists();
            }
        }

        /// <summary>
        /// Sprawdzenie określające czy filtr został ustawiony do wykorzystania
        /// </summary>
        public override bool IsSet()
        {
            // The filter counts as set once at least one field is chosen, and GetFilterData writes
            // output only in that case.
            return this.lbWybrane.Items.Count > 0;
        }

        private void PolaGrupowaniaFilter_Resize(object sender, EventArgs e)
        {
            // Example: a width of 500 less two 45-pixel button panels leaves 410, so each list
            // gets 205. Integer division drops any odd pixel.
            int width = this.Width - this.panelControl1.Width - this.simplePanel1.Width;
            this.lbDostepne.Width = width / 2;
            this.lbWybrane.Width = width / 2;
        }
    }
}
