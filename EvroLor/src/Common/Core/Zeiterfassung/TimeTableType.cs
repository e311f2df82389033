/*
 * Serializable time type, such as check-in/out or pause, with a name, colors, and flags for
 * absence, out-of-office, enabled, visible, custom, calendar sync and mail. The two ID constants
 * mark the built-in kinds. IsCheckInOut and IsPause compare ID with them, and TimeTableEntry uses
 * those flags to order its stamps.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using System;
    using System.Runtime.Serialization;



    [Serializable]
    [DataContract]
    public class TimeTableType
    {

        /// <summary>
        /// ID 0 marks check-in/out and ID 1 marks pause. A freshly constructed type has ID 0 and
        /// therefore counts as check-in/out until its ID is set.
        /// </summary>
        public const int CHECKIN_CHECKOUT_TYPE_VALUE = 0;
        public const int PAUSE_TYPE_VALUE = 1;

        private int _id;
        private string _name;
        private Boolean _isAbscence;
        private Boolean _isOutOfOffice;
        /// <summary>
        /// New types start enabled, visible and custom, unlike TimeTableProject. Field initializers
        /// do not run when DataContractSerializer creates an instance, so members absent from the
        /// data stay false.
        /// </summary>
        private Boolean _isEnabled = true;
        private Boolean _isVisible = true;
        private Boolean _isCustom = true;
        /// <summary>
        /// SyncExchange and SendMail are nullable, so readers must handle null as well as true and
        /// false.
        /// </summary>
        private Boolean? _syncExchange;
        private Boolean? _sendMail;
        private int? _foreColor;
        private int? _backColor;

        [DataMember]
        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        [DataMember]
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// IsAbsence is backed by _isAbscence, and the serialized member name comes from the
        /// property.
        /// </summary>
        [DataMember]
        public Boolean IsAbsence
        {
            get
            {
                return this._isAbscence;
            }
            set
            {
                this._isAbscence = value;
            }
        }

        [DataMember]
        public Boolean IsOutOfOffice
        {
            get
            {
                return this._isOutOfOffice;
            }
            set
            {
                this._isOutOfOffice = value;
            }
        }

        [DataMember]
        public Boolean IsEnabled
        {
            get
            {
                return this._isEnabled;
            }
            set
            {
                this._isEnabled = value;
            }
        }

        [DataMember]
        public Boolean IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                this._isVisible = value;
            }
        }

        [DataMember]
        public Boolean IsCustom
        {
            get
            {
                return this._isCustom;
            }
            set
            {
                this._isCustom = value;
            }
        }

        [DataMember]
        public Boolean? SyncExchange
        {
            get
            {
                return this._syncExchange;
            }
            set
            {
                this._syncExchange = value;
            }
        }

        [DataMember]
        public Boolean? SendMail
        {
            get
            {
                return this._sendMail;
            }
            set
            {
                this._sendMail = value;
            }
        }

        [DataMember]
        public int? ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                this._foreColor = value;
            }
        }

        [DataMember]
        public int? BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                this._backColor = value;
            }
        }

        public bool IsCheckInOut
        {
            get
            {
                return this.ID == CHECKIN_CHECKOUT_TYPE_VALUE;
            }
        }

        public bool IsPause
        {
            get
            {
                return this.ID == PAUSE_TYPE_VALUE;
            }
        }

        /// <summary>
        /// Returns the raw name, which is null until Name is set.
        /// </summary>
        public override string ToString()
        {
            return this._name;
        }
    }
}
