/*
 * Loads document line items and related lookup data from the database and turns each result row
 * into an object. There are line items for exchanged tickets, voucher packages, subscription
 * tickets, minute settlements, parking settlements and top-ups, plus document subtypes, commission
 * schemes, delivery addresses and return types. Each static GetData builds a DBQueryBuilder with
 * FROM, JOIN and fixed WHERE parts, turns the filter keys it knows into WHERE clauses with bound
 * parameters, and skips all other keys. It then blocks on iDB.instance.Query(...).Result and
 * builds one object per row of the named result table. PodtypDokumentu and ZwrotTyp keep static
 * caches that fill on first access and that nothing here clears.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.PakietyVoucherow;
using AlraRel.iKSORIS.Common.Parking;
using AlraRel.iKSORIS.Common.Towary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// BindingList of exchanged-ticket line items, so bound UI controls get add and remove
    /// notifications. The helpers below assume every item has a non-null Bilet and would throw a
    /// NullReferenceException otherwise.
    /// </summary>
    public class DokumentPozycjaBiletDoWymianyCollection : BindingList<DokumentPozycjaBiletDoWymiany>
    {
        public DokumentPozycjaBiletDoWymianyCollection() : base() { }
        /// <summary>
        /// BindingList wraps the given list rather than copying it, so later changes made through
        /// either object show in both.
        /// </summary>
        public DokumentPozycjaBiletDoWymianyCollection(List<DokumentPozycjaBiletDoWymiany> list) : base(list) { }
        /// <summary>
        /// Returns a new collection of the same item references, not copies, keeping only items
        /// whose ticket status is one of the four listed statuses. Items with any other status are
        /// left out, and an empty source gives an empty result.
        /// </summary>
        public DokumentPozycjaBiletDoWymianyCollection GetPozycjeBiletyDoZwrotu()
        {
            var result = new DokumentPozycjaBiletDoWymianyCollection();
            foreach (var pozycja in this)
            {
                // The allowed statuses are enum values cast to int, because Bilet.Status is
                // compared as an int. The list is rebuilt for every item.
                var statusy = new List<int> { (int)StatusyBiletu.Sprzedany, (int)StatusyBiletu.Wydrukowany, (int)StatusyBiletu.Sprawdzony, (int)StatusyBiletu.Skasowany };
                if (statusy.Contains(pozycja.Bilet.Status))
                {
                    result.Add(pozycja);
                }
            }
            return result;
        }

        /// <summary>
        /// Sums CenaBrutto over all items, and an empty collection gives 0. For example, items at
        /// 10.50 and 20.00 give 30.50.
        /// </summary>
        public decimal GetWartosc()
        {
            decimal wartosc = 0;
            foreach (var item in this)
            {
                wartosc += item.CenaBrutto;
            }
            return wartosc;
        }
        /// <summary>
        /// Linear search that returns the first item whose ticket id matches, so with duplicates
        /// the earlier item wins. Returns null when there is no match.
        /// </summary>
        public DokumentPozycjaBiletDoWymiany GetByIdBiletu(int idBiletu)
        {
            foreach (var item in this)
            {
                if (item.Bilet.Id == idBiletu)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Ticket ids in collection order, with duplicates kept.
        /// </summary>
        public List<int> GetBiletyIdsArray()
        {
            var result = new List<int>();
            foreach (var item in this)
            {
                result.Add(item.Bilet.Id);
            }
            return result;
        }

    }

    /// <summary>
    /// Document line item that also carries the voucher package read from the same joined row.
    /// </summary>
    public class DokumentPozycjaPakietVoucherow : DokumentPozycja
    {
        private PakietVoucherow _Pakiet;
        public PakietVoucherow Pakiet
        {
            set => _Pakiet = value;
            get => _Pakiet;
        }

        /// <summary>
        /// The base constructor reads the common line-item columns first, and PakietVoucherow then
        /// reads its own columns from the same row. The query must therefore return both sets of
        /// columns in one row.
        /// </summary>
        public DokumentPozycjaPakietVoucherow(DataRow row) : base(row)
        {
            Pakiet = new PakietVoucherow(row);
        }

        /// <summary>
        /// On a database that fails the minimum version check, returns an empty collection without
        /// running any query. The only filter key used is IdDokumentu, so an empty filter loads
        /// packages for all documents.
        /// </summary>
        public static DokumentPozycjaPakietVoucherowCollection GetData(DBFilterData filter)
        {
            if (!Database.WersjaBazy.CheckMinimumVersion(57, 4))
            {
                return new DokumentPozycjaPakietVoucherowCollection();
            }

            var collection = new DokumentPozycjaPakietVoucherowCollection();
            var query_builder = new DBQueryBuilder();

            query_builder.AppendFrom(" t_pakietyvoucherow ");
            // Both joins are INNER, so a package with no matching series or no matching document
            // line is not returned.
            query_builder.AppendJoin(" INNER JOIN t_bonyserie ON pav_idseriibonow = bos_id ");
            query_builder.AppendJoin(" INNER JOIN t_dokumentypozycje ON pav_idpozycjidokumentu = dop_id ");
            query_builder.AppendOrderBy("");

            foreach (var row in filter)
            {
                switch (row.Key)
                {
                    case "IdDokumentu":
                        query_builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        query_builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(row.Value));
                        break;
                }
            }

            string query = query_builder.GetQuery();
            // The second argument names the result table, and the check below looks it up by that
            // name. If the table is missing, an empty collection is returned.
            DataSet result = (DataSet)iDB.instance.Query(query, "pakiety").Result;
            if (result.Tables.Contains("pakiety"))
            {
                foreach (DataRow pakiet in result.Tables["pakiety"].Rows)
                {
                    var towar = new DokumentPozycjaPakietVoucherow(pakiet);
                    collection.Add(towar);
                }
            }

            return collection;
        }
    }

    public class DokumentPozycjaPakietVoucherowCollection : BindingList<DokumentPozycjaPakietVoucherow>
    {
        /// <summary>
        /// Keeps only packages whose status equals PAKIETVOUCHEROW_STATUS.SPRZEDANY. It returns the
        /// same item references and expects each Pakiet to be non-null.
        /// </summary>
        public DokumentPozycjaPakietVoucherowCollection GetPozycjePakietyDoZwrotu()
        {
            var result = new DokumentPozycjaPakietVoucherowCollection();
            foreach (var pozycja in this)
            {
                var statusy = new List<int> { (int)PAKIETVOUCHEROW_STATUS.SPRZEDANY };
                if (statusy.Contains(pozycja.Pakiet.Status))
                {
                    result.Add(pozycja);
                }
            }
            return result;
        }

        /// <summary>
        /// Sums CenaBrutto over all items and gives 0 when the collection is empty.
        /// </summary>
        public decimal GetWartosc()
        {
            decimal wartosc = 0;
            foreach (var item in this)
            {
                wartosc += item.CenaBrutto;
            }
            return wartosc;
        }
        /// <summary>
        /// Returns the first item whose package id matches, or null when none does.
        /// </summary>
        public DokumentPozycjaPakietVoucherow GetByIdPakietu(int idPakietu)
        {
            foreach (var item in this)
            {
                if (item.Pakiet.Id == idPakietu)
                {
                    return item;
                }
            }
            return null;
        }
        public List<int> GetPakietyIdsArray()
        {
            var result = new List<int>();
            foreach (var item in this)
            {
                result.Add(item.Pakiet.Id);
            }
            return result;
        }

    }

    /// <summary>
    /// Subscription-ticket line item that exposes its ticket as BiletAbonament instead of the base
    /// ticket type.
    /// </summary>
    public class DokumentPozycjaBiletAbonamentowy : Dokumenty.DokumentPozycjaBiletBase
    {
        /// <summary>
        /// The new modifier hides the base property. The getter casts the base value, so it returns
        /// null for null and throws InvalidCastException if the base holds a different ticket type.
        /// The protected setter writes through to the base.
        /// </summary>
        new public BiletAbonament Bilet
        {
            get
            {
                return (BiletAbonament)base.Bilet;
            }
            protected set
            {
                base.Bilet = value;
            }
        }
        public DokumentPozycjaBiletAbonamentowy(DataRow row) : base(row)
        {
            // Assigns a BiletAbonament built from the same row, so the getter's cast succeeds for
            // every object made by this constructor.
            this.Bilet = new BiletAbonament(row);
        }

        /// <summary>
        /// static new hides the base GetData, so the type named at the call site decides which
        /// query runs. Results are returned in the base collection type, and IdDokumentu is the
        /// only filter key used.
        /// </summary>
        public static new DokumentPozycjaBiletBaseCollection GetData(DBFilterData filter)
        {
            DokumentPozycjaBiletBaseCollection result = new DokumentPozycjaBiletBaseCollection();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_dokumentypozycje");
            //Stawki i towary
            builder.AppendJoin("INNER JOIN t_stawkivat ON t_stawkivat.sta_id = t_dokumentypozycje.dop_idstawkivat ");
            //Tabele bilety
            builder.AppendJoin("INNER JOIN t_bilety ON t_dokumentypozycje.dop_id = t_bilety.bil_idpozycjidokumentu");
            // The karnety and karnetydefinicje joins are INNER, so only tickets tied to a
            // subscription and its definition come back. A row missing any INNER-joined record
            // drops out entirely.
            builder.AppendJoin("INNER JOIN t_karnety ON kar_id = bil_idkarnetu");
            builder.AppendJoin(" INNER JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id ");
            builder.AppendJoin("INNER JOIN t_miejsca ON t_bilety.bil_idmiejsca = t_miejsca.mie_id");
            // The LEFT JOINs keep the ticket even when the sector, location, participant, event
            // group, language or topic is absent. The columns from those tables are then null in
            // the row.
            builder.AppendJoin("LEFT JOIN t_sektory ON t_miejsca.mie_idsektora = t_sektory.sek_id");
            builder.AppendJoin("INNER JOIN t_grupymiejsc ON t_bilety.bil_idgrupymiejsc = t_grupymiejsc.gmi_id");
            builder.AppendJoin("INNER JOIN t_terminy ON t_bilety.bil_idterminu = t_terminy.ter_id");
            builder.AppendJoin("INNER JOIN t_wydarzenia ON t_terminy.ter_idwydarzenia = t_wydarzenia.wyd_id");
            builder.AppendJoin("INNER JOIN t_obiekty ON t_terminy.ter_idobiektu = t_obiekty.obi_id");
            builder.AppendJoin("INNER JOIN t_cennikipozycje ON t_bilety.bil_idpozycjicennika = t_cennikipozycje.cpo_id");
            builder.AppendJoin("LEFT JOIN t_lokalizacje ON t_terminy.ter_idlokalizacji = t_lokalizacje.lok_id");
            builder.AppendJoin("LEFT JOIN t_kontrahencidane ON t_bilety.bil_iddanychuczestnika = t_kontrahencidane.kod_id");
            builder.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id");
            builder.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON t_wydarzeniagrupy.wyg_id = t_terminy.ter_idgrupywydarzen");
            builder.AppendJoin("LEFT JOIN t_jezyki ON ter_idjezyka = jez_id ");
            builder.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id ");
            // Ordering by bil_id gives a stable order between repeated loads.
            builder.AppendOrderBy("bil_id");
            // Ważne!!! Należy uwzględnić wszystkie możliwe joiny
            // klasa BilteDlaDokumentu nasłuchuje na każdą zmienę. nawet na paramtry biletu którego etku nie wyświetla i każdorazowo wykonuje GetData
            // z racji brakującychjoinów pozycje z tym bieltem znikały

            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "IdDokumentu":
                        builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }
            string query = builder.GetQuery();
            Console.WriteLine(query);
            DataSet ds = (DataSet)iDB.instance.Query(query, "PozycjeBilety").Result;
            if (ds.Tables.Contains("PozycjeBilety"))
            {
                foreach (DataRow row in ds.Tables["PozycjeBilety"].Rows)
                {
                    var pozycja = new DokumentPozycjaBiletAbonamentowy(row);
                    result.Add(pozycja);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Product-type line item that also carries a ticket, built from the same row with the flag
    /// passed as true.
    /// </summary>
    public class DokumentPozycjaRozliczenieMinut : DokumentPozycjaTowar
    {
        public Bilet Bilet { get; set; }


        public DokumentPozycjaRozliczenieMinut(DataRow row) : base(row)
        {
            Bilet = new Bilet(row, true);
        }

        /// <summary>
        /// Returns only lines with dop_typ = 6. Products and tickets are LEFT-joined, so a line
        /// without a matching product or ticket is still returned with those columns null.
        /// </summary>
        public static new BindingList<DokumentPozycjaRozliczenieMinut> GetData(DBFilterData filter)
        {
            BindingList<DokumentPozycjaRozliczenieMinut> result = new BindingList<DokumentPozycjaRozliczenieMinut>();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_dokumentypozycje");
            builder.AppendJoin("JOIN t_stawkivat ON t_dokumentypozycje.dop_idstawkivat = t_stawkivat.sta_id");
            builder.AppendJoin("LEFT JOIN t_towary ON t_dokumentypozycje.dop_idtowaru = t_towary.tow_id");
            builder.AppendJoin("LEFT JOIN t_bilety ON t_dokumentypozycje.dop_idbiletu = t_bilety.bil_id");
            builder.AppendWhere(" t_dokumentypozycje.dop_typ = 6 ");

            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "IdDokumentu":
                        builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }
            builder.AppendWhere("t_dokumentypozycje.dop_typ = 6");
            string query = builder.GetQuery();
            Console.WriteLine(query);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Rozliczenia").Result;
            if (ds.Tables.Contains("Rozliczenia"))
            {
                foreach (DataRow row in ds.Tables["Rozliczenia"].Rows)
                {
                    var pozycja = new DokumentPozycjaRozliczenieMinut(row);
                    result.Add(pozycja);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Line item carrying a parking settlement built from the same joined row.
    /// </summary>
    public class DokumentPozycjaParkingRozliczenie : DokumentPozycja
    {
        public BiletParkingowyRozliczenie Rozliczenie { get; set; }


        public DokumentPozycjaParkingRozliczenie(DataRow row) : base(row)
        {
            Rozliczenie = new BiletParkingowyRozliczenie(row);
        }
        /// <summary>
        /// Returns only lines with dop_typ = 13. The settlement and parking-ticket tables live in
        /// the parking schema and are LEFT-joined, so a line without a settlement still comes back
        /// with those columns null.
        /// </summary>
        public static BindingList<DokumentPozycjaParkingRozliczenie> GetData(DBFilterData filter)
        {
            BindingList<DokumentPozycjaParkingRozliczenie> result = new BindingList<DokumentPozycjaParkingRozliczenie>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_dokumentypozycje");
            builder.AppendJoin("INNER JOIN t_stawkivat ON t_dokumentypozycje.dop_idstawkivat = t_stawkivat.sta_id");
            builder.AppendJoin("LEFT JOIN parking.t_biletyparkingowerozliczenia ON t_dokumentypozycje.dop_idrozliczeniaparkingu = t_biletyparkingowerozliczenia.bro_id");
            builder.AppendJoin("LEFT JOIN parking.t_biletyparkingowe ON t_biletyparkingowerozliczenia.bro_idbiletuparkingowego = t_biletyparkingowe.bpa_id");
            builder.AppendOrderBy("");
            builder.AppendWhere(" t_dokumentypozycje.dop_typ = 13 ");

            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "IdDokumentu":
                        builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }
            string query = builder.GetQuery();
            Console.WriteLine(query);
            // The result table is named after the source table, and the Contains check and the
            // Tables lookup must use that same name.
            DataSet ds = (DataSet)iDB.instance.Query(query, "t_dokumentypozycje").Result;
            if (ds.Tables.Contains("t_dokumentypozycje"))
            {
                foreach (DataRow row in ds.Tables["t_dokumentypozycje"].Rows)
                {
                    var pozycja = new DokumentPozycjaParkingRozliczenie(row);
                    result.Add(pozycja);
                }
            }

            return result;
        }

    }

    /// <summary>
    /// Line item carrying a top-up, built from the same row as the base line columns.
    /// </summary>
    public class DokumentPozycjaZasilenie : DokumentPozycja
    {
        public KartyKlienta.Zasilenie Zasilenie { get; set; }
        public DokumentPozycjaZasilenie(DataRow row) : base(row)
        {
            Zasilenie = new KartyKlienta.Zasilenie(row);
        }
        /// <summary>
        /// Returns only lines with dop_typ = 2, with products LEFT-joined. IdDokumentu is the only
        /// filter key used.
        /// </summary>
        public static BindingList<DokumentPozycjaZasilenie> GetData(DBFilterData filter)
        {
            BindingList<DokumentPozycjaZasilenie> result = new BindingList<DokumentPozycjaZasilenie>();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_dokumentypozycje");
            builder.AppendJoin("INNER JOIN t_stawkivat ON t_dokumentypozycje.dop_idstawkivat = t_stawkivat.sta_id");
            builder.AppendJoin("LEFT JOIN t_towary ON t_dokumentypozycje.dop_idtowaru = t_towary.tow_id");
            builder.AppendOrderBy("");
            builder.AppendWhere(" t_dokumentypozycje.dop_typ = 2 ");

            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "IdDokumentu":
                        builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }
            string query = builder.GetQuery();
            Console.WriteLine(query);
            DataSet ds = (DataSet)iDB.instance.Query(query, "t_dokumentypozycje").Result;
            if (ds.Tables.Contains("t_dokumentypozycje"))
            {
                foreach (DataRow row in ds.Tables["t_dokumentypozycje"].Rows)
                {
                    var pozycja = new DokumentPozycjaZasilenie(row);
                    result.Add(pozycja);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Document subtype read from t_dokumentypodtypy. It is usually reached through the shared
    /// Cache rather than by a fresh query.
    /// </summary>
    public class PodtypDokumentu : BaseObject
    {
        /// <summary>
        /// Static, so one list is shared by all callers, and protected, so derived types can see
        /// it.
        /// </summary>
        static protected List<PodtypDokumentu> _Cache;

        /// <summary>
        /// The first access loads every subtype with an empty filter. Later calls return that same
        /// list, so rows added to the database afterwards do not appear.
        /// </summary>
        public static List<PodtypDokumentu> Cache
        {
            get
            {
                if (_Cache == null)
                {
                    _Cache = GetData(new DBFilterData());
                }
                return _Cache;
            }
        }

        public int IdTypuDokumentu { get; set; }
        public string Skrot { get; set; }
        public string IdZewnetrzne { get; set; }
        public string NazwaNaDokumencie { get; set; }

        public PodtypDokumentu(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("dpt_id", row);
            this.IdTypuDokumentu = DBHelper.GetIntVal("dpt_idtypudokumentu", row);
            this.Nazwa = DBHelper.GetStringVal("dpt_nazwa", row);
            this.Skrot = DBHelper.GetStringVal("dpt_skrot", row);
            this.NazwaNaDokumencie = DBHelper.GetStringVal("dpt_nazwanadokumencie", row);
        }
        /// <summary>
        /// Supports two filter keys, IdArray and Typ, and orders the results by dpt_id.
        /// </summary>
        public static List<PodtypDokumentu> GetData(DBFilterData filter)
        {
            var result = new List<PodtypDokumentu>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_dokumentypodtypy");
            builder.AppendOrderBy("dpt_id");
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "IdArray":
                        // =ANY with an array parameter matches rows whose id is any element of the
                        // array.
                        builder.AppendWhere(" dpt_id =ANY( :PodTypy )");
                        builder.SetParamValue("PodTypy", DBHelper.ParseIntArrayToDB(item.Value));
                        break;

                    case "Typ":
                        // Typ accepts either one value or an array. For example, Typ = new[] { 1,
                        // 3 } binds an array and uses =ANY, while Typ = 1 binds one int and uses
                        // plain equality. Only int[] and List<int> count as arrays here.
                        if ((item.Value is int[] || item.Value is List<int>))
                        {
                            builder.AppendWhere(" dpt_idtypudokumentu =ANY( :Typ)");
                            builder.SetParamValue("Typ", DBHelper.ParseIntArrayToDB(item.Value));
                        }
                        else
                        {
                            builder.AppendWhere(" dpt_idtypudokumentu = :Typ");
                            builder.SetParamValue("Typ", DBHelper.ParseIntToDB(item.Value));
                        }
                        break;
                }
            }


            DataSet ds = (DataSet)iDB.instance.Query(builder.GetQuery(), "Typy").Result;
            if (ds.Tables.Contains("Typy"))
            {
                foreach (DataRow row in ds.Tables["Typy"].Rows)
                {
                    var typDokumentu = new PodtypDokumentu(row);
                    result.Add(typDokumentu);
                }
            }

            return result;
        }
        /// <summary>
        /// Searches the cached list rather than the database, so the first call triggers the full
        /// load. Returns null for an id that is not in the cache.
        /// </summary>
        public static PodtypDokumentu GetDataById(int id)
        {
            return Cache.FirstOrDefault(pt => pt.Id == id);
        }
    }

    /// <summary>
    /// Commission scheme read from t_schematyprowizjizwrotow.
    /// </summary>
    public class SchematProwizji
    {
        public SchematProwizji(DataRow row)
        {
            Id = DBHelper.GetIntVal("spz_id", row);
            Nazwa = DBHelper.GetStringVal("spz_nazwa", row);
            Kwota = DBHelper.GetDecimalVal("spz_kwota", row);
            Procent = DBHelper.GetIntVal("spz_procent", row);
            // Casting a raw int to an enum does not validate it, so a stored value with no named
            // member is kept as that number and raises no error.
            TypWyliczania = (TypWyliczaniaProwizji)DBHelper.GetIntVal("spz_typwyliczania", row);
            TypDokumentu = (TypDokumentuProwizji)DBHelper.GetIntVal("spz_typdokumentu", row);
            IdTowaru = DBHelper.GetIntVal("spz_idtowaru", row);
        }
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public decimal Kwota { get; set; }
        public int Procent { get; set; }
        public TypWyliczaniaProwizji TypWyliczania { get; set; }
        public TypDokumentuProwizji TypDokumentu { get; set; }
        public int IdTowaru { get; set; }
        /// <summary>
        /// The row constructor does not set Towar, so it stays null unless a caller assigns it.
        /// </summary>
        public Towar Towar { get; set; }

        /// <summary>
        /// Supports the filter keys Id, for one value, and Id[], for an array matched with ANY.
        /// Results are ordered by name and then by id.
        /// </summary>
        public static List<SchematProwizji> GetData(DBFilterData filter)
        {
            var result = new List<SchematProwizji>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_schematyprowizjizwrotow");
            builder.AppendOrderBy("spz_nazwa, spz_id");
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        builder.AppendWhere(" spz_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
                        break;

                    case "Id[]":
                        builder.AppendWhere(" spz_id = ANY(:Ids)");
                        builder.SetParamValue("Ids", DBHelper.ParseIntArrayToDB(item.Value));
                        break;
                }
            }


            DataSet ds = (DataSet)iDB.instance.Query(builder.GetQuery(), "Typy").Result;
            if (ds.Tables.Contains("Typy"))
            {
                foreach (DataRow row in ds.Tables["Typy"].Rows)
                {
                    var typProwizji = new SchematProwizji(row);
                    result.Add(typProwizji);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Delivery address of a contractor. The parameterless constructor leaves every field at its
    /// default, including a null Kraj.
    /// </summary>
    public class AdresDostawy
    {
        private int _Id;
        private int _IdKontrahenta;
        private string _Imie;
        private string _Nazwisko;
        private string _NazwaFirmy;
        private string _Adres;
        private string _Miejscowosc;
        private string _KodPocztowy;
        private string _Telefon;
        private string _Email;
        private Kraj _Kraj;

        public int Id { get => _Id; set => _Id = value; }
        public int IdKontrahenta { get => _IdKontrahenta; set => _IdKontrahenta = value; }
        public string Imie { get => _Imie; set => _Imie = value; }
        public string Nazwisko { get => _Nazwisko; set => _Nazwisko = value; }
        /// <summary>
        /// Joins first and last name with one space. A null part becomes empty, so a null surname
        /// gives "Jan " with a trailing space.
        /// </summary>
        public string ImieNazwisko { get { return $"{Imie} {Nazwisko}"; } }
        public string NazwaFirmy { get => _NazwaFirmy; set => _NazwaFirmy = value; }
        public string Adres { get => _Adres; set => _Adres = value; }
        public string Miejscowosc { get => _Miejscowosc; set => _Miejscowosc = value; }
        public string KodPocztowy { get => _KodPocztowy; set => _KodPocztowy = value; }
        public string Telefon { get => _Telefon; set => _Telefon = value; }
        public string Email { get => _Email; set => _Email = value; }
        public Kraj Kraj { get => _Kraj; set => _Kraj = value; }

        public AdresDostawy() { }

        public AdresDostawy(DataRow row)
        {
            // Passes the string adresdostawykraj_ to the Kraj constructor, so the country is read
            // from the same row as the address.
            Kraj = new Kraj(row, "adresdostawykraj_");

            Id = DBHelper.GetIntVal("ado_id", row);
            IdKontrahenta = DBHelper.GetIntVal("ado_idkontrahenta", row);
            Imie = DBHelper.GetStringVal("ado_imie", row);
            Nazwisko = DBHelper.GetStringVal("ado_nazwisko", row);
            NazwaFirmy = DBHelper.GetStringVal("ado_nazwafirmy", row);
            Adres = DBHelper.GetStringVal("ado_adres", row);
            Miejscowosc = DBHelper.GetStringVal("ado_miejscowosc", row);
            KodPocztowy = DBHelper.GetStringVal("ado_kod", row);
            Telefon = DBHelper.GetStringVal("ado_telefon", row);
            Email = DBHelper.GetStringVal("ado_email", row);
        }
    }

    /// <summary>
    /// Return type that can act as a combo box item, with a static cache of the active, non-deleted
    /// types.
    /// </summary>
    public class ZwrotTyp : BaseObject, IComboBoxItemFactory
    {
        //CACHE
        static ZwrotTypCollection _WszystkieTypy;
        static ZwrotTyp _DomyslnyTyp;
        /// <summary>
        /// Calls GetWszystkieTypy only for its side effect of loading the cache. Returns null when
        /// no loaded type is flagged as default.
        /// </summary>
        public static ZwrotTyp DomyslnyTyp
        {
            get
            {
                GetWszystkieTypy();
                return _DomyslnyTyp;
            }
        }

        /// <summary>
        /// Activity comes only from the zty_aktywny flag.
        /// </summary>
        public override bool IsActive()
        {
            return Aktywny;
        }

        public string Skrot { get; set; }
        public bool Domyslny { get; set; }
        public string UwagiNaDokumencie { get; set; }
        public bool Aktywny { get; set; }
        public int[] SchematyProwizji { get; set; }
        public bool SchematProwizjiWymagany { get; set; }

        public ZwrotTyp(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("zty_id", row);
            this.Nazwa = DBHelper.GetStringVal("zty_nazwa", row);
            this.Skrot = DBHelper.GetStringVal("zty_skrot", row);
            this.UwagiNaDokumencie = DBHelper.GetStringVal("zty_uwaginadokumencie", row);
            this.Domyslny = DBHelper.GetBoolVal("zty_domyslny", row);
            this.Aktywny = DBHelper.GetBoolVal("zty_aktywny", row);
            this.SchematyProwizji = DBHelper.GetIntArrayVal("zty_schematyprowizjizwrotow", row);
            this.SchematProwizjiWymagany = DBHelper.GetBoolVal("zty_schematprowizjizwrotow_wymagany", row);
        }

        /// <summary>
        /// Supports the filter keys Id, Usuniety and Aktywny. Results are ordered by zty_domyslny,
        /// then name, then id.
        /// </summary>
        public static ZwrotTypCollection GetData(DBFilterData filter)
        {
            var result = new ZwrotTypCollection();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_zwrotytypy");
            builder.AppendOrderBy("zty_domyslny, zty_nazwa, zty_id");
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        builder.AppendWhere(" zty_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
                        break;

                    case "Usuniety":
                        // Usuniety must be a boxed bool, because unboxing throws for any other
                        // type or for null. false keeps rows whose zty_usuniety is NULL, and true
                        // keeps the rest.
                        if ((bool)item.Value == false)
                        {
                            builder.AppendWhere(" zty_usuniety IS NULL");
                        }
                        else
                        {
                            builder.AppendWhere(" zty_usuniety IS NOT NULL");
                        }
                        break;

                    case "Aktywny":
                        builder.AppendWhere(" zty_aktywny = :Aktywny");
                        builder.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(item.Value));
                        break;
                }
            }


            DataSet ds = (DataSet)iDB.instance.Query(builder.GetQuery(), "Typy").Result;
            if (ds.Tables.Contains("Typy"))
            {
                foreach (DataRow row in ds.Tables["Typy"].Rows)
                {
                    var zwrotTyp = new ZwrotTyp(row);
                    result.Add(zwrotTyp);
                }
            }

            return result;
        }

        /// <summary>
        /// Loads once and caches for all later calls, keeping types that are active and have a null
        /// zty_usuniety. The default type is chosen only during this first load.
        /// </summary>
        public static ZwrotTypCollection GetWszystkieTypy()
        {
            if (_WszystkieTypy == null)
            {
                DBFilterData filter = new DBFilterData();
                filter.Add("Aktywny", true);
                filter.Add("Usuniety", false);
                _WszystkieTypy = GetData(filter);
                // With several types flagged as default, the first in query order wins.
                // _DomyslnyTyp is changed only when one is found.
                var domyslnyTyp = _WszystkieTypy.FirstOrDefault(typ => typ.Domyslny);
                if (domyslnyTyp != null)
                {
                    _DomyslnyTyp = domyslnyTyp;
                }
            }
            return _WszystkieTypy;
        }

        /// <summary>
        /// Builds the combo box item from Nazwa and Id.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id);
        }
    }
}
