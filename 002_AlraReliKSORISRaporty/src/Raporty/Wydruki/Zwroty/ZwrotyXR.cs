using DevExpress.XtraReports.UI;
using System.Data;
using AlraRel.iKSORIS.Raporty;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;

namespace AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Zwroty
{
    /// <summary>
    /// Builds a returns report by stacking one subreport per supplied dataset in the detail band,
    /// in the fixed order Paragony, Faktury, Bezplatne, RV, WZ, Noty; a null dataset leaves its
    /// section out. Each section creates its own child report and gives it the dataset, a sort
    /// field and the shared SortOrder. It then runs the child's GenerateRaport with the same report
    /// class, and only after that sets the child as the source of a subreport inside a new
    /// sub-band. The caller must set the datasets and sort properties before calling
    /// GenerateRaport.
    /// </summary>
    class ZwrotyXR : XR_BaseRaport
    {
        public DataSet Paragony { get; set; }
        public DataSet Faktury { get; set; }
        public DataSet Bezplatne { get; set; }
        public DataSet RV { get; set; }
        public DataSet WZ { get; set; }
        public DataSet Noty { get; set; }

        public string ParagonySortField { get; set; }
        public string FakturySortField { get; set; }
        public string BezplatneSortField { get; set; }
        public string RVSortField { get; set; }
        public string WZSortField { get; set; }
        /// <summary>
        /// One sort direction shared by every section.
        /// </summary>
        public XRColumnSortOrder SortOrder { get; set; }

        /// <summary>
        /// Declared without override, so it hides the base method: a call through an XR_BaseRaport
        /// reference runs the base version and builds none of the sections. Init runs after the
        /// base call and before any subreport is added.
        /// </summary>
        public void GenerateRaport(KlasaRaportuBase klasaraportu)
        {
            base.GenerateRaport(klasaraportu);
            Init();
            if (Paragony != null)
            {
                // Unlike the later sections, this sub-band does not set KeepTogether.
                XRSubreport subreport = new XRSubreport();
                SubBand paragonySubBand = new SubBand();
                paragonySubBand.HeightF = 1;

               ZwrotyXR_Paragony paragonyXR = new ZwrotyXR_Paragony();
                paragonyXR.Paragony = Paragony;
                paragonyXR.SortField = ParagonySortField;
                paragonyXR.SortOrder = SortOrder;
                // The child is fully generated before it becomes the subreport's source, so its
                // layout and data are in place when the parent prints.
                paragonyXR.GenerateRaport(klasaraportu);

                subreport.ReportSource = paragonyXR;
                paragonySubBand.Controls.Add(subreport);

                _DetailBand.SubBands.Add(paragonySubBand);

            }
            if (Faktury != null)
            {
                // x is never changed, so the check below always passes and the sub-band is kept
                // together on one page where it fits.
                int x = 0;
                XRSubreport subreport = new XRSubreport();
                SubBand fakturySubBand = new SubBand();
                fakturySubBand.HeightF = 1;
                if (x == 0)
                {
                    fakturySubBand.KeepTogether = true;
                }
                ZwrotyXR_Faktury fakturyXR = new ZwrotyXR_Faktury();
                fakturyXR.Faktury = Faktury;
                fakturyXR.SortField = FakturySortField;
                fakturyXR.SortOrder = SortOrder;
                fakturyXR.GenerateRaport(klasaraportu);
                
                subreport.ReportSource = fakturyXR;
                fakturySubBand.Controls.Add(subreport);

                _DetailBand.SubBands.Add(fakturySubBand);
            }
            if (Bezplatne != null)
            {
                // Same pattern as the Faktury section: the check always passes, so KeepTogether is
                // set.
                int x = 0;
                XRSubreport subreport = new XRSubreport();
                SubBand bezplatneSubBand = new SubBand();
                bezplatneSubBand.HeightF = 1;
                if (x == 0)
                {
                    bezplatneSubBand.KeepTogether = true;
                }
                ZwrotyXR_Bezplatne bezplatneXR = new ZwrotyXR_Bezplatne();
                bezplatneXR.Bezplatne = Bezplatne;
                bezplatneXR.SortField = BezplatneSortField;
                bezplatneXR.SortOrder = SortOrder;
                bezplatneXR.GenerateRaport(klasaraportu);

                subreport.ReportSource = bezplatneXR;
                bezplatneSubBand.Controls.Add(subreport);

                _DetailBand.SubBands.Add(bezplatneSubBand);
            }
            if (RV != null)
            {
                int x = 0;
                XRSubreport subreport = new XRSubreport();
                SubBand RVSubBand = new SubBand();
                RVSubBand.HeightF = 1;
                if (x == 0)
                {
                    RVSubBand.KeepTogether = true;
                }
                // The RV child gets its own dataset and RVSortField before generation, as in the
                // sections above.
                ZwrotyXR_RV rvXR = new ZwrotyXR_RV();
                rvXR.RV = RV;
                rvXR.SortField = RVSortField;
                rvXR.SortOrder = SortOrder;
                rvXR.GenerateRaport(klasaraportu);

                subreport.ReportSource = rvXR;
                RVSubBand.Controls.Add(subreport);

                _DetailBand.SubBands.Add(RVSubBand);
            }
            if (WZ != null)
            {
                int x = 0;
                XRSubreport subreport = new XRSubreport();
                SubBand WZSubBand = new SubBand();
                WZSubBand.HeightF = 1;
                if (x == 0)
                {
                    WZSubBand.KeepTogether = true;
                }
                ZwrotyXR_WZ wzXR = new ZwrotyXR_WZ();
                wzXR.WZ = WZ;
                wzXR.SortField = WZSortField;
                wzXR.SortOrder = SortOrder;
                wzXR.GenerateRaport(klasaraportu);

                subreport.ReportSource = wzXR;
                WZSubBand.Controls.Add(subreport);

                _DetailBand.SubBands.Add(WZSubBand);
            }
            if (Noty != null)
            {
                int x = 0;
                XRSubreport subreport = new XRSubreport();
                SubBand notySubBand = new SubBand();
                notySubBand.HeightF = 1;
                if (x == 0)
                {
                    notySubBand.KeepTogether = true;
                }
                ZwrotyXR_Noty notyXR = new ZwrotyXR_Noty();
                notyXR.Noty = Noty;
                notyXR.SortField = WZSortField;
                notyXR.SortOrder = SortOrder;
                notyXR.GenerateRaport(klasaraportu);

                subreport.ReportSource = notyXR;
                notySubBand.Controls.Add(subreport);

                _DetailBand.SubBands.Add(notySubBand);
            }
            // The detail band itself keeps a height of 1, and the sections print through its
            // sub-bands.
            _DetailBand.HeightF = 1;
        }
    }
}
