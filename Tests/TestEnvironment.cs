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

        static TestEnvironment()
        {
            string root = Path.Combine(Path.GetTempPath(), "qualalia-tests-" + Guid.NewGuid().ToString("N"));
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            }
            DataDirectory = Path.Combine(root, "data") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(DataDirectory);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryAccessor.KeyName))
            {
                key.SetValue("CommonApplicationDataDirectory", DataDirectory);
            }
        }

        public static void Init()
        {
        }
    }
}
