/*
 * Loads charge categories for client cards from the database, joined with their VAT rate, and
 * turns each row into an object. GetData builds a query with GetQuery from the filter pairs, runs
 * it, and passes each result row to the constructor. GetDataById is GetData with a single Id
 * filter. The static Kategorie list is filled on first read with an unfiltered GetData call and
 * kept for the life of the process. Equality and hashing use only Id.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public class KategoriaZasileniaKartyKlienta : BaseObject, INotifyPropertyChanged
    {

        /// <summary>
        /// Stays null until Kategorie is first read, then holds the result of that first load;
        /// nothing shown reloads it, so later database changes are not picked up.
        /// </summary>
        private static List<KategoriaZasileniaKartyKlienta> _Kategorie = null;
        public static List<KategoriaZasileniaKartyKlienta> Kategorie
        {
            get
            {
                if (_Kategorie == null)
                {
                    _Kategorie = GetData(new DBFilterData());
                }
                return _Kategorie;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;



        public int IdStawkiVat { get; set; }

        public StawkaVAT StawkaVat { get; set; }

        public TypKartyKlienta Typ { get; set; }

        public bool Aktywna { get; set; }

        public bool ZawszeDostepny { get; set; }

        public int[] TypyPozycji { get; set; }

        public Color? Kolor { get; set; }

        public int? Kolejnosc { get; set; }

        /// <summary>
        /// Expects a row from the category-to-VAT join, since StawkaVAT is built from the same row
        /// and needs the joined rate columns.
        /// </summary>
        public KategoriaZasileniaKartyKlienta(DataRow row)
        {
            IdStawkiVat = DBHelper.GetIntVal("kza_idstawkivat", row);
            StawkaVat = new StawkaVAT(row);
            Typ = (TypKartyKlienta)DBHelper.GetIntVal("kza_typ", row);
            Id = DBHelper.GetIntVal("kza_id", row);
            Nazwa = DBHelper.GetStringVal("kza_nazwa", row);
            Aktywna = DBHelper.GetBoolVal("kza_aktywna", row);
            ZawszeDostepny = DBHelper.GetBoolVal("kza_zawszedostepny", row);
            TypyPozycji = DBHelper.GetIntArrayVal("kza_typypozycji", row);
            Kolejnosc = DBHelper.GetIntNullableVal("kza_kolejnosc", row);

            // A null or whitespace colour leaves Kolor null; otherwise a missing leading '#' is
            // added, so 00FF00 becomes #00FF00 before ColorConverter parses it.
            var kolor = DBHelper.GetStringVal("kza_kolor", row);
            if(string.IsNullOrWhiteSpace(kolor))
            {
                Kolor = null;
                return;
            }
            if (kolor[0] != '#')
                kolor = "#" + kolor;
            var converter = new System.Drawing.ColorConverter();
            Kolor = (Color?)converter.ConvertFromString(kolor);
        }

        /// <summary>
        /// Each filter key it knows adds one AND-style WHERE clause with its own named parameter,
        /// and unknown keys are ignored. An empty filter returns every category, with no ORDER BY.
        /// </summary>
        private static DBQueryBuilder GetQuery(DBFilterData filter)
        {
            DBQueryBuilder result = new DBQueryBuilder();

            result.AppendFrom("t_kartyklientakategoriezasilen");
            result.AppendJoin(" INNER JOIN t_stawkivat ON kza_idstawkivat = sta_id ");

            foreach (var row in filter)
            {

                switch (row.Key)
                {

                    case "Id":
                        result.AppendWhere("kza_id = :IdKategorii");
                        result.SetParamValue("IdKategorii", DBHelper.ParseIdToDB(row.Value));
                        break;
                    case "Id[]":
                        // Matches any id in the array parameter, so one query can fetch a set of
                        // categories.
                        result.AppendWhere("kza_id =ANY(:Ids)");
                        result.SetParamValue("Ids", DBHelper.ParseIntArrayToDB(row.Value));
                        break;
                    case "IdStawkiVat":
                        result.AppendWhere("kza_idstawkivat = :IdStawki");
                        result.SetParamValue("IdStawki", DBHelper.ParseIdToDB(row.Value));
                        break;
                    case "Typ":
                        result.AppendWhere("kza_typ = :Typ");
                        // The value is cast straight to int, so the caller must put a boxed int
                        // under this key.
                        result.SetParamValue("Typ", DBHelper.ParseIntToDB((int)row.Value));
                        break;


                }
            }
            // Writes the generated SQL to the console on every call.
            Console.WriteLine(result.GetQuery(false));
            return result;
        }

        /// <summary>
        /// Returns an empty list when the result set has no table named Kategorie. Otherwise it
        /// returns one object per row, in the order the database gives them.
        /// </summary>
        public static List<KategoriaZasileniaKartyKlienta> GetData(DBFilterData filter)
        {
            List<KategoriaZasileniaKartyKlienta> result = new List<KategoriaZasileniaKartyKlienta>();

            DBQueryBuilder query = GetQuery(filter);
            var ret = iDB.instance.Query(query.GetQuery(false), "Kategorie");
            DataSet ds = (DataSet)ret.Result;
            if (ds.Tables.Contains("Kategorie"))
            {
                foreach (DataRow row in ds.Tables["Kategorie"].Rows)
                {
                    KategoriaZasileniaKartyKlienta t = new KategoriaZasileniaKartyKlienta(row);
                    result.Add(t);
                }
            }

            return result;
        }
        /// <summary>
        /// Returns null both when no row matches and when more than one does.
        /// </summary>
        public static KategoriaZasileniaKartyKlienta GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);


            var kategorie = GetData(filter);
            if (kategorie.Count == 1)
                return kategorie[0];
            return null;
        }

        /// <summary>
        /// Two categories with the same Id are equal even if their other fields differ. A
        /// non-category argument falls back to the base comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var additionalProp = obj as KategoriaZasileniaKartyKlienta;
            if (additionalProp != null)
                return additionalProp.Id == this.Id;
            return base.Equals(obj);
        }

        /// <summary>
        /// Hashes Id only, to match Equals, so categories can serve as keys in dictionaries and
        /// sets.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
