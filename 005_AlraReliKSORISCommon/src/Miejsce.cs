/*
 * Models one audience seat read from t_miejsca, with its sector and, when joined, its seat group,
 * and builds display names from row and seat numbers or their labels. GetDataById loads one seat
 * with a query that left-joins sectors and seat groups. The row constructor therefore fills Sektor
 * from the same row, and it takes the group from the row only when the joined gmi_id equals
 * IdGrupy. In every other case the GrupaMiejsc property loads the group by id on first read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.Tools.Svg;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.PolaDodatkowe;

namespace AlraRel.iKSORIS.Common
{
    /// <summary>
    /// Miejsce na widowni (t_miejsca) z sektorem i grupą miejsc.
    /// </summary>
    public class Miejsce : BaseObject
    {
        /// <summary>
        /// Nazwy kategorii miejsc (parametry "miejsce|kategorie|1..3"); pusta nazwa - kategoria nieużywana
        /// </summary>
        public static string KATEGORIA1_LABEL = "";
        public static string KATEGORIA2_LABEL = "";
        public static string KATEGORIA3_LABEL = "";

        public int IdSektora { get; set; }
        public int IdGrupy { get; set; }
        public int IdWizualizacji { get; set; }
        public int IdKategorii { get; set; }
        public int Rzad { get; set; }
        public int MiejsceNumer { get; set; }
        /// <summary>
        /// Etykieta miejsca (gdy pusta, wyświetlany jest numer)
        /// </summary>
        public string Etykieta { get; set; }
        /// <summary>
        /// Etykieta rzędu (gdy pusta, wyświetlany jest numer)
        /// </summary>
        public string RzadEtykieta { get; set; }
        public Sektor Sektor { get; set; }

        /// <summary>
        /// Null until it is set from a joined row, assigned through the setter or loaded lazily by
        /// the getter.
        /// </summary>
        private GrupaMiejsc _GrupaMiejsc;
        public GrupaMiejsc GrupaMiejsc
        {
            get
            {
                // The group is loaded only when there is a group id. If it is still null after
                // that (id 0 or not found), a blank GrupaMiejsc is stored, so callers never get
                // null. Because the blank is cached, a failed lookup is not retried.
                if (_GrupaMiejsc == null && IdGrupy != 0)
                    _GrupaMiejsc = GrupaMiejsc.GetDataById(IdGrupy);
                if (_GrupaMiejsc == null)
                    _GrupaMiejsc = new GrupaMiejsc();
                return _GrupaMiejsc;
            }
            set { _GrupaMiejsc = value; }
        }

        public string MiejsceText
        {
            // The label takes precedence over the number; for example, an empty Etykieta with
            // MiejsceNumer 12 gives "12".
            get { return String.IsNullOrEmpty(Etykieta) ? MiejsceNumer.ToString() : Etykieta; }
        }

        public string RzadText
        {
            get { return String.IsNullOrEmpty(RzadEtykieta) ? Rzad.ToString() : RzadEtykieta; }
        }

        public override string Nazwa
        {
            get
            {
                // Example: sector "A", row 5, seat 12 gives "A Rząd: 5 Miejsce: 12". Without a
                // sector name, the prefix is left out.
                string nazwa = "Rząd: " + RzadText + " Miejsce: " + MiejsceText;
                if (Sektor != null && !String.IsNullOrEmpty(Sektor.Nazwa))
                    nazwa = Sektor.Nazwa + " " + nazwa;
                return nazwa;
            }
            // The name is always derived from row, seat and sector, so assigned values are
            // ignored.
            set { }
        }

        public string NazwaShort
        {
            // The short form leaves out the sector; for row 5 and seat 12 it gives "R. 5 M. 12".
            get { return "R. " + RzadText + " M. " + MiejsceText; }
        }

        public Miejsce()
        {
            // Gives a blank seat a non-null Sektor, as the row constructor does, so code reading
            // Sektor.Nazwa has an object to read.
            Sektor = new Sektor();
        }

        public Miejsce(DataRow row)
        {
            Id = DBHelper.GetIntVal("mie_id", row);
            IdSektora = DBHelper.GetIntVal("mie_idsektora", row);
            IdGrupy = DBHelper.GetIntVal("mie_idgrupymiejsc", row);
            IdWizualizacji = DBHelper.GetIntVal("mie_idwizualizacji", row);
            IdKategorii = DBHelper.GetIntVal("mie_idkategorii", row);
            Rzad = DBHelper.GetIntVal("mie_rzad", row);
            MiejsceNumer = DBHelper.GetIntVal("mie_miejsce", row);
            Etykieta = DBHelper.GetStringVal("mie_etykieta", row);
            RzadEtykieta = DBHelper.GetStringVal("mie_rzadetykieta", row);
            PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("mie_poladodatkowe", row), KARTOTEKA_ENUM.MIEJSCA);
            // The sector is read from the sek_ columns of the same row, which is why GetDataById
            // joins t_sektory.
            Sektor = new Sektor(row);
            // The column check lets rows from queries without the group join load without error.
            // The id match keeps a joined group row that belongs to another id from being used;
            // otherwise _GrupaMiejsc stays null for the lazy getter.
            if (DBHelper.ConstainsColumn("gmi_id", row) && DBHelper.GetIntVal("gmi_id", row) == IdGrupy)
                _GrupaMiejsc = new GrupaMiejsc(row);
        }

        public static Miejsce GetDataById(int id)
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_miejsca");
            query.AppendJoin("LEFT JOIN t_sektory ON mie_idsektora = sek_id");
            query.AppendJoin("LEFT JOIN t_grupymiejsc ON mie_idgrupymiejsc = gmi_id");
            // The id is passed as a named parameter instead of being concatenated into the SQL
            // text.
            query.AppendWhere("mie_id = :Id");
            query.SetParamValue("Id", DBHelper.ParseIdToDB(id));

            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(false), "Miejsca").Result;
            // A seat is returned only when the table holds exactly one row. No row, or a missing
            // result table, gives null.
            if (ds.Tables.Contains("Miejsca") && ds.Tables["Miejsca"].Rows.Count == 1)
                return new Miejsce(ds.Tables["Miejsca"].Rows[0]);
            return null;
        }
    }

    /// <summary>
    /// Lista obiektów Miejsce
    /// </summary>
    public class MiejsceCollection : List<Miejsce>
    {
    }

    /// <summary>
    /// Elementy SVG miejsc wizualizacji
    /// </summary>
    public class MiejscaSVGCollection : List<SvgElement>
    {
    }
}
