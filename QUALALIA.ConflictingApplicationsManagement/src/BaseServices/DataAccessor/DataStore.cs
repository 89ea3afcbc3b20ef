namespace QUALALIA.BaseServices.DataAccessor
{
    /// <summary>
    /// Names the product's files. The common list ships beside the program and is given with its
    /// path; the decisions profile and the protocol file are named relative to the common data
    /// directory.
    /// </summary>
    public static class DataStore
    {
        public const string ConflictingApplicationsComFilename = "ConflictingApplicationsProtocol.xml";

        public const string ConflictingApplicationsDecisionsProfileName = "ConflictingApplicationsDecisions.xml";

        public static string ConflictingApplicationsFilename
        {
            get { return RegistryAccessor.BinDirectory + "ConflictingApplications.xml"; }
        }

        public static string HelpfileMobileConnect
        {
            get { return RegistryAccessor.BinDirectory + "MobileConnect.chm"; }
        }
    }
}
