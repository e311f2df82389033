/*
 * Defines message kinds, message contexts and entry warning levels, and a message object that ties
 * a kind and a context to a user and a long text.
 */
using System;

namespace EvroLor.Utils
{
    public enum AType
    {
        Error,
        Warning,
        Message,
        Info
    }

    public enum MessageContext
    {
        ARCW_MSGCTX_FORBIDDEN,
        ARCW_MSGCTX_EXCEEDS,
        ARCW_MSGCTX_COLLISION,
        ARCW_MSGCTX_DEPUTYCOLLISION
    }

    /// <summary>
    /// Levels combine bitwise, so APPROVAL_REQUIRED | ENTRY_DENIED is 3 and NONE (0) means neither.
    /// </summary>
    [Flags]
    public enum EntryCreationWarningLevel
    {
        NONE = 0,
        APPROVAL_REQUIRED = 1,
        ENTRY_DENIED = 2
    }

    /// <summary>
    /// Eine Meldung einer Prüfung oder Aktion des Abwesenheitsmanagements zu einem Benutzer.
    /// </summary>
    [Serializable]
    public class ActionMessageEX
    {
        public AType ActionType { get; set; }
        public MessageContext MsgContext { get; set; }
        public AbsenceUser AssociatedUser { get; set; }
        public string LongText { get; set; }

        /// <summary>
        /// Stores the arguments as given, without checks.
        /// </summary>
        public ActionMessageEX(AType actionType, MessageContext msgContext, AbsenceUser associatedUser, string longText)
        {
            ActionType = actionType;
            MsgContext = msgContext;
            AssociatedUser = associatedUser;
            LongText = longText;
        }
    }
}
