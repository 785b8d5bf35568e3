using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using ModelLibrary;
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

        public PropertyControl()
        {
            WindowsFormsHost host = new WindowsFormsHost { Child = _grid };
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(_title, Dock.Top);
            dock.Children.Add(_title);
            dock.Children.Add(host);
            Content = dock;
            _grid.PropertyValueChanged += (s, e) => { if (_model != null) _model.IsModified = true; };
        }

        public ModeOfUseEnum ModeOfUse { get; set; } = ModeOfUseEnum.Select;

        /// <summary>
        /// Shows the selected elements of model, or with none the element the drawing mode makes;
        /// read-only while the model is locked.
        /// </summary>
        public void Refresh(ref Model model)
        {
            _model = model;
            List<Element> selected = Selected(model).ToList();
            if (selected.Count == 0 && ModelManagement.ModelDesigner.Drawn.ContainsKey(ModeOfUse)) selected.Add(ModelManagement.ModelDesigner.Drawn[ModeOfUse]);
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
