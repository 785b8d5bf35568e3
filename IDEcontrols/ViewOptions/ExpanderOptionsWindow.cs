using System.Windows;
using System.Windows.Controls;
using ModelManagement;
using Xceed.Wpf.Toolkit;

namespace IDEcontrols.ViewOptions
{
    /// <summary>
    /// One group of the view options window (nodes, frames, vaults, loads ...): whether that kind
    /// of object is drawn, drawn extruded, and its colour. SetValues shows a drawer setting,
    /// GetValues writes the choices back into it.
    /// </summary>
    public class ExpanderOptionsWindow : Expander
    {
        private readonly CheckBox _visible = new CheckBox { Content = "Visible", Margin = new Thickness(2) };
        private readonly CheckBox _extruded = new CheckBox { Content = "Extruded", Margin = new Thickness(2) };
        private readonly ColorPicker _color = new ColorPicker { Width = 120, Margin = new Thickness(2), HorizontalAlignment = HorizontalAlignment.Left };

        public ExpanderOptionsWindow()
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(8, 2, 2, 2) };
            panel.Children.Add(_visible);
            panel.Children.Add(_extruded);
            panel.Children.Add(_color);
            Content = panel;
        }

        public void SetValues(DrawSettings settings)
        {
            _visible.IsChecked = settings.IsVisible;
            _extruded.IsChecked = settings.IsExtruded;
            _color.SelectedColor = System.Windows.Media.Color.FromArgb(settings.Color.A, settings.Color.R, settings.Color.G, settings.Color.B);
        }

        public void GetValues(DrawSettings settings)
        {
            settings.IsVisible = _visible.IsChecked == true;
            settings.IsExtruded = _extruded.IsChecked == true;
            System.Windows.Media.Color c = _color.SelectedColor;
            settings.Color = new Microsoft.Xna.Framework.Color(c.R, c.G, c.B, c.A);
        }
    }
}
