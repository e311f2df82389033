/*
 * Declares three left header kinds; ABTEILUNG is 0, the default, DATELIST 2.
 */
namespace Evrolor.Common
{
    public enum LeftHeaderTyp
    {
        ABTEILUNG,
        MITARBEITER,
        DATELIST
    }
}
