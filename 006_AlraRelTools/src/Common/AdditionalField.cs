using System.Collections.Generic;
using System.Data;

namespace AlraRel.Tools.Common
{
    public enum AdditionalFieldType
    {
        /// <summary>
        /// Liczba pól nie jest stała: czytane są kolumny prefix1, prefix2, ... dopóki są w wierszu.
        /// </summary>
        custom
    }

    /// <summary>
    /// Numerowane pola dodatkowe kartoteki (kolumny tekstowe prefix1..prefixN), numerowane od 1.
    /// </summary>
    public class AdditionalField
    {
        private List<string> _Wartosci = new List<string>();

        public AdditionalField()
        {
        }

        public AdditionalField(string prefix, int count, DataRow row)
        {
            _Wartosci = DBHelper.GetStringTextField(prefix, count, row);
        }

        public AdditionalField(string prefix, AdditionalFieldType type, DataRow row)
            : this(prefix, CountColumns(prefix, row), row)
        {
        }

        /// <summary>
        /// Wartość pola o numerze numerPola (od 1); "" dla pola spoza zakresu.
        /// </summary>
        public string GetFieldValue(int numerPola)
        {
            if (numerPola < 1 || numerPola > _Wartosci.Count)
                return "";
            return _Wartosci[numerPola - 1] ?? "";
        }

        private static int CountColumns(string prefix, DataRow row)
        {
            int count = 0;
            while (row.Table.Columns.Contains(prefix + (count + 1)))
                count++;
            return count;
        }

        /// <summary>
        /// Wiersz numerLinii (od 1) wartości pola numerPola; "" gdy go nie ma.
        /// </summary>
        public string GetFieldLine(int numerPola, int numerLinii)
        {
            return ObjectHelper.GetLineNo(GetFieldValue(numerPola), numerLinii);
        }
    }

    /// <summary>
    /// Numerowane pola dodatkowe typu tak/nie (kolumny logiczne prefix1..prefixN), numerowane od 1.
    /// </summary>
    public class AdditionalBoolField
    {
        private List<bool> _Wartosci = new List<bool>();

        public AdditionalBoolField()
        {
        }

        public AdditionalBoolField(string prefix, int count, DataRow row)
        {
            for (int i = 1; i <= count; i++)
                _Wartosci.Add(DBHelper.GetBoolVal(prefix + i, row));
        }
    }
}
