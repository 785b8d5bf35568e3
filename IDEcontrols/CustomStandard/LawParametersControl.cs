using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace IDEcontrols.CustomStandard
{
    /// <summary>
    /// Base of the constitutive-law parameter forms: one row (name, value) per parameter, read back
    /// as numbers or enum choices by the law's accessor methods.
    /// </summary>
    public class LawParametersControl : UserControl
    {
        private readonly Grid _grid = new Grid { Margin = new Thickness(2) };
        private readonly Dictionary<string, TextBox> _values = new Dictionary<string, TextBox>();
        private readonly Dictionary<string, ComboBox> _choices = new Dictionary<string, ComboBox>();

        public LawParametersControl()
        {
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Content = new ScrollViewer { Content = _grid, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }

        protected void AddParameter(string name, double value, string toolTip = null)
        {
            // The default is written in the current culture, so 0.5 shows as "0,5" under a
            // comma-decimal culture. Parameter tries that culture first.
            TextBox box = new TextBox { Text = value.ToString(CultureInfo.CurrentCulture), Margin = new Thickness(2), ToolTip = toolTip };
            // A name added twice replaces the dictionary entry, but the earlier row stays on
            // screen, so names must be unique within a control.
            _values[name] = box;
            AddRow(name, box);
        }

        protected void AddChoice<T>(string name, T value) where T : struct
        {
            ComboBox box = new ComboBox { Margin = new Thickness(2) };
            foreach (T item in Enum.GetValues(typeof(T))) box.Items.Add(item);
            // Boxed enum values compare by value, so this selects the listed item equal to value.
            box.SelectedItem = value;
            _choices[name] = box;
            AddRow(name, box);
        }

        /// <summary>The number typed for the parameter (0 when the text is not a number).</summary>
        protected double Parameter(string name)
        {
            double v;
            string text = _values[name].Text;
            // Tries the current culture first, then the invariant one. Under a comma-decimal
            // culture, "0.5" fails the first parse because Float does not allow group separators,
            // so the second parse reads 0.5.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out v)) return v;
            // Text that parses in neither culture gives 0, the same as a typed 0.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        protected T Choice<T>(string name) where T : struct
        {
            return (T)_choices[name].SelectedItem;
        }

        private void AddRow(string name, FrameworkElement editor)
        {
            // The new row's index is the current row count, so rows appear in the order they were
            // added.
            int row = _grid.RowDefinitions.Count;
            _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Label label = new Label { Content = name };
            Grid.SetRow(label, row);
            Grid.SetRow(editor, row);
            Grid.SetColumn(editor, 1);
            _grid.Children.Add(label);
            _grid.Children.Add(editor);
        }
    }
}
