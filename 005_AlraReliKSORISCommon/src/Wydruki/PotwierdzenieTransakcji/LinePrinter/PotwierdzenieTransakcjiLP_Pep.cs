/*
 * Builds line-printer receipts for card, BLIK and DCC payments from one TransactionPrintoutPep
 * held for the object's lifetime. CreateDocument, or CreateDocumentCopy for the customer copy,
 * stores the printer, creates an empty LPDocument and dispatches on the transaction type. Sales
 * are then split into DCC, BLIK or PLN card slips, and reversals into DCC or PLN slips. Each
 * builder appends a header, then optional declined, signature or PIN sections, then a footer, all
 * to the same document in print order. PLN and BLIK slips carry Polish labels and DCC slips
 * English ones, and the copy flag given to the constructor adds a copy marker to every header.
 */
using PaymentTerminalDesktop.Models;
using AlraRel.IKSORIS.Printers.LinePrinterInterface;
using PaymentTerminalDesktop.Operatorzy.Pep;
using PaymentTerminalDesktop.Operatorzy.Pep.TransactionResult;

namespace AlraRel.iKSORIS.Common.Wydruki.PotwierdzenieTransakcji.LinePrinter
{
    public class PotwierdzenieTransakcjiLP_Pep : PotwierdzenieTransakcjiLP
    {
        /// <summary>
        /// Source data for every line printed; set once by the constructor and read by all builders
        /// below, none of which check it for null.
        /// </summary>
        protected TransactionPrintoutPep _Wydruk;
        /// <summary>
        /// When true, each header variant prints a centred copy marker ("KOPIA" or "COPY") under
        /// the shop address block.
        /// </summary>
        bool Kopiaostatniejtransakcji = false;

        /// <summary>
        /// The flag defaults to false, so an ordinary slip gets no copy marker unless a caller asks
        /// for one.
        /// </summary>
        public PotwierdzenieTransakcjiLP_Pep(TransactionPrintoutPep printout, bool kopiaostatniejtransakcji = false)
        {
            Kopiaostatniejtransakcji = kopiaostatniejtransakcji;
            _Wydruk = printout;
        }

        /// <summary>
        /// kopiaKlient selects the customer copy, which changes the signature section and adds a
        /// copy marker in the footer. A transaction type that matches none of the three branches
        /// leaves the document empty, so the method then returns a slip with no lines.
        /// </summary>
        protected override LPDocument CreateDocument(ILinePrinter printer, bool kopiaKlient)
        {
            // Stored in the inherited field before any section is built.
            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();

            if (_Wydruk.TransactionType == TransactionType.Transaction)
            {
                CreateDocumentSale(printer, doc, kopiaKlient);
            }
            else if(_Wydruk.TransactionType == TransactionType.Refund)
            {
                CreateDocumentRefund(printer, doc, kopiaKlient);
            }
            else if(_Wydruk.TransactionType == TransactionType.Reversal)
            {
                CreateDocumentReversal(printer, doc, kopiaKlient);
            }

            return doc;
        }
        /// <summary>
        /// Same dispatch as CreateDocument, but the customer-copy flag is always true. A signature
        /// slip therefore gets "PODPIS NIEWYMAGANY" or "SIGNATURE NOT REQUIRED" in place of the
        /// signature area, plus the customer-copy marker.
        /// </summary>
        protected LPDocument CreateDocumentCopy(ILinePrinter printer)
        {

            _CurrentPrinter = printer;
            LPDocument doc = new LPDocument();

            if (_Wydruk.TransactionType == TransactionType.Transaction)
            {
                CreateDocumentSale(printer, doc, true);
            }
            else if (_Wydruk.TransactionType == TransactionType.Refund)
            {
                CreateDocumentRefund(printer, doc, true);
            }
            else if (_Wydruk.TransactionType == TransactionType.Reversal)
            {
                CreateDocumentReversal(printer, doc, true);
            }


            return doc;
        }

