using EventLoggerAndDebug;

namespace UtilityLibrary.IO
{
    public static class TextWriterManager
    {
        /// <summary>Stops writing the log: the log file is closed, so it can be deleted.</summary>
        public static void StopThreadWriter()
        {
            Logger.Close();
        }
    }
}
