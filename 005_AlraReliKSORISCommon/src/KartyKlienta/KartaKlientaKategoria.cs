using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlraRel.Tools.Common;
using AlraRel.Tools.Structures;
using AlraRel.iKSORIS.Common.KartyKlienta.Kategoria;
using AlraRel.iKSORIS.Common.PolaDodatkowe;

namespace AlraRel.iKSORIS.Common.KartyKlienta
{
    /// <summary>
    /// Kategoria karty klienta
    /// </summary>
    public class KartaKlientaKategoria : BaseObject
    {
        /// <summary>
        /// These counts set how many label slots LoadFieldsLabels reads from the settings.
        /// </summary>
        public const int STRING_FIELD_COUNT = 5;
        public const int TEXT_FIELD_COUNT = 3;
        public const int CHECKBOX_FIELD_COUNT = 3;
        /// <summary>
        /// The label dictionaries are static and shared by all instances; they stay empty until
        /// LoadFieldsLabels runs.
        /// </summary>
        private static Dictionary<int, string> _StringFieldsLabels = new Dictionary<int, string>();
        private static Dictionary<int, string> _TextFieldsLabels = new Dictionary<int, string>();
        private static Dictionary<int, string> _CheckBoxFieldsLabels = new Dictionary<int, string>();

        /// <summary>
        /// Kolekcja KartyKlientaKategoria
        /// </summary>
        private static KategoriaKartyKlientaCollection _KategoriaKartyKlientaCollection;

        /// <summary>
        /// Loaded once from the database on first access and cached for the process, so later
        /// changes to categories are not seen; the null check is not synchronised between threads.
        /// </summary>
        public static KategoriaKartyKlientaCollection KategoriaKartyKlientaCollection
        {
            get
            {
                if (_KategoriaKartyKlientaCollection == null)
                {
                    _KategoriaKartyKlientaCollection = KartaKlientaKategoria.GetData();
                }
                return _KategoriaKartyKlientaCollection;
            }
        }

        /// <summary>
        /// Wczytuje dodatkowe etykiety
        /// </summary>
        public static void LoadFieldsLabels()
        {
            for (int i = 1; i <= STRING_FIELD_COUNT; i++)
            {
                // For example, i = 2 reads the XPath option etykieta[@name='string2'], with an
                // empty string as the default.
                _StringFieldsLabels.Add(i, UstawieniaXml.GetStringOption(
                    "/obiekty/kategoriakartyklienta/pola-dodatkowe/etykieta[@name='string" + i.ToString() + "']", ""
                ));
            }
            for (int i = 1; i <= TEXT_FIELD_COUNT; i++)
            {
                _TextFieldsLabels.Add(i, UstawieniaXml.GetStringOption(
                    "/obiekty/kategoriakartyklienta/pola-dodatkowe/etykieta[@name='text" + i.ToString() + "']", ""
                ));
            }
            for (int i = 1; i <= CHECKBOX_FIELD_COUNT; i++)
            {
                _CheckBoxFieldsLabels.Add(i, UstawieniaXml.GetStringOption(
                    "/obiekty/kategoriakartyklienta/pola-dodatkowe/etykieta[@name='checkbox" + i.ToString() + "']", ""
                ));
            }
        }

        /// <summary>
        /// Zwraca etykietę dla pola string
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static string GetStringFieldLabel(int i)
        {
            // Indexes are 1-based; 0 or any index past the count gives an empty string instead of
            // throwing.
            if (_StringFieldsLabels.ContainsKey(i))
            {
                return _StringFieldsLabels[i];
            }
            return "";
        }

        /// <summary>
        /// Zwraca etykietę dla pola text
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static string GetTextFieldLabel(int i)
        {
            if (_TextFieldsLabels.ContainsKey(i))
            {
                return _TextFieldsLabels[i];
            }
            return "";
        }

        /// <summary>
        /// Zwraca etykietę dla pola z checkboxem
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static string GetCheckBoxFieldLabel(int i)
        {
            if (_CheckBoxFieldsLabels.ContainsKey(i))
            {
                return _CheckBoxFieldsLabels[i];
            }
            return "";
        }

