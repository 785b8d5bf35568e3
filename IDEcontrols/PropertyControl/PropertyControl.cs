using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using EventLoggerAndDebug;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace IDEcontrols.PropertyControl
{
    /// <summary>
    /// Property panel of the main window: the properties of the elements selected in the model
    /// (several at once edit their common properties), under the mode of use of the view. In the
    /// modes of the Define toolbar it offers the templates of the mode (ModelDesigner) and gives
    /// the one chosen to the selected elements.
    /// </summary>
    public class PropertyControl : UserControl
    {
        private readonly System.Windows.Forms.PropertyGrid _grid = new System.Windows.Forms.PropertyGrid { ToolbarVisible = false, HelpVisible = true };
        private readonly Label _title = new Label();
        private readonly ComboBox _templates = new ComboBox { DisplayMemberPath = "Name", Margin = new Thickness(2) };
        private readonly Button _assign = new Button { Content = "Assign to the selected elements", Margin = new Thickness(2) };
        private readonly StackPanel _define = new StackPanel();
        private Model _model;
        private Collections _before;
        private int _beforeStep = -1;

        public PropertyControl()
        {
            WindowsFormsHost host = new WindowsFormsHost { Child = _grid };
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(_title, Dock.Top);
            DockPanel.SetDock(_define, Dock.Top);
            _define.Children.Add(_templates);
            _define.Children.Add(_assign);
            dock.Children.Add(_title);
            dock.Children.Add(_define);
            dock.Children.Add(host);
            Content = dock;
            // Each change is an undo/redo step from the elements as they were when shown.
            _grid.PropertyValueChanged += (s, e) =>
            {
                if (_model == null) return;
                ModelDesigner.SetModified(_model, _grid.SelectedObjects.OfType<Element>());
                _before = ModelOperations.RecordEdit(_model, e.ChangedItem.Label, _before);
                _beforeStep = UndoRedoOperations.GetUndoLastKey();
            };
            _assign.Click += (s, e) =>
            {
                if (_model == null || !(_templates.SelectedItem is TemplateBase template)) return;
                ModelOperations.Edit(_model, _assign.Content + ": " + template.Name, () => ModelDesigner.AssignTemplate(_model, template));
                _model.Collections.Draw();
                Refresh(ref _model);
            };
        }

        public ModeOfUseEnum ModeOfUse { get; set; } = ModeOfUseEnum.Select;

        /// <summary>
        /// Shows the selected elements of model, or with none the element the drawing mode makes;
        /// read-only while the model is locked.
        /// </summary>
        public void Refresh(ref Model model)
        {
            _model = model;
            List<Element> selected = ModelSelector.AllElements(model.Collections).Where(el => el.Selected).ToList();
            if (selected.Count == 0 && ModelManagement.ModelDesigner.Drawn.ContainsKey(ModeOfUse)) selected.Add(ModelManagement.ModelDesigner.Drawn[ModeOfUse]);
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
            object chosen = _templates.SelectedItem;
            List<TemplateBase> templates = ModelDesigner.GetTemplates(model.Collections, ModeOfUse);
            _templates.ItemsSource = templates;
            _templates.SelectedItem = templates.Contains(chosen as TemplateBase) ? chosen : templates.FirstOrDefault();
            _define.Visibility = ModelDesigner.TemplatePurpose(ModeOfUse) == null ? Visibility.Collapsed : Visibility.Visible;
            _assign.IsEnabled = !model.IsLocked && selected.Count > 0;
        }
    }
}
