/*
 * Wraps a JSON string, parses it lazily on first access, and then lets callers walk nested keys
 * and read string or boolean leaves. ParsedData attempts the parse at most once. getParam walks
 * the path. getParamString and getParamBool turn a missing or wrongly typed token into an empty
 * string or the caller's default.
 */
using Newtonsoft.Json.Linq;
using System;

namespace AlraRel.iKSORIS.Common
{
    public class JSONObject
    {
        private bool _Parsed = false;
        private string _RawData;
        private JObject _ParsedData;
        private JObject ParsedData
        {
            get
            {
                if (!this._Parsed)
                {
                    // The flag is set before parsing is tried, so an empty or failed parse is
                    // never retried and ParsedData stays null.
                    this._Parsed = true;
                    try
                    {
                        if (!string.IsNullOrEmpty(this._RawData))
                        {
                            this._ParsedData = JObject.Parse(this._RawData);
                        }
                    }
                    catch
                    {
                        // On invalid JSON, or JSON whose root is not an object, the raw text is
                        // cleared and _ParsedData stays null, so every lookup yields null or the
                        // default.
                        this._RawData = "";
                    }
                }
                return this._ParsedData;
            }
            set
            {
                this._ParsedData = value;
            }
        }

        public JSONObject (string data)
        {
            this._RawData = data;
        }

        public JToken getParam(params string[] path)
        {            
            // With no path arguments the whole root object is returned.
            JToken ret = this.ParsedData;
            if (ret == null)
            {
                return null;
            }
            foreach (string pathPart in path)
            {
                ret = ret[pathPart];
                if (ret == null)
                {
                    return null;
                }
            }
            return ret;
        }

        public string getParamString(params string[] path)
        {
            JToken obj = getParam(path);
            if (obj == null)
            {
                return "";
            }
            // Only real JSON strings count, so a number such as 5 yields an empty string, not "5".
            if (obj.Type == JTokenType.String)
            {
                return obj.Value<string>();
            }
            return "";
        }

        public bool getParamBool(bool defaultValue, params string[] path)
        {
            JToken obj = getParam(path);
            if (obj == null)
            {
                return defaultValue;
            }
            // Only JSON true or false match, so the string "true" or the number 1 falls back to
            // defaultValue.
            if (obj.Type == JTokenType.Boolean)
            {
                return obj.Value<bool>();
            }
            return defaultValue;
        }
    }
}
