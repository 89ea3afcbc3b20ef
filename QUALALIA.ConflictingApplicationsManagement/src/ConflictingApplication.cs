/*
 * Holds one conflicting application's identity, configuration and current status, plus the list of
 * process instances that belong to it. The status-changing methods form a small state flow: Ignore
 * moves NotHandle to Alive, Reset returns to NotHandle, and Resolve takes its status from each
 * instance's ResolveSimple result, or from the configured shutdown behaviour when the list is
 * empty. Restart calls RestartSimple on every instance, but only when restart is permitted and the
 * status shows the application was stopped. Every state change is logged through
 * ConAppManagement.MyLogger.
 */
namespace QUALALIA.ConflictingApplicationsManagement
{
    using System;
    using System.Text;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.ComponentModel;
    using QUALALIA.BaseServices.LogEngine;

    [Serializable]
    public partial class ConflictingApplication
    {
        #region builder

        /// <summary>
        /// Strings start empty rather than null, so ToString and the string comparisons in Resolve
        /// and SetStatus work on a new object. Enum-typed settings are stored as their enum names.
        /// The status starts as Undefined, so Ignore leaves a fresh object alone until Reset or
        /// SetStatus moves it to NotHandle.
        /// </summary>
        public ConflictingApplication()
    {
            parentAppId = String.Empty;
            parentAppName = String.Empty;
            subAppId = String.Empty;
            subAppName = String.Empty;
            fileLocation = String.Empty;
            appVersion = String.Empty;
            applicationType = ApplicationTypes.MobileWlan.ToString();
            canBeSuspended = CACanBeSuspended.Yes;
            serviceProcessId = String.Empty;
            shutDownBehaviour = ApplicationStatus.NotHandle;
            restartBehaviour = CARestartBehaviour.Yes.ToString();
            operatingSystem = OperatingSystemTypes.XP.ToString();
            oemId = "Galrotro";
            appStatus = ApplicationStatus.Undefined;
            runtimeType = RuntimeTyps.Undefined;
            // An empty list rather than null lets the foreach loops in Restart and Resolve, and
            // the Count check in Resolve(string), run without throwing.
            processInstance = new List<ConflictingApplicationInstanz>();
        }

        /// <summary>
        /// Copies every field from the given conflict. A null argument throws
        /// NullReferenceException on the first read.
        /// </summary>
        public ConflictingApplication(ConflictingApplication currentConflict)
        {
            this.parentAppId = currentConflict.parentAppId;
            this.parentAppName = currentConflict.parentAppName;
            this.subAppId = currentConflict.subAppId;
            this.subAppName = currentConflict.subAppName;
            this.fileLocation = currentConflict.fileLocation;
            this.appVersion = currentConflict.appVersion;
            this.applicationType = currentConflict.applicationType;
            this.canBeSuspended = currentConflict.canBeSuspended;
            this.serviceProcessId = currentConflict.serviceProcessId;
            this.shutDownBehaviour = currentConflict.shutDownBehaviour;
            this.restartBehaviour = currentConflict.restartBehaviour;
            this.operatingSystem = currentConflict.operatingSystem;
            this.oemId = currentConflict.oemId;
            this.appStatus = currentConflict.appStatus;
            this.runtimeType = currentConflict.runtimeType;
            // Only the list reference is copied, so both objects share one instance list: an
            // instance added through either object appears in both.
            this.processInstance = currentConflict.processInstance;
        }

        #endregion

        #region properties

        public string ParentAppId
        {
            get { return parentAppId; }
            set { parentAppId = value; }
        }

        public string ParentAppName
        {
            get { return parentAppName; }
            set { parentAppName = value; }
        }

        public string SubAppId
        {
            get { return subAppId; }
            set { subAppId = value; }
        }

        public string SubAppName
        {
            get { return subAppName; }
            set { subAppName = value; }
        }

        public string FileLocation
        {
            get { return fileLocation; }
            set { fileLocation = value; }
        }

        public string AppVersion
        {
            get
            {
                return appVersion;
            }
            set
            {
                appVersion = value;
            }
        }

        /// <summary>
        /// Stores any string without checking it against ApplicationTypes; the default constructor
        /// sets the name of ApplicationTypes.MobileWlan.
        /// </summary>
        public string ApplicationTyp
        {
            get
            {
                return applicationType;
            }
            set
            {
                applicationType = value;
            }
        }

        public CACanBeSuspended CanBeSuspended
        {
            get
            {
                return canBeSuspended;
            }
            set
            {
                canBeSuspended = value;
            }
        }

