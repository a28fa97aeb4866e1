using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Filters;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy
{
    /// <summary>
    /// Klasa raportu grupowanego polami grupowania (filtr pola_grupowania).
    /// </summary>
    public interface IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Kategorie pól grupowania dostępne w raporcie
        /// </summary>
        List<string> getKategorieGrupowania();
        bool GrupowanieRequired { get; }
    }

    /// <summary>
    /// Klasa raportu, która sama tworzy swój wydruk.
    /// </summary>
    public interface IKlasaRaportuOwnGenerate
    {
        XtraReport GenerateReport(FilterData filtr);
    }

    /// <summary>
    /// Sposób wyliczania netto/VAT (wartości filtra sposob_wyliczania_nettovat).
    /// </summary>
    public enum FILTER_SPOSOB_WYLICZANIA_NETTOVAT
    {
        SUMUJ_Z_POZYCJI = 1,
        WYLICZAJ = 2
    }

    /// <summary>
    /// Wartości filtra form płatności (t_dokumentyformyplatnosci) o znaczeniu dla raportów.
    /// </summary>
    public enum FILTER_VALUE_FORMAPLATNOSCI
    {
        RABAT = 9
    }

    /// <summary>
    /// Nazwy standardowych filtrów (klucze FilterManager.StandardFiltersInformation).
    /// </summary>
    public enum OpcjeFiltrow
    {
        okres,
        wydruk_wlasny,
        dokument_kasjerzy,
        dokument_typy,
        dokument_formyplatnosci,
        dokument_stanowisko,
        dokument_okres_wystawienia,
        typ_zwrotu
    }
}
