/*
 * Starts the reports application and runs its main form. It first fixes the skin and the module
 * identity in Config, then reads the command-line switches, sets pgDB as the shared database
 * instance and hooks the global exception handlers. A named mutex allows one instance per suffix.
 * It then picks an AppSettings file, loads the config, sets up translations and logging, shows the
 * initialization dialog and only then runs MainForm. Translations come from the database, so the
 * database instance, the config and the module id must all be set before AddTranslations runs.
 */
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;
using log4net;
using log4net.Appender;
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using AlraRel.iKSORIS.Raporty.GlobalForms;
using AlraRel.iKSORIS.Raporty;
using AlraRel.DevExpressTools;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace iKSORIS_Raporty
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Program));
        private static bool logTranslation = false; // jak true to będzie tworzony plik log tłumaczeń 

        /// <summary>
        /// Held for the whole run so that a second start with the same suffix finds the name taken;
        /// the GC.KeepAlive at the end of Main stops it from being collected while Application.Run
        /// is still going.
        /// </summary>
        private static Mutex mutex = null;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SkinManager.EnableFormSkins();
            SkinManager.Default.RegisterAssembly(typeof(DevExpressSkin).Assembly);
            UserLookAndFeel.Default.UseDefaultLookAndFeel = false;
            UserLookAndFeel.Default.UseWindowsXPTheme = false;
            UserLookAndFeel.Default.SkinName = "DevExpressSkin_Office_2010_Blue";

            // GetTranslations filters rows by ID_MODULU, so the module must be set here, before
            // any translation is loaded.
            Config.ID_MODULU = (int)Config.Moduly.RAPORTY;
            Config.NAZWA_MODULU = "raporty";
            Config.DATA_FOLDER_NAME = "AlraRel\\iKSORIS-Raporty";

            String mutex_sufix = String.Empty;
            // parametry
            foreach (String arg in args)
            {
                // For example, "restart:1234" gives Substring(8) = "1234". That process gets up to
                // 5 seconds to exit and is then killed. Errors such as a bad number, a missing
                // process or a failed Kill are swallowed.
                if (arg.StartsWith("restart:"))
                {
                    try
                    {
                        Process proc = Process.GetProcessById(Int32.Parse(arg.Substring(8)));
                        log.Debug(proc.Id.ToString());
                        proc.WaitForExit(5000);
                        proc.Kill();
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (arg.StartsWith("data_folder_name:"))
                {
                    // "data_folder_name:" is 17 characters long, so only the value after the colon
                    // is kept.
                    Config.APP_DATA_SUBFOLDER = arg.Substring(17);
                }
                else if (arg.StartsWith("mutex_sufix:"))
                {
                    // "mutex_sufix:" is 12 characters. For example, "mutex_sufix:B" gives the
                    // mutex name "iKsorisRaporty" + "B", which lets it run next to an instance
                    // that has no suffix.
                    mutex_sufix = arg.Substring(12);
                }
            }

            // This is set before the try block because every later database call, including the
            // translation query, goes through iDB.instance.
            iDB.instance = new AlraRel.iKSORIS.Common.Database.pgDB();
            try
            {
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

                bool createdNew;
                // initiallyOwned is true, so this process owns the mutex when it creates it. If
                // another process already holds the name, createdNew is false and startup stops.
                mutex = new Mutex(true, "iKsorisRaporty" + mutex_sufix, out createdNew);
                if (!createdNew)
                {
                    XtraMessageBox.Show("Program jest już uruchomiony.");
                    return;
                }

                // If there are no AppSettings*.xml files, the default name is used. If there is
                // exactly one, it is used. If there are several, the user picks one, and
                // cancelling the dialog ends the program.
                DirectoryInfo info = new DirectoryInfo(Config.ApplicationDataPath);
                String fileName;
                List<String> files = info.GetFiles("AppSettings*.xml").Select(f => f.Name).ToList();
                if (files.Count == 0)
                {
                    fileName = "AppSettings.xml";
                }
                else if (files.Count == 1)
                {
                    fileName = files[0];
                }
                else
                {
                    using (SettingsForm form = new SettingsForm())
                    {
                        form.Names = files;
                        if (form.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                        fileName = form.FileName;
                    }
                }
                Config.InitConfig(fileName, null); // UWAGA! To trzeba zrobic przed wczytaniem tłumaczeń aby został zainicjalizowany Config.APP_DATA_SUBFOLDER

                // This must follow InitConfig, because it reads Config.Jezyk, TestTlumaczen and
                // ApplicationDataPath and hands GetTranslations over as the dictionary source.
                AddTranslations();

                iKsorisLogManager.Create(typeof(Program));
                try
                {
                    // Logging setup errors are only shown to the user. Startup goes on even if the
                    // log could not be set up.
                    iKsorisLogManager.init(Config.LogFileFullName, Config.LogFileBackupName, 2000000);
                    iKsorisLogManager.Log.Info("START PROGRAMU");
                }
                catch (iKsorisException ex)
                {
                    XtraMessageBox.Show(ex.Message, "Błąd");
                }
                catch (IOException)
                {
                    XtraMessageBox.Show("Błąd podczas tworzenia kopii pliku logów - błąd I/O.", "Błąd");
                }
                catch (UnauthorizedAccessException)
                {
                    XtraMessageBox.Show("Błąd podczas tworzenia kopii pliku logów - brak dostępu do pliku", "Błąd");
                }
                catch (System.Security.SecurityException)
                {
                    XtraMessageBox.Show("Błąd podczas tworzenia kopii pliku logów - brak uprawnień", "Błąd");
                }
                // The assignment comes after InitConfig, so it replaces any value that was loaded
                // from the settings file.
                Config.SUPERDEBUG_MODE = true;

                // The program exits unless the initialization dialog closes with OK.
                if (!initialize())
                {
                    return;
                }

                // Aplikacja

                try
                {
                    Application.Run(new MainForm());
                }
                catch (Exception ex)
                {
                    // Exceptions that escape the message loop are only shown. Control then falls
                    // through to GC.KeepAlive and Main returns.
                    MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended after " | " so the user sees both
                // levels.
                String exMsg = ex.Message;
                if (ex.InnerException != null)
                {
                    exMsg += " | " + ex.InnerException.Message;
                }
                MessageBox.Show("Wystąpił nieznany błąd. Program zostanie zamknięty." + exMsg);
                log.Error("NIEZNANY BŁĄD" + ex.ToString() + "\\n" + ex.StackTrace + "\\n" + ex.InnerException + "\\" + ex.Source);
            }
            GC.KeepAlive(mutex);
        }

        /// <summary>
        /// The finally block makes sure the process ends even if showing the message or logging
        /// throws.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show("Wystąpił nieoczekiwany błąd systemu. System zostanie zamknięty");
                Exception ex = e.Exception;
                log.Error("NIEZNANY BŁĄD" + ex.ToString() + "\\n" + ex.StackTrace + "\\n" + ex.InnerException + "\\" + ex.Source);
            }
            finally
            {
                Application.Exit();
                // Under Mono, Exit called inside a modal window's loop (e.g. the preview's) ends only that loop:
                // the loop of Application.Run(new MainForm()) never gets its quit message.
                Environment.Exit(1);
            }
        }

        /// <summary>
        /// Unlike the thread-exception handler, this one only calls Application.Exit.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                MessageBox.Show("Wystąpił nieoczekiwany błąd systemy. System zostanie zamknięty");
                Exception ex = (Exception)e.ExceptionObject;
                log.Error("NIEZNANY BŁĄD" + ex.ToString() + "\\n" + ex.StackTrace + "\\n" + ex.InnerException + "\\" + ex.Source);
            }
            finally
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Returns true only when the dialog result is OK. Any other result, such as closing the
        /// window, counts as failure.
        /// </summary>
        private static bool initialize()
        {
            using (InitializationForm initForm = new InitializationForm())
            {
                if (initForm.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
            }
            return true;
        }

        public static void abort()
        {
            Application.Exit();
            Application.ExitThread();
        }

        #region Translations
        /// <summary>
        /// Registers a translator for each supported control type, optionally turns on logging of
        /// translations, and then sets the test flag, the dictionary source and the cache path
        /// before choosing the language. SetLang comes last so that all of these settings are in
        /// place first.
        /// </summary>
        private static void AddTranslations()
        {
            TranslatorExtension.AddControlTranslations(new List<IComponentTypedTranslation>{
                new SimpleButtonTranslation(),
                new ContainerTranslation<PanelControl>(),
                new ComboBoxEditTranslation(),
                new XtraTabPageTranslation(),
                new XtraTabControlTranslation(),
                new BarManagerTranslation(),
                new BarDockControlTranslation(),
                new BarItemTranslation(),

                // layouts
                new BaseLayoutItemTranslation(),
                new LayoutControlItemTranslation(),
                new LayoutControlTranslation(),

                new LabelControlTranslation(),
                new ContainerTranslation<UserControl>(),
                new GridControlTranslation(),
                new GridViewTranslation(),
                new ContainerTranslation<FlowLayoutPanel>(),
                new DevBindableComboBoxTranslation(),
                new DevBindableMultiComboBoxTranslation(),
                new ContainerTranslation<XtraScrollableControl>(),
                new CheckEditTranslation(),
                new GroupControlTranslation(),
                new ContainerTranslation<TableLayoutPanel>(),
                new UniwersalInfoUCTranslation(),
                new NavBarControlTranslation(),
                new NavBarGroupTranslation(),
                new DevAutoCompleteTextBox3Translation(),
                new RadioGroupTranslation(),
                new AccordionControlTranslation(),
            });


            // logTranslation is false in the shown code, so this block runs only if that field is
            // changed.
            if (logTranslation)
            {
                ILog logger = GetTranslationLogger();
                TranslatorExtension.LogAction = msg => logger.Info(msg);
            }

            TranslatorExtension.Test = Config.TestTlumaczen;
            TranslatorExtension.GetDictionary = GetTranslations;
            TranslatorExtension.CachePath = Config.ApplicationDataPath;
            TranslatorExtension.SetLang(Config.Jezyk, false);
        }

        /// <summary>
        /// Builds a file appender for translationsLog.txt and attaches it to the root logger. Its
        /// filter chain lets through only events from the logger named "TranslationLogger"; the
        /// DenyAllFilter drops everything else that reaches the root. Each filter and the appender
        /// must be activated before use.
        /// </summary>
        private static ILog GetTranslationLogger()
        {
            const string loggerName = "TranslationLogger";
            var layout = new PatternLayout("%message %newline");
            var appender = new FileAppender
            {
                Layout = layout,
                File = Path.Combine(Config.ApplicationDataPath, "translationsLog.txt")
            };
            var loggerFilter = new LoggerMatchFilter
            {
                LoggerToMatch = loggerName,
                AcceptOnMatch = true,
            };
            loggerFilter.ActivateOptions();
            var denyAll = new DenyAllFilter();
            denyAll.ActivateOptions();
            appender.AddFilter(loggerFilter);
            appender.AddFilter(denyAll);
            appender.ActivateOptions();

            var hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Root.AddAppender(appender);

            // This is called after the appender is attached to the root, so the configured
            // repository includes it.
            log4net.Config.BasicConfigurator.Configure(hierarchy);

            return LogManager.GetLogger(loggerName);
        }

        /// <summary>
        /// Builds and runs the query, then returns a map from label to translated text for the
        /// current module. For example, a label "Zapisz" with no non-empty entry for the language
        /// gives "{Zapisz}". A NULL value from -&gt;&gt; also fails the != '' test and falls to the
        /// ELSE branch.
        /// </summary>
        private static Dictionary<string, string> GetTranslations(string lang)
        {
            var translations = new Dictionary<string, string>();
            var query = new AlraRel.Tools.Common.DBQueryBuilder();
            query.AppendSelect("tlu_etykieta, "
                + "CASE WHEN tlu_tlumaczenia->>:Lang != '' THEN tlu_tlumaczenia->>:Lang ELSE '{'||tlu_etykieta||'}' END as lang");
            query.SetParamValue("Lang", AlraRel.Tools.Common.DBHelper.ParseStringToDB(lang));
            query.AppendFrom("t_tlumaczenia");
            // Only rows whose tlu_moduly array contains this module's id are loaded.
            query.AppendWhere(":Modul = ANY(tlu_moduly)");
            query.SetParamValue("Modul", AlraRel.Tools.Common.DBHelper.ParseIntToDB(Config.ID_MODULU));
            String q = query.GetQuery(false);
            Console.WriteLine(q);

            try
            {
                DataSet ds = (DataSet)iDB.instance.Query(q, "Tlumaczenia").Result;
                // If the result has no "Tlumaczenia" table, an empty dictionary is returned.
                if (ds.Tables.Contains("Tlumaczenia"))
                {
                    foreach (DataRow row in ds.Tables["Tlumaczenia"].Rows)
                    {
                        var key = AlraRel.Tools.Common.DBHelper.GetStringVal("tlu_etykieta", row);
                        String value = AlraRel.Tools.Common.DBHelper.GetStringVal("lang", row);
                        // The counter is declared inside the row loop, so numbering restarts for
                        // each row. For example, "Plik %s z %s" becomes "Plik {0} z {1}", because
                        // the pre-increment from -1 gives 0 first.
                        int placeholderIndex = -1;
                        value = Regex.Replace(value, "%s", m =>
                        {
                            return "{" + (++placeholderIndex) + "}";
                        });

                        // Add throws on a duplicate label. That exception is handled like any
                        // other failure in the catch below.
                        translations.Add(key, value);
                    }
                }

                return translations;
            }
            catch (Exception e)
            {
                // Every failure, whether in the query, the cast or the row processing, is wrapped,
                // logged and rethrown to the caller.
                iKsorisException ex = new iKsorisException("Błąd ładowania tłumaczeń", e.Message, e);
                ex.log();
                throw ex;
            }
        }
        #endregion
    }
}
