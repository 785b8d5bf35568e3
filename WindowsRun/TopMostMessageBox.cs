using System.Drawing;
using System.Windows.Forms;

namespace WindowsRun
{
    /// <summary>A message box that stays above every other window: it is owned by a hidden topmost form.</summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            using (Form topmostForm = new Form())
            {
                topmostForm.Size = new Size(1, 1);
                topmostForm.StartPosition = FormStartPosition.Manual;
                Rectangle screen = SystemInformation.VirtualScreen;
                topmostForm.Location = new Point(screen.Right + 10, screen.Bottom + 10);
                topmostForm.ShowInTaskbar = false;
                topmostForm.TopMost = true;
                topmostForm.Show();
                return MessageBox.Show(topmostForm, message, title, buttons);
            }
        }
    }
}
