using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Numeric input with its unit: Value is kept in base units, the text shows it in the unit set
    /// UnitSetCurrent (picked in the combo beside it) and is checked against MinValue/MaxValue by
    /// the rule in Validation.
    /// </summary>
    public class UnitsControl : UserControl
    {
        public class ValueChangedEventArgs : EventArgs
        {
            public float NewValue;
            public ValueChangedEventArgs(float newValue) { NewValue = newValue; }
        }
        public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
        public event ValueChangedEventHandler ValueChanged;

        public class UnitSetChangedEventArgs : EventArgs
        {
            public UnitSetEnum newUnitSetEnum;
            public UnitSetChangedEventArgs(UnitSetEnum unitSet) { newUnitSetEnum = unitSet; }
        }
        public delegate void UnitSetChangedEventHandler(object sender, UnitSetChangedEventArgs e);
        public event UnitSetChangedEventHandler UnitSetChanged;

        public class ValidationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;
            public ValidationChangedEventArgs(bool isValid) { NuovoValore = isValid; }
        }
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
        public event ValidationChangedEventHandler ValidationChanged;

        /// <summary>NuovoValore is the Name of the control that got the focus.</summary>
        public class GotFocusChangedEventArgs : EventArgs
        {
            public string NuovoValore;
            public GotFocusChangedEventArgs(string name) { NuovoValore = name; }
        }
        public delegate void GotFocusChangedEventHandler(object sender, GotFocusChangedEventArgs e);
        public event GotFocusChangedEventHandler GotFocusChanged;

        /// <summary>
        /// While true, every control that gets a value switches to the default unit set (set by
        /// the template editor around its refresh after the user changed the default).
        /// </summary>
        public static bool UpdateUnitSetToDefault;

        /// <summary>
        /// Two-way by default, so a binding receives edits typed in the text box.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(float), typeof(UnitsControl),
            new FrameworkPropertyMetadata(0f, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));
        public static readonly DependencyProperty RealValueProperty = DependencyProperty.Register("RealValue", typeof(double), typeof(UnitsControl),
            new FrameworkPropertyMetadata(0d, OnRealValuePropertyChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UnitsControl),
            new FrameworkPropertyMetadata(false, (d, e) => ((UnitsControl)d)._textBox.IsReadOnly = (bool)e.NewValue));

        private readonly TextBox _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private readonly ComboBox _comboUnits = new ComboBox { MinWidth = 50 };
        /// <summary>
        /// The text box's own border, put back whenever the value is valid again.
        /// </summary>
        private readonly Brush _normalBorder;
        private UnitSetEnum _unitSetCurrent = UnitSetEnum.DEFAULT;
        private DimensionalFigureEnum _dimensionalFigure = DimensionalFigureEnum.Length;
        private ValidationTypeEnum _validation = ValidationTypeEnum.ValidMinBorderMaxBorder2;
        /// <summary>
        /// The defaults span the whole float range, so only the chosen rule limits the value until
        /// a bound is set.
        /// </summary>
        private float _minValue = float.MinValue;
        private float _maxValue = float.MaxValue;
        private bool _isValid = true;
        private bool _filling;

        public UnitsControl()
        {
            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetColumn(_comboUnits, 1);
            grid.Children.Add(_textBox);
            grid.Children.Add(_comboUnits);
            Content = grid;
            _normalBorder = _textBox.BorderBrush;

            _textBox.LostFocus += (s, e) => ReadText();
            _textBox.KeyDown += (s, e) => { if (e.Key == Key.Enter) ReadText(); };
            _textBox.GotFocus += (s, e) => GotFocusChanged?.Invoke(this, new GotFocusChangedEventArgs(Name));
            _comboUnits.SelectionChanged += (s, e) =>
            {
                if (!_filling && _comboUnits.SelectedItem is ComboBoxItem item) UnitSetCurrent = (UnitSetEnum)item.Tag;
            };
            // The combo is filled before the text, and both follow the default set and figure.
            FillUnits();
            ShowValue();
        }

        /// <summary>The value in base units.</summary>
        public float Value
        {
            get { return (float)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>The same value as a double, for bindings to double data.</summary>
        public double RealValue
        {
            get { return (double)GetValue(RealValueProperty); }
            set { SetValue(RealValueProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public float MinValue
        {
            get { return _minValue; }
            set { _minValue = value; Validate(); }
        }

        public float MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Validate(); }
        }

        public ValidationTypeEnum Validation
        {
            get { return _validation; }
            set { _validation = value; Validate(); }
        }

        /// <summary>The quantity shown (length by default), which picks the unit of each set.</summary>
        public DimensionalFigureEnum DimensionalFigure
        {
            get { return _dimensionalFigure; }
            set { _dimensionalFigure = value; FillUnits(); ShowValue(); }
        }

        public UnitSetEnum UnitSetCurrent
        {
            get { return _unitSetCurrent; }
            set
            {
                // Setting the same set does nothing: no refill, and no UnitSetChanged.
                if (_unitSetCurrent == value) return;
                _unitSetCurrent = value;
                // Reselects the new set in the combo while the guard is on, so setting the
                // property from code keeps the combo in step.
                FillUnits();
                ShowValue();
                UnitSetChanged?.Invoke(this, new UnitSetChangedEventArgs(value));
            }
        }

        /// <summary>
        /// True when the value passes the rule; otherwise appends "name: reason" on a new line of
        /// message and returns false.
        /// </summary>
        public bool GetIsValid(string name, ref string message)
        {
            // Check returns null when valid, otherwise the reason text.
            string reason = ValueValidation.Check(_validation, Value, _minValue, _maxValue);
            if (reason == null) return true;
            // Example: an empty message becomes "A: r1"; a second failure makes it "A: r1", a new
            // line, then "B: r2".
            message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + name + ": " + reason;
            return false;
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitsControl c = (UnitsControl)d;
            float v = (float)e.NewValue;
            // The flag is static, so it affects every instance. It switches the set before the
            // text is shown, so the text appears in default units.
            if (UpdateUnitSetToDefault) c.UnitSetCurrent = UnitSetEnum.DEFAULT;
            // The inequality checks here and in OnRealValuePropertyChanged end the mirroring. 0.1f
            // widens to 0.100000001490116; RealValue takes that, and narrowing it back equals
            // Value, so nothing more is set.
            if (c.RealValue != v) c.RealValue = v;
            c.ShowValue();
            c.Validate();
            // Raised for changes from code and bindings too, and even when the new value is
            // invalid.
            c.ValueChanged?.Invoke(c, new ValueChangedEventArgs(v));
        }

        private static void OnRealValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UnitsControl c = (UnitsControl)d;
            // Narrowed to float, so precision beyond float is lost; values outside the float range
            // become infinity.
            float v = (float)(double)e.NewValue;
            if (c.Value != v) c.Value = v;
        }

        private UnitSet CurrentSet
        {
            get { return UnitsManagement.GetUnitSetByUnitSetEnum(_unitSetCurrent); }
        }

        private void ShowValue()
        {
            // "G6" keeps six significant digits, so 1234.5678 is shown as 1234.57; Value itself is
            // not rounded.
            _textBox.Text = CurrentSet.ConvertFromBase(Value, _dimensionalFigure).ToString("G6", CultureInfo.CurrentCulture);
        }

        private void ReadText()
        {
            // Edits to a read-only control are dropped, and its text is left as typed.
            if (IsReadOnly) return;
            double shown;
            // The current culture is tried first, then invariant. With a comma-decimal culture,
            // "1.5" fails first, because group separators are not allowed, and then parses as 1.5.
            if (!double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out shown)
                && !double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out shown))
            {
                // Text that does not parse is replaced by the current value; Value is unchanged.
                ShowValue();
                return;
            }
            float v = (float)CurrentSet.ConvertToBase((float)shown, _dimensionalFigure);
            // An equal value raises no property callback, so the text is reformatted here instead.
            if (v != Value) Value = v; else ShowValue();
        }

        private void FillUnits()
        {
            _filling = true;
            _comboUnits.Items.Clear();
            foreach (UnitSetEnum set in Enum.GetValues(typeof(UnitSetEnum)))
            {
                // The "unknow" member is never offered.
                if (set == UnitSetEnum.unknow) continue;
                ComboBoxItem item = new ComboBoxItem { Tag = set, Content = UnitsManagement.GetUnitSetByUnitSetEnum(set).GetSymbol(_dimensionalFigure), ToolTip = set.ToString() };
                _comboUnits.Items.Add(item);
                if (set == _unitSetCurrent) _comboUnits.SelectedItem = item;
            }
            _filling = false;
        }

        private void Validate()
        {
            bool valid = ValueValidation.Check(_validation, Value, _minValue, _maxValue) == null;
            _textBox.BorderBrush = valid ? _normalBorder : Brushes.Red;
            // The border is refreshed on every call, but ValidationChanged is raised only on
            // transitions. Since _isValid starts true, a control that starts invalid reports false
            // on its first check.
            if (valid == _isValid) return;
            _isValid = valid;
            ValidationChanged?.Invoke(this, new ValidationChangedEventArgs(valid));
        }
    }
}
