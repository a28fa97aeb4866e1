/*
 * Lists documents that match the filter panel's criteria and lets the user view, print or
 * batch-print them. Loading happens on a background thread started by Load or by applying the
 * filter. The thread fetches the collection into the shared dokumenty field, then marshals back to
 * the UI thread with Invoke, where the grid is rebound and the loading panel hidden. Selection
 * changes in the grid enable or disable buttons and context-menu items according to the document
 * and the logged-in employee's permissions. Single-document printing goes to the printer named by
 * a fresh PrinterSettings, normally the system default.
 */
using System;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using AlraRel.DevExpressTools.Forms;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using AlraRel.iKSORIS.Common;
using Dokument = AlraRel.iKSORIS.Common.Dokumenty.Dokument;

namespace AlraRel.iKSORIS.Raporty.Dokumenty {
    public partial class DokumentyPrzegladForm2 : DevForm {
        /// <summary>
        /// Signatures used with Invoke so the worker thread can run the completion handlers on the
        /// UI thread.
        /// </summary>
        private delegate void SimpleDelegate();
        private delegate void ErrorDelegate(iKsorisException iex);

        /// <summary>
        /// Written by the worker thread and read on the UI thread only after Invoke. If a load
        /// fails, it keeps the previous collection, which the error path rebinds.
        /// </summary>
        private DokumentyCollection dokumenty = new DokumentyCollection();
        /// <summary>
        /// Holds the latest load thread, so a new Reload or closing the form can abort a load still
        /// running.
        /// </summary>
        private Thread refreshThread;

        /// <summary>
        /// The filter is initialised here, before Load starts the first Reload, whose worker thread
        /// reads the filter's Filter property.
        /// </summary>
        public DokumentyPrzegladForm2() {
            InitializeComponent();
            dokumentyFilterUC21.InitFilter();
            dokumentyGridUC21.OnDokumentChangedEvent += dokumentyGridUC21_OnDokumentChangedEvent;
            dokumentyGridUC21.OnContextMenuItemClickedEvent += dokumentyGridUC21_OnContextMenuItemClickedEvent;
            DoTranslate();
        }
        
        /// <summary>
        /// Each key falls back to its Polish text and replaces the text set in the designer.
        /// </summary>
        private void DoTranslate() {
            Text = "{przeglad_dokumentow}".Translate("Przegląd dokumentów");
            btnDrukujDokument.Text = "{drukuj}".Translate("Drukuj");
            btnSzczegoly.Text = "{szczegoly}".Translate("Szczegóły");
            btnPrzejdzDo.Text = "{przejdz_do}".Translate("Przejdź do");
            btnDrukujZaznaczone.Text = "{drukuj_zaznaczone}".Translate("Drukuj zaznaczone");
            btnZamknij.Text = "{zamknij}".Translate("Zamknij");
        }

        /// <summary>
        /// A null document means no row is under the menu, so nothing runs. Only the details and
        /// print items are handled here; other item names fall through the switch.
        /// </summary>
        private void dokumentyGridUC21_OnContextMenuItemClickedEvent(Dokument dokument, ItemClickEventArgs e) {
            if (dokument == null)
            {
                return;
            }

            switch (e.Item.Name) {
                case "barItemSzczegoly":
                    Szczegoly(dokument);
                    break;
                case "barItemDrukujDokument":
                    DrukujAutomatycznie(dokument);
                    break;
            }
        }

        private void dokumentyGridUC21_OnDokumentChangedEvent(Dokument dokument) {
            UstawPrzyciski(dokument);
        }

        /// <summary>
        /// With no document, only the two toolbar buttons are disabled and the menu items keep
        /// their last state. Edit needs CzyEdycjaMozliwa plus either "edycja-zawsze", or
        /// "edycja-z-dnia" with an issue date of today. For example, a document issued yesterday
        /// with only "edycja-z-dnia" leaves edit disabled.
        /// </summary>
        private void UstawPrzyciski(Dokument dokument) {
            if (dokument is null)
            {
                btnSzczegoly.Enabled = false;
                btnDrukujDokument.Enabled = false;
                return;
            }

            btnSzczegoly.Enabled = true;
            btnDrukujDokument.Enabled = true;
            dokumentyGridUC21.Menu.Manager.Items["barItemEdytuj"].Enabled = dokument.CzyEdycjaMozliwa() 
                && (Pracownik.Zalogowany.HasUprawnienie("dokumenty", "edycja-zawsze") 
                || (Pracownik.Zalogowany.HasUprawnienie("dokumenty", "edycja-z-dnia") && dokument.DataWystawienia == DateTime.Today));
            dokumentyGridUC21.Menu.Manager.Items["barItemDrukujDokument"].Enabled = Pracownik.Zalogowany.HasUprawnienie("dokumenty", "wydruk") && PrinterManager.IsDocumentPrinters;
            dokumentyGridUC21.Menu.Manager.Items["barItemDrukujBilety"].Enabled = PrinterManager.IsTicketPrinters && Pracownik.Zalogowany.HasUprawnienie("dokumenty", "wydruk_biletow");
            dokumentyGridUC21.Menu.Manager.Items["barItemFiskalizuj"].Enabled = PrinterManager.IsFiscalPrinter && Pracownik.Zalogowany.HasUprawnienie("dokumenty", "fiskalizacja_reczna") && dokument.CzyOpcjaFiskalizacja();
            // Duplicates are offered only for document type ids 2 and 3.
            dokumentyGridUC21.Menu.Manager.Items["barItemWystawDuplikat"].Enabled = Pracownik.Zalogowany.HasUprawnienie("dokumenty", "duplikat")
                && (dokument.IdTypuDokumentu == 2 || dokument.IdTypuDokumentu == 3);
            dokumentyGridUC21.Menu.Manager.Items["barItemDrukujZestawienia"].Enabled = PrinterManager.IsDocumentPrinters;
        }

