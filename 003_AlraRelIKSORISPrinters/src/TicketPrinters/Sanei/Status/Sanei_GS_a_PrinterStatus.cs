/*
 * Decodes a 4-byte status reply into fault and paper flags by bit position across all four bytes.
 * Offline starts true and stays true until a reply is decoded. Assigning Data triggers decoding,
 * and a reply of any other length throws ArgumentException.
 */
using System;
using System.Collections;
using System.Text;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.Sanei.Status
{
    public class Sanei_GS_a_PrinterStatus : IPrinterData
    {
		private byte[] _Data;
		public bool Offline { get; set; } = true;
		public Sanei_GS_a_PrinterStatus()
		{
		}
		public Sanei_GS_a_PrinterStatus(byte[] data)
		{
			Data = data;
		}

		public bool AutoCutterError { get; set; }
        public bool VoltageError { get; set; }
        public bool AutoRecoverableError { get; set; }
        public bool NoPaper { get; set; }
        public bool NoNearEndPaper { get; set; }
        public bool PaperDetectedWithinPresenterUnit { get; set; }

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
			if (data.Length != 4) throw new ArgumentException("Dane w konstruktorze AutoPrinterStatus muszą mieć 4 bajty");
			// Bit i is bit i%8 of byte i/8, least significant first: ba[11] is 0x08 of byte 1 and
			// ba[30] is 0x40 of byte 3.
			var ba = new BitArray(data);

			Offline = ba[3];
			AutoCutterError = ba[11];
			VoltageError = ba[13];
			AutoRecoverableError = ba[14];
			// Either of the two lowest bits of byte 2 sets NoPaper, and either of the next two
			// sets NoNearEndPaper.
			NoPaper = ba[16] || ba[17];
			NoNearEndPaper = ba[18] || ba[19];
			PaperDetectedWithinPresenterUnit = ba[30];
		}

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach(var property in GetType().GetProperties())
            {
                sb.AppendFormat("{0} = {1}{2}", property.Name, property.GetValue(this, null), Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
