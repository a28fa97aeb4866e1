/*
 * Loads reservation categories from t_rezerwacjekategorie and also holds two filter classes, one
 * for reservations and one for orders. GetData turns a DBFilterData into WHERE conditions, runs
 * the query and wraps each returned row through the DataRow constructor. GetDataById and the
 * cached KASOWA property both build on GetData. RezerwacjeFilter and ZamowieniaFilter are plain
 * property holders with defaults and no logic of their own.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Rezerwacje
{
    public class RezerwacjaKategoria : BaseObject
    {
        private static RezerwacjaKategoria _KASOWA;
        /// <summary>
        /// Loaded on first read as the category with id 1 and kept in a static field for later
        /// reads. If that lookup returns null, the field stays null and the next read queries the
        /// database again.
        /// </summary>
        public static RezerwacjaKategoria KASOWA { get { if (_KASOWA == null) _KASOWA = RezerwacjaKategoria.GetDataById(1); return _KASOWA; } }
        private int _NadmiaroweMiejsca;
        public int NadmiaroweMiejsca
        {
            set { _NadmiaroweMiejsca = value; }
            get { return _NadmiaroweMiejsca; }
        }
        /// <summary>
        /// Filled from the rek_slownikirezerwacjiwymagane array column; SlownikiNiewymagane below
        /// comes from rek_slownikirezerwacji instead.
        /// </summary>
        private int[] _SlownikiWymagane;
        public int[] SlownikiWymagane
        {
            set { _SlownikiWymagane = value; }
            get { return _SlownikiWymagane; }
        }
        private int[] _SlownikiNiewymagane;
        public int[] SlownikiNiewymagane
        {
            set { _SlownikiNiewymagane = value; }
            get { return _SlownikiNiewymagane; }
        }
        public RezerwacjaKategoria(DataRow row)
        {
            Id = DBHelper.GetIntVal("rek_id", row);
            // Read with GetInt16Val and stored in an int property.
            NadmiaroweMiejsca = DBHelper.GetInt16Val("rek_nadmiarowemiejsca", row);
            Nazwa = DBHelper.GetStringVal("rek_nazwa", row);
            SlownikiNiewymagane = DBHelper.GetIntArrayVal("rek_slownikirezerwacji", row);
            SlownikiWymagane = DBHelper.GetIntArrayVal("rek_slownikirezerwacjiwymagane", row);
        }

        /// <summary>
        /// Each recognised filter key adds one condition: "Id" is an exact match, "Id[]" matches
        /// any id in an array, and "Id&lt;&gt;" excludes one id. Other keys are ignored, and an
        /// empty filter returns every category.
        /// </summary>
        public static RezerwacjaKategoriaCollection GetData(DBFilterData filter)
        {
            RezerwacjaKategoriaCollection col = new RezerwacjaKategoriaCollection();

            DBQueryBuilder qb = new DBQueryBuilder();

            qb.AppendSelect("rek_id,rek_nadmiarowemiejsca,rek_nazwa,rek_slownikirezerwacji,rek_slownikirezerwacjiwymagane");
            qb.AppendFrom(" t_rezerwacjekategorie ");

            string orderBy = string.Empty;
            foreach (KeyValuePair<string, object> pair in filter)
            {
                switch (pair.Key)
                {
                    case "Id":
                        {
                            qb.AppendWhere("rek_id = :IdKategorii");
                            qb.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(pair.Value));
                            break;
                        }
                    case "Id[]":
                        {
                            // =ANY( array ) matches a row when rek_id equals any element of the
                            // array parameter.
                            qb.AppendWhere("rek_id =ANY( :IdKategorii )");
                            qb.SetParamValue("IdKategorii", DBHelper.ParseIntArrayToDB(pair.Value));

                            break;
                        }
                    case "Id<>":
                        {
                            qb.AppendWhere("rek_id <> :IdKategorii");
                            qb.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(pair.Value));
                            break;
                        }
                    default:
                        break;
                }
            }
            // With no explicit ordering, categories come back highest id first.
            if (orderBy.Length == 0)
            {
                qb.AppendOrderBy("rek_id DESC");
            }
            else
            {
                qb.AppendOrderBy(orderBy);
            }
            string q = qb.GetQuery(false);
            DataSet ds = (DataSet)iDB.instance.Query(qb.GetQuery(false), "RezerwacjeKategorie").Result;
            // If the result has no table with this name, the method returns an empty collection
            // instead of reading rows.
            if (ds.Tables.Contains("RezerwacjeKategorie"))
            {
                foreach (DataRow w in ds.Tables["RezerwacjeKategorie"].Rows)
                {
                    RezerwacjaKategoria kat = new RezerwacjaKategoria(w);
                    col.Add(kat);
                }
            }
            return col;
        }
        /// <summary>
        /// Returns the category only when exactly one row matches; no match returns null, and so
        /// would more than one match.
        /// </summary>
        public static RezerwacjaKategoria GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            RezerwacjaKategoriaCollection col = GetData(filter);
            if (col.Count == 1)
            {
                return col[0];
            }
            return null;
        }
    }
    public class RezerwacjaKategoriaCollection : List<RezerwacjaKategoria>
    {
        public RezerwacjaKategoriaCollection() : base() { }
    }
    /// <summary>
    /// Criteria for reservation searches: ids default to 0, the text filter to an empty string and
    /// Od/Do to the full DateTime range, with TylkoZBiletamiZarezerwowanymi on by default.
    /// </summary>
    public class RezerwacjeFilter
    {
        public int IdRezerwacji { get; set; } = 0;
        public int IdWydarzenia { get; set; } = 0;
        public int IdObiektu { get; set; } = 0;
        public int IdLokalizacji { get; set; } = 0;
        public int IdKontrahenta { get; set; } = 0;
        public string KontrahentString { get; set; } = string.Empty;
        public int IdTerminu { get; set; } = 0;
        public DateTime Od { get; set; } = DateTime.MinValue;
        public DateTime Do { get; set; } = DateTime.MaxValue;

        public bool TylkoZBiletamiZarezerwowanymi { get; set; } = true;
    }
    /// <summary>
    /// Criteria for order searches. Each property is backed by a field below that holds its
    /// default: StatusRealizacji and StatusAnulowania start at 1, StatusSplaty, SposobDostawy and
    /// the ids at 0, NumerZamowienia at null and Od/Do at the full DateTime range.
    /// </summary>
    public class ZamowieniaFilter
    {
        public int StatusSplaty { get { return _StatusSplaty; } set { _StatusSplaty = value; } }
        public int SposobDostawy { get { return _SposobDostawy; } set { _SposobDostawy = value; } }
        public int StatusAnulowania { get { return _StatusAnulowania; } set { _StatusAnulowania = value; } }
        public int StatusRealizacji { get { return _StatusRealizacji; } set { _StatusRealizacji = value; } }
        public string NumerZamowienia { get { return _NumerZamowienia; } set { _NumerZamowienia = value; } }
        public int IdTerminu { get { return _IdTerminu; } set { _IdTerminu = value; } }
        public string KontrahentString { get { return _KontrahentString; } set { _KontrahentString = value; } }
        public int IdKontrahenta { get { return _IdKontrahenta; } set { _IdKontrahenta = value; } }
        public int IdKategorii { get { return _IdKategorii; } set { _IdKategorii = value; } }
        public DateTime Do { get { return _Do; } set { _Do = value; } }
        public DateTime Od { get { return _Od; } set { _Od = value; } }
        public int IdObiektu { get { return _IdObiektu; } set { _IdObiektu = value; } }
        public int IdLokalizacji { get { return _IdLokalizacji; } set { _IdLokalizacji = value; } }
        public int IdWydarzenia { get { return _IdWydarzenia; } set { _IdWydarzenia = value; } }
        private DateTime _Od = DateTime.MinValue;
        private DateTime _Do = DateTime.MaxValue;
        private int _IdWydarzenia = 0;
        private int _IdObiektu = 0;
        private int _IdLokalizacji = 0;
        private int _IdKontrahenta = 0;
        private int _IdKategorii = 0;
        private int _IdTerminu = 0;
        private string _KontrahentString = string.Empty;
        private string _NumerZamowienia = null;
        private int _StatusRealizacji = 1;
        private int _StatusAnulowania = 1;
        private int _StatusSplaty = 0;
        private int _SposobDostawy = 0;
    }
}
