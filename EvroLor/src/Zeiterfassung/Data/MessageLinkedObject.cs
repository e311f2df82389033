/*
 * Records what a message is linked to (nothing, a user, a stamp action, a stamp issue or a day
 * issue) and converts it to and from three stored columns: an ID, an int flag and a date. Static
 * factories build each kind with the fields it needs. DBID and DBFlags project an instance onto
 * the columns, and ForDBData reverses that projection. Stored values that are missing degrade to
 * Empty().
 */
using System;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data
{
    public class MessageLinkedObject
    {
        /// <summary>
        /// Private, so instances come only from the factories and from the initializer inside
        /// ForDBData. Each of these sets Type together with its matching fields.
        /// </summary>
        private MessageLinkedObject()
        {
        }

        public MessageLinkedObjectType Type { get; set; }

        public long? UserID { get; set; }

        public long? TimeStampID { get; set; }

        public TimeTableDayIssue DayIssue { get; set; }

        public DateTimeOffset? LinkedDate { get; set; }

        public TimeTableIssue StampIssue { get; set; }

        public long? StampActionID { get; set; }

        /// <summary>
        /// The single ID stored for this link is the field that matches Type, or null for None and
        /// for any unlisted type. For example, ForAction(7) gives DBID 7. DayIssue reads UserID,
        /// because its date travels through LinkedDate.
        /// </summary>
        public long? DBID
        {
            get
            {
                switch (Type)
                {
                    case MessageLinkedObjectType.User:
                        return UserID;
                    case MessageLinkedObjectType.DayIssue:
                        return UserID;
                    case MessageLinkedObjectType.StampAction:
                        return StampActionID;
                    case MessageLinkedObjectType.StampIssue:
                        return TimeStampID;
                }
                return null;
            }
        }

        /// <summary>
        /// Only the two issue kinds store their issue enum here, as an int; every other Type gives
        /// null. For example, ForIssueWithStamp(issue, 42) gives DBID 42 and DBFlags (int)issue.
        /// </summary>
        public int? DBFlags
        {
            get
            {
                switch (Type)
                {
                    case MessageLinkedObjectType.DayIssue:
                        return (int)DayIssue;
                    case MessageLinkedObjectType.StampIssue:
                        return (int)StampIssue;
                }
                return null;
            }
        }

        public static MessageLinkedObject Empty()
        {
            MessageLinkedObject result = new MessageLinkedObject();
            result.Type = MessageLinkedObjectType.None;
            return result;
        }

        public static MessageLinkedObject ForAction(long actionID)
        {
            MessageLinkedObject result = new MessageLinkedObject();
            result.Type = MessageLinkedObjectType.StampAction;
            result.StampActionID = actionID;
            return result;
        }

        public static MessageLinkedObject ForIssueWithStamp(TimeTableIssue issue, long timeStampID)
        {
            MessageLinkedObject result = new MessageLinkedObject();
            result.Type = MessageLinkedObjectType.StampIssue;
            result.StampIssue = issue;
            result.TimeStampID = timeStampID;
            return result;
        }

        public static MessageLinkedObject ForIssueWithDay(TimeTableDayIssue issue, DateTimeOffset date)
        {
            MessageLinkedObject result = new MessageLinkedObject();
            result.Type = MessageLinkedObjectType.DayIssue;
            result.DayIssue = issue;
            result.LinkedDate = date;
            return result;
        }

        /// <summary>
        /// Rebuilds a link from stored columns. A known type that lacks a required value returns
        /// Empty() instead of throwing, and only a dbType outside the switch raises
        /// ArgumentException.
        /// </summary>
        public static MessageLinkedObject ForDBData(int dbType, long? dbID, DateTimeOffset? dbDate, int? dbFlags)
        {
            switch ((MessageLinkedObjectType)dbType)
            {
                case MessageLinkedObjectType.None:
                    return Empty();
                case MessageLinkedObjectType.User:
                    // User links are built inline because no factory exists for them. The object
                    // initializer may call the private constructor because it runs inside the
                    // class.
                    if (dbID != null)
                        return new MessageLinkedObject { Type = MessageLinkedObjectType.User, UserID = dbID };
                    else
                        return Empty();
                case MessageLinkedObjectType.StampAction:
                    if (dbID != null)
                        return ForAction(dbID.Value);
                    else
                        return Empty();
                case MessageLinkedObjectType.StampIssue:
                    // The stamp ID and the flags are both required, so dbID 42 with dbFlags null
                    // yields Empty().
                    if ((dbID != null)
                        && (dbFlags != null))
                        return ForIssueWithStamp((TimeTableIssue)dbFlags.Value, dbID.Value);
                    else
                        return Empty();
                case MessageLinkedObjectType.DayIssue:
                    // Day issues are keyed by date and flags only. dbID is ignored here, so UserID
                    // stays null on the rebuilt object.
                    if ((dbDate != null)
                        && (dbFlags != null))
                        return ForIssueWithDay((TimeTableDayIssue)dbFlags.Value, dbDate.Value);
                    else
                        return Empty();
                default:
                    throw new ArgumentException("DBType is not recognized");
            }
        }
    }
}
