/*
 * Represents card top-ups read from t_kartyklientazasilenia. GetData builds one query that joins
 * the category, card, VAT rate and document tables, adds conditions from the filter keys, runs it
 * and passes each returned row to the constructor. The constructor reads the top-up columns and
 * also builds the related card, document, category and amount objects from the same joined row, so
 * the query has to supply those columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Dokumenty;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    public class Zasilenie : BaseObject
    {
        #region Właściwości

        public int IdKarty { get; set; }
        public int IdKategoriiZasilenia { get; set; }
        public int IdKwoty { get; set; }
        public int IdStawkiVat { get; set; }
        public decimal KwotaZasilenia { get; set; }
        public decimal KwotaWplacona { get; set; }
        public decimal Pozostalo { get; set; }
        public System.DateTime? TerminWaznosci { get; set; }
        public int IdPozycjiDokumentu { get; set; }
        public int IdDokumentu { get; set; }
        public int Status { get; set; }
        public bool PrzedluzTerminyWaznosci { get; set; }
        public System.DateTime DataWprowadzenia { get; set; }
        public System.DateTime DataModyfikacji { get; set; }
        public KartaKlienta KartaKlienta { get; set; }
        public KategoriaZasileniaKartyKlienta KategoriaZasilenia { get; set; }
        public KwotaZasileniaKartyKlienta Kwota { get; set; }
        public Dokument Dokument { get; set; }

        /// <summary>
        /// Maps the numeric status to a label: 1 gives "Aktywne", 4 gives "Przedawnione", and any
        /// other value, such as 0 or 2, gives "Nieznany".
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (Status)
                {
                    case 1:
                        return "Aktywne";
                    case 4:
                        return "Przedawnione";
                    default:
                        return "Nieznany";
                }
            }
        }

        #endregion Właściwości

        public Zasilenie(DataRow row)
        {
            // The card and document objects are built only when their key column is present in the
            // row, so the constructor also accepts rows from queries that lack these joins.
            if (DBHelper.ConstainsColumn("kkl_id", row))
            {
                KartaKlienta = new KartaKlienta(row);
            }

            if (DBHelper.ConstainsColumn("dok_id", row))
            {
                Dokument = new Dokument(row);
            }

            // Category and amount are built unconditionally from the same row, unlike the card and
            // document above.
            KategoriaZasilenia = new KategoriaZasileniaKartyKlienta(row);
            Kwota = new KwotaZasileniaKartyKlienta(row);

            Id = DBHelper.GetIntVal("kkz_id", row);
            IdKarty = DBHelper.GetIntVal("kkz_idkarty", row);
            IdKategoriiZasilenia = DBHelper.GetIntVal("kkz_idkategoriizasilenia", row);
            IdKwoty = DBHelper.GetIntVal("kkz_idkwoty", row);
            IdStawkiVat = DBHelper.GetIntVal("kkz_idstawkivat", row);
            KwotaZasilenia = DBHelper.GetDecimalVal("kkz_kwotazasilenia", row);
            KwotaWplacona = DBHelper.GetDecimalVal("kkz_kwotawplacona", row);
            Pozostalo = DBHelper.GetDecimalVal("kkz_pozostalo", row);
            TerminWaznosci = DBHelper.GetDateTimeNullableVal("kkz_terminwaznosci", row);
            IdPozycjiDokumentu = DBHelper.GetIntVal("kkz_idpozycjidokumentu", row);
            IdDokumentu = DBHelper.GetIntVal("kkz_iddokumentu", row);
            Status = DBHelper.GetIntVal("kkz_status", row);
            PrzedluzTerminyWaznosci = DBHelper.GetBoolVal("kkz_przedluzterminywaznosci", row);
            // The creation-date column kkz_datautworzenia fills DataWprowadzenia.
            DataWprowadzenia = DBHelper.GetDateTimeVal("kkz_datautworzenia", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("kkz_datamodyfikacji", row);
        }

        public static List<Zasilenie> GetData(DBFilterData filter)
        {
            List<Zasilenie> result = new List<Zasilenie>();

            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendFrom("t_kartyklientazasilenia");
            // The INNER JOINs drop any top-up whose category, card or VAT rate row is missing. The
            // LEFT JOIN keeps top-ups that have no document and leaves their dok_ columns null.
            query.AppendJoin("INNER JOIN t_kartyklientakategoriezasilen ON kkz_idkategoriizasilenia  = kza_id");
            query.AppendJoin("INNER JOIN t_kartyklienta ON kkz_idkarty = kkl_id");
            query.AppendJoin("INNER JOIN t_stawkivat ON kkz_idstawkivat  = sta_id");
            query.AppendJoin("LEFT JOIN t_dokumenty ON kkz_iddokumentu  = dok_id");

            // Newest ids come first.
            query.AppendOrderBy("kkz_id DESC");

            // Each recognised key adds one condition with a bound parameter. Unknown keys are
            // ignored, and an empty filter returns all top-ups.
            foreach (KeyValuePair<string, object> item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        query.AppendWhere("kkz_id = :Id");
                        query.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
                        break;
                    case "IdKarty":
                        query.AppendWhere("kkz_idkarty = :IdKarty");
                        query.SetParamValue("IdKarty", DBHelper.ParseIdToDB(item.Value));
                        break;
                    case "IdDokumentu":
                        query.AppendWhere("kkz_iddokumentu = :IdDokumentu");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIdToDB(item.Value));
                        break;
                    case "IdZamowienia":
                        // Filters through document positions. The extra join links each top-up to
                        // its position, and only top-ups whose position belongs to the given
                        // document are kept.
                        query.PrependJoin("INNER JOIN t_dokumentypozycje ON kkz_idpozycjidokumentu = dop_id ");

                        query.AppendWhere("dop_iddokumentu = :IdDokumentu ");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                        break;
                    case "IdDokumentuSprzedane":
                        // Selects top-ups whose id appears in the dpz_sprzedane or dpz_aktualne
                        // array of any position of the given document. For each position the two
                        // arrays are concatenated and unnested into rows, and DISTINCT removes
                        // duplicate ids.
                        query.AppendWhere(
                            $" kkz_id IN (SELECT DISTINCT unnest(dpz_sprzedane||dpz_aktualne)\r\n\t\t                                                    FROM t_dokumentypozycjezasilenia\r\n\t\t\t                                                INNER JOIN t_dokumentypozycje ON dpz_idpozycjidokumentu  = dop_id\r\n\t\t\t                                                WHERE dop_iddokumentu = :IdDokumentu                                                          \r\n                                                )");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                        break;
                }
            }

            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "Zasilenia").Result;

            // A missing result table yields an empty list.
            if (ds.Tables.Contains("Zasilenia"))
            {
                foreach (DataRow row in ds.Tables["Zasilenia"].Rows)
                {
                    Zasilenie wiersz = new Zasilenie(row);

                    result.Add(wiersz);
                }
            }

            return result;
        }
    }
}
