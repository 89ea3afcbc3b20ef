using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QUALALIA.BaseServices;
using QUALALIA.BaseServices.Data;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.ConflictingApplicationsManagement;

namespace QUALALIA.Tests.ConflictingApplicationsManagement
{
    /// <summary>
    /// The native stand-ins of stubs/bin: the client MobileConnect and conflicting programs, which
    /// run under any name they are copied to.
    /// </summary>
    internal static class Programs
    {
        private static readonly string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/bin/"));

        /// <summary>
        /// Starts the conflicting stand-in as a program of that name in the directory given.
        /// </summary>
        public static void Start(string name, string directory = null)
        {
            string file = (directory ?? stubs) + name;
            if (!File.Exists(file))
            {
                File.Copy(stubs + "conflictingapp", file);
                Process.Start("chmod", "+x " + file).WaitForExit();
            }
            Process.Start(file);
            WaitUntil(() => IsRunning(name));
        }

        public static void StartClient()
        {
            if (!IsRunning("MobileConnect"))
            {
                Process.Start(stubs + "MobileConnect");
                WaitUntil(() => IsRunning("MobileConnect"));
            }
        }

        public static bool IsRunning(string name)
        {
            return Process.GetProcessesByName(name).Any(p => !p.HasExited);
        }

        public static void Stop(params string[] names)
        {
            foreach (string name in names)
            {
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
        }

        /// <summary>
        /// Waits until the condition holds; a condition that throws, as on a file being written,
        /// does not hold yet.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int milliseconds = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Holds(condition))
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    throw new TimeoutException();
                }
                Thread.Sleep(100);
            }
        }

        private static bool Holds(Func<bool> condition)
        {
            try
            {
                return condition();
            }
            catch (IOException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Decisions profiles and the conflict entries in them.
    /// </summary>
    internal static class Profiles
    {
        public static ConflictingApplication Entry(string id, string process, ApplicationStatus shutDown = ApplicationStatus.Kill, string version = "galrotro")
        {
            ConflictingApplication entry = new ConflictingApplication();
            entry.ParentAppId = id;
            entry.ParentAppName = "App " + process;
            entry.ServiceProcessId = process;
            entry.AppVersion = version;
            entry.ShutDownBehaviour = shutDown;
            entry.OperatingSystem = "galrotro";
            entry.RuntimeTyp = RuntimeTyps.Process;
            return entry;
        }

        public static string DecisionsFile
        {
            get { return RegistryAccessor.CommonApplicationDataDirectory + DataStore.ConflictingApplicationsDecisionsProfileName; }
        }

        /// <summary>
        /// Writes a decisions profile of these entries.
        /// </summary>
        public static void Write(params ConflictingApplication[] entries)
        {
            Write(DecisionsFile, new ConflictingApplications(), entries);
        }

        public static void Write(string file, ConflictingApplications profile, params ConflictingApplication[] entries)
        {
            profile.ConflictingApplicationList.AddRange(entries);
            Utilities.Serialize(file, new ConflictingApplicationsSerializer(), profile);
        }

        public static ConflictingApplications Read()
        {
            return (ConflictingApplications)Utilities.Deserialize(DecisionsFile, new ConflictingApplicationsSerializer(), null, false);
        }

        public static ApplicationStatus StatusOf(string process)
        {
            return Read().ConflictingApplicationList.Single(c => c.ServiceProcessId == process).AppStatus;
        }

        /// <summary>
        /// Imports the written profile as the manager does at its start.
        /// </summary>
        public static ConflictingApplications Import()
        {
            ConflictingApplications conflicts = new ConflictingApplications();
            if (!ConflictingApplications.ImportDataFromXml(ref conflicts))
            {
                throw new InvalidOperationException("import failed");
            }
            return conflicts;
        }
    }

    /// <summary>
    /// Runs ConAppManagement.Main in this process on a thread of its own, as the client starts the
    /// manager: in the given mode, with the decisions profile written before, the start protocol and
    /// the client running.
    /// </summary>
    internal sealed class ManagerRun
    {
        private static readonly string logFile = RegistryAccessor.CommonApplicationDataDirectory + "ConflictingApplications.log";
        private readonly long logStart = LogLength();
        private readonly Thread thread;

        public ManagerRun(ConflictingAppsMode mode)
        {
            TestEnvironment.SetRegistry("ConfAppsMode", mode.ToString());
            TestEnvironment.SetRegistry("ConfAppsModeStatus", null);
            Send(new ConflictingApplicationProt(CASender.CASender_Installation, CallTimes.CALLTIMES_START, false, true, false));
            Programs.StartClient();
            thread = Start();
        }

        public static Thread Start()
        {
            MethodInfo main = typeof(ConAppManagement).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Thread thread = new Thread(() => main.Invoke(null, null));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        /// <summary>
        /// Writes a protocol as the client does, with a tick of five seconds.
        /// </summary>
        public static void Send(ConflictingApplicationProt prot, TimerTicks tick = TimerTicks.TICK_5_SECONDS)
        {
            prot.TimerTick = tick;
            ConflictingApplicationCom.SendCAProtocol(prot);
        }

        /// <summary>
        /// Ends the client and waits until the manager has ended.
        /// </summary>
        public void EndClient()
        {
            Programs.Stop("MobileConnect");
            WaitForExit();
        }

        public void WaitForExit()
        {
            if (!thread.Join(30000))
            {
                throw new TimeoutException("the manager did not end");
            }
        }

        /// <summary>
        /// Waits until the manager has logged the text during this run.
        /// </summary>
        public void WaitForLog(string text)
        {
            WaitForLog(text, logStart);
        }

        public static void WaitForLog(string text, long logStart)
        {
            Programs.WaitUntil(() =>
            {
                using (FileStream log = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    log.Seek(logStart, SeekOrigin.Begin);
                    return new StreamReader(log).ReadToEnd().Contains(text);
                }
            });
        }

        public static long LogLength()
        {
            return File.Exists(logFile) ? new FileInfo(logFile).Length : 0;
        }

        public static T WaitForDialog<T>() where T : Form
        {
            T form = null;
            Programs.WaitUntil(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.IsHandleCreated)) != null);
            return form;
        }

        /// <summary>
        /// Clicks a button of the dialog on its own thread, after the setup given there.
        /// </summary>
        public static void Click(Form form, string button, Action<Form> setup = null)
        {
            form.BeginInvoke(new MethodInvoker(() =>
            {
                if (setup != null)
                {
                    setup(form);
                }
                ((Button)form.Controls[button]).PerformClick();
            }));
        }
    }
}
