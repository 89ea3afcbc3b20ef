using System;

namespace QUALALIA.BaseServices.Data
{
    /// <summary>
    /// The version of a data file and the time it was first created.
    /// </summary>
    [Serializable]
    public class BuildVersion
    {
        private DateTime creationDate = DateTime.Now;
        private string versionInfo = String.Empty;

        public DateTime CreationDate
        {
            get { return creationDate; }
            set { creationDate = value; }
        }

        public string VersionInfo
        {
            get { return versionInfo; }
            set { versionInfo = value; }
        }

        public override string ToString()
        {
            return versionInfo + " (" + creationDate.ToString("s") + ")";
        }
    }
}
