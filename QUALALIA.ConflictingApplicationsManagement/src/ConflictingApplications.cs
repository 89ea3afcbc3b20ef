/*
 * Detects running programs and Windows services that a profile lists as conflicting, and records
 * or applies a decision for each. The static constructor works out the OS family, OEM id and file
 * paths once. ImportDataFromXml loads the saved decisions profile through LoadProfile, merges in a
 * newer common profile when the version changes, and filters the entries into observedConflicts by
 * OS, OEM id and the install mode. Each timer tick, IsConAppConfigurationChange runs Initialize,
 * which checks every observed entry against live processes or services, resolves those marked for
 * action and reports those needing a decision. SaveProfile writes the state back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Xml.Serialization;

using QUALALIA.BaseServices;
using QUALALIA.BaseServices.Data;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.BaseServices.LogEngine;

namespace QUALALIA.ConflictingApplicationsManagement
{
    [Serializable]
    public partial class ConflictingApplications
    {
        #region Constant

        /// <summary>
        /// Win32 error code for access denied, compared with Win32Exception.NativeErrorCode to tell
        /// a permission failure apart from other native errors.
        /// </summary>
        private const Int32 ERROR_ACCESS_DENIED            = 5;
        private const string PREFIX = " >>>> ";
        /// <summary>
        /// Wildcard marker for profile fields. It is compared against lowercased OperatingSystem,
        /// OemId and AppVersion values, so an entry holding it in any letter case matches every
        /// value of that field.
        /// </summary>
        private const string allIndicator = "galrotro";

        #endregion

        #region Static private members
        /// <summary>
        /// Common profile file name as DataStore gives it. LoadProfile reads its version element
        /// and, when that differs from the recorded version, loads it as the new entry list.
        /// </summary>
        private static String                               commonXml;

        /// <summary>
        /// Full path of the decisions profile under the common application data directory;
        /// LoadProfile reads it and SaveProfile writes it.
        /// </summary>
        private static String                               decisionsXml;

        /// <summary>
        /// Short (8.3) form of the installation's bin directory, so Initialize can compare it as a
        /// prefix against the short form of a process path.
        /// </summary>
        private static String                               shortBinDirectory;

        /// <summary>
        /// OS family name derived from the Windows version in the static constructor; stays null
        /// for versions the mapping does not cover.
        /// </summary>
        private static String                               operatingSystem;

        /// <summary>
        /// OEM id read from the registry with trailing white space removed, compared
        /// case-insensitively with each entry's OemId.
        /// </summary>
        private static String                               oemId;
        #endregion

        #region Private members
        private                 BuildVersion                buildVersion;

        private                 SoftwareManagement          softwareManagement;

        private                 TimerTicks                  timerTick;

        private                 CAStatus                    status;
        
        /// <summary>
        /// Every entry from the loaded profile. ImportDataFromXml copies the matching ones into
        /// observedConflicts as the same object references, so status changes made through either
        /// list are seen in both.
        /// </summary>
        private List<ConflictingApplication>                allConflicts;

        /// <summary>
        /// Hands the process under test to ConProcessExists, because List.Exists takes a predicate
        /// with no extra argument. Initialize sets it just before calling Exists and clears it in
        /// its finally block. It is static and therefore shared by all instances.
        /// </summary>
        static Process                                      gProcess;

        /// <summary>
        /// Entries that passed the OS, OEM id and mode filters in ImportDataFromXml; Initialize and
        /// the bulk Reset, Restart, Resolve and Ignore methods all work on this list.
        /// </summary>
        private List<ConflictingApplication>                observedConflicts;

        /// <summary>
        /// Hands the service under test to ConServiceExists, in the same way gProcess does for
        /// processes.
        /// </summary>
        static ServiceController                            gService;

        /// <summary>
        /// Copies of the entries found running in the last Initialize pass that need a decision;
        /// cleared at the start of every pass.
        /// </summary>
        private List<ConflictingApplication>                m_ConflictingApplicationsAlive;

        /// <summary>
        /// Set by Initialize when a running entry was found in the Undefined or NotHandle state; it
        /// is also that method's return value.
        /// </summary>
        private bool                                        isConfigChange;

        /// <summary>
        /// Guards loading, filtering and saving of the profile files. Monitor locks are reentrant,
        /// so ImportDataFromXml can call LoadProfile while already holding it.
        /// </summary>
        private static object                               lockConflictingApplications;

        /// <summary>
        /// Counter behind LoggTick. It is static, so all instances share one sequence.
        /// </summary>
        private static int                                  iLoggTick                   = 0;
        #endregion

        #region DLLs
        /// <summary>
        /// Kernel32 call that writes the short form of an existing path into the buffer and returns
        /// the length; CharSet.Auto selects the wide-character variant on NT systems.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern UInt32 GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)]   String lpszLongPath, 
            [MarshalAs(UnmanagedType.LPTStr)]   StringBuilder lpszShortPath, 
                                                UInt32 cchBuffer);
        #endregion

        #region Constructors and destructors
        /// <summary>
        /// Constructor
        /// </summary>
        static ConflictingApplications()
        {
            // Runs once per AppDomain before first use. It fills the static paths, OS family and
            // OEM id that ImportDataFromXml and Initialize compare against, then logs install
            // parameters.
            Tracer tracer           = new Tracer();
            lockConflictingApplications     = new object();

            String commonDir       = RegistryAccessor.CommonApplicationDataDirectory;
            String absoluteCommonXmlPath        = commonDir + DataStore.ConflictingApplicationsComFilename;
            commonXml               = DataStore.ConflictingApplicationsFilename;
            decisionsXml            = commonDir + DataStore.ConflictingApplicationsDecisionsProfileName;
            // Computed once, so a bin directory moved while the process runs is still compared
            // against the old short path.
            shortBinDirectory       = GetShortPathName(RegistryAccessor.BinDirectory);

            try
            {
                // The three existence checks only log; a missing file does not stop construction,
                // since LoadProfile checks the files again before it reads them.
                if(File.Exists(absoluteCommonXmlPath))
                {
                    FileInfo fiXml = new FileInfo(absoluteCommonXmlPath);
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "File {0} exists (IsReadOnly = {1}).", 
                        absoluteCommonXmlPath, fiXml.IsReadOnly.ToString());
                }
                else
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, "File {0} does not exist.", absoluteCommonXmlPath);
                }
                if (File.Exists(commonXml))
                {
                    FileInfo fiXml = new FileInfo(commonXml);
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "File {0} exists (IsReadOnly = {1}).", 
                        commonXml, fiXml.IsReadOnly.ToString());
                }
                else
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, "File {0} does not exist.", commonXml);
                }
                if (File.Exists(decisionsXml))
                {
                    FileInfo fiXml = new FileInfo(decisionsXml);
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "File {0} exists (IsReadOnly = {1}).", 
                        decisionsXml, fiXml.IsReadOnly.ToString());
                }
                else
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, "File {0} does not exist.", decisionsXml);
                }
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
            }

            // Windows NT 5.0 and 5.2 both map to W2K, 5.1 maps to XP, and any major version of 6
            // or above maps to VISTA. Any other version leaves operatingSystem null, so the OS
            // match in ImportDataFromXml only succeeds on "galrotro" entries.
            Version osVersion = Environment.OSVersion.Version;
            if (osVersion.Major == 5)
            {
                switch (osVersion.Minor)
                {
                    case 0:
                        operatingSystem = OperatingSystemTypes.W2K.ToString();
                        break;
                    case 1:
                        operatingSystem = OperatingSystemTypes.XP.ToString();
                        break;
                    case 2:
                        operatingSystem = OperatingSystemTypes.W2K.ToString();
                        break;
                    default:
                        break;
                }
            }
            else if (osVersion.Major >= 6)
            {
                operatingSystem = OperatingSystemTypes.VISTA.ToString();
            }
	
            ConAppManagement.MyLogger.Log(TraceLevel.Info, "Operating system: {0}.", operatingSystem);

            try
            {
                // If this read throws, oemId stays null. The OEM comparison in ImportDataFromXml
                // then throws, and that method catches the exception and returns false.
                oemId = RegistryAccessor.VF_OEMID;
                // An empty trim-character array makes TrimEnd remove trailing white space, the
                // same normalisation ImportDataFromXml applies before comparing.
                oemId = oemId.TrimEnd(new char[0]);
                ConAppManagement.MyLogger.Log(TraceLevel.Info, "OemId: {0}.", oemId);
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
            }

            ConAppManagement.MyLogger.Log(TraceLevel.Info, "OperatingSystemName: {0}.", 
                RegistryAccessor.OperatingSystemName);
            ConAppManagement.MyLogger.Log(TraceLevel.Info, "Install parameter: ConfAppsMode = {0}.", 
                RegistryAccessor.ConfAppsMode.ToString());
            ConAppManagement.MyLogger.Log(TraceLevel.Info, "Install parameter: ConfAppsModeStatus = {0}.", 
                RegistryAccessor.ConfAppsModeStatus.ToString());
            ConAppManagement.MyLogger.Log(TraceLevel.Info, "CA Manager file name: {0}.", 
                RegistryAccessor.ConflictingApplicationProcess);

            ConAppManagement.MyLogger.Log(TraceLevel.Info, "Embedded device found = {0}.", 
                RegistryAccessor.IsEmbedded.ToString());

            tracer.Dispose();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ConflictingApplications()
        {
            // Defaults used when no profile overrides them: automatic management, a ten-second
            // tick and three empty lists. Deserialization replaces the profile-backed values.
            Tracer tracer = new Tracer();

            this.buildVersion           = new BuildVersion();
            this.softwareManagement     = SoftwareManagement.AutoManage;
            this.timerTick              = TimerTicks.TICK_10_SECONDS;
            this.allConflicts           = new List<ConflictingApplication>();
            this.observedConflicts      = new List<ConflictingApplication>();
            this.m_ConflictingApplicationsAlive = new List<ConflictingApplication>();

            tracer.Dispose();
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Loads the profile into the caller's reference, then fills observedConflicts with the
        /// entries that fit this machine and the install mode. Returns false when the decisions
        /// file is missing, loading fails, the list is empty, the mode is off or unknown, or any
        /// exception occurs. On those early returns the caller's reference may already point to the
        /// loaded object. Call it before the first IsConAppConfigurationChange, because Initialize
        /// returns at once while observedConflicts is empty.
        /// </summary>
        public static bool ImportDataFromXml(ref ConflictingApplications conflicts)
        {
            Tracer tracer = new Tracer();
            try
            {
                lock(lockConflictingApplications)
                {
                    bool conAppPackageInstalled                     = false;
                    ConflictingAppsMode caManagerMode;
                    bool bConAppIsObserved                          = false;
                    bool bProcessWlan;
                    bool bProcessGsm;

                    // LoadProfile may replace the object the caller passed in, so every later
                    // access goes through the conflicts reference, not through this.
                    if (!LoadProfile(ref conflicts))
                    {
                        return false;
                    }            

                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "ConflictingApplications = {0}.", 
                        conflicts.ToString());

                    if ((conflicts.allConflicts == null) || (conflicts.allConflicts.Count == 0))
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, "No conflicts defined.");
                        return false;
                    }
                    else
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, "DEFINED CONFLICTS:");
                        foreach (ConflictingApplication ca in conflicts.allConflicts)
                        {
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, ca.ToString());
                        }
                    }

                    conAppPackageInstalled                          = true;
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "WLAN installed = {0}.",
                        conAppPackageInstalled.ToString());

                    
                    // Only CAMODE_OBSERVE_ALL sets the observed flag. Every other listed mode
                    // continues with the flag false, and CAMODE_OBSERVE_NOT or any unlisted value
                    // ends the import with false.
                    caManagerMode = RegistryAccessor.ConfAppsMode;
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "CA Manager mode = {0}.", caManagerMode.ToString());

                    bConAppIsObserved                               = false;
                    switch (caManagerMode)
                    {
                        // Observe all
                        case ConflictingAppsMode.CAMODE_OBSERVE_ALL: 
                            bConAppIsObserved                       = true;
                            break;

                        case ConflictingAppsMode.CAMODE_RESOLVE_ALL:
                        case ConflictingAppsMode.CAMODE_RESOLVE_ALL_INTERVAL_5SEC:
                        case ConflictingAppsMode.CAMODE_RESOLVE_ALL_INTERVAL_10SEC:
                        case ConflictingAppsMode.CAMODE_RESOLVE_ALL_INTERVAL_30SEC:
                        case ConflictingAppsMode.CAMODE_RESOLVE_ALL_INTERVAL_1MIN:
                        case ConflictingAppsMode.CAMODE_OBSERVE_ALL_INTERVAL_5SEC:
                        case ConflictingAppsMode.CAMODE_OBSERVE_ALL_INTERVAL_10SEC:
                        case ConflictingAppsMode.CAMODE_OBSERVE_ALL_INTERVAL_30SEC:
                        case ConflictingAppsMode.CAMODE_OBSERVE_ALL_INTERVAL_1MIN:
                        case ConflictingAppsMode.CAMODE_OBSERVE_ONLY_WLAN:
                        case ConflictingAppsMode.CAMODE_OBSERVE_ONLY_GSM: 
                            break;

                        // OFF
                        case ConflictingAppsMode.CAMODE_OBSERVE_NOT: 
                        default:
                            return false;
                    }

                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "OBSERVED CONFLICTS:");
                    // An entry passes when its OperatingSystem in upper case equals the detected
                    // family, or is the wildcard, and its OemId equals the trimmed local OEM id
                    // case-insensitively, or is the wildcard. For example, an entry with
                    // OperatingSystem "xp" and the wildcard OemId matches on an NT 5.1 machine
                    // whatever its OEM id. While operatingSystem is null, only wildcard entries
                    // pass.
                    foreach (ConflictingApplication ca in conflicts.allConflicts)
                    {
                        // Operating system
                        if ((operatingSystem == ca.OperatingSystem.ToUpper()) ||
                            (allIndicator == ca.OperatingSystem.ToLower()))
                        {
                            // OEMdevice ID
                            if ((oemId.ToLower().TrimEnd(new char[0]) == ca.OemId.ToLower()) ||
                                (allIndicator == ca.OemId.ToLower()))
                            {
                                // Initialize skips entries in these three states. Turning them
                                // into Kill at load time makes each such entry eligible again for
                                // ResolveOneConflict on the next tick.
                                if (ca.AppStatus == ApplicationStatus.ResolvedOnce ||
                                    ca.AppStatus == ApplicationStatus.Error ||
                                    ca.AppStatus == ApplicationStatus.InvalidVersion)
                                {
                                    ca.AppStatus = ApplicationStatus.Kill;
                                }

                                // Only the Wlan and Mobile type names set a flag. Entries of any
                                // other type pass in the general modes but are dropped in the two
                                // type-only modes.
                                bProcessWlan                = false;
                                bProcessGsm                 = false;

                                if (ca.ApplicationTyp == ApplicationTypes.Wlan.ToString())
                                {
                                    bProcessWlan            = true;
                                }
                                else if(ca.ApplicationTyp == ApplicationTypes.Mobile.ToString())
                                {
                                    bProcessGsm             = true;
                                }

                                // The two type-only modes add just entries of their own type and
                                // then skip the general branch with continue. All other modes fall
                                // through to the general branch below.
                                switch (RegistryAccessor.ConfAppsMode)
                                {
                                    case ConflictingAppsMode.CAMODE_OBSERVE_ONLY_WLAN:
                                        if (!bProcessWlan)
                                        {
                                            continue;
                                        }
                                        if (bConAppIsObserved)
                                        {
                                            ca.AppStatus    = ApplicationStatus.NotHandle;
                                        }
                                        conflicts.observedConflicts.Add(ca);
                                        ConAppManagement.MyLogger.Log(TraceLevel.Info, ca.ToString());
                                        continue;
                                    case ConflictingAppsMode.CAMODE_OBSERVE_ONLY_GSM:
                                        if (!bProcessGsm)
                                        {
                                            continue;
                                        }
                                        if (bConAppIsObserved)
                                        {
                                            ca.AppStatus    = ApplicationStatus.NotHandle;
                                        }
                                        conflicts.observedConflicts.Add(ca);
                                        ConAppManagement.MyLogger.Log(TraceLevel.Info, ca.ToString());
                                        continue;
                                    default:
                                        break;
                                }
                                
                                // In CAMODE_OBSERVE_ALL every added entry is forced to NotHandle.
                                // Initialize then reports it as needing a decision instead of
                                // resolving it.
                                if (conAppPackageInstalled || !bProcessWlan)
                                {
                                    if (bConAppIsObserved)
                                    {
                                        ca.AppStatus        = ApplicationStatus.NotHandle;
                                    }
                                    conflicts.observedConflicts.Add(ca);
                                    ConAppManagement.MyLogger.Log(TraceLevel.Info, ca.ToString());
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Converts a path to its short form through a 256-character buffer. The API's return value
        /// is not checked, so the result is whatever the buffer holds after the call.
        /// </summary>
        private static String GetShortPathName(String longPathName)
        {
            StringBuilder sbShortPath = new StringBuilder(256);
            GetShortPathName(longPathName, sbShortPath, (UInt32)(sbShortPath.Capacity));
            return sbShortPath.ToString();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Build version info
        /// </summary>
        public BuildVersion BuildVersionInfo
        {
            get { return buildVersion; }
            set { buildVersion = value; }
        }

        public SoftwareManagement ConflictingApplicationSoftwareManagement
        {
            get { return softwareManagement; }
            set { softwareManagement = value; }
        }

        public TimerTicks ConflictingApplicationTimerTick
        {
            get { return timerTick; }
            set { timerTick = value; }
        }

        public CAStatus ConflictingApplicationStatus
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Serialized as a sequence of ConflictingApplication elements; IsNullable=false means a
        /// null item is written with no element.
        /// </summary>
        [XmlArrayItem("ConflictingApplication", IsNullable=false)]
        public List<ConflictingApplication> ConflictingApplicationList
        {
            get { return allConflicts; }
            set { allConflicts = value; }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy, so its contents change each time
        /// Initialize runs. XmlIgnore keeps it out of the profile file.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public List<ConflictingApplication> LiveConflicts
        {
            get { return m_ConflictingApplicationsAlive; }
        }
        #endregion
                
        #region Private properties
        [XmlIgnore, Browsable(false)]
        public static String AllIndicator
        {
            get { return allIndicator; }
        }

        /// <summary>
        /// Excluded from XML and the property grid; reflects the result of the last Initialize
        /// pass.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public bool IsConfigChange
        {
            get { return isConfigChange; }
            set { isConfigChange = value; }
        }

        /// <summary>
        /// The getter changes state. Starting from 0, reads 1 to 11 raise the counter to 11 and
        /// return false, and read 12 sees 11, resets to 0 and returns true. It is true on every
        /// twelfth read, counted across all instances.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public bool LoggTick
        {
            get
            {
                if (iLoggTick.Equals(11))
                {
                    iLoggTick = 0;
                    return true;
                }

                iLoggTick++;
                return false;
            }
        }       
        #endregion

        #region Private methods
        /// <summary>
        /// One scan pass over observedConflicts. For each entry still in play, it finds matching
        /// live processes or running services, checks their version and location, records new
        /// instances, then acts on the entry's current status. Resolution goes through
        /// ResolveOneConflict; a needed decision sets isConfigChange and adds a copy to the alive
        /// list. Per-entry exceptions are caught, so one failing entry does not stop the others.
        /// The return value is whether any entry needs a decision.
        /// </summary>
        private bool Initialize()
        {
            string serviceName = string.Empty;
            Process[] procsPs1              = null;
            Process[] procsPs2              = null;
            ApplicationStatus appStatus;
            string conflictName;
            bool bConAppIsAlive;
            string parentName;
            string fileName;
            string retVal;
            string shortPath;
            ConflictingApplicationInstanz instanz;

            try
            {
                // Reset first so the return value reflects only this pass; the early return on an
                // empty list therefore yields false.
                isConfigChange = false;
                
                if(LoggTick)
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  CA Manager is alive and search " +
                        "ConflictingApplications with every Tick: {0} ", 
                        timerTick.ToString());
                }

                // The alive list is rebuilt from scratch on each pass, so LiveConflicts never
                // holds entries from an earlier tick.
                m_ConflictingApplicationsAlive.Clear();
                if (observedConflicts.Count == 0)
                {
                    return isConfigChange;
                }

                foreach (ConflictingApplication ca in this.observedConflicts)
                {
                    try
                    {
                        // Snapshot of the status before this pass changes it. The log lines below
                        // report this snapshot, while the action switches read ca.AppStatus, which
                        // the version and location checks may have changed.
                        appStatus = ca.AppStatus;
                        switch (appStatus)
                        {
                            case ApplicationStatus.ResolvedOnce:
                                continue;

                            case ApplicationStatus.Error:
                                continue;

                            case ApplicationStatus.InvalidVersion:
                                continue;

                            case ApplicationStatus.AccessDenied:
                                continue;

                            case ApplicationStatus.Alive:
                                continue;

                            default:
                                // serviceName comes from the entry's process or service id and
                                // parentName from its parent application name. For services,
                                // FindServiceConflicts may overwrite both through ref.
                                parentName      = ca.ParentAppName;
                                serviceName     = ca.ServiceProcessId;
                                bConAppIsAlive  = true;
                                // Library entries get no live check and no action, so they never
                                // contribute to isConfigChange.
                                switch (ca.RuntimeTyp)
                                {
                                    // Library
                                    case RuntimeTyps.Library:
                                        break;
                                    
                                    // Process
                                    case RuntimeTyps.Process:
                                        // GetProcessesByName expects the name without the .exe
                                        // extension and may return several instances; an empty
                                        // result leaves the entry untouched for this tick.
                                        procsPs1            = Process.GetProcessesByName(serviceName);
                                        if(procsPs1.Length==0)
                                            break;

                                        // bConAppIsAlive is set once per entry and not reset per
                                        // process, so once one instance fails a check, later
                                        // instances in the same array are not recorded and the
                                        // status switch below is skipped.
                                        foreach(Process procPs1 in procsPs1)
                                        {
                                            fileName        = string.Empty;

                                            ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  >>>>  >>>>  >>>> ");
                                            try
                                            {
                                                // Reading MainModule needs query rights on the
                                                // process; a denial surfaces as the Win32Exception
                                                // handled below.
                                                if (!procPs1.HasExited)
                                                {
                                                    fileName    = procPs1.MainModule.FileName;
                                                    ca.FileLocation     = fileName;
                                                    string version = procPs1.MainModule.FileVersionInfo.ProductVersion;
                                                    ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  " +
                                                        "PROCESS found: {0}, ID: {1}", fileName, procPs1.Id.ToString());
                                                    WriteProcessInfos(procPs1);

                                                    // A version mismatch marks the entry InvalidVersion.
                                                    // Initialize skips that state from then on, until
                                                    // ImportDataFromXml turns it back into Kill on the
                                                    // next load.
                                                    retVal      = DiscoverVersion(ca.AppVersion, version);
                                                    if (retVal.Equals("-1"))
                                                    {
                                                        bConAppIsAlive          = false;
                                                        ca.AppStatus            = ApplicationStatus.InvalidVersion;
                                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                            " >>>>  ConflictingApplication {0} - {1} doesn't have the " +
                                                            "sought-after version: {2}", 
                                                            fileName, ca.AppVersion, version);
                                                    }

                                                    // Both sides use the short form, so a long path and
                                                    // its 8.3 alias under the bin directory still match.
                                                    // Such a process belongs to this installation and is
                                                    // excluded through the InvalidVersion status.
                                                    shortPath = GetShortPathName(fileName);
                                                    if (shortPath.StartsWith(shortBinDirectory, 
                                                        StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        bConAppIsAlive          = false;
                                                        ca.AppStatus            = ApplicationStatus.InvalidVersion;
                                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                            " ConflictingApplication {0} - is from our BIN directory", 
                                                            shortPath);
                                                    }
                                                }
                                                else
                                                {
                                                    // An exited process ends the loop over all remaining
                                                    // instances of this entry and suppresses the status
                                                    // switch.
                                                    bConAppIsAlive      = false;
                                                    break;
                                                }
                                            }
                                            catch (Win32Exception w32ex)
                                            {
                                                // Access denied is only logged and leaves the alive
                                                // flag as it was, so the status switch below still
                                                // runs. Any other native error marks the entry
                                                // Error, which later passes skip.
                                                if (ERROR_ACCESS_DENIED.Equals(w32ex.NativeErrorCode))
                                                {
                                                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                        " Process: {0} returned: Access denied!", 
                                                        serviceName);
                                                }
                                                else
                                                {
                                                    ConAppManagement.MyLogger.Log(TraceLevel.Error, w32ex);
                                                    bConAppIsAlive      = false; 
                                                    ca.AppStatus        = ApplicationStatus.Error;
                                                }
                                            }
                                            
                                            if (bConAppIsAlive)
                                            {
                                                // Published for ConProcessExists, which compares
                                                // each stored instance's name with this process's
                                                // lowercased name.
                                                gProcess                = procPs1;
                                                // A new instance is added only when no stored
                                                // instance has the same name. Several running copies
                                                // of one executable therefore produce one instance
                                                // entry.
                                                if (!ca.ProcessInstanceList.Exists(ConProcessExists))
                                                {
                                                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                        " Add new process instance: {0}.", procPs1.ProcessName);
                                                    instanz             = new ConflictingApplicationInstanz(
                                                        serviceName, fileName, ca);
                                                    ca.FileLocation     = fileName;
                                                    ca.ProcessInstanceList.Add(instanz);
                                                }
                                                else
                                                {
                                                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                                                        " >>>>  Process Instanz already exist: {0}.", fileName);
                                                }
                                            }
                                        }

                                        // If there is no special error with the Process, try to resolved it.
                                        if (bConAppIsAlive)
                                        {
                                            ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                                                " >>>>  Handle Process: {0} with following status: {1}. ", 
                                                parentName, appStatus.ToString());
                                            // Undefined and NotHandle both report the entry as
                                            // needing a decision, and switch management to
                                            // individual. Undefined is also moved to NotHandle so
                                            // the entry keeps that state on later passes. Close
                                            // and Kill resolve through ResolveOneConflict. The
                                            // remaining states take no action.
                                            switch (ca.AppStatus)
                                            {
                                                case ApplicationStatus.Displayed:
                                                    break;

                                                case ApplicationStatus.AccessDenied:
                                                    break;

                                                case ApplicationStatus.ResolvedOnce:
                                                    break;

                                                case ApplicationStatus.InvalidVersion:
                                                    break;

                                                case ApplicationStatus.Undefined:
                                                    this.isConfigChange     = true;
                                                    ca.AppStatus            = ApplicationStatus.NotHandle;
                                                    softwareManagement      = SoftwareManagement.IndividuallyManage;
                                                    this.m_ConflictingApplicationsAlive.Add(
                                                        new ConflictingApplication(ca));
                                                    break;

                                                // ResolveOneConflict passes the name to every
                                                // observed entry, so each entry's Resolve decides
                                                // whether that name concerns it.
                                                case ApplicationStatus.Close:
                                                    ResolveOneConflict(serviceName);
                                                    break;

                                                case ApplicationStatus.Kill:
                                                    ResolveOneConflict(serviceName);
                                                    break;

                                                case ApplicationStatus.NotHandle:
                                                    this.isConfigChange     = true;
                                                    softwareManagement      = SoftwareManagement.IndividuallyManage;
                                                    this.m_ConflictingApplicationsAlive.Add(
                                                        new ConflictingApplication(ca));
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  >>>>  >>>>  >>>> ");
                                        break;

                                    // Service entries use the service database rather than a
                                    // process lookup. After the service is found, its process of
                                    // the same name is checked for version, and the entry is
                                    // recorded as an instance.
                                    case RuntimeTyps.Service:
                                        bConAppIsAlive          = true;
                                        // A match on display name rewrites serviceName to the
                                        // service's lowercased ServiceName. The instance record
                                        // and ResolveOneConflict below then use that name.
                                        ServiceController scService 
                                            = FindServiceConflicts(ref serviceName, ref parentName);
                                        // A service that is missing or not running leaves the
                                        // entry unchanged for this tick.
                                        if (scService == null || 
                                            !ServiceControllerStatus.Running.Equals(scService.Status))
                                        {
                                            break;
                                        }
                                        conflictName             = scService.ServiceName;
                                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  >>>>  >>>>  >>>> ");
                                        ConAppManagement.MyLogger.Log(TraceLevel.Verbose, 
                                            " >>>>  SERVICE found. ServiceName: " + conflictName + 
                                            " DisplayName: " + scService.DisplayName);
                                        WriteServiceInfos(scService);
                                        fileName = string.Empty;
                                        try
                                        {
                                            // Assumes the service's process image has the same
                                            // name as the service; when none does, the entry is
                                            // still handled through the status switch with an
                                            // empty file location.
                                            procsPs2    = Process.GetProcessesByName(conflictName);
                                            foreach (Process procPs2 in procsPs2)
                                            {
                                                if (!procPs2.HasExited)
                                                {
                                                    fileName      = procPs2.MainModule.FileName;
                                                    ca.FileLocation        = fileName;
                                                    string version = procPs2.MainModule.FileVersionInfo.ProductVersion;
                                                    ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  " +
                                                        "PROCESS found: {0}, ID: {1}", 
                                                        fileName, procPs2.Id.ToString());

                                                    retVal  = DiscoverVersion(ca.AppVersion, version);
                                                    if (retVal.Equals("-1"))
                                                    {
                                                        bConAppIsAlive = false;
                                                        ca.AppStatus   = ApplicationStatus.InvalidVersion;
                                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                            " >>>>  ConflictingApplication {0} - " + 
                                                            "{1} doesn't have the sought-after version: {2}", 
                                                            fileName, ca.AppVersion, version);
                                                    }
                                                    if (bConAppIsAlive)
                                                    {
                                                        // Published for ConServiceExists, which compares
                                                        // stored instance names with this service's
                                                        // lowercased ServiceName.
                                                        gService    = scService;
                                                        if (!ca.ProcessInstanceList.Exists(ConServiceExists))
                                                        {
                                                            ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                                " Add new service instance: {0}.", 
                                                                scService.DisplayName);
                                                            instanz = new ConflictingApplicationInstanz(
                                                                serviceName, fileName, ca);
                                                            ca.FileLocation = fileName;
                                                            ca.ProcessInstanceList.Add(instanz);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    bConAppIsAlive  = false;
                                                }
                                            }
                                        }
                                        catch (Win32Exception w32exProcess)
                                        {
                                            // Unlike the process path, access denied here sets
                                            // AccessDenied, which later passes skip. Either branch
                                            // suppresses the status switch for this entry.
                                            if (ERROR_ACCESS_DENIED.Equals(w32exProcess.NativeErrorCode))
                                            {
                                                ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                                    " >>>>  Service/Process access denied: {0}. ", 
                                                    scService.ServiceName);
                                                ca.AppStatus            = ApplicationStatus.AccessDenied;
                                            }
                                            else
                                            {
                                                ConAppManagement.MyLogger.Log(TraceLevel.Error, 
                                                    w32exProcess);
                                                ca.AppStatus            = ApplicationStatus.Error;
                                            }
                                            // This break leaves the runtime-type switch, bypassing
                                            // the status switch and the closing log line.
                                            bConAppIsAlive              = false;
                                            break;
                                        }                                

                                        // If there is no special error with the Process, try to resolved it.
                                        if (bConAppIsAlive)
                                        {
                                            ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                                                " >>>>  Handle Service: {0} with following status: {1}. ", serviceName, 
                                                appStatus.ToString());
                                            // Same handling as for processes, except that the
                                            // resolving states are Kill and Stop rather than Close
                                            // and Kill.
                                            switch (ca.AppStatus)
                                            {
                                                case ApplicationStatus.Displayed:
                                                    break;

                                                case ApplicationStatus.AccessDenied:
                                                    break;

                                                case ApplicationStatus.ResolvedOnce:
                                                    break;

                                                case ApplicationStatus.InvalidVersion:
                                                    break;

                                                case ApplicationStatus.Undefined:
                                                    this.isConfigChange = true;
                                                    ca.AppStatus        = ApplicationStatus.NotHandle;
                                                    softwareManagement  = SoftwareManagement.IndividuallyManage;
                                                    this.m_ConflictingApplicationsAlive.Add(new ConflictingApplication(ca));
                                                    break;

                                                case ApplicationStatus.Kill:
                                                    ResolveOneConflict(serviceName);
                                                    break;

                                                case ApplicationStatus.Stop:
                                                    ResolveOneConflict(serviceName);
                                                    break;

                                                case ApplicationStatus.NotHandle:
                                                    this.isConfigChange     = true;
                                                    softwareManagement      = SoftwareManagement.IndividuallyManage;
                                                    this.m_ConflictingApplicationsAlive.Add(new ConflictingApplication(ca));
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  >>>>  >>>>  >>>> ");
                                        break;

                                    // Other and unknown runtime types are logged on every pass and
                                    // never acted on.
                                    case RuntimeTyps.Other:
                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                            " ConflictingApplication.RuntimeTyps.Other ");
                                        break;
                                    default:
                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " default ");
                                        break;
                                }
                                // Leaves the outer status switch, so control reaches the per-entry
                                // disposal below.
                                break;
                        }
                    }
                    catch (Win32Exception w32exTop)
                    {
                        // These catches apply per entry, so the loop continues with the next one.
                        // Their order matters: Win32Exception and InvalidOperationException both
                        // derive from SystemException and would otherwise be caught by the broader
                        // handler.
                        ConAppManagement.MyLogger.Log(TraceLevel.Error, w32exTop.Message.ToString());
                        if (ERROR_ACCESS_DENIED.Equals(w32exTop.NativeErrorCode))
                        {
                            ConAppManagement.MyLogger.Log(TraceLevel.Warning, 
                                "Process: {0} can not stop! Access is denied!", serviceName);
                            ca.AppStatus = ApplicationStatus.AccessDenied;
                        }
                    }
                    catch (InvalidOperationException ioex)
                    {
                        // Only logged; the status stays the same, so the entry is retried on the
                        // next tick.
                        ConAppManagement.MyLogger.Log(TraceLevel.Error, ioex);
                    }
                    catch (SystemException sex)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Error, sex);
                        ca.AppStatus = ApplicationStatus.Error;
                    }
                    catch(Exception ex)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                        ca.AppStatus = ApplicationStatus.Error;
                    }

                    // The processes are released and their arrays cleared after each entry so the
                    // next entry does not see stale references. The finally block repeats this for
                    // the exit paths.
                    if (procsPs1 != null)
                    {
                        Array.ForEach(procsPs1, process => process.Dispose());
                        Array.Clear(procsPs1, 0, procsPs1.Length);
                        procsPs1 = null;
                    }
                    if (procsPs2 != null)
                    {
                        Array.ForEach(procsPs2, process => process.Dispose());
                        Array.Clear(procsPs2, 0, procsPs2.Length);
                        procsPs2 = null;
                    }
                }
                // Also reached when every entry was skipped, in which case the result is false.
                return isConfigChange;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return isConfigChange;
            }
            finally
            {
                // Clearing the static handoff fields keeps the predicates from matching against a
                // process or service left over from an earlier pass.
                gProcess                = null;
                gService                = null;
                if (procsPs1 != null)
                {
                    Array.ForEach(procsPs1, process => process.Dispose());
                    Array.Clear(procsPs1, 0, procsPs1.Length);
                    procsPs1 = null;
                }
                if (procsPs2 != null)
                {
                    Array.ForEach(procsPs2, process => process.Dispose());
                    Array.Clear(procsPs2, 0, procsPs2.Length);
                    procsPs2 = null;
                }
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Before writing, each entry in allConflicts is paired with the first observed entry that
        /// has the same parent name and OS, and the same OemId and AppVersion or the wildcard in
        /// the primary. The primary is then removed from observedConflicts and the observed one
        /// appended. The whole object is then serialized to the decisions file. Returns false if
        /// anything throws.
        /// </summary>
        public bool SaveProfile()
        {
            Tracer tracer = new Tracer();
            try
            {
                lock(lockConflictingApplications)
                {
                    try
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " >>>>  Serialize following changes.");
                        foreach (ConflictingApplication primaerListe in allConflicts)
                        {
                            foreach (ConflictingApplication secundaerListe in observedConflicts)
                            {
                                // The comparisons are case-sensitive except for the wildcard
                                // checks, which lowercase only the primary's value.
                                if (primaerListe.ParentAppName.Equals(secundaerListe.ParentAppName) &&
                                    primaerListe.OperatingSystem.Equals(secundaerListe.OperatingSystem) &&
                                    (primaerListe.OemId.Equals(secundaerListe.OemId) ||
                                    (primaerListe.OemId.ToLower().Equals(allIndicator)))
                                    &&
                                    (primaerListe.AppVersion.Equals(secundaerListe.AppVersion) ||
                                    (primaerListe.AppVersion.ToLower().Equals(allIndicator))))
                                {
                                    // observedConflicts is changed inside its own enumeration; the
                                    // break right after stops that enumeration before the next
                                    // step would throw.
                                    observedConflicts.Remove(primaerListe);
                                    observedConflicts.Add(secundaerListe);
                                    ConAppManagement.MyLogger.Log(TraceLevel.Info, secundaerListe.ToString());
                                    break;
                                }
                            }
                        }

                        ConAppManagement.MyLogger.Log(TraceLevel.Info, ToString());

                        ConflictingApplicationsSerializer ser = new ConflictingApplicationsSerializer();
                        // Writes the complete object, including allConflicts through the
                        // ConflictingApplicationList property, to the decisions path that
                        // LoadProfile reads.
                        Utilities.Serialize(decisionsXml, ser, this);
                    }
                    catch (Exception ex)
                    {
                        tracer.WriteErrorLine(ex);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Reads the decisions file into the caller's reference. If the registry holds a profile
        /// version that differs from the common file's, it rebuilds the profile from the common
        /// file, carrying over matching entries and the stored settings, and returns that instead.
        /// In both success paths the common file's version is written back to the registry. Returns
        /// false when a needed file is missing or anything throws.
        /// </summary>
        private static bool LoadProfile(ref ConflictingApplications conflicts)
        {
            Tracer tracer = new Tracer();
            try
            {
                lock(lockConflictingApplications)
                {
                    if (!File.Exists(decisionsXml))
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, "Decisions XML file is not found: {0}.", 
                            decisionsXml);

                        return false;
                    }
                    ConflictingApplicationsSerializer serializeConflictingApps 
                        = new ConflictingApplicationsSerializer();
                    // Replaces the caller's object with the deserialized one; ImportDataFromXml
                    // works on this new reference from here on.
                    conflicts= (ConflictingApplications)Utilities.Deserialize(decisionsXml, 
                        serializeConflictingApps, conflicts, true);
                    String ownVersion = RegistryAccessor.ConfAppsProfileVersion;

                    // The version is read by XPath from the common file before that file's
                    // existence is checked below.
                    String commVersion = Utilities.ReadXmlElement(commonXml, "//BuildVersionInfo/VersionInfo");
                    // An empty or missing registry version skips the merge and only records the
                    // common version. When versions match, the decisions file is kept as is.
                    if (!String.IsNullOrEmpty(ownVersion) && !commVersion.Equals(ownVersion))
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, "Make XML file update to version: {0}.", 
                            commVersion);
                        ConflictingApplications activConflicts  = new ConflictingApplications();
                        if(!File.Exists(commonXml))
                        {
                            ConAppManagement.MyLogger.Log(TraceLevel.Warning, "Common XML file is not found: {0}.", 
                                commonXml);
                            return false;
                        }
                        ConflictingApplicationsSerializer serializer = new ConflictingApplicationsSerializer();
                        activConflicts= (ConflictingApplications)Utilities.Deserialize(commonXml, serializer, 
                            activConflicts, true);
                        // Entries are paired by ParentAppId. Entries only in the common file keep
                        // its values, and entries only in the decisions file are dropped, because
                        // the common file's list becomes the result.
                        foreach (ConflictingApplication conAppFile in activConflicts.allConflicts)
                        {
                            foreach (ConflictingApplication conLive in conflicts.allConflicts)
                            {
                                if (conAppFile.ParentAppId.Equals(conLive.ParentAppId))
                                {
                                    conAppFile.Update(conLive);

                                    break;
                                }
                            }
                        }
                        // Creation date, management mode and status come from the decisions
                        // profile, so these settings survive the update.
                        activConflicts.buildVersion.CreationDate = conflicts.buildVersion.CreationDate;
                        activConflicts.softwareManagement = conflicts.softwareManagement;
                        activConflicts.status = conflicts.status;
                        RegistryAccessor.ConfAppsProfileVersion = commVersion;
                        conflicts = activConflicts;
                        return true;
                    }
                    // Reached when no merge is needed; the registry then records the common file's
                    // version.
                    RegistryAccessor.ConfAppsProfileVersion = commVersion;
                    return true;
                }
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Resets every observed entry and switches to individual management. An exception stops
        /// the loop, leaving earlier entries reset and later ones not, and returns false.
        /// </summary>
        public bool ResetAllConflicts()
        {
            Tracer tracer = new Tracer();
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, "RESET ALL CONFLICTS.");

                foreach (ConflictingApplication ca in observedConflicts)
                {
                    ca.Reset();
                }
                this.softwareManagement = SoftwareManagement.IndividuallyManage;
                return true;
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Restarts every observed entry; like the other bulk operations, an exception leaves the
        /// list partly processed and returns false.
        /// </summary>
        public bool RestartAllConflicts()
        {
            Tracer tracer = new Tracer();
            try
            {                
                ConAppManagement.MyLogger.Log(TraceLevel.Info, "RESTART ALL CONFLICTS.");
                foreach (ConflictingApplication ca in observedConflicts)
                {
                    ca.Restart();
                }
                return true;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Offers the name to every observed entry, not just the first that matches; each entry's
        /// Resolve decides whether that name applies to it. Initialize calls this for entries in a
        /// resolving state.
        /// </summary>
        public bool ResolveOneConflict(String conflictName)
        {
            Tracer tracer = new Tracer();
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, "RESOLVE ONE CONFLICT: {0}.", conflictName);
                foreach (ConflictingApplication ca in observedConflicts)
                {
                    ca.Resolve(conflictName);
                }
                return true;
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Resolves every observed entry with no name filter; stops at the first exception and
        /// returns false.
        /// </summary>
        public bool ResolveAllConflicts()
        {
            Tracer tracer = new Tracer();
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, "RESOLVE ALL CONFLICTS.");
                foreach (ConflictingApplication ca in observedConflicts)
                {
                    ca.Resolve();
                }
                return true;
            }
            catch (Exception ex)
            {
                
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Applies Ignore to every observed entry in order; stops at the first exception and
        /// returns false.
        /// </summary>
        public bool IgnoreAllConflicts()
        {
            Tracer tracer = new Tracer();
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, "IGNORE ALL CONFLICTS.");
                foreach (ConflictingApplication ca in observedConflicts)
                {
                    ca.Ignore();
                }
                return true;
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Set conflict status.
        /// </summary>
        /// <param name="conflictName"></param>
        /// <param name="status"></param>
        public void SetConflictStatus(String conflictName, ApplicationStatus status)
        {
            // Passes the name and status to every observed entry. There is no catch, so an
            // exception from SetStatus reaches the caller.
            Tracer tracer = new Tracer();
            foreach (ConflictingApplication ca in observedConflicts)
            {
                ca.SetStatus(conflictName, status);
            }
            tracer.Dispose();
        }

        /// <summary>
        /// Start the method whenever a device gets connected.
        /// </summary>
        /// <returns></returns>
        public bool IsConAppConfigurationChange()
        {
            // Runs one Initialize pass and reports whether any running entry now needs a decision.
            try
            {
                if (Initialize())
                {
                    return true;
                }
                
                return false;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, " Exception: {0}. ", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns a String that represents the current Object.
        /// </summary>
        /// <returns><see cref="String"/> that represents this <see cref="Object"/>.</returns>
        public override string ToString()
        {
            // Summarises only the build version, management mode, tick and status, not the entry
            // lists. It returns null if formatting throws.
            StringBuilder sb = new StringBuilder();
            try
            {
                sb.Append(" BUILDVERSION:" + buildVersion.ToString());
                sb.Append(",SOFTWAREMANAGEMENT:" + softwareManagement.ToString());
                sb.Append(",TIMERTICK:" + timerTick.ToString());
                sb.Append(",STATUS:" + status.ToString());

                return sb.ToString();
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return null;
            }
        }

        /// <summary>
        /// Saves the profile and logs. SaveProfile reports failure through its return value, which
        /// is not checked here, so this returns true whenever SaveProfile returns normally.
        /// </summary>
        public bool Finalize()
        {            
            Tracer tracer = new Tracer();
            try
            {
                SaveProfile ();

                ConAppManagement.MyLogger.Log(TraceLevel.Verbose, " Conflicting Application Managment finalize! ");
                return true;
            }
            catch (Exception ex)
            {
                tracer.WriteErrorLine(ex);
                return false;
            }
            finally
            {
                tracer.WriteTraceLine("Finalize!!");
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Converts a tick setting to milliseconds from the enum's underlying integer. TICK_NONE
        /// gives 0, and members not listed give 60000.
        /// </summary>
        public static int TimerTickToInt(TimerTicks timerTick)
        {
            Int32 milliseconds = 0;
            switch (timerTick)
            {
                case TimerTicks.TICK_NONE:
                    break;

                case TimerTicks.TICK_5_SECONDS:
                case TimerTicks.TICK_10_SECONDS:
                case TimerTicks.TICK_30_SECONDS:
                    // For these three members the underlying integer is multiplied by 1000; an
                    // underlying value of 10 would give 10000 ms.
                    milliseconds = ((Int32)timerTick) * 1000;
                    break;

                case TimerTicks.TICK_1_SECOND:
                case TimerTicks.TICK_15_SECONDS:
                case TimerTicks.TICK_1_MINUTE:
                case TimerTicks.TICK_2_MINUTES:
                    // For these four members the underlying integer is multiplied by 60000; an
                    // underlying value of 2 would give 120000 ms.
                    milliseconds = ((Int32)timerTick) * 60000;
                    break;

                default:
                    return 60000;
            }
            return milliseconds;
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Matches a running process's product version against the profile's version list.
        /// "galrotro" in the list matches any version and is returned as is. Otherwise the list is
        /// split on ':' and each entry must equal the process version exactly, with no trimming and
        /// case preserved. For example "1.2:1.3" matched against "1.3" returns "1.3", and against
        /// "1.4" returns "-1". Callers check for the string "-1" to detect a mismatch, and any
        /// exception also yields "-1".
        /// </summary>
        private static String DiscoverVersion(String versions, String processVersion)
        {
            try
            {
                if (versions.ToLower().Equals(allIndicator))
                {
                    return versions;
                }

                string patern = ":";
                char[] delimeter = patern.ToCharArray();
                string[] split = null;
                split = versions.Split(delimeter);
                foreach (string s in split)
                {
                    if (s.Equals(processVersion))
                    {
                        return s;
                    }
                }
                return "-1";
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return "-1";
            }
        }

        /// <summary>
        /// Predicate for List.Exists in Initialize. It reads the process from gProcess, matches
        /// when the stored instance name equals that process's name in lower case, and is false
        /// when gProcess is null or reading the name throws.
        /// </summary>
        private static bool ConProcessExists(ConflictingApplicationInstanz conAppIns)
        {
            try
            {
                if (gProcess != null)
                {
                    // Plain == is case-sensitive, so a stored name with any upper-case letter
                    // never matches here.
                    if (conAppIns.ProcessServiceName == gProcess.ProcessName.ToLower())
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Instanz available: " + gProcess.ProcessName);
                        return true;
                    }
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, " Instanz not available: " + gProcess.ProcessName);
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Counterpart of ConProcessExists for services; it matches the stored name against
        /// gService's lowercased ServiceName and is false when gService is null.
        /// </summary>
        private static bool ConServiceExists(ConflictingApplicationInstanz conAppIns)
        {
            try
            {
                if (gService != null)
                {
                    if (conAppIns.ProcessServiceName == gService.ServiceName.ToLower())
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Instanz available: " + 
                            gService.DisplayName + " " + gService.ServiceName);
                        return true;
                    }
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, " Instanz not available: " + 
                        gService.DisplayName + " " + gService.ServiceName);
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Logs every installed service with its status at verbose level. A per-service try means a
        /// status that cannot be read is logged as unavailable and does not stop the list.
        /// </summary>
        public static void DebugAllServices()
        {
            try
            {
                ServiceController[] listService;
                string status = string.Empty;
                listService = System.ServiceProcess.ServiceController.GetServices();
                ConAppManagement.MyLogger.Log(TraceLevel.Verbose, "***** Services on the local computer:  *****");
                foreach (ServiceController scService in listService)
                {
                    status      = string.Empty;
                    try
                    {
                        status = scService.Status.ToString();
                    }
                    catch (Exception)
                    {
                        status = "Information not available. ";
                    }
                    ConAppManagement.MyLogger.Log(TraceLevel.Verbose, "Service: {0}. Status: {1}.", 
                        scService.ServiceName, status);
                }
                ConAppManagement.MyLogger.Log(TraceLevel.Verbose, "*******************************");
            }
            catch (Exception ex)
            {
               ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
            }
        }

        /// <summary>
        /// Logs a service's names, status, type, stop abilities and dependencies in both
        /// directions, then the details of any process named like the service. Returns false on any
        /// exception.
        /// </summary>
        public static Boolean WriteServiceInfos(ServiceController scService)
        {
            Process[] procsPs               = null;
            ServiceController[] scDependent;
            ServiceController[] scOn;

            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " SERVICE INFOS: {0}.", 
                    scService.DisplayName.ToString());
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " ServiceName: {0}.", 
                    scService.ServiceName.ToString());
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " Status: {0}.", scService.Status);
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " ServiceType: {0}.", 
                    scService.ServiceType.ToString());
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " MachineType: {0}.", 
                    scService.MachineName.ToString());
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " CanShutdown: {0}.", 
                    scService.CanShutdown.ToString());
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " CanStop: {0}.", 
                    scService.CanStop.ToString());

                // DependentServices are services that need this one; ServicesDependedOn, read
                // below, are services this one needs.
                scDependent = scService.DependentServices;
                if (scDependent.Length == 0)
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                        " There are no services dependent on {0}.", scService.ServiceName);
                }
                else
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                        " Services dependent on {0}.", scService.ServiceName);
                    foreach (ServiceController scTemp in scDependent)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " {0}.", scTemp.DisplayName);
                    }
                }

                scOn = scService.ServicesDependedOn;
                if (scOn.Length == 0)
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                        " {0} service is not dependent on any other services.", scService.ServiceName);
                }
                else
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                        " {0} service is dependent on the following:", scService.ServiceName);
                    foreach (ServiceController scTemp in scOn)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " {0}", scTemp.DisplayName);
                    }
                }

                ConAppManagement.MyLogger.Log(TraceLevel.Info, " Processinformation of the service. ");
                // Assumes the process name equals the service name; when no process has that name,
                // no process details are logged.
                procsPs                 = Process.GetProcessesByName(scService.ServiceName);
                if (procsPs.Length != 0)
                {
                    foreach (Process procPs in procsPs)
                    {
                        WriteProcessInfos(procPs);
                    }
                }
                return true;
            }
            catch (Win32Exception w32ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, w32ex);
                return false;
            }
            catch(Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
            finally
            {
                // The array is cleared without disposing its Process objects, and a full
                // collection is forced afterwards.
                if (procsPs != null)
                {
                    Array.Clear(procsPs, 0, procsPs.Length);
                    procsPs = null;
                }
                scService               = null;
                scDependent             = null;
                scOn                    = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Scans all services and returns the first running one whose lowercased ServiceName equals
        /// sServiceName or whose DisplayName equals sDisplayName exactly. On a display-name match
        /// it writes the lowercased service name back through sServiceName. Returns null when
        /// nothing matches or enumeration throws.
        /// </summary>
        private static ServiceController FindServiceConflicts(ref string sServiceName, ref string sDisplayName)
        {
            ServiceController[] listService;
            try
            {
                listService = ServiceController.GetServices();
                foreach (ServiceController scServiceTemp in listService)
                {
                    if (ServiceControllerStatus.Running.Equals(scServiceTemp.Status))
                    {
                        string test = scServiceTemp.ServiceName.ToLower();
                        // sServiceName is not lowercased here, so a profile value with upper-case
                        // letters can only match by display name.
                        if (test == sServiceName)
                        {
                            return scServiceTemp;
                        }
                        // The display-name test is case-sensitive, and the service-name test comes
                        // first for each service, so a service matching both is reported without
                        // rewriting sServiceName.
                        if (scServiceTemp.DisplayName == sDisplayName)
                        {
                            sServiceName = test;
                            return scServiceTemp;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return null;
            }
            finally
            {
                listService         = null;
            }
        }
        #endregion

        #region Processes
        /// <summary>
        /// Logs every running process with its id, main module path and product version at verbose
        /// level. Processes whose module cannot be read are logged with a placeholder instead of
        /// being skipped.
        /// </summary>
        public static void DebugAllProcs()
        {
            try
            {
                Process[] procsPs = Process.GetProcesses();
                ConAppManagement.MyLogger.Log(TraceLevel.Verbose, "***** Get all running Processes !! *****");
                foreach (Process procPs in procsPs)
                {
                    ProcessModule processModule;
                    string fileName = string.Empty;
                    string productVersion = string.Empty;

                    try
                    {
                        processModule   = procPs.MainModule;
                        fileName        = processModule.FileName;
                        productVersion  = processModule.FileVersionInfo.ProductVersion;
                    }
                    catch (Exception)
                    {
                        fileName        = "Information not available. ";
                        productVersion  = "Information not available. ";
                    }

                    ConAppManagement.MyLogger.Log(TraceLevel.Verbose, 
                        "Process: {0}, (procId: {1}, FileName: {2}, ProductVersion: {3}.", 
                        procPs.ProcessName, procPs.Id.ToString(), fileName, productVersion);
                }
                ConAppManagement.MyLogger.Log(TraceLevel.Verbose, "****************************************");
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
            }
        }

        /// <summary>
        /// Logs a process's module details and its owner through WMI. Returns false if the process
        /// has exited or any exception reaches the outer catch.
        /// </summary>
        public static bool WriteProcessInfos(Process process)
        {
            string sUser;
            string sDomain;
            string sowner;
            ObjectQuery oquery;
            ManagementObjectSearcher query;

            try
            {
                // Failures reading MainModule, such as access denied, are swallowed here so that
                // the WMI owner query below still runs.
                try
                {
                    if (process.HasExited)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Process has terminated. ");
                        return false;
                    }
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, " PROCESS infos: {0}{1}. ", 
                        Environment.NewLine, process.MainModule.FileVersionInfo);
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                        " Process main module's base: {0}.", process.MainModule.BaseAddress);
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, 
                        " Process main module's Entry point address: {0}.", process.MainModule.EntryPointAddress);
                }
                catch (Exception)
                {
                }

                ConAppManagement.MyLogger.Log(TraceLevel.Info, " PROCESS ID: {0}", process.Id.ToString());
                // Win32_Process selected by id. Each returned object is asked for its owner and
                // owner SID through WMI method calls.
                oquery      = new ObjectQuery("Select * from Win32_Process Where ProcessID = '" + process.Id + "'");
                query       = new ManagementObjectSearcher(oquery);
                if (query.Get().Count != 0)
                {
                    foreach (ManagementObject returnValue in query.Get())
                    {
                        // GetOwner writes its out parameters back into this array, with the user
                        // name at index 0 and the domain at index 1; either may be null when the
                        // owner cannot be resolved.
                        string[] methodInfos = new string[2];
                        returnValue.InvokeMethod("GetOwner", (object[])methodInfos);
                        sUser   = methodInfos[0];
                        if (sUser == null)
                        {
                            sUser   = string.Empty;
                        }
                        sDomain = methodInfos[1];
                        if (sDomain == null)
                        {
                            sDomain = string.Empty;
                        }

                        // GetOwnerSid writes the owner's SID string into index 0, which is logged
                        // as it is, even if null.
                        string[] sOwnerSID  = new string[1];
                        returnValue.InvokeMethod("GetOwnerSid", (object[])sOwnerSID);
                        sowner  = sOwnerSID[0];
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Process User: {0}.", sUser);
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Process Domain: {0}.", sDomain);
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Process OwnerSID: {0}.", sowner);
                    }
                }
                return true;
            }
            catch (Win32Exception w32ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, w32ex);
                return false;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
            finally
            {
                process             = null;
            }
        }
        #endregion
    }
}
