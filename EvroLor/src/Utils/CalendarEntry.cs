using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroLor.Utils
{
    /// <summary>
    /// Ein Kalendereintrag (Abwesenheit oder Überstunden) mit seinem Änderungsverlauf.
    /// </summary>
    [Serializable]
    public class CalendarEntry
    {
        public ulong ID { get; set; }
        public AbsenceUser User { get; set; } = new AbsenceUser();
        // Ohne Vertreter ein leerer Benutzer (ID 0).
        public AbsenceUser Deputy { get; set; } = new AbsenceUser();
        public CalendarEntryType Type { get; set; } = new CalendarEntryType();
        public CalendarEntryDayTime EntryDayTime { get; set; } = new CalendarEntryDayTime("ALL_DAY", "");
        public DateTime EntryStart { get; set; }
        public DateTime EntryEnd { get; set; }
        public DateTime EntryTimeStamp { get; set; }
        public int OverTimeMinutes { get; set; }
        // NachmittagStartet
        public bool StartNachmittag { get; set; }
        // VormittagEndet
        public bool EndVormittag { get; set; }
        public string Caption { get; set; } = string.Empty;
        public string Comment { get; set; } = string.Empty;
        public List<CalendarEntryChange> ChangeEntries { get; set; } = new List<CalendarEntryChange>();

        /// <summary>
        /// Die ID der letzten Änderung (z.B. APPLICATION); ohne Änderungen leer.
        /// </summary>
        public string ActualStatus
        {
            get { return ChangeEntries.Count == 0 ? string.Empty : ChangeEntries.Last().ChangeID; }
        }

        public string ActualStatusString
        {
            get { return ChangeEntries.Count == 0 ? string.Empty : ChangeEntries.Last().ChangeName; }
        }

        public bool HasPartialApprovalBy(AbsenceUser user)
        {
            return ChangeEntries.Exists(c => c.ChangeID == "PARTIALAPPROVAL" && c.ChangerUser.ID == user.ID);
        }

        /// <summary>
        /// Kalendertage des Eintrags, beide Enden eingeschlossen.
        /// </summary>
        public double TotalLengthInDays
        {
            get { return (EntryEnd.Date - EntryStart.Date).Days + 1; }
        }

        /// <summary>
        /// Arbeitstage des Benutzers im Eintrag: ein halber Tag zählt 0.5, ein Feiertag mit seinem
        /// Abzugswert (0 ganz frei, 0.5 halb).
        /// </summary>
        public double TotalLengthInWorkDays
        {
            get
            {
                double days = 0;
                for (DateTime day = EntryStart.Date; day <= EntryEnd.Date; day = day.AddDays(1))
                    days += GetDayValue(day);
                return days;
            }
        }

        /// <summary>
        /// Die Tage, die vom Urlaubskonto abgezogen werden; 0 für Arten außerhalb des Urlaubskontos.
        /// </summary>
        public double TotalChargeValueInDays
        {
            get { return Type.IsCalculatedInVacationAccount ? TotalLengthInWorkDays : 0; }
        }

        /// <summary>
        /// Der Anteil dieses Tags am Eintrag in Arbeitstagen.
        /// </summary>
        public double GetDayValue(DateTime day)
        {
            if (User.GetWorkTime(day) <= 0)
                return 0;
            double value = 1;
            if (EntryDayTime.ID == "MORNING" || EntryDayTime.ID == "AFTERNOON" ||
                (StartNachmittag && day == EntryStart.Date) || (EndVormittag && day == EntryEnd.Date))
                value = 0.5;
            foreach (CalendarDate holiday in User.ActualRegionHolidays)
                if (holiday.Date.Date == day)
                    value *= (double)holiday.VacationSubtractionValue;
            return value;
        }
    }

    /// <summary>
    /// Eine Änderung des Status eines Eintrags: wer, wann, welche.
    /// </summary>
    [Serializable]
    public class CalendarEntryChange
    {
        public string ChangeID { get; set; }
        public string ChangeName { get; set; }
        public AbsenceUser ChangerUser { get; set; }
        public DateTime ChangeTime { get; set; }
    }

    /// <summary>
    /// Tageszeit des Eintrags: ALL_DAY, MORNING oder AFTERNOON.
    /// </summary>
    [Serializable]
    public class CalendarEntryDayTime
    {
        public string ID { get; set; }
        public string Name { get; set; }

        public CalendarEntryDayTime(string id, string name)
        {
            ID = id;
            Name = name;
        }
    }

    [Serializable]
    public class CalendarEntryList : List<CalendarEntry>
    {
        public EntryCreationWarningLevel HighestWarnLevel { get; set; }

        public double TotalOvertimeInHours
        {
            get { return this.Sum(e => e.OverTimeMinutes) / 60.0; }
        }
    }
}
