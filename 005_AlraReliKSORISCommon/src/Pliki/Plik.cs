/*
 * Describes stored files, read from t_pliki together with their type and category, and keeps local
 * copies under Config.PlikiPath in one folder per category symbol. GetByKategoria caches each
 * category's files by symbol on first request. IsUpToDate compares the record's modification time
 * with the local copy. Update fetches the content from the database or the web service, depending
 * on the storage method, and writes it. AktualizujPliki refreshes stale copies across all module
 * categories and logs a summary. PrzeladujPliki first deletes the local folder so everything is
 * downloaded again.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.JSONWebService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Text;

namespace AlraRel.iKSORIS.Common.Pliki
{
    public class Plik : BaseObject
    {
        //Słownik kategorii -> plików
        private static Dictionary<string, Dictionary<string, Plik>> _Pliki = new Dictionary<string, Dictionary<string, Plik>>();

        public static Dictionary<string, Plik> GetByKategoria(string symbolKategorii)
        {
            // An unknown category symbol also caches an empty dictionary, which later calls then
            // return.
            if (!_Pliki.ContainsKey(symbolKategorii))
            {
                // The entry is added after the query; if GetData throws, nothing is cached and
                // the symbol is queried again on the next call.
                var wynik = new Dictionary<string, Plik>();
                if (KategoriaPliku.KategorieBySymbol.ContainsKey(symbolKategorii))
                {
                    var kategoria = KategoriaPliku.KategorieBySymbol[symbolKategorii];
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdKategorii", kategoria.Id);
                    var pliki = Plik.GetData(filter);
                    // Rows are ordered by pli_id, so for a duplicate symbol the file with the
                    // lowest id is kept.
                    foreach(var p in pliki)
                    {
                        if (!wynik.ContainsKey(p.Symbol))
                            wynik[p.Symbol] = p;
                    }
                }
                _Pliki[symbolKategorii] = wynik;
            }
            return _Pliki[symbolKategorii];
        }

        /// <summary>
        /// Returns null when either the category or the file symbol is not found.
        /// </summary>
        public static Plik GetPlik(string symbolKategorii,string symbolPliku)
        {
            var pliki = GetByKategoria(symbolKategorii);
            if(pliki.ContainsKey(symbolPliku))
                return pliki[symbolPliku];
            return null;
        }

        public int IdKategorii { get; set; }
        public string Symbol { get; set; }
        public string SymbolKategorii { get; set; }
        public string Rozszerzenie { get; set; }
        public Guid Identyfikator { get; set; }
        public int IdTypu { get; set; }
        public int MetodaPrzechowywania { get; set; }
        public int Rozmiar { get; set; }
        public DateTime DataUtworzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }

        public string LocalDir => System.IO.Path.Combine(Config.PlikiPath, SymbolKategorii);
        /// <summary>
        /// The file name is the GUID alone, without Rozszerzenie; for category "RAP" the copy is
        /// &lt;PlikiPath&gt;/RAP/&lt;guid&gt;.
        /// </summary>
        public string LocalPath => System.IO.Path.Combine(Config.PlikiPath, SymbolKategorii, this.Identyfikator.ToString());
        /// <summary>
        /// Equal times count as up to date. FileInfo does not throw for a missing file: its
        /// LastWriteTime is then a fixed early date, the record is newer, and false is returned.
        /// Any other error, such as an invalid path, also gives false, so AktualizujPliki downloads
        /// the file.
        /// </summary>
        public bool IsUpToDate
        {
            get
            {
                try
                {
                    System.IO.FileInfo info = new System.IO.FileInfo(LocalPath);
                    if (DataModyfikacji > info.LastWriteTime)
                        return false;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public Plik(DataRow row) : base()
        {
            this.Id = DBHelper.GetIntVal("pli_id", row);
            this.Nazwa = DBHelper.GetStringVal("pli_nazwa", row);
            this.IdKategorii = DBHelper.GetIntVal("pli_idkategorii", row);
            this.Symbol = DBHelper.GetStringVal("pli_symbol", row);
            // plk_symbol and plt_rozszerzenie are columns of the category and type tables joined
            // in GetData.
            this.SymbolKategorii = DBHelper.GetStringVal("plk_symbol", row);
            this.Rozszerzenie = DBHelper.GetStringVal("plt_rozszerzenie", row);
            this.Identyfikator = DBHelper.GetGuidVal("pli_identyfikator", row);
            this.IdTypu = DBHelper.GetIntVal("pli_idtypu", row);
            this.MetodaPrzechowywania = DBHelper.GetIntVal("pli_metodaprzechowywania", row);
            this.Rozmiar = DBHelper.GetIntVal("pli_rozmiar", row);
            this.DataUtworzenia = DBHelper.GetDateTimeVal("pli_datautworzenia", row);
            this.DataModyfikacji = DBHelper.GetDateTimeVal("pli_datamodyfikacji", row);
        }

        /// <summary>
        /// Archived files are always excluded. The recognised filter keys are "Id" and
        /// "IdKategorii"; other keys are ignored.
        /// </summary>
        public static List<Plik> GetData(DBFilterData filter)
        {
            List<Plik> list = new List<Plik>();
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("t_pliki");
            query.AppendJoin("INNER JOIN t_plikitypy ON pli_idtypu = plt_id");
            query.AppendJoin("INNER JOIN t_plikikategorie ON pli_idkategorii = plk_id");
            query.AppendOrderBy("pli_id");
            query.AppendWhere("pli_archiwum = FALSE");

            foreach (var kvp in filter)
            {
                switch (kvp.Key)
                {
                    case "Id":
                        query.AppendWhere("pli_id = :Id");
                        query.SetParamValue("Id", DBHelper.ParseIntToDB(kvp.Value));
                        break;
                    case "IdKategorii":
                        // Through the join, plk_id equals pli_idkategorii, so this filters by the
                        // file's category.
                        query.AppendWhere("plk_id = :IdKategorii");
                        query.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(kvp.Value));
                        break;
                }
            }

            string q = query.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(q, "Pliki").Result;
            if (ds.Tables.Contains("Pliki"))
            {
                foreach (DataRow row in ds.Tables["Pliki"].Rows)
                {
                    Plik pole = new Plik(row);
                    list.Add(pole);
                }
            }
            return list;
        }

        /// <summary>
        /// Every failure is rethrown as an iKsorisException with the original as the inner
        /// exception. PathTooLongException derives from IOException, so it must be caught first to
        /// get its own message.
        /// </summary>
        public void Update()
        {
            try
            {
                var data = GetBytes();
                // Raised inside the try, so the final catch wraps it, and the wrapper copies its
                // WARNING type.
                if (data == null)
                    throw new iKsorisException("Nie udało się pobrać danych pliku " + this.Symbol);
                // CreateDirectory also recreates PlikiPath itself after PrzeladujPliki has deleted
                // it.
                if (!System.IO.Directory.Exists(this.LocalDir))
                    System.IO.Directory.CreateDirectory(this.LocalDir);
                // WriteAllBytes replaces an existing copy, and its new write time is what
                // IsUpToDate compares next.
                System.IO.File.WriteAllBytes(this.LocalPath, data);
            }
            catch (System.IO.PathTooLongException ex)
            {
                throw new iKsorisException("Błąd podczas zapisu pliku- ścieżka za długa", "Błąd podczas zapisu pliku - ścieżka za długa", ex);
            }
            catch (System.IO.IOException ex)
            {
                throw new iKsorisException("Błąd podczas zapisu pliku- błąd I/O", "Błąd podczas zapisu pliku - błąd I/O", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new iKsorisException("Błąd podczas zapisu pliku- - brak dostępu do pliku", "Błąd podczas zapisu pliku- - brak dostępu do pliku", ex);
            }
            catch (SecurityException ex)
            {
                throw new iKsorisException("Błąd podczas zapisu pliku- - brak uprawnień", "Błąd podczas zapisu pliku- - brak uprawnień", ex);
            }
            catch (Exception ex)
            {
                throw new iKsorisException("Błąd podczas zapisu pliku", "Błąd podczas zapisu pliku", ex);
            }
        }

        /// <summary>
        /// Storage method 1 reads from the database; any other value downloads the file by category
        /// and file symbol through the web service.
        /// </summary>
        public byte[] GetBytes()
        {
            if (this.MetodaPrzechowywania == 1)
                return GetBytesFromDB();
            else
                return PlikiWebService.pobierzPlik(this.SymbolKategorii, this.Symbol);
        }

        public byte[] GetBytesFromDB()
        {
            try
            {
                DBQueryBuilder query = new DBQueryBuilder();
                query.AppendFrom("t_plikidane");
                query.AppendWhere(" pld_idpliku = :IdPliku ");
                query.SetParamValue("IdPliku", DBHelper.ParseIdToDB(this.Id));
                DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "Plik").Result;
                if (ds.Tables.Contains("Plik"))
                {
                    DataRowCollection rows = ds.Tables["Plik"].Rows;
                    // Anything other than exactly one data row gives null, which Update reports as
                    // an error.
                    if (rows.Count == 1)
                        return DBHelper.GetByteArrayVal("pld_dane", rows[0]);
                }
                return null;
            }
            catch (iKsorisException e)
            {
                e.log();
                throw e;
            }
        }

        /// <summary>
        /// Deleting the folder makes every IsUpToDate false, so all files are fetched again. A
        /// failed delete, such as a missing folder, is ignored and the update still runs.
        /// </summary>
        public static bool PrzeladujPliki()
        {
            try
            {
                System.IO.Directory.Delete(Config.PlikiPath, true);
            }
            catch (Exception)
            {
                //Logowanie w dalszych procesach
            }
            return AktualizujPliki();
        }

        /// <summary>
        /// Sprawdza i aktualizuje pliki, zwraca wartość true jeżeli nie wystąpił żaden błąd lub false w przeciwnym przypadku
        /// </summary>
        /// <returns></returns>
        public static bool AktualizujPliki()
        {
            try
            {
                // A failure on one file sets blad and moves on, so one bad file does not stop the
                // rest.
                bool blad = false;
                StringBuilder sb = new StringBuilder();
                foreach (var kKategoria in KategoriaPliku.KategorieBySymbol)
                {
                    foreach (var kPlik in GetByKategoria(kKategoria.Key))
                    {
                        if (kPlik.Value.IsUpToDate)
                        {
                            // Status lines are appended with no separator and written as one log
                            // entry at the end.
                            sb.AppendFormat("Kategoria:{0},Plik:{1} jest aktualny", kKategoria.Key, kPlik.Key);
                        }
                        else
                        {
                            try
                            {
                                kPlik.Value.Update();
                                sb.AppendFormat("Kategoria:{0},Plik:{1} został", kKategoria.Key, kPlik.Key);
                            }
                            catch (iKsorisException e)
                            {
                                blad = true;
                                sb.AppendFormat("Kategoria:{0},Plik:{1} błąd podczas aktualizacji:{2}", kKategoria.Key, kPlik.Key, e.Message);
                                // log() writes only ERROR-typed exceptions, so a WARNING from
                                // Update shows in the summary but has no entry of its own.
                                e.log();
                            }
                            catch (Exception e)
                            {
                                // Other exceptions are wrapped so they are logged as ERROR, with
                                // the category and file named in the message.
                                var p = new iKsorisException($"Kategoria:{kKategoria.Key},Plik:{kPlik.Key} błąd podczas aktualizacji", $"Kategoria:{kKategoria.Key},Plik:{kPlik.Key} błąd podczas aktualizacji", e);
                                p.log();
                                blad = true;
                                sb.AppendFormat("Kategoria:{0},Plik:{1} błąd podczas aktualizacji:{2}", kKategoria.Key, kPlik.Key, p.Message);
                            }
                        }
                    }
                }
                iKsorisLogManager.WriteLog(sb.ToString());
                return !blad;

            }
            catch (iKsorisException e)
            {
                e.log();
                throw e;
            }
        }
    }
}
