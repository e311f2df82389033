/*
 * Holds a user's master data, organisational unit and rights, starting its strings, unit and
 * rights list as non-null values and Active and AppVisible as true. UserFullName and
 * HasAuthorisation read the current properties on every call, so changes to the names or the
 * rights list show up at once.
 */
using System;
using System.Collections.Generic;
using EvroLor.Utils;

namespace EvroLor.UserManagement
{
    /// <summary>
    /// Ein Benutzer der Benutzerverwaltung: Stammdaten, Organisationseinheit und Rechte.
    /// </summary>
    [Serializable]
    public class User
    {
        public ulong ID { get; set; }
        public string LoginName { get; set; } = string.Empty;
        public string SurName { get; set; } = string.Empty;
        public string FirstName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public Gender Gender { get; set; }
        public string PersonalNumber { get; set; } = string.Empty;
        public DateTime EntryDate { get; set; } = EvroLor.Common.Core.GlobalConstants.DEFAULT_USER_ENTRY_DATE;
        public OrganisationalUnit OrgUnit { get; set; } = new OrganisationalUnit();
        // 0 Mitarbeiter, 1 OU-Admin, 2 Abt.-Admin
        public int OrgUnitLevel { get; set; }
        public bool Active { get; set; } = true;
        public bool AppVisible { get; set; } = true;
        public bool Authenticated { get; set; }

        /// <summary>
        /// Die Rechte des Benutzers (z.B. UM_ENTRY_CHANGE_ALL).
        /// </summary>
        public List<string> Authorisations { get; set; } = new List<string>();

        /// <summary>
        /// "Nachname, Vorname"; ohne Vorname nur der Nachname.
        /// </summary>
        public string UserFullName
        {
            // An empty or null first name drops the comma: SurName "Surname" with FirstName ""
            // gives "Surname", and with "Given" gives "Surname, Given".
            get { return string.IsNullOrEmpty(FirstName) ? SurName : SurName + ", " + FirstName; }
        }

        public User()
        {
        }

        public User(ulong id, string surName, string firstName)
        {
            ID = id;
            SurName = surName;
            FirstName = firstName;
        }

        public bool HasAuthorisation(string authorisation)
        {
            // Exact, case-sensitive match against the list; a right stored twice changes nothing.
            return Authorisations.Contains(authorisation);
        }
    }
}
