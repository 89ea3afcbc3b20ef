/*
 * Checks the decisions-profile serializer and the tick conversion. A profile with one conflict
 * entry is serialized to a file and read back. The whole profile and the entry are compared
 * through ToString, so any field ToString shows that is lost or changed on the way fails.
 * TimerTickToInt is checked against fixed millisecond values.
 */
using QUALALIA.BaseServices;
using QUALALIA.BaseServices.Data;
using QUALALIA.ConflictingApplicationsManagement;
using Xunit;

namespace QUALALIA.Tests.ConflictingApplicationsManagement
{
    public class ProfileTests
    {
        public ProfileTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void DecisionsProfileReadsBackEqual()
        {
            ConflictingApplications written = new ConflictingApplications();
            written.ConflictingApplicationSoftwareManagement = SoftwareManagement.IndividuallyManage;
            written.ConflictingApplicationTimerTick = TimerTicks.TICK_30_SECONDS;
            written.ConflictingApplicationStatus = CAStatus.FirstTime;
            written.BuildVersionInfo.VersionInfo = "2.1";
            ConflictingApplication conflict = new ConflictingApplication();
            conflict.ParentAppId = "7";
            conflict.ParentAppName = "Wlan Manager";
            conflict.ServiceProcessId = "WlanManager";
            conflict.AppVersion = "1.0:2.0";
            conflict.ApplicationTyp = ApplicationTypes.Wlan.ToString();
            conflict.CanBeSuspended = CACanBeSuspended.Time;
            conflict.ShutDownBehaviour = ApplicationStatus.Library;
            conflict.AppStatus = ApplicationStatus.Kill;
            conflict.RuntimeTyp = RuntimeTyps.Process;
            written.ConflictingApplicationList.Add(conflict);
            // Uses the test run's own data directory, so the file does not touch product data.
            string file = TestEnvironment.DataDirectory + "roundtrip.xml";

            Utilities.Serialize(file, new ConflictingApplicationsSerializer(), written);
            ConflictingApplications read = (ConflictingApplications)Utilities.Deserialize(file, new ConflictingApplicationsSerializer(), null, false);

            // The comparison covers exactly the fields each ToString includes.
            Assert.Equal(written.ToString(), read.ToString());
            Assert.Single(read.ConflictingApplicationList);
            // Compares the single entry read back with the one written.
            Assert.Equal(conflict.ToString(), read.ConflictingApplicationList[0].ToString());
        }

        /// <summary>
        /// Expects milliseconds; TICK_10_SECONDS, for example, gives 10 × 1000 = 10000. The cases
        /// cover ticks of different units.
        /// </summary>
        [Theory]
        [InlineData(TimerTicks.TICK_10_SECONDS, 10000)]
        [InlineData(TimerTicks.TICK_2_MINUTES, 7200000)]
        [InlineData(TimerTicks.TIMER_TICK_500, 60000)]
        public void TimerTickToIntScalesByUnit(TimerTicks tick, int milliseconds)
        {
            Assert.Equal(milliseconds, ConflictingApplications.TimerTickToInt(tick));
        }
    }
}
