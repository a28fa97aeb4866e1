/*
 * Text box that filters typing to numeric input using the current culture's negative sign and
 * decimal separator. On leaving, empty text is filled with EmptyValue. The text is read back as
 * int or decimal, with 0 returned when parsing fails.
 */
using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using System.Globalization;
using System.ComponentModel;

namespace AlraRel.Tools.Forms
{
    [Obsolete("Używa Kryptona")]
    public class NumericTextBox : KryptonTextBox
    {
        [Category("NumericProperties"), DefaultValue(true)]
        private bool _negativeAccepted = true;

        [Category("NumericProperties"), DefaultValue(true)]
        private bool _integerOnly = true;

        [Category("EmptyValue"), DefaultValue(true)]
        private string _emptyValue = "0";

        public bool NegativeAccepted
        {
            get { return _negativeAccepted; }
            set { _negativeAccepted = value; }
        }

        public bool IntegerOnly
        {
            get { return _integerOnly; }
            set { _integerOnly = value; }
        }

        public string EmptyValue
        {
            get { return _emptyValue; }
            set { _emptyValue = value; }
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Separators come from the current culture, so the accepted decimal and minus keys
            // follow the user's regional settings.
            NumberFormatInfo cinfo = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

            string DecimalSeparator = cinfo.NumberDecimalSeparator;
            string GroupSeparator = cinfo.NumberGroupSeparator;
            string NegativeSign = cinfo.NegativeSign;

            string keyInput = e.KeyChar.ToString();

            // Each key is judged alone by its character. Backspace always passes, and any other
            // key not listed is swallowed by setting Handled.
            if (char.IsDigit(e.KeyChar))
            {
                // Digits are OK

            }
            else if (NegativeAccepted && keyInput.Equals(NegativeSign))
            {
                // Negative sign is OK

            }
            else if (!IntegerOnly && keyInput.Equals(DecimalSeparator))
            {
                // Decimal separator is OK
            }
            else if (e.KeyChar != '\b')
            {
                // Consume this invalid key
                e.Handled = true;
            }
        }


        protected override void OnLeave(EventArgs e)
        {
            // Empty text becomes EmptyValue ("0" by default) before Leave is raised, so Leave
            // handlers see the filled value.
            if (this.Text == "")
            {
                this.Text = EmptyValue;
            }

            base.OnLeave(e);
        }

        public int IntValue
        {
            get
            {
                int val;
                // Parsed with the current culture. Text such as "12,5" or "" gives 0, the same
                // result as a real zero.
                if (int.TryParse(this.Text, out val))
                {
                    return val;
                }
                return 0;
            }
        }

        public Decimal DecimaValue
        {
            get
            {
                Decimal val;
                // Same fallback as IntValue: unparsable text reads as 0.
                if (Decimal.TryParse(this.Text, out val))
                {
                    return val;
                }
                return 0;
            }
        }
    }
}
