using System;
using System.Collections.Generic;
using Evrolor.Common.Core.Zeiterfassung;
using EvroLor.Utils;

namespace Evrolor.Zeiterfassung.Data
{
    /// <summary>
    /// An employee as the time tracking lists and reports show it.
    /// </summary>
    public class Mitarbeiter
    {
        public ulong ID { get; set; }
        public string SurName { get; set; }
        public string FirstName { get; set; }

        /// <summary>
        /// "Nachname, Vorname"; without a first name only the surname.
        /// </summary>
        public string FullName
        {
            get { return string.IsNullOrEmpty(FirstName) ? SurName : SurName + ", " + FirstName; }
        }

        public string PersonnelNumber { get; set; }
        public string Email { get; set; }
        public Gender Gender { get; set; }
        public DateTime EntryDate { get; set; }
        public OrganisationalUnit OrgUnit { get; set; }
        public List<Abteilung> Abteilungen { get; set; }
        public UserSettings Einstellungen { get; set; }

        // Im Programm sichtbar
        public bool Sichtbar { get; set; } = true;

        // Eintrag eines Mitarbeiters, der zusätzlich in einer weiteren Abteilung geführt wird
        public bool IsAlias { get; set; }

        public Mitarbeiter()
        {
        }

        /// <summary>
        /// Takes ID, names, entry date and organisational unit from the user; the unit is shared,
        /// not copied.
        /// </summary>
        public Mitarbeiter(User user)
        {
            this.ID = user.ID;
            this.SurName = user.SurName;
            this.FirstName = user.FirstName;
            this.EntryDate = user.EntryDate;
            this.OrgUnit = user.OrgUnit;
        }
    }

    /// <summary>
    /// A department an employee belongs to.
    /// </summary>
    public class Abteilung
    {
    }
}
