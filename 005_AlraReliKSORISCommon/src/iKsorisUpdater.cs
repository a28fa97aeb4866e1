/*
 * Asks update servers for a newer module version and downloads the update file. CheckUpdates tries
 * the configured URLs in turn, parses the first non-empty XML answer, compares it with the calling
 * assembly's version and returns a DownloadInfo, or null on any failure. DownloadUpdate fetches
 * that file on a worker thread and blocks until Completed signals the shared ManualResetEvent.
 */
using System;
using System.Net;
using System.Security;
using System.Threading;
using System.Xml;
using AlraRel.Tools.Security;
using System.Reflection;
using System.IO;
using System.ComponentModel;

namespace AlraRel.iKSORIS.Common
{
   
   public class iKsorisUpdater
   {
      public delegate void DownloadCompletedDelegate(AsyncCompletedEventArgs e);

      public event DownloadCompletedDelegate DownloadCompleted;

      public delegate void DownloadProgressDelegate(int progress);

      public event DownloadProgressDelegate DownloadProgress;

      /// <summary>
      /// Server that answered CheckUpdates; reused for the file URL so the download comes from the
      /// same server.
      /// </summary>
      private String _WybranyAdresSerwera = "";

      /// <summary>
      /// Pobiera info o najnowszej dostępnej wersji
      /// </summary>
      /// <returns></returns>
      public DownloadInfo CheckUpdates()
      {
         // Process-wide settings: every later WebRequest in the process goes without the default
         // proxy and may use TLS 1.0, 1.1 or 1.2.
         WebRequest.DefaultWebProxy = null;
         System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls
           | System.Net.SecurityProtocolType.Tls11
           | System.Net.SecurityProtocolType.Tls12;

         String result = "";
         foreach (string url in Config.Aktualizacje_URLs)
         {
            try
            {
               // The lic parameter is an MD5 hash of the licensee's LicencjaDla; if the licensee
               // lookup throws, the catch below skips this URL like any other failure.
               string temp = url + "/aktualizacja.php?id_modulu=" + Config.ID_MODULU + "&lic=" + MD5ServiceProvider.Compute(Firma.LicencjobiorcaDane.LicencjaDla, true);
               if (!temp.StartsWith("http"))
               {
                  temp = "http://" + temp;
               }

               using (TimeoutWebClient wc = new TimeoutWebClient())
               {
                  result = wc.DownloadString(temp);
               }
               // The first server giving a non-empty answer wins; empty answers and exceptions,
               // including the one-second timeout, move on to the next URL.
               if (!String.IsNullOrEmpty(result))
               {
                  _WybranyAdresSerwera = url;
                  break;
               }
            }
            catch (Exception)
            {//no i co? i nic
            }
         }
         if (String.IsNullOrEmpty(result))
         {
            return null;
         }
         try
         {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(result);
            // Expects a root odpowiedz with status "0" and a wersja element whose major, minor and
            // filename children carry value attributes; a missing element throws into the outer
            // catch, giving null.
            if (doc["odpowiedz"].GetAttribute("status") != "0")
            {
               return null;
            }
            XmlNodeList list = doc.GetElementsByTagName("wersja");
            // More than one wersja is rejected; none leaves node null, and the member access below
            // then lands in the catch.
            if (list.Count > 1)
            {
               return null;
            }
            XmlNode node = list[0];

            int maj;
            int min;

            if (!int.TryParse(node["major"].GetAttribute("value"), out maj))
            {
               return null;
            }

            if (!int.TryParse(node["minor"].GetAttribute("value"), out min))
            {
               return null;
            }


            Version ver = Assembly.GetCallingAssembly().GetName().Version;

            //to sprawdzanie nie obejmuje dzialen ale i tak nie powinno byc uaktualnien wersji 'w poprzek'
            if (maj > ver.Minor || (maj == ver.Minor && min > ver.Build))
            {
               String file = _WybranyAdresSerwera + "/aktualizacja.php?getfile=1&id_modulu=" + Config.ID_MODULU + "&lic=" + MD5ServiceProvider.Compute(Firma.LicencjobiorcaDane.LicencjaDla, true);
               if (!file.StartsWith("http"))
               {
                  file = "http://" + file;
               }
               // Path.GetFileName keeps only the last path component of the server's name, and
               // empty, "." or ".." are refused, so the file lands directly in the temp folder.
               String fileName = Path.GetFileName(node["filename"].GetAttribute("value"));
               if (String.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
               {
                  return null;
               }
               String destType = Path.GetTempPath() + "/" + fileName;

               return new DownloadInfo
               {
                  url = file,
                  filename = destType,
                  wersja = maj + "." + min
               };
            }
         }
         catch (Exception)
         {
         }
         return null;
      }


      private ManualResetEvent ma = new ManualResetEvent(false);
      /// <summary>
      /// Pobiera plik aktualizacji
      /// </summary>
      /// <param name="info"></param>
      public void DownloadUpdate(DownloadInfo info)
      {
         ma.Reset();
         Thread t = new Thread(new ParameterizedThreadStart(startDownload));
         t.Start(info);

         // Blocks until Completed runs, so the progress and completion events fire from the
         // WebClient callbacks, not on the blocked caller's thread.
         ma.WaitOne();
      }

      private void startDownload(object downloadInfo)
      {
         DownloadInfo info = (DownloadInfo)downloadInfo;

         WebClient client = new WebClient();
         client.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 8.0)");
         client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
         client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);



         client.DownloadFileAsync(new Uri(info.url), info.filename, info);
      }

      private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
      {
         if (DownloadProgress != null)
         {
            DownloadProgress(e.ProgressPercentage);
         }
      }

      /// <summary>
      /// Both branches raise DownloadCompleted with the same arguments and release the waiting
      /// caller; handlers have to check e.Error and e.Cancelled themselves.
      /// </summary>
      private void Completed(object sender, AsyncCompletedEventArgs e)
      {
         if (e.Error != null)
         {
            if (DownloadCompleted != null)
            {
               DownloadCompleted(e);
            }
            ma.Set();
            return;
         }

         if (DownloadCompleted != null)
         {
            DownloadCompleted(e);
         }
         ma.Set();
      }

   }

   public class DownloadInfo
   {
      public string wersja;
      public string url;
      public string filename;
   }

   /// <summary>
   /// Zapewnia klientowi web max 1 sekundę na odpowiedź, później wyjątek
   /// </summary>
   class TimeoutWebClient : WebClient
   {
      protected override WebRequest GetWebRequest(Uri address)
      {
         HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
         request.Timeout = 1000;
         return request;
      }
   }
}
