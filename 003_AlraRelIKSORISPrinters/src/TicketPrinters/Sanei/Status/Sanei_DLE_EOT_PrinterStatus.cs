/*
 * Decodes a printer status reply into flags. N selects which of four status groups the bits of the
 * first byte belong to, and only that group's properties are written; the others keep their
 * earlier values. Decoding runs in the data constructor and whenever Data is set to a non-null
 * array.
 */
using System;
using System.Collections;
using System.Text;

namespace AlraRel.IKSORIS.Printers.TicketPrinters.Sanei.Status
{
    public class Sanei_DLE_EOT_PrinterStatus : IPrinterData
    {
		private byte[] _Data;
		public Sanei_DLE_EOT_PrinterStatus()
        {

        }

		public Sanei_DLE_EOT_PrinterStatus(byte[] data, int n)
		{
			// N is set before decoding because FromByteArray reads it to choose the bit layout.
			N = n;
			FromByteArray(data);
		}

		public int N { get; set; }
        public bool Offline { get; set; }
        public bool HeadOpenError { get; set; }
        public bool PrintStopByPaperEndSensor { get; set; }
        public bool ErrorOccurred { get; set; }
        public bool PresenterErrorOccured { get; set; }
        public bool CutterError { get; set; }
        public bool VoltageError { get; set; }
        public bool TemperatureError { get; set; }
        public bool NoNearEndPaper { get; set; }
        public bool NoPaper { get; set; }
        public bool PaperDetectedWithinPresenterUnit { get; set; }

		public byte[] Data
		{
			get { return _Data; }
			set
			{
				_Data = value;
				// Through the parameterless constructor N is still 0, so setting Data changes no
				// flags unless N was set first.
				if (Data != null)
				{
					FromByteArray(value);
				}
			}
		}

		private void FromByteArray(byte[] data)
        {
			// BitArray counts from the least significant bit of the first byte, so ba[3] is 0x08
			// of byte 0; for example, 0x08 with N 1 sets Offline.
			var ba = new BitArray(data);
			if (N == 1)
			{
				Offline = ba[3];
			}
			if (N == 2)
			{
				HeadOpenError = ba[2];
				PrintStopByPaperEndSensor = ba[5];
				ErrorOccurred = ba[6];
			}
			if (N == 3)
			{
				PresenterErrorOccured = ba[2];
				CutterError = ba[3];
				VoltageError = ba[5];
				TemperatureError = ba[6];
			}
			if (N == 4)
			{
				// Either of two adjacent bits sets NoNearEndPaper.
				NoNearEndPaper = ba[2] || ba[3];
				NoPaper = ba[5]; 
				PaperDetectedWithinPresenterUnit = ba[6];

			}
		}

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach(var property in GetType().GetProperties())
            {
                // Every public property is listed, including N and Data, and Data prints as its
                // array type name.
                sb.AppendFormat("{0} = {1}{2}", property.Name, property.GetValue(this, null), Environment.NewLine);
            }
            return sb.ToString();
        }
    }
}
