/*
 * A plain holder of OAuth tokens, their expiry time and two user identifiers, with no logic of its
 * own.
 */
using Newtonsoft.Json;
using System;

namespace AlraRel.iKSORIS.Common.Pracownicy
{
    public class OAuthAuthorizationData
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Expiration { get; set; }
        public string PrimaryUserId { get; set; }
        public string SecondaryUserId { get; set; }

        
    }
}
