// Stand-in for the payment-terminal library: the FirstData terminal report.
using System.Collections.Generic;
using static PaymentTerminalDesktop.PaymentGatewayFactory;

namespace PaymentTerminalDesktop.Operatorzy.FirstData.ReportResult
{
    public enum SUMMARY_ITEM_TYP
    {
        SUMMARY,
        MainValues,
        SecondaryValues,
        SummaryByCurrency
    }

    public class TerminalReportHeader
    {
        public string Tytul { get; set; }
        public string AkceptantNazwa { get; set; }
        public string AkceptantAdres { get; set; }
        public string AkceptantAdres2 { get; set; }
        public string AkceptantNIP { get; set; }
        public string AkceptantMID { get; set; }
        public string AkceptantTID { get; set; }
    }

    public class TerminalReportTransaction
    {
        public string Numer { get; set; }
        public string TypTransakcjiNazwa { get; set; }
        public string DataIGodzina { get; set; }
        public string KwotaTransakcji { get; set; }
        public string KodWaluty { get; set; }
        public string NumerKarty { get; set; }
        public string SystemKarty { get; set; }
        public string KwotaDCC { get; set; }
        public string KursWymianyDCC { get; set; }
        public string KwotaCashback { get; set; }
        public string ZrodloKoduAutoryzacyjnego { get; set; }
        public string TrybOTC { get; set; }
    }

    public class TerminalReportTransactions
    {
        public List<TerminalReportTransaction> Transactions { get; set; } = new List<TerminalReportTransaction>();
    }

    public class TerminalReportSummaryItem
    {
        public SUMMARY_ITEM_TYP Typ { get; set; }
        public string Nazwa { get; set; }
        public string IloscFormatted { get; set; }
        public string KwotaFormatted { get; set; }
    }

    public class TerminalReportSummary
    {
        public string Naglowek { get; set; }
        public List<TerminalReportSummaryItem> Wiersze { get; set; } = new List<TerminalReportSummaryItem>();
    }

    public class TerminalReportPrintoutFirstData : Models.ReportResult.TerminalReportPrintout
    {
        public TerminalReportPrintoutFirstData()
        {
            Operator = PaymentOperator.FirstData;
        }

        public TerminalReportHeader Header { get; set; } = new TerminalReportHeader();
        public TerminalReportTransactions Transactions { get; set; } = new TerminalReportTransactions();
        public TerminalReportSummary Summary { get; set; } = new TerminalReportSummary();
    }
}
