namespace EvroLor.Utils
{
    /// <summary>
    /// Category of a log entry (Protokoll).
    /// </summary>
    public enum LogKategorie
    {
        Alle
    }
}
