namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Holds the settings of one conflicting application; instances are shared by every
    /// ConflictingApplicationInstanz created for it.
    /// </summary>
    public partial class ConflictingApplication
    {

        #region Properties
        /// <summary>
        /// The Conflicting Application name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }
        /// <summary>
        /// Gets the resolve ConflictingApplication only one resolve is allowed.
        /// </summary>
        /// <value>The restart once resolved.</value>
        public ApplicationStatus ResolveOnce
        {
            get { return resolveOnce; }
        }
        /// <summary>
        /// The with this Conflicting Application affected applications.
        /// </summary>
        public ApplicationTypes ApplicationType
        {
            get { return (ApplicationTypes)System.Enum.Parse(typeof(ApplicationTypes), applicationType); }
        }
        /// <summary>
        /// The Conflicting Application can be suspended and resumed.
        /// </summary>
        public ApplicationStatus SuspendResume
        {
            get { return suspendResume; }
        }
        /// <summary>
        /// Suspend duration when in the setting time exist.
        /// </summary>
        public int SuspendDuration
        {
            get { return suspendDuration; }
        }
        /// <summary>
        /// Library 
        /// </summary>
        public string Library
        {
            // Write-only; the value goes into fileLocation, which FileLocation reads.
            set { fileLocation = value; }
        }

        /// <summary>
        /// Message refers to the conflicting application.
        /// </summary>
        public string Message
        {
            // Message is the only member with both a getter and a setter that is freely readable
            // and writable.
            set { strMessage = value; }
            get { return strMessage; }
        }


        /// <summary>
        /// the distibution version of the Conflicting application
        /// </summary>
        public string IgnoreDIVersions
        {
            // Holds the distribution versions for which this application is ignored, as one
            // unparsed string.
            get { return softwareDistibutionVersion; }
        }


        /// <summary>
        /// Gets the software management. Remote | self.
        /// </summary>
        /// <value>The software management.</value>
        public SoftwareManagement SoftwareManage
        {
            // Defaults to Undefined (0) until assigned.
            get { return softwareManage; }
        }


        #endregion //  Properties	

        #region Members

        /// <summary>
        /// The process name of the conflicting application e.g. notepad.
        /// </summary>
        private string name;

        /// <summary>
        /// Restart the conflicting application only once - ignore if already happen once
        /// </summary>
        private ApplicationStatus resolveOnce;

        /// <summary>
        /// Conflicting application is suspended and resumed.
        /// </summary>
        private ApplicationStatus suspendResume;

        /// <summary>
        /// The duration of the conflicting application suspense!
        /// </summary>
        private int suspendDuration;

        /// <summary>
        /// The strMessage refers to the conflicting application.
        /// </summary>
        private string strMessage;

        /// <summary>
        /// The software management (Remote | self).
        /// </summary>
        private SoftwareManagement softwareManage;


        /// <summary>
        /// the ConflictingApplication runtime typ.
        /// 1: Consider as a process and executes the action with the file name otherwise the name.
        /// 2: Consider as a service and executes the action with the file name otherwise the name.
        /// </summary>
        private RuntimeTyps runtimeTyp;

        /// <summary>
        /// describes the distribution versions that ignore this CA
        /// </summary>
        private string softwareDistibutionVersion;

        #endregion //  Members
    }
}
