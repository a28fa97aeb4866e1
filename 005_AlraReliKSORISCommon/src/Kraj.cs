/*
 * Represents a country row from t_kraje and serves cached lists of countries for lookups and combo
 * boxes. GetData builds a query, applies the recognised filter keys and maps each row through the
 * DataRow constructor into a KrajCollection. The static Wszystkie and Aktywne properties load
 * lazily through GetData and stay cached until UpdateAktywne reloads the active list. Save sends
 * the name to a database function and, for an object with Id 0, stores the id it returns.
 */
using System.Collections.Generic;
using System.Data;

using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;

using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common
{
	public class Kraj : BaseObject, IComboBoxItemFactory
	{
		public static List<string> FieldList = new List<string>()
		{
			"kra_id", "kra_nazwa", "kra_idzewnetrzne", "kra_maskakodupocztowego"
		};

		public static KrajCollection Wszystkie
		{
			get
			{
				// Loaded once and then cached. GetData() applies DefaultFilter, so this holds the
				// same active-only set as Aktywne, but in its own list.
				if (_Wszystkie == null)
					_Wszystkie = GetData();
				return _Wszystkie;
			}
		}

		public static void UpdateAktywne()
		{
			// Only the active cache is reloaded; Wszystkie keeps whatever it loaded first.
			_Aktywne = null;
			_Aktywne = GetData(DefaultFilter());
		}

		public static KrajCollection Aktywne
		{
			get
			{
				if (_Aktywne == null)
					_Aktywne = GetData(DefaultFilter());
				return _Aktywne;
			}
		}

		private static KrajCollection _Wszystkie = null;
		private static KrajCollection _Aktywne = null;

		/// <summary>
		/// Identyfikator zewnętrzny
		/// </summary>
		public string IdZewnetrzne { get; set; }

		/// <summary>
		/// Format kodu pocztowego
		/// </summary>
		public string MaskaKoduPocztowego { get; set; }

		/// <summary>
		/// Tablica wyrażeń regularnych weryfikujących poprawność NIP dla danego państwa
		/// </summary>
		public string[] NipRegexArray { get; set; }

		/// <summary>
		/// Złączony regex dla NIP'u
		/// </summary>
		public string NipRegex
		{
			get
			{
				// Each pattern is trimmed and wrapped in its own group before joining with "|",
				// e.g. [" \d{10} ", "[A-Z]{2}\d+"] gives "(\d{10})|([A-Z]{2}\d+)". A null array
				// gives an empty string.
				if (NipRegexArray != null)
				{
					List<string> vAllRegex = new List<string>();
					foreach (var vRegex in NipRegexArray)
					{
						string vRegexParsed = "(" + vRegex.Trim() + ")";
						vAllRegex.Add(vRegexParsed);
					}
					return string.Join("|", vAllRegex.ToArray());
				}
				return "";
			}
		}

		public Kraj()
		{
		}

		public Kraj(DataRow row) : this(row, "")
		{
		}

		/// <summary>
		/// Column names are the prefix plus the base name, e.g. prefix "x_" reads "x_kra_id"; the
		/// empty prefix reads the plain names.
		/// </summary>
		public Kraj(DataRow row, string prefix)
		{
			this.Id = DBHelper.GetIntVal(prefix + "kra_id", row);
			this.Nazwa = DBHelper.GetStringVal(prefix + "kra_nazwa", row);
			this.IdZewnetrzne = DBHelper.GetStringVal(prefix + "kra_idzewnetrzne", row);
			this.MaskaKoduPocztowego = DBHelper.GetStringVal(prefix + "kra_maskakodupocztowego", row);
			this.NipRegexArray = DBHelper.GetStringArrayVal(prefix + "kra_nip_regex", row);
		}

		public static KrajCollection GetData()
		{
			return GetData(DefaultFilter());
		}

		public static KrajCollection GetData(DBFilterData filter)
		{
			var vKrajeCollection = new KrajCollection();

			DBQueryBuilder vDBQueryBuilder = new DBQueryBuilder();
			vDBQueryBuilder.AppendFrom("t_kraje");
			// The default country sorts first, then the rest by name, with id breaking ties
			// between equal names.
			vDBQueryBuilder.AppendOrderBy("kra_domyslny DESC,kra_nazwa, kra_id");

			foreach (var kvp in filter)
			{
				switch (kvp.Key)
				{
					case "Aktywny":
						vDBQueryBuilder.AppendWhere(" kra_aktywny = :Aktywny ");
						// The value is cast to bool, so a non-bool stored under Aktywny throws
						// InvalidCastException. Other keys are ignored.
						vDBQueryBuilder.SetParamValue("Aktywny", DBHelper.ParseBoolToDB((bool)kvp.Value));
						break;
					default:
						break;
				}
			}

			var vQuery = vDBQueryBuilder.GetQuery(false);
			var vDataSet = (DataSet)iDB.instance.Query(vQuery, "Kraje").Result;

			if (vDataSet.Tables.Contains("Kraje"))
			{
				foreach (var vDataRow in vDataSet.Tables["Kraje"].Rows)
				{
					var vKraj = new Kraj((DataRow)vDataRow);
					vKrajeCollection.Add(vKraj);
				}
			}

			return vKrajeCollection;
		}

		public static DBFilterData DefaultFilter()
		{
			DBFilterData ret = new DBFilterData();
			ret.Add("Aktywny", true);
			return ret;
		}

		public void Save()
		{
			if (string.IsNullOrEmpty(this.Nazwa))
			{
				throw new iKsorisException("Pole \"Nazwa\" jest wymagane");
			}

			var vDBQueryBuilder = new DBQueryBuilder();
			vDBQueryBuilder.AppendSelect(" * ");
			vDBQueryBuilder.AppendFrom(" f_kraje_dodaj(:Nazwa) ");

			vDBQueryBuilder.SetParamValue("Nazwa", DBHelper.ParseStringToDB(this.Nazwa));
			var query = vDBQueryBuilder.GetQuery(false);

			Dictionary<string, string> colList = new Dictionary<string, string>();
			colList.Add("komunikat", "string");
			// The new id is requested and copied back only for an object with Id 0. For any other
			// Id, only the message column is read and Id stays unchanged.
			if (this.Id == 0)
				colList.Add("id", "int");
			DBResultDictionary ret = iDB.instance.Exec(query, colList);

			if (this.Id == 0)
				this.Id = ret.GetIntValue("id");
		}

		public ComboBoxItem GetComboBoxItem()
		{
			return new ComboBoxItem(this.Nazwa, this.Id) { Tag = this };
		}
	}
}
