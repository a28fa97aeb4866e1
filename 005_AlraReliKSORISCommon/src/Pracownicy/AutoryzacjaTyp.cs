/*
 * Loads authorization type rows from t_pracownicyautoryzacjetypy and maps each row to an
 * AutoryzacjaTyp. GetData builds and runs the query, and GetDataById narrows it to one id,
 * throwing when nothing matches. The constructor reads only pat_ columns, so it also works on the
 * joined rows that Autoryzacja reads.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Pracownicy
{
    public class AutoryzacjaTyp
    {
        public int Id { get; set; }
        public String Nazwa { get; set; }
        public String Opis { get; set; }
        public bool PolitykaHasel { get; set; }
        public JSONObject Ustawienia { get; set; }

        /// <summary>
        /// Ustawienia is parsed from the text stored in pat_ustawienia.
        /// </summary>
        public AutoryzacjaTyp(DataRow row)
        {
            this.Id = AlraRel.Tools.Common.DBHelper.GetIntVal("pat_id", row);
            this.Nazwa = AlraRel.Tools.Common.DBHelper.GetStringVal("pat_nazwa", row);
            this.Opis = AlraRel.Tools.Common.DBHelper.GetStringVal("pat_opis", row);
            this.PolitykaHasel = AlraRel.Tools.Common.DBHelper.GetBoolVal("pat_politykahasel", row);
            this.Ustawienia = new JSONObject(AlraRel.Tools.Common.DBHelper.GetStringVal("pat_ustawienia", row));
        }

        /// <summary>
        /// Only the Id key adds a condition, other keys are ignored, and rows are ordered by
        /// pat_id. A result without the AutoryzacjeTypy table yields an empty list.
        /// </summary>
        public static List<AutoryzacjaTyp> GetData(AlraRel.Tools.Common.DBFilterData filter)
        {
            List<AutoryzacjaTyp> autoryzacje = new List<AutoryzacjaTyp>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_pracownicyautoryzacjetypy");
            builder.AppendOrderBy("pat_id");
            foreach (KeyValuePair<string, object> kvar in filter)
            {
                switch (kvar.Key)
                {
                    case "Id":
                        builder.AppendWhere("pat_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIdToDB(kvar.Value));
                        break;
                    default:
                        break;
                }
            }

            string sql = builder.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(sql, "AutoryzacjeTypy").Result;
            if (ds.Tables.Contains("AutoryzacjeTypy"))
            {
                foreach (DataRow row in ds.Tables["AutoryzacjeTypy"].Rows)
                {
                    AutoryzacjaTyp a = new AutoryzacjaTyp(row);

                    autoryzacje.Add(a);
                }
            }
            return autoryzacje;
        }

        /// <summary>
        /// Returns the first matching type. An empty result raises iKsorisException rather than
        /// returning null.
        /// </summary>
        public static AutoryzacjaTyp GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            var typyAutoryzacji = GetData(filter);
            if (typyAutoryzacji.Count == 0)
            {
                throw new Exceptions.iKsorisException("Nie znaleziono typu autoryzacji");
            }
            return typyAutoryzacji[0];
        }
    }
}
