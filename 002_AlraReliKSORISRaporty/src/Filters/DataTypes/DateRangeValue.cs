/*
 * Holds a date filter as a preset code plus an optional start (Od) and end (Do), where null leaves
 * that side of the range open. Assigning Typ stores the code and then recomputes the bounds from
 * today's date or from the DateTimeExtension week and month helpers. For the custom codes it keeps
 * bounds the user already entered. The static OPCJE list pairs translated labels with these codes
 * for a combo box. OPCJE_OKRESLONE is derived from OPCJE and drops the codes that leave a bound
 * open or select everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;
using AlraRel.Tools.Extensions;
using AlraRel.Tools.Forms;
using AlraRel.DevExpressTools.Translations;

namespace AlraRel.iKSORIS.Raporty.Filters.DataTypes
{
    public class DateRangeValue
    {
        /// <summary>
        /// Starts at 0 without the setter running, so a new instance keeps the today-based Od and
        /// Do defaults until Typ is assigned.
        /// </summary>
        private int _Typ;

        public int Typ
        {
            get { return _Typ; }
            set
            {
                // The code is stored before the switch, so inside the cases below the Od getter
                // already reflects the new code; code 7 depends on this.
                _Typ = value;
                // Codes not listed here fall to default: Typ still changes but Od and Do keep
                // their previous values.
                switch (_Typ)
                {
                    // Code 0 clears both bounds, so neither side restricts the range.
                    case 0:
                        Od = null;
                        Do = null;
                        break;
                    // Code 1 keeps any bounds the user already set and fills only a missing side
                    // with today.
                    case 1:
                        if (Od == null)
                        {
                            Od = DateTime.Now.Date;
                        }
                        if (Do == null)
                        {
                            Do = DateTime.Now.Date;
                        }
                        break;
                    case 4:
                        Od = DateTime.Now.Date;
                        Do = DateTime.Now.Date;
                        break;
                    // Codes 10 and -10 shift today by one day either way, giving a single-day
                    // range for tomorrow or yesterday.
                    case 10:
                        Od = DateTime.Now.Date.AddDays(1);
                        Do = DateTime.Now.Date.AddDays(1);
                        break;
                    case -10:
                        Od = DateTime.Now.Date.AddDays(-1);
                        Do = DateTime.Now.Date.AddDays(-1);
                        break;
                    case 5:
                        Od = DateTimeExtension.GetStartOfCurrentWeek();
                        Do = DateTimeExtension.GetEndOfCurrentWeek();
                        break;
                    case 6:
                        Od = DateTimeExtension.GetStartOfCurrentMonth();
                        Do = DateTimeExtension.GetEndOfCurrentMonth();
                        break;
                    // Code -11 reuses the current week's bounds moved back seven days.
                    case -11:
                        Od = DateTimeExtension.GetStartOfCurrentWeek().AddDays(-7);
                        Do = DateTimeExtension.GetEndOfCurrentWeek().AddDays(-7);
                        break;
                    case -12:
                        Od = DateTimeExtension.GetStartOfLastMonth();
                        Do = DateTimeExtension.GetEndOfLastMonth();
                        break;
                    // Code 11 starts the day after the current week's end and runs to seven days
                    // after it, a seven-day span.
                    case 11:
                        Od = DateTimeExtension.GetEndOfCurrentWeek().AddDays(1);
                        Do = DateTimeExtension.GetEndOfCurrentWeek().AddDays(7);
                        break;
                    // Code 12 moves the first day of the current month forward a month, then adds
                    // a month and subtracts a day, so the range is exactly next calendar month
                    // whatever its length.
                    case 12:
                        Od = DateTimeExtension.GetStartOfCurrentMonth().AddMonths(1);
                        Do = Od.Value.AddMonths(1).AddDays(-1);
                        break;
                    // Codes 3 and 101 leave the end open; 3 keeps an existing start, while 101
                    // always restarts from tomorrow.
                    case 3:
                        if (Od == null)
                        {
                            Od = DateTime.Now.Date;
                        }
                        Do = null;
                        break;
                    case 101:
                        Od = DateTime.Now.Date.AddDays(1);
                        Do = null;
                        break;
                    // Codes 2, -102 and -103 leave the start open; 2 keeps an existing end, the
                    // others overwrite it.
                    case 2:
                        if (Do == null)
                        {
                            Do = DateTime.Now.Date;
                        }
                        Od = null;
                        break;
                    case -102:
                        Do = DateTime.Now.Date.AddDays(-1);
                        Od = null;
                        break;
                    case -103:
                        Od = null;
                        Do = DateTimeExtension.GetEndOfLastMonth();
                        break;
                    case 7:
                        // Typ is already 7 here, so this reads Do through the Od getter; today is
                        // written into _Od only when Do is null, and _Od is not returned while the
                        // code stays 7.
                        if (Od == null)
                        {
                            Od = DateTime.Now.Date;
                        }
                        if (Do == null)
                        {
                            Do = DateTime.Now.Date;
                        }
                        break;
                    // Rolling windows include today: going back 6 days gives seven days in total,
                    // and going back 29 below gives thirty.
                    case -13:
                        Od = DateTime.Now.Date.AddDays(-6);
                        Do = DateTime.Now.Date;
                        break;
                    case -14:
                        Od = DateTime.Now.Date.AddDays(-29);
                        Do = DateTime.Now.Date;
                        break;
                    // Year codes 106, -112 and 112 span the first to the last day of the current,
                    // previous or next calendar year.
                    case 106:
                        Od = new DateTime(DateTime.Today.Year, 1, 1);
                        Do = new DateTime(DateTime.Today.Year, 12, 31);
                        break;
                    case -112:
                        Od = new DateTime(DateTime.Today.Year - 1, 1, 1);
                        Do = new DateTime(DateTime.Today.Year - 1, 12, 31);
                        break;
                    case 112:
                        Od = new DateTime(DateTime.Today.Year + 1, 1, 1);
                        Do = new DateTime(DateTime.Today.Year + 1, 12, 31);
                        break;
                    default:
                        break;
                }
            }
        }

        private DateTime? _Od = DateTime.Now.Date;
        public DateTime? Od
        {
            get
            {
                // For code 7 the start mirrors Do, so a single chosen day needs only Do; every
                // other code returns the stored _Od.
                return Typ == 7 ? Do : _Od;
            }
            set
            {
                _Od = value;
            }
        }
        /// <summary>
        /// Null means there is no upper bound.
        /// </summary>
        public DateTime? Do { get; set; } = DateTime.Now.Date;

        //Wszystko 0
        //Zdefiniowany okres 1
        //Od 3
        //Od jutra 101
        //Do 2
        //Do wczoraj -102
        //Do konca poprzedniego m -103

        //Wybrany dzien 7
        //Wczoraj -10
        //Dzisiaj 4
        //Jutro 10
        //Aktualny tydzien 5
        //Aktualny miesiac 6
        //Aktualny rok 106
        //Poprzedni tydzien -11
        //Poprzedni miesiac -12
        //Poprzedni rok -112
        //Nasytepny tydzien 11
        //Nasytepny miesiac 12
        //Nastepny rok 112
        //Ostatnie 7 dni -13
        //Ostatnie 30 dni -14

        public static List<ComboBoxItem> OPCJE = new List<ComboBoxItem>{
                new ComboBoxItem(TranslatorExtension.Translate("{wszystko}","Wszystko"),0),
                new ComboBoxItem(TranslatorExtension.Translate("{zdefiniowany_okres}","Zdefiniowany okres"),1),
                new ComboBoxItem(TranslatorExtension.Translate("{od_wybranej_daty}","Od wybranej daty"),3),
                new ComboBoxItem(TranslatorExtension.Translate("{od_jutra}","Od jutra"),101),
                new ComboBoxItem(TranslatorExtension.Translate("{do_wybranej_daty}","Do wybranej daty"),2),
                new ComboBoxItem(TranslatorExtension.Translate("{do_wczoraj}","Do wczoraj"),-102),
                new ComboBoxItem(TranslatorExtension.Translate("{do_konca_poprzedniego_miesiaca}","Do końca poprzedniego miesiąca"),-103),
                new ComboBoxItem(TranslatorExtension.Translate("{wybrany_dzien}","Wybrany dzień"),7),
                new ComboBoxItem(TranslatorExtension.Translate("{wczoraj}","Wczoraj"),-10),
                new ComboBoxItem(TranslatorExtension.Translate("{dzisiaj}","Dzisiaj"),4),
                new ComboBoxItem(TranslatorExtension.Translate("{jutro}","Jutro"),10),
                new ComboBoxItem(TranslatorExtension.Translate("{aktualny_tydzien}","Aktualny tydzień"),5),
                new ComboBoxItem(TranslatorExtension.Translate("{aktualny_miesiac}","Aktualny miesiąc"),6),
                new ComboBoxItem(TranslatorExtension.Translate("{aktualny_rok}","Aktualny rok"),106),
                new ComboBoxItem(TranslatorExtension.Translate("{poprzedni_tydzien}","Poprzedni tydzień"),-11),
                new ComboBoxItem(TranslatorExtension.Translate("{poprzedni_miesiac}","Poprzedni miesiąc"),-12),
                new ComboBoxItem(TranslatorExtension.Translate("{poprzedni_rok}","Poprzedni rok"),-112),
                new ComboBoxItem(TranslatorExtension.Translate("{nastepny_tydzien}","Następny tydzień"),11),
                new ComboBoxItem(TranslatorExtension.Translate("{nastepny_miesiac}","Następny miesiąc"),12),
                new ComboBoxItem(TranslatorExtension.Translate("{nastepny_rok}","Następny rok"),112),
                new ComboBoxItem(TranslatorExtension.Translate("{ostatnie_7_dni}","Ostatnie 7 dni"),-13),
                new ComboBoxItem(TranslatorExtension.Translate("{ostatnie_30_dni}","Ostatnie 30 dni"),-14)
            };

        /// <summary>
        /// These are the codes that leave one or both bounds open. Static initializers run in
        /// textual order, so this list must stay above OPCJE_OKRESLONE, with OPCJE above both, or
        /// the Where would read a null list during type initialization.
        /// </summary>
        private static List<int> NIEOKRESLONE = new List<int>() { 0, 3, 101, 2, -102, -103 };
        //Od, od jutra, do, do wczoraj, wszystko, do konca mies
        public static List<ComboBoxItem> OPCJE_OKRESLONE = OPCJE.Where(cb => !NIEOKRESLONE.Contains(cb.IntValue)).ToList();
    }
}
