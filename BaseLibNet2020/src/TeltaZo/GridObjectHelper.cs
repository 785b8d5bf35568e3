/*
 * Builds and configures the columns of a grid view from attribute metadata that is keyed by dotted
 * names and matched by reflection against the members of one object type. Init(GridControl) sets
 * up the navigator buttons and grid-level handlers, then calls Init(GridView). That overload
 * applies layout and behavior options from the canAdd, canDelete, hideNewRow and readOnly flags,
 * attaches view handlers once, rebuilds the columns through BuildColumns and sizes the header
 * panel. BuildColumns saves the existing column editors, clears the columns and lets AddColumns
 * walk the keys of vFieldsAttributes under prefix, recursing into expandable members. Each visible
 * string, number, select or check attribute yields one column with a reused or new editor. Header
 * height is recomputed after column width changes, grid resizes and sorting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using static TeltaZo.AutoFieldsControl;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using static TeltaZo.SirioUti;

namespace TeltaZo
{

    public class GridObjectHelper
    {

        /// <summary>
        /// Attribute per dotted key, such as "prefix.Member" or "prefix.Parent.Member". When this
        /// is null, BuildColumns returns before clearing the existing columns and AddColumns adds
        /// nothing.
        /// </summary>
        public Dictionary<string, DataDefinitionAttribute> vFieldsAttributes;
        public Dictionary<string, ClassDefinitionAttribute> vClassesAttributes;
        /// <summary>
        /// Passed to MathUti.ScaleValue together with a number attribute's unitType to get the
        /// scale applied to spin editor bounds and decimals.
        /// </summary>
        public Dictionary<object, double> vScale;

        /// <summary>
        /// </summary>
        /// <param name="type"></param>
        public GridObjectHelper(Type type)
        {
            // The type is the target of every member lookup in AddColumns. With a null type, both
            // Init overloads return at once.
            objectType = type;
        }

        /// <summary>
        /// When non-empty, only columns whose filter name (attribute name or member name, with the
        /// parent level in front inside an expansion) is in this set are added.
        /// </summary>
        public HashSet<string> vAccept = new HashSet<string>();
        /// <summary>
        /// Columns whose filter name is in this set are skipped. It is tested together with
        /// vAccept, so a name that is in both sets is rejected.
        /// </summary>
        public HashSet<string> vReject = new HashSet<string>();
        /// <summary>
        /// Expansion of members marked with BindingExpandableAttribute happens only when MyUti.Nz
        /// of this value with 0 is above zero. The value is also the number of numbered copies
        /// built for each such member.
        /// </summary>
        public int expandGrupsCount = (int)Defs.Null;
        /// <summary>
        /// Editors taken from the current columns by field name before the columns are cleared, so
        /// a rebuild puts a caller's editor back instead of creating a new one. AddColumns looks up
        /// the field name first and then the filter name.
        /// </summary>
        private Dictionary<string, RepositoryItem> repositoryItems = new Dictionary<string, RepositoryItem>();
        private Type objectType;
        private GridControl gridControl;
        private GridView gridView;
        /// <summary>
        /// Guards the view handlers in Init(GridView) so they are attached once per helper, however
        /// often Init runs.
        /// </summary>
        private bool eventsAttached;
        /// <summary>
        /// Guards the navigator and grid-level handlers in Init(GridControl) in the same way.
        /// </summary>
        private bool gridEventsAttached;
        /// <summary>
        /// The backing fields of these options are read only when Init runs, so changing them later
        /// takes effect on the next Init.
        /// </summary>
        private bool _canAdd;
        private bool _canDelete;
        private bool _hideNewRow;
        private string _prefix;
        private bool _ignoreMainClass;
        private bool _readOnly;
        private bool _useNavigator;

        /// <summary>
        /// Drives the navigator Append button and AllowAddRows. Unless hideNewRow is set, it also
        /// shows a new-item row at the top.
        /// </summary>
        public bool canAdd
        {
            get
            {
                return _canAdd;
            }

            set
            {
                _canAdd = value;
            }
        }

        /// <summary>
        /// Drives the navigator Remove button and AllowDeleteRows.
        /// </summary>
        public bool canDelete
        {
            get
            {
                return _canDelete;
            }

            set
            {
                _canDelete = value;
            }
        }

        /// <summary>
        /// Matters only while canAdd is true: it hides the new-item row but leaves AllowAddRows on.
        /// </summary>
        public bool hideNewRow
        {
            get
            {
                return _hideNewRow;
            }

            set
            {
                _hideNewRow = value;
            }
        }

        /// <summary>
        /// First level of every key that AddColumns reads. When it is null or empty no columns are
        /// added, although BuildColumns has already cleared the old ones.
        /// </summary>
        public string prefix
        {
            get
            {
                return _prefix;
            }

            set
            {
                _prefix = value;
            }
        }

        /// <summary>
        /// When true, the main class name is never pushed as a key level, so keys are read directly
        /// under prefix.
        /// </summary>
        public bool ignoreMainClass
        {
            get
            {
                return _ignoreMainClass;
            }

            set
            {
                _ignoreMainClass = value;
            }
        }

        /// <summary>
        /// Sets the view's ReadOnly and also turns off Editable and focused-cell highlighting.
        /// </summary>
        public bool readOnly
        {
            get
            {
                return _readOnly;
            }

            set
            {
                _readOnly = value;
            }
        }

        /// <summary>
        /// Shows the embedded navigator. Its button visibility is configured only when this is
        /// true.
        /// </summary>
        public bool UseNavigator
        {
            get
            {
                return _useNavigator;
            }

            set
            {
                _useNavigator = value;
            }
        }


        /// <summary>
        /// Changes readonly property for a given field.
        /// </summary>
        /// <param name="fieldname"></param>
        /// <param name="readonly"></param>
        /// <remarks></remarks>
        public void ReadOnly(string fieldname, bool @readonly)
        {
            // Matches the full, exact field name, so an expanded copy must be given as, for
            // example, "Lines1.Qty". An unknown name does nothing. gridView must have been set by
            // Init, since it is used without a check.
            var q = from GridColumn r in gridView.Columns where r.FieldName == fieldname select r;
            var y = q.FirstOrDefault();
            if (y == null)
                return;
            y.OptionsColumn.ReadOnly = @readonly;
        }

        /// <summary>
        /// Inizializzazione della griglia.
        /// </summary>
        /// <param name="grid"></param>
        /// <remarks></remarks>
        public void Init(GridControl grid)
        {
            // Without a type and a grid nothing is configured. If the main view is not a GridView,
            // the method stops after storing gridControl.
            if (objectType == null || grid == null) return;
            gridControl = grid;
            gridView = grid.MainView as GridView;
            if (gridView == null) return;

            grid.UseEmbeddedNavigator = UseNavigator;
            if (UseNavigator)
            {
                grid.EmbeddedNavigator.Buttons.Append.Visible = canAdd;
                grid.EmbeddedNavigator.Buttons.Remove.Visible = canDelete;
                // Edit, EndEdit and CancelEdit are hidden in every case; only Append and Remove
                // follow the options.
                grid.EmbeddedNavigator.Buttons.Edit.Visible = false;
                grid.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
                grid.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            }

            //------------
            //Default Options for all views
            //------------
            if (!gridEventsAttached)
            {
                gridEventsAttached = true;
                // Remove deletes the selected rows of this helper's view and sets Handled, so the
                // navigator's own removal does not run as well. Clicks made while another view has
                // focus fall through to the default handling.
                grid.EmbeddedNavigator.ButtonClick += delegate (object sender, NavigatorButtonClickEventArgs e)
                {
                    if (grid.FocusedView != gridView)
                        return;

                    if (e.Button.ButtonType == NavigatorButtonType.Remove)
                    {
                        gridView.DeleteSelectedRows();
                        // Refreshes the view so that it shows the rows left after the deletion.
                        gridView.RefreshData();
                        e.Handled = true;
                    }
                };
                // Cells of the column with this field name take their back and fore colors from
                // the current skin's named colors. Both Use flags must be set, or the appearance
                // ignores the colors.
                gridView.RowCellStyle += delegate (object sender, RowCellStyleEventArgs e)
                {
                    if (e.Column.FieldName == "Два3")
                    {
                        Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
                        Color backColor = skin.Colors.GetColor("Четыре");
                        Color foreColor = skin.Colors.GetColor("Пять");
                        e.Appearance.BackColor = backColor;
                        e.Appearance.ForeColor = foreColor;
                        e.Appearance.Options.UseBackColor = true;
                        e.Appearance.Options.UseForeColor = true;
                    }
                };
            }

            // The view setup runs after the grid-level handlers are attached. It has its own
            // flag, so the view's handlers are attached on this path too.
            Init(gridView);

            // Renumbers visible indexes 0, 1, 2 and so on in collection order, which replaces the
            // attribute index values set by AddColumns. With three columns the result is 0, 1 and
            // 2, whatever the attributes asked for.
            var I = 0;
            foreach (GridColumn j in gridView.Columns)
            {
                j.VisibleIndex = I;
                I += 1;
            }
        }

        /// <summary>
        /// Inizializzazione della griglia.
        /// </summary>
        /// <param name="view"></param>
        /// <remarks></remarks>
        public void Init(GridView view)
        {
            // Can also be called directly for a view. It replaces the stored gridView, which the
            // column-building and header methods then use.
            if (objectType == null || view == null) return;
            gridView = view;

            //------------
            // Default Layout Options
            view.OptionsCustomization.AllowFilter = true;
            view.OptionsCustomization.AllowGroup = true;
            view.OptionsCustomization.AllowSort = true;
            view.OptionsCustomization.AllowColumnMoving = true;
            view.OptionsMenu.EnableColumnMenu = true;
            // The new-item row appears only when canAdd is true and hideNewRow is false. For
            // example, canAdd true with hideNewRow true keeps AllowAddRows on but shows no row.
            view.OptionsView.NewItemRowPosition = canAdd && !hideNewRow ? NewItemRowPosition.Top : NewItemRowPosition.None;
            view.OptionsView.ShowGroupPanel = false;
            view.OptionsBehavior.AllowAddRows = canAdd ? DefaultBoolean.True : DefaultBoolean.False;
            view.OptionsBehavior.AllowDeleteRows = canDelete ? DefaultBoolean.True : DefaultBoolean.False;
            view.OptionsBehavior.ReadOnly = readOnly;
            view.OptionsBehavior.Editable = !readOnly;
            view.OptionsSelection.EnableAppearanceFocusedCell = !readOnly;
            // Auto width is off, so the columnSize width from each attribute holds and wide
            // layouts scroll horizontally.
            view.OptionsView.ColumnAutoWidth = false;
            view.OptionsFilter.AllowFilterEditor = true;
            view.OptionsFilter.AllowMRUFilterList = true;
            view.OptionsFilter.ShowCustomFunctions = DefaultBoolean.True;
            view.OptionsView.ShowVerticalLines = DefaultBoolean.True;
            //------------
            //Default Options for all views
            //------------
            if (!eventsAttached)
            {
                eventsAttached = true;
                view.RowCellStyle += delegate (object sender, RowCellStyleEventArgs e)
                {
                    if (e.Column.FieldName == "Два3")
                    {
                        Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
                        Color backColor = skin.Colors.GetColor("Четыре");
                        Color foreColor = skin.Colors.GetColor("Пять");
                        e.Appearance.BackColor = backColor;
                        e.Appearance.ForeColor = foreColor;
                        e.Appearance.Options.UseBackColor = true;
                        e.Appearance.Options.UseForeColor = true;
                    }
                };
                // The editor never opens in the column with this field name, so it stays
                // display-only even when readOnly is false.
                view.ShowingEditor += delegate (object sender, CancelEventArgs e)
                {
                    GridView currentView = sender as GridView;
                    if (currentView.FocusedColumn != null && currentView.FocusedColumn.FieldName == "Два3")
                    {
                        e.Cancel = true;
                    }
                };
                // Forwards the focused row object to OnFocusedRowChangedHandler subscribers. The
                // delegate is copied first, so the null check and the call use the same value. The
                // row is read from the view that was passed when the handler was attached.
                view.FocusedRowChanged += delegate (object sender, FocusedRowChangedEventArgs e)
                {
                    FocusedRowChangedHandler handler = focusedRowChanged;
                    if (handler == null)
                        return;
                    FocusedRowChangedArgs args = new FocusedRowChangedArgs();
                    args.row = view.GetFocusedRow();
                    handler(this, args);
                };
            }

            // FieldInfo Attributes
            BuildColumns();
            EnableColumnPanelAutoHeight();
        }

        /// <summary>
        /// Fa il Refresh della griglia.
        /// </summary>
        /// <remarks></remarks>
        public void Refresh()
        {
            // Reloads the items of every column whose editor is an image combo box, passing the
            // attribute kept in the column Tag. FillSelect returns early for editors whose Tag
            // holds no member.
            if (gridView == null)
                return;
            foreach (GridColumn item in gridView.Columns)
            {
                var y = item.ColumnEdit as RepositoryItemImageComboBox;
                if (y != null)
                    FillSelect(item.Tag as SelectDefinitionAttribute, y);
            }
            gridView.RefreshData();
        }

        /// <summary>
        /// Subscribers fill select editors by name. When there are none, FillSelect falls back to
        /// AutoFieldsControl.defaultPopulateSelectHandler.
        /// </summary>
        private OnPopulateSelectEvent populateSelect;
        /// <summary>
        /// Explicit accessors keep the combined delegate in a private field, so FillSelect can read
        /// it directly and test it for null.
        /// </summary>
        public event OnPopulateSelectEvent OnPopulateSelect
        {
            add
            {
                populateSelect = (OnPopulateSelectEvent)Delegate.Combine(populateSelect, value);
            }

            remove
            {
                populateSelect = (OnPopulateSelectEvent)Delegate.Remove(populateSelect, value);
            }
        }

        private OnDefaultValueEvent defaultValue;
        public event OnDefaultValueEvent OnDefaultValue
        {
            add
            {
                defaultValue = (OnDefaultValueEvent)Delegate.Combine(defaultValue, value);
            }

            remove
            {
                defaultValue = (OnDefaultValueEvent)Delegate.Remove(defaultValue, value);
            }
        }

        /// <summary>
        /// Effettua le operazioni di impostazione dell'oggetto in base ai suoi attributi.
        /// </summary>
        /// <remarks></remarks>
        private void BuildColumns()
        {
            // Returning here leaves the current columns as they are.
            if (vFieldsAttributes == null)
                return;

            // Saves the editor of every named column before clearing, so AddColumns can reattach
            // it to the rebuilt column with the same field name. Entries from earlier builds
            // remain in the dictionary.
            foreach (GridColumn c in gridView.Columns)
            {
                if (!string.IsNullOrEmpty(c.FieldName))
                {
                    if (c.ColumnEdit != null)
                        repositoryItems[c.FieldName] = c.ColumnEdit;
                }
            }
            gridView.Columns.Clear();

            Stack<string> vClassFiltersAccept = new Stack<string>();
            Stack<ClassDefinitionAttribute> vClassStackAttribute;

            if (ReflectUti.HasAttribute<ClassDefinitionAttribute>(objectType))
            {
                ClassDefinitionAttribute att = ReflectUti.Attribute<ClassDefinitionAttribute>(objectType);
                // The main class name becomes the first key level unless ignoreMainClass is set,
                // the class does not ask to be used as a name prefix or it has no name.
                if (!ignoreMainClass && att.useAsNamePrefix && !string.IsNullOrEmpty(att.name))
                    vClassFiltersAccept.Push(att.name);
            }
            vClassStackAttribute = new Stack<ClassDefinitionAttribute>();
            AddColumns(objectType, vClassStackAttribute, vClassFiltersAccept);
        }

        /// <summary>
        /// Inserisce le colonne della griglia.
        /// </summary>
        /// <param name="fieldAttribute"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private GridColumn CreateColumn(DataDefinitionAttribute fieldAttribute)
        {
            if (string.IsNullOrEmpty(fieldAttribute.label))
                return null;
            GridColumn column = new GridColumn();
            column.AppearanceHeader.TextOptions.WordWrap = WordWrap.Wrap;
            column.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Default;
            column.AppearanceHeader.TextOptions.VAlignment = VertAlignment.Top;
            column.AppearanceHeader.Options.UseTextOptions = true;
            column.Caption = CultureUti.Delocalize(fieldAttribute.label, false, true, string.Empty);
            NumberDefinitionAttribute numberAttribute = fieldAttribute as NumberDefinitionAttribute;
            if (numberAttribute != null)
            {
                if (!string.IsNullOrEmpty(numberAttribute.measureUnit) && numberAttribute.unitTarget == ShowUnitTarget.Label)
                {
                    column.Caption = column.Caption + " " + numberAttribute.measureUnit;
                }
            }
            column.ToolTip = column.Caption;
            column.OptionsColumn.ReadOnly = !fieldAttribute.enabled;
            return column;
        }

        /// <summary>
        /// Effettua il binding e impostazione di tutte le colonne.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="classStack"></param>
        /// <param name="prefixStack"></param>
        /// <param name="index"></param>
        /// <remarks></remarks>
        private void AddColumns(Type type, Stack<ClassDefinitionAttribute> classStack, Stack<string> prefixStack, int index = int.MaxValue)
        {
            if (type == null)
                return;
            if (string.IsNullOrEmpty(prefix) || vFieldsAttributes == null)
                return;

            // Only attribute keys under this prefix are considered. With prefix "Ord" and an empty
            // stack the start is "Ord."; with only "Lines" on the stack it is "Ord.Lines.". The
            // levels chain from the bottom of the stack, so "Lines" above a main class name "Doc"
            // gives "Ord.Doc.Lines.".
            string start = (prefixStack.Count == 0 ? prefix : prefix + "." + string.Join(".", prefixStack.Reverse())) + ".";
            HashSet<string> expanded = new HashSet<string>();
            // StartsWith(string) is a culture-sensitive prefix test, and every key that begins
            // with start is visited, including keys several levels deeper.
            var expGrp = vFieldsAttributes.Keys.Where(j => j.StartsWith(start));

            foreach (string name in expGrp)
            {
                // The key relative to this level: start "Ord." and key "Ord.Lines.Qty" give
                // "Lines.Qty".
                var realName = name.Substring(start.Length);
                if (MyUti.Nz(expandGrupsCount, 0) > 0)
                {
                    if (Defs.IsNull(index))
                    {
                        // A dot in the relative key marks a parent member. The part before the
                        // first dot is looked up on type as a public instance member.
                        var idx = realName.IndexOf('.');
                        if (idx >= 0)
                        {
                            var parentName = realName.Substring(0, idx);
                            // Parent names handled earlier in this call are skipped, so
                            // "Lines.Qty" and "Lines.Price" expand "Lines" only once.
                            if (expanded.Contains(parentName))
                                continue;
                            expanded.Add(parentName);

                            MemberInfo parentMember = ReflectUti.FindField(type, parentName, BindingFlags.Public | BindingFlags.Instance);
                            // A parent that is not found or lacks BindingExpandableAttribute is
                            // skipped, and so are all of its keys, since the name is already in
                            // expanded. No plain column is made for them either.
                            if ((parentMember != null ? ReflectUti.Attribute<BindingExpandableAttribute>(parentMember) : null) == null)
                                continue;

                            // The element type comes from the property named Item on the member's
                            // type; for a List<Line> that indexer returns Line.
                            Type childType = ReflectUti.FieldType(parentMember).GetProperty("Item").PropertyType;

                            // Pushing the parent makes the nested start read "prefix...Lines." and
                            // lets the nested columns read "Lines" through Peek.
                            prefixStack.Push(parentName);
                            // One nested pass per copy: with expandGrupsCount 3 the copies 0, 1
                            // and 2 are built, and each is named with its index plus one.
                            for (int i = 0; i < expandGrupsCount; i += 1)
                                AddColumns(childType, classStack, prefixStack, i);
                            // Pops the parent so the keys that follow in this call see the stack
                            // as it was before.
                            prefixStack.Pop();
                            continue;
                        }
                    }
                }

                DataDefinitionAttribute currentDataAttribute = vFieldsAttributes[name];
                MemberInfo memberFromAttribute = ReflectUti.FindField(type, realName, BindingFlags.Public | BindingFlags.Instance);
                // A key yields a column only if its attribute is a dummy or its relative name is a
                // public instance member of type. Dummies have no member, so their filter name
                // must come from the attribute name.
                if (currentDataAttribute.isDummy || memberFromAttribute != null)
                {
                    // Gestione colonne di tipo VARCHAR (string)
                    StringDefinitionAttribute cda = currentDataAttribute as StringDefinitionAttribute;
                    if (cda != null && cda.visible)
                    {
                        // Filter name: the attribute's name if set, otherwise the member name from
                        // ReflectUti.Name, otherwise empty for a dummy with no name.
                        string colCaption = cda.name ?? (memberFromAttribute != null ? ReflectUti.Name(memberFromAttribute, null, true, false) : string.Empty);

                        // Imposta Nome colonna nel filtro visto che è dummy
                        if (prefixStack.Count > 0 && !cda.noPrefixName)
                            colCaption = prefixStack.Peek() + "." + colCaption;

                        // Controllo da recuperare per impostazione colonna
                        if (vAccept.Count > 0 && !vAccept.Contains(colCaption) || vReject.Count > 0 && vReject.Contains(colCaption))
                            continue;

                        GridColumn colCorrente = CreateColumn(cda);
                        if (colCorrente == null)
                            continue;

                        colCorrente.FieldName = realName;
                        if (!Defs.IsNull(index))
                        {
                            // A copy binds to a numbered path: parent "Lines", field "Qty" and
                            // index 0 give FieldName "Lines1.Qty", and a caption "Qty" becomes
                            // "Qty1".
                            colCorrente.FieldName = string.Format("{0}{2}.{1}", prefixStack.Peek(), colCorrente.FieldName, index + 1);
                            colCorrente.Caption = colCorrente.Caption + (index + 1);
                        }
                        // Replaces the caption tooltip set by CreateColumn with the attribute's
                        // own tooltip text.
                        colCorrente.ToolTip = CultureUti.Delocalize(cda.tooltip, false, true, string.Empty);
                        RepositoryItem g = null;
                        // Nuovo per avere tutti i repos definiti all'interno della griglia
                        if (repositoryItems.ContainsKey(colCorrente.FieldName))
                        {
                            g = repositoryItems[colCorrente.FieldName];
                        }
                        else if (repositoryItems.ContainsKey(colCaption))
                        {
                            g = repositoryItems[colCaption];
                        }
                        // A saved editor of any kind is reused as it is. MaxLength is applied only
                        // when the editor is a text edit and maxLength is above zero.
                        RepositoryItem currentRepoItem = g ?? new RepositoryItemTextEdit();
                        if (cda.maxLength > 0)
                        {
                            RepositoryItemTextEdit textEdit = currentRepoItem as RepositoryItemTextEdit;
                            if (textEdit != null)
                            {
                                textEdit.MaxLength = cda.maxLength;
                            }
                        }
                        // A disabled field's editor cannot take focus, on top of the column being
                        // read-only.
                        currentRepoItem.AllowFocused = cda.enabled;
                        colCorrente.ColumnEdit = currentRepoItem;
                        colCorrente.Width = cda.columnSize;
                        colCorrente.Tag = cda;
                        colCorrente.Visible = true;
                        // Taken from the attribute, but renumbered later when the build runs
                        // through Init(GridControl).
                        colCorrente.VisibleIndex = cda.index;
                        gridView.Columns.Add(colCorrente);
                    }

                    // Gestione colonne di tipo LONG o DOUBLE (number,double)
                    NumberDefinitionAttribute numCda = currentDataAttribute as NumberDefinitionAttribute;
                    if (numCda != null && numCda.visible)
                    {
                        string colCaption = numCda.name ?? (memberFromAttribute != null ? ReflectUti.Name(memberFromAttribute, null, true, false) : string.Empty);

                        // Imposta Nome colonna nel filtro visto che è dummy
                        if (prefixStack.Count > 0 && !numCda.noPrefixName)
                            colCaption = prefixStack.Peek() + "." + colCaption;

                        // Controllo da recuperare per impostazione colonna
                        if (vAccept.Count > 0 && !vAccept.Contains(colCaption) || vReject.Count > 0 && vReject.Contains(colCaption))
                            continue;

                        GridColumn colCorrente = CreateColumn(numCda);
                        if (colCorrente == null)
                            continue;
                        colCorrente.FieldName = realName;

                        if (!Defs.IsNull(index))
                        {
                            colCorrente.FieldName = string.Format("{0}{2}.{1}", prefixStack.Peek(), colCorrente.FieldName, index + 1);
                            colCorrente.Caption = colCorrente.Caption + (index + 1);
                        }

                        colCorrente.ToolTip = CultureUti.Delocalize(numCda.tooltip, false, true, string.Empty);

                        // This field name gets no editor from this code, so the column keeps the
                        // grid's default editor for its data type. The view handlers color it and
                        // block editing.
                        if (colCorrente.FieldName != "Два3")
                        {
                            RepositoryItem g = null;
                            // Nuovo per avere tutti i repos definiti all'interno della griglia
                            if (repositoryItems.ContainsKey(colCorrente.FieldName))
                            {
                                g = repositoryItems[colCorrente.FieldName];
                            }
                            else if (repositoryItems.ContainsKey(colCaption))
                            {
                                g = repositoryItems[colCaption];
                            }
                            RepositoryItem currentRepoItem = g ?? new RepositoryItemSpinEdit();
                            RepositoryItemSpinEdit spinEdit = currentRepoItem as RepositoryItemSpinEdit;
                            if (spinEdit != null)
                            {
                                // The scale comes from vScale through the unit type when one is
                                // set, otherwise from the attribute's own scale; the min and max
                                // bounds are multiplied by it.
                                double scale = numCda.unitType != null ? MathUti.ScaleValue(numCda.unitType, vScale) : numCda.scale;
                                // MathUti.ScaleDecimals adjusts the attribute's decimals (0 when
                                // null) for the scale. If it yields 2, the increment is 0.01, the
                                // value is a float and the mask is "#,##0.00". If it yields 0, the
                                // increment is 1, the value is an integer and the mask is "#,##0".
                                int decimals = MathUti.ScaleDecimals(Defs.IsNull(numCda.decimals) ? 0 : numCda.decimals, scale, false);
                                spinEdit.Increment = (decimal)Math.Pow(10.0, -decimals);
                                spinEdit.IsFloatValue = decimals > 0;
                                if (!Defs.IsNull(numCda.min))
                                {
                                    // Bounds are in scaled units: min 5 with scale 1000 gives
                                    // MinValue 5000.
                                    spinEdit.MinValue = (decimal)(numCda.min * scale);
                                }

                                if (!Defs.IsNull(numCda.max))
                                {
                                    spinEdit.MaxValue = (decimal)(numCda.max * scale);
                                }

                                string mask = "#,##0";
                                if (decimals > 0)
                                {
                                    mask = mask + "." + new string('0', decimals);
                                }

                                // With target Field, the unit is shown next to the value:
                                // MyUti.UnitMask output follows the number mask after a space.
                                if (!string.IsNullOrEmpty(numCda.measureUnit) && numCda.unitTarget == ShowUnitTarget.Field)
                                {
                                    mask = mask + " " + MyUti.UnitMask(numCda);
                                }
                                spinEdit.Mask.EditMask = mask;
                                // The mask is used for display as well as for editing, so shown
                                // values keep the same thousands separators and decimals.
                                spinEdit.Mask.UseMaskAsDisplayFormat = true;
                            }
                            currentRepoItem.AllowFocused = numCda.enabled;
                            // The editor Tag keeps the backing member, which is null for dummy
                            // fields.
                            currentRepoItem.Tag = memberFromAttribute;
                            colCorrente.ColumnEdit = currentRepoItem;
                        }
                        colCorrente.Width = numCda.columnSize;
                        colCorrente.Tag = numCda;
                        colCorrente.Visible = true;
                        colCorrente.VisibleIndex = numCda.index;
                        gridView.Columns.Add(colCorrente);
                    }

                    // Gestione colonne di tipo SELECT (combo)
                    SelectDefinitionAttribute selCda = currentDataAttribute as SelectDefinitionAttribute;
                    if (selCda != null && selCda.visible)
                    {
                        string colCaption = selCda.name ?? (memberFromAttribute != null ? ReflectUti.Name(memberFromAttribute, null, true, false) : string.Empty);

                        // Imposta Nome colonna nel filtro visto che è dummy
                        if (prefixStack.Count > 0 && !selCda.noPrefixName)
                            colCaption = prefixStack.Peek() + "." + colCaption;
                        // Controllo da recuperare per impostazione colonna
                        if (vAccept.Count > 0 && !vAccept.Contains(colCaption) || vReject.Count > 0 && vReject.Contains(colCaption))
                            continue;

                        GridColumn colCorrente = CreateColumn(selCda);
                        if (colCorrente == null)
                            continue;
                        colCorrente.FieldName = realName;
                        if (!Defs.IsNull(index))
                        {
                            colCorrente.FieldName = string.Format("{0}{2}.{1}", prefixStack.Peek(), colCorrente.FieldName, index + 1);
                            colCorrente.Caption = colCorrente.Caption + (index + 1);
                        }
                        colCorrente.ToolTip = CultureUti.Delocalize(selCda.tooltip, false, true, string.Empty);
                        RepositoryItem h = null;
                        // Nuovo per avere tutti i repos definiti all'interno della griglia
                        if (repositoryItems.ContainsKey(colCorrente.FieldName))
                        {
                            h = repositoryItems[colCorrente.FieldName];
                        }
                        else if (repositoryItems.ContainsKey(colCaption))
                        {
                            h = repositoryItems[colCaption];
                        }
                        // A saved editor of another kind is kept; only image combo boxes get the
                        // dropdown settings and the item list below.
                        RepositoryItem i = h ?? new RepositoryItemImageComboBox();

                        i.EditValueChangedFiringMode = EditValueChangedFiringMode.Default;
                        RepositoryItemImageComboBox repoSelect = i as RepositoryItemImageComboBox;
                        // The text shown for an empty value comes from emptyString, so it matches
                        // the description of the empty item inserted by FillSelect.
                        i.NullText = CultureUti.Delocalize(selCda.emptyString, false, true, string.Empty);
                        i.AllowFocused = selCda.enabled;
                        i.Tag = memberFromAttribute;
                        // Each value change posts the editor value to the row at once, instead of
                        // waiting for the cell to lose focus.
                        i.EditValueChanged += new EventHandler(RepositoryItem_EditValueChanged);
                        if (repoSelect != null)
                        {
                            repoSelect.ShowDropDown = ShowDropDown.SingleClick;
                            repoSelect.TextEditStyle = TextEditStyles.Standard;
                            // Null input is allowed only when an empty text is defined, which is
                            // also when FillSelect adds a DBNull item.
                            repoSelect.AllowNullInput = string.IsNullOrEmpty(selCda.emptyString) ? DefaultBoolean.False : DefaultBoolean.True;
                            // Must come after the Tag assignment above, because FillSelect reads
                            // the member from the editor Tag.
                            FillSelect(selCda, repoSelect);
                        }

                        colCorrente.ColumnEdit = i;
                        colCorrente.Width = selCda.columnSize;
                        colCorrente.Tag = selCda;
                        colCorrente.Visible = true;
                        colCorrente.VisibleIndex = selCda.index;
                        gridView.Columns.Add(colCorrente);
                    }

                    // Gestione colonne di tipo CHECK (boolean)
                    CheckDefinitionAttribute chkCda = currentDataAttribute as CheckDefinitionAttribute;
                    if (chkCda != null && chkCda.visible)
                    {
                        string colCaption = chkCda.name ?? (memberFromAttribute != null ? ReflectUti.Name(memberFromAttribute, null, true, false) : string.Empty);

                        // Imposta Nome colonna nel filtro visto che è dummy
                        if (prefixStack.Count > 0 && !chkCda.noPrefixName)
                            colCaption = prefixStack.Peek() + "." + colCaption;

                        // Controllo da recuperare per impostazione colonna
                        if (vAccept.Count > 0 && !vAccept.Contains(colCaption) || vReject.Count > 0 && vReject.Contains(colCaption))
                            continue;

                        GridColumn colCorrente = CreateColumn(chkCda);
                        if (colCorrente == null)
                            continue;
                        colCorrente.FieldName = realName;
                        if (!Defs.IsNull(index))
                        {
                            colCorrente.FieldName = string.Format("{0}{2}.{1}", prefixStack.Peek(), colCorrente.FieldName, index + 1);
                            colCorrente.Caption = colCorrente.Caption + (index + 1);
                        }
                        colCorrente.ToolTip = CultureUti.Delocalize(chkCda.tooltip, false, true, string.Empty);
                        RepositoryItem k = null;
                        // Nuovo per avere tutti i repos definiti all'interno della griglia
                        if (repositoryItems.ContainsKey(colCorrente.FieldName))
                        {
                            k = repositoryItems[colCorrente.FieldName];
                        }
                        else if (repositoryItems.ContainsKey(colCaption))
                        {
                            k = repositoryItems[colCaption];
                        }
                        // A new check edit is created only when no saved editor matched the field
                        // name or the filter name.
                        RepositoryItem currentRepoItem = k ?? new RepositoryItemCheckEdit();

                        currentRepoItem.AllowFocused = chkCda.enabled;
                        colCorrente.ColumnEdit = currentRepoItem;
                        colCorrente.Width = chkCda.columnSize;
                        colCorrente.Tag = chkCda;
                        colCorrente.Visible = true;
                        colCorrente.VisibleIndex = chkCda.index;
                        gridView.Columns.Add(colCorrente);
                    }
                }
            }
        }

        /// <summary>
        /// Mette nella select tutti i valori.
        /// </summary>
        /// <param name="attributo"></param>
        /// <param name="selezione"></param>
        /// <remarks></remarks>
        private void FillSelect(SelectDefinitionAttribute attributo, RepositoryItemImageComboBox selezione)
        {
            // Editors without a member in Tag are left as they are. That includes dummy select
            // columns, whose Tag is null.
            MemberInfo member = selezione.Tag as MemberInfo;
            if (member == null)
                return;
            // The attribute passed in wins; otherwise it is read from the member itself.
            SelectDefinitionAttribute selectAttribute = attributo ?? ReflectUti.Attribute<SelectDefinitionAttribute>(member);
            OnPopulateSelectEvent handler = populateSelect ?? AutoFieldsControl.defaultPopulateSelectHandler;
            if (handler != null)
            {
                OnPopulateSelectArgs r = new OnPopulateSelectArgs();
                // selectName tells the handler which list to load into the editor it receives.
                r.name = selectAttribute.selectName;
                r.select = selezione;
                handler(this, r);
            }

            // The enum fallback runs only when no handler added items. It makes one item per enum
            // name, with the enum value and the text from ReflectUti.EnumToText, so an enum with
            // Red and Blue gives two items.
            if (selezione.Items.Count == 0)
            {
                if (ReflectUti.FieldType(member).IsEnum)
                {
                    selezione.Items.Clear();
                    string[] enumNames = Enum.GetNames(ReflectUti.FieldType(member));
                    int i = 0;
                    while (i < enumNames.Length)
                    {
                        string enumName = enumNames[i];
                        Enum curEnum = (Enum)Enum.Parse(ReflectUti.FieldType(member), enumName);
                        ImageComboBoxItem ici = new ImageComboBoxItem();
                        ici.Description = ReflectUti.EnumToText(curEnum);
                        ici.Value = curEnum;
                        selezione.Items.Add(ici);
                        i += 1;
                    }
                }
            }

            if (!string.IsNullOrEmpty(selectAttribute.emptyString))
            {
                ImageComboBoxItem emptyItem = new ImageComboBoxItem();
                emptyItem.Description = CultureUti.Delocalize(selectAttribute.emptyString, false, true, string.Empty);
                emptyItem.Value = DBNull.Value;
                // The empty item goes first with the value DBNull.Value, so choosing it sets the
                // cell to a database null.
                selezione.Items.Insert(0, emptyItem);
            }
        }

        /// <summary>
        /// Applica il ColumnAutoHeight, se applicato.
        /// </summary>
        /// <remarks></remarks>
        public void EnableColumnPanelAutoHeight()
        {
            // Sizes the header once now, then keeps it sized through the width, resize and sort
            // handlers.
            UpdateColumnPanelHeight();
            AttachColumnPanelEvents();
        }

        /// <summary>
        /// Cambia dimensione ColumnPanel
        /// </summary>
        /// <remarks></remarks>
        private void AttachColumnPanelEvents()
        {
            gridView.ColumnWidthChanged += new ColumnEventHandler(OnColumnWidthChanged);
            gridView.GridControl.Resize += new EventHandler(OnGridResize);
            gridView.EndSorting += new EventHandler(OnEndSorting);
        }

        private void OnEndSorting(object sender, EventArgs e)
        {
            // BeginInvoke queues the update, so it runs after the current event handling has
            // finished with the sort.
            gridView.GridControl.BeginInvoke(new MethodInvoker(UpdateColumnPanelHeight));
        }

        private void OnGridResize(object sender, EventArgs e)
        {
            UpdateColumnPanelHeight();
        }

        private void OnColumnWidthChanged(object sender, ColumnEventArgs e)
        {
            UpdateColumnPanelHeight();
        }

        private void UpdateColumnPanelHeight()
        {
            // ColumnPanelRowHeight becomes the tallest computed header: headers of 20, 34 and 20
            // pixels give 34. With no columns it is set to 0.
            GridViewInfo viewInfo = gridView.GetViewInfo() as GridViewInfo;
            int height = 0;
            int I = 0;
            while (I < gridView.Columns.Count)
            {
                height = Math.Max(CalcColumnHeaderHeight(viewInfo, gridView.Columns[I]), height);
                I += 1;
            }

            gridView.ColumnPanelRowHeight = height;
        }

        private int CalcColumnHeaderHeight(GridViewInfo viewInfo, GridColumn column)
        {
            // If the view has no layout info for the column, a temporary one is built. It gets a
            // glyph, a filter button when the view can show one, the header appearance and the
            // caption.
            GridColumnInfoArgs info = viewInfo.ColumnsInfo[column];
            if (info == null)
            {
                viewInfo.GInfo.AddGraphics(null);
                info = new GridColumnInfoArgs(viewInfo.GInfo.Cache, null);
                try
                {
                    info.InnerElements.Add(new DrawElementInfo(new GlyphElementPainter(), new GlyphElementInfoArgs(viewInfo.View.Images, 0, null), StringAlignment.Near));
                    if (viewInfo.View.CanShowFilterButton(null))
                    {
                        info.InnerElements.Add(viewInfo.Painter.ElementsPainter.FilterButton, new GridFilterButtonInfoArgs());
                    }
                    info.SetAppearance(viewInfo.PaintAppearance.HeaderPanel);
                    info.Caption = column.Caption;
                    // The caption wraps at the column width minus 20, so a 100-pixel column wraps
                    // its text at 80 pixels.
                    info.CaptionRect = new Rectangle(0, 0, column.Width - 20, 17);
                }
                finally
                {
                    // Releases the graphics in finally, so they are freed even when building the
                    // info throws.
                    viewInfo.GInfo.ReleaseGraphics();
                }
            }

            GraphicsInfo graphicsInfo = new GraphicsInfo();
            graphicsInfo.AddGraphics(null);
            // The info is pointed at a fresh graphics cache used only for this measurement.
            info.Cache = graphicsInfo.Cache;
            bool canDrawMore = true;
            Size captionSize = CalcCaptionTextSize(graphicsInfo.Cache, info, column.GetCaption());
            Size size = info.InnerElements.CalcMinSize(graphicsInfo.Graphics, ref canDrawMore);
            size.Height = Math.Max(size.Height, captionSize.Height);
            // The height is the larger of the inner elements and the caption, and the widths add
            // up because the elements sit beside the text.
            size.Width = size.Width + captionSize.Width;

            if (viewInfo.Painter != null)
            {
                // When a painter exists, it turns the content size into full header bounds, adding
                // the header's borders and padding.
                Rectangle rect = viewInfo.Painter.ElementsPainter.Column.CalcBoundsByClientRectangle(info, new Rectangle(Point.Empty, size));
                size = rect.Size;
            }

            graphicsInfo.ReleaseGraphics();
            return size.Height;
        }

        private Size CalcCaptionTextSize(GraphicsCache cache, HeaderObjectInfoArgs info, string caption)
        {
            var appearance = info.Appearance;
            Rectangle captionRect = info.CaptionRect;
            // The text is measured wrapped to the caption width. ToSize truncates and then one
            // pixel is added to each side, so 61.7 by 27.4 becomes 62 by 28.
            SizeF textSize = appearance.CalcTextSize(cache, caption, captionRect.Width);
            Size sizeText = textSize.ToSize();
            int addWidth = sizeText.Height;
            sizeText.Height = addWidth + 1;
            addWidth = sizeText.Width;
            sizeText.Width = addWidth + 1;
            return sizeText;
        }


        /// <summary>
        /// Disabilita il ColumnAutoHeight.
        /// </summary>
        /// <remarks></remarks>
        public void DisableColumnPanelAutoHeight()
        {
            // Stops the automatic resizing, but leaves the current ColumnPanelRowHeight as it is.
            DetachColumnPanelEvents();
        }

        private void DetachColumnPanelEvents()
        {
            // New delegates compare equal to the attached ones because they share target and
            // method, so the handlers from AttachColumnPanelEvents are removed.
            gridView.ColumnWidthChanged -= new ColumnEventHandler(OnColumnWidthChanged);
            gridView.GridControl.Resize -= new EventHandler(OnGridResize);
            gridView.EndSorting -= new EventHandler(OnEndSorting);
        }

        #region FocusedRowChanged

        public delegate void FocusedRowChangedHandler(object sender, FocusedRowChangedArgs e);

        public class FocusedRowChangedArgs : System.EventArgs
        {

            /// <summary>
            /// The object behind the focused row, as returned by the view's GetFocusedRow.
            /// </summary>
            public object row;
        }

        private FocusedRowChangedHandler focusedRowChanged;

        public event FocusedRowChangedHandler OnFocusedRowChangedHandler
        {
            add
            {
                focusedRowChanged = (FocusedRowChangedHandler)Delegate.Combine(focusedRowChanged, value);
            }

            remove
            {
                focusedRowChanged = (FocusedRowChangedHandler)Delegate.Remove(focusedRowChanged, value);
            }
        }

        #endregion

        #region "OnDefaultValue"

        public delegate void OnDefaultValueEvent(object sender, OnDefaultValueArgs e);

        public class OnDefaultValueArgs : System.EventArgs
        {

            public string name;
            public object value;
        }
        #endregion


        private void RepositoryItem_EditValueChanged(object sender, System.EventArgs e)
        {
            // Commits the active editor's value to the row of gridView, the view stored by the
            // last Init.
            gridView.PostEditor();
        }
    }
}
