/*
 * Builds and runs the VAT register query: the constructor registers the filters, and
 * wykonajZapytanie turns the chosen filter values into arguments for the database function
 * fr_rejestrvat and returns its DataSet. Both methods test the same database version, 68.2, so the
 * seller filter and the extra :Firmy argument appear together or not at all. List filters become
 * array arguments, and a filter missing from DBParams is passed as "null".
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Raporty.Filters.Implementations;
using System.Data;

namespace AlraRel.iKSORIS.Raporty.Raporty.Klasy.Inne
{
    public class RejestrVAT2 : KlasaRaportuBase
    {
        public RejestrVAT2()
        {
            AddStandardFilter("rejestrvat_typdaty");
            AddStandardFilter("okres");
            AddStandardFilter("dokument_pracownicy");
            AddStandardFilter("dokument_stanowisko");
            AddStandardFilter("dokument_formyplatnosci");
            AddStandardFilter("dokument_typy");
            // The seller filter exists only on version 68.2 or newer, the same condition under
            // which wykonajZapytanie adds :Firmy; both checks must change together.
            if (WersjaBazy.CheckMinimumVersion(68, 2))
            {
                AddStandardFilter("dokument_sprzedawca");
            }
            // Single selection leaves at most one bank account id, which is why wykonajZapytanie
            // reads only element [0] of that list.
            var settings = AddStandardFilter("dokument_konta_bankowe").Settings as MultiSelectFilterSettings;
            settings.Multiple = false;
        }

        public override DataSet wykonajZapytanie(Filters.FilterData filtr)
        {
            base.wykonajZapytanie(filtr);

            var querybuilder = new DBQueryBuilder();
            querybuilder.UseNewLine = true;
            // From 68.2 the function takes a ninth argument, :Firmy; older databases get the
            // eight-argument form and Firmy is never set.
            if (WersjaBazy.CheckMinimumVersion(68, 2))
            {
                querybuilder.AppendFrom(" fr_rejestrvat(:DataOd, :DataDo, :TypDaty, :Pracownicy, :Stanowiska, :TypyDokumentow, :FormyPlatnosci, :IdKontaBankowego, :Firmy); ");
            }
            else
            {
                querybuilder.AppendFrom(" fr_rejestrvat(:DataOd, :DataDo, :TypDaty, :Pracownicy, :Stanowiska, :TypyDokumentow, :FormyPlatnosci, :IdKontaBankowego); ");
            }
            querybuilder.SetParamValue("DataOd", filtr.DBParams.GetDateToDB("okres_od"));
            querybuilder.SetParamValue("DataDo", filtr.DBParams.GetDateToDB("okres_do"));
            querybuilder.SetParamValue("TypDaty", filtr.DBParams.GetIntToDB("rejestrvat_typdaty"));
            // Each optional list filter follows one rule: a present key is converted with
            // ParseIntArrayToDB, an absent one sends "null", so every placeholder gets a value.
            if (filtr.DBParams.ContainsKey("dokument_pracownicy"))
                querybuilder.SetParamValue("Pracownicy", DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_pracownicy").ToArray()));
            else
                querybuilder.SetParamValue("Pracownicy", "null");
            if (filtr.DBParams.ContainsKey("dokument_stanowisko"))
                querybuilder.SetParamValue("Stanowiska", DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_stanowisko").ToArray()));
            else
                querybuilder.SetParamValue("Stanowiska", "null");
            if (filtr.DBParams.ContainsKey("dokument_typy"))
                querybuilder.SetParamValue("TypyDokumentow", DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_typy").ToArray()));
            else
                querybuilder.SetParamValue("TypyDokumentow", "null");
            if (filtr.DBParams.ContainsKey("dokument_formyplatnosci"))
                querybuilder.SetParamValue("FormyPlatnosci", DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_formyplatnosci").ToArray()));
            else
                querybuilder.SetParamValue("FormyPlatnosci", "null");
            // A selection such as [7] is sent as ParseIntToDB(7).
            if (filtr.DBParams.ContainsKey("dokument_konta_bankowe"))
                querybuilder.SetParamValue("IdKontaBankowego", DBHelper.ParseIntToDB(filtr.DBParams.GetIntegerListToObject("dokument_konta_bankowe")[0]));
            else
                querybuilder.SetParamValue("IdKontaBankowego", "null");

            if (WersjaBazy.CheckMinimumVersion(68, 2))
            {
                if (filtr.DBParams.ContainsKey("dokument_sprzedawca"))
                    querybuilder.SetParamValue("Firmy", DBHelper.ParseIntArrayToDB(filtr.DBParams.GetIntegerListToObject("dokument_sprzedawca").ToArray()));
                else
                    querybuilder.SetParamValue("Firmy", "null");
            }


            // The SQL runs on the "master" connection; `as DataSet` yields null if the result is
            // of another type.
            var SQL = querybuilder.GetQuery(false);
            return iDB.instance.Query(SQL, "master").Result as DataSet;
        }
    }
}
