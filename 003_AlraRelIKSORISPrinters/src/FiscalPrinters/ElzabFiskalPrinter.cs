/*
 * Implements the fiscal printer interfaces for an Elzab device without any device protocol. The
 * serial port can be opened and closed, but every printer operation first logs its name through
 * FiscalPrinterLogEvent and then throws the FiscalPrinterException built by BrakSterownika.
 * Assigning PortName marks the printer as configured through IsSet. FiscalPrinterWarningEvent is
 * never raised in this class.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Elzab (elzabdr): drukarka Elzab obsługiwana przez sterownik producenta elzabdr, którego nie
    /// ma w tym kodzie. Port szeregowy jest otwierany jak w pozostałych sterownikach, a każda
    /// operacja na drukarce kończy się FiscalPrinterException.
    /// </summary>
    public class ElzabFiskalPrinter : IPrinter, IFiscalPrinter, IFiscalPrintable
    {
        private const string DRIVER = "Elzab";

        private SerialPort Port;
        private string _PortName;

        public event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        public event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;

        public string Symbol { get; set; } = "Elzab";
        public string Name { get; set; }
        public bool IsSet { get; private set; }
        public FiscalPrinterModel Model { get; set; }
        public bool ClosePortAfterOperation { get; set; }
        public int BaudRate { get; set; } = 9600;

        /// <summary>
        /// Any assignment, including null or an empty string, sets IsSet to true.
        /// </summary>
        public string PortName
        {
            get { return _PortName; }
            set
            {
                _PortName = value;
                IsSet = true;
            }
        }

        /// <summary>
        /// A new SerialPort is created with the current PortName and BaudRate (8 data bits, no
        /// parity, one stop bit) only when no open port exists. An already open port keeps its old
        /// settings even if PortName or BaudRate changed. Open throws for an unknown or busy port;
        /// otherwise the method returns 0.
        /// </summary>
        public int OpenPort()
        {
            if (Port == null || !Port.IsOpen)
            {
                Port = new SerialPort(PortName, BaudRate, Parity.None, 8, StopBits.One);
                Port.Open();
            }
            return 0;
        }

        /// <summary>
        /// Does nothing when the port was never opened or is already closed, and returns 0 in every
        /// case.
        /// </summary>
        public int ClosePort()
        {
            if (Port != null && Port.IsOpen)
                Port.Close();
            return 0;
        }

        /// <summary>
        /// The exception is returned, not thrown, so callers write throw BrakSterownika(...). The
        /// log event fires first, and the operation name also ends up in the exception's second
        /// message.
        /// </summary>
        private FiscalPrinterException BrakSterownika(string operacja)
        {
            FiscalPrinterLogEvent?.Invoke(this, new FiscalPrinterLogArg { Driver = DRIVER, Polecenie = operacja });
            return new FiscalPrinterException("Brak sterownika drukarki Elzab (elzabdr).", "Operacja " + operacja + " wymaga sterownika elzabdr.", DRIVER);
        }

        public void Init()
        {
            throw BrakSterownika("Init");
        }

        public void UstawCzas(DateTime newDate)
        {
            throw BrakSterownika("UstawCzas");
        }

        public DateTime PobierzCzas()
        {
            throw BrakSterownika("PobierzCzas");
        }

        public bool OtworzSzuflade()
        {
            throw BrakSterownika("OtworzSzuflade");
        }

        public bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty)
        {
            throw BrakSterownika("Drukuj");
        }
    }
}
