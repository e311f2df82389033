/*
 * Tests the time-tracking model classes in memory, without a database: day planning and balances,
 * aggregation of stamps, timestamps that keep entries with equal times in a set order, start/end
 * pairs, user state, settings that track changes, message links and issue codes, and report rows.
 * Each test builds plain objects, reads their computed properties or static helpers and compares
 * the results with hand-traced values. Where the Data and Core namespaces each define the same
 * helper, a theory runs the same input through both so they must agree. Fixed static anchor times
 * keep results exact, except in one open-stamp check that compares against the current clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Evrolor.Common;
using Evrolor.Common.Core;
using Evrolor.Common.Core.Zeiterfassung;
using Evrolor.Zeiterfassung.Data;
using Evrolor.Zeiterfassung.Data.Overtime;
using Xunit;
using Core = Evrolor.Common.Core.Zeiterfassung;
using Data = Evrolor.Zeiterfassung.Data;

namespace EvroLor.Tests
{
    /// <summary>
    /// Each test builds a day with an 8 h week-rule time, then adds holidays, calendar events or
    /// stamps and reads the derived plan and balance values.
    /// </summary>
    public class TimeTableDayTests
    {
        /// <summary>
        /// Midnight UTC, so the hour offsets added in Stamp and in StartEnd events are plain clock
        /// hours.
        /// </summary>
        static readonly DateTimeOffset Day = new DateTimeOffset(2024, 3, 5, 0, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Type 0 is the check-in/check-out kind and type 1 the pause, following the kind list in
        /// DBTimeStampSortsEqualStampsAndRoundsOnSet.
        /// </summary>
        static Data.TimeTableEntry Stamp(int type, bool start, double hour) =>
            new Data.TimeTableEntry { Type = new Data.TimeTableType { ID = type }, IsStart = start, TimeStamp = Day.AddHours(hour) };

        static TimeTableDay Plan(params TimeTableDayEvent[] events)
        {
            var d = new TimeTableDay { Date = Day, WeekRuleWorkTime = TimeSpan.FromHours(8) };
            d.CalendarEntries.AddRange(events);
            return d;
        }

        /// <summary>
        /// Without arguments, the event is a free (non-work) event with the default class.
        /// </summary>
        static TimeTableDayEvent Ev(EventTimeTypes t, bool work = false, EventClass c = default(EventClass)) =>
            new TimeTableDayEvent { TimeType = t, IsWorkTime = work, Class = c };

        [Fact]
        public void PlannedTimeFollowsHolidaysAndEvents()
        {
            var day = Plan();
            // With no holidays or events, the displayed plan equals the week-rule time.
            Assert.Equal(TimeSpan.FromHours(8), day.UserDisplayPlannedWorkTime);
            day.Holidays.Add(new TimeTableHoliday { Multiplier = 1.0 });
            day.Holidays.Add(new TimeTableHoliday { Multiplier = 0.5 }); // the smallest multiplier wins
            // 8 h × 0.5 = 4 h, and both the regular time and the account plan follow this holiday
            // multiplier.
            Assert.Equal(TimeSpan.FromHours(4), day.RegularWorkTime);
            Assert.Equal(TimeSpan.FromHours(4), day.AccountPlannedWorkTime);

            // half-day events: a free morning takes its half, a work afternoon counts fully even on a holiday
            day = Plan(Ev(EventTimeTypes.MorningEntry), Ev(EventTimeTypes.AfternoonEntry, work: true));
            day.Holidays.Add(new TimeTableHoliday { Multiplier = 0 });
            // Multiplier 0 removes all regular time, so the day is no regular work day.
            Assert.Equal(TimeSpan.Zero, day.RegularWorkTime);
            Assert.False(day.IsRegularWorkDay);
            // The work afternoon still brings the displayed plan to 4 h, half of the 8 h rule
            // time, so the day counts as planned work.
            Assert.Equal(TimeSpan.FromHours(4), day.UserDisplayPlannedWorkTime);
            Assert.True(day.IsPlannedWorkDay);
            // A free all-day event without a class removes the whole 8 h.
            Assert.Equal(TimeSpan.Zero, Plan(Ev(EventTimeTypes.AllDay)).UserDisplayPlannedWorkTime);
        }

        [Fact]
        public void TimeTrackingEventsLowerOnlyTheDisplayPlan()
        {
            var day = Plan(Ev(EventTimeTypes.AllDay, c: EventClass.ZeDays));
            Assert.Equal(TimeSpan.Zero, day.UserDisplayPlannedWorkTime);
            // The account plan keeps the full 8 h even though the ZeDays event clears the
            // displayed plan.
            Assert.Equal(TimeSpan.FromHours(8), day.AccountPlannedWorkTime);
        }

        [Fact]
        public void FixedLengthsAndPeriodsAddOrSubtract()
        {
            // The sign follows IsWorkTime: work events add and free events subtract. A StartEnd
            // event counts EndTime minus StartTime.
            var day = Plan(
                new TimeTableDayEvent { TimeType = EventTimeTypes.LengthInTimeUnits, FixedLength = TimeSpan.FromHours(2) },
                new TimeTableDayEvent { TimeType = EventTimeTypes.LengthInTimeUnits, FixedLength = TimeSpan.FromMinutes(30), IsWorkTime = true },
                new TimeTableDayEvent { TimeType = EventTimeTypes.StartEnd, StartTime = Day.AddHours(18), EndTime = Day.AddHours(21), IsWorkTime = true },
                new TimeTableDayEvent { TimeType = EventTimeTypes.StartEnd, StartTime = Day.AddHours(9), EndTime = Day.AddHours(10) });
            // 8h - 2h + 0.5h + 3h - 1h
            Assert.Equal(TimeSpan.FromHours(8.5), day.UserDisplayPlannedWorkTime);

            var broken = Plan(new TimeTableDayEvent { TimeType = EventTimeTypes.LengthInTimeUnits });
            // A length event without FixedLength makes reading the plan throw, so that length must
            // always be set.
            Assert.Throws<InvalidOperationException>(() => broken.UserDisplayPlannedWorkTime);
        }

        [Fact]
        public void BalanceCountsWorkMinusPausePlusSetUpTime()
        {
            var day = Plan();
            day.SetUpTime = TimeSpan.FromMinutes(15);
            Assert.Equal(TimeSpan.Zero, day.ActualWorkTimeSum); // no set-up time on an empty day

            // Check-in to check-out runs from 8 to 16.5, so the raw time is 8.5 h including the
            // pause from 12 to 12.5.
            day.TimeStamps.AddRange(new[] { Stamp(0, true, 8), Stamp(1, true, 12), Stamp(1, false, 12.5), Stamp(0, false, 16.5) });
            Assert.Equal(TimeSpan.FromHours(8.5), day.RawWorkTime);
            Assert.Equal(TimeSpan.FromMinutes(30), day.ActualPauseTimeSum);
            Assert.Equal(TimeSpan.FromHours(8.5), day.ActualWorkTimeSum);
            // Balance is actual minus plan: 8.5 h − 8 h = 30 min.
            Assert.Equal(TimeSpan.FromMinutes(30), day.TotalWorkTimeBalance);
        }
    }

    public class TimeTableEntryTests
    {
        /// <summary>
        /// The +1 h offset lets the DBTimeStamp test check that the offset survives the setter.
        /// </summary>
        static readonly DateTimeOffset T0 = new DateTimeOffset(2024, 3, 5, 8, 0, 0, TimeSpan.FromHours(1));

        // (type, start, hours after T0)
        static readonly (int, bool, double)[] Stamps =
        {
            (0, false, 0),   // end without start: skipped
            (0, true, 0), (1, true, 1), (0, true, 0.5), (1, false, 2), (0, false, 4),
            (0, true, 5),    // left open
        };

        /// <summary>
        /// Supplies true for the Data helper and false for the Core helper.
        /// </summary>
        public static IEnumerable<object[]> Copies() => new[] { new object[] { true }, new object[] { false } };

        /// <summary>
        /// Turns the tuples into entries of the chosen copy at T0 plus the given hours, so both
        /// helpers get identical input.
        /// </summary>
        static TimeSpan Aggregate(bool dataCopy, long type, bool extendToNow, IEnumerable<(int t, bool s, double h)> stamps)
        {
            if (dataCopy)
                return Data.TimeTableEntryUtil.AggregateTimeForType(stamps.Select(x =>
                    new Data.TimeTableEntry { Type = new Data.TimeTableType { ID = x.t }, IsStart = x.s, TimeStamp = T0.AddHours(x.h) }), type, extendToNow);
            return Core.TimeTableEntryUtil.AggregateTimeForType(stamps.Select(x =>
                new Core.TimeTableEntry { Type = new Core.TimeTableType { ID = x.t }, IsStart = x.s, TimeStamp = T0.AddHours(x.h) }), type, extendToNow);
        }

        [Theory]
        [MemberData(nameof(Copies))]
        public void AggregateTimeForTypePairsStartsAndEnds(bool dataCopy)
        {
            // For type 0, the leading end is skipped and the start at 0 pairs with the end at 4,
            // giving 4 h. The second start at 0.5 therefore does not restart the pair, and the
            // start at 5 adds nothing without extendToNow. For type 1, the start at 1 and end at 2
            // give 1 h.
            Assert.Equal(TimeSpan.FromHours(4), Aggregate(dataCopy, 0, false, Stamps));
            Assert.Equal(TimeSpan.FromHours(1), Aggregate(dataCopy, 1, false, Stamps));
            // Type 2 has no stamps, so even with extendToNow the total is zero.
            Assert.Equal(TimeSpan.Zero, Aggregate(dataCopy, 2, true, Stamps));

            // Puts a lone start one hour before now. With extendToNow it is measured up to the
            // current time, and the range allows for the clock moving between the two reads.
            var hourAgo = (DateTimeUtil.GetCurrentTime() - T0).TotalHours - 1;
            var open = Aggregate(dataCopy, 0, true, new[] { (0, true, hourAgo) });
            Assert.InRange(open.TotalMinutes, 59.9, 61);
        }

        static readonly DateTimeOffset Ms = T0.AddTicks(5000); // half a millisecond past T0

        // the DBTimeStamp of copy 0 Data.TimeTableEntry, 1 Core.TimeTableEntry, 2 TimeTableEntryRequest
        static (Func<DateTimeOffset> get, Action<DateTimeOffset> set, Func<DateTimeOffset> stamp) Entry(int copy, int type, bool start)
        {
            if (copy == 0)
            {
                var d = new Data.TimeTableEntry { Type = new Data.TimeTableType { ID = type }, IsStart = start, TimeStamp = Ms };
                return (() => d.DBTimeStamp, v => d.DBTimeStamp = v, () => d.TimeStamp);
            }
            if (copy == 1)
            {
                var c = new Core.TimeTableEntry { Type = new Core.TimeTableType { ID = type }, IsStart = start, TimeStamp = Ms };
                return (() => c.DBTimeStamp, v => c.DBTimeStamp = v, () => c.TimeStamp);
            }
            var r = new TimeTableEntryRequest { TypeID = type, IsStart = start, TimeStamp = Ms };
            return (() => r.DBTimeStamp, v => r.DBTimeStamp = v, () => r.TimeStamp);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void DBTimeStampSortsEqualStampsAndRoundsOnSet(int copy)
        {
            // check-out, pause start, pause end, check-in, other start: equal stamps sort
            // check-in, pause end, pause start (and other starts), check-out
            var kinds = new[] { (0, false), (1, true), (1, false), (0, true), (5, true) };
            // Every entry has TimeStamp T0 + 5000 ticks, yet the getter yields T0 plus a kind
            // shift: +2000 for check-out, −2000 for check-in, ±1000 for pause start and end, +1000
            // for other starts. Among equal stamps this orders check-in first and check-out last.
            Assert.Equal(new long[] { 2000, 1000, -1000, -2000, 1000 }, kinds.Select(k => Entry(copy, k.Item1, k.Item2).get().Ticks - T0.Ticks));

            var e = Entry(copy, 0, true);
            e.set(Ms);
            // Setting exactly half a millisecond past T0 gives T0 + 1 ms, and one tick less gives
            // T0, so the setter rounds to whole milliseconds with a half rounding up.
            Assert.Equal(T0.AddMilliseconds(1), e.stamp());
            e.set(Ms.AddTicks(-1));
            Assert.Equal(T0, e.stamp());
            Assert.Equal(T0.Offset, e.get().Offset);
        }

        [Fact]
        public void EntryPairTakesDataFromEitherSide()
        {
            // The two sides differ in user ID and comment, so each assertion shows which side a
            // pair takes its data from.
            var type = new Data.TimeTableType { ID = 1, Name = "Pause" };
            var start = new Data.TimeTableEntry { UserID = 7, Comment = "von", Type = type, TimeStamp = T0 };
            var end = new Data.TimeTableEntry { UserID = 8, Comment = "bis", Type = type, TimeStamp = T0.AddMinutes(45) };

            var both = new TimeTableEntryPair { StartEntry = start, EndEntry = end };
            // With both sides set, the start side gives user and comment, Length is end minus
            // start (45 min), and the given end is ignored.
            Assert.Equal(7, both.UserID);
            Assert.Equal("von", both.Comment);
            Assert.Equal(TimeSpan.FromMinutes(45), both.Length);
            Assert.Equal(TimeSpan.FromMinutes(45), both.LengthOrWithGivenEnd(T0.AddHours(5)));

            var open = new TimeTableEntryPair { StartEntry = start };
            // Without an end, Length is null, the given end is used instead (2 h), and ToString
            // prints the start in "u" format with N/A for the end.
            Assert.Null(open.Length);
            Assert.Equal(TimeSpan.FromHours(2), open.LengthOrWithGivenEnd(T0.AddHours(2)));
            Assert.Equal("Pause from " + T0.ToString("u") + " to N/A", open.ToString());

            var endOnly = new TimeTableEntryPair { EndEntry = end };
            // With only an end, user and comment come from it, but any length needs a start, so
            // LengthOrWithGivenEnd throws.
            Assert.Equal(8, endOnly.UserID);
            Assert.Equal("bis", endOnly.Comment);
            Assert.Throws<InvalidOperationException>(() => endOnly.LengthOrWithGivenEnd(T0));
            // With neither side set, reading UserID throws.
            Assert.Throws<NullReferenceException>(() => new TimeTableEntryPair().UserID);
        }

        [Fact]
        public void GetBaseUriNamesTheEntryInBothCopies()
        {
            // Both entry copies build the same base URI from the ID.
            Assert.Equal("aze://local/object/entry/42", new Data.TimeTableEntry { ID = 42 }.GetBaseUri().ToString());
            Assert.Equal("aze://local/object/entry/42", new Core.TimeTableEntry { ID = 42 }.GetBaseUri().ToString());
        }
    }

    public class UserStateTests
    {
        static Data.TimeTableEntry E(int type, bool start, bool outOfOffice = false) =>
            new Data.TimeTableEntry { Type = new Data.TimeTableType { ID = type, IsOutOfOffice = outOfOffice }, IsStart = start };

        [Fact]
        public void UserStatusDerivesPresenceFromLastStamps()
        {
            // A new status is not at work, counts as out of office, and has no booking type and no
            // active project.
            var s = new UserStatus();
            Assert.False(s.AtWork);
            Assert.True(s.OutOfOffice);
            Assert.Null(s.InType);
            Assert.False(s.IsProjectActive);

            // AtWork follows LastCheck, and a type-0 start in LastStamp yields no InType.
            s.LastCheck = E(0, true);
            s.LastStamp = E(0, true);
            Assert.True(s.AtWork);
            Assert.Null(s.InType); // a check-in is no booking type
            Assert.False(s.OutOfOffice);

            // Starting an out-of-office type makes InType that very type object and sets
            // OutOfOffice. Its end clears both, because LastCheck is still a check-in.
            s.LastStamp = E(3, true, outOfOffice: true);
            Assert.Same(s.LastStamp.Type, s.InType);
            Assert.True(s.OutOfOffice);
            s.LastStamp = E(3, false, outOfOffice: true);
            Assert.Null(s.InType);
            Assert.False(s.OutOfOffice);

            // A check-out in LastCheck makes the user count as out of office again.
            s.LastCheck = E(0, false);
            Assert.True(s.OutOfOffice);

            // Project ID 0 counts as no project, and changing the ID on the same object to 4 makes
            // it active.
            s.RunningProject = new Data.TimeTableProject { ID = 0 };
            Assert.False(s.IsProjectActive);
            s.RunningProject.ID = 4;
            Assert.True(s.IsProjectActive);
        }

        [Fact]
        public void UserAccountStatsAddTodaysBalanceToCarriedBalance()
        {
            var s = new UserAccountStats
            {
                TodayPlannedWorkTime = TimeSpan.FromHours(8),
                TodayActualWorkTime = TimeSpan.FromHours(9),
                AccumulatedWorkTimeBalance = TimeSpan.FromHours(-3)
            };
            // Today's balance is 9 h − 8 h = 1 h, and the current balance is the carried −3 h + 1
            // h = −2 h.
            Assert.Equal(TimeSpan.FromHours(1), s.TodayWorkTimeBalance);
            Assert.Equal(TimeSpan.FromHours(-2), s.CurrentWorkTimeBalance);
        }

        [Fact]
        public void LoginInfoReadsSourceIPv4LittleEndian()
        {
            // The lowest byte comes first: 0x0A01A8C0 splits into C0 A8 01 0A, which is
            // 192.168.1.10. A value past 32 bits throws.
            Assert.Equal(IPAddress.Parse("192.168.1.10"), new LoginInfo { SourceIPData = 0x0A01A8C0 }.SourceIPAddress);
            Assert.Throws<ArgumentOutOfRangeException>(() => new LoginInfo { SourceIPData = 0x1_0000_0000 }.SourceIPAddress);
        }

        [Fact]
        public void UserSettingsTrackRealChangesOnly()
        {
            // New settings show no change and count as actualized.
            var s = new UserSettings();
            Assert.False(s.SomethingChanged);
            Assert.True(s.IsActualized);
            // Writing the values the object already holds does not set the change flag.
            s.LoginUserName = "";
            s.LCID = 0;
            s.SortAscending = true;
            Assert.False(s.SomethingChanged);

            // A real change sets the flag, and SavedSettings clears it.
            s.LoginUserName = "anna";
            Assert.True(s.SomethingChanged);
            s.SavedSettings();
            Assert.False(s.SomethingChanged);
            s.LCID = 1031;
            s.AutoLogin = true;
            s.SavedSettings();

            // ResetSettings restores the defaults, marks the settings as changed and as not
            // actualized. Saving then clears only the change flag, and IsActualized stays false.
            s.ResetSettings();
            Assert.Equal(0, s.LCID);
            Assert.False(s.AutoLogin);
            Assert.Equal("", s.LoginUserName);
            Assert.True(s.SomethingChanged);
            Assert.False(s.IsActualized);
            s.SavedSettings();
            Assert.False(s.SomethingChanged);
            Assert.False(s.IsActualized);
        }
    }

    public class MessageTests
    {
        static readonly DateTimeOffset When = new DateTimeOffset(2024, 3, 5, 0, 0, 0, TimeSpan.Zero);

        [Fact]
        public void LinkedObjectForDBDataRebuildsEachType()
        {
            // For type None, the given id, date and flags are ignored.
            Assert.Equal(MessageLinkedObjectType.None, MessageLinkedObject.ForDBData((int)MessageLinkedObjectType.None, 5, When, 3).Type);

            // StampAction keeps the id and leaves the flags null when none are given.
            var action = MessageLinkedObject.ForDBData((int)MessageLinkedObjectType.StampAction, 5, null, null);
            Assert.Equal(MessageLinkedObjectType.StampAction, action.Type);
            Assert.Equal(5, action.DBID);
            Assert.Null(action.DBFlags);

            // StampIssue keeps the id and flags. Flags 402 fall in the 401–500 band, so the level
            // is SystemWarning.
            var stamp = MessageLinkedObject.ForDBData((int)MessageLinkedObjectType.StampIssue, 6, null, 402);
            Assert.Equal(MessageLinkedObjectType.StampIssue, stamp.Type);
            Assert.Equal(6, stamp.DBID);
            Assert.Equal(402, stamp.DBFlags);
            Assert.Equal(IssueLevel.SystemWarning, stamp.StampIssue.GetIssueLevel());

            // DayIssue keeps the date and flags and drops the id.
            var day = MessageLinkedObject.ForDBData((int)MessageLinkedObjectType.DayIssue, 7, When, 201);
            Assert.Equal(MessageLinkedObjectType.DayIssue, day.Type);
            Assert.Equal(When, day.LinkedDate);
            Assert.Equal(201, day.DBFlags);
            Assert.Null(day.DBID); // a day link carries no user

            var user = MessageLinkedObject.ForDBData((int)MessageLinkedObjectType.User, 8, null, null);
            Assert.Equal(MessageLinkedObjectType.User, user.Type);
            Assert.Equal(8, user.DBID);
        }

        [Theory]
        [InlineData(MessageLinkedObjectType.StampAction, null, true, 1)]
        [InlineData(MessageLinkedObjectType.StampIssue, 6L, true, null)]
        [InlineData(MessageLinkedObjectType.StampIssue, null, true, 1)]
        [InlineData(MessageLinkedObjectType.DayIssue, 7L, false, 1)]
        [InlineData(MessageLinkedObjectType.DayIssue, 7L, true, null)]
        public void LinkedObjectWithMissingDataIsEmpty(MessageLinkedObjectType type, long? id, bool withDate, int? flags)
        {
            // Each row omits data that its type needs: the id for StampAction, the id or flags for
            // StampIssue, the date or flags for DayIssue. Each gives an empty None link and does
            // not throw.
            var o = MessageLinkedObject.ForDBData((int)type, id, withDate ? When : (DateTimeOffset?)null, flags);
            Assert.Equal(MessageLinkedObjectType.None, o.Type);
            Assert.Null(o.DBID);
        }

        [Fact]
        public void MessageIsReadFromDataContractXml()
        {
            // The input is the DataContract XML form, with SentDate written as a DateTime plus
            // OffsetMinutes.
            var message = SerializationUtil.DeserializeFromXML<TimeTableMessage>(
                "<TimeTableMessage xmlns=\"http://schemas.datacontract.org/2004/07/Evrolor.Zeiterfassung.Data\" xmlns:s=\"http://schemas.datacontract.org/2004/07/System\">" +
                "<ID>3</ID><IsSent>false</IsSent><SentDate><s:DateTime>2024-03-05T00:00:00Z</s:DateTime><s:OffsetMinutes>0</s:OffsetMinutes></SentDate></TimeTableMessage>");
            Assert.Equal(3, message.ID);
            Assert.Equal(When, message.SentDate);
            Assert.True(message.IsSent); // follows the date, not the data
        }

        [Fact]
        public void ForDBDataRejectsUnknownTypes()
        {
            // An unknown type code throws ArgumentException for links and for parties alike.
            Assert.Throws<ArgumentException>(() => MessageLinkedObject.ForDBData(99, 1, When, 1));
            Assert.Throws<ArgumentException>(() => MessageParty.ForDBData(99, 1));
        }

        [Fact]
        public void PartyForDBDataRebuildsEachType()
        {
            // Covers every party type: System and Admins drop the id, OrgUnit also exposes it as
            // OrgUnitID, and the rest keep it as DBID.
            foreach (MessagePartyType t in Enum.GetValues(typeof(MessagePartyType)))
            {
                var p = MessageParty.ForDBData((int)t, 12);
                Assert.Equal(t, p.Type);
                var keepsId = t != MessagePartyType.System && t != MessagePartyType.Admins;
                Assert.Equal(keepsId ? 12 : (long?)null, p.DBID);
                Assert.Equal(t == MessagePartyType.OrgUnit ? 12 : (int?)null, p.OrgUnitID);
            }
            // A User party with no id throws.
            Assert.Throws<InvalidOperationException>(() => MessageParty.ForDBData((int)MessagePartyType.User, null));
        }

        [Fact]
        public void IssueLevelFollowsCodeRanges()
        {
            // The bands run 501 and up SystemError, 401–500 SystemWarning, 301–400 BusinessError,
            // 201–300 BusinessWarning, 101–200 Information, 1–100 None, 0 and below Other. Both
            // issue enums share this mapping.
            var codes = new[] { 501, 500, 401, 400, 301, 300, 201, 200, 101, 100, 1, 0, -3 };
            var levels = new List<IssueLevel> // a List: Mono lets an enum array pass for int[]
            {
                IssueLevel.SystemError, IssueLevel.SystemWarning, IssueLevel.SystemWarning, IssueLevel.BusinessError,
                IssueLevel.BusinessError, IssueLevel.BusinessWarning, IssueLevel.BusinessWarning, IssueLevel.Information,
                IssueLevel.Information, IssueLevel.None, IssueLevel.None, IssueLevel.Other, IssueLevel.Other
            };
            Assert.Equal(levels, codes.Select(c => ((TimeTableIssue)c).GetIssueLevel()).ToList());
            Assert.Equal(levels, codes.Select(c => ((TimeTableDayIssue)c).GetIssueLevel()).ToList());
        }

        [Fact]
        public void ActionStatesFallIntoOneGroupEach()
        {
            // Joins the letters of all matching groups, so a state counted in two groups would
            // show two letters and fail the comparison.
            string Group(TimeTableActionStates s) =>
                (s.IsCountedAsExecuted() ? "E" : "") + (s.IsCountedAsPending() ? "P" : "") + (s.IsCountedAsDeleted() ? "D" : "");
            Assert.Equal(new[] { "P", "P", "P", "E", "D", "D" }, new[]
            {
                TimeTableActionStates.Pending, TimeTableActionStates.ApprovedAL, TimeTableActionStates.ApprovedHR,
                TimeTableActionStates.Executed, TimeTableActionStates.Rejected, TimeTableActionStates.CancelledByRequester
            }.Select(Group));
            // An undefined state value falls in no group.
            Assert.Equal("", Group((TimeTableActionStates)42));

            // With the state left at its default, the initiator and initiation time are shown.
            // Once the state is ApprovedAL, the decider is shown and the date is null, since no
            // decision time was set.
            var a = new TimeTableAction { ActionInitiatedUserID = 1, ActionInitiatedTimeStamp = When, ActionDecidedUserID = 2 };
            Assert.Equal(1, a.DisplayUserID);
            Assert.Equal(When, a.DisplayDateTime);
            a.ActionState = TimeTableActionStates.ApprovedAL;
            Assert.Equal(2, a.DisplayUserID);
            Assert.Null(a.DisplayDateTime);
        }
    }

    public class ReportRowTests
    {
        [Theory]
        [InlineData("Urlaub", "Dienstgang", false, false, "Urlaub, Dienstgang")]
        [InlineData("Urlaub", "Dienstgang", true, false, "Dienstgang")]
        [InlineData("Urlaub", "Dienstgang", false, true, "Dienstgang")]
        [InlineData("Urlaub", "", false, false, "Urlaub")]
        [InlineData("", "Dienstgang", true, true, "Dienstgang")]
        public void ZeitbuchungTagDetailsJoinsAbsenceAndPresence(string abw, string anw, bool feiertag, bool wochenende, string expected)
        {
            // Details joins absence and presence with ", " and skips empty parts. On a holiday or
            // a weekend the absence text is dropped.
            Assert.Equal(expected, new ZeitbuchungTag { Abwesenheit = abw, Anwesenheit = anw, IsFeiertag = feiertag, IsWochenende = wochenende }.Details);
        }

        [Fact]
        public void ZeitbuchungTagDetailsNeedsAbsenceText()
        {
            // A null absence text makes Details throw.
            Assert.Throws<NullReferenceException>(() => new ZeitbuchungTag { Anwesenheit = "x" }.Details);
        }

        [Fact]
        public void MonatsberichtDetailsTextsJoinUpToTwoEntries()
        {
            var t = new AuswertungMonatsberichtTagDto();
            Assert.Equal("", t.DetailsKummuliert);

            t.anwesenheitDetails.Add(new AnwesenheitDetail { bezeichnung = "dienstgang" });
            // The first letter of the first text is capitalized.
            Assert.Equal("Dienstgang", t.DetailsKummuliert);

            t.abwesenheitDetails.Add(new AbwesenheitDetail { bezeichnung = "urlaub" });
            t.abwesenheitDetails.Add(new AbwesenheitDetail { bezeichnung = "arzt" });
            // Absence texts are joined with "," and no space, and only the first is capitalized.
            // The combined text adds presence after ", ".
            Assert.Equal("Urlaub,arzt", t.abwesenheitsdetailsKummuliert);
            Assert.Equal("Urlaub,arzt, Dienstgang", t.DetailsKummuliert);

            t.anwesenheitDetails.Clear();
            Assert.Equal("Urlaub,arzt", t.DetailsKummuliert);
            t.abwesenheitDetails.Add(new AbwesenheitDetail { bezeichnung = "kur" });
            // With three absence entries, the absence text becomes empty.
            Assert.Equal("", t.abwesenheitsdetailsKummuliert);
        }

        [Fact]
        public void MonatsberichtWeekEndsByCulture()
        {
            // These are the Saturday and the Sunday of the same weekend.
            var saturday = new AuswertungMonatsberichtTagDto { tagesdatum = new DateTime(2024, 3, 9) };
            var sunday = new AuswertungMonatsberichtTagDto { tagesdatum = new DateTime(2024, 3, 10) };
            using (new CultureScope("de-DE"))
            {
                // IsWochensumme marks the culture's last day of the week: Sunday under de-DE,
                // whose weeks start Monday, and Saturday under en-US, whose weeks start Sunday.
                Assert.False(saturday.IsWochensumme);
                Assert.True(sunday.IsWochensumme);
            }
            using (new CultureScope("en-US"))
            {
                Assert.True(saturday.IsWochensumme);
                Assert.False(sunday.IsWochensumme);
            }
        }

        [Fact]
        public void AddSummenSetsTotalsAndKeepsTheRest()
        {
            // The three values set beforehand are ones AddSummen does not take, so they show it
            // leaves other fields alone.
            var m = new MitarbeiterZeitraumsummen { AZKontoStunden = TimeSpan.FromHours(9), KrankTage = 2, RestUrlaubTage = 4.5 };
            m.AddSummen(TimeSpan.FromHours(1), TimeSpan.FromHours(2), TimeSpan.FromHours(3), TimeSpan.FromHours(4),
                TimeSpan.FromHours(5), TimeSpan.FromHours(6), TimeSpan.FromHours(7), 1.5, 2.5);
            // The seven hour arguments land in order in Soll, Ist, Diff, Ausbezahlt, Genommen,
            // Uebertrag and UeberstundenStand, while AZKontoStunden keeps 9 h.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 9 }.Select(h => TimeSpan.FromHours(h)), new[] { m.SollStunden, m.IstStunden,
                m.DiffStunden, m.AusbezahltStunden, m.GenommenStunden, m.UebertragStunden, m.UeberstundenStand, m.AZKontoStunden });
            Assert.Equal((1.5, 2.5, 2.0, 4.5), (m.UrlaubTage, m.FeierTage, m.KrankTage, m.RestUrlaubTage));
        }

        [Fact]
        public void OvertimeFlagsFollowTypeAndAccount()
        {
            // Each subclass starts with its own kind, but the flags follow Type, so changing Type
            // on a Zahlung flips it to time off.
            var z = new Zahlung();
            var a = new Abfeiern();
            Assert.True(z.IsZahlung);
            Assert.False(z.IsFreizeitausgleich);
            Assert.True(a.IsFreizeitausgleich);
            Assert.False(a.IsZahlung);
            Assert.Equal("init", z.MitarbeiterFullName);

            z.Type = UberstundenEintragArt.Abfeiern;
            Assert.True(z.IsFreizeitausgleich);

            // The default account counts as standard. Sonderkonto sets only its own flag, and
            // Guthaben sets neither.
            Assert.True(z.IsKontoStandard);
            z.Kontotyp = UeberstundenkontoTyp.Sonderkonto;
            Assert.True(z.IsKontoSonderkonto);
            Assert.False(z.IsKontoStandard);
            z.Kontotyp = UeberstundenkontoTyp.Guthaben;
            Assert.False(z.IsKontoSonderkonto || z.IsKontoStandard);
        }

        [Fact]
        public void BerichtRowWritesEveryColumnEncoded()
        {
            // An empty row still writes the columns element.
            Assert.Equal("<row><columns></columns></row>", new BerichtAnwesenheitAbwesenheitData().ToXmlNode());

            // Names, Types and Values are read index by index as parallel arrays. Mitarbeiter does
            // not appear in the output.
            var row = new BerichtAnwesenheitAbwesenheitData
            {
                Names = new[] { "Tag", "Stunden" },
                Types = new[] { "string", "double" },
                Values = new object[] { "Mo & Di", 8 },
                Mitarbeiter = "Anna"
            };
            // Values are XML-encoded, so & becomes &amp;.
            Assert.Equal("<row><columns>"
                + "<column><name>Tag</name><type>string</type><value>Mo &amp; Di</value></column>"
                + "<column><name>Stunden</name><type>double</type><value>8</value></column>"
                + "</columns></row>", row.ToXmlNode());
        }

        [Fact]
        public void SetSelectedSetsOnlyTheListedDays()
        {
            // Days in the dictionary are numbered 0 for Sunday through 6 for Saturday.
            var t = new TerminEinheitDef { DienstagAusgewaehlt = true, MittwochAusgewaehlt = true, SamstagAusgewaehlt = true };
            string Days() => string.Concat(new[] { t.MontagAusgewaehlt, t.DienstagAusgewaehlt, t.MittwochAusgewaehlt,
                t.DonnerstagAusgewaehlt, t.FreitagAusgewaehlt, t.SamstagAusgewaehlt, t.SonntagAusgewaehlt }.Select(b => b ? "x" : "-"));
            // All days are cleared first and the listed keys are then applied. Key 9 is ignored,
            // and the pre-set Tuesday, Wednesday and Saturday end up cleared.
            t.SetSelected(new Dictionary<int, bool> { { 1, true }, { 0, true }, { 9, true }, { 3, false } });
            Assert.Equal("x-----x", Days());
            t.SetSelected(new Dictionary<int, bool> { { 2, true }, { 4, true }, { 5, true }, { 6, true } });
            Assert.Equal("-x-xxx-", Days());
            // A null dictionary throws.
            Assert.Throws<NullReferenceException>(() => t.SetSelected(null));
        }
    }
}
