/*
 * Reads the history of ticket checks from the database. GetData builds a query on t_biletykontrola
 * that is left-joined to zones, control points, stations and employees. It adds a condition for
 * each recognised filter key, runs the query, and maps each row of the resulting "Kontrola" table
 * through the constructor. The constructor fills the plain bik_ fields and also builds the four
 * related objects from that same joined row. TypWejsciaString turns the stored entry-type code
 * into a translated label.
 */
using System;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Kontrola
{
	public class KontrolaBiletuHistoria
	{
		/// <summary>
		/// Stored as small integers in bik_typwejscia and cast directly, so these numbers must not
		/// change; 3 is WTrakcieWyjscia and 4 is WTrakcieWejscia.
		/// </summary>
		public enum KontrolaTypWejscia
		{
			Wejscie = 1,
			Wyjscie = 2,
			WTrakcieWyjscia = 3,
			WTrakcieWejscia = 4
		}

		public KontrolaBiletuHistoria(DataRow row)
		{
			Id = DBHelper.GetIntVal("bik_id", row);
			// These objects are read from the same row, so they rely on GetData's joins to supply
			// the pko_ and other joined columns next to the bik_ ones.
			Strefa = new Strefa(row);
			PunktKontroli = new PunktKontroli(row);
			Stanowisko = new Stanowisko(row);
			Pracownik = new Pracownik(row);

			IdStrefy = DBHelper.GetIntVal("bik_idstrefy", row);
			IdPunktuKontroli = DBHelper.GetIntVal("bik_idpunktukontroli", row);
			IdStanowiska = DBHelper.GetIntVal("bik_idstanowiska", row);
			IdPracownika = DBHelper.GetIntVal("bik_idpracownika", row);
			Poprawny = DBHelper.GetBoolVal("bik_poprawny", row);
			Komunikat = DBHelper.GetStringVal("bik_komunikat", row);
			// A stored value outside 1–4 still casts without error, and TypWejsciaString then
			// returns an empty string for it.
			TypWejscia = (KontrolaTypWejscia)DBHelper.GetInt16Val("bik_typwejscia", row);
			Punkty = DBHelper.GetIntVal("bik_punkty", row);
			DataSprawdzenia = DBHelper.GetDateTimeVal("bik_datasprawdzenia", row);
			UUID = DBHelper.GetStringVal("bik_uuid", row);
			KodKreskowy = DBHelper.GetStringVal("bik_kodkreskowy", row);
			Offline = DBHelper.GetBoolVal("bik_offline", row);
		}

		public int Id { get; set; }
		public bool Poprawny { get; set; }
		public string Komunikat { get; set; }
		public KontrolaTypWejscia TypWejscia { get; set; }
		public int Punkty { get; set; }
		public DateTime DataSprawdzenia { get; set; }
		public string UUID { get; set; }
		public string KodKreskowy { get; set; }
		public bool Offline { get; set; }
		public int IdStrefy { get; set; }
		public int IdPunktuKontroli { get; set; }
		public int IdStanowiska { get; set; }
		public int IdPracownika { get; set; }
		public Strefa Strefa { get; set; }
		public PunktKontroli PunktKontroli { get; set; }
		public Stanowisko Stanowisko { get; set; }
		public Pracownik Pracownik { get; set; }

		public string TypWejsciaString
		{
			get
			{
				switch (TypWejscia)
				{
					case KontrolaTypWejscia.Wejscie:
						return "{wejscie}".Translate();
					case KontrolaTypWejscia.Wyjscie:
						return "{wyjscie}".Translate();
					case KontrolaTypWejscia.WTrakcieWejscia:
						return "{w_trakcie_wejscia}".Translate();
					case KontrolaTypWejscia.WTrakcieWyjscia:
						return "{w_trakcie_wyjscia}".Translate();
					default:
						return "";
				}
			}
		}

		public static System.Collections.Generic.List<KontrolaBiletuHistoria> GetData(DBFilterData filter)
		{
			var data = new System.Collections.Generic.List<KontrolaBiletuHistoria>();

			var queryBuilder = new DBQueryBuilder();
			queryBuilder.AppendFrom("t_biletykontrola");
			queryBuilder.AppendJoin("LEFT JOIN t_strefy ON bik_idstrefy = str_id");
			queryBuilder.AppendJoin("LEFT JOIN t_punktykontroli ON bik_idpunktukontroli = pko_id");
			queryBuilder.AppendJoin("LEFT JOIN t_stanowiska ON bik_idstanowiska = stn_id");
			queryBuilder.AppendJoin("LEFT JOIN t_pracownicy ON bik_idpracownika = pra_id");

			// Only IdBiletu and IdKarnetu are recognised and any other key is ignored, so an empty
			// filter adds no condition.
			foreach (var item in filter)
			{
				switch (item.Key)
				{
					case "IdBiletu":
						queryBuilder.AppendWhere("bik_idbiletu = :IdBiletu");
						queryBuilder.SetParamValue("IdBiletu", DBHelper.ParseIntToDB(item.Value));
						break;

					case "IdKarnetu":
						queryBuilder.AppendWhere("bik_idkarnetu = :IdKarnetu");
						queryBuilder.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(item.Value));
						break;
				}
			}

			string query = queryBuilder.GetQuery(false);
			Console.WriteLine(query);
			// Result blocks until the query task completes.
			var dataSet = (DataSet)iDB.instance.Query(query, "Kontrola").Result;
			// If the result has no Kontrola table, the list is returned empty.
			if (dataSet.Tables.Contains("Kontrola"))
			{
				foreach (DataRow row in dataSet.Tables["Kontrola"].Rows)
				{
					var kontrola = new KontrolaBiletuHistoria(row);
					data.Add(kontrola);
				}
			}
			return data;
		}
	}
}
