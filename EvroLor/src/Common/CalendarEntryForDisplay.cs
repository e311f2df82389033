/*
 * Flattens a calendar entry into display-ready strings and a foreground color for binding in WPF
 * grids. Each of the three constructors serves a different view and fills only its own subset of
 * properties, leaving the rest null, with ForeColor black unless set. The first builds the length
 * summary, the second an overtime history row, and the third a substitution row showing the latest
 * workflow step. SetForeColor is a separate call that colors a row by ActualStatus, which only the
 * first constructor fills.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Media;

namespace Evrolor.Common
{
    // Diese Klasse wird im Calendar in dem WPF Datagridview gebunden


    /// <summary>
    /// Klasse für die Anzeige eines Eintrages (Abwesenheit, Zeitausgleich) 
    /// 
    /// - wird verwendet in Absencemanagement in der Gesamtübersicht 
    /// - Abwesenheitsmanagement in der MAA und der Mitarbeiterliste 
    /// - ZE-Verwaltung in der MAA und der Mitarbeiterliste 
    /// 
    /// </summary>
    
    public class CalendarEntryForDisplay
    {



        public ulong Id { get; set; }

        public string UserFullName { get; set; }

        public string UserOrgUnitName { get; set; }

        public string  TypeAbsName {get;set;}

        public string ActualStatusString { get; set; }

        public string EntryStartToShortDateString { get; set; }

        public string EntryEndToShortDateString { get; set; }

        public string TotalLengthInWorkDays { get; set; }

        public string TotalLengthInDays { get; set; }

        // EntryChanges
        public string ActualStatus { get; set; }

        public System.Windows.Media.Color ForeColor { get; set; } = Colors.Black;

        public string OverTimeInHours { get; set; } 

        public string When { get; set; }

        public string Type { get; set; }

        public string EntryTimeStamp { get; set; }

        public string ChangeEntriesUserFullName { get; set; }

        public string Comment { get; set; }

        public string ChangeName { get; set; }


        /// <summary>
        /// Builds the summary row. labelForHours is appended only for overtime types, so with the
        /// default empty label an overtime length ends in a trailing space.
        /// </summary>
        public CalendarEntryForDisplay(EvroLor.Utils.CalendarEntry ce, string labelForHours = "") 
        {
            
            this.Id = ce.ID;

            this.TypeAbsName = ce.Type.AbsName;
            this.ActualStatusString = ce.ActualStatusString; 
            this.EntryStartToShortDateString = ce.EntryStart.ToShortDateString();
            this.EntryEndToShortDateString = ce.EntryEnd.ToShortDateString();

            // is OVERTIME 
            if (ce.Type.IsOvertime)
            {
                // compute hours
                double tmphours = System.Math.Abs(ce.OverTimeMinutes) / 60.0d;

                // Minutes are made positive, turned into hours and rounded to two places. For
                // example, -100 minutes gives 1.666… hours, shown as "1.67 h" when the label is
                // "h". 120 minutes shows as "2 h" because "0.##" drops trailing zeros.
                this.TotalLengthInWorkDays = System.Math.Round(tmphours, 2).ToString("0.##") + " " + labelForHours;
            }

            // is calculated in vacation account
            else if (ce.Type.IsCalculatedInVacationAccount)
            {
                // Vacation-account types show the charged day value instead of the raw work-day
                // length, again as an absolute number.
                this.TotalLengthInWorkDays = System.Math.Abs(ce.TotalChargeValueInDays).ToString("0.##");
            }

            // is NOT OVERTIME 
            else
            {
                this.TotalLengthInWorkDays = System.Math.Abs(ce.TotalLengthInWorkDays).ToString("0.##");
            }

            // Calendar days keep their sign, unlike the work-day value above.
            this.TotalLengthInDays = ce.TotalLengthInDays.ToString("0.##");
            this.ActualStatus = ce.ActualStatus;

        }



        /// <summary>
        /// Builds an overtime history row. ChangeEntries must hold at least one item and Comment
        /// must be non-null.
        /// </summary>
        public CalendarEntryForDisplay(EvroLor.Utils.CalendarEntry ce, string labelCalendarEntry, string labelManuallySet)
        {
            this.Id = ce.ID;

            double tmphours = System.Math.Abs(ce.OverTimeMinutes) / 60.0d;
            double tmphoursrounded = System.Math.Round(tmphours, 2);

            // Any other CalClass leaves OverTimeInHours null and ForeColor black. The sign comes
            // from the class, because the minutes were already made positive.
            switch (ce.Type.CalClass)
            {
                case "OVERTIME_MADE":
                    this.ForeColor = Colors.Green;
                    this.OverTimeInHours = "+" + tmphoursrounded;

                    break;
                case "OVERTIME_TAKEN":
                    this.ForeColor = Colors.Red;
                    this.OverTimeInHours = "-" + tmphoursrounded;

                    break;
            }

            // Visible types show the date with start and end times; other types show only the
            // start date.
            if (ce.Type.VisibleInApp == true)
            {
                this.When = ce.EntryStart.ToShortDateString() + " " + ce.EntryStart.ToShortTimeString() + " - " + ce.EntryEnd.ToShortTimeString();

                this.Type = labelCalendarEntry;
            }
            else
            {
                this.When = ce.EntryStart.ToShortDateString();
                this.Type = labelManuallySet;
            }

            this.EntryTimeStamp = ce.EntryTimeStamp.ToString("g");            
            // The changer of the first change entry is shown as the row's author.
            this.ChangeEntriesUserFullName = ce.ChangeEntries[0].ChangerUser.UserFullName;
            this.ActualStatusString = ce.ActualStatusString;
            // Line breaks become two spaces so the comment fits in a single grid row.
            this.Comment = ce.Comment.Replace(System.Environment.NewLine, "  ");

        }



        #region subUser
        /// <summary>
        /// isSubstitutionsBy decides whether the row names the deputy or the entry's own user,
        /// together with that person's org unit.
        /// </summary>
        public CalendarEntryForDisplay(EvroLor.Utils.CalendarEntry ce, bool isSubstitutionsBy)
        {
          
            this.Id = ce.ID;

            if(isSubstitutionsBy)
            {
                // ist Vertretung 
                this.UserFullName = ce.Deputy.UserFullName;
                this.UserOrgUnitName = ce.Deputy.OrgUnit.Name;
            }
            else
            {
                // Nutzer vom Eintrag 
                this.UserFullName = ce.User.UserFullName;
                this.UserOrgUnitName = ce.User.OrgUnit.Name;
            }

            this.TypeAbsName = ce.Type.AbsName;


            // "-" remains when no change entry has one of the four IDs below.
            string tmpActualStatus = "-";

            // Changes are read in list order, and each CREATE, APPLICATION, APPROVAL or
            // CANCELATION overwrites the result, so the last one wins. For CREATE, APPROVAL,
            // CHANGE, the APPROVAL's ChangeName is shown.
            foreach (EvroLor.Utils.CalendarEntryChange myChange in ce.ChangeEntries)
            {
                switch (myChange.ChangeID)
                {
                    case "CREATE":
                        tmpActualStatus = myChange.ChangeName;
                        break;
                    case "APPLICATION":
                        tmpActualStatus = myChange.ChangeName;
                        break;
                    case "APPROVAL":
                        tmpActualStatus = myChange.ChangeName;
                        break;
                    case "CANCELATION":
                        tmpActualStatus = myChange.ChangeName;
                        break;
                }
            }

            this.ChangeName = tmpActualStatus;


            this.EntryStartToShortDateString = ce.EntryStart.ToShortDateString();
            this.EntryEndToShortDateString = ce.EntryEnd.ToShortDateString();
        }
        #endregion subUser

        #region SetForeColor

        /// <summary>
        /// Statuses not listed here, and a null ActualStatus, leave ForeColor unchanged.
        /// </summary>
        public void SetForeColor()
        {


            switch (ActualStatus)
            {
                case "APPLICATION":
                    ForeColor = Colors.Gray;
                    break;
                case "APPROVAL":
                    ForeColor = Colors.Green;
                    break;
                case "CANCELAPPLICATION":
                    ForeColor = Colors.Green;
                    break;
                case "DISAPPROVAL":
                    ForeColor = Colors.Gray;
                    break;
                case "CANCELATION":
                    ForeColor = Colors.Black;
                    break;
                case "DEPUTYAPPROVAL":
                    ForeColor = Colors.Gray;
                    break;
                case "PARTIALAPPROVAL":
                    ForeColor = Colors.Gray;
                    break;
                case "PLAN":
                    ForeColor = Colors.Gray;
                    break;
            }
        }

        #endregion SetForeColor

    }


}
