/*
 * Drives a card printer through the ZBRPrinter and ZBRGraphics wrappers, with optional RFID
 * encoding over PC/SC. Setting Name looks up the printer's queue port through WMI, and a TCP/IP
 * port stores its host address and marks the printer as Ethernet. PrintTickets opens the printer
 * and waits until it is ready before each buffered ticket. It then calls printTicket, which turns
 * each NAME(args) command in the parsed ticket into a drawing, image, QR, barcode or RFID step and
 * prints the card. _error and _lastresult hold each native call's status, and ethreaderConnected
 * keeps the network reader connection across tickets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Management;
using System.Printing;
using System.Text;
using System.Text.RegularExpressions;
using AlraRel.IKSORIS.Printers.TicketPrinters.PCSC;
using AlraRel.IKSORIS.Printers.TicketPrinters.ZXP3;
using ThoughtWorks.QRCode.Codec;


namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class ZXP3TicketPrinter : BaseTicketPrinter, ISystemPrinter
    {
        /// <summary>
        /// Host address of the printer's TCP/IP port; CheckEthernet fills it, and the RFID step
        /// uses it to find and connect the network reader.
        /// </summary>
        private string _IP = "";
        /// <summary>
        /// _readerName and _readerId are filled by GetSmartCardReaderNames in the RFID step.
        /// </summary>
        private string _readerName = "";
        private string _readerId = "";
        /// <summary>
        /// Set to true when CheckEthernet finds a TCP/IP port for this printer; it enables the
        /// network reader connect and disconnect.
        /// </summary>
        private bool _Ethernet = false;
        /// <summary>
        /// Set after the reader connects in an RFID step and cleared only when PrintTickets reaches
        /// the end of its ticket loop, so one connection serves every ticket of a run.
        /// </summary>
        private bool ethreaderConnected = false;
        /// <summary>
        /// Reports the printer as online without querying the device.
        /// </summary>
        public bool CheckOnline()
        {
            return true;
        }


        /// <summary>
        /// A new instance is created by each PrintTickets call, and printTicket uses it for the
        /// smart-card steps.
        /// </summary>
        private ZBRPrinter _printer = null;
        /// <summary>
        /// _error receives the error code from every native call, and _lastresult receives the
        /// return value of the drawing calls, where 1 means success.
        /// </summary>
        private int _error = 0;
        private int _lastresult = 0;

        /// <summary>
        /// Only the setter is overridden; storing a name runs CheckEthernet immediately, so the
        /// Ethernet state follows the chosen queue.
        /// </summary>
        public override string Name
        {
            set
            {
                base.Name = value;
                CheckEthernet();
            }
        }

        public bool IsInstaled()
        {
            return BaseTicketPrinter.IsInstaled(this.name);
        }

        /// <summary>
        /// The printer name as ASCII bytes, the same form that Open and InitGraphics receive below.
        /// </summary>
        public byte[] PrnDriver
        {
            get
            {
                return System.Text.Encoding.ASCII.GetBytes(this.Name);
            }
        }
       
        /// <summary>
        /// Finds the queue by exact name among local and connected print queues, then asks WMI for
        /// a Win32_TCPIPPrinterPort that matches the queue's port name. Each result sets _IP from
        /// HostAddress and sets _Ethernet to true. With several results the last one wins, and with
        /// none both fields keep their current values.
        /// </summary>
        public void  CheckEthernet()
        {
            PrintServer localPrintServer = new PrintServer();
            foreach (PrintQueue pq in localPrintServer.GetPrintQueues(new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }))
            {
                if(pq.Name == this.name)
                {                   
                    string ptrName = pq.QueuePort.Name;
                    // Backslashes and single quotes are escaped for the quoted WQL string, so the
                    // port name A\B'C becomes A\\B\'C.
                    string escapedPtrName = ptrName.Replace("\\", "\\\\").Replace("'", "\\'");

                    // define scope (namespace)
                    ManagementScope scope = new ManagementScope(@"\\.\root\cimv2");
                    // define query for select file
                    ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_TCPIPPrinterPort where Name LIKE '"+escapedPtrName+"'");
                    // define searcher and pass query and scope
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);
                    // get results
                    
                    foreach (ManagementObject queryObj in searcher.Get())
                    {
                        this._IP = queryObj.Properties["HostAddress"].Value as string;
                        this._Ethernet = true;
                    }
                }
            }
          
        }

        /// <summary>
        /// An empty buffer returns true without opening the printer. Otherwise tickets print in
        /// buffer order, and the first one that is not ready or fails ends the run with false. The
        /// finally block closes the printer on every path, including exceptions.
        /// </summary>
        public override bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            if (printBuffer == null || printBuffer.Count == 0)
                return true;

            _printer = new ZBRPrinter();
            // Open returns 0 on failure, and its error code goes into the exception message.
            if (_printer.Open(System.Text.Encoding.ASCII.GetBytes(this.name), out _error) == 0)
                throw new Exception("Błąd połączenia do drukarki - " + _error.ToString());

            try
            {
                foreach (var ticket in printBuffer)
                {

                    // Polls readiness once a second, up to 180 times (about three minutes per
                    // ticket), then checks once more and returns false if the printer is still not
                    // ready.
                    for (int i = 0; !_printer.IsReady(out _error) && i < 180; ++i)
                        System.Threading.Thread.Sleep(1000);
                    if (!_printer.IsReady(out _error))
                        return false;
                    if (!printTicket(ticket, wzorzecalternatywny, additionaData))
                        return false;
                }
                // Disconnects the network reader only after every ticket has succeeded. The early
                // returns above leave ethreaderConnected true, so a later run skips the connect
                // step and uses the existing connection.
                if (this._Ethernet && ethreaderConnected)
                {
                    nsSCEncodeAppFrameWork.ZSCEncodeAP SCEncodeAppClss = new nsSCEncodeAppFrameWork.ZSCEncodeAP();
                    string DisconnectErrorMsg = "";
                    SCEncodeAppClss.DisconnectFromReader(ref DisconnectErrorMsg);
                    ethreaderConnected = false;
                }
                
            }
            catch
            {
                throw;
            }
            finally
            {
                _printer.Close(out _error);
            }
            return true;
        }

        /// <summary>
        /// Runs the commands of one ticket against a fresh ZBRGraphics and returns false as soon as
        /// a native step reports failure. Errors in RFID reader setup throw and reach PrintTickets.
        /// </summary>
        private bool printTicket(IPrintableTicket ticket, int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            // Uses the base parse with no escape function, and the result is scanned for commands
            // below.
            string parsedTicket = this.ParseTicket(ticket, wzorzecalternatywny,null,additionaData);
            ZBRGraphics graph = new ZBRGraphics();

            // An InitGraphics result of 0 throws instead of returning false, unlike the later
            // failures.
            if (graph.InitGraphics(System.Text.Encoding.ASCII.GetBytes(this.name), out _error) == 0)
                throw new Exception("Błąd inicjalizacji grafiki - " + _error.ToString());

            // Each match is a word followed by a parenthesised argument list. Because . stops at
            // line ends and is greedy, the arguments run to the last ) on that line;
            // ZBRGDIDrawLine(10;20;300;20;0;2) gives typ ZBRGDIDrawLine and val
            // (10;20;300;20;0;2). Names the switch does not list are ignored.
            Regex regex = new Regex(@"(?<typ>(\w*))(?<val>\((.*)\))");
            foreach (Match match in regex.Matches(parsedTicket))
            {
                string typ = match.Groups["typ"].Value;
                string val = match.Groups["val"].Value;
                switch (typ)
                {                    
                    case "ZBRGDIDrawTextUnicodeEx":
                        {
                            // The arguments are
                            // x;y;angle;alignment;"text";"font";fontSize;fontStyle;color. The text
                            // is sent as Unicode bytes and the font name as ASCII bytes.
                            Regex regexGDIText = new Regex("(\\((?<x>(.*))\\s*\\;\\s*(?<y>(.*))\\s*\\;\\s*(?<angle>(.*))\\s*\\;\\s*(?<alignment>(.*))\\s*\\;\\s*\"(?<text>(.*))\"\\s*;\\s*\"(?<font>(.*))\"\\s*;\\s*(?<fontSize>(.*))\\s*\\;\\s*(?<fontStyle>(.*))\\s*\\;\\s*(?<color>(.*))\\))");
                            Match regexGDITextMatch = regexGDIText.Match(val);
                            _lastresult = graph.DrawTextUnicodeEx(ParserHelper.ParseIntIn(regexGDITextMatch.Groups["x"].Value), 
                                                                  ParserHelper.ParseIntIn(regexGDITextMatch.Groups["y"].Value),
                                                                  ParserHelper.ParseIntIn(regexGDITextMatch.Groups["angle"].Value),
                                                                  ParserHelper.ParseIntIn(regexGDITextMatch.Groups["alignment"].Value), 
                                                                  ParserHelper.StringToUnicodeByte(regexGDITextMatch.Groups["text"].Value), 
                                                                  ParserHelper.StringToASCIIByte(regexGDITextMatch.Groups["font"].Value),
                                                                  ParserHelper.ParseIntIn(regexGDITextMatch.Groups["fontSize"].Value), 
                                                                  ParserHelper.ParseIntIn(regexGDITextMatch.Groups["fontStyle"].Value),
                                                                  ParserHelper.ParseIntIn(regexGDITextMatch.Groups["color"].Value), 
                                                                  out this._error);
                            // A call counts as a success only when it returns 1 and _error is not
                            // positive. Otherwise the graphics are closed and the ticket stops
                            // before PrintGraphics.
                            if (_lastresult != 1 || this._error > 0)
                            {
                                graph.CloseGraphics(out this._error);
                                return false;
                            }
                        }
                        break;
                    case "IMG":
                        {
                            // The arguments are x;y;w;h;"path".
                            Regex regexIMG = new Regex("(\\((?<x>(.*))\\s*\\;\\s*(?<y>(.*))\\s*\\;\\s*(?<w>(.*))\\s*\\;\\s*(?<h>(.*))\\s*\\;\\s*\"(?<path>(.*))\"\\))");
                            Match regexIMGMatch = regexIMG.Match(val);
                            string path = regexIMGMatch.Groups["path"].Value;
                            System.Drawing.Image img = null;
                            // A path such as [IMAGE_3] asks the ticket for system image 3, and an
                            // id that does not parse or is 0 or less leaves img null. Any other
                            // path is loaded as a file, and a load failure also leaves img null.
                            // In both cases the image is skipped without failing the ticket.
                            if(path.StartsWith("[IMAGE_") && path.EndsWith("]"))
                            {
                                string imgid = path.Replace("[IMAGE_", "").Replace("]", "");
                                int num = 0;
                                int.TryParse(imgid, out num);
                                if(num > 0)
                                {
                                    img = ticket.GetSystemImage(num);
                                }
                            }
                            else
                            {
                                try
                                {
                                    img = new Bitmap(path);
                                }
                                catch 
                                {
                                    
                                }
                            }
                            
                            if(img != null)
                            {                               
                                // Drawn with GDI+ on the graphics surface from ZBRGraphics,
                                // stretched to w by h at the point x,y.
                                Graphics g = graph.GetGraphics();
                                g.DrawImage(img, ParserHelper.ParseFloatIn(regexIMGMatch.Groups["x"].Value), ParserHelper.ParseFloatIn(regexIMGMatch.Groups["y"].Value), ParserHelper.ParseFloatIn(regexIMGMatch.Groups["w"].Value), ParserHelper.ParseFloatIn(regexIMGMatch.Groups["h"].Value));
                                g.Flush();
                            }
                        }
                        break;
                    case "QR":
                        {
                            // The arguments are x;y;mode;scale;version;correction;"content". Mode
                            // B, A or N selects byte, alphanumeric or numeric encoding, and any
                            // other value means byte. Correction H, L, M or Q selects that level,
                            // and any other value means M.
                            Regex regexQR = new Regex("(\\((?<x>(.*))\\s*\\;\\s*(?<y>(.*))\\s*\\;\\s*(?<mode>(.*))\\s*\\;\\s*(?<scale>(.*))\\s*\\;\\s*(?<version>(.*))\\s*\\;\\s*(?<correction>(.*))\\s*\\;\\s*\"(?<tresc>(.*))\"\\))");
                            Match regexQRMatch = regexQR.Match(val);
                            string mode = regexQRMatch.Groups["mode"].Value;
                            QRCodeEncoder.ENCODE_MODE qrMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                            switch(mode)
                            {
                                case "B":
                                qrMode = QRCodeEncoder.ENCODE_MODE.BYTE; break;
                                case "A":
                                qrMode = QRCodeEncoder.ENCODE_MODE.ALPHA_NUMERIC; break;
                                case "N":
                                qrMode = QRCodeEncoder.ENCODE_MODE.NUMERIC; break;
                            }
                            string correction = regexQRMatch.Groups["correction"].Value;
                            QRCodeEncoder.ERROR_CORRECTION qrCorrection = QRCodeEncoder.ERROR_CORRECTION.M;
                            switch(correction)
                            {
                                case "H":
                                qrCorrection = QRCodeEncoder.ERROR_CORRECTION.H; break;
                                case "L":
                                qrCorrection = QRCodeEncoder.ERROR_CORRECTION.L; break;
                                case "M":
                                qrCorrection = QRCodeEncoder.ERROR_CORRECTION.M; break;
                                case "Q":
                                qrCorrection = QRCodeEncoder.ERROR_CORRECTION.Q; break;
                            }
                            string tresc = regexQRMatch.Groups["tresc"].Value;
                            ThoughtWorks.QRCode.Codec.QRCodeEncoder encoder = new QRCodeEncoder();
                            encoder.QRCodeEncodeMode = qrMode;
                            encoder.QRCodeScale = ParserHelper.ParseIntIn(regexQRMatch.Groups["scale"].Value);
                            encoder.QRCodeVersion = ParserHelper.ParseIntIn(regexQRMatch.Groups["version"].Value);
                            encoder.QRCodeErrorCorrect = qrCorrection;
                            // The content is encoded as UTF-8 and drawn at x,y without resizing,
                            // so its printed size comes from the scale and version settings.
                            System.Drawing.Image img = encoder.Encode(tresc, Encoding.UTF8);
                            Graphics g = graph.GetGraphics();
                            g.DrawImage(img, new PointF(ParserHelper.ParseFloatIn(regexQRMatch.Groups["x"].Value), ParserHelper.ParseFloatIn(regexQRMatch.Groups["y"].Value)));
                            g.Flush();
                        }
                        break;
                    case "ZBRGDIDrawBarCode":
                        {
                            // The arguments are
                            // x;y;rotation;barcodeType;barWidthRatio;barcodeMultiplier;barcodeHeight;textUnder;"data".
                            // Each is passed to DrawBarcode as parsed, with the data as ASCII
                            // bytes.
                            Regex regexBarCodeGDIBarCode = new Regex("(\\((?<x>(.*))\\s*\\;\\s*(?<y>(.*))\\s*\\;\\s*(?<rotation>(.*))\\s*\\;\\s*(?<barcodeType>(.*))\\s*\\;\\s*(?<barWidthRatio>(.*))\\s*\\;\\s*(?<barcodeMultiplier>(.*))\\s*\\;\\s*(?<barcodeHeight>(.*))\\s*\\;\\s*(?<textUnder>(.*))\\s*\\;\\s*\"(?<barcodeData>(.*))\"\\s*\\))");
                            Match regexBarCodeGDIBarCodeMatch = regexBarCodeGDIBarCode.Match(val);
                            _lastresult = graph.DrawBarcode(ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["x"].Value), 
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["y"].Value), 
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["rotation"].Value),
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["barcodeType"].Value), 
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["barWidthRatio"].Value), 
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["barcodeMultiplier"].Value),
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["barcodeHeight"].Value), 
                                                            ParserHelper.ParseIntIn(regexBarCodeGDIBarCodeMatch.Groups["textUnder"].Value),
                                                            ParserHelper.StringToASCIIByte(regexBarCodeGDIBarCodeMatch.Groups["barcodeData"].Value), 
                                                            out this._error
                                                           );
                            if(_lastresult != 1 || this._error > 0)
                            {
                                graph.CloseGraphics(out this._error);
                                return false;
                            }
                        }
                        break;
                    case "ZBRGDIDrawLine":
                        {
                            // The arguments are x1;y1;x2;y2;color;thickness, and thickness is
                            // parsed as a float.
                            Regex regexGDILine = new Regex("(\\((?<x1>(.*))\\s*\\;\\s*(?<y1>(.*))\\s*\\;\\s*(?<x2>(.*))\\s*\\;\\s*(?<y2>(.*))\\s*\\;\\s*(?<color>(.*))\\s*\\;\\s*(?<thickness>(.*))\\))");
                            Match regexGDILineMatch = regexGDILine.Match(val);
                            _lastresult = graph.DrawLine(ParserHelper.ParseIntIn(regexGDILineMatch.Groups["x1"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDILineMatch.Groups["y1"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDILineMatch.Groups["x2"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDILineMatch.Groups["y2"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDILineMatch.Groups["color"].Value), 
                                                         ParserHelper.ParseFloatIn(regexGDILineMatch.Groups["thickness"].Value), 
                                                         out this._error);
                            if(_lastresult != 1 || this._error > 0)
                            {
                                graph.CloseGraphics(out this._error);
                                return false;
                            }
                        }
                        break;
                    case "ZBRGDIDrawRectangle":
                        {
                            // The arguments are x;y;width;height;thickness;color; here thickness
                            // comes before color, the reverse of ZBRGDIDrawLine.
                            Regex regexGDIRect = new Regex("(\\((?<x>(.*))\\s*\\;\\s*(?<y>(.*))\\s*\\;\\s*(?<width>(.*))\\s*\\;\\s*(?<heigth>(.*))\\s*\\;\\s*(?<thickness>(.*))\\s*\\;\\s*(?<color>(.*))\\))");
                            Match regexGDIRectMatch = regexGDIRect.Match(val);
                            _lastresult = graph.DrawRect(ParserHelper.ParseIntIn(regexGDIRectMatch.Groups["x"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDIRectMatch.Groups["y"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDIRectMatch.Groups["width"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDIRectMatch.Groups["heigth"].Value), 
                                                         ParserHelper.ParseFloatIn(regexGDIRectMatch.Groups["thickness"].Value), 
                                                         ParserHelper.ParseIntIn(regexGDIRectMatch.Groups["color"].Value), 
                                                         out this._error);
                            if(_lastresult != 1 || this._error > 0)
                            {
                                graph.CloseGraphics(out this._error);
                                return false;
                            }
                        }
                        break;
                    // Writes the content to the card chip in 4-byte pages; the arguments are
                    // page_number;"content".
                    case "RFID_UL":
                        {
                            Match regexRFIDMatch = null;

                            // For an Ethernet printer, the network reader at _IP is looked up and
                            // connected only once per run; a failure here throws instead of
                            // returning false.
                            if (this._Ethernet && !ethreaderConnected)
                            {
                                nsSCEncodeAppFrameWork.ZSCEncodeAP SCEncodeAppClss = new nsSCEncodeAppFrameWork.ZSCEncodeAP();

                                string ReaderList = "";
                                string LastError = "";
                                if (!SCEncodeAppClss.GetSmartCardReaderNames(new string[] { this._IP }, ref this._readerName, ref ReaderList, ref this._readerId, ref LastError))
                                    throw new Exception("Błąd odczytu czytnika RFID :" + LastError);
                                if (!SCEncodeAppClss.ConnectToReader(new string[] { this._IP }, false, ref LastError))
                                    throw new Exception("Błąd połączenia do czytnika RFID :" + LastError);
                                ethreaderConnected = true;
                            }
                            
                            Regex regexRFID = new Regex("(\\((?<page_number>(.*))\\s*\\;\\s*\"(?<tresc>(.*))\"\\))");
                            regexRFIDMatch = regexRFID.Match(val);
                            
                            // A StartSmartCard result of 0 abandons the ticket.
                            if (_printer.StartSmartCard(out this._error) == 0)
                            {
                                graph.CloseGraphics(out this._error);
                                return false;
                            }                              
                            try
                            {
                                PCSC.PCSC_CardNative pc = new PCSC_CardNative();
                                // Connects over PC/SC to the reader named here, in shared mode
                                // with either the T=0 or T=1 protocol.
                                pc.Connect("Identive SDI010 Contactless Reader 0",SHARE.Shared,PROTOCOL.T0orT1);

                                string ATRString = pc.GetAttribute(SCARD_ATTR_VALUE.ATR_STRING);

                                byte[] tresc = ParserHelper.StringToASCIIByte(regexRFIDMatch.Groups["tresc"].Value);
                                byte pageNumber = (byte)ParserHelper.ParseIntIn(regexRFIDMatch.Groups["page_number"].Value);

                                // Sends one APDU per full 4-byte block, each to the next page.
                                // Page 4 with 10 content bytes writes pages 4 and 5, and the last
                                // 2 bytes are not sent.
                                for(int i = 0;i<tresc.Length/4;++i)
                                {
                                    
                                    APDUCommand apdu = new APDUCommand(0xFF, 0xD6, 0, (byte)(pageNumber + i), new[] { tresc[i * 4], tresc[i * 4 + 1], tresc[i * 4 + 2], tresc[i * 4 + 3] }, 4);

                                    var response = pc.Transmit(apdu);

                                    // Any status other than 90 00 throws. The catch below treats
                                    // it like every other error in this block: it calls
                                    // EndSmartCard and CloseGraphics, then returns false.
                                    if (response.SW1 != 0x90 || response.SW2 != 0x00)
                                    {
                                        throw new Exception("Błąd kodowania karty RFID - błędna odpowiedź na transmit SW2=" + response.SW2);
                                    } 
                                }
                                pc.Disconnect(DISCONNECT.Leave);
                            }
                            catch (Exception)
                            {
                                _printer.EndSmartCard(out this._error);
                                graph.CloseGraphics(out this._error);
                                return false;
                            }

                            // EndSmartCard also runs on the success path, and a failure there
                            // abandons the ticket as well.
                            if (_printer.EndSmartCard(out this._error) == 0)
                            {
                                graph.CloseGraphics(out this._error);
                                return false;
                            }

                        }
                        break;
                }
            }

            // PrintGraphics and CloseGraphics must both succeed for the ticket to count as
            // printed.
            _lastresult = graph.PrintGraphics(out this._error);
            // A failed print still closes the graphics before returning false.
            if (_lastresult != 1 || this._error > 0)
            {
                graph.CloseGraphics(out this._error);
                return false;
            }
            
            _lastresult = graph.CloseGraphics(out this._error);
            if (_lastresult != 1 || this._error > 0)
                return false;

            return true;
        }
        

        


    }
}