        public bool Aktywna { get; set; }
        /// <summary>
        /// Nazwa kategorii
        /// </summary>
        public string NazwaNaDokumencie { get; set; }
        /// <summary>
        /// Nazwa kategorii
        /// </summary>
        public string NazwaDlaKlienta { get; set; }
        /// <summary>
        /// Czy rabatowa
        /// </summary>
        public bool IsRabatowa { get; set; }
        /// <summary>
        /// Czy punktowana
        /// </summary>
        public bool IsPunktowa { get; set; }
        /// <summary>
        /// Czy przedpłacona
        /// </summary>
        public bool IsPrzedplacona
        {
            // True when at least one of the two prepaid flags is set; it has no setter of its own.
            get => IsPrzedplaconaSpv || IsPrzedplaconaMpv;
        }
        /// <summary>
        /// Czy przedpłacona po wjeździe
        /// </summary>
        public bool IsPrzedplaconaMpv { get; set; }
        /// <summary>
        /// Czy przedpłacona po wyjeździe
        /// </summary>
        public bool IsPrzedplaconaSpv { get; set; }
        /// <summary>
        /// Kategorie zasilen karty
        /// </summary>
        public int[] KategorieZasilenIds { get; set; }
        /// <summary>
        /// Obsługa kontrahenta
        /// </summary>
        public int ObslugaKontrahenta { get; set; }
        /// <summary>
        /// Czy portmonetka?
        /// Portmonetki tworzy sie automatycznie i nie są ujawniane w aplikacji.
        /// </summary>
        public bool IsPortmonetka { get; set; }
        /// <summary>
        /// Identyfikator zewnętrzny, jeżeli karta tej kategorii posiada go, on ma pierwszeństwo
        /// </summary>
        public string IdZewnetrzne { get; set; }
        /// <summary>
        /// Maska walidacji numeru zewnętrznego, jeżeli niepusta kod kreskowy oraz transponder korzysta z tej maski zamiast swojej własnej
        /// </summary>
        public string MaskaNumeruZewnetrznego { get; set; }
        /// <summary>
        /// Schemat kodownia kodu kreskowego lub transpondera, wpływa na wywołanie komunikacji z czytnikiem
        /// </summary>
        public int IdSchematuKodowaniaTransponderow { get; set; }
        public KategoriaKartyKlienta_Typ Typ { get; set; }
        public KategoriaKartyKlienta_Waznosc Waznosc { get; set; }
        public int WaznoscLiczbaDni { get; set; }
        /// <summary>
        /// Pola dodatkowe typu tekstowe
        /// </summary>
        public AdditionalField TextFields { get; set; }
        /// <summary>
        /// ID wzorca wydruku domyślnego danej kategorii karty
        /// </summary>
        public int IdWzorcaWydruku { get; set; }
        /// <summary>
        /// Liczba punktów na karcie przy jej tworzeniu
        /// </summary>
        public int PunktyNaStart { get; set; }
        /// <summary>
        /// Identyfikator statusu domyślnego, w przypadku gdy jest to odpowiedzialność praconika obsługującego wprowadzanie będzie pusta wartość
        /// </summary>
        public int IdStatusuDomyslnego { get; set; }
        public DateTime DataWprowadzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public KartaKlientaKategoria()
        {
        }

