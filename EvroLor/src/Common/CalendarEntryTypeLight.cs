/*
 * Describes a calendar entry type with an id, absence name, short name, class label and display
 * colours. Every constructor sets IsAbsence to true. Only the three-argument constructor creates a
 * ClassLabel, so it is otherwise null, and CalClass keeps its default unless the one-string
 * constructor replaces it.
 */
using EvroLor.Utils;
using System.Windows.Media;

namespace Evrolor.Common
{
    public class CalendarEntryTypeLight
    {
        public int Id { get; set; } = 0;
        public bool IsAbsence { get; set; }
        public CalendarEntryClass ClassLabel { get; set; } = null;
        public string AbsName { get; set; } = string.Empty;
        public string ShortName { get; set; } = string.Empty;
        public Color ForeColor { get; set; } = Colors.Black;
        public Color BackColor { get; set; } = Colors.LightGreen;

        public string CalClass { get; set; } = "LEAVESUB_ABSENCE";

        public CalendarEntryTypeLight()
        {
            IsAbsence = true;
        }

        public CalendarEntryTypeLight(string calClass)
        {
            CalClass = calClass;
            IsAbsence = true;
        }

        public CalendarEntryTypeLight(int id, string absName, string classLabel)
        {
            Id = id;
            ClassLabel = new CalendarEntryClass(classLabel);
            AbsName = absName;
            IsAbsence = true;
        }
    }
}
