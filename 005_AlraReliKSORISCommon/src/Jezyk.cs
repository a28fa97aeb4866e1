/*
 * Loads language records from the t_jezyki table, keeps three lazily filled static caches of them,
 * and adds new languages through a database function. Each cache property builds a filter and
 * calls GetData the first time it is read. GetData turns the filter into a query, runs it, and
 * maps each returned row to a Jezyk through the row constructor. Update clears all three caches so
 * the next read of each property queries the database again. Save needs a non-empty Nazwa, and the
 * logged-in employee must be available.
 */
#region Using



using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools.Forms;
using System.Linq;

#endregion

namespace AlraRel.iKSORIS.Common
{
    public class Jezyk : BaseObject, IComboBoxItemFactory
    {
        /// <summary>
        /// Column names for a language, held as a public static list; GetData does not read it.
        /// </summary>
        public static List<String> FieldList = new List<string>()
        {
            "jez_id","jez_nazwa","jez_symbol","jez_nazwadlaklienta", "jez_kolor"
        };

        #region Statyczne

        /// <summary>
        /// Static caches shared by all callers; null means not loaded yet, and the matching
        /// property fills it on first access.
        /// </summary>
        private static JezykCollection _Jezyki;
        private static JezykCollection _JezykRezerwcjiCollection ;
        private static JezykCollection _JezykKontaktuCollection;

        /// <summary>
        /// Clears all three caches, so each property queries again on its next read instead of
        /// returning stale data.
        /// </summary>
        public static void Update()
        {
            _JezykKontaktuCollection = null;
            _JezykRezerwcjiCollection = null;
            _Jezyki = null;
        }

        /// <summary>
        /// Uses an empty filter, so no jez_aktywny condition is added and inactive languages are
        /// also returned, unlike GetData().
        /// </summary>
        public static JezykCollection Jezyki
        {
            get
            {
                if (_Jezyki == null)
                {
                    _Jezyki = Jezyk.GetData(new DBFilterData());
                }
                return Jezyk._Jezyki;
            }
            set { Jezyk._Jezyki = value; }
        }


        /// <summary>
        /// Cached list of languages whose jez_rezerwacje flag is set.
        /// </summary>
        public static JezykCollection JezykRezerwcjiCollection
        {
            get
            {
                if (_JezykRezerwcjiCollection == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("Rezerwacje", true);
                    _JezykRezerwcjiCollection = Jezyk.GetData(filter);
                }
                return _JezykRezerwcjiCollection;

            }
            set
            {
                Jezyk._JezykRezerwcjiCollection = value;
            }
        }

        /// <summary>
        /// Cached list of languages whose jez_kontrahenci flag is set.
        /// </summary>
        public static JezykCollection JezykKontaktuCollection
        {
            get
            {
                if (_JezykKontaktuCollection == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("Kontrahenci", true);
                    _JezykKontaktuCollection = Jezyk.GetData(filter);
                }
                return _JezykKontaktuCollection;
            }
            set
            {
                _JezykKontaktuCollection = value;
            }
        }

        /// <summary>
        /// Builds a select list that aliases each column with the prefix, so rows joined from
        /// several tables can be read by the prefixed constructor. For example, prefix "j_" gives
        /// "t_jezyki.jez_id AS j_jez_id".
        /// </summary>
        public static string GetSQLFields(string prefix)
        {
            return " t_jezyki.jez_id AS " + prefix + "jez_id, t_jezyki.jez_nazwa AS " + prefix + "jez_nazwa, t_jezyki.jez_domyslny AS " + prefix + "jez_domyslny,\r\n         t_jezyki.jez_aktywny AS " + prefix + "jez_aktywny, t_jezyki.jez_symbol AS " + prefix + "jez_symbol, t_jezyki.jez_tlumaczenia AS " + prefix + "jez_tlumaczenia,\r\n         t_jezyki.jez_kontrahenci AS " + prefix + "jez_kontrahenci, t_jezyki.jez_rezerwacje AS " + prefix + "jez_rezerwacje, t_jezyki.jez_nazwadlaklienta AS " + prefix + "jez_nazwadlaklienta,\r\n         t_jezyki.jez_kolor AS " + prefix + "jez_kolor";
        }
        #endregion

        #region Properties

        public string Symbol { get; set; }
        public string NazwaDlaKlienta { get; set; }
        public string Kolor { get; set; }
        public bool UI { get; set; }
        public bool UIDomyslny { get; set; }
        #endregion

        #region Konstruktory

        public Jezyk()
        {
        }

        public Jezyk(System.Data.DataRow row) : this(row, "")
        {
        }

