/*
 * Represents a VAT invoice that can be printed on a fiscal printer supporting invoices, and that
 * can be created in the database from a set of receipts. Fiskalizacja validates the document
 * through CzyOpcjaFiskalizacja and two date checks, builds the list of fiscal positions, and
 * passes them with this object to the printer. It records fiscalization through FiskalizacjaZapisz
 * only after the printer reports success. The explicit IFiskalFakturaVat members at the end are
 * how the printer layer reads buyer, payment and numbering data from this document during that
 * call.
 */
using Newtonsoft.Json;
using AlraRel.IKSORIS.Printers;
using AlraRel.IKSORIS.Printers.FiscalPrinters;
using AlraRel.IKSORIS.Printers.FiscalPrintersInterfaces;
using AlraRel.iKSORIS.Common.Database;
using AlraRel.iKSORIS.Common.Wydruki;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlraRel.iKSORIS.Common.Dokumenty.Rodzaje
{
    public class DokumentFakturaVat : Dokument, IFiskalFakturaVat
    {
        public DokumentFakturaVat(DataRow row) : base(row)
        {

        }

        /// <summary>
        /// Modes 1 and 2 print and then record; any other mode value only records, without
        /// printing. Every check below throws before anything is printed or recorded.
        /// </summary>
        public override bool Fiskalizacja(int trybFiskalizacji, decimal wplata = 0)
        {
            // Checked here as well as in CzyOpcjaFiskalizacja, so a document from another company
            // gets this specific message rather than the generic one below.
            if (this.Wystawca.IdFirmy != Stanowisko.Aktualne.Wystawca.IdFirmy)
            {
                throw new Exceptions.iKsorisException("Dokument został wystawiony przez inną firmę - nie można dokonać fiskalizacji");
            }

            if (!CzyOpcjaFiskalizacja())
            {
                throw new Exceptions.iKsorisException("Faktura nie może być zafiskalizowana");
            }

            // Both the sale date and the issue date must be today; only the date part is compared,
            // so the time of day is ignored.
            if (this.DataSprzedazy.Date != DateTime.Today)
            {
                throw new Exceptions.iKsorisException("Nie można zafiskalizować faktury VAT z inną datą sprzedaży");
            }

            if (this.DataWystawienia.Date != DateTime.Today)
            {
                throw new Exceptions.iKsorisException("Nie można zafiskalizować faktury VAT z inną datą wystawienia");
            }


            if (!(PrinterManager.FiskalPrinter is IFiskalPrinterFakturyExtension))
            {
                throw new Exceptions.iKsorisException("Drukarka nie umożliwia wydruku faktur");
            }

            if (trybFiskalizacji == 1 || trybFiskalizacji == 2)
            {
                List<IPozycjaParagonu> PozycjeFiskalne = new List<IPozycjaParagonu>();
                foreach (var item in this.PozycjeDokumentu)
                {
                    // Positions with a zero gross value are left out of the fiscal list.
                    if (item.WartoscBrutto != 0)
                    {
                        // When the default template shows position descriptions, OpisTowaru is
                        // overwritten on the position object that then goes to the printer. Type 1
                        // positions get the ticket pattern when the template defines one, and any
                        // notes are appended after a space. For example, a pattern giving 'A' with
                        // notes 'B' yields 'A B', while no pattern with notes 'B' yields ' B'.
                        if (this.DomyslnyWzorzec.IsVisible("pozycje", "pozycje_opisy", false))
                        {
                            string opis = "";
                            string wzorzec = "";
                            if (item.Typ == 1)
                            {
                                wzorzec = this.DomyslnyWzorzec.GetValueDlaPozycji("pozycje", "pozycje_opisy", "wzorzec_bilet", "");
                                if (!String.IsNullOrEmpty(wzorzec))
                                {
                                    opis = item.ParseBiletPattern(wzorzec);
                                }
                            }

                            opis = opis.Trim();
                            if (item.UwagiNaDokumencie.Length > 0)
                            {
                                opis = opis + " " + item.UwagiNaDokumencie;
                            }
                            item.OpisTowaru = opis;
                        }

                        PozycjeFiskalne.Add(item);
                    }
                }
                // One fewer than the default copy count, never below zero: a default of 3 gives 2,
                // and a default of 0 or 1 gives 0.
                int ileKopii = Math.Max(0, this.DomyslnaLiczbaKopiiWydruku() - 1);
                // The cashier symbol is passed for both operator arguments. A false result throws
                // and leaves fiscalization unrecorded.
                if ((PrinterManager.FiskalPrinter as IFiskalPrinterFakturyExtension).DrukujFakture(this, this.KodKreskowyGet().ToString(), Pracownik.Symbol, Pracownik.Symbol, ileKopii, PozycjeFiskalne))
                {
                    FiskalizacjaZapisz(trybFiskalizacji);
                    return true;
                }
                else
                {
                    throw new Exceptions.iKsorisException("Nieznany błąd wydruku", "Nieznany błąd wydruku");
                }
            }  
            else
            {
                FiskalizacjaZapisz(trybFiskalizacji);
                return true;
            }
        }

        /// <summary>
        /// Returns false instead of throwing. A document qualifies only when it was issued by the
        /// current workstation's company, has Status 0, has at least one position and a nonzero
        /// gross value, and the fiscal printer supports invoices.
        /// </summary>
        public override bool CzyOpcjaFiskalizacja()
        {
            if (this.Wystawca.IdFirmy != Stanowisko.Aktualne.Wystawca.IdFirmy)
            {
                return false;
            }

            if (Status != 0)
            {
                return false;
            }

            if (PozycjeDokumentu.Count == 0)
            {
                return false;
            }

            if (WartoscBrutto == 0)
            {
                return false;
            }

            if (PrinterManager.FiskalPrinter is IFiskalPrinterFakturyExtension == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the receipts this invoice covers by filtering documents on the ids held in
        /// Faktura_IdParagonow.
        /// </summary>
        public DokumentyCollection GetParagony()
        {
            var filtr = new AlraRel.Tools.Common.DBFilterData();
            filtr.AddValue("Id[]", Faktura_IdParagonow);

            return GetData(filtr);
        }

        /// <summary>
        /// Creates the invoice through a database function, using the logged-in employee, the
        /// current workstation, the open cash register, the buyer data and the receipt ids. It then
        /// reloads the new document by the id_dokumentu column the function returns. kontrahent is
        /// dereferenced and must not be null, while payer and recipient may be null.
        /// </summary>
        public static Dokument WystawFaktureDoParagonow(List<Dokument> paragony, Kontrahent kontrahent, Kontrahent platnik, Kontrahent odbiorca, string komentarz)
        {
            AlraRel.Tools.Common.DBQueryBuilder qb = new AlraRel.Tools.Common.DBQueryBuilder();
            qb.AppendSelect(" * ");

            qb.AppendFrom("f_dokumenty_fakturazparagonu_zatwierdz(:IdWykonawcy,:IdStanowiska, :IdKasy, :IdDanychKontrahenta, :IdDanychPlatnika, :IdDanychOdbiorcy, :IdNumeracji,:Paragony,:Komentarz) ");
            qb.SetParamValue("IdWykonawcy", AlraRel.Tools.Common.DBHelper.ParseIntToDB(Pracownik.Zalogowany.Id));
            qb.SetParamValue("IdStanowiska", AlraRel.Tools.Common.DBHelper.ParseIntToDB(Stanowisko.Aktualne.Id));
            qb.SetParamValue("IdKasy", AlraRel.Tools.Common.DBHelper.ParseIntToDB(Kasa.Otwarta.Id));
            qb.SetParamValue("IdDanychKontrahenta", AlraRel.Tools.Common.DBHelper.ParseIntToDB(kontrahent.IdDanychKontrahenta));

            if (platnik != null)
            {
                qb.SetParamValue("IdDanychPlatnika", AlraRel.Tools.Common.DBHelper.ParseIdToDB(platnik.IdDanychKontrahenta));
            }
            else
            {
                qb.SetParamValue("IdDanychPlatnika", "null");
            }

            if (odbiorca != null)
            {
                qb.SetParamValue("IdDanychOdbiorcy", AlraRel.Tools.Common.DBHelper.ParseIdToDB(odbiorca.IdDanychKontrahenta));
            }
            else
            {
                qb.SetParamValue("IdDanychOdbiorcy", "null");
            }

            qb.SetParamValue("IdNumeracji", "null");
            // Receipt ids are sent sorted ascending, so the input order does not matter; receipts
            // 42 and 7 are passed as 7, 42.
            qb.SetParamValue("Paragony", AlraRel.Tools.Common.DBHelper.ParseIntArrayToDB(paragony
            .OrderBy(p => p.Id)
            .Select(p => p.Id)
            .ToArray()));
            qb.SetParamValue("Komentarz", AlraRel.Tools.Common.DBHelper.ParseStringToDB(komentarz));

            string sql = qb.GetQuery();
            Dictionary<string, string> mapping = new Dictionary<string, string>();
            mapping.Add("id_dokumentu", "int");

            AlraRel.Tools.Common.DBDictionary result = iDB.instance.Exec2(sql, mapping);
            return GetDataById(result.GetIntValue("id_dokumentu"));
        }


        #region Implementacje "Common" -> "Printers". Chciałem żeby to jakoś ładniej wyglądało ale się nie udało
        /// <summary>
        /// These explicit members are reachable only through an IFiskalFakturaVat reference, such
        /// as the this passed to DrukujFakture. The address reads as street, ' , ', postal code and
        /// town.
        /// </summary>
        string IFiskalFakturaVat.AdresNabywcy
        {
            get { return string.Format("{0} , {1} {2}", Kontrahent.Ulica, Kontrahent.Kod, Kontrahent.Miejscowosc); }
        }

        string IFiskalFakturaVat.FormaPlatnosci
        {
            get { return FormaPlatnosci.NazwaNaDokumencie; }
        }

        string IFiskalFakturaVat.ImieNazwiskoKasjera
        {
            get { return Pracownik.ImieNazwisko; }
        }

        /// <summary>
        /// Always empty; no client name is given to the printer.
        /// </summary>
        string IFiskalFakturaVat.ImieNazwiskoKlienta
        {
            get {return ""; }

        }

        string IFiskalFakturaVat.NazwaNabywcy
        {
            get { return Kontrahent.Nazwa; }
        }

        string IFiskalFakturaVat.NumerFaktury
        {
            get { return NumerPelny; }

        }

        string IFiskalFakturaVat.NumerNip
        {
            get { return Kontrahent.Nip; }
        }

        string IFiskalFakturaVat.NumerPesel
        {
            get { return Kontrahent.Pesel; }

        }

        string IFiskalFakturaVat.TerminPlatnosci
        {
            get
            {
                // TerminPlatnosci here is the class's nullable member. An empty string is returned
                // when no due date is set; otherwise the date is formatted with
                // Config.DateFormatDokument.
                if (TerminPlatnosci.HasValue)
                {
                    return TerminPlatnosci.Value.ToString(Config.DateFormatDokument);
                }
                else
                {
                    return "";
                }
            }
        }

        decimal IFiskalFakturaVat.WartoscBrutto
        {
            get { return WartoscBrutto; }

        }

        string IFiskalFakturaVat.Uwagi
        {
            get {return Komentarz;}
        }
        #endregion
    }
}
