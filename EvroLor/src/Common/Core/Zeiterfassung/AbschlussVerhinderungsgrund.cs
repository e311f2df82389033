namespace Evrolor.Common.Core.Zeiterfassung
{
    /// <summary>
    /// Why a month cannot be closed; Keiner when nothing prevents it.
    /// </summary>
    public enum AbschlussVerhinderungsgrund
    {
        Keiner
    }
}
