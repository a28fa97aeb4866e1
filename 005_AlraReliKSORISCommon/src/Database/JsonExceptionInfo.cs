/*
 * Carries an error's message with its parameters, a numeric code, debug text and extra data as
 * plain properties.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AlraRel.iKSORIS.Common.Database
{
    public class JsonExceptionInfo
    {
        public string message { get; set; }
        public string[] message_params { get; set; }
        public int code { get; set; }
        public string debug { get; set; }
        public string data { get; set; }
    }
}
