using System;
using System.Collections.Generic;
using System.Linq;
using EvroLor.UserManagement;
using EvroLor.Utils;

namespace EvroLor.AbsenceManagement
{
    /// <summary>
    /// Kalendereinträge: lesen, Rechte, Prüfungen, speichern, Urlaubskonto und Überstunden.
    /// </summary>
    public partial class AbsenceManager
    {
        // Status, die im Urlaubskonto (und bei den Überstunden) als genehmigt bzw. beantragt zählen
        private static readonly string[] Approved = { "APPROVAL", "CANCELAPPLICATION" };
        private static readonly string[] Requested = { "APPLICATION", "DEPUTYAPPROVAL", "PARTIALAPPROVAL" };

        private static readonly Dictionary<string, string> ChangeNames = new Dictionary<string, string>
        {
            { "CREATE", "Erstellt" }, { "PLAN", "Geplant" }, { "APPLICATION", "Beantragt" },
            { "DEPUTYAPPROVAL", "Vom Vertreter bestätigt" }, { "PARTIALAPPROVAL", "Teilweise genehmigt" },
            { "APPROVAL", "Genehmigt" }, { "DISAPPROVAL", "Abgelehnt" }, { "DEPUTYDISAPPROVAL", "Vom Vertreter abgelehnt" },
            { "CANCELAPPLICATION", "Stornierung beantragt" }, { "CANCELATION", "Storniert" }, { "DELETION", "Gelöscht" }
        };

        // Der Eintrag berührt einen Tag zwischen $2 und $3
        private const string InPeriod = "entry_start::date <= $3::date AND entry_end::date >= $2::date";

        #region Einträge lesen

        /// <summary>
        /// Einträge mit Benutzer (mit Arbeitstagen, auf Wunsch mit allen Feiertagen der Region), Vertreter
        /// (ohne: leerer Benutzer), Art und Änderungen.
        /// </summary>
        private CalendarEntryList LoadEntries(bool withHolidays, string where, params object[] args)
        {
            var rows = db.Query("SELECT id, user_id, deputy_id, type_id, day_time, entry_start, entry_end, time_stamp, overtime_minutes, start_afternoon, end_morning, caption, comment FROM calendar_entry WHERE " + where + " ORDER BY entry_start, id",
                r => new
                {
                    Entry = new CalendarEntry
                    {
                        ID = (ulong)r.GetInt64(0),
                        EntryDayTime = new CalendarEntryDayTime(r.GetString(4), ""),
                        EntryStart = r.GetDateTime(5),
                        EntryEnd = r.GetDateTime(6),
                        EntryTimeStamp = r.GetDateTime(7),
                        OverTimeMinutes = r.GetInt32(8),
                        StartNachmittag = r.GetBoolean(9),
                        EndVormittag = r.GetBoolean(10),
                        Caption = r.GetString(11),
                        Comment = r.GetString(12)
                    },
                    User = r.GetInt64(1),
                    Deputy = r.IsDBNull(2) ? (long?)null : r.GetInt64(2),
                    Type = r.GetInt32(3)
                }, args);
            CalendarEntryList entries = new CalendarEntryList();
            if (rows.Count == 0)
                return entries;

            var changes = db.Query("SELECT entry_id, change_id, change_kind, changer_id, change_time FROM calendar_entry_change WHERE entry_id = ANY($1) ORDER BY change_time, id",
                r => new { Entry = (ulong)r.GetInt64(0), ID = r.GetString(1), Kind = r.GetString(2), Changer = r.GetInt64(3), Time = r.GetDateTime(4) },
                rows.Select(x => (long)x.Entry.ID).ToArray());
            long[] userIds = rows.Select(x => x.User).Concat(rows.Where(x => x.Deputy != null).Select(x => x.Deputy.Value)).Concat(changes.Select(c => c.Changer)).Distinct().ToArray();
            Dictionary<ulong, AbsenceUser> users = LoadUsers("id = ANY($1)", new object[] { userIds }, true, withHolidays, DateTime.MinValue, DateTime.MaxValue, false, false).ToDictionary(u => u.ID);
            CalendarEntryTypeList types = GetCalendarEntryTypes();

            foreach (var x in rows)
            {
                x.Entry.User = users[(ulong)x.User];
                x.Entry.Deputy = x.Deputy == null ? new AbsenceUser() : users[(ulong)x.Deputy.Value];
                x.Entry.Type = types.Find(t => t.ID == x.Type);
                x.Entry.ChangeEntries.AddRange(changes.Where(c => c.Entry == x.Entry.ID).Select(c => new CalendarEntryChange { ChangeID = c.ID, ChangeName = ChangeName(c.Kind), ChangerUser = users[(ulong)c.Changer], ChangeTime = c.Time }));
                entries.Add(x.Entry);
            }
            return entries;
        }

