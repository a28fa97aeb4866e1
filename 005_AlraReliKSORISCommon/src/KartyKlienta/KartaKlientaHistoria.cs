/*
 * Loads the history of a client card from t_kartyklientahistoria as KartaKlientaHistoria objects,
 * newest first. GetData gets a DBQueryBuilder from GetQuery, runs it under the table name
 * KartyHistoria and turns each row into an entry. One row carries the joined document, employee
 * and operation columns, so the constructor hands the same row to Dokument, Pracownik and
 * KartaKlientaHistoria_Operacja before reading its own kkh_ columns. GetQuery and the operation
 * constructor both check database version 67.4, so the join and the columns read stay consistent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Dokumenty;
using AlraRel.iKSORIS.Common.KartyKlienta.Historia;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    /// <summary>
    /// Historia karty klienta
    /// </summary>
    public class KartaKlientaHistoria
    {
        /// <summary>
        /// Unikatowy identyfikator wpisu
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Karta klineta, którego dotyczy wpis
        /// </summary>
        public int IdKarty { get; set; }

        /// <summary>
        /// Data utworzenia wpisu
        /// </summary>
        public DateTime DataUtworzenia { get; set; }

        /// <summary>
        /// Referencja do dokumentu
        /// </summary>
        public Dokument Dokument { get; set; }

        /// <summary>
        /// Autor wpisu
        /// </summary>
        public iKSORIS.Common.Pracownik Pracownik { get; set; }

        /// <summary>
        /// Rabat
        /// </summary>
        public int IdRabatu { get; set; }

        /// <summary>
        /// Liczba zmienionych punktów
        /// </summary>
        public int? Punkty { get; set; }

        /// <summary>
        /// Kwota na karcie
        /// </summary>
        public decimal? Kwota { get; set; }

        /// <summary>
        /// Operacja
        /// </summary>
        public KartaKlientaHistoria_Operacja Operacja { get; set; }

        /// <summary>
        /// Opis
        /// </summary>
        public string Opis { get; set; }

        /// <summary>
        /// Opis dla klienta
        /// </summary>
        public string OpisDlaKlienta { get; set; }

        /// <summary>
        /// Konstruktor 
        /// </summary>
        public KartaKlientaHistoria(DataRow row)
        {
            // These three objects read their columns from the same joined row. When no document or
            // employee matches the LEFT JOIN, their columns in that row are null.
            this.Dokument = new Dokumenty.Dokument(row);
            this.Pracownik = new iKSORIS.Common.Pracownik(row);
            this.Operacja = new Historia.KartaKlientaHistoria_Operacja(row);

            this.Id = DBHelper.GetIntVal("kkh_id", row);
            this.IdKarty = DBHelper.GetIntVal("kkh_idkarty", row);
            this.DataUtworzenia = DBHelper.GetDateTimeVal("kkh_datawprowadzenia", row);
            this.IdRabatu = DBHelper.GetIntVal("kkh_idrabatu", row);
            // Punkty and Kwota are read through the nullable helpers into nullable properties, so
            // a NULL column can be told apart from a value.
            this.Punkty = DBHelper.GetIntNullableVal("kkh_punkty", row);
            this.Kwota = DBHelper.GetDecimalNullableVal("kkh_kwota", row);
            
            this.Opis = DBHelper.GetStringVal("kkh_opis", row);
            this.OpisDlaKlienta = DBHelper.GetStringVal("kkh_opisdlaklienta", row);
        }

        /// <summary>
        /// Tworzy query do pobrania danych.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static DBQueryBuilder GetQuery(DBFilterData filter)
        {
            DBQueryBuilder sel = new DBQueryBuilder();
            sel.AppendFrom("t_kartyklientahistoria");
            // The INNER JOIN to t_kartyklientaoperacje is added only from database version 67.4,
            // which matches the kko_ columns the operation reads then. Because it is an inner
            // join, any history row whose kkh_operacja has no match in t_kartyklientaoperacje is
            // left out.
            if (Database.WersjaBazy.CheckMinimumVersion(67, 4))
            {
                sel.AppendJoin(" INNER JOIN t_kartyklientaoperacje ON kkh_operacja = kko_id ");
            }
            // The LEFT JOINs keep history rows that have no matching document or employee.
            sel.AppendJoin(" LEFT JOIN t_dokumenty ON kkh_iddokumentu = dok_id ");
            sel.AppendJoin(" LEFT JOIN t_pracownicy ON kkh_idpracownika = pra_id ");
            sel.AppendOrderBy("kkh_datawprowadzenia DESC");

            // Only IdKarty adds a condition. Other keys are ignored, so an empty filter returns
            // the history of all cards.
            foreach (KeyValuePair<string, object> e in filter)
            {
                switch (e.Key)
                {
                    case "IdKarty":
                        sel.AppendWhere("kkh_idkarty = :IdKarty");
                        sel.SetParamValue("IdKarty", DBHelper.ParseIdToDB(e.Value));
                        break;
                }
            }

            // Writes the generated SQL text to the console before the builder is returned.
            Console.WriteLine(sel.GetQuery(false));
            return sel;
        }

        /// <summary>
        /// Zwraca wygenerowaną kolekcję KartyKlientaHistoria na podstawie zapytania w bazie
        /// </summary>
        /// <param name="filter">Filtr</param>
        /// <returns></returns>
        public static KartyKlientaHistoriaCollection GetData(DBFilterData filter)
        {
            KartyKlientaHistoriaCollection kkhk = new KartyKlientaHistoriaCollection();

            DBQueryBuilder sel = GetQuery(filter);

            DataSet ds = (DataSet)Database.iDB.instance.Query(sel.GetQuery(false), "KartyHistoria").Result;
            if (ds.Tables.Contains("KartyHistoria"))
            {
                foreach (DataRow row in ds.Tables["KartyHistoria"].Rows)
                {
                    KartaKlientaHistoria km = new KartaKlientaHistoria(row);
                    kkhk.Add(km);
                }
            }

            return kkhk;
        }
    }
}
