/*
 * Builds a distributor sales report out of child reports, each wrapped in an XRSubreport inside
 * its own SubBand. The SubBands are stacked in the report footer in the order they are added. Typ
 * picks the middle section: a per-screening child for TERMINY, nothing for PODSUMOWANIE, and for
 * any other value a grouping child plus a daily child. A summary child always follows, then an
 * optional PISF totals line and an optional calculation child. Procent is passed to every child,
 * and DataSource feeds all of them except the daily and calculation ones.
 */
using System.Data;
using System.Linq;
using DevExpress.XtraReports.UI;
using static AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kina.Dystrybutorzy;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy
{
    internal class Inne_DystrybutorzyXR : Base.XR_BaseRaport
    {
        /// <summary>
        /// Percentage handed unchanged to every child report; the daily child adds its percentage
        /// column only when it is above zero.
        /// </summary>
        public decimal Procent;
        /// <summary>
        /// PISF rate in percent; any value above zero adds the PISF totals line, and zero or less
        /// omits it.
        /// </summary>
        public decimal ProcentPISF;
        public GRUPOWANIE Typ = GRUPOWANIE.TERMINY;
        /// <summary>
        /// Rows for the calculation child; leaving it null leaves that child out.
        /// </summary>
        public System.Collections.Generic.List<DystrybutorzyPodsumowanieRow> Wyliczenie;
        /// <summary>
        /// Separate data set used only by the daily child, which binds to its "Dystrybutorzy"
        /// table.
        /// </summary>
        public System.Data.DataSet DaneDzienne;

        public Inne_DystrybutorzyXR()
            : base(false)
        { }


        public override void GenerateRaport(Klasy.KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);

            if (Typ == GRUPOWANIE.TERMINY)
            {
                // Each child's GenerateRaport runs before it is assigned as ReportSource, so its
                // bands are built when the subreport is placed in a 1-unit-high SubBand.
                var sub = new XRSubreport();
                var bn = new SubBand {HeightF = 1};
                var r = new Inne_Dystrybutorzy_TerminyXR { Procent = Procent, DrukujTytul = false, DataSource = DataSource }; 
                r.GenerateRaport(klasaraportu);
                sub.ReportSource = r;
                bn.Controls.Add(sub);
                _ReportFooterBand.SubBands.Add(bn); 
            }
            else if (Typ != GRUPOWANIE.PODSUMOWANIE)
            {

                // grupa is the id column the grouping child groups by and opis the column it
                // displays; the matching phrase is appended to the report's DisplayName.
                var grupa = string.Empty; var opis = string.Empty;

                switch (Typ)
                {
                    case GRUPOWANIE.WYDARZENIA:
                                    grupa = "id_wydarzenia";
                                    opis = "nazwa_wydarzenia";
                            DisplayName += " wg wydarzeń i rodzajów biletów";
                        break;
                    case GRUPOWANIE.GRUPY_WYDARZEN:
                                    grupa = "id_grupy";
                                    opis = "nazwa_grupy";
                            DisplayName += " wg grup wydarzeń i rodzajów biletów";
                        break;
                    case GRUPOWANIE.ORGANIZATORZY:
                                    grupa = "id_organizatora";
                                    opis = "nazwa_organizatora";
                            DisplayName += " wg organizatorów i rodzajów biletów";
                        break;
                }


                var sub1 = new XRSubreport();
                var bn1 = new SubBand {KeepTogether = true, HeightF = 1};
                var r1 = new Inne_Dystrybutorzy_GrupowanieXR
                    {
                    Procent = Procent,
                    DrukujTytul = false,
                    GroupValueName = grupa,
                    GroupDisplayName = opis,
                    DataSource = DataSource
                };
                r1.GenerateRaport(klasaraportu);
                sub1.ReportSource = r1;
                bn1.Controls.Add(sub1);
                _ReportFooterBand.SubBands.Add(bn1);
                
                var sub2 = new XRSubreport();
                var bn2 = new SubBand {KeepTogether = true, HeightF = 1};
                // Unlike its siblings, the daily child reads DaneDzienne rather than DataSource.
                var r2 = new Inne_Dystrybutorzy_DziennyXR { Procent = Procent, DataSource = DaneDzienne, DrukujTytul = false };
                r2.GenerateRaport(klasaraportu);
                sub2.ReportSource = r2;
                bn2.Controls.Add(sub2);
                _ReportFooterBand.SubBands.Add(bn2);
            }

            // The summary child is added for every Typ, after any grouping section.
            var sub3 = new XRSubreport();
            var bnd3 = new SubBand {HeightF = 1, KeepTogether = true};
            var r3 = new Inne_Dystrybutorzy_PodsumowanieXR { Procent = Procent, DrukujTytul = false, DataSource = DataSource };
            r3.GenerateRaport(klasaraportu);
            sub3.ReportSource = r3;
            bnd3.Controls.Add(sub3);
            _ReportFooterBand.SubBands.Add(bnd3);

            if (ProcentPISF > 0)
            {
                // Requires DataSource to be a DataSet with a "Dystrybutorzy" table whose
                // roznica_netto cells hold decimals; the unboxing cast fails on DBNull or any
                // other type.
                var wr = (DataSource as System.Data.DataSet).Tables["Dystrybutorzy"].AsEnumerable().Sum(p => (decimal)p["roznica_netto"]);
                // Example: wr = 1000.00 and ProcentPISF = 1.5 give wpt = 15.00 and wt = 985.00.
                // Math.Round uses banker's rounding here, so 1.005 becomes 1.00.
                var wpt = System.Math.Round(wr * ProcentPISF / 100, 2);
                var wt = wr - wpt;

                var sum = new XRLabel();

                // The top padding of 10 separates this line from the summary above it.
                var b = new SubBand {HeightF = 1, Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 10, 0)};
                _ReportFooterBand.SubBands.Add(b);

                sum.Text = "Wartość sprzedaży netto: " + string.Format(MONEY_FORMAT, wr) + "  Kwota PISF(" + ProcentPISF + "%):" + string.Format(MONEY_FORMAT, wpt) + "  Wartość sprzedaży netto bez PISF:" + string.Format(MONEY_FORMAT, wt);
                sum.WidthF = PageUsableWidth;
                b.Controls.Add(sum);
            }

            if (Wyliczenie != null)
            {
                // Only this child prints its own title.
                var r4 = new Inne_Dystrybutorzy_WyliczenieXR
                             {
                             Procent = Procent,
                             DrukujTytul = true, DataSource = Wyliczenie
                         };
                r4.GenerateRaport(klasaraportu);
                var sub4 = new XRSubreport
                               {
                                   ReportSource = r4
                              };
                var bn4 = new SubBand {HeightF = 1, KeepTogether = true};
                bn4.Controls.Add(sub4);
                _ReportFooterBand.SubBands.Add(bn4);
            }
        }
    }
}
