// Stands in for Hardcodet's TaskbarIcon: a tray icon with a tooltip, balloon tips and the element's
// ContextMenu, shown through the Windows Forms NotifyIcon.
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        /// <summary>The longest tooltip the Windows Forms NotifyIcon accepts.</summary>
        private const int MaxTipLength = 63;

        private readonly NotifyIcon _notifyIcon = new NotifyIcon();
        private string _toolTipText;

        public TaskbarIcon()
        {
            _notifyIcon.MouseUp += NotifyIcon_MouseUp;
        }

        /// <summary>The tray shows the icon while one is set.</summary>
        public System.Drawing.Icon Icon
        {
            get { return _notifyIcon.Icon; }
            set
            {
                _notifyIcon.Icon = value;
                _notifyIcon.Visible = value != null;
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                _notifyIcon.Text = value != null && value.Length > MaxTipLength ? value.Substring(0, MaxTipLength) : value;
            }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            _notifyIcon.ShowBalloonTip(10000, title, message, (ToolTipIcon)symbol);
        }

        public void Dispose()
        {
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
        }

        private void NotifyIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || ContextMenu == null)
                return;
            ContextMenu.Placement = PlacementMode.MousePoint;
            ContextMenu.IsOpen = true;
        }
    }
}
