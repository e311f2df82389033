/*
 * Checks the start page, the login and the application form through controllers built by
 * SiteTests.Page, and each test runs on a freshly seeded schema. As(null) gives a manager that is
 * not logged in, and As(login) gives one logged in with the seeded password. The form tests go
 * through Proof, which runs the GET and then the POST on one shared Session, so the POST sees the
 * session as the shown page left it. Results are read from the redirect's route values, ViewData
 * and TempData, and expected texts come from the site resources via Res.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.Tests;
using UM4WebModul.Controllers;
using Xunit;

namespace UM4WebModul.Tests
{
    /// <summary>
    /// Start page, login and the application page.
    /// </summary>
    public class ApplicationTests : SiteTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, and the base constructor seeds a fresh schema each
        /// time, so no test sees another's entries.
        /// </summary>
        public ApplicationTests(AbsenceManagerDb db) : base(db) { }

        [Fact]
        public void Home_WithoutManagerShowsTheConnectionError_WithOneOpensTheApplication()
        {
            // Page(null) puts a null _mgr in the session, which is the state after a failed
            // connection, so Index renders the view with the connection error instead of
            // redirecting.
            HomeController home = Page<HomeController>(null);
            Assert.IsType<ViewResult>(home.Index());
            Assert.Equal(Res("TXT_DB_CONNECTION_ERROR"), home.ViewData["Message"]);

            // Any manager in the session leads on to the application page, even one that is not
            // logged in.
            AssertRedirect(Page<HomeController>(As(null)).Index(), "Application", "Index");
        }

        [Fact]
        public void Login_GoodPassword_OpensTheApplicationOrTheEntryAskedForBefore()
        {
            AbsenceManager mgr = As(null);
            // The seeded login is lowercase 'anna', so this capitalized name shows that matching
            // ignores case; the seed gives her id 2.
            AssertRedirect(Page<AccountController>(mgr).Login(Form("UserName", "Anna", "Password", "pw")), "Application", "Index");
            Assert.True(mgr.LoggedUser.Authenticated);
            Assert.Equal(2UL, mgr.LoggedUser.ID);

            // A fresh manager with DetailsId set, as EntryController.Details leaves it before a
            // login, turns the login's redirect into Details with that id.
            mgr = As(null);
            mgr.DetailsId = 7;
            var redirect = (RedirectToRouteResult)Page<AccountController>(mgr).Login(Form("UserName", "anna", "Password", "pw"));
            Assert.Equal("Details", redirect.RouteValues["action"]);
            Assert.Equal(7UL, redirect.RouteValues["id"]);
        }

        [Fact]
        public void Login_WrongPasswordOrUnknownName_ShowsTheError()
        {
            AbsenceManager mgr = As(null);
            // A wrong password and an unknown name must give the same error, and the view must
            // show the typed name again; the shared manager stays unauthenticated after both
            // attempts.
            foreach (var (name, password) in new[] { ("anna", "falsch"), ("niemand", "pw") })
            {
                AccountController account = Page<AccountController>(mgr);
                Assert.IsType<ViewResult>(account.Login(Form("UserName", name, "Password", password)));
                Assert.Equal(Res("TXT_LOG_IN_ERROR"), account.ViewData["Message"]);
                Assert.Equal(name, account.ViewData["UserName"]);
            }
            Assert.False(mgr.LoggedUser.Authenticated);
        }

        [Fact]
        public void ApplicationGet_FillsTheFormForTheLoggedUser()
        {
            // Without a logged user the page sends the browser to the login.
            AssertRedirect(Page<ApplicationController>(As(null)).Index(), "Account", "Login");

            ApplicationController page = Page<ApplicationController>(As("anna"));
            Assert.IsType<ViewResult>(page.Index());
            // All three seeded types appear, in this order.
            Assert.Equal(new[] { "Krank", "Urlaub", "ZE-Tage" }, ((List<SelectListItem>)page.ViewData["CalendarEntryTypes"]).Select(i => i.Text));
            // TempData carries the ids as strings; 2 is anna.
            Assert.Equal("2", page.TempData["selectedUser"]);
            Assert.Equal("3", page.TempData["selectedDeputy"]);   // anna's default deputy
            // anna administers no unit, so the flag is not set at all (null, not false).
            Assert.Null(page.ViewData["EnableUserList"]);
            Assert.Equal(new[] { "ALL_DAY", "MORNING", "AFTERNOON" }, ((List<SelectListItem>)page.ViewData["EntryPeriod"]).Select(i => i.Value));
            Assert.Equal("Anna", page.ViewData["Info_userName"]);
            Assert.Equal("Vertrieb", page.ViewData["Info_userOrgUnit"]);
            // With no overtime figure for anna, the field reads '-'.
            Assert.Equal("-", page.ViewData["Info_overtimeInHours"]);
            // An empty memo gives no vacation notes.
            Assert.Null(page.ViewData["Info_vacationNotes"]);

            // the public part of the memo, as text with its links
            Sql("UPDATE app_user SET memo = '<PUBLIC>Urlaub<BR><URL>https://a.example/?b=1&c=2</URL> <URL>javascript:alert(1)</URL> & <script>alert(2)</script></PUBLIC>' WHERE id = 2");
            // A new manager is needed so that the changed memo is read.
            page = Page<ApplicationController>(As("anna"));
            page.Index();
            // BR becomes <br/>, and an http(s) URL becomes a link in a new tab with & encoded. A
            // javascript: URL stays plain text, and other markup is HTML-encoded, so the script
            // tag shows as text.
            Assert.Equal("Urlaub<br/><a href=\"https://a.example/?b=1&amp;c=2\" target=\"_blank\">https://a.example/?b=1&amp;c=2</a> javascript:alert(1) &amp; &lt;script&gt;alert(2)",
                page.ViewData["Info_vacationNotes"]);

            // chef administers the unit: he may choose the applicant
            page = Page<ApplicationController>(As("chef"));
            page.Index();
            // chef is admin of unit 2 in the seed, so the applicant list is enabled.
            Assert.Equal(true, page.ViewData["EnableUserList"]);
        }

        /// <summary>
        /// GET /Application (as the page is shown), then the form posted with btnProof, in one session.
        /// </summary>
        private static ApplicationController Proof(AbsenceManager mgr, string type, string state, DateTime day)
        {
            // Putting the manager into one session lets the GET and the POST share it, as one
            // browser would.
            var session = new Session { ["_mgr"] = mgr };
            // The GET's result is discarded; only the session state it leaves matters for the
            // POST.
            Page<ApplicationController>(mgr, session).Index();
            ApplicationController page = Page<ApplicationController>(mgr, session);
            // Start and end are the same day, posted as the separate year, month and day fields,
            // while the text date fields stay empty.
            string y = day.Year.ToString(), m = day.Month.ToString(), d = day.Day.ToString();
            // btnProof selects the check-and-store action, and the test expects a redirect to
            // Index whatever the outcome. The outcome itself is read from TempData.
            AssertRedirect(page.Index(Form("btnProof", "", "CalendarEntryTypes", type, "EntryState", state, "EntryPeriod", "ALL_DAY", "DeputySelect", "-1", "txtInfo", "Arzt",
                "datepickerStart", "", "startYearDP", y, "startMonthDP", m, "startDayDP", d, "datepickerEnd", "", "endYearDP", y, "endMonthDP", m, "endDayDP", d)), null, "Index");
            return page;
        }

        /// <summary>
        /// Counts anna's entries starting that day straight from the table, bypassing the manager;
        /// the yyyy-MM-dd form is a plain SQL date literal.
        /// </summary>
        private long Entries(DateTime day) => (long)AbsenceManagerDb.Scalar(cs, "SELECT count(*) FROM calendar_entry WHERE user_id = 2 AND entry_start = '" + day.ToString("yyyy-MM-dd") + "'");

        [Fact]
        public void ApplicationProof_WithoutWarnings_CreatesTheEntry()
        {
            AbsenceManager anna = As("anna");
            // Y is next year, so the day lies in the future.
            var day = new DateTime(Y, 6, 2);
            ApplicationController page = Proof(anna, "2", "APPLICATION", day);

            // StartsWith is used because more text follows the created message.
            Assert.StartsWith(Res("MESSAGE_EntryCreated"), (string)page.TempData["msg"]);
            Assert.Equal(true, page.TempData["ShowButtonOK"]);
            // With no warning there is no apply-anyway button.
            Assert.Null(page.TempData["ShowButtonApprove"]);
            // Single also checks that exactly one entry exists that day; its history must be
            // CREATE followed by APPLICATION.
            var entry = anna.GetCalendarEntriesOfUsers(new List<EvroLor.Utils.AbsenceUser> { anna.LoggedUser }, day, day, false, true, true, false).Single();
            Assert.Equal(new[] { "CREATE", "APPLICATION" }, entry.ChangeEntries.Select(c => c.ChangeID));
            Assert.Equal("Krank", entry.Type.AbsName);
            Assert.Equal("Arzt", entry.Comment);
            // The posted type id is stored as anna's LAST_CREATED_ENTRY_TYPE setting.
            Assert.Equal("2", anna.GetUserSettings(2, "LAST_CREATED_ENTRY_TYPE"));
        }

        [Fact]
        public void ApplicationProof_OnACollision_WarnsAndOffersToApplyAnyway()
        {
            AbsenceManager anna = As("anna");
            var day = new DateTime(Y, 6, 2);
            // An applied Urlaub entry on the same day makes the new one collide.
            Store(anna, 2, 1, day, 0, "APPLICATION");
            ApplicationController page = Proof(anna, "2", "APPLICATION", day);

            string msg = (string)page.TempData["msg"];
            Assert.Contains(Res("MESSAGE_WARNING") + "<br/> Anna: ", msg);
            Assert.Contains("Collision", msg);
            Assert.Contains(Res("MESSAGE_ApplyDespiteWarning"), msg);
            // Only the earlier entry exists, because the warning holds back the new one;
            // ShowButtonApprove offers to store it anyway.
            Assert.Equal(1, Entries(day));
            Assert.Equal(true, page.TempData["ShowButtonOK"]);
            Assert.Equal(true, page.TempData["ShowButtonApprove"]);
        }

        [Fact]
        public void ApplicationProof_OfAStateTheUserMayNotSet_IsRefused()
        {
            var day = new DateTime(Y, 6, 2);
            // anna may not give an entry the APPROVAL state herself.
            ApplicationController page = Proof(As("anna"), "2", "APPROVAL", day);

            // The error title and the rights text are each followed by <br/>. Only Cancel is
            // offered, and nothing is stored.
            Assert.Equal(Res("MESSAGE_ERROR") + "<br/>" + Res("MESSAGE_NoRightsForThisAction") + "<br/>", page.TempData["msg"]);
            Assert.Equal(true, page.TempData["ShowButtonCancel"]);
            Assert.Null(page.TempData["ShowButtonOK"]);
            Assert.Equal(0, Entries(day));
        }
    }
}
