/*
 * Renders the report page and round-trips its selections. The GET action requires an authenticated
 * session manager, then fills ViewData with the sorted organisational units and users. The POST
 * action rebuilds the start date from separate year, month and day fields and stores it, with the
 * selected unit, in TempData. It then redirects to the GET action, so the view is always rendered
 * by GET and reads the posted values from TempData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using log4net;
using EvroLor.AbsenceManagement;
using EvroLor.Utils;
using Resources;
using System.Globalization;

namespace UM4WebModul.Controllers
{
    public class ReportController : EvrolorController
    {
        // GET: /Report/

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Ansicht des Berichtscontrollers erstellen
        public ActionResult Index()
        {
            Log.Debug("Request: GET /Report");

            #region Login
            // A missing manager sends the user to Home, and an unauthenticated one to Login.
            if (Session["_mgr"] == null)
            {
                return RedirectToAction("Index", "Home");
            }
            if (!((AbsenceManager)Session["_mgr"]).LoggedUser.Authenticated)
            {
                return RedirectToAction("Login", "Account");
            }
            #endregion

            // Ansicht füllen
            ViewData["OrganisationalUnits"] = ((AbsenceManager)Session["_mgr"]).AuthOrgUnits.FlattenTree(true).OrderBy(x => x.GetFullOrgUnitPath()).ToList();
            // An empty string means the view always finds a value, even when no unit has been
            // selected yet.
            if (TempData["selectedUnit"] == null)
                TempData["selectedUnit"] = "";

            List<AbsenceUser> users = new List<AbsenceUser>();
            // The filter becomes 2 only when the user has the permission and the setting reads
            // "true" in any letter case.
            int filter = 1;
            if (((AbsenceManager)Session["_mgr"]).LoggedUser.HasAuthorisation("UM_USR_SHOW_DEACTIVATED") &&
                ((AbsenceManager)Session["_mgr"]).GetUserSettings(((AbsenceManager)Session["_mgr"]).LoggedUser.ID, "UM4_ShowDeactivatedUsers").ToLower() == "true")
            {
                filter = 2;
            }
            users.AddRange(((AbsenceManager)Session["_mgr"]).GetUserListForCalendar(true, filter));

            ViewData["UserList"] = users.OrderBy(x => x.UserFullName).ToList();

            return View();
        }


        // POST: Seitendaten aktualisieren und neu anzeigen
        [HttpPost]
        public ActionResult Index(FormCollection collection)
        {
            Log.Debug("Request: POST /Report");

            TempData["dateStart"] = collection["datepickerStart"];

            // Datum aktualisieren
            DateTime dtmStart = DateTime.Now;
            // The three date parts are read only when the datepicker field was posted; an
            // impossible combination makes the DateTime constructor throw.
            if (TempData["dateStart"] != null)
            {
                dtmStart = new DateTime(Convert.ToInt32(collection["startYearDP"]),
                    Convert.ToInt32(collection["startMonthDP"]),
                    Convert.ToInt32(collection["startDayDP"]));
            }

            TempData["dateStart"] = dtmStart.ToShortDateString();

            // Invariant "d" is month/day/four-digit year whatever the server culture, while the
            // short date above follows the current culture.
            string dpStart = dtmStart.ToString("d", CultureInfo.InvariantCulture); ;

            TempData["dpStart"] = dpStart;

            if (collection["UnitSelect"] != null)
                TempData["selectedUnit"] = collection["UnitSelect"];

            return RedirectToAction("Index");
        }
    }
}
