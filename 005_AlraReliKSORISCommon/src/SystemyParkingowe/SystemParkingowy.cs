/*
 * Loads parking-system rows from the integracje.t_parkingsystemy table into objects, each built
 * from one DataRow's pas_ columns. GetData builds the query from a filter, and Systemy caches the
 * unfiltered result in a static list on first read.
 */
namespace AlraRel.iKSORIS.Common.SystemyParkingowe
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Data;
    using AlraRel.Tools.Common;
    using AlraRel.iKSORIS.Common.Database;
    using Npgsql;

    public class SystemParkingowy : BaseObject

    {
        private static List<SystemParkingowy> _Systemy;
        public static List<SystemParkingowy> Systemy 
        { 
            get
            {
                // The unfiltered list is loaded on first access and then kept, so rows added or
                // changed later do not show up here.
                if (_Systemy == null)
                    _Systemy = GetData(new DBFilterData());
                return _Systemy;
            }
        }

        public int IdDomyslneAkcji { get; set; }
        public bool Aktywny { get; set; }
        
		public SystemParkingowy(DataRow row) 
		{
			this.Id = DBHelper.GetIntVal("pas_id", row);
			this.Nazwa = DBHelper.GetStringVal("pas_nazwa", row);
			this.IdDomyslneAkcji = DBHelper.GetIntVal("pas_domyslnaakcja", row);
			this.Aktywny = DBHelper.GetBoolVal("pas_aktywny", row);
	    }
				
		public static List<SystemParkingowy> GetData(DBFilterData filter)
		{
			List<SystemParkingowy> l = new List<SystemParkingowy>();
			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendFrom("integracje.t_parkingsystemy");
			foreach (var pair in filter)
            {
            	// Only the Id key adds a condition and any other key is ignored, so an empty
            	// filter returns every row.
            	if (pair.Key == "Id")
				{
					qb.AppendWhere("pas_id = :Id");
					qb.SetParamValue("Id", AlraRel.Tools.Common.DBHelper.ParseIdToDB(pair.Value));
				}
			}
			var tmpDs = (DataSet)iDB.instance.Query(qb.GetQuery(false), "Systemy").Result;
			// If the query yields no table named Systemy, an empty list is returned rather than
			// null.
			if (tmpDs.Tables.Contains("Systemy"))
			{
				foreach(DataRow row in tmpDs.Tables["Systemy"].Rows)
				{
					var ent = new SystemParkingowy(row);
					l.Add(ent);
				}
			}
			return l;
		}
	}
}
