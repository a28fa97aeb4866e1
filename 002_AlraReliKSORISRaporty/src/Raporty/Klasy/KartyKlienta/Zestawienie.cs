/*
 * Lists client cards with their category, status, dates, points, balance and the linked client's
 * contact details, with user-chosen columns and sort order. GetKolumny, GetDomyslneKolumny and
 * GetOpcjeSortowania describe what can be picked, and wykonajZapytanie builds the query from the
 * card, category and status tables plus a left join to the client. FilterPart then adds every
 * filter fragment and parameter, and the result is ordered by the chosen sort or by descending
 * card id. Client fields flagged through DaneOsobowe are masked row by row for clients whose
 * restriction column is set.
 */
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.KartyKlienta
{

    public class Zestawienie : KlasaRaportuBase
    {

        /// <summary>
        /// Each header comes from Translate given a key and a text; every DataField must match a
        /// column of the query in wykonajZapytanie, either a table column returned by SELECT * or
        /// one of the klient_ aliases computed there.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {

            return new List<Kolumna>() {
                 new Kolumna()
                 {
                    Header = "{numer}".Translate("Numer"),
                    DataField = "kkl_numersearch",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 120
                 },
                 new Kolumna()
                 {
                    Header = "{kategoria}".Translate("Kategoria"),
                    DataField = "kkk_nazwa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 120
                 },
                  new Kolumna()
                 {
                    Header = "{status}".Translate("Status"),
                    DataField = "kks_nazwa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                 },
                 new Kolumna()
                 {
                    Header = "{data_wystawienia}".Translate("Data wystawienia"),
                    DataField = "kkl_datawprowadzenia",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Format = XR_BaseRaport.DATE_FORMAT,
                    Width = 80
                 },
                 new Kolumna()
                 {
                    Header = "{wazna_od}".Translate("Ważna od"),
                    DataField = "kkl_waznaod",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Format = XR_BaseRaport.DATE_FORMAT,
                    Width = 80
                 },
                 new Kolumna()
                 {
                    Header = "{wazna_do}".Translate("Ważna do"),
                    DataField = "kkl_waznado",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Format = XR_BaseRaport.DATE_FORMAT,
                    Width = 80
                 },
                 new Kolumna()
                 {
                    Header = "{stan_punktow}".Translate("Stan punktów"),
                    DataField = "kkl_stanpunktow",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 100
                 },
                 new Kolumna()
                 {
                    Header = "{saldo}".Translate("Saldo"),
                    DataField = "kkl_saldo",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 100
                 },
                 new Kolumna()
                 {
                    Header = "{klient}".Translate("Klient"),
                    DataField = "klient_nazwa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    WidthAuto = true
                 },
                 new Kolumna()
                 {
                    Header = "{klient_adres}".Translate("Klient - adres"),
                    DataField = "klient_adres",
                    Typ = Kolumna_Typ.DANE,
                    DataType =  DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                 },
                  new Kolumna()
                 {
                    Header = "{klient_miejscowosc}".Translate("Klient - miejscowość"),
                    DataField = "klient_miejscowosc",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                 },
                 new Kolumna()
                 {
                    Header = "{klient_kod_poczt}".Translate("Klient - kod poczt."),
                    DataField = "klient_kodpocztowy",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 50
                 },
                 new Kolumna()
                 {
                    Header = "{klient_kraj}".Translate("Klient - kraj"),
                    DataField = "klient_kraj",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 70
                 },
                 new Kolumna()
                 {
                    Header = "{klient_email}".Translate("Klient - email"),
                    DataField = "klient_email",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                 },
                 new Kolumna()
                 {
                    Header = "{klient_telefon}".Translate("Klient - telefon"),
                    DataField = "klient_telefon",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                 },
            };
        }

        /// <summary>
        /// Default column set given as DataField names; every entry matches a DataField in
        /// GetKolumny.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string> { "kkl_numersearch", "kkk_nazwa", "kks_nazwa", "kkl_stanpunktow", "kkl_saldo", "klient_nazwa" };
        }

        /// <summary>
        /// Each option's SQL is used as an ORDER BY expression; the numeric options order by
        /// f_string_tobigint(kkl_numersearch) instead of by the text itself, where text order would
        /// put "10" before "9".
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>
            {
                new SortOption {Name = "{numer}".Translate("Numer"), SQL = "kkl_numersearch"},
                new SortOption {Name = "{numer_malejaco}".Translate("Numer (malejąco)"), SQL = "kkl_numersearch DESC"},
                new SortOption {Name = "{numer_liczbowo}".Translate("Numer liczbowo"), SQL = "f_string_tobigint(kkl_numersearch)"},
                new SortOption {Name = "{numer_liczbowo_malejaco}".Translate("Numer liczbowo (malejąco)"), SQL = "f_string_tobigint(kkl_numersearch) DESC"},
                new SortOption {Name = "{data_dodania}".Translate("Data dodania"), SQL = "kkl_datawprowadzenia"},
                new SortOption {Name = "{data_dodania_malejaco}".Translate("Data dodania (malejąco)"), SQL = "kkl_datawprowadzenia DESC"},
                new SortOption {Name = "{saldo}".Translate("Saldo"), SQL = "kkl_saldo"},
                new SortOption {Name = "{saldo_malejaco}".Translate("Saldo (malejąco)"), SQL = "kkl_saldo DESC"},
                new SortOption {Name = "{punkty}".Translate("Punkty"), SQL = "kkl_stanpunktow"},
                new SortOption {Name = "{punkty_malejaco}".Translate("Punkty (malejąco)"), SQL = "kkl_stanpunktow DESC"},
            };
        }

        /// <summary>
        /// Turns on column choice and sorting and registers the card and card-client filter groups,
        /// whose SQL fragments and parameters FilterPart consumes.
        /// </summary>
        public Zestawienie()
        {
            this.OptionKolumny = true;
            this.OptionSortowanie = true;
            AddStandardFilterGroup("kartaklienta");
            AddStandardFilterGroup("kartaklientaklient");
        }

        /// <summary>
        /// No named query parts are reserved here: every filter fragment goes straight into WHERE,
        /// and then every DBParams entry is bound as a parameter.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {

            foreach (var qp in filtr.SQL)
                querybuilder.AppendWhere(qp.Value);

            //parametry
            foreach (var p in filtr.DBParams)
                AddStandardQueryParam(querybuilder, p.Key, p.Value);


        }
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            var querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;

            // SELECT * returns every column of the joined card, category, status and client
            // tables, and the computed klient_ columns follow them.
            querybuilder.AppendSelect("*");
            // A field is masked only if DaneOsobowe.CzyPole reports it; then the CASE returns
            // '*****' for any client whose kon_ograniczenieprzetwarzania is not NULL and the real
            // value otherwise. These expressions read the kartaklienta_klient,
            // kartaklienta_klient_dane and kartaklienta_klient_kraj aliases, so the client join
            // added below must stay.
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kartaklienta_klient_dane.kod_nazwa END" : "kartaklienta_klient_dane.kod_nazwa") + " as klient_nazwa");
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kartaklienta_klient_dane.kod_adres END" : "kartaklienta_klient_dane.kod_adres") + " as klient_adres");
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kartaklienta_klient_dane.kod_miejscowosc END" : "kartaklienta_klient_dane.kod_miejscowosc") + " as klient_miejscowosc");
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kartaklienta_klient_dane.kod_kod END" : "kartaklienta_klient_dane.kod_kod") + " as klient_kodpocztowy");
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kartaklienta_klient_kraj.kra_nazwa END" : "kartaklienta_klient_kraj.kra_nazwa") + " as klient_kraj");
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kartaklienta_klient.kon_email END" : "kartaklienta_klient.kon_email") + " as klient_email");
            // One telephone column serves two fields: it is masked if either Telefon or
            // TelefonKomorkowy is flagged, and COALESCE prefers the mobile number, falling back to
            // kon_telefon when the mobile is NULL.
            querybuilder.AppendSelect((DaneOsobowe.CzyPole("Telefon") || DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN kartaklienta_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(kartaklienta_klient.kon_telefonkomorkowy,kartaklienta_klient.kon_telefon) END" : "COALESCE(kartaklienta_klient.kon_telefonkomorkowy,kartaklienta_klient.kon_telefon)") + " as klient_telefon");
            
            querybuilder.AppendFrom(" t_kartyklienta ");
            querybuilder.AppendJoin(" INNER JOIN t_kartyklientakategorie ON kkl_idkategorii = kkk_id ");
            querybuilder.AppendJoin(" INNER JOIN t_kartyklientastatusy ON kkl_idstatusu = kks_id ");
            // LEFT JOIN keeps cards without a client; their klient_ columns come out NULL and are
            // never masked, since the restriction column is NULL too.
            AppendStandardJoin(querybuilder, "kartaklienta_klient", JOIN_TYPE.LEFT);

            FilterPart(querybuilder, filtr);
            // Without a chosen sort, cards are listed by descending kkl_id; otherwise SortSQL, for
            // example "kkl_saldo DESC", is the only ORDER BY expression this method adds.
            if (String.IsNullOrEmpty(SortSQL))
                querybuilder.AppendOrderBy("kkl_id DESC");
            else
                querybuilder.AppendOrderBy(SortSQL);

            string SQL = querybuilder.GetQuery(false);

            // The query runs on the "master" connection; `as DataSet` yields null if the result is
            // not a DataSet.
            return iDB.instance.Query(SQL, "master").Result as DataSet;
        }
    }
}
