/*
 * Loads event topics, each with its category, from a query that joins the topic and category
 * tables. A lazily filled static list holds the non-archived topics so callers can reuse them. The
 * query can be narrowed by archive state and by term id, and a topic counts as active only while
 * it is not archived.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Wydarzenia
{
    public class TematWydarzenia : BaseObject
    {
        /// <summary>
        /// Filled on the first read of TematyCollection with only non-archived topics; assigning
        /// null through the setter makes the next read query the database again.
        /// </summary>
        private static List<TematWydarzenia> _TematyCollection = null;
        public static List<TematWydarzenia> TematyCollection
        {
            get 
            {
                if (_TematyCollection == null)
                {
                    DBFilterData dbFilterData = new DBFilterData();
                    dbFilterData.Add("Archiwum", false);
                    _TematyCollection = TematWydarzenia.GetData(dbFilterData);
                }
                return _TematyCollection; 
            }
            set { _TematyCollection = value; }
        }
        public int IdKategorii { get; set; }
        public string Opis { get; set; }
        public int Kolejnosc { get; set; }
        public bool Archiwum { get; set; }

        public KategoriaTematowWydarzen Kategoria { get; set; }

        public TematWydarzenia(DataRow row)
        {
            // GetData joins the category table, so Kategoria is read from the ktw_ columns of the
            // same row.
            Kategoria = new KategoriaTematowWydarzen(row);
            this.Id = DBHelper.GetIntVal("twd_id", row);
            this.IdKategorii = DBHelper.GetIntVal("twd_idkategorii", row);
            this.Nazwa = DBHelper.GetStringVal("twd_nazwa", row);
            this.Opis = DBHelper.GetStringVal("twd_opis", row);
            this.Kolejnosc = DBHelper.GetIntVal("twd_kolejnosc", row);
            this.Archiwum = DBHelper.GetBoolVal("twd_archiwum", row);
            PolaDodatkowe = new PolaDodatkowe.PolaDodatkoweWartosci(DBHelper.GetStringVal("twd_poladodatkowe", row), KARTOTEKA_ENUM.TEMATYWYDARZEN);
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("twd_wartoscislownikow", row), KARTOTEKA_ENUM.TEMATYWYDARZEN);
        }

        /// <summary>
        /// Builds one query from the filter entries; keys other than Archiwum and IdTerminu are
        /// ignored, so an empty filter returns every topic, archived ones included.
        /// </summary>
        public static List<TematWydarzenia> GetData(DBFilterData filter)
        {

            var retVal = new List<TematWydarzenia>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_tematywydarzen");
            // A LEFT JOIN keeps topics that have no category; for those rows the ktw_ columns are
            // null when Kategoria is built.
            queryBuilder.AppendJoin("LEFT JOIN t_tematywydarzenkategorie ON twd_idkategorii = ktw_id");
            queryBuilder.AppendOrderBy("twd_kolejnosc,twd_nazwa");
            foreach (KeyValuePair<string, object> keyValue in filter)
            {
                switch (keyValue.Key)
                {
                    case "Archiwum":
                        // Only false adds a condition; true leaves the query open, so archived and
                        // active topics both come back, not archived ones only.
                        if (!(bool)keyValue.Value)
                            queryBuilder.AppendWhere(" twd_archiwum = false ");
                        break;
                    case "IdTerminu":
                        // The INNER JOIN keeps only topics linked to the given term, and the term
                        // id is bound as the named parameter :IdTerminu instead of being written
                        // into the SQL.
                        queryBuilder.AppendJoin("INNER JOIN t_terminytematywydarzen on tte_idtematu = twd_id");
                        queryBuilder.AppendWhere(" tte_idterminu = :IdTerminu");
                        queryBuilder.AddParamName("IdTerminu", DBHelper.ParseIntToDB(keyValue.Value));
                        break;
                }
            }

            // Blocks on the query task; the table name passed here must match the one looked up
            // below, or the result is an empty list.
            DataSet ds = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(false), "TematyWydarzen").Result;
            if (ds.Tables.Contains("TematyWydarzen"))
            {
                foreach (DataRow row in ds.Tables["TematyWydarzen"].Rows)
                {
                    var temat = new TematWydarzenia(row);
                    retVal.Add(temat);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Archived topics count as inactive, so IsActive is simply the negation of Archiwum.
        /// </summary>
        public override bool IsActive()
        {
            return !Archiwum;
        }
    }
}
