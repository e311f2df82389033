/*
 * Describes one calendar event within a day; TimeTableDay reads TimeType to decide whether the
 * event covers a half day, a fixed length or a start-end period, and reads IsWorkTime to decide
 * whether to add it or subtract it.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class TimeTableDayEvent
    {
        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public bool IsWorkTime { get; set; }

        [DataMember]
        public EventTimeTypes TimeType { get; set; }

        /// <summary>
        /// This is not a DataMember, so data-contract transfer does not carry it.
        /// </summary>
        public EventClass Class { get; set; }

        [DataMember]
        public DateTimeOffset? StartTime { get; set; }

        [DataMember]
        public DateTimeOffset? EndTime { get; set; }

        [DataMember]
        public TimeSpan? FixedLength { get; set; }

        [DataMember]
        public int? ForeColor { get; set; }

        [DataMember]
        public int? BackColor { get; set; }

        [DataMember]
        public string Comment { get; set; }
    }
}
