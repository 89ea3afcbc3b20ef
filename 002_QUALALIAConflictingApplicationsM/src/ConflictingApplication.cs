namespace QUALALIA.ConflictingApplicationsManagement
{
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class ConflictingApplications
	{
		public QUALALIA.BaseServices.Data.BuildVersion BuildVersionInfo;
		
		public SoftwareManagement ConflictingApplicationSoftwareManagement;
		
		public QUALALIA.BaseServices.Data.TimerTicks ConflictingApplicationTimerTick;
		
		public CAStatus ConflictingApplicationStatus;

		/// <summary>
		/// Each entry is written as a "ConflictingApplication" element inside the list element;
		/// renaming it breaks reading existing settings.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItemAttribute("ConflictingApplication", IsNullable=false)]
		public System.Collections.Generic.List<ConflictingApplication> ConflictingApplicationList;
				      
		public ConflictingApplications()
		{			
			// Created here so a document with no entries, or a new instance, gives an empty list
			// rather than null.
			ConflictingApplicationList	= new System.Collections.Generic.List<ConflictingApplication>();
		}
	}

	public enum SoftwareManagement 
	{
		/// <summary>
		/// Enum values are stored by name, so renaming a member breaks stored settings; Undefined
		/// stays first as the default when a field is absent.
		/// </summary>
		Undefined,		
		AutoManage,		
		IndividuallyManage,		
		Ignore
	}

	public enum CAStatus 
	{
		Undefined,		
		FirstTime,		
		RunTime,		
		NotHandle,		
		Other
	}

	/// <summary>
	/// Anonymous type, so the schema describes it inline under the list element.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
	public class ConflictingApplication
	{
		public string ParentAppId;
		
		public string ParentAppName;
		
		public string SubAppId;
		
		public string SubAppName;
		
		public string FileLocation;        
		
		public string AppVersion;
		
		public string ApplicationTyp;
		
		public CACanBeSuspended CanBeSuspended;

        public string ServiceProcessId;
				
		public ApplicationStatus ShutDownBehaviour;

        public string RestartBehaviour;

        public string OperatingSystem;

        public string OemId;

        public ApplicationStatus AppStatus;

        public RuntimeTyps RuntimeTyp;

	}
	
	public enum CACanBeSuspended 
	{		
		Undefined,		
		NotHandle,		
		Yes,		
		No,		
		Time,		
		Other
	}

	public enum ApplicationStatus 
	{		
		Undefined,		
		Alive,		
		Kill,		
		Deactivated,		
		Stop,		
		Close,		
		Pause,		
		NotHandle,		
		Displayed,		
		AccessDenied,		
		ResolvedOnce,		
		InvalidVersion,		
		Library,		
		Error,		
		Yes,		
		No
	}

	public enum RuntimeTyps 
	{		
		Undefined,		
		Process,
        Service,
		Library,		
		Other
	}
}
