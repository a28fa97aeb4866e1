/*
 * Builds a list of GrupaMiejsc objects from a DataSet table and offers lookups by Id, by
 * IdMiejscaNienumerowanego and by IdObiektu. The two Odswiez methods run a database function
 * through DBQueryBuilder with parameters taken from a DBFilterData. They write the returned wolne
 * and wlaczone counts back into the items already in the list, matched through GetById. Rows whose
 * group id has no item in the list are skipped, so the list must be filled (for example via
 * GetFromDS) before a refresh can change anything.
 */
using AlraRel.Tools;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common
{
    public class GrupaMiejscCollection : List<GrupaMiejsc>
    {
        /// <summary>
        /// Returns an empty collection, not an error, when the table is absent; otherwise each row
        /// becomes one GrupaMiejsc, in row order.
        /// </summary>
        public static GrupaMiejscCollection GetFromDS(DataSet ds, string tableName)
        {
            GrupaMiejscCollection collection = new GrupaMiejscCollection();
            if (!ds.Tables.Contains(tableName))
                return collection;
            foreach (DataRow row in ds.Tables[tableName].Rows)
            {
                collection.Add(new GrupaMiejsc(row));
            }
            return collection;
        }

        /// <summary>
        /// Find returns the first match, or null when no item has this Id; if Ids repeat, later
        /// duplicates are never returned.
        /// </summary>
        public GrupaMiejsc GetById(int id)
        {
            return Find(gm => gm.Id.Equals(id));
        }

        /// <summary>
        /// Same first-match-or-null rule as GetById.
        /// </summary>
        public GrupaMiejsc GetByIdMiejscaNienumerowanego(int idMiejscaNienumerowanego)
        {
            return Find(gm => gm.IdMiejscaNienumerowanego.Equals(idMiejscaNienumerowanego));
        }

        /// <summary>
        /// The result holds the same item references as this list, so changes made through it show
        /// up here too; it is empty when nothing matches.
        /// </summary>
        public GrupaMiejscCollection GetGrupyDlaObiektu(int idObiektu)
        {
            GrupaMiejscCollection Result = new GrupaMiejscCollection();
            foreach (GrupaMiejsc gm in this)
            { if (gm.IdObiektu == idObiektu) Result.Add(gm); }
            return Result;
        }

        public void OdswiezWolneMiejscaWTerminie(DBFilterData filter)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("f_terminy_wolnemiejsca_wgrupach(:idTerminu,:idDostepnosci)");

            // Only IdTerminu and IdDostepnosci are read; any other key in the filter is ignored.
            foreach (System.Collections.Generic.KeyValuePair<string, object> kv in filter)
            {
                switch (kv.Key)
                {
                    case "IdTerminu":
                        qb.SetParamValue("idTerminu", DBHelper.ParseIntToDB(kv.Value));
                        break;
                    case "IdDostepnosci":
                        qb.SetParamValue("idDostepnosci", DBHelper.ParseIntToDB(kv.Value));
                        break;
                }
            }

            // Result blocks until the query finishes.
            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(false), "f_terminy_wolnemiejsca_wgrupach").Result;

            if (ds.Tables.Contains("f_terminy_wolnemiejsca_wgrupach"))
            { 
                foreach (DataRow row in ds.Tables["f_terminy_wolnemiejsca_wgrupach"].Rows)
                {
                    // This function keys its rows by mie_idgrupymiejsc, while the karnet function
                    // below uses id_grupymiejsc.
                    int idgm = DBHelper.GetIntVal("mie_idgrupymiejsc", row);      
                    GrupaMiejsc gm = GetById(idgm);
                    if (gm != null)
                    {
                            gm.MiejscaWolne = DBHelper.GetInt64Val("wolne", row);
                            gm.MiejscaWlaczone = DBHelper.GetInt64Val("wlaczone", row);
                    }
                }
            }
        }

        public void OdswiezWolneMiejscaWKarnecie(DBFilterData filter)
        {
            // With no TerminyIds, no query runs and every group gets zero enabled and zero free
            // places.
            if (!filter.ContainsKey("TerminyIds"))
            {
                foreach (GrupaMiejsc gm in this)
                {
                    gm.MiejscaWlaczone = 0;
                    gm.MiejscaWolne = 0;
                }
                return;
            }
            DBQueryBuilder qb = new DBQueryBuilder();
            
            // The first two arguments of the function are passed as literal NULL; only the last
            // three come from the filter.
            qb.AppendFrom("f_karnety_wolnemiejsca_wgrupach(NULL, NULL, :TerminyIds,:IdPozycjiCennika,:IdDostepnosci)");
            foreach (System.Collections.Generic.KeyValuePair<string, object> kv in filter)
            {
                switch (kv.Key)
                {
                    case "IdDostepnosci":
                        qb.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(kv.Value));
                        break;
                    case "IdPozycjiCennika":
                        qb.SetParamValue("IdPozycjiCennika", DBHelper.ParseIntToDB(kv.Value));
                        break;
                    case "TerminyIds":
                        // TerminyIds is converted as an int array, while the other two keys are
                        // single ints.
                        qb.SetParamValue("TerminyIds", DBHelper.ParseIntArrayToDB(kv.Value));
                        break;
                }
            }
            string sql = qb.GetQuery(false);

            // The final query text goes to the console before it is executed.
            System.Console.WriteLine(sql);

            DataSet ds = (DataSet)iDB.instance.Query(sql, "f_karnety_wolnemiejsca_wgrupach").Result;

            if (ds.Tables.Contains("f_karnety_wolnemiejsca_wgrupach"))
            {
                foreach (DataRow row in ds.Tables["f_karnety_wolnemiejsca_wgrupach"].Rows)
                {
                    int idgm = DBHelper.GetIntVal("id_grupymiejsc", row);
                    GrupaMiejsc gm = GetById(idgm);
                    if (gm != null)
                    {
                        gm.MiejscaWolne = DBHelper.GetInt64Val("wolne", row);
                        gm.MiejscaWlaczone = DBHelper.GetInt64Val("wlaczone", row);
                    }
                }
            }

        }
    }
}
