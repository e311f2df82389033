using System;
using System.Globalization;

namespace Evrolor.Common
{
    /// <summary>
    /// Date helpers. Calendar weeks start on Monday, and week 1 is the week that holds
    /// January 1st, so its Monday may fall in the previous year.
    /// </summary>
    public static class DateTimeUtil
    {
        /// <summary>
        /// Cuts off everything below a whole millisecond; the offset is kept.
        /// </summary>
        public static DateTimeOffset TruncateToMilliseconds(DateTimeOffset value)
        {
            return new DateTimeOffset(value.Ticks - value.Ticks % TimeSpan.TicksPerMillisecond, value.Offset);
        }

        /// <summary>
        /// Rounds to the nearest millisecond; half a millisecond rounds up.
        /// </summary>
        public static DateTimeOffset RoundToMilliseconds(DateTimeOffset value)
        {
            return TruncateToMilliseconds(value.AddTicks(TimeSpan.TicksPerMillisecond / 2));
        }

        public static DateTimeOffset GetCurrentTime()
        {
            return DateTimeOffset.Now;
        }

        /// <summary>
        /// The last day of the week of date, by the first day of week of the culture (a Sunday
        /// for de-DE, a Saturday for en-US). The time of day is dropped.
        /// </summary>
        public static DateTime GetLastDayOfWeek(DateTime date, CultureInfo culture)
        {
            int daysFromFirst = (7 + (int)date.DayOfWeek - (int)culture.DateTimeFormat.FirstDayOfWeek) % 7;
            return date.Date.AddDays(6 - daysFromFirst);
        }

        /// <summary>
        /// Week of the year of date, counted within date's own year: December 31st is in week 53
        /// or 54, never in week 1 of the next year. GetMondayDateOfWeek(GetCalendarWeek(d), d.Year)
        /// is the Monday of d's week.
        /// </summary>
        public static int GetCalendarWeek(DateTime date)
        {
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        }

        /// <summary>
        /// Monday of the given week of year. Week 1 starts on the Monday on or before January 1st,
        /// e.g. week 1 of 2025 starts on 30 December 2024.
        /// </summary>
        public static DateTime GetMondayDateOfWeek(int week, int year)
        {
            DateTime firstOfYear = new DateTime(year, 1, 1);
            DateTime mondayOfWeek1 = firstOfYear.AddDays(-(((int)firstOfYear.DayOfWeek + 6) % 7));
            return mondayOfWeek1.AddDays((week - 1) * 7);
        }
    }
}
