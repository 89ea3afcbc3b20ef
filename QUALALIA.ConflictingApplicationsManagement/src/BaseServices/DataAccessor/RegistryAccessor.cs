using System;
using System.IO;
using Microsoft.Win32;
using QUALALIA.BaseServices.Data;

namespace QUALALIA.BaseServices.DataAccessor
{
    /// <summary>
    /// Reads and writes the product's values under one HKEY_LOCAL_MACHINE key. Every value has a
    /// default, so the program runs before an installer has written any of them. Directories are
    /// returned absolute and ending with a separator, ready to have a file name joined to them.
    /// </summary>
    public static class RegistryAccessor
    {
        public const string KeyName = @"SOFTWARE\QUALALIA\ConflictingApplicationsManagement";

        public static string CommonApplicationDataDirectory
        {
            get
            {
                return ReadDirectory("CommonApplicationDataDirectory",
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QUALALIA"));
            }
        }

        public static string BinDirectory
        {
            get { return ReadDirectory("BinDirectory", AppDomain.CurrentDomain.BaseDirectory); }
        }

        public static string VF_OEMID
        {
            get { return Read("VF_OEMID", String.Empty); }
        }

        public static string OperatingSystemName
        {
            get { return Read("OperatingSystemName", Environment.OSVersion.VersionString); }
        }

        public static string ConflictingApplicationProcess
        {
            get { return Read("ConflictingApplicationProcess", BinDirectory + "QUALALIA.ConflictingApplicationsManagement.exe"); }
        }

        public static bool IsEmbedded
        {
            get { return Boolean.Parse(Read("IsEmbedded", Boolean.FalseString)); }
        }

        /// <summary>
        /// The mode chosen at installation, by name or number.
        /// </summary>
        public static ConflictingAppsMode ConfAppsMode
        {
            get { return (ConflictingAppsMode)Enum.Parse(typeof(ConflictingAppsMode), Read("ConfAppsMode", ConflictingAppsMode.Interactive.ToString())); }
        }

        /// <summary>
        /// The state the manager left the mode in; until one is written it reads as the mode.
        /// </summary>
        public static ConflictingAppsMode ConfAppsModeStatus
        {
            get
            {
                string status = Read("ConfAppsModeStatus", null);
                return (status == null) ? ConfAppsMode : (ConflictingAppsMode)Enum.Parse(typeof(ConflictingAppsMode), status);
            }
            set { Write("ConfAppsModeStatus", value.ToString()); }
        }

        /// <summary>
        /// The common list version the decisions profile was last merged with; empty before the first run.
        /// </summary>
        public static string ConfAppsProfileVersion
        {
            get { return Read("ConfAppsProfileVersion", String.Empty); }
            set { Write("ConfAppsProfileVersion", value); }
        }

        private static string Read(string name, string defaultValue)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyName))
            {
                object value = (key == null) ? null : key.GetValue(name);
                return (value == null) ? defaultValue : value.ToString();
            }
        }

        private static void Write(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
            {
                key.SetValue(name, value);
            }
        }

        private static string ReadDirectory(string name, string defaultValue)
        {
            string directory = Path.GetFullPath(Read(name, defaultValue));
            return directory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? directory : directory + Path.DirectorySeparatorChar;
        }
    }
}
