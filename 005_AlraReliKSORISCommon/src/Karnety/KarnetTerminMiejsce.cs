/*
 * Loads a karnet's term and place pairs by querying t_bilety rows for its id and building one
 * KarnetTerminMiejsce per row. Miejsce and GrupaMiejscNienumerowanych exclude each other, because
 * assigning either one non-null clears the other. Both setters announce MiejsceString, which reads
 * whichever of the two is set. The row constructor picks the group when gmi_id is positive and
 * otherwise the place. When bil_id is positive it also copies that pick into the ZRezerwacji
 * properties.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;

namespace AlraRel.iKSORIS.Common.Karnety
{
    public class KarnetTerminMiejsce : INotifyPropertyChanged
    {
        private bool _Wybrany;
        private Termin _Termin;
        private Miejsce _Miejsce;
        private Miejsce _MiejsceZRezerwacji;
        private KarnetGrupaMiejscNienumerowanych _GrupaMiejscNienumerowanych;
        private KarnetGrupaMiejscNienumerowanych _GrupaMiejscNienumerowanychZRezerwacji;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public bool Wybrany
        {
            get
            {
                return _Wybrany;
            }
            set
            {
                // Notifies only on a real change; re-assigning the same value stays silent.
                if (_Wybrany != value)
                {
                    _Wybrany = value;
                    NotifyPropertyChanged("Wybrany");
                }
                else
                    _Wybrany = value;

            }
            
        }
        public Termin Termin { get => _Termin; set => _Termin = value; }
        public Miejsce Miejsce
        {
            get { return _Miejsce; }
            set
            {
                _Miejsce = value;
                // Clearing goes through the group setter, which also raises MiejsceString. Setting
                // a place therefore raises it twice. There is no loop back here, because that
                // setter receives null and skips its own clearing.
                if (_Miejsce != null)
                    GrupaMiejscNienumerowanych = null;
                NotifyPropertyChanged("MiejsceString");
            }
        }
        /// <summary>
        /// Plain property with no notification, unlike Miejsce.
        /// </summary>
        public Miejsce MiejsceZRezerwacji { get => _MiejsceZRezerwacji; set => _MiejsceZRezerwacji = value; }
        public KarnetGrupaMiejscNienumerowanych GrupaMiejscNienumerowanych {
            get {
                return _GrupaMiejscNienumerowanych;
            }
            set {
                _GrupaMiejscNienumerowanych = value;
                if (_GrupaMiejscNienumerowanych != null)
                    Miejsce = null;
                NotifyPropertyChanged("MiejsceString");
            }
        }
        public KarnetGrupaMiejscNienumerowanych GrupaMiejscNienumerowanychZRezerwacji { get => _GrupaMiejscNienumerowanychZRezerwacji; set => _GrupaMiejscNienumerowanychZRezerwacji = value; }

        public KarnetTerminMiejsce()
        {
            
        }

        public KarnetTerminMiejsce(DataRow row)
        {
            this.Termin = new Termin(row);
            // A positive gmi_id takes the group branch and leaves Miejsce null. Any other value
            // builds a Miejsce from the same row, so exactly one of the two ends up non-null.
            if (DBHelper.GetIntVal("gmi_id", row) > 0)
            {
                this.GrupaMiejscNienumerowanych = new KarnetGrupaMiejscNienumerowanych();
                this.GrupaMiejscNienumerowanych.GrupaMiejsc = new GrupaMiejsc(row);
                // A group read from a row starts with Wybrana true, unlike groups from
                // KarnetGrupaMiejscNienumerowanych.GetData.
                this.GrupaMiejscNienumerowanych.Wybrana = true;
            }
            else
            {
                this.Miejsce = new Miejsce(row);
            }
            // Copies references, not clones, so the ZRezerwacji properties share objects with the
            // current pick. Because only one pick is non-null, the matching ZRezerwacji property
            // is the only one set.
            if (DBHelper.GetIntVal("bil_id", row) > 0)
            {
                this.MiejsceZRezerwacji = this.Miejsce;
                GrupaMiejscNienumerowanychZRezerwacji = GrupaMiejscNienumerowanych;
            }
        }

        public string WydarzenieString
        {
            get
            {
                return Termin.WydarzenieNazwa;
            }
        }

        public string TerminString
        {
            get
            {
                // For example, a date "2020-01-01" and a time "18:00" give "2020-01-01 18:00".
                return Termin.TerminOdData + " " + Termin.TerminOdGodzina;
            }
        }

        public string MiejsceString
        {
            get
            {
                // Miejsce is checked first. The fixed text is returned only when neither a place
                // nor a group is set.
                if (Miejsce != null)
                    return Miejsce.NazwaShort;
                else if (GrupaMiejscNienumerowanych != null)
                    return GrupaMiejscNienumerowanych.GrupaMiejsc.Nazwa;
                else 
                    return "Brak wybranego miejsca";
            }
        }

        public static KarnetTerminMiejsceCollection GetData(int idKarnetu)
        {
            KarnetTerminMiejsceCollection karnetTerminMiejsceCollection = new KarnetTerminMiejsceCollection();

            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendFrom(" t_bilety ");
            dBQueryBuilder.AppendFrom(" inner join " + Termin.GetDataSQL("on bil_idterminu = ter_id"));
            dBQueryBuilder.AppendFrom(" inner join t_miejsca on bil_idmiejsca = mie_id");
            dBQueryBuilder.AppendJoin("LEFT JOIN t_sektory ON t_miejsca.mie_idsektora = t_sektory.sek_id");
            // A left join, so tickets whose place has no matching group still return a row.
            dBQueryBuilder.AppendFrom(" left join t_grupymiejsc on mie_id = gmi_idmiejscanienumerowanego ");
            dBQueryBuilder.AppendWhere(" bil_idkarnetu = :idKarnetu ");
            // The karnet id is bound as a parameter instead of being written into the SQL text.
            dBQueryBuilder.SetParamValue("idKarnetu", DBHelper.ParseIntToDB(idKarnetu));
            String query = dBQueryBuilder.GetQuery(false);

            // .Result blocks until the query finishes.
            DataSet DS = (DataSet)Database.iDB.instance.Query(query, "TerminyMiejsca").Result;

            // If the result has no TerminyMiejsca table, the method returns an empty collection.
            if(DS.Tables.Contains("TerminyMiejsca"))
            {
                foreach(DataRow row in DS.Tables["TerminyMiejsca"].Rows)
                {
                    karnetTerminMiejsceCollection.Add(new KarnetTerminMiejsce(row));
                }
            }

            return karnetTerminMiejsceCollection;
        }
    }
}
