/*
 * Holds one line of a document, read from t_dokumentypozycje, with its prices, quantities, stored
 * values and the ids of linked records. The document, price-list entry, product and voucher series
 * are loaded lazily by id on first access, unless the DataRow constructor already built them from
 * joined columns. GetData builds the query, adds filter conditions and maps each row through the
 * DataRow constructor; GetDataById wraps it for a single id. ParseBiletPattern fills bracketed
 * tags in a print template, using PodmienBilet as the per-match evaluator, which reads from Termin
 * and its related objects. The explicit IPozycjaParagonu members expose gross figures and a
 * discount split for receipt printing, while other computed properties derive net, VAT, current
 * and returned values from quantities and the VAT rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Drukowanie;
using System.Text.RegularExpressions;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.iKSORIS.Common.Rabaty;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Only the Ilosc setter raises PropertyChanged; every other property changes without
    /// notification, so a binding to any other field will not refresh on its own.
    /// </summary>
    public class DokumentPozycja : AlraRel.IKSORIS.Printers.IPozycjaParagonu, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Read from dop_typ as a 16-bit value. It is compared with the literal values 1 and 9 in
        /// the template code and with TypPozycjiDokumentu members in the switches further down.
        /// </summary>
        public int Typ { get; set; }
        public int Id { get; set; }
        public int IdDokumentu { get; set; }
        public String Nazwa { get; set; }
        public String Jm { get; set; }
        public String Pkwiu { get; set; }
        public decimal CenaBrutto { get; set; }
        /// <summary>
        /// The per-unit discount is CenaBruttoPrzedRabatem minus CenaBrutto, which GV_Rabaty_Ceny
        /// and the RabatKwota/RabatProcent split rely on.
        /// </summary>
        public decimal CenaBruttoPrzedRabatem { get; set; }

        /// <summary>
        /// Cache behind Dokument; it can be set directly or filled from the database by the getter.
        /// </summary>
        private Dokument _Dokument = null;
        public Dokument Dokument
        {
            get
            {
                // Reloads when nothing is cached or the cached document has Id 0, so an assigned
                // unsaved document is replaced by a database load whenever IdDokumentu is
                // positive. When IdDokumentu is 0, whatever was assigned, including null, is
                // returned unchanged.
                if (this._Dokument == null || this._Dokument.Id == 0)
                {
                    if (this.IdDokumentu > 0)
                    {
                        this._Dokument = Dokument.GetDataById(this.IdDokumentu);
                    }
                }
                return this._Dokument;
            }
            set { this._Dokument = value; }
        }

        /// <summary>
        /// Explicit backing field so that the setter can raise PropertyChanged.
        /// </summary>
        decimal _Ilosc = 0;
        public decimal Ilosc
        {
            get { return _Ilosc; }
            set
            {
                _Ilosc = value;
                // With no subscribers the event is null, so raising it unguarded would throw.
                if(PropertyChanged!=null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Ilosc"));
            }
        }
        /// <summary>
        /// Returned quantity; ZwrotWartoscBrutto multiplies it by CenaBrutto.
        /// </summary>
        public decimal Zwrot { get; set; }
        /// <summary>
        /// Current quantity; AktWartoscBrutto multiplies it by CenaBrutto.
        /// </summary>
        public decimal AktIlosc { get; set; }

        /// <summary>
        /// These four values are stored figures loaded from the row. They are not recomputed from
        /// price and quantity, unlike the Akt* and Zwrot* properties.
        /// </summary>
        public decimal WartoscBrutto { get; set; }
        public decimal WartoscBruttoPrzedRabatem { get; set; }
        public decimal WartoscNetto { get; set; }
        public decimal WartoscVat { get; set; }

        /// <summary>
        /// Zmienna przechowywana podczas tworzenia pozycji po uwagach podczas dodawania biletu,karnetu lub towaru
        /// </summary>
        public String UwagiNaDokumencie { get; set; }

        /// <summary>
        /// Kept separately from the StawkaVAT object; the copy constructor copies this id but not
        /// the object.
        /// </summary>
        public int IdStawkiVAT { get; set; }
        public int IdPozycjiCennika { get; set; }
        public int IdTowaru { get; set; }
        public int IdSeriiBonu { get; set; }
        public int IdBonu { get; set; }
        /// <summary>
        /// The IPozycjaParagonu discount members dereference this without a null check, so it must
        /// be set. The DataRow constructor always sets it; the parameterless constructor leaves it
        /// null.
        /// </summary>
        public Rabat Rabat { get; set; }
        public int IdRozliczeniaParkingu { get; set; }
        public string OpisTowaru { get; set; } = string.Empty;
        /// <summary>
        /// When null, StawkaVAT_Wartosc yields 0 and StawkaVAT_Nazwa yields an empty string, so net
        /// values equal gross.
        /// </summary>
        public StawkaVAT StawkaVAT { get; set; }
        /// <summary>
        /// Template tags are only filled when this is set and has a nonzero Id.
        /// </summary>
        public Termin Termin { get; set; }

        private PozycjaCennika _PozycjaCennika = null;
        public PozycjaCennika PozycjaCennika
        {
            get
            {
                // Loads only when nothing is cached and the id is nonzero. A failed lookup leaves
                // null cached, so the next get queries again. Unlike Dokument, a cached object
                // with Id 0 is kept.
                if (this._PozycjaCennika == null && this.IdPozycjiCennika != 0)
                {
                    this._PozycjaCennika = PozycjaCennika.GetDataById(this.IdPozycjiCennika);
                }
                return this._PozycjaCennika;
            }
            // Protected setter so the DataRow constructor can store an object built from joined
            // columns and skip the lazy query.
            protected set { this._PozycjaCennika = value; }
        }

        private Towar _Towar = null;
        public Towar Towar
        {
            get
            {
                // Same lazy rule as PozycjaCennika, keyed on IdTowaru.
                if (this._Towar == null && this.IdTowaru != 0)
                {
                    this._Towar = Towar.GetDataById(this.IdTowaru);
                }
                return this._Towar;
            }
            protected set { this._Towar = value; }
        }

        private BonSeria _BonSeria = null;
        public BonSeria BonSeria
        {
            get
            {
                // Same lazy rule, keyed on IdSeriiBonu.
                if (this._BonSeria == null && this.IdSeriiBonu != 0)
                {
                    this._BonSeria = BonSeria.GetDataById(this.IdSeriiBonu);
                }
                return this._BonSeria;
            }
            protected set { this._BonSeria = value; }

        }

        /// <summary>
        /// Leaves every id at 0, and Rabat, StawkaVAT and Termin null.
        /// </summary>
        public DokumentPozycja()
        {
        }
        /// <summary>
        /// Shallow copy: the Rabat reference is shared with the source. StawkaVAT, Termin and the
        /// cached Dokument, PozycjaCennika, Towar and BonSeria are not copied. The four cached
        /// objects reload from their copied ids on first access, while StawkaVAT and Termin stay
        /// null.
        /// </summary>
        public DokumentPozycja(DokumentPozycja pozycja)
        {
            Typ = pozycja.Typ;
            Id = pozycja.Id;
            IdDokumentu = pozycja.IdDokumentu;
            Nazwa = pozycja.Nazwa;
            OpisTowaru = pozycja.OpisTowaru;
            Jm = pozycja.Jm;
            Pkwiu = pozycja.Pkwiu;
            CenaBrutto = pozycja.CenaBrutto;
            CenaBruttoPrzedRabatem = pozycja.CenaBruttoPrzedRabatem;
            Ilosc = pozycja.Ilosc;
            Zwrot = pozycja.Zwrot;
            AktIlosc = pozycja.AktIlosc;
            WartoscBrutto = pozycja.WartoscBrutto;
            WartoscBruttoPrzedRabatem = pozycja.WartoscBruttoPrzedRabatem;
            WartoscNetto = pozycja.WartoscNetto;
            WartoscVat = pozycja.WartoscVat;
            UwagiNaDokumencie = pozycja.UwagiNaDokumencie;
            IdStawkiVAT = pozycja.IdStawkiVAT;
            IdPozycjiCennika = pozycja.IdPozycjiCennika;
            IdTowaru = pozycja.IdTowaru;
            IdSeriiBonu = pozycja.IdSeriiBonu;
            IdRozliczeniaParkingu = pozycja.IdRozliczeniaParkingu;
            IdBonu = pozycja.IdBonu;
            Rabat = pozycja.Rabat;
        }
        /// <summary>
        /// Expects a row shaped by the GetData query. StawkaVAT, Termin and Rabat are always built
        /// from the same row using the columns of their joined tables. The three related objects
        /// are built only when their key column is present.
        /// </summary>
        public DokumentPozycja(System.Data.DataRow row)
        {
            StawkaVAT = new StawkaVAT(row);
            Termin = new Termin(row);
            Rabat = new Rabat(row);
            // Gated on the column name, which appears only when the FullJoin filter added the
            // extra joins in GetData. Without it, the objects stay null here and are loaded lazily
            // by id later.
            if (DBHelper.ConstainsColumn("cpo_id", row))
            {
                PozycjaCennika = new PozycjaCennika(row);
            }
            if (DBHelper.ConstainsColumn("tow_id", row))
            {
                Towar = new Towar(row);
            }
            if (DBHelper.ConstainsColumn("bos_id", row))
            {
                BonSeria = new BonSeria(row);
            }
            Id = DBHelper.GetIntVal("dop_id", row);
            IdDokumentu = DBHelper.GetIntVal("dop_iddokumentu", row);
            Typ = DBHelper.GetInt16Val("dop_typ", row);
            Nazwa = DBHelper.GetStringVal("dop_nazwa", row);
            // The unit name comes from the joined t_jednostkimiary table, not from the positions
            // table itself.
            Jm = DBHelper.GetStringVal("jmi_nazwanadokumencie", row);
            Pkwiu = DBHelper.GetStringVal("dop_pkwiu", row);
            CenaBrutto = DBHelper.GetDecimalVal("dop_cenabrutto", row);
            CenaBruttoPrzedRabatem = DBHelper.GetDecimalVal("dop_cenabruttoprzedrabatem", row);
            WartoscBrutto = DBHelper.GetDecimalVal("dop_wartoscbrutto", row);
            WartoscBruttoPrzedRabatem = DBHelper.GetDecimalVal("dop_wartoscbruttoprzedrabatem", row);
            WartoscNetto = DBHelper.GetDecimalVal("dop_wartoscnetto", row);
            WartoscVat = DBHelper.GetDecimalVal("dop_wartoscvat", row);
            // Goes through the property, so PropertyChanged is raised, though nothing can be
            // subscribed yet during construction.
            Ilosc = DBHelper.GetDecimalVal("dop_ilosc", row);
            AktIlosc = DBHelper.GetDecimalVal("dop_aktilosc", row);
            Zwrot = DBHelper.GetDecimalVal("dop_zwrot", row);
            UwagiNaDokumencie = DBHelper.GetStringVal("dop_uwaginadokumencie", row);
            IdStawkiVAT = DBHelper.GetIntVal("dop_idstawkivat", row);
            IdBonu = DBHelper.GetIntVal("dop_idbonu", row);
            IdPozycjiCennika = DBHelper.GetIntVal("dop_idpozycjicennika", row);
            IdTowaru = DBHelper.GetIntVal("dop_idtowaru", row);
            IdRozliczeniaParkingu = DBHelper.GetIntVal("dop_idrozliczeniaparkingu", row);
            IdSeriiBonu = DBHelper.GetIntVal("dop_idseriibonu", row);
        }

        /// <summary>
        /// Always joins unit, term (with event, object, location, event group, theme and language),
        /// VAT rate and discount tables, because the DataRow constructor reads their columns.
        /// Filter keys add conditions or joins.
        /// </summary>
        public static DokumentPozycjaCollection GetData(DBFilterData filter)
        {
            DokumentPozycjaCollection list = new DokumentPozycjaCollection();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom("t_dokumentypozycje");
            builder.AppendJoin("LEFT JOIN t_jednostkimiary ON jmi_id = dop_idjm");
            builder.AppendJoin("LEFT JOIN t_terminy ON dop_idterminu = ter_id");
            builder.AppendJoin("LEFT JOIN t_wydarzenia ON wyd_id = ter_idwydarzenia");
            builder.AppendJoin("LEFT JOIN t_obiekty ON obi_id = ter_idobiektu");
            builder.AppendJoin("LEFT JOIN t_lokalizacje ON ter_idlokalizacji = lok_id   ");
            builder.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id   ");
            builder.AppendJoin("LEFT JOIN t_tematywydarzen ON ter_idtematuwydarzenia = twd_id   ");
            builder.AppendJoin("LEFT JOIN t_jezyki ON ter_idjezyka = jez_id   ");
            builder.AppendJoin("LEFT JOIN t_stawkivat ON dop_idstawkivat = sta_id");
            builder.AppendJoin("LEFT JOIN t_rabaty ON dop_idrabatu = rab_id");
            // Rows come back in position-number order, with dop_id breaking ties so that the order
            // is repeatable.
            builder.AppendOrderBy(" dop_numerpozycji, dop_id ");

            // Unrecognised filter keys are ignored. For FullJoin only the presence of the key
            // matters; its value is never read.
            foreach (KeyValuePair<string, object> f in filter)
            {
                switch (f.Key)
                {
                    case "Id":
                        builder.AppendWhere(" dop_id = :Id");
                        // The id goes in as a bound parameter rather than being spliced into the
                        // SQL text.
                        builder.SetParamValue("Id", DBHelper.ParseIntToDB(f.Value));
                        break;
                    case "IdDokumentu":
                        builder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                        builder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(f.Value));
                        break;
                    case "FullJoin":
                        // These joins make tow_id, bos_id and cpo_id available, so the DataRow
                        // constructor builds Towar, BonSeria and PozycjaCennika eagerly instead of
                        // querying each one later.
                        builder.AppendJoin("LEFT JOIN t_towary ON dop_idtowaru = tow_id");
                        builder.AppendJoin("LEFT JOIN t_towarykategorie ON tow_idkategorii = tok_id");
                        builder.AppendJoin("LEFT JOIN t_bonyserie ON dop_idseriibonu = bos_id");
                        builder.AppendJoin("LEFT JOIN t_cennikipozycje ON dop_idpozycjicennika = cpo_id");
                        builder.AppendJoin("LEFT JOIN t_cenniki ON cpo_idcennika = cen_id");
                        break;
                }
            }

            string query = builder.GetQuery(false);
            Console.WriteLine(query);
            // The query result is cast to a DataSet under the table name t_dokumentypozycje.
            DataSet data = (DataSet)iDB.instance.Query(query, "t_dokumentypozycje").Result;
            // If the result has no such table, an empty collection is returned rather than null.
            if (data.Tables.Contains("t_dokumentypozycje"))
            {
                foreach (DataRow row in data.Tables["t_dokumentypozycje"].Rows)
                {
                    DokumentPozycja item = new DokumentPozycja(row);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns null when the query yields no row or more than one row.
        /// </summary>
        public static DokumentPozycja GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            DokumentPozycjaCollection data = DokumentPozycja.GetData(filter);
            if (data.Count == 1)
                return data[0];
            return null;
        }
        /// <summary>
        /// Works only for Typ 1 or 9 with a Termin whose Id is nonzero; otherwise the whole result
        /// is an empty string, not the unchanged template. The regex matches tags such as
        /// [TERMIN_STRING@2%1:10], giving pole TERMIN_STRING, id 2, linia 1 and max_len 10. Only
        /// one digit is accepted after @, while % and : accept several.
        /// </summary>
        public String ParseBiletPattern(String pattern)
        {
            if ((this.Typ == 1 || this.Typ == 9) && (this.Termin != null && this.Termin.Id != 0))//jesli bilet to uzupelniamy pola biletowe
            {
                Regex reg = new Regex(@"(\[(?<pole>(\w*))(@(?<id>(\d)))?(%(?<linia>(\d)+))?((:(?<max_len>((\d+)))){0,1})(\]))");
                // Clone on a string returns the same instance. The input is never altered anyway,
                // because Replace builds a new string.
                String str = (String)pattern.Clone();
                // Replace calls PodmienBilet once for each tag found; text outside tags is kept as
                // is.
                MatchEvaluator ev = new MatchEvaluator(PodmienBilet);
                return reg.Replace(str, ev);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Public, so it may be called outside ParseBiletPattern; that is why the type and Termin
        /// guard is repeated here.
        /// </summary>
        public String PodmienBilet(Match m)
        {
            String field = m.Groups["pole"].Value;
            int id = 0;
            Int32.TryParse(m.Groups["id"].Value, out id);
            int linia = 0;
            Int32.TryParse(m.Groups["linia"].Value, out linia);
            String str_len = m.Groups["max_len"].Value;
            int max_len = 0;
            // A tag without :len gives max_len 0, which the check at the end treats as no limit.
            Int32.TryParse(str_len, out max_len);
            String zn = "";
            if ((this.Typ != 1 && this.Typ!=9) || (this.Termin == null || this.Termin.Id == 0))
            {
                return zn;
            }

            switch (field)
            {
                case "TERMIN":
                    zn = this.Termin.TerminOd.ToString("yyyy-MM-dd");
                    break;
                case "TERMIN_DMY":
                    zn = this.Termin.TerminOd.ToString("dd-MM-yyyy");
                    break;
                case "TERMIN_DO":
                    zn = this.Termin.TerminDo.ToString("yyyy-MM-dd");
                    break;
                case "TERMIN_DO_DMY":
                    zn = this.Termin.TerminDo.ToString("dd-MM-yyyy");
                    break;
                case "TERMIN_ID":
                    zn = this.Termin.Id.ToString();
                    break;
                case "TERMIN_DZIEN_TYGODNIA":
                    zn = this.Termin.TerminOd.ToString("dddd");
                    break;
                case "TERMIN_DZIEN_TYGODNIA_UPPER":
                    zn = this.Termin.TerminOd.ToString("dddd").ToUpper();
                    break;
                case "TERMIN_DZIEN_TYGODNIA_LOWER":
                    zn = this.Termin.TerminOd.ToString("dddd").ToLower();
                    break;
                case "TERMIN_STRING":

                    // The key is built from the tag's @ digit, so @2 reads "string2". GetLine then
                    // picks the line given by %.
                    zn = ParserZnacznikow.GetLine(this.Termin.PolaDodatkowe.getString("string" + id), linia);
                    break;
                case "TERMIN_TEXT":

                    zn = ParserZnacznikow.GetLine(this.Termin.PolaDodatkowe.getText("text" + id), linia);
                    break;
                case "TERMIN_DMMY":
                    // "d " with a trailing space is a custom format giving the day number without
                    // a leading zero. A bare "d" would be the standard short-date pattern. The
                    // month name comes from MiesiacSlownie.GetDopelniacz.
                    zn = this.Termin.TerminOd.ToString("d ") + MiesiacSlownie.GetDopelniacz(this.Termin.TerminOd.Month) + " " + this.Termin.TerminOd.ToString("yyyy");
                    break;
                case "TERMIN_DO_DMMY":
                    zn = this.Termin.TerminDo.ToString("d ") + MiesiacSlownie.GetDopelniacz(this.Termin.TerminDo.Month) + " " + this.Termin.TerminDo.ToString("yyyy");
                    break;
                case "TERMIN_WG_WYDARZENIA":
                    // Passes a date format, a time format and a date-time format; which of them
                    // appear in the result is decided inside Termin.
                    zn = this.Termin.CzasTrwaniaWgTypuiFormatu("yyyy-MM-dd", "HH:mm", "yyyy-MM-dd HH-mm");
                    break;
                case "TERMIN_WG_WYDARZENIA_DMY":
                    zn = this.Termin.CzasTrwaniaWgTypuiFormatu("dd-MM-yyyy", "HH:mm", "dd-MM-yyyy HH-mm");
                    break;
                case "GODZ_ROZP":
                    zn = this.Termin.TerminOd.ToString("HH:mm");
                    break;
                case "GODZ_ZAK":
                    zn = this.Termin.TerminDo.ToString("HH:mm");
                    break;
                case "WYDARZENIE":
                    // This case and the ones below dereference Wydarzenie, TematWydarzenia, Jezyk,
                    // GrupaWydarzen, Obiekt or Lokalizacja directly, so the matching object must
                    // be set on Termin for these tags.
                    zn = this.Termin.Wydarzenie.Nazwa;
                    break;
                case "WYDARZENIE_OPIS":
                    zn = ParserZnacznikow.GetLine(this.Termin.Wydarzenie.Opis, linia);
                    break;
                case "WYDARZENIE_STRING":
                    zn = ParserZnacznikow.GetLine(this.Termin.Wydarzenie.PolaDodatkowe.getString("string" + id), linia);
                    break;
                case "WYDARZENIE_TEXT":
                    zn = ParserZnacznikow.GetLine(this.Termin.Wydarzenie.PolaDodatkowe.getString("text" + id), linia);
                    break;
                case "WYDARZENIE_TEMAT":
                    zn = this.Termin.TematWydarzenia.Nazwa;
                    break;
                case "WYDARZENIE_TEMAT_OPIS":
                    zn = ParserZnacznikow.GetLine(this.Termin.TematWydarzenia.Opis, linia);
                    break;
                case "WYDARZENIE_TEMAT_STRING":
                    zn = ParserZnacznikow.GetLine(this.Termin.TematWydarzenia.PolaDodatkowe.getString("string" + id), linia);
                    break;
                case "WYDARZENIE_TEMAT_TEXT":
                    zn = ParserZnacznikow.GetLine(this.Termin.TematWydarzenia.PolaDodatkowe.getText("text" + id), linia);
                    break;
                case "JEZYK_NAZWA":
                    zn = this.Termin.Jezyk.Nazwa;
                    break;
                case "JEZYK_NAZWADLAKLIENTA":
                    zn = this.Termin.Jezyk.NazwaDlaKlienta;
                    break;
                case "JEZYK_SYMBOL":
                    zn = this.Termin.Jezyk.Symbol;
                    break;
                case "WYDARZENIE_GRUPA":
                    zn = this.Termin.GrupaWydarzen.Nazwa;
                    break;
                case "WYDARZENIE_GRUPA_OPIS":
                    zn = ParserZnacznikow.GetLine(this.Termin.GrupaWydarzen.Opis, linia);
                    break;
                case "WYDARZENIE_GRUPA_STRING":
                    zn = ParserZnacznikow.GetLine(this.Termin.GrupaWydarzen.PolaDodatkowe.getString("string" + id), linia);
                    break;
                case "OBIEKT":
                    zn = this.Termin.Obiekt.Nazwa;
                    break;
                case "OBIEKT_OPIS":
                    zn = ParserZnacznikow.GetLine(this.Termin.Obiekt.Opis, linia);
                    break;
                case "OBIEKT_STRING":
                    zn = ParserZnacznikow.GetLine(this.Termin.Obiekt.PolaDodatkowe.getString("string" + id), linia);
                    break;
                case "LOKALIZACJA_NAZWA":
                    zn = this.Termin.Lokalizacja.Nazwa;
                    break;
                case "LOKALIZACJA_NAZWADLAKLIENTA":
                    zn = this.Termin.Lokalizacja.NazwaDlaKlienta;
                    break;
                case "LOKALIZACJA_ADRES":
                    zn = this.Termin.Lokalizacja.Adres;
                    break;
                case "LOKALIZACJA_MIEJSCOWOSC":
                    zn = this.Termin.Lokalizacja.Miejscowosc;
                    break;
                case "LOKALIZACJA_OPIS":
                    zn = ParserZnacznikow.GetLine(this.Termin.Lokalizacja.Opis, linia);
                    break;
                case "LOKALIZACJA_STRING":
                    zn = ParserZnacznikow.GetLine(this.Termin.Lokalizacja.PolaDodatkowe.getString("string" + id), linia);
                    break;
                case "LOKALIZACJA_TEXT":
                    zn = ParserZnacznikow.GetLine(this.Termin.Lokalizacja.PolaDodatkowe.getText("text" + id), linia);
                    break;
                default:
                    // Tags not listed here are handed to ParserZnacznikow.podmienZnacznik with
                    // this position and the match. Its result is returned as is, skipping the
                    // max_len cut below.
                    return ParserZnacznikow.podmienZnacznik(this, m);
            }
            // Example: with max_len 5 and a value of 7 characters, only the first 5 are kept. With
            // max_len 0 or at least the value's length, the value is returned whole.
            if (max_len > 0 && max_len < zn.Length)
            {
                return zn.Substring(0, max_len);
            }
            else
            {
                return zn;
            }
        }

        #region Implementacja interfejs AlraRel.IKSORIS.Printers.IPozycjaParagonu

        /// <summary>
        /// The receipt price is the gross price after discount.
        /// </summary>
        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.Cena
        {
            get
            {
                return this.CenaBrutto;
            }
        }

        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.CenaPrzedRabatem
        {
            get
            {
                return this.CenaBruttoPrzedRabatem;
            }
        }

        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.Wartosc
        {
            get
            {
                return this.WartoscBrutto;
            }
        }

        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.WartoscPrzedRabatem
        {
            get
            {
                return this.WartoscBruttoPrzedRabatem;
            }
        }

        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.Ilosc
        {
            get
            {
                return this.Ilosc;
            }
        }

        string AlraRel.IKSORIS.Printers.IPozycjaParagonu.NazwaTowaru
        {
            get
            {
                return this.Nazwa;
            }
        }


        /// <summary>
        /// Dereferences StawkaVAT directly, so the VAT rate object must be set, as the DataRow
        /// constructor does.
        /// </summary>
        string AlraRel.IKSORIS.Printers.IPozycjaParagonu.PTU
        {
            get
            {
                return this.StawkaVAT.PTU;
            }
        }

        public string StawkaVAT_Nazwa
        {
            get
            {
                if (this.StawkaVAT != null)
                {
                    return this.StawkaVAT.Nazwa;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The rate is an integer percentage; 0 when no rate object is attached.
        /// </summary>
        public int StawkaVAT_Wartosc
        {
            get
            {
                if (this.StawkaVAT != null)
                {
                    return this.StawkaVAT.Wartosc;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gross divided by (100 + rate) / 100, with no rounding. Example: CenaBrutto 123 at rate
        /// 23 gives 123 / 1.23 = 100. At rate 0 the net equals the gross.
        /// </summary>
        public decimal CenaNetto
        {
            get { return this.CenaBrutto / ((new decimal(100) + this.StawkaVAT_Wartosc) / new decimal(100)); }
        }

        /// <summary>
        /// Computed from the current quantity and unit price, independent of the stored
        /// WartoscBrutto. Example: AktIlosc 2 at 123 gives 246, net 200, VAT 46.
        /// </summary>
        public decimal AktWartoscBrutto
        {
            get { return this.AktIlosc * this.CenaBrutto; }
        }

        public decimal AktWartoscNetto
        {
            get { return this.AktWartoscBrutto / ((new decimal(100) + this.StawkaVAT_Wartosc) / new decimal(100)); }
        }

        public decimal AktWartoscVat
        {
            // VAT is taken as the difference, so net plus VAT always equals the gross exactly.
            get { return this.AktWartoscBrutto - this.AktWartoscNetto; }
        }
        /// <summary>
        /// Same derivation as the Akt* values, using the returned quantity Zwrot.
        /// </summary>
        public decimal ZwrotWartoscBrutto
        {
            get { return this.Zwrot * this.CenaBrutto; }
        }

        public decimal ZwrotWartoscNetto
        {
            get { return this.ZwrotWartoscBrutto / ((new decimal(100) + this.StawkaVAT_Wartosc) / new decimal(100)); }
        }

        public decimal ZwrotWartoscVat
        {
            get { return this.ZwrotWartoscBrutto - this.ZwrotWartoscNetto; }
        }

        /// <summary>
        /// Uses the stored values, so it reflects the whole line rather than a single unit.
        /// </summary>
        public decimal WartoscRabatu
        {
            get { return this.WartoscBruttoPrzedRabatem - this.WartoscBrutto; }
        }

        bool AlraRel.IKSORIS.Printers.IPozycjaParagonu.Rabat
        {
            get
            {
                // Reported only when a discount record is attached and the price actually changed;
                // a discount that left the price equal is not shown.
                return this.Rabat.Id > 0 && this.CenaBrutto != this.CenaBruttoPrzedRabatem;
            }
        }

        /// <summary>
        /// Together with RabatProcent, this reports at most one form of discount. Percent only
        /// gives amount 0; amount only gives the amount; both set compares the per-unit reduction
        /// with Kwota. Example: Procent 10, Kwota 5, price 50 to 45 gives a reduction of 5, not
        /// below 5, so amount 5. Price 30 to 27 gives 3, below 5, so amount 0 and the percent is
        /// reported.
        /// </summary>
        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.RabatKwota
        {
            get
            {
                if (this.Rabat.Procent > 0 && this.Rabat.Kwota == 0)
                {
                    return 0;
                }
                else if (this.Rabat.Procent == 0 && this.Rabat.Kwota > 0)
                {
                    return this.Rabat.Kwota;
                }
                else if (this.Rabat.Procent > 0 && this.Rabat.Kwota > 0)
                {
                    if ((this.CenaBruttoPrzedRabatem - this.CenaBrutto) < this.Rabat.Kwota)
                    {
                        return 0;
                    }
                    else
                    {
                        return this.Rabat.Kwota;
                    }
                }
                else
                {
                    // Reached when both are zero or either is negative.
                    return 0;
                }
            }
        }

        string AlraRel.IKSORIS.Printers.IPozycjaParagonu.RabatNazwa
        {
            get
            {
                return this.Rabat.Nazwa;
            }
        }

        /// <summary>
        /// Mirror of RabatKwota: returns Procent exactly where RabatKwota returns 0 because the
        /// percent form applies, and 0 otherwise.
        /// </summary>
        decimal AlraRel.IKSORIS.Printers.IPozycjaParagonu.RabatProcent
        {
            get
            {
                if (this.Rabat.Procent > 0 && this.Rabat.Kwota == 0)
                {
                    return this.Rabat.Procent;
                }
                else if (this.Rabat.Procent == 0 && this.Rabat.Kwota > 0)
                {
                    return 0;
                }
                else if (this.Rabat.Procent > 0 && this.Rabat.Kwota > 0)
                {
                    if ((this.CenaBruttoPrzedRabatem - this.CenaBrutto) < this.Rabat.Kwota)
                    {
                        return this.Rabat.Procent;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// Voucher and PakietVoucherow share the code "BV"; any unlisted type gives an empty
        /// string.
        /// </summary>
        public string TypString
        {
            get
            {
                switch (this.Typ)
                {
                    case (int)TypPozycjiDokumentu.Bilet: return "B";
                    case (int)TypPozycjiDokumentu.Towar: return "T";
                    case (int)TypPozycjiDokumentu.PozycjaDokumentuKasowego: return "DK";
                    case (int)TypPozycjiDokumentu.Karnet: return "K";
                    case (int)TypPozycjiDokumentu.Voucher: return "BV";
                    case (int)TypPozycjiDokumentu.PakietVoucherow: return "BV";
                    default: return "";
                }
            }
        }
        /// <summary>
        /// Virtual; the base returns an empty string and derived classes may override it. The same
        /// holds for the two properties that follow.
        /// </summary>
        public virtual String GV_Rabaty_Id
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual String GV_Rabaty_Kod
        {
            get
            {
                return string.Empty;
            }
        }
        public virtual String GV_Rabaty_Opis
        {
            get
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Only three types get a label; everything else, vouchers included, gives an empty string.
        /// </summary>
        public String GV_Rabaty_Typ
        {
            get
            {
                switch (this.Typ)
                {
                    case (int)TypPozycjiDokumentu.Bilet: return "BILET";
                    case (int)TypPozycjiDokumentu.Towar: return "TOWAR";
                    case (int)TypPozycjiDokumentu.Karnet: return "KARNET";
                    default: return "";
                }
            }
        }

        public String GV_Rabaty_Ceny
        {
            // Before / reduction / after, formatted with the current culture. Example: 50 and 45
            // give "50 / 5 / 45".
            get { return string.Format("{0} / {1} / {2}", this.CenaBruttoPrzedRabatem, (this.CenaBruttoPrzedRabatem - this.CenaBrutto), this.CenaBrutto); }
        }

        /// <summary>
        /// Reads the lazy properties, which may query the database. The matching id field must be
        /// nonzero and the record must exist, since a null object is dereferenced here. Unlisted
        /// types return 0.
        /// </summary>
        public int GetIdSystemowe()
        {
            switch (this.Typ)
            {
                case (int)TypPozycjiDokumentu.Bilet: return this.PozycjaCennika.Id;
                case (int)TypPozycjiDokumentu.Towar: return this.Towar.Id;
                case (int)TypPozycjiDokumentu.Karnet: return this.PozycjaCennika.Id;
                case (int)TypPozycjiDokumentu.Voucher: return this.BonSeria.Id;
                case (int)TypPozycjiDokumentu.PakietVoucherow: return this.BonSeria.Id;
                default: return 0;
            }
        }

        /// <summary>
        /// Same type-to-record mapping and preconditions as GetIdSystemowe, returning each record's
        /// IdZewnetrzne instead.
        /// </summary>
        public string GetIdZewnetrzne()
        {
            switch (this.Typ)
            {
                case (int)TypPozycjiDokumentu.Bilet: return this.PozycjaCennika.IdZewnetrzne;
                case (int)TypPozycjiDokumentu.Towar: return this.Towar.IdZewnetrzne;
                case (int)TypPozycjiDokumentu.Karnet: return this.PozycjaCennika.IdZewnetrzne;
                case (int)TypPozycjiDokumentu.Voucher: return this.BonSeria.IdZewnetrzne;
                case (int)TypPozycjiDokumentu.PakietVoucherow: return this.BonSeria.IdZewnetrzne;
                default: return "";
            }
        }

        /// <summary>
        /// Only for the Towar type, returning the Nazwa of the product's Kategoria; every other
        /// type gives an empty string.
        /// </summary>
        public string GetIdZewnetrzneKategorii()
        {
            switch (this.Typ)
            {
                case (int)TypPozycjiDokumentu.Towar: return this.Towar.Kategoria.Nazwa;
            }
            return "";
        }

        /// <summary>
        /// Raised only from the Ilosc setter.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
