/*
 * Loads ticket groups from t_biletygrupy as id/name objects, optionally narrowed to one id, and
 * caches the unfiltered list in the static GrupyBiletow on first read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
	public class GrupaBiletow : BaseObject
	{
      /// <summary>
      /// Filled with the full list on first read; assigning null makes the next read reload it.
      /// </summary>
      private static List<GrupaBiletow> _GrupyBiletow = null;
      public static List<GrupaBiletow> GrupyBiletow 
      {
         get
         {
            if (_GrupyBiletow == null)
            {
               _GrupyBiletow = GetData(new DBFilterData());
            }
            return _GrupyBiletow;
         }
         set { _GrupyBiletow = value; }
      }

		public GrupaBiletow(DataRow row)
		{
			Id = DBHelper.GetIntVal("bgr_id", row);
			Nazwa = DBHelper.GetStringVal("bgr_nazwa", row);
		}

		/// <summary>
		/// Sorting by name then id keeps groups with equal names in a fixed order. Only the filter
		/// key Id adds a condition; other keys are ignored, and a missing result table gives an
		/// empty list.
		/// </summary>
		public static List<GrupaBiletow> GetData(DBFilterData filter)
		{
			List<GrupaBiletow> result = new List<GrupaBiletow>();
			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendFrom("t_biletygrupy");
			qb.AppendOrderBy("bgr_nazwa,bgr_id");

			foreach (var item in filter)
			{
				if (item.Key == "Id")
				{
					qb.AppendWhere(" bgr_id = :Id");
					qb.AddParamName("Id", DBHelper.ParseIdToDB(item.Value));
				}
			}

			DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "BiletyGrupy").Result;


			if (ds.Tables.Contains("BiletyGrupy")) 
			{
				foreach (DataRow row in ds.Tables["BiletyGrupy"].Rows)
				{
					GrupaBiletow item = new GrupaBiletow(row);
					result.Add(item);
				}
			}

			return result;
		}
	}

}
