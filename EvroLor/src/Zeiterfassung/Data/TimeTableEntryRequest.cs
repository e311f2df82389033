using System;
using System.Runtime.Serialization;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data
{
    /// <summary>
    /// Input for a new stamp, identified by type ID instead of a TimeTableType object.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TimeTableEntryRequest
    {
        [DataMember]
        public long UserID { get; set; }

        [DataMember]
        public int TypeID { get; set; }
        
        [DataMember]
        public DateTimeOffset TimeStamp { get; set; }

        /// <summary>
        /// This will round simultaneous events to the value that the database will eventually record, ignoring rounding issues due to time zones.
        /// </summary>
        public DateTimeOffset DBTimeStamp
        {
            get { return DateTimeUtil.TruncateToMilliseconds(TimeStamp).AddTicks(GetSortingDeltaInTicks()); }
            set { TimeStamp = DateTimeUtil.RoundToMilliseconds(value); }
        }

        private long GetSortingDeltaInTicks()
        {
            int direction;
            // Type ID 0 takes the check-in/out offsets, as IsCheckInOut does in TimeTableEntry.
            // Sort order of equal stamps depends on these two matching.
            if (TypeID == TimeTableType.CHECKIN_CHECKOUT_TYPE_VALUE)
            {
                direction = (IsStart ? -1 : 1) * 5; // (s)tart or (e)nd
            }
            else
            {
                direction = (IsStart ? 1 : -1) * 10; // (e)nd or (s)tart
            }
            return TimeSpan.TicksPerMillisecond / direction;
        }

        [DataMember]
        public bool IsStart { get; set; }

        [DataMember]
        public int ProjectID { get; set; } = 0;

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public bool IsPending { get; set; } = false;

        [DataMember]
        public long KundeID { get; set; } = 0;

        [DataMember]
        public bool AutoWorktime { get; set; } = false;

        // Timestamp Reference ID of OnTheClock or other client where the punch has originated
        [DataMember]
        public ulong TimestampRefId { get; set; } = 0;
    }
}
