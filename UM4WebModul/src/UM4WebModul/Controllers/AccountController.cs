/*
 * Shows the login form and handles its submission: with no absence manager in the session both
 * actions send the user to the home page; otherwise a posted login goes to the manager, a failure
 * shows the form again with a message, and a success redirects to a pending entry or the
 * application start.
 */
using System.Reflection;
using System.Web.Mvc;
using EvroLor.Common.Core;
using EvroLor.Common.Exceptions;
using log4net;

namespace UM4WebModul.Controllers
{
    public class AccountController : EvrolorController
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //
        // GET: /Account/Login

        public ActionResult Login()
        {
            Log.Debug("Request: GET /Account/Login");
            if (Session["_mgr"] == null)
                return RedirectToAction("Index", "Home");
            return View();
        }

        //
        // POST: /Account/Login

        [HttpPost]
        public ActionResult Login(FormCollection collection)
        {
            Log.Debug("Request: POST /Account/Login");
            if (Session["_mgr"] == null)
                return RedirectToAction("Index", "Home");

            // Set before the login attempt so a failed login shows the form again with the typed
            // name.
            ViewBag.UserName = collection["UserName"];
            try
            {
                mgr.Login(new ManuellLoginAkkreditiv { Name = collection["UserName"], Passwort = collection["Password"] });
            }
            catch (UnknownUserException)
            {
                // Unknown user and wrong password give the same message; other exceptions from
                // Login are not caught here.
                ViewBag.Message = Resources.Resource.TXT_LOG_IN_ERROR;
                return View();
            }
            catch (WrongPasswordException)
            {
                ViewBag.Message = Resources.Resource.TXT_LOG_IN_ERROR;
                return View();
            }

            // An entry asked for before the login (Entry/Details) opens first.
            ulong? d = mgr.DetailsId;
            if (d.HasValue && d.Value > 0)
                return RedirectToAction("Details", "Entry", new { id = d.Value });
            return RedirectToAction("Index", "Application");
        }
    }
}
