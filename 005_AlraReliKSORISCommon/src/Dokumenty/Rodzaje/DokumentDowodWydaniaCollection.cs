/*
 * Holds a batch of Dowód Wydania documents that are handled together. Their ids drive lazy loading
 * of sold tickets and passes. Realizuj passes the whole batch to one database function that
 * creates a sales document from it. The created document's id comes back from that function and is
 * stored in IdDokumentuSprzedazy, so that property is only meaningful after Realizuj has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentDowodWydaniaCollection : List<DokumentDowodWydania>
    {

        /// <summary>
        /// Filled on first read from the documents listed at that moment; documents added later are
        /// not reflected until null is assigned through the setter, which makes the next read query
        /// again.
        /// </summary>
        private BiletCollection _BiletySprzedane = null;
        public BiletCollection BiletySprzedane
        {
            set
            {
                _BiletySprzedane = value;
            }
            get
            {
                if (_BiletySprzedane == null)
                    _BiletySprzedane = Bilet.GetData(new DBFilterData() { { "IdDokumentuSprzedane[]", GetIds().ToArray() } });
                return _BiletySprzedane;
            }
        }

        private KarnetCollection _KarnetySprzedane = null;
        public KarnetCollection KarnetySprzedane
        {
            set
            {
                _KarnetySprzedane = value;
            }
            get
            {
                if (_KarnetySprzedane == null)
                    _KarnetySprzedane = Karnet.GetData(new DBFilterData() { { "IdDokumentuSprzedane[]", GetIds().ToArray() } });
                return _KarnetySprzedane;
            }
        }

        /// <summary>
        /// Returns ids in list order and keeps duplicates if the same document was added twice.
        /// </summary>
        public List<int> GetIds()
        {
            List<int> wynik = new List<int>();

            foreach (DokumentDowodWydania dokument in this)
            {
                wynik.Add(dokument.Id);
            }

            return wynik;
        }

        /// <summary>
        /// Id dokumetnu sprzedaży na którym są wszystkie wybrane wz
        /// </summary>
        int _IdDokumentuSprzedazy;
        public int IdDokumentuSprzedazy
        {
            get
            {
                return _IdDokumentuSprzedazy;
            }

            set
            {
                _IdDokumentuSprzedazy = value;
            }
        }

        int _IdDokumentuSprzedazy2;
        public int IdDokumentuSprzedazy2
        {
            get
            {
                return _IdDokumentuSprzedazy2;
            }

            set
            {
                _IdDokumentuSprzedazy2 = value;
            }
        }

        
        /// <summary>
        /// Parametr dataobowiazkupodatkowego umożliwia wystawienie paragonu lub faktury z datą  
        /// od 1 do 31 dni poprzedzających aktualny miesiąc rozliczeniowy. Stąd parametr musi zostać
        /// nullem w przypadku innych wystawianych dokumentów.
        /// </summary>
        public void Realizuj(int idDanychNabywcy, int idDanychOdbiorcy, int idDanychPlatnika, int idFormyPlatnosci, Splata splata,
            int idTypuDokumentuSprzedazy, string uwagiDoDokumentu, DateTime? terminPlatnosci, bool dolaczajNumeryWz, DateTime? dataObowiazkuPodatkowego, int paragon_nip_idkraju = 0, string paragon_nip_wartosc = "")
        {
            // Builds one SELECT * over a function call with named arguments; each :Name
            // placeholder is then filled by SetParamValue with a value produced by a DBHelper
            // parser.
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendSelect(" * ");
            qb.AppendFrom(" f_dokumenty_dowodywydania_realizuj(id_akcji := :IdAkcji,id_wykonawcy := :IdWykonawcy, id_stanowiska := :IdStanowiska, id_kasy := :IdKasy, id_formyplatnosci := :IdFormyPlatnosci, id_danychkontrahenta := :IdDanychNabywcy, id_danychplatnika := :IdDanychPlatnika, id_danychodbiorcy := :IdDanychOdbiorcy, id_typudokumentu_in := :IdTypuDokumentuIn, id_numeracji := :IdNumeracji, dokumentywz := :DokumentyWZ, komentarz := :UwagiNaDokumencie, termin_platnosci := :TerminPlatnosci, wplata := :Splata, dolaczaj_numery_wz := :DolaczajNumeryWz, dataobowiazkupodatkowego := :DataObowiazkuPodatkowego, paragon_nip_idkraju := :ParagonNIPIdKraju, paragon_nip_wartosc := :ParagonNIPWartosc) ");

            // The action looked up by name, the logged-in employee, the current workstation and
            // the open cash register are all read here, so they must be available before Realizuj
            // is called.
            qb.SetParamValue("IdAkcji", DBHelper.ParseIdToDB(Akcja.GetByName("dokumenty", "realizacja-dowodow-wydania").Id));
            qb.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));
            qb.SetParamValue("IdKasy", DBHelper.ParseIdToDB(AlraRel.iKSORIS.Common.Kasa.Otwarta.Id));

            qb.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            qb.SetParamValue("IdDanychNabywcy", DBHelper.ParseIdToDB(idDanychNabywcy));
            qb.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(idDanychPlatnika));
            qb.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(idDanychOdbiorcy));
            qb.SetParamValue("IdTypuDokumentuIn", DBHelper.ParseIdToDB(idTypuDokumentuSprzedazy));

            // Numbering is always passed as a literal null and is never taken from an argument.
            qb.SetParamValue("IdNumeracji", "null");
            // The whole batch goes in as one integer array, so documents 5 and 8 in the list reach
            // the function together in a single call.
            qb.SetParamValue("DokumentyWZ", DBHelper.ParseIntArrayToDB(GetIds().ToArray()));
            qb.SetParamValue("UwagiNaDokumencie", DBHelper.ParseStringToDB(uwagiDoDokumentu));
            qb.SetParamValue("DolaczajNumeryWz", DBHelper.ParseBoolToDB(dolaczajNumeryWz));
            qb.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(terminPlatnosci));
            qb.SetParamValue("DataObowiazkuPodatkowego", DBHelper.ParseDateToDB(dataObowiazkuPodatkowego));
            qb.SetParamValue("ParagonNIPIdKraju", DBHelper.ParseIdToDB(paragon_nip_idkraju));
            qb.SetParamValue("ParagonNIPWartosc", DBHelper.ParseStringToDB(paragon_nip_wartosc));

            // A missing payment is sent as a literal null; otherwise the Splata object supplies
            // its own database text.
            if (splata != null)
            {
                qb.SetParamValue("Splata", splata.GetDatabaseString());
            }
            else
            {
                qb.SetParamValue("Splata", "null");
            }

            string sql = qb.GetQuery(false);

            // Only the id_dokumentu column is read back, typed as int.
            Dictionary<string, string> columns = new Dictionary<string, string>();
            columns.Add("id_dokumentu", "int");

            DBResultDictionary wynikZapisu = iDB.instance.Exec2(sql, columns);
            // Stores the new sales document's id; IdDokumentuSprzedazy2 is left unchanged.
            IdDokumentuSprzedazy = wynikZapisu.GetIntValue("id_dokumentu");
        }
    }
}
