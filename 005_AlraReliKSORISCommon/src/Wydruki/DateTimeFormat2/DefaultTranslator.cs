/*
 * Supplies the built-in translations for DateTimeFormat2Provider, supporting only "pl" and "en". A
 * nested dictionary maps each label key to text per language. translate looks up the label first
 * and then the language, and falls back to "-" when either is missing. isLangAvailable lets the
 * provider fall back to "en" before any lookup is made. Each instance builds its own copy of the
 * table.
 */
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Wydruki.DateTimeFormat2
{
	public class DefaultTranslator : IDateTimeFormat2Translator
	{
		/// <summary>
		/// This is an exact, case-sensitive match, so "PL" or "en-US" are reported as unavailable.
		/// </summary>
		public bool isLangAvailable(string lang)
		{
			return lang == "pl" || lang == "en";
		}

		/// <summary>
		/// Both the label and the language must be present. Example: ("{sroda}", "pl") gives
		/// "Środa", while ("{sroda}", "de") gives "-". A null label makes ContainsKey throw.
		/// </summary>
		public string translate(string label, string lang)
		{
			if (_Translations.ContainsKey(label) && _Translations[label].ContainsKey(lang))
				return _Translations[label][lang];
			return "-";
		}

		/// <summary>
		/// Keys must equal, braces included, the strings returned by DateTimeFormat2Provider's
		/// helpers. The skrot and skrot2 day sets share their English text and differ in Polish for
		/// Monday, Saturday and Sunday (Pn/Pon, Sb/Sob, Nd/Niedz).
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _Translations = new Dictionary<string, Dictionary<string, string>>()
		{
			{ "{dzien_tygodnia_skrot_poniedzialek}", new Dictionary<string, string>() { { "pl", "Pn" }, { "en", "Mon" } } },
			{ "{dzien_tygodnia_skrot_wtorek}", new Dictionary<string, string>() { { "pl", "Wt" }, { "en", "Tue" } } },
			{ "{dzien_tygodnia_skrot_sroda}", new Dictionary<string, string>() { { "pl", "Śr" }, { "en", "Wed" } } },
			{ "{dzien_tygodnia_skrot_czwartek}", new Dictionary<string, string>() { { "pl", "Czw" }, { "en", "Thu" } } },
			{ "{dzien_tygodnia_skrot_piatek}", new Dictionary<string, string>() { { "pl", "Pt" }, { "en", "Fri" } } },
			{ "{dzien_tygodnia_skrot_sobota}", new Dictionary<string, string>() { { "pl", "Sb" }, { "en", "Sat" } } },
			{ "{dzien_tygodnia_skrot_niedziela}", new Dictionary<string, string>() { { "pl", "Nd" }, { "en", "Sun" } } },

			{ "{dzien_tygodnia_skrot2_poniedzialek}", new Dictionary<string, string>() { { "pl", "Pon" }, { "en", "Mon" } } },
			{ "{dzien_tygodnia_skrot2_wtorek}", new Dictionary<string, string>() { { "pl", "Wt" }, { "en", "Tue" } } },
			{ "{dzien_tygodnia_skrot2_sroda}", new Dictionary<string, string>() { { "pl", "Śr" }, { "en", "Wed" } } },
			{ "{dzien_tygodnia_skrot2_czwartek}", new Dictionary<string, string>() { { "pl", "Czw" }, { "en", "Thu" } } },
			{ "{dzien_tygodnia_skrot2_piatek}", new Dictionary<string, string>() { { "pl", "Pt" }, { "en", "Fri" } } },
			{ "{dzien_tygodnia_skrot2_sobota}", new Dictionary<string, string>() { { "pl", "Sob" }, { "en", "Sat" } } },
			{ "{dzien_tygodnia_skrot2_niedziela}", new Dictionary<string, string>() { { "pl", "Niedz" }, { "en", "Sun" } } },

			{ "{niedziela}", new Dictionary<string, string>() { { "pl", "Niedziela" }, { "en", "Sunday" } } },
			{ "{poniedzialek}", new Dictionary<string, string>() { { "pl", "Poniedziałek" }, { "en", "Monday" } } },
			{ "{wtorek}", new Dictionary<string, string>() { { "pl", "Wtorek" }, { "en", "Tuesday" } } },
			{ "{sroda}", new Dictionary<string, string>() { { "pl", "Środa" }, { "en", "Wednesday" } } },
			{ "{czwartek}", new Dictionary<string, string>() { { "pl", "Czwartek" }, { "en", "Thursday" } } },
			{ "{piatek}", new Dictionary<string, string>() { { "pl", "Piątek" }, { "en", "Friday" } } },
			{ "{sobota}", new Dictionary<string, string>() { { "pl", "Sobota" }, { "en", "Saturday" } } },

			{ "{stycznia}", new Dictionary<string, string>() { { "pl", "Stycznia" }, { "en", "January" } } },
			{ "{lutego}", new Dictionary<string, string>() { { "pl", "Lutego" }, { "en", "February" } } },
			{ "{marca}", new Dictionary<string, string>() { { "pl", "Marca" }, { "en", "March" } } },
			{ "{kwietnia}", new Dictionary<string, string>() { { "pl", "Kwietnia" }, { "en", "April" } } },
			{ "{maja}", new Dictionary<string, string>() { { "pl", "Maja" }, { "en", "May" } } },
			{ "{czerwca}", new Dictionary<string, string>() { { "pl", "Czerwca" }, { "en", "June" } } },
			{ "{lipca}", new Dictionary<string, string>() { { "pl", "Lipca" }, { "en", "July" } } },
			{ "{sierpnia}", new Dictionary<string, string>() { { "pl", "Sierpnia" }, { "en", "August" } } },
			{ "{wrzesnia}", new Dictionary<string, string>() { { "pl", "Września" }, { "en", "September" } } },
			{ "{pazdziernika}", new Dictionary<string, string>() { { "pl", "Października" }, { "en", "October" } } },
			{ "{listopada}", new Dictionary<string, string>() { { "pl", "Listopada" }, { "en", "November" } } },
			{ "{grudnia}", new Dictionary<string, string>() { { "pl", "Grudnia" }, { "en", "December" } } },

			{ "{miesiac_skrot_styczen}", new Dictionary<string, string>() { { "pl", "Sty" }, { "en", "Jan" } } },
			{ "{miesiac_skrot_luty}", new Dictionary<string, string>() { { "pl", "Lut" }, { "en", "Feb" } } },
			{ "{miesiac_skrot_marzec}", new Dictionary<string, string>() { { "pl", "Mar" }, { "en", "Mar" } } },
			{ "{miesiac_skrot_kwiecien}", new Dictionary<string, string>() { { "pl", "Kwi" }, { "en", "Apr" } } },
			{ "{miesiac_skrot_maj}", new Dictionary<string, string>() { { "pl", "Maja" }, { "en", "May" } } },
			{ "{miesiac_skrot_czerwiec}", new Dictionary<string, string>() { { "pl", "Cze" }, { "en", "Jun" } } },
			{ "{miesiac_skrot_lipiec}", new Dictionary<string, string>() { { "pl", "Lip" }, { "en", "Jul" } } },
			{ "{miesiac_skrot_sierpien}", new Dictionary<string, string>() { { "pl", "Sie" }, { "en", "Aug" } } },
			{ "{miesiac_skrot_wrzesien}", new Dictionary<string, string>() { { "pl", "Wrz" }, { "en", "Sep" } } },
			{ "{miesiac_skrot_pazdziernik}", new Dictionary<string, string>() { { "pl", "Paź" }, { "en", "Oct" } } },
			{ "{miesiac_skrot_listopad}", new Dictionary<string, string>() { { "pl", "Lis" }, { "en", "Nov" } } },
			{ "{miesiac_skrot_grudzien}", new Dictionary<string, string>() { { "pl", "Gru" }, { "en", "Dec" } } }
		};
	}
}
