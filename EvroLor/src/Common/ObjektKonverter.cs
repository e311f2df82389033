/*
 * Static mappings between the absence-user type, the time-tracking User and OrganisationalUnit
 * types, Core.Benutzer and Mitarbeiter. Each method builds a new object and copies selected
 * fields.
 */
using System;
using Evrolor.Zeiterfassung.Data;
using EvroLor.Utils;


namespace EvroLor.Common
{
    public class ObjektKonverter
    {
        public static Core.Benutzer BenutzerAusAbsenceUser(AbsenceUser umUser)
        {
            return new Core.Benutzer(umUser);
        }



        /// <summary>
        /// Copies ID and names. The org unit's ID and Name go into a new unit only when a unit is
        /// set and its Name is not empty. EntryDate and OrgUnitLevel are not carried over.
        /// </summary>
        public static User UserAusAbsenceUser(AbsenceUser umUser)
        {
            User utUser = new User(umUser.ID, umUser.SurName, umUser.FirstName);

            if (umUser.OrgUnit != null && umUser.OrgUnit.Name != String.Empty)
            {
                OrganisationalUnit orgUnit = new Evrolor.Zeiterfassung.Data.OrganisationalUnit();
                orgUnit.ID = umUser.OrgUnit.ID;
                orgUnit.Name = umUser.OrgUnit.Name;
                utUser.OrgUnit = orgUnit;
            }
            return utUser;

        }

        /// <summary>
        /// Works like UserAusAbsenceUser but also copies EntryDate. It wraps the User in a
        /// Mitarbeiter for the Benutzer, then sets OrgUnitLevel on the result.
        /// </summary>
        public static Core.Benutzer BenutzerAusOldAbsenceUser(AbsenceUser umUser)
        {
            User utUser = new User(umUser.ID, umUser.SurName, umUser.FirstName);
            utUser.EntryDate = umUser.EntryDate;

            if (umUser.OrgUnit != null && umUser.OrgUnit.Name != String.Empty)
            {
                OrganisationalUnit orgUnit = new Evrolor.Zeiterfassung.Data.OrganisationalUnit();
                orgUnit.ID = umUser.OrgUnit.ID;
                orgUnit.Name = umUser.OrgUnit.Name;
                utUser.OrgUnit = orgUnit;
            }
            Core.Benutzer benutzer = new Core.Benutzer(new Mitarbeiter(utUser));
            benutzer.OrgUnitLevel = umUser.OrgUnitLevel;

            return benutzer;
        }

        public static AbsenceUser AbsenceUserAusBenutzer(Core.Benutzer benutzer)
        {
            AbsenceUser absenceUser = new AbsenceUser(benutzer.ID, benutzer.SurName, benutzer.FirstName);
            absenceUser.OrgUnit = benutzer.OrgUnit;
            absenceUser.OrgUnitLevel = benutzer.OrgUnitLevel;
            absenceUser.EntryDate = benutzer.EntryDate;

            return absenceUser;
        }

        /// <summary>
        /// Fills only identity and visibility fields; org unit, level and entry date stay as the
        /// parameterless constructor leaves them.
        /// </summary>
        public static AbsenceUser LightAbsenceUserAusMitarbeiter(Mitarbeiter mit)
        {
            AbsenceUser absenceUser = new AbsenceUser();
            absenceUser.ID = mit.ID;
            absenceUser.SurName = mit.SurName;
            absenceUser.FirstName = mit.FirstName;
            absenceUser.PersonalNumber = mit.PersonnelNumber;
            absenceUser.AppVisible = mit.Sichtbar;
            
            return absenceUser;
        }

        /// <summary>
        /// Only ID and Name are copied into the new unit.
        /// </summary>
        public static OrganisationalUnit OrganisationalUnit2ZEOrgUnit(EvroLor.UserManagement.OrganisationalUnit orgUnit)
        {
            OrganisationalUnit newOrgUnit = new OrganisationalUnit();
            newOrgUnit.ID = orgUnit.ID;
            newOrgUnit.Name = orgUnit.Name;
            return newOrgUnit;
        }
    }
}
