/*
 * Models a payment terminal transaction whose printout JSON is turned into an object of the
 * operator's printout type. TransakcjaOperatora parses TransactionPrintoutRaw with Json.NET on
 * first read and caches the result. The three operator classes differ only in that printout type.
 */
using Newtonsoft.Json;
using PaymentTerminalDesktop.Models.TransactionResults;
using PaymentTerminalDesktop.Operatorzy.eService.TransactionResult;
using PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult;
using PaymentTerminalDesktop.Operatorzy.Pep.TransactionResult;
using PaymentTerminalDesktop;

namespace AlraRel.iKSORIS.Common.Transakcje.Operatorzy
{
    /// <summary>
    /// A payment terminal transaction: its operator, error code and the terminal's printout as
    /// JSON (TransactionPrintoutRaw); each operator's class reads the printout of its own type.
    /// </summary>
    public class Transakcja
    {
        /// <summary>
        /// A settable property that the operator subclasses do not fill in, so whoever creates the
        /// object has to set it to match the subclass.
        /// </summary>
        public PaymentGatewayFactory.PaymentOperator Operator { get; set; }
        public string KodBledu { get; set; }
        public string TransactionPrintoutRaw { get; set; }
    }

    public abstract class TransakcjaOperatora<T> : Transakcja where T : TransactionPrintout
    {
        private T _TransactionPrintout;

        public T TransactionPrintout
        {
            get
            {
                // Parsed once and cached. Later changes to TransactionPrintoutRaw are ignored
                // after the first successful parse, and an empty raw value gives null on every
                // read.
                if (_TransactionPrintout == null && !string.IsNullOrEmpty(TransactionPrintoutRaw))
                    _TransactionPrintout = JsonConvert.DeserializeObject<T>(TransactionPrintoutRaw);
                return _TransactionPrintout;
            }
        }
    }

    public class TransakcjaFirstData : TransakcjaOperatora<TransactionPrintoutFirstData> { }

    public class TransakcjaEservice : TransakcjaOperatora<TransactionPrintoutEservice> { }

    public class TransakcjaPep : TransakcjaOperatora<TransactionPrintoutPep> { }
}
