namespace UMLib
{
    using System;

    using EvroLor.AbsenceManagement;
    using EvroLor.Utils;
    using Evrolor.Zeiterfassung.Data;
    using Evrolor.Zeiterfassung.Data.Overtime;
    using Evrolor.Zeiterfassung.Logic;

    /// <summary>
    /// Verbindet Kalendereinträge des Abwesenheitsmanagements mit der Zeiterfassung (ZE).
    /// </summary>
    public static class EntryService
    {
        /// <summary>
        /// Der Überstundenantrag (Freizeitausgleich vom Guthaben) zu einem ZE-Abwesenheitseintrag:
        /// die Stunden sind die Arbeitstage des Eintrags mal der täglichen Arbeitszeit des Benutzers.
        /// Null, wenn die ZE aus ist oder der Eintrag kein ZE_MOD_ABSENCE_DAYS ist.
        /// </summary>
        public static UeberstundenAntrag GetUeberstundenEntry(CalendarEntry entry, bool zeActive, AbsenceManager mgr, ZEBusinessFacade facade, object unused)
        {
            if (!zeActive || !entry.Type.CalClass.Equals("ZE_MOD_ABSENCE_DAYS"))
                return null;

            // Ohne Arbeitstage des Benutzers wird mit dem voll geladenen Benutzer gerechnet.
            CalendarEntry calc = entry;
            if (entry.User.WorkDays.Count == 0)
            {
                calc = new CalendarEntry
                {
                    User = mgr.GetUserWithFullCalculationDetails(entry.User.ID, entry.EntryStart, entry.EntryEnd, true, false, false),
                    EntryDayTime = entry.EntryDayTime,
                    EntryStart = entry.EntryStart,
                    EntryEnd = entry.EntryEnd,
                    StartNachmittag = entry.StartNachmittag,
                    EndVormittag = entry.EndVormittag
                };
            }
            double stunden = 0;
            for (DateTime day = entry.EntryStart.Date; day <= entry.EntryEnd.Date; day = day.AddDays(1))
                stunden += calc.GetDayValue(day) * calc.User.GetWorkTime(day);

            bool eintaegig = entry.EntryStart.Date == entry.EntryEnd.Date;
            EventTimeTypes tageszeit = EventTimeTypes.AllDay;
            if (entry.EntryDayTime.ID == "MORNING" || (eintaegig && entry.EndVormittag))
                tageszeit = EventTimeTypes.MorningEntry;
            else if (entry.EntryDayTime.ID == "AFTERNOON" || (eintaegig && entry.StartNachmittag))
                tageszeit = EventTimeTypes.AfternoonEntry;

            return new UeberstundenAntrag
            {
                MitarbeiterId = entry.User.ID,
                MitarbeiterAngemeldetId = mgr.LoggedUser.ID,
                Datum = entry.EntryStart.Date,
                KontoTyp = UeberstundenkontoTyp.Guthaben,
                EntnahmeArt = UberstundenEintragArt.Abfeiern,
                Stunden = TimeSpan.FromHours(stunden),
                Kommentar = entry.Comment,
                Tageszeit = tageszeit,
                CalendarEntryId = entry.ID
            };
        }
    }
}
