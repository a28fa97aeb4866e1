/*
 * Holds one company's data row (t_firmydane joined with t_firmy) and loads it from the database in
 * three ways: a filtered list, a single row by data id or company id, and the process-wide current
 * company. Each loader builds a query with DBQueryBuilder, runs it through iDB.instance and turns
 * every returned DataRow into an instance via the row constructor, which also builds the linked
 * Firma from the same row. The static Aktualne property caches the result of GetAktualne on first
 * read; Refresh or assigning null replaces that cache. The single-row loaders throw
 * iKsorisException instead of returning null when no row matches.
 */
using System.Data;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.PolaDodatkowe;
namespace AlraRel.iKSORIS.Common
{
    public class DaneFirmy
    {
        /// <summary>
        /// Cache behind Aktualne; it stays null until the first load succeeds, so a failed load is
        /// retried on the next read.
        /// </summary>
        private static DaneFirmy _Aktualne = null;
       

        /// <summary>
        /// Backing fields for the plain properties below; the row constructor fills every one of
        /// them from a daf_ column.
        /// </summary>
        private int _Id;
        private int _IdFirmy;
        private string _Nazwa;
        private string _Rachunek;
        private string _Adres;
        private string _KodPocztowy;
        private string _Miejscowosc;
        private string _Regon;
        private string _NIP;
        private string _Telefon;
        private string _Telefon2;
        private string _Fax;
        private string _Email;
        private string _WWW;
        private bool _PlatnikVat;
        private string _Rachunek2;
        private string _Rachunek3;
        private string _OddzialNazwa;
        private string _OddzialAdres;
        private string _OddzialKodPocztowy;
        private string _OddzialMiejscowosc;
        private string _OddzialTelefon;
        private string _OddzialTelefon2;
        private string _OddzialFax;
        private string _OddzialEmail;
        private string _OddzialWWW;
        public const int _STRING_FIELDS_COUNT = 3;
        public static List<string> _StringFieldsLabels = new List<string>(); 





        /// <summary>
        /// Company record built from the fir_ columns of the same joined row, so every query
        /// feeding the row constructor has to join t_firmy.
        /// </summary>
        private Firma _Firma;

        /// <summary>
        /// Loads through GetAktualne on first read; if that throws, the exception reaches the
        /// caller and the cache stays null. Setting null forces a reload on the next read.
        /// </summary>
        public static DaneFirmy Aktualne
        {
            get { 
                if (_Aktualne == null)
                    _Aktualne = GetAktualne();
                return DaneFirmy._Aktualne; 
            }
            set { DaneFirmy._Aktualne = value; }
        }

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public int IdFirmy
        {
            get { return _IdFirmy; }
            set { _IdFirmy = value; }
        }

        public string Nazwa
        {
            get { return _Nazwa; }
            set { _Nazwa = value; }
        }

        public string Rachunek
        {
            get { return _Rachunek; }
            set { _Rachunek = value; }
        }

        public string Adres
        {
            get { return _Adres; }
            set { _Adres = value; }
        }


        /// <summary>
        /// Building and unit numbers are kept apart from Adres and are only combined by
        /// AdresZNumerem.
        /// </summary>
        public string NumerBudynku { get; set; }

        public string NumerLokalu { get; set; }


        /// <summary>
        /// Builds the street line from Adres plus numbers: with Adres "A", NumerBudynku "5" and
        /// NumerLokalu "2" it gives "A 5/2"; with only the building number it gives "A 5"; a unit
        /// number without a building number is dropped and just "A" comes back.
        /// </summary>
        public string AdresZNumerem
        {
            get
            {
                if (!string.IsNullOrEmpty(this.NumerBudynku) && !string.IsNullOrEmpty(this.NumerLokalu))
                {
                    return string.Format("{0} {1}/{2}", this.Adres, this.NumerBudynku, this.NumerLokalu);
                }

                if (!string.IsNullOrEmpty(this.NumerBudynku))
                {
                    return string.Format("{0} {1}", this.Adres, this.NumerBudynku);
                }

                return this.Adres;
            }
        }

        public string KodPocztowy
        {
            get { return _KodPocztowy; }
            set { _KodPocztowy = value; }
        }

