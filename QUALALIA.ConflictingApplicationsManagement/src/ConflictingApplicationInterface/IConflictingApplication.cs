using System;

namespace QUALALIA.ConflictingApplicationsManagement.ConflictingApplicationInterface
{
    /// <summary>
    /// Implemented by a plug-in DLL that resolves and restarts one conflicting application itself.
    /// The manager loads it for an application whose shutdown behaviour is Library, creates one
    /// object per call, initializes it with the application's settings and disposes it afterwards.
    /// </summary>
    public interface IConflictingApplication : IDisposable
    {
        void Initialize(ConflictingApplication conflictingApplication);

        ApplicationStatus Resolve(string processServiceName);

        bool Restart(string processServiceName);
    }
}
