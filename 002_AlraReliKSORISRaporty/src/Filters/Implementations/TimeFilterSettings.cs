/*
 * Settings for a time filter that add only an SQL query string to the base settings.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class TimeFilterSettings : BaseSettings
    {
        public string SQL { get; set; }//zapytanie SQL
    }


}
