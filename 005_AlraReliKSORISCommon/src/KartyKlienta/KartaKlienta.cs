/*
 * Represents a customer card read from joined database rows. It loads the transponder, history and
 * per-category balances lazily, and writes changes back through database functions. GetData builds
 * a filtered query with GetQuery, runs it, and turns each returned row into an instance through
 * the DataRow constructor; GetDataById, OdswiezSaldo and PIU_Create all reuse that path. Save,
 * PodlaczDokument and PodlaczKarnet call database functions that receive an action id and the
 * logged-in employee id. The printing region checks the category's print template and the
 * configured printers, then fills the template with placeholder values taken from this card.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using AlraRel.IKSORIS.Printers;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.KartyKlienta.Kategoria;
using AlraRel.iKSORIS.Common.PIU.KartyKlienta;
using AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Common.Wydruki;
using BarCode;


namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    /// <summary>
    /// A card record that can be printed as a ticket. Only Saldo raises PropertyChanged, so
    /// bindings to other properties are not refreshed automatically.
    /// </summary>
    public class KartaKlienta : BaseObject, IPrintableTicket, INotifyPropertyChanged
    {
        /// <summary>
        /// Cache behind Transponder. It is filled on the first read when IdTranspondera is nonzero,
        /// or when a caller assigns it.
        /// </summary>
        public Transpondery.Transponder _Transponder;
        private decimal _Saldo = 0;
        private KartyKlientaHistoriaCollection _Historia = null;
        /// <summary>
        /// Cache behind Salda. Null means SaldaRaw has not been parsed yet.
        /// </summary>
        protected List<SaldoKategoria> _Salda = null;

        /// <summary>
        /// Raised only from the Saldo setter. It fires during row loading and again each time
        /// OdswiezSaldo copies a fresh balance.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public int IdTranspondera { get; set; }
        /// <summary>
        /// Loads lazily and only when the cache is empty and IdTranspondera is nonzero. Assigning
        /// this property does not change IdTranspondera, and Save sends IdTranspondera, not the
        /// object. If the lookup returns null, the next read queries the database again.
        /// </summary>
        public Transpondery.Transponder Transponder
        {
            get
            {
                if (_Transponder == null && IdTranspondera != 0)
                {
                    _Transponder = Transpondery.Transponder.GetDataById(IdTranspondera);
                }
                return _Transponder;
            }
            set
            {
                _Transponder = value;
            }
        }
        /// <summary>
        /// Example: NumerSearch "123" and transponder Numer "ABC" give "K: 123", a newline, then
        /// "T: ABC". If Numer is empty, the transponder Id is shown instead. With no transponder,
        /// or one whose Id is 0, only "K: 123" is returned. Reading this property may trigger the
        /// transponder database load.
        /// </summary>
        public string KartaKlientaString
        {
            get
            {
                if (Transponder != null && Transponder.Id != 0)
                {
                    if (!string.IsNullOrEmpty(Transponder.Numer))
                    {
                        return "K: " + this.NumerSearch + Environment.NewLine + "T: " + Transponder.Numer;
                    }
                    return "K: " + this.NumerSearch + Environment.NewLine + "T: " + Transponder.Id.ToString();
                }
                return "K: " + this.NumerSearch;
            }
        }
        public KartaKlientaKategoria Kategoria { get; set; }
        public bool Aktywna { get; set; }
        public Kontrahent Kontrahent { get; set; }
        public DateTime? WaznaOd { get; set; }
        public DateTime? WaznaDo { get; set; }
        /// <summary>
        /// Formats the validity range with Config.DateTimeFormat. Both dates give "start - end",
        /// only a start gives "od start", only an end gives "do end", and neither gives an empty
        /// string.
        /// </summary>
        public string WaznoscString
        {
            get
            {
                if (WaznaOd.HasValue)
                {
                    if (WaznaDo.HasValue)
                    {
                        return WaznaOd.Value.ToString(Config.DateTimeFormat) + " - " + WaznaDo.Value.ToString(Config.DateTimeFormat);
                    }
                    else
                    {
                        return "od " + WaznaOd.Value.ToString(Config.DateTimeFormat);
                    }
                }
                else if (WaznaDo.HasValue)
                {
                    return "do " + WaznaDo.Value.ToString(Config.DateTimeFormat);
                }
                return "";
            }
        }
        public string Identyfikator { get; set; }
        public string NumerZewnetrzny { get; set; }
        /// <summary>
        /// Set only when loading from a database row. Save never sends it, so points are changed
        /// elsewhere.
        /// </summary>
        public int StanPunktow { get; private set; }
        public decimal Saldo
        {
            get
            {
                return this._Saldo;
            }
            // Private, so the balance changes only through row loading and OdswiezSaldo. Every
            // assignment raises PropertyChanged, even when the value is unchanged.
            private set
            {
                this._Saldo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Saldo"));
            }
        }
        public string NumerGrupyKart { get; set; }
        public string NumerSearch { get; set; }
        public DateTime DataWprowadzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }
        public KartaKlientaStatus Status { get; set; }
        /// <summary>
        /// Builds the card barcode from the card type, Id and Identyfikator. The KOD and KOD128
        /// placeholders in PodmienZnacznik print this value.
        /// </summary>
        public KodKreskowy KodKreskowyGet()
        {
            return new KodKreskowy(KodKreskowyTypEnum.KARTA_KLIENTA, this.Id, this.Identyfikator);
        }
        /// <summary>
        /// Loaded once per instance by card id. Later history entries written to the database stay
        /// hidden until a new instance is loaded.
        /// </summary>
        public KartyKlientaHistoriaCollection Historia
        {
            get
            {
                if (_Historia == null)
                {
                    _Historia = KartaKlientaHistoria.GetData(new DBFilterData() { { "IdKarty", Id } });
                }
                return _Historia;
            }
        }

        /// <summary>
        /// Raw JSON from the kkl_salda column, kept unparsed until Salda is first read.
        /// </summary>
        protected string SaldaRaw { get; set; }
        /// <summary>
        /// Parses SaldaRaw on first read. An empty string gives an empty list. Invalid JSON is
        /// logged as an iKsorisException and also gives an empty list, so the getter does not throw
        /// on bad data. Assigning null makes the next read parse SaldaRaw again.
        /// </summary>
        public List<SaldoKategoria> Salda
        {
            get
            {
                if (_Salda == null)
                {
                    if (!string.IsNullOrEmpty(SaldaRaw))
                    {
                        try
                        {
                            _Salda = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SaldoKategoria>>(SaldaRaw);
                        }
                        catch (Exception ex)
                        {
                            iKsorisException e = new iKsorisException("Błąd parsowania sald karty", ex.Message, ex);
                            e.log();
                            _Salda = new List<SaldoKategoria>();
                        }
                    }
                    else
                    {
                        _Salda = new List<SaldoKategoria>();
                    }
                }
                return _Salda;
            }

            set
            {
                _Salda = value;
            }
        }

        /// <summary>
        /// Returns the balance of the first entry whose IdKategorii matches. A category with no
        /// entry returns zero, the same as a real zero balance.
        /// </summary>
        public decimal GetSaldoDlaKategorii(int idKategorii)
        {
            var saldo = this.Salda.FirstOrDefault(sd => sd.IdKategorii == idKategorii);
            if (saldo == null)
            {
                return decimal.Zero;
            }
            else
            {
                return saldo.Saldo;
            }
        }

        /// <summary>
        /// Joins the entries as "name: balance" separated by " | ". For example, two entries give
        /// "A: 10.00 | B: 5". Each entry needs its Kategoria set, and the decimal is formatted with
        /// the current culture.
        /// </summary>
        public string GetSaldaString()
        {
            if (Salda.Count == 0)
            {
                return "";
            }
            else
            {
                List<string> r = new List<string>();
                foreach (SaldoKategoria s in Salda)
                {
                    r.Add(s.Kategoria.Nazwa + ": " + s.Saldo.ToString());
                }
                return string.Join(" | ", r.ToArray());
            }
        }
        
        /// <summary>
        /// New, unsaved card. Kategoria and Status start as empty objects with Id 0, so Save
        /// rejects the card until real ones are assigned. Dictionary values and extra fields start
        /// from empty strings.
        /// </summary>
        public KartaKlienta() : base()
        {
            Kategoria = new KartaKlientaKategoria();
            Status = new KartaKlientaStatus();
            Kontrahent = new Kontrahent();
            Aktywna = true;
            this.WartosciSlownikow = new WartosciSlownikow("", KARTOTEKA_ENUM.KARTYKLIENTA);
            this.PolaDodatkowe = new Common.PolaDodatkowe.PolaDodatkoweWartosci("", KARTOTEKA_ENUM.KARTYKLIENTA);
        }
        /// <summary>
        /// The row must come from GetQuery, because Kategoria, Kontrahent and Status read their own
        /// columns from the same joined row. Assigning Saldo here raises PropertyChanged, but no
        /// handler can be attached yet.
        /// </summary>
        public KartaKlienta(System.Data.DataRow row) : base()
        {
            Kategoria = new KartaKlientaKategoria(row);
            Kontrahent = new Kontrahent(row, "");
            Status = new KartaKlientaStatus(row);
            Id = DBHelper.GetIntVal("kkl_id", row);
            Aktywna = DBHelper.GetBoolVal("kkl_aktywna", row);
            WaznaOd = DBHelper.GetDateTimeNullableVal("kkl_waznaod", row);
            WaznaDo = DBHelper.GetDateTimeNullableVal("kkl_waznado", row);
            Identyfikator = DBHelper.GetStringVal("kkl_identyfikator", row);
            NumerZewnetrzny = DBHelper.GetStringVal("kkl_numerzewnetrzny", row);
            StanPunktow = DBHelper.GetIntVal("kkl_stanpunktow", row);
            Saldo = DBHelper.GetDecimalVal("kkl_saldo", row);
            SaldaRaw = DBHelper.GetStringVal("kkl_salda", row);
            NumerGrupyKart = DBHelper.GetStringVal("kkl_numergrupykart", row);
            NumerSearch = DBHelper.GetStringVal("kkl_numersearch", row);
            IdTranspondera = DBHelper.GetIntVal("kkl_idtranspondera", row);
            this.WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("kkl_wartoscislownikow", row), KARTOTEKA_ENUM.KARTYKLIENTA);
            this.PolaDodatkowe = new Common.PolaDodatkowe.PolaDodatkoweWartosci(DBHelper.GetStringVal("kkl_poladodatkowe", row), KARTOTEKA_ENUM.KARTYKLIENTA);
            SaldaRaw = DBHelper.GetStringVal("kkl_salda", row);
        }

        /// <summary>
        /// Builds the card query. The inner joins on category and status drop cards that lack
        /// either one. The left joins keep cards without a contractor or transponder, which Search
        /// and NumerUUIDSearch need for their tra_ and kod_ columns. Rows are sorted by category
        /// name, then category id, then newest card id first. Each filter key adds its own
        /// condition, and unknown keys are ignored.
        /// </summary>
        private static DBQueryBuilder GetQuery(DBFilterData filter)
        {
            DBQueryBuilder q = new DBQueryBuilder();
            q.AppendFrom("t_kartyklienta");
            q.AppendJoin(" INNER JOIN t_kartyklientakategorie ON kkl_idkategorii = kkk_id ");
            q.AppendJoin(" INNER JOIN t_kartyklientastatusy ON kkl_idstatusu = kks_id ");
            q.AppendJoin(" LEFT JOIN t_kontrahenci ON kkl_idkontrahenta = kon_id ");
            q.AppendJoin(" LEFT JOIN t_kontrahencidane ON kon_iddanych = kod_id ");
            q.AppendJoin(" LEFT JOIN t_transpondery ON kkl_idtranspondera = tra_id ");
            q.AppendOrderBy("kkk_nazwa,kkk_id, kkl_id DESC");
            foreach (var f in filter)
            {
                switch (f.Key)
                {
                    case "Id":
                        // ParseIdToDB is used for the card id, the same helper Save uses for the
                        // status and transponder ids.
                        q.AppendWhere("kkl_id = :IdKarty");
                        q.SetParamValue("IdKarty", DBHelper.ParseIdToDB(f.Value));
                        break;
                    // Accepts a single int or a List<int>. Zero, an empty list or any other type
                    // adds no condition. One value becomes an equality test, and two or more
                    // become "= ANY" over an array parameter.
                    case "IdStatusu":
                        List<int> id_statusu = new List<int>();
                        if (f.Value is int && (int)f.Value != 0)
                        {
                            id_statusu.Add((int)f.Value);
                        }
                        else if (f.Value is List<int>)
                        {
                            id_statusu = f.Value as List<int>;
                        }
                        if(id_statusu.Count == 1)
                        {
                            q.AppendWhere("kkl_idstatusu = :IdStatusu");
                            q.SetParamValue("IdStatusu", DBHelper.ParseIntToDB(id_statusu[0]));
                        }
                        else if(id_statusu.Count>1)
                        {
                            q.AppendWhere("kkl_idstatusu = ANY (:IdsStatusu)");
                            q.SetParamValue("IdsStatusu", DBHelper.ParseIntArrayToDB(id_statusu));
                        }

                        break;
                    // Matches the search text as a case-insensitive substring of the card number
                    // or contractor name, or exactly against the transponder number or UUID in
                    // lower case. Example: "Ab1" is sent as "%Ab1%" for the ILIKE parts and "ab1"
                    // for the equality parts.
                    case "Search":
                        q.AppendWhere("kkl_numersearch ILIKE :Search OR kod_nazwa ILIKE :Search OR tra_numer = :SearchString OR tra_uuid = :SearchString ");
                        q.SetParamValue("Search", DBHelper.ParseStringToDB("%" + f.Value?.ToString() + "%"));
                        q.SetParamValue("SearchString", DBHelper.ParseStringToDB(f.Value.ToString().ToLower()));
                        break;
                    // Substring match: "12" becomes "%12%".
                    case "NumerSearchLike":
                        q.AppendWhere("kkl_numersearch ILIKE :NumerSearchLike");
                        q.SetParamValue("NumerSearchLike", DBHelper.ParseStringToDB("%" + f.Value?.ToString() + "%"));
                        break;
                    // Prefix match: "12" becomes "12%", so "1234" matches and "0123" does not.
                    case "NumerSearchStart":
                        q.AppendWhere("kkl_numersearch ILIKE :NumerSearchLike");
                        q.SetParamValue("NumerSearchLike", DBHelper.ParseStringToDB(f.Value?.ToString() + "%"));
                        break;
                    // No wildcards are added, so ILIKE acts as a whole-value, case-insensitive
                    // match unless the value itself contains % or _. PIU_Create relies on this to
                    // find a card by number.
                    case "NumerSearch":
                        q.AppendWhere("kkl_numersearch ILIKE :NumerSearch");
                        q.SetParamValue("NumerSearch", DBHelper.ParseStringToDB(f.Value));
                        break;
                    // Matches the card number case-insensitively or the transponder UUID after
                    // lower-casing the value.
                    case "NumerUUIDSearch":
                        q.AppendWhere("kkl_numersearch ILIKE :NumerSearch OR tra_uuid ILIKE :NumerSearchUUID");
                        q.SetParamValue("NumerSearch", DBHelper.ParseStringToDB(f.Value));
                        q.SetParamValue("NumerSearchUUID", DBHelper.ParseStringToDB(f.Value.ToString().ToLower()));
                        break;
                    // Categories with a null or empty kkk_piu_idkategoriikart array match every
                    // value, because ARRAY_UPPER returns NULL for them. Otherwise the given id
                    // must be one of the array elements.
                    case "PIU_IdKategorii":
                        q.AppendWhere("ARRAY_UPPER(kkk_piu_idkategoriikart,1) IS NULL OR :IdKategoriiPiu =ANY(kkk_piu_idkategoriikart)");
                        q.SetParamValue("IdKategoriiPiu", DBHelper.ParseIdToDB(f.Value));
                        break;
                    // Same handling as IdStatusu: an int or a List<int>, with zero or empty adding
                    // no condition.
                    case "IdKategorii":
                        List<int> id_kategoria = new List<int>();
                        if (f.Value is int && (int)f.Value != 0)
                        {
                            id_kategoria.Add((int)f.Value);
                        }
                        else if (f.Value is List<int>)
                        {
                            id_kategoria = f.Value as List<int>;
                        }
                        if (id_kategoria.Count == 1)
                        {
                            q.AppendWhere("kkl_idkategorii= :IdKategorii");
                            q.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(id_kategoria[0]));
                        }
                        else if (id_kategoria.Count > 1)
                        {
                            q.AppendWhere("kkl_idkategorii = ANY (:IdsKategorii)");
                            q.SetParamValue("IdsKategorii", DBHelper.ParseIntArrayToDB(id_kategoria));
                        }

                        break;
                    case "Aktywne":
                        q.AppendWhere(" kkl_aktywna = :Aktywne ");
                        q.SetParamValue("Aktywne", DBHelper.ParseBoolToDB(f.Value));
                        break;
                    case "NumerZewnetrzny":
                        q.AppendWhere("kkl_numerzewnetrzny ILIKE :NumerZewnetrzny");
                        q.SetParamValue("NumerZewnetrzny", DBHelper.ParseStringToDB(f.Value));
                        break;
                    case "SPV":
                        q.AppendWhere("kkk_przedplaconaspv = :Spv");
                        q.SetParamValue("Spv", DBHelper.ParseBoolToDB(f.Value));
                        break;
                    case "MPV":
                        q.AppendWhere("kkk_przedplaconampv = :Mpv");
                        q.SetParamValue("Mpv", DBHelper.ParseBoolToDB(f.Value));
                        break;
                    // The value must be a bool. True keeps categories prepaid in either mode
                    // (either flag true). False keeps categories where both flags are false.
                    case "Przedplacona":
                        if ((bool)f.Value)
                        {
                            q.AppendWhere("kkk_przedplaconaspv = :Val OR kkk_przedplaconampv = :Val");
                        }
                        else
                        {
                            q.AppendWhere("kkk_przedplaconaspv = :Val AND kkk_przedplaconampv = :Val");
                        }
                        q.SetParamValue("Val", DBHelper.ParseBoolToDB(f.Value));
                        break;
                    // Valid at the database's current time: the start is missing or already
                    // reached, and the end is missing or not yet passed. It takes no parameter, so
                    // only the key's presence matters.
                    case "Wazne":
                        q.AppendWhere("((kkl_waznado is NULL and (kkl_waznaod is null or kkl_waznaod<=now())) or (kkl_waznado is NOT NULL and kkl_waznado >= now() and(kkl_waznaod is null or kkl_waznaod <= now())))");
                        break;
                    // Not valid at the database's current time: the start is still in the future
                    // or the end has passed. A card with no dates never matches.
                    case "Niewazne":
                        q.AppendWhere("((kkl_waznaod is not null and kkl_waznaod>now()) or (kkl_waznado is not null and kkl_waznado < now()))");
                        break;
                    default:
                        break;
                }
            }
            Console.WriteLine(q.GetQuery(false));
            return q;
        }
        /// <summary>
        /// Runs the query with the result table named "Karty" and builds one card per row. If that
        /// table is absent from the DataSet, an empty collection is returned.
        /// </summary>
        public static KartyKlientaCollection GetData(DBFilterData filter)
        {
            KartyKlientaCollection r = new KartyKlientaCollection();
            var q = KartaKlienta.GetQuery(filter);
            q.GetQuery(false);
            var ret = (System.Data.DataSet)iDB.instance.Query(q.GetQuery(false), "Karty").Result;
            if (ret.Tables.Contains("Karty"))
            {
                foreach (System.Data.DataRow d in ret.Tables["Karty"].Rows)
                {
                    KartaKlienta k = new KartaKlienta(d);
                    r.Add(k);
                }
            }
            return r;
        }
        /// <summary>
        /// Returns the card only when exactly one row matches. Zero matches return null.
        /// </summary>
        public static KartaKlienta GetDataById(int id)
        {
            KartyKlientaCollection k = KartaKlienta.GetData(new DBFilterData() { { "Id", id } });
            if (k.Count == 1)
            {
                return k[0];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Fetches the tickets and passes held on a card by calling f_wejscie_kartaklienta with the
        /// card id and the current workstation id. The function returns JSON arrays. Both out lists
        /// are always assigned, and an id of 0 returns them empty without touching the database.
        /// The komunikat column is mapped but not read.
        /// </summary>
        public static void GetZawartoscPortmonetki(int idKartyKlienta, out List<Bilet> bilety, out List<Karnet> karnety)
        {
            bilety = new List<Bilet>();
            karnety = new List<Karnet>();
            if (idKartyKlienta == 0)
            {
                return;
            }
            DBQueryBuilder q = new DBQueryBuilder();
            q.AppendFrom("f_wejscie_kartaklienta(:id_kartyklienta, :id_stanowiska);");
            q.SetParamValue("id_kartyklienta", DBHelper.ParseIntToDB(idKartyKlienta));
            q.SetParamValue("id_stanowiska", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Id));
            string query = q.GetQuery(false);
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            fieldMap.Add("komunikat", "string");
            fieldMap.Add("karnety_json", "string");
            fieldMap.Add("bilety_json", "string");
            DBResultDictionary result = iDB.instance.Exec2(query, fieldMap);
            string jsonKarnety = result.GetStringValue("karnety_json");
            string jsonBilety = result.GetStringValue("bilety_json");
            bilety = GetBilety(jsonBilety);
            karnety = GetKarnety(jsonKarnety);
        }

        /// <summary>
        /// Collects id_karnetu from each JSON object, skips values that do not parse as int, then
        /// loads all passes in one query through the "Id[]" filter. Example:
        /// [{"id_karnetu":5},{"id_karnetu":"x"}] loads only pass 5. A null or empty string returns
        /// an empty list.
        /// </summary>
        private static List<Karnet> GetKarnety(string json)
        {
            List<Karnet> r = new List<Karnet>();
            if (string.IsNullOrEmpty(json))
            {
                return r;
            }
            var ja = Newtonsoft.Json.Linq.JArray.Parse(json);
            List<int> ids = new List<int>();
            foreach (var i in ja.Children<Newtonsoft.Json.Linq.JObject>().Select(prop => prop.Property("id_karnetu").Value.ToString()))
            {
                int id = 0;
                if (int.TryParse(i, out id))
                {
                    ids.Add(id);
                }
            }
            if (ids.Count > 0)
            {
                r.AddRange(Karnet.GetData(new DBFilterData() { { "Id[]", ids.ToArray() } }));
            }
            return r;
        }

        /// <summary>
        /// Same flow as GetKarnety, but reads id_biletu and loads Bilet records. For example,
        /// [{"id_biletu":7}] loads ticket 7.
        /// </summary>
        private static List<Bilet> GetBilety(string json)
        {
            List<Bilet> r = new List<Bilet>();
            if (string.IsNullOrEmpty(json))
            {
                return r;
            }
            var ja = Newtonsoft.Json.Linq.JArray.Parse(json);
            List<int> ids = new List<int>();
            foreach (var i in ja.Children<Newtonsoft.Json.Linq.JObject>().Select(prop => prop.Property("id_biletu").Value.ToString()))
            {
                int id = 0;
                if (int.TryParse(i, out id))
                {
                    ids.Add(id);
                }
            }
            if (ids.Count > 0)
            {
                r.AddRange(Bilet.GetData(new DBFilterData() { { "Id[]", ids.ToArray() } }));
            }
            return r;
        }
        /// <summary>
        /// Reloads this card by Id and copies only Saldo and Salda; other fields keep their
        /// in-memory values. The card must still exist under this Id. Because Saldo is set through
        /// its setter, PropertyChanged notifies bound views.
        /// </summary>
        public void OdswiezSaldo()
        {
            KartaKlienta k = KartaKlienta.GetDataById(this.Id);
            this.Saldo = k.Saldo;
            this.Salda = k.Salda;
        }
        /// <summary>
        /// Throws iKsorisException before any database call if Kategoria or Status has Id 0. A
        /// positive Id calls f_kartyklienta_edytuj; otherwise f_kartyklienta_dodaj is called. Only
        /// the add call receives IdKategorii, so an existing card's category is not changed here.
        /// The optional transaction is passed through to Exec2InTransaction.
        /// </summary>
        public void Save(System.Data.IDbTransaction transaction = null)
        {
            if (this.Kategoria.Id == 0)
            {
                iKsorisException e = new iKsorisException("Pole \"Kategoria\" jest wymagane", null);
                throw e;
            }
            if (this.Status == null || this.Status.Id == 0)
            {
                iKsorisException e = new iKsorisException("Pole \"Status\" jest wymagane", null);
                throw e;
            }
            DBQueryBuilder q = new DBQueryBuilder();
            // Each branch looks up its own action ("edytuj" or "dodaj") and sends the logged-in
            // employee as the performer.
            if (this.Id > 0)
            {
                q.AppendFrom("f_kartyklienta_edytuj(:IdAkcji, :IdWykonawcy, :IdKarty, :IdKontrahenta, :WaznaOd, :WaznaDo, :NumerZewnetrzny, :NumerGrupyKart, :IdStatusu, :IdTranspondera, :WartosciSlownikow, :PolaDodatkowe) ");
                q.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("karty-klienta", "edytuj").Id));
                q.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
                q.SetParamValue("IdKarty", DBHelper.ParseIntToDB(this.Id));
            }
            else
            {
                q.AppendFrom("f_kartyklienta_dodaj(:IdAkcji, :IdWykonawcy, :IdKategorii, :IdKontrahenta, :WaznaOd, :WaznaDo, :NumerZewnetrzny, :NumerGrupyKart,:IdStatusu, :IdTranspondera,:WartosciSlownikow, :PolaDodatkowe) ");
                q.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("karty-klienta", "dodaj").Id));
                q.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
                q.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(this.Kategoria.Id));
            }
            q.SetParamValue("IdTranspondera", DBHelper.ParseIntToDB(this.IdTranspondera));
            // A missing contractor is sent as the literal text "null" instead of an id.
            if (this.Kontrahent != null)
            {
                q.SetParamValue("IdKontrahenta", DBHelper.ParseIntToDB(this.Kontrahent.Id));
            }
            else
            {
                q.SetParamValue("IdKontrahenta", "null");
            }
            q.SetParamValue("WaznaOd", DBHelper.ParseDateToDB(WaznaOd));
            q.SetParamValue("WaznaDo", DBHelper.ParseDateToDB(WaznaDo));
            q.SetParamValue("NumerZewnetrzny", DBHelper.ParseStringToDB(this.NumerZewnetrzny));
            q.SetParamValue("NumerGrupyKart", DBHelper.ParseStringToDB(this.NumerGrupyKart));
            q.SetParamValue("IdStatusu", DBHelper.ParseIdToDB(this.Status.Id));
            q.SetParamValue("IdTranspondera", DBHelper.ParseIdToDB(this.IdTranspondera));
            // Dictionary values and extra fields are serialized with ParseDB, or sent as the
            // literal "null" when absent.
            q.SetParamValue("WartosciSlownikow", this.WartosciSlownikow != null ? this.WartosciSlownikow.ParseDB() : "null");
            q.SetParamValue("PolaDodatkowe", this.PolaDodatkowe != null ? this.PolaDodatkowe.ParseDB() : "null");
            var query = q.GetQuery(false);
            Dictionary<string, string> fieldMap = new Dictionary<string, string>();
            // Only an insert maps the returned "id" column. It is read back into Id, so a second
            // Save on the same object becomes an edit.
            if (this.Id == 0)
                fieldMap.Add("id", "int");
            var result = iDB.instance.Exec2InTransaction(transaction, query, fieldMap);
            if (this.Id == 0)
            {
                this.Id = result.GetIntValue("id");
            }
        }
        /// <summary>
        /// Links a document to this saved card through f_kartaklienta_przypisz_dokument, using
        /// named arguments. The empty field map means no result is read back.
        /// </summary>
        public void PodlaczDokument(int idDokumentu)
        {
        DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(@"f_kartaklienta_przypisz_dokument(
                id_akcji:=:IdAkcji,
                id_wykonawcy:=:IdWykonawcy, 
                id_kartyklienta:=:IdKarty,
                id_dokumentu:=:IdDokumentu);");
            qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("karty-klienta", "podlacz-dokument").Id));
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdKarty", DBHelper.ParseIntToDB(this.Id));
            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(idDokumentu));
            string query =qb.GetQuery(false);
            iDB.instance.Exec2(query, new Dictionary<string, string>());
        }
        /// <summary>
        /// Links a pass to this card through f_kartaklienta_przypisz_karnet. It sends the same
        /// action id lookup, performer and card id as PodlaczDokument, and reads nothing back.
        /// </summary>
        public void PodlaczKarnet(int idKarnetu)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(@"f_kartaklienta_przypisz_karnet(
                id_akcji:=:IdAkcji,
                id_wykonawcy:=:IdWykonawcy, 
                id_kartyklienta:=:IdKarty,
                id_karnetu:=:IdKarnetu);");
            qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("karty-klienta", "podlacz-dokument").Id));
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdKarty", DBHelper.ParseIntToDB(this.Id));
            qb.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(idKarnetu));
            string query = qb.GetQuery(false);
            iDB.instance.Exec2(query, new Dictionary<string, string>());
        }
        #region Drukowanie
        /// <summary>
        /// Runs the same checks as Print but returns false instead of throwing. The category must
        /// have a template, must not be ZEWNETRZNA, the template must exist, and at least one
        /// printer number listed in it must be configured.
        /// </summary>
        public bool IsPrintable()
        {
            if (this.Kategoria.IdWzorcaWydruku == 0)
            {
                return false;
            }

            if (this.Kategoria.Typ.Id == (int)KartaKlientaTyp.ZEWNETRZNA)
            {
                return false;
            }
            var wzorzec = PrinterManager.GetWzorzecWydruku(this.Kategoria.IdWzorcaWydruku);
            if (wzorzec == null)
            {
                return false;
            }
            return PrinterManager.TicketPrinters.Keys.Any(k => wzorzec.NumeryDrukarek.Contains(k));
        }
        /// <summary>
        /// Any failed check throws iKsorisException. The card is then printed once on every
        /// configured printer listed in the template. Each printer's buffer is cleared before and
        /// after, so no other queued tickets are mixed in. A TicketPrinterException is rethrown as
        /// iKsorisException, keeping its DeveloperMessage.
        /// </summary>
        public void Print()
        {
            try
            {
                if (this.Kategoria.IdWzorcaWydruku == 0)
                {
                    throw new iKsorisException("Nie wybrano wzorca wydruku dla tej kategorii", null);
                }

                if (this.Kategoria.Typ.Id == (int)KartaKlientaTyp.ZEWNETRZNA)
                {
                    throw new iKsorisException("Nie można drukować kart zewnętrznych", null);
                }
                var wzorzec = PrinterManager.GetWzorzecWydruku(this.Kategoria.IdWzorcaWydruku);
                if (wzorzec == null)
                {
                    throw new iKsorisException("Nieznaleziono wzorca wydruku", null);
                }
                if (!PrinterManager.TicketPrinters.Keys.Any(k => wzorzec.NumeryDrukarek.Contains(k)))
                {
                    throw new iKsorisException("Nieustawiona drukarka numer " + string.Join(",", wzorzec.NumeryDrukarek), null);
                }
                foreach (var nr in wzorzec.NumeryDrukarek)
                {
                    if (PrinterManager.TicketPrinters.ContainsKey(nr))
                    {
                        ITicketPrinter drukarka = PrinterManager.TicketPrinters[nr];
                        drukarka.Clearbuffer();
                        drukarka.AddTicketToPrintBuffer(this);
                        drukarka.PrintTickets(0, null);
                        drukarka.Clearbuffer();
                    }
                }
            }
            catch (TicketPrinterException ex)
            {
                iKsorisException e = new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
                throw e;
            }
        }

        /// <summary>
        /// Prints the history only on document printer number 1. If that printer is not configured,
        /// nothing happens and no error is raised.
        /// </summary>
        public void PrintHistory()
        {
            if (PrinterManager.DocumentPrinters.ContainsKey(1))
            {
                PrinterManager.DocumentPrinters[1].Drukuj((List<KartaKlientaHistoria>)this.Historia);
            }
        }

        /// <summary>
        /// Always returns null, whatever the number.
        /// </summary>
        public Bitmap GetSystemImage(int number)
        {
            return null;
        }

        /// <summary>
        /// The alternative template number is ignored; the category's template id is always
        /// returned.
        /// </summary>
        public int GetIdWzorcaWydruku(int wzorzecalternatywny)
        {
            return Kategoria.IdWzorcaWydruku;
        }
        /// <summary>
        /// Takes the driver-specific pattern for the category template and has ParserZnacznikow
        /// fill its placeholders, passing this card as the value source along with the optional
        /// escape function and extra data.
        /// </summary>
        public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, this.GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);
        }
        /// <summary>
        /// Returns the one-based line n of value after removing carriage returns. Example: value
        /// "a\r\nb" with line "2" gives "b". A non-numeric line, or one past the end, gives an
        /// empty string.
        /// </summary>
        private string GetLine(string value, string line)
        {
            int n = 0;
            if (!int.TryParse(line, out n))
            {
                return "";
            }
            var sp = value.Replace("\r", "").Split('\n');
            if (sp.Length >= n)
            {
                return sp[n - 1];
            }
            return "";
        }
        /// <summary>
        /// Produces the text for one matched placeholder. The regex groups numerpola, numerlinii
        /// and max_len default to 0 when they are missing or not numeric. Names not handled here go
        /// to ParserZnacznikow.podmienZnacznik, and that result skips the max_len truncation below.
        /// </summary>
        public string PodmienZnacznik(Match m)
        {
            var name = m.Groups["name"].Value;
            int numerPola = 0;
            int.TryParse(m.Groups["numerpola"].Value, out numerPola);
            int numerLinii = 0;
            int.TryParse(m.Groups["numerlinii"].Value, out numerLinii);
            int max_len = 0;
            int.TryParse(m.Groups["max_len"].Value, out max_len);
            var repl = "";
            switch (name)
            {
                case "KOD":
                    repl = this.KodKreskowyGet().ToString();
                    break;
                case "KOD128":
                    repl = BarCode.BarcodeConverter128.StringToBarcode(this.KodKreskowyGet().ToString());
                    break;
                case "ID":
                    repl = this.Id.ToString();
                    break;
                case "NUMER_GRUPY":
                    repl = this.NumerGrupyKart;
                    break;
                // C2 formats as currency in the current culture. SALDO_DECIMAL gives a plain
                // number with two decimals, e.g. 12.5 becomes "12.50" (the separator still depends
                // on the culture).
                case "SALDO":
                    repl = this.Saldo.ToString("C2");
                    break;
                case "SALDO_DECIMAL":
                    repl = this.Saldo.ToString("F2");
                    break;
                // A missing date prints as an empty string. YMD and DMY differ only in the order
                // of the dash-separated parts.
                case "WAZNA_OD_YMD":
                    if (WaznaOd.HasValue)
                    {
                        repl = WaznaOd.Value.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        repl = "";
                    }
                    break;
                case "WAZNA_OD_DMY":
                    if (WaznaOd.HasValue)
                    {
                        repl = WaznaOd.Value.ToString("dd-MM-yyyy");
                    }
                    else
                    {
                        repl = "";
                    }
                    break;
                case "WAZNA_DO_YMD":
                    if (WaznaDo.HasValue)
                    {
                        repl = WaznaDo.Value.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        repl = "";
                    }
                    break;
                case "WAZNA_DO_DMY":
                    if (WaznaDo.HasValue)
                    {
                        repl = WaznaDo.Value.ToString("dd-MM-yyyy");
                    }
                    else
                    {
                        repl = "";
                    }
                    break;
                case "NUMER_ZEWNETRZNY":
                    repl = this.NumerZewnetrzny;
                    break;
                // Reads the card's extra field "string" plus numerPola in the "pl" language, then
                // takes line numerLinii. Example: numerPola 2 and numerLinii 1 read the first line
                // of "string2".
                case "STRING":
                    var charterval = this.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl");
                    repl = ParserZnacznikow.GetLine(charterval, numerLinii);
                    break;

                case "KATEGORIA_NAZWA":
                    repl = this.Kategoria.Nazwa;
                    break;
                case "KATEGORIA_NAZWA_DLA_KLIENTA":
                    repl = this.Kategoria.NazwaDlaKlienta;
                    break;
                case "KATEGORIA_NAZWA_NA_DOKUMENCIE":
                    repl = this.Kategoria.NazwaNaDokumencie;
                    break;
                case "KATEGORIA_IDZEWNETRZNA":
                    repl = this.Kategoria.IdZewnetrzne;
                    break;
                case "KATEGORIA_WAZNOSC_LICZBA_DNI":
                    repl = this.Kategoria.WaznoscLiczbaDni.ToString();
                    break;
                case "KATEGORIA_STRING":
                    // Database version 69.1 or later keeps category strings in the category's
                    // extra fields. Older databases use StringField, and TextFields for
                    // KATEGORIA_TEXT below.
                    if (WersjaBazy.CheckMinimumVersion(69, 1))
                    {
                        repl = ParserZnacznikow.GetLine(this.Kategoria.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    }
                    else
                    {
                        repl = this.Kategoria.StringField.GetFieldLine(numerPola, numerLinii);
                    }
                    break;
                case "KATEGORIA_TEXT":
                    if (WersjaBazy.CheckMinimumVersion(69, 1))
                    {
                        repl = ParserZnacznikow.GetLine(this.Kategoria.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    }
                    else
                    {
                        repl = this.Kategoria.TextFields.GetFieldLine(numerPola, numerLinii);
                    }
                    break;
                case "KONTRAHENT_IMIE":
                    repl = this.Kontrahent.Imie;
                    break;
                case "KONTRAHENT_NAZWISKO":
                    repl = this.Kontrahent.Nazwisko;
                    break;
                case "KONTRAHENT_NAZWA":
                    repl = this.Kontrahent.Nazwa;
                    break;
                case "KONTRAHENT_PESEL":
                    repl = this.Kontrahent.Pesel;
                    break;
                case "KONTRAHENT_EMAIL":
                    repl = this.Kontrahent.Email;
                    break;

                default:
                    return ParserZnacznikow.podmienZnacznik(this, m);
            }
            // A positive max_len cuts longer text. Example: max_len 5 turns "ABCDEFGH" into
            // "ABCDE". A max_len of 0 means no limit.
            if (max_len > 0 && max_len < repl.Length)
            {
                return repl.Substring(0, max_len);
            }
            else
            {
                return repl;
            }
        }
        #endregion
        /// <summary>
        /// If either card is unsaved (Id 0), the cards are compared by NumerSearch; otherwise by
        /// Id. This lets a card built by PIU_Create equal a stored card with the same number. Any
        /// object that is not a KartaKlienta is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is KartaKlienta)
            {
                if (this.Id == 0 || ((KartaKlienta)obj).Id == 0)
                {
                    return this.NumerSearch == ((KartaKlienta)obj).NumerSearch;
                }
                else
                {
                    return this.Id.Equals(((KartaKlienta)obj).Id);
                }
            }
            return false;
        }

        /// <summary>
        /// Set by PIU_Create from the PIU response. It is never read from or written to the
        /// database.
        /// </summary>
        public ModelPiuCardGetResponse PIU_Karta { get; set; }
        /// <summary>
        /// Looks for a stored card whose number matches the PIU card number and whose category
        /// accepts the PIU category. Exactly one match is returned with the response attached. Zero
        /// or several matches fall through to building a new card. That card takes the first
        /// category found for this service and PIU category, and the first entry of
        /// KartaKlientaStatus.Statusy. Its number is used as both NumerZewnetrzny and NumerSearch.
        /// The new card is not saved, so its Id stays 0.
        /// </summary>
        public static KartaKlienta PIU_Create(PiuUslugaKartKlienta usluga, ModelPiuCardGetResponse piu_karta)
        {
            var k = KartaKlienta.GetData(new DBFilterData() {
                { "NumerSearch", piu_karta.card.number},
                { "PIU_IdKategorii", piu_karta.category.id} });

            if (k.Count == 1)
            {
                var karta = k[0];
                karta.PIU_Karta = piu_karta;
                return karta;
            }


            var kkk = KartaKlientaKategoria.GetData(new DBFilterData() {
                { "PIU_IdUslugi", usluga.Id},
                { "PIU_IdKategorii", piu_karta.category.id} });

            // No matching category for this service and PIU category means no card can be built,
            // so an iKsorisException naming the service id is thrown.
            if (kkk.Count == 0)
            {
                throw new iKsorisException("Nie znaleziono kategorii kart", "Nie znaleziono kategorii kart IdUslugiPiu:" + usluga.Id.ToString());
            }
            return new KartaKlienta()
            {
                Status = KartaKlientaStatus.Statusy[0],
                Kategoria = kkk[0],
                NumerZewnetrzny = piu_karta.card.number,
                NumerSearch = piu_karta.card.number,
                PIU_Karta = piu_karta
            };
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
