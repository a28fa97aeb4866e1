/*
 * Represents one scheduled date of an event (a Termin) loaded from PostgreSQL, with display
 * helpers for names, dates, durations and free-place counts. Static GetData turns a DBFilterData
 * of named filter keys into joins, WHERE conditions and parameters on a DBQueryBuilder. The query
 * base comes from GetDataSQL, and it is run through iDB.instance. Each returned row then goes to
 * the DataRow constructor, which builds the related Wydarzenie, Obiekt, Lokalizacja and other
 * objects from the same row. The setting "termin|wyliczanie_biletow" is read both when choosing
 * the ticket-count join and when reading those counts back, so the two places must stay in step.
 */
using Npgsql;
using log4net;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;
using AlraRel.iKSORIS.Common.OpenApi.Iksoris.Models;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Rabaty;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Wydarzenia;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// One event date with its related objects and its seat and ticket counters, usable as a combo
    /// box entry through GetComboBoxItem and Nazwa.
    /// </summary>
    public class Termin : BaseObject, IComboBoxItemFactory
    {
        public const int STRING_FIELD_COUNT = 2;
        public const int TEXT_FIELD_COUNT = 2;
        public const int CHECKBOX_FIELD_COUNT = 3;

        //------------------------
        //pola z bazy danych
        //------------------------
        public Wydarzenie Wydarzenie { get; set; }
        public Obiekt Obiekt { get; set; }
        public Lokalizacja Lokalizacja { get; set; }
        public GrupaWydarzen GrupaWydarzen { get; set; }
        public TematWydarzenia TematWydarzenia { get; set; }
        public Jezyk Jezyk { get; set; }

        public int IdCennika { get; set; }
        public DateTime TerminOd { get; set; }
        public DateTime TerminDo { get; set; }
        /// <summary>
        /// Free places across all categories, read from the wolne column; it has a private setter
        /// and is only assigned by the constructors.
        /// </summary>
        public long MiejscaWolne { get; private set; }
        /// <summary>
        /// Per-category free places from wolne_1..wolne_3, shown by WolneWgKategoriiString only for
        /// categories whose Miejsce label is set.
        /// </summary>
        private long MiejscaWolneKategoria1;
        private long MiejscaWolneKategoria2;
        private long MiejscaWolneKategoria3;
        public String DostepnoscUwagi { get; set; }
        public Boolean Dostepny { get; set; }
        public Int16 Status { get; set; }

        public long BiletySprzedane { get; set; }
        public long BiletyZarezerwowane { get; set; }
        public long BiletySprawdzone { get; set; }
        public long BiletyNiewykupione { get; set; }
        public long BiletyZamowione { get; set; }

        public long KarnetySprzedane { get; set; }
        public long KarnetyZarezerwowane { get; set; }
        public long KarnetySprawdzone { get; set; }
        public long KarnetyNiewykupione { get; set; }
        public long KarnetyZamowione { get; set; }

        /// <summary>
        /// Sold plus checked tickets and passes; for example 10 sold, 3 checked, 2 passes sold and
        /// 0 checked gives 15. Reserved and ordered counts go to WszystkieZarezerwowane instead.
        /// </summary>
        public long WszystkieSprzedane
        {
            get
            {
                return BiletySprzedane + BiletySprawdzone + KarnetySprzedane + KarnetySprawdzone;
            }
        }

        /// <summary>
        /// Reserved plus ordered tickets and passes; unpaid (Niewykupione) counts are in neither
        /// this total nor WszystkieSprzedane.
        /// </summary>
        public long WszystkieZarezerwowane
        {
            get
            {
                return BiletyZarezerwowane + BiletyZamowione + KarnetyZarezerwowane + KarnetyZamowione;
            }
        }

        /// <summary>
        /// Returns an empty string instead of throwing when no event is attached; the other *Nazwa
        /// properties below follow the same rule.
        /// </summary>
        public String WydarzenieNazwa
        {
            get
            {
                if (Wydarzenie == null)
                {
                    return "";
                }

                return Wydarzenie.Nazwa;
            }
        }

        public String TematNazwa
        {
            get
            {
                if (TematWydarzenia == null)
                {
                    return "";
                }

                return TematWydarzenia.Nazwa;
            }
        }

        public String JezykNazwa
        {
            get
            {
                if (Jezyk == null)
                {
                    return "";
                }

                return Jezyk.Nazwa;
            }
        }


        public String ObiektNazwa
        {
            get
            {
                if (Obiekt == null)
                {
                    return "";
                }

                return Obiekt.Nazwa;
            }
        }

        public String LokalizacjaNazwa
        {
            get
            {
                if (Lokalizacja == null)
                {
                    return "";
                }

                return Lokalizacja.Nazwa;
            }
        }

        /// <summary>
        /// Prefers the location name and falls back to the object name when there is no location or
        /// its name is empty; with neither set it returns "". A non-null Lokalizacja must have a
        /// non-null Nazwa, because Length is read directly.
        /// </summary>
        public string ObiektLokalizacjaNazwa
        {
            get
            {
                if ((Lokalizacja == null) || (Lokalizacja.Nazwa.Length == 0))
                {
                    if (Obiekt == null)
                    {
                        return "";
                    }
                    return Obiekt.Nazwa;
                }

                return Lokalizacja.Nazwa;
            }
        }

        /// <summary>
        /// Language and theme are only used when their Id is above 0, so the placeholder objects
        /// the row constructor builds for missing joins are skipped. Example: language "PL" and
        /// theme "Tour" give "PL - Tour", and a theme alone gives "Tour".
        /// </summary>
        public String JezykTematNazwa
        {
            get
            {
                string name = string.Empty;
                if (this.Jezyk != null && this.Jezyk.Id > 0)
                    name = this.Jezyk.Nazwa;
                if (this.TematWydarzenia != null && this.TematWydarzenia.Id > 0)
                {
                    if (string.IsNullOrEmpty(name))
                        name = this.TematWydarzenia.Nazwa;
                    else name = name + " - " + this.TematWydarzenia.Nazwa;
                }
                return name;
            }
        }

        /// <summary>
        /// Day-of-week name, formatted with the current culture.
        /// </summary>
        public string TerminOdDzienTygodnia
        {
            get
            {
                return TerminOd.ToString("dddd");
            }
        }

        public string TerminOdDataIDzienTygodnia
        {
            get
            {
                // Config.DateFormat followed by the weekday in parentheses, e.g. a date followed
                // by " (Monday)" under an English culture.
                return TerminOd.ToString(Config.DateFormat + " (dddd)");
            }
        }
        public string TerminOdData
        {
            get
            {
                return TerminOd.ToString(Config.DateFormat);
            }
        }
        public string TerminOdGodzina
        {
            get
            {
                return TerminOd.ToString("HH:mm");
            }
        }
        public string TerminOdDataIGodzina
        {
            get
            {
                return TerminOd.ToString(Config.DateTimeFormat);
            }
        }

        /// <summary>
        /// Same sum as WszystkieSprzedane; kept private.
        /// </summary>
        private long Sprzedane
        {
            get
            {
                return BiletySprzedane + BiletySprawdzone + KarnetySprzedane + KarnetySprawdzone;
            }
        }

        /// <summary>
        /// Counts above 10000 are shown as "-" rather than as a number; e.g. 25 gives "25" and
        /// 20000 gives "-".
        /// </summary>
        public string WolneWszystkieString
        {
            get
            {
                if (MiejscaWolne > 10000)
                {
                    return "-";
                }
                else
                {
                    return MiejscaWolne.ToString();
                }
            }
        }
        /// <summary>
        /// Without a category 1 label this falls back to the overall count. Otherwise it joins the
        /// counts of each category whose label is set, separated by " | ". Example: labels 1 and 3
        /// set, free 5 and 20000, gives "5 | -".
        /// </summary>
        public string WolneWgKategoriiString
        {
            get
            {
                if (String.IsNullOrEmpty(Miejsce.KATEGORIA1_LABEL))
                {
                    return WolneWszystkieString;
                }
                else
                {
                    StringBuilder ret = new StringBuilder();
                    // Always true inside this branch, because the empty case returned above.
                    if (!String.IsNullOrEmpty(Miejsce.KATEGORIA1_LABEL))
                    {
                        if (MiejscaWolneKategoria1 > 10000)
                        {
                            ret.Append("-");
                        }
                        else
                        {
                            ret.Append(MiejscaWolneKategoria1);
                        }                        
                    }

                    if (!String.IsNullOrEmpty(Miejsce.KATEGORIA2_LABEL))
                    {
                        if (ret.Length > 0)
                        {
                            ret.Append(" | ");
                        }
                        if (MiejscaWolneKategoria2 > 10000)
                        {
                            ret.Append("-");
                        }
                        else
                        {
                            ret.Append(MiejscaWolneKategoria2);
                        }
                    }

                    if (!String.IsNullOrEmpty(Miejsce.KATEGORIA3_LABEL))
                    {
                        if (ret.Length > 0)
                        {
                            ret.Append(" | ");
                        }
                        if (MiejscaWolneKategoria3 > 10000)
                        {
                            ret.Append("-");
                        }
                        else
                        {
                            ret.Append(MiejscaWolneKategoria3);
                        }
                    }

                    return ret.ToString();
                }
            }
        }

        public String CzasTrwania
        {
            get
            {
                TimeSpan roznica = TerminDo - TerminOd;
                // Only the Hours and Minutes parts of the span are combined, so days and seconds
                // do not add to the result. Example: 10:00 to 11:30 gives 1*60+30 = "90 min".
                return ((roznica.Hours * 60) + roznica.Minutes).ToString() + " min";
            }
        }

        /// <summary>
        /// Compact form where zero parts are left out; e.g. 1 day 2 hours 0 minutes gives "1d 2g",
        /// and a zero span gives "".
        /// </summary>
        public String CzasTrwaniaSlownieSkrot
        {
            get
            {
                TimeSpan roznica = TerminDo - TerminOd;

                List<string> str = new List<string>();

                if (roznica.Days > 0)
                {
                    str.Add(roznica.Days.ToString() + "d");
                }

                if (roznica.Hours > 0)
                {
                    str.Add(roznica.Hours.ToString() + "g");
                }

                if (roznica.Minutes > 0)
                {
                    str.Add(roznica.Minutes.ToString() + "m");
                }
                    
                return String.Join(" ", str.ToArray());
            }
        }

        /// <summary>
        /// Spelled-out duration with Polish plural forms. Zero parts are skipped, and seconds are
        /// ignored.
        /// </summary>
        public String CzasTrwaniaSlownie
        {
            get
            {
                TimeSpan roznica = TerminDo - TerminOd;

                List<string> str = new List<string>();
                
                if (roznica.Days > 0)
                {
                    if (roznica.Days == 1)
                    {
                        str.Add(roznica.Days.ToString() + " dzień");
                    }
                    else
                    {
                        str.Add(roznica.Days.ToString() + " dni");
                    }
                }

                if (roznica.Hours > 0)
                {
                    // Hours are 0..23 here: 1 takes the singular form, 2 to 4 take the "godziny"
                    // form, and every other value (5 to 23) takes "godzin".
                    switch (roznica.Hours)
                    {
                        case 1:
                            str.Add(roznica.Hours.ToString() + " godzina");
                            break;
                        case 2:
                        case 3:
                        case 4:
                            str.Add(roznica.Hours.ToString() + " godziny");
                            break;
                        default:
                            str.Add(roznica.Hours.ToString() + " godzin");
                            break;
                    }
                }

                // Minutes are 0..59, so % 100 equals the value itself. The order of checks
                // matters: 1 gives "minuta", 11..19 give "minut" before the last-digit rules
                // apply, and last digit 0 or 5..9 gives "minut". Anything else ends in "minuty";
                // e.g. 12 gives "12 minut", 23 gives "23 minuty" and 45 gives "45 minut".
                if (roznica.Minutes > 0)
                {
                    if (roznica.Minutes == 1)
                    {
                        str.Add(roznica.Minutes.ToString() + " minuta");
                    }
                    else if (roznica.Minutes % 100 == 11 || roznica.Minutes % 100 == 12 || roznica.Minutes % 100 == 13 || 
                        roznica.Minutes % 100 == 14 || roznica.Minutes % 100 == 15 || roznica.Minutes % 100 == 16 || 
                        roznica.Minutes % 100 == 17 || roznica.Minutes % 100 == 18 || roznica.Minutes % 100 == 19)
                    {
                        str.Add(roznica.Minutes.ToString() + " minut");
                    }
                    else if(roznica.Minutes % 10 == 0)
                    {
                        str.Add(roznica.Minutes.ToString() + " minut");
                    }
                    else if(roznica.Minutes % 10 == 5 || roznica.Minutes % 10 == 6 || roznica.Minutes % 10 == 7 || 
                        roznica.Minutes % 10 == 8 || roznica.Minutes % 10 == 9)
                    {
                        str.Add(roznica.Minutes.ToString() + " minut");
                    }
                    else
                    {
                        str.Add(roznica.Minutes.ToString() + " minuty");
                    }
                }

                return String.Join(" ", str.ToArray());
            }
        }

        /// <summary>
        /// Label for combo boxes: date, start time and event name, plus " ; " and the
        /// language/theme text when that text is non-empty.
        /// </summary>
        public String NazwaDoCombo
        {
            get
            {
                if (JezykTematNazwa.Length == 0)
                {
                    return String.Format("{0} godz.{1} {2}", TerminOdData, TerminOdGodzina, WydarzenieNazwa);
                }
                else
                {
                    return String.Format("{0} godz.{1} {2} ; {3}", TerminOdData, TerminOdGodzina, WydarzenieNazwa, JezykTematNazwa);
                }
            }
        }

        /// <summary>
        /// The base display name is the combo label, so anything showing Nazwa shows date, time and
        /// event.
        /// </summary>
        public override string Nazwa
        {
            get { return this.NazwaDoCombo; }
        }

        public string GetTerminOd(string format)
        {
            return this.TerminOd.ToString(format);
        }
        public string GetTerminDo(string format)
        {
            return this.TerminDo.ToString(format);
        }

        /// <summary>
        /// Puts the location name before the object name, joined by the caller's separator. Obiekt
        /// must be non-null, since it is dereferenced in both paths.
        /// </summary>
        public string GetObiektLokalizacjaNazwa(string separator)
        {
            if (this.Lokalizacja != null && !string.IsNullOrEmpty(this.Lokalizacja.Nazwa))
                return this.Lokalizacja.Nazwa + separator + this.Obiekt.Nazwa;
            return this.Obiekt.Nazwa;
        }

        /// <summary>
        /// Uses the application-wide formats from Config; call CzasTrwaniaWgTypuiFormatu directly
        /// to use other formats.
        /// </summary>
        public string CzasTrwaniaWgTypu
        {
            get
            {
                return CzasTrwaniaWgTypuiFormatu(Config.DateFormat, Config.TimeFormat, Config.DateTimeFormat);
            }
        }

        /// <summary>
        /// The event's TypWyswietlaniaCzasuTerminu picks the layout, so Wydarzenie must be set. 1
        /// gives the start date and 2 the start date and time. 3 gives a date range, collapsed to
        /// one date when both ends format the same. 4 gives a date with a time range on the same
        /// day (e.g. date + " 10:00 - 12:00"), else two full date-times. Any other value gives "".
        /// </summary>
        public string CzasTrwaniaWgTypuiFormatu(string dateformat, string timeformat, string datetimeformat)
        {
            switch (this.Wydarzenie.TypWyswietlaniaCzasuTerminu)
            {
                case 1:
                    {
                        return GetTerminOd(dateformat);
                    }
                case 2:
                    {
                        return GetTerminOd(datetimeformat);
                    }
                case 3:
                    {
                        // Same-day detection compares formatted strings, so it depends on
                        // dateformat containing the date parts only.
                        if (GetTerminOd(dateformat) == GetTerminDo(dateformat))
                            return GetTerminOd(dateformat);
                        return GetTerminOd(dateformat) + " - " + GetTerminDo(dateformat);
                    }
                case 4:
                    {
                        if (GetTerminOd(dateformat) == GetTerminDo(dateformat))
                            return GetTerminOd(dateformat) + " " + GetTerminOd(timeformat) + " - " + GetTerminDo(timeformat);
                        return GetTerminOd(datetimeformat) + " - " + GetTerminDo(datetimeformat);
                    }
                default:
                    return "";
            }
        }



        public Termin() : base()
        {

        }

        /// <summary>
        /// Builds the object and its related objects from one joined row produced by GetData. Each
        /// related constructor reads its own columns from the same row.
        /// </summary>
        public Termin(DataRow row)
        {
            Lokalizacja = new Lokalizacja(row);
            Obiekt = new Obiekt(row);
            Wydarzenie = new Wydarzenie(row);
            GrupaWydarzen = new GrupaWydarzen(row);
            TematWydarzenia = new TematWydarzenia(row);
            // The GetDataSQL language subquery renames the t_jezyki columns with the "ter_"
            // prefix. When that column is present the prefixed reader is used, and otherwise the
            // plain language columns are read.
            if (DBHelper.ConstainsColumn("ter_jez_id", row))
                Jezyk = new Jezyk(row, "ter_");
            else
                Jezyk = new Jezyk(row);

            this.Id = DBHelper.GetIntVal("ter_id", row);
            this.IdCennika = DBHelper.GetIntVal("ter_idcennika", row);
            this.TerminOd = DBHelper.GetDateTimeVal("ter_od", row);
            this.TerminDo = DBHelper.GetDateTimeVal("ter_do", row);
            this.Status = DBHelper.GetInt16Val("ter_status", row);
            // wolne and wolne_1..3 belong to the result of the function joined by the WolneMiejsca
            // filter.
            this.MiejscaWolne = DBHelper.GetInt64Val("wolne", row);

            this.MiejscaWolneKategoria1 = DBHelper.GetInt64Val("wolne_1", row);
            this.MiejscaWolneKategoria2 = DBHelper.GetInt64Val("wolne_2", row);
            this.MiejscaWolneKategoria3 = DBHelper.GetInt64Val("wolne_3", row);

            this.WartosciSlownikow = new Slowniki.WartosciSlownikow(DBHelper.GetStringVal("ter_wartoscislownikow", row), KARTOTEKA_ENUM.TERMINY);

            // Must mirror the SumyBiletow join in GetData: when the setting is off the counts come
            // from table t_terminyiloscibiletow and are read as ints, and when it is on they come
            // from function f_terminy_iloscibiletow and are read as 64-bit values.
            if (!UstawieniaParametry.GetBoolValue("termin|wyliczanie_biletow", false))
            {
                this.BiletySprzedane = DBHelper.GetIntVal("til_bilety_sprzedano", row);
                this.BiletyZarezerwowane = DBHelper.GetIntVal("til_bilety_zarezerwowano", row);
                this.BiletyNiewykupione = DBHelper.GetIntVal("til_bilety_niewykupiono", row);
                this.BiletySprawdzone = DBHelper.GetIntVal("til_bilety_sprawdzono", row);
                this.BiletyZamowione = DBHelper.GetIntVal("til_bilety_zamowiono", row);

                this.KarnetySprzedane = DBHelper.GetIntVal("til_karnety_sprzedano", row);
                this.KarnetyZarezerwowane = DBHelper.GetIntVal("til_karnety_zarezerwowano", row);
                this.KarnetyNiewykupione = DBHelper.GetIntVal("til_karnety_niewykupiono", row);
                this.KarnetySprawdzone = DBHelper.GetIntVal("til_karnety_sprawdzono", row);
                this.KarnetyZamowione = DBHelper.GetIntVal("til_karnety_zamowiono", row);
            }
            else
            {
                this.BiletySprzedane = DBHelper.GetInt64Val("til_bilety_sprzedano", row);
                this.BiletyZarezerwowane = DBHelper.GetInt64Val("til_bilety_zarezerwowano", row);
                this.BiletyNiewykupione = DBHelper.GetInt64Val("til_bilety_niewykupiono", row);
                this.BiletySprawdzone = DBHelper.GetInt64Val("til_bilety_sprawdzono", row);
                this.BiletyZamowione = DBHelper.GetInt64Val("til_bilety_zamowiono", row);

                this.KarnetySprzedane = DBHelper.GetInt64Val("til_karnety_sprzedano", row);
                this.KarnetyZarezerwowane = DBHelper.GetInt64Val("til_karnety_zarezerwowano", row);
                this.KarnetyNiewykupione = DBHelper.GetInt64Val("til_karnety_niewykupiono", row);
                this.KarnetySprawdzone = DBHelper.GetInt64Val("til_karnety_sprawdzono", row);
                this.KarnetyZamowione = DBHelper.GetInt64Val("til_karnety_zamowiono", row);
            }

            this.DostepnoscUwagi = DBHelper.GetStringVal("tdo_uwagi", row);

            // True when the row came with a t_terminydostepnosci match, which only the
            // IdDostepnosci and IdDostepnosciLeft filters join in. With the left join, a date
            // without a current availability row gets false here.
            this.Dostepny = DBHelper.GetIntVal("tdo_id", row) != 0;

            this.WartosciSlownikow = new Slowniki.WartosciSlownikow(DBHelper.GetStringVal("ter_wartoscislownikow", row), KARTOTEKA_ENUM.TERMINY);

            this.PolaDodatkowe = new AlraRel.iKSORIS.Common.PolaDodatkowe.PolaDodatkoweWartosci(DBHelper.GetStringVal("ter_poladodatkowe", row), KARTOTEKA_ENUM.TERMINY);

        }

        /// <summary>
        /// Copy constructor: related objects are assigned from t without being rebuilt, so both
        /// instances refer to the same Wydarzenie, Obiekt and other related objects. The scalar
        /// fields and counters are copied one by one.
        /// </summary>
        public Termin(Termin t) : base(t)
        {
            this.Wydarzenie = t.Wydarzenie;
            this.Obiekt = t.Obiekt;
            this.Lokalizacja = t.Lokalizacja;
            this.GrupaWydarzen = t.GrupaWydarzen;
            this.TematWydarzenia = t.TematWydarzenia;
            this.Jezyk = t.Jezyk;

            IdCennika = t.IdCennika;
            TerminOd = t.TerminOd;
            TerminDo = t.TerminDo;
            MiejscaWolne = t.MiejscaWolne;
            DostepnoscUwagi = t.DostepnoscUwagi;
            Dostepny = t.Dostepny;
            Status = t.Status;
            this.MiejscaWolneKategoria1 = t.MiejscaWolneKategoria1;
            this.MiejscaWolneKategoria2 = t.MiejscaWolneKategoria2;
            this.MiejscaWolneKategoria3 = t.MiejscaWolneKategoria3;

            BiletySprzedane = t.BiletySprzedane;
            BiletyZarezerwowane = t.BiletyZarezerwowane;
            BiletySprawdzone = t.BiletySprawdzone;
            BiletyNiewykupione = t.BiletyNiewykupione;
            BiletyZamowione = t.BiletyZamowione;

            KarnetySprzedane = t.KarnetySprzedane;
            KarnetyZarezerwowane = t.KarnetyZarezerwowane;
            KarnetySprawdzone = t.KarnetySprawdzone;
            KarnetyNiewykupione = t.KarnetyNiewykupione;
            KarnetyZamowione = t.KarnetyZamowione;

        }


        /// <summary>
        /// Loads dates using DefaultFilter, i.e. only those with status 1.
        /// </summary>
        public static TerminCollection GetData()
        {
            DBFilterData filter = DefaultFilter();
            return GetData(filter);
        }

        /// <summary>
        /// Column list matching the tables joined in GetDataSQL; jezyki.* brings the language
        /// columns with their "ter_" prefix.
        /// </summary>
        public static string GetDataSQLSelect()
        {
            return
                    " t_terminy.*, t_obiekty.* , t_wydarzenia.*,  t_lokalizacje.*," +
                    "t_cenniki.*, t_schematykontroli.*," +
                    "t_wydarzeniagrupy.*, t_tematywydarzen.*, jezyki.*"
                    ;
        }

        /// <summary>
        /// FROM clause for the date query. join_clause goes straight after t_terminy, so it comes
        /// before the fixed joins. Objects and events are inner-joined and must exist, while the
        /// location, price list, control scheme, group, theme and language are left-joined and may
        /// be missing.
        /// </summary>
        public static string GetDataSQL(String join_clause = "")
        {
            return
                    " t_terminy " + join_clause +
                    " JOIN t_obiekty ON t_terminy.ter_idobiektu = t_obiekty.obi_id " +
                    " JOIN t_wydarzenia ON t_terminy.ter_idwydarzenia = t_wydarzenia.wyd_id " +
                    " LEFT JOIN t_lokalizacje ON t_lokalizacje.lok_id = t_terminy.ter_idlokalizacji " +
                    " LEFT JOIN t_cenniki ON t_terminy.ter_idcennika = t_cenniki.cen_id " +
                    " LEFT JOIN t_schematykontroli ON t_terminy.ter_idschematukontroli =  t_schematykontroli.sko_id " +
                    " LEFT JOIN t_wydarzeniagrupy ON t_terminy.ter_idgrupywydarzen = t_wydarzeniagrupy.wyg_id " +
                    " LEFT JOIN t_tematywydarzen ON t_terminy.ter_idtematuwydarzenia = t_tematywydarzen.twd_id " +
                    " LEFT JOIN (SELECT " + Jezyk.GetSQLFields("ter_") + " FROM t_jezyki ) jezyki ON t_terminy.ter_idjezyka = jezyki.ter_jez_id "
                    ;
        }

        /// <summary>
        /// Builds one query from the filter entries. Each known key adds joins, WHERE conditions or
        /// parameter values, and unknown keys are ignored. Rows are ordered by start time, then by
        /// the location, group and event ordering columns, then by id.
        /// </summary>
        public static TerminCollection GetData(DBFilterData filter)
        {
            TerminCollection collection = new TerminCollection();

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendFrom(GetDataSQL());
            builder.AppendOrderBy("t_terminy.ter_od, lok_kolejnosc, wyg_kolejnosc, wyd_kolejnosc, ter_id ");

            foreach (KeyValuePair<String, Object> pair in filter)
            {
                switch (pair.Key)
                {
                    case "WolneMiejsca":
                        // The function's arguments are registered by name only. Their values come
                        // from other keys handled by this switch: Id or Ids set TerminyIds,
                        // DataOd/DataDo or DataTrwaniaOd/DataTrwaniaDo set the dates, IdWydarzenia
                        // with a single id sets IdWydarzenia, and IdDostepnosci sets
                        // IdDostepnosci.
                        builder.AppendJoin(" INNER JOIN f_terminy_wolnemiejsca_wterminach(:TerminyIds,:DataOd,:DataDo,:IdWydarzenia,:IdDostepnosci) ON t_terminy.ter_id = tmi_idterminu");

                        builder.AddParamName("IdDostepnosci");
                        builder.AddParamName("TerminyIds");
                        builder.AddParamName("DataOd");
                        builder.AddParamName("DataDo");
                        builder.AddParamName("IdWydarzenia");
                        break;
                    case "KartaPIU":
                        // The value must be a KartaKlienta. The first subquery marks price lists
                        // that have a position for the card's category whose required entrance ids
                        // are all contained (<@) in the card's entrances that still have
                        // availability above zero.
                        builder.AppendJoin(" LEFT JOIN ( SELECT cpo_idcennika, TRUE as piu_dostepne FROM t_cennikipozycje INNER JOIN t_cennikipozycjekartyklientakategoriepiu ON cpo_id = cpp_idpozycjicennika AND cpp_idkategoriikarty = :IdKategoriiKartyKlienta WHERE cpp_piu_idwstepow <@ :IdWejscKartyPIU GROUP BY cpo_idcennika) as pozycjepiu ON pozycjepiu.cpo_idcennika = ter_idcennika ");
                        // The second subquery marks price lists whose positions carry a discount
                        // for the card's category matching any of the card's discounts that still
                        // have availability above zero.
                        builder.AppendJoin(" LEFT JOIN ( SELECT cpo_idcennika, TRUE as piu_rabaty_dostepne FROM t_rabaty INNER JOIN t_cennikipozycje ON rab_id =ANY(cpo_rabaty) WHERE :IdKategoriiKartyKlienta  =ANY(rab_idkategoriikartklienta) AND  rab_piu_idznizki =ANY(:IdRabatowKartyPIU) GROUP BY cpo_idcennika) as pozycje_rabaty_piu ON pozycje_rabaty_piu.cpo_idcennika = ter_idcennika ");
                        builder.SetParamValue("IdKategoriiKartyKlienta", DBHelper.ParseIdToDB((pair.Value as KartaKlienta).Kategoria.Id));
                        builder.SetParamValue("IdWejscKartyPIU", DBHelper.ParseIntArrayToDB(
                            (pair.Value as KartaKlienta).PIU_Karta.entrances.Where(us => us.available > 0).Select(us => us.id).ToArray()));
                        builder.SetParamValue("IdRabatowKartyPIU", DBHelper.ParseIntArrayToDB(
                            (pair.Value as KartaKlienta).PIU_Karta.discounts.Where(us => us.available > 0).Select(us => us.id).ToArray()));
                        // A date is kept when either subquery marked its price list.
                        builder.AppendWhere(" pozycje_rabaty_piu.piu_rabaty_dostepne = TRUE OR pozycjepiu.piu_dostepne = TRUE ");
                        // Card validity window: COALESCE turns a missing bound into the date's own
                        // value, so a card without WaznaOd or WaznaDo has no limit on that side.
                        // Otherwise the date must start before the card expires and end after it
                        // becomes valid.
                        builder.AppendWhere(" ter_od <= COALESCE(:WaznoscKartyDo,ter_od) AND  ter_do >= COALESCE(:WaznoscKartyOd,ter_do) ");
                        if ((pair.Value as KartaKlienta).WaznaOd.HasValue)
                            builder.SetParamValue("WaznoscKartyOd", DBHelper.ParseStringToDB((pair.Value as KartaKlienta).WaznaOd.Value.ToString(Config.DateTimeFormat)));
                        else builder.SetParamValue("WaznoscKartyOd", "null");
                        if ((pair.Value as KartaKlienta).WaznaDo.HasValue)
                            builder.SetParamValue("WaznoscKartyDo", DBHelper.ParseStringToDB((pair.Value as KartaKlienta).WaznaDo.Value.ToString(Config.DateTimeFormat)));
                        else builder.SetParamValue("WaznoscKartyDo", "null");
                        break;
                    case "IdDostepnosci":
                        // Keeps only dates with an availability row for the given availability id
                        // whose validity window contains now(); a null tdo_od or tdo_do counts as
                        // open on that side.
                        builder.AppendJoin(" INNER JOIN t_terminydostepnosci ON (t_terminy.ter_id=tdo_idterminu) AND tdo_iddostepnosci = :IdDostepnosci AND (now() BETWEEN COALESCE(tdo_od,now()) AND COALESCE(tdo_do,now())) ");
                        builder.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    case "IdDostepnosciLeft":
                        // Same conditions as IdDostepnosci but as a left join, so a date with no
                        // current availability row is kept and marked unavailable.
                        builder.AppendJoin(" LEFT JOIN t_terminydostepnosci ON (t_terminy.ter_id=tdo_idterminu) AND tdo_iddostepnosci = :IdDostepnosci AND (now() BETWEEN COALESCE(tdo_od,now()) AND COALESCE(tdo_do,now())) ");
                        builder.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    // Filters on the wolne column, the same value the constructor reads into
                    // MiejscaWolne.
                    case "MinIloscWolnych":
                        builder.AppendWhere("wolne >= :MinIloscWolnych");
                        builder.SetParamValue("MinIloscWolnych", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    case "SumyBiletow":
                        // Same setting as in the row constructor: the stored counts table or the
                        // computing function. The function takes the same date, id and event
                        // parameters as WolneMiejsca.
                        if (!UstawieniaParametry.GetBoolValue("termin|wyliczanie_biletow", false))
                        {
                            builder.AppendJoin("  LEFT JOIN t_terminyiloscibiletow ON t_terminy.ter_id = til_idterminu");
                        }
                        else
                        {
                            builder.AppendJoin("  LEFT JOIN f_terminy_iloscibiletow(:TerminyIds,:DataOd,:DataDo,:IdWydarzenia) ON t_terminy.ter_id = bil_idterminu");

                            builder.AddParamName("TerminyIds");
                            builder.AddParamName("DataOd");
                            builder.AddParamName("DataDo");
                            builder.AddParamName("IdWydarzenia");
                        }
                        break;
                    case "IdWydarzenia":
                        // An int value gives a single id, and 0 means no filter. A List<int> is
                        // used as given. Other types and an empty list add no condition.
                        List<int> ids_wyd = new List<int>();
                        if (pair.Value is int && ((int)pair.Value) != 0)
                        {
                            ids_wyd.Add((int)pair.Value);
                        }
                        else if (pair.Value is List<int>)
                        {
                            ids_wyd = pair.Value as List<int>;
                        }
                        // One id uses plain equality under parameter IdWydarzenia, the name the
                        // WolneMiejsca and SumyBiletow functions also take. Several ids use = ANY
                        // with a separate array parameter.
                        if (ids_wyd.Count == 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idwydarzenia = :IdWydarzenia");
                            builder.SetParamValue("IdWydarzenia", DBHelper.ParseIntToDB(ids_wyd[0]));
                        }
                        else if (ids_wyd.Count > 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idwydarzenia = ANY (:IdsWydarzenia)");
                            builder.SetParamValue("IdsWydarzenia", DBHelper.ParseIntArrayToDB(ids_wyd));
                        }
                        break;
                    case "IdGrupyWydarzen":
                        // Same int/List<int> handling as IdWydarzenia, applied to the event group.
                        List<int> ids_grup = new List<int>();
                        if (pair.Value is int && ((int)pair.Value) != 0)
                        {
                            ids_grup.Add((int)pair.Value);
                        }
                        else if (pair.Value is List<int>)
                        {
                            ids_grup = pair.Value as List<int>;
                        }
                        if (ids_grup.Count == 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idgrupywydarzen = :IdGrupyWydarzen");
                            builder.SetParamValue("IdGrupyWydarzen", DBHelper.ParseIntToDB(ids_grup[0]));
                        }
                        else if (ids_grup.Count > 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idgrupywydarzen = ANY (:IdsGrupyWydarzen)");
                            builder.SetParamValue("IdsGrupyWydarzen", DBHelper.ParseIntArrayToDB(ids_grup));
                        }
                        break;
                    case "IdJezyka":
                        // Same int/List<int> handling, applied to the language.
                        List<int> ids_jez = new List<int>();
                        if (pair.Value is int && ((int)pair.Value) != 0)
                        {
                            ids_jez.Add((int)pair.Value);
                        }
                        else if (pair.Value is List<int>)
                        {
                            ids_jez = pair.Value as List<int>;
                        }
                        if (ids_jez.Count == 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idjezyka = :IdJezyka");
                            builder.SetParamValue("IdJezyka", DBHelper.ParseIntToDB(ids_jez[0]));
                        }
                        else if (ids_jez.Count > 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idjezyka = ANY (:IdsJezyka)");
                            builder.SetParamValue("IdsJezyka", DBHelper.ParseIntArrayToDB(ids_jez));
                        }
                        break;
                    case "IdTematuWydarzenia":
                        // Same int/List<int> handling, applied to the event theme.
                        List<int> ids_tem = new List<int>();
                        if (pair.Value is int && ((int)pair.Value) != 0)
                        {
                            ids_tem.Add((int)pair.Value);
                        }
                        else if (pair.Value is List<int>)
                        {
                            ids_tem = pair.Value as List<int>;
                        }
                        if (ids_tem.Count == 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idtematuwydarzenia = :IdTematuWydarzenia");
                            builder.SetParamValue("IdTematuWydarzenia", DBHelper.ParseIntToDB(ids_tem[0]));
                        }
                        else if (ids_tem.Count > 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idtematuwydarzenia = ANY (:IdsTematuWydarzenia)");
                            builder.SetParamValue("IdsTematuWydarzenia", DBHelper.ParseIntArrayToDB(ids_tem));
                        }
                        break;
                    case "IdLokalizacji":
                        // Same int/List<int> handling, applied to the location.
                        List<int> ids_lok = new List<int>();
                        if (pair.Value is int && ((int)pair.Value) != 0)
                        {
                            ids_lok.Add((int)pair.Value);
                        }
                        else if (pair.Value is List<int>)
                        {
                            ids_lok = pair.Value as List<int>;
                        }
                        if (ids_lok.Count == 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idlokalizacji = :IdLokalizacji");
                            builder.SetParamValue("IdLokalizacji", DBHelper.ParseIntToDB(ids_lok[0]));
                        }
                        else if (ids_lok.Count > 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idlokalizacji = ANY (:IdsLokalizacji)");
                            builder.SetParamValue("IdsLokalizacji", DBHelper.ParseIntArrayToDB(ids_lok));
                        }
                        break;
                    case "IdObiektu":
                        // Same int/List<int> handling, applied to the object.
                        List<int> ids_obi = new List<int>();
                        if (pair.Value is int && ((int)pair.Value) != 0)
                        {
                            ids_obi.Add((int)pair.Value);
                        }
                        else if (pair.Value is List<int>)
                        {
                            ids_obi = pair.Value as List<int>;
                        }
                        if (ids_obi.Count == 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idobiektu = :IdObiektu");
                            builder.SetParamValue("IdObiektu", DBHelper.ParseIntToDB(ids_obi[0]));
                        }
                        else if (ids_obi.Count > 1)
                        {
                            builder.AppendWhere("t_terminy.ter_idobiektu = ANY (:IdsObiektu)");
                            builder.SetParamValue("IdsObiektu", DBHelper.ParseIntArrayToDB(ids_obi));
                        }
                        break;
                    case "Id":
                        builder.AppendWhere("t_terminy.ter_id = :IdTerminu");
                        // A string id is parsed; text that is not a number leaves idTerminu at 0.
                        // TerminyIds is also set, in parentheses, for the functions joined by
                        // WolneMiejsca and SumyBiletow.
                        if (pair.Value is String)
                        {
                            int idTerminu = 0;
                            int.TryParse(pair.Value as String, out idTerminu);
                            builder.SetParamValue("IdTerminu", DBHelper.ParseIntToDB(idTerminu));
                            builder.SetParamValue("TerminyIds", "(" + DBHelper.ParseIntToDB(idTerminu) + ")");
                        }
                        else
                        {
                            builder.SetParamValue("IdTerminu", DBHelper.ParseIntToDB(pair.Value));
                            builder.SetParamValue("TerminyIds", "(" + DBHelper.ParseIntToDB(pair.Value) + ")");
                        }
                        break;
                    case "Ids":
                        // Several date ids; TerminyIds here serves both this condition and the
                        // joined functions.
                        builder.AppendWhere("t_terminy.ter_id = ANY (:TerminyIds)");
                        builder.SetParamValue("TerminyIds", DBHelper.ParseIntArrayToDB(pair.Value));
                        break;
                    case "DataOd":
                        // Compares only the calendar day of the start, so a date starting late on
                        // the given day is still included.
                        builder.AppendWhere("date(t_terminy.ter_od) >=  :DataOd");
                        builder.SetParamValue("DataOd", DBHelper.ParseDateToDB(pair.Value));
                        break;
                    case "DataDo":
                        builder.AppendWhere("date(t_terminy.ter_od) <=  :DataDo");
                        builder.SetParamValue("DataDo", DBHelper.ParseDateToDB(pair.Value));
                        break;
                    case "DataTrwaniaOd":
                        // Overlap filter: DataTrwaniaOd tests the end day and DataTrwaniaDo the
                        // start day, so a date is kept when it runs into the range. They reuse the
                        // DataOd/DataDo parameter names.
                        builder.AppendWhere("date(t_terminy.ter_do) >=  :DataOd");
                        builder.SetParamValue("DataOd", DBHelper.ParseDateToDB(pair.Value));
                        break;
                    case "DataTrwaniaDo":
                        builder.AppendWhere("date(t_terminy.ter_od) <=  :DataDo");
                        builder.SetParamValue("DataDo", DBHelper.ParseDateToDB(pair.Value));
                        break;
                    case "Nierozpoczete":
                        // Dates not yet started, allowing a margin in minutes; e.g. a margin of 15
                        // also keeps dates that began up to 15 minutes ago.
                        builder.AppendWhere("t_terminy.ter_od >=  now() - interval ':NierozpoczeteMargin minute'");
                        builder.SetParamValue("NierozpoczeteMargin", DBHelper.ParseIntToDB(pair.Value, "0"));
                        break;
                    case "Niezakonczone":
                        // Dates not yet finished, with the same margin rule applied to the end
                        // time.
                        builder.AppendWhere("t_terminy.ter_do >=  now() - interval ':NiezakonczoneMargin minute'");
                        builder.SetParamValue("NiezakonczoneMargin", DBHelper.ParseIntToDB(pair.Value, "0"));
                        break;
                    case "GodzinaRozpoczecia>=":
                        // Keeps dates whose start time of day is at or after the given hour; e.g.
                        // 14 keeps dates starting from 14:00.
                        builder.AppendWhere("t_terminy.ter_od >= (date(t_terminy.ter_od) + interval ':GodzinaRozpoczecia hour')");
                        builder.SetParamValue("GodzinaRozpoczecia", DBHelper.ParseIntToDB(pair.Value));
                        break;
                    case "Data":
                        // Only sets the Data parameter and adds no condition of its own.
                        builder.SetParamValue("Data", DBHelper.ParseDateToDB(pair.Value));
                        break;
                    case "Wlaczone":
                        // The filter value is not read; the key alone restricts results to status
                        // 1.
                        builder.AppendWhere("t_terminy.ter_status = 1");
                        break;
                }
            }

            string query = builder.GetQuery(false);

            // Blocks on the query task's Result. When the result has no "Terminy" table the
            // collection is returned empty.
            DataSet ds = (DataSet)iDB.instance.Query(query, "Terminy").Result;
            if (ds.Tables.Contains("Terminy"))
            {
                foreach (DataRow row in ds.Tables["Terminy"].Rows)
                {
                    Termin t = new Termin(row);
                    collection.Add(t);
                }
            }
            return collection;
        }

        /// <summary>
        /// Returns null unless the query returns exactly one date.
        /// </summary>
        public static Termin GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);

            TerminCollection collection = GetData(filter);

            if (collection.Count == 1)
            {
                return collection[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The availability join is a left join here, so the date is still found without a current
        /// availability row. Dostepny then shows whether one exists.
        /// </summary>
        public static Termin GetDataById(int id, int idDostepnosci)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("Id", id);
            filter.Add("IdDostepnosciLeft", idDostepnosci);

            TerminCollection collection = GetData(filter);

            if (collection.Count == 1)
            {
                return collection[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Archiwum has no case in GetData's switch and so does not change that query, while
        /// Wlaczone limits it to status 1.
        /// </summary>
        public static DBFilterData DefaultFilter()
        {
            DBFilterData ret = new DBFilterData();
            ret.AddValue("Archiwum", false);
            ret.AddValue("Wlaczone", "");
            return ret;
        }

        /// <summary>
        /// The item text is TerminOd's default ToString, not NazwaDoCombo, and the value is the
        /// date id.
        /// </summary>
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(TerminOd.ToString(), Id);
        }
    }

}
