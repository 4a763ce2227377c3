using System;
using System.Runtime.Serialization;

namespace GalvoTra.BE
{
	/// <summary>
	/// Application configuration
	/// </summary>
    [Serializable()]
    [DataContract(Namespace = "http//Log4OM/BE")]
    public class ProgramConfiguration
	{
		#region Members
        private bool checkForNewReleases = false;
        private bool reportUsageData = false;
        private bool autoUpdate = false;
        private bool emailAlertEnabled = false;
        private bool audioAlertEnabled = false;
        private bool pushAlertEnabled = false;
        private bool useExternalBrowser = false;
        /// <summary>
        /// Unlike the other fields this has no initializer, so it starts at the enum's zero value.
        /// </summary>
        private InternetStatusEnum internetStatus;
        private Guid selectedUserConfigId = Guid.Empty;
        private Guid runningUserConfigId = Guid.Empty;
        private UserConfigurations configs = new UserConfigurations();
        private SchedulerList updateSchedulerList = new SchedulerList();
        private string currentVersion = string.Empty;
        /// <summary>
        /// This field has no access modifier, so it is private.
        /// </summary>
        string attachmentFolder = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
		/// Constructor
		/// </summary>
		public ProgramConfiguration(){}
		#endregion

		#region Properties

        [DataMember()]
        public string AttachmentFolder
        {
            get { return this.attachmentFolder; }
            set { this.attachmentFolder = value; }
        }

        [DataMember()]
        public string CurrentVersion
        {
            get { return this.currentVersion; }
            set { this.currentVersion = value; }
        }

        /// <summary>
        /// Indicates if an external browser is used
        /// </summary>
        [DataMember()]
        public bool UseExternalBrowser
        {
            get { return this.useExternalBrowser; }
            set { this.useExternalBrowser = value; }
        }

        /// <summary>
        /// Indicates if push alerts are enavled
        /// </summary>
        [DataMember()]
        public bool PushAlertEnabled
        {
            get { return this.pushAlertEnabled; }
            set { this.pushAlertEnabled = value; }
        }

        /// <summary>
        /// Indicates if the text to speech is enabled for audio alerts.
        /// </summary>
        [DataMember()]
        public bool AudioAlertEnabled
        {
            get { return this.audioAlertEnabled; }
            set { this.audioAlertEnabled = value; }
        }

        /// <summary>
        /// Indicates if email alerts are enabled.
        /// </summary>
        [DataMember()]
        public bool EmailAlertEnabled
        {
            get { return this.emailAlertEnabled; }
            set { this.emailAlertEnabled = value; }
        }

        [DataMember()]
        public bool AutoUpdate
        {
            get { return this.autoUpdate; }
            set { this.autoUpdate = value; }
        }

        /// <summary>
        /// Auto Update scheduler values.
        /// </summary>
        [DataMember()]
        public SchedulerList UpdateSchedulerList
        {
            get { return this.updateSchedulerList; }
            set { this.updateSchedulerList = value; }
        }

        /// <summary>
        /// Configurations saved.
        /// </summary>
        [DataMember()]
        public UserConfigurations Configs
        {
            get { return this.configs; }
            set { this.configs = value; }
        }

        /// <summary>
        /// Selected User configuration Id selected
        /// </summary>
        [DataMember()]
        public Guid SelectedUserConfigId
        {
            get { return this.selectedUserConfigId; }
            set { this.selectedUserConfigId = value; }
        }

        /// <summary>
        /// Shows if the program checks for new releases
        /// </summary>
        [DataMember()]
        public bool CheckForNewReleases
        {
            get { return this.checkForNewReleases; }
            set { this.checkForNewReleases = value; }
        }

        /// <summary>
        /// Shows if the program can report usage data
        /// </summary>
        [DataMember()]
        public bool ReportUsageData
        {
            get { return this.reportUsageData; }
            set { this.reportUsageData = value; }
        }

        /// <summary>
        /// Currently running UserConfiguration
        /// </summary>
        [DataMember()]
        public Guid RunningUserConfigId
        {
            get { return this.runningUserConfigId; }
            set { this.runningUserConfigId = value; }
        }

        /// <summary>
        /// Internet status
        /// </summary>
        [DataMember()]
        public InternetStatusEnum InternetStatus
        {
            get { return this.internetStatus; }
            set { this.internetStatus = value; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Returns the currently selected UserConfiguration
        /// </summary>
        /// <returns>
        /// UserConfiguration requested
        /// </returns>  
        public UserConfiguration GetActualUserConfiguration()
        {
            // Reading the selected profile also clears its Dirty flag, so calling this method has
            // a side effect beyond lookup.
            foreach (UserConfiguration uc in this.configs)
            {
                if (uc.UserConfigId == this.selectedUserConfigId)
                {
                    uc.Dirty = false;
                    return uc;
                }
            }
            // If the selected id is missing, the first profile is selected instead and
            // selectedUserConfigId is overwritten.
            if (this.configs.Count > 0)
            {
                this.selectedUserConfigId = this.configs[0].UserConfigId;
                this.configs[0].Dirty = false;
                return this.configs[0];
            }
            else
            {
                // With no profiles at all, a default profile is created, added and selected, so
                // this method never returns null.
                UserConfiguration uc = new UserConfiguration();
                uc.UserConfigDescription = Resources.GetString("default");
                uc.Dirty = false;
                this.configs.Add(uc);
                this.selectedUserConfigId = uc.UserConfigId;
                return uc;
            }
        }

        /// <summary>
        /// Returns the UserConfiguration with the requested Id
        /// </summary>
        /// <param name="selectedUserConfigId"></param>
        /// <returns></returns>  
        public UserConfiguration GetUserConfiguration(Guid selectedUserConfigId)
        {
            // Unlike GetActualUserConfiguration, this returns null for an unknown id and does not
            // change the selection. A found profile still has its Dirty flag cleared.
            foreach (UserConfiguration uc in this.configs)
            {
                if (uc.UserConfigId == selectedUserConfigId)
                {
                    uc.Dirty = false;
                    return uc;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds/Replaces a user configuration
        /// </summary>
        /// <param name="userConfig">
        /// User configuration to add/replace
        /// </param>
        public void AddUserConfiguration(UserConfiguration userConfig)
        {
            // An existing profile with the same id is replaced, and the new one is added at the
            // end of the list.
            foreach (UserConfiguration uc in this.configs)
            {
                if (uc.UserConfigId == userConfig.UserConfigId)
                {
                    this.configs.Remove(uc);
                    break;
                }
            }
            userConfig.Dirty = false;
            this.configs.Add(userConfig);
        }

        /// <summary>
        /// Requests to remove a user configuration
        /// </summary>
        /// <param name="requestedUserConfigId">
        /// User configuration to delete
        /// </param>
        /// <returns>
        /// A flag that indicates if the action was possible, no if try to delete the 
        /// selecterd or running configurations.
        /// </returns>
        public bool RemoveUserConfiguration(Guid requestedUserConfigId)
        {
            // The selected or running profile can never be deleted. Both checks happen before the
            // list is searched.
            if(requestedUserConfigId == this.selectedUserConfigId ||
               requestedUserConfigId == this.runningUserConfigId)
            {
                return false;
            }
            foreach (UserConfiguration uc in this.configs)
            {
                if (uc.UserConfigId == requestedUserConfigId)
                {
                    this.configs.Remove(uc);
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
