/*
 * Holds the inputs for a monthly report: an application path, an employee and a month. Monat
 * always holds the first day of a month at midnight, because the setter drops the day and the
 * time; setting the 17th at 14:30 stores the 1st at 00:00. It starts as the first of the current
 * month. mitarbeiterId gives 0 without an employee, but the other employee getters need
 * mitarbeiter to be set.
 */
using System;

namespace Evrolor.Zeiterfassung.Data
{
    public class AuswertungMonatsberichtParameter:DTO
    {

        private DateTime _monat = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

        public string ApplicationPath { get; set; }

        public Mitarbeiter mitarbeiter { get; set; }

        public string mitarbeiterName { get { return mitarbeiter.FullName; } }
        public UInt64 mitarbeiterId { get { UInt64 id = 0; if (mitarbeiter != null) { id = mitarbeiter.ID; }; return id; } }
        public string mitarbeiterPersonalnummer { get { return mitarbeiter.PersonnelNumber; } }
        public string mitarbeiterAbteilung { get { return mitarbeiter.OrgUnit.Name; } }

        public DateTime Monat
        {
            get
            {
                return _monat;
            }
            set
            {
                _monat = new DateTime(value.Year, value.Month, 1);
            }
        }
    }
}
