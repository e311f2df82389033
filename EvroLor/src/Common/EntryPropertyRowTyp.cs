/*
 * Declares an enum whose only value, HeadingRow, is 0 and the default.
 */
namespace Evrolor.Common
{
    public enum EntryPropertyRowTyp
    {
        HeadingRow
    }
}
