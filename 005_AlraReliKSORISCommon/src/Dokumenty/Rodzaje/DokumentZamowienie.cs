/*
 * Represents an order document and moves it through a status sequence by calling SQL functions.
 * The order starts at Status 0, and SplacIRealizuj or Realizuj sets it to 1 while storing the id
 * of the resulting sales document. Odbierz then sets it to 2, and CzyMoznaRealizowac and
 * CzyMoznaOdebrac test for the 0 and 1 states on a non-cancelled order. The six *Zamowione
 * properties each load, on first read, the items whose IdZamowienia equals this order's Id, and
 * keep them cached on the instance. GetData narrows the base Dokument query to type 4 and keeps
 * only the rows that materialise as DokumentZamowienie.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.PakietyVoucherow;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentZamowienie : Dokument
    {
        /// <summary>
        /// The six private fields below are written only by their matching property getters; null
        /// means "not loaded yet".
        /// </summary>
        private BiletCollection _BiletyZamowione;

        private KarnetCollection _KarnetyZamowione;

        private List<BiletAbonament> _BiletyAbonamentyZamowione;

        private BonCollection _BonyZamowione;

        private List<PakietVoucherow> _PakietyVoucherowZamowione;

        private List<Zasilenie> _ZasileniaZamowione;

        /// <summary>
        /// On first access it queries Bilet.GetData filtered by this order's Id and caches the
        /// result. Since the field is private and nothing in the class clears it, later database
        /// changes, including those made by SplacIRealizuj or Realizuj on this object, are not seen
        /// through this property. If GetData returns null, the next access queries again. The five
        /// properties that follow work the same way for their own item types.
        /// </summary>
        public BiletCollection BiletyZamowione
        {
            get
            {
                if (_BiletyZamowione == null)
                {
                    DBFilterData dBFilterData = new DBFilterData();
                    dBFilterData.Add("IdZamowienia", Id);
                    _BiletyZamowione = Bilet.GetData(dBFilterData);
                }
                return _BiletyZamowione;
            }
        }

        public KarnetCollection KarnetyZamowione
        {
            get
            {
                if (_KarnetyZamowione == null)
                {
                    DBFilterData dBFilterData = new DBFilterData();
                    dBFilterData.Add("IdZamowienia", Id);
                    _KarnetyZamowione = Karnet.GetData(dBFilterData);
                }
                return _KarnetyZamowione;
            }
        }

        public List<BiletAbonament> BiletyAbonamentyZamowione
        {
            get
            {
                if (_BiletyAbonamentyZamowione == null)
                {
                    DBFilterData dBFilterData = new DBFilterData();
                    dBFilterData.Add("IdZamowienia", Id);
                    _BiletyAbonamentyZamowione = BiletAbonament.GetData(dBFilterData);
                }
                return _BiletyAbonamentyZamowione;
            }
        }

        public BonCollection BonyZamowione
        {
            get
            {
                if (_BonyZamowione == null)
                {
                    DBFilterData dBFilterData = new DBFilterData();
                    dBFilterData.Add("IdZamowienia", Id);
                    _BonyZamowione = Bon.GetData(dBFilterData);
                }
                return _BonyZamowione;
            }
        }

        public List<PakietVoucherow> PakietyVoucherowZamowione
        {
            get
            {
                if (_PakietyVoucherowZamowione == null)
                {
                    DBFilterData dBFilterData = new DBFilterData();
                    dBFilterData.Add("IdZamowienia", Id);
                    _PakietyVoucherowZamowione = PakietVoucherow.GetData(dBFilterData);
                }
                return _PakietyVoucherowZamowione;
            }
        }

        public List<Zasilenie> ZasileniaZamowione
        {
            get
            {
                if (_ZasileniaZamowione == null)
                {
                    DBFilterData dBFilterData = new DBFilterData();
                    dBFilterData.Add("IdZamowienia", Id);
                    _ZasileniaZamowione = Zasilenie.GetData(dBFilterData);
                }
                return _ZasileniaZamowione;
            }
        }

        /// <summary>
        /// True only for Status 0 on an order that is not cancelled. Realizuj and SplacIRealizuj do
        /// not call this check themselves.
        /// </summary>
        public bool CzyMoznaRealizowac()
        {
            return Status == 0 && !Anulowany;
        }

        /// <summary>
        /// True only for Status 1, the value both realisation methods set, on an order that is not
        /// cancelled. Odbierz does not call this check itself.
        /// </summary>
        public bool CzyMoznaOdebrac()
        {
            return Status == 1 && !Anulowany;
        }

        public DokumentZamowienie(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Reuses the base Dokument query, so filter must not be null. The entries are added to the
        /// caller's own filter object, so a filter reused afterwards still carries them.
        /// </summary>
        public static DokumentZamowienieCollection GetData(DBFilterData filter)
        {
            filter.AddValue("IdTypuDokumentu", 4);
            filter.AddValue("JoinKategoria", true);
            DokumentyCollection data = Dokument.GetData(filter);
            DokumentZamowienieCollection dokumentZamowienieCollection = new DokumentZamowienieCollection();
            foreach (Dokument item in data)
            {
                // Rows that the base query materialises as some other Dokument subclass are
                // dropped silently, so the result can be shorter than the number of rows matched.
                if (item is DokumentZamowienie)
                {
                    dokumentZamowienieCollection.Add(item as DokumentZamowienie);
                }
            }
            return dokumentZamowienieCollection;
        }

        /// <summary>
        /// Pays for and realises the order in one call to f_zamowienia_splac_zrealizuj, which uses
        /// named arguments so that the order of the SetParamValue calls does not matter. Platnik,
        /// Odbiorca, Kasa.Otwarta, Stanowisko.Aktualne and Pracownik.Zalogowany are all
        /// dereferenced while the parameters are built, so a null among them throws before the
        /// query runs. On success it writes back to this order and to the splata object passed in.
        /// </summary>
        public void SplacIRealizuj(int idDanychKontrahenta, Splata splata, int idTypuDokumentuSprzedazy, DateTime? dataSplaty, DateTime? dataSprzedazy, string uwagiDoDokumentu, int paragon_nip_idkraju = 0, string paragon_nip_wartosc = "", KartaKlienta kartaPrzedplacona = null)
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendSelect(" * ");
            dBQueryBuilder.AppendFrom(" f_zamowienia_splac_zrealizuj(id_akcji := :IdAkcji, id_wykonawcy := :IdWykonawcy, id_zamowienia := :IdZamowienia, id_formyplatnosci := :IdFormyPlatnosci, kwota := :Kwota, kwotawaluta := :KwotaWaluta, numerzewnetrzny := :NumerZewnetrzny,id_transakcji := :IdTransakcji, id_kontabankowego := :IdKontaBankowego, id_kasy := :IdKasy, id_sesji := :IdSesji, id_modulu := :IdModulu, id_waluty := :IdWaluty, id_kursu := :IdKursu, id_danychkontrahenta := :IdDanychKontrahenta, id_danychplatnika := :IdDanychPlatnika, id_danychodbiorcy := :IdDanychOdbiorcy, uwagi := :Uwagi, id_numeracji := :IdNumeracji, numer_in := :NumerIn, id_stanowiska := :IdStanowiska, data_splaty := :DataSplaty,  id_typudokumentu_in := :IdTypuDokumentuIn, uwagi_na_dokumencie := :UwagiNaDokumencie,paragon_nip_idkraju := :ParagonNIPIdKraju, paragon_nip_wartosc := :ParagonNIPWartosc, id_kartyprzedplaconej := :IdKarty, data_sprzedazy := :DataSprzedazy) ");
            // A null kartaPrzedplacona, or a card with a null Id, is sent as id 0.
            dBQueryBuilder.SetParamValue("IdKarty", DBHelper.ParseIdToDB(kartaPrzedplacona?.Id ?? 0));
            // Looks up the action id by name on every call. The same "zamowienia"/"realizacja"
            // pair is used by Realizuj.
            dBQueryBuilder.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("zamowienia", "realizacja").Id));
            dBQueryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            dBQueryBuilder.SetParamValue("IdZamowienia", DBHelper.ParseIdToDB(Id));
            dBQueryBuilder.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(splata.IdFormyPlatnosci));
            dBQueryBuilder.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(splata.Kwota));
            dBQueryBuilder.SetParamValue("KwotaWaluta", DBHelper.ParseDecimalToDB(splata.KwotaWaluta));
            dBQueryBuilder.SetParamValue("NumerZewnetrzny", DBHelper.ParseStringToDB(splata.NumerZewnetrzny));
            dBQueryBuilder.SetParamValue("IdTransakcji", "null");
            dBQueryBuilder.SetParamValue("IdKontaBankowego", DBHelper.ParseIdToDB(splata.IdKontaBankowego));
            dBQueryBuilder.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
            dBQueryBuilder.SetParamValue("IdSesji", "null");
            dBQueryBuilder.SetParamValue("IdModulu", DBHelper.ParseIdToDB(Config.ID_MODULU));
            dBQueryBuilder.SetParamValue("IdWaluty", DBHelper.ParseIdToDB(splata.IdWaluty));
            dBQueryBuilder.SetParamValue("IdKursu", DBHelper.ParseIdToDB(splata.IdKursu));
            dBQueryBuilder.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIdToDB(idDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(Platnik.IdDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(Odbiorca.IdDanychKontrahenta));
            // The general remark is the order's own NumerPelny, while the caller's text goes to
            // UwagiNaDokumencie.
            dBQueryBuilder.SetParamValue("Uwagi", DBHelper.ParseStringToDB(NumerPelny));
            dBQueryBuilder.SetParamValue("IdNumeracji", "null");
            dBQueryBuilder.SetParamValue("NumerIn", DBHelper.ParseStringToDB(""));
            dBQueryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            dBQueryBuilder.SetParamValue("DataSplaty", DBHelper.ParseDateToDB(dataSplaty));
            dBQueryBuilder.SetParamValue("DataSprzedazy", DBHelper.ParseDateToDB(dataSprzedazy));
            dBQueryBuilder.SetParamValue("IdTypuDokumentuIn", DBHelper.ParseIdToDB(idTypuDokumentuSprzedazy));
            dBQueryBuilder.SetParamValue("UwagiNaDokumencie", DBHelper.ParseStringToDB(uwagiDoDokumentu));
            dBQueryBuilder.SetParamValue("ParagonNIPIdKraju", DBHelper.ParseIdToDB(paragon_nip_idkraju));
            dBQueryBuilder.SetParamValue("ParagonNIPWartosc", DBHelper.ParseStringToDB(paragon_nip_wartosc));
            string query = dBQueryBuilder.GetQuery(false);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("id", "int");
            dict.Add("id2", "int");
            dict.Add("id_splaty", "int");
            // Exec2 is told to expect the int columns id, id2 and id_splaty. If Exec2 throws, the
            // three assignments below do not run, so IdDokumentuSprzedazy, splata.Id and Status
            // keep their old values.
            DBResultDictionary dBResultDictionary2 = iDB.instance.Exec2(query, dict);
            IdDokumentuSprzedazy = dBResultDictionary2.GetIntValue("id");
            // The caller's splata object is changed in place and receives the id of the payment
            // row that was created.
            splata.Id = dBResultDictionary2.GetIntValue("id_splaty");
            Status = 1;
        }

        /// <summary>
        /// Realises the order without recording a payment, through f_zamowienia_zrealizuj. It takes
        /// a payment form and a payment due date instead of a Splata. The same session objects,
        /// Platnik and Odbiorca, must be non-null as in SplacIRealizuj.
        /// </summary>
        public void Realizuj(int idDanychKontrahenta, int idFormyPlatnosci, DateTime? terminPlatnosci, int idTypuDokumentuSprzedazy, string uwagiDoDokumentu, DateTime? dataSprzedazy, int paragon_nip_idkraju = 0, string paragon_nip_wartosc = "")
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendSelect(" * ");
            dBQueryBuilder.AppendFrom(" f_zamowienia_zrealizuj(id_akcji:= :IdAkcji, id_wykonawcy:= :IdWykonawcy, id_stanowiska:= :IdStanowiska, id_kasy:= :IdKasy, id_modulu:= :IdModulu, id_zamowienia:= :IdZamowienia, id_typudokumentu_in:= :IdTypuDokumentuIn, id_danychkontrahenta_in:= :IdDanychKontrahenta, id_danychplatnika_in:= :IdDanychPlatnika, id_danychodbiorcy_in:= :IdDanychOdbiorcy, id_formyplatnosci_in:= :IdFormyPlatnosci, termin_platnosci:= :TerminPlatnosci,uwagi_do_dokumentu:= :UwagiNaDokumencie, paragon_nip_idkraju := :ParagonNIPIdKraju, paragon_nip_wartosc := :ParagonNIPWartosc, data_sprzedazy := :DataSprzedazy) ");
            dBQueryBuilder.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("zamowienia", "realizacja").Id));
            dBQueryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            dBQueryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            dBQueryBuilder.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
            dBQueryBuilder.SetParamValue("IdModulu", DBHelper.ParseIdToDB(Config.ID_MODULU));
            dBQueryBuilder.SetParamValue("IdZamowienia", DBHelper.ParseIdToDB(Id));
            dBQueryBuilder.SetParamValue("IdTypuDokumentuIn", DBHelper.ParseIdToDB(idTypuDokumentuSprzedazy));
            dBQueryBuilder.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIdToDB(idDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(Platnik.IdDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(Odbiorca.IdDanychKontrahenta));
            dBQueryBuilder.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            dBQueryBuilder.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(terminPlatnosci));
            dBQueryBuilder.SetParamValue("UwagiNaDokumencie", DBHelper.ParseStringToDB(uwagiDoDokumentu));
            dBQueryBuilder.SetParamValue("ParagonNIPIdKraju", DBHelper.ParseIdToDB(paragon_nip_idkraju));
            dBQueryBuilder.SetParamValue("ParagonNIPWartosc", DBHelper.ParseStringToDB(paragon_nip_wartosc));
            dBQueryBuilder.SetParamValue("DataSprzedazy", DBHelper.ParseDateToDB(dataSprzedazy));
            string query = dBQueryBuilder.GetQuery(false);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("id", "int");
            dict.Add("id2", "int");
            DBResultDictionary dBResultDictionary2 = iDB.instance.Exec2(query, dict);
            // The id column is taken as the new sales document's id. Status changes to 1 only
            // after Exec2 has returned.
            IdDokumentuSprzedazy = dBResultDictionary2.GetIntValue("id");
            Status = 1;
        }

        /// <summary>
        /// Calls f_zamowienia_odbierz with the "zamowienia"/"odbierz" action, the logged-in
        /// employee and this order's Id.
        /// </summary>
        public void Odbierz()
        {
            DBQueryBuilder dBQueryBuilder = new DBQueryBuilder();
            dBQueryBuilder.AppendSelect(" * ");
            dBQueryBuilder.AppendFrom(" f_zamowienia_odbierz(:IdAkcji, :IdWykonawcy, :IdZamowienia) ");
            dBQueryBuilder.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("zamowienia", "odbierz").Id));
            dBQueryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            dBQueryBuilder.SetParamValue("IdZamowienia", DBHelper.ParseIdToDB(Id));
            string query = dBQueryBuilder.GetQuery(false);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("komunikat", "string");
            // The returned dictionary, with its komunikat string column, is discarded, so any
            // message it holds is not passed back to the caller.
            iDB.instance.Exec(query, dict);
            // Set only after Exec completes, so a failing call leaves Status at its previous
            // value.
            Status = 2;
        }
    }
}
