/*
 * Builds the documents section of the cash report. It reads the date range and the cashier or
 * station filter from the parent RKasowy, queries t_dokumenty joined with type, payment form,
 * station, employee and contractor data, and binds the rows as DataSource. Three ExtendedXRTable
 * instances are then built in code: a header, a detail row bound to result columns, and a footer
 * with report-wide sums. All three share one width map so their columns line up. The date column
 * appears only for a multi-day range, and the station column only when no station is selected.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Common.Raporty
{
    internal class RKasowy_Dokumenty : RBaseSubreport, ITranslatedReport
    {
        /// <summary>
		/// Inicjalizuje zawartość raportu
		/// </summary>
		public RKasowy_Dokumenty(RKasowy parent)
        {
            // Reuses the parent's translation dictionary, so every Translations[...] lookup below
            // depends on keys the parent has already filled.
            Translations = parent.Translations;

            DBQueryBuilder aQuery = new DBQueryBuilder();
            aQuery.AppendSelect("*");
            // When the Nazwa field is flagged as personal data, rows whose
            // kon_ograniczenieprzetwarzania is set get asterisks instead of the contractor name.
            // Otherwise the name is returned as is. Either way it comes back as nabywca, which the
            // Kontrahent detail cell binds to.
            if (Kontrahenci.DaneOsobowe.CzyPole("Nazwa"))
                aQuery.AppendSelect("CASE WHEN kon_ograniczenieprzetwarzania IS NULL THEN kod_nazwa ELSE '*****' END as nabywca");
            else
                aQuery.AppendSelect("kod_nazwa as nabywca");
            aQuery.AppendFrom(" t_dokumenty ");
            // INNER joins drop any document whose type, payment form or station row is missing.
            // The LEFT joins below keep documents that have no employee, contractor data,
            // contractor or country.
            aQuery.AppendJoin("INNER  JOIN t_dokumentytypy ON t_dokumenty.dok_idtypudokumentu = t_dokumentytypy.dot_id");
            aQuery.AppendJoin("INNER  JOIN t_dokumentyformyplatnosci ON t_dokumenty.dok_idformyplatnosci = t_dokumentyformyplatnosci.dof_id");
            aQuery.AppendJoin("INNER JOIN t_stanowiska ON t_dokumenty.dok_idstanowiska = t_stanowiska.stn_id ");
            aQuery.AppendJoin(" LEFT JOIN t_pracownicy ON t_dokumenty.dok_idpracownika = t_pracownicy.pra_id");
            aQuery.AppendJoin(" LEFT JOIN t_kontrahencidane ON t_dokumenty.dok_iddanychkontrahenta = t_kontrahencidane.kod_id");
            aQuery.AppendJoin(" LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id");
            aQuery.AppendJoin(" LEFT JOIN t_kraje ON t_kontrahencidane.kod_idkraju = t_kraje.kra_id");

            // Both bounds are cast to dates and BETWEEN includes both ends, so with DataOd equal
            // to DataDo the whole of that day is listed.
            aQuery.AppendWhere("dok_datawystawienia BETWEEN Date(:DataOd) AND Date(:DataDo)");
            // Only documents whose type id is in this fixed list are reported.
            aQuery.AppendWhere("dok_idtypudokumentu IN (1,2,3,7,8,18,19,20,21,22,23,25,26,27,28,29)");
            aQuery.AppendOrderBy("dok_id");

            // The filters exclude each other and are checked in order: a single cashier wins over
            // a station, and a station over a cashier list. With all three null, documents of
            // every employee and station in the range are listed.
            if (parent.Kasjer != null)
            {
                aQuery.AppendWhere("dok_idpracownika = :IdPracownika");
                aQuery.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(parent.Kasjer.Id));
            }
            else if (parent.Stanowisko != null)
            {
                aQuery.AppendWhere("dok_idstanowiska = :IdStanowiska");
                aQuery.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(parent.Stanowisko.Id));
            }
            else if (parent.Kasjerzy != null)
            {
                aQuery.AppendWhere("dok_idpracownika =ANY(:Kasjerzy)");
                // All ids go in one array parameter matched with =ANY, so the query text stays the
                // same whatever the list length.
                aQuery.SetParamValue("Kasjerzy", DBHelper.ParseIntArrayToDB(parent.Kasjerzy.Select(p => p.Id).ToArray()));
            }
            aQuery.SetParamValue("DataOd", DBHelper.ParseDateToDB(parent.DataOd));
            aQuery.SetParamValue("DataDo", DBHelper.ParseDateToDB(parent.DataDo));
            string query = aQuery.GetQuery(false);
            DataSet aDataSet_Dane = (DataSet)iDB.instance.Query(query, "Dokumenty").Result;
            DataSource = aDataSet_Dane.Tables["Dokumenty"];
            Param_Nazwa.Value = Translations["Dokumenty"].ToString();
            // With no rows, only the remark is set and the detail and footer bands are hidden.
            // Returning here also skips the header table, so the section shows just its title and
            // remark.
            if (aDataSet_Dane.Tables["Dokumenty"].Rows.Count == 0)
            {
                Param_UwagiDoTytulu.Value = Translations["Brak dokumentów"].ToString();
                _DetailBand.Visible = false;
                _ReportFooterBand.Visible = false;
                return;
            }
            // Fixed widths shared by header, detail and footer. The Kontrahent column has no entry
            // and takes the width left over through SetColumnFill.
            Dictionary<string, float> aColumnWidth = new Dictionary<string, float> {
                { "data", 70.0f },
                { "godzina", 45.0f },
                { "typ", 45.0f },
                { "numer", 110.0f },
                { "platnosc", 90.0f },
                { "stanowisko", 90.0f },
                { "wartosc", 70.0f },
                { "bilans", 70.0f }
            };

            XtraReports.ExtendedXRTable aHeaderTable = new XtraReports.ExtendedXRTable();
            aHeaderTable.BeginInit();
            aHeaderTable.WidthF = parent.PageUsableWidth;
            XtraReports.ExtendedXRTableRow aHeaderRow = new XtraReports.ExtendedXRTableRow();
            aHeaderTable.Rows.Add(aHeaderRow);

            // The date column is added only when the range covers more than one day. The matching
            // detail cell below uses the same test, so header and detail keep the same column set.
            if (parent.DataOd != parent.DataDo)
            {
                AddHeaderCell(aHeaderRow, Translations["Data"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["data"]);
            }
            AddHeaderCell(aHeaderRow, Translations["Godz."].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["godzina"]);
            AddHeaderCell(aHeaderRow, Translations["Typ"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["typ"]);
            AddHeaderCell(aHeaderRow, Translations["Numer"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["numer"]);
            // Dropped whenever a station is selected, including when a cashier filter took
            // precedence above. The detail cell uses the same test.
            if (parent.Stanowisko == null)
            {
                AddHeaderCell(aHeaderRow, Translations["Stanowisko"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["stanowisko"]);
            }
            AddHeaderCell(aHeaderRow, Translations["Płatność"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["platnosc"]);
            AddHeaderCell(aHeaderRow, Translations["Wartość"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["wartosc"]);
            AddHeaderCell(aHeaderRow, Translations["Bilans"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, aColumnWidth["bilans"]);
            AddHeaderCell(aHeaderRow, Translations["Kontrahent"].ToString(), Style_TableHeader, TextAlignment.MiddleCenter, 0.0f, "kontrahent");
            aHeaderRow.SetColumnFill("kontrahent");

            // Places the header table below whatever the header band already holds.
            aHeaderTable.TopF = GetCurrentTop(_ReportHeaderBand);

            aHeaderTable.EndInit();
            _ReportHeaderBand.Controls.Add(aHeaderTable);


            // Generowanie zawartości raportu w sekcji Detail
            XtraReports.ExtendedXRTable aContentTable = new XtraReports.ExtendedXRTable();
            aContentTable.BeginInit();
            aContentTable.WidthF = parent.PageUsableWidth;
            XtraReports.ExtendedXRTableRow aContentRow = new XtraReports.ExtendedXRTableRow();
            aContentTable.Rows.Add(aContentRow);
            // Row and band start one unit high, so the band's height comes from the printed row
            // rather than a fixed size.
            aContentRow.HeightF = 1.0f;
            _DetailBand.HeightF = 1.0f;
            if (parent.DataOd != parent.DataDo)
                AddDataBindCell(aContentRow, "dok_datawystawienia", "{0:yyyy-MM-dd}", Style_TableData, TextAlignment.MiddleCenter, aColumnWidth["data"]);
            AddDataBindCell(aContentRow, "dok_datautworzenia", "{0:HH:mm}", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["godzina"]);

            AddDataBindCell(aContentRow, "dot_skrot", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["typ"]);
            AddDataBindCell(aContentRow, "dok_numerpelny", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["numer"]);
            if (parent.Stanowisko == null)
            {
                AddDataBindCell(aContentRow, "stn_nazwa", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["stanowisko"]);
            }
            AddDataBindCell(aContentRow, "dof_nazwa", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["platnosc"]);
            AddDataBindCell(aContentRow, "dok_wartoscbrutto", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["wartosc"]);
            AddDataBindCell(aContentRow, "dok_bilans", "", Style_TableData, TextAlignment.MiddleRight, aColumnWidth["bilans"]);
            // This cell is kept so that its width can be reused for the footer's right filler
            // cell.
            XRTableCell aTableCellKon = AddDataBindCell(aContentRow, "nabywca", "", Style_TableData, TextAlignment.MiddleLeft, 0.0f, "kontrahent");
            aContentRow.SetColumnFill("kontrahent");

            aContentTable.EndInit();
            _DetailBand.Controls.Add(aContentTable);

            // W sekcji Footer
            
            XRSummary aSumaXRSummary_bilans = new XRSummary();
            // Both sums run over the whole report, so the footer shows totals of dok_wartoscbrutto
            // and dok_bilans for all listed documents, not per page.
            aSumaXRSummary_bilans.Func = SummaryFunc.Sum;
            aSumaXRSummary_bilans.Running = SummaryRunning.Report;
            XRSummary aSumaXRSummary_wartosc = new XRSummary();
            aSumaXRSummary_wartosc.Func = SummaryFunc.Sum;
            aSumaXRSummary_wartosc.Running = SummaryRunning.Report;

            XtraReports.ExtendedXRTable aFooterTable = new XtraReports.ExtendedXRTable();
            aFooterTable.BeginInit();
            aFooterTable.WidthF = aContentTable.WidthF;
            XtraReports.ExtendedXRTableRow aFooterRow = new XtraReports.ExtendedXRTableRow();
            aFooterTable.Rows.Add(aFooterRow);
            
            // Footer cells in order: a left filler, SUMA at the Płatność width, the two sums at
            // the Wartość and Bilans widths, and a right filler at the contractor width. This
            // order places each total under its detail column.
            AddDataBindCell(aFooterRow, "", "", Style_SummaryEmptyCell, TextAlignment.MiddleRight, 0f, "cellemptyleft");
            AddDataCell(aFooterRow, Translations["SUMA"].ToString(), Style_SummaryData, TextAlignment.MiddleRight, aColumnWidth["platnosc"]);

            AddDataBindCell(aFooterRow, "dok_wartoscbrutto", "", Style_SummaryData, TextAlignment.MiddleRight, aColumnWidth["wartosc"]).Summary = aSumaXRSummary_wartosc;
            AddDataBindCell(aFooterRow, "dok_bilans", "", Style_SummaryData, TextAlignment.MiddleRight, aColumnWidth["bilans"]).Summary = aSumaXRSummary_bilans;
            AddDataBindCell(aFooterRow, "", "", Style_SummaryEmptyCell, TextAlignment.MiddleRight, aTableCellKon.WidthF, "cellemptyright");
            // The left filler takes the remaining width. With every column shown, the fixed detail
            // widths add up to 590, and the contractor cell is the table width minus 590. The left
            // filler is then the table width minus 230 minus that contractor width, which is 360.
            // That equals data+godzina+typ+numer+stanowisko (70+45+45+110+90).
            aFooterRow.SetColumnFill("cellemptyleft");

            aFooterTable.EndInit();
            _ReportFooterBand.Controls.Add(aFooterTable);
        }

        /// <summary>
        /// Keyed by source text and read with Translations[key].ToString(). A missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<string, TranslationItem> Translations { get; set; }
    }
}
