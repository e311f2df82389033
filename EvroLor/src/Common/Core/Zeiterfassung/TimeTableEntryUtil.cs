/*
 * Sums the durations of start/end pairs of one time type, optionally counting an open span up to
 * the current time.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TimeTableEntryUtil
    {
        public static TimeSpan AggregateTimeForType(
            IEnumerable<TimeTableEntry> timeStamps,
            long typeID,
            bool extendToNow)
        {
            TimeSpan time = new TimeSpan();
            DateTimeOffset? start = null;

            foreach (TimeTableEntry eventTime in
                timeStamps.Where(tte => tte.Type.ID == typeID))
            {
                // Pairs form in input order: a second start while a span is open is ignored, and
                // an end with no open span is dropped.
                if (eventTime.IsStart)
                {
                    if (!start.HasValue)
                    {
                        start = eventTime.TimeStamp;
                    }
                }
                else
                {
                    if (start.HasValue)
                    {
                        // For starts at 8:00 and 8:30 followed by an end at 9:00, the second start
                        // is skipped and one hour is added.
                        time += eventTime.TimeStamp - start.Value;
                        start = null;
                    }
                }
            }

            if (extendToNow && start.HasValue)
            {
                time += DateTimeUtil.GetCurrentTime() - start.Value;
            }

            return time;
        }
    }
}
