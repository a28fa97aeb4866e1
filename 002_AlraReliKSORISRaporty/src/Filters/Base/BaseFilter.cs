using AlraRel.iKSORIS.Common.Exceptions;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;

namespace AlraRel.iKSORIS.Raporty.Filters
{
    /// <summary>
    /// Kontrolka filtra raportu. FilterManager umieszcza ją w FilterItem, przekazuje jej ustawienia
    /// (UpdateSettings), pobiera z niej dane do raportu (GetFilterData) i odtwarza wartości z JSON
    /// (UpdateValuesJSON).
    /// </summary>
    public class BaseFilter : XtraUserControl
    {
        /// <summary>
        /// Nazwa filtra w raporcie (klucz parametrów, JSON i SQL); jest też nazwą kontrolki.
        /// </summary>
        public string DataName
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// Nazwa do nagłówka raportu: grupa i nazwa filtra
        /// </summary>
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(Settings.GroupDisplayName))
                    return Settings.DisplayName;
                return Settings.GroupDisplayName + " - " + Settings.DisplayName;
            }
        }

        public FILTER_TYPE FilterType { get; set; }

        public BaseSettings Settings { get; set; } = new BaseSettings();

        /// <summary>
        /// Element panelu filtrów, w którym filtr jest wyświetlany
        /// </summary>
        public FilterItem Item { get; set; }

        /// <summary>
        /// Filtr sam się wyłączył (np. nie ma czego pokazać) i nie trafia na panel
        /// </summary>
        public bool Wylaczony { get; set; }

        public virtual void UpdateSettings()
        {
        }

        public virtual void GetFilterData(FilterData data)
        {
        }

        public virtual void UpdateValuesJSON(JObject values)
        {
        }

        /// <summary>
        /// Filtr bez własnego warunku (ustawienia wydruku, pola grupowania pivot) jest zawsze ustawiony
        /// </summary>
        public virtual bool IsSet()
        {
            return true;
        }

        /// <summary>
        /// Wymagany filtr musi być ustawiony przed wygenerowaniem raportu
        /// </summary>
        public virtual void CheckRequired()
        {
            if (Settings.Required && !IsSet())
            {
                throw new iKsorisException("Należy ustawić filtr: " + FullName);
            }
        }

        /// <summary>
        /// Odświeża element panelu po zmianie wartości filtra
        /// </summary>
        public void UpdateItem()
        {
            if (Parent != null && Parent.Parent is FilterItem)
            {
                (Parent.Parent as FilterItem).UpdateItem();
            }
        }
    }
}
