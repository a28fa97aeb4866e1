/*
 * Reads the ways a contractor can be added, each an id and a name, from table
 * t_kontrahencisposobydodania. The full list is kept in a lazily filled static cache. GetData
 * builds the query and applies an Id filter when one is given. It then maps each row of the
 * "SposobyDodania" result table into an object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class KontrahentSposobDodania : BaseObject
    {      
        
            /// <summary>
            /// Private and assigned only in the Lista getter, so once filled the list stays as
            /// first read for the lifetime of the process.
            /// </summary>
            private static List<KontrahentSposobDodania> _Lista;
            public static List<KontrahentSposobDodania> Lista
            {
                get
                {
                    if (_Lista == null)
                    {
                        _Lista = GetData();
                    }
                    return _Lista;
                }
            }

            public KontrahentSposobDodania(DataRow row)
            {
                Id = DBHelper.GetIntVal("ksd_id", row);
                Nazwa = DBHelper.GetStringVal("ksd_nazwa", row);
            }

            public static List<KontrahentSposobDodania> GetData()
            {
                return GetData(new DBFilterData());
            }

            public static List<KontrahentSposobDodania> GetData(DBFilterData filter)
            {
                List<KontrahentSposobDodania> data = new List<KontrahentSposobDodania>();

                DBQueryBuilder builder = new DBQueryBuilder();
                builder.AppendFrom("t_kontrahencisposobydodania");
                // Ordered by id first, so the name column only decides order among rows sharing an
                // id.
                builder.AppendOrderBy("ksd_id, ksd_nazwa");

                // Only the Id key narrows the query; other keys have no effect.
                foreach (var item in filter)
                {
                    switch (item.Key)
                    {
                        case "Id":
                            builder.AppendWhere("ksd_id = :Id");
                            builder.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                            break;
                    }
                }

                String dbQuery = builder.GetQuery(false);                

                DataSet data_set = (DataSet)Database.iDB.instance.Query(dbQuery, "SposobyDodania").Result;

                // A missing result table yields an empty list rather than null.
                if (data_set.Tables.Contains("SposobyDodania"))
                {
                    foreach (DataRow row in data_set.Tables["SposobyDodania"].Rows)
                    {
                        KontrahentSposobDodania sposobDodania = new KontrahentSposobDodania(row);
                        data.Add(sposobDodania);
                    }
                }

                return data;
            }      

    }
}
