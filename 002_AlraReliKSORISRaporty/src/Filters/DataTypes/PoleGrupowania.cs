/*
 * Builds, once and on demand, a catalogue of report grouping options, each pairing a category code
 * and a field code with a display label and three SQL fragments: an id expression, a displayed
 * value expression and a GROUP BY expression. The DostepnePola getter fills a shared static
 * dictionary keyed by Kategoria + "_" + Pole. It adds hand-written entries per category, families
 * of entries from the date, time and contractor helpers, lists from PolaDodatkoweHelper, and one
 * entry per matching Slownik. Every insertion goes through DodajPoleGrupowania or
 * DodajPolaGrupowania, which need the dictionary to exist already and keep the first entry for a
 * repeated key. The fragments name PostgreSQL table aliases and columns directly, so they only
 * evaluate inside a query that joins those aliases.
 */
using DevExpress.Data;
using DevExpress.XtraReports.Parameters;
using log4net;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Raporty.Filters.Helpers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters.DataTypes
{
    /// <summary>
    /// One grouping option. Kategoria and Pole form its dictionary key through Value. PoleNazwa is
    /// the label shown next to the category label. SQLSelectId, SQLSelectValue and SQLGroupBy hold
    /// the PostgreSQL expressions for the option's identity, its displayed text and its grouping.
    /// The static part of the class builds and caches the full set of options.
    /// </summary>
    public class PoleGrupowania
    {
        //kategoria
        //- pole
        //-- nazwa pola

        #region STATIC

        #region DEFINICJE GŁÓWNYCH KATEGORI PÓL
        private static Dictionary<string, string> _KategorieNazwy = new Dictionary<string, string>() {
            { "dokument",TranslatorExtension.Translate("{dokument}","Dokument")},
            { "rezerwacja",TranslatorExtension.Translate("{rezerwacja}","Rezerwacja")},
            { "pozycja_dokumentu",TranslatorExtension.Translate("{pozycja}","Pozycja")},
            { "pozycja_cennika",TranslatorExtension.Translate("{pozycja_cennika}","Pozycja cennika")},
            { "pozycja_dokumentu_bilet",TranslatorExtension.Translate("{pozycja_bilet}","Pozycja (bilet)")},
            { "termin",TranslatorExtension.Translate("{termin}","Termin")},
            { "termin_personel",TranslatorExtension.Translate("{personel_na_termin}","Personel na termin")},
            { "bilet",TranslatorExtension.Translate("{bilet}","Bilet")},
            { "bilet_uczestnik",TranslatorExtension.Translate("{bilet_uczestnik}","Bilet - uczestnik")},
            { "abonament",TranslatorExtension.Translate("{abonament}","Abonament")},
            { "bon",TranslatorExtension.Translate("{voucher}","Voucher")},
            { "pakietvoucherow",TranslatorExtension.Translate("{pakiet_voucherow}","Pakiet voucherów")},
            { "bilet_kontrola",TranslatorExtension.Translate("{bilet_kontrola}","Bilet (kontrola)")},
            { "kontrola",TranslatorExtension.Translate("{kontorla}","Kontrola")},
            { "przepustka",TranslatorExtension.Translate("{prze[ustka}","Przepustka")},
            { "towar",TranslatorExtension.Translate("{towar}","Towar")},
            { "karnet",TranslatorExtension.Translate("{karnet}","Karnet")},
            { "dokument_termin",TranslatorExtension.Translate("{dokument_termin}","Dokument (termin)")},
            { "kartaklienta",TranslatorExtension.Translate("{karta_klienta}","Karta klienta")},
            { "bilet_kartarabatowa",TranslatorExtension.Translate("{bilet_karta_rabatowa}","Bilet - karta rabatowa")},
            { "bilet_kartaportmonetka",TranslatorExtension.Translate("{bilet_karta_portmonetka}","Bilet - karta portmonetka")},
            { "towar_wiekowanie",TranslatorExtension.Translate("{towary_wiekowanie}","Towary wiekowanie")},
            { "cykl_rachunek","Cykl do rachunku"}
        };
        #endregion
        /// <summary>
        /// Shared cache of all options, keyed by PoleGrupowania.Value. It stays null until
        /// DostepnePola is first read. The private add helpers dereference it without a null check,
        /// so they may only run after the getter has created it.
        /// </summary>
        private static Dictionary<string, PoleGrupowania> _DostepnePola = null;
        /// <summary>
        /// Lazily built registry of every grouping option. The first read fills the dictionary and
        /// later reads return that same instance. Entries that depend on Slownik.Slowniki or on the
        /// helper-generated lists reflect their state at that first read only.
        /// </summary>
        public static Dictionary<string, PoleGrupowania> DostepnePola
        {
            get
            {
                // The build runs only while the cache is null. Once it is assigned, even an empty
                // result is never rebuilt.
                if (_DostepnePola == null)
                {
                    // The dictionary must be assigned before the first DodajPoleGrupowania call
                    // below, because both add helpers call ContainsKey on _DostepnePola directly.
                    _DostepnePola = new Dictionary<string, PoleGrupowania>();

#region DOKUMENT
                    // kategoria is one local that each region reassigns. Every option object
                    // copies its current value at construction, so an entry placed under the wrong
                    // region silently gets that region's category and key prefix.
                    string kategoria = "dokument";
                    // Rows with no post joined fall into one group labelled by the COALESCE
                    // fallback. Grouping uses the raw column, and its NULL rows form a single
                    // group that maps to the same label. The key becomes "dokument_stanowisko".
                    DodajPoleGrupowania(new PoleGrupowania() //stanowisko
                    {
                        Pole = "stanowisko",
                        PoleNazwa = TranslatorExtension.Translate("{stanowisko}", "Stanowisko"),
                        Kategoria = kategoria,
                        SQLSelectId = "COALESCE(dokument_stanowisko.stn_nazwa,'bez stanowiska')",
                        SQLSelectValue = "COALESCE(dokument_stanowisko.stn_nazwa,'bez stanowiska')",
                        SQLGroupBy = "dokument_stanowisko.stn_nazwa"
                    });
                    // Same pattern as stanowisko, but read through the dokument_modul alias. Rows
                    // with no module show the fallback text given in the COALESCE.
                    DodajPoleGrupowania(new PoleGrupowania() // modul
                    {
                        Pole = "modul",
                        PoleNazwa = TranslatorExtension.Translate("{modul}","Moduł"),
                        Kategoria = kategoria,
                        SQLSelectId = "COALESCE(dokument_modul.mod_nazwa,'bez stanowiska')",
                        SQLSelectValue = "COALESCE(dokument_modul.mod_nazwa,'bez stanowiska')",
                        SQLGroupBy = "dokument_modul.mod_nazwa"
                    });
                    // Plain numbering name with no fallback. Rows without a numbering keep a NULL
                    // id and value.
                    DodajPoleGrupowania(new PoleGrupowania() //numeracja
                    {
                        Pole = "numeracja",
                        PoleNazwa = TranslatorExtension.Translate("{numeracja}","Numeracja"),
                        Kategoria = kategoria,
                        SQLSelectId = "dokument_numeracja.num_nazwa",
                        SQLSelectValue = "dokument_numeracja.num_nazwa",
                        SQLGroupBy = "dokument_numeracja.num_nazwa"
                    });
                    // In PostgreSQL, || with a NULL operand yields NULL, so a missing surname or
                    // first name turns the whole expression NULL and the fallback text applies.
                    // The id literal carries a trailing space that the value expression lacks, so
                    // the two strings differ for equal rows.
                    DodajPoleGrupowania(new PoleGrupowania() //pracownik
                    {
                        Pole = "pracownik",
                        PoleNazwa = TranslatorExtension.Translate("{pracownik}","Pracownik"),
                        Kategoria = kategoria,
                        SQLSelectId = "COALESCE(dokument_pracownik.pra_nazwisko||' '||dokument_pracownik.pra_imie,'bez pracownika') ",
                        SQLSelectValue = "COALESCE(dokument_pracownik.pra_nazwisko||' '||dokument_pracownik.pra_imie,'bez pracownika')",
                        SQLGroupBy = "dokument_pracownik.pra_nazwisko,dokument_pracownik.pra_imie"
                    });

                    // A row with gross price 0 is labelled free regardless of its payment form.
                    // Otherwise dof_nazwa is used. One expression serves as id, value and group,
                    // through the SQLSelect setter.
                    DodajPoleGrupowania(new PoleGrupowania() //forma platnosci
                    {
                        Pole = "formaplatnosci",
                        PoleNazwa = TranslatorExtension.Translate("{forma_platnosci}","Forma płatności"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN dop_cenabrutto = 0 THEN 'bezpłatne' ELSE dof_nazwa END"
                    });

                    // The id pads the type number to three digits, so 7 becomes "007" and 12
                    // becomes "012". Compared as text, the ids then keep numeric order. The value
                    // shows the type name.
                    DodajPoleGrupowania(new PoleGrupowania() //typ dokumentu
                    {
                        Pole = "typdokumentu",
                        PoleNazwa = TranslatorExtension.Translate("{rodzaj}","Rodzaj"),
                        Kategoria = kategoria,
                        SQLSelectId = "lpad(dot_id::TEXT,3,'0')",
                        SQLSelectValue = "dot_nazwa",
                        SQLGroupBy = "dot_id, dot_nazwa"
                    });
                    // Same padding scheme as the document type, applied to the subtype id.
                    DodajPoleGrupowania(new PoleGrupowania() //podtyp dokumentu
                    {
                        Pole = "podtypdokumentu",
                        PoleNazwa = TranslatorExtension.Translate("{podtyp}","Podtyp"),
                        Kategoria = kategoria,
                        SQLSelectId = "lpad(dpt_id::TEXT,3,'0')",
                        SQLSelectValue = "dpt_nazwa",
                        SQLGroupBy = "dpt_id, dpt_nazwa"
                    });

                    // The id concatenates a 4-digit year, a 2-digit month and a 10-digit sequence
                    // number, then the full number. Text comparison therefore orders by year, then
                    // month, then sequence. The value shows only dok_numerpelny.
                    DodajPoleGrupowania(new PoleGrupowania() //numer pelny
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer_pelny}","Numer pełny"),
                        Kategoria = kategoria,
                        SQLSelectId = "(lpad(dok_rok::TEXT,4,'0')||lpad(dok_miesiac::TEXT,2,'0')||lpad(dok_numer::TEXT,10,'0')||dok_numerpelny)",
                        SQLSelectValue = "dok_numerpelny",
                        SQLGroupBy = "dok_rok,dok_miesiac,dok_numer, dok_numerpelny"
                    });
                    // Adds twelve contractor options per call. Their keys are built as
                    // kategoria_prefix_suffix, for example "dokument_nabywca_nazwa". Each reads
                    // columns under the dokument_kontrahent alias and the aliases formed by adding
                    // _dane, _kraj and _kategoria to it.
                    createKontrahentFieldsSQL(kategoria, "nabywca", TranslatorExtension.Translate("{nabywca}","Nabywca"), "dokument_kontrahent");
                    createKontrahentFieldsSQL(kategoria, "odbiorca", TranslatorExtension.Translate("{odbiorca}","Odbiorca"), "dokument_odbiorca");
                    createKontrahentFieldsSQL(kategoria, "klient", TranslatorExtension.Translate("{klient}","Klient"), "dokument_klient");

                    // Adds nine date groupings over dok_datautworzenia, with keys such as
                    // "dokument_datautworzenia_rok" and "dokument_datautworzenia_kwartal".
                    createDataFieldsSQL(kategoria, "datautworzenia", TranslatorExtension.Translate("{data_wystawienia}","Data wystawienia"), "dok_datautworzenia");
                    // Shares the name prefix with the date call above, but the four time suffixes
                    // differ from the nine date suffixes, so no key collides and both families are
                    // kept.
                    createTimeFieldsSQL(kategoria, "datautworzenia", TranslatorExtension.Translate("{data_wystawienia}","Data wystawienia"), "dok_datautworzenia");

                    // Raw statistic column used for id, value and grouping alike.
                    DodajPoleGrupowania(new PoleGrupowania() //statystyka 1
                    {
                        Pole = "statystyka_1",
                        PoleNazwa = TranslatorExtension.Translate("{pole_stat_1}","Pole stat. 1"),
                        Kategoria = kategoria,
                        SQLSelect = "dok_statystyka_1"
                    });
                    // Maps the statistic through the database function f_admin_kod_na_wojewodztwo.
                    // The id and grouping keep a NULL result, while the displayed value replaces
                    // it with the fallback text.
                    DodajPoleGrupowania(new PoleGrupowania() //statystyka 1 kod+wojewodztwo
                    {
                        Pole = "statystyka_1_kod_wojewodztwo",
                        PoleNazwa = TranslatorExtension.Translate("{pole_stat_1_kod_poczt_wojewodztwo}","Pole stat. 1 - kod poczt/województwo"),
                        Kategoria = kategoria,
                        SQLSelectId = "f_admin_kod_na_wojewodztwo(dok_statystyka_1)",
                        SQLSelectValue = "COALESCE(f_admin_kod_na_wojewodztwo(dok_statystyka_1),'Brak kodu' )",
                        SQLGroupBy = "f_admin_kod_na_wojewodztwo(dok_statystyka_1)"
                    });
                    // Raw column used unchanged for id, value and grouping.
                    DodajPoleGrupowania(new PoleGrupowania() //paragon nip wartosc
                    {
                        Pole = "paragon_nip_wartosc",
                        PoleNazwa = TranslatorExtension.Translate("{paragon_nip}","Paragon NIP"),
                        Kategoria = kategoria,
                        SQLSelect = "dok_paragon_nip_wartosc"
                    });
                    // The id and value are the company name only. The grouping adds the company
                    // id, so two companies sharing a name form separate groups with identical id
                    // text.
                    DodajPoleGrupowania(new PoleGrupowania() //sprzedawca
                    {
                        Pole = "sprzedawca",
                        PoleNazwa = TranslatorExtension.Translate("{sprzeawca}","Sprzedawca"),
                        Kategoria = kategoria,
                        SQLSelectId = "dokument_sprzedawca.daf_nazwa",
                        SQLSelectValue = "dokument_sprzedawca.daf_nazwa",
                        SQLGroupBy = "dokument_sprzedawca.daf_nazwa,dokument_sprzedawca.daf_idfirmy"
                    });
                    // Same scheme as sprzedawca, but read through the dokument_wystawca alias.
                    DodajPoleGrupowania(new PoleGrupowania() //wystawca
                    {
                        Pole = "wystawca",
                        PoleNazwa = TranslatorExtension.Translate("{wystawca}","Wystawca"),
                        Kategoria = kategoria,
                        SQLSelectId = "dokument_wystawca.daf_nazwa",
                        SQLSelectValue = "dokument_wystawca.daf_nazwa",
                        SQLGroupBy = "dokument_wystawca.daf_nazwa,dokument_wystawca.daf_idfirmy"
                    });
                    // Both id and value use the year-first format, which sorts chronologically as
                    // text. The GROUP BY also lists the day-first rendering of the same date; it
                    // is functionally dependent on the first, so it adds no extra groups.
                    DodajPoleGrupowania(new PoleGrupowania() //data sprzedaży
                    {
                        Pole = "datasprzedazy",
                        PoleNazwa = TranslatorExtension.Translate("{data_sprzedazy}","Data sprzedaży"),
                        Kategoria = kategoria,
                        SQLSelectId = "to_char(dok_datasprzedazy,'YYYY.MM.DD')",
                        SQLSelectValue = "to_char(dok_datasprzedazy,'YYYY.MM.DD')",
                        SQLGroupBy = "to_char(dok_datasprzedazy,'YYYY.MM.DD'),to_char(dok_datasprzedazy,'DD.MM.YYYY')"
                    });
                    // Groups by country id and name. The id is the country id, so ordering follows
                    // ids rather than names.
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_kraj",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_kraj}","Kod pocztowy - kraj"),
                        Kategoria = kategoria,
                        SQLSelectId = "dokument_statystyka_kraj.kra_id",
                        SQLSelectValue = "dokument_statystyka_kraj.kra_nazwa",
                        SQLGroupBy = "dokument_statystyka_kraj.kra_id,dokument_statystyka_kraj.kra_nazwa"
                    });
                    // The id prefixes the country id with a hyphen. The same region text in two
                    // countries therefore gets two ids, while the value shows only the region
                    // text. This pattern repeats for the gmina, powiat, town, street and postcode
                    // options below.
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_wojewodztwo",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_wojewodztwo}","Kod pocztowy - województwo"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||kodywojewodztwa.wartosc)",
                        SQLSelectValue = "kodywojewodztwa.wartosc",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||kodywojewodztwa.wartosc),kodywojewodztwa.wartosc"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_gmina",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_gmina}","Kod pocztowy - gmina"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||kodygminy.wartosc)",
                        SQLSelectValue = "kodygminy.wartosc",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||kodygminy.wartosc),kodygminy.wartosc"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_powiat",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_powiat}","Kod pocztowy - powiat"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||kodypowiaty.wartosc)",
                        SQLSelectValue = "kodypowiaty.wartosc",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||kodypowiaty.wartosc),kodypowiaty.wartosc"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_miejscowosc",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_miejscowosc}","Kod pocztowy - miejscowosc"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||kodymiejscowosci.wartosc)",
                        SQLSelectValue = "kodymiejscowosci.wartosc",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||kodymiejscowosci.wartosc),kodymiejscowosci.wartosc"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_ulica",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_ulica}","Kod pocztowy - ulica"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||kodyulice.wartosc)",
                        SQLSelectValue = "kodyulice.wartosc",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||kodyulice.wartosc),kodyulice.wartosc"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kod pocztowy
                    {
                        Pole = "statystyka_kodpocztowy_miejscowosculica",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_miejscowosc_ulica}","Kod pocztowy - miejscowość ulica"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||kodymiejscowosciulice.wartosc)",
                        SQLSelectValue = "kodymiejscowosciulice.wartosc",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||kodymiejscowosciulice.wartosc),kodymiejscowosciulice.wartosc"
                    });
                    // Same country-prefixed id as the region options, but applied to the raw
                    // postcode column.
                    DodajPoleGrupowania(new PoleGrupowania() //kod
                    {
                        Pole = "statystyka_kodpocztowy_kod",
                        PoleNazwa = TranslatorExtension.Translate("{kod_pocztowy_kod}","Kod pocztowy - kod"),
                        Kategoria = kategoria,
                        SQLSelectId = "(dokument_statystyka_kraj.kra_id||'-'||dok_statystyka_kodpocztowy)",
                        SQLSelectValue = "dok_statystyka_kodpocztowy",
                        SQLGroupBy = "(dokument_statystyka_kraj.kra_id||'-'||dok_statystyka_kodpocztowy),dok_statystyka_kodpocztowy"
                    });
