/*
 * Plain property bags for overtime data. They hold a request, enum-to-label lookup entries,
 * amounts paid out and taken per account, a month's computed figures, an employee's stored balance
 * and the result of a save check. None of them contains logic, so every value is supplied and
 * interpreted by the code that fills them.
 */
using System;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data.Overtime
{
    /// <summary>
    /// MitarbeiterId and MitarbeiterAngemeldetId are separate unsigned IDs. Stunden and
    /// TempKontostand are TimeSpans. CalendarEntryId is nullable, so a request can exist without a
    /// calendar link.
    /// </summary>
    public class UeberstundenAntrag
    {
        public ulong MitarbeiterId { get; set; }
        public ulong MitarbeiterAngemeldetId { get; set; }
        public DateTime Datum { get; set; }
        public UeberstundenkontoTyp KontoTyp { get; set; }
        public TimeSpan TempKontostand { get; set; }
        public UberstundenEintragArt EntnahmeArt { get; set; }
        public TimeSpan Stunden { get; set; }
        public string Kommentar { get; set; }
        public EventTimeTypes Tageszeit { get; set; }
        public UInt64? CalendarEntryId { get; set; }
    }

    /// <summary>
    /// Pairs an entry type with its display string. The constructor sets both, and both remain
    /// settable afterwards.
    /// </summary>
    public class UeberstundenArtEintrag
    {
        public UeberstundenArtEintrag(UberstundenEintragArt art, string bezeichnung)
        {
            Art = art;
            Bezeichnung = bezeichnung;
        }
        public UberstundenEintragArt Art { get; set; }
        public string Bezeichnung { get; set; }
    }

    /// <summary>
    /// Six TimeSpan totals: one paid out and one taken for each of the Arbeitszeit, Standardkonto
    /// and Sonderkonto accounts.
    /// </summary>
    public class UeberstundenEntnommen
    {
        public TimeSpan AusbezahltArbeitszeit { get; set; }
        public TimeSpan GenommenArbeitszeit { get; set; }
        public TimeSpan AusgezahltStandardkonto { get; set; }
        public TimeSpan GenommenStandardkonto { get; set; }
        public TimeSpan AusgezahltSonderkonto { get; set; }
        public TimeSpan GenommenSonderkonto { get; set; }
    }

    /// <summary>
    /// Pairs an account type with its display string. The constructor sets both, and both remain
    /// settable afterwards.
    /// </summary>
    public class UeberstundenkontoTypEintrag
    {
        public UeberstundenkontoTypEintrag(UeberstundenkontoTyp typ, string bezeichnung)
        {
            Typ = typ;
            Bezeichnung = bezeichnung;
        }
        public UeberstundenkontoTyp Typ { get; set; }
        public string Bezeichnung { get; set; }
    }

    /// <summary>
    /// Month figures are held as doubles rather than TimeSpan, so the unit depends on whoever fills
    /// them. Nothing here is derived, and each bool records whether the step beside it applied.
    /// </summary>
    public class UeberstundenMonatswerte
    {
        public double UeAusgezahltArbeitszeit { get; set; }

        public double UeGenommenArbeitszeit { get; set; }

        public double UeEntnommenArbeitszeit { get; set; }

        public double UeAusgezahltStandardkonto { get; set; }

        public double UeGenommenStandardkonto { get; set; }

        public double UeEntnommenStandardkonto { get; set; }

        public double UeAusgezahltSonderkonto { get; set; }

        public double UeGenommenSonderkonto { get; set; }

        public double UeEntnommenSonderkonto { get; set; }

        public double MonatSollIstDiff { get; set; }

        public double EinstellungMonatVerfall { get; set; }

        public bool IstVerfallen { get; set; }

        public double Verfallen { get; set; }

        public double NachVerfall { get; set; }

        public double EinstellungMonatKappung { get; set; }

        public bool IstGekappt { get; set; }

        public double Gekappt { get; set; }

        public double NachKappung { get; set; }

        public bool IstEntnommen { get; set; }

        public double NachEntnahme { get; set; }

        public double StandardkontoVormonat { get; set; }

        public double SonderkontoVormonat { get; set; }

        public double StandardkontoNachEntnahme { get; set; }

        public double StandardkontoUeberlauf { get; set; }

        public double StandardkontoNachArbeitszeitVerrechnung { get; set; }

        public double EinstellungMaxStandardkonto { get; set; }

        public bool IstStandardkontoMaxKappung { get; set; }

        public double StandardkontoNachKappung { get; set; }

        public double StandardkontoAktuell { get; set; }

        public double SonderkontoAktuell { get; set; }
    }

	/// <summary>
	/// Uses a signed Int64 for MitarbeiterId and a Decimal for the balance, unlike the ulong IDs
	/// and TimeSpan or double values elsewhere in these types. Mixing them therefore requires
	/// explicit conversions.
	/// </summary>
	public class UeberstundenStandDesMitarbeiters
	{
		public Int64 MitarbeiterId { get; set; }
		public DateTime Monat { get; set; }
		public Decimal UeberstundenStand { get; set; }
        public UeberstundenkontoTyp KontoTyp { get; set; }
        public Int32 BerechnungsverfahrenAutopausen { get; set; }
        public String Kommentar { get; set; }
	}

	/// <summary>
	/// A success flag plus an error value. Fehler keeps the enum's zero value unless it is set
	/// explicitly.
	/// </summary>
	public class UebertragSpeicherbarStatus
	{
		public Boolean Erfolgreich { get; set; }
		public UebertragSpeicherbarStatusFehler Fehler { get; set; }

	}

}
