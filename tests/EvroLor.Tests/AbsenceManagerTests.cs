using System;
using System.Collections.Generic;
using System.Linq;
using EvroLor.AbsenceManagement;
using EvroLor.Common.Core;
using EvroLor.Common.Exceptions;
using EvroLor.UserManagement;
using EvroLor.Utils;
using Xunit;

namespace EvroLor.Tests
{
    /// <summary>
    /// AbsenceManager gegen PostgreSQL; jeder Test auf einem neuen Schema mit diesen Daten:
    /// Firma > Vertrieb > Nord, Firma > Technik; Feiertage Deutschland (5.3.2025 frei) > Bayern (6.3.2025 halb).
    /// chef verwaltet Vertrieb (Stufe 2); anna (Bayern, Vertreter bert, 30 Tage + 5 übertragene bis 31.3.2025)
    /// und bert (Mo-Mi 6 h) in Nord; carl deaktiviert; dora UM_ENTRY_CHANGE_ALL; emil UM_USR_CAN_CHANGE_APPLICANT.
    /// </summary>
    public class AbsenceManagerTests : IClassFixture<AbsenceManagerDb>
    {
        private const string Seed = @"
INSERT INTO org_unit (id, parent_id, name) VALUES (1, NULL, 'Firma'), (2, 1, 'Vertrieb'), (3, 2, 'Nord'), (4, 1, 'Technik');
INSERT INTO date_list (id, parent_id, name) VALUES (1, NULL, 'Deutschland'), (2, 1, 'Bayern');
INSERT INTO calendar_date VALUES (1, '2025-03-05', 'Feiertag', 0), (2, '2025-03-06', 'Halber Feiertag', 0.5);
INSERT INTO app_user (id, login_name, password, sur_name, org_unit_id, active, holiday_region_id, memo)
SELECT id, login, encode(sha512(convert_to('pw', 'UTF8')), 'hex'), initcap(login), unit, active, region, memo FROM (VALUES
  (1, 'chef', 2, true, NULL::int, NULL), (2, 'anna', 3, true, 2, '<PUBLIC>Notiz</PUBLIC>'), (3, 'bert', 3, true, NULL, NULL),
  (4, 'carl', 4, false, NULL, NULL), (5, 'dora', 4, true, NULL, NULL), (6, 'emil', 4, true, NULL, NULL)) v (id, login, unit, active, region, memo);
UPDATE app_user SET default_deputy_id = 3 WHERE id = 2;
INSERT INTO org_unit_admin VALUES (1, 2, 2);
INSERT INTO user_authorisation VALUES (5, 'UM_ENTRY_CHANGE_ALL'), (6, 'UM_USR_CAN_CHANGE_APPLICANT');
INSERT INTO user_work_day VALUES (3, 0, 6), (3, 1, 6), (3, 2, 6);
INSERT INTO user_year (user_id, year, annual_leave, carried_leave, expiry_date, overtime_carried_hours) VALUES (2, 2025, 30, 5, '2025-03-31', 1.5);
INSERT INTO calendar_entry_type (id, abs_name, cal_class, is_overtime, in_vacation_account, plan_mode) VALUES
  (1, 'Urlaub', 'LEAVESUB_ABSENCE', false, true, true), (2, 'Krank', '', false, false, false),
  (3, 'Mehrarbeit', 'OVERTIME_MADE', true, false, false), (4, 'Zeitausgleich', 'OVERTIME_TAKEN', true, false, false);
INSERT INTO custom_field (id, type_id, name, udf_class, is_mandatory, list_of_values) VALUES
  (1, 1, 'Reiseziel', 'LISTVALUE', false, E'Meer\r\nBerge'), (2, 1, 'Anlass', 'TEXT', true, '');";

        private const EntryCreationWarningLevel None = EntryCreationWarningLevel.NONE;
        private const EntryCreationWarningLevel ApprovalRequired = EntryCreationWarningLevel.APPROVAL_REQUIRED;
        private readonly string cs;

