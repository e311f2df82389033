/*
 * Result holder with a success flag, a Zeitbuchung and an AutoWorktimeStatusFehler value.
 */
using System;

namespace Evrolor.Zeiterfassung.Data
{
    public class AutoWorktimeStatus
    {
        public Boolean Erfolgreich { get; set; }
        public Zeitbuchung Zeitbuchung { get; set; }
        public AutoWorktimeStatusFehler Fehler { get; set; }
    }
}
