/*
 * Tests DBQueryBuilder, which assembles SQL from appended select, from, join, where and order
 * parts and replaces :Name parameters with SQL literals made by DBHelper's Parse*ToDB helpers.
 * Also covers the typed getters of DBFilterData and DBHelper's readers over DataRow values. The
 * expected strings pin exact spacing, so any change in builder output shows up here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using Xunit;

namespace Tests.Part006
{
    public class DBQueryTests
    {
        /// <summary>
        /// Shared query: select fields are joined by commas with no space, each AppendWhere becomes
        /// a parenthesised clause joined with AND, and the join text is copied verbatim.
        /// </summary>
        static DBQueryBuilder KontrahenciQuery()
        {
            var qb = new DBQueryBuilder();
            qb.AppendSelect("kon_id");
            qb.AppendSelect("kon_nazwa");
            qb.AppendFrom("t_kontrahenci");
            qb.AppendJoin("LEFT JOIN t_kraje ON kon_idkraju = kra_id");
            qb.AppendWhere("kon_nazwa = :Nazwa");
            qb.AppendWhere("kon_id = ANY (:Ids)");
            qb.AppendWhere("kon_aktywny = :Aktywne AND kon_utworzono >= :Od");
            qb.AppendOrderBy("kon_nazwa");
            // Worked example: the input text becomes E'O''Brien \\ Syn', with the quote doubled
            // and the backslash doubled inside a PostgreSQL E-string.
            qb.SetParamValue("Nazwa", DBHelper.ParseStringToDB("O'Brien \\ Syn"));
            qb.SetParamValue("Ids", DBHelper.ParseIntArrayToDB(new[] { 1, 2 }));
            qb.SetParamValue("Aktywne", DBHelper.ParseBoolToDB(true));
            qb.SetParamValue("Od", DBHelper.ParseDateToDB(new DateTime(2024, 3, 5)));
            return qb;
        }

        [Fact]
        public void SelectQueryWithParametersIsBuilt()
        {
            // The double space before WHERE is part of the expected output. The int array becomes
            // ARRAY[1,2]::integer[], the bool becomes True and the date becomes date('...').
            Assert.Equal(
                "SELECT kon_id,kon_nazwa FROM t_kontrahenci LEFT JOIN t_kraje ON kon_idkraju = kra_id " +
                " WHERE (kon_nazwa = E'O''Brien \\\\ Syn') AND (kon_id = ANY (ARRAY[1,2]::integer[]))" +
                " AND (kon_aktywny = True AND kon_utworzono >= date('2024-03-05')) ORDER BY kon_nazwa",
                KontrahenciQuery().GetQuery());
        }

        [Fact]
        public void CountQueryDropsFieldsAndOrder()
        {
            var qb = KontrahenciQuery();
            qb.SetLimit(10);
            // GetQuery(true) replaces the field list with COUNT(*) and drops ORDER BY but keeps
            // LIMIT.
            string sql = qb.GetQuery(true);
            Assert.StartsWith("SELECT COUNT(*)  FROM t_kontrahenci", sql);
            Assert.DoesNotContain("ORDER BY", sql);
            Assert.EndsWith(" LIMIT 10", sql);
        }

        [Fact]
        public void PagedCountQueryKeepsItsOnlyRow()
        {
            var qb = KontrahenciQuery();
            qb.SetLimit(10);
            qb.SetOffset(20);
            Assert.EndsWith(" LIMIT 10 OFFSET 20", qb.GetQuery());
            // With an offset set, the normal query ends in LIMIT then OFFSET, while the count
            // query drops OFFSET so its single row is not skipped.
            Assert.DoesNotContain("OFFSET", qb.GetQuery(true));
        }

        [Fact]
        public void UnsetParameterStaysAndQueryPartIsReplaced()
        {
            var qb = new DBQueryBuilder();
            // $$$name$$$ marks a text slot filled by SetQueryPart. Parameters that are never given
            // a value, such as :B, stay in the SQL as written.
            qb.SetQuery("SELECT * FROM $$$tabela$$$ WHERE a = :A AND b = :B ");
            qb.SetQueryPart("tabela", "t_bilety");
            qb.SetParamValue("A", DBHelper.ParseIntToDB(0));
            // ParseIntToDB(0) yields null, so a zero value is written as SQL null.
            Assert.Equal("SELECT * FROM t_bilety WHERE a = null AND b = :B ", qb.GetQuery());
        }

        [Fact]
        public void FilterDataGivesTypedValues()
        {
            var filter = new DBFilterData();
            // Adding the same key again leaves 7L as the value, and GetIntValue converts that long
            // to int.
            filter.AddValue(DBFilterData.Id, (short)5);
            filter.AddValue(DBFilterData.Id, 7L);
            filter.Add(DBFilterData.Ids, new[] { 3, 4 });
            // DBNull counts as no value: HasValue is false and GetStringValue returns empty. Keys
            // that are missing give 0 or an empty array rather than throwing.
            filter.Add("Nazwa", DBNull.Value);
            filter.Add("Numer", "12");

            // Numer was stored as the string 12, and GetIntValue parses it.
            Assert.Equal(7, filter.GetIntValue(DBFilterData.Id));
            Assert.Equal(12, filter.GetIntValue("Numer"));
            Assert.Equal(new[] { 3, 4 }, filter.GetIntArrayValue(DBFilterData.Ids));
            Assert.False(filter.HasValue("Nazwa"));
            Assert.Equal("", filter.GetStringValue("Nazwa"));
            Assert.Equal(0, filter.GetIntValue("Brak"));
            Assert.Empty(filter.GetIntArrayValue("Brak"));

            // Entries passed to the constructor are readable through the getters, and
            // GetStringValue turns the bool into True.
            var copy = new DBFilterData(new Dictionary<string, object> { { DBFilterData.Aktywne, true } });
            Assert.Equal("True", copy.GetStringValue(DBFilterData.Aktywne));
        }

        [Fact]
        public void GzipTextRoundTripsThroughDataRow()
        {
            string text = "Zażółć gęślą jaźń – " + new string('x', 200);
            // For this highly repetitive text, the compressed E-string literal comes out shorter
            // than the text itself.
            string literal = DBHelper.ParseStringGZIPToDB(text);
            Assert.StartsWith("E'", literal);
            Assert.True(literal.Length < text.Length);

            var table = new DataTable();
            table.Columns.Add("opis", typeof(string));
            // Removing the leading E' and the trailing quote stores the bare payload, as a read
            // row would hold it, and GetStringGZIPVal restores the original text from it.
            table.Rows.Add(literal.Substring(2, literal.Length - 3));
            Assert.Equal(text, DBHelper.GetStringGZIPVal("opis", table.Rows[0]));
            // Empty text is written as the null literal, not as a compressed empty string.
            Assert.Equal("null", DBHelper.ParseStringGZIPToDB(""));
        }

        [Fact]
        public void NullGuidReadsAsEmpty()
        {
            var table = new DataTable();
            table.Columns.Add("pli_identyfikator", typeof(Guid));
            table.Rows.Add(DBNull.Value);
            // A DBNull Guid column reads as Guid.Empty instead of throwing.
            Assert.Equal(Guid.Empty, DBHelper.GetGuidVal("pli_identyfikator", table.Rows[0]));
        }

        [Fact]
        public void StringArrayOverloadWritesNullForEmptyItems()
        {
            // Empty items become null and quotes are doubled. An argument that is not a string
            // array gives null.
            Assert.Equal("ARRAY[E'a',null,E'b''c']::varchar[]", DBHelper.ParseStringArrayToDB(new[] { "a", "", "b'c" }));
            Assert.Equal("null", DBHelper.ParseStringArrayToDB(5));
        }
    }
}
