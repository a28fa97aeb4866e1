/*
 * Builds an outgoing Posnet request frame. The body is the command id and a tab, followed by each
 * parameter in list order as name, filtered value and tab. The body is wrapped as STX, body, #, a
 * four-digit uppercase hex checksum, and ETX. The checksum is a CRC over the encoded body, so
 * Encoder must be set, which the constructor enforces. GetBytes encodes the whole frame with that
 * same encoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    public class PosnetCommand
    {        
        public string Id;

        public System.Text.Encoding Encoder;

        private string CRC16()
        {
            // Starts from InitialCrcValue.Zeros and runs over the bytes of the body only, without
            // STX, # or ETX. Nothing is cached, so changing Params changes the checksum on the
            // next ToString call.
            var crc = new Crc16Ccitt(InitialCrcValue.Zeros);            
            var bytes = Encoder.GetBytes(StringBezSumy());
            // The CRC is formatted as hex zero-padded to four digits, so a value such as 0x1A2 becomes
            // "01A2".
            var crcstring = Convert.ToString(crc.ComputeChecksum(bytes), 16).PadLeft(4, '0');
            if (crcstring.Length == 0)
            {
                crcstring = "00";
            }
            else if (crcstring.Length == 1)
            {
                crcstring = "0" + crcstring;
            }
            return crcstring.ToUpper();
        }

        public List<PosnetParameter> Params = new List<PosnetParameter>();

        private string StringBezSumy()
        {            
            var sb = new StringBuilder();
            sb.Append(Id);
            sb.Append("\t");            
            foreach (var param in Params)
            {
                sb.Append(param.ToStringEncoded(Encoder));
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return ("\u0002" + StringBezSumy() + "#" + CRC16() + "\u0003");
        }

        public PosnetCommand(Encoding _Encoder)
        {
            if (_Encoder == null) throw new FiscalPrinterException("Błąd w bibliotece obsługi drukarek fiskalnych", "Próba utworzenia PosnetCommand z Encoderem = null", "POSNET");
            Encoder = _Encoder;
        }
        public byte[] GetBytes()
        {            
            var str = ToString();            
            return Encoder.GetBytes(str);
        }
    }
}
