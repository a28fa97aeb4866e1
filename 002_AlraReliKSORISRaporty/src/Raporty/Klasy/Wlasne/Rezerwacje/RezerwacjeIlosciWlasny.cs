/*
 * Builds and runs a single aggregate SQL query that counts reservations and the tickets in them
 * for a reservation report. The query is assembled in a fixed order: grouping-field selects and
 * GROUP BY entries for the chosen `PolaGrupowania`, then the eight counters from `SelectFields`,
 * then the FROM and joins from `FromPart`, and finally the WHERE clauses and parameters from the
 * standard filters. The constructor registers the filter groups whose SQL later comes back in
 * `FilterData.SQL` and `DBParams`. The result is returned as a DataSet whose table is named
 * "master".
 */
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Rezerwacje
{
    public class RezerwacjeIlosciWlasny : KlasaRaportuBase, IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Eight integer columns in two header groups (reservations and tickets), each placed in
        /// the pivot data area and summable; every DataField must match an alias produced in
        /// SelectFields, or the column finds no data.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>()
            {
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^rezerwacje}", "REZERWACJE"), Header = TranslatorExtension.Translate("{^wszystkie}", "WSZYSTKIE"), DataField = "rezerwacje_wszystkie", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^rezerwacje}", "REZERWACJE"), Header = TranslatorExtension.Translate("{^aktywne}", "AKTYWNE"), DataField = "rezerwacje_aktywne", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^rezerwacje}", "REZERWACJE"), Header = TranslatorExtension.Translate("{^wykupione}", "WYKUPIONE"), DataField = "rezerwacje_wykupione", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^rezerwacje}", "REZERWACJE"), Header = TranslatorExtension.Translate("{^anul}", "ANUL."), DataField = "rezerwacje_anulowane", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^bilety}", "BILETY"), Header = TranslatorExtension.Translate("{^wszystkie}", "WSZYSTKIE"), DataField = "bilety_wszystkie", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^bilety}", "BILETY"), Header = TranslatorExtension.Translate("{^aktywne}", "AKTYWNE"), DataField = "bilety_aktywne", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^bilety}", "BILETY"), Header = TranslatorExtension.Translate("{^wykupione}", "WYKUPIONE"), DataField = "bilety_wykupione", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 },
                new Kolumna() { Grupa = TranslatorExtension.Translate("{^bilety}", "BILETY"), Header = TranslatorExtension.Translate("{^anul}", "ANUL."), DataField = "bilety_anulowane", Typ = Kolumna_Typ.DANE, AllowSummary = true, PivotArea = PivotArea.DataArea, DataType = FieldType.Int32, Width = 70 }
            };
        }

        /// <summary>
        /// Pobiera kategorię dla danego id grupowania kolumny
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            // Both categories name tables that FromPart joins ("rezerwacja" as FROM, "termin" as
            // an inner join), so grouping fields from them have their columns present in the
            // query.
            return new List<string>() { "rezerwacja", "termin" };
        }

        public bool GrupowanieRequired
        {
            get
            {
                // Always true, so the report expects at least one grouping field to be chosen.
                return true;
            }
        }

        public RezerwacjeIlosciWlasny() : base()
        {
            // The filter groups registered here are what later arrives in filtr.SQL and
            // filtr.DBParams inside wykonajZapytanie.
            OptionKolumny = true;
            //Filtry
            AddStandardFilterGroup("termin");
            AddStandardFilterGroup("wydarzenie");
            AddStandardFilterGroup("lokalizacja");
            AddStandardFilterGroup("obiekt");
            AddStandardFilterGroup("grupawydarzen");
            AddStandardFilterGroup("organizator");
            AddStandardFilterGroup("rezerwacja");
        }

        /// <summary>
        /// Select'y zapytania
        /// </summary>
        /// <returns></returns>
        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Each counter is cast to INTEGER because PostgreSQL's COUNT and SUM over integers
            // return bigint, while the columns are declared as FieldType.Int32.
            querybuilder.AppendSelect("COUNT(rez_id)::INTEGER AS rezerwacje_wszystkie");
            querybuilder.AppendSelect("SUM(CASE WHEN rez_anulowana IS NULL THEN 1 ELSE 0 END)::INTEGER AS rezerwacje_aktywne");
            // A reservation counts as bought when it has at least one sold or checked ticket,
            // whether or not it was later cancelled.
            querybuilder.AppendSelect("SUM(CASE WHEN rez_sprzedano+rez_sprawdzono > 0 THEN 1 ELSE 0 END)::INTEGER AS rezerwacje_wykupione");
            querybuilder.AppendSelect("SUM(CASE WHEN rez_anulowana IS NOT NULL THEN 1 ELSE 0 END)::INTEGER AS rezerwacje_anulowane");
            // Returned and unbought tickets count towards the total but not towards active
            // tickets. For example, a live reservation with zarezerwowano=2, sprzedano=1 and
            // zwrocono_kasa=1 gives 4 total, 3 active and 1 bought.
            querybuilder.AppendSelect("SUM(rez_zarezerwowano+rez_sprzedano+rez_sprawdzono+rez_zwrocono_kasa+rez_niewykupiono+rez_zamowiono)::INTEGER AS bilety_wszystkie");
            querybuilder.AppendSelect("SUM(CASE WHEN rez_anulowana IS NULL THEN rez_zarezerwowano+rez_sprzedano+rez_sprawdzono+rez_zamowiono ELSE 0 END)::INTEGER AS bilety_aktywne");
            querybuilder.AppendSelect("SUM(rez_sprzedano+rez_sprawdzono)::INTEGER AS bilety_wykupione");
            // A cancelled reservation contributes its reserved count. A live one contributes only
            // its tickets returned at the till, so in the example above the cancelled-ticket count
            // is 1, and it would be 2 if the reservation were cancelled.
            querybuilder.AppendSelect("SUM(CASE WHEN rez_anulowana IS NOT NULL THEN rez_zarezerwowano ELSE rez_zwrocono_kasa END)::INTEGER AS bilety_anulowane");
        }

        /// <summary>
        /// FROM zapytania
        /// </summary>
        /// <returns></returns>
        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // The inner join to termin drops reservations without a matching term, while the left
            // joins keep reservations that have no recipient or client.
            AppendStandardJoin(querybuilder, "rezerwacja", JOIN_TYPE.FROM);
            AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.INNER, "ter_id = rez_idterminu");
            AppendStandardJoin(querybuilder, "rezerwacja_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(querybuilder, "rezerwacja_klient", JOIN_TYPE.LEFT);
        }

        /// <summary>
        /// Metoda wykonująca zapytanie do raportu i zwracająca dataset
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // The base call runs before PolaGrupowania is read below.
            base.wykonajZapytanie(filtr);

            //Stworzenie query tabeli głównej
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.UseNewLine = true;

            //Pola grouping setów
            foreach (string s in SQLPolaGrupowaniaSelect(PolaGrupowania))
                qb.AppendSelect(s);

            //Group by dla grouping setów
            foreach (string s in SQLPolaGrupowaniaGroup(PolaGrupowania))
                qb.AppendGroupBy(s);

            //Select'y krotności, komisy, etc
            SelectFields(qb, filtr);

            //From i joiny
            FromPart(qb, filtr);

            //Filtry standardowe
            foreach (KeyValuePair<string, string> item in filtr.SQL)
                qb.AppendWhere(item.Value);
            // Every standard filter's SQL becomes a separate WHERE condition, and its parameters
            // are registered on the same builder so the placeholders in those conditions resolve.
            foreach (KeyValuePair<string, object> item in filtr.DBParams)
                AddStandardQueryParam(qb, item.Key, item.Value);

            string q = qb.GetQuery(false);
            // The table name "master" identifies the returned data set for the report layout.
            return (DataSet)iDB.instance.Query(q, "master").Result;
        }
    }
}
