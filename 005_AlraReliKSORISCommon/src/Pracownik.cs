/*
 * Maps rows of t_pracownicy to Pracownik objects and loads them by filter. It also runs the login
 * flows through database functions and keeps the result in the static Zalogowany, which every
 * failure path resets to an empty PracownikZalogowany. Permissions for the current module are
 * loaded once into a nested dictionary keyed by kontroler and akcja, and HasUprawnienie reads from
 * it. Password changes run in a fixed order: CzyZmianaHasla, then SprawdzPoprawnoscHasla, then the
 * database call. Per-user XML settings are read lazily from Config.UserSettingsFileFullName and
 * written back by SaveSettings.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Configuration;
using AlraRel.Tools.Security;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Pracownicy;
using AlraRel.iKSORIS.Common.Pracownicy.Autoryzacje.Klient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common
{

    public class Pracownik : BaseObject
    {
        /// <summary>
        /// Called with the komunikat text when a login function returns status 3. Returning true
        /// makes the login run once more with wymus_logowanie set to true. Returning false lets the
        /// first result's id decide the outcome.
        /// </summary>
        public delegate bool LoginWarningDelegate(string message);

        /// <summary>
        /// Filled on the first read of Pracownicy and not reassigned anywhere else in this class,
        /// so later database changes are not seen until a subclass resets it.
        /// </summary>
        protected static List<Pracownik> _Pracownicy;
        /// <summary>
        /// Shared by all callers of the login methods. Each login path replaces it, either with the
        /// loaded user or with a fresh empty PracownikZalogowany on failure or exception.
        /// </summary>
        private static PracownikZalogowany _Zalogowany = new PracownikZalogowany();

        public static Pracownicy.PracownikZalogowany Zalogowany
        {
            get { return _Zalogowany; }
            set { _Zalogowany = value; }
        }
        /// <summary>
        /// An empty filter adds no WHERE clause, so the cache holds every row, active rows first.
        /// </summary>
        public static List<Pracownik> Pracownicy
        {
            get
            {
                if(_Pracownicy==null) _Pracownicy = GetData(new DBFilterData());
                return _Pracownicy;
            }
        }
        public string Identyfikator { get; set; }

        public string Symbol { get; set; }
        public string Imie { get; set; }
        public string Nazwisko { get; set; }

        /// <summary>
        /// The order depends on the static NazwiskoImieKolejnosc, shared by all instances: with
        /// Imie "X" and Nazwisko "Y" it gives "Y X" when the flag is true and "X Y" when it is
        /// false.
        /// </summary>
        public string ImieNazwisko
        {
            get
            {
                if (NazwiskoImieKolejnosc)
                    return Nazwisko + " " + Imie;
                else
                    return Imie + " " + Nazwisko;
            }
        }
        public string Login { get; set; }
        private string _HasloMD5;
        public static bool NazwiskoImieKolejnosc=false;
        public string HasloMD5
        {
            get { return _HasloMD5; }
            set { _HasloMD5 = value; }
        }
        public DateTime? OstatniaZmianaHasla { get; set; }
        public string Stanowisko { get; set; }
        public bool Kasjer{ get; set; }
        public bool Aktywny { get; set; }
        public int IdGrupy { get; set; }
        /// <summary>
        /// Read by LoadUprawnienia to build the group array. The parameterless constructor leaves
        /// it null, so such an object must have it set before permissions are loaded.
        /// </summary>
        public List<int> IdGrup { get; set; }
        public string IdZewnetrzne { get; set; }
        public string IdZewnetrzneProwizje { get; set; }
        public string NrKontaBankowego { get; set; }
        /// <summary>
        /// The parameterless constructor sets Id to 0, so an object built that way reports false.
        /// </summary>
        public bool IsZalogowany { get { return Id > 0; } }
        public List<int> PuleMiejsc { get; set; }
        public string PodwojnaAutentykacjaKlucz { get; set; }
		public bool WymaganaZmianaHasla { get; set; }
    
        private Autoryzacja _Autoryzacja;
        private XmlConfig _Settings;
        /// <summary>
        /// When the row did not carry joined pau_* columns, the value is fetched on first read. An
        /// IdAutoryzacji of 0 or less falls back to id 1, the same fallback the login and password
        /// checks use.
        /// </summary>
        public Autoryzacja Autoryzacja
        {
            get
            {
                if (_Autoryzacja == null)
                    _Autoryzacja = Autoryzacja.GetDataById(IdAutoryzacji > 0 ? IdAutoryzacji : 1);
                return _Autoryzacja; 
            }
            set { _Autoryzacja = value; }
        }

        /// <summary>
        /// Any exception while reading the file is swallowed and replaced by an empty XmlConfig, so
        /// this getter does not throw. The path is static config, so every instance reads the same
        /// file.
        /// </summary>
        public XmlConfig Settings
        {
            get
            {
                if (_Settings is null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(Config.UserSettingsFileFullName))
                            _Settings = new XmlConfig(Config.UserSettingsFileFullName, true);
                        else
                            _Settings = new XmlConfig();
                    }
                    catch
                    {
                        _Settings = new XmlConfig();
                    }
                }
                return _Settings;
            }
        }

        /// <summary>
        /// Passes true as GetBoolValue's argument. The setter changes the in-memory XmlConfig, and
        /// SaveSettings writes it to the file.
        /// </summary>
        public bool SettingIsPraworeczny
        {
            get
            {
                return Settings.Settings["Settings"]["IsPraworeczny"].GetBoolValue(true);
            }
            set
            {
                Settings.Settings["Settings"]["IsPraworeczny"].boolValue = value;
            }
        }
        public int IdAutoryzacji { get; set; }
        /// <summary>
        /// The getter ignores the base value and returns ImieNazwisko. A value assigned through the
        /// setter goes to the base class but is not returned by this getter.
        /// </summary>
        public override string Nazwa
        {
            get
            {
                return ImieNazwisko;
            } 
            set
            {
                base.Nazwa = value;
            }
        }
        /// <summary>
        /// Maps kontroler to akcja to a permission value. It is null until LoadUprawnienia runs,
        /// then cached for the object's life unless LoadUprawnienia is called again.
        /// </summary>
        private Dictionary<string, Dictionary<string, int>> _Uprawnienia;

        public Pracownik()
        {
            Id = 0;
        }
        /// <summary>
        /// Builds an instance from one row of GetData's query. pra_kasjer and pra_aktywny become
        /// true only for the value 1; any other number gives false.
        /// </summary>
        public Pracownik(DataRow row)
        {
            Id = DBHelper.GetIntVal("pra_id", row);
            Identyfikator = DBHelper.GetStringVal("pra_identyfikator", row);
            Symbol = DBHelper.GetStringVal("pra_symbol", row);
            Imie = DBHelper.GetStringVal("pra_imie", row);
            Nazwisko = DBHelper.GetStringVal("pra_nazwisko", row);
            Login = DBHelper.GetStringVal("pra_login", row);
            HasloMD5 = DBHelper.GetStringVal("pra_haslo", row);
            OstatniaZmianaHasla = DBHelper.GetDateTimeNullableVal("pra_ostatniazmianahasla", row);
            Kasjer = DBHelper.GetInt16Val("pra_kasjer", row) == 1;
            Aktywny = DBHelper.GetInt16Val("pra_aktywny", row) == 1;
            Stanowisko = DBHelper.GetStringVal("pra_stanowisko", row);
            IdGrupy = DBHelper.GetIntVal("pra_idgrupy", row);
            IdGrup = DBHelper.GetIntArrayVal("pra_idgrup", row).ToList();
            IdZewnetrzne = DBHelper.GetStringVal("pra_idzewnetrzne", row);
            NrKontaBankowego = DBHelper.GetStringVal("pra_nrkontabankowego", row);
            IdZewnetrzneProwizje = DBHelper.GetStringVal("pra_idzewnetrzneprowizje", row);
            IdAutoryzacji = DBHelper.GetIntVal("pra_idautoryzacji", row);
            PuleMiejsc = new List<int>(DBHelper.GetIntArrayVal("pra_pulemiejsc", row));
            PodwojnaAutentykacjaKlucz = DBHelper.GetStringVal("pra_podwojna_autentykacja_klucz", row);
            WymaganaZmianaHasla = DBHelper.GetBoolVal("pra_wymagana_zmiana_hasla", row);
            // A positive pau_id means the query joined the authorization tables, which the
            // "Autoryzacja" filter key does, so the object is built from the same row. Otherwise
            // the Autoryzacja getter fetches it later.
            if (DBHelper.GetIntVal("pau_id", row) > 0) Autoryzacja = new Autoryzacja(row);
        
        }
        /// <summary>
        /// Translates each known filter key into a join or WHERE clause and ignores unknown keys.
        /// Kasjer, Aktywny and Personel cast their value to bool, so a non-bool value throws
        /// InvalidCastException. A missing result table yields an empty collection.
        /// </summary>
        public static PracownikCollection GetData(DBFilterData filter)
        {
            PracownikCollection result = new PracownikCollection();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_pracownicy");
            // Active rows sort before inactive ones, then rows sort by surname, given name and id,
            // so duplicate names keep a stable order.
            qb.AppendOrderBy("pra_aktywny desc,pra_nazwisko,pra_imie,pra_id");
            
            
            foreach(var item in filter)
            {
                switch(item.Key)
                {
                    case "Login":
                        qb.AppendWhere("pra_login = :Login");
                        qb.SetParamValue("Login", DBHelper.ParseStringToDB(item.Value));
                        break;
                    case "Kasjer":
                        if ((bool)item.Value) qb.AppendWhere("pra_kasjer = 1");
                        else qb.AppendWhere("pra_kasjer = 0");
                        break;
                    case "Aktywny":
                        if ((bool)item.Value) qb.AppendWhere("pra_aktywny = 1");
                        else qb.AppendWhere("pra_aktywny = 0");
                        break;
                    case "Personel":
                        if ((bool)item.Value) qb.AppendWhere("pra_personel = TRUE");
                        else qb.AppendWhere("pra_personel = FALSE");
                        break;
                    // The Id and Id[] keys bind the same :IdPracownika parameter name.
                    case "Id":
                        qb.AppendWhere("pra_id = :IdPracownika");
                        qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(item.Value));
                        break;
                    // Only the presence of this key matters; its value is not read. The joins add
                    // the pau_* and pat_* columns that the row constructor checks through pau_id.
                    case "Autoryzacja":
                        qb.AppendJoin("LEFT JOIN t_pracownicyautoryzacje ON pra_idautoryzacji = pau_id ");
                        qb.AppendJoin("LEFT JOIN t_pracownicyautoryzacjetypy ON pau_idtypu = pat_id");
                        break;
                    // Matches any id in the array, using PostgreSQL's = ANY on the parameter built
                    // by ParseIntArrayToDB.
                    case "Id[]":
                        qb.AppendWhere("pra_id =ANY(:IdPracownika)");
                        qb.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(item.Value));
                        break;
                }

            }
            qb.GetQuery(false);
            var r = iDB.instance.Query(qb.GetQuery(false), "Pracownicy");
            DataSet ds = (DataSet)r.Result;
            if (ds.Tables.Contains("Pracownicy"))
            {
                foreach (DataRow dr in ds.Tables["Pracownicy"].Rows)
                {
                    Pracownik p = new Pracownik(dr);
                    result.Add(p);
                }
            }
            return result;
        }
        /// <summary>
        /// Loads one row together with its joined authorization data. Returns null unless exactly
        /// one row comes back, so an unknown id gives null.
        /// </summary>
        public static Pracownik GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            filter.Add("Autoryzacja", true);
            PracownikCollection result = GetData(filter);
            if (result.Count == 1) return result[0];
            else return null;
        }
        /// <summary>
        /// COALESCE turns a NULL pra_idautoryzacji into 0, and a null scalar, such as when no row
        /// matches, also gives 0. The caller replaces 0 with 1. The (int) cast needs the scalar to
        /// arrive as Int32.
        /// </summary>
        private static int SprawdzIdAutoryzacji(string login)
        {
            object value = iDB.instance.ExecScalar(
                "SELECT COALESCE(pra_idautoryzacji,0) FROM t_pracownicy WHERE pra_login = " +
                DBHelper.ParseStringToDB(login));
            if (value==null) return 0;
            else return (int)value;
        }
        /// <summary>
        /// The public entry always starts unforced. A forced login only happens through the warning
        /// callback's retry.
        /// </summary>
        public static Pracownik LoginUser(string login, string haslo, LoginWarningDelegate loginWarningFunction)
        {
            return LoginUser( login,  haslo,  loginWarningFunction, false);
        }
        /// <summary>
        /// Picks the login method from the Typ.Id of the employee's authorization record. Type 1
        /// checks the password in the database function. Type 2 calls
        /// PracownikAutoryzacjaClientLDAP.Autoryzuj, ignores its return value, and continues to
        /// AutoryzacjaZewnetrzna with an empty identifier unless Autoryzuj throws. Any exception
        /// resets Zalogowany and is rethrown with its stack intact.
        /// </summary>
        private static Pracownik LoginUser(string login, string haslo, LoginWarningDelegate loginWarningFunction,bool wymuslogowanie)
        {
            try
            {
                int idAutoryzacji = SprawdzIdAutoryzacji(login);
                if (idAutoryzacji == 0) idAutoryzacji = 1;
                Autoryzacja autoryzacja = Autoryzacja.GetDataById(idAutoryzacji);
                switch (autoryzacja.Typ.Id)
                {
                    case 1:
                        return AutoryzacjaIKSORIS(login, haslo, loginWarningFunction, wymuslogowanie);
                    case 2:
                        PracownikAutoryzacjaClientLDAP pracownikAutoryzacjaClient = new PracownikAutoryzacjaClientLDAP(autoryzacja);
                        pracownikAutoryzacjaClient.Autoryzuj(login, haslo);
                        return AutoryzacjaZewnetrzna(login, "", loginWarningFunction, wymuslogowanie);
                    default:
                        throw new iKsorisException("Błędna metoda autoryzacji");
                }
            }
            catch (Exception ex)
            {
                Zalogowany = new PracownikZalogowany();
                throw;
            }
        }

        /// <summary>
        /// Calls f_pracownicy_zaloguj with the "index/logowanie" action id and the password passed
        /// through MD5ServiceProvider.Compute, then sets Zalogowany from the returned id. Only
        /// Config.ID_MODULU 1 sends the current Stanowisko id and the caller's force flag; other
        /// modules send the literal null and false.
        /// </summary>
        private static Pracownik AutoryzacjaIKSORIS(string login, string haslo, LoginWarningDelegate loginWarningFunction, bool wymuslogowanie)
        {
            try
            {
                DBQueryBuilder qb = new DBQueryBuilder();
                qb.AppendSelect(" * ");
                qb.AppendFrom("  f_pracownicy_zaloguj(id_akcji := :IdAkcji, login := :login, haslo := :haslo," +
                    "id_stanowiska := :id_stanowiska, id_modulu := :id_modulu,wymus_logowanie := :wymus_logowanie) ");
                qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("index", "logowanie").Id));
                qb.SetParamValue("login", DBHelper.ParseStringToDB(login));
                qb.SetParamValue("haslo", DBHelper.ParseStringToDB(MD5ServiceProvider.Compute(haslo)));
                if (Config.ID_MODULU == 1)
                    qb.SetParamValue("id_stanowiska", DBHelper.ParseIntToDB(AlraRel.iKSORIS.Common.Stanowisko.Aktualne.Id));
                else
                    qb.SetParamValue("id_stanowiska", "null");
                qb.SetParamValue("id_modulu", DBHelper.ParseIntToDB(Config.ID_MODULU));
                if (Config.ID_MODULU == 1)
                    qb.SetParamValue("wymus_logowanie", DBHelper.ParseBoolToDB(wymuslogowanie));
                else
                    qb.SetParamValue("wymus_logowanie", DBHelper.ParseBoolToDB(false));
                string query = qb.GetQuery(false);
                Dictionary<string, string> returns = new Dictionary<string, string>();
                returns.Add("komunikat", "string");
                returns.Add("id", "int");
                DBResultDictionary result = iDB.instance.Exec(query, returns);
                // On status 3 with a callback that returns true, the retry passes a null callback
                // and forced true. If the retry gets status 3 again, it takes the else branch and
                // returns an empty user, so there is at most one retry.
                if (result.GetIntValue("status") == 3)
                {
                    if (loginWarningFunction != null)
                    {
                        if (loginWarningFunction(result.GetStringValue("komunikat")))
                            return AutoryzacjaIKSORIS(login, haslo, null, true);
                    }
                    else
                    {
                        Zalogowany = new PracownikZalogowany();
                        return Zalogowany;
                    }
                }
                // A positive id loads the full logged-in record; 0 or less leaves an empty one.
                // The returned object is the same instance now held in Zalogowany.
                int id = result.GetIntValue("id");
                if (id > 0)
                    Zalogowany = PracownikZalogowany.GetDataById(id);
                else
                    Zalogowany = new PracownikZalogowany();
                return Zalogowany;
            }
            catch (Exception ex)
            {
                Zalogowany = new PracownikZalogowany();
                throw;
            }
        }

        /// <summary>
        /// Logs in with an external identifier instead of a password, using the same status 3 and
        /// retry handling as the password path.
        /// </summary>
        public static Pracownik LoginUserExternal(string login, string autentykacja_zewnetrzna_identyfikator, LoginWarningDelegate loginWarningFunction)
        {
            return AutoryzacjaZewnetrzna(login, autentykacja_zewnetrzna_identyfikator, loginWarningFunction, false);
        }
        /// <summary>
        /// Mirrors AutoryzacjaIKSORIS step for step, but calls f_pracownicy_zaloguj_bezautoryzacji
        /// and passes autentykacja_zewnetrzna_identyfikator in place of a password hash. The LDAP
        /// branch reaches it with an empty identifier.
        /// </summary>
        private static Pracownik AutoryzacjaZewnetrzna(string login, string autentykacja_zewnetrzna_identyfikator, LoginWarningDelegate loginWarningFunction, bool wymuslogowanie)
        {
            try
            {
                DBQueryBuilder qb = new DBQueryBuilder();
                qb.AppendSelect(" * ");
                qb.AppendFrom("  f_pracownicy_zaloguj_bezautoryzacji(id_akcji := :IdAkcji, login := :login, autentykacja_zewnetrzna_identyfikator := :autentykacja_zewnetrzna_identyfikator," +
                    " id_stanowiska := :id_stanowiska, id_modulu := :id_modulu,wymus_logowanie := :wymus_logowanie) ");
                qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("index", "logowanie").Id));
                qb.SetParamValue("login", DBHelper.ParseStringToDB(login));
                qb.SetParamValue("autentykacja_zewnetrzna_identyfikator", DBHelper.ParseStringToDB(autentykacja_zewnetrzna_identyfikator));
                if (Config.ID_MODULU == 1)
                    qb.SetParamValue("id_stanowiska", DBHelper.ParseIntToDB(AlraRel.iKSORIS.Common.Stanowisko.Aktualne.Id));
                else
                    qb.SetParamValue("id_stanowiska", "null");
                qb.SetParamValue("id_modulu", DBHelper.ParseIntToDB(Config.ID_MODULU));
                if (Config.ID_MODULU == 1)
                    qb.SetParamValue("wymus_logowanie", DBHelper.ParseBoolToDB(wymuslogowanie));
                else
                    qb.SetParamValue("wymus_logowanie", DBHelper.ParseBoolToDB(false));
                string query = qb.GetQuery(false);
                Dictionary<string, string> returns = new Dictionary<string, string>();
                returns.Add("komunikat", "string");
                returns.Add("id", "int");
                DBResultDictionary result = iDB.instance.Exec(query, returns);
                if (result.GetIntValue("status") == 3)
                {
                    if (loginWarningFunction != null)
                    {
                        if (loginWarningFunction(result.GetStringValue("komunikat")))
                            return AutoryzacjaZewnetrzna(login, autentykacja_zewnetrzna_identyfikator, null, true);
                    }
                    else
                    {
                        Zalogowany = new PracownikZalogowany();
                        return Zalogowany;
                    }
                }
                int id = result.GetIntValue("id");
                if (id > 0)
                    Zalogowany = PracownikZalogowany.GetDataById(id);
                else
                    Zalogowany = new PracownikZalogowany();
                return Zalogowany;
            }
            catch (Exception ex)
            {
                Zalogowany = new PracownikZalogowany();
                throw;
            }
        }
        /// <summary>
        /// Sends the current Zalogowany.Id, the action ids, a second login and hashed password, and
        /// a description to f_pracownicy_autoryzuj_operacje. The result dictionary is discarded, so
        /// nothing about the outcome is returned. akcje must not be null, because ToArray is called
        /// on it.
        /// </summary>
        public static void AutoryzacjaOperacji(List<int> akcje, string login, string haslo, string opis)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom("  f_pracownicy_autoryzuj_operacje(:IdPracownika, :Akcje, :Login, :Haslo, :Opis) ");
            qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(Zalogowany.Id));
            qb.SetParamValue("Akcje", DBHelper.ParseIntArrayToDB(akcje.ToArray()));
            qb.SetParamValue("Login", DBHelper.ParseStringToDB(login));
            qb.SetParamValue("Haslo", DBHelper.ParseStringToDB(MD5ServiceProvider.Compute(haslo)));
            qb.SetParamValue("Opis", DBHelper.ParseStringToDB(opis));
            string query = qb.GetQuery(false);
            Dictionary<string, string> returns = new Dictionary<string, string>();
            returns.Add("komunikat", "string");
            returns.Add("id_logow", "int[]");
            iDB.instance.Exec(query, returns);
        }
        public override bool IsActive()
        {
            return Aktywny;
        }
        /// <summary>
        /// Rebuilds the permission map for the actions of Config.NAZWA_MODULU. It combines the
        /// highest group value over IdGrup with this employee's own t_akcjeuprawnienia row. Rows
        /// whose akc_uprawnienie is neither 1 nor 2 are skipped, so those actions stay absent from
        /// the map.
        /// </summary>
        public void LoadUprawnienia()
        {
            _Uprawnienia = new Dictionary<string, Dictionary<string, int>>();

             DBQueryBuilder qb = new DBQueryBuilder();
            // Example: an action with akc_uprawnienie 2, a group maximum of 1 and an employee row
            // of 0 gives 0, so the employee's row overrides the groups. With no group row (NULL)
            // and an employee row of 1, the result is 1. With neither row, the result is 0.
            qb.AppendSelect(" akc_modul,\r\n" +
                "            akc_kontroler,\r\n" +
                "            akc_akcja,\r\n" +
                "            akc_uprawnienie,\r\n" +
                "            CASE\r\n" +
                "                 WHEN akc_uprawnienie=1 THEN 1\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup>0 AND aup_uprawnienie>0 THEN aup_uprawnienie\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup>0 AND aup_uprawnienie=0 THEN 0\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup=0 AND aup_uprawnienie>0 THEN aup_uprawnienie\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup=0 AND aup_uprawnienie=0 THEN 0\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup IS NULL AND aup_uprawnienie IS NOT NULL THEN aup_uprawnienie\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup IS NOT NULL AND aup_uprawnienie IS NULL THEN grupy_sumy.uprawnienia_grup\r\n" +
                "                 WHEN grupy_sumy.uprawnienia_grup IS NULL AND aup_uprawnienie IS NULL THEN 0\r\n" +
                "          END as uprawnienie ");
            qb.AppendFrom("t_akcje");
            // Takes the MAX over all groups listed in IdGrup. An empty list gives an empty array,
            // so no group rows match and uprawnienia_grup is NULL.
            qb.AppendJoin(
                "  LEFT JOIN (\r\n" +
                "                SELECT\r\n" +
                "                    aug_idakcji as id_akcji,\r\n" +
                "                    MAX(aug_uprawnienie) as uprawnienia_grup\r\n" +
                "                FROM t_akcjeuprawnieniagrup\r\n" +
                "                WHERE aug_idgrupy = ANY(ARRAY[" + string.Join(",", IdGrup) + "]::INTEGER[])\r\n" +
                "                GROUP BY aug_idakcji\r\n" +
                "            ) grupy_sumy ON grupy_sumy.id_akcji = akc_id  ");
            // For actions with akc_uprawnienie 1, rows of any employee join. This can yield
            // several rows for one action; SetUprawnienie overwrites, so the last row wins, and
            // the CASE gives 1 for all of them anyway.
            qb.AppendJoin(" LEFT JOIN t_akcjeuprawnienia ON t_akcje.akc_id = t_akcjeuprawnienia.aup_idakcji AND ( aup_idpracownika=:IdPracownika OR akc_uprawnienie = 1)  ");
            qb.AppendWhere(" akc_modul = :Modul ");
            qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(Id));
            qb.SetParamValue("Modul", DBHelper.ParseStringToDB(Config.NAZWA_MODULU));
            qb.GetQuery(false);
            var r = iDB.instance.Query(qb.GetQuery(false), "Uprawnienia");
            DataSet ds = (DataSet)r.Result;
            if (ds.Tables.Contains("Uprawnienia"))
            {
                foreach (DataRow dr in ds.Tables["Uprawnienia"].Rows)
                {
                    // A value of 1 is stored as 1 without looking at the computed column; a value
                    // of 2 stores the CASE result.
                    if (DBHelper.GetInt16Val("akc_uprawnienie", dr) == 1)
                        SetUprawnienie(DBHelper.GetStringVal("akc_kontroler", dr), DBHelper.GetStringVal("akc_akcja", dr), 1);
                    else if (DBHelper.GetInt16Val("akc_uprawnienie", dr) == 2)
                    SetUprawnienie(DBHelper.GetStringVal("akc_kontroler", dr), DBHelper.GetStringVal("akc_akcja", dr), DBHelper.GetIntVal("uprawnienie", dr));
                }
            }
        }
        /// <summary>
        /// True only when the stored value is exactly 1. A computed value of 2 or 0 returns false,
        /// and so does a missing kontroler or akcja.
        /// </summary>
        public bool HasUprawnienie(string kontroler, string akcja)
        {
            if (_Uprawnienia == null) LoadUprawnienia();
            if (!_Uprawnienia.ContainsKey(kontroler)) return false;
            if (!_Uprawnienia[kontroler].ContainsKey(akcja)) return false;
            else return _Uprawnienia[kontroler][akcja] == 1;
        }
        /// <summary>
        /// True when any akcja under the kontroler was stored, even one whose value is 0.
        /// </summary>
        public bool HasUprawnienie(string kontroler)
        {
            if (_Uprawnienia == null) LoadUprawnienia();
            if (!_Uprawnienia.ContainsKey(kontroler)) return false;
            else return true;
            
        }
        
        /// <summary>
        /// Does nothing when no settings path is configured. Otherwise it saves the current
        /// Settings, creating an empty config first if none was read.
        /// </summary>
        public void SaveSettings()
        {
            if (!string.IsNullOrEmpty(Config.UserSettingsFileFullName))
            {
                Settings.Save(Config.UserSettingsFileFullName);
            }
        }
        /// <summary>
        /// With throwWarnings false, any exception, including one thrown while permissions or
        /// Autoryzacja load lazily, is swallowed and false is returned.
        /// </summary>
        public bool CzyZmianaHasla(bool throwWarnings=true)
        {
            try
            {
                // The zmiana-hasla permission is accepted under either "index" or "opcje", the
                // same two names ZmienHaslo picks its action id from.
                if (!HasUprawnienie("index", "zmiana-hasla") && !HasUprawnienie("opcje", "zmiana-hasla"))
                    throw new iKsorisException("Brak uprawnień do zmiany hasła");
                if (!Autoryzacja.Typ.PolitykaHasel)
                    throw new iKsorisException("Brak możliwości zmiany hasła dla autoryzacji zewnętrznej");
                return true;
            }
            catch
            {
                if (throwWarnings)
                    throw;
                else
                    return false;
            }
            
           
        }
        /// <summary>
        /// Fetches the authorization record afresh instead of using the cached Autoryzacja
        /// property, and reads autoryzacja.PolitykaHasel, whereas CzyZmianaHasla reads
        /// Typ.PolitykaHasel. The first failed rule throws, in the order whitespace, length, upper
        /// case, lower case, digits, special characters.
        /// </summary>
        protected void SprawdzPoprawnoscHasla(string haslo)
        {
            Autoryzacja autoryzacja = Autoryzacja.GetDataById(IdAutoryzacji > 0 ? IdAutoryzacji : 1);
            if (!autoryzacja.PolitykaHasel) return;
            if (!checkSpace(haslo))
                throw new iKsorisException("Hasło nie spełnia kryteriów - spacje");
            if (autoryzacja.HaslaMinimalnaDlugosc > 0 && haslo.Length < autoryzacja.HaslaMinimalnaDlugosc)
                throw new iKsorisException("Hasło nie spełnia kryteriów - minimalna długość");
            // A password unchanged by ToLower has no character with an upper-case form: "abc1!"
            // fails, and so does an all-digit "1234", which also fails the lower-case rule below.
            if (autoryzacja.HaslaWielkieLitery && haslo.ToLower() == haslo) //nie ma wielkich
                throw new iKsorisException("Hasło nie spełnia kryteriów - wielkie litery");
            if (autoryzacja.HaslaMaleLitery && haslo.ToUpper() == haslo)
                throw new iKsorisException("Hasło nie spełnia kryteriów - małe litery");
            if (autoryzacja.HaslaCyfry && !checkDigits(haslo))
                throw new iKsorisException("Hasło nie spełnia kryteriów - cyfry");
            if (autoryzacja.HaslaZnakiSpecjalne && !checkSpecChars(haslo))
                throw new iKsorisException("Hasło nie spełnia kryteriów - znaki specjalne");

        }
        /// <summary>
        /// \s also matches tabs and line breaks, so any whitespace, not just spaces, rejects the
        /// password. A null password makes Regex.Match throw ArgumentNullException.
        /// </summary>
        private static bool checkSpace(string password)
        {
            var regex = new Regex(@"(\s)+"); // czy ma spacje
            if (regex.Match(password).Success)
                return false;
            return true;
        }
        /// <summary>
        /// In .NET, \d matches any Unicode decimal digit, not only 0 to 9.
        /// </summary>
        private static bool checkDigits(string password)
        {
            var regex = new Regex(@"(\d)+"); // czy ma cyfre
            if (regex.Match(password).Success)
                return true;
            return false;
           
        }
        /// <summary>
        /// Any character outside ASCII letters and digits counts as special, including non-ASCII
        /// letters such as "ą". An empty string matches the pattern and returns false.
        /// </summary>
        private static bool checkSpecChars(string password)
        {
            var regex = new Regex("^[a-zA-Z0-9]*$"); // zeby mial znaki specjalne
            if (regex.IsMatch(password))
                return false;
           
            return true;
        }
        /// <summary>
        /// Passes this object's Id as both the executor and the target, and the literal null as the
        /// action id. No return columns are registered.
        /// </summary>
        protected void UstawKluczPodwojnejAutentykacji(string klucz)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(" f_pracownicy_podwojnaautentykacja_klucz(:IdAkcji, :IdWykonawcy, :IdPracownika, :Klucz); ");
            qb.SetParamValue("IdAkcji", "null");
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Id));
            qb.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Id));
            qb.SetParamValue("Klucz", DBHelper.ParseStringToDB(klucz));
            string query = qb.GetQuery(false);
            Dictionary<string, string> returns = new Dictionary<string, string>();
            iDB.instance.Exec2(query, returns);
        }
        /// <summary>
        /// Only the target Id is sent; the executor and the action are the literal null.
        /// </summary>
        public  void ResetHasla() 
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(" f_pracownicy_resethasla(:IdAkcji, :IdWykonawcy, :IdPracownika); ");
            qb.SetParamValue("IdAkcji", "null");
            qb.SetParamValue("IdWykonawcy", "null");
            qb.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Id));
            string query = qb.GetQuery(false);
            Dictionary<string, string> returns = new Dictionary<string, string>();
            iDB.instance.Exec2(query, returns);
        }
        /// <summary>
        /// Runs the permission and policy checks with throwWarnings at its default of true, then
        /// the strength checks, before any database call, so a rejected password never reaches
        /// f_pracownicy_zmienhaslo. Both passwords are passed through MD5ServiceProvider.Compute.
        /// </summary>
        public void ZmienHaslo(string stareHaslo, string noweHaslo)
        {
            try
            {
                CzyZmianaHasla();
                SprawdzPoprawnoscHasla(noweHaslo);
                // Config.ID_MODULU 10 uses the "opcje" action and every other module uses "index",
                // matching the two permissions checked in CzyZmianaHasla.
                int idAkcji = Config.ID_MODULU==10?
                    Akcja.GetByName("opcje", "zmiana-hasla").Id:
                    Akcja.GetByName("index", "zmiana-hasla").Id;
                DBQueryBuilder qb = new DBQueryBuilder();
                qb.AppendSelect(" * ");
                // :IdPracownika appears twice, so the employee is both the one acting and the one
                // whose password changes.
                qb.AppendFrom(" f_pracownicy_zmienhaslo(:IdAkcji, :IdPracownika,:IdPracownika,:StareHaslo,:NoweHaslo); ");
                qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(idAkcji));
                qb.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Id));
                qb.SetParamValue("StareHaslo", DBHelper.ParseStringToDB(MD5ServiceProvider.Compute(stareHaslo)));
                qb.SetParamValue("NoweHaslo", DBHelper.ParseStringToDB(MD5ServiceProvider.Compute(noweHaslo)));
                string query = qb.GetQuery(false);
                Dictionary<string, string> returns = new Dictionary<string, string>();
                returns.Add("komunikat", "string");
                iDB.instance.Exec(query, returns);
				// Reached only when Exec returns without throwing. Only the in-memory flag is
				// cleared here.
				WymaganaZmianaHasla = false;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Creates the inner dictionary on the first akcja of a kontroler and overwrites
        /// duplicates. _Uprawnienia must already exist, which holds because only LoadUprawnienia
        /// calls this, after assigning it.
        /// </summary>
        private void SetUprawnienie(string kontroler,string akcja,int uprawnienie)
        {
            if (!_Uprawnienia.ContainsKey(kontroler))
                _Uprawnienia.Add(kontroler, new Dictionary<string, int>());
            if (_Uprawnienia[kontroler].ContainsKey(akcja))
                _Uprawnienia[kontroler][akcja] = uprawnienie;
            else
                _Uprawnienia[kontroler].Add(akcja, uprawnienie);
        }
    }
}
