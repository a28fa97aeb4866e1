namespace AlraRel.iKSORIS.Raporty.Filters
{
    /// <summary>
    /// Ustawienia wspólne wszystkich filtrów; pola Reset* przechowują wartości zapisane przez
    /// FilterInformation.SaveDefaultSettings i przywracane przez FilterInformation.Reset.
    /// </summary>
    public class BaseSettings
    {
        public string DisplayName { get; set; } = string.Empty;

        public string Group { get; set; } = string.Empty;

        public string GroupDisplayName { get; set; } = string.Empty;

        public bool Required { get; set; }

        public bool AlwaysVisible { get; set; }

        /// <summary>
        /// Czy wartość filtra trafia do nagłówka raportu
        /// </summary>
        public bool ShowInHeader { get; set; } = true;

        public string ResetDisplayName { get; set; }

        public string ResetGroup { get; set; }

        public string ResetGroupDisplayName { get; set; }

        public bool ResetRequired { get; set; }

        public bool ResetAlwaysVisible { get; set; }
    }
}
