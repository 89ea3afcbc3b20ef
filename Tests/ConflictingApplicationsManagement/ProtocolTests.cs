/*
 * Sends a protocol through the shared communication file and reads it back, comparing both through
 * ToString. A missing file makes ReceiveCAProtocol return null rather than throw.
 */
using System.IO;
using System.Windows.Forms;
using QUALALIA.BaseServices.Data;
using QUALALIA.BaseServices.DataAccessor;
using QUALALIA.ConflictingApplicationsManagement;
using Xunit;

namespace QUALALIA.Tests.ConflictingApplicationsManagement
{
    public class ProtocolTests
    {
        public ProtocolTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void SentProtocolIsReceived()
        {
            // Restart, TimerTick and DialResult are set as well, so the round trip covers them.
            ConflictingApplicationProt sent = new ConflictingApplicationProt(CASender.CASender_Installation, CallTimes.CALLTIMES_ONMESG, true, true, false);
            sent.Restart = true;
            sent.TimerTick = TimerTicks.TICK_5_SECONDS;
            sent.DialResult = DialogResult.Cancel;

            // True when the protocol was written.
            Assert.True(ConflictingApplicationCom.SendCAProtocol(sent));
            ConflictingApplicationProt received = ConflictingApplicationCom.ReceiveCAProtocol();

            Assert.Equal(sent.ToString(), received.ToString());
        }

        [Fact]
        public void MissingProtocolFileGivesNull()
        {
            // File.Delete does nothing when the file is absent, so the test holds whether or not
            // another test wrote one.
            File.Delete(RegistryAccessor.CommonApplicationDataDirectory + DataStore.ConflictingApplicationsComFilename);

            Assert.Null(ConflictingApplicationCom.ReceiveCAProtocol());
        }
    }
}
