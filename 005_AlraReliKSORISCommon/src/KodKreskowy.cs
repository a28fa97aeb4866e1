/*
 * Builds and parses a 16-character code that interleaves a two-digit type, a nine-digit Id and a
 * five-character Identyfikator. The string constructor reverses ToString position by position.
 */
using System.Text;

using AlraRel.Tools.Common;

using AlraRel.iKSORIS.Common;
using AlraRel.iKSORIS.Common.Exceptions;

namespace AlraRel.iKSORIS.Common
{
	public class KodKreskowy
	{
		public KodKreskowyTypEnum Typ { get; set; }

		public int Id { get; set; }

		public string Identyfikator { get; set; }

		public KodKreskowy(KodKreskowyTypEnum typ, int id, string identyfikator)
		{
			this.Typ = typ;

			this.Id = id;

			// Only the last five characters are kept, e.g. "1234567" becomes "34567"; null, empty
			// or shorter input becomes "00000".
			if (string.IsNullOrEmpty(identyfikator) || identyfikator.Length < 5)
			{
				this.Identyfikator = "00000";
			}
			else
			{
				this.Identyfikator = identyfikator.Substring(identyfikator.Length - 5, 5);
			}
		}

		public KodKreskowy(string kod)
		{
			// Character layout: 0-1 type, 2 identifier, 3-5 id, 6 identifier, 7-9 id, 10
			// identifier, 11-12 id, 13 identifier, 14 id, 15 identifier.
			if (kod.Length != 16)
			{
				throw new iKsorisException("Błędny format kodu");
			}
			else
			{
				string temp;

				temp = kod.Substring(0, 2);
				int kodKreskowyTyp = 0;
				if (!int.TryParse(temp, out kodKreskowyTyp))
				{
					throw new iKsorisException("Błędny format kodu");
				}

				this.Typ = (KodKreskowyTypEnum)kodKreskowyTyp;

				// The nine id digits are gathered from four runs, e.g. "03A000B000C04D2E" gives
				// "000000042", so Id becomes 42.
				temp = kod.Substring(3, 3) + kod.Substring(7, 3) + kod.Substring(11, 2) + kod[14].ToString();
				int newId = 0;
				if (!int.TryParse(temp, out newId))
				{
					throw new iKsorisException("Błędny format kodu");
				}

				this.Id = newId;

				// Identifier characters are copied without parsing, so letters are allowed there,
				// e.g. "ABCDE" from the code above.
				temp = kod[2].ToString() + kod[6].ToString() + kod[10].ToString() + kod[13].ToString() + kod[15].ToString();

				this.Identyfikator = temp;
			}
		}

		/// <summary>
		/// Type 3, Id 42 and Identyfikator "ABCDE" produce "03A000B000C04D2E". Each identifier slot
		/// falls back to "0" when Identyfikator, counted from its end, is too short to reach that
		/// slot.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(((int)this.Typ).ToString("D2"));
			string idString = this.Id.ToString("D9");

			if (this.Identyfikator.Length >= 5)
			{
				sb.Append(this.Identyfikator[this.Identyfikator.Length - 5]);
			}
			else
			{
				sb.Append("0");
			}

			sb.Append(idString[0]);
			sb.Append(idString[1]);
			sb.Append(idString[2]);

			if (this.Identyfikator.Length >= 4)
			{
				sb.Append(this.Identyfikator[this.Identyfikator.Length - 4]);
			}
			else
			{
				sb.Append("0");
			}

			sb.Append(idString[3]);
			sb.Append(idString[4]);
			sb.Append(idString[5]);

			if (this.Identyfikator.Length >= 3)
			{
				sb.Append(this.Identyfikator[this.Identyfikator.Length - 3]);
			}
			else
			{
				sb.Append("0");
			}

			sb.Append(idString[6]);
			sb.Append(idString[7]);

			if (this.Identyfikator.Length >= 2)
			{
				sb.Append(this.Identyfikator[this.Identyfikator.Length - 2]);
			}
			else
			{
				sb.Append("0");
			}

			sb.Append(idString[8]);

			if (this.Identyfikator.Length >= 1)
			{
				sb.Append(this.Identyfikator[this.Identyfikator.Length - 1]);
			}
			else
			{
				sb.Append("0");
			}

			return sb.ToString();
		}
	}
}