#endregion

#region Rezerwacja

                    // Reservation options read reservation aliases such as rezerwacja_pracownik
                    // and rezerwacja_jezyk. Their keys start with "rezerwacja_".
                    kategoria = "rezerwacja";
                    // The id and value are the category name. The grouping adds rek_id, so
                    // categories sharing a name stay separate groups.
                    DodajPoleGrupowania(new PoleGrupowania()
                    { //kategoria
                        Pole = "kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria}","Kategoria"),
                        Kategoria = kategoria,
                        SQLSelectId = "rek_nazwa",
                        SQLSelectValue = "rek_nazwa",
                        SQLGroupBy = "rek_nazwa,rek_id"
                    });
                    // Same null-propagating name concatenation as the document employee, read
                    // through the rezerwacja_pracownik alias.
                    DodajPoleGrupowania(new PoleGrupowania() //pracownik
                    {
                        Pole = "pracownik",
                        PoleNazwa = TranslatorExtension.Translate("{pracownik}","Pracownik"),
                        Kategoria = kategoria,
                        SQLSelectId = "COALESCE(rezerwacja_pracownik.pra_nazwisko||' '||rezerwacja_pracownik.pra_imie,'bez pracownika') ",
                        SQLSelectValue = "COALESCE(rezerwacja_pracownik.pra_nazwisko||' '||rezerwacja_pracownik.pra_imie,'bez pracownika')",
                        SQLGroupBy = "rezerwacja_pracownik.pra_nazwisko,rezerwacja_pracownik.pra_imie"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //język
                    {
                        Pole = "jezyk",
                        PoleNazwa = TranslatorExtension.Translate("{jezyk}","Język"),
                        Kategoria = kategoria,
                        SQLSelect = "rezerwacja_jezyk.jez_nazwa"
                    });

                    // The id pads the reservation id to ten digits, so 42 becomes "0000000042" and
                    // text order matches numeric order. The value shows the bare id.
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelectId = "(lpad(rez_id::TEXT,10,'0'::TEXT))",
                        SQLSelectValue = "rez_id",
                        SQLGroupBy = "rez_id"
                    });

                    // Adds the nine date groupings over rez_datawprowadzenia, with keys such as
                    // "rezerwacja_datawprowadzenia_miesiac".
                    createDataFieldsSQL(kategoria, "datawprowadzenia", TranslatorExtension.Translate("{data_wprowadzenia}","Data wprowadzenia"), "rez_datawprowadzenia");
                    createTimeFieldsSQL(kategoria, "datawprowadzenia", TranslatorExtension.Translate("{data_wprowadzenia}","Data wprowadzenia"), "rez_datawprowadzenia");

                    // The odbiorca and klient prefixes give disjoint keys, "rezerwacja_odbiorca_*"
                    // and "rezerwacja_klient_*". Each family reads its own alias set.
                    createKontrahentFieldsSQL(kategoria, "odbiorca", TranslatorExtension.Translate("{odbiorca}","Odbiorca"), "rezerwacja_odbiorca");
                    createKontrahentFieldsSQL(kategoria, "klient", TranslatorExtension.Translate("{klient_rezerwujacy}","Klient rezerwujący"), "rezerwacja_klient");

                    // Options from PolaDodatkoweHelper are added after the hand-written ones. Any
                    // generated key that matches an existing one is skipped, and the earlier entry
                    // stays.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "rez_poladodatkowe", KARTOTEKA_ENUM.REZERWACJA)); //pola dodatkowe
                    // One option per Slownik whose Kartoteki list holds the reservation enum value
                    // as an int. Each reads a join alias named rezerwacja_slownik_ plus the
                    // dictionary's Id, so the query must join one alias per such dictionary.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.REZERWACJA); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        // Appending slw_id to slw_wartosc makes the id unique per dictionary
                        // entry. Two entries with the same text stay separate, while the value
                        // still shows just the text.
                        pg.SQLSelectId = "(rezerwacja_slownik_" + s.Id + ".slw_wartosc||rezerwacja_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(rezerwacja_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "rezerwacja_slownik_" + s.Id + ".slw_id,rezerwacja_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
#endregion

