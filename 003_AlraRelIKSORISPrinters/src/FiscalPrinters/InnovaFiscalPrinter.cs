namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Innova DF-1 FV (sekwencje SEQ3 protokołu Thermal): ten sam protokół Thermal co Innova
    /// Profit EJ, więc cała obsługa pochodzi z InnovaProfitEJFiscalPrinter.
    /// </summary>
    public class InnovaFiscalPrinter : InnovaProfitEJFiscalPrinter
    {
        public InnovaFiscalPrinter()
        {
            Symbol = "InnovaDF1";
        }
    }
}
