/*
 * Extends the user with what absence calculations need: a default deputy, the weekly work pattern,
 * holiday lists and a memo. GetWorkTime turns a date into a WorkWeekDay through
 * WorkDay.ToWorkWeekDay and sums the hours of matching WorkDay entries, so the work pattern must
 * be filled before day values are computed.
 */
using System;
using System.Collections.Generic;
using EvroLor.UserManagement;

namespace EvroLor.Utils
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    /// <summary>
    /// Ein Benutzer mit den Daten, die das Abwesenheitsmanagement zum Rechnen braucht.
    /// </summary>
    [Serializable]
    public class AbsenceUser : User
    {
        public AbsenceUser DefaultDeputy { get; set; }
        public List<WorkDay> WorkDays { get; set; } = new List<WorkDay>();
        public Datelist DefaultHolidayDateList { get; set; } = new Datelist();
        public List<CalendarDate> ActualRegionHolidays { get; set; } = new List<CalendarDate>();
        public string Memo { get; set; }

        public AbsenceUser()
        {
        }

        public AbsenceUser(ulong id, string surName, string firstName) : base(id, surName, firstName)
        {
        }

        /// <summary>
        /// Arbeitszeit in Stunden an diesem Tag; 0 an einem freien Tag.
        /// </summary>
        public double GetWorkTime(DateTime day)
        {
            WorkWeekDay weekDay = WorkDay.ToWorkWeekDay(day.DayOfWeek);
            double time = 0;
            // Every entry for the weekday adds up: Monday entries of 4 and 3.5 hours give 7.5; a
            // weekday without an entry gives 0, which CalendarEntry.GetDayValue treats as a day
            // off.
            foreach (WorkDay workDay in WorkDays)
                if (workDay.WeekDay == weekDay)
                    time += workDay.WorkTime;
            return time;
        }
    }

    [Serializable]
    public class ExtendedNotificationRule
    {
        public AbsenceUser User { get; set; }
        public bool SendMail { get; set; }
    }

    /// <summary>
    /// The order matters: ToWorkWeekDay casts DayOfWeek values minus one onto it, so Monday must
    /// stay first.
    /// </summary>
    public enum WorkWeekDay
    {
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday
    }

    /// <summary>
    /// Ein Arbeitstag der Woche mit seiner Arbeitszeit in Stunden.
    /// </summary>
    [Serializable]
    public class WorkDay
    {
        public WorkWeekDay WeekDay { get; set; }
        public double WorkTime { get; set; }

        public WorkDay(WorkWeekDay weekDay, double workTime)
        {
            WeekDay = weekDay;
            WorkTime = workTime;
        }

        public static WorkWeekDay ToWorkWeekDay(DayOfWeek day)
        {
            // DayOfWeek counts Sunday as 0 and Monday as 1, so Monday gives 1 minus 1 =
            // WorkWeekDay 0 (Monday); Sunday is handled apart because 0 minus 1 would give -1.
            return day == DayOfWeek.Sunday ? WorkWeekDay.Sunday : (WorkWeekDay)((int)day - 1);
        }
    }

    [Serializable]
    public class Skill
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int Percent { get; set; }
        public SkillCategory Category { get; set; }
        public bool Active { get; set; }
        public int Availability { get; set; }
    }

    [Serializable]
    public class SkillCategory
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
