/*
 * Serializable description of a project in time recording. It holds an id, a name, display colors,
 * enabled and visible flags, and optional flags for absence, out-of-office, custom, calendar sync
 * and mail. Each DataMember property only reads or writes its backing field, with no checks or
 * events. Unlike TimeTableType, most flags here are nullable, and enabled and visible start false.
 */
namespace Evrolor.Common.Core.Zeiterfassung
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    [DataContract]
    public class TimeTableProject
    {
        private int _id;
        private string _name;
        /// <summary>
        /// These nullable flags start as null and stay null if absent when deserialized, so readers
        /// must handle null as well as true and false.
        /// </summary>
        private Boolean? _isAbscence;
        private Boolean? _isOutOfOffice;
        /// <summary>
        /// IsEnabled and IsVisible are non-nullable and default to false.
        /// </summary>
        private Boolean _isEnabled;
        private Boolean _isVisible;
        private Boolean? _isCustom;
        private Boolean? _syncExchange;
        private Boolean? _sendMail;
        /// <summary>
        /// Colors are kept as plain ints with null for unset, and nothing here interprets them.
        /// </summary>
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
        /// The property is IsAbsence while the field is _isAbscence, and the serialized member
        /// takes the property name.
        /// </summary>
        [DataMember]
        public Boolean? IsAbsence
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
        public Boolean? IsOutOfOffice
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
        public Boolean? IsCustom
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

        /// <summary>
        /// A project with ID 0 counts as empty, so a freshly constructed project is empty until an
        /// ID is set.
        /// </summary>
        public bool IsEmptyProject
        {
            get
            {
                return this.ID == 0;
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
