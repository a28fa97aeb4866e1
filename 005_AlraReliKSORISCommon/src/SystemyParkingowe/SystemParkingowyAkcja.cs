/*
 * Loads SystemParkingowyAkcja rows from integracje.t_parkingakcje. Akcje caches the full
 * unfiltered list in a static field on first read. GetData narrows the query only by Id and
 * ignores other keys.
 */
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.SystemyParkingowe
{
    public class SystemParkingowyAkcja : BaseObject
    {
        private static List<SystemParkingowyAkcja> _Akcje;

        public static List<SystemParkingowyAkcja> Akcje
        {
            get
            {
                // Filled once on the first read; later reads return the same list instance, so
                // rows added or changed afterwards in the table are not seen through Akcje.
                if (_Akcje == null)
                {
                    _Akcje = GetData(new DBFilterData());
                }
                return _Akcje;
            }
        }

        public int IdSystemu { get; set; }

        public bool Aktywna { get; set; }

        public SystemParkingowyAkcja(DataRow row)
        {
            Id = DBHelper.GetIntVal("pak_id", row);
            // IdSystemu is read from the pak_idparkingsystem column.
            IdSystemu = DBHelper.GetIntVal("pak_idparkingsystem", row);
            Nazwa = DBHelper.GetStringVal("pak_nazwa", row);
            Aktywna = DBHelper.GetBoolVal("pak_aktywna", row);
        }

        public static List<SystemParkingowyAkcja> GetData(DBFilterData filter)
        {
            var lst = new List<SystemParkingowyAkcja>();
            var queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom($"integracje.t_parkingakcje");
            foreach (var kvp in filter)
            {
                switch (kvp.Key)
                {
                    case "Id":
                        {
                            queryBuilder.AppendWhere($"pak_id = :Id");
                            queryBuilder.SetParamValue("Id", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                }
            }
            // Blocks on the query task; when the Akcje table is missing from the result, an empty
            // list is returned.
            var data = (DataSet)Database.iDB.instance.Query(queryBuilder.GetQuery(), "Akcje").Result;
            if (data.Tables.Contains("Akcje"))
            {
                foreach (DataRow row in data.Tables["Akcje"].Rows)
                {
                    var p = new SystemParkingowyAkcja(row);
                    lst.Add(p);
                }
            }
            return lst;
        }
    }
}
