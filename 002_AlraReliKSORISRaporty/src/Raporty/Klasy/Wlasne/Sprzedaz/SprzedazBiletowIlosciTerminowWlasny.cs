/*
 * Produces a report of how many distinct terms fall in each grouping, merged with the ticket sales
 * figures for the same grouping. wykonajZapytanie runs the ticket sales report
 * (SprzedazBiletyWlasny) on a copy of the filter data, then runs its own term-count query built
 * from the grouping fields, SelectFields, FromPart and FilterPart. The two result tables are keyed
 * on the grouping columns, related, and merged into one "master" table. Sales columns left empty
 * for groups without ticket data are set to zero.
 */
using DevExpress.XtraEditors.Filtering.Templates;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraReports.UI;
using Newtonsoft.Json;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Wlasne.Sprzedaz
{
	public class SprzedazBiletowIlosciTerminowWlasny : SprzedazWlasny
	{
		/// <summary>
		/// Holds the document, buyer, price-list and position filters, which are kept apart from
		/// the term filters used by the term-count query.
		/// </summary>
		protected Dictionary<string, FilterInformation> _FiltryPodzapytanie = new Dictionary<string, FilterInformation>();

		public override List<string> getQueryPartsFromFilters()
		{
			return _FiltryPodzapytanie.Keys.ToList();
		}

		/// <summary>
		/// Only term-based groupings are offered, because the count query starts from terms.
		/// </summary>
		public override List<string> getKategorieGrupowania()
		{
			return new List<string>()
			{
				"termin",
				"termin_personel"
			};
		}

        /// <summary>
        /// Puts the term count column first, followed by the inherited sales columns.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            var m = new List<Kolumna>()
                {
                        new Kolumna()
                        {
                            Grupa = string.Empty, Header = "{liczba_terminow}".Translate("Liczba terminów"),
                            DataField = "liczba_terminow", 
                            Typ = Kolumna_Typ.DANE, 
                            AllowSummary = true, 
                            PivotArea = PivotArea.DataArea,
                            DataType = FieldType.Int32,
                            Width = 75
                        }
                };
            m.AddRange(base.GetKolumny());
            return m;
        }

		/// <summary>
		/// "terminy" filters go to the main dictionary and so restrict the term-count query. The
		/// sales-side groups go to _FiltryPodzapytanie, which therefore holds "dokument_typy"; the
		/// next line narrows that filter to SprzedazWlasny.TYPY_DOKUMENTOW.
		/// </summary>
		public SprzedazBiletowIlosciTerminowWlasny()
		{
			AddStandardFilter("sposob_wyliczania_nettovat");
			AddStandardFilterGroup("terminy");
			AddStandardFilterGroup(_FiltryPodzapytanie, "sprzedaż_dokument");
			AddStandardFilterGroup(_FiltryPodzapytanie, "nabywca");
			AddStandardFilterGroup(_FiltryPodzapytanie, "pozycjacennika");
			AddStandardFilterGroup(_FiltryPodzapytanie, "dokumentpozycja");
			(_FiltryPodzapytanie["dokument_typy"].Settings as MultiSelectFilterSettings).Data = TypDokumentu.GetWszystkieTypy().Where((td) => SprzedazWlasny.TYPY_DOKUMENTOW.Contains(td.Id)).Cast<BaseObject>().ToList();
			AddFiltry(_FiltryPodzapytanie);
		}

		protected override void SelectFields(DBQueryBuilder querybuilder, FilterData filtr, String sufix = "", string warunek = "")
		{
			// Distinct, so a term reached by several joined rows is counted once.
			querybuilder.AppendSelect("COUNT(DISTINCT ter_id) as liczba_terminow");
		}

		protected override void FromPart(DBQueryBuilder querybuilder, FilterData filtr)
		{
			// The term standard join is used as the FROM source of the count query.
			AppendStandardJoin(querybuilder, "termin", JOIN_TYPE.FROM, "");
		}

        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            PrepareSettings(filtr);
            // A value of 2 selects recomputing net/VAT from totals; any other value, including the
            // default 1 when the parameter is missing, sums net/VAT from positions.
            if (filtr.DBParams.GetInteger("sposob_wyliczania_nettovat", 1) == 2)
            {
                MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.WYLICZAJ;
            }
            else
            {
                MetodaWyliczania = FILTER_SPOSOB_WYLICZANIA_NETTOVAT.SUMUJ_Z_POZYCJI;
            }
            // The ticket report gets its own FilterData filled entry by entry with the same
            // DBParams and SQL keys and values.
            var sprzedazWlasny = new SprzedazBiletyWlasny();
            var seleDane = new FilterData();
            foreach (var x in filtr.DBParams)
            {
                seleDane.DBParams.Add(x.Key, x.Value);
            }
            foreach (var x in filtr.SQL)
            {
                seleDane.SQL.Add(x.Key, x.Value);
            }
            // The ticket report returns its data in a table named "master", which is renamed
            // below.
            var dane = sprzedazWlasny.wykonajZapytanie(seleDane);
            var queryLiczbaTerminow = new DBQueryBuilder();
            queryLiczbaTerminow.UseNewLine = true;
            //pola grupowania
            List<string> selectPolaGrupowania = SQLPolaGrupowaniaSelect(PolaGrupowania);
            foreach (String pole in selectPolaGrupowania)
            {
                queryLiczbaTerminow.AppendSelect(pole);
            }
            List<string> groupPolaGrupowania = SQLPolaGrupowaniaGroup(PolaGrupowania);
            foreach (String pole in groupPolaGrupowania)
            {
                queryLiczbaTerminow.AppendGroupBy(pole);
                queryLiczbaTerminow.AppendOrderBy(pole);
            }
            SelectFields(queryLiczbaTerminow, filtr);
            FromPart(queryLiczbaTerminow, filtr);
            FilterPart(queryLiczbaTerminow, filtr);
            var queryLiczbaTerminowString = queryLiczbaTerminow.GetQuery(false);

            // The count result is named "master" and becomes the returned data set.
            var daneLiczbaTerminow = (DataSet)iDB.instance.Query(queryLiczbaTerminowString, "master").Result;

            // Renaming frees the name "master" and gives the name used for the relation. The table
            // is then copied, because a DataTable can belong to only one DataSet.
            dane.Tables["master"].TableName = "bilety";
            daneLiczbaTerminow.Tables.Add(dane.Tables["bilety"].Copy());

            var selectPolaGrupowaniaNames = new List<string>();
            IEnumerable<string> selectPolaGrupowaniaNamesEnu = SQLPolaGrupowaniaSelectNames(PolaGrupowania);
            foreach (String pole in selectPolaGrupowaniaNamesEnu)
            {
                selectPolaGrupowaniaNames.Add(pole);
            }
            try
            {
                var columnsMaster = new List<DataColumn>();
                var columnsBilety = new List<DataColumn>();

                // Both tables are keyed on the same grouping column names, so Merge and the
                // relation can match rows by group.
                foreach (var primaryKey in selectPolaGrupowaniaNames)
                {
                    columnsMaster.Add(daneLiczbaTerminow.Tables["master"].Columns[primaryKey]);
                    columnsBilety.Add(daneLiczbaTerminow.Tables["bilety"].Columns[primaryKey]);
                }
                daneLiczbaTerminow.Tables["master"].PrimaryKey = columnsMaster.ToArray();
                daneLiczbaTerminow.Tables["bilety"].PrimaryKey = columnsBilety.ToArray();

                // With constraints enabled, adding the relation requires every ticket group to
                // have a matching term-count row.
                daneLiczbaTerminow.Relations.Add(new DataRelation("bilety", columnsMaster.ToArray(), columnsBilety.ToArray(), true));

                // Merge matches rows by primary key and adds the sales columns to "master". Groups
                // that have terms but no ticket data get DBNull in those columns.
                daneLiczbaTerminow.Tables["master"].Merge(daneLiczbaTerminow.Tables["bilety"]);
                // Replaces the DBNull sales values left by the merge with 0, so every group shows
                // zero instead of an empty cell.
                foreach (DataRow row1 in daneLiczbaTerminow.Tables["master"].Rows)
                {
                    if (row1.IsNull("sprzedaz_netto"))
                    {
                        row1["sprzedaz_netto"] = 0;
                    }
                    if (row1.IsNull("sprzedaz_vat"))
                    {
                        row1["sprzedaz_vat"] = 0;
                    }
                    if (row1.IsNull("sprzedaz_brutto"))
                    {
                        row1["sprzedaz_brutto"] = 0;
                    }
                    if (row1.IsNull("sprzedaz_ilosc"))
                    {
                        row1["sprzedaz_ilosc"] = 0;
                    }
                    if (row1.IsNull("zwroty_netto"))
                    {
                        row1["zwroty_netto"] = 0;
                    }
                    if (row1.IsNull("zwroty_vat"))
                    {
                        row1["zwroty_vat"] = 0;
                    }
                    if (row1.IsNull("zwroty_brutto"))
                    {
                        row1["zwroty_brutto"] = 0;
                    }
                    if (row1.IsNull("zwroty_ilosc"))
                    {
                        row1["zwroty_ilosc"] = 0;
                    }
                    if (row1.IsNull("roznica_netto"))
                    {
                        row1["roznica_netto"] = 0;
                    }
                    if (row1.IsNull("roznica_vat"))
                    {
                        row1["roznica_vat"] = 0;
                    }
                    if (row1.IsNull("roznica_brutto"))
                    {
                        row1["roznica_brutto"] = 0;
                    }
                    if (row1.IsNull("roznica_ilosc"))
                    {
                        row1["roznica_ilosc"] = 0;
                    }

                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            return daneLiczbaTerminow;
        }
    }
}
