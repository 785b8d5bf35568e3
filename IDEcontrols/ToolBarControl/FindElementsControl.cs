using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Objects;

namespace IDEcontrols.ToolBarControl
{
    /// <summary>
    /// Search of the model's elements by name: FindElementsEvent asks the host for the elements
    /// with the name typed (it answers through ListElementsFound); picking one in the list
    /// selects it and raises FindElementsSelectedEvent.
    /// </summary>
    public class FindElementsControl : UserControl
    {
        public class FindElementsEventArgs : EventArgs
        {
            public string Name;
            public FindElementsEventArgs(string name) { Name = name; }
        }
        public class FindElementsSelectedEventArgs : EventArgs
        {
            public Element Element;
            public FindElementsSelectedEventArgs(Element element) { Element = element; }
        }
        public delegate void FindElementsEventHandler(object sender, FindElementsEventArgs e);
        public delegate void FindElementsSelectedEventHandler(object sender, FindElementsSelectedEventArgs e);
        /// <summary>
        /// Raised synchronously, so the host sets ListElementsFound before Find returns.
        /// </summary>
        public event FindElementsEventHandler FindElementsEvent;
        public event FindElementsSelectedEventHandler FindElementsSelectedEvent;

        private readonly TextBox _name = new TextBox { Margin = new Thickness(2) };
        private readonly ListBox _found = new ListBox { Margin = new Thickness(2), MaxHeight = 200 };
        private List<Element> _listElementsFound = new List<Element>();

        public FindElementsControl()
        {
            Button find = new Button { Content = "Find", Margin = new Thickness(2) };
            find.Click += (s, e) => Find();
            _name.KeyDown += (s, e) => { if (e.Key == Key.Enter) Find(); };
            _found.SelectionChanged += (s, e) =>
            {
                // Clearing the list fires SelectionChanged with no item selected; this guard
                // ignores that case.
                if (!(_found.SelectedItem is Element element)) return;
                // Only elements of the last result are deselected, so elements selected elsewhere
                // keep their flag.
                foreach (Element el in _listElementsFound) el.Selected = false;
                element.Selected = true;
                FindElementsSelectedEvent?.Invoke(this, new FindElementsSelectedEventArgs(element));
            };
            DockPanel top = new DockPanel();
            DockPanel.SetDock(find, Dock.Right);
            top.Children.Add(find);
            top.Children.Add(_name);
            StackPanel panel = new StackPanel();
            panel.Children.Add(top);
            panel.Children.Add(_found);
            Content = panel;
        }

        /// <summary>The elements found for the last search, listed for picking.</summary>
        public List<Element> ListElementsFound
        {
            get { return _listElementsFound; }
            set
            {
                // A null value is stored as an empty list, so iterating over the result never
                // meets null.
                _listElementsFound = value ?? new List<Element>();
                _found.Items.Clear();
                foreach (Element el in _listElementsFound) _found.Items.Add(el);
            }
        }

        private void Find()
        {
            // Blank or whitespace-only text raises nothing, and the name sent is trimmed.
            if (_name.Text.Trim().Length > 0) FindElementsEvent?.Invoke(this, new FindElementsEventArgs(_name.Text.Trim()));
        }
    }
}
