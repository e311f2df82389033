namespace Evrolor.Common.Core
{
    /// <summary>
    /// A shift shown in a SchichtZelle.
    /// </summary>
    public class Schicht
    {
    }

    public enum SchichtStatus
    {
        Undefiniert
    }
}
