/*
 * Loads event-topic categories from the category table and builds one object per row, ordered by
 * the kolejnosc column and then by name. The row constructor is shared with TematWydarzenia, which
 * reads the ktw_ columns from a joined row in the same way.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Wydarzenia
{
    public class KategoriaTematowWydarzen : BaseObject
    {
        /// <summary>
        /// Number of ktw_string columns read into StringField; TEXT_FIELD_COUNT plays the same role
        /// for the ktw_text columns.
        /// </summary>
        public const int STRING_FIELD_COUNT = 3;
        public const int TEXT_FIELD_COUNT = 3;
        public int Kolejnosc { get; set; }

        public KategoriaTematowWydarzen(DataRow row)
        {
            Id = DBHelper.GetIntVal("ktw_id", row);
            Nazwa = DBHelper.GetStringVal("ktw_nazwa", row);
            Kolejnosc = DBHelper.GetIntVal("ktw_kolejnosc", row);
            // Dictionary values and additional fields are both parsed from single string columns
            // and tagged with this record type, so they resolve against the category definitions.
            WartosciSlownikow = new WartosciSlownikow( DBHelper.GetStringVal("ktw_wartoscislownikow", row), KARTOTEKA_ENUM.KATEGORIETEMATOWWYDARZEN);
            PolaDodatkowe = new PolaDodatkowe.PolaDodatkoweWartosci(DBHelper.GetStringVal("ktw_poladodatkowe", row), KARTOTEKA_ENUM.KATEGORIETEMATOWWYDARZEN);
            StringField = new AdditionalField("ktw_string", STRING_FIELD_COUNT, row);
            TextField = new AdditionalField("ktw_text", TEXT_FIELD_COUNT, row);
        }

        /// <summary>
        /// Runs an unfiltered query over the whole category table; rows are turned into objects in
        /// the database's sort order.
        /// </summary>
        public static List<KategoriaTematowWydarzen> GetData(DBFilterData filter)
        {
            var retVal = new List<KategoriaTematowWydarzen>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_tematywydarzenkategorie");
            queryBuilder.AppendOrderBy("ktw_kolejnosc,ktw_nazwa");

            DataSet ds = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(false), "KategorieTematowWydarzen").Result;
            // If the named table is absent from the result set, an empty list is returned rather
            // than an error.
            if (ds.Tables.Contains("KategorieTematowWydarzen"))
            {
                foreach (DataRow row in ds.Tables["KategorieTematowWydarzen"].Rows)
                {
                    var kategoria = new KategoriaTematowWydarzen(row);
                    retVal.Add(kategoria);
                }
            }

            return retVal;
        }
    }
}
