/*
 * Loads records from table t_towarymagazynywiekowanie as Wiekowanie objects, each built from one
 * row's tmw_id, tmw_nazwa and tmw_aktywny columns. GetData turns a filter into a query through
 * GetQuery, runs it and maps the rows of the "Wiekowanie" result table. GetDataById and the static
 * WiekowanieList both go through GetData. Equality and hashing use Id alone.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace AlraRel.iKSORIS.Common.Towary
{
	public class Wiekowanie : BaseObject, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Filled with the active rows on the first read of WiekowanieList and not reloaded
		/// afterwards, so later table changes are not seen.
		/// </summary>
		private static List<Wiekowanie> _Wiekowanie;
		public static List<Wiekowanie> WiekowanieList
		{
			get
			{
				if (_Wiekowanie == null)
				{
					DBFilterData filter = new DBFilterData();
					filter.Add("Aktywny", true);
					_Wiekowanie = GetData(filter);
				}

				return _Wiekowanie;
			}
		}

		public bool Aktywna { get; set; }

		public Wiekowanie(DataRow row)
		{
			Id = DBHelper.GetIntVal("tmw_id", row);
			Nazwa = DBHelper.GetStringVal("tmw_nazwa", row);
			Aktywna = DBHelper.GetBoolVal("tmw_aktywny", row);
		}

		private static DBQueryBuilder GetQuery(DBFilterData filter)
		{
			DBQueryBuilder builder = new DBQueryBuilder();
			builder.AppendFrom("t_towarymagazynywiekowanie");

			// Each recognised key adds one WHERE condition with its own parameter; other keys are
			// ignored, so an empty filter selects every row.
			foreach (var item in filter)
			{
				switch (item.Key)
				{
					case "Id":
						builder.AppendWhere("tmw_id = :Id");
						builder.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
						break;
					case "Id[]":
						builder.AppendWhere("tmw_id=ANY(:Ids)");
						builder.SetParamValue("Ids", DBHelper.ParseIntArrayToDB(item.Value));
						break;
					case "Aktywny":
						builder.AppendWhere("tmw_aktywny = :Aktywny");
						builder.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(item.Value));
						break;
				}
			}

			System.Console.WriteLine(builder.GetQuery(false));
			return builder;
		}

		public static List<Wiekowanie> GetData(DBFilterData filter)
		{
			List<Wiekowanie> result = new List<Wiekowanie>();
			DBQueryBuilder builder = GetQuery(filter);
			DataSet set = iDB.instance.Query(builder.GetQuery(false), "Wiekowanie").Result as DataSet;
			// With no table of that name in the result, an empty list is returned.
			if (set.Tables.Contains(nameof(Wiekowanie)))
			{
				foreach (DataRow row in set.Tables[nameof(Wiekowanie)].Rows)
				{
					Wiekowanie temp = new Wiekowanie(row);
					result.Add(temp);
				}
			}

			return result;
		}

		public static Wiekowanie GetDataById(int id)
		{
			DBFilterData filter = new DBFilterData();
			filter.Add("Id", id);
			List<Wiekowanie> data = GetData(filter);
			// Zero matches and several matches both give null.
			if (data.Count == 1)
				return data[0];

			return null;
		}

		public override bool Equals(object obj)
		{
			// Two instances with the same Id are equal whatever their name or flag, which keeps
			// this consistent with GetHashCode.
			if (obj is Wiekowanie)
				return ((Wiekowanie)obj).Id == Id;

			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
	}
}
