namespace Evrolor.Zeiterfassung.Data
{
    /// <summary>
    /// What a MessageLinkedObject points to; stored as int in the database.
    /// </summary>
    public enum MessageLinkedObjectType
    {
        None,
        User,
        StampAction,
        StampIssue,
        DayIssue
    }

    /// <summary>
    /// Sender or recipient kind of a MessageParty; stored as int in the database.
    /// </summary>
    public enum MessagePartyType
    {
        System,
        Admins,
        User,
        OrgUnit,
        AllLeadersForUser,
        FirstLeaderForUser
    }

    public enum MessageType
    {
    }

    public enum MessageUrgencyLevel
    {
    }
}
