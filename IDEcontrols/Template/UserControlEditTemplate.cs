using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using IDEcontrolsLibrary;
using ModelLibrary;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace IDEcontrols.Template
{
    /// <summary>
    /// Editor of the templates of one purpose (materials, loads, schemas ...): their list on the
    /// left, the properties of the one selected on the right. With canAddRemove templates can be
    /// added (a copy of the one selected; with none selected, a new one of the purpose picked in
    /// the box beside, EditTemplateUtility.NewPurposes) and deleted; a locked model shows them
    /// read-only.
    /// </summary>
    public class UserControlEditTemplate : UserControl
    {
        private readonly Model _model;
        private readonly SortedList<int, TemplateBase> _templates;
        private readonly PurposeTypeEnum _purpose;
        private readonly ListBox _list = new ListBox { DisplayMemberPath = "Name", Margin = new Thickness(2) };
        private readonly System.Windows.Forms.PropertyGrid _properties = new System.Windows.Forms.PropertyGrid { ToolbarVisible = false };
        private readonly WindowsFormsHost _host = new WindowsFormsHost();
        private readonly Button _add = new Button { Content = "Add", Margin = new Thickness(2) };
        private readonly ComboBox _kind = new ComboBox { Margin = new Thickness(2) };
        private readonly Button _remove = new Button { Content = "Delete", Margin = new Thickness(2) };

        /// <summary>
        /// Keeps the caller's list object itself, so Add and Delete change that collection in
        /// place.
        /// </summary>
        public UserControlEditTemplate(ref Model model, ref SortedList<int, TemplateBase> templates, PurposeTypeEnum purpose, bool canAddRemove = false)
        {
            _model = model;
            _templates = templates;
            _purpose = purpose;
            _host.Child = _properties;
            _kind.ItemsSource = EditTemplateUtility.NewPurposes(purpose);
            _kind.SelectedIndex = 0;

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            DockPanel left = new DockPanel();
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, Visibility = canAddRemove ? Visibility.Visible : Visibility.Collapsed };
            buttons.Children.Add(_add);
            // The purpose box is shown only when more than one purpose can be created. Otherwise
            // the first purpose is used without asking.
            if (_kind.Items.Count > 1) buttons.Children.Add(_kind);
            buttons.Children.Add(_remove);
            DockPanel.SetDock(buttons, Dock.Bottom);
            left.Children.Add(buttons);
            left.Children.Add(_list);
            Grid.SetColumn(_host, 1);
            grid.Children.Add(left);
            grid.Children.Add(_host);
            Content = grid;

            // The grid edits the selected template object directly, so changes go straight into
            // _templates.
            _list.SelectionChanged += (s, e) => _properties.SelectedObject = _list.SelectedItem;
            // Refresh re-reads each item's Name, so a rename shows in the list at once.
            _properties.PropertyValueChanged += (s, e) => _list.Items.Refresh();
            _add.Click += (s, e) => Add();
            _remove.Click += (s, e) => Delete();
            // Registered here, and Dispose unregisters. Dispose does its work only when Remove
            // succeeds, so a second call does nothing.
            ElementDetailUImanager.Add(this);
            Init();
        }

        /// <summary>Fills the list with the templates of the purpose (EditTemplateUtility.Lists) and selects the first.</summary>
        public void Init()
        {
            // The previous selection is kept if it is still listed after the refill. Otherwise the
            // first template is selected, or none when the list is empty.
            object selected = _list.SelectedItem;
            _list.Items.Clear();
            foreach (TemplateBase t in _templates.Values)
                if (EditTemplateUtility.Lists(_purpose, t.PurposeType)) _list.Items.Add(t);
            _list.SelectedItem = selected != null && _list.Items.Contains(selected) ? selected : (_list.Items.Count > 0 ? _list.Items[0] : null);
            // A null model counts as unlocked.
            bool locked = _model != null && _model.IsLocked;
            _properties.Enabled = !locked;
            _add.IsEnabled = _remove.IsEnabled = !locked;
        }

        /// <summary>Shows the values again (after the unit set or the templates changed).</summary>
        public void Update()
        {
            Init();
            _properties.Refresh();
        }

        /// <summary>True when every template of the purpose has a name and no two share one.</summary>
        public bool IsValid()
        {
            // Names are trimmed and a null name counts as empty. Distinct compares
            // case-sensitively, so "A" and "A " are duplicates but "a" and "A" are not.
            List<string> names = _list.Items.Cast<TemplateBase>().Select(t => (t.Name ?? "").Trim()).ToList();
            return names.All(n => n.Length > 0) && names.Distinct().Count() == names.Count;
        }

        public void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _properties.Refresh();
        }

        public void Dispose()
        {
            if (!ElementDetailUImanager.Remove(this)) return;
            _properties.SelectedObject = null;
            _host.Child = null;
            _properties.Dispose();
            _host.Dispose();
        }

        private void Add()
        {
            // With nothing selected, a new template of the purpose picked in _kind is created
            // instead of a copy.
            if (!(_list.SelectedItem is TemplateBase source))
            {
                TemplateBase made = new EditTemplateUtility().AddNewTemplate(_templates, (PurposeTypeEnum)_kind.SelectedItem);
                Init();
                _list.SelectedItem = made;
                return;
            }
            // The copy is made by passing a one-entry list. Its key is replaced below.
            SortedList<int, TemplateBase> one = new EditTemplateUtility().CopyFrom(new SortedList<int, TemplateBase> { { source.Key, source } });
            TemplateBase copy = one.Values[0];
            // One above the largest key of all templates, not only those of this purpose, so Add
            // below cannot hit a duplicate key. For example, keys {1, 4, 7} give 8, and an empty
            // list gives 1.
            copy.Key = _templates.Count == 0 ? 1 : _templates.Keys.Max() + 1;
            copy.Name = source.Name + " (copy)";
            _templates.Add(copy.Key, copy);
            Init();
            _list.SelectedItem = copy;
        }

        private void Delete()
        {
            if (!(_list.SelectedItem is TemplateBase t)) return;
            // Removed by key from the shared list. Init then selects the first remaining template.
            _templates.Remove(t.Key);
            Init();
        }
    }
}
