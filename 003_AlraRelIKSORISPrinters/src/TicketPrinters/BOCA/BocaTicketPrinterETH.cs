/*
 * Drives a ticket printer over a TCP socket, plus an HTTP status page. PrintTickets connects,
 * sends each line from ParseBuffer as UTF-8 and starts a thread running PrintProgress. That thread
 * reads status bytes from the same socket through ReadPrinter and raises a PrintInfo through
 * PrintInfoEvent for each byte. It stops when all tickets are acknowledged, on an error, or when a
 * handler sets EndMonitor. The single _socket and the Connected flag are shared by every socket
 * operation, so SendCommand, Initialize and the byte-level ReadStatus are refused while a job is
 * being monitored. The other ReadStatus reads over HTTP and does not touch the socket.
 */
using AlraRel.IKSORIS.Printers.TicketPrinters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.BOCA
{
    public class BocaTicketPrinterETH : BaseTicketPrinter, IProgressTicketPrinter, IStatusReader<BocaPrinterStatus>, IStatusReader<BocaPrinterStatusETH>, IInitializablePrinter<BocaInitializationSettings>
    {

        public string IP { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Login and Password are used only as HTTP credentials by the HTTP ReadStatus.
        /// </summary>
        public string Login { get; set; } = "boca";
        public string Password { get; set; } = "printer";

        Socket _socket;
        /// <summary>
        /// Connected is true from a successful Connect until Disconnect. It is the only in-use
        /// guard for PrintTickets, SendCommand and the socket ReadStatus.
        /// </summary>
        public bool Connected;
        /// <summary>
        /// _receiveBuffer is filled by the receive stored in _pendingReceive. ReadPrinter replaces
        /// it only when no receive is pending, so late bytes still land in the buffer that will be
        /// read.
        /// </summary>
        byte[] _receiveBuffer;
        IAsyncResult _pendingReceive;

        /// <summary>
        /// Disconnect changes Connected, _pendingReceive and _socket together under this lock.
        /// </summary>
        private object sync = new object();

        public event EventHandler<PrintInfoEventArgs> PrintInfoEvent;

        /// <summary>
        /// Each call opens a new connection, and a call made while an earlier job is still being
        /// monitored throws InvalidOperationException. On success the socket stays open for the
        /// background progress thread, which disconnects and clears the buffer when it finishes. On
        /// failure both happen here before the exception is rethrown.
        /// </summary>
        public override bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            int count;
            // An empty or null buffer counts as success and opens no connection.
            if (printBuffer == null || printBuffer.Count == 0)
            {
                return true;
            }
            if (Connected)
                throw new InvalidOperationException("Printer connection is in use.");
            try
            {
			Connect();
			// Connect either sets Connected or throws, so this branch is taken whenever it is
			// reached.
			if (Connected)
			{
				var buflines = ParseBuffer(wzorzecalternatywny, additionaData);
				string buf = String.Join("", buflines.ToArray());
				// count is the number of lines, and PrintProgress expects that many ticket
				// acknowledgements. For example, three lines means monitoring finishes after the
				// third acknowledgement.
				count = buflines.Count;
				foreach (var line in buflines)
				{
					// Each line goes out through its own BeginSend, which returns before the bytes
					// are written.
					byte[] bufByte = Encoding.UTF8.GetBytes(line);
					SendData(bufByte);
				}
				// The thread owns the connection from here on, and the method returns true without
				// waiting for any ticket.
				System.Threading.Thread th = new System.Threading.Thread(() => { this.PrintProgress(count); });
				th.Start();
			}
			}
            catch
            {
                // Without this, Connected could stay true and every later call would be refused as
                // in use.
                Disconnect();
                Clearbuffer();
                throw;
            }
            return true;
        }


        private void PrintProgress(int total)
        {
            System.Threading.Thread.Sleep(400);
            // One PrintInfo is reused for every event. Handlers therefore see later changes to the
            // same object, and they can set EndMonitor on it.
            PrintInfo pin = new PrintInfo();
            pin.Total = total;
            pin.Count = 0;
            pin.PrintStatus = PrintStatus.Printing;
            bool work = true;
            // wyslano is true only until the first status byte has been handled. An X_ON byte
            // while it is true means Other; after that, X_ON means Ready and monitoring stops.
            bool wyslano = true;
            // work is checked only between reads. Bytes after a finishing byte in the same read
            // are still handled and can change PrintStatus again.
            while (work)
            {
                try
                {
                    // A null result is a 5-second timeout, and the loop simply reads again. An
                    // empty array is turned into an exception, so the catch below ends monitoring.
                    byte[] data = ReadPrinter();
                    if (data != null && data.Length == 0)
                        throw new IOException("Connection closed by printer.");
                    if (data != null)
                        foreach (var res in data)
                        {
                            // Every byte value is cast, and values without a case reach default,
                            // which ends monitoring as Error.
                            BocaPrinterStatus status = (BocaPrinterStatus)res;
                            pin.BocaStatus = status;
                            switch (status)
                            {
                                case BocaPrinterStatus.POWER_ON_1:
                                case BocaPrinterStatus.POWER_ON_2:
                                    pin.PrintStatus = PrintStatus.Other;
                                    work = true;
                                    break;
                                case BocaPrinterStatus.TICKET_ACK_1:
                                case BocaPrinterStatus.TICKET_ACK_2:
                                    // Example: with Total 2, the first acknowledgement gives Count
                                    // 1 and Printing. The second gives Count 2 and Ready, and the
                                    // loop stops.
                                    pin.Count++;
                                    if (pin.Total == pin.Count)
                                    {
                                        pin.PrintStatus = PrintStatus.Ready;
                                        work = false;
                                    }
                                    else
                                    {
                                        pin.PrintStatus = PrintStatus.Printing;
                                        work = true;
                                    }
                                    break;
                                case BocaPrinterStatus.X_ON_1:
                                case BocaPrinterStatus.X_ON_2:
                                    if (wyslano)
                                    {
                                        pin.PrintStatus = PrintStatus.Other;
                                        work = true;
                                    }
                                    else
                                    {
                                        pin.PrintStatus = PrintStatus.Ready;
                                        work = false;
                                    }
                                    break;
                                case BocaPrinterStatus.OUT_OF_PAPER_1:
                                case BocaPrinterStatus.PAPER_JAM_1:
                                case BocaPrinterStatus.CUTTER_JAM_1:
                                case BocaPrinterStatus.OUT_OF_PAPER_2:
                                case BocaPrinterStatus.PAPER_JAM_2:
                                case BocaPrinterStatus.CUTTER_JAM_2:
                                    // Paper and cutter faults keep monitoring with WaitError, so a
                                    // later acknowledgement can still complete the job.
                                    pin.PrintStatus = PrintStatus.WaitError;
                                    work = true;
                                    break;
                                default:
                                    pin.PrintStatus = PrintStatus.Error;
                                    work = false;
                                    break;
                            }
                            PrintInfoEvent?.Invoke(this, new PrintInfoEventArgs { PrintInfo = pin });
                            // A handler setting EndMonitor ends both loops, and the rest of this
                            // read is skipped.
                            if (pin.EndMonitor)
                            {
                                work = false;
                                break;
                            }
                            wyslano = false;
                        }
                }
                catch (Exception)
                {
                    // Any exception, including the closed-connection one above, ends monitoring
                    // with a single StatusError event.
                    pin.PrintStatus = PrintStatus.StatusError;
                    work = false;
                    PrintInfoEvent?.Invoke(this, new PrintInfoEventArgs { PrintInfo = pin });
                }
                // The 500 ms pause also runs after the last pass, before the connection is closed.
                System.Threading.Thread.Sleep(500);
            }
            // Disconnect clears Connected, which lets the next PrintTickets, SendCommand or socket
            // ReadStatus proceed.
            Disconnect();
            Clearbuffer();
        }

        private void Connect()
        {
            new SocketPermission(NetworkAccess.Accept, TransportType.Tcp, "", SocketPermission.AllPorts);
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // IP must parse with IPAddress.Parse, and with an InterNetwork socket the address has
            // to be IPv4.
            IAsyncResult result = _socket.BeginConnect(new IPEndPoint(IPAddress.Parse(IP), Port), null, _socket);
            // The wait result is ignored, and success is judged by _socket.Connected, so a connect
            // that has not finished within 5 seconds counts as failure.
            result.AsyncWaitHandle.WaitOne(5000, true);
            if (_socket.Connected)
            {
                _socket.EndConnect(result);
                Connected = true;
            }
            else
            {
                Disconnect();
                throw new ApplicationException("Failed to connect server.");
            }
        }

        private void Disconnect()
        {
            lock (sync)
            {
                Connected = false;
                // Clearing _pendingReceive makes the next ReadPrinter start a fresh receive on the
                // next socket, instead of waiting on one from this closed socket.
                _pendingReceive = null;
                if (_socket != null)
                {
                    if (_socket.Connected)
                        _socket.Disconnect(false);
                    _socket.Dispose();
                    _socket = null;
                }
            }
        }


        byte[] _sentDataBuffer;
        public void SendData(byte[] Data)
        {
            // The send is queued asynchronously. If the socket is not connected, nothing is sent
            // and nothing is raised.
            if (_socket.Connected)
            {
                _sentDataBuffer = Data;
                _socket.BeginSend(_sentDataBuffer, 0, _sentDataBuffer.Length, SocketFlags.None, OnDataSent, _socket);
            }
        }

        /// <summary>
        /// Socket errors and a socket disposed before completion are swallowed here, so a failed
        /// send never reaches the caller.
        /// </summary>
        private void OnDataSent(IAsyncResult Result)
        {
            Socket socket = (Socket)Result.AsyncState;
            try
            {
                socket.EndSend(Result);
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// Opens a connection just for this command and closes it in finally once BeginSend has
        /// returned. It is refused while a job is monitored.
        /// </summary>
        public void SendCommand(string command)
        {
            if (Connected)
                throw new InvalidOperationException("Printer connection is in use.");
            try
            {
                Connect();
                if (Connected)
                {
                    byte[] bufByte = Encoding.UTF8.GetBytes(command);
                    SendData(bufByte);
                }
            }
            finally
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Only the exact uppercase strings are accepted. Anything else throws, which aborts the
        /// HTTP ReadStatus.
        /// </summary>
        private bool Parse(string yesorno)
        {
            if (yesorno.Equals("YES")) return true;
            if (yesorno.Equals("NO")) return false;
            throw new ArgumentException("Błąd parsowania yes no");
        }

        /// <summary>
        /// Reads status flags from realtime.cgi over HTTP, not through the print socket, so it does
        /// not check Connected.
        /// </summary>
        public void ReadStatus(out BocaPrinterStatusETH data)
        {
            var bIP = IP;
            if (!bIP.StartsWith("http")) bIP = "http://" + bIP;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(bIP + "/realtime.cgi");
            request.Credentials = new NetworkCredential(Login, Password);
			request.UserAgent = "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/51.0.2704.103 Safari/537.36";
			var stream = request.GetResponse().GetResponseStream();
            string html = string.Empty;
            var printerstatus = new BocaPrinterStatusETH();
            using (StreamReader sr = new StreamReader(stream))
            {
                html = sr.ReadToEnd();
                // Each match pairs a plain cell with a later coloured cell on the same line.
                // Without Singleline, . does not cross newlines.
                string rq = @"<td>(?<key>[^<>]*)</td>.*<td bgcolor='.*'>(?<value>[^<>]*)</td>";
                MatchCollection matches = Regex.Matches(html, rq);
                // Fewer than five matches gives data null rather than a partly filled status.
                if (matches.Count < 5)
                {
                    data = null;
                    return;
                }
                foreach (Match m in matches)
                {
                    // Every value is parsed before its key is checked, so even an ignored key
                    // throws if its value is not YES or NO.
                    bool val = Parse(m.Groups["value"].Value);
                    // Keys other than these five are ignored. A flag whose key never matches keeps
                    // the value it had in the new BocaPrinterStatusETH.
                    switch (m.Groups["key"].Value)
                    {
                        case "READY":
                            printerstatus.Ready = val;
                            break;
                        case "TICKETS LOW":
                            printerstatus.TicketsLow = val;
                            break;
                        case "PAPER OUT":
                            printerstatus.PaperOut = val;
                            break;
                        case "PAPER JAM":
                            printerstatus.PaperJam = val;
                            break;
                        case "CUTTER JAM":
                            printerstatus.CutterJam = val;
                            break;
                    }
                }
            }
            data = printerstatus;
        }

        /// <summary>
        /// Returns null on a 5-second timeout; the receive then stays pending and the next call
        /// waits on it again. An empty array means the connection returned no bytes.
        /// </summary>
        public byte[] ReadPrinter()
        {
            byte[] ret = null;
            if (_pendingReceive == null)
            {
                _receiveBuffer = new byte[_socket.ReceiveBufferSize];
                _pendingReceive = _socket.BeginReceive(_receiveBuffer, 0, _receiveBuffer.Length, SocketFlags.None, null, _socket);
            }
            IAsyncResult result = _pendingReceive;
            if (result.AsyncWaitHandle.WaitOne(5000, true))
            {
                _pendingReceive = null;
                    // Only the bytes received are returned; for example, 2 bytes read into a
                    // larger buffer give a 2-element array.
                    int read = _socket.EndReceive(result);
                ret = _receiveBuffer.Take(read).ToArray();
            }
            return ret;
        }

      

        /// <summary>
        /// Sends "&lt;S1&gt;" and decodes the last byte of the reply. While a job is being monitored
        /// it throws InvalidOperationException and leaves that job's connection open.
        /// </summary>
        public void ReadStatus(out BocaPrinterStatus data)
        {
            // connect stays true unless the connection belongs to a monitored job. That way
            // finally closes only a connection this call opened or tried to open.
            bool connect = true;
            try
            {
                if (!Connected)
                    Connect();
                else
                {
                    connect = false;
                    throw new InvalidOperationException("Printer connection is in use.");
                }
                if (Connected)
                {
                    byte[] bufByte = Encoding.UTF8.GetBytes("<S1>");
                    SendData(bufByte);
                    // The reply is read with its own buffer rather than through ReadPrinter, so
                    // _pendingReceive is not involved.
                    var buffer = new byte[_socket.ReceiveBufferSize];
                    IAsyncResult result = _socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, null, _socket);
                    if (result.AsyncWaitHandle.WaitOne(5000, true))
                    {
                        int read = _socket.EndReceive(result);
                        // If the connection returns no bytes, read is 0 and the index -1 throws
                        // IndexOutOfRangeException.
                        data = (BocaPrinterStatus)buffer[read - 1];
                    }
                    else
                    {
                        // No reply within 5 seconds raises a plain Exception, and finally still
                        // disconnects.
                        throw new Exception("Timeout");
                    }
                }
                else
                {
                    throw new Exception("Błąd połączenia");
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (connect)
                    Disconnect();
            }
        }

        public void Initialize(BocaInitializationSettings settings)
        {
            // Goes through SendCommand, so it opens and closes its own connection and throws while
            // a job is monitored.
            SendCommand(settings.CodesMode);
        }

    }
}
