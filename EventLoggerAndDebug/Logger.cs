using System;
using System.IO;
using System.Text;

namespace EventLoggerAndDebug
{
    /// <summary>
    /// The application log. CreateInstance opens the log file of the session; every Log call
    /// appends one timestamped line to it. Critical and Panic entries are also shown to the user
    /// while ShowMessage is set.
    /// </summary>
    public class Logger
    {
        public enum Message
        {
            EmptyMessage
        }

        private static readonly object _lock = new object();
        private static Logger _instance;
        private StreamWriter _writer;

        /// <summary>Path of the log file given to CreateInstance.</summary>
        public static string PathLogTextFile { get; private set; }

        /// <summary>When false the entries are not written to the file.</summary>
        public static bool WriteLogFile = true;

        /// <summary>When false no entry is shown to the user (set while a run is being stopped).</summary>
        public static bool ShowMessage = true;

        /// <summary>SMTP server and address used by SendMail.</summary>
        public static string MailHost = "localhost";
        public static string MailAddress = "support@localhost";

        private Logger(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            _writer = new StreamWriter(new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete), Encoding.UTF8);
            _writer.AutoFlush = true;
        }

        /// <summary>
        /// Opens (or creates) the log file at path; a previous log file of this process is closed.
        /// </summary>
        public static Logger CreateInstance(string path)
        {
            lock (_lock)
            {
                Close();
                _instance = new Logger(path);
                PathLogTextFile = path;
                _instance._writer.WriteLine(Line("Log started: " + Environment.MachineName + ", " + Environment.OSVersion + ", CLR " + Environment.Version, DebugLevel.Status));
                return _instance;
            }
        }

        /// <summary>Closes the log file, so it can be moved or deleted.</summary>
        public static void Close()
        {
            lock (_lock)
            {
                if (_instance != null)
                {
                    _instance._writer.Dispose();
                    _instance = null;
                }
            }
        }

        public static void Log(string message, DebugLevel debugLevel = DebugLevel.Normal)
        {
            Write(message, debugLevel);
        }

        public static void Log(Exception ex, DebugLevel debugLevel = DebugLevel.Error)
        {
            Write(ex.ToString(), debugLevel);
        }

        public static void Log(Exception ex, string message, DebugLevel debugLevel = DebugLevel.Error)
        {
            Write(message + Environment.NewLine + ex, debugLevel);
        }

        public static void Log(Message messageType, string message, DebugLevel debugLevel = DebugLevel.Normal)
        {
            Write(messageType == Message.EmptyMessage ? message : messageType + ": " + message, debugLevel);
        }

        /// <summary>
        /// Mails a report (subject and body, with the log file attached when there is one) to the
        /// support address through the SMTP server MailHost. Failures are logged, never thrown.
        /// </summary>
        public static void SendMail(string subject, string body)
        {
            try
            {
                var mail = new System.Net.Mail.MailMessage(MailAddress, MailAddress, subject, body);
                lock (_lock)
                {
                    if (_instance != null && File.Exists(PathLogTextFile))
                        mail.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(File.ReadAllBytes(PathLogTextFile)), Path.GetFileName(PathLogTextFile)));
                }
                var client = new System.Net.Mail.SmtpClient(MailHost);
                client.SendCompleted += (s, e) =>
                {
                    if (e.Error != null) Log(e.Error, "Error in Logger>SendMail: " + subject, DebugLevel.Warning);
                    mail.Dispose();
                    client.Dispose();
                };
                client.SendAsync(mail, null);
            }
            catch (Exception ex)
            {
                Log(ex, "Error in Logger>SendMail: " + subject, DebugLevel.Warning);
            }
        }

        private static string Line(string message, DebugLevel debugLevel)
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + debugLevel + "] " + message;
        }

        private static void Write(string message, DebugLevel debugLevel)
        {
            string line = Line(message, debugLevel);
            lock (_lock)
            {
                if (_instance != null && WriteLogFile)
                    _instance._writer.WriteLine(line);
                else
                    System.Diagnostics.Trace.WriteLine(line);
            }
            if (ShowMessage && debugLevel >= DebugLevel.Critical)
            {
                try
                {
                    Show(message, debugLevel);
                }
                catch (Exception)
                {
                    // No display (or no WPF, as under Mono): the entry stays in the log only.
                }
            }
        }

        // Kept apart so that logging never loads the WPF assemblies unless a message is shown.
        private static void Show(string message, DebugLevel debugLevel)
        {
            MessageBoxWindow.Show(message, debugLevel.ToString(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
    }
}
