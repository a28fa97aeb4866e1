/*
 * Picks the line-printer transaction report class for a payment operator and prints it. Both
 * static Create overloads switch on the report's Operator, cast the report to that operator's type
 * and wrap it in the matching subclass. Print then asks that subclass for an LPDocument through
 * CreateDocument and hands it to the given printer.
 */
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using AlraRel.iKSORIS.Common.Transakcje;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using PaymentTerminalDesktop.Operatorzy.Pep.ReportResult;
using System;
using PaymentTerminalDesktop.Operatorzy.FirstData.ReportResult;
using PaymentTerminalDesktop.Operatorzy.eService.ReportResult;
using PaymentTerminalDesktop.Models.ReportResult;

namespace AlraRel.iKSORIS.Common.Wydruki.RaportyTransakcji.LinePrinter
{
    public abstract class RaportTransakcjiLP
    {
        protected ILinePrinter _CurrentPrinter;

        protected abstract LPDocument CreateDocument(ILinePrinter printer);

        /// <summary>
        /// Returns the printer's own result from PrintLPDocument. Because printCopies is the
        /// constant 1, the copy check always passes and exactly one document is sent.
        /// </summary>
        public bool Print(ILinePrinter printer)
        {
            const int printCopies = 1;

            LPDocument doc = CreateDocument(printer);

            return printCopies > 0 && printer.PrintLPDocument(doc);            
        }

        /// <summary>
        /// The FirstData, eService and WorldLine branches use direct casts, so a report whose
        /// Operator does not match its runtime type throws InvalidCastException. For Pep, the
        /// report's own TerminalReport is used, with the current time as the report date.
        /// </summary>
        public static RaportTransakcjiLP Create(RaportWysylki wys)
        {
            switch (wys.Operator)
            {
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.FirstData:
                    return new RaportTransakcjiLPFirstData((RaportWysylkiFirstData)wys);                    
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.eService:
                    return new RaportTransakcjiLPEservice((RaportWysylkiEservice)wys);
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.WorldLine:                    
                    return new RaportTransakcjiLP_WorldLine((RaportWysylkiWorldLine)wys);                    
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.Pep:
                    return new RaportTransakcjiLP_Pep((wys as RaportWysylkiPep).TerminalReport, DateTime.Now);
            }

            // Any operator not matched above yields null, so callers must check the result before
            // printing.
            return null;
        }

        /// <summary>
        /// Builds the report from a terminal printout with a date supplied by the caller. WorldLine
        /// has no case here, so it falls through to null like any other unlisted operator.
        /// </summary>
        public static RaportTransakcjiLP Create(TerminalReportPrintout wys, DateTime date)
        {
            switch (wys.Operator)
            {
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.FirstData:
                    return new RaportTransakcjiLPFirstData((TerminalReportPrintoutFirstData)wys, date);
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.eService:                    
                    return new RaportTransakcjiLPEservice((TerminalReportPrintoutEservice)wys, date);                    
                case PaymentTerminalDesktop.PaymentGatewayFactory.PaymentOperator.Pep:
                    return new RaportTransakcjiLP_Pep((TerminalReportPrintoutPep)wys, date);
            }

            return null;
        }
    }
}
