/*
 * Session data for a login: method, user, timeout, session ID, a MasterApplication flag that
 * defaults to true, the source IP address as a number, and source application text.
 */
using System;
using System.Runtime.Serialization;
using System.Net;

namespace Evrolor.Zeiterfassung.Data
{
	[Serializable]
	[DataContract]
	public class LoginInfo
	{
		[DataMember]
		public LoginMethod Method { get; set; }

		[DataMember]
		public User LoggedUser { get; set; }

		[DataMember]
		public DateTime Timeout { get; set; }

		[DataMember]
		public String SessionID { get; set; }

		[DataMember]
		public bool MasterApplication { get; set; } = true;


        [DataMember]
        public Int64 SourceIPData { get; set; }
        /// <summary>
        /// Not a DataMember, so only SourceIPData is serialized. Each read builds a new IPv4
        /// address from it, and values outside the unsigned 32-bit range throw.
        /// </summary>
        public IPAddress SourceIPAddress {
            get
            {
                return new IPAddress(this.SourceIPData);
            }
        }


        [DataMember]
        public string SourceApplicationInfo { get; set; }


    }
}
