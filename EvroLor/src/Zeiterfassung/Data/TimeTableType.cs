/*
 * Serializable record of a stamp type, with two reserved IDs: 0 for check-in and check-out, and 1
 * for pause. IsCheckInOut and IsPause test against these IDs, and UserStatus relies on the same
 * constants. Equality through IEquatable compares the ID only. New instances start enabled,
 * visible and custom through the field initializers.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data
{
    [DataContract]
    [Serializable]
    public class TimeTableType : IEquatable<TimeTableType>
    {
        /// <summary>
        /// Reserved IDs. IsCheckInOut and IsPause compare ID with these, and UserStatus.InType
        /// skips stamps whose type ID is 0.
        /// </summary>
        public const int CHECKIN_CHECKOUT_TYPE_VALUE = 0;
        public const int PAUSE_TYPE_VALUE = 1;

        #region Member
        
        /// <summary>
        /// These start as true, so a new type is enabled, visible and custom until changed.
        /// DataContractSerializer does not run field initializers, so any of these absent from the
        /// serialized data comes back false.
        /// </summary>
        private bool _isEnabled = true;
        private bool _isVisible = true;
        private bool _isCustom = true;
        private int _id;
        private string _name;
        /// <summary>
        /// The field spelling differs from the IsAbsence property. Field names matter to
        /// [Serializable] formatters, so renaming the field changes that format.
        /// </summary>
        private bool _isAbscence;
        private bool _isOutOfOffice;
        private bool? _syncExchange;
        private bool? _sendMail;
        private int? _foreColor;
        private int? _backColor;

        #endregion Member

        #region  Public properties

        [DataMember]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember]
        public bool IsAbsence
        {
            get { return _isAbscence; }
            set { _isAbscence = value; }
        }

        [DataMember]
        public bool IsOutOfOffice
        {
            get { return _isOutOfOffice; }
            set { _isOutOfOffice = value; }
        }

        [DataMember]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        [DataMember]
        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        [DataMember]
        public bool IsCustom
        {
            get { return _isCustom; }
            set { _isCustom = value; }
        }

        [DataMember]
        public bool? SyncExchange {
            get { return _syncExchange; }
            set { _syncExchange = value; }
        }

        [DataMember]
        public bool? SendMail
        {
            get { return _sendMail; }
            set { _sendMail = value; }
        }

        [DataMember]
        public int? ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }
        
        [DataMember]
        public int? BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public bool IsCheckInOut
        {
            get { return ID == CHECKIN_CHECKOUT_TYPE_VALUE; }
        }

        public bool IsPause
        {
            get { return ID == PAUSE_TYPE_VALUE; }
        }
        #endregion  Public properties
        
        #region Methods 
        public override string ToString()
        {
            return _name;
        }

        #endregion

        #region IEquatable implementation

        /// <summary>
        /// Compares IDs only, so two types with the same ID but different names count as equal. The
        /// other type must not be null, because its ID is read directly.
        /// </summary>
        public bool Equals(TimeTableType other)
        {   
            return ID == other.ID;
        }

        #endregion
    }
}
