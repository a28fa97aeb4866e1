/*
 * Six subtype codes. Their hundreds digit, 1, 2 or 3, equals the DokumentyTypEnum value of
 * PARAGON, FAKTURA_VAT and FAKTURA_KORYGJACA respectively.
 */
namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public enum DokumentyPodtypEnum
    {
        PARAGON_BEZPLATNY = 102,
        PARAGON_ZERUJACY_PRZED_FAKTURA_DLA_OSFIZ = 104,
        FAKTURA_DLA_OSFIZ = 201,
        FAKTURA_DO_PARAGONU_DLA_OSFIZ = 203,
        FAKTURA_KORYGUJACA_DLA_OSFIZ = 301,
        FAKTURA_KORYGUJACA_DO_FAKTURY_DO_PARAGONU_DLA_OSFIZ = 303        
    }
}