#region Pozycja Dokumentu
                    // Document line options read dop_ columns plus the VAT rate and discount
                    // tables, so the query has to join both.
                    kategoria = "pozycja_dokumentu";
                    // The id and grouping use the raw type code. The database function
                    // f_getstring_typpozycjidokumentu supplies the display text for that code.
                    DodajPoleGrupowania(new PoleGrupowania() //typ
                    {
                        Pole = "typ",
                        PoleNazwa = TranslatorExtension.Translate("{typ}","Typ"),
                        Kategoria = kategoria,
                        SQLSelectId = "dop_typ",
                        SQLSelectValue = "f_getstring_typpozycjidokumentu(dop_typ)",
                        SQLGroupBy = "dop_typ"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa}","Nazwa"),
                        Kategoria = kategoria,
                        SQLSelect = "dop_nazwa"
                    });
                    // Joins name and gross price in brackets. A line named Ulgowy priced 12.50
                    // shows "Ulgowy(12.50)", so the same name at two prices forms two groups.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacena",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_i_cena}","Nazwa i cena"),
                        Kategoria = kategoria,
                        SQLSelect = "(dop_nazwa || '(' || dop_cenabrutto || ')')"
                    });
                    // Extends the name and price label with " - " and the VAT rate name, splitting
                    // groups further by rate.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacenastawka",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_cena_stawka_vat}","Nazwa, cena, stawka VAT"),
                        Kategoria = kategoria,
                        SQLSelect = "(dop_nazwa || '(' || dop_cenabrutto || ')' || ' - '||sta_nazwa )"
                    });
                    // Same as nazwacena, but the price inside the brackets is
                    // dop_cenabruttoprzedrabatem instead of the final gross price.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacenaprzedrabatem",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_i_cena_przed_rabatem}","Nazwa i cena przed rabatem"),
                        Kategoria = kategoria,
                        SQLSelect = "(dop_nazwa || '(' || dop_cenabruttoprzedrabatem || ')')"
                    });
                    // The id pads the rate value to three digits and appends the rate id. A rate
                    // of 8 gives "008" plus its id and 23 gives "023" plus its id, so text order
                    // follows the rate size.
                    DodajPoleGrupowania(new PoleGrupowania()
                    { //stawka vat
                        Pole = "stawkavat",
                        PoleNazwa = TranslatorExtension.Translate("{stawka_vat}","Stawka VAT"),
                        Kategoria = kategoria,
                        SQLSelectId = " lpad(sta_wartosc::TEXT,3,'0'::TEXT)||sta_id::TEXT",
                        SQLSelectValue = "sta_nazwa",
                        SQLGroupBy = "sta_nazwa, sta_wartosc, sta_id"
                    });
                    DodajPoleGrupowania(new PoleGrupowania()
                    { //cena
                        Pole = "cena",
                        PoleNazwa = TranslatorExtension.Translate("{cena}","Cena"),
                        Kategoria = kategoria,
                        SQLSelect = "(dop_cenabrutto)"
                    });
                    // Lines without a discount get the fallback label. Its leading space places it
                    // before letter-initial names when values are compared as text.
                    DodajPoleGrupowania(new PoleGrupowania() //rabat
                    {
                        Pole = "rabatnazwa",
                        PoleNazwa = TranslatorExtension.Translate("{rabat_nazwa}","Rabat - nazwa"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(rab_nazwa,' Bez rabatu')"
                    });

#endregion

#region POZYCJA DOKUMENTU (bilet)
                    // These options use price list position columns (cpo_) and share the same Pole
                    // codes as pozycja_cennika. The different category prefix keeps their keys
                    // apart.
                    kategoria = "pozycja_dokumentu_bilet";
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacena",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_i_cena}","Nazwa i cena"),
                        Kategoria = kategoria,
                        SQLSelect = "(cpo_nazwa || '(' || cpo_cenabrutto || ')')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa na bilecie
                    {
                        Pole = "nazwanabilecie",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_na_bilecie}","Nazwa na bilecie"),
                        Kategoria = kategoria,
                        SQLSelect = "(cpo_nazwanabilecie)"
                    });
                    // Uses the distributor price when set and otherwise falls back to the document
                    // line gross price, inside the same name(price) format.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacenadystrybutor",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_i_cena_dystrybutora", "Nazwa i cena dystrybutora"),
                        Kategoria = kategoria,
                        SQLSelect = "(cpo_nazwa || '(' || COALESCE(cpo_cenadystrybutor,dop_cenabrutto) || ')')"
                    });
                    // Built from dop_nazwa rather than cpo_nazwa, then adds the
                    // distributor-or-line price and the VAT rate name.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacenadystrybutorstawka",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_cena_dystrybutor_stawka_vat}","Nazwa, cena dystrybutor, stawka VAT"),
                        Kategoria = kategoria,
                        SQLSelect = "(dop_nazwa || '(' || COALESCE(cpo_cenadystrybutor,dop_cenabrutto) || ')' || ' - '||sta_nazwa )"
                    });

                    // Rows with no ticket category fall into a single fallback group.
                    DodajPoleGrupowania(new PoleGrupowania() //kategoria biletow
                    {

                        Pole = "kategoria_biletow",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria_biletow}","Kategoria biletów"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(bka_nazwa,'nieprzypisane' )"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //grupa biletow
                    {
                        Pole = "grupa_biletow",
                        PoleNazwa = TranslatorExtension.Translate("{grupa_biletow}","Grupa biletów"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(bgr_nazwa,'nieprzypisane' )"
                    });
                    // A missing price turns into 0. If bgr_nazwa is NULL the whole concatenation
                    // is NULL, so the row falls back to the unassigned label instead of showing a
                    // price.
                    DodajPoleGrupowania(new PoleGrupowania() //grupa biletow z cena
                    {

                        Pole = "grupa_biletow_z_cena",
                        PoleNazwa = TranslatorExtension.Translate("{grupa_biletow}", "Grupa biletów"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(bgr_nazwa||' '||COALESCE(cpb_wartosc,0),'nieprzypisane' )"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //idzewnetrzne
                    {
                        Pole = "idzewnetrzne",
                        PoleNazwa = TranslatorExtension.Translate("{id_zewnetrzne}","Id zewnętrzne"),
                        Kategoria = kategoria,
                        SQLSelect = "cpo_idzewnetrzne"
                    });

                    // Same helper and enum as pozycja_cennika, but under this category. The
                    // generated keys differ from the price list ones only by the category prefix.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "cpo_poladodatkowe", KARTOTEKA_ENUM.POZYCJECENNIKA)); //pola dodatkowe 
                    // Dictionary options here read the pozycjacennika_slownik_ aliases, so this
                    // category needs the same joins as the price list category.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.POZYCJECENNIKA); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        pg.SQLSelectId = "(pozycjacennika_slownik_" + s.Id + ".slw_wartosc||pozycjacennika_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(pozycjacennika_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "pozycjacennika_slownik_" + s.Id + ".slw_id,pozycjacennika_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
#endregion

#region Pozycja Cennika
                    // Price list position options largely repeat those of the ticket document line
                    // category. They add the price list name, and their keys are prefixed
                    // "pozycja_cennika_".
                    kategoria = "pozycja_cennika";
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwacena",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_i_cena}","Nazwa i cena"),
                        Kategoria = kategoria,
                        SQLSelect = "(cpo_nazwa || '(' || cpo_cenabrutto || ')')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa na bilecie
                    {
                        Pole = "nazwanabilecie",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_na_bilecie}","Nazwa na bilecie"),
                        Kategoria = kategoria,
                        SQLSelect = "(cpo_nazwanabilecie)"
                    });
                    // Groups by the name of the price list that holds the position.
                    DodajPoleGrupowania(new PoleGrupowania() //pozycja z cennika
                    {
                        Pole = "cennik",
                        PoleNazwa = TranslatorExtension.Translate("{cennik_nazwa}","Cennik - nazwa"),
                        Kategoria = kategoria,
                        SQLSelect = "cen_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kategoria biletow
                    {

                        Pole = "kategoria_biletow",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria_biletow}","Kategoria biletów"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(bka_nazwa,'nieprzypisane' )"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //grupa biletow
                    {
                        Pole = "grupa_biletow",
                        PoleNazwa = TranslatorExtension.Translate("{grupa_biletow}","Grupa biletów"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(bgr_nazwa,'nieprzypisane' )"
                    });
                    // Generated additional fields for price list positions. Keys already present
                    // are skipped.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "cpo_poladodatkowe", KARTOTEKA_ENUM.POZYCJECENNIKA));//pola dodatkowe 
                    // The filter and alias names are the same as in the ticket line loop. The Pole
                    // codes repeat, but the category prefix keeps the keys distinct.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.POZYCJECENNIKA); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        pg.SQLSelectId = "(pozycjacennika_slownik_" + s.Id + ".slw_wartosc||pozycjacennika_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(pozycjacennika_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "pozycjacennika_slownik_" + s.Id + ".slw_id,pozycjacennika_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
#endregion

#region TERMIN
                    // Term options cover the event, its group, location, organizer, topic and
                    // language, plus the term's own additional fields and dictionaries. Each reads
                    // its own join alias.
                    kategoria = "termin";
                    // The id is the start time as 'YYYY-MM-DD HH24:MI' text followed by ter_id. It
                    // sorts chronologically and keeps two terms starting in the same minute apart.
                    // The value is the raw ter_od timestamp.
                    DodajPoleGrupowania(new PoleGrupowania() //termin
                    {
                        Pole = "termin",
                        PoleNazwa = TranslatorExtension.Translate("{termin}","Termin"),
                        Kategoria = kategoria,
                        SQLSelectId = "(to_char(ter_od,'YYYY-MM-dd HH24:MI')::VARCHAR||ter_id)",
                        SQLSelectValue = "ter_od",
                        SQLGroupBy = "ter_id,ter_od"
                    });

                    // Date groupings over ter_od use the prefix "termin", giving keys like
                    // "termin_termin_rok". These cannot clash with the single "termin_termin"
                    // option above.
                    createDataFieldsSQL(kategoria, "termin", TranslatorExtension.Translate("{rozpoczecie}","rozpoczęcie"), "ter_od");
                    createTimeFieldsSQL(kategoria, "termin", TranslatorExtension.Translate("{rozpoczecie}","rozpoczęcie"), "ter_od");

                    // Adds the event name to the time-ordered id and to the displayed text. The
                    // value shows start time and event name separated by a space.
                    DodajPoleGrupowania(new PoleGrupowania() //termin + wydarzenie
                    {
                        Pole = "termin_i_wydarzenie",
                        PoleNazwa = TranslatorExtension.Translate("{termin_i_wydarzenie}","Termin i wydarzenie"),
                        Kategoria = kategoria,
                        SQLSelectId = "(to_char(ter_od,'YYYY-MM-dd HH24:MI')::VARCHAR||wyd_nazwa||ter_id)",
                        SQLSelectValue = "(to_char(ter_od,'YYYY-MM-dd HH24:MI')::VARCHAR||' '||wyd_nazwa)",
                        SQLGroupBy = "ter_id,ter_od,wyd_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //id
                    {
                        Pole = "id",
                        PoleNazwa = TranslatorExtension.Translate("{id}","Id"),
                        Kategoria = kategoria,
                        SQLSelect = "ter_id"
                    });
                    // Only ter_status 0 is shown as disabled. Any other value, and also NULL
                    // because NULL = 0 is not true, falls to the ELSE branch and is shown as
                    // enabled.
                    DodajPoleGrupowania(new PoleGrupowania() //aktywny
                    {
                        Pole = "aktywny",
                        PoleNazwa = TranslatorExtension.Translate("{aktywny}","Aktywny"),
                        Kategoria = kategoria,
                        SQLSelectId = "ter_status",
                        SQLSelectValue = "CASE WHEN ter_status = 0 THEN 'Wyłączony' ELSE 'Włączony' END",
                        SQLGroupBy = "ter_status"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //status
                    {
                        Pole = "status",
                        PoleNazwa = TranslatorExtension.Translate("{status}","Status"),
                        Kategoria = kategoria,
                        SQLSelectId = "ste_id",
                        SQLSelectValue = "ste_nazwa",
                        SQLGroupBy = "ste_id,ste_nazwa"
                    });
                    // The id appends wyd_id to the name, so two events with the same name stay
                    // separate while sharing a label.
                    DodajPoleGrupowania(new PoleGrupowania() //wydarzenie
                    {
                        Pole = "wydarzenie",
                        PoleNazwa = TranslatorExtension.Translate("{wydazenie}","Wydarzenie"),
                        Kategoria = kategoria,
                        SQLSelectId = "(wyd_nazwa||wyd_id)",
                        SQLSelectValue = "wyd_nazwa",
                        SQLGroupBy = "wyd_id, wyd_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //wydarzenie opis
                    {
                        Pole = "wydarzenie_opis",
                        PoleNazwa = TranslatorExtension.Translate("{wydarzenie_opis}","Wydarzenie - Opis"),
                        Kategoria = kategoria,
                        SQLSelectId = "(wyd_opis)",
                        SQLSelectValue = "wyd_opis",
                        SQLGroupBy = "wyd_opis"
                    });
                    // This overload receives a sub-prefix and a translated label in addition to
                    // the column and enum. It is used wherever the additional fields belong to a
                    // related record rather than the category itself.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "wydarzenie", TranslatorExtension.Translate("{wydarzenie}","Wydarzenie"), "wyd_poladodatkowe", KARTOTEKA_ENUM.WYDARZENIA));
                    // Event dictionary options use only SQLSelect, so the entry text serves as id,
                    // value and group. The label is the translated event word followed by the
                    // dictionary name.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.WYDARZENIA); }))
                    {
                        DodajPoleGrupowania(new PoleGrupowania() { Pole = "wydarzenie_slownik_" + s.Id, PoleNazwa = TranslatorExtension.Translate("{wydarzenie}", "Wydarzenie") + " " + s.Nazwa, Kategoria = kategoria, SQLSelect = "wydarzenie_slownik_" + s.Id + ".slw_wartosc" });
                    }

                    // Terms with no event group fall into one group labelled by the fallback text.
                    DodajPoleGrupowania(new PoleGrupowania() //grupa_wydarzen
                    {
                        Pole = "grupa_wydarzen",
                        PoleNazwa = TranslatorExtension.Translate("{grupa_wydarzen}","Grupa wydarzeń"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(wyg_nazwa,'Brak' )"
                    });
                    // Same single-expression pattern for dictionaries attached to event groups,
                    // read through grupa_wydarzen_slownik_ aliases.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.GRUPY_WYDARZEN); }))
                    {
                        DodajPoleGrupowania(new PoleGrupowania() { Pole = "grupa_wydarzen_slownik_" + s.Id, PoleNazwa = TranslatorExtension.Translate("{grupa_wydarzen}", "Grupa wydarzeń") + " " + s.Nazwa, Kategoria = kategoria, SQLSelect = "grupa_wydarzen_slownik_" + s.Id + ".slw_wartosc" });
                    }
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "grupa_wydarzen", TranslatorExtension.Translate("{grupa_wydarzen}","Grupa wydarzeń"), "wyg_poladodatkowe", KARTOTEKA_ENUM.GRUPY_WYDARZEN)); //pola dodatkowe GRUPY 

                    // The organizers appear pre-aggregated as a list of names and a list of ids.
                    // Grouping uses both, so two organizer sets with the same joined names but
                    // different ids stay separate.
                    DodajPoleGrupowania(new PoleGrupowania() // organizator
                    {
                        Pole = "organizator",
                        PoleNazwa = TranslatorExtension.Translate("{organizator}","Organizator"),
                        Kategoria = kategoria,
                        SQLSelectId = "COALESCE(organizatorzy.nazwy_organizatorow,'Niepowiązane')",
                        SQLSelectValue = "COALESCE(organizatorzy.nazwy_organizatorow,'Niepowiązane' )",
                        SQLGroupBy = "organizatorzy.ids_organizatorow,COALESCE(organizatorzy.nazwy_organizatorow,'Niepowiązane' )"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //obiekt
                    {
                        Pole = "obiekt",
                        PoleNazwa = TranslatorExtension.Translate("{obiekt}","Obiekt"),
                        Kategoria = kategoria,
                        SQLSelect = "obi_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //lokalizacja
                    {
                        Pole = "lokalizacja",
                        PoleNazwa = TranslatorExtension.Translate("{lokalizacja}","Lokalizacja"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(lok_nazwa,'Brak' )"
                    });
                    // Location dictionaries follow the same single-expression pattern as the event
                    // ones.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.LOKALIZACJE); }))
                    {
                        DodajPoleGrupowania(new PoleGrupowania() { Pole = "lokalizacja_slownik_" + s.Id, PoleNazwa = TranslatorExtension.Translate("{lokalizacja}", "Lokalizacja") + " " + s.Nazwa, Kategoria = kategoria, SQLSelect = "lokalizacja_slownik_" + s.Id + ".slw_wartosc" });
                    }
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "lokalizacja", TranslatorExtension.Translate("{lokalizacja}","Lokalizacja"), "lok_poladodatkowe", KARTOTEKA_ENUM.LOKALIZACJE)); //pola dodatkowe

                    DodajPoleGrupowania(new PoleGrupowania() //temat_wydarzenia
                    {
                        Pole = "temat_wydarzenia",
                        PoleNazwa = TranslatorExtension.Translate("{temat_wydarzenia}","Temat wydarzenia"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(twd_nazwa,'Brak' )"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //temat_wydarzenia_kategoria
                    {
                        Pole = "temat_wydarzenia_kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{temat_wydarzenia_kategoria}","Temat wydarzenia - kategoria"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(ktw_nazwa,'Brak' )"
                    });
                    // Reads the language through the termin_jezyk alias, which is distinct from
                    // the reservation language alias.
                    DodajPoleGrupowania(new PoleGrupowania() //termin jezyk
                    {
                        Pole = "jezyk",
                        PoleNazwa = TranslatorExtension.Translate("{jezyk}","Język"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(termin_jezyk.jez_nazwa,'Brak' )"
                    });

                    // The term's own additional fields use the "termin" sub-prefix and the
                    // ter_poladodatkowe column.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "termin", TranslatorExtension.Translate("{termin}","Termin"), "ter_poladodatkowe", KARTOTEKA_ENUM.TERMINY)); //pola dodatkowe
                    // Term dictionary options use the value-plus-id scheme and read
                    // termin_slownik_ aliases.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.TERMINY); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        pg.SQLSelectId = "(termin_slownik_" + s.Id + ".slw_wartosc||termin_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(termin_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "termin_slownik_" + s.Id + ".slw_id,termin_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
#endregion

#region TERMIN - personel
                    // A term row with no staff member gets id "0" and an empty name, so all
                    // unstaffed rows form one group. Grouping uses the id and both name parts.
                    kategoria = "termin_personel";
                    DodajPoleGrupowania(new PoleGrupowania() //personel jako imie i nazwisko
                    {
                        Pole = "imienazwisko",
                        PoleNazwa = TranslatorExtension.Translate("{imie_i_nazwisko}","Imię i nazwisko"),
                        Kategoria = kategoria,
                        SQLSelectId = "COALESCE(personel.pra_id,0)::VARCHAR",
                        SQLSelectValue = "COALESCE(personel.pra_imie||' '||personel.pra_nazwisko,'')",
                        SQLGroupBy = "COALESCE(personel.pra_id,0),personel.pra_imie,personel.pra_nazwisko"
                    });
#endregion

#region Dokument termin
                    // These options compare the sale date with the term start date, so the query
                    // must include both documents and terms.
                    kategoria = "dokument_termin";
                    // For each sale day, a sale made on the term's own day is labelled sprzedaż
                    // and any other sale przedsprzedaz. Leading spaces before sprzedaż place it
                    // ahead of przedsprzedaz when compared as text within the same day.
                    DodajPoleGrupowania(new PoleGrupowania() //przedsprzedaż
                    {
                        Pole = "przedsprzedaz_wgdnia",
                        PoleNazwa = TranslatorExtension.Translate("{przedsprzedaz_wg_dnia}","Przedsprzedaż wg dnia"),
                        Kategoria = kategoria,
                        SQLSelectId = "(date(dok_datasprzedazy) ||' -  '|| CASE WHEN date(ter_od) = date(dok_datasprzedazy) THEN '     sprzedaż' ELSE 'przedsprzedaz' END ) ",
                        SQLSelectValue = "(date(dok_datasprzedazy) ||' -  '|| CASE WHEN date(ter_od) = date(dok_datasprzedazy) THEN '     sprzedaż' ELSE 'przedsprzedaz' END )",
                        SQLGroupBy = "date(dok_datasprzedazy), (date(dok_datasprzedazy) ||' -  '|| CASE WHEN date(ter_od) = date(dok_datasprzedazy) THEN '     sprzedaż' ELSE 'przedsprzedaz' END)"
                    });
                    // Monthly variant: months are compared as MM.YYYY text, so a sale in the
                    // term's month counts as sprzedaż. The 'MM.YYYY' id puts month before year, so
                    // text order does not follow calendar order across years.
                    DodajPoleGrupowania(new PoleGrupowania() //przedsprzedaż
                    {
                        Pole = "przedsprzedaz_wgmiesiaca",
                        PoleNazwa = TranslatorExtension.Translate("{przedsprzedaz_wg_miesiaca}","Przedsprzedaż wg miesiąca"),
                        Kategoria = kategoria,
                        SQLSelectId = "(to_char(dok_datasprzedazy,'MM.YYYY') ||' -  '|| CASE WHEN to_char(date(ter_od),'MM.YYYY') = to_char(dok_datasprzedazy,'MM.YYYY') THEN '          sprzedaż' ELSE 'przedsprzedaz' END )",
                        SQLSelectValue = "(to_char(dok_datasprzedazy,'MM.YYYY') ||' -  '|| CASE WHEN to_char(date(ter_od),'MM.YYYY') = to_char(dok_datasprzedazy,'MM.YYYY') THEN '          sprzedaż' ELSE 'przedsprzedaz' END )",
                        SQLGroupBy = "to_char(dok_datasprzedazy,'MM.YYYY'), (to_char(dok_datasprzedazy,'MM.YYYY') ||' -  '|| CASE WHEN to_char(date(ter_od),'MM.YYYY') = to_char(dok_datasprzedazy,'MM.YYYY') THEN '          sprzedaż' ELSE 'przedsprzedaz' END )"
                    });
#endregion

#region BILET
                    // Ticket options read seat, sector and place-group columns, where missing data
                    // falls back to a Brak label.
                    kategoria = "bilet";
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelect = "bil_id"
                    });
                    // The displayed code comes from the database function f_kodkreskowy, called
                    // with the ticket id and identifier.
                    DodajPoleGrupowania(new PoleGrupowania() //kod
                    {
                        Pole = "kod",
                        PoleNazwa = TranslatorExtension.Translate("{kod}","Kod"),
                        Kategoria = kategoria,
                        SQLSelect = "f_kodkreskowy(1,bil_id,bil_identyfikator)"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //sektor
                    {
                        Pole = "sektor",
                        PoleNazwa = TranslatorExtension.Translate("{sektor}","Sektor"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(sek_nazwa,' Brak')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //grupamiejsc
                    {
                        Pole = "grupamiejsc",
                        PoleNazwa = TranslatorExtension.Translate("{grupa_miejsc}","Grupa miejsc"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(gmi_nazwa,' Brak')"
                    });

                    // With no seat row the label is Brak. A seat with an empty or NULL row label
                    // shows its row number as text, and otherwise the row label.
                    DodajPoleGrupowania(new PoleGrupowania() //rzad
                    {
                        Pole = "rzad",
                        PoleNazwa = TranslatorExtension.Translate("{rzad}","Rząd"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN mie_id IS NULL THEN 'Brak' WHEN COALESCE(mie_rzadetykieta,'') = '' THEN mie_rzad::VARCHAR ELSE mie_rzadetykieta END "
                    });

                    // Same fallback chain as rzad, applied to the seat label and seat number.
                    DodajPoleGrupowania(new PoleGrupowania() //miejsce
                    {
                        Pole = "miejsce",
                        PoleNazwa = TranslatorExtension.Translate("{miejsce}","Miejsce"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN mie_id IS NULL THEN 'Brak' WHEN COALESCE(mie_etykieta,'') = '' THEN mie_miejsce::VARCHAR ELSE mie_etykieta END "
                    });
                    // Maps status codes 0 to 9 to labels. Any other code, including NULL, shows
                    // '-'.
                    DodajPoleGrupowania(new PoleGrupowania() // status
                    {
                        Pole = "status",
                        PoleNazwa = TranslatorExtension.Translate("{status}","Status"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN bil_status = 0 THEN 'Zarezerwowany'"
+ "WHEN bil_status = 1 THEN 'Sprzedany'"
+ "WHEN bil_status = 2 THEN 'Sprawdzony'"
+ "WHEN bil_status = 3 THEN 'Zwrócony do kasy'"
+ "WHEN bil_status = 4 THEN 'Zwrócony do rez.'"
+ "WHEN bil_status = 5 THEN 'Niewykupiony'"
+ "WHEN bil_status = 6 THEN 'Zamówiony'"
+ "WHEN bil_status = 7 THEN 'Zablokowany'"
+ "WHEN bil_status = 8 THEN 'Anulowany'"
+ "WHEN bil_status = 9 THEN 'Rozliczony' ELSE '-'"
+ "END "
                    });
                    #endregion

#region BILET KARTA RABATOWA
                    // Discount card options read the biletkartarabatowa aliases. A ticket without
                    // a card falls into the Brak group.
                    kategoria = "bilet_kartarabatowa";
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(biletkartarabatowa.kkl_numersearch,' Brak')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kategoria
                    {
                        Pole = "kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria}","Kategoria"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(biletkartarabatowakategoria.kkk_nazwa,' Brak')"
                    });
#endregion

#region BILET KARTA PORTMONETKA
                    // Same two options as the discount card, read through the wallet card aliases.
                    kategoria = "bilet_kartaportmonetka";
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(biletkartaportmonetka.kkl_numersearch,' Brak')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kategoria
                    {
                        Pole = "kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria}","Kategoria"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(biletkartaportmonetkakategoria.kkk_nazwa,' Brak')"
                    });
#endregion

#region ABONAMENT
                    // Season pass options read the definition name and pass id. The definition
                    // gets a Brak fallback.
                    kategoria = "abonament";
                    DodajPoleGrupowania(new PoleGrupowania() //definicja
                    {
                        Pole = "definicja",
                        PoleNazwa = TranslatorExtension.Translate("{definicja}","Definicja"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(kdf_nazwa,' Brak')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania()
                    { //numer
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelect = "kar_id"
                    });
#endregion

#region BILET UCZESTNIK
                    // A participant with no data row shows Brak. Otherwise surname and first name
                    // are joined, with each missing part turned into an empty string.
                    kategoria = "bilet_uczestnik";
                    DodajPoleGrupowania(new PoleGrupowania() //nazwisko imie
                    {
                        Pole = "nazwisko_imie",
                        PoleNazwa = TranslatorExtension.Translate("{nazwisko_imie}","Nazwisko Imię"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN bilet_uczestnik_dane.kod_id IS NULL THEN 'Brak' ELSE COALESCE(bilet_uczestnik_dane.kod_nazwisko,'')||' '||COALESCE(bilet_uczestnik_dane.kod_imie,'') END"
                    });
                    // Prefers the mobile number, then the landline, and shows Brak when both are
                    // blank or NULL.
                    DodajPoleGrupowania(new PoleGrupowania() //telefon
                    {
                        Pole = "telefon",
                        PoleNazwa = TranslatorExtension.Translate("{telefon}","Telefon"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN COALESCE(bilet_uczestnik.kon_telefonkomorkowy,'') <>'' THEN bilet_uczestnik.kon_telefonkomorkowy WHEN COALESCE(bilet_uczestnik.kon_telefon,'') <>'' THEN bilet_uczestnik.kon_telefon ELSE 'Brak' END"
                    }); 
                    #endregion

#region BILET KONTROLA
                    // Same options as the kontrola category below, keyed separately so each
                    // category keeps its own entries.
                    kategoria = "bilet_kontrola";
                    DodajPoleGrupowania(new PoleGrupowania() //strefa
                    {
                        Pole = "strefa_nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{strefa}","Strefa"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(str_nazwa,' Brak')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //punkt kontroli
                    {
                        Pole = "punktkontroli_nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{punkt_kontroli}","Punkt kontroli"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(pko_nazwa,' Brak')"
                    });
                    // Date and time groupings over bik_datautworzenia under the "przejscie"
                    // prefix.
                    createDataFieldsSQL(kategoria, "przejscie", TranslatorExtension.Translate("{przejscie}","przejście"), "bik_datautworzenia");
                    createTimeFieldsSQL(kategoria, "przejscie", TranslatorExtension.Translate("{przejscie}","przejście"), "bik_datautworzenia");
#endregion

#region KONTROLA
                    // Duplicates the bilet_kontrola definitions under the "kontrola_" key prefix,
                    // reading the same columns.
                    kategoria = "kontrola";
                    DodajPoleGrupowania(new PoleGrupowania() //strefa
                    {
                        Pole = "strefa_nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{strefa}","Strefa"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(str_nazwa,' Brak')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //punkt kontroli
                    {
                        Pole = "punktkontroli_nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{punkt_kontroli}","Punkt kontroli"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(pko_nazwa,' Brak')"
                    });
                    createDataFieldsSQL(kategoria, "przejscie", TranslatorExtension.Translate("{przejscie}","przejście"), "bik_datautworzenia");
                    createTimeFieldsSQL(kategoria, "przejscie", TranslatorExtension.Translate("{przejscie}","przejście"), "bik_datautworzenia");
#endregion

#region PRZEPUSTKA
                    // Pass options mix the pass's own columns with an optional linked contractor
                    // or employee.
                    kategoria = "przepustka";
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelect = "prz_id"
                    });
                    // The full number is produced by f_kodkreskowy, called with the literal '07'
                    // together with the pass id and identifier.
                    DodajPoleGrupowania(new PoleGrupowania() //numer pelny
                    {
                        Pole = "numerpelny",
                        PoleNazwa = TranslatorExtension.Translate("{numer_pelny}","Numer pełny"),
                        Kategoria = kategoria,
                        SQLSelect = "f_kodkreskowy('07',prz_id,prz_identyfikator)"
                    });
                    // Passes without a category share one fallback group. The leading space places
                    // it first when compared as text.
                    DodajPoleGrupowania(new PoleGrupowania() // kategoria
                    {
                        Pole = "kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria}","Kategoria"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(prk_nazwa,' Nieprzypisana kategoria')"
                    });
                    // Takes the name from the linked contractor when present, otherwise from the
                    // linked employee, otherwise from the names stored on the pass. Missing parts
                    // become empty strings.
                    DodajPoleGrupowania(new PoleGrupowania() //imieinazwisko
                    {
                        Pole = "imienazwisko",
                        PoleNazwa = TranslatorExtension.Translate("{imie_i_nazwisko}","Imię i nazwisko"),
                        Kategoria = kategoria,
                        SQLSelect = " CASE WHEN kontrahent.kon_id IS NOT NULL THEN COALESCE(kod_nazwisko,'')||' '||COALESCE(kod_imie,'') WHEN pracownik.pra_id IS NOT NULL THEN COALESCE(pra_nazwisko,'')||' '||COALESCE(pra_imie,'') ELSE COALESCE(prz_nazwisko,'')||' '||COALESCE(prz_imie,'') END"
                    });
                    // Uses the contractor's name when a contractor is linked, otherwise the
                    // company name stored on the pass.
                    DodajPoleGrupowania(new PoleGrupowania() //firma
                    {
                        Pole = "firma",
                        PoleNazwa = TranslatorExtension.Translate("{firma}","Firma"),
                        Kategoria = kategoria,
                        SQLSelect = " CASE WHEN kontrahent.kon_id IS NOT NULL THEN COALESCE(kontrahentdane.kod_nazwa,'')  ELSE COALESCE(prz_firma,'') END"
                    });
#endregion

#region TOWAR
                    // Goods options group by name, category, group, unit, external id and barcode,
                    // plus dictionaries attached to goods.
                    kategoria = "towar";
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa}","Nazwa"),
                        Kategoria = kategoria,
                        SQLSelect = "tow_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kategoria
                    {
                        Pole = "kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{kategoria}","Kategoria"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(tok_nazwa,' Nieprzypisana kategoria')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //grupa
                    {
                        Pole = "grupa",
                        PoleNazwa = TranslatorExtension.Translate("{grupa}","Grupa"),
                        Kategoria = kategoria,
                        SQLSelect = "COALESCE(gto_nazwa,' Nieprzypisana grupa')"
                    });
                    // Reads the unit name through the towarjm alias. There is no fallback, so
                    // goods without a unit give NULL.
                    DodajPoleGrupowania(new PoleGrupowania() // jm
                    {
                        Pole = "jm",
                        PoleNazwa = TranslatorExtension.Translate("{jm}","JM"),
                        Kategoria = kategoria,
                        SQLSelect = "towarjm.jmi_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //id zewnetrzne
                    {
                        Pole = "id_zewnetrzne",
                        PoleNazwa = TranslatorExtension.Translate("{id_zewnetrzne}","Id zewnętrzne"),
                        Kategoria = kategoria,
                        SQLSelect = "tow_idzewnetrzne"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //kod kreskowy
                    {
                        Pole = "kod_kreskowy",
                        PoleNazwa = TranslatorExtension.Translate("{kod_kreskowy}","Kod kreskowy"),
                        Kategoria = kategoria,
                        SQLSelect = "tow_kodkreskowy"
                    });
                    // A missing external id becomes an empty string, so an item named Kawa without
                    // one shows "Kawa (  )" rather than turning the whole label NULL.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "nazwa_id_zewnetrzne",
                        PoleNazwa = TranslatorExtension.Translate("{nazwa_plus_id_zewnetrzne}","Nazwa + id zewnętrzne"),
                        Kategoria = kategoria,
                        SQLSelect = "(tow_nazwa||' ( ' ||COALESCE(tow_idzewnetrzne,'')|| ' )')"
                    });
                    // Reverse order of the previous option: external id first, then the name in
                    // brackets.
                    DodajPoleGrupowania(new PoleGrupowania() //nazwa
                    {
                        Pole = "id_zewnetrzne_nazwa",
                        PoleNazwa = TranslatorExtension.Translate("{id_zewnetrzne_plus_nazwa}","Id zewnętrzne + nazwa"),
                        Kategoria = kategoria,
                        SQLSelect = "(COALESCE(tow_idzewnetrzne,'')||' ( ' ||tow_nazwa|| ' )')"
                    });

                    // Goods dictionaries use the value-plus-id scheme, read through towar_slownik_
                    // aliases.
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.TOWARY); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        pg.SQLSelectId = "(towar_slownik_" + s.Id + ".slw_wartosc||towar_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(towar_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "towar_slownik_" + s.Id + ".slw_id,towar_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
#endregion

#region KARNET
                    // Season ticket options read kar_ columns and the participant data alias. They
                    // also get contractor and validity-date families.
                    kategoria = "karnet";
                    DodajPoleGrupowania(new PoleGrupowania() //definicja
                    {
                        Pole = "definicja",
                        PoleNazwa = TranslatorExtension.Translate("{definicja}","Definicja"),
                        Kategoria = kategoria,
                        SQLSelect = "kdf_nazwa"
                    });
                    // Pads the id to nine digits for text ordering, so 305 becomes "000000305".
                    // The value shows the bare id.
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelectId = "lpad(kar_id::TEXT,9,'0')",
                        SQLSelectValue = "kar_id",
                        SQLGroupBy = "kar_id"
                    });
                    // A NULL surname or first name makes the whole label NULL, because ||
                    // propagates NULL.
                    DodajPoleGrupowania(new PoleGrupowania() //imie i nazwisko
                    {
                        Pole = "imienazwisko",
                        PoleNazwa = TranslatorExtension.Translate("{imie_i_nazwisko}","Imię i nazwisko"),
                        Kategoria = kategoria,
                        SQLSelect = "(kar_nazwisko||' '||kar_imie)"
                    });
                    // Same null-propagating concatenation as imienazwisko, read through the
                    // karnet_uczestnik_dane alias.
                    DodajPoleGrupowania(new PoleGrupowania() //imie i nazwisko uczestnika
                    {
                        Pole = "uczestnikimienazwisko",
                        PoleNazwa = TranslatorExtension.Translate("{imie_i_nazwisko_uczestnika}","Imię i nazwisko uczestnika"),
                        Kategoria = kategoria,
                        SQLSelect = "(karnet_uczestnik_dane.kod_nazwisko||' '||karnet_uczestnik_dane.kod_imie)"
                    });
                    // Maps codes 0 to 5 to labels. Any other code or NULL shows '-'.
                    DodajPoleGrupowania(new PoleGrupowania() //status
                    {
                        Pole = "status",
                        PoleNazwa = TranslatorExtension.Translate("{status}","Status"),
                        Kategoria = kategoria,
                        SQLSelect = "CASE WHEN kar_status = 0 THEN 'Zarezerwowany'"
+ "WHEN kar_status = 1 THEN 'Sprzedany'"
+ "WHEN kar_status = 2 THEN 'Zwrócony'"
+ "WHEN kar_status = 3 THEN 'Zablokowany'"
+ "WHEN kar_status = 4 THEN 'Zamówiony'"
+ "WHEN kar_status = 5 THEN 'Anulowany' ELSE '-'"
+ "END "
                    });
                    // These labels are passed as plain text, not through
                    // TranslatorExtension.Translate, so they stay as written in every language.
                    createKontrahentFieldsSQL(kategoria, "klient", "Klient rezerwujący", "karnet_klient");
                    createKontrahentFieldsSQL(kategoria, "odbiorca", "Odbiorca", "karnet_odbiorca");
                    // Two date families over the start and end of validity. The distinct prefixes
                    // wazny_od and wazny_do keep their nine keys each apart.
                    createDataFieldsSQL(kategoria, "wazny_od", "Ważny od", "kar_waznyod");
                    createDataFieldsSQL(kategoria, "wazny_do", "Ważny do", "kar_waznydo");

#endregion

#region KARTA KLIENTA
                    // Customer card options read the kkk_ and kkl_ columns.
                    kategoria = "kartaklienta";
                    DodajPoleGrupowania(new PoleGrupowania() //kategoria
                    {
                        Pole = "kategoria",
                        PoleNazwa = TranslatorExtension.Translate("{katergoria}","Kategoria"),
                        Kategoria = kategoria,
                        SQLSelect = "kkk_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //numer
                    {
                        Pole = "numer",
                        PoleNazwa = TranslatorExtension.Translate("{numer}","Numer"),
                        Kategoria = kategoria,
                        SQLSelect = "kkl_numersearch"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //data aktywacji
                    {
                        Pole = "dataaktywacji",
                        PoleNazwa = TranslatorExtension.Translate("{data_aktywacji}","Data aktywacji"),
                        Kategoria = kategoria,
                        SQLSelect = "kkl_dataaktywacji"
                    });
                    // The id is the expiry formatted as sortable text, while the value and
                    // grouping use the raw timestamp. The label is not translated.
                    DodajPoleGrupowania(new PoleGrupowania() //wazna do
                    {
                        Pole = "waznado",
                        PoleNazwa = "Ważna do",
                        Kategoria = kategoria,
                        SQLSelectId = "(to_char(kkl_waznado,'YYYY-MM-dd HH24:MI')::VARCHAR)",
                        SQLSelectValue = "kkl_waznado",
                        SQLGroupBy = "kkl_waznado",
                    });
#endregion

#region VOUCHER
                    // Voucher options use the series definition and its additional fields and
                    // dictionaries, read through seriabonow_slownik_ aliases.
                    kategoria = "bon";
                    DodajPoleGrupowania(new PoleGrupowania() //definicja
                    {
                        Pole = "definicja",
                        PoleNazwa = TranslatorExtension.Translate("{definicja}","Definicja"),
                        Kategoria = kategoria,
                        SQLSelect = "bos_nazwa"
                    });
                    // Additional fields of the voucher series go under the "definicja" sub-prefix,
                    // using the bos_poladodatkowe column.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "definicja", TranslatorExtension.Translate("{definicja}","Definicja"), "bos_poladodatkowe", KARTOTEKA_ENUM.SERIEBONOW)); //pola dodatkowe z definicji
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.SERIEBONOW); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        pg.SQLSelectId = "(seriabonow_slownik_" + s.Id + ".slw_wartosc||seriabonow_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(seriabonow_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "seriabonow_slownik_" + s.Id + ".slw_id,seriabonow_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
#endregion

#region VOUCHER POOL
                    // Repeats the voucher options under the "pakietvoucherow" category. The same
                    // Pole codes end up with different keys.
                    kategoria = "pakietvoucherow";
                    DodajPoleGrupowania(new PoleGrupowania() //definicja
                    {
                        Pole = "definicja",
                        PoleNazwa = TranslatorExtension.Translate("{definicja}","Definicja"),
                        Kategoria = kategoria,
                        SQLSelect = "bos_nazwa"
                    });
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "definicja", TranslatorExtension.Translate("{definicja}","Definicja"), "bos_poladodatkowe", KARTOTEKA_ENUM.SERIEBONOW)); //pola dodatkowe z definicji
                    foreach (Slownik s in Slownik.Slowniki.Where((sl) => { return sl.Kartoteki.Contains((int)KARTOTEKA_ENUM.SERIEBONOW); }))
                    {
                        PoleGrupowania pg = new PoleGrupowania();
                        pg.Pole = "slownik_" + s.Id;
                        pg.PoleNazwa = s.Nazwa;
                        pg.Kategoria = kategoria;
                        pg.SQLSelectId = "(seriabonow_slownik_" + s.Id + ".slw_wartosc||seriabonow_slownik_" + s.Id + ".slw_id)";
                        pg.SQLSelectValue = "(seriabonow_slownik_" + s.Id + ".slw_wartosc)";
                        pg.SQLGroupBy = "seriabonow_slownik_" + s.Id + ".slw_id,seriabonow_slownik_" + s.Id + ".slw_wartosc";
                        DodajPoleGrupowania(pg);
                    }
                    #endregion

                    #region TOWAR-WIEKOWANIE
                    // Stock ageing options: ageing band, warehouse, batch date and batch document.
                    kategoria = "towar_wiekowanie";
                    DodajPoleGrupowania(new PoleGrupowania() //wiekowanie
                    {
                        Pole = "wiekowanie",
                        PoleNazwa = TranslatorExtension.Translate("{wiekowanie}","Wiekowanie"),
                        Kategoria = kategoria,
                        SQLSelect = "tmw_nazwa"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //magazyn
                    {
                        Pole = "magazyn",
                        PoleNazwa = TranslatorExtension.Translate("{magazyn}","Magazyn"),
                        Kategoria = kategoria,
                        SQLSelect = "mag_nazwa"
                    });
                    // Year-first id for chronological text order, day-first text for display.
                    // Grouping lists both renderings of the same date.
                    DodajPoleGrupowania(new PoleGrupowania() //partia - data
                    {
                        Pole = "partia_data",
                        PoleNazwa = TranslatorExtension.Translate("{partia___data}","Partia - data"),
                        Kategoria = kategoria,
                        SQLSelectId = "to_char(top_data,'YYYY.MM.DD')",
                        SQLSelectValue = "to_char(top_data,'DD.MM.YYYY')",
                        SQLGroupBy = "to_char(top_data,'YYYY.MM.DD'),to_char(top_data,'DD.MM.YYYY')"
                    });
                    DodajPoleGrupowania(new PoleGrupowania() //partia - dokument
                    {
                        Pole = "partia_dokument",
                        PoleNazwa = TranslatorExtension.Translate("{partia___dokument}","Partia - dokument"),
                        Kategoria = kategoria,
                        SQLSelect = "dok_numerpelny"
                    });
                    #endregion

                    #region CYKL-RACHUNEK
                    // A single option over a precomputed column name, followed by its generated
                    // additional fields. Neither the option nor the generated label is translated.
                    kategoria = "cykl_rachunek";
                    DodajPoleGrupowania(new PoleGrupowania()
                    {
                        Pole = "pozycja_cennika",
                        PoleNazwa = "Pozycja cennika",
                        Kategoria = kategoria,
                        SQLSelect = "cykl_pozycjacennika_cpo_nazwa"
                    });

                    // Generated additional fields of the price list position in the cycle, read
                    // from cykl_pozycjacennika_cpo_poladodatkowe.
                    DodajPolaGrupowania(PolaDodatkoweHelper.generatePolaGrupowania(kategoria, "pozycja_cennika", "Pozycja cennika", "cykl_pozycjacennika_cpo_poladodatkowe", KARTOTEKA_ENUM.POZYCJECENNIKA)); //pola dodatkowe 
                    #endregion
                }


                // Returns the shared instance. Callers receive the live dictionary, not a copy.
                return _DostepnePola;
            }

        }

        /// <summary>
        /// Adds nine date options for fieldname. Each key is kategoria_name_prefix_period and each
        /// label is "label_prefix - period". fieldname is spliced into the SQL text as given, so it
        /// must be a valid column or expression in the target query.
        /// </summary>
        private static void createDataFieldsSQL(string kategoria, string name_prefix, string label_prefix, string fieldname)
        {
            // Maps each period code to its label. The codes drive the switch below, so a code
            // added here without a matching case would get a PoleGrupowania with all SQL
            // properties null.
            Dictionary<string, string> okresy = new Dictionary<string, string>() {
                {"rok",TranslatorExtension.Translate("{_rok}","rok")},
                {"kwartal",TranslatorExtension.Translate("{_kwartal}","kwartał")},
                {"miesiac_rok",TranslatorExtension.Translate("{_miesiac_i_rok}","miesiąc i rok")},
                {"miesiac",TranslatorExtension.Translate("{_miesiac}","miesiąc")},
                {"data",TranslatorExtension.Translate("{_data}","data")},
                {"data_dzien_tygodnia",TranslatorExtension.Translate("{_data_i_dzien_tygodnia}","data i dzień tygodnia")},
                {"dzien_tygodnia",TranslatorExtension.Translate("{_dzien_tygodnia}","dzień tygodnia")},
                {"tydzien",TranslatorExtension.Translate("{_tydzien}","tydzien")},
                {"dzien_roku",TranslatorExtension.Translate("{_dzien_w_roku}","dzień w roku")}
            };
            foreach (KeyValuePair<string, string> okres in okresy)
            {
                PoleGrupowania pg = new PoleGrupowania();
                pg.Kategoria = kategoria;
                // With kategoria "termin", prefix "termin" and period "rok", this gives Pole
                // "termin_rok" and key "termin_termin_rok".
                pg.Pole = name_prefix + "_" + okres.Key;
                pg.PoleNazwa = label_prefix + " - " + okres.Value;
                switch (okres.Key)
                {
                    // The year alone is numeric and sorts naturally, so one expression serves all
                    // three roles.
                    case "rok":
                        pg.SQLSelect = "extract(year from " + fieldname + ")";
                        break;
                    // The id is 'YYYY.MM' so text order is chronological. The display is
                    // 'MM.YYYY'. Grouping lists both, which yields the same groups as either
                    // alone.
                    case "miesiac_rok":
                        pg.SQLSelectId = "to_char(" + fieldname + ",'YYYY.MM')";
                        pg.SQLSelectValue = "to_char(" + fieldname + ",'MM.YYYY')";
                        pg.SQLGroupBy = "to_char(" + fieldname + ",'YYYY.MM'),to_char(" + fieldname + ",'MM.YYYY')";
                        break;
                    // The id pads the month number, so 3 becomes "03" and "03" sorts before "11".
                    // The database function f_getstring_miesiac supplies the display text.
                    // Grouping by month number merges the same month across different years.
                    case "miesiac":
                        pg.SQLSelectId = "lpad(extract(month from " + fieldname + ")::TEXT,2,'0'::TEXT)";
                        pg.SQLSelectValue = "f_getstring_miesiac(extract(month from " + fieldname + ")::INTEGER)";
                        pg.SQLGroupBy = "extract(month from " + fieldname + ")";
                        break;
                    // The id is the quarter number 1 to 4. The display appends the word kwartał,
                    // so quarter 3 shows "3 kwartał". Years are merged.
                    case "kwartal":
                        pg.SQLSelectId = "extract(QUARTER from " + fieldname + ")";
                        pg.SQLSelectValue = "extract(QUARTER from " + fieldname + ")||' kwartał'";
                        pg.SQLGroupBy = "extract(QUARTER from " + fieldname + ")";
                        break;
                    // Same scheme as miesiac_rok at day precision: a year-first id for ordering
                    // and a day-first display.
                    case "data":
                        pg.SQLSelectId = "to_char(" + fieldname + ",'YYYY.MM.DD')";
                        pg.SQLSelectValue = "to_char(" + fieldname + ",'DD.MM.YYYY')";
                        pg.SQLGroupBy = "to_char(" + fieldname + ",'YYYY.MM.DD'),to_char(" + fieldname + ",'DD.MM.YYYY')";
                        break;
                    // PostgreSQL dow runs from 0 for Sunday to 6 for Saturday. (dow + 7) % 8 turns
                    // Monday 1 into 0, Saturday 6 into 5 and Sunday 0 into 7. Appended to the
                    // date, this gives an id that orders by date, and the display adds the weekday
                    // name from f_getstring_dzientygodnia.
                    case "data_dzien_tygodnia":
                        pg.SQLSelectId = "date(" + fieldname + ")::VARCHAR||((extract(dow from " + fieldname + ")::INTEGER+7)%8 )";
                        pg.SQLSelectValue = "date(" + fieldname + ")||'  '||f_getstring_dzientygodnia(extract(dow from " + fieldname + ")::INTEGER)";
                        pg.SQLGroupBy = "date(" + fieldname + "),extract(dow from " + fieldname + ")";
                        break;
                    // Same remapping without the date, so the ids run 0 to 5 for Monday to
                    // Saturday and 7 for Sunday. Ordering them therefore places Sunday last. All
                    // weeks merge into seven groups.
                    case "dzien_tygodnia":
                        pg.SQLSelectId = "((extract(dow from " + fieldname + ")::INTEGER+7)%8 )";
                        pg.SQLSelectValue = "f_getstring_dzientygodnia(extract(dow from " + fieldname + ")::INTEGER)";
                        pg.SQLGroupBy = "extract(dow from " + fieldname + ")";
                        break;
                    // Uses the ISO week number, padded to two digits so week 5 becomes "05" and
                    // sorts before "12". Weeks from different years merge.
                    case "tydzien":
                        pg.SQLSelectId = "lpad(extract(week from " + fieldname + ")::TEXT,2,'0'::TEXT)";
                        pg.SQLSelectValue = "('tydzień '||extract(week from " + fieldname + "))";
                        pg.SQLGroupBy = "extract(week from " + fieldname + ")";
                        break;
                    // Day of year, padded to three digits so day 45 becomes "045" and text order
                    // matches numeric order. The display shows "dzień 45".
                    case "dzien_roku":
                        pg.SQLSelectId = "lpad(extract(doy from " + fieldname + ")::TEXT,3,'0'::TEXT)";
                        pg.SQLSelectValue = "('dzień '||extract(doy from " + fieldname + ")::VARCHAR)::VARCHAR";
                        pg.SQLGroupBy = "extract(doy from " + fieldname + ")";
                        break;
                }
                // Added through the shared helper, so an existing key with the same Kategoria and
                // Pole is kept and this one is dropped.
                DodajPoleGrupowania(pg);
            }
        }
        /// <summary>
        /// Adds four hour and minute options for fieldname, following the same key and label scheme
        /// as the date helper. The labels here are not translated.
        /// </summary>
        private static void createTimeFieldsSQL(string kategoria, string name_prefix, string label_prefix, string fieldname)
        {
            Dictionary<string, string> okresy = new Dictionary<string, string>() {
                {"godzina_pelna","godzina pełna"},
                {"godzina_minuta","godzina z minutami"},
                {"data_godzina_pelna","data i godzina pełna"},
                {"data_godzina_minuta","data i godzina z minutami"},
            };
            foreach (KeyValuePair<string, string> okres in okresy)
            {
                PoleGrupowania pg = new PoleGrupowania();
                pg.Kategoria = kategoria;
                pg.Pole = name_prefix + "_" + okres.Key;
                pg.PoleNazwa = label_prefix + " - " + okres.Value;
                switch (okres.Key)
                {
                    // The id is the padded hour. The display is a one-hour range whose end wraps
                    // with % 24, so hour 23 shows "23:00-0:00" because (23 + 1) % 24 = 0.
                    case "godzina_pelna":
                        pg.SQLSelectId = "lpad(extract(hour from " + fieldname + ")::TEXT,2,'0'::TEXT)";
                        pg.SQLSelectValue = "(extract(hour from " + fieldname + ")||':00-'||((extract(hour from " + fieldname + ")+1)::INTEGER%24)||':00')";
                        pg.SQLGroupBy = "extract(hour from " + fieldname + ")";
                        break;
                    // Hour and minute, each padded to two digits, so 9:05 becomes "09:05". It is
                    // used for both id and display, and minutes merge across days.
                    case "godzina_minuta":
                        pg.SQLSelectId = "(lpad(extract(hour from " + fieldname + ")::TEXT,2,'0'::TEXT)||':'||lpad(extract(minute from " + fieldname + ")::TEXT,2,'0'::TEXT))";
                        pg.SQLSelectValue = "(lpad(extract(hour from " + fieldname + ")::TEXT,2,'0'::TEXT)||':'||lpad(extract(minute from " + fieldname + ")::TEXT,2,'0'::TEXT))";
                        pg.SQLGroupBy = "extract(hour from " + fieldname + "),extract(minute from " + fieldname + ")";

                        break;
                    // Prefixes the hour id and hour range with the calendar date, so the same hour
                    // on different days forms separate groups.
                    case "data_godzina_pelna":
                        pg.SQLSelectId = "date(" + fieldname + ")||' '||lpad(extract(hour from " + fieldname + ")::TEXT,2,'0'::TEXT)";
                        pg.SQLSelectValue = "date(" + fieldname + ")||' '||(extract(hour from " + fieldname + ")||':00-'||((extract(hour from " + fieldname + ")+1)::INTEGER%24)||':00')";
                        pg.SQLGroupBy = "date(" + fieldname + "),extract(hour from " + fieldname + ")";
                        break;
                    // Date plus padded hour and minute, used for id and display alike. Grouping is
                    // by date, hour and minute.
                    case "data_godzina_minuta":
                        pg.SQLSelectId = "date(" + fieldname + ")||' '||(lpad(extract(hour from " + fieldname + ")::TEXT,2,'0'::TEXT)||':'||lpad(extract(minute from " + fieldname + ")::TEXT,2,'0'::TEXT))";
                        pg.SQLSelectValue = "date(" + fieldname + ")||' '||(lpad(extract(hour from " + fieldname + ")::TEXT,2,'0'::TEXT)||':'||lpad(extract(minute from " + fieldname + ")::TEXT,2,'0'::TEXT))";
                        pg.SQLGroupBy = "date(" + fieldname + "),extract(hour from " + fieldname + "),extract(minute from " + fieldname + ")";
                        break;
                }
                DodajPoleGrupowania(pg);
            }
        }
        /// <summary>
        /// Adds twelve contractor options under kategoria. fieldprefix is the alias of the
        /// contractor table. The expressions also use the aliases fieldprefix_dane,
        /// fieldprefix_kraj and fieldprefix_kategoria, so the query must join all four under
        /// exactly those names.
        /// </summary>
        private static void createKontrahentFieldsSQL(string kategoria, string name_prefix, string label_prefix, string fieldprefix)
        {
            Dictionary<string, string> okresy = new Dictionary<string, string>() {
                {"nazwa",TranslatorExtension.Translate("{_nazwa}","nazwa")},
                {"numer",TranslatorExtension.Translate("{_numer}","numer")},
                {"kodpocztowy",TranslatorExtension.Translate("{_kod_pocztowy}","kod pocztowy")},
                {"nip",TranslatorExtension.Translate("{_nip}","nip")},
                {"email",TranslatorExtension.Translate("{_email}","email")},
                {"wojewodztwo",TranslatorExtension.Translate("{_wojewodztwo}","województwo")},
                {"miejscowosc",TranslatorExtension.Translate("{_miejscowosc}","miejscowość")},
                {"kraj",TranslatorExtension.Translate("{_kraj}","kraj")},
                {"rodzaj",TranslatorExtension.Translate("{_rodzaj}","rodzaj")},
                {"kategoria",TranslatorExtension.Translate("{_kategoria}","kategoria")},
                {"danekontaktowe",TranslatorExtension.Translate("{_dane_kontaktowe}","dane kontaktowe")},
                {"pelnedane",TranslatorExtension.Translate("{_dane_pelne}","dane pełne")},
            };
            foreach (KeyValuePair<string, string> okres in okresy)
            {
                PoleGrupowania pg = new PoleGrupowania();
                pg.Kategoria = kategoria;
                pg.Pole = name_prefix + "_" + okres.Key;
                pg.PoleNazwa = label_prefix + " - " + okres.Value;
                switch (okres.Key)
                {
                    case "nazwa":
                        // When DaneOsobowe.CzyPole("Nazwa") is true at build time, rows whose
                        // kon_ograniczenieprzetwarzania is set show asterisks instead of the name.
                        // The flag is read once while the cache is built, so later changes do not
                        // alter the SQL.
                        pg.SQLSelect = DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(" + fieldprefix + "_dane.kod_nazwa, ' Brak klienta') END" : "COALESCE(" + fieldprefix + "_dane.kod_nazwa,' Brak klienta' )";
                        break;
                    // Pads the contractor id to nine digits for text ordering. The value shows the
                    // bare id, and rows with no contractor get a NULL id.
                    case "numer":
                        pg.SQLSelectId = "lpad(" + fieldprefix + ".kon_id::TEXT,9,'0')";
                        pg.SQLSelectValue = fieldprefix + ".kon_id";
                        pg.SQLGroupBy = fieldprefix + ".kon_id";
                        break;
                    // The address is prefixed with a newline escape and is empty when blank after
                    // trimming. Under the masking flag, restricted rows show asterisks instead of
                    // the address.
                    case "email":
                        pg.SQLSelect = DaneOsobowe.CzyPole("Email") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_email,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_email ELSE '****' END ELSE '' END" :
                                                                      "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_email,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_email ELSE '' END";
                        break;
                    // Same masking pattern as the name, applied to the NIP column, with its own
                    // fallback label when it is NULL.
                    case "nip":
                        pg.SQLSelect = DaneOsobowe.CzyPole("NIP") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(" + fieldprefix + "_dane.kod_nip, ' Brak NIP') END" : "COALESCE(" + fieldprefix + "_dane.kod_nip,' Brak nip' )";
                        break;
                    case "kodpocztowy":
                        // The masking decision is driven by the "Kod" flag.
                        pg.SQLSelect = DaneOsobowe.CzyPole("Kod") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(" + fieldprefix + "_dane.kod_kod, ' Brak kodu') END" : "COALESCE(" + fieldprefix + "_dane.kod_kod,' Brak kodu' )";
                        break;
                    // Derives the voivodeship from the postcode through
                    // f_admin_kod_na_wojewodztwo. It is masked by the same "Kod" flag as the
                    // postcode itself.
                    case "wojewodztwo":
                        pg.SQLSelect = DaneOsobowe.CzyPole("Kod") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(f_admin_kod_na_wojewodztwo(" + fieldprefix + "_dane.kod_kod),' Brak kodu' ) END" : "COALESCE(f_admin_kod_na_wojewodztwo(" + fieldprefix + "_dane.kod_kod),' Brak kodu' )";
                        break;
                    case "miejscowosc":
                        pg.SQLSelect = DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(" + fieldprefix + "_dane.kod_miejscowosc, ' Brak miejscowości') END" :
                                                                            "COALESCE(" + fieldprefix + "_dane.kod_miejscowosc,' Brak miejscowości' )";
                        break;
                    // The country name is masked under the "Miejscowosc" flag, the same one used
                    // for the town.
                    case "kraj":
                        pg.SQLSelect = DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(" + fieldprefix + "_kraj.kra_nazwa, ' Brak kraju') END" :
                                                                            "COALESCE(" + fieldprefix + "_kraj.kra_nazwa,' Brak kraju' )";
                        break;
                    // NULL and -1 show Brak, and codes 0, 1 and 2 have labels. The CASE has no
                    // ELSE, so any other code yields NULL.
                    case "rodzaj":
                        pg.SQLSelect = "CASE WHEN  COALESCE(" + fieldprefix + ".kon_rodzaj,-1) = -1 THEN 'Brak' WHEN " + fieldprefix + ".kon_rodzaj = 0 THEN 'Nieokreślony' WHEN " + fieldprefix + ".kon_rodzaj = 1 THEN 'Os. fizyczna' WHEN " + fieldprefix + ".kon_rodzaj = 2 THEN 'Podmiot' END";
                        break;
                    // The id and grouping keep a NULL category as NULL, while the display replaces
                    // it with the fallback label.
                    case "kategoria":
                        pg.SQLSelectId = "" + fieldprefix + "_kategoria.kok_nazwa";
                        pg.SQLSelectValue = "COALESCE(" + fieldprefix + "_kategoria.kok_nazwa,' Brak kategorii' )";
                        pg.SQLGroupBy = "" + fieldprefix + "_kategoria.kok_nazwa";
                        break;
                    // The display joins the name with email, mobile and landline, each on its own
                    // line and present only when non-blank after trimming. Each part is masked
                    // separately according to its own DaneOsobowe flag. A NULL name shows the
                    // fallback label instead of any contact data.
                    case "danekontaktowe":
                        pg.SQLSelectId = "" + fieldprefix + "_dane.kod_nazwa::VARCHAR";
                        pg.SQLSelectValue = @"(CASE WHEN " + fieldprefix + @"_dane.kod_nazwa IS NULL THEN ' Brak klienta'
                        ELSE " + (DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + "_dane.kod_nazwa ELSE '****' END" : fieldprefix + "_dane.kod_nazwa") + @"||" +
                        (DaneOsobowe.CzyPole("Email") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_email,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_email ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_email,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_email ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefonkomorkowy,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_telefonkomorkowy ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefonkomorkowy,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_telefonkomorkowy ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("Telefon") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefon,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_telefon ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefon,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_telefon ELSE '' END") + " END)";
                        // Groups on whether the restriction column is null, together with every
                        // column the display reads. Restricted and unrestricted rows with the same
                        // data therefore never merge, even though their displayed text differs.
                        pg.SQLGroupBy = "" + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL," + fieldprefix + "_dane.kod_nazwa, " + fieldprefix + ".kon_email, " + fieldprefix + ".kon_telefonkomorkowy," + fieldprefix + ".kon_telefon";
                        break;
                    // Like danekontaktowe, but adds address, postcode and town, country, and the
                    // correspondence address parts. The correspondence parts are included only
                    // when kod_adreskorespondencyjny is TRUE. Every part is masked per its own
                    // flag or flag pair.
                    case "pelnedane":
                        pg.SQLSelectId = "" + fieldprefix + "_dane.kod_nazwa";
                        pg.SQLSelectValue = @"(CASE WHEN " + fieldprefix + @"_dane.kod_nazwa IS NULL THEN ' Brak klienta'
                        ELSE " + (DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + "_dane.kod_nazwa ELSE '****' END" : fieldprefix + "_dane.kod_nazwa") + @"||" +
                        (DaneOsobowe.CzyPole("Adres") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + "_dane.kod_adres,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + "_dane.kod_adres ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + "_dane.kod_adres,'')) <> '' THEN E'\\n'||" + fieldprefix + "_dane.kod_adres ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("Kod") || DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN  TRIM(COALESCE(" + fieldprefix + "_dane.kod_kod,'')) <> '' OR  TRIM(COALESCE(" + fieldprefix + "_dane.kod_miejscowosc,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN E'\n'||COALESCE(" + fieldprefix + "_dane.kod_kod,'')||' '||COALESCE(" + fieldprefix + "_dane.kod_miejscowosc,'') ELSE '****' END ELSE '' END" :
                                                          "CASE WHEN  TRIM(COALESCE(" + fieldprefix + "_dane.kod_kod,'')) <> '' OR  TRIM(COALESCE(" + fieldprefix + "_dane.kod_miejscowosc,'')) <> ''  THEN E'\\n'||COALESCE(" + fieldprefix + "_dane.kod_kod,'')||' '||COALESCE(" + fieldprefix + "_dane.kod_miejscowosc,'') ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + "_kraj.kra_nazwa,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + "_kraj.kra_nazwa ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + "_kraj.kra_nazwa,'')) <> '' THEN E'\\n'||" + fieldprefix + "_kraj.kra_nazwa ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("KorespondencjaAdres") ? "CASE WHEN " + fieldprefix + "_dane.kod_adreskorespondencyjny = TRUE AND TRIM(COALESCE(" + fieldprefix + "_dane.kod_kadres,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + "_dane.kod_kadres ELSE '****' END ELSE '' END" : "CASE WHEN " + fieldprefix + "_dane.kod_adreskorespondencyjny = TRUE AND TRIM(COALESCE(" + fieldprefix + "_dane.kod_kadres,'')) <> '' THEN E'\\n'||" + fieldprefix + "_dane.kod_kadres ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("KorespondencjaKod") || DaneOsobowe.CzyPole("KorespondencjaMiejscowosc") ? "CASE WHEN " + fieldprefix + "_dane.kod_adreskorespondencyjny = TRUE AND TRIM(COALESCE(" + fieldprefix + "_dane.kod_kkod,'')) <> '' OR  TRIM(COALESCE(" + fieldprefix + "_dane.kod_kmiejscowosc,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN E'\n'||COALESCE(" + fieldprefix + "_dane.kod_kkod,'')||' '||COALESCE(" + fieldprefix + "_dane.kod_kmiejscowosc,'') ELSE '****' END ELSE '' END" :
                                                          "CASE WHEN " + fieldprefix + "_dane.kod_adreskorespondencyjny = TRUE AND TRIM(COALESCE(" + fieldprefix + "_dane.kod_kkod,'')) <> '' OR  TRIM(COALESCE(" + fieldprefix + "_dane.kod_kmiejscowosc,'')) <> ''  THEN E'\\n'||COALESCE(" + fieldprefix + "_dane.kod_kkod,'')||' '||COALESCE(" + fieldprefix + "_dane.kod_kmiejscowosc,'') ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("Email") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_email,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_email ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_email,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_email ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefonkomorkowy,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_telefonkomorkowy ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefonkomorkowy,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_telefonkomorkowy ELSE '' END") + @"||" +
                        (DaneOsobowe.CzyPole("Telefon") ? "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefon,'')) <> '' THEN E'\\n'||CASE WHEN " + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL THEN " + fieldprefix + ".kon_telefon ELSE '****' END ELSE '' END" : "CASE WHEN TRIM(COALESCE(" + fieldprefix + ".kon_telefon,'')) <> '' THEN E'\\n'||" + fieldprefix + ".kon_telefon ELSE '' END") + " END)";
                        // Lists the restriction test and every column the display reads, so each
                        // distinct combination of contact data forms its own group.
                        pg.SQLGroupBy = "" + fieldprefix + ".kon_ograniczenieprzetwarzania IS NULL," + fieldprefix + "_dane.kod_kadres," + fieldprefix + "_dane.kod_kmiejscowosc," + fieldprefix + "_dane.kod_miejscowosc," + fieldprefix + "_dane.kod_kkod," + fieldprefix + "_dane.kod_kadres," + fieldprefix + "_dane.kod_adreskorespondencyjny, " + fieldprefix + "_dane.kod_adres," + fieldprefix + "_dane.kod_kod," + fieldprefix + "_kraj.kra_nazwa, " + fieldprefix + "_dane.kod_nazwa, " + fieldprefix + ".kon_email, " + fieldprefix + ".kon_telefonkomorkowy," + fieldprefix + ".kon_telefon";
                        break;
                }
                DodajPoleGrupowania(pg);
            }
        }
        /// <summary>
        /// Adds a single option under its Value key. If the key already exists, the new option is
        /// ignored and the first one stays. The key is taken at insertion time, so changing
        /// Kategoria or Pole afterwards leaves the entry under its old key.
        /// </summary>
        private static void DodajPoleGrupowania(PoleGrupowania pg)
        {
            if (!_DostepnePola.ContainsKey(pg.Value))
                _DostepnePola.Add(pg.Value, pg);
        }
        /// <summary>
        /// Adds each option of a generated list with the same first-wins rule. An empty list adds
        /// nothing, and a null list throws when the foreach starts.
        /// </summary>
        private static void DodajPolaGrupowania(List<PoleGrupowania> pola)
        {
            foreach (PoleGrupowania pg in pola)
            {
                if (!_DostepnePola.ContainsKey(pg.Value))
                    _DostepnePola.Add(pg.Value, pg);
            }
        }
        #endregion


        /// <summary>
        /// Category code. It must match a key of _KategorieNazwy for a label to appear, and it must
        /// be set before KategoriaNazwa is read.
        /// </summary>
        public string Kategoria { get; set; }
        /// <summary>
        /// Looks up the category label. An unknown code returns an empty string, and a null
        /// Kategoria makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public string KategoriaNazwa
        {
            get
            {
                if (_KategorieNazwy.ContainsKey(this.Kategoria))
                {
                    return _KategorieNazwy[this.Kategoria];
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Field code within the category. The second half of Value.
        /// </summary>
        public string Pole { get; set; }
        public string PoleNazwa { get; set; }
        /// <summary>
        /// Dictionary key: category "bilet" and field "status" give "bilet_status". A null Pole
        /// still produces "bilet_", because string concatenation treats null as empty.
        /// </summary>
        public string Value
        {
            get
            {
                return this.Kategoria + "_" + this.Pole;
            }
        }
        #region SQL    
        /// <summary>
        /// Write-only shortcut that puts the same expression into the id, value and group-by
        /// properties. It is meant for options whose displayed text also serves as identity and
        /// grouping, such as "dok_statystyka_1".
        /// </summary>
        public string SQLSelect
        {
            set
            {
                SQLSelectId = value;
                SQLSelectValue = value;
                SQLGroupBy = value;
            }
        }
        /// <summary>
        /// Expression identifying a group. Many options zero-pad numbers or put the year first
        /// here, so that text comparison of ids follows the intended order.
        /// </summary>
        public string SQLSelectId { get; set; }
        /// <summary>
        /// Expression for the text shown for a group. It may differ from the id, as with day-first
        /// dates or padded numbers shown unpadded.
        /// </summary>
        public string SQLSelectValue { get; set; }
        /// <summary>
        /// GROUP BY expression list. It may name several columns, and it must cover what the id and
        /// value read so that the query stays valid.
        /// </summary>
        public string SQLGroupBy { get; set; }

        #endregion
        /// <summary>
        /// Label for lists, formed as the category label, " - ", and the field label. For example
        /// "Bilet - Status". An unknown category gives " - Status".
        /// </summary>
        public override string ToString()
        {
            return this.KategoriaNazwa + " - " + this.PoleNazwa;
        }
    }
}
