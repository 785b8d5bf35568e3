// Stands in for the open-source DockPanelSplitter control: a bar docked in a DockPanel beside the
// element placed just before it; dragging the bar resizes that element.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace OpenSourceControls
{
    public class DockPanelSplitter : Thumb
    {
        /// <summary>The bar's thickness across the dock side when no Width or Height is set.</summary>
        private const double DefaultThickness = 5;

        public DockPanelSplitter()
        {
            DragDelta += Splitter_DragDelta;
        }

        private bool IsHorizontal
        {
            get
            {
                Dock dock = DockPanel.GetDock(this);
                return dock == Dock.Top || dock == Dock.Bottom;
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            Size size = base.MeasureOverride(constraint);
            if (IsHorizontal)
                size.Height = Math.Max(size.Height, DefaultThickness);
            else
                size.Width = Math.Max(size.Width, DefaultThickness);
            return size;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            Cursor = IsHorizontal ? Cursors.SizeNS : Cursors.SizeWE;
        }

        /// <summary>
        /// The neighbour is the DockPanel child just before the splitter, docked on the same side.
        /// Its size grows as the bar moves away from the side it is docked to, within its MinWidth/MaxWidth
        /// (MinHeight/MaxHeight).
        /// </summary>
        private void Splitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DockPanel panel = Parent as DockPanel;
            if (panel == null)
                return;
            int index = panel.Children.IndexOf(this);
            if (index < 1)
                return;
            FrameworkElement target = panel.Children[index - 1] as FrameworkElement;
            if (target == null)
                return;

            switch (DockPanel.GetDock(this))
            {
                case Dock.Left:
                    target.Width = Clamp(target.ActualWidth + e.HorizontalChange, target.MinWidth, target.MaxWidth);
                    break;
                case Dock.Right:
                    target.Width = Clamp(target.ActualWidth - e.HorizontalChange, target.MinWidth, target.MaxWidth);
                    break;
                case Dock.Top:
                    target.Height = Clamp(target.ActualHeight + e.VerticalChange, target.MinHeight, target.MaxHeight);
                    break;
                case Dock.Bottom:
                    target.Height = Clamp(target.ActualHeight - e.VerticalChange, target.MinHeight, target.MaxHeight);
                    break;
            }
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }
}
