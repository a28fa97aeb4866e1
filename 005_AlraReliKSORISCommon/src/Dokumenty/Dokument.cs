/*
 * Builds, loads, prints and changes sales and stock documents kept in t_dokumenty, one object per
 * row. GetData turns a filter dictionary into one SQL query, and UtworzObiektKlasy creates the
 * subclass that matches each row's dok_idtypudokumentu. Collections of positions, tickets,
 * vouchers, passes and payments load on first read and are cached in private fields, so reading
 * any of them can run a database query. Changes go through database functions, each given the
 * logged-in employee and an action id from Akcja.GetByName, and most fields of the object are not
 * updated afterwards. The printing methods fill each ticket printer's buffer with the items whose
 * print template belongs to it, print, then turn printer messages and TicketPrinterException into
 * iKsorisException.
 */
using AlraRel.iKSORIS.Common.Exceptions;
using AlraRel.iKSORIS.Common.KartyKlienta;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.Tools.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using AlraRel.iKSORIS.Common.Raporty;
using AlraRel.iKSORIS.Common.Wydruki.Dokumenty;
using AlraRel.iKSORIS.Common.BiletyZbiorcze;
using AlraRel.Tools.Collections;
using AlraRel.iKSORIS.Common.Wydruki;
using AlraRel.iKSORIS.Common.JPK;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using AlraRel.iKSORIS.Common.Rezerwacje;
using AlraRel.iKSORIS.Common.PakietyVoucherow;
using AlraRel.iKSORIS.Common.Dokumenty.Rodzaje;
using AlraRel.iKSORIS.Common.Transpondery;
using System.IO;
using DevExpress.XtraReports.UI;

namespace AlraRel.iKSORIS.Common.Dokumenty
{
    /// <summary>
    /// Base type for every document kind; UtworzObiektKlasy picks a subclass by type id and falls
    /// back to this class for ids it doesn't map. It implements ISortableObject, so lists can order
    /// documents by NumerPelny with the custom comparison in Compare.
    /// </summary>
    public class Dokument : ISortableObject
    {
        /// <summary>
        /// Values for the "Sort" filter key in GetData. Each value adds its column to ORDER BY, and
        /// the _DESC variants add it in descending order.
        /// </summary>
        public enum SORTTYPE
        {
            ID,
            ID_DESC,
            NUMER,
            NUMER_DESC,
            MIESIAC,
            MIESIAC_DESC,
            ROK,
            ROK_DESC
        }

        #region Pola i właściwości

        /// <summary>
        /// Backing field for Id. The property is virtual, so subclasses can override it, and every
        /// lazy collection below queries by its current value.
        /// </summary>
        private int _Id;
        public virtual int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// Links to earlier and later documents, read from PostgreSQL integer-array columns. The
        /// "PoprzednieId" and "NastepneId" filters in GetData search these arrays from the other
        /// side.
        /// </summary>
        public int[] IdDokumentyPoprzednie { get; set; }
        public int[] IdDokumentyNastepne { get; set; }
        public int[] IdZamowien { get; set; }
        public int[] IdWydanZewnetrznych { get; set; }

        public int IdDokumentuSprzedazy { get; set; }
        public int IdDokumentuRV { get; set; }

        /// <summary>
        /// Links between receipts and invoices, read from array columns. An invoice can list
        /// several receipts, and a receipt can list several invoices.
        /// </summary>
        public int[] Paragon_IdFaktur { get; set; }
        public int[] Faktura_IdParagonow { get; set; }

        public bool FakturaDoParagonu { get; set; }

        public int[] Faktura_IdParagonowZerujacych { get; set; }
        public int IdOstatniegoDokumentuSprzedazy { get; set; }
        public int IdTypuDokumentu { get; set; }
        public int IdPodtypuDokumentu { get; set; }
        /// <summary>
        /// Read from dok_typkorekty; ID_TYP_KOREKTY_AKTUALNE_WRTOSCI at the end of the class
        /// documents the value 2.
        /// </summary>
        public int TypKorekty { get; set; }
        public int IdSprzedawcy { get; set; }
        public int IdWystawcy { get; set; }
        public int IdDanychKontrahenta { get; set; }
        public string NumerPelny { get; set; }
        /// <summary>
        /// Numer, Miesiac and Rok, together with Prefix and Sufix, are the parts Compare uses to
        /// order by NumerPelny. The SORTTYPE values sort on the same columns.
        /// </summary>
        public int Numer { get; set; }
        public int Miesiac { get; set; }
        public int Rok { get; set; }
        /// <summary>
        /// Starts as an empty string. The row constructor always overwrites it, either from
        /// dok_miejscewystawienia or from the seller's town.
        /// </summary>
        public string MiejsceWystawienia { get; set; } = "";
        public DateTime DataWystawienia { get; set; }
        public DateTime DataSprzedazy { get; set; }
        /// <summary>
        /// Nullable because their columns can be NULL. DataSplaty is read from dok_zaplacono.
        /// </summary>
        public DateTime? DataDostawy { get; set; }
        public DateTime? DataSplaty { get; set; }
        public DateTime DataObowiazkuPodatkowego { get; set; }
        public int IdFormyPlatnosci { get; set; }
        public int IdMagazynu { get; set; }
        public int IdMagazynuDo { get; set; }
        public bool LiczOdNetto { get; set; }
        public DateTime? TerminPlatnosci { get; set; }
        private decimal _WartoscBrutto;
        /// <summary>
        /// The amounts are virtual properties over private fields so that subclasses can override
        /// how they are read or written. The row constructor fills them from the dok_ columns.
        /// </summary>
        public virtual decimal WartoscBrutto
        {
            get { return _WartoscBrutto; }
            set { _WartoscBrutto = value; }
        }
        private decimal _WartoscNetto;
        public virtual decimal WartoscNetto
        {
            get { return _WartoscNetto; }
            set { _WartoscNetto = value; }
        }
        private decimal _WartoscVat;
        public virtual decimal WartoscVat
        {
            get { return _WartoscVat; }
            set { _WartoscVat = value; }
        }
        private decimal _Bilans;
        /// <summary>
        /// Sign of the balance drives the "DokumentZwrotu" filter: true selects documents whose
        /// dok_bilans is below zero, false those at zero or above.
        /// </summary>
        public virtual decimal Bilans
        {
            get { return _Bilans; }
            set { _Bilans = value; }
        }
        private decimal _DoZaplaty;

        /// <summary>
        /// Amount due. GetKwotaDoSplaty subtracts the payments on the database side, not this
        /// cached value.
        /// </summary>
        public virtual decimal DoZaplaty
        {
            get { return _DoZaplaty; }
            set { _DoZaplaty = value; }
        }
        private decimal _BiezacaWartosc;

        public virtual decimal BiezacaWartosc
        {
            get { return _BiezacaWartosc; }
            set { _BiezacaWartosc = value; }
        }
        public int IdKasy { get; set; }
        public int IdPracownika { get; set; }
        /// <summary>
        /// The meaning depends on the document type; StatusString turns it into text.
        /// GetLiczbaParagonowBezFiskalizacji and DrukujPoWystawieniu test particular values.
        /// </summary>
        public int Status { get; set; }
        public DateTime DataUtworzenia { get; set; }
        public DateTime DataModyfikacji { get; set; }
        public int IdStanowiska { get; set; }
        public string Uwagi { get; set; }
        public int IdNumeracji { get; set; }
        public string Prefix { get; set; }
        public string Sufix { get; set; }
        public string Wzorzec { get; set; }
        public string Komentarz { get; set; }
        public int IdWaluty { get; set; }
        public bool Splacony { get; set; }
        public int IdKategorii { get; set; }
        public bool Zwrocony { get; set; }
        public string Identyfikator { get; set; }
        /// <summary>
        /// Anulowany blocks editing (CzyEdycjaMozliwa) and ticket generation, and StatusString
        /// reports it first for type 4.
        /// </summary>
        public bool Anulowany { get; set; }
        public int IdTypuNastepnegoDokumentu { get; set; }
        public int IdSposobuDostawy { get; set; }
        public DateTime? DataDuplikatu { get; set; }
        /// <summary>
        /// Ticket template id. Each print method resolves printable items against it, or against a
        /// replacement passed in, to find which printer takes them.
        /// </summary>
        public int WzorzecBiletow { get; set; }
        public int IdKlienta { get; set; }
        public int IdDanychPlatnika { get; set; }
        public int IdDanychOdbiorcy { get; set; }
        /// <summary>
        /// Country id and value of the tax number printed on a receipt, read from the
        /// dok_paragon_nip_ columns.
        /// </summary>
        public int Paragon_NIP_IdKraju { get; set; }
        public string Paragon_NIP_Wartosc { get; set; }
        public bool PodzielonaPlatnosc { get; set; }
        /// <summary>
        /// Raw ids; JPK_Kody maps them to JPK_Kod objects on every read.
        /// </summary>
        public int[] JPK_Kody_Ids { get; set; }
        public DaneFirmy Sprzedawca { get; set; }
        private DaneFirmy _Wystawca;
        /// <summary>
        /// Loads the issuer on first read and caches it. When IdWystawcy is 0 the seller is used
        /// instead. Changing IdWystawcy later has no effect unless the property is first set to
        /// null.
        /// </summary>
        public DaneFirmy Wystawca
        {
            get
            {
                if (_Wystawca == null)
                {
                    if (IdWystawcy != 0)
                    {
                        _Wystawca = DaneFirmy.GetDataById(IdWystawcy);
                    }
                    else
                    {
                        _Wystawca = Sprzedawca;
                    }
                }
                return _Wystawca;
            }
            set { _Wystawca = value; }
        }
        public Kontrahent Kontrahent { get; set; }
        private Kontrahent _Odbiorca;
        /// <summary>
        /// Never returns null. If IdDanychOdbiorcy is 0, or the lookup finds nothing, an empty
        /// Kontrahent is created and cached, so Save and WystawKorekteDanych can always read
        /// IdDanychKontrahenta.
        /// </summary>
        public Kontrahent Odbiorca
        {
            get
            {
                if (_Odbiorca == null && IdDanychOdbiorcy != 0)
                {
                    _Odbiorca = Kontrahent.GetDataByIdDanych(IdDanychOdbiorcy);
                }
                if (_Odbiorca == null)
                {
                    _Odbiorca = new Kontrahent();
                }
                return _Odbiorca;
            }
            set { _Odbiorca = value; }
        }
        private Kontrahent _Platnik;
        /// <summary>
        /// Works like Odbiorca but for the payer, using IdDanychPlatnika. The empty fallback is
        /// cached too.
        /// </summary>
        public Kontrahent Platnik
        {
            get
            {
                if (_Platnik == null && IdDanychPlatnika != 0)
                {
                    _Platnik = Kontrahent.GetDataByIdDanych(IdDanychPlatnika);
                }
                if (_Platnik == null)
                {
                    _Platnik = new Kontrahent();
                }
                return _Platnik;
            }
            set { _Platnik = value; }
        }
        public TypDokumentu TypDokumentu { get; set; }
        /// <summary>
        /// Not cached: each read calls PodtypDokumentu.GetDataById with the current
        /// IdPodtypuDokumentu.
        /// </summary>
        public PodtypDokumentu PodtypDokumentu
        {
            get
            {
                return PodtypDokumentu.GetDataById(IdPodtypuDokumentu);
            }
        }

        public FormaPlatnosci FormaPlatnosci { get; set; }
        public Pracownik Pracownik { get; set; }
        public Stanowisko Stanowisko { get; set; }
        public DokumentyKategoria Kategoria { get; set; }
        public SposobDostawy SposobDostawy { get; set; }

        private DokumentWzorzec _DomyslnyWzorzec;
        /// <summary>
        /// The getter searches the shared template collection by IdDomyslnegoWzorcaDokumentu on
        /// every read. DrukujXR passes this template to the report.
        /// </summary>
        public DokumentWzorzec DomyslnyWzorzec
        {
            get
            {
                return DokumentWzorzec.DokumentWzorzecCollection.Find(w => w.Id == IdDomyslnegoWzorcaDokumentu);
            }
            set
            {
                _DomyslnyWzorzec = value;
            }
        }
        public int IdDomyslnegoWzorcaDokumentu { get; set; }
        public ZwrotTyp TypZwrotu { get; set; }
        public AdresDostawy AdresDostawy { get; set; }
        /// <summary>
        /// Private and set only by the row constructor. Cykl is loaded for it only when the id is
        /// above zero, otherwise Cykl stays null.
        /// </summary>
        private int IdCyklu { get; set; }
        private Cykl _Cykl;
        public Cykl Cykl
        {
            get
            {
                if (_Cykl == null && IdCyklu > 0)
                {
                    _Cykl = Cykl.GetDataById(IdCyklu);
                }
                return _Cykl;
            }
            set
            {
                _Cykl = value;
            }
        }
        /// <summary>
        /// Recomputed on every read by filtering the global code list to the ids in JPK_Kody_Ids.
        /// Codes are listed in the order of that global list, not in the order of the stored ids.
        /// </summary>
        public List<JPK_Kod> JPK_Kody
        {
            get
            {
                return JPK_Kod.Kody.Where(k => JPK_Kody_Ids.Contains(k.Id)).ToList();
            }
        }
        /// <summary>
        /// Returns an empty string instead of failing when no contractor object was set.
        /// </summary>
        public string KontrahentNazwa
        {
            get
            {
                if (this.Kontrahent != null)
                {
                    return this.Kontrahent.Nazwa;
                }
                return "";
            }
        }

        /// <summary>
        /// Reads through the TypDokumentu built in the constructor from the joined t_dokumentytypy
        /// row.
        /// </summary>
        public string TypDokumentuSkrot
        {
            get
            {
                return this.TypDokumentu.Skrot;
            }
        }

