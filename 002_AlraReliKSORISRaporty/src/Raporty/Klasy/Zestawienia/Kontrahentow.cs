/*
 * Builds and runs the contractor listing report: it describes the selectable columns, the default
 * column set and the sort options, then assembles a SQL query with DBQueryBuilder and runs it on
 * the "master" connection. The constructor turns on column and sort choice and registers the
 * "kontrahent" filter group. wykonajZapytanie joins contractor data, country, category and, on
 * newer databases, the way the contractor was added. It then hands the builder to FilterPart,
 * which puts each filter condition either into a named query part or into the WHERE clause.
 * getQueryPartsFromFilters and FilterPart are virtual so a subclass can move conditions into named
 * parts.
 */
using DevExpress.XtraBars;
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia
{
    public class Kontrahentow : KlasaRaportuBase
    {

        /// <summary>
        /// Builds a new list on every call, so a subclass can take it and append its own columns.
        /// Each DataField names a column produced by the joins in wykonajZapytanie.
        /// </summary>
        public override List<Kolumna> GetKolumny()
        {
            // Rodzaj is shown as text through its Expression: 0 gives 'Nieokreślony', 1 gives 'Os.
            // fizyczna', and any other value gives 'Firma'.
            return new List<Kolumna>
            {
                new Kolumna{ Header = "{numer}".Translate("Numer"), DataField = "kon_id", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50},
                new Kolumna{ Header = "{nazwa}".Translate("Nazwa"), DataField = "kod_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, WidthAuto = true},
                new Kolumna{ Header = "{adres}".Translate("Adres"), DataField = "kod_adres", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150},
                new Kolumna{ Header = "{miejscowosc}".Translate("Miejscowosc"), DataField = "kod_miejscowosc", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100},
                new Kolumna{ Header = "{kod_poczt}".Translate("Kod poczt."), DataField = "kod_kod", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50},
                new Kolumna{ Header = "{kraj}".Translate("Kraj"), DataField = "kra_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 60},
                new Kolumna{ Header = "{adres_email}".Translate("Adres email"), DataField = "kon_email", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 150},
                new Kolumna{ Header = "{login}".Translate("Login"), DataField = "kon_login", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 100},
                new Kolumna{ Header = "{telefon}".Translate("Telefon"), DataField = "kon_telefon", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50},
                new Kolumna{ Header = "{telefon_kom}".Translate("Telefon kom."), DataField = "kon_telefonkomorkowy", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 50},
                new Kolumna{ Header = "{rodzaj}".Translate("Rodzaj"), DataField = "kon_rodzaj", Expression = "Iif([kon_rodzaj]==0,'Nieokreślony',Iif([kon_rodzaj]==1,'Os. fizyczna','Firma'))", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 60},
                new Kolumna{ Header = "{sposob_dodania}".Translate("Sposob dodania"), DataField = "ksd_nazwa", Typ = Kolumna_Typ.DANE, DataType = FieldType.String, Width = 60},
                new Kolumna{ Header = "{data_dodania}".Translate("Data dodania"), DataField = "kon_datautworzenia", Typ = Kolumna_Typ.DANE, DataType = FieldType.DateTime, Format = XR_BaseRaport.DATETIME_FORMAT, Width = 60},
                new Kolumna{ Header = "{data_modyfikacji}".Translate("Data modyfikacji"), DataField = "kon_datamodyfikacji", Typ = Kolumna_Typ.DANE, DataType = FieldType.DateTime, Format = XR_BaseRaport.DATETIME_FORMAT, Width = 60},
            };
        }

        /// <summary>
        /// Eight of the fourteen DataFields from GetKolumny. Login, mobile phone, rodzaj, sposób
        /// dodania and both dates are left out.
        /// </summary>
        public override List<string> GetDomyslneKolumny()
        {
            return new List<string>
            {
                "kon_id",
                "kod_nazwa",
                "kod_adres",
                "kod_miejscowosc",
                "kod_kod",
                "kra_nazwa",
                "kon_email",
                "kon_telefon"
            };
        }

        /// <summary>
        /// Each SQL value is an ORDER BY fragment over columns of the report query. The DESC
        /// entries give the descending variant of the same column.
        /// </summary>
        public override List<SortOption> GetOpcjeSortowania()
        {
            return new List<SortOption>
            {
                new SortOption{ Name = "{numer}".Translate("Numer"), SQL = "kon_id"},
                new SortOption{ Name = "{numer_malejaco}".Translate("Numer (malejąco)"), SQL = "kon_id DESC"},
                new SortOption{ Name = "{nazwa}".Translate("Nazwa"), SQL = "kod_nazwa"},
                new SortOption{ Name = "{nazwa_malejaco}".Translate("Nazwa (malejąco)"), SQL = "kod_nazwa DESC"},
                new SortOption{ Name = "{data_dodania}".Translate("Data dodania"), SQL = "kon_datautworzenia"},
                new SortOption{ Name = "{data_dodania_malejaco}".Translate("Data dodania (malejąco)"), SQL = "kon_datautworzenia DESC"},
            };
        }

        /// <summary>
        /// Names of the query parts that FilterPart fills in place instead of appending to WHERE.
        /// The list is empty here, so every filter condition goes into the WHERE clause.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters()
        {
            return new List<string>();
        }

        /// <summary>
        /// Subclass constructors run after this one, so the filters they register are added on top
        /// of the "kontrahent" group.
        /// </summary>
        public Kontrahentow()
        {
            OptionKolumny = true;
            OptionSortowanie = true;

            AddStandardFilterGroup("kontrahent");
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr)
        {

            // Every named part first receives 1=1, a condition true for every row, so a part that
            // no filter entry fills still leaves valid SQL.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");
            foreach (var SQL in filtr.SQL)
            {
                // A key found among the part names replaces that part's 1=1. Any other key's SQL
                // is appended to the WHERE clause.
                if (getQueryPartsFromFilters().Contains(SQL.Key))
                {
                    querybuilder.SetQueryPart(SQL.Key, SQL.Value);
                }
                else
                {
                    querybuilder.AppendWhere(SQL.Value);
                }
            }

            // Each filter parameter is added to the builder, so the SQL fragments above can refer
            // to it.
            foreach (var p in filtr.DBParams)
            {
                AddStandardQueryParam(querybuilder, p.Key, p.Value);
            }


        }
        public override DataSet wykonajZapytanie(FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            DBQueryBuilder builder = new DBQueryBuilder();
            builder.UseNewLine = true;

            builder.AppendFrom("t_kontrahenci");
            builder.AppendJoin("INNER JOIN t_kontrahencidane ON kon_iddanych = kod_id");
            // The join that supplies ksd_nazwa is added only when the database is at version 59.4
            // or later.
            if (WersjaBazy.CheckMinimumVersion(59, 4))
            {
                builder.AppendJoin("INNER JOIN t_kontrahencisposobydodania ON kon_sposobdodania = ksd_id");
            }

            builder.AppendJoin("LEFT JOIN t_kontrahencikategorie ON kon_idkategorii = kok_id");
            builder.AppendJoin("LEFT JOIN t_kraje ON kod_idkraju = kra_id");


            FilterPart(builder, filtr);


            // When no sort option is chosen, rows come in ascending contractor number order.
            if (string.IsNullOrEmpty(SortSQL))
            {
                builder.AppendOrderBy("kon_id ASC");
            }
            else
            {
                builder.AppendOrderBy(SortSQL);
            }

            // Contractors that are deleted, or that have the forgotten, processing-restriction or
            // hidden marker set, are left out whatever filters apply.
            builder.AppendWhere("kon_usuniety = FALSE AND kon_zapomniany IS NULL AND kon_ograniczenieprzetwarzania IS NULL AND kon_ukryty IS NULL");


            string query = builder.GetQuery(false);
            // Runs the finished query on the "master" connection and casts its Result to a
            // DataSet.
            return (DataSet)iDB.instance.Query(query, "master").Result;
        }

    }
}
