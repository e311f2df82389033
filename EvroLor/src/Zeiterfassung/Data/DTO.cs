using System;

namespace Evrolor.Zeiterfassung.Data
{
    /// <summary>
    /// Base of the data transfer objects.
    /// </summary>
    [Serializable]
    public abstract class DTO
    {
    }
}
