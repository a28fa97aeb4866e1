/*
 * Maps rows of t_stanowiska, joined with t_magazyny, into Stanowisko objects and keeps shared and
 * lazily loaded state around them. GetData turns a DBFilterData into a filtered query and builds
 * one object per row. GetBySymbol, GetByModul and the cached Wszystkie list all go through
 * GetData, and GetDataById reads that cache. Each instance loads its related objects only on first
 * access and keeps them afterwards. The stn_konfiguracja text is parsed into XML when assigned,
 * and the GetKonfiguracja* methods read typed values from it by XPath, falling back to a default.
 */
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Kontrola;
using AlraRel.iKSORIS.Common.Stanowiska;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Stanowisko
    /// Miejsce w którym pracuje usługobiorca
    /// </summary>
    public class Stanowisko : BaseObject, IComboBoxItemFactory
    {
        /// <summary>
        /// Backing field for Aktualne. The setter rejects any non-null value whose IdFirmy is 0 by
        /// throwing iKsorisException, while null is accepted and clears it.
        /// </summary>
        private static Stanowisko _Aktualne;
        /// <summary>
        /// Aktualne stanowisko w programie.
        /// Używane tylko wtedy gdy na jednym stanowisku pracuje usługobiorca
        /// Z reguły oznacza stanowisko kasowe
        /// </summary>
        public static Stanowisko Aktualne { get { return _Aktualne; } set { if (value != null && value.IdFirmy == 0) throw new iKsorisException("Nieokreślona firma dla stanowiska"); _Aktualne = value; } }
       
        /// <summary>
        /// True once Aktualne holds a non-null Stanowisko.
        /// </summary>
        public static bool IsSet { get { return Aktualne != null; } }

        /// <summary>
        /// Shared cache of every row of t_stanowiska, active or not, because the getter loads it
        /// with an empty filter. Setting it to null makes the next read query the database again,
        /// which GetDataById relies on.
        /// </summary>
        protected static List<Stanowisko> _Wszystkie;
        public static List<Stanowisko> Wszystkie
        {
            get
            {
                if (_Wszystkie == null)
                    _Wszystkie = Stanowisko.GetData(new DBFilterData());
                return _Wszystkie;
            }
            set
            {
                _Wszystkie = value;
            }
        }



        /// <summary>
        /// Unikalnia identyfikacja przy pomocy un stringa
        /// </summary>
        public string Identyfikator { get; set; }

        public int IdMagazynu { get; set; }
        public string Symbol { get; set; }
        /// <summary>
        /// Typ stanowiska - użytkowane moduły - User, Client itd.
        /// </summary>
        public int IdModulu { get; set; }
        /// <summary>
        /// Firma związana ze Stanowiskiem
        /// </summary>
        public int IdFirmy { get; set; }
        /// <summary>
        /// Id panelu przycisków na stanowisku
        /// </summary>
        public int IdPaneluBocznego { get; set; }
        /// <summary>
        /// Id firmy wystawcy z możliwością nadpisania na stanowisku
        /// </summary>
        public int IdWystawcy { get; set; }
        /// <summary>
        /// Id dla danych zewnetrznych
        /// </summary>
        public string IdZewnetrzne { get; set; }

        /// <summary>
        /// Built in the row constructor from the same joined row, so it depends on the t_magazyny
        /// columns that the LEFT JOIN in GetData adds. When no warehouse row matches, those columns
        /// come back null.
        /// </summary>
        public Magazyn Magazyn { get; set; }

        public int IdDostepnosci { get; set; }



        /// <summary>
        /// Defaults to true, but the row constructor overwrites it with stn_aktywne.
        /// </summary>
        public bool Aktywne { get; set; } = true;
        #region Kasa

        /// <summary>
        /// A value of 0 means no entry point, and the Kasa_PunktKontroliWejscie getter then returns
        /// null without querying.
        /// </summary>
        public int Kasa_IdPunktuKontroliWejscie { get; set; }
        private PunktKontroli _Kasa_PunktKontroliWejscie;
        public PunktKontroli Kasa_PunktKontroliWejscie
        {
            get
            {
                // Loaded on first access and kept afterwards. Changing the id later does not clear
                // the cached object, and a lookup that returns null is retried on the next read.
                if (Kasa_IdPunktuKontroliWejscie != 0 && _Kasa_PunktKontroliWejscie == null)
                    _Kasa_PunktKontroliWejscie = PunktKontroli.GetDataById(Kasa_IdPunktuKontroliWejscie);
                return _Kasa_PunktKontroliWejscie;
            }
        }


        public int Kasa_IdPunktuKontroliWyjscie { get; set; }

        private PunktKontroli _Kasa_PunktKontroliWyjscie;
        public PunktKontroli Kasa_PunktKontroliWyjscie
        {
            get
            {
                // Same rule as the entry point: looked up once when the id is non-zero, then
                // reused.
                if (Kasa_IdPunktuKontroliWyjscie != 0 && _Kasa_PunktKontroliWyjscie == null)
                    _Kasa_PunktKontroliWyjscie = PunktKontroli.GetDataById(Kasa_IdPunktuKontroliWyjscie);
                return _Kasa_PunktKontroliWyjscie;
            }
        }

        public int IdStanowiskaKontroli { get; set; }

        private Stanowisko _StanowiskoKontroli;
        public Stanowisko StanowiskoKontroli
        {
            get
            {
                // Resolved through the shared Wszystkie cache via GetDataById. An id not in the
                // cache can trigger one full reload and still yield null.
                if (IdStanowiskaKontroli != 0 && _StanowiskoKontroli == null)
                    _StanowiskoKontroli = GetDataById(IdStanowiskaKontroli);
                return _StanowiskoKontroli;
            }
        }
        #endregion Kasa

        private string _Konfiguracja;
        public string Konfiguracja
        {
            get
            {
                return _Konfiguracja;
            }
            set
            {
                // Assigning the raw text also rebuilds KonfiguracjaXML. Null text, empty text, or
                // text that XDocument.Parse rejects leaves it null, which makes every
                // GetKonfiguracja* call return its default. Setting KonfiguracjaXML directly does
                // not change this string.
                _Konfiguracja = value;
                if (!String.IsNullOrEmpty(Konfiguracja))
                {
                    try
                    {
                        KonfiguracjaXML = XDocument.Parse(Konfiguracja);
                    }
                    catch
                    {
                        // Parse errors are swallowed here, so malformed configuration behaves
                        // exactly like no configuration.
                        KonfiguracjaXML = null;
                    }
                }
                else
                    KonfiguracjaXML = null;
            }
        }

        public XDocument KonfiguracjaXML { get; set; }

        private DaneFirmy _DaneFirmy;
        public DaneFirmy DaneFirmy
        {
            get
            {
                // Loaded from IdFirmy on first read unless a value was assigned through the
                // setter. If IdFirmy is 0 and nothing was assigned, the getter throws
                // iKsorisException instead of returning null.
                if (_DaneFirmy == null)
                {
                    if (IdFirmy == 0)
                        throw new iKsorisException("Nie ustawiona firma dla stanowiska");
                    _DaneFirmy = DaneFirmy.GetDataByIdFirmy(IdFirmy);
                }
                return _DaneFirmy;
            }
            set { _DaneFirmy = value; }
        }

        /// <summary>
        /// Firma będąca wystawcą dokumentów internetowych.
        /// Można ustawić dla stanowiska, jeżeli nie ustawiono zwraca dane firmy ustawionej dla stanowiska.
        /// </summary>
        private DaneFirmy _Wystawca;
        public DaneFirmy Wystawca
        {
            get
            { 
                if (_Wystawca == null)
                {
                    // A non-zero IdWystawcy overrides the issuer; otherwise IdFirmy is used. For
                    // example, IdWystawcy 0 with IdFirmy 5 loads company 5. Unlike DaneFirmy, this
                    // path does not check IdFirmy for 0.
                    if(IdWystawcy!=0)
                        _Wystawca = DaneFirmy.GetDataByIdFirmy(IdWystawcy);
                    else
                        _Wystawca = DaneFirmy.GetDataByIdFirmy(IdFirmy);
                }
                return _Wystawca;
            }
            set { _Wystawca = value; }
        }


        public UstawieniaStanowiskaJson Ustawienia { get; set; }

        private PanelPrzyciskow _PanelBoczny;
        public PanelPrzyciskow PanelBoczny
        {
            get
            {
                // Only positive panel ids are looked up, so 0 or a negative id leaves PanelBoczny
                // null.
                if (_PanelBoczny == null && IdPaneluBocznego > 0)
                    _PanelBoczny = PanelPrzyciskow.GetDataById(IdPaneluBocznego);
                return _PanelBoczny;
            }
        }

        /// <summary>
        /// Reads the global Config setting rather than anything stored on the station, so every
        /// instance reports the same value.
        /// </summary>
        public bool NieSprawdzajStanowMagazynowych { get { return Config.NieSprawdzajStanowMagazynowych; } }

        public Stanowisko(DataRow row)
        {
            Id = DBHelper.GetIntVal("stn_id", row);
            Identyfikator = DBHelper.GetStringVal("stn_identyfikator", row);
            Nazwa = DBHelper.GetStringVal("stn_nazwa", row);
            Symbol = DBHelper.GetStringVal("stn_symbol", row);
            IdMagazynu = DBHelper.GetIntVal("stn_idmagazynu", row);
            IdModulu = DBHelper.GetIntVal("stn_idmodulu", row);
            IdZewnetrzne = DBHelper.GetStringVal("stn_idzewnetrzne", row);
            IdDostepnosci = DBHelper.GetIntVal("stn_iddostepnosci", row);

            Kasa_IdPunktuKontroliWejscie = DBHelper.GetIntVal("stn_kontrola_iddomyslnegopunktukontroli", row);
            Kasa_IdPunktuKontroliWyjscie = DBHelper.GetIntVal("stn_kontrola_iddomyslnegopunktukontroli_wyjscie", row);
            IdStanowiskaKontroli = DBHelper.GetIntVal("stn_idstanowiskakontroli", row);
            Aktywne = DBHelper.GetBoolVal("stn_aktywne", row);
            // Setting Konfiguracja here also parses it into KonfiguracjaXML.
            Konfiguracja = DBHelper.GetStringVal("stn_konfiguracja", row);
            IdFirmy = DBHelper.GetIntVal("stn_idfirmy", row);
            IdWystawcy = DBHelper.GetIntVal("stn_idwystawcy", row);

            Magazyn = new Magazyn(row);

            string ustawienia= DBHelper.GetStringVal("stn_ustawienia", row);
            // Ustawienia is always assigned an object here, and SaveUstawienia reads its Json
            // without checking for null.
            Ustawienia = new UstawieniaStanowiskaJson(ustawienia);
            IdPaneluBocznego = DBHelper.GetIntVal("stn_idpanelubocznego", row);
        }


        public static List<Stanowisko> GetData(DBFilterData filter)
        {
            List<Stanowisko> data = new List<Stanowisko>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom("t_stanowiska");
            qb.AppendJoin(" LEFT JOIN t_magazyny ON stn_idmagazynu = mag_id ");

            qb.AppendOrderBy("stn_nazwa");

            // Each recognised key adds a condition or a limit, and unrecognised keys are ignored.
            // An empty filter returns every station ordered by stn_nazwa.
            foreach (KeyValuePair<string, object> pair in filter)
            {
                switch (pair.Key)
                {
                    case "Id": qb.AppendWhere(" stn_id = :Id ");
                        qb.AddParamName("Id", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    case "IdModulu": qb.AppendWhere(" stn_idmodulu = :IdModulu ");
                        qb.AddParamName("IdModulu", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    case "IdFirmy": qb.AppendWhere(" stn_idfirmy = :IdFirmy");
                        qb.AddParamName("IdFirmy", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    case "IdModulu[]":
                        // Matches any module id in the supplied array, binding the same :IdModulu
                        // parameter name as the single-value key.
                        qb.AppendWhere(" stn_idmodulu =ANY (:IdModulu) ");
                        qb.AddParamName("IdModulu", DBHelper.ParseIntArrayToDB(pair.Value));
                        break;
                    // Both sides are lowercased, so matching ignores case: a stored symbol K1 is
                    // found by k1.
                    case "Symbol": qb.AppendWhere(" lower(stn_symbol) = :Symbol ");
                        qb.AddParamName("Symbol", DBHelper.ParseStringToDB(pair.Value).ToLower());
                        break;
                    case "Limit":
                        // The value is cast straight to int, so it must be a boxed int. A long or
                        // a string throws InvalidCastException.
                        qb.SetLimit((int)pair.Value);
                        break;
                    case "Aktywne":
                        // The value is never read. The key alone restricts the result to active
                        // stations, even when it is false.
                        qb.AppendWhere(" stn_aktywne = true ");
                        break;
                }
            }
            string sqlSelect = qb.GetQuery(false);

            DataSet ds = (DataSet)iDB.instance.Query(sqlSelect, "Stanowiska").Result;
            if (ds.Tables.Contains("Stanowiska"))
            {
                foreach (DataRow row in ds.Tables["Stanowiska"].Rows)
                {
                    Stanowisko stanowisko = new Stanowisko(row);
                    data.Add(stanowisko);
                }
            }
            return data;
        }

        public static Stanowisko GetBySymbol(int idModulu, string symbol)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Aktywne", true);
            filter.Add("IdModulu", idModulu);
            filter.Add("Symbol", symbol);
            List<Stanowisko> list = GetData(filter);
            // Returns a station only when exactly one active station matches. No match and several
            // matches both yield null.
            if (list.Count == 1)
                return list[0];
            return null;
        }

        public static Stanowisko GetDataById(int id)
        {
            // Looks in the cached list first. On a miss it drops the cache and reloads all
            // stations once, so a station added after the cache was filled can still be found. A
            // second miss returns null, and every miss costs a full reload.
            var stanowisko = Wszystkie.FirstOrDefault(s => s.Id == id);
            if (stanowisko != null)
                return stanowisko;
            Stanowisko.Wszystkie = null;
            stanowisko = Wszystkie.FirstOrDefault(s => s.Id == id);
            return stanowisko;

        }

        public static Stanowisko GetByModul(int idModulu)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Aktywne", true);
            filter.Add("IdModulu", idModulu);
            // With a limit of 1, the result is the first active station of the module in stn_nazwa
            // order, or null when the module has none.
            filter.Add("Limit", 1);
            List<Stanowisko> list = GetData(filter);
            if (list.Count == 1)
                return list[0];
            return null;
        }


        /// <summary>
        /// Zwraca wartość w ścieżce z konfiguracji jeżeli brak zwraca wartość domyślną
        /// </summary>
        public string GetKonfiguracjaStringValue(string path, string defaultValue)
        {
            if (KonfiguracjaXML == null)
                return defaultValue;

            // The path is an XPath expression evaluated against the whole parsed configuration,
            // and only the first matching element is used.
            XElement xElement = KonfiguracjaXML.XPathSelectElement(path);
            if (xElement == null)
                return defaultValue;

            // A self-closing element such as <X/> counts as missing. An element written as <X></X>
            // is not IsEmpty, so it returns an empty string.
            if (xElement.IsEmpty)
                return defaultValue;

            return xElement.Value;
        }

        /// <summary>
        /// Zwraca wartość w ścieżce z konfiguracji jeżeli brak zwraca wartość domyślną
        /// </summary>
        public int GetKonfiguracjaIntValue(string path, int defaultValue)
        {
            if (KonfiguracjaXML == null)
                return defaultValue;

            XElement xElement = KonfiguracjaXML.XPathSelectElement(path);
            if (xElement == null)
                return defaultValue;
            if (xElement.IsEmpty)
                return defaultValue;

            int result = 0;
            // Text that does not parse falls back to the default: 12 gives 12, while abc gives
            // defaultValue.
            if (int.TryParse(xElement.Value, out result))
                return result;

            return defaultValue;
        }

        /// <summary>
        /// Zwraca wartość w ścieżce z konfiguracji jeżeli brak zwraca wartość domyślną
        /// </summary>
        public byte GetKonfiguracjaByteValue(string path, byte defaultValue)
        {
            if (KonfiguracjaXML == null)
                return defaultValue;

            XElement xElement = KonfiguracjaXML.XPathSelectElement(path);
            if (xElement == null)
                return defaultValue;
            if (xElement.IsEmpty)
                return defaultValue;

            byte result = 0;
            // byte.TryParse also rejects values outside 0 to 255, so 300 or -1 returns
            // defaultValue.
            if (byte.TryParse(xElement.Value, out result))
                return result;

            return defaultValue;
        }

        /// <summary>
        /// Zwraca wartość w ścieżce z konfiguracji jeżeli brak zwraca wartość domyślną
        /// </summary>
        public bool GetKonfiguracjaByteValue(string path, bool defaultValue)
        {
            if (KonfiguracjaXML == null)
                return defaultValue;

            XElement xElement = KonfiguracjaXML.XPathSelectElement(path);
            if (xElement == null)
                return defaultValue;
            if (xElement.IsEmpty)
                return defaultValue;

            // Only the exact texts true and 1 give true. Any other non-empty text, including True
            // or yes, gives false rather than defaultValue.
            return xElement.Value == "true" || xElement.Value == "1";
        }

        /// <summary>
        /// Zwraca wartość w ścieżce z konfiguracji jeżeli brak zwraca wartość domyślną
        /// </summary>
        public List<int> GetKonfiguracjaByteValue(string path, List<int> defaultValue)
        {
            if (KonfiguracjaXML == null)
                return defaultValue;

            // Unlike the single-value readers, this reads every element matching the path. When
            // nothing matches, the result is an empty list, not defaultValue.
            IEnumerable<XElement> list = KonfiguracjaXML.XPathSelectElements(path);
            if (list == null)
                return defaultValue;

            List<int> result = new List<int>();
            foreach (XElement element in list)
            {
                // Empty and non-numeric elements are skipped, so <v>1</v><v/><v>x</v><v>3</v>
                // yields 1 and 3.
                if (element.IsEmpty == false)
                {
                    int val = 0;
                    if (int.TryParse(element.Value, out val))
                        result.Add(val);
                }
            }
            return result;
        }

        public void SaveUstawienia()
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            // Writes only the Ustawienia JSON, through the database function
            // f_stanowiska_edytuj_ustawienia, passing null for the action and executor ids. This
            // method saves no other property of the station.
            qb.AppendFrom("f_stanowiska_edytuj_ustawienia(:IdAkcji, :IdWykonawcy, :IdStanowiska, :Ustawienia) ");
            qb.SetParamValue("IdAkcji", "null");
            qb.SetParamValue("IdWykonawcy", "null");
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(Id));
            qb.SetParamValue("Ustawienia", DBHelper.ParseStringToDB(Ustawienia.Json));

            string sqlSelect = qb.GetQuery(false);
            Dictionary<string, string> parametry = new Dictionary<string, string>();
            iDB.instance.Exec2(sqlSelect, parametry);
        }

        public ComboBoxItem GetComboBoxItem()
        {
            // Built from Nazwa and Id so stations can fill combo boxes.
            return new ComboBoxItem(Nazwa, Id);
        }
    }
}
