/*
 * Checks how overtime withdrawals are stored and read, and how calendar entries become overtime
 * requests, against a database that is seeded anew for each test. The fixture's Fresh call returns
 * the connection string that the facade uses and that Admin passes to a logged-in AbsenceManager.
 * Tests save, replace and delete the withdrawal tied to calendar entry 10, ask whether a month
 * counts as closed, and call EntryService to build requests whose hours come from the user's work
 * days. Row reads the stored columns directly, so values are checked without going through the
 * facade.
 */
using System;
using EvroLor.AbsenceManagement;
using EvroLor.Common.Core;
using EvroLor.Utils;
using Evrolor.Zeiterfassung.Data;
using Evrolor.Zeiterfassung.Data.Overtime;
using Evrolor.Zeiterfassung.Logic;
using Xunit;

namespace EvroLor.Tests
{
    /// <summary>
    /// ZEBusinessFacade und UMLib.EntryService gegen PostgreSQL; je Test ein neues Schema mit zoe
    /// (Mo 6 h, Fr 4 h), einem ZE-Abwesenheitseintrag (ID 10) und ihrem Guthaben-Stand für Februar 2025.
    /// </summary>
    public class ZETests : IClassFixture<AbsenceManagerDb>
    {
        /// <summary>
        /// The user works 6 h on weekday 0 and 4 h on weekday 4, and the multi-day test needs these
        /// when its entry brings no work days of its own. Type 1 carries the class that
        /// EntryService accepts, and type 2 is the non-matching case. The single balance row is
        /// what IsMonatAbgeschlossen finds for the Guthaben account.
        /// </summary>
        private const string Seed = @"
INSERT INTO app_user (id, login_name, password, sur_name) VALUES (1, 'zoe', '', 'Zoe');
INSERT INTO user_work_day VALUES (1, 0, 6), (1, 4, 4);
INSERT INTO calendar_entry_type (id, abs_name, cal_class) VALUES (1, 'ZE-Tage', 'ZE_MOD_ABSENCE_DAYS'), (2, 'Urlaub', 'LEAVESUB_ABSENCE');
INSERT INTO calendar_entry (id, user_id, type_id, entry_start, entry_end, time_stamp) VALUES (10, 1, 1, '2025-03-03', '2025-03-03', now());
INSERT INTO ze_ueberstunden_stand (mitarbeiter_id, monat, kontotyp, ueberstunden_stand) VALUES (1, '2025-02-01', 'Guthaben', 12.5);";

        private readonly string cs;
        private readonly ZEBusinessFacade facade;

        public ZETests(AbsenceManagerDb db)
        {
            // xUnit builds the class once per test, so every test gets its own seeded state, and
            // the facade is bound to that connection string.
            cs = db.Fresh(Seed);
            facade = new ZEBusinessFacade(cs);
        }

        /// <summary>
        /// Logs in with fixed credentials; GetUeberstundenEntry copies the logged user's ID into
        /// MitarbeiterAngemeldetId, as the half-day test checks.
        /// </summary>
        private AbsenceManager Admin()
        {
            var mgr = new AbsenceManager(cs);
            mgr.Login(new ManuellLoginAkkreditiv { Name = "admin", Passwort = "admin" });
            return mgr;
        }

        /// <summary>
        /// Builds a six-hour all-day request on calendar entry 10 in which only the withdrawal kind
        /// varies, so a second save with another kind tests replacement rather than insertion.
        /// </summary>
        private static UeberstundenAntrag Antrag(UberstundenEintragArt art) => new UeberstundenAntrag
        {
            MitarbeiterId = 1, MitarbeiterAngemeldetId = 0, Datum = new DateTime(2025, 3, 3), KontoTyp = UeberstundenkontoTyp.Guthaben,
            EntnahmeArt = art, Stunden = TimeSpan.FromHours(6), Tageszeit = EventTimeTypes.AllDay, Kommentar = "frei", CalendarEntryId = 10
        };

        /// <summary>
        /// ID 10 and the class name match the seeded entry, and dayTime picks half-day (MORNING) or
        /// whole-day (ALL_DAY) handling.
        /// </summary>
        private static CalendarEntry ZeEntry(AbsenceUser user, string from, string to, string dayTime) => new CalendarEntry
        {
            ID = 10, User = user, Type = new CalendarEntryType { CalClass = "ZE_MOD_ABSENCE_DAYS" }, Comment = "Brückentag",
            EntryStart = DateTime.Parse(from), EntryEnd = DateTime.Parse(to), EntryDayTime = new CalendarEntryDayTime(dayTime, "")
        };

        /// <summary>
        /// Returns the raw database value of one column of entry 10's withdrawal, so an empty
        /// column comes back as DBNull.Value and not as null.
        /// </summary>
        private object Row(string column) => AbsenceManagerDb.Scalar(cs, "SELECT " + column + " FROM ze_ueberstunden_eintrag WHERE cal_entry_id = 10");

