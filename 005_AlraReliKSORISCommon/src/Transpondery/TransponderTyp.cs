/*
 * Holds one tag type and loads types from t_transponderytypy. The DataRow constructor reads the
 * tty_ id, name and symbol. GetData accepts only the Id filter key, runs the query and maps every
 * row in the Typy table through that constructor.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Transpondery
{
    public class TransponderTyp
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public string Symbol { get; set; }

        public TransponderTyp(DataRow row)
        {
            Id = DBHelper.GetIntVal("tty_id", row);
            Nazwa = DBHelper.GetStringVal("tty_nazwa", row);
            Symbol = DBHelper.GetStringVal("tty_symbol", row);
        }

        public static List<TransponderTyp> GetData(DBFilterData filter)
        {
            List<TransponderTyp> dataList = new List<TransponderTyp>();


            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_transponderytypy");

            foreach (KeyValuePair<string, object> dataField in filter)
            {
                switch (dataField.Key)
                {
                    // A string id is parsed with TryParse, so "2" becomes 2 and an unparsable
                    // string becomes 0; other values go to ParseIntToDB unchanged.
                    case "Id":
                        queryBuilder.AppendWhere("t_transponderytypy.tty_id = :IdTypu");
                        if (dataField.Value is string)
                        {
                            int recordId = 0;
                            int.TryParse(dataField.Value as string, out recordId);
                            queryBuilder.SetParamValue("IdTypu", DBHelper.ParseIntToDB(recordId));
                        }
                        else
                        {
                            queryBuilder.SetParamValue("IdTypu", DBHelper.ParseIntToDB(dataField.Value));
                        }
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // An empty list comes back when the Typy table is missing from the DataSet.
            DataSet data = (DataSet)iDB.instance.Query(query, "Typy").Result;


            if (data.Tables.Contains("Typy"))
            {
                foreach (DataRow rw in data.Tables["Typy"].Rows)
                {
                    TransponderTyp dataItem = new TransponderTyp(rw);
                    dataList.Add(dataItem);
                }
            }

            return dataList;
        }
    }
}
