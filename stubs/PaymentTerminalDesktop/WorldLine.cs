// Stand-in for the payment-terminal library: the WorldLine terminal report (receipt text).
using static PaymentTerminalDesktop.PaymentGatewayFactory;

namespace PaymentTerminalDesktop.Operatorzy.WorldLine.ReportResult
{
    public class PrintData
    {
        public string MerchantReceipt { get; set; }
    }

    public class TerminalReportResponse
    {
        public PrintData PrintData { get; set; } = new PrintData();
    }

    public class TerminalReportPrintoutWorldLine : Models.ReportResult.TerminalReportPrintout
    {
        public TerminalReportPrintoutWorldLine()
        {
            Operator = PaymentOperator.WorldLine;
        }

        public TerminalReportResponse Response { get; set; } = new TerminalReportResponse();
    }
}
