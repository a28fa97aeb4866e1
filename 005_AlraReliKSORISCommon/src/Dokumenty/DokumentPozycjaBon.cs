/*
 * Loads the Bon line items of one document. GetData builds a query over t_bony, joined to
 * t_bonyserie and t_dokumentypozycje, and runs it. Each returned row becomes a DokumentPozycjaBon
 * that holds both the position fields and a Bon.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaBon : DokumentPozycja
    {
        public Bon Bon { get; set; }


        /// <summary>
        /// The same joined row goes to the base constructor and to Bon, so both read their columns
        /// from that one row.
        /// </summary>
        public DokumentPozycjaBon(DataRow row) : base(row)
        {
            Bon = new Bon(row);
        }

        public static DokumentPozycjaBonCollection GetData(DBFilterData filter)
        {
            DokumentPozycjaBonCollection coll = new DokumentPozycjaBonCollection();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom(" t_bony ");
            queryBuilder.AppendJoin(" INNER JOIN t_bonyserie ON bon_idserii = bos_id ");
            queryBuilder.AppendJoin(" INNER JOIN t_dokumentypozycje ON bon_idpozycjidokumentu = dop_id ");
            queryBuilder.AppendOrderBy("");

            // Only the IdDokumentu key adds a condition and other keys are skipped. An empty
            // filter adds no WHERE clause, so every joined row comes back.
            foreach (KeyValuePair<string, object> field in filter)
            {
                switch (field.Key)
                {
                    case "IdDokumentu":
                        queryBuilder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        queryBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(field.Value));
                        break;
                    default:
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);

            var resultSet = Database.iDB.instance.Query(query, "bony").Result as DataSet;
            // Rows are read only from the table named "bony", the name passed to Query. If that
            // table is missing, the collection is returned empty.
            if (resultSet.Tables.Contains("bony"))
            {
                foreach (DataRow row in resultSet.Tables["bony"].Rows)
                {
                    DokumentPozycjaBon pozycja = new DokumentPozycjaBon(row);
                    coll.Add(pozycja);
                }
            }

            return coll;
        }


    }
}
