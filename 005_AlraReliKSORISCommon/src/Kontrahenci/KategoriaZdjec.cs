/*
 * Loads contractor photo categories from table t_kontrahencizdjeciakategorie and exposes the one
 * flagged as default through a lazily cached static property. GetData builds a query with
 * DBQueryBuilder and turns recognised filter keys into WHERE clauses. It runs the query through
 * Database.iDB.instance and maps each row of the "Kategorie" table through the DataRow
 * constructor. Each category carries a maximum photo width and height, from which its aspect ratio
 * is derived.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    public class KategoriaZdjec : BaseObject
    {
        /// <summary>
        /// Cache for DomyslnaKategoria; it stays null while no category is flagged default, so
        /// every read queries again until one exists.
        /// </summary>
        private static KategoriaZdjec _DomyslnaKategoria;
        public static KategoriaZdjec DomyslnaKategoria
        {
            get
            {
                if (_DomyslnaKategoria == null)
                {
                    DBFilterData filter = new DBFilterData();
                    // Only the key matters: GetData adds a fixed kzk_domyslna = TRUE condition and
                    // ignores the value.
                    filter.Add("Domyslna", true);
                    List<KategoriaZdjec> kategorie = GetData(filter);
                    if (kategorie.Count > 0)
                    {
                        // If several rows are flagged default, the first by name then id wins,
                        // following the ORDER BY in GetData.
                        _DomyslnaKategoria = kategorie[0];
                    }
                }
                return _DomyslnaKategoria;
            }
        }

        /// <summary>
        /// Maksymalna szerokość zdjęcia
        /// </summary>
        public Int32 MaxSzerokosc { get; set; }

        /// <summary>
        /// Maksymalna wysokość zdjęcia
        /// </summary>
        public Int32 MaxWysokosc { get; set; }

        /// <summary>
        /// Czy wybrana od ręki dla nowego kontrahenta
        /// </summary>
        public Boolean Domyslna { get; set; }

        /// <summary>
        /// Proporcje zdjęcia (szerokość/wysokość)
        /// </summary>
        public Decimal Proporcje
        {
            get
            {
                // Both limits must be positive to avoid dividing by zero; e.g. 800 and 600 give
                // 800/600 ≈ 1.3333, while a zero height gives 0.
                if (MaxSzerokosc > 0 && MaxWysokosc > 0)
                {
                    return Convert.ToDecimal(MaxSzerokosc) / Convert.ToDecimal(MaxWysokosc);
                }
                return 0m;
            }
        }

        public KategoriaZdjec(DataRow row)
        {
            Id = DBHelper.GetIntVal("kzk_id", row);
            Nazwa = DBHelper.GetStringVal("kzk_nazwa", row);
            MaxSzerokosc = DBHelper.GetIntVal("kzk_maxszerokosc", row);
            MaxWysokosc = DBHelper.GetIntVal("kzk_maxwysokosc", row);
            Domyslna = DBHelper.GetBoolVal("kzk_domyslna", row);
        }

        public static List<KategoriaZdjec> GetData()
        {
            return GetData(new DBFilterData());
        }

        public static List<KategoriaZdjec> GetData(DBFilterData filter)
        {
            List<KategoriaZdjec> data = new List<KategoriaZdjec>();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_kontrahencizdjeciakategorie");
            builder.AppendOrderBy("kzk_nazwa, kzk_id");

            // Keys other than Id and Domyslna are ignored, so an unknown key returns an unfiltered
            // list.
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        builder.AppendWhere("kzk_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                        break;
                    case "Domyslna":
                        builder.AppendWhere("kzk_domyslna = TRUE");
                        break;
                }
            }

            String dbQuery = builder.GetQuery(false);           

            DataSet data_set = (DataSet)Database.iDB.instance.Query(dbQuery, "Kategorie").Result;

            // Without a result table of that name an empty list is returned.
            if (data_set.Tables.Contains("Kategorie"))
            {
                foreach (DataRow row in data_set.Tables["Kategorie"].Rows)
                {
                    KategoriaZdjec kategoria = new KategoriaZdjec(row);
                    data.Add(kategoria);
                }
            }

            return data;
        }
    }
}
