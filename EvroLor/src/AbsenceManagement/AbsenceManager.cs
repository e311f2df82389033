using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvroLor.Common;
using EvroLor.Common.Core;
using EvroLor.Common.Database;
using EvroLor.Common.Exceptions;
using EvroLor.UserManagement;
using EvroLor.Utils;

namespace EvroLor.AbsenceManagement
{
    /// <summary>
    /// Das Abwesenheitsmanagement einer Sitzung auf der Datenbank von sql/schema.sql: Anmeldung,
    /// Benutzer und Organisationseinheiten, Eintragsarten, Kalendereinträge mit Rechten und Prüfungen,
    /// Urlaubskonto und Überstunden, Feiertage, Einstellungen und globale Parameter.
    /// </summary>
    public partial class AbsenceManager
    {
        private readonly PgDatabase db;
        private readonly List<ActionMessageEX> lastActionInfo = new List<ActionMessageEX>();

        /// <summary>
        /// Der angemeldete Benutzer; vor der Anmeldung ein leerer, nicht angemeldeter Benutzer.
        /// </summary>
        public AbsenceUser LoggedUser { get; private set; } = new AbsenceUser();

        /// <summary>
        /// Die Einheiten, die der angemeldete Benutzer verwaltet (mit ihrer Stufe), und seine eigene.
        /// </summary>
        public OrganisationalUnitList AuthOrgUnits { get; private set; } = new OrganisationalUnitList();

        /// <summary>
        /// Ein vor der Anmeldung angefragter Eintrag, der danach zuerst geöffnet wird.
        /// </summary>
        public ulong? DetailsId { get; set; }

        /// <summary>
        /// Wirft, wenn die Datenbank nicht erreichbar ist.
        /// </summary>
        public AbsenceManager(string connectionString)
        {
            db = new PgDatabase(connectionString);
        }

        #region Anmeldung

        /// <summary>
        /// Anmeldung mit Name (ohne Groß-/Kleinschreibung) und Passwort; ein deaktivierter Benutzer gilt als
        /// unbekannt. Füllt LoggedUser (mit Arbeitstagen, Feiertagen, Rechten, Vertreter) und AuthOrgUnits.
        /// </summary>
        public void Login(ManuellLoginAkkreditiv credentials)
        {
            var rows = db.Query("SELECT id, password FROM app_user WHERE lower(login_name) = lower($1) AND active",
                r => new { ID = (ulong)r.GetInt64(0), Password = r.GetString(1) }, credentials.Name ?? "");
            if (rows.Count == 0)
                throw new UnknownUserException("Unknown user: " + credentials.Name);
            if (rows[0].Password != Cryptor.HashSHA512(credentials.Passwort ?? ""))
                throw new WrongPasswordException("Wrong password: " + credentials.Name);

            AbsenceUser user = GetUser(rows[0].ID, true, true, true, true);
            user.Authenticated = true;
            LoggedUser = user;
            AuthOrgUnits = LoadAuthOrgUnits(user);
        }

        /// <summary>
        /// Benutzer 0 (Administrator) und UM_ENTRY_CHANGE_ALL dürfen alles.
        /// </summary>
        private bool IsSuperUser
        {
            get { return LoggedUser.Authenticated && (LoggedUser.ID == GlobalConstants.ADMIN_ID || LoggedUser.HasAuthorisation("UM_ENTRY_CHANGE_ALL")); }
        }

        /// <summary>
        /// Die Stufe, in der der angemeldete Benutzer die Einheit des Benutzers verwaltet (0 keine).
        /// </summary>
        private int AdminLevel(User user)
        {
            AbsenceOrganisationalUnit unit = AuthOrgUnits.GetOrganisationalUnitByIDInTrees(user.OrgUnit.ID) as AbsenceOrganisationalUnit;
            return unit == null ? 0 : unit.OrgUnitLevelOfLoggedUser;
        }

        #endregion

        #region Organisationseinheiten

