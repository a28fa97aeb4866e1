/*
 * Specialises Kontrahent for participants, the contractors whose type list contains 8. Most
 * lookups go through GetData, which forces the Typ filter to 8 before handing it to
 * Kontrahent.GetDataRowCollection. It wraps each returned row in a Uczestnik and checks the
 * cancellation token as it goes. GetDataByIdDanych instead reads a single row through Kontrahent
 * directly. ToString and MatchStrings describe a participant by surname.
 */
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;

namespace AlraRel.iKSORIS.Common.Kontrahenci
{
    /// <summary>
    /// Uczestnik (Kontrahent o typie 8)    
    /// </summary>
    public class Uczestnik : Kontrahent
    {
        public Uczestnik()
        {
            // New participants start with Rodzaj 1 and a type list holding only 8, the same type
            // GetData filters on.
            this.Rodzaj = 1;
            this.Typ = new List<Int32>                      //Uczestnik
            {
                8
            };
        }

        /// <summary>
        /// Funkcja do konwersji Kontrahent na Uczestnik
        /// </summary>
        public Uczestnik(Kontrahent kontrahent)
            : base(kontrahent)
        {
        }        

        /// <summary>
        /// Funkcja do tworzenia uczestnika z DataRow
        /// </summary>
        public Uczestnik(DataRow row, string prefix = "")
            : base(row, prefix)
        {
        }

        public bool? CBDK { get; set; }

        /// <summary>
        /// Uczestnik czeka na CBDK
        /// </summary>
        public bool CBDKWait { get; set; } = false;

        public static List<Uczestnik> GetData(DBFilterData filter)
        {
            return GetData(filter, CancellationToken.None);
        }
        public static List<Uczestnik> GetData(DBFilterData filter, CancellationToken token)
        {
            List<Uczestnik> uczestnicy = new List<Uczestnik>();

            // Writes into the caller's filter object, so that filter carries Typ = 8 after the
            // call and any Typ the caller set is replaced.
            filter["Typ"] = 8;
            DataRowCollection rows = Kontrahent.GetDataRowCollection(filter, token);

            // A null row collection is treated as no results rather than an error.
            if (rows == null)
                return uczestnicy;

            foreach (DataRow row in rows)
            {
                // Checked for each row so a long result can be abandoned midway; cancellation
                // surfaces as OperationCanceledException, never as a partial list.
                token.ThrowIfCancellationRequested();

                Uczestnik kontrahent = new Uczestnik(row);
                uczestnicy.Add(kontrahent);
            }

            token.ThrowIfCancellationRequested();

            return uczestnicy;
        }

          public static Uczestnik GetDataById(Int32 idKontrahenta)
          {
              DBFilterData filter = new DBFilterData();
              filter.AddValue("Id", idKontrahenta);

              List<Uczestnik> data = GetData(filter);

              // Null unless exactly one participant matches the id.
              if (data.Count == 1)
                  return data[0];

              return null;
          }

        public static Uczestnik GetDataByPesel(string pesel)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Pesel", pesel);

            List<Uczestnik> data = GetData(filter);

            // If several participants share the PESEL, the first row returned is used.
            if (data.Count > 0)
                return data[0];

            return null;
        }

        /// <summary>
        /// Funkcja pozwala pobrać dane o kontrahencie w postaci DataRow z bazy danych według id danych
        /// </summary>
        /// <param name="idDanych">Id danych</param>
        public static Uczestnik GetDataByIdDanych(Int32 idDanych)
        {
            // This path does not add the Typ = 8 condition; the row is wrapped as returned.
            DataRow row = Kontrahent.GetDataByIdDanychDataRow(idDanych);
            if (row != null)
            {
                Uczestnik o = new Uczestnik(row);
                return o;
            }
            return null;
        }

        public string[] MatchStrings
        {
            get { return new string[] { this.Nazwisko }; }
        }

        public override string ToString()
        {
            // A PESEL of only spaces counts as absent; e.g. surname Nazwisko, first name Imie and
            // PESEL 123 give "Nazwisko Imie (123)".
            if (this.Pesel != null && this.Pesel.Trim().Length > 0)
                return this.Nazwisko + " " + this.Imie + " (" + this.Pesel + ")";
            else
                return this.Nazwisko + " " + this.Imie;
        }
    }
}
