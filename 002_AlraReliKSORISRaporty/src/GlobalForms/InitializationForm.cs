/*
 * Shows a splash window while a BackgroundWorker runs the startup sequence: database connection
 * with retries, translations, settings, company data, an update check and filters. The worker
 * thread drives InitializeAll and reports percentages to the progress bar. Status text and dialogs
 * go back to the UI thread through Invoke or BeginInvoke. The shared ABORT_FLAG is raised by
 * failing steps or by the cancel button and is polled between steps. When the worker finishes,
 * InitializationComplete turns the outcome into the form's DialogResult, either OK or Abort.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using System.Windows.Forms;
using AlraRel.DevExpressTools;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Security.Principal;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using DevExpress.XtraEditors;

namespace AlraRel.iKSORIS.Raporty.GlobalForms
{
    public partial class InitializationForm : AlraRel.DevExpressTools.Forms.DevForm
    {
        /// <summary>
        /// Shared by the worker thread and the UI thread. It is set by failing steps, by closing
        /// the database setup dialog without OK, or by the Cancel button, and it is read between
        /// steps and by InitializationComplete. Once true it is never reset.
        /// </summary>
        bool ABORT_FLAG = false;

        public InitializationForm()
        {
            InitializeComponent();
            lAkcja.Text = string.Empty;
            
            Version wersja = Assembly.GetExecutingAssembly().GetName().Version;
            lWersja.Text = "Wersja: " + wersja.Major + "." + wersja.Minor + "." + wersja.Build + "." + wersja.Revision;
        }

        /// <summary>
        /// Runs on the worker thread, so it reaches controls only through SetStatus or Invoke. The
        /// order matters: connection parameters must be copied into iDB before connecting, and the
        /// later steps all need a live database connection.
        /// </summary>
        void InitializeAll(BackgroundWorker bw)
        {
            var statusDel = new SetStatusDelegate(SetStatus);
            SetStatus("Łączenie z bazą danych...");
            initializeConnectToDatabase();
            
            // Retries until a connection succeeds or the flag is raised. After each handled
            // failure, connectToDatabase has already offered the setup dialog, so the next pass
            // uses the corrected settings. Only exceptions other than iKsorisException reach the
            // catch below, which ends initialization.
            try
            {
                while (!connectToDatabase() && !ABORT_FLAG) ;
            }
            catch (Exception ex)
            {
                ABORT_FLAG = true;
                Invoke(new ShowExceptionDelegate(showError), ex);
                // The worker still ends normally after this return, so InitializationComplete runs
                // with success true, sees the flag, shows its warning and sets Abort.
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            
            
            //###############################
            // Zaludnia słownik przekładow
            //###############################
            bw.ReportProgress(20);
            // Catches a Cancel press, or a refused setup dialog, that ended the connection loop.
            if (ABORT_FLAG)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }
            // Translation failures are only logged and never stop startup.
            updateTranslations();

            //wczytuje ustawienia globalne
            SetStatus("Wczytanie ustawień...");
            bw.ReportProgress(30);
            loadSettings();
            if (ABORT_FLAG)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            statusDel.Invoke("Ładowanie danych firmy...");
            bw.ReportProgress(40);
            // A failure here raises the flag, but the flag is first checked after the
            // compatibility step, so the update check still runs.
            loadDaneFirmy();

            statusDel.Invoke("Sprawdzanie dostępności nowej wersji...");
            bw.ReportProgress(45);
            // Errors in the update check are shown and never abort startup.
            checkNewerVersion();

            statusDel.Invoke("Sprawdzanie zgodności...");
            bw.ReportProgress(50);
            SprawdzZgodnoscBazyDanych();
            if (ABORT_FLAG)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }

            statusDel.Invoke("Ładowanie filtrów...");
            bw.ReportProgress(70);
            loadFilterData();
            if (ABORT_FLAG)
            {
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return;
            }


            // Reaching 100 means every step finished without raising the flag.
            bw.ReportProgress(100);

        }

        /// <summary>
        /// Runs on the UI thread because BackgroundWorker raises ProgressChanged on the thread that
        /// called RunWorkerAsync.
        /// </summary>
        void ReportProgress(int progress)
        {
            progresBar.EditValue = progress;
        }

        /// <summary>
        /// success is false only when an exception escaped InitializeAll, because DoWork never sets
        /// Cancel. In that case the flag is not consulted.
        /// </summary>
        void InitializationComplete(bool success)
        {
            if (!success)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Proces inicializacji zakończony błędem!", "Bląd!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                DialogResult = System.Windows.Forms.DialogResult.Abort;
                return;
            }
    
            if (ABORT_FLAG)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Proces inicializacji zakończony błędem! Program nie może być uruchomiony.", "Ostrzeżenie!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = System.Windows.Forms.DialogResult.Abort;
            }
            else
                DialogResult = DialogResult.OK;
        }

        #region Funkcje robocze

        /// <summary>
        /// Returns true on success and false after a handled iKsorisException. Any other exception
        /// propagates to the loop's catch in InitializeAll. The 240 command timeout is set before
        /// connecting, and afterwards the parameters iDB actually holds are copied into
        /// ConfigRaporty.
        /// </summary>
        bool connectToDatabase()
        {
            try
            {
                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_COMMANDTIMEOUT = 240;
                
                iDB.instance.connect();

                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_Server = iDB.instance.Serwer;
                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_Login = iDB.instance.User;
                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_Password = iDB.instance.Pass;
                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_Database = iDB.instance.Database;
                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_Port = iDB.instance.Port;
                AlraRel.iKSORIS.Raporty.ConfigRaporty.DB_SSL = iDB.instance.Ssl;

                return true;
            }
            catch (Common.Exceptions.iKsorisException ex)
            {
                Invoke(new ShowExceptionDelegate(showError), ex);
                ex.log();

                // The setup dialog runs on the UI thread and its result comes back through Invoke.
                // Any result other than OK stops the retry loop.
                if ((DialogResult)Invoke(new ShowDatabaseSetupDelegate(ShowDatabaseSetup), ex.UserMessage) != System.Windows.Forms.DialogResult.OK)
                {
                    ABORT_FLAG = true;
                }
                return false;
            }
        }

        void updateTranslations()
        {
            try
            {
                TranslatorExtension.RefreshDictionary();
            }
            catch (AlraRel.iKSORIS.Common.Exceptions.iKsorisException ex)
            {
                ex.log();
            }
        }

        /// <summary>
        /// Every failure here aborts startup. Unexpected exception types are wrapped in
        /// iKsorisException so they are logged like the others, while a DBException is shown but
        /// not logged.
        /// </summary>
        void loadSettings()
        {
            try
            {
                Common.AppCore.InitConfig();
            }
            catch (Common.Exceptions.iKsorisException ex)
            {
                ex.log();
                ABORT_FLAG = true;
                Invoke(new ShowExceptionDelegate(showError), ex);
            }
            catch (Common.Database.DBException ex)
            {
                ABORT_FLAG = true;
                Invoke(new ShowExceptionDelegate(showError), ex);
            }
            catch (Exception ex)
            {
                var ex2 = new Common.Exceptions.iKsorisException("Błąd podczas ładowania ustawień", "Błąd podczas ładowania ustawień", ex);
                ex2.log();
                ABORT_FLAG = true;
                Invoke(new ShowExceptionDelegate(showError), ex2);
            }
        }

        private void loadDaneFirmy()
        {
            try
            {
                Common.DaneFirmy.Refresh();
            }
            catch (Common.Exceptions.iKsorisException ex)
            {
                ABORT_FLAG = true;
                ex.log();
                Invoke(new ShowExceptionDelegate(ShowException), ex);
            }
        }

        private void SprawdzZgodnoscBazyDanych()
        {

        }

        /// <summary>
        /// Any failure, whatever its type, aborts startup. Non-iKsoris errors are wrapped so they
        /// can be logged.
        /// </summary>
        private void loadFilterData()
        {
            try
            {
                FilterManager.Initialize();
            }
            catch (Common.Exceptions.iKsorisException ex)
            {
                ABORT_FLAG = true;
                ex.log();
                Invoke(new ShowExceptionDelegate(ShowException), ex);
            }
            catch (Exception ex)
            {
                ABORT_FLAG = true;
                var ex2 = new Common.Exceptions.iKsorisException("Błąd podczas ładowania filtrów", ex.Message, ex);
                ex2.log();
                Invoke(new ShowExceptionDelegate(ShowException), ex2);
            }
        }

        /// <summary>
        /// A non-null result from CheckUpdates means an update is offered. Users who are not
        /// administrators get an extra warning in the message. The answer is collected on the UI
        /// thread through Invoke. On Yes, the progress and completion handlers are attached before
        /// DownloadUpdate starts.
        /// </summary>
        void checkNewerVersion()
        {
            try
            {
                var updater = new iKsorisUpdater();
                var info = updater.CheckUpdates();

                if (info != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Dostępna jest nowa wersja: " + info.wersja + " \r\n");
                    sb.AppendLine(string.Empty);
                    if (!IsUserAdministrator())
                    {
                        sb.AppendLine("UWAGA! Nie posiadasz uprawnień administratora !!");
                        sb.AppendLine(string.Empty);
                        sb.AppendLine("Jeżeli znasz hasło administratora możesz kontynuować, w przeciwnym wypadku prosimy: ");
                        sb.AppendLine(" - skontaktować się z Działem Informatycznym (informatykiem)");
                        sb.AppendLine(" - lub pomocą techniczną systemu iKsoris!");
                        sb.AppendLine(string.Empty);
                    }
                    sb.AppendLine("Czy chcesz pobrać i zainstalować aktualizację ?");
                    if ((bool)Invoke(new AskDelegate(Ask), sb.ToString(), string.Empty))
                    {
                        updater.DownloadCompleted += updater_DownloadCompleted;
                        updater.DownloadProgress += updater_DownloadProgress;
                        updater.DownloadUpdate(info);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error in the update check is shown as a plain message, and initialization
                // continues.
                XtraMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns false if the role check throws, so on failure the user is treated as
        /// non-administrator and sees the warning.
        /// </summary>
        public bool IsUserAdministrator()
        {
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                //get the authorization level of the current user
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception)
            //catch any generalized Exceptions thrown by security related checks/requests
            {
                return false;
            }
        }

        void updater_DownloadProgress(int progress)
        {
            SetStatus("Pobieranie nowej wersji... " + progress.ToString() + "%");
        }

        /// <summary>
        /// On success it starts the downloaded file named in the DownloadInfo carried by UserState,
        /// then exits the application. On error the event is ignored.
        /// </summary>
        void updater_DownloadCompleted(System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                var info = (DownloadInfo)e.UserState;
                Process.Start(info.filename);
                Application.Exit();
            }
        }

        /// <summary>
        /// Safe to call from either thread. Off the UI thread it re-posts itself with BeginInvoke
        /// and returns without waiting, so the label updates a moment later.
        /// </summary>
        void SetStatus(string status)
        {
            if (lAkcja.InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => { SetStatus(status); }));
                return;
            }
            lAkcja.Text = status;
        }

        void ShowException(Exception ex)
        {
            // The exact type is compared, so a subclass of iKsorisException takes the plain
            // message box path instead of its own Show.
            if (ex.GetType().Equals(typeof(Common.Exceptions.iKsorisException)))
                ((Common.Exceptions.iKsorisException)ex).Show(this);
            else
                DevExpress.XtraEditors.XtraMessageBox.Show(this, ex.Message, "Bląd!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        #region Wywołanie funkcji z poziomu delegatów

        delegate void ShowExceptionDelegate(Exception ex);
        /// <summary>
        /// ShowExceptionDelegate binds to this Exception overload, which shows only the Message.
        /// </summary>
        private void showError(Exception ex)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(this, ex.Message, "Bląd!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void showWarning(string msg)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(this, msg, "Ostrzeżenie!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        private void showError(string msg)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(this, msg, "Bląd!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        private void showError(DBResult dbResult)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(this, dbResult.Message, "Bląd!", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        delegate void ShowWarningDelegate(string msg);
        delegate void ShowErrorDelegate(string msg);

        delegate void SetStatusDelegate(string status);

        /// <summary>
        /// Must run before connectToDatabase, which connects with whatever values iDB holds.
        /// </summary>
        private void initializeConnectToDatabase()
        {
            iDB.instance.Serwer = Config.DB_Server;
            iDB.instance.User = Config.DB_Login;
            iDB.instance.Pass = Config.DB_Password;
            iDB.instance.Database = Config.DB_Database;
            iDB.instance.Port = Config.DB_Port;
            iDB.instance.Ssl = Config.DB_SSL;
        }

        DialogResult ShowDatabaseSetup(string message)
        {
            // The dialog is modal and owned by this form. It is disposed once closed, and its
            // result returns to the worker through Invoke.
            using (DatabasePropertiesForm databaseForm = new DatabasePropertiesForm(message))
            {
                return databaseForm.ShowDialog(this);
            }
        }


        delegate DialogResult ShowDatabaseSetupDelegate(string message);
        delegate DialogResult ShowKodStanowiskaDelegate(string message);

        private bool Ask(string message, string question)
        {
            var txt = message + question;
            // Message and question are joined into one text. The result is true only for Yes.
            return DevExpress.XtraEditors.XtraMessageBox.Show(this, txt, "Pytanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes;
        }

        delegate bool AskDelegate(string message, string question);

        #endregion

        /// <summary>
        /// Starting the worker from Shown ensures the window handle exists, which Invoke and
        /// BeginInvoke need.
        /// </summary>
        private void InitializationForm_Shown(object sender, EventArgs e)
        {
            backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            InitializeAll(sender as BackgroundWorker);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ReportProgress(e.ProgressPercentage);
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            InitializationComplete(!e.Cancelled && e.Error == null);
        }

        /// <summary>
        /// Only requests a stop. It takes effect at the next flag check, so a step already running
        /// finishes first.
        /// </summary>
        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            ABORT_FLAG = true;
        }

    }



}
