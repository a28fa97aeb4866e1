namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Opis statusu drukarkni posnet
    /// </summary>
    public class PosnetStatus
    {
        /// <summary>
        /// Stan drukarki
        /// </summary>
        public StatusUrzadzenia Status { get; set; }
        /// <summary>
        /// Operating state of the printer, reported when it is asked for its status.
        /// </summary>
        public enum StatusUrzadzenia
        {
            /// <summary>
            /// gotowość do przyjęcia rozkazu
            /// </summary>
            Gotowosc,
            /// <summary>
            /// praca w innym menu
            /// </summary>
            WMenu,
            /// <summary>
            /// praca w trybie .../[klawisz] klawiatury
            /// </summary>
            OczekiwanieNaKlawisz,
            /// <summary>
            /// oczekiwanie na dane generowane przez operatora
            /// </summary>
            OczekiwanieNaUzytkownika
        }

        /// <summary>
        /// czy podłączony jest zasilacz
        /// </summary>
        public bool CzyPodlaczonaLadowarka { get; set; }

        /// <summary>
        /// czy kolejka jest pusta
        /// </summary>
        public bool CzyKolejkaPusta { get; set; }

        /// <summary>
        /// czy papier się kończy
        /// </summary>
        public bool CzyPapierSieKonczy { get; set; }
    }
}