        /// <summary>
        /// Branch order sets precedence: a positive DCC amount wins even when a BLIK type is also
        /// present, and the PLN card slip is the fallback when DCCKwota is zero or negative and
        /// BLIKTyp is null or empty.
        /// </summary>
        private void CreateDocumentSale(ILinePrinter printer, LPDocument doc, bool kopiaKlient)
        {

            if(_Wydruk.DCCKwota > 0)
            {
                Dcc(printer, doc, kopiaKlient);
            }
            else if (!string.IsNullOrEmpty(_Wydruk.BLIKTyp))
            {
                Blik(doc);
            }
            else
            {
                KartaPln(doc, kopiaKlient);
            }

        }


        /// <summary>
        /// Header first, then the declined banner for any result other than approved, then one
        /// authorization section, then the shared footer. The order matters because the footer's
        /// authorization code and date lines are meant to close the slip.
        /// </summary>
        private void KartaPln(LPDocument doc, bool kopiaKlient)
        {
            Naglowek(doc);

            if (_Wydruk.Rezultat != AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                SekcjaDlaOdrzuconej(doc);
            }

            // Signature slips differ by copy: the merchant copy gets a blank area to sign, while
            // the customer copy only states that no signature is needed.
            if (_Wydruk.SposobAutoryzacji == SPOSOB_AUTORYZACJI.Podpis)
            {
                if (kopiaKlient)
                {
                    doc.AddSimpleLine("PODPIS NIEWYMAGANY");
                }
                else
                {
                    SekcjaPodpis(doc);
                }
            }
            else if (_Wydruk.SposobAutoryzacji == SPOSOB_AUTORYZACJI.PIN)
            {
                SekcjaPin(doc);
            }
            else if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine("PODPIS NIEWYMAGANY");
                doc.AddEmptyLine();
            }

            Stopka(doc, kopiaKlient);


        }

        /// <summary>
        /// Mirrors KartaPln with the English DCC sections. Unlike the PLN path, the approved
        /// no-signature case adds no empty line after its text.
        /// </summary>
        private void Dcc(ILinePrinter printer, LPDocument doc, bool kopiaKlient)
        {
            NaglowekDCC(doc, printer);

            if (_Wydruk.Rezultat != AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                SekcjaDlaOdrzuconejDCC(doc);
            }


            if (_Wydruk.SposobAutoryzacji == SPOSOB_AUTORYZACJI.Podpis)
            {
                if (kopiaKlient)
                {
                    doc.AddSimpleLine("SIGNATURE NOT REQUIRED");
                }
                else
                {
                    SekcjaPodpisDCC(doc);
                }
            }
            else if (_Wydruk.SposobAutoryzacji == SPOSOB_AUTORYZACJI.PIN)
            {
                SekcjaPinDCC(doc);
            }
            else if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine("SIGNATURE NOT REQUIRED");
            }


