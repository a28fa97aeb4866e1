/*
 * Represents an item or service from t_towary, together with its stock, availability prices, VAT
 * rate, groups and preparation category, and feeds it to autocomplete lists. GetData builds an SQL
 * query whose joins and WHERE conditions depend on the filter keys, runs it, and creates one Towar
 * per row through the DataRow constructor. UpdateTowary refills the shared Towary list for the
 * current station's warehouse and the current availability, so Stanowisko.Aktualne and
 * Dostepnosc.Aktualna must be set before it runs. The price used for selling and display is chosen
 * in CenaObowiazujaca from whichever availability price columns the loaded row contained.
 */
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.ComboBox;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Towary;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class Towar : BaseObject,  IAutoCompleteEntry
    {
        #region Static declaration

        /// <summary>
        /// Null until UpdateTowary runs; the setter is private, and in this class only UpdateTowary
        /// assigns it.
        /// </summary>
        public static List<Towar> Towary
        {
            get;
            private set;
        }

        #endregion

        #region Properties
        #region Parameters properties
        /// <summary>
        /// True only for Typ 2. Services (1) and any other type make the stock strings below fall
        /// back to their default texts.
        /// </summary>
        public bool IsTowar
        {
            get
            {
                return Typ == (int)TowarTyp.TOWAR;
            }
        }
        public int Typ { get; set; }
        public string KodKreskowy { get; set; }
        /// <summary>
        /// Starts as an empty list and stays empty unless the row carries a tow_kodykreskowe
        /// column.
        /// </summary>
        public List<string> DodatkoweKodyKreskowe { get; set; } = new List<string>();
        public string Opis { get; set; }
        public string JM { get; set; }
        /// <summary>
        /// Cena bazowa z karteoteki towar
        /// </summary>
        public decimal Cena { get; set; }

        /// <summary>
        /// Cena, która obowiązuje przy sprzedaży na kiosku, historycznie nazwana tod_cena + magazyn + kategorie wydruku + promocje
        /// </summary>
        public decimal CenaObowiazujaca
        {
            get
            {
                // Type 1 is the initial value and returns the base price Cena; 2 returns the
                // availability price, 3 the promotional availability price, and any other value
                // returns zero. The DataRow constructor moves the type to 2 or 3 only when the
                // matching column holds a value.
                switch (_ObowiazujacaCenaTyp)
                {
                    case 1:
                        return Cena;
                    case 2:
                        return DostepnoscCena;
                    case 3:
                        return DostepnoscCenaPromocyjna;
                    default:
                        return decimal.Zero;
                }
            }
        }
        /// <summary>
        /// Stays 1 for objects built with the parameterless constructor, so those always report
        /// Cena.
        /// </summary>
        private int _ObowiazujacaCenaTyp = 1;

        public decimal Stan { get; set; }
        public decimal Dostepne { get; set; }
        public string IdZewnetrzne { get; set; }
        public bool CenaSztywna { get; set; }
        public bool PytajOIlosc { get; set; }
        public int[] Rabaty { get; set; } = new int[0];
        public List<int> KategorieZasilenSPV { get; set; } = new List<int>();
        /// <summary>
        /// No initialiser, so this is null for objects made with the parameterless constructor; the
        /// DataRow constructor always assigns a list.
        /// </summary>
        public List<int> GrupyIds { get; set; }
        public int IdStawkiVat { get; set; }
        public int Precyzja { get; set; }
        public bool NaWage { get; set; }
        public TowarKategoria Kategoria { get; set; }
        public string StanString
        {
            get
            {
                // "0.######" prints up to six decimals and drops trailing zeros, e.g. 2.500
                // becomes "2.5" and 3.0 becomes "3".
                return IsTowar ? Stan.ToString("0.######") : StanStringDefault;
            }
        }
        public string DostepneString
        {
            get
            {
                return IsTowar ? Dostepne.ToString("0.######") : DostepneStringDefault;
            }
        }
        /// <summary>
        /// Settable text shown in place of stock figures for anything that is not Typ 2.
        /// </summary>
        public string StanStringDefault { get; set; } = "brak kontroli";
        public string DostepneStringDefault { get; set; } = "brak kontroli";

        public decimal DostepnoscCena { get; set; }
        public decimal DostepnoscCenaPromocyjna { get; set; }
        public StawkaVAT StawkaVAT
        {
            get
            {
                // Looked up again from IdStawkiVat on every read; nothing is cached here.
                return Common.StawkaVAT.GetStawka(IdStawkiVat);
            }
        }
        public ZleceniePrzygotowaniaKategoria KategoriaZlecenia { get; set; }
        #endregion
        #endregion

        public Towar()
        {

        }

        public Towar(DataRow row)
        {
            Kategoria = new TowarKategoria(row);
            GrupyIds = new List<int>();
            // The true value and the list on the line before are only initial values; both are
            // overwritten further down from tow_cenasztywna and grupyids.
            CenaSztywna = true;
            Id = DBHelper.GetIntVal("tow_id", row);
            Typ = DBHelper.GetIntVal("tow_idtypu", row);
            Nazwa = DBHelper.GetStringVal("tow_nazwa", row);
            KodKreskowy = DBHelper.GetStringVal("tow_kodkreskowy", row);
            IdZewnetrzne = DBHelper.GetStringVal("tow_idzewnetrzne", row);
            Opis = DBHelper.GetStringVal("tow_opis", row);
            JM = DBHelper.GetStringVal("tow_jm", row);
            
            Cena = DBHelper.GetDecimalVal("tow_cenabrutto", row);
            Rabaty = DBHelper.GetIntArrayVal("tow_idrabatow", row);
            
            KategorieZasilenSPV = new List<int>(DBHelper.GetIntArrayVal("tow_kategoriezasilenspv", row));
            CenaSztywna = DBHelper.GetBoolVal("tow_cenasztywna", row);
            IdStawkiVat = DBHelper.GetIntVal("tow_idstawkivat", row);
            Precyzja = DBHelper.GetInt16Val("tow_precyzja", row);
            NaWage = DBHelper.GetBoolVal("tow_nawage", row);
            PytajOIlosc = DBHelper.GetBoolVal("tow_pytajoilosc", row);
            // The tom_ columns come only from the warehouse join that GetData adds for the
            // IdMagazynu key, and the tod_ columns only from the IdDostepnosci join.
            Stan = DBHelper.GetDecimalVal("tom_stan", row);
            Dostepne = DBHelper.GetDecimalVal("tom_dostepne", row);
            DostepnoscCena = DBHelper.GetDecimalVal("tod_cena",row);
            DostepnoscCenaPromocyjna = DBHelper.GetDecimalVal("tod_cenapromocyjna", row);
            // A promotional price takes precedence over the plain availability price. For example,
            // tod_cena 10 with tod_cenapromocyjna 8 gives type 3 and a price of 8. A null
            // promotional price with tod_cena 10 gives type 2 and 10. When neither column is
            // present or set, Cena is used.
            if (DBHelper.ConstainsColumn("tod_cenapromocyjna", row) && !row.IsNull("tod_cenapromocyjna"))
                _ObowiazujacaCenaTyp = 3;
            else if (DBHelper.ConstainsColumn("tod_cena", row) && !row.IsNull("tod_cena"))
                _ObowiazujacaCenaTyp = 2;

            GrupyIds = new List<int>(DBHelper.GetIntArrayVal("grupyids", row));
            // Dictionary values are parsed from the tow_wartoscislownikow text as values of the
            // TOWARY card.
            WartosciSlownikow = new Slowniki.WartosciSlownikow(DBHelper.GetStringVal("tow_wartoscislownikow", row), KARTOTEKA_ENUM.TOWARY);
            if (DBHelper.ConstainsColumn("tow_kodykreskowe", row))
                DodatkoweKodyKreskowe = new List<string>(DBHelper.GetStringArrayVal("tow_kodykreskowe", row));

            // The preparation category is created only when the row has the kzp_id column and the
            // item's category id is not null. The bound id is not used; the category reads its
            // data from the row itself.
            if (DBHelper.ConstainsColumn("kzp_id", row))
                if (DBHelper.GetIntNullableVal("tow_idkategoriizleceniaprzygotowania", row) is int id)
                    KategoriaZlecenia = new ZleceniePrzygotowaniaKategoria(row);
        }

        /// <summary>
        /// These values match the tow_idtypu literals 1 and 2 used in the SQL conditions in
        /// GetData.
        /// </summary>
        public enum TowarTyp
        {
            USLUGA = 1,
            TOWAR = 2,
        }

        #region Static Functions

        /// <summary>
        /// Pobiera towary spełniających wymaganie
        /// </summary>
        public static List<Towar> GetData(DBFilterData filter)
        {

            List<Towar> towary = new List<Towar>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(" t_towary ");
            qb.AppendJoin(" INNER JOIN t_stawkivat ON tow_idstawkivat = sta_id");
            // Aggregates group ids into one array per item, so the join does not duplicate item
            // rows. Items in no group get NULL here, and ANY on NULL excludes them from an IdGrupy
            // filter.
            qb.AppendJoin(" LEFT JOIN (SELECT tgr_idtowaru, array_agg(tgr_idgrupytowarow) as grupyids FROM t_towarygrupy GROUP BY tgr_idtowaru) grupy ON grupy.tgr_idtowaru = tow_id");
            qb.AppendJoin(" LEFT JOIN t_towarykategorie ON tow_idkategorii = tok_id ");
            qb.AppendJoin(" LEFT JOIN t_kategoriezlecenprzygotowania ON tow_idkategoriizleceniaprzygotowania = kzp_id");

            qb.AppendOrderBy(" tow_nazwa, tow_cenabrutto DESC ");

            // Each filter key adds its own join and/or WHERE condition. A key that is not listed
            // in the switch is ignored.
            bool UwzgledniajUsuniete = false;
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    // Keeps goods with positive stock and all services. The condition refers to
                    // t_towarymagazyny, which only the IdMagazynu key joins, so this key needs
                    // IdMagazynu in the same filter.
                    case "Sprzedaz":
                    {
                        qb.AppendWhere("( t_towary.tow_idtypu = 2 AND t_towarymagazyny.tom_stan > 0 OR t_towary.tow_idtypu = 1 )");
                        break;
                    }
                    case "IdMagazynu":
                    {
                        // The join condition matches only goods, so services get null stock
                        // columns and are kept by the "OR tow_idtypu = 1" branch.
                        qb.AppendJoin(" LEFT JOIN t_towarymagazyny ON t_towary.tow_id = t_towarymagazyny.tom_idtowaru AND t_towary.tow_idtypu = 2");
                        qb.AppendWhere("  (tow_idtypu = 2 AND tom_idmagazynu = :IdMagazynu ) OR  tow_idtypu = 1  ");
                        qb.SetParamValue("IdMagazynu", DBHelper.ParseIntToDB(item.Value));
                        break;
                     }
                    case "Aktywny":
                    {
                        qb.AppendWhere(" (tow_aktywny = :Aktywny) ");
                        qb.SetParamValue("Aktywny", DBHelper.ParseIntToDB(item.Value));
                        break;
                    }
                    case "IdDostepnosci":
                    {
                        // An INNER JOIN, so items with no entry for this availability id are
                        // dropped; it also supplies the tod_ price columns that decide
                        // CenaObowiazujaca.
                        qb.AppendJoin(" INNER JOIN t_towarydostepnosci ON tod_idtowaru = tow_id  AND tod_iddostepnosci = :IdDostepnosci");
                        qb.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(item.Value));
                        break;
                    }
                    case "Id":
                    {
                        // Looking up by Id sets the flag, so a deleted item can still be fetched.
                        qb.AppendWhere(" tow_id = :Id ");
                        qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                        UwzgledniajUsuniete = true;
                        break;
                    }
                    case "IdGrupy":
                    {
                        qb.AppendWhere(":Id = ANY(grupyids)");
                        qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                        break;
                    }
                    case "IdKategorji":
                    {
                        // The key is spelled "IdKategorji", and callers must use exactly that
                        // spelling to filter by category.
                        qb.AppendWhere(" tow_idkategorii = :Id ");
                        qb.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                        break;
                    }
                }
            }

            if (!UwzgledniajUsuniete) //Pobranie danego towaru po Id powinno być możliwe nawet gdy jest usunięty
                qb.AppendWhere("t_towary.tow_usuniety = false");

            string query = qb.GetQuery();
            // Blocks on the query task; the result table is named "Towary" to match the Contains
            // check below.
            DataSet dataSet = (DataSet)iDB.instance.Query(qb.GetQuery(), "Towary").Result;

            if (dataSet.Tables.Contains("Towary"))
            {
                foreach (var item in dataSet.Tables["Towary"].Rows)
                {
                    Towar towar = new Towar((DataRow)item);

                    towary.Add(towar);
                }
            }
            return towary;
        }
        /// <summary>
        /// Pobiera towar o podanym Id
        /// </summary>
        public static Towar GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            List<Towar> towary = GetData(filter);

            // Returns null when no row matches, and also when more than one row matches. Because
            // the Id key is used, deleted items are returned too.
            if (towary.Count == 1)
                return towary[0];
            return null;
        }
        /// <summary>
        /// Replaces the shared list with the active items for the station's warehouse and the
        /// current availability. Goods need stock above zero, and the INNER JOIN also drops
        /// anything that has no availability entry.
        /// </summary>
        public static void UpdateTowary()
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("IdMagazynu", Stanowisko.Aktualne.IdMagazynu);
            filter.AddValue("Sprzedaz", true);
            filter.AddValue("IdDostepnosci", Dostepnosc.Aktualna.Id);
            filter.AddValue("Aktywny", 1);

            Towary = Towar.GetData(filter);
        }
        #endregion
        #region Serialization / Deserialization

        #endregion

        /// <summary>
        /// Offers the name, the main barcode and the external id for matching, followed by any
        /// additional barcodes.
        /// </summary>
        public string[] MatchStrings
        {
            get
            {
                List<string> strings = new List<string>();
                strings.AddRange(new string[] { Nazwa, KodKreskowy, IdZewnetrzne });
                if (DodatkoweKodyKreskowe != null && DodatkoweKodyKreskowe.Count > 0)
                    strings.AddRange(DodatkoweKodyKreskowe);
                return strings.ToArray();
            }
        }

        public override string ToString()
        {
            // The price is shown with two decimals in the current culture's format, e.g. name "X"
            // with price 4.5 gives "X Cena: 4.50".
            return Nazwa + " Cena: " + CenaObowiazujaca.ToString("f2") ;
        }

        /// <summary>
        /// Autocomplete displays the same text as ToString.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return ToString();
            }
        }
    }
}
