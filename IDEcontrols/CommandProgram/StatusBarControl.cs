using System;
using System.Windows;
using System.Windows.Controls;

namespace IDEcontrols.CommandProgram
{
    /// <summary>
    /// Status bar text of the main window, with the history of the messages logged through
    /// AddLogStatus (newest first) in a drop-down beside it.
    /// </summary>
    public class StatusBarControl : UserControl
    {
        /// <summary>Messages kept in the history; older ones are dropped.</summary>
        public const int MaxLogItems = 100;

        private readonly TextBlock _text = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, Margin = new Thickness(2, 0, 2, 0) };
        private readonly ComboBox _log = new ComboBox { Width = 24, ToolTip = "Messages" };

        public StatusBarControl()
        {
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(_log, Dock.Right);
            dock.Children.Add(_log);
            dock.Children.Add(_text);
            Content = dock;
        }

        public string StatusText
        {
            get { return _text.Text; }
            set { _text.Text = value; _text.ToolTip = value; }
        }

        /// <summary>Adds the message, with its time, at the top of the history.</summary>
        public void AddLogStatus(string message)
        {
            _log.Items.Insert(0, DateTime.Now.ToString("HH:mm:ss") + "  " + message);
            while (_log.Items.Count > MaxLogItems) _log.Items.RemoveAt(_log.Items.Count - 1);
        }
    }
}
