/*
 * Fills percentage cells in a grouped report from the "master" table of the DataSet data source,
 * as a ratio of a sold count to "liczba_miejsc". GenerateRaport reads a setting that picks the
 * numerator column. It then attaches BeforePrint handlers to a total cell and to one cell per
 * grouping level, for each of two cell families. The "wyliczana" handlers divide summed counts by
 * summed seats. The "srednia" handlers average per-row ratios level by level through a recursive
 * helper. Every handler rereads the table at print time and keeps no state of its own.
 */
using DevExpress.XtraReports.UI;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Wlasne.Statystyczne
{
    class FrekwencjaProcentowaXR : Raport_WlasnyXR
    {
        /// <summary>
        /// Picks the numerator for every ratio: 1 uses "sprzedane", any other value uses
        /// "sprzedanezarezerwowanezamowione".
        /// </summary>
        private int uwzgledniaj_we_frekwencji = 1;

        public override void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            // Read on each generation, so the handlers, which run later at print time, use the
            // current setting.
            uwzgledniaj_we_frekwencji = Settings.GetIntValue("uwzgledniaj_we_frekwencji", 1);
            
            base.GenerateRaport(klasaraportu);

            //Rozszerzenia obslugi frekwecji
            if (FindControl("frekwencja_wyliczana_sum", true) != null)
            {
                FindControl("frekwencja_wyliczana_sum", true).BeforePrint += FrekwencjaProcentowaWyliczanaSuma_BeforePrint;
                for (int i = PolaGrupowania.Count() - 1; i >= 0; i--)
                {
                    FindControl("frekwencja_wyliczana" + i, true).BeforePrint += FrekwencjaProcentowaWyliczana_BeforePrint;
                }
            }

            if (FindControl("frekwencja_srednia_sum", true) != null)
            {
                FindControl("frekwencja_srednia_sum", true).BeforePrint += FrekwencjaProcentowaSredniaSuma_BeforePrint;
                for (int i = PolaGrupowania.Count() - 1; i >= 0; i--)
                {
                    FindControl("frekwencja_srednia" + i, true).BeforePrint += FrekwencjaProcentowaSrednia_BeforePrint;
                }
            }
        }

        /// <summary>
        /// Weighted ratio for the group of the current row: summed numerator over summed seats of
        /// matching rows. Rows with sold 30 of 100 seats and 10 of 50 give 40/150, printed as
        /// 26.67%.
        /// </summary>
        private void FrekwencjaProcentowaWyliczana_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            var komorka = sender as DevExpress.XtraReports.UI.XRControl;
            DataRow rekordRow = null;

            if (this.Report.GetCurrentRow() != null)
            {
                rekordRow = ((DataRowView)this.Report.GetCurrentRow()).Row;
            }

            // The band level picks how many leading grouping fields the group shares. With 3
            // fields, level 1 matches on all 3 and level 3 only on the first.
            int level = ((GroupBand)(((XR_Extended_TableCell)sender).Band as ExtendedGroupHeaderBand)).Level;
            var indexstart = 0;
            // Example: with 3 grouping fields, level 2 gives length 2, so the first two "_id"
            // columns must match.
            var indexlength = PolaGrupowania.Count - level + 1;

            var polaWspolne = PolaGrupowania.GetRange(indexstart, indexlength);

            var frekwencjaWgPola = from rekord in (DataSource as DataSet).Tables["master"].AsEnumerable()
                                   where polaWspolne.All(p => rekord[p + "_id"].Equals(rekordRow[p + "_id"])) && (long)rekord["liczba_miejsc"] > 0
                                   select rekord;

            decimal frekwencjaWgPolaWartosc = 0m;
            // Guards against dividing by zero. An empty match also falls through and prints 0.00%.
            if (frekwencjaWgPola.Sum(d => (decimal)((long)d["liczba_miejsc"])) > 0m)
            {
                if (uwzgledniaj_we_frekwencji == 1)
                {
                    frekwencjaWgPolaWartosc = (frekwencjaWgPola.Sum(d => (decimal)((long)d["sprzedane"]))
                        / frekwencjaWgPola.Sum(d => (decimal)((long)d["liczba_miejsc"])));
                }
                else
                {
                    frekwencjaWgPolaWartosc = (frekwencjaWgPola.Sum(d => (decimal)((long)d["sprzedanezarezerwowanezamowione"]))
                        / frekwencjaWgPola.Sum(d => (decimal)((long)d["liczba_miejsc"])));
                }
            }

            // The ratio is scaled to percent with two decimals in the current culture's number
            // format.
            komorka.Text = $"{frekwencjaWgPolaWartosc * 100:n2}%";
        }
        /// <summary>
        /// Weighted ratio over the whole table, independent of the current row. No seat filter is
        /// applied here, so every row's numerator count is summed.
        /// </summary>
        private void FrekwencjaProcentowaWyliczanaSuma_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            var komorka = (XR_Extended_TableCell)sender;

            decimal frekwencjaWgPolaWartosc = 0m;

            decimal wszystkieMiejsca = ((DataSource as DataSet).Tables["master"].AsEnumerable().Sum(d => (decimal)((long)d["liczba_miejsc"])));
            if (wszystkieMiejsca > 0m)
            {
                if (uwzgledniaj_we_frekwencji == 1)
                {
                    frekwencjaWgPolaWartosc =
                           (from rekord in (DataSource as DataSet).Tables["master"].AsEnumerable()
                            select rekord).Sum(d => (decimal)((long)d["sprzedane"]))
                        / wszystkieMiejsca;
                }
                else
                {
                    frekwencjaWgPolaWartosc =
                          (from rekord in (DataSource as DataSet).Tables["master"].AsEnumerable()
                           select rekord).Sum(d => (decimal)((long)d["sprzedanezarezerwowanezamowione"]))
                       / wszystkieMiejsca;
                }
            }

            komorka.Text = $"{frekwencjaWgPolaWartosc * 100:n2}%";
        }

        /// <summary>
        /// Unweighted average over the whole table, using all grouping fields for the nesting.
        /// DefaultIfEmpty makes an empty table print 0.00% instead of throwing in Average.
        /// </summary>
        private void FrekwencjaProcentowaSredniaSuma_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            var komorka = (XR_Extended_TableCell)sender;
            decimal frekwencjaWgPolaWartosc = frekwencjaWgPolaSredniaPodzapytanie((DataSource as DataSet).Tables["master"].AsEnumerable().Where(d => (long)d["liczba_miejsc"] > 0),
                PolaGrupowania).DefaultIfEmpty(0m).Average();
            komorka.Text = $"{frekwencjaWgPolaWartosc * 100:n2}%";
        }

        /// <summary>
        /// Like the weighted group handler, but it averages per-row ratios through the shared
        /// leading fields. Each subgroup weighs the same regardless of its seat count.
        /// </summary>
        private void FrekwencjaProcentowaSrednia_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            var komorka = sender as DevExpress.XtraReports.UI.XRControl;
            DataRow rekordRow = null;

            if (this.Report.GetCurrentRow() != null)
            {
                rekordRow = ((DataRowView)this.Report.GetCurrentRow()).Row;
            }

            int level = ((GroupBand)(((XR_Extended_TableCell)sender).Band as ExtendedGroupHeaderBand)).Level;
            var indexstart = 0;
            var indexlength = PolaGrupowania.Count - level + 1;

            var polaWspolne = PolaGrupowania.GetRange(indexstart, indexlength);

            var frekwencjaWgPola = from rekord in (DataSource as DataSet).Tables["master"].AsEnumerable()
                                   where polaWspolne.All(p => rekord[p + "_id"].Equals(rekordRow[p + "_id"])) && (long)rekord["liczba_miejsc"] > 0
                                   select rekord;

            decimal frekwencjaWgPolaWartosc = frekwencjaWgPolaSredniaPodzapytanie(frekwencjaWgPola,
                polaWspolne).DefaultIfEmpty(0m).Average();

            komorka.Text = $"{frekwencjaWgPolaWartosc * 100:n2}%";
        }

        /// <summary>
        /// Recursive helper. With one field left, it returns each row's ratio and does not group by
        /// that last field. Otherwise it groups by the first field's "_id", recurses with the
        /// remaining fields and returns one mean per group. Example with fields [A, B]: A=1 rows
        /// 0.2 and 0.4 give 0.3, A=2 row 0.8 gives 0.8, and the caller averages to 0.55. GroupBy
        /// yields no empty groups, so the inner Average always has values.
        /// </summary>
        private List<decimal> frekwencjaWgPolaSredniaPodzapytanie(IEnumerable<DataRow> dane, List<string> pola)
        {
            if (pola.Count == 1)
            {
                //Srednia arytmetyczna kazdego z wierszy
                if (uwzgledniaj_we_frekwencji == 1)
                {
                    return dane.Select(d => ((decimal)((long)d["sprzedane"]) / (decimal)((long)d["liczba_miejsc"]))).ToList();
                }
                else
                {
                    return dane.Select(d => ((decimal)((long)d["sprzedanezarezerwowanezamowione"])) / (decimal)((long)d["liczba_miejsc"])).ToList();
                }

            }
            else
            {
                //Srednia arytmetyczna z grupowania
                return dane.GroupBy(d => d[pola.First() + "_id"]).Select(g => frekwencjaWgPolaSredniaPodzapytanie(g, pola.GetRange(1, pola.Count - 1)).Average()).ToList();
            }
        }
    }
}