        public AbsenceManagerTests(AbsenceManagerDb db)
        {
            cs = db.Fresh(Seed);
        }

        private AbsenceManager As(string login)
        {
            AbsenceManager mgr = new AbsenceManager(cs);
            if (login != null)
                mgr.Login(new ManuellLoginAkkreditiv { Name = login, Passwort = login == "admin" ? "admin" : "pw" });
            return mgr;
        }

        private static CalendarEntry NewEntry(AbsenceManager mgr, ulong user, int type, string from, string to = null, string dayTime = "ALL_DAY")
        {
            DateTime start = DateTime.Parse(from), end = DateTime.Parse(to ?? from);
            return new CalendarEntry { User = mgr.GetUserWithFullCalculationDetails(user, start, end, true, false, false), Type = mgr.GetCalendarEntryTypeByID(type), EntryStart = start, EntryEnd = end, EntryDayTime = new CalendarEntryDayTime(dayTime, "") };
        }

        private static ulong Store(AbsenceManager mgr, CalendarEntry entry, params string[] states)
        {
            string info = "";
            ulong id = mgr.SetCalendarEntry(entry, "CREATE", false, ref info);
            Assert.True(id > 0, info);
            foreach (string state in states)
                Assert.Equal(id, mgr.SetCalendarEntry(entry, state, false, ref info));
            return id;
        }

        [Fact]
        public void Constructor_ThrowsWhenTheDatabaseCannotBeReached()
        {
            Assert.ThrowsAny<Exception>(() => new AbsenceManager("Host=127.0.0.1;Port=1;Username=x;Password=x;Timeout=3"));
        }

        [Fact]
        public void Login_ChecksNameAndPassword()
        {
            AbsenceManager mgr = As(null);
            Assert.False(mgr.LoggedUser.Authenticated);
            Assert.Throws<UnknownUserException>(() => mgr.Login(new ManuellLoginAkkreditiv { Name = "niemand", Passwort = "pw" }));
            Assert.Throws<UnknownUserException>(() => mgr.Login(new ManuellLoginAkkreditiv { Name = "carl", Passwort = "pw" }));
            Assert.Throws<WrongPasswordException>(() => mgr.Login(new ManuellLoginAkkreditiv { Name = "admin", Passwort = "pw" }));
            Assert.False(mgr.LoggedUser.Authenticated);

            // das erste Passwort aus schema.sql
            mgr.Login(new ManuellLoginAkkreditiv { Name = "ADMIN", Passwort = "admin" });
            Assert.True(mgr.LoggedUser.Authenticated);
            Assert.Equal(GlobalConstants.ADMIN_ID, mgr.LoggedUser.ID);
            Assert.Equal("Firma", mgr.AuthOrgUnits.Single().Name);
            Assert.Equal(4, mgr.AuthOrgUnits.FlattenTree(true).Count);
        }

        [Fact]
        public void Login_FillsRightsAndAdministeredUnits()
        {
            List<OrganisationalUnit> units = As("chef").AuthOrgUnits.FlattenTree(true);
            Assert.Equal(new[] { "Firma / Vertrieb", "Firma / Vertrieb / Nord" }, units.Select(u => u.GetFullOrgUnitPath()));
            Assert.All(units, u => Assert.Equal(2, ((AbsenceOrganisationalUnit)u).OrgUnitLevelOfLoggedUser));

            AbsenceManager anna = As("anna");
            Assert.Equal("Nord", anna.AuthOrgUnits.Single().Name);
            Assert.Equal(0, ((AbsenceOrganisationalUnit)anna.AuthOrgUnits[0]).OrgUnitLevelOfLoggedUser);
            Assert.Equal("Bert", anna.LoggedUser.DefaultDeputy.SurName);
            Assert.True(As("dora").LoggedUser.HasAuthorisation("UM_ENTRY_CHANGE_ALL"));
        }

