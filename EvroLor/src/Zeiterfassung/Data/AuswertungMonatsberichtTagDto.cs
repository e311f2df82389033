/*
 * Holds one day of a monthly evaluation: its date and day number, flags for planned time, holiday,
 * presence and absence, the day's bookings and detail lists, and daily and weekly durations. Every
 * duration starts at zero except the automatic break deduction, which starts as null, and none of
 * them is computed here. The derived getters build display text from the detail lists, give the
 * week number and tell whether the day ends a week, all under the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evrolor.Common;
using System.Globalization;
using Evrolor.Common.Core;

namespace Evrolor.Zeiterfassung.Data
{
    public class AuswertungMonatsberichtTagDto
    {

        public DateTime tagesdatum;
        public TimeSpan Wochensumme = new TimeSpan(0);
        public TimeSpan WochenSoll = new TimeSpan(0);
        public TimeSpan WochenDiff = new TimeSpan(0);

        private TimeSpan _reineTagesarbeitszeit = new TimeSpan(0);
        private TimeSpan _tagesarbeitszeit = new TimeSpan(0);
        private TimeSpan _sollTagesarbeitszeit = new TimeSpan(0);
        private TimeSpan _diffTagesarbeitszeit = new TimeSpan(0);
        private TimeSpan _reinePausenzeit = new TimeSpan(0);
        private TimeSpan _abwesenheitszeit = new TimeSpan(0);
        private TimeSpan _ruestzeit = new TimeSpan(0);
        private TimeSpan? _dauerAutomatischerPausenabzug = null;
        
        public int tag = 0;
        public bool keineArbeitszeitGeplant = false;
        public bool feiertag = false;
        public bool anwesenheit = false;
        public bool abwesenheit = false;

        /// <summary>
        /// The lists start empty so that the detail getters can read Count directly; setting one to
        /// null makes those getters throw.
        /// </summary>
        public List<Zeitbuchung> zeitbuchungen = new List<Zeitbuchung>();
        public List<AbwesenheitDetail> abwesenheitDetails = new List<AbwesenheitDetail>();
        public List<AnwesenheitDetail> anwesenheitDetails = new List<AnwesenheitDetail>();

        /// <summary>
        /// Compares tagesdatum with the last day of its week under the current culture, so the
        /// result can change with the culture and also depends on tagesdatum's time part.
        /// </summary>
        public bool IsWochensumme
        {
            get {
                DateTime lastDayOfWeek = DateTimeUtil.GetLastDayOfWeek(tagesdatum, CultureInfo.CurrentCulture);

                return lastDayOfWeek == tagesdatum;
            }
        }

        /// <summary>
        /// This flag is only stored and is independent of IsWochensumme.
        /// </summary>
        public bool WeekRow { get; set; }

        /// <summary>
        /// Uses the current culture's calendar, week rule and first day of week, so the same date
        /// can get different numbers under different cultures.
        /// </summary>
        public int KW
        {
            get
            {
                System.Globalization.DateTimeFormatInfo dfi = System.Globalization.DateTimeFormatInfo.CurrentInfo;
                System.Globalization.Calendar cal = dfi.Calendar;
                return cal.GetWeekOfYear(tagesdatum, dfi.CalendarWeekRule, dfi.FirstDayOfWeek);
            }
        }

        /// <summary>
        /// One entry gives its bezeichnung, and two are joined by a comma without a space. The
        /// first character is then upper-cased with the current culture, so "urlaub" and "krank"
        /// give "Urlaub,krank".
        /// </summary>
        public string abwesenheitsdetailsKummuliert
        {
            get
            {
                StringBuilder anmerkung = new StringBuilder();
                if (abwesenheitDetails.Count == 0)
                {
                }
                else if (abwesenheitDetails.Count == 1)
                {
                    anmerkung.Append(abwesenheitDetails[0].bezeichnung);
                }
                else if (abwesenheitDetails.Count == 2)
                {
                    anmerkung.Append(abwesenheitDetails[0].bezeichnung);
                    anmerkung.Append(",");
                    anmerkung.Append(abwesenheitDetails[1].bezeichnung);
                }

                string retVal = anmerkung.ToString();
                if (retVal.Length > 0) {
                    retVal = retVal.Substring(0, 1).ToUpper() + retVal.Substring(1);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Builds its text from anwesenheitDetails by the same rules as
        /// abwesenheitsdetailsKummuliert.
        /// </summary>
        public string anwesenheitsdetailsKummuliert
        {
            get
            {
                StringBuilder anmerkung = new StringBuilder();
                if (anwesenheitDetails.Count == 0)
                {
                }
                else if (anwesenheitDetails.Count == 1)
                {
                    anmerkung.Append(anwesenheitDetails[0].bezeichnung);
                }
                else if (anwesenheitDetails.Count == 2)
                {
                    anmerkung.Append(anwesenheitDetails[0].bezeichnung);
                    anmerkung.Append(",");
                    anmerkung.Append(anwesenheitDetails[1].bezeichnung);
                }

                string retVal = anmerkung.ToString();
                if (retVal.Length > 0)
                {
                    retVal = retVal.Substring(0, 1).ToUpper() + retVal.Substring(1);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Puts the absence text first and joins it to the presence text with ", ". If only one is
        /// non-empty, that one is returned alone, and two empty texts give "". Each of the two
        /// getters is called up to twice, rebuilding its text each time.
        /// </summary>
        public string DetailsKummuliert
        {
            get
            {
                StringBuilder retVal = new StringBuilder();

                if (abwesenheitsdetailsKummuliert.Length > 0) {
                    retVal.Append(abwesenheitsdetailsKummuliert);

                    if (anwesenheitsdetailsKummuliert.Length > 0)
                    {
                        retVal.Append(", ");
                        retVal.Append(anwesenheitsdetailsKummuliert);    
                    }
                }
                else
                {
                    if (anwesenheitsdetailsKummuliert.Length > 0)
                    {
                        retVal.Append(anwesenheitsdetailsKummuliert);
                    }
                }

                return retVal.ToString();
            }
        }

        public TimeSpan SollTagesarbeitszeit
        {
            get{
                return _sollTagesarbeitszeit;
            }
            set{
                _sollTagesarbeitszeit = value;
            }
        }

        public TimeSpan DiffTagesarbeitszeit
        {
            get
            {
                return _diffTagesarbeitszeit;
            }
            set
            {
                _diffTagesarbeitszeit = value;
            }
        }

        public TimeSpan Ruestzeit
        {
            get
            {
                return _ruestzeit;
            }
            set
            {
                _ruestzeit = value;
            }
        }

        /// <summary>
        /// Unlike the other durations this starts as null, so a null value means no deduction was
        /// assigned, as opposed to a zero one.
        /// </summary>
        public TimeSpan? DauerAutomatischerPausenabzug
        {
            get
            {
                return _dauerAutomatischerPausenabzug;
            }
            set
            {
                _dauerAutomatischerPausenabzug = value;
            }
        }

        public TimeSpan Abwesenheitszeit
        {
            get
            {
                return _abwesenheitszeit;
            }
            set
            {
                _abwesenheitszeit = value;
            }
        }

        public TimeSpan Tagesarbeitszeit
        {
            get
            {
                return _tagesarbeitszeit;
            }
            set
            {
                _tagesarbeitszeit = value;
            }
        }

        public TimeSpan ReineTagesarbeitszeit
        {
            get
            {
                return _reineTagesarbeitszeit;
            }
            set
            {
                _reineTagesarbeitszeit = value;
            }
        }

        public TimeSpan ReinePausenzeit
        {
            get
            {
                return _reinePausenzeit;
            }
            set
            {
                _reinePausenzeit = value;
            }
        }
    }
}
