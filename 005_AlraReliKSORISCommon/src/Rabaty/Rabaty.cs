/*
 * Loads discount definitions from the PostgreSQL table t_rabaty into Rabat objects, keeps a lazily
 * filled shared list of them, and computes a price after a discount. Each query method builds SQL
 * through DBQueryBuilder with named parameters, runs it synchronously through iDB.instance.Query,
 * and turns every row of the returned "Rabaty" table into a Rabat through the DataRow constructor.
 * The shared RabatCollection is loaded on first read using DefaultFilter and is replaced by
 * Refresh or by the setter. The two cart queries add fixed conditions on type, archive and active
 * flags. When WersjaBazy.CheckMinimumVersion(75, 12) passes, they also check date, hour, weekday
 * and availability windows against the database server's NOW().
 */
using Npgsql;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;


namespace AlraRel.iKSORIS.Common.Rabaty
{
    /// <summary>
    /// One discount definition, either built empty for editing or filled from one t_rabaty row;
    /// equality and combo-box display both use only Id and Nazwa from the base object.
    /// </summary>
    public class Rabat : BaseObject, IComboBoxItemFactory
    {
        public const int STRING_FIELD_COUNT = 5;
        public const int TEXT_FIELD_COUNT = 5;
        public const int CHECKBOX_FIELD_COUNT = 5;
        /// <summary>
        /// Shared cache for the whole process; null means not loaded yet, and the getter below
        /// fills it on the next read.
        /// </summary>
        static RabatCollection _RabatCollection;
        public static RabatCollection RabatCollection
        {
            get
            {
                // The first read runs a database query with the default filter; later reads return
                // the same instance until Refresh or the setter replaces it.
                if (_RabatCollection == null)
                {
                    _RabatCollection = GetData();
                }
                return _RabatCollection;
            }
            set
            {
                _RabatCollection = value;
            }
        }

        public string Opis { get; set; }
        public RABAT_TYP Typ { get; set; }
        /// <summary>
        /// Empty arrays here and below keep a parameterless instance free of null arrays; the row
        /// constructor overwrites them with whatever GetIntArrayVal returns.
        /// </summary>
        public int[] TypyPozycji { get; set; } = new int[] { };
        public bool ZawszeDostepny { get; set; }
        public decimal Kwota { get; set; }
        public int Procent { get; set; }
        public List<int> IdKategoriiKartKlienta { get; set; } = new List<int>();
        /// <summary>
        /// Defaults of 1 here and true for Aktywny only apply to objects made with the
        /// parameterless constructor.
        /// </summary>
        public int RabatowanaLiczba { get; set; } = 1;
        public int IdWzorcaWydruku { get; set; }
        public DateTime? KodRabatowyWaznoscData { get; set; }
        public int KodRabatowyLiczbaMinut { get; set; }

        public bool Archiwum { get; set; }
        public int PIU_IdZnizki { get; set; }
        public bool ZezwalajNaNoweKody { get; set; }
        public bool Aktywny { get; set; } = true;
        public DateTime? Od { get; set; }
        public DateTime? Do { get; set; }
        public DateTime? GodzinaOd { get; set; }
        public DateTime? GodzinaDo { get; set; }
        public int[] DniTygodnia { get; set; } = new int[] { };
        public int[] Dostepnosci { get; set; } = new int[] { };

        public Rabat() { }

