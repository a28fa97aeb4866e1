/*
 * Declares the data types and completion event arguments of the benefit-kasa SOAP service. The
 * five XML types are marked Serializable and bound to the service's XML namespace. WynikData and
 * WynikRealizuj each pair a Wynik with results specific to one call. Each per-operation
 * CompletedEventArgs class derives from WynikCompletedEventArgs, which keeps the raw result array
 * of an asynchronous call and exposes its first element as the Wynik.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace AlraRel.iKSORIS.Common.PIU.BenefitKasa
{
    /// <summary>
    /// Data of the benefit-kasa SOAP service (namespace iksoris.benefit.kasa), shared by the Old and
    /// New proxies and by IPiuKasaService.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "iksoris.benefit.kasa")]
    public class Wynik
    {
    }

    /// <summary>
    /// XmlSerializer maps these types by the namespace in XmlType, so it has to match the service's
    /// schema and be kept the same across all five types.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "iksoris.benefit.kasa")]
    public class Voucher
    {
    }

    [Serializable]
    [XmlType(Namespace = "iksoris.benefit.kasa")]
    public class KodVoucher
    {
    }

    [Serializable]
    [XmlType(Namespace = "iksoris.benefit.kasa")]
    public class MiejsceNienumerowane
    {
    }

    [Serializable]
    [XmlType(Namespace = "iksoris.benefit.kasa")]
    public class MiejsceZKodamiVoucherow
    {
    }

    /// <summary>
    /// voucherSprawdz: the result and the vouchers found.
    /// </summary>
    public class WynikData
    {
        public Wynik Wynik { get; set; }
        public List<Voucher> Vouchery { get; set; }
    }

    /// <summary>
    /// koszykZrealizuj: the result and the order's identifiers.
    /// </summary>
    public class WynikRealizuj
    {
        public Wynik Wynik { get; set; }
        public string Identyfikator { get; set; }
        public string IdentyfikatorZewnetrzny { get; set; }
    }

    /// <summary>
    /// Completed call of a proxy method; the first result is the Wynik.
    /// </summary>
    public class WynikCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The output values of the finished call, in order; index 0 holds the Wynik.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Internal, so only code in this assembly can create these arguments; exception, cancelled
        /// and userState go to AsyncCompletedEventArgs.
        /// </summary>
        internal WynikCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
            base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public Wynik Result
        {
            get
            {
                // Throws before results are read: InvalidOperationException when the call was
                // cancelled, or TargetInvocationException wrapping Error when it failed. On those
                // paths, results is never read.
                this.RaiseExceptionIfNecessary();
                // The cast requires the first output to be a Wynik. Outputs at later positions are
                // not exposed by this property.
                return (Wynik)this.results[0];
            }
        }
    }

    /// <summary>
    /// The per-operation subclasses add no members. They give each operation's completed event its
    /// own argument type, and each one reads Result through the base class.
    /// </summary>
    public class polaczenieTestCompletedEventArgs : WynikCompletedEventArgs
    {
        internal polaczenieTestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class miejsceNumerowaneZablokujDlaTerminuCompletedEventArgs : WynikCompletedEventArgs
    {
        internal miejsceNumerowaneZablokujDlaTerminuCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class miejsceNienumerowaneZablokujDlaTerminuCompletedEventArgs : WynikCompletedEventArgs
    {
        internal miejsceNienumerowaneZablokujDlaTerminuCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class voucherSprawdzCompletedEventArgs : WynikCompletedEventArgs
    {
        internal voucherSprawdzCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class koszykZrealizujCompletedEventArgs : WynikCompletedEventArgs
    {
        internal koszykZrealizujCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class koszykWyczyscCompletedEventArgs : WynikCompletedEventArgs
    {
        internal koszykWyczyscCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
