/*
 * Loads GrupaWydarzen records from the t_wydarzeniagrupy table, sorted by wyg_nazwa, and keeps
 * them in a static collection. On the first read of GrupaWydarzenCollection the collection is
 * filled by GetData() with DefaultFilter, which leaves out archived rows. Refresh and the property
 * setter replace that shared cache. Each item can turn itself into a ComboBoxItem for a list
 * control.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common
{
    public class GrupaWydarzenCollection : List<GrupaWydarzen>
    {
    }


    public class GrupaWydarzen : BaseObject, IComboBoxItemFactory
    {
        /// <summary>
        /// Shared by all instances; null means not loaded yet, so the next read of the property
        /// queries the database.
        /// </summary>
        private static GrupaWydarzenCollection _GrupaWydarzenCollection;
        public static GrupaWydarzenCollection GrupaWydarzenCollection
        {
            get
            {
                if (_GrupaWydarzenCollection == null)
                {
                    _GrupaWydarzenCollection = GetData();
                }
                return _GrupaWydarzenCollection;
            }
            set
            { _GrupaWydarzenCollection = value; }
        }
        public string Opis { get; set; }

        public GrupaWydarzen() : base() { }

        public GrupaWydarzen(int id, string nazwa) : this()
        {
            Id = id;
            Nazwa = nazwa;
        }

        public GrupaWydarzen(DataRow row) : this()
        {
            Id = DBHelper.GetIntVal("wyg_id", row);
            Nazwa = DBHelper.GetStringVal("wyg_nazwa", row);
            Opis = DBHelper.GetStringVal("wyg_opis", row);
            // Both extra-data objects are built from string columns, tagged with the
            // GRUPY_WYDARZEN kind.
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("wyg_poladodatkowe", row), KARTOTEKA_ENUM.GRUPY_WYDARZEN);
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("wyg_wartoscislownikow", row), KARTOTEKA_ENUM.GRUPY_WYDARZEN);
        }

        /// <summary>
        /// Although this is an instance method, it reloads the static cache that every caller
        /// shares, again with the default filter.
        /// </summary>
        public void Refresh()
        {
            _GrupaWydarzenCollection = GetData();
        }

        public static GrupaWydarzenCollection GetData()
        {
            return GetData(DefaultFilter());
        }


        public static GrupaWydarzenCollection GetData(DBFilterData filter)
        {
            GrupaWydarzenCollection grupy = new GrupaWydarzenCollection();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_wydarzeniagrupy");
            qb.AppendOrderBy("wyg_nazwa");
            foreach (System.Collections.Generic.KeyValuePair<string, object> kv in filter)
            {
                switch (kv.Key)
                {
                    // The value must be a bool, or the cast throws. False adds a condition that
                    // hides archived rows; true adds no condition, so archived rows are returned
                    // too.
                    case "Archiwum":
                        if (!(bool)kv.Value)
                        {
                            qb.AppendWhere(" wyg_archiwum = false ");
                        }
                        break;
                }
            }

            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(false), "GrupyWydarzen").Result;
            // A missing result table gives an empty collection.
            if (ds.Tables.Contains("GrupyWydarzen"))
            {
                foreach (DataRow row in ds.Tables["GrupyWydarzen"].Rows)
                {
                    GrupaWydarzen grupa = new GrupaWydarzen(row);
                    grupy.Add(grupa);
                }
            }
            return grupy;
        }

        public static DBFilterData DefaultFilter()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            // The default hides archived groups.
            dict.Add("Archiwum", false);

            return new DBFilterData(dict);
        }


        public ComboBoxItem GetComboBoxItem()
        {
            // The name is the display text and the Id is the value.
            return new ComboBoxItem(Nazwa, Id);
        }
    }
}
