/*
 * Builds the cash report for cashiers: the constructor registers the period, an optional but
 * always-visible cashier filter and the document-list option, and GenerateReport fills an RKasowy
 * with the period, the cashiers to cover and the document-list flag before generating it.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Raporty.Filters;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kasa
{
	public class Kasowy : KlasaRaportuBase, IKlasaRaportuOwnGenerate
	{
		public Kasowy() 
		{
            AddStandardFilter("okres");

            FilterInformation filtrKasjerzy = AddStandardFilter("dokument_kasjerzy");
            filtrKasjerzy.Settings.Required = false;
            filtrKasjerzy.Settings.AlwaysVisible = true;

            AddStandardFilter("dolacz_liste_dokumentow");
		}

        XtraReport IKlasaRaportuOwnGenerate.GenerateReport(FilterData filter)
        {
            RKasowy raport = new RKasowy();
            raport.DataOd = filter.DBParams.GetDate("okres_od");
            raport.DataDo = filter.DBParams.GetDate("okres_do", System.DateTime.MaxValue);
            // With no cashier filter the report gets the employees returned for Kasjer = true.
            if (!filter.DBParams.ContainsKey("dokument_kasjerzy"))
            {
                raport.Kasjerzy = Pracownik.GetData(new DBFilterData { { "Kasjer", true } });
            }
            else
            {
                // Several ids load a list into Kasjerzy, exactly one loads a single Kasjer, and an
                // empty list sets neither; e.g. [3, 7] fills Kasjerzy, [5] fills Kasjer.
                if (filter.DBParams.GetIntegerListToObject("dokument_kasjerzy").Count > 1)
                {
                    raport.Kasjerzy = Pracownik.GetData(new DBFilterData { { "Id[]", filter.DBParams.GetIntegerListToObject("dokument_kasjerzy").ToArray() } });
                } else if(filter.DBParams.GetIntegerListToObject("dokument_kasjerzy").Count == 1)
                {
                    raport.Kasjer = Pracownik.GetDataById(filter.DBParams.GetInteger("dokument_kasjerzy", 0));
                }
            }

            raport.DocumentyDolacz = (filter.DBParams.GetInteger("dolacz_liste_dokumentow", 2) == 1);
            raport.GenerateRaport();

            return raport;
        }

    }
}
