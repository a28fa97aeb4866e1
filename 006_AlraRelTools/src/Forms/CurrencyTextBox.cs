/*
 * A single-line currency editor that keeps the edited digits in str, apart from the displayed
 * Text, which is always padded to two decimals with a comma; for example str "12,3" shows as
 * "12,30". OnKeyDown intercepts keys, edits str and re-renders through the Str setter, while
 * OnKeyPress swallows the character so the base box inserts nothing itself. The sign is held in
 * isMinus and is drawn as a leading "-" only when AcceptNegative is set. The selection handlers
 * keep the caret and any selection inside the str part of the display.
 */
using System;
using System.Collections.Generic;
using ComponentFactory.Krypton.Toolkit;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AlraRel.Tools.Forms
{
    [Obsolete("Używa Kryptona")]
    public class CurrencyTextBox : KryptonRichTextBox
    {
        /// <summary>
        /// Static, so setting AcceptNegative on any instance replaces the pattern that every
        /// CurrencyTextBox checks against.
        /// </summary>
        static Regex currencyRegex = new Regex(@"[0-9]+,[0-9][0-9]$");
        /// <summary>
        /// Unpadded digits as edited, with at most one comma and never the sign; for example "7,"
        /// while the display reads "7,00".
        /// </summary>
        string str = "";
        bool isNumeric;
        bool isSeparator;
        bool isMinus;
        /// <summary>
        /// While true, the Text setter neither copies its value into str nor clears isMinus, so the
        /// Str setter can show padded text without losing the raw digits or the sign.
        /// </summary>
        bool settingStr;
        
        bool _AcceptNegative;

        public CurrencyTextBox()
        {
            // Zero clears str, so a new box shows "0,00".
            Value = decimal.Zero;
            base.Multiline = false;
        }

        public decimal Value
        {
            get
            {
                decimal value = 0;
                // Str splits on ',' only, so the round trip through Decimal.TryParse and
                // value.ToString lines up when the current culture writes ',' as the decimal
                // separator; for example str "12,5" with isMinus gives -12.5, and an unparsable
                // str gives 0.
                if (Decimal.TryParse(str, out value))
                {
                    if (isMinus)
                        return decimal.MinusOne * value;

                    return value;
                }
                return decimal.Zero;
            }
            set
            {
                isMinus = false;
                // Zero is kept as an empty str, so the box shows "0,00" with the caret ready for
                // typing.
                if (value == decimal.Zero)
                {
                    Str = "";
                    return;
                }
                str = value.ToString();

                // The sign is moved into isMinus and stripped, so str never holds '-'; -3.5
                // becomes str "3,5" and displays "3,50", or "-3,50" when AcceptNegative is set.
                if (str.Contains("-"))
                {
                    isMinus = true;
                }
                Str = str.Replace("-","");
            }
        }

        string Str
        {
            set
            {
                str = value;
                // The display is built in string_full while str keeps the trimmed form: "5" shows
                // "5,00", "" shows "0,00", and "12,3" shows "12,30".
                int P = str.IndexOf(',');
                string string_full = "";

                if (P == -1)
                {
                    if (str.Length > 0)
                    {
                        // Int32.Parse drops leading zeros, so "007" becomes "7".
                        str = Int32.Parse(str).ToString();
                        string_full = str + ",00";
                    }
                    else
                    {
                        string_full = "0,00";
                    }
                }
                else
                {
                    string digits = str.Substring(0, P);
                    if (digits.Length == 0)
                        string_full = "0";
                    else
                        string_full = Int32.Parse(digits).ToString();

                    string sentents = str.Substring(P + 1);
                    if (sentents.Length == 0)
                        string_full += ",00";
                    else if (sentents.Length == 1)
                        string_full += "," + sentents + "0";
                    else if (sentents.Length == 2)
                        string_full += "," + sentents;
                    else
                    {
                        // More than two decimals are cut, so "1,2345" is stored and shown as
                        // "1,23".
                        sentents = sentents.Substring(0, 2);
                        string_full += "," + sentents;
                    }

                    str = digits + "," + sentents;
                }
                // The caret goes right after the digits of str, one further when a '-' is shown in
                // front; an empty str puts it at 1, just after the "0" of "0,00".
                SelectionStart = (str.Length == 0 ? 1 : str.Length) + (isMinus ? 1 : 0);
                settingStr = true;
                Text = string_full;
                settingStr = false;
            }
            get
            {
                return str;
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The pattern is not anchored at the start, so it only demands that the value end
                // in digits, a comma and two digits.
                if (currencyRegex.Match(value).Success)
                {
                    if (value.Contains("-"))
                    {
                        isMinus = true;
                        value = value.Replace("-", "");
                    }
                    else if (!settingStr)
                        isMinus = false;
                    if (!settingStr)
                        str = value;
                    base.Text = value;
                }
                else
                {
                    // Text that does not match shows "0,00" but leaves str and isMinus as they
                    // were.
                    base.Text = "0,00";
                }

                // Even with isMinus set, the minus sign is drawn only when AcceptNegative is on.
                if (AcceptNegative && isMinus)
                {
                    base.Text = "-" + base.Text;
                }

                SelectAll();

                base.SelectionAlignment = HorizontalAlignment.Right;
            }
        }

        public bool AcceptNegative
        {
            get { return _AcceptNegative; }
            set
            {
                _AcceptNegative = value;
                if (value)
                    currencyRegex = new Regex(@"[-]?[0-9]+,[0-9][0-9]$");
                else
                    currencyRegex = new Regex(@"[0-9]+,[0-9][0-9]$");
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {

            // Matching text raises the event and re-places the caret; any other text is rebuilt
            // from str by reassigning Str.
            if (currencyRegex.Match(Text).Success)
            {
                base.OnTextChanged(e);
                SelectionStart = (str.Length == 0 ? 1 : str.Length) + (isMinus ? 1 : 0);
            }
            else
                Str = Str;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            // The caret may not move past str into the padded decimals; a zero-length selection
            // always snaps back to the end of str.
            if (SelectionStart > str.Length + (isMinus ? 1 : 0))
            {
                SelectionStart = (str.Length == 0 ? 1 : str.Length) + (isMinus ? 1 : 0);
                SelectionLength = 0;
            }

            if (SelectionLength > 0)
            {
                if (SelectionStart + SelectionLength > str.Length + (isMinus ? 1 : 0))
                {
                    SelectionLength = str.Length + (isMinus ? 1 : 0) - SelectionStart;
                }
            }

            if (SelectionLength == 0)
            {
                SelectionStart = (str.Length == 0 ? 1 : str.Length) + (isMinus ? 1 : 0);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Handled)
                return;

            // Control combinations are marked handled but still go through the filtering below.
            if (e.Control)
                e.Handled = true;
            
            int key = e.KeyValue;
            // Keys that are neither digits nor separators do no editing, and the only one acted on
            // is a minus when AcceptNegative is set.
            if (!IsNumeric(key) && !IsSeparator(key))
            {
                if (AcceptNegative && IsMinus(key) && Str.Length == 0)
                {
                    isMinus = true;
                    // With an empty str this shows "-0,00": "" fails the pattern, falls back to
                    // "0,00" and gets the sign prepended.
                    Text = str;
                }
                else
                    if (AcceptNegative && IsMinus(key) && SelectionStart == 0 && SelectionLength != 0)
                    {
                        if (SelectionStart == 0)
                        {
                            isMinus = false;
                        }
                        // Text positions include the leading '-' when isMinus is set, so the start
                        // is moved back by one and then clamped to the bounds of str.
                        int selectionStart = isMinus ? SelectionStart - 1 : SelectionStart;
                        int selectionLength = isMinus ? SelectionLength + 1 : SelectionLength;
                        if (selectionStart < 0)
                            selectionStart = 0;
                        if (selectionLength + selectionStart> str.Length)
                        {
                            selectionLength = str.Length - selectionStart;
                        }

                        Str = str.Remove(selectionStart, selectionLength);
                        if (Str.StartsWith(","))
                        {
                            Str = "0" + Str;
                        }
                        // The sign is set again after the selected digits are removed, and Str
                        // re-renders so it shows.
                        isMinus = true;
                        Str = str;
                    }
                return;
            }


            // Every edit below changes str itself, so the key is marked handled.
            e.Handled = true;

            isNumeric = IsNumeric(key);
            isSeparator = IsSeparator(key);

            // Deleting a selection removes that range of str; with no selection the last character
            // of str goes, wherever the caret is, since the caret is kept at the end of str.
            if (key == (int)Keys.Back || key == (int)Keys.Delete)//Odbij tyl
            {
                if (Str.Length > 0)
                {
                    if (SelectionLength != 0)
                    {
                        int selectionStart = isMinus ? SelectionStart - 1 : SelectionStart;
                        int selectionLength = isMinus ? SelectionLength + 1 : SelectionLength; 
                        if (selectionStart < 0)
                            selectionStart = 0;
                        
                        if (selectionLength + selectionStart > str.Length)
                        {
                            selectionLength = str.Length - selectionStart;
                        }

                        Str = str.Remove(selectionStart, selectionLength);
                        // A removal that leaves a leading comma gets a "0" in front, so ",5"
                        // becomes "0,5".
                        if (Str.StartsWith(","))
                        {
                            Str = "0" + Str;
                        }
                        if (SelectionStart == 0)
                        {
                            isMinus = false;
                        }
                    }
                    else
                    {
                        Str = str.Substring(0, str.Length - 1);
                    }
                }
                else if (isMinus)
                {
                    // Once all digits are gone, one more Back or Delete drops the sign.
                    isMinus = false;
                }
            }
            else if (isSeparator)//jezeli separator
            {
                // Only one comma is added, and an empty str becomes "0," first.
                if (Str.IndexOf(',') == -1)//i nie by³o juz tego
                {
                    if (str.Length == 0)
                        str += "0";
                    str += ",";//to dodaj
                }
            }
            else if (isNumeric && str.Length < 9)//jezeli numeryczny
            {
                // Reached only while str is shorter than 9 characters, comma included, so the
                // integer part parsed by Int32.Parse stays at most 999999999. A selected range is
                // removed first, so typing replaces it.
                if (SelectionLength != 0)
                {
                    if (SelectionStart == 0)
                    {
                        isMinus = false;
                    }
                    int selectionStart = isMinus ? SelectionStart - 1 : SelectionStart;
                    int selectionLength = isMinus ? SelectionLength + 1 : SelectionLength;
                    if (selectionStart < 0)
                        selectionStart = 0;
                    if (selectionLength + selectionStart > str.Length)
                    {
                        selectionLength = str.Length - selectionStart;
                    }

                    Str = str.Remove(selectionStart, selectionLength);
                    if (Str.StartsWith(","))
                    {
                        Str = "0" + Str;
                    }
                }

                // Key values 48 to 57 become the characters '0' to '9'; any other key accepted by
                // IsNumeric is shifted down by 48 first, so 96 to 105 also map to '0' to '9'.
                if (key >= 48 && key <= 57)
                    Str += Convert.ToChar(key);
                else
                    Str += Convert.ToChar(key - 48);
            }

            // Reassigning Str re-renders Text from str after every branch, including the separator
            // branch that wrote str directly.
            Str = Str;//to chyba zpobi to co powinien by z metod¹ set
        }

        bool IsNumeric(int Val)
        {
            // Besides the digit ranges it also accepts 8 and 46, the values of Keys.Back and
            // Keys.Delete, so those keys get past the filter at the top of OnKeyDown.
            if (!((Val >= 48 && Val <= 57) || Val == 46 || Val == 8))
                return !(!(Val >= 96 && Val <= 105));

            return true;
        }

        bool IsSeparator(int Val)
        {
            return ((Val == 110) || (Val == 188) || (Val == 190));
        }

        bool IsMinus(int Val)
        {
            return (Val == 189) || (Val == 109);
        }

        /// <summary>
        /// Left empty with no base call, so the base key-up handling is skipped.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Swallowing every character makes OnKeyDown the only place where the content changes.
            SelectionStart = (str.Length == 0 ? 1 : str.Length) + (isMinus ? 1 : 0);//to nie pozwala przewijac po tekœcie
            e.Handled = true;
        }
    } 
}