        public string ServiceProcessId
        {
            get
            {
                return serviceProcessId;
            }
            set
            {
                // The value is lower-cased on the way in, and a null value throws here.
                // Resolve(string) compares with ordinal ==, so setting "MySvc" stores "mysvc", and
                // only Resolve("mysvc") matches it by this id. The constructors write the field
                // directly and bypass this step.
                serviceProcessId = value.ToLower();
            }
        }

        public ApplicationStatus ShutDownBehaviour
        {
            get
            {
                return shutDownBehaviour;
            }
            set
            {
                shutDownBehaviour = value;
            }
        }

        /// <summary>
        /// Restart compares this string with CARestartBehaviour.Yes.ToString() using case-sensitive
        /// Equals, so only the exact enum name enables restarts.
        /// </summary>
        public string RestartBehaviour
        {
            get
            {
                return restartBehaviour;
            }
            set
            {
                restartBehaviour = value;
            }
        }

        public string OperatingSystem
        {
            get
            {
                return operatingSystem;
            }
            set
            {
                operatingSystem = value;
            }
        }

        public string OemId
        {
            get
            {
                return oemId;
            }
            set
            {
                oemId = value;
            }
        }

        public ApplicationStatus AppStatus
        {
            get
            {
                return appStatus;
            }
            set
            {
                appStatus = value;
            }
        }

