namespace Evrolor.Common.Core.Zeiterfassung.Interfaces
{
    using System;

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
}
