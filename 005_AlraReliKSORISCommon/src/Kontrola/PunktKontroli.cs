/*
 * Loads control points from t_punktykontroli, sorted by name and then id. A static list caches
 * them: it is loaded on the first read of PunktKontroliCollection, and Refresh or the setter
 * replaces it. GetData maps each row of the "PunktyKontroli" table through the row constructor.
 * Its only recognised filter key is Id, and GetDataById builds on that key to fetch a single
 * point. GetComboBoxItem exposes the name and id as a combo-box entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Kontrola
{
	public class PunktKontroli : BaseObject, IComboBoxItemFactory
	{
		/// <summary>
		/// Shared by all instances. Assigning null makes the next read query the database again,
		/// while a loaded empty list stays cached.
		/// </summary>
		private static List<PunktKontroli> _PunktKontroliCollection;
		public static List<PunktKontroli> PunktKontroliCollection
		{
			get
			{
				if (_PunktKontroliCollection == null)
					_PunktKontroliCollection = GetData();
				return _PunktKontroliCollection;
			}
			set { _PunktKontroliCollection = value; }
		}

		int _IdStrefy;
		public int IdStrefy
		{
			get { return _IdStrefy; }
			set { _IdStrefy = value; }
		}

		bool _Wyjscie;
		public bool Wyjscie
		{
			get { return _Wyjscie; }
			set { _Wyjscie = value; }
		}

		int _CzestoscOdswiezania;
		public int CzestoscOdswiezania
		{
			get { return _CzestoscOdswiezania; }
			set { _CzestoscOdswiezania = value; }
		}

		int _IdPunktuPowiazanego;
		public int IdPunktuPowiazanego
		{
			get { return _IdPunktuPowiazanego; }
			set { _IdPunktuPowiazanego = value; }
		}

		public PunktKontroli()
		{
		}

		/// <summary>
		/// KontrolaBiletuHistoria also calls this on rows joined with t_punktykontroli, so the pko_
		/// column names must stay in step with that query.
		/// </summary>
		public PunktKontroli(DataRow row)
		{
			Id = DBHelper.GetIntVal("pko_id", row);
			Nazwa = DBHelper.GetStringVal("pko_nazwa", row);
			IdStrefy = DBHelper.GetIntVal("pko_idstrefy", row);
			Wyjscie = DBHelper.GetBoolVal("pko_wyjscie", row);
			CzestoscOdswiezania = DBHelper.GetIntVal("pko_czestoscodswiezania", row);
			IdPunktuPowiazanego = DBHelper.GetIntVal("pko_idpunktupowiazanego", row);
		}

		/// <summary>
		/// An instance method, yet it replaces the cache that every instance shares.
		/// </summary>
		public void Refresh()
		{
			_PunktKontroliCollection = GetData();
		}

		public static List<PunktKontroli> GetData()
		{
			return GetData(DefaultFilter());
		}

		public static List<PunktKontroli> GetData(DBFilterData filter)
		{
			var data = new List<PunktKontroli>();

			var queryBuilder = new DBQueryBuilder();
			queryBuilder.AppendSelect(" * ");
			queryBuilder.AppendFrom("t_punktykontroli");
			queryBuilder.AppendOrderBy("pko_nazwa,pko_id");

			foreach (var item in filter)
			{
				switch (item.Key)
				{
					// Bound as the IdPunktu parameter; no other key filters.
					case "Id":
						queryBuilder.AppendWhere(" pko_id = :IdPunktu");
						queryBuilder.SetParamValue("IdPunktu", DBHelper.ParseIdToDB(item.Value));
						break;
				}
			}

			var dataSet = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(false), "PunktyKontroli").Result;
			if (dataSet.Tables.Contains("PunktyKontroli"))
			{
				foreach (DataRow row in dataSet.Tables["PunktyKontroli"].Rows)
				{
					var kontrola = new PunktKontroli(row);
					data.Add(kontrola);
				}
			}

			return data;
		}

		public static PunktKontroli GetDataById(int idPunktuKontroli)
		{
			var filter = new DBFilterData { { "Id", idPunktuKontroli } };
			var dane = GetData(filter);

			// Both zero rows and more than one row give null.
			if (dane.Count == 1)
				return dane[0];

			return null;
		}

		public static DBFilterData DefaultFilter()
		{
			return new DBFilterData();
		}

		public ComboBoxItem GetComboBoxItem()
		{
			return new ComboBoxItem(Nazwa, Id);
		}
	}
}
