/*
 * Collects what is known when checking whether an employee's month can be closed. This covers the
 * month and its bounds, the previous month, a reference time, when time recording was activated,
 * the entry date, the blocking reason and critical day issues.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using System;
    using System.Collections.Generic;

    using Evrolor.Zeiterfassung.Data;

    public class MonatAbschliessbarInfo
    {
        public DateTime Monat { get; set; }
        
        public Mitarbeiter Mitarbeiter { get; set; }
        
        public DateTimeOffset RefZeitpunkt { get; set; }
        
        public AbschlussVerhinderungsgrund GrundAbschlussverhinderung { get; set; } = AbschlussVerhinderungsgrund.Keiner;
        
        /// <summary>
        /// The map is keyed by issue, so each issue maps to at most one day.
        /// </summary>
        public Dictionary<TimeTableDayIssue, TimeTableDay> KritischeFehler { get; set; }= new Dictionary<TimeTableDayIssue, TimeTableDay>();
        
        public DateTimeOffset AktivierungDerZeiterfassung { get; set; }
        
        public DateTime Vormonat { get; set; }
        
        public DateTime MonatAnfang { get; set; }
        
        public DateTime MonatEnde { get; set; }
        
        public DateTime? Eintrittsdatum { get; set; }
    }
}
