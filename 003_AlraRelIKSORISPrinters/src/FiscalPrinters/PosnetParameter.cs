/*
 * Represents one name/value field of a Posnet frame and converts typed values to the text forms
 * the frame uses: 1 or 0 for booleans, and dates as yyyy-MM-dd with an optional ;HH:mm time.
 * ToStringEncoded writes the field for outgoing commands, while GetDateTimeValue reads a date-time
 * back from a parsed reply.
 */
using System;
using System.Linq;
using System.Text;

namespace AlraRel.IKSORIS.Printers.FiscalPrinters
{
    /// <summary>
    /// Klasa opisuje parametr w rozkazie protokołu POSNET
    /// </summary>
    public class PosnetParameter
    {
        public string Id;
        public string Value;
        public string Token;

        public PosnetParameter(string id, string val)
        {
            Id = id;
            Value = val;
        }

        public PosnetParameter(string id, bool val)
        {
            Id = id;
            if (val)
            {
                Value = "1";
            }
            else
            {
                Value = "0";
            }
        }

        public PosnetParameter(string id, decimal val)
        {
            Id = id;
            // Keeps up to eight decimals and drops trailing zeros, so 12.50m becomes 12.5 and 3m
            // becomes 3. The decimal separator comes from the current culture.
            Value = val.ToString("0.########");
        }

        public PosnetParameter(string id, int val)
        {
            Id = id;
            Value = val.ToString();
        }

        public PosnetParameter(string id, DateTime val, bool onlyDate = false)
        {
            Id = id;
            if (onlyDate)
            {
                Value = val.ToString("yyyy-MM-dd");
            }
            else
            {
                Value = val.ToString("yyyy-MM-dd;HH:mm");
            }             
        }

        public DateTime GetDateTimeValue()
        {
            var provider = new System.Globalization.CultureInfo("pl-PL", true);
            var date = DateTime.MinValue;
            // If parsing fails, including for a date-only value with no ;HH:mm part, date is left
            // as DateTime.MinValue, and that is what the method returns.
            DateTime.TryParseExact(Value, "yyyy-MM-dd;HH:mm", provider, System.Globalization.DateTimeStyles.None, out date);
            return date;
        }

        public string ToStringEncoded(Encoding encoder)
        {
            string cp1250 = "ąćęłńóśźżĄĆĘŁŃÓŚŹŻ";
            var sb = new StringBuilder();
            var v = this.Value;
            foreach (var c in v)
            {
                // Keeps characters below 127 and the listed Polish letters, and silently drops
                // every other character from the written value.
                if (c < 127 || cp1250.Contains(c))
                {
                    sb.Append(c);                    
                }               
            }
            return string.Format(@"{0}{1}{2}", Id, sb.ToString(), "\t");            
        }

        public override string ToString()
        {
            return string.Format(@"{0}{1}{2}", Id, Value, "\t");
        }
    }
}
