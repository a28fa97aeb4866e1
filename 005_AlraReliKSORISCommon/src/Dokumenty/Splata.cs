/*
 * Represents a payment record read from t_splaty together with its employee, workstation, seller
 * data, contractor, bank account and payment form. GetData builds one joined query, with an
 * optional Id filter, and the constructor fills both the nested objects and the scalar fields from
 * each resulting row. GetDataById wraps GetData for a single record. Drukuj prints the payment
 * through a report, and GetDatabaseString turns a few fields into a database row literal.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Wydruki.Splaty;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
	public class Splata
	{
		public int Id { get; set; }
		public string NumerZewnetrzny { get; set; }
		public int IdKontaBankowego { get; set; }
		public int IdKasy { get; set; }
		public decimal Kwota { get; set; }
		public decimal KwotaWaluta { get; set; }
		public int IdWaluty { get; set; }
		public int IdKursu { get; set; }
		public int IdPracownika { get; set; }
		public DateTime DataUtworzenia { get; set; }
		public int IdFormyPlatnosci { get; set; }
		public string Uwagi { get; set; }
		public string NumerPelny { get; set; }
		public int IdTypuDokumentu { get; set; }
		public int IdDanychKontrahenta { get; set; }
		public bool Anulowana { get; set; }
		private DokumentWzorzec _DomyslnyWzorzec;
		public string MiejsceWystawienia { get; set; }
		public int IdDomyslnegoWzorcaDokumentu { get; set; }
		/// <summary>
		/// Reads the template by looking up IdDomyslnegoWzorcaDokumentu in the shared template
		/// collection, so it is null when no template has that id.
		/// </summary>
		public DokumentWzorzec DomyslnyWzorzec
		{
			get
			{
				return DokumentWzorzec.DokumentWzorzecCollection.Find(w => w.Id == IdDomyslnegoWzorcaDokumentu);
			}
			set
			{
				_DomyslnyWzorzec = value;
			}
		}
		public DateTime Data { get; set; }
		public int IdKartyPrzedplaconej { get; set; }
		private KartaKlienta _KartaKlienta;

		public TypDokumentu TypDokumentu { get; set; }
		public FormaPlatnosci FormaPlatnosci { get; set; }
		public Pracownik Pracownik { get; set; }
		public Stanowisko Stanowisko { get; set; }
		public Kontrahent Kontrahent { get; set; }
		public KontoBankowe KontoBankowe { get; set; }
		public DaneFirmy DaneFirmy { get; set; }

		/// <summary>
		/// Loads the prepaid card on first read, and only when IdKartyPrzedplaconej is non-zero.
		/// After that the cached card is returned even if the id later changes.
		/// </summary>
		public KartaKlienta KartaKlienta
		{
			get
			{
				if(_KartaKlienta == null && IdKartyPrzedplaconej != 0)
				{
					_KartaKlienta = KartaKlienta.GetDataById(IdKartyPrzedplaconej);
				}
				return _KartaKlienta;
			}
			set
			{
				_KartaKlienta = value;
			}
		}

		public Splata()
		{
		}

		/// <summary>
		/// Every nested object is built from the same row, so the row must carry the joined columns
		/// for each of them.
		/// </summary>
		public Splata(DataRow row)
		{
			TypDokumentu = new TypDokumentu(row);
			FormaPlatnosci = new FormaPlatnosci(row);
			Pracownik = new Pracownik(row);
			KontoBankowe = new KontoBankowe(row);
			DaneFirmy = new DaneFirmy(row);
			Kontrahent = new Kontrahent(row, "");
			Stanowisko = new Stanowisko(row);

			Id = DBHelper.GetIntVal("spl_id", row);
			NumerZewnetrzny = DBHelper.GetStringVal("spl_numerzewnetrzny", row);
			IdDanychKontrahenta = DBHelper.GetIntVal("spl_iddanychkontrahenta", row);
			IdKontaBankowego = DBHelper.GetIntVal("spl_idkontabankowego", row);
			IdTypuDokumentu = DBHelper.GetIntVal("spl_idtypudokumentu", row);
			NumerPelny = DBHelper.GetStringVal("spl_numerpelny", row);
			DataUtworzenia = DBHelper.GetDateTimeVal("spl_datautworzenia", row);
			Data = DBHelper.GetDateTimeVal("spl_data", row);
			IdFormyPlatnosci = DBHelper.GetIntVal("spl_idformyplatnosci", row);
			Kwota = DBHelper.GetDecimalVal("spl_kwota", row);
			KwotaWaluta = DBHelper.GetDecimalVal("spl_kwotawaluta", row);
			IdKasy = DBHelper.GetIntVal("spl_idkasy", row);
			IdKursu = DBHelper.GetIntVal("spl_idkursu", row);
			IdPracownika = DBHelper.GetIntVal("spl_idpracownika", row);
			Uwagi = DBHelper.GetStringVal("spl_uwagi", row);
			IdWaluty = DBHelper.GetIntVal("spl_idwaluty", row);
			Anulowana = DBHelper.GetBoolVal("spl_anulowana", row);
			IdDomyslnegoWzorcaDokumentu = DBHelper.GetIntVal("spl_idwzorcadokumentow", row);
			IdKartyPrzedplaconej = DBHelper.GetIntVal("spl_idkartyprzedplaconej", row);
			// When the row has no place-of-issue column, the seller's town is used instead;
			// DaneFirmy is built above, so this fallback depends on that order.
			if(DBHelper.ConstainsColumn("spl_miejscewystawienia", row))
			{
				MiejsceWystawienia = DBHelper.GetStringVal("spl_miejscewystawienia", row);
			}
			else
			{
				MiejsceWystawienia = DaneFirmy.Miejscowosc;
			}
		}

		/// <summary>
		/// Returns the first match, or null when no payment has that id.
		/// </summary>
		public static Splata GetDataById(int id)
		{
			var filter = new DBFilterData();
			filter.Add("Id", id);

			SplataCollection spl = GetData(filter);

			if(spl.Count > 0)
			{
				return spl[0];
			}

			return null;
		}

		public static SplataCollection GetData(DBFilterData filter)
		{
			SplataCollection spl = new SplataCollection();

			// Payments come back sorted by creation date, and an empty collection is returned when
			// the result has no "Splaty" table.
			DBQueryBuilder q = new DBQueryBuilder();
			q.AppendFrom("t_splaty");
			q.AppendJoin("LEFT JOIN t_pracownicy ON t_pracownicy.pra_id = t_splaty.spl_idpracownika");
			q.AppendJoin("LEFT JOIN t_stanowiska ON t_stanowiska.stn_id = t_splaty.spl_idstanowiska");
			q.AppendJoin("LEFT JOIN t_firmydane ON t_splaty.spl_iddanychsprzedawcy = t_firmydane.daf_id ");
			q.AppendJoin("LEFT JOIN v_kontrahenci ON v_kontrahenci.kod_id = t_splaty.spl_iddanychkontrahenta");
			q.AppendJoin("LEFT JOIN t_kontabankowe ON t_splaty.spl_idkontabankowego = t_kontabankowe.kba_id");
			q.AppendJoin(
				"LEFT JOIN t_dokumentyformyplatnosci ON t_splaty.spl_idformyplatnosci = t_dokumentyformyplatnosci.dof_id"
			);
			q.AppendOrderBy(" spl_datautworzenia ");


			// Only the "Id" key narrows the query; other filter keys are ignored.
			foreach(KeyValuePair<string, dynamic> f in filter)
			{
				switch(f.Key)
				{
					case "Id":
						q.AppendWhere("spl_id = :Id");
						q.SetParamValue("Id", DBHelper.ParseIntToDB(f.Value));
						break;
				}
			}

			string query = q.GetQuery(false);

			DataSet ds = (DataSet)iDB.instance.Query(query, "Splaty").Result;

			if(ds.Tables.Contains("Splaty"))
			{
				foreach(DataRow rw in ds.Tables["Splaty"].Rows)
				{
					spl.Add(new Splata(rw));
				}
			}

			return spl;
		}

		public void Drukuj(int ilosc)
		{
			// Printing happens only when the default printer is set up for report documents;
			// otherwise the call does nothing. The report uses the template resolved by
			// DomyslnyWzorzec.
			if(Wydruki.PrinterManager.IsDefaultXRDocumentPrinter)
			{
				var xr = new SplataXR(this,DomyslnyWzorzec);
				var xrPrinter = Wydruki.PrinterManager.DefaultXRDocumentPrinterName;

				xr.Print(xrPrinter);
			}
		}

		/// <summary>
		/// Values are added in a fixed order because they fill the fields of the composite type
		/// positionally: payment form, amount, the literal 0, bank account, then external number.
		/// </summary>
		public string GetDatabaseString()
		{
			var sb = new List<string>();

			sb.Add(DBHelper.ParseIntToDB(IdFormyPlatnosci));
			sb.Add(DBHelper.ParseDecimalToDB(Kwota));
			sb.Add("0");
			sb.Add(DBHelper.ParseIdToDB(IdKontaBankowego));
			sb.Add(DBHelper.ParseStringToDB(NumerZewnetrzny));

			// The joined values are wrapped in a row constructor and cast to
			// type_dokumenty_wplaty, for example row(3,100.00,0,...)::type_dokumenty_wplaty.
			string row = "row(" + String.Join(",", sb.ToArray()) + ")::type_dokumenty_wplaty";

			return row;
		}
	}



	public class SplataCollection : List<Splata>
	{

	}

}
