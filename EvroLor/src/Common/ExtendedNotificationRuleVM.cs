/*
 * Groups notification rules per user for display. The object copies the user's identity and org
 * unit name, keeps every rule given to it, and counts only the rules whose SendMail is set. It
 * starts either from a user with no rules or from a first rule.
 * AddNotificationsRuleIntoExistingItem then appends further rules without comparing their user.
 * CountRules raises PropertyChanged on every set, so a bound count follows added rules, while the
 * other properties raise no notification.
 */
using EvroLor.UserManagement;
using EvroLor.Utils;
using System.Collections.Generic;
using System.ComponentModel;

namespace Evrolor.Common
{

    public class ExtendedNotificationRuleVM : INotifyPropertyChanged
    {
        public ulong userID { get; set; }
        public string FirstName { get; set; }
        public string SurName { get; set; }
        /// <summary>
        /// Get-only, so the full name can be set only in the constructors.
        /// </summary>
        public string userFullName { get; }
        public string OrgUnitName { get; set; }
        public string Email { get; set; }
        public Gender UserGender { get; set; }

        private int _countRules;
        public int CountRules
        {
            get
            {
                return _countRules;
            }

            set 
            { 
                _countRules = value;
                NotifyPropertyChanged("CountRules");
            }
        }

        /// <summary>
        /// Holds the rules in the order added, including those with SendMail false, so its length
        /// can exceed CountRules.
        /// </summary>
        public List<ExtendedNotificationRule> notifications = new List<ExtendedNotificationRule>();

        public ExtendedNotificationRuleVM(AbsenceUser user)
        {
            userID = user.ID;
            userFullName = user.UserFullName;
            FirstName = user.FirstName;
            SurName = user.SurName;
            // user.OrgUnit must be set, because its Name is read directly.
            OrgUnitName = user.OrgUnit.Name;
            Email = user.Email;
            UserGender = user.Gender;
            CountRules = 0;
        }

        public ExtendedNotificationRuleVM(ExtendedNotificationRule rule)
        {
            userID = rule.User.ID;
            userFullName = rule.User.UserFullName;
            FirstName = rule.User.FirstName;
            SurName = rule.User.SurName;
            OrgUnitName = rule.User.OrgUnit.Name;
            Email = rule.User.Email;
            UserGender = rule.User.Gender;
            // When SendMail is false, CountRules keeps its default 0 and no notification is
            // raised, but the rule is still stored.
            if (rule.SendMail)
                CountRules = 1;
            notifications.Add(rule);
        }

        public void AddNotificationsRuleIntoExistingItem(ExtendedNotificationRule rule)
        {
            // Example: an item built from a SendMail rule has CountRules 1. Adding one SendMail
            // rule and one rule without it makes CountRules 2, with three rules stored.
            if (rule.SendMail)
                CountRules++;
            notifications.Add(rule);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
