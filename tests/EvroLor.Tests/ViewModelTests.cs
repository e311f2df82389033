/*
 * Tests view models and converters from the absence, user-management and time-tracking modules:
 * grouping of calendar entry statuses, dates gathered along a chain of parent date lists, change
 * notification, view models for user attributes and notification rules, user conversions between
 * modules, an observable collection with range operations, custom field values, and adding an
 * action to hyperlinks. The aliases keep apart types of the same name from different namespaces:
 * two HyperlinkUtil variants and the user-management unit type. Each test builds plain objects in
 * memory and checks their derived properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvroLor.AbsenceManagement;
using EvroLor.Common;
using EvroLor.UserManagement;
using EvroLor.Utils;
using Evrolor.Common;
using Evrolor.Zeiterfassung.Data;
using Xunit;
using CoreLinks = Evrolor.Common.Core.Zeiterfassung.Interfaces;
using DataLinks = Evrolor.Zeiterfassung.Data.Interfaces;
using UmUnit = EvroLor.UserManagement.OrganisationalUnit;

namespace EvroLor.Tests
{
    public class CalendarViewModelTests
    {
        [Fact]
        public void CalendarEntryLightGroupsStatuses()
        {
            // V = shown, P = pending, C = completed, D = deleted
            var expected = new Dictionary<string, string>
            {
                { "APPLICATION", "VP" }, { "DEPUTYAPPROVAL", "VP" }, { "PARTIALAPPROVAL", "VP" },
                { "APPROVAL", "VC" }, { "CANCELAPPLICATION", "C" },
                { "DISAPPROVAL", "VD" }, { "CANCELATION", "D" }, { "DELETION", "D" },
                { "CREATE", "V" }, { "CHANGE", "V" }, { "PLAN", "V" }, { "RECALCULATION", "V" }, { "UNKNOWN", "" }
            };
            // Each status identifier gets a fresh entry spanning three days. The flags are joined
            // in V, P, C, D order, so one string comparison checks all four, and the unknown
            // identifier sets none of them.
            foreach (var pair in expected)
            {
                var e = new CalendarEntryLight
                {
                    ActualStatus = new CalendarEntryActualStatus { StringId = pair.Key },
                    EntryStart = new DateTime(2024, 3, 3), EntryEnd = new DateTime(2024, 3, 5)
                };
                var got = (e.IsForView() ? "V" : "") + (e.IsPending ? "P" : "") + (e.IsCompleted ? "C" : "") + (e.IsDeleted ? "D" : "");
                // The failure message carries the identifier and the actual flags, so a failure
                // inside the loop shows which status went wrong.
                Assert.True(pair.Value == got, pair.Key + ": " + got);
                // The day count includes both ends, so the span from day 3 to day 5 counts as 3.
                Assert.Equal(3, e.EntryDaysCount);
            }

            var backwards = new CalendarEntryLight
            {
                ActualStatus = new CalendarEntryActualStatus { StringId = "APPROVAL" },
                EntryStart = new DateTime(2024, 3, 5), EntryEnd = new DateTime(2024, 3, 3)
            };
            // The same approved status is not shown when the end lies before the start, so
            // IsForView also checks the order of the dates.
            Assert.False(backwards.IsForView());
        }

        [Fact]
        public void GetAllDatesVMTakesAncestorsRootFirstAndNoChildren()
        {
            CalendarDateVM D(int day) => new CalendarDateVM { Date = new DateTime(2024, 1, day) };
            // Three levels are linked through ParentVM; the lowest is also added to ChildrenVM of
            // the middle one, yet the middle level's result leaves out the lowest level's date, so
            // GetAllDatesVM only walks upwards.
            var root = new DatelistVM(1, "Deutschland");
            var land = new DatelistVM(2, "Bayern") { ParentVM = root };
            var stadt = new DatelistVM(3, "München") { ParentVM = land };
            root.DatesVM.Add(D(1));
            land.DatesVM.Add(D(6));
            stadt.DatesVM.Add(D(8));
            land.ChildrenVM.Add(stadt);

            // Dates come root first: the root's day 1, then the middle level's day 6, then the
            // level's own day 8.
            Assert.Equal(new[] { 1, 6, 8 }, stadt.GetAllDatesVM().Select(d => d.Date.Day));
            Assert.Equal(new[] { 1, 6 }, land.GetAllDatesVM().Select(d => d.Date.Day));
        }

        [Fact]
        public void DatelistVMNotifiesRealChangesOnly()
        {
            var vm = new DatelistVM(1);
            var seen = new List<string>();
            vm.PropertyChanged += (s, e) => seen.Add(e.PropertyName);
            // Only the step from false to true raises an event; assigning the value it already
            // has, false at first or true again, raises nothing.
            vm.isSomethingChanged = false;
            vm.isSomethingChanged = true;
            vm.isSomethingChanged = true;
            Assert.Equal(new[] { "isSomethingChanged" }, seen);
        }
    }

    public class UserViewModelTests
    {
        [Fact]
        public void UserAttributeVMCopiesPredefinedValues()
        {
            // A list attribute with one predefined value; the view model copies it into a value
            // view model of its own, marks HasPredifined as yes, and carries over the flags and
            // the data type.
            var att = new UserAttribute(3, "abt", "Abteilung", "N") { Visible = true, Locked = true, DataType = "LIST" };
            att.PossibleValues.Add(new UserAttributePredefinedValue { ID = 7, Value = "N", TranslatedValue = "Nord" });

            var vm = new UserAttributeVM(att);
            Assert.Equal(Predifined.YesPredifined, vm.HasPredifined);
            var p = Assert.Single(vm.PossibleValuesVM);
            Assert.Equal((7, "N", "Nord"), (p.ID, p.Value, p.TranslatedValue));
            Assert.True(vm.Visible && vm.Locked);
            Assert.Equal("LIST", vm.DataType);

            // Without predefined values the list is empty rather than null, and the mark is no.
            var plain = new UserAttributeVM(new UserAttribute(4, "x", "X", "1"));
            Assert.Equal(Predifined.NoPredifined, plain.HasPredifined);
            Assert.Empty(plain.PossibleValuesVM);
        }

        [Fact]
        public void UserAttributeVMMapsVisibleToYesNo()
        {
            // With the second constructor argument true, PossibleValuesVM stays null, so the
            // predefined values are not copied in that mode.
            var vm = new UserAttributeVM(new UserAttribute(4, "x", "X", "1"), true);
            Assert.Null(vm.PossibleValuesVM);
            // cboVisible shows Visible as the text Yes or No; setting Yes turns Visible on, and
            // setting null turns it off.
            Assert.Equal("No", vm.cboVisible);
            vm.cboVisible = "Yes";
            Assert.True(vm.Visible);
            Assert.Equal("Yes", vm.cboVisible);
            vm.cboVisible = null;
            Assert.False(vm.Visible);
        }

        /// <summary>
        /// Builds a user with an org unit and with the fields that the rule and conversion tests
        /// compare.
        /// </summary>
        static AbsenceUser Erika()
        {
            var u = new AbsenceUser(9, "Muster", "Erika")
            {
                Email = "erika@example.org", Gender = Gender.Female, OrgUnitLevel = 2,
                EntryDate = new DateTime(2020, 1, 1), PersonalNumber = "P9"
            };
            u.OrgUnit = new UmUnit { ID = 3, Name = "Nord" };
            return u;
        }

        [Fact]
        public void NotificationRuleVMCountsMailRulesOnly()
        {
            var user = Erika();
            // A rule without mail does not count, so the count starts at 0; the display fields
            // come from the rule's user, with the name given as surname, a comma and the first
            // name.
            var vm = new ExtendedNotificationRuleVM(new ExtendedNotificationRule { User = user, SendMail = false });
            Assert.Equal(0, vm.CountRules);
            Assert.Equal(("Muster, Erika", "Nord", "erika@example.org", Gender.Female), (vm.userFullName, vm.OrgUnitName, vm.Email, vm.UserGender));

            var changes = 0;
            vm.PropertyChanged += (s, e) => { if (e.PropertyName == "CountRules") changes++; };
            // The first rule plus two added ones make three notifications, but only the added rule
            // with mail raises the count, to 1, and that change fires one CountRules notification.
            vm.AddNotificationsRuleIntoExistingItem(new ExtendedNotificationRule { User = user, SendMail = true });
            vm.AddNotificationsRuleIntoExistingItem(new ExtendedNotificationRule { User = user, SendMail = false });
            Assert.Equal(1, vm.CountRules);
            Assert.Equal(3, vm.notifications.Count);
            Assert.Equal(1, changes);
            // Setting CountRules to its current value 1 still notifies, unlike the date list's
            // change flag above.
            vm.CountRules = 1;
            Assert.Equal(2, changes);

            Assert.Equal(1, new ExtendedNotificationRuleVM(new ExtendedNotificationRule { User = user, SendMail = true }).CountRules);
            // A view model built from a user alone holds no rules and counts 0.
            var fromUser = new ExtendedNotificationRuleVM(user);
            Assert.Equal(0, fromUser.CountRules);
            Assert.Empty(fromUser.notifications);
        }

        [Fact]
        public void ObjektKonverterMapsUsersBetweenModules()
        {
            var au = Erika();
            // Conversion into the time-tracking user copies the ID and names, plus the org unit's
            // ID and name.
            var ze = ObjektKonverter.UserAusAbsenceUser(au);
            Assert.Equal((9UL, "Muster", "Erika", 3, "Nord"), (ze.ID, ze.SurName, ze.FirstName, ze.OrgUnit.ID, ze.OrgUnit.Name));

            // The older conversion also carries the org unit level and the entry date.
            var old = ObjektKonverter.BenutzerAusOldAbsenceUser(au);
            Assert.Equal((9UL, "Muster", 3, "Nord", 2), (old.ID, old.SurName, old.OrgUnit.ID, old.OrgUnit.Name, old.OrgUnitLevel));
            Assert.Equal(au.EntryDate, old.EntryDate);

            var b = ObjektKonverter.BenutzerAusAbsenceUser(au);
            Assert.Equal(("erika@example.org", Gender.Female, "P9"), (b.Email, b.Gender, b.PersonalNumber));
            // Converting to the user-management form and back keeps the ID, level and entry date,
            // and returns the very same org unit object rather than a copy.
            var back = ObjektKonverter.AbsenceUserAusBenutzer(b);
            Assert.Equal((9UL, 2, au.EntryDate), (back.ID, back.OrgUnitLevel, back.EntryDate));
            Assert.Same(au.OrgUnit, back.OrgUnit);

            // A light user takes PersonnelNumber as PersonalNumber and Sichtbar as AppVisible.
            var light = ObjektKonverter.LightAbsenceUserAusMitarbeiter(new Mitarbeiter { ID = 4, SurName = "A", FirstName = "B", PersonnelNumber = "P4", Sichtbar = false });
            Assert.Equal((4UL, "A", "B", "P4", false), (light.ID, light.SurName, light.FirstName, light.PersonalNumber, light.AppVisible));

            var unit = ObjektKonverter.OrganisationalUnit2ZEOrgUnit(new UmUnit { ID = 5, Name = "Süd" });
            Assert.Equal((5, "Süd"), (unit.ID, unit.Name));

            // a unit without a name is not taken over
            au.OrgUnit.Name = "";
            Assert.Null(ObjektKonverter.UserAusAbsenceUser(au).OrgUnit);
            // The older conversion keeps the unit anyway and passes the empty name through.
            Assert.Equal("", ObjektKonverter.BenutzerAusOldAbsenceUser(au).OrgUnit.Name);
        }

        [Fact]
        public void MitarbeiterCollectionAddsAndRemovesRangesById()
        {
            Mitarbeiter M(ulong id) => new Mitarbeiter { ID = id };
            var c = new MitarbeiterObservableCollection();
            var events = 0;
            c.CollectionChanged += (s, e) => events++;
            // Null or empty ranges raise no CollectionChanged event.
            c.AddRange(null);
            c.AddRange(new List<Mitarbeiter>());
            c.RemoveRange(null);
            Assert.Equal(0, events);

            // AddRange raises one event per item, three here, and accepts duplicate IDs.
            c.AddRange(new List<Mitarbeiter> { M(1), M(2), M(1) });
            Assert.Equal(3, events);
            // RemoveRange matches by ID, not by reference: it removes only the first item with ID
            // 1 and skips ID 3, which is absent, so 1, 2, 1 becomes 2, 1.
            c.RemoveRange(new List<Mitarbeiter> { M(1), M(3) });
            Assert.Equal(new ulong[] { 2, 1 }, c.Select(m => m.ID));
        }
    }

    public class FieldAndLinkTests
    {
        [Fact]
        public void FeldBenutzerdefiniertValueFollowsFieldClass()
        {
            // For a NUMERIC field the value is parsed with the current culture and comes back in
            // that format; text that does not parse, and null, give 0.
            var field = new CustomField { ID = 1, Name = "Betrag", UDFClass = "NUMERIC" };
            using (new CultureScope("de-DE"))
            {
                Assert.Equal("2,5", new FeldBenutzerdefiniert(field, "2,5").Value);
                Assert.Equal("0", new FeldBenutzerdefiniert(field, "zwei").Value);
                Assert.Equal("0", new FeldBenutzerdefiniert(field, null).Value);
            }
            // TEXT and LISTVALUE fields keep the text as entered and leave NumValue at 0.
            foreach (var udf in new[] { "TEXT", "LISTVALUE" })
            {
                field.UDFClass = udf;
                var f = new FeldBenutzerdefiniert(field, "Hallo");
                Assert.Equal("Hallo", f.Value);
                Assert.Equal(0m, f.NumValue);
            }
            // A DATE field given text that is not a date gets an empty value rather than 0.
            field.UDFClass = "DATE";
            Assert.Equal("", new FeldBenutzerdefiniert(field, "Hallo").Value);
        }

        [Fact]
        public void AddActionSetsTheActionParameterInBothCopies()
        {
            var plain = new Uri("aze://local/object/entry/42");
            var withQuery = new Uri("aze://local/object/entry/42?x=a%20b&action=alt");

            // AddAction sets an action query parameter to the enum's numeric value; an existing
            // action parameter is replaced, other parameters are kept, and their %20 space is
            // written as a plus. The HyperlinkUtil from the data namespace and the one from the
            // core namespace must give identical results for the same input.
            Assert.Equal("aze://local/object/entry/42?action=3", DataLinks.HyperlinkUtil.AddAction(plain, (DataLinks.HyperlinkAction)3).ToString());
            Assert.Equal("aze://local/object/entry/42?x=a+b&action=3", DataLinks.HyperlinkUtil.AddAction(withQuery, (DataLinks.HyperlinkAction)3).ToString());
            Assert.Equal("aze://local/object/entry/42?action=3", CoreLinks.HyperlinkUtil.AddAction(plain, (CoreLinks.HyperlinkAction)3).ToString());
            Assert.Equal("aze://local/object/entry/42?x=a+b&action=3", CoreLinks.HyperlinkUtil.AddAction(withQuery, (CoreLinks.HyperlinkAction)3).ToString());
        }
    }
}
