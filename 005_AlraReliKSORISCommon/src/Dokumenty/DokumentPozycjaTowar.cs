using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.iKSORIS.Common.Database;


namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Klasa reprezentuje pozycje towaru na dokumencie
    /// </summary>
    public class DokumentPozycjaTowar : DokumentPozycja
    {
        #region Właściwości

        /// <summary>
        /// Towar
        /// </summary>
        public Towar Towar { get; set; }

        #endregion

        /// <summary>
        /// Konstruktor obiektu iKSORIS.Dokumenty.DokumentPozycjaTowar. Wywoływany z poziomu metody GetData tej klasy
        /// </summary>
        /// <param name="row">Wiersz danych z bazy</param>
        public DokumentPozycjaTowar(DataRow row) : base(row)
        {
            // The goods object is built from the same joined row, so the query must select the
            // t_towary columns next to the position columns.
            this.Towar = new Towar(row);
        }

        /// <summary>
        /// Metoda SQL pobierająca pozycje Dokumentu Towarowego
        /// </summary>
        /// <param name="filter">Obiekt DBFilterData wskazujący warunki koniecznie do spełnienia przez zapytanie</param>
        /// <returns>Kolekcja obiektów DokumentPozycjaTowar</returns>
        public static DokumentPozycjaTowarCollection GetData(DBFilterData filter)
        {
            DokumentPozycjaTowarCollection _Collection = new DokumentPozycjaTowarCollection();
            //Konstruowanie zapytania
            DBQueryBuilder qBuilder = new DBQueryBuilder();
            //Określenie źródeł danych
            qBuilder.AppendFrom("t_dokumentypozycje");
            //Joiny
            qBuilder.AppendJoin($"INNER JOIN t_stawkivat ON t_dokumentypozycje.dop_idstawkivat = t_stawkivat.sta_id");
            // LEFT JOIN keeps positions that have no matching goods row; their goods columns come
            // back as NULL.
            qBuilder.AppendJoin("LEFT JOIN t_towary ON t_dokumentypozycje.dop_idtowaru = t_towary.tow_id");
            //Sortowanie
            qBuilder.AppendOrderBy("");
            // Type 2 limits the query to goods positions, so ticket positions on the same document
            // are never returned.
            qBuilder.AppendWhere(" t_dokumentypozycje.dop_typ = 2 ");

            //Iteracja zestawu wypełniającego filtr zapytania
            foreach (KeyValuePair<string, object> var in filter)
            {
                //IdDokumentu
                if (var.Key == "IdDokumentu")
                {
                    // Only the IdDokumentu key is read; any other filter key is ignored and does
                    // not narrow the query.
                    qBuilder.AppendWhere(" dop_iddokumentu = :IdDokumentu");
                    qBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(var.Value));
                }
            }

            //Wygenerowanie zapytania
            string query = qBuilder.GetQuery();
            // The generated SQL is written to the console on every call.
            Console.WriteLine(query);
            //Wykonanie zapytania
            DataSet dataset = (DataSet)iDB.instance.Query(query, "t_dokumentypozycje").Result;
            //Sprawdzenie czy w zestawie znajduje się tabela
            if (dataset.Tables.Contains("t_dokumentypozycje"))
            {
                //Iteracja zbioru uzyskanego dla zapytania
                foreach (DataRow row in dataset.Tables["t_dokumentypozycje"].Rows)
                {
                    DokumentPozycjaTowar obj = new DokumentPozycjaTowar(row);
                    _Collection.Add(obj);
                }
            }
            //Zwrócenie rekordów zapytania
            return _Collection;
        }

        public void OdswiezWartosci()
        {
            // Values are reread from the database so that quantities and amounts recomputed there
            // replace the copies held in memory; other fields keep their old values.
            DokumentPozycja pozycja = DokumentPozycja.GetDataById(this.Id);
            this.WartoscBrutto = pozycja.WartoscBrutto;
            this.WartoscBruttoPrzedRabatem = pozycja.WartoscBruttoPrzedRabatem;
            this.WartoscNetto = pozycja.WartoscNetto;
            this.Ilosc = pozycja.Ilosc;
            this.AktIlosc = pozycja.AktIlosc;
        }
    }
}
