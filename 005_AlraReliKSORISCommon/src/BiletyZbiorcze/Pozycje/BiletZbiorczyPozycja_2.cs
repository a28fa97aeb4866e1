/*
 * Builds a BiletZbiorczyPozycja_2 from one DataRow, which goes to the base constructor and to the
 * Miejsce and GrupaMiejsc constructors. Opis is the GrupaMiejsc name, a space, then the Miejsce
 * name.
 */
using AlraRel.Tools.Common;
using System.Data;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze.Pozycje
{
    public class BiletZbiorczyPozycja_2 : BiletZbiorczyPozycja
    {
        public Miejsce Miejsce { get; set; }
        public GrupaMiejsc GrupaMiejsc { get; set; }

        public override string Opis
        {
            get
            {
                return GrupaMiejsc.Nazwa + " " + Miejsce.Nazwa;
            }
        }

        public BiletZbiorczyPozycja_2(DataRow row) : base(row)
        {            
            Miejsce = new Miejsce(row);
            GrupaMiejsc = new GrupaMiejsc(row);
        }
    }
}
