using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Objects.Loads;
using Objects.Template;

namespace IDEcontrols.Template.Load
{
    /// <summary>
    /// The coefficients with which the traffic actions (vehicles, centrifugal, braking, hunting
    /// forces) of each bridge load schema enter the load combinations, and its number of load
    /// positions, one row per schema.
    /// </summary>
    public class SchemaCombinationAssignmentUserControl : UserControl
    {
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false };
        private SortedList<int, TemplateBase> _templates;

        public SchemaCombinationAssignmentUserControl()
        {
            _grid.Columns.Add(new DataGridTextColumn { Header = "Schema", Binding = new Binding("Name"), IsReadOnly = true });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Vehicles", Binding = new Binding("VehicleCoeff") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Centrifugal", Binding = new Binding("CentrifugaCoeff") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Braking", Binding = new Binding("FrenaturaCoeff") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Hunting", Binding = new Binding("SerpeggioCoeff") });
            _grid.Columns.Add(new DataGridTextColumn { Header = "Positions", Binding = new Binding("NumPositionsDefined") });
            Content = _grid;
        }

        public SchemaCombinationAssignmentUserControl(ref SortedList<int, TemplateBase> templates) : this()
        {
            _templates = templates;
        }

        /// <summary>Shows the schemas of templates.</summary>
        public void Init(ref SortedList<int, TemplateBase> templates)
        {
            _templates = templates;
            Init();
        }

        public void Init()
        {
            _grid.ItemsSource = _templates == null ? new List<Schema>() : _templates.Values.OfType<Schema>().ToList();
        }

        /// <summary>The rows of the current schemas, each with its own coefficients and positions.</summary>
        public void SetDefault()
        {
            Init();
        }
    }
}