        private static string ChangeName(string kind)
        {
            string name;
            return ChangeNames.TryGetValue(kind, out name) ? name : kind;
        }

        private static bool IsLive(CalendarEntry entry)
        {
            return entry.ActualStatus != "DISAPPROVAL" && entry.ActualStatus != "CANCELATION" && entry.ActualStatus != "DELETION";
        }

        private static bool Overlaps(CalendarEntry a, CalendarEntry b)
        {
            return a.EntryStart.Date <= b.EntryEnd.Date && b.EntryStart.Date <= a.EntryEnd.Date;
        }

        private static string Describe(CalendarEntry entry)
        {
            return entry.Type.AbsName + " " + entry.EntryStart.ToShortDateString() + " - " + entry.EntryEnd.ToShortDateString();
        }

        private static CalendarEntryList Filter(IEnumerable<CalendarEntry> entries, bool onlyLive, bool withPlanned, bool withOvertime, bool onlyVacationAccount)
        {
            CalendarEntryList list = new CalendarEntryList();
            list.AddRange(entries.Where(e => (!onlyLive || IsLive(e)) && (withPlanned || e.ActualStatus != "PLAN") && (withOvertime || !e.Type.IsOvertime) && (!onlyVacationAccount || e.Type.IsCalculatedInVacationAccount)));
            return list;
        }

        /// <summary>
        /// Der Eintrag mit der ID oder null. Der Benutzer kommt ohne Feiertage (GetHolidayListOfUser ergänzt sie).
        /// </summary>
        public CalendarEntry GetCalendarEntryByID(ulong id)
        {
            return LoadEntries(false, "id = $1", id).FirstOrDefault();
        }

        /// <summary>
        /// Die Einträge der Benutzer, die einen Tag von start bis end berühren. onlyLive: ohne abgelehnte,
        /// stornierte und gelöschte; withPlanned: mit geplanten; withOvertime: mit Überstundeneinträgen;
        /// onlyVacationAccount: nur Arten, die im Urlaubskonto zählen.
        /// </summary>
        public CalendarEntryList GetCalendarEntriesOfUsers(List<AbsenceUser> users, DateTime start, DateTime end, bool onlyLive, bool withPlanned, bool withOvertime, bool onlyVacationAccount)
        {
            return Filter(LoadEntries(true, "user_id = ANY($1) AND " + InPeriod, users.Select(u => (long)u.ID).ToArray(), start, end), onlyLive, withPlanned, withOvertime, onlyVacationAccount);
        }

        /// <summary>
        /// Die Einträge, bei denen einer der Benutzer Vertreter ist; Schalter wie bei GetCalendarEntriesOfUsers.
        /// </summary>
        public CalendarEntryList GetCalendarEntriesOfDeputies(List<AbsenceUser> users, DateTime start, DateTime end, bool onlyLive, bool withPlanned, bool withOvertime)
        {
            return Filter(LoadEntries(true, "deputy_id = ANY($1) AND " + InPeriod, users.Select(u => (long)u.ID).ToArray(), start, end), onlyLive, withPlanned, withOvertime, false);
        }

        /// <summary>
        /// Die Jahre, in denen Einträge liegen.
        /// </summary>
        public CalendarEntryYearsList GetCalendarEntriesYearsList()
        {
            CalendarEntryYearsList years = new CalendarEntryYearsList();
            years.AddRange(db.Query("SELECT extract(year FROM entry_start)::int AS y FROM calendar_entry UNION SELECT extract(year FROM entry_end)::int FROM calendar_entry ORDER BY y", r => r.GetInt32(0)));
            if (years.Count > 0)
                years.Max = years.Last();
            return years;
        }

        #endregion

        #region Rechte

