/*
 * Represents a batch of discount codes that share a discount, a time-of-day window and a set of
 * allowed days, and prints that batch. The batch's codes are loaded on first access and are
 * pointed back at this batch, so checking them does not reload it. Printing first marks the batch
 * as printed in the database, and then sends each code to every ticket printer that holds that
 * code's template.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Rabaty
{

	public class PartiaKodow : BaseObject
	{
		public Rabat Rabat { get; set; }
		public DateTime DataUtworzenia { get; set; }
		public DateTime? Wydrukowana { get; set; }
		public int LiczbaKodow { get; set; }
		public DateTime? GodzinaOd { get; set; }
		public DateTime? GodzinaDo { get; set; }
		/// <summary>
		/// These defaults mean a batch built without a row has no day restriction and is active.
		/// </summary>
		public int[] DniTygodnia { get; set; } = new int[] { };
		public bool Aktywna { get; set; } = true;

		private List<KodRabatowy> _Kody;
		public List<KodRabatowy> Kody
		{
			get
			{
				if (_Kody == null)
				{
					var fd = new DBFilterData();
					fd.Add("IdPartii", Id);
					_Kody = KodRabatowy.GetData(fd);
					// Points each loaded code at this instance, so its Partia getter does not
					// query the batch again.
					_Kody.ForEach(kr => { kr.Partia = this; });
				}
				return _Kody;
			}
			set { _Kody = value; }
		}

		public PartiaKodow()
		{
			// Gives an empty discount so Rabat is not null for a batch that was not loaded from a
			// row.
			this.Rabat = new Rabat();
		}

		public PartiaKodow(DataRow row)
		{
			this.Rabat = new Rabat(row);

			this.Id = DBHelper.GetIntVal("rkp_id", row);
			this.Nazwa = DBHelper.GetStringVal("rkp_nazwa", row);
			this.DataUtworzenia = DBHelper.GetDateTimeVal("rkp_datawprowadzenia", row);
			this.Wydrukowana = DBHelper.GetDateTimeNullableVal("rkp_wydrukowana", row);
			this.LiczbaKodow = DBHelper.GetIntVal("rkp_liczba", row);
			this.Aktywna = DBHelper.GetBoolVal("rkp_aktywny", row);
			this.GodzinaOd = DBHelper.GetDateTimeNullableVal("rkp_godzina_od", row);
			this.GodzinaDo = DBHelper.GetDateTimeNullableVal("rkp_godzina_do", row);
			this.DniTygodnia = DBHelper.GetIntArrayVal("rkp_dnitygodnia", row);
		}


		public static List<PartiaKodow> GetData(DBFilterData filter)
		{
			List<PartiaKodow> data = new List<PartiaKodow>();

			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendFrom("t_rabatykodypartie");
			qb.AppendJoin("INNER JOIN t_rabaty ON rkp_idrabatu = rab_id");
			// Filters on Id and IdRabatu, and other keys are ignored. Rows are ordered by creation
			// date.
			qb.AppendOrderBy("rkp_datawprowadzenia");

			foreach (var filterInfo in filter)
			{
				switch (filterInfo.Key)
				{
					case "Id":
						qb.AppendWhere(" rkp_id = :Id");
						qb.SetParamValue("Id", DBHelper.ParseIntToDB(filterInfo.Value));
						break;

					case "IdRabatu":
						qb.AppendWhere(" rkp_idrabatu = :IdRabatu");
						qb.SetParamValue("IdRabatu", DBHelper.ParseIntToDB(filterInfo.Value));
						break;
				}
			}

			System.Console.WriteLine(qb.GetQuery());

			DataSet ds = (DataSet)Database.iDB.instance.Query(qb.GetQuery(), "RabatyPartie").Result;
			if (ds.Tables.Contains("RabatyPartie"))
			{
				foreach (DataRow row in ds.Tables["RabatyPartie"].Rows)
				{
					var rabat = new PartiaKodow(row);
					data.Add(rabat);
				}
			}

			return data;
		}

		public static PartiaKodow GetDataById(int id)
		{
			var filter = new DBFilterData();
			filter.Add("Id", id);
			var data = GetData(filter);

			// Takes the first row if there is at least one, and returns null otherwise.
			if (data.Count > 0)
				return data[0];

			return null;
		}

		void OznaczWydruk()
		{
			DBQueryBuilder qb = new DBQueryBuilder();
			qb.AppendSelect(" * ");
			qb.AppendFrom("f_rabaty_partiekodow_drukuj(:IdAkcji,:IdWykonawcy,:IdPartii) ");
			qb.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("rabaty", "partie-wydruk").Id));
			qb.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
			qb.SetParamValue("IdPartii", DBHelper.ParseIdToDB(this.Id));

			var query = qb.GetQuery();

			// The local print date is set before the database call runs. If that call throws, the
			// object already shows a print date.
			this.Wydrukowana = DateTime.Now;

			Dictionary<string, string> dbParamsString = new Dictionary<string, string>();
			dbParamsString.Add("komunikat", "string");

			Database.iDB.instance.Exec(query, dbParamsString);
		}

		/// <summary>
		/// The batch is marked as printed before anything reaches a printer. Each printer's buffer
		/// is cleared before and after use, so codes from one printer do not carry over to the
		/// next.
		/// </summary>
		public bool Drukuj()
		{
			try
			{
				OznaczWydruk();
				foreach (var p in Wydruki.PrinterManager.TicketPrinters)
				{
					//clean buffer before reading new data
					p.Value.Clearbuffer();

					var wzorceDlaDrukarki = Wydruki.PrinterManager.GetWzorceDlaDrukarki(p.Key);
					foreach (var kod in this.Kody)
					{
						// The argument 0 has no effect, because the template id always comes from
						// the code's discount.
						if (wzorceDlaDrukarki.Contains(kod.GetIdWzorcaWydruku(0)))
						{
							p.Value.AddTicketToPrintBuffer(kod);
						}
					}
					p.Value.PrintTickets(0);

					//clean buffer after print - all data was sent to printer
					p.Value.Clearbuffer();
				}

				// Ticket messages that the printers collected become an exception. Otherwise the
				// temporary messages are cleared and true is returned. No path returns false.
				var error = Wydruki.PrinterManager.GetMessageByType(Wydruki.PrinterMessageType.Ticket);
				if (error.Length > 0)
					throw new Exceptions.iKsorisException(error);
				Wydruki.PrinterManager.ClearTempMessages();

				return true;
			}
			catch (AlraRel.IKSORIS.Printers.TicketPrinterException ex)
			{
				// Printer exceptions are rethrown as iKsorisException, keeping the message, the
				// developer message and the original exception.
				throw new Exceptions.iKsorisException(ex.Message, ex.DeveloperMessage, ex);
			}
		}
	}
}
