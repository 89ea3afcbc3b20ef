using System;
using System.Linq;
using System.Reflection;
using QUALALIA.BaseServices.Data;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.ConflictingApplicationsManagement;
using QUALALIA.ConflictingApplicationsManagement.ConflictingApplicationInterface;
using Xunit;

namespace QUALALIA.Tests.ConflictingApplicationsManagement
{
    /// <summary>
    /// The rules the manager's jobs rest on, through ConflictingApplications as the manager calls it.
    /// </summary>
    public class ConflictsTests : IDisposable
    {
        public ConflictsTests()
        {
            TestEnvironment.Init();
        }

        public void Dispose()
        {
            Programs.Stop("conflictingapp", "secondapp", "binapp");
        }

        /// <summary>
        /// Overrides the system, OEM id and type and resets the status to NotHandle, so any Alive
        /// status seen afterwards comes from IgnoreAllConflicts.
        /// </summary>
        private static ConflictingApplication On(ConflictingApplication entry, string os, string oem, ApplicationTypes type)
        {
            entry.OperatingSystem = os;
            entry.OemId = oem;
            entry.ApplicationTyp = type.ToString();
            entry.AppStatus = ApplicationStatus.NotHandle;
            return entry;
        }

        /// <summary>
        /// Which entries are observed shows in which ones IgnoreAllConflicts turns Alive.
        /// </summary>
        private static string[] ObservedAfterImport(ConflictingAppsMode mode)
        {
            TestEnvironment.SetRegistry("ConfAppsMode", mode.ToString());
            ConflictingApplications conflicts = Profiles.Import();
            conflicts.IgnoreAllConflicts();
            // Ids are returned in list order, so the assertions also fix the order.
            return conflicts.ConflictingApplicationList.Where(c => c.AppStatus == ApplicationStatus.Alive).Select(c => c.ParentAppId).ToArray();
        }

        [Fact]
        public void ImportObservesTheEntriesOfThisSystemAndMode()
        {
            // This machine reports Windows "VISTA" (major version 6 or more) and an empty OEM id.
            Profiles.Write(On(Profiles.Entry("wlan", "a"), "VISTA", "galrotro", ApplicationTypes.Wlan),
                On(Profiles.Entry("xp", "b"), "XP", "galrotro", ApplicationTypes.Wlan),
                On(Profiles.Entry("oem", "c"), "galrotro", "OtherOem", ApplicationTypes.Wlan),
                On(Profiles.Entry("gsm", "d"), "galrotro", "", ApplicationTypes.Mobile));

            // Under OBSERVE_ALL, "xp" is dropped by its system and "oem" by its OEM id, leaving
            // wlan and gsm; ONLY_WLAN then drops the Mobile entry and ONLY_GSM the Wlan one.
            Assert.Equal(new[] { "wlan", "gsm" }, ObservedAfterImport(ConflictingAppsMode.CAMODE_OBSERVE_ALL));
            Assert.Equal(new[] { "wlan" }, ObservedAfterImport(ConflictingAppsMode.CAMODE_OBSERVE_ONLY_WLAN));
            Assert.Equal(new[] { "gsm" }, ObservedAfterImport(ConflictingAppsMode.CAMODE_OBSERVE_ONLY_GSM));
            TestEnvironment.SetRegistry("ConfAppsMode", ConflictingAppsMode.CAMODE_OBSERVE_NOT.ToString());
            ConflictingApplications none = new ConflictingApplications();
            // In OBSERVE_NOT mode the import reports false, which would make Profiles.Import
            // throw, so the static method is called directly.
            Assert.False(ConflictingApplications.ImportDataFromXml(ref none));
        }

        [Fact]
        public void ImportMergesTheDecisionsIntoANewerCommonList()
        {
            ConflictingApplications common = new ConflictingApplications();
            common.BuildVersionInfo.VersionInfo = "2.0";
            Profiles.Write(DataStore.ConflictingApplicationsFilename, common,
                Profiles.Entry("1", "conflictingapp", ApplicationStatus.Close), Profiles.Entry("2", "secondapp"));
            ConflictingApplications decisions = new ConflictingApplications();
            decisions.ConflictingApplicationSoftwareManagement = SoftwareManagement.Ignore;
            ConflictingApplication decided = Profiles.Entry("1", "conflictingapp");
            decided.AppStatus = ApplicationStatus.Alive;
            decided.FileLocation = "/opt/conflictingapp";
            Profiles.Write(Profiles.DecisionsFile, decisions, decided, Profiles.Entry("99", "gone"));
            TestEnvironment.SetRegistry("ConfAppsMode", ConflictingAppsMode.CAMODE_RESOLVE_ALL.ToString());
            // The common list carries version 2.0 while the registry holds 1.0; the decisions list
            // adds entry 99, which the common list lacks.
            TestEnvironment.SetRegistry("ConfAppsProfileVersion", "1.0");

            ConflictingApplications merged = Profiles.Import();

            // The merged list follows the common list, so entry 99 is dropped and the order is 1,
            // 2.
            Assert.Equal(new[] { "1", "2" }, merged.ConflictingApplicationList.Select(c => c.ParentAppId));
            ConflictingApplication first = merged.ConflictingApplicationList[0];
            // Entry 1 takes its status and location from the decisions but keeps the Close
            // shutdown behaviour of the common list. Entry 2 has no decision and stays Undefined,
            // while the software management and the registry version come over as well.
            Assert.Equal(ApplicationStatus.Alive, first.AppStatus);
            Assert.Equal("/opt/conflictingapp", first.FileLocation);
            Assert.Equal(ApplicationStatus.Close, first.ShutDownBehaviour);
            Assert.Equal(ApplicationStatus.Undefined, merged.ConflictingApplicationList[1].AppStatus);
            Assert.Equal(SoftwareManagement.Ignore, merged.ConflictingApplicationSoftwareManagement);
            Assert.Equal("2.0", RegistryAccessor.ConfAppsProfileVersion);
        }

