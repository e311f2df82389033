/*
 * Serves the start page and two pages with fixed messages; the start page passes on to the
 * application controller once a manager object is held in the session.
 */
using System;
using System.Reflection;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.UserManagement;
using log4net;

namespace UM4WebModul.Controllers
{
  public class HomeController : EvrolorController
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public ActionResult Index()
    {
      Log.Debug("Request: GET /Home/Index");
      // A missing Session["_mgr"] is reported with the database connection error text, so the
      // start page then shows that message instead of redirecting.
      if (Session["_mgr"] != null)
        return RedirectToAction("Index", "Application");
      else
        ViewBag.Message = Resources.Resource.TXT_DB_CONNECTION_ERROR;

      return View();
    }

    public ActionResult About()
    {
      Log.Debug("Request: GET /Home/About");
      ViewBag.Message = "Your app description page.";

      return View();
    }

    public ActionResult Contact()
    {
      Log.Debug("Request: GET /Home/Contact");
      ViewBag.Message = "Your contact page.";

      return View();
    }
  }
}