        /// <summary>
        /// Konstruktor 
        /// </summary>
        /// <param name="row"></param>
        public KartaKlientaKategoria(DataRow row)
        {
            // Typ and Waznosc fall back to Id 1 when their column is missing from the row.
            this.Typ = new KategoriaKartyKlienta_Typ(row);
            this.Waznosc = new KategoriaKartyKlienta_Waznosc(row);

            this.Id = DBHelper.GetIntVal("kkk_id", row);
            this.Aktywna = DBHelper.GetBoolVal("kkk_aktywna", row);
            this.Nazwa = DBHelper.GetStringVal("kkk_nazwa", row);
            this.NazwaNaDokumencie = DBHelper.GetStringVal("kkk_nazwanadokumencie", row);
            this.NazwaDlaKlienta = DBHelper.GetStringVal("kkk_nazwadlaklienta", row);
            this.IsRabatowa = DBHelper.GetBoolVal("kkk_rabatowa", row);
            this.IsPunktowa = DBHelper.GetBoolVal("kkk_punktowa", row);
            this.ObslugaKontrahenta = DBHelper.GetIntVal("kkk_obslugakontrahenta", row);
            this.IsPortmonetka = DBHelper.GetBoolVal("kkk_portmonetka", row);
            this.IdZewnetrzne = DBHelper.GetStringVal("kkk_idzewnetrzne", row);
            this.WaznoscLiczbaDni = DBHelper.GetIntVal("kkk_waznoscliczbadni", row);
            this.IdWzorcaWydruku = DBHelper.GetIntVal("kkk_idwzorcawydruku", row);
            this.PunktyNaStart = DBHelper.GetIntVal("kkk_punktynastart", row);
            this.DataWprowadzenia = DBHelper.GetDateTimeVal("kkk_datawprowadzenia", row);
            this.DataModyfikacji = DBHelper.GetDateTimeVal("kkk_datamodyfikacji", row);
            this.MaskaNumeruZewnetrznego = DBHelper.GetStringVal("kkk_maskanumeruzewnetrznego", row);
            this.IdSchematuKodowaniaTransponderow = DBHelper.GetIntVal("kkk_idschematukodowaniatransponderow", row);
            this.IdStatusuDomyslnego = DBHelper.GetIntVal("kkk_idstatusudomyslnego", row);
            this.PolaDodatkowe = new PolaDodatkoweWartosci(DBHelper.GetStringVal("kkk_poladodatkowe", row), KARTOTEKA_ENUM.KATEGORIEKARTKLIENTA);
            // The field counts passed here are literals; keep them equal to STRING_FIELD_COUNT,
            // TEXT_FIELD_COUNT and CHECKBOX_FIELD_COUNT.
            this.StringField = new AdditionalField("kkk_string", 5, row);
            this.TextFields = new AdditionalField("kkk_text", 3, row);
            this.CheckBoxField = new AdditionalBoolField("kkk_checkbox", 3, row);
            this.IsPrzedplaconaMpv = DBHelper.GetBoolVal("kkk_przedplaconampv", row);
            this.IsPrzedplaconaSpv = DBHelper.GetBoolVal("kkk_przedplaconaspv", row);
            this.KategorieZasilenIds = DBHelper.GetIntArrayVal("kkk_kategoriezasilen", row);
        }

        /// <summary>
        /// Zwraca wygenerowaną kolekcję KartyKlientaKategoria na podstawie zapytania w bazie
        /// </summary>
        /// <returns></returns>
        public static KategoriaKartyKlientaCollection GetData()
        {
            // An empty filter returns every category, active and inactive.
            return GetData(new DBFilterData());
        }

        /// <summary>
        /// Zwraca wygenerowaną kolekcję KartyKlientaKategoria na podstawie zapytania w bazie
        /// </summary>
        /// <param name="filter">Filtr</param>
        /// <returns></returns>
        public static KategoriaKartyKlientaCollection GetData(DBFilterData filter)
        {
            KategoriaKartyKlientaCollection kkk = new KategoriaKartyKlientaCollection();

            DBQueryBuilder sel = new DBQueryBuilder();
            sel.AppendFrom("t_kartyklientakategorie");
            // Sorting by id after the name keeps the order stable when names repeat.
            sel.AppendOrderBy("kkk_nazwa,kkk_id");

            foreach (KeyValuePair<string, object> e in filter)
            {
                switch (e.Key)
                {
                    case "Aktywna":
                        // Only the value true adds a condition, limiting the result to active
                        // rows; false or a missing key returns all rows.
                        if ((bool)e.Value)
                        {
                            sel.AppendWhere(" kkk_aktywna = true ");
                        }
                        break;
                    case "PIU_IdUslugi":
                        // tylko wybieramy karty typu 3 - dla karty prowadzonej przez PIU
                        sel.AppendWhere("kkk_typ = 3");
                        sel.AppendWhere("kkk_iduslugipiu = :IdUslugiPiu");
                        sel.SetParamValue("IdUslugiPiu", DBHelper.ParseIdToDB(e.Value));
                        break;
                    case "PIU_IdKategorii":
                        // wybieramy tylko karty przypięte do danej usługi ADP PIU (jeśli podana nie wszystkie)
                        sel.AppendWhere("ARRAY_UPPER(kkk_piu_idkategoriikart,1) IS NULL OR :IdKategoriiPiu =ANY(kkk_piu_idkategoriikart)");
                        sel.SetParamValue("IdKategoriiPiu", DBHelper.ParseIdToDB(e.Value));
                        break;
                }
            }

            DataSet ds = (DataSet)Database.iDB.instance.Query(sel.GetQuery(false), "KategorieKart").Result;
            if (ds.Tables.Contains("KategorieKart"))
            {
                foreach (DataRow row in ds.Tables["KategorieKart"].Rows)
                {
                    KartaKlientaKategoria km = new KartaKlientaKategoria(row);
                    kkk.Add(km);
                }
            }

            return kkk;
        }
    }
}
