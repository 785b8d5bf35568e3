using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using Objects.Others;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace ReportLibrary
{
    /// <summary>
    /// The report of the model: the tables and the executed analyses ticked are written to the
    /// file chosen (the user's folder first).
    /// </summary>
    public class ReportWindow : Window
    {
        readonly Model _model;
        readonly string _pathUserDir;
        readonly ListBox _tables = new ListBox { SelectionMode = SelectionMode.Multiple };
        readonly ListBox _analyses = new ListBox { SelectionMode = SelectionMode.Multiple, DisplayMemberPath = "Name" };

        public ReportWindow(string pathSessionDir, string pathUserDir, Model model)
        {
            _model = model;
            _pathUserDir = pathUserDir;
            Title = Software.NameHiStrA + " - Report";
            Width = 600;
            Height = 500;
            Icon = ResourcesManager.ImageHelper.Icon;
            foreach (ReportTableEnum t in ReportTables.Tables())
                _tables.Items.Add(t);
            foreach (TableItem a in ReportTables.Analyses(model))
                _analyses.Items.Add(a);
            // All executed analyses start selected; no table does.
            _analyses.SelectAll();
            var create = new Button { Content = "Create report", Margin = new Thickness(5) };
            create.Click += Create_Click;
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The tables list stays in column 0, row 0 by default. The button spans both columns
            // in the bottom row, which is sized to fit it.
            Grid.SetColumn(_analyses, 1);
            Grid.SetRow(create, 1);
            Grid.SetColumnSpan(create, 2);
            grid.Children.Add(_tables);
            grid.Children.Add(_analyses);
            grid.Children.Add(create);
            Content = grid;
        }

        private void Create_Click(object sender, RoutedEventArgs e)
        {
            // This is a Windows Forms dialog opened from WPF. It starts in the user's folder.
            var dialog = new System.Windows.Forms.SaveFileDialog { Filter = "Excel 2007 file (*.xlsx)|*.xlsx", FileName = "report", InitialDirectory = _pathUserDir };
            // Cancelling writes nothing and leaves the window open.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;
            ReportTables.Write(_model, _tables.SelectedItems.Cast<ReportTableEnum>().ToList(), _analyses.SelectedItems.Cast<TableItem>().ToList(), dialog.FileName);
            // The window closes only after Write returns; if Write throws, it stays open.
            Close();
        }
    }
}
