namespace AlraRel.iKSORIS.Common.PIU.KartyKlienta
{
    /// <summary>
    /// Usługa PIU typu karty klienta (PIU_USLUGA_TYP.KARTYKLIENTA); Id - identyfikator usługi PIU
    /// </summary>
    public class PiuUslugaKartKlienta : BaseObject
    {
    }
}
