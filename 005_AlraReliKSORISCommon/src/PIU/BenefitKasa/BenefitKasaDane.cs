using System;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.PIU.BenefitKasa
{
    // Data classes of the "benefit-kasa" SOAP service (namespace iksoris.benefit.kasa) shared by the Old and New
    // proxies and IPiuKasaService; the proxies only pass them through (arrays and casts of the call results).

    /// <summary>
    /// Wynik wywołania usługi
    /// </summary>
    public class Wynik
    {
    }

    /// <summary>
    /// Wynik sprawdzenia voucherów
    /// </summary>
    public class WynikData
    {
    }

    /// <summary>
    /// Wynik realizacji koszyka
    /// </summary>
    public class WynikRealizuj
    {
    }

    /// <summary>
    /// Voucher zwrócony przez sprawdzenie kodów
    /// </summary>
    public class Voucher
    {
    }

    /// <summary>
    /// Kod vouchera do sprawdzenia
    /// </summary>
    public class KodVoucher
    {
    }

    /// <summary>
    /// Miejsce nienumerowane do zablokowania dla terminu
    /// </summary>
    public class MiejsceNienumerowane
    {
    }

    /// <summary>
    /// Miejsce z przypisanymi kodami voucherów (realizacja koszyka)
    /// </summary>
    public class MiejsceZKodamiVoucherow
    {
    }

    /// <summary>
    /// Zakończenie asynchronicznego wywołania usługi: wyniki wywołania (pierwszy - Wynik)
    /// </summary>
    public class BenefitKasaCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        public BenefitKasaCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public Wynik Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return (Wynik)this.results[0];
            }
        }
    }

    public class polaczenieTestCompletedEventArgs : BenefitKasaCompletedEventArgs
    {
        public polaczenieTestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public class miejsceNumerowaneZablokujDlaTerminuCompletedEventArgs : BenefitKasaCompletedEventArgs
    {
        public miejsceNumerowaneZablokujDlaTerminuCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public class miejsceNienumerowaneZablokujDlaTerminuCompletedEventArgs : BenefitKasaCompletedEventArgs
    {
        public miejsceNienumerowaneZablokujDlaTerminuCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public class voucherSprawdzCompletedEventArgs : BenefitKasaCompletedEventArgs
    {
        public voucherSprawdzCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public class koszykZrealizujCompletedEventArgs : BenefitKasaCompletedEventArgs
    {
        public koszykZrealizujCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }

    public class koszykWyczyscCompletedEventArgs : BenefitKasaCompletedEventArgs
    {
        public koszykWyczyscCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(results, exception, cancelled, userState) { }
    }
}
