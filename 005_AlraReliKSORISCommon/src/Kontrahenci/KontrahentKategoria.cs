/*
 * Represents a contractor category with a symbol, name, default flag and creation and modification
 * timestamps, read from table t_kontrahencikategorie. The static Wszystkie property loads every
 * category once through GetData() and keeps it until something assigns a new collection or null.
 * GetData builds the query with DBQueryBuilder and honours only the Id filter key. It maps each
 * row of the "KontrahenciKategorie" result table through the DataRow constructor into a
 * KontrahentKategoriaCollection, and GetDataById narrows this to one record. GetComboBoxItem and
 * ToString let instances appear in combo boxes and lists by name.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{    
    public class KontrahentKategoria : BaseObject, IComboBoxItemFactory
    {        
        /// <summary>
        /// Shared cache for Wszystkie; assigning null through the setter makes the next read query
        /// the database again, so a changed category list can be reloaded.
        /// </summary>
        private static KontrahentKategoriaCollection _Wszystkie;
        public static KontrahentKategoriaCollection Wszystkie
        {
            get
            {
                if (_Wszystkie == null)
                {
                    _Wszystkie = KontrahentKategoria.GetData();
                }
                return _Wszystkie;
            }
            set
            {                
                _Wszystkie = value;
            }
        }

        /// <summary>
        /// Symbol kategorii klienta np. centrala, oddział
        /// </summary>
        public String Symbol
        {
            get
            {
                return _Symbol;
            }
            set
            {                
                _Symbol = value;
            }
        }
        /// <summary>
        /// Starts as an empty string, so Symbol is not null on objects built with the parameterless
        /// constructor.
        /// </summary>
        private String _Symbol = "";

        /// <summary>
        /// Czy Kategoria jest domyślna
        /// </summary>
        public Boolean Domyslna
        {
            get
            {
                return _Domyslna;
            }
            set
            {                
                _Domyslna = value;
            }
        }
        private Boolean _Domyslna;

        /// <summary>
        /// Data i czas utworzenia obiektu w bazie danych
        /// </summary>
        public DateTime DataUtworzenia
        {
            get
            {
                return _DataUtworzenia;
            }
            set
            {                
                _DataUtworzenia = value;
            }
        }
        private DateTime _DataUtworzenia;

        /// <summary>
        /// Data i czas ostatniej modyfikacji obiektu w bazie danych
        /// </summary>
        public DateTime DataModyfikacji
        {
            get
            {
                return _DataModyfikacji;
            }
            set
            {                
                _DataModyfikacji = value;
            }
        }
        private DateTime _DataModyfikacji;
                
        /// <summary>
        /// Leaves every field at its default apart from the empty Symbol, giving a category not
        /// read from the database.
        /// </summary>
        public KontrahentKategoria()
        {
        }

        /// <summary>
        /// Columns carry the kok_ prefix of t_kontrahencikategorie; the private fields are assigned
        /// directly, so the property setters are not run.
        /// </summary>
        public KontrahentKategoria(DataRow row)
        {
            Id = DBHelper.GetIntVal("kok_id", row);
            _Symbol = DBHelper.GetStringVal("kok_symbol", row);
            Nazwa = DBHelper.GetStringVal("kok_nazwa", row);
            _Domyslna = DBHelper.GetBoolVal("kok_domyslna", row);
            _DataUtworzenia = DBHelper.GetDateTimeVal("kok_datautworzenia", row);
            _DataModyfikacji = DBHelper.GetDateTimeVal("kok_datamodyfikacji", row);
        }

        /// <summary>
        /// Funkcja pomocnicza do budowania obiektu filtra wyszukiwania wartości domyślnych
        /// </summary>
        public static DBFilterData DefaultFilter()
        {
            // Returns an empty filter, so GetData() without arguments returns every category.
            DBFilterData dbFilter = new DBFilterData();
            return dbFilter;
        }

        /// <summary>
        /// Funkcja pozwala pobrać dane o kategoriach kontrahentów w postaci Collection z bazy danych
        /// </summary>
        public static KontrahentKategoriaCollection GetData()
        {
            return GetData(DefaultFilter());
        }

        /// <summary>
        /// Funkcja pozwala pobrać dane o kategoriach kontrahentów w postaci Collection z bazy danych
        /// </summary>
        /// <param name="filter">Obiekt filtra</param>
        public static KontrahentKategoriaCollection GetData(DBFilterData filter)
        {
            KontrahentKategoriaCollection c = new KontrahentKategoriaCollection();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_kontrahencikategorie");
            // Sorting by kok_domyslna first groups categories by their default flag, with names in
            // order inside each group.
            builder.AppendOrderBy("kok_domyslna, kok_nazwa");

            // Only the Id key adds a WHERE clause; any other key is silently ignored.
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        builder.AppendWhere("kok_id = :Id");
                        builder.SetParamValue("Id", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }

            String dbQuery = builder.GetQuery(false);            

            DataSet data_set = (DataSet)Database.iDB.instance.Query(dbQuery, "KontrahenciKategorie").Result;

            // When the result table is absent, the empty collection created at the start is
            // returned instead of null.
            if (data_set.Tables.Contains("KontrahenciKategorie"))
            {
                List<KontrahentKategoria> l = new List<KontrahentKategoria>();
                foreach (DataRow row in data_set.Tables["KontrahenciKategorie"].Rows)
                {
                    KontrahentKategoria o = new KontrahentKategoria(row);
                    l.Add(o);
                }
                // The collection is built from the temporary list through the list constructor;
                // the category objects themselves are shared, not cloned.
                c = new KontrahentKategoriaCollection(l);
            }

            return c;
        }

        /// <summary>
        /// Funkcja pozwala pobrać dane o kontrahencie w postaci klasy z bazy danych
        /// </summary>
        /// <param name="idKategorii">Id kategorii</param>
        public static KontrahentKategoria GetDataById(Int32 idKategorii)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", idKategorii);

            KontrahentKategoriaCollection data = GetData(filter);
            // Returns null both when no category has the id and when more than one row comes back.
            if (data.Count == 1)
            {
                return data[0];
            }
            return null;
        }

        /// <summary>
        /// ComboBoxItemFactory
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            // The combo box item shows the name and carries Id as its value.
            return new ComboBoxItem(this.Nazwa, this.Id);
        }

        public override String ToString()
        {
            // Lists and combo boxes that call ToString display the category name.
            return this.Nazwa;
        }
    }

    /// <summary>
    /// Kolekcja klasy KontrahentKategoria
    /// </summary>
    public class KontrahentKategoriaCollection : List<KontrahentKategoria>
    {
        public KontrahentKategoriaCollection() : base()
        {            
        }

        public KontrahentKategoriaCollection(List<KontrahentKategoria> list) : base(list)
        {            
        }
    }
}
