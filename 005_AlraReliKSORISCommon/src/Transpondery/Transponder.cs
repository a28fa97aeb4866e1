/*
 * Maps one transponder row between the database and code. The DataRow constructor fills the scalar
 * ids from tra_ columns. When the same row also carries joined columns for a category, status,
 * cycle, client card, employee or pass, it builds those objects from that row too. GetData builds
 * a SELECT over t_transpondery with a fixed set of LEFT JOINs, turns each recognised filter key
 * into a WHERE condition with a named parameter, runs the query and maps every returned row
 * through that constructor. GetDataById and GetDataByCardAndUUID are thin wrappers over GetData,
 * while Save and Edit send the current id values to the f_transpondery_dodaj and
 * f_transpondery_edytuj database functions.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Przepustki;
using AlraRel.RFIDLibrary.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Transpondery
{
    public class Transponder
    {
        /// <summary>
        /// Primary key from tra_id; Edit sends it to pick the row to change, while Save does not
        /// send it at all.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Each Id* property is always read from its tra_ column, while the matching object
        /// property stays null unless the row also holds joined columns; Save and Edit read only
        /// the Id* values, so set those before calling them.
        /// </summary>
        public int IdKategorii { get; set; }
        public TransponderKategoria Kategoria { get; set; }

        public int IdStatusu { get; set; }
        public TransponderStatus Status { get; set; }

        /// <summary>
        /// The UUID and NumerLubUUID filters in GetData compare this value lower-cased.
        /// </summary>
        public string UUID { get; set; }

        public int IdCyklu { get; set; }
        public int IdKartyKlienta { get; set; }
        public KartaKlienta KartaKlienta { get; set; }

        public string Numer { get; set; }
        public Cykl Cykl { get; set; }
        /// <summary>
        /// Filled from tra_numerszafki when loading; Save and Edit do not send it.
        /// </summary>
        public string Szafka { get; set; }

        public int IdPracownika { get; set; }
        /// <summary>
        /// Both dates are only read from the row; neither Save nor Edit passes them on.
        /// </summary>
        public DateTime DataWprowadzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }
        public Pracownik Pracownik { get; set; }

        /// <summary>
        /// Read from tra_idprzepustki, while Przepustka comes from the t_przepustki join on
        /// prz_idtranspondera, so the two can refer to different passes; Save and Edit do not send
        /// this id.
        /// </summary>
        public int IdPrzepustki { get; set; }
        public Przepustka Przepustka { get; set; }

        /// <summary>
        /// Leaves every id at 0 and every object property null; the caller sets the values.
        /// </summary>
        public Transponder()
        {

        }

        public Transponder(DataRow row, bool zcyklem = true)
        {
            Id = DBHelper.GetIntVal("tra_id", row);

            IdKategorii = DBHelper.GetIntVal("tra_idkategorii", row);
            // Category and status only need their key column to exist in the row. The cycle, card,
            // employee and pass below also need a non-zero key, so a row whose LEFT JOIN found
            // nothing leaves those four properties null.
            if (DBHelper.ConstainsColumn("tka_id", row))
            {
                Kategoria = new TransponderKategoria(row);
            }

            IdStatusu = DBHelper.GetIntVal("tra_idstatusu", row);
            if (DBHelper.ConstainsColumn("tst_id", row))
            {
                Status = new TransponderStatus(row);
            }

            UUID = DBHelper.GetStringVal("tra_uuid", row);

            IdCyklu = DBHelper.GetIntVal("tra_idcyklu", row);
            if (DBHelper.ConstainsColumn("cyk_id", row) && DBHelper.GetIntVal("cyk_id", row) != 0)
            {
                Cykl = new Cykl(row, false, true);
                // Gives the cycle a back-reference, so the tag and its cycle point at each other.
                Cykl.Transponder = this;
            }

            IdKartyKlienta = DBHelper.GetIntVal("tra_idkartyklienta", row);
            if (DBHelper.ConstainsColumn("kkl_id", row) && DBHelper.GetIntVal("kkl_id", row) != 0)
            {
                KartaKlienta = new KartyKlienta.KartaKlienta(row);
            }

            Numer = DBHelper.GetStringVal("tra_numer", row);
            Szafka = DBHelper.GetStringVal("tra_numerszafki", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("tra_datamodyfikacji", row);
            DataWprowadzenia = DBHelper.GetDateTimeVal("tra_datawprowadzenia", row);

            IdPracownika = DBHelper.GetIntVal("tra_idpracownika", row);
            if (DBHelper.ConstainsColumn("pra_id", row) && DBHelper.GetIntVal("pra_id", row) != 0)
            {
                Pracownik = new Pracownik(row);
            }

            IdPrzepustki = DBHelper.GetIntVal("tra_idprzepustki", row);
            if (DBHelper.ConstainsColumn("prz_id", row) && DBHelper.GetIntVal("prz_id", row) != 0)
            {
                Przepustka = new Przepustka(row);
            }
        }

        /// <summary>
        /// Inserts a new tag by selecting from f_transpondery_dodaj with named parameters; Exec2
        /// gets an out-parameter map that asks for an int named id.
        /// </summary>
        public void Save()
        {
            //(id_akcji - nie są wymagane dla operacji, (id_wykonawcy, id_kategorii, id_statusu, uuid, id_cyklu, id_kartyklienta, numer, id_pracownika
            DBQueryBuilder queryBuilder = new DBQueryBuilder();

            queryBuilder.AppendSelect(" * ");
            queryBuilder.AppendFrom("public.f_transpondery_dodaj(:id_akcji, :id_wykonawcy, :id_kategorii, :id_statusu, :uuid, :id_cyklu, :id_kartyklienta, :numer, :id_pracownika) ");

            // id_akcji goes as the literal text null instead of a value parsed through DBHelper.
            queryBuilder.SetParamValue("id_akcji", "null");
            // The performer id comes from the static Pracownik.Zalogowany, not from this tag's
            // IdPracownika, which is sent separately as id_pracownika.
            queryBuilder.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            queryBuilder.SetParamValue("id_kategorii", DBHelper.ParseIntToDB(IdKategorii));
            queryBuilder.SetParamValue("id_statusu", DBHelper.ParseIntToDB(IdStatusu));
            queryBuilder.SetParamValue("uuid", DBHelper.ParseStringToDB(UUID));
            queryBuilder.SetParamValue("id_cyklu", DBHelper.ParseIntToDB(IdCyklu));           
            queryBuilder.SetParamValue("id_kartyklienta", DBHelper.ParseIntToDB(IdKartyKlienta));
            queryBuilder.SetParamValue("numer", DBHelper.ParseStringToDB(Numer));
            queryBuilder.SetParamValue("id_pracownika", DBHelper.ParseIntToDB(IdPracownika));


            string query = queryBuilder.GetQuery(false);
            // The map key and type tell Exec2 which output column to expect; the value it returns
            // is not assigned back to Id here.
            Dictionary<string, string> outParams = new Dictionary<string, string>() { { "id", "int" }};
            iDB.instance.Exec2(query, outParams);
        }

        /// <summary>
        /// Updates the row whose tra_id equals Id through f_transpondery_edytuj, sending the same
        /// fields as Save plus id; an empty out-parameter map is passed because nothing is read
        /// back.
        /// </summary>
        public void Edit()
        {
            //(id_akcji - nie są wymagane dla operacji, (id_wykonawcy, id_kategorii, id_statusu, uuid, id_cyklu, id_kartyklienta, numer, id_pracownika
            DBQueryBuilder queryBuilder = new DBQueryBuilder();

            queryBuilder.AppendSelect(" * ");
            queryBuilder.AppendFrom("public.f_transpondery_edytuj(:id_akcji, :id_wykonawcy, :id, :id_kategorii, :id_statusu, :uuid, :id_cyklu, :id_kartyklienta, :numer, :id_pracownika) ");

            queryBuilder.SetParamValue("id_akcji", "null");
            queryBuilder.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            queryBuilder.SetParamValue("id", DBHelper.ParseIntToDB(Id));
            queryBuilder.SetParamValue("id_kategorii", DBHelper.ParseIntToDB(IdKategorii));
            queryBuilder.SetParamValue("id_statusu", DBHelper.ParseIntToDB(IdStatusu));
            queryBuilder.SetParamValue("uuid", DBHelper.ParseStringToDB(UUID));
            queryBuilder.SetParamValue("id_cyklu", DBHelper.ParseIntToDB(IdCyklu));
            queryBuilder.SetParamValue("id_kartyklienta", DBHelper.ParseIntToDB(IdKartyKlienta));
            queryBuilder.SetParamValue("numer", DBHelper.ParseStringToDB(Numer));
            queryBuilder.SetParamValue("id_pracownika", DBHelper.ParseIntToDB(IdPracownika));


            string query = queryBuilder.GetQuery(false);
            Dictionary<string, string> outParams = new Dictionary<string, string>() { };
            iDB.instance.Exec2(query, outParams);
        }

        #region Static DB Methods
        /// <summary>
        /// Builds the query, adds one WHERE condition for each recognised filter key, runs it and
        /// converts every row in the Transpondery table into a Transponder with its nested objects.
        /// </summary>
        public static List<Transponder> GetData(DBFilterData filter)
        {
            List<Transponder> dataList = new List<Transponder>();


            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_transpondery");
            // LEFT JOINs keep every tag even when a linked row is missing; the joined key columns
            // (cyk_id, tka_id, tst_id, kkl_id, pra_id, prz_id) are what the constructor checks
            // before it builds nested objects.
            queryBuilder.AppendJoin("LEFT JOIN t_cykle ON t_cykle.cyk_id = t_transpondery.tra_idcyklu");
            queryBuilder.AppendJoin("LEFT JOIN t_transponderykategorie ON t_transponderykategorie.tka_id = t_transpondery.tra_idkategorii");
            queryBuilder.AppendJoin("LEFT JOIN t_transponderystatusy ON t_transponderystatusy.tst_id = t_transpondery.tra_idstatusu");
            queryBuilder.AppendJoin("LEFT JOIN t_bilety ON t_bilety.bil_id = t_cykle.cyk_idbiletu");
            queryBuilder.AppendJoin("LEFT JOIN t_cennikipozycje ON t_cennikipozycje.cpo_id = t_bilety.bil_idpozycjicennika");
            queryBuilder.AppendJoin("LEFT JOIN t_kartyklienta ON t_kartyklienta.kkl_id = t_transpondery.tra_idkartyklienta");
            queryBuilder.AppendJoin("LEFT JOIN t_kartyklientakategorie ON t_kartyklientakategorie.kkk_id = t_kartyklienta.kkl_idkategorii");
            queryBuilder.AppendJoin("LEFT JOIN t_kartyklientastatusy ON t_kartyklientastatusy.kks_id = t_kartyklienta.kkl_idstatusu");
            queryBuilder.AppendJoin("LEFT JOIN t_pracownicy ON t_transpondery.tra_idpracownika = t_pracownicy.pra_id");
            queryBuilder.AppendJoin("LEFT JOIN t_kontrahenci ON t_kartyklienta.kkl_idkontrahenta = t_kontrahenci.kon_id");
            queryBuilder.AppendJoin("LEFT JOIN t_kontrahencidane ON t_kontrahencidane.kod_id = t_kontrahenci.kon_iddanych");
            // A tag with several passes pointing at it appears once, with the pass of the lowest id.
            queryBuilder.AppendJoin("LEFT JOIN t_przepustki ON t_przepustki.prz_id = (SELECT MIN(p.prz_id) FROM t_przepustki p WHERE p.prz_idtranspondera = t_transpondery.tra_id)");

            // Keys not named in the switch are skipped without error; with an empty filter no
            // WHERE condition is added.
            foreach (KeyValuePair<string, object> dataField in filter)
            {
                switch (dataField.Key)
                {
                    case "Id":
                        queryBuilder.AppendWhere("t_transpondery.tra_id = :IdTranspondera");
                        // A string id is parsed with TryParse, so "42" becomes 42 and "abc"
                        // becomes 0; any other value goes to ParseIntToDB unchanged.
                        if (dataField.Value is string)
                        {
                            int recordId = 0;
                            int.TryParse(dataField.Value as string, out recordId);
                            queryBuilder.SetParamValue("IdTranspondera", DBHelper.ParseIntToDB(recordId));
                        }
                        else
                        {
                            queryBuilder.SetParamValue("IdTranspondera", DBHelper.ParseIntToDB(dataField.Value));
                        }
                        break;
                    case "UUID":
                        queryBuilder.AppendWhere("lower(t_transpondery.tra_uuid) = :UUID");
                        // UUIDs are compared lower-cased on both sides, so stored tra_uuid values
                        // match whatever their case.
                        queryBuilder.SetParamValue("UUID", DBHelper.ParseStringToDB(dataField.Value.ToString().ToLower()));
                        break;
                    case "Numer":
                        queryBuilder.AppendWhere("t_transpondery.tra_numer = :Numer");
                        queryBuilder.SetParamValue("Numer", DBHelper.ParseStringToDB(dataField.Value));
                        break;
                    case "Szafka":
                        queryBuilder.AppendWhere("t_transpondery.tra_numerszafki = :Szafka");
                        queryBuilder.SetParamValue("Szafka", DBHelper.ParseStringToDB(dataField.Value));
                        break;

                    case "IdCyklu":
                        queryBuilder.AppendWhere("t_transpondery.tra_idcyklu = :IdCyklu");
                        queryBuilder.SetParamValue("IdCyklu", DBHelper.ParseStringToDB(dataField.Value));
                        break;
                    case "IdPrzepustki":
                        queryBuilder.AppendWhere("t_transpondery.tra_idprzepustki = :IdPrzepustki");
                        queryBuilder.SetParamValue("IdPrzepustki", DBHelper.ParseStringToDB(dataField.Value));
                        break;
                    case "IdKarty":
                        queryBuilder.AppendWhere("t_transpondery.tra_idkartyklienta = :IdKarty");
                        queryBuilder.SetParamValue("IdKarty", DBHelper.ParseStringToDB(dataField.Value));
                        break;
                    case "NumerLubUUID":
                        // One value is checked against both columns, e.g. "AB12" matches a
                        // tra_numer of exactly "AB12" or a tra_uuid of "ab12" or "AB12".
                        queryBuilder.AppendWhere("t_transpondery.tra_numer = :Numer OR lower(t_transpondery.tra_uuid) = :NumerUUID");
                        queryBuilder.SetParamValue("Numer", DBHelper.ParseStringToDB(dataField.Value));
                        queryBuilder.SetParamValue("NumerUUID", DBHelper.ParseStringToDB(dataField.Value.ToString().ToLower()));
                        break;
                    case "Typ":
                        queryBuilder.AppendWhere("t_transponderykategorie.tka_idtyputranspondera = :Typ");
                        // The value is unboxed with (int), so it must be a boxed int or something
                        // the runtime will unbox as int; any other boxed type throws
                        // InvalidCastException.
                        queryBuilder.SetParamValue("Typ", DBHelper.ParseIntToDB((int)dataField.Value));
                        break;
                    // The Z* keys only test that the column is not null; their values are never
                    // read, so even a value of false adds the condition.
                    case "ZCyklem":
                        queryBuilder.AppendWhere("t_transpondery.tra_idcyklu IS NOT NULL");
                        break;
                    case "ZPrzepustka":
                        queryBuilder.AppendWhere("t_transpondery.tra_idprzepustki IS NOT NULL");
                        break;
                    case "ZKarta":
                        queryBuilder.AppendWhere("t_transpondery.tra_idkartyklienta IS NOT NULL");
                        break;
                    case "ZPracownikiem":
                        queryBuilder.AppendWhere("t_transpondery.tra_idpracownika IS NOT NULL");
                        break;
                    case "IdKategorii":
                        //zakładam ze to jest obiekt albo int albo List<int>, bo tylko wtedy bd dzialalo ;/
                        List<int> idKategorii = new List<int>();
                        // Example: 5 gives tra_idkategorii = 5, and new List<int>{3, 7} gives =
                        // ANY of {3, 7}; a value of 0, an empty list or another type such as long
                        // or int[] adds no condition.
                        if (dataField.Value is int && (int)dataField.Value != 0) //najpierw sprawdzam czy int, zeby pozniej zrzutowac, bo sie lub nie wykona poprawnie
                            idKategorii.Add((int)dataField.Value);
                        else if (dataField.Value is List<int>)
                            idKategorii = dataField.Value as List<int>;

                        // A one-element list takes the equality branch, the same as a plain int.
                        if (idKategorii.Count == 1)
                        {
                            queryBuilder.AppendWhere("tra_idkategorii= :IdKategorii");
                            queryBuilder.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(idKategorii[0]));
                        }
                        else if (idKategorii.Count > 1)
                        {
                            queryBuilder.AppendWhere("tra_idkategorii = ANY (:IdsKategorii)");
                            queryBuilder.SetParamValue("IdsKategorii", DBHelper.ParseIntArrayToDB(idKategorii));
                        }
                        break;
                    // Uses the same int-or-List<int> rule as IdKategorii, applied to
                    // tra_idpracownika.
                    case "IdPracownika":
                        //zakladam ze to jest obiekt albo int albo List<int>, bo tylko wtedy bd dzialalo ;/
                        List<int> idPracownika = new List<int>();
                        if (dataField.Value is int && (int)dataField.Value != 0) //najpierw sprawdzam czy int, zeby pozniej zrzutowac, bo sie lub nie wykona poprawnie
                            idPracownika.Add((int)dataField.Value);
                        else if (dataField.Value is List<int>)
                            idPracownika = dataField.Value as List<int>;

                        if (idPracownika.Count == 1)
                        {
                            queryBuilder.AppendWhere("tra_idpracownika= :IdPracownika");
                            queryBuilder.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(idPracownika[0]));
                        }
                        else if (idPracownika.Count > 1)
                        {
                            queryBuilder.AppendWhere("tra_idpracownika = ANY (:IdsPracownika)");
                            queryBuilder.SetParamValue("IdsPracownika", DBHelper.ParseIntArrayToDB(idPracownika));
                        }
                        break;
                    // Uses the same int-or-List<int> rule as IdKategorii, applied to
                    // tra_idstatusu.
                    case "IdStatusu":
                        //zakladam ze to jest obiekt albo int albo List<int>, bo tylko wtedy bd dzialalo ;/
                        List<int> idStatusu = new List<int>();
                        if (dataField.Value is int && (int)dataField.Value != 0) //najpierw sprawdzam czy int, zeby pozniej zrzutowac, bo sie lub nie wykona poprawnie
                            idStatusu.Add((int)dataField.Value);
                        else if (dataField.Value is List<int>)
                            idStatusu = dataField.Value as List<int>;

                        if (idStatusu.Count == 1)
                        {
                            queryBuilder.AppendWhere("tra_idstatusu= :IdStatusu");
                            queryBuilder.SetParamValue("IdStatusu", DBHelper.ParseIntToDB(idStatusu[0]));
                        }
                        else if (idStatusu.Count > 1)
                        {
                            queryBuilder.AppendWhere("tra_idstatusu = ANY (:IdsStatusu)");
                            queryBuilder.SetParamValue("IdsStatusu", DBHelper.ParseIntArrayToDB(idStatusu));
                        }
                        break;
                }
            }

            string query = queryBuilder.GetQuery(false);
            // The rows are read from the table named Transpondery in the returned DataSet; if that
            // table is missing, the empty list is returned.
            DataSet data = (DataSet)iDB.instance.Query(query, "Transpondery").Result;


            if (data.Tables.Contains("Transpondery"))
            {
                foreach (DataRow rw in data.Tables["Transpondery"].Rows)
                {
                    // Each row goes through the full constructor, so nested objects are filled
                    // wherever the joins matched.
                    Transponder dataItem = new Transponder(rw, true);
                    dataList.Add(dataItem);
                }
            }

            return dataList;
        }

        /// <summary>
        /// Loads one tag by primary key through GetData's Id filter.
        /// </summary>
        public static Transponder GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);

            // Only a count of exactly one returns an item, so several matching rows also give
            // null.
            List<Transponder> list = GetData(filter);

            // Returns null when no tag matches.
            if (list.Count == 1)
                return list[0];
            else
                return null;
        }

        /// <summary>
        /// Looks up a tag by lower-cased UUID and type id. SingleOrDefault throws when more than
        /// one tag matches.
        /// </summary>
        public static Transponder GetDataByCardAndUUID(string uuid, RFID_CARD_TYPE cardType)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("UUID", uuid);
            // The enum is boxed into the filter and reaches the (int) cast in GetData's Typ case,
            // which compares it with tka_idtyputranspondera.
            filter.Add("Typ", cardType);

            return GetData(filter).SingleOrDefault();
        }
        #endregion

    }
}
