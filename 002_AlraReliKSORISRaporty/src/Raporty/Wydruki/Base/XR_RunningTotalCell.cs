/*
 * Fills a table cell's text, just before it prints, with an aggregate of one data column taken
 * over every row of the DataTable behind the report's current row. The constructor hooks the
 * BeforePrint handler. The handler reads DataField, SummaryFunc, SummaryFormat and GroupLevel,
 * builds a Dynamic LINQ query over the table, and on grouped levels first reduces each group to
 * its smallest value. Group field names come lazily from the report's group header bands and are
 * cached in a list. With no current row, or a column type other than Int16, Int32, Int64, Decimal
 * or Double, the cell text stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Linq.Dynamic.Core;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base
{
    /// <summary>
    /// Klasa umożliwiająca wyliczenie sumy bieżącej pokazywanej na raporcie
    /// </summary>
    public class  XR_RunningTotalCell : XR_Extended_TableCell
    {
        /// <summary>
        /// Poziom grupowania dla wyliczenia sumy bieżącej
        /// </summary>
        public int GroupLevel = 0;

        /// <summary>
        /// Lista nazw pól po którymi realizowane jest grupowanie
        /// </summary>
        public List<string> GroupFieldsNames
        {
            get
            {
                // The list is built only while the backing field is null, so later reads return
                // the cached list even if the report's bands change; assigning null through the
                // setter forces a rebuild on the next read.
                if (_GroupFieldsNames == null)
                {
                    _GroupFieldsNames = new List<string>();
                    foreach (Band band in Report.Bands)
                    {
                        if (band is GroupHeaderBand)
                        {
                            // Only bands whose Level is at most GroupLevel contribute, so the
                            // default 0 takes level-0 bands only and -1 leaves the list empty.
                            if (((GroupBand)band).Level <= GroupLevel)
                            {
                                foreach (var g in ((GroupHeaderBand)band).GroupFields)
                                {
                                    _GroupFieldsNames.Add(g.FieldName);
                                }
                            }
                        }
                    }
                }
                return _GroupFieldsNames;
            }
            set
            {
                _GroupFieldsNames = value;
            }
        }
        private List<string> _GroupFieldsNames = null;

        /// <summary>
        /// Nazwa pola danych, z którego wyliczana jest wartość
        /// </summary>
        public string DataField = string.Empty;

        /// <summary>
        /// Funkcja podsumowania
        /// </summary>
        public SummaryFunc SummaryFunc = SummaryFunc.Count;

        /// <summary>
        /// Format wyświetlania wyniku
        /// </summary>
        public string SummaryFormat = string.Empty;

        /// <summary>
        /// Implementuje funkcje before print, aby wyliczyć wartość podczas druku
        /// </summary>
        public XR_RunningTotalCell()
        {
            // Subscribing here makes the value be recomputed every time the cell is printed, from
            // whatever row is current at that moment.
            BeforePrint += XR_RunningTotalCell_BeforePrint;
        }

        private void XR_RunningTotalCell_BeforePrint(object sender, PrintEventArgs e)
        {
            DataRow row = null;
            
            // The current row is cast to DataRowView, so the report must be bound to a DataTable
            // or DataView; any other row object makes the cast throw InvalidCastException.
            if (Report.GetCurrentRow() != null)
                row = ((DataRowView)Report.GetCurrentRow()).Row;

            if (row != null)
            {

                // A missing column stops printing with an exception instead of silently showing an
                // empty cell.
                if (!row.Table.Columns.Contains(DataField))
                    throw new iKsorisException("Wyliczane pole w TotalRunning nie występuje w danych");

                var data = row.Table;
                var optionType = row.Table.Columns[DataField].DataType;
                
                System.Linq.IQueryable _query;
                // -1 means no grouping, so every non-null value of DataField in the whole table is
                // aggregated; for example, Int32 values 3, DBNull and 5 give Sum 8, Count 2 and
                // Avg 4.
                if (GroupLevel == -1)
                {
                    _query = data.AsEnumerable().AsQueryable().Where("!Convert.IsDbNull(it[\"" + DataField + "\"])").Select("it[\"" + DataField + "\"]");
                }
                else
                {
                    // Every grouping field must be a column of the table, because the dynamic
                    // GroupBy below indexes rows by these names.
                    if (!GroupFieldsNames.All(p => row.Table.Columns.Contains(p)))
                        throw new iKsorisException("Niepoprawne pole grupowania - jedno z pól grupowania nie występuje w danych");

                    // For fields Dept and Year this produces it["Dept"] as Dept, it["Year"] as
                    // Year, so the field names also become member names of the anonymous grouping
                    // key.
                    var groupFields= string.Join(", ", GroupFieldsNames.Select(x => "it[\"" + x + "\"] as " + x));

                    // Null values are removed first, rows are grouped by the key, each group keeps
                    // only its DataField values, and Min(it) reduces each group to its smallest
                    // value; for example, rows (A,3), (A,5) and (B,2) give 3 and 2, so Sum is 5
                    // and Count is 2.
                    _query = data.AsEnumerable().AsQueryable()
                        .Where("!Convert.IsDbNull(it[\"" + DataField + "\"])")
                        .GroupBy("new (" + groupFields + ")", "it[\"" + DataField + "\"]")
                        .Select("Min(it)");
                }
                

                object result=null;
                // The dynamic query yields untyped objects, so the column's declared type picks
                // the OfType cast needed by the typed aggregates; any other type matches no case
                // and leaves result null.
                switch (Type.GetTypeCode(optionType))
                {
                    case TypeCode.Int16:
                        switch (SummaryFunc)
                        {
                            case SummaryFunc.Sum:
                                result = _query.OfType<Int16>().Sum(t => t);
                                break;
                            // Max, Min and Average throw InvalidOperationException when no
                            // non-null values or groups remain, while Sum and Count return 0.
                            case SummaryFunc.Max:
                                result = _query.OfType<Int16>().Max(t => t);
                                break;
                            case SummaryFunc.Min:
                                result = _query.OfType<Int16>().Min(t => t);
                                break;
                            case SummaryFunc.Avg:
                                // Average over integer values returns a double, so the displayed
                                // text can have a fractional part even for integer columns.
                                result = _query.OfType<Int16>().Average(t => t);
                                break;
                            case SummaryFunc.Count:
                                // Count counts the query elements directly, without the OfType
                                // filter used by the other functions.
                                result = _query.Count();
                                break;
                        }
                        break;
                    case TypeCode.Int32:
                        switch (SummaryFunc)
                        {
                            case SummaryFunc.Sum:
                                result = _query.OfType<Int32>().Sum(t => t);
                                break;
                            case SummaryFunc.Max:
                                result = _query.OfType<Int32>().Max(t => t);
                                break;
                            case SummaryFunc.Min:
                                result = _query.OfType<Int32>().Min(t => t);
                                break;
                            case SummaryFunc.Avg:
                                result = _query.OfType<Int32>().Average(t => t);
                                break;
                            case SummaryFunc.Count:
                                result = _query.Count();
                                break;
                        }
                        break;
                    case TypeCode.Int64:
                        switch (SummaryFunc)
                        {
                            case SummaryFunc.Sum:
                                result = _query.OfType<Int64>().Sum(t => t);
                                break;
                            case SummaryFunc.Max:
                                result = _query.OfType<Int64>().Max(t => t);
                                break;
                            case SummaryFunc.Min:
                                result = _query.OfType<Int64>().Min(t => t);
                                break;
                            case SummaryFunc.Avg:
                                result = _query.OfType<Int64>().Average(t => t);
                                break;
                            case SummaryFunc.Count:
                                result = _query.Count();
                                break;
                        }
                        break;
                    case TypeCode.Decimal:
                        switch (SummaryFunc)
                        {
                            case SummaryFunc.Sum:
                                result = _query.OfType<Decimal>().Sum(t => t);
                                break;
                            case SummaryFunc.Max:
                                result = _query.OfType<Decimal>().Max(t => t);
                                break;
                            case SummaryFunc.Min:
                                result = _query.OfType<Decimal>().Min(t => t);
                                break;
                            case SummaryFunc.Avg:
                                result = _query.OfType<Decimal>().Average(t => t);
                                break;
                            case SummaryFunc.Count:
                                result = _query.Count();
                                break;
                        }
                        break;

                    case TypeCode.Double:
                        switch (SummaryFunc)
                        {
                            case SummaryFunc.Sum:
                                result = _query.OfType<Double>().Sum(t => t);
                                break;
                            case SummaryFunc.Max:
                                result = _query.OfType<Double>().Max(t => t);
                                break;
                            case SummaryFunc.Min:
                                result = _query.OfType<Double>().Min(t => t);
                                break;
                            case SummaryFunc.Avg:
                                result = _query.OfType<Double>().Average(t => t);
                                break;
                            case SummaryFunc.Count:
                                result = _query.Count();
                                break;
                        }
                        break;
                }
                
                // A null result, from an unmatched column type or a SummaryFunc with no case,
                // leaves the cell's previous Text untouched.
                if (result != null)
                {
                    // SummaryFormat is a composite format string with the result as {0}; for
                    // example, "{0} pcs" with a result of 8 prints "8 pcs".
                    if (SummaryFormat != string.Empty)
                    {
                        Text = string.Format(SummaryFormat, result);
                    }
                    else
                    {
                        Text = result.ToString();
                    }
                }

            }
        }

        private class Result
        {
            public object Group { get; set; }

            public object TotalValue { get; set; }
        }
    }
}
