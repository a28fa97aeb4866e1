/*
 * Produces the PISF variant of the distributor report. It reuses the base query and report class,
 * but registers no percentage filters and computes no deduction lines, setting fixed percentages
 * on the report instead.
 */
using DevExpress.XtraReports.UI;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina.Dystrybutorzy;
using System.Data;
using System.Text;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kina
{
    public class PISF : Dystrybutorzy
    {
        /// <summary>
        /// Fixed value passed to the report's Procent property, shared by all instances.
        /// </summary>
        public static readonly decimal Procent = 50m;

        /// <summary>
        /// The base constructor already calls AddFilters, and since that call is virtual it runs
        /// the override below.
        /// </summary>
        public PISF()
        {
        }

        /// <summary>
        /// Same list as the base class without the four dystrybutorzy_procent_* filters, which this
        /// variant never reads.
        /// </summary>
        protected override void AddFilters()
        {
            AddStandardFilter("dystrybutorzy_grupowanie");
            AddStandardFilter("nazwa_kina");
            AddStandardFilter("termin_okres");
            AddStandardFilter("wydarzenia");
            AddStandardFilter("organizatorzy");
            AddStandardFilter("grupy_wydarzen");
            AddStandardFilter("obiekty");
            AddStandardFilter("termin");
            AddStandardFilter("wydarzenia_archiwalne");
            AddStandardFilter("dystrybutorzy_cena");
            AddStandardFilter("pozycje_grupowanie");
        }

        public override XtraReport GenerateReport(FilterData dbfilters)
        {
            int grupowanie = 1;
            DataSet dataGlowne = GetDaneGlowne(grupowanie, dbfilters);
            if (dbfilters.DBParams.GetInteger("dystrybutorzy_grupowanie", 1) != 1)
            {
                GetDaneGlowne(2, dbfilters);
            }
            Inne_DystrybutorzyXR inne_DystrybutorzyXR = new Inne_DystrybutorzyXR();
            inne_DystrybutorzyXR.DisplayName = "PISF";
            // These fixed values are set before Init, like DisplayName.
            inne_DystrybutorzyXR.Procent = Procent;
            inne_DystrybutorzyXR.ProcentPISF = 1.5m;
            inne_DystrybutorzyXR.Init();
            inne_DystrybutorzyXR.ParametryRaportu = dbfilters.HeaderParams;
            inne_DystrybutorzyXR.Settings = dbfilters.WydrukParams;
            inne_DystrybutorzyXR.DrukujTytul = false;
            inne_DystrybutorzyXR.DrukujDaneFirmy = true;
            inne_DystrybutorzyXR.NazwaKina = dbfilters.DBParams.GetString("nazwa_kina", string.Empty);
            inne_DystrybutorzyXR.Typ = (Dystrybutorzy.GRUPOWANIE)dbfilters.DBParams.GetInteger("dystrybutorzy_grupowanie", 1);
            inne_DystrybutorzyXR.DataSource = dataGlowne;
            // As in the base class, day-level data is added for any grouping other than per
            // screening. Wyliczenie is never set here.
            if (dbfilters.DBParams.GetInteger("dystrybutorzy_grupowanie", 1) != 1)
            {
                inne_DystrybutorzyXR.DaneDzienne = GetDaneGlowne(2, dbfilters);
            }
            inne_DystrybutorzyXR.GenerateRaport(this);
            return inne_DystrybutorzyXR;
        }
    }
}
