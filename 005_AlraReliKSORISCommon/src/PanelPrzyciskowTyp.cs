/*
 * Loads button panel types from t_paneletypy and turns each type's default JSON settings into a
 * PanelData. GetData runs one query with an optional Id condition and builds one type per returned
 * row. GetDataById returns the first match or null. Panels build their type from the same row
 * through the constructor when the panel query joins this table.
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
    public class PanelPrzyciskowTyp
    {
        public PanelPrzyciskowTyp(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("pat_id", row);
            this.Nazwa = DBHelper.GetStringVal("pat_nazwa", row);
            this.Opis = DBHelper.GetStringVal("pat_opis", row);
            UstawieniaDomyslneJson = DBHelper.GetStringVal("pat_ustawieniadomyslne", row);

            try
            {
                // Defaults that fail to parse are ignored, leaving UstawieniaDomyslne null while
                // the raw text stays in UstawieniaDomyslneJson.
                if (!String.IsNullOrEmpty(UstawieniaDomyslneJson))
                    UstawieniaDomyslne = JsonConvert.DeserializeObject<PanelData>(UstawieniaDomyslneJson);
            }
            catch
            {

            }
        }
        public int Id { get; set; }

        public string Nazwa { get; set; }
        public string Opis { get; set; }



        public string UstawieniaDomyslneJson { get; set; }

        public PanelData UstawieniaDomyslne { get; set; }
        public static List<PanelPrzyciskowTyp> GetData(DBFilterData filter)
        {
            List<PanelPrzyciskowTyp> result = new List<PanelPrzyciskowTyp>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_paneletypy");
      
            

            foreach (var item in filter)
            {
                // Only the Id key narrows the query; any other key returns every type.
                switch (item.Key)
                {
                    case "Id":
                        {
                            qb.AppendWhere("t_paneletypy.pat_id = :IdTypu");
                            qb.SetParamValue("IdTypu", DBHelper.ParseIntToDB(item.Value));
                            break;
                        }
                }
            }

            string SQL = qb.GetQuery();
            // Result blocks until the query finishes. If no table named Typy comes back, an empty
            // list is returned.
            DataSet ds = (DataSet)iDB.instance.Query(SQL, "Typy").Result;
            if (ds.Tables.Contains("Typy"))
            {
                foreach (DataRow row in ds.Tables["Typy"].Rows)
                {
                    PanelPrzyciskowTyp item = new PanelPrzyciskowTyp(row);
                    result.Add(item);
                }
            }

            return result;
        }

        public static PanelPrzyciskowTyp GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData { { "Id", id } };
            return GetData(filter).FirstOrDefault();
        }
    }
}
