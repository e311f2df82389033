/*
 * Snapshot of a user's stamping state. AtWork, InType, OutOfOffice and IsProjectActive are
 * computed from the last check, the last stamp and the running project. CurrentKundeID has no
 * DataMember, so it does not travel through the data contract.
 */
using System;
using System.Runtime.Serialization;
using Evrolor.Common;
using Evrolor.Common.Core;


namespace Evrolor.Zeiterfassung.Data
{   
    [DataContract]
    [Serializable]
    [KnownType(typeof(DateTimeOffset))]
    public class UserStatus
    {
        [DataMember]
        public LoginInfo LoginStatus { get; set; }
        [DataMember]
        public TimeTableEntry LastCheck { get; set; }
        [DataMember]
        public TimeTableEntry LastStamp { get; set; }


        /// <summary>
        /// Returns the type of the last stamp when that stamp is a started, non-check-in/out stamp,
        /// and null otherwise. For example, a started pause stamp returns the pause type.
        /// </summary>
        public TimeTableType InType
        {
            get {
                if (LastStamp != null && LastStamp.Type.ID != TimeTableType.CHECKIN_CHECKOUT_TYPE_VALUE) 
				{
					if (LastStamp.IsStart)
						return LastStamp.Type;
				}
			
				return null;
            }
        }

        [DataMember]
        public TimeTableProject RunningProject { get; set; }

        public long CurrentKundeID { get; set; }

        [DataMember]
        public bool IsPauseInterrupted { get; set; }

        [DataMember]
        public TimeTableType InterruptedType { get; set; }

		public bool AtWork { get { return LastCheck != null && LastCheck.IsStart; } }

		/// <summary>
		/// Anyone who is not at work also counts as out of office.
		/// </summary>
		public bool OutOfOffice { get { return !AtWork || (InType != null && InType.IsOutOfOffice); } }

        public bool IsProjectActive { get { return ((RunningProject != null) && (RunningProject.ID != 0)); } }
    }	
}
