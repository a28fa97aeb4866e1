/*
 * Eight values numbered 1 to 8 without gaps; zero is unnamed.
 */
namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public enum KONTRAHENT_SPOSOBDODANIA
    {
        KASA = 1,

        REZERWACJA = 2,

        ADMINISTRACJA = 3,

        WEBSERVICE = 4,

        KONTOWWW = 5,

        FACEBOOK = 6,

        GOOGLE = 7,

        TWITTER = 8
    }
}