        /// <summary>
        /// Darf der angemeldete Benutzer die Aktion (CREATE, PLAN, APPLICATION, CANCELAPPLICATION, APPROVAL,
        /// PARTIALAPPROVAL, DISAPPROVAL, CANCELATION, DEPUTYAPPROVAL, DEPUTYDISAPPROVAL) am Eintrag ausführen?
        /// Benutzer 0 und UM_ENTRY_CHANGE_ALL alles; der Besitzer (und wer UM_USR_CAN_CHANGE_APPLICANT hat)
        /// anlegen, planen, beantragen, Stornierung beantragen; die Admins (Stufe 1, 2) seiner Einheit dazu
        /// genehmigen, ablehnen, stornieren; der Vertreter bei DEPUTY_MUST_APPROVE = 1 einen beantragten Eintrag
        /// bestätigen oder ablehnen. Ein stornierter oder gelöschter Eintrag ändert sich nicht mehr
        /// (ignoreStatus: nur die Rechte prüfen). Ohne Recht steht der Grund in reason.
        /// </summary>
        public bool CheckCalendarEntryAction(CalendarEntry entry, string action, bool ignoreStatus, ref string reason)
        {
            reason = string.Empty;
            string status = entry.ActualStatus;
            if (!LoggedUser.Authenticated)
                reason = "Nicht angemeldet / Not logged in";
            else if (!ignoreStatus && (status == "CANCELATION" || status == "DELETION"))
                reason = "Eintrag storniert oder gelöscht / Entry cancelled or deleted";
            else if (!IsSuperUser)
            {
                bool admin = AdminLevel(entry.User) > 0;
                bool applicant = admin || entry.User.ID == LoggedUser.ID || LoggedUser.HasAuthorisation("UM_USR_CAN_CHANGE_APPLICANT");
                bool deputy = entry.Deputy != null && entry.Deputy.ID > 0 && entry.Deputy.ID == LoggedUser.ID;
                switch (action)
                {
                    case "CREATE":
                    case "PLAN":
                    case "APPLICATION":
                    case "CANCELAPPLICATION":
                        if (!applicant)
                            reason = "Keine Berechtigung für Einträge dieses Benutzers / No right for entries of this user";
                        break;
                    case "APPROVAL":
                    case "PARTIALAPPROVAL":
                    case "DISAPPROVAL":
                    case "CANCELATION":
                        if (!admin)
                            reason = "Nur ein Admin der Einheit darf das / Only an admin of the unit may do this";
                        break;
                    case "DEPUTYAPPROVAL":
                    case "DEPUTYDISAPPROVAL":
                        if (!deputy || GetGlobalParameter("DEPUTY_MUST_APPROVE") != "1")
                            reason = "Nur der Vertreter darf das / Only the deputy may do this";
                        else if (!ignoreStatus && status != "APPLICATION")
                            reason = "Eintrag nicht beantragt / Entry not applied for";
                        break;
                    case "DELETION":
                        reason = "Nur der Administrator darf löschen / Only the administrator may delete";
                        break;
                    default:
                        reason = "Unbekannte Aktion / Unknown action: " + action;
                        break;
                }
            }
            return reason.Length == 0;
        }

        /// <summary>
        /// CANCELATION, wenn der angemeldete Benutzer den Eintrag stornieren darf, sonst CANCELAPPLICATION.
        /// </summary>
        public string CheckIfCancelOrCancelApplication(CalendarEntry entry)
        {
            string reason = string.Empty;
            return CheckCalendarEntryAction(entry, "CANCELATION", true, ref reason) ? "CANCELATION" : "CANCELAPPLICATION";
        }

        #endregion

        #region Prüfungen

        /// <summary>
        /// Gibt die Meldungen der letzten Prüfungen und Aktionen zurück und leert sie.
        /// </summary>
        public List<ActionMessageEX> GetLastActionInfo()
        {
            List<ActionMessageEX> messages = new List<ActionMessageEX>(lastActionInfo);
            lastActionInfo.Clear();
            return messages;
        }

        /// <summary>
        /// ENTRY_DENIED, wenn der angemeldete Benutzer für einen der Benutzer (ohne Liste: user) keinen
        /// Eintrag anlegen darf.
        /// </summary>
        public EntryCreationWarningLevel TestEntryCreateRights(CalendarEntry entry, AbsenceUser user, List<AbsenceUser> users)
        {
            EntryCreationWarningLevel level = EntryCreationWarningLevel.NONE;
            foreach (AbsenceUser u in users != null && users.Count > 0 ? users : new List<AbsenceUser> { user })
            {
                string reason = string.Empty;
                if (!CheckCalendarEntryAction(new CalendarEntry { User = u, Type = entry.Type }, "CREATE", true, ref reason))
                {
                    level |= EntryCreationWarningLevel.ENTRY_DENIED;
                    lastActionInfo.Add(new ActionMessageEX(AType.Error, MessageContext.ARCW_MSGCTX_FORBIDDEN, u, reason));
                }
            }
            return level;
        }