        /// <summary>
        /// Reads the columns named prefix plus the column name, so it matches aliases built by
        /// GetSQLFields with the same prefix.
        /// </summary>
        public Jezyk(System.Data.DataRow row, string prefix)
        {
            this.Id = AlraRel.Tools.Common.DBHelper.GetIntVal(prefix + "jez_id", row);
            this.Nazwa = DBHelper.GetStringVal(prefix + "jez_nazwa", row);
            this.Symbol = DBHelper.GetStringVal(prefix + "jez_symbol", row);
            this.NazwaDlaKlienta = DBHelper.GetStringVal(prefix + "jez_nazwadlaklienta", row);
            this.Kolor = DBHelper.GetStringVal(prefix + "jez_kolor", row);
            // When the database version check passes, UI flags come from jez_ui and
            // jez_uidomyslny. Otherwise only a language with symbol "pl" is marked as the UI and
            // default UI language.
            if (AlraRel.iKSORIS.Common.Database.WersjaBazy.CheckMinimumVersion(75, 2))
            {
                UI = DBHelper.GetBoolVal(prefix + "jez_ui", row);
                UIDomyslny = DBHelper.GetBoolVal(prefix + "jez_uidomyslny", row);
            }
            else
            {
                if (Symbol == "pl")
                {
                    UI = true;
                    UIDomyslny = true;
                }
            }
        }

        #endregion

        #region IO


        /// <summary>
        /// Returns only active languages, through DefaultFilter.
        /// </summary>
        public static JezykCollection GetData()
        {

            return GetData(Jezyk.DefaultFilter());
        }

        public static JezykCollection GetData(DBFilterData filter)
        {
            JezykCollection result = new JezykCollection();
            DBQueryBuilder sb = new DBQueryBuilder();
            sb.AppendFrom("t_jezyki");
            // Puts the default language first, then sorts by name and uses the id to break ties.
            sb.AppendOrderBy("jez_domyslny DESC,jez_nazwa, jez_id");

            // Each known key adds one WHERE condition with its parameter. Keys not listed in the
            // switch are ignored, and boolean keys throw if their value is not a Boolean.
            foreach (KeyValuePair<string, object> pair in filter)
            {
                switch (pair.Key)
                {
                    case "Aktywny":
                        sb.AppendWhere(" jez_aktywny = :Aktywny ");
                        sb.SetParamValue("Aktywny", DBHelper.ParseBoolToDB((Boolean)pair.Value));
                        break;
                    case "Kontrahenci":
                        sb.AppendWhere(" jez_kontrahenci = :Kontrahenci");
                        sb.SetParamValue("Kontrahenci", DBHelper.ParseBoolToDB((Boolean)pair.Value));
                        break;
                    case "Rezerwacje":
                        sb.AppendWhere(" jez_rezerwacje = :Rezerwacje");
                        sb.SetParamValue("Rezerwacje", DBHelper.ParseBoolToDB((Boolean)pair.Value));
                        break;
                    // Filters by term through the join table, so only languages linked to that
                    // term id are returned.
                    case "IdTerminu":
                        sb.AppendJoin("INNER JOIN t_terminyjezyki on tje_idjezyka = jez_id");
                        sb.AppendWhere(" tje_idterminu = :IdTerminu");
                        sb.AddParamName("IdTerminu", DBHelper.ParseIntToDB(pair.Value));
                        break;
                }
            }
            string query = sb.GetQuery(false);
            System.Data.DataSet ds = (System.Data.DataSet)iDB.instance.Query(query, "Jezyki").Result;
            // If the result has no "Jezyki" table, the empty collection is returned.
            if (ds.Tables.Contains("Jezyki"))
            {
                foreach (DataRow row in ds.Tables["Jezyki"].Rows)
                {
                    Jezyk jez = new Jezyk(row);
                    result.Add(jez);
                }
            }
            return result;
        }

        public static DBFilterData DefaultFilter()
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Aktywny", true);
            return filter;
        }
        #endregion
        public override string ToString()
        {
            return this.Nazwa;
        }
        /// <summary>
        /// Adds a language by name through f_jezyki_kasa_dodaj, passing the logged-in employee and
        /// the "jezyk-dodaj" action. It throws if Nazwa is null or empty.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(this.Nazwa))
                throw new iKsorisException("Pole \"Nazwa\" jest wymagane", null);

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(" f_jezyki_kasa_dodaj(:IdWykonawcy,:IdAkcji, :Nazwa) ");
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("kontrahenci", "jezyk-dodaj").Id));
            qb.SetParamValue("Nazwa", DBHelper.ParseStringToDB(Nazwa));

            string sql = qb.GetQuery(false);
            Dictionary<string, string> out1 = new Dictionary<string, string>();
            out1.Add("komunikat", "string");
            // Only a new object (Id 0) asks for the "id" output and takes the new key from it.
            if (Id == 0)
            {
                out1.Add("id", "int");
            }
            DBResultDictionary res = iDB.instance.Exec(sql, out1);
            if (Id == 0)
            {
                Id = res.GetIntValue("id");
            }
        }

        /// <summary>
        /// The item shows Nazwa, uses Id as its value and keeps this object in Tag.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id)
            {
                Tag = this
            };
        }

    }
}
