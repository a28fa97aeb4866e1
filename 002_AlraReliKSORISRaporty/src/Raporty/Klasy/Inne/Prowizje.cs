/*
 * Produces a commission report from the database function f_pracownicyprowizje_wylicz, joined to
 * terms, events, topics, languages and event groups. It offers column and sort choices and
 * registers period, employee and term-group filters. wykonajZapytanie builds the SQL with
 * DBQueryBuilder and passes each filter's SQL fragments and DB parameters through FilterPart. The
 * ordering comes from SortSQL, or from the term start when no sort is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System.Data;
using AlraRel.DevExpressTools.Translations;
using DevExpress.Printing.Core.Native;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Inne
{
    public class Prowizje : KlasaRaportuBase
    {
        public override List<Kolumna> GetKolumny()
        {
            // Each DataField must match a column name the query returns. kwota is the only column
            // with AllowSummary set.
            return new List<Kolumna>(){
                    new Kolumna { Header = "{termin}".Translate("Termin"), DataField = "ter_od", Typ = Kolumna_Typ.DANE, DataType = FieldType.DateTime, Format = XR_BaseRaport.DATETIME_FORMAT, Width=60 },
                    new Kolumna { Header = "{termin_nr}".Translate("Termin - nr"), DataField = "ter_id", Typ = Kolumna_Typ.DANE, DataType = FieldType.Int32, Width=70},
                    new Kolumna { Header = "{wydarzenie}".Translate("Wydarzenie"), DataField = "wyd_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width=100},
                    new Kolumna { Header = "{temat}".Translate("Temat"), DataField = "twd_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width=100},
                    new Kolumna { Header = "{jezyk}".Translate("Język"), DataField = "jez_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width=100},
                    new Kolumna { Header = "{numer_rezerwacji}".Translate("Numer rezerwacji"), DataField = "id_rezerwacji", Typ = Kolumna_Typ.DANE, DataType = FieldType.Int32, Width=40},
                    new Kolumna { Header = "{rezerwujacy}".Translate("Rezerwujący"), DataField = "rezerwujacy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width=100},
                    new Kolumna { Header = "{kwota}".Translate("Kwota"), DataField = "kwota", Typ = Kolumna_Typ.DANE, DataType = FieldType.Decimal, AllowSummary = true, Width=100},
        };
        }

        /// <summary>
        /// ter_id is the one available column left out of the default set.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>(){
                "ter_od",
                "wyd_nazwa",
                "twd_nazwa",
                "jez_nazwa",
                "id_rezerwacji",
                "rezerwujacy",
                "kwota",
            };
        }

        /// <summary>
        /// Each SQL value is a complete ORDER BY expression, because wykonajZapytanie appends
        /// SortSQL as it is.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption> {
                    new SortOption{ Name = "{termin}".Translate("Termin"), SQL="ter_od"},
                    new SortOption{ Name = "{termin_malejaco}".Translate("Termin (malejąco)"), SQL="ter_od DESC"},
                    new SortOption{ Name = "{kwota}".Translate("Kwota"), SQL="kwota"},
                    new SortOption{ Name = "{kwota_malejaco}".Translate("Kwota (malejąco)"), SQL="kwota DESC"}
                };
        }

        /// <summary>
        /// Lists the named query parts that a filter fragment may fill instead of being added to
        /// WHERE. The list is empty here, so FilterPart sends every fragment to WHERE unless a
        /// subclass overrides this.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string>();
        }

        /// <summary>
        /// The FROM function reads :pracownik, :okres_od and :okres_do, which the period and
        /// employee filters are expected to supply.
        /// </summary>
        public Prowizje()
        {
            this.OptionKolumny = true;
            this.OptionSortowanie = true;
            AddStandardFilter("okres");
            AddStandardFilter("pracownik");
            AddStandardFilterGroup("terminy");
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Every named part is preset to "1=1", so a part that no filter sets still leaves a
            // valid, always-true condition in the SQL.
            querybuilder.SetQueryParts(this.getQueryPartsFromFilters(),"1=1");
            foreach (var q in filtr.SQL)
            {
                // A fragment whose key is a named part replaces that part. Any other fragment is
                // appended to WHERE.
                if (this.getQueryPartsFromFilters().Contains(q.Key))
                {
                    querybuilder.SetQueryPart(q.Key, q.Value);
                }
                else
                {
                    querybuilder.AppendWhere(q.Value);
                }
            }
            // Each filter value is bound as a query parameter, which is how the :pracownik and
            // :okres_* placeholders in the FROM clause get their values.
            foreach (var q in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, q.Key, q.Value);
            }
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            var query = new DBQueryBuilder() { UseNewLine = true };
            // The function's three placeholders are bound later, in FilterPart. Its rows carry
            // id_terminu, and the INNER JOIN on that column drops any row without a matching term.
            query.AppendFrom("f_pracownicyprowizje_wylicz(:pracownik, :okres_od, :okres_do)");
            query.AppendJoin(" INNER JOIN t_terminy ON ter_id = id_terminu ");
            query.AppendJoin(" INNER JOIN t_wydarzenia ON ter_idwydarzenia = wyd_id ");
            // LEFT JOINs keep terms that have no topic, language or group; those name columns are
            // then NULL.
            query.AppendJoin(" LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id ");
            query.AppendJoin(" LEFT JOIN t_jezyki ON ter_idjezyka = jez_id ");
            query.AppendJoin(" LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id ");

            FilterPart(query, filtr);
            // A null or empty SortSQL falls back to ascending term start.
            if (String.IsNullOrEmpty(this.SortSQL))
                query.AppendOrderBy("ter_od ASC");
            else
                query.AppendOrderBy(this.SortSQL);
            string sql = query.GetQuery(false);
            // Runs on the "master" connection and blocks on .Result until the DataSet arrives.
            return (DataSet)iDB.instance.Query(sql, "master").Result;
        }

    }
}
