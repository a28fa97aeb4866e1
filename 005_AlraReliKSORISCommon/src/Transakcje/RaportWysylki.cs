/*
 * Models one record of the t_terminalewysylki table: the row constructor copies its tpw_ columns,
 * and it builds a nested Terminal from the joined tpl_ columns. GetData builds a filtered query
 * over that table, joined to terminals, terminal types and stations. It passes each returned row
 * through UtworzObiektKlasy, so every list item is the subclass matching the terminal's operator.
 * Save works the other way: it writes a new record through the database function
 * f_terminalewysylki_dodaj and keeps the id that comes back. The two print methods hand the whole
 * object to printers registered in PrinterManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using PaymentTerminalDesktop;
using PaymentTerminalDesktop.Models.ReportResult;
using AlraRel.Tools.Collections;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Transakcje.Operatorzy;
using AlraRel.iKSORIS.Common.Wydruki;

namespace AlraRel.iKSORIS.Common.Transakcje
{
    public class RaportWysylki
    {
        /// <summary>
        /// Starts as an empty Terminal with an empty TerminalTyp, so Save can read Terminal.Typ.Id,
        /// Mid and Tid even when no terminal was loaded from the row.
        /// </summary>
        public Terminal Terminal { get; set; } = new Terminal();
        /// <summary>
        /// Objects not loaded from a row count as successful until Status is set.
        /// </summary>
        public REPORT_RESULT_STATUS Status { get; set; } = REPORT_RESULT_STATUS.Ok;

        public RaportWysylki() { }
        public RaportWysylki(DataRow row)
        {
            this.Id = DBHelper.GetIntVal("tpw_id", row);

            // The terminal is built only when the row has the tpw_idterminala column and its value
            // is not null. A send with no terminal, whose joined tpl_ columns come back null from
            // the LEFT JOIN in GetData, keeps the default empty Terminal.
            if(DBHelper.ConstainsColumn("tpw_idterminala", row))
                if(DBHelper.GetIntNullableVal("tpw_idterminala", row).HasValue)
                    this.Terminal = new Terminal(row);

            this.IdStanowiska = DBHelper.GetIntVal("tpw_idstanowiska", row);
            this.IdPracownika = DBHelper.GetIntVal("tpw_idpracownika", row);
            this.IdStanowiska = DBHelper.GetIntVal("tpw_idstanowiska", row);
            this.IdKasy = DBHelper.GetIntVal("tpw_idkasy", row);

            this.KwotaSprzedazy = DBHelper.GetDecimalNullableVal("tpw_kwotasprzedazy", row);
            this.KwotaCashback = DBHelper.GetDecimalNullableVal("tpw_kwotacashback", row);
            this.KwotaZwrotu = DBHelper.GetDecimalNullableVal("tpw_kwotazwrot", row);
            this.KwotaCalkowita = DBHelper.GetDecimalNullableVal("tpw_kwota", row);
            // The stored integer is cast straight to the enum, so a number matching no member
            // becomes an unnamed value, which StatusString shows as an empty string.
            this.Status = (REPORT_RESULT_STATUS)DBHelper.GetIntVal("tpw_status", row);
            this.KodBledu = DBHelper.GetStringVal("tpw_kodbledu", row);
            this.KomunikatBledu = DBHelper.GetStringVal("tpw_komunikatbledu", row);

            this.DataUtworzenia = DBHelper.GetDateTimeVal("tpw_datautworzenia", row);
            this.DataZakonczenia = DBHelper.GetDateTimeVal("tpw_datazakonczenia", row);
            this.DataModyfikacji = DBHelper.GetDateTimeVal("tpw_datamodyfikacji", row);

            this.DaneOperatora = DBHelper.GetStringVal("tpw_daneoperatora", row);
            // The raw terminal report lives in tpw_danedodatkowe, the same column Save fills from
            // TerminalReportRaw.
            this.TerminalReportRaw = DBHelper.GetStringVal("tpw_danedodatkowe", row);
        }

        /// <summary>
        /// Both flags are virtual: the base class says the printout is valid but not available, and
        /// operator subclasses may override either one.
        /// </summary>
        public virtual bool WydrukPrawidlowy => true;
        public virtual bool WydrukDostepny => false;

        /// <summary>
        /// Chooses the concrete class from tpl_idtyputerminala, taken from the joined terminal row.
        /// Values under 100 are read as PaymentMethod and turned into an operator by ToOperator,
        /// while 100 and above are cast straight to PaymentOperator. FirstData, EService, PEP and
        /// Worldline get their own subclass; a null value or any other operator gives the base
        /// class. In every branch a null row gives a parameterless instance.
        /// </summary>
        public static RaportWysylki UtworzObiektKlasy(DataRow row)
        {
            int? androidOperatorId = DBHelper.GetIntNullableVal("tpl_idtyputerminala", row);
            if (androidOperatorId.HasValue) {

                var androidOperator = (PaymentGatewayFactory.PaymentOperator)androidOperatorId.Value;

                if (androidOperatorId.Value < 100)
                    androidOperator = ((PaymentGatewayFactory.PaymentMethod)androidOperatorId.Value).ToOperator();

                switch (androidOperator) {
                    case PaymentGatewayFactory.PaymentOperator.FirstData:
                        return row != null ? new RaportWysylkiFirstData(row) : new RaportWysylkiFirstData();
                    case PaymentGatewayFactory.PaymentOperator.EService:
                        return row != null ? new RaportWysylkiEservice(row) : new RaportWysylkiEservice();
                    case PaymentGatewayFactory.PaymentOperator.PEP:
                        return row != null ? new RaportWysylkiPep(row) : new RaportWysylkiPep();
                    case PaymentGatewayFactory.PaymentOperator.Worldline:
                        return row != null ? new RaportWysylkiWorldLine(row) : new RaportWysylkiWorldLine();

                    default:
                        return row != null ? new RaportWysylki(row) : new RaportWysylki();
                }
            }
            return row != null ? new RaportWysylki(row) : new RaportWysylki();
        }

        /// <summary>
        /// Get-only with no initializer, so unless a subclass overrides it the value is the enum's
        /// default.
        /// </summary>
        public virtual PaymentGatewayFactory.PaymentOperator Operator { get; }
        public int Id { get; set; }
        public int IdStanowiska { get; set; }
        public int IdPracownika { get; set; }
        public int IdKasy { get; set; }
        public string KodBledu { get; set; }
        public string KomunikatBledu { get; set; }
        public decimal? KwotaSprzedazy { get; set; }
        public decimal? KwotaCashback { get; set; }
        public decimal? KwotaZwrotu { get; set; }
        public decimal? KwotaCalkowita { get; set; }
        
        public DateTime DataUtworzenia { get; set; }
        public DateTime DataZakonczenia { get; set; }
        public DateTime DataModyfikacji { get; set; }
        public string DaneOperatora { get; set; }
        // Do wyświetlenia w grid control
        public Stanowisko Stanowisko { get; set; }
        public string TerminalReportRaw { get; set;  }

        /// <summary>
        /// Display text for grids: Ok and Blad have labels, and any other status gives an empty
        /// string.
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (Status) {
                    case REPORT_RESULT_STATUS.Ok:
                        return "Poprawny";
                    case REPORT_RESULT_STATUS.Blad:
                        return "Błędny";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The LEFT JOINs put tpl_ and tty_ columns on every row, which Terminal, TerminalTyp and
        /// UtworzObiektKlasy read. A row keeps its place even when it has no terminal or station.
        /// Each known filter key adds a WHERE condition and its parameter, and unknown keys are
        /// skipped. The result is a SortableBindingList so a grid can sort it.
        /// </summary>
        public static BindingList<RaportWysylki> GetData(DBFilterData filter)
        {
            var raporty = new SortableBindingList<RaportWysylki>();
            var queryBuilder = new DBQueryBuilder();

            queryBuilder.AppendFrom(" t_terminalewysylki ");
            queryBuilder.AppendJoin(" LEFT JOIN t_terminale ON t_terminalewysylki.tpw_idterminala = t_terminale.tpl_id ");
            queryBuilder.AppendJoin(" LEFT JOIN t_terminaletypy ON t_terminale.tpl_idtyputerminala = t_terminaletypy.tty_id ");
            queryBuilder.AppendJoin(" LEFT JOIN t_stanowiska ON t_terminalewysylki.tpw_idstanowiska = t_stanowiska.stn_id");

            foreach (var filterItem in filter) {
                switch (filterItem.Key) {
                    case "Id":
                        queryBuilder.AppendWhere("tpw_id = :IdTransakcji");
                        queryBuilder.SetParamValue("IdTransakcji", DBHelper.ParseIntToDB(filterItem.Value));
                        break;

                    // Keys ending in [] parse the filter value as an int array and match with
                    // =ANY, so a row passes if its id is any element.
                    case "Id[]":
                        queryBuilder.AppendWhere("tpw_id =ANY(:IdsTransakcji)");
                        queryBuilder.SetParamValue("IdsTransakcji", DBHelper.ParseIntArrayToDB(filterItem.Value));
                        break;
                    
                    case "IdPracownika":
                        queryBuilder.AppendWhere("tpw_idpracownika = :IdPracownika");
                        queryBuilder.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(filterItem.Value));
                        break;

                    case "IdPracownika[]":
                        queryBuilder.AppendWhere("tpw_idpracownika =ANY (:IdPracownika)");
                        queryBuilder.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(filterItem.Value));
                        break;

                    // Keeps rows with no worker at all as well as rows whose worker is in the
                    // list.
                    case "IdPracownika[]OrNull":
                        queryBuilder.AppendWhere(" (tpw_idpracownika IS NULL) OR (tpw_idpracownika =ANY (:IdPracownika))");
                        queryBuilder.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(filterItem.Value));
                        break;

                    case "IdStanowiska":
                        queryBuilder.AppendWhere("tpw_idstanowiska = :IdStanowiska");
                        queryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(filterItem.Value));
                        break;

                    case "IdStanowiska[]":
                        queryBuilder.AppendWhere("tpw_idstanowiska =ANY (:IdStanowiska)");
                        queryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIntArrayToDB(filterItem.Value));
                        break;
                        
                    // date() drops the time of day, so both bounds take in whole days. For
                    // example, DataUtworzeniaDo set to a given day still keeps a record created
                    // late that evening.
                    case "DataUtworzeniaOd":
                        queryBuilder.AppendWhere("date(tpw_datautworzenia) >= :DataUtworzeniaOd");
                        queryBuilder.SetParamValue("DataUtworzeniaOd", DBHelper.ParseDateToDB(filterItem.Value));
                        break;

                    case "DataUtworzeniaDo":
                        queryBuilder.AppendWhere("date(tpw_datautworzenia) <= :DataUtworzeniaDo");
                        queryBuilder.SetParamValue("DataUtworzeniaDo", DBHelper.ParseDateToDB(filterItem.Value));
                        break;
                }
            }

            var versionsQuery = queryBuilder.GetQuery(false);
            // The query result is named "Transakcje", and if that table is missing the method
            // returns the empty list instead of failing.
            var versionsDataSet = (DataSet)iDB.instance.Query(versionsQuery, "Transakcje").Result;

            if (!versionsDataSet.Tables.Contains("Transakcje"))
                return raporty;

            foreach (DataRow row in versionsDataSet.Tables["Transakcje"].Rows) {
                var raport = UtworzObiektKlasy(row);
                raporty.Add(raport);
            }

            return raporty;
        }

        /// <summary>
        /// Only inserts. When Id is 0 it calls the database function and stores the new id; when Id
        /// is non-zero it does nothing, so later changes to a loaded report are not written back.
        /// </summary>
        public void Save()
        {
            iKsorisLogManager.Log.Debug("Raport Save");

            if (Id == 0) {
                var queryBuilder = new DBQueryBuilder();

                queryBuilder.AppendSelect(" * ");
                queryBuilder.AppendFrom(
                    @"f_terminalewysylki_dodaj(
                        id_akcji := :IdAkcji, 
                        id_wykonawcy := :IdWykonawcy, 
                        id_stanowiska:= :IdStanowiska, 
                        id_kasy:= :IdKasy,                         
                        typterminala:= :TypTerminala, 
                        mid:= :Mid, 
                        tid:= :Tid, 
                        status := :Status,
                        kodbledu:= :KodBledu, 
                        komunikatbledu:= :KomunikatBledu, 
                        kwotasprzedazy := :KwotaSprzedazy,
                        kwotacashback := :KwotaCashback,
                        kwotazwrot := :KwotaZwrot,
                        kwota := :Kwota,
                        datazakonczenia:= :DataZakonczenia, 
                        daneoperatora:= :DaneOperatora, 
                        danedodatkowe:= :DaneDodatkowe)");

                // The null cases are passed as the literal text "null", here and for the optional
                // ids and amounts below.
                queryBuilder.SetParamValue("IdAkcji", "null");
                // The worker and station come from the logged-in worker and the current station,
                // not from the IdPracownika and IdStanowiska properties.
                queryBuilder.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
                queryBuilder.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));

                // A cash register id is sent only while a register is open.
                if (Kasa.IsOtwarta)
                    queryBuilder.SetParamValue("IdKasy", DBHelper.ParseIdToDB(Kasa.Otwarta.Id));
                else
                    queryBuilder.SetParamValue("IdKasy", "null");

                // With the default Terminal this sends type id 0 and whatever Mid and Tid hold.
                queryBuilder.SetParamValue("TypTerminala", DBHelper.ParseIntToDB(Terminal.Typ.Id));
                queryBuilder.SetParamValue("Mid", DBHelper.ParseStringToDB(Terminal.Mid));
                queryBuilder.SetParamValue("Tid", DBHelper.ParseStringToDB(Terminal.Tid));
                queryBuilder.SetParamValue("Status", DBHelper.ParseIntToDB((int)Status));
                queryBuilder.SetParamValue("KodBledu", DBHelper.ParseStringToDB(KodBledu));
                queryBuilder.SetParamValue("KomunikatBledu", DBHelper.ParseStringToDB(KomunikatBledu));

                // Each nullable amount is sent as its value when set, or as null otherwise, so no
                // amount is stored as zero by default.
                if (KwotaSprzedazy.HasValue)
                    queryBuilder.SetParamValue("KwotaSprzedazy", DBHelper.ParseDecimalToDB(KwotaSprzedazy));
                else
                    queryBuilder.SetParamValue("KwotaSprzedazy", "null");

                if (KwotaCashback.HasValue)
                    queryBuilder.SetParamValue("KwotaCashback", DBHelper.ParseDecimalToDB(KwotaCashback));
                else
                    queryBuilder.SetParamValue("KwotaCashback", "null");

                if (KwotaZwrotu.HasValue)
                    queryBuilder.SetParamValue("KwotaZwrot", DBHelper.ParseDecimalToDB(KwotaZwrotu));
                else
                    queryBuilder.SetParamValue("KwotaZwrot", "null");

                if (KwotaCalkowita.HasValue)
                    queryBuilder.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(KwotaCalkowita));
                else
                    queryBuilder.SetParamValue("Kwota", "null");

                // The end date is the moment of saving; the DataZakonczenia property is not used.
                queryBuilder.SetParamValue("DataZakonczenia", DBHelper.ParseDateTimeToDB(DateTime.Now));
                queryBuilder.SetParamValue("DaneOperatora", DBHelper.ParseStringToDB(DaneOperatora));
                queryBuilder.SetParamValue("DaneDodatkowe", DBHelper.ParseStringToDB(TerminalReportRaw));

                var query = queryBuilder.GetQuery(false);

                // The function's id column is read back as an int and becomes Id, which makes any
                // later Save call a no-op.
                var returnColumns = new Dictionary<string, string>();
                returnColumns.Add("id", "int");

                DBResultDictionary result = iDB.instance.Exec2(query, returnColumns);
                this.Id = result.GetIntValue("id");
            }
        }

        public void DrukujNaDrukarceDokumentow()
        {
            // Prints only when an A4 document printer is registered; otherwise the call does
            // nothing.
            if (PrinterManager.DocumentPrinters.ContainsKey(PrinterDocumentType.A4))
                PrinterManager.DocumentPrinters[PrinterDocumentType.A4].Drukuj(this);
        }

        public void DrukujNaDrukarceFiskalnej()
        {
            PrinterManager.TerminalPrinter.DrukujRaport(this);
        }
    }
}
