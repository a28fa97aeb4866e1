/*
 * Builds the column layout and the SQL for a voucher report. It lists vouchers sold on
 * non-cancelled documents of type 1 or 2 that, as of the "stan_na_dzien" date, have no return
 * document and either no realization document or a latest one of type 19. The constructor puts the
 * "voucher_dokumentsprzedazy" filter group into _FiltryPodzapytanie, and the keys of that group
 * become $$$key$$$ placeholders inside both sale subqueries. wykonajZapytanie later swaps each
 * placeholder for the matching filter SQL or for "1=1", and every other filter's SQL goes to the
 * outer WHERE. The DataField names in GetKolumny match the aliases the query selects.
 */
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Vouchery
{
    /// <summary>
    /// Reports vouchers sold through either of two paths: as single vouchers or as part of a
    /// voucher package.
    /// </summary>
    public class Niewykorzystane : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Holds the filters that must act inside the sale subqueries rather than on the outer
        /// query, keyed by the placeholder name used in the SQL.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();
        /// <summary>
        /// Returns the placeholder keys of the subquery filters, in the dictionary's enumeration
        /// order, as a new list on each call.
        /// </summary>
        public List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList<string>();
        }
        /// <summary>
        /// Every row is one voucher. The first four columns describe it in detail rows and show "-"
        /// in group rows, while the last four carry data that can be summed in groups.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>
            {
                new Kolumna()
                {
                    Header = "{numer_vouchera}".Translate("Numer vouchera"),
                    DataField = "id_bonu",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    AllowSummary = false,
                    DataType = FieldType.Int32,
      Width = 80
                },
                 new Kolumna()
                {
                    Header = "{data_sprzedazy}".Translate("Data sprzedaży"),
                    DataField = "data_sprzedazy",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    GroupValue = "-",
                    AllowSummary = false,
                    DataType = FieldType.DateTime,
      Width = 80
                },
                 new Kolumna()
                {
                    Header = "{nr_dokumentu}".Translate("Nr dokumentu"),
                    DataField = "dok_numerpelny",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    GroupValue = "-",
                    AllowSummary = false,
                    DataType = FieldType.String,
      Width = 80
                },
                 new Kolumna()
                {
                    Header = "{data_waznosci}".Translate("Data ważności"),
                    DataField = "bon_terminwaznoscido",
                    Typ = Kolumna_Typ.SZCZEGOLY,
                    GroupValue = "-",
                    AllowSummary = false,
                    DataType = FieldType.DateTime,
                    Format = XR_BaseRaport.DATETIME_FORMAT,
   Width = 80
                },
                 new Kolumna()
                {
                    Header = "{ilosc}".Translate("Ilość"),
                    DataField = "ilosc",
                    Typ = Kolumna_Typ.DANE,
                    ShowInGroup=true,
                    DetailValue="-",
                    AllowSummary = true,
                    DataType = FieldType.Int32,
        Width = 80
                },
                  new Kolumna()
                {
                    Header = "{wartosc_brutto}".Translate("Wartość brutto"),
                    DataField = "wartosc_brutto",
                    Typ = Kolumna_Typ.DANE,
                    ShowInGroup = true,
                    AllowSummary = true,
                    DataType = FieldType.Decimal,
        Width = 80
                },
                   new Kolumna()
                {
                    Header = "{wartosc_netto}".Translate("Wartość netto"),
                    DataField = "wartosc_netto",
                    Typ = Kolumna_Typ.DANE,
                    ShowInGroup = true,
                    AllowSummary = true,
                    DataType = FieldType.Decimal,
        Width = 80
                },
                    new Kolumna()
                {
                    Header = "{wartosc_vat}".Translate("Wartość vat"),
                    DataField = "wartosc_vat",
                    Typ = Kolumna_Typ.DANE,
                    ShowInGroup = true,
                    AllowSummary = true,
                    DataType = FieldType.Decimal,
        Width = 80
                }
            };
        }

        /// <summary>
        /// Offers grouping by voucher and by document; "dokument" also matches the standard join
        /// used for the sale document below.
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string> { "bon", "dokument" };
        }
        
        /// <summary>
        /// Runs the query in master form by passing false for the detail flag.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);
            return wykonajZapytanie(filtr, false);
        }

        /// <summary>
        /// Composes a three-level query: a sale subquery for each voucher, left joins for return
        /// and realization documents, and the outer selection with grouping and filters. It returns
        /// the DataSet produced by the database call.
        /// </summary>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            base.wykonajZapytanie(filtr);

            string innerSelectBonySprzedaz = string.Empty;
            DBQueryBuilder bonyPodzapytanieSprzedaz = new DBQueryBuilder();
            bonyPodzapytanieSprzedaz.UseNewLine = true;
            // DISTINCT ON (bon_id) together with the ORDER BY below keeps, for each voucher, the
            // sale position whose document has the lowest dok_id.
            bonyPodzapytanieSprzedaz.SetSelect("distinct on (bon_id) bon_id as id_bonu, dokumentsprzedazy.dok_id as id_dokumentusprzedazy, t_dokumentypozycje.*");
            bonyPodzapytanieSprzedaz.AppendFrom("t_bony");
            // A voucher belongs here when its id is in the position's array of sold vouchers, so
            // one position can sell many vouchers.
            bonyPodzapytanieSprzedaz.AppendJoin("INNER JOIN t_dokumentypozycjebony ON bon_id =ANY(dpo_bonysprzedane)");
            bonyPodzapytanieSprzedaz.AppendJoin("INNER JOIN t_dokumentypozycje ON dop_id = dpo_idpozycjidokumentu");
            bonyPodzapytanieSprzedaz.AppendJoin("inner join t_dokumenty dokumentsprzedazy ON dokumentsprzedazy.dok_id = dop_iddokumentu");
            // Only document types 1 and 2 that are not cancelled count as sales in both
            // subqueries.
            bonyPodzapytanieSprzedaz.AppendWhere("dokumentsprzedazy.dok_idtypudokumentu IN (1,2) AND dokumentsprzedazy.dok_anulowany = FALSE");
            foreach (var item in _FiltryPodzapytanie.Keys)
            {
                // Each key becomes a $$$key$$$ marker that SetQueryPart replaces later. Any marker
                // left without filter SQL becomes "1=1", so it has no effect.
                bonyPodzapytanieSprzedaz.AppendWhere($"$$${item}$$$");
            }
            // This ORDER BY must begin with the DISTINCT ON expression, as PostgreSQL requires;
            // dok_id then picks which row is kept.
            bonyPodzapytanieSprzedaz.AppendOrderBy("bon_id, dok_id");



            DBQueryBuilder pakietyPodzapytanieSprzedaz = new DBQueryBuilder();
            pakietyPodzapytanieSprzedaz.UseNewLine = true;
            pakietyPodzapytanieSprzedaz.SetSelect("distinct on (bon_id) bon_id as id_bonu, dokumentsprzedazy.dok_id as id_dokumentusprzedazy,t_dokumentypozycje.*");
            pakietyPodzapytanieSprzedaz.AppendFrom("t_bony");
            // Package path: the voucher's package id is matched against the position's array of
            // sold packages, so every voucher of a sold package is found.
            pakietyPodzapytanieSprzedaz.AppendJoin("INNER JOIN t_dokumentypozycjepakietyvoucherow ON bon_idpakietuvoucherow =ANY(dpv_pakietysprzedane)");
            pakietyPodzapytanieSprzedaz.AppendJoin("INNER JOIN t_dokumentypozycje ON dop_id = dpv_idpozycjidokumentu");
            pakietyPodzapytanieSprzedaz.AppendJoin("inner join t_dokumenty dokumentsprzedazy ON dokumentsprzedazy.dok_id = dop_iddokumentu");
            pakietyPodzapytanieSprzedaz.AppendWhere("dokumentsprzedazy.dok_idtypudokumentu IN (1,2) AND dokumentsprzedazy.dok_anulowany = FALSE");
            foreach (var item in _FiltryPodzapytanie.Keys)
            {
                pakietyPodzapytanieSprzedaz.AppendWhere($"$$${item}$$$");
            }
            pakietyPodzapytanieSprzedaz.AppendOrderBy("bon_id, dok_id");

            // The outer DISTINCT ON keeps one row per voucher over the UNION, its lowest sale
            // document, so a voucher found through both paths appears once.
            innerSelectBonySprzedaz = "SELECT DISTINCT ON (id_bonu) * FROM (SELECT * FROM (" + Environment.NewLine +
                                        bonyPodzapytanieSprzedaz.GetQuery(false) +
                                        ") bony_sprzedaz " + Environment.NewLine +
                                        " UNION SELECT * FROM (" + Environment.NewLine +
                                        pakietyPodzapytanieSprzedaz.GetQuery(false) + Environment.NewLine +
                                            " ) pakiety_sprzedaz) AS sprzedaz ORDER BY 1, 2";


            DBQueryBuilder db = new DBQueryBuilder();
            db.UseNewLine = true;
            // The grouping fields chosen by the user come first in SELECT, GROUP BY and ORDER BY,
            // so rows are sorted by the groups.
            foreach (var item in SQLPolaGrupowaniaSelect(PolaGrupowania, ""))
            {
                db.AppendSelect(item);
            }
            db.AppendSelect("dokumentsprzedaz.dop_nazwa");
            db.AppendSelect("bon_id as id_bonu");
            db.AppendSelect("dok_datautworzenia as data_sprzedazy");
            db.AppendSelect("dok_numerpelny");
            db.AppendSelect("bon_terminwaznoscido");
            // Each row carries a constant 1, so summing this column in a group gives its voucher
            // count.
            db.AppendSelect("1 as ilosc");

            db.AppendSelect($"ROUND(bon_wartoscbrutto,{DokladnoscObliczen})  as wartosc_brutto");
            // Net and VAT come from the gross value using the sale position's VAT rate. For
            // example, gross 123 at rate 23 gives VAT 123*23/123 = 23 and net 100, each rounded to
            // DokladnoscObliczen decimal places.
            db.AppendSelect($"ROUND(bon_wartoscbrutto - ( bon_wartoscbrutto * sta_wartosc /(100 + sta_wartosc)),{DokladnoscObliczen})  as wartosc_netto");
            db.AppendSelect($"ROUND((bon_wartoscbrutto * sta_wartosc /(100 + sta_wartosc)),{DokladnoscObliczen})  as wartosc_vat");

            // Keeps only vouchers whose series type id is 2 or 3.
            db.AppendWhere("bos_idtypu = 2 OR bos_idtypu = 3");
            db.AppendWhere("id_dokumentu_zwrotu IS NULL");
            // A voucher is kept when it has no realization document, or when its most recent one
            // is type 19, the type that the realization join takes only with a positive dop_zwrot.
            db.AppendWhere(" (id_typudokumenturealizacji IS NULL OR id_typudokumenturealizacji = 19 )");
            // The issue date of the sale document must not be later than the report date, so later
            // sales are left out.
            db.AppendWhere($" date(dok_datawystawienia) <= {filtr.DBParams.GetDateToDB("stan_na_dzien")} ");

            foreach (var item in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                db.AppendGroupBy(item);
                db.AppendOrderBy(item);
            }
            db.AppendGroupBy("dop_nazwa");
            db.AppendGroupBy("bon_id");
            db.AppendGroupBy("dok_datautworzenia");
            db.AppendGroupBy("dok_numerpelny");
            db.AppendGroupBy("bon_terminwaznoscido");
            db.AppendGroupBy("bon_wartoscbrutto");
            db.AppendGroupBy("sta_wartosc");

            db.AppendFrom("t_bony");
            db.AppendJoin($"INNER JOIN ({innerSelectBonySprzedaz}) as dokumentsprzedaz ON dokumentsprzedaz.id_bonu = bon_id");
            // From database version 57.4 the return lookup also finds vouchers returned as part of
            // a package. Older versions check only returns of single vouchers.
            if (Common.Database.WersjaBazy.CheckMinimumVersion(57, 4))
                db.AppendJoin(@"LEFT JOIN
                (
	                select distinct on (bon_id) bon_id as id_bonu,t_dokumenty.dok_id as id_dokumentu_zwrotu 
                    from t_bony
	                INNER JOIN t_dokumentypozycjebony ON bon_id =ANY(COALESCE(dpo_bonyzwrocone,ARRAY[]::INTEGER[])) AND NOT (bon_id =ANY(COALESCE(dpo_bonysprzedane,ARRAY[]::INTEGER[])))
	                INNER JOIN t_dokumentypozycje ON dop_id = dpo_idpozycjidokumentu
	                inner join t_dokumenty ON dok_id = dop_iddokumentu
	                WHERE dok_idtypudokumentu IN (1,2,3,20) AND dok_anulowany = FALSE AND COALESCE(dok_paragonzerujacyprzedfaktura,FALSE)=FALSE " +
                    $@" AND date(dok_datautworzenia) <= {filtr.DBParams.GetDateToDB("stan_na_dzien")} 
                    UNION                    
                    select distinct on (bon_id) bon_id as id_bonu,t_dokumenty.dok_id as id_dokumentu_zwrotu 
                    from t_bony
	                INNER JOIN t_dokumentypozycjepakietyvoucherow ON bon_idpakietuvoucherow =ANY(COALESCE(dpv_pakietyzwrocone,ARRAY[]::INTEGER[])) AND NOT (bon_idpakietuvoucherow =ANY(COALESCE(dpv_pakietysprzedane,ARRAY[]::INTEGER[])))
	                INNER JOIN t_dokumentypozycje ON dop_id = dpv_idpozycjidokumentu
	                inner join t_dokumenty ON dok_id = dop_iddokumentu
	                WHERE dok_idtypudokumentu IN (1,2,3,20) AND dok_anulowany = FALSE AND COALESCE(dok_paragonzerujacyprzedfaktura,FALSE)=FALSE " +
                    $@" AND date(dok_datautworzenia) <= {filtr.DBParams.GetDateToDB("stan_na_dzien")} 
	                ORDER BY 1,2
                ) as dokumenty_zwrotu ON bon_id = dokumenty_zwrotu.id_bonu

                ");
            else
                db.AppendJoin(@"LEFT JOIN
                (
	                select distinct on (bon_id) bon_id as id_bonu,t_dokumenty.dok_id as id_dokumentu_zwrotu 
                    from t_bony
	                INNER JOIN t_dokumentypozycjebony ON bon_id =ANY(COALESCE(dpo_bonyzwrocone,ARRAY[]::INTEGER[])) AND NOT (bon_id =ANY(COALESCE(dpo_bonysprzedane,ARRAY[]::INTEGER[])))
	                INNER JOIN t_dokumentypozycje ON dop_id = dpo_idpozycjidokumentu
	                inner join t_dokumenty ON dok_id = dop_iddokumentu
	                WHERE dok_idtypudokumentu IN (1,2,3,20) AND dok_anulowany = FALSE AND COALESCE(dok_paragonzerujacyprzedfaktura,FALSE)=FALSE " +
                    $@" AND date(dok_datautworzenia) <= {filtr.DBParams.GetDateToDB("stan_na_dzien")}                   
	                ORDER BY 1,2
                ) as dokumenty_zwrotu ON bon_id = dokumenty_zwrotu.id_bonu

                ");
            // For each voucher, the latest document up to the report date is found that is of type
            // 18, or of type 19 with a positive dop_zwrot. Its type is what the WHERE on
            // id_typudokumenturealizacji tests.
            db.AppendJoin(@"LEFT JOIN
            (
	            select distinct on (bon_id) bon_id as id_bonu,t_dokumenty.dok_id as id_dokumenturealizacji, dok_idtypudokumentu as id_typudokumenturealizacji from t_bony
                INNER JOIN t_dokumentypozycje ON dop_idbonu = bon_id
	            inner join t_dokumenty ON dok_id = dop_iddokumentu
	            WHERE (dok_idtypudokumentu = 18 OR (dok_idtypudokumentu = 19 AND dop_zwrot > 0))" +
                    $@" AND date(dok_datautworzenia) <=  {filtr.DBParams.GetDateToDB("stan_na_dzien")}" +
                    @"
	            ORDER BY bon_id,dok_datautworzenia DESC
            ) as dokumentrealizacji ON bon_id = dokumentrealizacji.id_bonu
            ");
            // The VAT rate comes from the sale position selected in the subquery, not from the
            // voucher.
            db.AppendJoin("INNER JOIN t_stawkivat on dokumentsprzedaz.dop_idstawkivat = sta_id");
            db.AppendJoin("INNER JOIN t_bonyserie ON bon_idserii = bos_id");

            // Joins the sale document by the id chosen in the subquery. This supplies
            // dok_datautworzenia, dok_numerpelny and dok_datawystawienia to the outer query.
            AppendStandardJoin(db, "dokument", JOIN_TYPE.INNER, " dok_id = id_dokumentusprzedazy");
            AppendStandardJoin(db, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(db, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(db, "dokument_klient", JOIN_TYPE.LEFT, "");


            // Every subquery marker is first set to "1=1". Filters that are not set therefore
            // leave the sale subqueries unrestricted.
            db.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            // Filter SQL whose key names a subquery marker replaces that marker, and every other
            // filter SQL is added to the outer WHERE.
            foreach (var item in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(item.Key))
                {
                    db.SetQueryPart(item.Key, item.Value);
                    continue;
                }
                db.AppendWhere(item.Value);
            }

            // Passes each filter parameter to the builder under its key, for use in the query.
            foreach (var item in filtr.DBParams)
            {
                AddStandardQueryParam(db, item.Key, item.Value);
            }



            var query = db.GetQuery(false);

            // The flag picks the name ("detail" or "master") passed with the query to the database
            // call. The SQL is the same in both cases.
            if (szczegoly)
            {
                var detailresult = Common.Database.iDB.instance.Query(query, "detail");
                return (DataSet)detailresult.Result;
            }


            var masterresult = Common.Database.iDB.instance.Query(query, "master");
            return (DataSet)masterresult.Result;
        }
        public Niewykorzystane()
        {
            OptionKolumny = true;
            OptionSzczegoly = true;

            AddStandardFilter("stan_na_dzien");

            AddStandardFilter("vouchery_okreswaznosci");
            AddStandardFilter("vouchery_seria");


            // The filters of this group go into _FiltryPodzapytanie, so they act inside the sale
            // subqueries. AddFiltry then also registers them with the report.
            AddStandardFilterGroup(_FiltryPodzapytanie, "voucher_dokumentsprzedazy");
            AddFiltry(_FiltryPodzapytanie);

        }
        /// <summary>
        /// The report always requires grouping.
        /// </summary>
        public bool GrupowanieRequired { get { return true; } }
    }
}
