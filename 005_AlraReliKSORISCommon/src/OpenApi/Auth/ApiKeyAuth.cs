using RestSharp;
using RestSharp.Authenticators;

namespace AlraRel.iKSORIS.Common.OpenApi.Auth
{
    /// <summary>
    /// Autoryzcja za pomocą Api Key
    /// </summary>
    public class ApiKeyAuth : IAuthenticator
    {
        /// <summary>
        /// Konstruktor, przekazanie klucza api
        /// </summary>
        /// <param name="apiKey"></param>

        public ApiKeyAuth(string apiKey)
        {
            // Stored once; every request authenticated by this instance gets the same key.
            ApiKey = apiKey;
        }

        /// <summary>
        /// Klucz api
        /// </summary>
        public string ApiKey { get; private set; }

        /// <summary>
        /// uwierzytelnianie
        /// </summary>
        /// <param name="client"></param>
        /// <param name="request"></param>
        public void Authenticate(IRestClient client, IRestRequest request)
        {
            // Adds the key as a header on each call, so a reused request object would carry it
            // twice.
            request.AddParameter("X-API-Key", ApiKey, ParameterType.HttpHeader);
        }
    }
}
