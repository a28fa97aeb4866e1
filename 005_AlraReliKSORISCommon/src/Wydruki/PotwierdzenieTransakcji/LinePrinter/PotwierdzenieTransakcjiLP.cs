/*
 * Abstract base for printing payment terminal transaction confirmations. Create picks the subclass
 * that matches the printout's operator. Print asks that subclass, through CreateDocument, for the
 * customer or merchant copy and returns the printer's result.
 */
using PaymentTerminalDesktop;
using PaymentTerminalDesktop.Models.TransactionResults;
using PaymentTerminalDesktop.Operatorzy.eService.TransactionResult;
using PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult;
using PaymentTerminalDesktop.Operatorzy.Pep.TransactionResult;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter
{
    public abstract class PotwierdzenieTransakcjiLP
    {
        protected ILinePrinter _CurrentPrinter;

        protected abstract LPDocument CreateDocument(ILinePrinter printer, bool kopiaKlient);

        public bool Print(ILinePrinter printer, bool kopiaKlient)
        {
            bool result = true;
            LPDocument doc = CreateDocument(printer, kopiaKlient);
            result &= printer.PrintLPDocument(doc);
            return result;
        }

        /// <summary>
        /// Each branch casts the printout to its operator's type, so a printout whose Operator does
        /// not match its runtime type throws InvalidCastException; kopiaostatniegoodcinka is passed
        /// only to the Pep variant.
        /// </summary>
        public static PotwierdzenieTransakcjiLP Create(TransactionPrintout tr, bool kopiaostatniegoodcinka = false)
        {
            switch (tr.Operator)
            {
                case PaymentGatewayFactory.PaymentOperator.FirstData:
                    return new PotwierdzenieTransakcjiLPFirstData((TransactionPrintoutFirstData)tr);
                case PaymentGatewayFactory.PaymentOperator.eService:
                    return new PotwierdzenieTransakcjiLPEservice((TransactionPrintoutEservice)tr);
                case PaymentGatewayFactory.PaymentOperator.Pep:
                    return new PotwierdzenieTransakcjiLP_Pep((TransactionPrintoutPep)tr, kopiaostatniegoodcinka);
                // Any other operator gets null, which callers must check before calling Print.
                default:
                    return null;
            }
        }
    }
}