        public string Miejscowosc
        {
            get { return _Miejscowosc; }
            set { _Miejscowosc = value; }
        }

        public string Wojewodztwo { get; set; }

        public string Powiat { get; set; }

        public string Gmina { get; set; }

        public string Poczta { get; set; }

        public string Regon
        {
            get { return _Regon; }
            set { _Regon = value; }
        }

        public string NIP
        {
            get { return _NIP; }
            set { _NIP = value; }
        }

        public string Telefon
        {
            get { return _Telefon; }
            set { _Telefon = value; }
        }

        public string Telefon2
        {
            get { return _Telefon2; }
            set { _Telefon2 = value; }
        }

        public string Fax
        {
            get { return _Fax; }
            set { _Fax = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        public string WWW
        {
            get { return _WWW; }
            set { _WWW = value; }
        }

        public bool PlatnikVat
        {
            get { return _PlatnikVat; }
            set { _PlatnikVat = value; }
        }

        public string Rachunek2
        {
            get { return _Rachunek2; }
            set { _Rachunek2 = value; }
        }

        public string Rachunek3
        {
            get { return _Rachunek3; }
            set { _Rachunek3 = value; }
        }

        public string OddzialNazwa
        {
            get { return _OddzialNazwa; }
            set { _OddzialNazwa = value; }
        }

        public string OddzialAdres
        {
            get { return _OddzialAdres; }
            set { _OddzialAdres = value; }
        }

        public string OddzialKodPocztowy
        {
            get { return _OddzialKodPocztowy; }
            set { _OddzialKodPocztowy = value; }
        }

        public string OddzialMiejscowosc
        {
            get { return _OddzialMiejscowosc; }
            set { _OddzialMiejscowosc = value; }
        }

        public string OddzialTelefon
        {
            get { return _OddzialTelefon; }
            set { _OddzialTelefon = value; }
        }

        public string OddzialTelefon2
        {
            get { return _OddzialTelefon2; }
            set { _OddzialTelefon2 = value; }
        }

        public string OddzialFax
        {
            get { return _OddzialFax; }
            set { _OddzialFax = value; }
        }

        public string OddzialEmail
        {
            get { return _OddzialEmail; }
            set { _OddzialEmail = value; }
        }

        public string OddzialWWW
        {
            get { return _OddzialWWW; }
            set { _OddzialWWW = value; }
        }

        public Firma Firma
        {
            get { return _Firma; }
            set { _Firma = value; }
        }

        /// <summary>
        /// Extra per-company fields parsed from the daf_poladodatkowe text column for the FIRMA
        /// card type.
        /// </summary>
        public PolaDodatkoweWartosci PolaDodatkowe { get; set; }

        /// <summary>
        /// Expects a row carrying both fir_ and daf_ columns, as produced by the joins in the
        /// loaders below; PlatnikVat is the only non-string value besides the two ids.
        /// </summary>
        public DaneFirmy(DataRow row)
        {
            _Firma = new Firma(row);
            Id = DBHelper.GetIntVal("daf_id", row);
            IdFirmy = DBHelper.GetIntVal("daf_idfirmy", row);
            Nazwa = DBHelper.GetStringVal("daf_nazwa", row);
            Rachunek = DBHelper.GetStringVal("daf_rachunek", row);
            Adres = DBHelper.GetStringVal("daf_adres", row);
            NumerBudynku = DBHelper.GetStringVal("daf_numerbudynku", row);
            NumerLokalu = DBHelper.GetStringVal("daf_numerlokalu", row);
            KodPocztowy = DBHelper.GetStringVal("daf_kodpocztowy", row);
            Miejscowosc = DBHelper.GetStringVal("daf_miejscowosc", row);
            Wojewodztwo = DBHelper.GetStringVal("daf_wojewodztwo", row);
            Powiat = DBHelper.GetStringVal("daf_powiat", row);
            Gmina = DBHelper.GetStringVal("daf_gmina", row);
            Poczta = DBHelper.GetStringVal("daf_poczta", row);
            Regon = DBHelper.GetStringVal("daf_regon", row);
            NIP = DBHelper.GetStringVal("daf_nip", row);
            Telefon = DBHelper.GetStringVal("daf_telefon", row);
            Telefon2 = DBHelper.GetStringVal("daf_telefon2", row);
            Fax = DBHelper.GetStringVal("daf_fax", row);
            Email = DBHelper.GetStringVal("daf_email", row);
            WWW = DBHelper.GetStringVal("daf_www", row);
            PlatnikVat = DBHelper.GetBoolVal("daf_platnikvat", row);
            Rachunek2 = DBHelper.GetStringVal("daf_rachunek2", row);
            Rachunek3 = DBHelper.GetStringVal("daf_rachunek3", row);
            OddzialNazwa = DBHelper.GetStringVal("daf_oddzialnazwa", row);
            OddzialAdres = DBHelper.GetStringVal("daf_oddzialadres", row);
            OddzialKodPocztowy = DBHelper.GetStringVal("daf_oddzialkodpocztowy", row);
            OddzialMiejscowosc = DBHelper.GetStringVal("daf_oddzialmiejscowosc", row);
            OddzialTelefon = DBHelper.GetStringVal("daf_oddzialtelefon", row);
            OddzialTelefon2 = DBHelper.GetStringVal("daf_oddzialtelefon2", row);
            OddzialFax = DBHelper.GetStringVal("daf_oddzialfax", row);
            OddzialEmail = DBHelper.GetStringVal("daf_oddzialemail", row);
            OddzialWWW = DBHelper.GetStringVal("daf_oddzialwww", row);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("daf_poladodatkowe", row), KARTOTEKA_ENUM.FIRMA);
        }


        /// <summary>
        /// Returns every company together with the data row its fir_iddanych points to, sorted by
        /// daf_nazwa; an empty filter returns all of them. Only the keys IdFirmy and Typ change the
        /// query, and any other key is ignored.
        /// </summary>
        public static List<DaneFirmy> GetData(DBFilterData filter)
        {
            List<DaneFirmy> result = new List<DaneFirmy>();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(" t_firmy ");
            // Joins through fir_iddanych, the company's link to one data row, unlike the
            // single-row loaders, which match daf_idfirmy and keep the highest daf_id.
            qb.AppendJoin(" INNER JOIN t_firmydane ON daf_id = fir_iddanych ");
            qb.AppendOrderBy("daf_nazwa");
            foreach (var item in filter)
            {
                switch (item.Key)
                {
                    case "IdFirmy":
                        qb.AppendWhere(" fir_id = :Id");
                        qb.AddParamName("Id", DBHelper.ParseIdToDB(item.Value));
                        break;
                    // Typ accepts a single int or a List<int>. A non-zero int such as 3 becomes
                    // fir_typ = 3; a list such as {1, 3} becomes fir_typ = ANY of the array [1,
                    // 3]; a one-element list takes the equality form; zero, an empty list or any
                    // other value type adds no condition.
                    case "Typ":
                        var typy = new List<int>();
                        {
                            if (item.Value is int && ((int)item.Value) != 0)
                            {
                                typy.Add((int)item.Value);
                            }
                            else if (item.Value is List<int>)
                            {
                                typy = item.Value as List<int>;
                            }
                        }
                        if (typy.Count == 1)
                        {
                            qb.AppendWhere("fir_typ = :Typ");
                            qb.SetParamValue("Typ", DBHelper.ParseIntToDB(typy[0]));
                        }
                        else if (typy.Count > 1)
                        {
                            qb.AppendWhere("fir_typ = ANY (:Typ)");
                            qb.SetParamValue("Typ", DBHelper.ParseIntArrayToDB(typy));
                        }
                        break;
                }
            }
            string query = qb.GetQuery();
            // The DataSet is read from the query's Result; the name "Firmy" given here is the
            // table name looked up below.
            DataSet ds = (DataSet)iDB.instance.Query(query, "Firmy").Result;


            // No result table means an empty list, not an exception.
            if (ds.Tables.Contains("Firmy"))
            {
                foreach (DataRow row in ds.Tables["Firmy"].Rows)
                {
                    DaneFirmy item = new DaneFirmy(row);
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Loads by data row id (daf_id). Exactly one row must come back; zero rows or a missing
        /// result table throw iKsorisException rather than returning null.
        /// </summary>
        public static DaneFirmy GetDataById(int idDanychFirmy)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(" t_firmydane ");
            qb.AppendJoin(" INNER JOIN t_firmy ON daf_idfirmy = fir_id ");
            qb.AppendWhere(" daf_id = :IdDanychFirmy ");
            qb.SetParamValue("IdDanychFirmy", DBHelper.ParseIntToDB(idDanychFirmy));
            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "DaneFirmy").Result;


            if (ds.Tables.Contains("DaneFirmy"))
            {
                DataRowCollection rows = ds.Tables["DaneFirmy"].Rows;
                if (rows.Count != 1)
                {
                    throw new iKsorisException("Nie znaleziono danych firmy");
                }
                return new DaneFirmy(rows[0]);
            }
            else
            {
                throw new iKsorisException("Brak danych firmy");
            }
        }

        /// <summary>
        /// Loads the data row of a company by fir_id. A company may own several data rows; the
        /// descending sort with LIMIT 1 keeps only the one with the highest daf_id, and no row at
        /// all throws iKsorisException.
        /// </summary>
        public static DaneFirmy GetDataByIdFirmy(int idFirmy)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(" t_firmydane ");
            qb.AppendJoin(" INNER JOIN t_firmy ON daf_idfirmy = fir_id ");
            qb.AppendWhere(" fir_id = :IdFirmy ");
            qb.SetParamValue("IdFirmy", DBHelper.ParseIntToDB(idFirmy));
            qb.AppendOrderBy("daf_id DESC LIMIT 1");
            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "DaneFirmy").Result;


            if (ds.Tables.Contains("DaneFirmy"))
            {
                DataRowCollection rows = ds.Tables["DaneFirmy"].Rows;
                if (rows.Count != 1)
                {
                    throw new iKsorisException("Nie znaleziono danych firmy");
                }
                return new DaneFirmy(rows[0]);
            }
            else
            {
                throw new iKsorisException("Brak danych firmy");
            }
        }
        
