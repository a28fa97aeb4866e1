/*
 * Fetches the station's JWT by POSTing the current station symbol to /station/auth through its
 * owning ApiClient, and stores the decoded token for JwtTokenAuth to reuse.
 */
using System;
using Microsoft.IdentityModel.JsonWebTokens;
using RestSharp;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.OpenApi.Auth;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Auth
{
    public class StationAuth : JwtTokenAuth
    {
        private ApiClient Client { get; set; }

        public StationAuth(ApiClient client)
        {
            Client = client;
        }

        protected override void GetAccessToken()
        {
            var request = new RestRequest("/station/auth", Method.POST, DataFormat.Json);
            request.AddJsonBody(new StationAuthModel()
            {
                symbol = Stanowisko.Aktualne.Symbol
            });

            try
            {
                // No authenticator is passed, so the token request uses the client's API key
                // header; this is also what stops the call from re-entering StationAuth.
                var tokenResult = Client.Execute<JWT_TokenResult>(request);
                AccessToken = new JsonWebToken(tokenResult.access_token);
            }
            catch (Exception ex)
            {
                // A failed request, a null result or an undecodable token all end here, and
                // AccessToken keeps its previous value.
                throw new iKsorisException("Blad autoryzacji", "Nie mozna zdekodowac tokena", ex);
            }
        }
    }

    /// <summary>
    /// Model do wysyłania przy zapytaniu o token autentykacji jednownej
    /// </summary>
    public class StationAuthModel
    {
        public string symbol { get; set; }

    }

    public class JWT_TokenResult
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
    }
}
