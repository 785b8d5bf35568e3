using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EventLoggerAndDebug;
using UtilityLibrary;

namespace Examples
{
    /// <summary>
    /// Checks the licence of this machine (none: Demo) and opens the licence dialog. With --auto
    /// the dialog closes itself through its Close button after a second.
    /// </summary>
    public static class UtilityLibraryExample
    {
        public static void Run(string[] args)
        {
            Logger.CreateInstance(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UtilityLibraryExample.log"));
            bool licensed = Ordering.CheckLicense(out string user, out string updateAllow, out string leaseDate, out long idUser);
            Console.WriteLine("Licensed: " + licensed + ", user: " + user + ", version: " + Ordering.Version + ", 64-bit solver: " + Ordering.S64);
            using (var w = new frmActiveLicense())
            {
                w.Prepare(SystemIcons.Application, new Bitmap(200, 50), true);
                if (args.Contains("--auto"))
                {
                    var t = new Timer { Interval = 1000 };
                    // Clicking the button, not closing the form, runs the dialog's own handler for
                    // it; an absent close_Btn makes [0] throw IndexOutOfRangeException.
                    t.Tick += (s, e) => { t.Stop(); ((Button)w.Controls.Find("close_Btn", true)[0]).PerformClick(); };
                    t.Start();
                }
                // Blocks until the dialog closes; the timer still ticks inside its modal loop.
                w.ShowDialog();
                Console.WriteLine("Dialog closed: dontRun = " + w.dontRun + ", activated = " + Ordering.IsActiveted);
            }
            Logger.Log("Example done", DebugLevel.Status);
            Console.WriteLine("Log: " + Logger.PathLogTextFile);
        }
    }
}
