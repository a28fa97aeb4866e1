/*
 * Maps rows of the t_karnetydefinicjekategorie table to KarnetDefinicjaKategoria objects. GetData
 * builds a query with DBQueryBuilder and adds a WHERE condition and a parameter for each
 * recognised filter key. It runs the query through iDB.instance under the table name Kategorie and
 * passes each returned row to the DataRow constructor, which reads the kdk_ columns. IsActive
 * reports the Aktywny flag read from kdk_aktywny.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Structures;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Slowniki;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Karnety
{
    public class KarnetDefinicjaKategoria : BaseObject
    {
        /// <summary>
        /// Opis
        /// </summary>
        public string Opis { get; set; }
        /// <summary>
        /// Aktywny
        /// </summary>
        public bool Aktywny { get; set; }
        /// <summary>
        /// Kolejność
        /// </summary>
        public int Kolejnosc { get; set; }
        /// <summary>
        /// Sprawdza czy obiekt jest aktywny i może być brany pod uwagę.
        /// </summary>
        /// <returns></returns>
        public override bool IsActive()
        {
            return Aktywny;
        }

        /// <summary>
        /// Inicjalizuje obiekt na podstawie wiersza (DataRow) odczytanego ze źródła danych (zapytania do bazy danych).
        /// </summary>
        /// <param name="row"></param>
        public KarnetDefinicjaKategoria(DataRow row)
        {
            Id = DBHelper.GetIntVal("kdk_id", row);
            Nazwa = DBHelper.GetStringVal("kdk_nazwa", row);
            Opis = DBHelper.GetStringVal("kdk_opis", row);
            Aktywny = DBHelper.GetBoolVal("kdk_aktywny", row);
            Kolejnosc = DBHelper.GetIntVal("kdk_kolejnosc", row);

            // WartosciSlownikow is built from the text of kdk_wartoscislownikow, paired with
            // KARTOTEKA_ENUM.KARNETYDEFINICJEKATEGORIE.
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("kdk_wartoscislownikow", row), KARTOTEKA_ENUM.KARNETYDEFINICJEKATEGORIE);
        }

        /// <summary>
        /// Zwraca wygenerowaną kolekcję Karnetów na podstawie zapytania w bazie
        /// </summary>
        /// <param name="filter">Filtr</param>
        /// <returns></returns>
        public static List<KarnetDefinicjaKategoria> GetData(DBFilterData filter)
        {
            List<KarnetDefinicjaKategoria> kdkc = new List<KarnetDefinicjaKategoria>();

            DBQueryBuilder sel = new DBQueryBuilder();
            sel.AppendFrom("t_karnetydefinicjekategorie");
            // Rows are sorted by kdk_kolejnosc, then kdk_nazwa, then kdk_id, so ties on Kolejnosc
            // and Nazwa still come back in a fixed order.
            sel.AppendOrderBy("kdk_kolejnosc,kdk_nazwa,kdk_id");

            // Only the keys Id and Aktywny add conditions. Any other key in the filter is ignored,
            // and an empty filter returns every row.
            foreach (KeyValuePair<string, object> e in filter)
            {
                switch (e.Key)
                {
                    case "Id":
                        sel.AppendWhere(" kdk_id = :Id");
                        sel.SetParamValue("Id", DBHelper.ParseIdToDB(e.Value));
                        break;

                    case "Aktywny":
                        sel.AppendWhere(" kdk_aktywny = :Aktywny");
                        sel.SetParamValue("Aktywny", DBHelper.ParseBoolToDB(e.Value));
                        break;
                }
            }

            // The Result of Query is cast to DataSet. If that DataSet has no Kategorie table, the
            // loop is skipped and the empty list is returned.
            DataSet ds = (DataSet)iDB.instance.Query(sel.GetQuery(false), "Kategorie").Result;
            if (ds.Tables.Contains("Kategorie"))
            {
                foreach (DataRow row in ds.Tables["Kategorie"].Rows)
                {
                    KarnetDefinicjaKategoria kd = new KarnetDefinicjaKategoria(row);
                    kdkc.Add(kd);
                }
            }

            return kdkc;
        }
    }
}
