/*
 * Represents one row of t_rezerwacje together with the counterparty, category, language and Termin
 * data that GetData joins into the same result row. GetData turns a DBFilterData dictionary into
 * SQL conditions and ordering, and then builds one object per returned row through the DataRow
 * constructor. Tickets, documents, history and lazily loaded counterparties are fetched on first
 * property read and then cached in the private fields. DrukujBilety sends the cached printable
 * tickets to every configured ticket printer and records the action. The class also serves as an
 * auto-complete entry and compares and equates by Id alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.DevExpressTools.ComboBox;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Rezerwacje
{
    /// <summary>
    /// Ordering through IComparable and equality through Equals both use Id only, so two instances
    /// loaded separately for the same row are treated as the same reservation.
    /// </summary>
    public class Rezerwacja : BaseObject, IAutoCompleteEntry, IComparable
    {
        #region Fields

        #region Obiektowe

        /// <summary>
        /// Object fields are filled either by the DataRow constructor from the same joined row or
        /// lazily by the matching getters; a null value in a lazily loaded field means not yet
        /// loaded.
        /// </summary>
        private RezerwacjaKategoria _Kategoria;
        private Kontrahent _Odbiorca;
        private Kontrahent _KlientRezerwujacy;
        private Kontrahent _Nabywca;
        private Kontrahent _Platnik;
        /// <summary>
        /// Caches filled on first read of Dokumenty and Bilety; they stay in memory until a setter
        /// replaces them, so later database changes are not seen.
        /// </summary>
        private DokumentyCollection _Dokumenty;
        private BiletCollection _Bilety;
        /// <summary>
        /// Derived once from Bilety by the BiletyDoDruku getter and then kept; assigning null
        /// through the setter makes the next read rebuild it.
        /// </summary>
        private BiletCollection _BiletyDoDruku;
        /// <summary>
        /// Filled by its own query in LoadBiletyZarezerwowane rather than by filtering _Bilety, so
        /// the two caches can hold different snapshots.
        /// </summary>
        private BiletCollection _BiletyZarezerwowane;
        private Termin _Termin;
        private Jezyk _Jezyk;

        #endregion Obiektowe

        #region Proste

        private int _IdKategorii;
        private int _IdTerminu;
        private DateTime? _Anulowana;
        private int _IdOdbiorcy;
        private DateTime? _PotwierdzicDo;
        private DateTime? _Potwierdzona;
        private int _IdJezykaKontaktu;
        private string _OsobaKontaktowa;
        private bool _BlokadaBiletow;
        private int _IdPracownika;
        /// <summary>
        /// The counters from _Zarezerwowano to _Zamowiono are copied from the rez_ columns of the
        /// same names; nothing in this class recalculates them from the tickets.
        /// </summary>
        private int _Zarezerwowano;
        private int _Sprzedano;
        private int _Sprawdzono;
        private int _ZwroconoKasa;
        private int _ZwroconoRezerwacja;
        private int _Niewykupiono;
        private int _Zamowiono;
        private bool _FakturaVat;
        private string _IdSesji;
        private string _Uwagi;
        private string _Identyfikator;
        private DateTime? _WykupicDo;
        private DateTime? _Wykupiona;
        /// <summary>
        /// Read with GetDateTimeVal rather than the nullable variant, so it always holds a value
        /// once loaded from a row.
        /// </summary>
        private DateTime _DataWprowadzenia;
        private DateTime? _DataModyfikacji;
        /// <summary>
        /// Cached history rows for this Id, loaded by the Historia getter with a filter on
        /// IdRezerwacji.
        /// </summary>
        private RezerwacjeHistoriaCollection _Historia;

        #endregion Proste

        #endregion Fields

        #region Properties

        #region Obiektowe

        public RezerwacjaKategoria Kategoria
        {
            get
            {
                return _Kategoria;
            }
            set
            {
                _Kategoria = value;
            }
        }


        /// <summary>
        /// Set only by the DataRow constructor or this setter, never loaded lazily; ToString and
        /// MatchStrings read its Nazwa, so they expect it to be set.
        /// </summary>
        public Kontrahent Odbiorca
        {
            get
            {
                return _Odbiorca;
            }
            set
            {
                _Odbiorca = value;
            }
        }


        /// <summary>
        /// Returns null when IdKlientaRezerwujacego is 0; otherwise loads the counterparty once by
        /// id and keeps it, even if the id is changed afterwards.
        /// </summary>
        public Kontrahent KlientRezerwujacy
        {
            get
            {
                if (IdKlientaRezerwujacego == 0)
                    return null;
                if (_KlientRezerwujacy == null)
                    _KlientRezerwujacy = Kontrahent.GetDataById(IdKlientaRezerwujacego);
                return _KlientRezerwujacy;
            }
        }

        /// <summary>
        /// Same lazy pattern as KlientRezerwujacy, driven by IdNabywcy, with 0 meaning no buyer.
        /// </summary>
        public Kontrahent Nabywca
        {
            get
            {
                if (IdNabywcy == 0)
                    return null;
                if (_Nabywca == null)
                    _Nabywca = Kontrahent.GetDataById(IdNabywcy);
                return _Nabywca;
            }
        }

        /// <summary>
        /// Same lazy pattern, driven by IdPlatnika, with 0 meaning no payer.
        /// </summary>
        public Kontrahent Platnik
        {
            get
            {
                if (IdPlatnika == 0)
                    return null;
                if (_Platnik == null)
                    _Platnik = Kontrahent.GetDataById(IdPlatnika);
                return _Platnik;
            }
        }

        /// <summary>
        /// First read calls LoadDokumenty, which assigns through this setter, so the getter then
        /// returns the freshly loaded collection.
        /// </summary>
        public DokumentyCollection Dokumenty
        {
            get
            {
                if (_Dokumenty == null)
                    LoadDokumenty();
                return _Dokumenty;
            }
            set
            {
                _Dokumenty = value;
            }
        }


        /// <summary>
        /// First read calls LoadBilety, which fills _Bilety through the setter with every ticket
        /// whose IdRezerwacji is this Id.
        /// </summary>
        public BiletCollection Bilety
        {
            get
            {
                if (_Bilety == null)
                {
                    LoadBilety();
                }
                return _Bilety;
            }

            set
            {
                _Bilety = value;
            }
        }


        /// <summary>
        /// Keeps only tickets whose Status is 0, 1, 2 or 6; a ticket with Status 3 is left out.
        /// Reading this also triggers the Bilety load if it has not happened yet.
        /// </summary>
        public BiletCollection BiletyDoDruku
        {
            get
            {
                if (_BiletyDoDruku == null)
                {
                    _BiletyDoDruku = new BiletCollection();
                    _BiletyDoDruku.AddRange(Bilety.Where(b => (b.Status == 0 || b.Status == 1 || b.Status == 2 || b.Status == 6)).ToArray());
                }
                return _BiletyDoDruku;
            }
            set
            {
                _BiletyDoDruku = value;
            }
        }


        /// <summary>
        /// Has no setter; the only way to refresh it is calling LoadBiletyZarezerwowane again.
        /// </summary>
        public BiletCollection BiletyZarezerwowane
        {
            get
            {
                if (_BiletyZarezerwowane == null)
                {
                    LoadBiletyZarezerwowane();
                }
                return _BiletyZarezerwowane;
            }
        }

        /// <summary>
        /// Already set by the DataRow constructor when the row carried ter_id; otherwise loaded by
        /// IdTerminu on first read and kept.
        /// </summary>
        public Termin Termin
        {
            get
            {
                if (_Termin == null)
                    _Termin = Termin.GetDataById(IdTerminu);
                return _Termin;
            }
        }

        /// <summary>
        /// Built in the constructor from the columns GetData selects with the rez_ prefix, i.e. the
        /// language joined through rez_idjezykakontaktu.
        /// </summary>
        public Jezyk Jezyk
        {
            get
            {
                return _Jezyk;
            }
            set
            {
                _Jezyk = value;
            }
        }

        #endregion Obiektowe

        #region Proste

        public int IdKategorii
        {
            get
            {
                return _IdKategorii;
            }
            set
            {
                _IdKategorii = value;
            }
        }

        public int IdTerminu
        {
            get
            {
                return _IdTerminu;
            }
            set
            {
                _IdTerminu = value;
            }
        }

        public DateTime? Anulowana
        {
            get
            {
                return _Anulowana;
            }
            set
            {
                _Anulowana = value;
            }
        }

        public int IdOdbiorcy
        {
            get
            {
                return _IdOdbiorcy;
            }
            set
            {
                _IdOdbiorcy = value;
            }
        }

        /// <summary>
        /// Plain auto property; 0 is treated by the KlientRezerwujacy getter as no related
        /// counterparty.
        /// </summary>
        public int IdKlientaRezerwujacego { get; set; }

        public int IdNabywcy
        {
            get; set;
        }

        public int IdPlatnika
        {
            get; set;
        }

        public DateTime? PotwierdzicDo
        {
            get
            {
                return _PotwierdzicDo;
            }
            set
            {
                _PotwierdzicDo = value;
            }
        }
        /// <summary>
        /// Returns an empty string when the date is absent, otherwise the date in the caller's
        /// format; the other Data...String helpers follow the same rule.
        /// </summary>
        public string DataPotwierdzicDoString(string format)
        {
            if (!PotwierdzicDo.HasValue)
                return "";
            return PotwierdzicDo.Value.ToString(format);
        }

        public DateTime? Potwierdzona
        {
            get
            {
                return _Potwierdzona;
            }
            set
            {
                _Potwierdzona = value;
            }
        }
        public string DataPotwierdzonaString(string format)
        {
            if (!Potwierdzona.HasValue)
                return "";
            return Potwierdzona.Value.ToString(format);
        }

        public int IdJezykaKontaktu
        {
            get
            {
                return _IdJezykaKontaktu;
            }
            set
            {
                _IdJezykaKontaktu = value;
            }
        }

        public string OsobaKontaktowa
        {
            get
            {
                return _OsobaKontaktowa;
            }
            set
            {
                _OsobaKontaktowa = value;
            }
        }

        public bool BlokadaBiletow
        {
            get
            {
                return _BlokadaBiletow;
            }
            set
            {
                _BlokadaBiletow = value;
            }
        }

        public int IdPracownika
        {
            get
            {
                return _IdPracownika;
            }
            set
            {
                _IdPracownika = value;
            }
        }

        public int Zarezerwowano
        {
            get
            {
                return _Zarezerwowano;
            }
            set
            {
                _Zarezerwowano = value;
            }
        }

        public int Sprzedano
        {
            get
            {
                return _Sprzedano;
            }
            set
            {
                _Sprzedano = value;
            }
        }

        public int Sprawdzono
        {
            get
            {
                return _Sprawdzono;
            }
            set
            {
                _Sprawdzono = value;
            }
        }

        public int ZwroconoKasa
        {
            get
            {
                return _ZwroconoKasa;
            }
            set
            {
                _ZwroconoKasa = value;
            }
        }

        public int ZwroconoRezerwacja
        {
            get
            {
                return _ZwroconoRezerwacja;
            }
            set
            {
                _ZwroconoRezerwacja = value;
            }
        }

        public int Niewykupiono
        {
            get
            {
                return _Niewykupiono;
            }
            set
            {
                _Niewykupiono = value;
            }
        }

        public int Zamowiono
        {
            get
            {
                return _Zamowiono;
            }
            set
            {
                _Zamowiono = value;
            }
        }

        public bool FakturaVat
        {
            get
            {
                return _FakturaVat;
            }
            set
            {
                _FakturaVat = value;
            }
        }

        public string IdSesji
        {
            get
            {
                return _IdSesji;
            }
            set
            {
                _IdSesji = value;
            }
        }

        public string Uwagi
        {
            get
            {
                return _Uwagi;
            }
            set
            {
                _Uwagi = value;
            }
        }

        public string Identyfikator
        {
            get
            {
                return _Identyfikator;
            }
            set
            {
                _Identyfikator = value;
            }
        }

        public DateTime? WykupicDo
        {
            get
            {
                return _WykupicDo;
            }
            set
            {
                _WykupicDo = value;
            }
        }
        public string DataWykupicDoString(string format)
        {
            if (!WykupicDo.HasValue)
                return "";
            return WykupicDo.Value.ToString(format);
        }

        public DateTime? Wykupiona
        {
            get
            {
                return _Wykupiona;
            }
            set
            {
                _Wykupiona = value;
            }
        }
        public string DataWykupieniaString(string format)
        {
            if (!Wykupiona.HasValue)
                return "";
            return Wykupiona.Value.ToString(format);
        }

        public DateTime DataWprowadzenia
        {
            get
            {
                return _DataWprowadzenia;
            }
            set
            {
                _DataWprowadzenia = value;
            }
        }

        public DateTime? DataModyfikacji
        {
            get
            {
                return _DataModyfikacji;
            }
            set
            {
                _DataModyfikacji = value;
            }
        }
        /// <summary>
        /// Reads the backing field directly, which gives the same result as going through the
        /// DataModyfikacji property.
        /// </summary>
        public string DataModyfikacjiString(string format)
        {
            if (!_DataModyfikacji.HasValue)
                return "";
            return _DataModyfikacji.Value.ToString(format);
        }

        /// <summary>
        /// Placeholders are used out of order: {3} and {4} take the Termin date and hour, {1} the
        /// event name and {2} the object location name. Reading Termin may trigger its lazy load.
        /// </summary>
        public string RezerwacjaString
        {
            get
            {
                return string.Format("Rezerwacja: {0} Termin: {3} {4} Wydarzenie: {1} Obiekt: {2}", this.Id, this.Termin.WydarzenieNazwa, this.Termin.ObiektLokalizacjaNazwa,Termin.TerminOdData,Termin.TerminOdGodzina);
            }
        }
        /// <summary>
        /// Text form of the barcode built by KodKreskowyGet, so it changes whenever Id or
        /// Identyfikator changes.
        /// </summary>
        public string Kod
        {
            get
            {
                return KodKreskowyGet().ToString();
            }
        }
        /// <summary>
        /// Combines the REZERWACJA barcode type with Id and Identyfikator; a new KodKreskowy is
        /// created on every call.
        /// </summary>
        public KodKreskowy KodKreskowyGet()
        {
            return new KodKreskowy(KodKreskowyTypEnum.REZERWACJA, this.Id, this.Identyfikator);
        }

        public RezerwacjeHistoriaCollection Historia
        {
            get
            {
                // Loads with an IdRezerwacji filter and stores through the setter, so later reads
                // reuse the cached collection.
                if(_Historia == null)
                {
                    DBFilterData filter = new DBFilterData(new Dictionary<string, object>() { { "IdRezerwacji", this.Id } });
                    this.Historia = RezerwacjeHistoria.GetData(filter);
                }
                return _Historia;
            }
            set
            {
                _Historia = value;
            }
        }

        /// <summary>
        /// Calls the database function f_rezerwacjehistoria_dodaj with the action id, the logged-in
        /// employee as performer, this Id and the description. The returned komunikat field is
        /// typed as string but the result is not inspected, so nothing here signals a failed
        /// insert.
        /// </summary>
        public void DodajHistorie(int idAkcji, string opis)
        {
            DBQueryBuilder Builder = new DBQueryBuilder();
            Builder.AppendSelect(" * ");
            Builder.AppendFrom("f_rezerwacjehistoria_dodaj(:IdAkcji,:IdWykonawcy,:IdRezerwacji,:Opis) ");
            Builder.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(idAkcji));
            // The performer is always the currently logged-in employee, so Pracownik.Zalogowany
            // must be set before this is called.
            Builder.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            Builder.SetParamValue("IdRezerwacji", DBHelper.ParseIntToDB(this.Id));
            Builder.SetParamValue("Opis", DBHelper.ParseStringToDB(opis));
            string query = Builder.GetQuery();

            Dictionary<string, string> fieldTypes = new Dictionary<string, string>();
            fieldTypes.Add("komunikat", "string");

            iDB.instance.Exec(query, fieldTypes);
        }

        #endregion Proste

        #endregion Properties


        /// <summary>
        /// Leaves every field at its default, including a null Odbiorca, so callers must fill the
        /// object before using ToString or MatchStrings.
        /// </summary>
        public Rezerwacja()
        {
        }

        /// <summary>
        /// Expects a row shaped by GetData: related objects are parsed from the same row, using the
        /// column prefixes chosen in its select list.
        /// </summary>
        public Rezerwacja(DataRow row)
        {
            _Kategoria = new RezerwacjaKategoria(row);
            _Odbiorca = new Kontrahent(row, "");
            // The rez_ prefix matches the jezykrezerwacji columns that GetData selects with that
            // prefix, keeping them apart from the recipient's t_jezyki columns.
            _Jezyk = new Jezyk(row, "rez_");
            // A missing or zero ter_id leaves _Termin null so the Termin getter can load it later
            // by IdTerminu.
            if (DBHelper.GetIntVal("ter_id", row) > 0)
                _Termin = new Termin(row);

            Id = DBHelper.GetIntVal("rez_id", row);
            _IdKategorii = DBHelper.GetIntVal("rez_idkategorii", row);
            _IdTerminu = DBHelper.GetIntVal("rez_idterminu", row);
            _Anulowana = DBHelper.GetDateTimeNullableVal("rez_anulowana", row);
            IdOdbiorcy = DBHelper.GetIntVal("rez_idodbiorcy", row);
            IdKlientaRezerwujacego = DBHelper.GetIntVal("rez_idklientarezerwujacego", row);
            IdNabywcy = DBHelper.GetIntVal("rez_idnabywcy", row);
            IdPlatnika = DBHelper.GetIntVal("rez_idplatnika", row);
            _PotwierdzicDo = DBHelper.GetDateTimeNullableVal("rez_potwierdzicdo", row);
            _Potwierdzona = DBHelper.GetDateTimeNullableVal("rez_potwierdzona", row);
            _IdJezykaKontaktu = DBHelper.GetIntVal("rez_idjezykakontaktu", row);
            _OsobaKontaktowa = DBHelper.GetStringVal("rez_osobakontaktowa", row);
            _BlokadaBiletow = DBHelper.GetBoolVal("rez_blokadabiletow", row);
            _IdPracownika = DBHelper.GetIntVal("rez_idpracownika", row);
            _Zarezerwowano = DBHelper.GetIntVal("rez_zarezerwowano", row);
            _Sprzedano = DBHelper.GetIntVal("rez_sprzedano", row);
            _Sprawdzono = DBHelper.GetIntVal("rez_sprawdzono", row);
            _ZwroconoKasa = DBHelper.GetIntVal("rez_zwrocono_kasa", row);
            _ZwroconoRezerwacja = DBHelper.GetIntVal("rez_zwrocono_rezerwacja", row);
            _Niewykupiono = DBHelper.GetIntVal("rez_niewykupiono", row);
            _Zamowiono = DBHelper.GetIntVal("rez_zamowiono", row);
            _FakturaVat = DBHelper.GetBoolVal("rez_fakturavat", row);
            _IdSesji = DBHelper.GetStringVal("rez_idsesji", row);
            _Uwagi = DBHelper.GetStringVal("rez_uwagi", row);
            _Identyfikator = DBHelper.GetStringVal("rez_identyfikator", row);
            _WykupicDo = DBHelper.GetDateTimeNullableVal("rez_wykupicdo", row);
            _Wykupiona = DBHelper.GetDateTimeNullableVal("rez_wykupiona", row);
            _DataWprowadzenia = DBHelper.GetDateTimeVal("rez_datawprowadzenia", row);
            _DataModyfikacji = DBHelper.GetDateTimeNullableVal("rez_datamodyfikacji", row);

            // Both values are parsed from serialized text columns and bound to the REZERWACJA
            // kartoteka kind.
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("rez_wartoscislownikow", row), KARTOTEKA_ENUM.REZERWACJA);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("rez_poladodatkowe", row), KARTOTEKA_ENUM.REZERWACJA);
        }

        #region Dostep do danych

        /// <summary>
        /// Uses a fresh empty filter, so the only conditions are the ones the overload below adds.
        /// </summary>
        public static RezerwacjaCollection GetDataDoSprzedazy()
        {
            return GetDataDoSprzedazy(DefaultFilter());
        }
        /// <summary>
        /// Adds conditions for not cancelled, category other than 1 and sorting by the kod_nazwa
        /// column straight into the caller's filter object, then runs GetData.
        /// </summary>
        public static RezerwacjaCollection GetDataDoSprzedazy(DBFilterData filter)
        {
            filter.Add("Anulowana", false);
            filter.Add("IdKategorii<>", 1);
            filter.Add("Sort", new SORTTYPE[] { SORTTYPE.REZERWUJACY });

            return GetData(filter);
        }



        /// <summary>
        /// An empty filter adds no conditions, so this returns all rows ordered by rez_id
        /// descending.
        /// </summary>
        public static RezerwacjaCollection GetData()
        {
            return GetData(DefaultFilter());
        }
        /// <summary>
        /// Builds one SELECT with joins, adds a WHERE condition for each recognized filter key,
        /// sets the order and maps each result row through the DataRow constructor.
        /// </summary>
        public static RezerwacjaCollection GetData(DBFilterData filter)
        {
            RezerwacjaCollection list = new RezerwacjaCollection();
            DBQueryBuilder Builder = new DBQueryBuilder();

            // The select list must cover every column the DataRow constructor and the Kontrahent,
            // Termin, Jezyk and Kraj parsers read from the row.
            Builder.AppendSelect("t_rezerwacje.*");
            Builder.AppendSelect(Termin.GetDataSQLSelect());
            Builder.AppendSelect("t_rezerwacjekategorie.*");
            Builder.AppendSelect("odbiorca.*");
            Builder.AppendSelect("odbiorcadane.*");
            Builder.AppendSelect("t_jezyki.*");
            Builder.AppendSelectFields(Jezyk.FieldList, "jezykrezerwacji", "rez_");
            Builder.AppendSelect("t_kontrahencikategorie.*");
            // The two copies of the country columns come from the recipient's main country and its
            // koresp_ country, separated by the prefix so they do not collide.
            Builder.AppendSelectFields(Kraj.FieldList, "t_kraje1", "");
            Builder.AppendSelectFields(Kraj.FieldList, "t_kraje2", "koresp_");


            Builder.AppendFrom("t_rezerwacje");
            // INNER JOIN to Termin means reservations without a matching term row are never
            // returned.
            Builder.AppendFrom(" INNER JOIN " + Termin.GetDataSQL("on rez_idterminu = ter_id"));
            Builder.AppendJoin("INNER JOIN t_rezerwacjekategorie ON t_rezerwacje.rez_idkategorii = t_rezerwacjekategorie.rek_id");
            Builder.AppendJoin("LEFT JOIN t_kontrahenci odbiorca ON odbiorca.kon_id = t_rezerwacje.rez_idodbiorcy");
            Builder.AppendJoin("LEFT JOIN t_kontrahencidane odbiorcadane ON odbiorca.kon_iddanych =     odbiorcadane.kod_id");

            // These aliases are not in the select list; they are joined so the search filters
            // below can match on the reserving client as well as the recipient.
            Builder.AppendJoin("LEFT JOIN t_kontrahenci klientrezerwujacy ON klientrezerwujacy.kon_id = t_rezerwacje.rez_idklientarezerwujacego");
            Builder.AppendJoin("LEFT JOIN t_kontrahencidane klientrezerwujacydane ON klientrezerwujacy.kon_iddanych =     klientrezerwujacydane.kod_id");

            Builder.AppendJoin("LEFT JOIN t_jezyki ON odbiorca.kon_idjezykakontaktu = t_jezyki.jez_id");
            Builder.AppendJoin("LEFT JOIN t_kontrahencikategorie ON odbiorca.kon_idkategorii =         t_kontrahencikategorie.kok_id");
            Builder.AppendJoin("LEFT JOIN t_kraje t_kraje1 ON odbiorcadane.kod_idkraju = t_kraje1.kra_id");
            Builder.AppendJoin("LEFT JOIN t_kraje t_kraje2 ON odbiorcadane.kod_kidkraju = t_kraje2.kra_id");
            Builder.AppendJoin("LEFT JOIN t_jezyki jezykrezerwacji ON t_rezerwacje.rez_idjezykakontaktu =         jezykrezerwacji.jez_id");
            // Sums mbl_ilosc per reservation into rez_zablokowano; as a LEFT JOIN, reservations
            // without block rows get NULL there instead of being dropped.
            Builder.AppendJoin("LEFT JOIN ( SELECT t_miejscablokady.mbl_idrezerwacji AS tmb_idrezerwacji, sum(t_miejscablokady.mbl_ilosc) AS rez_zablokowano FROM t_miejscablokady GROUP BY t_miejscablokady.mbl_idrezerwacji ) blokady ON t_rezerwacje.rez_id = blokady.tmb_idrezerwacji");
            Builder.AppendJoin("LEFT JOIN v_rezerwacjeblokady ON t_rezerwacje.rez_id =v_rezerwacjeblokady.rbl_idrezerwacji");


            #region Filter

            // Stays empty unless a Sort key is present, which is how the default ordering is
            // chosen after the loop.
            string Sort = string.Empty;

            // Each recognized key adds its own condition; keys not listed fall to the default
            // branch and are ignored silently.
            foreach (KeyValuePair<string, object> fe in filter)
            {
                switch (fe.Key)
                {
                    case "Id":
                        Builder.AppendWhere("rez_id = :IdRezerwacji");
                        Builder.SetParamValue("IdRezerwacji", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    // Takes a collection of ids and matches any of them through PostgreSQL's = ANY
                    // with an array parameter.
                    case "Id[]":
                        Builder.AppendWhere("rez_id =ANY( :IdRezerwacji )");
                        Builder.SetParamValue("IdRezerwacji", DBHelper.ParseIntArrayToDB(fe.Value));
                        break;
                    // Splits on commas and keeps only parts that parse as integers: "12,7,x" gives
                    // [12, 7] and an = ANY condition, "12" gives a plain equality, and text with
                    // no number adds no condition at all.
                    case "NumerSearch":
                        List<int> intList = new List<int>();
                        string[] strs = (fe.Value as string).Split(new char[] { ',' });
                        for (int x = 0; x < strs.Length; x++)
                        {
                            int y = 0;
                            if (Int32.TryParse(strs[x], out y))
                                intList.Add(y);
                        }
                        if (intList.Count == 1)
                        {
                            Builder.AppendWhere("rez_id = :IdRezerwacji");
                            Builder.SetParamValue("IdRezerwacji", DBHelper.ParseIntToDB(intList[0]));
                        }
                        else if (intList.Count > 1)
                        {
                            Builder.AppendWhere("rez_id =ANY( :IdRezerwacji )");
                            Builder.SetParamValue("IdRezerwacji", DBHelper.ParseIntArrayToDB(intList.ToArray()));
                        }
                        break;
                    case "IdKategorii":
                        Builder.AppendWhere("rez_idkategorii = :IdKategorii");
                        Builder.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    // Uses its own parameter name so it can be combined with an IdKategorii
                    // equality in the same query.
                    case "IdKategorii<>":
                        Builder.AppendWhere("rez_idkategorii <> :IdKategoriiWyklucz");
                        Builder.SetParamValue("IdKategoriiWyklucz", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    case "IdTerminu":
                        Builder.AppendWhere("rez_idterminu = :IdTerminu");
                        Builder.SetParamValue("IdTerminu", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    // Accepts a non-zero int or a List<int>: 5 gives an equality, [5, 8] gives =
                    // ANY, while 0 or an empty list adds no condition. The following id filters on
                    // Termin columns work the same way.
                    case "IdWydarzenia":
                        List<int> IdWydarzenia = new List<int>();
                        if (fe.Value is int && (int)fe.Value != 0)
                            IdWydarzenia.Add((int)fe.Value);
                        else if (fe.Value is List<int>)
                            IdWydarzenia = (fe.Value as List<int>);
                        if (IdWydarzenia.Count == 1)
                        {
                            Builder.AppendWhere("ter_idwydarzenia = :IdWydarzenia");
                            Builder.SetParamValue("IdWydarzenia", DBHelper.ParseIntToDB(IdWydarzenia[0]));
                        }
                        else if (IdWydarzenia.Count > 1)
                        {
                            Builder.AppendWhere("ter_idwydarzenia = ANY (:IdsWydarzenia)");
                            Builder.SetParamValue("IdsWydarzenia", DBHelper.ParseIntArrayToDB(IdWydarzenia));
                        }
                        break;
                    case "IdGrupyWydarzen":
                        List<int> IdGrupyWydarzen = new List<int>();
                        if (fe.Value is int && (int)fe.Value != 0)
                            IdGrupyWydarzen.Add((int)fe.Value);
                        else if (fe.Value is List<int>)
                            IdGrupyWydarzen = (fe.Value as List<int>);
                        if (IdGrupyWydarzen.Count == 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idgrupywydarzen = :IdGrupyWydarzen");
                            Builder.SetParamValue("IdGrupyWydarzen", DBHelper.ParseIntToDB(IdGrupyWydarzen[0]));
                        }
                        else if (IdGrupyWydarzen.Count > 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idgrupywydarzen = ANY (:IdsGrupyWydarzen)");
                            Builder.SetParamValue("IdsGrupyWydarzen", DBHelper.ParseIntArrayToDB(IdGrupyWydarzen));
                        }
                        break;
                    case "IdJezyka":
                        List<int> IdJezyka = new List<int>();
                        if (fe.Value is int && (int)fe.Value != 0)
                            IdJezyka.Add((int)fe.Value);
                        else if (fe.Value is List<int>)
                            IdJezyka = (fe.Value as List<int>);
                        if (IdJezyka.Count == 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idjezyka = :IdJezyka");
                            Builder.SetParamValue("IdJezyka", DBHelper.ParseIntToDB(IdJezyka[0]));
                        }
                        else if (IdJezyka.Count > 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idjezyka = ANY (:IdsJezyka)");
                            Builder.SetParamValue("IdsJezyka", DBHelper.ParseIntArrayToDB(IdJezyka));
                        }
                        break;
                    case "IdTematuWydarzenia":
                        List<int> IdTematyWydarzen = new List<int>();
                        if (fe.Value is int && (int)fe.Value != 0)
                            IdTematyWydarzen.Add((int)fe.Value);
                        else if (fe.Value is List<int>)
                            IdTematyWydarzen = (fe.Value as List<int>);
                        if (IdTematyWydarzen.Count == 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idtematuwydarzenia = :IdTematuWydarzenia");
                            Builder.SetParamValue("IdTematuWydarzenia", DBHelper.ParseIntToDB(IdTematyWydarzen[0]));
                        }
                        else if (IdTematyWydarzen.Count > 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idtematuwydarzenia = ANY (:IdsTematuWydarzenia)");
                            Builder.SetParamValue("IdsTematuWydarzenia", DBHelper.ParseIntArrayToDB(IdTematyWydarzen));
                        }
                        break;
                    case "IdLokalizacji":
                        List<int> IdLokalizacji = new List<int>();
                        if (fe.Value is int && (int)fe.Value != 0)
                            IdLokalizacji.Add((int)fe.Value);
                        else if (fe.Value is List<int>)
                            IdLokalizacji = (fe.Value as List<int>);
                        if (IdLokalizacji.Count == 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idlokalizacji = :IdLokalizacji");
                            Builder.SetParamValue("IdLokalizacji", DBHelper.ParseIntToDB(IdLokalizacji[0]));
                        }
                        else if (IdLokalizacji.Count > 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idlokalizacji = ANY (:IdsLokalizacji)");
                            Builder.SetParamValue("IdsLokalizacji", DBHelper.ParseIntArrayToDB(IdLokalizacji));
                        }
                        break;
                    case "IdObiektu":
                        List<int> IdObiektu = new List<int>();
                        if (fe.Value is int && (int)fe.Value != 0)
                            IdObiektu.Add((int)fe.Value);
                        else if (fe.Value is List<int>)
                            IdObiektu = (fe.Value as List<int>);
                        if (IdObiektu.Count == 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idobiektu = :IdObiektu");
                            Builder.SetParamValue("IdObiektu", DBHelper.ParseIntToDB(IdObiektu[0]));
                        }
                        else if (IdObiektu.Count > 1)
                        {
                            Builder.AppendWhere("t_terminy.ter_idobiektu = ANY (:IdsObiektu)");
                            Builder.SetParamValue("IdsObiektu", DBHelper.ParseIntArrayToDB(IdObiektu));
                        }
                        break;
                    // Compares dates only, so a term starting at any hour on the given day passes;
                    // the bound is inclusive.
                    case "DataOd":
                        Builder.AppendWhere("date(ter_od) >= date(:DataOd)");
                        Builder.SetParamValue("DataOd", DBHelper.ParseDateToDB(fe.Value));
                        break;
                    // Inclusive upper bound on the term start date, also compared by date only.
                    case "DataOdDo":
                        Builder.AppendWhere("date(ter_od) <= date(:DataOdDo)");
                        Builder.SetParamValue("DataOdDo", DBHelper.ParseDateToDB(fe.Value));
                        break;
                    case "MinZarezerwowane":
                        Builder.AppendWhere("rez_zarezerwowano >= :MinZarezerwowane");
                        Builder.SetParamValue("MinZarezerwowane", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    // The value is ignored; the presence of the key alone keeps terms whose end is
                    // now or later.
                    case "TerminyNiezakonczone":
                        Builder.AppendWhere("ter_do >= NOW()");
                        break;
                    // Splits the text on spaces into tokens; a column matches only if it contains
                    // every token, and a row matches if any listed column matches.
                    case "KontrahenciSearch":
                        string[] KontrahentFTSList = (fe.Value as string).Split(new char[] { ' ' });
                        List<string> FTSSearchDane = new List<string>(new string[] { "odbiorca.kon_symbol", "klientrezerwujacy.kon_symbol", "odbiorcadane.kod_nazwa", "klientrezerwujacydane.kod_nazwa", "odbiorca.kon_osobakontaktowa", "klientrezerwujacy.kon_osobakontaktowa", "rez_osobakontaktowa" });
                        List<string> SearchDaneL = new List<string>();
                        foreach (string FTSDane in FTSSearchDane)
                        {
                            List<string> SearchCloseList = new List<string>();
                            // For "ab cd" and one column this yields "column ILIKE
                            // :KontrahenciToken0 AND column ILIKE :KontrahenciToken1", and each
                            // such group is wrapped in parentheses.
                            for (int tokenIndex = 0; tokenIndex < KontrahentFTSList.Length; tokenIndex++)
                            {
                                SearchCloseList.Add(FTSDane + " ILIKE :KontrahenciToken" + tokenIndex + " ");
                            }
                            SearchDaneL.Add(" ( " + String.Join(" AND ", SearchCloseList.ToArray()) + " ) ");
                        }
                        // Each token becomes a %token% pattern; consecutive spaces give an empty
                        // token whose "%%" pattern matches any non-null value.
                        for (int tokenIndex = 0; tokenIndex < KontrahentFTSList.Length; tokenIndex++)
                        {
                            Builder.SetParamValue("KontrahenciToken" + tokenIndex, DBHelper.ParseStringToDB("%" + KontrahentFTSList[tokenIndex] + "%"));
                        }
                        // Besides the token groups, the whole unsplit text is matched against NIP
                        // search columns and the three e-mail columns.
                        Builder.AppendWhere(String.Join(" OR ", SearchDaneL.ToArray()) + " OR odbiorcadane.kod_nipsearch ILIKE :SearchNip OR klientrezerwujacydane.kod_nipsearch ILIKE :SearchNip "
                            + " OR rez_osobakontaktowaemail ILIKE :KontrahenciSearch OR odbiorca.kon_email ILIKE :KontrahenciSearch OR klientrezerwujacy.kon_email ILIKE :KontrahenciSearch ");
                        Builder.SetParamValue("KontrahenciSearch", DBHelper.ParseStringToDB("%" + fe.Value?.ToString() + "%"));
                        // Dashes are removed for the NIP match, so "123-456" is searched as
                        // "%123456%".
                        Builder.SetParamValue("SearchNip", DBHelper.ParseStringToDB("%" + (fe.Value as string).Replace("-", "") + "%"));
                        break;
                    // One pattern is matched against address and town of both the recipient and
                    // the reserving client.
                    case "KontrahenciAdresMiejscowosc":
                        Builder.AppendWhere(" odbiorcadane.kod_adres ILIKE :KontrahenciAdresMiejscowosc OR klientrezerwujacydane.kod_adres ILIKE :KontrahenciAdresMiejscowosc OR odbiorcadane.kod_miejscowosc ILIKE :KontrahenciAdresMiejscowosc OR klientrezerwujacydane.kod_miejscowosc ILIKE :KontrahenciAdresMiejscowosc");
                        Builder.SetParamValue("KontrahenciAdresMiejscowosc", DBHelper.ParseStringToDB("%" + fe.Value?.ToString() + "%"));
                        break;
                    // The id may belong to either the recipient or the reserving client.
                    case "KontrahenciNumer":
                        Builder.AppendWhere("rez_idodbiorcy = :KontrahenciNumer OR rez_idklientarezerwujacego = :KontrahenciNumer");
                        Builder.SetParamValue("KontrahenciNumer", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    // Finds reservations that have tickets on any position of the given document,
                    // going through the ticket rows of document positions.
                    case "IdDokumentu":
                        Builder.AppendWhere("rez_id IN (SELECT DISTINCT dpb_idrezerwacji FROM t_dokumentypozycjebilety inner join t_dokumentypozycje on dpb_idpozycjidokumentu = dop_id where dop_iddokumentu = :IdDokumentu)");
                        Builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(fe.Value));
                        break;
                    // The value must be a bool: true keeps only cancelled reservations
                    // (rez_anulowana set), false only active ones.
                    case "Anulowana":
                        if ((bool)fe.Value)
                        {
                            Builder.AppendWhere("rez_anulowana IS NOT NULL");
                        }
                        else
                        {
                            Builder.AppendWhere("rez_anulowana IS NULL");
                        }
                        break;
                    // The value must be a SORTTYPE array; keys are appended in array order, so the
                    // first element is the primary sort.
                    case "Sort":
                        // The leading constant expression lets every chosen key be appended with a
                        // leading comma; [TERMIN, ID_DESC] gives " 1 = 1 , ter_od , rez_id DESC".
                        Sort = " 1 = 1 ";
                        foreach (SORTTYPE val in (SORTTYPE[])fe.Value)
                        {
                            switch (val)
                            {
                                case SORTTYPE.ID:
                                    Sort += " , rez_id ";
                                    break;
                                case SORTTYPE.ID_DESC:
                                    Sort += " , rez_id DESC";
                                    break;
                                case SORTTYPE.TERMIN:
                                    Sort += " , ter_od ";
                                    break;
                                case SORTTYPE.TERMIN_DESC:
                                    Sort += " , ter_od DESC ";
                                    break;
                                case SORTTYPE.REZERWUJACY:
                                    Sort += " , kod_nazwa ";
                                    break;
                                case SORTTYPE.REZERWUJACY_DESC:
                                    Sort += " , kod_nazwa DESC ";
                                    break;
                            }
                        }

                        break;
                    default:
                        break;
                }
            }

            #endregion Filter

            // sprawdzenie, czy jest wstawione sortowanie. Jak nie ma, trzeba wstawić domyślne

            if (Sort.Length == 0)
            {
                // Default when no Sort key was given: newest ids first.
                Builder.AppendOrderBy("rez_id DESC");
            }
            else
            {
                Builder.AppendOrderBy(Sort);
            }

            string query = Builder.GetQuery();

            // The result table is named Rezerwacje; if the DataSet lacks that table the method
            // returns an empty collection.
            DataSet _DS = (DataSet)iDB.instance.Query(Builder.GetQuery(), "Rezerwacje").Result;
            if (_DS.Tables.Contains("Rezerwacje"))
            {
                foreach (DataRow rw in _DS.Tables["Rezerwacje"].Rows)
                {
                    Rezerwacja r = new Rezerwacja(rw);
                    list.Add(r);
                }
            }

            return list;
        }

        /// <summary>
        /// Goes through GetDataDoSprzedazy, so a cancelled reservation or one in category 1 yields
        /// null just like a missing id; any result count other than one also yields null.
        /// </summary>
        public static Rezerwacja GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            RezerwacjaCollection result = GetDataDoSprzedazy(filter);
            if (result.Count == 1)
                return result[0];
            return null;
        }

        /// <summary>
        /// A new empty filter each call, so callers can add keys without affecting other queries.
        /// </summary>
        public static DBFilterData DefaultFilter()
        {
            return new DBFilterData();
        }

        /// <summary>
        /// Replaces the cached documents through the Dokumenty setter with those filtered by this
        /// Id.
        /// </summary>
        public void LoadDokumenty()
        {
            DBFilterData filter = new DBFilterData();

            filter.Add("IdRezerwacji", Id);

            Dokumenty = AlraRel.iKSORIS.Common.Dokumenty.Dokument.GetData(filter);
        }

        /// <summary>
        /// Replaces the cached tickets through the Bilety setter; BiletyDoDruku is not reset, so it
        /// keeps what it derived earlier.
        /// </summary>
        public void LoadBilety()
        {
            DBFilterData filter = new DBFilterData();

            filter.Add("IdRezerwacji", Id);

            Bilety = Bilet.GetData(filter);
        }
        /// <summary>
        /// Reads this reservation's tickets with bil_status 0, joined to seat, seat group,
        /// price-list position, sector and participant data, ordered by bil_id.
        /// </summary>
        public void LoadBiletyZarezerwowane()
        {
            DBQueryBuilder builder = new DBQueryBuilder();

            builder.AppendFrom(" t_bilety ");
            builder.AppendJoin(" INNER JOIN t_miejsca ON t_bilety.bil_idmiejsca = t_miejsca.mie_id ");
            builder.AppendJoin(" INNER JOIN t_grupymiejsc ON t_bilety.bil_idgrupymiejsc = t_grupymiejsc.gmi_id ");
            builder.AppendJoin(" LEFT JOIN t_cennikipozycje ON t_bilety.bil_idpozycjicennika = t_cennikipozycje.cpo_id ");
            builder.AppendJoin(" LEFT JOIN t_sektory ON t_sektory.sek_id = t_miejsca.mie_idsektora ");
            builder.AppendJoin(" LEFT JOIN t_kontrahencidane ON bil_iddanychuczestnika = kod_id ");
            builder.AppendJoin(" LEFT JOIN t_kontrahenci ON kod_idkontrahenta = kon_id ");
            builder.AppendOrderBy(" bil_id ");

            // Only status 0 is kept here, a narrower set than the statuses used by BiletyDoDruku.
            builder.AppendWhere(" bil_idrezerwacji = :IdRezerwacji AND bil_status = 0 ");
            builder.SetParamValue("IdRezerwacji", DBHelper.ParseIntToDB(Id));

            string query = builder.GetQuery();

            DataSet _DS = (DataSet)iDB.instance.Query(builder.GetQuery(), "RezerwacjeBilety").Result;

            // Builds the collection from the RezerwacjeBilety table of the returned DataSet and
            // stores it directly in the field.
            _BiletyZarezerwowane = BiletCollection.GetFromDS(_DS, "RezerwacjeBilety");
        }
        /// <summary>
        /// Returns true when it finishes; failures come out as iKsorisException, either from
        /// printer messages or wrapped from TicketPrinterException.
        /// </summary>
        public bool DrukujBilety()
        {
            try
            {
                foreach (KeyValuePair<int, AlraRel.IKSORIS.Printers.ITicketPrinter> Drukarka in PrinterManager.TicketPrinters)
                {
                    // Clearing before and after each printer keeps tickets from one printer's run
                    // out of the next one's buffer.
                    Drukarka.Value.Clearbuffer();

                    List<int> WzorceDlaDrukarki = PrinterManager.GetWzorceDlaDrukarki(Drukarka.Key);

                    foreach (Bilet TempBilet in this.BiletyDoDruku)
                    {
                        // A ticket is sent to every printer whose templates include its price-list
                        // position's IdWzorcaWydruku, so it may print on several printers or on
                        // none.
                        if (WzorceDlaDrukarki.Contains(TempBilet.PozycjaCennika.IdWzorcaWydruku))
                        {
                            Drukarka.Value.AddTicketToPrintBuffer(TempBilet);
                        }
                    }
                    // Prints whatever the buffer holds, which may be nothing when no ticket
                    // matched this printer.
                    Drukarka.Value.PrintTickets(0, null);

                    Drukarka.Value.Clearbuffer();
                }

                // Logging and history use the same text and action and run only when there were
                // tickets to print, whether or not a printer matched them.
                if (this.BiletyDoDruku.Count > 0)
                {
                    string Identyfikator = "";
                   
                    Identyfikator = string.Format("Dodruk biletów do rezerwacji: {0}.",this.Id);

                    iDB.instance.LogujAkcje(Pracownik.Zalogowany.Id, Akcja.GetByName("rezerwacje", "wydruk_biletow").Id, Identyfikator);
                    DodajHistorie(Akcja.GetByName("rezerwacje", "wydruk_biletow").Id, Identyfikator);
                }
                
               

                // Any ticket message collected by PrinterManager turns into an exception; on that
                // path ClearTempMessages is not reached, so the messages remain.
                string message = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
                if (message.Length > 0)
                {
                    throw new iKsorisException(message, null);
                }
                PrinterManager.ClearTempMessages();
                return true;
            }
            catch (AlraRel.IKSORIS.Printers.TicketPrinterException eex)
            {
                // Keeps both the user message and the developer message and passes the original
                // exception as the inner one.
                throw new iKsorisException(eex.Message, eex.DeveloperMessage, eex);
            }
        }
        /// <summary>
        /// Asks the database function f_rezerwacje_czymoznasprzedac with this Id and availability
        /// 1; status 0 means true, any other status means false.
        /// </summary>
        public bool CzyMoznaSprzedac()
        {
            DBQueryBuilder Builder = new DBQueryBuilder();
            Builder.AppendSelect(" * ");
            Builder.AppendFrom("f_rezerwacje_czymoznasprzedac(:id_rezerwacji, :id_dostepnosci);");
            Builder.SetParamValue("id_rezerwacji", DBHelper.ParseIntToDB(this.Id));
            Builder.SetParamValue("id_dostepnosci", DBHelper.ParseIntToDB(1));
            string query = Builder.GetQuery();

            Dictionary<string, string> fieldTypes = new Dictionary<string, string>();
            fieldTypes.Add("komunikat", "string");

            DBDictionary _result = iDB.instance.Exec(query, fieldTypes);
            if (_result.GetIntValue("status") == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Auto-complete display text, taken from ToString.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// Builds the strings the auto-complete matches on: the Id, the full recipient name and
        /// each of its words, then the same for OsobaKontaktowa.
        /// </summary>
        public string[] MatchStrings
        {

            get
            {
                List<string> strL = new List<string>();
                strL.Add(this.Id.ToString());
                // For a name Firma "Abc" this adds the full name, Firma, "Abc" and also Abc
                // without quotes; single quotes are stripped the same way.
                if (_Odbiorca.Nazwa?.Length > 0)
                {
                    strL.Add(_Odbiorca.Nazwa);
                    string[] strList = _Odbiorca.Nazwa.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    for (int x = 0; x < strList.Length; x++)
                    {
                        strL.Add(strList[x]);
                        if (strList[x].Contains("\""))
                            strL.Add(strList[x].Replace("\"", ""));
                        if (strList[x].Contains("'"))
                            strL.Add(strList[x].Replace("'", ""));
                    }
                }
                // Unlike the name check above, this calls Length directly, so OsobaKontaktowa is
                // expected to be non-null.
                if (this.OsobaKontaktowa.Length > 0)
                {
                    strL.Add(OsobaKontaktowa);
                    string[] strList = OsobaKontaktowa.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    for (int x = 0; x < strList.Length; x++)
                    {
                        strL.Add(strList[x]);
                        if (strList[x].Contains("\""))
                            strL.Add(strList[x].Replace("\"", ""));
                        if (strList[x].Contains("'"))
                            strL.Add(strList[x].Replace("'", ""));
                    }
                }
                return strL.ToArray();
            }
        }

        /// <summary>
        /// Shows the Id and recipient name, plus one pending deadline when the reservation has no
        /// Wykupiona date.
        /// </summary>
        public override string ToString()
        {
            string TempString = "Rezerwacja : " + Id.ToString() + "; " + _Odbiorca.Nazwa;
            // Once Wykupiona is set no deadline is shown; otherwise WykupicDo wins over
            // PotwierdzicDo, and PotwierdzicDo appears only while Potwierdzona is empty.
            if (!this.Wykupiona.HasValue)
            {
                if (this.WykupicDo.HasValue)
                {
                    TempString += " (wykupić do: " + WykupicDo.Value.ToString(Config.DateFormat + " HH:mm") + ")";
                }
                else if (this.PotwierdzicDo.HasValue)
                {
                    if (!this.Potwierdzona.HasValue)
                    {
                        TempString += " (potwierdzić do: " + this.PotwierdzicDo.Value.ToString(Config.DateFormat + " HH:mm") + ")";
                    }
                }
            }
            return TempString;
        }

        /// <summary>
        /// Casts the argument to Rezerwacja, so it is meant only for comparing reservations,
        /// ordering them by Id.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.Id.CompareTo(((Rezerwacja)obj).Id);
        }
        /// <summary>
        /// Equality is by Id only, after a cast of the argument to Rezerwacja.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Id.Equals(((Rezerwacja)obj).Id);
        }
        /// <summary>
        /// Sort keys for the Sort filter; each maps in GetData to rez_id, ter_od or kod_nazwa,
        /// ascending or descending.
        /// </summary>
        public enum SORTTYPE
        {
            ID,
            ID_DESC,
            TERMIN,
            TERMIN_DESC,
            REZERWUJACY,
            REZERWUJACY_DESC,
        }
        #endregion Dostep do danych
    }
}
