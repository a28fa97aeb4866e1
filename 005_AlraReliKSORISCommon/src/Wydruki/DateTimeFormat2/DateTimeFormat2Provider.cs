/*
 * Formats a DateTime with a token pattern. format maps each token to a value: named days and
 * months come from the F helpers as label keys, which the current translator turns into text, and
 * numeric tokens use DateTime formatting. StrTr then substitutes the tokens in the pattern,
 * longest first. The translator is kept in a static field that can be swapped with setTranslator.
 * If no translator is set, it defaults to a DefaultTranslator.
 */
using System;
using System.Collections.Generic;

namespace AlraRel.iKSORIS.Common.Wydruki.DateTimeFormat2
{
	public class DateTimeFormat2Provider
	{
		/// <summary>
		/// Public and static, so one translator serves every caller; setting it to null makes
		/// getTranslator create a new DefaultTranslator.
		/// </summary>
		public static IDateTimeFormat2Translator _Translator;

		public static void setTranslator(IDateTimeFormat2Translator translator)
		{
			_Translator = translator;
		}

		public static IDateTimeFormat2Translator getTranslator()
		{
			if (_Translator == null)
				_Translator = new DefaultTranslator();
			return _Translator;
		}

		public static string format(DateTime data, string format, string lang)
		{
			var zmiennaFunction = new Dictionary<string, string>();
			// A language the translator does not report as available becomes "en"; for example,
			// "de" yields English names with DefaultTranslator.
			if (!getTranslator().isLangAvailable(lang))
				lang = "en";

			// Every token value is computed on each call, even when the pattern does not use it.
			// Matching is case-sensitive and longest-first, so "DDDD" wins over "DD", "DDD2" over
			// "DDD", and "mm" (minutes) never clashes with "MM" (month). There is no escaping, so
			// any literal D, M or g, or RR, in the pattern is substituted too. Example: 9:05 with
			// "gg:mm" gives "09:05", and with "g:mm" gives "9:05".
			zmiennaFunction = new Dictionary<string, string> {
				{ "DDDD", getTranslator().translate(FDzienTygodnia(data), lang) }, // nazwa dnia tygodnia
                { "DDD2", getTranslator().translate(FDzienTygodniaSkrot2(data), lang) }, // obcięta nazwa dnia tygodnia
                { "DDD", getTranslator().translate(FDzienTygodniaSkrot(data), lang) }, // obcięta nazwa dnia tygodnia
                { "DD", data.ToString("dd") }, // numer dnia miesiąca: 01 ... 31
                { "D", data.Day.ToString() }, // numer dnia miesiąca: 1 ... 31
                { "MMMM", getTranslator().translate(FMiesiac(data), lang) }, // nazwa miesiąca
                { "MMM", getTranslator().translate(FMiesiacSkrot(data), lang)  }, // obcięta nazwa miesiąca
                { "MM", data.ToString("MM") }, // numer miesiąca: 01 ... 12
                { "M", data.Month.ToString() }, // numer miesiąca: 1 ... 12
                { "RRRR", data.ToString("yyyy") }, // cztery cyfry roku
                { "RR", data.ToString("yy") }, // dwie cyfry roku
                { "gg", data.ToString("HH") }, // godzina: 00 ... 23
                { "g", data.Hour.ToString() }, // godzina: 0 ... 23
                { "mm", data.ToString("mm") } // minuty: 00 ... 59
            };
			// Replacement values are not rescanned, so a translated name such as "Marca" keeps its
			// M.
			return format.StrTr(zmiennaFunction);
		}

		/**
		 * Zwraca nazwę dnia tygodnia
		 *
		 * @param date data
		 * @return nazwa dnia
		 */

		private static string FDzienTygodnia(DateTime date)
		{
			// Returns a label key, not text; the key must exist in the translator's table, and
			// DefaultTranslator shows "-" for a key it lacks.
			switch ((int)date.DayOfWeek)
			{
				case (int)DayOfWeek.Sunday:
					return "{niedziela}";

				case (int)DayOfWeek.Monday:
					return "{poniedzialek}";

				case (int)DayOfWeek.Tuesday:
					return "{wtorek}";

				case (int)DayOfWeek.Wednesday:
					return "{sroda}";

				case (int)DayOfWeek.Thursday:
					return "{czwartek}";

				case (int)DayOfWeek.Friday:
					return "{piatek}";

				case (int)DayOfWeek.Saturday:
					return "{sobota}";

				default:
					return "";
			}
		}

