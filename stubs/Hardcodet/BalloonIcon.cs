// Stands in for Hardcodet's BalloonIcon: the symbol of a tray balloon, in the order of Windows Forms' ToolTipIcon.
namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}
