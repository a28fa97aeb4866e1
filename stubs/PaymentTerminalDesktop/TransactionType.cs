// Stand-in for the payment-terminal library (transaction and report printouts handed over by the
// terminal). One enum holds the transaction kinds under every name the callers use.
namespace PaymentTerminalDesktop.Models
{
    public enum TransactionType
    {
        Sale,
        SaleWithCashBack,
        Refund,
        Reversal,
        Cashback = SaleWithCashBack,
        PURCHASE = Sale,
        PURCHASE_WITH_CASH_DISBURSEMENT = SaleWithCashBack,
        REFUND = Refund,
        PaymentPurchase = Sale,
        PaymentPurchaseWithCashBack = SaleWithCashBack,
        PaymentCredit = Refund,
        PaymentVoid = Reversal,
        Transaction = Sale
    }
}
