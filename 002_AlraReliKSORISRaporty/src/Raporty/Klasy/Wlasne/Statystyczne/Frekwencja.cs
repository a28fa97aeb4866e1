/*
 * Counts tickets from t_bilety by status within each chosen grouping and exposes the counts as
 * pivot columns and chart series. wykonajZapytanie builds one aggregate query: grouping fields go
 * into SELECT, GROUP BY and ORDER BY, then SelectFields adds the status counters, FromPart adds
 * the joins, and the user's filters supply WHERE clauses and parameters. Tickets on cancelled
 * reservations are left out. The chart methods read the resulting "master" table and allow at most
 * one grouping field.
 */
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Wykresy;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Statystyczne
{
    public class Frekwencja : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        public override List<Kolumna> GetKolumny()
        {
            // Each DataField must equal an alias produced in SelectFields, or the pivot column
            // finds no data; all columns are summable integer counts placed in the data area.
            return new List<Kolumna> {
                new Kolumna{Header = "{zarezerwowane}".Translate("Zarezerwowane"), DataField="zarezerwowane", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 90},
                new Kolumna{Header = "{sprzedane}".Translate("Sprzedane"), DataField="sprzedane", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 70},
                new Kolumna{Header = "{sprawdzone}".Translate("Sprawdzone"), DataField="sprawdzone", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 70},
                new Kolumna{Header = "{sprzedane+sprawdzone}".Translate("Sprzedane + Sprawdzone"), DataField="sprzedanesprawdzone", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 110},
                new Kolumna{Header = "{zwrot}".Translate("Zwrot"), DataField="zwrot", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 70},
                new Kolumna{Header = "{niewykupione}".Translate("Niewykupione"), DataField="niewykupione", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 80},
                new Kolumna{Header = "{zamowione}".Translate("Zamowione"), DataField="zamowione", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 70},
                new Kolumna{Header="{zarezerwowane+zamowione}".Translate("Zarezerwowane + Zamowione"), DataField="zarezerwowanezamowione", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType=FieldType.Int32, Width = 110}
            };
        }

        /// <summary>
        /// Grouping keys the user may choose from; virtual so a derived report can offer a
        /// different set.
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string> {
                "pozycja_cennika",
                "bilet",
                "termin",
                "rezerwacja"
            };
        }

        /// <summary>
        /// The report declares that a grouping must be chosen, so the counters come out per group
        /// rather than as one total.
        /// </summary>
        public bool GrupowanieRequired
        {
            get
            {
                return true;
            }
        }

        public override List<string> GetDomyslneKolumny()
        {
            // The two combined counters, sprzedanesprawdzone and zarezerwowanezamowione, are not
            // shown by default but can be added from GetKolumny.
            return new List<string> { "zarezerwowane", "sprzedane", "sprawdzone", "zwrot", "niewykupione", "zamowione" };
        }

        public Frekwencja()
            : base()
        {
            OptionDokladnoscObliczen = false;
            OptionKolumny = true;

            // Registers the standard filter groups; whatever the user fills in reaches
            // wykonajZapytanie as filtr.SQL clauses and filtr.DBParams.
            AddStandardFilterGroup("terminy");
            AddStandardFilterGroup("pozycjacennika");
            AddStandardFilterGroup("rezerwacja");
            AddStandardFilterGroup("rezerwacjanabywca");
            AddStandardFilterGroup("rezerwacjaodbiorca");
        }

        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Each counter is a conditional sum over bil_status, and COALESCE turns a NULL sum
            // into 0. Example: a group with statuses 0, 1, 2 and 7 gives zarezerwowane 1,
            // sprzedane 2 (statuses 1 and 7), sprawdzone 1 and sprzedanesprawdzone 3.
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 0) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS zarezerwowane");
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 1 OR t_bilety.bil_status = 7) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS sprzedane");
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 2) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS sprawdzone");
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 1 OR t_bilety.bil_status = 2 OR t_bilety.bil_status = 7) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS sprzedanesprawdzone");

            // Statuses 3 and 4 are counted separately here and together as zwrot below, so zwrot
            // always equals zwrotkasa plus zwrotrezerwacja.
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 3) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS zwrotkasa");
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 4) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS zwrotrezerwacja");
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 3 OR t_bilety.bil_status = 4) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS zwrot");

            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 5) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS niewykupione");

            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 6) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS zamowione");
            // Counts statuses 0 and 6 together, so it equals zarezerwowane plus zamowione.
            querybuilder.AppendSelect("COALESCE(sum(CASE WHEN (t_bilety.bil_status = 0 OR t_bilety.bil_status = 6) THEN 1 ELSE 0 END), (0)::INTEGER)::INTEGER AS zarezerwowanezamowione");
        }

        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.AppendFrom("t_bilety");
            // The inner join on the term drops tickets with no matching term, while the left joins
            // keep tickets that have no price item or no reservation.
            AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.INNER, "ter_id = bil_idterminu");
            AppendStandardJoin(querybuilder, "pozycjacennika", JOIN_TYPE.LEFT, "cpo_id = bil_idpozycjicennika" );
            AppendStandardJoin(querybuilder, "rezerwacja", JOIN_TYPE.LEFT, "bil_idrezerwacji = rez_id");
            AppendStandardJoin(querybuilder, "rezerwacja_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "rezerwacja_klient", JOIN_TYPE.LEFT, "");
            // These inner joins also drop any ticket whose seat group or seat row is missing, so
            // such tickets are never counted.
            querybuilder.AppendJoin("INNER JOIN t_grupymiejsc on bil_idgrupymiejsc = gmi_id");
            querybuilder.AppendJoin("INNER JOIN t_miejsca on bil_idmiejsca = mie_id");
            querybuilder.AppendJoin("LEFT JOIN t_sektory on mie_idsektora = sek_id");
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // The base call runs first, before any grouping fields are read.
            base.wykonajZapytanie(filtr);
            var querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;

            //-----------------------------------grupy
            foreach (var item in SQLPolaGrupowaniaSelect(PolaGrupowania, ""))
            {
                querybuilder.AppendSelect(item);
            }

            // Each grouping expression goes into both GROUP BY and ORDER BY, so the rows come back
            // already sorted by the grouping.
            foreach (var item in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                querybuilder.AppendGroupBy(item);
                querybuilder.AppendOrderBy(item);
            }

            // SELECT columns must be in place before the joins and WHERE clauses that refer to the
            // same tables.
            SelectFields(querybuilder, filtr);
            FromPart(querybuilder, filtr);

            foreach (var where in filtr.SQL)
            {
                querybuilder.AppendWhere(where.Value);
            }

            foreach (var param in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }
            // Because the reservation join is a LEFT join, tickets with no reservation have NULL
            // here and still pass; only tickets on cancelled reservations are excluded.
            querybuilder.AppendWhere("t_rezerwacje.rez_anulowana IS NULL");

            string sql = querybuilder.GetQuery(false);
            // The result table is named "master", and WykresGetDataTable fetches it by that name.
            return (DataSet)iDB.instance.Query(sql, "master").Result;
        }

        public override bool WykresCzyDostepny()
        {
            return true;
        }

        public override void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
        {
            // A chart has one X axis, so more than one grouping field throws before any chart is
            // built.
            if (filtr.DBParams.GetStringListToObject("pola_grupowania").Count > 1)
            {
                throw new iKsorisException("Wykres można wygenerować tylko dla jednego pola grupowania", null);
            }
        }

        public override DataTable WykresGetDataTable(DataSet ds)
        {
            return ds.Tables["master"];
        }

        /// <summary>
        /// Each series reads a query alias as its value column, and all of them share the
        /// ticket-count axis label.
        /// </summary>
        public override List<SeriaWykresu> WykresGetDostepneSerie()
        {
            return new List<SeriaWykresu>
            {
                new SeriaWykresu("{sprzedane}".Translate("Sprzedane"), "sprzedane", 1, "{liczba_biletow}".Translate("Liczba biletów"), false),
                new SeriaWykresu("{sprawdzone}".Translate("Sprawdzone"), "sprawdzone", 1, "{liczba_biletow}".Translate("Liczba biletów"), false),
                new SeriaWykresu("{sprzedane+sprawdzone}".Translate("Sprzedane + Sprawdzone"), "sprzedanesprawdzone", 1, "{liczba_biletow}".Translate("Liczba biletów"), false),

                new SeriaWykresu("{zwrot}".Translate("Zwrot"), "zwrot", 1, "{liczba_biletow}".Translate("Liczba biletów"), false),
                new SeriaWykresu("{niewykupione}".Translate("Niewykupione"), "niewykupione", 1, "{liczba_biletow}".Translate("Liczba biletów"), false),

                new SeriaWykresu("{zamowione}".Translate("Zamowione"), "zamowione", 1, "{liczba_biletow}".Translate("Liczba biletów"), false),
                new SeriaWykresu("{zarezerwowane+zamowione}".Translate("Zarezerwowane + Zamowione"), "zarezerwowanezamowione", 1, "{liczba_biletow}".Translate("Liczba biletów"), false)
            };
        }

        public override string WykresPoleArgumentu(FilterData filtr)
        {
            // The argument column is the last grouping field with the suffix "_value"; since only
            // one field is allowed, ["termin"] gives "termin_value".
            return filtr.DBParams.GetStringListToObject("pola_grupowania").Last() + "_value";
        }

        public override string WykresAxisXLabel(FilterData filtr)
        {
            // The X axis label reuses the grouping description text already stored in the filter
            // headers.
            return filtr.HeaderParams["Pola grupowania"];
        }
    }
}
