/*
 * Loads bank accounts from t_kontabankowe ordered by name and turns them into combo-box items.
 * Without an explicit filter, only accounts with kba_blokada false are returned.
 */
using System.Collections.Generic;
using System.Data;

using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;

using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
	public class KontoBankowe : BaseObject, IComboBoxItemFactory
	{
		public KontoBankowe(DataRow row)
		{
			Id = DBHelper.GetIntVal("kba_id", row);
			Nazwa = DBHelper.GetStringVal("kba_nazwa", row);
		}

		public static List<KontoBankowe> GetData()
		{
			DBFilterData filter = new DBFilterData();
			filter.Add("Blokada", false);
			return GetData(filter);
		}

		public static List<KontoBankowe> GetData(DBFilterData filter)
		{
			var ret = new List<KontoBankowe>();

			var vDBQueryBuilder = new DBQueryBuilder();
			vDBQueryBuilder.AppendFrom("t_kontabankowe");
			vDBQueryBuilder.AppendOrderBy("kba_nazwa");

			// Only the keys Blokada and Id add conditions; any other key is ignored without error.
			foreach (var kvp in filter)
			{
				switch (kvp.Key)
				{
					case "Blokada":
						vDBQueryBuilder.AppendWhere("kba_blokada = :Blokada");
						vDBQueryBuilder.SetParamValue("Blokada", DBHelper.ParseBoolToDB(kvp.Value));
						break;
					case "Id":
						vDBQueryBuilder.AppendWhere("kba_id = :Id");
						vDBQueryBuilder.SetParamValue("Id", DBHelper.ParseIntToDB(kvp.Value));
						break;
					default:
						break;
				}
			}

			var query = vDBQueryBuilder.GetQuery(false);
			var ds = (DataSet)iDB.instance.Query(query, "KontaBankowe").Result;

			// If the result lacks the named table, an empty list comes back instead of an
			// exception.
			if (ds.Tables.Contains("KontaBankowe"))
				foreach (DataRow dr in ds.Tables["KontaBankowe"].Rows)
					ret.Add(new KontoBankowe(dr));

			return ret;
		}

		public static List<ComboBoxItem> GetComboBoxList()
		{
			return ComboBoxItem.GenerateFromCollection(GetData().ToArray());
		}

		public ComboBoxItem GetComboBoxItem()
		{
			// Tag keeps the account object itself, so a selected item can be mapped back to it.
			return new ComboBoxItem(Nazwa, Id) { Tag = this };
		}
	}
}
