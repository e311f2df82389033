using System;
using System.Runtime.Serialization;

namespace EvroLor.Common.Core
{
    /// <summary>
    /// Login by name and password; DirektLoginAkkreditiv covers login by ID.
    /// </summary>
    [DataContract]
    [Serializable]
    public class ManuellLoginAkkreditiv
    {
        public string Name { get; set; }
 
        public string Passwort { get; set; }
   }
}
