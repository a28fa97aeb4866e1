/*
 * Builds a cash report for one chosen automat: the constructor registers the period filter, a
 * required and always-visible automat filter, and the document-list option, and GenerateReport
 * fills an RKasowy from those filter values.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Raporty.Filters;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kasa
{
	public class Automat : KlasaRaportuBase, IKlasaRaportuOwnGenerate
	{
		public Automat() 
		{
            AddStandardFilter("okres");
            FilterInformation filtrStanowisko = AddStandardFilter("automat");
            filtrStanowisko.Settings.Required = true;
            filtrStanowisko.Settings.AlwaysVisible = true;

            AddStandardFilter("dolacz_liste_dokumentow");
		}

        XtraReport IKlasaRaportuOwnGenerate.GenerateReport(FilterData filter)
        {
            
            // Missing values fall back to defaults: without okres_do the range runs to
            // DateTime.MaxValue, and the document-list flag defaults to 2, so only an explicit 1
            // sets DocumentyDolacz.
            RKasowy raport = new RKasowy()
            {
                DataOd = filter.DBParams.GetDate("okres_od"),
                DataDo = filter.DBParams.GetDate("okres_do", System.DateTime.MaxValue),
                Stanowisko = Stanowisko.GetDataById(filter.DBParams.GetInteger("automat",0)),
                DocumentyDolacz = (filter.DBParams.GetInteger("dolacz_liste_dokumentow", 2) == 1)
            };
            raport.GenerateRaport();

            return raport;
        }

    }
}
