/*
 * Holds a user's running project, pause-interruption flag, interrupted type and current Kunde ID
 * as plain settable properties.
 */
namespace Evrolor.Zeiterfassung.Data
{
    public class DBUserState
    {
        public TimeTableProject RunningProject { get; set; }

        public bool IsPauseInterrupted { get; set; }

        public TimeTableType InterruptedType { get; set; }

        public long CurrentKundeID { get; set; }
    }
}
