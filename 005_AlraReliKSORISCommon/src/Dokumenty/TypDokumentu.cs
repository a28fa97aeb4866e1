/*
 * Reads document types from t_dokumentytypy and keeps several derived lists in static caches.
 * GetWszystkieTypy loads every type once, and GetObslugiwaneTypy loads a fixed set of ids. The
 * sales, cycle settlement and WZ realisation methods combine the current workstation's allowed
 * types with payment form availability to build their lists. Those lists are then narrowed by a
 * permission flag. POKAZ_WBB lazily checks whether any document of type id 5 exists.
 */
using System;
using System.Data;

using AlraRel.Tools.Common;

using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Rabaty;
using System.Collections.Generic;
using AlraRel.Tools.Forms;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
	public class TypDokumentu : BaseObject, IComboBoxItemFactory
	{
		/// <summary>
		/// Each cache is filled on its first successful build and nothing in this class resets it,
		/// so later changes to the workstation settings or payment forms are not picked up.
		/// </summary>
		private static TypDokumentuCollection _WszystkieTypy = null;
		private static TypDokumentuCollection _ObslugiwaneTypy = null;
		private static List<TypDokumentu> _SprzedazTypy = null;
		private static List<TypDokumentu> _RozliczenieTypy = null;
		private static List<TypDokumentu> _RealizacjaWzTypy = null;


		private static bool? _POKAZ_WBB = null;
		/// <summary>
		/// Caches the result of the check on the first read. Setting it to null forces the query to
		/// run again on the next read.
		/// </summary>
		public static bool? POKAZ_WBB
		{
			get
			{
				if(_POKAZ_WBB == null)
				{
					try
					{
						// The check only needs any document with type id 5, so a count greater
						// than zero gives true.
						string query = "SELECT COUNT(*) FROM t_dokumenty WHERE dok_idtypudokumentu = 5";

						if((long)iDB.instance.ExecScalar(query) > 0)
						{
							_POKAZ_WBB = true;
						}
						else
						{
							_POKAZ_WBB = false;
						}
					}
					catch(Exception ex)
					{
						iKsorisException exc = new iKsorisException("Nie udało się sprawdzić obecności dokumentów WBB", "Nie udało się sprawdzić obecności dokumentów WBB", ex);
						exc.log();

						// If the query fails, the error is logged and false is cached, so the
						// check is not retried.
						_POKAZ_WBB = false;
					}
				}

				return _POKAZ_WBB;
			}
			set
			{
				_POKAZ_WBB = value;
			}
		}
		private string _Skrot;
		public string Skrot
		{
			get { return _Skrot; }
			set { _Skrot = value; }
		}
		private int _EDokumenty;
		public int EDokumenty
		{
			get { return _EDokumenty; }
			set { _EDokumenty = value; }
		}

		public string IdZewnetrzne { get; set; }

		public TypDokumentu(int id, string nazwa)
		{
			this.Id = id;
			this.Nazwa = nazwa;
		}

		public TypDokumentu(DataRow row)
		{
			Id = DBHelper.GetIntVal("dot_id", row);
			Nazwa = DBHelper.GetStringVal("dot_nazwa", row);
			Skrot = DBHelper.GetStringVal("dot_skrot", row);
			this.EDokumenty = DBHelper.GetIntVal("dot_edokumenty", row);
			this.IdZewnetrzne = DBHelper.GetStringVal("dot_idzewnetrzne", row);
		}

		/// <summary>
		/// With no "IdArray" key all types are returned, ordered by dot_id; any other key is
		/// ignored.
		/// </summary>
		public static TypDokumentuCollection GetData(DBFilterData filter)
		{
			TypDokumentuCollection tdc = new TypDokumentuCollection();

			DBQueryBuilder q = new DBQueryBuilder();
			q.AppendFrom("t_dokumentytypy");
			q.AppendOrderBy("dot_id");

			foreach(KeyValuePair<string, dynamic> f in filter)
			{
				switch(f.Key)
				{
					case "IdArray":
						// The id array is passed as one parameter and matched with =ANY, so a
						// single query handles any number of ids.
						q.AppendWhere(" dot_id =ANY( :Typy )");
						q.SetParamValue("Typy", DBHelper.ParseIntArrayToDB(f.Value));
						break;
				}
			}

			DataSet ds = (DataSet)iDB.instance.Query(q.GetQuery(false), "Typy").Result;

			if(ds.Tables.Contains("Typy"))
			{
				foreach(DataRow rw in ds.Tables["Typy"].Rows)
				{
					TypDokumentu fp = new TypDokumentu(rw);
					tdc.Add(fp);
				}
			}

			return tdc;
		}

		private static readonly int[] OBSLUGIWANE_TYPY = new int[] { 1, 2, 3, 4, 7, 8, 10, 14, 18, 19, 20, 21, 22, 23, 24, 27, 28, 29 };

		/// <summary>
		/// Searches the cached list of all types and returns null when the id is absent, or when
		/// there is no database and the list is empty.
		/// </summary>
		public static TypDokumentu GetDataById(int id)
		{
			var typy = TypDokumentu.GetWszystkieTypy();

			TypDokumentu td = typy.Find(t => t.Id == id);

			return td;
		}

		public static TypDokumentuCollection GetObslugiwaneTypy()
		{
			// When no database instance exists, an empty collection is returned without caching
			// it, so a later call tries again.
			if(_ObslugiwaneTypy == null)
			{
				if(iDB.instance == null)
				{
					return new TypDokumentuCollection();
				}
				var typy = new DBFilterData();

				typy.Add("IdArray", OBSLUGIWANE_TYPY);

				_ObslugiwaneTypy = TypDokumentu.GetData(typy);
			}
			return _ObslugiwaneTypy;
		}

		public static TypDokumentuCollection GetWszystkieTypy()
		{
			if(_WszystkieTypy == null)
			{
				if(iDB.instance != null)
				{
					var typy = new DBFilterData();
					_WszystkieTypy = TypDokumentu.GetData(typy);
				}
				else
				{
					return new TypDokumentuCollection();
				}
			}
			return _WszystkieTypy;
		}

		/// <summary>
		/// Returns an empty list when no employee is logged in.
		/// </summary>
		public static List<TypDokumentu> GetTypySprzedaz(bool kontrahenciPermision = false)
		{
			if(Pracownik.Zalogowany == null)
			{
				return new TypDokumentuCollection();
			}

			// The list is built only once. Ids 1, 2 and 28 need at least one selectable payment
			// form, 27 needs a warehouse document to be available and 24 needs a bill to be
			// available, and each id must also be allowed by the workstation.
			if(_SprzedazTypy == null)
			{
				var obslugiwaneZStanowiska = Stanowisko.Aktualne.Ustawienia.Data.Kasa.ObslugiwaneTypyDokumentow;
				if(iDB.instance == null || obslugiwaneZStanowiska == null)
				{
					return new TypDokumentuCollection();
				}

				_SprzedazTypy = new TypDokumentuCollection();

				if(obslugiwaneZStanowiska.Contains(1)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					// First throws if the id is allowed by the workstation but missing from
					// t_dokumentytypy.
					_SprzedazTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 1).First());
				}
				if(obslugiwaneZStanowiska.Contains(2)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					_SprzedazTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 2).First());
				}
				if(obslugiwaneZStanowiska.Contains(27)
					&& FormaPlatnosci.DokumentMagazynowyDostepny)
				{
					_SprzedazTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 27).First());
				}
				if(obslugiwaneZStanowiska.Contains(24)
					&& FormaPlatnosci.RachunekDostepny)
				{
					_SprzedazTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 24).First());
				}
				if(obslugiwaneZStanowiska.Contains(28)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					_SprzedazTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 28).First());
				}
			}

			// Without the permission, ids 27 and 2 are dropped into a new list. With it, the
			// cached list itself is returned, so changes a caller makes to it change the cache.
			if(!kontrahenciPermision)
			{
				return _SprzedazTypy.Where(t => t.Id != 27 && t.Id != 2).ToList();
			}
			return _SprzedazTypy;
		}

		/// <summary>
		/// Uses the same rules as the sales list but only for ids 1, 2 and 27.
		/// </summary>
		public static List<TypDokumentu> GetTypyRozliczenieCykli(bool kontrahenciPermision = false)
		{
			if(Pracownik.Zalogowany == null)
			{
				return new TypDokumentuCollection();
			}

			// The workstation setting is read before the cache check, so a null setting returns an
			// empty list even after the cache has been filled.
			var obslugiwaneZStanowiska = Stanowisko.Aktualne.Ustawienia.Data.Kasa.ObslugiwaneTypyDokumentow;
			if(obslugiwaneZStanowiska == null)
			{
				return new TypDokumentuCollection();
			}

			if(_RozliczenieTypy == null)
			{
				_RozliczenieTypy = new TypDokumentuCollection();
				if(obslugiwaneZStanowiska.Contains(1)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					_RozliczenieTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 1).First());
				}
				if(obslugiwaneZStanowiska.Contains(2)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					_RozliczenieTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 2).First());
				}
				if(obslugiwaneZStanowiska.Contains(27)
					&& FormaPlatnosci.DokumentMagazynowyDostepny)
				{
					_RozliczenieTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 27).First());
				}
			}
			if(!kontrahenciPermision)
			{
				return _RozliczenieTypy.Where(t => t.Id != 27 && t.Id != 2).ToList();
			}
			return _RozliczenieTypy;
		}

		/// <summary>
		/// Considers only ids 1 and 2, each needing a selectable payment form.
		/// </summary>
		public static List<TypDokumentu> GetTypyRealizacjaWZ(bool kontrahenciPermision = false)
		{
			if(Pracownik.Zalogowany == null)
			{
				return new TypDokumentuCollection();
			}

			if(_RealizacjaWzTypy == null)
			{
				if(Stanowisko.Aktualne.Ustawienia.Data.Kasa.ObslugiwaneTypyDokumentow == null)
				{
					return new TypDokumentuCollection();
				}

				_RealizacjaWzTypy = new TypDokumentuCollection();

				if(Stanowisko.Aktualne.Ustawienia.Data.Kasa.ObslugiwaneTypyDokumentow.Contains(1)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					_RealizacjaWzTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 1).First());
				}
				if(Stanowisko.Aktualne.Ustawienia.Data.Kasa.ObslugiwaneTypyDokumentow.Contains(2)
					&& FormaPlatnosci.GetWybieralneTypy().Count > 0)
				{
					_RealizacjaWzTypy.Add(TypDokumentu.GetWszystkieTypy().Where(t => t.Id == 2).First());
				}
			}

			// Without the permission only id 2 is removed; for example, a cached [1, 2] becomes
			// [1].
			if(!kontrahenciPermision)
			{
				return _RealizacjaWzTypy.Where(t => t.Id != 2).ToList();
			}

			return _RealizacjaWzTypy;
		}

		/// <summary>
		/// The combo box shows Nazwa and carries Id as its value.
		/// </summary>
		public ComboBoxItem GetComboBoxItem()
		{
			return new ComboBoxItem(this.Nazwa, this.Id);
		}
	}

}
