/*
 * Loads warehouse documents and builds them as typed objects. GetData joins documents to their
 * type, employee, contractor data, contractor, country, source warehouse and a second alias of the
 * warehouse table for the target warehouse. It always restricts the rows to document types 9, 10,
 * 11, 15 and 16, appends one condition for each recognised filter key, and picks the class for
 * each row by dok_idtypudokumentu. The constructor passes the row to the base Dokument constructor
 * and then reads both warehouses from it, the target one through do_-prefixed columns. GetDataById
 * calls GetData for a single id.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentMagazynowy : Dokument
    {
        #region == Pola zamiast poblaczonych obiektow ==

        /// <summary>
        /// Both warehouses are set in the constructor from the same row; the target warehouse comes
        /// from the aliased do_ columns.
        /// </summary>
        private Magazyn _Magazyn;
        private Magazyn _MagazynDocelowy;


        #endregion

        #region == Pola i zmienne poblaczonych obiektow ==

        /// <summary>
        /// Magazyn przypisany do dokumentu
        /// </summary>
        public Magazyn Magazyn
        {
            set { this._Magazyn = value; }
            get { return this._Magazyn; }
        }

        /// <summary>
        /// Magazyn docelowy dokumentu
        /// </summary>
        public Magazyn MagazynDocelowy
        {
            set { this._MagazynDocelowy = value; }
            get { return this._MagazynDocelowy; }
        }

        #endregion

        /// <summary>
        /// base(row) runs first, so the Dokument part is filled before the warehouses. The "do_"
        /// prefix matches the do_mag_id, do_mag_nazwa and do_mag_symbol aliases selected in
        /// GetData.
        /// </summary>
        public DokumentMagazynowy(DataRow row) : base(row)
        {
            this.Magazyn = new Magazyn(row);
            this.MagazynDocelowy = new Magazyn(row, "do_");
        }

        /// <summary>
        /// Wybranie danych do kolekcji na podstawie filtra
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static DokumentyCollection GetData(DBFilterData filter)
        {
            DokumentyCollection res = new DokumentyCollection();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect("t_dokumenty.*,t_dokumentytypy.*,t_pracownicy.*,t_kontrahencidane.*,t_kontrahenci.*,t_kraje.*,t_magazyny.*");
            // The second alias of t_magazyny needs renamed columns; otherwise they would clash
            // with the mag_ columns that t_magazyny.* already brings for the source warehouse.
            // Only the id, name and symbol of the target warehouse are selected.
            qb.AppendSelect("magazyny_do.mag_id AS do_mag_id,magazyny_do.mag_nazwa AS do_mag_nazwa,magazyny_do.mag_symbol AS do_mag_symbol");
            qb.AppendFrom("t_dokumenty");
            // The plain JOINs keep only documents that have a matching type row and employee row.
            // The LEFT JOINs below keep documents without a contractor, country or warehouse and
            // leave those columns null.
            qb.AppendJoin("JOIN t_dokumentytypy ON t_dokumenty.dok_idtypudokumentu = t_dokumentytypy.dot_id");
            qb.AppendJoin("JOIN t_pracownicy ON t_dokumenty.dok_idpracownika = t_pracownicy.pra_id");
            qb.AppendJoin("LEFT JOIN t_kontrahencidane ON t_dokumenty.dok_iddanychkontrahenta = t_kontrahencidane.kod_id");
            qb.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id");
            qb.AppendJoin("LEFT JOIN t_kraje ON t_kontrahencidane.kod_idkraju = t_kraje.kra_id");
            qb.AppendJoin("LEFT JOIN t_magazyny ON t_dokumenty.dok_idmagazynu = t_magazyny.mag_id");
            qb.AppendJoin("LEFT JOIN t_magazyny magazyny_do ON t_dokumenty.dok_idmagazynudo = magazyny_do.mag_id");
            

            // This condition is added whatever the filter holds, and the type switch after the
            // query has a case for each of these five ids.
            qb.AppendWhere("t_dokumenty.dok_idtypudokumentu = ANY ( ARRAY [ 9, 10, 11, 15, 16 ] )");

            // LIMIT 1000 is carried at the end of the ORDER BY text, so at most 1000 rows come
            // back, starting with the highest dok_id. The remaining keys only break ties on
            // dok_id.
            qb.AppendOrderBy("dok_id DESC,dok_rok DESC,dok_miesiac DESC,dok_numer DESC LIMIT 1000");

            // Each recognised key appends one condition and, where needed, one parameter. Unknown
            // keys fall to default and are ignored. Keys ending in "[]" take a collection, which
            // ParseIntArrayToDB converts so that it can be matched with = ANY.
            foreach (KeyValuePair<string, object> item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        qb.AppendWhere("dok_id = :IdDokumentu");
                        qb.SetParamValue("IdDokumentu",DBHelper.ParseIntToDB(item.Value)); 
                        break;

                    case "Id[]":
                        qb.AppendWhere("dok_id =ANY(:IdsDokumentu)");
                        qb.SetParamValue("IdsDokumentu", DBHelper.ParseIntArrayToDB(item.Value));
                        break;

                    case "IdTypuDokumentu":
                        qb.AppendWhere("dok_idtypudokumentu = :IdTypuDokumentu");
                        qb.SetParamValue("IdTypuDokumentu", DBHelper.ParseIntToDB(item.Value)); 
                        break;

                    case "IdTypuDokumentu[]":
                        qb.AppendWhere("dok_idtypudokumentu =ANY (:IdTypuDokumentu)");
                        qb.SetParamValue("IdTypuDokumentu", DBHelper.ParseIntArrayToDB(item.Value));
                        break;

                    case "IdKategorii":
                        qb.AppendWhere("dok_idkategorii = :IdKategorii");
                        qb.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(item.Value)); 
                        break;

                    case "IdKlienta":
                        qb.AppendWhere("kon_id = :IdKlienta");
                        qb.SetParamValue("IdKlienta", DBHelper.ParseIntToDB(item.Value)); 
                        break;

                    case "DataWystawieniaOd":
                        qb.AppendWhere("date(dok_datawystawienia) >= :DataWystawieniaOd");
                        qb.SetParamValue("DataWystawieniaOd", DBHelper.ParseDateToDB(item.Value)); 
                        break;

                    case "DataWystawieniaDo":
                        qb.AppendWhere("date(dok_datawystawienia) <= :DataWystawieniaDo");
                        qb.SetParamValue("DataWystawieniaDo", DBHelper.ParseDateToDB(item.Value)); 
                        break;

                    case "DataSprzedazyOd":
                        qb.AppendWhere("date(dok_datasprzedazy) >= :DataSprzedazyOd");
                        qb.SetParamValue("DataSprzedazyOd", DBHelper.ParseDateToDB(item.Value)); 
                        break;

                    case "DataSprzedazyDo":
                        qb.AppendWhere("date(dok_datasprzedazy) <= :DataSprzedazyDo");
                        qb.SetParamValue("DataSprzedazyDo", DBHelper.ParseDateToDB(item.Value)); 
                        break;

                    case "NumerSearch":
                        qb.AppendWhere("dok_numerpelny ILIKE :NumerSearch");
                        // The value is wrapped in % on both sides for a substring match, and ILIKE
                        // makes the match case-insensitive. For example, "12" becomes "%12%" and
                        // matches "ABC12X". A null value gives "%%".
                        qb.SetParamValue("NumerSearch", DBHelper.ParseStringToDB("%" + item.Value?.ToString() + "%")); 
                        break;

                    case "KlientSearch":
                        // One parameter serves all three columns, so a hit in the contractor data
                        // name, kod_nipsearch or the contractor symbol is enough.
                        qb.AppendWhere("kod_nazwa ILIKE :KlientSearch OR kod_nipsearch ILIKE :KlientSearch OR kon_symbol ILIKE :KlientSearch");
                        qb.SetParamValue("KlientSearch", DBHelper.ParseStringToDB("%" + item.Value?.ToString() + "%"));
                        break;

                    case "Status":
                        qb.AppendWhere("dok_status = :Status");
                        qb.SetParamValue("Status", DBHelper.ParseIntToDB(item.Value, "0")); 
                        break;

                    case "Anulowany":
                        qb.AppendWhere("dok_anulowany = :Anulowany");
                        qb.SetParamValue("Anulowany", DBHelper.ParseBoolToDB(item.Value));
                        break;

                    case "IdPracownika":
                        qb.AppendWhere("dok_idpracownika = :IdPracownika");
                        qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(item.Value)); 
                        break;

                    // Adds no parameter; only the presence of the key matters, not its value.
                    case "IdPracownikaIsNull":
                        qb.AppendWhere("dok_idpracownika IS NULL");
                        break;

                    case "IdPracownika[]":
                        qb.AppendWhere("dok_idpracownika =ANY (:IdPracownika)");
                        qb.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(item.Value));
                        break;

                    case "IdPracownika[]OrNull":
                        // Selects documents with no employee or with an employee id in the given
                        // list.
                        qb.AppendWhere(" (dok_idpracownika IS NULL) OR (dok_idpracownika =ANY (:IdPracownika))");
                        qb.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(item.Value));
                        break;

                    case "IdStanowiska[]":
                        qb.AppendWhere("dok_idstanowiska =ANY (:IdStanowiska)");
                        qb.SetParamValue("IdStanowiska", DBHelper.ParseIntArrayToDB(item.Value));
                        break;

                    // "PoprzednieId" takes a document id and finds the documents whose
                    // dok_iddokumentynastepne array contains it. "NastepneId" does the mirror
                    // search in dok_iddokumentypoprzednie.
                    case "PoprzednieId":
                        qb.AppendWhere(" :IdNastepnegoDokumentu =ANY(dok_iddokumentynastepne)");
                        qb.SetParamValue("IdNastepnegoDokumentu", DBHelper.ParseIntToDB(item.Value)); 
                        break;

                    case "NastepneId":
                        qb.AppendWhere(" :IdPoprzedniegoDokumentu =ANY(dok_iddokumentypoprzednie)");
                        qb.SetParamValue("IdPoprzedniegoDokumentu", DBHelper.ParseIntToDB(item.Value)); 
                        break;
                    // Adds only an inner join and ignores the value, so documents without a
                    // matching t_dokumentykategorie row are dropped.
                    case "JoinKategoria":
                        qb.AppendJoin("INNER JOIN t_dokumentykategorie ON dok_idkategorii = dka_id");
                        break;
                    case "IdBiletu":
                        // The subquery finds the document that owns the position referenced by the
                        // given t_bilety row; IdKarnetu and IdBonu do the same through t_karnety
                        // and t_bony.
                        qb.AppendWhere(" dok_id IN (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bilety ON bil_idpozycjidokumentu = dop_id WHERE bil_id = :IdBiletu)");
                        qb.SetParamValue("IdBiletu", DBHelper.ParseIntToDB(item.Value));
                        break;
                    case "IdKarnetu":
                        qb.AppendWhere(" dok_id IN (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_id = :IdKarnetu)");
                        qb.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(item.Value));
                        break;
                    case "IdBonu":
                        qb.AppendWhere(" dok_id IN (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bony ON bon_idpozycjidokumentu = dop_id WHERE bon_id = :IdBonu)");
                        qb.SetParamValue("IdBonu", DBHelper.ParseIntToDB(item.Value));
                        break;
                    default:
                        break;
                }
            }
            string query = qb.GetQuery();
            // The finished query text is written to the console before it is run.
            System.Console.WriteLine(query);
            // The dataset table name "Dokumenty" must match the Contains and Rows lookups below; a
            // missing table yields an empty collection.
            System.Data.DataSet ds = (DataSet)iDB.instance.Query(query, "Dokumenty").Result;
            if (ds.Tables.Contains("Dokumenty"))
            { 
                foreach (DataRow row in ds.Tables["Dokumenty"].Rows)
                {
                    Dokument dok = null;
                    // The type ids map to classes as follows: 9 to DokumentPZ, 10 to
                    // DokumentMagazynowy, 11 to DokumentMM, 15 to DokumentRW and 16 to DokumentPW.
                    // Any other id falls back to DokumentMagazynowy. Each class receives the full
                    // joined row.
                    switch (DBHelper.GetIntVal("dok_idtypudokumentu", row))
                    {
                        case 9:
                            dok = new DokumentPZ(row);
                            break;

                        case 10:
                            dok = new DokumentMagazynowy(row);
                            break;

                        case 11:
                            dok = new DokumentMM(row);
                            break;
                        case 15:
                            dok = new DokumentRW(row);
                            break;
                        case 16:
                            dok = new DokumentPW(row);
                            break;


                        default:
                            dok = new DokumentMagazynowy(row);
                            break;
                    }
                    res.Add(dok);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the single match, and null both when nothing matches and when more than one row
        /// comes back.
        /// </summary>
        public static Dokument GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id",id);
            DokumentyCollection dict = DokumentMagazynowy.GetData(filter);
            if (dict.Count == 1)
            {
                return dict[0];
            }
            return null;
        }

    }
}
