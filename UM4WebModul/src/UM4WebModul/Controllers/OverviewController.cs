/*
 * Shows a calendar overview of users for a chosen week and moves that week in response to posted
 * navigation buttons. The POST action works out the new day, month and year and hands them, along
 * with the selected unit and search text, to the GET action through TempData before redirecting to
 * it. The GET action rebuilds the view from the manager in Session["_mgr"]: organisational units,
 * the user list, the shown date and the holidays of the default region. Every navigation branch is
 * held to the manager's look-back limit; a step below it keeps the posted date and leaves a
 * message in Session["_myError"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.Utils;
using Evrolor.Common;
using log4net;

namespace UM4WebModul.Controllers
{
  public class OverviewController : EvrolorController
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public ActionResult Index()
    {
      Log.Debug("Request: GET /Overview");
      if (Session["_mgr"] == null)
        return RedirectToAction("Index", "Home");

      if (!((AbsenceManager)Session["_mgr"]).LoggedUser.Authenticated)
        return RedirectToAction("Login", "Account");

      ViewData["OrganisationalUnits"] = ((AbsenceManager)Session["_mgr"]).AuthOrgUnits.FlattenTree(true).OrderBy(x => x.GetFullOrgUnitPath()).ToList();
      // An empty string stands for no unit chosen until the POST action stores one; TempData
      // entries survive only until they are read, so the key is refilled whenever it is missing.
      if (TempData["selectedUnit"] == null)
        TempData["selectedUnit"] = "";

      List<AbsenceUser> users = new List<AbsenceUser>();
      // User type 1 is the default; it becomes 2 only when the user holds UM_USR_SHOW_DEACTIVATED
      // and their UM4_ShowDeactivatedUsers setting reads true in any letter case.
      int userType = 1;
      if (((AbsenceManager)Session["_mgr"]).LoggedUser.HasAuthorisation("UM_USR_SHOW_DEACTIVATED"))
      {
        if (((AbsenceManager)Session["_mgr"]).GetUserSettings(((AbsenceManager)Session["_mgr"]).LoggedUser.ID, "UM4_ShowDeactivatedUsers").ToLower() == "true")
          userType = 2;
        else
          userType = 1;
      }

      users.AddRange(((AbsenceManager)Session["_mgr"]).GetUserListForCalendar(true, userType));
      ViewData["UserList"] = users.OrderBy(x => x.UserFullName).ToList();

      // The default shown date is the Monday of the current calendar week; dates stored by the
      // POST action replace it field by field.
      DateTime monday = DateTimeUtil.GetMondayDateOfWeek(DateTimeUtil.GetCalendarWeek(DateTime.Now), DateTime.Now.Year);
      ViewBag.Day = monday.Day;
      ViewBag.Month = monday.Month;
      ViewBag.Year = monday.Year;

      if (TempData["Day"] != null)
        ViewBag.Day = TempData["Day"];

      if (TempData["Year"] != null)
        ViewBag.Year = TempData["Year"];

      if (TempData["Month"] != null)
        ViewBag.Month = TempData["Month"];
      Datelist regionHoliday = null;
      DateListCollection dateListCollection = new DateListCollection();
      dateListCollection.AddRange(((AbsenceManager)Session["_mgr"]).GetHolidays());
      // DEFAULT_EMPLOYEE_REGION holds the ID of a holiday date list; the recursive search over all
      // nested lists stops at the first list with that ID.
      int holidayID = Convert.ToInt32(((AbsenceManager)Session["_mgr"]).GetGlobalParameter("DEFAULT_EMPLOYEE_REGION"));

      foreach (Datelist dateList in dateListCollection.GetAllDateListsRecursive())
      {
        if (dateList.DateListID == holidayID)
        {
          regionHoliday = dateList;
          break;
        }
      }

      // Only dates whose vacation subtraction value differs from 1.0 are passed on; when no list
      // matches, an empty list is given so the view always receives a collection.
      if (regionHoliday != null)
        ViewBag.Holidays = regionHoliday.GetAllDates().Where(cd => cd.VacationSubtractionValue != (decimal)1.0);
      else
        ViewBag.Holidays = new CalendarDateList();

      return View();
    }

    [HttpPost]
    public ActionResult Index(FormCollection collection)
    {
      Log.Debug("Request: POST /Overview");

      // A post without a manager in the session goes back to the start page before any form value
      // is read.
      AbsenceManager mgr = ((AbsenceManager)Session["_mgr"]);
      if (mgr == null)
        return RedirectToAction("Index", "Home");
      // dayID, monthID and yearID carry the date currently shown, and each branch below derives
      // the target date from them; Convert.ToInt32 turns a missing field into 0.
      int day = Convert.ToInt32(collection["dayID"]);
      int month = Convert.ToInt32(collection["monthID"]);
      int year = Convert.ToInt32(collection["yearID"]);

      if (collection["btnMonthBack"] != null)
      {
        day = Convert.ToInt32(collection["dayID"]);
        month = Convert.ToInt32(collection["monthID"]) - 1;
        year = Convert.ToInt32(collection["yearID"]);
        // Month steps always land on the 1st, and the month wraps into the year: monthID 1 with
        // this button gives month 0, which becomes month 12 of the previous year.
        day = 1;
        if (month < 1)
        {
          month = 12;
          year--;
        }
        if (month > 12)
        {
          month = 1;
          year++;
        }

        // The limit is checked against the first day of the target month, so a month whose 1st
        // lies before the limit date is refused and the posted date is kept.
        if (mgr.ZeitbegrenztesRueckblick && new DateTime(year, month, 1) < mgr.ZeitgrenzeRueckblick)
        {
          string error = Resources.Resource.MSG_RUECKBLICKGRENZE_ERREICHT;
          Session["_myError"] = error;
          day = Convert.ToInt32(collection["dayID"]); //auf Ausgangstag verweilen
          month = Convert.ToInt32(collection["monthID"]); //auf Ausgangsmonat verweilen
          year = Convert.ToInt32(collection["yearID"]); //auf Ausgangsjahr verweilen
        }
      }

      else if (collection["btnMonthNext"] != null)
      {
        day = Convert.ToInt32(collection["dayID"]);
        month = Convert.ToInt32(collection["monthID"]) + 1;
        year = Convert.ToInt32(collection["yearID"]);
        day = 1;
        if (month < 1)
        {
          month = 12;
          year--;
        }
        if (month > 12)
        {
          month = 1;
          year++;
        }

        // The check also runs on forward steps, so a shown date still more than a month below the
        // limit cannot move forward with this button.
        if (mgr.ZeitbegrenztesRueckblick && new DateTime(year, month, 1) < mgr.ZeitgrenzeRueckblick)
        {
          string error = Resources.Resource.MSG_RUECKBLICKGRENZE_ERREICHT;
          Session["_myError"] = error;
          day = Convert.ToInt32(collection["dayID"]); //auf Ausgangstag verweilen
          month = Convert.ToInt32(collection["monthID"]); //auf Ausgangsmonat verweilen
          year = Convert.ToInt32(collection["yearID"]); //auf Ausgangsjahr verweilen
        }
      }

      else if (collection["btnWeekNext"] != null)
      {
        day = Convert.ToInt32(collection["dayID"]);
        month = Convert.ToInt32(collection["monthID"]);
        year = Convert.ToInt32(collection["yearID"]);

        // The posted values must form a valid date here, because a date such as 31 February makes
        // the DateTime constructor throw.
        int calWeek = DateTimeUtil.GetCalendarWeek(new DateTime(year, month, day)) + 1;
        // Stepping past the year's last week (53 or 54) starts again at week 1 of the next year. If
        // that week's Monday still falls in the old year, week 2 is used instead.
        if (calWeek > DateTimeUtil.GetCalendarWeek(new DateTime(year, 12, 31)))
        {
          //ok ens neues jahr, das heisst woche 1 suchen
          calWeek = 1; 
          year++;
          DateTimeUtil.GetMondayDateOfWeek(calWeek, year);
          if (DateTimeUtil.GetMondayDateOfWeek(calWeek, year).Year == year - 1)
          {
            calWeek = 2;
          }
        }
        // Day, month and year are taken from the Monday itself, since that Monday can lie in a
        // month or year before the calendar week's year.
        DateTime monday = DateTimeUtil.GetMondayDateOfWeek(calWeek, year);

        day = monday.Day;
        month = monday.Month;
        year = monday.Year;

        if (mgr.ZeitbegrenztesRueckblick && new DateTime(year, month, 1) < mgr.ZeitgrenzeRueckblick)
        {
          string error = Resources.Resource.MSG_RUECKBLICKGRENZE_ERREICHT;
          Session["_myError"] = error;
          day = Convert.ToInt32(collection["dayID"]); //auf Ausgangstag verweilen
          month = Convert.ToInt32(collection["monthID"]);
          year = Convert.ToInt32(collection["yearID"]);
        }
      }

      else if (collection["btnWeekBack"] != null)
      {
        day = Convert.ToInt32(collection["dayID"]);
        month = Convert.ToInt32(collection["monthID"]);
        year = Convert.ToInt32(collection["yearID"]);

        // Example: in week 1 this gives 0, so the week of the date seven days before week 1's
        // Monday is used instead, which is the last week of the previous year.
        int calWeek = DateTimeUtil.GetCalendarWeek(new DateTime(year, month, day)) - 1;
        // Stepping back from week 1 goes to the week before its Monday, in the previous year.
        if (calWeek < 1)
        {
          //ok ens neues jahr, das heisst letzte woche dfes vorjahressuchen
          calWeek = DateTimeUtil.GetCalendarWeek(DateTimeUtil.GetMondayDateOfWeek(1, year).AddDays(-7));
          year--;
        }
        DateTime monday = DateTimeUtil.GetMondayDateOfWeek(calWeek, year);

        day = monday.Day;
        month = monday.Month;
        year = monday.Year;

        if (mgr.ZeitbegrenztesRueckblick && new DateTime(year, month, 1) < mgr.ZeitgrenzeRueckblick)
        {
          string error = Resources.Resource.MSG_RUECKBLICKGRENZE_ERREICHT;
          Session["_myError"] = error;
          day = Convert.ToInt32(collection["dayID"]); //auf Ausgangstag verweilen
          month = Convert.ToInt32(collection["monthID"]);
          year = Convert.ToInt32(collection["yearID"]);
        }
      }

      else
      {
        // Without a navigation button the posted date is kept after correction; for example day
        // 31, month 2, year 2023 becomes 28 February 2023.
        day = Convert.ToInt32(collection["dayID"]);
        month = Convert.ToInt32(collection["monthID"]);
        year = Convert.ToInt32(collection["yearID"]);

        // Inkorrekte Monate korrigieren
        if (month < 1)
        {
          month = 1;
        }
        if (month > 12)
        {
          month = 12;
        }

        // evtl. inkorrekte Tage (31. Feb) korrigieren
        try
        {
          DateTime date = new DateTime(year, month, day);
        }
        catch (Exception)
        {
          day = DateTime.DaysInMonth(year, month);
        }

        if (mgr.ZeitbegrenztesRueckblick)
        {
          DateTime date = new DateTime(year, month, 1);
          // Unlike the button branches, this compares year and month only, so the month holding
          // the limit date stays reachable even when the limit falls after its 1st.
          if (date.Year < mgr.ZeitgrenzeRueckblick.Year || (date.Year == mgr.ZeitgrenzeRueckblick.Year && date.Month < mgr.ZeitgrenzeRueckblick.Month))
          {
            string error = Resources.Resource.MSG_RUECKBLICKGRENZE_ERREICHT;
            Session["_myError"] = error;

            // The restored values are the raw posted ones, without the month and day corrections
            // above.
            day = Convert.ToInt32(collection["dayID"]); //auf Ausgangstag verweilen
            month = Convert.ToInt32(collection["monthID"]); //auf Ausgangsmonat verweilen
            year = Convert.ToInt32(collection["yearID"]); //auf Ausgangsjahr verweilen
          }
        }
      }

      // The GET action reads these three entries to override its default Monday; redirecting
      // instead of rendering keeps a browser reload from re-posting the navigation.
      TempData["Day"] = day;
      TempData["Month"] = month;
      TempData["Year"] = year;

      // The unit choice is replaced only when the form sent one, while the search text is always
      // stored, as null when absent.
      if (collection["UnitSelect"] != null)
        TempData["selectedUnit"] = collection["UnitSelect"];

      TempData["searchMA"] = collection["search"];

      return RedirectToAction("Index");
    }
  }
}
