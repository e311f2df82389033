/*
 * Gives the time tracking a user and an organisational unit as data contracts, where only members
 * marked DataMember take part in serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    /// <summary>
    /// The time tracking's view of a user: name, entry date and organisational unit.
    /// </summary>
    [Serializable]
    [DataContract]
    public class User
    {
        [DataMember]
        public ulong ID { get; set; }
        [DataMember]
        public string SurName { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public DateTime EntryDate { get; set; }
        [DataMember]
        public OrganisationalUnit OrgUnit { get; set; }

        /// <summary>
        /// DataContractSerializer builds instances without calling a constructor, so deserializing
        /// does not need a parameterless one; EntryDate and OrgUnit stay at their defaults here.
        /// </summary>
        public User(ulong id, string surName, string firstName)
        {
            ID = id;
            SurName = surName;
            FirstName = firstName;
        }
    }

    [Serializable]
    [DataContract]
    public class OrganisationalUnit
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Name { get; set; }
    }
}
