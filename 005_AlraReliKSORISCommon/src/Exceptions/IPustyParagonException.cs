/*
 * Warning exception with a fixed message for a receipt that has no items or a total of zero.
 */
namespace AlraRel.iKSORIS.Common.Exceptions
{
    public class iPustyParagonException : iKsorisException
    {
        public iPustyParagonException() : base("Brak pozycji na paragonie lub wartość paragonu równa 0")
        {
        }
    }
}
