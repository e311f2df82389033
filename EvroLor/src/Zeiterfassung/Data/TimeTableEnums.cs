namespace Evrolor.Zeiterfassung.Data
{
    public enum TimeTableActionTypes
    {
    }

    public enum TimeTableActionStates
    {
        Pending,
        ApprovedAL,
        ApprovedHR,
        Executed,
        Rejected,
        CancelledByRequester
    }

    /// <summary>
    /// An issue of a single stamp; its code range sets the IssueLevel (see TimeTableEnumsExtensions).
    /// </summary>
    public enum TimeTableIssue
    {
    }

    /// <summary>
    /// An issue of a whole day; same code ranges as TimeTableIssue.
    /// </summary>
    public enum TimeTableDayIssue
    {
    }

    public enum IssueLevel
    {
        Other,
        None,
        Information,
        BusinessWarning,
        BusinessError,
        SystemWarning,
        SystemError
    }

    /// <summary>
    /// Which part of the day a calendar event covers.
    /// </summary>
    public enum EventTimeTypes
    {
        AllDay,
        MorningEntry,
        AfternoonEntry,
        StartEnd,
        LengthInTimeUnits
    }

    /// <summary>
    /// Events made by the time tracking module. 0, the default, is any other calendar entry.
    /// </summary>
    public enum EventClass
    {
        ZeDays = 1,
        ZeTimeFromTo = 2
    }

    public enum NettoZeitKorrekturTyp
    {
        Null
    }

    public enum NettoZeitCalculationStatus
    {
    }

    public enum AutoWorktimeStatusFehler
    {
    }

    /// <summary>
    /// The kind of object a RevKommentar is attached to.
    /// </summary>
    public enum KontextTyp
    {
    }

    public enum LoginMethod
    {
    }
}
