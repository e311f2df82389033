/*
 * Checks how OverviewController's POST turns the shown date plus a step button, or a typed date,
 * into the date it hands to the GET through TempData. It also checks how ReportController's POST
 * passes on its start date and unit. Post builds every form with a unit and a search text and
 * checks that both are handed on unchanged. Month steps land on the first of a month, week steps
 * cross the year end, and jumps to impossible dates are clamped into the month. With the look-back
 * limit on, a step past the limit is held at the limit and leaves an error in the session.
 */
using System;
using System.Globalization;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.Tests;
using UM4WebModul.Controllers;
using Xunit;

namespace UM4WebModul.Tests
{
    /// <summary>
    /// The overview's date steps and jumps, and the report's date.
    /// </summary>
    public class OverviewReportTests : SiteTests
    {
        public OverviewReportTests(AbsenceManagerDb db) : base(db) { }

        /// <summary>
        /// Posts the overview form showing date with the button (null: a jump) and returns the date handed to the GET.
        /// </summary>
        private static DateTime Post(AbsenceManager mgr, DateTime date, string button, Session session = null, int? day = null, int? month = null)
        {
            // Without a session, Page makes one holding only the manager; the look-back test
            // passes its own so it can read the error back.
            OverviewController page = Page<OverviewController>(mgr, session);
            // day and month override the shown date, so a jump can post values such as day 31 of
            // month 2.
            FormCollection form = Form("dayID", (day ?? date.Day).ToString(), "monthID", (month ?? date.Month).ToString(), "yearID", date.Year.ToString(), "UnitSelect", "2", "search", "an");
            // With no button the post is a jump to the date in the fields.
            if (button != null)
                form.Add(button, "");
            AssertRedirect(page.Index(form), null, "Index");
            Assert.Equal("2", page.TempData["selectedUnit"]);
            Assert.Equal("an", page.TempData["searchMA"]);
            // Year, Month and Day come back as ints.
            return new DateTime((int)page.TempData["Year"], (int)page.TempData["Month"], (int)page.TempData["Day"]);
        }

        [Fact]
        public void MonthSteps_GoToTheFirstAndWrapAcrossTheYearEnd()
        {
            AbsenceManager mgr = As("anna");
            // Next month from mid-December gives the first of January of the following year, and
            // back from January gives the first of December.
            Assert.Equal(new DateTime(2031, 1, 1), Post(mgr, new DateTime(2030, 12, 15), "btnMonthNext"));
            Assert.Equal(new DateTime(2030, 12, 1), Post(mgr, new DateTime(2031, 1, 10), "btnMonthBack"));
        }

        [Fact]
        public void WeekSteps_PastWeek53_AndBackFromWeek1()
        {
            AbsenceManager mgr = As("anna");
            // 29.12.2025 is in week 53 of 2025; week 1 of 2026 starts on that same Monday, so week 2 follows
            Assert.Equal(new DateTime(2026, 1, 5), Post(mgr, new DateTime(2025, 12, 29), "btnWeekNext"));
            // The first of January falls on a Thursday; one week back lands on the Monday before
            // that week's Monday.
            Assert.Equal(new DateTime(2025, 12, 22), Post(mgr, new DateTime(2026, 1, 1), "btnWeekBack"));
            // 2040 has a week 54 (31.12.2040 to 6.1.2041)
            Assert.Equal(new DateTime(2040, 12, 31), Post(mgr, new DateTime(2040, 12, 24), "btnWeekNext"));
        }

        [Fact]
        public void Jump_ToAnImpossibleDateOrMonth_IsClampedIntoTheMonth()
        {
            AbsenceManager mgr = As("anna");
            // Day 31 in month 2 becomes the last day of February, and month 13 becomes December,
            // keeping day 31.
            Assert.Equal(new DateTime(2025, 2, 28), Post(mgr, new DateTime(2025, 1, 1), null, day: 31, month: 2));
            Assert.Equal(new DateTime(2025, 12, 31), Post(mgr, new DateTime(2025, 1, 1), null, day: 31, month: 13));
        }

        [Fact]
        public void LookBackLimit_KeepsTheDateAndLeavesTheErrorInTheSession()
        {
            // ZeitgrenzeRueckblick is read after the limit is switched on, and it is the date the
            // step below must stop at.
            Sql("UPDATE global_parameter SET value = '1' WHERE name = 'LOOKBACK_LIMITED'");
            AbsenceManager mgr = As("anna");
            DateTime limit = mgr.ZeitgrenzeRueckblick;
            var session = new Session { ["_mgr"] = mgr };

            // A jump to 19 days after the limit passes unchanged and sets no error.
            Assert.Equal(limit.AddDays(19), Post(mgr, limit.AddDays(19), null, session));
            Assert.Null(session["_myError"]);
            // A month back from the limit would cross it, so the date stays at the limit and the
            // resource message goes into the session.
            Assert.Equal(limit, Post(mgr, limit, "btnMonthBack", session));
            Assert.Equal(Res("MSG_RUECKBLICKGRENZE_ERREICHT"), session["_myError"]);

            // no manager in the session (its connection failed): back to the start page
            AssertRedirect(Page<OverviewController>(null).Index(Form("dayID", "1", "monthID", "1", "yearID", "2025", "btnMonthBack", "")), "Home", "Index");
        }

        [Fact]
        public void ReportPost_HandsTheDateAndUnitToTheGet()
        {
            ReportController page = Page<ReportController>(As("chef"));
            // dateStart is expected as the current culture's short date, and dpStart in invariant
            // month/day/year form.
            AssertRedirect(page.Index(Form("datepickerStart", "3.2.2025", "startYearDP", "2025", "startMonthDP", "2", "startDayDP", "3", "UnitSelect", "2")), null, "Index");
            Assert.Equal(new DateTime(2025, 2, 3).ToShortDateString(), page.TempData["dateStart"]);
            Assert.Equal("02/03/2025", page.TempData["dpStart"]);
            Assert.Equal("2", page.TempData["selectedUnit"]);

            page = Page<ReportController>(As("chef"));
            // An empty form falls back to today in the invariant "d" format and selects no unit.
            page.Index(Form());
            Assert.Equal(DateTime.Now.ToString("d", CultureInfo.InvariantCulture), page.TempData["dpStart"]);
            Assert.Null(page.TempData["selectedUnit"]);
        }
    }
}
