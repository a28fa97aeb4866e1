/*
 * Checks a multi-select report filter built over a three-item list. With nothing selected, it adds
 * no SQL, parameters or JSON settings. When it is marked required, its check throws until a value
 * with an id is set. Each test gets its filter from Filtr, which calls UpdateSettings before
 * returning. The test then feeds values as a JObject through UpdateValuesJSON before reading
 * results.
 */
using System.Collections.Generic;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Part002Filters
{
    [Collection("WinForms")]
    public class MultiSelectFilterTests
    {
        /// <summary>
        /// Builds the filter with data name t_typy and a three-entry data list. UpdateSettings is
        /// called only after the object initializer has assigned Settings, so it sees the finished
        /// settings.
        /// </summary>
        private static MultiSelectFilter Filtr(bool wymagany)
        {
            var filtr = new MultiSelectFilter
            {
                DataName = "t_typy",
                FilterType = FILTER_TYPE.MULTISELECT,
                Settings = new MultiSelectFilterSettings
                {
                    DisplayName = "Typ",
                    GroupDisplayName = "Dokument",
                    Required = wymagany,
                    SQL = "dok_idtypudokumentu=ANY($1)",
                    Data = new List<BaseObject>
                    {
                        new BaseObject { Id = 1, Nazwa = "Paragon" },
                        new BaseObject { Id = 2, Nazwa = "Faktura" },
                        new BaseObject { Id = 3, Nazwa = "WZ" }
                    }
                }
            };
            filtr.UpdateSettings();
            return filtr;
        }

        [Fact]
        public void GetFilterData_NothingSelectedAddsNothing()
        {
            MultiSelectFilter filtr = Filtr(false);
            // An empty JObject has no entry under t_typy, so no item counts as selected.
            filtr.UpdateValuesJSON(new JObject());
            var data = new FilterData();

            filtr.GetFilterData(data);

            Assert.Empty(data.DBParams);
            Assert.Empty(data.SQL);
            Assert.Empty(data.JSONSettings);
        }

        [Fact]
        public void CheckRequired_ThrowsUntilRequiredFilterIsSet()
        {
            MultiSelectFilter filtr = Filtr(true);
            filtr.UpdateValuesJSON(new JObject());

            Assert.Throws<AlraRel.iKSORIS.Common.Exceptions.iKsorisException>(() => filtr.CheckRequired());

            // The value is keyed by the filter's DataName, with the chosen ids under "ids". After
            // this, CheckRequired must return without throwing.
            filtr.UpdateValuesJSON(JObject.Parse("{ 't_typy': { 'ids': [2] } }"));
            filtr.CheckRequired();
        }
    }
}
