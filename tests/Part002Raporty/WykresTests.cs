/*
 * Checks the chart data read from a DataTable. Arguments come from the PoleArgumentu column, with
 * null giving an empty string. Series values come either from a column or from a DIV expression
 * over two columns, and nulls count as 0.
 */
using System.Collections.Generic;
using System.Data;
using AlraRel.iKSORIS.Raporty.Wykresy;
using Xunit;

namespace Tests.Part002Raporty
{
    public class WykresTests
    {
        [Fact]
        public void Serie_ZKolumnyIWyliczane_DIVZerowyDzielnikDajeZero()
        {
            var dane = new DataTable();
            dane.Columns.Add("pole_value", typeof(string));
            dane.Columns.Add("towary_wartosc", typeof(decimal));
            dane.Columns.Add("paragony_towary_ilosc", typeof(int));
            dane.Rows.Add("Kino 1", 100m, 4);
            dane.Rows.Add("Kino 2", 30m, 0);
            dane.Rows.Add(null, null, 2);
            var wykres = new Wykres { Dane = dane, PoleArgumentu = "pole_value" };

            Assert.Equal(new List<string> { "Kino 1", "Kino 2", "" }, wykres.GetArgumenty());
            // A plain column series: the null in the third row gives 0.
            Assert.Equal(new List<double> { 100, 30, 0 }, wykres.GetWartosci(new SeriaWykresu("Wartość", "towary_wartosc", 2, "Wartość")));
            // DIV works row by row. 100 / 4 = 25. The zero divisor in 30 / 0 gives 0 instead of an
            // error, and a null dividend over 2 also gives 0.
            Assert.Equal(new List<double> { 25, 0, 0 }, wykres.GetWartosci(new SeriaWykresu("Koszyk", "DIV([towary_wartosc],[paragony_towary_ilosc])", 2, "Wartość", true)));
        }
    }
}
