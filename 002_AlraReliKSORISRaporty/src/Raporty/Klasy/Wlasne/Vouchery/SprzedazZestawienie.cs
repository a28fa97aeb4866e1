/*
 * Builds and runs one SQL query that lists vouchers sold or returned on sales documents, one row
 * per voucher and operation. Each row carries signed and split sold/returned counts and values.
 * GetKolumny describes the report columns. The constructor turns on the column and detail options
 * and registers the series and document filters. The public wykonajZapytanie delegates to a
 * private overload that adds grouping fields, fixed WHERE and GROUP BY parts, then calls
 * SelectFields and FromPart, appends the user's filter conditions and parameters, and executes the
 * text. A database version of at least 57.4 selects SQL that also handles voucher packages (item
 * type 7); older databases use voucher items only.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Vouchery
{
    public class SprzedazZestawienie : KlasaRaportuBase, IKlasaRaportuGrupowanie

    {
        public override List<Kolumna> GetKolumny()
        {
            // Detail columns describe a single voucher row; DANE columns hold the sold and
            // returned counts and values. The DataField names must match the aliases produced in
            // SelectFields.
            return new List<Kolumna> {
                new Kolumna { Header = "{numer_vouchera}".Translate("Numer vouchera"),DataField = "id_bonu",Typ = Kolumna_Typ.SZCZEGOLY, AllowSummary = false,DataType = FieldType.Int32, Width = 80 },
                new Kolumna { Header = "{typ_operacji}".Translate("Typ operacji"),DataField = "typ_operacji",Typ = Kolumna_Typ.SZCZEGOLY, AllowSummary = false,DataType = FieldType.String, Width = 80 },
                new Kolumna { Header = "{data_operacji}".Translate("Data operacji"), DataField = "data_operacji", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue="-", AllowSummary = false, DataType = FieldType.DateTime, Width = 80 },
                new Kolumna { Header = "{nr_dokumentu}".Translate("Nr dokumentu"), DataField = "dok_numerpelny", Typ = Kolumna_Typ.SZCZEGOLY, GroupValue = "-", AllowSummary = false, DataType = FieldType.String, Width = 80 },
                new Kolumna { Header = "{data_waznosci}".Translate("Data ważności"),DataField = "bon_terminwaznoscido",Typ = Kolumna_Typ.SZCZEGOLY,GroupValue="-", AllowSummary = false,DataType = FieldType.DateTime, Format=XR_BaseRaport.DATETIME_FORMAT, Width = 80 },
                new Kolumna { Header = "{wartosc}".Translate("Wartość"), DataField = "wartosc_bonu", Typ = Kolumna_Typ.SZCZEGOLY, ShowInGroup = true, AllowSummary = true, DataType = FieldType.Decimal, Width = 80 },
                new Kolumna { Grupa = "{sprzedane}".Translate("Sprzedane"), Header = "{liczba}".Translate("Liczba"), DataField = "sprzedane_liczba", DetailValue = "-", Typ = Kolumna_Typ.DANE, AllowSummary = true, ShowInDetailRaport = true, PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea, DataType = FieldType.Int32, Width = 90},
                new Kolumna { Grupa = "{sprzedane}".Translate("Sprzedane"), Header = "{wartosc}".Translate("Wartość"), DataField = "sprzedane_wartosc", Typ = Kolumna_Typ.DANE, AllowSummary = true, ShowInDetailRaport = true, PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea, DataType = FieldType.Decimal, Width = 90},
                new Kolumna { Grupa = "{zwrocone}".Translate("Zwrócone"), Header = "{liczba}".Translate("Liczba"), DataField = "zwrocone_liczba", DetailValue = "-", Typ = Kolumna_Typ.DANE, AllowSummary = true, ShowInDetailRaport = true, PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea, DataType = FieldType.Int32, Width = 90},
                new Kolumna { Grupa = "{zwrocone}".Translate("Zwrócone"), Header = "{wartosc}".Translate("Wartość"), DataField = "zwrocone_wartosc", Typ = Kolumna_Typ.DANE, AllowSummary = true, ShowInDetailRaport = true, PivotArea = DevExpress.XtraPivotGrid.PivotArea.DataArea, DataType = FieldType.Decimal, Width = 90}
            };
        }

        /// <summary>
        /// Grouping categories offered by this report; virtual, so a subclass can offer different
        /// ones.
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string>() { "bon", "dokument" };
        }

        /// <summary>
        /// Always true, so the report never runs without a grouping.
        /// </summary>
        public bool GrupowanieRequired { get { return true; } }

        public SprzedazZestawienie() : base()
        {

            // Enables the column and detail options.
            base.OptionKolumny = true;
            base.OptionSzczegoly = true;

            // Registers the standard voucher series filter and the sales document filter group,
            // whose SQL and parameters later arrive in filtr.SQL and filtr.DBParams.
            base.AddStandardFilter("vouchery_seria");
            base.AddStandardFilterGroup("sprzedaż_dokument");

        }

        /// <summary>
        /// Adds every non-grouping output column; both branches produce the same aliases so
        /// GetKolumny works with either schema.
        /// </summary>
        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr)
        {

            // From 57.4 a voucher also counts as sold when its package id is in the item's
            // sold-packages array.
            if (WersjaBazy.CheckMinimumVersion(57, 4)) {
                // Each row adds 1 to exactly one of sprzedane_liczba or zwrocone_liczba. For a
                // voucher worth 50 that was sold, the four columns are 1, 50, 0, 0; for one that
                // was returned they are 0, 0, 1, 50.
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane) THEN 1 ELSE 0 END as sprzedane_liczba");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane) THEN bon_wartoscbrutto ELSE 0 END as sprzedane_wartosc");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane) THEN 0 ELSE 1 END as zwrocone_liczba");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane) THEN 0 ELSE bon_wartoscbrutto END as zwrocone_wartosc");
                querybuilder.AppendSelect("dop_nazwa");
                querybuilder.AppendSelect("bon_id as id_bonu");
                querybuilder.AppendSelect("dok_datautworzenia as data_operacji");
                querybuilder.AppendSelect("dok_numerpelny");
                querybuilder.AppendSelect("bon_terminwaznoscido");
                // A signed value: 50 for a sale, -50 for a return, so group sums give the net
                // amount.
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane)  THEN bon_wartoscbrutto ELSE -1 * bon_wartoscbrutto END as wartosc_bonu");
                // 's' marks a sale and 'z' a return. The same CASE is repeated in GROUP BY and
                // must stay identical to it.
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane)  THEN 's' ELSE 'z' END as typ_operacji");
            } else {
                // Older schema: only the per-item voucher arrays exist, so the package test is
                // absent.
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN bon_wartoscbrutto ELSE -1 * bon_wartoscbrutto END as wartosc_bonu");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN 1 ELSE 0 END as sprzedane_liczba");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN bon_wartoscbrutto ELSE 0 END as sprzedane_wartosc");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN 0 ELSE 1 END as zwrocone_liczba");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN 0 ELSE bon_wartoscbrutto END as zwrocone_wartosc");
                querybuilder.AppendSelect("dop_nazwa");
                querybuilder.AppendSelect("bon_id as id_bonu");
                querybuilder.AppendSelect("dok_datautworzenia as data_operacji");
                querybuilder.AppendSelect("dok_numerpelny");
                querybuilder.AppendSelect("bon_terminwaznoscido");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN bon_wartoscbrutto ELSE -1 * bon_wartoscbrutto END as wartosc_bonu");
                querybuilder.AppendSelect("CASE WHEN bon_id =ANY (dpo_bonysprzedane) THEN 's' ELSE 'z' END as typ_operacji");
            }
        }

        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            if (WersjaBazy.CheckMinimumVersion(57, 4)) {

                // Series are reached through the item's own series id, restricted to voucher items
                // (type 5) and package items (type 7).
                querybuilder.AppendFrom("t_dokumentypozycje");
                querybuilder.AppendJoin("INNER JOIN t_bonyserie ON dop_idseriibonu = bos_id AND(dop_typ = 5 OR dop_typ = 7)");

                //dodanie wszystkich pol slownikowych serii voucherow
                foreach (var pole in PolaGrupowania.Where(p => p.StartsWith("seriabonow_slownik_"))) {
                    // The numeric suffix of a grouping field such as "seriabonow_slownik_12" gives
                    // dictionary id 12. A field whose suffix does not parse adds no join. The join
                    // alias equals the field name, and a value matches when the series' JSON entry
                    // for that dictionary contains its slw_id.
                    if (int.TryParse(pole.Replace("seriabonow_slownik_", string.Empty), out int idslownika)) {
                        querybuilder.AppendJoin($@"LEFT JOIN
                                (
                                  select slw_idslownika, slw_id, slw_wartosc  from t_slownikiwartosci 
                                  where slw_idslownika  = {idslownika}
                                ) seriabonow_slownik_{idslownika} ON bos_wartoscislownikow->'{idslownika}' @> seriabonow_slownik_{idslownika}.slw_id::TEXT::JSONB");
                    }
                }

                // Both joins are LEFT and gated on the item type, so on any row at most one of the
                // dpo_ or dpv_ column sets is filled.
                querybuilder.AppendJoin("LEFT JOIN t_dokumentypozycjebony ON dop_typ = 5 AND dop_id = dpo_idpozycjidokumentu");
                querybuilder.AppendJoin("LEFT JOIN t_dokumentypozycjepakietyvoucherow ON dop_typ = 7 AND dop_id = dpv_idpozycjidokumentu");
                // A voucher in the sold array joins only when the returned array is empty;
                // array_upper of an empty or null array is null, which COALESCE turns into 0. A
                // voucher in the returned array joins only when it is absent from the sold array.
                // Package ids follow the same rule.
                querybuilder.AppendJoin("INNER JOIN t_bony ON((bon_id = ANY(dpo_bonysprzedane) AND COALESCE(array_upper(dpo_bonyzwrocone,1),0) = 0) OR(bon_id = ANY(dpo_bonyzwrocone) AND  NOT(bon_id = ANY(COALESCE(dpo_bonysprzedane, ARRAY[]::INTEGER[])))) ) OR(bon_idpakietuvoucherow IS NOT NULL AND(bon_idpakietuvoucherow = ANY(dpv_pakietysprzedane) AND  COALESCE(array_upper(dpv_pakietyzwrocone, 1), 0) = 0) OR(bon_idpakietuvoucherow = ANY(dpv_pakietyzwrocone) AND  NOT(bon_idpakietuvoucherow = ANY(COALESCE(dpv_pakietysprzedane, ARRAY[]::INTEGER[]))))) ");
                AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, " dok_id = dop_iddokumentu");
            } else {
                // Older schema: an inner join to voucher items keeps only type 5 items, and the
                // series comes from the voucher itself.
                querybuilder.AppendFrom("t_dokumentypozycje");
                querybuilder.AppendJoin("INNER JOIN t_dokumentypozycjebony ON dop_id = dpo_idpozycjidokumentu ");
                querybuilder.AppendJoin("INNER JOIN t_bony ON (bon_id =ANY (dpo_bonysprzedane) AND  COALESCE(array_upper(dpo_bonyzwrocone,1),0) = 0) OR (bon_id =ANY (dpo_bonyzwrocone) AND  NOT (bon_id =ANY (COALESCE(dpo_bonysprzedane,ARRAY[]::INTEGER[]))))");
                querybuilder.AppendJoin("INNER JOIN t_bonyserie ON bon_idserii = bos_id");
                AppendStandardJoin(querybuilder, "dokument", JOIN_TYPE.INNER, " dok_id = dop_iddokumentu");
            }


            // LEFT joins keep documents that lack a contractor, recipient or client.
            AppendStandardJoin(querybuilder, "dokument_kontrahent", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_odbiorca", JOIN_TYPE.LEFT, "");
            AppendStandardJoin(querybuilder, "dokument_klient", JOIN_TYPE.LEFT, "");

        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);
            // The public entry always passes false, so the result table is named "master".
            return wykonajZapytanie(filtr, false);
        }

        private DataSet wykonajZapytanie(FilterData filtr, bool szczegoly)
        {
            base.wykonajZapytanie(filtr);
            DBQueryBuilder querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;

            // Grouping fields are selected first; the same list is grouped and ordered below.
            foreach (var pole in SQLPolaGrupowaniaSelect(PolaGrupowania, "")) {
                querybuilder.AppendSelect(pole);
            }

            // A null cancelled flag counts as not cancelled. Only series of type 2 or 3 are
            // included.
            querybuilder.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
            querybuilder.AppendWhere("(dop_typ = 5 OR dop_typ = 7)");
            querybuilder.AppendWhere("(bos_idtypu = 2 OR bos_idtypu =3)");

            if (WersjaBazy.CheckMinimumVersion(57, 4)) {
                // Sales count only for a document of type 1 with no later sales document, or type
                // 2 that is not an invoice to a receipt. Returns count only for vouchers with
                // status 3 on documents whose zeroing-receipt flag is not set.
                querybuilder.AppendWhere(
                        " ((bon_id =ANY (dpo_bonysprzedane) OR bon_idpakietuvoucherow =ANY(dpv_pakietysprzedane) ) AND ( (dok_idtypudokumentu = 1 AND dok_idostatniegodokumentusprzedazy IS NULL) OR (dok_idtypudokumentu = 2 AND COALESCE(dok_fakturadoparagonu,FALSE) = FALSE))) OR " +
                        "((bon_id =ANY (dpo_bonyzwrocone) OR bon_idpakietuvoucherow =ANY(dpv_pakietyzwrocone) ) AND bon_status = 3 and COALESCE(dok_paragonzerujacyprzedfaktura,FALSE) = FALSE )");
            } else {
                querybuilder.AppendWhere(" ((bon_id =ANY (dpo_bonysprzedane)  ) AND ( (dok_idtypudokumentu = 1 AND dok_idostatniegodokumentusprzedazy IS NULL) OR (dok_idtypudokumentu = 2 AND COALESCE(dok_fakturadoparagonu,FALSE) = FALSE))) OR " +
                "((bon_id =ANY (dpo_bonyzwrocone)  ) AND bon_status = 3 and COALESCE(dok_paragonzerujacyprzedfaktura,FALSE) = FALSE )");
            }

            // Each grouping field is also an ORDER BY key, so rows come sorted by the group
            // hierarchy.
            foreach (var pole in SQLPolaGrupowaniaGroup(PolaGrupowania)) {
                querybuilder.AppendGroupBy(pole);
                querybuilder.AppendOrderBy(pole);
            }

            // Lists the plain columns from SelectFields so they can be selected next to the
            // grouping fields.
            querybuilder.AppendGroupBy("dop_nazwa");
            querybuilder.AppendGroupBy("bon_id");
            querybuilder.AppendGroupBy("dok_datautworzenia");
            querybuilder.AppendGroupBy("dok_numerpelny");
            querybuilder.AppendGroupBy("bon_terminwaznoscido");
            if (WersjaBazy.CheckMinimumVersion(57, 4)) {
                querybuilder.AppendGroupBy("CASE WHEN bon_id =ANY (dpo_bonysprzedane)  OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane)  THEN bon_wartoscbrutto ELSE -1 * bon_wartoscbrutto END");
                querybuilder.AppendGroupBy("CASE WHEN bon_id =ANY (dpo_bonysprzedane)  OR bon_idpakietuvoucherow =ANY (dpv_pakietysprzedane)  THEN 's' ELSE 'z' END");
                // The raw sold arrays are grouped so the CASE expressions in SelectFields that
                // test them are valid under this GROUP BY.
                querybuilder.AppendGroupBy("dpo_bonysprzedane");
                querybuilder.AppendGroupBy("dpv_pakietysprzedane");
            } else {
                querybuilder.AppendGroupBy("CASE WHEN bon_id =ANY (dpo_bonysprzedane)  THEN bon_wartoscbrutto ELSE -1 * bon_wartoscbrutto END");
                querybuilder.AppendGroupBy("CASE WHEN bon_id =ANY (dpo_bonysprzedane)  THEN 's' ELSE 'z' END");
                querybuilder.AppendGroupBy("dpo_bonysprzedane");
            }

            // These are virtual, so a subclass can change the columns or joins while keeping the
            // filters and grouping built here.
            SelectFields(querybuilder, filtr);
            FromPart(querybuilder, filtr);

            //WHERE
            foreach (var opcja in filtr.SQL) {
                // Each filter fragment becomes one more WHERE condition.
                querybuilder.AppendWhere(opcja.Value);
            }

            //PARAMS
            foreach (var param in filtr.DBParams) {
                // Filter parameters are attached to the builder so the fragments above can refer
                // to them.
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }

            string query = querybuilder.GetQuery(false);
            // Result blocks until the query finishes; the table is named "detail" or "master"
            // according to szczegoly.
            return (DataSet)iDB.instance.Query(query, szczegoly ? "detail" : "master").Result;
        }

    }


}
