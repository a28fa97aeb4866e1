/*
 * Parses one raw reply frame from a Posnet fiscal printer into its parts: the command identifier,
 * an optional error number, the checksum text, and a list of two-letter named parameters. The
 * constructor does all the parsing up front. It rejects input that lacks a leading STX character,
 * then runs a single regular expression over the text and copies the named groups into the public
 * fields. Callers then query the result through IsError, HasParam and GetParam, and turn an error
 * number into a Polish message through GetKomunikatBledu and the static ERROR_CODES table. TEST
 * feeds sample frames through the constructor and reports which case failed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Holds one decoded reply. Every field keeps its empty default until the constructor fills it,
    /// so a frame that starts with STX but does not fit the pattern gives an answer with empty
    /// IdRozkazu, NumerBledu and CheckSum and no parameters, and no exception is thrown.
    /// </summary>
    public class PosnetAnswer
    {
        /// <summary>
        /// Wszystko co przyszło
        /// </summary>
        public string Text = "";

        /// <summary>
        /// The constructor never assigns this, so it stays false unless a caller sets it; IsError
        /// is what reads the parsed content.
        /// </summary>
        public bool OK = false;

        /// <summary>
        /// Identyfikator rozkazu
        /// </summary>
        public string IdRozkazu = "";

        /// <summary>
        /// Numer błędu ?xxx, jeżeli nie wystąpił to pusty ""
        /// </summary>
        public string NumerBledu = "";

        /// <summary>
        /// suma kontrolna (nieużywana)
        /// </summary>
        public string CheckSum = "";

        /// <summary>
        /// ogólnie używane parametry
        /// </summary>
        public List<PosnetParameter> Params = new List<PosnetParameter>();

        /// <summary>
        /// A reply counts as an error when the printer answered with the command name ERR, or when
        /// the pattern captured a ?number section. For a frame that did not match at all, both
        /// fields are empty, so this returns false.
        /// </summary>
        public bool IsError()
        {
            return this.IdRozkazu == "ERR" || this.NumerBledu != "";
        }

        public bool HasParam(string name)
        {
            // Linear scan with an exact, case-sensitive comparison against Id; it stops at the
            // first hit, so duplicate names make no difference to the result.
            foreach (var par in Params)
            {
                if (par.Id == name) return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same scan as HasParam but returns the first parameter whose Id matches, so if a
        /// reply repeats a name the later values are reachable only through Params. Returns null
        /// when nothing matches, so callers must check HasParam or test for null before reading
        /// Value.
        /// </summary>
        public PosnetParameter GetParam(string name)
        {
            foreach (var par in Params)
            {
                if (par.Id == name) return par;
            }
            return null;
        }

        /// <summary>
        /// Przetwarza odczytany komunikat
        /// </summary>
        /// <param name="read"></param>
        public PosnetAnswer(string read)
        {
            // Stored before any check, so VarDump returns exactly what arrived, including frames
            // the pattern below does not match.
            this.Text = read;

            // The frame must begin with the STX control character. Anything else, including an
            // empty string, raises a FiscalPrinterException tagged Posnet before any parsing; a
            // null argument fails earlier with a NullReferenceException from StartsWith. Only the
            // start is checked here: a missing # section or ETX does not throw and just leaves the
            // fields empty.
            if (!Text.StartsWith("\u0002"))
                throw new FiscalPrinterException("Błąd odbierania odpowiedzi z drukarki", "Brak STX w odpowiedzi drukarki:" + Text, "Posnet");

            // The pattern expects, in order: STX; a letters-only command id and a tab; optionally
            // ? with decimal error digits and an optional tab; any number of parameters, each
            // exactly two lowercase letters, a value without tabs, and a closing tab; then # with
            // an alphanumeric checksum and ETX. Because the name is fixed at two letters, a field
            // such as fdda splits into name fd and value da. The checksum is only captured as text
            // here and is not compared against anything.
            Regex re = new Regex(@"(" + "\u0002" +
                                        @"(?<id_rozkazu>[a-zA-Z]+)" + "\t" +
                                        @"((\?)(?<numer_bledu>[0-9]+)(" + "\t" + ")?)?" +
                                        @"((?<parametr_nazwa>[a-z]{2})(?<parametr_wartosc>[^\t]*)\t)*" +
                                        @"#(?<suma_kontrolna>[a-zA-Z0-9]+)" + "\u0003" + @")");
            // The pattern is not anchored to the whole string, so a buffer holding several frames
            // yields several matches. Each later match overwrites IdRozkazu, CheckSum and
            // NumerBledu and appends its own parameters, leaving the scalar fields from the last
            // frame and Params from all of them.
            var matches = re.Matches(this.Text);
            foreach (Match match in matches)
            {
                if (match.Groups["id_rozkazu"] != null)
                    this.IdRozkazu = match.Groups["id_rozkazu"].Value;
                if (match.Groups["suma_kontrolna"] != null)
                    this.CheckSum = match.Groups["suma_kontrolna"].Value;
                // An optional group that took no part in the match has an empty Value, which is
                // how NumerBledu becomes an empty string for replies with no ? section, and
                // therefore how IsError tells success from failure.
                if (match.Groups["numer_bledu"] != null)
                    this.NumerBledu = match.Groups["numer_bledu"].Value;
                if (match.Groups["parametr_nazwa"] != null)
                {
                    // Both groups sit in the same repeated subpattern, so every repetition adds
                    // exactly one capture to each, and capture i of names pairs with capture i of
                    // values. An empty value still counts as a capture, which keeps the two counts
                    // equal. For the ERR sample with cmrtcset and fdda this gives two captures
                    // each: cm=rtcset, then fd=da.
                    var names = match.Groups["parametr_nazwa"].Captures;
                    var values = match.Groups["parametr_wartosc"].Captures;
                    for (int i = 0; i < names.Count; i++)
                    {
                        // Parameters are added in frame order, which TEST relies on when it checks
                        // Params by index.
                        var param = new PosnetParameter(names[i].Value, values[i].Value);
                        this.Params.Add(param);
                    }
                }
            }
        }

        /// <summary>
        /// Tabela numerów błędów Posnet
        /// </summary>
        public static Dictionary<int, string> ERROR_CODES = new Dictionary<int, string>
        {
            {1,"Nierozpoznana komenda"},
            {2,"Brak obowiązkowego pola"},
            {3,"Błąd konwersji pola (np.: przesłana została wartość z przecinkiem w polu którego wartość przesyła się w częściach setnych np.: 12,34 zamiast  1234 lub przekroczony zakres danych)"},
            {4,"Błędny token"},
            {5,"Zła suma kontrolna"},
            {6,"Puste pole (kolejno dwa tabulatory)"},
            {7,"Niewłaściwa długość nazwy rozkazu"},
            {8,"Niewłaściwa długość tokena"},
            {9,"Niewłaściwa długość sumy kontrolnej"},
            {10,"Niewłaściwa długość pola danych"},
            {11,"Zapełniony bufor odbiorczy"},
            {12,"Nie można wykonać rozkazu w trybie natychmiastowym"},
            {13,"Nie znaleziono rozkazu o podanym tokenie"},
            {14,"Zapełniona kolejka wejściowa"},
            {15,"Błąd budowy ramki"},
            {30,"błąd nietypowy -0 rezygnacja, przerwanie funkcji"},
            {50,"Błąd wykonywania operacji przez kasę."},
            {51,"Błąd wykonywania operacji przez kasę."},
            {52,"Błąd wykonywania operacji przez kasę."},
            {53,"Błąd wykonywania operacji przez kasę."},
            {54,"Błąd wykonywania operacji przez kasę."},
            {55,"Błąd wykonywania operacji przez kasę."},
            {56,"Błąd wykonywania operacji przez kasę."},
            {323,"Funkcja zablokowana w konfiguracji"},
            {360,"Znaleziono zworę serwisową"},
            {361,"Nie znaleziono zwory 215/222"},
            {364,"Błędne hasło w sensie niezgodności z poprawnością składniową"},
            {365,"Błędne hasło w sensie niezgodności z tym z bazy"},
            {382,"Próba wykonania raportu zerowego"},
            {383,"Brak raportu dobowego."},
            {384,"Brak rekordu w pamięci."},
            {400,"Błędna wartość"},
            {404,"Wprowadzono nieprawidłowy kod kontrolny"},
            {460,"Błąd zegara w trybie fiskalnym"},
            {461,"Błąd zegara w trybie niefiskalnym"},
            {480,"Drukarka już autoryzowana, bezterminowo"},
            {481,"Nie rozpoczęto jeszcze autoryzacji"},
            {482,"Kod już wprowadzony"},
            {483,"Próba wprowadzenia błędnych wartości"},
            {484,"Minął czas pracy kasy, sprzedaż zablokowana"},
            {485,"Błędny kod autoryzacji"},
            {486,"Blokada autoryzacji. Wprowadź kod z klawiatury."},
            {487,"Użyto już maksymalnej liczby kodów"},
            {500,"Przepełnienie statystyki minimalnej"},
            {501,"Przepełnienie statystyki maksymalnej"},
            {502,"Przepełnienie stanu kasy"},
            {503,"Wartość stanu kasy po wypłacie staje się ujemna (przyjmuje się stan zerowy kasy)"},
            {700,"Błędny adres IP"},
            {701,"Błąd numeru tonu"},
            {702,"Błąd długości impulsu szuflady"},
            {703,"Błąd stawki VAT"},
            {705,"Błąd czasu uśpienia"},
            {706,"Błąd czasu wyłączenia"},
            {713,"Błędne parametry konfiguracji"},
            {714,"Błędna wartość kontrastu wyświetlacza"},
            {715,"Błędna wartość podświetlenia wyświetlacza"},
            {716,"Błędna wartość czasu zaniku podświetlenia"},
            {717,"Za długa linia nagłówka albo stopki"},
            {718,"Błędna konfiguracja komunikacji"},
            {719,"Błędna konfiguracja protokołu kom."},
            {720,"Błędny identyfikator portu"},
            {721,"Błędny numer tekstu reklamowego"},
            {722,"Podany czas wychodzi poza wymagany zakres"},
            {723,"Podana data/czas niepoprawne"},
            {724,"Inna godzina w różnicach czasowych 0<=>23"},
            {726,"Błędna zawartość tekstu w linii wyświetlacza"},
            {727,"Błędna wartość dla przewijania na wyświetlaczu"},
            {728,"Błędna konfiguracja portu"},
            {729,"Błędna konfiguracja monitora transakcji"},
            {730,"Port zajęty przez komputer"},
            {731,"Port zajęty przez TCP/IP"},
            {732,"Port zajęty przez monitor"},
            {733,"Port zajęty"},
            {738,"Nieprawidłowa konfiguracja Ethernetu"},
            {739,"Nieprawidłowy typ wyświetlacza"},
            {740,"Dla tego typu wyświetlacza nie można ustawić czasu zaniku podświetlenia"},
            {741,"Wartość czasu spoza zakresu"},
            {820,"Negatywny wynik testu"},
            {821,"Brak testowanej opcji w konfiguracji"},
            {857,"Brak pamięci na inicjalizację bazy drukarkowej"},
            {1000,"Błąd fatalny modułu fiskalnego."},
            {1001,"Wypięta pamięć fiskalna"},
            {1002,"Błąd zapisu"},
            {1003,"Błąd nie ujęty w specyfikacji bios"},
            {1004,"Błędne sumy kontrolne"},
            {1005,"Błąd w pierwszym bloku kontrolnym"},
            {1006,"Błąd w drugim bloku kontrolnym"},
            {1007,"Błędny id rekordu"},
            {1008,"Błąd inicjalizacji adresu startowego"},
            {1009,"Adres startowy zainicjalizowany"},
            {1010,"Numer unikatowy już zapisany"},
            {1011,"Brak numeru w trybie fiskalnym"},
            {1012,"Błąd zapisu numeru unikatowego"},
            {1013,"Przepełnienie numerów unikatowych"},
            {1014,"Błędny język w numerze unikatowym"},
            {1015,"Więcej niż jeden NIP"},
            {1016,"Drukarka w trybie do odczytu bez rekordu fiskalizacji"},
            {1017,"Przekroczono liczbę zerowań RAM"},
            {1018,"Przekroczono liczbę raportów dobowych"},
            {1019,"Błąd weryfikacji numeru unikatowego"},
            {1020,"Błąd weryfikacji statystyk z RD."},
            {1021,"Błąd odczytu danych z NVR do weryfikacji FM"},
            {1022,"Błąd zapisu danych z NVR do weryfikacji FM"},
            {1023,"Pamięć fiskalna jest mała"},
            {1024,"Nie zainicjalizowany obszar danych w pamięci fiskalnej"},
            {1025,"Błędny format numeru unikatowego"},
            {1026,"Za dużo błędnych bloków w FM"},
            {1027,"Błąd oznaczenia błędnego bloku"},
            {1028,"Rekord w pamięci fiskalnej nie istnieje -0 obszar pusty"},
            {1029,"Rekord w pamięci fiskalnej z datą późniejszą od poprzedniego"},
            {1030,"Błąd odczytu skrótu raportu dobowego."},
            {1031,"Błąd zapisu skrótu raportu dobowego."},
            {1032,"Błąd odczytu informacji o weryfikacji skrótu raportu dobowego."},
            {1033,"Błąd zapisu informacji o weryfikacji skrótu raportu dobowego."},
            {1034,"Błąd odczytu etykiety nośnika."},
            {1035,"Błąd zapisu etykiety nośnika."},
            {1036,"Niezgodność danych kopii elektonicznej."},
            {1037,"Błędne dane w obszarze bitów faktur, brak ciągłości, zaplątany gdzieś bit lub podobne"},
            {1038,"Błąd w obszarze faktur. Obszar nie jest pusty."},
            {1039,"Brak miejsca na nowe faktury"},
            {1040,"Suma faktur z raportów dobowych jest większa od licznika faktur."},
            {1041,"Błąd w obszarze ID modułu kopii."},
            {1042,"Błąd zapisu ID modułu kopii."},
            {1043,"Obszar ID modułu kopii zapełniony."},
            {1950,"Przekroczony zakres totalizerów paragonu."},
            {1951,"Wpłata formą płatności przekracza max. wpłatę."},
            {1952,"Suma form płatności przekracza max. wpłatę."},
            {1953,"Formy płatności pokrywają już do zapłaty."},
            {1954,"Wpłata reszty przekracza max. wpłatę."},
            {1955,"Suma form płatności przekracza max. wpłatę."},
            {1956,"Przekroczony zakres total."},
            {1957,"Przekroczony maksymalny zakres paragonu."},
            {1958,"Przekroczony zakres wartości opakowań."},
            {1959,"Przekroczony zakres wartości opakowań przy stornowaniu."},
            {1961,"Wpłata reszty zbyt duża"},
            {1962,"Wpłata formą płatności wartości 0"},
            {1980,"Przekroczony zakres kwoty bazowej rabatu/narzutu"},
            {1981,"Przekroczony zakres kwoty po rabacie / narzucie"},
            {1982,"Błąd obliczania rabatu/narzutu"},
            {1983,"Wartość bazowa ujemna lub równa 0"},
            {1984,"Wartość rabatu/narzutu zerowa"},
            {1985,"Wartość po rabacie ujemna lub równa 0"},
            {1990,"Niedozwolone stornowanie towaru.Błędny stan transakcji."},
            {1991,"Niedozwolony rabat/narzut.Błędny stan transakcji."},
            {2000,"Błąd pola VAT."},
            {2002,"Brak nagłówka"},
            {2003,"Zaprogramowany nagłówek"},
            {2004,"Brak aktywnych stawek VAT."},
            {2005,"Brak trybu transakcji."},
            {2006,"Błąd pola cena ( cena <= 0 )"},
            {2007,"Błąd pola ilość ( ilość <= 0 )"},
            {2008,"Błąd kwoty total"},
            {2009,"Błąd kwoty total, równa zero"},
            {2010,"Przekroczony zakres totalizerów dobowych."},
            {2021,"Próba ponownego ustawienia zegara."},
            {2022,"Zbyt duża różnica dat"},
            {2023,"Różnica większa niż godzina w trybie użytkownika w trybie fiskalnym."},
            {2024,"Zły format daty (np. 13 miesiąc )"},
            {2025,"Data wcześniejsza od ostatniego zapisu do modułu"},
            {2026,"Błąd zegara."},
            {2027,"Przekroczono maksymalną liczbę zmian stawek VAT"},
            {2028,"Próba zdefiniowana identycznych stawek VAT"},
            {2029,"Błędne wartości stawek VAT"},
            {2030,"Próba zdefiniowania stawek VAT wszystkich nieaktywnych"},
            {2031,"Błąd pola NIP."},
            {2032,"Błąd numeru unikatowego pamięci fiskalnej."},
            {2033,"Urządzenie w trybie fiskalnym."},
            {2034,"Urządzenie w trybie niefiskalnym."},
            {2035,"Niezerowe totalizery."},
            {2036,"Urządzenie w stanie tylko do odczytu."},
            {2037,"Urządzenie nie jest w stanie tylko do odczytu."},
            {2038,"Urządzenie w trybie transakcji."},
            {2039,"Zerowe totalizery."},
            {2040,"Błąd obliczeń walut, przepełnienie przy mnożeniu lub dzieleniu."},
            {2041,"Próba zakończenia pozytywnego paragonu z wartością 0"},
            {2042,"Błędy format daty początkowej"},
            {2043,"Błędy format daty końcowej"},
            {2044,"Próba wykonania raportu miesięcznego w danym miesiącu"},
            {2045,"Data początkowa późniejsza od bieżącej daty"},
            {2046,"Data końcowa wcześniejsza od daty fiskalizacji"},
            {2047,"Numer początkowy lub końcowy równy zero"},
            {2048,"Numer początkowy większy od numeru końcowego"},
            {2049,"Numer raportu zbyt duży"},
            {2050,"Data początkowa późniejsza od daty końcowej"},
            {2051,"Brak pamięci w buforze tekstów."},
            {2052,"Brak pamięci w buforze transakcji"},
            {2054,"Formy płatności nie pokrywają kwoty do zapłaty lub reszty."},
            {2055,"Błędna linia"},
            {2056,"Tekst pusty"},
            {2057,"Przekroczony rozmiar lub przekroczona liczba znaków formatujących"},
            {2058,"Błędna liczba linii."},
            {2060,"Błędny stan transakcji"},
            {2062,"Jest wydrukowana część jakiegoś dokumentu"},
            {2063,"Błąd parametru"},
            {2064,"Brak rozpoczęcia wydruku lub transakcji."},
            {2067,"Błąd ustawień konfiguracyjnych wydruków / drukarki"},
            {2070,"Data przeglądu wcześniejsza od systemowej"},
            {2101,"Zapełnienie bazy"},
            {2102,"Stawka nieaktywna"},
            {2103,"Nieprawidłowa stawka VAT"},
            {2104,"Błąd nazwy"},
            {2105,"Błąd przypisania stawki"},
            {2106,"Towar zablokowany"},
            {2107,"Nie znaleziono w bazie drukarkowej"},
            {2200,"Błąd autoryzacji"},
            {2501,"Błędny identyfikator raportu"},
            {2502,"Błędny identyfikator linii raportu"},
            {2503,"Błędny identyfikator nagłówka raportu"},
            {2504,"Zbyt mało parametrów raportu"},
            {2505,"Raport nie rozpoczęty"},
            {2506,"Raport rozpoczęty"},
            {2507,"Błędny identyfikator komendy"},
            {2521,"Raport już rozpoczęty"},
            {2522,"Raport nie rozpoczęty"},
            {2523,"Błędna stawka VAT"},
            {2532,"Błędna liczba kopii faktur"},
            {2533,"Pusty numer faktury"},
            {2600,"Błędny typ rabatu/narzutu"},
            {2601,"Wartość rabatu/narzutu spoza zakresu"},
            {2701,"Błąd identyfikatora stawki podatkowej."},
            {2702,"Błędny identyfikator dodatkowej stopki."},
            {2703,"Przekroczona liczba dodatkowych stopek."},
            {2704,"Zbyt słaby akumulator."},
            {2705,"Błędny identyfikator typu formy płatności."},
            {2710,"Usługa o podanym identyfikatorze nie jest uruchomiona."},
            {2801,"Błąd weryfikacji wartości rabatu/narzutu"},
            {2802,"Błąd weryfikacji wartości linii sprzedaży"},
            {2803,"Błąd weryfikacji wartości opakowania"},
            {2804,"Błąd weryfikacji wartości formy płatności"},
            {2805,"Błąd weryfikacji wartości fiskalnej"},
            {2806,"Błąd weryfikacji wartości opakowań dodatnich"},
            {2807,"Błąd weryfikacji wartości opakowań ujemnych"},
            {2808,"Błąd weryfikacji wartości wpłaconych form płatności"},
            {2809,"Błąd weryfikacji wartości reszt"},
            {2851,"Błąd stornowania, błędna ilość"},
            {2852,"Błąd stornowania, błędna wartość"},
            {2900,"Stan kopii elektronicznej nie pozwala na wydrukowanie tego dokumentu."},
            {2901,"Brak nośnika lub operacja na nośniku trwa"},
            {2903,"Pamięć podręczna kopii elektronicznej zawiera zbyt dużą ilość danych."},
            {2911,"Brak pliku na nośniku."},
            {2913,"Nieprawidłowy wynik testu."},
            {3051,"Nie można zmienić 2 raz waluty ewidencyjnej po RD."},
            {3052,"Próba ustawienia już ustawionej waluty."},
            {3053,"Błędna nazwa waluty."},
            {3054,"Automatyczna zmiana waluty."},
            {3055,"Błędna wartość przelicznika kursu."},
            {3056,"Przekroczono maksymalną liczbę zmian walut."},
            {3080,"Próba zdefiniowania stawek VAT ze starą datą."},
            {3084,"Automatyczna zmiana stawek VAT."},
            {3085,"Brak pola daty"}
        };

        /// <summary>
        /// zwraca tekst odpowiadający numerowi błędu
        /// </summary>
        /// <returns></returns>
        public string GetKomunikatBledu()
        {
            // Converts the captured digits to an int so they can key ERROR_CODES; for example, a
            // NumerBledu of "2" parses to 2 and returns the table entry for key 2.
            int nr;
            if (int.TryParse(this.NumerBledu, out nr) && ERROR_CODES.ContainsKey(nr))
            {
                return ERROR_CODES[nr];
            }
            // Fallback for an empty NumerBledu (no error section), for text that does not parse as
            // an int, and for numbers absent from the table, such as 124 in the ERR test case. The
            // raw error text is appended after the fixed prefix so the caller still sees the
            // printer's number.
            return "Nieznany błąd drukarki " + NumerBledu;
        }

        /// <summary>
        /// Tekstowy zrzut danych obiektu
        /// </summary>
        /// <returns></returns>
        public string VarDump()
        {
            // Returns the unparsed frame exactly as it was passed to the constructor, control
            // characters included, rather than a field-by-field listing.
            return Text;
        }


        /// <summary>
        /// testy jednostkowe
        /// </summary>
        /// <returns></returns>
        public static int TEST()
        {
            // (1)
            var ans = new PosnetAnswer("\u0002" + @"cd" + "\t" + @"#1231" + "\u0003");
            // Case 1 is a minimal reply with only a command id and a checksum, no ? section and no
            // parameters. Each case returns its own number at its first failed check, so the
            // return value identifies which frame layout broke.
            if (ans.IdRozkazu != "cd") return 1;
            if (ans.CheckSum != "1231") return 1;

            // (2)
            ans = new PosnetAnswer("\u0002" + @"cd" + "\t" + @"?1234#1h1h" + "\u0003");
            // Case 2 has error digits followed directly by # with no tab, which exercises the
            // optional tab after the error number. Its checksum, 1h1h, contains letters, which the
            // alphanumeric checksum group accepts.
            if (ans.IdRozkazu != "cd") return 2;
            if (ans.NumerBledu != "1234") return 2;
            if (ans.CheckSum != "1h1h") return 2;

            // (3)
            ans = new PosnetAnswer("\u0002" + @"cd" + "\t" + @"?123" + "\t" + @"#1h1h" + "\u0003");
            // Case 3 is the same as case 2 but with the tab after the error number present, so
            // both forms must produce the same fields.
            if (ans.IdRozkazu != "cd") return 3;
            if (ans.NumerBledu != "123") return 3;
            if (ans.CheckSum != "1h1h") return 3;

            // (4)
            ans = new PosnetAnswer("\u0002" + @"ERR" + "\t" + @"?124" + "\t" + @"cmrtcset" + "\t" + @"fdda" + "\t" + @"#1h1h" + "\u0003");
            // Case 4 is an ERR reply that carries an error number and two parameters; the ERR id
            // alone would already make IsError true.
            if (ans.IdRozkazu != "ERR") return 4;
            if (ans.NumerBledu != "124") return 4;
            if (ans.CheckSum != "1h1h") return 4;
            // The two-letter name rule is what splits cmrtcset into cm and rtcset, and fdda into
            // fd and da. Changing the name width in the pattern would make these index-based
            // checks fail.
            if (ans.Params.Count != 2) return 4;
            if (ans.Params[0].Id != "cm" || ans.Params[0].Value != "rtcset") return 4;
            if (ans.Params[1].Id != "fd" || ans.Params[1].Value != "da") return 4;

            // (5)
            ans = new PosnetAnswer("\u0002" + @"rtcget" + "\t" + @"da2006-10-20;11:49" + "\t" + @"#1h1h" + "\u0003");
            // Case 5 is a success reply with no ? section and one parameter whose value contains
            // -, ; and : characters. These are accepted because the value only excludes tabs, and
            // this is the date-time layout that PosnetParameter.GetDateTimeValue parses.
            if (ans.IdRozkazu != "rtcget") return 5;
            if (ans.CheckSum != "1h1h") return 5;
            if (ans.Params.Count != 1) return 5;
            if (ans.Params[0].Id != "da" || ans.Params[0].Value != "2006-10-20;11:49") return 5;

            // Reached only when every check in all five cases has passed.
            return 0;
        }
    }
}
