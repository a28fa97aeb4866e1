/*
 * Finds a reachable web service among Config.Aktualizacje_URLs and fetches files from it as bytes.
 * checkAddress probes each candidate and stores the first that replies in
 * Config.WebserviceAddress, setting Config.WebserviceAvailable. pobierzPlik relies on both
 * settings: it contacts the service only when availability is true, and it decodes the base64 plik
 * field of a reply whose wynik.status is 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common.Exceptions;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace AlraRel.iKSORIS.Common.JSONWebService
{
    public class PlikiWebService 
    {
        public static bool checkAddress()
        {
            JObject body = new JObject();
            body.Add("stanowisko", JSONWebService.GetStanowisko());

            // Availability is cleared first, so a run in which no address answers leaves it false.
            Config.WebserviceAvailable = false;
            foreach (var url in Config.Aktualizacje_URLs)
            {
                try
                {
                    // The addresses are tried in list order, and the first whose test reply is
                    // non-empty is used; an address that throws is written to the console and the
                    // next one is tried.
                    var result = JSONWebService.POST(url + "/webservice/json/pliki/polaczenieTest", body.ToString());

                    if (!String.IsNullOrEmpty(result))
                    {
                        iKsorisLogManager.WriteLog("Ustalony adres WS:" + url);
                        Config.WebserviceAddress = url;

                        // The scheme is added here as well because POST adds it only to its own
                        // local copy of the address.
                        if (!Config.WebserviceAddress.StartsWith("http"))
                        {
                            Config.WebserviceAddress = "http://" + Config.WebserviceAddress;
                        }
                        
                        Config.WebserviceAvailable = true;
                        return true;
                        
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }


            iKsorisLogManager.WriteLog("Nie udało się ustalić połączenia do WS!");
            return Config.WebserviceAvailable;
        }

        public static byte[] pobierzPlik(string symbolKategorii, string symbolPliku)
        {
            // Odpytuj tylko, jesli WS wcześniej działał
            if (Config.WebserviceAvailable && String.IsNullOrEmpty(Config.WebserviceAddress))
            {
                checkAddress(); // ustalić adres WS!
            }

            if (Config.WebserviceAvailable)
            {
                JObject body = new JObject();
                body.Add("stanowisko", JSONWebService.GetStanowisko());
                body.Add("kategoria", symbolKategorii);
                body.Add("symbol", symbolPliku);

                // Errors from POST are not caught in this method and reach the caller as
                // iKsorisException.
                var result = JSONWebService.POST(Config.WebserviceAddress + "/webservice/json/pliki/pobierzPlikDane", body.ToString());

                if (!String.IsNullOrEmpty(result))
                {
                    try
                    {
                        JObject jsonObject = JObject.Parse(result);
                        var statusObj = jsonObject["wynik"];

                        if (statusObj == null)
                        {
                            return null;
                        }

                        var status = statusObj["status"];

                        if (status == null)
                        {
                            return null;
                        }


                        // Only an integer status of 0 counts as success; any other status, or a
                        // missing wynik, status or plik, gives null, as does an empty reply.
                        if (status.Type == JTokenType.Integer && (int)status == 0)
                        {
                            var plik = jsonObject["plik"];
                            if (plik == null)
                            {
                                return null;
                            }

                            return Convert.FromBase64String((string)plik);
                        }
                        else
                        {
                            return null;
                        }

                    }
                    catch (iKsorisException e)
                    {
                        // Only iKsorisException is logged here before being rethrown; errors from
                        // JObject.Parse or Convert.FromBase64String pass to the caller without
                        // being logged.
                        e.log();
                        throw e;
                    }
                }
            }

            return null;
        }
    }
}
