/*
 * Runs the conflicting-applications manager end to end and checks what it leaves behind. A test
 * starts helper programs, writes a decisions profile with one entry per program, and launches the
 * manager in a given mode through ManagerRun. It then clicks the dialog the manager opens or sends
 * it protocols, ends the client, and checks the statuses in the profile, the registry mode and
 * which programs still run. The run field is shared by StartWithConflicts, the tests and Dispose.
 * Dispose stops the client, waits for the manager and then stops the helper programs, so no
 * manager or program is left for the next test.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using QUALALIA.BaseServices.Data;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.ConflictingApplicationsManagement;
using Xunit;

namespace QUALALIA.Tests.ConflictingApplicationsManagement
{
    /// <summary>
    /// The manager's jobs, each through ConAppManagement.Main started as the client starts it, with
    /// its dialogs clicked under Xvfb.
    /// </summary>
    public class ManagerTests : IDisposable
    {
        /// <summary>
        /// Set by StartWithConflicts or directly by a test, and null when a test starts no manager,
        /// so Dispose then skips the wait.
        /// </summary>
        private ManagerRun run;

        public ManagerTests()
        {
            // Forces TestEnvironment's static constructor, which points the registry and data
            // directory at the test's own copies before product code reads them.
            TestEnvironment.Init();
        }

        /// <summary>
        /// Ends the client and waits for the manager, so that the next test starts a manager of its own.
        /// </summary>
        public void Dispose()
        {
            // The client is stopped before the wait, as the tests themselves end a manager through
            // EndClient.
            Programs.Stop("MobileConnect");
            if (run != null)
            {
                run.WaitForExit();
            }
            Programs.Stop("conflictingapp", "secondapp");
        }

        /// <summary>
        /// The programs start before the manager, so they are already running when it is launched.
        /// Entry ids follow argument order from "1", so ("a", "b") gives entries "1" and "2". The
        /// new run is kept in the field so Dispose can wait for it.
        /// </summary>
        private ManagerRun StartWithConflicts(ConflictingAppsMode mode, params string[] programs)
        {
            ConflictingApplication[] entries = new ConflictingApplication[programs.Length];
            for (int i = 0; i < programs.Length; i++)
            {
                Programs.Start(programs[i]);
                entries[i] = Profiles.Entry((i + 1).ToString(), programs[i]);
            }
            Profiles.Write(entries);
            return run = new ManagerRun(mode);
        }

        /// <summary>
        /// Controls[name] searches only the form's direct children; an unknown name gives null and
        /// then a NullReferenceException on Checked.
        /// </summary>
        private static void Check(Form form, string radioButton)
        {
            ((RadioButton)form.Controls[radioButton]).Checked = true;
        }

        [Fact]
        public void OptionsDialogSolvesAutomatically()
        {
            StartWithConflicts(ConflictingAppsMode.Interactive, "conflictingapp");

            ManagerRun.Click(ManagerRun.WaitForDialog<frmConflictManagementOptions>(), "btnOK", f => Check(f, "radioButtonAuto"));
            // Waits for the program to disappear before ending the client, so the asserts read the
            // profile after the kill.
            Programs.WaitUntil(() => !Programs.IsRunning("conflictingapp"));
            run.EndClient();

            Assert.Equal(ApplicationStatus.Kill, Profiles.StatusOf("conflictingapp"));
            // The overall status stands at FirstTime again once the client has ended.
            Assert.Equal(CAStatus.FirstTime, Profiles.Read().ConflictingApplicationStatus);
        }

        [Fact]
        public void ManageDialogResolvesTickedAndKeepsUnticked()
        {
            // One name begins the other, and the names sort in another order than the listed texts.
            Programs.Start("conflictingapp");
            // "App" is a prefix of "App Beta", so the dialog must tell the two items apart by
            // their full texts.
            Programs.Start("secondapp");
            ConflictingApplication first = Profiles.Entry("1", "conflictingapp");
            first.ParentAppName = "App";
            first.SubAppName = "Zeta";
            ConflictingApplication second = Profiles.Entry("2", "secondapp");
            second.ParentAppName = "App Beta";
            Profiles.Write(first, second);
            run = new ManagerRun(ConflictingAppsMode.Interactive);

            ManagerRun.Click(ManagerRun.WaitForDialog<frmConflictManagementOptions>(), "btnOK", f => Check(f, "radioButtonManual"));
            // Both entries arrive ticked; unticking one must leave that program alone while the
            // other is killed.
            ManagerRun.Click(ManagerRun.WaitForDialog<frmManageConflicts>(), "btnOK", f =>
            {
                CheckedListBox list = (CheckedListBox)f.Controls["checkedListBoxProducts"];
                Assert.Equal(2, list.CheckedItems.Count);
                // The text of the entry without a sub name ends in a space and must match exactly,
                // since IndexOf gives -1 otherwise and SetItemChecked then throws.
                list.SetItemChecked(list.Items.IndexOf("App Beta "), false);
            });
            Programs.WaitUntil(() => !Programs.IsRunning("conflictingapp"));
            run.EndClient();

            Assert.Equal(ApplicationStatus.Kill, Profiles.StatusOf("conflictingapp"));
            // The unticked entry keeps the status Alive in the profile and its process keeps
            // running.
            Assert.Equal(ApplicationStatus.Alive, Profiles.StatusOf("secondapp"));
            Assert.True(Programs.IsRunning("secondapp"));
        }

        [Fact]
        public void OptionsDialogIgnores()
        {
            StartWithConflicts(ConflictingAppsMode.Interactive, "conflictingapp");

            ManagerRun.Click(ManagerRun.WaitForDialog<frmConflictManagementOptions>(), "btnOK", f => Check(f, "radioButtonIgnore"));
            // Ignoring changes no process, so the test waits for the manager's log line instead.
            run.WaitForLog("IGNORE ALL CONFLICTS.");
            run.EndClient();

            Assert.Equal(ApplicationStatus.Alive, Profiles.StatusOf("conflictingapp"));
            Assert.True(Programs.IsRunning("conflictingapp"));
        }

        [Fact]
        public void CancelDisablesTheManager()
        {
            StartWithConflicts(ConflictingAppsMode.Interactive, "conflictingapp");

            ManagerRun.Click(ManagerRun.WaitForDialog<frmConflictManagementOptions>(), "btnCancel");
            run.WaitForLog("CA Manager is cancelled - user pressed Cancel.");
            run.EndClient();

            // Cancel is stored as the registry mode Cancelled and kills nothing.
            Assert.Equal(ConflictingAppsMode.Cancelled, RegistryAccessor.ConfAppsModeStatus);
            Assert.True(Programs.IsRunning("conflictingapp"));
        }

        [Theory]
        [InlineData(ConflictingAppsMode.Manual)]
        [InlineData(ConflictingAppsMode.Prompted)]
        [InlineData(ConflictingAppsMode.ExternalGUI)]
        public void ManageDialogOpensInTheManualModes(ConflictingAppsMode mode)
        {
            // In these modes the options dialog is skipped and the manage dialog opens first; OK
            // with the default ticks kills the program.
            StartWithConflicts(mode, "conflictingapp");

            ManagerRun.Click(ManagerRun.WaitForDialog<frmManageConflicts>(), "btnOK");
            Programs.WaitUntil(() => !Programs.IsRunning("conflictingapp"));
            run.EndClient();

            Assert.Equal(ApplicationStatus.Kill, Profiles.StatusOf("conflictingapp"));
        }

        [Fact]
        public void AutoOnceResolvesWithoutDialog()
        {
            StartWithConflicts(ConflictingAppsMode.AutoOnce, "conflictingapp");

            Programs.WaitUntil(() => !Programs.IsRunning("conflictingapp"));
            run.EndClient();

            Assert.Equal(ApplicationStatus.Kill, Profiles.StatusOf("conflictingapp"));
            // AutoOnce resolves without opening any form in this process.
            Assert.Empty(Application.OpenForms);
        }

        [Fact]
        public void ProtocolsChangeTheTickAndStopWithRestart()
        {
            StartWithConflicts(ConflictingAppsMode.AutoOnce, "conflictingapp");
            Programs.WaitUntil(() => !Programs.IsRunning("conflictingapp"));

            // The manager's own reply stands in the file and is not taken as a new protocol.
            Programs.WaitUntil(() => ConflictingApplicationCom.ReceiveCAProtocol()?.Sender == CASender.CASender_CAManager);
            // Gives the manager time to act on the file; the tick must still be unchanged
            // afterwards.
            Thread.Sleep(2000);
            Assert.Equal(TimerTicks.Second5, Profiles.Read().ConflictingApplicationTimerTick);
            // A STOP protocol carrying a tick makes the manager write that tick into the profile.
            ManagerRun.Send(new ConflictingApplicationProt(CASender.CASender_Installation, CallTimes.CALLTIMES_STOP, false, true, false), TimerTicks.Second10);
            Programs.WaitUntil(() => Profiles.Read().ConflictingApplicationTimerTick == TimerTicks.Second10);
            ConflictingApplicationProt stop = new ConflictingApplicationProt(CASender.CASender_Installation, CallTimes.CALLTIMES_STOP, false, true, true);
            stop.Restart = true;
            // With Restart set, this STOP ends the manager, and the program it killed is running
            // again afterwards.
            ManagerRun.Send(stop);
            run.WaitForExit();

            Assert.True(Programs.IsRunning("conflictingapp"));
        }

        [Fact]
        public void ResetProtocolResetsTheDecisions()
        {
            StartWithConflicts(ConflictingAppsMode.AutoOnce, "conflictingapp");
            Programs.WaitUntil(() => !Programs.IsRunning("conflictingapp"));

            // The reset protocol returns the entry to NotHandle and the profile to
            // IndividuallyManage.
            ManagerRun.Send(new ConflictingApplicationProt(CASender.CASender_Installation, CallTimes.CALLTIMES_STOP, true, true, false));
            run.WaitForLog("RESET ALL CONFLICTS.");
            run.EndClient();

            Assert.Equal(ApplicationStatus.NotHandle, Profiles.StatusOf("conflictingapp"));
            Assert.Equal(SoftwareManagement.IndividuallyManage, Profiles.Read().ConflictingApplicationSoftwareManagement);
        }

        [Fact]
        public void EndingTheClientClosesTheDialogAndDeletesTheProtocol()
        {
            StartWithConflicts(ConflictingAppsMode.Interactive, "conflictingapp");
            Form dialog = ManagerRun.WaitForDialog<frmConflictManagementOptions>();

            // Ending the client while the dialog is open disposes the dialog, deletes the protocol
            // file, restores FirstTime and kills nothing.
            run.EndClient();

            Assert.True(dialog.IsDisposed);
            Assert.False(File.Exists(RegistryAccessor.CommonApplicationDataDirectory + DataStore.ConflictingApplicationsComFilename));
            Assert.Equal(CAStatus.FirstTime, Profiles.Read().ConflictingApplicationStatus);
            Assert.True(Programs.IsRunning("conflictingapp"));
        }

        [Fact]
        public void StartEndsWithoutClientOrWhenAlreadyRunning()
        {
            Profiles.Write(Profiles.Entry("1", "conflictingapp"));
            // A START protocol is placed in the file before a manager is started without any
            // client running.
            ManagerRun.Send(new ConflictingApplicationProt(CASender.CASender_Installation, CallTimes.CALLTIMES_START, false, true, false));
            // The current log length is noted so that only lines written after it can match.
            long logStart = ManagerRun.LogLength();
            // Join(20000) is true only if the manager's thread ends within 20 seconds, here
            // because no client is running.
            Assert.True(ManagerRun.Start().Join(20000));
            ManagerRun.WaitForLog("MobileConnect process is not running.", logStart);

            run = new ManagerRun(ConflictingAppsMode.AutoOnce);
            run.WaitForLog("### CA Manager is started.");
            // A second manager started while one runs also ends within the limit, and the client
            // stays up.
            Assert.True(ManagerRun.Start().Join(20000));
            Assert.True(Programs.IsRunning("MobileConnect"));
            run.EndClient();
            // Ending the client ends the first manager, which logs it.
            run.WaitForLog("MobileConnect process has ended.");
        }
    }
}
