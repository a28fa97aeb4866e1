/*
 * Loads the tickets that belong to one season pass and fills their text markers when they are
 * printed. GetData joins t_bilety with its schedule, event, venue, seat, seat group, sector,
 * price, location, participant and cycle rows. It filters by IdKarnetu, builds one instance per
 * row through the DataRow constructor, and gives every instance the Karnet passed in the filter.
 * Printing then uses GetIdWzorcaWydruku to pick a template, and calls PodmienZnacznik once per
 * regex match. The Karnet attached by GetData is what the price markers and the template fallback
 * read, so instances built directly from a row lack those values.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Common.Transpondery;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common
{
    public class BiletDoKarnetu : BiletBase
    {
        public int IdKarnetu { get; set; }
        public Karnet Karnet { get; set; }

        /// <summary>
        /// Maps the numeric Status codes 0 to 7 to fixed labels; any other value, such as 8 or -1,
        /// yields an empty string.
        /// </summary>
        public override string StatusString
        {
            get
            {
                switch (Status)
                {
                    case 0: { return "Zarezerwowany"; }
                    case 1: { return "Sprzedany"; }
                    case 2: { return "Sprawdzony"; }
                    case 3: { return "Zwrócony do kasy"; }
                    case 4: { return "Zwrócony do rezerwacji"; }
                    case 5: { return "Niewykupiony"; }
                    case 6: { return "Zamówiony"; }
                    case 7: { return "Zablokowany"; }
                    default: return "";
                }
            }
        }

        /// <summary>
        /// PozycjaCennika and Miejsce are always built from the row, while Termin, GrupaMiejsc and
        /// Uczestnik are only built when their id column is above zero, so marker code must expect
        /// those three to be null.
        /// </summary>
        public BiletDoKarnetu(DataRow row)
        {
            PozycjaCennika = new PozycjaCennika(row);
            Miejsce = new Miejsce(row);
            if (DBHelper.GetIntVal("ter_id", row) > 0)
            {
                Termin = new Termin(row);
            }
            if (DBHelper.GetIntVal("gmi_id", row) > 0)
            {
                GrupaMiejsc = new GrupaMiejsc(row);
            }
            if (DBHelper.GetIntVal("kon_id", row) > 0)
            {
                Uczestnik = new Uczestnik(row, "");
            }

            Id = DBHelper.GetIntVal("bil_id", row);
            IdTerminu = DBHelper.GetIntVal("bil_idterminu", row);

            IdMiejsca = DBHelper.GetIntVal("bil_idmiejsca", row);
            Status = DBHelper.GetInt16Val("bil_status", row);
            IdPozycjiCennika = DBHelper.GetIntVal("bil_idpozycjicennika", row);
            // The group id comes from the joined group row reached through the seat, not from a
            // ticket column.
            IdGrupyMiejsc = DBHelper.GetIntVal("gmi_id", row);
            Identyfikator = DBHelper.GetStringVal("bil_identyfikator", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("bil_datamodyfikacji", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("bil_datautworzenia", row);
            IdCyklu = DBHelper.GetIntVal("bil_idcyklu", row);
            // Unlike the id checks above, this uses DBHelper.ConstainsColumn instead of comparing
            // the id to zero.
            if (DBHelper.ConstainsColumn("cyk_id", row))
            {
                Cykl = new Cykl(row, true, true);
            }
            // Runs last so the seat carries the group id read above, overriding whatever
            // Miejsce(row) set for IdGrupy.
            Miejsce.IdGrupy = IdGrupyMiejsc;
        }

        /// <summary>
        /// Of the filter keys, only "IdKarnetu" adds a WHERE clause, and "Karnet" is used after the
        /// query; any other key is ignored, and an empty filter returns every joined ticket.
        /// </summary>
        public static BiletDoKarnetuCollection GetData(DBFilterData filter)
        {
            BiletDoKarnetuCollection biletDoKarnetuCollection = new BiletDoKarnetuCollection();
            DBQueryBuilder queryBuilder = new DBQueryBuilder();
            queryBuilder.AppendFrom("t_bilety");
            // The three INNER JOINs drop any ticket lacking a schedule, event or venue row, while
            // the LEFT JOINs keep tickets that have no seat, group, price, location, participant
            // or cycle.
            queryBuilder.AppendJoin("INNER JOIN t_terminy ON ter_id = bil_idterminu");
            queryBuilder.AppendJoin("INNER JOIN t_wydarzenia ON wyd_id = ter_idwydarzenia");
            queryBuilder.AppendJoin("INNER JOIN t_obiekty ON obi_id = ter_idobiektu");
            queryBuilder.AppendJoin("LEFT JOIN t_miejsca ON bil_idmiejsca = mie_id");
            queryBuilder.AppendJoin("LEFT JOIN t_grupymiejsc ON mie_idgrupymiejsc = gmi_id");
            queryBuilder.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");
            queryBuilder.AppendJoin("LEFT JOIN t_cennikipozycje ON bil_idpozycjicennika = cpo_id  ");
            queryBuilder.AppendJoin("LEFT JOIN t_lokalizacje ON ter_idlokalizacji = lok_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_wydarzeniagrupy ON ter_idgrupywydarzen = wyg_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_kontrahencidane ON bil_iddanychuczestnika = t_kontrahencidane .kod_id   ");
            queryBuilder.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
            queryBuilder.AppendJoin("LEFT JOIN t_cykle ON t_cykle.cyk_id = bil_idcyklu ");

            // Sorts by group name, sector name, row and seat so printed lists follow the seating
            // layout.
            queryBuilder.AppendOrderBy("gmi_nazwa,sek_nazwa,mie_rzad,mie_miejsce");

            foreach (KeyValuePair<string, object> kvp in filter)
            {
                if (kvp.Key == "IdKarnetu") { 
                
                queryBuilder.AppendWhere("bil_idkarnetu = :IdKarnetu ");
                // The value is bound through the :IdKarnetu placeholder after ParseIntToDB
                // conversion rather than concatenated into the SQL.
                queryBuilder.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(kvp.Value));

                }
           }
                string query = queryBuilder.GetQuery(false);
                // Blocks on .Result until the query finishes; if no "Bilety" table comes back, an
                // empty collection is returned.
                DataSet ds = (DataSet)iDB.instance.Query(query, "Bilety").Result;
                if (ds.Tables.Contains("Bilety"))
                {
                    foreach (DataRow row in ds.Tables["Bilety"].Rows)
                    {
                        BiletDoKarnetu bilety = new BiletDoKarnetu(row);
                        if (filter.ContainsKey("Karnet"))
                        {
                            // Every ticket gets the same Karnet instance from the filter, and a
                            // value of another type fails this cast with InvalidCastException.
                            bilety.Karnet = (Karnet)filter["Karnet"];
                        }
                        biletDoKarnetuCollection.Add(bilety);
                    }
                }
                return biletDoKarnetuCollection;
            }

            /// <summary>
            /// Priority order: the price position's own template when its IdWzorcaWydruku is above
            /// zero, then the pass definition's template, then 0. For example, with price template
            /// 0 and a Karnet whose definition has template 12, the result is 12. Only the first
            /// branch receives wzorzecalternatywny.
            /// </summary>
            public override int GetIdWzorcaWydruku(int wzorzecalternatywny)
            {
            if (PozycjaCennika.IdWzorcaWydruku > 0)
            {
                return PozycjaCennika.GetIdWzorcaWydruku(wzorzecalternatywny);
            }

            if (Karnet != null)
            {
                return Karnet.DefinicjaKarnetu.IdWzorcaWydruku;
            }

            return 0;
        }

        /// <summary>
        /// Reads the marker name and numeric options from named regex groups, resolves the value
        /// through the switch, then cuts it to max_len. Example: WYDARZENIE with max_len 5 and
        /// event name "Koncert" gives "Konce". Markers not listed here go to
        /// ParserZnacznikow.podmienZnacznik.
        /// </summary>
        public override String PodmienZnacznik(Match m)
        {
            String znacznik = m.Groups["name"].Value;

            int numerpola = 0;
            // TryParse leaves 0 when a group is absent or not numeric, so numerpola 0 builds the
            // key "string0" and max_len 0 turns trimming off.
            int.TryParse(m.Groups["numerpola"].Value, out numerpola);
            int numerlinii = 0;
            int.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
            int max_len = 0;
            int.TryParse(m.Groups["max_len"].Value, out max_len);
            int idobiektu = 0;
            int.TryParse(m.Groups["idobiektu"].Value, out idobiektu);
            int kolejnoscobiektu = 0;
            int.TryParse(m.Groups["kolejnoscobiektu"].Value, out kolejnoscobiektu);

            String wartosc = "";

        switch (znacznik)
        {
        case "KOD":
                wartosc = KodKreskowyGet().ToString();
                break;
            case "KOD128":
                // Passes the same code as KOD through BarcodeConverter128.StringToBarcode for Code
                // 128 output.
                wartosc = BarCode.BarcodeConverter128.StringToBarcode(KodKreskowyGet().ToString());
                break;
            case "ID":
                wartosc = Id.ToString();
                break;
            case "RODZAJ_NAZWA":
                wartosc = PozycjaCennika.Nazwa;
                break;
            case "NAZWA_NA_BILECIE":
                wartosc = PozycjaCennika.NazwaNaBilecie;
                break;
            case "CENA":
                    // Stays blank without a Karnet; with one, the sale document line's gross price
                    // wins over the ticket's own price position. "C2" formats as currency in the
                    // current culture, while "F2" gives plain two decimals, so 25.5 becomes
                    // "25.50".
                    if (Karnet == null)
                    {
                        wartosc = "";
                    }
                    else { 
                    wartosc = Karnet.DokumentPozycja != null ? Karnet.DokumentPozycja.CenaBrutto.ToString("C2") : PozycjaCennika.CenaBrutto.ToString("C2"); }
                break;
            case "CENA_DECIMAL":
                    if (Karnet == null)
                    {
                        wartosc = "";
                    }
                    else { 
                wartosc = Karnet.DokumentPozycja != null ? Karnet.DokumentPozycja.CenaBrutto.ToString("F2") : PozycjaCennika.CenaBrutto.ToString("F2"); }
                break;
            // Returns before the max_len trimming; a ticket with no seat group, or any seat group
            // with an unnumbered seat id other than 0, prints False.
            case "NUMEROWANE_BOOL":
                if (GrupaMiejsc == null || GrupaMiejsc.IdMiejscaNienumerowanego != 0)
                {
                    return bool.FalseString;  //miejsce nienumerowane
                }
                return bool.TrueString;
                //część dotycząca pozycji cennika
            case "POZYCJACENNIKA_NAZWA":
                wartosc = PozycjaCennika.Nazwa;
                break;
            case "POZYCJACENNIKA_NAZWANABILECIE":
                wartosc = PozycjaCennika.NazwaNaBilecie;
                break;
            case "POZYCJACENNIKA_STRING":
                wartosc = ParserZnacznikow.GetLine(PozycjaCennika.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            case "POZYCJACENNIKA_TEXT":
                wartosc = ParserZnacznikow.GetLine(PozycjaCennika.PolaDodatkowe.getString("text" + numerpola, "pl"), numerlinii);
                break;
            case "POZYCJACENNIKA_CENA":
                        // These two read the pass's price position, not the ticket's own
                        // PozycjaCennika, and stay blank without a Karnet.
                        wartosc = Karnet != null ? Karnet.PozycjaCennika.CenaBrutto.ToString("C2") : "";
                        break;
            case "POZYCJACENNIKA_CENA_DECIMAL":
                        wartosc = Karnet != null ? Karnet.PozycjaCennika.CenaBrutto.ToString("F2") : "";
                        break;
                    //część dotycząca biletu
            case "GODZ_SPRZEDAZY":
                // The sale time and date are taken from DataModyfikacji, the ticket's last
                // modification timestamp.
                wartosc = DataModyfikacji.ToString("HH:mm");
                break;
            case "DATA_SPRZEDAZY":
                wartosc = DataModyfikacji.ToString("yyyy-MM-dd");
                break;
            //część dotycząca terminu
            case "TERMIN":
                // The schedule, event, venue and location markers below require Termin, which the
                // constructor sets only when ter_id is above zero.
                wartosc = Termin.TerminOd.ToString("yyyy-MM-dd");
                break;
            case "TERMIN_DMY":
                wartosc = Termin.TerminOd.ToString("dd-MM-yyyy");
                break;
            case "TERMIN_DO":
                wartosc = Termin.TerminDo.ToString("yyyy-MM-dd");
                break;
            case "TERMIN_DO_DMY":
                wartosc = Termin.TerminDo.ToString("dd-MM-yyyy");
                break;
            case "TERMIN_ID":
                wartosc = Termin.Id.ToString();
                break;
            case "TERMIN_DZIEN_TYGODNIA":
                // "dddd" gives the full weekday name in the current culture, so the UPPER and
                // LOWER variants only change its case.
                wartosc = Termin.TerminOd.ToString("dddd");
                break;
            case "TERMIN_DZIEN_TYGODNIA_UPPER":
                wartosc = Termin.TerminOd.ToString("dddd").ToUpper();
                break;
            case "TERMIN_DZIEN_TYGODNIA_LOWER":
                wartosc = Termin.TerminOd.ToString("dddd").ToLower();
                break;
            case "TERMIN_STRING":
                wartosc = ParserZnacznikow.GetLine(Termin.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            case "TERMIN_TEXT":
                wartosc = ParserZnacznikow.GetLine(Termin.PolaDodatkowe.getText("text" + numerpola, "pl"), numerlinii);
                break;
           
            //część dotycząca czasu wydarzenia
            case "GODZ_ROZP":
                wartosc = Termin.TerminOd.ToString("HH:mm");
                break;
            case "GODZ_ZAK":
                wartosc = Termin.TerminDo.ToString("HH:mm");
                break;
            //część dotycząca wydarzeń
            case "WYDARZENIE":
                wartosc = Termin.Wydarzenie.Nazwa;
                break;
            case "WYDARZENIE_OPIS":
                wartosc = GetLine(Termin.Wydarzenie.Opis, numerlinii);
                break;
            case "WYDARZENIE_STRING":
                wartosc = ParserZnacznikow.GetLine(Termin.Wydarzenie.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            case "WYDARZENIE_TEXT":
                wartosc = ParserZnacznikow.GetLine(Termin.Wydarzenie.PolaDodatkowe.getString("text" + numerpola, "pl"), numerlinii);
                break;
            case "WYDARZENIE_GRUPA":
                wartosc = Termin.GrupaWydarzen.Nazwa;
                break;
            case "WYDARZENIE_GRUPA_OPIS":
                wartosc = GetLine(Termin.GrupaWydarzen.Opis, numerlinii);
                break;
            case "WYDARZENIE_GRUPA_STRING":
                wartosc = ParserZnacznikow.GetLine(Termin.GrupaWydarzen.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            //część dotycząca obiektów
            case "OBIEKT":
                wartosc = Termin.Obiekt.Nazwa;
                break;
            case "OBIEKT_OPIS":
                wartosc = GetLine(Termin.Obiekt.Opis, numerlinii);
                break;
            case "OBIEKT_STRING":
                wartosc = ParserZnacznikow.GetLine(Termin.Obiekt.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            //część dotycząca lokalizacji

            case "LOKALIZACJA_NAZWA":
                wartosc = Termin.Lokalizacja.Nazwa;
                break;
            case "LOKALIZACJA_NAZWADLAKLIENTA":
                wartosc = Termin.Lokalizacja.NazwaDlaKlienta;
                break;
            case "LOKALIZACJA_ADRES":
                wartosc = Termin.Lokalizacja.Adres;
                break;
            case "LOKALIZACJA_MIEJSCOWOSC":
                wartosc = Termin.Lokalizacja.Miejscowosc;
                break;
            case "LOKALIZACJA_OPIS":
                wartosc = GetLine(Termin.Lokalizacja.Opis, numerlinii);
                break;
            case "LOKALIZACJA_STRING":
                wartosc = ParserZnacznikow.GetLine(Termin.Lokalizacja.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            case "LOKALIZACJA_TEXT":
                wartosc = ParserZnacznikow.GetLine(Termin.Lokalizacja.PolaDodatkowe.getText("text" + numerpola, "pl"), numerlinii);
                break;
            case "NAZWA_GRUPY":
                // Yields null when the ticket has no seat group, and a null value skips trimming.
                wartosc = GrupaMiejsc?.Nazwa;
                break;

            //część dotycząca miejsca
            case "MIEJSCE":
                wartosc = Miejsce.MiejsceNumer.ToString();
                break;
            case "RZAD":
                wartosc = Miejsce.Rzad.ToString();
                break;
            case "SEKTOR":
                wartosc = Miejsce.Sektor.Nazwa;
                break;
            case "SEKTOR_STRING":
                wartosc = ParserZnacznikow.GetLine(Miejsce.Sektor.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            case "ETYKIETA":
                wartosc = Miejsce.Etykieta;
                break;
            case "MIEJSCE_ETYKIETA":
                wartosc = Miejsce.MiejsceText;
                break;
            case "RZAD_ETYKIETA":
                wartosc = Miejsce.RzadText;
                break;
            case "MIEJSCE_STRING":
                wartosc = ParserZnacznikow.GetLine(Miejsce.PolaDodatkowe.getString("string" + numerpola, "pl"), numerlinii);
                break;
            // dane uczestnika
            case "UPESEL":
                // The participant markers use ?. and yield null when the row had no participant.
                wartosc = Uczestnik?.Pesel;
                break;
            case "UIMIE":
                wartosc = Uczestnik?.Imie;
                break;
            case "UNAZWISKO":
                wartosc = Uczestnik?.Nazwisko;
                break;
            case "UIDZEWNETRZNE":
                wartosc = Uczestnik?.IdZewnetrzne;
                break;
        case "UPESEL_LUB_IDZEWNETRZNE":
                    // PESEL wins when it is non-empty; otherwise the external id is used, so an
                    // empty Pesel with IdZewnetrzne "A17" gives "A17".
                    if (!string.IsNullOrEmpty(Uczestnik?.Pesel))
                    {
                        wartosc = Uczestnik.Pesel;
                    }
                    else
                    {
                        wartosc = Uczestnik?.IdZewnetrzne;
                    }
                    break;
            case "UPESEL_LUB_DOKUMENT":
                    if (!string.IsNullOrEmpty(Uczestnik?.Pesel))
                    {
                        wartosc = Uczestnik.Pesel;
                    }
                    else
                    {
                        wartosc = Uczestnik?.NumerDokumentu;
                    }
                    break;
            default:
            // Returns directly, so values from the shared parser bypass the max_len trimming
            // below.
            return ParserZnacznikow.podmienZnacznik(this, m);
        }
        // Trims only when max_len is positive and the value is longer: max_len 3 turns "12345"
        // into "123", while "12" is returned unchanged.
        if (max_len > 0 && wartosc != null)
        {
            if ((max_len < wartosc.Length))
            {
                return wartosc.Substring(0, max_len);
            }
        }

        return wartosc;
    }
    }
}
