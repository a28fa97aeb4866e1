// Stand-in for Microsoft.Identity.Client (MSAL), only what the Microsoft sign-in of employees calls. The
// real library signs in at the fixed Azure cloud in a browser window; this one shows a plain sign-in
// window (login, password) and asks for the token at the sign-in service on the host of the configured
// redirect URI (the setting desktop_redirect_url: the stand-in service of stubs/WebServices), with the
// OAuth 2.0 password grant: POST {host}/{tenant}/oauth2/v2.0/token. Accounts and tokens are kept in
// memory for the silent sign-in while the program runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Microsoft.Identity.Client
{
    public enum AzureCloudInstance
    {
        None,
        AzurePublic,
        AzureChina,
        AzureGermany,
        AzureUsGovernment
    }

    public struct Prompt
    {
        private readonly string _Value;
        private Prompt(string value) { _Value = value; }
        public static readonly Prompt SelectAccount = new Prompt("select_account");
        public static readonly Prompt ForceLogin = new Prompt("login");
        public static readonly Prompt Consent = new Prompt("consent");
        public static readonly Prompt NoPrompt = new Prompt("none");
        public static readonly Prompt Never = new Prompt("attempt_none");
        public override string ToString() { return _Value; }
    }

    public class MsalException : Exception
    {
        public string ErrorCode { get; private set; }
        public MsalException(string errorCode, string errorMessage) : base(errorMessage) { ErrorCode = errorCode; }
        public override string ToString() { return GetType().Name + ": ErrorCode: " + ErrorCode + Environment.NewLine + base.ToString(); }
    }

    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage) : base(errorCode, errorMessage) { }
    }

    public interface IAccount
    {
        string Username { get; }
        string Environment { get; }
    }

    public class AuthenticationResult
    {
        public string AccessToken { get; internal set; }
        public DateTimeOffset ExpiresOn { get; internal set; }
        public IAccount Account { get; internal set; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        Task RemoveAsync(IAccount account);
    }

    public class PublicClientApplicationBuilder
    {
        private string _ClientId, _RedirectUri, _Tenant;

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder { _ClientId = clientId };
        }

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            _RedirectUri = redirectUri;
            return this;
        }

        /// <summary>
        /// The cloud instance and validateAuthority are ignored here and only the tenant is kept,
        /// unlike MSAL, which builds the authority from them.
        /// </summary>
        public PublicClientApplicationBuilder WithAuthority(AzureCloudInstance azureCloudInstance, string tenant, bool validateAuthority = true)
        {
            _Tenant = tenant;
            return this;
        }

        public IPublicClientApplication Build()
        {
            Uri redirect;
            if (string.IsNullOrEmpty(_ClientId) || !Uri.TryCreate(_RedirectUri, UriKind.Absolute, out redirect))
                throw new MsalException("invalid_client", "The client id and an absolute redirect URI are required.");
            return new PublicClientApplication(_ClientId, _Tenant, redirect);
        }
    }

    internal class Account : IAccount
    {
        public string Username { get; set; }
        public string Environment { get; set; }
        public AuthenticationResult Token;
    }

    internal class PublicClientApplication : IPublicClientApplication
    {
        /// <summary>Signed-in accounts of this process, by client id.</summary>
        private static readonly Dictionary<string, List<Account>> Cache = new Dictionary<string, List<Account>>();
        internal readonly string ClientId, Tenant;
        internal readonly Uri Redirect;

        internal PublicClientApplication(string clientId, string tenant, Uri redirect)
        {
            ClientId = clientId;
            Tenant = string.IsNullOrEmpty(tenant) ? "common" : tenant;
            Redirect = redirect;
        }

        internal List<Account> Accounts
        {
            get
            {
                lock (Cache)
                {
                    if (!Cache.ContainsKey(ClientId)) Cache[ClientId] = new List<Account>();
                    return Cache[ClientId];
                }
            }
        }

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            lock (Cache) return Task.FromResult<IEnumerable<IAccount>>(Accounts.ToList());
        }

        /// <summary>
        /// Scopes play no part in the silent call here: the account's one cached token is returned
        /// whatever is asked for, unlike MSAL, which matches cached tokens to the requested scopes.
        /// </summary>
        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(this, account as Account);
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this, scopes);
        }

        public Task RemoveAsync(IAccount account)
        {
            lock (Cache) Accounts.Remove(account as Account);
            return Task.FromResult(0);
        }

        /// <summary>The password grant at the sign-in service; a refusal is the service's error description.</summary>
        internal AuthenticationResult Token(IEnumerable<string> scopes, string login, string password)
        {
            // Only the given scopes are sent, without the openid, profile and offline_access
            // scopes that MSAL adds.
            string body = "grant_type=password&client_id=" + Uri.EscapeDataString(ClientId)
                + "&scope=" + Uri.EscapeDataString(string.Join(" ", scopes))
                + "&username=" + Uri.EscapeDataString(login) + "&password=" + Uri.EscapeDataString(password);
            string url = Redirect.GetLeftPart(UriPartial.Authority) + "/" + Uri.EscapeDataString(Tenant) + "/oauth2/v2.0/token";
            JObject answer;
            try
            {
                using (var wc = new WebClient { Encoding = Encoding.UTF8 })
                {
                    wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    answer = JObject.Parse(wc.UploadString(url, body));
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                using (var r = new System.IO.StreamReader(e.Response.GetResponseStream()))
                {
                    var error = JObject.Parse(r.ReadToEnd());
                    // A refusal by the service comes out as a plain MsalException here, whereas
                    // MSAL raises a MsalServiceException or one of its subclasses.
                    throw new MsalException((string)error["error"], (string)error["error_description"]);
                }
            }
            catch (WebException e)
            {
                throw new MsalException("request_failed", e.Message);
            }
            var account = new Account { Username = login, Environment = Redirect.Host };
            account.Token = new AuthenticationResult
            {
                AccessToken = (string)answer["access_token"],
                ExpiresOn = DateTimeOffset.UtcNow.AddSeconds((int)answer["expires_in"]),
                Account = account
            };
            lock (Cache)
            {
                Accounts.RemoveAll(a => string.Equals(a.Username, login, StringComparison.OrdinalIgnoreCase));
                Accounts.Add(account);
            }
            return account.Token;
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        private readonly PublicClientApplication _App;
        private readonly Account _Account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication app, Account account)
        {
            _App = app;
            _Account = account;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            if (_Account == null)
                throw new MsalUiRequiredException("user_null", "No account or login hint was passed to the AcquireTokenSilent call.");
            // A token expiring within five minutes counts as gone, as in MSAL, but with no refresh
            // token the stub cannot renew it and always asks for an interactive sign-in.
            if (_Account.Token == null || _Account.Token.ExpiresOn <= DateTimeOffset.UtcNow.AddMinutes(5))
                throw new MsalUiRequiredException("no_tokens_found", "No token found for the account; the user must sign in.");
            return Task.FromResult(_Account.Token);
        }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        private readonly PublicClientApplication _App;
        private readonly IEnumerable<string> _Scopes;
        private IAccount _Account;
        private Prompt _Prompt = Prompt.SelectAccount;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication app, IEnumerable<string> scopes)
        {
            _App = app;
            _Scopes = scopes;
        }

        public AcquireTokenInteractiveParameterBuilder WithAccount(IAccount account)
        {
            _Account = account;
            return this;
        }

        /// <summary>
        /// The prompt is stored but never read, so the same window appears for every prompt, unlike
        /// MSAL, which passes it to the sign-in page.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithPrompt(Prompt prompt)
        {
            _Prompt = prompt;
            return this;
        }

        /// <summary>Shows the sign-in window (modal, on the calling thread) and asks for the token.</summary>
        public Task<AuthenticationResult> ExecuteAsync()
        {
            string login, password;
            using (var window = new SignInWindow(_App.Tenant, _Account?.Username))
            {
                if (window.ShowDialog() != DialogResult.OK)
                    throw new MsalException("authentication_canceled", "User canceled authentication.");
                login = window.Login;
                password = window.Password;
            }
            // The window and the web request both finish before an already completed task is
            // returned, unlike MSAL's asynchronous call.
            return Task.FromResult(_App.Token(_Scopes, login, password));
        }
    }
}
