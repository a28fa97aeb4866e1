/*
 * Represents a pass that holds a person's name, company, reason and validity dates, links to a
 * category and an employee, and is loaded from t_przepustki and printed on ticket printers.
 * GetData joins each pass with its category, employee and contractor data, then builds the pass
 * from the combined row, filling Kategoria and Pracownik from that same row. Printing depends on
 * the category's print template id: IsPrintable and Print look up that template, and Print sends
 * the pass to each registered printer the template names. PodmienZnacznik resolves the tags
 * specific to passes (KOD, ID and the validity dates) and hands every other tag to
 * ParserZnacznikow.
 */
using AlraRel.IKSORIS.Printers;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.Pracownicy;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlraRel.iKSORIS.Common.Przepustki
{
    public class Przepustka : IPrintableTicket
    {
        private int _Id;
        private int _IdKategorii;
        private int _IdPracownika;
        private int _IdDanychKontrahenta;
        private string _Imie;
        private string _Nazwisko;
        private string _Firma;
        private string _Powod;
        private DateTime? _WaznaOd;
        private DateTime? _WaznaDo;
        private bool _Aktywna;
        private string _UUID;

        /// <summary>
        /// Dereferenced by IsPrintable, Print and GetIdWzorcaWydruku, so it must be set before any
        /// of these is called.
        /// </summary>
        private PrzepustkaKategoria _Kategoria;
        private Pracownik _Pracownik;

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public int IdKategorii
        {
            get { return _IdKategorii; }
            set { _IdKategorii = value; }
        }

        public int IdPracownika
        {
            get { return _IdPracownika; }
            set { _IdPracownika = value; }
        }

        public int IdDanychKontrahenta
        {
            get
            {
                return _IdDanychKontrahenta;
            }

            set
            {
                _IdDanychKontrahenta = value;
            }
        }

        public string Imie
        {
            get { return _Imie; }
            set { _Imie = value; }
        }

        public string Nazwisko
        {
            get { return _Nazwisko; }
            set { _Nazwisko = value; }
        }

        /// <summary>
        /// Joins first and last name with one space. A null part becomes empty, so a pass with only
        /// a surname starts with a space.
        /// </summary>
        public string ImieNazwisko
        {
            get { return _Imie + " " + _Nazwisko; }
        }

        public string Firma
        {
            get { return _Firma; }
            set { _Firma = value; }
        }

        public string Powod
        {
            get
            {
                return _Powod;
            }

            set
            {
                _Powod = value;
            }
        }
        public DateTime? WaznaOd
        {
            get { return _WaznaOd; }
            set { _WaznaOd = value; }
        }

        public DateTime? WaznaDo
        {
            get { return _WaznaDo; }
            set { _WaznaDo = value; }
        }

        public bool Aktywna
        {
            get { return _Aktywna; }
            set { _Aktywna = value; }
        }

        public string UUID
        {
            get { return _UUID; }
            set { _UUID = value;  }
        }
        /// <summary>
        /// Filled from prz_identyfikator and passed into the barcode together with Id.
        /// </summary>
        public string Identyfikator { get; set; }

        public PrzepustkaKategoria Kategoria
        {
            get { return _Kategoria; }
            set { _Kategoria = value; }
        }

        public Pracownik Pracownik
        {
            get
            {
                return _Pracownik;
            }

            set
            {
                _Pracownik = value;
            }
        }

        /// <summary>
        /// Builds a KARTA_KLIENTA barcode from Id and Identyfikator. The KOD tag prints the text
        /// form of this barcode.
        /// </summary>
        public KodKreskowy KodKreskowyGet()

        {
            return new KodKreskowy(KodKreskowyTypEnum.KARTA_KLIENTA, Id, Identyfikator);
        }

        /// <summary>
        /// Starts with an empty category whose template id stays 0, so the print checks report that
        /// there is no template instead of failing on a null category. Pracownik stays null.
        /// </summary>
        public Przepustka()
        {
            Kategoria = new PrzepustkaKategoria();
        }

        /// <summary>
        /// Reads the category and the employee from the same row as the pass, so the row must
        /// include the joined category and employee columns, as GetData returns them.
        /// </summary>
        public Przepustka(DataRow row)
        {
            this.Kategoria = new PrzepustkaKategoria(row);
            this.Pracownik = new Pracownik(row);
            this.Id = AlraRel.Tools.Common.DBHelper.GetIntVal("prz_id", row);
            this.IdKategorii = AlraRel.Tools.Common.DBHelper.GetIntVal("prz_idkategorii", row);
            this.IdPracownika = AlraRel.Tools.Common.DBHelper.GetIntVal("prz_idpracownika", row);
            this.IdDanychKontrahenta = AlraRel.Tools.Common.DBHelper.GetIntVal("prz_iddanychkontrahenta", row);
            this.Identyfikator = AlraRel.Tools.Common.DBHelper.GetStringVal("prz_identyfikator", row);
            this.Imie = AlraRel.Tools.Common.DBHelper.GetStringVal("prz_imie", row);
            this.Nazwisko = AlraRel.Tools.Common.DBHelper.GetStringVal("prz_nazwisko", row);
            this.Firma = AlraRel.Tools.Common.DBHelper.GetStringVal("prz_firma", row);
            this.Powod = AlraRel.Tools.Common.DBHelper.GetStringVal("prz_powod", row);            
            this.WaznaOd = AlraRel.Tools.Common.DBHelper.GetDateTimeNullableVal("prz_waznaod", row);
            this.WaznaDo = AlraRel.Tools.Common.DBHelper.GetDateTimeNullableVal("prz_waznado", row);
            this.Aktywna = AlraRel.Tools.Common.DBHelper.GetBoolVal("prz_aktywna", row);          
            this.UUID = AlraRel.Tools.Common.DBHelper.GetStringVal("prz_uuid", row);  
        }

        /// <summary>
        /// Each recognised key adds a condition and a parameter, and unknown keys are skipped. The
        /// left joins keep passes that have no category, employee or contractor data. No ORDER BY
        /// is appended, so rows come back in whatever order the database returns them.
        /// </summary>
        public static List<Przepustka> GetData(AlraRel.Tools.Common.DBFilterData filter)
        {
            List<Przepustka> przepustki = new List<Przepustka>();
            DBQueryBuilder builder = new DBQueryBuilder();
            builder.AppendSelect(" * ");
            builder.AppendFrom("t_przepustki");
            builder.AppendJoin("LEFT JOIN t_przepustkikategorie ON t_przepustkikategorie.prk_id = t_przepustki.prz_idkategorii");
            builder.AppendJoin("LEFT JOIN t_pracownicy ON t_pracownicy.pra_id = t_przepustki.prz_idpracownika");
            builder.AppendJoin("LEFT JOIN t_kontrahencidane ON t_kontrahencidane.kod_id = t_przepustki.prz_iddanychkontrahenta");
            foreach (KeyValuePair<string, object> kvar in filter)
            {
                switch (kvar.Key)
                {
                    case "Id":
                       builder.AppendWhere("prz_id = :Id");
                       builder.SetParamValue("Id", DBHelper.ParseIntToDB(kvar.Value));
                        break;
                    case "UUID":
                        builder.AppendWhere("prz_uuid = :UUID");
                        builder.SetParamValue("UUID", DBHelper.ParseStringToDB(kvar.Value));
                        break;
                    case "Imie":
                        // ILIKE matches without regard to case and treats % and _ in the value as
                        // wildcards, so callers can pass patterns.
                        builder.AppendWhere(" prz_imie ILIKE :Imie");
                        builder.SetParamValue("Imie", DBHelper.ParseStringToDB(kvar.Value));
                        break;
                    case "Nazwisko":
                        builder.AppendWhere(" prz_nazwisko ILIKE :Nazwisko");
                        builder.SetParamValue("Nazwisko", DBHelper.ParseStringToDB(kvar.Value));
                        break;
                    case "IdKategorii":
                        // Accepts either a single int or a List<int>. An int of 0, an empty list
                        // or any other type leaves the list empty and adds no condition. For
                        // example, 7 gives prz_idkategorii = 7, while a list of 2 and 5 uses ANY
                        // with an array.
                        List<int> idsKategorii = new List<int>();

                        if (kvar.Value is int && ((int)kvar.Value) != 0)
                        {
                            idsKategorii.Add ((int)kvar.Value);
                        }
                        else if (kvar.Value is List<int>)
                        {
                            idsKategorii = kvar.Value as List<int>;
                        }

                        // A list with one element also takes this equality branch.
                        if (idsKategorii.Count == 1)
                        {
                            builder.AppendWhere("prz_idkategorii= :IdKategorii");
                            builder.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(idsKategorii[0]));
                        }
                        else if (idsKategorii.Count> 1)
                        {
                            builder.AppendWhere("prz_idkategorii = ANY (:IdsKategorii)");
                            builder.SetParamValue("IdsKategorii", DBHelper.ParseIntArrayToDB(idsKategorii));
                        }

                        break;
                    case "WaznaOd":
                        // Both bounds compare calendar dates only, so a pass whose date falls at
                        // any time on the given day still matches. A pass with a null date fails
                        // that bound.
                        builder.AppendWhere("date(prz_waznaod) >= date(:WaznaOd)");
                        builder.SetParamValue("WaznaOd", DBHelper.ParseDateToDB(kvar.Value));
                        break;
                    case "WaznaDo":
                        builder.AppendWhere("date(prz_waznado) <= date(:WaznaDo)");
                        builder.SetParamValue("WaznaDo", DBHelper.ParseDateToDB(kvar.Value));
                        break;
                    case "Aktywna":
                        builder.AppendWhere("prz_aktywna = :Aktywna");
                        builder.SetParamValue("Aktywna", DBHelper.ParseBoolToDB(kvar.Value));
                        break;
                    default:
                        break;
                }
            }

            string sql = builder.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(sql, "Przepustki").Result;
            // Without a Przepustki table in the result, the list comes back empty.
            if (ds.Tables.Contains("Przepustki"))
            {
                foreach (DataRow row in ds.Tables["Przepustki"].Rows)
                {
                    Przepustka p = new Przepustka(row);

                    przepustki.Add(p);
                }
            }
            return przepustki;
        }

        /// <summary>
        /// Returns null when no pass has the UUID, and SingleOrDefault throws
        /// InvalidOperationException when more than one does. It queries the database and does not
        /// use the instance's own fields.
        /// </summary>
        public Przepustka GetDataByUUID(string UID)
        {
            DBFilterData filter = new DBFilterData();
            filter.Add("UUID", UID);
            List<Przepustka> obj = GetData(filter);
          return obj.SingleOrDefault();
        }

        /// <summary>
        /// Returns false when the category's template id is 0 or when PrinterManager finds no
        /// template for it. Unlike Print, it does not check whether any printer is registered.
        /// </summary>
        public bool IsPrintable()
        {
            if (this.Kategoria.IdWzorcaWydruku == 0)
            {
                return false;
            }
            WzorzecWydruku wzorzec = PrinterManager.GetWzorzecWydruku(this.Kategoria.IdWzorcaWydruku);
            if (wzorzec == null)
            {
                return false;
            }

            return true;
        }
        public void Print()
        {
            try
            {
                // Sprawdzenie czy wzorzec jest przypisany do kategorii gosci
                if (this.Kategoria.IdWzorcaWydruku == 0)
                {
                    throw new iKsorisException("Nie wybrano wzorca wydruku dla tej kategorii");
                }
                WzorzecWydruku wzorzec = PrinterManager.GetWzorzecWydruku(this.Kategoria.IdWzorcaWydruku);
                if (wzorzec == null)
                {
                    throw new iKsorisException("Nieznaleziono wzorca wydruku");
                }
                // At least one of the template's printer numbers must be registered, otherwise the
                // error message lists every configured number.
                if (!PrinterManager.TicketPrinters.Keys.Any(k => wzorzec.NumeryDrukarek.Contains(k)))
                {
                    throw new iKsorisException("Nieustawiona drukarka numer " + String.Join(",", wzorzec.NumeryDrukarek));
                }
                // Numbers with no registered printer are skipped. For example, with numbers 1 and
                // 3 and only printer 3 registered, the pass prints once, on printer 3.
                foreach (var driverNumber in wzorzec.NumeryDrukarek)
                {
                    if (PrinterManager.TicketPrinters.ContainsKey(driverNumber))
                    {

                        var driver = PrinterManager.TicketPrinters[driverNumber];
                        // The buffer is cleared before and after printing, so this pass prints
                        // alone and leaves nothing behind in the driver for the next job.
                        driver.Clearbuffer();
                        driver.AddTicketToPrintBuffer(this);
                        driver.PrintTickets(0, null);
                        driver.Clearbuffer();
                    }
                }
            }
            catch (TicketPrinterException ex)
            {
                // Printer errors are wrapped in iKsorisException, keeping the message, the
                // developer message and the original exception. Other exceptions pass through
                // unchanged.
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        /// <summary>
        /// Returns the category's template id whatever alternate template number is passed.
        /// </summary>
        public int GetIdWzorcaWydruku(int wzorzecalternatywny) {
            return this.Kategoria.IdWzorcaWydruku;
        }

        /// <summary>
        /// Looks up the template text for the driver and the category's template id, then has
        /// ParserZnacznikow fill it from this pass. The optional escape function and extra data are
        /// passed through unchanged.
        /// </summary>
        public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return ParserZnacznikow.Parse(PrinterManager.GetPattern(driver, this.GetIdWzorcaWydruku(wzorzecalternatywny)), this, escapeFunc, additionaData);

        }

        /// <summary>
        /// Provides no image for any number.
        /// </summary>
        public System.Drawing.Bitmap GetSystemImage(int number)
        {
            return null;
        }

        /// <summary>
        /// Reads the tag name and an optional max_len from the regex groups. A missing or
        /// non-numeric max_len parses to 0, which means no limit.
        /// </summary>
        public string PodmienZnacznik(Match m)
        {
            string name = m.Groups["name"].Value;
            int numerpola = 0;
            int numerlinii = 0;
            Int32.TryParse(m.Groups["numerpola"].Value, out numerpola);
            Int32.TryParse(m.Groups["numerlinii"].Value, out numerlinii);
            int max_len = 0;
            Int32.TryParse(m.Groups["max_len"].Value, out max_len);
            string result = "";

            switch (name)
            {
               
                case "KOD":
                    result = this.KodKreskowyGet().ToString();
                    break;
                case "ID":
                    result = this.Id.ToString();
                    
                    break;
                case "WAZNA_OD_YMD":
                    // A null date yields an empty string. The YMD and DMY variants differ only in
                    // the order of the fields.
                    result = (this.WaznaOd == null) ? "" : ((DateTime)this.WaznaOd).ToString("yyyy-MM-dd");
                    break;
                case "WAZNA_OD_DMY":
                    result = (this.WaznaOd == null) ? "" : ((DateTime)this.WaznaOd).ToString("dd-MM-yyyy");
                    break;
                case "WAZNA_DO_YMD":
                    result = (this.WaznaDo == null) ? "" : ((DateTime)this.WaznaDo).ToString("yyyy-MM-dd");
                    break;
                case "WAZNA_DO_DMY":
                    result = (this.WaznaDo == null) ? "" : ((DateTime)this.WaznaDo).ToString("dd-MM-yyyy");
                    break;


                default:
                    // Other tags are resolved by ParserZnacznikow and returned at once, so max_len
                    // is not applied to them here.
                    return ParserZnacznikow.podmienZnacznik(this, m);
            }
            // Cuts the text to max_len characters; for example, ID 123456 with max_len 4 gives
            // 1234. A limit equal to or above the length leaves the text whole.
            if (max_len > 0 && max_len < result.Length)
            {
                return result.Substring(0, max_len);
            }
            return result;

        }
    }

}
