/*
 * Holds one invoice's running totals for display: an invoice number, a Kontrahent, six item counts
 * and a decimal Wartosc. Each property setter stores the value and then raises PropertyChanged
 * with the property's name, so a bound view refreshes after every assignment. Nothing here
 * computes the totals; callers set each property, and no property depends on another.
 */
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Dokumenty.FakturyZParagonu
{
    public class DokumentFakturaWartosc : INotifyPropertyChanged
    {
        /// <summary>
        /// The initialisers give a new instance invoice number 0, no Kontrahent, zero counts and a
        /// zero Wartosc until a caller sets them.
        /// </summary>
        private int _NumerFaktury = 0;
        private Kontrahent _Kontrahent = null;
        private int _LiczbaBiletow = 0;
        private int _LiczbaBiletowAbonamentowych = 0;
        private int _LiczbaKarnetow = 0;
        private int _LiczbaTowarow = 0;
        private int _LiczbaBonow = 0;
        private int _LiczbaPakietowVoucherow = 0;
        private decimal _Wartosc = 0;

        public int NumerFaktury
        {
            get { return _NumerFaktury; }
            set
            {
                // The value is stored before the event is raised, so handlers that read the
                // property see the new value. There is no equality check, so assigning the same
                // number still fires the event. Negative numbers are accepted as given.
                _NumerFaktury = value;
                NotifyPropertyChanged("NumerFaktury");
            }
        }

        public Kontrahent Kontrahent
        {
            get { return _Kontrahent; }
            set
            {
                _Kontrahent = value;
                NotifyPropertyChanged("Kontrahent");
            }
        }

        public int LiczbaBiletow
        {
            get { return _LiczbaBiletow; }
            set
            {
                _LiczbaBiletow = value;
                NotifyPropertyChanged("LiczbaBiletow");
            }
        }

        public int LiczbaBiletowAbonamentowych
        {
            get { return _LiczbaBiletowAbonamentowych; }
            set
            {
                _LiczbaBiletowAbonamentowych = value;
                NotifyPropertyChanged("LiczbaBiletowAbonamentowych");
            }
        }

        public int LiczbaKarnetow
        {
            get { return _LiczbaKarnetow; }
            set
            {
                _LiczbaKarnetow = value;
                NotifyPropertyChanged("LiczbaKarnetow");
            }
        }

        public int LiczbaTowarow
        {
            get { return _LiczbaTowarow; }
            set
            {
                _LiczbaTowarow = value;
                NotifyPropertyChanged("LiczbaTowarow");
            }
        }

        public int LiczbaBonow
        {
            get { return _LiczbaBonow; }
            set
            {
                _LiczbaBonow = value;
                NotifyPropertyChanged("LiczbaBonow");
            }
        }

        public int LiczbaPakietowVoucherow
        {
            get { return _LiczbaPakietowVoucherow; }
            set
            {
                _LiczbaPakietowVoucherow = value;
                NotifyPropertyChanged("LiczbaPakietowVoucherow");
            }
        }

        public decimal Wartosc
        {
            get { return _Wartosc; }
            set
            {
                // The decimal is stored exactly as passed, with no rounding or sign check.
                _Wartosc = value;
                NotifyPropertyChanged("Wartosc");
            }
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            // The null-conditional operator reads the delegate once. With no subscribers nothing
            // is raised, and a handler removed between the check and the call cannot cause a
            // NullReferenceException.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
