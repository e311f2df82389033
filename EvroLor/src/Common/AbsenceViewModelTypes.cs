using EvroLor.Utils;

namespace Evrolor.Common
{
    public class CalendarDateVM : CalendarDate
    {
    }

    public class UserAttributePredefinedValueVM : EvroLor.UserManagement.UserAttributePredefinedValue
    {
    }

    /// <summary>
    /// Der Status eines Eintrags als ID seiner letzten Änderung (z.B. APPLICATION).
    /// </summary>
    public class CalendarEntryActualStatus
    {
        public string StringId { get; set; }
    }

    public enum Predifined
    {
        YesPredifined,
        NoPredifined
    }

    public enum NodeTypeSkill
    {
        Root,
        SkillCategory,
        Skill
    }
}
