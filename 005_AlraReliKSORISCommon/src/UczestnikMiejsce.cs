/*
 * Holds one seat assignment: a participant, a price-list position, and the seat's id and name.
 * Only the Uczestnik setter raises PropertyChanged, and only when the participant's identity
 * changes.
 */
using System;
using System.ComponentModel;
using AlraRel.iKSORIS.Common.Kontrahenci;

namespace AlraRel.iKSORIS.Common
{
    public class UczestnikMiejsce : INotifyPropertyChanged
    {
        Uczestnik _Uczestnik;
        public Uczestnik Uczestnik
        {
            get
            {
                return _Uczestnik;
            }
            set
            {
                // The event fires on null to non-null, on non-null to null, or between
                // participants with different Id. A new instance with the same Id replaces the old
                // one without an event.
                if ((_Uczestnik == null && value != null) || (_Uczestnik != null && value == null) || (_Uczestnik != null && value != null && _Uczestnik.Id != value.Id))
                {
                    _Uczestnik = value;
                    NotifyPropertyChanged("Uczestnik");
                }
                else
                {
                    _Uczestnik = value;
                }
            }
        }

        public PozycjaCennika PozycjaCennika { get; set; }
        public int IdMiejsca { get; set; }
        public string NazwaMiejsca { get; set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
