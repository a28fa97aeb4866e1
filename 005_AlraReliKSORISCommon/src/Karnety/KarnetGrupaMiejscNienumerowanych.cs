/*
 * Wraps each GrupaMiejsc returned by GrupaMiejsc.GetData for a filter in an object that adds a
 * bindable Wybrana flag. Setting that flag raises PropertyChanged, so a bound view sees the
 * change.
 */
using AlraRel.Tools.Common;
using System;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Karnety
{
    public class KarnetGrupaMiejscNienumerowanych : INotifyPropertyChanged
    {
        private bool _Wybrana;

        public GrupaMiejsc GrupaMiejsc { get; set; }
        public bool Wybrana { get
            {
                return _Wybrana;
            }
            set
            {
                // Unlike a guarded setter, this raises the notification on every assignment, even
                // when the value does not change.
                _Wybrana = value;
                NotifyPropertyChanged("Wybrana");
            }
        }

        /// <summary>
        /// Keeps the order of the source collection and leaves Wybrana false on every wrapper; an
        /// empty source yields an empty collection.
        /// </summary>
        public static KarnetGrupaMiejscNienumerowanychCollection GetData(DBFilterData filter)
        {
            GrupaMiejscCollection grupaMiejscCollection = GrupaMiejsc.GetData(filter);
            KarnetGrupaMiejscNienumerowanychCollection karnetGrupaMiejscNienumerowanychCollection = new KarnetGrupaMiejscNienumerowanychCollection();
            foreach(GrupaMiejsc grupaMiejsc in grupaMiejscCollection)
            {
                KarnetGrupaMiejscNienumerowanych karnetGrupaMiejscNienumerowanych = new KarnetGrupaMiejscNienumerowanych();
                karnetGrupaMiejscNienumerowanych.GrupaMiejsc = grupaMiejsc;
                karnetGrupaMiejscNienumerowanychCollection.Add(karnetGrupaMiejscNienumerowanych);
            }
            return karnetGrupaMiejscNienumerowanychCollection;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String name)
        {
            // The event is null while nothing is subscribed, so it is raised only when at least
            // one handler exists.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
