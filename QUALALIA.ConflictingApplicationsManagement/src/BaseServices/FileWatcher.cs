/*
 * Records what last happened to the protocol file in the common data directory, for code that
 * polls ChangeType instead of handling events. Each watcher event only overwrites one field, so a
 * burst of changes reads as the latest one: a delete followed by a create reads fileAdded. Call
 * StartWatcher after construction; StopWatcher also disposes the watcher.
 */
using System.IO;
using QUALALIA.BaseServices.DataAccessor;

namespace QUALALIA.BaseServices
{
    /// <summary>
    /// Watches the protocol file. ChangeType keeps the last change seen since the reader set it
    /// back to fileReset.
    /// </summary>
    public class FileWatcher
    {
        public enum fileWatcherChangeType
        {
            fileReset,
            fileChanged,
            fileAdded,
            fileDeleted,
            fileRenamed
        }

        private readonly FileSystemWatcher watcher;
        /// <summary>
        /// Volatile because the watcher events set it on pool threads while the polling thread
        /// reads it and sets it back.
        /// </summary>
        private volatile fileWatcherChangeType changeType = fileWatcherChangeType.fileReset;

        public FileWatcher()
        {
            watcher = new FileSystemWatcher(RegistryAccessor.CommonApplicationDataDirectory, DataStore.ConflictingApplicationsComFilename);
            watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName;
            watcher.Changed += delegate { changeType = fileWatcherChangeType.fileChanged; };
            watcher.Created += delegate { changeType = fileWatcherChangeType.fileAdded; };
            watcher.Deleted += delegate { changeType = fileWatcherChangeType.fileDeleted; };
            watcher.Renamed += delegate { changeType = fileWatcherChangeType.fileRenamed; };
        }

        public fileWatcherChangeType ChangeType
        {
            get { return changeType; }
            set { changeType = value; }
        }

        public void StartWatcher()
        {
            watcher.EnableRaisingEvents = true;
        }

        public void StopWatcher()
        {
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
        }
    }
}
