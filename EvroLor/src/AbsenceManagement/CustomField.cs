using System;

namespace EvroLor.AbsenceManagement
{
    /// <summary>
    /// Ein benutzerdefiniertes Feld einer Eintragsart; UDFClass ist NUMERIC, TEXT oder LISTVALUE.
    /// ListOfValues hält die Werte einer Liste, einer je Zeile.
    /// </summary>
    [Serializable]
    public class CustomField
    {
        public int ID { get; set; }
        public int CalendarEntryTypeID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string UDFClass { get; set; }
        public bool IsMandatory { get; set; }
        public string ListOfValues { get; set; } = string.Empty;
    }
}