		/* Zwraca skróconą nazwę dnia tygodnia
				*
				* @param date data
				* @return nazwa dnia
				*/

		private static string FDzienTygodniaSkrot(DateTime date)
		{
			// The same days as FDzienTygodnia, but with the skrot key set used by the DDD token.
			switch ((int)date.DayOfWeek)
			{
				case (int)DayOfWeek.Sunday:
					return "{dzien_tygodnia_skrot_niedziela}";

				case (int)DayOfWeek.Monday:
					return "{dzien_tygodnia_skrot_poniedzialek}";

				case (int)DayOfWeek.Tuesday:
					return "{dzien_tygodnia_skrot_wtorek}";

				case (int)DayOfWeek.Wednesday:
					return "{dzien_tygodnia_skrot_sroda}";

				case (int)DayOfWeek.Thursday:
					return "{dzien_tygodnia_skrot_czwartek}";

				case (int)DayOfWeek.Friday:
					return "{dzien_tygodnia_skrot_piatek}";

				case (int)DayOfWeek.Saturday:
					return "{dzien_tygodnia_skrot_sobota}";

				default:
					return "";
			}
		}
		/* Zwraca skróconą nazwę dnia tygodnia
				*
				* @param date data
				* @return nazwa dnia
				*/

		private static string FDzienTygodniaSkrot2(DateTime date)
		{
			// A second abbreviation key set that feeds the DDD2 token.
			switch ((int)date.DayOfWeek)
			{
				case (int)DayOfWeek.Sunday:
					return "{dzien_tygodnia_skrot2_niedziela}";

				case (int)DayOfWeek.Monday:
					return "{dzien_tygodnia_skrot2_poniedzialek}";

				case (int)DayOfWeek.Tuesday:
					return "{dzien_tygodnia_skrot2_wtorek}";

				case (int)DayOfWeek.Wednesday:
					return "{dzien_tygodnia_skrot2_sroda}";

				case (int)DayOfWeek.Thursday:
					return "{dzien_tygodnia_skrot2_czwartek}";

				case (int)DayOfWeek.Friday:
					return "{dzien_tygodnia_skrot2_piatek}";

				case (int)DayOfWeek.Saturday:
					return "{dzien_tygodnia_skrot2_sobota}";

				default:
					return "";
			}
		}

		/* Zwraca nazwę miesiąca
				*
				* @param date data
				* @return nazwa miesiąca
				*/

		private static string FMiesiac(DateTime date)
		{
			// Month is always 1–12 for a DateTime, so the default branch is not reached.
			switch (date.Month)
			{
				case 1:
					return "{stycznia}";

				case 2:
					return "{lutego}";

				case 3:
					return "{marca}";

				case 4:
					return "{kwietnia}";

				case 5:
					return "{maja}";

				case 6:
					return "{czerwca}";

				case 7:
					return "{lipca}";

				case 8:
					return "{sierpnia}";

				case 9:
					return "{wrzesnia}";

				case 10:
					return "{pazdziernika}";

				case 11:
					return "{listopada}";

				case 12:
					return "{grudnia}";

				default:
					return "";
			}
		}

		/* Zwraca skróconą nazwę miesiąca
				*
				* @param date data
				* @return nazwa miesiąca
				*/

		private static string FMiesiacSkrot(DateTime date)
		{
			// Abbreviated month keys for the MMM token.
			switch (date.Month)
			{
				case 1:
					return "{miesiac_skrot_styczen}";

				case 2:
					return "{miesiac_skrot_luty}";

				case 3:
					return "{miesiac_skrot_marzec}";

				case 4:
					return "{miesiac_skrot_kwiecien}";

				case 5:
					return "{miesiac_skrot_maj}";

				case 6:
					return "{miesiac_skrot_czerwiec}";

				case 7:
					return "{miesiac_skrot_lipiec}";

				case 8:
					return "{miesiac_skrot_sierpien}";

				case 9:
					return "{miesiac_skrot_wrzesien}";

				case 10:
					return "{miesiac_skrot_pazdziernik}";

				case 11:
					return "{miesiac_skrot_listopad}";

				case 12:
					return "{miesiac_skrot_grudzien}";

				default:
					return "";
			}
		}
	}
}
