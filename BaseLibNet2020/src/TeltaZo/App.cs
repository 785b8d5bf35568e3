/*
 * Supplies process-wide helpers for a WinForms application. The static constructor registers a
 * message-box and wait-cursor service with ApplicationManager, reads the executable's version
 * resource and checks whether the host is Visual Studio. Most other members are thin wrappers over
 * Application, MessageBox and Windows identity. ElevatePrivileges restarts the executable through
 * the runas verb, passing the current arguments as QuoteArg re-quotes them.
 */
using System;
using DevExpress.LookAndFeel;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using static TeltaZo.ApplicationManager;
using System.Reflection;
using System.ComponentModel;


namespace TeltaZo
{
    public static class App
    {
        static App()
        {
            ApplicationManager.SetApplicationBase(new TreeNodeService());
            vi = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            // True when the code is loaded by the devenv process, which is where Visual Studio
            // runs form designers.
            design = (Process.GetCurrentProcess().ProcessName == "devenv");
        }

        /// <summary>
        /// Has no body, but calling it still forces the static constructor to run, so registration
        /// and the version read happen at a point the caller picks.
        /// </summary>
        public static void Init()
        {
        }
        public static bool DesignMode { get { return design; } }
        private static bool design;


        public static bool debug { get { return Debugger.IsAttached; } }


        public static string PathExe
        {
            get
            {
                return Application.StartupPath;
            }
        }
        public static string NameExe
        {
            get
            {
                return Path.GetFileName(Application.ExecutablePath);
            }
        }

        public static FileVersionInfo vi;
        private static Thread sThread = Thread.CurrentThread;

        /// <summary>
        /// Handed to ApplicationManager as its ApplicationBase: Wait returns a CursorWait as the
        /// disposable scope, and Show puts the text in a plain MessageBox.
        /// </summary>
        class TreeNodeService : ApplicationBase
        {
            public override IDisposable Wait()
            {
                return new CursorWait();
            }
            public override void Show(String message)
            {
                MessageBox.Show(message);
            }
        }

        public static string ApplicationName
        {
            get
            {
                return vi.ProductName;
            }
        }

        public static void Error(string title, string text)
        {
            MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        public static void Error(string Text)
        {
            MessageBox.Show(Text, App.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void Message(string Text)
        {
            MessageBox.Show(Text, App.ApplicationName);
        }

        /// <summary>
        /// Takes the title first, while MessageBox.Show takes the text first, so the order is
        /// swapped when passed on.
        /// </summary>
        public static void Message(string Title, string Text)
        {
            MessageBox.Show(Text, Title);
        }

        public static DialogResult Message(string Title, string Text, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon = MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            return MessageBox.Show(Text, Title, buttons, icon, defaultButton);
        }

        /// <summary>
        /// Returns false when already administrator or when elevation was declined; true once an elevated copy was started and
        /// this instance asked to exit.
        /// </summary>
        public static bool ElevatePrivileges()
        {
            // Under UAC an administrator's unelevated token fails this role check, so only an
            // already elevated process returns here.
            if (isAdministrator)
                return false;
            string args = "";
            // GetCommandLineArgs includes the program path as its first element, so it is skipped.
            string[] cmdArgs = System.Environment.GetCommandLineArgs();
            for (int i = 1; i < cmdArgs.Length; i++)
            {
                string arg = cmdArgs[i];
                // Arguments are joined with single spaces and quoted where needed, so an argument
                // containing spaces arrives whole.
                if (args != "")
                    args += " ";
                args += QuoteArg(arg);
            }
            var proc = new ProcessStartInfo();
            proc.UseShellExecute = true;
            proc.WorkingDirectory = Environment.CurrentDirectory;

            proc.FileName = Assembly.GetEntryAssembly().CodeBase;
            proc.Arguments = args;
            // The runas verb needs UseShellExecute and makes the shell show the elevation prompt.
            proc.Verb = "runas";

            try
            {
                Process.Start(proc);
            }
            catch (Win32Exception)
            {
                // Declining the prompt makes Process.Start throw, and this instance keeps running
                // unelevated.
                return false;
            }
            // Exit asks the message loops to close but does not stop the caller, which must still
            // act on the true result.
            Application.Exit();
            return true;
        }

        /// <summary>
        /// Quotes one argument so the Windows command-line parser yields it back unchanged.
        /// Non-empty text without spaces, tabs or quotes passes as is. Otherwise backslashes are
        /// doubled only before a quote or the closing quote, and each quote gets one more
        /// backslash. For example, say "hi" becomes "say \"hi\"", and C:\a b\ becomes "C:\a b\\".
        /// An empty string becomes "" so it stays an argument.
        /// </summary>
        private static string QuoteArg(string arg)
        {
            if (arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
                return arg;
            var sb = new System.Text.StringBuilder("\"");
            int slashes = 0;
            foreach (char c in arg)
            {
                if (c == '\\') { slashes++; continue; }
                sb.Append('\\', c == '"' ? slashes * 2 + 1 : slashes);
                slashes = 0;
                sb.Append(c);
            }
            // Trailing backslashes are doubled so they do not escape the closing quote.
            sb.Append('\\', slashes * 2);
            return sb.Append('"').ToString();
        }

        public static bool isAdministrator
        {
            get
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

    }
}
