/*
 * Sums the time between matching start and end stamps of one type, and can count a still-open
 * interval up to now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data
{
    public static class TimeTableEntryUtil
    {
        public static TimeSpan AggregateTimeForType(IEnumerable<TimeTableEntry> timeStamps, long typeID, bool extendToNow)
        {
            var result = TimeSpan.Zero;
            DateTimeOffset? currentStart = null;
            // Entries are taken in the given order, not sorted, so callers must pass them
            // chronologically; a second start while one is open is ignored, and so is an end with
            // none open. Example: start 08:00, start 09:00, end 12:00 gives 4h.
            foreach (var entry in timeStamps.Where(tte => tte.Type.ID == typeID))
            {
                if (entry.IsStart)
                {
                    if (!currentStart.HasValue)
                    {
                        currentStart = entry.TimeStamp;
                    }
                }
                else
                {
                    if (currentStart.HasValue)
                    {
                        result += entry.TimeStamp - currentStart.Value;
                        currentStart = null;
                    }
                }
            }

            if (extendToNow && currentStart.HasValue)
            {
                result += DateTimeUtil.GetCurrentTime() - currentStart.Value;
            }

            return result;
        }
    }
}
