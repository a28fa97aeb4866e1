using RestSharp.Deserializers;

namespace AlraRel.iKSORIS.Common.OpenApi
{
    /// <summary>
    /// Error body returned by the server on a non-success status; only Title is used to build
    /// ApiException.
    /// </summary>
    public class ModelApiException
    {
        /// <summary>
        /// see status_code
        /// </summary>
        [DeserializeAs(Name = "code")]
        public string Code { get; set; }


        /// <summary>
        /// HTTP code
        /// </summary>
        [DeserializeAs(Name = "http_code")]
        public string HttpCode { get; set; }


        /// <summary>
        /// summary
        /// </summary>
        [DeserializeAs(Name = "title")]
        public string Title { get; set; }


        /// <summary>
        /// code that can be used to find resource related to error in management panel. Displayed on error page
        /// </summary>
        [DeserializeAs(Name = "developer_description")]
        public int DeveloperDesc { get; set; }

    }
}
