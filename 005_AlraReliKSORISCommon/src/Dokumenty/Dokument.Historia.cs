/*
 * Represents one history entry of a document and loads the history of documents from the database.
 * GetData builds a query over the history table left-joined to employees and actions, optionally
 * narrowed to one document, sorts it newest first and turns each returned row into a
 * DokumentHistoria. The row constructor fills the entry together with its Pracownik and Akcja from
 * that same joined row.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    public class DokumentHistoria
    {
        private int _Id;
        private int _IdDokumentu;
        private int _IdAkcji;
        private int _IdPracownika;
        private DateTime _Data;
        private String _Opis;

        /// <summary>
        /// Both are filled by the DataRow constructor and left null by the parameterless
        /// constructor.
        /// </summary>
        private Akcja _Akcja;
        private Pracownik _Pracownik;

        /// <summary>
        /// Id historii dokumentu
        /// </summary>
        public Int32 Id
        {
            get { return this._Id; }
            set { this._Id = value; }
        }

        /// <summary>
        /// Id dokumentu, do którego odnosi się historia
        /// </summary>
        public Int32 IdDokumentu
        {
            get { return this._IdDokumentu; }
            set { this._IdDokumentu = value; }
        }

        /// <summary>
        /// Id akcji
        /// </summary>
        public Int32 IdAkcji
        {
            get { return this._IdAkcji; }
            set { this._IdAkcji = value; }
        }

        /// <summary>
        /// Id pracownika
        /// </summary>
        public Int32 IdPracownika
        {
            get { return this._IdPracownika; }
            set { this._IdPracownika = value; }
        }

        /// <summary>
        /// Data i godzina zmiany
        /// </summary>
        public DateTime Data
        {
            get { return this._Data; }
            set { this._Data = value; }
        }

        /// <summary>
        /// OPis historii
        /// </summary>
        public String Opis
        {
            get { return this._Opis; }
            set { this._Opis = value; }
        }

        public Akcja Akcja
        {
            get { return _Akcja; }
            set { _Akcja = value; }
        }

        public Pracownik Pracownik
        {
            get { return _Pracownik; }
            set { _Pracownik = value; }
        }

        /// <summary>
        /// Reads through _Akcja, so it throws NullReferenceException while Akcja is unset;
        /// Pracownik_ImieNazwisko does the same with Pracownik.
        /// </summary>
        public string Akcja_Nazwa
        {
            get { return _Akcja.AkcjaNazwa; }
        }

        public string Pracownik_ImieNazwisko
        {
            get { return this.Pracownik.ImieNazwisko; }
        }

        /// <summary>
        /// Leaves every field at its default, with Akcja and Pracownik null, so the two display
        /// properties cannot be read until both are assigned.
        /// </summary>
        public DokumentHistoria()
        {
        }

        /// <summary>
        /// Because GetData uses LEFT JOINs, the employee and action columns sit beside the dhi_
        /// columns in the row and are null when no employee or action matches.
        /// </summary>
        public DokumentHistoria(DataRow row)
        {
            this.Pracownik = new Pracownik(row);
            this.Akcja = new Akcja(row);

            this.Id = DBHelper.GetIntVal("dhi_id", row);
            this.IdDokumentu = DBHelper.GetIntVal("dhi_iddokumentu", row);
            this.IdAkcji = DBHelper.GetIntVal("dhi_idakcji", row);
            this.IdPracownika = DBHelper.GetIntVal("dhi_idpracownika", row);
            this.Data = DBHelper.GetDateTimeVal("dhi_data", row);
            this.Opis = DBHelper.GetStringVal("dhi_opis", row);
        }


        /// <summary>
        /// Only the "IdDokumentu" key of the filter is used and every other key is ignored, so an
        /// empty filter returns the history of all documents.
        /// </summary>
        public static DokumentHistoraCollection GetData(DBFilterData filter)
        {
            DokumentHistoraCollection res = new DokumentHistoraCollection();
            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("t_dokumentyhistoria");
            qb.AppendJoin("LEFT JOIN t_pracownicy ON dhi_idpracownika = pra_id");
            qb.AppendJoin("LEFT JOIN t_akcje ON dhi_idakcji = akc_id");
            foreach (KeyValuePair<string, object> item in filter)
            {
                if (item.Key == "IdDokumentu")
                {
                    qb.AppendWhere(" dhi_iddokumentu = :IdDokumentu");
                    qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(item.Value));
                }
            }
            // Newest entries come first.
            qb.AppendOrderBy(" dhi_data DESC ");
            string query = qb.GetQuery();
            Console.WriteLine(query);
            // The second argument names the dataset table, and the Contains check and Rows lookup
            // below must use the same string.
            System.Data.DataSet ds = (DataSet)iDB.instance.Query(query, "t_dokumentyhistoria").Result;
            // When the table is missing, the method returns the empty collection rather than null.
            if (ds.Tables.Contains("t_dokumentyhistoria"))
            {
                foreach (DataRow row in ds.Tables["t_dokumentyhistoria"].Rows)
                {
                    DokumentHistoria dokHist = new DokumentHistoria(row);
                    res.Add(dokHist);
                }
            }
            return res;
        }

    }

    /// <summary>
    /// The BindingList base gives the collection list-change notifications for data binding; it
    /// adds no members of its own.
    /// </summary>
    public class DokumentHistoraCollection : System.ComponentModel.BindingList<DokumentHistoria>
    { }
}
