namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Typ i główny numer wersji drukarki Novitus (odpowiedź na "#v").
    /// </summary>
    public struct NovitusWersja
    {
        public string typ;
        public int wersja;
    }

    /// <summary>
    /// Typ i główny numer wersji drukarki Innova (odpowiedź na "#v").
    /// </summary>
    public struct InnovaWersja
    {
        public string typ;
        public int wersja;
    }

    public enum InitialCrcValue
    {
        Zeros = 0x0000,
        NonZero1 = 0xffff,
        NonZero2 = 0x1D0F
    }

    /// <summary>
    /// CRC-16/CCITT (wielomian 0x1021, bez odbicia bitów) z wybraną wartością początkową.
    /// </summary>
    public class Crc16Ccitt
    {
        private const ushort Poly = 0x1021;
        private readonly ushort[] table = new ushort[256];
        private readonly ushort initialValue;

        public Crc16Ccitt(InitialCrcValue initialValue)
        {
            this.initialValue = (ushort)initialValue;
            for (int i = 0; i < table.Length; ++i)
            {
                ushort temp = 0;
                ushort a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                {
                    if (((temp ^ a) & 0x8000) != 0)
                        temp = (ushort)((temp << 1) ^ Poly);
                    else
                        temp <<= 1;
                    a <<= 1;
                }
                table[i] = temp;
            }
        }

        public ushort ComputeChecksum(byte[] bytes)
        {
            ushort crc = initialValue;
            for (int i = 0; i < bytes.Length; ++i)
            {
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xff & bytes[i]))]);
            }
            return crc;
        }
    }
}
