using System.Data;

namespace AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje
{
    /// <summary>
    /// Autoryzacja pracownika poprzez serwer usługi katalogowej Microsoft Active Directory
    /// </summary>
    public class AutoryzacjaLDAP : Autoryzacja
    {
        /// <summary>
        /// Adres serwera ActiveDirectory (np LDAP://ad.firma.local)
        /// </summary>
        public string Serwer
        {
            get
            {
                // All settings are read by key from the authorisation settings; an absent key
                // yields whatever getParamString returns for it.
                return Ustawienia.getParamString("serwer");
            }
        }

        /// <summary>
        /// DN wyszukania użytkowników (np.  dc=domena,dc=local)
        /// </summary>
        public string DN
        {
            get
            {
                return Ustawienia.getParamString("dn");
            }
        }

        /// <summary>
        /// Domena dla LDAP (np.  DOMENA, bez .local)
        /// </summary>
        public string Domena
        {
            get
            {
                return Ustawienia.getParamString("domena");
            }
        }

        /// <summary>
        /// grupa na AD, z którą powiązana jest grupa w iKSORIS2 (np. CN=iksoris2,CN=Users,DC=ad,DC=firma,DC=local)
        /// </summary>
        public string Grupa
        {
            get
            {
                // Not used by the client bind shown here; group matching is left to the database
                // side.
                return Ustawienia.getParamString("grupa");
            }
        }

        public AutoryzacjaLDAP(DataRow row) : base(row)
        {

        }
    }
}
