/*
 * Produces balance totals for prepaid client cards over a chosen period, grouped by the user's
 * grouping fields. GetSQLQuery assembles the statement in a fixed sequence: grouping columns go
 * into SELECT, GROUP BY and ORDER BY, then SelectFields adds the summed money columns, FromPart
 * adds the card table and per-card history subqueries, and FilterPart adds filter conditions and
 * parameters. The :okres_od and :okres_do placeholders used by the subqueries are bound only in
 * FilterPart, from the filter's DBParams. GetKolumny describes the seven result columns, whose
 * DataField names match the aliases chosen in SelectFields.
 */
using DevExpress.Utils;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.KartyKlienta
{

    /// <summary>
    /// Grouping is mandatory for this report through GrupowanieRequired, and kartaklienta is the
    /// grouping category it returns.
    /// </summary>
    public class KartyPrzedplaconeSalda : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {

        /// <summary>
        /// All seven columns are decimal money values placed in the pivot data area with summaries
        /// allowed; each DataField must equal an alias produced by SelectFields, or that column
        /// gets no data.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {

            return new List<Kolumna>() {
                 new Kolumna()
                 {
                    Header = "Saldo początkowe",
                    DataField = "saldo_poczatkowe",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 },
                 new Kolumna()
                 {
                    Header = "Wpłaty",
                    DataField = "suma_wplat",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 },
                 new Kolumna()
                 {
                    Header = "Wyplaty",
                    DataField = "suma_wyplat",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 },
                 new Kolumna()
                 {
                    Header = "Zwrotów",
                    DataField = "suma_zwrotow",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 },
                 new Kolumna()
                 {
                    Header = "Płatności",
                    DataField = "suma_platnosci",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 },
                 new Kolumna()
                 {
                    Header = "Ręczne",
                    DataField = "suma_recznych",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 },
                 new Kolumna()
                 {
                    Header = "Saldo końcowe",
                    DataField = "saldo_koncowe",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 90
                 }
            };
        }

        /// <summary>
        /// Names of query parts that filters may fill in place of adding to WHERE; the list is
        /// empty here, so FilterPart sends every filter fragment to WHERE. Being virtual, it can be
        /// overridden to reserve named parts.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string> { };
        }

        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string>() {"kartaklienta"};
        }

        public bool GrupowanieRequired => true;
        /// <summary>
        /// Registers the period filter that supplies okres_od and okres_do for the balance
        /// subqueries, the two switches FilterPart compares with 1, and the card and card-client
        /// filter groups.
        /// </summary>
        public KartyPrzedplaconeSalda()
        {
            this.OptionKolumny = true;

            AddStandardFilter("okres");
            AddStandardFilter("kartaklienta_przedplacona_niezerowa");
            AddStandardFilter("kartaklienta_przedplacona_uzyta");
            AddStandardFilterGroup("kartaklienta");
            AddStandardFilterGroup("kartaklientaklient");
        }

        /// <summary>
        /// Every column is wrapped in SUM because rows are grouped by the grouping fields, and
        /// COALESCE turns a group in which all joined values are NULL, such as cards with no
        /// history, into 0 instead of NULL.
        /// </summary>
        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            querybuilder.AppendSelect("COALESCE(SUM(saldo_poczatkowe),0) as saldo_poczatkowe");
            querybuilder.AppendSelect("COALESCE(SUM(suma_wplat),0) as suma_wplat");
            querybuilder.AppendSelect("COALESCE(SUM(suma_wyplat),0) as suma_wyplat");
            querybuilder.AppendSelect("COALESCE(SUM(suma_zwrotow),0) as suma_zwrotow");
            querybuilder.AppendSelect("COALESCE(SUM(suma_platnosci),0) as suma_platnosci ");
            querybuilder.AppendSelect("COALESCE(SUM(suma_recznych),0) as suma_recznych");
            querybuilder.AppendSelect("COALESCE(SUM(saldo_koncowe),0) as saldo_koncowe");
        }

        /// <summary>
        /// Starts from every card joined to its category and status and left-joins the client; each
        /// history subquery aggregates t_kartyklientahistoria per card id, and LEFT JOIN keeps
        /// cards with no matching rows, leaving NULL in that column.
        /// </summary>
        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom(" t_kartyklienta ");
            querybuilder.AppendJoin(" INNER JOIN t_kartyklientakategorie ON kkl_idkategorii = kkk_id ");
            querybuilder.AppendJoin(" INNER JOIN t_kartyklientastatusy ON kkl_idstatusu = kks_id ");           
            AppendStandardJoin(querybuilder, "kartaklienta_klient", JOIN_TYPE.LEFT);

            // The opening balance sums all history amounts dated strictly before the period start,
            // while the closing balance below uses <= so the end day counts, date() comparing by
            // day: with 100 entered before okres_od and 50 entered on okres_do, saldo_poczatkowe
            // is 100 and saldo_koncowe 150.
            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) saldo_poczatkowe "
                                                 + " FROM t_kartyklientahistoria "
                                                 + " WHERE date(kkh_datawprowadzenia) < :okres_od "
                                                 + " GROUP BY kkh_idkarty"
                                                 + ") as salda_poczatkowe ON salda_poczatkowe.idkarty = kkl_id ");

            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) saldo_koncowe "
                                                + " FROM t_kartyklientahistoria "
                                                + " WHERE date(kkh_datawprowadzenia) <= :okres_do "
                                                + " GROUP BY kkh_idkarty"
                                                + ") as salda_koncowe ON salda_koncowe.idkarty = kkl_id ");

            // The period subqueries differ only in the kkh_operacja code they keep: 8, 9, 10, 11
            // and 14 feed suma_wplat, suma_wyplat, suma_platnosci, suma_zwrotow and suma_recznych.
            // BETWEEN includes both period ends.
            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) suma_wplat "
                                                 + " FROM t_kartyklientahistoria "
                                                 + " WHERE kkh_operacja = 8 AND "
                                                 + " date(kkh_datawprowadzenia) BETWEEN :okres_od AND :okres_do "
                                                 + " GROUP BY kkh_idkarty"
                                                 + ") as wplaty ON wplaty.idkarty = kkl_id ");

            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) suma_wyplat "
                                                 + " FROM t_kartyklientahistoria "
                                                 + " WHERE kkh_operacja = 9 AND "
                                                 + " date(kkh_datawprowadzenia) BETWEEN :okres_od AND :okres_do "
                                                 + " GROUP BY kkh_idkarty"
                                                 + ") as wyplaty ON wyplaty.idkarty = kkl_id ");

            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) suma_platnosci "
                                                 + " FROM t_kartyklientahistoria "
                                                 + " WHERE kkh_operacja = 10 AND "
                                                 + " date(kkh_datawprowadzenia) BETWEEN :okres_od AND :okres_do "
                                                 + " GROUP BY kkh_idkarty"
                                                 + ") as platnosci ON platnosci.idkarty = kkl_id ");

            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) suma_zwrotow "
                                                 + " FROM t_kartyklientahistoria "
                                                 + " WHERE kkh_operacja = 11 AND "
                                                 + " date(kkh_datawprowadzenia) BETWEEN :okres_od AND :okres_do "
                                                 + " GROUP BY kkh_idkarty"
                                                 + ") as zwroty ON zwroty.idkarty = kkl_id ");
            querybuilder.AppendJoin(" LEFT JOIN ( SELECT kkh_idkarty as idkarty, SUM(kkh_kwota) suma_recznych "
                                                + " FROM t_kartyklientahistoria "
                                                + " WHERE kkh_operacja = 14 AND kkh_kwota IS NOT NULL AND "
                                                + " date(kkh_datawprowadzenia) BETWEEN :okres_od AND :okres_do "
                                                + " GROUP BY kkh_idkarty"
                                                + ") as reczne ON reczne.idkarty = kkl_id ");
        }

        /// <summary>
        /// Filter fragments whose key is listed by getQueryPartsFromFilters replace that named
        /// part, which starts as "1=1"; all others are appended to WHERE. Every DBParams entry is
        /// then bound as a parameter, which is how okres_od and okres_do reach the subqueries.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            foreach (var qp in filtr.SQL)
                if (getQueryPartsFromFilters().Contains(qp.Key))
                    querybuilder.SetQueryPart(qp.Key, qp.Value);
                else
                    querybuilder.AppendWhere(qp.Value);

            //parametry
            foreach (var p in filtr.DBParams)
                AddStandardQueryParam(querybuilder, p.Key, p.Value);

            //niezerowe salda
            if (filtr.DBParams.ContainsKey("kartaklienta_przedplacona_niezerowa") && (Int32)filtr.DBParams["kartaklienta_przedplacona_niezerowa"] == 1)
            {
                // These conditions are tested on each card row before grouping; a card without any
                // history has NULL in every column, and NULL != 0 is not true, so such a card is
                // left out.
                querybuilder.AppendWhere("saldo_poczatkowe!=0 OR suma_wplat!=0 OR suma_wyplat!=0 OR suma_zwrotow!=0 OR suma_platnosci!=0 OR suma_recznych!=0 OR saldo_koncowe!=0");
            }
            //uzyte
            if (filtr.DBParams.ContainsKey("kartaklienta_przedplacona_uzyta") && (Int32)filtr.DBParams["kartaklienta_przedplacona_uzyta"] == 1)
            {
                // Unlike the nonzero switch, this ignores both balances, so a card that holds a
                // balance but had no movement inside the period is dropped.
                querybuilder.AppendWhere("suma_wplat!=0 OR suma_wyplat!=0 OR suma_zwrotow!=0 OR suma_platnosci!=0 OR suma_recznych!=0");
            }
        }
        /// <summary>
        /// PrepareSettings runs before the SQL is built from instance state such as PolaGrupowania.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);
            var SQL = GetSQLQuery(filtr);
            return iDB.instance.Query(SQL, "master").Result as DataSet;
        }

        public string GetSQLQuery(FilterData filtr)
        {
            var querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;
            // Every grouping field is selected, grouped and ordered by, so rows come out sorted by
            // the fields they are grouped on; if both lists were empty there would be no GROUP BY
            // and the sums would collapse into one row.
            foreach(var pole in SQLPolaGrupowaniaSelect(this.PolaGrupowania))
            {
                querybuilder.AppendSelect(pole);
            }
            
            foreach (var pole in SQLPolaGrupowaniaGroup(this.PolaGrupowania))
            {
                querybuilder.AppendGroupBy(pole);
                querybuilder.AppendOrderBy(pole);
            }
            // SelectFields, FromPart and FilterPart are virtual, so a derived report can change
            // columns, sources or filtering while keeping this assembly sequence.
            SelectFields(querybuilder, filtr);
            FromPart(querybuilder, filtr);
            FilterPart(querybuilder, filtr);
            querybuilder.GetQuery(false);

            return querybuilder.GetQuery(false);
        }
        
    }

}
