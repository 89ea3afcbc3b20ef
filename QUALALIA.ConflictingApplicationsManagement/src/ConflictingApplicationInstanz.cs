/*
 * Carries out the resolve and restart actions for one detected instance of a conflicting
 * application, which is a Windows process or service known by a lowercased name, following the
 * settings of the ConflictingApplication it holds. ResolveSimple picks an action from the
 * configured runtime type and shutdown behaviour and reports the outcome as an ApplicationStatus.
 * The actions are closing or killing processes, or stopping, pausing or closing a running service.
 * RestartSimple starts the process again, or starts a stopped service, and reports success as a
 * bool. When the shutdown behaviour is Library, both methods hand the work to a plug-in assembly
 * found in the bin directory by the instance name; it is created through reflection, initialized
 * with the ConflictingApplication and disposed after one call. The action methods log failures and
 * turn them into return values, and access problems can show a frmPromptConflicts message to the
 * user.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using QUALALIA.BaseServices;
using QUALALIA.BaseServices.LogEngine;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.UI.CommonDialogs;
using QUALALIA.ConflictingApplicationsManagement.ConflictingApplicationInterface;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceProcess;
using System.Windows.Forms;


namespace QUALALIA.ConflictingApplicationsManagement
{
	/// <summary>
	///  Represents a specific Conflicting Application and its characteristics and the actions to be executed.
	/// </summary>
    public class ConflictingApplicationInstanz
    {
        /// <summary>
        /// The process windows name of the conflicting application.
        /// </summary>
        private string processServiceName;

        /// <summary>
        /// If process the Conflicting Application fileLocation else the ConflictingApplication name.
        /// </summary>
        private string fileLocation;


        /// <summary>
        /// Property reference ot an instance of the Conflicting Application.
        /// </summary>
        private ConflictingApplication conApp;

        /// <summary>
        /// Represents a conflicting application.
        /// </summary>
        public ConflictingApplicationInstanz(string instanceName, string fileName, ConflictingApplication conflict)
        {
            // The name is lowercased once here. ResolveSimple compares it with lowercased service
            // names, and process lookups and plug-in file names are built from this lowercased
            // form. A null instanceName throws at this point.
            processServiceName = instanceName.ToLower();
            // May be null; RestartProcessSimple then starts the program by processServiceName
            // instead.
            fileLocation =fileName;
            conApp = conflict;
         }
        /// <summary>
        /// Gets the process or service name of the Conflicting Application.
        /// </summary>
        /// <value>The process or service name.</value>
        public string ProcessServiceName
        {
            get { return processServiceName; }
        }

        #region Methods
        /// <summary>
        /// Read once, when the type is first used, and shared by all instances. The plug-in paths
        /// are built by plain concatenation, so this value must end with a path separator for the
        /// file name to land inside the directory.
        /// </summary>
        private static string binDirectory = RegistryAccessor.BinDirectory;
        /// <summary>
        /// Win32 error code for access denied. It is compared with Win32Exception.NativeErrorCode
        /// to decide whether the user is shown a message.
        /// </summary>
        private const int ERROR_ACCESS_DENIED = 5;
        private const string PREFIX = " >>>> ";
       
        //simple restart
        /// <summary>
        /// restart the process or service.
        /// </summary>
        /// <returns>true/false</returns>
        public  bool RestartSimple()
        {
            // Every failure inside is logged and becomes false, so callers only ever see the bool.
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " INSTANCE found. ");

                // Library is checked before the runtime type, so a plug-in handles the restart
                // whatever RuntimeTyp is configured.
                if (this.conApp.ShutDownBehaviour == ApplicationStatus.Library)
                {
                    // LoadConflictingApplicationDLL returns null when no plug-in file or
                    // implementing type exists, or when loading failed; the cast keeps the null.
                    IConflictingApplication iConflictingApplication = (IConflictingApplication)this.LoadConflictingApplicationDLL();
                    if (iConflictingApplication != null)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Individual CA DLL is available ... ");
                        try
                        {
                            iConflictingApplication.Initialize(conApp);
                            // Initialize runs first so the plug-in has the ConflictingApplication
                            // settings; the plug-in's bool is returned unchanged.
                            return iConflictingApplication.Restart(this.processServiceName);
                        }
                        finally
                        {
                            // The plug-in object is disposed after every call, also one that
                            // throws; a new one is loaded each time.
                            iConflictingApplication.Dispose();
                        }
                    }
                    // Without a plug-in the restart fails; the process or service path below is
                    // not tried as a fallback.
                    return false;
                }

                // default     
                switch (conApp.RuntimeTyp)
                {
                    case RuntimeTyps.Process:
                        return RestartProcessSimple();
                    case RuntimeTyps.Service:
                        // startup the service if stopped !
                      ServiceController sc = new ServiceController();
                        // Reading sc.Status for a service name that does not exist throws
                        // InvalidOperationException, which the outer handler turns into false.
                        sc.ServiceName = this.processServiceName;
                        ConAppManagement.MyLogger.Log(TraceLevel.Info, " Service status {0} is currently set to {1}.", sc.ServiceName
                            , sc.Status.ToString());

                        // Only a Stopped service is started. Running, Paused or any pending state
                        // counts as success without action; for example, a paused service stays
                        // paused and true is returned.
                        if (sc.Status == ServiceControllerStatus.Stopped)
                        {
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, " Starting the {0} service...", sc.ServiceName);
                            try
                            {
                            sc.Start();
                            // A service that does not report Running within the timeout ends in a
                            // System.ServiceProcess.TimeoutException, a failed restart.
                            sc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                            ConAppManagement.MyLogger.Log( TraceLevel.Info, " The {0} service status is now set to {1}.", sc.ServiceName,
                                sc.Status.ToString());
                            // Reached only after the service reports Running.
                            ConflictingApplications.WriteServiceInfos(sc);
                            }
                            catch (InvalidOperationException ioe)
                            {
                                // A failed start is a failed restart.
                                ConAppManagement.MyLogger.Log(TraceLevel.Error, ioe);
                                ConAppManagement.MyLogger.Log(TraceLevel.Info, " Could not start the {0} service.", sc.ServiceName);
                                // Only InvalidOperationException is caught here. The timeout from
                                // WaitForStatus is a SystemException, so the outer handler catches
                                // it, and it also returns false.
                                return false;
                            }

                        }

                        // of the Service status check
                        return true;

                    // The Undefined, Library and Other runtime types have nothing to restart and
                    // count as success.
                    default:
                        return true;
                }

              
            }
            catch (Win32Exception wex)
            {
                // The handlers go from most to least specific. Each one logs and returns false, so
                // the split only decides which handler writes the log entry.
                ConAppManagement.MyLogger.Log(TraceLevel.Error, wex);
                return false;
            }
            catch (System.InvalidOperationException ioe)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ioe);
                return false;
            }
            catch (System.SystemException se)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, se);
                return false;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }       //end restart simple
        /// <summary>
        ///restart the process!
        ///        ///default process or service!
        /// </summary>
        /// <returns>true if success if not then false.</returns>
        public bool RestartProcessSimple()
        {
            ProcessStartInfo p=null;
            
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " Starting the process: {0}.", this.fileLocation);
                //default process or service!
                if (this.fileLocation != null)
                {
                    // A configured file location is started as given; processServiceName is used
                    // afterwards only to look for the running process.
                    p = new ProcessStartInfo(this.fileLocation);
                }
                else
                {
                    // With no file location, the lowercased name itself is handed over as the file
                    // to start. If it cannot be found, the start throws and the method returns
                    // false.
                    p =new ProcessStartInfo(this.processServiceName);
                }

                // phoeni~1 is a speciel processname for phoenix 2.07 
                if (processServiceName.Equals("dmbcu"))
                {
                    // For the instance name "dmbcu", every running process named "phoeni~1" is
                    // killed before the start; processes that have already exited are only logged.
                    Process[] spxProcess = Process.GetProcessesByName("phoeni~1");
                    foreach (Process proc in spxProcess)
                    {
                        proc.Refresh();
                        if (proc.HasExited)
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, "Dead phoenix207 process is found.");
                        else
                        {
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, "Live phoenix207 process is found.");
                            // Kill does not wait, so WaitForExit gives the process up to 150 ms to
                            // end. A process still alive after that is only logged, and the start
                            // goes ahead.
                            proc.Kill();
                            // wait for close!
                            proc.WaitForExit(150);
                            if (proc.HasExited)
                                ConAppManagement.MyLogger.Log(TraceLevel.Info, "Phoenix207 process is killed.");
                            else
                                ConAppManagement.MyLogger.Log(TraceLevel.Info, "Phoenix207 process is still alive.");
                        }

                    }

                }


                // process status check
                Process.Start(p);
                // The lookup runs straight after the start and uses processServiceName, not the
                // started file. A program that exits at once, or runs under another process name,
                // therefore gives an empty list.
                Process[] list = Process.GetProcessesByName(this.processServiceName);
                int n = list.Length;
                if (n == 0)
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Process {0} could not started.", this.fileLocation);
                    // An empty list is only a warning and the result is still true, so true from
                    // this method means the start call did not throw.
                    return true;
                }

                foreach (Process proc in list)
                {
                    try
                    {
                        // Each process is written separately, so one failing write neither stops
                        // the others nor changes the result.
                        ConflictingApplications.WriteProcessInfos(proc);
                    }
                    catch (Exception exc)
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Error, exc);
                                               
                    }
                }

                ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " Process: {0} started.", this.fileLocation);
                return true;           
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                // Any exception, such as a start file that cannot be found, makes the restart
                // fail.
                return false;
                
            }
            finally
            {
                // Runs on every exit, the return paths included.
                GC.Collect();
            }
        }// end restart process simple  
        //end simple restart
       
        
        // simple resolve
        /// <summary>
        /// Resolve performed on only this Conflicting Application - simple call.
        /// </summary>
        /// <returns></returns>
        public ApplicationStatus ResolveSimple()
        {
            try
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " Instance found: {0}, ShutDownBehaviour: {1}, RunTimeTyp: {2}.", this.processServiceName, conApp.ShutDownBehaviour, conApp.RuntimeTyp.ToString());
                switch (conApp.RuntimeTyp)
                {
                    case RuntimeTyps.Process:
                        // Processes are looked up by the lowercased instance name, and each
                        // running process with that name is handled.
                        Process[] sysProcesses = Process.GetProcessesByName(this.processServiceName);
                        // With no running process nothing is done; control falls out of the switch
                        // to the final return of Kill.
                        if (sysProcesses.Length == 0)
                        {
                           ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Process not found: {0}. Nothing to do.", processServiceName);
                        }
                        else
                        {
                            switch (conApp.ShutDownBehaviour)
                            {
                                // These behaviours leave the processes running. The break leads to
                                // the Kill returned at the end of the method, as the default case
                                // does.
                                case ApplicationStatus.Undefined:		// No
                                case ApplicationStatus.Alive:
                                case ApplicationStatus.No:
                                    break;

                                case ApplicationStatus.Kill:
                                    ApplicationStatus status = ApplicationStatus.Kill;
                                    foreach (Process proc in sysProcesses)
                                    {
                                        ConflictingApplications.WriteProcessInfos(proc);
                                        // Each process is written out and killed in turn, and only
                                        // the status of the last one is returned. For example,
                                        // AccessDenied for the first process followed by Kill for
                                        // the second gives Kill.
                                        status = ProcessHandling(proc, "Kill");
                                    }
                                    return status;

                                // This plug-in path is reached only for the Process runtime type,
                                // and only when at least one process with the name is running.
                                // Resolve receives the name, not the Process objects.
                                case ApplicationStatus.Library:
                                    //Call the DLL's resolve to handle the CA
                                    IConflictingApplication iconflictingApp = (IConflictingApplication)this.LoadConflictingApplicationDLL();
                                    if (iconflictingApp != null)
                                    {
                                        try
                                        {
                                            iconflictingApp.Initialize(this.conApp);
                                            ApplicationStatus stat = iconflictingApp.Resolve(this.processServiceName);
                                            ConAppManagement.MyLogger.Log(TraceLevel.Info, " Resolve returned with: {0}. ",stat.ToString());
                                            return stat;
                                        }
                                        finally
                                        {
                                            iconflictingApp.Dispose();
                                        }
                                    }
                                    // Error is returned when no plug-in could be loaded, whereas
                                    // RestartSimple reports false in that case.
                                    return ApplicationStatus.Error;

                                case ApplicationStatus.Close:
                                    // Works like Kill but sends a close request to each process;
                                    // the last process decides the result.
                                    ApplicationStatus rtnStatus = ApplicationStatus.Close;
                                    foreach (Process proc in sysProcesses)
                                    {
                                        ConflictingApplications.WriteProcessInfos(proc);
                                        rtnStatus = ProcessHandling(proc, "Close");
                                    }
                                    return rtnStatus;

                                // Processes are closed one by one until one returns something
                                // other than Kill. ProcessHandling returns Kill for a process that
                                // has already exited. For example, if the first process has exited
                                // and the second is running, the second returns Close at once and
                                // any later processes are left untouched.
                                case ApplicationStatus.Yes:
                                    foreach (Process proc in sysProcesses)
                                    {
                                        ConflictingApplications.WriteProcessInfos(proc);
                                        ApplicationStatus returnStatus = ProcessHandling(proc, "Close");
                                        if (returnStatus != ApplicationStatus.Kill)
                                        {
                                            return returnStatus;
                                        }
                                    }
                                    // Reached only when every process had already exited; the
                                    // method then returns Kill.
                                    break;

                                default:		// Undefined, No, .... nothing to do
                                    break;
                            }
                        }

                        break;
                        
                    case RuntimeTyps.Service:
                        // All installed services are scanned. The first one whose lowercased name
                        // matches and that is Running decides the result.
                        ServiceController[] services = ServiceController.GetServices();
                        ApplicationStatus shutDownBehaviour = conApp.ShutDownBehaviour;
                        foreach (ServiceController sc in services)
                        {
                            // A stopped or paused service with this name is passed over; with no
                            // running match, the loop ends in Undefined.
                            if (sc.ServiceName.ToLower() == processServiceName && sc.Status == 
                                ServiceControllerStatus.Running)
                            {
                                ConflictingApplications.WriteServiceInfos(sc);
                                ConAppManagement.MyLogger.Log(TraceLevel.Info,
                                    " Service: ServiceName: {0}. DisplayName: {1} will {2}. ",
                                     sc.ServiceName,  sc.DisplayName, shutDownBehaviour);

                                switch (shutDownBehaviour)
                                {
                                    // These behaviours only break out of the inner switch. The
                                    // scan goes on and, with no later match returning, ends in
                                    // Undefined.
                                    case ApplicationStatus.Undefined:		// No
                                    case ApplicationStatus.Alive:
                                    case ApplicationStatus.Displayed:
                                    case ApplicationStatus.AccessDenied:
                                    case ApplicationStatus.Yes:
                                    case ApplicationStatus.No:
                                        break;

                                    // Services are never killed; this behaviour is refused with
                                    // Undefined.
                                    case ApplicationStatus.Kill:
                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Service killed: not allowed: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                        return ApplicationStatus.Undefined;

                                    case ApplicationStatus.Deactivated:
                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Service Deactivated: not allowed: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                        return ApplicationStatus.Deactivated;

                                    case ApplicationStatus.Stop:
                                        try
                                        {
                                            sc.Refresh();
                                            if (sc.CanStop)
                                            {
                                                ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX +
                                                " Service can be stopped: ServiceName: {0}. DisplayName: {1}.", sc.ServiceName, sc.DisplayName);
                                                // The stop request is sent and Stop is returned
                                                // without waiting for the Stopped state; the Refresh
                                                // after it only updates the cached status.
                                                sc.Stop();
                                                sc.Refresh();
                                                ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX +
                                                " Service stopped: ServiceName: {0}. DisplayName: {1}.", sc.ServiceName, sc.DisplayName);                                                
                                                return ApplicationStatus.Stop;
                                                
                                            }
                                            ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Service can't stop: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                            return ApplicationStatus.Undefined;
                                        }
                                        catch (Win32Exception wex)
                                        {
                                            ConAppManagement.MyLogger.Log(TraceLevel.Error, wex.Message.ToString());
                                            // Every Win32Exception gives AccessDenied, but the
                                            // user message is shown only for error code 5.
                                            if (wex.NativeErrorCode == ERROR_ACCESS_DENIED)			// Access Denied
                                            {
                                                ConAppManagement.MyLogger.Log(TraceLevel.Warning,
                                                     " Service: {0} can not stop! Access denied! ", sc.DisplayName);
                                                frmPromptConflicts dlgPromt = new frmPromptConflicts();
                                                dlgPromt.ShowMessageBox(ConflictManagementStrings.Service + " " + sc.DisplayName + " " + ConflictManagementStrings.AccessDenied);
                                                dlgPromt.Dispose();
                                                dlgPromt = null;
                                            }
                                            return ApplicationStatus.AccessDenied;
                                        }
                                        catch (InvalidOperationException ioe)
                                        {
                                            // An InvalidOperationException is also reported to the
                                            // user as access denied, without checking its cause.
                                            ConAppManagement.MyLogger.Log(TraceLevel.Warning, ioe.Message.ToString());
                                            ConAppManagement.MyLogger.Log(TraceLevel.Warning,
                                                " Service: {0} can not stop! Access denied! ", sc.DisplayName);
                                            frmPromptConflicts dlgPromt2 = new frmPromptConflicts();
                                            dlgPromt2.ShowMessageBox(ConflictManagementStrings.Service + " " + sc.DisplayName + " " + ConflictManagementStrings.AccessDenied);
                                            dlgPromt2.Dispose();
                                            dlgPromt2 = null;
                                            return ApplicationStatus.AccessDenied;
                                        }
                                    case ApplicationStatus.Close:
                                        ConAppManagement.MyLogger.Log(TraceLevel.Verbose, " Service closed: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                        // ServiceController.Close only releases this controller's
                                        // resources and does not stop the service, yet Kill is
                                        // returned.
                                        sc.Close();
                                        return ApplicationStatus.Kill;

                                    case ApplicationStatus.Pause:
                                        if (sc.CanPauseAndContinue)
                                        {
                                            ConAppManagement.MyLogger.Log(TraceLevel.Verbose, " Service paused: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                            // The pause is requested and Pause is returned without
                                            // waiting for the Paused state.
                                            sc.Pause();
                                            return ApplicationStatus.Pause;
                                        }
                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Service can't Pause and Continue: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                        return ApplicationStatus.Undefined;

                                    case ApplicationStatus.NotHandle:
                                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Service other: ??: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                        return  ApplicationStatus.Undefined;

                                    default:	// nothing to do
                                         ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Service default: ServiceName: " + sc.ServiceName + " DisplayName: " + sc.DisplayName);
                                        return  ApplicationStatus.Undefined;
                                }

                            }		// of the names match
                        }		// of the Service controll loop
                        // No running service with this name was found.
                        return ApplicationStatus.Undefined;

                    // Runtime types with no handling here report Kill without touching anything.
                    case RuntimeTyps.Undefined:
                    case RuntimeTyps.Other:
                    case RuntimeTyps.Library:
                    default:
                        return ApplicationStatus.Kill;
                }

                // Reached from the Process branch whenever no case returned, for example when no
                // process is running or the behaviour is No.
                return ApplicationStatus.Kill;
            }

		    catch (Win32Exception wex)
			{
				ConAppManagement.MyLogger.Log(TraceLevel.Error, wex);
				ConAppManagement.MyLogger.Log(TraceLevel.Error, " NativeErrorCode: " + wex.NativeErrorCode.ToString());
				// The message is shown only for error code 5, but any Win32Exception maps to
				// AccessDenied.
				if (wex.NativeErrorCode == ERROR_ACCESS_DENIED)			// Access Denied
				{
                    frmPromptConflicts dlgPromt = new frmPromptConflicts();
                    dlgPromt.ShowMessageBox(ConflictManagementStrings.Process + " / " + ConflictManagementStrings.Service + " " + this.processServiceName + " " + ConflictManagementStrings.AccessDenied);
                    dlgPromt.Dispose();
                    dlgPromt = null;
				}
				return ApplicationStatus.AccessDenied;
			}
			catch (InvalidOperationException ioe)
			{
				ConAppManagement.MyLogger.Log(TraceLevel.Error, ioe);
                frmPromptConflicts dlgPromt = new frmPromptConflicts();
                // This message names no instance and uses "??" in its place.
                dlgPromt.ShowMessageBox(ConflictManagementStrings.Process + " / " + ConflictManagementStrings.Service + " ?? " + ConflictManagementStrings.AccessDenied);
                dlgPromt.Dispose();
                dlgPromt = null;
				return ApplicationStatus.AccessDenied;
			}
			catch (SystemException se)
			{
				// Other system errors, and all remaining exceptions, map to Undefined without a
				// message.
				ConAppManagement.MyLogger.Log(TraceLevel.Error, se);
				return ApplicationStatus.Undefined;
			}
			catch (Exception ex)
			{
				ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
				return ApplicationStatus.Undefined;
			}
			finally
			{
				// Runs after every path, including the returns inside the switches.
				GC.Collect();
			}
        }

        #endregion //  Methods		
        #region method

        /// <summary>
        /// Returns an empty line.
        /// </summary>
        public override string ToString()
        {
            try
            {
                // The result is a single line break, no matter what the instance holds.
                StringBuilder buf = new StringBuilder();
                buf.AppendLine("");
                return buf.ToString();
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return null;
            }
        }


        /// <summary>
        /// Process a running process. Close or Kill it.
        /// </summary>
        /// <param name="process">The Process to handle.</param>
        private ApplicationStatus ProcessHandling(Process process, string sHandling)
        {
            Tracer t = new Tracer();
            // Kill is the default result. An already exited process, or a handling string other
            // than "Close" or "Kill", therefore returns Kill without any action; the switch
            // compares the strings exactly, case included.
            ApplicationStatus returnStatus = ApplicationStatus.Kill;

            try
            {
                // HasExited can itself throw; the handlers below map that to a status.
                if (!process.HasExited)
                {
                    // Read before any close step, so the log line after process.Close() needs
                    // nothing from the released component.
                    string strProcessName = process.ProcessName;

                    switch (sHandling)
                    {
                        case "Close":
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " TRY to CLOSE Process: {0}, ID: {1} ", process.ProcessName, process.Id.ToString());
                            // A process that is not responding is left alone, yet Close is still
                            // returned.
                            if (process.Responding)
                            {
                                process.Refresh();
                                // CloseMainWindow only asks the main window to close and does not
                                // wait. process.Close() then frees this Process object, not the
                                // process itself.
                                process.CloseMainWindow();
                                process.Close();
                                ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " Process closed: {0} ", strProcessName);
                            }
                            returnStatus = ApplicationStatus.Close;
                            break;

                        case "Kill":
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " TRY to KILL Process: {0}, ID: {1} ", process.ProcessName, process.Id.ToString());
                            process.Refresh(); ;
                            // Kill does not wait for the process to end; Kill is returned as soon
                            // as the request has been made.
                            process.Kill();
                            ConAppManagement.MyLogger.Log(TraceLevel.Info, PREFIX + " Process killed: {0} ", strProcessName);
                            returnStatus = ApplicationStatus.Kill;
                            break;
                    }

                }       // of the HasExit ?
               
                return returnStatus;
            
                }

		    catch (Win32Exception wex)
			{
				ConAppManagement.MyLogger.Log(TraceLevel.Warning, wex.Message.ToString());
				// As in ResolveSimple, only error code 5 shows the message, while every
				// Win32Exception returns AccessDenied.
				if (wex.NativeErrorCode == ERROR_ACCESS_DENIED)			// Access Denied
				{
					ConAppManagement.MyLogger.Log(TraceLevel.Warning, "Process: {0} can not stop! Access is denied!", processServiceName);
                    frmPromptConflicts dlgPromt = new frmPromptConflicts();
                    dlgPromt.ShowMessageBox(ConflictManagementStrings.Process + " " + processServiceName + " " + ConflictManagementStrings.AccessDenied);
                    dlgPromt.Dispose();
                    dlgPromt = null;
				}
				return ApplicationStatus.AccessDenied;
			}
			catch (InvalidOperationException ioe)
			{
                // An InvalidOperationException, such as Kill on a process that exited in the
                // meantime, is written to the tracer and reported as AccessDenied.
                t.WriteErrorLine(ioe);
				return ApplicationStatus.AccessDenied;
			}
			catch (SystemException se)
			{
				t.WriteErrorLine(se);
				return ApplicationStatus.Undefined;
			}
			catch (Exception ex)
			{
                t.WriteErrorLine(ex);
				return ApplicationStatus.Undefined;
			}
            finally
            {
                // The tracer is disposed on every path.
                t.Dispose();
            }
        }



        /// <summary>
        /// Load thr individual Conflicting Application dll.
        /// </summary>
        /// <returns>the Conflicting Application DLL object to call the method.</returns>
        private object LoadConflictingApplicationDLL()
        {
            try
            {
                // Example: for name "foo" first
                // "<bin>QUALALIA.ConflictingApplicationsManagement.foo.dll" is tried, then
                // "<bin>QUALALIA.foo.dll".
                string strDllName = binDirectory + "QUALALIA.ConflictingApplicationsManagement." + processServiceName + ".dll";
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " Look for: {0}.", strDllName);
             

                // The longer plug-in name is tried first. The short name is tried only if that
                // file is missing, and null is returned when neither file exists.
                if (!File.Exists(strDllName))
                {
                    ConAppManagement.MyLogger.Log(TraceLevel.Warning, " DLL not found: " + strDllName);
                    strDllName = binDirectory + "QUALALIA." + processServiceName + ".dll";
                    ConAppManagement.MyLogger.Log(TraceLevel.Info, "Look for: {0}.", strDllName);
                    if (!File.Exists(strDllName))
                    {
                        ConAppManagement.MyLogger.Log(TraceLevel.Warning, " DLL not found: {0}.", strDllName);
                        return null;
                    }
                }

                // Assembly.LoadFrom keeps the assembly loaded in the application domain, so a
                // later call with the same path reuses it; a new plug-in object is still created
                // on each call.
                Assembly assembly = Assembly.LoadFrom(strDllName);
                ConAppManagement.MyLogger.Log(TraceLevel.Info, " DLL loaded: {0}.", strDllName);

                IConflictingApplication iConAppDLL = CreateConflictingApplicationDLL(assembly);
                if (iConAppDLL != null)
                {
                    return iConAppDLL;
                }

                ConAppManagement.MyLogger.Log(TraceLevel.Warning, " DLL Object not found: {0}.", strDllName);
                // A loaded file without an implementing type also yields null.
                return null;
            }
            catch (Exception exp)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, exp.ToString());
                // Load errors, such as a file that is not a valid assembly, are logged and give
                // null, so callers treat them like a missing plug-in.
                return null;
            }
        }   //end LoadConflictingApplicationDLL


        /// <summary>
        /// Creates the  Conflicting Application DLL if its available.
        /// </summary>
        /// <param name="ass">Conflicting Application Assembly.</param>
        /// <returns> returns IConflictingApplication.</returns>
        private static IConflictingApplication CreateConflictingApplicationDLL(Assembly ass)
        {
            try
            {
                // GetType of the IConflictingApplication interface so we can find its implementing type
                Type typeOfiConflictingApplication = typeof(IConflictingApplication);
                // GetTypes throws if some types cannot be loaded; that exception is caught below
                // and null is returned.
                Type[] types = ass.GetTypes();

                // The first type, in the order GetTypes returns them, whose interface list
                // contains IConflictingApplication is used. The comparison is by Type identity, so
                // the plug-in must implement the same interface type that this assembly uses.
                foreach (Type implementingType in types)
                {
                    // we will check the interfaces that each type implements
                    foreach (Type iface in implementingType.GetInterfaces())
                    {
                        // if the type implements the IConflictingApplication interface,
                        if (iface == typeOfiConflictingApplication)
                        {
                            //  create an instance of it and use it to execute the method.
                            IConflictingApplication iFace = (IConflictingApplication)
                            Activator.CreateInstance(implementingType);
                            // Activator.CreateInstance needs a public parameterless constructor.
                            // If the first matching type is abstract or lacks one, the exception
                            // ends the search and null is returned; no other type is tried.
                            return iFace;
                        }
                    }
                }
                ConAppManagement.MyLogger.Log(TraceLevel.Warning, " Interface not found!");
                // No type in the assembly implements the interface.
                return null;
            }
            catch (Exception exp)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, exp.ToString());
                return null;
            }
        }
        #endregion
    }
}
