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
                db.Execute("INSERT INTO t_kartyklientakategorie (kkk_nazwa, kkk_aktywna) VALUES ('Stała', true), ('Wycofana', false);");
                db.Connect();

                var aktywne = KartaKlientaKategoria.GetData(new DBFilterData() { { "Aktywna", true } });

                Assert.Equal(new[] { "Stała" }, aktywne.Select(k => k.Nazwa));
            }
        }
    }
}