        /// <summary>
        /// Outside module 10 it needs the current workstation (Stanowisko.Aktualne) with a non-zero
        /// IdFirmy and loads that company's row; in module 10 no workstation is needed and the row
        /// comes from the company with fir_typ = 1 that is active and marked licensee. In both
        /// cases the highest daf_id wins, and no match throws iKsorisException.
        /// </summary>
        public static DaneFirmy GetAktualne()
        {
            // Checked before the query is built, so the fir_id parameter below never reads a
            // missing workstation.
            if (Config.ID_MODULU != 10)
            {
                if (Stanowisko.Aktualne == null || Stanowisko.Aktualne.IdFirmy == 0)
                {
                    throw new iKsorisException("Nie można pobrać danych firmy - nieustawione stanowisko lub nieprzpisana firma");
                }
            }
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom(" t_firmydane ");
            qb.AppendJoin(" INNER JOIN t_firmy ON daf_idfirmy = fir_id ");
            if (Config.ID_MODULU != 10)
            {
                qb.AppendWhere(" fir_id = :IdFirmy ");
                qb.SetParamValue("IdFirmy", DBHelper.ParseIntToDB(Stanowisko.Aktualne.IdFirmy));
            }
            else
            {
                qb.AppendWhere(" fir_typ = 1 ");
                qb.AppendWhere(" fir_aktywna = true ");
                qb.AppendWhere(" fir_licencjobiorca = true ");
            }
            qb.AppendOrderBy("daf_id DESC LIMIT 1");
            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "DaneFirmy").Result;

            if (ds.Tables.Contains("DaneFirmy"))
            {
                DataRowCollection rows = ds.Tables["DaneFirmy"].Rows;
                if (rows.Count != 1)
                {
                    throw new iKsorisException("Brak danych firmy");
                }
                return new DaneFirmy(rows[0]);
            }
            else
            {
                throw new iKsorisException("Brak danych firmy");
            }
        }

        /// <summary>
        /// Reloads the cache unconditionally; if loading throws, the previous cached value is kept
        /// because the assignment never happens.
        /// </summary>
        public static void Refresh()
        {
            _Aktualne = GetAktualne();
        }
    }
}