        public RuntimeTyps RuntimeTyp
        {
            get
            {
                return runtimeType;
            }
            set
            {
                runtimeType = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the instance list out of XML serialization. An object built by
        /// XmlSerializer goes through the parameterless constructor and therefore gets an empty
        /// list. Browsable(false) hides the list from property grids.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public List<ConflictingApplicationInstanz> ProcessInstanceList
        {
            get
            {
                return processInstance;
            }
            set
            {
                processInstance = value;
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Updates the status and the file location of the conflicting application.
        /// </summary>
        /// <param name="currentConflict">
        /// The current conflict.
        /// </param>
        public void Update(ConflictingApplication currentConflict)
        {
            // Only the file location and the status are taken over; the identity, the
            // configuration and the instance list stay as they are.
            fileLocation = currentConflict.fileLocation;
            appStatus = currentConflict.appStatus;
        }

        /// <summary>
        /// Resets the status of the conflicting application.
        /// </summary>
        public void Reset()
        {
            // NotHandle is the only status from which Ignore will switch to Alive.
            appStatus = ApplicationStatus.NotHandle;
            ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Warning, "Reset conflict: {0}.", new object[] { parentAppName });
        }

        /// <summary>
        /// Restarts the conflicting application if the bevaviour permits this.
        /// </summary>
        public void Restart()
        {
            // Both conditions must hold. For example, RestartBehaviour "Yes" with status Alive
            // does nothing, and status Kill with any other behaviour string does nothing either.
            if (restartBehaviour.Equals(CARestartBehaviour.Yes.ToString()) &&
                (this.appStatus == ApplicationStatus.Kill || this.appStatus == ApplicationStatus.Close || this.appStatus == ApplicationStatus.Stop || this.appStatus == ApplicationStatus.ResolvedOnce))
            {
                ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Warning, "Restart conflict: {0}.", new object[] { parentAppName });
                foreach (ConflictingApplicationInstanz currentProcessInstanz in processInstance)
                {
                    // Each restart is wrapped on its own, so an instance that throws is logged and
                    // the loop still restarts the remaining instances.
                    try
                    {
                        currentProcessInstanz.RestartSimple();
                    }
                    catch (Exception ex)
                    {
                        ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Error, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Resolve the conflicting application by stopping the application.
        /// </summary>
        /// <param name="conflictName">
        /// The conflict name.
        /// </param>
        public void Resolve(string conflictName)
        {
            // A match on either the parent name or the lower-cased service process id is enough.
            // Both comparisons use ordinal, case-sensitive string equality.
            if (conflictName == parentAppName || conflictName == serviceProcessId)
            {
                ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Warning, "Resolve conflict: {0}.", new object[] { conflictName });
                // With no known instances, nothing can be stopped now. The status is set to the
                // configured shutdown behaviour instead, which marks the conflict to be resolved
                // later.
                if (processInstance.Count == 0)
                {
                    appStatus = shutDownBehaviour;
                    ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Info, "Conflict (ID = {0}) should be resolved in the future with status {1}.", new object[] { parentAppId, this.appStatus.ToString() });
                }
                else
                {
                    // There is no try here, unlike Resolve(), so an exception from one instance
                    // ends the loop and reaches the caller.
                    foreach (ConflictingApplicationInstanz currentProcessInstanz in processInstance)
                    {
                        // Each result overwrites the previous one, so the final status is the
                        // result of the last instance in the list.
                        appStatus = currentProcessInstanz.ResolveSimple();
                    }
                }
            }
        }

        /// <summary>
        /// Resolve the conflicting application by stopping the application.
        /// </summary>
        public void Resolve()
        {
            // An Alive status means the conflict was ignored, so it is left untouched. With an
            // empty list, only the log entry is written and the status does not change, unlike
            // Resolve(string).
            if(this.appStatus != ApplicationStatus.Alive)
            {
                ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Warning, "Resolve conflict: {0}.", new object[] { parentAppName });
                foreach (ConflictingApplicationInstanz currentProcessInstanz in processInstance)
                {
                    try
                    {
                        // If ResolveSimple throws, the assignment does not happen and appStatus
                        // keeps the value from the previous instance.
                        appStatus = currentProcessInstanz.ResolveSimple();
                    }
                    catch (Exception ex)
                    {
                        ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Error, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores a new conflicting application based on alive application status.
        /// </summary>
        public void Ignore()
        {
            // Only a conflict that has not been handled can be ignored, so a stopped or resolved
            // conflict is not silently marked Alive.
            if (appStatus == ApplicationStatus.NotHandle)
            {
                ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Warning, "Ignore conflict: {0}.", new object[] { parentAppName });
                appStatus = ApplicationStatus.Alive;
            }
        }

        /// <summary>
        /// Sets a manual status to the conflicting application.
        /// </summary>
        /// <param name="conflictName">
        /// The conflict name.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        public void SetStatus(string conflictName, ApplicationStatus status)
        {
            // Only the parent application name is matched here; the service process id is not
            // checked, as it is in Resolve(string).
            if (this.parentAppName == conflictName)
            {
                ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Info, "Set status {0} to conflict: {1}.", new object[] { status.ToString(), this.parentAppName });
                appStatus = status;
            }
        }

        /// <summary>
        /// Builds one line of comma-separated KEY:value pairs that starts with a space; the runtime
        /// type is written under the APPROVALTYP label. Any null string field makes its .ToString()
        /// call throw, and the catch then logs the error and returns null instead of text.
        /// </summary>
        public override string ToString()
        {
            try
            {
                StringBuilder temp = new StringBuilder();
                temp.Append(" PARENTAPPID:" + parentAppId.ToString());
                temp.Append(",PARENTAPPNAME:" + parentAppName.ToString());
                temp.Append(",SERVICEPROCESSID:" + serviceProcessId.ToString());
                temp.Append(",SUBAPPID:" + subAppId.ToString());
                temp.Append(",SUBAPPNAME:" + subAppName.ToString());
                temp.Append(",FILELOCATION:" + fileLocation.ToString());
                temp.Append(",APPVERSION:" + appVersion.ToString());
                temp.Append(",APPLICATIONTYP:" + applicationType.ToString());
                temp.Append(",CANBESUSPEND:" + canBeSuspended.ToString());
                temp.Append(",SHUTDOWNBEHAVIOUR:" + shutDownBehaviour.ToString());
                temp.Append(",RESTARTBEHAVIOUR:" + restartBehaviour.ToString());
                temp.Append(",OPERATINGSYSTEM:" + operatingSystem.ToString());
                temp.Append(",OEMID:" + oemId.ToString());
                temp.Append(",APPLICATIONSTATUS:" + appStatus.ToString());
                temp.Append(",APPROVALTYP:" + runtimeType.ToString());
                return temp.ToString();
            }
            catch (Exception e)
            {
                ConAppManagement.MyLogger.Log(System.Diagnostics.TraceLevel.Error, e);
                return null;
            }
        }

        #endregion

        #region attribute

        private string parentAppId;
        private string parentAppName;
        private string subAppId;
        private string subAppName;
        private string fileLocation;
        private string appVersion;
        private string applicationType;
        private CACanBeSuspended canBeSuspended;
        /// <summary>
        /// Holds a lower-case value only when it was set through the ServiceProcessId property.
        /// </summary>
        private string serviceProcessId;
        private ApplicationStatus shutDownBehaviour;
        private string restartBehaviour;
        private string operatingSystem;
        private string oemId;
        /// <summary>
        /// The central state that Ignore, Reset, Resolve, SetStatus and Update change, and that
        /// Restart checks before acting.
        /// </summary>
        private ApplicationStatus appStatus;
        private RuntimeTyps runtimeType;
        private List<ConflictingApplicationInstanz> processInstance;

        #endregion
    }
}
