/*
 * Names a holiday and the multiplier that TimeTableDay applies to the week-rule work time; any
 * multiplier above zero still counts as a work day.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data
{

    [Serializable]
    [DataContract]
    public class TimeTableHoliday
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public Double Multiplier { get; set; }

        public Boolean IsWorkDay { get { return Multiplier > 0; } }
    }
}