        [Fact]
        public void EntryTypesAndTheirUserDefinedFields()
        {
            AbsenceManager mgr = As("anna");
            Assert.Equal(4, mgr.GetCalendarEntryTypes().Count);
            CalendarEntryType urlaub = mgr.GetCalendarEntryTypeByID(1);
            Assert.True(urlaub.IsCalculatedInVacationAccount && urlaub.PlanMode && !urlaub.IsOvertime);
            Assert.True(mgr.GetCalendarEntryTypeByID(4).IsOvertime);
            Assert.Null(mgr.GetCalendarEntryTypeByID(99));

            List<CustomField> fields = mgr.GetUserDefinedFields(urlaub);
            Assert.Equal(new[] { "Anlass", "Reiseziel" }, fields.Select(f => f.Name));
            Assert.True(fields[0].IsMandatory);
            Assert.Equal("Meer\r\nBerge", fields[1].ListOfValues);
            Assert.Empty(mgr.GetUserDefinedFields(mgr.GetCalendarEntryTypeByID(2)));
        }

        [Fact]
        public void Entry_PlannedAppliedApprovedCancelled_KeepsItsHistory()
        {
            AbsenceManager anna = As("anna"), chef = As("chef");
            CalendarEntry entry = NewEntry(anna, 2, 1, "2025-05-05", "2025-05-09");
            entry.Deputy = anna.GetUser(3, false, false, true, false);
            string info = "";
            ulong id = anna.SetCalendarEntry(entry, "CREATE", false, ref info);
            Assert.True(id > 0);
            Assert.Equal(id, anna.SetCalendarEntry(entry, "PLAN", false, ref info, false, "", new Dictionary<CustomField, string> { { new CustomField { ID = 2 }, "Hochzeit" } }));
            Assert.Equal(id, anna.SetCalendarEntry(entry, "APPLICATION", false, ref info));
            Assert.Equal(id, chef.SetCalendarEntry(chef.GetCalendarEntryByID(id), "APPROVAL", false, ref info));
            Assert.Equal("CANCELAPPLICATION", anna.CheckIfCancelOrCancelApplication(entry));
            Assert.Equal(id, anna.SetCalendarEntry(anna.GetCalendarEntryByID(id), "CANCELAPPLICATION", false, ref info));
            CalendarEntry loaded = chef.GetCalendarEntryByID(id);
            Assert.Equal("CANCELATION", chef.CheckIfCancelOrCancelApplication(loaded));
            Assert.Equal(id, chef.SetCalendarEntry(loaded, "CANCELATION", false, ref info));

            loaded = anna.GetCalendarEntryByID(id);
            Assert.Equal(new[] { "CREATE", "PLAN", "APPLICATION", "APPROVAL", "CANCELAPPLICATION", "CANCELATION" }, loaded.ChangeEntries.Select(c => c.ChangeID));
            Assert.Equal(new ulong[] { 2, 2, 2, 1, 2, 1 }, loaded.ChangeEntries.Select(c => c.ChangerUser.ID));
            Assert.Equal("Storniert", loaded.ActualStatusString);
            Assert.Equal("Bert", loaded.Deputy.SurName);
            Assert.Equal(new DateTime(2025, 5, 9), loaded.EntryEnd);
            Assert.Equal("Hochzeit", AbsenceManagerDb.Scalar(cs, "SELECT value FROM custom_field_value WHERE field_id = 2 AND entry_id = " + id));
            Assert.Null(anna.GetCalendarEntryByID(id + 1));

            // storniert: keine Änderung mehr
            Assert.Equal(0UL, chef.SetCalendarEntry(loaded, "APPROVAL", false, ref info));
            Assert.Contains("cancelled", info);
        }

        [Fact]
        public void YearsList_MaxIsTheLastYearWithEntries()
        {
            AbsenceManager dora = As("dora");
            Assert.Equal(DateTime.Now.Year, dora.GetCalendarEntriesYearsList().Max);
            Store(dora, NewEntry(dora, 2, 1, "2025-12-29", "2026-01-02"), "PLAN");
            Store(dora, NewEntry(dora, 2, 1, "2024-06-03"), "PLAN");
            CalendarEntryYearsList years = dora.GetCalendarEntriesYearsList();
            Assert.Equal(new[] { 2024, 2025, 2026 }, years);
            Assert.Equal(2026, years.Max);
        }