        /// <summary>
        /// Alle Einheiten nach ID, mit Eltern und Kindern verknüpft.
        /// </summary>
        private Dictionary<int, OrganisationalUnit> LoadOrgUnits()
        {
            var rows = db.Query("SELECT id, parent_id, name, back_color, fore_color FROM org_unit ORDER BY name",
                r => new
                {
                    Unit = new OrganisationalUnit { ID = r.GetInt32(0), Name = r.GetString(2), BackColor = Color.FromArgb(r.GetInt32(3)), ForeColor = Color.FromArgb(r.GetInt32(4)) },
                    Parent = r.IsDBNull(1) ? (int?)null : r.GetInt32(1)
                });
            Dictionary<int, OrganisationalUnit> units = rows.ToDictionary(x => x.Unit.ID, x => x.Unit);
            foreach (var x in rows.Where(x => x.Parent != null))
            {
                x.Unit.Parent = units[x.Parent.Value];
                x.Unit.Parent.OrganisationalUnits.Add(x.Unit);
            }
            return units;
        }

        /// <summary>
        /// Die verwalteten Einheiten als Bäume; Untereinheiten erben die Stufe. Die eigene Einheit kommt,
        /// wenn nicht verwaltet, mit der Stufe des Benutzers dazu; Benutzer 0 und UM_ENTRY_CHANGE_ALL
        /// bekommen alle Bäume.
        /// </summary>
        private OrganisationalUnitList LoadAuthOrgUnits(AbsenceUser user)
        {
            Dictionary<int, OrganisationalUnit> units = LoadOrgUnits();
            List<OrganisationalUnit> roots = units.Values.Where(u => u.Parent == null).OrderBy(u => u.Name).ToList();
            Dictionary<int, int> levels = IsSuperUser
                ? roots.ToDictionary(u => u.ID, u => 2)
                : db.Query("SELECT org_unit_id, level FROM org_unit_admin WHERE user_id = $1", r => new { ID = r.GetInt32(0), Level = r.GetInt32(1) }, user.ID).ToDictionary(x => x.ID, x => x.Level);
            if (user.OrgUnit.ID > 0 && !levels.ContainsKey(user.OrgUnit.ID))
                levels[user.OrgUnit.ID] = user.OrgUnitLevel;

            OrganisationalUnitList result = new OrganisationalUnitList();
            foreach (OrganisationalUnit root in roots)
                CopyAuthorised(root, null, levels, result, null);
            return result;
        }

        private static void CopyAuthorised(OrganisationalUnit unit, int? inheritedLevel, Dictionary<int, int> levels, OrganisationalUnitList target, OrganisationalUnit parentCopy)
        {
            int? level = inheritedLevel;
            int ownLevel;
            if (levels.TryGetValue(unit.ID, out ownLevel))
                level = Math.Max(level ?? 0, ownLevel);
            OrganisationalUnitList childTarget = target;
            AbsenceOrganisationalUnit copy = null;
            if (level != null)
            {
                copy = new AbsenceOrganisationalUnit { ID = unit.ID, Name = unit.Name, BackColor = unit.BackColor, ForeColor = unit.ForeColor, Parent = parentCopy ?? unit.Parent, OrgUnitLevelOfLoggedUser = level.Value };
                target.Add(copy);
                childTarget = copy.OrganisationalUnits;
            }
            foreach (OrganisationalUnit child in unit.OrganisationalUnits)
                CopyAuthorised(child, level, levels, childTarget, copy);
        }

        #endregion

        #region Benutzer

