/*
 * Computes calendar boundaries from today's local date. Every result is at midnight, and each end
 * value is the last day itself, not the moment after it.
 */
using System;

namespace AlraRel.Tools.Extensions
{
    /// <summary>
    /// Dni graniczne bieżącego tygodnia (od poniedziałku do niedzieli) i miesięcy, jako daty bez godziny.
    /// </summary>
    public static class DateTimeExtension
    {
        public static DateTime GetStartOfCurrentWeek()
        {
            DateTime dzis = DateTime.Now.Date;
            // DayOfWeek counts from Sunday as 0, so adding 6 and taking mod 7 gives the days since
            // Monday. Monday gives 0 and Sunday gives 6.
            return dzis.AddDays(-(((int)dzis.DayOfWeek + 6) % 7));
        }

        public static DateTime GetEndOfCurrentWeek()
        {
            return GetStartOfCurrentWeek().AddDays(6);
        }

        public static DateTime GetStartOfCurrentMonth()
        {
            DateTime dzis = DateTime.Now.Date;
            return new DateTime(dzis.Year, dzis.Month, 1);
        }

        public static DateTime GetEndOfCurrentMonth()
        {
            // The first of next month minus one day is the last day of this month, for example the
            // 30th in a 30-day month.
            return GetStartOfCurrentMonth().AddMonths(1).AddDays(-1);
        }

        public static DateTime GetStartOfLastMonth()
        {
            return GetStartOfCurrentMonth().AddMonths(-1);
        }

        public static DateTime GetEndOfLastMonth()
        {
            // The day before the first of this month is the last day of the previous month.
            return GetStartOfCurrentMonth().AddDays(-1);
        }
    }
}
