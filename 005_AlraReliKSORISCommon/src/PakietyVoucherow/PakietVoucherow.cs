/*
 * Loads voucher packages, each joined with its voucher series, from the database and fills them
 * into print templates. GetData turns filter keys into joins, WHERE clauses and parameters, runs
 * the query synchronously and builds one object per returned row. GetDataById uses the "Id" key
 * and returns a result only when exactly one row matches. The vouchers of a package are read on
 * first access and then kept. For printing, the template id comes from the series, and
 * PodmienZnacznik resolves barcode and id tags itself, passing any other tag to ParserZnacznikow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.IKSORIS.Printers;
using System.Text.RegularExpressions;
using System.Drawing;

namespace AlraRel.iKSORIS.Common.PakietyVoucherow
{
    /// <summary>
    /// Reprezentuje obiekt pakietu voucherów
    /// </summary>
    public class PakietVoucherow : BaseObject, IPrintableTicket
    {
        #region Właściwości
        /// <summary>
        /// Stays null until Vouchery is first read. That read queries vouchers by this package's Id
        /// and stores the list.
        /// </summary>
        private List<Bon> _Vouchery;

		public string Identyfikator { get; set; }
		/// <summary>
		/// Builds a new barcode on every read from Id and Identyfikator. It gives the same text as
		/// KodKreskowyGet().ToString().
		/// </summary>
		public string Kod
		{
			get
			{
				return new KodKreskowy(KodKreskowyTypEnum.PAKIET_VOUCHEROW, Id, Identyfikator).ToString();
			}
		}
		/// <summary>
		/// Status pakietu
		/// </summary>
		public int Status { get; set; }
		/// <summary>
		/// Opis statusu
		/// </summary>
		public string StatusString
		{
			get
			{
				// Codes 1 to 5 map to Polish labels. Any other value, including 0, gives an empty
				// string.
				switch (Status)
				{
					case 1:
						return "Zamówiony";
					case 2:
						return "Sprzedany";
					case 3:
						return "Zrealizowany częściowo";
					case 4:
						return "Zrealizowany";
					case 5:
						return "Zwrócony";
					default:
						return "";
				}
			}
		}
		public int IdSerii { get; set; }
		public BonSeria Seria { get; set; }
		/// <summary>
		/// Id stawki VAT dla wszystkich voucherów w pakiecie
		/// </summary>
		public int IdStawkiVat { get; set; }
		/// <summary>
		/// Id pozycji z dokumentu sprzedaży (lub zwrotu)
		/// </summary>
		public int IdPozycjiDokumentu { get; set; }
		/// <summary>
		/// Wartość wszystkich voucherów w pakiecie
		/// </summary>
		public decimal WartoscBrutto { get; set; }
		/// <summary>
		/// Tablica z voucherami w pakiecie
		/// </summary>
		public List<Bon> Vouchery
		{
			get
			{
				// Only null triggers the load. An empty list is kept, so a package with no
				// vouchers is queried once, and the list is not reloaded if Id changes later.
				if (_Vouchery == null)
				{
					_Vouchery = Bon.GetData(new DBFilterData { { "IdPakietuVoucherow", Id } });
				}
				return _Vouchery;
			}
		}
		/// <summary>
		/// Liczba voucherów w pakiecie
		/// </summary>
		public int LiczbaVoucherow { get; set; }
		/// <summary>
		/// Liczba wykorzystanych voucherów w pakiecie
		/// </summary>
		public int LiczbaWykorzystanych { get; set; }
		/// <summary>
		/// Opis wykorzystania
		/// </summary>
		public string WykorzystanieString
		{
			get
			{
				// For example, 3 used out of 10 gives "3/10".
				return string.Format("{0}/{1}", LiczbaWykorzystanych, LiczbaVoucherow);
			}
		}
		public DateTime DataWprowadzenia { get; set; }
		/// <summary>
		/// Rozpoczęcie okresu ważności pakietu.
		/// </summary>
		public DateTime TerminWaznosciOd { get; set; } = DateTime.MinValue;
		/// <summary>
		/// Zakończenie okresu ważności pakietu.
		/// </summary>
		public DateTime TerminWaznosciDo { get; set; } = DateTime.MaxValue;
		#endregion
		public PakietVoucherow(DataRow row)
		{
			// The series is built from the same row, so the row must also hold the t_bonyserie
			// columns that GetData's join supplies.
			Seria = new BonSeria(row);
			Id = DBHelper.GetIntVal("pav_id", row);
			Identyfikator = DBHelper.GetStringVal("pav_identyfikator", row);
			IdSerii = DBHelper.GetIntVal("pav_idseriibonow", row);
			IdStawkiVat = DBHelper.GetIntVal("pav_idstawkivat", row);
			TerminWaznosciOd = DBHelper.GetDateTimeVal("pav_terminwaznosciod", row);
			TerminWaznosciDo = DBHelper.GetDateTimeVal("pav_terminwaznoscido", row);
			IdPozycjiDokumentu = DBHelper.GetIntVal("pav_idpozycjidokumentu", row);
			Status = DBHelper.GetIntVal("pav_status", row);
			WartoscBrutto = DBHelper.GetDecimalVal("pav_wartoscbrutto", row);
			LiczbaVoucherow = DBHelper.GetIntVal("pav_liczbavoucherow", row);
			LiczbaWykorzystanych = DBHelper.GetIntVal("pav_liczbawykorzystanych", row);
			// DataWprowadzenia is read from the pav_datautworzenia column.
			DataWprowadzenia = DBHelper.GetDateTimeVal("pav_datautworzenia", row);
		}

		/// <summary>
		/// Tworzy obiekt kodu kreskowego - nie można umieścić w konstruktorze, jako że id nie jest jeszcze ustawione
		/// </summary>
		/// <returns>Obiekt kodu kreskowego</returns>
		public KodKreskowy KodKreskowyGet()
		{
			return new KodKreskowy(KodKreskowyTypEnum.PAKIET_VOUCHEROW, Id, Identyfikator);
		}

		public static List<PakietVoucherow> GetData(DBFilterData filter)
		{
			// If WersjaBazy.CheckMinimumVersion(57, 4) fails, the method returns an empty list and
			// runs no query.
			if (!WersjaBazy.CheckMinimumVersion(57, 4))
			{
				return new List<PakietVoucherow>();
			}
			DBQueryBuilder query = new DBQueryBuilder();
			query.AppendFrom(" t_pakietyvoucherow ");
			query.AppendJoin(" INNER JOIN t_bonyserie ON pav_idseriibonow = bos_id ");
			// Results are sorted by series name, then by package id.
			query.AppendOrderBy("bos_nazwa,pav_id");
			// Unknown keys are skipped, and several known keys add their conditions together. With
			// no known key, every package is returned.
			foreach (KeyValuePair<string, object> item in filter)
			{
				switch (item.Key)
				{
					case "Id":
						{
							query.AppendWhere(" pav_id = :IdPakietu ");
							query.SetParamValue("IdPakietu", DBHelper.ParseIntToDB(item.Value));
						}
						break;
					// Keeps packages whose document position belongs to the given document,
					// joining t_dokumentypozycje through pav_idpozycjidokumentu.
					case "IdDokumentuAktualnego":
						{
							query.AppendJoin(" INNER JOIN t_dokumentypozycje ON dop_id = pav_idpozycjidokumentu ");
							query.AppendWhere(" dop_iddokumentu = :IdDokumentu ");
							query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
						}
						break;
					case "IdZamowienia":
						{
							// This key applies the same document condition as
							// IdDokumentuAktualnego, but puts the join before the others instead
							// of after them.
							query.PrependJoin("INNER JOIN t_dokumentypozycje ON pav_idpozycjidokumentu = dop_id ");
							query.AppendWhere("dop_iddokumentu = :IdDokumentu ");
							query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
						}
						break;
					case "IdDokumentuSprzedane":
						{
							// Joins the sold and current package-id arrays of every position of
							// the document with || and unnests them. DISTINCT drops ids that
							// appear more than once.
							query.AppendWhere(@" pav_id IN (SELECT DISTINCT unnest(dpv_pakietysprzedane||dpv_pakietyaktualne)
		                                                    FROM t_dokumentypozycjepakietyvoucherow
			                                                INNER JOIN t_dokumentypozycje ON dpv_idpozycjidokumentu  = dop_id
			                                                WHERE dop_iddokumentu = :IdDokumentu                                                          
                                                )");
							query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
						}
						break;
					case "IdDokumentuZwrocone":
						{
							// Keeps packages returned on the document minus those also sold on it.
							// For example, returned {5,7} and sold {7} leave only 5.
							query.AppendWhere(@" pav_id IN (SELECT unnest(dpv_pakietyzwrocone)
		                                                    FROM t_dokumentypozycjepakietyvoucherow
			                                                INNER JOIN t_dokumentypozycje ON dpv_idpozycjidokumentu  = dop_id
			                                                WHERE dop_iddokumentu = :IdDokumentu
                                                            EXCEPT
                                                            SELECT  unnest(dpv_pakietysprzedane)
		                                                    FROM t_dokumentypozycjepakietyvoucherow
			                                                INNER JOIN t_dokumentypozycje ON dpv_idpozycjidokumentu  = dop_id
			                                                WHERE dop_iddokumentu = :IdDokumentu
                                                )");
							query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
						}
						break;
				}
			}

			List<PakietVoucherow> data = new List<PakietVoucherow>();
			// Reading Result waits for the query to finish. If no "Pakiety" table comes back, the
			// method returns an empty list.
			DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "Pakiety").Result;
			if (ds.Tables.Contains("Pakiety"))
			{
				foreach (DataRow row in ds.Tables["Pakiety"].Rows)
				{
					PakietVoucherow dbo = new PakietVoucherow(row);
					data.Add(dbo);
				}
			}
			return data;
		}

		public static PakietVoucherow GetDataById(int id)
		{
			DBFilterData filter = new DBFilterData();
			filter.AddValue("Id", id);
			List<PakietVoucherow> data = GetData(filter);
			// Zero matches or several matches both give null.
			if (data.Count == 1)
				return data[0];
			else
				return null;
		}

		#region Funkcje obsługujące wydruki
		public int GetIdWzorcaWydruku(int wzorzecalternatywny)
		{
			// The wzorzecalternatywny argument is ignored, so the template always comes from the
			// series.
			return Seria.IdWzorcaWydruku;
		}

		public string GetPattern(AlraRel.IKSORIS.Printers.ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
		{
			return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);
		}

		private string GetLine(string value, int line)
		{
			// A line number of 0 returns the whole value, and other numbers count from 1.
			if (line == 0)
				return value;
			string[] lines = value.Replace("\r", "").Split('\n');
			if (lines.Length >= line)
				return lines[line - 1];
			else
				return "";
		}

		public string PodmienZnacznik(Match m)
		{
			// Reads the named groups from the match. A missing or non-numeric number parses to 0.
			string znacznik = m.Groups["name"].Value;
			int numerpola = 0;
			int.TryParse(m.Groups["numerpola"].Value, out numerpola);
			int numerlinii = 0;
			int.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
			int maxlen = 0;
			int.TryParse(m.Groups["max_len"].Value, out maxlen);
			string replaced = "";
			switch (znacznik)
			{
				case "KOD":
					{
						replaced = KodKreskowyGet().ToString();
					}
					break;
				case "KOD128":
					{
						// Passes the same text as KOD through the Code 128 converter.
						replaced = BarCode.BarcodeConverter128.StringToBarcode(KodKreskowyGet().ToString());
					}
					break;
				case "ID":
					{
						replaced = Id.ToString();
					}
					break;
				default:
					{
						// Other tags return the shared parser's result directly, so the max_len
						// cut below does not apply to them.
						return ParserZnacznikow.podmienZnacznik(this, m);
					}
			}
			// A max_len of 0 means no limit. For example, max_len 4 on "12345" gives "1234".
			if (maxlen > 0 && maxlen < replaced.Length)
				return replaced.Substring(0, maxlen);
			return replaced;
		}

		public Bitmap GetSystemImage(int number)
		{
			// The package has no system images, so this always returns null.
			return null;
		}
		#endregion
	}
}
