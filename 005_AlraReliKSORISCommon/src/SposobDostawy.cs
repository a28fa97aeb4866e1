/*
 * Loads rows of t_sposobydostawy into SposobDostawy objects, one per row, each filled column by
 * column from its DataRow. GetData builds the query, runs it through iDB.instance and returns the
 * list in sdo_kolejnosc order. Nothing is cached, so each call queries the database again.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class SposobDostawy : BaseObject
    {
        public int IdTowaru { get; set; }
        public string Opis { get; set; }
        public int Kolejnosc { get; set; }
        public bool Aktywne { get; set; }

        /// <summary>
        /// Comes straight from the sdo_aktywny column read in the row constructor. An object made
        /// with the empty constructor reports false until Aktywne is set.
        /// </summary>
        public override bool IsActive()
        {
            return Aktywne;
        }

        public SposobDostawy() { }

        public SposobDostawy(DataRow row)
        {
            Id = DBHelper.GetIntVal("sdo_id", row);
            IdTowaru = DBHelper.GetIntVal("sdo_idtowaru", row);
            Nazwa = DBHelper.GetStringVal("sdo_nazwa", row);
            Opis = DBHelper.GetStringVal("sdo_opis", row);
            Kolejnosc = DBHelper.GetIntVal("sdo_kolejnosc", row);
            Aktywne = DBHelper.GetBoolVal("sdo_aktywny", row);
        }

        public static List<SposobDostawy> GetData()
        {
            List<SposobDostawy> data = new List<SposobDostawy>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_sposobydostawy");
            qb.AppendOrderBy("sdo_kolejnosc");
            string sqlSelect = qb.GetQuery(false);

            DataSet ds = (DataSet)iDB.instance.Query(sqlSelect, "SposobyDostaw").Result;
            // When the result set holds no table named SposobyDostaw, the method returns an empty
            // list rather than failing.
            if (ds.Tables.Contains("SposobyDostaw"))
            {
                foreach (DataRow row in ds.Tables["SposobyDostaw"].Rows)
                {
                    SposobDostawy sposobDostawy = new SposobDostawy(row);
                    data.Add(sposobDostawy);
                }
            }
            return data;
        }

    }
}
