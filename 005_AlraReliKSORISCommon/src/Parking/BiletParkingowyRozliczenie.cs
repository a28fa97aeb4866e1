/*
 * Handles settlement records of parking tickets, stored in parking.t_biletyparkingowerozliczenia.
 * GetData filters by record id or ticket id, and GetDataById returns a record only when exactly
 * one row matches. DodajRozliczenie creates a record through a database function, using the
 * logged-in employee and the current workstation, then re-reads the new row by the id the function
 * returns. Anuluj runs the cancel function for this record's Id. Both methods log and rethrow
 * iKsorisException, and wrap any other exception in a new one. The linked ticket is loaded on
 * first access from IdBiletuParkingowego.
 */
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common.Parking
{
	public class BiletParkingowyRozliczenie : BaseObject
	{
		public const int STATUS_WTRAKCIE = 1;
		public const int STATUS_ANULOWANE = 2;
		public const int STATUS_ZAMOWIONE = 3;
		public const int STATUS_ZAKONCZONE = 4;

        #region Właściwości

        /// <summary>
        /// Stays null until the BiletParkingowy property is read or set.
        /// </summary>
        protected BiletParkingowy _BiletParkingowy;

        public int IdBiletuParkingowego { get; set; }
        public DateTime DataUtworzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }
        public DateTime? DataAnulowania { get; set; }
        public DateTime? DataZakonczenia { get; set; }
        public int Status { get; set; }
        public int IdStanowiska { get; set; }
        public int IdPracownika { get; set; }
        public int MinutyLacznie { get; set; }
        public int MinutyZrabatowane { get; set; }
        public decimal KwotaWyliczona { get; set; }
        public decimal KwotaZrabatowanychMinut { get; set; }
        public decimal KwotaNalezna { get; set; }
        public decimal KwotaDotychczasOplacona { get; set; }
        public decimal KwotaDoZaplaty { get; set; }
        public int IdRabatu { get; set; }
        public int IdKoduRabatowego { get; set; }
        public int IdKartyRabatowej { get; set; }
        public decimal KwotaPoRabacie { get; set; }

        public BiletParkingowy BiletParkingowy
        {
            get
            {
                // Loads the ticket by IdBiletuParkingowego. If the lookup gives null, the field
                // stays null and the next read queries again.
                if (_BiletParkingowy == null)
                {
                    _BiletParkingowy = BiletParkingowy.GetDataById(IdBiletuParkingowego);
                }
                return _BiletParkingowy;
            }
            set
            {
                // A caller can supply a ticket it already holds, which skips the query. The value
                // is not checked against IdBiletuParkingowego.
                _BiletParkingowy = value;
            }
        }

        #endregion
        public BiletParkingowyRozliczenie(DataRow row)
        {
            Id = DBHelper.GetIntVal("bro_id", row);
            IdBiletuParkingowego = DBHelper.GetIntVal("bro_idbiletuparkingowego", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("bro_datautworzenia", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("bro_datamodyfikacji", row);
            // Only the cancel and finish dates can be null, and they are read with the nullable
            // helper.
            DataAnulowania = DBHelper.GetDateTimeNullableVal("bro_dataanulowania", row);
            DataZakonczenia = DBHelper.GetDateTimeNullableVal("bro_datazakonczenia", row);
            Status = DBHelper.GetIntVal("bro_status", row);
            IdStanowiska = DBHelper.GetIntVal("bro_idstanowiska", row);
            IdPracownika = DBHelper.GetIntVal("bro_idpracownika", row);
            MinutyLacznie = DBHelper.GetIntVal("bro_minutylacznie", row);
            MinutyZrabatowane = DBHelper.GetIntVal("bro_minutyzrabatowane", row);
            KwotaWyliczona = DBHelper.GetDecimalVal("bro_kwotawyliczona", row);
            KwotaZrabatowanychMinut = DBHelper.GetDecimalVal("bro_kwotazrabatowanychminut", row);
            KwotaNalezna = DBHelper.GetDecimalVal("bro_kwotanalezna", row);
            KwotaDotychczasOplacona = DBHelper.GetDecimalVal("bro_kwotadotychczasoplacona", row);
            KwotaDoZaplaty = DBHelper.GetDecimalVal("bro_kwotadozaplaty", row);
            IdRabatu = DBHelper.GetIntVal("bro_idrabatu", row);
            IdKoduRabatowego = DBHelper.GetIntVal("bro_idkodurabatowego", row);
            IdKartyRabatowej = DBHelper.GetIntVal("bro_idkartyrabatowej", row);
            KwotaPoRabacie = DBHelper.GetDecimalVal("bro_kwotaporabacie", row);
        }

        public static List<BiletParkingowyRozliczenie> GetData(DBFilterData filter)
        {
            List<BiletParkingowyRozliczenie> data = new List<BiletParkingowyRozliczenie>();

            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendFrom("parking.t_biletyparkingowerozliczenia");
            // Unknown keys are ignored, and known keys add their conditions together. No ORDER BY
            // is set, so row order is left to the database.
            foreach (KeyValuePair<string, Object> item in filter)
            {
                switch (item.Key)
                {
                    case "Id":
                        {
                            query.AppendWhere("bro_id = :Id");
                            query.SetParamValue("Id", DBHelper.ParseIdToDB(item.Value));
                        }
                        break;
                    case "IdBiletuParkingowego":
                        {
                            query.AppendWhere("bro_idbiletuparkingowego = :IdBiletuParkingowego");
                            query.SetParamValue("IdBiletuParkingowego", DBHelper.ParseIdToDB(item.Value));
                        }
                        break;
                }
            }

            // Reading Result blocks until the query ends. If no "BiletyParkingoweRozliczenia"
            // table comes back, the method returns an empty list.
            DataSet ds = (DataSet)iDB.instance.Query(query.GetQuery(), "BiletyParkingoweRozliczenia").Result;
            if (ds.Tables.Contains("BiletyParkingoweRozliczenia"))
            {
                foreach (DataRow row in ds.Tables["BiletyParkingoweRozliczenia"].Rows)
                {
                    BiletParkingowyRozliczenie dbo = new BiletParkingowyRozliczenie(row);
                    data.Add(dbo);
                }
            }
            return data;
        }

        public static BiletParkingowyRozliczenie GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", id);
            List<BiletParkingowyRozliczenie> data = GetData(filter);
            // Zero matches or several matches both give null.
            if (data.Count == 1)
                return data[0];
            else
                return null;
        }


        /// <summary>
        /// Requires Pracownik.Zalogowany and Stanowisko.Aktualne to be set before the call, because
        /// their Ids are sent as the performer and the workstation. The result is whatever
        /// GetDataById finds for the returned id, so it is null unless exactly one row matches.
        /// </summary>
        public static BiletParkingowyRozliczenie DodajRozliczenie(int idbiletuparkingowego)
        {
            try
            {
                DBQueryBuilder query = new DBQueryBuilder();
                query.AppendSelect(" * ");
                query.AppendFrom("parking.f_rozliczenia_dodaj(id_akcji := :IdAkcji, id_wykonawcy:= :IdWykonawcy, id_stanowiska := :IdStanowiska, id_biletuparkingowego := :IdBiletuParkingowego, id_sesji := :IdSesji) ");
                // IdAkcji and IdSesji receive the string "null" rather than a parsed value.
                query.SetParamValue("IdAkcji", "null");
                query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
                query.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Id));
                query.SetParamValue("IdBiletuParkingowego", DBHelper.ParseIntToDB(idbiletuparkingowego));
                query.SetParamValue("IdSesji", "null");
                string zapytaniesql = query.GetQuery();
                // Declaring "id" as integer tells Exec2 how to type the returned column, so that
                // GetIntValue("id") can read it.
                Dictionary<string, string> fieldtypes = new Dictionary<string, string>();
                fieldtypes.Add("id", "integer");
                DBDictionary dict = iDB.instance.Exec2(zapytaniesql, fieldtypes);
                return GetDataById(dict.GetIntValue("id"));
            }
            catch (iKsorisException ex)
            {
                ex.log();
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is wrapped, with its message used for both arguments and the
                // original kept as the inner exception. log is not called here.
                iKsorisException nowy = new iKsorisException(ex.Message, ex.Message, ex);
                throw nowy;
            }
        }

        /// <summary>
        /// Only runs the database cancel function, and its result is discarded. This object's
        /// Status and DataAnulowania keep their old values until the record is loaded again.
        /// </summary>
        public void Anuluj()
        {
            try
            {
                DBQueryBuilder query = new DBQueryBuilder();
                query.AppendSelect(" * ");
                query.AppendFrom("parking.f_rozliczenia_anuluj(id_rozliczenia := :IdRozliczenia ) ");
                query.SetParamValue("IdRozliczenia", AlraRel.Tools.Common.DBHelper.ParseIntToDB(Id));
                string zapytaniesql = query.GetQuery();
                Dictionary<string, string> fieldtypes = new Dictionary<string, string>();
                DBDictionary dict = iDB.instance.Exec2(zapytaniesql, fieldtypes);
            }
            catch (iKsorisException ex)
            {
                ex.log();
                throw;
            }
            catch (Exception ex)
            {
                iKsorisException nowy = new iKsorisException(ex.Message, ex.Message, ex);
                throw nowy;
            }
        }
    }
}
