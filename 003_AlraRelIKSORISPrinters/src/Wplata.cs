/*
 * Holds one payment: its FormaPlatnosci and the decimal amounts Kwota, Przyjeto and Reszta.
 */
namespace AlraRel.IKSORIS.Printers
{
    public class Wplata
    {
        public IFormaPlatnosci FormaPlatnosci;
        public decimal Kwota;
        public decimal Przyjeto;
        public decimal Reszta;
    }
}
