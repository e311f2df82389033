using System;
using System.Collections.Generic;

namespace EvroLor.AbsenceManagement
{
    /// <summary>
    /// Die Jahre, in denen Kalendereinträge liegen, aufsteigend; Max ist das letzte, ohne Einträge das laufende Jahr.
    /// </summary>
    [Serializable]
    public class CalendarEntryYearsList : List<int>
    {
        public int Max { get; set; } = DateTime.Now.Year;
    }
}
