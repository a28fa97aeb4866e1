/*
 * Draws tickets with GDI+ instead of sending raw text. ParseTicket turns each buffered ticket into
 * a command script, which is split on BREAKPAGE() into Page entries queued in Pages. A
 * PrintDocument then raises PrintPage, and toPrinter takes entries from the front of Pages and
 * draws their commands in millimetres. Entries are stacked down one sheet, each moving Y by its
 * SIZE height, until the sheet is full or NEWPAGE is seen; HasMorePages then asks for another
 * sheet. With DrukujJakoOsobneZadania each ticket gets its own Pages list and its own
 * PrintDocument, so it becomes its own spool job.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Management;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    /// <summary>
    /// Holds one BREAKPAGE()-separated chunk of commands with its source ticket, so IMG commands
    /// can fetch that ticket's system images.
    /// </summary>
    class Page
    {
        public string Data { get; set; }
        public IPrintableTicket Ticket { get; set; }
    }

    /// <summary>
    /// Shares Pages and the static fonts with its PrintPage handler; PrintTickets fills Pages
    /// before each Print call and toPrinter empties it.
    /// </summary>
    public class WindowsTicketPrinter : BaseTicketPrinter, ISystemPrinter, IPrinter
    {

        /// <summary>
        /// Same WMI lookup as TicketPrinterRAW.CheckOnline: true only for a matching name, ignoring
        /// case, that is not marked WorkOffline.
        /// </summary>
        public bool CheckOnline()
        {
            ManagementScope scope = new ManagementScope("\\root\\cimv2");
            scope.Connect();
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Printer");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

            foreach (ManagementObject printer in searcher.Get())
            {
                if (printer["Name"].ToString().ToLower().Equals(this.Name.ToLower()))
                {
                    if (printer["WorkOffline"].ToString().ToLower().Equals("true"))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        public bool IsInstaled()
        {
            return BaseTicketPrinter.IsInstaled(name);
        }
        private int wzorzecalternatywny = 0;
        /// <summary>
        /// Static, so every instance shares it; each Page starts with this font before its commands
        /// run.
        /// </summary>
        static System.Drawing.Font defaultFont = new System.Drawing.Font("Times New Roman", 10);
        /// <summary>
        /// Set by SETUSERFONT and SETDEFAULTFONT and reset at the start of each Page. TEXT takes
        /// only its FontFamily; the size comes from the command.
        /// </summary>
        static System.Drawing.Font currentFont = null;


        /// <summary>
        /// Queue read by toPrinter from index 0; each drawn entry is removed, so an entry left at
        /// the front when a sheet ends is drawn on the next sheet.
        /// </summary>
        List<Page> Pages { get; set; } = new List<Page>();

        public override bool PrintTickets(int wzorzecalternatywny, Dictionary<string, string> additionaData = null)
        {
            this.wzorzecalternatywny = wzorzecalternatywny;
            // Nothing buffered counts as success and no document is created.
            if (printBuffer == null || printBuffer.Count == 0)
            {
                return true;
            }




            // One spool job: every ticket's pages go into a single Pages list before one Print
            // call.
            if (!DrukujJakoOsobneZadania)
            {
                Pages = new List<Page>();
                foreach (IPrintableTicket t in printBuffer)
                {
                    // Empty chunks are dropped, so "ABREAKPAGE()" gives one Page "A" and
                    // "ABREAKPAGE()B" gives two.
                    foreach (string page in ParseTicket(t, this.wzorzecalternatywny, null, additionaData).Split(new string[] { "BREAKPAGE()" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Pages.Add(new Page() { Data = page, Ticket = t
                        });
                    }
                }











                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                pd.PrintController = new System.Drawing.Printing.StandardPrintController();
                // Print raises this handler again for as long as it sets HasMorePages to true.
                pd.PrintPage += toPrinter;
                pd.PrinterSettings.PrinterName = this.Name;
                pd.DocumentName = "iKSORIS - bilety";

                // Margins are set on the document's DefaultPageSettings after it takes the printer
                // defaults, so the document keeps them.
                pd.DefaultPageSettings = pd.PrinterSettings.DefaultPageSettings;
                // A HardMarginX of 0 means the printer reports no unprintable border, so margins
                // are 0; otherwise they are 17 hundredths of an inch on each side.
                if (pd.DefaultPageSettings.HardMarginX == 0)
                    pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
                else
                    pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(17, 17, 17, 17);
                // Puts the drawing origin at the margin corner, so command coordinates count from
                // the margins.
                pd.OriginAtMargins = true;
                // Print runs all PrintPage events before it returns, so Pages is empty afterwards
                // unless the handler threw.
                pd.Print();

                // Reports success whenever Print returns; drawing errors surface as exceptions
                // instead.
                return true;
            }
            else
            {
                // Separate jobs: Pages is rebuilt for each ticket, and that ticket is fully
                // printed before the next one is parsed.
                foreach (IPrintableTicket t in printBuffer)
                {
                    Pages = new List<Page>();
                    foreach (string page in ParseTicket(t, this.wzorzecalternatywny, null, additionaData).Split(new string[] { "BREAKPAGE()" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        Pages.Add(new Page()
                        {
                            Data = page,
                            Ticket = t
                        });
                    }

                    System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                    pd.PrintController = new System.Drawing.Printing.StandardPrintController();
                    pd.PrintPage += toPrinter;
                    pd.PrinterSettings.PrinterName = this.Name;
                    pd.DocumentName = "iKSORIS - bilety";
                    // Same margin rules as the single-job branch, applied to each ticket's
                    // document.
                    pd.DefaultPageSettings = pd.PrinterSettings.DefaultPageSettings;
                    if (pd.DefaultPageSettings.HardMarginX == 0)
                        pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
                    else
                        pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(17, 17, 17, 17);
                    pd.OriginAtMargins = true;
                    pd.Print();
                }
                return true;
            }
        }
        /// <summary>
        /// PrintPage handler that draws as many Page entries as fit on one sheet. It returns with
        /// HasMorePages set when another sheet is needed. When Pages runs out, HasMorePages stays
        /// false and the job ends.
        /// </summary>
        private void toPrinter(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            try
            {
                System.Drawing.Graphics graph = e.Graphics;
                // Coordinates, sizes and pen widths in the commands are read in millimetres from
                // here on.
                graph.PageUnit = System.Drawing.GraphicsUnit.Millimeter;

                // Used only by the BARCODE command, which always draws black.
                System.Drawing.Brush blackBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

                // X stays 0. Y is the top of the current Page on this sheet. It is local, so every
                // new sheet starts at 0.
                float X = 0;
                float Y = 0;

                // Set only by SIZE and kept across Page entries on the same sheet, so a Page
                // without SIZE reuses the previous height.
                float PaperWidth = 0;
                float PaperHeight = 0;
                while (Pages.Count > 0)
                {
                    Page page = Pages[0];
                    string content = page.Data;
                    IPrintableTicket ticket = page.Ticket;

                    // Font changes never leak from one Page into the next.
                    currentFont = defaultFont;

                    // typ is the word just before '(' and val keeps the parentheses. Without
                    // Singleline mode, .* stops at a line end, so each command must sit on its own
                    // line. For "SIZE(50;30)", typ is "SIZE" and val is "(50;30)"; that is why
                    // every sub-pattern below starts with \(.
                    const string comandPattern = @"(?<typ>(\w*))(?<val>\((.*)\))";
                    Regex comandRegEx = new Regex(comandPattern);

                    MatchCollection commands = comandRegEx.Matches(content);
                    // Set by a NEWPAGE() command and checked only after the whole Page is drawn.
                    bool NEWPAGE = false;
                    foreach (Match c in commands)
                    {
                        string typ = c.Groups["typ"].Value;
                        string val = c.Groups["val"].Value;

                        switch (typ)
                        {
                            case "NEWPAGE":
                                NEWPAGE = true;
                                break;

                            case "SIZE":
                                // "(50;30)" gives a width of 50 and a height of 30. TryParse uses
                                // the current culture, and a value that does not parse gives 0.
                                string sizePattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\))";
                                Regex sizeRegEx = new Regex(sizePattern);
                                Match size = sizeRegEx.Match(val);
                                string newWidth = size.Groups["x"].Value;
                                PaperWidth = 0;
                                float.TryParse(newWidth, out PaperWidth);
                                string newHeight = size.Groups["y"].Value;
                                PaperHeight = 0;
                                float.TryParse(newHeight, out PaperHeight);

                                break;
                            // If this Page would run past the bottom of the sheet but would fit on
                            // an empty one, the handler stops and asks for a new sheet. The Page
                            // stays at Pages[0] and is redrawn from its first command, so anything
                            // drawn before CHECKSIZE is drawn twice. For example, with a 297 mm
                            // sheet, Y = 200 and a height of 100, the sum of 300 exceeds 297 and
                            // the Page moves to the next sheet. At Y = 0 this cannot trigger for a
                            // Page that fits, so it never loops.
                            case "CHECKSIZE":

                                if (Y + PaperHeight > graph.VisibleClipBounds.Height)
                                {
                                    if (PaperHeight < graph.VisibleClipBounds.Height)
                                    {
                                        e.HasMorePages = true;
                                        return;
                                    }
                                }

                                break;

                            case "TEXT":
                                // Seven ';'-separated fields, the last two quoted, such as
                                // (5;10;8;0;b;"FF0000";"Text"): position, size, rotation in
                                // degrees, style letter, hex colour without '#', and the text.
                                string textPattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\s*\;\s*(?<size>(.*))\s*\;\s*(?<rotacja>(.*))\s*\;\s*(?<styl>(.*))\s*\;\s*""(?<kolor>(.*))""\s*;\s*""(?<tresc>(.*))""\))";
                                Regex textRegEx = new Regex(textPattern);
                                Match text = textRegEx.Match(val);
                                string x = text.Groups["x"].Value;
                                float TextX = 0;
                                float.TryParse(x, out TextX);
                                string y = text.Groups["y"].Value;
                                float TextY = 0;
                                float.TryParse(y, out TextY);
                                string textsize = text.Groups["size"].Value;
                                float TextSize = 0;
                                float.TryParse(textsize, out TextSize);
                                string rotacja = text.Groups["rotacja"].Value;
                                float TextRotacja = 0;
                                float.TryParse(rotacja, out TextRotacja);
                                string styl = text.Groups["styl"].Value;
                                string kolor = text.Groups["kolor"].Value;
                                // An empty colour means black.
                                if (kolor == "")
                                    kolor = "000000";
                                string tresc = text.Groups["tresc"].Value;

                                // Only one style letter applies; any other value, including an
                                // empty one, gives Regular.
                                System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
                                if (styl == "i") fs = System.Drawing.FontStyle.Italic;
                                else if (styl == "b") fs = System.Drawing.FontStyle.Bold;
                                else if (styl == "u") fs = System.Drawing.FontStyle.Underline;
                                else if (styl == "n") fs = System.Drawing.FontStyle.Regular;
                                else if (styl == "s") fs = System.Drawing.FontStyle.Strikeout;

                                // Size is in millimetres because PageUnit is Millimeter; a size of
                                // 0 or less makes Font throw, which the outer catch reports to the
                                // caller of PrintTickets as a TicketPrinterException.
                                System.Drawing.Font f = new System.Drawing.Font(currentFont.FontFamily, TextSize, fs);
                                System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();

                                // Translating first makes the rotation turn about the text's
                                // anchor. The reverse steps afterwards restore the origin for
                                // later commands.
                                graph.TranslateTransform(X + TextX, Y + TextY);
                                graph.RotateTransform(TextRotacja);
                                // A colour string that FromHtml cannot read throws, and the outer
                                // catch turns that into a TicketPrinterException.
                                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromHtml("#" + kolor)))
                                {
                                    graph.DrawString(tresc, f, brush, 0, 0, stringFormat);
                                }
                                graph.RotateTransform(-TextRotacja);
                                graph.TranslateTransform(-(X + TextX), -(Y + TextY));
                                break;

                            case "IMG":
                                // Five fields: position, drawn width and height in millimetres,
                                // and a quoted file path or a "[IMAGE_n]" reference.
                                string imgPattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\s*\;\s*(?<w>(.*))\s*\;\s*(?<h>(.*))\s*\;\s*""(?<path>(.*))""\))";
                                Regex imgRegEx = new Regex(imgPattern);
                                Match img = imgRegEx.Match(val);
                                string imgx = img.Groups["x"].Value;
                                float ImgX = 0;
                                float.TryParse(imgx, out ImgX);
                                string imgy = img.Groups["y"].Value;
                                float ImgY = 0;
                                float.TryParse(imgy, out ImgY);
                                string imgw = img.Groups["w"].Value;
                                float ImgWidth = 0;
                                float.TryParse(imgw, out ImgWidth);
                                string imgh = img.Groups["h"].Value;
                                float ImgHeight = 0;
                                float.TryParse(imgh, out ImgHeight);
                                string path = img.Groups["path"].Value;

                                System.Drawing.Bitmap bitmap = null;

                                // "[IMAGE_3]" gives image 3 from the ticket itself; 0, negative or
                                // non-numeric numbers leave the image out.
                                if (path.StartsWith("[IMAGE_") && path.EndsWith("]"))
                                {
                                    string temp = path.Replace("[IMAGE_", "").Replace("]", "");
                                    int imgNo = 0;
                                    int.TryParse(temp, out imgNo);
                                    if (imgNo > 0)
                                    {
                                        bitmap = ticket.GetSystemImage(imgNo);
                                    }
                                }
                                else
                                {
                                    // A file that cannot be loaded is skipped without an error.
                                    try
                                    {
                                        bitmap = new System.Drawing.Bitmap(path);
                                    }
                                    catch
                                    {

                                    }
                                }

                                // Leaves only the switch, so the remaining commands of the Page
                                // still run.
                                if (bitmap == null) break;

                                graph.TranslateTransform(X + ImgX, Y + ImgY);
                                // The bitmap is stretched to the given width and height; its own
                                // pixel size does not matter.
                                graph.DrawImage(bitmap, 0, 0, ImgWidth, ImgHeight);
                                graph.TranslateTransform(-(X + ImgX), -(Y + ImgY));
                                break;

                            case "QR":
                                // Seven fields: position, mode letter, module scale, version,
                                // error-correction letter and the quoted content.
                                string qrPattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\s*\;\s*(?<mode>(.*))\s*\;\s*(?<scale>(.*))\s*\;\s*(?<version>(.*))\s*\;\s*(?<correction>(.*))\s*\;\s*""(?<tresc>(.*))""\))";
                                Regex qrRegEx = new Regex(qrPattern);
                                Match qr = qrRegEx.Match(val);
                                string qrx = qr.Groups["x"].Value; float QrX = 0; float.TryParse(qrx, out QrX);
                                string qry = qr.Groups["y"].Value; float QrY = 0; float.TryParse(qry, out QrY);

                                string qrMode = qr.Groups["mode"].Value;
                                // Mode B, A or N picks the encoding; any other letter keeps BYTE.
                                ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE encodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
                                switch (qrMode)
                                {
                                    case "B": encodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE; break;
                                    case "A": encodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.ALPHA_NUMERIC; break;
                                    case "N": encodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.NUMERIC; break;
                                }

                                string qrScale = qr.Groups["scale"].Value;
                                // Scale and version become 0 when they do not parse, and are
                                // passed to the encoder as they are.
                                int cellSize = 0;
                                int.TryParse(qrScale, out cellSize);


                                string qrVersion = qr.Groups["version"].Value;
                                int qrCodeVersion = 0;
                                int.TryParse(qrVersion, out qrCodeVersion);



                                string qrCorection = qr.Groups["correction"].Value;
                                // Correction H, L, M or Q; any other letter keeps M.
                                var correction = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
                                switch (qrCorection)
                                {
                                    case "H": correction = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.H; break;
                                    case "L": correction = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.L; break;
                                    case "M": correction = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M; break;
                                    case "Q": correction = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.Q; break;


                                }
                                string qrContent = qr.Groups["tresc"].Value;

                                graph.TranslateTransform(X + QrX, Y + QrY);


                                ThoughtWorks.QRCode.Codec.QRCodeEncoder qr2 = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();

                                qr2.QRCodeEncodeMode = encodeMode;
                                qr2.QRCodeScale = cellSize;
                                qr2.QRCodeVersion = qrCodeVersion;
                                qr2.QRCodeErrorCorrect = correction;
                                // Content is encoded as UTF-8 before the QR symbol is built.
                                System.Drawing.Image image = qr2.Encode(qrContent
, System.Text.Encoding.UTF8);



                                // Drawn unrotated at the image's own size, which GDI+ derives from
                                // the image resolution rather than from a millimetre size.
                                graph.DrawImage(image, new System.Drawing.PointF(0.0F, 0.0F));

                                graph.TranslateTransform(-(X + QrX), -(Y + QrY));
                                break;

                            case "BARCODE":
                                // Font-based barcode. Fields are position, font size, rotation, a
                                // type of 39 or 128, and the quoted content; the content is drawn
                                // as text in a barcode font.
                                string barcodePattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\s*\;\s*(?<size>(.*))\s*\;\s*(?<rotacja>(.*))\s*\;\s*(?<typ>(.*))\s*\;\s*""(?<tresc>(.*))""\s*\))";
                                Regex barcodeRegEx = new Regex(barcodePattern);
                                Match barcode = barcodeRegEx.Match(val);
                                string barcodex = barcode.Groups["x"].Value;
                                float BarcodeX = 0;
                                float.TryParse(barcodex, out BarcodeX);
                                string barcodey = barcode.Groups["y"].Value;
                                float BarcodeY = 0;
                                float.TryParse(barcodey, out BarcodeY);
                                string barcodesize = barcode.Groups["size"].Value;
                                float BarcodeSize = 0;
                                float.TryParse(barcodesize, out BarcodeSize);
                                string barcoderotacja = barcode.Groups["rotacja"].Value;
                                float BarcodeRotacja = 0;
                                float.TryParse(barcoderotacja, out BarcodeRotacja);
                                string barcodetyp = barcode.Groups["typ"].Value;
                                string barcodetresc = barcode.Groups["tresc"].Value;

                                // Any type other than "39" or "128" draws with the Code 39 font at
                                // size 18, ignoring the size field. If a barcode font is not
                                // installed, GDI+ substitutes another family and the output is
                                // plain text.
                                System.Drawing.Font f2 = new System.Drawing.Font("3 of 9 Barcode", 18, System.Drawing.FontStyle.Regular);
                                if (barcodetyp == "39")
                                    f2 = new System.Drawing.Font("3 of 9 Barcode", BarcodeSize, System.Drawing.FontStyle.Regular);
                                if (barcodetyp == "128")
                                    f2 = new System.Drawing.Font("Code 128", BarcodeSize, System.Drawing.FontStyle.Regular);

                                System.Drawing.StringFormat stringFormat2 = new System.Drawing.StringFormat();

                                graph.TranslateTransform(X + BarcodeX, Y + BarcodeY);
                                graph.RotateTransform(BarcodeRotacja);
                                graph.DrawString(barcodetresc, f2, blackBrush, 0, 0, stringFormat2);
                                graph.RotateTransform(-BarcodeRotacja);

                                graph.TranslateTransform(-(X + BarcodeX), -(Y + BarcodeY));
                                break;

                            case "BARCODE2":
                                // Image-based Code 128 barcode with fields for position, module
                                // width, height, rotation and quoted content.
                                string barcode2Pattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\s*\;\s*(?<width>(.*))\s*\;\s*(?<height>(.*))\s*\;\s*(?<rotacja>(.*))\s*\;\s*""(?<tresc>(.*))""\s*\))";
                                Regex barcode2RegEx = new Regex(barcode2Pattern);
                                Match barcode2 = barcode2RegEx.Match(val);
                                string barcode2x = barcode2.Groups["x"].Value;
                                float Barcode2X = 0;
                                float.TryParse(barcode2x, out Barcode2X);
                                string barcode2y = barcode2.Groups["y"].Value;
                                float Barcode2Y = 0;
                                float.TryParse(barcode2y, out Barcode2Y);
                                string barcode2width = barcode2.Groups["width"].Value;
                                int Barcode2Width = 0;
                                int.TryParse(barcode2width, out Barcode2Width);
                                string barcode2height = barcode2.Groups["height"].Value;
                                float Barcode2Height = 0;
                                float.TryParse(barcode2height, out Barcode2Height);
                                string barcode2rotacja = barcode2.Groups["rotacja"].Value;
                                int Barcode2Rotacja = 0;
                                int.TryParse(barcode2rotacja, out Barcode2Rotacja);
                                string barcode2typ = barcode2.Groups["typ"].Value;
                                string barcode2tresc = barcode2.Groups["tresc"].Value;

                                System.Drawing.StringFormat stringFormat3 = new System.Drawing.StringFormat();

                                graph.TranslateTransform(X + Barcode2X, Y + Barcode2Y);

                                // Encoding or drawing failures, for example content Code 128
                                // cannot carry, just leave the barcode out. The closing translate
                                // sits outside the try so the transform stays balanced.
                                try
                                {

                                    BarcodeLib.Barcode b = new BarcodeLib.Barcode();
                                    b.Encode(BarcodeLib.TYPE.CODE128, barcode2tresc);

                                    // The image width is the module width times the number of
                                    // encoded modules. A module width of 2 with 35 modules gives a
                                    // 70-pixel image.
                                    int w = Barcode2Width * b.EncodedValue.Length;

                                    System.Drawing.Image imgBarcode = BarcodeLib.Barcode.DoEncode(BarcodeLib.TYPE.CODE128, barcode2tresc, false, System.Drawing.Color.Black, System.Drawing.Color.White, w, (int)Barcode2Height);
                                    // The image itself is rotated, not the graphics, so its
                                    // top-left corner stays at the anchor. Only 90, 180 and 270
                                    // rotate; other values draw unrotated.
                                    switch (Barcode2Rotacja)
                                    {
                                        case 90:
                                            imgBarcode.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                                            break;
                                        case 180:
                                            imgBarcode.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                                            break;
                                        case 270:
                                            imgBarcode.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                                            break;
                                    }
                                    graph.DrawImage(imgBarcode, new System.Drawing.Point(0, 0));
                                }
                                catch
                                {

                                }

                                graph.TranslateTransform(-(X + Barcode2X), -(Y + Barcode2Y));
                                break;

                            case "LINE":
                                // Two end points and a pen width.
                                string linePattern = @"(\((?<x1>(.*))\s*\;\s*(?<y1>(.*))\s*\;\s*(?<x2>(.*))\s*\;\s*(?<y2>(.*))\s*\;\s*(?<width>(.*))\))";
                                Regex lineRegEx = new Regex(linePattern);
                                Match line = lineRegEx.Match(val);
                                string linex1 = line.Groups["x1"].Value;
                                float LineX1 = 0;
                                float.TryParse(linex1, out LineX1);
                                string liney1 = line.Groups["y1"].Value;
                                float LineY1 = 0;
                                float.TryParse(liney1, out LineY1);
                                string linex2 = line.Groups["x2"].Value;
                                float LineX2 = 0;
                                float.TryParse(linex2, out LineX2);
                                string liney2 = line.Groups["y2"].Value;
                                float LineY2 = 0;
                                float.TryParse(liney2, out LineY2);
                                string linewidth = line.Groups["width"].Value;
                                float LineWidth = 1;
                                // TryParse overwrites the initial 1, so a width that does not
                                // parse gives 0, which GDI+ draws as a one-pixel line.
                                float.TryParse(linewidth, out LineWidth);

                                using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, LineWidth))
                                {
                                    graph.DrawLine(pen, new System.Drawing.PointF(X + LineX1, Y + LineY1), new System.Drawing.PointF(X + LineX2, Y + LineY2));
                                }
                                break;

                            case "RECT":
                                // Top-left corner, width and height, then border pen width; the
                                // border behaves like LINE's width when it does not parse.
                                string rectPattern = @"(\((?<x1>(.*))\s*\;\s*(?<y1>(.*))\s*\;\s*(?<w>(.*))\s*\;\s*(?<h>(.*))\s*\;\s*(?<width>(.*))\))";
                                Regex rectRegEx = new Regex(rectPattern);
                                Match rect = rectRegEx.Match(val);
                                string rectx = rect.Groups["x1"].Value;
                                float RectX = 0;
                                float.TryParse(rectx, out RectX);
                                string recty = rect.Groups["y1"].Value;
                                float RectY = 0;
                                float.TryParse(recty, out RectY);
                                string rectw = rect.Groups["w"].Value;
                                float RectWidth = 0;
                                float.TryParse(rectw, out RectWidth);
                                string recth = rect.Groups["h"].Value;
                                float RectHeight = 0;
                                float.TryParse(recth, out RectHeight);
                                string rectwidth = rect.Groups["width"].Value;
                                float RectBorder = 1;
                                float.TryParse(rectwidth, out RectBorder);

                                using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, RectBorder))
                                {
                                    graph.DrawRectangle(pen, X + RectX, Y + RectY, RectWidth, RectHeight);
                                }
                                break;

                            case "RECTFILL":
                                // Position, size and a quoted hex colour without '#'; the fill
                                // colour goes through FromHtml like TEXT's.
                                string rectfillPattern = @"(\((?<x>(.*))\s*\;\s*(?<y>(.*))\s*\;\s*(?<w>(.*))\s*\;\s*(?<h>(.*))\s*\;\s*""(?<kolor>(.*))""\s*\))";
                                Regex rectfillRegEx = new Regex(rectfillPattern);
                                Match rectfill = rectfillRegEx.Match(val);
                                string rectfillx = rectfill.Groups["x"].Value;
                                float RectFillX = 0;
                                float.TryParse(rectfillx, out RectFillX);
                                string rectfilly = rectfill.Groups["y"].Value;
                                float RectFillY = 0;
                                float.TryParse(rectfilly, out RectFillY);
                                string rectfillw = rectfill.Groups["w"].Value;
                                float RectFillWidth = 0;
                                float.TryParse(rectfillw, out RectFillWidth);
                                string rectfillh = rectfill.Groups["h"].Value;
                                float RectFillHeight = 0;
                                float.TryParse(rectfillh, out RectFillHeight);
                                string rectfillkolor = rectfill.Groups["kolor"].Value;

                                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromHtml("#" + rectfillkolor)))
                                {
                                    graph.FillRectangle(brush, X + RectFillX, Y + RectFillY, RectFillWidth, RectFillHeight);
                                }
                                break;

                            case "SETUSERFONT":
                                // The family name is quoted; the size of 10 only serves to resolve
                                // the family.
                                string fontPattern = @"(\(""(?<fontfamily>(.*))""\))";
                                Regex fontRegEx = new Regex(fontPattern);
                                string fontfamily = fontRegEx.Match(val).Groups["fontfamily"].Value;
                                currentFont = new System.Drawing.Font(fontfamily, 10);
                                // GDI+ silently substitutes a missing family, so a different Name
                                // means the requested font is not installed and the default is
                                // used. The comparison is case-sensitive.
                                if (currentFont.Name != fontfamily)
                                {
                                    currentFont = defaultFont;
                                }
                                break;

                            case "SETDEFAULTFONT":
                                currentFont = defaultFont;
                                break;
                        }
                    }

                    // Moves down by this Page's height so the next Page is stacked beneath it.
                    Y += PaperHeight;
                    Pages.RemoveAt(0);

                    // A new sheet is requested only when Pages remain. The Page just drawn is
                    // already removed, so a Page that overran the bottom is not redrawn. On a 297
                    // mm sheet with 100 mm pages and no CHECKSIZE, the third Page ends at Y = 300
                    // and the fourth starts a new sheet.
                    if (graph.VisibleClipBounds.Height < Y || NEWPAGE)
                    {
                        if (Pages.Count > 0)
                        {
                            e.HasMorePages = true;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any drawing error leaves PrintPage as this exception, which aborts Print and
                // reaches the caller of PrintTickets.
                throw new TicketPrinterException("Błąd podczas wydruku biletów.", "Błąd w toPrinter() Windows", "WindowsTicketPrinter", ex);
            }
        }

    }
}
