using System;
using System.Collections.Generic;
using System.Data;
using AlraRel.Tools.Common;
using AlraRel.Tools.Forms;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.IKSORIS.Printers;


namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Equality and hashing use only Id, so two instances read at different times count as the same
    /// method even if their other fields differ.
    /// </summary>
    [Serializable]
	public class FormaPlatnosci : BaseObject, IComboBoxItemFactory, IFormaPlatnosci
	{
		#region Statyczne

		#region Formy platności używane przez system

		/// <summary>
		/// Lista obsługiwanych przez system typów płatności
		/// </summary>
		private static readonly int[] OBSLUGIWANE_TYPY = new int[] { 1,	//Gotówka            
    2,  //Karta           
    3,  //Business Card       
    4,  //Gift Card           
    7
};

		/// <summary>
		/// Lista typów płatności używanych system (cache)
		/// </summary>
		private static FormaPlatnosciCollection _ObslugiwaneTypy = null;

		/// <summary>
		/// Lista typów płatności które użytkownik może wybrać w oknie płatności, poprzedzający drukowanie dokumentu (cache)
		/// </summary>
		private static FormaPlatnosciCollection _WybieralneTypy = null;

		/// <summary>
		/// Lista wszystkich typów płatności dostępnych np dla całości dokumentu (cache)
		/// </summary>
		private static FormaPlatnosciCollection _DostepneTypy = null;

		/// <summary>
		/// Lista wszystkich dostępnych typów
		/// </summary>
		private static FormaPlatnosciCollection _Wszystkie = null;

		/// <summary>
		/// Dostępność dokumentu magazynowego (cache)
		/// </summary>
		public static bool? _DokumentMagazynowyDostepny = null;

		/// <summary>
		/// Dostępność rachunku (cache)
		/// </summary>
		public static bool? _RachunekDostepny = null;

		/// <summary>
		/// Zwraca <see langword="true"/> jeżeli dostępny jest dokument magazynowy
		/// </summary>
		public static bool DokumentMagazynowyDostepny
        {
            // The result is computed on the first read and cached for the life of the process;
            // resetting _DokumentMagazynowyDostepny to null forces a new query.
            get
            {
                if (!_DokumentMagazynowyDostepny.HasValue)
                {
                    FormaPlatnosciCollection formPlatnosci = FormaPlatnosci.GetData(new DBFilterData() {
                    { "Id", 8},
                    { "Dostepnosc", Dostepnosc.Aktualna.Id}
                });
                    // The flag is true only when exactly one row matches, meaning method 8 exists
                    // and is allowed in the current availability.
                    _DokumentMagazynowyDostepny = (formPlatnosci.Count == 1);
                }
                return _DokumentMagazynowyDostepny.Value;
            }
        }

        /// <summary>
        /// Zwraca <see langword="true"/> jeżeli dostępny jest rachunek
        /// </summary>
        public static bool RachunekDostepny
        {
            get
            {
                if (!_RachunekDostepny.HasValue)
                {
                    FormaPlatnosciCollection formPlatnosci = FormaPlatnosci.GetData(new DBFilterData {
                    { "Id", 10},
                    { "Dostepnosc", Dostepnosc.Aktualna.Id}
                });
                    // Same rule as above, applied to method 10.
                    _RachunekDostepny = (formPlatnosci.Count == 1);
                }
                return _RachunekDostepny.Value;
            }
        }
        #endregion

        #endregion
        #region Konstruktory
        /// <summary>
        /// Konstruktor obiektu iKSORIS.Dokumenty.FormaPlatnosci. Wywoływany z poziomu metody GetData tej klasy
        /// </summary>
        /// <param name="row">Wiersz danych z bazy</param>
        public FormaPlatnosci(DataRow row)
        {
            //Przypisanie wartości do pól
            this.Id = DBHelper.GetIntVal("dof_id", row); ;
            this.Nazwa = DBHelper.GetStringVal("dof_nazwa", row);
            this.EtykietaWKasie = DBHelper.GetStringVal("dof_etykieta_w_kasie", row);
            this.OtwieranieSzuflady = DBHelper.GetBoolVal("dof_otwieranieszuflady", row);
            // A copy is made, so changing this list does not alter the array that was read.
            this.DostepneFormyZwrotu = new List<int>(DBHelper.GetIntArrayVal("dof_dostepneformyzwrotu", row));

            this.InneFormyZwrotu = DBHelper.GetBoolVal("dof_inneformyzwrotu", row);
            this.Systemowa = DBHelper.GetBoolVal("dof_systemowa", row);

            this.NazwaNaParagonie = DBHelper.GetStringVal("dof_nazwanaparagonie", row);
            this.CzySplata = DBHelper.GetBoolVal("dof_czysplata", row);
            this.CzyKontoBankowe = DBHelper.GetBoolVal("dof_czykontobankowe", row);
            this.CzyOpisTransakcji = DBHelper.GetBoolVal("dof_czyopistransakcji", row);
            this.CzyGotowka = DBHelper.GetBoolVal("dof_czygotowka", row);
            this.TerminPlatnosci = DBHelper.GetIntVal("dof_terminplatnosci", row);
            this.TerminPlatnosciMaks = DBHelper.GetIntVal("dof_terminplatnoscimaks", row);
            this.Wybieralna = DBHelper.GetBoolVal("dof_wybieralna", row);
            this.NazwaNaDokumencie = DBHelper.GetStringVal("dof_nazwanadokumencie", row);
            this.UwagiNaDokumencie = DBHelper.GetStringVal("dof_uwaginadokumencie", row);
            this.Dokument_Etykieta_DoZaplaty_Sprzedaz = DBHelper.GetStringVal("dof_dokument_etykieta_dozaplaty_sprzedaz", row);
            this.Dokument_Etykieta_DoZaplaty_Zwrot = DBHelper.GetStringVal("dof_dokument_etykieta_dozaplaty_zwrot", row);
            this.IdZewnetrzne = DBHelper.GetStringVal("dof_idzewnetrzne", row);
            this.ZmianaDatySplaty = DBHelper.GetIntVal("dof_zmianadatysplaty", row);
            this.EDokumenty = DBHelper.GetIntVal("dof_edokumenty", row);
            this.TypNaParagonie = (FiscalFormyPlatnosci)DBHelper.GetIntVal("dof_typnaparagonie", row);
            // If no fiscal type is stored, methods 1 to 4 fall back to fixed receipt types; any
            // other id keeps Undefined.
            if (this.TypNaParagonie == FiscalFormyPlatnosci.Undefined)
            {
                switch (this.Id)
                {
                    case 1:
                        this.TypNaParagonie = FiscalFormyPlatnosci.Gotowka;
                        break;
                    case 2:
                        this.TypNaParagonie = FiscalFormyPlatnosci.Karta;
                        break;
                    case 3:
                        this.TypNaParagonie = FiscalFormyPlatnosci.BusinessCard;
                        break;
                    case 4:
                        this.TypNaParagonie = FiscalFormyPlatnosci.GiftCard;
                        break;
                }
            }
        }

        #endregion

        #region Właściwości
        /// <summary>
        /// Typ płatności na paragonie fiskalnym
        /// </summary>
        public FiscalFormyPlatnosci TypNaParagonie { get; set; }
        /// <summary>
        /// Tekst opisujący sposób płatności
        /// </summary>
        public string NazwaNaParagonie { get; set; }
        /// <summary>
        /// Czy forma płatności to Splata
        /// </summary>
        public bool CzySplata { get; set; }
        /// <summary>
        /// Czy forma płatności to Konto bankowe
        /// </summary>
        public bool CzyKontoBankowe { get; set; }

        /// <summary>
        /// Czy forma płatności ma opis transakcji
        /// </summary>
        public bool CzyOpisTransakcji { get; set; }

        /// <summary>
        /// Czy forma płatności to gotówka
        /// </summary>
        public bool CzyGotowka { get; set; }
        /// <summary>
        /// Termin płatności w dniach
        /// </summary>
        public Int32 TerminPlatnosci { get; set; }
        /// <summary>
        /// Czy można ustalić metodę na etapie wydruku
        /// </summary>
        public bool Wybieralna { get; set; }

        private string _NazwaNaDokumencie;
        /// <summary>
        /// Nazwa forma płatności na dokumencie
        /// </summary>
        public string NazwaNaDokumencie
        {
            get
            {
                // A null or empty value falls back to Nazwa.
                if (String.IsNullOrEmpty(_NazwaNaDokumencie))
                {
                    return Nazwa;
                }
                else
                {
                    return _NazwaNaDokumencie;
                }
            }
            set { _NazwaNaDokumencie = value; }
        }

        private string _IdZewnetrzne;
        /// <summary>
        /// Identyfikator dla usług zewnetrznych - jedli tekst jest pusty, zwraca Id jako string
        /// </summary>
        public string IdZewnetrzne
        {
            get
            {
                // A null or empty value falls back to Id as text, e.g. Id 3 gives "3".
                if (String.IsNullOrEmpty(_IdZewnetrzne))
                {
                    return Id.ToString();
                }
                else
                {
                    return _IdZewnetrzne;
                }
            }
            set { _IdZewnetrzne = value; }
        }
        /// <summary>
        /// Uwagi do termniu płatności drukowane na dokumencie
        /// </summary>
        public string UwagiNaDokumencie { get; set; }
        /// <summary>
        /// Tekst dla ceny sprzedaży wpolu do zaplaty w dokumentach (zastepuje "Pozostało do zaplaty")
        /// </summary>
        public string Dokument_Etykieta_DoZaplaty_Sprzedaz { get; set; }
        /// <summary>
        /// Tekst dla ceny zwrotu wpolu do zaplaty w dokumentach (zastepuje "Pozostało do zaplaty")
        /// </summary>
        public string Dokument_Etykieta_DoZaplaty_Zwrot { get; set; }

        private string _EtykietaWKasie = "";
        /// <summary>
        /// Etykieta, która widoczna jet w kasie, jeżeli nie ustawiona to używana jest nazwa
        /// </summary>
        public string EtykietaWKasie
        {
            get
            {
                // Assigning null here makes this getter throw, because Length is read on a null
                // value; empty falls back to Nazwa.
                if (_EtykietaWKasie.Length > 0) return _EtykietaWKasie;
                else return Nazwa;
            }
            set { _EtykietaWKasie = value; }
        }

        /// <summary>
        /// Czy należy otwierać szufladę przy tej formie płatności
        /// </summary>
        public bool OtwieranieSzuflady { get; set; }

        /// <summary>
        /// Lista identyfikatorów form zwrotu dostępnych dla tej formy płatności
        /// </summary>
        public List<int> DostepneFormyZwrotu { get; set; }

        /// <summary>
        /// Czy dostępne są inne formy zwrotu
        /// </summary>
        public bool InneFormyZwrotu { get; set; } = true;

        /// <summary>
        /// Czy forma płatności jest systemowa
        /// </summary>
        public bool Systemowa { get; set; } = true;

        /// <summary>
        /// Najpóźniejszy termin płatnośc w dniach od wystawienia dokumentu
        /// </summary>
        public int TerminPlatnosciMaks { get; set; } = 14;

        public int ZmianaDatySplaty { get; set; }
        public int EDokumenty { get; set; }
        #endregion
        /// <summary>
        /// Metoda pobiera żądaną treść z bazy
        /// </summary>
        /// <param name="filter">kryteria selekcji</param>
        /// <returns></returns>
        public static FormaPlatnosciCollection GetData(DBFilterData filter)
        {
            FormaPlatnosciCollection result = new FormaPlatnosciCollection();
            //Konstruowanie zapytania
            DBQueryBuilder qbuilder = new DBQueryBuilder();
            qbuilder.AppendFrom("t_dokumentyformyplatnosci");
            qbuilder.AppendOrderBy("dof_id");

            //Iteracja zestawu wypełniającego filtr zapytania
            foreach (KeyValuePair<string, object> var in filter)
            {
                switch (var.Key)
                {
                    case "Id":
                        // Each filter key adds its own condition, so several keys narrow the
                        // result together.
                        qbuilder.AppendWhere(" dof_id = :Id ");
                        qbuilder.SetParamValue("Id", DBHelper.ParseIdToDB(var.Value));
                        break;
                    //Typy dokumenów
                    case "IdArray":
                        // Matches any id found in the array parameter.
                        qbuilder.AppendWhere(" dof_id =ANY( :Typy )");
                        qbuilder.SetParamValue("Typy", DBHelper.ParseIntArrayToDB(var.Value));
                        break;
                    case "Dostepnosc":
                        // The availability id must appear in the dof_dostepnosci array column.
                        qbuilder.AppendWhere(" :IdDostepnosci =ANY(dof_dostepnosci)");
                        qbuilder.SetParamValue("IdDostepnosci", DBHelper.ParseIntToDB(var.Value));
                        break;
                    case "Wybieralna":
                        qbuilder.AppendWhere(" dof_wybieralna = :Wybieralna");
                        qbuilder.SetParamValue("Wybieralna", DBHelper.ParseBoolToDB(var.Value));
                        break;
                    case "Splata":
                        qbuilder.AppendWhere(" dof_czysplata = :Splata");
                        qbuilder.SetParamValue("Splata", DBHelper.ParseBoolToDB(var.Value));
                        break;

                }
            }

            string query = qbuilder.GetQuery();

            //Wykonanie zapytania
            DataSet dataset = (DataSet)iDB.instance.Query(query, "FormyPlatnosci").Result;
            //Sprawdzenie czy w zestawie znajduje się tabela
            if (dataset.Tables.Contains("FormyPlatnosci"))
            {
                //Iteracja zbioru uzyskanego dla zapytania
                foreach (DataRow row in dataset.Tables["FormyPlatnosci"].Rows)
                {
                    FormaPlatnosci obj = new FormaPlatnosci(row);
                    result.Add(obj);
                }
            }

            return result;
        }

        public static FormaPlatnosci GetDataById(int id)
        {
            // Reads from the cached full list, so a method added to the database after the first
            // load is not found; an unknown id goes through GetById on that list.
            return FormaPlatnosci.GetWszystkie().GetById(id);
        }
        /// <summary>
        /// Pobranie typów płatności obsługiwanych przez system
        /// </summary>
        /// <returns></returns>
        public static FormaPlatnosciCollection GetObslugiwaneTypy()
        {
            // Cached after the first load; while there is no database instance, an empty, uncached
            // collection is returned, so a later call still loads the data.
            if (_ObslugiwaneTypy == null)
            {
                if (iDB.instance == null)
                {
                    return new FormaPlatnosciCollection();
                }
                DBFilterData filtr = new DBFilterData() {
                {"IdArray", OBSLUGIWANE_TYPY } };
                _ObslugiwaneTypy = FormaPlatnosci.GetData(filtr);
            }
            return _ObslugiwaneTypy;
        }

        /// <summary>
        /// Pobranie dostępnych typów płatności, które można wybrać przed wydrukiem
        /// </summary>
        /// <returns></returns>
        public static FormaPlatnosciCollection GetWybieralneTypy()
        {
            if (_WybieralneTypy == null)
            {
                if (iDB.instance == null)
                {
                    return new FormaPlatnosciCollection();
                }

                DBFilterData filtr = new DBFilterData() {
                {"Wybieralna", true},
                {"Dostepnosc", Dostepnosc.Aktualna.Id} };

                _WybieralneTypy = FormaPlatnosci.GetData(filtr);
            }
            // Callers get a copy, so changing the result does not affect the cache.
            return new FormaPlatnosciCollection(_WybieralneTypy);
        }

        /// <summary>
        /// Pobranie typów płatności dostępnych w aktualnej dostępności
        /// </summary>
        /// <returns></returns>
        public static FormaPlatnosciCollection GetDostepneTypy()
        {
            if (_DostepneTypy == null)
            {
                if (iDB.instance == null)
                {
                    return new FormaPlatnosciCollection();
                }
                // The availability id is read once and cached; if Dostepnosc.Aktualna changes
                // later, the cached list still reflects the old availability.
                DBFilterData filtr = new DBFilterData() { { "Dostepnosc", Dostepnosc.Aktualna.Id } };
                _DostepneTypy = FormaPlatnosci.GetData(filtr);
            }

            return new FormaPlatnosciCollection(_DostepneTypy);
        }

        /// <summary>
        /// Pobranie dostępnych typów płatności
        /// </summary>
        /// <returns></returns>
        public static FormaPlatnosciCollection GetWszystkie()
        {
            if (_Wszystkie == null)
            {
                if (iDB.instance == null)
                {
                    return new FormaPlatnosciCollection();
                }
                _Wszystkie = FormaPlatnosci.GetData(new DBFilterData() { });
            }

            // The cached collection itself is returned, so changes made by a caller affect every
            // later call.
            return _Wszystkie;
        }

       

        #region IComboBoxItemFactory Members
        public ComboBoxItem GetComboBoxItem()
        {
            return new ComboBoxItem(this.Nazwa, this.Id);
        }
        #endregion

        //Funkcje przeciążone
        #region Przeciążenia

        /// <summary>
        /// Przeciążony Equals: klasa iKSORIS.Dokumenty.FormaPlatnosci
        /// </summary>
        /// <param name="obj">Obiekt równania</param>
        /// <returns>Wartość czy identyfikatory są takie same dla obu obiektów</returns>
        public override bool Equals(object obj)
        {
            FormaPlatnosci other = obj as FormaPlatnosci;
            if (other != null)
            {
                return this.Id.Equals(other.Id);
            }
            return false;
        }

        /// <summary>
        /// Przeciążony HashCode dla iKSORIS.Dokumenty.FormaPlatnosci
        /// </summary>
        /// <returns>Wartość zwracana przez tą samą metodę dla Id</returns>
        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }

        /// <summary>
        /// Przeciążony ToString() dla iKSORIS.Dokumenty.FormaPlatnosci
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Nazwa;
        }

        #endregion
    }
}
