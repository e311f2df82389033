/*
 * Represents one serializable start or end stamp of a time type for a user, with project,
 * processing and manual-edit data. DBTimeStamp adds a small type-dependent tick offset to the
 * millisecond-truncated time, so stamps sharing a millisecond sort by kind. GetBaseUri builds an
 * internal object link from the id.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Evrolor.Common.Core.Zeiterfassung.Interfaces;

    [Serializable]
    [DataContract]
    [KnownType(typeof(DateTimeOffset))]
    public class TimeTableEntry : IHyperlinkObject
    {
        [DataMember]
        public long ID { get; set; }

        [DataMember]
        public long UserID { get; set; }

        [DataMember]
        public TimeTableType Type { get; set; }

        [DataMember]
        public DateTimeOffset TimeStamp { get; set; }

        [XmlIgnore]
        public DateTimeOffset DBTimeStamp
        {
            get
            {
                // The getter truncates to milliseconds and then adds the offset, while the setter
                // rounds to milliseconds. A read after a write therefore returns the rounded value
                // plus the offset.
                return DateTimeUtil.TruncateToMilliseconds(this.TimeStamp).AddTicks(
                    this.GetSortingDeltaInTicks());
            }

            set
            {
                this.TimeStamp = DateTimeUtil.RoundToMilliseconds(value);
            }
        }

        private long GetSortingDeltaInTicks()
        {
            int typeMultiplier;

            if (this.IsCheckInOut)
            {
                typeMultiplier = (this.IsStart ? -1 : 1) * 5;
            }
            else
            {
                typeMultiplier = (this.IsStart ? 1 : -1) * 10;
            }

            // With 10,000 ticks per millisecond this gives -2,000 for a check-in start, -1,000 for
            // another type's end, +1,000 for its start, and +2,000 for a check-out. Within one
            // millisecond a check-in therefore sorts first, other spans close before new ones
            // open, and the check-out sorts last.
            return TimeSpan.TicksPerMillisecond / typeMultiplier;
        }

        [DataMember]
        public bool IsStart { get; set; }

        [DataMember]
        public TimeTableProject Project { get; set; }

        [DataMember]
        public int ProcessID { get; set; }

        [DataMember]
        public bool IsValid { get; set; } = true;

        [DataMember]
        public bool IsDeleted { get; set; } = false;

        [DataMember]
        public bool IsProcessed { get; set; }

        [DataMember]
        public bool IsSynchronized { get; set; }

        [DataMember]
        public bool IsPending { get; set; } = false;

        [DataMember]
        public long ManuallySetByID { get; set; }

        [DataMember]
        public DateTimeOffset ManuallySetDate { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public long KundeID { get; set; } = 0L;

        [DataMember]
        public bool AutoWorktime { get; set; } = false;

        /// <summary>
        /// Both flags come from Type's ID, so Type must be set before they, DBTimeStamp or ToString
        /// are read.
        /// </summary>
        public bool IsCheckInOut => this.Type.IsCheckInOut;

        public bool IsPause => this.Type.IsPause;

        public override string ToString()
            =>
                this.Type.ToString() + " (" + (this.IsStart ? "start" : "end") + ") at "
                + this.TimeStamp.ToString("u");

        public Uri GetBaseUri()
        {
            // The id is serialized with format "g" into the path, and port -1 leaves no explicit
            // port in the URI.
            string url = "object/entry/" + SerializationUtil.SerializeForUrl<long>(this.ID, "g");
            UriBuilder uri = new UriBuilder("aze", "local", -1, url, "");
            return uri.Uri;
        }
    }
}
