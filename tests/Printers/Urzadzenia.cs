/*
 * Starts printer stub programs from the repository's stubs folder as child processes under mono,
 * and provides minimal implementations of the printer library's interfaces for building tickets,
 * receipt items and invoices in tests. The base constructor builds the command line with a
 * temporary log path added last, starts the process and takes its first output line as the port.
 * Polecenie then exchanges one line at a time with the child, and Dispose ends it and removes the
 * log. Each subclass reads that log back in its own form: lines for the fiscal printer, raw bytes
 * for Boca. Repo finds the repository root and build configuration from the test's output
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AlraRel.IKSORIS.Printers;

namespace Tests.Printers
{
    /// <summary>
    /// Runs a device stand-in (stubs/&lt;projekt&gt;) as its own process; the first line it prints
    /// (its port) is kept, and what it records goes to the log file named last on its command line.
    /// </summary>
    internal class Urzadzenie : IDisposable
    {
        private readonly Process proces;
        /// <summary>
        /// Path.GetTempFileName creates an empty file before the constructor body runs, so the path
        /// already exists when it is appended to the child's arguments.
        /// </summary>
        protected readonly string log = Path.GetTempFileName();
        public string Port { get; private set; }

        protected static string Katalog(string projekt)
        {
            // For example, "BocaPrinterDevice" under a Debug build resolves to
            // <repo>/stubs/BocaPrinterDevice/bin/Debug/net48.
            return Path.Combine(Repo.Katalog, "stubs", projekt, "bin", Repo.Konfiguracja, "net48");
        }

        protected Urzadzenie(string projekt, params string[] args)
        {
            string exe = Path.Combine(Katalog(projekt), projekt + ".exe");
            // The order is the executable, then the caller's arguments, then the log path, each
            // wrapped in double quotes so paths with spaces stay one argument; for example,
            // ("FiscalPrinterDevice", "p") yields "…exe" "p" "/tmp/…".
            var psi = new ProcessStartInfo("mono", string.Join(" ", new[] { exe }.Concat(args).Concat(new[] { log }).Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            proces = Process.Start(psi);
            // Blocks until the child writes its first line; if the child exits before writing one,
            // ReadLine returns null and Port stays null.
            Port = proces.StandardOutput.ReadLine();
        }

        /// <summary>Hands the stand-in one line on its input and waits until it echoes it.</summary>
        public void Polecenie(string linia)
        {
            proces.StandardInput.WriteLine(linia);
            proces.StandardInput.Flush();
            // The echoed line is discarded; waiting for it keeps the test in step with the child,
            // so the command has been taken before the next step runs.
            proces.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            // Closing input gives the child end of input; it gets five seconds to exit before
            // being killed, and only then is the log deleted.
            proces.StandardInput.Close();
            if (!proces.WaitForExit(5000))
                proces.Kill();
            File.Delete(log);
        }
    }

    /// <summary>The fiscal printer stand-in (stubs/FiscalPrinterDevice) on a new pseudo-terminal.</summary>
    internal sealed class UrzadzenieFiskalne : Urzadzenie
    {
        [DllImport("__Internal")]
        private static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so both
        /// mappings are in place for every fiscal printer test.
        /// </summary>
        static UrzadzenieFiskalne()
        {
            // Mono 6.8 cannot set DTR/RTS on a pseudo-terminal (the stand-in's port): its
            // set_signal is taken from the stand-in's libptysignal.so for this process, as the
            // README's ~/.mono/config lines do for the program.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", Path.Combine(Katalog("FiscalPrinterDevice"), "libptysignal.so"), "set_signal");
            // The null function names map every other MonoPosixHelper function to
            // libMonoPosixHelper.so; the set_signal entry is inserted first so it applies to that
            // one function.
            mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
        }

        public UrzadzenieFiskalne(string protokol) : base("FiscalPrinterDevice", protokol)
        {
        }

        /// <summary>
        /// Rereads the whole log on each access, giving one element per line written so far.
        /// </summary>
        public List<string> Ramki { get { return File.ReadAllLines(log).ToList(); } }
    }

    /// <summary>The Boca network printer stand-in (stubs/BocaPrinterDevice) on 127.0.0.1.</summary>
    internal sealed class UrzadzenieBoca : Urzadzenie
    {
        public UrzadzenieBoca() : base("BocaPrinterDevice")
        {
        }

        public byte[] Dane { get { return File.ReadAllBytes(log); } }
    }

    internal static class Repo
    {
        public static string Katalog
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Climbs parent directories until one holds iKSORIS_Raporty.sln; if none does, dir
                // becomes null and this throws.
                while (!File.Exists(Path.Combine(dir.FullName, "iKSORIS_Raporty.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string Konfiguracja
        {
            // The name of the base directory's parent: for example, …/bin/Debug/net48/ is trimmed
            // to …/bin/Debug/net48, whose parent is Debug.
            get { return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name; }
        }
    }

    internal class Pozycja : IPozycjaParagonu
    {
        public decimal Cena { get; set; }
        public decimal CenaPrzedRabatem { get { return Cena; } }
        public decimal Ilosc { get; set; }
        public string NazwaTowaru { get; set; }
        public string OpisTowaru { get; set; } = "";
        public string PTU { get; set; }
        public string Pkwiu { get; set; }
        public bool Rabat { get { return false; } }
        public decimal RabatKwota { get { return 0; } }
        public string RabatNazwa { get { return null; } }
        public decimal RabatProcent { get { return 0; } }
        /// <summary>
        /// With no discount, Cena 12.50 and Ilosc 2 give 25.00, and the pre-discount values always
        /// equal the current ones.
        /// </summary>
        public decimal Wartosc { get { return Cena * Ilosc; } }
        public decimal WartoscPrzedRabatem { get { return Wartosc; } }
    }

    internal class Sterownik : ITicketPrinterDriver
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public int Typ { get; set; }
    }

    /// <summary>A ticket as the application gives it: its pattern for the driver.</summary>
    internal class Bilet : IPrintableTicket
    {
        public string Wzorzec;
        /// <summary>
        /// Always pattern id 1; GetPattern ignores its driver and other arguments and returns
        /// Wzorzec unchanged.
        /// </summary>
        public int GetIdWzorcaWydruku(int wzorzecalternatywny) { return 1; }
        public string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null) { return Wzorzec; }
        public System.Drawing.Bitmap GetSystemImage(int number) { return null; }
    }

    internal class Forma : IFormaPlatnosci
    {
        public string Nazwa { get; set; }
        public FiscalFormyPlatnosci TypNaParagonie { get; set; }
    }

    internal class Faktura : IFiskalFakturaVat
    {
        public string NumerFaktury { get; set; }
        public string NazwaNabywcy { get; set; }
        public string AdresNabywcy { get; set; }
        public string NumerNip { get; set; }
        public string NumerPesel { get; set; }
        public string FormaPlatnosci { get; set; }
        public string TerminPlatnosci { get; set; }
        public string Uwagi { get; set; }
        public decimal WartoscBrutto { get; set; }
        public string ImieNazwiskoKasjera { get; set; }
        public string ImieNazwiskoKlienta { get; set; }
    }
}
