using System;

namespace Evrolor.Zeiterfassung.Data.Interfaces
{
    /// <summary>
    /// An object that can be linked to with an aze://local/object/... Uri.
    /// </summary>
    public interface IHyperlinkObject
    {
        Uri GetBaseUri();
    }

    public enum HyperlinkAction
    {
    }

    /// <summary>
    /// A request that is decided on, such as a TimeTableAction.
    /// </summary>
    public interface IAction
    {
    }
}
