/*
 * Represents a ticket read from the database and turns it into printable text and control checks.
 * GetData builds one SQL query over t_bilety with a fixed set of joins, plus joins and conditions
 * chosen by the filter keys. It runs the query and builds each Bilet through FromDataRow, which
 * fills nested objects only for the column groups the query returned. Related records the row may
 * lack, such as the document, client card, pass and reservation, are loaded by id on first read
 * and kept in backing fields. PodmienZnacznik turns one template marker from a regex match into
 * text, passing unknown markers to the base class. SprawdzBilet sends the ticket to a database
 * control function and throws when it reports a non-zero status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using AlraRel.Tools;
using AlraRel.Tools.Common;
using AlraRel.Tools.Drukowanie;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Kontrola;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Common.Rezerwacje;
using AlraRel.iKSORIS.Common.Transpondery;
using AlraRel.iKSORIS.Common.Wydruki;

using BarCode;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    ///     Reprezentuje bilet zwykły
    /// </summary>
    public class Bilet : BiletZwykly, INotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// Cache for the client card; null means not loaded yet, so the KartaKlienta getter queries
        /// by IdKartyKlienta.
        /// </summary>
        KartaKlienta _KartaKlienta = null;
        /// <summary>
        /// Cache for the pass; null sends the Karnet getter to the database with IdKarnetu.
        /// </summary>
        Karnet _Karnet = null;
        /// <summary>
        /// Cache for the reservation; FromDataRow may fill it from the joined row, otherwise the
        /// getter loads it by IdRezerwacji.
        /// </summary>
        Rezerwacje.Rezerwacja _Rezerwacja = null;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Pozycja biletu na dokumencie
        /// </summary>
        /// <value> odwołanie do pozycji na dokumencie</value>
        public DokumentPozycja DokumentPozycja { get; set; }

        /// <summary>
        /// Finds the sales document by filtering on this ticket's Id rather than a stored document
        /// id, and takes the first match when several documents reference the ticket. The result is
        /// cached in _Dokument. When the query finds nothing the field stays null, so the next read
        /// queries again. The setter replaces the cache without touching the database.
        /// </summary>
        public override Dokument Dokument
        {
            get
            {
                if (_Dokument == null)
                {
                    _Dokument = Dokument.GetData(new AlraRel.Tools.Common.DBFilterData() { { "IdBiletu", Id } }).FirstOrDefault();
                }
                return _Dokument;
            }
            set
            {
                _Dokument = value;
            }
        }

        /// <summary>
        ///     Danych uczestnika
        /// </summary>
        /// <value> Identyfikator rekordu danych uczestnika</value>
        public int IdDanychUczestnika { get; set; }

        /// <summary>
        ///     Id karty klienta
        /// </summary>
        /// <value> Identyfikator rekordu karty klienta</value>
        public int IdKartyKlienta { get; set; }
        
        /// <summary>
        ///     Karta klienta
        /// </summary>
        public KartaKlienta KartaKlienta
        {
            get
            {
                // Loaded on first read by IdKartyKlienta; a null lookup result is not remembered,
                // so each later read repeats the query.
                if (_KartaKlienta == null)
                {
                    _KartaKlienta = KartaKlienta.GetDataById(IdKartyKlienta);
                }
                return _KartaKlienta;
            }
            set
            {
                _KartaKlienta = value;
            }
        }

        /// <summary>
        ///     Id karnetu
        /// </summary>
        /// <value> Identyfikator rekordu karnetu</value>
        public int IdKarnetu { get; set; }

        /// <summary>
        ///     Karnet
        /// </summary>
        public Karnet Karnet
        {
            get
            {
                // Same lazy pattern as KartaKlienta, keyed by IdKarnetu; assigning through the
                // setter avoids the query.
                if (_Karnet == null)
                {
                    _Karnet = Karnet.GetDataById(IdKarnetu);
                }
                return _Karnet;
            }
            set
            {
                _Karnet = value;
            }
        }
        
        /// <summary>
        ///     Rezerwacja
        /// </summary>
        /// <value> Identyfikator rezerwacji</value>
        public int IdRezerwacji { get; set; }

        /// <summary>
        ///     Rezerwacja
        /// </summary>
        public Rezerwacje.Rezerwacja Rezerwacja
        {
            get
            {
                // Usually already set by FromDataRow when the row has rez_id; otherwise it is
                // loaded here by IdRezerwacji on first read.
                if (_Rezerwacja == null)
                {
                    _Rezerwacja = Rezerwacje.Rezerwacja.GetDataById(IdRezerwacji);
                }
                return _Rezerwacja;
            }
            set
            {
                _Rezerwacja = value;
            }
        }

        /// <summary>
        ///     Status biletu w postaci zrozumiałej dla ludzi
        /// </summary>
        public override string StatusString
        {
            get
            {
                // Maps the numeric Status to a Polish label; a value outside the listed
                // BILET_STATUS members yields an empty string rather than an exception.
                switch (Status)
                {
                    case (short)BILET_STATUS.ZAREZERWOWANY:
                        return "Zarezerwowany";
                    case (short)BILET_STATUS.SPRZEDANY:
                        return "Sprzedany";
                    case (short)BILET_STATUS.SPRAWDZONY:
                        return "Sprawdzony";
                    case (short)BILET_STATUS.ZWROCONY_DO_KASY:
                        return "Zwrócony do kasy";
                    case (short)BILET_STATUS.ZWROCONY_DO_REZERWACJI:
                        return "Zwrócony do rezerwacji";
                    case (short)BILET_STATUS.NIEWYKUPIONY:
                        return "Niewykupiony";
                    case (short)BILET_STATUS.ZAMOWIONY:
                        return "Zamówiony";
                    case (short)BILET_STATUS.ZABLOKOWANY:
                        return "Zablokowany";
                    case (short)BILET_STATUS.ANULOWANY:
                        return "Anulowany";
                    case (short)BILET_STATUS.ROZLICZONY:
                        return "Rozliczony";
                    default:
                        return "";
                }
            }
        }

        public string StatusSkrot
        {
            get
            {
                // Two-letter codes for the same statuses StatusString covers; unknown values also
                // give an empty string, so the code and the label always agree on which statuses
                // are recognised.
                switch (Status)
                {
                    case (short)BILET_STATUS.ZAREZERWOWANY:
                        return "ZY";
                    case (short)BILET_STATUS.SPRZEDANY:
                        return "SA";
                    case (short)BILET_STATUS.SPRAWDZONY:
                        return "SO";
                    case (short)BILET_STATUS.ZWROCONY_DO_KASY:
                        return "ZK";
                    case (short)BILET_STATUS.ZWROCONY_DO_REZERWACJI:
                        return "ZR";
                    case (short)BILET_STATUS.NIEWYKUPIONY:
                        return "NW";
                    case (short)BILET_STATUS.ZAMOWIONY:
                        return "ZO";
                    case (short)BILET_STATUS.ZABLOKOWANY:
                        return "ZB";
                    case (short)BILET_STATUS.ANULOWANY:
                        return "AN";
                    case (short)BILET_STATUS.ROZLICZONY:
                        return "RO";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        ///     Status jaki otrzymuje bilet po zeskanowaniu w trybie kontroli
        /// </summary>
        public string StatusKontroli { get; set; }

        public string GV_UczestnikImieNazwisko
        {
            get
            {
                // Joins first and last name with a single space; without a participant the column
                // is empty instead of throwing.
                if (Uczestnik == null)
                    return "";
                else
                    return string.Format("{0} {1}", Uczestnik.Imie, Uczestnik.Nazwisko);
            }
        }

        public string GV_Cena
        {
            get
            {
                // Prefers the price actually charged on the document position; only tickets with
                // no document position fall back to the price list entry.
                if (DokumentPozycja != null)
                {
                    // A charged gross price that differs from the pre-discount price is shown
                    // together with the discount name. For example, 40 and 50 with a discount
                    // named Ulgowy give "40 (50 - Ulgowy)". Numbers use the current culture's
                    // default formatting.
                    if (DokumentPozycja.CenaBrutto != DokumentPozycja.CenaBruttoPrzedRabatem)
                    {
                        return DokumentPozycja.CenaBrutto.ToString() + " (" + DokumentPozycja.CenaBruttoPrzedRabatem.ToString() + " - " + DokumentPozycja.Rabat.Nazwa + ")";
                    }
                    else
                    {
                        return DokumentPozycja.CenaBrutto.ToString();
                    }
                }
                else
                {
                    return PozycjaCennika.CenaBrutto.ToString();
                }

            }
        }

        /// <summary>
        ///     Schemat stref
        /// </summary>
        public SchematStref SchematStref { get; set; }

        #endregion

        #region Constructor
        
        /// <summary>
        /// Builds a ticket from one row of the GetData query; passing zcyklem as false skips
        /// creating the cycle object even when the row carries cyk_id.
        /// </summary>
        public Bilet(DataRow row, bool zcyklem = true)
        {
            FromDataRow(row, zcyklem);
        }

        /// <summary>
        /// Copy constructor: the base copies the shared ticket fields. This constructor adds the
        /// document position, the participant data id, the reservation id and object, and the
        /// control status.
        /// </summary>
        protected Bilet(Bilet bilet) : base(bilet)
        {
            DokumentPozycja = bilet.DokumentPozycja;
            IdDanychUczestnika = bilet.IdDanychUczestnika;
            IdRezerwacji = bilet.IdRezerwacji;
            Rezerwacja = bilet.Rezerwacja;
            StatusKontroli = bilet.StatusKontroli;
        }

        /// <summary>
        ///     Wypełnienie pól klasy danymi
        /// </summary>
        /// <param name="row"> wiersz z DB</param>
        void FromDataRow(DataRow row, bool zcyklem = true)
        {
            // The price position and place are always built, because GetData joins their tables
            // with INNER JOIN, so their columns are in every row it returns.
            PozycjaCennika = new PozycjaCennika(row);
            Miejsce = new Miejsce(row);

            // Each related object is built only when its key column is present, because the
            // columns depend on the query. With the BezRezerwacji filter there is no rez_id, and
            // dop_id appears only under the document filters. When a column is missing the
            // property stays unset, and Rezerwacja then loads lazily from IdRezerwacji.
            if (DBHelper.ConstainsColumn("ter_id", row)) Termin = new Termin(row);
            if (DBHelper.ConstainsColumn("rez_id", row)) Rezerwacja = new Rezerwacje.Rezerwacja(row);
            if (DBHelper.ConstainsColumn("dop_id", row)) DokumentPozycja = new DokumentPozycja(row);
            if (DBHelper.ConstainsColumn("gmi_id", row)) GrupaMiejsc = new GrupaMiejsc(row);
            if (DBHelper.ConstainsColumn("kon_id", row)) Uczestnik = new Uczestnik(row, "");
            if (DBHelper.ConstainsColumn("scs_id", row)) SchematStref = new SchematStref(row);
            // The cycle is linked back to this ticket, and its PropertyChanged events are
            // re-raised by the ticket as a change of "Cykl", so bindings on the ticket see changes
            // made inside the cycle.
            if (DBHelper.ConstainsColumn("cyk_id", row) && zcyklem)
            {
                Cykl = new Cykl(row, true, false);
                Cykl.Bilet = this;
                Cykl.PropertyChanged += Cykl_PropertyChanged;
            }

            IdCyklu = DBHelper.GetIntVal("bil_idcyklu", row);

            Id = DBHelper.GetIntVal("bil_id", row);
            IdTerminu = DBHelper.GetIntVal("bil_idterminu", row);
            IdMiejsca = DBHelper.GetIntVal("bil_idmiejsca", row);
            IdRezerwacji = DBHelper.GetIntVal("bil_idrezerwacji", row);
            Status = DBHelper.GetInt16Val("bil_status", row);
            IdPozycjiCennika = DBHelper.GetIntVal("bil_idpozycjicennika", row);
            // The group id comes from the joined gmi_id column, not from a bil_ column, so it is
            // the id of the t_grupymiejsc row that bil_idgrupymiejsc matched.
            IdGrupyMiejsc = DBHelper.GetIntVal("gmi_id", row);
            Identyfikator = DBHelper.GetStringVal("bil_identyfikator", row);

            DataModyfikacji = DBHelper.GetDateTimeVal("bil_datamodyfikacji", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("bil_datautworzenia", row);

            IdDanychUczestnika = DBHelper.GetIntVal("bil_iddanychuczestnika", row);
            IdKarnetu = DBHelper.GetIntVal("bil_idkarnetu", row);
            IdKartyKlienta = DBHelper.GetIntVal("bil_idkartyklienta", row);

            // Runs last because it needs IdGrupyMiejsc, which is only set by the reads above; it
            // gives the place its seat group id.
            Miejsce.IdGrupy = IdGrupyMiejsc;
        }

        private void Cykl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises any cycle change as a change of this ticket's Cykl property, whichever
            // property changed inside the cycle.
            OnPropertyChanged("Cykl");
        }

        #endregion
        #region public methods

        #region GetData

        /// <summary>
        ///  Pobiera kolekcję biletów z DB na podstawie przekazanych parametrów
        /// </summary>
        /// <param name="filter"> Słownik parametrów</param>
        /// <returns> kolekcja biletów</returns>
        public static BiletCollection GetData(DBFilterData filter)
        {
            // Starts from an empty collection, so no matching rows or a missing Bilety table give
            // an empty collection, never null.
            var bilety = new BiletCollection();

            var qb = new DBQueryBuilder();
            qb.AppendFrom("t_bilety");
            // The reservation join is INNER, so tickets without a reservation are dropped unless
            // the filter has a BezRezerwacji key. Only the key's presence matters; its value is
            // ignored. Omitting the join also removes the rez_ columns from the rows, which
            // FromDataRow checks for.
            if (!filter.ContainsKey("BezRezerwacji")) qb.AppendJoin("INNER JOIN t_rezerwacje ON bil_idrezerwacji= rez_id");
            // These INNER joins drop any ticket whose term, event, venue, place, seat group, price
            // position or VAT rate has no matching row.
            qb.AppendJoin("INNER JOIN t_terminy ON ter_id = bil_idterminu");
            qb.AppendJoin("INNER JOIN t_wydarzenia ON wyd_id = ter_idwydarzenia");
            qb.AppendJoin("INNER JOIN t_obiekty ON obi_id = ter_idobiektu");
            qb.AppendJoin("INNER JOIN t_miejsca ON bil_idmiejsca = mie_id");
            qb.AppendJoin("INNER JOIN t_grupymiejsc ON bil_idgrupymiejsc = gmi_id");
            qb.AppendJoin("INNER JOIN t_cennikipozycje ON bil_idpozycjicennika = cpo_id  ");
            qb.AppendJoin("INNER JOIN t_stawkivat ON cpo_idstawkivat = sta_id  ");
            // LEFT joins supply optional details: when nothing matches, their columns are null and
            // the ticket row is still kept.
            qb.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");
            qb.AppendJoin("LEFT JOIN t_lokalizacje ON ter_idlokalizacji = lok_id   ");
            qb.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id   ");
            qb.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id   ");
            qb.AppendJoin("LEFT JOIN t_jezyki ON ter_idjezyka = jez_id   ");
            qb.AppendJoin("LEFT JOIN t_kontrahencidane ON bil_iddanychuczestnika = t_kontrahencidane .kod_id   ");
            qb.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
            // Collapses the ticket groups of each price position into one array column,
            // grupybiletowids. A price position that belongs to several groups therefore still
            // yields one row per ticket, not one row per group.
            qb.AppendJoin("LEFT JOIN (SELECT cpb_idpozycjicennika, array_agg(cpb_idgrupybiletow) as grupybiletowids FROM t_cennikipozycjegrupybiletow GROUP BY cpb_idpozycjicennika) grupybiletow ON  grupybiletow.cpb_idpozycjicennika = cpo_id ");
            qb.AppendJoin("LEFT JOIN t_biletykategorie ON t_biletykategorie.bka_id  = t_cennikipozycje.cpo_idkategorii  ");
            qb.AppendJoin("LEFT JOIN t_transponderyschematykodowania ON t_transponderyschematykodowania.tsk_id  = t_cennikipozycje.cpo_idschematukodowaniatransponderowbiletu ");
            qb.AppendJoin("LEFT JOIN t_cykle ON t_cykle.cyk_id = bil_idcyklu ");
            // Sorts by term start, seat group, sector, row and seat, with bil_id last so tickets
            // tied on all of these still come out in a fixed order.
            qb.AppendOrderBy("ter_od,gmi_nazwa,sek_nazwa,mie_rzad,mie_miejsce,bil_id");

            // Each recognised key adds a WHERE condition with a named parameter. Keys not listed
            // here, including BezRezerwacji, add no condition.
            foreach (KeyValuePair<string, object> Item in filter)
            {
                switch (Item.Key)
                {
                    case "Id":
                        qb.AppendWhere("bil_id = :Id");
                        qb.SetParamValue("Id", DBHelper.ParseIntToDB(Item.Value));
                        break;

                    // The [] variants take a collection of ids, convert it to a database array and
                    // match with =ANY. For example, ids 3 and 7 select tickets whose bil_id is 3
                    // or 7.
                    case "Id[]":
                        qb.AppendWhere("bil_id =ANY(:Ids)");
                        qb.SetParamValue("Ids", DBHelper.ParseIntArrayToDB(Item.Value));
                        break;

                    case "IdRezerwacji":
                        qb.AppendWhere("rez_id = :IdRezerwacji");
                        qb.SetParamValue("IdRezerwacji", DBHelper.ParseIntToDB(Item.Value));
                        break;

                    case "IdKartyKlienta":
                        qb.AppendWhere(" bil_idkartyklienta = :IdKartyKlienta");
                        qb.SetParamValue("IdKartyKlienta", DBHelper.ParseIntToDB(Item.Value));
                        break;

                    case "IdDokumentuSprzedane":
                        // Inserted at positions 0 and 1, so the document link tables are joined
                        // straight after t_bilety and ahead of the fixed joins.
                        // t_dokumentypozycjebilety comes before t_dokumentypozycje, whose
                        // condition uses dpb_idpozycjidokumentu. A ticket counts as sold on the
                        // document when its id is in either the sold or the current array.
                        qb.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
                        qb.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                        // Discounts are joined only here because the condition uses dop_idrabatu,
                        // which exists once t_dokumentypozycje is joined. The same join supplies
                        // the dop_ columns from which FromDataRow builds DokumentPozycja.
                        qb.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                        qb.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpb_id IS NOT NULL");
                        qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Item.Value));
                        break;

                    case "IdDokumentuSprzedane[]":
                        qb.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  (bil_id =ANY(dpb_biletysprzedane) OR bil_id =ANY(dpb_biletyaktualne)) ");
                        qb.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                        qb.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                        qb.AppendWhere("dop_iddokumentu =ANY(:IdDokumentu) AND dpb_id IS NOT NULL");
                        qb.SetParamValue("IdDokumentu", DBHelper.ParseIntArrayToDB(Item.Value));
                        break;

                    case "IdDokumentuZwrocone":
                        // Returned tickets are those in the returned array but not in the sold
                        // array. COALESCE turns a null sold array into an empty one: a <>ALL test
                        // against null yields null and would drop the row, while against an empty
                        // array it is true.
                        qb.InsertJoin(0, "INNER JOIN t_dokumentypozycjebilety ON  bil_id =ANY(dpb_biletyzwrocone) AND bil_id <>ALL(COALESCE(dpb_biletysprzedane,ARRAY[]::INTEGER[]))");
                        qb.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpb_idpozycjidokumentu = dop_id ");
                        qb.AppendJoin(" LEFT JOIN t_rabaty ON dop_idrabatu = rab_id ");
                        qb.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpb_id IS NOT NULL");
                        qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Item.Value));
                        break;

                    case "IdZamowienia":
                        // Orders reach their document positions through the ticket's own
                        // bil_idpozycjidokumentu column, not through the link table arrays the
                        // document filters use, and no discount table is joined.
                        qb.PrependJoin("INNER JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id ");
                        qb.AppendWhere("dop_iddokumentu = :IdDokumentu ");
                        qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Item.Value));
                        break;
                }
            }

            string query = qb.GetQuery(false);

            // Rows come back in a table named Bilety; when the result has no such table the loop
            // is skipped. Each row is built together with its cycle.
            var ds = (DataSet)iDB.instance.Query(query, "Bilety").Result;
            if (ds.Tables.Contains("Bilety"))
            {
                foreach (DataRow row in ds.Tables["Bilety"].Rows)
                {
                    var bilet = new Bilet(row, true);
                    bilety.Add(bilet);
                }
            }

            return bilety;
        }

        /// <summary>
        /// Pobiera bilet z DB, na podstawie przekazeanego Id
        /// </summary>
        /// <param name="idBiletu">Identyfikator w bazie</param>
        /// <returns>Bilet</returns>
        public static Bilet GetDataById(int idBiletu, bool bezrezerwacji = false)
        {
            // Filters by a single id. With bezrezerwacji the BezRezerwacji key is also added, and
            // its value does not matter, so tickets without a reservation can be found too.
            var filter = new DBFilterData { { "Id", idBiletu } };
            if (bezrezerwacji)
            {
                filter.Add("BezRezerwacji", idBiletu);
            }
            var bilety = GetData(filter);

            // Anything other than exactly one row, including no rows, gives null.
            if (bilety.Count == 1)
            {
                return bilety[0];
            }
            else
            {
                return null;
            }
        }


        #endregion

        public override int GetIdWzorcaWydruku(int wzorzecalternatywny)
        {
            // The print template is chosen by the ticket's price position, with the alternative
            // template id passed through unchanged.
            return PozycjaCennika.GetIdWzorcaWydruku(wzorzecalternatywny);
        }

        public override string PodmienZnacznik(Match m)
        {
            // Reads the marker parts from the regex named groups. Int32.TryParse sets its out
            // value to 0 when a group is empty or not a number, so a missing numerpola, numerlinii
            // or max_len becomes 0. A max_len of 0 means no truncation.
            string name = m.Groups["name"].Value;

            int numerPola = 0;
            Int32.TryParse(m.Groups["numerpola"].Value, out numerPola);

            int numerLinii = 0;
            Int32.TryParse(m.Groups["numerlinii"].Value, out numerLinii);

            int max_len = 0;
            Int32.TryParse(m.Groups["max_len"].Value, out max_len);

            int kolejnosc = 1;
            Int32.TryParse(m.Groups["kolejnoscobiektu"].Value, out kolejnosc);

            // Most cases store their text in rtn and break, so the max_len truncation at the end
            // applies to them; cases that return directly skip it.
            string rtn = "";

            switch (name)
            {
                case ("KOD"):
                    // The barcode value as plain text; KOD128 passes the same text through
                    // BarcodeConverter128.StringToBarcode.
                    rtn = KodKreskowyGet().ToString();
                    break;

                case ("KOD128"):
                    rtn = BarcodeConverter128.StringToBarcode(KodKreskowyGet().ToString());
                    break;

                case ("ID"):
                    rtn = Id.ToString();
                    break;

                case ("RODZAJ_NAZWA"):
                    rtn = PozycjaCennika.Nazwa;
                    break;

                case ("NAZWA_NA_BILECIE"):
                    rtn = PozycjaCennika.NazwaNaBilecie;
                    break;

                case ("CENA"):
                    // The price charged on the document position wins over the price list. "C2"
                    // formats it as currency with two decimals in the current culture, while
                    // CENA_DECIMAL's "F2" gives a plain number: 12.5 becomes 12.50, with the
                    // culture's decimal separator.
                    rtn = DokumentPozycja != null ? DokumentPozycja.CenaBrutto.ToString("C2") : PozycjaCennika.CenaBrutto.ToString("C2");
                    break;

                case ("CENA_DECIMAL"):
                    rtn = DokumentPozycja != null ? DokumentPozycja.CenaBrutto.ToString("F2") : PozycjaCennika.CenaBrutto.ToString("F2");
                    break;

                case ("GODZ_SPRZEDAZY"):
                    // Sale time and date come from DataModyfikacji, the last change to the ticket
                    // row, not from DataUtworzenia.
                    rtn = DataModyfikacji.ToString("HH:mm");
                    break;

                case ("DATA_SPRZEDAZY"):
                    rtn = DataModyfikacji.ToString("yyyy-MM-dd");
                    break;

                case ("NUMEROWANE_BOOL"):
                    // Returns directly. A seat group with a non-zero unnumbered-place id counts as
                    // unnumbered and gives "False"; zero gives "True".
                    if (GrupaMiejsc.IdMiejscaNienumerowanego != 0)
                        return "False";
                    else return "True";

                case ("DOKUMENT_KOD"):
                    // Uses the lazy Dokument property, so the first use may query the database; a
                    // ticket that is on no document prints an empty code.
                    if (Dokument != null)
                    {
                        rtn = Dokument.Kod;
                    }
                    else
                    {
                        rtn = "";
                    }
                    break;

                case ("REZERWACJA_KOD"):
                    // Reservation markers read the Rezerwacja property, which is filled from the
                    // row or loaded by IdRezerwacji on first use.
                    rtn = Rezerwacja.Kod.ToString();
                    break;

                case ("REZERWACJA_ID"):
                    rtn = Rezerwacja.Id.ToString();
                    break;


                case ("REZERWACJA_IDENTYFIKATOR"):
                    rtn = Rezerwacja.Identyfikator;
                    break;


                //Parametry POZYCJI CENNIKA
                case ("POZYCJACENNIKA_NAZWA"):
                    rtn = PozycjaCennika.Nazwa;
                    break;

                case ("POZYCJACENNIKA_NAZWANABILECIE"):
                    rtn = PozycjaCennika.NazwaNaBilecie;
                    break;

                case ("POZYCJACENNIKA_OPIS"):
                    rtn = PozycjaCennika.Opis;
                    break;

                case ("POZYCJACENNIKA_STRING"):
                    // Extra fields are looked up in Polish by a key built from the field number:
                    // numerpola 2 gives the key string2. ParserZnacznikow.GetLine then takes line
                    // numerlinii of that value.
                    rtn = ParserZnacznikow.GetLine(PozycjaCennika.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("POZYCJACENNIKA_TEXT"):
                    rtn = ParserZnacznikow.GetLine(PozycjaCennika.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("POZYCJACENNIKA_CENA"):
                    rtn = PozycjaCennika.CenaBrutto.ToString("C2");
                    break;

                case ("POZYCJACENNIKA_CENA_DECIMAL"):
                    rtn = PozycjaCennika.CenaBrutto.ToString("F2");
                    break;

                //Paramatry TERMINU

                case ("TERMIN"):
                    // Date markers format TerminOd or TerminDo with fixed patterns; yyyy-MM-dd and
                    // dd-MM-yyyy differ only in field order.
                    rtn = Termin.TerminOd.ToString("yyyy-MM-dd");
                    break;

                case ("TERMIN_DMY"):
                    rtn = Termin.TerminOd.ToString("dd-MM-yyyy");
                    break;

                case ("TERMIN_DO"):
                    rtn = Termin.TerminDo.ToString("yyyy-MM-dd");
                    break;

                case ("TERMIN_DO_DMY"):
                    rtn = Termin.TerminDo.ToString("dd-MM-yyyy");
                    break;

                case ("TERMIN_ID"):
                    rtn = Termin.Id.ToString();
                    break;

                case ("TERMIN_DZIEN_TYGODNIA"):
                    // "dddd" gives the full weekday name in the current culture; the UPPER and
                    // LOWER variants change only its letter case.
                    rtn = Termin.TerminOd.ToString("dddd");
                    break;

                case ("TERMIN_DZIEN_TYGODNIA_UPPER"):
                    rtn = Termin.TerminOd.ToString("dddd").ToUpper();
                    break;

                case ("TERMIN_DZIEN_TYGODNIA_LOWER"):
                    rtn = Termin.TerminOd.ToString("dddd").ToLower();
                    break;

                case ("TERMIN_STRING"):
                    rtn = ParserZnacznikow.GetLine(Termin.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("TERMIN_TEXT"):
                    rtn = ParserZnacznikow.GetLine(Termin.PolaDodatkowe.getText("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("TERMIN_DMMY"):
                    // "d " with its trailing space is a custom pattern: the day of month without a
                    // leading zero, followed by a space. A lone "d" would mean the short date
                    // pattern instead. The month follows as a word from
                    // MiesiacSlownie.GetDopelniacz, then the four-digit year.
                    rtn = Termin.TerminOd.ToString("d ") + MiesiacSlownie.GetDopelniacz(Termin.TerminOd.Month) + " " + Termin.TerminOd.ToString("yyyy");
                    break;

                case ("TERMIN_DO_DMMY"):
                    rtn = Termin.TerminDo.ToString("d ") + MiesiacSlownie.GetDopelniacz(Termin.TerminDo.Month) + " " + Termin.TerminDo.ToString("yyyy");
                    break;

                case ("GODZ_ROZP"):
                    // HH gives 24-hour time with a leading zero, so 9:05 PM prints as 21:05.
                    rtn = Termin.TerminOd.ToString("HH:mm");
                    break;

                case ("GODZ_ZAK"):
                    rtn = Termin.TerminDo.ToString("HH:mm");
                    break;

                //Parametry WYDARZENIA
                case ("WYDARZENIE"):
                    // Event, topic, language, event group, venue and location markers all read
                    // through Termin. FromDataRow creates Termin only when the row has ter_id,
                    // which GetData always provides through its INNER join.
                    rtn = Termin.Wydarzenie.Nazwa;
                    break;

                case ("WYDARZENIE_OPIS"):
                    // Description markers pass the description and numerlinii to GetLine so that
                    // one line of a multi-line text is printed.
                    rtn = GetLine(Termin.Wydarzenie.Opis, numerLinii);
                    break;

                case ("WYDARZENIE_STRING"):
                    rtn = ParserZnacznikow.GetLine(Termin.Wydarzenie.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("WYDARZENIE_TEXT"):
                    rtn = ParserZnacznikow.GetLine(Termin.Wydarzenie.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                //Parametry TEMATU
                case ("WYDARZENIE_TEMAT"):
                    rtn = Termin.TematWydarzenia.Nazwa;
                    break;

                case ("WYDARZENIE_TEMAT_OPIS"):
                    rtn = GetLine(Termin.TematWydarzenia.Opis, numerLinii);
                    break;

                case ("WYDARZENIE_TEMAT_STRING"):
                    rtn = ParserZnacznikow.GetLine(Termin.TematWydarzenia.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("WYDARZENIE_TEMAT_TEXT"):
                    rtn = ParserZnacznikow.GetLine(Termin.TematWydarzenia.PolaDodatkowe.getText("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("JEZYK_NAZWA"):
                    rtn = Termin.Jezyk.Nazwa;
                    break;

                case ("JEZYK_NAZWADLAKLIENTA"):
                    rtn = Termin.Jezyk.NazwaDlaKlienta;
                    break;


                //Parametry GRUPA WYDARZEN
                case ("WYDARZENIE_GRUPA"):
                    rtn = Termin.GrupaWydarzen.Nazwa;
                    break;

                case ("WYDARZENIE_GRUPA_OPIS"):
                    rtn = GetLine(Termin.GrupaWydarzen.Opis, numerLinii);
                    break;

                case ("WYDARZENIE_GRUPA_STRING"):
                    rtn = ParserZnacznikow.GetLine(Termin.GrupaWydarzen.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                //Parametry OBIETKU
                case ("OBIEKT"):
                    rtn = Termin.Obiekt.Nazwa;
                    break;

                case ("OBIEKT_OPIS"):
                    rtn = GetLine(Termin.Obiekt.Opis, numerLinii);
                    break;

                case ("OBIEKT_STRING"):
                    rtn = ParserZnacznikow.GetLine(Termin.Obiekt.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                //Paramatry LOKALIZACJI

                case ("LOKALIZACJA_NAZWA"):
                    rtn = (Termin.Lokalizacja.Nazwa);
                    break;

                case ("LOKALIZACJA_NAZWADLAKLIENTA"):
                    rtn = (Termin.Lokalizacja.NazwaDlaKlienta);
                    break;

                case ("LOKALIZACJA_ADRES"):
                    rtn = (Termin.Lokalizacja.Adres);
                    break;

                case ("LOKALIZACJA_MIEJSCOWOSC"):
                    rtn = (Termin.Lokalizacja.Miejscowosc);
                    break;

                case ("LOKALIZACJA_OPIS"):
                    rtn = GetLine(Termin.Lokalizacja.Opis, numerLinii);
                    break;

                case ("LOKALIZACJA_STRING"):
                    rtn = ParserZnacznikow.GetLine(Termin.Lokalizacja.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("LOKALIZACJA_TEXT"):
                    rtn = ParserZnacznikow.GetLine(Termin.Lokalizacja.PolaDodatkowe.getText("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;


                //Parametry GRUPA MIEJSC

                case ("NAZWA_GRUPY"):
                    rtn = GrupaMiejsc.Nazwa;
                    break;


                // Seat markers read Miejsce, which is always built from the row and given its
                // group id at the end of FromDataRow.
                case ("MIEJSCE"):
                    rtn = Miejsce.MiejsceNumer.ToString();
                    break;

                case ("RZAD"):
                    rtn = Miejsce.Rzad.ToString();
                    break;

                case ("SEKTOR"):
                    rtn = Miejsce.Sektor.Nazwa;
                    break;

                case ("SEKTOR_STRING"):
                    rtn = ParserZnacznikow.GetLine(Miejsce.Sektor.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("ETYKIETA"):
                    rtn = Miejsce.Etykieta;
                    break;

                case ("MIEJSCE_ETYKIETA"):
                    rtn = Miejsce.MiejsceText;
                    break;

                case ("RZAD_ETYKIETA"):
                    rtn = Miejsce.RzadText;
                    break;

                case ("MIEJSCE_STRING"):
                    rtn = ParserZnacznikow.GetLine(Miejsce.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("GRUPAMIEJSC"):
                    rtn = GrupaMiejsc.Nazwa;
                    break;

                case ("GRUPAMIEJSC_OPIS"):
                    rtn = GetLine(GrupaMiejsc.Opis, numerLinii);
                    break;

                case ("GRUPAMIEJSC_STRING"):
                    rtn = ParserZnacznikow.GetLine(GrupaMiejsc.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("GRUPAMIEJSC_TEXT"):
                    rtn = ParserZnacznikow.GetLine(GrupaMiejsc.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("GRUPYBILETOW_NAZWA_PRZECINEK"):
                    // Lists every ticket group whose id is in the price position's
                    // GrupyBiletowIds, sorted by name and joined with a comma and a space: groups
                    // B and A give "A, B".
                    rtn = string.Join(", ", GrupaBiletow.GrupyBiletow.Where(gb => PozycjaCennika.GrupyBiletowIds.Contains(gb.Id)).OrderBy(gb =>  gb.Nazwa ).Select(gb => gb.Nazwa).ToArray());
                    break;

                case ("GRUPABILETOW_NAZWA"):
                    // Picks the numerpola-th group, counting from 1, from the same name-sorted
                    // list, so numerpola 2 with groups A and B returns "B". The number is checked
                    // against the id count and then against the groups actually found, since an id
                    // may match no loaded group. Out of range falls through with an empty result.
                    if (numerPola > 0 && PozycjaCennika.GrupyBiletowIds.Count >= numerPola)
                    {
                        var gbs = GrupaBiletow.GrupyBiletow.Where(gb => PozycjaCennika.GrupyBiletowIds.Contains(gb.Id)).OrderBy(gb => gb.Nazwa).ToList();
                        if (gbs.Count >= numerPola)
                        {
                            return gbs[numerPola - 1].Nazwa;
                        }
                    }
                    break;

                case ("KATEGORIABILETOW_NAZWA"):
                    rtn = PozycjaCennika.KategoriaBiletow.Nazwa;
                    break;

                case ("UPESEL"):
                    // Participant markers read Uczestnik, which FromDataRow sets only when the row
                    // has kon_id.
                    rtn = Uczestnik.Pesel;
                    break;

                case ("UIMIE"):
                    rtn = Uczestnik.Imie;
                    break;

                case ("UNAZWISKO"):
                    rtn = Uczestnik.Nazwisko;
                    break;

                case ("UIDZEWNETRZNE"):
                    rtn = Uczestnik.IdZewnetrzne;
                    break;


                case ("UPESEL_LUB_IDZEWNETRZNE"):
                    // The PESEL number is preferred; when it is null or empty, the external id is
                    // printed here and the identity document number in the next case.
                    if (!string.IsNullOrEmpty(Uczestnik.Pesel))
                    {
                        rtn = Uczestnik.Pesel;
                    }
                    else
                    {
                        rtn = Uczestnik.IdZewnetrzne;
                    }
                    break;

                case ("UPESEL_LUB_DOKUMENT"):
                    if (!string.IsNullOrEmpty(Uczestnik.Pesel))
                    {
                        rtn = Uczestnik.Pesel;
                    }
                    else
                    {
                        rtn = Uczestnik.NumerDokumentu;
                    }
                    break;

                case ("VAT_NAZWA"):
                    // The VAT name and rate stored on the document position take precedence;
                    // tickets without a position use the price position's VAT rate.
                    rtn = DokumentPozycja != null ? DokumentPozycja.StawkaVAT_Nazwa : PozycjaCennika.StawkaVAT.Nazwa;
                    break;
                case ("VAT_WARTOSC"):
                    rtn = DokumentPozycja != null ? DokumentPozycja.StawkaVAT_Wartosc.ToString() : PozycjaCennika.StawkaVAT.Wartosc.ToString();
                    break;

                default:
                    // Markers this class does not handle go to the base class, and its result is
                    // returned without this method's truncation.
                    return base.PodmienZnacznik(m);
            }

            // Truncates only when a positive limit is shorter than the text: max_len 5 turns
            // "Koncert" into "Konce".
            if (max_len > 0 && max_len < rtn.Length)
            {
                return rtn.Substring(0, max_len);
            }
            else
            {
                return rtn;
            }
        }

        /// <summary>
        /// Calls the database function f_kontrola_bilet_sprawdz for this ticket at the given
        /// control point, in mode 3. It passes the ticket id, its barcode identifier, the point's
        /// zone and id, the current workstation and the logged-in employee. Stanowisko.Aktualne and
        /// Pracownik.Zalogowany must be set before the call.
        /// </summary>
        public void SprawdzBilet(PunktKontroli pk)
        {
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(" public.f_kontrola_bilet_sprawdz(:IdBiletu, :Identyfikator, :UID, :IdTerminu, :IdStrefy, :IdPunktuKontroli, :IdStanowiska, :IdPracownika, :Tryb);");

            qb.SetParamValue("IdBiletu", DBHelper.ParseIntToDB(this.Id));
            qb.SetParamValue("Identyfikator", DBHelper.ParseStringToDB(this.KodKreskowyGet().Identyfikator));
            // UID and term id are not supplied here; both parameters receive the value "null".
            qb.SetParamValue("UID", "null");
            qb.SetParamValue("IdTerminu", "null");
            qb.SetParamValue("IdStrefy", DBHelper.ParseIntToDB(pk.IdStrefy));
            qb.SetParamValue("IdPunktuKontroli", DBHelper.ParseIntToDB(pk.Id));
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Id));
            qb.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("Tryb", DBHelper.ParseIntToDB(3));


            string query = qb.GetQuery(false);


            // Declares komunikat as a string column so the function's message can be read from the
            // result.
            Dictionary<string, string> schemat = new Dictionary<string, string>();
            schemat.Add("komunikat", "string");


            DBResultDictionary result = iDB.instance.Exec(query, schemat, new int[] { 0, 1 });

            // A non-zero status from the function becomes an iKsorisException whose text is the
            // returned komunikat; a zero status returns normally.
            if (result.GetIntValue("status") != 0)
                throw new iKsorisException(result.GetStringValue("komunikat"));
        }


        #endregion



        #region INotifyPropertyChanged

        /// <summary>
        /// Raised only through OnPropertyChanged, which this class calls from the cycle handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // The null-conditional call skips raising the event when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }

}
