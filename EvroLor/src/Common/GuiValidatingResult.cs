using System;

namespace Evrolor.Common
{
    /// <summary>
    /// A failed input check: the message, the caption to show, and the control to focus with its
    /// type.
    /// </summary>
    public class GuiValidatingResult
    {
        public string msg;
        public string targetName;
        public Type targetType;
        public object focusTarget;
    }
}
