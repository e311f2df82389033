/*
 * Joins a start and an end TimeTableEntry into one interval, where either side may be null for an
 * interval that is still open or an end without a start; the shared fields come from whichever
 * entry exists.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class TimeTableEntryPair
    {
        [DataMember]
        public TimeTableEntry StartEntry { get; set; }

        [DataMember]
        public TimeTableEntry EndEntry { get; set; }

        public long UserID
        {
            get
            {
                // Falls back to EndEntry when StartEntry is null; with both null this throws
                // NullReferenceException.
                return (StartEntry ?? EndEntry).UserID;
            }
        }

        public String Comment
        {
            get
            {
                return (StartEntry ?? EndEntry).Comment;
            }
        }

        public TimeTableType Type
        {
            get { return (StartEntry ?? EndEntry).Type; }
        }

        public DateTimeOffset? StartTime
        {
            get { return StartEntry == null ? default(DateTimeOffset?) : StartEntry.TimeStamp; }
        }

        public DateTimeOffset? EndTime
        {
            get { return EndEntry == null ? default(DateTimeOffset?) : EndEntry.TimeStamp; }
        }

        public TimeSpan? Length
        {
            get
            {
                return (StartTime == null || EndTime == null) ? (TimeSpan?)null : (EndTime.Value - StartTime.Value);
            }
        }

        public TimeSpan LengthOrWithGivenEnd(DateTimeOffset GivenEnd)
        {
            // Uses GivenEnd only while EndEntry is missing; StartEntry must be set or Value
            // throws. Example: a start at 08:00, no end and a GivenEnd of 12:30 give 4h30.
            return (EndTime ?? GivenEnd) - StartTime.Value;
        }

        public override string ToString()
        {
            return Type.ToString() + " from " + ((StartTime != null) ? StartTime.Value.ToString("u") : "N/A") + " to " + ((EndTime != null) ? EndTime.Value.ToString("u") : "N/A");
        }
    }
}
