using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement;
using Objects;
using UtilityLibrary.Tipi;

namespace IDEcontrols.PropertyControl
{
    /// <summary>
    /// Property panel of the main window: the properties of the elements selected in the model
    /// (several at once edit their common properties), under the mode of use of the view.
    /// </summary>
    public class PropertyControl : UserControl
    {
        private readonly System.Windows.Forms.PropertyGrid _grid = new System.Windows.Forms.PropertyGrid { ToolbarVisible = false, HelpVisible = true };
        private readonly Label _title = new Label();
        private Model _model;
        private Collections _before;
        private int _beforeStep = -1;

        public PropertyControl()
        {
            WindowsFormsHost host = new WindowsFormsHost { Child = _grid };
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(_title, Dock.Top);
            dock.Children.Add(_title);
            dock.Children.Add(host);
            Content = dock;
            // Each change is an undo/redo step from the elements as they were when shown.
            _grid.PropertyValueChanged += (s, e) =>
            {
                if (_model == null) return;
                _before = ModelOperations.RecordEdit(_model, e.ChangedItem.Label, _before);
                _beforeStep = UndoRedoOperations.GetUndoLastKey();
            };
        }

        public ModeOfUseEnum ModeOfUse { get; set; } = ModeOfUseEnum.Select;

        /// <summary>Shows the selected elements of model; read-only while the model is locked.</summary>
        public void Refresh(ref Model model)
        {
            _model = model;
            List<Element> selected = Selected(model).ToList();
            // The elements are copied again when other ones are shown or another step was
            // recorded or undone since, not at each refresh.
            if (_beforeStep != UndoRedoOperations.GetUndoLastKey() || !selected.Cast<object>().SequenceEqual(_grid.SelectedObjects ?? new object[0]))
            {
                _before = ModelOperations.CopyElements(model.Collections, new Collections());
                _beforeStep = UndoRedoOperations.GetUndoLastKey();
            }
            _grid.Enabled = !model.IsLocked;
            _grid.SelectedObjects = selected.Cast<object>().ToArray();
            _title.Content = ModeOfUse + ": " + (selected.Count == 1 ? selected[0].ToString() : selected.Count + " elements selected");
        }

        private static IEnumerable<Element> Selected(Model model)
        {
            Collections c = model.Collections;
            IEnumerable<Element>[] all =
            {
                c.Nodes.Collection.Values, c.Quads.Collection.Values, c.Frames.Collection.Values, c.Truss.Collection.Values,
                c.Interfaces.Collection.Values, c.Restraints.Collection.Values, c.SurfaceRestraints.Collection.Values,
                c.GeometryFrames.Collection.Values, c.GeometryPanels.Collection.Values, c.GeometryLineRestraints.Collection.Values,
                c.Archs.Collection.Values, c.Bridges.Collection.Values, c.Openings.Collection.Values, c.ModelPoints.Collection.Values
            };
            return all.SelectMany(list => list).Where(el => el.Selected);
        }
    }
}