        /// <summary>
        /// Benutzer nach der Bedingung mit ihrer Feiertagsregion; auf Wunsch mit Arbeitstagen (ohne gespeicherte
        /// Montag bis Freitag 8 h), den Tagen der Region zwischen from und to, Rechten und Standardvertreter.
        /// </summary>
        private List<AbsenceUser> LoadUsers(string where, object[] args, bool workDays, bool holidays, DateTime from, DateTime to, bool authorisations, bool deputy)
        {
            Dictionary<int, OrganisationalUnit> units = LoadOrgUnits();
            List<AbsenceUser> users = db.Query("SELECT id, login_name, sur_name, first_name, email, gender, personal_number, entry_date, org_unit_id, org_unit_level, active, default_deputy_id, holiday_region_id, memo FROM app_user WHERE " + where + " ORDER BY sur_name, first_name, id",
                r => new AbsenceUser((ulong)r.GetInt64(0), r.GetString(2), r.GetString(3))
                {
                    LoginName = r.GetString(1),
                    Email = r.GetString(4),
                    Gender = (Gender)r.GetInt32(5),
                    PersonalNumber = r.GetString(6),
                    EntryDate = r.GetDateTime(7),
                    OrgUnit = r.IsDBNull(8) ? new OrganisationalUnit() : units[r.GetInt32(8)],
                    OrgUnitLevel = r.GetInt32(9),
                    Active = r.GetBoolean(10),
                    DefaultDeputy = r.IsDBNull(11) ? null : new AbsenceUser { ID = (ulong)r.GetInt64(11) },
                    DefaultHolidayDateList = new Datelist(r.IsDBNull(12) ? 0 : r.GetInt32(12)),
                    Memo = r.IsDBNull(13) ? null : r.GetString(13)
                }, args);

            List<Datelist> regions = GetHolidays().GetAllDateListsRecursive();
            int defaultRegion;
            int.TryParse(GetGlobalParameter("DEFAULT_EMPLOYEE_REGION"), out defaultRegion);
            foreach (AbsenceUser user in users)
            {
                if (workDays)
                {
                    user.WorkDays = db.Query("SELECT week_day, work_time FROM user_work_day WHERE user_id = $1 ORDER BY week_day", r => new WorkDay((WorkWeekDay)r.GetInt32(0), r.GetDouble(1)), user.ID);
                    if (user.WorkDays.Count == 0)
                        for (WorkWeekDay day = WorkWeekDay.Monday; day <= WorkWeekDay.Friday; day++)
                            user.WorkDays.Add(new WorkDay(day, 8));
                }
                int regionId = user.DefaultHolidayDateList.DateListID > 0 ? user.DefaultHolidayDateList.DateListID : defaultRegion;
                Datelist region = regions.Find(l => l.DateListID == regionId);
                if (region != null)
                {
                    user.DefaultHolidayDateList = region;
                    if (holidays)
                        user.ActualRegionHolidays = region.GetAllDates().Where(d => d.Date >= from.Date && d.Date <= to).ToList();
                }
                if (authorisations)
                    user.Authorisations = db.Query("SELECT authorisation FROM user_authorisation WHERE user_id = $1", r => r.GetString(0), user.ID);
                if (deputy && user.DefaultDeputy != null)
                    user.DefaultDeputy = GetUser(user.DefaultDeputy.ID, false, false, false, false);
            }
            return users;
        }

        /// <summary>
        /// Der Benutzer mit der ID oder null; Feiertage mit allen Tagen der Region.
        /// </summary>
        public AbsenceUser GetUser(ulong id, bool withWorkDays, bool withHolidays, bool withAuthorisations, bool withDeputy)
        {
            return LoadUsers("id = $1", new object[] { id }, withWorkDays, withHolidays, DateTime.MinValue, DateTime.MaxValue, withAuthorisations, withDeputy).FirstOrDefault();
        }

        /// <summary>
        /// Der Benutzer mit allem, was zum Rechnen zwischen from und to gebraucht wird: Arbeitstage,
        /// Feiertagsregion und ihre Tage in dem Zeitraum; dazu wahlweise Standardvertreter, Rechte, Memo.
        /// </summary>
        public AbsenceUser GetUserWithFullCalculationDetails(ulong id, DateTime from, DateTime to, bool withDeputy, bool withAuthorisations, bool withMemo)
        {
            AbsenceUser user = LoadUsers("id = $1", new object[] { id }, true, true, from, to, withAuthorisations, withDeputy).FirstOrDefault();
            if (user != null && !withMemo)
                user.Memo = null;
            return user;
        }

