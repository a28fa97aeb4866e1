/*
 * Drives the static FilterManager the way a report's filter panel does. UpdateFilters turns a
 * dictionary of filter definitions into filter controls, UpdateValuesJSON loads saved values into
 * them, and GetFilterData collects parameters, SQL fragments, header texts, printout parameters
 * and JSON settings. Because this state is static, each test calls UpdateFilters first to replace
 * whatever the previous test left, then sets values, then reads the data. Some tests set editors
 * found by name instead of using JSON, and one checks that FilterInformation puts its saved
 * settings back on Reset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Part002Filters
{
    [Collection("WinForms")]
    public class FilterManagerTests
    {
        /// <summary>
        /// A fresh list on each call, so a test that replaces a filter's Data cannot change the
        /// three options another test sees.
        /// </summary>
        private static List<BaseObject> Typy()
        {
            return new List<BaseObject>
            {
                new BaseObject { Id = 1, Nazwa = "Paragon" },
                new BaseObject { Id = 2, Nazwa = "Faktura" },
                new BaseObject { Id = 3, Nazwa = "WZ" }
            };
        }

        /// <summary>Definicja raportu jak w FilterManager.Initialize (druga nazwa typów): okres wymagany, typy, numer.</summary>
        private static Dictionary<string, FilterInformation> Definicja()
        {
            // $1 and $2 in the SQL texts are placeholders that GetFilterData replaces with named
            // parameters, :t_okres_od and :t_okres_do for the range and :t_typy for the
            // multiselect.
            return new Dictionary<string, FilterInformation>
            {
                { "t_okres", new FilterInformation(FILTER_TYPE.DATE_RANGE, new DateRangeFilterSettings
                    {
                        DisplayName = "Okres", Required = true,
                        SQL = "date(dok_datawystawienia) BETWEEN $1 AND $2",
                        SQL_Od = "date(dok_datawystawienia) >= $1",
                        SQL_Do = "date(dok_datawystawienia) <= $1"
                    }) },
                { "t_typy", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings
                    {
                        DisplayName = "Typ", Data = Typy(), SQL = "dok_idtypudokumentu=ANY($1)"
                    }) },
                { "t_numer", new FilterInformation(FILTER_TYPE.INPUT_TEXT, new TextFilterSettings { DisplayName = "Numer" }) }
            };
        }

        [Fact]
        public void UpdateFilters_BuildsReportFiltersFromDefinition()
        {
            // The second argument names the filters shown from the start; required filters join
            // them, which is why CurrentFiltersNames holds t_okres ahead of t_typy.
            FilterManager.UpdateFilters(Definicja(), new List<string> { "t_typy" });

            Assert.Equal(3, FilterManager.AvailableFilters.Count);
            // wymagane pierwsze
            Assert.IsType<DateRangeFilter>(FilterManager.AvailableFilters[0]);
            Assert.Equal("t_okres", FilterManager.AvailableFilters[0].DataName);
            Assert.Contains(FilterManager.AvailableFilters, f => f is MultiSelectFilter && f.Name == "t_typy");
            Assert.Contains(FilterManager.AvailableFilters, f => f is TextFilter && f.Name == "t_numer");
            // nie domyślny i nie wymagany: dostępny, ale nie pokazany
            Assert.Equal(new List<string> { "t_okres", "t_typy" }, FilterManager.CurrentFiltersNames);
        }

        [Theory]
        [InlineData(FILTER_TYPE.MULTISELECT, typeof(MultiSelectFilter))]
        [InlineData(FILTER_TYPE.COMBO, typeof(ComboFilter))]
        [InlineData(FILTER_TYPE.DATE_RANGE, typeof(DateRangeFilter))]
        [InlineData(FILTER_TYPE.DATE, typeof(DateFilter))]
        [InlineData(FILTER_TYPE.TIME_RANGE, typeof(TimeFilter))]
        [InlineData(FILTER_TYPE.INPUT_TEXT, typeof(TextFilter))]
        [InlineData(FILTER_TYPE.NUMERIC_RANGE, typeof(NumericRangeFilter))]
        [InlineData(FILTER_TYPE.TEXT_SEARCH, typeof(TextSearchFilter))]
        public void UpdateFilters_SecondNamesOfTypesCreateTheirControls(FILTER_TYPE typ, Type kontrolka)
        {
            // The key carries the enum value, so each case has its own name, and a
            // FilterInformation built with only a type must still get its control.
            string nazwa = "t2_" + typ;
            var definicja = new Dictionary<string, FilterInformation>
            {
                { nazwa, new FilterInformation(typ) }
            };

            FilterManager.UpdateFilters(definicja, new List<string>());

            // Assert.Single checks there is exactly one filter and returns it for the type check.
            Assert.IsType(kontrolka, Assert.Single(FilterManager.AvailableFilters));
        }

        [Fact]
        public void UpdateFilters_UndefinedTypeIsRefused()
        {
            // A FilterInformation built without a type has no control to create, and UpdateFilters
            // rejects it with iKsorisException.
            var definicja = new Dictionary<string, FilterInformation> { { "t_bez_typu", new FilterInformation() } };

            Assert.Throws<iKsorisException>(() => FilterManager.UpdateFilters(definicja, new List<string>()));
        }

        [Fact]
        public void CheckRequired_ThrowsForRequiredFilterNotSet()
        {
            var definicja = new Dictionary<string, FilterInformation>
            {
                { "t_wymagany", new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings
                    {
                        DisplayName = "Typ", Data = Typy(), Required = true
                    }) }
            };
            FilterManager.UpdateFilters(definicja, new List<string>());
            // An empty JSON object leaves the required multiselect with no ids, so CheckRequired
            // throws. Once one id is loaded the same call must finish without an exception, which
            // is the second check.
            FilterManager.UpdateValuesJSON(new JObject());

            Assert.Throws<iKsorisException>(() => FilterManager.CheckRequired());

            FilterManager.UpdateValuesJSON(JObject.Parse("{ 't_wymagany': { 'ids': [2] } }"));
            FilterManager.CheckRequired();
        }

        [Fact]
        public void GetFilterData_DateRangeAndMultiSelectGiveParamsSqlAndHeader()
        {
            FilterManager.UpdateFilters(Definicja(), new List<string> { "t_typy" });
            // typ 1 sets both bounds, so the full BETWEEN text is used with both dates.
            FilterManager.UpdateValuesJSON(JObject.Parse(
                "{ 't_okres': { 'typ': 1, 'od': '2024-03-01T00:00:00', 'do': '2024-03-31T00:00:00' }, 't_typy': { 'ids': [1, 3] } }"));

            FilterData data = FilterManager.GetFilterData();

            Assert.Equal(new DateTime(2024, 3, 1), data.DBParams.GetDate("t_okres_od"));
            Assert.Equal(new DateTime(2024, 3, 31), data.DBParams.GetDate("t_okres_do"));
            Assert.Equal("date(dok_datawystawienia) BETWEEN :t_okres_od AND :t_okres_do", data.SQL["t_okres"]);
            // GetDateToDB gives the date as an SQL literal rather than as a DateTime.
            Assert.Equal("date('2024-03-01')", data.DBParams.GetDateToDB("t_okres_od"));
            Assert.Equal(new List<int> { 1, 3 }, data.DBParams.GetIntegerListToObject("t_typy"));
            Assert.Equal("dok_idtypudokumentu=ANY(:t_typy)", data.SQL["t_typy"]);
            // Header entries are keyed by the filters' display names, not by their keys.
            Assert.True(data.HeaderParams.ContainsKey("Okres"));
            Assert.True(data.HeaderParams.ContainsKey("Typ"));
            // filtr niepokazany nie dodaje nic
            Assert.False(data.SQL.ContainsKey("t_numer"));
        }

        [Theory]
        [InlineData(3, "date(dok_datawystawienia) >= :t_okres_od", true, false)]
        [InlineData(2, "date(dok_datawystawienia) <= :t_okres_do", false, true)]
        public void GetFilterData_OneSidedRangeUsesItsOwnSql(int typ, string sql, bool od, bool @do)
        {
            // Only typ is given. typ 3 keeps just the lower bound and uses SQL_Od, and typ 2 keeps
            // just the upper bound and uses SQL_Do. In SQL_Do the single $1 becomes :t_okres_do,
            // so the parameter is named after the side in use, not after its position, and only
            // that side's parameter is added.
            FilterManager.UpdateFilters(Definicja(), new List<string>());
            FilterManager.UpdateValuesJSON(JObject.Parse("{ 't_okres': { 'typ': " + typ + " } }"));

            FilterData data = FilterManager.GetFilterData();

            Assert.Equal(sql, data.SQL["t_okres"]);
            Assert.Equal(od, data.DBParams.ContainsKey("t_okres_od"));
            Assert.Equal(@do, data.DBParams.ContainsKey("t_okres_do"));
        }

        [Fact]
        public void GetFilterData_JsonSettingsRestoreTheSameValues()
        {
            FilterManager.UpdateFilters(Definicja(), new List<string> { "t_typy" });
            FilterManager.UpdateValuesJSON(JObject.Parse(
                "{ 't_okres': { 'typ': 1, 'od': '2024-01-05T00:00:00', 'do': '2024-01-07T00:00:00' }, 't_typy': { 'ids': [2] } }"));
            // JSONSettings holds the values in the form that UpdateValuesJSON reads, so saving and
            // loading make a round trip.
            JObject zapisane = FilterManager.GetFilterData().JSONSettings;

            // Loading an empty object clears the multiselect, so t_typy then adds no parameter at
            // all; this shows that the later values come from the saved JSON.
            FilterManager.UpdateValuesJSON(new JObject());
            Assert.False(FilterManager.GetFilterData().DBParams.ContainsKey("t_typy"));

            FilterManager.UpdateValuesJSON(zapisane);
            FilterData data = FilterManager.GetFilterData();

            Assert.Equal(new DateTime(2024, 1, 5), data.DBParams.GetDate("t_okres_od"));
            Assert.Equal(new DateTime(2024, 1, 7), data.DBParams.GetDate("t_okres_do"));
            Assert.Equal(new List<int> { 2 }, data.DBParams.GetIntegerListToObject("t_typy"));
        }

        [Fact]
        public void GetFilterData_PivotPrintFilterHandsChosenDataFieldsToPrintout()
        {
            var definicja = new Dictionary<string, FilterInformation>
            {
                { "t_wydruk_pivot", new FilterInformation(FILTER_TYPE.WYDRUK_PIVOT, new WydrukPivotFilterSettings
                    {
                        DisplayName = "Ustawienia wydruku", Required = true,
                        PolaDanych = new List<Kolumna>
                        {
                            new Kolumna { Name = "ilosc", DisplayName = "Ilość" },
                            new Kolumna { Name = "wartosc", DisplayName = "Wartość" }
                        }
                    }) }
            };
            FilterManager.UpdateFilters(definicja, new List<string>());

            // Before any JSON is loaded, every data field of the pivot filter is chosen, in
            // definition order.
            Assert.Equal(new List<string> { "ilosc", "wartosc" }, FilterManager.GetFilterData().WydrukParams.GetStringListValue("wybrane_pola_danych"));

            FilterManager.UpdateValuesJSON(JObject.Parse("{ 't_wydruk_pivot': { 'pola_danych': ['wartosc'] } }"));
            FilterData data = FilterManager.GetFilterData();

            Assert.Equal(new List<string> { "wartosc" }, data.WydrukParams.GetStringListValue("wybrane_pola_danych"));
            // The JSON keeps only the chosen field names under pola_danych, written compactly.
            Assert.Equal("{\"pola_danych\":[\"wartosc\"]}", data.JSONSettings["t_wydruk_pivot"].ToString(Newtonsoft.Json.Formatting.None));
        }

        [Fact]
        public void GetFilterData_ZaiksPercentAndVatTypedGoAsNumbers()
        {
            var definicja = new Dictionary<string, FilterInformation>
            {
                { "zaiks", new FilterInformation(FILTER_TYPE.LABEL, new BaseSettings { DisplayName = "ZAIKS", Required = true }) }
            };
            FilterManager.UpdateFilters(definicja, new List<string>());
            // The current culture is saved here and set back in finally, so later code on this
            // thread keeps the culture it had.
            var kultura = Thread.CurrentThread.CurrentCulture;
            // the program's culture (language pl), in which its editors show numbers
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                // Values go straight into the mask boxes of the two editors found by name, not
                // through JSON, and under pl-PL the comma in "3,5" is read as the decimal
                // separator, giving 3.5.
                var filtr = Assert.Single(FilterManager.AvailableFilters);
                ((TextEdit)filtr.Controls.Find("tbProcentDlaZaiks", true)[0]).MaskBox.Text = "3,5";
                ((TextEdit)filtr.Controls.Find("tbStawkaVatDlaZaiks", true)[0]).MaskBox.Text = "23";

                FilterData data = FilterManager.GetFilterData();

                // The percentage comes out as decimal 3.5 and the VAT rate as int 23, under
                // ProcentZaiks and StawkaZaiks rather than under the filter's key.
                Assert.Equal(3.5m, data.DBParams.GetDecimal("ProcentZaiks", 0m));
                Assert.Equal(23, data.DBParams.GetInteger("StawkaZaiks", 0));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = kultura;
            }
        }

        [Fact]
        public void FilterInformation_SavedSettingsAreReadBackOnReset()
        {
            // SaveDefaultSettings records each filter's settings as they stand at this point, and
            // every one of them is changed below before Reset.
            var okres = new FilterInformation(FILTER_TYPE.OKRES, new DateRangeFilterSettings
            {
                DisplayName = "Okres", Group = "dokument", Required = true, SQL = "a BETWEEN $1 AND $2", SQL_Od = "a >= $1"
            });
            var typy = new FilterInformation(FILTER_TYPE.MULTISELECT, new MultiSelectFilterSettings
            {
                DisplayName = "Typ", Data = Typy(), Multiple = true
            });
            okres.SaveDefaultSettings();
            typy.SaveDefaultSettings();

            okres.Settings.DisplayName = "Inny";
            okres.Settings.Required = false;
            okres.Settings.Group = "termin";
            ((DateRangeFilterSettings)okres.Settings).SQL = "b BETWEEN $1 AND $2";
            ((DateRangeFilterSettings)okres.Settings).SQL_Od = null;
            var ustawienia = (MultiSelectFilterSettings)typy.Settings;
            ustawienia.Data = new List<BaseObject> { new BaseObject { Id = 9, Nazwa = "X" } };
            ustawienia.Multiple = false;
            ustawienia.AlwaysVisible = true;

            // The assertions on typy read through ustawienia, taken before Reset, so they expect
            // Reset to restore values into that same settings object: three options, Multiple true
            // and AlwaysVisible false again.
            okres.Reset();
            typy.Reset();

            Assert.Equal("Okres", okres.Settings.DisplayName);
            Assert.True(okres.Settings.Required);
            Assert.Equal("dokument", okres.Settings.Group);
            Assert.Equal("a BETWEEN $1 AND $2", ((DateRangeFilterSettings)okres.Settings).SQL);
            Assert.Equal("a >= $1", ((DateRangeFilterSettings)okres.Settings).SQL_Od);
            Assert.Equal(3, ustawienia.Data.Count);
            Assert.True(ustawienia.Multiple);
            Assert.False(ustawienia.AlwaysVisible);
        }

        [Fact]
        public void UpdateValuesJSON_RequiredDateWithoutSavedValueStaysOn()
        {
            var definicja = new Dictionary<string, FilterInformation>
            {
                { "t_data", new FilterInformation(FILTER_TYPE.DATE, new DateFilterSettings { DisplayName = "Data", Required = true }) }
            };
            FilterManager.UpdateFilters(definicja, new List<string>());

            // zapisane ustawienia bez tego filtra
            FilterManager.UpdateValuesJSON(JObject.Parse("{ 't_inny': 1 }"));

            // A required date filter that is missing from the saved JSON keeps its default of
            // today instead of being cleared.
            Assert.Equal(DateTime.Today, FilterManager.GetFilterData().DBParams.GetDate("t_data"));
        }

        [Fact]
        public void GetFilterData_WholeNumberRangeAboveIntGoesAsIntLimit()
        {
            var definicja = new Dictionary<string, FilterInformation>
            {
                { "t_ilosc", new FilterInformation(FILTER_TYPE.NUMERIC_RANGE, new NumericRangeFilterSettings { DisplayName = "Ilość", SQL = "ilosc BETWEEN $1 AND $2" }) }
            };
            // The range is switched on with its check box, and its bounds are then set in the two
            // spin editors found by name.
            FilterManager.UpdateFilters(definicja, new List<string> { "t_ilosc" });
            var filtr = Assert.Single(FilterManager.AvailableFilters);
            ((CheckEdit)filtr.Controls.Find("checkEdit1", true)[0]).Checked = true;
            ((SpinEdit)filtr.Controls.Find("seOd", true)[0]).Value = 10;
            ((SpinEdit)filtr.Controls.Find("seDo", true)[0]).Value = 5000000000m;

            FilterData data = FilterManager.GetFilterData();

            // Whole numbers go out as int: 10 stays 10, while 5,000,000,000 is above int.MaxValue
            // (2,147,483,647) and is sent as int.MaxValue. The expected values are ints because
            // Assert compares them as objects with the boxed parameters.
            Assert.Equal(10, data.DBParams["t_ilosc_od"]);
            Assert.Equal(int.MaxValue, data.DBParams["t_ilosc_do"]);
        }

        [Fact]
        public void UpdateValuesJSON_SavedSortOptionGivesItsSql()
        {
            var definicja = new Dictionary<string, FilterInformation>
            {
                { "t_wydruk", new FilterInformation(FILTER_TYPE.WYDRUK_WLASNY, new WydrukWlasnyFilterSettings
                    {
                        DisplayName = "Ustawienia wydruku", Required = true, OptionSortowanie = true,
                        OpcjeSortowania = new List<SortOption>
                        {
                            new SortOption { Name = "Nazwa", SQL = "nazwa" },
                            new SortOption { Name = "Wartość", SQL = "wartosc DESC" }
                        }
                    }) }
            };
            FilterManager.UpdateFilters(definicja, new List<string>());

            // The saved sort option is matched by its display name; its SQL text goes to DBParams
            // under sortsql, while the JSON keeps the name.
            FilterManager.UpdateValuesJSON(JObject.Parse("{ 't_wydruk': { 'sortowanie': 'Wartość' } }"));
            FilterData data = FilterManager.GetFilterData();
            Assert.Equal("wartosc DESC", data.DBParams["sortsql"]);
            Assert.Equal("Wartość", (string)data.JSONSettings["t_wydruk"]["sortowanie"]);
        }
    }
}
