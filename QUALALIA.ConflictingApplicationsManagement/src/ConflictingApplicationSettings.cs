using QUALALIA.BaseServices.LogEngine;
using QUALALIA.BaseServices.DataAccessor;

namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Sets the Enums definition for the settings in the XmlFile.
    /// </summary>
    public enum OperatingSystemTypes
    {
        /// <summary>
        /// Settings enum values are fixed numbers; keep them stable if stored settings hold the
        /// numeric form.
        /// </summary>
        Undefined = 0,
        XP = 1,
        W2K = 2,
        VISTA = 3,
        Other = 4
    }
    /// <summary>
    /// Software Management (Remote, ...).
    /// </summary>
    public enum SoftwareManagement
    {
        /// <summary>
        /// The actual software management is undefined.
        /// </summary>
        Undefined = 0,
        AutoManage = 1,
        IndividuallyManage = 2,
        Ignore = 3
    }
    /// <summary>
    /// The kind of connection the conflicting application interferes with.
    /// </summary>
    public enum ApplicationTypes
    {
        Undefined = 0,
        Wlan = 1,
        Mobile = 2,
        MobileWlan = 3,
        Other = 4
    }
    /// <summary>
    /// Selects how ResolveSimple and RestartSimple act: Process and Service have their own
    /// handling, every other value gets a fixed default result.
    /// </summary>
    public enum RuntimeTyps
    {
        Undefined = 0,
        Process = 1,
        Service = 2,
        Library = 3,
        Other = 4
    }
    /// <summary>
    /// The status and the actions of a conflicting application.
    /// </summary>
    public enum ApplicationStatus
    {
        /// <summary>
        /// Used both as a configured action (Kill, Stop, Close, Pause, Library) and as the result
        /// of a resolve, so one value can mean either.
        /// </summary>
        Undefined = 0,
        Alive = 1,
        Kill = 2,
        Deactivated = 3,
        Stop = 4,
        Close = 5,
        Pause = 6,
        NotHandle = 7,
        Displayed = 8,
        AccessDenied = 9,
        ResolvedOnce = 10,
        InvalidVersion = 11,
        /// <summary>
        /// As a shutdown behaviour, this hands both resolve and restart to a plug-in DLL named
        /// after the process or service.
        /// </summary>
        Library = 12,
        Error = 13,
        Yes = 14,
        No = 15
    }
    /// <summary>
    /// The Shutdown behavior can be (yes|no|Time|other). If Time then a CATimeOut
    /// value must be given.
    /// </summary>
    public enum CAShutDownBehaviour
    {
        Undefined = 0,
        Yes = 1,
        No = 2,
        Time = 3,
        Other = 4
    }
    /// <summary>
    /// The Restart behavior can be (yes|no|Time|other). If Time then a CATimeOut
    /// value must be given.
    /// </summary>
    public enum CARestartBehaviour
    {
        Undefined = 0,
        Yes = 1,
        No = 2,
        Time = 3,
        Other = 4
    }
    /// <summary>
    /// The CACanBeSuspended behavior can be (yes|no|Time|other). If Time then a CATimeOut
    /// value must be given.
    /// </summary>
    public enum CACanBeSuspended
    {
        /// <summary>
        /// Unlike the sibling enums, Yes and No start at 2 here because NotHandle takes 1.
        /// </summary>
        Undefined = 0,
        NotHandle = 1,
        Yes = 2,
        No = 3,
        Time = 4,
        Other = 5
    }
    /// <summary>
    /// The CA status from ConflictingApplications List (FirstTime|RunTime|NotHandle|Alive|Other).
    /// </summary>
    public enum CAStatus
    {
        Undefined = 0,
        FirstTime = 1,
        RunTime = 2,
        NotHandle = 3,
        Other = 4
    }
}
