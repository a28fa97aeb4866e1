using System.Data;

namespace AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje
{
    /// <summary>
    /// Autoryzacja pracownika poprzez Microsoft OAuth2.0 (np. Azure AD)
    /// </summary>
    public class AutoryzacjaMSOauth : Autoryzacja
    {
        /// <summary> client_id wg rejestracji aplikacji </summary>
        public string ClientId
        {
            get
            {
                return Ustawienia.getParamString("client_id");
            }
        }

        /// <summary> tenant (domena lub Guid katalogu) wg rejestracji aplikacji</summary>
        public string Tenant
        {
            get
            {
                return Ustawienia.getParamString("tenant");
            }
        }

        /// <summary>  scope (zakres), wg rejestracji aplikacji. Kilka wartości Scope oddzielane są spacjami </summary>
        public string Scopes
        {
            // Scope and redirect URL come from the authorisation type settings, while the other
            // values come from this authorisation's own settings.
            get
            {
                return this.Typ.Ustawienia.getParamString("scope");
            }
        }

        /// <summary> URL przekierowania </summary>
        public string RedirectUrl
        {
            get
            {
                return this.Typ.Ustawienia.getParamString("desktop_redirect_url");
            }
        }

        /// <summary> Wybór kont do wyświetlenia w oknie logowania: consent, login, none, select_account. W klasach pochodnych mogą zostać zdefiniowane dodatkowe wartości.</summary>
        public string Prompt
        {
            get
            {
                // Only the values mapped in the client constructor change the prompt; any other
                // value keeps the client default.
                return this.Ustawienia.getParamString("desktop_prompt");
            }
        }

        /// <summary> ścieżka głównego identyfikatora użytkownika </summary>
        public string PrimaryIdPath
        {
            get
            {
                return this.Ustawienia.getParamString("primary_id_path");
            }
        }

        /// <summary> używane jest tylko jeśli primary nie działa </summary>
        public string SecondaryIdPath
        {
            get
            {
                return this.Ustawienia.getParamString("secondary_id_path");
            }
        }

        /// <summary> weryfikuj datę ważności tokenu </summary>
        public bool ValidateAccessTokenExpiration
        {
            get
            {
                // Defaults to false when the setting is missing.
                return this.Ustawienia.getParamBool(false, "validate_access_token_expiration");
            }
        }

        public AutoryzacjaMSOauth(DataRow row) : base(row)
        {

        }
    }
}
