/*
 * Gives each payment operator's sent-report record a typed view of the terminal printout kept as
 * JSON. The generic base parses TerminalReportRaw with Json.NET on the first read of
 * TerminalReport and caches the object. The four operator classes only fix the printout type and
 * return their PaymentOperator value. Their constructors pass a data row to the RaportWysylki
 * base.
 */
using System.Data;
using Newtonsoft.Json;
using PaymentTerminalDesktop.Models.ReportResult;
using PaymentTerminalDesktop.Operatorzy.eService.ReportResult;
using PaymentTerminalDesktop.Operatorzy.FirstData.ReportResult;
using PaymentTerminalDesktop.Operatorzy.Pep.ReportResult;
using PaymentTerminalDesktop.Operatorzy.WorldLine.ReportResult;
using PaymentTerminalDesktop;

namespace AlraRel.iKSORIS.Common.Transakcje.Operatorzy
{
    /// <summary>
    /// A sent terminal report of one operator: TerminalReport is the operator's printout read from
    /// the JSON kept in TerminalReportRaw (tpw_danedodatkowe); null when nothing was kept.
    /// </summary>
    public abstract class RaportWysylkiOperatora<T> : RaportWysylki where T : TerminalReportPrintout
    {
        /// <summary>
        /// Caches the parsed printout; it stays null while the raw JSON is empty.
        /// </summary>
        private T _TerminalReport;

        protected RaportWysylkiOperatora() { }
        protected RaportWysylkiOperatora(DataRow row) : base(row) { }

        public T TerminalReport
        {
            get
            {
                // Parsing happens once. A later change to TerminalReportRaw does not refresh an
                // object that was already parsed, and JSON that parses to null is parsed again on
                // every read.
                if (_TerminalReport == null && !string.IsNullOrEmpty(TerminalReportRaw))
                    _TerminalReport = JsonConvert.DeserializeObject<T>(TerminalReportRaw);
                return _TerminalReport;
            }
        }
    }

    public class RaportWysylkiFirstData : RaportWysylkiOperatora<TerminalReportPrintoutFirstData>
    {
        public RaportWysylkiFirstData() { }
        public RaportWysylkiFirstData(DataRow row) : base(row) { }
        /// <summary>
        /// The generic argument and this Operator value must name the same operator, or the
        /// printout is read as another operator's type.
        /// </summary>
        public override PaymentGatewayFactory.PaymentOperator Operator => PaymentGatewayFactory.PaymentOperator.FirstData;
    }

    public class RaportWysylkiEservice : RaportWysylkiOperatora<TerminalReportPrintoutEservice>
    {
        public RaportWysylkiEservice() { }
        public RaportWysylkiEservice(DataRow row) : base(row) { }
        public override PaymentGatewayFactory.PaymentOperator Operator => PaymentGatewayFactory.PaymentOperator.Eservice;
    }

    public class RaportWysylkiPep : RaportWysylkiOperatora<TerminalReportPrintoutPep>
    {
        public RaportWysylkiPep() { }
        public RaportWysylkiPep(DataRow row) : base(row) { }
        public override PaymentGatewayFactory.PaymentOperator Operator => PaymentGatewayFactory.PaymentOperator.PEP;
    }

    public class RaportWysylkiWorldLine : RaportWysylkiOperatora<TerminalReportPrintoutWorldLine>
    {
        public RaportWysylkiWorldLine() { }
        public RaportWysylkiWorldLine(DataRow row) : base(row) { }
        public override PaymentGatewayFactory.PaymentOperator Operator => PaymentGatewayFactory.PaymentOperator.WorldLine;
    }
}
