/*
 * Loads records from t_zleceniaprzygotowania joined with t_kategoriezlecenprzygotowania,
 * t_stanowiska and t_pracownicy. GetData builds the query from the filter and constructs one
 * object per row. The DataRow constructor builds Kategoria, Stanowisko and Pracownik from that
 * same joined row. It then runs a separate query for the positions whose IdZlecenia equals the
 * record's Id, so loading N records runs N+1 queries. DrukujNaDrukarceDokumentow hands the whole
 * object to the document printer registered under key 1.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class ZleceniePrzygotowania
    {
        public int Id { get; set; }
        public ZleceniePrzygotowaniaKategoria Kategoria { get; private set; }
        public string NumerZewnetrzny { get; private set; }
        public DateTime DataUtworzenia { get; private set; }
        public List<ZleceniePrzygotowaniaPozycja> Pozycje { get; private set; }
        public Stanowisko Stanowisko { get; private set; }
        public Pracownik Pracownik { get; private set; }

        /// <summary>
        /// Expects a row from GetData's joined query, because the nested objects are built from
        /// this same row.
        /// </summary>
        public ZleceniePrzygotowania(DataRow row)
        {
            Id = DBHelper.GetIntVal("zpr_id", row);
            NumerZewnetrzny = DBHelper.GetStringVal("zpr_numerzewnetrzny", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("zpr_datautworzenia", row);
            Kategoria = new ZleceniePrzygotowaniaKategoria(row);
            Stanowisko = new Stanowisko(row);
            Pracownik = new Pracownik(row);

            // Id must already be assigned at this point, because it keys the lookup of positions.
            DBFilterData filter = new DBFilterData();
            filter.Add("IdZlecenia", Id);
            Pozycje = ZleceniePrzygotowaniaPozycja.GetData(filter);
        }

        public static List<ZleceniePrzygotowania> GetData (DBFilterData filter)
        {
            List<ZleceniePrzygotowania> retData = new List<ZleceniePrzygotowania>();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_zleceniaprzygotowania");
            // The INNER JOINs drop any record whose referenced row in one of these three tables is
            // missing.
            queryBuilder.AppendJoin("INNER JOIN t_kategoriezlecenprzygotowania on zpr_idkategorii = kzp_id");
            queryBuilder.AppendJoin("INNER JOIN t_stanowiska on zpr_idstanowiska = stn_id");
            queryBuilder.AppendJoin("INNER JOIN t_pracownicy on zpr_idpracownika = pra_id");

            // Unrecognised filter keys are skipped, so an empty filter loads every record, with no
            // ordering clause.
            foreach (KeyValuePair<string, object> param in filter)
            {
                switch (param.Key)
                {
                    case DBFilterData.Id:
                        queryBuilder.AppendWhere("zpr_id = :Id");
                        queryBuilder.SetParamValue(DBFilterData.Id, DBHelper.ParseIntToDB(param.Value));
                        break;
                    case DBFilterData.Ids:
                        // Ids binds an int array under its own name and matches it with ANY, so
                        // for example [3, 7] selects records 3 and 7.
                        queryBuilder.AppendWhere("zpr_id = ANY (:ZleceniaIds)");
                        queryBuilder.SetParamValue("ZleceniaIds", DBHelper.ParseIntArrayToDB(param.Value));
                        break;
                    // The document number is bound under its own parameter name, so the Id and
                    // IdDokumentu filters can be combined.
                    case DBFilterData.IdDokumentu:
                        queryBuilder.AppendWhere("zpr_iddokumentu = :IdDokumentu");
                        queryBuilder.SetParamValue(DBFilterData.IdDokumentu, DBHelper.ParseIntToDB(param.Value));
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // Blocks on the query's Result, and the table name must match the one checked below.
            DataSet ds = (DataSet)iDB.instance.Query(query, "Zlecenia").Result;
            if (ds.Tables.Contains("Zlecenia"))
            {
                foreach (DataRow row in ds.Tables["Zlecenia"].Rows)
                {
                    retData.Add(new ZleceniePrzygotowania(row));
                }
            }

            return retData;
        }

        public void DrukujNaDrukarceDokumentow ()
        {
            // If no printer is registered under key 1, the call does nothing.
            if (PrinterManager.DocumentPrinters.ContainsKey(1))
            {
                PrinterManager.DocumentPrinters[1].Drukuj(this);
            }
        }
    }
}
