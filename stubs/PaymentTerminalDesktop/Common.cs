// Stand-in for the payment-terminal library: printouts shared by all operators.
namespace PaymentTerminalDesktop.Models.TransactionResults
{
    public class TransactionPrintout
    {
        public PaymentGatewayFactory.PaymentOperator Operator { get; set; }
    }
}

namespace PaymentTerminalDesktop
{
    /// <summary>Operators and payment methods of the payment gateway.</summary>
    public static class PaymentGatewayFactory
    {
        /// <summary>Terminal operators; ids from 100 up (lower ids are PaymentMethod values).</summary>
        public enum PaymentOperator
        {
            FirstData = 100,
            FiservGov,
            eService,
            PEP,
            WorldLine,
            Montonet,
            EService = eService,
            Eservice = eService,
            Pep = PEP,
            Worldline = WorldLine
        }

        /// <summary>Payment methods of the terminal, each served by one operator.</summary>
        public enum PaymentMethod
        {
            FirstData = 1,
            FiservGov,
            eService,
            PEP,
            WorldLine,
            Montonet
        }
    }

    public static class PaymentMethodExtensions
    {
        public static PaymentGatewayFactory.PaymentOperator ToOperator(this PaymentGatewayFactory.PaymentMethod method)
        {
            return (PaymentGatewayFactory.PaymentOperator)System.Enum.Parse(typeof(PaymentGatewayFactory.PaymentOperator), method.ToString());
        }
    }
}

namespace PaymentTerminalDesktop.Models.ReportResult
{
    public enum REPORT_RESULT_STATUS
    {
        Ok,
        Blad
    }

    /// <summary>Document printer numbers of the application (1 = A4).</summary>
    public static class PrinterDocumentType
    {
        public const int A4 = 1;
    }

    public class TerminalReportPrintout
    {
        public PaymentGatewayFactory.PaymentOperator Operator { get; set; }
    }
}
