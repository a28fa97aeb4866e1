/*
 * Carries the gross, net and VAT amounts, plus corrected amounts, for one VAT rate of a document,
 * and loads such per-rate lists from the database. Each static loader runs one query, turns every
 * returned row into an instance through the DataRow constructor and returns them in a BindingList.
 * GetDataForDokument reads a view. GetDataForKorekta and GetDataForParagonZwrotu sum document
 * positions per rate themselves and derive VAT and net from gross; they differ only in the
 * quantity that the corrected amounts multiply the gross price by. The SQL column aliases in those
 * two queries are the names the DataRow constructor reads.
 */
using System;
using System.Data;
using System.ComponentModel;
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common.Database;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Klasa zowierajaca dane związane z kwota na stawke vat w dokomencie
    /// </summary>
     public class DokumentStawkaVatKwota
     {

        #region == Prywatne ==
        /// <summary>
        /// Null after the parameterless constructor. StawkaId, StawkaNazwa and StawkaWartosc read
        /// through it and throw NullReferenceException until it is set.
        /// </summary>
        private StawkaVAT _StawkaVAT;
        private decimal _WartoscBrutto;
        private decimal _WartoscNetto;
        private decimal _WartoscVAT;
        /// <summary>
        /// The three correction amounts stay 0 when the object is built with the four-amount
        /// constructor.
        /// </summary>
        private decimal _KorektaWartoscBrutto;
        private decimal _KorektaWartoscNetto;
        private decimal _KorektaWartoscVAT;
        #endregion

        #region == Pola ==

        /// <summary>
        /// Stawka VAT
        /// </summary>
        public StawkaVAT StawkaVAT
        {
            get { return _StawkaVAT; }
            set { _StawkaVAT = value; }
        }

        /// <summary>
        /// Wartość brutto
        /// </summary>
        public decimal WartoscBrutto
        {
            get { return _WartoscBrutto; }
            set { _WartoscBrutto = value; }
        }

        /// <summary>
        /// Wartość netto
        /// </summary>
        public decimal WartoscNetto
        {
            get { return _WartoscNetto; }
            set { _WartoscNetto = value; }
        }

        /// <summary>
        /// Wartość VAT
        /// </summary>
        public decimal WartoscVAT
        {
            get { return _WartoscVAT; }
            set { _WartoscVAT = value; }
        }

        /// <summary>
        /// Wartość brutto po korekcie
        /// </summary>
        public decimal KorektaWartoscBrutto
        {
            get { return _KorektaWartoscBrutto; }
            set { _KorektaWartoscBrutto = value; }
        }

        /// <summary>
        /// Wartość netto po korekcie
        /// </summary>
        public decimal KorektaWartoscNetto
        {
            get { return _KorektaWartoscNetto; }
            set { _KorektaWartoscNetto = value; }
        }

        /// <summary>
        /// Wartość VAT po korekcie
        /// </summary>
        public decimal KorektaWartoscVAT
        {
            get { return _KorektaWartoscVAT; }
            set { _KorektaWartoscVAT = value; }
        }


        public int StawkaId { get { return this.StawkaVAT.Id; } }

        public string StawkaNazwa { get { return this.StawkaVAT.Nazwa; } }

        public decimal StawkaWartosc { get { return StawkaVAT.Wartosc; } }

        #endregion

        #region == Konstruktory ==

        /// <summary>
        /// Konstruktor
        /// </summary>
        public DokumentStawkaVatKwota()
            { }

        /// <summary>
        /// Sets only the rate and the three base amounts; the correction amounts keep their decimal
        /// default of 0.
        /// </summary>
        public DokumentStawkaVatKwota(StawkaVAT stvat, decimal wartoscbrutto, decimal wartoscnetto, decimal wartoscvat )
        {
            _StawkaVAT = stvat;
            _WartoscBrutto = wartoscbrutto;
            _WartoscNetto = wartoscnetto;
            _WartoscVAT = wartoscvat;
        }

        public DokumentStawkaVatKwota(StawkaVAT stvat, decimal wartoscbrutto, decimal wartoscnetto, decimal wartoscvat, decimal korektabrutto, decimal korektanetto, decimal korektavat)
        {
            _StawkaVAT = stvat;
            _WartoscBrutto = wartoscbrutto;
            _WartoscNetto = wartoscnetto;
            _WartoscVAT = wartoscvat;
            _KorektaWartoscBrutto = korektabrutto;
            _KorektaWartoscNetto= korektanetto;
            _KorektaWartoscVAT = korektavat;
        }

        /// <summary>
        /// Wypełnienie pól na podstawie danych z datarow
        /// </summary>
        /// <param name="row"></param>
        public DokumentStawkaVatKwota(DataRow row)
        {
            // StawkaVAT is built from the same row, so the row must carry the rate columns as well
            // as the six amount columns. The aggregate queries below select sta_id, sta_wartosc
            // and sta_nazwa alongside the amounts.
            _StawkaVAT = new StawkaVAT(row);
            _WartoscBrutto = DBHelper.GetDecimalVal("wartoscbrutto", row);
            _WartoscNetto = DBHelper.GetDecimalVal("wartoscnetto", row);
            _WartoscVAT = DBHelper.GetDecimalVal("wartoscvat", row);

            _KorektaWartoscBrutto = DBHelper.GetDecimalVal("korektawartoscbrutto", row);
            _KorektaWartoscNetto = DBHelper.GetDecimalVal("korektawartoscnetto", row);
            _KorektaWartoscVAT = DBHelper.GetDecimalVal("korektawartoscvat", row);
        }
        #endregion


        #region == Metody statyczne ======================================================================

        /// <summary>
        /// Pobranie zapisanych danych do dokumentu
        /// </summary>
        /// <param name="idDokumentu"></param>
        /// <returns></returns>
        public static BindingList<DokumentStawkaVatKwota> GetDataForDokument(int idDokumentu)
        {
            // Reads the rows of v_dokumentystawkivat for one document, and the constructor reads
            // the amount columns from them by name. If no table comes back, the list stays empty
            // rather than null.
            BindingList<DokumentStawkaVatKwota> result = new BindingList<DokumentStawkaVatKwota>();

            DBQueryBuilder qb = new DBQueryBuilder();
            qb.AppendFrom("v_dokumentystawkivat");
            qb.AppendWhere("dop_iddokumentu = :IdDokumentu");
            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(idDokumentu));

            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "DokumentyStawkiVAT").Result;
            if (ds.Tables.Contains("DokumentyStawkiVAT"))
            {
                foreach (DataRow row in ds.Tables["DokumentyStawkiVAT"].Rows)
                {
                    DokumentStawkaVatKwota dksvk = new DokumentStawkaVatKwota(row);
                    result.Add(dksvk);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Builds per-rate totals directly from the document positions, so the corrected amounts
        /// reflect each position's dop_aktilosc rather than a stored value.
        /// </summary>
        public static BindingList<DokumentStawkaVatKwota> GetDataForKorekta(int idDokumentu)
        {
            BindingList<DokumentStawkaVatKwota> result = new BindingList<DokumentStawkaVatKwota>();
            DBQueryBuilder qb = new DBQueryBuilder();

            // For each rate, VAT = round(sum of gross × rate / (100 + rate), 2) and net = gross −
            // VAT. Because net is derived by subtraction, net plus VAT always equals gross. For
            // example, gross 10.00 at rate 23 gives VAT round(230 / 123, 2) = 1.87 and net 8.13.
            // The correction columns apply the same formula to the sum of dop_cenabrutto ×
            // dop_aktilosc. COALESCE turns a null sum into 0.
            qb.AppendSelect(@"
                t_dokumentypozycje.dop_iddokumentu, 
                t_stawkivat.sta_id,
                t_stawkivat.sta_wartosc, 
                t_stawkivat.sta_nazwa,
                COALESCE(sum(t_dokumentypozycje.dop_wartoscbrutto ), 0::numeric) AS wartoscbrutto,
                COALESCE(round(sum(t_dokumentypozycje.dop_wartoscbrutto) *   t_stawkivat.sta_wartosc::numeric / (100 +    t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS wartoscvat,
                COALESCE(sum(t_dokumentypozycje.dop_wartoscbrutto) - round(sum(t_dokumentypozycje.dop_wartoscbrutto) *  t_stawkivat.sta_wartosc::numeric / (100 + t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS wartoscnetto,
                COALESCE(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_aktilosc ), 0::numeric) AS korektawartoscbrutto,
                COALESCE(round(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_aktilosc) *   t_stawkivat.sta_wartosc::numeric / (100 +    t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS korektawartoscvat,
                COALESCE(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_aktilosc) - round(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_aktilosc) *  t_stawkivat.sta_wartosc::numeric / (100 + t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS korektawartoscnetto
                ");
            qb.AppendFrom(" t_dokumentypozycje ");
            qb.AppendJoin(" JOIN t_stawkivat ON t_stawkivat.sta_id = t_dokumentypozycje.dop_idstawkivat");
            // Positions with a zero or negative gross price are left out of every sum, including
            // the original amounts.
            qb.AppendWhere(" t_dokumentypozycje.dop_cenabrutto > 0::numeric AND dop_iddokumentu = :IdDokumentu");
            // Grouping by document and rate gives one row per VAT rate. The rate's value and name
            // are part of the group, so they can be selected and used inside the formulas.
            qb.AppendGroupBy(" t_dokumentypozycje.dop_iddokumentu, t_stawkivat.sta_id, t_stawkivat.sta_wartosc, t_stawkivat.sta_nazwa");
            qb.AppendOrderBy(" t_dokumentypozycje.dop_iddokumentu, t_stawkivat.sta_id");

            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(idDokumentu));

            string query = qb.GetQuery();
            // The dataset table name must match the Contains and Rows lookups below; a missing
            // table leaves the list empty.
            DataSet ds = (DataSet)iDB.instance.Query(query, "DokumentyStawkiVAT").Result;
            if (ds.Tables.Contains("DokumentyStawkiVAT"))
            {
                foreach (DataRow row in ds.Tables["DokumentyStawkiVAT"].Rows)
                {
                    DokumentStawkaVatKwota dksvk = new DokumentStawkaVatKwota(row);
                    result.Add(dksvk);
                }
            }
            return result;
        }
        /// <summary>
        /// Runs the same query as GetDataForKorekta, except that the corrected amounts multiply the
        /// gross price by dop_zwrot instead of dop_aktilosc. For example, price 12.30 with
        /// dop_zwrot 2 at rate 23 gives corrected gross 24.60, VAT round(565.8 / 123, 2) = 4.60 and
        /// net 20.00.
        /// </summary>
        public static BindingList<DokumentStawkaVatKwota> GetDataForParagonZwrotu(int idDokumentu)
        {
            BindingList<DokumentStawkaVatKwota> result = new BindingList<DokumentStawkaVatKwota>();
            DBQueryBuilder qb = new DBQueryBuilder();

            qb.AppendSelect(@"
                t_dokumentypozycje.dop_iddokumentu, 
                t_stawkivat.sta_id,
                t_stawkivat.sta_wartosc, 
                t_stawkivat.sta_nazwa,
                COALESCE(sum(t_dokumentypozycje.dop_wartoscbrutto ), 0::numeric) AS wartoscbrutto,
                COALESCE(round(sum(t_dokumentypozycje.dop_wartoscbrutto) *   t_stawkivat.sta_wartosc::numeric / (100 +    t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS wartoscvat,
                COALESCE(sum(t_dokumentypozycje.dop_wartoscbrutto) - round(sum(t_dokumentypozycje.dop_wartoscbrutto) *  t_stawkivat.sta_wartosc::numeric / (100 + t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS wartoscnetto,
                COALESCE(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot), 0::numeric) AS korektawartoscbrutto,
                COALESCE(round(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot) *   t_stawkivat.sta_wartosc::numeric / (100 +    t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS korektawartoscvat,
                COALESCE(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot) - round(sum(t_dokumentypozycje.dop_cenabrutto * t_dokumentypozycje.dop_zwrot) *  t_stawkivat.sta_wartosc::numeric / (100 + t_stawkivat.sta_wartosc)::numeric, 2), 0::numeric) AS korektawartoscnetto
                ");
            qb.AppendFrom(" t_dokumentypozycje ");
            qb.AppendJoin(" JOIN t_stawkivat ON t_stawkivat.sta_id = t_dokumentypozycje.dop_idstawkivat");
            // The same positive-price filter as in GetDataForKorekta applies, so positions priced
            // at zero contribute to neither the original nor the corrected amounts.
            qb.AppendWhere(" t_dokumentypozycje.dop_cenabrutto > 0::numeric AND dop_iddokumentu = :IdDokumentu");
            qb.AppendGroupBy(" t_dokumentypozycje.dop_iddokumentu, t_stawkivat.sta_id, t_stawkivat.sta_wartosc, t_stawkivat.sta_nazwa");
            qb.AppendOrderBy(" t_dokumentypozycje.dop_iddokumentu, t_stawkivat.sta_id");

            qb.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(idDokumentu));

            string query = qb.GetQuery();
            DataSet ds = (DataSet)iDB.instance.Query(query, "DokumentyStawkiVAT").Result;
            if (ds.Tables.Contains("DokumentyStawkiVAT"))
            {
                foreach (DataRow row in ds.Tables["DokumentyStawkiVAT"].Rows)
                {
                    DokumentStawkaVatKwota dksvk = new DokumentStawkaVatKwota(row);
                    result.Add(dksvk);
                }
            }
            return result;
        }
        #endregion

    }
}
