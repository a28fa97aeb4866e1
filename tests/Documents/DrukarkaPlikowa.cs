using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tests.Documents
{
    /// <summary>
    /// The printer "Plik" of the user's file printer (stubs/Drukarka/drukarka-plik.sh: cupsd from the cups-daemon
    /// package, on a socket in a temporary folder, pointed at by CUPS_SERVER), started for the test; CUPS keeps
    /// every job's data, the PostScript Mono's PrintDocument sends. Wydruki() gives the text drawn in each job, in job order.
    /// One server a test run (Mono keeps the printers it has seen), gone with the test process.
    /// </summary>
    internal sealed class DrukarkaPlikowa
    {
        private static DrukarkaPlikowa _Serwer;
        public static DrukarkaPlikowa Serwer => _Serwer ?? (_Serwer = new DrukarkaPlikowa());
        public const string Nazwa = "Plik";
        private readonly string katalog = Path.Combine(Path.GetTempPath(), "cups_" + Guid.NewGuid().ToString("N").Substring(0, 8));

        private DrukarkaPlikowa()
        {
            if (!File.Exists("/usr/sbin/cupsd"))
                throw new InvalidOperationException("no /usr/sbin/cupsd: the print test needs the cups-daemon package");
            string gniazdo = Path.Combine(katalog, "cups.sock");
            // A shell starts cupsd and, once this test process has gone (however it ends), stops it and removes the folder.
            string skrypt = "bash " + TestDatabase.RepoFile("stubs/Drukarka/drukarka-plik.sh") + " " + katalog + " >/dev/null; "
                + "while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; "
                + "pkill -f '^cupsd -f -C " + katalog + "/'; while pgrep -f '^cupsd -f -C " + katalog + "/' >/dev/null; do sleep 0.2; done; rm -rf " + katalog;
            Process.Start(new ProcessStartInfo("/bin/sh", "-c \"" + skrypt + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            for (int i = 0; i < 100 && !File.Exists(gniazdo); i++)
                Thread.Sleep(100);
            if (!File.Exists(gniazdo))
                throw new InvalidOperationException("cupsd did not start: " + Log());
            Environment.SetEnvironmentVariable("CUPS_SERVER", gniazdo);
        }

        private string Log()
        {
            string log = Path.Combine(katalog, "log", "error_log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        /// <summary>The data files of the jobs so far, in the order they came.</summary>
        public List<string> Zadania()
        {
            return Directory.GetFiles(Path.Combine(katalog, "spool"), "d*-001").OrderBy(f => f, StringComparer.Ordinal).ToList();
        }

        /// <summary>The text of each job the printer got after the jobs named, in the order they came (one string a drawn line).</summary>
        public List<List<string>> Wydruki(List<string> poprzednie)
        {
            return Zadania().Except(poprzednie)
                .Select(f => Tekst(File.ReadAllText(f, Encoding.GetEncoding("ISO-8859-1")))).ToList();
        }

        /// <summary>
        /// The strings of the PostScript's text operators ("[(a)40(b)]TJ", "(ab)Tj"), one line each; the escapes
        /// undone. Text in the ASCII range comes out as drawn.
        /// </summary>
        internal static List<string> Tekst(string postscript)
        {
            var linie = new List<string>();
            foreach (Match m in Regex.Matches(postscript, @"\[((?:\((?:\\.|[^\\)])*\)|[^\]])*)\]\s*TJ|(\((?:\\.|[^\\)])*\))\s*Tj", RegexOptions.Singleline))
            {
                string operandy = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                var linia = new StringBuilder();
                foreach (Match s in Regex.Matches(operandy, @"\(((?:\\.|[^\\)])*)\)", RegexOptions.Singleline))
                    linia.Append(Regex.Replace(s.Groups[1].Value, @"\\([0-7]{1,3}|.)",
                        e => char.IsDigit(e.Groups[1].Value[0]) ? ((char)Convert.ToInt32(e.Groups[1].Value, 8)).ToString() : e.Groups[1].Value));
                linie.Add(linia.ToString());
            }
            return linie;
        }
    }
}
