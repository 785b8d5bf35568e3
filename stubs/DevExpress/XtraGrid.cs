// Stand-in for DevExpress.XtraGrid (DevExpress WinForms suite): GridControl hosts a Windows Forms
// DataGridView bound to the DataSource; GridView keeps the columns and options and applies them to
// it; the view-info objects measure column headers with System.Drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class NavigatorButtons
    {
        internal NavigatorButtons()
        {
            First = new NavigatorButton(NavigatorButtonType.First); Prev = new NavigatorButton(NavigatorButtonType.Prev);
            Next = new NavigatorButton(NavigatorButtonType.Next); Last = new NavigatorButton(NavigatorButtonType.Last);
            Append = new NavigatorButton(NavigatorButtonType.Append); Remove = new NavigatorButton(NavigatorButtonType.Remove);
            Edit = new NavigatorButton(NavigatorButtonType.Edit); EndEdit = new NavigatorButton(NavigatorButtonType.EndEdit);
            CancelEdit = new NavigatorButton(NavigatorButtonType.CancelEdit);
        }
        public NavigatorButton First, Prev, Next, Last, Append, Remove, Edit, EndEdit, CancelEdit;
        internal IEnumerable<NavigatorButton> All { get { return new[] { First, Prev, Next, Last, Append, Remove, Edit, EndEdit, CancelEdit }; } }
    }

    /// <summary>The record navigator under the grid: a ToolStrip with one button per visible navigator button.</summary>
    public class NavigatorBase : ToolStrip
    {
        readonly GridControl grid;
        internal NavigatorBase(GridControl grid) { this.grid = grid; Buttons = new NavigatorButtons(); Dock = DockStyle.Bottom; GripStyle = ToolStripGripStyle.Hidden; }
        public NavigatorButtons Buttons { get; private set; }
        public event NavigatorButtonClickEventHandler ButtonClick;
        internal void Build()
        {
            Items.Clear();
            foreach (NavigatorButton b in Buttons.All)
            {
                if (!b.Visible) continue;
                NavigatorButton button = b;
                Items.Add(new ToolStripButton(b.ButtonType.ToString(), null, delegate { PerformClick(button); }) { Enabled = b.Enabled });
            }
        }
        /// <summary>Raises ButtonClick; unless a handler marks it handled, the grid's own action runs.</summary>
        public void PerformClick(NavigatorButton button)
        {
            NavigatorButtonClickEventArgs e = new NavigatorButtonClickEventArgs(button);
            ButtonClick?.Invoke(this, e);
            if (!e.Handled) grid.DoNavigatorAction(button.ButtonType);
        }
    }

    public class GridControl : UserControl
    {
        readonly DataGridView grid;
        object dataSource;
        GridView mainView;
        bool useNavigator;

        public GridControl()
        {
            grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false };
            EmbeddedNavigator = new NavigatorBase(this) { Visible = false };
            Controls.Add(grid);
            Controls.Add(EmbeddedNavigator);
            MainView = new GridView();
        }
        /// <summary>The Windows Forms grid that shows the rows.</summary>
        public DataGridView DataGridView { get { return grid; } }
        public NavigatorBase EmbeddedNavigator { get; private set; }
        public bool UseEmbeddedNavigator { get { return useNavigator; } set { useNavigator = value; EmbeddedNavigator.Visible = value; EmbeddedNavigator.Build(); } }
        public GridView MainView
        {
            get { return mainView; }
            set { mainView = value; if (value != null) value.Attach(this); }
        }
        public GridView FocusedView { get { return mainView; } }
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; grid.DataSource = value; mainView?.Apply(); }
        }
        internal void DoNavigatorAction(NavigatorButtonType type)
        {
            // Prev, Next and Edit do nothing in this stub, unlike the DevExpress navigator, which
            // moves the focus to the previous or next record or opens the editor.
            switch (type)
            {
                case NavigatorButtonType.Append:
                    IBindingList list = ListOf(dataSource) as IBindingList;
                    if (list != null && list.AllowNew) list.AddNew();
                    break;
                case NavigatorButtonType.Remove: mainView?.DeleteSelectedRows(); break;
                case NavigatorButtonType.EndEdit: mainView?.PostEditor(); break;
                case NavigatorButtonType.CancelEdit: grid.CancelEdit(); break;
                case NavigatorButtonType.First: if (grid.Rows.Count > 0) grid.CurrentCell = grid.Rows[0].Cells[0]; break;
                case NavigatorButtonType.Last: if (grid.Rows.Count > 0) grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[0]; break;
            }
        }
        internal static IList ListOf(object source)
        {
            IListSource ls = source as IListSource;
            return ls != null ? ls.GetList() : source as IList;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
        public bool AllowEdit { get; set; } = true;
    }

    public class GridColumn
    {
        public GridColumn() { AppearanceHeader = new AppearanceObject(); OptionsColumn = new OptionsColumn(); Width = 75; VisibleIndex = -1; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string ToolTip { get; set; }
        public int Width { get; set; }
        /// <summary>
        /// Visible and VisibleIndex are independent in this stub: a visible column with index -1
        /// goes after the indexed ones. In DevExpress an index of -1 hides the column, and making a
        /// column visible gives it an index.
        /// </summary>
        public int VisibleIndex { get; set; }
        public bool Visible { get; set; }
        public object Tag { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public AppearanceObject AppearanceHeader { get; private set; }
        public OptionsColumn OptionsColumn { get; private set; }
        public GridView View { get; internal set; }
        /// <summary>The header text: the caption, or the field name when there is none.</summary>
        public string GetCaption() { return string.IsNullOrEmpty(Caption) ? FieldName : Caption; }
    }

    public class GridColumnCollection : CollectionBase
    {
        readonly GridView view;
        internal GridColumnCollection(GridView view) { this.view = view; }
        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }
        public GridColumn this[string fieldName] { get { foreach (GridColumn c in List) if (c.FieldName == fieldName) return c; return null; } }
        public int Add(GridColumn column) { column.View = view; return List.Add(column); }
        public GridColumn AddField(string fieldName) { GridColumn c = new GridColumn { FieldName = fieldName, Visible = true }; Add(c); return c; }
        protected override void OnClearComplete() { view.Apply(); }
        protected override void OnInsertComplete(int index, object value) { view.Apply(); }
        protected override void OnRemoveComplete(int index, object value) { view.Apply(); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public class ColumnEventArgs : EventArgs
    {
        public ColumnEventArgs(GridColumn column) { Column = column; }
        public GridColumn Column { get; private set; }
    }
    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
    public class BaseViewInfo { }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition { None, Top, Bottom }

    public class GridOptionsBehavior
    {
        internal GridView View;
        DefaultBoolean allowAddRows = DefaultBoolean.Default, allowDeleteRows = DefaultBoolean.Default;
        bool editable = true, readOnly;
        public DefaultBoolean AllowAddRows { get { return allowAddRows; } set { allowAddRows = value; View?.Apply(); } }
        public DefaultBoolean AllowDeleteRows { get { return allowDeleteRows; } set { allowDeleteRows = value; View?.Apply(); } }
        public bool Editable { get { return editable; } set { editable = value; View?.Apply(); } }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; View?.Apply(); } }
    }
    public class GridOptionsCustomization
    {
        internal GridView View;
        bool allowSort = true, allowColumnMoving = true;
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get { return allowSort; } set { allowSort = value; View?.Apply(); } }
        public bool AllowColumnMoving { get { return allowColumnMoving; } set { allowColumnMoving = value; View?.Apply(); } }
    }
    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; }
        public bool AllowMRUFilterList { get; set; }
        public DefaultBoolean ShowCustomFunctions { get; set; }
    }
    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }
    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        /// <summary>
        /// Stored only: the DataGridView keeps its own MultiSelect, which is true by default, so
        /// several rows can be selected even when this is false, unlike DevExpress.
        /// </summary>
        public bool MultiSelect { get; set; }
    }
    public class GridOptionsView
    {
        internal GridView View;
        bool columnAutoWidth = true;
        NewItemRowPosition newItemRowPosition;
        DefaultBoolean showVerticalLines = DefaultBoolean.Default;
        public bool ColumnAutoWidth { get { return columnAutoWidth; } set { columnAutoWidth = value; View?.Apply(); } }
        public NewItemRowPosition NewItemRowPosition { get { return newItemRowPosition; } set { newItemRowPosition = value; View?.Apply(); } }
        /// <summary>
        /// Stored only: no group panel is drawn in this stub, whereas DevExpress shows one above
        /// the column headers by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public DefaultBoolean ShowVerticalLines { get { return showVerticalLines; } set { showVerticalLines = value; View?.Apply(); } }
    }

    public class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    /// <summary>The columns and options of a grid, applied to the grid control's DataGridView.</summary>
    public class GridView : Component
    {
        GridControl gridControl;
        int columnPanelRowHeight = -1;
        int lastRow = -1;
        bool applying;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            OptionsBehavior = new GridOptionsBehavior { View = this };
            OptionsCustomization = new GridOptionsCustomization { View = this };
            OptionsFilter = new GridOptionsFilter();
            OptionsMenu = new GridOptionsMenu();
            OptionsSelection = new GridOptionsSelection();
            OptionsView = new GridOptionsView { View = this };
            Appearance = new GridViewAppearances();
        }
        public GridView(GridControl grid) : this() { grid.MainView = this; }

        public GridColumnCollection Columns { get; private set; }
        public GridOptionsBehavior OptionsBehavior { get; private set; }
        public GridOptionsCustomization OptionsCustomization { get; private set; }
        public GridOptionsFilter OptionsFilter { get; private set; }
        public GridOptionsMenu OptionsMenu { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridOptionsView OptionsView { get; private set; }
        public GridViewAppearances Appearance { get; private set; }
        public GridControl GridControl { get { return gridControl; } }
        public object Images { get; set; }
        public int ColumnPanelRowHeight
        {
            get { return columnPanelRowHeight; }
            set
            {
                columnPanelRowHeight = value;
                DataGridView g = Grid;
                if (g == null) return;
                if (value > 0) { g.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing; g.ColumnHeadersHeight = Math.Max(4, value); }
                else g.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            }
        }
        public GridColumn FocusedColumn
        {
            get { DataGridView g = Grid; return g?.CurrentCell == null ? null : g.Columns[g.CurrentCell.ColumnIndex].Tag as GridColumn; }
        }
        /// <summary>
        /// With no current row this stub gives -1, while DevExpress gives
        /// GridControl.InvalidRowHandle, which is int.MinValue.
        /// </summary>
        public int FocusedRowHandle { get { DataGridView g = Grid; return g?.CurrentRow == null ? -1 : g.CurrentRow.Index; } }

        public event RowCellStyleEventHandler RowCellStyle;
        public event CancelEventHandler ShowingEditor;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event ColumnEventHandler ColumnWidthChanged;
        public event EventHandler EndSorting;

        DataGridView Grid { get { return gridControl?.DataGridView; } }

        internal void Attach(GridControl grid)
        {
            gridControl = grid;
            DataGridView g = grid.DataGridView;
            g.CellFormatting += delegate (object s, DataGridViewCellFormattingEventArgs e)
            {
                if (RowCellStyle == null || e.ColumnIndex < 0 || e.RowIndex < 0) return;
                AppearanceObject a = new AppearanceObject();
                RowCellStyle(this, new RowCellStyleEventArgs(e.RowIndex, g.Columns[e.ColumnIndex].Tag as GridColumn, a));
                if (a.Options.UseBackColor) e.CellStyle.BackColor = a.BackColor;
                if (a.Options.UseForeColor) e.CellStyle.ForeColor = a.ForeColor;
            };
            g.CellBeginEdit += delegate (object s, DataGridViewCellCancelEventArgs e)
            {
                CancelEventArgs c = new CancelEventArgs();
                ShowingEditor?.Invoke(this, c);
                e.Cancel = c.Cancel;
            };
            g.CurrentCellChanged += delegate
            {
                int row = FocusedRowHandle;
                if (row == lastRow) return;
                int prev = lastRow;
                lastRow = row;
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, row));
            };
            g.ColumnWidthChanged += delegate (object s, DataGridViewColumnEventArgs e)
            {
                GridColumn c = e.Column.Tag as GridColumn;
                if (c == null || applying) return;
                c.Width = e.Column.Width;
                ColumnWidthChanged?.Invoke(this, new ColumnEventArgs(c));
            };
            g.Sorted += delegate { EndSorting?.Invoke(this, EventArgs.Empty); };
            Apply();
        }

        /// <summary>Rebuilds the DataGridView columns from Columns and applies the options.</summary>
        internal void Apply()
        {
            DataGridView g = Grid;
            if (g == null) return;
            applying = true;
            try
            {
                bool editable = OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;
                g.ReadOnly = !editable;
                g.AllowUserToAddRows = editable && OptionsBehavior.AllowAddRows == DefaultBoolean.True && OptionsView.NewItemRowPosition != NewItemRowPosition.None && GridControl.ListOf(gridControl.DataSource) is IBindingList;
                g.AllowUserToDeleteRows = editable && OptionsBehavior.AllowDeleteRows != DefaultBoolean.False;
                g.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
                g.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                g.CellBorderStyle = OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single;
                g.Columns.Clear();
                List<GridColumn> visible = new List<GridColumn>();
                foreach (GridColumn c in Columns)
                    if (c.Visible) visible.Add(c);
                visible.Sort((a, b) => (a.VisibleIndex < 0 ? int.MaxValue : a.VisibleIndex).CompareTo(b.VisibleIndex < 0 ? int.MaxValue : b.VisibleIndex));
                foreach (GridColumn c in visible)
                {
                    DataGridViewColumn dc = CreateGridColumn(c);
                    dc.Tag = c;
                    dc.Name = c.FieldName;
                    dc.DataPropertyName = c.FieldName;
                    dc.HeaderText = c.GetCaption();
                    dc.ToolTipText = c.ToolTip;
                    dc.Width = Math.Max(5, c.Width);
                    dc.ReadOnly = c.OptionsColumn.ReadOnly || !c.OptionsColumn.AllowEdit || (c.ColumnEdit != null && (c.ColumnEdit.ReadOnly || !c.ColumnEdit.AllowFocused));
                    dc.SortMode = OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                    dc.HeaderCell.Style.WrapMode = c.AppearanceHeader.TextOptions.WordWrap == WordWrap.Wrap ? DataGridViewTriState.True : DataGridViewTriState.NotSet;
                    g.Columns.Add(dc);
                }
            }
            finally { applying = false; }
        }

        static DataGridViewColumn CreateGridColumn(GridColumn c)
        {
            if (c.ColumnEdit is RepositoryItemCheckEdit) return new DataGridViewCheckBoxColumn();
            RepositoryItemImageComboBox combo = c.ColumnEdit as RepositoryItemImageComboBox;
            if (combo != null)
            {
                DataGridViewComboBoxColumn cc = new DataGridViewComboBoxColumn { DisplayMember = "Description", ValueMember = "Value" };
                foreach (ImageComboBoxItem i in combo.Items) cc.Items.Add(i);
                return cc;
            }
            DataGridViewTextBoxColumn tc = new DataGridViewTextBoxColumn();
            RepositoryItemTextEdit text = c.ColumnEdit as RepositoryItemTextEdit;
            if (text != null)
            {
                if (text.MaxLength > 0) tc.MaxInputLength = text.MaxLength;
                if (text.Mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(text.Mask.EditMask)) tc.DefaultCellStyle.Format = text.Mask.EditMask;
                else if (!string.IsNullOrEmpty(text.DisplayFormat.FormatString)) tc.DefaultCellStyle.Format = text.DisplayFormat.FormatString;
            }
            return tc;
        }

        /// <summary>The list object behind the focused row, or null.</summary>
        public object GetFocusedRow() { DataGridView g = Grid; return g?.CurrentRow?.DataBoundItem; }
        public object GetRow(int rowHandle) { DataGridView g = Grid; return g == null || rowHandle < 0 || rowHandle >= g.Rows.Count ? null : g.Rows[rowHandle].DataBoundItem; }
        /// <summary>Removes the selected rows from the list the grid shows.</summary>
        public void DeleteSelectedRows()
        {
            DataGridView g = Grid;
            if (g == null) return;
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow r in g.SelectedRows) if (!r.IsNewRow) rows.Add(r);
            if (rows.Count == 0 && g.CurrentRow != null && !g.CurrentRow.IsNewRow) rows.Add(g.CurrentRow);
            IList list = GridControl.ListOf(gridControl.DataSource);
            foreach (DataGridViewRow r in rows)
            {
                if (list != null && r.DataBoundItem != null) list.Remove(r.DataBoundItem);
                else if (r.Index >= 0) g.Rows.Remove(r);
            }
        }
        /// <summary>Re-reads the rows from the data source.</summary>
        public void RefreshData()
        {
            DataGridView g = Grid;
            if (g == null) return;
            if (gridControl.DataSource != null && gridControl.BindingContext != null)
                ((CurrencyManager)gridControl.BindingContext[gridControl.DataSource]).Refresh();
            g.Invalidate();
        }
        /// <summary>Writes the value being edited into the row.</summary>
        public bool PostEditor()
        {
            DataGridView g = Grid;
            if (g == null || !g.IsCurrentCellInEditMode) return true;
            return g.CommitEdit(DataGridViewDataErrorContexts.Commit) && g.EndEdit();
        }
        public bool CanShowFilterButton(GridColumn column) { return OptionsCustomization.AllowFilter; }
        public BaseViewInfo GetViewInfo() { return new GridViewInfo(this); }
        internal DataGridViewColumn GridColumnOf(GridColumn column)
        {
            DataGridView g = Grid;
            if (g != null) foreach (DataGridViewColumn dc in g.Columns) if (dc.Tag == column) return dc;
            return null;
        }
    }

    public class GridViewAppearances
    {
        public GridViewAppearances() { HeaderPanel = new AppearanceObject(); Row = new AppearanceObject(); }
        public AppearanceObject HeaderPanel { get; private set; }
        public AppearanceObject Row { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridElementsPainter
    {
        public GridElementsPainter() { Column = new HeaderPainter(); FilterButton = new FilterButtonPainter(); }
        public ObjectPainter Column { get; private set; }
        public ObjectPainter FilterButton { get; private set; }
        /// <summary>A header adds a 2-pixel border and 4-pixel side padding around its content.</summary>
        class HeaderPainter : ObjectPainter
        {
            public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) { return Rectangle.Inflate(client, 6, 2); }
        }
        class FilterButtonPainter : ObjectPainter
        {
            public override Size CalcObjectMinBounds(ObjectInfoArgs e) { return new Size(13, 13); }
        }
    }
    public class GridPainter
    {
        public GridPainter() { ElementsPainter = new GridElementsPainter(); }
        public GridElementsPainter ElementsPainter { get; private set; }
    }

    /// <summary>Header infos of the columns shown now.</summary>
    public class GridColumnsInfo
    {
        readonly GridViewInfo owner;
        internal GridColumnsInfo(GridViewInfo owner) { this.owner = owner; }
        /// <summary>The header info of a displayed column, or null when it is not shown.</summary>
        public GridColumnInfoArgs this[GridColumn column]
        {
            get
            {
                DataGridViewColumn dc = owner.View.GridColumnOf(column);
                if (dc == null || !dc.Displayed) return null;
                GridColumnInfoArgs info = new GridColumnInfoArgs(owner.GInfo.Cache, column);
                info.SetAppearance(owner.PaintAppearance.HeaderPanel);
                info.Appearance.TextOptions.WordWrap = column.AppearanceHeader.TextOptions.WordWrap;
                info.Caption = column.GetCaption();
                // A fixed box at the origin, 17 pixels high and 20 pixels narrower than the
                // column; the DevExpress view info gives the caption bounds laid out inside the
                // painted header.
                info.CaptionRect = new Rectangle(0, 0, dc.Width - 20, 17);
                return info;
            }
        }
    }

    public class GridViewInfo : BaseViewInfo
    {
        public GridViewInfo(GridView view)
        {
            View = view;
            GInfo = new GraphicsInfo();
            Painter = new GridPainter();
            PaintAppearance = new GridViewAppearances();
            PaintAppearance.HeaderPanel.Font = view.GridControl?.DataGridView.ColumnHeadersDefaultCellStyle.Font ?? Control.DefaultFont;
            ColumnsInfo = new GridColumnsInfo(this);
        }
        public GridView View { get; private set; }
        public GraphicsInfo GInfo { get; private set; }
        public GridPainter Painter { get; private set; }
        public GridViewAppearances PaintAppearance { get; private set; }
        public GridColumnsInfo ColumnsInfo { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Drawing
{
    public class GridColumnInfoArgs : HeaderObjectInfoArgs
    {
        public GridColumnInfoArgs(GraphicsCache cache, GridColumn column) { Cache = cache; Column = column; }
        public GridColumn Column { get; private set; }
    }
    public class GridFilterButtonInfoArgs : ObjectInfoArgs { }
}
