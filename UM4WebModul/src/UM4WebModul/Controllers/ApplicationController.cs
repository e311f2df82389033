/*
 * Serves the absence-application page: the GET action builds the form and an information panel
 * about the selected applicant, and the POST action checks or submits an entry, then redirects
 * back to the GET action. State moves between requests in two ways. TempData carries the posted
 * form values and the messages across the redirect, and the GET action rebuilds the form from
 * them. Session holds the AbsenceManager under "_mgr", the selected applicant under
 * "_absenceUser", and flags set during a check ("_createEntry", "_exceeds") that a later approve
 * step reads. A check runs CreateEntry, ValidateEntry and EvaluateWarningLevel in that order, and
 * an approval runs CreateEntry and then SetCalendarEntry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.Common.Core;
using EvroLor.UserManagement;
using EvroLor.Utils;

namespace UM4WebModul.Controllers
{
    /// <summary>
    /// Each private helper reads the AbsenceManager from Session["_mgr"] and reads the form state
    /// from TempData, so a helper depends on both being filled by the actions before it is called.
    /// </summary>
    public class ApplicationController : EvrolorController
    {
        /// <summary>
        /// One logger for the class, named after the declaring type; the actions use it only to
        /// trace incoming requests at debug level.
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //
        // GET: /Application/

        public ActionResult Index()
        {
            Log.Debug("Request: GET /Application");
            // Without an AbsenceManager in the session there is no logged user to test, so the
            // request goes to Home first; an unauthenticated user is then sent to the login page.
            if (Session["_mgr"] == null)
                return RedirectToAction("Index", "Home");
            var lu = ((AbsenceManager)Session["_mgr"]).LoggedUser;
            if (!lu.Authenticated) return RedirectToAction("Login", "Account");
            // FillApplicationForm has to run first, because it stores the selected applicant in
            // Session["_absenceUser"] and FillInformationForm reads that user for its statistics.
            FillApplicationForm();
            FillInformationForm();
            return View();
        }

        //
        // POST: /Application/

        [HttpPost]
        public ActionResult Index(FormCollection collection)
        {
            Log.Debug("Request: POST /Application");
            var mgr = (AbsenceManager)Session["_mgr"];
            // Each posted field is copied into TempData so that it survives the redirect at the
            // end of this action; the GET action then refills the form from these keys.
            TempData["applicationType"] = collection["CalendarEntryTypes"];
            TempData["flexText"] = collection["flexName"];
            // When the form posts no UserSelect value, the applicant defaults to the logged user's
            // ID, kept as a string like every other selection.
            if (collection["UserSelect"] == null)
                TempData["selectedUser"] = mgr.LoggedUser.ID.ToString();
            else
                TempData["selectedUser"] = collection["UserSelect"];
            TempData["selectedDeputy"] = collection["DeputySelect"];
            TempData["entryState"] = collection["EntryState"];
            TempData["entryPeriod"] = collection["EntryPeriod"];

            //get the startDate
            TempData["dateStart"] = collection["datepickerStart"];
            // The date defaults to now, and only when the datepicker field was posted is it
            // rebuilt from the separate year, month and day fields; the picker text itself is not
            // parsed. If one of those three parts is missing, Convert.ToInt32 gives 0 and the
            // DateTime constructor throws.
            var dateStart = DateTime.Now;
            if (TempData["dateStart"] != null)
            {
                dateStart = new DateTime(Convert.ToInt32(collection["startYearDP"]), Convert.ToInt32(collection["startMonthDP"]), Convert.ToInt32(collection["startDayDP"]));
            }
            // The short date string follows the current culture, and CreateEntry reads it back
            // with DateTime.Parse in the current culture, so both requests must run under the same
            // culture.
            TempData["dateStart"] = dateStart.ToShortDateString();
            // The "d" format with the invariant culture gives a fixed month/day/year string for
            // the date picker, independent of the display culture.
            var dpStart = dateStart.ToString("d", CultureInfo.InvariantCulture);
            TempData["dpStart"] = dpStart;

            //get the endDate
            TempData["dateEnd"] = collection["datepickerEnd"];
            var dateEnd = DateTime.Now;
            if (TempData["dateEnd"] != null)
            {
                dateEnd = new DateTime(Convert.ToInt32(collection["endYearDP"]), Convert.ToInt32(collection["endMonthDP"]), Convert.ToInt32(collection["endDayDP"]));
            }
            TempData["dateEnd"] = dateEnd.ToShortDateString();
            var dpEnd = dateEnd.ToString("d", CultureInfo.InvariantCulture);
            TempData["dpEnd"] = dpEnd;

            //get the start of afternoon
            if (Session["startNachmittag"] != null)
            {
                // A value left in the session by a check that asked for confirmation wins over the
                // posted checkbox and is used only once, because it is cleared at once; this
                // carries the half-day choice from the check step into the approve step.
                TempData["startNachmittag"] = Session["startNachmittag"];
                Session["startNachmittag"] = null;
            }
            else
            {
                TempData["startNachmittag"] = collection["startNachmittag"]; 
            }

            //get the end of forenoon
            if (Session["endeVormittag"] != null)
            {
                TempData["endeVormittag"] = Session["endeVormittag"];
                Session["endeVormittag"] = null;
            }
            else
            {
                TempData["endeVormittag"] = collection["endeVormittag"];
            }

            //get the overtime date
            TempData["dateOvertime"] = collection["datepickerOvertime"];
            // Same rebuild as for the start and end dates, using the overtime year, month and day
            // fields.
            var dateOvertime = DateTime.Now;
            if (TempData["dateOvertime"] != null)
            {
                dateOvertime = new DateTime(Convert.ToInt32(collection["overtimeYearDP"]), Convert.ToInt32(collection["overtimeMonthDP"]), Convert.ToInt32(collection["overtimeDayDP"]));      
            }
            TempData["dateOvertime"] = dateOvertime.ToShortDateString();
            var dpOvertime = dateOvertime.ToString("d", CultureInfo.InvariantCulture);
            TempData["dpOvertime"] = dpOvertime;

            //get the time for overtime entry
            if (collection["StartHour"] != null)
            {
                // The hour and minute fields are only copied when posted; otherwise these keys
                // keep whatever TempData already holds, and CreateEntry then reads a missing value
                // as 0 through Convert.ToInt32.
                TempData["startHour"] = collection["StartHour"];
            }
            if (collection["StartMinute"] != null)
            {
                TempData["startMinute"] = collection["StartMinute"];
            }
            if (collection["EndHour"] != null)
            {
                TempData["endHour"] = collection["EndHour"];
            }
            if (collection["EndMinute"] != null)
            {
                TempData["endMinute"] = collection["EndMinute"];
            }

            //Create User-defined-fields in the temp data
            var type = mgr.GetCalendarEntryTypeByID(Convert.ToInt32((string)TempData["applicationType"]));
            var udf = mgr.GetUserDefinedFields(type);
            if (udf.Count > 0)
            {
                foreach (var field in udf)
                {
                    TempData[field.ID + ""] = collection[field.ID + ""];
                }
            }

            //get the info-text
            TempData["infoText"] = collection["txtInfo"];

            //clear last error message in temp data.
            TempData["msg"] = null;

            // Only the submit button that was pressed is posted by name, so these checks select a
            // single step: check, approve, cancel or OK.
            if (collection["btnProof"] != null)
            {
                var success = ProofApplication();
                // The message panel is shown whether or not the check succeeded; the buttons set
                // below decide what the user can do next.
                TempData["ShowEntryMessage"] = true;
                if(success)
                {
                    // A non-empty message after a successful check means that the checks reported
                    // warnings or infos, or that ProofApplication already created the entry and
                    // wrote its confirmation.
                    if (TempData["msg"] != null && !String.IsNullOrWhiteSpace(TempData["msg"].ToString()))
                    {
                        if (TempData["MessageList"] != null)
                        {
                            var messageList = (List<ActionMessageEX>)TempData["MessageList"];
                            var approval = false;
                            var createApplForbidden = false;
                            // A message in the forbidden context blocks the approve button, even
                            // when warnings are present. For example, a list holding one Warning
                            // and one forbidden Message ends with createApplForbidden true and
                            // approval false, so only OK is offered.
                            foreach (var message in messageList)
                            {
                                if (message.ActionType == AType.Message &&
                                    message.MsgContext == MessageContext.ARCW_MSGCTX_FORBIDDEN)
                                {
                                    createApplForbidden = true;
                                    break;
                                }
                            }
                            foreach (var message in messageList)
                            {
                                if (message.ActionType == AType.Warning && !createApplForbidden)
                                {
                                    approval = true;
                                    break;
                                }
                            }

                            if (approval)
                            {
                                TempData["ShowButtonApprove"] = true;
                            }
                            // The list has been evaluated, so it is dropped and not carried into
                            // the next request.
                            TempData["MessageList"] = null;
                        }
                        TempData["ShowButtonOK"] = true;
                    }
                    else if ((bool)Session["_createEntry"])
                    {
                        // The cast needs Session["_createEntry"] to be set, which ProofApplication
                        // does before anything else.
                        TempData["ShowButtonOK"] = true;
                    }
                    else
                    {
                        TempData["ShowButtonApprove"] = true;
                        TempData["ShowButtonCancel"] = true;
                        // The half-day flags and the deputy are kept in the session so that the
                        // approve POST restores them; the POST action reads the flags back above,
                        // and FillApplicationForm reads the deputy back.
                        Session["startNachmittag"] = TempData["startNachmittag"];
                        Session["endeVormittag"] = TempData["endeVormittag"];
                        Session["selectedDeputy"] = TempData["selectedDeputy"];
                    }
                }
                else
                {
                    // A failed check offers only Cancel, so the user goes back to the form with
                    // the entered values.
                    TempData["ShowButtonCancel"] = true;
                }
            }
            else if (collection["btnApprove"] != null)
            {
                ApproveEntry();
                // ApproveEntry appends the result messages of the save; the panel and an OK button
                // are shown only when there is something to read.
                if (TempData["msg"] != null && !String.IsNullOrWhiteSpace(TempData["msg"].ToString()))
                {
                    TempData["ShowEntryMessage"] = true;
                    TempData["ShowButtonOK"] = true;
                }
            }
            else if (collection["btnCancel"] == null)
            {
                if (collection["btnOK"] != null)
                {
                    TempData = null;
                }
            }

            // Every branch ends in a redirect to the GET action, which renders the page from the
            // TempData and Session values set above.
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Fills ViewData with the dropdown lists of the form and settles the selected entry type,
        /// applicant and deputy in TempData. It reloads the applicant into Session["_absenceUser"],
        /// then picks the state and period lists and the overtime or half-day view. It ends by
        /// building the controls for the user-defined fields.
        /// </summary>
        private void FillApplicationForm()
        {
            var mgr = (AbsenceManager)Session["_mgr"];

            /* FIRST: BUILD THE DROPDOWN-LIST FOR ENTRY TYPES */
            var types = mgr.GetCalendarEntryTypes();
            // GetEntryTypes may already set TempData["applicationType"] from the last type the
            // user created; the items are then sorted by display text.
            ViewData["CalendarEntryTypes"] = GetEntryTypes(types).OrderBy(x => x.Text).ToList();
            if (TempData["applicationType"] == null)
            {
                // Used when no item was preselected: the first item after sorting becomes the
                // type. With no visible type at all, the indexer throws.
                TempData["applicationType"] = ((List<SelectListItem>)ViewData["CalendarEntryTypes"])[0].Value.ToString();
            }

            /* SECOND: BUILD THE DROPDOWN-LIST FOR ORGANISATIONAL UNITS */
            ViewData["OrganisationalUnits"] = mgr.AuthOrgUnits.FlattenTree(true).OrderBy(x => x.GetFullOrgUnitPath()).ToList();


            /* THIRD: BUILD THE DROPDOWN-LIST FOR THE USERS */
            if(mgr.LoggedUser.HasAuthorisation("UM_USR_SHOW_DEACTIVATED") && mgr.GetUserSettings(mgr.LoggedUser.ID, "UM4_ShowDeactivatedUsers").ToLower() == "true")
            {
                ViewData["UserList"] = mgr.GetUserList(2).OrderBy(x => x.UserFullName).ToList();
            }
            else
            {
                ViewData["UserList"] = mgr.GetUserList(1).OrderBy(x => x.UserFullName).ToList();
            }
            

            if (TempData["selectedUser"] == null)
            {
                TempData["selectedUser"] = mgr.LoggedUser.ID.ToString();
                var userList = (List<AbsenceUser>)ViewData["UserList"];
                // With no applicant selected yet, the logged user is the default, except for the
                // admin ID, which gets the first user of the sorted list.
                if (userList.Count > 0 && mgr.LoggedUser.ID == GlobalConstants.ADMIN_ID)
                {
                    TempData["selectedUser"] = userList.First().ID.ToString();   
                }
            }
            
            // A deputy picked for a different applicant does not belong to the newly selected one,
            // so the choice is cleared when the applicant changes.
            if (Session["_absenceUser"] != null)
            {
                if(((AbsenceUser) Session["_absenceUser"]).ID != Convert.ToUInt64((string) TempData["selectedUser"]))
                    TempData["selectedDeputy"] = null;
            }
            // The applicant is reloaded on every render with details for the current calendar
            // year, from 1 January 00:00 to 31 December 23:59, and FillInformationForm and the
            // check step read this session value.
            Session["_absenceUser"] = mgr.GetUserWithFullCalculationDetails(Convert.ToUInt64((string)TempData["selectedUser"]), new DateTime(DateTime.Now.Year, 1, 1), new DateTime(DateTime.Now.Year, 12, 31, 23, 59, 0), true, false, false);  
           
            // The user list stays selectable for the admin ID, for either of the two rights, or
            // when the logged user has a level above 0 in any authorised unit; otherwise the list
            // shows only the logged user.
            if (mgr.LoggedUser.ID == GlobalConstants.ADMIN_ID || mgr.LoggedUser.HasAuthorisation("UM_ENTRY_CHANGE_ALL") || mgr.LoggedUser.HasAuthorisation("UM_USR_CAN_CHANGE_APPLICANT") || mgr.AuthOrgUnits.FlattenTree(true).Exists(x => ((AbsenceOrganisationalUnit)x).OrgUnitLevelOfLoggedUser > 0)) 
            {
                ViewData["EnableUserList"] = true;
            }
            else
            {
                ViewData["UserList"] = new List<AbsenceUser> { mgr.LoggedUser };
            }

            /* FOURTH: SELECT THE DEPUTY */
            if (Session["selectedDeputy"] != null)
                TempData["selectedDeputy"] = Session["selectedDeputy"];
            else
            {
                // "-1" stands for "no deputy", and CreateEntry skips it. A default deputy with a
                // positive ID then replaces any deputy chosen so far, including one that was
                // posted.
                if (TempData["selectedDeputy"] == null)
                    TempData["selectedDeputy"] = "-1";

                var user = ((AbsenceUser) Session["_absenceUser"]).DefaultDeputy;
                if (user != null && user.ID > 0)
                {
                    TempData["selectedDeputy"] = user.ID.ToString();    
                }
                
            }

            // Plan mode is looked up for the selected type only, and it decides whether the PLAN
            // state is offered below.
            var planEntryAllowed = false;
            foreach (var caltype in types)
            {
                if (caltype.ID.ToString() == TempData["applicationType"].ToString())
                {
                    if (caltype.PlanMode)
                    {
                        planEntryAllowed = true;
                    }
                }
            }


            /* FIFTH: BUILD THE ENTRY STATE DROPDOWN LIST */
            var stateList = new List<SelectListItem>
                           {
                               new SelectListItem {Text = Resources.Resource.STATE_APPLICATION, Value = "APPLICATION", Selected = (string)TempData["entryState"] == "APPLICATION"},
                               new SelectListItem {Text = Resources.Resource.STATE_APPROVAL, Value = "APPROVAL", Selected = (string)TempData["entryState"] == "APPROVAL"}
                           };
            // PLAN is added only for types in plan mode, so a stored "PLAN" state for another type
            // leaves no item selected.
            if (planEntryAllowed)
                stateList.Add(new SelectListItem { Text = Resources.Resource.STATE_PLAN, Value = "PLAN", Selected = (string)TempData["entryState"] == "PLAN" });
            ViewData["EntryState"] = stateList;

            /* SIXTH: BUILD THE ENTRY PERIOD DROPDOWN LIST */
            var periodList = new List<SelectListItem>
                             { 
                                 new SelectListItem
                                     {
                                         Text = Resources.Resource.PERIOD_ALL_DAY, Value = "ALL_DAY", Selected = (string)TempData["entryPeriod"] == "ALL_DAY"
                                     }
                             };
            // Morning and afternoon are offered only when the manager allows half days; otherwise
            // ALL_DAY is the only period.
            if (mgr.HalbtageErlaubt)
            {
                periodList.Add(new SelectListItem { Text = Resources.Resource.PERIOD_MORNING, Value = "MORNING", Selected = (string)TempData["entryPeriod"] == "MORNING" });
                periodList.Add(new SelectListItem
                                   {
                                       Text = Resources.Resource.PERIOD_AFTERNOON, Value = "AFTERNOON", Selected = (string)TempData["entryPeriod"] == "AFTERNOON"
                                   });
            }
            // Vormittag - Nachmittag
            ViewData["EntryPeriod"] = periodList;

            /* SEVENTH: DETERMINE WHICH ENTRY FORM SHOULD BE SHOWN */
            if (mgr.GetCalendarEntryTypeByID(Convert.ToInt32((string) TempData["applicationType"])).IsOvertime)
            {
                ViewData["showOvertime"] = true;
            }
            else
            {
                if (TempData["startNachmittag"] != null && ((string) TempData["startNachmittag"]).Equals("on"))
                    ViewData["startNachmittag"] = TempData["startNachmittag"];
                if (TempData["endeVormittag"] != null && ((string) TempData["endeVormittag"]).Equals("on"))
                    ViewData["endeVormittag"] = TempData["endeVormittag"];
            }

            // create user-define fields
            CreateUserDefinedControls();
        }

        /// <summary>
        /// Builds the list items for the entry types that pass the visibility, right and
        /// overtime-module filters. When no type is chosen yet, it preselects the type stored as
        /// LAST_CREATED_ENTRY_TYPE and writes that type into TempData["applicationType"].
        /// </summary>
        private List<SelectListItem> GetEntryTypes(CalendarEntryTypeList types)
        {
            var mgr = (AbsenceManager)Session["_mgr"];
            var typeList = types;
            var values = new List<SelectListItem>();
            var calTypeID = -1;

            if (TempData["applicationType"] == null)
            {
                try
                {
                    // If the setting is not a number, Convert throws, the catch leaves calTypeID
                    // at -1, and the first visible type is chosen. If the number matches no type,
                    // First throws and calTypeID keeps that number, so no item is preselected and
                    // FillApplicationForm falls back to the first sorted item.
                    calTypeID = Convert.ToInt32(mgr.GetUserSettings(mgr.LoggedUser.ID, "LAST_CREATED_ENTRY_TYPE"));
                    var found = typeList.First(x => x.ID == calTypeID);
                    if (found == null)
                    {
                        calTypeID = -1;
                    }
                }
                catch (Exception){}
            }

            for (int i = 0; i < typeList.Count; i++)
			{
                // A type is skipped when it is hidden in the app, or when it is deactivated and
                // the user lacks the right to use deactivated types.
                if (!typeList[i].VisibleInApp)
                    continue;
                if (!typeList[i].Visible && !mgr.LoggedUser.HasAuthorisation("UM_ENTRY_CHANGE_DEACTIVATED"))
                    continue;
                // Overtime types are shown only while the overtime module is not "0" and the
                // web-hide parameter is not "1".
                if (typeList[i].IsOvertime)
                {
                    if (mgr.GetGlobalParameter("OVERTIME_MODULE") == "0")
                        continue;

                    if (mgr.GetGlobalParameter("WEB_HIDE_OVERTIME")=="1")
                        continue;
                }

                var selection = false;
                //-1 is the value if there is no last_created_entry_type - so selection is set to true.
                if (TempData["applicationType"] == null)
                {
                    // For example, a stored ID of 7 selects only the type with ID 7, while -1
                    // marks every type selected until the first one is written to TempData below.
                    selection = calTypeID == typeList[i].ID;
                    if (calTypeID == -1)
                    {
                        selection = true;
                    }
                }
                else
                {
                    selection = (string)TempData["applicationType"] == typeList[i].ID.ToString();
                }
                
                var li = new SelectListItem { Text = typeList[i].AbsName, Value = typeList[i].ID.ToString(), Selected = selection };
                values.Add(li);

                // Once the first selected item is stored, later items take the else branch and
                // compare against it. So in the -1 case only the first visible type in list order
                // ends up selected.
                if (TempData["applicationType"] == null)
                {
                    if (selection)
                    {
                        TempData["applicationType"] = li.Value.ToString();
                    }
                }
			}
            return values;
        }


        /// <summary>
        /// Builds the HTML for the input controls of the selected type's user-defined fields as one
        /// string in TempData["UserFields"], with each value refilled from TempData under the field
        /// ID. Field names and values pass through HtmlEncode or HtmlAttributeEncode before they
        /// are put into the markup.
        /// </summary>
        private void CreateUserDefinedControls()
        {
            var mgr = (AbsenceManager)Session["_mgr"];
            
            if(TempData["applicationType"] == null)
                return;

            // The markup is appended field by field, so the old markup is cleared first; it stays
            // null when the type has no fields.
            TempData["UserFields"] = null;

            var type = mgr.GetCalendarEntryTypeByID(Convert.ToInt32((string)TempData["applicationType"]));
            var udf = mgr.GetUserDefinedFields(type);
            if(udf.Count == 0)
                return;

            // The fields are ordered by name with a culture-sensitive comparison.
            udf.Sort((x, y) => string.Compare(x.Name, y.Name));
            foreach (var field in udf)
            {
                switch (field.UDFClass)
                {
                    // Numeric fields get a number input limited to -999999..999999 by the browser;
                    // "required" is added only for mandatory fields.
                    case "NUMERIC":
                        var sMandatory = "";
                        if (field.IsMandatory)
                            sMandatory = "required";
                        var numeric = "<div class=\"row\" style=\"margin-top: 15px; min-height:35px;\"><div class=\"col-sm-4\">" + HttpUtility.HtmlEncode(field.Name) + "</div>";
                        numeric = numeric + "<div class=\"col-md-8\"><span class=\"glyphicon glyphicon-paperclip\"></span> <input type=\"number\" name=\"" + field.ID + "\" id=\"" + field.ID + "\" style=\"width: 200px;\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(TempData[field.ID + ""])) + "\" min=\"-999999\" max=\"999999\" " + sMandatory + "></div></div>";
                        TempData["UserFields"] = (string) TempData["UserFields"] + numeric;
                        break;
                    case "TEXT":
                        var sMandText = "";
                        if (field.IsMandatory)
                            sMandText = "required";
                        var text = "<div class=\"row\" style=\"margin-top: 15px; min-height:35px;\"><div class=\"col-sm-4\">" + HttpUtility.HtmlEncode(field.Name) + "</div>";
                        text = text + "<div class=\"col-md-8\"><span class=\"glyphicon glyphicon-paperclip\"></span> <input type=\"text\" name=\"" + field.ID + "\" id=\"" + field.ID + "\" style=\"width: 200px;\" value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(TempData[field.ID + ""])) + "\" " + sMandText + "></div></div>";
                        TempData["UserFields"] = (string)TempData["UserFields"] + text;
                        break;
                    case "LISTVALUE":
                        var list = "<div class=\"row\" style=\"margin-top: 15px; min-height:35px;\"><div class=\"col-sm-4\">" + HttpUtility.HtmlEncode(field.Name) + "</div>";
                        list = list + "<div class=\"col-md-8\"><span class=\"glyphicon glyphicon-paperclip\"></span> " +
                                      "<select name=\"" + field.ID + "\" id=\"" + field.ID + "\" style=\"width: 200px;\">";
                        // The allowed values are one per line; each one is trimmed both for the
                        // option value and for comparing it with the stored value.
                        var listValues = field.ListOfValues.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                        for (var i = 0; i < listValues.Length; i++)
                        {
                            var value = listValues[i];
                            string selected = null;
                            // With no stored value, selected stays null and concatenates as empty
                            // text, so no option is marked.
                            if (TempData[field.ID + ""] != null)
                            {
                                selected = TempData[field.ID + ""].ToString() == value.Trim() ? "selected" : "";
                            }
                           
                            list = list + "<option value=\"" + HttpUtility.HtmlAttributeEncode(value.Trim()) + "\"" + selected + ">" + HttpUtility.HtmlEncode(value.Trim()) +"</option>";
                        }
                        list = list + "</select></div></div>";
                        TempData["UserFields"] = (string)TempData["UserFields"] + list;
                        break;
                    default:
                        // Any other field class adds no markup.
                        Console.WriteLine("Default case");
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the Info_ keys of ViewData for the applicant held in Session["_absenceUser"]. It
        /// sets the name, unit, holiday region, working days, this year's leave statistics, the
        /// overtime balance and the public memo. If no statistics come back, nothing is set.
        /// </summary>
        private void FillInformationForm()
        {
            var mgr = (AbsenceManager)Session["_mgr"];
            var user = (AbsenceUser)Session["_absenceUser"];

            var stat = mgr.GetVacationYearStatisticsForUserWithID(user.ID, DateTime.Now.Year, AbsenceManagementUtil.EndOfYear(DateTime.Now.Year), false, new DateTime(0), new DateTime(0));
            if(stat == null)
                return;

            ViewData["Info_userName"] = user.UserFullName;
            ViewData["Info_userOrgUnit"] = user.OrgUnit.Name;
            var region = user.DefaultHolidayDateList.DateListName;
            // A holiday list with a named parent is shown as "Parent (Child)", using the two list
            // names.
            if (user.DefaultHolidayDateList.Parent != null && !String.IsNullOrEmpty(user.DefaultHolidayDateList.Parent.DateListName))
            {
                region = user.DefaultHolidayDateList.Parent.DateListName + " (" + user.DefaultHolidayDateList.DateListName + ")";
            }
            ViewData["Info_userRegion"] = region;

            var weekDays = new List<WorkDay>();
            // The result holds entries for Monday through Sunday in order, with zero-time
            // placeholders for days off; an applicant with ID 0 gets an empty list.
            if (user.ID > 0)
            {
                var wdActive = user.WorkDays.ToList();
                AddTag(weekDays, wdActive, WorkWeekDay.Monday);
                AddTag(weekDays, wdActive, WorkWeekDay.Tuesday);
                AddTag(weekDays, wdActive, WorkWeekDay.Wednesday);
                AddTag(weekDays, wdActive, WorkWeekDay.Thursday);
                AddTag(weekDays, wdActive, WorkWeekDay.Friday);
                AddTag(weekDays, wdActive, WorkWeekDay.Saturday);
                AddTag(weekDays, wdActive, WorkWeekDay.Sunday);
            }

            ViewData["Info_Workdays"] = weekDays;

            // The "0.##" format prints at most two decimals and no trailing zeros, so 12.50
            // becomes "12.5" and 3 becomes "3", using the current culture's separator.
            ViewData["Info_leavePrevYear"] = stat.CarriedLeave.ToString("0.##");
            ViewData["Info_paidPrevYear"] = stat.LeavePaidBeforeExpiry.ToString("0.##");

            ViewData["Info_leaveCurYear"] = stat.AnnualLeave.ToString("0.##");
            ViewData["Info_extraLeave"] = stat.SpecialLeave.ToString("0.##");
            ViewData["Info_modLeave"] = stat.LeaveModifiersTotal.ToString("0.##");
            ViewData["Info_sumLeave"] = stat.LeaveEntitlement.ToString("0.##");
            ViewData["Info_leaveApproved"] = stat.LeaveSubtractionsApproved.ToString("0.##");
            ViewData["Info_leaveApplied"] = stat.LeaveSubtractionsRequested.ToString("0.##");
            ViewData["Info_leaveExpired"] = stat.ExpiredLeave.ToString("0.##");
            ViewData["Info_paidCurYear"] = stat.LeavePaidAfterExpiry.ToString("0.##");
            ViewData["Info_remainingLeave"] = stat.LeaveRemaining.ToString("0.##");

            var expiryDateString = "-";
            ViewData["Info_leaveExpirationAsDate"] = null;
            // Without an expiry date the panel shows "-" and the date entry stays null.
            if (stat.ExpiryDate != null)
            {
                expiryDateString = stat.ExpiryDate.Value.ToShortDateString();
                ViewData["Info_leaveExpirationAsDate"] = stat.ExpiryDate.Value;
            }

            ViewData["Info_leaveExpiration"] = expiryDateString;

            //
            // Load overtime.
            //
            var overtimeHrs = "-";
            // Overtime is shown only when the module is not "0"; otherwise the panel shows "-".
            if (mgr.GetGlobalParameter("OVERTIME_MODULE") != "0")
            {
                var startDate = new DateTime(DateTime.Now.Year, 1, 1);
                // The end is one minute before the next New Year, 31 December 23:59, the same
                // range used for the applicant.
                var endDate = new DateTime(DateTime.Now.Year + 1, 1, 1).AddMinutes(-1);
                var eEntries = mgr.GetOvertimeEntriesOfUser(user, startDate, endDate, true, true, true);
                // The previous year's carried hours are added to this year's total and rounded to
                // two decimals with midpoint away from zero, so a sum of 10.125 shows as 10.13.
                overtimeHrs = Math.Round(mgr.GetOverTimeLeaveOfPrevYearInHours(user, DateTime.Now.Year) + eEntries.TotalOvertimeInHours, 2, MidpointRounding.AwayFromZero).ToString();
            }

            ViewData["Info_overtimeInHours"] = overtimeHrs;

            //
            // Load the planning memo
            //
            var memo = LoadMemo(user);
            // An empty memo is turned into null, so the view only has to test for null.
            if (String.IsNullOrEmpty(memo))
                memo = null;

            ViewData["Info_vacationNotes"] = memo;

        }

        /// <summary>
        /// Adds every working entry of the given weekday with positive work time. If there is none,
        /// it adds a single WorkDay with 0 time, so each weekday appears at least once; a Monday
        /// with only zero-time entries gets one placeholder.
        /// </summary>
        private void AddTag(List<WorkDay> dayList, List<WorkDay> wdActive, WorkWeekDay day)
        {
            var query = wdActive.Where(d => d.WeekDay == day && d.WorkTime > 0);
            if (query.Count() > 0)
            {
                dayList.AddRange(query);
            }
            else
            {
                dayList.Add(new WorkDay(day, 0));
            }
        }

        /// <summary>
        /// Turns the applicant's memo into HTML for display. Only the text inside PUBLIC sections
        /// is kept, BR tags become line breaks, URL tags become links built by
        /// EntryController.BuildMemoLink, and every other character is HTML-encoded. Any exception,
        /// such as a null memo reaching Replace, makes the result null.
        /// </summary>
        private string LoadMemo(AbsenceUser user)
        {
            if (user == null)
                return null;

            string htmlCode = null;
            try
            {
                var mgr = (AbsenceManager)Session["_mgr"];
                var memoRes = user.Memo;
                if (String.IsNullOrEmpty(memoRes))
                    memoRes = mgr.GetUserMemo(user);

                // Real line breaks are removed, so only BR tags produce breaks in the output.
                memoRes = memoRes.Replace("\r\n", "");

                // Cut out only the PUBLIC entries
                var token = "<PUBLIC>";
                var endtag = "</PUBLIC>";
                // Each piece after a "<PUBLIC>" is cut before its "</PUBLIC>", and a piece without
                // that end tag becomes empty through Math.Max(-1, 0). For example,
                // "a<PUBLIC>b</PUBLIC>c" splits into "a" and "b</PUBLIC>c", which become "" and
                // "b".
                var memoList = memoRes.Split(new string[] { token }, StringSplitOptions.RemoveEmptyEntries).Select(str => str.Substring(0, Math.Max(str.IndexOf(endtag), 0))).ToList();
                if (memoList.Count <= 0)
                    return null;

                // Search for HTML like keywords and replace them, to make them displayable
                for (int i = 0; i < memoList.Count; i++)
                {
                    for (int j = 0; j < memoList[i].Length; j++)
                    {
                        if (memoList[i][j] == '<')
                        {
                            int firstBracket = memoList[i].IndexOf(">", j);
                            if (firstBracket != -1)
                            {
                                // The tag name lies between the brackets and has length
                                // firstBracket - j - 1; for "<br>" at j = 0, firstBracket is 3, so
                                // the length is 2 and the name is "BR".
                                string tag = memoList[i].Substring(j + 1, firstBracket - j + 1 - 2).ToUpperInvariant();
                                if (tag == "BR")
                                {
                                    // The BR tag becomes a CRLF, and the final Replace turns every
                                    // CRLF into "<br/>".
                                    memoList[i] = memoList[i].Substring(0, j) + "\r\n" + memoList[i].Substring(firstBracket + 1);
                                    continue;
                                }

                                //Closing brackets
                                var endTag = "</" + tag + ">";
                                // The closing tag is searched case-insensitively after the opening
                                // one; without it, the rest of the section from the '<' on is
                                // dropped, so "x<b>y" becomes "x".
                                int last = memoList[i].IndexOf(endTag, firstBracket, StringComparison.InvariantCultureIgnoreCase);
                                if (last == -1)
                                {
                                    memoList[i] = memoList[i].Substring(0, j);
                                    break;
                                }

                                if (tag == "URL")
                                {
                                    // The length last - firstBracket - 1 takes exactly the text
                                    // between the URL tags.
                                    string url = memoList[i].Substring(firstBracket + 1, last - 1 - (firstBracket + 1) + 1);
                                    string link = EntryController.BuildMemoLink(url);
                                    memoList[i] = memoList[i].Substring(0, j) + link + memoList[i].Substring(last + endTag.Length);
                                    // The generated link is inserted without encoding, and j moves
                                    // past it so its characters are not encoded by the next
                                    // iterations.
                                    j += link.Length - 1;
                                    continue;
                                }
                            }
                        }
                        // Everything else, other tags included, is shown as text.
                        string text = HttpUtility.HtmlEncode(memoList[i].Substring(j, 1));
                        memoList[i] = memoList[i].Substring(0, j) + text + memoList[i].Substring(j + 1);
                        // The index skips over the inserted entity, so "<" turning into "&lt;"
                        // advances j by 3 more; without this, the '&' would be encoded again on
                        // the next pass.
                        j += text.Length - 1;
                    }
                }
                // The sections are joined with CRLF, and then every CRLF, including the ones from
                // BR tags, is replaced by "<br/>".
                htmlCode = String.Join("\r\n", memoList).Replace("\r\n", "<br/>");
            }
            catch (Exception)
            { }
            return htmlCode;
        }

        /// <summary>
        /// Runs the check step of the form. It resets the session flags, builds the entry from
        /// TempData and validates it. If validation produced messages, it returns true and leaves
        /// the decision to the user through the buttons. If there were no messages and
        /// EvaluateWarningLevel allowed direct creation, it saves the entry at once through
        /// ApproveEntry.
        /// </summary>
        private bool ProofApplication()
        {
            // These flags are set again on every check, so the values from an earlier check never
            // reach ApproveEntry.
            Session["_exceeds"] = false;
            Session["_createEntry"] = false;

            var entry = new CalendarEntry();
            // CreateEntry also stores the type as LAST_CREATED_ENTRY_TYPE, even when the
            // validation below fails.
            entry = CreateEntry((AbsenceUser)Session["_absenceUser"]);

            if (entry == null)
                return false;

            if (!ValidateEntry(entry))
            {
                return false;
            }

            if (TempData["msg"] != null && ((string)TempData["msg"]).Length > 0)
                return true;

            //if TempData["msg"] has no length > no warning occurred, and the entry can be created without the user confirming

            if ((bool)Session["_createEntry"])
            {
                // The confirmation is written first, and ApproveEntry then appends the messages
                // from the save after it.
                TempData["msg"] = Resources.Resource.MESSAGE_EntryCreated + "<br/><br/>";    
                ApproveEntry();
            }

            return true;
        }

        /// <summary>
        /// Saves the entry built again from TempData. An entry with ID 0 is first stored as
        /// "CREATE", and the entry for the time-recording module is made only for the APPROVAL
        /// state. The entry then moves to the selected state, with the exceed flag from
        /// ValidateEntry and the custom field values. The result messages are appended without any
        /// level test.
        /// </summary>
        private void ApproveEntry()
        {
            var mgr = (AbsenceManager)Session["_mgr"];

            var entry = new CalendarEntry();
            entry = CreateEntry((AbsenceUser)Session["_absenceUser"]);
            var strResultInfo = "";

            if (entry.ID == 0)
            {
                // The ID returned by the create call is kept, so the state change below acts on
                // the stored entry.
                entry.ID = mgr.SetCalendarEntry(entry, "CREATE", false, ref strResultInfo, false, "", null, false);

                if (((string) TempData["entryState"]).Equals("APPROVAL"))
                    ZECreateEntry(entry, ref strResultInfo);
            }

            System.Threading.Thread.Sleep(250);

            var state = (string)TempData["entryState"];
            // With no state selected, the entry stays in the state given by the create call.
            if (!String.IsNullOrEmpty(state))
                entry.ID = mgr.SetCalendarEntry(entry, state, false, ref strResultInfo, (bool)Session["_exceeds"], "", BuildCustomFields(), false);

            // A null level only collects the messages into TempData["msg"]; the return value is
            // not used here.
            EvaluateWarningLevel(null);
        }

        /// <summary>
        /// Maps each user-defined field of the selected type to its value in TempData. Each key is
        /// a new CustomField with only the ID set, and fields without a value are left out.
        /// </summary>
        private Dictionary<CustomField, string> BuildCustomFields()
        {
            var mgr = (AbsenceManager)Session["_mgr"];
            var dict = new Dictionary<CustomField, string>();
            CustomField field;

            
            var type = mgr.GetCalendarEntryTypeByID(Convert.ToInt32((string)TempData["applicationType"]));
            var udf = mgr.GetUserDefinedFields(type);
            if (udf.Count > 0)
            {
                foreach (var cF in udf)
                {
                    field = new CustomField();
                    field.ID = cF.ID;
                    if (TempData[cF.ID + ""] != null)
                    {
                        dict.Add(field, TempData[cF.ID + ""].ToString());
                    }
                }
            }

            return dict;
        }

        /// <summary>
        /// Builds an unsaved CalendarEntry from the TempData values, then stores its type as the
        /// user's LAST_CREATED_ENTRY_TYPE. The check and approve steps both call it, so the entry
        /// is built again on every request.
        /// </summary>
        private CalendarEntry CreateEntry(AbsenceUser user)
        {
            var mgr = (AbsenceManager)Session["_mgr"];

            var entry = new CalendarEntry();
            entry.User = user;
            // null, "-1" and "" all mean no deputy.
            if (TempData["selectedDeputy"] != null && (string)TempData["selectedDeputy"] != "-1" && (string)TempData["selectedDeputy"] != "")
            {
                entry.Deputy = mgr.GetUser(Convert.ToUInt64((string)TempData["selectedDeputy"]), false, false, true, false);
            }

            entry.Type = mgr.GetCalendarEntryTypeByID(Convert.ToInt32((string)TempData["applicationType"]));
            entry.EntryDayTime = new CalendarEntryDayTime((string)TempData["entryPeriod"], "");
            entry.EntryStart = DateTime.Parse((string)TempData["dateStart"]);
            entry.EntryEnd = DateTime.Parse((string)TempData["dateEnd"]);

            if (entry.Type.IsOvertime)
            {
                entry.EntryDayTime = new CalendarEntryDayTime("ALL_DAY", "");
                entry.EntryStart = DateTime.Parse((string) TempData["dateOvertime"]);
                // The hours and minutes are added to midnight of the overtime date; a missing
                // value counts as 0.
                entry.EntryStart = entry.EntryStart.AddHours(Convert.ToInt32((string) TempData["startHour"])).AddMinutes(Convert.ToInt32((string) TempData["startMinute"]));
                entry.EntryEnd = DateTime.Parse((string) TempData["dateOvertime"]);
                entry.EntryEnd = entry.EntryEnd.AddHours(Convert.ToInt32((string) TempData["endHour"])).AddMinutes(Convert.ToInt32((string) TempData["endMinute"]));
                // The minutes are end minus start, so 08:30 to 17:15 gives 525, and an end before
                // the start gives a negative count.
                entry.OverTimeMinutes = (int) ((entry.EntryEnd - entry.EntryStart).TotalMinutes);
            }
            else if (entry.EntryStart != entry.EntryEnd)
            {
                if (TempData["startNachmittag"] != null && ((string) TempData["startNachmittag"]).Equals("on"))
                    entry.StartNachmittag = true;
                if (TempData["endeVormittag"] != null && ((string) TempData["endeVormittag"]).Equals("on"))
                    entry.EndVormittag = true;
            }

            // Only types of class FLEXI_CAPTION take the free caption text from the form.
            if (entry.Type.CalClass == "FLEXI_CAPTION")
            {
                entry.Caption = (string)TempData["flexText"];
            }

            entry.Comment = (string)TempData["infoText"];

            mgr.SetUserSettings(mgr.LoggedUser.ID, "LAST_CREATED_ENTRY_TYPE", entry.Type.ID.ToString());
            
            return entry;
        }

        /// <summary>
        /// Runs the checks on an entry in a fixed order. It tests the access rights first, which
        /// ends the check at once on failure. It then ORs the warning levels of the create rights,
        /// the exceeding, the collisions and the deputy collisions together. The combined level
        /// goes to EvaluateWarningLevel, and at the end comes the time-recording check for
        /// ZE_MOD_ABSENCE_DAYS types.
        /// </summary>
        private bool ValidateEntry(CalendarEntry entry)
        {
            var mgr = (AbsenceManager)Session["_mgr"];
            var users = new List<AbsenceUser>();
            users.Add(entry.User);
            string err = null;

            //
            // Test access rights
            //
            if (!mgr.CheckCalendarEntryAction(entry, (string)TempData["entryState"], false, ref err))
            {
                // The rights failure adds its own error text, and the method returns before the
                // action messages are read.
                TempData["msg"] += Resources.Resource.MESSAGE_ERROR + "<br/>" + Resources.Resource.MESSAGE_NoRightsForThisAction + "<br/>";
                return false;
            }
            var wLevel = mgr.TestEntryCreateRights(entry, entry.User, users);

            //
            // Check exceedings
            //
            var exceedsLevel = mgr.EntryExceeds(entry, entry.User);
            // Any non-zero exceed level is kept for ApproveEntry, which passes it to
            // SetCalendarEntry.
            Session["_exceeds"] = exceedsLevel != 0;
            // The levels are flags, so the OR keeps every condition that any check raised; a
            // single ENTRY_DENIED bit is enough to reject the entry later.
            wLevel |= exceedsLevel;

            //
            // Test for Collisions
            //
            var testList = mgr.TestForCollisions(entry, entry.User);
            wLevel |= testList.HighestWarnLevel;

            //
            // check for Deputy-Collisions
            //
            var depEntries = mgr.GetCalendarEntriesOfDeputies(users, entry.EntryStart, entry.EntryEnd, true, false, false);
            var depEntriesFilter = new CalendarEntryList();
            // Only entries for which the applicant is the deputy are passed to the
            // deputy-collision test.
            depEntriesFilter.AddRange(depEntries.Where(depEntry => depEntry.Deputy.ID == entry.User.ID));
            wLevel |= mgr.TestForDeputyCollisions(entry, entry.User, depEntriesFilter);


            //
            // Evaluate test
            //
            if (!EvaluateWarningLevel(wLevel))
                return false;

            //
            // check time recording entry
            //
            if (ZEIsActive())
            {
                if (entry.Type.CalClass.Equals("ZE_MOD_ABSENCE_DAYS"))
                {
                    var strError = "";
                    if (!CheckZEEintrag(ref strError, entry))
                    {
                        // This error replaces the collected messages instead of appending to them,
                        // so earlier warnings are no longer shown.
                        TempData["msg"] = strError;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Appends one line per message of the manager's last action to TempData["msg"] and stores
        /// the list in TempData["MessageList"] for the button logic in the POST action. For a null
        /// level it returns true. A level with ENTRY_DENIED returns false. APPROVAL_REQUIRED adds
        /// the confirm question, and any other level sets Session["_createEntry"] so the check step
        /// saves the entry directly.
        /// </summary>
        private bool EvaluateWarningLevel(EntryCreationWarningLevel? lvl)
        {
            var mgr = (AbsenceManager)Session["_mgr"];

            var msgList = new List<ActionMessageEX>();
            msgList = mgr.GetLastActionInfo();
            // The POST action reads this list for forbidden messages and warnings when it chooses
            // the buttons.
            TempData["MessageList"] = msgList;
            foreach (var message in msgList)
            {
                switch (message.ActionType)
                {
                    case AType.Error:
                        TempData["msg"] += Resources.Resource.MESSAGE_ERROR + "<br/> " + message.AssociatedUser.UserFullName + ": " + message.LongText + "<br/>";
                        break;
                    case AType.Warning:
                        TempData["msg"] += Resources.Resource.MESSAGE_WARNING + "<br/> " + message.AssociatedUser.UserFullName + ": " + message.LongText + "<br/>";
                        break;
                    case AType.Message:
                        TempData["msg"] += Resources.Resource.MESSAGE_MESSAGE + "<br/> " + message.AssociatedUser.UserFullName + ": " + message.LongText + "<br/>";
                        break;
                    case AType.Info:
                        TempData["msg"] += Resources.Resource.MESSAGE_INFO + "<br/> " + message.AssociatedUser.UserFullName + ": " + message.LongText + "<br/>";
                        break;
                    default:
                        // Message types other than the four handled above add no text.
                        Console.WriteLine("Default case");
                        break;
                }
            }

            if (lvl == null)
                return true;
            // The denied bit is tested before the approval bit, so a level carrying both returns
            // false without asking the question.
            if ((lvl & EntryCreationWarningLevel.ENTRY_DENIED) != 0)
                return false;
            if ((lvl & EntryCreationWarningLevel.APPROVAL_REQUIRED) != 0)
                TempData["msg"] += "<br/>" + Resources.Resource.MESSAGE_ApplyDespiteWarning + "?<br/>";
            else
                Session["_createEntry"] = true;

            return true;
        }
    }
}
