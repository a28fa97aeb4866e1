/*
 * Base for the sales-versus-returns reports. It defines the twelve output columns (net, VAT, gross
 * and quantity for sales, returns and their difference), the common WHERE rules and the chart
 * settings. GetSQLQuery assembles one query from overridable hooks in a fixed order: grouping
 * fields, SelectFields, FromPart, WherePart, FilterPart. When the "sposob_wyliczania_nettovat"
 * parameter asks for computed VAT, it wraps that query in an outer one that applies
 * SelectFieldsWyliczanie. The MetodaWyliczania field carries that choice between the steps of
 * GetSQLQuery.
 */
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Wykresy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
    public class SprzedazWlasny : KlasaRaportuBase ,IKlasaRaportuGrupowanie
    {
        /// <summary>
        /// Reads a configurable label under the key "raporty|wlasny|etykieta|" plus name, and falls
        /// back to defaultValue when nothing is configured.
        /// </summary>
        public static string getEtykieta(string name,string defaultValue)
        {
            return UstawieniaParametry.GetStringValue("raporty|wlasny|etykieta|" + name, defaultValue);
        }
        /// <summary>
        /// These ids drive both the WHERE restriction here and the choices subclasses offer in
        /// their "dokument_typy" filter.
        /// </summary>
        public static List<int> TYPY_DOKUMENTOW = new List<int>() { 1, 2, 3, 14, 18, 19, 20, 21, 23, 25, 26, 27, 28, 29 };
        /// <summary>
        /// Each DataField must match a column alias produced by SelectFields or
        /// SelectFieldsWyliczanie. Grupa groups the four measures under sales, returns or
        /// difference headings, and each heading can be overridden through getEtykieta.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna>()
            {
                new Kolumna {
                    Grupa = getEtykieta("sprzedaz", "{^sprzedaz}".Translate("SPRZEDAZ")),
                    Header = "{^netto}".Translate("NETTO"),
                    DataField = "sprzedaz_netto",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 75
                },
                new Kolumna {
                    Grupa = getEtykieta("sprzedaz", "{^sprzedaz}".Translate("SPRZEDAZ")),
                    Header = "{^vat}".Translate("VAT"),
                    DataField = "sprzedaz_vat",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 65
                },
                new Kolumna {
                    Grupa = getEtykieta("sprzedaz", "{^sprzedaz}".Translate("SPRZEDAZ")),
                    Header = "{^brutto}".Translate("BRUTTO"),
                    DataField = "sprzedaz_brutto",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 90
                },
                new Kolumna {
                    Grupa = getEtykieta("sprzedaz", "{^sprzedaz}".Translate("SPRZEDAZ")),
                    Header = "{^ilosc}".Translate("ILOŚĆ"),
                    DataField = "sprzedaz_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width= 50
                },
                new Kolumna {
                    Grupa = getEtykieta("zwroty", "{^zwroty}".Translate("ZWROTY")),
                    Header = "{^netto}".Translate("NETTO"),
                    DataField = "zwroty_netto",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 75
                },
                new Kolumna {
                    Grupa = getEtykieta("zwroty", "{^zwroty}".Translate("ZWROTY")),
                    Header = "{^vat}".Translate("VAT"),
                    DataField = "zwroty_vat",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 65
                },
                new Kolumna {
                    Grupa = getEtykieta("zwroty", "{^zwroty}".Translate("ZWROTY")),
                    Header = "{^brutto}".Translate("BRUTTO"),
                    DataField = "zwroty_brutto",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 90
                },
                new Kolumna {
                    Grupa = getEtykieta("zwroty", "{^zwroty}".Translate("ZWROTY")),
                    Header = "{^ilosc}".Translate("ILOŚĆ"),
                    DataField = "zwroty_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width= 50
                },
                new Kolumna {
                    Grupa = getEtykieta("roznica", "{^roznica}".Translate("RÓŻNICA")),
                    Header = "{^netto}".Translate("NETTO"),
                    DataField = "roznica_netto",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 75
                },
                new Kolumna {
                    Grupa = getEtykieta("roznica", "{^roznica}".Translate("RÓŻNICA")),
                    Header = "{^vat}".Translate("VAT"),
                    DataField = "roznica_vat",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 65
                },
                new Kolumna {
                    Grupa = getEtykieta("roznica", "{^roznica}".Translate("RÓŻNICA")),
                    Header = "{^brutto}".Translate("BRUTTO"),
                    DataField = "roznica_brutto",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.MONEY_FORMAT,
                    Width= 90
                },
                new Kolumna {
                    Grupa = getEtykieta("roznica", "{^roznica}".Translate("RÓŻNICA")),
                    Header = "{^ilosc}".Translate("ILOŚĆ"),
                    DataField = "roznica_ilosc",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    PivotArea = PivotArea.DataArea,
                    DataType = FieldType.Decimal,
                    Format = XR_BaseRaport.ILOSC_FORMAT,
                    Width= 50
                }
            };
        }
        /// <summary>
        /// Names of query placeholders that filter SQL may fill instead of being appended to WHERE.
        /// The empty default sends every filter to WHERE.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string>();
        }
        /// <summary>
        /// Grouping categories a subclass allows; the base allows none.
        /// </summary>
        public virtual List<string> getKategorieGrupowania()
        {
            return new List<string>();
        }
        public bool GrupowanieRequired => true;
        /// <summary>
        /// Set at the start of every GetSQLQuery call, so a value left over from an earlier call
        /// never carries into the next query.
        /// </summary>
        protected FILTER_SPOSOB_WYLICZANIA_NETTOVAT MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.SUMUJ_Z_POZYCJI;

        public SprzedazWlasny():base()
        {
            // Switches on the calculation-precision and column-selection options that the base
            // class offers.
            OptionDokladnoscObliczen = true;
            OptionKolumny = true;
        }

        protected virtual void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        { }
        protected virtual void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        { }

        protected virtual void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
        }
        protected virtual void WherePart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // A NULL cancellation flag counts as not cancelled, so only documents explicitly
            // marked as cancelled are dropped.
            querybuilder.AppendWhere("COALESCE(dok_anulowany,FALSE) = FALSE");
            // The id list is turned into a database array literal and matched with =ANY.
            querybuilder.AppendWhere("dok_idtypudokumentu =ANY(" + DBHelper.ParseIntArrayToDB(TYPY_DOKUMENTOW) + ")");
            // Zero-priced positions are excluded only when a payment-form filter is given and it
            // omits RABAT. With no payment-form filter, or with RABAT selected, positions at price
            // 0 stay in.
            if (filtr.DBParams.ContainsKey("dokument_formyplatnosci")
                && !filtr.DBParams.GetIntegerListToObject("dokument_formyplatnosci").Contains((int)FILTER_VALUE_FORMAPLATNOSCI.RABAT))
            {
                querybuilder.AppendWhere("dop_cenabrutto > 0");
            }
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {
            // Every named placeholder starts as "1=1", so a placeholder that no filter fills is a
            // no-op condition.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            // A filter whose key names a placeholder replaces it; any other filter's SQL becomes
            // an extra WHERE condition.
            foreach (var filterSql in filtr.SQL)
            {
                //sprawdzamy czy nie ma czesci where i dodajemy do zapytania
                if (getQueryPartsFromFilters().Contains(filterSql.Key))
                {
                    querybuilder.SetQueryPart(filterSql.Key, filterSql.Value);
                }
                else
                {
                    querybuilder.AppendWhere(filterSql.Value);
                }
            }
            // Every filter parameter is bound to the query, including parameters that no SQL
            // fragment refers to.
            foreach (KeyValuePair<string, object> keyValue in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, keyValue.Key, keyValue.Value);
            }
        }

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);
            string Query = GetSQLQuery(filtr);
            // The "master" name passed here is the same one WykresGetDataTable uses to pick the
            // table out of the DataSet.
            DBResult idbres = iDB.instance.Query(Query, "master");
            return (DataSet)idbres.Result;
        }

        public string GetSQLQuery(FilterData filtr)
        {
            // Only the WYLICZAJ value selects computed VAT. A missing parameter, or any other
            // value, falls back to summing per-position VAT.
            if (filtr.DBParams.GetInteger("sposob_wyliczania_nettovat", (int)FILTER_SPOSOB_WYLICZANIA_NETTOVAT.SUMUJ_Z_POZYCJI) == (int)FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
            {
                MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ;
            }
            else
            {
                MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.SUMUJ_Z_POZYCJI;
            }
            DBQueryBuilder querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;
            //SELECT
            string subqueryFields;
            // Each grouping field is selected, grouped and ordered, so rows come out one per
            // grouping combination in grouping order.
            foreach (string field in SQLPolaGrupowaniaSelect(PolaGrupowania, ""))
            {
                querybuilder.AppendSelect(field);
            }
            foreach (string group in SQLPolaGrupowaniaGroup(PolaGrupowania))
            {
                querybuilder.AppendGroupBy(group);
                querybuilder.AppendOrderBy(group);
            }
            //dodanie wyników sumujących dla grupujących
            SelectFields(querybuilder, filtr);

            // In computed mode the inner query is also split by VAT rate. Otherwise the outer
            // query could not apply the rate to the summed gross of each group.
            if (MetodaWyliczania == FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
            {
                querybuilder.AppendSelect("sta_wartosc");
                querybuilder.AppendGroupBy("sta_wartosc");
            }
            //FROM
            FromPart(querybuilder, filtr);

            //WHERE
            WherePart(querybuilder, filtr);

            //FILTRY
            FilterPart(querybuilder, filtr);

            // The single-level query is built here. It is returned as is unless computed mode
            // wraps it.
            subqueryFields = querybuilder.GetQuery(false);

            // Wyliczanie netto vat na końcu
            if (MetodaWyliczania == FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ)
            {
                // A fresh builder is needed because the outer query has its own SELECT, GROUP BY
                // and FROM around the inner text. Example with DokladnoscObliczen 2: three 1.00
                // gross positions at 23% give per-position VAT 0.19 each, 0.57 in total, but the
                // computed VAT on 3.00 is 0.56.
                querybuilder = new DBQueryBuilder();
                querybuilder.UseNewLine = true;
                // The outer query groups by the grouping names the inner query exposes, which
                // merges the per-rate rows back into one row per grouping combination.
                foreach (string groupField in SQLPolaGrupowaniaSelectNames(PolaGrupowania, ""))
                {
                    querybuilder.AppendSelect(groupField);
                    querybuilder.AppendGroupBy(groupField);
                    querybuilder.AppendOrderBy(groupField);
                }
                SelectFieldsWyliczanie(querybuilder, filtr);

                querybuilder.AppendFrom("(" + subqueryFields + ") podzapytanie");

            }

            // Returns the outer query in computed mode and the single-level query otherwise, since
            // querybuilder was only replaced in the first case.
            return querybuilder.GetQuery(false);

        }

        #region Wykresy
        public override bool WykresCzyDostepny()
        {
            return true;
        }

        public override void WykresSprawdzWarunkiPoczatkowe(FilterData filtr)
        {
            List<string> fieldsGrupowania = filtr.DBParams.GetStringListToObject("pola_grupowania");
            // More than one grouping field is rejected; zero or one passes this check.
            if (fieldsGrupowania.Count > 1)
                throw new iKsorisException("Wykres można wygenerować tylko dla jednego pola grupowania", null);
        }
        public override DataTable WykresGetDataTable(DataSet ds)
        {
            return ds.Tables["master"];
        }
        /// <summary>
        /// Both chart series plot net-of-returns figures: the difference in quantity and the
        /// difference in gross value.
        /// </summary>
        public override List<SeriaWykresu> WykresGetDostepneSerie()
        {
            return new List<SeriaWykresu>() {
                new SeriaWykresu("{liczba_sprzedanych}".Translate("Liczba sprzedanych"), "roznica_ilosc" , 1, "{liczba_sprzedanych}".Translate("Liczba sprzedanych"), false),//numbers serie
                new SeriaWykresu("{wartosc_sprzedanych}".Translate("Wartość sprzedanych"), "roznica_brutto" , 2, "{wartosc_sprzedanych}".Translate("Wartość sprzedanych"), false),//sum serie
            };

        }

        public override string WykresPoleArgumentu(FilterData filtr)
        {
            List<string> grupowania = filtr.DBParams.GetStringListToObject("pola_grupowania");
            // The argument column is the last grouping field with "_value" appended. With the
            // one-field limit that field is the only one, and an empty list makes Last() throw.
            return grupowania.Last() + "_value";
        }
        public override string WykresAxisXLabel(FilterData filtr)
        {
            // The X-axis label is taken from the "Pola grupowania" header parameter of the filter.
            return filtr.HeaderParams["Pola grupowania"];
        }
        #endregion

    }

}
