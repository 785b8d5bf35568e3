using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IDEcontrols.ConstitutiveLaw
{
    /// <summary>
    /// Table of the cyclic load protocol a constitutive law is tested with (amplitude, cycles,
    /// steps per quarter cycle and, for laws that need it, axial load). UpdateTableEvent follows
    /// every change; Run raises RunEvent.
    /// </summary>
    public class LoadHistoryControl : UserControl
    {
        public event EventHandler RunEvent;
        public event EventHandler UpdateTableEvent;

        private readonly ObservableCollection<LoadHistoryRow> _rows = new ObservableCollection<LoadHistoryRow>();
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, Margin = new Thickness(2) };
        private readonly DataGridTextColumn _axialColumn;
        private bool _withAxial;

        public LoadHistoryControl()
        {
            _grid.Columns.Add(new DataGridTextColumn { Header = "U", Binding = new Binding("Displacement") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Cycles", Binding = new Binding("Cycles") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Steps", Binding = new Binding("Steps") });
            _axialColumn = new DataGridTextColumn { Header = "N", Binding = new Binding("Axial"), Visibility = Visibility.Collapsed };
            _grid.Columns.Add(_axialColumn);
            _grid.ItemsSource = _rows;
            // RowEditEnding fires before the edit is committed to the row, so the event is
            // deferred to let handlers read the new values.
            _grid.RowEditEnding += (s, e) => Dispatcher.BeginInvoke((Action)(() => UpdateTableEvent?.Invoke(this, EventArgs.Empty)));

            Button add = new Button { Content = "Add", Margin = new Thickness(2) };
            Button remove = new Button { Content = "Remove", Margin = new Thickness(2) };
            Button run = new Button { Content = "Run", Margin = new Thickness(2) };
            add.Click += (s, e) =>
            {
                // The new row copies the last one with double the amplitude. An empty table starts
                // from 0.5, so its first row is 1.0 with 2 cycles, 10 steps and no axial load.
                LoadHistoryRow last = _rows.Count > 0 ? _rows[_rows.Count - 1] : new LoadHistoryRow { Displacement = 0.5, Cycles = 2, Steps = 10 };
                _rows.Add(new LoadHistoryRow { Displacement = last.Displacement * 2, Cycles = last.Cycles, Steps = last.Steps, Axial = last.Axial });
                UpdateTableEvent?.Invoke(this, EventArgs.Empty);
            };
            remove.Click += (s, e) =>
            {
                // With no row selected nothing is removed, but UpdateTableEvent is still raised.
                if (_grid.SelectedItem is LoadHistoryRow row) _rows.Remove(row);
                UpdateTableEvent?.Invoke(this, EventArgs.Empty);
            };
            run.Click += (s, e) => Run();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(add);
            buttons.Children.Add(remove);
            buttons.Children.Add(run);
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            dock.Children.Add(buttons);
            dock.Children.Add(_grid);
            Content = dock;
            // The table starts without the axial column until the caller asks for it.
            initDataGridFromWizard(false);
        }

        /// <summary>Resets the table to the standard protocol (amplitudes 1, 2, 4, two cycles each); withAxial adds the axial load column.</summary>
        public void initDataGridFromWizard(bool withAxial)
        {
            _withAxial = withAxial;
            _axialColumn.Visibility = withAxial ? Visibility.Visible : Visibility.Collapsed;
            // Rows are rebuilt from scratch and UpdateTableEvent is raised once, after all three
            // are added.
            _rows.Clear();
            foreach (double u in new[] { 1.0, 2.0, 4.0 })
                _rows.Add(new LoadHistoryRow { Displacement = u, Cycles = 2, Steps = 10, Axial = withAxial ? 100 : 0 });
            UpdateTableEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The displacement history and, when the table has the axial column, the axial history.</summary>
        public void GetLoad(out double[] displacements, out double[] axial)
        {
            // _withAxial, not the rows, decides whether an axial history is built. Rows keep their
            // Axial value while the column is hidden.
            LoadHistory.Build(_rows, _withAxial, out displacements, out axial);
        }

        public void Run()
        {
            RunEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
