// Stand-in for the outside update server that iKsorisUpdater.CheckUpdates asks at the program's start.
// Usage: UpdateServer.exe <port> <folder>. Listens on http://127.0.0.1:<port>/ and answers
//   /aktualizacja.php?...            with <folder>/aktualizacja.xml (the version answer: odpowiedz/wersja),
//   /aktualizacja.php?getfile=1&...  with the file that answer names in wersja/filename (from the same folder).
// Anything else gets 404. Each request is written to the console.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace UpdateServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("UpdateServer.exe <port> <folder>");
                return 2;
            }
            string folder = Path.GetFullPath(args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("UpdateServer: http://127.0.0.1:" + args[0] + "/ <- " + folder);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                string path = ctx.Request.Url.AbsolutePath;
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
                try
                {
                    byte[] body = null;
                    if (path == "/aktualizacja.php")
                    {
                        string odpowiedz = Path.Combine(folder, "aktualizacja.xml");
                        if (ctx.Request.QueryString["getfile"] == "1")
                        {
                            var doc = new XmlDocument();
                            doc.Load(odpowiedz);
                            var plik = doc.SelectSingleNode("/odpowiedz/wersja/filename") as XmlElement;
                            string nazwa = plik == null ? null : Path.GetFileName(plik.GetAttribute("value"));
                            if (!string.IsNullOrEmpty(nazwa) && File.Exists(Path.Combine(folder, nazwa)))
                                body = File.ReadAllBytes(Path.Combine(folder, nazwa));
                        }
                        else if (File.Exists(odpowiedz))
                            body = Encoding.UTF8.GetBytes(File.ReadAllText(odpowiedz));
                    }
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null)
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    ctx.Response.StatusCode = 500;
                }
                ctx.Response.Close();
            }
        }
    }
}
