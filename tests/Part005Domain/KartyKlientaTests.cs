/*
 * Reads client-card categories and top-up amounts through their GetData methods on a fresh
 * database per test. Rows are inserted first and Connect is called after, so the program reads
 * them from that database.
 */
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.Tools.Common;
using System.Linq;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class KartyKlientaTests
    {
        [Fact]
        public void ActiveFilterLeavesOutInactiveCardCategories()
        {
            using (var db = new TestDatabase())
            {
                // One active and one inactive category; the filter must keep only the first.
                db.Execute("INSERT INTO t_kartyklientakategorie (kkk_nazwa, kkk_aktywna) VALUES ('Stała', true), ('Wycofana', false);");
                db.Connect();

                var aktywne = KartaKlientaKategoria.GetData(new DBFilterData() { { "Aktywna", true } });

                Assert.Equal(new[] { "Stała" }, aktywne.Select(k => k.Nazwa));
            }
        }

        [Fact]
        public void TopUpAmountCarriesTheVatRateOfItsCategory()
        {
            using (var db = new TestDatabase())
            {
                // In a fresh database the first inserted category gets id 1, which the amount row
                // and GetDataById(1) rely on; the category points at VAT rate id 1502, expected to
                // carry the value 8.
                db.Execute("INSERT INTO t_kartyklientakategoriezasilen (kza_nazwa, kza_idstawkivat) VALUES ('Bar', 1502);"
                    + "INSERT INTO t_kartyklientakategoriezasilenkwoty (kzo_idkategorii, kzo_nazwa) VALUES (1, '50 zł');");
                db.Connect();

                var kwota = KwotaZasileniaKartyKlienta.GetDataById(1);

                Assert.Equal("Bar", kwota.KategoriaZasileniaKartyKlienta.Nazwa);
                Assert.Equal(8, kwota.KategoriaZasileniaKartyKlienta.StawkaVat.Wartosc);
                // an amount without an expiry date has none
                Assert.Null(kwota.TerminWaznosci);
            }
        }
    }
}