        /// <summary>
        /// APPROVAL_REQUIRED, wenn der Eintrag mehr Urlaubstage kostet, als dem Benutzer im Jahr des Beginns bleiben.
        /// </summary>
        public EntryCreationWarningLevel EntryExceeds(CalendarEntry entry, AbsenceUser user)
        {
            if (!entry.Type.IsCalculatedInVacationAccount)
                return EntryCreationWarningLevel.NONE;
            int year = entry.EntryStart.Year;
            VacationYearStatistics stat = GetVacationYearStatisticsForUserWithID(user.ID, year, AbsenceManagementUtil.EndOfYear(year));
            if (stat == null)
                return EntryCreationWarningLevel.NONE;
            CalendarEntry calc = new CalendarEntry
            {
                User = GetUserWithFullCalculationDetails(user.ID, entry.EntryStart, entry.EntryEnd, false, false, false),
                Type = entry.Type,
                EntryDayTime = entry.EntryDayTime,
                EntryStart = entry.EntryStart,
                EntryEnd = entry.EntryEnd,
                StartNachmittag = entry.StartNachmittag,
                EndVormittag = entry.EndVormittag
            };
            double days = calc.TotalChargeValueInDays;
            if (days <= stat.LeaveRemaining)
                return EntryCreationWarningLevel.NONE;
            lastActionInfo.Add(new ActionMessageEX(AType.Warning, MessageContext.ARCW_MSGCTX_EXCEEDS, user,
                string.Format("{0} Urlaubstage, Resturlaub {1} / {0} days of leave, {1} remaining", days, stat.LeaveRemaining)));
            return EntryCreationWarningLevel.APPROVAL_REQUIRED;
        }

        /// <summary>
        /// Die Einträge des Benutzers (ohne abgelehnte, stornierte, gelöschte), die den Eintrag überschneiden;
        /// HighestWarnLevel APPROVAL_REQUIRED, wenn es welche gibt.
        /// </summary>
        public CalendarEntryList TestForCollisions(CalendarEntry entry, AbsenceUser user)
        {
            CalendarEntryList collisions = GetCalendarEntriesOfUsers(new List<AbsenceUser> { user }, entry.EntryStart, entry.EntryEnd, true, true, true, false);
            collisions.RemoveAll(e => e.ID == entry.ID);
            foreach (CalendarEntry e in collisions)
                lastActionInfo.Add(new ActionMessageEX(AType.Warning, MessageContext.ARCW_MSGCTX_COLLISION, user, "Überschneidung mit / Collision with " + Describe(e)));
            collisions.HighestWarnLevel = collisions.Count > 0 ? EntryCreationWarningLevel.APPROVAL_REQUIRED : EntryCreationWarningLevel.NONE;
            return collisions;
        }

        /// <summary>
        /// APPROVAL_REQUIRED, wenn der Benutzer in der Zeit jemanden vertritt, der abwesend ist (entries: die
        /// Einträge, bei denen er Vertreter ist), oder wenn der Vertreter des Eintrags dann selbst abwesend ist.
        /// </summary>
        public EntryCreationWarningLevel TestForDeputyCollisions(CalendarEntry entry, AbsenceUser user, CalendarEntryList entries)
        {
            EntryCreationWarningLevel level = EntryCreationWarningLevel.NONE;
            foreach (CalendarEntry e in entries.Where(e => e.ID != entry.ID && IsLive(e) && Overlaps(e, entry)))
            {
                level = EntryCreationWarningLevel.APPROVAL_REQUIRED;
                lastActionInfo.Add(new ActionMessageEX(AType.Warning, MessageContext.ARCW_MSGCTX_DEPUTYCOLLISION, user, "Vertretung für / Deputy for " + e.User.UserFullName + ": " + Describe(e)));
            }
            if (entry.Deputy != null && entry.Deputy.ID > 0)
                foreach (CalendarEntry e in GetCalendarEntriesOfUsers(new List<AbsenceUser> { entry.Deputy }, entry.EntryStart, entry.EntryEnd, true, false, false, false))
                {
                    level = EntryCreationWarningLevel.APPROVAL_REQUIRED;
                    lastActionInfo.Add(new ActionMessageEX(AType.Warning, MessageContext.ARCW_MSGCTX_DEPUTYCOLLISION, entry.Deputy, "Vertreter abwesend / Deputy absent: " + Describe(e)));
                }
            return level;
        }

