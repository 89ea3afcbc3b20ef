/*
 * Drives the wrapper's Device Wizard and SMS classes from the console. It first writes the
 * registry setup under the current user, then installs USB drivers through two MDevWiz instances,
 * the second also given args[1], and finally reads the received SMS headers. Each install
 * pre-installs, installs, then runs diagnostics and completes the install for each returned
 * device. The device list, each device and each diagnostics result are disposed in using blocks.
 * With no arguments, SetupRegistry still runs and then reading args[0] throws
 * IndexOutOfRangeException.
 */
using System;
using Microsoft.Win32;

namespace QUALALIA.ConnectionServices.InterfaceWrapper.WwanWrapper.Example
{
    /// <summary>
    /// A host's part with the wrapper: sets up the registry, has the Device Wizard install the USB
    /// cards, without and with a popup monitor, prints each device with its diagnostics and completes
    /// its install; then reads the headers of the received SMS.
    /// Usage: WwanWrapperExample driverDir popupMonitorIniFile
    /// (the Device Wizard reads the cards from DEVWIZ_CARDS, the WWAN SDK the messages from WWAN_SMS_STORE).
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine("Registry set up: {0}", MDevWiz.SetupRegistry(Registry.CurrentUser, "QUALALIA", "WwanWrapperExample"));
            // The first wizard is disposed at the end of its using block before the second is
            // constructed, so the two never exist at the same time.
            using (MDevWiz wizard = new MDevWiz(args[0], "ThreeGCustomization.xml", "DevInstaller.xml"))
            {
                Install(wizard, "without popup monitor");
            }
            using (MDevWiz wizard = new MDevWiz(args[0], "ThreeGCustomization.xml", "DevInstaller.xml", args[1]))
            {
                Install(wizard, "with popup monitor " + args[1]);
            }
            ReadReceivedMessages();
        }

        private static void Install(MDevWiz wizard, string title)
        {
            Console.WriteLine("Device wizard {0}", title);
            Console.WriteLine("  Pre-install USB drivers: {0}", wizard.PreInstallDrivers(DwDeviceType.Usb));
            MDwDevList devices;
            // Only a successful install yields a list to enumerate and dispose; on failure the
            // method returns and no device is completed.
            if (!wizard.InstallDrivers(DwDeviceType.Usb, out devices))
            {
                Console.WriteLine("  Install failed");
                return;
            }
            using (devices)
            {
                Console.WriteLine("  Installed {0} device(s)", devices.Count);
                for (int i = 0; i < devices.Count; i++)
                {
                    // Each device taken from the list is disposed after its turn; CompleteInstall
                    // runs whether or not diagnostics succeeded, and diagnostics are printed only
                    // when RunDiagnostics returns true.
                    using (MDwDeviceInfo device = devices[i])
                    {
                        Console.WriteLine("  {0} ({1}) on {2}", device.FriendlyName, device.HardwareId, device.ComPort);
                        MDwQueryDiagInfo diag;
                        if (wizard.RunDiagnostics(device, out diag))
                        {
                            using (diag)
                            {
                                Console.WriteLine("    {0} {1}, IMEI {2}, revision {3} of {4}, number {5}", diag.ManufacturerIdent,
                                    diag.ModemIdent, diag.Imei, diag.RevisionNumber, diag.RevisionBuildDate, diag.SubNumber);
                            }
                        }
                        Console.WriteLine("    Install completed: {0}", wizard.CompleteInstall(device));
                    }
                }
            }
        }

        private static void ReadReceivedMessages()
        {
            // A using statement accepts a null resource, so a failed Open reaches the null check
            // below without throwing; criteria is still disposed on that early return.
            using (MWanSmsInterface sms = MWanSmsInterface.Open())
            using (MWanSmsHeader criteria = new MWanSmsHeader())
            {
                if (sms == null)
                {
                    Console.WriteLine("No SMS interface");
                    return;
                }
                // Combining both flags makes the read match received messages whether read or
                // unread.
                criteria.Status = WanSmsStatus.RecRead | WanSmsStatus.RecUnread;
                using (MWanSmsHeaderList headers = sms.ReadSms(criteria))
                {
                    Console.WriteLine("Received SMS ({0}): {1}", sms.Result, headers.NumHeaders);
                    // NumHeaders is unsigned, so the index is a uint too; zero headers prints the
                    // count line and nothing else.
                    for (uint i = 0; i < headers.NumHeaders; i++)
                    {
                        MWanSmsHeader header = headers[i];
                        Console.WriteLine("  {0} {1:yyyy-MM-dd HH:mm:ss} from {2} to {3}: {4}", header.Status, header.Timestamp,
                            header.FromAddress, header.ToAddress, header.Mesg);
                    }
                }
            }
        }
    }
}
