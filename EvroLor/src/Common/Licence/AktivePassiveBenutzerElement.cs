/*
 * Carries a user's full name and organisational unit for display.
 */
namespace Evrolor.Common.Licence
{
    public class AktivePassiveBenutzerElement
    {
        public string FullName { get; set; }
        public string OrgUnit { get; set; }
    }
}
