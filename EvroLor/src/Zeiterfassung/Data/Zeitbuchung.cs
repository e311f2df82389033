/*
 * Holds three data shapes for time tracking. Zeitbuchung is a stored booking whose duration is
 * recomputed from its start and end. ZeitbuchungTag is a display row of preformatted strings, used
 * for both day rows and week sums, and its Details property merges the absence and presence texts.
 * ZeiterfassungZeitstempel is a single stamp carrying correction data, and whether it has been
 * corrected is derived from KorrigiertVon.
 */
using System;
using System.Linq;
using System.Text;

namespace Evrolor.Zeiterfassung.Data
{
    /// <summary>
    /// The zeittyp object and zeittypId are independent properties, as are von and vonId, and bis
    /// and bisId. Whoever fills the booking must keep each pair consistent.
    /// </summary>
    public class Zeitbuchung
    {
        public ulong id { get; set; }
        public DateTimeOffset von { get; set; }
        public ulong vonId { get; set; }
        public DateTimeOffset bis { get; set; }
        public ulong bisId { get; set; }
        public ZeitTyp zeittyp { get; set; }
        public int zeittypId { get; set; }
        public int projektId { get; set; }
        // Projektname
        public string projekt { get; set; }
        public ulong kundeId { get; set; }
        public ulong mitarbeiterId { get; set; }
        // Mitarbeitername
        public string mitarbeiter { get; set; }
        public string kommentar { get; set; }
        public ulong wawiIdArtikel { get; set; }
        public ulong wawiIdKunde { get; set; }
        public bool abgerechnet { get; set; }
        public bool exportiert { get; set; }
        public bool geloescht { get; set; }
        public bool AutoWorktime { get; set; }
        public bool korrekturbuchung { get; set; }
        public string kommentarKorrekturbuchung { get; set; }
        public bool wochenende { get; set; }
        public bool feiertag { get; set; }

        // wird berechnet
        public TimeSpan dauer
        {
            // Recomputed on every read as bis minus von, so it follows later edits. DateTimeOffset
            // subtraction compares instants, so differing offsets are accounted for, and a bis
            // before von gives a negative span. For example, 08:00 to 12:30 gives 4:30.
            get
            {
                _dauer = bis.Subtract(von);
                return _dauer;
            }
        }

        public User ersteller { get; set; }
        public DateTime erstellung { get; set; }
        public User aenderer { get; set; }
        public DateTime aenderung { get; set; }

        private TimeSpan _dauer;
        private TimeSpan _pausendauerIncl;
        /// <summary>
        /// Reads zeittyp.Abwesenheit, so zeittyp must be non-null. zeittypId is not consulted.
        /// </summary>
        public bool IsPause { get { return zeittyp.Abwesenheit; } }
    }

    /// <summary>
    /// Row model in which every value is preformatted text. The same type serves day rows and
    /// week-sum rows, and a week-sum row is marked by IsWochensumme.
    /// </summary>
    public class ZeitbuchungTag
    {
        public ZeitbuchungTag() { }

        /// <summary>
        /// IsMinusTagessaldo is the only optional argument. KorrekturKommentar and
        /// IsMinusWochensaldo are not parameters, so they must be set after construction.
        /// </summary>
        public ZeitbuchungTag(string Tag, string Von, string Bis,
            string Dauer, bool IsPause, bool IsKorrektur, string Kommentar, string Soll, string Tagesarbeitszeit, string Tagessaldo,
            string AutomPausenabzug, bool IsWochenende, bool IsFeiertag, bool IsAnwesenheit, string Anwesenheit,
            bool IsAbwesenheit, string Abwesenheit, bool IsWochensumme, int KW, string Wochensumme, 
            string WochenSoll, string WochenDiff, bool IsMinusTagessaldo = false)
        {
            this.Tag = Tag;
            this.Von = Von;
            this.Bis = Bis;
            this.Dauer = Dauer;
            this.IsPause = IsPause;
            this.IsKorrektur = IsKorrektur;
            this.Kommentar = Kommentar;
            this.Soll = Soll;
            this.Tagesarbeitszeit = Tagesarbeitszeit;
            this.Tagessaldo = Tagessaldo;
            this.AutomPausenabzug = AutomPausenabzug;
            this.IsWochenende = IsWochenende;
            this.IsFeiertag = IsFeiertag;
            this.IsAnwesenheit = IsAnwesenheit;
            this.Anwesenheit = Anwesenheit;
            this.IsAbwesenheit = IsAbwesenheit;
            this.Abwesenheit = Abwesenheit;
            this.IsMinusTagessaldo = IsMinusTagessaldo;

            // Wochensumme
            this.IsWochensumme = IsWochensumme;
            // The calendar week is stored as text, so 7 becomes "7".
            this.KW = KW.ToString();

            this.Wochensumme = Wochensumme;
            this.WochenSoll = WochenSoll;
            this.WochenDiff = WochenDiff;
        }

