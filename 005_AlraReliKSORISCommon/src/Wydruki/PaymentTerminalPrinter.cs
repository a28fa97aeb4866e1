/*
 * Sends payment-terminal transaction confirmations and transaction reports to the fiscal printer
 * held by PrinterManager. Each call checks PrinterManager's printer flags again, so output follows
 * whichever printer is configured at that moment. Confirmations go either to the printer's own
 * terminal method or through a line-printer layout built by PotwierdzenieTransakcjiLP. Reports
 * always use a line-printer layout. When no branch matches, the calls return without printing.
 */
using static PaymentTerminalDesktop.PaymentGatewayFactory;
using AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter;
using AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter;
using AlraRel.iKSORIS.Common.Transakcje;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class PaymentTerminalPrinter
    {
        /// <summary>
        /// A transaction's Operator must match its concrete class, or the cast throws
        /// InvalidCastException. FiservGov pairs with TransakcjaFirstData, Eservice with
        /// TransakcjaEservice and PEP with TransakcjaPep. KopiaDlaKlienta is passed unchanged to
        /// whichever print path is taken.
        /// </summary>
        public void DrukujPotwierdzenie(Transakcja transakcja, bool KopiaDlaKlienta = false)
        {
            // The terminal-printer check comes first, so a printer implementing both interfaces
            // takes this branch. Here FiservGov uses the printer's own confirmation method, while
            // Eservice and PEP still need ILinePrinter.
            if (PrinterManager.IsFiscalPrinter && PrinterManager.FiskalPrinter is ITerminalPrinter)
            {
                // A null raw printout means nothing is printed for any operator.
                if (transakcja.TransactionPrintoutRaw != null)
                {
                    if (transakcja.Operator == PaymentOperator.FiservGov)
                    {
                        ((ITerminalPrinter)PrinterManager.FiskalPrinter).DrukujPotwierdzenie(((TransakcjaFirstData)transakcja).TransactionPrintout, KopiaDlaKlienta);
                    }
                    else if (transakcja.Operator == PaymentOperator.Eservice && PrinterManager.FiskalPrinter is ILinePrinter)
                    {
                        PotwierdzenieTransakcjiLP.Create(((TransakcjaEservice)transakcja).TransactionPrintout, false).Print((ILinePrinter)PrinterManager.FiskalPrinter, KopiaDlaKlienta);
                    }
                    else if (transakcja.Operator == PaymentOperator.PEP && transakcja.KodBledu != "02" && PrinterManager.FiskalPrinter is ILinePrinter)
                    {
                        PotwierdzenieTransakcjiLP.Create(((TransakcjaPep)transakcja).TransactionPrintout, false).Print((ILinePrinter)PrinterManager.FiskalPrinter, KopiaDlaKlienta);
                    }
                }
            }
            else if (PrinterManager.IsFiscalPrinter && PrinterManager.FiskalPrinter is ILinePrinter)
            {
                if (transakcja.TransactionPrintoutRaw != null)
                {
                    if (transakcja.Operator == PaymentOperator.FiservGov)
                    {
                        PotwierdzenieTransakcjiLP.Create(((TransakcjaFirstData)transakcja).TransactionPrintout, false).Print((ILinePrinter)PrinterManager.FiskalPrinter, KopiaDlaKlienta);
                    }
                    else if (transakcja.Operator == PaymentOperator.Eservice)
                    {
                        PotwierdzenieTransakcjiLP.Create(((TransakcjaEservice)transakcja).TransactionPrintout, false).Print((ILinePrinter)PrinterManager.FiskalPrinter, KopiaDlaKlienta);
                    }
                    else if (transakcja.Operator == PaymentOperator.PEP && transakcja.KodBledu != "02")
                    {
                        PotwierdzenieTransakcjiLP.Create(((TransakcjaPep)transakcja).TransactionPrintout, false).Print((ILinePrinter)PrinterManager.FiskalPrinter, KopiaDlaKlienta);
                    }
                }
            }
        }
        /// <summary>
        /// Reports print only on a fiscal line printer; with any other printer setup the call does
        /// nothing.
        /// </summary>
        public void DrukujRaport(RaportWysylki raport)
        {
            if (PrinterManager.IsFiscalPrinter && PrinterManager.FiskalPrinter is ILinePrinter)
            {
                RaportTransakcjiLP.Create(raport).Print((ILinePrinter)PrinterManager.FiskalPrinter);
            }
        }
    }
}
