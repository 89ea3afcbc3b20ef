/*
 * Runs a single-instance background manager that loads a list of conflicting applications from
 * XML, then loops for as long as the MobileConnect process lives, acting on a shared protocol
 * object that other senders write to a watched file. Main takes a global mutex and reads the
 * protocol. On each pass it resets, searches, resolves, ignores or prompts for conflicts according
 * to the registry mode and the protocol's call time, and saves changed data back to XML. Between
 * passes it sleeps in five slices, checking after each one that MobileConnect still runs, that the
 * file watcher saw no fatal change, and that no stop was requested. Modal dialogs block the main
 * thread, so a one-shot timer polls MobileConnect meanwhile and closes the open form once that
 * process is gone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Management;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using QUALALIA.BaseServices;
using QUALALIA.BaseServices.LogEngine;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.BaseServices.Data;


namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary> 
    /// This class is the Conflicting Application (CA) Manager, including all features to search, ignore, restart, reset and propose solutions for all Conflicting Applications in QUALALIA.
    /// </summary>
    public static class ConAppManagement {

        //------------------------------------------------------------------------------------
        // Constant and member declarations
        //

        #region Globale Mutex

        /// <summary>
        /// You need the Global prefix to make this a named mutex that is visible across all sessions,
        /// where a session is a user logged onto the machine.
        /// </summary>
        private const string globalMutexName = "Global\\QUALALIA.ConflictingApplicationsManagement";

        #endregion

        /// <summary>
        /// Delegate types for the mutex and process checks; Main and OnTimerTick call them through
        /// the fields GetGlobalMutex, CheckMobileConnectProcess and IsMobileConnectRunning, not
        /// through the _Orig methods directly.
        /// </summary>
        private delegate System.Threading.Mutex SimpleMutexDelegate(out bool value);
        private delegate bool SimpleBoolDelegate();

        /// <summary>
        /// Assigned to the current thread at the start of Main.
        /// </summary>
        private const string mainThreadName = "CAMain";
        private const string PREFIX = "### ";
        private const string myLoggerName = "ConflictingApplications";
        private const string myLoggerId = "*CA*";
        /// <summary>
        /// Delay in milliseconds before the one-shot GUI timer fires; 3000 means MobileConnect is
        /// checked every 3 seconds while a dialog is open.
        /// </summary>
        private const int TIMER_INTERVAL = 3000;
        private static Logger myLogger;

        /// <summary>
        /// Set by CheckMobileConnectProcess_Orig to the first process it finds; while still null,
        /// IsMobileConnectRunning_Orig reports that nothing is running.
        /// </summary>
        private static System.Diagnostics.Process mobileConnectProcess = null;

        /// <summary>
        /// Created in the static constructor, but ImportDataFromXml passes this field by ref, so
        /// the loader may replace the instance before Main goes on.
        /// </summary>
        private static ConflictingApplications conflictingApplications;

        /// <summary>
        /// Created with no due time, so it stays idle until Change arms it; each arming fires once,
        /// because the period is Timeout.Infinite.
        /// </summary>
        private static System.Threading.Timer guiTimer;

        /// <summary>
        /// Each of the three form fields is non-null only while its modal dialog is open;
        /// OnTimerTick reads them from another thread to decide which form to close.
        /// </summary>
        private static frmConflictManagementOptions formOptions = null;
        private static frmManageConflicts formIndividual = null;
        private static frmPromptConflicts formPrompt = null;

        /// <summary>
        /// Bound to the _Orig methods in the static constructor; Main reaches the mutex and process
        /// checks only through these fields.
        /// </summary>
        private static SimpleMutexDelegate GetGlobalMutex;
        private static SimpleBoolDelegate CheckMobileConnectProcess;
        private static SimpleBoolDelegate IsMobileConnectRunning;

        /// <summary>
        /// Protocol currently in force: read from the file in Main and replaced by CheckFileWatcher
        /// when another sender writes it. It stays null until Main reads it, and the cancel paths
        /// in the dialog handlers set its Enable flag.
        /// </summary>
        private static ConflictingApplicationProt conAppProt = null;

        /// <summary>
        /// Stays true until the first STARTNOTFIRSTTIME protocol has been sent, so
        /// HandleRunningMode sends that reply at most once per process.
        /// </summary>
        private static bool isStartNoFirstTime = true;
        /// <summary>
        /// Set by CheckFileWatcher when a protocol from another sender arrives, and cleared by
        /// FirstTimeSetup once the not-found prompt has been shown.
        /// </summary>
        private static bool showCAnotFoundMessBox = false;

        /*****************************************************************************
         * METHODS (public static)
         ****************************************************************************/

        /// <summary>
        /// Setup delegates before calling methods of ConAppManagement()
        /// </summary>
        static ConAppManagement() {
            Tracer tracer = new Tracer();
            myLogger = Logger.GetLogger(myLoggerName, myLoggerId);   
                     
            // Default instance, so the field is never null even if the XML import later fails or
            // throws.
            conflictingApplications = new ConflictingApplications();
            // The callback-only Timer constructor leaves the timer disabled until Change gives it
            // a due time.
            guiTimer = new System.Threading.Timer(OnTimerTick);

            // Every later call from Main and OnTimerTick goes through these three delegate fields.
            GetGlobalMutex = GetGlobalMutex_Orig;
            CheckMobileConnectProcess = CheckMobileConnectProcess_Orig;
            IsMobileConnectRunning = IsMobileConnectRunning_Orig;

            //******************************************************
            // Needs to be called for every GUI application.
            // It follows the Windows XP colour system, cool looking window boarders!
            // You do not always HAVE to call this, it may look better with it
            // turned off in certain cases such as XP look on a different O/S.
            //******************************************************  
            Application.EnableVisualStyles();

            tracer.Dispose();
        }

        /// <summary>
        /// Import conflicting applications from XML file.
        /// </summary>
        private static bool ImportDataFromXml() {
            Tracer tracer = new Tracer();

            try {
                // The false branch records the status DisabledCanBeEnabled and makes Main return
                // before it takes the mutex.
                if (!ConflictingApplications.ImportDataFromXml(ref conflictingApplications)) {
                    // XML file could not be loaded. Any conflict will not to be handled.
                    RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.DisabledCanBeEnabled;
                    myLogger.Log(TraceLevel.Warning, "CA Manager is disabled - conflicts were not loaded from XML.");
                    return false;
                }

                return true;
            }
            catch ( Exception ex ) {
                // An exception ends the same way as a failed load: it is logged, the status
                // becomes DisabledCanBeEnabled and the method returns false.
                myLogger.Log(TraceLevel.Error, ex);
                RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.DisabledCanBeEnabled;
                return false;
            }
            finally {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Export conflict(s) in XML file.
        /// </summary>
        private static bool ExportDataToXml() {
            Tracer tracer = new Tracer();

            try {
                // Exceptions from saving are logged and turned into false; no caller in this class
                // checks the result.
                conflictingApplications.SaveProfile();
                return true;
            }
            catch ( Exception ex ) {
                myLogger.Log(TraceLevel.Error, ex);
                return false;
            }
            finally {
                tracer.Dispose();
            }
        }

        /// <summary>
        /// Useful for accumulating messages in a "LiveUpdate" dialog.
        /// </summary>
        public static QUALALIA.BaseServices.LogEngine.Logger MyLogger {
            get { return myLogger; }
        }

        /// <summary>
        /// Sets how the conflicting applications are managed.
        /// </summary>
        /// <param name="softwareManagement"></param>
        public static void SetSoftwareManagement(QUALALIA.ConflictingApplicationsManagement.SoftwareManagement softwareManagement) {
            // The value stored here is the one SearchAfterConflicts switches on to choose between
            // auto-resolve, the individual dialog and ignore.
            conflictingApplications.ConflictingApplicationSoftwareManagement = softwareManagement;
        }

        /// <summary>
        /// Return the live conflicts.
        /// </summary>
        public static List<ConflictingApplication> LiveConflicts {
            get { return conflictingApplications.LiveConflicts; }
        }

        /// <summary>
        /// The field is set before ShowDialog blocks this thread, so OnTimerTick can close the
        /// form; it is cleared after Dispose, so the timer stops re-arming once the dialog is gone.
        /// </summary>
        private static DialogResult ShowConflictManagementOptions() {
            // The dialog opens with the current SoftwareManagement choice.
            formOptions = new frmConflictManagementOptions(conflictingApplications.ConflictingApplicationSoftwareManagement);
            DialogResult dial = formOptions.ShowDialog();
            formOptions.Dispose();
            formOptions = null;
            return dial;
        }

        /// <summary>
        /// Same lifecycle as ShowConflictManagementOptions; callers treat a Cancel result as
        /// turning conflict handling off.
        /// </summary>
        private static DialogResult ShowManageConflicts() {
            formIndividual = new frmManageConflicts(false);
            DialogResult dial = formIndividual.ShowDialog();
            formIndividual.Dispose();
            formIndividual = null;
            return dial;
        }

        /// <summary>
        /// Shows the not-found message and returns nothing; the form field is cleared afterwards,
        /// like the other dialog helpers.
        /// </summary>
        private static void ShowPromptConflicts() {
            formPrompt = new frmPromptConflicts();
            formPrompt.ShowMessageBox(ConflictManagementStrings.CAnotFound);
            formPrompt.Dispose();
            formPrompt = null;
        }

        /// <summary>
        /// Returns the options dialog result when the configuration changed, None when it did not,
        /// and Abort if anything throws. HandleRunningMode only forwards the value in its reply
        /// protocol and never treats Abort as a failure.
        /// </summary>
        private static DialogResult FirstTimeSetup(CallTimes time) {

            try {
                // The options dialog is shown only when the conflicting-application configuration
                // is reported as changed.
                if (conflictingApplications.IsConAppConfigurationChange()) {
                    myLogger.Log(TraceLevel.Info, "Conflict(s) found.");
                    // Shows the management dialog - automatic or individually
                    DialogResult res = ShowConflictManagementOptions();
                    // Cancel sets the status to Cancelled and the protocol's Enable flag to false,
                    // so later passes of the main loop skip all handling. The CA status stays as
                    // it was.
                    if (res == DialogResult.Cancel) {
                        // Don't set any conflicts
                        RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.Cancelled;
                        conAppProt.Enable = false;
                        myLogger.Log(TraceLevel.Warning, "CA Manager is cancelled - user pressed Cancel.");
                    }
                    else {
                        // Must be done at the end of this call and not at the start so we know that conflict management has been handles on the first login
                        conflictingApplications.ConflictingApplicationStatus = CAStatus.FirstTime;
                    }
                    // The next call the CA will be after connect (only be clicked on dialog).
                    conAppProt.CallTimes = CallTimes.CALLTIMES_STOP;
                    // Both outcomes set CallTimes to STOP. After OK, with status FirstTime in
                    // Interactive mode, the next pass goes to the STOP branch and calls
                    // SearchAfterConflicts instead of showing this dialog again.
                    return res;
                }
                else {
                    // The prompt appears only for an ONMESG call that follows an external protocol
                    // change and finds no conflict.
                    if ((time == CallTimes.CALLTIMES_ONMESG) && showCAnotFoundMessBox) {
                        // If no conflicting application was found, but the protocol has changed,
                        // show a message box that tells the user that the changes will take effect after the next connect.
                        ShowPromptConflicts();
                        // Clearing the flag limits the message to once per external protocol
                        // change.
                        showCAnotFoundMessBox = false;
                    }
                }

                return DialogResult.None;
            }
            catch ( Exception ex ) {
                myLogger.Log(TraceLevel.Error, ex);
                // Abort marks an exception; the caller's result stays true.
                return DialogResult.Abort;
            }
        }

        /// <summary>
        /// Returns true unless something throws, and does nothing when the configuration has not
        /// changed. Undefined and unknown management values only log, while the other three values
        /// resolve, ask or ignore.
        /// </summary>
        private static bool SearchAfterConflicts() {
            try {
                if (conflictingApplications.IsConAppConfigurationChange()) {
                    // Shows the management dialog - automatic or individually
                    switch (conflictingApplications.ConflictingApplicationSoftwareManagement) {
                        case SoftwareManagement.Undefined:
                            myLogger.Log(TraceLevel.Info, " SoftwareManagement.Undefined");
                            break;
                        case SoftwareManagement.AutoManage:
                            myLogger.Log(TraceLevel.Info, " SoftwareManagement.AutoManage");
                            ResolveAllConflicts();
                            break;
                        case SoftwareManagement.IndividuallyManage:
                            myLogger.Log(TraceLevel.Info, " SoftwareManagement.IndividuallyManage");
                            DialogResult res = ShowManageConflicts();
                            // As in the other dialog paths, Cancel sets the status to Cancelled
                            // and the protocol's Enable flag to false.
                            if (res == DialogResult.Cancel) {
                                // Don't set any conflicts
                                RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.Cancelled;
                                conAppProt.Enable = false;
                                myLogger.Log(TraceLevel.Warning, "CA Manager is cancelled - user pressed Cancel.");
                            }
                            break;
                        case SoftwareManagement.Ignore:
                            myLogger.Log(TraceLevel.Info, " ConflictingApplications.SoftwareManagement.Ignore");
                            IgnoreAllConflicts();
                            break;
                        default:
                            myLogger.Log(TraceLevel.Info, "ConflictingApplications.SoftwareManagement default");
                            break;
                    }
                }

                return true;
            }
            catch ( Exception ex ) {
                myLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Acts on the registry mode, then writes a reply protocol for START, and for the first
        /// STARTNOTFIRSTTIME call. Returns false only on an exception, a failed reply send, or a
        /// false result from SearchAfterConflicts; Main leaves its loop on false.
        /// </summary>
        private static bool HandleRunningMode(CallTimes time) {
            DialogResult dialogRes = DialogResult.None;
            bool result = true;

            try {
                // The mode is read on every call, so a registry change takes effect on the next
                // pass. The cancel paths below write ConfAppsModeStatus, which is what Main checks
                // at the top of each pass.
                ConflictingAppsMode mode = RegistryAccessor.ConfAppsMode;
                switch (mode) {
                    case ConflictingAppsMode.Interactive:
                        //------------------------------------------------------------------
                        // INTERACTIVE: CONFLICTING APPS REMOVE DLG
                        //------------------------------------------------------------------
                        if (conflictingApplications.ConflictingApplicationStatus == CAStatus.NotHandle) {
                            // While the status is still NotHandle, every call time runs the
                            // first-time setup.
                            dialogRes = FirstTimeSetup(time);
                        }
                        else {
                            // Call times other than these four leave dialogRes at None and result
                            // at true.
                            switch (time) {
                                case CallTimes.CALLTIMES_START:
                                case CallTimes.CALLTIMES_ONMESG:
                                    dialogRes = FirstTimeSetup(time);
                                    break;
                                case CallTimes.CALLTIMES_STARTNOTFIRSTTIME:
                                case CallTimes.CALLTIMES_STOP:
                                    // Here only SearchAfterConflicts can change the method's
                                    // result.
                                    result = SearchAfterConflicts();
                                    break;
                            }
                        }
                        break;

                    case ConflictingAppsMode.Manual:
                        //------------------------------------------------------------------
                        // MANUAL: CONFLICTING APPS INSTALL ON/OFF
                        //------------------------------------------------------------------
                        if (conflictingApplications.IsConAppConfigurationChange()) {
                            // Manual shows the individual dialog each time the configuration is
                            // reported as changed.
                            dialogRes = ShowManageConflicts();
                            if (dialogRes == DialogResult.Cancel) {
                                // Don't set any conflicts
                                RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.Cancelled;
                                conAppProt.Enable = false;
                                myLogger.Log(TraceLevel.Warning, "CA Manager is cancelled - user pressed Cancel.");
                            }
                        }
                        else {
                            dialogRes = DialogResult.None;
                        }
                        break;

                    case ConflictingAppsMode.ManualOnce:
                        //------------------------------------------------------------------
                        // MANUAL ONCE: CONFLICTING APPS INSTALL ON/OFF, ABOUT AC
                        //------------------------------------------------------------------
                        if (conflictingApplications.IsConAppConfigurationChange()) {
                            // ManualOnce behaves like Manual here: the individual dialog appears
                            // on a change, and Cancel disables handling.
                            dialogRes = ShowManageConflicts();
                            if (dialogRes == DialogResult.Cancel) {
                                // Don't set any conflicts
                                RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.Cancelled;
                                conAppProt.Enable = false;
                                myLogger.Log(TraceLevel.Warning, "CA Manager is cancelled - user pressed Cancel.");
                            }
                            break;
                        }
                        else {
                            dialogRes = DialogResult.None;
                        }
                        break;

                    // The silent modes and Auto only log and take no action in this method.
                    case ConflictingAppsMode.SilentAndAutomatic:
                        //------------------------------------------------------------------
                        // SILENT AND AUTOMATIC: CONFLICTING APPS KILLER/SERVICE RESTART
                        //------------------------------------------------------------------
                        myLogger.Log(TraceLevel.Info, "SilentAndAutomatic");
                        break;

                    case ConflictingAppsMode.SilentAndAutomaticOnce:
                        //------------------------------------------------------------------
                        // SILENT AND AUTOMATIC ONCE: CONFLICTING APPS ONLY AT FIRST TIME
                        //------------------------------------------------------------------
                        myLogger.Log(TraceLevel.Info, "SilentAndAutomaticOnce");
                        break;

                    case ConflictingAppsMode.Auto:
                        //------------------------------------------------------------------
                        // AUTO: ONLY LOGGED
                        //------------------------------------------------------------------
                        myLogger.Log(TraceLevel.Info, "Manual");
                        break;

                    case ConflictingAppsMode.AutoOnce:
                        //------------------------------------------------------------------
                        // AUTO ONCE: RESOLVE ALL CONFLICTS IF THE CONFIGURATION HAS CHANGED
                        //------------------------------------------------------------------
                        if (conflictingApplications.IsConAppConfigurationChange()) {
                            // AutoOnce resolves all conflicts without a dialog, but only when the
                            // configuration changed.
                            ResolveAllConflicts();
                        }
                        break;

                    case ConflictingAppsMode.Prompted:
                        //------------------------------------------------------------------
                        // PROMPTED: CONFLICTING APPS REMOVE DLG, ABOUT AC
                        //------------------------------------------------------------------
                        if (conflictingApplications.IsConAppConfigurationChange()) {
                            // Prompted uses the same dialog and cancel handling as Manual.
                            dialogRes = ShowManageConflicts();
                            if (dialogRes == DialogResult.Cancel) {
                                // Don't set any conflicts
                                RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.Cancelled;
                                conAppProt.Enable = false;
                                myLogger.Log(TraceLevel.Warning, "CA Manager is cancelled - user pressed Cancel.");
                            }
                        }
                        else {
                            dialogRes = DialogResult.None;
                        }
                        break;

                    case ConflictingAppsMode.ExternalGUI:
                        //------------------------------------------------------------------
                        // EXTERNAL GUI: CONFLICTING APPS REMOVE DLG
                        //------------------------------------------------------------------
                        if (conflictingApplications.IsConAppConfigurationChange()) {
                            // ExternalGUI also uses the individual dialog and the same cancel
                            // handling.
                            dialogRes = ShowManageConflicts();
                            if (dialogRes == DialogResult.Cancel) {
                                // Don't set any conflicts
                                RegistryAccessor.ConfAppsModeStatus = ConflictingAppsMode.Cancelled;
                                conAppProt.Enable = false;
                                myLogger.Log(TraceLevel.Warning, "CA Manager is cancelled - user pressed Cancel.");
                            }
                        }
                        else {
                            dialogRes = DialogResult.None;
                        }
                        break;

                    // Both disabled modes only log here; Main separately ends when the status
                    // becomes DisabledCannotBeEnabled.
                    case ConflictingAppsMode.DisabledCannotBeEnabled:
                        //------------------------------------------------------------------
                        // DISABLED: CONFLICTING APPS ARE DISABLED CANNOT BE RESERVED
                        //------------------------------------------------------------------
                        myLogger.Log(TraceLevel.Info, "DisabledCannotBeEnabled");
                        break;

                    case ConflictingAppsMode.DisabledCanBeEnabled:
                        //------------------------------------------------------------------
                        // MANUAL: CONFLICTING APPS ARE DISABLED CAN BE RESERVED
                        //------------------------------------------------------------------
                        myLogger.Log(TraceLevel.Info, "DisabledCanBeEnabled");
                        break;

                    default:
                        // An unknown mode is logged as an error, but the result stays true, so the
                        // main loop continues.
                        myLogger.Log(TraceLevel.Error, " Install Parameters for Conflicting Applications not available");
                        break;
                }

                // A new protocol object local to this block, with sender CAManager, is written
                // back together with the dialog result. Because the sender is CAManager,
                // CheckFileWatcher ignores the file change this write causes, and the static
                // conAppProt keeps its own values.
                if (time == CallTimes.CALLTIMES_START) {
                    //------------------------------------------------------------------
                    // CALLTIMES_START
                    //------------------------------------------------------------------

                    ConflictingApplicationProt conAppProt = new ConflictingApplicationProt(CASender.CASender_CAManager, CallTimes.CALLTIMES_START, false, true, false);
                    // None when no dialog was shown on this pass.
                    conAppProt.DialResult = dialogRes;
                    if (!ConflictingApplicationCom.SendCAProtocol(conAppProt)) {
                        myLogger.Log(TraceLevel.Error, " SendCAProtocol: Communication Error. Protocol not available.");
                        result = false;
                    }


                }
                // Guarded by isStartNoFirstTime, so later STARTNOTFIRSTTIME passes skip the reply.
                if (time == CallTimes.CALLTIMES_STARTNOTFIRSTTIME && isStartNoFirstTime) {
                    //------------------------------------------------------------------
                    // CALLTIMES_STARTNOTFIRSTTIME
                    //------------------------------------------------------------------
                    isStartNoFirstTime = false;
                    // Built the same way as the START reply, except for the call time.
                    ConflictingApplicationProt conAppProt = new ConflictingApplicationProt(CASender.CASender_CAManager, CallTimes.CALLTIMES_STARTNOTFIRSTTIME, false, true, false);
                    conAppProt.DialResult = dialogRes;
                    if (!ConflictingApplicationCom.SendCAProtocol(conAppProt)) {
                        myLogger.Log(TraceLevel.Error, " SendCAProtocol: Communication Error. Protocol not available.");
                        result = false;
                    }
                }
            }
            catch ( Exception ex ) {
                // Any exception makes the caller leave its main loop.
                myLogger.Log(TraceLevel.Error, ex);
                return false;
            }

            return result;
        }

        /// <summary>
        /// Called by Main when the protocol's Reset flag is set.
        /// </summary>
        private static bool ResetAllConflicts() {
            return conflictingApplications.ResetAllConflicts();
        }

        /// <summary>
        /// Called once after the main loop ends, when the protocol asks for Restart while still
        /// enabled.
        /// </summary>
        private static bool RestartAllConflicts() {
            return conflictingApplications.RestartAllConflicts();
        }

        /// <summary>
        /// Resolves a single conflict by name; the result comes straight from the collection.
        /// </summary>
        public static bool ResolveOneConflict(string conflictName) {
            return conflictingApplications.ResolveOneConflict(conflictName);
        }

        /// <summary>
        /// Used by SearchAfterConflicts in AutoManage and by HandleRunningMode in AutoOnce.
        /// </summary>
        public static bool ResolveAllConflicts() {
            return conflictingApplications.ResolveAllConflicts();
        }

        /// <summary>
        /// Used by SearchAfterConflicts when the management choice is Ignore.
        /// </summary>
        public static bool IgnoreAllConflicts() {
            return conflictingApplications.IgnoreAllConflicts();
        }

        /// <summary>
        /// Forwards the status for the named conflict to the collection.
        /// </summary>
        public static void SetConflictStatus(string conflictName, ApplicationStatus status) {
            conflictingApplications.SetConflictStatus(conflictName, status);
        }

        //------------------------------------------------------------------------------------
        // Private methods
        //

        private static Mutex GetGlobalMutex_Orig(out bool mutexWasCreated) {
            // The true argument asks for initial ownership, but the caller owns the mutex only
            // when mutexWasCreated comes back true. If another process already created it, the out
            // value is false and the caller must not release it.
            Mutex mut = new Mutex(true, globalMutexName, out mutexWasCreated);
            return mut;
        }

        private static bool CheckMobileConnectProcess_Orig() {
            // GetProcessesByName expects the name without an extension and returns every process
            // with that name.
            string processname = "MobileConnect";
            try {
                System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(processname);

                // When several processes match, only the first is kept for later HasExited checks.
                if (procs.Length > 0) {
                    mobileConnectProcess = procs[0];
                    myLogger.Log(TraceLevel.Info, "{0} process is running (ID = {1}).", processname, mobileConnectProcess.Id.ToString());
                    return true;
                } else {
                    myLogger.Log(TraceLevel.Info, "{0} process is not running.", processname);
                    return false;
                }
            }
            catch ( Exception ex ) {
                myLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }

        private static bool IsMobileConnectRunning_Orig() {
            try {
                // Null when CheckMobileConnectProcess_Orig never found a process, so this reports
                // false without touching any file.
                if (mobileConnectProcess == null) {
                    myLogger.Log(TraceLevel.Warning, "There is no process at all.");
                    return false;
                }
                // Refresh drops cached process data before HasExited is read.
                mobileConnectProcess.Refresh();
                if (mobileConnectProcess.HasExited == false) {
                    return true;
                } else {
                    myLogger.Log(TraceLevel.Warning, "Main process is not running.");

                    // Once the process has exited, the communication file is deleted if it exists.
                    // The path is built by plain concatenation, so the directory string must
                    // already end in a separator.
                    string ctlFile = RegistryAccessor.CommonApplicationDataDirectory + DataStore.ConflictingApplicationsComFilename;
                    if (File.Exists(ctlFile)) {
                        File.Delete(ctlFile);
                    }
                    return false;
                }
            }
            catch ( Exception ex ) {
                myLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread while the main thread may be blocked in ShowDialog; the
        /// state argument is not used.
        /// </summary>
        private static void OnTimerTick(Object state) {

            // The UI thread sets a form to null when its dialog ends, so each is read once here.
            frmConflictManagementOptions options = formOptions;
            frmManageConflicts individual = formIndividual;
            frmPromptConflicts prompt = formPrompt;
            // With no form open it returns without re-arming, so the timer stays idle until the
            // main loop calls Change again.
            if (options == null && individual == null && prompt == null) {
                return;
            }

            // While MobileConnect runs, the timer is armed for one more check after
            // TIMER_INTERVAL.
            if (IsMobileConnectRunning()) {
                guiTimer.Change(TIMER_INTERVAL, Timeout.Infinite);
            }
            else {
                // Once MobileConnect is gone, only the first open form is closed, in the order
                // options, individual, prompt, and the timer is not re-armed. Closing ends
                // ShowDialog, so the main thread resumes and its own process check ends the loop.
                if (options != null) {
                    myLogger.Log(TraceLevel.Warning, "### QUALALIA is not running - options GUI form must be closed.");
                    options.ExternClose();
                }
                else if (individual != null) {
                    myLogger.Log(TraceLevel.Warning, "### QUALALIA is not running - individual GUI form must be closed.");
                    individual.ExternClose();
                }
                else {
                    myLogger.Log(TraceLevel.Warning, "### QUALALIA is not running - prompt GUI form must be closed.");
                    prompt.ExternClose();
                }
            }
        }

        //------------------------------------------------------------------------------------
        // M A I N
        //------------------------------------------------------------------------------------

        /// <summary>
        /// Entry point of the CA Manager. Loads the conflicting applications, waits for protocol
        /// changes and handles the conflicts while MobileConnect is running.
        /// </summary>
        [STAThread]
        static void Main() {

            // STAThread is needed for the Windows Forms dialogs shown on this thread. Every return
            // below still runs the finally block, so the final export and the mutex cleanup happen
            // even on early exits.
            Tracer tracer = new Tracer();
            Mutex mutex = null;
            bool isGobalMutexOwner = false;

            try {
                // Names this thread after the mainThreadName constant.
                Thread.CurrentThread.Name = mainThreadName;


                //------------------------------------------------------------------
                // (0) GET CONFLICTING APPLICATION LIST
                //------------------------------------------------------------------

                if (!ImportDataFromXml()) {
                    // A failed import returns before the mutex is taken; the finally block still
                    // runs ExportDataToXml.
                    myLogger.Log(TraceLevel.Error, "### ERROR WHEN IMPORTING DATA FROM XML!");
                    return;
                }


                //------------------------------------------------------------------
                // (1) CHECK GLOBAL MUTEX
                //------------------------------------------------------------------
                mutex = GetGlobalMutex(out isGobalMutexOwner);

                // Not the owner means another instance holds the mutex; the finally block then
                // closes the handle without releasing it.
                if ( !isGobalMutexOwner ) {
                    // Another instance of the application already open
                    return;
                }


                //------------------------------------------------------------------
                // (2) CHECK PROCESS
                //------------------------------------------------------------------
                if ( !CheckMobileConnectProcess()) {
                    // MobileConnect process is not running!
                    return;
                }

                // Logs this manager's own process ID and start time.
                Process proc = System.Diagnostics.Process.GetCurrentProcess();
                myLogger.Log(TraceLevel.Info, "### CA Manager is started. ID = {0}. StartTime = {1}.", proc.Id.ToString(), proc.StartTime.ToString());

                // Passes this manager's own process to the collection.
                ConflictingApplications.WriteProcessInfos(proc);

                //------------------------------------------------------------------
                // (3) INITIAL SETTINGS
                //------------------------------------------------------------------

                FileWatcher fileWatcher;

                // The protocol is read once here; after this, only CheckFileWatcher replaces it. A
                // null protocol ends Main before the watcher starts.
                conAppProt = ConflictingApplicationCom.ReceiveCAProtocol();
                if ( conAppProt == null ) {
                    myLogger.Log(TraceLevel.Error, "CA Communication protocol not available.");
                    return;
                }

                // Create FileWatcher 
                fileWatcher = new FileWatcher();

                // Debug of all processes and services
                ConflictingApplications.DebugAllProcs();
                // The dumps run once before watching starts, and again on each pass when the
                // protocol's Debug flag is set.
                ConflictingApplications.DebugAllServices();

                // Start FileWatcher
                fileWatcher.StartWatcher();



                // -------------------------------------------------------------------------------------
                // (4) MAIN LOOP - ENDS IF CA MANAGER IS DISABLED OR STOPPED, OR MOBILECONNECT HAS ENDED
                // -------------------------------------------------------------------------------------

                bool leaveMainLoop = false;

                // Each pass checks the status, then, if the protocol is enabled, applies Reset,
                // arms the GUI timer, handles the mode and saves. It then sleeps in slices until
                // an exit condition breaks out.
                do {
                    // Check if status flag was changed to DisabledCannotBeEnabled (JavaScript) after CA Manager was started
                    if ( RegistryAccessor.ConfAppsModeStatus == ConflictingAppsMode.DisabledCannotBeEnabled ) {
                        // The status is read again on every pass, so outside code can end the
                        // manager at any time.
                        myLogger.Log(TraceLevel.Warning, "CA Manager is ended. CA Manager was disabled.");
                        break;
                    }

                    // Dumps are repeated on each pass while the protocol's Debug flag is set.
                    if ( conAppProt.Debug ) {
                        ConflictingApplications.DebugAllProcs();
                        ConflictingApplications.DebugAllServices();
                    }

                    // Handle conflicting applications
                    if ( conAppProt.Enable ) {

                        // Reset all conflicting applications
                        if ( conAppProt.Reset ) {
                            // Reset is used once: it is cleared here, so only a newly adopted
                            // protocol with Reset set triggers it again.
                            ResetAllConflicts();
                            conAppProt.Reset = false;
                        }

                        // Tells the GUI dialog to check MobileConnect process every x milliseconds
                        guiTimer.Change(TIMER_INTERVAL, Timeout.Infinite);

                        // Search, restart, ignore, resolve conflicting applications
                        // presets dialogResult
                        if ( !HandleRunningMode(conAppProt.CallTimes)) {
                            // A false result from HandleRunningMode ends the main loop; the
                            // finally block still saves.
                            myLogger.Log(TraceLevel.Error, "Error in HandleRunningMode(). PROTOCOL: {0}", conAppProt.ToString());
                            break;
                        }

                        // Save data
                        if ( conflictingApplications.IsConfigChange ) {
                            // The protocol's timer tick is copied before saving, so the stored
                            // profile keeps the interval currently in use.
                            conflictingApplications.ConflictingApplicationTimerTick = conAppProt.TimerTick;
                            ExportDataToXml();
                        }
                    }


                    // -------------------------------------------------------------------------------------
                    // Handle SLEEP mode in 5 steps, to have more similar reaction times
                    // -------------------------------------------------------------------------------------
                    // Check MobileConnect and FileWatcher after each step

                    int sleepTime = ConflictingApplications.TimerTickToInt(conflictingApplications.ConflictingApplicationTimerTick);
                    // Splitting the wait into five slices bounds the reaction delay to one slice.
                    // If TimerTickToInt gave 2500, each slice is 500 ms; integer division drops
                    // any remainder, so 2502 also gives 500.
                    sleepTime /= 5;

                    // Each check below can set leaveMainLoop and break out of the slices, so the
                    // outer loop ends after at most one slice.
                    for ( int i = 0; i < 5; i++ ) {

                        // Sleep
                        Thread.Sleep(sleepTime);

                        // Check MobileConnect status. If not running, close this CA Manager
                        if ( !IsMobileConnectRunning()) {
                            // This also deletes the communication file through
                            // IsMobileConnectRunning_Orig.
                            myLogger.Log(TraceLevel.Warning, "MobileConnect process has ended.");
                            leaveMainLoop = true;
                            break;
                        }

                        // Check FileWatcher status. 
                        if ( !CheckFileWatcher(fileWatcher) ) {
                            // False comes back when the protocol file was deleted, renamed or
                            // added, or when reading the change threw.
                            myLogger.Log(TraceLevel.Error, "Error in CheckFileWatcher(). PROTOCOL: {0}", conAppProt.ToString());
                            leaveMainLoop = true;
                            break;
                        }

                        // Check if Communication Protocol is available
                        if ( conAppProt == null ) {
                            // Only CheckFileWatcher on this thread can replace conAppProt, and it
                            // assigns only a non-null protocol.
                            myLogger.Log(TraceLevel.Error, "CA Communication protocol not available.");
                            leaveMainLoop = true;
                            break;
                        }

                        // Check Stop flag
                        if ( conAppProt.Stop ) {
                            // Stop is honoured between slices, so the manager ends within one
                            // slice of the change being read.
                            myLogger.Log(TraceLevel.Info, "CA Manager should be stopped. PROTOCOL: {0}", conAppProt.ToString());
                            leaveMainLoop = true;
                            break;
                        }
                    }   

                    // The inner break leaves only the for loop; this second break ends the do
                    // loop.
                    if ( leaveMainLoop ) {
                        break;
                    }

                } while (true);

                // Reached only when the loop ends normally; an exception skips straight to the
                // catch and finally blocks.
                fileWatcher.StopWatcher();

                

                // if restart after stop
                if ( conAppProt != null ) {
                    // Restart acts only when the protocol is also still enabled, for example not
                    // after a cancelled dialog.
                    if ( conAppProt.Restart ) {
                        if ( conAppProt.Enable ) {
                            RestartAllConflicts();
                        }
                    }
                }

            }
            catch ( Exception wex ) {
                // Exceptions do not propagate out of Main; they are written through the tracer and
                // logged, and the finally block still saves.
                tracer.WriteErrorLine(wex);
                myLogger.Log(TraceLevel.Warning, "CA Manager was closed with exception!");
            }
            finally {
                if ( conAppProt != null ) {
                    // Copies the timer tick into the data before the final save, as the loop does.
                    conflictingApplications.ConflictingApplicationTimerTick = conAppProt.TimerTick;
                }
                // Runs on every exit path, including a failed import and another running instance.
                ExportDataToXml();

                ConflictingApplications.DebugAllProcs();
                ConflictingApplications.DebugAllServices();

                if (mutex != null) {
                    // ReleaseMutex throws when the calling thread does not own the mutex, so it is
                    // called only when this instance created it; Close frees the handle in either
                    // case.
                    if (isGobalMutexOwner) {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                }

                // Logged on every exit path, including the early returns.
                myLogger.Log(TraceLevel.Info, "### CA Manager was closed successfully!");

                tracer.Dispose();
            }
        }



        /// <summary>
        /// This function solve hose multiple FileSystemWatcher in out lib, because in first
        /// round watcher.Changed was called twice, but in second round never. So XML was changed,
        /// but not reloaded into protocol.
        /// </summary>
        static bool CheckFileWatcher(FileWatcher fileWatcher) {
            // Reads the change type that the watcher recorded. Delete, rename and add return false
            // at once and end the main loop without resetting the type. A change reloads the
            // protocol, and the type is then reset, so each change is handled once.
            try {
                switch (fileWatcher.ChangeType) {
                    case FileWatcher.fileWatcherChangeType.fileDeleted:
                        myLogger.Log(TraceLevel.Warning, "Protocol XML file was deleted.");
                        // A missing protocol file cannot be reloaded, so the manager ends.
                        return false;

                    case FileWatcher.fileWatcherChangeType.fileRenamed:
                        myLogger.Log(TraceLevel.Warning, "Protocol XML file was renamed.");
                        return false;

                    case FileWatcher.fileWatcherChangeType.fileAdded:
                        myLogger.Log(TraceLevel.Warning, "Protocol XML file was added.");
                        return false;

                    case FileWatcher.fileWatcherChangeType.fileChanged:
                        myLogger.Log(TraceLevel.Info, "Protocol XML file was changed.");

                        // Load changed file content (new element as a result from file changing)

                        ConflictingApplicationProt conAppProtFile = ConflictingApplicationCom.ReceiveCAProtocol();
                        // An unreadable protocol is logged only; the current conAppProt stays in
                        // force and the type is still reset.
                        if ( conAppProtFile == null ) {
                            myLogger.Log(TraceLevel.Warning, "Communication error - protocol is not available.");
                            break;
                        }


                        // Writes from HandleRunningMode carry the CAManager sender, so the manager
                        // does not react to its own replies.
                        if ( conAppProtFile.Sender == CASender.CASender_CAManager ) {
                            // Protocol was changed by the CA Manager itself, so nothing to do.
                        }
                        else {
                            // A protocol from another sender replaces the shared one. Its timer
                            // tick is saved at once, and the flag makes the next ONMESG call
                            // without a conflict show the not-found prompt.
                            conAppProt = conAppProtFile;
                            conflictingApplications.ConflictingApplicationTimerTick = conAppProt.TimerTick;
                            ExportDataToXml();
                            showCAnotFoundMessBox = true;
                        }

                        break;

                    // The reset state means nothing happened since the last check.
                    case FileWatcher.fileWatcherChangeType.fileReset:
                        break;

                    default:
                        myLogger.Log(TraceLevel.Warning, "Unknown action happened to protocol XML file.");
                        break;
                }

                // Must be called. Read is done in main process.
                fileWatcher.ChangeType = FileWatcher.fileWatcherChangeType.fileReset;
                // Resetting the type marks the change as read by this thread.
                return true;

            }
            catch ( Exception ex ) {
                myLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }




        //------------------------------------------------------------------------------------
        // Methods to debugging
        //

        #region Method to debugging

        [System.Diagnostics.Conditional("DEBUG")]
        public static void DebugCA() {
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to these methods unless DEBUG is defined; the
        /// methods themselves stay compiled.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        static void DebugConflictingApplications() {
            Type clasType = typeof(ConflictingApplications);
            // Logs the type description returned by Dbg.DisplayClass at Verbose level.
            myLogger.Log(TraceLevel.Verbose, "********** ConflictingApplications" + Environment.NewLine + Dbg.DisplayClass(clasType));
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void DebugConflictingApplication() {
            Type clasType = typeof(ConflictingApplication);
            // Same dump as above for ConflictingApplication.
            myLogger.Log(TraceLevel.Verbose, "********** ConflictingApplication" + Environment.NewLine + Dbg.DisplayClass(clasType));
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void DebugConflictingApplicationInstanz() {
            Type clasType = typeof(ConflictingApplicationInstanz);
            // Same dump for ConflictingApplicationInstanz.
            myLogger.Log(TraceLevel.Verbose, "********** ConflictingApplicationInstanz" + Environment.NewLine + Dbg.DisplayClass(clasType));
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void DebugConAppManagement() {
            Type clasType = typeof(ConAppManagement);
            // Same dump for this class.
            myLogger.Log(TraceLevel.Verbose, "********** ConAppManagement" + Environment.NewLine + Dbg.DisplayClass(clasType));
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void InitializeTestEnvironment() {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void NewProt_FirstTime() {
            // Writes a START protocol as if sent by the installation, with Reset and Restart set.
            // Because the sender is not CAManager, CheckFileWatcher would adopt it on the next
            // change.
            ConflictingApplicationProt prot = new ConflictingApplicationProt();
            prot.Sender = CASender.CASender_Installation;
            prot.CallTimes = CallTimes.CALLTIMES_START;
            prot.Reset = true;
            prot.Enable = true;
            prot.Stop = false;
            prot.TimerTick = TimerTicks.TIMER_TICK_500;
            prot.Restart = true;
            prot.ThreadSleep = 10;
            prot.DialResult = DialogResult.OK;

            if (!ConflictingApplicationCom.SendCAProtocol(prot)) {
                myLogger.Log(TraceLevel.Warning, " SendCAProtocol: Communication Error. Protocol not available.");
            }
            
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void NewProt_RunTime() {
        }
        [System.Diagnostics.Conditional("DEBUG")]
        static void NewProt_RunTimeWithGui() {
            // Same as NewProt_FirstTime, but with the ONMESG call time, which routes Interactive
            // mode through FirstTimeSetup and its not-found prompt.
            ConflictingApplicationProt prot = new ConflictingApplicationProt();
            prot.Sender = CASender.CASender_Installation;
            prot.CallTimes = CallTimes.CALLTIMES_ONMESG;
            prot.Reset = true;
            prot.Enable = true;
            prot.Stop = false;
            prot.TimerTick = TimerTicks.TIMER_TICK_500;
            prot.Restart = true;
            prot.ThreadSleep = 10;
            prot.DialResult = DialogResult.OK;

            if (!ConflictingApplicationCom.SendCAProtocol(prot)) {
                myLogger.Log(TraceLevel.Warning, " SendCAProtocol: Communication Error. Protocol not available.");
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        static void NewProt_StartNotFirstTime() {
            // Sends a STARTNOTFIRSTTIME protocol with Reset cleared, so an adopting manager keeps
            // its conflict state.
            ConflictingApplicationProt prot = new ConflictingApplicationProt();
            prot.Sender = CASender.CASender_Installation;
            prot.CallTimes = CallTimes.CALLTIMES_STARTNOTFIRSTTIME;
            prot.Reset = false;
            prot.Enable = true;
            prot.Stop = false;
            prot.TimerTick = TimerTicks.TIMER_TICK_500;
            prot.Restart = true;
            prot.ThreadSleep = 10;
            prot.DialResult = DialogResult.OK;

            if (!ConflictingApplicationCom.SendCAProtocol(prot)) {
                myLogger.Log(TraceLevel.Warning, " SendCAProtocol: Communication Error. Protocol not available.");
            }
        }
        #endregion
    }
}
