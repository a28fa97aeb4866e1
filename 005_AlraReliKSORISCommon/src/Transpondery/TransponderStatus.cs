/*
 * Holds one tag status and loads statuses from t_transponderystatusy. The DataRow constructor
 * reads the tst_ columns, so Transponder can build a status from its own joined row. GetData
 * filters only on Id and maps every row in the Statusy table through that constructor.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Transpondery
{
    public class TransponderStatus
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
        /// <summary>
        /// Read from tst_aktywny through GetBoolVal.
        /// </summary>
        public bool Aktywny { get; set; }

        public TransponderStatus(DataRow row)
        {
            Id = DBHelper.GetIntVal("tst_id", row);
            Nazwa = DBHelper.GetStringVal("tst_nazwa", row);
            Aktywny = DBHelper.GetBoolVal("tst_aktywny", row);
        }

        public static List<TransponderStatus> GetData(DBFilterData filter)
        {
            List<TransponderStatus> dataList = new List<TransponderStatus>();


            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_transponderystatusy");

            foreach (KeyValuePair<string, object> dataField in filter)
            {
                switch (dataField.Key)
                {
                    case "Id":
                        // A string id is parsed with TryParse, so "3" becomes 3 and an unparsable
                        // string becomes 0; other values go to ParseIntToDB unchanged.
                        queryBuilder.AppendWhere("t_transponderystatusy.tst_id = :IdStatusu");
                        if (dataField.Value is string)
                        {
                            int recordId = 0;
                            int.TryParse(dataField.Value as string, out recordId);
                            queryBuilder.SetParamValue("IdStatusu", DBHelper.ParseIntToDB(recordId));
                        }
                        else
                        {
                            queryBuilder.SetParamValue("IdStatusu", DBHelper.ParseIntToDB(dataField.Value));
                        }
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // An empty list comes back when the Statusy table is missing from the DataSet.
            DataSet data = (DataSet)iDB.instance.Query(query, "Statusy").Result;


            if (data.Tables.Contains("Statusy"))
            {
                foreach (DataRow rw in data.Tables["Statusy"].Rows)
                {
                    TransponderStatus dataItem = new TransponderStatus(rw);
                    dataList.Add(dataItem);
                }
            }

            return dataList;
        }
    }
}
