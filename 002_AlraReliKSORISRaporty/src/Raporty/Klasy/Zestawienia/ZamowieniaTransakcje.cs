/*
 * Builds a report of order documents (t_dokumenty aliased zamowienia) that have a sales document
 * and a transaction with status 6, giving one master row per transaction and, on request, detail
 * rows for the sales document's positions. The constructor registers the report's filters. It
 * keeps the termin, wydarzenie, lokalizacja, obiekt, grupawydarzen and organizator groups in
 * _FiltryPodzapytanie so that their SQL is placed in a document-id subquery instead of the outer
 * WHERE. The public wykonajZapytanie runs the private query builder once for a "master" table.
 * When details are requested it runs it again for a "detail" table and relates the two on tra_id.
 * FilterPart does the routing of filter SQL, and only sort strings listed in GetOpcjeSortowania
 * reach ORDER BY.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    /// <summary>
    /// Columns, default columns and sort options are exposed through the base-class overrides,
    /// while the SQL is assembled by the private wykonajZapytanie.
    /// </summary>
    public class ZamowieniaTransakcje : KlasaRaportuBase
    {
        /// <summary>
        /// Each DataField matches a column alias selected in the private wykonajZapytanie. The
        /// SZCZEGOLY columns read the dop_ position fields, which only the detail query selects.
        /// The DANE columns read master aliases, and of these only the four amount columns set
        /// AllowSummary.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>()
            {
                new Kolumna()
                {
                    // Detail columns carry an empty header, unlike the DANE columns, which get
                    // translated captions.
                    Header = string.Empty,
                    DataField = "dop_nazwa",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    DataType = FieldType.String,
                    WidthAuto = true
                },
                new Kolumna()
                {
                    Header = string.Empty,
                    DataField = "dop_cenabrutto",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    DataType = FieldType.Decimal,
                    Width = 80,
                },
                new Kolumna()
                {
                    Header = string.Empty,
                    DataField = "dop_ilosc",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    DataType = FieldType.Int32,
                    Width = 80
                },
                new Kolumna()
                {
                    Header = string.Empty,
                    DataField = "dop_wartoscbrutto",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    DataType = FieldType.Decimal,
                    Width = 80,
                },
                new Kolumna()
                {
                    Header = string.Empty,
                    DataField = "dop_wartoscnetto",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    DataType = FieldType.Decimal,
                    Width = 80,
                },
                new Kolumna()
                {
                    Header = string.Empty,
                    DataField = "dop_wartoscvat",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    DataType = FieldType.Decimal,
                    Width = 80,
                },


                new Kolumna()
                {
                    Header = "{data_dokumentu_sprzedazy}".Translate("Data dokumentu sprzedaży"),
                    DataField = "sprzedaz_dok_datawystawienia",
                    Typ = Kolumna_Typ.DANE,
                    Format = Wydruki.Base.XR_BaseRaport.DATE_FORMAT,
                    DataType = FieldType.String,
                    Width = 80
                },
                new Kolumna()
                {
                    Header = "{data_zakonczenia_transakcji}".Translate("Data zakończenia transakcji"),
                    DataField = "tra_datazakonczenia",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 80
                },
                new Kolumna()
                {
                    Header = "{identyfikator_operatora}".Translate("Identyfikator operatora"),
                    DataField = "tra_identyfikatoroperatora",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 120
                },
                new Kolumna()
                {
                    Header = "{typ_platnosci}".Translate("Typ płatności"),
                    DataField = "typ_platnosci",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 80
                },
                new Kolumna()
                {
                    Header = "{zamowienie}".Translate("Zamówienie"),
                    DataField = "zamowienie_dok_numerpelny",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 80
                },
                new Kolumna()
                {
                    Header = "{dokument_sprzedazy}".Translate("Dokument sprzedaży"),
                    DataField = "sprzedaz_dok_numerpelny",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 80
                },
                new Kolumna()
                {
                    Header = "{nabywca}".Translate("Nabywca"),
                    DataField = "nabywca",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    WidthAuto = true
                },
                new Kolumna()
                {
                    Header = "{wartosc_transakcji}".Translate("Wartość transakcji"),
                    DataField = "tra_kwota",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Width = 80,
                    AllowSummary = true
                },
                new Kolumna()
                {
                    Header = "{wartosc_brutto}".Translate("Wartość brutto"),
                    DataField = "sprzedaz_dok_wartoscbrutto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Width = 80,
                    AllowSummary = true
                },
                new Kolumna()
                {
                    Header = "{wartosc_netto}".Translate("Wartość netto"),
                    DataField = "sprzedaz_dok_wartoscnetto",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Width = 80,
                    AllowSummary = true
                },
                new Kolumna()
                {
                    Header = "{wartosc_vat}".Translate("Wartość vat"),
                    DataField = "sprzedaz_dok_wartoscvat",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Width = 80,
                    AllowSummary = true
                },
            };
        }

        /// <summary>
        /// Holds the same fields as the DANE columns except tra_kwota, so the transaction amount is
        /// shown only when the user picks it.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>()
            {
                "sprzedaz_dok_datawystawienia",
                "tra_datazakonczenia",
                "tra_identyfikatoroperatora",
                "typ_platnosci",
                "zamowienie_dok_numerpelny",
                "sprzedaz_dok_numerpelny",
                "nabywca",
                "sprzedaz_dok_wartoscbrutto",
                "sprzedaz_dok_wartoscnetto",
                "sprzedaz_dok_wartoscvat"
            };
        }

        /// <summary>
        /// These SQL strings also act as the list of accepted SortSQL values in the private
        /// wykonajZapytanie. The two document-date options order by sprzedaz_dok_id, not by the
        /// issue-date column.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>()
            {
                new SortOption()
                {
                    Name = "{data_dokumentu}".Translate("Data dokumentu"),
                    SQL = "sprzedaz_dok_id"
                },
                new SortOption()
                {
                    Name = "{data_dokumentu_malejaco}".Translate("Data dokumentu (malejąco)"),
                    SQL = "sprzedaz_dok_id DESC"
                },
                new SortOption()
                {
                    Name = "{wartosc}".Translate("Wartość"),
                    SQL = "sprzedaz_dok_wartoscbrutto"
                },
                new SortOption()
                {
                    Name = "{wartosc_malejaco}".Translate("Wartość (malejąco)"),
                    SQL = "sprzedaz_dok_wartoscbrutto DESC"
                },
            };
        }

        /// <summary>
        /// Filter groups whose SQL belongs inside the subquery. Each key is written into the
        /// subquery as a $$$key$$$ marker, and FilterPart uses the same keys to choose between
        /// SetQueryPart and AppendWhere.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();
        public ZamowieniaTransakcje()
        {
            OptionKolumny = true;
            OptionSortowanie = true;
            OptionSzczegoly = true;
            // The date-range filter is re-pointed at the sales document: date() drops the time
            // part, so a document issued late on the "to" day still matches. SQL takes both bounds
            // as $1 and $2, while SQL_Od and SQL_Do hold the one-sided forms with a single $1.
            var ffi = AddStandardFilter(nameof(OpcjeFiltrow.dokument_okres_wystawienia));
            (ffi.Settings as DateRangeFilterSettings).SQL = "date(sprzedaz.dok_datawystawienia) BETWEEN $1 AND $2";
            (ffi.Settings as DateRangeFilterSettings).SQL_Od = "date(sprzedaz.dok_datawystawienia) >= $1";
            (ffi.Settings as DateRangeFilterSettings).SQL_Do = "date(sprzedaz.dok_datawystawienia) <= $1";

            // These groups go into the default filter collection, so their SQL is not among the
            // subquery keys and FilterPart appends it to the outer WHERE.
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            AddStandardFilterGroup("dokumentklient");

            //podzapytanie
            AddStandardFilterGroup(_FiltryPodzapytanie, "termin");
            AddStandardFilterGroup(_FiltryPodzapytanie, "wydarzenie");
            AddStandardFilterGroup(_FiltryPodzapytanie, "lokalizacja");
            AddStandardFilterGroup(_FiltryPodzapytanie, "obiekt");
            AddStandardFilterGroup(_FiltryPodzapytanie, "grupawydarzen");
            AddStandardFilterGroup(_FiltryPodzapytanie, "organizator");

            // Registers the subquery groups with the report's filters as well; their keys stay in
            // _FiltryPodzapytanie for routing.
            AddFiltry(_FiltryPodzapytanie);
          
        }

        /// <summary>
        /// Returns a new list on each call. Being virtual, it lets a subclass change which filter
        /// keys are treated as subquery parts.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList();
        }

        /// <summary>
        /// Must run on the outer builder after the subquery text has been embedded, because the
        /// markers live inside that text.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Every marker is first set to 1=1, so a subquery group with no active filter becomes
            // an always-true condition.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            foreach (var qp in filtr.SQL)
            {
                // Example: with a termin filter and a nabywca filter active, the termin SQL
                // replaces its marker in the subquery and the nabywca SQL is ANDed into the outer
                // WHERE.
                if (getQueryPartsFromFilters().Contains(qp.Key))
                {
                    querybuilder.SetQueryPart(qp.Key, qp.Value);
                }
                else
                {
                    querybuilder.AppendWhere(qp.Value);
                }
            }
            // Parameters are bound whichever route their SQL took, since the subquery is part of
            // the same query text.
            foreach (var p in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, p.Key, p.Value);
            }
        }
       
        /// <summary>
        /// PrepareSettings runs before either query, so settings such as SortSQL are in place for
        /// both the master and the detail pass.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);

            DataSet ds = wykonajZapytanie(filtr, false);
            // Any exception in the detail step is caught and dropped, so the caller still gets the
            // master data. In that case the detail table may already be merged but left without
            // the relation.
            try
            {
                // Details need the szczegoly key to be present and true; the true default of
                // GetBoolValue is reached only when the key exists.
                if (filtr.WydrukParams.ContainsKey("szczegoly") && filtr.WydrukParams.GetBoolValue("szczegoly", true))
                {
                    DataSet dss = wykonajZapytanie(filtr, true);
                    ds.Merge(dss);

                    // Setting the primary key requires tra_id to be unique in the master table,
                    // otherwise it throws and lands in the catch below.
                    ds.Tables["master"].PrimaryKey = new DataColumn[] { ds.Tables["master"].Columns["tra_id"] };

                    //tworzenie relacji pomiędzy tabelami
                    List<DataColumn> dataTableColumnParent = new List<DataColumn>();
                    List<DataColumn> dataTableColumnChild = new List<DataColumn>();
                    dataTableColumnParent.Add(ds.Tables["master"].Columns["tra_id"]);
                    dataTableColumnChild.Add(ds.Tables["detail"].Columns["tra_id"]);
                    // With createConstraints set to true, the relation also adds a foreign-key
                    // constraint, so every detail tra_id must exist in the master table. The
                    // relation name "detail" is what links master rows to their position rows.
                    ds.Relations.Add("detail", dataTableColumnParent.ToArray(), dataTableColumnChild.ToArray(), true);
                }
            }
            catch (Exception)
            {
            }
            
            return ds;
        }
        /// <summary>
        /// Builds and runs one query: the master variant has one row per transaction, and the
        /// detail variant repeats that row once for each position of the sales document.
        /// </summary>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            // podzapytanie pobierające ID dokumentów z określonych poprzez filtr wydarzeń, terminów ,lokacji itp.
            var subquery = new DBQueryBuilder();
            subquery.UseNewLine = true;
            // DISTINCT keeps one id per document even when it has many ticket positions, so the
            // later join does not multiply order rows.
            subquery.AppendSelect("DISTINCT dok_id as id_dokumentu");
            subquery.AppendFrom("t_dokumentypozycje");
            subquery.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            AppendStandardJoin(subquery, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(subquery, "termin", JOIN_TYPE.INNER, "dpb_idterminu = ter_id");
            foreach (var f in _FiltryPodzapytanie.Keys)
            {
                // One marker per subquery group; FilterPart later sets each marker to the filter
                // SQL or to 1=1.
                subquery.AppendWhere("$$$" + f + "$$$");
            }
            // Restricts the subquery to documents whose type id is 4.
            subquery.AppendWhere("dok_idtypudokumentu = 4");

            //właściwe zapytanie
            var queryBuilder = new DBQueryBuilder();
            queryBuilder.UseNewLine = true;
            queryBuilder.AppendSelect("tra_id");
            queryBuilder.AppendSelect("zamowienia.dok_id as zamowienie_dok_id");
            queryBuilder.AppendSelect("zamowienia.dok_numerpelny as zamowienie_dok_numerpelny");
            queryBuilder.AppendSelect("sprzedaz.dok_id as sprzedaz_dok_id");
            queryBuilder.AppendSelect("sprzedaz.dok_datawystawienia as sprzedaz_dok_datawystawienia");
            queryBuilder.AppendSelect("sprzedaz.dok_numerpelny as sprzedaz_dok_numerpelny");
            queryBuilder.AppendSelect("sprzedaz.dok_wartoscbrutto as sprzedaz_dok_wartoscbrutto");
            queryBuilder.AppendSelect("sprzedaz.dok_wartoscnetto as sprzedaz_dok_wartoscnetto");
            queryBuilder.AppendSelect("sprzedaz.dok_wartoscvat as sprzedaz_dok_wartoscvat");
            queryBuilder.AppendSelect("tra_datazakonczenia");
            queryBuilder.AppendSelect("tra_identyfikatoroperatora");
            queryBuilder.AppendSelect("tra_kwota");
            // Shows the channel code alone when the channel name is NULL or empty. Otherwise it
            // shows the name with the code in parentheses, e.g. name "Card" and code "C1" give
            // "Card (C1)".
            queryBuilder.AppendSelect(@"CASE WHEN COALESCE(tra_kanalplatnoscinazwa,'') = '' THEN tra_kanalplatnosci ELSE tra_kanalplatnoscinazwa||' ('||tra_kanalplatnosci||')' END as typ_platnosci");
            // When any of these personal-data fields is flagged, buyers with
            // kon_ograniczenieprzetwarzania set are shown as ***** instead of their name and
            // address.
            if (DaneOsobowe.CzyPole("Nazwa") || DaneOsobowe.CzyPole("Adres") || DaneOsobowe.CzyPole("Kod") || DaneOsobowe.CzyPole("Miejscowosc"))
            {
                // COALESCE turns a missing address part into an empty field between commas, e.g. a
                // buyer without a postcode gives "Name,Street,,City".
                queryBuilder.AppendSelect("CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_nazwa||','||COALESCE(dokument_kontrahent_dane.kod_adres,'')||','||COALESCE(dokument_kontrahent_dane.kod_kod,'')||','||COALESCE(dokument_kontrahent_dane.kod_miejscowosc,'') END as nabywca");
            }
            else
            {
                queryBuilder.AppendSelect("dokument_kontrahent_dane.kod_nazwa||','||COALESCE(dokument_kontrahent_dane.kod_adres,'')||','||COALESCE(dokument_kontrahent_dane.kod_kod,'')||','||COALESCE(dokument_kontrahent_dane.kod_miejscowosc,'') as nabywca");
            }
            if (szczegoly)
            {
                // Only the detail pass selects position fields, matching the SZCZEGOLY columns.
                queryBuilder.AppendSelect("dop_iddokumentu, dop_nazwa,dop_cenabrutto,dop_ilosc,dop_wartoscbrutto,dop_wartoscnetto,dop_wartoscvat");
            }
            queryBuilder.AppendFrom("t_dokumenty zamowienia");
            // The subquery join is added only when at least one filter SQL key is a subquery
            // group. Without such a filter, orders are not limited to documents with ticket
            // positions.
            if (filtr.SQL.Where(fs => getQueryPartsFromFilters().Contains(fs.Key)).Count() > 0)
            {
                // The subquery text, with its $$$key$$$ markers, is copied into the outer query
                // here, before FilterPart fills the markers in.
                queryBuilder.AppendJoin("INNER JOIN (" + subquery.GetQuery() + ") podzap ON podzap.id_dokumentu = zamowienia.dok_id");

            }
            // These inner joins drop orders that have no sales document or no transaction with
            // status 6. An order with two such transactions yields two rows.
            queryBuilder.AppendJoin("INNER JOIN t_dokumenty sprzedaz ON sprzedaz.dok_id = zamowienia.dok_iddokumentusprzedazy");
            queryBuilder.AppendJoin("INNER JOIN  t_transakcje ON zamowienia.dok_id = tra_iddokumentu AND tra_status = 6 ");
            // LEFT joins keep a row even when the sales document has no buyer, receiver or client
            // data; the nabywca text is then built from NULL values.
            AppendStandardJoin(queryBuilder, "dokument_kontrahent", JOIN_TYPE.LEFT, " sprzedaz.dok_iddanychkontrahenta = dokument_kontrahent_dane.kod_id ");
            AppendStandardJoin(queryBuilder, "dokument_odbiorca", JOIN_TYPE.LEFT, " sprzedaz.dok_iddanychodbiorcy = dokument_odbiorca_dane.kod_id ");
            AppendStandardJoin(queryBuilder, "dokument_klient", JOIN_TYPE.LEFT, " sprzedaz.dok_idklienta = dokument_klient.kon_id ");
            if (szczegoly)
            {
                // Joining positions multiplies each transaction row by the number of positions on
                // its sales document. The detail rows keep tra_id for the relation.
                queryBuilder.AppendJoin("INNER JOIN t_dokumentypozycje ON sprzedaz.dok_id = dop_iddokumentu");
            }
            // Called after every join, so filter SQL can refer to any joined alias.
            FilterPart(queryBuilder, filtr);
            // Only an exact match with one of the sort options is used. An empty or unlisted
            // SortSQL falls back to ascending issue date.
            if (string.IsNullOrEmpty(SortSQL) || !GetOpcjeSortowania().Any(o => o.SQL == SortSQL))
            {
                queryBuilder.AppendOrderBy("sprzedaz_dok_datawystawienia ASC");
            }
            else
            {
                queryBuilder.AppendOrderBy(SortSQL);
            }
            var query = queryBuilder.GetQuery();
            if (szczegoly)
            {

                // The table names "detail" and "master" are the ones the public wykonajZapytanie
                // uses for the merge, key and relation. .Result waits for the query to finish.
                return (DataSet)iDB.instance.Query(query, "detail").Result;
            }
            else
            {
                return (DataSet)iDB.instance.Query(query, "master").Result;
            }
        }
    }
}
