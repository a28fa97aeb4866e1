/*
 * Holds one VAT rate entry as a Symbol, a decimal Wartosc and a Zwolniona flag, with no logic.
 */
namespace AlraRel.IKSORIS.Printers
{
    public class FiscalStawkaVat
    {

        public string Symbol { get; set; }
        public decimal Wartosc { get; set; }
        public bool Zwolniona { get; set; }


    }
}
