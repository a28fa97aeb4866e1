/*
 * Produces the returns report by generating a ZwrotyXR itself instead of going through a
 * column-based query. The constructor sets the default sort and the filters. GenerateReport then
 * reads the chosen sort, maps it to a sort field for each returned-document dataset, and runs up
 * to six database functions. Each function's dataset is fetched only if the document-type filter
 * allows it. SetParams turns the filter values into the named parameters that every function call
 * shares.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;


namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    /// <summary>
    /// Implements IKlasaRaportuOwnGenerate, so the report object comes from GenerateReport rather
    /// than from a shared query of this class.
    /// </summary>
    public class Zwrotow : KlasaRaportuBase, IKlasaRaportuOwnGenerate
    {
        /// <summary>
        /// These SQL strings are the only values GenerateReport's switch recognises; they are
        /// passed to the wydruk_wlasny filter as its sort choices.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>()
            {
                new SortOption()
                {
                    Name = "{data_zwrotu}".Translate("Data zwrotu"),
                    SQL = "datagodzina_zwrotu"
                },
                 new SortOption()
                {
                     Name = "{data_zwrotu_malejaco}".Translate("Data zwrotu (malejąco)"),
                     SQL = "datagodzina_zwrotu DESC"
                },
                new SortOption()
                 {
                     Name = "{data_oryginalu}".Translate("Data oryginału"),
                     SQL = "oryginal_datawystawienia"
                 },
                 new SortOption()
                 {
                     Name = "{data_oryginalu_malejaco}".Translate("Data oryginału (malejąco)"),
                     SQL = "oryginal_datawystawienia DESC"
                 },
            };
        }
        public Zwrotow() : base()
        {
            // Default sort by return date and time, which is also the fallback GenerateReport uses
            // when no sortsql parameter is present.
            SortSQL = "datagodzina_zwrotu";
            OptionSortowanie = true;

            // The wydruk_wlasny filter receives sorting enabled and the same option list, so the
            // sortsql value it supplies is expected to be one of those strings.
            var wrw = AddStandardFilter(nameof(OpcjeFiltrow.wydruk_wlasny));
            (wrw.Settings as WydrukWlasnyFilterSettings).OptionSortowanie = true;
            (wrw.Settings as WydrukWlasnyFilterSettings).OpcjeSortowania = GetOpcjeSortowania();
            AddStandardFilter(nameof(OpcjeFiltrow.okres));
            AddStandardFilter(nameof(OpcjeFiltrow.dokument_kasjerzy));
            AddStandardFilter(nameof(OpcjeFiltrow.dokument_stanowisko));
            AddStandardFilter(nameof(OpcjeFiltrow.dokument_typy));
            AddStandardFilter(nameof(OpcjeFiltrow.dokument_formyplatnosci));
            AddStandardFilter(nameof(OpcjeFiltrow.typ_zwrotu));
        }
        /// <summary>
        /// Sets all six named parameters on every query, whatever function it calls.
        /// </summary>
        private void SetParams(DBQueryBuilder query, FilterData parameters)
        {
            // The period bounds come from the okres filter's okres_od and okres_do values.
            query.SetParamValue("DataZwrotuOd", parameters.DBParams.GetDateToDB("okres_od"));
            query.SetParamValue("DataZwrotuDo", parameters.DBParams.GetDateToDB("okres_do"));
            // A selected list is converted with DBHelper.ParseIntArrayToDB. A filter that is not
            // set becomes "null", which is meant to leave that criterion open in the database
            // function.
            if (parameters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_kasjerzy)))
                query.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_kasjerzy)).ToArray()));
            else
                query.SetParamValue("Pracownicy", "null");

            if (parameters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_stanowisko)))
                query.SetParamValue("Stanowiska", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_stanowisko)).ToArray()));
            else
                query.SetParamValue("Stanowiska", "null");

            if (parameters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_formyplatnosci)))
                query.SetParamValue("FormyPlatnosci", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_formyplatnosci)).ToArray()));
            else
                query.SetParamValue("FormyPlatnosci", "null");

            if (parameters.DBParams.ContainsKey(nameof(OpcjeFiltrow.typ_zwrotu)))
                query.SetParamValue("TypyZwrotow", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.typ_zwrotu)).ToArray()));
            else
                query.SetParamValue("TypyZwrotow", "null");
        }
        /// <summary>
        /// Each get method wraps one set-returning function in a query and names the resulting
        /// table, here ZwrotyParagony, so the report can find it.
        /// </summary>
        private DataSet getParagony(FilterData parameters)
        {
            var query = new DBQueryBuilder();
            query.AppendFrom(" fr_zwroty_paragony(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:FormyPlatnosci,:TypyZwrotow) ");
            SetParams(query, parameters);
            var src = query.GetQuery();
            return (DataSet)iDB.instance.Query(src, "ZwrotyParagony").Result;
        }
        private DataSet getFaktury(FilterData parameters)
        {
            var query = new DBQueryBuilder();
            query.AppendFrom(" fr_zwroty_faktury(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:FormyPlatnosci,:TypyZwrotow) ");
            SetParams(query, parameters);
            var src = query.GetQuery();
            return (DataSet)iDB.instance.Query(src, "ZwrotyFaktury").Result;
        }
        private DataSet getBezplatne(FilterData parameters)
        {
            var query = new DBQueryBuilder();
            // The functions for free issues, RV and WZ take no :FormyPlatnosci argument. The
            // FormyPlatnosci value set by SetParams therefore affects only the receipt, invoice
            // and note functions.
            query.AppendFrom(" fr_zwroty_bezplatnych(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:TypyZwrotow) ");
            SetParams(query, parameters);
            var src = query.GetQuery();
            return (DataSet)iDB.instance.Query(src, "ZwrotyBezplatne").Result;
        }
        private DataSet getVouchery(FilterData parameters)
        {
            var query = new DBQueryBuilder();
            query.AppendFrom(" fr_zwroty_rv(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:TypyZwrotow) ");
            SetParams(query, parameters);
            var src = query.GetQuery();
            return (DataSet)iDB.instance.Query(src, "ZwrotyRV").Result;
        }
        private DataSet getWZ(FilterData parameters)
        {
            var query = new DBQueryBuilder();
            query.AppendFrom(" fr_zwroty_wz(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:TypyZwrotow) ");
            SetParams(query, parameters);
            var src = query.GetQuery();
            return (DataSet)iDB.instance.Query(src, "ZwrotyWZ").Result;
        }
        private DataSet getNoty(FilterData parameters)
        {
            var query = new DBQueryBuilder();
            query.AppendFrom(" fr_zwroty_noty(:DataZwrotuOd,:DataZwrotuDo,:Pracownicy,:Stanowiska,:FormyPlatnosci,:TypyZwrotow) ");
            SetParams(query, parameters);
            var src = query.GetQuery();
            return (DataSet)iDB.instance.Query(src, "ZwrotyNoty").Result;
        }
        /// <summary>
        /// The order of steps matters: the sort fields and report settings are set first, the
        /// datasets are assigned next, and rap.GenerateRaport runs last with everything in place.
        /// </summary>
        public virtual DevExpress.XtraReports.UI.XtraReport GenerateReport(AlraRel.iKSORIS.Raporty.Filters.FilterData dbfilters)
        {
            // A sortsql value missing from the filter parameters falls back to return date
            // ascending.
            SortSQL = dbfilters.DBParams.GetString("sortsql", "datagodzina_zwrotu");

            ZwrotyXR rap = new ZwrotyXR();
            rap.ParametryRaportu = dbfilters.HeaderParams;
            rap.Settings = dbfilters.WydrukParams;
            rap.DisplayName = "Zestawienie zwrotów";

            // Each case sets the direction and a sort column for each dataset, since the datasets
            // name their date columns differently. For return dates, the RV dataset sorts by
            // krv_datagodzina and the others by datagodzina_zwrotu. An unrecognised value matches
            // no case and leaves the report's own sort settings untouched.
            switch (SortSQL)
            {
                case "datagodzina_zwrotu":
                    rap.SortOrder = XRColumnSortOrder.Ascending;
                    rap.ParagonySortField = "datagodzina_zwrotu";
                    rap.FakturySortField = "datagodzina_zwrotu";
                    rap.BezplatneSortField = "datagodzina_zwrotu";
                    rap.RVSortField = "krv_datagodzina";
                    rap.WZSortField = "datagodzina_zwrotu";
                    break;
                case "datagodzina_zwrotu DESC":
                    rap.SortOrder = XRColumnSortOrder.Descending;
                    rap.ParagonySortField = "datagodzina_zwrotu";
                    rap.FakturySortField = "datagodzina_zwrotu";
                    rap.BezplatneSortField = "datagodzina_zwrotu";
                    rap.RVSortField = "krv_datagodzina";
                    rap.WZSortField = "datagodzina_zwrotu";
                    break;
                case "oryginal_datawystawienia":
                    rap.SortOrder = XRColumnSortOrder.Ascending;
                    rap.ParagonySortField = "datagodzina_sprzedazy";
                    rap.FakturySortField = "faktura_datawystawienia";
                    rap.BezplatneSortField = "oryginal_datawystawienia";
                    rap.RVSortField = "rv_datawystawienia";
                    rap.WZSortField = "wz_datawystawienia";
                    break;
                case "oryginal_datawystawienia DESC":
                    rap.SortOrder = XRColumnSortOrder.Descending;
                    rap.ParagonySortField = "datagodzina_sprzedazy";
                    rap.FakturySortField = "faktura_datawystawienia";
                    rap.BezplatneSortField = "oryginal_datawystawienia";
                    rap.RVSortField = "rv_datawystawienia";
                    rap.WZSortField = "wz_datawystawienia";
                    break;
            }


            // Each dataset is queried only when no document-type filter is set or the list
            // contains its type. For example, types [PARAGON, RV] fetch only Paragony and RV, and
            // the other properties stay unassigned.
            if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_typy)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_typy)).Contains((int)DokumentyTypEnum.PARAGON))
                rap.Paragony = getParagony(dbfilters);
            if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_typy)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_typy)).Contains((int)DokumentyTypEnum.FAKTURA_VAT))
                rap.Faktury = getFaktury(dbfilters);
            if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_typy)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_typy)).Contains((int)DokumentyTypEnum.WYDANIE_BIL_BEZPL))
            {
                // Free issues also need the payment-form filter to be unset or to include
                // BEZPLATNE. If that filter lists only other forms, no free-issue query runs.
                if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_formyplatnosci)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_formyplatnosci)).Contains((int)DokumentyFormaPlatnosciEnum.BEZPLATNE))
                    rap.Bezplatne = getBezplatne(dbfilters);
            }
            if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_typy)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_typy)).Contains((int)DokumentyTypEnum.RV))
                rap.RV = getVouchery(dbfilters);
            if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_typy)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_typy)).Contains((int)DokumentyTypEnum.WZ))
                rap.WZ = getWZ(dbfilters);
            // Notes are queried only when the database reports at least version 75.12, so
            // fr_zwroty_noty is not called on older schemas.
            if (WersjaBazy.CheckMinimumVersion(75, 12))
            {
                if (!dbfilters.DBParams.ContainsKey(nameof(OpcjeFiltrow.dokument_typy)) || dbfilters.DBParams.GetIntegerListToObject(nameof(OpcjeFiltrow.dokument_typy)).Contains((int)DokumentyTypEnum.NOTA_KSIEGOWA))
                    rap.Noty = getNoty(dbfilters);
            }
            // Hands this instance to the report, which builds its layout from the datasets
            // assigned above.
            rap.GenerateRaport(this);
            return rap;
        }
    }
}
