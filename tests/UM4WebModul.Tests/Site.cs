using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.Util;
using System.Web.Mvc;
using System.Web.Routing;
using EvroLor.AbsenceManagement;
using EvroLor.Common.Core;
using EvroLor.Tests;
using EvroLor.Utils;
using Xunit;

namespace UM4WebModul.Tests
{
    /// <summary>
    /// The site's controllers as a request meets them: the session's AbsenceManager in Session["_mgr"] (a
    /// new schema per test), TempData as MVC keeps it, the resource strings from App_GlobalResources.
    /// Data: Firma > Vertrieb, where chef is admin (level 2) and anna (deputy bert) and bert work;
    /// types 1 Urlaub (plan mode), 2 Krank, 3 ZE-Tage (ZE_MOD_ABSENCE_DAYS). Entries lie in the next year.
    /// </summary>
    public abstract class SiteTests : IClassFixture<AbsenceManagerDb>
    {
        private const string Seed = @"
INSERT INTO org_unit (id, parent_id, name) VALUES (1, NULL, 'Firma'), (2, 1, 'Vertrieb');
INSERT INTO app_user (id, login_name, password, sur_name, org_unit_id)
SELECT id, login, encode(sha512(convert_to('pw', 'UTF8')), 'hex'), initcap(login), 2 FROM (VALUES (1, 'chef'), (2, 'anna'), (3, 'bert')) v (id, login);
UPDATE app_user SET default_deputy_id = 3 WHERE id = 2;
INSERT INTO org_unit_admin VALUES (1, 2, 2);
INSERT INTO calendar_entry_type (id, abs_name, cal_class, in_vacation_account, plan_mode) VALUES
  (1, 'Urlaub', 'LEAVESUB_ABSENCE', true, true), (2, 'Krank', '', false, false), (3, 'ZE-Tage', 'ZE_MOD_ABSENCE_DAYS', false, false);";

        protected static readonly int Y = DateTime.Today.Year + 1;
        private static readonly ResourceManager Resources = new ResourceManager("Resources.Resource", Assembly.Load("App_GlobalResources"));
        protected readonly string cs;

        static SiteTests()
        {
            // Outside a site, Mono's HttpUtility looks up its encoder in the web configuration and
            // thereby replaces this App.config (UseForZE) with machine.config; the default encoder,
            // as the site uses it, is set here instead, once before any test.
            HttpEncoder.Current = new HttpEncoder();
        }

        protected SiteTests(AbsenceManagerDb db)
        {
            cs = db.Fresh(Seed);
        }

        protected static string Res(string key) => Resources.GetString(key);

        protected void Sql(string sql) => AbsenceManagerDb.Execute(cs, sql);

        protected AbsenceManager As(string login)
        {
            var mgr = new AbsenceManager(cs);
            if (login != null)
                mgr.Login(new ManuellLoginAkkreditiv { Name = login, Passwort = "pw" });
            return mgr;
        }

        /// <summary>
        /// A controller for one request of the session (a new one holding only the manager by default).
        /// </summary>
        protected static T Page<T>(AbsenceManager mgr, Session session = null) where T : Controller, new()
        {
            var controller = new T();
            controller.ControllerContext = new ControllerContext(new Context(session ?? new Session { ["_mgr"] = mgr }), new RouteData(), controller);
            controller.TempData = new TempDataDictionary();
            return controller;
        }

        protected static FormCollection Form(params string[] namesAndValues)
        {
            var form = new FormCollection();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                form.Add(namesAndValues[i], namesAndValues[i + 1]);
            return form;
        }

        protected static ulong Store(AbsenceManager mgr, ulong user, int type, DateTime day, ulong deputy, params string[] states)
        {
            var entry = new CalendarEntry { User = mgr.GetUserWithFullCalculationDetails(user, day, day, true, false, false), Type = mgr.GetCalendarEntryTypeByID(type), EntryStart = day, EntryEnd = day, EntryDayTime = new CalendarEntryDayTime("ALL_DAY", "") };
            if (deputy > 0)
                entry.Deputy = mgr.GetUser(deputy, false, false, false, false);
            string info = "";
            ulong id = mgr.SetCalendarEntry(entry, "CREATE", false, ref info);
            foreach (string state in states)
                Assert.Equal(id, mgr.SetCalendarEntry(entry, state, false, ref info));
            return id;
        }

        protected static string Status(AbsenceManager mgr, ulong id) => mgr.GetCalendarEntryByID(id).ActualStatus;

        protected static void AssertRedirect(ActionResult result, string controller, string action)
        {
            var redirect = Assert.IsType<RedirectToRouteResult>(result);
            Assert.Equal(action, redirect.RouteValues["action"]);
            Assert.Equal(controller, redirect.RouteValues["controller"]);
        }

        /// <summary>
        /// EvrolorController's ZE facade reads Web.config's "EvroLor" connection string; the tests' App.config
        /// has it, set here to the test schema (ConfigurationElement's read-only flag is Mono's field readOnly).
        /// </summary>
        protected void UseForZE()
        {
            ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["EvroLor"];
            typeof(ConfigurationElement).GetField("readOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(setting, false);
            setting.ConnectionString = cs;
        }
    }

    public class Session : HttpSessionStateBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public override object this[string name]
        {
            get { return values.TryGetValue(name, out object value) ? value : null; }
            set { values[name] = value; }
        }
    }

    public class Context : HttpContextBase
    {
        private readonly HttpSessionStateBase session;

        public Context(HttpSessionStateBase session)
        {
            this.session = session;
        }

        public override HttpSessionStateBase Session => session;
    }
}
