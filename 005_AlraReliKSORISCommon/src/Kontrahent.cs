/*
 * Loads contractors from t_kontrahenci joined with their current t_kontrahencidane row and with
 * two t_kraje rows, one for the main country and one for the correspondence country. Each result
 * row is mapped into a Kontrahent by the DataRow constructor. GetDataRowCollection builds the
 * query from filter keys, GetData turns the rows into a KontrahentCollection, and the by-id
 * helpers accept only a single matching row. GetDataByIdDanychDataRow starts from
 * t_kontrahencidane instead, so it can load any data row by its own id. GetSQLFields produces
 * aliased columns that the constructor reads back with a prefix. Photos load lazily on first
 * access to Zdjecia.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Kontrahent (t_kontrahenci) wraz z aktualnymi danymi (t_kontrahencidane, kod_id = kon_iddanych)
    /// </summary>
    public class Kontrahent : BaseObject
    {
        /// <summary>
        /// Kolumny t_kontrahenci czytane przez konstruktor
        /// </summary>
        public static List<string> FieldList = new List<string>()
        {
            "kon_id", "kon_iddanych", "kon_symbol", "kon_idzewnetrzne", "kon_typ", "kon_rodzaj", "kon_idkategorii",
            "kon_email", "kon_telefon", "kon_telefonkomorkowy", "kon_edokumenty"
        };

        /// <summary>
        /// Kolumny t_kontrahencidane czytane przez konstruktor
        /// </summary>
        public static List<string> FieldListDane = new List<string>()
        {
            "kod_id", "kod_idkontrahenta", "kod_nazwa", "kod_imie", "kod_nazwisko", "kod_pesel", "kod_nip", "kod_numerdokumentu",
            "kod_adres", "kod_kod", "kod_miejscowosc", "kod_idkraju",
            "kod_adreskorespondencyjny", "kod_knazwa", "kod_kadres", "kod_kkod", "kod_kmiejscowosc", "kod_kidkraju"
        };

        /// <summary>
        /// Czy obsługiwani są kontrahenci nieokreślonego rodzaju (KONTRAHENT_RODZAJ.NIEOKRESLONY)
        /// </summary>
        public static bool ObslugaKontrahentowNieokreslonych { get; set; }

        public int IdDanychKontrahenta { get; set; }
        public string Symbol { get; set; }
        public string IdZewnetrzne { get; set; }
        /// <summary>
        /// Typy kontrahenta (kon_typ, np. 5 - organizator, 8 - uczestnik)
        /// </summary>
        public List<Int32> Typ { get; set; }
        /// <summary>
        /// Rodzaj kontrahenta (KONTRAHENT_RODZAJ)
        /// </summary>
        public int Rodzaj { get; set; }
        public int IdKategorii { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
        public string TelefonKomorkowy { get; set; }
        public bool EDokumenty { get; set; }

        public string Imie { get; set; }
        public string Nazwisko { get; set; }
        public string Pesel { get; set; }
        public string Nip { get; set; }
        public string NumerDokumentu { get; set; }
        public string Adres { get; set; }
        public string Kod { get; set; }
        public string Miejscowosc { get; set; }
        public Kraj Kraj { get; set; }

        /// <summary>
        /// Czy kontrahent ma adres korespondencyjny (Nazwa2, Adres2, Kod2, Miejscowosc2, Kraj2)
        /// </summary>
        public bool AdresKorespondencyjny { get; set; }
        public string Nazwa2 { get; set; }
        public string Adres2 { get; set; }
        public string Kod2 { get; set; }
        public string Miejscowosc2 { get; set; }
        public Kraj Kraj2 { get; set; }

        /// <summary>
        /// Read-only alias of Adres. Ulica2 is the same for Adres2.
        /// </summary>
        public string Ulica { get { return Adres; } }
        public string Ulica2 { get { return Adres2; } }

        /// <summary>
        /// Null means the photos have not been loaded yet. Once loaded, the list is cached, even
        /// when it is empty.
        /// </summary>
        private List<Zdjecie> _Zdjecia;
        /// <summary>
        /// Zdjęcia kontrahenta, czytane przy pierwszym odczycie
        /// </summary>
        public List<Zdjecie> Zdjecia
        {
            get
            {
                // The list is created before the query, so a contractor with Id 0 gets an empty
                // list without any database call. An empty result also stays cached, so photos
                // added later are not seen by this instance. Rows are ordered by kzd_id, and each
                // photo gets a reference back to this contractor.
                if (_Zdjecia == null)
                {
                    _Zdjecia = new List<Zdjecie>();
                    if (Id != 0)
                    {
                        DBQueryBuilder query = new DBQueryBuilder();
                        query.AppendFrom("t_kontrahencizdjecia");
                        query.AppendWhere("kzd_idkontrahenta = :IdKontrahenta");
                        query.AppendOrderBy("kzd_id");
                        query.SetParamValue("IdKontrahenta", DBHelper.ParseIntToDB(Id));
                        DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(false), "Zdjecia").Result;
                        // If the result has no table named Zdjecia, the list stays empty.
                        if (ds.Tables.Contains("Zdjecia"))
                        {
                            foreach (DataRow row in ds.Tables["Zdjecia"].Rows)
                                _Zdjecia.Add(new Zdjecie(row) { Kontrahent = this });
                        }
                    }
                }
                return _Zdjecia;
            }
        }

        public Kontrahent()
        {
            // Typ, Kraj and Kraj2 start as empty objects, so they are not null on a new instance.
            Typ = new List<Int32>();
            Kraj = new Kraj();
            Kraj2 = new Kraj();
        }

        public Kontrahent(Kontrahent kontrahent)
            : base(kontrahent)
        {
            IdDanychKontrahenta = kontrahent.IdDanychKontrahenta;
            Symbol = kontrahent.Symbol;
            IdZewnetrzne = kontrahent.IdZewnetrzne;
            // Typ is copied into a new list, so the two instances do not share it. Kraj and Kraj2
            // are assigned by reference and are shared. _Zdjecia is not copied, so the copy loads
            // its photos again on first access.
            Typ = new List<Int32>(kontrahent.Typ);
            Rodzaj = kontrahent.Rodzaj;
            IdKategorii = kontrahent.IdKategorii;
            Email = kontrahent.Email;
            Telefon = kontrahent.Telefon;
            TelefonKomorkowy = kontrahent.TelefonKomorkowy;
            EDokumenty = kontrahent.EDokumenty;
            Imie = kontrahent.Imie;
            Nazwisko = kontrahent.Nazwisko;
            Pesel = kontrahent.Pesel;
            Nip = kontrahent.Nip;
            NumerDokumentu = kontrahent.NumerDokumentu;
            Adres = kontrahent.Adres;
            Kod = kontrahent.Kod;
            Miejscowosc = kontrahent.Miejscowosc;
            Kraj = kontrahent.Kraj;
            AdresKorespondencyjny = kontrahent.AdresKorespondencyjny;
            Nazwa2 = kontrahent.Nazwa2;
            Adres2 = kontrahent.Adres2;
            Kod2 = kontrahent.Kod2;
            Miejscowosc2 = kontrahent.Miejscowosc2;
            Kraj2 = kontrahent.Kraj2;
        }

        /// <summary>
        /// Kolumny z przedrostkiem prefix (np. "o_" dla pól z GetSQLFields(..., "o"))
        /// </summary>
        public Kontrahent(DataRow row, string prefix)
        {
            // Every column name is prefix plus the plain name. kod_id becomes IdDanychKontrahenta,
            // the id of the data row that was joined; in GetDataRowCollection that is the current
            // one, through kon_iddanych.
            Id = DBHelper.GetIntVal(prefix + "kon_id", row);
            IdDanychKontrahenta = DBHelper.GetIntVal(prefix + "kod_id", row);
            Symbol = DBHelper.GetStringVal(prefix + "kon_symbol", row);
            IdZewnetrzne = DBHelper.GetStringVal(prefix + "kon_idzewnetrzne", row);
            // kon_typ is an array column, the same one the Typ filter tests with &&, and it is
            // read into a new list.
            Typ = new List<Int32>(DBHelper.GetIntArrayVal(prefix + "kon_typ", row));
            Rodzaj = DBHelper.GetIntVal(prefix + "kon_rodzaj", row);
            IdKategorii = DBHelper.GetIntVal(prefix + "kon_idkategorii", row);
            Email = DBHelper.GetStringVal(prefix + "kon_email", row);
            Telefon = DBHelper.GetStringVal(prefix + "kon_telefon", row);
            TelefonKomorkowy = DBHelper.GetStringVal(prefix + "kon_telefonkomorkowy", row);
            EDokumenty = DBHelper.GetBoolVal(prefix + "kon_edokumenty", row);

            // Nazwa belongs to the base class and is what ToString returns.
            Nazwa = DBHelper.GetStringVal(prefix + "kod_nazwa", row);
            Imie = DBHelper.GetStringVal(prefix + "kod_imie", row);
            Nazwisko = DBHelper.GetStringVal(prefix + "kod_nazwisko", row);
            Pesel = DBHelper.GetStringVal(prefix + "kod_pesel", row);
            Nip = DBHelper.GetStringVal(prefix + "kod_nip", row);
            NumerDokumentu = DBHelper.GetStringVal(prefix + "kod_numerdokumentu", row);
            Adres = DBHelper.GetStringVal(prefix + "kod_adres", row);
            Kod = DBHelper.GetStringVal(prefix + "kod_kod", row);
            Miejscowosc = DBHelper.GetStringVal(prefix + "kod_miejscowosc", row);
            // The main country is read with the same prefix, and the correspondence country with
            // "koresp_" added. This matches the query helpers, which select t_kraje2 fields with
            // the "koresp_" prefix; with prefix "", those fields are read as koresp_ plus the Kraj
            // column name.
            Kraj = new Kraj(row, prefix);

            AdresKorespondencyjny = DBHelper.GetBoolVal(prefix + "kod_adreskorespondencyjny", row);
            Nazwa2 = DBHelper.GetStringVal(prefix + "kod_knazwa", row);
            Adres2 = DBHelper.GetStringVal(prefix + "kod_kadres", row);
            Kod2 = DBHelper.GetStringVal(prefix + "kod_kkod", row);
            Miejscowosc2 = DBHelper.GetStringVal(prefix + "kod_kmiejscowosc", row);
            Kraj2 = new Kraj(row, prefix + "koresp_");
        }

        /// <summary>
        /// Lista pól do SELECT z tabel o aliasach tabelaKontrahenci i tabelaDane, nazwanych z przedrostkiem prefix + "_"
        /// (czytanych przez konstruktor new Kontrahent(row, prefix + "_"))
        /// </summary>
        public static string GetSQLFields(string tabelaKontrahenci, string tabelaDane, string prefix)
        {
            // For example, GetSQLFields("k", "d", "o") gives "k.kon_id AS o_kon_id, …, d.kod_id AS
            // o_kod_id, …". Such rows are read with new Kontrahent(row, "o_"). Columns from
            // FieldList come first, then those from FieldListDane.
            IEnumerable<string> pola = FieldList.Select(p => tabelaKontrahenci + "." + p + " AS " + prefix + "_" + p)
                .Concat(FieldListDane.Select(p => tabelaDane + "." + p + " AS " + prefix + "_" + p));
            return string.Join(", ", pola);
        }

        public static DataRowCollection GetDataRowCollection(DBFilterData filter)
        {
            // Same query without cancellation.
            return GetDataRowCollection(filter, CancellationToken.None);
        }

        public static DataRowCollection GetDataRowCollection(DBFilterData filter, CancellationToken token)
        {
            // Both tables are selected unprefixed, matching the constructor with prefix "". The
            // INNER JOIN on kon_iddanych returns only contractors that have a current data row.
            // The LEFT JOINs keep contractors that have no country set. Rows are ordered by name,
            // then id.
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect("t_kontrahenci.*, t_kontrahencidane.*");
            query.AppendSelectFields(Kraj.FieldList, "t_kraje1", "");
            query.AppendSelectFields(Kraj.FieldList, "t_kraje2", "koresp_");
            query.AppendFrom("t_kontrahenci");
            query.AppendJoin("INNER JOIN t_kontrahencidane ON t_kontrahenci.kon_iddanych = t_kontrahencidane.kod_id");
            query.AppendJoin("LEFT JOIN t_kraje t_kraje1 ON t_kontrahencidane.kod_idkraju = t_kraje1.kra_id");
            query.AppendJoin("LEFT JOIN t_kraje t_kraje2 ON t_kontrahencidane.kod_kidkraju = t_kraje2.kra_id");
            query.AppendOrderBy("kod_nazwa, kon_id");

            // Each recognised key adds one WHERE condition with its own parameter; unknown keys
            // are ignored, and an empty filter adds none. The Typ condition uses the array overlap
            // operator, so Typ 5 matches a contractor whose kon_typ is {5,8}.
            foreach (KeyValuePair<string, object> entry in filter)
            {
                switch (entry.Key)
                {
                    case "Id":
                        query.AppendWhere("kon_id = :Id");
                        query.SetParamValue("Id", DBHelper.ParseIntToDB(entry.Value));
                        break;
                    case "Typ":
                        query.AppendWhere("kon_typ && ARRAY[(:Typ)]");
                        query.SetParamValue("Typ", DBHelper.ParseIntToDB(entry.Value));
                        break;
                    case "Pesel":
                        query.AppendWhere("kod_pesel = :Pesel");
                        query.SetParamValue("Pesel", DBHelper.ParseStringToDB(entry.Value));
                        break;
                }
            }

            // The token is checked only once, before the query. A query that is already running is
            // not stopped by it.
            token.ThrowIfCancellationRequested();
            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(false), "Kontrahenci").Result;
            // Returns null when the result has no table named Kontrahenci.
            if (ds.Tables.Contains("Kontrahenci"))
                return ds.Tables["Kontrahenci"].Rows;
            return null;
        }

        public static KontrahentCollection GetData(DBFilterData filter)
        {
            // A null row collection gives an empty collection. Each row is read with prefix "",
            // matching the unprefixed columns of GetDataRowCollection.
            KontrahentCollection kontrahenci = new KontrahentCollection();
            DataRowCollection rows = GetDataRowCollection(filter);
            if (rows != null)
            {
                foreach (DataRow row in rows)
                    kontrahenci.Add(new Kontrahent(row, ""));
            }
            return kontrahenci;
        }

        /// <summary>
        /// Null, gdy nie ma dokładnie jednego kontrahenta o tym id
        /// </summary>
        public static Kontrahent GetDataById(int idKontrahenta)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", idKontrahenta);
            KontrahentCollection data = GetData(filter);
            // Zero rows, or more than one, give null.
            if (data.Count == 1)
                return data[0];
            return null;
        }

        /// <summary>
        /// Wiersz danych kontrahenta o podanym id danych (także dane historyczne, np. z dokumentu)
        /// </summary>
        public static DataRow GetDataByIdDanychDataRow(int idDanych)
        {
            // The query starts from t_kontrahencidane with a LEFT JOIN to t_kontrahenci, so a data
            // row that is no longer the contractor's current one is still found. Contractor
            // columns come back null if no contractor matches. Country fields are selected the
            // same way as in GetDataRowCollection.
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect("t_kontrahenci.*, t_kontrahencidane.*");
            query.AppendSelectFields(Kraj.FieldList, "t_kraje1", "");
            query.AppendSelectFields(Kraj.FieldList, "t_kraje2", "koresp_");
            query.AppendFrom("t_kontrahencidane");
            query.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id");
            query.AppendJoin("LEFT JOIN t_kraje t_kraje1 ON t_kontrahencidane.kod_idkraju = t_kraje1.kra_id");
            query.AppendJoin("LEFT JOIN t_kraje t_kraje2 ON t_kontrahencidane.kod_kidkraju = t_kraje2.kra_id");
            query.AppendWhere("kod_id = :IdDanych");
            query.SetParamValue("IdDanych", DBHelper.ParseIntToDB(idDanych));

            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(false), "KontrahenciDane").Result;
            // Returns null unless exactly one row matched.
            if (ds.Tables.Contains("KontrahenciDane") && ds.Tables["KontrahenciDane"].Rows.Count == 1)
                return ds.Tables["KontrahenciDane"].Rows[0];
            return null;
        }

        public static Kontrahent GetDataByIdDanych(int idDanych)
        {
            // The row is read with prefix "". IdDanychKontrahenta becomes the requested idDanych,
            // even when that is not the contractor's current data row.
            DataRow row = GetDataByIdDanychDataRow(idDanych);
            if (row != null)
                return new Kontrahent(row, "");
            return null;
        }

        public override string ToString()
        {
            // Nazwa comes from kod_nazwa in rows read from the database and may be null.
            return Nazwa;
        }
    }

    /// <summary>
    /// Lista obiektów Kontrahent
    /// </summary>
    public class KontrahentCollection : List<Kontrahent>
    {
    }
}
