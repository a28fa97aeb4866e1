/*
 * Reads rows of t_darowiznycele into DarowiznaCel objects. GetData builds a query ordered by name
 * and id, optionally limited by the Aktywne filter, and runs it through iDB.instance. Each
 * returned row goes to the DataRow constructor, which fills the inherited Id and Nazwa and this
 * class's own properties from the dar_ columns. IsActive reports the Aktywny flag read from
 * dar_aktywne.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class DarowiznaCel : BaseObject
    {
        public string NazwaDlaKlienta { get; set; }
        public string NazwaNaDokumencie { get; set; }
        public string IdZewnetrzne { get; set; }
        public string UwagiDoPozycjiDokumentu { get; set; }
        public bool Aktywny { get; set; }

        public override bool IsActive()
        {
            return Aktywny;
        }

        /// <summary>
        /// Konstruktor pustego celu darowizny
        /// </summary>
        public DarowiznaCel()
        {}

        /// <summary>
        /// The row must carry the dar_ columns selected by GetData, since every property is read
        /// from it by column name.
        /// </summary>
        public DarowiznaCel(DataRow row)
        {
            Id = DBHelper.GetIntVal("dar_id", row);
            Nazwa = DBHelper.GetStringVal("dar_nazwa", row);
            NazwaDlaKlienta = DBHelper.GetStringVal("dar_nazwadlaklienta", row);
            NazwaNaDokumencie = DBHelper.GetStringVal("dar_nazwanadokumencie", row);
            IdZewnetrzne = DBHelper.GetStringVal("dar_idzewnetrzne", row);
            UwagiDoPozycjiDokumentu = DBHelper.GetStringVal("dar_uwagidopozycjidokumentu", row);
            Aktywny = DBHelper.GetBoolVal("dar_aktywne", row);
        }

        public static List<DarowiznaCel> GetData(DBFilterData filter)
        {
            var retData = new List<DarowiznaCel>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_darowiznycele");
            // Sorting by id after name keeps the order stable when two records share a name.
            queryBuilder.AppendOrderBy("dar_nazwa,dar_id");

            // Only the DBFilterData.Aktywne key is acted on, so an empty filter returns every row
            // of the table.
            foreach (KeyValuePair<string, object> param in filter)
            {
                if (param.Key == DBFilterData.Aktywne)
                {
                    queryBuilder.AppendWhere("dar_aktywne = :Aktywne");
                    queryBuilder.SetParamValue(DBFilterData.Aktywne, DBHelper.ParseBoolToDB(param.Value));
                }
            }

            string query = queryBuilder.GetQuery(false);
            // The call blocks on Result, and the table name given here must match the one checked
            // below.
            DataSet ds = (DataSet)iDB.instance.Query(query, "DarowiznyCele").Result;
            // When the result holds no such table, an empty list is returned instead of an error.
            if (ds.Tables.Contains("DarowiznyCele"))
            {
                foreach (DataRow row in ds.Tables["DarowiznyCele"].Rows)
                {
                    DarowiznaCel d = new DarowiznaCel(row);
                    retData.Add(d);
                }
            }

            return retData;
        }
    }
}
