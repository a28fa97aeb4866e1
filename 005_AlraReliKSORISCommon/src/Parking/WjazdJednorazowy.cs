/*
 * Loads WjazdJednorazowy records from parking.t_wjazdyjednorazowe, optionally narrowed by Id or
 * IdParkingu, and maps each row through the constructor. The constructor reads only wje_ columns,
 * so it also accepts the joined ticket rows that BiletParkingowy passes it. IdWzorcaWydruku is the
 * template id that BiletParkingowy.Print resolves; a value of 0 there makes Print throw.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Parking
{
    public class WjazdJednorazowy : BaseObject
    {
        public int IdParkingu { get; set; }

        public DateTime DataUtworzenia { get; set; }

        public DateTime DataModyfikacji { get; set; }

        public int IdWzorcaWydruku { get; set; }

        //wskazania
        public Parking Parking
        {
            // Searched afresh in Parking.Parkingi on each read; null when no parking matches
            // IdParkingu.
            get => AlraRel.iKSORIS.Common.Parking.Parking.Parkingi.Where(p => p.Id == IdParkingu).FirstOrDefault();
        }

        public WjazdJednorazowy(DataRow row)
        {
            Id = DBHelper.GetIntVal("wje_id", row);
            IdParkingu = DBHelper.GetIntVal("wje_idparkingu", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("wje_datautworzenia", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("wje_datamodyfikacji", row);
            Nazwa = DBHelper.GetStringVal("wje_nazwa", row);
            IdWzorcaWydruku = DBHelper.GetIntVal("wje_idwzorcawydruku", row);
        }

        public static List<WjazdJednorazowy> GetData(DBFilterData filter)
        {
            var lst = new List<WjazdJednorazowy>();
            var queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom($"parking.t_wjazdyjednorazowe");
            foreach (var kvp in filter)
            {
                switch (kvp.Key)
                {
                    case "Id":
                        {
                            queryBuilder.AppendWhere($"wje_id = :Id");
                            queryBuilder.SetParamValue("Id", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                    case "IdParkingu":
                        {
                            queryBuilder.AppendWhere($"wje_idparkingu = :IdParkingu");
                            queryBuilder.SetParamValue("IdParkingu", DBHelper.ParseIdToDB(kvp.Value));
                            break;
                        }
                }
            }
            // Keys other than Id and IdParkingu add no condition. A missing result table yields an
            // empty list.
            var data = (DataSet)Database.iDB.instance.Query(queryBuilder.GetQuery(), "WjazdyJednorazowe").Result;
            if (data.Tables.Contains("WjazdyJednorazowe"))
            {
                foreach (DataRow row in data.Tables["WjazdyJednorazowe"].Rows)
                {
                    var p = new WjazdJednorazowy(row);
                    lst.Add(p);
                }
            }
            return lst;
        }
    }
}
