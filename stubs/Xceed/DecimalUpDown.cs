// Stands in for the Xceed WPF Toolkit's DecimalUpDown: a text box for a decimal value with up/down
// buttons; the typed text is parsed, the value is kept within Minimum and Maximum, ValueChanged is raised.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class DecimalUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal?), typeof(DecimalUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(decimal?), typeof(DecimalUpDown),
            new PropertyMetadata(null, OnLimitChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(decimal?), typeof(DecimalUpDown),
            new PropertyMetadata(null, OnLimitChanged));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(decimal?), typeof(DecimalUpDown),
            new PropertyMetadata((decimal?)1m));
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(DecimalUpDown),
            new PropertyMetadata(string.Empty, (d, e) => ((DecimalUpDown)d).UpdateText()));
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(DecimalUpDown));

        private readonly TextBox _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public DecimalUpDown()
        {
            RepeatButton up = new RepeatButton { Content = "\u25B2", FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            RepeatButton down = new RepeatButton { Content = "\u25BC", FontSize = 7, Padding = new Thickness(3, 0, 3, 0), Focusable = false };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);
            Grid.SetRow(down, 1);
            Grid buttons = new Grid();
            buttons.RowDefinitions.Add(new RowDefinition());
            buttons.RowDefinitions.Add(new RowDefinition());
            buttons.Children.Add(up);
            buttons.Children.Add(down);
            Grid.SetColumn(buttons, 1);

            Grid root = new Grid();
            root.ColumnDefinitions.Add(new ColumnDefinition());
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.Children.Add(_textBox);
            root.Children.Add(buttons);
            Content = root;

            _textBox.LostKeyboardFocus += (s, e) => CommitText();
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
        }

        public decimal? Value
        {
            get { return (decimal?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public decimal? Minimum
        {
            get { return (decimal?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public decimal? Maximum
        {
            get { return (decimal?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public decimal? Increment
        {
            get { return (decimal?)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            DecimalUpDown upDown = (DecimalUpDown)d;
            decimal? value = (decimal?)baseValue;
            if (value.HasValue && upDown.Minimum.HasValue && value < upDown.Minimum)
                value = upDown.Minimum;
            if (value.HasValue && upDown.Maximum.HasValue && value > upDown.Maximum)
                value = upDown.Maximum;
            return value;
        }

        private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DecimalUpDown upDown = (DecimalUpDown)d;
            upDown.UpdateText();
            upDown.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                CommitText();
            else if (e.Key == Key.Up)
                Step(1);
            else if (e.Key == Key.Down)
                Step(-1);
            else
                return;
            e.Handled = true;
        }

        /// <summary>
        /// Parses edited text in the current culture: empty text clears the value, text that is
        /// not a number gives back the shown value.
        /// </summary>
        private void CommitText()
        {
            decimal parsed;
            if (_textBox.Text == FormatValue())
                return;
            if (string.IsNullOrWhiteSpace(_textBox.Text))
                Value = null;
            else if (decimal.TryParse(_textBox.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out parsed))
                Value = parsed;
            UpdateText();
        }

        private void Step(int direction)
        {
            CommitText();
            Value = (Value ?? 0m) + direction * (Increment ?? 1m);
        }

        private string FormatValue()
        {
            return Value.HasValue ? Value.Value.ToString(FormatString, CultureInfo.CurrentCulture) : string.Empty;
        }

        private void UpdateText()
        {
            _textBox.Text = FormatValue();
        }
    }
}
