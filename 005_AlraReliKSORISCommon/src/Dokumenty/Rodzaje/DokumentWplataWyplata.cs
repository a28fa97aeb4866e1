/*
 * Creates new Dokument records through SQL functions and then reloads each created record by the
 * id the function returns. DodajCashback and DodajWplataWyplata both call f_dokumenty_dodaj_kasowy
 * with the Kasa from Kasa.Otwarta and a payment-form id fixed at 1. DodajWplataWyplataAutomat
 * calls fa_dokumenty_dodaj_kasowy instead, taking the executor from Pracownik.Zalogowany and the
 * issuer from Stanowisko.Aktualne. The static session objects each method reads must be set before
 * it is called, or the property access throws before any query runs.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.PakietyVoucherow;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentWplataWyplata : Dokument
    {
        public DokumentWplataWyplata(DataRow row) : base(row)
        {
        }

        /// <summary>
        /// Builds the same call as DodajWplataWyplata, except that the document type is fixed at 8,
        /// the remark is fixed to "Cashback" and an extra trailing Cashback argument is set to
        /// true. The dictionary tells Exec2 to expect one int column, id, which is then used to
        /// load the new document. The explicit cast throws InvalidCastException if GetDataById
        /// yields a document of another type.
        /// </summary>
        public static DokumentWplataWyplata DodajCashback(int idDanychKontrahenta, decimal kwota)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendSelect(" * ");
            dBQueryBuilder.AppendFrom(" f_dokumenty_dodaj_kasowy(:IdKasy, :IdDanychKontrahenta, :IdTypudokumentu, :IdFormyPlatnosci, :IdNumeracji, :KwotaIn, :Uwagi, :Cashback) ");
            dBQueryBuilder.SetParamValue("IdKasy", DBHelper.ParseIntToDB(Kasa.Otwarta.Id));
            dBQueryBuilder.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIntToDB(idDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdTypudokumentu", DBHelper.ParseIntToDB(8));
            dBQueryBuilder.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntToDB(1));
            // Unlike the other parameters, IdNumeracji is set to the raw text null rather than to
            // a DBHelper-converted value.
            dBQueryBuilder.SetParamValue("IdNumeracji", "null");
            dBQueryBuilder.SetParamValue("KwotaIn", DBHelper.ParseDecimalToDB(kwota));
            dBQueryBuilder.SetParamValue("Uwagi", DBHelper.ParseStringToDB("Cashback"));
            dBQueryBuilder.SetParamValue("Cashback", DBHelper.ParseBoolToDB(true));
            string query = dBQueryBuilder.GetQuery(false);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("id", "int");
            var dbresultdict = iDB.instance.Exec2(query, dict);
            return (DokumentWplataWyplata)GetDataById((int)dbresultdict["id"]);
        }

        /// <summary>
        /// The caller supplies the document type and the remark text, while the payment form stays
        /// fixed at 1. The new row's id is read back and reloaded the same way as in DodajCashback.
        /// </summary>
        public static DokumentWplataWyplata DodajWplataWyplata(int idDanychKontrahenta, int idTypuDokumentu, decimal kwota, string uwagi)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendSelect(" * ");
            dBQueryBuilder.AppendFrom(" f_dokumenty_dodaj_kasowy(:IdKasy, :IdDanychKontrahenta, :IdTypudokumentu, :IdFormyPlatnosci, :IdNumeracji, :KwotaIn, :Uwagi) ");
            dBQueryBuilder.SetParamValue("IdKasy", DBHelper.ParseIntToDB(Kasa.Otwarta.Id));
            dBQueryBuilder.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIntToDB(idDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdTypudokumentu", DBHelper.ParseIntToDB(idTypuDokumentu));
            dBQueryBuilder.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntToDB(1));
            dBQueryBuilder.SetParamValue("IdNumeracji", "null");
            dBQueryBuilder.SetParamValue("KwotaIn", DBHelper.ParseDecimalToDB(kwota));
            dBQueryBuilder.SetParamValue("Uwagi", DBHelper.ParseStringToDB(uwagi));
            string query = dBQueryBuilder.GetQuery(false);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("id", "int");
            var dbresultdict = iDB.instance.Exec2(query, dict);
            return (DokumentWplataWyplata)GetDataById((int)dbresultdict["id"]);
        }

        /// <summary>
        /// Passes the caller's idStanowiska and, separately, the Wystawca of Stanowisko.Aktualne,
        /// and does not read Kasa.Otwarta. It runs through Exec rather than Exec2. The final
        /// as-cast returns null instead of throwing when the loaded document is not a
        /// DokumentWplataWyplata.
        /// </summary>
        public static DokumentWplataWyplata DodajWplataWyplataAutomat(int idStanowiska, int idDanychKontrahenta, int idTypuDokumentu, decimal kwota, string uwagi)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendSelect(" * ");
            dBQueryBuilder.AppendFrom(" fa_dokumenty_dodaj_kasowy(:IdWykonawcy,:IdStanowiska, :IdDanychFirmy, :IdDanychKontrahenta, :IdTypudokumentu, :IdFormyPlatnosci, :KwotaIn, :Uwagi)");
            dBQueryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            dBQueryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(idStanowiska));
            dBQueryBuilder.SetParamValue("IdDanychFirmy", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Wystawca.Id));
            dBQueryBuilder.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIntToDB(idDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdTypudokumentu", DBHelper.ParseIntToDB(idTypuDokumentu));
            dBQueryBuilder.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntToDB(1));
            dBQueryBuilder.SetParamValue("KwotaIn", DBHelper.ParseDecimalToDB(kwota));
            dBQueryBuilder.SetParamValue("Uwagi", DBHelper.ParseStringToDB(uwagi));
            string query = dBQueryBuilder.GetQuery(false);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("komunikat", "string");
            dict.Add("id", "int");
            var dbresultdict = iDB.instance.Exec(query, dict);
            return GetDataById((int)dbresultdict["id"]) as DokumentWplataWyplata;
        }
    }
}
