/*
 * Karnet holds one pass record from the database together with objects built from the same joined
 * row: its definition, price-list item, recipient, participant and seat. Other related objects
 * (contractors, customer card, document item, dates and places, tickets) are loaded by id the
 * first time they are read and then kept in private fields. GetData builds a single SQL query with
 * fixed joins, adds conditions and extra joins for each recognised filter key, and turns every
 * result row into a Karnet through the DataRow constructor. Save sends edited name and participant
 * data to a database function. For printing, GetPrintableTickets decides what gets printed,
 * GetPattern fetches the template, and PodmienZnacznik turns each matched template tag into text
 * taken from this pass and its parent objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Xml.Serialization;
using AlraRel.iKSORIS.Common.Wydruki;



using AlraRel.iKSORIS.Common.Karnety;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Transpondery;
using System.Linq;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.IKSORIS.Printers;
using System.Drawing;

namespace AlraRel.iKSORIS.Common
{    
    /// <summary>
    /// Equals, GetHashCode and CompareTo all work on Id alone, so two instances read separately for
    /// the same row count as equal and sort together.
    /// </summary>
    public class Karnet:IPrintableTicket,IComparable,IKodowalnyObiekt
    {
        #region Właściwości                        

        public int Id { get; set; }        

        public string Identyfikator { get; set; }

        public int IdDefinicjiKarnetu { get; set; }

        /// <summary>
        /// Read from kar_status. The parameterless constructor sets it to -1, which is outside the
        /// 0 to 5 range that StatusString maps.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Maps codes 0 to 5 to Polish labels. Any other code, including the -1 set by the
        /// parameterless constructor, yields an empty string rather than an exception.
        /// </summary>
        public string StatusString
        {
            get 
            {                
                switch (Status)
                {
                    case 0:
                        return "Zarezerwowany";
                    case 1:
                        return "Sprzedany";
                    case 2:
                        return "Zwrócony";
                    case 3:
                        return "Zablokowany";
                    case 4:
                        return "Zamówiony";
                    case 5:
                        return "Anulowany";
                    default:
                        return "";
                }
            }
        }        

        public string Uwagi { get; set; }

        public string Imie { get; set; }

        public string Nazwisko { get; set; }

        public int IdDanychUczestnika { get; set; }        

        public int IdOdbiorcy { get; set; }

        public int IdKlientaRezerwujacego { get; set; }

        public int IdNabywcy { get; set; }

        public int IdPlatnika { get; set; }

        /// <summary>
        /// Obiekt kontrahenta odbiorcy
        /// </summary>
        public Kontrahent Odbiorca { get; set; }

        /// <summary>
        /// Cache for KlientRezerwujacy. It is filled on the first read and is not cleared when
        /// IdKlientaRezerwujacego changes afterwards.
        /// </summary>
        private Kontrahent _KlientRezerwujacy;

        /// <summary>
        /// Obiekt kontrahenta rezerwującego
        /// </summary>
        public Kontrahent KlientRezerwujacy { get {

                // An id of 0 means no reserving client. The getter then returns null without
                // querying the database.
                if (this.IdKlientaRezerwujacego == 0) return null;

                // Loads the contractor once by id. If the lookup returns null, the cache stays
                // empty and the next read queries again.
                if(this._KlientRezerwujacy==null) this._KlientRezerwujacy = Kontrahent.GetDataById(IdKlientaRezerwujacego);

                return this._KlientRezerwujacy;
            } 
        }

        private Kontrahent _Nabywca;

        /// <summary>
        /// Obiekt kontrahenta nabywcy
        /// </summary>
        public Kontrahent Nabywca
        {
            get
            {

                // Same lazy pattern as KlientRezerwujacy: id 0 returns null, otherwise the
                // contractor is loaded once and cached in _Nabywca.
                if (this.IdNabywcy == 0) return null;

                if (this._Nabywca == null) this._Nabywca = Kontrahent.GetDataById(IdNabywcy);

                return this._Nabywca;
            }
        }

        private Kontrahent _Platnik;

        /// <summary>
        /// Obiekt kontrahenta płatnika
        /// </summary>
        public Kontrahent Platnik
        {
            get
            {

                // Same lazy pattern for the payer: id 0 returns null, otherwise the contractor is
                // loaded once and cached in _Platnik.
                if (this.IdPlatnika == 0) return null;

                if (this._Platnik == null) this._Platnik = Kontrahent.GetDataById(IdPlatnika);

                return this._Platnik;
            }
        }

        public int IdKartyKlienta { get; set; }

        private KartaKlienta _KartaKlienta;
        public KartaKlienta KartaKlienta {
            get {

                // Id 0 means no customer card is attached. Otherwise the card is fetched once by
                // IdKartyKlienta and cached in _KartaKlienta.
                if (this.IdKartyKlienta == 0) return null;
                if(this._KartaKlienta==null)
                    this._KartaKlienta = KartaKlienta.GetDataById(this.IdKartyKlienta);
                return this._KartaKlienta;
            }    
        }

        public int IdStanowiska { get; set; }

        /// <summary>
        /// Cena Karnetu
        /// </summary>
        public decimal CenaBrutto { get; set; }        

        public int IdStawkiVAT { get; set; }

        public int IdPozycjiDokumentu { get; set; }

        public int IdPozycjiCennika { get; set; }

        public int IdMiejscaNumerowanego { get; set; }

        public int IdMiejscaNienumerowanego { get; set; }

        public DateTime? WaznyOd { get; set; }

        public DateTime? WaznyDo { get; set; }

        public DateTime? DataUtworzenia { get; set; }

        public DateTime? DataSprzedazy { get; set; }

        /// <summary>
        /// Liczba wejśc. Null - nielimitowane
        /// </summary>
        public int? LiczbaWejsc { get; set; }

        /// <summary>
        /// Liczba wykorzystanych wejść
        /// </summary>
        public int? LiczbaWejscWykorzystanych { get; set; }


        /// <summary>
        /// Czas ważności w dniach
        /// </summary>
        public int WaznoscLiczbaDni { 
        
            // Counts whole days between WaznyOd and WaznyDo. The fractional part is cut off, so a
            // span of 10.5 days gives 10. If either date is null the result is 0, and it is
            // negative when WaznyDo is earlier than WaznyOd.
            get {

                if (this.WaznyDo !=  null)
                {
                  if(this.WaznyOd != null)
                      return (int) ((DateTime)this.WaznyDo - (DateTime)this.WaznyOd).TotalDays;
                }

                return 0;
            }
        
        }


        public string Kod
        {
            get {
               
                // Text form of the barcode object, which is built from the KARNET type, Id and
                // Identyfikator. A new code object is created on every read.
                return this.KodKreskowyGet().ToString();
                                           
            }
        }

        /// <summary>
        /// Identyfikator cyklu w dodatku transpondery
        /// </summary>
        public int IdCyklu { get; set; }

        /// <summary>
        /// Obiekt cyklu
        /// </summary>
        public Cykl Cykl { get; set; }




        #endregion

        #region Grid View

        /// <summary>
        /// The grid view properties below produce display text. This one needs DefinicjaKarnetu to
        /// be set; the DataRow constructor always sets it.
        /// </summary>
        public string GV_NazwaDeficnicji
        {
            get
            {
                return this.DefinicjaKarnetu.Nazwa;

            }
        }

        public string GV_NazwiskoImie
        {
            get
            {
                // Puts the surname first, separated by a space, unlike GV_NazwiskoImieUczestnik,
                // which puts the first name first.
                return this.Nazwisko + " " + this.Imie;

            }
        }

        public string GV_NazwiskoImieUczestnik
        {
            get
            {
                // A linked participant with Id > 0 wins and is shown as first name, surname and,
                // when non-empty, the PESEL in parentheses. Otherwise the pass's own Imie and
                // Nazwisko are used.
                if (this.Uczestnik != null && this.Uczestnik.Id > 0) return this.Uczestnik.Imie + " " + this.Uczestnik.Nazwisko + (this.Uczestnik.Pesel.Length > 0 ? " (" + this.Uczestnik.Pesel + ")" : "");

                return this.Imie + " " + this.Nazwisko;

            }
        }

        public string GV_Rezerwujacy
        {
            get
            {
                // Odbiorca comes from the recipient columns that GetData selects and the DataRow
                // constructor reads with the "o_" prefix.
                return this.Odbiorca.Nazwa;

            }
        }

        public string GV_Cena
        {
            get
            {

                // The document item price is preferred, and reading DokumentPozycja may query the
                // database. When a discount changed the price, the text shows final price,
                // original price and discount name: for example 80 after 100 with discount X gives
                // "80 (100 - X)". Without a document item, the price-list item's price is shown.
                if (DokumentPozycja != null)
                {
                    if (this.DokumentPozycja.CenaBrutto != this.DokumentPozycja.CenaBruttoPrzedRabatem)
                        return this.DokumentPozycja.CenaBrutto.ToString() + " (" + this.DokumentPozycja.CenaBruttoPrzedRabatem.ToString() + " - " + this.DokumentPozycja.Rabat.Nazwa + ")";

                    return this.DokumentPozycja.CenaBrutto.ToString();
                }

                return this.PozycjaCennika.CenaBrutto.ToString();

            }
        }




        #endregion
        
        #region Obiekty Nadrzędne
        /// <summary>
        /// Backing field for the definition. Definicja below is a plain alias, so both names read
        /// and write the same object.
        /// </summary>
        KarnetDefinicja _DefinicjaKarnetu;

        public KarnetDefinicja DefinicjaKarnetu { get => _DefinicjaKarnetu; set {
                _DefinicjaKarnetu = value; 
               
            } }



        public KarnetDefinicja Definicja { get =>  DefinicjaKarnetu; set=> DefinicjaKarnetu=value; }

        
        PozycjaCennika _PozycjaCennika;
        /// <summary>
        /// Setting a non-null item also copies its CenaBrutto into the pass, so the order of
        /// assignments matters wherever both are set.
        /// </summary>
        public PozycjaCennika PozycjaCennika { 
            get {
                return this._PozycjaCennika;
            } 
            set {
                this._PozycjaCennika = value;
                if (this.PozycjaCennika != null)
                    this.CenaBrutto = this.PozycjaCennika.CenaBrutto;

            } 
        }

        public DokumentPozycja _DokumentPozycja;
        public DokumentPozycja DokumentPozycja
        {
            get {

                // The cached item is replaced by a database load when it is missing or has Id 0,
                // provided IdPozycjiDokumentu is positive. So an item with Id 0, whether from an
                // empty left join or assigned through the setter, is swapped for the stored one on
                // the next read.
                if (this._DokumentPozycja == null || this._DokumentPozycja.Id == 0)
                {
                    if (this.IdPozycjiDokumentu > 0)
                        this._DokumentPozycja = DokumentPozycja.GetDataById(this.IdPozycjiDokumentu);

                }

                return this._DokumentPozycja;
            }    
            set { this._DokumentPozycja = value; }
        }


        private Uczestnik _Uczestnik;
        /// <summary>
        /// Assigning a participant copies its IdDanychKontrahenta into IdDanychUczestnika, keeping
        /// the id that Save and the filters use in step with the object.
        /// </summary>
        public Uczestnik Uczestnik { get => this._Uczestnik; set {
                this._Uczestnik = value;
                if (this._Uczestnik != null)
                    this.IdDanychUczestnika = this._Uczestnik.IdDanychKontrahenta;
            
            } }


        private KarnetTerminMiejsceCollection _TerminyMiejsca;

        /// <summary>
        /// Cached after the first read. A saved pass (Id not 0) loads its dates and places by pass
        /// id, while a new pass (Id 0) builds them from the definition's GetTerminyDlaNowego.
        /// </summary>
        public KarnetTerminMiejsceCollection TerminyMiejsca { 
            get {

                if (this._TerminyMiejsca != null) return this._TerminyMiejsca;

                //Jeżeli istnieje identyfikator to pobieramy z bazy
                if (this.Id != 0)
                    this._TerminyMiejsca = KarnetTerminMiejsce.GetData(this.Id);
                else
                    this._TerminyMiejsca = new KarnetTerminMiejsceCollection(this.DefinicjaKarnetu.GetTerminyDlaNowego());


                return this._TerminyMiejsca;
            
            } set => this._TerminyMiejsca = value; }
        private List<BiletBase> _Bilety;
        /// <summary>
        /// Loaded on first read through the definition. RodzajKarnetu 5 reads BiletAbonament rows
        /// and any other kind reads BiletDoKarnetu rows. Both filters pass the pass id and this
        /// object itself, so the tickets can refer back to their pass.
        /// </summary>
        public List<BiletBase> Bilety { get { 
            
                if(this._Bilety == null)
                {
                    this._Bilety = new List<BiletBase>();

                    if (this.Definicja.RodzajKarnetu == 5)
                    {
                        this._Bilety.AddRange(BiletAbonament.GetData(new DBFilterData() { { "IdKarnetu", this.Id }, { "Karnet", this } }));

                    }
                    else
                    {
                        this._Bilety.AddRange(BiletDoKarnetu.GetData(new DBFilterData() { { "IdKarnetu", this.Id }, { "Karnet", this } }));
                    }
                }
                
                return this._Bilety;
            } set => this._Bilety = value; }

        #endregion       

        #region Zmienne

        /// <summary>
        /// Built in the DataRow constructor from the seat and sector columns. GetData joins these
        /// on the numbered seat id, falling back to the unnumbered one.
        /// </summary>
        public Miejsce Miejsce { get; set; }




        #endregion

        #region Logika


        public string NazwaNaPrzycisku
        {
            get
            {
                // Button caption: "Karnet", the Id, a line break, then the price-list item name.
                // It needs PozycjaCennika to be set.
                return $"Karnet {this.Id} \n{ this.PozycjaCennika.Nazwa}";
            }
        }


        /// <summary>
        /// Creates a fresh barcode object from the KARNET type, Id and Identyfikator. Kod and the
        /// KOD and KOD128 template tags all use it.
        /// </summary>
        public KodKreskowy KodKreskowyGet()
        {
            return new KodKreskowy(KodKreskowyTypEnum.KARNET, this.Id, this.Identyfikator);
        }

        #endregion

        #region Konstruktory

        /// <summary>
        /// Status -1 marks an instance not read from the database. All id properties stay 0, which
        /// the lazy getters treat as "no related object".
        /// </summary>
        public Karnet()
        {

            Status = -1;

        }

        /// <summary>
        /// Expects a row shaped by GetData. The nested objects read their own columns from the same
        /// row, and the recipient and participant use the "o_" and "u_" column prefixes.
        /// </summary>
        public Karnet(DataRow row)
        {

            this.DefinicjaKarnetu = new KarnetDefinicja(row);
            this.Odbiorca = new Kontrahent(row,"o_");
            // This setter copies the price-list price into CenaBrutto. The kar_cenabrutto
            // assignment further down runs later and wins.
            this.PozycjaCennika = new PozycjaCennika(row);
            this.Uczestnik = new Uczestnik(row, "u_");

            // A document item is only built when the query selected t_dokumentypozycje columns,
            // which happens for the document and order filters. Otherwise DokumentPozycja loads it
            // lazily by IdPozycjiDokumentu.
            if (DBHelper.ConstainsColumn("dop_id", row)) this.DokumentPozycja = new DokumentPozycja(row);

            this.Id = DBHelper.GetIntVal("kar_id", row);            

            this.Identyfikator = DBHelper.GetStringVal("kar_identyfikator", row);

            this.IdDefinicjiKarnetu = DBHelper.GetIntVal("kar_iddefinicji", row);

            this.Status = DBHelper.GetInt16Val("kar_status", row);

            this.Uwagi = DBHelper.GetStringVal("kar_uwagi", row);

            this.Imie = DBHelper.GetStringVal("kar_imie", row);

            this.Nazwisko = DBHelper.GetStringVal("kar_nazwisko", row);

            // This overwrites the value the Uczestnik setter copied above, so the stored column is
            // what ends up in the field.
            this.IdDanychUczestnika = DBHelper.GetIntVal("kar_iddanychuczestnika", row);

            this.IdOdbiorcy = DBHelper.GetIntVal("kar_idodbiorcy", row);

            this.IdKlientaRezerwujacego = DBHelper.GetIntVal("kar_idklientarezerwujacego", row);

            this.IdNabywcy = DBHelper.GetIntVal("kar_idnabywcy", row);

            this.IdPlatnika = DBHelper.GetIntVal("kar_idplatnika", row);

            this.IdStanowiska = DBHelper.GetIntVal("kar_idstanowiska", row);

            this.CenaBrutto = DBHelper.GetDecimalVal("kar_cenabrutto", row);

            this.IdStawkiVAT = DBHelper.GetIntVal("kar_idstawkivat", row);

            this.IdPozycjiDokumentu = DBHelper.GetIntVal("kar_idpozycjidokumentu", row);
           
            this.IdPozycjiCennika = DBHelper.GetIntVal("kar_idpozycjicennika", row);

            this.IdMiejscaNumerowanego = DBHelper.GetIntVal("kar_idmiejscanumerowanego", row);

            this.IdMiejscaNienumerowanego = DBHelper.GetIntVal("kar_idmiejscanienumerowanego", row);

            this.IdKartyKlienta = DBHelper.GetIntVal("kar_idkartyklienta", row);

            // Miejsce is created even when no seat was joined, in which case its values come from
            // null columns.
            this.Miejsce = new Miejsce(row);

            this.DataUtworzenia = DBHelper.GetDateTimeNullableVal("kar_datautworzenia", row);

            this.WaznyOd = DBHelper.GetDateTimeNullableVal("kar_waznyod", row);

            this.WaznyDo = DBHelper.GetDateTimeNullableVal("kar_waznydo", row);

            this.DataSprzedazy = DBHelper.GetDateTimeNullableVal("kar_datasprzedazy", row);

            this.LiczbaWejsc = DBHelper.GetIntNullableVal("kar_liczba_wejsc", row);

            this.LiczbaWejscWykorzystanych = DBHelper.GetIntNullableVal("kar_liczba_wejsc_wykorzystanych", row);

        }

        #endregion

        #region Polecenia

        /// <summary>
        /// Builds one query from a fixed base plus a fragment for each recognised filter key, runs
        /// it, and maps every row of the "Karnety" table to a Karnet. Unrecognised keys are
        /// ignored. If the table is absent, an empty collection is returned.
        /// </summary>
        public static KarnetCollection GetData(DBFilterData filter)
        {

            KarnetCollection collection = new KarnetCollection();

            DBQueryBuilder query = new DBQueryBuilder();

            // Selects every column of the pass, definition, price-list item, seat, sector and
            // single event, group, object and location tables, because the constructor and its
            // nested objects read them by name.
            query.AppendSelect("t_karnety.*, t_karnetydefinicje.*, t_cennikipozycje.*, t_miejsca.*, t_sektory.*, t_wydarzenia.*, t_wydarzeniagrupy.*, t_obiekty.*, t_lokalizacje.* ");

            // Participant and recipient columns come from separately aliased contractor tables, so
            // the two sets of contractor fields do not collide.
            query.AppendSelect(Kontrahent.GetSQLFields("uczestnik","uczestnikdane","u"));
            query.AppendSelect(Kontrahent.GetSQLFields("odbiorca", "odbiorcadane" ,"o"));

            query.AppendFrom("t_karnety ");

            query.AppendJoin(" inner join t_karnetydefinicje ON kar_iddefinicji = kdf_id ");
            query.AppendJoin(" left join t_cennikipozycje ON kar_idpozycjicennika = cpo_id ");

            query.AppendJoin(" left join v_kontrahenci ON kar_idodbiorcy = kon_id ");

            query.AppendJoin(" LEFT JOIN t_kontrahenci odbiorca ON odbiorca.kon_id = kar_idodbiorcy ");
            query.AppendJoin(" LEFT JOIN t_kontrahencidane odbiorcadane ON odbiorca.kon_iddanych = odbiorcadane.kod_id ");
            
            // The participant is reached from the pass's participant data record and then on to
            // the contractor that owns it.
            query.AppendJoin(" LEFT JOIN t_kontrahencidane uczestnikdane ON kar_iddanychuczestnika = uczestnikdane.kod_id ");
            query.AppendJoin(" LEFT JOIN t_kontrahenci uczestnik ON uczestnikdane.kod_idkontrahenta = uczestnik.kon_id ");

            // Uses the numbered seat id when it is not null and falls back to the unnumbered seat
            // id.
            query.AppendJoin(" LEFT JOIN t_miejsca ON mie_id = COALESCE(kar_idmiejscanumerowanego,kar_idmiejscanienumerowanego) ");
            query.AppendJoin(" LEFT JOIN t_sektory ON mie_idsektora = t_sektory.sek_id ");
                        
            // Event, group, object and location are joined only when the definition's array for
            // them has exactly one element (upper bound 1), using that first element. PostgreSQL
            // arrays start at 1. With zero or several elements, these columns stay null.
            query.AppendJoin(" LEFT JOIN t_wydarzenia ON kdf_terminy_wydarzenia IS NOT NULL AND array_upper(kdf_terminy_wydarzenia,1) = 1 AND kdf_terminy_wydarzenia[1] = t_wydarzenia.wyd_id ");
            query.AppendJoin(" LEFT JOIN t_wydarzeniagrupy ON kdf_terminy_grupywydarzen IS NOT NULL AND array_upper(kdf_terminy_grupywydarzen,1) = 1 AND kdf_terminy_grupywydarzen[1] = t_wydarzeniagrupy.wyg_id  ");
            query.AppendJoin(" LEFT JOIN t_obiekty ON kdf_terminy_obiekty IS NOT NULL AND array_upper(kdf_terminy_obiekty,1) = 1 AND kdf_terminy_obiekty[1] = t_obiekty.obi_id  ");
            query.AppendJoin(" LEFT JOIN t_lokalizacje ON kdf_terminy_lokalizacje IS NOT NULL AND array_upper(kdf_terminy_lokalizacje,1) = 1 AND kdf_terminy_lokalizacje[1] = t_lokalizacje.lok_id  ");

            query.AppendOrderBy("kdf_nazwa,kdf_id");

            // Each recognised key appends its own condition and parameters. For the document keys,
            // it also adds joins and columns.
            foreach (KeyValuePair<string, object> element in filter)
            {

                switch (element.Key)
                {
                    case "DoSprzedazy":                        
                        // Takes no value from the entry: it selects status 0 passes of definition
                        // kinds 1 to 6.
                        query.AppendWhere(" kar_status = 0 AND kdf_rodzajkarnetu IN(1,2,3,4,5,6)");                        
                        break;

                    case "Status":
                        query.AppendWhere(" kar_status = :Status ");
                        // An unparsable status falls back to "0", the default given to
                        // ParseIntToDB.
                        query.SetParamValue("Status", DBHelper.ParseIntToDB(element.Value, "0"));
                        break;

                    case "Id":
                        query.AppendWhere(" kar_id = :Id ");
                        query.SetParamValue("Id", DBHelper.ParseIntToDB(element.Value));
                        break;

                    case "Id[]":
                        // Matches passes whose id is any element of the given array.
                        query.AppendWhere("kar_id =ANY(:Ids)");
                        query.SetParamValue("Ids", DBHelper.ParseIntArrayToDB(element.Value));
                        break;

                    case "IdKartyKlienta":
                        query.AppendWhere(" kar_idkartyklienta = :IdKartyKlienta");
                        query.SetParamValue("IdKartyKlienta", DBHelper.ParseIntToDB(element.Value));
                        break;

                    case "IdDefinicji":
                        query.AppendWhere(" kdf_id = :IdDefinicji ");
                        query.SetParamValue("IdDefinicji", DBHelper.ParseIntToDB(element.Value));
                        break;

                    case "IdKategorii":
                        query.AppendWhere(" kdf_idkategorii = :IdKategorii");
                        query.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(element.Value));
                        break;

                    case "Rezerwujacy":
                        // Substring search, case-insensitive, over the recipient's symbol, NIP
                        // search column, name, kod_kod and town, and the pass's own first and last
                        // name. The NIP pattern has hyphens removed, so "123-456" searches for
                        // "%123456%".
                        query.AppendWhere(" \r\n                                    odbiorca.kon_symbol ILIKE :Rezerwujacy\r\n                                    OR odbiorcadane.kod_nipsearch ILIKE :SearchNip \r\n                                    OR odbiorcadane.kod_nazwa ILIKE :Rezerwujacy\r\n                                    OR odbiorcadane.kod_kod ILIKE :Rezerwujacy\r\n                                    OR odbiorcadane.kod_miejscowosc ILIKE :Rezerwujacy\r\n                                    OR kar_imie ILIKE :Rezerwujacy\r\n                                    OR kar_nazwisko ILIKE :Rezerwujacy\r\n                                    ");
                        query.SetParamValue("Rezerwujacy", DBHelper.ParseStringToDB(("%"+element.Value?.ToString()+"%"))); 
                        query.SetParamValue("SearchNip", DBHelper.ParseStringToDB(("%"+(element.Value as string).Replace("-", "")+"%"))); 
                        break;

                    // Case-insensitive substring match on the first name stored on the pass.
                    case "RezerwujacyImie":                        
                        query.AppendWhere("kar_imie ILIKE :Imie");
                        query.SetParamValue("Imie", DBHelper.ParseStringToDB(("%" + element.Value?.ToString() + "%"))); 
                        break;

                    // Case-insensitive substring match on the surname stored on the pass.
                    case "RezerwujacyNazwisko":                        
                        query.AppendWhere("kar_nazwisko ILIKE :Nazwisko");
                        query.SetParamValue("Nazwisko", DBHelper.ParseStringToDB(("%" + element.Value?.ToString() + "%"))); 
                        break;

                    case "IdDokumentuSprzedane":
                        // Inserted at positions 0 and 1 so that the link table is joined before
                        // the document item table that refers to it. A pass matches when it is in
                        // the sold or current array of a link row. A pass listed in several link
                        // rows of the same document appears once per row.
                        query.InsertJoin(0, "INNER JOIN t_dokumentypozycjekarnety ON  (kar_id =ANY(dpk_karnetysprzedane) OR kar_id =ANY(dpk_karnetyaktualne))");
                        query.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpk_idpozycjidokumentu = dop_id ");
                        // Adding these columns makes dop_id present, so the DataRow constructor
                        // builds DokumentPozycja from the same row.
                        query.AppendSelect("t_dokumentypozycjekarnety.*");
                        query.AppendSelect("t_dokumentypozycje.*");
                        query.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpk_id IS NOT NULL");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(element.Value));
                        break;

                    case "IdDokumentuSprzedane[]":
                        // Same joins as IdDokumentuSprzedane, but matches items of any document id
                        // in the given array.
                        query.InsertJoin(0, "INNER JOIN t_dokumentypozycjekarnety ON  (kar_id =ANY(dpk_karnetysprzedane) OR kar_id =ANY(dpk_karnetyaktualne))");
                        query.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpk_idpozycjidokumentu = dop_id ");
                        query.AppendSelect("t_dokumentypozycjekarnety.*");
                        query.AppendSelect("t_dokumentypozycje.*");
                        query.AppendWhere("dop_iddokumentu =ANY(:IdDokumentu) AND dpk_id IS NOT NULL");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIntArrayToDB(element.Value));
                        break;

                    case "IdDokumentuZwrocone":
                        // Selects passes returned on the document but not sold on the same link
                        // row. The COALESCE to an empty array keeps the <>ALL test true when the
                        // sold array is null, since comparing against NULL would drop the row.
                        query.InsertJoin(0, "INNER JOIN t_dokumentypozycjekarnety ON  kar_id =ANY(dpk_karnetyzwrocone) AND kar_id <>ALL(COALESCE(dpk_karnetysprzedane,ARRAY[]::INTEGER[]))");
                        query.InsertJoin(1, "INNER JOIN t_dokumentypozycje ON dpk_idpozycjidokumentu = dop_id ");
                        query.AppendSelect("t_dokumentypozycjekarnety.*");
                        query.AppendSelect("t_dokumentypozycje.*");
                        query.AppendWhere("dop_iddokumentu = :IdDokumentu AND dpk_id IS NOT NULL");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(element.Value));
                        break;

                    case "IdZamowienia":
                        // Joins the document item directly through the pass's own item id and puts
                        // that join first. The condition then filters on the item's document id.
                        query.PrependJoin("INNER JOIN t_dokumentypozycje ON kar_idpozycjidokumentu = dop_id ");
                        query.AppendSelect("t_dokumentypozycje.*");
                        query.AppendWhere("dop_iddokumentu = :IdZamowienia");
                        query.SetParamValue("IdZamowienia", DBHelper.ParseIntToDB(element.Value));
                        break;




                }
            }

            string sql = query.GetQuery(false);

            Console.WriteLine(sql);

            // The result set's table is named "Karnety", which the check below relies on.
            DataSet ds = (DataSet)iDB.instance.Query(sql,"Karnety").Result;

            if (ds.Tables.Contains("Karnety"))
            {    


                foreach (DataRow row in ds.Tables["Karnety"].Rows)
                {
                    Karnet obj = new Karnet(row);

                    collection.Add(obj);
                }

            }

            return collection;
        }

        /// <summary>
        /// Reuses GetData with the Id filter. Any row count other than exactly one returns null.
        /// </summary>
        public static Karnet GetDataById(int id)
        {

            DBFilterData filtr = new DBFilterData();
            filtr.Add("Id", id);

            KarnetCollection col = GetData(filtr);

            if (col.Count == 1)
            {
                return col[0];
            }

            return null;
        }

        /// <summary>
        /// Calls f_karnety_edytujdane with the action id looked up by module and action name, the
        /// logged-in worker, the pass id, the names and the participant data id. Uczestnik is read
        /// without a null check, so it must be set, as the DataRow constructor does.
        /// </summary>
        public void Save()
        {

            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom("f_karnety_edytujdane(:IdAkcji, :IdWykonawcy,:IdKarnetu, :Imie,:Nazwisko,:IdDanychUczestnika) ");
            query.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("karnety", "edycja-danych").Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(this.Id));

            // When the participant has a data record, its names are sent. Otherwise the Imie and
            // Nazwisko stored on the pass are sent.
            if (this.Uczestnik.IdDanychKontrahenta > 0)
            {
                query.SetParamValue("Imie", DBHelper.ParseStringToDB(this.Uczestnik.Imie));
                query.SetParamValue("Nazwisko", DBHelper.ParseStringToDB(this.Uczestnik.Nazwisko));
            }
            else
            {
                query.SetParamValue("Imie", DBHelper.ParseStringToDB(Imie));
                query.SetParamValue("Nazwisko", DBHelper.ParseStringToDB(Nazwisko));
            }

            query.SetParamValue("IdDanychUczestnika", DBHelper.ParseIntToDB(this.Uczestnik.IdDanychKontrahenta));

            string sql = query.GetQuery(false);

            Dictionary<string, string> returns = new Dictionary<string, string>();
            returns.Add("komunikat", "string");
            DBResultDictionary result = iDB.instance.Exec(sql, returns);
        }

        #endregion

        #region IPrintableTicket Members



        /// <summary>
        /// Print mode comes from the definition. Mode 1 prints nothing, mode 2 prints the pass's
        /// tickets (loading Bilety if needed), and mode 3 prints the pass itself. Any other value
        /// yields an empty list.
        /// </summary>
        public IList<IPrintableTicket> GetPrintableTickets()
        {

            switch (this.DefinicjaKarnetu.RodzjaWydruku)
            {


                case 1:// wyłączony
                    return new List<IPrintableTicket>();

                case 2:

                    List<IPrintableTicket> li = new List<IPrintableTicket>();
                    li.AddRange(this.Bilety);
                    return li;

                case 3:// sam karnet
                    return new List<IPrintableTicket>() { this };
                default:
                    break;

            }
            return new List<IPrintableTicket>();
        }

        /// <summary>
        /// The price-list item's template takes precedence when it has one (id &gt; 0), and the
        /// alternative template number is passed on to it. Otherwise the definition's template id
        /// is used.
        /// </summary>
        public int GetIdWzorcaWydruku(int wzorzecalternatywny)
        {
            if(this.PozycjaCennika.IdWzorcaWydruku>0)
            {
                return this.PozycjaCennika.GetIdWzorcaWydruku(wzorzecalternatywny);
            }
            return this.DefinicjaKarnetu.IdWzorcaWydruku;
        }

        /// <summary>
        /// Fetches the template text for the chosen id from PrinterManager for the given driver,
        /// then parses it with this object as the source of tag values, applying the optional
        /// escape function and extra data.
        /// </summary>
        public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver,this.GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc,additionaData);
        }

       

        #endregion

        #region Pattern Znacznik

        private String GetLine(String value, Int32 line)
        {
            if (line == 0)
            {
                return value;
            }
            String[] lines = value.Replace("\r", "").Split('\n');
            if (lines.Length >= line)
            {
                return lines[line - 1];
            }
            return "";
        }

        /// <summary>
        /// Reads the tag name and its optional numeric groups from the match; a missing or
        /// non-numeric group leaves 0. The tag name picks a value, and any tag not handled here
        /// goes to ParserZnacznikow.podmienZnacznik.
        /// </summary>
        public String PodmienZnacznik(System.Text.RegularExpressions.Match m)
        {
            string pole = m.Groups["name"].Value;

            int numerPola = 0;
            int.TryParse(m.Groups["numerpola"].Value, out numerPola);

            int numerLinii = 0;
            int.TryParse(m.Groups["numerlinii"].Value, out numerLinii);

            int max_len = 0;
            int.TryParse(m.Groups["max_len"].Value, out max_len);

            int idobiektu = 0;
            int.TryParse(m.Groups["idobiektu"].Value, out idobiektu);

            int kolejnoscobiektu = 0;
            int.TryParse(m.Groups["kolejnoscobiektu"].Value, out kolejnoscobiektu);

            



            // Cases that break out of the switch are truncated to max_len below. NUMEROWANE_BOOL
            // and the default case return directly and skip truncation.
            String name = "";
            switch (pole)
            {


                case ("KOD"):
                    name = this.KodKreskowyGet().ToString();
                    break;

                case ("KOD128"):
                    name = BarCode.BarcodeConverter128.StringToBarcode(this.KodKreskowyGet().ToString());
                    break;

                case ("ID"):
                    name = Id.ToString();
                    break;

                case ("NAZWA"):
                    name = this.DefinicjaKarnetu.Nazwa;
                    break;

                case ("CENA"):
                    // Uses the document item price when present, otherwise the price-list price.
                    // "C2" formats as currency with two decimals in the current culture.
                    name = this.DokumentPozycja != null ? this.DokumentPozycja.CenaBrutto.ToString("C2") : this.PozycjaCennika.CenaBrutto.ToString("C2");
                    break;

                case ("CENA_DECIMAL"):
                    // "F2" gives a plain number with two decimals, so 12.5 becomes 12.50 with the
                    // current culture's decimal separator.
                    name = this.DokumentPozycja != null ? this.DokumentPozycja.CenaBrutto.ToString("F2") : this.PozycjaCennika.CenaBrutto.ToString("F2");
                    break;

                case ("NAZWA_NA_BILECIE"):
                    name = this.PozycjaCennika.NazwaNaBilecie;
                    break;

                case ("DEFINICJAKARNETU_STRING"):
                    // Reads extra field "string" plus the field number in Polish, so numerPola 3
                    // reads "string3". The requested line is then picked with
                    // ParserZnacznikow.GetLine, not the private GetLine.
                    name=ParserZnacznikow.GetLine(this.DefinicjaKarnetu.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("DEFINICJAKARNETU_TEXT"):
                    name=ParserZnacznikow.GetLine(this.DefinicjaKarnetu.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("DEFINICJAKARNETU_OPIS"):
                    if (numerLinii == 0)
                    {
                        name = this.DefinicjaKarnetu.Opis;
                    }
                    else
                    {
                        name = GetLine(this.DefinicjaKarnetu.Opis, numerLinii);
                    }
                    break;

                case ("POZYCJACENNIKA_NAZWA"):
                    name=this.PozycjaCennika.Nazwa;
                    break;

                case ("POZYCJACENNIKA_NAZWANABILECIE"):
                    name = this.PozycjaCennika.NazwaNaBilecie;
                    break;

                case ("POZYCJACENNIKA_STRING"):
                    name = ParserZnacznikow.GetLine(this.PozycjaCennika.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("POZYCJACENNIKA_TEXT"):
                    name = ParserZnacznikow.GetLine(this.PozycjaCennika.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("POZYCJACENNIKA_CENA"):
                    name=this.PozycjaCennika.CenaBrutto.ToString("C2");
                    break;

                case ("POZYCJACENNIKA_CENA_DECIMAL"):
                    name = this.PozycjaCennika.CenaBrutto.ToString("F2");
                    break;

                case ("OKRES_OD"):

                    if (this.WaznyOd==null)
                    {
                        // The pass's own start date is preferred. If it is null, the definition's
                        // Od is used, and the text is empty when both are null. Format is
                        // day-month-year with dashes.
                        name = this.DefinicjaKarnetu.Od == null ? "" : ((DateTime)this.DefinicjaKarnetu.Od).ToString("dd-MM-yyyy") ;
                        
                    }
                    else
                        name = ((DateTime)this.WaznyOd).ToString("dd-MM-yyyy");
                   
                    break;

                case ("OKRES_DO"):
                    if (this.WaznyDo == null)
                    {
                        // Same fallback as OKRES_OD: the pass's WaznyDo first, then the
                        // definition's Do, otherwise an empty string.
                        name = this.DefinicjaKarnetu.Do == null ? "" : ((DateTime)this.DefinicjaKarnetu.Do).ToString("dd-MM-yyyy");
                        
                   }
                    else
                        name = ((DateTime)this.WaznyDo).ToString("dd-MM-yyyy");
                    break;

                case ("WAZNOSC_LICZBADNI"):
                    // A span of zero or fewer days, which includes a missing date, prints as an
                    // empty string.
                    name = this.WaznoscLiczbaDni > 0 ? this.WaznoscLiczbaDni.ToString() : "";
                    break;

                


                case ("DATASPRZEDAZY_DMY"):
                    
                    // An unsold pass with no sale date prints empty. Otherwise the date is
                    // formatted as day-month-year.
                    name = (this.DataSprzedazy == null ) ? "" : ((DateTime)this.DataSprzedazy).ToString("dd-MM-yyyy");

                    break;

                case ("WYDARZENIE"):

                    // The definition's event is set only when GetData joined a single event.
                    // Without one, the tag is empty.
                    name = this.DefinicjaKarnetu.Wydarzenie == null ? "" : this.DefinicjaKarnetu.Wydarzenie.Nazwa;                    
                    break;

                case ("WYDARZENIE_OPIS"):
                    if (this.DefinicjaKarnetu.Wydarzenie == null)
                    {
                        name = "";
                    }
                    else
                    {
                        if (numerLinii == 0)
                        {
                            name = this.DefinicjaKarnetu.Wydarzenie.Opis;
                        }
                        else
                        {
                            name = GetLine(this.DefinicjaKarnetu.Wydarzenie.Opis, numerLinii);
                        }
                    }
                    break;

                case ("WYDARZENIE_STRING"):
                    name = this.DefinicjaKarnetu.Wydarzenie == null ? "" : ParserZnacznikow.GetLine(this.DefinicjaKarnetu.Wydarzenie.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("WYDARZENIE_TEXT"):
                    name = this.DefinicjaKarnetu.Wydarzenie == null ? "" : ParserZnacznikow.GetLine(this.DefinicjaKarnetu.Wydarzenie.PolaDodatkowe.getString("text" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("WYDARZENIE_GRUPA"):
                    // Empty when the definition has no single event group joined.
                    name = this.DefinicjaKarnetu.GrupaWydarzen!=null?this.DefinicjaKarnetu.GrupaWydarzen.Nazwa:"";
                    break;

                case ("WYDARZENIE_GRUPA_OPIS"):
                    if (this.DefinicjaKarnetu.GrupaWydarzen == null)
                    {
                        name = "";
                    }
                    else
                    {
                        if (numerLinii == 0)
                        {
                            name = this.DefinicjaKarnetu.GrupaWydarzen.Opis;
                        }
                        else
                        {
                            name = GetLine(this.DefinicjaKarnetu.GrupaWydarzen.Opis, numerLinii);
                        }
                    }                   
                    break;

                case ("WYDARZENIE_GRUPA_STRING"):
                    // Extra "string" field of the event group with line selection, or empty
                    // without a group.
                    name = this.DefinicjaKarnetu.GrupaWydarzen != null ? ParserZnacznikow.GetLine(this.DefinicjaKarnetu.GrupaWydarzen.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii) : "";
                    break;

                case ("OBIEKT"):
                case ("OBIEKT_NAZWA"):
                    // Both tag names give the object's name, or an empty string when no single
                    // object is joined.
                    name = this.DefinicjaKarnetu.Obiekt != null ? this.DefinicjaKarnetu.Obiekt.Nazwa : "";
                    break;

                case ("OBIEKT_OPIS"):
                    if (this.DefinicjaKarnetu.Obiekt == null)
                    {
                        name = "";
                    }
                    else
                    {
                        if (numerLinii == 0)
                        {
                            name = this.DefinicjaKarnetu.Obiekt.Opis;
                        }
                        else
                        {
                            name = GetLine(this.DefinicjaKarnetu.Obiekt.Opis, numerLinii);
                        }
                    }
                    break;

                case ("OBIEKT_STRING"):
                    name = this.DefinicjaKarnetu.Obiekt != null ? ParserZnacznikow.GetLine(this.DefinicjaKarnetu.Obiekt.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii) : "";
                    break;




                case ("LOKALIZACJA"):
                case ("LOKALIZACJA_NAZWA"):
                    // Both tag names give the location's name, or an empty string when no single
                    // location is joined.
                    name = this.DefinicjaKarnetu.Lokalizacja != null ? this.DefinicjaKarnetu.Lokalizacja.Nazwa : "";
                    break;

                case ("LOKALIZACJA_ADRES"):
                    name = this.DefinicjaKarnetu.Lokalizacja != null ? this.DefinicjaKarnetu.Lokalizacja.Adres : "";
                    break;

                case ("LOKALIZACJA_MIEJSCOWOSC"):
                    name = this.DefinicjaKarnetu.Lokalizacja != null ? this.DefinicjaKarnetu.Lokalizacja.Miejscowosc : "";
                    break;

                case ("LOKALIZACJA_OPIS"):
                    if (this.DefinicjaKarnetu.Lokalizacja == null)
                    {
                        name = "";
                    }
                    else
                    {
                        if (numerLinii == 0)
                        {
                            name = this.DefinicjaKarnetu.Lokalizacja.Opis;
                        }
                        else
                        {
                            name = GetLine(this.DefinicjaKarnetu.Lokalizacja.Opis, numerLinii);
                        }
                    }
                    break;

                case ("LOKALIZACJA_STRING"):

                    name = this.DefinicjaKarnetu.Lokalizacja != null ? ParserZnacznikow.GetLine(this.DefinicjaKarnetu.Lokalizacja.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii) : "";
                    break;

                case ("LOKALIZACJA_TEXT"):
                    // Unlike the other "text" tags, this one reads the location's extra field
                    // through getText.
                    name = this.DefinicjaKarnetu.Lokalizacja != null ? ParserZnacznikow.GetLine(this.DefinicjaKarnetu.Lokalizacja.PolaDodatkowe.getText("text" + numerPola.ToString(), "pl"), numerLinii) : "";
                    break;




                case ("NUMEROWANE_BOOL"):
                    // Returns directly, bypassing max_len. "False" when the seat's group has a
                    // non-zero unnumbered seat id, "True" otherwise.
                    return this.Miejsce.GrupaMiejsc.IdMiejscaNienumerowanego != 0 ? "False" : "True";


                case ("MIEJSCE"):
                    // Seat tags read from Miejsce, which the DataRow constructor always creates.
                    name = this.Miejsce.MiejsceNumer.ToString();
                    break;

                case ("RZAD"):
                    name = this.Miejsce.Rzad.ToString();
                    break;

                case ("SEKTOR"):
                    name = this.Miejsce.Sektor.Nazwa;
                    break;

                case ("SEKTOR_STRING"):

                    name = ParserZnacznikow.GetLine(this.Miejsce.Sektor.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("ETYKIETA"):
                    name = this.Miejsce.Etykieta;
                    break;

                case ("MIEJSCE_ETYKIETA"):
                    name = this.Miejsce.MiejsceText;
                    break;

                case ("RZAD_ETYKIETA"):
                    name = this.Miejsce.RzadText;
                    break;

                case ("MIEJSCE_STRING"):

                    // Reads its extra field from the seat's sector, the same source as
                    // SEKTOR_STRING.
                    name = ParserZnacznikow.GetLine(this.Miejsce.Sektor.PolaDodatkowe.getString("string" + numerPola.ToString(), "pl"), numerLinii);
                    break;

                case ("UPESEL"):
                    
                    name = this.Uczestnik.Pesel;
                    break;

                case ("UIMIE"):                    
                    name = this.Uczestnik.Imie;
                    break;

                case ("UNAZWISKO"):                    
                    name = this.Uczestnik.Nazwisko;
                    break;

                case ("UIDZEWNETRZNE"):                    
                    name = this.Uczestnik.IdZewnetrzne;
                    break;

                case ("UPESEL_LUB_IDZEWNETRZNE"):
                    // The PESEL is preferred when non-empty. Otherwise the participant's external
                    // id is printed.
                    if (!string.IsNullOrEmpty(this.Uczestnik.Pesel))
                        name = this.Uczestnik.Pesel;
                    else
                        name = this.Uczestnik.IdZewnetrzne;
                    break;

                case ("UPESEL_LUB_DOKUMENT"):
                    // The PESEL is preferred when non-empty. Otherwise the participant's document
                    // number is printed.
                    if (!string.IsNullOrEmpty(this.Uczestnik.Pesel))
                        name = this.Uczestnik.Pesel;
                    else
                        name = this.Uczestnik.NumerDokumentu;
                    break;

                case ("UZDJECIE"):
                    // Emits the literal marker "[IMAGE_1]" instead of participant data.
                    name = "[IMAGE_1]";
                    break;

                case ("IMIE"):                                        
                    name = this.Imie;
                    break;

                case ("NAZWISKO"):                    
                    name = this.Nazwisko;
                    break;
                case ("VAT_NAZWA"):
                    name = this.PozycjaCennika.StawkaVAT.Nazwa;
                    break;
                case ("VAT_WARTOSC"):
                    name = this.PozycjaCennika.StawkaVAT.Wartosc.ToString();
                    break;
                    


                default:
                    // Unhandled tags are resolved by the shared parser with this object. Its
                    // result is returned as is, without the max_len cut.
                    return ParserZnacznikow.podmienZnacznik(this, m);

            }

            // Cuts the value to max_len characters when a positive limit is set: with a limit of
            // 5, "Karnet roczny" becomes "Karne".
            if(max_len>0 && max_len<name.Length)            
                return name.Substring(0, max_len);


            
            return name;

        }

        /// <summary>
        /// The number is 1-based into the participant's photos. A number past the count, or data
        /// that is not a Bitmap, returns null.
        /// </summary>
        public Bitmap GetSystemImage(int number)
        {
           if(this.Uczestnik.Zdjecia.Count>=number)
            return this.Uczestnik.Zdjecia[number-1].Dane as Bitmap;

           return null;
        }

        #endregion

        /// <summary>
        /// Orders passes by ascending Id.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.Id.CompareTo(((Karnet)obj).Id);
        }

        public override bool Equals(object obj)
        {
           
            // Only the Id is compared, so two unsaved passes, both with Id 0, count as equal.
            // GetHashCode below uses the same Id, keeping hashing consistent with this.
            if (obj is Karnet) return this.Id.Equals(((Karnet)obj).Id);

            return false; 
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
    }
}
