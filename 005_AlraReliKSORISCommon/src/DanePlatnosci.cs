/*
 * Holds five payment values (form, bank account, transaction number, payment term and an optional
 * term date) and raises PropertyChanged on every property set. A copy constructor copies another
 * instance's values, and Equals compares two instances by those same five values.
 */
using AlraRel.iKSORIS.Common.Dokumenty; 
using System;
using System.ComponentModel; 
using System.Runtime.CompilerServices;

namespace AlraRel.iKSORIS.Common
{
    public class DanePlatnosci : INotifyPropertyChanged
    {
        FormaPlatnosci _FormaPlatnosci;
        KontoBankowe _Konto;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        string _NrTransakcji = string.Empty;
        TerminPlatnosci _TerminPlatnosci;
        DateTime? _TerminPlatnosciData;


        public DanePlatnosci() { }

        /// <summary>
        /// Assigns through the setters, but a new object has no subscribers yet, so those
        /// notifications reach no one.
        /// </summary>
        public DanePlatnosci(DanePlatnosci dane)
        {
            FormaPlatnosci = dane.FormaPlatnosci;
            Konto = dane.Konto;
            NrTransakcji = dane.NrTransakcji;
            TerminPlatnosci = dane.TerminPlatnosci;
            TerminPlatnosciData = dane.TerminPlatnosciData;
        }

        

        public FormaPlatnosci FormaPlatnosci { get => _FormaPlatnosci; set { _FormaPlatnosci = value; OnPropertyChanged(); } }
        public KontoBankowe Konto { get => _Konto; set { _Konto = value; OnPropertyChanged(); } }
        public string NrTransakcji { get => _NrTransakcji; set { _NrTransakcji = value; OnPropertyChanged(); } }
        public TerminPlatnosci TerminPlatnosci { get => _TerminPlatnosci; set { _TerminPlatnosci = value; OnPropertyChanged(); } }
        public DateTime? TerminPlatnosciData { get => _TerminPlatnosciData; set { _TerminPlatnosciData = value; OnPropertyChanged(); } }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling setter's name, so setting Konto raises the event
        /// with "Konto".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Rejects null and any other runtime type, subclasses included. Each property is compared
        /// with the static object.Equals, which treats two nulls as equal, and all five must match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return false;
            var t = (DanePlatnosci)obj;
            base.Equals(t);
            var eFormaPlatnosci = Equals(FormaPlatnosci, t.FormaPlatnosci);
            var eKonto = Equals(Konto, t.Konto);
            var eNrTransakcji = Equals(NrTransakcji, t.NrTransakcji);
            var eTerminPlatnosci = Equals(TerminPlatnosci, t.TerminPlatnosci);
            var eTerminPlatnosciData = Equals(TerminPlatnosciData, t.TerminPlatnosciData);

            return eFormaPlatnosci && eKonto && eNrTransakcji && eTerminPlatnosci && eTerminPlatnosciData;
        }
    }
}
