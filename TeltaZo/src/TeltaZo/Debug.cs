using System;
using System.IO;
using System.Text;

namespace TeltaZo
{
    /// <summary>
    /// A message for the debug log, stamped with the time it was made.
    /// </summary>
    public struct DebugStart
    {
        public readonly DateTime time;
        public readonly string text;

        DebugStart(string text)
        {
            this.time = DateTime.Now;
            this.text = text;
        }

        public static explicit operator DebugStart(string text)
        {
            return new DebugStart(text);
        }

        public override string ToString()
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// File that File appends to.
        /// </summary>
        public static string filename = Path.Combine(Path.GetTempPath(), "TeltaZo.debug.log");

        public static void Error(string text)
        {
            System.Diagnostics.Trace.TraceError(text);
        }

        public static void Error(DebugStart message)
        {
            Error(message.ToString());
        }

        public static void File(DebugStart message)
        {
            lock (filename)
                System.IO.File.AppendAllText(filename, message + Environment.NewLine);
        }

        /// <summary>
        /// Type, message and stack of the exception and of each inner one.
        /// </summary>
        public static string Format(Exception ex)
        {
            var sb = new StringBuilder();
            for (; ex != null; ex = ex.InnerException)
                sb.AppendLine(ex.GetType().FullName + ": " + ex.Message).AppendLine(ex.StackTrace);
            return sb.ToString();
        }
    }
}
