/*
 * Serializable project record that carries IDs, a name, nullable flags and optional colours
 * between layers. Only IsEmptyProject is derived, and it treats ID 0 as "no project". ToString
 * returns the name, so the object can be bound directly into list displays.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data
{   
    /// <summary>
    /// DataContractSerializer writes only the DataMember properties, while [Serializable]
    /// formatters copy the private fields. Renaming a field therefore changes that second format.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TimeTableProject
    {   
        #region Member

        private int                                    _id;
        private string                                _name;        
        /// <summary>
        /// Most flags here are nullable, unlike in TimeTableType. Callers must therefore handle
        /// null separately from false.
        /// </summary>
        private bool?                                 _isAbscence;
        private bool?                              _isOutOfOffice;
        private bool                                _isEnabled;
        private bool                                _isVisible;
        private bool?                                _isCustom;
        private bool?                            _syncExchange;
        private bool?                               _sendMail;
        private int?                              _foreColor;
        private int?                              _backColor;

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
        public bool? IsAbsence
        {
            get { return _isAbscence; }
            set { _isAbscence = value; }
        }

        [DataMember]
        public bool? IsOutOfOffice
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
        public bool? IsCustom
        {
            get { return _isCustom; }
            set { _isCustom = value; }
        }

        [DataMember]
        public bool? SyncExchange
        {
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

        /// <summary>
        /// Not a DataMember, so it is derived on every read. ID 0 counts as no project, which is
        /// the same test UserStatus.IsProjectActive uses.
        /// </summary>
        public bool IsEmptyProject
        {
            get { return ID == 0; }
        }  

        #endregion  Public properties

        #region Methods 

        /// <summary>
        /// Returns _name, which is null if unset.
        /// </summary>
        public override string ToString()
        {   
            return _name;
        }

        #endregion
    }
}
