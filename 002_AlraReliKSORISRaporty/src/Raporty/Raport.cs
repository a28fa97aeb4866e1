/*
 * Loads the active report definitions once into a static list and turns a report into a printout
 * or chart on demand. Each row names a report class and, optionally, a printout class. Both are
 * found by reflection among the concrete types of this assembly. The class object is created
 * lazily and kept in Klasa until Reset, while a new printout is created for every call. Generation
 * reads filter values, calls PrepareSettings, and then either lets a class implementing
 * IKlasaRaportuOwnGenerate build the report itself, or runs the class's query and passes the
 * DataSet to the printout. RaportGrupa reads the report groups.
 */
using AlraRel.Tools.Common;
using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Raporty.Filters;
using AlraRel.iKSORIS.Raporty.Raporty.Klasy;
using AlraRel.iKSORIS.Raporty.Raporty.Wydruki.Base;
using AlraRel.iKSORIS.Raporty.Wykresy;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Raporty.Raporty
{
    /// <summary>
    /// Raport z tabeli t_raporty. Wiersz podaje nazwę klasy raportu (rap_klasa, pochodna KlasaRaportuBase)
    /// i nazwę klasy wydruku (rap_wydruk, pochodna XR_BaseRaport); obie są tworzone po nazwie.
    /// </summary>
    public class Raport : BaseObject
    {
        /// <summary>
        /// Prefix tried when the stored name is not already a full type name.
        /// </summary>
        private const string KLASY_NAMESPACE = "AlraRel.iKSORIS.Raporty.Raporty.Klasy.";
        private const string WYDRUKI_NAMESPACE = "AlraRel.iKSORIS.Raporty.Raporty.Wydruki.";

        /// <summary>
        /// Shared cache built by GetRaporty and dropped by ClearRaporty. Every caller receives the
        /// same Raport instances.
        /// </summary>
        private static List<Raport> _Raporty;

        public string Opis { get; set; }
        public string OpisHTML { get; set; }
        public int IdGrupy { get; set; }
        public int IdAkcji { get; set; }
        public Akcja Akcja { get; set; }
        public string NazwaKlasy { get; set; }
        public string NazwaWydruku { get; set; }
        public List<string> DomyslneFiltry { get; set; } = new List<string>();
        public RaportyOstatnieFiltry OstatnieFiltry { get; set; }

        /// <summary>
        /// Obiekt klasy raportu (tworzony w Reset)
        /// </summary>
        public KlasaRaportuBase Klasa { get; private set; }

        public Raport(DataRow row)
        {
            Id = DBHelper.GetIntVal("rap_id", row);
            Nazwa = DBHelper.GetStringVal("rap_nazwa", row);
            Opis = DBHelper.GetStringVal("rap_opis", row);
            OpisHTML = DBHelper.GetStringVal("rap_opishtml", row);
            IdGrupy = DBHelper.GetIntVal("rap_idgrupy", row);
            IdAkcji = DBHelper.GetIntVal("rap_idakcji", row);
            NazwaKlasy = DBHelper.GetStringVal("rap_klasa", row);
            NazwaWydruku = DBHelper.GetStringVal("rap_wydruk", row);
            DomyslneFiltry = DBHelper.GetStringArrayVal("rap_domyslnefiltry", row).ToList();
            // Akcja is built from the same row, which the LEFT JOIN on t_akcje fills only when the
            // report has an action.
            if (IdAkcji != 0)
            {
                Akcja = new Akcja(row);
            }

            // Built from the t_raportyfiltry columns of the same row. Id 0 means no saved filter
            // row was joined for the logged-in employee, so the report's default filters are
            // copied instead.
            OstatnieFiltry = new RaportyOstatnieFiltry(row);
            if (OstatnieFiltry.Id == 0)
            {
                // brak zapisanych filtrów - domyślne filtry raportu
                OstatnieFiltry.IdRaportu = Id;
                OstatnieFiltry.IdPracownika = Pracownik.Zalogowany.Id;
                OstatnieFiltry.WlaczoneFiltry = new List<string>(DomyslneFiltry);
            }
        }

        public static void ClearRaporty()
        {
            _Raporty = null;
        }

        /// <summary>
        /// Aktywne raporty z ostatnimi filtrami zalogowanego pracownika; lista jest pamiętana do ClearRaporty.
        /// </summary>
        public static List<Raport> GetRaporty()
        {
            // The query runs only on the first call or after ClearRaporty. An empty result is
            // cached as well, so the empty list comes back until the cache is cleared.
            if (_Raporty == null)
            {
                var qry = new DBQueryBuilder();
                qry.AppendFrom("t_raporty");
                qry.AppendJoin("LEFT JOIN t_akcje ON rap_idakcji = akc_id");
                // The join is limited to the logged-in employee, so the filter columns on each row
                // belong to that employee.
                qry.AppendJoin("LEFT JOIN t_raportyfiltry ON raf_idraportu = rap_id AND raf_idpracownika = :IdPracownika");
                qry.AppendWhere("rap_aktywny = true");
                qry.AppendOrderBy("rap_kolejnosc, rap_nazwa");
                qry.SetParamValue("IdPracownika", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
                var ds = iDB.instance.Query(qry.GetQuery(false), "Raporty").Result as DataSet;

                var raporty = new List<Raport>();
                if (ds.Tables.Contains("Raporty"))
                {
                    foreach (DataRow row in ds.Tables["Raporty"].Rows)
                    {
                        raporty.Add(new Raport(row));
                    }
                }
                _Raporty = raporty;
            }
            return _Raporty;
        }

        public static Raport GetById(int id)
        {
            // Looks only in the cached list of active reports. An inactive or unknown id throws
            // instead of returning null.
            var raport = GetRaporty().FirstOrDefault(r => r.Id == id);
            if (raport == null)
            {
                throw new iKsorisException("Nie znaleziono raportu o identyfikatorze " + id);
            }
            return raport;
        }

        /// <summary>
        /// Raport bez akcji jest dostępny dla każdego; inaczej wymaga uprawnienia do akcji.
        /// </summary>
        public bool HasPermission()
        {
            // A report counts as unrestricted both when it has no action id and when no action row
            // was joined.
            if (IdAkcji == 0 || Akcja == null)
            {
                return true;
            }
            return Pracownik.Zalogowany.HasUprawnienie(Akcja.Kontroler, Akcja.AkcjaNazwa);
        }

        /// <summary>
        /// Tworzy od nowa obiekt klasy raportu (świeże filtry i ustawienia).
        /// </summary>
        public void Reset()
        {
            // Replaces any earlier Klasa, so filters and settings held by the old object are lost.
            Klasa = (KlasaRaportuBase)UtworzObiekt(NazwaKlasy, KLASY_NAMESPACE, typeof(KlasaRaportuBase));
        }

        private KlasaRaportuBase GetKlasa()
        {
            if (Klasa == null)
            {
                Reset();
            }
            return Klasa;
        }

        /// <summary>
        /// Nowy obiekt wydruku raportu albo null, gdy raport nie ma wydruku (klasa sama tworzy wydruk).
        /// </summary>
        private XR_BaseRaport UtworzWydruk(bool? landscape)
        {
            if (string.IsNullOrEmpty(NazwaWydruku))
            {
                return null;
            }
            var wydruk = (XR_BaseRaport)UtworzObiekt(NazwaWydruku, WYDRUKI_NAMESPACE, typeof(XR_BaseRaport));
            // A null value keeps the printout's own orientation.
            if (landscape.HasValue)
            {
                wydruk.Landscape = landscape.Value;
            }
            return wydruk;
        }

        /// <summary>
        /// Szuka typu po pełnej nazwie, po nazwie względem przestrzeni klas, a na końcu po samej nazwie klasy
        /// (ta musi być jednoznaczna).
        /// </summary>
        private static object UtworzObiekt(string nazwa, string przestrzen, Type typBazowy)
        {
            if (string.IsNullOrEmpty(nazwa))
            {
                throw new iKsorisException("Raport nie ma podanej klasy");
            }
            // Only concrete types that can be assigned to the base type are considered.
            var typy = typeof(Raport).Assembly.GetTypes().Where(t => typBazowy.IsAssignableFrom(t) && !t.IsAbstract).ToList();
            // The exact full name is tried first, then the namespace prefix plus the name, so a
            // stored "X" finds "AlraRel.iKSORIS.Raporty.Raporty.Klasy.X".
            var typ = typy.FirstOrDefault(t => t.FullName == nazwa) ?? typy.FirstOrDefault(t => t.FullName == przestrzen + nazwa);
            if (typ == null)
            {
                var poNazwie = typy.Where(t => t.Name == nazwa).ToList();
                // If no type or several types share the short name, typ stays null and the
                // exception below is thrown.
                if (poNazwie.Count == 1)
                {
                    typ = poNazwie[0];
                }
            }
            if (typ == null)
            {
                throw new iKsorisException("Nieznana klasa raportu: " + nazwa);
            }
            // Passing true allows a non-public parameterless constructor.
            return Activator.CreateInstance(typ, true);
        }

        /// <summary>
        /// Filtry klasy raportu i filtry wydruku (pola grupowania, ustawienia wydruku).
        /// </summary>
        public Dictionary<string, FilterInformation> getDostepneFiltry()
        {
            var klasa = GetKlasa();
            // The class's dictionary is copied, so the printout's filters are not added to the
            // class's own collection.
            var filtry = new Dictionary<string, FilterInformation>(klasa.getDostepneFiltry());
            var wydruk = UtworzWydruk(null);
            if (wydruk != null)
            {
                foreach (var item in wydruk.GetDostepneFiltry(klasa))
                {
                    // When keys clash, the class's filter takes precedence over the printout's.
                    if (!filtry.ContainsKey(item.Key))
                    {
                        filtry.Add(item.Key, item.Value);
                    }
                }
                // The printout is created here only to ask for its filters, then disposed at once.
                wydruk.Dispose();
            }
            return filtry;
        }

        public XtraReport Generate()
        {
            return Generate(new Dictionary<string, object>());
        }

        /// <summary>
        /// Sprawdza wymagane filtry, pobiera ich wartości, wykonuje zapytanie klasy raportu i przekazuje dane wydrukowi.
        /// Opcja "landscape" (bool) wymusza orientację, inaczej decyduje ustawienie wydruku "orientacja" (0 - pozioma, 1 - pionowa).
        /// </summary>
        public XtraReport Generate(Dictionary<string, object> opcje)
        {
            FilterData filtr;
            // Pod Mono okno z filtrami jest wyłączone (Enabled) na czas okna modalnego, np. podglądu, który przy zmianie
            // orientacji generuje raport ponownie; filtry sprawdzane i czytane są wtedy tak, jak w oknie włączonym.
            var okno = FilterManager.FilterPanelControl?.FindForm();
            // The window is re-enabled for the check and read, and the finally block disables it
            // again even if a required filter is missing and CheckRequired throws.
            if (okno != null && !okno.Enabled)
            {
                okno.Enabled = true;
                try
                {
                    FilterManager.CheckRequired();
                    filtr = FilterManager.GetFilterData();
                }
                finally
                {
                    okno.Enabled = false;
                }
            }
            else
            {
                FilterManager.CheckRequired();
                filtr = FilterManager.GetFilterData();
            }
            return Generate(filtr, opcje);
        }

        public XtraReport Generate(FilterData filtr, Dictionary<string, object> opcje)
        {
            var klasa = GetKlasa();

            bool? landscape = null;
            // The "landscape" option must hold a bool; unboxing any other type throws
            // InvalidCastException. It takes precedence over the printout setting.
            if (opcje != null && opcje.ContainsKey("landscape"))
            {
                landscape = (bool)opcje["landscape"];
            }
            else if (filtr.WydrukParams.ContainsKey("orientacja"))
            {
                // An orientacja value of 0 means landscape and any other value means portrait.
                // Without the setting, landscape stays null and the printout keeps its default.
                landscape = filtr.WydrukParams.GetIntValue("orientacja") == 0;
            }

            // dokładność, pola grupowania i sortowanie z filtrów (nie wszystkie klasy robią to same)
            klasa.PrepareSettings(filtr);

            XtraReport raport;
            if (klasa is IKlasaRaportuOwnGenerate)
            {
                // A class that builds its own report skips the printout class, so NazwaWydruku may
                // be empty for it.
                raport = (klasa as IKlasaRaportuOwnGenerate).GenerateReport(filtr);
                if (landscape.HasValue)
                {
                    raport.Landscape = landscape.Value;
                }
            }
            else
            {
                // A new printout is created for every generation, so settings from one run do not
                // carry into the next.
                var wydruk = UtworzWydruk(landscape);
                if (wydruk == null)
                {
                    throw new iKsorisException("Raport nie ma podanego wydruku");
                }
                // The query runs first. The printout is then initialised, given the header
                // parameters and settings, updated, bound to the data, and finally built from the
                // class.
                DataSet ds = klasa.wykonajZapytanie(filtr);
                wydruk.DisplayName = Nazwa;
                wydruk.Init();
                wydruk.ParametryRaportu = filtr.HeaderParams;
                wydruk.Settings = filtr.WydrukParams;
                wydruk.UpdateSettings();
                wydruk.DataSource = ds;
                wydruk.GenerateRaport(klasa);
                raport = wydruk;
            }
            return raport;
        }

        public bool WykresCzyDostepny()
        {
            return GetKlasa().WykresCzyDostepny();
        }

        /// <summary>
        /// Dane wykresu: zapytanie klasy raportu, tabela, pole argumentu i dostępne serie.
        /// </summary>
        public Wykres WykresGenerate()
        {
            // Unlike Generate, this path does not re-enable a disabled filter window before
            // checking and reading the filters.
            FilterManager.CheckRequired();
            return WykresGenerate(FilterManager.GetFilterData());
        }

        public Wykres WykresGenerate(FilterData filtr)
        {
            var klasa = GetKlasa();
            // Start conditions are checked before the settings are prepared and the query runs, so
            // a failing check costs no query.
            klasa.WykresSprawdzWarunkiPoczatkowe(filtr);
            klasa.PrepareSettings(filtr);
            DataSet ds = klasa.wykonajZapytanie(filtr);
            return new Wykres
            {
                Tytul = Nazwa,
                Dane = klasa.WykresGetDataTable(ds),
                Serie = klasa.WykresGetDostepneSerie(),
                PoleArgumentu = klasa.WykresPoleArgumentu(filtr),
                OpisOsiX = klasa.WykresAxisXLabel(filtr)
            };
        }

        /// <summary>
        /// Zapisuje listę filtrów pokazywanych domyślnie w raporcie.
        /// </summary>
        public void ZapiszDomyslneFiltry(List<string> filtry)
        {
            var qry = new DBQueryBuilder();
            qry.AppendSelect(" * ");
            // Saving is delegated to a database function that takes the report id and the filter
            // array.
            qry.AppendFrom(" fr_raporty_domyslnefiltryzapisz(:IdRaportu,:Filtry) ");
            qry.SetParamValue("IdRaportu", DBHelper.ParseIdToDB(Id));
            qry.SetParamValue("Filtry", DBHelper.ParseStringArrayToDB(filtry.ToArray(), "null"));

            var resultsDict = new Dictionary<string, string>();
            resultsDict.Add("komunikat", "string");
            // One result column, komunikat, is declared. Its value is not used here.
            iDB.instance.Exec(qry.GetQuery(false), resultsDict);
            // The local list is changed only after Exec returns. It is copied, so later changes to
            // the caller's list do not affect it.
            DomyslneFiltry = new List<string>(filtry);
        }
    }

    /// <summary>
    /// Grupa raportów z tabeli t_raportygrupy.
    /// </summary>
    public class RaportGrupa : BaseObject
    {
        public string Opis { get; set; }
        public string OpisHTML { get; set; }
        public List<Raport> Raporty { get; set; } = new List<Raport>();

        public RaportGrupa(DataRow row)
        {
            Id = DBHelper.GetIntVal("rag_id", row);
            Nazwa = DBHelper.GetStringVal("rag_nazwa", row);
            Opis = DBHelper.GetStringVal("rag_opis", row);
            OpisHTML = DBHelper.GetStringVal("rag_opishtml", row);
        }

        /// <summary>
        /// Not cached: every call queries t_raportygrupy again and returns groups with empty
        /// Raporty lists.
        /// </summary>
        public static List<RaportGrupa> GetData()
        {
            var qry = new DBQueryBuilder();
            qry.AppendFrom("t_raportygrupy");
            qry.AppendWhere("rag_aktywna = true");
            qry.AppendOrderBy("rag_kolejnosc, rag_nazwa");
            var ds = iDB.instance.Query(qry.GetQuery(false), "Grupy").Result as DataSet;

            var grupy = new List<RaportGrupa>();
            if (ds.Tables.Contains("Grupy"))
            {
                foreach (DataRow row in ds.Tables["Grupy"].Rows)
                {
                    grupy.Add(new RaportGrupa(row));
                }
            }
            return grupy;
        }

        /// <summary>
        /// Grupa jest pokazywana, gdy ma raporty.
        /// </summary>
        public bool isAvailable()
        {
            // Availability depends only on Raporty having been filled, not on the user's
            // permissions.
            return Raporty.Count > 0;
        }
    }
}
