/*
 * Loads locations from the t_lokalizacje table into Lokalizacja objects and keeps a lazily filled
 * static list of the active ones. GetData turns a DBFilterData into a query, runs it and maps each
 * returned row through the DataRow constructor. The static LokalizacjaCollection property calls
 * GetData once with an "Aktywna" filter and reuses the result until it is set again. Assigning
 * null forces a reload on the next read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common
{
    public class Lokalizacja : BaseObject, IComboBoxItemFactory
    {
        /// <summary>
        /// Shared cache behind LokalizacjaCollection; null means not loaded yet.
        /// </summary>
        private static LokalizacjaCollection _LokalizacjaCollection;

        public static LokalizacjaCollection LokalizacjaCollection
        {
            get
            {
                if (_LokalizacjaCollection == null)
                {
                    var filter = new DBFilterData();
                    // The active filter takes effect only on databases that pass the 57.2 version
                    // check in GetData; on older ones the cached list holds every location.
                    filter.Add("Aktywna", true);
                    _LokalizacjaCollection = GetData(filter);
                }
                return Lokalizacja._LokalizacjaCollection;
            }
            set => Lokalizacja._LokalizacjaCollection = value;
        }

        public string NazwaDlaKlienta { get; set; }

        public string Opis { get; set; }

        public string Adres { get; set; }

        public string Miejscowosc { get; set; }

        /// <summary>
        /// Kept private; callers read it through IsActive.
        /// </summary>
        private bool Aktywna { get; set; }

        public override bool IsActive()
        {
            return Aktywna;
        }

        public Lokalizacja() { }
        public Lokalizacja(int id, string nazwa)
        {
            Id = id;
            Nazwa = nazwa;
            // Locations built this way count as active, unlike the parameterless constructor,
            // which leaves Aktywna false.
            Aktywna = true;
        }

        public Lokalizacja(DataRow row)
        {
            Id = DBHelper.GetIntVal("lok_id", row);
            Nazwa = DBHelper.GetStringVal("lok_nazwa", row);
            NazwaDlaKlienta = DBHelper.GetStringVal("lok_nazwadlaklienta", row);
            Adres = DBHelper.GetStringVal("lok_adres", row);
            Miejscowosc = DBHelper.GetStringVal("lok_miejscowosc", row);
            Opis = DBHelper.GetStringVal("lok_opis", row);
            // Dictionary values and extra fields are parsed from text columns and tied to the
            // locations card type.
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("lok_wartoscislownikow", row), KARTOTEKA_ENUM.LOKALIZACJE);
            this.PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("lok_poladodatkowe", row), KARTOTEKA_ENUM.LOKALIZACJE);
            Aktywna = DBHelper.GetBoolVal("lok_aktywna", row);
        }

        public static LokalizacjaCollection GetData()
        {
            return GetData(DefaultFilter());
        }
        public static LokalizacjaCollection GetData(DBFilterData filter)
        {
            var lokC = new LokalizacjaCollection();
            var qb = new DBQueryBuilder();
            qb.AppendFrom("t_lokalizacje");
            qb.AppendOrderBy("lok_kolejnosc,lok_nazwa");
            // Only the "Aktywna" key is turned into SQL; any other keys are ignored.
            foreach (KeyValuePair<string, object> pair in filter)
            {
                if (pair.Key == "Aktywna" && Database.WersjaBazy.CheckMinimumVersion(57, 2))
                {
                    qb.AppendWhere(" lok_aktywna = :Aktywna ");
                    qb.AddParamName("Aktywna", DBHelper.ParseBoolToDB(pair.Value));
                }
            }

            string query = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Lokalizacje").Result;
            // If the result has no "Lokalizacje" table, the method returns an empty collection
            // rather than failing.
            if (ds.Tables.Contains("Lokalizacje"))
                foreach (DataRow row in ds.Tables["Lokalizacje"].Rows)
                {
                    var lok = new Lokalizacja(row);
                    lokC.Add(lok);
                }

            return lokC;
        }

        /// <summary>
        /// Empty filter, so GetData() returns every location, active or not.
        /// </summary>
        public static DBFilterData DefaultFilter()
        {
            return new DBFilterData();
        }

        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id);
        }
    }

    public class LokalizacjaCollection : List<Lokalizacja>
    {

    }
}
