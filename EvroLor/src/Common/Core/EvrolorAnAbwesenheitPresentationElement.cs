using System;

namespace Evrolor.Common.Core
{
    /// <summary>
    /// Class, die die Anzeigeeigenschaften des eigentlichen Objektes enthält.
    /// V.a. im Bereich Verwaltung (Datafilter)
    /// </summary>
    public class EvrolorAnAbwesenheitPresentationElement
    {
        public string Caption { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
        public object That { get; set; }
        public object InnerObject { get; set; }
        public bool IsStandardAttribute { get; set; } = false;
        public bool IsCustomAttribute { get; set; } = false;
        public bool IsAnwAbwType { get; set; } = false;
        public bool IsSelected { get; set; }
    }
}
