/*
 * Login data made of a name and a password, marked for both DataContract and binary serialization.
 */
using System;
using System.Runtime.Serialization;

namespace EvroLor.Common.Core
{
    [DataContract]
    [Serializable]
    public class ManuellLoginAkkreditiv
    {
        [DataMember]
        public string Name { get; set; }
 
        [DataMember]
        public string Passwort { get; set; }
   }
}
