namespace Evrolor.Common.Core.Zeiterfassung
{
    /* 
     * In here you can declare your own user depending properties.
     * Abstraction/Encapsulation/Packaging is done via a C# Property.
     * By default every Property value gets saved and
     * restored.
     */
    public class UserSettings
    {
        private int lcid = 0;
        public int LCID
        {
            get
            {
                return this.lcid;
            }
            set
            {
                // The setters write through these properties, while ResetSettings writes the
                // fields directly.
                if (this.lcid != value)
                {
                    this.lcid = value;
                    somethingChanged = true;
                }
            }
        }

        private bool autoLogin = false;
        public bool AutoLogin
        {
            get
            {
                return this.autoLogin;
            }
            set
            {
                if (this.autoLogin != value)
                {
                    this.autoLogin = value;
                    somethingChanged = true;
                }
            }
        }

        private bool loginAsWindowsUser = false;
        public bool LoginAsWindowsUser
        {
            get
            {
                return this.loginAsWindowsUser;
            }
            set
            {
                if (this.loginAsWindowsUser != value)
                {
                    this.loginAsWindowsUser = value;
                    somethingChanged = true;
                }
            }
        }

        private bool loginWithUserID = false;
        public bool LoginWithUserID
        {
            get
            {
                return this.loginWithUserID;
            }
            set
            {
                if (this.loginWithUserID != value)
                {
                    this.loginWithUserID = value;
                    somethingChanged = true;
                }
            }
        }

        private string loginUserName = string.Empty;
        public string LoginUserName
        {
            get
            {
                return this.loginUserName;
            }
            set
            {
                // String != compares content, so assigning an equal string from another instance
                // does not count as a change.
                if (this.loginUserName != value)
                {
                    this.loginUserName = value;
                    somethingChanged = true;
                }
            }
        }

        private long loginUserID = 0;
        public long LoginUserID
        {
            get
            {
                return this.loginUserID;
            }
            set
            {
                if (this.loginUserID != value)
                {
                    this.loginUserID = value;
                    somethingChanged = true;
                }
            }
        }

        private string loginPassword = string.Empty;
        public string LoginPassword
        {
            get
            {
                return this.loginPassword;
            }
            set
            {
                if (this.loginPassword != value)
                {
                    this.loginPassword = value;
                    somethingChanged = true;
                }
            }
        }

        private bool skipStart = false;
        public bool SkipStart
        {
            get
            {
                return this.skipStart;
            }
            set
            {
                if (this.skipStart != value)
                {
                    this.skipStart = value;
                    somethingChanged = true;
                }
            }
        }

        private bool sortAscending = true;
        public bool SortAscending
        {
            get
            {
                return this.sortAscending;
            }
            set
            {
                if (this.sortAscending != value)
                {
                    this.sortAscending = value;
                    somethingChanged = true;
                }
            }
        }

        /// <summary>
        /// The Settings Manager will take this as condition to store this.properties.values
        /// in local Settings. Therfore make sure that your property is not read only.
        /// </summary>
        private bool somethingChanged = false;
        /// <summary>
        /// The flag has no public setter and is cleared only through SavedSettings.
        /// </summary>
        public bool SomethingChanged
        {
            get
            {
                return somethingChanged;
            }
        }

        /// <summary>
        /// Since Properties of Instances of this Class do have initial default values,
        /// it is vital to know whether the saved properties get restored into it.
        /// </summary>
        private bool isActualized = true;
        /// <summary>
        /// Starts true; ResetSettings sets it to false so callers can tell that the current values
        /// are defaults rather than restored ones.
        /// </summary>
        public bool IsActualized
        {
            get
            {
                return isActualized;
            }
            set
            {
                isActualized = value;
            }
        }

        /// <summary>
        /// Resets members to default values.
        /// </summary>
        public void ResetSettings()
        {
            // ResetSettings writes the fields directly, which skips the setters' change tracking,
            // so the flag is set explicitly below.
            this.lcid = 0;
            this.autoLogin = false;
            this.loginAsWindowsUser = false;
            this.loginWithUserID = false;
            this.loginUserName = string.Empty;
            this.loginUserID = 0;
            this.loginPassword = string.Empty;
            this.skipStart = false;
            this.sortAscending = true;

            /* 
             * Do not reset SomethingChanged to false,
             * otherwise the sender of the delegate will
             * not save.
             */
            this.somethingChanged = true;
            // Clearing this marks the values as defaults; it is set back to true only through the
            // IsActualized setter.
            this.isActualized = false;
        }

        /// <summary>
        /// Resets the Local Something Changed when Settings were stored.
        /// IsActualized is not set.
        /// </summary>
        public void SavedSettings()
        {
            // Only the change flag is cleared, so a store after a reset still leaves IsActualized
            // false.
            this.somethingChanged = false;
        }
    }
}
