/*
 * Checks EntryController's lists and its details page against entries that SiteTests.Store writes
 * directly through the manager, all dated in June of year Y. Index must list only entries still
 * awaiting a decision, All must list every entry, and a deputy sees the applied entry that names
 * him. The details page is checked as a GET, for the buttons each role gets, and as POSTs of those
 * buttons, whose resulting state is read back with Status. DEPUTY_MUST_APPROVE and the ZE module
 * are switched on by SQL in the tests that need them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.Tests;
using EvroLor.Utils;
using UM4WebModul.Controllers;
using Xunit;

namespace UM4WebModul.Tests
{
    /// <summary>
    /// The entry lists and the details page with its buttons; anna's entries, bert her deputy, chef the admin.
    /// </summary>
    public class EntryTests : SiteTests
    {
        public EntryTests(AbsenceManagerDb db) : base(db) { }

        /// <summary>
        /// Days of June in year Y, so every entry lies ahead of today.
        /// </summary>
        private static DateTime Day(int d) => new DateTime(Y, 6, d);

        [Fact]
        public void Lists_IndexShowsOpenEntries_AllShowsEveryEntry()
        {
            AbsenceManager anna = As("anna");
            // With APPLICATION as the last state the entry stays open; the entry that chef
            // approves counts as decided.
            ulong open = Store(anna, 2, 1, Day(2), 0, "APPLICATION");
            ulong approved = Store(As("chef"), 2, 1, Day(3), 0, "APPROVAL");

            EntryController page = Page<EntryController>(As("chef"));
            Assert.IsType<ViewResult>(page.Index());
            // chef, as admin, sees the open entry but not the approved one.
            Assert.Equal(new[] { open }, ((List<CalendarEntry>)page.ViewData["GetCurrentEntries"]).Select(e => e.ID));
            page = Page<EntryController>(As("chef"));
            page.All();
            // All lists both entries; their order is not part of the check, hence the sort.
            Assert.Equal(new[] { open, approved }, ((List<CalendarEntry>)page.ViewData["GetAllEntries"]).Select(e => e.ID).OrderBy(i => i));

            // bert sees anna's applied entry only as her deputy
            ulong deputized = Store(anna, 2, 1, Day(4), 3, "APPLICATION");
            // bert is no admin; he sees only the entry naming user 3 as deputy, not anna's other
            // open entry.
            page = Page<EntryController>(As("bert"));
            page.Index();
            Assert.Equal(new[] { deputized }, ((List<CalendarEntry>)page.ViewData["GetCurrentEntries"]).Select(e => e.ID));
        }

        private static EntryController Details(AbsenceManager mgr, ulong id)
        {
            EntryController page = Page<EntryController>(mgr);
            Assert.IsType<ViewResult>(page.Details(id));
            Assert.Equal(id, ((CalendarEntry)page.ViewData["Calendarentry"]).ID);
            return page;
        }

        /// <summary>
        /// Reads the four flags in a fixed order, and a flag that is not set reads null, which
        /// differs from false.
        /// </summary>
        private static object[] Buttons(EntryController page) =>
            new[] { "showButtonApprove", "showButtonDisapproval", "showButtonCancelation", "showButtonDeputy" }.Select(b => page.ViewData[b]).ToArray();

        [Fact]
        public void DetailsGet_ShowsTheButtonsOfOwnerAdminAndDeputy()
        {
            // Without this parameter set to 1 the deputy would get no accept button.
            Sql("UPDATE global_parameter SET value = '1' WHERE name = 'DEPUTY_MUST_APPROVE'");
            ulong id = Store(As("anna"), 2, 1, Day(2), 3, "APPLICATION");

            EntryController page = Details(As("anna"), id);
            // The owner gets no decision buttons, and the deputy flag is not set for her at all.
            Assert.Equal(new object[] { false, false, false, null }, Buttons(page));
            Assert.Equal("Anna", page.ViewData["Info_userName"]);
            // chef may approve, disapprove and cancel but gets no deputy button; bert gets only
            // the deputy one.
            Assert.Equal(new object[] { true, true, true, null }, Buttons(Details(As("chef"), id)));
            Assert.Equal(new object[] { false, false, false, true }, Buttons(Details(As("bert"), id)));
        }

        [Fact]
        public void DetailsGet_BeforeLoginKeepsTheId_WithoutRightGoesBackToTheList()
        {
            ulong id = Store(As("anna"), 2, 1, Day(2), 0, "APPLICATION");
            AbsenceManager mgr = As(null);
            // The id is kept on the manager, so the login can return to this entry afterwards.
            AssertRedirect(Page<EntryController>(mgr).Details(id), "Account", "Login");
            Assert.Equal(id, mgr.DetailsId);

            // bert is neither owner, admin nor deputy of this entry. With a session given, Page
            // ignores its null manager, and the refusal is left in _myError.
            var session = new Session { ["_mgr"] = As("bert") };
            AssertRedirect(Page<EntryController>(null, session).Details(id), "Entry", "Index");
            Assert.NotNull(session["_myError"]);
        }

        [Fact]
        public void DetailsPost_ApproveDismissAndDeputyAccept_StoreTheState()
        {
            Sql("UPDATE global_parameter SET value = '1' WHERE name = 'DEPUTY_MUST_APPROVE'");
            AbsenceManager anna = As("anna"), chef = As("chef");
            // Only c names bert (3) as deputy, which is what lets him accept it.
            ulong a = Store(anna, 2, 1, Day(2), 0, "APPLICATION"), b = Store(anna, 2, 1, Day(3), 0, "APPLICATION"), c = Store(anna, 2, 1, Day(4), 3, "APPLICATION");

            AssertRedirect(Page<EntryController>(chef).Details(a.ToString(), Form("btnApproveEntry", "")), null, "Index");
            AssertRedirect(Page<EntryController>(chef).Details(b.ToString(), Form("btnDismiss", "")), null, "Index");
            AssertRedirect(Page<EntryController>(As("bert")).Details(c.ToString(), Form("btnAcceptDeputy", "")), null, "Index");

            // Each button leaves its state as the entry's current status.
            Assert.Equal(new[] { "APPROVAL", "DISAPPROVAL", "DEPUTYAPPROVAL" }, new[] { a, b, c }.Select(id => Status(anna, id)));
        }

        [Fact]
        public void DetailsPost_Cancel_TheAdminCancels_TheOwnerAppliesForIt()
        {
            AbsenceManager chef = As("chef");
            ulong a = Store(chef, 2, 1, Day(2), 0, "APPROVAL"), b = Store(chef, 2, 1, Day(3), 0, "APPROVAL");

            // The admin cancels an approved entry directly.
            AssertRedirect(Page<EntryController>(chef).Details(a.ToString(), Form("btnCancelEntry", "")), null, "Index");
            // The owner's cancel returns null rather than a redirect, and it only applies for the
            // cancellation.
            Assert.Null(Page<EntryController>(As("anna")).Details(b.ToString(), Form("btnCancelEntry", "")));

            Assert.Equal("CANCELATION", Status(chef, a));
            Assert.Equal("CANCELAPPLICATION", Status(chef, b));
        }

        [Fact]
        public void DetailsPost_CancelOfAZEAbsenceDayInAClosedMonth_IsRefused()
        {
            // The ZE facade reads its own connection string, so it must be pointed at this schema.
            UseForZE();
            // With the ZE module on, a balance row for anna for June is added, and the test
            // expects June to count as closed.
            Sql("UPDATE global_parameter SET value = '1' WHERE name = 'ZE_MODULE';" +
                "INSERT INTO ze_ueberstunden_stand (mitarbeiter_id, monat, kontotyp, ueberstunden_stand) VALUES (2, '" + Y + "-06-01', 'Guthaben', 0)");
            AbsenceManager chef = As("chef");
            // Type 3 is the ZE absence-day class.
            ulong id = Store(chef, 2, 3, Day(2), 0, "APPROVAL");

            EntryController page = Page<EntryController>(chef);
            // The refusal returns null and puts the same message into TempData and ViewData, and
            // the status stays APPROVAL.
            Assert.Null(page.Details(id.ToString(), Form("btnCancelEntry", "")));

            Assert.Contains("bereits abgeschlossen", (string)page.TempData["msg"]);
            Assert.Equal(page.TempData["msg"], page.ViewData["Message"]);
            Assert.Equal("APPROVAL", Status(chef, id));
        }
    }
}