        public string FormaPlatosciNazwa
        {
            get
            {
                return this.FormaPlatnosci.Nazwa;
            }
        }
        /// <summary>
        /// Status text by document type. Types 1 and 2 share one set of fiscalisation labels, type
        /// 4 has its own labels, and every other type gives "Nie dotyczy".
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (IdTypuDokumentu)
                {
                    case 1:
                        switch (Status)
                        {
                            case 0:
                                return "Brak fiskalizacji";
                            case 1:
                                return "Fiskalizacja automatyczna";
                            case 2:
                                return "Fiskalizacja ręczna";
                            case 3:
                                return "Nie wymaga fiskalizacji";
                            case 4:
                                return "Oznaczony jako zafiskalizowany";
                            default:
                                break;
                        }
                        break;
                    case 2:
                        switch (Status)
                        {
                            case 0:
                                return "Brak fiskalizacji";
                            case 1:
                                return "Fiskalizacja automatyczna";
                            case 2:
                                return "Fiskalizacja ręczna";
                            case 3:
                                return "Nie wymaga fiskalizacji";
                            case 4:
                                return "Oznaczony jako zafiskalizowany";
                            default:
                                break;
                        }
                        break;
                    // For type 4 the cancelled flag wins over any status. With status 0 the paid
                    // flag picks the text: for example Status 0 with Splacony true gives
                    // "Spłacone/Niezrealizowane".
                    case 4:
                        if (Anulowany)
                        {
                            return "Anulowane";
                        }
                        else
                        {
                            switch (Status)
                            {
                                case 0:
                                    if (Splacony)
                                    {
                                        return "Spłacone/Niezrealizowane";
                                    }
                                    else
                                    {
                                        return "Niespłacone/niezrealizowane";
                                    }
                                case 1:
                                    return "Zrealizowane";
                                case 2:
                                    return "Odebrane";
                                default:
                                    break;
                            }
                        }
                        break;
                    // Any type not listed returns at once, so the empty string below is reached
                    // only by types 1, 2 and 4 with a status that has no case.
                    default:
                        return "Nie dotyczy";
                }
                return "";

            }
        }
        private BindingList<DokumentPozycja> _PozycjeDokumentu;
        /// <summary>
        /// All typed position collections share LoadPozycje. The first read of any of them fills
        /// every one, so later reads of the others don't query again until a setter puts null back.
        /// </summary>
        public BindingList<DokumentPozycja> PozycjeDokumentu
        {
            get
            {
                if (_PozycjeDokumentu == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentu;
            }
            set
            {
                _PozycjeDokumentu = value;
            }
        }
        private DokumentPozycjaBiletBaseCollection _PozycjeDokumentuBilety;
        /// <summary>
        /// Lazy through LoadPozycje. When the document has no ticket positions this is an empty
        /// collection, never null.
        /// </summary>
        public DokumentPozycjaBiletBaseCollection PozycjeDokumentuBilety
        {
            get
            {
                if (_PozycjeDokumentuBilety == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuBilety;
            }
            set
            {
                _PozycjeDokumentuBilety = value;
            }
        }
        private DokumentPozycjaBiletBaseCollection _PozycjeDokumentuBiletyAbonamenty;
        public DokumentPozycjaBiletBaseCollection PozycjeDokumentuBiletyAbonamenty
        {
            get
            {
                if (_PozycjeDokumentuBiletyAbonamenty == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuBiletyAbonamenty;
            }
            set
            {
                _PozycjeDokumentuBiletyAbonamenty = value;
            }
        }


        private DokumentPozycjaBonCollection _PozycjeDokumentuBony;
        public DokumentPozycjaBonCollection PozycjeDokumentuBony
        {
            get
            {
                if (_PozycjeDokumentuBony == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuBony;
            }
            set
            {
                _PozycjeDokumentuBony = value;
            }
        }

        private DokumentPozycjaPakietVoucherowCollection _PozycjeDokumentuPakietyVoucherow;
        public DokumentPozycjaPakietVoucherowCollection PozycjeDokumentuPakietyVoucherow
        {
            get
            {
                if (_PozycjeDokumentuPakietyVoucherow == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuPakietyVoucherow;
            }
            set
            {
                _PozycjeDokumentuPakietyVoucherow = value;
            }
        }

        private DokumentPozycjaKarnetCollection _PozycjeDokumentuKarnety;
        public DokumentPozycjaKarnetCollection PozycjeDokumentuKarnety
        {
            get
            {
                if (_PozycjeDokumentuKarnety == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuKarnety;
            }
            set
            {
                _PozycjeDokumentuKarnety = value;
            }
        }
        private DokumentPozycjaTowarCollection _PozycjeDokumentuTowary;
        public DokumentPozycjaTowarCollection PozycjeDokumentuTowary
        {
            get
            {
                if (_PozycjeDokumentuTowary == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuTowary;
            }
            set
            {
                _PozycjeDokumentuTowary = value;
            }
        }
        private BindingList<DokumentPozycjaRozliczenieMinut> _PozycjeDokumentuRozliczenieMinut;
        public BindingList<DokumentPozycjaRozliczenieMinut> PozycjeDokumentuRozliczenieMinut
        {
            get
            {
                if (_PozycjeDokumentuRozliczenieMinut == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuRozliczenieMinut;
            }
            set
            {
                _PozycjeDokumentuRozliczenieMinut = value;
            }
        }
        private BindingList<DokumentPozycjaParkingRozliczenie> _PozycjeDokumentuParkingRozliczenia;
        public BindingList<DokumentPozycjaParkingRozliczenie> PozycjeDokumentuParkingRozliczenia
        {
            get
            {
                if (_PozycjeDokumentuParkingRozliczenia == null)
                {
                    LoadPozycje();
                }
                return _PozycjeDokumentuParkingRozliczenia;
            }
            set
            {
                _PozycjeDokumentuParkingRozliczenia = value;
            }
        }

        /// <summary>
        /// Cache for the stored VAT summary; there is no setter, so it is loaded once per object.
        /// </summary>
        private BindingList<DokumentStawkaVatKwota> _StawkiVatPodsumowanie;

        /// <summary>
        /// Reads the VAT summary stored for this document id. StawkiVatPodsumowanieSumowanie
        /// instead recomputes it from the positions.
        /// </summary>
        public virtual BindingList<DokumentStawkaVatKwota> StawkiVatPodsumowanie
        {
            get
            {
                if (_StawkiVatPodsumowanie == null)
                {
                    _StawkiVatPodsumowanie = DokumentStawkaVatKwota.GetDataForDokument(Id);
                }

                return _StawkiVatPodsumowanie;
            }
        }

        /// <summary>
        /// Groups the positions by VAT rate on every read. Gross is summed as stored, while net and
        /// VAT are rounded to 2 places per position, half away from zero, before summing. For
        /// example, nets 10.005 and 20.004 at one rate become 10.01 + 20.00 = 30.01. Reading this
        /// loads the positions if needed.
        /// </summary>
        public virtual BindingList<DokumentStawkaVatKwota> StawkiVatPodsumowanieSumowanie
        {
            get
            {
                var result = new BindingList<DokumentStawkaVatKwota>();
                result =
                    new BindingList<DokumentStawkaVatKwota>(PozycjeDokumentu
                    .GroupBy(p => p.StawkaVAT).
                    Select(g => new DokumentStawkaVatKwota(g.Key, g.Sum(p => p.WartoscBrutto), g.Sum(p => Math.Round(p.WartoscNetto, 2, MidpointRounding.AwayFromZero)), g.Sum(p => Math.Round(p.WartoscVat, 2, MidpointRounding.AwayFromZero)))).ToList());

                return result;
            }
        }
        private DokumentSplataCollection _Splaty;

        /// <summary>
        /// Loads the payments for this document id on first read. DodajSplate does not reset this
        /// cache.
        /// </summary>
        public DokumentSplataCollection Splaty
        {
            get
            {
                if (_Splaty == null)
                {
                    _Splaty = DokumentSplata.GetData(new DBFilterData(new Dictionary<string, Object>() { { "IdDokumentu", Id } }));
                }
                return _Splaty;
            }
            set { _Splaty = value; }
        }

        private DokumentHistoraCollection _Historia;
        /// <summary>
        /// Loads through the property setter, which stores the result in _Historia. DodajHistorie
        /// writes only to the database, so a history already read here is not updated.
        /// </summary>
        public DokumentHistoraCollection Historia
        {
            get
            {
                if (_Historia == null)
                {
                    DBFilterData f = new DBFilterData(new Dictionary<string, object> { { "IdDokumentu", Id } });
                    Historia = DokumentHistoria.GetData(f);
                }

                return _Historia;
            }

            set { _Historia = value; }
        }

        /// <summary>
        /// Adds a history entry through f_dokumentyhistoria_dodaj. The author recorded is the
        /// logged-in employee, so Pracownik.Zalogowany must be set. The komunikat entry tells Exec
        /// the type of the returned message.
        /// </summary>
        public void DodajHistorie(int idAkcji, string opis)
        {
            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendSelect(" * ");
            query.AppendFrom("f_dokumentyhistoria_dodaj(:IdAkcji,:IdWykonawcy,:IdDokumentu,:Opis) ");
            query.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(idAkcji));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("Opis", DBHelper.ParseStringToDB(opis));

            string cmd = query.GetQuery(false);
            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");

            iDB.instance.Exec(cmd, rets);
        }
        #endregion

        #region Konstruktory

        /// <summary>
        /// Builds the object from one row of the joined query in GetData. The related objects read
        /// their own columns from the same row, so a row from a query without those joins gives
        /// them empty or default values.
        /// </summary>
        public Dokument(DataRow row)
        {
            // Sprzedawca is built first; the MiejsceWystawienia fallback below reads its town.
            Sprzedawca = new DaneFirmy(row);
            Kontrahent = new Kontrahent(row, "");
            TypDokumentu = new TypDokumentu(row);
            FormaPlatnosci = new FormaPlatnosci(row);
            Pracownik = new Pracownik(row);
            Stanowisko = new Stanowisko(row);
            Kategoria = new DokumentyKategoria(row);
            SposobDostawy = new SposobDostawy(row);
            TypZwrotu = new ZwrotTyp(row);
            AdresDostawy = new AdresDostawy(row);

            // Each DBHelper getter reads one dok_ column by name. The column names must match the
            // t_dokumenty schema.
            Id = DBHelper.GetIntVal("dok_id", row);
            IdDokumentyPoprzednie = DBHelper.GetIntArrayVal("dok_iddokumentypoprzednie", row);
            IdDokumentyNastepne = DBHelper.GetIntArrayVal("dok_iddokumentynastepne", row);
            IdDokumentuSprzedazy = DBHelper.GetIntVal("dok_iddokumentusprzedazy", row);
            IdDokumentuRV = DBHelper.GetIntVal("dok_iddokumenturealizacjivoucherow", row);
            Paragon_IdFaktur = DBHelper.GetIntArrayVal("dok_paragon_idfaktur", row);
            Faktura_IdParagonow = DBHelper.GetIntArrayVal("dok_faktura_idparagonow", row);
            Faktura_IdParagonowZerujacych = DBHelper.GetIntArrayVal("dok_faktura_idparagonowzerujacych", row);
            FakturaDoParagonu = DBHelper.GetBoolVal("dok_fakturadoparagonu", row);
            IdOstatniegoDokumentuSprzedazy = DBHelper.GetIntVal("dok_idostatniegodokumentusprzedazy", row);
            IdTypuDokumentu = DBHelper.GetIntVal("dok_idtypudokumentu", row);
            IdPodtypuDokumentu = DBHelper.GetIntVal("dok_idpodtypu", row);
            TypKorekty = DBHelper.GetIntVal("dok_typkorekty", row);
            IdSprzedawcy = DBHelper.GetIntVal("dok_iddanychsprzedawcy", row);
            IdWystawcy = DBHelper.GetIntVal("dok_iddanychwystawcy", row);
            IdDanychKontrahenta = DBHelper.GetIntVal("dok_iddanychkontrahenta", row);
            NumerPelny = DBHelper.GetStringVal("dok_numerpelny", row);
            Numer = DBHelper.GetIntVal("dok_numer", row);
            Miesiac = DBHelper.GetIntVal("dok_miesiac", row);
            Rok = DBHelper.GetIntVal("dok_rok", row);
            DataWystawienia = DBHelper.GetDateTimeVal("dok_datawystawienia", row);
            DataSprzedazy = DBHelper.GetDateTimeVal("dok_datasprzedazy", row);
            DataDostawy = DBHelper.GetDateTimeNullableVal("dok_datadostawy", row);
            DataSplaty = DBHelper.GetDateTimeNullableVal("dok_zaplacono", row);
            DataObowiazkuPodatkowego = DBHelper.GetDateTimeVal("dok_dataobowiazkupodatkowego", row);
            IdFormyPlatnosci = DBHelper.GetIntVal("dok_idformyplatnosci", row);
            TerminPlatnosci = DBHelper.GetDateTimeNullableVal("dok_terminplatnosci", row);
            WartoscBrutto = DBHelper.GetDecimalVal("dok_wartoscbrutto", row);
            WartoscNetto = DBHelper.GetDecimalVal("dok_wartoscnetto", row);
            WartoscVat = DBHelper.GetDecimalVal("dok_wartoscvat", row);
            Bilans = DBHelper.GetDecimalVal("dok_bilans", row);
            DoZaplaty = DBHelper.GetDecimalVal("dok_dozaplaty", row);
            BiezacaWartosc = DBHelper.GetDecimalVal("dok_biezacawartosc", row);
            IdKasy = DBHelper.GetIntVal("dok_idkasy", row);
            IdPracownika = DBHelper.GetIntVal("dok_idpracownika", row);
            Status = DBHelper.GetIntVal("dok_status", row);
            DataUtworzenia = DBHelper.GetDateTimeVal("dok_datautworzenia", row);
            DataModyfikacji = DBHelper.GetDateTimeVal("dok_datamodyfikacji", row);
            IdStanowiska = DBHelper.GetIntVal("dok_idstanowiska", row);
            Uwagi = DBHelper.GetStringVal("dok_uwagi", row);
            IdNumeracji = DBHelper.GetIntVal("dok_idnumeracji", row);
            Prefix = DBHelper.GetStringVal("dok_prefix", row);
            Sufix = DBHelper.GetStringVal("dok_sufix", row);
            Wzorzec = DBHelper.GetStringVal("dok_wzorzec", row);
            Komentarz = DBHelper.GetStringVal("dok_komentarz", row);
            IdWaluty = DBHelper.GetIntVal("dok_idwaluty", row);
            Splacony = DBHelper.GetBoolVal("dok_splacone", row);
            IdKategorii = DBHelper.GetIntVal("dok_idkategorii", row);
            Zwrocony = DBHelper.GetBoolVal("dok_zwrocony", row);
            Identyfikator = DBHelper.GetStringVal("dok_identyfikator", row);
            Anulowany = DBHelper.GetBoolVal("dok_anulowany", row);
            LiczOdNetto = DBHelper.GetBoolVal("dok_liczodnetto", row);
            IdTypuNastepnegoDokumentu = DBHelper.GetIntVal("dok_idtypunastepnegodokumentu", row);
            IdSposobuDostawy = DBHelper.GetIntVal("dok_idsposobudostawy", row);
            IdDomyslnegoWzorcaDokumentu = DBHelper.GetIntVal("dok_idwzorcadokumentow", row);
            WzorzecBiletow = DBHelper.GetIntVal("dok_wzorzecbiletow", row);
            IdMagazynu = DBHelper.GetIntVal("dok_idmagazynu", row);
            IdMagazynuDo = DBHelper.GetIntVal("dok_idmagazynudo", row);
            JPK_Kody_Ids = DBHelper.GetIntArrayVal("dok_jpk_kody", row);
            IdKlienta = DBHelper.GetIntVal("dok_idklienta", row);
            IdDanychPlatnika = DBHelper.GetIntVal("dok_iddanychplatnika", row);
            IdDanychOdbiorcy = DBHelper.GetIntVal("dok_iddanychodbiorcy", row);
            Paragon_NIP_IdKraju = DBHelper.GetIntVal("dok_paragon_nip_idkraju", row);
            Paragon_NIP_Wartosc = DBHelper.GetStringVal("dok_paragon_nip_wartosc", row);
            // This column may be missing from the row. When it is absent PodzielonaPlatnosc keeps
            // its default of false.
            if (DBHelper.ConstainsColumn("dok_podzielonaplatnosc", row))
            {
                PodzielonaPlatnosc = DBHelper.GetBoolVal("dok_podzielonaplatnosc", row);
            }
            // When the row has no place-of-issue column, the seller's town is used, so
            // MiejsceWystawienia is always set from one of the two.
            if (DBHelper.ConstainsColumn("dok_miejscewystawienia", row))
            {
                MiejsceWystawienia = DBHelper.GetStringVal("dok_miejscewystawienia", row);
            }
            else
            {
                MiejsceWystawienia = Sprzedawca.Miejscowosc;
            }
            // The cycle id goes into the private IdCyklu, and Cykl loads from it on first read.
            IdCyklu = DBHelper.GetIntVal("dok_idcyklu", row);
        }

        /// <summary>
        /// Factory used by GetData for every row. It reads dok_idtypudokumentu again and constructs
        /// the matching subclass, so subclass overrides such as Fiskalizacja take effect.
        /// </summary>
        public static Dokument UtworzObiektKlasy(DataRow row)
        {
            Dokument wynik = null;

            switch (DBHelper.GetIntVal("dok_idtypudokumentu", row))
            {
                case 1: // paragon
                    wynik = new DokumentParagon(row);
                    break;
                case 2: // faktura vat
                    wynik = new DokumentFakturaVat(row);
                    break;
                case 3: // faktura korygująca vat
                    wynik = new DokumentFakturaKorygujacaVat(row);
                    break;
                case 4: // zamówienie
                    wynik = new DokumentZamowienie(row);
                    break;
                case 5: // wbb
                    wynik = new DokumentWBB(row);
                    break;
                case 6: // kbb
                    wynik = new DokumentKBB(row);
                    break;
                case 7: // wpłata
                // Ids 7 and 8 share DokumentWplataWyplata.
                case 8: // wypłata
                    wynik = new DokumentWplataWyplata(row);
                    break;
                case 9: // PZ
                    wynik = new DokumentPZ(row);
                    break;
                case 10: // MM
                    wynik = new DokumentMagazynowy(row);
                    break;
                case 18: // RV
                    wynik = new DokumentRV(row);
                    break;
                case 19:
                    wynik = new DokumentKorektaRealizacjiVoucherow(row);
                    break;
                case 20:
                    wynik = new DokumentKorektaParagonu(row);
                    break;
                case 21:
                    wynik = new DokumentKorektaDowoduWydania(row);
                    break;
                case 22:
                    wynik = new DokumentDeklaracjaDarowizny(row);
                    break;
                case 23:
                    wynik = new DokumentObrotSrodkowPienieznych(row);
                    break;
                case 27:
                    wynik = new DokumentDowodWydania(row);
                    break;
                case 28:
                    wynik = new DokumentNotaKsiegowa(row);
                    break;
                case 29:
                    wynik = new DokumentKorektaNotyKsiegowej(row);
                    break;
                // Any id without a case, for example 11, becomes a plain Dokument, which doesn't
                // fiscalise and has the base behaviour for everything virtual.
                default:
                    wynik = new Dokument(row);
                    break;
            }

            return wynik;
        }

        #endregion

        #region Metody statyczne

        /// <summary>
        /// Shorthand for a full load; the count output is discarded.
        /// </summary>
        public static DokumentyCollection GetData(DBFilterData filter)
        {
            Int32 count = 0;
            return GetData(filter, false, out count);
        }
        /// <summary>
        /// Turns each known filter key into a WHERE condition with a bound parameter, adds the
        /// sort, then either returns only a count or builds one object per row through
        /// UtworzObiektKlasy. With countonly set it returns null and puts the total in count.
        /// Otherwise count is set to 0 and the collection may be empty.
        /// </summary>
        public static DokumentyCollection GetData(DBFilterData filter, Boolean countonly, out Int32 count)
        {
            DokumentyCollection list = new DokumentyCollection();

            DBQueryBuilder query = new DBQueryBuilder();

            // t_dokumentytypy, payment forms and seller data are INNER joins, so a document
            // missing any of them is not returned. The other tables are LEFT joins and may
            // contribute NULLs.
            query.AppendFrom(" t_dokumenty ");

            query.AppendJoin(" INNER JOIN t_dokumentytypy ON t_dokumenty.dok_idtypudokumentu = t_dokumentytypy.dot_id ");
            query.AppendJoin(" INNER JOIN t_dokumentyformyplatnosci ON t_dokumenty.dok_idformyplatnosci = t_dokumentyformyplatnosci.dof_id ");
            query.AppendJoin(" INNER JOIN t_firmydane ON t_dokumenty.dok_iddanychsprzedawcy = t_firmydane.daf_id ");
            query.AppendJoin(" LEFT JOIN t_pracownicy ON t_dokumenty.dok_idpracownika = t_pracownicy.pra_id ");
            query.AppendJoin(" LEFT JOIN t_stanowiska ON t_dokumenty.dok_idstanowiska = t_stanowiska.stn_id ");
            // The contractor joins supply kon_id and kod_ columns, which the "IdKlienta" and
            // "KlientSearch" filters reference.
            query.AppendJoin(" LEFT JOIN t_kontrahencidane ON t_dokumenty.dok_iddanychkontrahenta = t_kontrahencidane.kod_id ");
            query.AppendJoin(" LEFT JOIN t_kontrahenci ON t_kontrahencidane.kod_idkontrahenta = t_kontrahenci.kon_id ");
            query.AppendJoin(" LEFT JOIN t_kraje ON t_kontrahencidane.kod_idkraju = t_kraje.kra_id ");
            query.AppendJoin(" LEFT JOIN t_sposobydostawy ON dok_idsposobudostawy = sdo_id ");
            query.AppendJoin(" LEFT JOIN t_zwrotytypy ON dok_idtypuzwrotu = zty_id ");
            query.AppendJoin(" LEFT JOIN v_adresydostaw ON dok_idadresudostawy = ado_id ");
            query.AppendJoin(" LEFT JOIN t_cykle ON t_cykle.cyk_id = t_dokumenty.dok_idcyklu");

            // Stays empty unless a "Sort" key is present; that decides between the default order
            // and the custom one below.
            String sort = String.Empty;


            // The start of an EXISTS subquery over positions and their dates, tied to the outer
            // row by dop_iddokumentu = dok_id. It is closed and added only after the loop, once it
            // is known whether any date key was present.
            String terminQuery = "EXISTS (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_terminy ON dop_iddokumentu = dok_id AND dop_idterminu=ter_id ";
            bool terminQueryActive = false;
            object terminOd = null;
            object terminDo = null;

            // Keys without a case are ignored. Each key that is recognised adds its own condition
            // and parameter to the same query.
            foreach (KeyValuePair<string, object> p in filter)
            {
                switch (p.Key)
                {
                    case "Id":
                        query.AppendWhere("dok_id = :IdDokumentu");
                        query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // The "[]" keys take an array and match with =ANY, so { "Id[]", new[] {3, 7} }
                    // selects documents 3 and 7.
                    case "Id[]":
                        query.AppendWhere("dok_id =ANY(:IdsDokumentu)");
                        query.SetParamValue("IdsDokumentu", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    case "Identyfikator":
                        query.AppendWhere("dok_identyfikator = :Identyfikator");
                        query.SetParamValue("Identyfikator", DBHelper.ParseStringToDB(p.Value));
                        break;
                    case "IdTypuDokumentu":
                        query.AppendWhere("dok_idtypudokumentu = :IdTypuDokumentu");
                        query.SetParamValue("IdTypuDokumentu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "IdTypuDokumentu[]":
                        query.AppendWhere("dok_idtypudokumentu =ANY (:IdTypuDokumentu)");
                        query.SetParamValue("IdTypuDokumentu", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    // The leading "!" negates the match: documents whose subtype is in the array
                    // are left out.
                    case "!IdPodtypuDokumentu[]":
                        query.AppendWhere("NOT(dok_idpodtypu =ANY (:NotIdPodtypuDokumentu))");
                        query.SetParamValue("NotIdPodtypuDokumentu", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    // Despite having no "[]" suffix, this key also expects an array and matches
                    // with =ANY.
                    case "IdPodtypuDokumentu":
                        query.AppendWhere("(dok_idpodtypu =ANY (:IdPodtypuDokumentu))");
                        query.SetParamValue("IdPodtypuDokumentu", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    case "IdFormyPlatnosci":
                        query.AppendWhere("dok_idformyplatnosci = :IdFormyPlatnosci");
                        query.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "IdFormyPlatnosci[]":
                        query.AppendWhere("dok_idformyplatnosci =ANY (:IdFormyPlatnosci)");
                        query.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    case "IdSposobuDostawy":
                        query.AppendWhere("dok_idsposobudostawy = :IdSposobuDostawy");
                        query.SetParamValue("IdSposobuDostawy", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "IdKategorii":
                        query.AppendWhere("dok_idkategorii = :IdKategorii");
                        query.SetParamValue("IdKategorii", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // Accepts a List<int>, an int[] or a single id and builds =ANY or = to suit.
                    // It compares against daf_idfirmy, the firm id from the joined seller data,
                    // not dok_iddanychsprzedawcy.
                    case "IdSprzedawcy":
                        if (p.Value is List<Int32>)
                        {
                            query.AppendWhere("t_firmydane.daf_idfirmy =ANY(:IdSprzedawcy)");
                            query.SetParamValue("IdSprzedawcy", DBHelper.ParseIntArrayToDB((p.Value as List<Int32>).ToArray()));
                        }
                        else if (p.Value is int[])
                        {
                            query.AppendWhere("t_firmydane.daf_idfirmy =ANY(:IdSprzedawcy)");
                            query.SetParamValue("IdSprzedawcy", DBHelper.ParseIntArrayToDB(p.Value));
                        }
                        else
                        {
                            query.AppendWhere("t_firmydane.daf_idfirmy = :IdSprzedawcy");
                            query.SetParamValue("IdSprzedawcy", DBHelper.ParseIntToDB(p.Value));
                        }
                        break;
                    // Filters on kon_id, the contractor id reached through the contractor-data
                    // join, not on dok_idklienta.
                    case "IdKlienta":
                        query.AppendWhere("kon_id = :IdKlienta");
                        query.SetParamValue("IdKlienta", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // All date bounds compare date(...), so the time of day is ignored and both
                    // ends are inclusive. DataWystawieniaDo set to a given day includes documents
                    // from the whole of that day.
                    case "DataWystawieniaOd":
                        query.AppendWhere("date(dok_datawystawienia) >= :DataWystawieniaOd");
                        query.SetParamValue("DataWystawieniaOd", DBHelper.ParseDateToDB(p.Value));
                        break;
                    case "DataWystawieniaDo":
                        query.AppendWhere("date(dok_datawystawienia) <= :DataWystawieniaDo");
                        query.SetParamValue("DataWystawieniaDo", DBHelper.ParseDateToDB(p.Value));
                        break;
                    case "DataSprzedazyOd":
                        query.AppendWhere("date(dok_datasprzedazy) >= :DataSprzedazyOd");
                        query.SetParamValue("DataSprzedazyOd", DBHelper.ParseDateToDB(p.Value));
                        break;
                    case "DataSprzedazyDo":
                        query.AppendWhere("date(dok_datasprzedazy) <= :DataSprzedazyDo");
                        query.SetParamValue("DataSprzedazyDo", DBHelper.ParseDateToDB(p.Value));
                        break;
                    case "DataObowiazkuPodatkowegoOd":
                        query.AppendWhere("date(dok_dataobowiazkupodatkowego) >= :DataObowiazkuPodatkowegoOd");
                        query.SetParamValue("DataObowiazkuPodatkowegoOd", DBHelper.ParseDateToDB(p.Value));
                        break;
                    case "DataObowiazkuPodatkowegoDo":
                        query.AppendWhere("date(dok_dataobowiazkupodatkowego) <= :DataObowiazkuPodatkowegoDo");
                        query.SetParamValue("DataObowiazkuPodatkowegoDo", DBHelper.ParseDateToDB(p.Value));
                        break;
                    // Trims the text and wraps it in %, so ILIKE matches it case-insensitively
                    // anywhere in the full number. "fv/1" finds "FV/12/2020".
                    case "NumerSearch":
                        query.AppendWhere("dok_numerpelny ILIKE :NumerSearch");
                        query.SetParamValue("NumerSearch", DBHelper.ParseStringToDB("%" + ((string)(p.Value)).Trim() + "%"));
                        break;
                    // Exact match on the full number after trimming; unlike NumerSearch, case and
                    // the whole text must agree.
                    case "Numer":
                        query.AppendWhere("dok_numerpelny = :Numer");
                        query.SetParamValue("Numer", DBHelper.ParseStringToDB(((string)(p.Value)).Trim()));
                        break;
                    // RezerwacjaSearch finds documents through ticket positions linked to the
                    // reservation. IdRezerwacji goes through the document-reservation link table
                    // instead.
                    case "RezerwacjaSearch":
                        query.AppendWhere("dok_id IN (select dop_iddokumentu from t_dokumentypozycjebilety INNER JOIN t_dokumentypozycje ON dop_id = dpb_idpozycjidokumentu WHERE dpb_idrezerwacji = :RezerwacjaSearch)");
                        query.SetParamValue("RezerwacjaSearch", DBHelper.ParseIdToDB(p.Value));
                        break;
                    case "IdRezerwacji":
                        query.AppendWhere("dok_id IN (select dor_iddokumentu from t_dokumentyrezerwacje WHERE dor_idrezerwacji = :IdRezerwacji)");
                        query.SetParamValue("IdRezerwacji", DBHelper.ParseIdToDB(p.Value));
                        break;
                    // One parameter is matched against the contractor's name, the searchable tax
                    // number and the symbol. A null value leaves only "%%", which matches every
                    // non-null value.
                    case "KlientSearch":
                        query.AppendWhere("kod_nazwa ILIKE :KlientSearch OR kod_nipsearch ILIKE :KlientSearch OR kon_symbol ILIKE :KlientSearch");
                        query.SetParamValue("KlientSearch", DBHelper.ParseStringToDB("%" + p.Value?.ToString() + "%"));
                        break;
                    // Both keys filter the same dok_status column; ParseIntToDB is given "0" as
                    // its fallback.
                    case "Status":
                        query.AppendWhere("dok_status = :Status");
                        query.SetParamValue("Status", DBHelper.ParseIntToDB(p.Value, "0"));
                        break;
                    case "StatusFiskalizacji":
                        query.AppendWhere("dok_status = :StatusFiskalizacji");
                        query.SetParamValue("StatusFiskalizacji", DBHelper.ParseIntToDB(p.Value, "0"));
                        break;
                    case "Splacone":
                        query.AppendWhere("dok_splacone = :Splacone");
                        query.SetParamValue("Splacone", DBHelper.ParseBoolToDB(p.Value));
                        break;
                    case "Anulowany":
                        query.AppendWhere("dok_anulowany = :Anulowany");
                        query.SetParamValue("Anulowany", DBHelper.ParseBoolToDB(p.Value));
                        break;
                    case "IdPracownika":
                        query.AppendWhere("dok_idpracownika = :IdPracownika");
                        query.SetParamValue("IdPracownika", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // A flag key: its value is not read, and only its presence adds the IS NULL
                    // condition.
                    case "IdPracownikaISNull":
                        query.AppendWhere("dok_idpracownika IS NULL");
                        break;
                    case "IdPracownika[]":
                        query.AppendWhere("dok_idpracownika =ANY (:IdPracownika)");
                        query.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    // Keeps documents without an employee as well as those of the listed
                    // employees.
                    case "IdPracownika[]OrNull":
                        query.AppendWhere(" (dok_idpracownika IS NULL) OR (dok_idpracownika =ANY (:IdPracownika))");
                        query.SetParamValue("IdPracownika", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    case "IdStanowiska":
                        query.AppendWhere("dok_idstanowiska = :IdStanowiska");
                        query.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "IdStanowiska[]":
                        query.AppendWhere("dok_idstanowiska =ANY (:IdStanowiska)");
                        query.SetParamValue("IdStanowiska", DBHelper.ParseIntArrayToDB(p.Value));
                        break;
                    case "IdTypuZwrotu":
                        query.AppendWhere("dok_idtypuzwrotu = :IdTypuZwrotu");
                        query.SetParamValue("IdTypuZwrotu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // Finds documents that list the given id in their "next" array, that is, the
                    // documents that come before it. NastepneId does the reverse.
                    case "PoprzednieId":
                        query.AppendWhere(" :IdNastepnegoDokumentu =ANY(dok_iddokumentynastepne)");
                        query.SetParamValue("IdNastepnegoDokumentu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "NastepneId":
                        query.AppendWhere(" :IdPoprzedniegoDokumentu =ANY(dok_iddokumentypoprzednie)");
                        query.SetParamValue("IdPoprzedniegoDokumentu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // Adds an INNER join instead of a condition, which drops documents that have
                    // no category.
                    case "JoinKategoria":
                        query.AppendJoin("INNER JOIN t_dokumentykategorie ON dok_idkategorii = dka_id");
                        break;
                    // Each id (ticket, pass, voucher, package) is traced back through its position
                    // to the document. The pass variant also finds documents with tickets issued
                    // against that pass.
                    case "IdBiletu":
                        query.AppendWhere(" dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bilety ON bil_idpozycjidokumentu = dop_id WHERE bil_id = :IdBiletu)");
                        query.SetParamValue("IdBiletu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "IdKarnetu":
                        query.AppendWhere("dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_id = :IdKarnetu) OR dok_id =ANY (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bilety ON bil_idpozycjidokumentu = dop_id WHERE bil_idkarnetu = :IdKarnetu)");
                        query.SetParamValue("IdKarnetu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // A text value that parses as a number is searched as a pass id, a ticket's
                    // pass id and a pass search number. Other text is searched only as a pass
                    // search number, so "123" uses all three tests and "AB12" only the last. A
                    // value that isn't a string is used both as an int and as its ToString text.
                    case "IdKarnetuNumerSearch":
                        string IdKarnetuNumerSearch = p.Value as string;
                        if (IdKarnetuNumerSearch != null)
                        {
                            Int32 IdKarnetuNumerSearchInt = 0;
                            if (Int32.TryParse(IdKarnetuNumerSearch, out IdKarnetuNumerSearchInt))
                            {
                                query.AppendWhere("dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_id = :IdKarnetuNumerSearchI) OR dok_id =ANY (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bilety ON bil_idpozycjidokumentu = dop_id WHERE bil_idkarnetu = :IdKarnetuNumerSearchI) OR dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_numersearch = :IdKarnetuNumerSearchS)");
                                query.SetParamValue("IdKarnetuNumerSearchI", DBHelper.ParseIntToDB(IdKarnetuNumerSearchInt));
                                query.SetParamValue("IdKarnetuNumerSearchS", DBHelper.ParseStringToDB(IdKarnetuNumerSearch));
                            }
                            else
                            {
                                query.AppendWhere("dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_numersearch = :IdKarnetuNumerSearch)");
                                query.SetParamValue("IdKarnetuNumerSearch", DBHelper.ParseStringToDB(p.Value));
                            }
                        }
                        else
                        {
                            query.AppendWhere("dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_id = :IdKarnetuNumerSearchI) OR dok_id =ANY (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bilety ON bil_idpozycjidokumentu = dop_id WHERE bil_idkarnetu = :IdKarnetuNumerSearchI) OR dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_karnety ON kar_idpozycjidokumentu = dop_id WHERE kar_numersearch = :IdKarnetuNumerSearchS)");
                            query.SetParamValue("IdKarnetuNumerSearchI", DBHelper.ParseIntToDB(p.Value));
                            query.SetParamValue("IdKarnetuNumerSearchS", DBHelper.ParseStringToDB(p.Value.ToString()));
                        }
                        break;
                    case "IdBonu":
                        query.AppendWhere(" dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_bony ON bon_idpozycjidokumentu = dop_id WHERE bon_id = :IdBonu)");
                        query.SetParamValue("IdBonu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    case "IdPakietuVoucherow":
                        query.AppendWhere(" dok_id = (SELECT dop_iddokumentu FROM t_dokumentypozycje INNER JOIN t_pakietyvoucherow ON pav_idpozycjidokumentu = dop_id WHERE pav_id = :IdPakietuVoucherow)");
                        query.SetParamValue("IdPakietuVoucherow", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // True selects documents with a negative balance, and any other value selects
                    // those at zero or above.
                    case "DokumentZwrotu":
                        if (p.Value.Equals(true))
                        {
                            query.AppendWhere("dok_bilans < 0");
                        }
                        else
                        {
                            query.AppendWhere("dok_bilans >= 0");
                        }
                        break;
                    // Keeps documents whose current value is above the given amount;
                    // ParseDecimalToDB is given "0" as its fallback.
                    case "BiezacaWartosc>":
                        query.AppendWhere("dok_biezacawartosc > :BiezacaWartosc");
                        query.SetParamValue("BiezacaWartosc", DBHelper.ParseDecimalToDB(p.Value, "0"));
                        break;
                    // Only the value true adds a condition. COALESCE treats NULL as false, so
                    // documents never marked are kept; false adds no condition at all.
                    case "BezFakturDoParagonu":
                        if (p.Value.Equals(true))
                        {
                            query.AppendWhere("COALESCE(dok_fakturadoparagonu,FALSE) = FALSE");
                        }
                        break;
                    case "BezParagonowZerujacych":
                        if (p.Value.Equals(true))
                        {
                            query.AppendWhere("COALESCE(dok_paragonzerujacyprzedfaktura,FALSE) = FALSE");
                        }
                        break;
                    // The value must be a SORTTYPE[], or the cast throws InvalidCastException. The
                    // leading constant " 1 = 1 " gives every entry a comma to follow. It is the
                    // same for all rows, so the order comes from the entries after it, for example
                    // " 1 = 1 , dok_rok DESC , dok_numer".
                    case "Sort":
                        sort = " 1 = 1 ";
                        var arr = (SORTTYPE[])p.Value;
                        foreach (var s in arr)
                        {
                            switch (s)
                            {
                                case SORTTYPE.ID:
                                    sort += " , dok_id ";
                                    break;
                                case SORTTYPE.ID_DESC:
                                    sort += " , dok_id DESC";
                                    break;
                                case SORTTYPE.NUMER:
                                    sort += " , dok_numer";
                                    break;
                                case SORTTYPE.NUMER_DESC:
                                    sort += " , dok_numer DESC ";
                                    break;
                                case SORTTYPE.MIESIAC:
                                    sort += " , dok_miesiac ";
                                    break;
                                case SORTTYPE.MIESIAC_DESC:
                                    sort += " , dok_miesiac DESC ";
                                    break;
                                case SORTTYPE.ROK:
                                    sort += " , dok_rok ";
                                    break;
                                case SORTTYPE.ROK_DESC:
                                    sort += " , dok_rok DESC ";
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    case "IdCyklu":
                        query.AppendWhere("dok_idcyklu = :IdCyklu");
                        query.SetParamValue("IdCyklu", DBHelper.ParseIntToDB(p.Value));
                        break;
                    // The two date keys only extend the shared EXISTS text and store their values.
                    // The subquery is closed and its parameters are bound after the loop, so the
                    // keys may come in any order.
                    case "DataTerminuOd":
                        terminQueryActive = true;
                        terminOd = p.Value;
                        terminQuery += "AND (date(ter_od) >= :TerminOd) ";
                        break;
                    case "DataTerminuDo":
                        terminQueryActive = true;
                        terminDo = p.Value;
                        terminQuery += "AND (date(ter_do) <=  :TerminDo) ";
                        break;

                    default:
                        break;
                }
            }


            // Closes the EXISTS with ")" and binds both date parameters, even when only one of the
            // two keys was given.
            if (terminQueryActive)
            {
                terminQuery += ")";
                query.AppendWhere(terminQuery);
                query.SetParamValue("TerminOd", DBHelper.ParseDateToDB(terminOd));
                query.SetParamValue("TerminDo", DBHelper.ParseDateToDB(terminDo));
            }

            // With no "Sort" key the newest ids come first. The year, month and number keys after
            // dok_id only break ties between equal ids.
            if (sort.Length == 0)
            {
                query.AppendOrderBy("dok_id DESC,dok_rok DESC,dok_miesiac DESC,dok_numer DESC");
            }
            else
            {
                query.AppendOrderBy(sort);
            }



            // GetQuery(true) produces the count form of the query. The result is unboxed as Int64
            // first because a boxed value can only be unboxed to its own type, then narrowed to
            // Int32.
            if (countonly)
            {
                count = (Int32)(Int64)(iDB.instance.ExecScalar(query.GetQuery(true)));

                return null;
            }

            count = 0;

            // The finished SQL is also written to standard output before it runs.
            string cmd = query.GetQuery(false);
            Console.WriteLine(cmd);
            DataSet ds = (DataSet)iDB.instance.Query(cmd,"Dokumenty").Result;

            // Reads the table named "Dokumenty", the name passed to Query. Without that table the
            // result is an empty collection.
            if (ds.Tables.Contains("Dokumenty"))
            {
                foreach (DataRow dr in ds.Tables["Dokumenty"].Rows)
                {
                    Dokument e = Dokument.UtworzObiektKlasy(dr);
                    list.Add(e);
                }
            }

            return list;
        }

        /// <summary>
        /// Returns null both when no document matches and when more than one does; callers must
        /// check for null.
        /// </summary>
        public static Dokument GetDataById(int id)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Id", id);
            DokumentyCollection col = Dokument.GetData(filter);

            if (col.Count == 1)
            {
                return col[0];
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetDataById but by the dok_identyfikator text. It returns null unless
        /// exactly one row matches.
        /// </summary>
        public static Dokument GetDataByIdentyfikator(String identyfikator)
        {
            DBFilterData filter = new DBFilterData();
            filter.AddValue("Identyfikator", identyfikator);
            DokumentyCollection col = Dokument.GetData(filter);

            if (col.Count == 1)
            {
                return col[0];
            }

            return null;
        }

        /// <summary>
        /// Asks f_zwrot_podstawazwrotu which document a return should be based on, given any mix of
        /// type, number, ticket, pass, voucher, group ticket, package, document id or identifier.
        /// The id found is loaded again through GetDataById, which gives null if it matches no
        /// single document.
        /// </summary>
        public static Dokument GetDokumentDoZwrotu(DBFilterData filter)
        {
            var qb = new DBQueryBuilder();

            qb.AppendSelect(" * ");
            qb.AppendFrom(" f_zwrot_podstawazwrotu( :id_typudokumentu, :numer, :id_biletu, :id_karnetu, :id_bonu, :id_biletuzbiorczego, :id_pakietuvoucherow, :id_dokumentu_in, :identyfikator);");

            // Each key that is present is bound as a typed value and each missing key as the SQL
            // literal null, so every positional argument of the function is always filled.
            if (filter.ContainsKey("IdTypuDokumentu"))
            {
                qb.SetParamValue("id_typudokumentu", DBHelper.ParseIntToDB(filter["IdTypuDokumentu"]));
            }
            else
            {
                qb.SetParamValue("id_typudokumentu", "null");
            }

            if (filter.ContainsKey("Numer"))
            {
                qb.SetParamValue("numer", DBHelper.ParseStringToDB(filter["Numer"]));
            }
            else
            {
                qb.SetParamValue("numer", "null");
            }

            if (filter.ContainsKey("IdBiletu"))
            {
                qb.SetParamValue("id_biletu", DBHelper.ParseIntToDB(filter["IdBiletu"]));
            }
            else
            {
                qb.SetParamValue("id_biletu", "null");
            }

            if (filter.ContainsKey("IdKarnetu"))
            {
                qb.SetParamValue("id_karnetu", DBHelper.ParseIntToDB(filter["IdKarnetu"]));
            }
            else
            {
                qb.SetParamValue("id_karnetu", "null");
            }

            if (filter.ContainsKey("IdBonu"))
            {
                qb.SetParamValue("id_bonu", DBHelper.ParseIntToDB(filter["IdBonu"]));
            }
            else
            {
                qb.SetParamValue("id_bonu", "null");
            }

            if (filter.ContainsKey("IdBiletuZbiorczego"))
            {
                qb.SetParamValue("id_biletuzbiorczego", DBHelper.ParseIntToDB(filter["IdBiletuZbiorczego"]));
            }
            else
            {
                qb.SetParamValue("id_biletuzbiorczego", "null");
            }

            if (filter.ContainsKey("IdPakietuVoucherow"))
            {
                qb.SetParamValue("id_pakietuvoucherow", DBHelper.ParseIntToDB(filter["IdPakietuVoucherow"]));
            }
            else
            {
                qb.SetParamValue("id_pakietuvoucherow", "null");
            }

            if (filter.ContainsKey("IdDokumentuIn"))
            {
                qb.SetParamValue("id_dokumentu_in", DBHelper.ParseIntToDB(filter["IdDokumentuIn"]));
            }
            else
            {
                qb.SetParamValue("id_dokumentu_in", "null");
            }

            // Unlike the other arguments, a missing identifier is passed as the quoted literal ''
            // rather than null, and ParseStringToDB is given the same literal as its fallback.
            if (filter.ContainsKey("Identyfikator"))
            {
                qb.SetParamValue("identyfikator", DBHelper.ParseStringToDB(filter["Identyfikator"], "''"));
            }
            else
            {
                qb.SetParamValue("identyfikator", "''");
            }

            string cmd = qb.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");
            rets.Add("id_dokumentu", "int");

            // Exec returns the declared komunikat and id_dokumentu values. The status is read from
            // the same result even though it isn't declared in rets.
            DBResultDictionary ret = iDB.instance.Exec(cmd, rets);

            Int32 id_dokumentu = ret.GetIntValue("id_dokumentu");
            Int32 res = ret.GetIntValue("status");
            String info = ret.GetStringValue("komunikat");

            // A non-zero status from the database becomes an iKsorisException carrying the
            // database message, so no document is loaded.
            if (res != 0)
            {
                throw new iKsorisException(info);
            }

            return Dokument.GetDataById(id_dokumentu);
        }

        /// <summary>
        /// Asks f_dokumenty_fakturazparagonu_sprawdz for the receipt an invoice-from-receipts can
        /// use, by number, document id or model receipt id. Missing keys go as SQL null. A non-zero
        /// status throws with the database message; otherwise the receipt is loaded by id.
        /// </summary>
        public static Dokument GetParagonDoFakturyZParagonow(DBFilterData filter)
        {
            var qb = new DBQueryBuilder();

            qb.AppendSelect(" * ");
            qb.AppendFrom(" f_dokumenty_fakturazparagonu_sprawdz( :numer_in, :id_dokumentu_in, :id_paragonu_wzorcowego);");

            if (filter.ContainsKey("Numer"))
            {
                qb.SetParamValue("numer_in", DBHelper.ParseStringToDB(filter["Numer"]));
            }
            else
            {
                qb.SetParamValue("numer_in", "null");
            }
            if (filter.ContainsKey("Id"))
            {
                qb.SetParamValue("id_dokumentu_in", DBHelper.ParseIntToDB(filter["Id"]));
            }
            else
            {
                qb.SetParamValue("id_dokumentu_in", "null");
            }
            if (filter.ContainsKey("IdParagonuWzorcowego"))
            {
                qb.SetParamValue("id_paragonu_wzorcowego", DBHelper.ParseIntToDB(filter["IdParagonuWzorcowego"]));
            }
            else
            {
                qb.SetParamValue("id_paragonu_wzorcowego", "null");
            }

            string cmd = qb.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");
            rets.Add("id_paragonu", "int");

            DBResultDictionary ret = iDB.instance.Exec(cmd, rets);

            Int32 id_dokumentu = ret.GetIntValue("id_paragonu");
            Int32 res = ret.GetIntValue("status");
            String info = ret.GetStringValue("komunikat");

            if (res != 0)
            {
                throw new iKsorisException(info);
            }

            return GetDataById(id_dokumentu);
        }

        /// <summary>
        /// Counts today's documents of type 1 (receipt in UtworzObiektKlasy) with status 0 ("Brak
        /// fiskalizacji" in StatusString) that have a cash register, an employee and a gross value
        /// above zero.
        /// </summary>
        public static int GetLiczbaParagonowBezFiskalizacji()
        {
            DBQueryBuilder qb = new DBQueryBuilder();

            qb.SetSelect("COUNT(*)::INTEGER");
            qb.AppendFrom(" t_dokumenty ");
            qb.AppendWhere(" dok_idtypudokumentu = 1 ");
            qb.AppendWhere(" dok_status = 0  ");
            qb.AppendWhere(" dok_idkasy IS NOT NULL");
            qb.AppendWhere(" dok_idpracownika IS NOT NULL");
            qb.AppendWhere(" dok_wartoscbrutto>0 ");
            qb.AppendWhere(" date(dok_datawystawienia) = :Data");
            qb.SetParamValue("Data", DBHelper.ParseDateToDB(DateTime.Today));

            string cmd = qb.GetQuery(false);

            // COUNT(*) is cast to INTEGER in SQL so that the boxed scalar can be unboxed directly
            // to Int32.
            return (Int32)iDB.instance.ExecScalar(cmd);
        }
        #endregion

        #region Metody

        /// <summary>
        /// Fills every position collection in one go. All positions load first, then each typed
        /// collection is queried only when at least one position has that type, and the rest get
        /// empty collections. Each lazy getter checks for null, so leaving one null would make
        /// every read call this method again.
        /// </summary>
        public void LoadPozycje()
        {
            DBFilterData filterd = new DBFilterData();
            filterd.Add("IdDokumentu", Id);

            // Goes through the property setter. The reads of PozycjeDokumentu below then find the
            // field already filled and don't recurse.
            PozycjeDokumentu = DokumentPozycja.GetData(filterd);

            // The typed query runs only when a position of that type exists; a document without
            // tickets gets an empty collection at no query cost.
            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Bilet).Count() > 0)
            {
                PozycjeDokumentuBilety = DokumentPozycjaBilet.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuBilety = new DokumentPozycjaBiletBaseCollection();
            }

            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.BiletAbonamentowy).Count() > 0)
            {
                PozycjeDokumentuBiletyAbonamenty = DokumentPozycjaBiletAbonamentowy.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuBiletyAbonamenty = new DokumentPozycjaBiletBaseCollection();
            }


            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Voucher).Count() > 0)
            {
                PozycjeDokumentuBony = DokumentPozycjaBon.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuBony = new DokumentPozycjaBonCollection();
            }

            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.PakietVoucherow).Count() > 0)
            {
                PozycjeDokumentuPakietyVoucherow = DokumentPozycjaPakietVoucherow.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuPakietyVoucherow = new DokumentPozycjaPakietVoucherowCollection();
            }

            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Karnet).Count() > 0)
            {
                PozycjeDokumentuKarnety = DokumentPozycjaKarnet.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuKarnety = new DokumentPozycjaKarnetCollection();
            }

            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Towar).Count() > 0)
            {
                PozycjeDokumentuTowary = DokumentPozycjaTowar.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuTowary = new DokumentPozycjaTowarCollection();
            }

            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Minuty).Count() > 0)
            {
                PozycjeDokumentuRozliczenieMinut = DokumentPozycjaRozliczenieMinut.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuRozliczenieMinut = new BindingList<DokumentPozycjaRozliczenieMinut>();
            }

            if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.ParkingRozliczenie).Count() > 0)
            {
                PozycjeDokumentuParkingRozliczenia = DokumentPozycjaParkingRozliczenie.GetData(filterd);
            }
            else
            {
                PozycjeDokumentuParkingRozliczenia = new BindingList<DokumentPozycjaParkingRozliczenie>();
            }


            // Joins the plain list and every typed list into one list so that each position
            // object, base or typed, gets its Dokument back-reference.
            UstawDokument(PozycjeDokumentu.Concat(PozycjeDokumentuBilety)
                                         .Concat(PozycjeDokumentuBiletyAbonamenty)
                                         .Concat(PozycjeDokumentuBony)
                                         .Concat(PozycjeDokumentuPakietyVoucherow)
                                         .Concat(PozycjeDokumentuKarnety)
                                         .Concat(PozycjeDokumentuTowary)
                                         .Concat(PozycjeDokumentuRozliczenieMinut)
                                         .Concat(PozycjeDokumentuParkingRozliczenia).ToList());
        }

        /// <summary>
        /// Sets the back-reference only on positions whose IdDokumentu equals this document's Id;
        /// positions of other documents are left unchanged.
        /// </summary>
        private void UstawDokument(List<DokumentPozycja> pozycje)
        {
            foreach (DokumentPozycja p in pozycje)
            {
                if (p.IdDokumentu == Id)
                {
                    p.Dokument = this;
                }
            }
        }

        /// <summary>
        /// Reads the positions again from the database; pelneDane adds the "FullJoin" key. With
        /// ustawWDokumencie only the plain position cache is replaced: the typed collections stay
        /// as they were, and UstawDokument is not run on the new positions.
        /// </summary>
        public virtual List<DokumentPozycja> GetPozycjeDokumentu(bool pelneDane, bool ustawWDokumencie)
        {
            DBFilterData filterd = new DBFilterData();
            filterd.Add("IdDokumentu", Id);
            if (pelneDane)
            {
                filterd.Add("FullJoin", true);
            }
            DokumentPozycjaCollection pozycje = DokumentPozycja.GetData(filterd);

            if (ustawWDokumencie)
            {
                _PozycjeDokumentu = pozycje;
            }

            return pozycje.ToList();
        }

        /// <summary>
        /// The barcode combines the DOKUMENT kind, the numeric id and the text identifier. Kod
        /// below is its string form.
        /// </summary>
        public KodKreskowy KodKreskowyGet()
        {
            return new KodKreskowy(KodKreskowyTypEnum.DOKUMENT, Id, Identyfikator);
        }

        public string Kod => KodKreskowyGet().ToString();

        /// <summary>
        /// Stores the editable sale fields through f_dokumenty_edytuj_sprzedaz with named
        /// arguments, so argument order doesn't matter. The action used is "edycja-zawsze", and the
        /// executor is the logged-in employee.
        /// </summary>
        public void Save()
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom("f_dokumenty_edytuj_sprzedaz( id_akcji := :IdAkcji, "
                                                       + " id_wykonawcy := :IdWykonawcy, "
                                                       + " id_dokumentu := :IdDokumentu, "
                                                       + " id_danychkontrahenta := :IdDanychKontrahenta, "
                                                       + " id_danychodbiorcy := :IdDanychOdbiorcy, "
                                                       + " id_danychplatnika := :IdDanychPlatnika, "
                                                       + " komentarz := :Komentarz, "
                                                       + " termin_platnosci := :TerminPlatnosci, "
                                                       + " data_sprzedazy := :DataSprzedazy, "
                                                       + " data_obowiazkupodatkowego := :DataObowiazkuPodatkowego, "
                                                       + " id_podtypudokumentu := :IdPodtypudokumentu)");
            query.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("dokumenty", "edycja-zawsze").Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIdToDB(Kontrahent.IdDanychKontrahenta));
            // Odbiorca and Platnik are never null: with no linked data they return an empty
            // Kontrahent, and its IdDanychKontrahenta is what goes to ParseIdToDB. Reading them
            // may query the database.
            query.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIdToDB(Odbiorca.IdDanychKontrahenta));
            query.SetParamValue("IdDanychPlatnika", DBHelper.ParseIdToDB(Platnik.IdDanychKontrahenta));
            query.SetParamValue("Komentarz", DBHelper.ParseStringToDB(Komentarz));
            // An empty payment term is sent as SQL null rather than a date.
            if (TerminPlatnosci.HasValue)
            {
                query.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(TerminPlatnosci));
            }
            else
            {
                query.SetParamValue("TerminPlatnosci", "null");
            }
            query.SetParamValue("DataSprzedazy", DBHelper.ParseDateToDB(DataSprzedazy));
            query.SetParamValue("DataObowiazkuPodatkowego", DBHelper.ParseDateToDB(DataObowiazkuPodatkowego));
            query.SetParamValue("IdPodtypudokumentu", DBHelper.ParseIdToDB(IdPodtypuDokumentu));

            string cmd = query.GetQuery(false);
            Dictionary<string, string> retVals = new Dictionary<string, string>();

            // No return values are declared, so nothing comes back into this object. Values
            // computed by the database appear only after reloading.
            iDB.instance.Exec2(cmd, retVals);
        }

        /// <summary>
        /// Issues a data-correction document through f_dokumenty_koryguj_dane and returns the id of
        /// the new document. For each party, a change flag selects the new value, and otherwise the
        /// current value of this document is kept.
        /// </summary>
        public int WystawKorekteDanych(
                                        bool zmianaKontrahenta,
                                        Kontrahent kontrahent,

                                        bool zmianaPlatnika,
                                        Kontrahent platnik,

                                        bool zmianaOdbiorcy,
                                        Kontrahent odbiorca,
                                                                                
                                        bool zmianaTerminuPlatnosci,
                                        DateTime terminplatnosci
                                      )
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom("f_dokumenty_koryguj_dane(:IdAkcji,"
                                                       + ":IdWykonawcy,"
                                                       + ":IdDokumentuIn,"
                                                       + ":IdDanychWystawcy,"
                                                       + ":IdDanychKontrahenta,"
                                                       + ":IdDanychPlatnika,"
                                                       + ":IdDanychOdbiorcy,"
                                                       + ":TerminPlatnosci,"
                                                       + ":IdStanowiska)");
            query.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("dokumenty", "korekta-danych").Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdDokumentuIn", DBHelper.ParseIntToDB(Id));
            // The issuer is taken from the current workstation, not from this document's Wystawca.
            query.SetParamValue("IdDanychWystawcy", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Wystawca.Id));

            if (zmianaKontrahenta)
            {
                query.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIntToDB(kontrahent.IdDanychKontrahenta));
            }
            else
            {
                query.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIntToDB(Kontrahent.IdDanychKontrahenta));
            }

            // When a change is requested with a null payer, the payer is cleared by sending SQL
            // null. Without the change flag, the current Platnik (possibly the empty fallback) is
            // resent.
            if (zmianaPlatnika && platnik != null)
            {
                query.SetParamValue("IdDanychPlatnika", DBHelper.ParseIntToDB(platnik.IdDanychKontrahenta));
            }
            else if (zmianaPlatnika && platnik == null)
            {
                query.SetParamValue("IdDanychPlatnika", "null");
            }
            else
            {
                query.SetParamValue("IdDanychPlatnika", DBHelper.ParseIntToDB(Platnik.IdDanychKontrahenta));
            }

            if (zmianaOdbiorcy && odbiorca != null)
            {
                query.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIntToDB(odbiorca.IdDanychKontrahenta));
            }
            else if (zmianaOdbiorcy && odbiorca == null)
            {
                query.SetParamValue("IdDanychOdbiorcy", "null");
            }
            else
            {
                query.SetParamValue("IdDanychOdbiorcy", DBHelper.ParseIntToDB(Odbiorca.IdDanychKontrahenta));
            }

            // A requested change always uses the new date. Otherwise the existing term is kept, or
            // null when there is none.
            if (zmianaTerminuPlatnosci)
            {
                query.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(terminplatnosci));
            }
            else if (TerminPlatnosci.HasValue)
            {
                query.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(TerminPlatnosci));
            }
            else
            {
                query.SetParamValue("TerminPlatnosci", "null");
            }

            query.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Aktualne.Id));

            string cmd = query.GetQuery(false);
            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");
            rets.Add("id_dokumentu_out", "int");

            // Exec2 returns the declared id_dokumentu_out, which becomes the result.
            return iDB.instance.Exec2(cmd, rets).GetIntValue("id_dokumentu_out");
        }

        /// <summary>
        /// Cancels the document with the "anulowanie-faktury" action and the given remarks.
        /// Anulowany on this object is not updated; reload it to see the new state.
        /// </summary>
        public void Anuluj(String uwagi)
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom("f_dokumenty_anuluj(:IdDokumentu,:IdWykonawcy,:IdAkcji,:Uwagi) ");
            query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("dokumenty", "anulowanie-faktury").Id));
            query.SetParamValue("Uwagi", DBHelper.ParseStringToDB(uwagi));

            string cmd = query.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");

            iDB.instance.Exec(cmd, rets);
        }

        /// <summary>
        /// Changes the payment form, term, bank account and payment date through the database. The
        /// result is true only when the returned status is 0. komunikat is always filled, so a
        /// caller can show the database message in either case.
        /// </summary>
        public Boolean ZmienFormePlatnosci(Int32 nowaFormaPlatnosci, DateTime? terminPlatnosci, Int32 idKontaBankowego, String komentarz, DateTime? dataSplaty, Boolean ignorujOstrzezenie, out String komunikat)
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom("f_dokumenty_zmienformeplatnosci(:IdWykonawcy,:IdAkcji, :IdDokumentu,:IdFormyPlatnosci,:TerminPlatnosci,:IdKontaBankowego,:Uwagi, :DataSplaty, :IgnorujOstrzezenie) ");
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdAkcji", DBHelper.ParseIntToDB(Akcja.GetByName("dokumenty", "zmiana-formy-platnosci").Id));
            query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntToDB(nowaFormaPlatnosci));
            query.SetParamValue("TerminPlatnosci", DBHelper.ParseDateToDB(terminPlatnosci));
            query.SetParamValue("IdKontaBankowego", DBHelper.ParseIntToDB(idKontaBankowego));
            query.SetParamValue("Uwagi", DBHelper.ParseStringToDB(komentarz));
            query.SetParamValue("DataSplaty", DBHelper.ParseDateToDB(dataSplaty));
            query.SetParamValue("IgnorujOstrzezenie", DBHelper.ParseBoolToDB(ignorujOstrzezenie));

            string cmd = query.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");

            DBResultDictionary ret = iDB.instance.Exec(cmd, rets);
            komunikat = ret.GetStringValue("komunikat");

            // Any non-zero status gives false instead of an exception, unlike GetDokumentDoZwrotu.
            if (ret.GetIntValue("status") == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancellation is the only test; paid or fiscalised documents still count as editable.
        /// </summary>
        public Boolean CzyEdycjaMozliwa()
        {
            return !Anulowany;
        }

        /// <summary>
        /// A payment can be added only to an unpaid VAT invoice, correcting invoice or receipt.
        /// </summary>
        public Boolean CzyMoznaDodacSplate()
        {
            return !Splacony && (IdTypuDokumentu == ID_TYPU_DOKUMENTU_FAKTURA_VAT || IdTypuDokumentu == ID_TYPU_DOKUMENTU_FAKTURA_KORYGUJACA || IdTypuDokumentu == ID_TYPU_DOKUMENTU_PARAGON);
        }

        /// <summary>
        /// The type ids listed are those UtworzObiektKlasy maps to receipt, VAT invoice, correcting
        /// invoice, accounting note, its correction, RV and the issue document. The short-circuit
        /// &amp;&amp; reads BiletySprzedane last, so its database load runs only for uncancelled
        /// documents of these types.
        /// </summary>
        public Boolean CzyGenerowanieBiletowZbiorczych()
        {
            if (!Anulowany &&
                (IdTypuDokumentu == 1 || IdTypuDokumentu == 2 || IdTypuDokumentu == 3 || IdTypuDokumentu == 28 || IdTypuDokumentu == 29 || IdTypuDokumentu == 18 || IdTypuDokumentu == 27) &&
                BiletySprzedane.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The base type offers no fiscalisation, and subclasses that support it override both this
        /// and Fiskalizacja.
        /// </summary>
        public virtual Boolean CzyOpcjaFiskalizacja()
        {
            return false;
        }

        /// <summary>
        /// Calling the base version always throws, so callers should check CzyOpcjaFiskalizacja
        /// first.
        /// </summary>
        public virtual Boolean Fiskalizacja(int trybFiskalizacji, decimal wplata = 0)
        {
            throw new iKsorisException("Dokument tego typu nie jest fiskalizowany");
        }

        /// <summary>
        /// Records a fiscalisation through f_dokumenty_sprzedaz_fiskalizuj, passing the current
        /// Status and the target mode so that the database can check the transition. Status on this
        /// object is not changed afterwards.
        /// </summary>
        protected void FiskalizacjaZapisz(int trybFiskalizacji)
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom(" f_dokumenty_sprzedaz_fiskalizuj(:id_akcji, :id_wykonawcy, :id_paragonu, :status_aktualny, :status_docelowy);");
            query.SetParamValue("id_akcji", DBHelper.ParseIntToDB(Akcja.GetByName("dokumenty", "fiskalizacja_reczna").Id));
            // The Akcja lookup above has already run; the login check throws before any employee
            // id is read.
            if (!Pracownik.Zalogowany.IsZalogowany)
            {
                throw new iKsorisException("Pracownik niezalogowany");
            }
            query.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("id_paragonu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("status_aktualny", DBHelper.ParseIntToDB(Status));
            query.SetParamValue("status_docelowy", DBHelper.ParseIntToDB(trybFiskalizacji));

            string cmd = query.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");

            iDB.instance.Exec(cmd, rets);
        }

        /// <summary>
        /// Same flow as FiskalizacjaZapisz but with the status-change function and action.
        /// ParseIntToDB is given "0" as the fallback for both statuses.
        /// </summary>
        public void ZmienStatusFiskalizacji(int statusDocelowy)
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom(" f_dokumenty_sprzedaz_zmianastatusufiskalizacji(:id_akcji, :id_wykonawcy, :id_paragonu, :status_aktualny, :status_docelowy);");
            query.SetParamValue("id_akcji", DBHelper.ParseIntToDB(Akcja.GetByName("dokumenty", "zmiana-statusu-fiskalizacji").Id));
            if (!Pracownik.Zalogowany.IsZalogowany)
            {
                throw new iKsorisException("Pracownik niezalogowany");
            }
            query.SetParamValue("id_wykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("id_paragonu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("status_aktualny", DBHelper.ParseIntToDB(Status, "0"));
            query.SetParamValue("status_docelowy", DBHelper.ParseIntToDB(statusDocelowy, "0"));

            string cmd = query.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");

            iDB.instance.Exec(cmd, rets);
        }

        /// <summary>
        /// Prints the document on the printer assigned to its type and subtype at the current
        /// workstation. If no printer with that number is registered, it does nothing. When
        /// ID_MODULU is 1 it also returns early without the "wydruk" permission or without any
        /// document printer.
        /// </summary>
        public void DrukujDomyslnie(int ilosc = 0, bool tylkoKopia = false)
        {
            if (Config.ID_MODULU == 1)
            {
                if (!Pracownik.Zalogowany.HasUprawnienie("dokumenty", "wydruk") || !PrinterManager.IsDocumentPrinters)
                {
                    return;
                }
            }

            // The assigned printer number comes from the workstation's per-type settings; an
            // unmatched number simply fails the ContainsKey check below.
            int przypisanaDrukarka = Stanowisko.Aktualne.Ustawienia.Data.Kasa.Dokumenty.NumerDrukarki(IdTypuDokumentu, IdPodtypuDokumentu);

            if (PrinterManager.DocumentPrinters.ContainsKey(przypisanaDrukarka))
            {
                // A count of 0 means "use the configured default". Any other count is passed
                // through as given, even if it is below the configured number.
                PrinterManager.DocumentPrinters[przypisanaDrukarka].Drukuj(this, ilosc == 0 ? DomyslnaLiczbaKopiiWydruku(ilosc) : ilosc, tylkoKopia);
            }
        }

        /// <summary>
        /// Automatic printing right after issue, done only when document printers exist and the
        /// status is 3 or the type is 27 or 24. A VAT invoice (type 2) whose contractor, payment
        /// form and document type all allow e-documents is printed only as copies.
        /// </summary>
        public void DrukujPoWystawieniu()
        {
            if (PrinterManager.IsDocumentPrinters)
            {
                if (this.Status == 3 || this.IdTypuDokumentu == 27 || this.IdTypuDokumentu == 24)
                {
                    // For such e-document invoices the count is the default minus one, printed as
                    // copies only. A default of 3 prints 2 copies, and a default of 1 prints
                    // nothing.
                    if (this.IdTypuDokumentu == 2 && this.Kontrahent.EDokumenty && this.FormaPlatnosci.EDokumenty == 1 && this.TypDokumentu.EDokumenty == 1)
                    {
                        if ((DomyslnaLiczbaKopiiWydruku() - 1) > 0)
                        {
                            DrukujDomyslnie(DomyslnaLiczbaKopiiWydruku(0) - 1, true);
                        }
                    }
                    else
                    {
                        DrukujDomyslnie(0, false);
                    }
                }
            }

        }

        /// <summary>
        /// Prints through a DevExpress report built from DomyslnyWzorzec to the named printer. It
        /// skips the document-printer check that DrukujDomyslnie makes, but when ID_MODULU is 1 it
        /// still needs the "wydruk" permission.
        /// </summary>
        public void DrukujXR(int ilosc, string printerName, bool TylkoKopie)
        {
            if (Config.ID_MODULU == 1)
            {
                if (!Pracownik.Zalogowany.HasUprawnienie("dokumenty", "wydruk"))
                {
                    return;
                }
            }
            DokumentXR dr = DokumentXR.CreateDokument(this, this.DomyslnyWzorzec);
            dr.DokumentPrintFull(ilosc, printerName, TylkoKopie);
        }

        /// <summary>
        /// Never below the workstation setting for this type and subtype: asking for 1 when 3 are
        /// configured gives 3, and asking for 5 gives 5.
        /// </summary>
        public Int32 DomyslnaLiczbaKopiiWydruku(Int32 ilosc = 0)
        {
            ilosc = Math.Max(ilosc, Stanowisko.Aktualne.Ustawienia.Data.Kasa.Dokumenty.IloscKopiiDokumentu(IdTypuDokumentu, IdPodtypuDokumentu));

            return ilosc;
        }

        /// <summary>
        /// Records a duplicate in t_dokumentyduplikaty and prints it. A fresh copy is loaded from
        /// the database and dated today, so the printout carries the duplicate date while this
        /// object stays unchanged. It always returns true; database or printer failures come out as
        /// exceptions.
        /// </summary>
        public Boolean WystawDuplikat()
        {
            // GetDataById can return null, for example if the document no longer exists, and the
            // next line then throws.
            Dokument d = Dokument.GetDataById(Id);
            d.DataDuplikatu = DateTime.Today;

            DBQueryBuilder query = new DBQueryBuilder();
            query.AppendInsert("t_dokumentyduplikaty (dod_iddokumentu,dod_idpracownika,dod_idstanowiska,dod_datawystawienia)");
            query.AppendValues(" (:IdDokumentu,:IdWykonawcy,:IdStanowiska,:Data) ");

            query.SetParamValue("IdDokumentu", DBHelper.ParseIdToDB(Id));
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIdToDB(Pracownik.Zalogowany.Id));
            // The workstation id recorded is the one held by this document's Stanowisko property.
            query.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(Stanowisko.Id));
            query.SetParamValue("Data", DBHelper.ParseDateToDB(d.DataDuplikatu.Value));

            string cmd = query.GetQuery(false);

            iDB.instance.ExecScalar(cmd);

            // The print goes through the reloaded copy, so it also uses the default copy count and
            // the rules in DrukujDomyslnie.
            d.DrukujDomyslnie(0, false);

            return true;
        }

        /// <summary>
        /// Prints the tickets sold on this document. With wydrukGrupowych true, tickets whose price
        /// item has a group print template are skipped here. A printer message left after printing
        /// becomes an iKsorisException; the temporary messages are cleared only when there was
        /// none.
        /// </summary>
        public Boolean DrukujBiletySprzedaz(Boolean wydrukGrupowych = false)
        {

            try
            {
                List<IPrintableTicket> printys = new List<IPrintableTicket>();

                // BiletyDoDruku keeps only tickets with status 1, 2 or 9, and rebuilds the list on
                // every read.
                foreach (BiletZwykly bil in BiletyDoDruku.Where(bil => bil.PozycjaCennika.IdWzorcaWydrukuZbiorczego == 0 || !wydrukGrupowych))
                {
                    bil.Dokument = this;
                    if (bil.PozycjaCennika.IdWzorcaWydrukuZbiorczego == 0 || !wydrukGrupowych)
                    {
                        // A price item without an encoding scheme always prints, and one with a
                        // scheme prints only when its DrukujBilet is set.
                        if (bil.PozycjaCennika.SchematKodowania == null || bil.PozycjaCennika.SchematKodowania.DrukujBilet)
                        {
                            printys.AddRange(bil.GetPrintableTickets());
                        }
                    }
                    // Additional tickets are collected for every ticket that passed the filter,
                    // even when its main ticket was not printed.
                    printys.AddRange(bil.GetPrintableAdditionalTickets());
                }

                // Every ticket printer gets its own pass: clear the buffer, add only the items
                // whose template is assigned to it, print, clear again. An item whose template
                // belongs to no printer is never printed.
                foreach (KeyValuePair<int, ITicketPrinter> kv in PrinterManager.TicketPrinters)
                {
                    kv.Value.Clearbuffer();

                    List<int> wzorce = PrinterManager.GetWzorceDlaDrukarki(kv.Key);

                    foreach (IPrintableTicket pri in printys)
                    {
                        // The template id is resolved against this document's WzorzecBiletow
                        // before checking the printer's list.
                        if (wzorce.Contains(pri.GetIdWzorcaWydruku(WzorzecBiletow)))
                        {
                            kv.Value.AddTicketToPrintBuffer(pri);
                        }
                    }

                    kv.Value.PrintTickets(WzorzecBiletow, null);
                    kv.Value.Clearbuffer();

                }

                // Printers report problems as stored messages rather than exceptions, so this
                // check raises them after all printers have run.
                string komunikat = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
                if (komunikat.Length > 0)
                {
                    throw new iKsorisException(komunikat);
                }

                PrinterManager.ClearTempMessages();

                return true;
            }
            catch (TicketPrinterException ex)
            {
                // Converts printer exceptions to the application type, keeping the developer
                // message and the original as the inner exception.
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        /// <summary>
        /// Reprints or prints every ticket of the document; it passes null as the id list.
        /// </summary>
        public Boolean DrukujBilety(Boolean dodruk, int wzorzecalternatywny, String uwagi = "")
        {
            return DrukujBilety(null, dodruk, wzorzecalternatywny, uwagi);
        }

        /// <summary>
        /// Prints the tickets, or only those whose ids are listed. dodruk marks a reprint: it
        /// prints even tickets whose encoding scheme disables printing, passes "dodruk" = "tak" to
        /// the printer and logs the reprint with the given reason.
        /// </summary>
        public Boolean DrukujBilety(List<int> ids, Boolean dodruk, int wzorzecalternatywny, String uwagi = "")
        {
            try
            {
                List<IPrintableTicket> printys = new List<IPrintableTicket>();

                // With dodruk false, tickets whose encoding scheme disables printing are left out,
                // as in DrukujBiletySprzedaz.
                foreach (BiletZwykly bil in BiletyDoDruku.Where(bil => dodruk || (bil.PozycjaCennika.SchematKodowania == null || bil.PozycjaCennika.SchematKodowania.DrukujBilet)))
                {
                    if (ids == null || ids.Contains(bil.Id))
                    {
                        bil.Dokument = this;
                        printys.AddRange(bil.GetPrintableTickets());
                    }
                    // The id list limits only the main tickets; the additional tickets of every
                    // filtered ticket are still added.
                    printys.AddRange(bil.GetPrintableAdditionalTickets());
                }

                foreach (KeyValuePair<int, ITicketPrinter> kv in PrinterManager.TicketPrinters)
                {
                    kv.Value.Clearbuffer();

                    List<int> wzorce = PrinterManager.GetWzorceDlaDrukarki(kv.Key);

                    foreach (IPrintableTicket pri in printys)
                    {
                        if (wzorce.Contains(pri.GetIdWzorcaWydruku(WzorzecBiletow)))
                        {
                            kv.Value.AddTicketToPrintBuffer(pri);
                        }
                    }

                    // Items are matched to printers by WzorzecBiletow, but printing uses the
                    // template passed in as wzorzecalternatywny.
                    kv.Value.PrintTickets(wzorzecalternatywny, new Dictionary<String, String>() { { "dodruk", dodruk ? "tak" : "nie" } });
                    kv.Value.Clearbuffer();

                }

                // The non-short-circuit & evaluates both sides, so BiletyDoDruku is rebuilt even
                // when no reprint was asked for. The log and history entries are written only for
                // a reprint of a document that has printable tickets.
                if ((BiletyDoDruku.Count > 0) & dodruk)
                {
                    String akcja = "";
                    if (ids == null)
                    {
                        akcja = String.Format("Dodruk biletów do dokumentu: {0}. Przyczyna:{1}", NumerPelny, uwagi);
                    }
                    else
                    {
                        akcja = String.Format("Dodruk biletów nr {0} do dokumentu {1}. Przyczyna:{2} ", String.Join(" ", ids), NumerPelny, uwagi);
                    }

                    iDB.instance.LogujAkcje(Pracownik.Zalogowany.Id, Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                    DodajHistorie(Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                }

                // Here the temporary messages are cleared before the check, so they don't carry
                // over even when this throws.
                string komunikat = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
                PrinterManager.ClearTempMessages();
                if (komunikat.Length > 0)
                {
                    throw new iKsorisException(komunikat);
                }

                return true;
            }
            catch (TicketPrinterException ex)
            {
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        /// <summary>
        /// Sale printing of passes: every pass, using the ticket template, with no reason, so
        /// nothing is logged.
        /// </summary>
        public Boolean DrukujKarnetySprzedaz()
        {
            return DrukujKarnety(null, false, WzorzecBiletow, "");

        }

        public Boolean DrukujKarnety(Boolean dodruk, int wzorzecalternatywny, String uwagi = "")
        {
            return DrukujKarnety(null, dodruk, wzorzecalternatywny, uwagi);
        }

        /// <summary>
        /// Prints passes with status 1 from KarnetyDoDruku, optionally only the listed ids. Unlike
        /// tickets, both the printer matching and the printing use wzorzecalternatywny.
        /// </summary>
        public Boolean DrukujKarnety(List<int> ids, Boolean dodruk, int wzorzecalternatywny, String uwagi = "")
        {
            try
            {
                List<IPrintableTicket> printys = new List<IPrintableTicket>();
                foreach (Karnet kar in KarnetyDoDruku)
                {
                    if (ids == null || ids.Contains(kar.Id))
                    {
                        printys.AddRange(kar.GetPrintableTickets());
                    }
                }


                foreach (KeyValuePair<int, ITicketPrinter> kv in PrinterManager.TicketPrinters)
                {
                    kv.Value.Clearbuffer();

                    foreach (IPrintableTicket pri in printys)
                    {
                        // The printer's template list is fetched again for every item, not once
                        // per printer.
                        if (PrinterManager.GetWzorceDlaDrukarki(kv.Key).Contains(pri.GetIdWzorcaWydruku(wzorzecalternatywny)))
                        {
                            kv.Value.AddTicketToPrintBuffer(pri);
                        }
                    }

                    kv.Value.PrintTickets(wzorzecalternatywny, null);
                    kv.Value.Clearbuffer();

                }


                // Logging depends on at least one item having been prepared and a non-empty
                // reason. The entry is filed under the "wydruk_biletow" action, like tickets.
                if (printys.Count > 0 && !String.IsNullOrEmpty(uwagi))
                {
                    String akcja = "";
                    if (ids == null)
                    {
                        akcja = String.Format("Dodruk karnetów do dokumentu: {0}. Przyczyna:{1}", NumerPelny, uwagi);
                    }
                    else
                    {
                        akcja = String.Format("Dodruk karnetów nr {0} do dokumentu {1}. Przyczyna:{2} ", String.Join(" ", ids), NumerPelny, uwagi);
                    }
                    iDB.instance.LogujAkcje(Pracownik.Zalogowany.Id, Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                    DodajHistorie(Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                }

                string komunikat = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
                if (komunikat.Length > 0)
                {
                    throw new iKsorisException(komunikat);
                }

                PrinterManager.ClearTempMessages();

                return true;
            }
            catch (TicketPrinterException ex)
            {
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        public Boolean DrukujBony(String uwagi = "")
        {
            return DrukujBony(null, uwagi);
        }

        /// <summary>
        /// Prints vouchers with status 1, optionally only the listed ids. Vouchers are themselves
        /// printable items, so they go straight into the buffer. Template 0 is used both to match
        /// printers and to print.
        /// </summary>
        public Boolean DrukujBony(List<int> ids, String uwagi = "")
        {
            try
            {
                // The loops are nested the other way from ticket printing: printers outside,
                // vouchers inside, so the voucher list is rebuilt for each printer.
                foreach (KeyValuePair<int, ITicketPrinter> kv in PrinterManager.TicketPrinters)
                {
                    kv.Value.Clearbuffer();
                    foreach (Bon b in BonyDoDruku)
                    {
                        if (ids == null || ids.Contains(b.Id))
                        {
                            if (PrinterManager.GetWzorceDlaDrukarki(kv.Key).Contains(b.GetIdWzorcaWydruku(0)))
                            {
                                kv.Value.AddTicketToPrintBuffer(b);
                            }
                        }
                    }

                    kv.Value.PrintTickets(0, null);
                    kv.Value.Clearbuffer();
                }

                // Logs when the document sold any vouchers and a reason was given, whether or not
                // anything printed.
                if (BonySprzedane.Count > 0 && !String.IsNullOrEmpty(uwagi))
                {
                    String akcja = "";
                    if (ids == null)
                    {
                        akcja = String.Format("Dodruk bonów/voucherów do dokumentu: {0}. Przyczyna:{1}", NumerPelny, uwagi);
                    }
                    else
                    {
                        akcja = String.Format("Dodruk bonów/voucherów nr {0} do dokumentu {1}. Przyczyna:{2} ", String.Join(" ", ids), NumerPelny, uwagi);
                    }
                    iDB.instance.LogujAkcje(Pracownik.Zalogowany.Id, Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                    DodajHistorie(Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                }

                string komunikat = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
                if (komunikat.Length > 0)
                {
                    throw new iKsorisException(komunikat);
                }

                PrinterManager.ClearTempMessages();

                return true;
            }
            catch (TicketPrinterException ex)
            {
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        public Boolean DrukujPakietyVoucherow(String uwagi = "")
        {
            return DrukujPakietyVoucherow(null, uwagi);
        }

        /// <summary>
        /// Same flow as DrukujBony for voucher packages, using PakietyVoucherowDoDruku, which holds
        /// every sold package with no status filter.
        /// </summary>
        public Boolean DrukujPakietyVoucherow(List<int> ids, String uwagi = "")
        {
            try
            {
                foreach (KeyValuePair<int, ITicketPrinter> kv in PrinterManager.TicketPrinters)
                {
                    kv.Value.Clearbuffer();
                    foreach (PakietVoucherow b in PakietyVoucherowDoDruku)
                    {
                        if (ids == null || ids.Contains(b.Id))
                        {
                            if (PrinterManager.GetWzorceDlaDrukarki(kv.Key).Contains(b.GetIdWzorcaWydruku(0)))
                            {
                                kv.Value.AddTicketToPrintBuffer(b);
                            }
                        }
                    }

                    kv.Value.PrintTickets(0, null);
                    kv.Value.Clearbuffer();
                }

                if (PakietyVoucherowSprzedane.Count > 0 && !String.IsNullOrEmpty(uwagi))
                {
                    String akcja = "";
                    if (ids == null)
                    {
                        akcja = String.Format("Dodruk pakietu voucherów do dokumentu: {0}. Przyczyna:{1}", NumerPelny, uwagi);
                    }
                    else
                    {
                        akcja = String.Format("Dodruk pakietu voucherów nr {0} do dokumentu {1}. Przyczyna:{2} ", String.Join(" ", ids), NumerPelny, uwagi);
                    }
                    iDB.instance.LogujAkcje(Pracownik.Zalogowany.Id, Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                    DodajHistorie(Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                }

                string komunikat = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);
                if (komunikat.Length > 0)
                {
                    throw new iKsorisException(komunikat);
                }

                PrinterManager.ClearTempMessages();

                return true;
            }
            catch (TicketPrinterException ex)
            {
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        /// <summary>
        /// Prints one ticket summary per reservation on the default report printer. With
        /// idRezerwacji 0 it covers all reservations, and otherwise only that one. Without a
        /// default report printer it does nothing.
        /// </summary>
        public void DrukujZestawienieBiletow(Int32 idRezerwacji = 0)
        {
            if (PrinterManager.IsDefaultXRDocumentPrinter)
            {
                // Only tickets that are Bilet instances take part. Their reservation ids are
                // collected once each: tickets with reservations 5, 5 and 8 give [5, 8].
                List<Bilet> lista = BiletyDoDruku.Where(bil => bil is Bilet).Select(b => (Bilet)b).ToList();
                List<Int32> rezerwacje = new List<int>();

                foreach (Bilet bilet in lista)
                {
                    if (!rezerwacje.Contains(bilet.IdRezerwacji))
                    {
                        rezerwacje.Add(bilet.IdRezerwacji);
                    }
                }
                
                DBFilterData filter = new DBFilterData();
                filter.Add("Id[]", rezerwacje.ToArray());

                // Reservations are loaded by the collected ids. With idRezerwacji 8 only
                // reservation 8 passes, and its report holds the one ticket linked to it.
                foreach (Rezerwacja r in Rezerwacja.GetData(filter).Where(rez => rez.Id == idRezerwacji || idRezerwacji == 0))
                {
                    var col = new BiletCollection();

                    col.AddRange(lista.Where(p => p.IdRezerwacji == r.Id));

                    if (col.Count > 0)
                    {
                        ZestawienieBiletowDoRezerwacji rep = new ZestawienieBiletowDoRezerwacji(this, r, col);
                        rep.CreateDocument();
                        // Turns off the margin warning before printing, so the printing system
                        // does not raise it when the report goes to the printer.
                        rep.PrintingSystem.ShowMarginsWarning = false;
                        rep.Print(PrinterManager.DefaultXRDocumentPrinterName);
                    }
                }
            }
        }

        public Boolean DrukujBiletyZbiorczeSprzedaz()
        {
            return DrukujBiletyZbiorcze(null, false, "");
        }

        /// <summary>
        /// Prints the document's group tickets, optionally only the listed ids, using template 0. A
        /// reprint is logged only when dodruk is set and group tickets exist.
        /// </summary>
        public Boolean DrukujBiletyZbiorcze(List<int> ids, Boolean dodruk, String uwagi = "")
        {
            try
            {
                foreach (KeyValuePair<int, ITicketPrinter> kv in PrinterManager.TicketPrinters)
                {
                    kv.Value.Clearbuffer();
                    List<int> wzorce = PrinterManager.GetWzorceDlaDrukarki(kv.Key);
                    foreach (BiletZbiorczy b in BiletyZbiorcze)
                    {
                        if (ids == null || ids.Contains(b.Id))
                        {
                            if (wzorce.Contains(b.GetIdWzorcaWydruku(0)))
                            {
                                kv.Value.AddTicketToPrintBuffer(b);
                            }
                        }
                    }

                    kv.Value.PrintTickets(0, null);
                    kv.Value.Clearbuffer();
                }

                // The non-short-circuit & reads BiletyZbiorcze in every case; it is cached, so
                // this costs at most one query.
                if ((BiletyZbiorcze.Count > 0) & dodruk)
                {
                    String akcja = "";
                    if (ids == null)
                    {
                        akcja = String.Format("Dodruk biletów zbiorczych do dokumentu: {0}. Przyczyna:{1}", NumerPelny, uwagi);
                    }
                    else
                    {
                        akcja = String.Format("Dodruk biletów zbiorczych nr {0} do dokumentu {1}. Przyczyna:{2} ", String.Join(" ", ids), NumerPelny, uwagi);
                    }
                    iDB.instance.LogujAkcje(Pracownik.Zalogowany.Id, Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                    DodajHistorie(Akcja.GetByName("dokumenty", "wydruk_biletow").Id, akcja);
                }

                string komunikat = PrinterManager.GetMessageByType(PrinterMessageType.Ticket);

                if (komunikat.Length > 0)
                {
                    throw new iKsorisException(komunikat);
                }

                PrinterManager.ClearTempMessages();

                return true;
            }
            catch (TicketPrinterException ex)
            {
                throw new iKsorisException(ex.Message, ex.DeveloperMessage, ex);
            }
        }

        /// <summary>
        /// Asks f_biletyzbiorcze_generuj to create group tickets for this document and returns true
        /// when any ids come back. An already-loaded BiletyZbiorcze cache is left as it was.
        /// </summary>
        public Boolean GenerujBiletyZbiorcze(String komentarz = "")
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom(" f_biletyzbiorcze_generuj(:id_dokumentu);");
            query.SetParamValue("id_dokumentu", DBHelper.ParseIntToDB(Id));

            string cmd = query.GetQuery(false);
            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");
            rets.Add("ids", "int[]");

            DBResultDictionary dict = iDB.instance.Exec(cmd, rets);

            if (dict.HasValue("ids") && dict.GetIntArrayValue("ids").Length > 0)
            {
                if (!String.IsNullOrEmpty(komentarz))
                {
                    // The history entry is written with action id 0 and only when a comment was
                    // given.
                    DodajHistorie(0, komentarz);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a manual payment to this document, linked to the open cash register and the current
        /// workstation. Numbering, seller, issuer and date are passed as SQL null for the database
        /// to fill. The new payment id is written back into splata.Id.
        /// </summary>
        public void DodajSplate(Splata splata)
        {
            // A zero amount is rejected before any database call.
            if (splata.Kwota == 0)
            {
                throw new iKsorisException("Nie można dodać spłaty na kwotę 0 zł");
            }

            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom(@"f_dokumenty_dodaj_splate(
                         id_akcji := :IdAkcji, 
                         id_wykonawcy := :IdWykonawcy, 
                         id_dokumentu := :IdDokumentu, 
                         id_formyplatnosci_in := :IdFormyPlatnosci, 
                         id_stanowiska_in := :IdStanowiska, 
                         kwota := :Kwota, 
                         id_kontabankowego := :IdKontaBankowego, 
                         id_kasy_in := :IdKasy,
                         id_danychkontrahenta_in :=:IdDanychKontrahenta , 
                         uwagi := :Uwagi, 
                         id_numeracji_in :=  :IdNumeracji ,
                         id_danychsprzedawcy_in := :IdDanychSprzedawcy, 
                         id_danychwystawcy_in := :IdDanychWystawcy, 
                         datasplaty_in := :Data,
                         automatyczna := false
                        )");

            // No action id is sent for this operation.
            query.SetParamValue("IdAkcji", "null");
            query.SetParamValue("IdWykonawcy", DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Id));
            query.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIntToDB(splata.IdFormyPlatnosci));
            query.SetParamValue("Kwota", DBHelper.ParseDecimalToDB(splata.Kwota));
            query.SetParamValue("IdKontaBankowego", DBHelper.ParseIntToDB(splata.IdKontaBankowego));
            // Kasa.Otwarta must hold an open register, because its Id is read here.
            query.SetParamValue("IdKasy", DBHelper.ParseIntToDB(Kasa.Otwarta.Id));
            query.SetParamValue("IdDanychKontrahenta", DBHelper.ParseIntToDB(splata.IdDanychKontrahenta));
            query.SetParamValue("Uwagi", DBHelper.ParseStringToDB(splata.Uwagi));
            query.SetParamValue("IdNumeracji", "null");
            query.SetParamValue("IdStanowiska", DBHelper.ParseIntToDB(Stanowisko.Aktualne.Id));
            query.SetParamValue("IdDanychSprzedawcy", "null");
            query.SetParamValue("IdDanychWystawcy", "null");
            query.SetParamValue("Data", "null");
            query.SetParamValue("Automatyczna", DBHelper.ParseBoolToDB(false));

            string cmd = query.GetQuery(false);

            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");
            rets.Add("id", "int");

            DBResultDictionary dict = iDB.instance.Exec(cmd, rets);

            // The returned id is the only value copied back; the cached Splaty collection is not
            // refreshed.
            splata.Id = dict.GetIntValue("id");
        }

        /// <summary>
        /// Returns 0 for a document marked paid without asking the database. Otherwise it computes
        /// dok_dozaplaty minus the sum of its non-cancelled payments. With 100 due, payments of 30
        /// and 20 and a cancelled 50, the result is 50.
        /// </summary>
        public decimal GetKwotaDoSplaty()
        {
            if (Splacony)
            {
                return 0;
            }

            DBQueryBuilder query = new DBQueryBuilder();

            // COALESCE makes a document with no payments owe its full amount; the LEFT JOIN leaves
            // such documents in.
            query.AppendSelect(" (dok_dozaplaty - COALESCE(splaty.splacone,0) ) do_splaty  ");
            query.AppendFrom("t_dokumenty");
            query.AppendJoin(@"LEFT JOIN 
                                (
	                                SELECT sum(dos_kwota) splacone,dos_iddokumentu 
                                    FROM t_dokumentysplaty 
                                    INNER JOIN t_splaty ON dos_idsplaty = spl_id
                                    WHERE spl_anulowana = false
                                    GROUP BY dos_iddokumentu
                                ) splaty
                                ON  splaty.dos_iddokumentu = dok_id ");

            query.AppendWhere("dok_id = :IdDokumentu");
            query.SetParamValue("IdDokumentu", DBHelper.ParseIntToDB(Id));

            string cmd = query.GetQuery(false);

            // The database returns a numeric value, which unboxes to Decimal.
            return (Decimal)iDB.instance.ExecScalar(cmd);
        }

        #endregion

        #region Bilety

        private BiletCollection _BiletySprzedane;
        /// <summary>
        /// Sold tickets are loaded on first read and cached, together with the discount codes
        /// assigned to them.
        /// </summary>
        public BiletCollection BiletySprzedane
        {
            get
            {
                if (_BiletySprzedane == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdDokumentuSprzedane", Id);
                    _BiletySprzedane = Bilet.GetData(filter);
                    // Discount codes are attached once at load time; the returned-tickets
                    // collection below doesn't load them.
                    _BiletySprzedane.LadujPrzypisaneKodyRabatowe();
                }
                return _BiletySprzedane;
            }
        }

        private BiletCollection _BiletyZwrocone;
        /// <summary>
        /// Returned tickets load without checking positions first, so the query always runs on the
        /// first read.
        /// </summary>
        public BiletCollection BiletyZwrocone
        {
            get
            {
                if (_BiletyZwrocone == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdDokumentuZwrocone", Id);
                    _BiletyZwrocone = Bilet.GetData(filter);
                }
                return _BiletyZwrocone;
            }
        }

        /// <summary>
        /// Rebuilt on every read from the sold regular and subscription tickets, which themselves
        /// are cached.
        /// </summary>
        public List<BiletZwykly> BiletyDoDruku
        {
            get
            {
                List<BiletZwykly> tmp = new List<BiletZwykly>();

                tmp.AddRange(BiletySprzedane);
                // Subscription tickets are added to a List<BiletZwykly>, so they are regular
                // tickets too and share the status filter.
                tmp.AddRange(BiletyAbonamentySprzedane);

                // Only statuses 1, 2 and 9 count as printable.
                List<BiletZwykly> printable = tmp.Where(b => b.Status == 1 || b.Status == 2 || b.Status == 9).ToList();

                // Each printable ticket gets its Dokument back-reference here, so printing code
                // can reach the document from the ticket.
                printable.ForEach(b => { b.Dokument = this; });

                return printable;
            }
        }

        /// <summary>
        /// Only sold regular tickets with a printable status and an encoding scheme go to RFID.
        /// Subscription tickets have their own list, BiletyAbonamentyDoRFID.
        /// </summary>
        public BiletCollection BiletyDoRFID
        {
            get
            {

                var tmp = BiletySprzedane.Where(b => (b.Status == 1 || b.Status == 2 || b.Status == 9) && b.PozycjaCennika.SchematKodowania != null);

                BiletCollection bil = new BiletCollection();

                bil.AddRange(tmp.ToArray());

                return bil;
            }
        }
        #endregion

        #region Bilety zbiorcze

        private List<BiletZbiorczy> _BiletyZbiorcze;
        /// <summary>
        /// When WzorzecWydruku.ObslugaZbiorczych is off, an empty list is cached without a query.
        /// Otherwise the document's group tickets that are not deleted are loaded.
        /// </summary>
        public List<BiletZbiorczy> BiletyZbiorcze
        {
            get
            {
                if (_BiletyZbiorcze == null)
                {
                    if (!Wydruki.WzorzecWydruku.ObslugaZbiorczych)
                    {
                        _BiletyZbiorcze = new List<BiletZbiorczy>();
                    }
                    else
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentu", Id);
                        filter.Add("Usuniete", false);
                        _BiletyZbiorcze = BiletZbiorczy.GetData(filter);
                    }
                }

                return _BiletyZbiorcze;
            }
        }
        #endregion

        #region Bony

        private BonCollection _BonySprzedane;
        /// <summary>
        /// Sold vouchers are queried only when a position has the Voucher type; reading this may
        /// load all positions first.
        /// </summary>
        public BonCollection BonySprzedane
        {
            get
            {
                if (_BonySprzedane == null)
                {
                    // Checking positions first avoids a voucher query for documents that sold
                    // none.
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Voucher).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuSprzedane", Id);
                        _BonySprzedane = Bon.GetData(filter);
                    }
                    else
                    {
                        _BonySprzedane = new BonCollection();
                    }

                }
                return _BonySprzedane;
            }
        }

        private BonCollection _BonyZwrocone;
        public BonCollection BonyZwrocone
        {
            get
            {
                if (_BonyZwrocone == null)
                {
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Voucher).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuZwrocone", Id);
                        _BonyZwrocone = Bon.GetData(filter);
                    }
                    else
                    {
                        _BonyZwrocone = new BonCollection();
                    }

                }
                return _BonyZwrocone;
            }
        }

        /// <summary>
        /// Rebuilt on every read from the cached sold vouchers, keeping those with status 1.
        /// </summary>
        public BonCollection BonyDoDruku
        {
            get
            {
                var tmp = BonySprzedane.Where(b => b.Status == 1);

                BonCollection bon = new BonCollection();

                bon.AddRange(tmp.ToArray());

                return bon;
            }
        }
        #endregion

        #region Pakiety Voucherów

        private List<PakietVoucherow> _PakietyVoucherowSprzedane;
        /// <summary>
        /// Same pattern as vouchers, checking for a PakietVoucherow position before querying.
        /// </summary>
        public List<PakietVoucherow> PakietyVoucherowSprzedane
        {
            get
            {
                if (_PakietyVoucherowSprzedane == null)
                {
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.PakietVoucherow).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuSprzedane", Id);
                        _PakietyVoucherowSprzedane = PakietVoucherow.GetData(filter);
                    }
                    else
                    {
                        _PakietyVoucherowSprzedane = new List<PakietVoucherow>();
                    }
                }
                return _PakietyVoucherowSprzedane;
            }
        }

        private List<PakietVoucherow> _PakietyVoucherowZwrocone;
        public List<PakietVoucherow> PakietyVoucherowZwrocone
        {
            get
            {
                if (_PakietyVoucherowZwrocone == null)
                {
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.PakietVoucherow).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuZwrocone", Id);
                        _PakietyVoucherowZwrocone = PakietVoucherow.GetData(filter);
                    }
                    else
                    {
                        _PakietyVoucherowZwrocone = new List<PakietVoucherow>();
                    }
                }
                return _PakietyVoucherowZwrocone;
            }
        }

        /// <summary>
        /// A new list on every read holding every sold package, so callers may change it without
        /// touching the cache.
        /// </summary>
        public List<PakietVoucherow> PakietyVoucherowDoDruku
        {
            get
            {
                var tmp = PakietyVoucherowSprzedane.Select(b => b);
                List<PakietVoucherow> pak = new List<PakietVoucherow>();
                pak.AddRange(tmp.ToArray());
                return pak;
            }
        }
        #endregion

        #region Karnety

        private KarnetCollection _KarnetySprzedane;

        /// <summary>
        /// Sold passes are queried only when the document has a Karnet position; otherwise an empty
        /// collection is cached.
        /// </summary>
        public KarnetCollection KarnetySprzedane
        {
            get
            {
                if (_KarnetySprzedane == null)
                {
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Karnet).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuSprzedane", Id);
                        _KarnetySprzedane = Karnet.GetData(filter);
                    }
                    else
                    {
                        _KarnetySprzedane = new KarnetCollection();
                    }
                }
                return _KarnetySprzedane;
            }
        }

        private KarnetCollection _KarnetyZwrocone;
        public KarnetCollection KarnetyZwrocone
        {
            get
            {
                if (_KarnetyZwrocone == null)
                {
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Karnet).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuZwrocone", Id);
                        _KarnetyZwrocone = Karnet.GetData(filter);
                    }
                    else
                    {
                        _KarnetyZwrocone = new KarnetCollection();
                    }

                }
                return _KarnetyZwrocone;
            }
        }

        #endregion Karnety

        #region PozycjeKarnetow

        /// <summary>
        /// Rebuilt on every read, keeping sold passes with status 1.
        /// </summary>
        public KarnetCollection KarnetyDoDruku
        {
            get
            {
                var tmp = KarnetySprzedane.Where(b => b.Status == 1);

                KarnetCollection kar = new KarnetCollection();

                foreach (Karnet k in tmp)
                {
                    kar.Add(k);
                }

                return kar;
            }
        }

        /// <summary>
        /// Always returns a new empty collection.
        /// </summary>
        public KarnetCollection KarnetyDoRFID
        {
            get
            {
                KarnetCollection kar = new KarnetCollection();

                return kar;
            }
        }

        /// <summary>
        /// Zwraca karnety sprzedane oraz karnety biletów na zajęcia
        /// </summary>
        public KarnetCollection KarnetyDoKartyKlienta
        {
            get
            {
                KarnetCollection kar = new KarnetCollection();

                kar.AddRange(KarnetySprzedane);
                // Distinct removes repeats only among the passes taken from class tickets. A pass
                // present in both sources is added twice.
                kar.AddRange(BiletyZajeciaSprzedane.Select(b => b.Karnet).Distinct());
                return kar;
            }
        }

        #endregion PozycjeKarnetow

        #region Bilety Abonamenty

        private List<BiletAbonament> _BiletyAbonamentySprzedane;
        /// <summary>
        /// Loaded without checking positions first, so the first read always queries.
        /// </summary>
        public List<BiletAbonament> BiletyAbonamentySprzedane
        {
            get
            {
                if (_BiletyAbonamentySprzedane == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdDokumentuSprzedane", Id);
                    _BiletyAbonamentySprzedane = BiletAbonament.GetData(filter);
                }
                return _BiletyAbonamentySprzedane;
            }
        }

        private List<BiletAbonament> _BiletyAbonamentyZwrocone;
        public List<BiletAbonament> BiletyAbonamentyZwrocone
        {
            get
            {
                if (_BiletyAbonamentyZwrocone == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdDokumentuZwrocone", Id);
                    _BiletyAbonamentyZwrocone = BiletAbonament.GetData(filter);
                }
                return _BiletyAbonamentyZwrocone;
            }
        }

        #endregion

        #region Bilety Zajęcia
        private List<BiletZajecia> _BiletyZajeciaSprzedane;

        /// <summary>
        /// Class tickets load the same way, without a position check; KarnetyDoKartyKlienta reads
        /// their passes.
        /// </summary>
        public List<BiletZajecia> BiletyZajeciaSprzedane
        {
            get
            {
                if (_BiletyZajeciaSprzedane == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdDokumentuSprzedane", Id);
                    _BiletyZajeciaSprzedane = BiletZajecia.GetData(filter);
                }
                return _BiletyZajeciaSprzedane;
            }
        }

        private List<BiletZajecia> _BiletyZajeciaZwrocone;
        public List<BiletZajecia> BiletyZajeciaZwrocone
        {
            get
            {
                if (_BiletyZajeciaZwrocone == null)
                {
                    DBFilterData filter = new DBFilterData();
                    filter.Add("IdDokumentuZwrocone", Id);
                    _BiletyZajeciaZwrocone = BiletZajecia.GetData(filter);
                }
                return _BiletyZajeciaZwrocone;
            }
        }

        #endregion

        #region Bilety Abonamenty do RFID
        /// <summary>
        /// Same filter as BiletyDoRFID applied to subscription tickets, rebuilt on every read.
        /// </summary>
        public List<BiletAbonament> BiletyAbonamentyDoRFID
        {
            get
            {
                var tmp = BiletyAbonamentySprzedane.Where(b => (b.Status == 1 || b.Status == 2 || b.Status == 9) && b.PozycjaCennika.SchematKodowania != null);

                List<BiletAbonament> bil = new List<BiletAbonament>();

                bil.AddRange(tmp.ToArray());

                return bil;
            }
        }

        #endregion Bilety Abonamenty do RFID

        #region Zasilenia

        private List<Zasilenie> _ZasileniaSprzedane;
        /// <summary>
        /// Top-ups are queried only when a Zasilenie position exists; otherwise an empty list is
        /// cached.
        /// </summary>
        public List<Zasilenie> ZasileniaSprzedane
        {
            get
            {
                if (_ZasileniaSprzedane == null)
                {
                    if (PozycjeDokumentu.Where(p => p.Typ == (int)TypPozycjiDokumentu.Zasilenie).Count() > 0)
                    {
                        DBFilterData filter = new DBFilterData();
                        filter.Add("IdDokumentuSprzedane", Id);
                        _ZasileniaSprzedane = Zasilenie.GetData(filter);
                    }
                    else
                    {
                        _ZasileniaSprzedane = new List<Zasilenie>();
                    }
                }
                return _ZasileniaSprzedane;
            }
        }
        #endregion zasilenia

        #region Eksport do plikow

        /// <summary>
        /// Writes one voucher code per line for the vouchers in BonyDoDruku. StreamWriter replaces
        /// any existing file, and each line is flushed at once.
        /// </summary>
        public void ExportKodyVoucherow(String fileName)
        {
            using (TextWriter vcf = new StreamWriter(fileName))
            {
                foreach (Bon b in BonyDoDruku)
                {
                    vcf.WriteLine(b.Kod);
                    vcf.Flush();
                }
            }
        }

        /// <summary>
        /// Same export for BiletyDoDruku, so only tickets with status 1, 2 or 9 are written.
        /// </summary>
        public void ExportKodyBiletow(String fileName)
        {
            using (TextWriter vcf = new StreamWriter(fileName))
            {
                foreach (BiletZwykly b in BiletyDoDruku)
                {
                    vcf.WriteLine(b.Kod);
                    vcf.Flush();
                }
            }
        }

        /// <summary>
        /// Passes have no Kod property here, so the barcode object's string form is written
        /// instead.
        /// </summary>
        public void ExportKodyKarnetow(String fileName)
        {
            using (TextWriter vcf = new StreamWriter(fileName))
            {
                foreach (Karnet k in KarnetyDoDruku)
                {
                    vcf.WriteLine(k.KodKreskowyGet().ToString());
                    vcf.Flush();
                }
            }
        }

        #endregion

        #region JPK

        /// <summary>
        /// Saves statistics for a document by id through f_dokumenty_statystyka_dodaj; it doesn't
        /// need a loaded object.
        /// </summary>
        public static void ZapiszStatystyke(Int32 idDokumentu, String statystyka1, String statystyka2, Int32 idkraju, String kodpocztowy)
        {
            DBQueryBuilder query = new DBQueryBuilder();

            query.AppendSelect(" * ");
            query.AppendFrom(" f_dokumenty_statystyka_dodaj(:id_dokumentu, :statystyka1, :statystyka2, :idkraju, :kodpocztowy);");
            query.SetParamValue("id_dokumentu", DBHelper.ParseIntToDB(idDokumentu));
            // Empty values fall back to SQL null instead of empty text or 0.
            query.SetParamValue("statystyka1", DBHelper.ParseStringToDB(statystyka1, "null"));
            query.SetParamValue("statystyka2", DBHelper.ParseStringToDB(statystyka2, "null"));
            query.SetParamValue("idkraju", DBHelper.ParseIntToDB(idkraju, "null"));
            query.SetParamValue("kodpocztowy", DBHelper.ParseStringToDB(kodpocztowy, "null"));

            string cmd = query.GetQuery(false);
            Dictionary<string, string> rets = new Dictionary<string, string>();
            rets.Add("komunikat", "string");

            iDB.instance.Exec(cmd, rets);
        }
        #endregion

        #region Karty Klienta

        /// <summary>
        /// Creates customer-card operations for a sale through the piu schema function.
        /// </summary>
        public static void PIU_OperacjeGeneruj(Int32 idDokumentu, Int32 rodzaj, String pin, String poladodatkowe)
        {
            DBQueryBuilder qb = new DBQueryBuilder();

            qb.AppendSelect(" * ");
            // When CheckMinimumVersion(71, 4) passes, the four-argument form with extra data is
            // called; otherwise the three-argument form is used.
            if (Database.WersjaBazy.CheckMinimumVersion(71, 4))
            {
                qb.AppendFrom(" piu.f_kartyklienta_operacje_sprzedaz(:id_dokumentu, :rodzaj,:pin, :dodatkowe_dane);");
            }
            else
            {
                qb.AppendFrom(" piu.f_kartyklienta_operacje_sprzedaz(:id_dokumentu, :rodzaj,:pin);");
            }
            qb.SetParamValue("id_dokumentu", DBHelper.ParseIntToDB(idDokumentu));
            qb.SetParamValue("rodzaj", DBHelper.ParseIntToDB(rodzaj));
            qb.SetParamValue("pin", DBHelper.ParseStringToDB(pin));
            // Null or empty extra data is sent as SQL null.
            if (poladodatkowe != null && poladodatkowe.Length > 0)
            {
                qb.SetParamValue("dodatkowe_dane", DBHelper.ParseStringToDB(poladodatkowe));
            }
            else
            {
                qb.SetParamValue("dodatkowe_dane", "null");
            }
            string cmd = qb.GetQuery(false);

            Dictionary<string, string> fun = new Dictionary<string, string>();

            iDB.instance.Exec2(cmd, fun);
        }

        /// <summary>
        /// Variant that sends card data as one text argument to the second sale function; nothing
        /// is read back.
        /// </summary>
        public static void PIU_OperacjeGeneruj2(Int32 idDokumentu, Int32 rodzaj, String dane_kart)
        {
            DBQueryBuilder qb = new DBQueryBuilder();

            qb.AppendSelect(" * ");
            qb.AppendFrom(" piu.f_kartyklienta_operacje_sprzedaz2(:id_dokumentu, :rodzaj,:dane_kart);");
            qb.SetParamValue("id_dokumentu", DBHelper.ParseIntToDB(idDokumentu));
            qb.SetParamValue("rodzaj", DBHelper.ParseIntToDB(rodzaj));
            qb.SetParamValue("dane_kart", DBHelper.ParseStringToDB(dane_kart));

            string cmd = qb.GetQuery(false);

            Dictionary<string, string> fun = new Dictionary<string, string>();

            iDB.instance.Exec2(cmd, fun);
        }

        #endregion Karty Klienta

        #region Fiskalizacja

        /// <summary>
        /// Asks f_dokument_fiskalizacja_ustawienia which document type and status these settings
        /// would produce. The result is true only for type 1 with status 0.
        /// </summary>
        public static Boolean CzyBedzieFiskalizacjaParagonu(int idTypuDokumentu, int idFormyPlatnosci, int idStanowiska, int idKontrahenta)
        {
            DBQueryBuilder qb = new DBQueryBuilder();

            qb.AppendFrom(" f_dokument_fiskalizacja_ustawienia(id_stanowiska:=:IdStanowiska, id_formyplatnosci:=:IdFormyPlatnosci, id_typudokumentu_in:=:IdTypuDokumentu, id_kontrahenta:=:IdKontrahenta)");
            qb.SetParamValue("IdStanowiska", DBHelper.ParseIdToDB(idStanowiska));
            qb.SetParamValue("IdFormyPlatnosci", DBHelper.ParseIdToDB(idFormyPlatnosci));
            qb.SetParamValue("IdTypuDokumentu", DBHelper.ParseIdToDB(idTypuDokumentu));
            qb.SetParamValue("IdKontrahenta", DBHelper.ParseIdToDB(idKontrahenta));
            Dictionary<string, string> result = new Dictionary<string, string>();
            result.Add("id_typudokumentu", "int");
            result.Add("status_dokumentu", "int");
            DBResultDictionary dane = iDB.instance.Exec2(qb.GetQuery(false), result);

            var idTypu = dane.GetIntValue("id_typudokumentu");
            var statusDocelowy = dane.GetIntValue("status_dokumentu");


            // Any other pair, including a receipt with a different status, gives false.
            if (idTypu == 1 && statusDocelowy == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Decides whether a tax number may go on a receipt. The setting
        /// "dokumenty|paragon|nip_na_paragonie" must be on, and the fiscal printer must implement
        /// IFiscalPrinterParagonNIPExtension with it enabled. The receipt must also pass the
        /// CzyBedzieFiskalizacjaParagonu check.
        /// </summary>
        public static Boolean CzyBedzieNIPNaParagonie(decimal kwota, int idTypuDokumentu, int idFormyPlatnosci, int idStanowiska, Kontrahent nabywca)
        {

            try
            {
                // The setting is read first but tested last. All three checks are inside the try,
                // so any exception among them gives false.
                bool paragonZNip = UstawieniaParametry.GetBoolValue("dokumenty|paragon|nip_na_paragonie", false);

                // A printer that lacks the extension interface can't put a tax number on a
                // receipt, so the answer is false.
                if (!(PrinterManager.FiskalPrinter is IFiscalPrinterParagonNIPExtension))
                {
                    return false;
                }

                if (!(PrinterManager.FiskalPrinter as IFiscalPrinterParagonNIPExtension).IsParagonNIPEnabled())
                {
                    return false;
                }


                if (!paragonZNip)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Errors while reading the setting or querying the printer are swallowed and count
                // as "no tax number".
                return false;
            }

            // With no buyer, 0 is sent as the contractor id.
            return CzyBedzieFiskalizacjaParagonu(idTypuDokumentu, idFormyPlatnosci, idStanowiska, nabywca != null ? nabywca.Id : 0);
        }

        #endregion fiskalizacja

        #region ISortableObject Members

        /// <summary>
        /// Only NumerPelny has a custom order; other properties fall back to the caller's own
        /// comparison.
        /// </summary>
        public bool HasSpecificComparer(string propertyName)
        {
            return propertyName == "NumerPelny";
        }

        /// <summary>
        /// Orders documents by their full number piece by piece rather than as text. For descending
        /// order the two operands are swapped, so the same comparisons serve both directions.
        /// </summary>
        public int Compare(ISortableObject y, string propertyName, ListSortDirection sortDirection)
        {
            Dokument x;
            Dokument drugi;

            // The cast to Dokument throws if the other object is a different ISortableObject.
            if (sortDirection.Equals(ListSortDirection.Ascending))
            {
                x = this;
                drugi = (Dokument)y;
            }
            else
            {
                x = (Dokument)y;
                drugi = this;
            }

            if (propertyName == "NumerPelny")
            {
                // Order of keys: type, prefix, suffix, year, month, number, then id. FV/3/2021
                // comes before FV/12/2021, because 3 and 12 are compared as numbers rather than
                // text.
                if (x.IdTypuDokumentu != drugi.IdTypuDokumentu)
                {
                    return x.IdTypuDokumentu.CompareTo(drugi.IdTypuDokumentu);
                }

                if (x.Prefix != drugi.Prefix)
                {
                    return String.Compare(x.Prefix, drugi.Prefix);
                }
                if (x.Sufix != drugi.Sufix)
                {
                    return String.Compare(x.Sufix, drugi.Sufix);
                }
                if (x.Rok != drugi.Rok)
                {
                    return x.Rok.CompareTo(drugi.Rok);
                }
                if (x.Miesiac != drugi.Miesiac)
                {
                    return x.Miesiac.CompareTo(drugi.Miesiac);
                }
                if (x.Numer != drugi.Numer)
                {
                    return x.Numer.CompareTo(drugi.Numer);
                }


                // The id settles ties, so two distinct documents never compare as equal.
                return x.Id.CompareTo(drugi.Id);
            }

            // Any other property name gives 0, meaning equal.
            return 0;

        }

        #endregion

        #region Typy dokumentów (identyfikatory jak w DokumentyTypEnum)

        /// <summary>
        /// Named ids taken from DokumentyTypEnum so that code can test IdTypuDokumentu without bare
        /// numbers; CzyMoznaDodacSplate uses three of them.
        /// </summary>
        public const int ID_TYPU_DOKUMENTU_PARAGON = (int)DokumentyTypEnum.PARAGON;
        public const int ID_TYPU_DOKUMENTU_FAKTURA_VAT = (int)DokumentyTypEnum.FAKTURA_VAT;
        public const int ID_TYPU_DOKUMENTU_FAKTURA_KORYGUJACA = (int)DokumentyTypEnum.FAKTURA_KORYGJACA;
        public const int ID_TYPU_DOKUMENTU_ZAMOWIENIE = (int)DokumentyTypEnum.ZAMOWIENIE;
        public const int ID_TYPU_DOKUMENTU_WBB = (int)DokumentyTypEnum.WYDANIE_BIL_BEZPL;
        public const int ID_TYPU_DOKUMENTU_KBB = (int)DokumentyTypEnum.KOREKTA_BIL_BAZPL;
        public const int ID_TYPU_DOKUMENTU_WPLATA = (int)DokumentyTypEnum.WPLATA;
        public const int ID_TYPU_DOKUMENTU_WYPLATA = (int)DokumentyTypEnum.WYPLATA;
        public const int ID_TYPU_DOKUMENTU_PRZYJECIE_MAGAZYNOWE = (int)DokumentyTypEnum.PZ;
        public const int ID_TYPU_DOKUMENTU_WYDANIE_ZEWNETRZNE_MAGAZYNOWE = (int)DokumentyTypEnum.WZ;
        public const int ID_TYPU_DOKUMENTU_WYDANIE_WEWNETRZNE_MAGAZYNOWE = (int)DokumentyTypEnum.MM;
        public const int ID_TYPU_DOKUMENTU_ZB = (int)DokumentyTypEnum.ZWROT_BEZPLATNYCH;
        public const int ID_TYPU_DOKUMENTU_ROZCHOD = (int)DokumentyTypEnum.RW;
        public const int ID_TYPU_DOKUMENTU_PRZYCHOD = (int)DokumentyTypEnum.PW;
        public const int ID_TYPU_DOKUMENTU_FISKALNA_REZERWACJA_VOUCHERA = (int)DokumentyTypEnum.RV;
        public const int ID_TYPU_DOKUMENTU_KRV = (int)DokumentyTypEnum.KRV;
        public const int ID_TYPU_DOKUMENTU_KOREKTA_PARAGONU = (int)DokumentyTypEnum.KPA;
        public const int ID_TYPU_DOKUMENTU_KWZ = (int)DokumentyTypEnum.KDW;
        public const int ID_TYPU_DORKUMENTU_DEKLARACJA_WPLATY_DAROWIZNY = (int)DokumentyTypEnum.DD;
        public const int ID_TYPU_OBROTOW_SRODKOW_PIENIEZNYCH = (int)DokumentyTypEnum.OSP;
        public const int ID_TYPU_DOKUMENTU_RSPROMO_VOUCHERA = (int)DokumentyTypEnum.RSPV;
        public const int ID_TYPU_DOKUMENTU_DOWOD_WYDANIA = (int)DokumentyTypEnum.DOWOD_WYDANIA;
        public const int ID_TYPU_DOKUMENTU_NOTA_KSIEGOWA = (int)DokumentyTypEnum.NOTA_KSIEGOWA;
        public const int ID_TYPU_DOKUMENTU_KOREKTA_NOTY_KSIEGOWEJ = (int)DokumentyTypEnum.KOREKTA_NOTY_KSIEGOWEJ;

        /// <summary>
        /// Typ korekty (dok_typkorekty) korekty danych faktury: aktualne wartości danych bez zmiany kwot
        /// </summary>
        public const int ID_TYP_KOREKTY_AKTUALNE_WRTOSCI = 2;

        #endregion
    }
}
