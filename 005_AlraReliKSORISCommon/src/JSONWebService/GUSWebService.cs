/*
 * Looks up a company by tax number through the JSON web service and maps the "dane" part of the
 * reply to GUSResult. A disabled service, an empty reply or any missing section returns null. A
 * positive integer status throws with the service's message, and other failures are wrapped,
 * logged and rethrown. A "sid" in the reply is kept in the static SID.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common.Exceptions;
using System;

namespace AlraRel.iKSORIS.Common.JSONWebService
{
    public static class GUSWebService
    {
        public static bool Available
        {
            get
            {
                return Config.WebserviceAvailable;
            }
        }

        /// <summary>
        /// Shared by all callers and overwritten by each reply that carries a "sid".
        /// </summary>
        public static String SID = String.Empty;

        public static GUSResult Wyszukaj(String NIP)
        {
            if (!Config.WebserviceAvailable)
                return null;

            JObject tmpParams = new JObject();
            tmpParams.Add("stanowisko", JSONWebService.GetStanowisko());
            tmpParams.Add("nip", NIP);
            tmpParams.Add("sid", "");

            String result = JSONWebService.POST(Config.WebserviceAddress + "/webservice/json/gus/wyszukaj", tmpParams.ToString());
            if (String.IsNullOrEmpty(result))
                return null;
            try
            {
                JObject respObject = JObject.Parse(result);
                if (respObject == null)
                    return null;
                var wynik = respObject["wynik"];
                if (wynik == null)
                    return null;
                var status = wynik["status"];
                if (status == null)
                    return null;
                // A non-integer status, or a value of 0 or less, counts as success. An exception
                // built from a message alone is a WARNING, which log() at the catch below does not
                // write.
                if (status.Type == JTokenType.Integer && (Int32)status > 0)
                    throw new iKsorisException(wynik["komunikat"]?.ToString() ?? "");
                var dane = respObject["dane"];
                if (dane == null)
                    return null;
                var obj = dane.ToObject<GUSResult>();
                var sid = respObject["sid"];
                if (sid != null)
                    GUSWebService.SID = (String)sid;
                return obj;

            }
            catch (iKsorisException e)
            {
                e.log();
                throw e;
            }
            catch (Exception e)
            {
                iKsorisException kE = new iKsorisException("Błąd odbierania danych z GUS", e.Message, e);
                kE.log();
                throw kE;
            }
        }

    }

    /// <summary>
    /// Property names match the keys of the "dane" object read by ToObject; adres is the nested
    /// address object.
    /// </summary>
    public class GUSResult
    {
        public String typ { get; set; }
        public String nazwa { get; set; }
        public String regon { get; set; }
        public String regon14 { get; set; }
        public String nip { get; set; }

        public GUSAdres adres { get; set; }

    }

    public class GUSAdres
    {
        public String wojewodztwo { get; set; }
        public String powiat { get; set; }
        public String dzielnica { get; set; }
        public String miasto { get; set; }
        public String kod { get; set; }
        public String ulica { get; set; }
        public String numer_budynku { get; set; }
        public String numer_lokalu { get; set; }

    }
}
