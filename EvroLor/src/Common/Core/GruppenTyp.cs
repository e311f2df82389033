namespace Evrolor.Common.Core
{
    public enum GruppenTyp
    {
        LIVE,
        MITARBEITER
    }

    /// <summary>
    /// A member of a Gruppe, as shown in a SchichtZelle.
    /// </summary>
    public class GruppenMitarbeiter
    {
    }
}
