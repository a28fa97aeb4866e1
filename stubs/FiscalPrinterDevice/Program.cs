// Device stand-in: runs a fiscal printer on a new pseudo-terminal until stdin closes or the
// process is stopped.
//   mono FiscalPrinterDevice.exe posnet|thermal [log file] [model] [version]
// The first line printed is the port name (/dev/pts/N) to give the driver as its port; every
// frame the driver sends is appended to the log file, one line each. A line "klawisz N" on stdin
// makes the Posnet device's next command wait N ms for a key press; each line is echoed once done.
using System;

namespace FiscalPrinterDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || (args[0] != "posnet" && args[0] != "thermal"))
            {
                Console.Error.WriteLine("usage: FiscalPrinterDevice.exe posnet|thermal [log file] [model] [version]");
                return 2;
            }
            string log = args.Length > 1 ? args[1] : null;
            Drukarka drukarka;
            if (args[0] == "posnet")
            {
                var posnet = new PosnetDrukarka(log);
                if (args.Length > 2) posnet.Model = args[2];
                if (args.Length > 3) posnet.Wersja = args[3];
                drukarka = posnet;
            }
            else
            {
                var thermal = new ThermalDrukarka(log);
                if (args.Length > 2) thermal.Model = args[2];
                if (args.Length > 3) thermal.Wersja = args[3];
                drukarka = thermal;
            }
            Console.WriteLine(drukarka.PortName);
            Console.Out.Flush();
            string linia;
            while ((linia = Console.In.ReadLine()) != null)
            {
                int ms;
                if (drukarka is PosnetDrukarka && linia.StartsWith("klawisz ") && int.TryParse(linia.Substring(8), out ms))
                    ((PosnetDrukarka)drukarka).Klawisz = ms;
                Console.WriteLine(linia);
                Console.Out.Flush();
            }
            drukarka.Dispose();
            return 0;
        }
    }
}
