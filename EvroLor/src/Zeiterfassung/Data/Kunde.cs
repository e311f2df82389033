/*
 * Serializable record with an ID, a WawiID, a Bezeichnung and an Aktiv flag, all four marked as
 * DataContract members.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{
    [Serializable]
    [DataContract]
    public class Kunde
    {
        [DataMember]
        public Int64 ID { get; set; }
        [DataMember]
        public Int64 WawiID { get; set; }
        [DataMember]
        public string Bezeichnung { get; set; }
        [DataMember]
        public bool Aktiv { get; set; }

    }
}
