using System;
using System.Collections.Generic;

namespace EvroLor.Utils
{
    public enum DateListType
    {
        Public
    }

    /// <summary>
    /// Ein Tag einer Datumsliste (z.B. ein Feiertag). VacationSubtractionValue ist der Anteil eines
    /// Urlaubstags, der an diesem Tag abgezogen wird: 0 ganzer Feiertag, 0.5 halber, 1 normaler Tag.
    /// </summary>
    [Serializable]
    public class CalendarDate
    {
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public decimal VacationSubtractionValue { get; set; }
    }

    [Serializable]
    public class CalendarDateList : List<CalendarDate>
    {
    }

    /// <summary>
    /// Eine Datumsliste (z.B. die Feiertage einer Region); Unterlisten erben die Tage ihrer Eltern.
    /// </summary>
    [Serializable]
    public class Datelist
    {
        public int DateListID { get; set; }
        public string DateListName { get; set; } = string.Empty;
        public DateListType DateListType { get; set; } = DateListType.Public;
        // ARGB
        public int ForeColor { get; set; } = unchecked((int)0xFF000000);
        public int BackColor { get; set; } = unchecked((int)0xFFFFFFFF);
        public Datelist Parent { get; set; }
        public DateListCollection DateLists { get; set; } = new DateListCollection();
        public CalendarDateList Dates { get; set; } = new CalendarDateList();

        public Datelist()
        {
        }

        public Datelist(int dateListId, string dateListName = "", DateListType dateListType = DateListType.Public)
        {
            DateListID = dateListId;
            DateListName = dateListName;
            DateListType = dateListType;
        }

        /// <summary>
        /// Die Tage der Eltern (die Wurzel zuerst) und dann die eigenen.
        /// </summary>
        public List<CalendarDate> GetAllDates()
        {
            List<CalendarDate> result = Parent == null ? new List<CalendarDate>() : Parent.GetAllDates();
            result.AddRange(Dates);
            return result;
        }
    }

    [Serializable]
    public class DateListCollection : List<Datelist>
    {
        /// <summary>
        /// Alle Listen mit allen Unterlisten, jede Liste vor ihren Kindern.
        /// </summary>
        public List<Datelist> GetAllDateListsRecursive()
        {
            List<Datelist> result = new List<Datelist>();
            foreach (Datelist list in this)
            {
                result.Add(list);
                result.AddRange(list.DateLists.GetAllDateListsRecursive());
            }
            return result;
        }
    }
}