        [Fact]
        public void ScanLeavesOtherVersionsAndTheProductsOwnProgramsAlone()
        {
            Programs.Start("conflictingapp");
            Programs.Start("secondapp");
            Programs.Start("binapp", TestEnvironment.BinDirectory);
            // The version fields differ per entry: a colon-separated list for conflictingapp,
            // "GalRoTro" for secondapp and the Entry default for binapp, which runs from the bin
            // directory.
            Profiles.Write(Profiles.Entry("1", "conflictingapp", version: "1.0:2.0"), Profiles.Entry("2", "secondapp", version: "GalRoTro"),
                Profiles.Entry("3", "binapp"));
            TestEnvironment.SetRegistry("ConfAppsMode", ConflictingAppsMode.CAMODE_OBSERVE_ALL.ToString());
            ConflictingApplications conflicts = Profiles.Import();

            Assert.True(conflicts.IsConAppConfigurationChange());

            Assert.Equal(new[] { "2" }, conflicts.LiveConflicts.Select(c => c.ParentAppId));
            // Only secondapp counts as live yet stays NotHandle after the scan; conflictingapp and
            // binapp both end InvalidVersion.
            Assert.Equal("InvalidVersion NotHandle InvalidVersion", string.Join(" ", conflicts.ConflictingApplicationList.Select(c => c.AppStatus)));
        }

        [Theory]
        [InlineData("1.2:1.3", "1.3", "1.3")]
        [InlineData("1.2:1.3", "1.4", "-1")]
        [InlineData("GALROTRO", null, "GALROTRO")]
        public void VersionListsMatchExactlyOrByWildcard(string versions, string processVersion, string result)
        {
            // If DiscoverVersion is renamed or made public, GetMethod returns null and Invoke
            // throws NullReferenceException.
            MethodInfo discover = typeof(ConflictingApplications).GetMethod("DiscoverVersion", BindingFlags.Static | BindingFlags.NonPublic);
            // For example, "1.3" found in "1.2:1.3" returns "1.3", "1.4" returns "-1", and
            // "GALROTRO" with a null process version returns the list itself.
            Assert.Equal(result, discover.Invoke(null, new object[] { versions, processVersion }));
        }

        private static ConflictingApplications ResolveRunning(ApplicationStatus shutDownBehaviour)
        {
            Programs.Start("conflictingapp");
            Profiles.Write(Profiles.Entry("1", "conflictingapp", shutDownBehaviour));
            TestEnvironment.SetRegistry("ConfAppsMode", ConflictingAppsMode.CAMODE_OBSERVE_ALL.ToString());
            ConflictingApplications conflicts = Profiles.Import();
            Assert.True(conflicts.IsConAppConfigurationChange());
            conflicts.ResolveAllConflicts();
            return conflicts;
        }

        [Fact]
        public void LibraryBehaviourHandsTheConflictToAPlugIn()
        {
            // Copying this assembly under that file name lets the Library behaviour load PlugIn
            // below; overwriting keeps reruns from failing on an existing file.
            System.IO.File.Copy(typeof(PlugIn).Assembly.Location, TestEnvironment.BinDirectory + "QUALALIA.ConflictingApplicationsManagement.conflictingapp.dll", true);

            ConflictingApplications conflicts = ResolveRunning(ApplicationStatus.Library);

            // Deactivated is the value PlugIn.Resolve returns after it has stopped the program
            // itself.
            Assert.Equal(ApplicationStatus.Deactivated, conflicts.ConflictingApplicationList[0].AppStatus);
            Assert.False(Programs.IsRunning("conflictingapp"));
        }

        [Fact]
        public void CloseBehaviourLeavesAProgramThatDoesNotRespond()
        {
            // Mono reports a program without windows as not responding, so no close is tried.
            ConflictingApplications conflicts = ResolveRunning(ApplicationStatus.Close);

            Assert.Equal(ApplicationStatus.Close, conflicts.ConflictingApplicationList[0].AppStatus);
            Assert.True(Programs.IsRunning("conflictingapp"));
        }

        /// <summary>
        /// The plug-in this test assembly provides when copied under a plug-in's name: it ends the
        /// program itself.
        /// </summary>
        public class PlugIn : IConflictingApplication
        {
            /// <summary>
            /// Initialize and Dispose do nothing, and Restart always reports false.
            /// </summary>
            public void Initialize(ConflictingApplication conflictingApplication)
            {
            }

            public ApplicationStatus Resolve(string processServiceName)
            {
                Programs.Stop(processServiceName);
                return ApplicationStatus.Deactivated;
            }

            public bool Restart(string processServiceName)
            {
                return false;
            }

            public void Dispose()
            {
            }
        }
    }
}
