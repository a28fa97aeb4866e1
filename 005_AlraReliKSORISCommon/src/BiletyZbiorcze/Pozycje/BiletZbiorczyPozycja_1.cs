/*
 * Builds a BiletZbiorczyPozycja_1 from one DataRow. The same row goes to the base constructor and
 * to the PozycjaCennika, Miejsce and GrupaMiejsc constructors. Opis joins the PozycjaCennika name
 * and the GrupaMiejsc name with one space.
 */
using System.Data;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze.Pozycje
{
    public class BiletZbiorczyPozycja_1: BiletZbiorczyPozycja
    {
        public PozycjaCennika PozycjaCennika { get; set; }
        public Miejsce Miejsce { get; set; }
        public GrupaMiejsc GrupaMiejsc { get; set; }

        public override string Opis
        {
            get
            {
                // Both objects are created in the constructor, so they are non-null unless a
                // caller later replaces one with null.
                return PozycjaCennika.Nazwa + " " + GrupaMiejsc.Nazwa;
            }
        }

        public BiletZbiorczyPozycja_1(DataRow row) : base(row)
        {
            PozycjaCennika = new PozycjaCennika(row);
            Miejsce = new Miejsce(row);
            GrupaMiejsc = new GrupaMiejsc(row);            
        }
    }
}
