/*
 * Describes a message between parties, with its type, urgency, linked object and lifecycle dates.
 * MessageParty names a sender or recipient by a party type plus at most one ID, is built only
 * through its factory methods, and converts to and from a type code plus one nullable ID.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    [DataContract]
    public class TimeTableMessage
    {
        [DataMember]  
        public long ID { get; set; }
        [DataMember]
        public MessageType Type { get; set; }
        [DataMember]
        public MessageParty RecipientParty { get; set; }
        [DataMember]
        public MessageParty SenderParty { get; set; }
        [DataMember]
        [Obsolete]
        public string MessageText { get; set; }
        [DataMember]
        [Obsolete]
        public string MessageSubject { get; set; }

        [DataMember]
        public MessageLinkedObject LinkedObject { get; set; }
        [DataMember]
        public MessageUrgencyLevel UrgencyLevel { get; set; }
        [DataMember]
        public DateTimeOffset CreationDate { get; set; }
        
        /// <summary>
        /// The Is* members are serialized; their empty private setters, which the serializer needs,
        /// ignore the data, so a flag read back still follows its date.
        /// </summary>
        [DataMember]
        public bool IsSent { get { return SentDate != null; } private set { } }
        [DataMember]
        public DateTimeOffset? SentDate { get; set; }

        [DataMember]
        public bool IsRead { get { return ReadDate != null; } private set { } }
        [DataMember]
        public DateTimeOffset? ReadDate { get; set; }

        [DataMember]
        public bool IsActedOn { get { return ActedOnDate != null; } private set { } }
        [DataMember]
        public DateTimeOffset? ActedOnDate { get; set; }

        [DataMember]
        public bool IsObsolete { get { return ObsoletionDate != null; } private set { } }
        [DataMember]
        public DateTimeOffset? ObsoletionDate { get; set; }
    }

    public class MessageParty
    {
        /// <summary>
        /// The private constructor forces construction through the factories below, each of which
        /// sets only the ID that fits its party type.
        /// </summary>
        private MessageParty() { }

        public MessagePartyType Type { get; set; }

        public long? UserID { get; set; }

        public int? OrgUnitID { get; set; }

        /// <summary>
        /// Beware, the semantics of this depend on <see cref="Type"/> (and the usage of the DB column it uses might differ as well).
        /// </summary>
        public long? DBID
        {
            // OrgUnit parties return OrgUnitID and all others return UserID, which is null for
            // System and Admins parties and holds the user for both leader types.
            get { return Type == MessagePartyType.OrgUnit ? OrgUnitID : UserID; }
        }

        public static MessageParty ForSingleUser(long userID) { return new MessageParty { Type = MessagePartyType.User, UserID = userID }; }
        public static MessageParty ForOrgUnit(int unitID) { return new MessageParty { Type = MessagePartyType.OrgUnit, OrgUnitID = unitID }; }
        public static MessageParty ForSystem() { return new MessageParty { Type = MessagePartyType.System }; }
        public static MessageParty ForAdmins() { return new MessageParty { Type = MessagePartyType.Admins }; }
        public static MessageParty ForAllLeadersOfUser(long userID) { return new MessageParty { Type = MessagePartyType.AllLeadersForUser, UserID = userID }; }
        public static MessageParty ForFirstLeaderOfUser(long userID) { return new MessageParty { Type = MessagePartyType.FirstLeaderForUser, UserID = userID }; }

        public static MessageParty ForDBData(int dbType, long? dbID)
        {
            // Reverses DBID: the int is cast to MessagePartyType; the user, org-unit and leader
            // types need dbID set or Value throws InvalidOperationException; the org-unit ID is
            // narrowed to int; and an unknown type throws ArgumentException. Example:
            // ForDBData((int)p.Type, p.DBID) rebuilds a party with the same type and ID.
            switch ((MessagePartyType)dbType)
            {
                case MessagePartyType.System:   return ForSystem();
                case MessagePartyType.Admins:   return ForAdmins();
                case MessagePartyType.User:     return ForSingleUser(dbID.Value);
                case MessagePartyType.OrgUnit:  return ForOrgUnit((int)dbID.Value);
                case MessagePartyType.AllLeadersForUser:  return ForAllLeadersOfUser(dbID.Value);
                case MessagePartyType.FirstLeaderForUser:  return ForFirstLeaderOfUser(dbID.Value);
                default:                        throw new ArgumentException("DBType is not recognized");
            }
        }
    }
}
