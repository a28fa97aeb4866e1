/*
 * Lists vouchers redeemed against ticket documents (type 18 adds, type 19 subtracts) and attaches
 * to each voucher its earlier sales document. A subquery first picks one sales document per
 * voucher: from direct voucher sales, and on a new enough database also from voucher package
 * sales. It is then inner-joined into the main query over document positions, tickets, terms and
 * VAT rates. Filters registered in `_FiltryPodzapytanie` are written into the subquery as
 * `$$$key$$$` placeholders and filled through SetQueryPart, while all other filters go to the
 * outer WHERE. The constructor must populate `_FiltryPodzapytanie` before the query is built,
 * since its keys drive both the placeholders and the routing.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Vouchery
{
    public class RealizacjaBilety : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Returns a fresh list of the subquery filter names. The same list decides which
        /// placeholders exist and which entries of filtr.SQL are routed into them.
        /// </summary>
        public List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList();
        }
        /// <summary>
        /// Detail columns carry the voucher and document data, and the four data columns shown in
        /// group rows are summable. Every DataField has to match an alias of the main query. The
        /// kod_vouchera column is only selected when details are requested and that column is
        /// chosen.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>()
            {
                new Kolumna() { Header = TranslatorExtension.Translate("{numer_vouchera}", "Numer vouchera"), DataField = "id_bonu", Typ = Kolumna_Typ.SZCZEGOLY, AllowSummary = false, DataType = FieldType.Int32, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{kod_vouchera}", "Kod vouchera"), DataField = "kod_vouchera", Typ = Kolumna_Typ.SZCZEGOLY, AllowSummary = false, DataType = FieldType.String, Width = 120 },
                new Kolumna() { Header = TranslatorExtension.Translate("{data_sprzedazy}", "Data sprzedaży"), DataField = "data_sprzedazy", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-" , AllowSummary = false, DataType = FieldType.DateTime, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{nr_dokumentu_sprzedazy}", "Nr dokumentu sprzedaży"), DataField = "numer_dokumentu_sprzedazy", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-" , AllowSummary = false, DataType = FieldType.String, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{data_realizacji}", "Data realizacji"), DataField = "data_realizacji", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-" , AllowSummary = false, DataType = FieldType.DateTime, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{nr_dokumentu_realizacji}", "Nr dokumentu realizacji"), DataField = "numer_dokumentu_realizacji", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-" , AllowSummary = false, DataType = FieldType.String, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{uwagi}", "Uwagi"), DataField = "uwagi_do_realizacji", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-" , AllowSummary = false, DataType = FieldType.String, Width = 150 },
                new Kolumna() { Header = TranslatorExtension.Translate("{pozycja_cennika}", "Pozycja cennika"), DataField = "pozycja_cennika", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-", AllowSummary = false, DataType = FieldType.DateTime,Format=XR_BaseRaport.DATETIME_FORMAT ,Width = 80 },
                new Kolumna() { Header = TranslatorExtension.Translate("{ilosc}", "Ilość"), DataField = "ilosc", Typ = Kolumna_Typ.DANE, ShowInGroup=true, DetailValue="-" , AllowSummary = true, DataType = FieldType.Int32, Width = 80 },
                new Kolumna() { Header = TranslatorExtension.Translate("{wartosc_brutto}", "Wartość brutto"), DataField = "wartosc_brutto", Typ = Kolumna_Typ.DANE, ShowInGroup=true ,AllowSummary = true, DataType = FieldType.Decimal, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{wartosc_netto}", "Wartość netto"), DataField = "wartosc_netto", Typ = Kolumna_Typ.DANE, ShowInGroup=true ,AllowSummary = true, DataType = FieldType.Decimal, Width = 90 },
                new Kolumna() { Header = TranslatorExtension.Translate("{wartosc_vat}", "Wartość vat"), DataField = "wartosc_vat", Typ = Kolumna_Typ.DANE, ShowInGroup=true ,AllowSummary = true, DataType = FieldType.Decimal, Width = 90 },
            };
        }

        /// <summary>
        /// Pobiera kategorię dla danego id grupowania kolumny
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            // These three categories limit which grouping fields the report offers.
            return new List<string>() { "bon", "dokument", "termin" };
        }

        public bool GrupowanieRequired
        {
            get
            {
                // Always true, so at least one grouping field is expected.
                return true;
            }
        }

        public RealizacjaBilety() : base()
        {
            OptionKolumny = true;
            // Enables the detail mode that wykonajZapytanie reads back as the "szczegoly" print
            // parameter.
            OptionSzczegoly = true;
            //Brak standardowego filtra numerów voucherów
            AddStandardFilter("vouchery_okreswaznosci");
            AddStandardFilter("vouchery_seria");
            //Standardowy filtr sprzedaży/rozliczenia rezerwacji
            AddStandardFilterGroup("sprzedaż_dokument");
            AddStandardFilterGroup("terminy");
            //Standardowy filtr sprzedaży/rozliczenia rezerwacji
            AddStandardFilterGroup(_FiltryPodzapytanie, "voucher_dokumentsprzedazy");
            AddFiltry(_FiltryPodzapytanie);
        }
        /// <summary>
        /// Maps filter names to their definitions for filters that must constrain the sales
        /// subquery rather than the outer query.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);
            // The public entry point always produces the "master" table, because it passes false
            // for details.
            return wykonajZapytanie(filtr, false);
        }


        /// <summary>
        /// detail-szczegóły informacji o bilecie
        /// </summary>
        /// <returns></returns>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            base.wykonajZapytanie(filtr);

            base.wykonajZapytanie(filtr);
            string podzapytanie = string.Empty;
            DBQueryBuilder qbpodzapytanie = new DBQueryBuilder();
            qbpodzapytanie.UseNewLine = true;
            // DISTINCT ON (bon_id), together with the later ORDER BY 1, 2, keeps one row per
            // voucher: the sales document with the lowest dok_id.
            qbpodzapytanie.SetSelect(@"distinct on (bon_id) bon_id as id_bonu, dokumentsprzedazy.dok_id as id_dokumentusprzedazy, dokumentsprzedazy.dok_datautworzenia as data_sprzedazy, dokumentsprzedazy.dok_numerpelny as numer_dokumentu_sprzedazy");
            qbpodzapytanie.AppendFrom("t_bony");
            // Matches a voucher when its id appears in the position's array of sold vouchers.
            qbpodzapytanie.AppendJoin("INNER JOIN t_dokumentypozycjebony ON bon_id =ANY(dpo_bonysprzedane)");
            qbpodzapytanie.AppendJoin("INNER JOIN t_dokumentypozycje ON dop_id = dpo_idpozycjidokumentu");
            qbpodzapytanie.AppendJoin($"inner join t_dokumenty dokumentsprzedazy ON dokumentsprzedazy.dok_id = dop_iddokumentu");
            qbpodzapytanie.AppendWhere($"dokumentsprzedazy.dok_idtypudokumentu IN (1,2) AND dokumentsprzedazy.dok_anulowany = FALSE"); //typ dokumentu = sprzedaż lub rozliczenie rezerwacji
            foreach (string key in _FiltryPodzapytanie.Keys)
            {
                // Each placeholder is later replaced by the matching filter's SQL or by "1=1".
                qbpodzapytanie.AppendWhere("$$$" + key + "$$$");
            }
            //jeżeli baza jest dobrej wersji naliczamy voucherny dołączone do pkaietów vourcherow w szukanych terminach
            if(Common.Database.WersjaBazy.CheckMinimumVersion(57,4))
            {
                DBQueryBuilder qbpodzapytaniepakiety = new DBQueryBuilder();
                qbpodzapytaniepakiety.UseNewLine = true;
                qbpodzapytaniepakiety.SetSelect(@"distinct on (bon_id) bon_id as id_bonu, dokumentsprzedazy.dok_id as id_dokumentusprzedazy, dokumentsprzedazy.dok_datautworzenia as data_sprzedazy, dokumentsprzedazy.dok_numerpelny as numer_dokumentu_sprzedazy");
                qbpodzapytaniepakiety.AppendFrom("t_bony");
                // A voucher matches when its package id is in the array of packages sold on the
                // position.
                qbpodzapytaniepakiety.AppendJoin("INNER JOIN t_dokumentypozycjepakietyvoucherow ON bon_idpakietuvoucherow =ANY(dpv_pakietysprzedane)");
                qbpodzapytaniepakiety.AppendJoin("INNER JOIN t_dokumentypozycje ON dop_id = dpv_idpozycjidokumentu");
                qbpodzapytaniepakiety.AppendJoin($"inner join t_dokumenty dokumentsprzedazy ON dokumentsprzedazy.dok_id = dop_iddokumentu");
                qbpodzapytaniepakiety.AppendWhere($"dokumentsprzedazy.dok_idtypudokumentu IN (1,2) AND dokumentsprzedazy.dok_anulowany = FALSE"); //typ dokumentu = sprzedaż lub rozliczenie rezerwacji
                foreach (string key in _FiltryPodzapytanie.Keys)
                {
                    qbpodzapytaniepakiety.AppendWhere("$$$" + key + "$$$");
                }
                // Each part is ordered for its own DISTINCT ON, and the outer DISTINCT ON keeps one
                // row per voucher over the UNION, so one voucher sold both singly and in a package
                // gives one row, its lowest sales document.
                podzapytanie = "SELECT DISTINCT ON (id_bonu) * FROM ((" + qbpodzapytanie.GetQuery(false) + " ORDER BY 1, 2)" + Environment.NewLine + " UNION " + Environment.NewLine + "(" + qbpodzapytaniepakiety.GetQuery(false) + " ORDER BY 1, 2)) AS sprzedaz ORDER BY 1, 2 ";
            }
            else
            {
                // Without the package part, ORDER BY 1,2 alone decides which sales document
                // DISTINCT ON keeps.
                podzapytanie = qbpodzapytanie.GetQuery(false)+ Environment.NewLine + " ORDER BY 1,2 ";
            }
            //Stworzenie query tabeli głównej
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.UseNewLine = true;

            //Pola grouping setów
            foreach (string s in SQLPolaGrupowaniaSelect(PolaGrupowania))
                qb.AppendSelect(s);
            // The voucher id is selected in every case and also appears in GROUP BY, so each
            // output row belongs to a single voucher.
            qb.AppendSelect("bon_id as id_bonu");
            //Kolejne informacje o bilecie jeżeli szczególy
            if (filtr.WydrukParams.GetBoolValue("szczegoly", false) == true && ((filtr.WydrukParams["kolumny"] as List<string>).Contains("kod_vouchera") == true))
            {
                // This expression has to be added to GROUP BY under exactly the same condition
                // further down, or PostgreSQL rejects the query.
                qb.AppendSelect("f_kodkreskowy((CASE WHEN bos_idtypu = 2 THEN 4 ELSE 12 END), bon_id, bon_identyfikator) as kod_vouchera");
            }
            qb.AppendSelect("dok_datautworzenia as data_realizacji");
            qb.AppendSelect("dok_numerpelny as numer_dokumentu_realizacji");
            qb.AppendSelect("dok_komentarz as uwagi_do_realizacji");
            qb.AppendSelect("data_sprzedazy");
            qb.AppendSelect("numer_dokumentu_sprzedazy");
            qb.AppendSelect("dop_nazwa as pozycja_cennika");
            // The WHERE clause admits only types 18 and 19, so ilosc is always +1 or -1 here and
            // the ELSE branch never reaches the output.
            qb.AppendSelect("CASE WHEN dok_idtypudokumentu = 18 THEN 1 WHEN dok_idtypudokumentu = 19 THEN -1 ELSE 0 END as ilosc");
            qb.AppendSelect($"(CASE WHEN dok_idtypudokumentu = 18 THEN 1 WHEN dok_idtypudokumentu = 19 THEN -1 ELSE 1 END) * ROUND(bon_wartoscbrutto,{DokladnoscObliczen})  as wartosc_brutto");
            // Net and VAT values are taken out of a VAT-inclusive gross. For example, gross 123 at
            // a 23% rate gives VAT 123*23/123 = 23 and net 100, each rounded to DokladnoscObliczen
            // places and multiplied by the document's sign.
            qb.AppendSelect($"(CASE WHEN dok_idtypudokumentu = 18 THEN 1 WHEN dok_idtypudokumentu = 19 THEN -1 ELSE 1 END) *ROUND(bon_wartoscbrutto - ( bon_wartoscbrutto * sta_wartosc /(100 + sta_wartosc)),{DokladnoscObliczen})  as wartosc_netto");
            qb.AppendSelect($"(CASE WHEN dok_idtypudokumentu = 18 THEN 1 WHEN dok_idtypudokumentu = 19 THEN -1 ELSE 1 END) *ROUND((bon_wartoscbrutto * sta_wartosc /(100 + sta_wartosc)),{DokladnoscObliczen})  as wartosc_vat");

            //From i joiny
            qb.AppendFrom("t_dokumentypozycje");
            qb.AppendJoin("INNER JOIN t_bony ON dop_idbonu = bon_id");
            qb.AppendJoin("INNER JOIN t_bonyserie ON bon_idserii = bos_id");
            qb.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dop_id = dpb_idpozycjidokumentu");
            AppendStandardJoin(qb, "dokument", JOIN_TYPE.INNER, " dok_id = dop_iddokumentu");
            // For type 18 the join takes the sold tickets, and for type 19 the returned tickets.
            // One position therefore yields a row per ticket, and this is what links a voucher to
            // terms.
            qb.AppendJoin("INNER JOIN t_bilety ON (dok_idtypudokumentu = 18 AND bil_id =ANY(dpb_biletysprzedane)) OR (dok_idtypudokumentu = 19 AND bil_id =ANY(dpb_biletyzwrocone))");
            AppendStandardJoin(qb, "termin", JOIN_TYPE.INNER, " bil_idterminu = ter_id");
            qb.AppendJoin("INNER JOIN t_stawkivat on dop_idstawkivat = sta_id");
            //Podzapytanie do filtrów z poprzedniej sprzedaży
            qb.AppendJoin("INNER JOIN (" + podzapytanie + ") as dokumentsprzedaz ON dokumentsprzedaz.id_bonu = bon_id");

            AppendStandardJoin(qb, "dokument_kontrahent", JOIN_TYPE.LEFT);
            AppendStandardJoin(qb, "dokument_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(qb, "dokument_klient", JOIN_TYPE.LEFT);

            //Filtry nie standardowe
            qb.AppendWhere("bos_idtypu = 2 OR bos_idtypu = 3"); //numer bonu lub numer karnetu
            qb.AppendWhere("dok_anulowany = FALSE");
            qb.AppendWhere("dok_idtypudokumentu IN (18,19)");//dokument typu sprzedaz lub zwrot

            //Group by dla grouping setów
            foreach (string s in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                qb.AppendGroupBy(s);
                // Grouping fields also drive the ordering, so rows come out ordered by the chosen
                // groups.
                qb.AppendOrderBy(s);
            }
            // The GROUP BY has no aggregates. It collapses the per-ticket rows produced by the
            // ticket join, so a position with three tickets of one term gives one row. Every plain
            // column selected above must be listed here.
            qb.AppendGroupBy("dop_nazwa");
            qb.AppendGroupBy("bon_id");
            //Kolejne informacje o bilecie jeżeli szczególy
            if (filtr.WydrukParams.GetBoolValue("szczegoly", false) == true && ((filtr.WydrukParams["kolumny"] as List<string>).Contains("kod_vouchera") == true))
            {
                qb.AppendGroupBy("f_kodkreskowy((CASE WHEN bos_idtypu = 2 THEN 4 ELSE 12 END), bon_id, bon_identyfikator)");
            }
            qb.AppendGroupBy("dok_datautworzenia");
            qb.AppendGroupBy("dok_numerpelny");
            qb.AppendGroupBy("dok_komentarz");
            qb.AppendGroupBy("data_sprzedazy");
            qb.AppendGroupBy("numer_dokumentu_sprzedazy");
            qb.AppendGroupBy("bon_terminwaznoscido");
            qb.AppendGroupBy("bon_wartoscbrutto");
            qb.AppendGroupBy("sta_wartosc");
            qb.AppendGroupBy("dop_nazwa");
            qb.AppendGroupBy("dok_idtypudokumentu");

            //Filtry nie standardowe
            qb.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            //Filtry standardowe
            foreach (KeyValuePair<string, string> item in filtr.SQL)
            {
                // Filters named in _FiltryPodzapytanie overwrite their placeholder inside the
                // subquery, and the rest become conditions of the outer query.
                if (getQueryPartsFromFilters().Contains(item.Key))
                    qb.SetQueryPart(item.Key, item.Value);
                else
                    qb.AppendWhere(item.Value);
            }
            foreach (KeyValuePair<string, object> item in filtr.DBParams)
                AddStandardQueryParam(qb, item.Key, item.Value);
            //Wypisanie query do zmiennej
            string q = qb.GetQuery(false);
            //Zwracanie danych
            if (szczegoly)
            {
                // In detail mode the same query is returned under the table name "detail" instead
                // of "master".
                return (DataSet)iDB.instance.Query(q, "detail").Result;
            }
            return (DataSet)iDB.instance.Query(q, "master").Result;
        }
    } 
}
