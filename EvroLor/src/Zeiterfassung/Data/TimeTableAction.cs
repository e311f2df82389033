/*
 * Holds one requested change to a time table entry: who asked for it and when, who decided it and
 * when, the old and new time stamp values, and where the request came from. The record travels
 * through data-contract serialization, while the display members and SourceIPAddress are computed
 * on each read. ActionStatesExtensions sorts the action states into executed, pending and deleted
 * groups for counting.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using Evrolor.Common;
using Evrolor.Zeiterfassung.Data.Interfaces;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class TimeTableAction : IAction, IHyperlinkObject
    {
        #region Properties

        #region General

        [DataMember]
        public long ID { get; set; }

        [DataMember]
        public TimeTableActionTypes ActionType { get; set; }

        [DataMember]
        public TimeTableActionStates ActionState { get; set; }

        [DataMember]
        public long ActionInitiatedUserID { get; set; }

        [DataMember]
        public DateTimeOffset ActionInitiatedTimeStamp { get; set; }

        [DataMember]
        public long ActionDecidedUserID { get; set; }

        [DataMember]
        public DateTimeOffset? ActionDecidedDateTime { get; set; }

        /// <summary>
        /// While the state is Pending the initiator's ID and time stamp are shown; every other
        /// state, including the intermediate approvals, shows the decider's ID and date instead.
        /// </summary>
        public long DisplayUserID { get { return ActionState == TimeTableActionStates.Pending ? ActionInitiatedUserID : ActionDecidedUserID; } }

        public DateTimeOffset? DisplayDateTime { get { return ActionState == TimeTableActionStates.Pending ? ActionInitiatedTimeStamp: ActionDecidedDateTime; } }

        #endregion

        #region TimeTable-specific

        [DataMember]
        public long TimeTableEntryID { get; set; }

        [DataMember]
        public long TargetUserID { get; set; }

        [DataMember]
        public string Comment { get; set; } = string.Empty;

        [DataMember]
        public DateTimeOffset? OldEntryValue { get; set; }

        [DataMember]
        public DateTimeOffset? NewEntryValue { get; set; }

        [DataMember]
        public long SourceIPData { get; set; }

        /// <summary>
        /// Builds an IPv4 address from the stored long on each read; IPAddress throws
        /// ArgumentOutOfRangeException for values below zero or above 0xFFFFFFFF.
        /// </summary>
        public IPAddress SourceIPAddress { get { return new IPAddress(SourceIPData); } }

        [DataMember]
        public string SourceApplicationInfo { get; set; }

        #endregion

        #endregion

        #region Methods

        #region IHyperlink Implementation

        public Uri GetBaseUri()
        {
            return new UriBuilder("aze", "local", -1, "object/entryaction/" + SerializationUtil.SerializeForUrl(ID, "g")).Uri;
        }

        #endregion

        #endregion
    }

    public static class ActionStatesExtensions
    {
        public static bool IsCountedAsExecuted(this TimeTableActionStates state)
        {
            return state == TimeTableActionStates.Executed;
        }

        /// <summary>
        /// An action that has passed the ApprovedAL or ApprovedHR step still awaits execution, so
        /// it counts as pending; a state in none of the three lists yields false from every method
        /// here.
        /// </summary>
        public static bool IsCountedAsPending(this TimeTableActionStates state)
        {
            return state == TimeTableActionStates.Pending
                || state == TimeTableActionStates.ApprovedAL
                || state == TimeTableActionStates.ApprovedHR;
        }

        public static bool IsCountedAsDeleted(this TimeTableActionStates state)
        {
            return state == TimeTableActionStates.Rejected
                || state == TimeTableActionStates.CancelledByRequester;
        }
    }
}
