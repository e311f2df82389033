/*
 * Login data made of an unsigned ID and a password, marked for DataContract and binary
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class DirectLoginCredentials
    {

        [DataMember]
        public ulong ID { get; set; }

        [DataMember]
        public string Password { get; set; }
    }

}
