/*
 * A name and password pair marked for DataContract and binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class ManualLoginCredentials
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

}
