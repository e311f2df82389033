/*
 * Login data made of an unsigned 64-bit ID and a password, marked for both DataContract and binary
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace EvroLor.Common.Core
{
    [DataContract]
    [Serializable]
    public class DirektLoginAkkreditiv
    {

        [DataMember]
        public UInt64 ID { get; set; }

        [DataMember]
        public string Passwort { get; set; }

    }
}
