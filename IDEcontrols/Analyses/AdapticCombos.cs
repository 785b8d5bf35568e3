using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using UtilityLibrary.Tipi;

namespace IDEcontrols
{
    /// <summary>Phase type of a phase of the external nonlinear solver's analysis.</summary>
    public class ComboAdapticPhase : UserControl
    {
        public class ComboItem
        {
            public AdapticPhaseTypeEnum Phase { get; set; }
            public string Content { get; set; }
            public override string ToString() { return Content; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SelectionChange;

        private readonly ComboBox _combo = new ComboBox();

        public ComboAdapticPhase()
        {
            foreach (AdapticPhaseTypeEnum p in Enum.GetValues(typeof(AdapticPhaseTypeEnum))) _combo.Items.Add(new ComboItem { Phase = p, Content = p.ToString() });
            Content = _combo;
            _combo.SelectionChanged += (s, e) =>
            {
                if (_combo.SelectedItem is ComboItem item) SelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
            };
        }
    }

    /// <summary>Control point of a phase: the window fills ComboSource on InitEvent each time the combo is shown.</summary>
    public class ComboAdapticModelPoint : UserControl
    {
        public class ContComboBox
        {
            public int key { get; set; }
            public string Content { get; set; }
            public override string ToString() { return Content; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ContComboBox NewValue;
            public ComboBoxSelectionChangeEventArgs(ContComboBox value) { NewValue = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler SelectionChange;
        public event EventHandler InitEvent;

        public readonly ObservableCollection<ContComboBox> ComboSource = new ObservableCollection<ContComboBox>();
        private readonly ComboBox _combo = new ComboBox();

        public ComboAdapticModelPoint()
        {
            _combo.ItemsSource = ComboSource;
            Content = _combo;
            Loaded += (s, e) =>
            {
                ComboSource.Clear();
                InitEvent?.Invoke(this, EventArgs.Empty);
            };
            _combo.SelectionChanged += (s, e) =>
            {
                if (_combo.SelectedItem is ContComboBox item) SelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
            };
        }
    }

    /// <summary>Degree of freedom a phase loads or controls: 1-3 translations, 4-6 rotations about X, Y, Z.</summary>
    public class ComboAdapticDirection : UserControl
    {
        public class ComboItem
        {
            public int Direction { get; set; }
            public string Content { get; set; }
            public override string ToString() { return Content; }
        }
        public class ComboBoxSelectionChangeEventArgs : EventArgs
        {
            public ComboItem NewValue;
            public ComboBoxSelectionChangeEventArgs(ComboItem value) { NewValue = value; }
        }
        public delegate void ComboBoxSelectionChangeEventHandler(object sender, ComboBoxSelectionChangeEventArgs e);
        public event ComboBoxSelectionChangeEventHandler ComboSelectionChange;

        private readonly ComboBox _combo = new ComboBox();

        public ComboAdapticDirection()
        {
            string[] names = { "X", "Y", "Z", "RX", "RY", "RZ" };
            for (int d = 1; d <= 6; d++) _combo.Items.Add(new ComboItem { Direction = d, Content = d.ToString() });
            Content = _combo;
            _combo.ToolTip = "1-3: " + names[0] + ", " + names[1] + ", " + names[2] + "; 4-6: " + names[3] + ", " + names[4] + ", " + names[5];
            _combo.SelectionChanged += (s, e) =>
            {
                if (_combo.SelectedItem is ComboItem item) ComboSelectionChange?.Invoke(this, new ComboBoxSelectionChangeEventArgs(item));
            };
        }
    }
}
