/*
 * Holds one encoding scheme for tags and loads schemes from t_transponderyschematykodowania. The
 * DataRow constructor reads the tsk_ columns and casts the stored method and ticket-control
 * numbers straight to the two nested enums. GetData filters only on Id and maps every row in the
 * Schematy table through that constructor.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Transpondery
{
    public class TransponderSchematKodowania
    {
        /// <summary>
        /// The numbers match the ints stored in tsk_metoda, since the constructor casts that column
        /// directly to this enum.
        /// </summary>
        public enum MetodaKodowaniaTransponderow
        {
            ZapisDoPamieci = 1,
            OdczytUUID = 2,
        }

        public int Id { get; set; }
        public MetodaKodowaniaTransponderow MetodaKodowania { get; set; }
        /// <summary>
        /// Category ids read from an array column through GetIntArrayVal.
        /// </summary>
        public int[] IdKategoriiTransponderow { get; set; }
        public bool DrukujBilet { get; set; }
        public int NumerCzytnika { get; set; }

        /// <summary>
        /// The numbers match the ints stored in tsk_kontrolabiletu.
        /// </summary>
        public enum KontrolaBiletow
        {
            Wymagana = 1,
            Brak = 2,
            Pytaj = 3
        }
        public KontrolaBiletow Kontrola { get; set; }

        public TransponderSchematKodowania(DataRow row)
        {
            Id = DBHelper.GetIntVal("tsk_id", row);
            // A stored number outside the enum still casts without error and gives a value with no
            // named member, e.g. 5 becomes (MetodaKodowaniaTransponderow)5.
            MetodaKodowania = (MetodaKodowaniaTransponderow)DBHelper.GetIntVal("tsk_metoda", row);
            IdKategoriiTransponderow = DBHelper.GetIntArrayVal("tsk_idkategoriitransponderow", row);
            DrukujBilet = DBHelper.GetBoolVal("tsk_drukujbilet", row);
            NumerCzytnika = DBHelper.GetIntVal("tsk_numerczytnika", row);
            // The same unchecked cast applies here, so a stored number other than 1, 2 or 3 passes
            // through as it is.
            Kontrola = (KontrolaBiletow)DBHelper.GetIntVal("tsk_kontrolabiletu", row);
        }

        public static List<TransponderSchematKodowania> GetData(DBFilterData filter)
        {
            List<TransponderSchematKodowania> dataList = new List<TransponderSchematKodowania>();


            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_transponderyschematykodowania");

            foreach (KeyValuePair<string, object> dataField in filter)
            {
                switch (dataField.Key)
                {
                    // A string id is parsed with TryParse and falls back to 0 when parsing fails;
                    // other values go to ParseIntToDB unchanged.
                    case "Id":
                        queryBuilder.AppendWhere("t_transponderyschematykodowania.tsk_id = :IdSchematu");
                        if (dataField.Value is string)
                        {
                            int recordId = 0;
                            int.TryParse(dataField.Value as string, out recordId);
                            queryBuilder.SetParamValue("IdSchematu", DBHelper.ParseIntToDB(recordId));
                        }
                        else
                        {
                            queryBuilder.SetParamValue("IdSchematu", DBHelper.ParseIntToDB(dataField.Value));
                        }
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // An empty list comes back when the Schematy table is missing from the DataSet.
            DataSet data = (DataSet)iDB.instance.Query(query, "Schematy").Result;


            if (data.Tables.Contains("Schematy"))
            {
                foreach (DataRow rw in data.Tables["Schematy"].Rows)
                {
                    TransponderSchematKodowania dataItem = new TransponderSchematKodowania(rw);
                    dataList.Add(dataItem);
                }
            }

            return dataList;
        }
    }
}
