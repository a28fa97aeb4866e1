/*
 * A list of order documents processed together as a group. GetIds collects their ids, which feed
 * the lazily loaded lists of sold tickets and passes and two database function calls.
 * SplacIRealizuj pays for and fulfils all orders at once. Realizuj fulfils them with a payment
 * form and an optional due date instead of a payment object. Both read context from the logged-in
 * employee, the open cash desk, the current workstation and the module config, then write the
 * returned document ids onto every order.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.DevExpressTools;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    
    public class DokumentZamowienieCollection : List<DokumentZamowienie>
    {
        /// <summary>
        /// Loaded on first read and then kept: orders added afterwards are not reflected until the
        /// setter assigns null.
        /// </summary>
        private BiletCollection _BiletySprzedane;
        private KarnetCollection _KarnetySprzedane;

        public BiletCollection BiletySprzedane
        {
            get
            {
                // Fetches tickets whose sale document is any order in this collection, passing all
                // the ids in a single filter entry.
                if (_BiletySprzedane == null)
                    _BiletySprzedane = Bilet.GetData(new DBFilterData() { { "IdDokumentuSprzedane[]", GetIds().ToArray() } });
                return _BiletySprzedane;
            }
            set { _BiletySprzedane = value; }
        }

        public KarnetCollection KarnetySprzedane
        {
            get
            {
                if (_KarnetySprzedane == null)
                    _KarnetySprzedane = Karnet.GetData(new DBFilterData() { { "IdDokumentuSprzedane[]", GetIds().ToArray() } });
                return _KarnetySprzedane;
            }
            set { _KarnetySprzedane = value; }
        }

        /// <summary>
        /// Ids in list order with duplicates kept; an empty collection gives an empty list.
        /// </summary>
        public List<int> GetIds()
        {
            List<int> out_list = new List<int>();
            foreach (DokumentZamowienie dokument in this)
            {
                out_list.Add(dokument.Id);
            }
            return out_list;
        }

        /// <summary>
        /// Pays for and fulfils every order in one database call, using the payment described by
        /// splata. Once it returns, every order holds the same sales document id and splata.Id
        /// holds the new payment id.
        /// </summary>
        public void SplacIRealizuj(int idDanychKontrahenta, int IdDanychPlatnika, int IdDanychOdbiorcy, Splata splata, int idTypuDokumentuSprzedazy, string uwagiDoDokumentu, int paragon_nip_idkraju = 0, string paragon_nip_wartosc = "")
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            // Named arguments (name := value) bind by name, not position; each :Name placeholder
            // is filled by SetParamValue below.
            query.AppendFrom(
            #region params
            @" f_zamowieniagrupowe_splac_zrealizuj(id_akcji:= :IdAkcji, id_wykonawcy:= :IdWykonawcy, zamowienia_ids:= :ZamowieniaIds, id_formyplatnosci:= :IdFormyPlatnosci, kwota:= :Kwota, kwotawaluta:= :KwotaWaluta, numerzewnetrzny:= :NumerZewnetrzny, id_transakcji:= :IdTransakcji, id_kontabankowego:= :IdKontaBankowego, id_kasy:= :IdKasy, id_sesji:= :IdSesji, id_modulu:= :IdModulu, id_waluty:= :IdWaluty, id_kursu:= :IdKursu, id_danychkontrahenta:= :IdDanychKontrahenta, id_danychplatnika:= :IdDanychPlatnika, id_danychodbiorcy:= :IdDanychOdbiorcy, uwagi:= :Uwagi, id_numeracji:= :IdNumeracji, numer_in:= :NumerIn, id_stanowiska:= :IdStanowiska, id_typudokumentu_in:= :IdTypuDokumentuIn, uwagi_na_dokumencie:= :UwagiNaDokumencie,paragon_nip_idkraju := :ParagonNIPIdKraju, paragon_nip_wartosc := :ParagonNIPWartosc) ");
            #endregion

            #region query params
            // The action is looked up by module and action name, and the executor is the logged-in
            // employee; both must exist because their Id is read directly.
            query.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("zamowienia", "realizacja").Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            // All order ids go to the database as one integer array.
            query.SetParamValue("ZamowieniaIds", DBHelper.ParseIntArrayToDB(GetIds().ToArray()));
            query.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(splata.IdFormyPlatnosci));
            query.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(splata.Kwota));
            query.SetParamValue("KwotaWaluta", DBHelper.ParseDecimalToDB(splata.KwotaWaluta));
            query.SetParamValue("NumerZewnetrzny", DBHelper.ParseStringToDB(splata.NumerZewnetrzny));
            // Transaction, session and numbering are sent as the literal null, and the number as
            // an empty string.
            query.SetParamValue("IdTransakcji", "null");
            query.SetParamValue("IdKontaBankowego", DBHelper.ParseIdToDB(splata.IdKontaBankowego));
            // An open cash desk is required, since its Id is read directly; the same holds for the
            // current workstation below.
            query.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
            query.SetParamValue("IdSesji", "null");
            query.SetParamValue("IdModulu", DBHelper.ParseIdToDB(Config.ID_MODULU));
            query.SetParamValue("IdWaluty", DBHelper.ParseIdToDB(splata.IdWaluty));
            query.SetParamValue("IdKursu", DBHelper.ParseIdToDB(splata.IdKursu));
            query.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIdToDB(idDanychKontrahenta));
            query.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(IdDanychPlatnika));
            query.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(IdDanychOdbiorcy));
            // The payment note is fixed text for a group payment; the caller's remarks go to
            // UwagiNaDokumencie instead.
            query.SetParamValue("Uwagi", DBHelper.ParseStringToDB("Spłata grupowa"));
            query.SetParamValue("IdNumeracji", "null");
            query.SetParamValue("NumerIn", DBHelper.ParseStringToDB(""));
            query.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            query.SetParamValue("IdTypuDokumentuIn", DBHelper.ParseIdToDB(idTypuDokumentuSprzedazy));
            query.SetParamValue("UwagiNaDokumencie", DBHelper.ParseStringToDB(uwagiDoDokumentu));
            // Receipt tax-id country and value default to 0 and an empty string when the caller
            // gives none.
            query.SetParamValue("ParagonNIPIdKraju", DBHelper.ParseIdToDB(paragon_nip_idkraju));
            query.SetParamValue("ParagonNIPWartosc", DBHelper.ParseStringToDB(paragon_nip_wartosc));
            #endregion

            string sqlQuery = query.GetQuery(false);
            // Result columns Exec2 should read, by name and type: id becomes the sales document
            // id, id_realizacjivoucherow the RV document id and id_splaty the payment id.
            Dictionary<string, string> OutputParams = new Dictionary<string, string>();
            OutputParams.Add("id", "int");
            OutputParams.Add("id2", "int");
            OutputParams.Add("id_splaty", "int");
            OutputParams.Add("id_realizacjivoucherow", "int");
            DBResultDictionary result = iDB.instance.Exec2(sqlQuery, OutputParams);

            // Each order gets the same document ids and status 1; this happens in memory and only
            // after Exec2 returns.
            foreach (DokumentZamowienie zamowienie in this)
            {
                zamowienie.IdDokumentuSprzedazy = result.GetIntValue("id");
                zamowienie.IdDokumentuRV = result.GetIntValue("id_realizacjivoucherow");
                zamowienie.Status = 1;
            }
            splata.Id = result.GetIntValue("id_splaty");
        }

        /// <summary>
        /// Fulfils every order in one call without a payment object; the payment form and optional
        /// due date are passed instead, and no payment id is read back.
        /// </summary>
        public void Realizuj(int idDanychKontrahenta, int idDanychPlatnika, int idDanychOdbiorcy, int idFormyPlatnosci, DateTime? terminPlatnosci, int idTypuDokumentuSprzedazy, string uwagiDoDokumentu, int paragon_nip_idkraju = 0, string paragon_nip_wartosc = "")
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom(
            #region params
            @" f_zamowieniagrupowe_zrealizuj(id_akcji:= :IdAkcji, id_wykonawcy:= :IdWykonawcy, id_stanowiska:= :IdStanowiska, id_kasy:= :IdKasy, id_sesji:= :IdSesji, id_modulu:= :IdModulu, zamowienia_ids:= :ZamowieniaIds, id_typudokumentu_in:= :IdTypuDokumentuIn, id_danychkontrahenta_in:= :IdDanychKontrahenta, id_danychplatnika:= :IdDanychPlatnika, id_danychodbiorcy:= :IdDanychOdbiorcy, id_formyplatnosci_in:= :IdFormyPlatnosci, termin_platnosci:= :TerminPlatnosci, uwagi_do_dokumentu:= :UwagiNaDokumencie,paragon_nip_idkraju := :ParagonNIPIdKraju, paragon_nip_wartosc := :ParagonNIPWartosc) ");
            #endregion

            #region query params
            query.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("zamowienia", "realizacja").Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            query.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
            query.SetParamValue("IdSesji", "null");
            query.SetParamValue("IdModulu", DBHelper.ParseIdToDB(Config.ID_MODULU));
            query.SetParamValue("ZamowieniaIds", DBHelper.ParseIntArrayToDB(GetIds().ToArray()));
            query.SetParamValue("IdTypuDokumentuIn", DBHelper.ParseIdToDB(idTypuDokumentuSprzedazy));
            query.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIdToDB(idDanychKontrahenta));
            query.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(idDanychPlatnika));
            query.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(idDanychOdbiorcy));
            query.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            query.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(terminPlatnosci));
            query.SetParamValue("UwagiNaDokumencie", DBHelper.ParseStringToDB(uwagiDoDokumentu));
            query.SetParamValue("ParagonNIPIdKraju", DBHelper.ParseIdToDB(paragon_nip_idkraju));
            query.SetParamValue("ParagonNIPWartosc", DBHelper.ParseStringToDB(paragon_nip_wartosc));
            #endregion

            string sqlQuery = query.GetQuery(false);
            Dictionary<string, string> OutputParams = new Dictionary<string, string>();
            OutputParams.Add("id", "int");
            OutputParams.Add("id2", "int");
            OutputParams.Add("id_realizacjivoucherow", "int");
            // Handles the output like SplacIRealizuj, minus the payment id.
            DBResultDictionary result = iDB.instance.Exec2(sqlQuery, OutputParams);

            foreach (DokumentZamowienie zamowienie in this)
            {
                zamowienie.IdDokumentuSprzedazy = result.GetIntValue("id");
                zamowienie.IdDokumentuRV = result.GetIntValue("id_realizacjivoucherow");
                zamowienie.Status = 1;
            }
        }

        /// <summary>
        /// Calls Odbierz on each order in list order; an exception stops the loop, and the orders
        /// before it stay processed.
        /// </summary>
        public void Odbierz()
        {
            foreach (DokumentZamowienie zamowienie in this)
            {
                zamowienie.Odbierz();
            }
        }
    }
}
