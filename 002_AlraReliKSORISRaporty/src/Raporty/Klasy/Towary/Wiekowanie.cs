/*
 * Computes stock on hand per batch as of a report date, and spreads its quantity and net value
 * over the active aging ranges according to how many days old the original batch's document is.
 * GetKolumny emits a stock column and a value column for each entry of WiekowanieList, with
 * DataFields matching the per-range sums built in GetSQLQuery. GetSQLQuery merges batch receipts
 * with negated disposals, both dated up to the report date, sums them per original batch and
 * warehouse, then groups by the fields in PolaGrupowania. wykonajZapytanie calls PrepareSettings,
 * then runs the text GetSQLQuery returns.
 */
using AlraRel.iKSORIS.Common.Towary;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using AlraRel.DevExpressTools.Translations;
using System.Data;
using AlraRel.iKSORIS.Common.Database;
using DevExpress.XtraPivotGrid;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Towary
{
    public class Wiekowanie : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Grouping is mandatory, since the outer query selects only grouping fields and sums.
        /// </summary>
        public bool GrupowanieRequired { get { return true; } }

        public override List<Kolumna> GetKolumny()
        {
            // WiekowanieList is read here and again in GetSQLQuery. Both loops must see the same
            // entries, or a column would have no matching SQL alias.
            List<AlraRel.iKSORIS.Common.Towary.Wiekowanie> wieki = AlraRel.iKSORIS.Common.Towary.Wiekowanie.WiekowanieList;
            List<Kolumna> list = new List<Kolumna> {
                new Kolumna { Header = TranslatorExtension.Translate("{stan}","Stan"), DataField="tom_stan", Typ = Kolumna_Typ.DANE,AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Float, Format=XR_BaseRaport.ILOSC_FORMAT, Width=75},
                new Kolumna { Header = TranslatorExtension.Translate("{wartosc}","Wartość"), DataField="wartosc", Typ = Kolumna_Typ.DANE,AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Float, Format=XR_BaseRaport.MONEY_FORMAT, Width=75}
            };
            foreach (AlraRel.iKSORIS.Common.Towary.Wiekowanie wiek in wieki)
            {
                // The range Id becomes part of the field names: a range with Id 3 gives
                // wiekowanie_stan_3 and wiekowanie_wartosc_3, the same aliases the query builds.
                // The range's Nazwa is used as the group header.
                list.Add(new Kolumna { Grupa = wiek.Nazwa, Header = TranslatorExtension.Translate("{stan}", "Stan"), DataField = "wiekowanie_stan_" + wiek.Id, Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Float,Format=XR_BaseRaport.ILOSC_FORMAT, Width = 75 });
                list.Add(new Kolumna { Grupa = wiek.Nazwa, Header = TranslatorExtension.Translate("{wartosc}", "Wartość"), DataField = "wiekowanie_wartosc_" + wiek.Id, Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Float, Format = XR_BaseRaport.MONEY_FORMAT, Width = 75 });
            }

            return list;
        }

        /// <summary>
        /// Empty, so FilterPart appends every filter condition to WHERE; a subclass can list keys
        /// to route them into named query parts instead.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string>()
            {
            };
        }

        /// <summary>
        /// Keys of the grouping categories this report accepts: product fields and aging fields.
        /// </summary>
        public List<string> getKategorieGrupowania()
        {
            return new List<string> { "towar", "towar_wiekowanie" };
        }

        public Wiekowanie()
            : base()
        {
            OptionKolumny = true;
            // The data filter supplies the report date read in GetSQLQuery. The towar_stan filter
            // is taken out of the grouped query there and applied afterwards.
            AddStandardFilter("data");
            AddStandardFilter("magazyny");
            AddStandardFilter("towar_stan");
            AddStandardFilterGroup("towar");
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            foreach (var param in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(param.Key))
                {
                    querybuilder.SetQueryPart(param.Key, param.Value);
                }
                else
                    querybuilder.AppendWhere(param.Value);
            }
            foreach (var param in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);

            string dataquery = GetSQLQuery(filtr);
            return (DataSet)iDB.instance.Query(dataquery, "master").Result;
        }

        public string GetSQLQuery(FilterData filtr)
        {
            // One date serves as the cutoff for batches and disposals, and as the point from which
            // each batch's age in days is counted.
            var data_magazyn = filtr.DBParams.GetDate("data");

            DBQueryBuilder query = new DBQueryBuilder();
            query.UseNewLine = true;
            foreach (var grupowanieSQL in SQLPolaGrupowaniaSelect(PolaGrupowania, ""))
            {
                query.AppendSelect(grupowanieSQL);
            }
            // Each grouping expression is used in both GROUP BY and ORDER BY, so rows come out
            // sorted by the grouping fields.
            foreach (var grupowanieSQL in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                query.AppendGroupBy(grupowanieSQL);
                query.AppendOrderBy(grupowanieSQL);
            }
            foreach (var wiek in AlraRel.iKSORIS.Common.Towary.Wiekowanie.WiekowanieList)
            {
                // Each range gets conditional sums: a row whose joined range is this one adds its
                // stan and value, and every other row adds 0. A row that matched no range has a
                // NULL tmw_id, so it adds to no range column but still counts in tom_stan and
                // wartosc.
                query.AppendSelect("SUM(CASE WHEN wiekowanie.tmw_id = " + wiek.Id + " THEN stan ELSE 0 END) as wiekowanie_stan_" + wiek.Id);
                query.AppendSelect("SUM(CASE WHEN wiekowanie.tmw_id = " + wiek.Id + " THEN wartosc_netto ELSE 0 END) as wiekowanie_wartosc_" + wiek.Id);
            }
            query.AppendSelect("SUM(stan) as tom_stan");
            query.AppendSelect("SUM(wartosc_netto) as wartosc");

            DBQueryBuilder queryPartia = new DBQueryBuilder();
            // Quantity is credited to the original batch (top_idpierwotnejpartii) and its product,
            // while the warehouse is that of the derived batch. Stock in a derived batch is
            // therefore aged by the original batch's document date.
            queryPartia.AppendSelect("partia_pierwotna.top_id as idpartii");
            queryPartia.AppendSelect("partia_pierwotna.top_idtowaru as idtowaru");
            queryPartia.AppendSelect("partia.top_idmagazynu as idmagazynu");
            queryPartia.AppendSelect("partia.top_ilosc as ilosc");
            queryPartia.AppendFrom("t_towarymagazynypartie partia");
            queryPartia.AppendJoin("inner join t_towarymagazynypartie partia_pierwotna on partia.top_idpierwotnejpartii = partia_pierwotna.top_id");
            queryPartia.AppendJoin("inner join t_towary ON partia.top_idtowaru = tow_id");
            queryPartia.AppendJoin("inner join t_magazyny ON partia.top_idmagazynu = mag_id");
            // date() drops the time part, so everything dated on the report day itself is
            // included.
            queryPartia.AppendWhere("date(partia.top_datadokumentu) <= date(" + DBHelper.ParseDateToDB(data_magazyn) + ")");

            DBQueryBuilder queryRozchod = new DBQueryBuilder();
            queryRozchod.AppendSelect("partia_pierwotna.top_id");
            queryRozchod.AppendSelect("partia_pierwotna.top_idtowaru");
            queryRozchod.AppendSelect("tor_idmagazynu");
            // Disposals enter as negative quantities. The column has no alias because UNION ALL
            // takes its column names from the first query.
            queryRozchod.AppendSelect("-1 * tor_ilosc");
            queryRozchod.AppendFrom("t_towarymagazynyrozchody");
            queryRozchod.AppendJoin("inner join t_towarymagazynypartie partia ON partia.top_id = tor_idpartii");
            queryRozchod.AppendJoin("inner join t_towarymagazynypartie partia_pierwotna ON partia.top_idpierwotnejpartii = partia_pierwotna.top_id");
            queryRozchod.AppendJoin("inner join t_towary ON tor_idtowaru = tow_id");
            queryRozchod.AppendJoin("inner join t_magazyny ON tor_idmagazynu = mag_id");

            // A disposal is counted only if both it and its batch are dated on or before the
            // report date.
            queryRozchod.AppendWhere("date(partia.top_datadokumentu) <= date(" + DBHelper.ParseDateToDB(data_magazyn) + ")");
            queryRozchod.AppendWhere("date(tor_datadokumentu) <= date(" + DBHelper.ParseDateToDB(data_magazyn) + ")");

            // UNION ALL keeps duplicate rows, so two identical disposal rows both reduce the
            // stock.
            string wyrazenie = "(" + queryPartia.GetQuery(false) + " UNION ALL " + queryRozchod.GetQuery(false) + ") pod";
            DBQueryBuilder querySuma = new DBQueryBuilder();
            querySuma.AppendSelect("pod.idpartii");
            querySuma.AppendSelect("pod.idtowaru");
            querySuma.AppendSelect("pod.idmagazynu");
            querySuma.AppendSelect("top_id");
            querySuma.AppendSelect("top_datadokumentu");
            querySuma.AppendSelect("top_ilosc");
            // Summing receipts and negated disposals per original batch and warehouse gives stock
            // as of the date; for example, a receipt of 10 and disposals of 4 and 6 give stan 0.
            // Value multiplies each quantity by the original batch's top_cenanetto.
            querySuma.AppendSelect("sum(pod.ilosc) as stan");
            querySuma.AppendSelect("sum(pod.ilosc * top_cenanetto) as wartosc_netto");
            querySuma.AppendFrom(wyrazenie);
            querySuma.AppendJoin("INNER JOIN t_towarymagazynypartie ON pod.idpartii = top_id");
            // This WHERE drops single zero-quantity movement rows before summing; it does not drop
            // a batch whose movements net to zero.
            querySuma.AppendWhere("pod.ilosc <>0");
            querySuma.AppendGroupBy("pod.idpartii, pod.idtowaru, pod.idmagazynu,top_id,top_datadokumentu,top_ilosc");

            query.AppendFrom("(" + querySuma.GetQuery(false) + ") pod2");
            // The batch table is joined again on the original batch, giving the outer query the
            // date and document used for aging and grouping.
            query.AppendJoin("INNER JOIN t_towarymagazynypartie ON pod2.idpartii = t_towarymagazynypartie.top_id");
            AppendStandardJoin(query, "towar", JOIN_TYPE.INNER, "pod2.idtowaru = tow_id");
            query.AppendJoin("INNER JOIN t_magazyny ON pod2.idmagazynu = mag_id");
            query.AppendJoin("LEFT JOIN t_dokumenty ON t_towarymagazynypartie.top_iddokumentu = dok_id");
            // Age is the report date minus the original batch's document date, in days. BETWEEN
            // includes both ends, so a batch 30 days old matches an active range with tmw_dni_od 0
            // and tmw_dni_do 30.
            query.AppendJoin("LEFT JOIN t_towarymagazynywiekowanie wiekowanie ON " +
                                       " tmw_aktywny = TRUE AND (date(" + DBHelper.ParseDateToDB(data_magazyn) + ")- date(pod2.top_datadokumentu))  BETWEEN tmw_dni_od AND tmw_dni_do");

            // towar_stan is removed from filtr.SQL so that FilterPart does not place it in the
            // grouped query; instead it is applied below to the summed rows. The removal changes
            // the caller's FilterData, so the condition is gone if the same object is reused.
            string filterTS = "";
            if (filtr.SQL.ContainsKey("towar_stan"))
            {
                filterTS = filtr.SQL["towar_stan"];
                filtr.SQL.Remove("towar_stan");
            }
            FilterPart(query, filtr);
            string dataquery = query.GetQuery(false);

            query = new DBQueryBuilder();
            query.AppendFrom("(" + dataquery + ") pod3");
            // The condition's parameters come from towar_stan_od and towar_stan_do in DBParams,
            // each defaulting to 0 when missing.
            if (filterTS != "")
            {
                query.AppendWhere(filterTS);
                query.SetParamValue("towar_stan_od", DBHelper.ParseIntToDB(filtr.DBParams.GetInteger("towar_stan_od", 0)));
                query.SetParamValue("towar_stan_do", DBHelper.ParseIntToDB(filtr.DBParams.GetInteger("towar_stan_do", 0)));
            }
            dataquery = query.GetQuery(false);

            // The returned text is the wrapper over pod3, with the stock condition added if one
            // was given; wykonajZapytanie executes it.
            return query.GetQuery(false);
        }

        /// <summary>
        /// No chart is offered for this report.
        /// </summary>
        public override bool WykresCzyDostepny()
        {
            return false;
        }
    }
}
