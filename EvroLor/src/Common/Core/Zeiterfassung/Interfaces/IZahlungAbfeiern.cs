namespace Evrolor.Common.Core.Zeiterfassung.Interfaces
{
    /// <summary>
    /// An overtime entry that is paid out or taken as time off.
    /// </summary>
    public interface IZahlungAbfeiern
    {
    }
}