        /// <summary>
        /// rab_typ is read as a 16-bit value and cast to RABAT_TYP, so a number with no enum member
        /// still loads as that raw value.
        /// </summary>
        public Rabat(System.Data.DataRow row)
        {
            this.Id = DBHelper.GetIntVal("rab_id", row);
            this.Nazwa = DBHelper.GetStringVal("rab_nazwa", row);
            this.Opis = DBHelper.GetStringVal("rab_opis", row);
            this.Typ = (RABAT_TYP)DBHelper.GetInt16Val("rab_typ", row);
            this.ZawszeDostepny = DBHelper.GetBoolVal("rab_zawszedostepny", row);
            this.TypyPozycji = DBHelper.GetIntArrayVal("rab_typypozycji", row);
            this.Kwota = DBHelper.GetDecimalVal("rab_kwota", row);
            this.Procent = DBHelper.GetIntVal("rab_procent", row);
            // The card-category array is copied into a new list, so later edits to
            // IdKategoriiKartKlienta don't touch the array DBHelper returned.
            this.IdKategoriiKartKlienta = new List<int>(DBHelper.GetIntArrayVal("rab_idkategoriikartklienta", row));
            this.IdWzorcaWydruku = DBHelper.GetIntVal("rab_idwzorcawydruku", row);
            this.RabatowanaLiczba = DBHelper.GetIntVal("rab_rabatowanaliczba", row);
            this.KodRabatowyWaznoscData = DBHelper.GetDateTimeNullableVal("rab_kodrabatowywaznoscdata", row);
            this.KodRabatowyLiczbaMinut = DBHelper.GetIntVal("rab_kodrabatowyliczbaminut", row);
            this.PIU_IdZnizki = DBHelper.GetIntVal("rab_piu_idznizki", row);
            this.Archiwum = DBHelper.GetBoolVal("rab_archiwum", row);
            this.Aktywny = DBHelper.GetBoolVal("rab_aktywny", row);

            // Each additional-field object gets a column prefix and the matching count constant,
            // so changing a constant changes what these objects read from the row.
            this.StringField = new AdditionalField("rab_string", STRING_FIELD_COUNT, row);
            this.TextField = new AdditionalField("rab_text", TEXT_FIELD_COUNT, row);
            this.CheckBoxField = new AdditionalBoolField("rab_checkbox", CHECKBOX_FIELD_COUNT, row);
            // The free-form extra fields come from one string column and are bound to the RABATY
            // card index.
            PolaDodatkowe = new PolaDodatkowe.PolaDodatkoweWartosci(DBHelper.GetStringVal("rab_poladodatkowe", row), KARTOTEKA_ENUM.RABATY);

            this.ZezwalajNaNoweKody = DBHelper.GetBoolVal("rab_zezwalajnanowekody", row);
            this.Od = DBHelper.GetDateTimeNullableVal("rab_od", row);
            this.Do = DBHelper.GetDateTimeNullableVal("rab_do", row);
            this.GodzinaOd = DBHelper.GetDateTimeNullableVal("rab_godzina_od", row);
            this.GodzinaDo = DBHelper.GetDateTimeNullableVal("rab_godzina_do", row);
            this.DniTygodnia = DBHelper.GetIntArrayVal("rab_dnitygodnia", row);
            this.Dostepnosci = DBHelper.GetIntArrayVal("rab_dostepnosci", row);
        }

        /// <summary>
        /// Replaces the cached list with a fresh load; anyone still holding the old collection
        /// keeps the stale objects.
        /// </summary>
        public static void Refresh()
        {
            _RabatCollection = GetData();
        }

        public static RabatCollection GetData()
        {
            return GetData(DefaultFilter());
        }

        /// <summary>
        /// Each recognized filter key adds one WHERE condition plus its named parameter; keys not
        /// listed in the switch are ignored.
        /// </summary>
        public static RabatCollection GetData(DBFilterData filter)
        {
            RabatCollection collection = new RabatCollection();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_rabaty");
            queryBuilder.AppendOrderBy("rab_nazwa");
            foreach (var element in filter)
            {
                switch (element.Key)
                {
                    // The value is unboxed to int here, so it must be a boxed int or an
                    // InvalidCastException is thrown.
                    case "Typ":
                        queryBuilder.AppendWhere(" rab_typ = :TypRabatu ");
                        queryBuilder.SetParamValue("TypRabatu", DBHelper.ParseIntToDB((int)element.Value));
                        break;
                    case "ZawszeDostepny":
                        queryBuilder.AppendWhere(" rab_zawszedostepny = :ZawszeDostepny");
                        queryBuilder.SetParamValue("ZawszeDostepny", DBHelper.ParseBoolToDB(element.Value));
                        break;
                    case "IdKategoriiKartKlienta":
                        // Matches discounts whose rab_idkategoriikartklienta array contains the
                        // given card category id.
                        queryBuilder.AppendWhere(":IdKategoriiKart =ANY(rab_idkategoriikartklienta)");
                        queryBuilder.SetParamValue("IdKategoriiKart", DBHelper.ParseIntToDB((int)element.Value));
                        break;
                    case "IdTowaru":
                        // Keeps discounts whose item types are null or include 2, and that are
                        // either always available or listed in that product's tow_idrabatow array.
                        queryBuilder.AppendWhere(" (rab_typypozycji IS NULL OR 2 =ANY(rab_typypozycji)) AND (rab_zawszedostepny = TRUE OR rab_id IN(SELECT unnest(tow_idrabatow) FROM t_towary WHERE tow_id = :IdTowaru))");
                        queryBuilder.SetParamValue("IdTowaru", DBHelper.ParseIntToDB(element.Value));
                        break;
                    case "IdPozycjiCennika":
                        // Same idea for price-list items with types 1 or 3; the value is passed as
                        // an int array, so several price-list positions can be checked at once
                        // through =ANY.
                        queryBuilder.AppendWhere("  (rab_typypozycji IS NULL OR 1 =ANY(rab_typypozycji)  OR 3 =ANY(rab_typypozycji)) AND (rab_zawszedostepny = TRUE OR rab_id IN(SELECT unnest(cpo_rabaty) FROM t_cennikipozycje WHERE cpo_id =ANY(:IdPozycjiCennika)))");
                        queryBuilder.SetParamValue("IdPozycjiCennika", DBHelper.ParseIntArrayToDB(element.Value));
                        break;
                    case "Archiwum":
                        queryBuilder.AppendWhere(" rab_archiwum = :Archiwum ");
                        queryBuilder.SetParamValue("Archiwum", DBHelper.ParseBoolToDB(element.Value));
                        break;
                    case "Aktywny":
                        queryBuilder.AppendWhere(" rab_aktywny = :Aktywny");
                        queryBuilder.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(element.Value));
                        break;
                }
            }
            // Writes the full SQL text to the console before every execution.
            Console.WriteLine(queryBuilder.GetQuery());
            // .Result blocks the calling thread until the query finishes.
            var ds = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(), "Rabaty").Result;

