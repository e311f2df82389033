/*
 * Describes a kind of calendar entry with its class, colours and flags, plus a list type for such
 * kinds and a wrapper holding a class ID.
 */
using System;
using System.Collections.Generic;

namespace EvroLor.Utils
{
    /// <summary>
    /// Eine Art von Kalendereintrag (Urlaub, Krankheit, Überstunden ...). CalClass ordnet sie einer
    /// Klasse zu (z.B. LEAVESUB_ABSENCE, OVERTIME_MADE, OVERTIME_TAKEN, ZE_MOD_ABSENCE_DAYS, FLEXI_CAPTION).
    /// </summary>
    [Serializable]
    public class CalendarEntryType
    {
        public int ID { get; set; }
        public string AbsName { get; set; } = string.Empty;
        public string CalClass { get; set; } = string.Empty;
        public string ClassLabel { get; set; } = string.Empty;
        // ARGB
        public int BackColor { get; set; }
        public int ForeColor { get; set; }
        public bool IsOvertime { get; set; }
        /// <summary>
        /// When false, CalendarEntry.TotalChargeValueInDays returns 0 for entries of this kind, so
        /// nothing is charged to the vacation account.
        /// </summary>
        public bool IsCalculatedInVacationAccount { get; set; }
        public bool Visible { get; set; } = true;
        public bool VisibleInApp { get; set; } = true;
        public bool PlanMode { get; set; }
    }

    /// <summary>
    /// Adds no members of its own; it only names the list type.
    /// </summary>
    [Serializable]
    public class CalendarEntryTypeList : List<CalendarEntryType>
    {
    }

    [Serializable]
    public class CalendarEntryClass
    {
        public string ClassID { get; set; }

        public CalendarEntryClass(string classID)
        {
            ClassID = classID;
        }
    }
}
