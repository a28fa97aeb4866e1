/*
 * Reads a workstation's settings from JSON into a tree of typed objects, chiefly cash-desk
 * options, document copy counts and printer numbers. UstawieniaStanowiskaJson keeps the raw string
 * and deserializes it on the first use of Data. It collects and logs member errors and falls back
 * to an empty settings object, so Data is never null. Classes deriving from USBaseClass keep JSON
 * properties they do not map. Nested objects start out created, so chains such as
 * Data.Kasa.Cashback work when the JSON omits them. Print settings come from the document subtype
 * first, then the type, then fixed defaults.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Stanowiska
{
    /// <summary>
    /// The extension-data attribute collects JSON properties that no mapped member claims, and
    /// Json.NET writes them back when serializing. Unknown settings therefore survive a round trip
    /// through Json.
    /// </summary>
    public class USBaseClass
    {
        [JsonExtensionData]
        private IDictionary<string, JToken> _extraStuff;
    }

    public class USPasekInformacyjny
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("interval")]
        public int? Interval { get; set; }


    }

    public class USCashback
    {
        [JsonProperty("idkontrahenta")]
        public int? IdKontrahenta { get; set; }
    }

    public class USDokumenty : USBaseClass
    {
        [JsonProperty("typ")]
        public USDokumentyUstawienia Typ { get; set; } = new USDokumentyUstawienia();

        [JsonProperty("podtyp")]
        public USDokumentyUstawienia Podtyp { get; set; } = new USDokumentyUstawienia();

        /// <summary>
        /// A subtype entry wins over a type entry, and with neither the result is 0. Entries are
        /// found by key alone, so a subtype entry with 0 copies still overrides the type.
        /// </summary>
        public int IloscKopiiDokumentu(int idTypu, int idPodtypu)
        {
            // najpierw zwróć jeżaeli wynika do podtypu istnieje wartość
            var podtypKopie = Podtyp.GetLiczbaKopii(idPodtypu);
            if (podtypKopie != null)
            {
                return (int)podtypKopie;
            }
            var typKopie = Typ.GetLiczbaKopii(idTypu);
            if (typKopie != null)
            {
                return (int)typKopie;
            }
            
            return 0;
        }

        /// <summary>
        /// Same lookup order as the copy count, but the fallback is printer 1. For example, type 3
        /// set to printer 2 with no entry for subtype 7 gives NumerDrukarki(3, 7) = 2.
        /// </summary>
        public int NumerDrukarki(int idTypu, int idPodtypu)
        {
            // najpierw zwróć jeżaeli wynika do podtypu istnieje wartość
            var podtypDrukarka = Podtyp.GetNumerDrukarki(idPodtypu);
            if (podtypDrukarka != null)
            {
                return (int)podtypDrukarka;
            }
            var typDrukarka = Typ.GetNumerDrukarki(idTypu);
            if (typDrukarka != null)
            {
                return (int)typDrukarka;
            }
        
            return 1;
        }
        
    }

    public class USDokumentyUstawienia : USBaseClass
    {
        /// <summary>
        /// Creates or overwrites the entry for id, keyed by the id's decimal string.
        /// </summary>
        public void SetParam(int id, int drukarka, int kopie)
        {
            if (!Wydruk.ContainsKey(id.ToString()))
            {
                Wydruk.Add(id.ToString(), new USDokumentyWydrukPozycja());
            }
            Wydruk[id.ToString()].Id = id;
            Wydruk[id.ToString()].Drukarka = drukarka;
            Wydruk[id.ToString()].Kopie = kopie;
        }
        public int? GetLiczbaKopii(int id)
        {
            if (Wydruk.ContainsKey(id.ToString()))
            {
                return Wydruk[id.ToString()].Kopie;
            }
            return null;
        }

        public int? GetNumerDrukarki(int id)
        {
            if (Wydruk.ContainsKey(id.ToString()))
            {
                return Wydruk[id.ToString()].Drukarka;
            }
            return null;
        }

        /// <summary>
        /// Keys are ids as strings because JSON object names are strings, so every lookup here
        /// converts the int id with ToString. The property has no setter, so Json.NET fills this
        /// pre-created dictionary while reading.
        /// </summary>
        [JsonProperty("wydruk")]
        public Dictionary<string, USDokumentyWydrukPozycja> Wydruk { get; } = new Dictionary<string, USDokumentyWydrukPozycja>();
    }

    public class USDokumentyWydrukPozycja :USBaseClass
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("kopie")]
        public int Kopie { get; set; }
        /// <summary>
        /// Printer 1 is used when the JSON entry has no drukarka.
        /// </summary>
        [JsonProperty("drukarka")]
        public int Drukarka { get; set; } = 1;
    }

    public class USKasa : USBaseClass
    {
        [JsonProperty("idpodmiotukasowego")]
        public int? IdPodmiotuKasowego { get; set; }

        [JsonProperty("idformyplatnosci")]
        public int? IdFormyPlatnosci { get; set; }

        [JsonProperty("idwydarzenia")]
        public int? IdWydarzenia { get; set; }

        [JsonProperty("idgrupywydarzen")]
        public int? IdGrupyWydarzen { get; set; }

        [JsonProperty("idobiektu")]
        public int? IdObiektu { get; set; }

        [JsonProperty("idlokalizacji")]
        public int? IdLokalizacji { get; set; }

        [JsonProperty("uwagi_nrrezeracji")]
        public bool UwagiNrRezerwacji { get; set; }

        [JsonProperty("idekranudotykowego")]
        public int? IdEkranuDotykowego { get; set; }

        /// <summary>
        /// Created up front so Data.Kasa.Cashback.IdKontrahenta can be read when the JSON has no
        /// cashback section.
        /// </summary>
        [JsonProperty("cashback")]
        public USCashback Cashback { get; set; } = new USCashback();
        
        [JsonProperty("pasekinformacyjny")]
        public USPasekInformacyjny PasekInformacyjny { get; set; } = new USPasekInformacyjny();

        [JsonProperty("dokumenty")]
        public USDokumenty Dokumenty { get; set; } = new USDokumenty();

        [JsonProperty("obslugiwane_typy_dokumentow")]
        public List<int> ObslugiwaneTypyDokumentow { get; set; } = new List<int>();
    }

    public class UstawieniaStanowiska : USBaseClass
    {
        [JsonProperty("kasa")]
        public USKasa Kasa { get; set; } = new USKasa();
    }

    public class UstawieniaStanowiskaJson
    {
        private string _Json { get; set; }
        private UstawieniaStanowiska _Data;
        /// <summary>
        /// Deserializes once and caches the result. The Error handler records each message and
        /// marks it handled, so reading continues past bad members. A null result (for example the
        /// JSON text null) or any thrown exception leaves an empty settings object. Collected
        /// errors are logged in finally, on either path.
        /// </summary>
        public UstawieniaStanowiska Data
        {
            get
            {
                if (_Data == null)
                {
                    try
                    {
                        _Data = JsonConvert.DeserializeObject<UstawieniaStanowiska>(_Json, new JsonSerializerSettings
                        {
                            Error = (sender, args) =>
                            {
                                _ParsingErrors.Add(args.ErrorContext.Error.Message);
                                args.ErrorContext.Handled = true;
                            }
                        });
                        if (_Data == null)
                        {
                            _Data = new UstawieniaStanowiska(); // Wstaw pusty obiekt
                        }
                    }
                    catch (System.Exception e)
                    {
                        System.Console.WriteLine(e.Message);
                        _Data = new UstawieniaStanowiska(); // Wstaw pusty obiekt
                    }
                    finally
                    {
                        if(_ParsingErrors.Count > 0)
                        {
                            iKsorisLogManager.WriteLog("Błędy przy parsowaniu ustawień JSON:" + string.Join(",", _ParsingErrors.ToArray()));
                        }
                    }
                }

                return _Data;
            }
        }

        /// <summary>
        /// Serializes the parsed tree, not the original text, so property order and formatting
        /// follow the classes.
        /// </summary>
        public string Json
        {
            get { return JsonConvert.SerializeObject(Data); }
        }

        private List<string> _ParsingErrors = new List<string>();

        public UstawieniaStanowiskaJson(string json)
        {
            _Json = json;
        }

        bool _CashbackParsed = false;
        Kontrahent _CashbackKontrahent;
        /// <summary>
        /// Evaluated once, because the flag is set before the lookup. A missing id, an id of zero
        /// or less, or a lookup that throws all give null, then and on every later read, without
        /// another query.
        /// </summary>
        public Kontrahent CashbackKontrahent
        {
            get
            {
                if (_CashbackParsed)
                {
                    return _CashbackKontrahent;
                }

                _CashbackParsed = true;

                if (Data.Kasa.Cashback.IdKontrahenta != null)
                {
                    if (Data.Kasa.Cashback.IdKontrahenta > 0)
                    {
                        try
                        {
                            _CashbackKontrahent = Kontrahent.GetDataById((int)Data.Kasa.Cashback.IdKontrahenta);
                        }
                        catch
                        {
                        }
                    }
                }


                return _CashbackKontrahent;
            }
        }

        /// <summary>
        /// Reading this or IdFormyPlatnosci parses the JSON if that has not happened yet.
        /// </summary>
        public int? IdPodmiotuKasowego
        {
            get { return Data.Kasa.IdPodmiotuKasowego; }
        }
        public int? IdFormyPlatnosci
        {
            get { return Data.Kasa.IdFormyPlatnosci; }
        }
    }
}
