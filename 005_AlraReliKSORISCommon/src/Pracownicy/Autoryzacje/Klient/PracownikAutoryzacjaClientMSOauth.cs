/*
 * Gets a Microsoft identity platform access token for a configured login and extracts user
 * identifiers from it. The constructor copies client id, tenant, redirect URL, scopes and prompt
 * mode from an AutoryzacjaMSOauth. Autoryzuj builds a public client, tries a silent token first
 * and falls back to interactive sign-in, then reads the oid and upn claims into
 * OAuthAuthorizationData. The client is kept in a static property shared by all instances. Each
 * Autoryzuj call replaces it, and Wyloguj works on whichever client was built last.
 */
using Microsoft.Identity.Client;
using Microsoft.IdentityModel.Tokens;
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;

namespace AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje.Klient
{
    /// <summary>
    /// Obsługuje autoryzację użytkownika przez MSOauth (Azure AD)
    /// </summary>
    public class PracownikAutoryzacjaClientMSOauth
    {
        private AutoryzacjaMSOauth Autoryzacja { get; set; }
        /// <summary>
        /// Static, so Wyloguj can reach the client without an instance; it stays null until the
        /// first Autoryzuj call.
        /// </summary>
        private static IPublicClientApplication PublicClientApp { get; set; }

        private string ClientId { get; set; }

        private string Tenant { get; set; }

        /// <summary>
        /// The constructor always overwrites this and Scopes from the settings, so these defaults
        /// do not survive construction.
        /// </summary>
        private string RedirectUrl { get; set; } = "https://login.microsoftonline.com/common/oauth2/nativeclient";

        private string[] Scopes { get; set; } = { "user.read" };

        /// <summary>
        /// Kept only when desktop_prompt matches none of the cases below, e.g. null or "Login",
        /// because the switch is case-sensitive.
        /// </summary>
        private Prompt PromptType { get; set; } = Prompt.ForceLogin;

        #region Constructor

        public PracownikAutoryzacjaClientMSOauth(Autoryzacja autoryzacja)
        {
            // The argument must be an AutoryzacjaMSOauth; otherwise the cast gives null and the
            // next line throws.
            this.Autoryzacja = autoryzacja as AutoryzacjaMSOauth;
            this.ClientId = this.Autoryzacja.ClientId;
            this.Tenant = this.Autoryzacja.Tenant;
            this.RedirectUrl = this.Autoryzacja.RedirectUrl;
            // The scope setting is space-separated, e.g. "openid user.read" becomes ["openid",
            // "user.read"].
            this.Scopes = this.Autoryzacja.Scopes.Split(' ');
            switch (this.Autoryzacja.Prompt)
            {
                case "login": this.PromptType = Prompt.ForceLogin; break;
                case "forcelogin": this.PromptType = Prompt.ForceLogin; break;
                case "none": this.PromptType = Prompt.NoPrompt; break;
                case "consent": this.PromptType = Prompt.Consent; break;
                case "select": this.PromptType = Prompt.SelectAccount; break;
                case "select_account": this.PromptType = Prompt.SelectAccount; break;
                case "never": this.PromptType = Prompt.Never; break;
            }
        }

        #endregion
        #region Public methods

        public async Task<OAuthAuthorizationData> Autoryzuj()
        {
            // tworzenie klienta PublicClientApplication
            PublicClientApp = PublicClientApplicationBuilder.Create(this.ClientId)
                .WithRedirectUri(this.RedirectUrl)
                .WithAuthority(AzureCloudInstance.AzurePublic, this.Tenant, true)// do prowadzenia interaktywnego logowania użytkownika z konta biznesowego/szkolnego
                .Build();


            // próba autoryzacji w trybie silent, czyli z wykorzystaniem danych istniejącej sesji
            AuthenticationResult authResult = null;

            var app = PublicClientApp;
            // When no account is cached, firstAccount is null, and AcquireTokenSilent then fails
            // with MsalUiRequiredException, which leads to the interactive branch.
            var accounts = await app.GetAccountsAsync();
            var firstAccount = accounts.FirstOrDefault();

            try
            {
                // https://docs.microsoft.com/pl-pl/dotnet/api/microsoft.identity.client.acquiretokenbuilder.acquiretokensilent?view=azure-dotnet
                authResult = await app.AcquireTokenSilent(this.Scopes, firstAccount).ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                // It indicates that an interactive user authentication is needed,
                // E.g. AcquireTokenInteractive.
                try
                {
                    // https://docs.microsoft.com/pl-pl/dotnet/api/microsoft.identity.client.acquiretokenbuilder.acquiretokeninteractive?view=azure-dotnet
                    authResult = await app.AcquireTokenInteractive(this.Scopes)
                        .WithAccount(accounts.FirstOrDefault()) // IAccount | Specifies the account to be used when requesting tokens
                        .WithPrompt(this.PromptType)
                        .ExecuteAsync();
                }
                catch (MsalException msalex)
                {
                    // An exception thrown inside a catch block is not caught by the sibling catch
                    // below, so this error reaches the caller directly.
                    throw new iKsorisException(
                        "Błąd logowania",
                        $"Error Acquiring Token:{Environment.NewLine}{msalex}");
                }
            }
            catch (Exception ex)
            {
                // Catches only silent-acquisition failures that are not MsalUiRequiredException,
                // such as network or configuration errors.
                throw new iKsorisException(
                    "Błąd logowania",
                    $"Error Acquiring Token Silently:{Environment.NewLine}{ex}");
            }

            if (authResult == null)
            {
                // Guards against a missing result before any of its fields are read.
                throw new iKsorisException("Błąd logowania",
                        "authResult is null");
            }

            OAuthAuthorizationData ad = new OAuthAuthorizationData();
            ad.AccessToken = authResult.AccessToken;
            // ExpiresOn is a DateTimeOffset; .DateTime drops the offset but keeps its clock time.
            ad.Expiration = authResult.ExpiresOn.DateTime;

            // The claims are read from the token text. oid becomes the primary id and upn the
            // secondary id; a claim that is absent leaves its field unset.
            var _token = new JwtSecurityToken(ad.AccessToken);
            if (_token.Payload.ContainsKey("oid"))
            {
                ad.PrimaryUserId = _token.Payload["oid"].ToString();
            }
            if (_token.Payload.ContainsKey("upn"))
            {
                ad.SecondaryUserId = _token.Payload["upn"].ToString();
            }
            return ad;
        }

        /// <summary>
        /// async void: callers cannot await or catch its errors, and it does nothing if no client
        /// was ever built.
        /// </summary>
        public static async void Wyloguj()
        {
            if (PublicClientApp == null)
            {
                return;
            }

            var accounts = await PublicClientApp.GetAccountsAsync();

            if (accounts.Any())
            {
                try
                {
                    // Removes only the first cached account, and MSAL errors are ignored, so
                    // logout never fails here.
                    await PublicClientApp.RemoveAsync(accounts.FirstOrDefault());
                }
                catch (MsalException)
                {
                }
            }
        }
    }


    #endregion
}
