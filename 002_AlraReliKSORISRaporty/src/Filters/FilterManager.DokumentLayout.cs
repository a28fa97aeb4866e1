/*
 * Registers the standard document filters in StandardFiltersInformation and keeps the filter
 * panel's FilterItem controls in step with CurrentFilters. Each filter is keyed by field_prefix
 * plus a fixed suffix. Each carries a SQL fragment with $1/$2 placeholders, with table_name
 * prepended verbatim to the column names. The show and hide methods reach a filter's FilterItem
 * through filter.Parent.Parent, so they act only on filters placed in the panel by
 * AddFilterToLayoutControl. Bulk changes are wrapped in BeginUpdate/EndUpdate, with EndUpdate in a
 * finally block.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using System;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.DevExpressTools.Translations;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    public static partial class FilterManager
    {
        /// <summary>
        /// Dodaje standardowe filtry dla dokumentów
        /// </summary>
        private static void AddDokumentFilters(string grupa, string grupa_display_name, string field_prefix = "", string table_name = "")
        {
            // table_name is concatenated straight in front of each column, so it must carry its
            // own separator: "d." gives "d.dok_id IN (...)", while an empty string leaves the
            // column unqualified. Every Data list below is fetched and turned into a List when
            // this method runs. In the subquery, the first branch returns documents linked to
            // payments from the chosen accounts. For documents with dok_idtypudokumentu = 4, the
            // second branch returns their dok_iddokumentusprzedazy instead, so the document that
            // id points to is matched. Both branches reuse the same $1 array.
            StandardFiltersInformation.Add(field_prefix + "_konta_bankowe",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{konta_bankowe}".Translate("Konta bankowe"),
                    Data = KontoBankowe.GetData(new AlraRel.Tools.Common.DBFilterData()).Cast<BaseObject>().ToList(),
                    SQL = @"
                    " + table_name+ @"dok_id IN
    	            (
                      SELECT DISTINCT iddok
                      FROM
                      (
                          SELECT dos_iddokumentu as iddok FROM t_dokumentysplaty inner join t_splaty on dos_idsplaty = spl_id WHERE spl_idkontabankowego =ANY($1) 
                          UNION
                          SELECT dok_iddokumentusprzedazy FROM t_dokumenty INNER JOIN t_dokumentysplaty ON dos_iddokumentu = dok_id INNER JOIN t_splaty ON dos_idsplaty = spl_id WHERE spl_idkontabankowego =ANY($1)  AND dok_idtypudokumentu = 4
                      ) dokunion
                    )"
                }));

            // The only option, Id 1, applies a fragment that keeps a row when its type is outside
            // (1,2) and its subtype is not 2102. Failing that, all three flags
            // dok_fakturadoparagonu, dok_paragonzerujacyprzedfaktura and dok_dokumentdowz must be
            // false or NULL. EnableEmpty with Required = false lets the user leave this combo
            // unset.
            StandardFiltersInformation.Add(field_prefix + "_uwzgledniane_dokumenty",
                new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{uwzgledniane_dokumenty}".Translate("Uwzględniane dokumenty"),
                    Data = new List<BaseObject>
                    {
                        new BaseObject {Id = 1, Nazwa = "Pomiń faktury do paragonu oraz dowodu wydania" }
                    },
                    Required = false,
                    EnableEmpty = true,
                    SQL = @"((" + table_name + @"dok_idtypudokumentu NOT IN(1,2) AND "+ table_name + "dok_idpodtypu NOT IN(2102)) OR (COALESCE(" + table_name + "dok_fakturadoparagonu,FALSE) = FALSE AND COALESCE(" + table_name + "dok_paragonzerujacyprzedfaktura,FALSE)=FALSE AND COALESCE(" + table_name + "dok_dokumentdowz,FALSE) = FALSE))"
                }));

            // date() drops the time part, so an inclusive BETWEEN covers the whole end day: with
            // $2 = 31 Jan, a document issued on 31 Jan at 23:59 still matches. SQL_Od and SQL_Do
            // are one-sided forms that each take their single bound as $1.
            StandardFiltersInformation.Add(field_prefix + "_okres_wystawienia",
                new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{okres_wystawienia}".Translate("Okres wystawienia"),
                    SQL = "date(" + table_name + "dok_datawystawienia) BETWEEN $1 AND $2",
                    SQL_Od = "date(" + table_name + "dok_datawystawienia) >= $1",
                    SQL_Do = "date(" + table_name + "dok_datawystawienia) <= $1"
                }));

            // Same date-range pattern as the issue period, applied to the tax obligation date
            // column.
            StandardFiltersInformation.Add(field_prefix + "_okres_obowiazkupodatkowego",
                new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{okres_obowiazku_podatkowego}".Translate("Okres obowiązku podatkowego"),
                    SQL = "date(" + table_name + "dok_dataobowiazkupodatkowego) BETWEEN $1 AND $2",
                    SQL_Od = "date(" + table_name + "dok_dataobowiazkupodatkowego) >= $1",
                    SQL_Do = "date(" + table_name + "dok_dataobowiazkupodatkowego) <= $1"
                }));

            // The sales-period filter is registered only when this setting is true (default
            // false). Code that looks up the "_okres_sprzedazy" key must therefore allow it to be
            // absent.
            if (UstawieniaParametry.GetBoolValue("raporty|filtry|okres_sprzedazy", false))
            {
                StandardFiltersInformation.Add(field_prefix + "_okres_sprzedazy",
                    new FilterInformation(FILTER_TYPE.ZAKRES_DAT_PELNY, new DateRangeFilterSettings
                    {
                        Group = grupa,
                        GroupDisplayName = grupa_display_name,
                        DisplayName = "{okres_sprzedazy}".Translate("Okres sprzedaży"),
                        SQL = "date(" + table_name + "dok_datasprzedazy) BETWEEN $1 AND $2",
                        SQL_Od = "date(" + table_name + "dok_datasprzedazy) >= $1",
                        SQL_Do = "date(" + table_name + "dok_datasprzedazy) <= $1"
                    }));
            }

            // Each row's dok_datautworzenia is compared with its own date plus the two times, so
            // only the time of day counts, on any date. With $1 = 08:00 and $2 = 16:00, a row
            // created at 09:30 passes and one created at 17:00 does not. Both bounds fall on the
            // same day, so no row matches unless $1 is not later than $2.
            StandardFiltersInformation.Add(field_prefix + "_godzina",
                new FilterInformation(FILTER_TYPE.GODZ_FILTER, new TimeFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{godzina_wystawienia}".Translate("Godzina wystawienia"),
                    SQL = table_name + "dok_datautworzenia >= date(" + table_name + "dok_datautworzenia) + time $1 AND " + table_name + "dok_datautworzenia <= date(" + table_name + "dok_datautworzenia) + time $2"
                }));

            // The Ids follow PostgreSQL EXTRACT(DOW) numbering, where Sunday is 0 and Monday is 1.
            // That is why Sunday comes last with Id 0 instead of 7.
            StandardFiltersInformation.Add(field_prefix + "_dnitygodnia",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{dni_tygodnia}".Translate("Dni tygodnia"),
                    Data = new List<BaseObject>
                    {
                        new BaseObject {Id = 1, Nazwa = "{poniedzialek}".Translate("Poniedziałek")},
                        new BaseObject {Id = 2, Nazwa = "{wtorek}".Translate("Wtorek")},
                        new BaseObject {Id = 3, Nazwa = "{sroda}".Translate("Środa")},
                        new BaseObject {Id = 4, Nazwa = "{czwartek}".Translate("Czwartek")},
                        new BaseObject {Id = 5, Nazwa = "{piatek}".Translate("Piątek")},
                        new BaseObject {Id = 6, Nazwa = "{sobota}".Translate("Sobota")},
                        new BaseObject {Id = 0, Nazwa = "{niedziela}".Translate("Niedziela")}
                    },
                    SQL = "EXTRACT (DOW FROM " + table_name + "dok_datawystawienia) =ANY($1)"
                }));

            // Filters the same dok_idpracownika column as "_pracownicy", but the choice list holds
            // only employees loaded with the "Kasjer" flag. The checkbox option is shown next to
            // the list.
            StandardFiltersInformation.Add(field_prefix + "_kasjerzy",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{kasjer}".Translate("Kasjer"),
                    Data = Pracownik.GetData(new DBFilterData { { "Kasjer", true } }).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idpracownika=ANY($1)",
                	CheckboxVisible = true,
                    CheckboxLabel = "{pokaz_nieaktywnych}".Translate("Pokaż nieaktywnych")
                }));

            // Loads every employee, with no filter data, for the same issuer column.
            StandardFiltersInformation.Add(field_prefix + "_pracownicy",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{pracownik_wystawca}".Translate("Pracownik (wystawca)"),
                    Data = Pracownik.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idpracownika =ANY($1)"
                }));

            // Selected type ids are passed as one array and matched with =ANY($1).
            StandardFiltersInformation.Add(field_prefix + "_typy",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{typ}".Translate("Typ"),
                    Data = Common.Dokumenty.TypDokumentu.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idtypudokumentu=ANY($1)"
                }));

            // Selected subtype ids are passed as one array and matched with =ANY($1).
            StandardFiltersInformation.Add(field_prefix + "_podtypy",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{podtyp}".Translate("Podtyp"),
                    Data = Common.Dokumenty.PodtypDokumentu.GetData(new DBFilterData()).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idpodtypu=ANY($1)"
                }));

            // The list comes from FormaPlatnosci.GetWszystkie rather than a GetData query.
            StandardFiltersInformation.Add(field_prefix + "_formyplatnosci",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{forma_platnosci}".Translate("Forma płatności"),
                    Data = Common.Dokumenty.FormaPlatnosci.GetWszystkie().Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idformyplatnosci=ANY($1)"
                }));
            
            // The station list is limited to the module ids in this fixed array. The SQL itself
            // filters only on the chosen station ids.
            StandardFiltersInformation.Add(field_prefix + "_stanowisko",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{stanowisko}".Translate("Stanowisko"),
                    Data = Stanowisko.GetData(new DBFilterData { { "IdModulu[]", new int[] { 1, 2, 4, 5, 6, 11, 13, 14, 20, 22 } } }).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idstanowiska=ANY($1)"
                }));

            // Trace: $1 = 1 requires dok_anulowany to be FALSE, and $1 = 2 requires it to be TRUE.
            // A NULL counts as not cancelled. DefaultValue = 1 preselects non-cancelled documents.
            // AlwaysVisible keeps this filter out of the bulk hide logic in
            // UpdateFiltersVisibility and HideAllFilters.
            StandardFiltersInformation.Add(field_prefix + "_status_anulowania",
                new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{status_anulownia}".Translate("Status anulowania"),
                    Data = new List<BaseObject>
                    {
                        new BaseObject {Id = 1, Nazwa = "Tylko nieanulowane" },
                        new BaseObject {Id = 2, Nazwa = "Tylko anulowane" }
                    },
                    DefaultValue = 1,
                    AlwaysVisible = true,
                    EnableEmpty = true,
                    SQL = @"(COALESCE(" + table_name + "dok_anulowany,FALSE) = CASE WHEN $1 = 1 THEN FALSE ELSE TRUE END)"
                }));

            // Trace: $1 = 1 requires dok_splacone to be TRUE, and $1 = 2 requires it to be FALSE.
            // A NULL counts as not paid. There is no default, so the filter starts empty.
            StandardFiltersInformation.Add(field_prefix + "_status_splaty",
                new FilterInformation(FILTER_TYPE.COMBOFILTER, new ComboFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{status_sprzedazy}".Translate("Status spłaty"),
                    Data = new List<BaseObject>
                    {
                        new BaseObject {Id = 1, Nazwa = "{splacone}".Translate("Spłacone") },
                        new BaseObject {Id = 2, Nazwa = "{niesplacowne}".Translate("Niespłacone") }
                    },
                    EnableEmpty = true,
                    SQL = @"(COALESCE(" + table_name + "dok_splacone,FALSE) = CASE WHEN $1 = 1 THEN TRUE ELSE FALSE END)"
                }));

            // Delivery methods are loaded with the parameterless GetData overload.
            StandardFiltersInformation.Add(field_prefix + "_sposobydostawy",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{sposob_dostawy}".Translate("Sposób dostawy"),
                    Data = SposobDostawy.GetData().Cast<BaseObject>().ToList(),
                    SQL = table_name + "dok_idsposobudostawy=ANY($1)"
                }));

            // The column belongs to a relation named dokument_sprzedawca, which the report query
            // must provide. table_name is prepended in front of that name as well.
            StandardFiltersInformation.Add(field_prefix + "_sprzedawca",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{sprzedawca}".Translate("Sprzedawca"),
                    Data = Firma.GetData(null).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dokument_sprzedawca.daf_idfirmy = ANY($1)"
                }));

            // Uses the same company list as the seller filter, but matches against the
            // dokument_wystawca relation.
            StandardFiltersInformation.Add(field_prefix + "_wystawca",
                new FilterInformation(FILTER_TYPE.MULTISELECTFILTER, new MultiSelectFilterSettings()
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{wystawca}".Translate("Wystawca"),
                    Data = Firma.GetData(null).Cast<BaseObject>().ToList(),
                    SQL = table_name + "dokument_wystawca.daf_idfirmy = ANY($1)"
                }));

            // A text search over a single column. Its FieldName gets the same table_name prefix as
            // the SQL fragments.
            StandardFiltersInformation.Add(field_prefix + "_text_search",
                new FilterInformation(FILTER_TYPE.TEXTSEARCHFILTER, new TextSearchFilterSettings
                {
                    Group = grupa,
                    GroupDisplayName = grupa_display_name,
                    DisplayName = "{pola_tekstowe}".Translate("Pola tekstowe"),
                    Fields = new List<DataTypes.SearchField>
                    {
                        new DataTypes.SearchField{
                            // To search more columns, add further SearchField entries to this
                            // list.
                            DisplayName = "{paragon_nip}".Translate("Paragon NIP"),
                            FieldName = table_name + "dok_paragon_nip_wartosc"
                        }
                    }
                }));
        }

        /// <summary>
        /// Czyści wszystkie kontrolki
        /// </summary>
        private static void ClearLayoutControl()
        {
            // When no panel is assigned, the null-conditional makes this a no-op.
            FilterPanelControl?.Controls.Clear();
        }

        /// <summary>
        /// Dodaje nowy filtr do panelu z filtrami
        /// </summary>
        private static void AddFilterToLayoutControl(BaseFilter filter)
        {
            // Without a panel the filter is not added at all. Later show and hide calls then
            // cannot find its FilterItem and leave it unchanged.
            if (FilterPanelControl != null)
            {
                // The show and hide methods find this item again through filter.Parent.Parent, so
                // they depend on the filter control being nested inside it that way.
                var fi = new FilterItem() { Filter = filter };

                FilterPanelControl.Controls.Add(fi);

                // WinForms lays out top-docked controls in reverse z-order. Bringing each new item
                // to the front makes it dock below the earlier ones, so items appear top to bottom
                // in the order they were added.
                fi.BringToFront();
                fi.Dock = System.Windows.Forms.DockStyle.Top;
                // A new item starts visible only if its filter is already in CurrentFilters.
                fi.Visible = CurrentFilters.Contains(filter);
                fi.UpdateItem();
            }
        }

        /// <summary>
        /// Uaktualniany widoczność filtrów
        /// </summary>
        public static void UpdateFiltersVisibility(List<string> wlaczoneFiltry)
        {
            // An empty list changes nothing; it does not hide every filter.
            if (wlaczoneFiltry.Count > 0)
            {
                try
                {
                    // EndUpdate sits in finally, so the update bracket is closed even if a show or
                    // hide throws. The catch rethrows the original exception unchanged.
                    BeginUpdate();

                    foreach (var filter in AvailableFilters)
                    {
                        // Required and AlwaysVisible filters are never toggled here, whatever the
                        // list contains.
                        if (!filter.Settings.Required && !filter.Settings.AlwaysVisible)
                        {
                            // Filters are compared by name. Example: with the list ["a"] and "b"
                            // currently shown, "a" is shown and "b" is hidden. Filters that are
                            // already in the right state are skipped.
                            if (wlaczoneFiltry.Contains(filter.Name) && !CurrentFilters.Exists(f => f.Name == filter.Name))
                            {
                                ShowFilter(filter.Name);
                            }
                            else if (!wlaczoneFiltry.Contains(filter.Name) && CurrentFilters.Exists(f => f.Name == filter.Name))
                            {
                                HideFilter(filter.Name);
                            }
                        }
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Ukrywam filtr
        /// </summary>
        public static void HideFilter(string name)
        {
            // Only filters that are currently shown and match the name are handled. This overload
            // does not check Required or AlwaysVisible, and it does not open an update bracket of
            // its own.
            foreach (var f in AvailableFilters.Where(fi => fi.Name == name && CurrentFilters.Exists(fc => fc.Name == fi.Name)))
            {
                // A filter with no FilterItem two levels up stays in CurrentFilters.
                if (f.Parent != null && f.Parent.Parent is FilterItem) HideFilter(f.Parent.Parent as FilterItem);
            }
        }

        /// <summary>
        /// Ukrywam filtr
        /// </summary>
        public static void HideFilter(FilterItem filterItem)
        {
            // Removal uses the item's Filter reference, not its name.
            filterItem.Visible = false;
            CurrentFilters.Remove(filterItem.Filter);
        }

        /// <summary>
        /// Pokazuje wszystkie filtry
        /// </summary>
        public static void ShowAllFilters()
        {
            try
            {
                BeginUpdate();

                // Picks every available filter whose name is not in CurrentFilters. Only filters
                // sitting inside a FilterItem are made visible and added. Any others stay out of
                // CurrentFilters.
                foreach (var f in AvailableFilters.Where(fi => CurrentFilters.Where(fc => fc.Name == fi.Name).Count() == 0))
                {
                    if (f.Parent != null && f.Parent.Parent is FilterItem)
                    {
                        (f.Parent.Parent as FilterItem).Visible = true;
                        CurrentFilters.Add(f);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Ukryw wszystkie filtry
        /// </summary>
        public static void HideAllFilters()
        {
            try
            {
                BeginUpdate();

                // Required and AlwaysVisible filters are kept, so after this call they remain in
                // CurrentFilters.
                foreach (var f in AvailableFilters.Where(fi => fi.Settings.Required == false && fi.Settings.AlwaysVisible == false && CurrentFilters.Where(fc => fc.Name == fi.Name).Count() > 0))
                {
                    if (f.Parent != null && f.Parent.Parent is FilterItem) HideFilter(f.Parent.Parent as FilterItem);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Pokazuje filtr
        /// </summary>
        public static void ShowFilter(string name)
        {
            // The name check runs against CurrentFilters before anything is added. Items found by
            // this name are shown only if their FilterItem grandparent exists. Callers that change
            // many filters wrap this in BeginUpdate/EndUpdate, as UpdateFiltersVisibility does.
            foreach (var f in AvailableFilters.Where(fi => fi.Name == name && CurrentFilters.Where(fc => fc.Name == name).Count() == 0))
            {
                if (f.Parent != null && f.Parent.Parent is FilterItem)
                {
                    (f.Parent.Parent as FilterItem).Visible = true;
                    // Adding to CurrentFilters is what later lets UpdateFiltersVisibility and
                    // HideAllFilters treat this filter as shown.
                    CurrentFilters.Add(f);
                }
            }
        }
    }
}
