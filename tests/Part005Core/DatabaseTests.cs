/*
 * Runs data-access checks against fresh TestDatabase instances. SQL built by DBQueryBuilder with
 * named parameters is run through iDB.instance, a failing query must surface as iKsorisException
 * with a user message, and WersjaBazy must read the current version from t_wersje. A class fixture
 * inserts the version rows once and keeps that database for every row of the theory.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools.Common;
using System;
using System.Data;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class PgDBTests
    {
        [Fact]
        public void QueryBuilderSqlRunsThroughPgDB()
        {
            using (var db = new TestDatabase())
            {
                db.Connect();
                // Both where-conditions apply together, since the expected result holds only
                // actions of that module and controller. ":Modul" and ":Kontroler" are bound by
                // SetParamValue under their names without the colon.
                DBQueryBuilder qb = new DBQueryBuilder();
                qb.AppendSelect("akc_akcja");
                qb.AppendFrom("t_akcje");
                qb.AppendWhere("akc_modul = :Modul");
                qb.AppendWhere("akc_kontroler = :Kontroler");
                qb.AppendOrderBy("akc_akcja");
                qb.SetParamValue("Modul", DBHelper.ParseStringToDB("raporty"));
                qb.SetParamValue("Kontroler", DBHelper.ParseStringToDB("index"));

                // The result's Result holds a DataSet whose table is named by the second argument.
                DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "Akcje").Result;

                // The array comparison depends on order, which comes from AppendOrderBy.
                Assert.Equal(new[] { "index", "logowanie", "wylogowanie", "zapis_domyslnych_filtrow" },
                    Array.ConvertAll(ds.Tables["Akcje"].Select(), r => (string)r["akc_akcja"]));
            }
        }

        [Fact]
        public void BrokenSqlIsReportedAsProgramException()
        {
            // No seed data is needed, because the queried table doesn't exist in the schema at
            // all.
            using (var db = new TestDatabase(seed: false))
            {
                db.Connect();
                var e = Assert.Throws<iKsorisException>(() => iDB.instance.Query("SELECT * FROM t_brak", "X"));
                Assert.Equal("Błąd podczas wykonywania zapytania w bazie danych", e.UserMessage);
            }
        }
    }

    public class WersjaBazyFixture : IDisposable
    {
        public TestDatabase Db = new TestDatabase(seed: false);
        /// <summary>
        /// The rows are inserted out of order, and the current version is expected to be 75.12.
        /// Minor numbers therefore compare as numbers: 12 beats 2, although as strings "75.2" would
        /// sort after "75.12".
        /// </summary>
        public WersjaBazyFixture() { Db.Execute("INSERT INTO t_wersje (wer_major, wer_minor) VALUES (74, 3), (75, 12), (75, 2)"); }
        public void Dispose() { Db.Dispose(); }
    }

    [Collection("Database")]
    public class WersjaBazyTests : IClassFixture<WersjaBazyFixture>
    {
        private readonly WersjaBazyFixture f;
        public WersjaBazyTests(WersjaBazyFixture f) { this.f = f; }

        /// <summary>
        /// Against a current version of 75.12: 75.12 passes, 75.13 fails on minor, 74.99 passes on
        /// major alone, and 76.0 fails.
        /// </summary>
        [Theory]
        [InlineData(75, 12, true)]
        [InlineData(75, 13, false)]
        [InlineData(74, 99, true)]
        [InlineData(76, 0, false)]
        public void CheckMinimumVersionComparesMajorThenMinor(int major, int minor, bool expected)
        {
            // Connect clears the cached current version, so each row reads it afresh from this
            // fixture's database.
            f.Db.Connect();
            Assert.Equal("75.12", WersjaBazy.AktualnaWersja.Text);
            Assert.Equal(expected, WersjaBazy.CheckMinimumVersion(major, minor));
        }

        [Fact]
        public void EmptyVersionTableIsAnError()
        {
            // A separate empty database, with no version rows at all, is used instead of the
            // fixture's.
            using (var db = new TestDatabase(seed: false))
            {
                db.Connect();
                var e = Assert.Throws<iKsorisException>(() => WersjaBazy.CheckMinimumVersion(74));
                Assert.Equal("Nie udało się pobrać wersji bazy", e.UserMessage);
            }
        }
    }
}
