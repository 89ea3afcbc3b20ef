using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using QUALALIA.BaseServices;
using QUALALIA.BaseServices.DataAccessor;

namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Exchanges the protocol through the protocol file in the common data directory. The file is
    /// rewritten in place, so a watcher of it sees a change and not a new file.
    /// </summary>
    public static class ConflictingApplicationCom
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(ConflictingApplicationProt));

        private static string ProtocolFile
        {
            get { return RegistryAccessor.CommonApplicationDataDirectory + DataStore.ConflictingApplicationsComFilename; }
        }

        public static bool SendCAProtocol(ConflictingApplicationProt prot)
        {
            try
            {
                Directory.CreateDirectory(RegistryAccessor.CommonApplicationDataDirectory);
                Utilities.Serialize(ProtocolFile, serializer, prot);
                return true;
            }
            catch (Exception ex)
            {
                ConAppManagement.MyLogger.Log(TraceLevel.Error, ex);
                return false;
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be read.
        /// </summary>
        public static ConflictingApplicationProt ReceiveCAProtocol()
        {
            if (!File.Exists(ProtocolFile))
            {
                return null;
            }
            return (ConflictingApplicationProt)Utilities.Deserialize(ProtocolFile, serializer, null, true);
        }
    }
}
