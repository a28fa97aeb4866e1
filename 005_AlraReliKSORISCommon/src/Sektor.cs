/*
 * Represents an audience sector read from the sek_ columns of t_sektory. It is created either
 * blank or from a data row, which may also be a joined seat row, as Miejsce uses it.
 */
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.PolaDodatkowe;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Sektor widowni (t_sektory)
    /// </summary>
    public class Sektor : BaseObject
    {
        public int Kolejnosc { get; set; }

        public Sektor()
        {
            // Even a blank sector gets an additional-fields object bound to the SEKTORY register.
            PolaDodatkowe = new PolaDodatkoweWartosci(KARTOTEKA_ENUM.SEKTORY);
        }

        public Sektor(DataRow row)
        {
            Id = DBHelper.GetIntVal("sek_id", row);
            Nazwa = DBHelper.GetStringVal("sek_nazwa", row);
            Kolejnosc = DBHelper.GetIntVal("sek_kolejnosc", row);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("sek_poladodatkowe", row), KARTOTEKA_ENUM.SEKTORY);
        }
    }
}
