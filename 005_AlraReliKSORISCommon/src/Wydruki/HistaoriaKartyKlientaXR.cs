/*
 * Builds and prints a DevExpress report listing client card history entries, one table row per
 * entry. The constructor stores the list and registers the translation entries. GenerateRaport
 * binds the list as DataSource, runs the base generation, sets the title, then adds a header table
 * to the report header band and a bound single-row table to the detail band. The detail band
 * repeats for each list item. DokumentPrintFull must be called after GenerateRaport, because
 * before that the report has no data or tables.
 */
using System.Collections.Generic;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.XtraReports;

namespace AlraRel.iKSORIS.Common.Wydruki
{
    public class HistaoriaKartyKlientaXR : RBase
    {
        /// <summary>
        /// The list is kept by reference and bound only in GenerateRaport, so changes made to it
        /// before then appear in the printout.
        /// </summary>
        private List<KartaKlientaHistoria> _Historia;

        public HistaoriaKartyKlientaXR(List<KartaKlientaHistoria> historia)
        {
            _Historia = historia;
            // Runs in the constructor so the "Historia karty klienta" entry exists before
            // GenerateRaport reads it.
            AddTranslations();
        }

        /// <summary>
        /// Each entry pairs Default text with a ToTranslate token. The two keys that may already be
        /// present are overwritten in place; "Historia karty klienta" is added with Add.
        /// </summary>
        private void AddTranslations()
        {
            if (Translations.ContainsKey("TypWydruku"))
            {
                Translations["TypWydruku"].Default = "Wydruk";
                Translations["TypWydruku"].ToTranslate = "{wydruk}";
            }
            else
            {
                Translations.Add("TypWydruku", new TranslationItem { Default = "Wydruk", ToTranslate = "{wydruk}" });
            }
            if (Translations.ContainsKey("Wygenerowany w dniu"))
            {
                Translations["Wygenerowany w dniu"].Default = "Wydruk wygenerowany w dniu";
                Translations["Wygenerowany w dniu"].ToTranslate = "{wydruk_wygenerowany_w_dniu}";
            }
            else
            {
                Translations.Add("Wygenerowany w dniu", new TranslationItem { Default = "Wydruk wygenerowany w dniu", ToTranslate = "{wydruk_wygenerowany_w_dniu}" });
            }
            Translations.Add("Historia karty klienta", new TranslationItem { Default = "Historia karty klienta", ToTranslate = "{historia_karty_klienta}" });
        }

        public override void GenerateRaport()
        {
            // The data source is assigned before the base generation runs, and the title parameter
            // is filled after it.
            DataSource = _Historia;
            base.GenerateRaport();
            pNazwaRaportu.Value = Translations["Historia karty klienta"].ToString();

            // One width table feeds both header and body cells under the same keys, so each header
            // cell lines up with its data column. The widths sum to 550.
            Dictionary<string, float> hColumnWidths = new Dictionary<string, float>()
            {
                { "data", 110 },
                { "operacja", 130 },
                { "dokument", 130 },
                { "punkty", 50 },
                { "kwota", 50 },
                { "opis", 80 },
            };

            ExtendedXRTable tableHeader = new ExtendedXRTable();
            tableHeader.BeginInit();
            // Both tables span PageUsableWidth.
            tableHeader.WidthF = PageUsableWidth;

            //Header table
            ExtendedXRTableRow headerRow = new ExtendedXRTableRow();
            tableHeader.Rows.Add(headerRow);

            AddHeaderCell(headerRow, "Data", Style_TableHeader, TextAlignment.MiddleCenter, hColumnWidths["data"]);
            AddHeaderCell(headerRow, "Operacja", Style_TableHeader, TextAlignment.MiddleCenter, hColumnWidths["operacja"]);
            AddHeaderCell(headerRow, "Dokument", Style_TableHeader, TextAlignment.MiddleCenter, hColumnWidths["dokument"]);
            AddHeaderCell(headerRow, "Punkty", Style_TableHeader, TextAlignment.MiddleCenter, hColumnWidths["punkty"]);
            AddHeaderCell(headerRow, "Kwota", Style_TableHeader, TextAlignment.MiddleCenter, hColumnWidths["kwota"]);
            // The last argument tags the description column as "opis", and SetColumnFill on both
            // rows names that same column.
            AddHeaderCell(headerRow, "Opis", Style_TableHeader, TextAlignment.MiddleCenter, hColumnWidths["opis"], "opis");
            headerRow.SetColumnFill("opis");
            // The vertical position comes from GetCurrentTop on the report header band and is set
            // before EndInit.
            tableHeader.TopF = GetCurrentTop(_ReportHeaderBand);
            tableHeader.EndInit();
            _ReportHeaderBand.Controls.Add(tableHeader);

            ExtendedXRTable tableBody = new ExtendedXRTable();
            tableBody.BeginInit();
            tableBody.WidthF = PageUsableWidth;

            //Body table
            ExtendedXRTableRow bodyTable = new ExtendedXRTableRow();
            tableBody.Rows.Add(bodyTable);
            // The row and the detail band are both given the minimal height of 1.
            bodyTable.HeightF = 1;

            _DetailBand.HeightF = 1;

            // Dates print as day.month.year hour:minute on a 24-hour clock. The dotted binding
            // paths Operacja.Nazwa and Dokument.NumerPelny read values from related objects of
            // each entry. Every data cell is right-aligned while the header cells are centred.
            AddDataBindCell(bodyTable, "DataUtworzenia", "{0:dd.MM.yyyy HH:mm}", Style_TableData, TextAlignment.MiddleRight, hColumnWidths["data"]);
            AddDataBindCell(bodyTable, "Operacja.Nazwa", "", Style_TableData, TextAlignment.MiddleRight, hColumnWidths["operacja"]);
            AddDataBindCell(bodyTable, "Dokument.NumerPelny", "", Style_TableData, TextAlignment.MiddleRight, hColumnWidths["dokument"]);
            AddDataBindCell(bodyTable, "Punkty", "", Style_TableData, TextAlignment.MiddleRight, hColumnWidths["punkty"]);
            AddDataBindCell(bodyTable, "Kwota", "", Style_TableData, TextAlignment.MiddleRight, hColumnWidths["kwota"]);
            AddDataBindCell(bodyTable, "Opis", "", Style_TableData, TextAlignment.MiddleRight, hColumnWidths["opis"], "opis");
            bodyTable.SetColumnFill("opis");

            tableBody.EndInit();
            _DetailBand.Controls.Add(tableBody);
        }

        /// <summary>
        /// Printing runs on a new thread, so this returns before the job is spooled, and any
        /// exception from Print is caught and traced on that thread, not passed to the caller.
        /// </summary>
        public void DokumentPrintFull(string printerName)
        {
             // The printer name is passed as the thread's start argument and read back with
             // args.ToString(). The thread is created with default settings, so it is a foreground
             // thread and a closing process waits for the print to finish.
             new System.Threading.Thread(delegate (object args)
            {
                try
                {
                    this.Print(args.ToString());
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                }
            }).Start(printerName);
        }

    }
}
