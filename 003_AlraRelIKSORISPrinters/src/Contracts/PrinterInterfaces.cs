using System;
using System.Collections.Generic;
using System.Drawing;
using AlraRel.IKSORIS.Printers.FiscalPrintersModels;

namespace AlraRel.IKSORIS.Printers
{
    /// <summary>
    /// Każda drukarka: nazwa (systemowa lub własna) i czy została poprawnie ustawiona.
    /// </summary>
    public interface IPrinter
    {
        string Name { get; set; }
        bool IsSet { get; }
    }

    /// <summary>
    /// Drukarka zainstalowana w systemie (bufor wydruku Windows).
    /// </summary>
    public interface ISystemPrinter
    {
        bool CheckOnline();
        bool IsInstaled();
    }

    /// <summary>
    /// Sterownik drukarki biletów (rekord z bazy); Typ wybiera klasę w PrintersFactory.
    /// </summary>
    public interface ITicketPrinterDriver
    {
        int Id { get; }
        string Nazwa { get; }
        int Typ { get; }
    }

    /// <summary>
    /// Obiekt drukowany na drukarce biletów według wzorca.
    /// </summary>
    public interface IPrintableTicket
    {
        int GetIdWzorcaWydruku(int wzorzecalternatywny);
        string GetPattern(ITicketPrinterDriver driver, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null);
        Bitmap GetSystemImage(int number);
    }

    /// <summary>
    /// Drukarka, do której można przekazywać bilety.
    /// </summary>
    public interface ITicketPrintable
    {
    }

    /// <summary>
    /// Drukarka biletów: bufor biletów drukowanych według wzorców sterownika.
    /// </summary>
    public interface ITicketPrinter
    {
        string Name { get; set; }
        bool IsSet { get; }
        bool IsConfigured { get; }
        ITicketPrinterDriver Driver { get; set; }
        int CodePage { get; set; }
        Dictionary<string, string> GlobalParams { get; set; }
        bool DrukujJakoOsobneZadania { get; set; }
        void AddTicketToPrintBuffer(IPrintableTicket ticket);
        void AddTicketToPrintBuffer(ICollection<IPrintableTicket> ticketList);
        bool PrintTickets(int wzorzecalternatywny = 0, Dictionary<string, string> additionaData = null);
        void Clearbuffer();
    }

    /// <summary>
    /// Zwraca wzorzec wydruku o podanym id dla sterownika.
    /// </summary>
    public delegate string GetPatternDelegate(ITicketPrinterDriver driver, int idWzorca);

    /// <summary>
    /// Forma płatności na paragonie fiskalnym. Nazwy z wielkich liter (sterowniki) i z małych
    /// (dokumenty) oznaczają te same wartości.
    /// </summary>
    public enum FiscalFormyPlatnosci
    {
        Undefined,
        GOTOWKA,
        KARTA,
        PRZELEW,
        ZAPLACONO_PRZELEWEM,
        BusinessCard,
        GiftCard,
        Gotowka = GOTOWKA,
        Karta = KARTA
    }

    public interface IFormaPlatnosci
    {
        string Nazwa { get; }
        FiscalFormyPlatnosci TypNaParagonie { get; }
    }

    public interface IPozycjaParagonu
    {
        decimal Cena { get; }
        decimal CenaPrzedRabatem { get; }
        decimal Ilosc { get; }
        string NazwaTowaru { get; }
        string OpisTowaru { get; }
        string PTU { get; }
        string Pkwiu { get; }
        bool Rabat { get; }
        decimal RabatKwota { get; }
        string RabatNazwa { get; }
        decimal RabatProcent { get; }
        decimal Wartosc { get; }
        decimal WartoscPrzedRabatem { get; }
    }

    public interface IFiskalFakturaVat
    {
        string NumerFaktury { get; }
        string NazwaNabywcy { get; }
        string AdresNabywcy { get; }
        string NumerNip { get; }
        string NumerPesel { get; }
        string FormaPlatnosci { get; }
        string TerminPlatnosci { get; }
        string Uwagi { get; }
        decimal WartoscBrutto { get; }
        string ImieNazwiskoKasjera { get; }
        string ImieNazwiskoKlienta { get; }
    }

    /// <summary>
    /// Drukowanie paragonu fiskalnego.
    /// </summary>
    public interface IFiscalPrintable
    {
        bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty);
        event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;
    }

    /// <summary>
    /// Drukarka fiskalna na porcie szeregowym.
    /// </summary>
    public interface IFiscalPrinter
    {
        string Name { get; set; }
        bool IsSet { get; }
        string PortName { get; set; }
        FiscalPrinterModel Model { get; set; }
        bool ClosePortAfterOperation { get; set; }
        int OpenPort();
        int ClosePort();
        void Init();
        void UstawCzas(DateTime newDate);
        DateTime PobierzCzas();
        bool OtworzSzuflade();
        bool Drukuj(string numerSystemowy, string kodKreskowy, string kasa, string kasjer, decimal suma, List<IPozycjaParagonu> pozycje, IFormaPlatnosci formaPlatnosci, List<Wplata> wplaty);
        event FiscalPrinterWarningArg.FiscalPrinterWarningEventDelegate FiscalPrinterWarningEvent;
        event FiscalPrinterLogArg.FiscalPrinterLogEventDelegate FiscalPrinterLogEvent;
    }

    /// <summary>
    /// Odczyt typu i wersji drukarki.
    /// </summary>
    public interface IVersionChecker
    {
        PosnetWersja? OdczytajTypiWersje();
    }

    /// <summary>
    /// Drukarka potwierdzeń transakcji terminala płatniczego.
    /// </summary>
    public interface ITerminalPrinter
    {
        void DrukujPotwierdzenie(PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult.TransactionPrintoutFirstData dane, bool kopiaKlient);
    }
}
