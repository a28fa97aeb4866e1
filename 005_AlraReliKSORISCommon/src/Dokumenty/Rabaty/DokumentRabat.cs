/*
 * Loads the discounts applied on document positions and groups the positions each discount was
 * taken off. GetData runs one joined query over positions, discounts, tickets, passes, goods,
 * customer cards and discount codes, and builds a DokumentRabat from every row. Consecutive rows
 * that compare equal through Equals (same discount, card and code ids) are merged, so each entry
 * collects its own Pozycje. Ilosc, Wartosc and GV_Typ are then computed from those positions and
 * the loaded discount.
 */
using System.Data;

using AlraRel.Tools.Common;

using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Rabaty;
using System.Collections.Generic;
using System.Linq;


namespace AlraRel.iKSORIS.Common.Dokumenty.Rabaty
{
	/// <summary>
	/// Definiuje rabaty wykorzystane podczas sprzedaży
	/// </summary>
	public class DokumentRabat
	{
		/// <summary>
		/// Rabat, który został wykorzystany
		/// </summary>
		private Rabat _Rabat;
		public Rabat Rabat
		{
			get { return _Rabat; }
			set { _Rabat = value; }
		}

		public decimal Ilosc
		{
			get
			{
				// Goods positions count by their quantity and every other position counts as one,
				// so two tickets plus a goods line of quantity 3 give 5.
				return _Pozycje.Sum(p => (p.Typ == (int)TypPozycjiDokumentu.Towar ? p.Ilosc : 1));
			}
		}

		private KartaKlienta _Karta;

		public KartaKlienta Karta
		{
			get { return _Karta; }
			set { _Karta = value; }
		}

		private KodRabatowy _KodRabatowy;

		public KodRabatowy KodRabatowy
		{
			get { return _KodRabatowy; }
			set { _KodRabatowy = value; }
		}

		private List<DokumentPozycja> _Pozycje = new List<DokumentPozycja>();

		public List<DokumentPozycja> Pozycje
		{
			get
			{
				return _Pozycje;
			}
			set
			{
				_Pozycje = value;
			}
		}

		public decimal Wartosc
		{
			get
			{
				// Gives the total amount taken off by this discount, as price before discount
				// minus price after. A goods line multiplies that by its quantity: 2 × (10.00 −
				// 8.50) = 3.00, and a ticket at 20.00 → 15.00 adds 5.00, for 8.00 in all.
				return Pozycje.Sum(dp => (dp.Typ == (int)TypPozycjiDokumentu.Towar) ? dp.Ilosc * (dp.CenaBruttoPrzedRabatem - dp.CenaBrutto) : (dp.CenaBruttoPrzedRabatem - dp.CenaBrutto));
			}
		}

		public string GV_Typ
		{
			get
			{
				// Builds the label for the discount source; a type outside the listed cases throws
				// iKsorisException.
				switch(Rabat.Typ)
				{
					case Rabat.RABAT_TYP.BEZ_KODU:
						return "ręczny";
					case Rabat.RABAT_TYP.WYGENEROWAN:
					case Rabat.RABAT_TYP.GENEROWANE_NA_BIEZACO:

						// Code-based types need a loaded code and card-based types need a card,
						// otherwise the same exception is thrown.
						if(KodRabatowy != null)
						{
							return "kod:" + KodRabatowy.KodKreskowy;
						}
						else
						{
							throw new iKsorisException("Niepoprawny typ rabatu");
						}
					case Rabat.RABAT_TYP.Z_KARTA:
					case Rabat.RABAT_TYP.Z_KARTA_PIU:
						if(Karta != null)
						{
							return "karta:" + Karta.NumerSearch;
						}
						else
						{
							throw new iKsorisException("Niepoprawny typ rabatu");
						}
					case Rabat.RABAT_TYP.Z_HARMONOGRAMU:
						return "automatyczny";
					case Rabat.RABAT_TYP.KOD_OBCY:
						return "obcy";
					default:
						throw new iKsorisException("Niepoprawny typ rabatu");
				}
			}
		}