        [Fact]
        public void EntriesOfUsersAndDeputies_AreFilteredByStateAndKind()
        {
            AbsenceManager dora = As("dora");
            CalendarEntry withDeputy = NewEntry(dora, 2, 1, "2025-05-05");
            withDeputy.Deputy = dora.GetUser(3, false, false, false, false);
            Store(dora, withDeputy, "APPLICATION");
            Store(dora, NewEntry(dora, 2, 1, "2025-05-06"), "PLAN");
            Store(dora, NewEntry(dora, 2, 3, "2025-05-07"), "APPROVAL");
            Store(dora, NewEntry(dora, 2, 2, "2025-05-08"), "APPROVAL", "CANCELATION");
            Store(dora, NewEntry(dora, 3, 1, "2025-05-09"), "APPLICATION");
            var anna = new List<AbsenceUser> { dora.GetUser(2, false, false, false, false) };
            DateTime start = new DateTime(2025, 5, 1), end = new DateTime(2025, 5, 31);

            Assert.Equal(4, dora.GetCalendarEntriesOfUsers(anna, start, end, false, true, true, false).Count);
            Assert.Equal(new[] { 5, 6 }, dora.GetCalendarEntriesOfUsers(anna, start, end, true, true, false, false).Select(e => e.EntryStart.Day));
            Assert.Equal(new[] { 5 }, dora.GetCalendarEntriesOfUsers(anna, start, end, true, false, true, true).Select(e => e.EntryStart.Day));
            Assert.Empty(dora.GetCalendarEntriesOfUsers(anna, end, end, false, true, true, false));
            CalendarEntry asDeputy = dora.GetCalendarEntriesOfDeputies(new List<AbsenceUser> { withDeputy.Deputy }, start, end, true, false, false).Single();
            Assert.Equal("Anna", asDeputy.User.SurName);
        }

        [Fact]
        public void TestEntryCreateRights_DeniesEntriesForOthersAndSetCalendarEntryRefuses()
        {
            AbsenceManager bert = As("bert");
            CalendarEntry entry = NewEntry(bert, 2, 1, "2025-06-02");
            Assert.Equal(None, bert.TestEntryCreateRights(entry, bert.LoggedUser, new List<AbsenceUser> { bert.LoggedUser }));
            Assert.Equal(EntryCreationWarningLevel.ENTRY_DENIED, bert.TestEntryCreateRights(entry, entry.User, new List<AbsenceUser> { bert.LoggedUser, entry.User }));
            ActionMessageEX message = bert.GetLastActionInfo().Single();
            Assert.Equal(AType.Error, message.ActionType);
            Assert.Equal(MessageContext.ARCW_MSGCTX_FORBIDDEN, message.MsgContext);
            Assert.Equal("Anna", message.AssociatedUser.UserFullName);
            Assert.Empty(bert.GetLastActionInfo());

            string info = "";
            Assert.Equal(0UL, bert.SetCalendarEntry(entry, "CREATE", false, ref info));
            Assert.NotEmpty(info);
            Assert.Equal("Anna", bert.GetLastActionInfo().Single().AssociatedUser.SurName);
            Assert.Equal(0UL, bert.SetCalendarEntry(entry, "APPLICATION", true, ref info));
            Assert.Empty(bert.GetLastActionInfo());
            Assert.Equal(None, As("chef").TestEntryCreateRights(entry, entry.User, null));
        }

