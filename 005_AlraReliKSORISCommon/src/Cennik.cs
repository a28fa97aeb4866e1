/*
 * Loads price lists from the t_cenniki table into Cennik objects and can then attach their items.
 * GetData turns the keys of a DBFilterData into WHERE clauses and builds one Cennik per result row
 * through the DataRow constructor. LoadPozycje fills PozycjeCennika for one loaded price list by
 * passing its Id on to PozycjaCennika.GetData.
 */
using System;
using System.Collections.Generic;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Slowniki;
using System.Data;
using AlraRel.DevExpressTools;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using System.Diagnostics.Eventing.Reader;
using DevExpress.XtraBars.Ribbon;

namespace AlraRel.iKSORIS.Common
{
    public class Cennik : BaseObject
    {
        private PozycjaCennikaCollection _PozycjeCennika;
        public PozycjaCennikaCollection PozycjeCennika
        {
            get { return _PozycjeCennika; }
            set { _PozycjeCennika = value; }
        }

        public Cennik(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Reads the cen_id and cen_nazwa columns, then parses the stored dictionary-values and
        /// extra-field strings for the CENNIKI record type.
        /// </summary>
        public Cennik(System.Data.DataRow row)
        {
            Id = DBHelper.GetIntVal("cen_id", row);
            Nazwa = DBHelper.GetStringVal("cen_nazwa", row);
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("cen_wartoscislownikow", row), KARTOTEKA_ENUM.CENNIKI);
            PolaDodatkowe = new AlraRel.iKSORIS.Common.PolaDodatkowe.PolaDodatkoweWartosci(DBHelper.GetStringVal("cen_poladodatkowe", row), KARTOTEKA_ENUM.CENNIKI);
        }

        public void LoadPozycje(DBFilterData filter) {

            // The caller's filter object itself gains the IdCennika entry, so the caller still
            // holds that entry after this returns.
            filter.AddValue("IdCennika", Id);
            PozycjeCennika = PozycjaCennika.GetData(filter);
        }

        public static List<Cennik> GetData(DBFilterData filter)
        {
            List<Cennik> ret = new List<Cennik>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_cenniki");
            qb.AppendOrderBy("cen_nazwa,cen_id");

            // Only the keys Id and Usuniete add conditions and any other key is ignored, so an
            // empty filter selects every row, ordered by name and then by id.
            foreach (KeyValuePair<string, object> item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        qb.AppendWhere(" cen_id = :Id");
                        qb.AddParamName("Id", DBHelper.ParseIdToDB(item.Value));
                        break;
                    case "Usuniete":
                        qb.AppendWhere(" cen_usuniety = :Usuniety");
                        qb.AddParamName("Usuniety", DBHelper.ParseBoolToDB(item.Value));
                        break;
                }
            }

            // The query result is named "Cenniki", and the check below looks the table up under
            // that name.
            DataSet dsSearchResults = (DataSet)iDB.instance.Query(qb.GetQuery(false), "Cenniki").Result;

            // If no table of that name is present, the method returns an empty list.
            if (dsSearchResults.Tables.Contains("Cenniki"))
            {
                foreach (DataRow rec in dsSearchResults.Tables["Cenniki"].Rows)
                {
                    Cennik parti = new Cennik(rec);
                    ret.Add(parti);
                }
            }
            return ret;
        }
    }
}
