/*
 * Tracks the one cash register currently open in the process and runs the database calls that
 * open, close and inspect it. Otworz checks the logged-in employee's cashier flag and permission,
 * calls f_kasy_otworz with that employee and the current workstation, and stores the returned id
 * and date in the static Otwarta. Zamknij calls f_kasy_zamknij and clears Otwarta.
 * GetWartoscFiskalna sums the gross value of selected documents for this register's Id, and
 * GetStanKoncowy closes the register, reads its final balance and opens a new one.
 */
using System;
using System.Collections.Generic;

using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;

using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common
{
	public class Kasa
	{
		/// <summary>
		/// Holds the one register treated as open for the whole process; null means no register is
		/// open.
		/// </summary>
		private static Kasa _Otwarta;

		/// <summary>
		/// Aktualna otwarta kasa
		/// </summary>
		public static Kasa Otwarta
		{
			get { return _Otwarta; }
			set { _Otwarta = value; }
		}

		public static bool IsOtwarta
		{
			get { return _Otwarta != null; }
		}

		private int _id;

		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		private DateTime _data;

		public DateTime Data
		{
			get { return _data; }
			set { _data = value; }
		}

		/// <summary>
		/// Id 0 counts as not set; any other value, even a negative one, counts as set.
		/// </summary>
		public bool isSet
		{
			get { return _id != 0; }
		}

		public Kasa(int id, DateTime data)
		{
			_id = id;
			_data = data;
		}

		/// <summary>
		/// Otwiera kasę
		/// </summary>
		public static void Otworz()
		{
			// Calling Otworz while a register is open does nothing, so repeated calls keep the
			// existing Otwarta object.
			if (IsOtwarta)
				return;

			// The cashier flag is checked before the permission, so a non-cashier gets the first
			// message even when holding the permission; both checks need Pracownik.Zalogowany to
			// be set.
			if (!Pracownik.Zalogowany.Kasjer)
			{
				throw new iKsorisException("Pracownik nie jest kasjerem.");
			}
			else if (!Pracownik.Zalogowany.HasUprawnienie("kasa", "otworz-zamknij"))
			{
				throw new iKsorisException("Brak uprawnień do otwarcia kasy.");
			}

			var vDBQueryBuilder = new DBQueryBuilder();
			vDBQueryBuilder.AppendSelect(" * ");
			vDBQueryBuilder.AppendFrom("f_kasy_otworz(:IdAkcji, :IdWykonawcy, :IdStanowiska)");

			vDBQueryBuilder.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(30));
			vDBQueryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
			vDBQueryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Id));

			var query = vDBQueryBuilder.GetQuery(false);

			Dictionary<string, string> colList = new Dictionary<string, string>();
			colList.Add("komunikat", "string");
			colList.Add("id_kasy", "int");
			colList.Add("data_kasy", "datetime");
			// Exec is told which result columns to read and their types; the returned id_kasy and
			// data_kasy become the new open register.
			var ret = iDB.instance.Exec(query, colList);

			_Otwarta = new Kasa((int)ret["id_kasy"], (DateTime)ret["data_kasy"]);
		}

		/// <summary>
		/// Zamyka kasę
		/// </summary>
		public void Zamknij()
		{
			// Closes the register held in Otwarta, identified by Otwarta.Id rather than this
			// instance's Id, so Otwarta must be set.
			if (!Pracownik.Zalogowany.HasUprawnienie("kasa", "otworz-zamknij"))
			{
				throw new iKsorisException("Brak uprawnień do otwarcia kasy.");
			}

			var vDBQueryBuilder = new DBQueryBuilder();
			vDBQueryBuilder.AppendSelect(" * ");
			vDBQueryBuilder.AppendFrom("f_kasy_zamknij(:IdAkcji, :IdWykonawcy, :IdKasy)");

			vDBQueryBuilder.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(30));
			vDBQueryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
			vDBQueryBuilder.SetParamValue("IdKasy", DBHelper.ParseIntToDB(Kasa.Otwarta.Id));

			var query = vDBQueryBuilder.GetQuery(false);
			Dictionary<string, string> colList = new Dictionary<string, string>();
			colList.Add("komunikat", "string");
			var ret = iDB.instance.Exec(query, colList);

			// Clearing the field makes IsOtwarta false, which lets the next Otworz open a register
			// again.
			_Otwarta = null;
		}

		/// <summary>
		/// Wartość dokumentów fiskalnych w bieżącej kasie
		/// </summary>
		public decimal GetWartoscFiskalna()
		{
			DBQueryBuilder query = new DBQueryBuilder();

			// COALESCE turns an empty set of matching documents into 0 instead of NULL.
			query.AppendSelect(" COALESCE(SUM( dok_wartoscbrutto),0) wartosc_fiskalna ");
			query.AppendFrom(" t_dokumenty ");
			query.AppendWhere(" dok_idkasy = :IdKasy  and dok_idtypudokumentu IN (1,2) AND dok_status IN (0,1,2,4)");
			query.AddParamName("IdKasy", Id.ToString());

			var na = iDB.instance.ExecScalar(query.GetQuery(false));

			return (decimal)na;
		}

		/// <summary>
		/// Zamyka kasę, odczytuje jej stan końcowy i otwiera ją ponownie
		/// </summary>
		public decimal GetStanKoncowy()
		{
			// Otworz returns early while a register is open, so closing first is what makes the
			// final call create a new register. The new one replaces Otwarta, while this object
			// keeps the old Id, which the query below uses.
			Zamknij();

			DBQueryBuilder query = new DBQueryBuilder();

			query.AppendSelect(" kas_stankoncowy ");
			query.AppendFrom(" t_kasy ");
			query.AppendWhere(" kas_id = :IdKasy ");
			query.AddParamName("IdKasy", Id.ToString());

			var na = (decimal)iDB.instance.ExecScalar(query.GetQuery(false));

			Otworz();

			return na;
		}
	}
}
