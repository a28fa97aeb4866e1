/*
 * Checks that an event topic read through TematWydarzenia.GetData comes with its category loaded.
 */
using AlraRel.iKSORIS.Common.Wydarzenia;
using AlraRel.Tools.Common;
using System.Linq;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class WydarzeniaTests
    {
        [Fact]
        public void TopicCarriesItsCategory()
        {
            using (var db = new TestDatabase())
            {
                // The topic refers to id 1, the id the first inserted category gets in a fresh
                // database.
                db.Execute("INSERT INTO t_tematywydarzenkategorie (ktw_nazwa) VALUES ('Koncerty');"
                    + "INSERT INTO t_tematywydarzen (twd_nazwa, twd_idkategorii) VALUES ('Jazz', 1);");
                db.Connect();

                // Single fails if any other topic exists.
                var temat = TematWydarzenia.GetData(new DBFilterData()).Single();

                Assert.Equal(1, temat.Kategoria.Id);
                Assert.Equal("Koncerty", temat.Kategoria.Nazwa);
            }
        }
    }
}
