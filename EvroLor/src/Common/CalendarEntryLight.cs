/*
 * Holds a reduced copy of a calendar entry, plus checks that sort it into view, pending, completed
 * and deleted groups by ActualStatus.StringId. The converting constructor copies ID, user, dates
 * and a compact type, and gives the entry a fresh status object. The parameterless constructor
 * leaves ActualStatus null, so it must be set before any status check is read. CalendarEntryTypeVM
 * wraps an entry type for a checkable list with four rule flags.
 */
using System;

namespace Evrolor.Common
{
    /// <summary>
    /// Repräsentiert eine CalendarEntry in gekürzter Form.
    /// </summary>
    public class CalendarEntryLight
    {
        public ulong Id { get; set; } = 0;

        public ulong UserId { get; set; } = 0;

        public int UserOrgUnitId { get; set; }

        public string UserFullName { get; set; }

        public System.Nullable<ulong> DeputyId { get; set; }

        public CalendarEntryTypeLight LightType { get; set; }

        public DateTime EntryStart { get; set; }

        public DateTime EntryEnd { get; set; }

        public string DictionaryKey {  get; set; }

        public CalendarEntryActualStatus ActualStatus { get; set; }

        /// <summary>
        /// Counts calendar days inclusively from the whole-day span. Monday 08:00 to Wednesday
        /// 17:00 is 2 days 9 hours, truncated to 2, giving 3. An end before the start gives zero or
        /// less.
        /// </summary>
        public int EntryDaysCount { get { return (this.EntryEnd - this.EntryStart).Days + 1; } }

        private ulong? _SerialID = null;
        public ulong? SerialID
        {
            get { return _SerialID; }
            set { _SerialID = value; }
        }

        public string Comment { get; set; }

        // NachmittagStartet
        public bool StartNachmittag { get; set; } = false;

        // VormittagEndet
        public bool EndVormittag { get; set; } = false;

        public EvroLor.Utils.CalendarEntryDayTime EntryDayTime { get; set; }



        
        public CalendarEntryLight()
        {

        }

        /// <summary>
        /// Erzeugt eine CalendarEntryLite Instanz aus einer CalendarEntry Instanz.
        /// </summary>
        /// <param name="entry">Die CalendarEntry.</param>
        public CalendarEntryLight(EvroLor.Utils.CalendarEntry entry)
        {
            this.Id = entry.ID;

            this.LightType = new CalendarEntryTypeLight(entry.Type.ID, entry.Type.AbsName, entry.Type.ClassLabel);


            this.UserId = entry.User.ID;
            this.UserFullName = entry.User.UserFullName;
            this.EntryStart = entry.EntryStart;
            this.EntryEnd = entry.EntryEnd;       
            this.ActualStatus = new CalendarEntryActualStatus();
        }

        /// <summary>
        /// Überprüft ob die CalendarEntryLite für die Anzeige (in der MOM) geeignet ist.
        /// </summary>
        /// <returns></returns>
        public bool IsForView()
        {
            // An entry is viewable only if its status is one of these nine and it does not end
            // before it starts. CANCELATION, DELETION and CANCELAPPLICATION are never viewable.
            if (this.ActualStatus.StringId == "CREATE" ||
                this.ActualStatus.StringId == "APPROVAL" ||
                this.ActualStatus.StringId == "CHANGE" ||
                this.ActualStatus.StringId == "APPLICATION" ||
                this.ActualStatus.StringId == "DEPUTYAPPROVAL" ||
                this.ActualStatus.StringId == "PARTIALAPPROVAL" ||
                this.ActualStatus.StringId == "PLAN" || 
                this.ActualStatus.StringId == "DISAPPROVAL" ||
                this.ActualStatus.StringId == "RECALCULATION")
                if (EntryStart <= EntryEnd)
                    return true;
            return false;            
        }

        /// <summary>
        /// Pending, completed and deleted use disjoint status sets, so an entry falls into at most
        /// one of them. Statuses such as CREATE, CHANGE or PLAN fall into none.
        /// </summary>
        public bool IsPending
        {
            get {
                string s = this.ActualStatus.StringId;
                return s == "APPLICATION" ||
                       s == "DEPUTYAPPROVAL" ||
                       s == "PARTIALAPPROVAL";
            }
        }

        public bool IsCompleted
        {
            get
            {
                string s = this.ActualStatus.StringId;
                return s == "APPROVAL" ||
                       s == "CANCELAPPLICATION";
            }
        }

        public bool IsDeleted
        {
            get
            {
                string s = this.ActualStatus.StringId;
                return s == "CANCELATION" ||
                       s == "DELETION" ||
                       s == "DISAPPROVAL";
            }
        }
    }

    public class CalendarEntryTypeVM : EvroLor.Utils.CalendarEntryType
    {
        public bool IsChecked { get; set; }

        public bool RuleAPPLICATION { get; set; }
        public bool RuleAPPROVAL { get; set; }
        public bool RuleDISAPPROVAL { get; set; }
        public bool RuleCANCELATION { get; set; }

        /// <summary>
        /// Copies only name, ID and both colors from the given type. All four rule flags start off
        /// and the entry starts checked.
        /// </summary>
        public CalendarEntryTypeVM(EvroLor.Utils.CalendarEntryType entryType)
        {
            this.AbsName = entryType.AbsName;
            this.ID = entryType.ID;
            this.BackColor = entryType.BackColor;
            this.ForeColor = entryType.ForeColor;

            this.RuleAPPLICATION = false;
            this.RuleAPPROVAL = false;
            this.RuleDISAPPROVAL = false;
            this.RuleCANCELATION = false;
            this.IsChecked = true;
        }
    }
}
