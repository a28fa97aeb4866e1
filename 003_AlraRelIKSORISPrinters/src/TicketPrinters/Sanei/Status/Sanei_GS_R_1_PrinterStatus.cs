/*
 * Parses an 8-character framed status reply into two enums: one for the motion state and one for
 * the paper or fault condition. Byte input is decoded as UTF-8 and goes through the same
 * FromString as string input. A badly framed reply throws TicketPrinterException from either
 * constructor. EnumExtensions.GetDescription turns an enum value into its Description text, and
 * ToString uses it for both states.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.Sanei.Status
{
    public class Sanei_GS_R_1_PrinterStatus : IPrinterData
    {
        const char STX = (char)0x02;
        const char ETX = (char)0x03;
        const char DLE = (char)0x10;

        private byte[] _Data;

        public Sanei_GS_R_1_PrinterStatus(byte[] data)
        {
            // Assigning Data, not _Data, runs the parse. A null array is stored unparsed, which
            // leaves Status1 Waiting and Status2 Normal.
            Data = data;
        }

        public Sanei_GS_R_1_PrinterStatus(string status)
        {
            FromString(status);
        }

        public enum PrinterStatusB1
        {
            Waiting,
            Moving,
            Error
        }
        public enum PrinterStatusB2
        {
            [Description("Normal")]
            Normal,
            [Description("Near end")]
            NearEnd,
            [Description("Paper empty")]
            PaperEmpty,
            [Description("Head open")]
            HeadOpen,
            [Description("Abnormal of Temperature and Voltage error\nPaper detection error for bezel and presenter")]
            PaperDetectionError,
            [Description("Auto cutter error ")]
            AutoCutterError,
            [Description("Waiting for taking out the paper from bezel and presenter")]
            WaitingForTakingOutPaper,
            [Description("Paper detected in bezel and presente")]
            PaperDetectedInBezel
        }

        public PrinterStatusB1 Status1 { get; set; }
        public PrinterStatusB2 Status2 { get; set; }

        public byte[] Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                if (Data != null)
                {
                    FromByteArray(value);
                }
            }
        }

        private void FromByteArray(byte[] data)
        {
            // Bytes are decoded to a string so that both constructors share one framing check. For
            // ASCII bytes, each byte is one character.
            string stat = Encoding.UTF8.GetString(data, 0, data.Length);
            FromString(stat);
        }

        private void FromString(string data)
        {
            // The frame must be DLE STX, two status characters, two unchecked characters, then DLE
            // ETX, with exactly 8 characters in total.
            if (data.Length != 8 || data[0] != DLE || data[1] != STX
                || data[6] != DLE || data[7] != ETX)
            {
                throw new TicketPrinterException("Zły format statusu", "Zły format statusu", "SaneiSK1-311");
            }
            // Example: DLE STX 'R' '2' x x DLE ETX gives Status1 Waiting and Status2 PaperEmpty.
            char b1 = data[2];
            char b2 = data[3];
            // A character outside B, E and R leaves Status1 unchanged, which is Waiting for a new
            // object.
            switch (b1)
            {
                case 'B':
                    Status1 = PrinterStatusB1.Moving;
                    break;
                case 'E':
                    Status1 = PrinterStatusB1.Error;
                    break;
                case 'R':
                    Status1 = PrinterStatusB1.Waiting;
                    break;
            }
            // Characters not listed, such as '6' or '9', leave Status2 unchanged, which is Normal
            // for a new object.
            switch (b2)
            {
                case '0':
                    Status2 = PrinterStatusB2.Normal;
                    break;
                case '1':
                    Status2 = PrinterStatusB2.NearEnd;
                    break;
                case '2':
                    Status2 = PrinterStatusB2.PaperEmpty;
                    break;
                case '3':
                    Status2 = PrinterStatusB2.HeadOpen;
                    break;
                case '4':
                    Status2 = PrinterStatusB2.PaperDetectionError;
                    break;
                case '5':
                    Status2 = PrinterStatusB2.AutoCutterError;
                    break;
                case '8':
                    Status2 = PrinterStatusB2.PaperDetectedInBezel;
                    break;
                case '7':
                    Status2 = PrinterStatusB2.WaitingForTakingOutPaper;
                    break;
            }
        }

        public override string ToString()
        {
            // PrinterStatusB1 has no Description attributes, so Status1 prints as its member name.
            return $"Status1:{Status1.GetDescription()}{Environment.NewLine}" +
                $"Status2:{Status2.GetDescription()}";
        }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Finds the member named by the value and returns its first DescriptionAttribute, or else
        /// the name. An undefined value such as (PrinterStatusB2)42 has no member and returns "42".
        /// </summary>
        public static string GetDescription(this Enum GenericEnum)
        {
            System.Reflection.MemberInfo[] memberInfo = GenericEnum.GetType().GetMember(GenericEnum.ToString());
            if (memberInfo != null && memberInfo.Length > 0)
            {
                object[] _Attribs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (_Attribs != null && _Attribs.Count() > 0)
                {
                    return ((System.ComponentModel.DescriptionAttribute)_Attribs.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }
    }
}
