// Stand-in for the payment-terminal library: printouts shared by all operators.
namespace PaymentTerminalDesktop.Models.TransactionResults
{
    public class TransactionPrintout
    {
        public PaymentGatewayFactory.PaymentOperator Operator { get; set; }
    }
}

namespace PaymentTerminalDesktop.PaymentGatewayFactory
{
    public enum PaymentOperator
    {
        FirstData,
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
}
