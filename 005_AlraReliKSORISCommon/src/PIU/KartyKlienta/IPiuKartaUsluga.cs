/*
 * Contract exposing a read-only name and an integer available value.
 */
namespace AlraRel.iKSORIS.Common.PIU.KartyKlienta
{
    public interface IPiuKartaUsluga
    {
        string name { get; }
        int available { get; }
    }
}
