/*
 * Links a document to one payment and loads such links from the database. GetData builds a query
 * over t_splaty, joined to the document-payment link table, the payment forms and, optionally,
 * bank accounts. It keeps only payments that are not cancelled, orders them by creation date and
 * builds one DokumentSplata per row. The constructor reads that single row three ways (as a
 * Splata, as a FormaPlatnosci and for its own dos_ columns), so the query must return all three
 * column sets together. The Splata_ properties expose the nested payment's fields flatly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Dokumenty
{

	/// <summary>
	/// Połaczenie dokumentu i płatności
	/// </summary>
	public class DokumentSplata
    {

        private int _Id;
        private int _IdSplaty;
        private int _IdDokumentu;
        /// <summary>
        /// Amount read from the link row (dos_kwota), kept apart from Splata_Kwota, which comes
        /// from the payment itself.
        /// </summary>
        private decimal _Kwota;
        private Splata _Splata;
        private FormaPlatnosci _FormaPlatnosci;

        #region właściwości

        public int Id { get { return _Id; } set { _Id = value; } }
        public int IdSplaty { get { return _IdSplaty; } set { _IdSplaty = value; } }
        public int IdDokumentu { get { return _IdDokumentu; } set { _IdDokumentu = value; } }
        public decimal Kwota { get { return _Kwota; } set { _Kwota = value; } }
        public Splata Splata { get { return _Splata; } set { _Splata = value; } }
        public FormaPlatnosci FormaPlatnosci { get { return _FormaPlatnosci; } set { _FormaPlatnosci = value; } }

        /// <summary>
        /// These read-only shortcuts dereference Splata, which the constructor always sets.
        /// </summary>
        public DateTime Splata_Data { get { return this.Splata.DataUtworzenia; } }

        public string Splata_Numer { get { return this.Splata.NumerPelny; } }
        public string Splata_NumerZew { get { return this.Splata.NumerZewnetrzny; } }
        public decimal Splata_Kwota { get { return this.Splata.Kwota; } }
        public string Splata_Kontrahent_Nazwa { get { return this.Splata.Kontrahent.Nazwa; } }
        /// <summary>
        /// The bank account comes from a LEFT JOIN and may be absent, so a missing account gives an
        /// empty string instead of a name.
        /// </summary>
        public string Splata_Konto { get { return this.Splata.KontoBankowe == null ? "" : this.Splata.KontoBankowe.Nazwa; } }

        public string Splata_Uwagi { get { return this.Splata.Uwagi; } }


		

		#endregion

		#region Konstruktory dokumentów

		/// <summary>
		/// Konstruktor na podstawie DataRow
		/// </summary>
		/// <param name="row"></param>
		public DokumentSplata(DataRow row)
        {
            //Inicjalizacja obiektów pod atrybutów
            this.Splata = new Splata(row);
            // Reads the dof_ columns supplied by the join on t_dokumentyformyplatnosci.
            this.FormaPlatnosci = new FormaPlatnosci(row);
            //Przypisanie wartości do pól
            this.Id = DBHelper.GetIntVal("dos_id", row);
            this.IdSplaty = DBHelper.GetIntVal("dos_idsplaty", row);
            this.IdDokumentu = DBHelper.GetIntVal("dos_iddokumentu", row);
            this.Kwota = DBHelper.GetDecimalVal("dos_kwota", row);
        }

        #endregion

        #region Metody Statyczne

        /// <summary>
        /// With an empty filter this returns every non-cancelled payment linked to any document.
        /// </summary>
        public static DokumentSplataCollection GetData(DBFilterData filter)
        {
            DokumentSplataCollection _Collection = new DokumentSplataCollection();
            //Konstruowanie zapytania
            DBQueryBuilder qBuilder = new DBQueryBuilder();
            //Określenie źródeł danych
            qBuilder.AppendFrom("t_splaty");
            //Joiny
            qBuilder.AppendJoin("INNER JOIN t_dokumentysplaty ON t_splaty.spl_id = t_dokumentysplaty.dos_idsplaty");
            // A plain JOIN acts as an inner join, so payments whose form id has no match are left
            // out.
            qBuilder.AppendJoin("JOIN t_dokumentyformyplatnosci ON t_splaty.spl_idformyplatnosci =t_dokumentyformyplatnosci.dof_id");
            qBuilder.AppendJoin("LEFT JOIN t_kontabankowe ON t_kontabankowe.kba_id = t_splaty.spl_idkontabankowego");

            qBuilder.AppendOrderBy(" spl_datautworzenia ");
            // Cancelled payments are always excluded, whatever the filter holds.
            qBuilder.AppendWhere("spl_anulowana = false");


            //Iteracja zestawu wypełniającego filtr zapytania
            foreach (KeyValuePair<string, object> var in filter)
            {
                // Only the IdDokumentu key narrows the query; any other key is ignored.
                switch (var.Key)
                {
                    //IdDokumentu                     
                    case "IdDokumentu":
                        qBuilder.AppendWhere("dos_iddokumentu = :IdDokumentu");
                        qBuilder.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(var.Value));
                        break;
                }
            }

            //Wygenerowanie zapytania
            string query = qBuilder.GetQuery();
            //Wykonanie zapytania
            DataSet dataset = (DataSet)iDB.instance.Query(query, "DokumentySplaty").Result;
            //Sprawdzenie czy w zestawie znajduje się tabela
            if (dataset.Tables.Contains("DokumentySplaty"))
            {
                //Iteracja zbioru uzyskanego dla zapytania
                foreach (DataRow row in dataset.Tables["DokumentySplaty"].Rows)
                {
                    // Each row yields a new object, so one payment linked to several documents
                    // appears once per link.
                    DokumentSplata obj = new DokumentSplata(row);
                    _Collection.Add(obj);
                }
            }
            //Zwrócenie rekordów zapytania
            return _Collection;
        }
        #endregion
    }
}
