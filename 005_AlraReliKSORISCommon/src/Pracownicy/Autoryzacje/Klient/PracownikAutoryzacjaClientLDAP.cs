using System;
using System.DirectoryServices.Protocols;
using System.Net;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje.Klient
{
    /// <summary>
    /// Obsługuje autoryzację użytkownika przez LDAP
    /// </summary>
    public class PracownikAutoryzacjaClientLDAP
    {
        private AutoryzacjaLDAP Autoryzacja { get; set; }

        #region Constructor

        public PracownikAutoryzacjaClientLDAP(Autoryzacja autoryzacja)
        {
            // Silent cast: passing any other authorisation type leaves this null and Autoryzuj
            // fails with a wrapped exception.
            this.Autoryzacja = autoryzacja as AutoryzacjaLDAP;
        }

        #endregion
        #region Public methods

        public void Autoryzuj(string login, string haslo)
        {
            try
            {
                if (string.IsNullOrEmpty(haslo))
                    throw new iKsorisException("Hasło nie może być puste");

                using (LdapConnection ldapConnection = new LdapConnection(new LdapDirectoryIdentifier(this.Autoryzacja.Serwer)))
                {
                    ldapConnection.SessionOptions.ProtocolVersion = 3;
                    // A successful bind is the whole check; any failure, including wrong password
                    // or unreachable server, surfaces as iKsorisException with the library
                    // message.
                    ldapConnection.Bind(new NetworkCredential(login, haslo, this.Autoryzacja.Domena));

                    // nie potrzeba sprawdzać grupy, skoro udało się zalogować w LDAP to nie ma potrzeby sprawdzania uprawnień w AD, 
                    // backend ma sprawdzić czy w iKSORIS podpięta grupa jest powiązana z grupą na AD
                    return;
                }
            }
            catch (Exception ex)
            {
                throw new iKsorisException("Błąd logowania : " + ex.Message);
            }
        }
        #endregion

    }
}
