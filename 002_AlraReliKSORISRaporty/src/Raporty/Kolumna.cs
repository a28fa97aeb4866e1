using DevExpress.XtraPivotGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;

namespace AlraRel.iKSORIS.Raporty.Raporty
{
    public enum Kolumna_Typ
    {
        DANE,
        SZCZEGOLY,
        POLE_GRUPOWANIA,
        POLE_GRUPOWANIA_W_KOLUMNACH
    }

    /// <summary>
    /// Kolumna wydruku raportu: pole danych, jego nagłówek, szerokość i format.
    /// Nazwa, nazwa do wyboru, format i wyrównanie, gdy nie podane, wynikają z pola danych i typu danych.
    /// </summary>
    public class Kolumna
    {
        public Kolumna_Typ Typ { get; set; } = Kolumna_Typ.DANE;

        private string _Name;
        /// <summary>
        /// Nazwa kolumny (domyślnie pole danych)
        /// </summary>
        public string Name
        {
            get { return _Name ?? DataField; }
            set { _Name = value; }
        }

        public string DataField { get; set; }
        public string DataGroupField { get; set; }
        public FieldType DataType { get; set; } = FieldType.String;
        public string Header { get; set; }

        private string _DisplayName;
        /// <summary>
        /// Nazwa na liście wyboru kolumn (domyślnie grupa i nagłówek)
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (_DisplayName != null)
                    return _DisplayName;
                string naglowek = (Header ?? string.Empty).Replace("\r\n", " ").Replace("\n", " ");
                return string.IsNullOrEmpty(Grupa) ? naglowek : Grupa + " - " + naglowek;
            }
            set { _DisplayName = value; }
        }

        public int Width { get; set; }
        public bool WidthAuto { get; set; }

        private string _Format;
        /// <summary>
        /// Format wartości (domyślnie wg typu danych)
        /// </summary>
        public string Format
        {
            get
            {
                if (_Format != null)
                    return _Format;
                switch (DataType)
                {
                    case FieldType.DateTime:
                        return XR_BaseRaport.DATETIME_FORMAT;
                    case FieldType.Decimal:
                    case FieldType.Double:
                    case FieldType.Float:
                        return XR_BaseRaport.MONEY_FORMAT;
                    case FieldType.Int16:
                    case FieldType.Int32:
                        return XR_BaseRaport.INTEGER_FORMAT;
                    default:
                        return string.Empty;
                }
            }
            set { _Format = value; }
        }

        private TextAlignment? _TextAlign;
        /// <summary>
        /// Wyrównanie (domyślnie liczby do prawej, pozostałe do lewej)
        /// </summary>
        public TextAlignment TextAlign
        {
            get
            {
                if (_TextAlign.HasValue)
                    return _TextAlign.Value;
                switch (DataType)
                {
                    case FieldType.Decimal:
                    case FieldType.Double:
                    case FieldType.Float:
                    case FieldType.Int16:
                    case FieldType.Int32:
                        return TextAlignment.MiddleRight;
                    default:
                        return TextAlignment.MiddleLeft;
                }
            }
            set { _TextAlign = value; }
        }

        public bool AllowSummary { get; set; }
        public SummaryFunc SummaryFunc { get; set; } = SummaryFunc.Sum;
        /// <summary>
        /// Grupa kolumn (wspólny nagłówek nad kolumnami)
        /// </summary>
        public string Grupa { get; set; }
        public PivotArea PivotArea { get; set; } = PivotArea.DataArea;
        public bool ShowInDetailRaport { get; set; }
        public bool ShowInGroup { get; set; }
        public string GroupValue { get; set; }
        public string DetailValue { get; set; }
        /// <summary>
        /// Wyrażenie pola wyliczanego (puste - pole z danych)
        /// </summary>
        public string Expression { get; set; }
    }

    public class SortOption
    {
        public string Name { get; set; }
        public string SQL { get; set; }
    }
}