        #endregion

        #region Speichern

        /// <summary>
        /// CREATE legt den Eintrag an; jeder andere Status wird als Änderung mit Benutzer und Zeit
        /// gespeichert (changeKind: die Art, z.B. DEPUTYDISAPPROVAL bei DISAPPROVAL; exceeds: der Eintrag
        /// übersteigt den Resturlaub), ebenso die Werte der benutzerdefinierten Felder (replaceCustomFields:
        /// die übrigen Werte löschen). Gibt die ID des Eintrags zurück; 0, wenn die Änderung nicht erlaubt
        /// ist, mit dem Grund in resultInfo und (ohne silent) als Meldung für GetLastActionInfo.
        /// </summary>
        public ulong SetCalendarEntry(CalendarEntry entry, string state, bool silent, ref string resultInfo, bool exceeds = false, string changeKind = "", Dictionary<CustomField, string> customFields = null, bool replaceCustomFields = false)
        {
            string kind = string.IsNullOrEmpty(changeKind) ? state : changeKind;
            string reason = "Eintrag nicht gespeichert / Entry not stored";
            if ((state != "CREATE" && entry.ID == 0) || !CheckCalendarEntryAction(entry, kind, false, ref reason))
            {
                resultInfo = reason;
                if (!silent)
                    lastActionInfo.Add(new ActionMessageEX(AType.Error, MessageContext.ARCW_MSGCTX_FORBIDDEN, entry.User, reason));
                return 0;
            }

            DateTime now = DateTime.Now;
            if (state == "CREATE")
            {
                // Abgebaute Überstunden zählen negativ
                if (entry.Type.CalClass == "OVERTIME_TAKEN")
                    entry.OverTimeMinutes = -Math.Abs(entry.OverTimeMinutes);
                entry.EntryTimeStamp = now;
                entry.ID = (ulong)(long)db.Scalar("INSERT INTO calendar_entry (user_id, deputy_id, type_id, day_time, entry_start, entry_end, time_stamp, overtime_minutes, start_afternoon, end_morning, caption, comment) VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12) RETURNING id",
                    entry.User.ID, entry.Deputy != null && entry.Deputy.ID > 0 ? (object)entry.Deputy.ID : null, entry.Type.ID, entry.EntryDayTime == null || entry.EntryDayTime.ID == null ? "ALL_DAY" : entry.EntryDayTime.ID,
                    entry.EntryStart, entry.EntryEnd, now, entry.OverTimeMinutes, entry.StartNachmittag, entry.EndVormittag, entry.Caption ?? "", entry.Comment ?? "");
            }
            db.Execute("INSERT INTO calendar_entry_change (entry_id, change_id, change_kind, changer_id, change_time, exceeds) VALUES ($1, $2, $3, $4, $5, $6)", entry.ID, state, kind, LoggedUser.ID, now, exceeds);
            entry.ChangeEntries.Add(new CalendarEntryChange { ChangeID = state, ChangeName = ChangeName(kind), ChangerUser = LoggedUser, ChangeTime = now });

            if (customFields != null)
            {
                if (replaceCustomFields)
                    db.Execute("DELETE FROM custom_field_value WHERE entry_id = $1", entry.ID);
                foreach (KeyValuePair<CustomField, string> field in customFields)
                    db.Execute("INSERT INTO custom_field_value (entry_id, field_id, value) VALUES ($1, $2, $3) ON CONFLICT (entry_id, field_id) DO UPDATE SET value = EXCLUDED.value", entry.ID, field.Key.ID, field.Value ?? "");
            }
            return entry.ID;
        }

        #endregion

        #region Urlaubskonto und Überstunden

        /// <summary>
        /// Die Urlaubstage des Eintrags zwischen from und to (Arbeitstage des Benutzers ohne Feiertage, halbe 0.5).
        /// </summary>
        private static double ChargeDays(CalendarEntry entry, DateTime from, DateTime to)
        {
            double days = 0;
            if (entry.Type.IsCalculatedInVacationAccount)
                for (DateTime day = entry.EntryStart.Date > from.Date ? entry.EntryStart.Date : from.Date; day <= entry.EntryEnd.Date && day <= to.Date; day = day.AddDays(1))
                    days += entry.GetDayValue(day);
            return days;
        }

