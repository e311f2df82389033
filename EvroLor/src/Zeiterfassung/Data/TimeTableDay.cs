/*
 * Collects one user's day, meaning the weekly-rule target, calendar events, holidays and punched
 * time stamps, and derives planned time, actual time and the balance between them. Planned time
 * starts from WeekRuleWorkTime, scaled per half day by holidays and by full- or half-day events,
 * then shifted by events with a fixed length or a start and end. Actual time comes from
 * TimeTableEntryUtil summing check-in/out and pause pairs in TimeStamps, extended to the current
 * moment when the day is today. The lists are get-only and start empty, so callers fill them in
 * place before reading any derived value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Xml.Serialization;
using Evrolor.Common;
using Evrolor.Zeiterfassung.Data.Interfaces;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class TimeTableDay : IHyperlinkObject
    {
        #region Properties

        [DataMember]
        public DateTimeOffset Date { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public TimeSpan WeekRuleWorkTime { get; set; }

        [DataMember]
        public List<TimeTableDayEvent> CalendarEntries { get; } = new List<TimeTableDayEvent>();

        [DataMember]
        public List<TimeTableHoliday> Holidays { get; } = new List<TimeTableHoliday>();

        [DataMember]
        public List<TimeTableEntry> TimeStamps { get; } = new List<TimeTableEntry>();

        [DataMember]
        public TimeSpan SetUpTime { get; set; }

        public bool IsWeekRuleWorkDay { get { return WeekRuleWorkTime.TotalSeconds > 0; } }



        #region Account balance

        [DataMember]
        public TimeSpan RegularWorkTime
        {
            get
            {
                // With several holidays the smallest multiplier wins, and with none it is 1.0.
                // Example: an 8h rule with holidays at 0.5 and 0 gives 0h.
                return TimeSpan.FromSeconds(WeekRuleWorkTime.TotalSeconds
                    * Holidays.Select(hd => hd.Multiplier).DefaultIfEmpty(1.0).Min());
            }
        }

        public bool IsRegularWorkDay { get { return RegularWorkTime.TotalSeconds > 0; } }

        [DataMember]
        public TimeSpan AccountPlannedWorkTime { get { return CalculatePlannedWorkTime(ignoreZeMod: true); } }

        #endregion

        #region User display

        [DataMember]
        public TimeSpan UserDisplayPlannedWorkTime { get { return CalculatePlannedWorkTime(ignoreZeMod: false); } }

        /// <summary>
        /// Each half day counts half the week-rule time if a work event covers it, nothing if only
        /// a non-work event covers it, and half times the holiday multiplier otherwise;
        /// fixed-length and start-end events are then added if work and subtracted if not, so the
        /// result can be negative. With ignoreZeMod, ZeDays and ZeTimeFromTo events are dropped
        /// only from the non-work half-day check. Example: an 8h rule, no holiday, a morning
        /// non-work event and a 1h non-work length event give a factor of 0 + 0.5, which is 4h, and
        /// 4h minus 1h gives 3h.
        /// </summary>
        private TimeSpan CalculatePlannedWorkTime(bool ignoreZeMod)
        {
            var multiplier = Holidays.Select(hd => hd.Multiplier).DefaultIfEmpty(1.0).Min();

            // Determine the amount of work that's surely free
            var fixedNonWorkEvents = CalendarEntries
                .Where(ce => ignoreZeMod ? (ce.Class != EventClass.ZeDays && ce.Class != EventClass.ZeTimeFromTo) : true)
                .Where(ce => !ce.IsWorkTime);
            var fixedWorkEvents = CalendarEntries
                .Where(ce => ce.IsWorkTime);

            var hasFixedMorningNonWorkEvent = fixedNonWorkEvents.Any(ce => ce.TimeType == EventTimeTypes.MorningEntry || ce.TimeType == EventTimeTypes.AllDay);
            var hasFixedAfternoonNonWorkEvent = fixedNonWorkEvents.Any(ce => ce.TimeType == EventTimeTypes.AfternoonEntry || ce.TimeType == EventTimeTypes.AllDay);
            
            var hasFixedMorningWorkEvent = fixedWorkEvents.Any(ce => ce.TimeType == EventTimeTypes.MorningEntry || ce.TimeType == EventTimeTypes.AllDay);
            var hasFixedAfternoonWorkEvent = fixedWorkEvents.Any(ce => ce.TimeType == EventTimeTypes.AfternoonEntry || ce.TimeType == EventTimeTypes.AllDay);

            var inflexibleFactor =
                (hasFixedMorningWorkEvent ? 0.5 : (hasFixedMorningNonWorkEvent ? 0 : multiplier / 2)) +
                (hasFixedAfternoonWorkEvent ? 0.5 : (hasFixedAfternoonNonWorkEvent ? 0 : multiplier / 2));
            var inflexiblePlannedWork = TimeSpan.FromSeconds(WeekRuleWorkTime.TotalSeconds * inflexibleFactor);

            var fixedLengths = CalendarEntries.Where(ce => ce.TimeType == EventTimeTypes.LengthInTimeUnits);
            // FixedLength must be set on every LengthInTimeUnits event, and both times on every
            // StartEnd event below, or Value throws InvalidOperationException.
            var sumFixedLengths = TimeSpan.FromSeconds(fixedLengths.Sum(ce => ce.FixedLength.Value.TotalSeconds * (ce.IsWorkTime ? 1 : -1)));

            var fixedPeriods = CalendarEntries.Where(ce => ce.TimeType == EventTimeTypes.StartEnd);
            var sumFixedPeriods = TimeSpan.FromSeconds(fixedPeriods.Sum(ce => (ce.EndTime - ce.StartTime).Value.TotalSeconds * (ce.IsWorkTime ? 1 : -1)));

            var result = inflexiblePlannedWork + sumFixedLengths + sumFixedPeriods;

            return result;
        }

        public bool IsPlannedWorkDay { get { return UserDisplayPlannedWorkTime.TotalSeconds > 0; } }

        #endregion

        #region Actual works

        public TimeSpan ActualPauseTimeSum
        {
            get
            {
                return TimeTableEntryUtil.AggregateTimeForType(TimeStamps, TimeTableType.PAUSE_TYPE_VALUE, extendToNow: Date == DateTimeUtil.GetCurrentTime().Date);
            }
        }

        public TimeSpan ActualWorkTimeSum
        {
            get
            {
                // An exactly zero result is returned without set-up time; otherwise SetUpTime is
                // added twice. Example: 8h raw minus a 30min pause plus 2×5min gives 7h40.
                var value = -ActualPauseTimeSum + RawWorkTime;
                if (value == TimeSpan.Zero)
                {
                    return value;
                }
        
                return value + SetUpTime + SetUpTime;
            }
        }

        #endregion

        #region Total account balance

        /// <summary>
        /// Uses the account plan, which leaves out ZeDays and ZeTimeFromTo non-work events.
        /// Example: 7h40 actual against 8h planned gives -20min.
        /// </summary>
        public TimeSpan TotalWorkTimeBalance { get { return ActualWorkTimeSum - AccountPlannedWorkTime; } }
        
        #endregion
        
        #endregion
        
        #region Other 

        public TimeSpan RawWorkTime
        {
            get
            {
                return TimeTableEntryUtil.AggregateTimeForType(TimeStamps, TimeTableType.CHECKIN_CHECKOUT_TYPE_VALUE, extendToNow: Date == DateTimeUtil.GetCurrentTime().Date);
            }
        }

        public Uri GetBaseUri()
        {
            // Throws NullReferenceException if User is not set; the date is written in the
            // round-trip "o" format.
            return new UriBuilder("aze", "local", -1, "object/userday/" + SerializationUtil.SerializeForUrl(User.ID, "g") + "/" + SerializationUtil.SerializeForUrl(this.Date, "o")).Uri;
        }

        #endregion
    }
}
