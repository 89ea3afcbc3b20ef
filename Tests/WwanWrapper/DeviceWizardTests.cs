/*
 * Checks the MDevWiz device wrapper against a prepared folder. It holds a driver directory
 * containing only usb.inf, a monitor ini and a card list named by DEVWIZ_CARDS. The first test
 * installs, diagnoses and completes the USB card, then checks that disposed objects throw
 * InvalidOperationException. The second test shows a type with no driver is refused and a missing
 * monitor file is no error. The third counts "trace object released" trace lines to show the
 * shared trace object is released once, only with the last wizard.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper;
using Xunit;

namespace QUALALIA.Tests.WwanWrapper
{
    /// <summary>
    /// MDevWiz on the Device Wizard stand-in, with a USB and a PC card plugged in and a driver for
    /// USB only.
    /// </summary>
    public class DeviceWizardTests
    {
        private readonly string driverDir;
        private readonly string monIniFile;

        public DeviceWizardTests()
        {
            TestEnvironment.Init();
            string dir = TestEnvironment.DataDirectory + "devwiz/";
            driverDir = dir + "drivers";
            monIniFile = dir + "popupmon.ini";
            Directory.CreateDirectory(driverDir);
            File.WriteAllText(driverDir + "/usb.inf", "driver");
            File.WriteAllText(monIniFile, "[PopupMonitor]");
            // Each line holds: type|hardware id|friendly name|COM
            // port|manufacturer|modem|IMEI|revision|build date|sub number, as the asserts below
            // read them.
            File.WriteAllText(dir + "cards.txt",
                "Usb|USB\\VID_1|USB card|COM5|Maker|Modem 1|35000001|1.2|07/11/02|+4930111\n" +
                "Pccard|PCMCIA\\CARD_2|PC card|COM3|Maker|Modem 2|35000002|2.0|06/05/19|+4930222\n");
            // The variable is process-wide, so each constructor sets it again.
            Environment.SetEnvironmentVariable("DEVWIZ_CARDS", dir + "cards.txt");
        }

        [Fact]
        public void WizardInstallsDiagnosesAndCompletesTheCardsOfTheType()
        {
            // Writes under LocalMachine, which TestEnvironment has redirected to the test
            // registry.
            Assert.True(MDevWiz.SetupRegistry(Registry.LocalMachine, "QUALALIA", "Tests"));
            MDevWiz wizard = new MDevWiz(driverDir, "3g.xml", "devinst.xml", monIniFile);
            MDwDevList devices;

            Assert.True(wizard.PreInstallDrivers(DwDeviceType.Usb));
            Assert.True(wizard.InstallDrivers(DwDeviceType.Usb, out devices));
            // Only the USB card matches the type, so the list holds one device.
            Assert.Equal(1, devices.Count);
            Assert.Null(devices[1]);
            // An index past the end gives null, but a negative index throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => devices[-1]);
            MDwDeviceInfo device = devices[0];
            Assert.Equal("USB\\VID_1", device.HardwareId);
            Assert.Equal("USB card", device.FriendlyName);
            Assert.Equal("COM5", device.ComPort);
            MDwQueryDiagInfo diag;
            Assert.True(wizard.RunDiagnostics(device, out diag));
            // Joins the six diagnostic fields with spaces, in card-line order, to check them in
            // one assert.
            Assert.Equal("Maker Modem 1 35000001 1.2 07/11/02 +4930111", string.Join(" ", diag.ManufacturerIdent, diag.ModemIdent,
                diag.Imei, diag.RevisionNumber, diag.RevisionBuildDate, diag.SubNumber));
            Assert.True(diag.Opened);
            // Completing needs the special password, which the detection callback set during the install.
            Assert.True(wizard.CompleteInstall(device));

            // Releases in reverse order of creation.
            diag.Dispose();
            device.Dispose();
            devices.Dispose();
            wizard.Dispose();
            // Each disposed object refuses further use.
            Assert.Throws<InvalidOperationException>(() => diag.Imei);
            Assert.Throws<InvalidOperationException>(() => device.ComPort);
            Assert.Throws<InvalidOperationException>(() => wizard.PreInstallDrivers(DwDeviceType.Usb));
        }

        [Fact]
        public void TypeWithoutDriverIsRefusedAndAMissingMonitorFileIsNoError()
        {
            using (MDevWiz wizard = new MDevWiz(driverDir, "3g.xml", "devinst.xml", monIniFile + ".missing"))
            {
                MDwDevList devices;
                // No .inf exists for the PC card, so both steps fail and no list is returned.
                Assert.False(wizard.PreInstallDrivers(DwDeviceType.Pccard));
                Assert.False(wizard.InstallDrivers(DwDeviceType.Pccard, out devices));
                Assert.Null(devices);
                // The missing monitor file does not stop USB from working.
                Assert.True(wizard.PreInstallDrivers(DwDeviceType.Usb));
            }
        }

        [Fact]
        public void TraceObjectIsReleasedWithItsLastHolderEvenIfOneIsDisposedTwice()
        {
            ReleaseCounter released = new ReleaseCounter();
            Trace.Listeners.Add(released);
            try
            {
                MDevWiz wizard = new MDevWiz(driverDir, "3g.xml", "devinst.xml");
                MDwDevList devices;
                Assert.True(wizard.InstallDrivers(DwDeviceType.Usb, out devices));
                devices.Dispose();
                devices.Dispose();
                // The second wizard is created before the first is disposed, so both hold the
                // trace object.
                MDevWiz second = new MDevWiz(driverDir, "3g.xml", "devinst.xml");
                wizard.Dispose();
                wizard.Dispose();
                // Disposing the list and the wizard twice releases nothing while the second wizard
                // lives, so a repeated Dispose is not counted again.
                Assert.Equal(0, released.Count);

                second.Dispose();
                Assert.Equal(1, released.Count);
            }
            finally
            {
                // Trace.Listeners is process-wide, so the counter is removed even if an assert
                // fails.
                Trace.Listeners.Remove(released);
            }
        }

        /// <summary>
        /// Counts WriteLine messages by their ending; Write is ignored.
        /// </summary>
        private sealed class ReleaseCounter : TraceListener
        {
            public int Count;

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                if (message.EndsWith("trace object released"))
                {
                    Count++;
                }
            }
        }
    }
}
