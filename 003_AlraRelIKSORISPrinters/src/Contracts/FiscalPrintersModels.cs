using System.Collections.Generic;
using System.Linq;

namespace AlraRel.IKSORIS.Printers.FiscalPrintersModels
{
    /// <summary>
    /// Model drukarki fiskalnej obsługiwany przez sterownik o danym typie (FiscalPrinterDriver.Typ).
    /// Lista modeli jest budowana przez aplikację (Models); getModels wybiera modele sterownika.
    /// </summary>
    public class FiscalPrinterModel
    {
        private static List<FiscalPrinterModel> _Models;

        public static List<FiscalPrinterModel> Models
        {
            get
            {
                if (_Models == null)
                    _Models = new List<FiscalPrinterModel>();
                return _Models;
            }
            set
            {
                _Models = value;
            }
        }

        /// <summary>
        /// Typ sterownika (FiscalPrinterDriver.Typ), do którego należy model.
        /// </summary>
        public int TypSterownika { get; set; }

        public string Symbol { get; set; }

        public string Nazwa { get; set; }

        public static List<FiscalPrinterModel> getModels(int typ)
        {
            return Models.Where(m => m.TypSterownika == typ).ToList();
        }
    }

    /// <summary>
    /// Model drukarki Posnet (protokół Posnet): Typ i Wersja jak w odpowiedzi na "sid" (wielkie litery).
    /// </summary>
    public class PosnetModel : FiscalPrinterModel
    {
        public string Typ { get; set; }
        public string Wersja { get; set; }
        public bool OpcjaNIPNAParagonie { get; set; }
        public bool OpcjaOdczytuSzerokosciPapieru { get; set; }
    }

    /// <summary>
    /// Model drukarki Posnet (protokół Thermal): Typ i Wersja jak w odpowiedzi na "#v" (wielkie litery).
    /// </summary>
    public class PosnetThermalModel : FiscalPrinterModel
    {
        public string Typ { get; set; }
        public string Wersja { get; set; }
        public bool OpcjaNIPNAParagonie { get; set; }
    }
}