        [Fact]
        public void EntryExceeds_WarnsWhenMoreLeaveThanRemains()
        {
            // 30 Tage bleiben: die 5 übertragenen verfallen am 31.3.
            AbsenceManager anna = As("anna");
            Assert.Equal(None, anna.EntryExceeds(NewEntry(anna, 2, 1, "2025-06-02", "2025-07-11"), anna.LoggedUser));
            Assert.Empty(anna.GetLastActionInfo());
            Assert.Equal(ApprovalRequired, anna.EntryExceeds(NewEntry(anna, 2, 1, "2025-06-02", "2025-07-14"), anna.LoggedUser));
            ActionMessageEX message = anna.GetLastActionInfo().Single();
            Assert.Equal(AType.Warning, message.ActionType);
            Assert.Equal(MessageContext.ARCW_MSGCTX_EXCEEDS, message.MsgContext);
            Assert.Equal(None, anna.EntryExceeds(NewEntry(anna, 2, 2, "2025-06-02", "2025-07-14"), anna.LoggedUser));
        }

        [Fact]
        public void TestForCollisions_FindsLiveEntriesOfTheSameUser()
        {
            AbsenceManager dora = As("dora");
            Store(dora, NewEntry(dora, 2, 1, "2025-05-05", "2025-05-09"), "APPLICATION");
            Store(dora, NewEntry(dora, 2, 1, "2025-05-12"), "APPLICATION", "DISAPPROVAL");
            Store(dora, NewEntry(dora, 3, 1, "2025-05-12"), "APPLICATION");

            AbsenceManager anna = As("anna");
            CalendarEntryList found = anna.TestForCollisions(NewEntry(anna, 2, 2, "2025-05-09", "2025-05-12"), anna.LoggedUser);
            Assert.Equal(ApprovalRequired, found.HighestWarnLevel);
            Assert.Equal(new DateTime(2025, 5, 5), found.Single().EntryStart);
            Assert.Equal(MessageContext.ARCW_MSGCTX_COLLISION, anna.GetLastActionInfo().Single().MsgContext);
            Assert.Equal(None, anna.TestForCollisions(NewEntry(anna, 2, 1, "2025-05-13"), anna.LoggedUser).HighestWarnLevel);
        }

        [Fact]
        public void TestForDeputyCollisions_WarnsWhenTheDeputyOrTheRepresentedIsAbsent()
        {
            AbsenceManager dora = As("dora");
            Store(dora, NewEntry(dora, 3, 1, "2025-08-04", "2025-08-08"), "APPLICATION");
            AbsenceManager anna = As("anna");
            CalendarEntry entry = NewEntry(anna, 2, 1, "2025-08-06");
            entry.Deputy = anna.GetUser(3, false, false, true, false);
            Assert.Equal(ApprovalRequired, anna.TestForDeputyCollisions(entry, anna.LoggedUser, new CalendarEntryList()));
            ActionMessageEX message = anna.GetLastActionInfo().Single();
            Assert.Equal(MessageContext.ARCW_MSGCTX_DEPUTYCOLLISION, message.MsgContext);
            Assert.Equal("Bert", message.AssociatedUser.UserFullName);
            entry.Deputy = new AbsenceUser();
            Assert.Equal(None, anna.TestForDeputyCollisions(entry, anna.LoggedUser, new CalendarEntryList()));

            // bert soll anna vertreten, die dann abwesend ist
            CalendarEntry annas = NewEntry(dora, 2, 1, "2025-09-01", "2025-09-05");
            annas.Deputy = dora.GetUser(3, false, false, false, false);
            Store(dora, annas, "APPROVAL");
            AbsenceManager bert = As("bert");
            CalendarEntry own = NewEntry(bert, 3, 1, "2025-09-03");
            CalendarEntryList represented = bert.GetCalendarEntriesOfDeputies(new List<AbsenceUser> { own.User }, own.EntryStart, own.EntryEnd, true, false, false);
            Assert.Equal(ApprovalRequired, bert.TestForDeputyCollisions(own, own.User, represented));
            Assert.Contains("Anna", bert.GetLastActionInfo().Single().LongText);
        }

