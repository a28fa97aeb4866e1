/*
 * Builds the "Struktura sprzedaży" report, which shows sales, returns and their difference for
 * each document item, with netto, VAT, brutto and quantity columns. The caller sets DataOd,
 * DataDo, the optional filter lists and TypyPozycji, then calls GenerateRaport. GenerateRaport
 * first runs SetParamsAndQuery, which fills the query field's parameters and the printed parameter
 * list from those properties. It then runs the query, binds the resulting table as DataSource, and
 * builds three tables: a two-row header, a detail row and a totals footer. One dictionary of
 * column widths keeps the columns of all three tables lined up.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.XtraReports;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Raporty
{
    /// <summary>
    /// Report over the database function fr_strukturasprzedazy_typy. Each filter list works the
    /// same way: null means no filter, an empty list is rejected, and a filled list passes its ids
    /// to the query and its names to the printed parameters.
    /// </summary>
    public class RStrukturaSprzedazy : RBase
    {

        /// <summary>
        /// This field's initial builder is replaced in SetParamsAndQuery before any parameter is
        /// set, so every generation starts from a fresh builder.
        /// </summary>
        private AlraRel.Tools.Common.DBQueryBuilder query = new AlraRel.Tools.Common.DBQueryBuilder();

        private DateTime _DataOd;
        public DateTime DataOd
        {
            get => this._DataOd;
            set => this._DataOd = value;
        }
        private DateTime _DataDo;
        public DateTime DataDo
        {
            get => this._DataDo;
            set => this._DataDo = value;
        }
        /// <summary>
        /// Cashiers to filter by. Null means all cashiers. An empty list makes SetParamsAndQuery
        /// throw.
        /// </summary>
        private List<Pracownik> _Kasjerzy;
        public List<Pracownik> Kasjerzy
        {
            get => this._Kasjerzy;
            set => this._Kasjerzy = value;
        }
        /// <summary>
        /// Workstations to filter by, handled like Kasjerzy: null means all, and an empty list
        /// throws.
        /// </summary>
        private List<Stanowisko> _Stanowiska;
        public List<Stanowisko> Stanowiska
        {
            get => this._Stanowiska;
            set => this._Stanowiska = value;
        }
        /// <summary>
        /// Document types to filter by. Their Skrot values, not full names, go to the printed
        /// parameters.
        /// </summary>
        private List<TypDokumentu> _TypyDokumentow;
        public List<TypDokumentu> TypyDokumentow
        {
            get => this._TypyDokumentow;
            set => this._TypyDokumentow = value;
        }
        /// <summary>
        /// Payment forms to filter by, with the same null and empty rules as the other lists.
        /// </summary>
        private List<FormaPlatnosci> _FormyPlatnosci;
        public List<FormaPlatnosci> FormyPlatnosci
        {
            get => this._FormyPlatnosci;
            set => this._FormyPlatnosci = value;
        }
        /// <summary>
        /// Item type sent as the TypPozycji query parameter. Only values 1, 2, 4 and 5 add a "Typ
        /// pozycji" line to the printed parameters. The default 0, the value 3 and any other value
        /// add none, but the value still reaches the query.
        /// </summary>
        public int TypyPozycji;

        public RStrukturaSprzedazy() : base(true)
        {
        }


        /// <summary>
        /// Runs before the query is read. It sets every one of the eight placeholders named in the
        /// FROM clause, and it records a human-readable entry in _ParametryRaportu for each filter
        /// shown on the report.
        /// </summary>
        private void SetParamsAndQuery()
        {
            pNazwaRaportu.Value = "Struktura sprzedaży";
            // Uses the indexer, unlike the other entries, which use Add. The timestamp uses the
            // current culture's default DateTime format, not Config.DateFormatDokument.
            _ParametryRaportu["Data i godzina"] = DateTime.Now.ToString();
            query = new DBQueryBuilder();

            // The eight named placeholders here must match the names used in the SetParamValue
            // calls below. A name that differs in spelling is a different parameter.
            query.AppendFrom(" fr_strukturasprzedazy_typy(:DataOd,:DataDo,:Pracownicy,:Stanowiska,:TypyDokumentu,:FormyPlatnosci,:TypPozycji,:NettoWyliczanie) ");

            // Dates go to the query through DBHelper.ParseDateToDB. The printed "Okres" entry uses
            // Config.DateFormatDokument, so the two formats can differ.
            query.SetParamValue("DataOd", DBHelper.ParseDateToDB(DataOd));
            query.SetParamValue("DataDo", DBHelper.ParseDateToDB(DataDo));
            _ParametryRaportu.Add("Okres", DataOd.ToString(Config.DateFormatDokument) + "  -  " + DataDo.ToString(Config.DateFormatDokument));

            #region Kasjerzy
            // Null marks the "all cashiers" case. The report prints "Wszyscy" and the Pracownicy
            // parameter is given the text "null" instead of an id list.
            if (Kasjerzy == null)
            {
                _ParametryRaportu.Add("Kasjerzy", "Wszyscy");
                query.SetParamValue("Pracownicy", "null");
            }
            else
            {
                // A list that is present but empty is treated as a user error, not as "all". It
                // stops generation with an iKsorisException before any query runs.
                if (Kasjerzy.Count == 0)
                {
                    throw new iKsorisException("Należy wybrać przynajmniej jednego kasjera");
                }
                var Nazwy = new List<String>();
                var KasjerzyId = new List<Int32>();
                // Names and ids are collected in the same order. For example, cashiers X (id 4)
                // and Y (id 7) print as "X,Y" and pass the array of 4 and 7 through
                // DBHelper.ParseIntArrayToDB.
                foreach (var k in Kasjerzy)
                {
                    Nazwy.Add(k.ImieNazwisko);
                    KasjerzyId.Add(k.Id);
                }
                _ParametryRaportu.Add("Kasjerzy", string.Join(",", Nazwy.ToArray()));
                query.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(KasjerzyId.ToArray()));
            }
            #endregion
            #region Stanowiska
            // Same pattern as the cashiers: null prints "Wszystkie" and sends "null", an empty
            // list throws, and otherwise Nazwa values are printed and ids are sent.
            if (Stanowiska == null)
            {
                _ParametryRaportu.Add("Stanowiska", "Wszystkie");
                query.SetParamValue("Stanowiska", "null");
            }
            else
            {
                if (Stanowiska.Count == 0)
                {
                    throw new iKsorisException("Należy wybrać przynajmniej jedno stanowisko");
                }
                var Nazwy = new List<String>();
                var StanowiskaId = new List<Int32>();
                foreach (var s in Stanowiska)
                {
                    Nazwy.Add(s.Nazwa);
                    StanowiskaId.Add(s.Id);
                }
                _ParametryRaportu.Add("Stanowiska", string.Join(",", Nazwy.ToArray()));
                query.SetParamValue("Stanowiska", DBHelper.ParseIntArrayToDB(StanowiskaId.ToArray()));
            }
            #endregion
            #region Typ Dokumentu
            // Document types follow the same null, empty and filled rules, but they print each
            // type's Skrot.
            if (TypyDokumentow == null)
            {
                _ParametryRaportu.Add("Typy dokumentów", "Wszystkie");
                query.SetParamValue("TypyDokumentu", "null");
            }
            else
            {
                if (TypyDokumentow.Count == 0)
                {
                    throw new iKsorisException("Należy wybrać przynajmniej jeden typ dokumentu");
                }
                var Nazwy = new List<String>();
                var TypyId = new List<Int32>();
                foreach (var t in TypyDokumentow)
                {
                    Nazwy.Add(t.Skrot);
                    TypyId.Add(t.Id);
                }
                _ParametryRaportu.Add("Typy dokumentów", string.Join(",", Nazwy.ToArray()));
                query.SetParamValue("TypyDokumentu", DBHelper.ParseIntArrayToDB(TypyId.ToArray()));
            }
            #endregion
            #region Forma Płatności
            // Payment forms follow the same rules, printing Nazwa and sending ids.
            if (FormyPlatnosci == null)
            {
                _ParametryRaportu.Add("Formy płatności", "Wszystkie");
                query.SetParamValue("FormyPlatnosci", "null");
            }
            else
            {
                if (FormyPlatnosci.Count == 0)
                {
                    throw new iKsorisException("Należy wybrać przynajmniej jedną formę płatności");
                }
                var Nazwy = new List<String>();
                var FormyId = new List<Int32>();
                foreach (var p in FormyPlatnosci)
                {
                    Nazwy.Add(p.Nazwa);
                    FormyId.Add(p.Id);
                }
                _ParametryRaportu.Add("Formy płatności", string.Join(",", Nazwy.ToArray()));
                query.SetParamValue("FormyPlatnosci", DBHelper.ParseIntArrayToDB(FormyId.ToArray()));
            }
            #endregion

            // The netto calculation flag is always sent as false. No property of this class
            // changes it.
            query.SetParamValue("NettoWyliczanie", DBHelper.ParseBoolToDB(false));
            query.SetParamValue("TypPozycji", DBHelper.ParseIdToDB(this.TypyPozycji));
            #region informacje o typie pozycji
            // Only a label for the printed parameters. The query already received TypyPozycji
            // above, whatever its value.
            switch (this.TypyPozycji)
            {
                case 1:
                    _ParametryRaportu.Add("Typ pozycji", "Bilety");
                    break;
                case 2:
                    _ParametryRaportu.Add("Typ pozycji", "Towary");
                    break;
                case 3:
                    break;
                case 4:
                    _ParametryRaportu.Add("Typ pozycji", "Karnety");
                    break;
                case 5:
                    _ParametryRaportu.Add("Typ pozycji", "Bony/Vouchery");
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Order matters here. Parameters and the query are prepared first, then the data is loaded
        /// and bound, then base.GenerateRaport runs, and only after that are the header, detail and
        /// footer tables added to the bands.
        /// </summary>
        public override void GenerateRaport()
        {
            SetParamsAndQuery();
            // Any iKsorisException from an empty filter list is raised by the line above, so no
            // SQL is built or run in that case.
            string sql = query.GetQuery();
            // The second argument names the result table. The next line looks the table up by the
            // same name, so the two strings must stay equal.
            var ds = (DataSet)iDB.instance.Query(sql, "StrukturaSprzedazy").Result;
            DataSource = ds.Tables["StrukturaSprzedazy"];
            base.GenerateRaport();

            // Column widths in report units, keyed by column. The keys are reused for the header,
            // detail and footer cells so that all three tables share the same column edges.
            Dictionary<string, float> layoutTotWidth = new Dictionary<string, float>
            {
                { "lp", 35.0f },
                { "pozycja", 45.0f },
                { "vat", 35.0f },
                { "sprzedaz_netto", 80.0f },
                { "sprzedaz_vat", 55.0f },
                { "sprzedaz_brutto", 85.0f },
                { "sprzedaz_ilosc", 50.0f },
                { "zwrot_netto", 75.0f },
                { "zwrot_vat", 50.0f },
                { "zwrot_brutto", 85.0f },
                { "zwrot_ilosc", 45.0f },
                { "roznica_netto", 80.0f },
                { "roznica_vat", 55.0f },
                { "roznica_brutto", 85.0f },
                { "roznica_ilosc", 50.0f }
            };

            // BeginInit and EndInit bracket the table setup, so rows and cells are added as one
            // batch.
            ExtendedXRTable tHeader = new ExtendedXRTable();
            tHeader.BeginInit();
            tHeader.WidthF = PageUsableWidth;
            ExtendedXRTableRow trHeaderTop = new ExtendedXRTableRow();
            ExtendedXRTableRow trHeaderBottom = new ExtendedXRTableRow();
            tHeader.Rows.Add(trHeaderTop);
            tHeader.Rows.Add(trHeaderBottom);
            // The top header row has one blank cell above the L.p., Pozycja dokumentu and VAT
            // columns, followed by three group cells. It is named "pozycja" so that SetColumnFill
            // can find it. The 10.0f width is only a starting value.
            var posCellTop = AddHeaderCell(trHeaderTop, "", Style_TableHeader, TextAlignment.MiddleCenter, 10.0f);
            posCellTop.Name = "pozycja";
            // Each group header spans the four columns under it. Sprzedaż is 80 + 55 + 85 + 50 =
            // 270 wide, Zwroty is 75 + 50 + 85 + 45 = 255, and Różnica is 80 + 55 + 85 + 50 = 270.
            // A changed width in the dictionary updates both rows.
            AddHeaderCell(trHeaderTop, "Sprzedaż", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["sprzedaz_netto"] +
                layoutTotWidth["sprzedaz_vat"] +
                layoutTotWidth["sprzedaz_brutto"] +
                layoutTotWidth["sprzedaz_ilosc"]);
            AddHeaderCell(trHeaderTop, "Zwroty", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["zwrot_netto"] +
                layoutTotWidth["zwrot_vat"] +
                layoutTotWidth["zwrot_brutto"] +
                layoutTotWidth["zwrot_ilosc"]);
            AddHeaderCell(trHeaderTop, "Różnica", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["roznica_netto"] +
                layoutTotWidth["roznica_vat"] +
                layoutTotWidth["roznica_brutto"] +
                layoutTotWidth["roznica_ilosc"]);
            AddHeaderCell(trHeaderBottom, "L.p.", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["lp"]);
            // The bottom-row Pozycja dokumentu cell is the one named "pozycja" in this row, the
            // target of the SetColumnFill call below.
            AddHeaderCell(trHeaderBottom, "Pozycja dokumentu", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["pozycja"], "pozycja");
            AddHeaderCell(trHeaderBottom, "VAT", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["vat"]);
            AddHeaderCell(trHeaderBottom, "Netto", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["sprzedaz_netto"]);
            AddHeaderCell(trHeaderBottom, "Vat", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["sprzedaz_vat"]);
            AddHeaderCell(trHeaderBottom, "Brutto", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["sprzedaz_brutto"]);
            AddHeaderCell(trHeaderBottom, "Liczba", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["sprzedaz_ilosc"]);
            AddHeaderCell(trHeaderBottom, "Netto", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["zwrot_netto"]);
            AddHeaderCell(trHeaderBottom, "Vat", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["zwrot_vat"]);
            AddHeaderCell(trHeaderBottom, "Brutto", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["zwrot_brutto"]);
            AddHeaderCell(trHeaderBottom, "Liczba", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["zwrot_ilosc"]);
            AddHeaderCell(trHeaderBottom, "Netto", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["roznica_netto"]);
            AddHeaderCell(trHeaderBottom, "Vat", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["roznica_vat"]);
            AddHeaderCell(trHeaderBottom, "Brutto", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["roznica_brutto"]);
            AddHeaderCell(trHeaderBottom, "Liczba", Style_TableHeader, TextAlignment.MiddleCenter,
                layoutTotWidth["roznica_ilosc"]);

            // Both header rows mark their "pozycja" cell for SetColumnFill. This is also done for
            // the detail row (with "pozycja") and the footer row (with "razem"), so each table
            // treats the same leading column this way.
            trHeaderTop.SetColumnFill("pozycja");
            trHeaderBottom.SetColumnFill("pozycja");
            // The blank corner cell gets only a right border. Each group cell gets left, top and
            // right borders but no bottom, so it sits open on top of its four sub-columns.
            foreach (XRTableCell c in trHeaderTop.Cells)
            {
                c.StylePriority.UseBorders = false;
                if (c == posCellTop)
                {
                    c.Borders = DevExpress.XtraPrinting.BorderSide.Right;
                }
                else
                {
                    c.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right;
                }
            }
            // The header table is placed at the top position that GetCurrentTop reports for the
            // report header band, before it is added to that band.
            tHeader.TopF = GetCurrentTop(_ReportHeaderBand);
            tHeader.EndInit();
            _ReportHeaderBand.Controls.Add(tHeader);

            ExtendedXRTable tDetail = new ExtendedXRTable();
            tDetail.BeginInit();
            tDetail.WidthF = PageUsableWidth;
            // The detail table has a single row that repeats once per data record.
            ExtendedXRTableRow trDetail = new ExtendedXRTableRow();
            tDetail.Rows.Add(trDetail);
            // The row and the detail band start at a height of 1 unit, and the row may shrink.
            trDetail.HeightF = 1.0f;
            trDetail.CanShrink = true;
            _DetailBand.HeightF = 1.0f;
            // The L.p. column is a row counter added by AddLPCell, not a field from the query
            // result.
            AddLPCell(trDetail, Style_TableData, TextAlignment.MiddleCenter, layoutTotWidth["lp"], "LP");
            // Width 0 is only a placeholder. This cell is named "pozycja" and is the target of
            // trDetail.SetColumnFill below, matching the header's "pozycja" cells.
            AddDataBindCell(trDetail, "pozycja", "", Style_TableData, TextAlignment.MiddleLeft, 0, "pozycja");
            AddDataBindCell(trDetail, "stawka_vat", "", Style_TableData, TextAlignment.MiddleCenter, layoutTotWidth["vat"]);
            // "{0:0.00}" always prints two decimal places, so 12.5 prints as "12.50". The quantity
            // columns use "{0:0.####}", which prints up to four decimals and drops trailing zeros:
            // 2.5000 prints as "2.5" and 3 prints as "3".
            AddDataBindCell(trDetail, "sprzedaz_netto", "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_netto"]);
            AddDataBindCell(trDetail, "sprzedaz_vat", "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_vat"]);
            AddDataBindCell(trDetail, "sprzedaz_brutto", "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_brutto"]);
            AddDataBindCell(trDetail, "sprzedaz_ilosc", "{0:0.####}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_ilosc"]);
            AddDataBindCell(trDetail, "zwrot_netto", "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_netto"]);
            AddDataBindCell(trDetail, "zwrot_vat", "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_vat"]);
            AddDataBindCell(trDetail, "zwrot_brutto", "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_brutto"]);
            AddDataBindCell(trDetail, "zwrot_ilosc", "{0:0.####}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_ilosc"]);
            // The difference columns are computed in the report from the bound fields, not
            // returned by the query. For example, sprzedaz_brutto 123.00 and zwrot_brutto 23.00
            // give roznica_brutto 100.00.
            AddDataBindCellCalculated(trDetail, "[sprzedaz_netto]-[zwrot_netto]", FieldType.Decimal, "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["roznica_netto"], "roznica_netto");
            AddDataBindCellCalculated(trDetail, "[sprzedaz_vat]-[zwrot_vat]", FieldType.Decimal, "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["roznica_vat"], "roznica_vat");
            AddDataBindCellCalculated(trDetail, "[sprzedaz_brutto]-[zwrot_brutto]", FieldType.Decimal, "{0:0.00}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["roznica_brutto"], "roznica_brutto");
            AddDataBindCellCalculated(trDetail, "[sprzedaz_ilosc]-[zwrot_ilosc]", FieldType.Decimal, "{0:0.####}", Style_TableData, TextAlignment.MiddleRight, layoutTotWidth["roznica_ilosc"], "roznica_ilosc");
            trDetail.SetColumnFill("pozycja");
            tDetail.EndInit();
            _DetailBand.Controls.Add(tDetail);

            // The footer copies the detail table's width so that its totals line up under the
            // detail columns.
            ExtendedXRTable tFooter = new ExtendedXRTable();
            tFooter.BeginInit();
            tFooter.WidthF = tDetail.WidthF;
            ExtendedXRTableRow trFooter = new ExtendedXRTableRow();
            tFooter.Rows.Add(trFooter);
            // "RAZEM" has width 0 and is the cell named "razem" in the SetColumnFill call below.
            // It stands where the detail row has L.p., Pozycja and VAT.
            AddDataCell(trFooter, "RAZEM", Style_SummaryData, TextAlignment.MiddleRight, 0, "razem");
            // Each footer cell sums its field over the whole report (SummaryRunning.Report with
            // SummaryFunc.Sum), using the same format as the detail column above it.
            AddDataBindCellSummary(trFooter, "sprzedaz_netto", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_netto"], "sprzedaz_netto", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "sprzedaz_vat", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_vat"], "sprzedaz_vat", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "sprzedaz_brutto", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_brutto"], "sprzedaz_brutto", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "sprzedaz_ilosc", "{0:0.####}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["sprzedaz_ilosc"], "sprzedaz_ilosc", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.####}");
            AddDataBindCellSummary(trFooter, "zwrot_netto", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_netto"], "zwrot_netto", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "zwrot_vat", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_vat"], "zwrot_vat", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "zwrot_brutto", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_brutto"], "zwrot_brutto", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "zwrot_ilosc", "{0:0.####}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["zwrot_ilosc"], "zwrot_ilosc", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.####}");
            // The difference totals bind fields whose names end in "_calc". Each cell is named
            // after its difference column and given that column's width.
            AddDataBindCellSummary(trFooter, "roznica_netto_calc", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["roznica_netto"], "roznica_netto", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "roznica_vat_calc", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["roznica_vat"], "roznica_vat", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "roznica_brutto_calc", "{0:0.00}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["roznica_brutto"], "roznica_brutto", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.00}");
            AddDataBindCellSummary(trFooter, "roznica_ilosc_calc", "{0:0.####}", Style_SummaryData, TextAlignment.MiddleRight, layoutTotWidth["roznica_ilosc"], "roznica_ilosc", SummaryRunning.Report, SummaryFunc.Sum, "{0:0.####}");
            trFooter.SetColumnFill("razem");
            tFooter.EndInit();
            _ReportFooterBand.Controls.Add(tFooter);
        }

    }
}
