/*
 * Loads seat groups from the t_grupymiejsc table and turns each result row into a GrupaMiejsc
 * object. GetData translates filter entries into WHERE clauses, joins and parameters on a
 * DBQueryBuilder. It then runs the query synchronously and passes the resulting table to
 * GrupaMiejscCollection.GetFromDS. The DataRow constructor reads the plain gmi_ columns, plus
 * whatever seat-count and term columns the joins added, to fill the counters and decide whether
 * the group is switched off at the term's start. MiejscaWlaczone and MiejscaWolne raise
 * PropertyChanged when set, so a bound view sees counter updates.
 */
using System;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
using AlraRel.iKSORIS.Common.Slowniki;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Klasa reprezentujaca grupe miejsc.
    /// </summary>
    public class GrupaMiejsc : BaseObject, INotifyPropertyChanged
    {
        #region Variables and Properties
        /// <summary>
        /// Pole tlumaczenia.
        /// </summary>
        public PoleTlumaczenia NazwaTlumaczenia { get; set; }
        /// <summary>
        /// Id obiektu, ktoremu przypisana jest grupa miejsc
        /// </summary>
        public int IdObiektu { get; set; }
        /// <summary>
        /// Data od kiedy grupa jest wylaczona
        /// </summary>
        public DateTime? WylaczonaOd { get; set; }
        /// <summary>
        /// Data do kiedy grupa jest wylaczona
        /// </summary>
        public DateTime? WylaczonaDo { get; set; }
        /// <summary>
        /// Opis z wytlumaczeniem powodu wylaczenia
        /// </summary>
        public string WylaczonaOpis { get; set; }
        /// <summary>
        /// Miejsce nienumerowane, do ktorego przynaleza miejsca w grupie.
        /// </summary>
        public int IdMiejscaNienumerowanego { get; set; }
        /// <summary>
        /// Wizualizacja miejsc w grupie
        /// </summary>
        public int IdWizualizacji { get; set; }
        /// <summary>
        /// Opis grupy
        /// </summary>
        public string Opis { get; set; }
        /// <summary>
        /// Kolejnosc prezentacji na liscie
        /// </summary>
        private int Kolejnosc { get; set; }

        /// <summary>
        /// Wskazuje czy grupa jest numerowana
        /// </summary>
        public bool Numerowana { get { return IdMiejscaNienumerowanego == 0; } }

        /// <summary>
        /// Starts true in the DataRow constructor and is cleared there only by the term check. The
        /// parameterless constructor leaves it at the bool default of false.
        /// </summary>
        public bool Wlaczona { get; set; }

        /// <summary>
        /// Backing field; the copy constructor writes it directly, so copying raises no change
        /// notification.
        /// </summary>
        private long _MiejscaWlaczone;
        /// <summary>
        /// Every assignment raises PropertyChanged with this property's name, even when the new
        /// value equals the old one.
        /// </summary>
        public long MiejscaWlaczone
        {
            get { return _MiejscaWlaczone; }
            set
            {
                _MiejscaWlaczone = value;
                NotifyPropertyChanged("MiejscaWlaczone");
            }
        }

        private long _MiejscaWolne;
        /// <summary>
        /// Same notifying pattern as MiejscaWlaczone, reported under the name "MiejscaWolne".
        /// </summary>
        public long MiejscaWolne
        {
            get { return _MiejscaWolne; }
            set
            {
                _MiejscaWolne = value;
                NotifyPropertyChanged("MiejscaWolne");
            }
        }

        /// <summary>
        /// Filled only from rows carrying the id_grupymiejsc column, and unlike the two counters
        /// above it raises no change notification.
        /// </summary>
        public long MiejscaWszystkie { get; set; }
        #endregion

        #region Konstruktory
        /// <summary>
        /// Konstruktor bezparametryczny. Nic nie robi.
        /// </summary>
        public GrupaMiejsc()
            : base()
        { }

        /// <summary>
        /// Konstruktor inicjujacy obiekt danymi z rekordu tabeli
        /// </summary>
        /// <param name="row"></param>
        public GrupaMiejsc(DataRow row)
        {
            // The gmi_ columns come from t_grupymiejsc itself; the seat-count and ter_ columns
            // read further down depend on which joins the query added.
            Id = DBHelper.GetIntVal("gmi_id", row);
            IdObiektu = DBHelper.GetIntVal("gmi_idobiektu", row);
            Nazwa = DBHelper.GetStringVal("gmi_nazwa", row);
            WylaczonaOd = DBHelper.GetDateTimeNullableVal("gmi_wylaczonaod", row);
            WylaczonaDo = DBHelper.GetDateTimeNullableVal("gmi_wylaczonado", row);
            WylaczonaOpis = DBHelper.GetStringVal("gmi_wylaczonaopis", row);
            // Enabled by default; the term check below is the only place this constructor switches
            // it off.
            Wlaczona = true;
            IdMiejscaNienumerowanego = DBHelper.GetIntVal("gmi_idmiejscanienumerowanego", row);
            IdWizualizacji = DBHelper.GetIntVal("gmi_idwizualizacji", row);
            Opis = DBHelper.GetStringVal("gmi_opis", row);
            Kolejnosc = DBHelper.GetIntVal("gmi_kolejnosc", row);
            
            // Dictionary values and extra fields are both parsed from text columns of the same
            // row, tagged with the GRUPAMIEJSC record type.
            WartosciSlownikow = new WartosciSlownikow(DBHelper.GetStringVal("gmi_wartoscislownikow", row), KARTOTEKA_ENUM.GRUPAMIEJSC);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("gmi_poladodatkowe", row), KARTOTEKA_ENUM.GRUPAMIEJSC);

            // Only a row with the id_grupymiejsc column carries a total count, so in the other
            // branch MiejscaWszystkie keeps its default of 0. The per-group free-seat function
            // joined by GetData names its group column mie_idgrupymiejsc and so takes the other
            // branch, with wolne and wlaczone read as the refresh methods read them.
            if (DBHelper.ConstainsColumn("id_grupymiejsc", row))
            { 
                // In this branch the wolne column goes to MiejscaWlaczone and dostepne goes to
                // MiejscaWolne.
                MiejscaWlaczone = DBHelper.GetInt64Val("wolne", row);
                MiejscaWolne = DBHelper.GetInt64Val("dostepne", row);
                MiejscaWszystkie = DBHelper.GetInt64Val("ilosc", row);
            }
            else
            {
                MiejscaWlaczone = DBHelper.GetInt64Val("wlaczone", row);
                MiejscaWolne = DBHelper.GetInt64Val("wolne", row);
            }

            // GetData supplies both ter_ columns through the t_terminy join added for the
            // IdTerminu filter.
            if (DBHelper.ConstainsColumn("ter_id", row) && DBHelper.ConstainsColumn("ter_od", row))
            {
                DateTime begin = DBHelper.GetDateTimeVal("ter_od", row);

                // The group is switched off only when both exclusion dates are set and the term
                // start lies strictly between them. With WylaczonaOd on day 1, WylaczonaDo on day
                // 10 and ter_od on day 5, Wlaczona becomes false. A ter_od on day 1 or day 10, or
                // a null WylaczonaDo, leaves it true.
                if (WylaczonaOd != null)
                {
                    if (WylaczonaOd < begin)
                    {
                        if (WylaczonaDo != null)
                            if (WylaczonaDo > begin)
                            {
                                Wlaczona = false;
                            }
                    }
                }
            }

            // The translation field is built last from its own text column, whichever counter
            // branch ran above.
            NazwaTlumaczenia = new PoleTlumaczenia(DBHelper.GetStringVal("gmi_nazwa_tlumaczenia", row));
        }

        /// <summary>
        /// Prosty konstruktor kopiujący. 
        /// </summary>
        /// <param name="grupa">obiekt wzorcowy</param>
        public GrupaMiejsc(GrupaMiejsc grupa)
            : base(grupa)
        {
            // Fields are copied one by one after the base class has copied its part.
            IdObiektu = grupa.IdObiektu;
            WylaczonaOd = grupa.WylaczonaOd;
            WylaczonaDo = grupa.WylaczonaDo;
            WylaczonaOpis = grupa.WylaczonaOpis;
            IdMiejscaNienumerowanego = grupa.IdMiejscaNienumerowanego;
            IdWizualizacji = grupa.IdWizualizacji;
            Opis = grupa.Opis;
            Kolejnosc = grupa.Kolejnosc;
            Wlaczona = grupa.Wlaczona;
            // Backing fields are assigned instead of the properties, so no PropertyChanged event
            // fires while copying.
            _MiejscaWlaczone = grupa._MiejscaWlaczone;
            _MiejscaWolne = grupa._MiejscaWolne;
            MiejscaWszystkie = grupa.MiejscaWszystkie;
        }
        #endregion

        /// <summary>
        /// Pobranie danych.
        /// </summary>
        /// <returns>GrupaMiejscCollection</returns>
        public static GrupaMiejscCollection GetData()
        { return GetData(new DBFilterData()); }

        /// <summary>
        /// Pobranie danych.
        /// </summary>
        /// <param name="filter">Filtr danych.</param>
        /// <returns>GrupaMiejscCollection</returns>
        public static GrupaMiejscCollection GetData(DBFilterData filter)
        {
            // Rows come back sorted by gmi_kolejnosc and then by name. Filter keys not matched by
            // the switch below add nothing to the query.
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendFrom("t_grupymiejsc");
            query.AppendOrderBy(" gmi_kolejnosc, gmi_nazwa ");
            foreach (var entry in filter)
            {
                switch (entry.Key)
                {
                    case "Id":
                        {
                            query.AppendWhere("gmi_id = :Id");
                            query.SetParamValue("Id", DBHelper.ParseIdToDB(entry.Value));
                            break;
                        }

                    case "IdTerminu":
                        {
                            // The inner join keeps only groups belonging to the term's object and
                            // adds the ter_ columns used by the exclusion check. If the term id
                            // matches no row, the result is empty.
                            query.AppendJoin(" INNER JOIN t_terminy ON ter_idobiektu = gmi_idobiektu AND ter_id = :idTerminu ");
                            // The free-seat function is joined only when both a term and an
                            // availability id are given. Its idDostepnosci value is set in that
                            // key's own case, so the order of entries in the filter does not
                            // matter.
                            if (filter.HasValue("IdDostepnosci"))
                            {
                                query.AppendJoin(" LEFT JOIN f_terminy_wolnemiejsca_wgrupach(:idTerminu,:idDostepnosci) ON mie_idgrupymiejsc = gmi_id ");
                                query.AddParamName("idDostepnosci");
                            }
                            query.SetParamValue("idTerminu", DBHelper.ParseIntToDB(entry.Value));
                            break;
                        }

                    case "KarnetObiektyIds":
                        {
                            // ANY matches groups belonging to any of the object ids in the
                            // supplied array.
                            query.AppendWhere(" gmi_idobiektu = ANY (:obiekty)  ");
                            query.SetParamValue("obiekty", DBHelper.ParseIntArrayToDB(entry.Value));
                            break;
                        }
                    // On its own this key only sets the parameter value; the SQL refers to it only
                    // through the join added in the IdTerminu case.
                    case "IdDostepnosci":
                        {
                            query.SetParamValue("idDostepnosci", DBHelper.ParseIntToDB(entry.Value));
                            break;
                        }
                    case "Nienumerowane":
                        {
                            // This filter takes no value; only the presence of the key matters.
                            query.AppendWhere(" gmi_idmiejscanienumerowanego IS NOT NULL ");
                            break;
                        }
                }
            }

            // Result blocks the calling thread until the asynchronous query finishes; the rows
            // land in a table named GrupyMiejsc.
            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(false), "GrupyMiejsc").Result;

            // When the DataSet has no such table, an empty collection is returned rather than
            // null.
            if (ds.Tables.Contains("GrupyMiejsc"))
            {
                return GrupaMiejscCollection.GetFromDS(ds, "GrupyMiejsc");
            }
            else
            {
                return new GrupaMiejscCollection();
            }
        }

        /// <summary>
        /// Returns the group only when the Id filter yields exactly one row; zero rows, or more
        /// than one, give null.
        /// </summary>
        public static GrupaMiejsc GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            GrupaMiejscCollection grupyMiejsc = GetData(filter);
            if (grupyMiejsc.Count == 1)
            {
                return grupyMiejsc[0];
            }
            else
            {
                return null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are invoked only when at least one is attached, so counter setters called
        /// inside constructors, before any subscription, raise nothing.
        /// </summary>
        protected void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
