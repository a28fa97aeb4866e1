/*
 * Sends JSON text to a web service by HTTP POST and returns the raw reply body as a string, and
 * builds the stanowisko object that callers put into each request body.
 */
using Newtonsoft.Json.Linq;
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.Tools;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace AlraRel.iKSORIS.Common.JSONWebService
{
    public static class JSONWebService
    {
        /// <summary>
        /// Takes the id and identyfikator of Stanowisko.Aktualne; both requests in PlikiWebService
        /// send this object under the stanowisko key.
        /// </summary>
        public static JObject GetStanowisko()
        {
            JObject stanowisko = new JObject
            {
                {"id",Stanowisko.Aktualne.Id },
                {"identyfikator",Stanowisko.Aktualne.Identyfikator }
            };

            return stanowisko;
        }

        /// <summary>
        /// Odpyta WS i zwróci odpowiedź
        /// </summary>
        /// <param name="url"></param>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        public static string POST(string url, string jsonContent)
        {
            if (!url.StartsWith("http"))
            {
                url = "http://" + url;
            }
            

            // This setting is process-wide, so it also applies to other connections opened later
            // in the same process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            httpWebRequest.Proxy = null;
            // ContentLength is the UTF-8 byte count rather than the character count, so text with
            // non-ASCII letters is sized correctly.
            var data = new UTF8Encoding().GetBytes(jsonContent);
            httpWebRequest.ContentLength = data.Length;
            httpWebRequest.ContentType = "application/json";

            try
            {
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                }

                using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();
                        return result;
                    }
                }
            }
            catch (WebException e)
            {
                // Only WebException is wrapped in iKsorisException; errors raised earlier, such as
                // from WebRequest.Create, propagate unchanged.
                throw new iKsorisException("Błąd podczas wysyłania danych do WS", "Błąd podczas wysyłania danych do WS", e);
            }
        }
    }
}
