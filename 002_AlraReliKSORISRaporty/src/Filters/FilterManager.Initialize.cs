/*
 * Builds the catalogue of standard report filters. Initialize fills StandardFiltersInformation
 * with one FilterInformation per string key. Each one pairs a FILTER_TYPE with a settings object
 * holding labels, option lists and, for many entries, SQL fragments in which $1 and $2 stand for
 * the chosen values. Option lists come from GetData calls or static collections copied with
 * ToList, and labels come from Translate, so both are fixed at the moment Initialize runs. Helper
 * calls add further entries in between the direct Add calls. After that, every entry saves its
 * default settings and CreateFilterGroups runs last.
 */
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraGrid.Views.Card.ViewInfo;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.Parameters;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;
using AlraRel.iKSORIS.Raporty.Filters.Helpers;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    #region FILTERS
    public static partial class FilterManager
    {
        #region METHODS

        /// <summary>
        /// Metoda tworzy domyślne filtry
        /// </summary>
        public static void Initialize()
        {
            // The flag is set before any entry is built. It already reads true while the rest of
            // the method runs, and it stays true if a later GetData call, a cast or a duplicate
            // key makes the method throw partway. The dictionary is then replaced, not cleared, so
            // a second Initialize call drops every earlier entry and rebuilds the whole catalogue
            // from scratch.
            _Initialized = true;

            // Filtry standardowe
            StandardFiltersInformation = new Dictionary<string, FilterInformation>();

            // Keys must stay unique, because Dictionary.Add throws ArgumentException on a
            // duplicate key. That would end Initialize before the defaults loop and
            // CreateFilterGroups run. Each label is produced by calling Translate on a braced key
            // with the Polish text as argument, and the resulting string is stored. A language
            // change after Initialize therefore shows up only once the method runs again. This
            // entry and the pivot variant below set no SQL.
            StandardFiltersInformation.Add("pola_grupowania", new FilterInformation(FILTER_TYPE.POLA_GRUPOWANIA, new PolaGrupowaniaFilterSettings()
            {
                DisplayName = "{pola_grupowania}".Translate("Pola grupowania"),
                Required = true,
                AlwaysVisible = true
            }));
            // Same settings class, label and flags as pola_grupowania; only the FILTER_TYPE value
            // sets the two entries apart, and the two flags being listed in the other order
            // changes nothing.
            StandardFiltersInformation.Add("pola_grupowania_pivot", new FilterInformation(FILTER_TYPE.POLA_GRUPOWANIA_PIVOT, new PolaGrupowaniaFilterSettings()
            {
                DisplayName = "{pola_grupowania}".Translate("Pola grupowania"),
                AlwaysVisible = true,
                Required = true
            }));
            // The detail field sets EnableEmpty and AlwaysVisible but not Required, unlike the two
            // grouping entries above, which are both Required.
            StandardFiltersInformation.Add("pole_szczegolow", new FilterInformation(FILTER_TYPE.POLA_SZCZEGOLOW, new PoleSzczegolowFilterSettings()
            {
                DisplayName = "{pole_szczegolow}".Translate("Pole szczegółów"),
                AlwaysVisible = true,
                EnableEmpty = true
            }));

            #region TERMINY
            // Single-value filter: the chosen term's id stands in for $1 in a plain equality on
            // ter_id. The entries that follow share the group key termin and its translated group
            // label. Every grouped entry in this method pairs one Group value with one
            // GroupDisplayName, so a new member of a group should copy both.
            StandardFiltersInformation.Add("termin", new FilterInformation(FILTER_TYPE.SELECT_OTHER_DATA, new BaseObjectFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{wybrany}".Translate("Wybrany"),
                SQL = "ter_id = $1"
            }));
            // Date ranges carry three fragments. SQL tests both bounds, SQL_Od is the
            // lower-bound-only form and SQL_Do the upper-bound-only form, each using its single
            // bound as $1. date() drops the clock part of ter_od, so a term at 23:30 on day 15
            // still falls inside a range ending on day 15. A plain timestamp comparison with a
            // midnight bound would leave it out.
            StandardFiltersInformation.Add("termin_okres", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{okres}".Translate("Okres"),
                SQL = "date(ter_od) BETWEEN $1 AND $2",
                SQL_Od = "date(ter_od) >= $1",
                SQL_Do = "date(ter_od) <= $1"
            }));
            // The ids follow PostgreSQL EXTRACT(DOW), which numbers Sunday 0 and Monday to
            // Saturday 1 to 6. That is why Niedziela comes last in the list but carries id 0.
            // Picking Monday and Sunday gives the array {1,0}, and =ANY keeps terms whose start
            // falls on either day. The same seven-item list is repeated for reservations and
            // controls.
            StandardFiltersInformation.Add("termin_dnitygodnia", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{dni_tygodnia}".Translate("Dni tygodnia"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{poniedzialek}".Translate("Poniedziałek") },
                    new BaseObject { Id = 2, Nazwa = "{wtorek}".Translate("Wtorek") },
                    new BaseObject { Id = 3, Nazwa = "{sroda}".Translate("Środa") },
                    new BaseObject { Id = 4, Nazwa = "{czwartek}".Translate("Czwartek") },
                    new BaseObject { Id = 5, Nazwa = "{piatek}".Translate("Piątek") },
                    new BaseObject { Id = 6, Nazwa = "{sobota}".Translate("Sobota") },
                    new BaseObject { Id = 0, Nazwa = "{niedziela}".Translate("Niedziela") }
                },
                SQL = "EXTRACT (DOW FROM ter_od) =ANY($1)"
            }));
            // Only the clock part of ter_od is compared, so the term's date plays no part. With
            // bounds 18:00 and 22:00, a term starting at 19:15 on any day matches. BETWEEN
            // includes both ends, and a start bound later than the end bound matches nothing, so a
            // window crossing midnight cannot be expressed this way.
            StandardFiltersInformation.Add("termin_godzinarozpoczecia", new FilterInformation(FILTER_TYPE.TIME_RANGE, new TimeFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{godzina_rozpoczecia}".Translate("Godzina rozpoczęcia"),
                SQL = "ter_od::time BETWEEN time $1 AND time $2"
            }));
            // Same form as the start-hour filter but applied to ter_do. A term can therefore pass
            // one hour filter and fail the other.
            StandardFiltersInformation.Add("termin_godzinazakonczenia", new FilterInformation(FILTER_TYPE.TIME_RANGE, new TimeFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{godzina_zakonczenia}".Translate("Godzina zakończenia"),
                SQL = "ter_do::time BETWEEN time $1 AND time $2"
            }));
            // Two required periods over the same ter_od column. They have the same three fragments
            // as termin_okres but no Group, and their distinct keys let one report hold two
            // independent ranges on one column.
            StandardFiltersInformation.Add("termin_okres_1", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                DisplayName = "{okres_1}".Translate("Okres 1"),
                Required = true,
                SQL = "date(ter_od) BETWEEN $1 AND $2",
                SQL_Od = "date(ter_od) >= $1",
                SQL_Do = "date(ter_od) <= $1"
            }));
            // Identical to termin_okres_1 apart from key and label. Editing the SQL of only one of
            // them would make the two periods select rows differently.
            StandardFiltersInformation.Add("termin_okres_2", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                DisplayName = "{okres_2}".Translate("Okres 2"),
                Required = true,
                SQL = "date(ter_od) BETWEEN $1 AND $2",
                SQL_Od = "date(ter_od) >= $1",
                SQL_Do = "date(ter_od) <= $1"
            }));
            // The option list comes from the static StatusTerminu.Statusy collection rather than a
            // GetData call. Cast<BaseObject> throws InvalidCastException if any item is not a
            // BaseObject, and ToList builds a new list for this entry.
            StandardFiltersInformation.Add("termin_status", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{status}".Translate("Status"),
                Data = StatusTerminu.Statusy.Cast<BaseObject>().ToList(),
                SQL = "ter_idstatusu =ANY($1)"
            }));
            // The CASE turns the chosen id into a ter_status value. Id 1 gives ter_status = 1, and
            // id 2, or any other value, gives ter_status = 0. EnableEmpty also allows no choice at
            // all.
            StandardFiltersInformation.Add("termin_aktywny", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{aktywny}".Translate("Aktywny"),
                Data = new List<BaseObject> {
                    new BaseObject { Id = 1, Nazwa = "{tylko_aktywne}".Translate("Tylko aktywne") },
                    new BaseObject { Id = 2, Nazwa = "{tylko_nieaktywne}".Translate("Tylko nieaktywne") }
                },
                EnableEmpty = true,
                SQL = "ter_status = CASE WHEN $1 = 1 THEN 1 ELSE 0 END"
            }));
            // The option list is narrowed by passing Personel = true to Pracownik.GetData. A term
            // matches when at least one row of t_pracownicyzlecenia links it to a selected
            // employee and has pzl_usuniety false. EXISTS only tests for such a row, so a term
            // staffed by three selected employees is still returned once.
            StandardFiltersInformation.Add("termin_personel", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{personel}".Translate("Personel"),
                Data = Pracownik.GetData(new DBFilterData { { "Personel", true } }).Cast<BaseObject>().ToList(),
                SQL = "EXISTS(SELECT 1 FROM t_pracownicyzlecenia WHERE pzl_idterminu = ter_id AND pzl_idpracownika =ANY($1) AND pzl_usuniety = FALSE)"
            }));
            // Each of the four counters is wrapped in COALESCE(...,0), so a missing counter counts
            // as zero instead of turning the whole sum into NULL. Example: 10 tickets sold, 5
            // checked, 2 passes sold and no checked-pass value give 17, which lies in a range of
            // 15 to 20. AllowDecimal false and MinValue 0 ask for whole numbers from zero.
            StandardFiltersInformation.Add("termin_bilety_sprzedane", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{sprzedane_sprawdzone_bilety}".Translate("Sprzedane/sprawdzone bilety"),
                AllowDecimal = false,
                MinValue = 0,
                SQL = " (COALESCE(til_bilety_sprzedano,0)+COALESCE(til_bilety_sprawdzono,0)+COALESCE(til_karnety_sprzedano,0)+COALESCE(til_karnety_sprawdzono,0)) BETWEEN $1 AND $2"
            }));
            #endregion

            #region TERMIN - TAGI
            // Dictionary filter for terms. No SQL is set here, and Kartoteka names the
            // KARTOTEKA_ENUM card whose dictionaries are offered.
            StandardFiltersInformation.Add("termin_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.TERMINY
            }));
            // Boolean additional-field filter. FieldName points at ter_poladodatkowe, and
            // Kartoteka selects the TERMINY card; the event, price-item and reservation blocks
            // below repeat the pattern with their own column and card.
            StandardFiltersInformation.Add("terminy_checkboxes", new FilterInformation(FILTER_TYPE.TAG_CHECKBOXES, new AdditionalFieldsBooleanFilterSettings()
            {
                Group = "termin",
                GroupDisplayName = "{termin}".Translate("Termin"),
                DisplayName = "{pola_logiczne}".Translate("Pola logiczne"),
                Kartoteka = KARTOTEKA_ENUM.TERMINY,
                FieldName = "ter_poladodatkowe",
            }));
            #endregion

            #region WYDARZENIA
            // Id 1 gives wyd_archiwum = FALSE, leaving archived events out. Id 2 gives TRUE,
            // keeping only archived ones, and any other id also lands in the ELSE branch. Required
            // false together with EnableEmpty lets the combo stay unset.
            StandardFiltersInformation.Add("wydarzenia_archiwalne", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = "wydarzenie",
                GroupDisplayName = "{wydarzenie}".Translate("Wydarzenie"),
                DisplayName = "{archiwalne}".Translate("Archiwalne"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{bez_archiwalnych}".Translate("Bez archiwalnych") },
                    new BaseObject { Id = 2, Nazwa = "{tylko_archiwalne}".Translate("Tylko archiwalne") }
                },
                Required = false,
                EnableEmpty = true,
                SQL = "wyd_archiwum = CASE WHEN $1 = 1 THEN FALSE ELSE TRUE END"
            }));
            // The event list is read once through Wydarzenie.GetData with an empty DBFilterData,
            // and ToList takes a snapshot of it. Events created after Initialize appear only after
            // it runs again. CheckboxVisible and CheckboxLabel add a show-archived checkbox beside
            // the list.
            StandardFiltersInformation.Add("wydarzenia", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "wydarzenie",
                GroupDisplayName = "{wydarzenie}".Translate("Wydarzenie"),
                DisplayName = "{wydarzenie}".Translate("Wydarzenie"),
                Data = Wydarzenie.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                CheckboxLabel = "{pokaz_archiwalne}".Translate("Pokaż archiwalne"),
                CheckboxVisible = true,
                SQL = "wyd_id =ANY($1)"
            }));
            // Same boolean additional-field filter as for terms, aimed at wyd_poladodatkowe and
            // the WYDARZENIA card.
            StandardFiltersInformation.Add("wydarzenia_checkboxes", new FilterInformation(FILTER_TYPE.TAG_CHECKBOXES, new AdditionalFieldsBooleanFilterSettings()
            {
                Group = "wydarzenie",
                GroupDisplayName = "{wydarzenie}".Translate("Wydarzenie"),
                DisplayName = "{pola_logiczne}".Translate("Pola logiczne"),
                Kartoteka = KARTOTEKA_ENUM.WYDARZENIA,
                FieldName = "wyd_poladodatkowe",
            }));

            // The text-search fields are built in the order they are offered: the name column
            // first, then whatever generateTextSearchFields returns for wyd_poladodatkowe, and the
            // description column last. Moving the AddRange or the Add changes that order.
            var wydarzeniaFields = new List<SearchField>()
            {
                new SearchField() { DisplayName = "{nazwa}".Translate("Nazwa"), FieldName = "wyd_nazwa" }
            };
            // AddRange copies in the fields generateTextSearchFields returns at this moment.
            // Anything that changes its result later is picked up only by another Initialize call.
            wydarzeniaFields.AddRange(PolaDodatkoweHelper.generateTextSearchFields("wyd_poladodatkowe", KARTOTEKA_ENUM.WYDARZENIA));
            wydarzeniaFields.Add(new SearchField() { DisplayName = "{opis}".Translate("Opis"), FieldName = "wyd_opis" });
            // Text-search entries carry their columns in Fields and set no SQL fragment of their
            // own.
            StandardFiltersInformation.Add("wydarzenia_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "wydarzenie",
                GroupDisplayName = "{wydarzenie}".Translate("Wydarzenie"),
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = wydarzeniaFields
            }));
            // Dictionary filter for events. Like the term dictionary filter, it sets only the card
            // and labels.
            StandardFiltersInformation.Add("wydarzenia_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "wydarzenie",
                GroupDisplayName = "{wydarzenie}".Translate("Wydarzenie"),
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.WYDARZENIA
            }));
            // The topic filter compares ter_idtematuwydarzenia, a term column, even though its
            // group is the event topic. The category entry below uses twd_idkategorii instead, so
            // each fragment needs its own column present in the query it is added to.
            StandardFiltersInformation.Add("tematwydarzenia", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "tematwydarzenia",
                GroupDisplayName = "{temat_wydarzenia}".Translate("Temat wydarzenia"),
                DisplayName = "{temat_wydarzenia}".Translate("Temat wydarzenia"),
                Data = AlraRel.iKSORIS.Common.Wydarzenia.TematWydarzenia.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                CheckboxLabel = "{pokaz_archiwalne}".Translate("Pokaż archiwalne"),
                CheckboxVisible = true,
                SQL = "ter_idtematuwydarzenia =ANY($1)"
            }));
            // Categories are read through KategoriaTematowWydarzen.GetData. Picking categories 2
            // and 5 keeps rows whose twd_idkategorii is 2 or 5.
            StandardFiltersInformation.Add("tematwydarzenia_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "tematwydarzenia",
                GroupDisplayName = "{temat_wydarzenia}".Translate("Temat wydarzenia"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = AlraRel.iKSORIS.Common.Wydarzenia.KategoriaTematowWydarzen.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "twd_idkategorii =ANY($1)"
            }));
            #endregion

            #region LOKALIZACJE
            // Location multiselect matched on lok_id, with its list read once through
            // Lokalizacja.GetData.
            StandardFiltersInformation.Add("lokalizacje", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "lokalizacja",
                GroupDisplayName = "{lokalizacja}".Translate("Lokalizacja"),
                DisplayName = "{lokalizacja}".Translate("Lokalizacja"),
                Data = Lokalizacja.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "lok_id =ANY($1)"
            }));
            // This label is plain text, not a Translate result, so it reads the same in every
            // language. A few other labels further down are set the same way.
            StandardFiltersInformation.Add("lokalizacje_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "lokalizacja",
                GroupDisplayName = "{lokalizacja}".Translate("Lokalizacja"),
                DisplayName = "Słowniki", // brak tłumaczeń miejscowników
                Kartoteka = KARTOTEKA_ENUM.LOKALIZACJE
            }));
            // Objects get their own obiekt group, separate from lokalizacja. Like events, they
            // carry a show-archived checkbox beside the list.
            StandardFiltersInformation.Add("obiekty", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "obiekt",
                GroupDisplayName = "{obiekt}".Translate("Obiekt"),
                DisplayName = "{obiekty}".Translate("Obiekty"),
                Data = Obiekt.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                CheckboxLabel = "{pokaz_archiwalne}".Translate("Pokaż archiwalne"),
                CheckboxVisible = true,
                SQL = "obi_id =ANY($1)"
            }));
            #endregion

            #region
            // Event-group filter matched on wyg_id. Its group key grupawydarzen has no underscore,
            // while the label key passed to Translate does.
            StandardFiltersInformation.Add("grupy_wydarzen", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "grupawydarzen",
                GroupDisplayName = "{grupawydarzen}".Translate("Grupa wydarzeń"),
                DisplayName = "{grupa_wydarzen}".Translate("Grupa wydarzeń"),
                Data = GrupaWydarzen.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "wyg_id =ANY($1)"
            }));
            // Dictionary filter for event groups on the GRUPY_WYDARZEN card.
            StandardFiltersInformation.Add("grupy_wydarzen_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "grupawydarzen",
                GroupDisplayName = "{grupawydarzen}".Translate("Grupa wydarzeń"),
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.GRUPY_WYDARZEN
            }));
            // && is the PostgreSQL array-overlap operator. The =ANY fragments compare one id
            // column with the chosen array, but this one needs ids_organizatorow to be an array
            // itself. It matches when the two arrays share an element: an event with organizers
            // {3,7} matches a selection of {7,9}.
            StandardFiltersInformation.Add("organizatorzy", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "organizator",
                GroupDisplayName = "{organizator}".Translate("Organizator"),
                DisplayName = "{organizator}".Translate("Organizator"),
                Data = AlraRel.iKSORIS.Common.Kontrahenci.Organizator.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "organizatorzy.ids_organizatorow && ($1)"
            }));
            // COALESCE turns a missing cpo_idkategorii into 0. An uncategorised price item
            // therefore matches only when the selected array contains 0, instead of being compared
            // as NULL and always dropped.
            StandardFiltersInformation.Add("pozycjacennika_kategorie_biletow", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "pozycjacennika",
                GroupDisplayName = "{pozycja_cennika}".Translate("Pozycja cennika"),
                DisplayName = "{kategorie}".Translate("Kategorie"),
                Data = AlraRel.iKSORIS.Common.KategoriaBiletow.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "COALESCE(cpo_idkategorii,0)=ANY($1)"
            }));
            // Price items are matched through the t_cennikipozycjegrupybiletow link table. An item
            // linked to several ticket groups matches when any one of them is selected.
            StandardFiltersInformation.Add("pozycjacennika_grupy_biletow", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "pozycjacennika",
                GroupDisplayName = "{pozycja_cennika}".Translate("Pozycja cennika"),
                DisplayName = "{grupy}".Translate("Grupy"),
                Data = AlraRel.iKSORIS.Common.GrupaBiletow.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "cpo_id IN (SELECT cpb_idpozycjicennika FROM t_cennikipozycjegrupybiletow WHERE cpb_idgrupybiletow =ANY($1))"
            }));
            // Yes/No combo without SQL. Here Nie is id 0 and Tak is id 1, whereas
            // dolacz_liste_dokumentow further down uses 1 for Tak and 2 for Nie.
            StandardFiltersInformation.Add("cena_z_grupy_biletow", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                DisplayName = "{cena_z_grupy_biletow}".Translate("Cena z grupy biletów"),
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 0, Nazwa = "{nie}".Translate("Nie") },
                    new BaseObject() { Id = 1, Nazwa = "{tak}".Translate("Tak") }
                },
                Required = false,
                EnableEmpty = true
            }));
            // Boolean additional fields for price items, read from cpo_poladodatkowe on the
            // POZYCJECENNIKA card.
            StandardFiltersInformation.Add("pozycjacennika_checkboxes", new FilterInformation(FILTER_TYPE.TAG_CHECKBOXES, new AdditionalFieldsBooleanFilterSettings()
            {
                Group = "pozycjacennika",
                GroupDisplayName = "{pozycja_cennika}".Translate("Pozycja cennika"),
                DisplayName = "{pola_logiczne}".Translate("Pola logiczne"),
                Kartoteka = KARTOTEKA_ENUM.POZYCJECENNIKA,
                FieldName = "cpo_poladodatkowe",
            }));

            // The two fixed columns come first, the name and then the name printed on documents.
            // The generated additional fields follow after them.
            var pozycjaCennikaFields = new List<SearchField>()
            {
               new SearchField() { DisplayName = "{nazwa}".Translate("Nazwa"), FieldName = "cpo_nazwa" },
               new SearchField() { DisplayName = "{nazwa_na_dokumencie}".Translate("Nazwa na dokumencie"), FieldName = "cpo_nazwanadokumencie" }
            };
            pozycjaCennikaFields.AddRange(PolaDodatkoweHelper.generateTextSearchFields("cpo_poladodatkowe", KARTOTEKA_ENUM.POZYCJECENNIKA));
            // Text search over the price-item columns gathered in pozycjaCennikaFields.
            StandardFiltersInformation.Add("pozycjacennika_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "pozycjacennika",
                GroupDisplayName = "{pozycja_cennika}".Translate("Pozycja cennika"),
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = pozycjaCennikaFields
            }));
            // Dictionary filter for price items on the same POZYCJECENNIKA card as the text search
            // and checkbox entries.
            StandardFiltersInformation.Add("pozycjacennika_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "pozycjacennika",
                GroupDisplayName = "{pozycja_cennika}".Translate("Pozycja cennika"),
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.POZYCJECENNIKA
            }));
            // The price-list filter matches cpo_idcennika against the chosen price lists.
            StandardFiltersInformation.Add("pozycjacennika_cennik", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "pozycjacennika",
                GroupDisplayName = "{pozycja_cennika}".Translate("Pozycja cennika"),
                DisplayName = "{cenniki}".Translate("Cennik"),
                Data = Cennik.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "cpo_idcennika =ANY($1)"
            }));
            // The column is qualified with biletkartarabatowa., so the fragment only works in a
            // query that exposes that qualifier. Its categories are read through
            // KartaKlientaKategoria.GetData.
            StandardFiltersInformation.Add("bilet_kartarabatowa_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "biletkartarabatowa",
                GroupDisplayName = "{bilet_karta_rabatowa}".Translate("Bilet - karta rabatowa"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = AlraRel.iKSORIS.Common.KartyKlienta.KartaKlientaKategoria.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "biletkartarabatowa.kkl_idkategorii =ANY($1)"
            }));

            // These field names carry the cykl_pozycjacennika_ prefix instead of the cpo_ columns
            // used for price items above. generateTextSearchFields still receives the same
            // POZYCJECENNIKA card; only the column name passed to it differs.
            var cyklPozycjaCennikaFields = new List<SearchField>()
            {
                new SearchField() { DisplayName = "Nazwa", FieldName = "cykl_pozycjacennika_cpo_nazwa" }, // brak tłumaczeń miejscowników
                new SearchField() { DisplayName = "Nazwa na dokumencie", FieldName = "cykl_pozycjacennika_cpo_nazwanadokumencie" } // brak tłumaczeń miejscowników
            };
            cyklPozycjaCennikaFields.AddRange(PolaDodatkoweHelper.generateTextSearchFields("cykl_pozycjacennika_cpo_poladodatkowe", KARTOTEKA_ENUM.POZYCJECENNIKA));
            // Cycle price-item text search with its own group cykl_pozycjacennika. Its group label
            // is translated, but its DisplayName is plain text.
            StandardFiltersInformation.Add("cykl_pozycjacennika_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "cykl_pozycjacennika",
                GroupDisplayName = "{cykl_pozycja_cennika}".Translate("Cykl - pozycja cennika"),
                DisplayName = "Pola tekstowe", // brak tłumaczeń miejscowników
                Fields = cyklPozycjaCennikaFields
            }));
            // Combo with Group set to string.Empty and SQL set to string.Empty. It is Required
            // with EnableEmpty off, offering only ids 1 and 2.
            StandardFiltersInformation.Add("sposob_wyliczania_nettovat", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{sposob_wyliczania_netto_vat}".Translate("Sposób wyliczania netto/vat"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{sumuj_z_pozycji}".Translate("Sumuj z pozycji") },
                    new BaseObject { Id = 2, Nazwa = "{wyliczaj}".Translate("Wyliczaj") }
                },
                Required = true,
                EnableEmpty = false,
                SQL = string.Empty
            }));
            #endregion

            #region DOKUMENTY
            // Document entries are added by one helper call. Its last argument is string.Empty
            // here, while the two voucher calls near the end pass values ending in a dot, such as
            // dokumentsprzedazy.
            AddDokumentFilters("dokument", "{dokument}".Translate("Dokument"), "dokument", string.Empty);


            // NABYWCA

            StandardFiltersInformation.Add("dokument_nabywca", new FilterInformation(FILTER_TYPE.SELECT_OTHER_DATA, new BaseObjectFilterSettings()
            {
                Group = "dokumentnabywca",
                GroupDisplayName = "{dokument_nabywca}".Translate("Dokument - Nabywca"),
                DisplayName = "{wybrany}".Translate("Wybrany"),
                SQL = "dokument_kontrahent.kon_id = $1"
            }));
            // Each party block follows one pattern. First comes a SELECT_OTHER_DATA entry for a
            // single chosen party. Then AddKontrahentFilters receives that entry's Group, the same
            // translated group label, that entry's key and the qualifier its SQL uses. For the
            // buyer, that qualifier is dokument_kontrahent, not the key dokument_nabywca.
            AddKontrahentFilters("dokumentnabywca", "{dokument_nabywca}".Translate("Dokument - Nabywca"), "dokument_nabywca", "dokument_kontrahent");

            // ODBIORCA

            StandardFiltersInformation.Add("dokument_odbiorca", new FilterInformation(FILTER_TYPE.SELECT_OTHER_DATA, new BaseObjectFilterSettings()
            {
                Group = "dokumentodbiorca",
                GroupDisplayName = "{dokument_odbiorca}".Translate("Dokument - Odbiorca"),
                DisplayName = "{wybrany}".Translate("Wybrany"),
                SQL = "dokument_odbiorca.kon_id = $1"
            }));
            // For the recipient, the entry key and the SQL qualifier coincide, so
            // dokument_odbiorca is passed as both the third and the fourth argument.
            AddKontrahentFilters("dokumentodbiorca", "{dokument_odbiorca}".Translate("Dokument - Odbiorca"), "dokument_odbiorca", "dokument_odbiorca");

            // KLIENT

            StandardFiltersInformation.Add("dokument_klient", new FilterInformation(FILTER_TYPE.SELECT_OTHER_DATA, new BaseObjectFilterSettings()
            {
                Group = "dokumentklient",
                GroupDisplayName = "{dokument_klient}".Translate("Dokument - Klient"),
                DisplayName = "{wybrany}".Translate("Wybrany"),
                SQL = "dokument_klient.kon_id = $1"
            }));
            // The client block repeats the recipient pattern, with dokument_klient as both key and
            // qualifier.
            AddKontrahentFilters("dokumentklient", "{dokument_klient}".Translate("Dokument - Klient"), "dokument_klient", "dokument_klient");


            // Status ids 0, 1 and 2 are compared directly with dok_status. This DisplayName is
            // plain text rather than a Translate result.
            StandardFiltersInformation.Add("zamowienie_status_realizacji", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "zamowienie",
                GroupDisplayName = "{zamowienie}".Translate("Zamówienie"),
                DisplayName = "Status realizacji zamówienia",
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 0, Nazwa = "{niezrealizowane}".Translate("Niezrealizowane") },
                    new BaseObject { Id = 1, Nazwa = "{zrealizowane}".Translate("Zrealizowane") },
                    new BaseObject { Id = 2, Nazwa = "{odebrane}".Translate("Odebrane") }
                },
                Required = false,
                SQL = "dok_status =ANY($1)"
            }));
            // Order categories come from the static DokumentyKategoria.KategorieCollection, copied
            // into a new list. They are matched on dok_idkategorii.
            StandardFiltersInformation.Add("zamowienie_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "zamowienie",
                GroupDisplayName = "{zamowienie}".Translate("Zamówienie"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = DokumentyKategoria.KategorieCollection.Cast<BaseObject>().ToList(),
                Required = false,
                SQL = "dok_idkategorii =ANY($1)"
            }));
            // The same dok_status column as the order status filter, but only ids 0 and 1 are
            // offered.
            StandardFiltersInformation.Add("wz_status_realizacji", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "wz",
                GroupDisplayName = "{dokument_wz}".Translate("WZ"),
                DisplayName = "{status_realizacji_dowodu_wydania}".Translate("Status realizacji dowodu wydania"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 0, Nazwa = "{niezrealizowane}".Translate("Niezrealizowane") },
                    new BaseObject { Id = 1, Nazwa = "{zrealizowane}".Translate("Zrealizowane") },
                },
                Required = false,
                SQL = "dok_status =ANY($1)"
            }));

            // POZYCJA DOKUMENTU

            StandardFiltersInformation.Add("dokument_pozycja_cena", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings()
            {
                Group = "dokumentpozycja",
                GroupDisplayName = "{dokument_pozycja}".Translate("Dokument - pozycja"),
                DisplayName = "{cena}".Translate("Cena"),
                MinValue = 0,
                Precision = 2,
                AllowDecimal = true,
                SQL = "dop_cenabrutto BETWEEN $1 AND $2"
            }));
            // The price range above allows decimals with two places from 0 and compares
            // dop_cenabrutto. The type ids here skip numbers (1, 2, 4, 5, 6, 7, 9, 13) because
            // they are compared as they are with dop_typ. An option selects rows only if its id
            // equals a stored dop_typ value; the label is display text only.
            StandardFiltersInformation.Add("dokument_pozycja_typ", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "dokumentpozycja",
                GroupDisplayName = "{dokument_pozycja}".Translate("Dokument - pozycja"),
                DisplayName = "{typ}".Translate("Typ"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{bilety}".Translate("Bilety") },
                    new BaseObject { Id = 2, Nazwa = "{towary}".Translate("Towary") },
                    new BaseObject { Id = 4, Nazwa = "{karnety}".Translate("Karnety") },
                    new BaseObject { Id = 5, Nazwa = "{vouchery}".Translate("Vouchery") },
                    new BaseObject { Id = 6, Nazwa = "{rozliczenia_czasu}".Translate("Rozliczenia czasu") },
                    new BaseObject { Id = 7, Nazwa = "{pakiety_voucherow}".Translate("Pakiety voucherów") },
                    new BaseObject { Id = 9, Nazwa = "{bilet_abonament}".Translate("Bilet - abonament") },
                    new BaseObject { Id = 13, Nazwa = "{oplaty_parkingowe}".Translate("Opłaty parkingowe") },
                },
                Required = false,
                SQL = "dop_typ =ANY($1)"
            }));
            // Single fixed search column dop_nazwa, with no generated additional fields, unlike
            // the other text-search entries.
            StandardFiltersInformation.Add("dokument_pozycja_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "dokumentpozycja",
                GroupDisplayName = "{dokument_pozycja}".Translate("Dokument - pozycja"),
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = new List<SearchField>() { new SearchField() { DisplayName = "{nazwa}".Translate("Nazwa"), FieldName = "dop_nazwa" } }
            }));
            // Discounts are read through Rabat.GetData and matched on dop_idrabatu.
            StandardFiltersInformation.Add("dokument_pozycja_rabat", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "dokumentpozycja",
                GroupDisplayName = "{dokument_pozycja}".Translate("Dokument - pozycja"),
                DisplayName = "{rabat}".Translate("Rabat"),
                Data = AlraRel.iKSORIS.Common.Rabaty.Rabat.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                Required = false,
                SQL = "dop_idrabatu =ANY($1)"
            }));

            // REZERWACJE

            StandardFiltersInformation.Add("rezerwacja_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = AlraRel.iKSORIS.Common.Rezerwacje.RezerwacjaKategoria.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                Required = false,
                SQL = "rez_idkategorii =ANY($1)"
            }));
            // The category entry above opens the reservation block. The recipient and client
            // entries that follow use Kontrahent rather than Wybrany as their label. Each is
            // paired with an AddKontrahentFilters call whose key and qualifier are the same
            // string.
            StandardFiltersInformation.Add("rezerwacja_odbiorca", new FilterInformation(FILTER_TYPE.SELECT_OTHER_DATA, new BaseObjectFilterSettings()
            {
                Group = "rezerwacjaodbiorca",
                GroupDisplayName = "{rezerwacja_odbiorca}".Translate("Rezerwacja - Odbiorca"),
                DisplayName = "{kontrahent}".Translate("Kontrahent"),
                SQL = "rezerwacja_odbiorca.kon_id = $1"
            }));
            // Helper call for the reservation recipient, passing rezerwacja_odbiorca as both the
            // third and the fourth argument.
            AddKontrahentFilters("rezerwacjaodbiorca", "{rezerwacja_odbiorca}".Translate("Rezerwacja - Odbiorca"), "rezerwacja_odbiorca", "rezerwacja_odbiorca");
            // Reservation client entry, matched through the rezerwacja_klient qualifier on kon_id.
            StandardFiltersInformation.Add("rezerwacja_klient", new FilterInformation(FILTER_TYPE.SELECT_OTHER_DATA, new BaseObjectFilterSettings()
            {
                Group = "rezerwacjaklient",
                GroupDisplayName = "{rezerwacja_klient}".Translate("Rezerwacja - Klient"),
                DisplayName = "{kontrahent}".Translate("Kontrahent"),
                SQL = "rezerwacja_klient.kon_id = $1"
            }));
            // Helper call for the reservation client, following the same key-equals-qualifier
            // form.
            AddKontrahentFilters("rezerwacjaklient", "{rezerwacja_klient}".Translate("Rezerwacja - Klient"), "rezerwacja_klient", "rezerwacja_klient");
            // The column is qualified as rezerwacja_pracownik.pra_id, so the query using this
            // fragment must provide that qualifier. The employee list is unfiltered, unlike the
            // Personel-only list for terms.
            StandardFiltersInformation.Add("rezerwacja_pracownicy", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{pracownik}".Translate("Pracownik"),
                Data = AlraRel.iKSORIS.Common.Pracownik.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "rezerwacja_pracownik.pra_id=ANY($1)",
            }));
            // Creation-date range on rez_datawprowadzenia. Like the term range, it uses date() so
            // the whole last day is included.
            StandardFiltersInformation.Add("rezerwacja_okres_utworzenia", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{okres_utworzenia}".Translate("Okres utworzenia"),
                SQL = "date(rez_datawprowadzenia) BETWEEN $1 AND $2",
                SQL_Od = "date(rez_datawprowadzenia) >= $1",
                SQL_Do = "date(rez_datawprowadzenia) <= $1"
            }));
            // The window is rebuilt on the reservation's own day: date(rez_datawprowadzenia) +
            // time $1 is midnight of that day plus the bound. A reservation made at 14:20, with
            // bounds 12:00 and 16:00, passes both comparisons. This compares full timestamps
            // rather than using the ::time BETWEEN form of the term filters.
            StandardFiltersInformation.Add("rezerwacja_godzina", new FilterInformation(FILTER_TYPE.TIME_RANGE, new TimeFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{godzina_utworzenia}".Translate("Godzina utworzenia"),
                SQL = "rez_datawprowadzenia >= date(rez_datawprowadzenia) + time $1 AND rez_datawprowadzenia <= date(rez_datawprowadzenia) + time $2",
            }));
            // Same DOW id scheme as the term weekday filter, applied to the reservation's creation
            // timestamp.
            StandardFiltersInformation.Add("rezerwacja_dnitygodnia", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{dni_tygodnia}".Translate("Dni tygodnia"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{poniedzialek}".Translate("Poniedziałek") },
                    new BaseObject { Id = 2, Nazwa = "{wtorek}".Translate("Wtorek") },
                    new BaseObject { Id = 3, Nazwa = "{sroda}".Translate("Środa") },
                    new BaseObject { Id = 4, Nazwa = "{czwartek}".Translate("Czwartek") },
                    new BaseObject { Id = 5, Nazwa = "{piatek}".Translate("Piątek") },
                    new BaseObject { Id = 6, Nazwa = "{sobota}".Translate("Sobota") },
                    new BaseObject { Id = 0, Nazwa = "{niedziela}".Translate("Niedziela") }
                },
                SQL = "EXTRACT (DOW FROM rez_datawprowadzenia) =ANY($1)"
            }));
            // Dictionary filter for reservations on the REZERWACJA card.
            StandardFiltersInformation.Add("rezerwacja_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.REZERWACJA
            }));
            // Boolean additional fields for reservations, read from rez_poladodatkowe.
            StandardFiltersInformation.Add("rezerwacja_checkboxes", new FilterInformation(FILTER_TYPE.TAG_CHECKBOXES, new AdditionalFieldsBooleanFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{pola_logiczne}".Translate("Pola logiczne"),
                Kartoteka = KARTOTEKA_ENUM.REZERWACJA,
                FieldName = "rez_poladodatkowe",
            }));

            // The remarks column comes first, followed by the generated additional fields of
            // rez_poladodatkowe.
            var rezerwacjaFields = new List<SearchField>()
                {
                    new SearchField() { DisplayName = "{uwagi}".Translate("Uwagi"), FieldName = "rez_uwagi"},
                };
            rezerwacjaFields.AddRange(PolaDodatkoweHelper.generateTextSearchFields("rez_poladodatkowe", KARTOTEKA_ENUM.REZERWACJA));
            // Reservation text search over the fields gathered just above.
            StandardFiltersInformation.Add("rezerwacja_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "rezerwacja",
                GroupDisplayName = "{rezerwacja}".Translate("Rezerwacja"),
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = rezerwacjaFields
            }));

            // SPŁATY
            StandardFiltersInformation.Add("splata_stanowisko", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "splata",
                GroupDisplayName = "{splata}".Translate("Spłata"),
                DisplayName = "{stanowisko}".Translate("Stanowisko"),
                Data = AlraRel.iKSORIS.Common.Stanowisko.GetData(new DBFilterData { { "IdModulu[]", new int[] { 1, 4, 5, 6, 11, 13, 14, 20, 22 } } }).Cast<BaseObject>().ToList(),
                SQL = "spl_idstanowiska=ANY($1)"
            }));
            // The station list above is narrowed by passing an int array under the IdModulu[] key
            // to Stanowisko.GetData. The employee list here is unfiltered and matched on
            // spl_idpracownika.
            StandardFiltersInformation.Add("splata_pracownicy", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "splata",
                GroupDisplayName = "{splata}".Translate("Spłata"),
                DisplayName = "{pracownik_wystawca_splaty}".Translate("Pracownik (wystawca spłaty)"),
                Data = AlraRel.iKSORIS.Common.Pracownik.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "spl_idpracownika =ANY($1)"
            }));
            // The CASE returns a boolean. Id 1 keeps positive amounts, shown as KP, and id 2 keeps
            // negative ones, shown as KW. A zero amount fits neither branch. Any other id makes
            // the CASE yield NULL, which a WHERE clause treats as not true, so no rows pass.
            StandardFiltersInformation.Add("splata_typ", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = "splata",
                GroupDisplayName = "{splata}".Translate("Spłata"),
                DisplayName = "{typ}".Translate("Typ"),
                Data = new List<BaseObject> {
                    new BaseObject { Id = 1, Nazwa = "{kp}".Translate("KP") },
                    new BaseObject { Id = 2, Nazwa = "{kw}".Translate("KW") }
                },
                Required = false,
                SQL = "CASE WHEN $1 = 1 THEN spl_kwota > 0 WHEN $1 = 2 THEN spl_kwota < 0 END"
            }));
            // Issue-date range on spl_datautworzenia, with the usual three fragments and date()
            // truncation.
            StandardFiltersInformation.Add("splata_okres_wystawienia", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "splata",
                GroupDisplayName = "{splata}".Translate("Spłata"),
                DisplayName = "{okres_wystawienia}".Translate("Okres wystawienia"),
                SQL = "date(spl_datautworzenia) BETWEEN $1 AND $2",
                SQL_Od = "date(spl_datautworzenia) >= $1",
                SQL_Do = "date(spl_datautworzenia) <= $1"
            }));

            #endregion

            #region KONTRAHENT
            // This call passes an empty string as the fourth argument, whereas the document and
            // reservation party calls pass a qualifier.
            AddKontrahentFilters("kontrahent", "{kontrahent}".Translate("Kontrahent"), "kontrahent", "");
            // The count range compares liczba_biletow and the value range below compares
            // wartosc_biletow. Both names must exist in the query the fragment is added to. The
            // count range sets no AllowDecimal, while the value range allows two decimal places.
            StandardFiltersInformation.Add("kontrahent_bilety_ilosc", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings()
            {
                Group = "kontrahent_bilety",
                GroupDisplayName = "{kontrahent_bilety}".Translate("Kontrahent - bilety"),
                DisplayName = "{liczba}".Translate("Liczba"),
                MinValue = 0,
                SQL = "liczba_biletow BETWEEN $1 AND $2"
            }));
            // Ticket value range from 0 with two decimal places.
            StandardFiltersInformation.Add("kontrahent_bilety_wartosc", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings()
            {
                Group = "kontrahent_bilety",
                GroupDisplayName = "{kontrahent_bilety}".Translate("Kontrahent - bilety"),
                DisplayName = "{wartosc}".Translate("Wartość"),
                MinValue = 0,
                Precision = 2,
                AllowDecimal = true,
                SQL = "wartosc_biletow BETWEEN $1 AND $2"
            }));
            #endregion

            #region KARNETY
            // Pass definitions are read through KarnetDefinicja.GetData and matched on kdf_id.
            StandardFiltersInformation.Add("karnet_definicja", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "karnet",
                GroupDisplayName = "{karnet}".Translate("Karnet"),
                DisplayName = "{definicja}".Translate("Definicja"),
                Data = AlraRel.iKSORIS.Common.Karnety.KarnetDefinicja.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "kdf_id =ANY($1)"
            }));
            // Status ids 0 to 5 are compared directly with kar_status. They follow their own
            // numbering, separate from the ticket statuses near the end.
            StandardFiltersInformation.Add("karnet_status", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "karnet",
                GroupDisplayName = "{karnet}".Translate("Karnet"),
                DisplayName = "{status}".Translate("Status"),
                Data = new List<BaseObject> {
                    new BaseObject { Id = 0, Nazwa = "{zarezerwowany}".Translate("Zarezerwowany") },
                    new BaseObject { Id = 1, Nazwa = "{sprzedany}".Translate("Sprzedany") },
                    new BaseObject { Id = 2, Nazwa = "{zwrocony}".Translate("Zwrócony") },
                    new BaseObject { Id = 3, Nazwa = "{zablokowany}".Translate("Zablokowany") },
                    new BaseObject { Id = 4, Nazwa = "{zamowiony}".Translate("Zamówiony") },
                    new BaseObject { Id = 5, Nazwa = "{anulowany}".Translate("Anulowany") },
                },
                SQL = "kar_status=ANY($1)",
                Required = false
            }));
            // SQL is an overlap test: a pass valid from od to do overlaps the range $1..$2 when od
            // <= $2 and do >= $1. A missing od becomes $2 and a missing do becomes $1, so each
            // missing end counts as open. Example: a pass valid from day 12 with no end matches
            // days 5..15, since 12 <= 15 and the missing end becomes day 5. SQL_Od and SQL_Do are
            // the same text and check that the single date lies inside the validity.
            StandardFiltersInformation.Add("karnet_okres_waznosci", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "karnet",
                GroupDisplayName = "{karnet}".Translate("Karnet"),
                DisplayName = "{okres_waznosci}".Translate("Okres ważności"),
                SQL = "date(COALESCE(kar_waznyod,$2)) <= $2 AND date(COALESCE(kar_waznydo,$1)) >= $1",
                SQL_Od = "date(COALESCE(kar_waznyod,$1)) <= $1 AND date(COALESCE(kar_waznydo,$1)) >= $1",
                SQL_Do = "date(COALESCE(kar_waznyod,$1)) <= $1 AND date(COALESCE(kar_waznydo,$1)) >= $1"
            }));
            #endregion

            #region TOWARY
            // Goods categories are read through TowarKategoria.GetData and matched on
            // tow_idkategorii.
            StandardFiltersInformation.Add("towar_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = AlraRel.iKSORIS.Common.Towary.TowarKategoria.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "tow_idkategorii =ANY($1)"
            }));
            // Type ids 1 and 2 are compared with tow_idtypu.
            StandardFiltersInformation.Add("towar_typ", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{typ}".Translate("Typ"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{usluga}".Translate("Usługa") },
                    new BaseObject { Id = 2, Nazwa = "{towar}".Translate("Towar") }
                },
                SQL = "tow_idtypu=ANY($1)"
            }));
            // Goods match through t_towarygrupy when any of their group links points at a selected
            // group.
            StandardFiltersInformation.Add("towar_grupa", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "grupa".Translate("Grupa"),
                Data = AlraRel.iKSORIS.Common.Towary.TowarGrupa.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "EXISTS(SELECT tgr_id FROM t_towarygrupy WHERE tgr_idtowaru = tow_id AND tgr_idgrupytowarow =ANY($1))"
            }));
            // Direct goods selection on tow_id. The full goods list is read once, at
            // initialization.
            StandardFiltersInformation.Add("towar_towar", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "Towar", // brak tłumaczeń miejscowników
                Data = AlraRel.iKSORIS.Common.Towar.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "tow_id=ANY($1)"
            }));
            // Id 2 gives tow_usuniety = FALSE. Id 3, or any other value, falls into ELSE and gives
            // TRUE. These ids start at 2, so they do not line up with the 1/2 scheme of
            // towar_aktywny below.
            StandardFiltersInformation.Add("towar_usuniety", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{usuniety}".Translate("Usunięty"),
                Data = new List<BaseObject> {
                    new BaseObject { Id = 2, Nazwa = "{bez_usunietych}".Translate("Bez usuniętych") },
                    new BaseObject { Id = 3, Nazwa = "{usuniete}".Translate("Usunięte") }
                },
                Required = false,
                EnableEmpty = true,
                SQL = "CASE WHEN $1 = 2 THEN tow_usuniety = FALSE ELSE tow_usuniety = TRUE END"
            }));
            // Id 2 gives tow_aktywny = 0, and every other id, including 1, gives tow_aktywny = 1.
            // This column is compared with integers, while tow_usuniety above is compared with
            // booleans.
            StandardFiltersInformation.Add("towar_aktywny", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{aktywny}".Translate("Aktywny"),
                Data = new List<BaseObject> {
                   new BaseObject { Id = 1, Nazwa = "{aktywne}".Translate("Aktywne") },
                   new BaseObject { Id = 2, Nazwa = "{nieaktywne}".Translate("Nieaktywne") }
                },
                Required = false,
                EnableEmpty = true,
                SQL = "CASE WHEN $1 = 2 THEN tow_aktywny = 0 ELSE tow_aktywny = 1 END"
            }));
            // The stock range on tom_stan has no Group, so it stands apart from the towar entries.
            // It sets no AllowDecimal or Precision.
            StandardFiltersInformation.Add("towar_stan", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings()
            {
                DisplayName = "{stan}".Translate("Stan"),
                MinValue = 0,
                SQL = "tom_stan BETWEEN $1 AND $2"
            }));
            // Gross price range from 0 with two decimals on tow_cenabrutto.
            StandardFiltersInformation.Add("towar_cenabrutto", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{cena_brutto}".Translate("Cena brutto"),
                MinValue = 0,
                Precision = 2,
                AllowDecimal = true,
                SQL = "tow_cenabrutto BETWEEN $1 AND $2"
            }));
            // Dictionary filter for goods on the TOWARY card.
            StandardFiltersInformation.Add("towar_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.TOWARY
            }));

            // The name column comes first, followed by the generated fields of tow_poladodatkowe.
            var towarFields = new List<SearchField>()
            {
                new SearchField() { DisplayName = "{nazwa}".Translate("Nazwa"), FieldName = "tow_nazwa" }
            };
            towarFields.AddRange(PolaDodatkoweHelper.generateTextSearchFields("tow_poladodatkowe", KARTOTEKA_ENUM.TOWARY));
            // Goods text search over the fields gathered just above.
            StandardFiltersInformation.Add("towar_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "towar",
                GroupDisplayName = "{towar}".Translate("Towar"),
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = towarFields
            }));
            #endregion

            #region KONTROLE
            // Control-date range on bik_datautworzenia, with date() truncation as in the other
            // ranges.
            StandardFiltersInformation.Add("kontrola_okres", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{okres}".Translate("Okres"),
                SQL = "date(bik_datautworzenia) BETWEEN $1 AND $2",
                SQL_Od = "date(bik_datautworzenia) >= $1",
                SQL_Do = "date(bik_datautworzenia) <= $1"
            }));
            // Clock-only comparison like the term hour filters. Bounds 06:00 and 09:00 match a
            // pass-through at 07:45 on any day.
            StandardFiltersInformation.Add("kontrola_godzina", new FilterInformation(FILTER_TYPE.TIME_RANGE, new TimeFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{godzina_przejscia}".Translate("Godzina przejścia"),
                SQL = "bik_datautworzenia::time BETWEEN time $1 AND time $2",
            }));
            // Third copy of the DOW weekday list, here applied to bik_datautworzenia.
            StandardFiltersInformation.Add("kontrola_dnitygodnia", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{dni_tygodnia}".Translate("Dni tygodnia"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 1, Nazwa = "{poniedzialek}".Translate("Poniedziałek") },
                    new BaseObject { Id = 2, Nazwa = "{wtorek}".Translate("Wtorek") },
                    new BaseObject { Id = 3, Nazwa = "{sroda}".Translate("Środa") },
                    new BaseObject { Id = 4, Nazwa = "{czwartek}".Translate("Czwartek") },
                    new BaseObject { Id = 5, Nazwa = "{piatek}".Translate("Piątek") },
                    new BaseObject { Id = 6, Nazwa = "{sobota}".Translate("Sobota") },
                    new BaseObject { Id = 0, Nazwa = "{niedziela}".Translate("Niedziela") }
                },
                SQL = "EXTRACT (DOW FROM bik_datautworzenia) =ANY($1)"
            }));
            // Zones are read through Strefa.GetData and matched on bik_idstrefy.
            StandardFiltersInformation.Add("kontrola_strefa", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{strefa}".Translate("Strefa"),
                Data = AlraRel.iKSORIS.Common.Kontrola.Strefa.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "bik_idstrefy =ANY($1)"
            }));
            // Control points are read through PunktKontroli.GetData and matched on
            // bik_idpunktukontroli.
            StandardFiltersInformation.Add("kontrola_punkt", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{puntk_kontroli}".Translate("Punkt kontroli"),
                Data = AlraRel.iKSORIS.Common.Kontrola.PunktKontroli.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "bik_idpunktukontroli =ANY($1)"
            }));
            // Stations for controls are narrowed by their own IdModulu[] array. That array differs
            // from the one used for payments, so the two lists can hold different stations.
            StandardFiltersInformation.Add("kontrola_stanowisko", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{stanowisko}".Translate("Stanowisko"),
                Data = AlraRel.iKSORIS.Common.Stanowisko.GetData(new DBFilterData { { "IdModulu[]", new int[] { 3, 9 } } }).Cast<BaseObject>().ToList(),
                SQL = "bik_idstanowiska =ANY($1)"
            }));
            // Combo with ids 1 and 2 and no SQL.
            StandardFiltersInformation.Add("kontrola_tylko_pierwsze_wejscie", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = "kontrola",
                GroupDisplayName = "{kontrola}".Translate("Kontrola"),
                DisplayName = "{tylko_pierwsze_wejscie}".Translate("Tylko pierwsze wejście"),
                Data = new List<BaseObject> {
                    new BaseObject { Id = 1, Nazwa = "{wszystkie}".Translate("Wszystkie") },
                    new BaseObject { Id = 2, Nazwa = "{tylko_pierwsze_wejscie}".Translate("Tylko pierwsze wejście") }
                },
                Required = false,
                EnableEmpty = true
            }));
            #endregion

            #region PRZEPUSTKI
            // Pass categories are read through PrzepustkaKategoria.GetData and matched on
            // prz_idkategorii.
            StandardFiltersInformation.Add("przepustka_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "przepustka",
                GroupDisplayName = "{przepustka}".Translate("Przepustka"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = AlraRel.iKSORIS.Common.Przepustki.PrzepustkaKategoria.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "prz_idkategorii =ANY($1)"
            }));
            // Creation-date range on prz_datawprowadzenia.
            StandardFiltersInformation.Add("przepustka_utworzenie", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "przepustka",
                GroupDisplayName = "{przepustka}".Translate("Przepustka"),
                DisplayName = "{okres_utworzenia}".Translate("Okres utworzenia"),
                SQL = "date(prz_datawprowadzenia) BETWEEN $1 AND $2",
                SQL_Od = "date(prz_datawprowadzenia) >= $1",
                SQL_Do = "date(prz_datawprowadzenia) <= $1"
            }));
            #endregion

            #region PRACOWNICY
            // Employee multiselect with SQL = string.Empty, so it carries no fragment. Its
            // checkbox label offers to show inactive staff.
            StandardFiltersInformation.Add("pracownicy", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                DisplayName = "{pracownik}".Translate("Pracownik"),
                Data = AlraRel.iKSORIS.Common.Pracownik.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = string.Empty,
                CheckboxVisible = true,
                CheckboxLabel = "{pokaz_nieaktywnych}".Translate("Pokaż nieaktywnych")
            }));
            // Single-choice version of the employee filter: Required, EnableEmpty off and no SQL.
            // It loads its list through its own GetData call rather than sharing the list of
            // pracownicy.
            StandardFiltersInformation.Add("pracownik", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                DisplayName = "{pracownik}".Translate("Pracownik"),
                Data = AlraRel.iKSORIS.Common.Pracownik.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                EnableEmpty = false,
                Required = true,
                SQL = string.Empty,
                CheckboxVisible = true,
                CheckboxLabel = "{pokaz_nieaktywnych}".Translate("Pokaż nieaktywnych")
            }));
            #endregion

            #region MAGAZYN
            // Warehouse multiselect without Group, matched on mag_id.
            StandardFiltersInformation.Add("magazyny", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                DisplayName = "{magazyn}".Translate("Magazyn"),
                Data = AlraRel.iKSORIS.Common.Magazyn.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "mag_id =ANY($1)"
            }));
            #endregion

            #region KASJER
            // The cashier list is narrowed by passing Kasjer = true to Pracownik.GetData. The
            // combo allows no choice and carries no fragment.
            StandardFiltersInformation.Add("kasjer", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                DisplayName = "{kasjer}".Translate("Kasjer"),
                EnableEmpty = true,
                Data = AlraRel.iKSORIS.Common.Pracownik.GetData(new DBFilterData { { "Kasjer", true } }).Cast<BaseObject>().ToList(),
                SQL = string.Empty,
                CheckboxVisible = true,
                CheckboxLabel = "{pokaz_nieaktywnych}".Translate("Pokaż nieaktywnych")
            }));
            #endregion

            #region AUTOMATY
            // Unlike the station lists above, IdModulu is passed as a single int here, not as an
            // array under the IdModulu[] key.
            StandardFiltersInformation.Add("automat", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                DisplayName = "{automat}".Translate("Automat"),
                EnableEmpty = true,
                Data = AlraRel.iKSORIS.Common.Stanowisko.GetData(new DBFilterData { { "IdModulu", 4 } }).Cast<BaseObject>().ToList(),
                SQL = string.Empty
            }));
            #endregion

            #region DATY
            // Uses FILTER_TYPE.OKRES rather than DATE_RANGE, with DateRangeFilterSettings,
            // Required and no SQL, unlike the grouped date ranges, which supply fragments.
            StandardFiltersInformation.Add("okres", new FilterInformation(FILTER_TYPE.OKRES, new DateRangeFilterSettings()
            {
                DisplayName = "{okres}".Translate("Okres"),
                Required = true,
                SQL = string.Empty
            }));
            // Single required date without a fragment.
            StandardFiltersInformation.Add("data", new FilterInformation(FILTER_TYPE.DATE, new DateFilterSettings() {
                DisplayName = "{data}".Translate("Data"),
                Required = true,
                SQL = string.Empty
            }));
            #endregion

            #region WYDRUK

            // The two print-settings entries below share the same label; only their FILTER_TYPE
            // and settings class tell them apart.
            StandardFiltersInformation.Add("wydruk_pivot", new FilterInformation(FILTER_TYPE.WYDRUK_PIVOT, new WydrukPivotFilterSettings()
            {
                DisplayName = "{ustawienia_wydruku}".Translate("Ustawienia wydruku"),
                Required = true,
            }));
            StandardFiltersInformation.Add("wydruk_wlasny", new FilterInformation(FILTER_TYPE.WYDRUK_WLASNY, new WydrukWlasnyFilterSettings()
            {
                DisplayName = "{ustawienia_wydruku}".Translate("Ustawienia wydruku"),
                Required = true,
            }));
            // AlwaysVisible combo whose ids are 1 for Tak and 2 for Nie.
            StandardFiltersInformation.Add("dolacz_liste_dokumentow", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings
            {
                DisplayName = "{dolacz_liste_dokumentow}".Translate("Dołącz listę dokumentów"),
                Data = new List<BaseObject>
                {
                    new BaseObject() { Id = 1, Nazwa = "{tak}".Translate("Tak") },
                    new BaseObject() { Id = 2, Nazwa = "{nie}".Translate("Nie") }
                },
                DefaultValue = 2,  // Nie
                AlwaysVisible = true
            }));
            #endregion

            // Generic text search with no Group and no Fields assigned here.
            StandardFiltersInformation.Add("text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe")
            }));
            // Required combo with ids 1 and 2, EnableEmpty off and no SQL.
            StandardFiltersInformation.Add("raportfrekwencji_uwzglednianebilety", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{uwzgledniane_statusy_biletow}".Translate("Uwzględniane statusy biletów"),
                DefaultValue = 0,
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 1, Nazwa = "{sprzedane}".Translate("Sprzedane") },
                    new BaseObject() { Id = 2, Nazwa = "{zarezerwowane_plus_sprzedane}".Translate("Zarezerwowane+sprzedane") }
                },
                Required = true,
                EnableEmpty = false
            }));

            // Place categories are built from up to three configured labels. A slot is added only
            // when its label is non-empty, and it keeps its fixed id, so the ids can have gaps.
            // With labels only in slots 1 and 3, the list holds ids 1 and 3; with none, it is
            // empty.
            var kategorieMiejsc = new List<BaseObject>();
            if (!string.IsNullOrEmpty(Miejsce.KATEGORIA1_LABEL))
                kategorieMiejsc.Add(new BaseObject { Id = 1, Nazwa = Miejsce.KATEGORIA1_LABEL });
            if (!string.IsNullOrEmpty(Miejsce.KATEGORIA2_LABEL))
                kategorieMiejsc.Add(new BaseObject { Id = 2, Nazwa = Miejsce.KATEGORIA2_LABEL });
            if (!string.IsNullOrEmpty(Miejsce.KATEGORIA3_LABEL))
                kategorieMiejsc.Add(new BaseObject { Id = 3, Nazwa = Miejsce.KATEGORIA3_LABEL });
            // EmptyLabel supplies the text Wszystkie for an empty selection. The entry has no SQL
            // and stays AlwaysVisible even when kategorieMiejsc holds no items.
            StandardFiltersInformation.Add("raportfrekwencji_uwzglednianemiejsca", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{uwzgledniane_kategorie_miejsc}".Translate("Uwzględniane kategorie miejsc"),
                EmptyLabel = "{wszystkie}".Translate("Wszystkie"),
                Data = kategorieMiejsc,
                AlwaysVisible = true
            }));

            #region VOUCHERS FILTERS
            // The two voucher document calls reuse AddDokumentFilters with their own group keys
            // and third arguments. Their last argument ends in a dot, unlike the empty string used
            // for the plain dokument call.
            AddDokumentFilters("dokumentsprzedazy", "{dokument_sprzedazy}".Translate("Dokument sprzedaży"), "voucher_dokumentsprzedazy", "dokumentsprzedazy.");
            AddDokumentFilters("dokumentrealizacji", "{dokument_realizacji}".Translate("Dokument realizacji"), "voucher_dokumentrealizacji", "dokumentrealizacji.");
            // The voucher series list is narrowed by passing an int array under IdTypu[] to
            // BonSeria.GetData.
            StandardFiltersInformation.Add("vouchery_seria", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "vouchery",
                GroupDisplayName = "{vouchery}".Translate("Vouchery"),
                DisplayName = "{seria}".Translate("Seria"),
                EmptyLabel = "{wszystkie}".Translate("Wszystkie"),
                Data = BonSeria.GetData(new DBFilterData { { "IdTypu[]", new int[] { 2, 3 } } }).Cast<AlraRel.iKSORIS.Common.BaseObject>().ToList(),
                SQL = "bos_id =ANY($1)"
            }));

            // There are no fixed fields here. The series text search holds only what
            // generateTextSearchFields returns for bos_poladodatkowe; if that call returns
            // nothing, Fields is an empty list.
            var seriaBonowFields = new List<SearchField>();
            seriaBonowFields.AddRange(PolaDodatkoweHelper.generateTextSearchFields("bos_poladodatkowe", KARTOTEKA_ENUM.SERIEBONOW));
            // Series text search placed in the vouchery group, with a label naming both the series
            // and the text fields.
            StandardFiltersInformation.Add("seriabonow_text_search", new FilterInformation(FILTER_TYPE.TEXT_SEARCH, new TextSearchFilterSettings()
            {
                Group = "vouchery",
                GroupDisplayName = "{vouchery}".Translate("Vouchery"),
                DisplayName = "{seria___pola_tekstowe}".Translate("Seria - Pola tekstowe"),
                Fields = seriaBonowFields
            }));
            // Dictionary filter on the SERIEBONOW card, in the same vouchery group.
            StandardFiltersInformation.Add("seriabonow_slowniki", new FilterInformation(FILTER_TYPE.TAG_DICTIONARY, new SlownikiFilterSettings()
            {
                Group = "vouchery",
                GroupDisplayName = "{vouchery}".Translate("Vouchery"),
                DisplayName = "{seria___slowniki}".Translate("Seria - Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.SERIEBONOW
            }));
            // Only the valid-to date bon_terminwaznoscido is range-filtered. A voucher valid until
            // day 20 matches a range of days 15..25, whatever its start date.
            StandardFiltersInformation.Add("vouchery_okreswaznosci", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings()
            {
                Group = "vouchery",
                GroupDisplayName = "{vouchery}".Translate("Vouchery"),
                DisplayName = "{okres_waznosci_wazny_do}".Translate("Okres ważności (ważny do)"),
                SQL = "date(bon_terminwaznoscido) BETWEEN $1 AND $2",
                SQL_Od = "date(bon_terminwaznoscido) >= $1",
                SQL_Do = "date(bon_terminwaznoscido) <= $1"
            }));
            #endregion

            #region RAPORTY DYSTRYBUTORÓW

            // Required, always-visible grouping choice with ids 1 to 5 and no SQL.
            StandardFiltersInformation.Add("dystrybutorzy_grupowanie", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{grupowanie}".Translate("Grupowanie"),
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 1, Nazwa = "{wg_terminow}".Translate("wg Terminów") },
                    new BaseObject() { Id = 2, Nazwa = "{wg_wydarzen}".Translate("wg Wydarzeń") },
                    new BaseObject() { Id = 3, Nazwa = "{wg_organizatorow}".Translate("wg Organizatorów") },
                    new BaseObject() { Id = 4, Nazwa = "{wg_grup_wydarzen}".Translate("wg Grup wydarzeń") },
                    new BaseObject() { Id = 5, Nazwa = "{tylko_podsumowanie}".Translate("Tylko podsumowanie") }
                },
                Required = true,
                AlwaysVisible = true
            }));
            // Required price-basis choice with ids 1 and 2 and no SQL.
            StandardFiltersInformation.Add("dystrybutorzy_cena", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{wg_cen}".Translate("Wg cen"),
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 1, Nazwa = "{sprzedazy}".Translate("Sprzedaży") },
                    new BaseObject() { Id = 2, Nazwa = "{dystrybutora}".Translate("Dystrybutora") }
                },
                Required = true,
                AlwaysVisible = true
            }));
            // The four percentage inputs share Mask 00.00% and Width 50 and differ only in key and
            // label. None of them sets SQL, and none is Required.
            StandardFiltersInformation.Add("dystrybutorzy_procent_pisf", new FilterInformation(FILTER_TYPE.INPUT_TEXT, new TextFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{procent_pisf}".Translate("Procent PISF"),
                Required = false,
                Mask = "00.00%",
                Width = 50
            }));
            StandardFiltersInformation.Add("dystrybutorzy_procent_zaiks", new FilterInformation(FILTER_TYPE.INPUT_TEXT, new TextFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{procent_zaiks}".Translate("Procent ZAIKS"),
                Required = false,
                Mask = "00.00%",
                Width = 50
            }));
            StandardFiltersInformation.Add("dystrybutorzy_procent_sfp", new FilterInformation(FILTER_TYPE.INPUT_TEXT, new TextFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{procent_sfp}".Translate("Procent SFP"),
                Required = false,
                Mask = "00.00%",
                Width = 50
            }));
            StandardFiltersInformation.Add("dystrybutorzy_procent_stoart", new FilterInformation(FILTER_TYPE.INPUT_TEXT, new TextFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{procent_stoart}".Translate("Procent STOART"),
                Required = false,
                Mask = "00.00%",
                Width = 50
            }));
            #endregion

            // Required, always-visible combo for grouping positions, with ids 1 and 2 and no SQL.
            StandardFiltersInformation.Add("pozycje_grupowanie", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{grupowanie_pozycji}".Translate("Grupowanie pozycji"),
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 1, Nazwa = "{wg_ceny}".Translate("Wg ceny") },
                    new BaseObject() { Id = 2, Nazwa = "{wg_ceny_i_nazwy}".Translate("Wg ceny i nazwy") }
                },
                Required = true,
                AlwaysVisible = true
            }));
            // Text input that stays AlwaysVisible but has ShowInHeader off.
            StandardFiltersInformation.Add("nazwa_kina", new FilterInformation(FILTER_TYPE.INPUT_TEXT, new TextFilterSettings()
            {
                Group = string.Empty,
                DisplayName = "{nazwa_kina}".Translate("Nazwa kina"),
                Required = false,
                AlwaysVisible = true,
                ShowInHeader = false
            }));
            // LABEL entry built on plain BaseSettings: it has only a translated label and the
            // Required flag.
            StandardFiltersInformation.Add("zaiks", new FilterInformation(FILTER_TYPE.LABEL, new BaseSettings
            {
                DisplayName = "{zaiks}".Translate("ZAIKS"),
                Required = true
            }));

            #region RAPORT ZWROTÓW
            // Return types come from ZwrotTyp.GetWszystkieTypy, cast and copied into a new list.
            // No Group or SQL is set.
            StandardFiltersInformation.Add("typ_zwrotu", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings {
                DisplayName = "{typ_zwrotu}".Translate("Typ zwrotu"),
                Data = AlraRel.iKSORIS.Common.Dokumenty.ZwrotTyp.GetWszystkieTypy().Cast<BaseObject>().ToList()
            }));
            #endregion


            #region RAPORT STANU DÓB NA DZIEŃ
            // Same shape as the data entry, differing only in key and label.
            StandardFiltersInformation.Add("stan_na_dzien", new FilterInformation(FILTER_TYPE.DATE, new DateFilterSettings()
            {
                DisplayName = "{stan_na_dzien}".Translate("Stan na dzień"),
                Required = true,
                SQL = string.Empty
            }));
            #endregion

            #region RAPORT REJESTRU VAT

            // Required combo with date-kind ids 1 to 3, EnableEmpty off and DefaultValue 0.
            StandardFiltersInformation.Add("rejestrvat_typdaty", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                DisplayName = "{typ_daty}".Translate("Typ daty"),
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 1, Nazwa = "{data_wystawienia}".Translate("Data wystawienia") },
                    new BaseObject() { Id = 2, Nazwa = "{data_sprzedazy}".Translate("Data sprzedaży") },
                    new BaseObject() { Id = 3, Nazwa = "{data_obowiazku_podatkowego}".Translate("Data obowiązku podatkowego") }
                },
                DefaultValue = 0,
                AlwaysVisible = true,
                Required = true,
                EnableEmpty = false
                }
            ));
            #endregion

            #region RAPORT KONTA KONTRAHENTA
            // DefaultValue 1 is the id of the first option, Odbiorcy. The combo is Required and
            // always visible, with no SQL.
            StandardFiltersInformation.Add("kontrahent_rezerwacja_typ", new FilterInformation(FILTER_TYPE.COMBO, new ComboFilterSettings()
            {
                DisplayName = "wg_kontrahenta".Translate("Wg kontrahenta"),
                Data = new List<BaseObject> {
                    new BaseObject() { Id = 1, Nazwa = "{odbiorcy}".Translate("Odbiorcy") },
                    new BaseObject() { Id = 2, Nazwa = "{klienta_rezerwujacego}".Translate("Klienta rezerwującego") },
                    new BaseObject() { Id = 3, Nazwa = "{nabywcy}".Translate("Nabywcy") }
                },
                DefaultValue = 1,
                AlwaysVisible = true,
                Required = true,
                EnableEmpty = false
                }
            ));
            #endregion

            // Ticket status ids 0 to 8 are compared directly with bil_status. EmptyLabel shows
            // Wszystkie when nothing is picked.
            StandardFiltersInformation.Add("bilety_statusy", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings()
            {
                Group = "bilet",
                GroupDisplayName = "{bilet}".Translate("Bilet"),
                DisplayName = "{status_biletu}".Translate("Status biletu"),
                EmptyLabel = "{wszystkie}".Translate("Wszystkie"),
                Data = new List<BaseObject>
                {
                    new BaseObject { Id = 0, Nazwa = "{zarezerwowany}".Translate("Zarezerwowany") },
                    new BaseObject { Id = 1, Nazwa = "{sprzedany}".Translate("Sprzedany") },
                    new BaseObject { Id = 2, Nazwa = "{sprawdzony}".Translate("Sprawdzony") },
                    new BaseObject { Id = 3, Nazwa = "{zwrocony_do_kasy}".Translate("Zwrócony do kasy") },
                    new BaseObject { Id = 4, Nazwa = "{zwrocony_do_rezerwacji}".Translate("Zwrócony do rezerwacji") },
                    new BaseObject { Id = 5, Nazwa = "{niewykupiony}".Translate("Niewykupiony") },
                    new BaseObject { Id = 6, Nazwa = "{zamowiony}".Translate("Zamówiony") },
                    new BaseObject { Id = 7, Nazwa = "{zablokowany}".Translate("Zablokowany") },
                    new BaseObject { Id = 8, Nazwa = "{anulowany}".Translate("Anulowany") }
                },
                SQL = "bil_status =ANY($1)"
            }));

            // Called after every direct entry above and before the defaults loop. Any entries it
            // puts into StandardFiltersInformation therefore have SaveDefaultSettings called on
            // them too.
            InitializeKartaKlientaFilters();

            // zapisanie domyślnych ustawień filtrów
            foreach (var predefinedFilter in StandardFiltersInformation)
                predefinedFilter.Value.SaveDefaultSettings();

            // Runs only after the dictionary is complete and every entry's defaults are saved.
            // Entries added after this point would miss the SaveDefaultSettings loop above.
            CreateFilterGroups();
        }
        #endregion
    }
    #endregion
}
