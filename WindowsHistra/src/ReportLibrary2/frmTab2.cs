using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IDEcontrols;
using IDEcontrols.ToolBarControl;
using ModelLibrary;
using Objects.Others;
using ReportLibrary;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace ReportLibrary2
{
    /// <summary>
    /// The report of the model view: the tables and the executed analyses ticked are written to
    /// the file chosen; the main window draws the view first (CaptureFiguresEvent).
    /// </summary>
    public class frmTab2 : Form
    {
        public delegate void CaptureFiguresEventHandler();
        /// <summary>
        /// The event is static, so every subscriber is raised whichever form instance writes the
        /// report.
        /// </summary>
        public static event CaptureFiguresEventHandler CaptureFiguresEvent;

        readonly Model _model;
        readonly CheckedListBox _tables = new CheckedListBox { Dock = DockStyle.Left, Width = 300, CheckOnClick = true };
        readonly CheckedListBox _analyses = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public frmTab2(Model model, userControlModel view, Icon icon, ResponseControl responseControl)
        {
            _model = model;
            Text = Software.NameHiStrA + " - Report";
            Icon = icon;
            Size = new Size(650, 500);
            foreach (ReportTableEnum t in ReportTables.Tables())
                _tables.Items.Add(t, t.ToString().StartsWith("Input"));
            foreach (TableItem a in ReportTables.Analyses(model))
                _analyses.Items.Add(a, true);
            _analyses.DisplayMember = "Name";
            var create = new Button { Text = "Create report", Dock = DockStyle.Bottom };
            create.Click += Create_Click;
            // The Fill control is added first. Windows Forms docks the last-added control first,
            // so the button and the tables list take their edges and the analyses fill what is
            // left.
            Controls.Add(_analyses);
            Controls.Add(_tables);
            Controls.Add(create);
        }

        private void Create_Click(object sender, System.EventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "Excel 2007 file (*.xlsx)|*.xlsx", FileName = "report", InitialDirectory = _model.UserFilePath };
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            // The view is captured only after a file is chosen and before writing, so the workbook
            // gets the figures as currently drawn.
            CaptureFiguresEvent?.Invoke();
            ReportTables.Write(_model, _tables.CheckedItems.Cast<ReportTableEnum>().ToList(), _analyses.CheckedItems.Cast<TableItem>().ToList(), dialog.FileName);
            Close();
        }
    }
}
