using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using QUALALIA.BaseServices.DataAccessor;

namespace QUALALIA.BaseServices.LogEngine
{
    /// <summary>
    /// Writes time-stamped lines to "name.log" in the common data directory. One logger exists per
    /// name; every thread of the process may write through it.
    /// </summary>
    public class Logger
    {
        private static readonly Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();
        private static readonly object lockFile = new object();

        private readonly string fileName;
        private readonly string id;

        private Logger(string fileName, string id)
        {
            this.fileName = fileName;
            this.id = id;
        }

        /// <summary>
        /// Returns the logger of that name, created on the first call; the id marks each line.
        /// </summary>
        public static Logger GetLogger(string name, string id)
        {
            lock (loggers)
            {
                Logger logger;
                if (!loggers.TryGetValue(name, out logger))
                {
                    logger = new Logger(RegistryAccessor.CommonApplicationDataDirectory + name + ".log", id);
                    loggers.Add(name, logger);
                }
                return logger;
            }
        }

        /// <summary>
        /// Without arguments the text is written as it is, so braces in it need no escaping.
        /// </summary>
        public void Log(TraceLevel level, string format, params object[] args)
        {
            Write(level, (args == null || args.Length == 0) ? format : String.Format(format, args));
        }

        public void Log(TraceLevel level, Exception exception)
        {
            Write(level, exception.ToString());
        }

        /// <summary>
        /// A log that cannot be written must not stop the caller, so I/O errors are dropped. The file
        /// is shared, so that reading it while the program runs loses no line.
        /// </summary>
        private void Write(TraceLevel level, string text)
        {
            string line = String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2,-7} [{3}] {4}{5}", DateTime.Now, id, level,
                Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(), text, Environment.NewLine);
            lock (lockFile)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    using (StreamWriter writer = new StreamWriter(new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                    {
                        writer.Write(line);
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
