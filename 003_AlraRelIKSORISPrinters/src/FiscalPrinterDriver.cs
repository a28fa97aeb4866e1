/*
 * Lists the fiscal printer drivers the program offers. Each entry has a numeric Typ, a display
 * name, a ticket-printer driver type and a flag for per-model support. Drivers builds the list on
 * first read. getModelList passes Typ to FiscalPrinterModel.getModels to fetch that driver's
 * models.
 */
namespace AlraRel.IKSORIS.Printers
{
    using AlraRel.IKSORIS.Printers.FiscalPrintersModels;
    using System.Collections.Generic;

    public class FiscalPrinterDriver
    {
        private static List<FiscalPrinterDriver> _Drivers;

        public static List<FiscalPrinterDriver> Drivers
        {
            get
            {
                if (_Drivers == null)
                {
                    // Entries are not in Typ order: Typ 7 comes third. Entries that do not set
                    // TypSterownikaDrukarkiBiletow keep 0, and those that do not set ObslugaModeli
                    // keep false.
                    _Drivers = new List<FiscalPrinterDriver>{
                    //Posnet - Thermal
                    new FiscalPrinterDriver { Typ = 1, Nazwa = "Posnet (protokół Thermal)", ObslugaModeli = true },
                    //Posnet - Posnet
                    new FiscalPrinterDriver { Typ = 2, Nazwa = "Posnet (protokół Posnet)",TypSterownikaDrukarkiBiletow = 3, ObslugaModeli = true },
                    //Posnet - Online
                    new FiscalPrinterDriver { Typ = 7, Nazwa = "Posnet Online",TypSterownikaDrukarkiBiletow = 3 },
                    //Elzab - ELZAB
                    new FiscalPrinterDriver { Typ = 3, Nazwa = "Elzab (elzabdr)" },
                    //Innova - Thermal (SEQ3)
                    new FiscalPrinterDriver { Typ = 4, Nazwa = "Innova DF-1 FV - SEQ3(Thermal)"},
                    //Novitus

                    new FiscalPrinterDriver { Typ = 5, Nazwa = "Novitus Delop E, Deon, "} ,
                    //Innova - Thermal (PROFIT EJ)

                    new FiscalPrinterDriver { Typ = 6, Nazwa = "Innova Profit EJ (Thermal)"} };
                }
                return _Drivers;
            }
            // Assigning a list replaces the catalogue. Assigning null makes the next read rebuild
            // the default list.
            set
            {
                _Drivers = value;
            }
        }

        public int Typ { get; set; }

        public List<FiscalPrinterModel> getModelList()
        {
            return FiscalPrinterModel.getModels(this.Typ);
        }

        public string Nazwa { get; set; }

        public int TypSterownikaDrukarkiBiletow { get; set; }

        public bool ObslugaModeli { get; set; }

        public FiscalPrinterDriver()
        {
        }

        /// <summary>
        /// ObslugaModeli is left false by this constructor.
        /// </summary>
        public FiscalPrinterDriver(int typ, string nazwa, int typsterownikadrukarkibiletow)
        {
            this.Typ = typ;
            this.Nazwa = nazwa;
            this.TypSterownikaDrukarkiBiletow = typsterownikadrukarkibiletow;
        }
    }
}
