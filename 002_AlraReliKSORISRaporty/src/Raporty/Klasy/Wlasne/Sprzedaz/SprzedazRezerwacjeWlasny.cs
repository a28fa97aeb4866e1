/*
 * Builds a sales report of reservations and their tickets, grouped by reservation or term fields,
 * with counts and gross values for each ticket status. GetKolumny describes the output columns,
 * and their DataField names match the aliases produced in SelectFields. The public
 * wykonajZapytanie reads the chosen detail field from the filter parameters into a shared field
 * and runs the grouped master query. When a detail field is chosen, it also runs a second query
 * grouped additionally by that field. Both queries come from one private helper, and a
 * DataRelation on the grouping columns links the detail table to the master.
 */
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using log4net;
using Newtonsoft.Json.Linq;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;
using System;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
    /// <summary>
    /// Report class that also takes part in grouping through IKlasaRaportuGrupowanie. The grouping
    /// categories and the required flag below tell the framework which grouping fields the user may
    /// pick for the rows.
    /// </summary>
    public class SprzedazRezerwacjeWlasny : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {

        /// <summary>
        /// Detail field chosen for the current run. It is set at the start of each public
        /// wykonajZapytanie call and read later by the private helper. It is null when no detail
        /// breakdown was requested or when the requested name matched no entry in _PolaSzczegolow.
        /// </summary>
        private PoleSzczegolow PoleSzczegolow;
        /// <summary>
        /// Each DataField here must equal a column alias produced by SelectFields, or by the detail
        /// SelectPart for pole_szczegolow. Otherwise the report column has no data to bind to. DANE
        /// columns sit in the pivot data area and allow summaries. The value group uses the money
        /// format.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>(){

                new Kolumna
                    {
                        // This column is filled only by the detail query, through the alias in the
                        // SelectPart registered in the constructor ("cpo_nazwa as
                        // pole_szczegolow"). Master rows have no such column.
                        DataField = "pole_szczegolow",
                        Typ = Kolumna_Typ.SZCZEGOLY,
                        DataType = FieldType.String,
                        WidthAuto = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^rezerwacje}".Translate("REZERWACJE"),
                        Header = "{^wszystkie}".Translate("WSZYSTKIE"),
                        DataField = "rezerwacje_wszystkie",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width = 90,
                    },
                new Kolumna
                    {
                        Grupa = "{^rezerwacje}".Translate("REZERWACJE"),
                        Header = "{^sprzedane}".Translate("SPRZEDANE"),
                        DataField = "rezerwacje_sprzedane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width = 90,
                    },
                new Kolumna
                    {
                        Grupa = "{^rezerwacje}".Translate("REZERWACJE"),
                        Header = "{^do_sprzedania}".Translate("DO SPRZEDANIA"),
                        DataField = "rezerwacje_dosprzedania",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width = 90,
                    },
                new Kolumna
                    {
                        Grupa = "{^rezerwacje}".Translate("REZERWACJE"),
                        Header = "{^anulowane}".Translate("ANULOWANE"),
                        DataField = "rezerwacje_anulowane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width = 90,
                    },

                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^wszystkie}".Translate("WSZYSTKIE"),
                        DataField = "bilety_wszystkie",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^sprzedane}".Translate("SPRZEDANE"),
                        DataField = "bilety_sprzedane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^zarezerwowane}".Translate("ZAREZERWOWANE"),
                        DataField = "bilety_zarezerwowane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^zamowione}".Translate("ZAMÓWIONE"),
                        DataField = "bilety_zamowione",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^zarezerw_zam}".Translate("ZAREZERW./ZAM."),
                        DataField = "bilety_zarezerwowanezamowione",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^anulowane}".Translate("ANULOWANE"),
                        DataField = "bilety_anulowane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^zwrocone}".Translate("ZWRÓCONE"),
                        DataField = "bilety_zwrocone",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^niewykupione}".Translate("NIEWYKUPIONE"),
                        DataField = "bilety_niewykupione",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety}".Translate("BILETY"),
                        Header = "{^anulowane_zwrocone}".Translate("ANULOWANE/ZWRÓCONE"),
                        DataField = "bilety_anulowanezwrocone",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Width=90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^wszystkie}".Translate("WSZYSTKIE"),
                        DataField = "bilety_wartosc",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^sprzedane}".Translate("SPRZEDANE"),
                        DataField = "bilety_wartosc_sprzedane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^zarezerwowane}".Translate("ZAREZERWOWANE"),
                        DataField = "bilety_wartosc_zarezerwowane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^zamowione}".Translate("ZAMÓWIONE"),
                        DataField = "bilety_wartosc_zamowione",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^zarezerw_zam}".Translate("ZAREZERW./ZAM."),
                        DataField = "bilety_wartosc_zarezerwowanezamowione",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^anulowane}".Translate("ANULOWANE"),
                        DataField = "bilety_wartosc_anulowane",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^zwrocone}".Translate("ZWRÓCONE"),
                        DataField = "bilety_wartosc_zwrocone",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^niewykupione}".Translate("NIEWYKUPIONE"),
                        DataField = "bilety_wartosc_niewykupione",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
                new Kolumna
                    {
                        Grupa = "{^bilety_wartosc}".Translate("BILETY WARTOŚC"),
                        Header = "{^anulowane_zwrocone}".Translate("ANULOWANE/ZWRÓCONE"),
                        DataField = "bilety_wartosc_anulowanezwrocone",
                        Typ = Kolumna_Typ.DANE,
                        AllowSummary=true,
                        PivotArea = PivotArea.DataArea,
                        DataType = FieldType.Decimal,
                        Format=XR_BaseRaport.MONEY_FORMAT,
                        Width = 90,
                        ShowInDetailRaport = true,
                    },
            };
        }

        /// <summary>
        /// Grouping categories offered to the user. Both the master and detail queries select and
        /// group by the fields picked from these categories. The method is virtual, so a subclass
        /// can widen or narrow the set.
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string>() { "rezerwacja", "termin" };
        }

        /// <summary>
        /// Grouping cannot be switched off. The master query's GROUP BY and the relation keys built
        /// in wykonajZapytanie both come from the chosen grouping fields.
        /// </summary>
        public bool GrupowanieRequired
        {
            get{ return true; }
        }

        /// <summary>
        /// Detail breakdowns this report offers, matched by Name against the pole_szczegolow filter
        /// parameter. Each entry supplies the SELECT, GROUP BY and WHERE fragments that the detail
        /// query adds.
        /// </summary>
        private List<PoleSzczegolow> _PolaSzczegolow = new List<PoleSzczegolow>();

        /// <summary>
        /// Turns on the column and detail options and registers the only detail breakdown, which is
        /// by price list position name. The same list is then handed to the pole_szczegolow filter
        /// so that it can offer the entries. The standard term filter group is also added.
        /// </summary>
        public SprzedazRezerwacjeWlasny() {
            OptionKolumny = true;
            OptionSzczegoly = true;
            _PolaSzczegolow.Add(new PoleSzczegolow { Name= "pozycja_cennika", DisplayName= "Pozycja cennika", GroupPart="cpo_nazwa", SelectPart="cpo_nazwa as pole_szczegolow", WherePart="cpo_nazwa IS NOT NULL" });
            (AddStandardFilter("pole_szczegolow").Settings as PoleSzczegolowFilterSettings).Data = _PolaSzczegolow;
            AddStandardFilterGroup("terminy");
        }

        /// <summary>
        /// Adds the aggregate columns. The joins in FromPart produce one row per ticket, or one row
        /// for a reservation without tickets. Reservation figures therefore use COUNT(DISTINCT
        /// rez_id): a reservation with 3 tickets gives 3 joined rows but counts as 1. Ticket
        /// figures count rows by bil_status. Each alias must match a DataField in GetKolumny.
        /// </summary>
        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr)
        {

            // Counts each reservation once per group, however many ticket rows the join produced
            // for it.
            querybuilder.AppendSelect("COUNT(DISTINCT rez_id) as rezerwacje_wszystkie");
            querybuilder.AppendSelect("COUNT(DISTINCT CASE WHEN rez_sprzedano >0 OR rez_sprawdzono >0 THEN rez_id ELSE NULL END) as rezerwacje_sprzedane");
            querybuilder.AppendSelect("COUNT(DISTINCT CASE WHEN rez_zarezerwowano >0 OR rez_zamowiono >0 THEN rez_id ELSE NULL END) as rezerwacje_dosprzedania");
            // A reservation counts here only when rez_anulowana is not null. The CASE yields NULL
            // otherwise, and COUNT(DISTINCT) ignores NULL.
            querybuilder.AppendSelect("COUNT(DISTINCT CASE WHEN rez_anulowana IS NULL THEN NULL ELSE rez_id END) as rezerwacje_anulowane");

            // COUNT(bil_id) skips the NULL bil_id of a reservation without tickets. Such a
            // reservation adds 1 to rezerwacje_wszystkie but 0 here.
            querybuilder.AppendSelect("COUNT(bil_id) as bilety_wszystkie");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (1,2) THEN 1 ELSE 0 END) as bilety_sprzedane");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (0) THEN 1 ELSE 0 END) as bilety_zarezerwowane");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (6) THEN 1 ELSE 0 END) as bilety_zamowione");
            // The combined column uses the union of the status codes of the two columns above it.
            // For example, 2 rows with code 0 and 1 row with code 6 give 2, 1 and 3.
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (0,6) THEN 1 ELSE 0 END) as bilety_zarezerwowanezamowione");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (8) THEN 1 ELSE 0 END) as bilety_anulowane");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (3) THEN 1 ELSE 0 END) as bilety_zwrocone");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (5) THEN 1 ELSE 0 END) as bilety_niewykupione");
            // Combines codes 3, 5 and 8, so it equals the sum of the three single-status columns
            // above.
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (3,5,8) THEN 1 ELSE 0 END) as bilety_anulowanezwrocone");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (1,2) THEN 1 ELSE 0 END) as bilety_sprzedane");

            // This total sums only dop_cenabrutto. A ticket without a linked document position
            // adds nothing here, although the per-status columns below may still count its price
            // list price.
            querybuilder.AppendSelect("SUM(dop_cenabrutto) as bilety_wartosc");
            // Values for codes 1 and 2 come from the document position price. Codes 0 and 6 below
            // use the price list price cpo_cenabrutto instead.
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (1,2) THEN dop_cenabrutto ELSE 0 END) as bilety_wartosc_sprzedane");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (0) THEN cpo_cenabrutto ELSE 0 END) as bilety_wartosc_zarezerwowane");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (6) THEN cpo_cenabrutto ELSE 0 END) as bilety_wartosc_zamowione");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (0,6) THEN cpo_cenabrutto ELSE 0 END) as bilety_wartosc_zarezerwowanezamowione");
            // For codes 8, 3 and 5, COALESCE takes the document position price when one exists and
            // falls back to the price list price. For example, a returned ticket with no document
            // position but cpo_cenabrutto 40 adds 40.
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (8) THEN COALESCE(dop_cenabrutto,cpo_cenabrutto) ELSE 0 END) as bilety_wartosc_anulowane");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (3) THEN COALESCE(dop_cenabrutto,cpo_cenabrutto) ELSE 0 END) as bilety_wartosc_zwrocone");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (5) THEN COALESCE(dop_cenabrutto,cpo_cenabrutto) ELSE 0 END) as bilety_wartosc_niewykupione");
            querybuilder.AppendSelect("SUM(CASE WHEN bil_status IN (3,5,8) THEN COALESCE(dop_cenabrutto,cpo_cenabrutto) ELSE 0 END) as bilety_wartosc_anulowanezwrocone");
        }

        /// <summary>
        /// Builds the join chain, starting from terms. The INNER JOIN keeps only terms that have a
        /// reservation with rez_idkategorii above 1. The remaining joins are LEFT, so a reservation
        /// with no tickets, price list position or document position still appears with NULLs in
        /// those columns.
        /// </summary>
        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.FROM);
            AppendStandardJoin(querybuilder, "rezerwacja", JOIN_TYPE.INNER, "rez_idterminu = ter_id AND rez_idkategorii > 1");
            AppendStandardJoin(querybuilder, "rezerwacja_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "rezerwacja_klient", JOIN_TYPE.LEFT);
            // Written by hand, unlike the standard joins. It links tickets to their reservation,
            // and the ticket-to-price-list and ticket-to-document joins below depend on its bil_
            // columns.
            querybuilder.AppendJoin(" LEFT JOIN t_bilety ON bil_idrezerwacji = rez_id");
            AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.LEFT, "cpo_id = bil_idpozycjicennika");
            querybuilder.AppendJoin(" LEFT JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id");

        }

        /// <summary>
        /// Entry point for running the report. An empty or missing pole_szczegolow parameter gives
        /// a single "master" table. A known detail name adds a "detail" table and a relation named
        /// "detail" that links each master row to its detail rows.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // string.Empty is the default when the parameter is absent, so absent and empty both
            // lead to the else branch and to master-only output.
            if (filtr.DBParams.GetString("pole_szczegolow", string.Empty)!=string.Empty)
            {
                // An unknown name gives null from FirstOrDefault, which also leads to master-only
                // output.
                PoleSzczegolow = _PolaSzczegolow.FirstOrDefault(ps => ps.Name == filtr.DBParams.GetString("pole_szczegolow", string.Empty));
            }
            else
            {
                PoleSzczegolow = null;
            }
            base.wykonajZapytanie(filtr);
            // Calls the private overload with szczegoly false. That overload returns a DataSet
            // whose result table is looked up below under the name "master".
            var master = wykonajZapytanie(filtr, false);
            if (PoleSzczegolow !=null)
            {
                // Runs the detail query only after the master query. PoleSzczegolow is non-null on
                // this branch, and the helper dereferences it when szczegoly is true.
                var detail = wykonajZapytanie(filtr, true);
                // Merge copies the detail result table into the master DataSet, so both tables and
                // the relation live in the one DataSet that is returned.
                master.Merge(detail);


                var pMaster =new List<DataColumn>();
                var pDetail = new List<DataColumn>();
                // Both queries select the same grouping fields. Columns are therefore paired by
                // the same name in each table, in the same order, which gives the parent and child
                // key arrays matching lengths.
                foreach (var pn in SQLPolaGrupowaniaSelectNames(PolaGrupowania)) { 
                    pMaster.Add(master.Tables["master"].Columns[pn]);
                    pDetail.Add(master.Tables["detail"].Columns[pn]);
                }

                // With createConstraints true, DataRelationCollection.Add also creates a unique
                // constraint on the master key columns and a foreign key on the detail columns. It
                // throws if existing rows violate them. The detail query groups by the master keys
                // plus the detail field, so each master row gets one detail row per distinct price
                // list position name.
                master.Relations.Add("detail", pMaster.ToArray(), pDetail.ToArray(), true);
                
            }

            return master;
        }
        /// <summary>
        /// Builds and runs one grouped query. The order is grouping columns, detail fragments,
        /// aggregates from SelectFields, joins from FromPart, then the filter's WHERE fragments and
        /// parameters. The szczegoly flag selects the extra detail fragments and the result table
        /// name.
        /// </summary>
        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            base.wykonajZapytanie(filtr);
           
            var query = new DBQueryBuilder();
            query.UseNewLine = true;
            // The grouping fields are both selected and grouped. Their selected names are also the
            // column names used to build the relation in the public overload.
            foreach (var pole in SQLPolaGrupowaniaSelect(PolaGrupowania))
            {
                query.AppendSelect(pole);
            }
            foreach (var pole in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                query.AppendGroupBy(pole);
            }

            // The detail WHERE part keeps only tickets with a price list position name. Detail
            // sums under a master row can therefore be smaller than the master totals.
            if (szczegoly)
            {
                query.AppendSelect(PoleSzczegolow.SelectPart);
                query.AppendGroupBy(PoleSzczegolow.GroupPart);
                query.AppendWhere(PoleSzczegolow.WherePart);
            }


            SelectFields(query, filtr);
            FromPart(query, filtr);

            // Each SQL fragment from the filter is appended as a WHERE condition, in addition to
            // the detail condition above.
            foreach (var sql in filtr.SQL)
            {
                query.AppendWhere(sql.Value);
            }

            // Every filter parameter is passed on to the query builder, including pole_szczegolow.
            foreach (var param in filtr.DBParams)
            {
                AddStandardQueryParam(query, param.Key, param.Value);
            }

            var sql_text = query.GetQuery();
            if (szczegoly)
            {
                // The table name given here must match the name the public overload uses when
                // looking up columns for the relation.
                return iDB.instance.Query(sql_text, "detail").Result as DataSet;
            }
            return iDB.instance.Query(sql_text, "master").Result as DataSet;
        }
    }
}