        [Fact]
        public void UeberstundenAntragSpeichern_StoresOneWithdrawalPerCalendarEntry_FoundByIt()
        {
            // Before any save there is no withdrawal, so a null lookup is the baseline.
            Assert.Null(facade.GetUeberstundeneintragMitCalEntry(10));

            facade.UeberstundenAntragSpeichern(Antrag(UberstundenEintragArt.Abfeiern), true);
            ulong? id = facade.GetUeberstundeneintragMitCalEntry(10);
            Assert.NotNull(id);
            Assert.Equal("Abfeiern", Row("typ"));
            Assert.Equal(true, Row("genehmigt"));
            // Saving as approved stores the approver as the text form of MitarbeiterAngemeldetId,
            // which is 0 in Antrag.
            Assert.Equal("0", Row("genehmiger"));
            Assert.Equal(TimeSpan.FromHours(6), Row("stunden"));

            // saved again as payout, not approved: the same entry's withdrawal is replaced
            facade.UeberstundenAntragSpeichern(Antrag(UberstundenEintragArt.Auszahlen), false);
            // The ID stays the same after the second save, so the existing row was updated and no
            // second row was added.
            Assert.Equal(id, facade.GetUeberstundeneintragMitCalEntry(10));
            Assert.Equal("Auszahlen", Row("typ"));
            Assert.Equal(false, Row("genehmigt"));
            // Saving as not approved leaves the approval date empty.
            Assert.Equal(DBNull.Value, Row("genehmigt_am"));
        }

        [Fact]
        public void LoeschenZahlungOderFreizeitausgleich_RemovesTheWithdrawal()
        {
            facade.UeberstundenAntragSpeichern(Antrag(UberstundenEintragArt.Abfeiern), true);

            // Value is unwrapped directly because the save above has just created the row.
            facade.LoeschenZahlungOderFreizeitausgleich(facade.GetUeberstundeneintragMitCalEntry(10).Value);

            Assert.Null(facade.GetUeberstundeneintragMitCalEntry(10));
        }

        [Fact]
        public void IsMonatAbgeschlossen_OnceTheMonthsBalanceOfThatAccountIsStored()
        {
            Func<int, UeberstundenkontoTyp, bool> closed = (month, typ) =>
                facade.IsMonatAbgeschlossen(new UeberstundenStandDesMitarbeiters { MitarbeiterId = 1, Monat = new DateTime(2025, month, 15), KontoTyp = typ });

            // The stored row closes month 2 for Guthaben, and any day of the month (here the 15th)
            // matches it. Another month or another account type stays open.
            Assert.True(closed(2, UeberstundenkontoTyp.Guthaben));
            Assert.False(closed(3, UeberstundenkontoTyp.Guthaben));
            Assert.False(closed(2, UeberstundenkontoTyp.Auszahlung));
        }

        [Fact]
        public void GetUeberstundenEntry_HalfDay_TakesHalfTheDailyWorkTimeOfTheEntrysUser()
        {
            var mgr = Admin();
            var user = new AbsenceUser(1, "Zoe", "");
            // The entry's user brings a 7 h Monday, which takes the place of the seeded 6 h, and
            // MORNING halves it: 7 / 2 = 3.5 h.
            user.WorkDays.Add(new WorkDay(WorkWeekDay.Monday, 7));

            UeberstundenAntrag antrag = UMLib.EntryService.GetUeberstundenEntry(ZeEntry(user, "2025-03-03", "2025-03-03", "MORNING"), true, mgr, facade, null);

            Assert.Equal(TimeSpan.FromHours(3.5), antrag.Stunden);
            Assert.Equal(EventTimeTypes.MorningEntry, antrag.Tageszeit);
            Assert.Equal(UberstundenEintragArt.Abfeiern, antrag.EntnahmeArt);
            Assert.Equal(UeberstundenkontoTyp.Guthaben, antrag.KontoTyp);
            Assert.Equal(1UL, antrag.MitarbeiterId);
            Assert.Equal(mgr.LoggedUser.ID, antrag.MitarbeiterAngemeldetId);
            Assert.Equal(new DateTime(2025, 3, 3), antrag.Datum);
            Assert.Equal("Brückentag", antrag.Kommentar);
            Assert.Equal(10UL, antrag.CalendarEntryId);
        }

        [Fact]
        public void GetUeberstundenEntry_MultiDay_LoadsTheUsersWorkDaysWhenTheEntryHasNone()
        {
            // Friday afternoon (half of 4 h), weekend, Monday (6 h)
            var entry = ZeEntry(new AbsenceUser(1, "Zoe", ""), "2025-03-07", "2025-03-10", "ALL_DAY");
            // The first day counts only its afternoon: 4 / 2 = 2 h on Friday, 0 at the weekend, 6
            // h on Monday, 8 h in total.
            entry.StartNachmittag = true;

            UeberstundenAntrag antrag = UMLib.EntryService.GetUeberstundenEntry(entry, true, Admin(), facade, null);

            Assert.Equal(TimeSpan.FromHours(8), antrag.Stunden);
            // Tageszeit stays AllDay although the first day counts only half.
            Assert.Equal(EventTimeTypes.AllDay, antrag.Tageszeit);
        }

        [Fact]
        public void GetUeberstundenEntry_NullWhenZEIsOffOrTheEntryIsNoZEAbsenceDay()
        {
            var mgr = Admin();
            var entry = ZeEntry(new AbsenceUser(1, "Zoe", ""), "2025-03-03", "2025-03-03", "ALL_DAY");

            // With the flag off, the result is null whatever the entry type. Switching to type 2,
            // which is loaded from the database, also gives null.
            Assert.Null(UMLib.EntryService.GetUeberstundenEntry(entry, false, mgr, facade, null));
            entry.Type = mgr.GetCalendarEntryTypeByID(2);
            Assert.Null(UMLib.EntryService.GetUeberstundenEntry(entry, true, mgr, facade, null));
        }
    }
}
