/*
 * Drives a Boca ticket printer over a two-way raw connection: tickets from the buffer are parsed
 * and written, then a background thread reads status bytes until every ticket is acknowledged or
 * an end condition arrives. Progress goes out through PrintInfoEvent and every raw read through
 * LogEvent. All access goes through the static BocaRawPrinterHelper; the one-shot commands close
 * it in finally blocks, but after a print job the monitor thread closes it and clears the buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using boca_sample;
using System.Threading;
using AlraRel.IKSORIS.Printers.TicketPrinters.BOCA;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class BocaBiTicketPrinter:BaseTicketPrinter,IProgressTicketPrinter,IStatusReader<BocaPrinterStatus>,IInitializablePrinter<BocaInitializationSettings>
    {

        public event EventHandler<PrintInfoEventArgs> PrintInfoEvent;
        public event EventHandler<string> LogEvent;

        public BocaBiTicketPrinter()
        {
            // Stores the detected operating system in a static field of the helper, shared by all
            // instances.
            BocaRawPrinterHelper.CurrentOperatingSystem = BocaRawPrinterHelper.GetOperatingSystem();
        }

        public override bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            int total;
            // An empty or never-filled buffer returns success without opening the printer or
            // starting a monitor.
            if (printBuffer == null || printBuffer.Count == 0) return true;
            try
            {
                // Only a return of 2 lets printing go ahead; any other value throws, and the catch
                // below closes the printer and empties the buffer before rethrowing.
                if (BocaRawPrinterHelper.Open_Printer(this.Name) == 2)
                {
                    List<string> buffer = ParseBuffer(wzorzecalternatywny, additionaData);
                    total = buffer.Count;
                    foreach (string ticket_arr in buffer)
                    {
                        BocaRawPrinterHelper.Write_Printer(ticket_arr);
                    }
                    // The method returns true as soon as the data is written; the printer stays
                    // open and the buffer stays filled until PrintProgress ends on its own thread.
                    Thread monitorThread = new Thread(() => PrintProgress(total));
                    monitorThread.Start();
                }
                else
                {
                    throw new Exception("Brak komunikacji dwukierunkowej");
                }
            }
            catch
            {
                BocaRawPrinterHelper.Close_Printer();
                Clearbuffer();
                throw;
            }
            return true;
        }
        private void PrintProgress(int total)
        {
            // Delays the first status read so the printer can start the job.
            Thread.Sleep(400);
            PrintInfo info = new PrintInfo();
            info.Total = total;
            info.Count = 0;
            info.PrintStatus = PrintStatus.Printing;
            // exit holds whether polling goes on: true keeps the loop running, false ends it once
            // the current batch of bytes is handled.
            var exit = true;
            bool first = true;
            while (exit)
            {
                try
                {
                    byte[] data = ReadPrinter();
                    if (data != null)
                    {
                        foreach (var status_data in data)
                        {
                            // Zero bytes are skipped; each other byte is cast to BocaPrinterStatus
                            // and updates the shared info, so a later byte in the same read can
                            // override an earlier end state.
                            if (status_data != 0)
                            {
                                BocaPrinterStatus status = (BocaPrinterStatus)status_data;
                                info.BocaStatus = status;
                                switch (status)
                                {
                                    case BocaPrinterStatus.POWER_ON_1:
                                    case BocaPrinterStatus.POWER_ON_2:
                                        info.PrintStatus = PrintStatus.Other;
                                        exit = true;
                                        break;
                                    // With Total 3, the third acknowledgement makes Count equal
                                    // Total, sets Ready and ends polling.
                                    case BocaPrinterStatus.TICKET_ACK_1:
                                    case BocaPrinterStatus.TICKET_ACK_2:
                                        info.Count++;
                                        if (info.Total == info.Count)
                                        {
                                            info.PrintStatus = PrintStatus.Ready;
                                            exit = false;
                                        }
                                        else
                                        {
                                            info.PrintStatus = PrintStatus.Printing;
                                            exit = true;
                                        }
                                        break;
                                    case BocaPrinterStatus.X_ON_1:
                                    case BocaPrinterStatus.X_ON_2:
                                        // An X_ON that is the first nonzero byte reports Other and
                                        // polling goes on; a later one is treated as the job being
                                        // finished.
                                        if (first)
                                        {
                                            info.PrintStatus = PrintStatus.Other;
                                            exit = true;
                                        }
                                        else
                                        {
                                            info.PrintStatus = PrintStatus.Ready;
                                            exit = false;
                                        }
                                        break;
                                    // Paper and cutter faults keep polling with WaitError instead
                                    // of ending, so later acknowledgements can still complete the
                                    // count.
                                    case BocaPrinterStatus.OUT_OF_PAPER_1:
                                    case BocaPrinterStatus.PAPER_JAM_1:
                                    case BocaPrinterStatus.CUTTER_JAM_1:
                                    case BocaPrinterStatus.OUT_OF_PAPER_2:
                                    case BocaPrinterStatus.PAPER_JAM_2:
                                    case BocaPrinterStatus.CUTTER_JAM_2:
                                        info.PrintStatus = PrintStatus.WaitError;
                                        exit = true;
                                        break;
                                    // Any status not listed above ends polling with Error.
                                    default:
                                        info.PrintStatus = PrintStatus.Error;
                                        exit = false;
                                        break;
                                }
                                // The same PrintInfo instance goes out every time, so a kept
                                // reference sees later changes; a handler that sets EndMonitor
                                // stops monitoring at once.
                                PrintInfoEvent?.Invoke(this, new PrintInfoEventArgs() { PrintInfo = info });
                                if (info.EndMonitor)
                                {
                                    exit = false;
                                    break;
                                }                                
                                first = false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading or handling bytes ends monitoring with StatusError
                    // after one last event.
                    info.PrintStatus = PrintStatus.StatusError;
                    exit = false;
                    PrintInfoEvent?.Invoke(this, new PrintInfoEventArgs() { PrintInfo = info });
                }
                Thread.Sleep(500);
            }
            // Runs however polling ends, releasing the connection and the tickets that
            // PrintTickets left in place.
            BocaRawPrinterHelper.Close_Printer();
            Clearbuffer();
        }
        private byte[] ReadPrinter()
        {
            byte[] data;
            string log_data;
            int count = 0;
            // A null array makes ByteToString throw, which PrintProgress reports as StatusError.
            data = BocaRawPrinterHelper.Read_Printer_Data(out count);
            log_data = ByteToString(data);
            LogEvent?.Invoke(this, log_data);
            return data;

        }
        private string ByteToString(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var d in data)
            {
                sb.Append(d.ToString() + ",");
            }
            // Bytes are written as comma-separated decimals, so {16, 6} becomes "16,6"; Trim drops
            // the last comma, and an empty array gives an empty string.
            return sb.ToString().Trim(',');
        }

        public string getStatus()
        {
            try
            {
                if (BocaRawPrinterHelper.Open_Printer(this.Name) == 2)
                {
                    // Sends the <S2> query and returns the printer's text reply; finally closes
                    // the connection whether or not the read succeeds.
                    BocaRawPrinterHelper.Write_Printer("<S2>");

                    string respond = BocaRawPrinterHelper.Read_Printer();

                    return respond;
                }
                else
                {
                    throw new Exception("Brak komunikacji dwukierunkowej");
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                BocaRawPrinterHelper.Close_Printer();
            }

        }

        public void Initialize(BocaInitializationSettings settings)
        {
            // Sends CodesMode, by default <S8>, through SendCommand, which opens and closes the
            // printer itself.
            SendCommand(settings.CodesMode);
        }

        public void SendCommand(string data)
        {
            try
            {
                // Opens, writes one command and always closes; a port that does not return 2
                // throws before anything is written.
                if (BocaRawPrinterHelper.Open_Printer(Name) == 2)
                {
                    BocaRawPrinterHelper.Write_Printer(data);
                }
                else
                {
                    throw new Exception("Printer is not bidirect");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                BocaRawPrinterHelper.Close_Printer();
            }
        }

        public void ClosePrinter()
        {
            // Lets a caller close the connection directly.
            BocaRawPrinterHelper.Close_Printer();
        }

        public void ReadStatus(out BocaPrinterStatus status)
        {
            try
            {
                if (BocaRawPrinterHelper.Open_Printer(Name) == 2)
                {
                    // Sends <S1> and takes the last byte of the reply as the status; an empty
                    // reply throws, and the connection is closed in every case.
                    BocaRawPrinterHelper.Write_Printer("<S1>");

                    int count = 0;
                    byte[] status_data = BocaRawPrinterHelper.Read_Printer_Data(out count);
                    if (count > 0)
                    {
                        status = (BocaPrinterStatus)status_data[count - 1];
                    }
                    else
                    {
                        throw new Exception("No status data");
                    }
                }
                else
                {
                    throw new Exception("Printer is not bidirect");
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                BocaRawPrinterHelper.Close_Printer();
            }
        }
    }


}
