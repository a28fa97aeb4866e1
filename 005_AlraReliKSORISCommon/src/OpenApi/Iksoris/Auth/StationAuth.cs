using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System.IdentityModel.Tokens.Jwt;

namespace AlraRel.iKSORIS.Common.OpenApi.Iksoris.Auth
{
    /// <summary>
    /// Model do wysyłania przy zapytaniu o token autentykacji jednownej
    /// </summary>
    public class StationAuthModel
    {
        public string symbol { get; set; }

    }

    /// <summary>
    /// Token response shape with snake_case names matching the server fields.
    /// </summary>
    public class JWT_TokenResult
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
    }
}
