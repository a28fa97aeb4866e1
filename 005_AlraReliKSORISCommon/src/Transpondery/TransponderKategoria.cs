/*
 * Holds one tag category and loads categories from t_transponderykategorie. The DataRow
 * constructor reads only tka_ columns, which is why Transponder can build a category from its own
 * joined row. GetData turns the Id and Ids filter keys into WHERE conditions, runs the query and
 * maps every row in the Kategorie table through that constructor.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Transpondery
{
    public class TransponderKategoria
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Kolor { get; set; }
        /// <summary>
        /// Read from tka_idtypu, while Transponder's Typ filter compares tka_idtyputranspondera.
        /// </summary>
        public int IdTypu { get; set; }

        public TransponderKategoria(DataRow row)
        {
            Id = DBHelper.GetIntVal("tka_id", row);
            Symbol = DBHelper.GetStringVal("tka_symbol", row);
            Nazwa = DBHelper.GetStringVal("tka_nazwa", row);
            Kolor = DBHelper.GetStringVal("tka_kolor", row);
            IdTypu = DBHelper.GetIntVal("tka_idtypu", row);
        }

        public static List<TransponderKategoria> GetData(DBFilterData filter)
        {
            List<TransponderKategoria> dataList = new List<TransponderKategoria>();


            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_transponderykategorie");

            foreach (KeyValuePair<string, object> dataField in filter)
            {
                switch (dataField.Key)
                {
                    // A string id is parsed with TryParse, so "12" becomes 12 and an unparsable
                    // string becomes 0; any other value goes to ParseIntToDB as it is.
                    case "Id":
                        queryBuilder.AppendWhere("t_transponderykategorie.tka_id = :IdKategorii");
                        if (dataField.Value is string)
                        {
                            int recordId = 0;
                            int.TryParse(dataField.Value as string, out recordId);
                            queryBuilder.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(recordId));
                        }
                        else
                        {
                            queryBuilder.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(dataField.Value));
                        }
                        break;
                    // Ids takes a collection, hands it straight to ParseIntArrayToDB and matches
                    // any of its values with = ANY.
                    case "Ids":
                        queryBuilder.AppendWhere("t_transponderykategorie.tka_id = ANY (:TerminyIds)");
                        queryBuilder.SetParamValue("TerminyIds", DBHelper.ParseIntArrayToDB(dataField.Value));
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // An empty list comes back when the Kategorie table is missing from the DataSet.
            DataSet data = (DataSet)iDB.instance.Query(query, "Kategorie").Result;


            if (data.Tables.Contains("Kategorie"))
            {
                foreach (DataRow rw in data.Tables["Kategorie"].Rows)
                {
                    TransponderKategoria dataItem = new TransponderKategoria(rw);
                    dataList.Add(dataItem);
                }
            }

            return dataList;
        }
    }
}