        [Fact]
        public void VacationStatistics_CountWorkDaysLessHolidays()
        {
            AbsenceManager dora = As("dora");
            ulong week = Store(dora, NewEntry(dora, 2, 1, "2025-03-03", "2025-03-07"), "APPROVAL");   // 5.3. frei, 6.3. halb: 3.5
            Store(dora, NewEntry(dora, 2, 1, "2025-04-07", null, "MORNING"), "APPLICATION");          // 0.5
            Store(dora, NewEntry(dora, 2, 2, "2025-04-14"), "APPROVAL");                              // Krank zählt nicht
            Store(dora, NewEntry(dora, 2, 1, "2025-05-05"), "APPLICATION", "DISAPPROVAL");           // abgelehnt

            VacationYearStatistics stat = dora.GetVacationYearStatisticsForUserWithID(2, 2025, AbsenceManagementUtil.EndOfYear(2025));
            Assert.Equal(35, stat.LeaveEntitlement);
            Assert.Equal(3.5, stat.LeaveSubtractionsApproved);
            Assert.Equal(0.5, stat.LeaveSubtractionsRequested);
            Assert.Equal(1.5, stat.ExpiredLeave);   // 5 übertragen, 3.5 bis zum 31.3. genommen
            Assert.Equal(29.5, stat.LeaveRemaining);
            Assert.Equal(new DateTime(2025, 3, 31), stat.ExpiryDate);
            Assert.Equal(0, dora.GetVacationYearStatisticsForUserWithID(2, 2025, new DateTime(2025, 3, 1)).ExpiredLeave);
            Assert.Null(dora.GetVacationYearStatisticsForUserWithID(99, 2025, AbsenceManagementUtil.EndOfYear(2025)));

            // der Eintrag selbst zählt nach derselben Regel
            CalendarEntry entry = dora.GetCalendarEntryByID(week);
            entry.User.ActualRegionHolidays.AddRange(dora.GetHolidayListOfUser(entry.User));
            Assert.Equal(3.5, entry.TotalChargeValueInDays);
        }

        [Fact]
        public void Overtime_MadeCountsPlusTakenMinusWithCarryOver()
        {
            AbsenceManager dora = As("dora");
            CalendarEntry made = NewEntry(dora, 2, 3, "2025-02-03 08:00", "2025-02-03 10:30");
            made.OverTimeMinutes = 150;
            Store(dora, made, "APPROVAL");
            CalendarEntry taken = NewEntry(dora, 2, 4, "2025-02-10 08:00", "2025-02-10 09:00");
            taken.OverTimeMinutes = 60;
            Store(dora, taken, "APPLICATION");
            CalendarEntry planned = NewEntry(dora, 2, 3, "2025-02-11 08:00", "2025-02-11 09:00");
            planned.OverTimeMinutes = 60;
            Store(dora, planned, "PLAN");
            Store(dora, NewEntry(dora, 2, 1, "2025-02-12"), "APPROVAL");

            AbsenceUser anna = dora.GetUser(2, false, false, false, false);
            CalendarEntryList list = dora.GetOvertimeEntriesOfUser(anna, new DateTime(2025, 1, 1), AbsenceManagementUtil.EndOfYear(2025), true, true, false);
            Assert.Equal(1.5, list.TotalOvertimeInHours);
            Assert.Equal(3.5, dora.GetOvertimeEntriesOfUser(anna, new DateTime(2025, 1, 1), AbsenceManagementUtil.EndOfYear(2025), true, false, true).TotalOvertimeInHours);
            Assert.Equal(1.5, dora.GetOverTimeLeaveOfPrevYearInHours(anna, 2025));
            Assert.Equal(0, dora.GetOverTimeLeaveOfPrevYearInHours(anna, 2024));
        }

        [Fact]
        public void UserLists_Type1ActiveOnly_Type2WithDeactivated()
        {
            AbsenceManager anna = As("anna");
            Assert.Equal(new[] { "anna", "bert", "chef", "dora", "emil" }, anna.GetUserList(1).Select(u => u.LoginName));
            Assert.Equal(6, anna.GetUserList(2).Count);
            Assert.Equal(new[] { "dora", "emil" }, anna.GetUserList(new OrganisationalUnit { ID = 4 }, 1).Select(u => u.LoginName));
            Assert.Equal(new[] { "carl", "dora", "emil" }, anna.GetUserList(new OrganisationalUnit { ID = 4 }, 2).Select(u => u.LoginName));
            Assert.Equal(new[] { "anna", "bert" }, anna.GetUserListForCalendar(true, 1).Select(u => u.LoginName));
            Assert.Equal(5, anna.GetUserListForCalendar(false, 1).Count);
            Assert.Equal(5, As("dora").GetUserListForCalendar(true, 1).Count);
        }

