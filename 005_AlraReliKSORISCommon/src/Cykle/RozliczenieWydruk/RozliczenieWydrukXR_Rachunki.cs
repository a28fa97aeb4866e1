/*
 * Builds a subreport that lists every position line of every receipt in one cycle. The constructor
 * binds the flattened lines as the data source and sets the title parameter. When the cycle has no
 * receipts, it sets a note, hides the detail and footer bands and returns. Otherwise it builds
 * three tables from one shared column-width map: a header row in the report header band, a bound
 * detail row, and a footer row totalling gross value. Each table is filled between BeginInit and
 * EndInit and then added to its band.
 */
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.Transpondery;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Cykle.RozliczenieWydruk
{
    class RozliczenieWydrukXR_Rachunki : RBaseSubreport
    {
        public RozliczenieWydrukXR_Rachunki(RozliczenieWydrukXR parent, Cykl cykl)
        {
            // Each receipt contributes its position lines, and the detail band repeats once per
            // line, so two receipts with three lines each print six rows. Fields such as
            // Dokument.NumerPelny reach back to the owning receipt.
            base.DataSource = cykl.Rachunki.SelectMany(r => r.PozycjeDokumentu);
            Param_Nazwa.Value = "Rachunki";

            // The test counts receipts, not lines, so receipts that have no positions still pass
            // it and the tables are built even though no detail rows print.
            if (cykl.Rachunki.Count == 0)
            {
                Param_UwagiDoTytulu.Value = "Brak rachunków";
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }

            //widtch colls
            var c = new Dictionary<string, float>
            {
                { "rachunek", 90 },
                { "stanowisko", 90 },
                { "pozycja", 45 },
                { "cena", 50 },
                { "ilosc", 50 },
                { "wartosc", 100 },
            };
            //header
            ExtendedXRTable mTable = new ExtendedXRTable();
            mTable.BeginInit();
            mTable.WidthF = (float)parent.PageUsableWidth;

            ExtendedXRTableRow trH = new ExtendedXRTableRow();
            mTable.Rows.Add(trH);

            // Widths come from the shared map so that header, detail and footer columns line up.
            // The extra name "pozycja" marks the cell that SetColumnFill targets below.
            AddHeaderCell(trH, "Rachunek.", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["rachunek"]);
            AddHeaderCell(trH, "Stanowisko", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["stanowisko"]);
            AddHeaderCell(trH, "Pozycja", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["pozycja"], "pozycja");
            AddHeaderCell(trH, "Cena", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["cena"]);
            AddHeaderCell(trH, "Ilość", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["ilosc"]);
            AddHeaderCell(trH, "Wartość", Style_TableHeader, DevExpress.XtraPrinting.TextAlignment.MiddleCenter, c["wartosc"]);

            trH.SetColumnFill("pozycja");
            // TopF is taken from GetCurrentTop for the header band before the table is added to
            // that band.
            mTable.TopF = GetCurrentTop(_ReportHeaderBand);
            mTable.EndInit();
            _ReportHeaderBand.Controls.Add(mTable);

            //detail
            ExtendedXRTable tableD = new ExtendedXRTable();
            tableD.BeginInit();
            tableD.WidthF = (float)parent.PageUsableWidth;

            ExtendedXRTableRow trD = new ExtendedXRTableRow();
            tableD.Rows.Add(trD);

            // Row and band both start at height 1 so the band adds no fixed blank space around the
            // bound cells.
            trD.HeightF = 1;
            _DetailBand.HeightF = 1;
            AddDataBindCell(trD, "Dokument.NumerPelny", "", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, c["rachunek"]);
            AddDataBindCell(trD, "Dokument.Stanowisko.Nazwa", "", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, c["stanowisko"]);
            AddDataBindCell(trD, "Nazwa", "", Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, c["pozycja"], "pozycja");
            // Money and quantity columns use the formats from DokumentXR and right alignment so
            // figures line up by digit.
            AddDataBindCell(trD, "CenaBrutto", DokumentXR.MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["cena"]);
            AddDataBindCell(trD, "Ilosc", DokumentXR.ILOSC_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["ilosc"]);
            AddDataBindCell(trD, "WartoscBrutto", DokumentXR.MONEY_FORMAT, Style_TableData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["wartosc"]);

            trD.SetColumnFill("pozycja");
            tableD.EndInit();
            _DetailBand.Controls.Add(tableD);

            //bottom
            DevExpress.XtraReports.UI.XRSummary summ = new DevExpress.XtraReports.UI.XRSummary()
            {
                Func = DevExpress.XtraReports.UI.SummaryFunc.Sum,
                Running = DevExpress.XtraReports.UI.SummaryRunning.Report
            };

            ExtendedXRTable tableF = new ExtendedXRTable();
            tableF.BeginInit();
            // The width is copied from the detail table so the footer's value cell sits under the
            // Wartość column.
            tableF.WidthF = tableD.WidthF;

            ExtendedXRTableRow trF = new ExtendedXRTableRow();
            tableF.Rows.Add(trF);

            // The label cell gets width 0 and is the fill column, so it takes the space left of
            // the value cell.
            AddDataCell(trF, "SUMA", Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleLeft, 0, "cellemptyleft");// placecholder na suma
            // With Func Sum and Running Report, the cell totals WartoscBrutto over every detail
            // row of this subreport; for example, lines of 10.00 and 5.50 give 15.50.
            var cellCzas = AddDataBindCell(trF, "WartoscBrutto", DokumentXR.MONEY_FORMAT, Style_SummaryData, DevExpress.XtraPrinting.TextAlignment.MiddleRight, c["wartosc"]);
            cellCzas.Summary = summ;

            trF.SetColumnFill("cellemptyleft");
            tableF.EndInit();
            _ReportFooterBand.Controls.Add(tableF);

        }
    }
}