        private void Szczegoly(Dokument dokument) {
            using (DokumentDetailsForm2 f = new DokumentDetailsForm2())
            {
                f.Dokument = dokument;
                f.ShowDialog(this);
            }
        }

        /// <summary>
        /// Renders the document with its default template and prints one copy. If the default
        /// printer name is empty, it returns without printing or any message.
        /// </summary>
        private void DrukujAutomatycznie(Dokument dokument) {
            DokumentXR report = DokumentXR.CreateDokument(dokument, dokument.DomyslnyWzorzec);
            report.CreateDocument();

            var settings = new PrinterSettings();
            if (!String.IsNullOrEmpty(settings.PrinterName)) {
                report.DokumentPrint(settings.PrinterName, 1);
            }
        }
                   
        /// <summary>
        /// The loading panel is shown first and hidden by either completion handler. A live
        /// previous thread is aborted and given up to 1000 ms to finish, so its late result is
        /// unlikely to overwrite the new one.
        /// </summary>
        private void Reload() {
            dokumentyGridUC21.GridView.ShowLoadingPanel();
            if (refreshThread != null && refreshThread.IsAlive) {
                refreshThread.Abort();
                refreshThread.Join(1000);
            }
            refreshThread = new Thread(ReloadStart);
            refreshThread.Start();
        }

        /// <summary>
        /// Runs on the worker thread, and Invoke blocks it until the UI handler returns. An aborted
        /// load is swallowed so it never calls back. Exceptions other than iKsorisException are not
        /// caught here.
        /// </summary>
        private void ReloadStart() {
            try {
                dokumenty = Dokument.GetData(dokumentyFilterUC21.Filter);
                Invoke(new SimpleDelegate(ReloadEndSuccess));
            } catch (iKsorisException iex) {
                iex.log();
                Invoke(new ErrorDelegate(ReloadEndError), new object[] { iex });
            } catch (ThreadAbortException) {
                // do nothing
            }
        }

        private void ReloadEndSuccess() {
            dokumentyGridUC21.Grid.DataSource = dokumenty;
            dokumentyGridUC21.GridView.HideLoadingPanel();
        }

        /// <summary>
        /// Shows the error, then rebinds the unchanged previous collection so the grid stays
        /// usable.
        /// </summary>
        private void ReloadEndError(iKsorisException iex) {
            iex.Show(this);
            dokumentyGridUC21.Grid.DataSource = dokumenty;
            dokumentyGridUC21.GridView.HideLoadingPanel();
        }

        private void ZamowieniaForm2_Load(object sender, EventArgs e) {
            Reload();
        }

        /// <summary>
        /// Setting DialogResult closes the form when it is shown modally.
        /// </summary>
        private void btnZamknij_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Aborts any load thread and waits for it with no timeout before the form goes away, so no
        /// Invoke targets a closed form.
        /// </summary>
        private void ZamowieniaForm2_FormClosing(object sender, FormClosingEventArgs e) {
            if (refreshThread != null) {
                refreshThread.Abort();
                refreshThread.Join();
            }
        }

        private void btnSzczegoly_Click(object sender, EventArgs e) {
            if (dokumentyGridUC21.AktualnyDokument != null) {
                Szczegoly(dokumentyGridUC21.AktualnyDokument);
            }
        }

        /// <summary>
        /// Prints one copy of the current row to the default printer; nothing happens if there is
        /// no row or no printer name.
        /// </summary>
        private void btnDrukujDokument_Click(object sender, EventArgs e) {
            var settings = new PrinterSettings();
            if (dokumentyGridUC21.AktualnyDokument != null) {
                if (!String.IsNullOrEmpty(settings.PrinterName)) {
                    dokumentyGridUC21.AktualnyDokument.DrukujXR(1, settings.PrinterName, false);
                }
            }
        }

        private void dokumentyFilterUC21_OnZastosujClickEvent() {
            Reload();
        }

        private void DokumentyPrzegladForm2_Activated(object sender, EventArgs e) {
        }

        private void btnPrzejdzDo_Click(object sender, EventArgs e) {
        }

        private void dokumentyGridUC21_OnDoubleClickEvent(Dokument dokument) {
            Szczegoly(dokument);
        }

        /// <summary>
        /// An empty selection is thrown as iKsorisException so it reaches the same log-and-show
        /// handler. Any other failure is wrapped in one with a generic print-error message.
        /// </summary>
        private void btnDrukujZaznaczone_Click(object sender, EventArgs e) {
            try
            {
                if (dokumentyGridUC21.WybraneDokumenty.Count == 0)
                {
                    throw new iKsorisException("Należy wybrać dokumenty do druku");
                }

                using (DokumentyDrukujForm frmDrukuj = new DokumentyDrukujForm())
                {
                    frmDrukuj.Dokumenty = dokumentyGridUC21.WybraneDokumenty;
                    frmDrukuj.ShowDialog(this);
                }
            }
            catch (iKsorisException iex)
            {
                iex.log();
                iex.Show(this);
            }
            catch (Exception ex)
            {
                var x = new iKsorisException("Błąd podczas wydruku", "Błąd podczas wydruku", ex);
                x.log();
                x.Show(this);
            }            
        }
    }
}
