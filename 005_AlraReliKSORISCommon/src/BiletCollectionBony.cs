/*
 * Loads vouchers, voucher series and ticket lists from database query results, and offers
 * in-memory lookups over them. Bon.GetData turns filter keys into a query that joins each voucher
 * to its series and, on a new enough schema, to its voucher package. BonCollection.GetFromDS then
 * builds one Bon per row, and each Bon builds its BonSeria from that same joined row. A Bon checks
 * whether it can be used from its dates and status, and it supplies values for the print template
 * tags. BonSeria runs its own filtered query, and BiletCollection loads the discount codes
 * assigned to its tickets in one batched query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Database;
using System.Drawing;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.IKSORIS.Printers;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Rabaty;

namespace AlraRel.iKSORIS.Common
{
	/// <summary>
	/// Each filter method returns a new collection holding the same ticket objects and leaves this
	/// list unchanged.
	/// </summary>
	public class BiletCollection : List<Bilet>
	{
		/// <summary>
		/// Set once the assigned discount codes have been loaded. After that,
		/// LadujPrzypisaneKodyRabatowe returns at once, even for tickets added later.
		/// </summary>
		private bool _PrzypisaneKodyRabatowe;

		public BiletCollection()
		{ }

		public BiletCollection(List<Bilet> bilety)
			: base(bilety)
		{ }

		/// <summary>
		/// A missing table gives an empty collection rather than an error. Each row becomes a Bilet
		/// built with the flag true.
		/// </summary>
		public static BiletCollection GetFromDS(DataSet ds, string tableName)
		{
			BiletCollection bilety = new BiletCollection();

			if (!ds.Tables.Contains(tableName))
				return bilety;

			foreach (DataRow row in ds.Tables[tableName].Rows)
				bilety.Add(new Bilet(row, true));

			return bilety;
		}

		/// <summary>
		/// Linear scan over all tickets; returns 0 when no ticket is in the seat group.
		/// </summary>
		public int GetIlosc(int idGrupy)
		{
			int ilosc = 0;
			foreach (var bilet in this)
			{
				if (bilet.IdGrupyMiejsc == idGrupy)
				{
					ilosc++;
				}
			}
			return ilosc;
		}

		/// <summary>
		/// Both ids must match. For tickets (group 5, item 2), (5, 3) and (5, 2), GetIlosc(5, 2)
		/// returns 2.
		/// </summary>
		public int GetIlosc(int idGrupy, int idPozycjiCennika)
		{
			int ilosc = 0;
			foreach (var bilet in this)
			{
				if (bilet.IdGrupyMiejsc == idGrupy && bilet.IdPozycjiCennika == idPozycjiCennika)
				{
					ilosc++;
				}
			}
			return ilosc;
		}

		public Bilet GetBiletNaMiejsce(int idMiejsca)
		{
			// Returns the first match in list order, or null when no ticket holds that seat.
			return Find(b => b.IdMiejsca == idMiejsca);
		}

		public BiletCollection GetBiletyWGrupie(int idGrupy)
		{
			BiletCollection bc = new BiletCollection();
			bc.AddRange(FindAll(b => b.IdGrupyMiejsc == idGrupy));
			return bc;
		}

		public BiletCollection GetBiletyDlaPozycjiCennika(int idPozycjiCennika)
		{
			BiletCollection bc = new BiletCollection();
			bc.AddRange(FindAll(b => b.IdPozycjiCennika == idPozycjiCennika));
			return bc;
		}

		/// <summary>
		/// Keeps tickets whose status is in the array. An empty array gives an empty collection.
		/// </summary>
		public BiletCollection GetByStatus(int[] statusy)
		{
			BiletCollection zwrocone = new BiletCollection();
			zwrocone.AddRange(this.Where(p => statusy.Contains(p.Status)));
			return zwrocone;
		}

		/// <summary>
		/// An empty collection returns without querying and without setting the flag, so a later
		/// call after tickets are added still loads codes.
		/// </summary>
		public void LadujPrzypisaneKodyRabatowe()
		{
			if (this.Count == 0 || _PrzypisaneKodyRabatowe)
				return;

			DBFilterData filtr = new DBFilterData();
			// Ids of every ticket in the list go into one filter, so all links are fetched in a
			// single query instead of one per ticket.
			filtr.Add("IdBiletuPowiazanego", this.Select(b => b.Id).ToList());
			List<KodRabatowyBilet> przyiazane = KodRabatowyBilet.GetData(filtr);
			// Each ticket gets the codes whose link points at its own Id. A ticket with no links
			// gets an empty list, not null.
			foreach (var bilet in this)
				bilet.PrzydzieloneKodyRabatowe = przyiazane.Where(kb => kb.IdBiletu == bilet.Id).Select(kb => kb.KodRabatowy).ToList();

			_PrzypisaneKodyRabatowe = true;
		}
	}

	/// <summary>
	/// One voucher read from a row that also carries its series columns and, when present, its
	/// voucher package columns.
	/// </summary>
	public class Bon : IPrintableTicket
	{ 
		public BonSeria Seria { get; set; }

		private DataRow _DataRow;

		public int Id { get; set; }
		public string Identyfikator { get; set; }
        public string Kod
        {
            // Rebuilt on every read from the voucher type, Id and Identyfikator, so changing
            // either property changes the code.
            get { return new KodKreskowy(KodKreskowyTypEnum.BON, Id, Identyfikator).ToString(); }
        }
        public int IdSerii { get; set; }
		public int IdTypu { get; set; }
		public int IdStawkiVat { get; set; }
		/// <summary>
		/// These open bounds hold only for an object whose dates are never set. The row constructor
		/// overwrites both with whatever GetDateTimeVal returns.
		/// </summary>
		public DateTime TerminWaznosciOd { get; set; } = DateTime.MinValue;
		public DateTime TerminWaznosciDo { get; set; } = DateTime.MaxValue;
		public int IdPozycjiDokumentu { get; set; }
		public int Status { get; set; }
		public string StatusString
		{
			get
			{
				// Code 5 and any unlisted code give an empty string.
				switch (Status)
				{
					case 0:
						return "Zarezerwowany";
					case 1:
						return "Sprzedany/Wydany";
					case 2:
						return "Zrealizowany";
					case 3:
						return "Zwrócony do kasy";
					case 4:
						return "Zwrócony do rezerwacji";
					case 6:
						return "Zamówiony";
					case 7:
						return "Zablokowany";
					case 8:
						return "Anulowany";
					default:
						return "";
				}
			}
		}
		public decimal WartoscBrutto { get; set; }
		public decimal WartoscDoWykorzystania { get; set; }
		public int IdBiletu { get; set; }
		public DateTime DataWprowadzenia { get; set; } = DateTime.MinValue;
		public PakietyVoucherow.PakietVoucherow Pakiet { get; set; }

		public Bon(DataRow row)
		{
			// The row is kept alongside the parsed values.
			_DataRow = row;

			// The series is read from this same row, so the row must come from a query that joins
			// t_bonyserie, as GetData does.
			Seria = new BonSeria(row);
			// A package is created only when pav_id is positive; otherwise Pakiet stays null.
			if (DBHelper.GetIntVal("pav_id", row) > 0)
			{
				Pakiet = new PakietyVoucherow.PakietVoucherow(row);
			}

			Id = DBHelper.GetIntVal("bon_id", row);
			Identyfikator = DBHelper.GetStringVal("bon_identyfikator", row);
			IdSerii = DBHelper.GetIntVal("bon_idserii", row);
			IdTypu = DBHelper.GetIntVal("bon_idtypu", row);
			IdStawkiVat = DBHelper.GetIntVal("bon_idstawkivat", row);
			TerminWaznosciOd = DBHelper.GetDateTimeVal("bon_terminwaznosciod", row);
			TerminWaznosciDo = DBHelper.GetDateTimeVal("bon_terminwaznoscido", row);
			IdPozycjiDokumentu = DBHelper.GetIntVal("bon_idpozycjidokumentu", row);
			Status = DBHelper.GetIntVal("bon_status", row);
			IdBiletu = DBHelper.GetIntVal("bon_idbiletu", row);
			WartoscBrutto = DBHelper.GetDecimalVal("bon_wartoscbrutto", row);
			WartoscDoWykorzystania = DBHelper.GetDecimalVal("bon_wartoscdowykorzystania", row);
			DataWprowadzenia = DBHelper.GetDateTimeVal("bon_datawprowadzenia", row);
		}

		/// <summary>
		/// Each recognised filter key adds its own join and condition, and unknown keys are
		/// ignored. Results are ordered by series name, then voucher id.
		/// </summary>
		public static BonCollection GetData(DBFilterData filter)
		{
			DBQueryBuilder DBQueryBuilder = new DBQueryBuilder();

			DBQueryBuilder.AppendFrom(" t_bony ");
			DBQueryBuilder.AppendJoin(" INNER JOIN t_bonyserie ON bon_idserii = bos_id ");

			// The package join is added only when the database version check for 57.4 passes.
			if (Database.WersjaBazy.CheckMinimumVersion(57, 4))
			{
				DBQueryBuilder.AppendJoin(" LEFT JOIN t_pakietyvoucherow ON pav_id = bon_idpakietuvoucherow");
			}

			DBQueryBuilder.AppendOrderBy("bos_nazwa,bon_id");

			foreach (KeyValuePair<string, object> kvp in filter)
			{
				switch (kvp.Key)
				{
					case "IdPakietuVoucherow":
						DBQueryBuilder.AppendWhere(" bon_idpakietuvoucherow = :IdPakietu ");
						DBQueryBuilder.SetParamValue("IdPakietu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					case "Id":
						DBQueryBuilder.AppendWhere(" bon_id = :IdBonu ");
						DBQueryBuilder.SetParamValue("IdBonu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					// Matches vouchers whose current document position belongs to the given
					// document.
					case "IdDokumentuAktualnego":
						DBQueryBuilder.AppendJoin(" INNER JOIN t_dokumentypozycje ON dop_id = bon_idpozycjidokumentu ");
						DBQueryBuilder.AppendWhere(" dop_iddokumentu = :IdDokumentu ");
						DBQueryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					// Matches vouchers in status 1 that are linked to return positions (dop_zwrot
					// = 1) of the given correction document.
					case "IdKorektyRealizacjiVoucherow":
						DBQueryBuilder.AppendJoin(" INNER JOIN t_dokumentypozycje ON dop_idbonu = bon_id AND dop_zwrot = 1 ");
						DBQueryBuilder.AppendWhere(" dop_iddokumentu = :IdKorektyRealizacjiVoucherow AND bon_status = 1 ");
						DBQueryBuilder.SetParamValue("IdKorektyRealizacjiVoucherow", DBHelper.ParseIntToDB(kvp.Value));
						break;
					case "IdZamowienia":
						// The join is put before the other joins instead of after them, and it
						// reuses the IdDokumentu parameter name.
						DBQueryBuilder.PrependJoin("INNER JOIN t_dokumentypozycje ON bon_idpozycjidokumentu = dop_id ");
						DBQueryBuilder.AppendWhere("dop_iddokumentu = :IdDokumentu ");
						DBQueryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					case "IdDokumentuSprzedane":
						// The sold and current id arrays of each position are concatenated with ||
						// and unnested into rows. DISTINCT removes ids listed more than once.
						DBQueryBuilder.AppendWhere(@" bon_id IN (SELECT DISTINCT unnest(dpo_bonysprzedane||dpo_bonyaktualne)
		                                                    FROM t_dokumentypozycjebony
			                                                INNER JOIN t_dokumentypozycje ON dpo_idpozycjidokumentu  = dop_id
			                                                WHERE dop_iddokumentu = :IdDokumentu                                                          
                                                )");
						DBQueryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					case "IdDokumentuZwrocone":
						// Returned ids minus sold ids for the document. If returned is {4, 7} and
						// sold is {7}, only voucher 4 matches.
						DBQueryBuilder.AppendWhere(@" bon_id IN (SELECT unnest(dpo_bonyzwrocone)
		                                                    FROM t_dokumentypozycjebony
			                                                INNER JOIN t_dokumentypozycje ON dpo_idpozycjidokumentu  = dop_id
			                                                WHERE dop_iddokumentu = :IdDokumentu
                                                            EXCEPT
                                                            SELECT  unnest(dpo_bonysprzedane)
		                                                    FROM t_dokumentypozycjebony
			                                                INNER JOIN t_dokumentypozycje ON dpo_idpozycjidokumentu  = dop_id
			                                                WHERE dop_iddokumentu = :IdDokumentu
                                                )");
						DBQueryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					default:
						break;
				}
			}

			DBQueryBuilder.GetQuery(false);
			// The result is read as a DataSet with a table named Bony. When that table is absent,
			// an empty collection is returned.
			DataSet ds = (DataSet)iDB.instance.Query(DBQueryBuilder.GetQuery(false), "Bony").Result;
			if (ds.Tables.Contains("Bony"))
			{
				return BonCollection.GetFromDS(ds, "Bony");
			}
			else
			{
				return new BonCollection();
			}
		}

		/// <summary>
		/// Returns null when no row matches, and also when more than one does.
		/// </summary>
		public static Bon GetDataById(int id)
		{
			DBFilterData Filter = new DBFilterData();
			Filter.AddValue("Id", id);
			BonCollection beles = GetData(Filter);
			if (beles.Count == 1)
			{
				return beles[0];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Checks run in order, and the first failing one throws. An expired voucher with status 2
		/// reports expiry, not realisation. Only status 1 inside the validity window passes. Both
		/// dates are compared with local DateTime.Now.
		/// </summary>
		public void Verify()
		{
			if (TerminWaznosciOd > DateTime.Now)
				throw new iKsorisException("Bon (" + Seria.TypNazwa + ") ważny dopiero od : " + TerminWaznosciOd.ToString("yyyy-MM-dd HH:mm"));

			if (TerminWaznosciDo < DateTime.Now)
				throw new iKsorisException("Bon (" + Seria.TypNazwa + ") ważny do : " + TerminWaznosciDo.ToString("yyyy-MM-dd HH:mm"));

			if (Status == 2)
				throw new iKsorisException("Bon (" + Seria.TypNazwa + ") został już zrealizowany");

			if (Status == 3)
				throw new iKsorisException("Bon (" + Seria.TypNazwa + ") został zwrócony");

			if (Status != 1)
				throw new iKsorisException("Bon (" + Seria.TypNazwa + ") jest w nieprawidłowym statusie");
		}

		#region Implementacja interfejsu IPrintableTicket do wydrukow

		/// <summary>
		/// Zwraca numer szablonu wydruku
		/// </summary>
		public int GetIdWzorcaWydruku(int wzorzecalternatywny)
		{
			// The alternative template argument is ignored; the series template is always used.
			return Seria.IdWzorcaWydruku;
		}

		/// <summary>
		/// Zwraca szablon do wydruku
		/// </summary>
		public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
		{
			// Fetches the template for the driver, then hands it to the tag parser with this
			// voucher as the source of values.
			return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);
		}

		/// <summary>
		/// Podmienia na wartość znacznika
		/// </summary>
		public string PodmienZnacznik(Match m)
		{
			// Reads the named regex groups. TryParse leaves 0 when a group is empty or not
			// numeric.
			string key = m.Groups["name"].Value;
			int numerpola = 0;
			int.TryParse(m.Groups["numerpola"].Value, out numerpola);
			int numerlinii = 0;
			int.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
			// A max_len of 0 means the text is not shortened.
			int max_len = 0;
			int.TryParse(m.Groups["max_len"].Value, out max_len);


			string retText = "";
			switch (key)
			{
				case "KOD":
					retText = Kod;
					break;
				case "KOD128":
					// Converts the voucher code into a Code 128 barcode string for the printer
					// font.
					retText = BarCode.BarcodeConverter128.StringToBarcode(Kod);
					break;
				case "ID":
					retText = Id.ToString();
					break;
				case "ID_RODZAJU":
					retText = IdSerii.ToString();
					break;
				case "SERIA_NAZWA":
				// Both tags print the client name, which falls back to the series name when empty.
				case "SERIA_NAZWADLAKLIENTA":
					retText = Seria.NazwaDlaKlienta;
					break;
				case "CENA":
					// C2 formats with the current culture's currency symbol; the _DECIMAL variants
					// use F2 for a plain two-decimal number.
					retText = Seria.CenaSprzedazyBrutto.ToString("C2");
					break;
				case "CENA_DECIMAL":
					retText = Seria.CenaSprzedazyBrutto.ToString("F2");
					break;
				case "WARTOSC":
					retText = WartoscBrutto.ToString("C2");
					break;
				case "WARTOSC_DECIMAL":
					retText = WartoscBrutto.ToString("F2");
					break;
				case "WARTOSC_DO_WYKORZYSTANIA":
					retText = WartoscDoWykorzystania.ToString("C2");
					break;
				case "WARTOSC_DO_WYKORZYSTANIA_DECIMAL":
					retText = WartoscDoWykorzystania.ToString("F2");
					break;
				case "GODZ_SPRZEDAZY":
					retText = DataWprowadzenia.ToString("HH:mm");
					break;
				case "DATA_SPRZEDAZY":
					retText = DataWprowadzenia.ToString("yyyy-MM-dd");
					break;
				case "TERMIN_WAZNOSCI_OD":
					retText = TerminWaznosciOd.ToString("yyyy-MM-dd");
					break;
				case "TERMIN_WAZNOSCI_DO":
					retText = TerminWaznosciDo.ToString("yyyy-MM-dd");
					break;
				case "SERIA_STRING":
					// With numerpola 3 this reads the extra field "string3" in "pl", then takes
					// line numerlinii of it.
					retText = ParserZnacznikow.GetLine(Seria.PolaDodatkowe.getString("string" + numerpola.ToString(), "pl"), numerlinii);
					break;
				case "SERIA_TEXT":
					retText = ParserZnacznikow.GetLine(Seria.PolaDodatkowe.getText("text" + numerpola.ToString(), "pl"), numerlinii);
					break;
				default:
					// Unhandled tags go to the shared parser and return directly, so max_len is
					// not applied to them here.
					return ParserZnacznikow.podmienZnacznik(this, m);
			}
			// For max_len 5 and the text "Voucher", the result is "Vouch"; shorter text is
			// returned whole.
			if ((max_len > 0) && (max_len < retText.Length))
				return retText.Substring(0, max_len);
			return retText;
		}

		/// <summary>
		/// Zwraca zdjęcie do wydruku
		/// </summary>
		public Bitmap GetSystemImage(int number)
		{
			// Vouchers supply no images, so every number gives null.
			return null;
		}
		#endregion
	}

	public class BonCollection : List<Bon>
	{
		/// <summary>
		/// A missing table gives an empty collection. Each row must carry the series columns the
		/// Bon constructor reads.
		/// </summary>
		public static BonCollection GetFromDS(DataSet ds, string tableName)
		{
			BonCollection bony = new BonCollection();

			if (!ds.Tables.Contains(tableName))
				return bony;

			foreach (DataRow row in ds.Tables[tableName].Rows)
				bony.Add(new Bon(row));

			return bony;
		}
	}

	/// <summary>
	/// Voucher series with its pricing, validity settings, print template and package options. It
	/// is compared and tested for equality by Id.
	/// </summary>
	public class BonSeria : BaseObject, IComboBoxItemFactory, IComparable
	{
		private string _NazwaDlaKlienta = string.Empty;
		private DateTime _WaznoscOdData = DateTime.MinValue;
		private int _ObliczanieWaznosciDo;
		private DateTime _WaznoscDoData = DateTime.MinValue;
		private int _WaznoscDoLiczbaMinut;
		private decimal _CenaSprzedazyBrutto;
		private decimal _WartoscSprzedazyBrutto;
		private int _IdStawkiVat;
		private decimal _WartoscBrutto;
		private string _NazwaNaDokumencie = string.Empty;
		private int _MaksLiczbaBonow;
		private int _AktualnaLiczbaBonow;
		private int _IdWzorcaWydruku;
		private bool _Aktywny = true;
		private bool _Usunieta = true;
		private int _IdTypu;
		private int[] _TypyDokumentowSprzedazy = new int[0];

		public int IdTypu
		{
			get { return _IdTypu; }
			set { _IdTypu = value; }
		}
		/// <summary>
		/// The Verify error messages use this text. Unknown type codes give an empty string.
		/// </summary>
		public string TypNazwa
		{
			get
			{
				switch (_IdTypu)
				{
					case 1:
						return "bon";
					case 2:
						return "voucher";
					case 3:
						return "kupon rabatowy";
					default:
						return "";
				}
			}
		}
		public string NazwaDlaKlienta
		{
			get
			{
				// An empty client name falls back to the internal series name.
				if (String.IsNullOrEmpty(_NazwaDlaKlienta))
				{
					return this.Nazwa;
				}
				return _NazwaDlaKlienta;
			}
			set { _NazwaDlaKlienta = value; }
		}
		public DateTime WaznoscOdData
		{
			get { return _WaznoscOdData; }
			set { _WaznoscOdData = value; }
		}
		public int ObliczanieWaznosciDo
		{
			get { return _ObliczanieWaznosciDo; }
			set { _ObliczanieWaznosciDo = value; }
		}
		public DateTime WaznoscDoData
		{
			get { return _WaznoscDoData; }
			set { _WaznoscDoData = value; }
		}
		public int WaznoscDoLiczbaMinut
		{
			get { return _WaznoscDoLiczbaMinut; }
			set { _WaznoscDoLiczbaMinut = value; }
		}
		public decimal CenaSprzedazyBrutto
		{
			get { return _CenaSprzedazyBrutto; }
			set { _CenaSprzedazyBrutto = value; }
		}
		public decimal WartoscSprzedazyBrutto
		{
			get { return _WartoscSprzedazyBrutto; }
			set { _WartoscSprzedazyBrutto = value; }
		}
		public int IdStawkiVat
		{
			get { return _IdStawkiVat; }
			set { _IdStawkiVat = value; }
		}
		public decimal WartoscBrutto
		{
			get { return _WartoscBrutto; }
			set { _WartoscBrutto = value; }
		}
		public string NazwaNaDokumencie
		{
			get { return _NazwaNaDokumencie; }
			set { _NazwaNaDokumencie = value; }
		}
		public int MaksLiczbaBonow
		{
			get { return _MaksLiczbaBonow; }
			set { _MaksLiczbaBonow = value; }
		}
		public int AktualnaLiczbaBonow
		{
			get { return _AktualnaLiczbaBonow; }
			set { _AktualnaLiczbaBonow = value; }
		}
		public int IdWzorcaWydruku
		{
			get { return _IdWzorcaWydruku; }
			set { _IdWzorcaWydruku = value; }
		}
		public bool Aktywny
		{
			get { return _Aktywny; }
			set { _Aktywny = value; }
		}
		public bool Usunieta
		{
			get { return _Usunieta; }
			set { _Usunieta = value; }
		}
		public int[] TypyDokumentowSprzedazy
		{
			get { return _TypyDokumentowSprzedazy; }
			set { _TypyDokumentowSprzedazy = value; }
		}

		#region Pakiety voucherów
		public int PakietTypSprzedazy { get; set; }
		public int PakietTypWydruku { get; set; }
		public bool PakietWykorzystanieJednorazowe { get; set; }
        public string IdZewnetrzne { get; set; }
        #endregion

        public BonSeria()
		{ }

		public BonSeria(int id, string nazwa)
		{
			this.Id = id;
			this.Nazwa = nazwa;
		}

		/// <summary>
		/// Reads only bos_ columns, so it works both on t_bonyserie rows and on the joined rows
		/// that Bon.GetData returns.
		/// </summary>
		public BonSeria(DataRow row)
		{
			Id = DBHelper.GetIntVal("bos_id", row);
			IdTypu = DBHelper.GetIntVal("bos_idtypu", row);
			NazwaDlaKlienta = DBHelper.GetStringVal("bos_nazwadlaklienta", row);
			Nazwa = DBHelper.GetStringVal("bos_nazwa", row);
			WaznoscOdData = DBHelper.GetDateTimeVal("bos_waznoscoddata", row);
			ObliczanieWaznosciDo = DBHelper.GetIntVal("bos_obliczaniewaznoscido", row);
			WaznoscDoData = DBHelper.GetDateTimeVal("bos_waznoscdodata", row);
			WaznoscDoLiczbaMinut = DBHelper.GetIntVal("bos_waznoscdoliczbaminut", row);
			CenaSprzedazyBrutto = DBHelper.GetDecimalVal("bos_cenasprzedazybrutto", row);
		    IdZewnetrzne = DBHelper.GetStringVal("bos_idzewnetrzne", row);
			WartoscSprzedazyBrutto = DBHelper.GetDecimalVal("bos_wartoscsprzedazybrutto", row);
			IdStawkiVat = DBHelper.GetIntVal("bos_idstawkivat", row);
			WartoscBrutto = DBHelper.GetDecimalVal("bos_wartoscbrutto", row);
			NazwaNaDokumencie = DBHelper.GetStringVal("bos_nazwanadokumencie", row);
			MaksLiczbaBonow = DBHelper.GetIntVal("bos_maksliczbabonow", row);
			AktualnaLiczbaBonow = DBHelper.GetIntVal("bos_aktualnaliczbabonow", row);
			IdWzorcaWydruku = DBHelper.GetIntVal("bos_idwzorcawydruku", row);
			Aktywny = DBHelper.GetBoolVal("bos_aktywny", row);
			TypyDokumentowSprzedazy = DBHelper.GetIntArrayVal("bos_typydokumentowsprzedazy", row);
			Usunieta = DBHelper.GetBoolVal("bos_usunieta", row);
			PakietTypSprzedazy = DBHelper.GetIntVal("bos_pakiet_typsprzedazy", row);
			PakietTypWydruku = DBHelper.GetIntVal("bos_pakiet_typwydruku", row);
			PakietWykorzystanieJednorazowe = DBHelper.GetBoolVal("bos_pakiet_wykorzystaniejednorazowe", row);
            // Dictionary values and extra fields are parsed from their stored string columns,
            // scoped to the voucher series register.
            WartosciSlownikow = new AlraRel.iKSORIS.Common.Slowniki.WartosciSlownikow(DBHelper.GetStringVal("bos_wartoscislownikow", row), KARTOTEKA_ENUM.SERIEBONOW);
            this.PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("bos_poladodatkowe", row), KARTOTEKA_ENUM.SERIEBONOW);
        }


		/// <summary>
		/// Without a filter, only series that can currently be sold are returned.
		/// </summary>
		public static BonSeriaCollection GetData()
		{
			return GetData(DefaultFilter());
		}

		public static BonSeriaCollection GetData(DBFilterData filter)
		{
			BonSeriaCollection retList = new BonSeriaCollection();
			DBQueryBuilder DBQueryBuilder = new DBQueryBuilder();
			DBQueryBuilder.AppendFrom("t_bonyserie");
			// Results are sorted by the configured order, then name, then id.
			DBQueryBuilder.AppendOrderBy("bos_kolejnosc, bos_nazwa, bos_id ");

			foreach (KeyValuePair<string, object> kvp in filter)
			{
				switch (kvp.Key)
				{
					case "Id":
						DBQueryBuilder.AppendWhere(" bos_id = :Id ");
						DBQueryBuilder.SetParamValue("Id", DBHelper.ParseIntToDB(kvp.Value));
						break;
					case "IdTypu":
						DBQueryBuilder.AppendWhere(" bos_idtypu = :IdTypu ");
						DBQueryBuilder.SetParamValue("IdTypu", DBHelper.ParseIntToDB(kvp.Value));
						break;
					case "IdTypu[]":
						// Matches any type in the given array; the array form of the IdTypu key.
						DBQueryBuilder.AppendWhere("bos_idtypu =ANY (:IdTypu)");
						DBQueryBuilder.SetParamValue("IdTypu", DBHelper.ParseIntArrayToDB(kvp.Value));
						break;
					case "DoSprzedazy":
						// Only the key matters: the series must not be deleted, must be active and
						// must not be expired (a null end date means no end). It must also be
						// linked to the availability currently in force.
						DBQueryBuilder.AppendWhere(" bos_usunieta = FALSE AND bos_aktywny = true AND (bos_waznoscdodata IS NULL OR bos_waznoscdodata >= now())");
						DBQueryBuilder.AppendJoin(" INNER JOIN t_bonyseriedostepnosci ON bos_id = bsd_idserii AND bsd_iddostepnosci = :IdDostepnosci ");
						DBQueryBuilder.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(Dostepnosc.Aktualna.Id));
						break;
					default:
						break;
				}
			}
			string query = DBQueryBuilder.GetQuery(false);
			DataSet ds = (DataSet)iDB.instance.Query(query, "BonySerie").Result;
			if (ds.Tables.Contains("BonySerie"))
			{
				foreach (DataRow row in ds.Tables["BonySerie"].Rows)
				{
					BonSeria beles = new BonSeria(row);
					retList.Add(beles);
				}
			}
			return retList;
		}

		/// <summary>
		/// Returns null unless exactly one series matches.
		/// </summary>
		public static BonSeria GetDataById(int id)
		{
			DBFilterData Filter = new DBFilterData();
			Filter.Add("Id", id);
			BonSeriaCollection beles = GetData(Filter);
			if (beles.Count == 1)
			{
				return beles[0];
			}
			else
			{
				return null;
			}
		}


		public static DBFilterData DefaultFilter()
		{
			DBFilterData Filter = new DBFilterData();
			// The value is never read; the presence of the DoSprzedazy key is what applies the
			// sale conditions.
			Filter.AddValue("DoSprzedazy", "");

			return Filter;
		}


		#region IComboBoxItemFactory Members

		public ComboBoxItem GetComboBoxItem()
		{
			return new ComboBoxItem(Nazwa, Id);
		}
		#endregion
		#region IComparable Members

		/// <summary>
		/// Orders series by Id. The argument must be a BonSeria, because it is cast without a
		/// check.
		/// </summary>
		public int CompareTo(object obj)
		{
			return Id.CompareTo(((BonSeria)obj).Id);
		}


		#endregion

		public override bool Equals(object obj)
		{
			//wyciągam id z obiektów
			int? itemId = this.Id;
			// Equality rests on Id alone, so two series with the same Id are equal whatever their
			// other fields hold.
			int? paramId = ((BonSeria)obj).Id;
			return itemId.Equals(paramId);
		}
	}

	public class BonSeriaCollection : List<BonSeria>
	{ }
}
