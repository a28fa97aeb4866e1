/*
 * Builds a reservation listing report: it declares which columns the user may show, which are on
 * by default, how rows may be sorted and which standard filter groups apply. It also builds and
 * runs the SQL that supplies the rows. The column definitions and the query are tied by name:
 * every DataField in the column list must match either a raw column pulled in by "SELECT *" over
 * the joined tables or one of the aliases computed in wykonajZapytanie. When a data protection
 * setting is on, those computed aliases mask recipient and client contact data with asterisks.
 * wykonajZapytanie first calls the base implementation, then assembles the query, applies the
 * filters through FilterPart, orders the rows by SortSQL or by reservation number, and returns the
 * DataSet that the database layer produces.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    /// <summary>
    /// Report class built on KlasaRaportuBase. The overrides give metadata to the base report
    /// machinery, and wykonajZapytanie gives it the data those columns bind to.
    /// </summary>
    public class Rezerwacji : KlasaRaportuBase
    {
        /// <summary>
        /// Returns a new list on every call, so callers may change it freely. Each header is
        /// translated through a key, with Polish fallback text. DataField values such as
        /// odbiorca_nazwa, klient_email or email do not exist in any table; they are the aliases
        /// that wykonajZapytanie computes, so renaming one side without the other leaves the column
        /// empty or unresolved.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            // Several entries share a DataField and differ only in Format: rez_datawprowadzenia
            // appears as a date and as a time, and ter_od as date-time, date and time. Name tells
            // those entries apart. The counter columns set AllowSummary so they can be totalled.
            // The "Bilety" column builds its text with an Expression that joins the seven counters
            // with slashes. For example, 10 reserved, 8 sold, 7 checked, 1 returned to the till, 0
            // returned to the reservation, 1 not bought and 12 ordered gives "10/8/7/1/0/1/12".
            return new List<Kolumna>
            {
                new Kolumna {
                    // This Name and the one on the next entry keep the creation date and creation
                    // time apart, since both read rez_datawprowadzenia.
                    Name = "rez_datautworzenia",
                    Header = "{data_utworzenia}".Translate("Data utworzenia"),
                    DataField = "rez_datawprowadzenia",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Format = XR_BaseRaport.DATE_FORMAT,
                    Width = 80,
                    TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                },
                new Kolumna {
                    Name="godzina_utworzenia",
                    Header = "{godzina}".Translate("Godzina"),
                    DataField = "rez_datawprowadzenia",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Format = XR_BaseRaport.TIME_FORMAT,
                    Width = 60,
                    TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                },
                new Kolumna {
                    Header = "{numer}".Translate("Numer"),
                    DataField="rez_id", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 60
                },
                new Kolumna {
                    Header = "{kategoria}".Translate("Kategoria"),
                    DataField="rek_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                },
                new Kolumna {
                    Header = "{pracownik}".Translate("Pracownik"),
                    DisplayName = "Pracownik",
                    DataField="pra_imienazwisko",
                    Expression = "pra_imie+' '+pra_nazwisko",
                    Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                },
                new Kolumna {
                    Header = "{jezyk_rezerwacji}".Translate("Język rezerwacji"),
                    DisplayName = "Język rezerwacji",
                    DataField = "rez_jez_nazwa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 90
                },
                new Kolumna {
                    Header = "{osoba_kontaktowa}".Translate("Osoba kontaktowa"),
                    DataField = "rez_osobakontaktowa",
                    Typ = Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 90
                },
                new Kolumna {
                    Header = "{uwagi}".Translate("Uwagi"),
                    DataField="rez_uwagi", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 300
                },
                new Kolumna {
                    Header = "{bil_rez}".Translate("Bil. rez."),
                    DisplayName = "{bilety_zarezerwowane}".Translate("Bilety zarezerwowane"),
                    DataField="rez_zarezerwowano", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bil_sprz}".Translate("Bil. sprz."),
                    DisplayName = "{bilety_sprzedane}".Translate("Bilety sprzedane"),
                    DataField="rez_sprzedano", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bil_sprzawdz}".Translate("Bil. sprawdz."),
                    DisplayName = "{bilety_sprawdzone}".Translate("Bilety sprawdzone"),
                    DataField="rez_sprawdzono", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bil_zwroc_kasa}".Translate("Bil. zwróc. kasa"),
                    DisplayName = "{bilety_zwrocone_do_kasy}".Translate("Bilety zwrócone do kasy"),
                    DataField="rez_zwrocono_kasa", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bil_zwroc_rez}".Translate("Bil. zwróc. rez."),
                    DisplayName = "{bilety_zwrocone_do_rezerwacji}".Translate("Bilety zwrócone do rezerwacji"),
                    DataField="rez_zwrocono_rezerwacja", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bil_niewykupione}".Translate("Bil. niewykupione"),
                    DisplayName = "{bilety_niewykupione}".Translate("Bilety niewykupione"),
                    DataField="rez_niewykupiono", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bil_zam}".Translate("Bil. zam."),
                    DisplayName = "{bilety_zamowione}".Translate("Bilety zamówione"),
                    DataField="rez_zamowiono", Typ=Kolumna_Typ.DANE, AllowSummary=true,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 30
                },
                new Kolumna {
                    Header = "{bilety}".Translate("Bilety"),
                    DisplayName = "{bilety}".Translate("Bilety"),
                    Expression = "rez_zarezerwowano+'/'+rez_sprzedano+'/'+rez_sprawdzono+'/'+rez_zwrocono_kasa+'/'+rez_zwrocono_rezerwacja+'/'+rez_niewykupiono+'/'+rez_zamowiono",
                    DataField="bilety", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 90,
                    TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleRight
                },
                new Kolumna {
                    Header = "{odbiorca}".Translate("Odbiorca"),
                    DataField="odbiorca_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    WidthAuto = true
                },
                new Kolumna {
                    Header = "{odbiorca_adres}".Translate("Odbiorca - adres"),
                    DataField="odbiorca_adres", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                },
                new Kolumna {
                    Header = "{odbiorca_miejscowosc}".Translate("Odbiorca - miejscowość"),
                    DataField="odbiorca_miejscowosc", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                },
                new Kolumna {
                    Header = "{odbiorca_kraj}".Translate("Odbiorca - kraj"),
                    DataField="odbiorca_kraj", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 70
                },
                new Kolumna {
                    Header = "{odbiorca_kod}".Translate("Odbiorca - kod"),
                    DataField="odbiorca_kodpocztowy", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 50
                },
                new Kolumna {
                    Header = "{odbiorca_email}".Translate("Odbiorca - email"),
                    DataField="odbiorca_email", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 50
                },
                new Kolumna {
                    Header = "{klient}".Translate("Klient"),
                    DataField="klient_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    WidthAuto = true
                },
                new Kolumna {
                    Header = "{klient_adres}".Translate("Klient - adres"),
                    DataField="klient_adres", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                },
                new Kolumna {
                    Header = "{klient_miejscowosc}".Translate("Klient - miejscowość"),
                    DataField="klient_miejscowosc", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 100
                },
                new Kolumna {
                    Header = "{klient_kraj}".Translate("Klient - kraj"),
                    DataField="klient_kraj", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 70
                },
                new Kolumna {
                    Header = "{klient_kod}".Translate("Klient - kod"),
                    DataField="klient_kodpocztowy", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 50
                },
                new Kolumna {
                    Header = "{klient_email}".Translate("Klient - email"),
                    DataField="klient_email", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 50
                },
                new Kolumna {
                    Header = "{email}".Translate("Email"),
                    DataField="email", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.String,
                    Width = 50
                },
                new Kolumna {
                    Name="Termin - data godzina",
                    Header = "{termin}".Translate("Termin"),
                    DataField="ter_od", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 110,
                    Format=XR_BaseRaport.DATETIME_FORMAT
                },
                new Kolumna {
                    Name="Termin - data",
                    Header = "{termin_data}".Translate("Termin - data"),
                    DataField="ter_od", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 100,
                    Format=XR_BaseRaport.DATE_FORMAT
                },
                new Kolumna {
                    Name="Termin - godzina",
                    Header = "{termin_godzina}".Translate("Termin - godzina"),
                    DataField="ter_od", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 50,
                    Format=XR_BaseRaport.TIME_FORMAT
                },
                new Kolumna {
                    Header = "{termin_numer}".Translate("Termin - numer"),
                    DataField="ter_id", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.Int32,
                    Width = 50
                },
                new Kolumna {
                    Header = "{wydarzenie}".Translate("Wydarzenie"),
                    DataField="wyd_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 150
                },
                new Kolumna {
                    Header = "{obiekt}".Translate("Obiekt"),
                    DataField="obi_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 150
                },
                new Kolumna {
                    Header = "{lokalizacja}".Translate("Lokalizacja"),
                    DataField="lok_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 150
                },
                new Kolumna {
                    Header = "{grupa_wydarzen}".Translate("Grupa wydarzeń"),
                    DataField="wyg_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 150
                },
                new Kolumna {
                    Header = "{temat}".Translate("Temat"),
                    DataField="twd_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 150
                },
                new Kolumna {
                    Header = "{jezyk}".Translate("Język"),
                    DataField="termin_jez_nazwa", Typ=Kolumna_Typ.DANE,
                    DataType = DevExpress.XtraReports.UI.FieldType.DateTime,
                    Width = 150
                }
            };
        }

        /// <summary>
        /// Lists the columns switched on before the user chooses any. Most entries are DataField
        /// values. "Termin - data" is a Name instead, because three columns share ter_od and the
        /// name picks out the date-only one.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            // Each string has to match a column from GetKolumny, or it selects nothing.
            return new List<string>
            {
                "rez_datawprowadzenia",
                "rez_id",
                "rek_nazwa",
                "Termin - data",
                "wyd_nazwa",
                "odbiorca_nazwa",
                "pra_imienazwisko"
            };
        }

        /// <summary>
        /// Each SQL value is an ORDER BY fragment over columns the query exposes
        /// (rez_datawprowadzenia, rez_id, ter_od). The DESC variants give descending order. With no
        /// sort chosen, wykonajZapytanie falls back to rez_id ASC.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            // Builds a new list on every call, with each label translated at that moment.
            return new List<SortOption>
            {
                new SortOption { Name = "{data}".Translate("Data"), SQL = "rez_datawprowadzenia" },
                new SortOption { Name = "{data_malejaco}".Translate("Data (malejąco)"), SQL = "rez_datawprowadzenia DESC" },
                new SortOption { Name = "{numer}".Translate("Numer"), SQL = "rez_id" },
                new SortOption { Name = "{numer_malejaco}".Translate("Numer (malejąco)"), SQL = "rez_id DESC" },
                new SortOption { Name = "{termin}".Translate("Termin"), SQL = "ter_od" },
                new SortOption { Name = "{termin_malejaco}".Translate("Termin (malejąco)"), SQL = "ter_od DESC" }
            };
        }

        /// <summary>
        /// Hook for subclasses. It returns the keys of named query parts that a filter entry should
        /// replace rather than add to WHERE. Here it is empty, so FilterPart sends every filter
        /// fragment to WHERE. The method is called again for each filter entry, so an override
        /// should return the same keys each time.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            // An empty list means no named parts and no replacement behaviour.
            return new List<string>();
        }

        /// <summary>
        /// Sets up the report options before any query runs. The two flags turn on column selection
        /// and sort selection for this report.
        /// </summary>
        public Rezerwacji()
        {
            // Turns on the column picker, which draws on GetKolumny and GetDomyslneKolumny.
            OptionKolumny = true;
            // Turns on sort choice, which draws on GetOpcjeSortowania.
            OptionSortowanie = true;
            // Registers the standard filter groups whose conditions later reach FilterPart through
            // the FilterData passed to wykonajZapytanie; each AddStandardFilterGroup call below
            // does the same for another group.
            AddStandardFilterGroup("termin");
            AddStandardFilterGroup("rezerwacja");
            AddStandardFilterGroup("rezerwacjanabywca");
            AddStandardFilterGroup("rezerwacjasprzedawca");
            AddStandardFilterGroup("rezerwacjaodbiorca");
            AddStandardFilterGroup("rezerwacjaklient");
        }

        /// <summary>
        /// Moves the filter state into the query builder in two passes: first the SQL fragments,
        /// then the bound parameters. Subclasses may override it.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Sets every named part to "1=1" before the filters are read, so a part that no filter
            // fills still renders as a condition that is always true. With the default empty list,
            // nothing is set here.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            // Handles each filter fragment in turn. The key decides where its SQL goes.
            foreach (var keyValue in filtr.SQL)
            {
                // A key listed by the hook replaces its named part outright. Any other key adds
                // its condition to WHERE.
                if (getQueryPartsFromFilters().Contains(keyValue.Key))
                {
                    // Overwrites the "1=1" placeholder set above for this part.
                    querybuilder.SetQueryPart(keyValue.Key, keyValue.Value);
                }
                else
                {
                    // An appended condition narrows the result together with the conditions
                    // already in WHERE.
                    querybuilder.AppendWhere(keyValue.Value);
                }
            }

            // Each parameter named in the SQL fragments is bound here. If one is missing, the
            // fragment would reference a parameter with no value.
            foreach (var keyValue in filtr.DBParams)
            {
                // Registers the parameter with the builder through the base class's standard
                // handling.
                AddStandardQueryParam(querybuilder, keyValue.Key, keyValue.Value);
            }
        }

        /// <summary>
        /// Returns the report rows. Step by step: base setup, select list with masked contact
        /// fields, joins, filters, ordering, then execution.
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // The base result is not used. The call is made only for whatever the base
            // implementation does before the query is built.
            base.wykonajZapytanie(filtr);

            // Starts a fresh builder on every call, so no query state carries over from earlier
            // runs.
            DBQueryBuilder db = new DBQueryBuilder();

            db.UseNewLine = true;
            // Pulls every column of the joined tables. This supplies the raw DataFields in
            // GetKolumny, such as rez_id, rek_nazwa, ter_od and the rez_ counters. The aliased
            // expressions below are added alongside them.
            db.AppendSelect("*");
            // Recipient name. When DaneOsobowe.CzyPole("Nazwa") is true, any recipient whose
            // kon_ograniczenieprzetwarzania is set shows '*****' and everyone else shows
            // kod_nazwa. When it is false, the raw value is selected for all rows. The same
            // choice, switched by the matching field name, drives each of the recipient lines that
            // follow.
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_odbiorca_dane.kod_nazwa END": "rezerwacja_odbiorca_dane.kod_nazwa") + " as odbiorca_nazwa");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Adres") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_odbiorca_dane.kod_adres END" : "rezerwacja_odbiorca_dane.kod_adres") + " as odbiorca_adres");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_odbiorca_dane.kod_miejscowosc END" : "rezerwacja_odbiorca_dane.kod_miejscowosc") + " as odbiorca_miejscowosc");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Kod") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_odbiorca_dane.kod_kod END" : "rezerwacja_odbiorca_dane.kod_kod") + " as odbiorca_kodpocztowy");
            // Country comes from the recipient's country join, not from the contractor data join,
            // but it is masked by the same restriction flag.
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_odbiorca_kraj.kra_nazwa END" : "rezerwacja_odbiorca_kraj.kra_nazwa") + " as odbiorca_kraj");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Email") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_odbiorca.kon_email END" : "rezerwacja_odbiorca.kon_email") + " as odbiorca_email");
            // Either phone setting turns masking on. COALESCE takes the mobile number first and
            // the landline only when the mobile is NULL; for example, a NULL mobile with a
            // landline set yields the landline.
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Telefon") || Common.Kontrahenci.DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(rezerwacja_odbiorca.kon_telefonkomorkowy,rezerwacja_odbiorca.kon_telefon) END" : "COALESCE(rezerwacja_odbiorca.kon_telefonkomorkowy,rezerwacja_odbiorca.kon_telefon)") + " as odbiorca_telefon");

            // Client block. It mirrors the recipient block above, reading the rezerwacja_klient
            // tables and producing the klient_ aliases that GetKolumny binds to.
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_nazwa END": "rezerwacja_klient_dane.kod_nazwa") + " as klient_nazwa");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Adres") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_adres END" : "rezerwacja_klient_dane.kod_adres") + " as klient_adres");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_miejscowosc END" : "rezerwacja_klient_dane.kod_miejscowosc") + " as klient_miejscowosc");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Kod") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_kod END" : "rezerwacja_klient_dane.kod_kod") + " as klient_kodpocztowy");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_kraj.kra_nazwa END" : "rezerwacja_klient_kraj.kra_nazwa") + " as klient_kraj");
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Email") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient.kon_email END" : "rezerwacja_klient.kon_email") + " as klient_email");
            // Same phone rule as for the recipient: either setting masks, and the mobile number is
            // preferred.
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Telefon") || Common.Kontrahenci.DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(rezerwacja_klient.kon_telefonkomorkowy,rezerwacja_klient.kon_telefon) END" : "COALESCE(rezerwacja_klient.kon_telefonkomorkowy,rezerwacja_klient.kon_telefon)") + " as klient_telefon");
            // One contact email per row. A non-empty client email wins; otherwise a non-empty
            // recipient email is used; otherwise the result is ''. With masking on, whichever
            // address is picked becomes '*****' if its owner has the restriction set. For example,
            // an empty client email plus a restricted recipient's address gives '*****'. With
            // masking off, the same priority order applies without asterisks.
            db.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Email") ? "CASE WHEN COALESCE(rezerwacja_klient.kon_email,'') <> '' AND rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN  '*****' WHEN COALESCE(rezerwacja_klient.kon_email,'') <> '' AND rezerwacja_klient.kon_ograniczenieprzetwarzania IS NULL THEN  rezerwacja_klient.kon_email WHEN COALESCE(rezerwacja_odbiorca.kon_email,'') <> '' AND rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN  '*****' WHEN COALESCE(rezerwacja_odbiorca.kon_email,'') <> '' AND rezerwacja_odbiorca.kon_ograniczenieprzetwarzania IS NULL THEN  rezerwacja_odbiorca.kon_email ELSE '' END " : " CASE WHEN COALESCE(rezerwacja_klient.kon_email,'') <> '' THEN  rezerwacja_klient.kon_email WHEN COALESCE(rezerwacja_odbiorca.kon_email,'') <> '' THEN  rezerwacja_odbiorca.kon_email ELSE '' END ") + " as email");

            // The reservation table is the FROM source, with an empty join condition.
            AppendStandardJoin(db, "rezerwacja", JOIN_TYPE.FROM, "");
            // An inner join, so a reservation whose rez_idterminu matches no term is left out of
            // the report.
            AppendStandardJoin(db, "termin", JOIN_TYPE.INNER, "rez_idterminu = ter_id");
            // Left joins keep reservations that have no recipient or client; those rows get NULLs
            // in the recipient or client columns. No condition is passed for these two joins, and
            // the query relies on them to also provide the _dane and _kraj aliases used in the
            // selects above.
            AppendStandardJoin(db, "rezerwacja_odbiorca", JOIN_TYPE.LEFT);
            AppendStandardJoin(db, "rezerwacja_klient", JOIN_TYPE.LEFT);


            // Filters are applied to the fully joined query, so their conditions may refer to
            // columns from any of the tables joined above.
            FilterPart(db, filtr);

            // With no sort chosen, rows come in ascending reservation number. Otherwise the chosen
            // SortSQL fragment is used as it stands.
            if (string.IsNullOrEmpty(SortSQL)) db.AppendOrderBy("rez_id ASC");
            else db.AppendOrderBy(SortSQL);
            // Renders the select list, joins, WHERE parts and ordering into one SQL string.
            string sql = db.GetQuery();

            // Runs the query through the shared database instance, passing "master" as the second
            // argument. A non-DataSet result makes the cast throw InvalidCastException; a null
            // result passes through unchanged.
            return (DataSet)iDB.instance.Query(sql, "master").Result;
        }
    }
}
