/*
 * Base authenticator for bearer tokens: before each request it checks the cached JsonWebToken,
 * asks the subclass to obtain a new one when needed, and adds an "Authorization: Bearer ..."
 * header.
 */
using Microsoft.IdentityModel.JsonWebTokens;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.IdentityModel.Tokens.Jwt;

namespace AlraRel.iKSORIS.Common.OpenApi.Auth
{
    public abstract class JwtTokenAuth : IAuthenticator
    {
        protected abstract void GetAccessToken();

        protected JsonWebToken AccessToken { get; set; }

        protected virtual bool IsAccessTokenValid()
        {
            if (AccessToken == null)
            {
                return false;
            }
            // ValidTo is UTC; converting it to local time before comparing with DateTime.Now makes
            // the check an expiry test on a single clock.
            return AccessToken.ValidTo.ToLocalTime() > DateTime.Now;
        }
        public void Authenticate(IRestClient client, IRestRequest request)
        {
            if (!IsAccessTokenValid())
            {
                // GetAccessToken must set AccessToken, or EncodedToken below throws
                // NullReferenceException.
                GetAccessToken();
            }
            request.AddParameter(new Parameter("Authorization", "Bearer " + AccessToken.EncodedToken, ParameterType.HttpHeader));
        }
    }
}
