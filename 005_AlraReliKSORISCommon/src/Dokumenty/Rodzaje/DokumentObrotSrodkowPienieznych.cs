/*
 * Creates DokumentObrotSrodkowPienieznych documents through three database functions:
 * f_cykl_dodaj_depozyt for a cycle deposit, f_cykl_zwroc_depozyt for its return, and
 * f_kartaklienta_doladowanie for a client card top-up or payout. Each static method builds a
 * SELECT * FROM call with DBQueryBuilder and binds named parameters. It takes the executor,
 * workstation and cash register from Pracownik.Zalogowany, Stanowisko.Aktualne and Kasa.Otwarta as
 * they stand at call time, then runs the SQL with iDB.instance.Exec2. The id in the result goes to
 * GetDataById, and the loaded document is cast to this class and returned. The steps run in a
 * fixed order: query text, parameter values, GetQuery, execution, reload.
 */
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    /// <summary>
    /// Klasa reprezentująca dokument obrotu środków pieniężnych w systemie.
    /// </summary>
    public class DokumentObrotSrodkowPienieznych : Dokument
    {
        ///<inheritdoc/>
        public DokumentObrotSrodkowPienieznych(DataRow row) : base(row) { }
        /// <summary>
        /// Metoda przyjmująca depozyt na cykl.
        /// </summary>
        /// <param name="idCyklu">Cykl którego dotyczy depozyt.</param>
        /// <param name="idFormyPlatnosci">Forma płatności depozytu.</param>
        /// <param name="kwota">Kwota depozytu.</param>
        /// <param name="idklienta">Klient wniusący depozyt.</param>
        /// <param name="iddanychkontrahenta">Dane kontrahenta</param>
        /// <param name="iddanychodbiorcy">Dane odbiorcy</param>
        /// <param name="iddanychplatnika">Dane płatnika</param>
        public static DokumentObrotSrodkowPienieznych DodajPrzyjecieDepozytu(
            int idCyklu,
            int idFormyPlatnosci,
            decimal kwota,
            int idklienta,
            int iddanychkontrahenta,
            int iddanychodbiorcy,
            int iddanychplatnika)
        {
            // Arguments are passed by name with PostgreSQL's := notation, so their order in the
            // text does not have to match the function's declared order.
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            // id_numeracji, id_kontabankowego, numer_transakcji, data_splaty and komentarz are
            // written into the text as literal nulls, so callers of this method cannot set them;
            // only the :Name placeholders get values below.
            qb.AppendFrom(@" f_cykl_dodaj_depozyt(
                id_akcji:= :IdAkcji,
                id_wykonawcy:= :IdWykonawcy,
                id_cyklu:= :IdCyklu,
                id_formyplatnosci:= :IdFormyPlatnosci,
                id_stanowiska:= :IdStanowiska,
                id_kasy:= :IdKasy,
                id_klienta:= :IdKlienta,
                id_danychnabywcy:= :IdDanychNabywcy,
                id_danychodbiorcy:= :IdDanychOdbiorcy,
                id_danychplatnika:= :IdDanychPlatnika,
                id_numeracji:= null,
                id_kontabankowego:= null,
                numer_transakcji := null,
                data_splaty:= null,
                komentarz:= null,
                kwota:= :Kwota); ");
            
            // The action id is looked up by module and action name on every call and sent with the
            // executor id of the logged-in employee.
            qb.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("cykle","depozyt-dodaj").Id));
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdCyklu", DBHelper.ParseIdToDB(idCyklu));
            qb.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            // Workstation and cash register ids are read when this method runs, so the values sent
            // are whatever Stanowisko.Aktualne and Kasa.Otwarta hold at that moment.
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            qb.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
            qb.SetParamValue("IdKlienta", DBHelper.ParseIdToDB(idklienta));
            // The parameter iddanychkontrahenta fills the function's id_danychnabywcy argument.
            qb.SetParamValue("IdDanychNabywcy", DBHelper.ParseIdToDB(iddanychkontrahenta));
            qb.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(iddanychodbiorcy));
            qb.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(iddanychplatnika));
            qb.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(kwota));
            string sql = qb.GetQuery();

            // Exec2 receives the SQL plus a map from result column name to type name; only the
            // column id is listed, and it is the only entry read back.
            System.Collections.Generic.Dictionary<string, string> paramstype = new System.Collections.Generic.Dictionary<string, string>();
            paramstype.Add("id", "int");
            // The returned object is cast to Dictionary<string, object>, and its id entry is
            // unboxed with (int). A missing key throws KeyNotFoundException, and a value that is
            // not a boxed int throws InvalidCastException. The document loaded by GetDataById is
            // then cast to this class, which throws if it is of another Dokument type.
            return (DokumentObrotSrodkowPienieznych)GetDataById((int)((System.Collections.Generic.Dictionary<string, object>)iDB.instance.Exec2(sql, paramstype))["id"]);
        }
        /// <summary>
        /// Meotda zwracająca depozyt.
        /// </summary>
        /// <param name="idCyklu">ID cyklu którego dotyczy zwrot depozytu.</param>
        /// <param name="idFormyPlatnosci">FP, ktora odzyskuje depozyt.</param>
        /// <param name="kwota">Kwota depozytu.</param>
        /// <param name="idklienta">Id osoby</param>
        /// <param name="iddanychkontrahenta">Danych Kontrahenta</param>
        /// <param name="iddanychodbiorcy">Danych Odbiorcy</param>
        /// <param name="iddanychplatnika">Dane Platnika</param>
        public static DokumentObrotSrodkowPienieznych DodajZwrotDepozytu(
            int idCyklu,
            int idFormyPlatnosci,
            decimal kwota,
            int idklienta,
            int iddanychkontrahenta,
            int iddanychodbiorcy,
            int iddanychplatnika)
        {
            // Builds the same query shape as DodajPrzyjecieDepozytu, with f_cykl_zwroc_depozyt in
            // place of f_cykl_dodaj_depozyt. The bound parameters, fixed nulls and read-back of
            // the new document are the same.
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(@" f_cykl_zwroc_depozyt(
                id_akcji:= :IdAkcji,
                id_wykonawcy:= :IdWykonawcy,
                id_cyklu:= :IdCyklu,
                id_formyplatnosci:= :IdFormyPlatnosci,
                id_stanowiska:= :IdStanowiska,
                id_kasy:= :IdKasy,
                id_klienta:= :IdKlienta,
                id_danychnabywcy:= :IdDanychNabywcy,
                id_danychodbiorcy:= :IdDanychOdbiorcy,
                id_danychplatnika:= :IdDanychPlatnika,
                id_numeracji:= null,
                id_kontabankowego:= null,
                numer_transakcji := null,
                data_splaty:= null,
                komentarz:= null,
                kwota:= :Kwota); ");

            qb.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("cykle", "depozyt-dodaj").Id));
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdCyklu", DBHelper.ParseIdToDB(idCyklu));
            qb.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            qb.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
            qb.SetParamValue("IdKlienta", DBHelper.ParseIdToDB(idklienta));
            qb.SetParamValue("IdDanychNabywcy", DBHelper.ParseIdToDB(iddanychkontrahenta));
            qb.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(iddanychodbiorcy));
            qb.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(iddanychplatnika));
            qb.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(kwota));
            string sql = qb.GetQuery();

            System.Collections.Generic.Dictionary<string, string> paramstype = new System.Collections.Generic.Dictionary<string, string>();
            paramstype.Add("id", "int");
            return (DokumentObrotSrodkowPienieznych)GetDataById((int)((System.Collections.Generic.Dictionary<string, object>)iDB.instance.Exec2(sql, paramstype))["id"]);
        }

        /// <summary>
        /// Wykonuje dodanie doładowania karty klienta
        /// </summary>
        /// <param name="idKarty">Id karty, która ma być doładowana.</param>
        /// <param name="idFormyPlatnosci">Id formy płatnosci</param>
        /// <param name="kwota">Kwota doładowania.</param>
        /// <param name="komentarz">Komentarz</param>
        /// <param name="wyplata">Informuje o tym, czy wykonana ma być wypłata z karty.</param>
        public static DokumentObrotSrodkowPienieznych DodajDoladowanieKartyKlineta(
            int idKarty,
            int idFormyPlatnosci,
            decimal kwota,
            string komentarz,
            bool wyplata)
        {
            // Unlike the deposit calls, this function takes a card id instead of cycle and client
            // data ids, receives the comment as a bound parameter rather than a literal null, and
            // adds the wyplata flag.
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(@" f_kartaklienta_doladowanie(
                id_akcji:= :IdAkcji,
                id_wykonawcy:= :IdWykonawcy,
                id_karty:= :IdKarty,
                id_formyplatnosci:= :IdFormyPlatnosci,
                id_stanowiska:= :IdStanowiska,
                id_kasy:= :IdKasy,
                id_numeracji:= null,
                id_kontabankowego:= null,
                numer_transakcji := null,
                data_splaty:= null,
                komentarz:= :Komentarz,
                kwota:= :Kwota,
                wyplata:=:Wyplata);
            ");
            // The wyplata flag picks the action used for IdAkcji: true gives karty-klienta/wyplata
            // and false gives karty-klienta/zasilenie. The same flag is also sent as the Wyplata
            // argument, so both values always follow one input.
            if (wyplata)
            {
                qb.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("karty-klienta","wyplata").Id));
            }
            else
            {
                qb.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("karty-klienta", "zasilenie").Id));
            }
            
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdKarty", DBHelper.ParseIdToDB(idKarty));
            qb.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            qb.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));            
            // Komentarz goes through ParseStringToDB; it is the only text parameter in these three
            // methods.
            qb.SetParamValue("Komentarz", DBHelper.ParseStringToDB(komentarz));
            qb.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(kwota));
            qb.SetParamValue("Wyplata", DBHelper.ParseBoolToDB(wyplata));
            string sql = qb.GetQuery();

            System.Collections.Generic.Dictionary<string, string> paramstype = new System.Collections.Generic.Dictionary<string, string>();
            paramstype.Add("id", "int");
            // The read-back is the same as in the deposit methods: the id entry of the result
            // selects the document that GetDataById loads and casts.
            return (DokumentObrotSrodkowPienieznych)GetDataById((int)((System.Collections.Generic.Dictionary<string, object>)iDB.instance.Exec2(sql, paramstype))["id"]);
        }
    }    
}
