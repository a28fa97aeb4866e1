/*
 * Produces a VAT register as a UNION of three 13-column row sets. The first holds non-cancelled
 * documents of types 2, 3 and 20, split per VAT rate. The second holds returns: type-1 documents
 * linked to an earlier type-1 document marked as returned, with negated amounts. The third holds
 * type-1 retail sales totalled per workstation and rate under a text label. The filters chosen in
 * the constructor feed WHERE conditions, and the date column they use comes from the
 * rejestrvat_typdaty setting.
 */
using System.Linq;
using AlraRel.Tools.Common;
using System.Data;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Inne
{
    public class RejestrVAT : KlasaRaportuBase
    {
        /// <summary>
        /// Registers the filters. The subtype list is narrowed to subtypes of document types 1, 2
        /// and 3.
        /// </summary>
        public RejestrVAT()
        {
            AddStandardFilter("rejestrvat_typdaty");
            AddStandardFilter("okres");
            AddStandardFilter("dokument_pracownicy");
            AddStandardFilter("dokument_stanowisko");
            AddStandardFilter("dokument_formyplatnosci");
            AddStandardFilter("dokument_typy");
            (AddStandardFilter("dokument_podtypy").Settings as MultiSelectFilterSettings).Data = Common.Dokumenty.PodtypDokumentu.GetData(new DBFilterData())
                .Where(p => p.IdTypuDokumentu == 1 || p.IdTypuDokumentu == 2 || p.IdTypuDokumentu == 3)
                .Cast<BaseObject>().ToList();
            // The seller filter is added only when the database version is at least 68.2. The next
            // line limits the bank-account filter to one choice, which the returns query relies on
            // when it reads element [0].
            if (WersjaBazy.CheckMinimumVersion(68, 2))
                AddStandardFilter("dokument_sprzedawca");
            (AddStandardFilter("dokument_konta_bankowe").Settings as MultiSelectFilterSettings).Multiple = false;
        }

        /// <summary>
        /// Every SQL fragment goes to WHERE and every parameter is bound. This is used for query
        /// and query2 only. qdp joins t_dokumenty twice, as par_nowy and par_zwrotu, so its filter
        /// conditions are rebuilt further down against par_nowy.
        /// </summary>
        protected virtual void FilterPart(DBQueryBuilder querybuilder, Filters.FilterData filtr)
        {
            foreach (var q in filtr.SQL)
            {
                querybuilder.AppendWhere(q.Value);
            }
            foreach (var q in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, q.Key, q.Value);
            }
        }

        public override DataSet wykonajZapytanie(Filters.FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            var dataField = "";
            var dataFieldRw = "";
            // If the setting is missing, it defaults to 1, the issue date. For example, 2 selects
            // dok_datasprzedazy, and par_nowy.dok_datasprzedazy for returns.
            switch (filtr.DBParams.GetInteger("rejestrvat_typdaty", 1))
            {
                case 1:
                    dataField = "dok_datawystawienia";
                    // The returns query is dated by the new document (par_nowy), not by the
                    // returned one.
                    dataFieldRw = "par_nowy.dok_datawystawienia";
                    break;
                case 2:
                    dataField = "dok_datasprzedazy";
                    dataFieldRw = "par_nowy.dok_datasprzedazy";
                    break;
                case 3:
                    dataField = "dok_dataobowiazkupodatkowego";
                    dataFieldRw = "par_nowy.dok_dataobowiazkupodatkowego";
                    break;
            }

            var query = new DBQueryBuilder { UseNewLine = true };
            // Column order is what matters, because the UNION matches columns by position. The
            // order is id, number, sale date, issue date, creation date, tax date, NIP, name, rate
            // value, rate name, gross, VAT and net. The other two branches follow the same 13
            // positions.
            query.AppendSelect("dok_id, dok_numerpelny, dok_datasprzedazy, dok_datawystawienia,dok_datautworzenia,dok_dataobowiazkupodatkowego ");
            // When CzyPole reports the field, contractors with a processing restriction get
            // '*****' in place of the NIP; the next line does the same for the name.
            query.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Nip") ? "CASE WHEN t_kontrahenci.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kod_nip END" : "kod_nip") + " ");
            query.AppendSelect((Common.Kontrahenci.DaneOsobowe.CzyPole("Nazwa") ? "CASE WHEN t_kontrahenci.kon_ograniczenieprzetwarzania IS NOT NULL THEN '*****' ELSE kod_nazwa END" : "kod_nazwa") + " ");
            query.AppendSelect("sta_wartosc, sta_nazwa, wartoscbrutto, wartoscvat, wartoscnetto ");
            query.AppendFrom("t_dokumenty");
            query.AppendJoin("INNER JOIN t_dokumentytypy ON t_dokumenty.dok_idtypudokumentu = t_dokumentytypy.dot_id");
            query.AppendJoin("INNER JOIN t_dokumentyformyplatnosci ON t_dokumenty.dok_idformyplatnosci = t_dokumentyformyplatnosci.dof_id");
            query.AppendJoin("INNER JOIN t_firmydane ON t_dokumenty.dok_iddanychsprzedawcy = t_firmydane.daf_id");
            query.AppendJoin("INNER JOIN v_dokumentystawkivat ON t_dokumenty.dok_id = v_dokumentystawkivat.dop_iddokumentu");
            query.AppendJoin("LEFT JOIN t_pracownicy ON t_dokumenty.dok_idpracownika = t_pracownicy.pra_id");
            query.AppendJoin("LEFT JOIN t_stanowiska ON t_dokumenty.dok_idstanowiska = t_stanowiska.stn_id");
            query.AppendJoin("LEFT JOIN t_kontrahencidane ON t_dokumenty.dok_iddanychkontrahenta = t_kontrahencidane.kod_id");
            query.AppendJoin("LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id");
            query.AppendJoin("LEFT JOIN t_kraje ON t_kontrahencidane.kod_idkraju = t_kraje.kra_id  ");
            // Only non-cancelled documents of types 2, 3 and 20 are included. date() cuts the
            // chosen timestamp to a day, so both period bounds are inclusive whole days.
            query.AppendWhere("((dok_idtypudokumentu = 2) OR (dok_idtypudokumentu = 3) OR (dok_idtypudokumentu = 20))");
            query.AppendWhere("dok_anulowany = FALSE ");
            query.AppendWhere("date(" + dataField + ") >= " + filtr.DBParams.GetDateToDB("okres_od"));
            query.AppendWhere("date(" + dataField + ") <= " + filtr.DBParams.GetDateToDB("okres_do"));

            FilterPart(query, filtr);

            #region Dokumenty zwrotu

            // par_nowy is a type-1 document whose dok_idostatniegodokumentusprzedazy points to an
            // earlier type-1 document, par_zwrotu, that has dok_zwrocony set. The number and id
            // come from the returned document, and the issue and tax dates come from the new one.
            var qdp = new DBQueryBuilder { UseNewLine = true };
            qdp.AppendSelect(" par_zwrotu.dok_id, par_zwrotu.dok_numerpelny,par_zwrotu.dok_datasprzedazy,par_nowy.dok_datawystawienia,par_zwrotu.dok_datautworzenia,par_nowy.dok_dataobowiazkupodatkowego,''::VARCHAR,''::VARCHAR,sta_wartosc,sta_nazwa,-SUM(wartoscbrutto),-SUM(wartoscvat),-SUM(wartoscnetto) ");
            qdp.AppendFrom("t_dokumenty par_nowy");
            qdp.AppendJoin("INNER JOIN t_kasy ON par_nowy.dok_idkasy = t_kasy.kas_id");
            qdp.AppendJoin("INNER JOIN t_dokumentytypy ON par_nowy.dok_idtypudokumentu = t_dokumentytypy.dot_id");
            qdp.AppendJoin("INNER JOIN t_dokumentyformyplatnosci ON par_nowy.dok_idformyplatnosci = t_dokumentyformyplatnosci.dof_id");
            qdp.AppendJoin("INNER JOIN t_firmydane ON par_nowy.dok_iddanychsprzedawcy = t_firmydane.daf_id");
            qdp.AppendJoin("LEFT JOIN t_pracownicy ON par_nowy.dok_idpracownika = t_pracownicy.pra_id");
            qdp.AppendJoin("LEFT JOIN t_stanowiska ON par_nowy.dok_idstanowiska = t_stanowiska.stn_id");
            qdp.AppendJoin("INNER JOIN t_dokumenty par_zwrotu ON par_nowy.dok_idostatniegodokumentusprzedazy = par_zwrotu.dok_id ");
            // For each document and rate, this sums the positive-price lines weighted by
            // dop_zwrot. VAT is gross × rate / (100 + rate), rounded to 2 places, and net is gross
            // minus VAT. For example, 123 at 23 gives 23.00 VAT and 100.00 net. The outer SELECT
            // negates all three sums.
            qdp.AppendJoin(@"INNER JOIN(
                       SELECT
                         t_dokumentypozycje.dop_iddokumentu,
                         t_stawkivat.sta_id,
                         t_stawkivat.sta_wartosc,
                         t_stawkivat.sta_nazwa,
                         COALESCE(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot), 0::numeric) AS wartoscbrutto,
                         COALESCE(round(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot) * t_stawkivat.sta_wartosc::numeric / (100 + t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS wartoscvat,
                         COALESCE(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot) - round(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot) * t_stawkivat.sta_wartosc::numeric / (100 + t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS wartoscnetto
                       FROM t_dokumentypozycje
                       INNER JOIN t_stawkivat ON t_stawkivat.sta_id = t_dokumentypozycje.dop_idstawkivat
                       WHERE t_dokumentypozycje.dop_cenabrutto > 0
                       GROUP BY  t_dokumentypozycje.dop_iddokumentu, t_stawkivat.sta_id, t_stawkivat.sta_wartosc, t_stawkivat.sta_nazwa
                       ORDER BY t_dokumentypozycje.dop_iddokumentu, t_stawkivat.sta_id
                    ) podsumowanie ON podsumowanie.dop_iddokumentu = par_nowy.dok_id");
            // COALESCE treats a NULL cancelled flag on the new document as not cancelled.
            qdp.AppendWhere("(par_nowy.dok_idtypudokumentu = 1) AND (par_zwrotu.dok_idtypudokumentu = 1) AND (par_zwrotu.dok_zwrocony = TRUE) AND  COALESCE(par_nowy.dok_anulowany,FALSE) = FALSE");
            qdp.AppendWhere("date(" + dataFieldRw + ") >= " + filtr.DBParams.GetDateToDB("okres_od"));
            qdp.AppendWhere("date(" + dataFieldRw + ") <= " + filtr.DBParams.GetDateToDB("okres_do"));
            // Each filter is reapplied to par_nowy. COALESCE(..., -1) lets a NULL id match only
            // when -1 is in the chosen list.
            if (filtr.DBParams.ContainsKey("dokument_pracownicy"))
                qdp.AppendWhere("COALESCE(par_nowy.dok_idpracownika, -1) =ANY (" + DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_pracownicy").ToArray()) + ")");
            if (filtr.DBParams.ContainsKey("dokument_stanowisko"))
                qdp.AppendWhere("COALESCE(par_nowy.dok_idstanowiska, -1) =ANY (" + DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_stanowisko").ToArray()) + ")");
            if (filtr.DBParams.ContainsKey("dokument_typy"))
                qdp.AppendWhere("COALESCE(par_nowy.dok_idtypudokumentu, -1) =ANY (" + DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_typy").ToArray()) + ")");
            if (filtr.DBParams.ContainsKey("dokument_podtypy"))
                qdp.AppendWhere("COALESCE(par_nowy.dok_idpodtypu, -1) =ANY (" + DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_podtypy").ToArray()) + ")");
            if (filtr.DBParams.ContainsKey("dokument_formyplatnosci"))
                qdp.AppendWhere("COALESCE(par_nowy.dok_idformyplatnosci, -1) =ANY (" + DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_formyplatnosci").ToArray()) + ")");
            // Only the first selected bank account is used, which is consistent with that filter
            // allowing a single choice.
            if (filtr.DBParams.ContainsKey("dokument_konta_bankowe"))
                qdp.AppendWhere("(par_nowy.dok_id IN(SELECT dos_iddokumentu FROM t_dokumentysplaty inner join t_splaty on dos_idsplaty = spl_id WHERE spl_idkontabankowego = " + DBHelper.ParseIntToDB(filtr.DBParams.GetIntegerListToObject("dokument_konta_bankowe")[0]) + "))");
            if (filtr.DBParams.ContainsKey("dokument_sprzedawca"))
                qdp.AppendWhere("COALESCE(daf_idfirmy, -1) =ANY (" + DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_sprzedawca").ToArray()) + ")");
            // Grouping includes the new document's issue and tax dates, so one returned document
            // can give several rows per rate.
            qdp.AppendGroupBy("par_zwrotu.dok_id, par_zwrotu.dok_numerpelny, par_zwrotu.dok_datasprzedazy, par_zwrotu.dok_datautworzenia,par_nowy.dok_datawystawienia, par_nowy.dok_dataobowiazkupodatkowego,sta_wartosc,sta_nazwa");

            #endregion

            // Retail type-1 sales at a workstation, per issue time and rate. Here net is computed
            // first, as gross / (1 + rate/100) rounded, and VAT is the remainder. For example, 246
            // at 23 gives 200.00 net and 46.00 VAT, so rounding happens per group before query3
            // sums the groups.
            var query2 = new DBQueryBuilder { UseNewLine = true };
            query2.AppendSelect("t_stanowiska.stn_id,t_stanowiska.stn_nazwa,t_stawkivat.sta_id, t_stawkivat.sta_wartosc, t_stawkivat.sta_nazwa, SUM(dop_ilosc * dop_cenabrutto) as wartoscbrutto,SUM(dop_ilosc * dop_cenabrutto) - ROUND(SUM(dop_ilosc * dop_cenabrutto) / (1 + CAST(t_stawkivat.sta_wartosc as NUMERIC) / 100), 2) as wartoscvat, ROUND(SUM(dop_ilosc * dop_cenabrutto) / (1 + CAST(t_stawkivat.sta_wartosc as NUMERIC) / 100), 2) as wartoscnetto ");
            query2.AppendFrom("t_dokumenty");
            query2.AppendJoin("INNER JOIN t_firmydane ON t_dokumenty.dok_iddanychsprzedawcy = t_firmydane.daf_id ");
            query2.AppendJoin("INNER JOIN t_dokumentypozycje ON dok_id = dop_iddokumentu ");
            query2.AppendJoin("INNER JOIN t_stawkivat ON dop_idstawkivat = sta_id ");
            // The INNER JOIN leaves out documents with no workstation.
            query2.AppendJoin("INNER JOIN t_stanowiska ON t_dokumenty.dok_idstanowiska = t_stanowiska.stn_id ");
            query2.AppendWhere("dop_cenabrutto > 0");
            query2.AppendWhere("t_dokumenty.dok_idtypudokumentu = 1");
            query2.AppendWhere("t_dokumenty.dok_anulowany = FALSE");
            query2.AppendWhere("date(" + dataField + ") >= " + filtr.DBParams.GetDateToDB("okres_od"));
            query2.AppendWhere("date(" + dataField + ") <= " + filtr.DBParams.GetDateToDB("okres_do"));

            FilterPart(query2, filtr);
            query2.AppendGroupBy("t_dokumenty.dok_datawystawienia, t_stanowiska.stn_id, t_stanowiska.stn_nazwa,  t_stawkivat.sta_id, t_stawkivat.sta_wartosc, t_stawkivat.sta_nazwa");

            // Adds up the query2 groups into one row per workstation and rate.
            var query3 = new DBQueryBuilder { UseNewLine = true };
            query3.AppendSelect("sumy.stn_id, sumy.stn_nazwa, sumy.sta_id, sumy.sta_wartosc, sumy.sta_nazwa, SUM(sumy.wartoscbrutto) as wartoscbrutto, SUM(sumy.wartoscvat) as wartoscvat, SUM(sumy.wartoscnetto) as wartoscnetto ");
            query3.AppendFrom("(" + query2.GetQuery(false) + ") as sumy");
            query3.AppendGroupBy("stn_id, stn_nazwa,  sta_id, sta_wartosc, sta_nazwa");

            // Pads the totals to the 13 positions. The label "Sprzedaż detaliczna na stanowisku: "
            // plus the workstation name sits in the name position, and the id, number, dates and
            // NIP are empty.
            var query4 = new DBQueryBuilder { UseNewLine = true };
            query4.AppendSelect("null, ''::VARCHAR, NULL, NULL,NULL,NULL, ''::VARCHAR, 'Sprzedaż detaliczna na stanowisku: ' || stanowiska.stn_nazwa, stanowiska.sta_wartosc, stanowiska.sta_nazwa, stanowiska.wartoscbrutto, stanowiska.wartoscvat, stanowiska.wartoscnetto ");
            query4.AppendFrom("(" + query3.GetQuery(false) + ") as stanowiska");
            query4.AppendOrderBy(" dok_datawystawienia, dok_datautworzenia, dok_dataobowiazkupodatkowego, dok_id, sta_wartosc");

            // The outer query drops dok_id and the creation date and renames the columns for the
            // report. UNION, rather than UNION ALL, merges identical rows across the three sets.
            var query5 = new DBQueryBuilder { UseNewLine = true };
            query5.AppendSelect("dok_numerpelny as numer, dok_datasprzedazy as datasprzedazy, dok_datawystawienia as datawystawienia,dok_dataobowiazkupodatkowego as dataobowiazkupodatkowego, kod_nip as nip, kod_nazwa as nazwa, sta_wartosc as stawkawartosc, sta_nazwa as stawkanazwa, wartoscbrutto , wartoscvat, wartoscnetto");
            query5.AppendFrom("( " + query.GetQuery(false) + " UNION " + qdp.GetQuery(false) + " UNION " + query4.GetQuery(false) + " ) dokumenty");

            // Runs on the "master" connection and blocks on .Result.
            var sql = query5.GetQuery(false);
            return (DataSet)iDB.instance.Query(sql, "master").Result;
        }
    }

}
