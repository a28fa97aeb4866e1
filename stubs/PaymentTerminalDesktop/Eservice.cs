// Stand-in for the payment-terminal library: eService printouts, given by the terminal as lines.
using System.Collections.Generic;
using PaymentTerminalDesktop.Operatorzy.eService.Printout;
using static PaymentTerminalDesktop.PaymentGatewayFactory;

namespace PaymentTerminalDesktop.Operatorzy.eService.Printout
{
    /// <summary>
    /// One printout line. Each enum lists the terminal's values once; the other names are the
    /// same values under the names used by other callers.
    /// </summary>
    public class EcrPrintoutLine
    {
        public enum pr_LineType { txt_0, txt_1, Text = txt_0, SingleSeparator = txt_1, pr_Normal = txt_0, pr_Insert = txt_1 }
        public enum pr_Size { _8_1half, _20, FontDoubleWidth, FontDouble = _20, pr_X2High = _20, pr_DoubleHigh = FontDoubleWidth }
        public enum pr_FontType { NORMAL, BOLD, Bold = BOLD, pr_Bold = BOLD }
        public enum pr_Background { None, Background, pr_Black = Background }

        public string text { get; set; }
        public pr_LineType lineType { get; set; }
        public pr_Size size { get; set; }
        public pr_FontType fontType { get; set; }
        public pr_Background background { get; set; }
    }
}

namespace PaymentTerminalDesktop.Operatorzy.eService.TransactionResult
{
    public class TransactionPrintoutEserviceData
    {
        public List<EcrPrintoutLine> CustomerPrintout { get; set; } = new List<EcrPrintoutLine>();
        public List<EcrPrintoutLine> MerchantPrintout { get; set; } = new List<EcrPrintoutLine>();
    }

    public class TransactionPrintoutEservice : Models.TransactionResults.TransactionPrintout
    {
        public TransactionPrintoutEservice()
        {
            Operator = PaymentOperator.eService;
        }

        public TransactionPrintoutEserviceData Data { get; set; } = new TransactionPrintoutEserviceData();
    }
}

namespace PaymentTerminalDesktop.Operatorzy.eService.ReportResult
{
    public class TerminalReportPrintoutEserviceData
    {
        public List<EcrPrintoutLine> Printout { get; set; } = new List<EcrPrintoutLine>();
    }

    public class TerminalReportPrintoutEservice : Models.ReportResult.TerminalReportPrintout
    {
        public TerminalReportPrintoutEservice()
        {
            Operator = PaymentOperator.eService;
        }

        public TerminalReportPrintoutEserviceData Data { get; set; } = new TerminalReportPrintoutEserviceData();
    }
}
