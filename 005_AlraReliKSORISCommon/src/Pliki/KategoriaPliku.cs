/*
 * Loads the file categories assigned to the current module from t_plikikategorie and caches them
 * in two static lookups, by id and by symbol. Reading either lookup loads both. CleanKategorie
 * drops them so the next read queries again. GetData builds the filtered query and turns each row
 * into a category.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.JSONWebService;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Pliki
{
    public class KategoriaPliku : BaseObject
    {
        private static Dictionary<int, KategoriaPliku> _KategorieById;
        private static Dictionary<string, KategoriaPliku> _KategorieBySymbol;

        public static Dictionary<int, KategoriaPliku> KategorieById
        {
            get
            {
                if (_KategorieById == null)
                    LoadKategorie();
                return KategoriaPliku._KategorieById;
            }
        }

        public static Dictionary<string, KategoriaPliku> KategorieBySymbol
        {
            get
            {
                if (_KategorieBySymbol == null)
                    LoadKategorie();
                return KategoriaPliku._KategorieBySymbol;
            }
        }

        /// <summary>
        /// Both dictionaries are created after the query, so a failed query leaves the caches null
        /// and the next read loads again.
        /// </summary>
        private static void LoadKategorie()
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("IdModulu", Config.ID_MODULU);
            var kategorie = KategoriaPliku.GetData(filter);
            _KategorieBySymbol = new Dictionary<string, KategoriaPliku>();
            _KategorieById = new Dictionary<int, KategoriaPliku>();
            // Rows are ordered by plk_id and only the first row with a given id or symbol is kept,
            // so on duplicates the lowest id wins.
            foreach (var k in kategorie)
            {
                if (!_KategorieById.ContainsKey(k.Id))
                    _KategorieById[k.Id] = k;
                if (!_KategorieBySymbol.ContainsKey(k.Symbol))
                    _KategorieBySymbol[k.Symbol] = k;
            }
        }

        /// <summary>
        /// Plik keeps its own per-category file lists, and a category already cached there is not
        /// looked up here again.
        /// </summary>
        public static void CleanKategorie()
        {
            _KategorieById = null;
            _KategorieBySymbol = null;
        }

        public string Symbol { get; set; }
        public int MetodaPrzechowywania { get; set; }
        /// <summary>
        /// Ids of the modules the category belongs to, read from the plk_moduly array column.
        /// </summary>
        public List<int> Moduly { get; set; }

        public KategoriaPliku(DataRow row) : base()
        {
            this.Id = DBHelper.GetIntVal("plk_id", row);
            this.Symbol = DBHelper.GetStringVal("plk_symbol", row);
            this.Nazwa = DBHelper.GetStringVal("plk_nazwa", row);
            this.MetodaPrzechowywania = DBHelper.GetIntVal("plk_metodaprzechowywania", row);
            this.Moduly = DBHelper.GetIntArrayVal("plk_moduly", row).ToList();
        }

        /// <summary>
        /// The recognised filter keys are "Id" and "IdModulu". Other keys are ignored, and an empty
        /// filter returns every category ordered by id.
        /// </summary>
        public static List<KategoriaPliku> GetData(DBFilterData filter)
        {
            List<KategoriaPliku> list = new List<KategoriaPliku>();
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendFrom("t_plikikategorie");
            query.AppendOrderBy("plk_id");

            foreach (var kvp in filter)
            {
                switch (kvp.Key)
                {
                    case "Id":
                        query.AppendWhere("plk_id = :Id");
                        query.SetParamValue("Id", DBHelper.ParseIntToDB(kvp.Value));
                        break;
                    case "IdModulu":
                        // Matches when the module id is one of the values in the plk_moduly array;
                        // for example, 3 matches {1,3,7}.
                        query.AppendWhere(":IdModulu =ANY(plk_moduly)");
                        query.SetParamValue("IdModulu", DBHelper.ParseIntToDB(kvp.Value));
                        break;
                }
            }

            string q = query.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(q, "PlikiKategorie").Result;
            // Without a PlikiKategorie table in the result, an empty list is returned.
            if (ds.Tables.Contains("PlikiKategorie"))
            {
                foreach (DataRow row in ds.Tables["PlikiKategorie"].Rows)
                {
                    KategoriaPliku pole = new KategoriaPliku(row);
                    list.Add(pole);
                }
            }
            return list;
        }
    }
}
