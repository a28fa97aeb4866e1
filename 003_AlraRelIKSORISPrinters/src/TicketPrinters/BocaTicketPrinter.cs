/*
 * Sends Boca ticket text as raw print jobs, encoded with the printer's code page. Lines holding a
 * <bmp> or <pcx> tag, a <G#> placeholder and a file path get that file's bytes written in place.
 * PrintFunction picks one job for all tickets or one job per ticket.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlraRel.Tools.Common;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.IO;

namespace AlraRel.IKSORIS.Printers.TicketPrinters
{
    public class BocaTicketPrinter : TicketPrinterRAW
    {
        private bool sendFailed = false;

        protected void PrintStringWithParsingImages(string data)
        {

            Regex instr_regex = new Regex(@"(?<line_start>(.)*)(?<type>(<bmp>|<pcx>)){1}<G(?<bytecount>(#))>(?<path>(.)+)");

            Encoding encoding = Encoding.GetEncoding(codePage);
            List<byte> data_to_printer = new List<byte>();

            foreach (string str_line in data.Split(new string[] { "\n" }, StringSplitOptions.None))
            {
                if (!instr_regex.IsMatch(str_line))
                {
                    // Every line, the last included, gets its "\n" back, so "a\nb" is sent as
                    // "a\nb\n".
                    data_to_printer.AddRange(encoding.GetBytes(str_line + "\n"));
                }
                else
                {
                    Match m = instr_regex.Match(str_line);

                    byte[] image_data = new byte[0];
                    try
                    {
                        image_data = File.ReadAllBytes(m.Groups["path"].Value.Trim());
                    }
                    catch (Exception) { }
                    // A missing, unreadable or empty image file drops the whole line, including
                    // any text before the tag.
                    if (image_data.Length != 0)
                    {
                        // The # becomes the byte count, so a 1200-byte file turns
                        // "<bmp><G#>logo.bmp" into "<bmp><G1200>" followed by the 1200 raw bytes
                        // and a newline.
                        data_to_printer.AddRange(encoding.GetBytes(m.Groups["line_start"].Value + m.Groups["type"].Value + "<G" + image_data.Length.ToString() + ">"));
                        data_to_printer.AddRange(image_data);
                        data_to_printer.AddRange(encoding.GetBytes("\n"));
                    }
                }

            }

            byte[] printbytes = data_to_printer.ToArray();

            IntPtr pnt = Marshal.AllocCoTaskMem(printbytes.Length + 1);

            Marshal.Copy(printbytes, 0, pnt, printbytes.Length);
            // A failed send only sets sendFailed, which PrintFunction resets on each call, so one
            // failed ticket makes the call return false while later tickets are still sent.
            if (!RawPrinterHelper.SendBytesToPrinter("iKSORIS - bilety", Name, pnt, printbytes.Length))
                sendFailed = true;
            Marshal.FreeCoTaskMem(pnt);


        }

        protected override bool PrintFunction(object data)
        {
            sendFailed = false;
            // Data that is not a string array sends nothing and returns true.
            if (data is string[])
            {
                if (!DrukujJakoOsobneZadania)
                {
                    PrintStringWithParsingImages(string.Join("", (data as string[])));

                }
                else
                {
                    foreach (string ticket in (data as string[]))
                    {
                        PrintStringWithParsingImages(ticket);
                    }
                }
            }
            return !sendFailed;
        }
    }
}
