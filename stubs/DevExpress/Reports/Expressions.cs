// Stand-in for the vendor's report library: a small evaluator for the expression strings the
// project's reports use in calculated fields, formatting rule conditions, filter strings and
// label texts: [Field] and bare field names (dotted paths too), Parameters.X / [Parameters.X],
// numbers, 'strings', true/false, + - * /, unary minus, = == <> != < > <= >=, And/Or/Not,
// "Is Null", and the functions Iif, Len and GetDate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevExpress.XtraReports.UI
{
    internal class ExpressionEvaluator
    {
        /// <summary>Looks up a field or "Parameters.X"; returns false when no such name exists.</summary>
        internal delegate bool NameResolver(string name, out object value);

        private readonly string _s;
        private readonly NameResolver _resolve;
        private int _p;

        private ExpressionEvaluator(string s, NameResolver resolve) { _s = s; _resolve = resolve; }

        public static object Evaluate(string expression, NameResolver resolve)
        {
            if (string.IsNullOrWhiteSpace(expression)) return null;
            ExpressionEvaluator e = new ExpressionEvaluator(expression, resolve);
            object result = e.Or();
            e.SkipSpaces();
            if (e._p < e._s.Length)
                throw new FormatException("Unexpected '" + e._s.Substring(e._p) + "' in expression: " + expression);
            return result;
        }

        public static bool IsTrue(object value) { return value is bool b && b; }

        /// <summary>Replaces each [name] in a label text by its value; unknown names stay as written.</summary>
        public static string Merge(string text, NameResolver resolve)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text;
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                int open = text.IndexOf('[', i);
                int close = open < 0 ? -1 : text.IndexOf(']', open);
                if (open < 0 || close < 0) { sb.Append(text, i, text.Length - i); break; }
                sb.Append(text, i, open - i);
                if (resolve(text.Substring(open + 1, close - open - 1), out object value))
                    sb.Append(value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture));
                else
                    sb.Append(text, open, close - open + 1);
                i = close + 1;
            }
            return sb.ToString();
        }

        private void SkipSpaces() { while (_p < _s.Length && char.IsWhiteSpace(_s[_p])) _p++; }

        private bool Take(string token)
        {
            SkipSpaces();
            if (string.Compare(_s, _p, token, 0, token.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            int end = _p + token.Length;
            // a word operator must not run into a following name
            if (char.IsLetter(token[0]) && end < _s.Length && (char.IsLetterOrDigit(_s[end]) || _s[end] == '_')) return false;
            _p = end;
            return true;
        }

        private object Or()
        {
            object left = And();
            while (Take("||") || Take("or")) { object right = And(); left = IsTrue(left) || IsTrue(right); }
            return left;
        }

        private object And()
        {
            object left = Not();
            while (Take("&&") || Take("and")) { object right = Not(); left = IsTrue(left) && IsTrue(right); }
            return left;
        }

        private object Not()
        {
            if (Take("not") || Take("!")) return !IsTrue(Not());
            return Comparison();
        }

        private object Comparison()
        {
            object left = Additive();
            if (Take("is"))
            {
                bool negate = Take("not");
                if (!Take("null")) throw new FormatException("Expected Null in expression: " + _s);
                bool isNull = left == null || left == DBNull.Value;
                return negate ? !isNull : isNull;
            }
            foreach (string op in new[] { "==", "<>", "!=", "<=", ">=", "=", "<", ">" })
            {
                if (Take(op)) return Compare(op, left, Additive());
            }
            return left;
        }

        private object Additive()
        {
            object left = Multiplicative();
            while (true)
            {
                if (Take("+")) left = Arithmetic('+', left, Multiplicative());
                else if (Take("-")) left = Arithmetic('-', left, Multiplicative());
                else return left;
            }
        }

        private object Multiplicative()
        {
            object left = Unary();
            while (true)
            {
                if (Take("*")) left = Arithmetic('*', left, Unary());
                else if (Take("/")) left = Arithmetic('/', left, Unary());
                else return left;
            }
        }

        private object Unary()
        {
            if (Take("-")) return Arithmetic('*', -1m, Unary());
            if (Take("+")) return Unary();
            return Primary();
        }

        private object Primary()
        {
            SkipSpaces();
            if (_p >= _s.Length) throw new FormatException("Unexpected end of expression: " + _s);
            char c = _s[_p];
            if (c == '(')
            {
                _p++;
                object v = Or();
                if (!Take(")")) throw new FormatException("Expected ) in expression: " + _s);
                return v;
            }
            if (c == '\'')
            {
                StringBuilder sb = new StringBuilder();
                _p++;
                while (_p < _s.Length)
                {
                    if (_s[_p] == '\'')
                    {
                        if (_p + 1 < _s.Length && _s[_p + 1] == '\'') { sb.Append('\''); _p += 2; continue; }
                        _p++;
                        return sb.ToString();
                    }
                    sb.Append(_s[_p++]);
                }
                throw new FormatException("Unclosed string in expression: " + _s);
            }
            // Numeric literals here always become decimal, and Arithmetic converts every operand
            // to decimal. The DevExpress criteria language reads 2 as an Int32 and 1.5 as a Double
            // unless a suffix says otherwise.
            if (char.IsDigit(c) || c == '.')
            {
                int start = _p;
                while (_p < _s.Length && (char.IsDigit(_s[_p]) || _s[_p] == '.')) _p++;
                return decimal.Parse(_s.Substring(start, _p - start), CultureInfo.InvariantCulture);
            }
            if (c == '[')
            {
                int close = _s.IndexOf(']', _p);
                if (close < 0) throw new FormatException("Unclosed [ in expression: " + _s);
                string name = _s.Substring(_p + 1, close - _p - 1);
                _p = close + 1;
                return Resolve(name);
            }
            if (c == '?')
            {
                _p++;
                return Resolve("Parameters." + Name());
            }
            string word = Name();
            // A DateTime constant written between # signs fails here with a FormatException,
            // because '#' starts no token in this stub. The DevExpress criteria language reads
            // such a literal as a date.
            if (word.Length == 0) throw new FormatException("Unexpected '" + c + "' in expression: " + _s);
            if (Take("("))
            {
                List<object> args = new List<object>();
                if (!Take(")"))
                {
                    do { args.Add(Or()); } while (Take(","));
                    if (!Take(")")) throw new FormatException("Expected ) in expression: " + _s);
                }
                return Call(word, args);
            }
            switch (word.ToLowerInvariant())
            {
                case "true": return true;
                case "false": return false;
                case "null": return null;
            }
            return Resolve(word);
        }

        private string Name()
        {
            int start = _p;
            while (_p < _s.Length && (char.IsLetterOrDigit(_s[_p]) || _s[_p] == '_' || _s[_p] == '.')) _p++;
            return _s.Substring(start, _p - start);
        }

        /// <summary>A name the data does not hold reads as null.</summary>
        private object Resolve(string name)
        {
            _resolve(name, out object value);
            return value == DBNull.Value ? null : value;
        }

        private static object Call(string function, List<object> args)
        {
            switch (function.ToLowerInvariant())
            {
                case "iif":
                    // Iif(cond1, value1, cond2, value2, ..., elseValue)
                    for (int i = 0; i + 1 < args.Count; i += 2)
                        if (IsTrue(args[i])) return args[i + 1];
                    return args.Count % 2 == 1 ? args[args.Count - 1] : null;
                case "len":
                    return args[0] == null ? null : (object)Convert.ToString(args[0], CultureInfo.CurrentCulture).Length;
                case "getdate":
                    return args[0] == null ? null : (object)Convert.ToDateTime(args[0], CultureInfo.CurrentCulture).Date;
            }
            // Only Iif, Len and GetDate are known; any other function name throws here. The
            // DevExpress criteria language also has many other functions, such as Substring,
            // Concat and Today.
            throw new FormatException("Unknown function " + function);
        }

        internal static bool IsNumber(object v)
        {
            return v is decimal || v is int || v is long || v is short || v is byte || v is double || v is float
                || v is uint || v is ulong || v is ushort || v is sbyte;
        }

        private static object Arithmetic(char op, object a, object b)
        {
            if (a == null || b == null) return null;
            if (op == '+' && (a is string || b is string))
                return Convert.ToString(a, CultureInfo.CurrentCulture) + Convert.ToString(b, CultureInfo.CurrentCulture);
            decimal x = Convert.ToDecimal(a, CultureInfo.CurrentCulture), y = Convert.ToDecimal(b, CultureInfo.CurrentCulture);
            switch (op)
            {
                case '+': return x + y;
                case '-': return x - y;
                case '*': return x * y;
                default: return x / y;
            }
        }

        /// <summary>Null compares false with anything (except Is Null); numbers compare by value.</summary>
        private static object Compare(string op, object a, object b)
        {
            if (a == null || b == null)
                return (op == "<>" || op == "!=") ? (object)(a != null || b != null) : (op == "=" || op == "==") ? (object)(a == null && b == null) : false;
            int c = CompareValues(a, b);
            switch (op)
            {
                case "=": case "==": return c == 0;
                case "<>": case "!=": return c != 0;
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                default: return c >= 0;
            }
        }

        internal static int CompareValues(object a, object b)
        {
            if (a == null || a == DBNull.Value) return b == null || b == DBNull.Value ? 0 : -1;
            if (b == null || b == DBNull.Value) return 1;
            if (IsNumber(a) && IsNumber(b))
                return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
            if (a is bool ba && b is bool bb) return ba.CompareTo(bb);
            if (a is string sa && b is string sb) return string.CompareOrdinal(sa, sb);
            if (a.GetType() == b.GetType() && a is IComparable ca) return ca.CompareTo(b);
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }
    }
}
