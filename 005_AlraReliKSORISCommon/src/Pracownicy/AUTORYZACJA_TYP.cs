/*
 * Three values, LOKALNA, LDAP and MSOAUTH, numbered 1 to 3.
 */
namespace AlraRel.iKSORIS.Common.Pracownicy
{
    public enum AUTORYZACJA_TYP
    {
        LOKALNA = 1,

        LDAP = 2,

        MSOAUTH = 3
    }
}
