// Stand-in for the payment-terminal library: the FirstData transaction printout data.
using PaymentTerminalDesktop.Models;

namespace PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult
{
    public class TransactionPrintoutFirstData : Models.TransactionResults.TransactionPrintout
    {
        public TransactionPrintoutFirstData()
        {
            Operator = PaymentGatewayFactory.PaymentOperator.FirstData;
        }

        public TransactionType TransactionType { get; set; }
        public bool Odmowa { get; set; }
        public string TekstOdmowy { get; set; }
        public bool DCC { get; set; }
        public string DCCFee { get; set; }
        public string DCCExchangeRate { get; set; }
        public string DCCWaluta { get; set; }
        public string DCCWartosc { get; set; }
        public string DCCCurrencyConversionFee { get; set; }
        public string DCCDisclaimer { get; set; }
        public string AkceptantNazwa { get; set; }
        public string AkceptantAdres { get; set; }
        public string AkceptantAdres2 { get; set; }
        public string AkceptantNIP { get; set; }
        public string AkceptantMID { get; set; }
        public string AkceptantTID { get; set; }
        public string NrRachunku { get; set; }
        public string KartaNazwa { get; set; }
        public string KartaMetoda { get; set; }
        public string KartaNr { get; set; }
        public string KartaWaznosc { get; set; }
        public string Waluta { get; set; }
        public decimal Kwota { get; set; }
        public string KwotaFormatted { get; set; }
        public decimal KwotaCalkowita { get; set; }
        public string KwotaCalkowitaFormatted { get; set; }
        public decimal Cashback { get; set; }
        public string CashbackFormatted { get; set; }
        public string OTC { get; set; }
        public string OTCTryb { get; set; }
        public string NumerReferencyjny { get; set; }
        public int CVMValue { get; set; }
        public string TekstZgodnosciPIN { get; set; }
        public string TekstDlaBezdotykowej { get; set; }
        public string AID { get; set; }
        public string ATC { get; set; }
        public string TCorACC { get; set; }
        public string ZrodloAutoryzacji { get; set; }
        public string KodAutoryzacji { get; set; }
        public string Data { get; set; }
        public string Godzina { get; set; }
    }
}