        [Fact]
        public void UserDetails_WorkDaysHolidayRegionDeputyAndMemo()
        {
            AbsenceManager mgr = As("anna");
            AbsenceUser anna = mgr.GetUserWithFullCalculationDetails(2, new DateTime(2025, 3, 1), new DateTime(2025, 3, 5), true, false, false);
            Assert.Equal(8, anna.GetWorkTime(new DateTime(2025, 3, 7)));
            Assert.Equal(0, anna.GetWorkTime(new DateTime(2025, 3, 8)));
            Assert.Equal("Deutschland", anna.DefaultHolidayDateList.Parent.DateListName);
            Assert.Equal(new[] { new DateTime(2025, 3, 5) }, anna.ActualRegionHolidays.Select(d => d.Date));
            Assert.Equal("Bert", anna.DefaultDeputy.SurName);
            Assert.Equal("<PUBLIC>Notiz</PUBLIC>", mgr.GetUserMemo(anna));
            Assert.Equal(2, mgr.GetHolidayListOfUser(anna).Count);

            AbsenceUser bert = mgr.GetUserWithFullCalculationDetails(3, new DateTime(2025, 1, 1), AbsenceManagementUtil.EndOfYear(2025), false, false, false);
            Assert.Equal(new[] { 6.0, 6, 6, 0, 0 }, Enumerable.Range(3, 5).Select(d => bert.GetWorkTime(new DateTime(2025, 3, d))));
            Assert.Empty(bert.ActualRegionHolidays);
            Assert.Equal("", mgr.GetUserMemo(bert));
            AbsenceManagerDb.Execute(cs, "UPDATE global_parameter SET value = '1' WHERE name = 'DEFAULT_EMPLOYEE_REGION'");
            Assert.Equal("Deutschland", mgr.GetUser(3, false, true, false, false).DefaultHolidayDateList.DateListName);

            Datelist bayern = mgr.GetHolidays().Single().DateLists.Single();
            Assert.Equal("Deutschland", bayern.Parent.DateListName);
            Assert.Equal(0.5m, bayern.Dates.Single().VacationSubtractionValue);
        }

