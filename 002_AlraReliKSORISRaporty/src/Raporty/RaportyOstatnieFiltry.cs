/*
 * Maps one stored set of enabled filters for a report and an employee from a database row, and
 * writes it back through the database function fr_raporty_filtryzapisz. Save decides from Id
 * whether to read back a newly assigned id.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty
{
    public class RaportyOstatnieFiltry
    {
        public int Id { get; set; }
        public int IdRaportu { get; set; }
        public int IdPracownika { get; set; }
        public List<string> WlaczoneFiltry { get; set; }

        public RaportyOstatnieFiltry(DataRow row)
        {
            Id = DBHelper.GetIntVal("raf_id", row);
            IdRaportu = DBHelper.GetIntVal("raf_idraportu", row);
            IdPracownika = DBHelper.GetIntVal("raf_idpracownika", row);
            WlaczoneFiltry = DBHelper.GetStringArrayVal("raf_wlaczonefiltry", row).ToList();
        }

        /// <summary>
        /// Sends the report id, the employee id and the enabled filter names as one array to the
        /// database function. The function always returns "komunikat", and "id" is requested only
        /// while Id is 0. For example, an object built with Id 0 gets the returned id after Save,
        /// so a later Save does not read one back.
        /// </summary>
        public void Save()
        {
            var qry = new DBQueryBuilder();
            qry.AppendSelect(" * ");
            qry.AppendFrom(" fr_raporty_filtryzapisz(:IdRaportu,:IdPracownika,:Filtry) ");
            qry.SetParamValue("IdRaportu", DBHelper.ParseIdToDB(IdRaportu));
            qry.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(IdPracownika));
            qry.SetParamValue("Filtry", DBHelper.ParseStringArrayToDB(WlaczoneFiltry.ToArray(), null));
            var q = qry.GetQuery(false);

            DBResultDictionary rows;
            var resultsDict = new Dictionary<string, string>();
            resultsDict.Add("komunikat", "string");
            if (Id == 0)
            {
                resultsDict.Add("id", "int");
            }
            rows = iDB.instance.Exec(q, resultsDict);
            if (Id == 0)
            {
                Id = rows.GetIntValue("id");
            }
        }
    }
}
