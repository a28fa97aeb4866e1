/*
 * Loads document categories (id and name) from t_dokumentykategorie sorted by name, caches them in
 * the static KategorieCollection on first read, and turns a collection into ComboBoxItem entries
 * for selection lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
	public class DokumentyKategoria : BaseObject
	{
		/// <summary>
		/// Stays null until the first read; assigning null makes the next read query the database
		/// again.
		/// </summary>
		private static DokumentyKategorieCollection _KategorieCollection = null;
		public static DokumentyKategorieCollection KategorieCollection {
			get {
				if (_KategorieCollection == null) {
					_KategorieCollection = GetData();
				}
				return _KategorieCollection;
			}
			set { _KategorieCollection = value; }
		}

		public DokumentyKategoria()
		{
			
		}

		/// <summary>
		/// Id and Nazwa are inherited from BaseObject; only dka_id and dka_nazwa are read.
		/// </summary>
		public DokumentyKategoria(DataRow row)
		{
			Id = DBHelper.GetIntVal("dka_id", row);
			Nazwa = DBHelper.GetStringVal("dka_nazwa", row);
		}

		public static DokumentyKategorieCollection GetData()
		{
			DokumentyKategorieCollection result = new DokumentyKategorieCollection();
			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendFrom("t_dokumentykategorie");
			qb.AppendOrderBy("dka_nazwa");
			DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(), "DokumentyKategorie").Result;


			if (ds.Tables.Contains("DokumentyKategorie"))
			{
				foreach (DataRow row in ds.Tables["DokumentyKategorie"].Rows)
				{
					DokumentyKategoria item = new DokumentyKategoria(row);
					result.Add(item);
				}
			}

			return result;
		}
	}

	public class DokumentyKategorieCollection : List<DokumentyKategoria>
	{
		/// <summary>
		/// Each category becomes a ComboBoxItem built from its name and id, in collection order, so
		/// the name sort from GetData carries over.
		/// </summary>
		public List<ComboBoxItem> GetComboBoxItems()
		{
			List<ComboBoxItem> result = new List<ComboBoxItem>();
			foreach (DokumentyKategoria item in this)
			{
				result.Add(new ComboBoxItem(item.Nazwa, item.Id));
			}
			return result;
		}
	}
}
