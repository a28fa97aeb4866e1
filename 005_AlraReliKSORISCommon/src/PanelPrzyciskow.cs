/*
 * Loads button panels from the t_panele table together with their type, and turns each panel's
 * stored JSON settings into a PanelData. GetData runs one query with an optional Id condition and
 * builds one panel per returned row. GetDataById returns the first match or null.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace AlraRel.iKSORIS.Common
{
    public class PanelPrzyciskow
    {
        public PanelPrzyciskow(DataRow row)
        {
            Id = DBHelper.GetIntVal("pan_id", row);
            Nazwa = DBHelper.GetStringVal("pan_nazwa", row);
            IdTypu = DBHelper.GetIntVal("pan_idtypu", row);
            // The type is built only when the row carries a pat_id column, which the join in
            // GetData supplies.
            if (DBHelper.ConstainsColumn("pat_id", row))
                Typ = new PanelPrzyciskowTyp(row);
            UstawieniaJson = DBHelper.GetStringVal("pan_ustawienia", row);

            // Settings that fail to parse are ignored, leaving Ustawienia null while the raw text
            // stays in UstawieniaJson.
            try
            {
                if (!String.IsNullOrEmpty(UstawieniaJson))
                    Ustawienia = JsonConvert.DeserializeObject<PanelData>(UstawieniaJson);
            }
            catch
            {
               
            }

            
        }
        public int Id { get; set; }
        public static List<PanelPrzyciskow> GetData(DBFilterData filter)
        {
            List<PanelPrzyciskow> result = new List<PanelPrzyciskow>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_panele");
            // The inner join leaves out panels whose type id has no matching type row.
            qb.AppendJoin("INNER JOIN t_paneletypy ON pat_id = pan_idtypu");
           

            foreach (var item in filter)
            {
                // Only the Id key narrows the query; any other key returns every panel.
                switch (item.Key)
                {
                    case "Id":
                        {
                            qb.AppendWhere("t_panele.pan_id = :IdPanelu");
                            qb.SetParamValue("IdPanelu", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }
                }
            }

            string SQL = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(SQL, "Panele").Result;
            if (ds.Tables.Contains("Panele"))
            {
                foreach (DataRow row in ds.Tables["Panele"].Rows)
                {
                    PanelPrzyciskow item = new PanelPrzyciskow(row);
                    result.Add(item);
                }
            }

            return result;
        }

        public static PanelPrzyciskow GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData { { "Id", id } };
            return GetData(filter).FirstOrDefault();
        }

        public string Nazwa { get; set; }
        /// <summary>
        /// The row constructor does not fill Opis.
        /// </summary>
        public string Opis { get; set; }


        public string UstawieniaJson { get; set; }

        public PanelData Ustawienia { get; set; }

        public int IdTypu { get; set; }
        public PanelPrzyciskowTyp Typ { get; set; }
    }
}
