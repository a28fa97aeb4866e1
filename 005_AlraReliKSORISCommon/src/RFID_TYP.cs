/*
 * Three modes with implicit values; BRAK is 0 and therefore the default.
 */
namespace AlraRel.iKSORIS.Common
{
    public enum RFID_TYP
    {
        BRAK,
        BEZ_WYDRUKU_ZAPIS_DO_PAMIECI,
        WYDRUK_ZAPIS_DO_PAMIECI
    }
}
