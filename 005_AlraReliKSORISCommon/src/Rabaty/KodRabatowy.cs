/*
 * Loads discount codes from the database, checks whether a code may be used right now, registers
 * codes from outside the system, and supplies printer markers for a code's ticket. Each code holds
 * its joined discount and opens its code batch only when that batch is first read. A single
 * optional filter drives the queries. Each filter key adds one condition, and every resulting row
 * becomes an object. Validation reads the discount, the batch and the current availability at the
 * moment of the call, so the same code can pass or fail depending on when it is checked.
 */
using BarCode;
using Newtonsoft.Json;
using AlraRel.IKSORIS.Printers;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common.Rabaty
{
	public class KodRabatowy : AlraRel.IKSORIS.Printers.IPrintableTicket
	{
		public int Id { get; set; }
		public Rabat Rabat { get; set; }

		/// <summary>
		/// Cache for the batch. It stays null until the Partia getter first fills it, or until a
		/// batch loading its own codes assigns itself here.
		/// </summary>
		private PartiaKodow _Partia;
		public PartiaKodow Partia
		{
			get
			{
				// If IdPartii is positive but GetDataById finds no batch, null is stored, and the
				// next read runs the query again. That is why SprawdzKod also tests Partia for
				// null.
				if (_Partia == null)
				{
					if (IdPartii > 0)
						Partia = PartiaKodow.GetDataById(IdPartii);
					else
						Partia = new PartiaKodow();
				}
				return _Partia;
			}
			set 
			{
				_Partia = value; 
			}
		}
		public int IdPartii { get; set; }
		public string Identyfikator { get; set; }
		public string KodKreskowy { get; set;  }
		public string Kod { get { return this.KodKreskowy;  } }
		public DateTime? Wydrukowany { get; set; }
		public DateTime? Wykorzystany { get; set; }
		public bool Aktywny { get; set; }
		public DateTime? WaznyOd { get; set; }
		public DateTime? WaznyDo { get; set; }

		/// <summary>
		/// The row must hold both the rkr_ code columns and the discount columns, because Rabat is
		/// built from the same row that GetData joins.
		/// </summary>
		public KodRabatowy(DataRow row)
		{
			Rabat = new Rabat(row);

			Id = DBHelper.GetIntVal("rkr_id", row);
			IdPartii = DBHelper.GetIntVal("rkr_idpartii", row);
			Identyfikator = DBHelper.GetStringVal("rkr_identyfikator", row);
			KodKreskowy = DBHelper.GetStringVal("rkr_kod", row);
			Wydrukowany = DBHelper.GetDateTimeNullableVal("rkr_wydrukowany", row);
			Wykorzystany = DBHelper.GetDateTimeNullableVal("rkr_wykorzystany", row);
			Aktywny = DBHelper.GetBoolVal("rkr_aktywny", row);
			WaznyOd = DBHelper.GetDateTimeNullableVal("rkr_waznyod", row);
			WaznyDo = DBHelper.GetDateTimeNullableVal("rkr_waznydo", row);
		}

		/// <summary>
		/// Known filter keys add conditions joined into one query. Unknown keys are ignored, and an
		/// empty filter returns every code ordered by id. If the result has no "Kody" table, the
		/// collection comes back empty rather than null.
		/// </summary>
		public static KodRabatowyCollection GetData(DBFilterData filter)
		{
			KodRabatowyCollection data = new KodRabatowyCollection();

			DBQueryBuilder qb = new DBQueryBuilder();
				qb.AppendFrom("t_rabatykody");
				qb.AppendJoin("INNER JOIN t_rabaty ON rab_id = rkr_idrabatu");
				qb.AppendOrderBy("rkr_id");

			foreach (var filterInfo in filter)
			{
				switch(filterInfo.Key)
				{
					case "Id":
						qb.AppendWhere(" rkr_id = :Id ");
						qb.SetParamValue("Id", DBHelper.ParseIdToDB(filterInfo.Value));
						break;

					case "IdPartii":
						qb.AppendWhere(" rkr_idpartii = :IdPartii ");
						qb.SetParamValue("IdPartii", DBHelper.ParseIdToDB(filterInfo.Value));
						break;

					case "IdRabatu":
						qb.AppendWhere(" rkr_idrabatu = :IdRabatu ");
						qb.SetParamValue("IdRabatu", DBHelper.ParseIdToDB(filterInfo.Value));
						break;

					case "Kod":
						qb.AppendWhere(" rkr_kod = :Kod ");
						qb.SetParamValue("Kod", DBHelper.ParseStringToDB(filterInfo.Value));
						break;

					case "IdBiletuPowiazanego":
						// This is a join rather than a WHERE clause, so only codes linked to the
						// given ticket in t_biletykodyrabatowe remain.
						qb.AppendJoin(" INNER JOIN t_biletykodyrabatowe ON bkb_idbiletu = :IdBiletuPowiazanego AND bkb_idkodurabatowego = rkr_id ");
						qb.SetParamValue("IdBiletuPowiazanego", DBHelper.ParseIdToDB(filterInfo.Value));
						break;

					case "Typ":
						// The value is sent as an int array and matched against the discount type
						// with ANY, so a code passes if its type is any one of the listed values.
						qb.AppendWhere(" rab_typ =ANY(:Typy) ");
						qb.SetParamValue("Typy", DBHelper.ParseIntArrayToDB(filterInfo.Value));
						break;
				}
			}

			DataSet ds = (DataSet)Database.iDB.instance.Query(qb.GetQuery(), "Kody").Result;
			if (ds.Tables.Contains("Kody"))
			{
				foreach (DataRow row in ds.Tables["Kody"].Rows)
				{
					var kodRabatowy = new KodRabatowy(row);
					data.Add(kodRabatowy);
				}
			}

			return data;
		}

		public static KodRabatowy GetDataById(int id)
		{
			var filter = new DBFilterData();
			filter.AddValue("Id", id);
			var data = GetData(filter);

			// Returns null both when there is no match and when more than one row comes back.
			if (data.Count == 1)
				return data[0];

			return null;
		}

		public static KodRabatowy GetDataByKodAndTyp(string kod, int[] typy)
		{
			var filter = new DBFilterData();
			filter.AddValue("Kod", kod);
			filter.AddValue("Typ", typy);
			var data = GetData(filter);

			// Same rule as GetDataById: anything other than exactly one match yields null.
			if (data.Count == 1)
				return data[0];

			return null;
		}

		/// <summary>
		/// Throws on the first failed check and returns normally only when all checks pass. Code
		/// dates come first, then use and the discount flag, then the discount and batch windows.
		/// </summary>
		public void SprawdzKod()
		{
			if (this.WaznyDo != null && WaznyDo < DateTime.Now)
				throw new Exceptions.iKsorisException("Kod rabatowy stracił ważność");

			if (this.WaznyOd != null && WaznyOd > DateTime.Now)
				throw new Exceptions.iKsorisException("Kod rabatowy jeszcze nie jest ważny");

			if (this.Wykorzystany != null)
				throw new Exceptions.iKsorisException("Kod rabatowy został już wykorzystany");

			if (!this.Rabat.Aktywny)
				throw new Exceptions.iKsorisException("Rabat nie jest aktywny");

			// The discount and batch windows are checked only when the database passes the minimum
			// version check with 75 and 12. Otherwise only the code's own dates, use and the
			// discount flag are checked.
			if (Database.WersjaBazy.CheckMinimumVersion(75, 12))
			{
				if (this.Rabat.Od != null && this.Rabat.Od > System.DateTime.Now)
					throw new Exceptions.iKsorisException("Rabat jeszcze nie jest ważny");

				if (this.Rabat.Do != null && this.Rabat.Do < System.DateTime.Now)
					throw new Exceptions.iKsorisException("Rabat już nie jest ważny");

				// Only the time of day is compared. With GodzinaOd 08:00 and GodzinaDo 16:00, a
				// check at 07:59 fails here and one at 16:01 fails on the next rule, on any date.
				if (this.Rabat.GodzinaOd != null && this.Rabat.GodzinaOd.Value.TimeOfDay > System.DateTime.Now.TimeOfDay)
					throw new Exceptions.iKsorisException("Rabat dostępny od "+this.Rabat.GodzinaOd.Value.ToString(Config.TimeFormat));

				if (this.Rabat.GodzinaDo != null && this.Rabat.GodzinaDo.Value.TimeOfDay < System.DateTime.Now.TimeOfDay)
					throw new Exceptions.iKsorisException("Rabat dostępny do " + this.Rabat.GodzinaDo.Value.ToString(Config.TimeFormat));

				// An empty or null day list means no day restriction. Days are compared as
				// DayOfWeek numbers, where Sunday is 0 and Saturday is 6.
				if (this.Rabat.DniTygodnia != null && this.Rabat.DniTygodnia.Length > 0 && !this.Rabat.DniTygodnia.Contains((int)System.DateTime.Now.DayOfWeek))
					throw new Exceptions.iKsorisException("Rabat nie jest dostępny w danym dniu tygodnia");

				if (this.Rabat.Dostepnosci != null && this.Rabat.Dostepnosci.Length > 0 && !this.Rabat.Dostepnosci.Contains(Dostepnosc.Aktualna.Id))
					throw new Exceptions.iKsorisException("Rabat nie jest dostępny dla aktualnej dostępności");

				// Reading Partia may load the batch here if it is not cached yet.
				if (IdPartii > 0 && Partia != null) //partia musi być ważna
				{
					if (Partia.GodzinaOd != null && Partia.GodzinaOd.Value.TimeOfDay > System.DateTime.Now.TimeOfDay)
						throw new Exceptions.iKsorisException("Partia dostępna od " + Partia.GodzinaOd.Value.ToString(Config.TimeFormat));

					if (Partia.GodzinaDo != null && Partia.GodzinaDo.Value.TimeOfDay < System.DateTime.Now.TimeOfDay)
						throw new Exceptions.iKsorisException("Partia dostępna do " + Partia.GodzinaDo.Value.ToString(Config.TimeFormat));

					if (Partia.DniTygodnia != null && Partia.DniTygodnia.Length > 0 && !Partia.DniTygodnia.Contains((int)System.DateTime.Now.DayOfWeek))
						throw new Exceptions.iKsorisException("Partia nie jest dostępny w danym dniu tygodnia");
				}
			}
		}

		/// <summary>
		/// A database function inserts the given code under the discount and returns its new id.
		/// The code is then loaded again through GetDataById, so the result is null if that lookup
		/// does not find exactly one row.
		/// </summary>
		public static KodRabatowy DodajKodObcy(Rabat rabat, string kod)
		{
			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendFrom("public.f_rabat_dodajkodobcy(id_akcji := :IdAkcji , id_wykonawcy:= :IdWykonawcy, id_rabatu := :IdRabatu, kod := :Kod);");
			qb.SetParamValue("IdAkcji", "null");
			qb.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
			qb.SetParamValue("IdRabatu", DBHelper.ParseIntToDB(rabat.Id));
			qb.SetParamValue("Kod", DBHelper.ParseStringToDB(kod));

			Dictionary<string, string> outputs = new Dictionary<string, string>();
			outputs.Add("id", "int");

			var wynik = Database.iDB.instance.Exec2(qb.GetQuery(), outputs);
			int wynikid = wynik.GetIntValue("id");
			return KodRabatowy.GetDataById(wynikid);
		}

		/// <summary>
		/// The argument does not change the result. The template always comes from the discount.
		/// </summary>
		public int GetIdWzorcaWydruku(int wzorzecalternatywny)
		{
			return Rabat.IdWzorcaWydruku;
		}

		public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
		{
			// Looks up the template text for this driver and the discount's template id, then
			// passes it to the marker parser with this object as the source of values.
			return Wydruki.ParserZnacznikow.Parse(AlraRel.iKSORIS.Common.Wydruki.PrinterManager.GetPattern(driver, GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);
		}

		private string GetLine(string value, int line)
		{
			if (line == 0)
				return value;
			var linie = value.Replace("\r", "").Split('\n');
			if (linie.Length >= line)
				return linie[line - 1];
			return "";
		}
		/// <summary>
		/// Group values that are not numbers leave their variable at 0, so a missing max_len means
		/// no truncation.
		/// </summary>
		public string PodmienZnacznik(Match m)
		{
			var name = m.Groups["name"].Value;
			var nr_pola = 0;
			int.TryParse(m.Groups["numerpola"].Value, out nr_pola);
			var nr_linii = 0;
			int.TryParse(m.Groups["numerlinii"].Value, out nr_linii);
			var max_len = 0;
			int.TryParse(m.Groups["max_len"].Value, out max_len);

			var ret = "";
			switch (name)
			{
				case "KOD":
					ret = KodKreskowy;
					break;

				case "KOD128":
					// KOD128 turns the same code into the string form that BarcodeConverter128
					// produces for Code 128 printing.
					ret = BarCode.BarcodeConverter128.StringToBarcode(KodKreskowy);
					break;

				default:
					// Other markers are handled by the shared parser, and its result is returned
					// without the max_len truncation.
					return Wydruki.ParserZnacznikow.podmienZnacznik(this, m);
			}

			// For code "ABCDEFGH" with max_len 5, this returns "ABCDE".
			if (max_len > 0 && max_len < ret.Length)
				return ret.Substring(0, max_len);
			return ret;
		}

		/// <summary>
		/// No images are supplied for any number.
		/// </summary>
		public Bitmap GetSystemImage(int number)
		{
			return null;
		}
	}

	public class KodRabatowyCollection : List<KodRabatowy> { }

	/// <summary>
	/// Pairs a code with a ticket id that comes from the link table.
	/// </summary>
	class KodRabatowyBilet
	{
		public KodRabatowy KodRabatowy { get; set; }
		public int IdBiletu { get; set; }

		public KodRabatowyBilet(DataRow row)
		{
			KodRabatowy = new KodRabatowy(row);
			IdBiletu = DBHelper.GetIntVal("bkb_idbiletu", row);
		}

		public static List<KodRabatowyBilet> GetData(DBFilterData filter)
		{
			List<KodRabatowyBilet> data = new List<KodRabatowyBilet>();
			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendFrom("t_biletykodyrabatowe");
			qb.AppendJoin("INNER JOIN t_rabatykody ON bkb_idkodurabatowego = rkr_id");
			qb.AppendJoin("INNER JOIN t_rabaty ON rab_id = rkr_idrabatu");
			qb.AppendOrderBy("rkr_id");

			foreach (var filterInfo in filter)
			{
				// Accepts a non-zero int or a List<int>. One id uses equality and several use ANY.
				// A zero, an empty list or any other value type adds no condition, so every linked
				// code is returned.
				if (filterInfo.Key == "IdBiletuPowiazanego")
				{
					var ids = new List<int>();
					if (filterInfo.Value is int && ((int)filterInfo.Value) != 0)
						ids.Add((int)filterInfo.Value);
					else if (filterInfo.Value is List<int>)
						ids = (filterInfo.Value as List<int>);

					if (ids.Count == 1)
					{
						qb.AppendWhere("bkb_idbiletu = :IdBiletuPowiazanego");
						qb.SetParamValue("IdBiletuPowiazanego", DBHelper.ParseIntToDB(ids[0]));
					}
					else if (ids.Count > 1)
					{
						qb.AppendWhere("bkb_idbiletu = ANY (:IdBiletuPowiazanego)");
						qb.SetParamValue("IdBiletuPowiazanego", DBHelper.ParseIntArrayToDB(ids));
					}
				}
			}

			DataSet ds = (DataSet)Database.iDB.instance.Query(qb.GetQuery(), "Kody").Result;
			if (ds.Tables.Contains("Kody"))
			{
				foreach (DataRow row in ds.Tables["Kody"].Rows)
				{
					var kodRabatowy = new KodRabatowyBilet(row);
					data.Add(kodRabatowy);
				}
			}

			return data;
		}
	}
}
