/*
 * Event record loaded from t_wydarzenia rows, with a static cache of events that is filled on
 * first use. The static WydarzenieCollection property loads it through GetData with DefaultFilter,
 * which leaves archived events out; Refresh and the setter replace that cache. GetData builds the
 * query, runs it through iDB and turns each row into a Wydarzenie through the DataRow constructor.
 * Ordering and equality both use Id alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Common.PolaDodatkowe;

namespace AlraRel.iKSORIS.Common
{
    public class Wydarzenie : BaseObject, IComboBoxItemFactory, IComparable
    {
        /// <summary>
        /// Shared by all instances and filled on the first read of WydarzenieCollection; it stays
        /// as loaded until Refresh or the setter replaces it.
        /// </summary>
        private static WydarzenieCollection _WydarzenieCollection;
        public PoleTlumaczenia NazwaTlumaczenia { get; set; }
        public string Opis { get; set; }
        public string Kolor { get; set; }
        public short Uczestnicy { get; set; }
        public bool Archiwum { get; set; }
        public int MaxIloscRezerwacji { get; set; }
        public int? IdSprzedawcy { get; set; }
        public int TypWyswietlaniaCzasuTerminu { get; set; }

        public bool ObslugaTematowWymagana { get; set; }
        public bool ObslugaJezykowWymagana { get; set; }
        
        public ObslugaTematowJezykow ObslugaTematow { get; set; }

        public ObslugaTematowJezykow ObslugaJezykow { get; set; }

        #region Constructors

        public Wydarzenie()
        {
        }
        
        public Wydarzenie(int id, string nazwa)
        {
            this.Id = id;
            this.Nazwa = nazwa;
        }
        
        /// <summary>
        /// Maps one wyd_-prefixed column to each property. The two Obsluga columns are read as
        /// 16-bit numbers and cast to ObslugaTematowJezykow, so a stored number must equal a
        /// member's value to stand for a named option.
        /// </summary>
        public Wydarzenie(System.Data.DataRow row)
        {
            Id = DBHelper.GetIntVal("wyd_id", row);
            Nazwa = DBHelper.GetStringVal("wyd_nazwa", row);
            NazwaTlumaczenia = new PoleTlumaczenia(DBHelper.GetStringVal("wyd_nazwa_tlumaczenia", row));

            Opis = DBHelper.GetStringVal("wyd_opis", row);
            Uczestnicy = DBHelper.GetInt16Val("wyd_uczestnicy", row);
            Kolor = DBHelper.GetStringVal("wyd_kolor", row);
            Archiwum = DBHelper.GetBoolVal("wyd_archiwum", row);
            MaxIloscRezerwacji = DBHelper.GetIntVal("wyd_maxiloscrezerwacji", row);
            TypWyswietlaniaCzasuTerminu = DBHelper.GetIntVal("wyd_typwyswietlaniaczasuterminu", row);
            IdSprzedawcy = DBHelper.GetIntNullableVal("wyd_idsprzedawcy", row);
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("wyd_wartoscislownikow", row), KARTOTEKA_ENUM.WYDARZENIA);
            this.PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("wyd_poladodatkowe", row), KARTOTEKA_ENUM.WYDARZENIA);
            
            ObslugaTematow = (ObslugaTematowJezykow) DBHelper.GetInt16Val("wyd_obslugatematow", row);
            ObslugaJezykow = (ObslugaTematowJezykow)DBHelper.GetInt16Val("wyd_obslugajezykow", row);
            ObslugaTematowWymagana = DBHelper.GetBoolVal("wyd_obslugatematowwymagana", row);
            ObslugaJezykowWymagana = DBHelper.GetBoolVal("wyd_obslugajezykowwymagana", row);
        }

        public static WydarzenieCollection WydarzenieCollection
        {
            get
            {
                if (_WydarzenieCollection == null)
                {
                    _WydarzenieCollection = GetData();
                }
                return _WydarzenieCollection;
            }
            set
            {
                _WydarzenieCollection = value;
            }
        }
        #endregion
        /// <summary>
        /// An event counts as active exactly when it is not archived.
        /// </summary>
        public override bool IsActive()
        {
            return !this.Archiwum;
        }
        /// <summary>
        /// Although this is an instance method, it reloads the static cache with the default
        /// filter, so the change reaches every caller of WydarzenieCollection.
        /// </summary>
        public void Refresh()
        {
            _WydarzenieCollection = GetData();
        }
        
        public static WydarzenieCollection GetData()
        {
            return GetData(Wydarzenie.DefaultFilter());
        }
        
        /// <summary>
        /// Reads only the "Archiwum" key: false adds wyd_archiwum = false, while true, or no such
        /// key, returns archived and active events alike. Results are ordered by wyd_kolejnosc and
        /// then by wyd_nazwa.
        /// </summary>
        public static WydarzenieCollection GetData(DBFilterData filter)
        {
            WydarzenieCollection rv = new WydarzenieCollection();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_wydarzenia");
            qb.AppendOrderBy("wyd_kolejnosc,wyd_nazwa");
            foreach (KeyValuePair<string, object> f in filter)
            {
                if (f.Key == "Archiwum")
                {
                    if (!(bool)f.Value)
                    {
                        qb.AppendWhere(" wyd_archiwum = false ");
                    }
                }
            }
            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(false), "Wydarzenia").Result;
            // If the result has no Wydarzenia table, the returned collection is empty rather than
            // null.
            if (ds.Tables.Contains("Wydarzenia"))
            {
                foreach (DataRow r in ds.Tables["Wydarzenia"].Rows)
                {
                    Wydarzenie wyd = new Wydarzenie(r);
                    rv.Add(wyd);
                }
            }

            return rv;
        }

        /// <summary>
        /// Setting Archiwum to false here is what keeps archived events out of the cached
        /// collection.
        /// </summary>
        public static DBFilterData DefaultFilter()
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Archiwum", false);
            return filter;
        }        
        
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(Nazwa, Id);
        }
        
        /// <summary>
        /// Orders by Id only; obj must be a Wydarzenie or the cast throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.Id.CompareTo(((Wydarzenie)obj).Id);
        }
        
        /// <summary>
        /// Two events are equal when their Ids match, whatever their other fields hold.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Id.Equals(((Wydarzenie)obj).Id);
        }
    }
}
