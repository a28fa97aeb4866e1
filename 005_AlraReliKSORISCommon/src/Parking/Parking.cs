/*
 * Loads parking definitions from parking.t_parkingi, one object per row. Parkingi reads them all
 * once, on first access, and then keeps that list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Parking
{
    /// <summary>
    /// Reprezentuje obiekt parkingu
    /// </summary>
    public class Parking : BaseObject
    {
		/// <summary>
		/// Stays null until Parkingi is first read. After that, the same list is returned and never
		/// reloaded.
		/// </summary>
		private static List<Parking> _Parkingi = null;
		public static List<Parking> Parkingi
		{
			get
			{
				if (_Parkingi == null)
				{
					_Parkingi = GetData(new DBFilterData());
				}
				return _Parkingi;
			}
		}

		public int IdStawkiVat { get; set; }
		public string NazwaNaDokumencie { get; set; }
		public int CzasNaPrzejazd { get; set; }
		public int CzasNaWyjazd { get; set; }
		/// <summary>
		/// The constructor does not read Aktywny from the row, so every loaded parking keeps the
		/// default true.
		/// </summary>
		public bool Aktywny { get; set; } = true;
        public Parking(DataRow row)
        {
			Id = DBHelper.GetIntVal("par_id", row);
			// Nazwa is not declared in this class, so it comes from BaseObject.
			Nazwa = DBHelper.GetStringVal("par_nazwa", row);
			IdStawkiVat = DBHelper.GetIntVal("par_idstawkivat", row);
			NazwaNaDokumencie = DBHelper.GetStringVal("par_nazwanadokumencie", row);
			CzasNaPrzejazd = DBHelper.GetIntVal("par_czasnaprzejazd", row);
			CzasNaWyjazd = DBHelper.GetIntVal("par_czasnawyjazd", row);
        }

		public static List<Parking> GetData(DBFilterData filter)
		{
			List<Parking> data = new List<Parking>();

			DBQueryBuilder query = new DBQueryBuilder();
			query.AppendFrom("parking.t_parkingi");
			// Only the "Id" key is used, and other keys are ignored. An empty filter returns every
			// row, and this is how Parkingi loads the full list.
			foreach (KeyValuePair<string, object> item in filter)
			{
				if (item.Key == "Id")
				{
					query.AppendWhere("par_id = :Id");
					query.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
				}
			}
			// Reading Result blocks until the query ends. If no "Parkingi" table comes back, the
			// method returns an empty list.
			DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "Parkingi").Result;
			if (ds.Tables.Contains("Parkingi"))
			{
				foreach (DataRow row in ds.Tables["Parkingi"].Rows)
				{
					Parking dbo = new Parking(row);
					data.Add(dbo);
				}
			}
			return data;
		}
	}
}
