/*
 * Lets the user choose an installed printer, a copy count and a copies-only option, then prints
 * every document in Dokumenty on a background thread. Print checks the printer choice, swaps the
 * button states and starts PrintStart on a new thread. PrintStart sends log lines and its outcome
 * back to the UI thread through Invoke and the private delegates. PrintEndSuccess, PrintEndError
 * and PrintEndFailure restore the buttons. Cancelling or closing aborts the worker and waits up to
 * one second for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Exceptions;
using System.Drawing.Printing;
using System.Threading;
using AlraRel.DevExpressTools.Forms;

namespace AlraRel.iKSORIS.Raporty.Dokumenty
{
    public partial class DokumentyDrukujForm : DevForm
    {
        /// <summary>
        /// The three delegate shapes match the Invoke targets: no arguments, an iKsorisException,
        /// or a string.
        /// </summary>
        private delegate void SimpleDelegate();
        private delegate void ErrorDelegate(iKsorisException iex);
        private delegate void LogDelegate(string message);
        /// <summary>
        /// Holds the one print worker; Print replaces it, and cancel or closing aborts it.
        /// </summary>
        private Thread printThread = null;
        /// <summary>
        /// Starts empty, so printing with no documents goes straight to the success message.
        /// </summary>
        public List<Dokument> Dokumenty { get; set; } = new List<Dokument>();

        public DokumentyDrukujForm()
        {
            InitializeComponent();
            foreach (String printer in PrinterSettings.InstalledPrinters)
            {
                cbDrukarka.Properties.Items.Add(printer);
               
            }
            // A new PrinterSettings is used here to read the default printer's name, which is
            // preselected in the combo.
            var settings = new PrinterSettings();
            if (settings.PrinterName != String.Empty)
            {
                cbDrukarka.SelectedItem = settings.PrinterName;
            }
            DoTranslate();
        }

        private void DoTranslate()
        {
            gbUstawienia.Text = "{ustawienia}".Translate("Ustawienia");
            cbTylkoKopie.Properties.Caption = "{drukuj_tylko_kopie}".Translate("Drukuj tylko kopie");
            labelControl2.Text = "{liczba_kopii}".Translate("Liczba kopii");
            labelControl1.Text = "{drukarka}".Translate("Drukarka");
            btnDrukuj.Text = "{^drukuj}".Translate("DRUKUJ");
            btnAnuluj.Text = "{anuluj}".Translate("Anuluj");
            this.Text = "{wydruk_dokumentow}".Translate("Wydruk dokumentów");
        }

        private void Print()
        {
            // An index below zero means no printer is selected, so nothing starts.
            if (cbDrukarka.SelectedIndex < 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "{prosze_wybrac_drukarke}".Translate("Proszę wybrać drukarkę"), "{blad}".Translate("Błąd"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            teLog.Text = String.Empty;
            // Only cancel stays usable while printing; each end handler and cancel swap the
            // buttons back.
            btnAnuluj.Enabled = true;
            btnDrukuj.Enabled = false;
            if (printThread != null && printThread.IsAlive)
            {
                printThread.Abort();
                printThread.Join(1000);
            }
            printThread = new Thread(PrintStart);
            printThread.Start();
        }

        private void PrintStart()
        {
            try
            {
                foreach (var dokument in Dokumenty)
                {
                    // Invoke runs Log on the UI thread and waits until the line is written.
                    this.Invoke(new LogDelegate(Log), new object[] { "Drukowanie dokumentu: " + dokument.NumerPelny });
                    using (var XrDokument = DokumentXR.CreateDokument(dokument, dokument.DomyslnyWzorzec))
                    {
                        // A document for which CreateDokument returns null gets only its log line
                        // and no printout.
                        if (XrDokument != null)
                        {
                            // Copy numbers run from 1 to the count, plus one when copies-only is
                            // checked; for example, a count of 2 gives 1,2 unchecked and 2,3
                            // checked.
                            for (int i = 1; i <= speLiczbaKopii.Value; i++)
                            {
                                if (XrDokument.ParamX_Kopia != null)
                                    XrDokument.ParamX_Kopia.Value = i + (cbTylkoKopie.Checked ? 1 : 0);
                                // The report is rebuilt after each copy number change, so every
                                // printout carries its own number.
                                XrDokument.CreateDocument();
                                XrDokument.PrintingSystem.ShowMarginsWarning = false;
                                XrDokument.Print(cbDrukarka.Text);
                            }
                        }
                    }
                }
                // Success is reported only after all documents and copies have been sent.
                this.Invoke(new SimpleDelegate(PrintEndSuccess));
            }
            catch (iKsorisException ex)
            {
                ex.log();
                this.Invoke(new ErrorDelegate(PrintEndError), ex);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // For other exceptions, only the message text reaches the user.
                this.Invoke(new LogDelegate(PrintEndFailure), ex.Message);
            }
        }

        private void PrintEndFailure(string message)
        {
            DevExpress.XtraEditors.XtraMessageBox.Show(this, message, "{blad}".Translate("Błąd"),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            btnAnuluj.Enabled = false;
            btnDrukuj.Enabled = true;
        }

        private void Log(string message)
        {
            teLog.Text += (message + Environment.NewLine);
            // Refresh repaints the log at once instead of waiting for the next paint.
            teLog.Refresh();
        }

        private void PrintEndSuccess()
        {
            teLog.Text += "DRUKOWANIE ZAKOŃCZONE";
            btnAnuluj.Enabled = false;
            btnDrukuj.Enabled = true;
        }

        private void PrintEndError(iKsorisException iex)
        {
            iex.Show(this);
            btnAnuluj.Enabled = false;
            btnDrukuj.Enabled = true;
        }

        private void btnDrukuj_Click(object sender, EventArgs e)
        {
            Print();
        }

        private void ZamowieniaForm2_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (printThread != null)
            {
                printThread.Abort();
                printThread.Join(1000);
            }
        }

        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            if (printThread != null)
            {
                printThread.Abort();
                printThread.Join(1000);
            }
            // The abort path invokes nothing, so this handler updates the log and buttons itself.
            teLog.Text += "WYDRUK PRZERWANY PRZEZ UŻYTKOWNIKA";
            btnAnuluj.Enabled = false;
            btnDrukuj.Enabled = true;
        }
    }
}