            StopkaDCC(doc, kopiaKlient);

        }
        /// <summary>
        /// BLIK slips use their own header and footer, which omit the card expiry, AID and
        /// cryptogram lines. Only the two type codes tested below add a middle section; any other
        /// non-empty BLIKTyp goes straight from the header or declined banner to the footer.
        /// </summary>
        private void Blik(LPDocument doc)
        {
            NaglowekBLIK(doc);

            if (_Wydruk.Rezultat != AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                SekcjaDlaOdrzuconej(doc);
            }

            // For this code, an approved result prints the not-required line, and any other result
            // prints the code error line under the declined banner.
            if (_Wydruk.BLIKTyp == "T6")
            {
                if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
                {
                    doc.AddSimpleLine("PODPIS NIEWYMAGANY");
                    doc.AddEmptyLine();
                }
                else
                {
                    doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "NIEPOPRAWNY KOD" });
                    doc.AddEmptyLine();
                }
            }
            else if (_Wydruk.BLIKTyp == "V9")
            {
                if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
                {
                    doc.AddEmptyLine();
                    doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "HASŁO ZGODNE" });
                    doc.AddEmptyLine();
                }
                else
                {
                    doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "NIEPOPR. CZEK/HASŁO" });
                    doc.AddEmptyLine();
                }
            }

            StopkaBLIK(doc);

        }

        /// <summary>
        /// Shared by the PLN sale, refund and PLN reversal slips. The authorization code line
        /// appears only for approved results. Its last bracket joins the numeric value of the
        /// authorization method and PodmiotAutoryzacyjny without a separator; for example, a method
        /// whose value is 2 and an entity "A" print "(2A)".
        /// </summary>
        private void Stopka(LPDocument doc, bool kopiaklient)
        {
            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine($"KOD AUTORYZACJI: {_Wydruk.KodAutoryzacji} ({_Wydruk.TrybPrzetwarzania}) ({(int)_Wydruk.SposobAutoryzacji}{_Wydruk.PodmiotAutoryzacyjny})");
            }

            // Printed whenever a cryptogram is present, including on declined slips.
            if (_Wydruk.ApplicationCryptogram != null)
            {
                doc.AddSimpleLine("ARQC:" + _Wydruk.ApplicationCryptogram);
            }


            doc.AddEmptyLine();
            // Date on the left and time on the right of the same printed line.
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "DATA: " + _Wydruk.Data }, new LPLinePart { Align = LPAlignment.Right, Value = "GODZINA: " + _Wydruk.Godzina });
            doc.AddSimpleLine($"KASJER: {_Wydruk.KodOperatora}");
            // The customer-copy marker is printed only when the slip is both a customer copy and
            // signature-authorized, so PIN customer copies carry no marker. Refunds and reversals
            // also reach this check, so they can show the marker even though they have no
            // signature area.
            if (kopiaklient && _Wydruk.SposobAutoryzacji == SPOSOB_AUTORYZACJI.Podpis)
            {
                doc.AddEmptyLine();
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Bold = true, Value = "KOPIA KLIENTA" });
            }

        }

        /// <summary>
        /// The empty lines above and below set the banner apart from the header's amount line and
        /// the next section.
        /// </summary>
        private void SekcjaDlaOdrzuconej(LPDocument doc)
        {
            doc.AddEmptyLine();
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "TRANSAKCJA ODRZUCONA" });
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Three empty lines leave room to sign above the dotted line.
        /// </summary>
        private void SekcjaPodpis(LPDocument doc)
        {
            doc.AddSimpleLine("PODPIS POSIADACZA KARTY:");
            doc.AddEmptyLine();
            doc.AddEmptyLine();
            doc.AddEmptyLine();
            doc.AddSimpleLine("..................................");
        }
        /// <summary>
        /// Chooses the PIN result text from the authorization result: approved, PIN error, or any
        /// other result, which prints a generic refusal.
        /// </summary>
        private void SekcjaPin(LPDocument doc)
        {
            doc.AddEmptyLine();
            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "KOD PIN ZGODNY" });
            }
            else if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.BladPINu)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "NIEPRAWIDŁOWY PIN" });
            }
            else
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "ODMOWA" });
            }
            doc.AddEmptyLine();
        }
        /// <summary>
        /// Only this header replaces null shop name and address lines with empty strings; the other
        /// header variants pass those properties through unchanged.
        /// </summary>
        private void Naglowek(LPDocument doc)
        {


            doc.AddSimpleLine(_Wydruk.NazwaSklepu ?? "");
            doc.AddSimpleLine(_Wydruk.AdresSklepu1 ?? "");
            doc.AddSimpleLine(_Wydruk.AdresSklepu2 ?? "");
            doc.AddEmptyLine();

            if (Kopiaostatniejtransakcji)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "KOPIA" });
                doc.AddEmptyLine();
            }

            // Two parts on one line: terminal ID aligned left and the slip number taken from STAN
            // aligned right.
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "POS ID: " + _Wydruk.AkceptantTID },
                                new LPLinePart { Align = LPAlignment.Right, Value = "RACHUNEK NR: " + _Wydruk.STAN });

            doc.AddSimpleLine($"MID: {_Wydruk.MID}");
            doc.AddSimpleLine($"KARTA: {_Wydruk.KartaNazwa} ({_Wydruk.KartaTyp})");
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = _Wydruk.KartaNr },
                              new LPLinePart { Align = LPAlignment.Right, Value = "WAŻNA DO: XX/XX" });

            // The AID line is skipped when the value is null; an empty string still prints "AID:
            // ".
            if (_Wydruk.AID != null)
            {
                doc.AddSimpleLine($"AID: {_Wydruk.AID}");
            }

            doc.AddEmptyLine();
            // AddSimpleLine returns the line it added, so Bold is set both on each part and on the
            // whole line.
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = "SPRZEDAŻ" },
                                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = _Wydruk.KwotaFormatted + " ZŁ" }).Bold = true;

            // The debit-consent line is printed only for approved sales.
            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddEmptyLine();
                doc.AddSimpleLine("PROSZĘ OBCIĄŻYĆ MOJE KONTO");
            }
        }

        /// <summary>
        /// BLIK footer: no cryptogram and no copy marker. The BLIK reference line appears only when
        /// the value is non-empty.
        /// </summary>
        private void StopkaBLIK(LPDocument doc)
        {
            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine($"KOD AUTORYZACJI: {_Wydruk.KodAutoryzacji} ({_Wydruk.TrybPrzetwarzania}) ({(int)_Wydruk.SposobAutoryzacji}{_Wydruk.PodmiotAutoryzacyjny})");
            }

            if (!string.IsNullOrEmpty(_Wydruk.BLIK))
            {
                doc.AddSimpleLine($"NR REF. BLIK: {_Wydruk.BLIK}");
            }


            doc.AddEmptyLine();
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "DATA: " + _Wydruk.Data }, new LPLinePart { Align = LPAlignment.Right, Value = "GODZINA: " + _Wydruk.Godzina });
            doc.AddSimpleLine($"KASJER: {_Wydruk.KodOperatora}");

        }

        /// <summary>
        /// Unlike the card header, prints KartaNr on its own line with no expiry part and never
        /// prints an AID.
        /// </summary>
        private void NaglowekBLIK(LPDocument doc)
        {

            doc.AddSimpleLine(_Wydruk.NazwaSklepu);
            doc.AddSimpleLine(_Wydruk.AdresSklepu1);
            doc.AddSimpleLine(_Wydruk.AdresSklepu2);
            doc.AddEmptyLine();

            if (Kopiaostatniejtransakcji)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "KOPIA" });
                doc.AddEmptyLine();
            }

            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "POS ID: " + _Wydruk.AkceptantTID },
                                new LPLinePart { Align = LPAlignment.Right, Value = "RACHUNEK NR: " + _Wydruk.STAN });

            doc.AddSimpleLine($"MID: {_Wydruk.MID}");
            doc.AddSimpleLine($"KARTA: {_Wydruk.KartaNazwa} ({_Wydruk.KartaTyp})");
            doc.AddSimpleLine(_Wydruk.KartaNr);
            doc.AddEmptyLine();



            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = "SPRZEDAŻ" },
                                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = _Wydruk.KwotaFormatted + " ZŁ" }).Bold = true;

            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddEmptyLine();
                doc.AddSimpleLine("PROSZĘ OBCIĄŻYĆ MOJE KONTO");
            }
        }

        /// <summary>
        /// English counterpart of Stopka for DCC sales and DCC reversals, with the same rules for
        /// the authorization code, cryptogram and customer-copy marker.
        /// </summary>
        private void StopkaDCC(LPDocument doc, bool kopiaklient)
        {


            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine($"AUTH. CODE: {_Wydruk.KodAutoryzacji} ({_Wydruk.TrybPrzetwarzania}) ({(int)_Wydruk.SposobAutoryzacji}{_Wydruk.PodmiotAutoryzacyjny})");
            }

            if (_Wydruk.ApplicationCryptogram != null)
            {
                doc.AddSimpleLine("ARQC:" + _Wydruk.ApplicationCryptogram);
            }

            doc.AddEmptyLine();


            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "DATE: " + _Wydruk.Data }, new LPLinePart { Align = LPAlignment.Right, Value = "TIME: " + _Wydruk.Godzina });
            doc.AddSimpleLine($"CASHIER: {_Wydruk.KodOperatora}");

            if (kopiaklient && _Wydruk.SposobAutoryzacji == SPOSOB_AUTORYZACJI.Podpis)
            {

                doc.AddEmptyLine();
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Bold = true, Value = "CARDHOLDER COPY" });
            }
        }

        /// <summary>
        /// English counterpart of SekcjaDlaOdrzuconej with the same empty-line framing.
        /// </summary>
        private void SekcjaDlaOdrzuconejDCC(LPDocument doc)
        {
            doc.AddEmptyLine();
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "TRANSACTION DECLINED" });
            doc.AddEmptyLine();
        }

        /// <summary>
        /// English counterpart of SekcjaPodpis with the same signing space.
        /// </summary>
        private void SekcjaPodpisDCC(LPDocument doc)
        {
            doc.AddSimpleLine("CARDHOLDER SIGNATURE:");
            doc.AddEmptyLine();
            doc.AddEmptyLine();
            doc.AddEmptyLine();
            doc.AddSimpleLine("..................................");
        }
        /// <summary>
        /// Same three-way choice on the authorization result as SekcjaPin, with English texts.
        /// </summary>
        private void SekcjaPinDCC(LPDocument doc)
        {
            doc.AddEmptyLine();
            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "PIN IS CORRECT" });
            }
            else if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.BladPINu)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "PIN IS INCORRECT" });
            }
            else
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "REFUSAL" });
            }
            doc.AddEmptyLine();
        }

        /// <summary>
        /// Takes the printer because the separator line under the conversion details is sized from
        /// it. The slip first shows the PLN amount, the exchange rate and mark-up, then the bold
        /// amount in the cardholder's currency.
        /// </summary>
        private void NaglowekDCC(LPDocument doc, ILinePrinter printer)
        {


            doc.AddSimpleLine(_Wydruk.NazwaSklepu);
            doc.AddSimpleLine(_Wydruk.AdresSklepu1);
            doc.AddSimpleLine(_Wydruk.AdresSklepu2);
            doc.AddEmptyLine();

            if (Kopiaostatniejtransakcji)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "COPY" });
                doc.AddEmptyLine();
            }

            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "POS ID: " + _Wydruk.AkceptantTID },
                                new LPLinePart { Align = LPAlignment.Right, Value = "SLIP NUMBER: " + _Wydruk.STAN });

            doc.AddSimpleLine($"MID: {_Wydruk.MID}");
            doc.AddSimpleLine($"CARD: {_Wydruk.KartaNazwa} ({_Wydruk.KartaTyp})");
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = _Wydruk.KartaNr },
                              new LPLinePart { Align = LPAlignment.Right, Value = "VALID TO: XX/XX" });

            if (_Wydruk.AID != null)
            {
                doc.AddSimpleLine($"AID: {_Wydruk.AID}");
            }

            doc.AddEmptyLine();


            doc.AddSimpleLine(
                new LPLinePart { Align = LPAlignment.Center, Bold = true, Value = "SALE" }
                ).Bold = true;

            doc.AddSimpleLine(
                new LPLinePart { Value = "AMOUNT IN MERCHANT CURRENCY:" },
                new LPLinePart { Align = LPAlignment.Right, Value = $"{_Wydruk.KwotaFormatted} PLN"}
            );
            doc.AddSimpleLine(
                new LPLinePart { Value = "EXCHANGE RATE*:" },
                new LPLinePart { Align = LPAlignment.Right, Value = $"1 PLN = {_Wydruk.DCCExchangeRate} {_Wydruk.DCCWaluta}" }
            );

            doc.AddSimpleLine($"MARK-UP: {_Wydruk.DCCCurrencyConversionFee}");

            // Produces a line made only of dashes, as many as printer.getLintWidth returns for the
            // argument 12.
            doc.AddSimpleLine("".PadRight(printer.getLintWidth(12), '-'));


            doc.AddSimpleLine(
                new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = "TRANSACTION AMOUNT:"},
                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = $"{_Wydruk.DCCKwota} {_Wydruk.DCCWaluta}" }
            ).Bold = true;

            doc.AddEmptyLine();

            // The array is built here, but it is printed only after the conversion-service note,
            // so its three lines come last before the consent line.
            string[] stopkaDcc = { "I ACCEPT THAT I HAVE BEEN GIVEN A CHOICE OF ",
                                   "CURRENCIES FOR PAYMENT. I ACCEPT THE CONVERSION ",
                                   $"RATE. THE FINAL AMOUNT CURRENCY IS \"{_Wydruk.DCCWaluta}\"."};


            doc.AddSimpleLine($"* THIS CURRENCY CONVERSION SERVICE IS");
            doc.AddSimpleLine($"PROVIDED BY POLSKIE EPŁATNOŚCI SA AT {_Wydruk.DCCExchangeDate}");

            doc.AddEmptyLine();

            // The string-array overload of AddSimpleLine receives the three acceptance lines
            // together.
            doc.AddSimpleLine(stopkaDcc);
            doc.AddEmptyLine();

            // As on the PLN slip, the charge-consent line appears only for approved results.
            if (_Wydruk.Rezultat == AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                doc.AddSimpleLine("PLEASE CHARGE MY ACCOUNT");
            }
        }

        /// <summary>
        /// A refund slip has no declined banner and no signature or PIN section. Its header always
        /// ends with the credit-consent line, whatever the authorization result.
        /// </summary>
        private void CreateDocumentRefund(ILinePrinter printer, LPDocument doc, bool kopiaklient)
        {

            NaglowekZwrot(doc);
            Stopka(doc, kopiaklient);

        }


        /// <summary>
        /// Same layout as the PLN card header, but the amount is labelled "ZWROT" and the closing
        /// consent line is printed unconditionally.
        /// </summary>
        private void NaglowekZwrot(LPDocument doc)
        {
            doc.AddSimpleLine(_Wydruk.NazwaSklepu);
            doc.AddSimpleLine(_Wydruk.AdresSklepu1);
            doc.AddSimpleLine(_Wydruk.AdresSklepu2);
            doc.AddEmptyLine();

            if (Kopiaostatniejtransakcji)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "KOPIA" });
                doc.AddEmptyLine();
            }

            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "POS ID: " + _Wydruk.AkceptantTID },
                                new LPLinePart { Align = LPAlignment.Right, Value = "RACHUNEK NR: " + _Wydruk.STAN });

            doc.AddSimpleLine($"MID: {_Wydruk.MID}");
            doc.AddSimpleLine($"KARTA: {_Wydruk.KartaNazwa} ({_Wydruk.KartaTyp})");
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = _Wydruk.KartaNr },
                              new LPLinePart { Align = LPAlignment.Right, Value = "WAŻNA DO: XX/XX" });

            if (_Wydruk.AID != null)
            {
                doc.AddSimpleLine($"AID: {_Wydruk.AID}");
            }

            doc.AddEmptyLine();


            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = "ZWROT" },
                                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = _Wydruk.KwotaFormatted + " ZŁ" }).Bold = true;

            doc.AddEmptyLine();


            doc.AddSimpleLine("PROSZĘ UZNAĆ MOJE KONTO");

        }

        /// <summary>
        /// As with sales, a positive DCC amount selects the English DCC layout; zero or a negative
        /// amount falls back to the PLN layout.
        /// </summary>
        private void CreateDocumentReversal(ILinePrinter printer, LPDocument doc, bool kopiaklient)
        {
            if (_Wydruk.DCCKwota > 0)
            {
                ReversalDcc(printer, doc, kopiaklient);
            }
            else
            {
                ReversalPln(printer, doc, kopiaklient);
            }
        }

        /// <summary>
        /// Header, declined banner for any non-approved result, then the shared PLN footer; no
        /// signature or PIN section is printed for reversals.
        /// </summary>
        private void ReversalPln(ILinePrinter printer, LPDocument doc, bool kopiaKlient)
        {
            NaglowekUniewaznienie(doc);

            if (_Wydruk.Rezultat != AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                SekcjaDlaOdrzuconej(doc);
            }

            Stopka(doc, kopiaKlient);

        }
        /// <summary>
        /// DCC counterpart of ReversalPln, reusing the DCC declined banner and footer.
        /// </summary>
        private void ReversalDcc(ILinePrinter printer, LPDocument doc, bool kopiaKlient)
        {

            NaglowekUniewaznienieDcc(printer, doc);

            if (_Wydruk.Rezultat != AUTHORIZATION_RESULT_PEP.Zatwierdzona)
            {
                SekcjaDlaOdrzuconejDCC(doc);
            }

            StopkaDCC(doc, kopiaKlient);

        }


        /// <summary>
        /// Lists the conversion details as single-string lines rather than the two-part aligned
        /// lines of the DCC sale header, then prints the reversed amount and the reversed slip
        /// number.
        /// </summary>
        private void NaglowekUniewaznienieDcc(ILinePrinter printer, LPDocument doc)
        {

            doc.AddSimpleLine(_Wydruk.NazwaSklepu);
            doc.AddSimpleLine(_Wydruk.AdresSklepu1);
            doc.AddSimpleLine(_Wydruk.AdresSklepu2);
            doc.AddEmptyLine();

            if (Kopiaostatniejtransakcji)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "COPY" });
                doc.AddEmptyLine();
            }


            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "POS ID: " + _Wydruk.AkceptantTID },
                                new LPLinePart { Align = LPAlignment.Right, Value = "SLIP NUMBER: " + _Wydruk.STAN });

            doc.AddSimpleLine($"MID: {_Wydruk.MID}");
            doc.AddSimpleLine($"CARD: {_Wydruk.KartaNazwa} ({_Wydruk.KartaTyp})");
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = _Wydruk.KartaNr },
                              new LPLinePart { Align = LPAlignment.Right, Value = "VALID TO: XX/XX" });

            if (_Wydruk.AID != null)
            {
                doc.AddSimpleLine($"AID: {_Wydruk.AID}");
            }

              doc.AddEmptyLine();
            // The returned line is kept in lpLine because the code below reassigns and re-bolds
            // the same variable.
            var lpLine = doc.AddSimpleLine(
                new LPLinePart { Align = LPAlignment.Center, Bold = true, Value = "TRANS. CANCELLED" }
            );
            lpLine.Bold = true;


            doc.AddSimpleLine($"AMOUNT IN MERCHANT CURRENCY: {_Wydruk.KwotaFormatted} PLN");
            doc.AddSimpleLine($"EXCHANGE RATE*: 1 PLN = {_Wydruk.DCCExchangeRate} {_Wydruk.DCCWaluta}");
            doc.AddSimpleLine($"MARK-UP: {_Wydruk.DCCCurrencyConversionFee}");
            doc.AddSimpleLine("".PadRight(printer.getLintWidth(12), '-'));

            // The label follows the type of the transaction being reversed. When that type is
            // neither Transaction nor Refund, no amount line is added and the Bold assignment
            // below falls back to the "TRANS. CANCELLED" line.
            if (_Wydruk.ReversalTransactionType == TransactionType.Transaction)
            {
                lpLine = doc.AddSimpleLine(
                    new LPLinePart
                        { Align = LPAlignment.Left, Bold = true, Value = "SALE:" },
                    new LPLinePart
                        { Align = LPAlignment.Right, Bold = true, Value = $"{_Wydruk.DCCKwota} {_Wydruk.DCCWaluta}" }
                );
            }
            else if (_Wydruk.ReversalTransactionType == TransactionType.Refund)
            {
                lpLine = doc.AddSimpleLine(new LPLinePart
                        { Align = LPAlignment.Left, Bold = true, Value = "REFUND:" },
                    new LPLinePart
                        { Align = LPAlignment.Right, Bold = true, Value = $"{_Wydruk.DCCKwota} {_Wydruk.DCCWaluta}" }
                );
            }

            lpLine.Bold = true;


            // ReversalSTAN is left-padded with zeros to six characters: 42 prints as "000042", and
            // a number of six or more digits prints unchanged.
            lpLine = doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = $"FOR SLIP NO.:" },
                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = _Wydruk.ReversalSTAN.ToString().PadLeft(6, '0') }
            );
            lpLine.Bold = true;

            doc.AddEmptyLine();
            // The service note is split differently from the DCC sale slip, with "PROVIDED" ending
            // this first line.
            doc.AddSimpleLine($"* THIS CURRENCY CONVERSION SERVICE IS PROVIDED");
            
            // The composite format inserts DCCExchangeDate with its default string form at {0}.
            string s = "BY Polskie ePłatności SA AT {0}";
            doc.AddSimpleLine(string.Format(s, _Wydruk.DCCExchangeDate));

            doc.AddEmptyLine();


        }

        /// <summary>
        /// Same layout as the PLN card header, but the bold amount is labelled as a sale reversal
        /// whatever ReversalTransactionType holds. It is followed by the reversed slip number,
        /// zero-padded to six characters as in the DCC variant.
        /// </summary>
        private void NaglowekUniewaznienie(LPDocument doc)
        {

            doc.AddSimpleLine(_Wydruk.NazwaSklepu);
            doc.AddSimpleLine(_Wydruk.AdresSklepu1);
            doc.AddSimpleLine(_Wydruk.AdresSklepu2);
            doc.AddEmptyLine();

            if (Kopiaostatniejtransakcji)
            {
                doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Center, Value = "KOPIA" });
                doc.AddEmptyLine();
            }


            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = "POS ID: " + _Wydruk.AkceptantTID },
                                new LPLinePart { Align = LPAlignment.Right, Value = "RACHUNEK NR: " + _Wydruk.STAN });

            doc.AddSimpleLine($"MID: {_Wydruk.MID}");
            doc.AddSimpleLine($"KARTA: {_Wydruk.KartaNazwa} ({_Wydruk.KartaTyp})");
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Value = _Wydruk.KartaNr },
                              new LPLinePart { Align = LPAlignment.Right, Value = "WAŻNA DO: XX/XX" });

            if (_Wydruk.AID != null)
            {
                doc.AddSimpleLine($"AID: {_Wydruk.AID}");
            }

            doc.AddEmptyLine();


            // No consent line follows the amount, unlike the sale and refund headers.
            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = "UNIEWAŻNIENIE SPRZEDAŻY" },
                                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = _Wydruk.KwotaFormatted + " ZŁ" }).Bold = true;




            doc.AddSimpleLine(new LPLinePart { Align = LPAlignment.Left, Bold = true, Value = $"DO RACHUNKU NR:" },
                                new LPLinePart { Align = LPAlignment.Right, Bold = true, Value = _Wydruk.ReversalSTAN.ToString().PadLeft(6, '0') }
                                ).Bold = true;

            doc.AddEmptyLine();

        }
    }

}
