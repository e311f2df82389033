namespace Evrolor.Zeiterfassung.Data.Overtime
{
    /// <summary>
    /// How overtime is withdrawn: taken as time off or paid out.
    /// </summary>
    public enum UberstundenEintragArt
    {
        Abfeiern,
        Auszahlen
    }

    public enum UeberstundenkontoTyp
    {
        Standard,
        Sonderkonto,
        Guthaben,
        Auszahlung
    }

    public enum UebertragSpeicherbarStatusFehler
    {
    }
}
