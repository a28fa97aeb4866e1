/*
 * Loads objects from t_obiekty into Obiekt instances and keeps two lazily filled static lists:
 * every object, and only the non-archived ones. GetData maps an "Id" or "Archiwum" filter key onto
 * the query, runs it and builds one Obiekt per returned row. GetDataById runs a fresh query rather
 * than using either cache. ObiektCollection adds id lookups over a loaded list.
 */
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.Tools.Forms;

namespace AlraRel.iKSORIS.Common
{
    public class Obiekt : BaseObject, IComboBoxItemFactory
    {
        /// <summary>
        /// Two separate caches; each is loaded on its first read and can be replaced or cleared
        /// through its setter, with null forcing a reload.
        /// </summary>
        private static ObiektCollection _ObiektCollection;
        private static ObiektCollection _ObiektyAktywne;
        
        public static ObiektCollection ObiektCollection
        {
            get
            {
                if (_ObiektCollection == null)
                {
                    _ObiektCollection = GetData();
                }

                return Obiekt._ObiektCollection;
            }
            set => Obiekt._ObiektCollection = value;
        }

        public static ObiektCollection ObiektyAktywne
        {
            get
            {
                if (_ObiektyAktywne == null)
                {
                    DBFilterData filter = new DBFilterData();
                    // Archiwum false adds "obi_archiwum = false" to the query; a true value would
                    // add no condition.
                    filter.Add("Archiwum", false);
                    
                    _ObiektyAktywne = GetData(filter);
                }

                return Obiekt._ObiektyAktywne;
            }
            set => Obiekt._ObiektyAktywne = value;
        }

        public string Opis { get; set; }

        public int IloscWizualizacji { get; set; }

        public int IdWizualizacji { get; set; }
        
        public bool Archiwum { get; set; }

        public Obiekt()
        {
        }
        public Obiekt(int id, string nazwa)
        {
            Id = id;
            Nazwa = nazwa;
        }

        /// <summary>
        /// Dictionary values and extra fields are parsed from text columns under the objects card
        /// type.
        /// </summary>
        public Obiekt(DataRow row)
        {
            Id = DBHelper.GetIntVal("obi_id", row);
            Nazwa = DBHelper.GetStringVal("obi_nazwa", row);
            IloscWizualizacji = DBHelper.GetIntVal("obi_iloscwizualizacji", row);
            Opis = DBHelper.GetStringVal("obi_opis", row);
            IdWizualizacji = DBHelper.GetIntVal("obi_idwizualizacji", row);
            Archiwum = DBHelper.GetBoolVal("obi_archiwum", row);
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("obi_wartoscislownikow", row), KARTOTEKA_ENUM.OBIEKTY);
            this.PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("obi_poladodatkowe", row), KARTOTEKA_ENUM.OBIEKTY);
        }

        public override bool IsActive()
        {
            return !Archiwum;
        }

        /// <summary>
        /// Reloads only the all-objects cache, while ObiektyAktywne keeps its earlier list. Though
        /// an instance method, it changes state shared by every Obiekt.
        /// </summary>
        public void Refresh()
        {
            _ObiektCollection = GetData();
        }

        public static ObiektCollection GetData()
        {
            return GetData(DefaultFilter());
        }

        public static ObiektCollection GetData(DBFilterData filter)
        {
            ObiektCollection list = new ObiektCollection();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_obiekty");
            qb.AppendOrderBy("obi_nazwa");

            foreach (var pair in filter)
            {
                switch (pair.Key)
                {
                    case "Id":
                        qb.AppendWhere(" obi_id = :IdObiektu");
                        // The id is set under the parameter name IdObiektu used in the condition
                        // above.
                        qb.SetParamValue("IdObiektu", DBHelper.ParseIdToDB(pair.Value));

                        break;

                    case "Archiwum":
                        // The value is cast straight to bool, so the "Archiwum" entry must hold a
                        // bool; only false narrows the query.
                        if (!(bool) pair.Value)
                        {
                            qb.AppendWhere(" obi_archiwum = false ");
                        }
                        break;

                }
            }

            string query = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(query, "Obiekty").Result;
            // A result without an "Obiekty" table yields an empty list.
            if (ds.Tables.Contains("Obiekty"))
            {
                foreach (DataRow row in ds.Tables["Obiekty"].Rows)
                {
                    Obiekt obiekt = new Obiekt(row);
                    list.Add(obiekt);
                }
            }

            return list;
        }

        public static DBFilterData DefaultFilter()
        {
            return new DBFilterData();
        }

        public static Obiekt GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);

            ObiektCollection list = GetData(filter);

            // The first matching row is returned, or null when no object has that id.
            if (list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id);
        }
    }

    public class ObiektCollection : List<Obiekt>
    {
        /// <summary>
        /// Both lookups scan the list linearly; GetById returns null when no object has the id.
        /// </summary>
        public bool HasObiekt(int id)
        {
            return Exists(o => o.Id == id);
        }

        public Obiekt GetById(int id)
        {
            return Find(o => o.Id == id);
        }

        /// <summary>
        /// Ids come out in list order, which for GetData results is by obi_nazwa; an empty list
        /// gives an empty array.
        /// </summary>
        public int[] GetObiektyIds()
        {
            var ids = new List<int>();
            foreach (Obiekt obiekt in this)
            {
                ids.Add(obiekt.Id);
            }

            return ids.ToArray();
        }
    }
}