        [Fact]
        public void SettingsAndGlobalParameters()
        {
            AbsenceManager mgr = As("anna");
            Assert.Equal("", mgr.GetUserSettings(2, "UM4_ShowDeactivatedUsers"));
            mgr.SetUserSettings(2, "UM4_ShowDeactivatedUsers", "True");
            mgr.SetUserSettings(2, "UM4_ShowDeactivatedUsers", "False");
            Assert.Equal("False", mgr.GetUserSettings(2, "UM4_ShowDeactivatedUsers"));
            Assert.Equal("", mgr.GetUserSettings(3, "UM4_ShowDeactivatedUsers"));

            foreach (string name in new[] { "OVERTIME_MODULE", "WEB_HIDE_OVERTIME", "DEFAULT_EMPLOYEE_REGION", "DEPUTY_MUST_APPROVE", "ZE_MODULE" })
                Assert.Equal("0", mgr.GetGlobalParameter(name));
            Assert.Equal("", mgr.GetGlobalParameter("UNKNOWN"));
            Assert.True(mgr.HalbtageErlaubt);
            Assert.False(mgr.ZeitbegrenztesRueckblick);
            AbsenceManagerDb.Execute(cs, "UPDATE global_parameter SET value = '3' WHERE name = 'LOOKBACK_MONTHS'");
            Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-3), mgr.ZeitgrenzeRueckblick);
        }

        [Fact]
        public void Rights_OwnerAppliesAdminOfTheUnitDecidesSuperUserDoesAll()
        {
            AbsenceManager anna = As("anna"), bert = As("bert"), chef = As("chef"), emil = As("emil");
            CalendarEntry entry = NewEntry(anna, 2, 1, "2025-06-02");
            Store(anna, entry, "APPLICATION");
            string reason = "";
            foreach (string action in new[] { "PLAN", "APPLICATION", "CANCELAPPLICATION" })
                Assert.True(anna.CheckCalendarEntryAction(entry, action, false, ref reason), action);
            Assert.False(anna.CheckCalendarEntryAction(entry, "APPROVAL", false, ref reason));
            Assert.Contains("admin", reason);
            Assert.False(bert.CheckCalendarEntryAction(entry, "APPLICATION", false, ref reason));
            Assert.True(emil.CheckCalendarEntryAction(entry, "APPLICATION", false, ref reason));
            Assert.False(emil.CheckCalendarEntryAction(entry, "APPROVAL", false, ref reason));
            foreach (string action in new[] { "APPROVAL", "DISAPPROVAL", "CANCELATION" })
                Assert.True(chef.CheckCalendarEntryAction(entry, action, false, ref reason), action);
            Assert.False(chef.CheckCalendarEntryAction(entry, "DELETION", false, ref reason));
            Assert.False(chef.CheckCalendarEntryAction(NewEntry(chef, 5, 1, "2025-06-02"), "APPROVAL", false, ref reason));
            Assert.True(As("dora").CheckCalendarEntryAction(entry, "DELETION", false, ref reason));
            Assert.True(As("admin").CheckCalendarEntryAction(entry, "DELETION", false, ref reason));
            // vor der Anmeldung (ID 0, nicht angemeldet): nichts
            Assert.False(As(null).CheckCalendarEntryAction(entry, "PLAN", false, ref reason));
            Assert.False(As(null).MayViewEntriesOfUser(entry.User));

            Assert.True(anna.MayViewEntriesOfUser(entry.User));
            Assert.False(bert.MayViewEntriesOfUser(entry.User));
            Assert.True(chef.MayViewEntriesOfUser(entry.User));
        }

        [Fact]
        public void Rights_DeputyDecidesOnAppliedEntriesWhenDeputyMustApprove()
        {
            AbsenceManager anna = As("anna"), bert = As("bert");
            CalendarEntry entry = NewEntry(anna, 2, 1, "2025-06-02");
            entry.Deputy = anna.GetUser(3, false, false, true, false);
            ulong id = Store(anna, entry, "PLAN");
            string reason = "";
            Assert.False(bert.CheckCalendarEntryAction(entry, "DEPUTYAPPROVAL", false, ref reason));
            AbsenceManagerDb.Execute(cs, "UPDATE global_parameter SET value = '1' WHERE name = 'DEPUTY_MUST_APPROVE'");
            Assert.False(bert.CheckCalendarEntryAction(entry, "DEPUTYAPPROVAL", false, ref reason));
            Assert.Contains("applied", reason);
            Assert.Equal(id, anna.SetCalendarEntry(entry, "APPLICATION", false, ref reason));
            Assert.True(bert.CheckCalendarEntryAction(entry, "DEPUTYAPPROVAL", false, ref reason));
            Assert.False(As("chef").CheckCalendarEntryAction(entry, "DEPUTYAPPROVAL", false, ref reason));
            Assert.False(bert.CheckCalendarEntryAction(entry, "DISAPPROVAL", false, ref reason));

            Assert.Equal(id, bert.SetCalendarEntry(bert.GetCalendarEntryByID(id), "DISAPPROVAL", false, ref reason, false, "DEPUTYDISAPPROVAL"));
            CalendarEntry loaded = bert.GetCalendarEntryByID(id);
            Assert.Equal("DISAPPROVAL", loaded.ActualStatus);
            Assert.Equal("Vom Vertreter abgelehnt", loaded.ActualStatusString);
            Assert.False(bert.CheckCalendarEntryAction(loaded, "DEPUTYAPPROVAL", false, ref reason));
        }
    }
}
