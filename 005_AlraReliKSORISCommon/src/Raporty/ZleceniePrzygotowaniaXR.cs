/*
 * Builds a printable report for one preparation order. The order's line items become the data
 * source, the header band gets a title and a table of column headings, and the detail band gets
 * one row bound to each item's product name and quantity. The constructor registers the title
 * translation that GenerateRaport later looks up by key. DokumentPrintFull prints the report on a
 * separate thread.
 */
using System.Threading;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.XtraReports;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using Npgsql;
using AlraRel.Tools.Forms;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Raporty
{
    public class ZleceniePrzygotowaniaXR : RBase
    {

        /// <summary>
        /// The order whose Pozycje supply the rows and whose NumerZewnetrzny, when present, is
        /// added to the title.
        /// </summary>
        private ZleceniePrzygotowania _Zlecenie;

        public ZleceniePrzygotowaniaXR(ZleceniePrzygotowania zlecenie)
        {
            _Zlecenie = zlecenie;
            AddTranslations();
        }

        private void AddTranslations()
        {
            Translations.Add("Zlecenie przygotowania", new TranslationItem { Default = "Zlecenie przygotowania", ToTranslate = "{zlecenie_przygotowania}" });
        }

        public override void GenerateRaport()
        {
            // The order's items are assigned as the data source before the base generation runs.
            base.DataSource = _Zlecenie.Pozycje;
            base.GenerateRaport();

            // For example, NumerZewnetrzny "123" gives the translated title followed by " nr 123",
            // while a null or empty number leaves the plain title.
            string reportName = Translations["Zlecenie przygotowania"].ToString();
            if (!string.IsNullOrEmpty(_Zlecenie.NumerZewnetrzny))
            {
                reportName += " nr " + _Zlecenie.NumerZewnetrzny;
            }
            pNazwaRaportu.Value = reportName;

            // Header and data cells take their widths from this one map, so the heading columns
            // stay the same widths as the data columns; the "towar" key also names the fill column
            // in both rows.
            Dictionary<string, float> widths = new Dictionary<string, float>()
            {
                {"towar",130 },
                {"ilosc",80 }
            };

            ExtendedXRTable tableHeader = new ExtendedXRTable();
            tableHeader.BeginInit();
            tableHeader.WidthF = PageUsableWidth;
            ExtendedXRTableRow rowHeader = new ExtendedXRTableRow();
            tableHeader.Rows.Add(rowHeader);
            AddHeaderCell(rowHeader, "Produkt", Style_TableHeader, TextAlignment.MiddleCenter, widths["towar"]);
            AddHeaderCell(rowHeader, "Ilość", Style_TableHeader, TextAlignment.MiddleCenter, widths["ilosc"]);

            rowHeader.SetColumnFill("towar");

            // The heading table is placed at the position GetCurrentTop returns for the header
            // band.
            tableHeader.TopF = GetCurrentTop(_ReportHeaderBand);
            tableHeader.EndInit();
            _ReportHeaderBand.Controls.Add(tableHeader);

            ExtendedXRTable table = new ExtendedXRTable();
            table.BeginInit();
            table.WidthF = PageUsableWidth;
            ExtendedXRTableRow rowData = new ExtendedXRTableRow();
            table.Rows.Add(rowData);

            rowData.HeightF = 1;
            _DetailBand.HeightF = 1;

            // Each detail row shows the item's Towar.Nazwa and Ilosc, using the same widths as the
            // headings above.
            AddDataBindCell(rowData, "Towar.Nazwa", "", Style_TableData, TextAlignment.MiddleRight, widths["towar"]);
            AddDataBindCell(rowData, "Ilosc", "", Style_TableData, TextAlignment.MiddleRight, widths["ilosc"]);

            rowData.SetColumnFill("towar");

            table.EndInit();
            _DetailBand.Controls.Add(table);

        }

        public void DokumentPrintFull(string printerName)
        {
            // The method returns as soon as the thread starts. The printer name is passed as the
            // thread argument and turned back into a string with ToString.
            Thread X = new System.Threading.Thread(new ParameterizedThreadStart(delegate (object args)
            {
                try
                {
                    this.Print(args.ToString());
                }
                catch (System.Exception)
                {
                    // Print errors are not passed back to the caller.
                }
                return;
            }));
            X.Start(printerName);
        }


    }
}
