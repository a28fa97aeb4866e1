/*
 * Settings for a numeric range filter that start as whole numbers only (Precision 0, AllowDecimal
 * false), with MinValue and MaxValue set to the widest range decimal allows, plus an SQL string.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Raporty.Filters.DataTypes;

namespace AlraRel.iKSORIS.Raporty.Filters.Implementations
{
    public class NumericRangeFilterSettings : BaseSettings
    {
        public bool AllowDecimal { get; set; }//pozwól na liczby z częścią miejsc dziesiątnych
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public int Precision { get; set; }
        public string SQL { get; set; }//zapytanie SQL

        public NumericRangeFilterSettings()
        {
            Precision=0;
            AllowDecimal = false;
            MinValue = decimal.MinValue;
            MaxValue = decimal.MaxValue;
        }
    }
}
