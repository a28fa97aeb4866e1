/*
 * Prints a VAT invoice on a Posnet online fiscal printer by sending a fixed sequence of protocol
 * commands, and reads the device type and version to pick a matching model. DrukujFakture opens
 * the port, queries device and printer status, cancels any pending transaction, sends the header
 * configuration, builds the invoice (init, number, buyer, free text lines), adds each item line
 * and finishes with the gross total. Each command's reply is checked and an error reply stops the
 * sequence with an exception. On any failure the transaction is cancelled before the exception
 * leaves the method. OdczytajTypiWersje sends "sid" and stores the matched model in Model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Posnet printer variant whose invoice printing uses the trfv* command set.
    /// </summary>
    public class PosnetOnlineFiscalPrinter : PosnetFiscalPrinter
    {
        #region IFiskalnaDrukarka Members

        /// <summary>
        /// Returns true only when every command got a non-error reply; every failure path ends in
        /// an exception instead of false.
        /// </summary>
        public override bool DrukujFakture(IFiskalFakturaVat faktura, string kodKreskowy, string kasa, string kasjer, int liczbakopii, List<IPozycjaParagonu> pozycje)
        {
            try
            {
                LogujZdarzenie(string.Format("Wydruk faktury nr {0}, kodkreskowy:{1}, kasa:{2},kasjer:{3}", faktura.NumerFaktury, kodKreskowy, kasa, kasjer));

                

                // The port is opened here and closed in the finally block only when
                // ClosePortAfterOperation is set.
                OpenPort();

                var cmd = new PosnetCommand(Encoding);

                cmd.Id = "!sdev";

                var ans = SendCommand(cmd);

                // The sdev and sprn replies are only written to the console; their values do not
                // affect the flow.
                Console.WriteLine("SDEV ds :"+ans.GetParam("ds").Value);

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "!sprn";

                ans = SendCommand(cmd);

                Console.WriteLine("SPRN pr :"+ans.GetParam("pr").Value);

                // Cancels any transaction still open on the device before the new configuration
                // and invoice commands are sent.
                AnulujTransakcje();

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "ftrcfg";

                // ftrcfg carries the cashier, register, invoice number and barcode before the
                // invoice itself is initialised.
                cmd.Params.Add(new PosnetParameter("cc", kasjer));
                cmd.Params.Add(new PosnetParameter("cn", kasa));
                cmd.Params.Add(new PosnetParameter("sn", faktura.NumerFaktury));
                cmd.Params.Add(new PosnetParameter("bc", kodKreskowy));

                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się rozpocząć transakcji.", cmd, ans, "Drukuj");
                }

                #region inicjalizacja faktury
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trfvinit";
                // The number of copies is sent under "cc", the same name used for the cashier in
                // ftrcfg.
                cmd.Params.Add(new PosnetParameter("cc", liczbakopii));

                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku faktury - nie udało się rozpocząć transakcji.", cmd, ans, "Drukuj");
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trfvnumber";
                // The invoice number is passed through ParseStringOut with a length argument of
                // 15.
                cmd.Params.Add(new PosnetParameter("nb", ParseStringOut(faktura.NumerFaktury, 15)));
                cmd.Params.Add(new PosnetParameter("sc", 0));
                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku faktury - nie udało się dodać numeru faktury.", cmd, ans, "Drukuj");
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trfvbuyer";
                cmd.Params.Add(new PosnetParameter("na", faktura.NazwaNabywcy));
                cmd.Params.Add(new PosnetParameter("ad", faktura.AdresNabywcy));
                // NIP and PESEL are combined by FVParseNIPOut and the result is passed to
                // ParseStringOut with a length of 20.
                cmd.Params.Add(new PosnetParameter("ni", ParseStringOut(FVParseNIPOut(faktura.NumerNip, faktura.NumerPesel), 20)));
                cmd.Params.Add(new PosnetParameter("sc", 1));
                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku faktury - nie udało się dodać danych nabywcy.", cmd, ans, "Drukuj");
                }

                // Remarks are sent only when present, prefixed with "UWAGI: " and formatted by
                // FVParseUwagiOut using the line width and a limit of 342.
                if (!string.IsNullOrEmpty(faktura.Uwagi))
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trfvfreedata";
                    cmd.Params.Add(new PosnetParameter("tx", FVParseUwagiOut("UWAGI: " + faktura.Uwagi, LiczbaZnakowWLinii, 342)));
                    cmd.Params.Add(new PosnetParameter("sc", 1));
                    ans = SendCommand(cmd);

                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku faktury - nie udało się dodać uwag do transakcji.", cmd, ans, "Drukuj");
                    }
                }

                // The payment form line is always sent, even when FormaPlatnosci is empty, leaving
                // just the label.
                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trfvfreedata";
                cmd.Params.Add(new PosnetParameter("tx", ParseStringOut("Forma płatności: " + faktura.FormaPlatnosci, 35)));
                cmd.Params.Add(new PosnetParameter("sc", 1));
                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku faktury - nie udało się dodać formy platnosci.", cmd, ans, "Drukuj");
                }

                // The payment term line is optional and skipped for a null or empty
                // TerminPlatnosci.
                if (!string.IsNullOrEmpty(faktura.TerminPlatnosci))
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trfvfreedata";
                    cmd.Params.Add(new PosnetParameter("tx", ParseStringOut("Termin płatności: " + faktura.TerminPlatnosci, 35)));
                    cmd.Params.Add(new PosnetParameter("sc", 1));
                    ans = SendCommand(cmd);

                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku faktury - nie udało się dodać terminu platnosci.", cmd, ans, "Drukuj");
                    }
                }
                #endregion

                // Each item becomes one trline command, in list order; the first failing item
                // aborts the whole invoice.
                foreach (var pozycja in pozycje)
                {
                    cmd = new PosnetCommand(Encoding);
                    cmd.Id = "trline";
                    // Math.Min keeps Substring in range for short names; a 50-character name with
                    // LiczbaZnakowWLinii of 40 is cut to its first 40 characters.
                    cmd.Params.Add(new PosnetParameter("na", pozycja.NazwaTowaru.Substring(0, Math.Min(pozycja.NazwaTowaru.Length, LiczbaZnakowWLinii))));

                    // A null or empty description omits the parameter entirely.
                    if (!string.IsNullOrEmpty(pozycja.OpisTowaru))
                    {
                        cmd.Params.Add(new PosnetParameter("op", pozycja.OpisTowaru.Substring(0, Math.Min(pozycja.OpisTowaru.Length, 35))));
                    }
                    // The tax rate is mapped to the printer's rate code by GetStawka.
                    cmd.Params.Add(new PosnetParameter("vt", GetStawka(pozycja.PTU)));
                    // The price is sent in hundredths and the cast truncates: a price of 12.345
                    // gives 1234.5, sent as 1234.
                    cmd.Params.Add(new PosnetParameter("pr", (int)(pozycja.Cena * 100)));
                    cmd.Params.Add(new PosnetParameter("il", pozycja.Ilosc));

                    if (!string.IsNullOrEmpty(pozycja.Pkwiu))
                    {
                        // The PKWiU code is sent only when present and cut to at most 34
                        // characters.
                        cmd.Params.Add(new PosnetParameter("np", pozycja.Pkwiu.Substring(0, Math.Min(pozycja.Pkwiu.Length, 34))));
                    }

                    ans = SendCommand(cmd);

                    if (ans.IsError())
                    {
                        throw CreateException("Błąd podczas wydruku paragonu - nie udało się dodać pozycji do transakcji.", cmd, ans, "Drukuj");
                    }
                }

                cmd = new PosnetCommand(Encoding);
                cmd.Id = "trend";
                // The gross total is converted to hundredths the same way, truncating any fraction
                // below one hundredth.
                cmd.Params.Add(new PosnetParameter("to", (int)(faktura.WartoscBrutto*100)));
                cmd.Params.Add(new PosnetParameter("fe", "T"));

                ans = SendCommand(cmd);

                if (ans.IsError())
                {
                    throw CreateException("Błąd podczas wydruku paragonu - nie udało się zakończyć transakcji.", cmd, ans, "Drukuj");
                }

                

                return true;
            }
            catch (FiscalPrinterException)
            {
                AnulujTransakcje();
                throw;
            }
            catch (Exception ex)
            {
                AnulujTransakcje();
                throw CreateException("Błąd podczas wydruku faktury", "Błąd podczas wydruku paragonu", ex);
            }
            finally
            {
                // Runs on success and on failure, so the port is closed regardless of outcome when
                // ClosePortAfterOperation is set.
                if (ClosePortAfterOperation)
                    ClosePort();
            }
        }

        #endregion

        #region IFiskalnaDrukarkaPosnet Members

        /// <summary>
        /// Returns null when the sid reply is an error; otherwise sets Model or throws.
        /// </summary>
        public override PosnetWersja? OdczytajTypiWersje()
        {

            var cmd = new PosnetCommand(Encoding);
            cmd.Id = "sid";

            var ans = SendCommand(cmd);

            if (!ans.IsError())
            {
                string typ = ans.GetParam("nm").Value;
                string wersja = ans.GetParam("vr").Value;
                var posnetWersja = new PosnetWersja { Typ = typ, Wersja = wersja };


                // Picks the first model from getModels(7) whose Typ and Wersja equal the device's
                // nm and vr values upper-cased.
                Model = AlraRel.IKSORIS.Printers.FiscalPrintersModels.FiscalPrinterModel.getModels(7).FirstOrDefault(m => ((m as AlraRel.IKSORIS.Printers.FiscalPrintersModels.PosnetModel).Typ == ans.GetParam("nm").Value.ToUpper() && (m as AlraRel.IKSORIS.Printers.FiscalPrintersModels.PosnetModel).Wersja == ans.GetParam("vr").Value.ToUpper()));

                // When no model matches, an exception asks for manual selection, so a non-null
                // return always comes with Model set.
                if (Model==null)
                {
                    throw CreateException("Nieznany model drukarki! Wybierz model ręcznie!", "nm="+ans.GetParam("nm").Value.ToUpper()+",vr:"+ans.GetParam("vr").Value);
                }

                return posnetWersja;
            }
            else
            {
                return null;
            }
        }

        #endregion

    }
}
