using EvroLor.Utils;
using Evrolor.Zeiterfassung.Data;

namespace EvroLor.Common.Core
{
    /// <summary>
    /// Ein Benutzer, wie ihn Abwesenheitsmanagement und Zeiterfassung gemeinsam sehen.
    /// </summary>
    public class Benutzer : AbsenceUser
    {
        public Benutzer(AbsenceUser user) : base(user.ID, user.SurName, user.FirstName)
        {
            OrgUnit = user.OrgUnit;
            OrgUnitLevel = user.OrgUnitLevel;
            EntryDate = user.EntryDate;
            Email = user.Email;
            Gender = user.Gender;
            PersonalNumber = user.PersonalNumber;
        }

        /// <summary>
        /// Übernimmt die Organisationseinheit des Mitarbeiters nur mit ID und Name.
        /// </summary>
        public Benutzer(Mitarbeiter mitarbeiter) : base(mitarbeiter.ID, mitarbeiter.SurName, mitarbeiter.FirstName)
        {
            EntryDate = mitarbeiter.EntryDate;
            PersonalNumber = mitarbeiter.PersonnelNumber;
            AppVisible = mitarbeiter.Sichtbar;
            if (mitarbeiter.OrgUnit != null)
                OrgUnit = new EvroLor.UserManagement.OrganisationalUnit { ID = mitarbeiter.OrgUnit.ID, Name = mitarbeiter.OrgUnit.Name };
        }
    }
}
