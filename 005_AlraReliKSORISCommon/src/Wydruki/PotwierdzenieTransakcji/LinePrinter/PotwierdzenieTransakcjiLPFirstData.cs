/*
 * Builds the printable confirmation for one card transaction as a line-printer document, using the
 * printout data passed to the constructor. CreateDocument picks a title and then adds the header,
 * card and amount lines. It then adds either a rejection block or the approval details, and ends
 * with the date and time. The DCC flag switches most labels to English and adds
 * currency-conversion lines. The helper SplitString wraps the DCC disclaimer to the printer's line
 * width.
 */
using PaymentTerminalDesktop.Operatorzy.FirstData.TransactionResult;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter
{
    public class PotwierdzenieTransakcjiLPFirstData : PotwierdzenieTransakcjiLP
    {

        /// <summary>
        /// Set only by the constructor and only read by CreateDocument, so one instance can build
        /// both the merchant and the client copy from the same data.
        /// </summary>
        protected TransactionPrintoutFirstData _Wydruk;
        /// <summary>
        /// The argument is stored without a null check, so a null printout fails later, on the
        /// first property read in CreateDocument.
        /// </summary>
        public PotwierdzenieTransakcjiLPFirstData(TransactionPrintoutFirstData transakcja)
        {
            _Wydruk = transakcja;
        }

        /// <summary>
        /// Builds the whole receipt top to bottom in one pass. Section order matters because
        /// LPDocument prints lines in the order they are added. kopiaKlient decides whether the
        /// signature area is printed (merchant copy only) and whether the client-copy caption is
        /// printed (non-DCC client copy only).
        /// </summary>
        protected override LPDocument CreateDocument(ILinePrinter printer, bool kopiaKlient)
        {
            // The printer is recorded on the inherited field before any lines are added. It is
            // also used directly below to get the line width for wrapping the disclaimer.
            _CurrentPrinter = printer;

            LPDocument doc = new LPDocument();

            string tytulWydruku = "";

            // Odmowa is checked first, so a declined credit or void still gets the decline title
            // rather than its type-specific one.
            if (_Wydruk.Odmowa)
            {
                tytulWydruku = "Potwierdzenie odmowy";
            }
            else if(_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentCredit)
            {
                tytulWydruku = "Potwierdzenie uznania";
            }
            else if (_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentVoid)
            {
                tytulWydruku = "Potwierdzenie anulowania";
            }
            else 
            {
                // Every other type, including purchase and purchase with cashback, falls through
                // to the card-payment title.
                tytulWydruku = "Potwierdzenie zapłaty kartą";
            }

            doc.AddSimpleLine(new LPLinePart() { Value = tytulWydruku, Bold = true, Align = LPAlignment.LPCenter });
            doc.AddSimpleLine(_Wydruk.AkceptantNazwa);
            doc.AddSimpleLine(_Wydruk.AkceptantAdres);
            doc.AddSimpleLine(_Wydruk.AkceptantAdres2);

			// Only the tax-number line is skipped when empty. The name and both address lines are
			// always added, even if blank.
			if (!string.IsNullOrEmpty(_Wydruk.AkceptantNIP))
			{
				doc.AddSimpleLine(_Wydruk.AkceptantNIP);
			}

			doc.AddSimpleLine("TID: " + _Wydruk.AkceptantTID + "   MID:" + _Wydruk.AkceptantMID);

            doc.AddEmptyLine();

            // DCC receipts use English labels throughout; non-DCC receipts use Polish ones.
            if (_Wydruk.DCC)
            {
                doc.AddSimpleLine(new LPLinePart() { Value = "Receipt number :" + _Wydruk.NrRachunku, Align= LPAlignment.LPRight});
            }
            else
            {
                doc.AddSimpleLine(new LPLinePart() { Value = "Rachunek numer :" + _Wydruk.NrRachunku, Align = LPAlignment.LPRight });
            }
            doc.AddSimpleLine(
                new LPLinePart() { Value = _Wydruk.KartaNazwa + "(" + _Wydruk.KartaMetoda + ")", Align = LPAlignment.LPLeft },
                new LPLinePart() { Value = "WAŻNA DO:" + _Wydruk.KartaWaznosc , Align = LPAlignment.LPRight});
            doc.AddSimpleLine(_Wydruk.KartaNr);

            // For DCC, the amount is shown in Waluta and then converted: one unit of Waluta equals
            // DCCExchangeRate units of DCCWaluta, giving DCCWartosc.
            if (_Wydruk.DCC)
            {
                if (_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentPurchase ||
                _Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentPurchaseWithCashBack)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "SALE:    " + _Wydruk.Waluta + " " + _Wydruk.KwotaFormatted, Bold = true});
                }
                else if (_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentCredit)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "REFUND:    " + _Wydruk.Waluta + " " + _Wydruk.KwotaFormatted, Bold = true });
                }

                // This total is printed for every DCC type. A void therefore shows a total with no
                // SALE or REFUND line above it.
                doc.AddSimpleLine(new LPLinePart() { Value = "TOTAL AMOUNT:    " + _Wydruk.Waluta + " " + _Wydruk.KwotaCalkowitaFormatted, Bold = true });

                doc.AddSimpleLine("Exchange rate:");
                doc.AddSimpleLine("1    " + _Wydruk.Waluta + " = " + _Wydruk.DCCExchangeRate + "  " + _Wydruk.DCCWaluta);
                // The fee line appears only when the terminal supplied a fee string.
                if (!string.IsNullOrEmpty(_Wydruk.DCCCurrencyConversionFee))
                {
                    doc.AddSimpleLine("Currency conversion fee: " + _Wydruk.DCCCurrencyConversionFee);
                }
                doc.AddSimpleLine(new LPLinePart() { Value = "TOTAL AMOUNT:    " + _Wydruk.DCCWaluta + " " + _Wydruk.DCCWartosc, Bold = true });

                doc.AddEmptyLine();

                if (!string.IsNullOrEmpty(_Wydruk.DCCDisclaimer))
                {
                    // The disclaimer is one long string, so it is broken into lines no wider than
                    // the width the printer reports. Each piece becomes its own line.
                    int width = printer.getLintWidth(12);
                    List<string> toPrint = SplitString(_Wydruk.DCCDisclaimer, width);
                    foreach(string s in toPrint)
                    {
                        doc.AddSimpleLine(s);
                    }
                }
            }
            else
            {
                // Outside DCC, a void prints no amount line at all, because neither branch matches
                // PaymentVoid.
                if (_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentPurchase ||
                    _Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentPurchaseWithCashBack)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "Sprzedaż:    " + _Wydruk.Waluta + " " + _Wydruk.KwotaFormatted, Bold = true });
                }
                else if (_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentCredit)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "Uznanie:    " + _Wydruk.Waluta + " " + _Wydruk.KwotaFormatted, Bold = true });
                }

                // A cashback purchase prints three amounts: the sale (KwotaFormatted), the
                // cashback and the overall total (KwotaCalkowitaFormatted).
                if (_Wydruk.TransactionType == PaymentTerminalDesktop.Models.TransactionType.PaymentPurchaseWithCashBack)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "Cashback:    " + _Wydruk.Waluta + " " + _Wydruk.CashbackFormatted, Bold = true });
                    doc.AddSimpleLine(new LPLinePart() { Value = "Razem:    " + _Wydruk.Waluta + " " + _Wydruk.KwotaCalkowitaFormatted, Bold = true });
                }
            }
            doc.AddEmptyLine();

            // The presence of rejection text, not the Odmowa flag, chooses between the rejection
            // block and the approval block. A declined transaction with empty TekstOdmowy
            // therefore gets the approval lines.
            if (!string.IsNullOrEmpty(_Wydruk.TekstOdmowy))
            {
                if (_Wydruk.DCC)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "REJECTED: ", Bold = true, Align = LPAlignment.LPCenter });
                    doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.TekstOdmowy, Bold = true, Align = LPAlignment.LPCenter });
                }
                else
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "ODRZUCONA: ", Bold = true, Align = LPAlignment.LPCenter });
                    doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.TekstOdmowy, Bold = true, Align = LPAlignment.LPCenter });
                }
            }
            else
            {
                //operacja pozytywna
                if (_Wydruk.DCC)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "PLEASE DEBIT MY ACCOUNT", Align = LPAlignment.LPCenter });
                }
                else
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "PROSZĘ OBCIĄŻYĆ MOJE KONTO", Align = LPAlignment.LPCenter });
                }

				if (!string.IsNullOrEmpty(_Wydruk.OTC))
				{
					doc.AddSimpleLine(new LPLinePart() { Value = "Płatność mobilna: " + _Wydruk.OTC + "(" + _Wydruk.OTCTryb + ")" });
					doc.AddSimpleLine(new LPLinePart() { Value = "Nr referencyjny: " + _Wydruk.NumerReferencyjny });
				}

				// Voids print no cardholder-verification line. CVM values outside 16 and above, 8
				// and 12 print nothing here either.
				if (_Wydruk.TransactionType != PaymentTerminalDesktop.Models.TransactionType.PaymentVoid)
                {
                    if (_Wydruk.CVMValue >= 16)
                        //PIN
                    {
                        // Terminal-supplied PIN text takes precedence over the built-in "PIN
                        // verified" wording.
                        if (!string.IsNullOrEmpty(_Wydruk.TekstZgodnosciPIN))
                        {
                            doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.TekstZgodnosciPIN, Align = LPAlignment.LPCenter });
                        }
                        else
                        {
                            if (_Wydruk.DCC)
                            {
                                doc.AddSimpleLine(new LPLinePart() { Value = "PIN VERIFIED", Align = LPAlignment.LPCenter });
                            }
                            else
                            {
                                doc.AddSimpleLine(new LPLinePart() { Value = "PIN ZGODNY", Align = LPAlignment.LPCenter });
                            }
                        }
                    }
                    else if (_Wydruk.CVMValue == 8 || _Wydruk.CVMValue==12)
                        //podpis
                    {
                        // The signature space is printed only on the merchant copy, so the client
                        // copy of a signed transaction has no signature line.
                        if (!kopiaKlient)
                        {
                            if (_Wydruk.DCC)
                            {
                                doc.AddEmptyLine();
                                doc.AddSimpleLine(new LPLinePart() { Value = "...........", Align = LPAlignment.LPCenter });
                                doc.AddSimpleLine(new LPLinePart() { Value = "Signature", Align = LPAlignment.LPCenter });
                            }
                            else
                            {
                                doc.AddEmptyLine();
                                doc.AddSimpleLine(new LPLinePart() { Value = "...........", Align = LPAlignment.LPCenter });
                                doc.AddSimpleLine(new LPLinePart() { Value = "Podpis", Align = LPAlignment.LPCenter });
                            }
                        }
                    }
                }

                if (_Wydruk.DCC)
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "DCC TRANSACTION" , Align = LPAlignment.LPCenter });

                    doc.AddSimpleLine(new LPLinePart() { Value = "Authorization code: (" + _Wydruk.ZrodloAutoryzacji + ") " + _Wydruk.KodAutoryzacji, Align = LPAlignment.LPCenter });
                }
                else
                {
                    // The client-copy caption is printed only outside DCC. A DCC client copy is
                    // not labelled as such.
                    if (kopiaKlient)
                    {
                        doc.AddSimpleLine(new LPLinePart() { Value = "RACHUNEK DLA KLIENTA", Align = LPAlignment.LPCenter });
                    }
                    doc.AddSimpleLine(new LPLinePart() { Value = "Kod autoryzacji: (" + _Wydruk.ZrodloAutoryzacji + ") " + _Wydruk.KodAutoryzacji, Align = LPAlignment.LPCenter });
                }

                // Chip data lines are printed for methods "S" and "M", and each line is skipped
                // when its value is empty.
                if (_Wydruk.KartaMetoda == "S" || _Wydruk.KartaMetoda == "M")
                {
                    if (!string.IsNullOrEmpty(_Wydruk.AID))
                    {
                        doc.AddSimpleLine("AID: " + _Wydruk.AID);
                    }
                    if (!string.IsNullOrEmpty(_Wydruk.ATC))
                    {
                        doc.AddSimpleLine("ATC: " + _Wydruk.ATC);
                    }
                    if (!string.IsNullOrEmpty(_Wydruk.TCorACC))
                    {
                        doc.AddSimpleLine("TC: " + _Wydruk.TCorACC);
                    }
                }

                // Method "M" gets both the chip data above and the contactless marker.
                if (_Wydruk.KartaMetoda == "A" || _Wydruk.KartaMetoda == "M")
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = "CONTACTLESS", Align = LPAlignment.LPCenter });
                }

                if (!string.IsNullOrEmpty(_Wydruk.TekstDlaBezdotykowej))
                {
                    doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.TekstDlaBezdotykowej, Align = LPAlignment.LPCenter });
                }

            }
            // The date and time end every receipt, whether approved or rejected.
            doc.AddSimpleLine(new LPLinePart() { Value = _Wydruk.Data + " " + _Wydruk.Godzina, Align = LPAlignment.LPLeft });

            return doc;
        }

        /// <summary>
        /// Greedy word wrap on single spaces: words are added to the current line while they fit,
        /// otherwise the line is emitted and a new one starts with that word. Example with width 5
        /// and "ab cd efg": "ab" has length 2; "cd" gives 2+1+2=5, which fits, so the line is "ab
        /// cd"; "efg" gives 5+1+3=9, which does not fit, so "ab cd" is emitted and "efg" starts the
        /// next line. A word longer than width is never split and takes a line of its own.
        /// </summary>
        private List<string> SplitString(string napis,int width)
        {
            List<string> results = new List<string>();
            string[] words = napis.Split(' ');

            StringBuilder sb = new StringBuilder();
            bool firstWord = true;
            int add;
            foreach(string w in words)
            {
                if (firstWord)
                {
                    add = 0;
                }
                else
                {
                    add = 1;
                }
                // add counts the separating space, which is needed only before the second and
                // later words on a line.
                if (sb.Length+add + w.Length <= width)
                {
                    if (!firstWord)
                    {
                        sb.Append(" ");
                    }
                    sb.Append(w);
                }
                else
                {
                    // The word that did not fit begins the new line with no leading space.
                    results.Add(sb.ToString());
                    sb = new StringBuilder();
                    sb.Append(w);
                }
                firstWord = false;
            }

            // Emits the last partly filled line, which the loop never flushes. A builder that is
            // still empty adds nothing.
            if (sb.Length > 0)
            {
                results.Add(sb.ToString());
            }
            return results;
        }
    }
}
