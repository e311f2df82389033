/*
 * Serves the pages for viewing and acting on calendar entries: the list pages, a details page with
 * action buttons and leave statistics, and a form post that changes an entry's status. Index and
 * All both call GetCurrentEntries. That method gathers users from the logged user's authorised org
 * units and all their sub-units, then loads those users' entries plus the entries where the logged
 * user is deputy. It filters them with EntryIsShownInApplication or EntryIsShownAll and merges the
 * two lists by entry ID. Details stores a requested id on mgr when the user must log in first, and
 * uses it once after login. It then sets ViewBag button flags and fills statistics and memo HTML
 * through FillInformationForm and LoadMemo. The posted Details form is dispatched by button name
 * to SetCalendarEntry, with extra overtime bookkeeping for ZE_MOD_ABSENCE_DAYS entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Reflection;
using log4net;
using System.Text;
using Evrolor.Zeiterfassung.Data.Overtime;
using Evrolor.Zeiterfassung.Logic;
using UMLib;
using EvroLor.Utils;
using EvroLor.UserManagement;
using EvroLor.Common.Core;

namespace UM4WebModul.Controllers
{
    public class EntryController : EvrolorController
    {
        /// <summary>
        /// Filled only by GetOrgUnits, whose return value is this same list, so GetCurrentEntries
        /// reads the collected sub-units through it.
        /// </summary>
        OrganisationalUnitList subOrgUnits = new OrganisationalUnitList();
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        //
        // GET: /Entry/
        public ActionResult Index()
        {
            Log.Debug("Request: GET /Entry/Current");
            // Without a "_mgr" session value the user is sent Home before mgr.LoggedUser is
            // touched; the login check comes second.
            if (Session["_mgr"] == null) return RedirectToAction("Index", "Home");
            if (!mgr.LoggedUser.Authenticated) return RedirectToAction("Login", "Account");
            // false selects the EntryIsShownInApplication filter, which keeps only open entries
            // that still need attention.
            ViewData["GetCurrentEntries"] = GetCurrentEntries(false);
            return View();
        }
        //
        // GET: /Entry/
        public ActionResult All()
        {
            Log.Debug("Request: GET /Entry/All");
            if (Session["_mgr"] == null) return RedirectToAction("Index", "Home");
            if (!mgr.LoggedUser.Authenticated) return RedirectToAction("Login", "Account");
            // true selects the EntryIsShownAll filter, which also keeps approved, rejected,
            // deleted and cancelled entries for most viewers.
            ViewData["GetAllEntries"] = GetCurrentEntries(true);
            return View();
        }

        //
        // POST: /Entry/

        [HttpPost]
        public ActionResult Index(FormCollection collection)
        {
            Log.Debug("Request: POST /Entry/Index");
            // Form values are not read; the post only redirects to the GET list.
            return RedirectToAction("Index");
        }

        //
        // GET: /Entry/Details/5

        public ActionResult Details(ulong? id)
        {
            Log.Debug("Request: GET /Entry/Details/ID");
            if (Session["_mgr"] == null)
                return RedirectToAction("Index", "Home");
            if (!mgr.LoggedUser.Authenticated)
            {
                // The requested id is kept on mgr so that a later Details call after login can
                // restore it.
                mgr.DetailsId = id;
                return RedirectToAction("Login", "Account");
            }
            // A stored id wins over the route id and is reset to 0 so it is used once. Example: an
            // unauthenticated request for Details/5 stores 5. After login a Details call with any
            // id uses 5 and sets DetailsId to 0.
            ulong? d = mgr.DetailsId;
            if (d.HasValue && d.Value > 0)
            {
                id = d.Value;
                mgr.DetailsId = 0;
            }
            // A missing id becomes 0. A null entry or one with ID 0 counts as not found, and the
            // message reaches the Index page through Session "_myError".
            EvroLor.Utils.CalendarEntry calendarEntry = mgr.GetCalendarEntryByID(id ?? 0);
            if (calendarEntry == null || calendarEntry.ID == 0)
            {
                String error = "Kein entsprechendes Eintrag gefunden!";
                Session["_myError"] = error;
                return RedirectToAction("Index", "Entry");
            }
            // Both conditions must hold to deny access: the user may not view the owner's entries
            // and is not the entry's deputy. A deputy therefore sees the entry even without view
            // rights.
            if (!mgr.MayViewEntriesOfUser(calendarEntry.User))
                if (calendarEntry.Deputy.ID != mgr.LoggedUser.ID)
            {
                string error = "Kein Recht den ausgewählten Eintrag zu sehen!";
                Session["_myError"] = error;
                return RedirectToAction("Index", "Entry");
            }
            // The owner's holiday list is appended to the entry's user object before it is handed
            // to the view.
            calendarEntry.User.ActualRegionHolidays.AddRange(mgr.GetHolidayListOfUser(calendarEntry.User));


            ViewData["Calendarentry"] = calendarEntry;
            // reason is passed by ref to every check below and its final value is not used here.
            string reason = String.Empty;
            // Each flag is only evaluated when the current status differs from the action's target
            // status; a flag not set here stays absent from ViewBag.
            if (calendarEntry.ActualStatus == "PLAN")
            {
                    ViewBag.showButtonApplication = mgr.CheckCalendarEntryAction(calendarEntry, "APPLICATION", false, ref reason);
            }
            if (calendarEntry.ActualStatus != "APPROVAL")
            {
                ViewBag.showButtonApprove = mgr.CheckCalendarEntryAction(calendarEntry, "APPROVAL", false, ref reason);
            }
            if (calendarEntry.ActualStatus != "DISAPPROVAL")
            {
                ViewBag.showButtonDisapproval = mgr.CheckCalendarEntryAction(calendarEntry, "DISAPPROVAL", false, ref reason);
            }
            // Cancellation is never offered for an already cancelled entry. For a
            // CANCELAPPLICATION entry it is offered only when CheckIfCancelOrCancelApplication now
            // answers "CANCELATION".
            if (calendarEntry.ActualStatus != "CANCELATION" && (calendarEntry.ActualStatus != "CANCELAPPLICATION" || mgr.CheckIfCancelOrCancelApplication(calendarEntry) == "CANCELATION"))
            {
                ViewBag.showButtonCancelation = mgr.CheckCalendarEntryAction(calendarEntry, "CANCELATION", false, ref reason);
            }
            // When the viewer is the deputy, the global parameter DEPUTY_MUST_APPROVE is "1" and
            // the entry is in APPLICATION, the deputy buttons replace disapproval and
            // cancellation. The approve flag is left as computed.
            if (calendarEntry.Deputy.ID == mgr.LoggedUser.ID && mgr.GetGlobalParameter("DEPUTY_MUST_APPROVE") == "1" && calendarEntry.ActualStatus == "APPLICATION")
            {
                ViewBag.showButtonDeputy = true;
                ViewBag.showButtonDisapproval = false;
                ViewBag.showButtonCancelation = false;
            }
            // For ZE_MOD_ABSENCE_DAYS entries the earlier flags are overridden. Approve and
            // disapprove depend only on the viewer not being the owner and the status not being
            // APPROVAL, cancellation is re-checked, and application is always off. This can turn
            // disapproval back on after the deputy override.
            if (calendarEntry.Type.CalClass.Equals("ZE_MOD_ABSENCE_DAYS"))
            {
                String ze_hint = "Keine Änderung der Zeiterfassungseinträge im Web-Modul möglich / ZE-Entries Changes in Web-App not possible";

                ViewBag.Message = ze_hint;

                if (mgr.LoggedUser.ID != calendarEntry.User.ID && !calendarEntry.ActualStatus.Equals("APPROVAL"))
                {
                    ViewBag.showButtonDisapproval = true;
                    ViewBag.showButtonApprove = true;
                }
                else
                {
                    ViewBag.showButtonDisapproval = false;
                    ViewBag.showButtonApprove = false;
                }
                if (calendarEntry.ActualStatus != "CANCELATION" && (calendarEntry.ActualStatus != "CANCELAPPLICATION" || mgr.CheckIfCancelOrCancelApplication(calendarEntry) == "CANCELATION"))
                {
                    ViewBag.showButtonCancelation = mgr.CheckCalendarEntryAction(calendarEntry, "CANCELATION", false, ref reason);
                }
                ViewBag.showButtonApplication = false;
            }
            // Statistics are those of the entry's owner, not of the viewer; FillInformationForm
            // loads the entry again by ID.
            FillInformationForm(calendarEntry.ID);
            return View();
        }

        //
        // POST: /Entry/Details/5
        [HttpPost]
        public ActionResult Details(string id, FormCollection collection)
        {
            Log.Debug("Request: POST /Entry/Details");
            // A null or empty id gives 0, and a non-numeric id makes ulong.Parse throw.
            ulong calendarEntryId = 0;
            if (id != null && id.Length > 0)
                calendarEntryId = ulong.Parse(id);
            var currentEntry = mgr.GetCalendarEntryByID(calendarEntryId);

            // Each button is tested on its own by name. A browser posts only the clicked submit
            // button's name, so usually one branch runs, but several present names would run in
            // this order.
            if (collection["btnApplyEntry"] != null)
            {
                string resultInfo = string.Empty; //Variable, um das Ergebnis der Methode SetCalendarEntry zu speichern
                mgr.SetCalendarEntry(currentEntry, "APPLICATION", false, ref resultInfo);
            }

            if (collection["btnApproveEntry"] != null)
            {
                string resultInfo = string.Empty; //Variable, um das Ergebnis der Methode SetCalendarEntry zu speichern
                // After approval, an active ZE module and a ZE_MOD_ABSENCE_DAYS entry trigger
                // saving the linked overtime request. The calendar status has already been set at
                // that point.
                mgr.SetCalendarEntry(currentEntry, "APPROVAL", false, ref resultInfo);
                //Genehmigen von ÜS-Anträgen 

                if (ZEIsActive() && currentEntry.Type.CalClass.Equals("ZE_MOD_ABSENCE_DAYS"))
                {
                    // The request is built from the entry. When none is found the action returns
                    // null instead of redirecting.
                    UeberstundenAntrag antrag = UMLib.EntryService.GetUeberstundenEntry(currentEntry, ZEIsActive(), mgr, ZEBusinessFacade, null);
                    if (antrag != null)
                    {
                        try
                        {
                            ZEBusinessFacade.UeberstundenAntragSpeichern(antrag, true);
                        }
                        catch (Exception e)
                        {
                            // A save failure is only logged, and the Details view is returned
                            // without the ViewData that the GET action fills.
                            Log.Debug(e.Message);
                            return View();
                        }
                    }
                    else
                    {
                        return null;
                    }

                }
            }

            if (collection["btnDismiss"] != null && currentEntry != null)
            {
                string resultInfo = string.Empty; //Variable, um das Ergebnis der Methode SetCalendarEntry zu speichern
                // After a disapproval that returns a positive result GetLastActionInfo is called,
                // and its return value is not used.
                if (mgr.SetCalendarEntry(currentEntry, "DISAPPROVAL", false, ref resultInfo) > 0)
                {
                    mgr.GetLastActionInfo();
                }
            }

            if (collection["btnAcceptDeputy"] != null)
            {
                string resultInfo = string.Empty; //Variable, um das Ergebnis der Methode SetCalendarEntry zu speichern
                // Deputy acceptance records DEPUTYAPPROVAL on the entry.
                mgr.SetCalendarEntry(currentEntry, "DEPUTYAPPROVAL", false, ref resultInfo);
            }
            if (collection["btnRejectDeputy"] != null)
            {
                string resultInfo = string.Empty; //Variable, um das Ergebnis der Methode SetCalendarEntry zu speichern
                // Deputy rejection uses the DISAPPROVAL action but passes "DEPUTYDISAPPROVAL" as
                // an extra argument, which sets it apart from the plain dismiss call.
                mgr.SetCalendarEntry(currentEntry, "DISAPPROVAL", false, ref resultInfo, false, "DEPUTYDISAPPROVAL");
            }
   
            // CheckIfCancelOrCancelApplication decides whether the entry can be cancelled directly
            // or only through a cancellation application.
            if (collection["btnCancelEntry"] != null)
            {
                ulong resultCancelCalEntry = 0; //speichert das Ergebnis der Methode SetCalendarEntry
                bool showButtonCancelApplication = false;
                string resultInfo = string.Empty; //Variable, um das Ergebnis der Methode SetCalendarEntry zu speichern
                // A null result from SetCalendarEntry is kept as 0 in resultCancelCalEntry, which
                // later decides between redirecting and returning null.
                if (mgr.CheckIfCancelOrCancelApplication(currentEntry) == "CANCELATION")
                {

                    //Massnahmen zur Stornierung der Zeiterfassungs-Eintraege
                    
                    if (ZEIsActive() && currentEntry.Type.CalClass.Equals("ZE_MOD_ABSENCE_DAYS")) 
                    {
                        
                            // Two account-state probes, one per account kind, are built for the
                            // owner and the entry's start month. If either month is closed,
                            // nothing is cancelled, and the message goes to TempData, ViewBag and
                            // the log.
                            UeberstundenStandDesMitarbeiters accGuthaben = new UeberstundenStandDesMitarbeiters();
                            accGuthaben.KontoTyp = UeberstundenkontoTyp.Guthaben;
                            accGuthaben.MitarbeiterId = (long)currentEntry.User.ID;
                            accGuthaben.Monat = currentEntry.EntryStart;

                            UeberstundenStandDesMitarbeiters accAuszahlung = new UeberstundenStandDesMitarbeiters();
                            accAuszahlung.KontoTyp = UeberstundenkontoTyp.Auszahlung;
                            accAuszahlung.MitarbeiterId = (long)currentEntry.User.ID;
                            accAuszahlung.Monat = currentEntry.EntryStart;

                            if (ZEBusinessFacade.IsMonatAbgeschlossen(accGuthaben) || ZEBusinessFacade.IsMonatAbgeschlossen(accAuszahlung))
                            {
                                // The month is formatted with the current thread culture as full
                                // month name and year.
                                String dt = currentEntry.EntryStart.ToString("MMMM yyyy");
                                String errorMsg = "Keine Stornierung möglich - Monat ("+dt+") bereits abgeschlossen / Cancellation not possible - Month ("+dt+") has already been closed";
                                Log.Debug(errorMsg);
                                TempData.Add("msg", errorMsg);
                                ViewBag.Message = errorMsg;
                              
                                
                            }
                            else
                            {
                                // The calendar entry is cancelled first; then the overtime record
                                // linked by entry ID is removed. If no record is linked, only a
                                // message is produced and the calendar cancellation stays.
                                resultCancelCalEntry = mgr.SetCalendarEntry(currentEntry, "CANCELATION", false, ref resultInfo);
                                ulong? ueid = ZEBusinessFacade.GetUeberstundeneintragMitCalEntry(currentEntry.ID);
                                if (ueid.HasValue)
                                {
                                    ZEBusinessFacade.LoeschenZahlungOderFreizeitausgleich(ueid.Value);
                                }
                                else
                                {
                                    String errorMsg = "Kein passendes ZE-Eintrag für Entry (" + currentEntry.ID + ") gefunden / No suitable ZE-Entry for UM Entry (" + currentEntry.ID + ") found";
                                    Log.Debug(errorMsg);
                                    TempData.Add("msg", errorMsg);
                                    ViewBag.Message = errorMsg;
                                }
                            }
                    }
                    else
                    {
                        // Outside the ZE case a direct cancellation needs no month check.
                        resultCancelCalEntry = mgr.SetCalendarEntry(currentEntry, "CANCELATION", false, ref resultInfo);
                    }
                    
                }
                else
                {
                    // When a cancellation application already exists and direct cancellation is
                    // not allowed, the action returns null without changing anything.
                    if (currentEntry.ActualStatus == "CANCELAPPLICATION")
                    {
                        return null;
                    }
                    else
                    {
                        // A new cancellation application is filed, and the flag set next makes the
                        // action return null rather than redirect.
                        resultCancelCalEntry = mgr.SetCalendarEntry(currentEntry, "CANCELAPPLICATION", false, ref resultInfo);
                        showButtonCancelApplication = true;
                    }
                    
                    
                }
                // A zero result, including the closed-month path where nothing was set, ends in a
                // null return.
                if (resultCancelCalEntry == 0)
                {
                    return null;
                }
                if (showButtonCancelApplication)
                { 
                    return null; 
                }
            }
            
            // Every other path, including non-cancel actions whose result was not checked, returns
            // to the list.
            return RedirectToAction("Index");
        }

        //
        // GET: /Entry/Create

        public ActionResult Create()
        {
            Log.Debug("Request: GET /Entry/Create");
            return View();
        }

        //
        // POST: /Entry/Create

        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            Log.Debug("Request: POST /Entry/Create");
            // Form values are not read; the action logs and redirects to Index.
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        //
        // GET: /Entry/Edit/5

        public ActionResult Edit(int id)
        {
            // The id is not used; only the empty view is returned.
            Log.Debug("Request: GET /Entry/Edit/ID");
            return View();
        }

        //
        // POST: /Entry/Edit/5

        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            Log.Debug("Request: POST /Entry/Edit/ID");
            // Form values are not read; the action logs and redirects to Index.
            try
            {
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        //
        // GET: /Entry/Delete/5

        public ActionResult Delete(int id)
        {
            // The id is not used; only the empty view is returned.
            Log.Debug("Request: GET /Entry/Delete/ID");
            return View();
        }

        //
        // POST: /Entry/Delete/5

        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            Log.Debug("Request: POST /Entry/Delete/ID");
            try
            {
                // Form values are not read; the action logs and redirects to Index.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        public List<CalendarEntry> GetCurrentEntries(bool allEntries)
        {
            // The period runs from 1 January of the current year to 31 December of the latest year
            // in GetCalendarEntriesYearsList. Example: current year Y and a maximum of Y+1 give
            // Y-01-01 through (Y+1)-12-31.
            var currentPeriodBeginDate = new DateTime(DateTime.Now.Year, 1, 1);
            var currentPeriodEndDate = new DateTime(mgr.GetCalendarEntriesYearsList().Max,12,31);
            // Only OrgUnit and OrgUnitLevel of this detailed user object are used below.
            AbsenceUser user = mgr.GetUserWithFullCalculationDetails(mgr.LoggedUser.ID, currentPeriodBeginDate, currentPeriodEndDate, true, false, false);
            OrganisationalUnitList orgunitlist = new OrganisationalUnitList();
            List<AbsenceUser> users = new List<AbsenceUser>();
            // The unit list is the authorised root units followed by every descendant collected by
            // GetOrgUnits.
            orgunitlist.AddRange(mgr.AuthOrgUnits);
            var subUnits =  GetOrgUnits(mgr.AuthOrgUnits);
            orgunitlist.AddRange(subUnits);
            // users is not de-duplicated. The fallback adds the user's own unit once for every
            // unit that fails the tree check, and a unit listed twice adds its users twice.
            foreach (AbsenceOrganisationalUnit ou in orgunitlist)
            { // wenn ou gleiche OUnit wie der User, dann OUList des Parent bilden, sonst nur die eigene OU des Users
                if (ou.ID == user.OrgUnit.ID)
                {                    
                    // At levels 1 and 2 the own unit's users are added and the tree check is
                    // skipped for that unit.
                    if (user.OrgUnitLevel == 2 || user.OrgUnitLevel == 1) // Bei Ulevel OU Admin oder Abt. Admin gehts nicht nur um die eigene OU sondern um alle Eintraege der Abteilung / OU Admin
                    {
                        users.AddRange(mgr.GetUserList(ou, 1));
                        continue;                        
                    }
                }

                if (mgr.AuthOrgUnits.IDExistsInTrees(ou.ID))
                {
                    users.AddRange(mgr.GetUserList(ou, 1));
                }
                else
                {
                    users.AddRange(mgr.GetUserList(user.OrgUnit, 1));
                }

            }
            
            List<CalendarEntry> calList = new List<CalendarEntry>();
            // Both branches run the same two queries and differ only in the filter; the else-if
            // condition is always true when reached. Entries of the gathered users come first,
            // then entries where the logged user is deputy.
            if (allEntries)
            {
                calList = mgr.GetCalendarEntriesOfUsers(users, currentPeriodBeginDate, currentPeriodEndDate, false, true, true, false).FindAll(EntryIsShownAll);
                List<AbsenceUser> usersDep = new List<AbsenceUser>();
                usersDep.Add(mgr.LoggedUser);
                List<CalendarEntry> calListDep = mgr.GetCalendarEntriesOfDeputies(usersDep, currentPeriodBeginDate, currentPeriodEndDate, true, false, false).FindAll(EntryIsShownAll);
                // FindAll builds a new list before AddRange runs, so reading calList inside the
                // lambda does not modify it during enumeration. Only deputy entries whose ID is
                // not already listed are added, so an entry found by both queries appears once.
                calList.AddRange(calListDep.FindAll(de => !calList.Any(ee => ee.ID == de.ID)));
            }
            else if (!allEntries)
            {
                calList = mgr.GetCalendarEntriesOfUsers(users, currentPeriodBeginDate, currentPeriodEndDate, false, true, true, false).FindAll(EntryIsShownInApplication);
                List<AbsenceUser> usersDep = new List<AbsenceUser>();
                usersDep.Add(mgr.LoggedUser);
                List<CalendarEntry> calListDep = mgr.GetCalendarEntriesOfDeputies(usersDep, currentPeriodBeginDate, currentPeriodEndDate, true, false, false).FindAll(EntryIsShownInApplication);
                calList.AddRange(calListDep.FindAll(de => !calList.Any(ee => ee.ID == de.ID)));
            }
           
            return calList;
        }

        private bool EntryIsShownInApplication(CalendarEntry ce)
        { // hier wird der Status der CalEntries vor allem für Abt/OU-Admins gefiltert und ob Approval (grüne) Einträge angezeigt werden
/*check auf OU level von Admins ist nur für Approvals, da nur Approvalseiten für alle OUs funktioniert und es nur für alle Mods im Modus Approval so funktioniert, alle anderen Fälle wie bisher Filterung auf logged user OU o eigene OUs
 * 
 */
            //approval entries (grün/gelb) müssen nicht angezeigt werden, wenn neuste änderung von logged user 
            //(würde sonst auf aktuelle seite genehmigung-default dabei nicht angezeigt werden), denn für solche einträge wird
            //dann keine änderung in der aktuellen seite erwartet und die user benutzen den calendar/absencetracker, um zu ueberprüfen.
            //angezeigt werden sollen sie in der aktuellen seite noch, wann sie von anderen user genehmigt sind, damit aufschlussreich angezeigt 
            //wird, welche user schon eine genehmigung getätigt haben.

            if (ce.ActualStatus == "APPROVAL" || ce.ActualStatus == "DISAPPROVAL" || ce.ActualStatus == "DELETION" || ce.ActualStatus == "CANCELATION")
            {
                // Closed statuses are never shown on the current page, whoever views it.
                return false;
            }
            //COINS-1292
            if (ce.ChangeEntries.Count == 0)
            {
                // Entries without any change record are dropped; this also keeps the later
                // ChangeEntries.Last() calls from throwing on an empty list.
                return false;
            }

            bool isDepartmentLayer = false;
            // The admin ID or the UM_ENTRY_CHANGE_ALL authorisation sees every open entry.
            if (mgr.LoggedUser.ID == GlobalConstants.ADMIN_ID || mgr.LoggedUser.HasAuthorisation("UM_ENTRY_CHANGE_ALL"))
            {
                return true;
            }
            else
            {
                // Own entries and entries where the logged user is deputy are always shown while
                // open.
                if (ce.User.ID == mgr.LoggedUser.ID)
                {
                    return true;
                }
                if (ce.Deputy.ID == mgr.LoggedUser.ID)
                {
                    return true;
                }
                // Department layer means the owner's unit lies in the authorised trees and the
                // logged user's level there is 1 or 2.
                int orgUnitID = ce.User.OrgUnit.ID;
                if (mgr.AuthOrgUnits.IDExistsInTrees(orgUnitID))
                {
                    var authorisedOrgunit = (AbsenceOrganisationalUnit)mgr.AuthOrgUnits.GetOrganisationalUnitByIDInTrees(orgUnitID);
                    var level = authorisedOrgunit.OrgUnitLevelOfLoggedUser; //1 ist OU-Admin  2 ist Abt.-Admin
                    if (level == 1 || level == 2)
                    {
                        isDepartmentLayer = true;
                    }
                }
                if (isDepartmentLayer)
                {
                    // && binds tighter than ||, so the HasPartialApprovalBy test applies only to
                    // PARTIALAPPROVAL. CREATE, APPLICATION, DEPUTYAPPROVAL and CANCELAPPLICATION
                    // as the last change always show. Example: a last PARTIALAPPROVAL by the
                    // viewer hides the entry, one by another user shows it.
                    if (ce.ChangeEntries.Last().ChangeID == "CREATE" || ce.ChangeEntries.Last().ChangeID == "APPLICATION" || ce.ChangeEntries.Last().ChangeID == "DEPUTYAPPROVAL" || ce.ChangeEntries.Last().ChangeID == "CANCELAPPLICATION" || ce.ChangeEntries.Last().ChangeID == "PARTIALAPPROVAL" && !ce.HasPartialApprovalBy(mgr.LoggedUser))
                    {
                        return true;
                    }
                }
            }
            // Department-layer entries whose last change is any other kind, and entries outside
            // the layer, are hidden.
            return false;
        }
        /// <summary>
        /// Unlike EntryIsShownInApplication, closed statuses are filtered only for deputies, and
        /// department admins see entries regardless of the last change.
        /// </summary>
        private bool EntryIsShownAll(CalendarEntry ce)
        {
            //COINS-1292
            if (ce.ChangeEntries.Count == 0)
            {
                return false;
            }

            if (mgr.LoggedUser.ID == GlobalConstants.ADMIN_ID || mgr.LoggedUser.HasAuthorisation("UM_ENTRY_CHANGE_ALL"))
            {
                return true;
            }
            else
            {
                if (ce.User.ID == mgr.LoggedUser.ID)
                {
                    return true;
                }
                // A deputy sees someone else's entry only while it is still open.
                if (ce.Deputy.ID == mgr.LoggedUser.ID && ce.ActualStatus != "APPROVAL" && ce.ActualStatus != "DISAPPROVAL" && ce.ActualStatus != "DELETION" && ce.ActualStatus != "CANCELATION")
                {
                    return true;
                }
                // Levels 1 and 2 in the owner's authorised unit show the entry whatever its
                // status.
                int orgUnitID = ce.User.OrgUnit.ID;
                if (mgr.AuthOrgUnits.IDExistsInTrees(orgUnitID))
                {
                    var authorisedOrgunit = (AbsenceOrganisationalUnit)mgr.AuthOrgUnits.GetOrganisationalUnitByIDInTrees(orgUnitID);
                    var level = authorisedOrgunit.OrgUnitLevelOfLoggedUser; //1 ist OU-Admin  2 ist Abt.-Admin
                    if (level == 1 || level == 2)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Walks the tree depth-first and appends every descendant to the subOrgUnits field. The returned
        /// list is that field, so it keeps growing if called again on the same controller.
        /// </summary>
        private OrganisationalUnitList GetOrgUnits(OrganisationalUnitList u)
        {
            // All direct children of u[i] are appended before the recursion appends their
            // descendants, and that happens before u[i+1] is visited. Units without children add
            // nothing.
            for(int i = 0; i <= u.Count-1 ; i = i + 1){
                if(u[i].OrganisationalUnits.Count > 0)
                {
                    subOrgUnits.AddRange(u[i].OrganisationalUnits);
                    GetOrgUnits(u[i].OrganisationalUnits);    
                }
            }
            return subOrgUnits;
        }
        private void FillInformationForm(ulong id)
        {
            // Statistics cover the current year up to its end, taken from
            // AbsenceManagementUtil.EndOfYear.
            var user = mgr.GetCalendarEntryByID(id).User;
            var information = mgr.GetVacationYearStatisticsForUserWithID(user.ID, DateTime.Now.Year, EvroLor.AbsenceManagement.AbsenceManagementUtil.EndOfYear(DateTime.Now.Year));
            // Without statistics none of the Info_ ViewData keys are set.
            if (information == null)
                return;
            ViewData["Info_userName"] = user.UserFullName;
            ViewData["Info_userOrgUnit"] = user.OrgUnit.Name;

            // The region label becomes "Parent (Child)" when the parent list has a name, otherwise
            // just the child list's name.
            string workingRegion = user.DefaultHolidayDateList.DateListName;
            if (user.DefaultHolidayDateList.Parent != null && !String.IsNullOrEmpty(user.DefaultHolidayDateList.Parent.DateListName))
                workingRegion = user.DefaultHolidayDateList.Parent.DateListName + " (" + user.DefaultHolidayDateList.DateListName + ")";
            ViewData["Info_userRegion"] = workingRegion;


            // weekDays is built Monday to Sunday through AddTag, so the view always gets a fixed
            // weekday order with zero-hour placeholders.
            List<WorkDay> dayList = user.WorkDays.ToList(), weekDays = new List<WorkDay>();
            AddTag(weekDays,dayList,WorkWeekDay.Monday);
            AddTag(weekDays,dayList,WorkWeekDay.Tuesday);
            AddTag(weekDays,dayList,WorkWeekDay.Wednesday);
            AddTag(weekDays,dayList,WorkWeekDay.Thursday);
            AddTag(weekDays,dayList,WorkWeekDay.Friday);
            AddTag(weekDays,dayList,WorkWeekDay.Saturday);
            AddTag(weekDays,dayList,WorkWeekDay.Sunday);
            ViewData["Info_Workdays"] = weekDays;

            // The format "0.##" keeps at most two decimals and drops trailing zeros: 12.50 gives
            // "12.5", 3.0 gives "3" and 2.456 gives "2.46", with the current culture's separator.
            ViewData["Info_leavePrevYear"] = information.CarriedLeave.ToString("0.##");
            ViewData["Info_paidPrevYear"] = information.LeavePaidBeforeExpiry.ToString("0.##");
            ViewData["Info_leaveCurYear"] = information.AnnualLeave.ToString("0.##");
            ViewData["Info_extraLeave"] = information.SpecialLeave.ToString("0.##");
            ViewData["Info_modLeave"] = information.LeaveModifiersTotal.ToString("0.##");
            ViewData["Info_sumLeave"] = information.LeaveEntitlement.ToString("0.##");
            ViewData["Info_leaveApproved"] = information.LeaveSubtractionsApproved.ToString("0.##");
            ViewData["Info_leaveApplied"] = information.LeaveSubtractionsRequested.ToString("0.##");
            ViewData["Info_leaveExpired"] = information.ExpiredLeave.ToString("0.##");
            ViewData["Info_paidCurYear"] = information.LeavePaidAfterExpiry.ToString("0.##");
            ViewData["Info_remainingLeave"] = information.LeaveRemaining.ToString("0.##");

            string expiration = "-";
            // The expiry is stored both as a short date string and as a raw date; without one
            // these are "-" and null.
            ViewData["Info_leaveExpirationAsDate"] = null;
            if (information.ExpiryDate.HasValue)
            {
                expiration = information.ExpiryDate.Value.ToShortDateString();
                ViewData["Info_leaveExpirationAsDate"] = information.ExpiryDate.Value;
            }
            ViewData["Info_leaveExpiration"] = expiration;

            string overtime = "-";

            // Overtime is computed unless OVERTIME_MODULE is "0"; otherwise "-" is shown.
            if (mgr.GetGlobalParameter("OVERTIME_MODULE") != "0")
            {
                DateTime startDate = new DateTime(DateTime.Now.Year, 1, 1);
                // The range ends one minute before the next year starts, so it covers the whole
                // current year up to 23:59 on 31 December.
                DateTime endDate = new DateTime(DateTime.Now.Year + 1, 1, 1).AddMinutes(- 1);
                CalendarEntryList overtimeEntries = mgr.GetOvertimeEntriesOfUser(user, startDate, endDate, true, true, true);
                // Carried hours from the previous year plus this year's entries. Away-from-zero
                // rounding turns 7.125 into 7.13, printed with the current culture.
                double overtimeInHours = mgr.GetOverTimeLeaveOfPrevYearInHours(user, DateTime.Now.Year) + overtimeEntries.TotalOvertimeInHours;

                overtime = Math.Round(overtimeInHours, 2, MidpointRounding.AwayFromZero).ToString();
            }

            ViewData["Info_overtimeInHours"] = overtime;


            // Memo:
            string userMemo = LoadMemo(user);
            // An empty memo is stored as null, the same as a missing one.
            if (String.IsNullOrEmpty(userMemo))
                userMemo = null;
            ViewData["Info_vacationNotes"] = userMemo;
        }

        /// <summary>
        /// Helper function to create the weekday list
        /// </summary>
        /// <param name="dayList">List for Output</param>
        /// <param name="wdActive">list of user workdays</param>
        /// <param name="day">day to add (or an empty if there is no corresponding entry in wdActive</param>
        private void AddTag(List<WorkDay> dayList, List<WorkDay> wdActive, WorkWeekDay day) 
        {
            // Only days with WorkTime above zero count. Several matching records for one weekday
            // are all added, otherwise a single WorkDay(day, 0) placeholder is added.
            IEnumerable<WorkDay> active = wdActive.Where(d => d.WeekDay == day && d.WorkTime > 0);
            if (active.Count() > 0)
            { dayList.AddRange(active);
            }
            else
            { dayList.Add(new WorkDay(day, 0)); }
        }

        private string LoadMemo(AbsenceUser user)
        {
            // A null user yields no memo.
            if (user == null)
                return null;

            const string memoStartTag = "<PUBLIC>";
            const string memoEndTag = "</PUBLIC>";

            // UserMemo
            string memo = null;
            // Any exception while loading or parsing is swallowed, and memo stays null.
            try
            {
                // User.Memo wins; mgr.GetUserMemo is only asked when it is empty. Next, CRLFs are
                // removed and the text is split on <PUBLIC>, each piece cut at its first
                // </PUBLIC>. Pieces without an end tag, including leading text, become empty.
                // Example: "a<PUBLIC>x</PUBLIC>b<PUBLIC>y" gives "", "x" and "", which end up as
                // "<br/>x<br/>".
                string userMemo = user.Memo;
                if (string.IsNullOrEmpty(userMemo))
                    userMemo = mgr.GetUserMemo(user);

                ///////////////// Parse all tags from memo
                userMemo = userMemo.Replace("\r\n", "");
                // parse List<string>
                List<string> memoSubEntries = userMemo.Split(new string[] { memoStartTag }, StringSplitOptions.RemoveEmptyEntries).Select(str => str.Substring(0, Math.Max(str.IndexOf(memoEndTag), 0))).ToList();

                // The list is complete, form a string out of it, create a HTML-Link if we find Url-Tags
                if (memoSubEntries.Count > 0)
                {
                    // Check for Urls
                    for (int i = 0; i < memoSubEntries.Count; ++i)
                    {
                        // Each public piece is scanned character by character. Text is
                        // HTML-encoded, <BR> becomes a line break, and <URL>…</URL> becomes a
                        // link. Other paired tags are left in the pending text and encoded, and a
                        // '<' without a later '>' is plain text.
                        string entry = memoSubEntries[i];
                        StringBuilder html = new StringBuilder();
                        int textStart = 0;
                        for (int ix = 0; ix < entry.Length; ++ix)
                        {
                            if (entry[ix] == '<')
                            {
                                int tagEnd = entry.IndexOf(">", ix);
                                if (tagEnd != -1)
                                {
                                    // The tag name is the text between '<' and '>', uppercased;
                                    // for "<url>" at index 0, tagEnd is 4 and Substring(1, 3)
                                    // gives "URL".
                                    string tag = entry.Substring(ix + 1, tagEnd - ix + 1 - 2).ToUpperInvariant();
                                    if (tag == "BR")
                                    {
                                        // Text before the <BR> is flushed encoded, and scanning
                                        // resumes right after the '>'.
                                        html.Append(HttpUtility.HtmlEncode(entry.Substring(textStart, ix - textStart))).Append("\r\n");
                                        ix = tagEnd;
                                        textStart = tagEnd + 1;
                                        continue;
                                    }
                                    string endTag = "</" + tag + ">";
                                    // The matching end tag is searched case-insensitively from the
                                    // opening tag's '>' onwards.
                                    int tagPos = entry.IndexOf(endTag, tagEnd, StringComparison.InvariantCultureIgnoreCase);
                                    if (tagPos == -1)
                                    {
                                        html.Append(HttpUtility.HtmlEncode(entry.Substring(textStart, ix - textStart)));
                                        textStart = entry.Length;
                                        // Text before the unmatched tag is kept; setting textStart
                                        // to the length stops the trailing append, so the rest of
                                        // the piece is dropped.
                                        break;      // Wrong markup, cut
                                    }
                                    if (tag == "URL")
                                    {
                                        // The URL is the text strictly between the tags, of length
                                        // tagPos - tagEnd - 1. Example: tagEnd 4 and tagPos 13
                                        // give Substring(5, 8). ix is set so the loop's ++ lands
                                        // just past "</URL>".
                                        string url = entry.Substring(tagEnd + 1, tagPos - 1 - (tagEnd + 1) + 1);
                                        html.Append(HttpUtility.HtmlEncode(entry.Substring(textStart, ix - textStart)));
                                        html.Append(BuildMemoLink(url));
                                        ix = tagPos + endTag.Length - 1;     // Jump all arround replaced region
                                        textStart = tagPos + endTag.Length;
                                        continue;
                                    }
                                }
                            }
                        }
                        // Text after the last handled tag is appended encoded.
                        if (textStart < entry.Length)
                            html.Append(HttpUtility.HtmlEncode(entry.Substring(textStart)));
                        memoSubEntries[i] = html.ToString();
                    }
                    // Pieces are joined with CRLF. Since the input CRLFs were removed earlier,
                    // only piece joins and <BR> tags become <br/>.
                    memo = string.Join("\r\n", memoSubEntries).Replace("\r\n", "<br/>");
                }
            }
            catch (Exception)
            {
            }


            return memo;
        }

        internal static string BuildMemoLink(string url)
        {
            // The encoded string serves as both href and link text.
            string text = HttpUtility.HtmlEncode(url);
            Uri uri;
            // Absolute URIs are linked only for the http, https, ftp, mailto and file schemes. A
            // string that is not an absolute URI is linked only if it has no colon, like a
            // relative "docs/a". Anything else is returned as plain encoded text.
            bool isLink = Uri.TryCreate(url, UriKind.Absolute, out uri)
                ? (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto || uri.Scheme == Uri.UriSchemeFile)
                : url.IndexOf(':') == -1;
            if (!isLink)
                return text;
            // The link opens in a new browser window or tab.
            return "<a href=\"" + text + "\" target=\"_blank\">" + text + "</a>";
        }
    }
}
