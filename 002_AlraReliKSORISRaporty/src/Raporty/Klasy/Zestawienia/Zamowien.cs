/*
 * Builds the order listing report: GetKolumny defines every selectable column, GetDomyslneKolumny
 * picks the default subset by DataField, and wykonajZapytanie builds and runs the query whose
 * result those columns read. The constructor registers filters in two sets. Ordinary filters put
 * their SQL into the outer WHERE. The six groups kept in _FiltryPodzapytanie fill placeholders
 * inside a subquery over ticket positions and terms. wykonajZapytanie joins that subquery only
 * when one of its filters is in use, then FilterPart places every filter's SQL and parameters.
 * Buyer, receiver and client contact fields can be masked per field, depending on DaneOsobowe
 * settings.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.Tools.Extensions;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    /// <summary>
    /// getQueryPartsFromFilters and FilterPart are virtual, so a derived report can change which
    /// filter keys go into the subquery and how filter SQL is placed.
    /// </summary>
    public class Zamowien : KlasaRaportuBase
    {
        public override List<Kolumna> GetKolumny()
        {
            // Each DataField names a column of the query result, either an explicit alias from
            // wykonajZapytanie or a column brought in by SELECT *, and other code such as the
            // "kolumny" print parameter refers to columns by that name. The status column's
            // Expression checks dok_anulowany first, so a cancelled order shows 'Anulowany'
            // whatever its dok_status. Otherwise status 0 gives 'Spłacone' or 'Niezrealizowane'
            // depending on dok_splacone, 1 gives 'Zrealizowane', 2 gives 'Odebrane', and any other
            // value gives '-'.
            return new List<Kolumna>()
            {
                new Kolumna() { Header = "{data_wystawienia}".Translate("Data wystawienia"), DataField = "dok_datautworzenia", Typ = Kolumna_Typ.DANE, DataType = FieldType.DateTime, Format = XR_BaseRaport.DATETIME_FORMAT, Width = 80},
                new Kolumna() { Header = "{termin_platnosci}".Translate("Termin płatności"), DataField = "dok_terminplatnosci", Typ = Kolumna_Typ.DANE, DataType = FieldType.DateTime, Format = XR_BaseRaport.DATETIME_FORMAT, Width = 80},
                new Kolumna() { Header = "{numer}".Translate("Numer"), DataField = "dok_numerpelny", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{status}".Translate("Status"), DataField = "status", Expression = "Iif([dok_anulowany]==true,'Anulowany',Iif([dok_status]==0,Iif([dok_splacone]==true,'Spłacone','Niezrealizowane'),Iif([dok_status]==1,'Zrealizowane',Iif([dok_status]==2,'Odebrane','-'))))", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 120 },
                new Kolumna() { Header = "{uwagi}".Translate("Uwagi"), DataField = "dok_komentarz", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 200},

                new Kolumna() { Header = "{nabywca}".Translate("Nabywca"), DataField = "nabywca_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true},
                new Kolumna() { Header = "{nabywca_adres}".Translate("Nabywca - adres"), DataField = "nabywca_adres", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{nabywca_miejscowosc}".Translate("Nabywca - miejscowość"), DataField = "nabywca_miejscowosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{nabywca_kod_poczt}".Translate("Nabywca - kod poczt."), DataField = "nabywca_kodpocztowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50 },
                new Kolumna() { Header = "{nabywca_kraj}".Translate("Nabywca - kraj"), DataField = "nabywca_kraj", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 70 },
                new Kolumna() { Header = "{nabywca_email}".Translate("Nabywca - email"), DataField = "nabywca_email", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{nabywca_telefon}".Translate("Nabywca - telefon"), DataField = "nabywca_telefon", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },

                new Kolumna() { Header = "{odbiorca}".Translate("Odbiorca"), DataField = "odbiorca_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true},
                new Kolumna() { Header = "{odbiorca_adres}".Translate("Odbiorca - adres"), DataField = "odbiorca_adres", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{odbiorca_miejscowosc}".Translate("Odbiorca - miejscowość"), DataField = "odbiorca_miejscowosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{odbiorca_kod_poczt}".Translate("Odbiorca - kod poczt."), DataField = "odbiorca_kodpocztowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50 },
                new Kolumna() { Header = "{odbiorca_kraj}".Translate("Odbiorca - kraj"), DataField = "odbiorca_kraj", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 70 },
                new Kolumna() { Header = "{odbiorca_email}".Translate("Odbiorca - email"), DataField = "odbiorca_email", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{odbiorca_telefon}".Translate("Odbiorca - telefon"), DataField = "odbiorca_telefon", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },

                new Kolumna() { Header = "{klient}".Translate("Klient"), DataField = "klient_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true},
                new Kolumna() { Header = "{klient_adres}".Translate("Klient - adres"), DataField = "klient_adres", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{klient_miejscowosc}".Translate("Klient - miejscowość"), DataField = "klient_miejscowosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{klient_kod_poczt}".Translate("Klient - kod poczt."), DataField = "klient_kodpocztowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50 },
                new Kolumna() { Header = "{klient_kraj}".Translate("Klient - kraj"), DataField = "klient_kraj", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 70 },
                new Kolumna() { Header = "{klient_email}".Translate("Klient - email"), DataField = "klient_email", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{klient_telefon}".Translate("Klient - telefon"), DataField = "klient_telefon", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },

                new Kolumna() { Header = "{kategoria}".Translate("Kategoria"), DataField = "dka_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 70 },

                new Kolumna() { Header = "{sposob_dostawy}".Translate("Sposób dostawy"), DataField = "sdo_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 70 },

                new Kolumna() { Header = "{punkt_odbioru}".Translate("Punkt odbioru"), DataField = "dok_punktodbioru", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 80 },

                new Kolumna() { Header = "{adres_dostawy}".Translate("Adres dostawy"), DataField = "adresdostawy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150 },

                new Kolumna() { Header = "{dostawa_nazwa}".Translate("Dostawa - Nazwa"), DataField = "adresdostawy_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150 },
                new Kolumna() { Header = "{dostawa_ulica}".Translate("Dostawa - Ulica"), DataField = "ado_ulica", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150 },
                new Kolumna() { Header = "{dostawa_miejscowosc}".Translate("Dostawa - Miejscowosc"), DataField = "ado_miejscowosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100 },
                new Kolumna() { Header = "{dostawa_kod}".Translate("Dostawa - Kod"), DataField = "ado_kod", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50 },
                new Kolumna() { Header = "{dostawa_email}".Translate("Dostawa - Email"), DataField = "ado_email", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150 },
                new Kolumna() { Header = "{dostawa_telefon}".Translate("Dostawa - Telefon"), DataField = "ado_telefon", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50 },
                new Kolumna() { Header = "{dostawa_uwagi}".Translate("Dostawa - Uwagi"), DataField = "ado_uwagi", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150 },

                new Kolumna() { Header = "{dokument_sprzedazy}".Translate("Dokument sprzedaży"), DataField = "sprzedaz_numerpelny", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 140 },
                
                new Kolumna() { Header = "{wartosc}".Translate("Wartość"), DataField="dok_wartoscbrutto", Typ = Kolumna_Typ.DANE, AllowSummary = true, DataType = FieldType.Decimal, Format = XR_BaseRaport.MONEY_FORMAT, Width = 80 },


            };
        }

        /// <summary>
        /// These entries are DataField values, not headers, and each one matches an entry in
        /// GetKolumny.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>() {
                "dok_datautworzenia",
                "dok_terminplatnosci",
                "dok_numerpelny",
                "status",
                "nabywca_nazwa",
                "sdo_nazwa",
                "dok_wartoscbrutto"
            };
        }

        /// <summary>
        /// Keys are filter names whose SQL goes into the subquery in wykonajZapytanie rather than
        /// into the outer WHERE. Each key also appears in the subquery text as a placeholder of the
        /// form $$$key$$$.
        /// </summary>
        protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();
        /// <summary>
        /// Returns a new list on each call, so FilterPart and wykonajZapytanie work from a snapshot
        /// of the keys present at that moment.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return _FiltryPodzapytanie.Keys.ToList();
        }

        /// <summary>
        /// Registration order decides which set a filter lands in. Groups added without a
        /// dictionary go to the ordinary set. Groups added with _FiltryPodzapytanie are only
        /// collected, and AddFiltry at the end registers them.
        /// </summary>
        public Zamowien()
        {
            //Kolumny
            OptionKolumny = true;
            //Filtry
            AddStandardFilterGroup("dokument");
            // Order status and order category filters act on the document row itself, so they stay
            // in the outer query.
            AddStandardFilter("zamowienie_status_realizacji");
            AddStandardFilter("zamowienie_kategoria");

            // Buyer, receiver and client filter groups also stay outer; the outer query LEFT JOINs
            // the matching party tables.
            AddStandardFilterGroup("dokumentnabywca");
            AddStandardFilterGroup("dokumentodbiorca");
            AddStandardFilterGroup("dokumentklient");

            // These groups depend on data reached only through ticket positions and terms, which
            // exist only in the subquery, so they are kept as placeholders there.
            AddStandardFilterGroup(_FiltryPodzapytanie, "termin");
            AddStandardFilterGroup(_FiltryPodzapytanie, "wydarzenie");
            AddStandardFilterGroup(_FiltryPodzapytanie, "lokalizacja");
            AddStandardFilterGroup(_FiltryPodzapytanie, "obiekt");
            AddStandardFilterGroup(_FiltryPodzapytanie, "grupawydarzen");
            AddStandardFilterGroup(_FiltryPodzapytanie, "organizator");
            // Must come after the dictionary is filled; groups added to it later would not be
            // registered as filters.
            AddFiltry(_FiltryPodzapytanie);
        }

        /// <summary>
        /// Applies to querybuilder only after the subquery text has been joined into it, so
        /// placeholder keys inside the embedded subquery are resolved on the outer builder.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Every subquery key first gets the condition "1=1", so a placeholder whose filter is
            // not in use still becomes a condition that matches every row.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            // Example: with filtr.SQL holding a "termin" entry and a "zamowienie_kategoria" entry,
            // the first replaces the "termin" placeholder's 1=1 and the second is appended to the
            // outer WHERE.
            foreach (var fs in filtr.SQL)
            {
                if (getQueryPartsFromFilters().Contains(fs.Key))
                {
                    querybuilder.SetQueryPart(fs.Key, fs.Value);
                }
                else
                {
                    // Any key that is not a subquery key is ANDed into the outer WHERE as is,
                    // regardless of which builder produced the placeholder list.
                    querybuilder.AppendWhere(fs.Value);
                }
            }

            // Parameter values are added separately from the SQL text, for whichever placeholders
            // or WHERE fragments refer to them.
            foreach (var dbp in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, dbp.Key, dbp.Value);
            }
        }

        /// <summary>
        /// Builds two queries. main returns the distinct ids of documents that have ticket
        /// positions meeting the subquery filters. dbquery selects the full document rows, the
        /// masked party data and the delivery address text, and it is restricted by main only when
        /// needed.
        /// </summary>
        public override System.Data.DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);
            // Used only as SQL text embedded in dbquery; it is never executed on its own.
            DBQueryBuilder main = new DBQueryBuilder();
            main.UseNewLine = true;

            // DISTINCT is needed because one document can have many positions and tickets; without
            // it the INNER JOIN on id_dokumentu would repeat document rows.
            main.AppendSelect("DISTINCT dok_id as id_dokumentu");
            main.AppendFrom("t_dokumentypozycje");

            // The INNER joins mean only documents with at least one ticket position linked to a
            // term can appear in the subquery.
            main.AppendJoin("INNER JOIN t_dokumentypozycjebilety ON dpb_idpozycjidokumentu = dop_id");
            AppendStandardJoin(main, "dokument", JOIN_TYPE.INNER, "dop_iddokumentu = dok_id");
            AppendStandardJoin(main, "termin", JOIN_TYPE.INNER, "dpb_idterminu = ter_id");

            // One placeholder per subquery key. FilterPart later turns each one into either the
            // filter's SQL or 1=1.
            foreach (var ge in _FiltryPodzapytanie.Keys)
            {
                main.AppendWhere($"$$${ge}$$$");
            }

            // The same document type condition is repeated in the outer query at 202.
            main.AppendWhere("dok_idtypudokumentu = 4");

            DBQueryBuilder dbquery = new DBQueryBuilder();
            dbquery.UseNewLine = true;
            // SELECT * supplies most DataField columns straight from the joined tables; the
            // aliases below add computed columns.
            dbquery.AppendSelect("*");
            // Gives the raw status number under the name "status", the DataField of the status
            // column.
            dbquery.AppendSelect("dok_status as status ");
            // When DaneOsobowe.CzyPole is true for a field, a party whose
            // kon_ograniczenieprzetwarzania is not null gets '*****' instead of the value. When it
            // is false, the value is selected unchanged for every party.
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_nazwa END" : "dokument_kontrahent_dane.kod_nazwa") + " as nabywca_nazwa");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_adres END" : "dokument_kontrahent_dane.kod_adres") + " as nabywca_adres");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_miejscowosc END" : "dokument_kontrahent_dane.kod_miejscowosc") + " as nabywca_miejscowosc");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_dane.kod_kod END" : "dokument_kontrahent_dane.kod_kod") + " as nabywca_kodpocztowy");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent_kraj.kra_nazwa END" : "dokument_kontrahent_kraj.kra_nazwa") + " as nabywca_kraj");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_kontrahent.kon_email END" : "dokument_kontrahent.kon_email") + " as nabywca_email");
            // The bool results are turned into text and compared with "True", so masking applies
            // when either Telefon or TelefonKomorkowy is enabled. COALESCE returns the mobile
            // number and falls back to kon_telefon only when the mobile is null.
            dbquery.AppendSelect(($"{DaneOsobowe.CzyPole("Telefon")}" == "True" || $"{DaneOsobowe.CzyPole("TelefonKomorkowy")}" == "True" ? "CASE WHEN dokument_kontrahent.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(dokument_kontrahent.kon_telefonkomorkowy,dokument_kontrahent.kon_telefon) END" : "COALESCE(dokument_kontrahent.kon_telefonkomorkowy,dokument_kontrahent.kon_telefon)") + " as nabywca_telefon");
   
            // Same per-field masking as for the buyer, but the restriction flag is read from the
            // receiver's own contractor row.
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_nazwa END" : "dokument_odbiorca_dane.kod_nazwa") + " as odbiorca_nazwa");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_adres END" : "dokument_odbiorca_dane.kod_adres") + " as odbiorca_adres");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_miejscowosc END" : "dokument_odbiorca_dane.kod_miejscowosc") + " as odbiorca_miejscowosc");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_dane.kod_kod END" : "dokument_odbiorca_dane.kod_kod") + " as odbiorca_kodpocztowy");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca_kraj.kra_nazwa END" : "dokument_odbiorca_kraj.kra_nazwa") + " as odbiorca_kraj");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_odbiorca.kon_email END" : "dokument_odbiorca.kon_email") + " as odbiorca_email");
            dbquery.AppendSelect(($"{DaneOsobowe.CzyPole("Telefon")}" == "True" || $"{DaneOsobowe.CzyPole("TelefonKomorkowy")}" == "True" ? "CASE WHEN dokument_odbiorca.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(dokument_odbiorca.kon_telefonkomorkowy,dokument_odbiorca.kon_telefon) END" : "COALESCE(dokument_odbiorca.kon_telefonkomorkowy,dokument_odbiorca.kon_telefon)") + " as odbiorca_telefon");
            
            // Same per-field masking again, with the restriction flag taken from the client's
            // contractor row.
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_nazwa END" : "dokument_klient_dane.kod_nazwa") + " as klient_nazwa");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_adres END" : "dokument_klient_dane.kod_adres") + " as klient_adres");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_miejscowosc END" : "dokument_klient_dane.kod_miejscowosc") + " as klient_miejscowosc");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_dane.kod_kod END" : "dokument_klient_dane.kod_kod") + " as klient_kodpocztowy");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient_kraj.kra_nazwa END" : "dokument_klient_kraj.kra_nazwa") + " as klient_kraj");
            dbquery.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE dokument_klient.kon_email END" : "dokument_klient.kon_email") + " as klient_email");
            dbquery.AppendSelect(($"{DaneOsobowe.CzyPole("Telefon")}" == "True" || $"{DaneOsobowe.CzyPole("TelefonKomorkowy")}" == "True" ? "CASE WHEN dokument_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(dokument_klient.kon_telefonkomorkowy,dokument_klient.kon_telefon) END" : "COALESCE(dokument_klient.kon_telefonkomorkowy,dokument_klient.kon_telefon)") + " as klient_telefon");
            
            // The '\n' is a C# escape, so the SQL literal holds a real line break. Each non-empty
            // part becomes its own line: company name, first name and surname, postal code and
            // town, phone, email. Example: company 'Firma', empty name, code '00-001' and town
            // 'Miasto' give "Firma\n00-001 Miasto\n". Under standard SQL null propagation, a null
            // first name or surname drops the whole name line even if the other part is filled.
            // With no delivery address row the result is ''.
            dbquery.AppendSelect("CASE WHEN ado_id IS NOT NULL THEN CASE WHEN COALESCE(ado_nazwafirmy,'') <> ''THEN ado_nazwafirmy||'\n' ELSE '' END||CASE WHEN COALESCE(ado_imie,'') <> '' OR COALESCE(ado_nazwisko,'') <> '' THEN COALESCE(ado_imie||' '||ado_nazwisko||'\n','') ELSE '' END||CASE WHEN COALESCE(ado_kod,'') <> '' OR COALESCE(ado_miejscowosc,'') <> '' THEN COALESCE(ado_kod||' '||ado_miejscowosc||'\n','') ELSE '' END||CASE WHEN COALESCE(ado_telefon,'') <>'' THEN ado_telefon||'\n' ELSE '' END||CASE WHEN COALESCE(ado_email,'') <> '' THEN ado_email||'\n' ELSE '' END ELSE '' END as adresdostawy");
			// Uses the same rules as adresdostawy but keeps only the company line and the name
			// line.
			dbquery.AppendSelect("CASE WHEN ado_id IS NOT NULL THEN CASE WHEN COALESCE(ado_nazwafirmy,'')<>'' THEN ado_nazwafirmy||'\n' ELSE '' END||CASE WHEN COALESCE(ado_imie,'') <> ''  OR COALESCE(ado_nazwisko,'') <> '' THEN COALESCE(ado_imie||' '||ado_nazwisko||'\n','') ELSE '' END ELSE '' END as adresdostawy_nazwa");

            // JOIN_TYPE.FROM makes the document table the base of the outer query; every later
            // join refers to its columns.
            AppendStandardJoin(dbquery, "dokument", JOIN_TYPE.FROM, "");
            // The subquery is joined only when some filter in filtr.SQL belongs to it. Without
            // that join, orders without ticket positions are listed too. With it, only documents
            // whose id the subquery returns remain.
            if (filtr.SQL.Where(fs => getQueryPartsFromFilters().Contains(fs.Key)).Count() > 0)
                dbquery.AppendJoin("INNER JOIN (" + main.GetQuery() + ") podzap ON podzap.id_dokumentu = dok_id");
            // LEFT joins keep orders that have no buyer, receiver or client; their columns and
            // masks then come out null.
            AppendStandardJoin(dbquery, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(dbquery, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(dbquery, "dokument_klient", JOIN_TYPE.LEFT, "");

            // The join to the sales document is added only when the printout's "kolumny" list
            // includes sprzedaz_numerpelny. If that column is not selected, the field is not
            // present in the result at all.
            if (filtr.WydrukParams.GetStringListValue("kolumny").Contains("sprzedaz_numerpelny"))
            {
                // The inner SELECT renames the columns so that this second copy of t_dokumenty
                // does not collide with the outer dok_numerpelny and dok_id.
                dbquery.AppendJoin("LEFT JOIN (SELECT dok_numerpelny as sprzedaz_numerpelny , dok_id as iddoksprzedazy FROM t_dokumenty) sprzedaz ON sprzedaz.iddoksprzedazy  = dok_iddokumentusprzedazy");
            }
            // LEFT joins so orders without a delivery address or category are kept; adresdostawy
            // then falls back to ''.
            dbquery.AppendJoin("LEFT JOIN t_adresydostaw ON ado_id = dok_idadresudostawy");
            dbquery.AppendJoin("LEFT JOIN t_dokumentykategorie ON dok_idkategorii = dka_id");
            dbquery.AppendWhere("dok_idtypudokumentu = 4");
            // Must run after the subquery join at 190, so the subquery placeholders are already
            // part of dbquery's text when FilterPart resolves them.
            FilterPart(dbquery, filtr);
            // Sorting by dok_id gives a stable row order in the report.
            dbquery.AppendOrderBy("dok_id");

            string query = dbquery.GetQuery();
            // Runs against the "master" connection. The as cast gives null if the result is not a
            // DataSet.
            return Common.Database.iDB.instance.Query(query, "master").Result as System.Data.DataSet;
        }
    }
}
