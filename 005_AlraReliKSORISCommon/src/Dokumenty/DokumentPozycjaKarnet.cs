/*
 * Loads the Karnet line items of one document and exposes pass fields through the base position's
 * GV_Rabaty members. GetData joins t_karnety to t_karnetydefinicje and t_dokumentypozycje and
 * filters by document. It builds one DokumentPozycjaKarnet per returned row, pairing the position
 * data with a Karnet read from that same row.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentPozycjaKarnet : DokumentPozycja
    {
        private Karnet _Karnet;

        public Karnet Karnet
        {
            get { return _Karnet; }
            set { _Karnet = value; }
        }

        /// <summary>
        /// These overrides are computed on each read from Karnet and its DefinicjaKarnetu, so both
        /// must be set before the members are used.
        /// </summary>
        public override string GV_Rabaty_Id => Karnet.Id.ToString();
        public override string GV_Rabaty_Kod => Karnet.Kod;
        public override string GV_Rabaty_Opis => Karnet.DefinicjaKarnetu.Nazwa;


        public DokumentPozycjaKarnet(DataRow row) : base(row)
        {
            // The base constructor and Karnet both read from this one joined row.
            Karnet = new Karnet(row);
        }

        public static DokumentPozycjaKarnetCollection GetData(DBFilterData filter)
        {
            DokumentPozycjaKarnetCollection coll = new DokumentPozycjaKarnetCollection();

            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom(" t_karnety ");
            queryBuilder.AppendJoin(" INNER JOIN t_karnetydefinicje ON kar_iddefinicji = kdf_id ");
            queryBuilder.AppendJoin(" INNER JOIN t_dokumentypozycje ON kar_idpozycjidokumentu = dop_id ");
            queryBuilder.AppendOrderBy("");

            // Only IdDokumentu narrows the query and unknown keys are ignored. An empty filter
            // returns every joined row.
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

            var resultSet = Database.iDB.instance.Query(query, "karnety").Result as DataSet;
            // If the "karnety" table is missing, the method returns an empty collection rather
            // than raising an error.
            if (resultSet.Tables.Contains("karnety"))
            {
                foreach (DataRow row in resultSet.Tables["karnety"].Rows)
                {
                    DokumentPozycjaKarnet pozycja = new DokumentPozycjaKarnet(row);
                    coll.Add(pozycja);
                }
            }

            return coll;
        }





    }
}
