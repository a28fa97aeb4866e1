/*
 * Registers report filter definitions for client cards and for the contractor linked to a card,
 * and builds named groups of filter keys. Each definition pairs a filter kind with settings: a
 * group, translated labels, an optional list of choices, and SQL fragments with $1 and $2
 * placeholders for the chosen values. InitializeKartaKlientaFilters adds the card filters and
 * calls AddKontrahentFilters to add the contractor filters under their own key prefix.
 * CreateFilterGroups fills _FilterGroups. Both write into static collections shared across the
 * partial FilterManager class, and some choice lists are read from the database, a setting or the
 * database version when these methods run.
 */
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.Tools.Common;
using System.Collections.Generic;


using System.Linq;

using log4net;
using AlraRel.iKSORIS.Raporty.Filters.Helpers;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    public static partial class FilterManager
    {
        /// <summary>
        /// Adds every client card filter to StandardFiltersInformation under keys starting with
        /// "kartaklienta". Category and status lists are loaded from the database and copied into
        /// lists during this call, so they show the rows that existed when it ran.
        /// </summary>
        private static void InitializeKartaKlientaFilters()
        {
            // Date range pattern used below: SQL applies when both bounds are set, SQL_Od when
            // only the start is set, SQL_Do when only the end is set. In SQL_Do the single bound
            // is also $1. date() drops the time of day, so both ends are whole inclusive days. A
            // card entered late on the end day still matches.
            StandardFiltersInformation.Add("kartaklienta_okreswprowadzenia", new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{okres_wprowadzenia}".Translate("Okres wprowadzenia"),
                SQL = "date(kkl_datawprowadzenia) BETWEEN $1 AND $2",
                SQL_Od = "date(kkl_datawprowadzenia) >= $1",
                SQL_Do = "date(kkl_datawprowadzenia) <= $1"
            }));

            // Same three-fragment date pattern as the entry date filter, applied to the activation
            // timestamp.
            StandardFiltersInformation.Add("kartaklienta_okresaktywacji", new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{okres_aktywacji}".Translate("Okres aktywacji"),
                SQL = "date(kkl_dataaktywacji) BETWEEN $1 AND $2",
                SQL_Od = "date(kkl_dataaktywacji) >= $1",
                SQL_Do = "date(kkl_dataaktywacji) <= $1"
            }));

            // With both bounds set, a card matches when its validity window overlaps the chosen
            // range: it starts on or before the end ($2) and ends on or after the start ($1). The
            // single-bound variants are identical, so with one bound the given day must lie inside
            // the card's validity window.
            StandardFiltersInformation.Add("kartaklienta_okreswaznosci", new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{okres_waznosci}".Translate("Okres ważności"),
                SQL = "date(kkl_waznaod,$2) <= $2  AND date(kkl_waznado,$1)>=$1",
                SQL_Do = "date(kkl_waznaod,$1) <= $1  AND date(kkl_waznado,$1)>=$1",
                SQL_Od = "date(kkl_waznaod,$1) <= $1  AND date(kkl_waznado,$1)>=$1"
            }));

            // Unlike kartaklienta_okreswaznosci, which tests the whole validity window, this
            // filter tests only the end date against the chosen range.
            StandardFiltersInformation.Add("kartaklienta_waznado", new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{wazna_do}".Translate("Ważna do"),
                SQL = "date(kkl_waznado) BETWEEN $1 AND $2",
                SQL_Od = "date(kkl_waznado) >= $1",
                SQL_Do = "date(kkl_waznado) <= $1"
            }));

            // Choice 1 turns into kkl_aktywna = TRUE. Any other value, including 2, turns into
            // FALSE, so the SQL depends on the Id values below and not on their order.
            StandardFiltersInformation.Add("kartaklienta_aktywna", new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{aktywna}".Translate("Aktywna"),
                Data = new List<BaseObject>() {
                    new BaseObject(){
                        // Id 1 must stay the "active only" choice, because the CASE in the SQL
                        // tests for 1 explicitly.
                        Id = 1,
                        Nazwa = "{tylko_aktywne}".Translate("Tylko aktywne")
                    },
                    new BaseObject(){
                        Id = 2,
                        Nazwa = "{tylko_nieaktywne}".Translate("Tylko nieaktywne")
                    }
                    },
                EnableEmpty = true,
                SQL = "kkl_aktywna = CASE WHEN $1 = 1 THEN TRUE ELSE FALSE END"
            }));

            // kkk_id=ANY($1) matches when the card's category id is one of the ids in the selected
            // array. Selecting two categories matches cards in either of them.
            StandardFiltersInformation.Add("kartaklienta_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = Common.KartyKlienta.KartaKlientaKategoria.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "kkk_id=ANY($1)"
            }));

            // Status works like category: the choice list is a database snapshot, and a card
            // matches if its kks_id is among the selected ids.
            StandardFiltersInformation.Add("kartaklienta_status", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{status}".Translate("Status"),
                Data = Common.KartyKlienta.KartaKlientaStatus.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                SQL = "kks_id=ANY($1)"
            }));

            // Boolean filters over the card's additional fields. The fields are identified by the
            // card register and the kkl_poladodatkowe column, not by a fixed SQL fragment.
            StandardFiltersInformation.Add("kartaklienta_checkboxes", new FilterInformation(FILTER_TYPE.ADDITIONALFIELDS_BOOL, new AdditionalFieldsBooleanFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{pola_logiczne}".Translate("Pola logiczne"),
                Kartoteka = KARTOTEKA_ENUM.KARTYKLIENTA,
                FieldName = "kkl_poladodatkowe"
            }));

            // Both bounds are substituted into a BETWEEN, so the range is inclusive. MinValue 0
            // and AllowDecimal configure the numeric input.
            StandardFiltersInformation.Add("kartaklienta_saldo", new FilterInformation(FILTER_TYPE.NUMERICRANGEFILTER, new NumericRangeFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{saldo}".Translate("Saldo"),
                AllowDecimal = true,
                MinValue = 0,
                SQL = " kkl_saldo BETWEEN $1 AND $2"
            }));

            // Dictionary filters for the card register. No Prefix is set here, unlike the
            // contractor dictionary filter, which qualifies its columns with the table name.
            StandardFiltersInformation.Add("kartaklienta_slowniki", new FilterInformation(FILTER_TYPE.SLOWNIKI, new SlownikiFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "slowniki".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.KARTYKLIENTA
            }));

            // The text search field list is built before the filter is added, so the card number
            // comes first and the generated additional-field entries follow it.
            var fields_info = new List<DataTypes.SearchField>();
            fields_info.Add(new DataTypes.SearchField()
            {
                DisplayName = "{numer}".Translate("Numer"),
                FieldName = "kkl_numersearch"
            });

            // Adds one search field per text additional field of the card register, read from
            // kkl_poladodatkowe.
            fields_info.AddRange(PolaDodatkoweHelper.generateTextSearchFields("kkl_poladodatkowe", KARTOTEKA_ENUM.KARTYKLIENTA));

            StandardFiltersInformation.Add("kartaklienta_text_search", new FilterInformation(FILTER_TYPE.TEXTSEARCHFILTER, new TextSearchFilterSettings()
            {
                Group = "kartaklienta",
                GroupDisplayName = "{karta_klienta}".Translate("Karta klienta"),
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = fields_info
            }));

            // Called with group "Karta klienta - klient", group display name "kartaklienta_klient"
            // and key prefix "kartaklienta_klient", with no table prefix. Its filters therefore
            // get keys such as "kartaklienta_klient_kategoria" and refer to t_kontrahenci and
            // t_kontrahencidane.
            AddKontrahentFilters("Karta klienta - klient", "kartaklienta_klient", "kartaklienta_klient", "");

            // This key has no suffix, so it does not clash with the prefixed keys added just
            // above. The fragment compares kon_id through the alias kartaklienta_klient, which the
            // surrounding query must expose.
            StandardFiltersInformation.Add("kartaklienta_klient", new FilterInformation(FILTER_TYPE.BASE_OBJECT_FILTER, new BaseObjectFilterSettings()
            {
                Group = "kartaklientaklient",
                GroupDisplayName = "{karta_klienta_klient}".Translate("Karta klienta - Klient"),
                DisplayName = "{wybrany}".Translate("Wybrany"),

                SQL = "kartaklienta_klient.kon_id = $1"
            }));

            // This filter and the next set no SQL and have an empty group. Only the key and the
            // chosen Id (1 for yes, 2 for no) identify what was picked.
            StandardFiltersInformation.Add("kartaklienta_przedplacona_niezerowa", new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
            {
                Group = "",
                DisplayName = "{niezerowa_w_okresie}".Translate("Niezerowa w okresie"),
                Data = new List<BaseObject>() {
                    new BaseObject(){
                        Id = 1,
                        Nazwa = "{tak}".Translate("Tak")
                    },
                    new BaseObject(){
                        Id = 2,
                        Nazwa = "{nie}".Translate("Nie")
                    }
                    },
                EnableEmpty = true
            }));

            // Same yes/no choice list as the previous filter, for the used-in-period condition.
            StandardFiltersInformation.Add("kartaklienta_przedplacona_uzyta", new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
            {
                Group = "",
                DisplayName = "{uzywana_w_okresie}".Translate("Używana w okresie"),
                Data = new List<BaseObject>() {
                    new BaseObject(){
                        Id = 1,
                        Nazwa = "{tak}".Translate("Tak")
                    },
                    new BaseObject(){
                        Id = 2,
                        Nazwa = "{nie}".Translate("Nie")
                    }
                    },
                EnableEmpty = true
            }));
        }

        /// <summary>
        /// Fills _FilterGroups, which maps a group name to an ordered list of filter keys. The keys
        /// are plain strings, so they have to match keys registered in StandardFiltersInformation.
        /// </summary>
        private static void CreateFilterGroups()
        {
            // The sales document group lists its filters in display order. The optional sales
            // period key is appended after the list is stored.
            _FilterGroups.Add("sprzedaż_dokument", new List<string>() {
                    "dokument_okres_wystawienia",
                    "dokument_okres_obowiazkupodatkowego",
                    "dokument_godzina",
                    "dokument_dnitygodnia",
                    "dokument_uwzgledniane_dokumenty",
                    "dokument_kasjerzy",
                    "dokument_pracownicy",
                    "dokument_typy",
                    "dokument_podtypy",
                    "dokument_formyplatnosci",
                    "dokument_stanowisko",
                    "dokument_konta_bankowe",
                    "dokument_sprzedawca",
                    "dokument_wystawca",
                    "dokument_text_search"
                });
            // Reads the "raporty|filtry|okres_sprzedazy" setting with a default of false. The
            // sales period filter joins the group only when the setting is on.
            if (UstawieniaParametry.GetBoolValue("raporty|filtry|okres_sprzedazy", false))
            {
                // Indexing by the key works only because the group was added just above. The key
                // lands at the end of the list.
                _FilterGroups["sprzedaż_dokument"].Add("dokument_okres_sprzedazy");
            }

            // Voucher group, built on sales document filters that use the
            // "voucher_dokumentsprzedazy" prefix. It is a shorter set than the main sales group
            // and has no optional member.
            _FilterGroups.Add("voucher_dokumentsprzedazy", new List<string>() {
                    "voucher_dokumentsprzedazy_okres_wystawienia",
                    "voucher_dokumentsprzedazy_okres_obowiazkupodatkowego",
                    "voucher_dokumentsprzedazy_godzina",
                    "voucher_dokumentsprzedazy_dnitygodnia",
                    "voucher_dokumentsprzedazy_kasjerzy",
                    "voucher_dokumentsprzedazy_pracownicy",
                    "voucher_dokumentsprzedazy_typy",
                    "voucher_dokumentsprzedazy_formyplatnosci",
                    "voucher_dokumentsprzedazy_stanowisko"
                });

            // One group that combines filters for dates, events, event topics, locations, venues,
            // event groups and organisers.
            _FilterGroups.Add("terminy", new List<string>() {
                "termin",
                "termin_okres",
                "termin_status",
                "termin_aktywny",
                "termin_bilety_sprzedane",
                "termin_dnitygodnia",
                "termin_godzinarozpoczecia",
                "termin_godzinazakonczenia",
                "termin_personel",
                "termin_slowniki",
                "terminy_checkboxes",
                "wydarzenia_archiwalne",
                "wydarzenia",
                "wydarzenia_checkboxes",
                "wydarzenia_slowniki",
                "wydarzenia_text_search",
                "tematwydarzenia",
                "tematwydarzenia_kategoria",
                "lokalizacje",
                "lokalizacje_slowniki",
                "obiekty",
                "grupy_wydarzen",
                "grupy_wydarzen_slowniki",
                "organizatorzy"
            });
        }

        /// <summary>
        /// Adds the standard contractor filters under keys built as field_prefix plus a suffix.
        /// Every filter gets the given group and display name, and its SQL refers to the contractor
        /// table and its data table. With table_prefix "k" the fragments use "k" and "k_dane". With
        /// an empty prefix they use t_kontrahenci and t_kontrahencidane.
        /// </summary>
        private static void AddKontrahentFilters(string grupa, string grupa_display_name, string field_prefix = "", string table_prefix = "")
        {
            // A null table_prefix is not equal to string.Empty, so it also replaces both defaults.
            // tb_k then becomes null, and tb_d becomes "_dane" because C# concatenates null as an
            // empty string.
            var tb_k = "t_kontrahenci";
            if (table_prefix != string.Empty)
            {
                tb_k = table_prefix;
            }

            // The data table name is derived from the same prefix by appending "_dane", so the two
            // aliases stay paired.
            var tb_d = "t_kontrahencidane";
            if (table_prefix != string.Empty)
            {
                tb_d = table_prefix + "_dane";
            }

            // Categories are loaded once per call. A contractor matches when kon_idkategorii is in
            // the selected id array.
            StandardFiltersInformation.Add(field_prefix + "_kategoria", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{kategoria}".Translate("Kategoria"),
                Data = KontrahentKategoria.GetData().Cast<BaseObject>().ToList(),
                SQL = tb_k + ".kon_idkategorii=ANY($1)"
            }));

            // Country lives in the data table, so this fragment uses tb_d and not tb_k.
            StandardFiltersInformation.Add(field_prefix + "_kraj", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{kraj}".Translate("Kraj"),
                Data = Kraj.Wszystkie.Cast<BaseObject>().ToList(),
                SQL = tb_d + ".kod_idkraju =ANY($1)"
            }));

            // The mapping is inverted compared with the card "aktywna" filter. Choice 1 ("without
            // hidden") gives kon_usuniety = FALSE, and any other value gives TRUE.
            StandardFiltersInformation.Add(field_prefix + "_ukryci", new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{ukryci}".Translate("Ukryci"),
                Data = new List<BaseObject>()
                {
                    new BaseObject(){
                        Id = 1,
                        Nazwa = "{bez_ukrytych}".Translate("Bez ukrytych")
                    },
                    new BaseObject(){
                        Id = 2,
                        Nazwa = "{tylko_ukryci}".Translate("Tylko ukryci")
                    }
                },
                EnableEmpty = true,
                SQL = tb_k + ".kon_usuniety = CASE WHEN $1 = 1 THEN FALSE ELSE TRUE END"
            }));

            // Fixed choices 0, 1 and 2 are matched against kon_rodzaj by id, so they have to agree
            // with the values stored in that column.
            StandardFiltersInformation.Add(field_prefix + "_rodzaj", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{rodzaj}".Translate("Rodzaj"),
                Data = new List<BaseObject>()
                {
                    new BaseObject(){
                        Id = 0 ,
                        Nazwa = "{nieokreslony}".Translate("Nieokreślony")
                    },
                    new BaseObject(){
                        Id = 1 ,
                        Nazwa = "{os_fizyczna}".Translate("Os. fizyczna")
                    },
                    new BaseObject(){
                        Id = 2 ,
                        Nazwa = "{firma}".Translate("Firma")
                    }
                },
                SQL = tb_k + ".kon_rodzaj =ANY($1)"
            }));

            // Uses the PostgreSQL array overlap operator. kon_typ is treated as an array, and a
            // contractor matches if it shares at least one element with the array built from $1.
            StandardFiltersInformation.Add(field_prefix + "_typ", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{typ}".Translate("Typ"),
                Data = KontrahentTyp.Typy.Cast<BaseObject>().ToList(),
                SQL = tb_k + ".kon_typ && ARRAY[($1)]"
            }));

            // The key and SQL are the same in both branches. Only the source of the choices
            // changes: from database version 59.4 on they come from KontrahentSposobDodania.Lista,
            // and before that from the KONTRAHENT_SPOSOBDODANIA enum, where each Id is the enum's
            // integer value and each label is its untranslated member name.
            if (Common.Database.WersjaBazy.CheckMinimumVersion(59, 4))
            {
                // Dla wersji bazy 59.4.0
                StandardFiltersInformation.Add(field_prefix + "_sposobdodania", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{sposob_dodania}".Translate("Sposób dodania"),
                    Data = KontrahentSposobDodania.Lista.Cast<BaseObject>().ToList(),
                    SQL = tb_k + ".kon_sposobdodania =ANY($1)"
                }));
            }
            else
            {
                // Przed 59.4.0
                StandardFiltersInformation.Add(field_prefix + "_sposobdodania", new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{sposob_dodania}".Translate("Sposób dodania"),
                    Data = System.Enum.GetValues(typeof(KONTRAHENT_SPOSOBDODANIA)).Cast<KONTRAHENT_SPOSOBDODANIA>().Select(s => new BaseObject { Id = (int)s, Nazwa = s.ToString() }).ToList(),
                    SQL = tb_k + ".kon_sposobdodania =ANY($1)"
                }));
            }

            // Date range filter on the contractor's creation timestamp, truncated to a day, with
            // the same three-fragment pattern as the card date filters.
            StandardFiltersInformation.Add(field_prefix + "_datadodania", new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{data_dodania}".Translate("Data dodania"),
                SQL = "date(" + tb_k + ".kon_datautworzenia) BETWEEN $1 AND $2",
                SQL_Od = "date(" + tb_k + ".kon_datautworzenia) >= $1",
                SQL_Do = "date(" + tb_k + ".kon_datautworzenia) <= $1"
            }));

            // Same pattern as the creation date filter, on the last modification timestamp.
            StandardFiltersInformation.Add(field_prefix + "_datamodyfikacji", new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{data_modyfikacji}".Translate("Data modyfikacji"),
                SQL = "date(" + tb_k + ".kon_datamodyfikacji) BETWEEN $1 AND $2",
                SQL_Od = "date(" + tb_k + ".kon_datamodyfikacji) >= $1",
                SQL_Do = "date(" + tb_k + ".kon_datamodyfikacji) <= $1"
            }));

            // Consent filters receive the table prefix with a trailing dot, so they can qualify
            // their columns. Aktywne true selects current consents, and the next entry uses false
            // for archived ones.
            StandardFiltersInformation.Add(field_prefix + "_kontrahent_zgody", new FilterInformation(FILTER_TYPE.KONTRAHENT_ZGODY, new KontrahentZgodyFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{zgody}".Translate("Zgody"),
                Prefix = tb_k + ".",
                Aktywne = true
            }));

            // Same settings as the current-consents filter except Aktywne false, which makes it
            // work on archived consents.
            StandardFiltersInformation.Add(field_prefix + "_kontrahent_zgody_archiwalne", new FilterInformation(FILTER_TYPE.KONTRAHENT_ZGODY, new KontrahentZgodyFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{zgody_archiwalne}".Translate("Zgody archiwalne"),
                Prefix = tb_k + ".",
                Aktywne = false
            }));

            // Contractor dictionary filters, qualified with the table prefix and a dot, unlike the
            // card dictionary filter, which sets no prefix.
            StandardFiltersInformation.Add(field_prefix + "_kontrahent_slowniki", new FilterInformation(FILTER_TYPE.SLOWNIKI, new SlownikiFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{slowniki}".Translate("Słowniki"),
                Kartoteka = KARTOTEKA_ENUM.KONTRAHENCI,
                Prefix = tb_k + "."
            }));

            // The searchable fields come from both tables: name, city, postal code and the NIP
            // search column come from the data table, and email and login come from the contractor
            // table. Changing table_prefix therefore moves all of them together.
            StandardFiltersInformation.Add(field_prefix + "_text_search", new FilterInformation(FILTER_TYPE.TEXTSEARCHFILTER, new TextSearchFilterSettings()
            {
                Group = grupa,
                GroupDisplayName = grupa_display_name,
                DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                Fields = new List<DataTypes.SearchField>()
                {
                    new DataTypes.SearchField(){
                        DisplayName = "{nazwa}".Translate("Nazwa"),
                        FieldName=tb_d+".kod_nazwa"
                    },
                    new DataTypes.SearchField(){
                        DisplayName = "{email}".Translate("Email"),
                        FieldName = tb_k+".kon_email"
                    },
                    new DataTypes.SearchField(){
                        DisplayName = "{login}".Translate("Login"),
                        FieldName = tb_k+".kon_login"
                    },
                    new DataTypes.SearchField(){
                        DisplayName = "{miejscowosc}".Translate("Miejscowość"),
                        FieldName = tb_d+".kod_miejscowosc"
                    },
                    new DataTypes.SearchField(){
                        DisplayName = "{kod_pocztowy}".Translate("Kod pocztowy"),
                        FieldName =tb_d+".kod_kod"
                    },
                    new DataTypes.SearchField(){
                        DisplayName = "{nip}".Translate("NIP"),
                        FieldName =tb_d+".kod_nipsearch"
                    },
                }
            }));
        }
    }
}