        /// <summary>
        /// Das Urlaubskonto des Jahres bis zum Stichtag until; mit onlyPeriod zählen nur die Einträge von
        /// periodStart bis periodEnd. Genehmigt: APPROVAL, CANCELAPPLICATION; beantragt: APPLICATION,
        /// DEPUTYAPPROVAL, PARTIALAPPROVAL. Der Resturlaub des Vorjahres verfällt am ExpiryDate, soweit er bis
        /// dahin weder genommen noch ausbezahlt wurde. Null, wenn es den Benutzer nicht gibt.
        /// </summary>
        public VacationYearStatistics GetVacationYearStatisticsForUserWithID(ulong userId, int year, DateTime until, bool onlyPeriod = false, DateTime periodStart = default(DateTime), DateTime periodEnd = default(DateTime))
        {
            DateTime from = new DateTime(year, 1, 1), to = AbsenceManagementUtil.EndOfYear(year);
            AbsenceUser user = GetUserWithFullCalculationDetails(userId, from, to, false, false, false);
            if (user == null)
                return null;
            if (until < to)
                to = until;
            if (onlyPeriod)
            {
                if (periodStart > from)
                    from = periodStart;
                if (periodEnd < to)
                    to = periodEnd;
            }

            VacationYearStatistics stat = db.Query("SELECT carried_leave, paid_before_expiry, expiry_date, annual_leave, special_leave, leave_modifiers, paid_after_expiry FROM user_year WHERE user_id = $1 AND year = $2",
                r => new VacationYearStatistics
                {
                    CarriedLeave = r.GetDouble(0),
                    LeavePaidBeforeExpiry = r.GetDouble(1),
                    ExpiryDate = r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2),
                    AnnualLeave = r.GetDouble(3),
                    SpecialLeave = r.GetDouble(4),
                    LeaveModifiersTotal = r.GetDouble(5),
                    LeavePaidAfterExpiry = r.GetDouble(6)
                }, userId, year).FirstOrDefault() ?? new VacationYearStatistics();
            stat.LeaveEntitlement = stat.CarriedLeave + stat.AnnualLeave + stat.SpecialLeave + stat.LeaveModifiersTotal;

            double takenBeforeExpiry = 0;
            foreach (CalendarEntry entry in LoadEntries(false, "user_id = $1 AND " + InPeriod, userId, from, to))
            {
                entry.User = user;
                if (Approved.Contains(entry.ActualStatus))
                {
                    stat.LeaveSubtractionsApproved += ChargeDays(entry, from, to);
                    if (stat.ExpiryDate != null)
                        takenBeforeExpiry += ChargeDays(entry, from, stat.ExpiryDate.Value);
                }
                else if (Requested.Contains(entry.ActualStatus))
                    stat.LeaveSubtractionsRequested += ChargeDays(entry, from, to);
            }
            if (stat.ExpiryDate != null && stat.ExpiryDate.Value < until)
                stat.ExpiredLeave = Math.Max(0, stat.CarriedLeave - stat.LeavePaidBeforeExpiry - takenBeforeExpiry);
            stat.LeaveRemaining = stat.LeaveEntitlement - stat.LeavePaidBeforeExpiry - stat.LeaveSubtractionsApproved - stat.LeaveSubtractionsRequested - stat.ExpiredLeave - stat.LeavePaidAfterExpiry;
            return stat;
        }

        /// <summary>
        /// Die Überstundeneinträge (Art IsOvertime) des Benutzers von start bis end in den gewählten Status:
        /// genehmigt, beantragt, geplant. TotalOvertimeInHours der Liste ist ihre Summe (abgebaute negativ).
        /// </summary>
        public CalendarEntryList GetOvertimeEntriesOfUser(User user, DateTime start, DateTime end, bool withApproved, bool withRequested, bool withPlanned)
        {
            CalendarEntryList list = new CalendarEntryList();
            list.AddRange(LoadEntries(false, "user_id = $1 AND " + InPeriod, user.ID, start, end).Where(e => e.Type.IsOvertime &&
                ((withApproved && Approved.Contains(e.ActualStatus)) || (withRequested && Requested.Contains(e.ActualStatus)) || (withPlanned && e.ActualStatus == "PLAN"))));
            return list;
        }

        /// <summary>
        /// Die aus dem Vorjahr ins Jahr übertragenen Überstunden.
        /// </summary>
        public double GetOverTimeLeaveOfPrevYearInHours(User user, int year)
        {
            object hours = db.Scalar("SELECT overtime_carried_hours FROM user_year WHERE user_id = $1 AND year = $2", user.ID, year);
            return hours == null ? 0 : (double)hours;
        }

        #endregion
    }
}
