/*
 * Builds a tabular report of non-cancelled payments from t_splaty with payment form 1, split into
 * income and expense columns, with optional contractor, document and worker data. GetKolumny
 * defines every available column and GetDomyslneKolumny picks the ones shown by default. The
 * constructor registers the filters whose FilterData later reaches wykonajZapytanie.
 * wykonajZapytanie assembles the SQL with DBQueryBuilder, lets FilterPart merge the filter
 * conditions and parameters, and runs the query synchronously on the "master" connection.
 */
using DevExpress.XtraReports.UI;
using log4net;
using Newtonsoft.Json.Linq;
using AlraRel.DevExpressTools;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Kontrahenci;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.Tools;
using AlraRel.Tools.Common;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using static AlraRel.DevExpressTools.Translations.TranslatorExtension;
using static AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base.XR_BaseRaport;
using static System.Windows.Forms.DialogResult;
using DataTable = System.Data.DataTable;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Zestawienia {
    public class KPKW : KlasaRaportuBase {

        public override List<Kolumna> GetKolumny() {
            List<Kolumna> kolumny = new List<Kolumna>()
            {
                new Kolumna () {
                    Header = "{data_wystawienia}".Translate("Data wystawienia"),
                    DataField = "spl_datautworzenia",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.DateTime,
                    Format = DATETIME_FORMAT,
                    Width = 110
                },
                new Kolumna () {
                    Header = "{numer}".Translate("Numer"),
                    DataField = "spl_numerpelny",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 100
                },
                new Kolumna () {
                    Header = "{dokument}".Translate("Dokument"),
                    DataField = "dok_numerpelny",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 100
                },

                new Kolumna () {
                    Header = "{pracownik}".Translate("Pracownik"),
                    DisplayName = "Pracownik",
                    DataField = "pra_imienazwisko",
                    Expression = "pra_imie+' '+pra_nazwisko",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    Width = 80
                },
                new Kolumna () {
                    Header = "{kontrahent}".Translate("Kontrahent"),
                    DataField = "nabywca",
                    Typ = Kolumna_Typ.DANE,
                    DataType = FieldType.String,
                    WidthAuto = true
                },
                new Kolumna () {
                    Header = "{przychod}".Translate("Przychod"),
                    DataField = "przychod",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    DataType = FieldType.Int32,
                    Format = MONEY_FORMAT,
                    Width = 80
                },
                new Kolumna () {
                    Header = "{rozchod}".Translate("Rozchod"),
                    DataField = "rozchod",
                    Typ = Kolumna_Typ.DANE,
                    AllowSummary = true,
                    DataType = FieldType.Int32,
                    Format = MONEY_FORMAT,
                    Width = 80
                }
            };

            return kolumny;
        }

        /// <summary>
        /// Default column keys, each matching a DataField in GetKolumny.
        /// </summary>
        public override List<string> GetDomyslneKolumny() {
            // The worker column (pra_imienazwisko) is left out here, so it is available in the
            // column list but hidden until chosen.
            List<string> kolumny = new List<string>() {
                "spl_datautworzenia",
                "spl_numerpelny",
                "dok_numerpelny",
                "nabywca",
                "przychod",
                "rozchod"
            };

            return kolumny;
        }

        /// <summary>
        /// Returns an empty list in this class, so FilterPart sends every filter condition to
        /// AppendWhere. An override can name query parts that filters fill by key instead.
        /// </summary>
        public virtual List<string> getQueryPartsFromFilters() {
            return new List<string> {
            };
        }

        public KPKW() {
            // Turns on column selection, which uses the lists from GetKolumny and
            // GetDomyslneKolumny.
            OptionKolumny = true;

            AddStandardFilter("splata_typ");
            AddStandardFilter("splata_okres_wystawienia");
            AddStandardFilter("splata_pracownicy");
            AddStandardFilter("splata_stanowisko");
        }

        protected virtual void FilterPart(DBQueryBuilder querybuilder, FilterData filtr) {
            // Each named query part gets "1=1" as its default, so a part that no filter supplies
            // still leaves a valid condition.
            querybuilder.SetQueryParts(getQueryPartsFromFilters(), "1=1");

            foreach (var var in filtr.SQL) {
                // A filter key that matches a named part replaces that placeholder. Any other key
                // becomes an extra WHERE condition next to the fixed ones set in wykonajZapytanie.
                if (getQueryPartsFromFilters().Contains(var.Key)) {
                    querybuilder.SetQueryPart(var.Key, var.Value);
                } else {
                    querybuilder.AppendWhere(var.Value);
                }
            }

            foreach(var param in filtr.DBParams) {
                // Parameters are added separately from the SQL text, so conditions that use them
                // only work once this loop has run.
                AddStandardQueryParam(querybuilder, param.Key, param.Value);
            }
        }


        public override DataSet wykonajZapytanie(FilterData filtr) {
            base.wykonajZapytanie(filtr);

            DBQueryBuilder db = new DBQueryBuilder();
            db.UseNewLine = true;
            // Income and expense are split on the sign of spl_kwota but take their amount from
            // dos_kwota (or from spl_kwota when no document is linked), so each joined document
            // row carries its own share of the payment. A
            // payment with spl_kwota 0 lands in neither column.
            db.AppendSelect("*, CASE WHEN spl_kwota > 0 THEN COALESCE(dos_kwota, spl_kwota) ELSE 0::NUMERIC END as przychod, CASE WHEN spl_kwota < 0 THEN COALESCE(dos_kwota, spl_kwota) ELSE 0::NUMERIC END as rozchod ");

            // When the check passes, the contractor name is masked. It is empty when the payment
            // has no contractor data row, '****' when kon_ograniczenieprzetwarzania is set, and
            // the real name otherwise.
            if (DaneOsobowe.CzyPole("Nazwa")) {
                db.AppendSelect("CASE WHEN kod_id IS NULL THEN '' WHEN kon_ograniczenieprzetwarzania IS NOT NULL THEN '****' ELSE kod_nazwa END as nabywca");
            }
            else {
                db.AppendSelect("kod_nazwa as nabywca");
            }
         
                // With LEFT JOINs, payments without contractor, document or worker rows are kept
                // with NULLs. A payment linked to several documents through t_dokumentysplaty
                // gives one row per document. Example: spl_kwota 100 split as dos_kwota 60 and 40
                // gives two rows with przychod 60 and 40. An unlinked payment of -50 gives rozchod
                // -50, because the sign is kept.
                db.AppendFrom("t_splaty");
            db.AppendJoin("LEFT JOIN t_kontrahencidane ON spl_iddanychkontrahenta = kod_id");
            db.AppendJoin("LEFT JOIN t_kontrahenci ON kod_idkontrahenta = kon_id");
            db.AppendJoin("LEFT JOIN t_dokumentysplaty ON spl_id = dos_idsplaty");
            db.AppendJoin("LEFT JOIN t_dokumenty ON dos_iddokumentu = dok_id");
            db.AppendJoin("LEFT JOIN t_pracownicy ON spl_idpracownika = pra_id");

            db.AppendWhere("spl_anulowana = FALSE");
            db.AppendWhere("spl_idformyplatnosci = 1");

            
            // Must run after the fixed WHERE conditions and before GetQuery, so the filter
            // conditions and parameters are part of the built text.
            FilterPart(db, filtr);

            // spl_id after the date keeps all document rows of one payment together, even when two
            // payments share a timestamp.
            db.AppendOrderBy("spl_datautworzenia, spl_id, dok_numerpelny");

            var query = db.GetQuery(false);

            // Blocks on .Result until the query finishes, and casts the result to DataSet.
            return (DataSet)iDB.instance.Query(query, "master").Result;
        }
    }
}
