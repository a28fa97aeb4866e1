using System.Collections.Generic;
using AlraRel.iKSORIS.Common.Database;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using AlraRel.iKSORIS.Common;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Navigation;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki;
using AlraRel.DevExpressTools;
namespace AlraRel.iKSORIS.Raporty.Filters
{
    /// <summary>
    /// Settings for one filter: database values, print settings, header fields, raw JSON and SQL
    /// parameters by key. Each property starts as an empty instance and is null only if reassigned.
    /// </summary>
    public class FilterData
    {
        public FilterValuesDB DBParams { get; set; } = new FilterValuesDB();
        /// <summary>
        /// Parametry drukowania
        /// </summary>
        public WydrukSettings WydrukParams { get; set; } = new WydrukSettings();

        /// <summary>
        /// parametry nagłówka dokumentu
        /// </summary>
        public Dictionary<string, string> HeaderParams { get; set; } = new Dictionary<string, string>();
        /// <summary>
        /// miejsce na wszystkie parametry z JSONa
        /// </summary>
        public JObject JSONSettings { get; set; } = new JObject();
        /// <summary>
        /// slownik z parametrami SQL
        /// </summary>
        public Dictionary<string, string> SQL { get; set; } = new Dictionary<string, string>();

    }
}
