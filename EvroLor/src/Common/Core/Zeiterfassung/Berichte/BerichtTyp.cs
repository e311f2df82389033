/*
 * Declares an enum with no named values, so only default 0 exists.
 */
namespace Evrolor.Common.Core.Zeiterfassung.Berichte
{
    public enum BerichtTyp
    {
    }
}