        /// <summary>
        /// Die Benutzer ohne den Administrator: type 1 nur aktive, 2 auch deaktivierte.
        /// </summary>
        public List<AbsenceUser> GetUserList(int type)
        {
            return LoadUsers("id <> $1" + (type == 1 ? " AND active" : ""), new object[] { GlobalConstants.ADMIN_ID }, false, false, DateTime.MinValue, DateTime.MaxValue, false, false);
        }

        /// <summary>
        /// Die Benutzer der Einheit (ohne Untereinheiten): type 1 nur aktive, 2 auch deaktivierte.
        /// </summary>
        public List<AbsenceUser> GetUserList(OrganisationalUnit orgUnit, int type)
        {
            return LoadUsers("id <> $1 AND org_unit_id = $2" + (type == 1 ? " AND active" : ""), new object[] { GlobalConstants.ADMIN_ID, orgUnit.ID }, false, false, DateTime.MinValue, DateTime.MaxValue, false, false);
        }

        /// <summary>
        /// Die Benutzer für den Kalender; mit onlyAuthorised nur die der Einheiten in AuthOrgUnits und
        /// der angemeldete Benutzer selbst (Benutzer 0 und UM_ENTRY_CHANGE_ALL: alle).
        /// </summary>
        public List<AbsenceUser> GetUserListForCalendar(bool onlyAuthorised, int type)
        {
            List<AbsenceUser> users = GetUserList(type);
            if (!onlyAuthorised || IsSuperUser)
                return users;
            return users.FindAll(u => u.ID == LoggedUser.ID || AuthOrgUnits.IDExistsInTrees(u.OrgUnit.ID));
        }

        public string GetUserMemo(User user)
        {
            return db.Scalar("SELECT memo FROM app_user WHERE id = $1", user.ID) as string ?? string.Empty;
        }

        /// <summary>
        /// Die Einträge eines Benutzers sehen: er selbst, Benutzer 0, UM_ENTRY_CHANGE_ALL und die
        /// Admins (Stufe 1 oder 2) seiner Einheit.
        /// </summary>
        public bool MayViewEntriesOfUser(User user)
        {
            return IsSuperUser || (LoggedUser.Authenticated && user.ID == LoggedUser.ID) || AdminLevel(user) > 0;
        }

        #endregion

        #region Einstellungen und Parameter

        /// <summary>
        /// Eine Einstellung des Benutzers; "" wenn nicht gesetzt.
        /// </summary>
        public string GetUserSettings(ulong userId, string key)
        {
            return db.Scalar("SELECT value FROM user_setting WHERE user_id = $1 AND key = $2", userId, key) as string ?? string.Empty;
        }

        public void SetUserSettings(ulong userId, string key, string value)
        {
            db.Execute("INSERT INTO user_setting (user_id, key, value) VALUES ($1, $2, $3) ON CONFLICT (user_id, key) DO UPDATE SET value = EXCLUDED.value", userId, key, value ?? string.Empty);
        }

        /// <summary>
        /// Ein globaler Parameter (z.B. OVERTIME_MODULE); "" wenn nicht vorhanden.
        /// </summary>
        public string GetGlobalParameter(string name)
        {
            return db.Scalar("SELECT value FROM global_parameter WHERE name = $1", name) as string ?? string.Empty;
        }

        /// <summary>
        /// Halbe Tage (MORNING, AFTERNOON) dürfen eingetragen werden (HALF_DAYS_ALLOWED = 1).
        /// </summary>
        public bool HalbtageErlaubt
        {
            get { return GetGlobalParameter("HALF_DAYS_ALLOWED") == "1"; }
        }

        /// <summary>
        /// Der Kalender reicht nur bis ZeitgrenzeRueckblick zurück (LOOKBACK_LIMITED = 1).
        /// </summary>
        public bool ZeitbegrenztesRueckblick
        {
            get { return GetGlobalParameter("LOOKBACK_LIMITED") == "1"; }
        }

