using System;
using System.IO;
using Microsoft.Win32;
using QUALALIA.BaseServices.DataAccessor;

namespace QUALALIA.Tests
{
    /// <summary>
    /// Gives the test run a registry and a common data directory of its own. It must run before the
    /// product reads either, so every test class calls Init in its constructor.
    /// </summary>
    internal static class TestEnvironment
    {
        public static readonly string DataDirectory;

        /// <summary>
        /// The product's bin directory: the common list is copied there, and plug-ins are looked
        /// for there.
        /// </summary>
        public static readonly string BinDirectory;

        static TestEnvironment()
        {
            string root = Path.Combine(Path.GetTempPath(), "qualalia-tests-" + Guid.NewGuid().ToString("N"));
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            }
            DataDirectory = Path.Combine(root, "data") + Path.DirectorySeparatorChar;
            BinDirectory = Path.Combine(root, "bin") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(DataDirectory);
            Directory.CreateDirectory(BinDirectory);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConflictingApplications.xml"), BinDirectory + "ConflictingApplications.xml");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryAccessor.KeyName))
            {
                key.SetValue("CommonApplicationDataDirectory", DataDirectory);
                key.SetValue("BinDirectory", BinDirectory);
            }
        }

        public static void Init()
        {
        }

        /// <summary>
        /// Sets a registry value of the product, or deletes it for null.
        /// </summary>
        public static void SetRegistry(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryAccessor.KeyName))
            {
                if (value == null)
                {
                    key.DeleteValue(name, false);
                }
                else
                {
                    key.SetValue(name, value);
                }
            }
        }
    }
}
