/*
 * Holds process-wide settings as static members: fixed codes for modules, document types and item
 * types, the names of folders under the shared application-data directory, and typed properties
 * that read and write named entries in two ConfigFileManager instances, grouped by a section name.
 * InitConfig must run before any setting property is used, because appSettings and visualSettings
 * stay null until it creates them, and visualSettings is created only when a second file name is
 * passed. Every file path is derived from ApplicationDataPath, which creates its folder on first
 * use. LoadDBParams copies the database section of an XmlConfig into appSettings, decrypting the
 * stored password and handing it to the DB_Password setter, which encrypts it again. The static
 * constructor fills DATAWYDANIA before any other member is touched.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;
using System.Security;
using AlraRel.Tools.Security;
using System.Reflection;
using System.Windows.Forms;
using AlraRel.Tools.Configuration;

namespace AlraRel.iKSORIS
{
    /// <summary>
    /// Klasa sterująca pracą bazy danych, udostępniająca parametry połączenia pozostałym klasom
    /// </summary>
    public class Config
    {
        //STAŁE KONIGURACYJNE
        public const int WYMAGANA_WERSJA_BAZY = 76;
        /// <summary>
        /// Assigned once in the static constructor from the assembly's linker time with the time of
        /// day dropped, so it holds midnight of that day.
        /// </summary>
        public static DateTime DATAWYDANIA;

        // Kategorie plików w folderze plików
        public const string PLIK_KATEGORIA_BILETY = "BILETY";
        /// <summary>
        /// Used as the subfolder under PlikiPath that DRUGIEKRAN_SCIEZKA_DOMYSLNA points to.
        /// </summary>
        public const string PLIK_KATEGORIA_EKRAN = "EK_KASA";

        /// <summary>
        /// Identyfikatory modułów systemu (Config.ID_MODULU, t_tlumaczenia.tlu_moduly); 10 to program
        /// raportów, dla którego dane firmy i wylogowanie nie wymagają stanowiska.
        /// </summary>
        public enum Moduly
        {
            RAPORTY = 10
        }

        // Identyfikatory typów dokumentów (te same co w DokumentyTypEnum)
        public const int TYP_DOKUMENTU_PARAGON = 1;
        /// <summary>
        /// Plain integer codes kept in step with DokumentyTypEnum; the numbering has gaps, so a
        /// value can't be assumed from its position in this list.
        /// </summary>
        public const int TYP_DOKUMENTU_SPRZEDAZ = 2;
        public const int TYP_DOKUMENTU_KOREKTA = 3;
        public const int TYP_DOKUMENTU_ZAMOWIENIE = 4;
        /// <summary>
        /// Deposit and withdrawal are separate codes, 7 and 8, and the multi-station pair below
        /// follows the same split with 9 and 10.
        /// </summary>
        public const int TYP_DOKUMENTU_WPLATAWYPLATA_WPLATA = 7;
        public const int TYP_DOKUMENTU_WPLATAWYPLATA_WYPLATA = 8;
        public const int TYP_DOKUMENTU_WIELOSTANOWISKODOK_P = 9;
        public const int TYP_DOKUMENTU_WIELOSTANOWISKODOK_W = 10;
        public const int TYP_DOKUMENTU_ZB = 14;
        public const int TYP_DOKUMENTU_REJESTRZURNALOWY = 18;
        public const int TYP_DOKUMENTU_KOREKTAREJESTRZURNALOWY = 19;
        public const int TYP_DOKUMENTU_KOREKTAPARAGONU = 20;
        public const int TYP_DOKUMENTU_KWZ = 21;
        public const int TYP_DOKUMENTU_DEKLARACJA_DAROWIZY = 22;
        public const int TYP_DOKUMENTU_OBROT_SRODKOW_PIENIEZNYCH = 23;
        public const int TYP_DOKUMENTU_RACHUNEK = 24;
        public const int TYP_DOKUMENTU_SPRZEDAZ_IMPREZY = 27;
        public const int TYP_DOKUMENTU_NOTA_KSIEGOWA = 28;
        public const int TYP_DOKUMENTU_KOREKTA_NOTY = 29;

        // Typy pozycji dokumentu (te same co w TypPozycjiDokumentu)
        public const int WMS_TOWAR_TYP_BILET = 1;
        /// <summary>
        /// Item-type codes for positions on a document; an ordinary ticket is 1 and a season ticket
        /// is 9.
        /// </summary>
        public const int WMS_TOWAR_TYP_BILET_ABONAMENTOWY = 9;

        //ZMIENNE KONFIGURACYJNE
        public static int ID_MODULU = 0;
        public static string NAZWA_MODULU = "";
        /// <summary>
        /// Inserted by ApplicationDataPath as the folder directly under the common application-data
        /// directory, so it must be set before any path property or InitConfig is used, or files
        /// land in a different folder.
        /// </summary>
        public static string DATA_FOLDER_NAME = "";
        /// <summary>
        /// A plain flag with a default of false; nothing in this class reads it.
        /// </summary>
        public static bool TRYB_TESTOWY = false;

        // -------------------------------- INFORMACJE O FOLDERACH PLIKU USTAWIEN --------------------------------------
        protected static ConfigFileManager appSettings;
        /// <summary>
        /// Backs only the three view-maximization properties and is created only when InitConfig
        /// receives a visual settings file name; without that, those properties throw a
        /// NullReferenceException.
        /// </summary>
        protected static ConfigFileManager visualSettings;
        /// <summary>
        /// Section names passed as the first argument to GetValue and SetValue; the database and
        /// main section names also serve as keys into XmlConfig.Settings in LoadDBParams.
        /// </summary>
        public static string FOLDER_DATABASE_NAME = "Database";
        public static string FOLDER_DEBUG_NAME = "Debug";
        public static string FOLDER_PRINTERS_NAME = "Printers";
        public static string FOLDER_TERMINAL_NAME = "Terminal";
        public static string FOLDER_RFID_NAME = "RFID";
        public static string FOLDER_TIMESETTING_NAME = "TimeSettings";
        public static string FOLDER_GLOWNE_NAME = "Glowne";
        public static string FOLDER_DOKUMENTY_NAME = "Dokumenty";
        public static string FOLDER_SKANER_NAME = "Skaner";
        public static string FOLDER_DRUGIEKRAN_NAME = "DrugiEkran";

        /// <summary>
        /// Section names used only in visualSettings, one per view whose maximized state is
        /// remembered.
        /// </summary>
        public static string FOLDER_CYKLROZLICZENIEVIEW = "RozliczenieCyklu";
        public static string FOLDER_SPVZASILENIEVIEW = "ZasileniaSPV";
        public static string FOLDER_KARTAKLIENTADOLADOWANIEVIEW = "ZasileniaKarty";

        /// <summary>
        /// Set by InitConfig before the manager is created, because AppSettingsFileFullName is
        /// computed from it.
        /// </summary>
        public static string AppSettingsFileName { get; set; }
        /// <summary>
        /// Recomputed on every read, so it follows any later change to DATA_FOLDER_NAME or
        /// APP_DATA_SUBFOLDER and makes sure the data folder exists.
        /// </summary>
        public static string AppSettingsFileFullName { get { return ApplicationDataPath + "\\" + AppSettingsFileName; } }

        /// <summary>
        /// Stays null unless InitConfig receives a visual settings file name.
        /// </summary>
        public static string VisualSettingsFileName { get; set; }
        public static string VisualSettingsFileFullName { get { return ApplicationDataPath + "\\" + VisualSettingsFileName; } }

        /// <summary>
        /// Optional extra level under DATA_FOLDER_NAME; an empty value leaves it out of the path.
        /// </summary>
        public static string APP_DATA_SUBFOLDER = "";
        public static string ApplicationDataPath
        {
            get
            {
                try
                {
                    // Builds the path from the shared application-data folder; for example, with
                    // DATA_FOLDER_NAME "Kasa" and APP_DATA_SUBFOLDER "S1" it yields
                    // CommonApplicationData\Kasa\S1\.
                    string fullname = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + DATA_FOLDER_NAME + "\\";
                    // Skipped when the subfolder is empty, so the path ends at DATA_FOLDER_NAME.
                    if (APP_DATA_SUBFOLDER != "")
                    {
                        fullname += APP_DATA_SUBFOLDER + "\\";
                    }

                    // The folder is created only when missing; DirectoryInfo.Create also creates
                    // any missing parent folders, so reading this property can write to disk.
                    DirectoryInfo di = new DirectoryInfo(fullname);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    // Returns the absolute path the DirectoryInfo resolved, which every other path
                    // property builds on.
                    return di.FullName;
                }
                catch (IOException ex)
                {
                    // The three expected failure types from folder access are each rewrapped as
                    // iKsorisException with the same text in both message arguments and the
                    // original exception kept as the inner exception.
                    throw new iKsorisException("Błąd podczas otwierania folderu danych - błąd I/O", "Błąd podczas otwierania folderu danych - błąd I/O", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new iKsorisException("Błąd podczas tworzenia kopii pliku logów - brak dostępu do pliku", "Błąd podczas tworzenia kopii pliku logów - brak dostępu do pliku", ex);
                }
                catch (SecurityException ex)
                {
                    throw new iKsorisException("Błąd podczas tworzenia kopii pliku logów - brak uprawnień", "Błąd podczas tworzenia kopii pliku logów - brak uprawnień", ex);
                }
            }
        }
        public static string ImagePath
        {
            get
            {
                try
                {
                    // Appends an Images subfolder to the data path but doesn't create it; only the
                    // data folder itself is created by ApplicationDataPath.
                    return ApplicationDataPath + "\\Images\\";
                }
                catch (IOException ex)
                {
                    // Mirrors the wrapping in ApplicationDataPath for the same three exception
                    // types.
                    throw new iKsorisException("Błąd podczas otwierania folderu danych - błąd I/O", "Błąd podczas otwierania folderu danych - błąd I/O", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new iKsorisException("Błąd podczas tworzenia kopii pliku logów - brak dostępu do pliku", "Błąd podczas tworzenia kopii pliku logów - brak dostępu do pliku", ex);
                }
                catch (SecurityException ex)
                {
                    throw new iKsorisException("Błąd podczas tworzenia kopii pliku logów - brak uprawnień", "Błąd podczas tworzenia kopii pliku logów - brak uprawnień", ex);
                }
            }
        }
        public static string PlikiPath
        {
            get
            {
                try
                {
                    // Uses Path.Combine, so unlike ImagePath the result has no trailing separator;
                    // the Pliki folder isn't created here.
                    return System.IO.Path.Combine(ApplicationDataPath, "Pliki");
                }
                catch (IOException ex)
                {
                    // Same exception wrapping as the other path properties.
                    throw new iKsorisException("Błąd podczas otwierania folderu danych - błąd I/O", "Błąd podczas otwierania folderu danych - błąd I/O", ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new iKsorisException("Błąd podczas tworzenia folderu pliki - brak dostępu do pliku", "Błąd podczas tworzenia folderu pliki - brak dostępu do pliku", ex);
                }
                catch (SecurityException ex)
                {
                    throw new iKsorisException("Błąd podczas tworzenia folderu pliki - brak uprawnień", "Błąd podczas tworzenia folderu pliki - brak uprawnień", ex);
                }
            }
        }
        /// <summary>
        /// Suffix joined directly to the login or to "Default" with no separator.
        /// </summary>
        public static string UserSettingsFilePostfix { get { return "UserSettings.xml"; } }
        public static string UserSettingsFileFullName
        {
            get
            {
                // The per-user file is picked by the logged-in login; for login "kasjer1" the
                // result is data path\kasjer1UserSettings.xml, and with nobody logged in it is
                // data path\DefaultUserSettings.xml.
                if (Pracownik.Zalogowany.IsZalogowany)
                {
                    return ApplicationDataPath + "\\" + Pracownik.Zalogowany.Login + UserSettingsFilePostfix;
                }
                else
                {
                    return ApplicationDataPath + "\\Default" + UserSettingsFilePostfix;
                }
            }
        }
        /// <summary>
        /// Fixed name of the current log inside the data folder.
        /// </summary>
        public static string LogFileName { get { return "log.txt"; } }
        public static string LogFileFullName { get { return ApplicationDataPath + "\\" + LogFileName; } }
        /// <summary>
        /// The name carries the current date and time down to the minute, as log followed by
        /// yyyy-MM-dd_HH_mm and .txt, so two backups made within the same minute get the same name.
        /// </summary>
        public static string LogFileBackupName { get { return ApplicationDataPath + "\\log" + DateTime.Now.ToString("yyyy-MM-dd_HH_mm") + ".txt"; } }
        /// <summary>
        /// Returns exactly LogFileBackupName, which already includes the data folder.
        /// </summary>
        public static string LogFileBackupFullName { get { return LogFileBackupName; } }
        /// <summary>
        /// Fixed size threshold for the log; nothing in this class compares against it.
        /// </summary>
        public const long LOG_FILE_SIZE_LIMIT = 2000000;

        /// <summary>
        /// Starts empty; this class only holds the list.
        /// </summary>
        public static List<string> Aktualizacje_URLs = new List<string>();

        /// <summary>
        /// Address starts empty and availability starts as true; both are plain fields, not stored
        /// in any settings file.
        /// </summary>
        public static string WebserviceAddress = String.Empty;
        public static bool WebserviceAvailable = true;

        //---------------------------------- ODCZYT KONFIGURACJI OGÓLNEJ APLIKACJI --------------------------------------
        //USTAWIENIA PARAMETRÓW DRUKARKI VOUCHERÓW
        public static string P_Biletow_1
        {
            get
            {
                // Ticket printer slot 1 is stored under unsuffixed keys (Drukarka_biletow, and
                // _symbol, _sterownik), while slots 2 to 5 add _2 to _5, so the key names are not
                // a simple pattern across all slots.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow", value); }
        }
        public static string P_BiletowSymbol_1
        {
            get
            {
                // Symbol for slot 1, read with the two-argument overload and no explicit default.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol", value); }
        }
        public static int P_BiletowSterownik_1
        {
            get
            {
                // Driver number for slot 1; a missing entry reads as 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik", value); }
        }

        public static string P_Biletow_2
        {
            get
            {

                // Slots 2 to 5 repeat the same three settings (name, symbol, driver) under keys
                // ending in the slot number.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_2");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_2", value); }
        }
        public static string P_BiletowSymbol_2
        {
            get
            {

                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_2");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_2", value); }
        }
        public static int P_BiletowSterownik_2
        {
            get
            {
                // Missing driver entries for every slot fall back to 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_2", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_2", value); }
        }

        public static string P_Biletow_3
        {
            get
            {

                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_3");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_3", value); }
        }
        public static string P_BiletowSymbol_3
        {
            get
            {

                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_3");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_3", value); }
        }
        public static int P_BiletowSterownik_3
        {
            get
            {
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_3", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_3", value); }
        }

        public static string P_Biletow_4
        {
            get
            {
                // Slot 4 follows the same key pattern with suffix _4.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_4");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_4", value); }
        }
        public static string P_BiletowSymbol_4
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_4");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_4", value); }
        }
        public static int P_BiletowSterownik_4
        {
            get
            {
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_4", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_4", value); }
        }


        public static string P_Biletow_5
        {
            get
            {
                // Slot 5 is the last ticket printer slot kept here.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_5");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_5", value); }
        }
        public static string P_BiletowSymbol_5
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_5");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_symbol_5", value); }
        }
        public static int P_BiletowSterownik_5
        {
            get
            {
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_5", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_biletow_sterownik_5", value); }
        }

        //USTAWIENIA PARAMETRÓW DRUKARKI FISKALNEJ
        public static string P_Fiskalna
        {
            get
            {

                // Fiscal printer settings live in the same Printers section as the ticket
                // printers, under keys starting Drukarka_fiskalna.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna", value); }
        }
        public static string P_FiskalnaSymbol
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_symbol");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_symbol", value); }
        }
        public static int P_FiskalnaTyp
        {
            get
            {

                // Type defaults to 0 when the entry is missing.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_typ", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_typ", value); }
        }
        public static string P_FiskalnaModel
        {
            get
            {
                // Model is kept as free text, not as a number like the type.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_model");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_model", value); }
        }
        public static int P_FiskalnaKodowanie
        {
            get
            {

                // Encoding defaults to -1 rather than 0, so a missing entry can be told apart from
                // a stored 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_kodowanie", -1);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_kodowanie", value); }
        }
        public static bool P_FiskalnaZamykajPortCOM
        {
            get
            {

                // Defaults to false when the entry is missing.
                return appSettings.GetValueBool(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_zamykaj_port_COM", false);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_zamykaj_port_COM", value); }
        }
        public static bool P_FiskalnaLogowaniePolecen
        {
            get
            {

                // Unlike most settings with four arguments, the last argument here is false, so
                // this one is read with the cached flag off.
                return appSettings.GetValueBool(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_logowanie_polecen", false, false);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_fiskalna_logowanie_polecen", value); }
        }

        //USTAWIENIA PARAMETRÓW DRUKARKI DOKUMENTÓW WORD
        public static int P_Dokumentow_Sterownik_1
        {
            get
            {
                // Document printers use three numbered slots with keys ending _1 to _3 even for
                // the first slot; each slot has a driver number (default 0) and a printer name as
                // Windows knows it.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_sterownik_1", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_sterownik_1", value); }
        }
        public static string P_Dokumentow_NazwaWindows_1
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_nazwawindows_1");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_nazwawindows_1", value); }
        }
        public static int P_Dokumentow_Sterownik_2
        {
            get
            {
                // Slot 2 driver number, default 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_sterownik_2", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_sterownik_2", value); }
        }
        public static string P_Dokumentow_NazwaWindows_2
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_nazwawindows_2");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_nazwawindows_2", value); }
        }
        public static int P_Dokumentow_Sterownik_3
        {
            get
            {
                // Slot 3 driver number, default 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_sterownik_3", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_sterownik_3", value); }
        }
        public static string P_Dokumentow_NazwaWindows_3
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_nazwawindows_3");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_dokumentow_nazwawindows_3", value); }
        }

        //USTAWIENIA PARAMETRÓW DRUKARKI ZLECEŃ WORD
        public static int P_Zlecen_Sterownik_1
        {
            get
            {
                // Order printers repeat the document-printer layout, with three slots of driver
                // number and Windows printer name in the Printers section.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_sterownik_1", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_sterownik_1", value); }
        }
        public static string P_Zlecen_NazwaWindows_1
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_nazwawindows_1");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_nazwawindows_1", value); }
        }
        public static int P_Zlecen_Sterownik_2
        {
            get
            {
                // Slot 2 driver number, default 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_sterownik_2", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_sterownik_2", value); }
        }
        public static string P_Zlecen_NazwaWindows_2
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_nazwawindows_2");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_nazwawindows_2", value); }
        }
        public static int P_Zlecen_Sterownik_3
        {
            get
            {
                // Slot 3 driver number, default 0.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_sterownik_3", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_sterownik_3", value); }
        }
        public static string P_Zlecen_NazwaWindows_3
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_nazwawindows_3");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Drukarka_zlecen_nazwawindows_3", value); }
        }

        //USTAWIENIA PARAMETRÓW KARTOWEGO RFID
        public static int R_RFID_Typ1
        {
            get
            {

                // Up to three RFID readers, each with a type, a model (both default 0) and a port
                // name, in the RFID section under keys ending 1 to 3.
                return appSettings.GetValueInt(FOLDER_RFID_NAME, "RFID_Typ1", 0);
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_Typ1", value); }
        }
        public static int R_RFID_Model1
        {
            get
            {
                return appSettings.GetValueInt(FOLDER_RFID_NAME, "RFID_Model1", 0);
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_Model1", value); }
        }
        public static string R_RFID_PortName1
        {
            get
            {

                // Port name is stored as text with no default passed.
                return appSettings.GetValue(FOLDER_RFID_NAME, "RFID_PortName1");
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_PortName1", value); }
        }

        public static int R_RFID_Typ2
        {
            get
            {

                // Second reader, same three settings with suffix 2.
                return appSettings.GetValueInt(FOLDER_RFID_NAME, "RFID_Typ2", 0);
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_Typ2", value); }
        }
        public static int R_RFID_Model2
        {
            get
            {
                return appSettings.GetValueInt(FOLDER_RFID_NAME, "RFID_Model2", 0);
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_Model2", value); }
        }
        public static string R_RFID_PortName2
        {
            get
            {

                return appSettings.GetValue(FOLDER_RFID_NAME, "RFID_PortName2");
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_PortName2", value); }
        }

        public static int R_RFID_Typ3
        {
            get
            {

                // Third reader, same three settings with suffix 3.
                return appSettings.GetValueInt(FOLDER_RFID_NAME, "RFID_Typ3", 0);
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_Typ3", value); }
        }
        public static int R_RFID_Model3
        {
            get
            {
                return appSettings.GetValueInt(FOLDER_RFID_NAME, "RFID_Model3", 0);
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_Model3", value); }
        }
        public static string R_RFID_PortName3
        {
            get
            {

                return appSettings.GetValue(FOLDER_RFID_NAME, "RFID_PortName3");
            }
            set { appSettings.SetValue(FOLDER_RFID_NAME, "RFID_PortName3", value); }
        }

        //*************************** PARAMETRY STAREGO TERMINALA #
        public static int P_Terminal_Typ_Old
        {
            get
            {
                // The older terminal settings live in the Printers section under keys prefixed
                // Terminal_, while the newer set below lives in the Terminal section under bare
                // names; the two sets are stored independently and nothing here copies one into
                // the other.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Terminal_Typ", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Typ", value); }
        }
        public static bool P_Terminal_Drukuj_Old
        {
            get
            {
                // Printing after a terminal transaction defaults to off.
                return appSettings.GetValueBool(FOLDER_PRINTERS_NAME, "Terminal_Drukuj", false);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Drukuj", value); }
        }
        public static string P_Terminal_IP_Old
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Terminal_IP");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_IP", value); }
        }
        public static int P_Terminal_Port_Old
        {
            get
            {
                // Port is numeric with default 0, while the IP is kept as text.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Terminal_Port", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Port", value); }
        }
        public static string P_Terminal_TID_Old
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Terminal_TID");
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_TID", value); }
        }
        public static int P_Terminal_Timeout_Old
        {
            get
            {
                // Timeout defaults to 0; the unit is not defined in this class.
                return appSettings.GetValueInt(FOLDER_PRINTERS_NAME, "Terminal_Timeout", 0);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Timeout", value); }
        }
        public static bool P_Terminal_Debug_Old
        {
            get
            {
                return appSettings.GetValueBool(FOLDER_PRINTERS_NAME, "Terminal_Debug", false);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Debug", value); }
        }
        public static bool P_Terminal_LogujKomunikaty_Old
        {
            get
            {
                // Message logging defaults to on, unlike the debug flag above.
                return appSettings.GetValueBool(FOLDER_PRINTERS_NAME, "Terminal_LogujKomunikaty", true);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_LogujKomunikaty", value); }
        }
        public static string P_Terminal_Wersja_Old
        {
            get
            {
                // The true third argument selects the GetValue overload with the cached flag set.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Terminal_Wersja", true);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Wersja", value); }
        }
        public static bool P_Terminal_Rejestruj_Platnosci_Old
        {
            get
            {
                // Defaults to true, with the cached flag also set.
                return appSettings.GetValueBool(FOLDER_PRINTERS_NAME, "Terminal_Rejestruj_Platnosci", true, true);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Rejestruj_Platnosci", value); }
        }
        public static string P_Terminal_Klucz_Old
        {
            get
            {
                // Read as a cached string with no default passed.
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Terminal_Klucz", true);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_Klucz", value); }
        }
        public static string P_Terminal_IdUrzadzenia_Old
        {
            get
            {
                return appSettings.GetValue(FOLDER_PRINTERS_NAME, "Terminal_IdUrzadzenia", true);
            }
            set { appSettings.SetValue(FOLDER_PRINTERS_NAME, "Terminal_IdUrzadzenia", value); }
        }

        //*************************** PARAMETRY NOWEGO TERMINALA *******************************
        public static int Terminal_Operator
        {
            get
            {
                // The newer terminal block starts with the operator number, default 0.
                return appSettings.GetValueInt(FOLDER_TERMINAL_NAME, "Operator", 0);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Operator", value); }
        }
        public static bool Terminal_ZDrukarka
        {
            get
            {
                // Defaults to true, meaning a terminal with a printer is assumed when the entry is
                // missing.
                return appSettings.GetValueBool(FOLDER_TERMINAL_NAME, "ZDrukarka", true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "ZDrukarka", value); }
        }
        public static bool Terminal_Drukuj
        {
            get
            {
                // Defaults to false.
                return appSettings.GetValueBool(FOLDER_TERMINAL_NAME, "Drukuj", false);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Drukuj", value); }
        }
        public static string Terminal_IP
        {
            get
            {
                return appSettings.GetValue(FOLDER_TERMINAL_NAME, "IP");
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "IP", value); }
        }
        public static int Terminal_Port
        {
            get
            {
                // Numeric port with default 0; the address is kept as text.
                return appSettings.GetValueInt(FOLDER_TERMINAL_NAME, "Port", 0);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Port", value); }
        }
        public static string Terminal_TID
        {
            get
            {
                return appSettings.GetValue(FOLDER_TERMINAL_NAME, "TID");
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "TID", value); }
        }
        public static int Terminal_Timeout
        {
            get
            {
                // Default 0 when the entry is missing.
                return appSettings.GetValueInt(FOLDER_TERMINAL_NAME, "Timeout", 0);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Timeout", value); }
        }
        public static bool Terminal_Debug
        {
            get
            {
                return appSettings.GetValueBool(FOLDER_TERMINAL_NAME, "Debug", false);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Debug", value); }
        }
        public static bool Terminal_LogujKomunikaty
        {
            get
            {
                // Defaults to true, matching the older setting.
                return appSettings.GetValueBool(FOLDER_TERMINAL_NAME, "LogujKomunikaty", true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "LogujKomunikaty", value); }
        }
        public static string Terminal_Wersja
        {
            get
            {
                // Cached read with no default passed.
                return appSettings.GetValue(FOLDER_TERMINAL_NAME, "Wersja", true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Wersja", value); }
        }
        public static bool Terminal_Rejestruj_Platnosci
        {
            get
            {
                // The key here is RejestrujPlatnosci, not Terminal_Rejestruj_Platnosci as in the
                // older block, so a value saved under one name is not seen through the other
                // property.
                return appSettings.GetValueBool(FOLDER_TERMINAL_NAME, "RejestrujPlatnosci", true, true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "RejestrujPlatnosci", value); }
        }
        public static string Terminal_Klucz
        {
            get
            {
                return appSettings.GetValue(FOLDER_TERMINAL_NAME, "Klucz", true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "Klucz", value); }
        }
        public static string Terminal_IdUrzadzenia
        {
            get
            {
                // Cached string read, like the key and version above.
                return appSettings.GetValue(FOLDER_TERMINAL_NAME, "IdUrzadzenia", true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "IdUrzadzenia", value); }
        }
        public static bool Terminal_DrukujBezPytania
        {
            get
            {
                // Defaults to false with the cached flag set.
                return appSettings.GetValueBool(FOLDER_TERMINAL_NAME, "DrukujBezPytania", false, true);
            }
            set { appSettings.SetValue(FOLDER_TERMINAL_NAME, "DrukujBezPytania", value); }
        }

        //USTAWIENIA USTAWIEŃ CZASU
        public static int TS_GodzinaOtwarcia
        {
            get
            {
                // Time settings all pass the cached flag; the defaults are opening hour 8, closing
                // hour 16, interval 60, minutes after start 0 and 3 dates per line.
                return appSettings.GetValueInt(FOLDER_TIMESETTING_NAME, "Godzina_otwarcia", 8, true);
            }
            set { appSettings.SetValue(FOLDER_TIMESETTING_NAME, "Godzina_otwarcia", value); }
        }
        public static int TS_GodzinaZamkniecia
        {
            get
            {
                // Closing hour default 16.
                return appSettings.GetValueInt(FOLDER_TIMESETTING_NAME, "Godzina_zamkniecia", 16, true);
            }
            set { appSettings.SetValue(FOLDER_TIMESETTING_NAME, "Godzina_zamkniecia", value); }
        }
        public static int TS_PrzedzialCzasowy
        {
            get
            {
                // Interval default 60.
                return appSettings.GetValueInt(FOLDER_TIMESETTING_NAME, "Przedzial_czasowy", 60, true);
            }
            set { appSettings.SetValue(FOLDER_TIMESETTING_NAME, "Przedzial_czasowy", value); }
        }
        public static int TS_MinutyPoRozpoczeciu
        {
            get
            {
                // Offset after the start, default 0.
                return appSettings.GetValueInt(FOLDER_TIMESETTING_NAME, "Minuty_po_rozpoczeciu", 0, true);
            }
            set { appSettings.SetValue(FOLDER_TIMESETTING_NAME, "Minuty_po_rozpoczeciu", value); }
        }
        public static int TS_TerminowWLini
        {
            get
            {
                // Count of dates per line, default 3.
                return appSettings.GetValueInt(FOLDER_TIMESETTING_NAME, "Ilosc_terminow_w_linii", 3, true);
            }
            set { appSettings.SetValue(FOLDER_TIMESETTING_NAME, "Ilosc_terminow_w_linii", value); }
        }

        //USTAWIENIA GŁÓWNE
        public static bool NieSprawdzajStanowMagazynowych
        {
            get
            {
                // Main-section flags default to false and are read with the cached flag set.
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "Nie_sprawdzaj_stanow_magazynowych", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "Nie_sprawdzaj_stanow_magazynowych", value); }
        }
        public static bool G_PlatnoscKarta
        {
            get
            {
                // Card payment option, off when missing.
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "Platnosc_karta", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "Platnosc_karta", value); }
        }
        public static bool G_EkranDotykowy
        {
            get
            {
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "Ekran_dotykowy", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "Ekran_dotykowy", value); }
        }
        public static string G_KodStanowiska
        {
            get
            {

                // Read with the cached flag off; LoadDBParams also writes this key when the
                // station code is present in the XmlConfig.
                return appSettings.GetValue(FOLDER_GLOWNE_NAME, "KodStanowiska", false);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "KodStanowiska", value); }
        }
        public static bool G_SkanerDowodow
        {
            get
            {
                // ID scanner flag, off when missing.
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "SkanerDowodow", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "SkanerDowodow", value); }
        }
        public static bool G_Kamerka
        {
            get
            {
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "Kamerka", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "Kamerka", value); }
        }
        public static bool G_OstrzegajPrzedSprzedazaNaInnyDzien
        {
            get
            {
                // Warning before selling for another day, off when missing.
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "OstrzegajPrzedSprzedazaNaInnyDzien", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "OstrzegajPrzedSprzedazaNaInnyDzien", value); }
        }
        public static bool G_StareOknoVoucherow
        {
            get
            {
                return appSettings.GetValueBool(FOLDER_GLOWNE_NAME, "StareOknoVoucherow", false, true);
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "StareOknoVoucherow", value); }
        }
        public static string G_WagaPortCOM
        {
            get
            {

                // Scale COM port as text, read with the plain two-argument overload.
                return appSettings.GetValue(FOLDER_GLOWNE_NAME, "Waga_port_COM");
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "Waga_port_COM", value); }
        }

        //USTAWIENIA SKANERA
        public static bool SKANER_FULL_CONTROL
        {
            get
            {

                // Read-only: there is no setter, so the value can only be changed in the file or
                // through SetValue; a missing entry reads as true.
                return appSettings.GetValueBool(FOLDER_SKANER_NAME, "FULLCONTROL", true, true);
            }
        }
        public static bool SKANER_LIMIT_LIGHTS
        {
            get
            {

                // Also read-only and true by default.
                return appSettings.GetValueBool(FOLDER_SKANER_NAME, "LIMITLIGHTS", true, true);
            }
        }

        //USTAWIENIA MODULU EKRANY
        public static bool DRUGIEKRAN_WLACZONY
        {
            get
            {
                // The setter is private, so outside code changes this flag only through
                // TRYB_DRUGIEGO_EKRANU, which keeps it consistent with MODUL_EKRANY.
                return appSettings.GetValueBool(FOLDER_DRUGIEKRAN_NAME, "Wlaczony", false, true);
            }
            private set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "Wlaczony", value); }
        }
        public static bool MODUL_EKRANY
        {
            get
            {
                // Also privately settable, for the same reason.
                return appSettings.GetValueBool(FOLDER_DRUGIEKRAN_NAME, "Ekrany", false, true);
            }
            private set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "Ekrany", value); }
        }

        public static TrybDrugiegoEkranu TRYB_DRUGIEGO_EKRANU
        {
            get
            {
                // Two stored flags map to three modes: when Wlaczony is false the mode is
                // WYLACZONY whatever Ekrany holds; when it is true, Ekrany true gives EKRANY and
                // false gives KASA.
                if (DRUGIEKRAN_WLACZONY)
                {
                    if (MODUL_EKRANY)
                    {
                        return TrybDrugiegoEkranu.EKRANY;
                    }
                    else
                    {
                        return TrybDrugiegoEkranu.KASA;
                    }
                }
                else
                {
                    return TrybDrugiegoEkranu.WYLACZONY;
                }
            }
            set
            {
                switch (value)
                {
                    case TrybDrugiegoEkranu.WYLACZONY:
                        // Turning the screen off writes only Wlaczony and leaves Ekrany as stored;
                        // the enabling cases below always write both flags, so the old Ekrany
                        // value never decides the mode after a later switch.
                        DRUGIEKRAN_WLACZONY = false;
                        break;
                    case TrybDrugiegoEkranu.EKRANY:
                        DRUGIEKRAN_WLACZONY = true;
                        MODUL_EKRANY = true;
                        break;
                    case TrybDrugiegoEkranu.KASA:
                        DRUGIEKRAN_WLACZONY = true;
                        MODUL_EKRANY = false;
                        break;
                    // Any other enum value writes nothing.
                    default:
                        break;
                }
            }
        }
        public static int DRUGIEKRAN_NUMER
        {
            get
            {
                // Screen number, default 0, cached.
                return appSettings.GetValueInt(FOLDER_DRUGIEKRAN_NAME, "Numer", 0, true);
            }
            set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "Numer", value); }
        }
        public static int DRUGIEKRAN_INTERVAL
        {
            get
            {
                // Default 10; the unit is set by whatever consumes it.
                return appSettings.GetValueInt(FOLDER_DRUGIEKRAN_NAME, "Interval", 10, true);
            }
            set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "Interval", value); }
        }

        public static string DRUGIEKRAN_SCIEZKA_DOMYSLNA
        {
            get
            {
                // Computed each time as PlikiPath plus the EK_KASA category folder; it is not
                // stored and does not read DRUGIEKRAN_SCIEZKA.
                return Path.Combine(PlikiPath, PLIK_KATEGORIA_EKRAN);
            }
        }
        public static string DRUGIEKRAN_SCIEZKA
        {
            get
            {
                // Stored path with no default passed; the getter doesn't fall back to
                // DRUGIEKRAN_SCIEZKA_DOMYSLNA.
                return appSettings.GetValue(FOLDER_DRUGIEKRAN_NAME, "Sciezka", true);
            }
            set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "Sciezka", value); }
        }
        public static string DRUGIEKRAN_KOLOR_TLA
        {
            get
            {
                // Background color kept as a hex color string, default "#000000"; the default is
                // the fourth argument, after the cached flag.
                return appSettings.GetValue(FOLDER_DRUGIEKRAN_NAME, "KolorTla", true, "#000000");
            }
            set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "KolorTla", value); }
        }

        public static bool DRUGIEKRAN_WIZUALIZACJA_AUTOMATYCZNA
        {
            get
            {
                // Automatic visualization, off when missing.
                return appSettings.GetValueBool(FOLDER_DRUGIEKRAN_NAME, "WizualizacjaAutomatyczna", false, true);
            }
            set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "WizualizacjaAutomatyczna", value); }
        }
        public static bool DRUGIEKRAN_POKAZUJDOZAPLATY
        {
            get
            {
                // Showing the amount due, off when missing.
                return appSettings.GetValueBool(FOLDER_DRUGIEKRAN_NAME, "PokazujDoZaplaty", false, true);
            }
            set { appSettings.SetValue(FOLDER_DRUGIEKRAN_NAME, "PokazujDoZaplaty", value); }
        }
        public static string Jezyk
        {
            get
            {
                // Interface language code, default "pl", read with the cached flag off.
                return appSettings.GetValue(FOLDER_GLOWNE_NAME, "Jezyk", false, "pl");
            }
            set { appSettings.SetValue(FOLDER_GLOWNE_NAME, "Jezyk", value); }
        }
        //---------------------------------- ODCZYT KONFIGURACJI OGÓLNEJ APLIKACJI --------------------------------------
        public static XmlNode GetNode(string path)
        {
            // Passes a node path straight to the manager; ValueExist builds paths of the form
            // /xml/section/name for it.
            return appSettings.GetNode(path);
        }
        public static void RemoveNode(XmlNode node)
        {
            // Removes a node previously found with GetNode.
            appSettings.RemoveNode(node);
        }

        /// <summary>
        /// Format strings for date, time and money text, kept as mutable fields so a host can
        /// replace them.
        /// </summary>
        public static string DateFormatDokument = "dd.MM.yyyy";
        public static string DateFormat = "yyyy-MM-dd";
        public static string DateTimeFormat = "yyyy-MM-dd HH:mm";
        public static string TimeFormat = "HH:mm";
        /// <summary>
        /// Standard numeric format with group separators and two decimals; 1234.5 gives 1,234.50 in
        /// invariant culture and 1 234,50 with Polish culture settings.
        /// </summary>
        public static string MoneyFormat = "n2";
        /// <summary>
        /// Differs from DateFormat only in letter case; as a .NET custom format lowercase mm means
        /// minutes, so this string suits display text rather than formatting.
        /// </summary>
        public static string DateFormatHint = "yyyy-mm-dd";
        /// <summary>
        /// Suffix text placed after dates.
        /// </summary>
        public static string DateSufix = "r.";

        /// <summary>
        /// Document options held only in memory; none of them is read from or written to a settings
        /// file by this class.
        /// </summary>
        public static bool FakturaSpecyfikacja = false;
        public static bool ParagonSpecyfikacja = false;
        public static bool ZamowienieSpecyfikacja = false;
        public static string FakturaDodatkowaUwaga = "";
        public static string FakturaKorektaDomyslnyKomentarz = "";

        public static string STOPKA_DOKUMENTOW
        {
            get
            {
                // Built on each read with the current year taken from DateTime.Today, so the text
                // changes when the calendar year changes.
                return "Dokument wystawiony za pomocą oprogramowania iKSORIS - www.ticketing-app.example(C) 2009 - " + DateTime.Today.Year + " AlraRel";
            }
        }
        public static string STOPKA_DOKUMENTOW_ETYKIETA
        {
            get
            {
                // A fixed token in braces with no current year appended, unlike STOPKA_DOKUMENTOW.
                return "{dokument_wystawiony_za_pomoca_oprogramowania_iksoris___www_iksoris_pl_c__2009____s_alrarel}";
            }
        }


        /// Odczytanie konfiguracji statystyki:
        ///  - włączono etykietę 1,
        ///  - etykieta 1,
        ///  - włączono etykietę 2,
        ///  - etykieta 2,
        ///  - włączono stastykę o kodzie pocztowym
        public static string Statystyka_1_Label = "";
        /// <summary>
        /// Statistics options are plain fields that start empty or false; nothing in this class
        /// loads them.
        /// </summary>
        public static string Statystyka_2_Label = "";
        public static bool Statystyka_KodyPocztowe = false;

        // Ustawienia dla zestawienia kasowo-przychodowego
        public static bool Kasowy_Zestawienie_KP = false;
        /// <summary>
        /// Grouping and summing options for the cash-income summary, each starting at 1.
        /// </summary>
        public static int Kasowy_Zestawienie_KP_grupowanie_biletow = 1;
        public static int Kasowy_Zestawienie_KP_grupowanie_towarow = 1;
        public static int Kasowy_Zestawienie_KP_sumowanie = 1;

        /// <summary>
        /// In-memory flag, default true.
        /// </summary>
        public static bool Maximize_If_Possible = true;
        public static void InitConfig(String appsettingsfilename, String visualsettingsfilename = null)
        {
            // The file name must be assigned before the manager is constructed, because
            // AppSettingsFileFullName is computed from it; DATA_FOLDER_NAME and APP_DATA_SUBFOLDER
            // must already hold their final values, since the full path is resolved at this
            // moment. Calling InitConfig again replaces the manager.
            AppSettingsFileName = appsettingsfilename;
            appSettings = new ConfigFileManager(AppSettingsFileFullName);

            // With no visual file name, visualSettings keeps its previous value, which is null on
            // a first call.
            if (visualsettingsfilename != null)
            {
                VisualSettingsFileName = visualsettingsfilename;
                visualSettings = new ConfigFileManager(VisualSettingsFileFullName);
            }
        }
        static Config()
        {
            // Runs once before any static member of Config is used; .Date drops the time part.
            DATAWYDANIA = Assembly.GetExecutingAssembly().GetLinkerTime().Date;
        }



        static public Dictionary<string, string> PrintingGlobalParams()
        {
            // Builds a new dictionary on each call with a single entry, the current station's id
            // as text; it throws if Stanowisko.Aktualne is null.
            return new Dictionary<string, string>() { { "ID_STANOWISKA", Stanowisko.Aktualne.Id.ToString() } };
        }

        public static bool CyklRozliczenieViewMaximalized
        {
            get
            {
                // The three view settings share the key Maksymalizacja under different sections of
                // visualSettings and default to not maximized.
                return visualSettings.GetValueBool(FOLDER_CYKLROZLICZENIEVIEW, "Maksymalizacja", false);
            }
            set { visualSettings.SetValue(FOLDER_CYKLROZLICZENIEVIEW, "Maksymalizacja", value); }
        }
        public static bool KartaSPVDoladowanieViewMaximalized
        {
            get
            {
                // Same key under the ZasileniaSPV section.
                return visualSettings.GetValueBool(FOLDER_SPVZASILENIEVIEW, "Maksymalizacja", false);
            }
            set { visualSettings.SetValue(FOLDER_SPVZASILENIEVIEW, "Maksymalizacja", value); }
        }
        public static bool KartaKlientaDoladowanieViewMaximalized
        {
            get
            {
                // Same key under the ZasileniaKarty section.
                return visualSettings.GetValueBool(FOLDER_KARTAKLIENTADOLADOWANIEVIEW, "Maksymalizacja", false);
            }
            set { visualSettings.SetValue(FOLDER_KARTAKLIENTADOLADOWANIEVIEW, "Maksymalizacja", value); }
        }

        /// <summary>
        /// Zaczytanie konfiguracji dostępowej bazy danych.
        /// </summary>
        /// <param name="configFile"></param>
        public static void LoadDBParams(XmlConfig configFile)
        {
            // Each entry is copied only when both the Database section and that key exist; a
            // missing key leaves the value already in appSettings untouched. Each assignment goes
            // through the property setter, so it is written into appSettings.
            if (configFile.Settings[FOLDER_DATABASE_NAME] != null && configFile.Settings[FOLDER_DATABASE_NAME]["Login"] != null)
            {
                DB_Login = configFile.Settings[FOLDER_DATABASE_NAME]["Login"].Value;
            }

            if (configFile.Settings[FOLDER_DATABASE_NAME] != null && configFile.Settings[FOLDER_DATABASE_NAME]["Server"] != null)
            {
                // Server address copied as text.
                DB_Server = configFile.Settings[FOLDER_DATABASE_NAME]["Server"].Value;
            }

            if (configFile.Settings[FOLDER_DATABASE_NAME] != null && configFile.Settings[FOLDER_DATABASE_NAME]["Database"] != null)
            {
                DB_Database = configFile.Settings[FOLDER_DATABASE_NAME]["Database"].Value;
            }

            if (configFile.Settings[FOLDER_DATABASE_NAME] != null && configFile.Settings[FOLDER_DATABASE_NAME]["Port"] != null)
            {
                // Port copied as text, without parsing.
                DB_Port = configFile.Settings[FOLDER_DATABASE_NAME]["Port"].Value;
            }

            if (configFile.Settings[FOLDER_DATABASE_NAME] != null && configFile.Settings[FOLDER_DATABASE_NAME]["SSL"] != null)
            {
                // SSL is converted with GetBoolValue, with false as the fallback argument.
                DB_SSL = configFile.Settings[FOLDER_DATABASE_NAME]["SSL"].GetBoolValue(false);
            }

            if (configFile.Settings[FOLDER_DATABASE_NAME] != null && configFile.Settings[FOLDER_DATABASE_NAME]["Pass"] != null)
            {
                // Loads the RSA key parameters before decrypting, so DecryptData below uses this
                // key.
                RSA_Encryption.AssignParameter("<RSAKeyValue><Modulus>i4dLHRwc+sVC4HmR26E+cW4QI/ykRnTC8TKGXN9RQH9fTwn823527lmcg9uUDZ7DbR9hdCjJOCvSQuBL6liFsWIBKj4T3KHW3O7Y/0yFzMpPzrrut/bOGkmz1zZw4w8FUegiBuCB+tPf8QKc6WxEAxezusaJ75zYA64X5I4T3uoLGQe8tp0Q3i/ULOEd+bdx3FS0zy7OatqaSAeIXlcst03yMr3Cc5xmcaDahh2FLn7aIhuiRVsRejeB0tKfkvp1aUgpwdWBH8RMcupHMhZcEQas0Yr+9UyvycDMoChMowIE0K7jwByuwq5nhls3dEbl8RRn5xGKSol5OjciWLw1BQ==</Modulus><Exponent>AQAB</Exponent><P>qrmk2DYrnORRGb7nb5aDpdaKFWDCLE09HjtKhyzp2dzSgqZGAcDaW/4sVbhQ0+5vi9k3gS26uDo72jLs7PAxo2otQ/AuH6GRSwXoWAtk5hs1hiMY0fdaTZKd6EQglcdTsZhbF11YJD1CfyLZgEQFDZ1ISKb5Szb3NGFrlJD4l7k=</P><Q>0TiUVchomjKn4TJbz4+H2Abs+zLTfclRbXiet2pO74M0Q33JyBSWDpo0SPw8kJc7ca/71oz30tjzp4n3I41eNwqHMCjomDKEN1PR+YldEbI0bP3be1AFY9rtDp23M5MIva+hvpqlmQ2B2agMangSIXHySfWg0+F+iHfxVE1nla0=</Q><DP>Rjc4Dxyob0yP9nDHquNSncBQ5l33PlU+D9L+4f2c6Fej1Mwh+tKgfDlbbp3x0Fg+VFwwMdbm9qIsv582RnS7VaRznX+I2MWQhjSVzLBS/TivmM2Shbif0Uu92is6458pUt+Ah2mCuNThJnzky5YuJd1MP2U9Hqwqm8Z9gorlUzE=</DP><DQ>xZ3ZjkUjeDJMm8sDKUP7HbM89/AED5WuEeaSk9AYCuc04GLZyuCW8+f3ZtDJLBGMlk+RYg/4rPE7A46vHqeSzA5nrreVKtzcQZ4sgLSccfCO0DvfqdPlo3HP47RYrKA+61wPPIe5zp0Rf1LZl18eUPTd07nsVPVynNgd3HDYXGk=</DQ><InverseQ>awolLI+5FDlJ5Uioid862mQ20oQtkpEOWbcVhmxqLn8V5H7uxrNACiDqAHsamc1Xntk9Wm/GYqJf1T9yrCZFppNmtQtmYpPg2HJZT5PFbw6V+CpFlqlQwwc8z12at1AugMbfROhgAMqr9WyZa9E6Hgf8ZvR48l463haL5Hb69yM=</InverseQ><D>i3mq9GZt8Z/OwmXEEDCXIvxK1i5uaJ+/XyyKc7wolLi+pVvuj9tTN+AMPSL6VMMnx6Ve3acHvkbP4FomiRQEUNUPJRL498wv5Jo+ALaV6akzLgxfJTZpwI18YN3i6pbRUpchrI4wYHP7oAhkolG/ivfeig59RDEdHlChQa9k3abLspc4w27Vg/aoIJgnbqCtP1CAI7NqRXnh+N5uEcWmuFBFEkeGB1cgYoN7SHkyrJFcKt3J5eGguM2eiE34aggu7d3Z8d0Fi8ol7BetBqCduZipZoS9CIennLWT/LKvCae8WvDiJfIInz4xi+It1tCbmBkQxWeqmFxyKr76Rf5JAQ==</D></RSAKeyValue>");

                // An empty password skips decryption and stores an empty value; the DB_Password
                // setter encrypts whatever it receives, the empty string included, before storing
                // it.
                if (!string.IsNullOrEmpty(configFile.Settings[FOLDER_DATABASE_NAME]["Pass"].Value))
                {
                    // The decrypted plaintext goes to the DB_Password setter, which encrypts it
                    // again, so appSettings never receives the plaintext directly.
                    DB_Password = RSA_Encryption.DecryptData(configFile.Settings[FOLDER_DATABASE_NAME]["Pass"].Value, true);
                }
                else
                {
                    DB_Password = "";
                }
            }

            // Kod stanowiska
            if (configFile.Settings[FOLDER_GLOWNE_NAME] != null && configFile.Settings[FOLDER_GLOWNE_NAME]["KodStanowiska"] != null)
            {
                // The station code is taken from the main section of the same XmlConfig and stored
                // through G_KodStanowiska.
                G_KodStanowiska = configFile.Settings[FOLDER_GLOWNE_NAME]["KodStanowiska"].Value;
            }
        }

        /// <summary>
        /// Login użytkownika do bazy iksoris
        /// </summary>
        public static string DB_Login
        {
            get
            {
                // Plain text value from the Database section.
                return appSettings.GetValue(FOLDER_DATABASE_NAME, "Login");
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "Login", value); }
        }
        /// <summary>
        /// Hasło użytkownika do bazy iksoris
        /// </summary>
        public static string DB_Password
        {
            get
            {
                // Deszyfracja klcza odczytanego dla konfiguracji, klucz powinien pozostawać lokalnie, niewidoczny dla użytkownika nawet, jeśli posiada poziom dostępu do systemu - chroni tym niewidomość hasła przed uzyskaniem przez osoby niepowołane
                RSA_Encryption.AssignParameter("<RSAKeyValue><Modulus>i4dLHRwc+sVC4HmR26E+cW4QI/ykRnTC8TKGXN9RQH9fTwn823527lmcg9uUDZ7DbR9hdCjJOCvSQuBL6liFsWIBKj4T3KHW3O7Y/0yFzMpPzrrut/bOGkmz1zZw4w8FUegiBuCB+tPf8QKc6WxEAxezusaJ75zYA64X5I4T3uoLGQe8tp0Q3i/ULOEd+bdx3FS0zy7OatqaSAeIXlcst03yMr3Cc5xmcaDahh2FLn7aIhuiRVsRejeB0tKfkvp1aUgpwdWBH8RMcupHMhZcEQas0Yr+9UyvycDMoChMowIE0K7jwByuwq5nhls3dEbl8RRn5xGKSol5OjciWLw1BQ==</Modulus><Exponent>AQAB</Exponent><P>qrmk2DYrnORRGb7nb5aDpdaKFWDCLE09HjtKhyzp2dzSgqZGAcDaW/4sVbhQ0+5vi9k3gS26uDo72jLs7PAxo2otQ/AuH6GRSwXoWAtk5hs1hiMY0fdaTZKd6EQglcdTsZhbF11YJD1CfyLZgEQFDZ1ISKb5Szb3NGFrlJD4l7k=</P><Q>0TiUVchomjKn4TJbz4+H2Abs+zLTfclRbXiet2pO74M0Q33JyBSWDpo0SPw8kJc7ca/71oz30tjzp4n3I41eNwqHMCjomDKEN1PR+YldEbI0bP3be1AFY9rtDp23M5MIva+hvpqlmQ2B2agMangSIXHySfWg0+F+iHfxVE1nla0=</Q><DP>Rjc4Dxyob0yP9nDHquNSncBQ5l33PlU+D9L+4f2c6Fej1Mwh+tKgfDlbbp3x0Fg+VFwwMdbm9qIsv582RnS7VaRznX+I2MWQhjSVzLBS/TivmM2Shbif0Uu92is6458pUt+Ah2mCuNThJnzky5YuJd1MP2U9Hqwqm8Z9gorlUzE=</DP><DQ>xZ3ZjkUjeDJMm8sDKUP7HbM89/AED5WuEeaSk9AYCuc04GLZyuCW8+f3ZtDJLBGMlk+RYg/4rPE7A46vHqeSzA5nrreVKtzcQZ4sgLSccfCO0DvfqdPlo3HP47RYrKA+61wPPIe5zp0Rf1LZl18eUPTd07nsVPVynNgd3HDYXGk=</DQ><InverseQ>awolLI+5FDlJ5Uioid862mQ20oQtkpEOWbcVhmxqLn8V5H7uxrNACiDqAHsamc1Xntk9Wm/GYqJf1T9yrCZFppNmtQtmYpPg2HJZT5PFbw6V+CpFlqlQwwc8z12at1AugMbfROhgAMqr9WyZa9E6Hgf8ZvR48l463haL5Hb69yM=</InverseQ><D>i3mq9GZt8Z/OwmXEEDCXIvxK1i5uaJ+/XyyKc7wolLi+pVvuj9tTN+AMPSL6VMMnx6Ve3acHvkbP4FomiRQEUNUPJRL498wv5Jo+ALaV6akzLgxfJTZpwI18YN3i6pbRUpchrI4wYHP7oAhkolG/ivfeig59RDEdHlChQa9k3abLspc4w27Vg/aoIJgnbqCtP1CAI7NqRXnh+N5uEcWmuFBFEkeGB1cgYoN7SHkyrJFcKt3J5eGguM2eiE34aggu7d3Z8d0Fi8ol7BetBqCduZipZoS9CIennLWT/LKvCae8WvDiJfIInz4xi+It1tCbmBkQxWeqmFxyKr76Rf5JAQ==</D></RSAKeyValue>");
                // The key parameters are assigned again on each read, so decryption doesn't depend
                // on an earlier LoadDBParams call; the stored Pass value is then read twice, once
                // to test for empty and once to decrypt.
                if (!string.IsNullOrEmpty(appSettings.GetValue(FOLDER_DATABASE_NAME, "Pass")))
                {
                    return RSA_Encryption.DecryptData(appSettings.GetValue(FOLDER_DATABASE_NAME, "Pass"), true);
                }
                else
                {
                    return "";
                }
            }
            // The setter stores only the output of EncryptData, so the getter and this setter form
            // a round trip through the Pass key.
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "Pass", RSA_Encryption.EncryptData(value)); }
        }
        /// <summary>
        /// Adres serwera bazy danych iksoris
        /// </summary>
        public static string DB_Server
        {
            get
            {
                // Server address as text.
                return appSettings.GetValue(FOLDER_DATABASE_NAME, "Server");
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "Server", value); }
        }
        /// <summary>
        /// Nazwa bazy danych iksoris
        /// </summary>
        public static string DB_Database
        {
            get
            {
                // Database name as text.
                return appSettings.GetValue(FOLDER_DATABASE_NAME, "Database");
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "Database", value); }
        }
        /// <summary>
        /// Port serwera baz danych iksoris
        /// </summary>
        public static string DB_Port
        {
            get
            {
                // Kept as text; any conversion to a number happens in the caller.
                return appSettings.GetValue(FOLDER_DATABASE_NAME, "Port");
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "Port", value); }
        }
        /// <summary>
        /// Informacja czy połączenie jest szyfrowanane
        /// </summary>
        public static bool DB_SSL
        {
            get
            {
                // Defaults to false when missing.
                return appSettings.GetValueBool(FOLDER_DATABASE_NAME, "SSL", false);
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "SSL", value); }
        }
        /// <summary>
        /// Parametr Keepalive bazy danych iksoris - czas timeout w sekundach
        /// </summary>
        public static int DB_KEEPALIVE
        {
            get
            {
                // Default 60, read without the cached flag.
                return appSettings.GetValueInt(FOLDER_DATABASE_NAME, "KEEPALIVE", 60);
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "KEEPALIVE", value); }
        }
        /// <summary>
        /// Czas przeznaczony na wykonanie zapytania w bazie danych iksoris.
        /// </summary>
        public static int DB_COMMANDTIMEOUT
        {
            get
            {
                // The fallback is read from DB_COMMANDTIMEOUT_DEFAULT on each call, so changing
                // that field changes the value used when the entry is missing.
                return appSettings.GetValueInt(FOLDER_DATABASE_NAME, "COMMANDTIMEOUT", DB_COMMANDTIMEOUT_DEFAULT, true);
            }
            set { appSettings.SetValue(FOLDER_DATABASE_NAME, "COMMANDTIMEOUT", value); }
        }
        /// <summary>
        /// Mutable static field initialized to 20 and used only as the fallback above.
        /// </summary>
        public static int DB_COMMANDTIMEOUT_DEFAULT = 20;

        // Parametry trybu testowego iksoris
        /// <summary>
        /// Włączanie wyświetlania ukrytych okien i raportów w celu analizy ich struktury.
        /// </summary>
        public static bool SUPERDEBUG_MODE
        {
            get
            {
                // Debug-section flags default to false and are read with the cached flag set.
                return appSettings.GetValueBool(FOLDER_DEBUG_NAME, "SUPERDEBUG_MODE", false, true);
            }
            set { appSettings.SetValue(FOLDER_DEBUG_NAME, "SUPERDEBUG_MODE", value); }
        }
        /// <summary>
        /// Wyświetlanie logów tłumaczeń.
        /// </summary>
        public static bool TestTlumaczen
        {
            get
            {
                // Off when missing.
                return appSettings.GetValueBool(FOLDER_DEBUG_NAME, "TestTlumaczen", false, true);
            }
            set { appSettings.SetValue(FOLDER_DEBUG_NAME, "TestTlumaczen", value); }
        }


        /// <summary>
        /// Usuwanie parametru. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        public static void Remove(string folder, string name)
        {
            // Removes one named entry from a section of appSettings.
            appSettings.RemoveValue(folder, name);
        }
        /// <summary>
        /// Sprawdza czy istnieje konfiguracja. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        public static bool ValueExist(string folder, string name)
        {
            // Looks the entry up as a node path; for section Glowne and name Jezyk it queries
            // /xml/Glowne/Jezyk and returns true only when a node comes back. Both arguments are
            // inserted verbatim, so a name containing a slash descends into a deeper level.
            if (Config.GetNode("/xml/" + folder + "/" + name) == null)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Odczyt wartości. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <returns></returns>
        public static string GetValue(string folder, string name)
        {
            // Plain string read with no default and no cached flag.
            return appSettings.GetValue(folder, name);
        }

        /// <summary>
        /// Odczyt wartości. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Czy zapamiętywać
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <returns></returns>
        public static string GetValue(string folder, string name, bool cached)
        {
            // Same read with the cached flag passed through.
            return appSettings.GetValue(folder, name, cached);
        }
        /// <summary>
        /// Odczyt wartości. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Domyślna wartość
        /// 4. Czy zapamiętywać
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="defaultValue">Wartość domyślna</param>
        /// <param name="cached">Czy zapamiętywać</param>
        /// <returns></returns>
        public static string GetValue(string folder, string name, bool cached, string defaultValue)
        {
            // The cached flag comes before the default in this signature, unlike the int and bool
            // overloads where the default comes first.
            return appSettings.GetValue(folder, name, cached, defaultValue);
        }
        /// <summary>
        /// Odczyt wartości całkowitej. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Domyślna wartość
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="defaultValue">Wartość domyślna</param>
        public static int GetValueInt(string folder, string name, int defaultValue)
        {
            // Integer read; defaultValue is returned for a missing entry, as the property getters
            // above rely on.
            return appSettings.GetValueInt(folder, name, defaultValue);
        }
        /// <summary>
        /// Odczyt wartości całkowitej. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Domyślna wartość
        /// 4. Czy zapamiętywać
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="defaultValue">Wartość domyślna</param>
        /// <param name="cached">Czy zapamiętywać</param>
        public static int GetValueInt(string folder, string name, int defaultValue, bool cached)
        {
            // Same as above with the cached flag passed through as the fourth argument.
            return appSettings.GetValueInt(folder, name, defaultValue, cached);
        }
        /// <summary>
        /// Odczyt wartości logicznej (prawda/fałsz). Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Domyślna wartość
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="defaultValue">Wartość domyślna</param>
        public static bool GetValueBool(string folder, string name, bool defaultValue)
        {
            // Boolean read with a default.
            return appSettings.GetValueBool(folder, name, defaultValue);
        }
        /// <summary>
        /// Odczyt wartości logicznej (prawda/fałsz). Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Domyślna wartość
        /// 4. Czy zapamiętywać
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="defaultValue">Wartość domyślna</param>
        /// <param name="cached">Czy zapamiętywać</param>
        public static bool GetValueBool(string folder, string name, bool defaultValue, bool cached)
        {
            // Boolean read with the cached flag passed through last.
            return appSettings.GetValueBool(folder, name, defaultValue, cached);
        }
        /// <summary>
        /// Ustawienie wartości. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnym
        /// 2. Nazwa konfiguracji
        /// 3. Wartość
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnym</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="value">Wartość</param>
        public static void SetValue(string folder, string name, string value)
        {
            // String arguments bind to this overload at compile time.
            appSettings.SetValue(folder, name, value);
        }
        /// <summary>
        /// Ustawienie wartości. Jako parametry podać:
        /// 1. Nazwa folderu w pliku konfiguracyjnum
        /// 2. Nazwa konfiguracji
        /// 3. Wartość
        /// </summary>
        /// <param name="folder">Nazwa folderu w pliku konfiguracyjnum</param>
        /// <param name="name">Nazwa konfiguracji</param>
        /// <param name="value">Wartość</param>
        public static void SetValue(string folder, string name, object value)
        {
            // Any argument that isn't statically a string, such as an int or a bool, binds to this
            // overload; the manager decides how it is written as text.
            appSettings.SetValue(folder, name, value);
        }
    }
}
