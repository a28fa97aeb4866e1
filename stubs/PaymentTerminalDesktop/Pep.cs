// Stand-in for the payment-terminal library: PEP transaction printouts and the day-end report.
using System.Collections.Generic;
using PaymentTerminalDesktop.Models;
using static PaymentTerminalDesktop.PaymentGatewayFactory;

namespace PaymentTerminalDesktop.Operatorzy.Pep
{
    public enum AUTHORIZATION_RESULT_PEP
    {
        Zatwierdzona,
        Odrzucona,
        BladPINu
    }

    public enum SPOSOB_AUTORYZACJI
    {
        Brak,
        Podpis,
        PIN
    }
}

namespace PaymentTerminalDesktop.Operatorzy.Pep.TransactionResult
{
    public class TransactionPrintoutPep : Models.TransactionResults.TransactionPrintout
    {
        public TransactionPrintoutPep()
        {
            Operator = PaymentOperator.PEP;
        }

        public TransactionType TransactionType { get; set; }
        public string TransactionTypeValue { get; set; }
        public TransactionType ReversalTransactionType { get; set; }
        public string ReversalSTAN { get; set; }
        public AUTHORIZATION_RESULT_PEP Rezultat { get; set; }
        public SPOSOB_AUTORYZACJI SposobAutoryzacji { get; set; }
        public string PodmiotAutoryzacyjny { get; set; }
        public string TrybPrzetwarzania { get; set; }
        public string KodAutoryzacji { get; set; }
        public string ApplicationCryptogram { get; set; }
        public string AID { get; set; }
        public string STAN { get; set; }
        public string MID { get; set; }
        public string AkceptantTID { get; set; }
        public string NazwaSklepu { get; set; }
        public string AdresSklepu1 { get; set; }
        public string AdresSklepu2 { get; set; }
        public string KodOperatora { get; set; }
        public string KartaNazwa { get; set; }
        public string KartaTyp { get; set; }
        public string KartaNr { get; set; }
        public string KwotaFormatted { get; set; }
        public string BLIK { get; set; }
        public string BLIKTyp { get; set; }
        public decimal DCCKwota { get; set; }
        public string DCCWaluta { get; set; }
        public string DCCExchangeRate { get; set; }
        public string DCCExchangeDate { get; set; }
        public string DCCCurrencyConversionFee { get; set; }
        public string Data { get; set; }
        public string Godzina { get; set; }
        public string DataGodzina { get; set; }
    }
}

namespace PaymentTerminalDesktop.Operatorzy.Pep.ReportResult
{
    public class TerminalReportPrintoutPep : Models.ReportResult.TerminalReportPrintout
    {
        public TerminalReportPrintoutPep()
        {
            Operator = PaymentOperator.PEP;
        }

        public string DataRaportu { get; set; }
        public string StanZbilansowania { get; set; }
        public List<TransactionResult.TransactionPrintoutPep> Transakcje { get; set; } = new List<TransactionResult.TransactionPrintoutPep>();
    }
}
