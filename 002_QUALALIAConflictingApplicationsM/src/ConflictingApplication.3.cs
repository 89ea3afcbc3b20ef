namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Holds the settings of one conflicting application; instances are shared by every
    /// ConflictingApplicationInstanz created for it.
    /// </summary>
    public class ConflictingApplication
    {

        #region Constructors
        
        /// <summary>
		/// Initializes a new instance of the ConflictingApplication class.
		/// </summary>
        public ConflictingApplication()
        {
  
        }
        #endregion //  Constructors
        #region Properties
        /// <summary>
        /// The Conflicting Application name.
        /// </summary>
        public string Name
        {
            get { return name; }
        }
        /// <summary>
        /// The Shutdown behavior for the Conflicting Application.
        /// </summary>
        public ApplicationStatus ShutDownBehaviour
        {
            // ShutDownBehaviour is the only behaviour that can be changed after construction; it
            // picks the action in ResolveSimple and the Library path in RestartSimple.
            get { return shutDownBehaviour; }
            set { shutDownBehaviour = value; }
        }
        /// <summary>
        /// The Restart behavior for the Conflicting Application.
        /// </summary>
        public ApplicationStatus RestartBehaviour
        {
            get { return restartBehaviour; }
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
            get { return applicationType; }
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
            // Write-only; the value goes into fileLocation, which this class never exposes.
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
        /// the ConflictingApplication runtime typ.
        /// 1: Consider as a process and executes the action with the file name otherwise the name.
        /// 2: Consider as a service and executes the action with the file name otherwise the name.
        /// </summary>
        public RuntimeTyps RuntimeTyp
        {
            // Process and Service get their own handling in ConflictingApplicationInstanz; any
            // other value skips process and service handling.
            get { return runtimeTyp; }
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
        /// ShutdownBehaviour of the conflicting application defined with (yes | no | Time(seconds) | other(call dll)).
        /// </summary>
        private ApplicationStatus shutDownBehaviour;

        /// <summary>
        /// RestartBehaviour of the conflicting application defined with (yes | no | Time(seconds) | other(call dll)).
        /// </summary>
        private ApplicationStatus restartBehaviour;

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
        /// Describes the ApplicationType of the conflicting application (Wlan | Mobile | MobileWlan | Other).
        /// </summary>
        private ApplicationTypes applicationType;

        /// <summary>
        /// Describes the Path of the conflicting application and will be used for starting the process no
        /// path only the processname in show's that it is a service i.e. wzcsvc.
        /// </summary>
        private string fileLocation;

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
