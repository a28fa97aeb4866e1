/*
 * Loads the settings XML, then copies individual settings into static fields of Config, Miejsce,
 * Pracownik and the database instance. Settings are addressed by pipe-separated keys. Most reads
 * pass the field's current value as the default, so a missing setting leaves that field unchanged.
 */
using AlraRel.Tools.Common;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common
{
    public static class AppCore
    {
        public static void InitConfig()
        {
            UstawieniaXml.LoadXml();

            // Runs before DateFormat is overwritten on the next line. Its fallback is therefore
            // the DateFormat value in effect before loading, not the configured one.
            Config.DateFormatDokument = UstawieniaParametry.GetDateTimeFormatValue("dokumenty|data_format", Config.DateFormat);
            Config.DateFormat = UstawieniaParametry.GetDateTimeFormatValue("formaty|data_format", Config.DateFormat);
            Config.DateFormatHint = UstawieniaParametry.GetDateTimeFormatValue("formaty|data_format_hint", Config.DateFormatHint);
            Config.DateSufix = UstawieniaParametry.GetDateTimeFormatValue("dokumenty|data_sufix", Config.DateSufix);

            Config.TRYB_TESTOWY = UstawieniaParametry.GetBoolValue("tryb_testowy", Config.TRYB_TESTOWY);
            // Not read from the settings: the current Config.SUPERDEBUG_MODE is only copied into
            // the database instance.
            iKSORIS.Common.Database.iDB.instance.SUPERDEBUG_MODE = Config.SUPERDEBUG_MODE;

            Config.FakturaKorektaDomyslnyKomentarz = UstawieniaParametry.GetStringValue("dokumenty|zwrot|domyslny_komentarz", Config.FakturaKorektaDomyslnyKomentarz);

            Config.Statystyka_1_Label = UstawieniaParametry.GetStringValue("dokumenty|sprzedaz|statystyka1", Config.Statystyka_1_Label);
            Config.Statystyka_2_Label = UstawieniaParametry.GetStringValue("dokumenty|sprzedaz|statystyka2", Config.Statystyka_2_Label);
            Config.Statystyka_KodyPocztowe = UstawieniaParametry.GetBoolValue("dokumenty|sprzedaz|statystyka_kodpocztowy", Config.Statystyka_KodyPocztowe);

            Config.Kasowy_Zestawienie_KP = UstawieniaParametry.GetBoolValue("raporty|kasowy|zestawienie_kp", Config.Kasowy_Zestawienie_KP);
            Config.Kasowy_Zestawienie_KP_grupowanie_biletow = UstawieniaParametry.GetIntValue("raporty|kasowy|zestawienie_kp|grupowanie_biletow", Config.Kasowy_Zestawienie_KP_grupowanie_biletow);
            Config.Kasowy_Zestawienie_KP_grupowanie_towarow = UstawieniaParametry.GetIntValue("raporty|kasowy|zestawienie_kp|grupowanie_towarow", Config.Kasowy_Zestawienie_KP_grupowanie_towarow);
            Config.Kasowy_Zestawienie_KP_sumowanie = UstawieniaParametry.GetIntValue("raporty|kasowy|zestawienie_kp|sumowanie", Config.Kasowy_Zestawienie_KP_sumowanie);

            // These three labels and the flag below fall back to fixed values (empty text and
            // false) instead of the field's current value.
            Miejsce.KATEGORIA1_LABEL = UstawieniaParametry.GetStringValue("miejsce|kategorie|1", "");
            Miejsce.KATEGORIA2_LABEL = UstawieniaParametry.GetStringValue("miejsce|kategorie|2", "");
            Miejsce.KATEGORIA3_LABEL = UstawieniaParametry.GetStringValue("miejsce|kategorie|3", "");

            Pracownik.NazwiskoImieKolejnosc = UstawieniaParametry.GetBoolValue("pracownik|nazwiskoimie", false);

            // When the key is absent, the URL list becomes a new empty list rather than keeping
            // its previous value.
            Config.Aktualizacje_URLs = UstawieniaParametry.GetStringListValue("adresy_serwera", new List<string>());
        }
    }
}
