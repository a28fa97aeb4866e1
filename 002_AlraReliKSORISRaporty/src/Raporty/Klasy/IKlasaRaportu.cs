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