		/// <summary>
		/// Discount, card and code are all read from the same joined row, and Pozycje starts empty
		/// until GetData fills it.
		/// </summary>
		public DokumentRabat(DataRow row)
		{
			Rabat = new Rabat(row);
			Karta = new KartaKlienta(row);
			KodRabatowy = new KodRabatowy(row);
		}
		/// <summary>
		/// Pobiera listę rabatów używanych podczas sprzedaży
		/// wraz z pozycjami, od których odejmowany jest rabat.
		/// </summary>
		/// <param name="filter">filtr z dostępną wartością:
		/// IdDokumentu - zwraca tylko rabaty z podananego dokumentu.</param>
		/// <returns></returns>
		public static List<DokumentRabat> GetData(DBFilterData filter)
		{
			// Only the "IdDokumentu" filter key is used; any other key is ignored and the query
			// covers all documents.
			List<DokumentRabat> rabaty = new List<DokumentRabat>();

			DBQueryBuilder query = new DBQueryBuilder();

			query.AppendFrom(" t_dokumentypozycje ");
			query.AppendJoin(" INNER JOIN t_rabaty ON t_dokumentypozycje.dop_idrabatu = t_rabaty.rab_id ");
			//pozycja dokumentu z powiązaniem z biletami sprzedanymi
			query.AppendJoin(" LEFT JOIN t_dokumentypozycjebilety ON t_dokumentypozycje.dop_id = t_dokumentypozycjebilety.dpb_idpozycjidokumentu ");
			// A position is matched to every ticket in either its sold or current array, so one
			// position can yield several rows and so several entries in Pozycje.
			query.AppendJoin(" LEFT JOIN t_bilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
			//złączenia informacji o bilecie, wydarzeniu itp.
			query.AppendJoin(" LEFT JOIN t_terminy ON bil_idterminu = ter_id ");
			query.AppendJoin(" LEFT JOIN t_wydarzenia ON ter_idwydarzenia = wyd_id ");
			//pozycja dokumentu z powiązaniem z karnetami sprzedanymi
			query.AppendJoin(" LEFT JOIN t_dokumentypozycjekarnety ON t_dokumentypozycje.dop_id = t_dokumentypozycjekarnety.dpk_idpozycjidokumentu ");
			query.AppendJoin(" LEFT JOIN t_karnety ON  (kar_id =ANY(dpk_karnetysprzedane) OR kar_id =ANY(dpk_karnetyaktualne)) ");
			query.AppendJoin(" LEFT JOIN t_towary ON dop_idtowaru = tow_id ");
			//złączenie informacji na temat kart klienta
			query.AppendJoin(" LEFT JOIN t_kartyklienta ON  (bil_id IS NOT NULL AND bil_idkartyrabatowej = kkl_id) OR  (kar_id IS NOT NULL AND kar_idkartyrabatowej = kkl_id)");
			//złączenie informacji o kodzie rabatowym. Zawsze jest to kod na rabat wygenerowany i powiązany, albo bezpośrednio z karnetem/biletem
			//albo z pozycją
			query.AppendJoin(" LEFT JOIN t_rabatykody ON  (bil_id IS NOT NULL AND bil_idkodurabatowego = rkr_id) OR  (kar_id IS NOT NULL AND kar_idkodurabatowego = rkr_id) OR rkr_id =ANY(dop_idkodowrabatowych)");
			query.AppendJoin(" LEFT JOIN t_rabatykodypartie ON rkr_idpartii = rkp_id");

			// Keeps dop_typ 1 rows only when a ticket joined, dop_typ 4 rows only when a pass
			// joined, and all dop_typ 2 rows.
			query.AppendWhere("( (dop_typ = 1 AND bil_id IS NOT NULL) OR dop_typ = 2 OR (dop_typ = 4 AND kar_id IS NOT NULL) )");

			foreach(var f in filter)
			{
				switch(f.Key)
				{
					case "IdDokumentu":
						query.AppendWhere("dop_iddokumentu = :IdDokumentu");
						query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(f.Value));
						break;
				}
			}
			// The grouping below only compares each row with the previous entry, so this ordering
			// is what keeps rows of one discount, card and code together; without it the same
			// discount would appear as several entries.
			query.AppendOrderBy("rab_id, kkl_id, rkr_id");

			string queryString = query.GetQuery(false);

			DataSet ds = (DataSet)iDB.instance.Query(queryString, "Rabaty").Result;
			DokumentRabat currentRabat = null;

			// When the result has no "Rabaty" table, an empty list is returned.
			if(ds.Tables.Contains("Rabaty"))
			{
				foreach(DataRow rw in ds.Tables["Rabaty"].Rows)
				{
					DokumentRabat drNew = new DokumentRabat(rw);

					//dodanie pozycji do rabatu
					//najpierw dodajemy nowy rabat do listy
					if(currentRabat == null || !currentRabat.Equals(drNew))
					{
						// A new entry is started only when the row differs from the current one;
						// otherwise drNew is dropped and only its position is kept.
						currentRabat = drNew;
						rabaty.Add(currentRabat);
					}

					DokumentPozycja dp = null;

					// The concrete position class is chosen from dop_typ and built from the same
					// row.
					int type = DBHelper.GetInt16Val("dop_typ", rw);

					switch(type)
					{
						case (int)TypPozycjiDokumentu.Bilet:
							dp = new DokumentPozycjaBilet(rw);
							break;
						case (int)TypPozycjiDokumentu.Towar:
							dp = new DokumentPozycjaTowar(rw);
							break;
						case (int)TypPozycjiDokumentu.Karnet:
							dp = new DokumentPozycjaKarnet(rw);
							break;
						case (int)TypPozycjiDokumentu.BiletAbonamentowy:
							dp = new DokumentPozycjaBiletAbonamentowy(rw);
							break;
					}

					//dodawanie pozycji rabatowej
					//teraz dodajemy pozycje rabatu
					currentRabat.Pozycje.Add(dp);
				}
			}

			return rabaty;
		}

		/// <summary>
		/// Two entries are equal when the ids of their discount, discount code and card all match;
		/// GetData relies on this to merge rows.
		/// </summary>
		public override bool Equals(object obj)
		{
			DokumentRabat rab = (DokumentRabat)obj;
			return this.Rabat.Id == rab.Rabat.Id && this.KodRabatowy.Id == rab.KodRabatowy.Id && this.Karta.Id == rab.Karta.Id;
		}

	}
}
