/*
 * String substitution helpers. The first overload maps single characters. The other overloads scan
 * the source left to right; at each position they try the keys longest first, append the value of
 * the first match and jump past its key, or else copy one character. Replaced text is never
 * scanned again, and empty keys are dropped. The overloads differ only in the pair type
 * (KeyValuePair or tuple) and in how matching compares (StringComparison, or ignoreCase with a
 * culture).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace AlraRel.iKSORIS.Common.Wydruki.DateTimeFormat2
{
	public static class StringExtension
	{
		/// <summary>
		/// Each character found in fromChars becomes the character at the same index in toChars.
		/// fromChars is cut to the length of toChars so every index is valid. IndexOf takes the
		/// first occurrence, so a repeated character uses its first mapping. Example: "abc" with
		/// "ab" and "xy" gives "xyc".
		/// </summary>
		public static string StrTr(this string src, string fromChars, string toChars)
		{
			StringBuilder builder = new StringBuilder();
			if (fromChars.Length > toChars.Length)
				fromChars = fromChars.Substring(0, toChars.Length);

			int index;
			foreach (char c in src)
			{
				index = fromChars.IndexOf(c);
				if (index >= 0)
					builder.Append(toChars[index]);
				else
					builder.Append(c);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Forwards the tuple array to the tuple overload with ordinal comparison.
		/// </summary>
		public static string StrTr(this string src, params (string from, string to)[] replacePairs)
		{
			return src.StrTr(replacePairs, StringComparison.Ordinal);
		}

		public static string StrTr(this string src, IEnumerable<KeyValuePair<string, string>> replacePairs, StringComparison mode = StringComparison.Ordinal)
		{
			StringBuilder builder = new StringBuilder();
			int i = 0;

			// Empty keys are dropped because they would match everywhere without advancing i.
			// Equal-length keys keep their input order. The query is deferred, so it is filtered
			// and sorted again at each position. Example: pairs D→1 and DD→01 turn "DD-D" into
			// "01-1".
			var rps = replacePairs
				.Where(rp => rp.Key != "")
				.OrderByDescending(rp => rp.Key.Length);

			while (i < src.Length)
			{
				string substring = src.Substring(i);
				bool matched = false;

				foreach (var rp in rps)
				{
					if (substring.StartsWith(rp.Key, mode))
					{
						builder.Append(rp.Value);
						i += rp.Key.Length;
						matched = true;
						break;
					}
				}

				if (!matched)
				{
					builder.Append(src[i]);
					i++;
				}
			}

			return builder.ToString();
		}

		public static string StrTr(this string src, IEnumerable<(string from, string to)> replacePairs, StringComparison mode = StringComparison.Ordinal)
		{
			StringBuilder builder = new StringBuilder();
			int i = 0;

			var rps = replacePairs
				.Where(rp => rp.from != "")
				.OrderByDescending(rp => rp.from.Length);

			while (i < src.Length)
			{
				string substring = src.Substring(i);
				bool matched = false;

				foreach (var rp in rps)
				{
					if (substring.StartsWith(rp.from, mode))
					{
						builder.Append(rp.to);
						i += rp.from.Length;
						matched = true;
						break;
					}
				}

				if (!matched)
				{
					builder.Append(src[i]);
					i++;
				}
			}

			return builder.ToString();
		}

		public static string StrTr(this string src, IEnumerable<KeyValuePair<string, string>> replacePairs, bool ignoreCase, CultureInfo culture = null)
		{
			StringBuilder builder = new StringBuilder();
			int i = 0;

			var rps = replacePairs
				.Where(rp => rp.Key != "")
				.OrderByDescending(rp => rp.Key.Length);

			while (i < src.Length)
			{
				string substring = src.Substring(i);
				bool matched = false;

				foreach (var rp in rps)
				{
					// With a null culture, StartsWith uses the current culture.
					if (substring.StartsWith(rp.Key, ignoreCase, culture))
					{
						builder.Append(rp.Value);
						i += rp.Key.Length;
						matched = true;
						break;
					}
				}

				if (!matched)
				{
					builder.Append(src[i]);
					i++;
				}
			}

			return builder.ToString();
		}

		public static string StrTr(this string src, IEnumerable<(string from, string to)> replacePairs, bool ignoreCase, CultureInfo culture = null)
		{
			StringBuilder builder = new StringBuilder();
			int i = 0;

			var rps = replacePairs
				.Where(rp => rp.from != "")
				.OrderByDescending(rp => rp.from.Length);

			while (i < src.Length)
			{
				string substring = src.Substring(i);
				bool matched = false;

				foreach (var rp in rps)
				{
					if (substring.StartsWith(rp.from, ignoreCase, culture))
					{
						builder.Append(rp.to);
						i += rp.from.Length;
						matched = true;
						break;
					}
				}

				if (!matched)
				{
					builder.Append(src[i]);
					i++;
				}
			}

			return builder.ToString();
		}
	}
}
