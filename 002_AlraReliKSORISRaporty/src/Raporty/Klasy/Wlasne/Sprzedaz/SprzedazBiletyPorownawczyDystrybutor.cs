/*
 * Builds a ticket report that sets sales, returns and their difference at the standard price
 * beside the same figures at the distributor price, splitting each into net, VAT and gross, with
 * quantities for the standard figures. GetKolumny declares the pivot columns and
 * GetDomyslneKolumny picks the ones selected by default. Their DataField names equal the SQL
 * aliases written by SelectFields and SelectFieldsWyliczanie when sufix is empty. SelectFields
 * emits the first aggregation, either per ticket or from stored quantities, and
 * SelectFieldsWyliczanie sums columns with those names again, deriving net and VAT anew from the
 * gross totals.
 */
using DevExpress.Data;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPivotGrid;
using Newtonsoft.Json;
using log4net;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using static AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz.SprzedazWlasny;
using static AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base.XR_BaseRaport;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
    /// <summary>
    /// Everything not overridden here comes from SprzedazBiletyWlasny; this class replaces the
    /// column list, the default selection, the constructor's filter set and both SELECT builders.
    /// </summary>
    public class SprzedazBiletyPorownawczyDystrybutor : SprzedazBiletyWlasny
    {
        /// <summary>
        /// Returns 21 columns in three groups of seven (sales, returns, difference). Each group
        /// lists net, VAT and gross at the standard price, then the same three at the distributor
        /// price, then the quantity. There is no distributor quantity column, and SelectFields
        /// emits none, because the count does not depend on the price. A new list is built on every
        /// call.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            return new List<Kolumna> {
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^netto}".Translate("NETTO"), DataField = "sprzedaz_netto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea,DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 75},
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^vat}".Translate("VAT"), DataField = "sprzedaz_vat", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 65},
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^brutto}".Translate("BRUTTO"), DataField = "sprzedaz_brutto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT ,Width = 90},
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^dys_netto}".Translate("DYS. NETTO"), DataField = "dystr_sprzedaz_netto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea,DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 75},
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^dys_vat}".Translate("DYS. VAT"), DataField = "dystr_sprzedaz_vat", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 65},
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^dys_brutto}".Translate("DYS. BRUTTO"), DataField = "dystr_sprzedaz_brutto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT ,Width = 90},
                new Kolumna() { Grupa = getEtykieta("sprzedaz", "SPRZEDAZ") , Header = "{^ilosc}".Translate("ILOŚĆ"), DataField = "sprzedaz_ilosc", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = ILOSC_FORMAT , Width = 50},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^netto}".Translate("NETTO"), DataField = "zwroty_netto", Typ=Kolumna_Typ.DANE,  AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 75},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^vat}".Translate("VAT"), DataField = "zwroty_vat", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 65},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^brutto}".Translate("BRUTTO"), DataField = "zwroty_brutto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 90},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^dys_netto}".Translate("DYS. NETTO"), DataField = "dystr_zwroty_netto", Typ=Kolumna_Typ.DANE,  AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 75},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^dys_vat}".Translate("DYS. VAT"), DataField = "dystr_zwroty_vat", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 65},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^dys_brutto}".Translate("DYS. BRUTTO"), DataField = "dystr_zwroty_brutto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 90},
                new Kolumna() { Grupa = getEtykieta("zwroty", "ZWROTY") , Header = "{^ilosc}".Translate("ILOŚĆ"), DataField = "zwroty_ilosc", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = ILOSC_FORMAT , Width = 50},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^netto}".Translate("NETTO"), DataField = "roznica_netto", Typ=Kolumna_Typ.DANE,  AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 75},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^vat}".Translate("VAT"), DataField = "roznica_vat", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 65},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^brutto}".Translate("BRUTTO"), DataField = "roznica_brutto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 90},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^dys_netto}".Translate("DYS. NETTO"), DataField = "dystr_roznica_netto", Typ=Kolumna_Typ.DANE,  AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 75},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^dys_vat}".Translate("DYS. VAT"), DataField = "dystr_roznica_vat", Typ=Kolumna_Typ.DANE,  AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 65},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^dys_brutto}".Translate("DYS. BRUTTO"), DataField = "dystr_roznica_brutto", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = MONEY_FORMAT , Width = 90},
                new Kolumna() { Grupa = getEtykieta("roznica", "RÓŻNICA") , Header = "{^ilosc}".Translate("ILOŚĆ"), DataField = "roznica_ilosc", Typ=Kolumna_Typ.DANE, AllowSummary=true, PivotArea=PivotArea.DataArea, DataType = FieldType.Decimal, Format = ILOSC_FORMAT , Width = 50},
            };
        }

        /// <summary>
        /// Określa, które kolumny mają być wybrane domyślnie na liście
        /// </summary>
        /// <returns>DataField istniejących kolumn</returns>
        public override List<string> GetDomyslneKolumny()
        {
            // Default selection: the four standard difference columns and the three distributor
            // difference columns; each entry must be a DataField present in GetKolumny.
            return new List<string> {
                "roznica_netto","roznica_vat","roznica_brutto","roznica_ilosc","dystr_roznica_netto","dystr_roznica_vat","dystr_roznica_brutto"
            };
        }

        /// <summary>
        /// The base constructor runs first and registers the standard filters; this one then
        /// deletes the 'cena_z_grupy_biletow' and 'dystrybutorzy_cena' filters, since both prices
        /// appear side by side in this report.
        /// </summary>
        public SprzedazBiletyPorownawczyDystrybutor() : base()
        {
            DelStandardFilter("cena_z_grupy_biletow");
            DelStandardFilter("dystrybutorzy_cena");
        }

        /// <summary>
        /// Appends 21 aggregate columns to the query: 4 each for sales, returns and difference at
        /// pola, then 3 each at the distributor price. sufix is added to every alias so the set can
        /// be selected more than once under distinct names. warunek is an optional SQL predicate
        /// that limits which rows count; an empty string means no limit. Amounts are rounded to
        /// DokladnoscObliczen decimal places.
        /// </summary>
        protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "", string warunek = "")
        {
            // All three fragments stay empty when warunek is empty, so concatenating them leaves
            // every expression unchanged.
            string selWarunek1 = string.Empty, selWarunek2 = string.Empty, selWarunek3 = string.Empty;
            // Price for the standard columns; by default the gross price dop_cenabrutto.
            string pola = "dop_cenabrutto";
            // Only the value 2 switches the price; a missing key, or any other value, keeps
            // dop_cenabrutto. The fallback 1 passed to GetInteger is not 2 either.
            if (filtr.DBParams.ContainsKey("dystrybutorzy_cena") && filtr.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2)
            {
                // Distributor price, falling back to the gross price where cpo_cenadystrybutor is
                // NULL; in this case the standard and dystr_ columns come out equal.
                pola = "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)";
            }

            // selWarunek1 and selWarunek3 wrap a value as CASE WHEN warunek THEN value ELSE 0 END
            // for the quantity branch. selWarunek2 ANDs warunek into the CASE the per-ticket
            // branch already has. Example: warunek "x > 0" turns SUM(dpb_iloscsprzedanych) into
            // SUM(CASE WHEN x > 0 THEN dpb_iloscsprzedanych ELSE 0 END).
            if (warunek.Length > 0)
            {
                selWarunek1 = "CASE WHEN " + warunek + " THEN ";
                selWarunek3 = " ELSE 0 END";
                selWarunek2 = " AND " + warunek;
            }

            // In the per-ticket branch each row is tested for bil_id being in the sold or returned
            // id arrays, and each match adds one ticket at one price. Otherwise the stored counts
            // dpb_iloscsprzedanych and dpb_ilosczwroconych are multiplied by the price.
            if (requireBilety(filtr))
            {
                // VAT is taken out of the gross price as price * rate / (100 + rate) and rounded
                // per row; net is the price minus that rounded VAT. Example: price 123.00 at rate
                // 23 gives VAT 123 * 23 / 123 = 23.00 and net 100.00.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " - ROUND( " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                // VAT is rounded inside SUM per row, the same rounding the net column subtracts,
                // so before the outer ROUND the net and VAT sums add up exactly to the gross sum.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                // COALESCE turns the NULL that SUM gives over no rows into 0.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                // Adds 1 for each row whose bil_id is in the sold array and meets warunek.
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN 1 ELSE 0 END), 0) as sprzedaz_ilosc" + sufix);

                // zwrot
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " - ROUND( " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                // Same formula as sales VAT, but tested against dpb_biletyzwrocone.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN 1 ELSE 0 END), 0) as zwroty_ilosc" + sufix);

                // sprzedaz - zwroty
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " - ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ELSE 0 END),0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " - ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                // Each difference is the sales sum minus the returns sum. Both are COALESCEd
                // separately, so a group with sales but no returns still yields a number, and the
                // result is rounded once. Example: sales VAT 23.00 and returns VAT 4.60 give
                // 18.40.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                // Gross difference at pola; example: sales 246.00 minus returns 123.00 gives
                // 123.00.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                // Quantity difference, e.g. 5 sold and 2 returned gives 3; it goes negative when a
                // group has more returns than sales.
                querybuilder.AppendSelect("COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN 1 ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN 1 ELSE 0 END), 0) as roznica_ilosc" + sufix);

                // sprzedaz przez dystrybutorow
                pola = "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)";
                // pola was just reset to the distributor price whatever dystrybutorzy_cena holds,
                // so every dystr_ column from here on uses cpo_cenadystrybutor, or dop_cenabrutto
                // where it is NULL.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " - ROUND( " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as dystr_sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as dystr_sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as dystr_sprzedaz_brutto" + sufix);

                // zwrot przez dystrybutorow
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " - ROUND( " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) , " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as dystr_zwroty_netto" + sufix);
                // Distributor returns use the same shape as the standard returns columns, at the
                // distributor price.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ),0)," + DokladnoscObliczen + ") as dystr_zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as dystr_zwroty_brutto" + sufix);

                // sprzedaz - zwroty - dystrybutorzy
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " - ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ELSE 0 END),0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " - ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ") ELSE 0 END),0)," + DokladnoscObliczen + ") as dystr_roznica_netto" + sufix);
                // Distributor VAT difference: summed per-row rounded sales VAT minus summed
                // per-row rounded returns VAT.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND( CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) ELSE 0 END, " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as dystr_roznica_vat" + sufix);
                // Example: distributor sales gross 90.00 and returns 30.00 give 60.00.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletysprzedane) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0) - COALESCE(SUM(CASE WHEN bil_id =ANY(dpb_biletyzwrocone) " + selWarunek2 + " THEN " + pola + " ELSE 0 END), 0)," + DokladnoscObliczen + ") as dystr_roznica_brutto" + sufix);
            }
            else
            {
                // Quantity branch: a row's amount is count times price, and VAT is taken from that
                // product, so rounding happens once per row rather than once per ticket. Example:
                // 3 tickets at 12.30 with rate 23 give gross 36.90, VAT 36.90 * 23 / 123 = 6.90
                // and net 30.00.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " - ROUND( dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0)," + DokladnoscObliczen + ") as sprzedaz_netto" + sufix);
                // selWarunek1 and selWarunek3 wrap the whole product, so rows failing warunek add
                // 0; the per-row ROUND sits outside that CASE.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " + selWarunek3 + " , " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " " + selWarunek3 + "), 0)," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
                // Sums the stored counts instead of counting rows.
                querybuilder.AppendSelect("COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych" + selWarunek3 + "), 0) as sprzedaz_ilosc" + sufix);

                // zwrot
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + " - ROUND( dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0)," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
                // Returns VAT from dpb_ilosczwroconych, rounded per row like sales VAT.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + selWarunek1 + "dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + selWarunek3 + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + "" + selWarunek3 + "), 0)," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
                // Returned count, summed from the stored counts.
                querybuilder.AppendSelect("COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych" + selWarunek3 + "), 0) as zwroty_ilosc" + sufix);

                // sprzedaz - zwroty
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " - ROUND( dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0) - COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + " - ROUND( dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0)," + DokladnoscObliczen + ") as roznica_netto" + sufix);
                // Difference VAT: summed per-row rounded sales VAT minus summed per-row rounded
                // returns VAT, each COALESCEd to 0 before subtracting.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + selWarunek3 + ", " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND(" + selWarunek1 + " dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + selWarunek3 + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + "" + selWarunek3 + "), 0) - COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + "" + selWarunek3 + "), 0)," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
                // Quantity difference from the stored counts, e.g. 10 sold and 4 returned gives 6.
                querybuilder.AppendSelect("COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych" + selWarunek3 + "), 0) - COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych" + selWarunek3 + "), 0) as roznica_ilosc" + sufix);

                // sprzedaz przez dystrybutorow
                pola = "COALESCE(cpo_cenadystrybutor,dop_cenabrutto)";
                // Distributor sales in the quantity branch, at the distributor price set just
                // above.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " - ROUND( dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0)," + DokladnoscObliczen + ") as dystr_sprzedaz_netto" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc) " + selWarunek3 + " , " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as dystr_sprzedaz_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " " + selWarunek3 + "), 0)," + DokladnoscObliczen + ") as dystr_sprzedaz_brutto" + sufix);

                // zwrot przez dystrybutorow
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + " - ROUND( dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0)," + DokladnoscObliczen + ") as dystr_zwroty_netto" + sufix);
                // Distributor returns VAT, rounded per row like the standard returns VAT.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + selWarunek1 + "dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + selWarunek3 + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as dystr_zwroty_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + "" + selWarunek3 + "), 0)," + DokladnoscObliczen + ") as dystr_zwroty_brutto" + sufix);

                // sprzedaz - zwroty przez dystrybutorow
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " - ROUND( dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0) - COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + " - ROUND( dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc), " + DokladnoscObliczen + ")" + selWarunek3 + "),0)," + DokladnoscObliczen + ") as dystr_roznica_netto" + sufix);
                // Distributor difference, computed as sales minus returns in the same way as
                // roznica_vat.
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(ROUND( " + selWarunek1 + "dpb_iloscsprzedanych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + selWarunek3 + ", " + DokladnoscObliczen + ")),0) - COALESCE(SUM(ROUND(" + selWarunek1 + " dpb_ilosczwroconych * " + pola + " * t_stawkivat.sta_wartosc / (100 + t_stawkivat.sta_wartosc)" + selWarunek3 + ", " + DokladnoscObliczen + ")),0)," + DokladnoscObliczen + ") as dystr_roznica_vat" + sufix);
                querybuilder.AppendSelect("ROUND(COALESCE(SUM(" + selWarunek1 + "dpb_iloscsprzedanych * " + pola + "" + selWarunek3 + "), 0) - COALESCE(SUM(" + selWarunek1 + "dpb_ilosczwroconych * " + pola + "" + selWarunek3 + "), 0)," + DokladnoscObliczen + ") as dystr_roznica_brutto" + sufix);
            }
        }

        /// <summary>
        /// Builds a further aggregation over rows that carry the gross and quantity columns named
        /// as SelectFields names them, plus a sta_wartosc per row. Only the *_brutto and *_ilosc
        /// inputs are read. Net and VAT are taken again from gross, so the per-row rounding from
        /// SelectFields is not carried over. Example with DokladnoscObliczen at 2: three rows of
        /// 1.00 at rate 23 give VAT 0.56 here (0.18699 * 3 rounded), where rounding each row first
        /// gives 0.19 * 3 = 0.57.
        /// </summary>
        protected override void SelectFieldsWyliczanie(DBQueryBuilder querybuilder, FilterData filtr, string sufix = "")
        {
            // sprzedaz
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ") - SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as sprzedaz_netto" + sufix);
            // VAT is summed unrounded and rounded once; the net column above subtracts this same
            // unrounded sum from the gross total.
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(sprzedaz_brutto" + sufix + ")," + DokladnoscObliczen + ") as sprzedaz_brutto" + sufix);
            // The quantity total is cast to INT with PostgreSQL's :: syntax; a total outside the
            // integer range would make the cast fail.
            querybuilder.AppendSelect("SUM(sprzedaz_ilosc" + sufix + ") ::INT as sprzedaz_ilosc" + sufix);

            // zwrot
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ") - SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_netto" + sufix);
            // Returns VAT, taken from the summed returns gross in the same way as sales VAT.
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(zwroty_brutto" + sufix + ")," + DokladnoscObliczen + ") as zwroty_brutto" + sufix);
            // Returns quantity, cast to INT like the sales quantity.
            querybuilder.AppendSelect("SUM(zwroty_ilosc" + sufix + ") ::INT as zwroty_ilosc" + sufix);

            // sprzedaz - zwroty
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ") - SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_netto" + sufix);
            // Difference VAT from roznica_brutto. A negative gross difference gives a negative VAT
            // here.
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as roznica_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(roznica_brutto" + sufix + ")," + DokladnoscObliczen + ") as roznica_brutto" + sufix);
            // The difference quantity is cast to BIGINT, unlike the INT casts used for the sales
            // and returns quantities.
            querybuilder.AppendSelect("SUM(roznica_ilosc" + sufix + ") ::BIGINT as roznica_ilosc" + sufix);

            // sprzedaz przez dystrybutorow
            querybuilder.AppendSelect("ROUND(SUM(dystr_sprzedaz_brutto" + sufix + ") - SUM(dystr_sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ")  as dystr_sprzedaz_netto" + sufix);
            // Distributor sales VAT; no distributor quantity follows, matching SelectFields.
            querybuilder.AppendSelect("ROUND(SUM(dystr_sprzedaz_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as dystr_sprzedaz_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(dystr_sprzedaz_brutto" + sufix + ")," + DokladnoscObliczen + ") as dystr_sprzedaz_brutto" + sufix);

            // zwrot przez dystrybutorow
            querybuilder.AppendSelect("ROUND(SUM(dystr_zwroty_brutto" + sufix + ") - SUM(dystr_zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as dystr_zwroty_netto" + sufix);
            // Distributor returns VAT, taken from the summed distributor returns gross.
            querybuilder.AppendSelect("ROUND(SUM(dystr_zwroty_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as dystr_zwroty_vat" + sufix);
            querybuilder.AppendSelect("ROUND(SUM(dystr_zwroty_brutto" + sufix + ")," + DokladnoscObliczen + ") as dystr_zwroty_brutto" + sufix);

            // sprzedaz - zwroty- dystrybutorzy
            querybuilder.AppendSelect("ROUND(SUM(dystr_roznica_brutto" + sufix + ") - SUM(dystr_roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as dystr_roznica_netto" + sufix);
            // Distributor difference VAT, taken from dystr_roznica_brutto.
            querybuilder.AppendSelect("ROUND(SUM(dystr_roznica_brutto" + sufix + " * sta_wartosc / (100 + sta_wartosc))," + DokladnoscObliczen + ") as dystr_roznica_vat" + sufix);
            // Distributor difference gross, only summed and rounded.
            querybuilder.AppendSelect("ROUND(SUM(dystr_roznica_brutto" + sufix + ")," + DokladnoscObliczen + ") as dystr_roznica_brutto" + sufix);
        }
    }
}