        public string Tag { get; set; }

        public string Von { get; set; }

        public string Bis { get; set; }
        public string Dauer { get; set; }

        public bool IsPause { get; set; }

        public bool IsKorrektur { get; set; }

        public string Kommentar { get; set; }

        public string KorrekturKommentar { get; set; }

        public string Soll { get; set; }

        public string AutomPausenabzug { get; set; }
 
        public string Tagesarbeitszeit { get; set; }

        public string Tagessaldo { get; set; }

        public bool IsMinusTagessaldo { get; set; }

        public bool IsWochenende { get; set; }

        public bool IsFeiertag { get; set; }

        public bool IsAnwesenheit { get; set; }

        public string Anwesenheit { get; set; }

        public bool IsAbwesenheit { get; set; }

        public string Abwesenheit { get; set; }

        /// <summary>
        /// Merges the two texts for display. With Abwesenheit present, holidays show only
        /// Anwesenheit, weekends drop Abwesenheit, and other days join both with ", " (for example,
        /// "X" and "Y" give "X, Y"). Without Abwesenheit, only Anwesenheit is shown. Abwesenheit
        /// must be non-null because its Length is read first.
        /// </summary>
        public string Details
        {
            get
            {
                StringBuilder buf = new StringBuilder();
                if (Abwesenheit.Length > 0)
                {
                    if (IsFeiertag)
                    {
                        buf.Append(Anwesenheit);
                    }
                    else
                    {
                        if (!IsWochenende)
                        {
                            buf.Append(Abwesenheit);
                        }
                        if (Anwesenheit.Length > 0)
                        {
                            if (!IsWochenende)
                            {
                                buf.Append(", ");
                            }
                            buf.Append(Anwesenheit);
                        }
                    }
                }
                else
                {
                    if (Anwesenheit.Length > 0)
                    {
                        buf.Append(Anwesenheit);
                    }
                }
                return buf.ToString();
            }
        }

        public bool IsWochensumme { get; set; }

        public string KW { get; set; }

        public string Wochensumme { get; set; }

        public string WochenSoll { get; set; }

        public string WochenDiff { get; set; }

        // Auf eine negative Woche hinweisen
        public bool IsMinusWochensaldo { get; set; }
    }

    /// <summary>
    /// A single time stamp. IstStart tells a start stamp from an end stamp, and the correction
    /// fields sit alongside it.
    /// </summary>
    public class ZeiterfassungZeitstempel 
    {
        public long Id { get; set; }

        public ulong UserId { get; set; }

        public ulong KundeId { get; set; }

        public int ProjektId { get; set; }

        public int TimeTableTypeId { get; set; }


        /// <summary>
        /// Projekt and ProjektId are separate properties, and nothing here keeps them in sync.
        /// </summary>
        public TimeTableProject Projekt { get; set; }
   
        public DateTimeOffset TimeStamp { get; set; }

        public bool IstStart { get; set; }

        /// <summary>
        /// Derived from KorrigiertVon: 0 means uncorrected, and any nonzero ID marks the stamp as
        /// corrected.
        /// </summary>
        public bool IstKorrigiert
        {
            get { return KorrigiertVon != 0; }
        }

        public ulong KorrigiertVon { get; set; }

        public DateTimeOffset KorrekturDatum { get; set; }

        // Kommentar vom Mitarbeiter
        public string Kommentar { get; set; }
        
        // Kommentar zur Korrekturanfrage vom Vorgesetzten
        public string KorrekturKommentar { get; set; }

        public TimeTableActionStates? KorrekturStatus { get; set; }

        // Ersteller der Korrekturanfrage
        public string KorrekturMitarbeiter { get; set; }
        
        public bool AutoWorktime { get; set; }
    }

}
