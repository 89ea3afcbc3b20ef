namespace QUALALIA.ConflictingApplicationsManagement
{
    /// <summary>
    /// Topics of the help file the dialogs open.
    /// </summary>
    public static class ConfAppHelpTopics
    {
        public const string ResolveConflicts = "ResolveConflicts.htm";
    }
}
