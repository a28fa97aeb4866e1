/*
 * Checks the display settings a report column derives from its data. Without an explicit Format,
 * the format string and alignment follow DataType: numbers align right, dates and text align left.
 * An explicit Format, even an empty one, replaces the type's default while alignment still follows
 * the type. Name is taken from DataField.
 */
using AlraRel.iKSORIS.Raporty.Raporty;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Xunit;

namespace Tests.Part002Raporty
{
    public class KolumnaTests
    {
        [Theory]
        [InlineData(FieldType.Decimal, null, "{0:n2}", TextAlignment.MiddleRight)]
        [InlineData(FieldType.Int32, null, "{0:################0}", TextAlignment.MiddleRight)]
        [InlineData(FieldType.DateTime, null, "{0:yyyy-MM-dd HH:mm}", TextAlignment.MiddleLeft)]
        [InlineData(FieldType.String, null, "", TextAlignment.MiddleLeft)]
        [InlineData(FieldType.Decimal, "{0:0.####}", "{0:0.####}", TextAlignment.MiddleRight)]
        [InlineData(FieldType.Decimal, "", "", TextAlignment.MiddleRight)]
        public void FormatIWyrownanie_PodaneAlboWynikajaceZTypuDanych(FieldType typ, string podany, string format, TextAlignment wyrownanie)
        {
            var kolumna = new Kolumna { DataField = "pole", DataType = typ };
            // A null in the data means Format is never assigned, so the type's default applies. An
            // empty string is an explicit setting: in the Decimal case it gives "" instead of
            // "{0:n2}".
            if (podany != null)
                kolumna.Format = podany;

            Assert.Equal(format, kolumna.Format);
            Assert.Equal(wyrownanie, kolumna.TextAlign);
            Assert.Equal("pole", kolumna.Name);
        }

        [Fact]
        public void NazwaNaLiscieWyboru_ToGrupaINaglowekWJednymWierszu()
        {
            // DisplayName joins Grupa and Header with " - " and turns the header's CRLF into a
            // space. Without Grupa, it is the header alone.
            Assert.Equal("Bilety - Liczba sprzedanych", new Kolumna { Grupa = "Bilety", Header = "Liczba\r\nsprzedanych" }.DisplayName);
            Assert.Equal("Kwota", new Kolumna { Header = "Kwota" }.DisplayName);
        }
    }
}
