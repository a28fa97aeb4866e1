/*
 * Type 4 grouped ticket: it takes its description from its Termin's name and loads items through
 * the same f_biletyzbiorcze_3_4_pozycje function as type 3, keyed by the ticket id and the
 * Termin's Obiekt id.
 */
using System.Data;
using AlraRel.iKSORIS.Common.BiletyZbiorcze.Pozycje;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.BiletyZbiorcze.Typy
{
    public class BiletZbiorczy_4 : BiletZbiorczy
    {
        public BiletZbiorczy_4(DataRow row)
            : base(row)
        {
        }

        public override string Opis
        {
            get
            {
                return this.Termin.Nazwa;
            }
        }

        /// <summary>
        /// Termin is read here, which triggers its lazy load. Each row becomes a
        /// BiletZbiorczyPozycja_3_4, and a result without the Pozycje table gives an empty list.
        /// </summary>
        protected override System.Collections.Generic.List<BiletZbiorczyPozycja> GetPozycje()
        {
            System.Collections.Generic.List<BiletZbiorczyPozycja> list = new System.Collections.Generic.List<BiletZbiorczyPozycja>();
            DBQueryBuilder dbQuery = new DBQueryBuilder();
            dbQuery.AppendFrom("f_biletyzbiorcze_3_4_pozycje("
                + "id_biletuzbiorczego := " + DBHelper.ParseIdToDB(Id) + ","
                + "id_obiektu := " + DBHelper.ParseIdToDB(Termin.Obiekt.Id) + ")");
            string query = dbQuery.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "Pozycje").Result;
            if (ds.Tables.Contains("Pozycje"))
            {
                foreach (DataRow row in ds.Tables["Pozycje"].Rows)
                {
                    BiletZbiorczyPozycja_3_4 pozycja = new BiletZbiorczyPozycja_3_4(row);
                    list.Add(pozycja);
                }
            }

            return list;
        }

    }
}
