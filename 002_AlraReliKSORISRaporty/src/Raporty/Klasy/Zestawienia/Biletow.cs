/*
 * Lists tickets with their event, term, price, seat, participant, reservation and client details.
 * GetKolumny offers the selectable columns, including one per dictionary whose Kartoteki contain
 * 23, and GetOpcjeSortowania offers the sort orders. wykonajZapytanie builds a query over
 * t_bilety, adds a join for each chosen dictionary column, applies filters through FilterPart and
 * orders by the chosen or default sort, then returns a DataSet. The dictionary column keys made by
 * GetKolumny are the strings the query parses back into dictionary ids. Subclasses can move chosen
 * filters into named query parts by overriding getQueryPartsFromFilters.
 */
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Common.Slowniki;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
	public class Biletow : KlasaRaportuBase
	{
        /// <summary>
        /// Builds the fixed columns in display order, then appends a text column for each matching
        /// dictionary, keyed rezerwacja_slownik_ plus its Id, e.g. rezerwacja_slownik_5.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            List<Kolumna> kolumny = new List<Kolumna>
            {
                new Kolumna { Header = "{wydarzenie}".Translate("Wydarzenie"), DataField = "wyd_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100},
                new Kolumna { Header = "{termin}".Translate("Termin"), DataField = "ter_od", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.DateTime, Format = XR_BaseRaport.DATETIME_FORMAT , Width=100},
                new Kolumna { Header = "{pozycja_cennika}".Translate("Pozycja cennika"), DataField = "cpo_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{cena}".Translate("Cena"), DataField = "cena", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=30 },
                new Kolumna { Header = "{numer}".Translate("Numer"), DataField = "bil_id", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Integer, Width=60 },
                new Kolumna { Header = "{kod}".Translate("Kod"), DataField = "kodkreskowy", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{status}".Translate("Status"), DataField = "status", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=60},
                new Kolumna { Header = "{numer_rezerwacji}".Translate("Numer rezerwacji"), DataField = "bil_idrezerwacji", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Integer, Width=50 },
                new Kolumna { Header = "{numer_karnetu}".Translate("Numer karnetu"), DataField = "bil_idkarnetu", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.Integer, Width=50 },
                new Kolumna { Header = "{kod_karnetu}".Translate("Kod karnetu"), DataField = "kodkreskowy_karnetu", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{imie_uczestnika}".Translate("Imię uczestnika"), DataField = "uczestnik_imie", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=70 },
                new Kolumna { Header = "{nazwisko_uczestnika}".Translate("Nazwisko uczestnika"), DataField = "uczestnik_nazwisko", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=70 },
                new Kolumna { Header = "{uczestnik}".Translate("Uczestnik"), DataField = "uczestnik", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{uczestnik_telefon}".Translate("Uczestnik - telefon"), DataField = "uczestnik_telefon", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=70 },
                new Kolumna { Header = "{uczestnik_telefon_kom}".Translate("Uczestnik - telefon kom"), DataField = "uczestnik_telefon_kom", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=70 },
                new Kolumna { Header = "{sektor}".Translate("Sektor"), DataField = "sek_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{rzad}".Translate("Rząd"), DataField = "rzad", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{miejsce}".Translate("Miejsce"), DataField = "miejsce", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{status}".Translate("Status"), DataField = "status", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=150 },
                new Kolumna { Header = "{kategoria_rezerwacja}".Translate("Kategoria rezerwacja"), DataField = "rek_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=120 },
                new Kolumna { Header = "{numer_dokumentu}".Translate("Numer dokumentu"), DataField = "dokumentaktualny_numer", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=120 },
                new Kolumna { Header = "{klient}".Translate("Klient"), DataField = "klient_nazwa", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, WidthAuto =true },
                new Kolumna { Header = "{klient_adres}".Translate("Klient - adres"), DataField = "klient_adres", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{klient_miejscowosc}".Translate("Klient - miejscowość"), DataField = "klient_miejscowosc", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{klient_kraj}".Translate("Klient - kraj"), DataField = "klient_kraj", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=70 },
                new Kolumna { Header = "{klient_kod}".Translate("Klient - kod"), DataField = "klient_kodpocztowy", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=50 },
                new Kolumna { Header = "{klient_email}".Translate("Klient - email"), DataField = "klient_email", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=100 },
                new Kolumna { Header = "{klient_telefon}".Translate("Klient - telefon"), DataField = "klient_telefon", Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width=80},
            };

            foreach (Slownik slownik in Slownik.Slowniki)
            {
                if (slownik.Kartoteki.Contains(23))
                {
                    // This prefix must match the one wykonajZapytanie filters on and strips, or
                    // the column gets no select or join.
                    kolumny.Add(new Kolumna { Header = slownik.Nazwa, DataField = "rezerwacja_slownik_" + slownik.Id, Typ = Kolumna_Typ.DANE, DataType = DevExpress.XtraReports.UI.FieldType.String, Width = 150 });
                }
            }
            return kolumny;
        }

        /// <summary>
        /// Returns an empty list, so no column key is marked as a default.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>();
        }

        /// <summary>
        /// Each option pairs a translated label with the ORDER BY text used for it; the seat orders
        /// go by sector order, sector name, row and seat number.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>
            {
                new SortOption { Name = "{numer}".Translate("Numer"), SQL = "bil_id"},
                new SortOption { Name = "{numer_malejaco}".Translate("Numer (malejąco)"), SQL = "bil_id DESC"},
                new SortOption { Name = "{miejsce}".Translate("Miejsce"), SQL = "sek_kolejnosc,sek_nazwa,mie_rzad, mie_miejsce"},
                new SortOption { Name = "{termin}".Translate("Termin"), SQL = "ter_od ASC"},
                new SortOption { Name = "{termin_miejsce}".Translate("Termin, Miejsce"), SQL = "ter_od ASC, sek_kolejnosc,sek_nazwa,mie_rzad, mie_miejsce"}
            };
        }

        /// <summary>
        /// Hook for subclasses: names returned here become named query parts in FilterPart, and
        /// filters with a matching key fill those parts instead of WHERE; the base list is empty,
        /// so every filter goes to WHERE.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string>() { };
        }

        /// <summary>
        /// Turns on column choice and sorting and registers the ticket-status filter and the termin
        /// filter group.
        /// </summary>
        public Biletow()
		{
            OptionKolumny = true;
            OptionSortowanie = true;

            AddStandardFilter("bilety_statusy");
            AddStandardFilterGroup("termin");
        }

        /// <summary>
        /// If a subclass returns ["x"] and filtr.SQL holds x and y, x's fragment fills part x and
        /// y's is appended to WHERE; a part with no filter keeps the always-true 1=1.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            //Dodawanie filtrów
            foreach (KeyValuePair<string, string> field in filtr.SQL)
            {
                // The hook is called again for each filter entry, so an override should return the
                // same names every time.
                if (getQueryPartsFromFilters().Contains(field.Key))
                {

                    querybuilder.SetQueryPart(field.Key, field.Value);
                }
                else
                {
                    querybuilder.AppendWhere(field.Value);
                }
            }

            // Each DBParams entry goes to AddStandardQueryParam after all SQL fragments are
            // placed.
            foreach (KeyValuePair<string, object> field in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, field.Key, field.Value);
            }
        }

		/// <summary>
		/// Selects every joined column plus derived ones, joins each ticket to its related tables,
		/// adds joins for chosen dictionary columns, then filters and orders.
		/// </summary>
		public override DataSet wykonajZapytanie(FilterData filtr)
		{
			base.wykonajZapytanie(filtr);

            // Only keys starting with rezerwacja_slownik_ change the SQL, through the dictionary
            // joins further down.
            List<string> kolumny = filtr.WydrukParams.GetStringListValue("kolumny");
            
            DBQueryBuilder queryBuilder = new DBQueryBuilder
            {
                UseNewLine = true
            };

            // The explicit selects after * add computed or renamed columns under the names
            // GetKolumny uses as DataField.
            queryBuilder.AppendSelect("*");
            queryBuilder.AppendSelect("f_kodkreskowy(1,bil_id,bil_identyfikator) as kodkreskowy");
            queryBuilder.AppendSelect("cpo_nazwa");
            // The price comes from the document line when the ticket has one, otherwise from the
            // price-list item.
            queryBuilder.AppendSelect("COALESCE(dop_cenabrutto,cpo_cenabrutto) as cena");
            queryBuilder.AppendSelect("f_getstring_statusbiletu(bil_status) as status");
            queryBuilder.AppendSelect("bil_idrezerwacji");
            queryBuilder.AppendSelect("bil_idkarnetu");
            // A karnet barcode is built only when a karnet row joined, so other tickets show an
            // empty string rather than NULL.
            queryBuilder.AppendSelect("CASE WHEN kar_id IS NOT NULL THEN f_kodkreskowy(2,kar_id,kar_identyfikator) ELSE '' END as kodkreskowy_karnetu");
            queryBuilder.AppendSelect("bilet_uczestnik_dane.kod_imie as uczestnik_imie");
            queryBuilder.AppendSelect("bilet_uczestnik_dane.kod_nazwisko as uczestnik_nazwisko");
            queryBuilder.AppendSelect("bilet_uczestnik.kon_telefon as uczestnik_telefon");
            queryBuilder.AppendSelect("bilet_uczestnik.kon_telefonkomorkowy as uczestnik_telefon_kom");
            queryBuilder.AppendSelect("bilet_uczestnik_dane.kod_imie||' '||bilet_uczestnik_dane.kod_nazwisko as uczestnik");
            // Row and seat show their label when it is non-empty, else the number as text; e.g. an
            // empty mie_rzadetykieta with mie_rzad 12 gives '12'.
            queryBuilder.AppendSelect("CASE WHEN COALESCE(mie_rzadetykieta,'')<>'' THEN mie_rzadetykieta ELSE mie_rzad::TEXT END as rzad");
            queryBuilder.AppendSelect("CASE WHEN COALESCE(mie_etykieta,'')<>'' THEN mie_etykieta ELSE mie_miejsce::TEXT END as miejsce");
            queryBuilder.AppendSelect("dokumentaktualny.dok_numerpelny as dokumentaktualny_numer");
            // select
            queryBuilder.AppendSelect("CASE WHEN bil_status = 0 THEN 'Zarezerwowany'" +
                "WHEN bil_status = 1 THEN 'Sprzedany'" +
                "WHEN bil_status = 2 THEN 'Sprawdzony'" +
                "WHEN bil_status = 3 THEN 'Zwrócony do kasy'" +
                "WHEN bil_status = 4 THEN 'Zwrócony do rez.'" +
                "WHEN bil_status = 5 THEN 'Niewykupiony'" +
                "WHEN bil_status = 6 THEN 'Zamówiony'" +
                "WHEN bil_status = 7 THEN 'Zablokowany'" +
                "WHEN bil_status = 8 THEN 'Anulowany'" +
                "WHEN bil_status = 9 THEN 'Rozliczony' ELSE '-'" +
                "END as status ");

            queryBuilder.AppendSelect("rek_nazwa");

            // select 
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_nazwa END" : "rezerwacja_klient_dane.kod_nazwa") + " as klient_nazwa");
            // Like the name above, each client field is wrapped to show ***** when
            // DaneOsobowe.CzyPole flags that field and the client's kon_ograniczenieprzetwarzania
            // is set; the check runs in C#, so the SQL text itself changes with the setting.
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Adres") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_adres END" : "rezerwacja_klient_dane.kod_adres") + " as klient_adres");
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Miejscowosc") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_miejscowosc END" : "rezerwacja_klient_dane.kod_miejscowosc") + " as klient_miejscowosc");
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Kod") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_dane.kod_kod END" : "rezerwacja_klient_dane.kod_kod") + " as klient_kodpocztowy");
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Kraj") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient_kraj.kra_nazwa END" : "rezerwacja_klient_kraj.kra_nazwa") + " as klient_kraj");
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Email") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE rezerwacja_klient.kon_email END" : "rezerwacja_klient.kon_email") + " as klient_email");
            // Masked if either phone field is flagged; shows the mobile number when present, else
            // the landline.
            queryBuilder.AppendSelect((DaneOsobowe.CzyPole("Telefon") || DaneOsobowe.CzyPole("TelefonKomorkowy") ? "CASE WHEN rezerwacja_klient.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE COALESCE(rezerwacja_klient.kon_telefonkomorkowy,rezerwacja_klient.kon_telefon) END" : "COALESCE(rezerwacja_klient.kon_telefonkomorkowy,rezerwacja_klient.kon_telefon)") + " as klient_telefon");

            queryBuilder.AppendFrom("t_bilety");
            // The termin join is INNER, so tickets without a matching term are left out; most
            // other joins are LEFT, so a missing link leaves NULLs instead of dropping the ticket.
            AppendStandardJoin(queryBuilder, "termin", JOIN_TYPE.INNER, "bil_idterminu = ter_id");
            queryBuilder.AppendJoin("LEFT JOIN t_karnety ON bil_idkarnetu = kar_id");
            // The price-list item comes from the ticket, or from its karnet when the ticket has
            // none; being INNER, this drops tickets with neither, and it must follow the karnet
            // join that supplies kar_idpozycjicennika.
            queryBuilder.AppendJoin("INNER JOIN t_cennikipozycje ON COALESCE(bil_idpozycjicennika, kar_idpozycjicennika) = cpo_id");
            queryBuilder.AppendJoin("LEFT JOIN t_dokumentypozycje ON bil_idpozycjidokumentu = dop_id");
            queryBuilder.AppendJoin("LEFT JOIN t_dokumenty dokumentaktualny ON dokumentaktualny.dok_id = dop_iddokumentu");
            // Participant data likewise falls back from the ticket to its karnet.
            AppendStandardJoin(queryBuilder, "bilet_uczestnik", JOIN_TYPE.LEFT, "COALESCE(bil_iddanychuczestnika,kar_iddanychuczestnika) = bilet_uczestnik_dane.kod_id");
            queryBuilder.AppendJoin("LEFT JOIN t_miejsca ON bil_idmiejsca = mie_id");
            queryBuilder.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");
            queryBuilder.AppendJoin("LEFT JOIN t_rezerwacje ON bil_idrezerwacji = rez_id");
            queryBuilder.AppendJoin("LEFT JOIN t_rezerwacjekategorie ON rez_idkategorii = rek_id");
            // The seat group comes from the ticket or else from its seat, so t_miejsca must be
            // joined first.
            queryBuilder.AppendJoin("LEFT JOIN t_grupymiejsc ON COALESCE(bil_idgrupymiejsc,mie_idgrupymiejsc) = gmi_id");

            // The klient_* selects above use the rezerwacja_klient, rezerwacja_klient_dane and
            // rezerwacja_klient_kraj aliases, which rely on this standard join.
            AppendStandardJoin(queryBuilder, "rezerwacja_klient", JOIN_TYPE.LEFT, "");

            // The id after the prefix is parsed; a key whose suffix is not an integer is skipped,
            // so only parsed integers are written into the SQL.
            foreach (string kolumna in kolumny.Where(p => p.StartsWith("rezerwacja_slownik_")))
            {
                if (int.TryParse(kolumna.Replace("rezerwacja_slownik_", string.Empty), out int idSlownika))
                {
                    queryBuilder.AppendSelect($"rezerwacja_slownik_{idSlownika}.slw_wartosc as rezerwacja_slownik_{idSlownika}");
                    // A value row matches when the reservation's rez_wartoscislownikow entry for
                    // this dictionary contains its id as JSONB; e.g. dictionary 5 with a stored
                    // [12, 14] matches value rows 12 and 14, so one ticket can give several rows.
                    queryBuilder.AppendJoin($@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = {idSlownika}
                                ) rezerwacja_slownik_{idSlownika} ON rez_wartoscislownikow->'{idSlownika}' @> rezerwacja_slownik_{idSlownika}.slw_id::TEXT::JSONB");
                }
            }

            // Filters go in through FilterPart, which a subclass can override along with
            // getQueryPartsFromFilters.
            FilterPart(queryBuilder, filtr);

            // With no sort chosen, tickets come in ascending bil_id order; otherwise SortSQL is
            // used as the ORDER BY text as it stands.
            if (string.IsNullOrEmpty(SortSQL))
            {
                queryBuilder.AppendOrderBy("bil_id ASC");
            }
            else
            {
                queryBuilder.AppendOrderBy(SortSQL);
            }
                

            string querySQL = queryBuilder.GetQuery(false);

			return (DataSet)iDB.instance.Query(querySQL, "master").Result;
		}
    }
}
