/*
 * Represents one punched time stamp: the start or end of a check-in/out, pause or other interval,
 * together with its state flags, project and the record of manual edits. DBTimeStamp gives a sort
 * key that keeps simultaneous stamps in a fixed order, and GetBaseUri gives a link to the entry.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Evrolor.Common;
using Evrolor.Zeiterfassung.Data.Interfaces;

namespace Evrolor.Zeiterfassung.Data
{
    // Important: Whenever you add or delete properties from these entities,
    // you must update the corresponding SELECT clauses in Rodez!
    [Serializable]
    [DataContract]
    [KnownType(typeof(DateTimeOffset))]
    public class TimeTableEntry : IHyperlinkObject
    {
        #region Properties

        [DataMember]
        public long ID { get; set; }

        [DataMember]
        public long UserID { get; set; }

        [DataMember]
        public TimeTableType Type { get; set; }

        [DataMember]
        public DateTimeOffset TimeStamp { get; set; }
        
        /// <summary>
        /// This will round simultaneous events to the value that the database will eventually record, ignoring rounding issues due to time zones.
        /// </summary>
        [XmlIgnore]
        public DateTimeOffset DBTimeStamp
        {
            // The getter drops sub-millisecond ticks and then shifts by GetSortingDeltaInTicks,
            // while the setter rounds to whole milliseconds instead.
            get { return DateTimeUtil.TruncateToMilliseconds(TimeStamp).AddTicks(GetSortingDeltaInTicks()); }
            set { TimeStamp = DateTimeUtil.RoundToMilliseconds(value); }
        }

        private long GetSortingDeltaInTicks()
        {
            int direction;
            if (IsCheckInOut)
            {
                direction = (IsStart ? -1 : 1) * 5; // (s)tart or (e)nd
            }
            else
            {
                direction = (IsStart ? 1 : -1) * 10; // (e)nd or (s)tart
            }
            // TicksPerMillisecond is 10000, so the shift is -2000 ticks for check-in, +2000 for
            // check-out, +1000 for other starts and -1000 for other ends. Within one millisecond a
            // check-in therefore sorts first, then an ending pause, then a starting pause, then
            // the check-out.
            return TimeSpan.TicksPerMillisecond / direction;
        }

        [DataMember]
        public bool IsValid { get; set; } = true;
        
        [DataMember]
        public bool IsDeleted { get; set; } = false;

        [DataMember]
        public bool IsStart { get; set; }

        [DataMember]
        public TimeTableProject Project { get; set; }
        
        [DataMember]
        public bool IsPending { get; set; } = false;

        [DataMember]
        public long KundeID { get; set; } = 0;

        [DataMember]
        public bool AutoWorktime { get; set; } = false;

        [DataMember]
        public int ProcessID { get; set; }

        [DataMember]
        public bool IsProcessed { get; set; }

        [DataMember]
        public bool IsSynchronized { get; set; }

        [DataMember]
        public long ManuallySetByID { get; set; }

        [DataMember]
        public DateTimeOffset ManuallySetDate { get; set; }

        [DataMember]
        public string Comment { get; set; }


        /// <summary>
        /// Both of these read through Type and throw NullReferenceException while Type is unset.
        /// </summary>
        public bool IsCheckInOut { get { return Type.IsCheckInOut; } }

        public bool IsPause { get { return Type.IsPause; } }

        /// <summary>
        /// This is not a DataMember, so data-contract transfer does not carry it.
        /// </summary>
        public NettoZeitKorrekturTyp NettoZeitTyp { get; set; } = NettoZeitKorrekturTyp.Null;

        #endregion

        public override string ToString()
        {
            return Type.ToString() + " (" + (this.IsStart ? "start" : "end") + ") at " + this.TimeStamp.ToString("u");
        }

        public Uri GetBaseUri()
        {
            return new UriBuilder("aze", "local", -1, "object/entry/" + SerializationUtil.SerializeForUrl(ID, "g")).Uri;
        }
    }
}
