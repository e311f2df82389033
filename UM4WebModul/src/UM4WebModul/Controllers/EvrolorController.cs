using System;
using System.Reflection;
using System.Web.Mvc;
using EvroLor.AbsenceManagement;
using EvroLor.Utils;
using Evrolor.Zeiterfassung.Data.Overtime;
using Evrolor.Zeiterfassung.Logic;
using log4net;

namespace UM4WebModul.Controllers
{
    /// <summary>
    /// Base of the site's controllers: the session's absence manager and the link to the time
    /// recording (ZE) for overtime absence days.
    /// </summary>
    public class EvrolorController : Controller
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ZEBusinessFacade zeBusinessFacade;

        /// <summary>
        /// The absence manager of the session, put there by Session_Start; null when the database
        /// could not be reached.
        /// </summary>
        protected AbsenceManager mgr
        {
            get { return (AbsenceManager)Session["_mgr"]; }
        }

        /// <summary>
        /// The time recording's facade, on the same database as the manager.
        /// </summary>
        protected ZEBusinessFacade ZEBusinessFacade
        {
            get
            {
                if (zeBusinessFacade == null)
                    zeBusinessFacade = new ZEBusinessFacade(MvcApplication.ConnectionString);
                return zeBusinessFacade;
            }
        }

        /// <summary>
        /// True when the time recording module is switched on (global parameter ZE_MODULE = 1).
        /// </summary>
        protected bool ZEIsActive()
        {
            return mgr.GetGlobalParameter("ZE_MODULE") == "1";
        }

        /// <summary>
        /// A ZE absence day may only be stored while none of its months is closed, neither for the
        /// credit account nor for the payout account. Otherwise false, with the reason in strError.
        /// </summary>
        protected bool CheckZEEintrag(ref string strError, CalendarEntry entry)
        {
            var monat = new DateTime(entry.EntryStart.Year, entry.EntryStart.Month, 1);
            while (monat <= entry.EntryEnd)
            {
                var accGuthaben = new UeberstundenStandDesMitarbeiters { KontoTyp = UeberstundenkontoTyp.Guthaben, MitarbeiterId = (long)entry.User.ID, Monat = monat };
                var accAuszahlung = new UeberstundenStandDesMitarbeiters { KontoTyp = UeberstundenkontoTyp.Auszahlung, MitarbeiterId = (long)entry.User.ID, Monat = monat };
                if (ZEBusinessFacade.IsMonatAbgeschlossen(accGuthaben) || ZEBusinessFacade.IsMonatAbgeschlossen(accAuszahlung))
                {
                    var dt = monat.ToString("MMMM yyyy");
                    strError = "Kein Eintrag möglich - Monat (" + dt + ") bereits abgeschlossen / Entry not possible - Month (" + dt + ") has already been closed";
                    Log.Debug(strError);
                    return false;
                }
                monat = monat.AddMonths(1);
            }
            return true;
        }

        /// <summary>
        /// Stores the overtime withdrawal of a ZE absence day that was created approved. Other
        /// entries, or a switched-off ZE module, leave the time recording untouched.
        /// </summary>
        protected bool ZECreateEntry(CalendarEntry entry, ref string strResultInfo)
        {
            if (entry == null || entry.ID == 0 || !ZEIsActive() || !entry.Type.CalClass.Equals("ZE_MOD_ABSENCE_DAYS"))
                return false;

            var antrag = UMLib.EntryService.GetUeberstundenEntry(entry, ZEIsActive(), mgr, ZEBusinessFacade, null);
            if (antrag == null)
                return false;
            try
            {
                ZEBusinessFacade.UeberstundenAntragSpeichern(antrag, true);
            }
            catch (Exception e)
            {
                Log.Debug(e.Message);
                strResultInfo += e.Message;
                return false;
            }
            return true;
        }
    }
}
