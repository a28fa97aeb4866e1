/*
 * Stores a JSON object that maps language keys to text and parses it into a dictionary on the
 * first indexer access. Reading a missing language returns an empty string. Writes change only the
 * parsed dictionary, not RawValue.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    public class PoleTlumaczenia
    {
        Dictionary<string, string> values;

        private string RawValue { get; set; }

        public string this[string lang]
        {
            get
            {
                if (values == null)
                    Parse();

                if (values.ContainsKey(lang))
                    return values[lang];
                else
                    return "";
            }
            set
            {
                if (values == null)
                    Parse();

                values[lang] = value;
            }
        }

        public PoleTlumaczenia(string json)
        {
            this.RawValue = json;
        }

        void Parse()
        {
            try
            {
                if (RawValue == "")
                {
                    this.values = new Dictionary<string, string>();
                    return;
                }

                // A JSON "null" deserializes to null and invalid JSON throws; both end as an empty
                // dictionary.
                var dici = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(RawValue);
                values = dici ?? new Dictionary<string, string>();
            }
            catch
            {
                this.values = new Dictionary<string, string>();
            }
        }
    }
}
