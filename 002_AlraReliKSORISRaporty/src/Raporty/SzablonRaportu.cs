/*
 * Loads, caches, saves and deletes report templates, which are saved filter setups for a report.
 * GetData runs one joined query whose visible rows and order depend on the logged-in employee, and
 * each row becomes a template along with its report and owner. The static Ustawienia list holds
 * that result until Refresh reloads it, and Save and Delete do not update it. Filter settings are
 * kept both as a JSON string and as a lazily parsed JObject. Save writes the JObject back into the
 * string before calling the add or edit function.
 */
using Newtonsoft.Json.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty
{
    public class SzablonRaportu : BaseObject
    {
        /// <summary>
        /// Filled once from GetData for whichever employee is logged in at that moment, and not
        /// reloaded by later logins.
        /// </summary>
        private static List<SzablonRaportu> _Ustawienia;
        public static List<SzablonRaportu> Ustawienia
        {
            get
            {
                if (_Ustawienia == null)
                {
                    _Ustawienia = GetData();
                }
                return _Ustawienia;
            }
        }

        public static void Refresh()
        {
            _Ustawienia = GetData();
        }

        public string Uwagi { get; set; }
        public int IdRaportu { get; set; }
        public Raport Raport { get; set; }
        public Pracownik Wlascieciel { get; set; }
        public int IdPracownika { get; set; }
        public bool Publiczny { get; set; }

        public string UstawieniaFiltrow { get; set; }

        public List<string> WlaczoneFiltry { get; set; } = new List<string>();

        /// <summary>
        /// Once parsed, later changes to UstawieniaFiltrow are not seen here until this field is
        /// replaced through the setter.
        /// </summary>
        public JObject _UstawieniaFiltrowJSON;

        public JObject UstawieniaFiltrowJSON
        {
            get
            {
                if (_UstawieniaFiltrowJSON == null)
                {
                    // UstawieniaFiltrow must hold the text of a JSON object, otherwise
                    // JObject.Parse throws here.
                    _UstawieniaFiltrowJSON = JObject.Parse(UstawieniaFiltrow);
                }
                return _UstawieniaFiltrowJSON;
            }
            set
            {
                _UstawieniaFiltrowJSON = value;
            }
        }

        public bool Wlasny
        {
            get
            {
                return IdPracownika == Pracownik.Zalogowany.Id;
            }
        }

        public bool Dostepny
        {
            get
            {
                return Raport.HasPermission();
            }
        }

        public SzablonRaportu()
        {
        }

        /// <summary>
        /// Raport and Pracownik are built from the same row, so the row must carry the report and
        /// employee columns that GetData's joins supply.
        /// </summary>
        public SzablonRaportu(DataRow row)
        {
            Raport = new Raport(row);
            Wlascieciel = new Pracownik(row);
            Id = DBHelper.GetIntVal("ras_id", row);
            Nazwa = DBHelper.GetStringVal("ras_nazwa", row);
            Uwagi = DBHelper.GetStringVal("ras_uwagi", row);
            IdPracownika = DBHelper.GetIntVal("ras_idpracownika", row);
            IdRaportu = DBHelper.GetIntVal("ras_idraportu", row);
            Publiczny = DBHelper.GetBoolVal("ras_publiczny", row);
            UstawieniaFiltrow = DBHelper.GetStringVal("ras_ustawieniafiltrow", row);
            WlaczoneFiltry = DBHelper.GetStringArrayVal("ras_wlaczonefiltry", row).ToList();
        }

        public static List<SzablonRaportu> GetData()
        {
            var szablony = new List<SzablonRaportu>();
            var qry = new DBQueryBuilder();
            qry.AppendFrom("t_raportyszablony");
            qry.AppendJoin("INNER JOIN t_raporty ON ras_idraportu = rap_id");
            qry.AppendJoin("INNER JOIN t_raportygrupy ON rap_idgrupy = rag_id");
            qry.AppendJoin("LEFT JOIN t_pracownicy ON ras_idpracownika = pra_id");
            qry.AppendJoin("LEFT JOIN t_akcje ON rap_idakcji = akc_id");
            // The boolean sorts true first under DESC, so templates owned by the logged-in
            // employee come before the others, and each group is sorted by name.
            qry.AppendOrderBy("(ras_idpracownika = :IdPracownika) DESC, ras_nazwa");
            qry.AppendWhere("rap_aktywny = true");
            // The "alrarel" login sees every template; all others see only public ones and their
            // own.
            if (Pracownik.Zalogowany.Login != "alrarel")
            {
                qry.AppendWhere("ras_publiczny = TRUE OR ras_idpracownika = :IdPracownika");
            }
            // Bound after the conditional WHERE because both ORDER BY and that filter use the same
            // parameter.
            qry.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            qry.AppendWhere("ras_datausuniecia IS NULL");
            var q = qry.GetQuery(false);

            var ds = iDB.instance.Query(q, "Szablony").Result as DataSet;

            // If the result has no "Szablony" table, an empty list is returned.
            if (ds.Tables.Contains("Szablony"))
            {
                foreach (DataRow row in ds.Tables["Szablony"].Rows)
                {
                    var szablon = new SzablonRaportu(row);
                    szablony.Add(szablon);
                }
            }
            return szablony;
        }

        public void Save()
        {
            // Reading UstawieniaFiltrowJSON forces a parse, so Save needs valid JSON even when the
            // settings were never edited.
            UstawieniaFiltrow = UstawieniaFiltrowJSON.ToString(Newtonsoft.Json.Formatting.Indented);

            var qry = new DBQueryBuilder();
            // A nonzero Id edits the existing template by its id. Zero adds a new one bound to
            // IdRaportu, and the returned id is stored afterwards.
            if (Id != 0)
            {
                qry.AppendFrom("fr_raporty_szablony_edytuj(:Id, :IdPracownika, :Nazwa, :Uwagi, :Publiczny, :UstawieniaFiltrow, :WlaczoneFiltry)");
                qry.SetParamValue("Id", DBHelper.ParseIdToDB(Id));
            }
            else
            {
                qry.AppendFrom("fr_raporty_szablony_dodaj(:IdRaportu, :IdPracownika, :Nazwa, :Uwagi, :Publiczny, :UstawieniaFiltrow, :WlaczoneFiltry)");
                qry.SetParamValue("IdRaportu", DBHelper.ParseIdToDB(IdRaportu));
            }
            // The owner sent is always the logged-in employee, not the IdPracownika property.
            qry.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            qry.SetParamValue("Nazwa", DBHelper.ParseStringToDB(Nazwa));
            qry.SetParamValue("Uwagi", DBHelper.ParseStringToDB(Uwagi));
            qry.SetParamValue("Publiczny", DBHelper.ParseBoolToDB(Publiczny));
            qry.SetParamValue("UstawieniaFiltrow", DBHelper.ParseStringToDB(UstawieniaFiltrow));
            qry.SetParamValue("WlaczoneFiltry", DBHelper.ParseStringArrayToDB(WlaczoneFiltry.ToArray(), "null"));
            var q = qry.GetQuery(false);

            DBResultDictionary rows;
            var resultsDict = new Dictionary<string, string>();
            resultsDict.Add("komunikat", "string");
            if (Id == 0)
            {
                resultsDict.Add("id", "int");
            }
            rows = iDB.instance.Exec(q, resultsDict);
            if (Id == 0)
            {
                Id = rows.GetIntValue("id");
            }
        }

        public static void Delete(int id)
        {
            var qry = new DBQueryBuilder();
            // The database function receives the logged-in employee's id together with the
            // template id.
            qry.AppendFrom("fr_raporty_szablony_usun(:Id,:IdPracownika)");
            qry.SetParamValue("Id", DBHelper.ParseIdToDB(id));
            qry.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            var q = qry.GetQuery(false);

            DBResultDictionary rows;
            var resultsDict = new Dictionary<string, string>();
            resultsDict.Add("komunikat", "string");
            rows = iDB.instance.Exec(q, resultsDict);
        }

        /// <summary>
        /// True when the enabled filter names differ as sets, or when the settings JSON differs in
        /// structure or values. Property order in the JSON does not matter.
        /// </summary>
        public bool HasChanged(List<string> wlaczoneFiltry, JObject ustawieniaJSON)
        {
            var filtryHasChanged = !AreTheSameIgnoringOrder(WlaczoneFiltry, wlaczoneFiltry);
            var ustawieniaHasChanged = !JToken.DeepEquals(UstawieniaFiltrowJSON, ustawieniaJSON);

            return filtryHasChanged || ustawieniaHasChanged;
        }

        public static bool AreTheSameIgnoringOrder(List<string> x, List<string> y)
        {
            // For example, ["a","b"] and ["b","a"] give true. ["a","b"] and ["a","c"] give false,
            // because Except yields "b". Duplicates count only toward the total: ["a","a","b"] and
            // ["a","b","b"] give true.
            return x.Count() == y.Count() && !x.Except(y).Any() && !y.Except(x).Any(); // check if either have elements not in the other one
        }
    }
}
