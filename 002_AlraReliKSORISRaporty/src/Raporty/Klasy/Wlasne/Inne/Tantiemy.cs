/*
 * Builds the tantiema report: ticket sales minus returns per event term, multiplied by the
 * percentage linked to each event in t_wydarzeniatantiemy. The public wykonajZapytanie reads the
 * chosen detail field and runs the private overload once for master rows. When a detail field is
 * chosen, it runs it again for detail rows and merges both into one DataSet linked by the grouping
 * columns. Each run nests SQL: FromPart builds an inner document-position subquery left-joined to
 * terms, and FilterPart fills its $$$key$$$ markers. SelectFields or SelectFieldsWyliczanie
 * compute net, VAT, gross and quantity, and an outer query joins tantiema rows and applies the
 * percentage.
 */
using Newtonsoft.Json;


using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;

using AlraRel.iKSORIS.Common.Pracownicy;
using AlraRel.iKSORIS.Common.Rezerwacje;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Wykresy;

using AlraRel.Tools.Common;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Inne
{
	class Tantiemy : KlasaRaportuBase, IKlasaRaportuGrupowanie
	{
        /// <summary>
        /// Document type ids whose positions count as sales. FromPart turns this list into a =ANY
        /// array condition, and the constructor limits the dokument_typy filter choices to the same
        /// ids, so editing it changes both.
        /// </summary>
        public static List<int> TYPY_DOKUMENTOW = new List<int> { 1, 2, 3, 10, 14, 18, 19, 20, 21};
        /// <summary>
        /// Detail field for the current run, set at the start of the public wykonajZapytanie and
        /// read by the private overload; null means no detail query is run.
        /// </summary>
        PoleSzczegolow PoleSzczegolow;

        public List<string> getKategorieGrupowania()
        {
            return new List<string>() { "termin" };
        }

        public bool GrupowanieRequired
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Keys of the filters that belong inside the document-position subquery. FilterPart uses
        /// them both to preset each $$$key$$$ marker and to decide whether a filter's SQL goes into
        /// the subquery or the outer WHERE.
        /// </summary>
        public List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList();
        }

        /// <summary>
        /// True when any selected grouping field has the bilet category. Then FromPart joins
        /// individual tickets, and SelectFields counts ticket by ticket through the sold and
        /// returned id arrays instead of using the stored quantities. Both callers read the same
        /// filter, so the joins and the select expressions stay consistent within one run.
        /// </summary>
        private bool requireBilety(FilterData filter)
        {
            if (filter.DBParams.GetStringListToObject("pola_grupowania").Intersect(PoleGrupowania.DostepnePola.Where(pg => pg.Value.Kategoria == "bilet").Select(pg => pg.Key)).Count() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Detail fields offered by the pole_szczegolow filter; the public wykonajZapytanie looks
        /// the selected one up by Name.
        /// </summary>
        List<PoleSzczegolow> _PolaSzczegolow = new List<PoleSzczegolow>();

        /// <summary>
        /// Filters whose SQL is placed inside the inner subquery rather than on the outer query;
        /// filled by the AddStandardFilterGroup calls in the constructor.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();
        /// <summary>
        /// SUMUJ_Z_POZYCJI rounds VAT per position and sums it; WYLICZAJ adds a middle query that
        /// derives VAT from summed gross per VAT rate. The private wykonajZapytanie switches this
        /// field to WYLICZAJ when sposob_wyliczania_nettovat is 2.
        /// </summary>
        protected FILTER_SPOSOB_WYLICZANIA_NETTOVAT MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.SUMUJ_Z_POZYCJI;

        public Tantiemy()
        {
            OptionDokladnoscObliczen = true;
            OptionKolumny = true;
            OptionSzczegoly = true;


            // Detail by tantiema: the detail query groups by its id, name and percentage and shows
            // the name as pole_szczegolow.
            _PolaSzczegolow.Add(new PoleSzczegolow()
            {
                Name = "tantiema",
                DisplayName = "{tantiema}".Translate("Tantiema"),
                GroupPart = "tan_id,tan_nazwa,wta_wartosc",
                SelectPart = "tan_id, tan_nazwa as pole_szczegolow,wta_wartosc"
            });

            // SQL label built from the tantiema name, the optional contract values of the tantiema
            // and of the event link, and the percentage; empty contract values are skipped. For
            // example, name X, no tan_umowa, wta_umowa U1 and wta_wartosc 10 give X U1 10%.
            string wyrazenie_tantiemy = "tan_nazwa||CASE WHEN COALESCE(tan_umowa,'')<>'' THEN ' '||tan_umowa ELSE '' END" +
                                    "||CASE WHEN COALESCE(wta_umowa,'')<>'' THEN ' '||wta_umowa ELSE '' END|| CASE WHEN wta_wartosc IS NOT NULL THEN ' '||wta_wartosc||'%' END";

            _PolaSzczegolow.Add(new PoleSzczegolow()
            {
                Name = "tantiema_nazwa_umowa",
                DisplayName = "{tantiema_nazwa_i_umowa}".Translate("Tantiema - nazwa i umowa"),
                GroupPart = wyrazenie_tantiemy + ",wta_wartosc",
                SelectPart = wyrazenie_tantiemy + " as pole_szczegolow",
            });


            ((AddStandardFilter("pole_szczegolow").Settings as PoleSzczegolowFilterSettings).Data) = _PolaSzczegolow;
            // Value 2 of this filter selects the WYLICZAJ method; any other value, or no value,
            // keeps the default.
            AddStandardFilter("sposob_wyliczania_nettovat");
            // Value 2 makes SelectFields use the distributor price of the price-list position,
            // falling back to the document gross price when that is null.
            AddStandardFilter("dystrybutorzy_cena");

            // Term filters are not in _FiltryPodzapytanie, so FilterPart appends their SQL to the
            // outer WHERE, where the term table is joined.
            AddStandardFilterGroup("terminy");
            // These four groups go into _FiltryPodzapytanie, so their SQL replaces markers inside
            // the document-position subquery, where the document, contractor, reservation and
            // price-list joins are made.
            AddStandardFilterGroup(_FiltryPodzapytanie, "sprzedaż_dokument");
            AddStandardFilterGroup(_FiltryPodzapytanie, "nabywca");
            AddStandardFilterGroup(_FiltryPodzapytanie, "pozycjacennika");
            AddStandardFilterGroup(_FiltryPodzapytanie, "dokumentpozycja");
            (_FiltryPodzapytanie["dokument_typy"].Settings as MultiSelectFilterSettings).Data = TypDokumentu.GetWszystkieTypy().Where(td => TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();


            // Registers the subquery filters with the report too; FilterPart later recognises
            // their keys and routes their SQL into the subquery.
            AddFiltry(_FiltryPodzapytanie);
        }

        /// <summary>
        /// Columns are the detail label, the sold-minus-returned figures under the sales group, and
        /// the tantiema amounts. Only the tantiema amounts set ShowInDetailRaport. Each DataField
        /// must match an alias produced by the private wykonajZapytanie.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            List<Kolumna> lk = new List<Kolumna>()
            {
                new Kolumna() {
                    // Filled by the detail query's pole_szczegolow alias; the master query selects
                    // no such column.
                    DataField="pole_szczegolow",
                    Typ=Kolumna_Typ.SZCZEGOLY,
                    DataType=DevExpress.XtraReports.UI.FieldType.String,
                    WidthAuto=true
                },
                
                new Kolumna(){
                        Grupa = "{^sprzedaz_biletow}".Translate("SPRZEDAŻ BILETÓW"),
                        Header = "{^netto}".Translate("NETTO"),
                        DataField = "roznica_netto",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format =  XR_BaseRaport.MONEY_FORMAT,
                        Width = 75
                    },
                new Kolumna(){
                        Grupa = "{^sprzedaz_biletow}".Translate("SPRZEDAŻ BILETÓW"),
                        Header = "{^vat}".Translate("VAT"),
                        DataField = "roznica_vat",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format = XR_BaseRaport.MONEY_FORMAT,
                        Width=65
                    },
                new Kolumna(){
                        Grupa = "{^sprzedaz_biletow}".Translate("SPRZEDAŻ BILETÓW"),
                        Header = "{^brutto}".Translate("BRUTTO"),
                        DataField = "roznica_brutto",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format = XR_BaseRaport.MONEY_FORMAT,
                        Width=90
                    },
                 new Kolumna(){
                        Grupa = "{^sprzedaz_biletow}".Translate("SPRZEDAŻ BILETÓW"),
                        Header = "{^ilosc}".Translate("ILOŚĆ"),
                        DataField = "roznica_ilosc",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format = "",
                        Width=50
                 },

                new Kolumna(){
                        Grupa = "{^tantiemy}".Translate("TANTIEMY"),
                        Header = "{^netto}".Translate("NETTO"),
                        DataField = "tantiemy_netto",
                        Typ = Kolumna_Typ.DANE,
                        ShowInDetailRaport = true,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format = XR_BaseRaport.MONEY_FORMAT,
                        Width =75
                    },
                new Kolumna(){
                        Grupa = "{^tantiemy}".Translate("TANTIEMY"),
                        Header = "{^vat}".Translate("VAT"),
                        DataField = "tantiemy_vat",
                        Typ = Kolumna_Typ.DANE,
                        ShowInDetailRaport = true,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format = XR_BaseRaport.MONEY_FORMAT,
                        Width=75
                    },
                new Kolumna(){
                        Grupa = "{^tantiemy}".Translate("TANTIEMY"),
                        Header = "{^brutto}".Translate("BRUTTO"),
                        DataField = "tantiemy_brutto",
                        Typ = Kolumna_Typ.DANE,
                        ShowInDetailRaport = true,
                        AllowSummary = true,
                        PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                        DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                        Format = XR_BaseRaport.MONEY_FORMAT,
                        Width=65
                 }
            };

            return lk;
        }

        /// <summary>
        /// Subquery keys first get the neutral 1=1, so an unused filter leaves its $$$key$$$ marker
        /// harmless; a matching filter then replaces it. Every other filter's SQL is appended to
        /// the outer WHERE. All filter parameters are bound on this one builder, which carries the
        /// subquery text inside its join.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            foreach (KeyValuePair<string, String> kv in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(kv.Key))
                {
                    querybuilder.SetQueryPart(kv.Key, kv.Value);
                }
                else
                {
                    querybuilder.AppendWhere(kv.Value);
                }
            }

            foreach (KeyValuePair<string, Object> kv in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, kv.Key, kv.Value);
            }

        }

        /// <summary>
        /// Public entry point. An unknown or empty pole_szczegolow leaves PoleSzczegolow null, so
        /// only the master query runs; otherwise the detail table is merged into the master DataSet
        /// and related to it.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {

            //jeżeli jest szczególy wykonaj dwa zapytania, jedno główne oraz drugie szczegółowe
            if (filtr.DBParams.GetString("pole_szczegolow", string.Empty) != string.Empty)
            {
                PoleSzczegolow = _PolaSzczegolow.FirstOrDefault(ps => ps.Name == filtr.DBParams.GetString("pole_szczegolow", string.Empty));
            }
            else
            {
                PoleSzczegolow = null;
            }


            DataSet master = wykonajZapytanie(filtr, false);


            if (PoleSzczegolow != null)
            {
                DataSet detail = wykonajZapytanie(filtr, true);

                master.Merge(detail);

                // Relation columns are looked up by the grouping select names, which both queries
                // output, pairing each master row with its detail rows.
                List<DataColumn> mcol = new List<DataColumn>();
                List<DataColumn> dcol = new List<DataColumn>();
                foreach (String col in SQLPolaGrupowaniaSelectNames(PolaGrupowania))
                {
                    mcol.Add(master.Tables["master"].Columns[col]);
                    dcol.Add(master.Tables["detail"].Columns[col]);
                }

                // With createConstraints true, the master columns get a unique constraint and the
                // detail columns a foreign key. The data must therefore have distinct master
                // grouping keys, and every detail key must exist among the master rows, or Add
                // throws.
                DataRelation rel = master.Relations.Add("detail", mcol.ToArray(), dcol.ToArray(), true);
            }

            return master;
        }


        /// <summary>
        /// Builds up to three nested queries and runs the last one. The inner level groups
        /// positions by grouping fields and wyd_id, and also by VAT rate under WYLICZAJ. The
        /// optional middle level recomputes net and VAT from gross. The outer level joins tantiema
        /// rows to each wyd_id and applies wta_wartosc as a percentage. szczegoly picks the detail
        /// or master shape and the result table name.
        /// </summary>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            PrepareSettings(filtr);
            // Only the value 2 switches the method; when the parameter is missing the default of 1
            // applies.
            if (filtr.DBParams.GetInteger("sposob_wyliczania_nettovat", 1) == 2)
            {
                MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ;
            }

            DBQueryBuilder querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;
            // Grouping expressions are selected, grouped and ordered here; the later levels refer
            // to them only by their select names.
            foreach (String pole in SQLPolaGrupowaniaSelect(PolaGrupowania))
            {
                querybuilder.AppendSelect(pole);
            }
            foreach (String pole in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                querybuilder.AppendGroupBy(pole);
                querybuilder.AppendOrderBy(pole);
            }

            // Distributor prices are used only when the parameter exists and equals 2.
            SelectFields(querybuilder, filtr, (filtr.DBParams.ContainsKey("dystrybutorzy_cena") && filtr.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2));
            // wyd_id is carried through every level because the outer query joins the tantiema
            // link table on it.
            querybuilder.AppendSelect("wyd_id");
            querybuilder.AppendGroupBy("wyd_id");
            if (MetodaWyliczania == FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
            {
                // Under WYLICZAJ the inner rows are split per VAT rate, so the middle level can
                // apply sta_wartosc to summed gross.
                querybuilder.AppendSelect("sta_wartosc");
                querybuilder.AppendGroupBy("sta_wartosc");
            }

            FromPart(querybuilder, filtr);
            FilterPart(querybuilder, filtr);



            string query = querybuilder.GetQuery();
            
            // Middle level for WYLICZAJ. Take three positions of 1.00 gross at 23 percent:
            // per-position rounding gives 0.19 VAT each, 0.57 in total. This level instead
            // computes 3.00 * 23 / 123 = 0.561 and rounds once, to 0.56 at precision 2.
            if (MetodaWyliczania == FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
            {
                querybuilder = new DBQueryBuilder();
                querybuilder.UseNewLine = true;

                foreach (String pole in SQLPolaGrupowaniaSelectNames(PolaGrupowania))
                {
                    querybuilder.AppendSelect(pole);
                    querybuilder.AppendGroupBy(pole);
                    querybuilder.AppendOrderBy(pole);
                }
                SelectFieldsWyliczanie(querybuilder, filtr);
                querybuilder.AppendSelect("wyd_id");
                querybuilder.AppendGroupBy("wyd_id");


                // The previous query text becomes a derived table, so its aliases are plain
                // columns here.
                querybuilder.AppendFrom("(" + query + ") podzapytanie");

                query = querybuilder.GetQuery();
            }

            querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;


            foreach (String pole in SQLPolaGrupowaniaSelectNames(PolaGrupowania))
            {
                querybuilder.AppendSelect(pole);
                querybuilder.AppendGroupBy(pole);
                querybuilder.AppendOrderBy(pole);
            }


            // Outer level. pod holds one row per grouping key and wyd_id, with sales columns named
            // as SelectFields or SelectFieldsWyliczanie aliased them.
            querybuilder.AppendFrom(" ("+ query + ") as pod");

         
            // Inner joins drop any pod row whose wyd_id has no tantiema link, and repeat the row
            // once per linked tantiema.
            querybuilder.AppendJoin("INNER JOIN t_wydarzeniatantiemy ON wta_idwydarzenia = wyd_id ");
            querybuilder.AppendJoin("INNER JOIN t_tantiemy ON wta_idtantiemy = tan_id");


            // Detail rows group by the detail field's GroupPart plus the difference columns, so
            // rows split by the detail label. The tantiema amounts here are not rounded.
            if (szczegoly)
            {
                if (PoleSzczegolow != null)
                {
                    querybuilder.AppendSelect(PoleSzczegolow.SelectPart);
                    querybuilder.AppendGroupBy(PoleSzczegolow.GroupPart + ",roznica_netto,roznica_vat,roznica_brutto");
                }
                else
                {
                    querybuilder.AppendGroupBy("wta_wartosc, roznica_netto,roznica_vat, roznica_brutto");
                }

                // wta_wartosc is a percentage: 10 with a net difference of 1000.00 gives 100.00. A
                // missing percentage or amount counts as 0.
                querybuilder.AppendSelect("COALESCE(wta_wartosc/100,0) * COALESCE(roznica_netto,0) as tantiemy_netto");
                querybuilder.AppendSelect("COALESCE(wta_wartosc/100,0) * COALESCE(roznica_vat,0) as tantiemy_vat");
                querybuilder.AppendSelect("COALESCE(wta_wartosc/100,0) * COALESCE(roznica_brutto,0) as tantiemy_brutto");

                query = querybuilder.GetQuery();
                // The public method finds this table by the name detail when building the
                // relation.
                return (DataSet)iDB.instance.Query(query, "detail").Result;


            }
            else
            {

                // The sales figures sit on every joined tantiema row, so MIN returns one value per
                // group instead of a sum that would count each row once per joined tantiema.
                querybuilder.AppendSelect("MIN(sprzedaz_netto) as sprzedaz_netto");
                querybuilder.AppendSelect("MIN(sprzedaz_vat) as sprzedaz_vat");
                querybuilder.AppendSelect("MIN(sprzedaz_brutto) as sprzedaz_brutto");
                querybuilder.AppendSelect("MIN(sprzedaz_ilosc) as sprzedaz_ilosc");


                querybuilder.AppendSelect("MIN(zwroty_netto) as zwroty_netto");
                querybuilder.AppendSelect("MIN(zwroty_vat) as zwroty_vat");
                querybuilder.AppendSelect("MIN(zwroty_brutto) as zwroty_brutto");
                querybuilder.AppendSelect("MIN(zwroty_ilosc) as zwroty_ilosc");

                querybuilder.AppendSelect("MIN(roznica_netto) as roznica_netto");
                querybuilder.AppendSelect("MIN(roznica_vat) as roznica_vat");
                querybuilder.AppendSelect("MIN(roznica_brutto) as roznica_brutto");
                querybuilder.AppendSelect("MIN(roznica_ilosc) as roznica_ilosc");
                querybuilder.AppendSelect("MIN(roznica_ilosc) as roznica_ilosc");

                // Unlike the sales columns, tantiema amounts are summed over all joined rows and
                // rounded once to DokladnoscObliczen digits.
                querybuilder.AppendSelect("ROUND(SUM(COALESCE(wta_wartosc/100,0) * COALESCE(roznica_netto,0))," + DokladnoscObliczen + ") as tantiemy_netto");
                querybuilder.AppendSelect("ROUND(SUM(COALESCE(wta_wartosc/100,0) * COALESCE(roznica_vat,0))," + DokladnoscObliczen + ") as tantiemy_vat");
                querybuilder.AppendSelect("ROUND(SUM(COALESCE(wta_wartosc/100,0) * COALESCE(roznica_brutto,0))," + DokladnoscObliczen + ") as tantiemy_brutto");

                query = querybuilder.GetQuery();
                // The relation code and WykresGetDataTable read this table under the name master.
                return (DataSet)iDB.instance.Query(query, "master").Result;

            }
        }

        /// <summary>
        /// Appends twelve sales, returns and difference columns (net, VAT, gross, quantity) for the
        /// inner level. VAT comes out of gross as gross * rate / (100 + rate), rounded per
        /// position: 123.00 at 23 percent gives 23.00 VAT and 100.00 net. sufix extends the alias
        /// names; warunek, when given, restricts the sums. Both default to empty.
        /// </summary>
        protected void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, bool wgcenydystrybutora, string sufix = "", string warunek = "")
        {
            string cena_netto = string.Empty, cena_netto_before = string.Empty, cena_netto_after = string.Empty;

            // Gross unit price of the document position; the distributor variant falls back to it
            // when the price-list position has no distributor price.
            string cena_brutto = "dop_cenabrutto";
            if (wgcenydystrybutora)
            {
                cena_brutto = "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)";
            }

            // warunek becomes an extra AND inside the per-ticket CASE, or wraps each quantity term
            // in CASE WHEN ... ELSE 0 END, so non-matching rows add zero.
            if (warunek.Length > 0)
            {
                cena_netto_before = "CASE WHEN " + warunek + " THEN ";
                cena_netto_after = " ELSE 0 END";
                cena_netto = " AND " + warunek;
            }

            if (requireBilety(filtr))
            {

                // Per-ticket branch. Each ticket joined by FromPart counts as one unit at
                // cena_brutto when its id is in the sold array; returns use the returned array the
                // same way.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto +
                    " THEN " + cena_brutto + " - ROUND( " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN " + cena_brutto + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN 1 ELSE 0 END), 0) as sprzedaz_ilosc" + sufix);

                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + "THEN " + cena_brutto + " - ROUND( " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN " + cena_brutto + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN 1 ELSE 0 END), 0) as zwroty_ilosc" + sufix);

                // Differences are sold minus returned, each side using the same rounded expression
                // as its own column, then rounded again to DokladnoscObliczen digits.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN " + cena_brutto + " - ROUND( " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0) -  COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN " + cena_brutto + " - ROUND( " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0) -  COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN " + cena_brutto + " ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN " + cena_brutto + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + cena_netto + " THEN 1 ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + cena_netto + " THEN 1 ELSE 0 END), 0) as roznica_ilosc" + sufix);
            }
            else
            {

                // Quantity branch: amounts are quantity times unit gross, with VAT rounded on the
                // whole position. For example, 3 x 10.00 at 23 percent gives 30.00 gross, 5.61 VAT
                // (690 / 123 = 5.609...) and 24.39 net.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + cena_netto_before + "dpb_iloscsprzedanych * " + cena_brutto + " - ROUND( dpb_iloscsprzedanych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ")" + cena_netto_after + "),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + cena_netto_before + "dpb_iloscsprzedanych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc) " + cena_netto_after + " , " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + cena_netto_before + "dpb_iloscsprzedanych * " + cena_brutto + cena_netto_after + "), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(" + cena_netto_before + "dpb_iloscsprzedanych" + cena_netto_after + "), 0) as sprzedaz_ilosc" + sufix);

                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + cena_netto_before + "dpb_ilosczwroconych * " + cena_brutto + " - ROUND( dpb_ilosczwroconych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ")" + cena_netto_after + "),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + cena_netto_before + "dpb_ilosczwroconych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc)" + cena_netto_after + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + cena_netto_before + "dpb_ilosczwroconych * " + cena_brutto + "" + cena_netto_after + "), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(" + cena_netto_before + "dpb_ilosczwroconych" + cena_netto_after + "), 0) as zwroty_ilosc");

                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + cena_netto_before + "dpb_iloscsprzedanych * " + cena_brutto + " - ROUND( dpb_iloscsprzedanych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ")" + cena_netto_after + "),0) -  COALESCE(SUM(" + cena_netto_before + "dpb_ilosczwroconych * " + cena_brutto + " - ROUND( dpb_ilosczwroconych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc), " + DokladnoscObliczen + ")" + cena_netto_after + "),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + cena_netto_before + "dpb_iloscsprzedanych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc)" + cena_netto_after + ", " + DokladnoscObliczen + ")),0) -  COALESCE(SUM(ROUND(" + cena_netto_before + " dpb_ilosczwroconych * " + cena_brutto + " * sta_wartosc / (100 + sta_wartosc)" + cena_netto_after + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + cena_netto_before + "dpb_iloscsprzedanych * " + cena_brutto + "" + cena_netto_after + "), 0) - COALESCE(SUM(" + cena_netto_before + "dpb_ilosczwroconych * " + cena_brutto + "" + cena_netto_after + "), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(" + cena_netto_before + "dpb_iloscsprzedanych" + cena_netto_after + "), 0) - COALESCE(SUM(" + cena_netto_before + "dpb_ilosczwroconych" + cena_netto_after + "), 0) as roznica_ilosc" + sufix);

            }
        }

        /// <summary>
        /// Middle-level columns for WYLICZAJ. Only the gross and quantity columns of the inner
        /// query are used. Net and VAT are derived again from gross at each row's sta_wartosc and
        /// rounded once per group. Quantities are cast to integer types.
        /// </summary>
        protected void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ") - SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as sprzedaz_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ")," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc" + sufix + ") ::INT as sprzedaz_ilosc" + sufix);

            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ") - SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ")," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            querybuilder.AppendSelect("SUM(zwroty_ilosc" + sufix + ") ::INT as zwroty_ilosc" + sufix);

            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ") - SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ")," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
            querybuilder.AppendSelect("SUM(roznica_ilosc" + sufix + ") ::BIGINT as roznica_ilosc" + sufix);
        }


        /// <summary>
        /// Builds the FROM side. The term table is the root, left-joined to a subquery of document
        /// positions with their ticket rows, t_stawkivat, t_rabaty, document, contractor,
        /// reservation and price-list joins. The subquery keeps only non-cancelled documents of the
        /// TYPY_DOKUMENTOW types and carries one $$$key$$$ marker per subquery filter for
        /// FilterPart to fill.
        /// </summary>
        protected void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            DBQueryBuilder tmpQueryBuilder = new DBQueryBuilder();
            tmpQueryBuilder.UseNewLine = true;

            tmpQueryBuilder.AppendFrom("t_dokumentypozycje");

            tmpQueryBuilder.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");

            if (requireBilety(filtr))
            {
                // Ticket joins go on the outer builder, not the subquery, and match tickets listed
                // as either sold or returned; SelectFields then separates the two arrays.
                querybuilder.AppendJoin("INNER JOIN t_bilety ON bil_id =ANY(dpb_biletysprzedane) OR bil_id=ANY(dpb_biletyzwrocone)");
                querybuilder.AppendJoin("INNER JOIN t_grupymiejsc on bil_idgrupymiejsc = gmi_id");
                querybuilder.AppendJoin("INNER JOIN t_miejsca on bil_idmiejsca = mie_id");
                querybuilder.AppendJoin("LEFT JOIN t_sektory on mie_idsektora = sek_id");
            }

            tmpQueryBuilder.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            tmpQueryBuilder.AppendJoin("LEFT JOIN t_rabaty ON rab_id = dop_idrabatu");
            AppendStandardJoin(tmpQueryBuilder, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(tmpQueryBuilder, "dokument_kontrahent", JOIN_TYPE.LEFT);
            AppendStandardJoin(tmpQueryBuilder, "rezerwacja", JOIN_TYPE.LEFT, "rez_id = dpb_idrezerwacji");
            AppendStandardJoin(tmpQueryBuilder, "rezerwacja_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(tmpQueryBuilder, "rezerwacja_klient", JOIN_TYPE.LEFT);
            AppendStandardJoin(tmpQueryBuilder, "pozycjacennika", JOIN_TYPE.INNER, "cpo_id = dpb_idpozycjicennika");

            // A NULL cancel flag counts as not cancelled.
            tmpQueryBuilder.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
            tmpQueryBuilder.AppendWhere("dok_idtypudokumentu =ANY(" + DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW) + ")");

            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                tmpQueryBuilder.AppendWhere("$$$" + key + "$$$");
            }

            AppendStandardJoin(querybuilder, "termin",JOIN_TYPE.FROM);
            // LEFT JOIN keeps terms that have no matching row in the position subquery.
            querybuilder.AppendJoin("LEFT JOIN (" + tmpQueryBuilder.GetQuery() + ") p ON p.dpb_idterminu = ter_id");
        }

        public override bool WykresCzyDostepny()
        {
            return true;
        }

        /// <summary>
        /// The chart argument comes from a single grouping field, so selecting more than one is
        /// rejected with an iKsorisException.
        /// </summary>
        public override void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
        {
            if (filtr.DBParams.GetStringListToObject("pola_grupowania").Count > 1)
            {
                throw new iKsorisException("Wykres można wygenerować tylko dla jednego pola grupowania");
            }
        }

        /// <summary>
        /// Charts read only the master table, not the detail rows.
        /// </summary>
        public override DataTable WykresGetDataTable(DataSet ds)
        {
            return ds.Tables["master"];
        }
        /// <summary>
        /// Each series names a column produced by the master query.
        /// </summary>
        public override List<SeriaWykresu> WykresGetDostepneSerie()
        {
            return new List<SeriaWykresu>() {
                new SeriaWykresu("{liczba_sprzedanych}".Translate("Liczba sprzedanych"), "roznica_ilosc", 1, "{liczba_sprzedanych}".Translate("Liczba sprzedanych")),
                new SeriaWykresu("{wartosc_sprzedanych}".Translate("Wartość sprzedanych"), "roznica_brutto", 2, "{wartosc_sprzedanych}".Translate("Wartość sprzedanych")),
                new SeriaWykresu("{tantiemy_brutto}".Translate("Tantiemy brutto"), "tantiemy_brutto", 2, "{tantiemy_brutto}".Translate("Tantiemy brutto")),
                new SeriaWykresu("{tantiemy_netto}".Translate("Tantiemy netto"), "tantiemy_netto", 2, "{tantiemy_netto}".Translate("Tantiemy netto")),
            };
        }

        /// <summary>
        /// The argument column is the last selected grouping field with _value appended; Last
        /// throws on an empty grouping list.
        /// </summary>
        public override string WykresPoleArgumentu(FilterData filtr)
        {
            return filtr.DBParams.GetStringListToObject("pola_grupowania").Last() + "_value";
        }

        /// <summary>
        /// The X axis label is the header text stored under the Pola grupowania key of the filter.
        /// </summary>
        public override string WykresAxisXLabel(FilterData filtr)
        {
            return filtr.HeaderParams["Pola grupowania"];
        }
    }
}
