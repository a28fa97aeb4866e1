/*
 * Builds raw command streams for several ticket printers from the text that the base ParseTicket
 * returns. EpsonTicketPrinterRAW swaps <NAME> tokens for control codes or single bytes. It also
 * renders LPDocument objects (a title, wrapped text, CODE128 barcodes and QR codes) into one ESC
 * and GS command stream that ends with a feed and a cut. The Sato and DPL classes only replace
 * tokens with control characters. The TSC class escapes quotes while parsing, expands BITMAP lines
 * into inline 1-bit image data, and records any failed send in sendFailed, which PrintFunction
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using AlraRel.IKSORIS;
using AlraRel.Tools.Common;
using System.Drawing.Printing;




namespace AlraRel.IKSORIS.Printers.TicketPrinters
{

    /// <summary>
    /// Has two separate paths that share the constants below: template tickets go through
    /// ParseTicket and Podmien, and line-printer documents go through PrintLPDocument, getLineTexts
    /// and getLintWidth.
    /// </summary>
    public class EpsonTicketPrinterRAW : TicketPrinterRAW,LinePrinterInterface.ILinePrinter
    {
        private const string ESC = "\x1b"; //27
        private const string GS = "\x1d"; //29
        private const string LF = "\x0a"; //10
        private const string FF = "\x0c"; //12
        private const string FS = "\x1c"; //28
        private const string BACKSLASHDOUBLE = "\\";
        /// <summary>
        /// Font number sent with ESC M in PrintLPDocument and read by getLintWidth; no method here
        /// assigns it, so lines are 62 columns wide.
        /// </summary>
        int LinePrinterFont = 1;

        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            // Puts 437, the CP437 code page number, into CodePage before the base parse runs.
            this.CodePage = Encoding.GetEncoding("CP437").CodePage;
            string data = base.ParseTicket(ticket, wzorzecalternatywny, escapeFunc, additionaData);
            // Matches each run of word characters inside angle brackets, such as <ESC>, <27> or
            // <KOD1234>, and also the empty <>.
            Regex regEx = new Regex(@"((\<)(?<pole>(\w*))(\>))");            
            System.Text.RegularExpressions.MatchEvaluator evaluator = new System.Text.RegularExpressions.MatchEvaluator(Podmien);
            string parsedString = regEx.Replace(data, evaluator);            
            // Writes the result's CP437 bytes to the console as one unbroken hex string; ESC
            // followed by @ shows as 1B40.
            Console.WriteLine(BitConverter.ToString(Encoding.GetEncoding("CP437").GetBytes(parsedString)).Replace("-",""));
            return parsedString;
        }

        /// <summary>
        /// Gives the replacement for one token. A KOD prefix becomes code bytes, a named control
        /// token becomes its character, a number becomes one CP437 character, and anything else
        /// becomes its bare name. For example, &lt;KOD1234&gt; gives chars 12 and 34, &lt;27&gt;
        /// gives ESC, &lt;abc&gt; gives abc and &lt;&gt; gives an empty string.
        /// </summary>
        public string Podmien(Match m)
        {
            string pole = m.Groups["pole"].Value;
            if(pole.StartsWith("KOD"))
                return GetEpson128CodeBytes(pole.Substring(3));

            switch(pole)
            {               
                case "ESC":return ESC;
                case "GS": return GS;
                case "LF": return LF;
                case "FF": return FF;
                case "FS": return FS;
                case "\\": return BACKSLASHDOUBLE;
                case "0": return "\0";
                default: 
                    {
                        Console.WriteLine("PArse:"+pole);
                        int num = 0;
                        // The number is cast to byte, so in the default unchecked context only its
                        // low 8 bits survive: 300 becomes 44.
                        if(int.TryParse(pole,out num))
                        {                            
                            return Encoding.GetEncoding(437).GetString(new byte[]{(byte)num});
                        }
                    }
                    break;
            }
            
            // Reached for unknown names and non-numeric tokens; the angle brackets are dropped and
            // the name stays as plain text.
            return pole;            
        }

        /// <summary>
        /// Packs a digit string two characters at a time into one char per pair, the form that
        /// CODE128 code set C takes: '123456' gives chars 12, 34 and 56. A trailing odd digit is
        /// ignored ('12345' gives 12 and 34), and a pair that does not parse as a number is
        /// skipped.
        /// </summary>
        public static string GetEpson128CodeBytes(string kod)
        {
            string retV = "";
                                                    
            int tmp_value = 0;
            for (int i = 0; i+1 < kod.Length; i += 2)
            {
                if (Int32.TryParse(kod.Substring(i, 2), out tmp_value))
                {
                    retV += Convert.ToChar(tmp_value);
                }
            }
            return retV;

        }

        /// <summary>
        /// Writes the same pairs as bracket tokens, so '123456' becomes
        /// '&lt;12&gt;&lt;34&gt;&lt;56&gt;'; Podmien's numeric branch turns each such token into
        /// the same single character. A trailing odd character is dropped.
        /// </summary>
        public static string GetEpson128Code(string kod)
        {
            string retV = "";

            for (int i = 0; i+1 < kod.Length; i += 2)
            {
                retV += "<" + kod.Substring(i, 2) + ">";
            }
            return retV;
        }

        /// <summary>
        /// Builds the whole document into one StringBuilder and sends it as a single raw job; the
        /// return value is the result of SendStringToPrinter.
        /// </summary>
        public bool PrintLPDocument(LinePrinterInterface.LPDocument document)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(ESC + "@"); //RESET
            sb.AppendLine(ESC + "t" + Convert.ToChar(18));
            sb.AppendLine(ESC + "M" + Convert.ToChar(LinePrinterFont)); //Wybór czcionki, MODEL 1
            // The title is printed bold and centred. Bold is switched off before the line break,
            // and left alignment is restored only after it, so the centring covers the whole title
            // line.
            if (!string.IsNullOrEmpty(document.Title))
            {
                sb.Append(ESC + "E" + Convert.ToChar(1));   //Pogrubienie ON
                sb.Append(ESC + "a" + Convert.ToChar(1));
                sb.Append(document.Title);      //TITLE
                sb.Append(ESC + "E" + Convert.ToChar(0));
                sb.AppendLine();                //LF
                sb.Append(ESC + "a" + Convert.ToChar(0));
            }
            foreach (var line in document.Lines)
            {
                switch (line.Type)
                {
                    case LinePrinterInterface.LPLineType.EMPTY:
                        {
                            // A single space followed by a newline makes the printer advance by
                            // one blank line.
                            sb.AppendLine(@" ");
                            break;
                        }
                    case LinePrinterInterface.LPLineType.TEXT:
                        {
                            // getLineTexts already wraps the parts to the paper width and ends
                            // each line with a newline, so nothing more is appended here.
                            string lineText = getLineTexts(line);
                            sb.Append(lineText);
                            break;
                        }
                    case LinePrinterInterface.LPLineType.BARCODE:
                        {
                            // Only the first part is encoded, and a barcode line with no parts
                            // prints nothing.
                            if (line.Parts.Count > 0)
                            {
                                sb.Append(ESC + "a" + Convert.ToChar(1));
                                // Sets height 90 and module width 2, then uses GS k type 73 for
                                // CODE128. The length byte is the 2-byte "{C" prefix plus the
                                // number of code bytes.
                                string codeBytes = GetEpson128CodeBytes(line.Parts[0].Value);
                                // For the value '123456', codeBytes holds 3 chars, so the length
                                // byte is 5.
                                sb.Append(GS + "h" + Convert.ToChar(90) + GS + "w" + Convert.ToChar(2) + GS + "k" + Convert.ToChar(73) + Convert.ToChar(codeBytes.Length + 2) + "{C");
                                sb.Append(codeBytes);
                                sb.AppendLine(ESC + "a" + Convert.ToChar(0));
                            }
                            break;
                        }
                    case LinePrinterInterface.LPLineType.QR:
                        {
                            // As with barcodes, only the first part is used and an empty line is
                            // skipped. The symbol is set up by GS ( k commands with fixed
                            // parameters, then stored and printed. Each command carries a two-byte
                            // length with the low byte first.
                            if (line.Parts.Count > 0)
                            {
                                string content = line.Parts[0].Value;
                                sb.Append(ESC + "a" + Convert.ToChar(1));
                                sb.Append(GS + "(k" + Convert.ToChar(4) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(65) + Convert.ToChar(50) + Convert.ToChar(0));
                                sb.Append(GS + "(k" + Convert.ToChar(3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(67) + Convert.ToChar(5));
                                sb.Append(GS + "(k" + Convert.ToChar(3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(69) + Convert.ToChar(48));
                                // The store command's length counts the three fixed bytes after
                                // the length plus the content; 'ABC' gives 6 in the low byte and 0
                                // in the high byte.
                                sb.Append(GS + "(k" + Convert.ToChar(content.Length + 3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(80) + Convert.ToChar(48) + content);
                                sb.AppendLine(GS + "(k" + Convert.ToChar(3) + Convert.ToChar(0) + Convert.ToChar(49) + Convert.ToChar(81) + Convert.ToChar(48));
                                // Alignment returns to left after the symbol so that following
                                // lines are not centred.
                                sb.Append(ESC + "a" + Convert.ToChar(0));
                            }
                            break;
                        }
                }
            }

            // Every document ends with a four-line feed followed by the GS V cut command.
            sb.AppendLine(ESC + "d" + Convert.ToChar(4));
            sb.AppendLine(GS + "V" + Convert.ToChar(1));


            try
            {
                string stringToPrint = sb.ToString();
                // The job name is fixed and the target printer is Name. codePage comes from the
                // base class; ParseTicket sets it to 437 when it has run.
                return RawPrinterHelper.SendStringToPrinter("iKSORIS - bilety", Name, stringToPrint, this.codePage);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Word-wraps one LPLine into printed lines of at most lineSize visible characters. Two
        /// buffers grow side by side: tmp holds the printed text including the bold on and off
        /// codes, and textLine holds only the visible text and drives every width check. Each
        /// finished line is written with the left and right padding spaces around it.
        /// </summary>
        public string getLineTexts(LinePrinterInterface.LPLine lpline)
        {
            Console.Write("Parsowanie linii");
            StringBuilder sb = new StringBuilder();
            string tmp = "";
            string textLine = String.Empty;
            int lineSize = this.getLintWidth(lpline.FontSizeEffective, lpline.FontSizeTypeEffective, lpline.BoldEffective);
            // Example: 62 columns with PaddingLeft 2 and PaddingRight 2 leaves a lineSize of 58
            // for text.
            lineSize = lineSize - lpline.PaddingLeft - lpline.PaddingRight;
            string paddingLeft = "".PadLeft(lpline.PaddingLeft);
            string paddingRight = "".PadLeft(lpline.PaddingRight);
            foreach (var linePart in lpline.Parts)
            {
                // The bold code enters tmp before the wrap check below. When that check flushes,
                // the code ends the flushed line and stays in effect for this part on the next
                // line.
                if (linePart.BoldEffective)
                    tmp += ESC + "E" + Convert.ToChar(1);
                else
                    tmp += ESC + "E" + Convert.ToChar(0);
                // Parts on the same line are separated by one space, and textLine counts that
                // space too.
                if (textLine.Length > 0)
                {
                    tmp += " ";
                    textLine += " ";
                }
                // A part that would overflow a non-empty line starts a new one. With lineSize 58,
                // 'Total ' (6 characters) plus a 55-character part makes 61, so 'Total' is flushed
                // first.
                if (linePart.Value.Length + textLine.Length > lineSize && textLine.Length > 0)
                {
                    sb.AppendLine(paddingLeft + tmp + paddingRight);
                    textLine = String.Empty;
                    tmp = String.Empty;
                }
                // Each slice that StringExtension.SplitByLen returns for lineSize is placed in
                // turn.
                foreach(var slice in StringExtension.SplitByLen(linePart.Value, lineSize))
                {
                    if(textLine.Length > 0 && textLine.Last() != ' ')
                    {
                        textLine += " ";
                        tmp += " ";
                    }
                    // This check uses the whole part's length, not the slice's. So once one slice
                    // of a part longer than lineSize is on the line, every further slice of that
                    // part starts a new line.
                    if (linePart.Value.Length + textLine.Length > lineSize && textLine.Length > 0)
                    {
                        sb.AppendLine(paddingLeft + tmp + paddingRight);
                        textLine = String.Empty;
                        tmp = String.Empty;
                    }
                    // Alignment is set per part. LEFT and DEFAULT append the slice as it is.
                    // CENTER and RIGHT pad it to the width still free on the line; both statements
                    // see the same textLine length, because tmp is updated first.
                    switch (linePart.AlignEffective)
                    {
                        case LinePrinterInterface.LPAlignment.DEFAULT:
                        case LinePrinterInterface.LPAlignment.LEFT:
                            {                                
                                tmp += slice;
                                textLine += slice;
                                break;
                            }
                        case LinePrinterInterface.LPAlignment.CENTER:
                            {                                
                                tmp += StringExtension.PadBoth(slice, lineSize - textLine.Length);
                                textLine += StringExtension.PadBoth(slice, lineSize - textLine.Length);
                                break;
                            }
                        case LinePrinterInterface.LPAlignment.RIGHT:
                            {                                
                                // Example: with lineSize 58 and 'Total ' already on the line, 52
                                // remain, so '12.50' is padded to 52 and the line ends exactly at
                                // column 58.
                                tmp += slice.PadLeft(lineSize - textLine.Length);
                                textLine += slice.PadLeft(lineSize - textLine.Length);
                                break;
                            }
                    }
                }
                
            }
            // Flushes the last, partly filled line; a line with no parts yields an empty string.
            if (textLine.Length > 0)
            {
                sb.AppendLine(paddingLeft + tmp + paddingRight);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Ignores all three parameters; the width depends only on LinePrinterFont, with 62 columns
        /// for font 1 and 48 for any other font.
        /// </summary>
        public int getLintWidth(int fontSize = 12, LinePrinterInterface.LPFontSizeType fontSizeType = LinePrinterInterface.LPFontSizeType.REGULAR, bool bold = false)
        {
            if (LinePrinterFont == 1)
                return 62;
            return 48;
        }
    };

    /// <summary>
    /// Only replaces each &lt;ESC&gt; token in the parsed template with byte 27.
    /// </summary>
    class SatoEProTicketPrinterRAW : TicketPrinterRAW
    {
        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return base.ParseTicket(ticket, wzorzecalternatywny, escapeFunc, additionaData).Replace("<ESC>", "\x1b");
        }
    }

    /// <summary>
    /// Line breaks are removed first, and then &lt;SOH&gt;, &lt;STX&gt;, &lt;ESC&gt; and &lt;CR&gt;
    /// tokens become their characters. As a result, carriage returns in the output come only from
    /// &lt;CR&gt; tokens.
    /// </summary>
    class DPLTicketPrinterRAW : TicketPrinterRAW
    {
        private const char SOH = (char)1;
        private const char STX = (char)2;
        /// <summary>
        /// In this class &lt;ESC&gt; is replaced by the character '3', not by byte 27 as in
        /// EpsonTicketPrinterRAW.
        /// </summary>
        private const char ESC = '3';
        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return base.ParseTicket(ticket, wzorzecalternatywny, escapeFunc, additionaData)
                .Replace(Environment.NewLine, "")
                .Replace("<SOH>", SOH.ToString())
                .Replace("<STX>", STX.ToString())
                .Replace("<ESC>", ESC.ToString())
                .Replace("<CR>", '\r'.ToString());
        }
    }

    class TSCTicketPrinterRAW : TicketPrinterRAW
    {
        /// <summary>
        /// Cleared at the start of PrintFunction and set by PrintStringWithParsingImages when a
        /// send fails, so one failed job in a batch makes the whole call return false.
        /// </summary>
        private bool sendFailed = false;

        protected override string ParseTicket(IPrintableTicket ticket, int wzorzecalternatywny, Func<string, string> escapeFunc = null, Dictionary<string, string> additionaData = null)
        {
            return base.ParseTicket(ticket, wzorzecalternatywny, EscapeFunction, additionaData);
        }

        public string EscapeFunction(string input)
        {
            // Each double quote in a value becomes the sequence \["], so the input a"b comes out
            // as a\["]b.
            return input.Replace("\"", @"\[""]");
        }

        /// <summary>
        /// Converts an image to 1 bit per pixel, with each row padded to whole bytes and the most
        /// significant bit leftmost; 1 is white and 0 is black. Example: a width of 10 gives 2
        /// bytes per row, so a 10x3 image needs 6 bytes.
        /// </summary>
        public static byte[] ImageToByte(System.Drawing.Image img)
        {
            int columns = img.Width / 8 + ((img.Width % 8) > 0 ? 1 : 0);
            byte[] byteArray = new byte[img.Height * columns];
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(img))
            {
                /*
                 * 0x00: black
                 * 0xff: white
                 */
                for (int i = 0; i < byteArray.Length; i++)
                {
                    // Starts with every bit set, so every pixel begins as white.
                    byteArray[i] = 0xff;
                }
                for (int h = 0; h < bitmap.Height; h++)
                {
                    for (int w = 0; w < bitmap.Width; w++)
                    {
                        // Only the red channel is tested, so a pixel whose red value is 0 counts
                        // as black even when its green or blue value is not 0.
                        if (bitmap.GetPixel(w, h).R == 0)
                        {
                            // Subtraction binds tighter than the shift, so this is 1 << (7 - w %
                            // 8); pixel w = 9 gives mask 0x40 in byte 1 of its row.
                            byte mask = (byte)(1 << 7 - w % 8);
                            
                            // XOR clears the bit that the fill above set, which turns that pixel
                            // black.
                            byteArray[columns * h + w / 8] = (byte)(byteArray[columns * h + w / 8] ^ mask);
                        }
                    }
                }
            }

            return byteArray;
        }

        protected void PrintStringWithParsingImages(string data)
        {
            // Matches lines such as 'BITMAP 10,20,#,#,#,path'. The coordinates are kept as
            // line_start, the three # placeholders are replaced with computed values, and path
            // names the image file.
            Regex bitmapRegex = new Regex(@"(?<line_start>BITMAP (\d)+,(\d)+,)(?<width>#),(?<height>#),(?<mode>#),(?<path>(.)+)");
            Encoding codePageEncoding =Encoding.GetEncoding(codePage);
            List<byte> dataToPrint = new List<byte>();
            // Every non-bitmap line gets \n added back, so the output ends with \n even when data
            // did not.
            foreach (var line in data.Split(new string[] {"\n"},StringSplitOptions.None))
            {
                if(!bitmapRegex.IsMatch(line))
                {
                    dataToPrint.AddRange(codePageEncoding.GetBytes(line + "\n"));
                }
                else
                {
                    Match m = bitmapRegex.Match(line);
                    byte[] imagePartToPrint = new byte[0];
                    try
                    {
                        // If the file cannot be loaded, or ImageToByte returns no bytes, the whole
                        // BITMAP line is left out of the output.
                        using (var bmpFile = System.Drawing.Image.FromFile(m.Groups["path"].Value))
                        {
                            imagePartToPrint = ImageToByte(bmpFile);
                            if (imagePartToPrint.Length > 0)
                            {
                                // The header holds the width in bytes, the height and 0, followed
                                // by the raw bits and a newline; a 100x50 image gives '13,50,0,'
                                // and then 650 bytes.
                                dataToPrint.AddRange(codePageEncoding.GetBytes(m.Groups["line_start"].Value + (bmpFile.Width / 8 + ((bmpFile.Width % 8) > 0?1:0)).ToString() + "," + bmpFile.Height.ToString() + ",0,"));
                                dataToPrint.AddRange(imagePartToPrint);
                                dataToPrint.AddRange(codePageEncoding.GetBytes("\n"));
                            }
                        }
                    }
                    catch { }
                    
                }
            }
            var output = dataToPrint.ToArray();
            // The bytes are copied to unmanaged memory for SendBytesToPrinter and freed after the
            // call returns.
            IntPtr unmanagedBytes = Marshal.AllocCoTaskMem(output.Length + 1);
            Marshal.Copy(output, 0, unmanagedBytes, output.Length);
            if (!RawPrinterHelper.SendBytesToPrinter("iKSORIS - bilety", Name, unmanagedBytes, output.Length))
                sendFailed = true;
            Marshal.FreeCoTaskMem(unmanagedBytes);
        }

        /// <summary>
        /// Only string arrays are printed, and any other data sends nothing and returns true. The
        /// elements are joined into one job, or sent as separate jobs when DrukujJakoOsobneZadania
        /// is set.
        /// </summary>
        protected override bool PrintFunction(object data)
        {
            sendFailed = false;
            if (data is string[])
            {
                if (!this.DrukujJakoOsobneZadania)
                    this.PrintStringWithParsingImages(string.Join("", (data as string[])));
                else
                {
                    foreach (var el in (data as string[]))
                        this.PrintStringWithParsingImages(el);
                    
                }
            }

            return !sendFailed;
        }
    };
}
