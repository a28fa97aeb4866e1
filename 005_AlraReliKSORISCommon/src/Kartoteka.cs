/*
 * Declares Kartoteka as a BaseObject subclass that adds no members of its own.
 */
namespace AlraRel.iKSORIS.Common
{
    public class Kartoteka : BaseObject
    {
        public Kartoteka()
        {
        }
    }
}
