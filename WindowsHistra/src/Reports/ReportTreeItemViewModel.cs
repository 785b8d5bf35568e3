using System.Collections.Generic;
using System.ComponentModel;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.Reports
{
    /// <summary>
    /// A node of the report's table tree: a group (ReportTable Null) or a table, with a check
    /// box. Checking a node checks its children; a group shows null when only some of its
    /// children are checked.
    /// </summary>
    public class ReportTreeItemViewModel : INotifyPropertyChanged
    {
        bool? _isChecked = false;
        ReportTreeItemViewModel _parent;

        public ReportTreeItemViewModel(string name, bool isEnabled)
        {
            Name = name;
            IsEnabled = isEnabled;
            Children = new List<ReportTreeItemViewModel>();
        }

        public ReportTreeItemViewModel(ReportTableEnum reportTable, bool isEnabled) : this(CustomConverter.GetReportSheetName(reportTable), isEnabled)
        {
            ReportTable = reportTable;
        }

        public string Name { get; private set; }
        public ReportTableEnum ReportTable { get; private set; } = ReportTableEnum.Null;
        public bool IsEnabled { get; private set; }
        public bool IsInitiallySelected { get; set; }
        public List<ReportTreeItemViewModel> Children { get; private set; }

        /// <summary>
        /// Links the nodes below to their parents, once the tree is built.
        /// </summary>
        public void Initialize()
        {
            foreach (ReportTreeItemViewModel child in Children)
            {
                child._parent = this;
                child.Initialize();
            }
        }

        public bool? IsChecked
        {
            get { return _isChecked; }
            set { SetIsChecked(value, true, true); }
        }

        void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isChecked)
                return;
            _isChecked = value;
            if (updateChildren && _isChecked.HasValue)
                foreach (ReportTreeItemViewModel c in Children)
                    c.SetIsChecked(_isChecked, true, false);
            if (updateParent && _parent != null)
                _parent.VerifyCheckState();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
        }

        void VerifyCheckState()
        {
            bool? state = null;
            for (int i = 0; i < Children.Count; ++i)
            {
                bool? current = Children[i].IsChecked;
                if (i == 0)
                    state = current;
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            SetIsChecked(state, false, true);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