            // If no "Rabaty" table comes back, the method returns an empty collection rather than
            // failing.
            if (ds.Tables.Contains("Rabaty"))
            {
                foreach (DataRow row in ds.Tables["Rabaty"].Rows)
                {
                    Rabat rabat = new Rabat(row);
                    collection.Add(rabat);
                }
            }
            return collection;
        }
        /// <summary>
        /// Finds no-code discounts (rab_typ 1, BEZ_KODU) that apply to a cart; the three lists must
        /// be non-null because their Count is read.
        /// </summary>
        public static RabatCollection GetData4Koszyk(List<int> idpozycjicennika_bilety, List<int> idpozycjicennika_karnety, List<int> idtowarow)
        {
            RabatCollection collection = new RabatCollection();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_rabaty");
            queryBuilder.AppendOrderBy("rab_nazwa");
            queryBuilder.AppendWhere(" rab_typ = :TypRabatu ");
            queryBuilder.SetParamValue("TypRabatu", DBHelper.ParseIntToDB(1));

            queryBuilder.AppendWhere(" rab_archiwum = :Archiwum ");
            queryBuilder.SetParamValue("Archiwum", DBHelper.ParseBoolToDB(false));

            queryBuilder.AppendWhere(" rab_aktywny = :Aktywny");
            queryBuilder.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(true));

            if (WersjaBazy.CheckMinimumVersion(75, 12))
            {
                queryBuilder.AppendWhere("(rab_od IS NULL OR rab_od <= NOW())");
                queryBuilder.AppendWhere("(rab_do IS NULL OR rab_do >= NOW())");
                // array_upper(...,1) is NULL for an empty array, so an empty weekday list means
                // every day; PostgreSQL's dow runs from 0 for Sunday to 6 for Saturday, which is
                // the scale DniTygodnia values must use.
                queryBuilder.AppendWhere("(rab_dnitygodnia IS NULL OR array_upper(rab_dnitygodnia,1) IS NULL OR extract(dow from NOW())=ANY(rab_dnitygodnia))");
                // Only the time-of-day part is compared, so a window like 08:00 to 16:00 applies
                // on every allowed day.
                queryBuilder.AppendWhere("(rab_godzina_od IS NULL OR rab_godzina_od <= NOW()::TIME)");
                queryBuilder.AppendWhere("(rab_godzina_do IS NULL OR rab_godzina_do >= NOW()::TIME)");
                queryBuilder.AppendWhere("(rab_dostepnosci IS NULL OR array_upper(rab_dostepnosci,1) IS NULL OR :IdDostepnosci =ANY(rab_dostepnosci))");
                // The availability is taken from Dostepnosc.Aktualna, so results depend on the
                // currently selected availability, not on a parameter.
                queryBuilder.SetParamValue("IdDostepnosci", DBHelper.ParseIdToDB(Dostepnosc.Aktualna.Id));

            }

            // Each non-empty list adds one condition. For example, tickets [5], no passes and
            // products [9] give two conditions joined with OR, so a discount qualifies if it fits
            // any item kind in the cart.
            var cond = new List<string>();
            if (idpozycjicennika_bilety.Count > 0)
            {
                cond.Add($"((rab_typypozycji IS NULL OR 1=ANY(rab_typypozycji)) AND (rab_zawszedostepny = TRUE OR rab_id IN (SELECT unnest(cpo_rabaty) FROM t_cennikipozycje WHERE cpo_id =ANY(:IdPozycjiCennikaBilety))))");
                queryBuilder.SetParamValue("IdPozycjiCennikaBilety", DBHelper.ParseIntArrayToDB(idpozycjicennika_bilety));
            }
            if (idpozycjicennika_karnety.Count > 0)
            {
                cond.Add($"((rab_typypozycji IS NULL OR 3=ANY(rab_typypozycji)) AND (rab_zawszedostepny = TRUE OR rab_id IN (SELECT unnest(cpo_rabaty) FROM t_cennikipozycje WHERE cpo_id =ANY(:IdPozycjiCennikaKarnety))))");
                queryBuilder.SetParamValue("IdPozycjiCennikaKarnety", DBHelper.ParseIntArrayToDB(idpozycjicennika_karnety));
            }
            if (idtowarow.Count > 0)
            {
                cond.Add($"((rab_typypozycji IS NULL OR 2=ANY(rab_typypozycji)) AND (rab_zawszedostepny = TRUE OR rab_id IN (SELECT unnest(tow_idrabatow) FROM t_towary WHERE tow_id =ANY(:IdTowarow))))");
                queryBuilder.SetParamValue("IdTowarow", DBHelper.ParseIntArrayToDB(idtowarow));
            }
            // With all three lists empty there is nothing to match, so the method returns at once
            // without querying.
            if (cond.Count == 0)
                return new RabatCollection();

            // The OR group is wrapped in parentheses as a single condition so it stays grouped as
            // one unit alongside the fixed conditions.
            queryBuilder.AppendWhere("(" + String.Join(" OR ", cond.ToArray()) + ")");


            Console.WriteLine(queryBuilder.GetQuery());
            var ds = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(), "Rabaty").Result;

            if (ds.Tables.Contains("Rabaty"))
            {
                foreach (DataRow row in ds.Tables["Rabaty"].Rows)
                {
                    Rabat rabat = new Rabat(row);
                    collection.Add(rabat);
                }
            }
            return collection;
        }

        /// <summary>
        /// Returns discounts of type KOD_OBCY under the same archive, active and time-window rules,
        /// with no per-item condition; the RabatCollection is returned through its
        /// List&lt;Rabat&gt; base type.
        /// </summary>
        public static List<Rabat> GetData4KoszykZewnetrzne()
        {
            RabatCollection collection = new RabatCollection();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_rabaty");
            queryBuilder.AppendOrderBy("rab_nazwa");
            queryBuilder.AppendWhere(" rab_typ = :TypRabatu ");
            queryBuilder.SetParamValue("TypRabatu", DBHelper.ParseIntToDB((int)RABAT_TYP.KOD_OBCY));

            queryBuilder.AppendWhere(" rab_archiwum = :Archiwum ");
            queryBuilder.SetParamValue("Archiwum", DBHelper.ParseBoolToDB(false));

            queryBuilder.AppendWhere(" rab_aktywny = :Aktywny");
            queryBuilder.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(true));

            if (WersjaBazy.CheckMinimumVersion(75, 12))
            {
                queryBuilder.AppendWhere("(rab_od IS NULL OR rab_od <= NOW())");
                queryBuilder.AppendWhere("(rab_do IS NULL OR rab_do >= NOW())");
                queryBuilder.AppendWhere("(rab_dnitygodnia IS NULL OR array_upper(rab_dnitygodnia,1) IS NULL OR extract(dow from NOW())=ANY(rab_dnitygodnia))");
                queryBuilder.AppendWhere("(rab_godzina_od IS NULL OR rab_godzina_od <= NOW()::TIME)");
                queryBuilder.AppendWhere("(rab_godzina_do IS NULL OR rab_godzina_do >= NOW()::TIME)");
                queryBuilder.AppendWhere("(rab_dostepnosci IS NULL OR array_upper(rab_dostepnosci,1) IS NULL OR :IdDostepnosci =ANY(rab_dostepnosci))");
                queryBuilder.SetParamValue("IdDostepnosci", DBHelper.ParseIdToDB(Dostepnosc.Aktualna.Id));

            }

            Console.WriteLine(queryBuilder.GetQuery());
            var ds = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(), "Rabaty").Result;

            if (ds.Tables.Contains("Rabaty"))
            {
                foreach (DataRow row in ds.Tables["Rabaty"].Rows)
                {
                    Rabat rabat = new Rabat(row);
                    collection.Add(rabat);
                }
            }
            return collection;
        }

        /// <summary>
        /// Only discounts produced by f_rabatyharmonogramy_pobierz for the given availability are
        /// returned, matched on rah_idrabatu; no archive or active condition is added here.
        /// </summary>
        public static RabatCollection GetDataHarmonogram(int idDostepnosci)
        {
            RabatCollection collection = new RabatCollection();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_rabaty");
            queryBuilder.AppendJoin("INNER JOIN f_rabatyharmonogramy_pobierz(:IdDostepnosci) ON rab_id = rah_idrabatu ");
            queryBuilder.AppendOrderBy("rab_nazwa");
            queryBuilder.SetParamValue("IdDostepnosci", DBHelper.ParseIdToDB(idDostepnosci));


            Console.WriteLine(queryBuilder.GetQuery());
            var ds = (DataSet)iDB.instance.Query(queryBuilder.GetQuery(), "Rabaty").Result;

            if (ds.Tables.Contains("Rabaty"))
            {
                foreach (DataRow row in ds.Tables["Rabaty"].Rows)
                {
                    Rabat rabat = new Rabat(row);
                    collection.Add(rabat);
                }
            }
            return collection;
        }


        /// <summary>
        /// The default filter only excludes archived rows, so the cached list still contains
        /// inactive discounts.
        /// </summary>
        public static DBFilterData DefaultFilter()
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Archiwum", false);

            return filter;
        }

        /// <summary>
        /// With Procent above zero, the percentage is applied and Kwota acts as a cap on the
        /// reduction. For example, 100 at 20% with Kwota 15 gives 80, but the reduction of 20
        /// exceeds 15, so the result is 85. With only Kwota set, the result never goes below zero:
        /// Kwota 30 on 20 gives 0. With neither set, the value passes through unchanged apart from
        /// rounding.
        /// </summary>
        public decimal PrzeliczWartoscPoRabacie(decimal wartoscPrzedRabatem)
        {
            decimal wartoscPoRabacie = wartoscPrzedRabatem;
            if (this.Procent > 0)
            {
                wartoscPoRabacie = (wartoscPrzedRabatem * (100 - this.Procent) / 100);

                if (this.Kwota > 0 && wartoscPrzedRabatem - wartoscPoRabacie > this.Kwota)
                {
                    wartoscPoRabacie = (wartoscPrzedRabatem - (this.Kwota));
                }
            }
            else if (this.Kwota > 0)
            {
                if (this.Kwota > wartoscPrzedRabatem)
                {
                    wartoscPoRabacie = 0;
                }
                else
                {
                    wartoscPoRabacie = (wartoscPrzedRabatem - this.Kwota);
                }

            }
            // Rounds to two decimals with midpoints away from zero. For example, 19.99 at 15%
            // gives 16.9915, which becomes 16.99, and 16.985 would become 16.99.
            return Math.Round(wartoscPoRabacie, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The combo box shows Nazwa and carries Id as the item value.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(this.Nazwa, this.Id);
        }

        /// <summary>
        /// Numbers match what is stored in rab_typ; GetData4Koszyk uses the literal 1, which is
        /// BEZ_KODU.
        /// </summary>
        public enum RABAT_TYP
        {
            BEZ_KODU = 1,
            WYGENEROWAN = 2,
            GENEROWANE_NA_BIEZACO = 3,
            KOD_DO_DRUKU = 4,
            Z_KARTA = 5,
            Z_KARTA_PIU = 6,
            Z_HARMONOGRAMU = 7,
            KOD_OBCY = 8,
            PARKINGOWY_RECZNY = 9,
            PARKING_KODWYGENEROWANY = 10,
            PARKING_KODGENEROWANY = 11,
        }

        /// <summary>
        /// Two discounts are equal when their Id values match, so List operations such as Contains,
        /// IndexOf and Remove on RabatCollection match by Id; obj must be a non-null Rabat, or the
        /// cast or the Id access throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Id.Equals(((Rabat)obj).Id);
        }
    }

    /// <summary>
    /// A plain List&lt;Rabat&gt; under its own name, returned by the query methods and used for the
    /// shared cache.
    /// </summary>
    public class RabatCollection : List<Rabat>
    {
    }
}
