/*
 * Produces a report for one of three institutions (ZAIKS, SFP, STOART), chosen by the GenerujDla
 * parameter, from rows returned by a database function. The schema version decides the shape. From
 * 75.15 the filters are multi-select plus locations, and GetDaneGlowne2 passes whole id arrays to
 * fr_zaiks2. Below it the filters are single-select, and GetDaneGlowne passes only the first id to
 * fr_zaiks. The constructor and GenerateReport make the same version check, so the filters offered
 * match the query that consumes them.
 */
using DevExpress.XtraReports.UI;
using AlraRel.Tools.Common;
using AlraRel.DevExpressTools.Translations;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Kina;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Kina
{
    public class ZAIKS : KlasaRaportuBase, IKlasaRaportuOwnGenerate
    {
        /// <summary>
        /// The order gives ZAIKS 0, SFP 1 and STOART 2, the same integers GenerateReport switches
        /// on for GenerujDla.
        /// </summary>
        public enum GENERUJ_DLA
        {
            ZAIKS,
            SFP,
            STOART
        }


        public ZAIKS()
        {
            (AddStandardFilter("termin_okres").Settings as DateRangeFilterSettings).Required = true;
            // Older schemas get the same four filters limited to a single choice, matching
            // GetDaneGlowne, which sends only one id per dimension.
            if (!WersjaBazy.CheckMinimumVersion(75, 15))
            {
                (AddStandardFilter("wydarzenia").Settings as MultiSelectFilterSettings).Multiple = false;
                (AddStandardFilter("organizatorzy").Settings as MultiSelectFilterSettings).Multiple = false;
                (AddStandardFilter("grupy_wydarzen").Settings as MultiSelectFilterSettings).Multiple = false;
                (AddStandardFilter("obiekty").Settings as MultiSelectFilterSettings).Multiple = false;
            }
            else
            {
                // From 75.15 the filters keep their default settings, and a location filter is
                // added that only GetDaneGlowne2 reads.
                AddStandardFilter("wydarzenia");
                AddStandardFilter("organizatorzy");
                AddStandardFilter("grupy_wydarzen");
                AddStandardFilter("obiekty");
                AddStandardFilter("lokalizacje");
            }
            AddStandardFilter("zaiks");
            AddStandardFilter("dystrybutorzy_cena");
        }

        /// <summary>
        /// Older path: calls fr_zaiks with one id per dimension. The seventh argument is a literal
        /// null in the query text.
        /// </summary>
        protected DataSet GetDaneGlowne(FilterData parameters)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendFrom(" fr_zaiks(:TerminOd, :TerminDo, :IdOrganizatora, :IdGrupy, :IdWydarzenia, :IdObiektu, null,:LiczWgCenDystrybutora); ");
            dBQueryBuilder.SetParamValue("TerminOd", DBHelper.ParseDateToDB(parameters.DBParams.GetDate("termin_okres_od")));
            dBQueryBuilder.SetParamValue("TerminDo", DBHelper.ParseDateToDB(parameters.DBParams.GetDate("termin_okres_do")));
            if (parameters.DBParams.ContainsKey("organizatorzy"))
            {
                // Only the first id of the list is sent; any further ids are ignored.
                dBQueryBuilder.SetParamValue("IdOrganizatora", DBHelper.ParseIdToDB(parameters.DBParams.GetIntegerListToObject("organizatorzy").First()));
            }
            else
            {
                // Without the filter, the parameter gets the text null instead of an id.
                dBQueryBuilder.SetParamValue("IdOrganizatora", "null");
            }
            if (parameters.DBParams.ContainsKey("grupy_wydarzen"))
            {
                dBQueryBuilder.SetParamValue("IdGrupy", DBHelper.ParseIdToDB(parameters.DBParams.GetIntegerListToObject("grupy_wydarzen").First()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdGrupy", "null");
            }
            if (parameters.DBParams.ContainsKey("wydarzenia"))
            {
                dBQueryBuilder.SetParamValue("IdWydarzenia", DBHelper.ParseIdToDB(parameters.DBParams.GetIntegerListToObject("wydarzenia").First()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdWydarzenia", "null");
            }
            if (parameters.DBParams.ContainsKey("obiekty"))
            {
                dBQueryBuilder.SetParamValue("IdObiektu", DBHelper.ParseIdToDB(parameters.DBParams.GetIntegerListToObject("obiekty").First()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdObiektu", "null");
            }
            if (parameters.DBParams.ContainsKey("termin"))
            {
                dBQueryBuilder.SetParamValue("IdTerminu", DBHelper.ParseIdToDB(parameters.DBParams.GetInteger("termin", 0)));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdTerminu", "null");
            }
            // Value 2 of dystrybutorzy_cena asks the function to use distributor prices. A missing
            // key or any other value sends false.
            if (parameters.DBParams.ContainsKey("dystrybutorzy_cena") && parameters.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2)
            {
                dBQueryBuilder.SetParamValue("LiczWgCenDystrybutora", DBHelper.ParseBoolToDB(value: true));
            }
            else
            {
                dBQueryBuilder.SetParamValue("LiczWgCenDystrybutora", DBHelper.ParseBoolToDB(value: false));
            }
            string query = dBQueryBuilder.GetQuery();
            // Waited on synchronously, with the result table named ZAIKS.
            return (DataSet)iDB.instance.Query(query, "ZAIKS").Result;
        }

        /// <summary>
        /// Newer path: fr_zaiks2 takes whole id arrays for each dimension plus locations, so
        /// several events, venues or organisers can be combined in one report.
        /// </summary>
        protected DataSet GetDaneGlowne2(FilterData parameters)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendFrom(" fr_zaiks2(:TerminOd, :TerminDo, :IdOrganizatora, :IdGrupy, :IdWydarzenia, :IdObiektu, :IdLokalizacji, null,:LiczWgCenDystrybutora); ");
            dBQueryBuilder.SetParamValue("TerminOd", DBHelper.ParseDateToDB(parameters.DBParams.GetDate("termin_okres_od")));
            dBQueryBuilder.SetParamValue("TerminDo", DBHelper.ParseDateToDB(parameters.DBParams.GetDate("termin_okres_do")));
            if (parameters.DBParams.ContainsKey("organizatorzy"))
            {
                dBQueryBuilder.SetParamValue("IdOrganizatora", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject("organizatorzy").ToArray()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdOrganizatora", "null");
            }
            if (parameters.DBParams.ContainsKey("grupy_wydarzen"))
            {
                dBQueryBuilder.SetParamValue("IdGrupy", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject("grupy_wydarzen").ToArray()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdGrupy", "null");
            }
            if (parameters.DBParams.ContainsKey("wydarzenia"))
            {
                dBQueryBuilder.SetParamValue("IdWydarzenia", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject("wydarzenia").ToArray()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdWydarzenia", "null");
            }
            if (parameters.DBParams.ContainsKey("obiekty"))
            {
                dBQueryBuilder.SetParamValue("IdObiektu", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject("obiekty").ToArray()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdObiektu", "null");
            }
            // lokalizacje is registered only on schema 75.15 or later, which is also the only case
            // in which GenerateReport calls this method.
            if (parameters.DBParams.ContainsKey("lokalizacje"))
            {
                dBQueryBuilder.SetParamValue("IdLokalizacji", DBHelper.ParseIntArrayToDB(parameters.DBParams.GetIntegerListToObject("lokalizacje").ToArray()));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdLokalizacji", "null");
            }
            if (parameters.DBParams.ContainsKey("termin"))
            {
                dBQueryBuilder.SetParamValue("IdTerminu", DBHelper.ParseIdToDB(parameters.DBParams.GetInteger("termin", 0)));
            }
            else
            {
                dBQueryBuilder.SetParamValue("IdTerminu", "null");
            }
            if (parameters.DBParams.ContainsKey("dystrybutorzy_cena") && parameters.DBParams.GetInteger("dystrybutorzy_cena", 1) == 2)
            {
                dBQueryBuilder.SetParamValue("LiczWgCenDystrybutora", DBHelper.ParseBoolToDB(value: true));
            }
            else
            {
                dBQueryBuilder.SetParamValue("LiczWgCenDystrybutora", DBHelper.ParseBoolToDB(value: false));
            }
            string query = dBQueryBuilder.GetQuery();
            return (DataSet)iDB.instance.Query(query, "ZAIKS").Result;
        }

        /// <summary>
        /// Init runs first and GenerateRaport last. In between come the header fields, the
        /// institution settings, the period and the data source.
        /// </summary>
        public virtual XtraReport GenerateReport(FilterData dbfilters)
        {
            ZaiksXR zaiksXR = new ZaiksXR();
            zaiksXR.Init();
            zaiksXR.ParametryRaportu = dbfilters.HeaderParams;
            zaiksXR.Settings = dbfilters.WydrukParams;
            zaiksXR.NrInspektoratu = dbfilters.DBParams.GetString("NrInspektoratu", "");
            zaiksXR.NrUmowy = dbfilters.DBParams.GetString("NrUmowy", "");
            // GenerujDla selects the institution name, its percent key and its VAT rate key. A
            // missing key gives 0 (ZAIKS), and percent and rate default to 0 when their keys are
            // absent. A value outside 0 to 2 matches no case and leaves Instytucja, Procent,
            // StawkaVAT and DisplayName unset.
            switch (dbfilters.DBParams.GetInteger("GenerujDla", 0))
            {
                case 0:
                    zaiksXR.Instytucja = "ZAIKS";
                    zaiksXR.Procent = dbfilters.DBParams.GetDecimal("ProcentZaiks", 0M);
                    zaiksXR.StawkaVAT = dbfilters.DBParams.GetInteger("StawkaZaiks", 0);
                    zaiksXR.DisplayName = "ZAIKS";
                    break;
                case 1:
                    zaiksXR.Instytucja = "SFP";
                    zaiksXR.Procent = dbfilters.DBParams.GetDecimal("ProcentSFP", 0M);
                    zaiksXR.StawkaVAT = dbfilters.DBParams.GetInteger("StawkaSFP", 0);
                    zaiksXR.DisplayName = "SFP";
                    break;
                case 2:
                    zaiksXR.Instytucja = "STOART";
                    zaiksXR.Procent = dbfilters.DBParams.GetDecimal("ProcentStoart", 0M);
                    zaiksXR.StawkaVAT = dbfilters.DBParams.GetInteger("StawkaStoart", 0);
                    zaiksXR.DisplayName = "STOART";
                    // Only the STOART variant turns off DodatkoweDaneWNaglowku. The other two
                    // leave the report's own value.
                    zaiksXR.DodatkoweDaneWNaglowku = false;
                    break;
            }
            zaiksXR.Od = dbfilters.DBParams.GetDate("termin_okres_od");
            zaiksXR.Do = dbfilters.DBParams.GetDate("termin_okres_do");
            // Same version test as the constructor, so the data method matches the filter settings
            // that were offered.
            if (WersjaBazy.CheckMinimumVersion(75, 15))
            {
                zaiksXR.DataSource = GetDaneGlowne2(dbfilters);
            }
            else
            {
                zaiksXR.DataSource = GetDaneGlowne(dbfilters);
            }
            zaiksXR.DrukujTytul = false;
            zaiksXR.DrukujDaneFirmy = true;
            zaiksXR.NazwaKina = dbfilters.DBParams.GetString("nazwa_kina", string.Empty);
            zaiksXR.GenerateRaport(this);
            return zaiksXR;
        }
    }
}
