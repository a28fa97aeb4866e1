using System.Data;

namespace AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje
{
    /// <summary>
    /// Autoryzacja pracownika przez lokalnego sterownika PostgreSQL
    /// </summary>
    public class AutoryzacjaLokalna : Autoryzacja
    {
        /// <summary>
        /// No settings of its own; the base row carries everything needed.
        /// </summary>
        public AutoryzacjaLokalna(DataRow row) : base(row)
        {

        }
    }
}
