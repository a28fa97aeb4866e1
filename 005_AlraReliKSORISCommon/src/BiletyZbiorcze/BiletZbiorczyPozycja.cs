/*
 * Holds one line of a grouped ticket: a ticket count and a value read from the liczba and wartosc
 * columns of an item row.
 */
using AlraRel.Tools.Common;
using System.Data;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze
{
    public class BiletZbiorczyPozycja
    {
        #region Pola, Właściwości, Konstruktory, Metody

        public int IdBiletuZbiorczego { get; set; }
        public int Liczba { get; set; }
        public decimal Wartosc { get; set; }

        public virtual string Opis
        {
            get
            {
                return string.Empty;
            }
        }

        public BiletZbiorczyPozycja(DataRow row)
        {
            // The count is read as a 64-bit column and narrowed to int.
            Liczba = (int)DBHelper.GetInt64Val("liczba", row);
            Wartosc = DBHelper.GetDecimalVal("wartosc", row);
        }

        #endregion
    }
}
