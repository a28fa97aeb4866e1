/*
 * Reads the change history of reservations from t_rezerwacjehistoria and joins employee and action
 * data, so each entry carries ready-built Pracownik and Akcja objects. GetData builds the query
 * and applies the optional reservation filter. It then turns each returned row into a
 * RezerwacjeHistoria, held in a BindingList collection with the newest entry first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common.Rezerwacje
{
    /// <summary>
    /// BindingList raises list-change notifications, so data-bound controls can follow additions
    /// and removals.
    /// </summary>
    public class RezerwacjeHistoriaCollection : BindingList<RezerwacjeHistoria>
    {
        public RezerwacjeHistoriaCollection()
        {

        }
    }
    public class RezerwacjeHistoria
    {
        private int _Id;
        private int _IdRezerwacji;
        private int _IdAkcji;
        private int _IdPracownika;
        private DateTime _Data;
        private string _Opis;
        private Akcja _Akcja;
        private Pracownik _Pracownik;
        public int Id
        {
            set { _Id = value; }
            get { return _Id; }
        }
        public int IdRezerwacji
        {
            set { _IdRezerwacji = value; }
            get { return _IdRezerwacji; }
        }
        public int IdAkcji
        {
            set { _IdAkcji = value; }
            get { return _IdAkcji; }
        }
        public int IdPracownika
        {
            set { _IdPracownika = value; }
            get { return _IdPracownika; }
        }
        public DateTime Data
        {
            set { _Data = value; }
            get { return _Data; }
        }
        public string Opis
        {
            set { _Opis = value; }
            get { return _Opis; }
        }
        public Akcja Akcja
        {
            set { _Akcja = value; }
            get { return _Akcja; }
        }
        public Pracownik Pracownik
        {
            set { _Pracownik = value; }
            get { return _Pracownik; }
        }

        /// <summary>
        /// These read-only display properties pass through to the Akcja and Pracownik objects, so
        /// those must be set first, as the DataRow constructor does.
        /// </summary>
        public string Akcja_Nazwa
        {
            get { return _Akcja.AkcjaNazwa; }
        }
        public string Pracownik_ImieNazwisko
        {
            get { return this.Pracownik.ImieNazwisko; }
        }

        public RezerwacjeHistoria()
        {

        }
        /// <summary>
        /// One joined row feeds all three objects: Pracownik and Akcja are each given the same row
        /// before the history's own rhi_ columns are read.
        /// </summary>
        public RezerwacjeHistoria(DataRow row)
        {
            this.Pracownik = new Pracownik(row);
            this.Akcja = new Akcja(row);
            this.Id = DBHelper.GetIntVal("rhi_id", row);
            this.IdRezerwacji = DBHelper.GetIntVal("rhi_idrezerwacji", row);
            this.IdAkcji = DBHelper.GetIntVal("rhi_idakcji", row);
            this.IdPracownika = DBHelper.GetIntVal("rhi_idpracownika", row);
            this.Data = DBHelper.GetDateTimeVal("rhi_data", row);
            this.Opis = DBHelper.GetStringVal("rhi_opis", row);
        }
        public static RezerwacjeHistoriaCollection GetData(DBFilterData filter)
        {
            RezerwacjeHistoriaCollection collection = new RezerwacjeHistoriaCollection();
            DBQueryBuilder qb = new DBQueryBuilder();

            // Left joins keep history entries whose employee or action has no matching row; the
            // joined columns then come back as NULL.
            qb.AppendFrom("t_rezerwacjehistoria");
            qb.AppendJoin("LEFT JOIN t_pracownicy ON rhi_idpracownika = pra_id");
            qb.AppendJoin("LEFT JOIN t_akcje ON rhi_idakcji = akc_id");
            qb.AppendOrderBy(" rhi_data DESC ");
            // Only the IdRezerwacji key is handled and any other key is ignored, so a filter
            // without it returns the history of all reservations.
            foreach (KeyValuePair<string, object> pair in filter)
            {
                switch (pair.Key)
                {
                    case "IdRezerwacji":
                        qb.AppendWhere(" rhi_idrezerwacji = :IdRezerwacji");
                        qb.SetParamValue("IdRezerwacji", DBHelper.ParseIntToDB(pair.Value));
                        break;
                }
            }
            string selectString = qb.GetQuery(false);
            Console.WriteLine(selectString);
            DataSet rezerwacjaDS = (DataSet)iDB.instance.Query(selectString, "t_rezerwacjehistoria").Result;
            // If the result has no table with this name, the method returns an empty collection.
            if (rezerwacjaDS.Tables.Contains("t_rezerwacjehistoria"))
            {
                foreach (DataRow w in rezerwacjaDS.Tables["t_rezerwacjehistoria"].Rows)
                {
                    RezerwacjeHistoria towar = new RezerwacjeHistoria(w);
                    collection.Add(towar);
                }
            }
            return collection;
        }
    }
}
