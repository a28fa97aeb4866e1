/*
 * Maps rows of t_przepustkikategorie to pass categories, each carrying the id of its print
 * template, and loads them with an optional Id filter. Przepustka also uses the row constructor on
 * its joined rows.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Przepustki
{
    public class PrzepustkaKategoria : BaseObject
    {
        public int IdWzorcaWydruku { get; set; }

        public PrzepustkaKategoria()
        {
        }

        /// <summary>
        /// Fills Id and Nazwa, inherited from BaseObject, together with the template id. A template
        /// id of 0 makes Przepustka treat the category as having no template.
        /// </summary>
        public PrzepustkaKategoria(DataRow row)
        {
            this.Id = AlraRel.Tools.Common.DBHelper.GetIntVal("prk_id", row);
            this.Nazwa = AlraRel.Tools.Common.DBHelper.GetStringVal("prk_nazwa", row);
            this.IdWzorcaWydruku = AlraRel.Tools.Common.DBHelper.GetIntVal("prk_idwzorcawydruku", row);
        }

        /// <summary>
        /// Only the Id key adds a condition. Results are sorted by name, then by id, and a missing
        /// result table yields an empty list.
        /// </summary>
        public static List<PrzepustkaKategoria> GetData(AlraRel.Tools.Common.DBFilterData filter)
        {
            List<PrzepustkaKategoria> kategorie = new List<PrzepustkaKategoria>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_przepustkikategorie");
            builder.AppendOrderBy("prk_nazwa, prk_id");
            foreach (KeyValuePair<string, object> kvar in filter)
            {
                switch (kvar.Key)
                {
                    case "Id":
                        builder.AppendWhere("prk_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIntToDB(kvar.Value));
                        break;
                    default:
                        break;
                }
            }

            string sql = builder.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(sql, "KategoriePrzepustek").Result;
            if (ds.Tables.Contains("KategoriePrzepustek"))
            {
                foreach (DataRow row in ds.Tables["KategoriePrzepustek"].Rows)
                {
                    kategorie.Add(new PrzepustkaKategoria(row));
                }
            }
            return kategorie;
        }
    }
}