        /// <summary>
        /// Der Monatserste LOOKBACK_MONTHS Monate vor dem laufenden Monat.
        /// </summary>
        public DateTime ZeitgrenzeRueckblick
        {
            get
            {
                int months;
                int.TryParse(GetGlobalParameter("LOOKBACK_MONTHS"), out months);
                return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-months);
            }
        }

        #endregion

        #region Eintragsarten und Feiertage

        public CalendarEntryTypeList GetCalendarEntryTypes()
        {
            CalendarEntryTypeList types = new CalendarEntryTypeList();
            types.AddRange(db.Query("SELECT id, abs_name, cal_class, class_label, back_color, fore_color, is_overtime, in_vacation_account, visible, visible_in_app, plan_mode FROM calendar_entry_type ORDER BY abs_name",
                r => new CalendarEntryType
                {
                    ID = r.GetInt32(0),
                    AbsName = r.GetString(1),
                    CalClass = r.GetString(2),
                    ClassLabel = r.GetString(3),
                    BackColor = r.GetInt32(4),
                    ForeColor = r.GetInt32(5),
                    IsOvertime = r.GetBoolean(6),
                    IsCalculatedInVacationAccount = r.GetBoolean(7),
                    Visible = r.GetBoolean(8),
                    VisibleInApp = r.GetBoolean(9),
                    PlanMode = r.GetBoolean(10)
                }));
            return types;
        }

        /// <summary>
        /// Die Eintragsart mit der ID oder null.
        /// </summary>
        public CalendarEntryType GetCalendarEntryTypeByID(int id)
        {
            return GetCalendarEntryTypes().Find(t => t.ID == id);
        }

        public List<CustomField> GetUserDefinedFields(CalendarEntryType type)
        {
            return db.Query("SELECT id, type_id, name, description, udf_class, is_mandatory, list_of_values FROM custom_field WHERE type_id = $1 ORDER BY name",
                r => new CustomField { ID = r.GetInt32(0), CalendarEntryTypeID = r.GetInt32(1), Name = r.GetString(2), Description = r.GetString(3), UDFClass = r.GetString(4), IsMandatory = r.GetBoolean(5), ListOfValues = r.GetString(6) }, type.ID);
        }

        /// <summary>
        /// Die Feiertagslisten als Bäume: die Wurzeln, darunter die Unterlisten mit gesetztem Parent.
        /// </summary>
        public DateListCollection GetHolidays()
        {
            var rows = db.Query("SELECT id, parent_id, name, fore_color, back_color FROM date_list ORDER BY name",
                r => new { List = new Datelist(r.GetInt32(0), r.GetString(2)) { ForeColor = r.GetInt32(3), BackColor = r.GetInt32(4) }, Parent = r.IsDBNull(1) ? (int?)null : r.GetInt32(1) });
            Dictionary<int, Datelist> lists = rows.ToDictionary(x => x.List.DateListID, x => x.List);
            foreach (var d in db.Query("SELECT date_list_id, day, name, vacation_subtraction_value FROM calendar_date ORDER BY day",
                r => new { ListID = r.GetInt32(0), Date = new CalendarDate { Date = r.GetDateTime(1), Name = r.GetString(2), VacationSubtractionValue = r.GetDecimal(3) } }))
                lists[d.ListID].Dates.Add(d.Date);

            DateListCollection result = new DateListCollection();
            foreach (var x in rows)
            {
                if (x.Parent == null)
                    result.Add(x.List);
                else
                {
                    x.List.Parent = lists[x.Parent.Value];
                    x.List.Parent.DateLists.Add(x.List);
                }
            }
            return result;
        }

        /// <summary>
        /// Alle Tage der Feiertagsregion des Benutzers (mit denen der übergeordneten Listen).
        /// </summary>
        public List<CalendarDate> GetHolidayListOfUser(User user)
        {
            AbsenceUser userWithHolidays = GetUser(user.ID, false, true, false, false);
            return userWithHolidays == null ? new List<CalendarDate>() : userWithHolidays.ActualRegionHolidays;
        }

        #endregion
    }
}
