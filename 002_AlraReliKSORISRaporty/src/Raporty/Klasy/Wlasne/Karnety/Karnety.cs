/*
 * Builds and runs a grouped count report over rows of t_karnety joined to their definitions.
 * wykonajZapytanie fills one DBQueryBuilder in a fixed order: grouping columns from
 * PolaGrupowania, the count from SelectFields, tables from FromPart, then every SQL condition and
 * parameter carried by the FilterData. The two protected virtual hooks let a subclass change the
 * measured value or the joined tables without touching that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Wykresy;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Karnety
{
    public class Karnety : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna> { 
                           new Kolumna {Header = "{liczba}".Translate("Liczba"), DataField = "liczba",Typ= Kolumna_Typ.DANE, AllowSummary=true, PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea, DataType=DevExpress.XtraReports.UI.FieldType.Int32, Width = 90}
            };
        }

        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string>() { "pozycja_cennika", "karnet" };
        }

       /// <summary>
       /// Returns true, so the report declares that grouping fields must be chosen; with none,
       /// count(*) would collapse to a single total row.
       /// </summary>
       public bool GrupowanieRequired => true;

        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>() {"liczba"};
        }

        public Karnety()
        {
            OptionKolumny = true;
            AddStandardFilterGroup("karnet");
        }

        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendSelect("count(*) AS liczba");
        }

        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_karnety");
            querybuilder.AppendJoin("INNER JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id");
            // These joins are LEFT, so rows with no matching participant, client or price-list
            // position are still counted. The price-list join matches through
            // kar_idpozycjicennika.
            AppendStandardJoin(querybuilder, "karnet_uczestnik", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "karnet_klient", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.LEFT, "kar_idpozycjicennika = cpo_id");

        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            var qb = new DBQueryBuilder();
            qb.UseNewLine = true;
            foreach (var s in SQLPolaGrupowaniaSelect(PolaGrupowania))
            {
                qb.AppendSelect(s);
            }
            foreach (var g in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                qb.AppendGroupBy(g);
                // Each grouping expression is both grouped by and ordered by, so rows come out
                // sorted in the same column order as the grouping.
                qb.AppendOrderBy(g);
            }
            SelectFields(qb, filtr);
            FromPart(qb, filtr);

            foreach (var sql in filtr.SQL)
            {
                // Only the values of filtr.SQL are used and the keys are ignored; each value
                // becomes one WHERE condition in the builder.
                qb.AppendWhere(sql.Value);
            }

            foreach (var param in filtr.DBParams)
            {
                AddStandardQueryParam(qb, param.Key, param.Value);
            }
            var query = qb.GetQuery(false);
            // Runs against the connection named "master" and reads Result, which blocks the
            // calling thread until the query completes.
            return (DataSet)iDB.instance.Query(query, "master").Result;
        }


    }
}
