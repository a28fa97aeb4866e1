/*
 * Builds a document listing report. The report offers a catalogue of columns, including three
 * amount columns for each VAT rate, along with default columns, sort options and standard filter
 * groups. wykonajZapytanie builds a single query over documents. It adds buyer, recipient and
 * client fields, each masked with '*****' under DaneOsobowe.CzyPole, and applies the filters and
 * the sort order. When the user picked any per-rate column, a per-document VAT JSON object is
 * selected, and an outer query unpacks it into vat_/netto_/brutto_ columns. The final SQL runs
 * against the "master" connection and its DataSet is returned.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    /// <summary>
    /// Report class; the base class KlasaRaportuBase supplies the option flags, filter groups, join
    /// helpers and SortSQL used below.
    /// </summary>
    public class Dokumentow : KlasaRaportuBase
    {


        /// <summary>
        /// Metoda zwraca listę wszystkich kolumn w jakich wyświetlany może być raport
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            // Fixed columns come first; the version-dependent JPK column and the per-rate VAT
            // columns are appended after them, so their positions depend on the database version
            // and on how many VAT rates exist.
            List<Kolumna> kolumny = new List<Kolumna> {
              new Kolumna
              {
                 // Two columns read dok_datautworzenia: this one shows the date, the next one the
                 // time. They differ only by Name and Format, so Name is what tells them apart.
                 Name = "dok_datautworzenia",
                 Header = "{data_wystawienia}".Translate("Data wystawienia"),
                 DataField = "dok_datautworzenia",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.DateTime,
                 Format = XR_BaseRaport.DATE_FORMAT,
                 Width = 80,
                 TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
              },
              new Kolumna
              {
                 Name = "godzina_wystawiania",
                 Header = "{godzina}".Translate("Godzina"),
                 DataField = "dok_datautworzenia",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.DateTime,
                 Format = XR_BaseRaport.TIME_FORMAT,
                 Width = 60,
                 TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
              },
              new Kolumna
              {
                 Header = "{data_obow_podat}".Translate("Data obow. podat."),
                 DataField = "dok_dataobowiazkupodatkowego",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.DateTime,
                 Format = XR_BaseRaport.DATETIME_FORMAT,
                 Width = 110,
                 TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
              },
              new Kolumna
              {

                 Header = "{typ}".Translate("Typ"),
                 DataField = "dot_skrot",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 40
              },
              new Kolumna
              {

                 Header = "{numer}".Translate("Numer"),
                 DataField = "dok_numerpelny",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{forma_platnosci}".Translate("Forma płatności"),
                 DataField = "dof_nazwa",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 75
              },
              new Kolumna
              {

                 Header = "{kasjer}".Translate("Kasjer"),
                  DisplayName="{kasjer_skrot}".Translate("Kasjer skrót"),
                 DataField = "pra_symbol",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 40
              },
              new Kolumna
              {

                 Header = "{kasjer}".Translate("Kasjer"),
                  DisplayName="{kasjer}".Translate("Kasjer"),
                 DataField = "pra_imienazwisko",
                 Expression = "pra_imie+' '+pra_nazwisko",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 80
              },
               new Kolumna
              {

                 Header = "{stanowisko}".Translate("Stanowisko"),
                  DisplayName="{stanowisko}".Translate("Stanowisko"),
                 DataField = "stn_nazwa",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 90
              },
              new Kolumna
              {

                 Header = "{nabywca}".Translate("Nabywca"),
                 DataField = "nabywca_nazwa",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                  WidthAuto = true
              },
              new Kolumna
              {

                 Header = "{nabywca_adres}".Translate("Nabywca - adres"),
                 DataField = "nabywca_adres",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{nabywca_miejscowosc}".Translate("Nabywca - miejscowość"),
                 DataField = "nabywca_miejscowosc",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{nabywca_kraj}".Translate("Nabywca - kraj"),
                 DataField = "nabywca_kraj",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 70
              },
              new Kolumna
              {

                 Header = "{nabywca_kod}".Translate("Nabywca - kod"),
                 DataField = "nabywca_kodpocztowy",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 50
              },
              new Kolumna
              {

                 Header = "{nabywca_nip}".Translate("Nabywca - NIP"),
                 DataField = "nabywca_NIP",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 70
              },
              new Kolumna
              {

                 Header = "{odbiorca}".Translate("Odbiorca"),
                 DataField = "odbiorca_nazwa",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                  WidthAuto = true
              },
              new Kolumna
              {

                 Header = "{odbiorca_adres}".Translate("Odbiorca - adres"),
                 DataField = "odbiorca_adres",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{odbiorca_miejscowosc}".Translate("Odbiorca - miejscowość"),
                 DataField = "odbiorca_miejscowosc",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{odbiorca_kraj}".Translate("Odbiorca - kraj"),
                 DataField = "odbiorca_kraj",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 70
              },
              new Kolumna
              {

                 Header = "{odbiorca_kod}".Translate("Odbiorca - kod"),
                 DataField = "odbiorca_kodpocztowy",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 50
              },
              new Kolumna
              {

                 Header = "{klient}".Translate("Klient"),
                 DataField = "klient_nazwa",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                  WidthAuto = true
              },
              new Kolumna
              {

                 Header = "{klient_adres}".Translate("Klient - adres"),
                 DataField = "klient_adres",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{klient_miejscowosc}".Translate("Klient - miejscowość"),
                 DataField = "klient_miejscowosc",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 100
              },
              new Kolumna
              {

                 Header = "{klient_kraj}".Translate("Klient - kraj"),
                 DataField = "klient_kraj",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 70
              },
              new Kolumna
              {

                 Header = "{klient_kod}".Translate("Klient - kod"),
                 DataField = "klient_kodpocztowy",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 50
              },
              new Kolumna
              {

                 Header = "{wart_brutto}".Translate("Wart. brutto"),
                 DataField = "dok_wartoscbrutto",
                 Typ = Kolumna_Typ.DANE,
                 AllowSummary= true,
                 DataType = FieldType.Decimal,
                 Format = XR_BaseRaport.MONEY_FORMAT,
                 Width = 80
              },
                              new Kolumna
              {

                 Header = "{wart_netto}".Translate("Wart. netto"),
                 DataField = "dok_wartoscnetto",
                 Typ = Kolumna_Typ.DANE,
                 AllowSummary= true,
                 DataType = FieldType.Decimal,
                 Format = XR_BaseRaport.MONEY_FORMAT,
                 Width = 80
              },
                                              new Kolumna
              {

                 Header = "{wart_vat}".Translate("Wart. vat"),
                 DataField = "dok_wartoscvat",
                 Typ = Kolumna_Typ.DANE,
                 AllowSummary= true,
                 DataType = FieldType.Decimal,
                 Format = XR_BaseRaport.MONEY_FORMAT,
                 Width = 80
              },
              new Kolumna
              {

                 Header = "{bilans_brutton}".Translate("Bilans brutto"),
                 DataField = "dok_bilans",
                 Typ = Kolumna_Typ.DANE,
                 AllowSummary= true,
                 DataType = FieldType.Decimal,
                 Format = XR_BaseRaport.MONEY_FORMAT,
                 Width = 80
              },
                new Kolumna
              {

                 Header = "{paragon_nip}".Translate("Paragon - NIP"),
                 DataField = "dok_paragon_nip_wartosc",
                 Typ = Kolumna_Typ.DANE,
                 DataType = FieldType.String,
                 Width = 90
              },
                new Kolumna
              {

                 Header = "{termin_platnosci}".Translate("Termin płatności"),
                 DataField = "dok_terminplatnosci",
                 Typ = Kolumna_Typ.DANE,
                  DataType = FieldType.DateTime,
                 Format = XR_BaseRaport.DATE_FORMAT,
                  Width = 80,
                 TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
              }



            };

            //jeżeli baza obsługuje kody JPK, dodaj kolumnę z kodami
            if (WersjaBazy.CheckMinimumVersion(70, 1))
            {
                // Only offered when the database is at least version 70.1. wykonajZapytanie
                // repeats the same check before it adds the dokument_kody_jpk subquery, so the
                // column is never listed without a matching select.
                kolumny.Add(new Kolumna
                {

                    Header = "{kody_jpk}".Translate("Kody JPK"),
                    DataField = "dokument_kody_jpk",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 90
                });

            }

            //tworzymy kolumny dla stawek vat
            foreach (StawkaVAT stawka in StawkaVAT.GetData(new DBFilterData {  }))
            {
                // Three columns per rate, with DataField built from the rate Id. A rate with Id 3
                // gives vat_3, netto_3 and brutto_3, which are exactly the aliases the outer query
                // in wykonajZapytanie produces. The header is the translated prefix followed by
                // the rate name.
                kolumny.Add(new Kolumna
                {

                    Header = "{wart_vat_}".Translate("Wart. Vat ") + stawka.Nazwa,
                    DataField = "vat_" + stawka.Id,
                    AllowSummary = true,
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 50,
                    TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                });

                // Net amount column for this rate; its name must keep the netto_ prefix, because
                // wykonajZapytanie decides whether to add the VAT subquery by that prefix.
                kolumny.Add(new Kolumna
                {

                    Header = "{wart_netto_}".Translate("Wart. Netto ") + stawka.Nazwa,
                    DataField = "netto_" + stawka.Id,
                    AllowSummary = true,
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 50,
                    TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                });
                // Gross amount column for this rate; the brutto_ prefix plays the same part in
                // wykonajZapytanie.
                kolumny.Add(new Kolumna
                {

                    Header = "{wart_brutto_}".Translate("Wart. Brutto ") + stawka.Nazwa,
                    DataField = "brutto_" + stawka.Id,
                    AllowSummary = true,
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width = 50,
                    TextAlign = DevExpress.XtraPrinting.TextAlignment.MiddleRight,
                });

            }





            // With no VAT rates in the database, only the fixed columns and the optional JPK
            // column are returned.
            return kolumny;
        }


        /// <summary>
        /// The entries are DataField values from GetKolumny; the date entry also matches that
        /// column's Name, so the date column is chosen and not the time column.
        /// </summary>
        public override List<String> GetDomyslneKolumny()
        {
            return new List<string> { "dok_datautworzenia", "dot_skrot", "dok_numerpelny", "dof_nazwa", "pra_symbol", "nabywca_nazwa", "dok_wartoscbrutto", "dok_bilans" };
        }

        /// <summary>
        /// Each SQL value is a raw ORDER BY fragment. wykonajZapytanie appends SortSQL verbatim,
        /// and falls back to dok_datautworzenia DESC when SortSQL is empty.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption> {
            new SortOption{ Name="{data}".Translate("Data"), SQL="dok_datautworzenia"},
            new SortOption{ Name="{data_malejaco}".Translate("Data (malejąco)"), SQL="dok_datautworzenia DESC"},

            new SortOption{ Name="{wartosc_brutto}".Translate("Wartość brutto"), SQL="dok_wartoscbrutto"},
            new SortOption{ Name="{wartosc_brutto_malejaco}".Translate("Wartość brutto (malejąco)"), SQL="dok_wartoscbrutto DESC"}

            };
        }

        /// <summary>
        /// Tworzy części zapytania z filtrów zdefiniowanych w danym raporcie
        /// </summary>
        public virtual List<String> getQueryPartsFromFilters()
        {
            // Returns no named parts here, so FilterPart sends every filter condition to the WHERE
            // clause; a subclass can override this to route chosen keys into named query parts
            // instead.
            return new List<string> { };
        }

        /// <summary>
        /// Enables the column and sort options, then registers filter groups for the document and
        /// for its buyer, seller, recipient and client.
        /// </summary>
        public Dokumentow()
        {
            // Lets the user choose columns; the choice reaches wykonajZapytanie through
            // WydrukParams["kolumny"].
            OptionKolumny = true;
            // Lets the user choose an order from GetOpcjeSortowania.
            OptionSortowanie = true;
            // Registers the standard filter group for the document itself.
            AddStandardFilterGroup("dokument");
            // Registers the standard filter group for the buyer.
            AddStandardFilterGroup("dokumentnabywca");
            // Registers the standard filter group for the seller.
            AddStandardFilterGroup("dokumentsprzedawca");
            // Registers the standard filter group for the recipient.
            AddStandardFilterGroup("dokumentodbiorca");
            // Registers the standard filter group for the client.
            AddStandardFilterGroup("dokumentklient");
        }

        /// <summary>
        /// Moves the filter into the builder in two passes: SQL conditions first, then parameter
        /// values. It must run after the joins are added, because the conditions refer to joined
        /// tables.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Registers every named part with the default text 1=1, so a part that no filter fills
            // still gives a condition that is always true.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            // Each entry pairs a key with an SQL condition.
            foreach (KeyValuePair<string, string> f in filtr.SQL)
            {
                // getQueryPartsFromFilters is called again for each entry, so an override must
                // return the same names every time.
                if (getQueryPartsFromFilters().Contains(f.Key))
                {
                    // A key that names a registered part replaces that part's 1=1 default with the
                    // condition.
                    querybuilder.SetQueryPart(f.Key, f.Value);
                }
                else
                {
                    // Any other key is added to the WHERE clause; with the empty list returned
                    // here, every entry takes this path.
                    querybuilder.AppendWhere(f.Value);
                }
            }

            // Parameters are added after all conditions, which refer to them by name.
            foreach (KeyValuePair<string, object> param in filtr.DBParams)
            {
                // AddStandardQueryParam adds each parameter to the builder by name.
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }
        }
        /// <summary>
        /// Wykonuje zapytanie do bazy danych
        /// </summary>
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            // The base implementation runs before the builder is created.
            base.wykonajZapytanie(filtr);

            DBQueryBuilder query = new DBQueryBuilder();
            // Splits the generated SQL across lines.
            query.UseNewLine = true;
            // Takes every column of the joined tables; the named aliases below add to these.
            query.AppendSelect("*");
            // Personal fields follow one pattern. When DaneOsobowe.CzyPole is true for the field,
            // rows whose party has kon_ograniczenieprzetwarzania set get '*****'. When it is
            // false, the raw value is selected.
            query.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_nazwa END" : "dokument_kontrahent_dane.kod_nazwa") + " as nabywca_nazwa");
            query.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_adres END" : "dokument_kontrahent_dane.kod_adres") + " as nabywca_adres");
            query.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_miejscowosc END" : "dokument_kontrahent_dane.kod_miejscowosc") + " as nabywca_miejscowosc");
            query.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_kod END" : "dokument_kontrahent_dane.kod_kod") + " as nabywca_kodpocztowy");
            query.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_kraj.kra_nazwa END" : "dokument_kontrahent_kraj.kra_nazwa") + " as nabywca_kraj");
            query.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent.kon_email END" : "dokument_kontrahent.kon_email") + " as nabywca_email");
            // The phone column prefers the mobile number and falls back to the landline through
            // COALESCE. It is masked when either phone field is flagged.
            query.AppendSelect((DaneOsobowe.CzyPole("Telefon") || DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(dokument_kontrahent.kon_telefonkomorkowy,dokument_kontrahent.kon_telefon) END" : "COALESCE(dokument_kontrahent.kon_telefonkomorkowy,dokument_kontrahent.kon_telefon)") + " as nabywca_telefon");
            // The NIP column is taken straight from dokument_kontrahent_dane with no CASE around
            // it.
            query.AppendSelect("dokument_kontrahent_dane.kod_nip as nabywca_NIP");
            //odbiorca
            query.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_nazwa END" : "dokument_odbiorca_dane.kod_nazwa") + " as odbiorca_nazwa");
            query.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_adres END" : "dokument_odbiorca_dane.kod_adres") + " as odbiorca_adres");
            query.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_miejscowosc END" : "dokument_odbiorca_dane.kod_miejscowosc") + " as odbiorca_miejscowosc");
            query.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_kod END" : "dokument_odbiorca_dane.kod_kod") + " as odbiorca_kodpocztowy");
            query.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_kraj.kra_nazwa END" : "dokument_odbiorca_kraj.kra_nazwa") + " as odbiorca_kraj");
            query.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca.kon_email END" : "dokument_odbiorca.kon_email") + " as odbiorca_email");
            query.AppendSelect((DaneOsobowe.CzyPole("Telefon") || DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(dokument_odbiorca.kon_telefonkomorkowy,dokument_odbiorca.kon_telefon) END" : "COALESCE(dokument_odbiorca.kon_telefonkomorkowy,dokument_odbiorca.kon_telefon)") + " as odbiorca_telefon");
            //klient
            query.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_nazwa END" : "dokument_klient_dane.kod_nazwa") + " as klient_nazwa");
            query.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_adres END" : "dokument_klient_dane.kod_adres") + " as klient_adres");
            query.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_miejscowosc END" : "dokument_klient_dane.kod_miejscowosc") + " as klient_miejscowosc");
            query.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_kod END" : "dokument_klient_dane.kod_kod") + " as klient_kodpocztowy");
            query.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_kraj.kra_nazwa END" : "dokument_klient_kraj.kra_nazwa") + " as klient_kraj");
            query.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient.kon_email END" : "dokument_klient.kon_email") + " as klient_email");
            query.AppendSelect((DaneOsobowe.CzyPole("Telefon") || DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(dokument_klient.kon_telefonkomorkowy,dokument_klient.kon_telefon) END" : "COALESCE(dokument_klient.kon_telefonkomorkowy,dokument_klient.kon_telefon)") + " as klient_telefon");

            // The cast gives null if the entry is not a List<String>, and the Contains and Where
            // calls below would then throw. This list drives two optional selects below. The first
            // is the JPK code subquery, added only for version 70.1 or later and only when
            // dokument_kody_jpk is chosen. The second is the vat subquery, added when any
            // vat_/netto_/brutto_ column is chosen. It builds, per document, a JSON object keyed
            // by sta_id text, each value holding brutto, netto and vat.
            List<String> columns = filtr.WydrukParams["kolumny"] as List<String>;
            //sprawdzamy czy dla bazy została ustawiona JPK i czy uzytkownik wyswietla kolumne o kodach jpk
            if(WersjaBazy.CheckMinimumVersion(70,1) && columns.Contains("dokument_kody_jpk")) { query.AppendSelect(" (SELECT array_to_string(array_agg(jko_nazwa),',') FROM t_jpk_kody WHERE jko_id =ANY(dok_jpk_kody)) as dokument_kody_jpk"); }

            //sprawdzamy czy przekazano kolumny dla vat
            if (columns.Where(k => k.StartsWith("vat_") || k.StartsWith("netto_") || k.StartsWith("brutto_")).Count() > 0)
            {
                //łączymy tabelę ze stawkami vat
                query.AppendSelect(@"(SELECT json_object_agg(sta_id::TEXT,  json_build_object('brutto', wartoscbrutto,'netto', wartoscnetto,'vat', wartoscvat)) vat
FROM v_dokumentystawkivat
WHERE dop_iddokumentu = dok_id
group by dop_iddokumentu) as vat");
            }

            // dokument is the FROM table. The three party tables are LEFT joined, so a document
            // without a buyer, recipient or client is still returned, with nulls in those fields.
            AppendStandardJoin(query, "dokument", JOIN_TYPE.FROM, "");
            // LEFT join for the buyer, the source of the nabywca_ fields.
            AppendStandardJoin(query, "dokument_kontrahent", JOIN_TYPE.LEFT , "");
            // LEFT join for the recipient, the source of the odbiorca_ fields.
            AppendStandardJoin(query, "dokument_odbiorca", JOIN_TYPE.LEFT , "");
            // LEFT join for the client, the source of the klient_ fields.
            AppendStandardJoin(query, "dokument_klient", JOIN_TYPE.LEFT , "");


            // Filters are applied to this inner query. When it is wrapped below, the filtering has
            // already happened inside the subquery.
            FilterPart(query, filtr);
     
            // With no sort chosen, the newest documents come first.
            if (String.IsNullOrEmpty(SortSQL))
                query.AppendOrderBy("dok_datautworzenia DESC");
            else
                query.AppendOrderBy(SortSQL);

            //jeżeli zaznaczono jakieś kolumny od stawek vat
            if (columns.Where(k => k.StartsWith("vat_") || k.StartsWith("netto_") || k.StartsWith("brutto_")).Count() > 0)
            {
                // The per-rate columns are built in an outer query over the finished inner query,
                // aliased pod, because they read the vat JSON column that the inner select
                // produces.
                DBQueryBuilder wrapquery = new DBQueryBuilder();
                // Keeps every inner column, including the raw vat JSON, next to the unpacked
                // amounts.
                wrapquery.AppendSelect("*");
                
                // Adds three columns for every rate in the database, not just the chosen ones. The
                // rate list is read again here, so it has to match the one GetKolumny used for the
                // names to line up.
                foreach (StawkaVAT stawka in StawkaVAT.GetData(new DBFilterData { }))
                {
                    // Reads vat->'<Id>'->'vat' and turns it into a number; a document with no row
                    // for that rate gets 0. For example, with a vat value of
                    // {"3":{"brutto":123,"netto":100,"vat":23}}, rate 3 gives vat_3=23 and rate 5
                    // gives vat_5=0.
                    wrapquery.AppendSelect("COALESCE(f_json_tonumeric(vat->'" + stawka.Id + "'->'vat'),0) as vat_" + stawka.Id );
                    // Same lookup for the gross amount; in the example brutto_3=123.
                    wrapquery.AppendSelect("COALESCE(f_json_tonumeric(vat->'" + stawka.Id + "'->'brutto'),0) as brutto_" + stawka.Id);
                    // Same lookup for the net amount; in the example netto_3=100.
                    wrapquery.AppendSelect("COALESCE(f_json_tonumeric(vat->'" + stawka.Id + "'->'netto'),0) as netto_" + stawka.Id);
                }

                // The inner query, with its joins, filters and ORDER BY, becomes the FROM source
                // of the outer one.
                wrapquery.AppendFrom("(" + query.GetQuery(false)+") as pod");
                // From here on query is the outer query, so the SQL built below is the wrapped
                // one.
                query = wrapquery;
            }


            // Builds the SQL from whichever builder query now holds: the inner one alone, or the
            // wrapped one.
            String sqlQuery = query.GetQuery(false);
            // Runs the SQL on the "master" connection and blocks on Result until the query
            // finishes.
            return (DataSet)iDB.instance.Query(sqlQuery, "master").Result;
        }
    }
}
