/*
 * Shows chosen members of one or more selected objects as rows of a DevExpress property grid and
 * writes edits back to all of them. Reset clears rows, caches and highlights and lets OnInit
 * subscribers fill an OnInitArgs; Reset(args) copies its filters, objects and scale map and then
 * calls Populate. Each nested Field ties one MemberInfo to the selected objects and to an editor:
 * LoadValue merges the member's value across the objects into the editor and multiplies it by a
 * scale, and SaveValue clamps the value, divides it by the same scale and sets the member on each
 * object. Editor events record an active control and a change time, and the key, leave, combo and
 * timer paths then commit through SaveData, whose RaiseChange notifies receivers and subscribers.
 * The shared ignoreEvents flag is raised around programmatic editor writes, so loading a value is
 * not taken for a user edit.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraEditors;

namespace TeltaZo.Controls
{
    public partial class AutoPropertiesControl : PropertyGridControl, ISupportInitialize
    {
        #region Private Fields
        private static string defaultPrefix;
        private static BindingFlags bindingFlags;
        /// <summary>
        /// Built once in the static constructor and shared by all instances. Its first two
        /// arguments are null, and the rest are settings read from ActivityResolver.
        /// </summary>
        private static readonly AutoFieldsControl.ClassDefinitionAttribute defaultClassDefinition;
        private static Bitmap listIcon;
        /// <summary>
        /// Fields of the current build. SaveData reloads each entry after a commit so that other
        /// rows catch up, OnCustomPropertyDescriptors turns each entry into a grid descriptor, and
        /// Reset hands the list to TreeNodeInfo when clearing.
        /// </summary>
        private List<Field> fieldList = new List<Field>();
        /// <summary>
        /// Scale map keyed by a field's scaleKey. It is passed to the LoadValue and SaveValue calls
        /// in this control, and Renew and OnResize reuse it when no new map is given.
        /// </summary>
        private Dictionary<object, double> currentScale;
        private Dictionary<string, AutoFieldsControl.DataDefinitionAttribute> vFields;
        private Dictionary<string, AutoFieldsControl.ClassDefinitionAttribute> vClasses;
        private List<string> vAttributeKeys;
        /// <summary>
        /// Internal so that Field can raise it on its owner while writing editors. The editor
        /// handlers, SaveData and RaiseChange return at once while it is set, so programmatic
        /// writes are not treated as edits and do not re-enter a commit.
        /// </summary>
        internal bool ignoreEvents;
        private HashSet<string> vAccept;
        private HashSet<string> vReject;
        private string prefix;
        private bool ignoreClassName;
        private Dictionary<string, Field> unboundFields = new Dictionary<string, Field>();
        /// <summary>
        /// Editor rows by field name. AddFieldRow fills it, and FieldEnable and FieldShow read it.
        /// Reset hands it to ContextDesigner together with the other caches, so lookups reach only
        /// rows of the current build.
        /// </summary>
        private Dictionary<string, EditorRow> fieldRows = new Dictionary<string, EditorRow>();
        /// <summary>
        /// Selected objects that were asked to highlight the focused field. ClearHighlights walks
        /// this list before each new focus, on Reset and when the handle is destroyed.
        /// </summary>
        private List<ICanHighlightField> highlighted = new List<ICanHighlightField>();
        private static int defaultModifiedTime;
        /// <summary>
        /// Per-control value behind minModifiedTime. The constructor seeds it from GroupFactory
        /// rather than from the static defaultModifiedTime.
        /// </summary>
        private int modifiedTime;
        private bool delayInitValue;
        /// <summary>
        /// Backing list for selectedObjects. The property returns this list itself, so callers see
        /// later changes and can also make them.
        /// </summary>
        private List<object> objs = new List<object>();
        private Type objectType;
        /// <summary>
        /// Created on the first edit in OnEditorValueChanging, with OnChangeTimerTick attached as
        /// its tick handler. Before any edit it is null.
        /// </summary>
        private System.Windows.Forms.Timer changeTimer;
        /// <summary>
        /// Time of the most recent value change. OnEditorValueChanging writes it and
        /// OnChangeTimerTick reads it, both under lock (this).
        /// </summary>
        private DateTime lastChange;
        /// <summary>
        /// Editor whose value waits to be committed. The value-changing and combo handlers set it,
        /// the key and leave handlers compare against it, and SaveData clears it after a commit.
        /// </summary>
        private Control activeControl;
        private OnInitEvent onInit;
        private EventHandler onChange;
        /// <summary>
        /// Public, and also the backing store for OnChangeField, so code can assign it directly.
        /// RaiseChange invokes whatever it holds.
        /// </summary>
        public AutoFieldsControl.OnChangeFieldEvent _onChangeField;
        private AutoFieldsControl.OnPopulateSelectEvent onPopulateSelect;
        private OnDefaultValueEvent onDefaultValue;
        private OnVisibleEvent onVisible;
        private OnCustomClickEvent onCustomClick;
        #endregion

        #region Constructors
        /// <summary>
        /// Wires the grid to this control in two stages. The early return below separates the first
        /// setup calls from the part that sets sorting and attaches the event handlers.
        /// </summary>
        public AutoPropertiesControl()
        {
            modifiedTime = BaseLibNet2020.GroupFactory.SortBookmark();

            BaseLibNet2020.WindowDictionary.SortBookmark(this, BaseLibNet2020.ActivityResolver.GetInt32(10432) != 0);
            BaseLibNet2020.SymbolFactory.SortBookmark(BaseLibNet2020.ContextSerializer.SortBookmark(this), BaseLibNet2020.ActivityResolver.GetInt32(10436) != 0);
            // When SolutionInvoker reports true, the constructor stops here. The sort mode is then
            // not set, and OnCustomPropertyDescriptors and OnFocusedRowChanged are not attached.
            // OnLoaded and EndInit make the same check and also stop early.
            if (BaseLibNet2020.SolutionInvoker.SortBookmark())
            {
                return;
            }

            BaseLibNet2020.RegistryService.SortBookmark(BaseLibNet2020.RegistryType.SortBookmark(this), BaseLibNet2020.ActivityResolver.GetInt32(10440));
            BaseLibNet2020.DomainSet.SortBookmark(BaseLibNet2020.RegistryType.SortBookmark(this), BaseLibNet2020.ActivityResolver.GetInt32(10444) != 0);
            BaseLibNet2020.AssemblyEventArgs.SortBookmark(BaseLibNet2020.ContextSerializer.SortBookmark(this), (PropertySort)BaseLibNet2020.ActivityResolver.GetInt32(10448));
            // The descriptor handler makes the grid list the Field descriptors, and the focus
            // handler drives highlighting on the selected objects.
            BaseLibNet2020.ConditionResolver.SortBookmark(this, new CustomPropertyDescriptorsEventHandler(OnCustomPropertyDescriptors));
            BaseLibNet2020.ProjectTable.SortBookmark(this, new FocusedRowChangedEventHandler(OnFocusedRowChanged));
        }

        /// <summary>
        /// Runs once per type, before first use. defaultModifiedTime is seeded here and can later
        /// be replaced through DefaultModifiedTime, which changes the value for all instances.
        /// </summary>
        static AutoPropertiesControl()
        {
            defaultClassDefinition = BaseLibNet2020.ResourceInfo.SortBookmark(null, null, BaseLibNet2020.ActivityResolver.GetInt32(10452), BaseLibNet2020.ActivityResolver.GetInt32(10456) != 0, BaseLibNet2020.ActivityResolver.GetInt32(10460), BaseLibNet2020.ActivityResolver.GetInt32(10464) != 0, BaseLibNet2020.ActivityResolver.GetInt32(10468) != 0, BaseLibNet2020.ActivityResolver.GetInt32(10472) != 0, BaseLibNet2020.ActivityResolver.GetInt32(10476) != 0, BaseLibNet2020.ActivityResolver.GetInt32(10480));
            defaultModifiedTime = BaseLibNet2020.ActivityResolver.GetInt32(10484);
        }
        #endregion

        /// <summary>
        /// Highlights are cleared when the handle is destroyed, so highlighted objects do not keep
        /// a highlight from a control that is gone.
        /// </summary>
        protected override void DestroyHandle()
        {
            BaseLibNet2020.ActionSet.SortBookmark(this);
            ClearHighlights();
        }

        /// <summary>
        /// Calls DiskService on each object in highlighted with the DialogStream value, where
        /// OnFocusedRowChanged passes a field name, and then hands the list to OptionsStack. It
        /// runs before each new highlight, on Reset and on handle destruction.
        /// </summary>
        void ClearHighlights()
        {
            foreach (ICanHighlightField item in highlighted)
            {
                BaseLibNet2020.DiskService.SortBookmark(item, BaseLibNet2020.DialogStream.nextColor);
            }

            BaseLibNet2020.OptionsStack.SortBookmark(highlighted);
        }

        /// <summary>
        /// EditorTable runs in every case. The property sort from ActivityResolver is applied only
        /// when the SolutionInvoker check is false, which matches the split in the constructor.
        /// </summary>
        protected override void OnLoaded()
        {
            BaseLibNet2020.EditorTable.SortBookmark(this);
            if (BaseLibNet2020.SolutionInvoker.SortBookmark())
            {
                return;
            }

            BaseLibNet2020.AssemblyEventArgs.SortBookmark(BaseLibNet2020.ContextSerializer.SortBookmark(this), (PropertySort)BaseLibNet2020.ActivityResolver.GetInt32(9128));
        }

        #region Public Static Properties
        /// <summary>
        /// Static, so setting it changes the value for every control in the process, not just one.
        /// </summary>
        public static int DefaultModifiedTime
        {
            get
            {
                return defaultModifiedTime;
            }

            set
            {
                defaultModifiedTime = value;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Per-instance counterpart of DefaultModifiedTime. Setting one does not change the other.
        /// </summary>
        public int minModifiedTime
        {
            get
            {
                return modifiedTime;
            }

            set
            {
                modifiedTime = value;
            }
        }
        #endregion

        /// <summary>
        /// Empty here, so an override is optional and nothing depends on calling the base.
        /// </summary>
        protected virtual void AfterOnInit(OnInitArgs args)
        {
        }

        /// <summary>
        /// Clears rows, highlights and all field caches before asking OnInit subscribers for new
        /// settings. With no subscriber, the control is left empty.
        /// </summary>
        public void Reset()
        {
            // The same commit call that the key, leave, timer and combo handlers make, so a
            // pending editor value is saved before rows and caches are cleared.
            BaseLibNet2020.PartitionToken.SortBookmark(this);
            ClearHighlights();
            BaseLibNet2020.RegistrySite.SortBookmark(this, BaseLibNet2020.TreeNodeTable.SortBookmark());
            BaseLibNet2020.XmlFileEditor.SortBookmark(BaseLibNet2020.ProcessToken.SortBookmark(this));
            BaseLibNet2020.TreeNodeInfo.SortBookmark(fieldList);
            BaseLibNet2020.BuilderAttribute.SortBookmark(unboundFields);
            BaseLibNet2020.ContextDesigner.SortBookmark(fieldRows);

            if (onInit == null)
            {
                return;
            }

            // The same args object passes through the OnInit subscribers and then on to
            // ContextInvoker and PluginFactory. Those later steps see whatever the subscribers
            // wrote into it.
            OnInitArgs args = BaseLibNet2020.ProjectHelper.SortBookmark();
            BaseLibNet2020.StubProvider.SortBookmark(onInit, this, args);
            BaseLibNet2020.ContextInvoker.SortBookmark(this, args);
            BaseLibNet2020.PluginFactory.SortBookmark(this, args);
        }

        /// <summary>
        /// Copies the filter settings from args and binds either the single object or the object
        /// list. obj takes precedence when both are set. The rows are then rebuilt with the given
        /// scale.
        /// </summary>
        public void Reset(OnInitArgs args)
        {
            BaseLibNet2020.XmlFileEditor.SortBookmark(BaseLibNet2020.ProcessToken.SortBookmark(this));
            BaseLibNet2020.RegistrySite.SortBookmark(this, BaseLibNet2020.TreeNodeTable.SortBookmark());
            // Each setting is replaced as it is. A null in args becomes null here, not an empty
            // set or list.
            vFields = args.vFields;
            vClasses = args.vClasses;
            vAttributeKeys = args.vAttributeKeys;
            vAccept = args.vAccept;
            vReject = args.vReject;
            prefix = args.prefix;
            ignoreClassName = args.ignoreClassName;
            if (args.obj != null)
            {
                BaseLibNet2020.DatabaseTable.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this), args.obj);
            }
            else if (args.objs != null)
            {
                BaseLibNet2020.CommandTable.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this), args.objs);
            }

            // args.vScale is passed unchanged. Unlike in Renew, a null scale here is not replaced
            // by currentScale.
            Populate(args.vScale);
        }

        /// <summary>
        ///  تجديد البيانات والقيم
        /// </summary>
        /// <param name="vScale"> خريطة مقياس القيم حسب كائن لضربها في القيمة عند العرض أو القسمة عند الحفظ</param>
        public void Renew(Dictionary<object, double> vScale = null)
        {
            // Skips rebuilding when nothing is selected or when the selection count exceeds the
            // limit. Without an explicit scale, the last scale used is kept.
            if (BaseLibNet2020.ComponentList.SortBookmark(this) == null || BaseLibNet2020.SelectionSite.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this)) > BaseLibNet2020.ActivityResolver.GetInt32(9132))
            {
                return;
            }

            Populate(vScale ?? currentScale);
        }

        public override void BeginInit()
        {
        }

        public override void EndInit()
        {
            // The SolutionInvoker check is the one the constructor and OnLoaded use. The PathTable
            // check adds a condition on this instance, and DiskDesigner runs only when both checks
            // are false.
            if (BaseLibNet2020.SolutionInvoker.SortBookmark() || BaseLibNet2020.PathTable.SortBookmark(this))
            {
                return;
            }

            BaseLibNet2020.DiskDesigner.SortBookmark(this);
        }

        [DefaultValue(false)]
        public bool delayInit
        {
            get
            {
                return delayInitValue;
            }

            set
            {
                delayInitValue = value;
            }
        }

        /// <summary>
        /// A click inside a list item's icon deletes that item, but only when the item agrees to
        /// the deletion. The field is then reloaded, the item's row removed, and the remaining
        /// group captions refreshed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // ComponentTree runs for every click, before any hit testing, so a click outside a
            // list icon gets only that call.
            BaseLibNet2020.ComponentTree.SortBookmark(this, e);
            VGridHitInfo hitInfo = BaseLibNet2020.LineScope.SortBookmark(this, BaseLibNet2020.TreeNodeStream.SortBookmark(e));
            if (hitInfo.Row != null)
            {
                BaseRow row = hitInfo.Row;
                ListItemCategoryRow categoryRow = row as ListItemCategoryRow;
                if (categoryRow != null)
                {
                    // iconBounds is the rectangle stored during the last custom draw of this row.
                    // A row that has not been drawn yet still holds the default empty rectangle.
                    if (BaseLibNet2020.ReferenceLayout.SortBookmark(ref categoryRow.iconBounds, BaseLibNet2020.TreeNodeStream.SortBookmark(e)))
                    {
                        if (!BaseLibNet2020.FunctionLayout.SortBookmark(categoryRow.item))
                        {
                            return;
                        }

                        // AddFieldRow places each list group's category row under its field's
                        // editor row, so the owning Field is reached through the parent of the
                        // clicked row.
                        Field field = BaseLibNet2020.Domain.SortBookmark(BaseLibNet2020.PageSet.SortBookmark(categoryRow)) as Field;
                        // The field is reloaded with the current scale before the clicked row is
                        // removed from its parent's rows.
                        field.LoadValue(currentScale, BaseLibNet2020.ActivityResolver.GetInt32(9136) != 0);
                        BaseLibNet2020.CommandContext.SortBookmark(BaseLibNet2020.PackageFactory.SortBookmark(BaseLibNet2020.PageSet.SortBookmark(categoryRow)), categoryRow);
                        // Only the group whose row was clicked is removed. The loop below renames
                        // the groups that remain.
                        bool removed = BaseLibNet2020.IconResolver.SortBookmark(field.listGroups, BaseLibNet2020.WindowSet.SortBookmark(field.listGroups, new Predicate<ListItemGroup>(group => group.row == categoryRow)));
                        foreach (ListItemGroup group in field.listGroups)
                        {
                            BaseLibNet2020.StreamList.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(group.row), BaseLibNet2020.VectorResolver.SortBookmark(group.item));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only list item rows are custom drawn. The icon is placed at the right of the header and
        /// scaled to the row height, and its bounds are stored for hit testing in OnMouseDown.
        /// </summary>
        protected override void RaiseCustomDrawRowHeaderCell(CustomDrawRowHeaderCellEventArgs e)
        {
            ListItemCategoryRow categoryRow = BaseLibNet2020.ConnectionSettings.SortBookmark(e) as ListItemCategoryRow;
            if (categoryRow == null)
            {
                BaseLibNet2020.ReferenceContext.SortBookmark(this, e);
                return;
            }

            // The icon bitmap is static and loaded once, then shared by all instances.
            if (listIcon == null)
            {
                listIcon = BaseLibNet2020.MenuItemDictionary.SortBookmark(BaseLibNet2020.EmulatorFactory.GetString(7620));
            }

            // The height comes from the size of the cell bounds. The icon's left edge sits a
            // fraction of that height in from the cell's right edge, with the fraction read from
            // ActivityResolver. The text rectangle starts at the cell's location, with width iconX
            // and the row height.
            int height, iconX;
            Rectangle textBounds = default(Rectangle);
            Rectangle bounds = BaseLibNet2020.DriveSerializer.SortBookmark(e);
            Size size = BaseLibNet2020.PluginScope.SortBookmark(ref bounds);
            height = BaseLibNet2020.EditorToken.SortBookmark(ref size);
            bounds = BaseLibNet2020.DriveSerializer.SortBookmark(e);
            iconX = BaseLibNet2020.DockingPaneResolver.SortBookmark(ref bounds) - (int)(BaseLibNet2020.ActivityResolver.GetDouble(9140) * height);
            bounds = BaseLibNet2020.DriveSerializer.SortBookmark(e);
            BaseLibNet2020.TemplateAttribute.SortBookmark(ref textBounds, BaseLibNet2020.IconInvoker.SortBookmark(ref bounds), new Size(iconX, height));

            int iconLeft = iconX + BaseLibNet2020.ActivityResolver.GetInt32(9148);
            bounds = BaseLibNet2020.DriveSerializer.SortBookmark(e);
            // Recomputed on every draw, so after a resize or scroll the area tested in OnMouseDown
            // moves with the icon. Its top and size are the cell's top and the row height,
            // adjusted by values read from ActivityResolver.
            categoryRow.iconBounds = new Rectangle(iconLeft, BaseLibNet2020.ConfigDesigner.SortBookmark(ref bounds) + BaseLibNet2020.ActivityResolver.GetInt32(9152), height - BaseLibNet2020.ActivityResolver.GetInt32(9156), height - BaseLibNet2020.ActivityResolver.GetInt32(9160));

            // A font is built from the appearance font and a style value on each draw. The using
            // block disposes it once the caption is drawn.
            using (Font font = BaseLibNet2020.WindowManager.SortBookmark(BaseLibNet2020.MenuEventArgs.SortBookmark(BaseLibNet2020.SelectionHelper.SortBookmark(e)), (FontStyle)BaseLibNet2020.ActivityResolver.GetInt32(9164)))
            {
                BaseLibNet2020.ProjectEditor.SortBookmark(BaseLibNet2020.ProjectList.SortBookmark(e), BaseLibNet2020.ToolbarProvider.SortBookmark(e), font, BaseLibNet2020.SolutionStack.SortBookmark(BaseLibNet2020.SelectionHelper.SortBookmark(e), BaseLibNet2020.ProjectList.SortBookmark(e)), textBounds, BaseLibNet2020.AddinQueue.SortBookmark(BaseLibNet2020.SelectionHelper.SortBookmark(e)));
            }

            // The icon is drawn into iconBounds itself, so the area tested in OnMouseDown is the
            // area painted.
            BaseLibNet2020.PathInvoker.SortBookmark(BaseLibNet2020.ProjectList.SortBookmark(e), listIcon, categoryRow.iconBounds);
            BaseLibNet2020.DomainContext.SortBookmark(e, BaseLibNet2020.ActivityResolver.GetInt32(9168) != 0);
        }

        /// <summary>
        /// Returns the objs list itself, not a copy. Only this class can replace the list.
        /// </summary>
        public List<object> selectedObjects
        {
            get { return objs; }
            private set { objs = value; }
        }

        /// <summary>
        /// Every resize rebuilds all rows with the current scale, unless the check above returns
        /// early.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            BaseLibNet2020.ActionTable.SortBookmark(this, e);

            if (BaseLibNet2020.GroupInfo.SortBookmark(this))
            {
                return;
            }

            // Passing currentScale keeps the scaling in effect, so a resize does not show values
            // unscaled.
            Populate(currentScale);
        }

        #region Private Methods
        /// <summary>
        /// Adds the field's row and then, recursively, the rows of its list groups and its nested
        /// group. Rows are indexed by field name, so FieldEnable and FieldShow can find them.
        /// </summary>
        void AddFieldRow(VGridRows rows, Field field)
        {
            // The row name is built from the member in fi and a fixed string. CreateDescriptor
            // passes the same pair, so a row and its descriptor share one name.
            EditorRow row = BaseLibNet2020.ActivityService.SortBookmark(BaseLibNet2020.CommandEditor.SortBookmark(BaseLibNet2020.BuilderList.SortBookmark(field.fi), BaseLibNet2020.EmulatorFactory.GetString(8398)));
            // The row takes its editor, caption, read-only state, enabled state and visibility
            // from the Field. FieldEnable and FieldShow later change the enabled state and
            // visibility on both the Field and this row.
            BaseLibNet2020.GroupHelper.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(row), BaseLibNet2020.QueueCollection.ClosePlugin(field.editor));
            BaseLibNet2020.StreamList.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(row), field.caption);
            BaseLibNet2020.ConnectionProvider.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(row), new bool?(field.readOnly));
            BaseLibNet2020.WindowInfo.SortBookmark(row, field.enabled);
            BaseLibNet2020.DeploymentType.SortBookmark(row, BaseLibNet2020.PaneToken.SortBookmark(field.editor));
            BaseLibNet2020.DeploymentService.SortBookmark(row, BaseLibNet2020.ActivityResolver.GetInt32(9216) != 0);
            BaseLibNet2020.SelectionConverter.SortBookmark(row, field.visible);
            // Stored before any nesting, because the group branch below adds its sub-headers and
            // children under field.row.
            field.row = row;

            BaseLibNet2020.ProcessOptions.SortBookmark(fieldRows, field.name, row);
            BaseLibNet2020.PageStack.SortBookmark(rows, row);

            // Each list group gets a category row under this field's row, and its child fields
            // recurse into AddFieldRow. List items that contain lists therefore nest to any depth.
            if (field.listGroups != null)
            {
                foreach (ListItemGroup group in field.listGroups)
                {
                    CategoryRow groupRow = group.CreateRow();
                    BaseLibNet2020.BuilderEventArgs.SortBookmark(BaseLibNet2020.ActionQueue.SortBookmark(groupRow), BaseLibNet2020.ActivityResolver.GetInt32(9220) != 0);
                    BaseLibNet2020.DeploymentService.SortBookmark(groupRow, BaseLibNet2020.ActivityResolver.GetInt32(9224) != 0);
                    BaseLibNet2020.PageStack.SortBookmark(BaseLibNet2020.PackageFactory.SortBookmark(row), groupRow);
                    foreach (Field child in group.fields)
                    {
                        AddFieldRow(BaseLibNet2020.PackageFactory.SortBookmark(groupRow), child);
                    }
                }
            }

            if (field.group != null)
            {
                // Nested fields are added only when the group holds more fields than a threshold
                // read from ActivityResolver.
                if (BaseLibNet2020.DirectorySet.SortBookmark(field.group.fields) > BaseLibNet2020.ActivityResolver.GetInt32(9228))
                {
                    // Label sub-headers are inserted only when the children span more than one
                    // distinct group label. Sorting by label, then by order, keeps each label's
                    // fields together.
                    int count = field.group.fields.Select(item => item.definition.groupLabel).Distinct().Count();
                    string lastGroupName = string.Empty;

                    // Null labels sort first under OrderBy and become an empty group name, the
                    // value lastGroupName starts with, so unlabeled fields come before the first
                    // sub-header. Example: labels null, "B" and "A" are visited in the order null,
                    // "A", "B", and headers go before the "A" and "B" fields.
                    foreach (Field item in field.group.fields.OrderBy(item => item.definition.groupLabel).ThenBy(item => item.definition.order))
                    {
                        string label = item.definition.groupLabel;
                        // The caption and the comparison both use the label as returned by
                        // ClientSerializer, not the raw label.
                        string groupName = (label == null ? null : BaseLibNet2020.ClientSerializer.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(9232) != 0)) ?? string.Empty;
                        if (BaseLibNet2020.EmulatorToken.SortBookmark(lastGroupName, groupName) && count > BaseLibNet2020.ActivityResolver.GetInt32(9236))
                        {
                            lastGroupName = groupName;
                            // The sub-header is a category row with only a caption, added to the
                            // field row's children. The fields that follow are added beside it in
                            // the same collection, not inside it.
                            BaseLibNet2020.PageStack.SortBookmark(BaseLibNet2020.PackageFactory.SortBookmark(field.row), BaseLibNet2020.EmulatorProvider.SortBookmark(groupName));
                        }

                        AddFieldRow(BaseLibNet2020.PackageFactory.SortBookmark(field.row), item);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the list-group part of AddFieldRow, except that the category row goes
        /// straight into the given rows instead of under a field row. A null group adds nothing.
        /// </summary>
        void AddListItemRows(VGridRows rows, ListItemGroup group)
        {
            if (group == null)
            {
                return;
            }

            CategoryRow groupRow = group.CreateRow();
            BaseLibNet2020.BuilderEventArgs.SortBookmark(BaseLibNet2020.ActionQueue.SortBookmark(groupRow), BaseLibNet2020.ActivityResolver.GetInt32(9240) != 0);
            BaseLibNet2020.DeploymentService.SortBookmark(groupRow, BaseLibNet2020.ActivityResolver.GetInt32(9244) != 0);
            BaseLibNet2020.PageStack.SortBookmark(rows, groupRow);

            foreach (Field child in group.fields)
            {
                AddFieldRow(BaseLibNet2020.PackageFactory.SortBookmark(groupRow), child);
            }
        }

        /// <summary>
        /// An empty group adds no rows. A group with a title gets a category row, and its fields
        /// are placed under it.
        /// </summary>
        void AddGroupRows(Control.ControlCollection controls, FieldGroup group, bool visible)
        {
            if (BaseLibNet2020.DirectorySet.SortBookmark(group.fields) == 0)
            {
                return;
            }

            VGridRows rows = BaseLibNet2020.ProcessToken.SortBookmark(this);
            // When ToolboxList is true for the title, no category row is made and the fields go
            // into the grid's top-level rows without a header.
            if (!BaseLibNet2020.ToolboxList.SortBookmark(group.title))
            {
                CategoryRow categoryRow = BaseLibNet2020.EmulatorProvider.SortBookmark(group.title);
                BaseLibNet2020.BuilderEventArgs.SortBookmark(BaseLibNet2020.ActionQueue.SortBookmark(categoryRow), BaseLibNet2020.ActivityResolver.GetInt32(9248) != 0);
                BaseLibNet2020.DeploymentService.SortBookmark(categoryRow, BaseLibNet2020.ActivityResolver.GetInt32(9252) != 0);
                BaseLibNet2020.PageStack.SortBookmark(rows, categoryRow);
                rows = BaseLibNet2020.PackageFactory.SortBookmark(categoryRow);
            }

            foreach (Field field in group.fields)
            {
                AddFieldRow(rows, field);
            }
        }

        /// <summary>
        /// Returns null when the definition has no label. A measure unit is appended only for the
        /// matching unit target.
        /// </summary>
        string GetLabel(AutoFieldsControl.DataDefinitionAttribute definition)
        {
            if (BaseLibNet2020.ToolboxList.SortBookmark(definition.label))
            {
                return null;
            }

            string result = BaseLibNet2020.NodeSettings.Delocalize(definition.label, BaseLibNet2020.ActivityResolver.GetInt32(9256) != 0, BaseLibNet2020.ActivityResolver.GetInt32(9260) != 0, BaseLibNet2020.DialogStream.nextColor);
            AutoFieldsControl.NumberDefinitionAttribute number = definition as AutoFieldsControl.NumberDefinitionAttribute;
            if (number != null)
            {
                if (!BaseLibNet2020.ToolboxList.SortBookmark(number.measureUnit) && (int)number.unitTarget == BaseLibNet2020.ActivityResolver.GetInt32(9264))
                {
                    // ContextSite joins four parts: the label, a fixed string, the unit and
                    // another fixed string.
                    result = BaseLibNet2020.ContextSite.SortBookmark(result, BaseLibNet2020.EmulatorFactory.GetString(2188), number.measureUnit, BaseLibNet2020.EmulatorFactory.GetString(1516));
                }
            }

            return result;
        }

        /// <summary>
        /// Default values come only from the OnDefaultValue subscribers. Without one, or without a
        /// named field, the editor's value is left as it is.
        /// </summary>
        void OnEditorDefaultValue(object sender, EditDefault.DefaultValueArgs e)
        {
            if (onDefaultValue == null)
            {
                return;
            }

            // The sender must resolve to an EditDefault. Any other editor leaves the default
            // untouched.
            EditDefault edit = BaseLibNet2020.PackageStream.SortBookmark(sender);
            if (edit == null)
            {
                return;
            }

            // The Field comes from the editor's own tag object, not from the focused grid row.
            Field field = BaseLibNet2020.PaneToken.SortBookmark(edit) as Field;
            if (field == null || BaseLibNet2020.ToolboxList.SortBookmark(field.name))
            {
                return;
            }

            OnDefaultValueArgs args = BaseLibNet2020.DriveQueue.SortBookmark();
            args.name = field.name;
            BaseLibNet2020.NodeInvoker.SortBookmark(onDefaultValue, this, args);

            // Whatever the subscribers left in args.value replaces the editor's default, even
            // null.
            e.value = args.value;
        }

        /// <summary>
        /// Only the key checked below commits the edit, and only for the editor currently being
        /// edited.
        /// </summary>
        void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            Control control = BaseLibNet2020.ProcessList.SortBookmark(sender);
            if (control == null)
            {
                return;
            }

            if ((int)BaseLibNet2020.WindowEventArgs.SortBookmark(e) == BaseLibNet2020.ActivityResolver.GetInt32(10340))
            {
                // lock (this) is the same monitor that SaveData, the tick and the leave handler
                // take, so a commit from a key cannot interleave with one from the timer.
                lock (this)
                {
                    if (control == activeControl)
                    {
                        BaseLibNet2020.PartitionToken.SortBookmark(this);
                    }
                }
            }
        }

        /// <summary>
        /// Acts on one key code only, and only when the combo's setting read through ConditionToken
        /// is DefaultBoolean.True. The combo's value is then replaced by the ResourceSet value, the
        /// same value LoadValue uses when there is no common value.
        /// </summary>
        void OnComboKeyDown(object sender, KeyEventArgs e)
        {
            ImageComboBoxEdit combo = BaseLibNet2020.SymbolContext.SortBookmark(sender);
            if (combo == null)
            {
                return;
            }

            if ((int)BaseLibNet2020.WindowEventArgs.SortBookmark(e) == BaseLibNet2020.ActivityResolver.GetInt32(10348))
            {
                if (BaseLibNet2020.PcitureTree.SortBookmark(BaseLibNet2020.ConditionToken.ClosePlugin(combo)) == DefaultBoolean.True)
                {
                    BaseLibNet2020.PaneInfo.SortBookmark(combo, BaseLibNet2020.ResourceSet.nextColor);
                }
            }
        }

        /// <summary>
        /// Each keystroke records the time of the last change and starts the shared timer. The
        /// value is saved later from the tick, not on every change.
        /// </summary>
        void OnEditorValueChanging(object sender, ChangingEventArgs e)
        {
            if (ignoreEvents)
            {
                return;
            }

            Control control = BaseLibNet2020.ProcessList.SortBookmark(sender);
            if (control == null)
            {
                return;
            }

            BaseRow focusedRow = BaseLibNet2020.FileFactory.SortBookmark(this);
            try
            {
                // ignoreEvents is raised while the editor value is pushed back, so this handler
                // does not re-enter itself. It is reset in finally.
                ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(10352) != 0;
                // The Field is taken from the focused grid row's tag when there is one, and
                // otherwise from the tag of the control that raised the event.
                BaseRow row = BaseLibNet2020.FileFactory.SortBookmark(this);
                object tag = row == null ? null : BaseLibNet2020.Domain.ClosePlugin(row);
                if (tag == null)
                {
                    tag = BaseLibNet2020.PaneToken.SortBookmark(control);
                }

                Field field = tag as Field;
                if (field != null)
                {
                    // activeControl becomes the field's editor rather than the sender. The value
                    // carried by the event is pushed into that editor, so the later commit reads
                    // what was typed.
                    activeControl = field.editor;
                    BaseLibNet2020.PaneInfo.SortBookmark(field.editor, BaseLibNet2020.StreamSite.SortBookmark(e));
                }

                lock (this)
                {
                    lastChange = BaseLibNet2020.BuilderService.SortBookmark();
                    // The timer is created lazily, only once per control, and its tick handler is
                    // attached only at creation, so repeated edits do not stack handlers.
                    if (changeTimer == null)
                    {
                        System.Windows.Forms.Timer timer = BaseLibNet2020.RegistrySerializer.SortBookmark();
                        BaseLibNet2020.ActivityScope.SortBookmark(timer, BaseLibNet2020.ActivityResolver.GetInt32(10360));
                        changeTimer = timer;
                        BaseLibNet2020.PackageManager.SortBookmark(changeTimer, new EventHandler(OnChangeTimerTick));
                    }

                    // The ControlService test keeps the timer from being switched again while it
                    // is already in that state, so a second keystroke only moves lastChange.
                    // SaveData switches the timer with another flag after a commit.
                    if (!BaseLibNet2020.ControlService.SortBookmark(changeTimer))
                    {
                        BaseLibNet2020.OptionsList.SortBookmark(changeTimer, BaseLibNet2020.ActivityResolver.GetInt32(10364) != 0);
                    }
                }
            }
            finally
            {
                ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(10368) != 0;
            }
        }

        /// <summary>
        /// Runs on the UI timer. It saves only after enough time has passed since the last recorded
        /// change, so a fast typist triggers one save rather than many.
        /// </summary>
        void OnChangeTimerTick(object sender, EventArgs e)
        {
            lock (this)
            {
                // Elapsed time is now minus lastChange, read under the same lock the writer takes.
                // For example, with a limit of 500 from MenuTree and 300 elapsed in the same
                // units, this tick does nothing, and a tick after 600 commits.
                TimeSpan elapsed = BaseLibNet2020.RegistryProvider.SortBookmark(BaseLibNet2020.BuilderService.SortBookmark(), lastChange);
                if (BaseLibNet2020.VectorEditor.SortBookmark(ref elapsed) > BaseLibNet2020.MenuTree.SortBookmark(this))
                {
                    BaseLibNet2020.PartitionToken.SortBookmark(this);
                }
            }
        }

        /// <summary>
        /// Leaving the editor being edited commits at once, without waiting for the timer. Leaving
        /// any other control does nothing.
        /// </summary>
        void OnEditorLeave(object sender, EventArgs e)
        {
            Control control = BaseLibNet2020.ProcessList.SortBookmark(sender);
            if (control == null)
            {
                return;
            }

            lock (this)
            {
                if (activeControl == control)
                {
                    BaseLibNet2020.PartitionToken.SortBookmark(this);
                }
            }
        }

        /// <summary>
        /// Commits immediately on selection, without waiting for the change timer, after copying
        /// the combo's value into the focused row's editor.
        /// </summary>
        void OnComboSelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreEvents)
            {
                return;
            }

            Control control = BaseLibNet2020.ProcessList.SortBookmark(sender);
            if (control == null)
            {
                return;
            }

            lock (this)
            {
                // When a row is focused and has an editor, that editor gets the combo's value
                // first, so the commit below reads the new selection rather than the old value.
                if (BaseLibNet2020.FileFactory.SortBookmark(this) != null)
                {
                    if (BaseLibNet2020.TreeNodeTree.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(BaseLibNet2020.FileFactory.SortBookmark(this))) != null)
                    {
                        BaseLibNet2020.PaneInfo.SortBookmark(BaseLibNet2020.TemplateTree.SortBookmark(BaseLibNet2020.TreeNodeTree.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(BaseLibNet2020.FileFactory.SortBookmark(this)))), BaseLibNet2020.EmulatorHelper.SortBookmark(BaseLibNet2020.StreamEventArgs.SortBookmark(control)));
                    }
                }

                // The combo itself becomes the active control, so SaveData finds the Field through
                // the combo's tag.
                activeControl = control;
                BaseLibNet2020.PartitionToken.SortBookmark(this);
            }
        }

        /// <summary>
        /// Commits the active editor's value to its field. It does nothing while events are
        /// suppressed or when no editor is active, so repeated calls from leave, key and timer
        /// paths are harmless.
        /// </summary>
        public void SaveData()
        {
            lock (this)
            {
                if (ignoreEvents || activeControl == null)
                {
                    return;
                }

                // The Field is read from the active control's tag. When that is not a Field, a
                // second lookup through the same tag object is tried.
                Field field = BaseLibNet2020.PaneToken.SortBookmark(activeControl) as Field;
                try
                {
                    ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(10388) != 0;
                    TextEdit textEdit = BaseLibNet2020.ConnectionToken.SortBookmark(activeControl);
                    if (textEdit != null)
                    {
                        bool isReadOnly = BaseLibNet2020.ViewType.SortBookmark(textEdit);
                    }

                    if (field == null)
                    {
                        if (BaseLibNet2020.DriveService.SortBookmark(BaseLibNet2020.PaneToken.SortBookmark(activeControl)) != null)
                        {
                            field = BaseLibNet2020.NetworkType.SortBookmark(BaseLibNet2020.AspectContext.SortBookmark(BaseLibNet2020.PaneToken.SortBookmark(activeControl))) as Field;
                        }
                    }

                    if (field != null)
                    {
                        // After the field is saved, every field is reloaded with keepEdited, so
                        // other rows reflect the merged values across the selection.
                        field.editor = BaseLibNet2020.ConditionInfo.SortBookmark(activeControl);
                        field.SaveValue(currentScale);
                        foreach (Field item in fieldList)
                        {
                            item.LoadValue(currentScale, BaseLibNet2020.ActivityResolver.GetInt32(10392) != 0);
                        }
                    }

                    // The timer exists only after the first edit, so a commit from a combo
                    // selection before any typing skips this step.
                    if (changeTimer != null)
                    {
                        BaseLibNet2020.OptionsList.SortBookmark(changeTimer, BaseLibNet2020.ActivityResolver.GetInt32(10396) != 0);
                    }

                    // The active control is cleared before notifications, so a handler that calls
                    // SaveData again finds nothing to commit.
                    activeControl = BaseLibNet2020.SolutionTree.nextColor;
                }
                finally
                {
                    ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(10400) != 0;
                }

                // RaiseChange runs after the finally block on purpose. While ignoreEvents is still
                // set, it would return without notifying anyone.
                RaiseChange(field != null ? field.fi : null, field != null ? field.name : BaseLibNet2020.DialogStream.nextColor);
            }
        }

        /// <summary>
        /// Notifies, in order: a change receiver, a field-change receiver, OnChangeField and
        /// OnChange. ignoreEvents blocks re-entry when a handler edits values and triggers another
        /// change.
        /// </summary>
        void RaiseChange(MemberInfo fi, string fieldName)
        {
            // Monitor locks are re-entrant on the same thread, so calling this while SaveData
            // already holds the lock does not deadlock.
            lock (this)
            {
                if (ignoreEvents)
                {
                    return;
                }

                try
                {
                    ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(10408) != 0;
                    // Only one selected object, at an index read from ActivityResolver, is tested
                    // for each receiver interface. Other objects in a multi-selection are not
                    // notified here.
                    if (BaseLibNet2020.SelectionSite.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this)) > BaseLibNet2020.ActivityResolver.GetInt32(10412))
                    {
                        IChangeReceiver receiver = BaseLibNet2020.BookmarkDictionary.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this), BaseLibNet2020.ActivityResolver.GetInt32(10416)) as IChangeReceiver;
                        if (receiver != null)
                        {
                            BaseLibNet2020.Package.SortBookmark(receiver, this);
                        }
                    }

                    if (BaseLibNet2020.SelectionSite.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this)) > BaseLibNet2020.ActivityResolver.GetInt32(10420))
                    {
                        IChangeFieldReceiver fieldReceiver = BaseLibNet2020.BookmarkDictionary.SortBookmark(BaseLibNet2020.ComponentList.SortBookmark(this), BaseLibNet2020.ActivityResolver.GetInt32(10424)) as IChangeFieldReceiver;
                        if (fieldReceiver != null)
                        {
                            // Field receivers are not called for an empty field name. The other
                            // notifications still fire.
                            if (!BaseLibNet2020.ToolboxList.SortBookmark(fieldName))
                            {
                                BaseLibNet2020.DockingPane.SortBookmark(fieldReceiver, this, fieldName);
                            }
                        }
                    }

                    if (_onChangeField != null)
                    {
                        // The args carry both the MemberInfo and the name as the caller gave them.
                        // From SaveData with no Field, fi is null.
                        AutoFieldsControl.OnChangeFieldArgs args = BaseLibNet2020.EmulatorTree.SortBookmark();
                        args.fieldName = fieldName;
                        args.fi = fi;
                        BaseLibNet2020.BookmarkEditor.SortBookmark(_onChangeField, this, args);
                    }

                    // Copying to a local keeps the null test and the call on the same delegate.
                    // The early return still passes through finally, so ignoreEvents is reset.
                    EventHandler handler = onChange;
                    if (handler == null)
                    {
                        return;
                    }

                    BaseLibNet2020.EmulatorScope.SortBookmark(handler, this, EventArgs.Empty);
                }
                finally
                {
                    ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(10428) != 0;
                }
            }
        }

        /// <summary>
        /// Empty here, so the value written is the clamped and scaled one unless an override
        /// changes it through the ref parameter.
        /// </summary>
        protected virtual void OnValidateValue(Field field, ref double value)
        {
        }

        /// <summary>
        /// The grid gets one descriptor per entry of fieldList, in list order, each from
        /// Field.CreateDescriptor. Children of a grouped field come from
        /// UnboundRow.GetChildProperties instead.
        /// </summary>
        void OnCustomPropertyDescriptors(object sender, CustomPropertyDescriptorsEventArgs e)
        {
            List<PropertyDescriptor> descriptors = BaseLibNet2020.ConditionEditor.SortBookmark();
            foreach (Field field in fieldList)
            {
                PropertyDescriptor descriptor = field.CreateDescriptor();
                BaseLibNet2020.AssemblyDictionary.SortBookmark(descriptors, descriptor);
            }

            BaseLibNet2020.OptionsProvider.SortBookmark(e, BaseLibNet2020.ToolboxContext.SortBookmark(BaseLibNet2020.PluginInfo.SortBookmark(descriptors)));
        }

        /// <summary>
        /// Clears earlier highlights and highlights the focused field on every selected object that
        /// supports highlighting. Those objects are remembered so the highlight can be cleared
        /// later.
        /// </summary>
        void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            ClearHighlights();
            // With no focused row the handler ends after clearing, so nothing stays highlighted.
            if (BaseLibNet2020.XmlFileAttribute.SortBookmark(e) == null)
            {
                return;
            }

            Field field = BaseLibNet2020.Domain.SortBookmark(BaseLibNet2020.XmlFileAttribute.SortBookmark(e)) as Field;
            if (field == null || BaseLibNet2020.SelectionSite.SortBookmark(field.objs) == 0)
            {
                return;
            }

            // Objects that do not implement ICanHighlightField are skipped. For example, with
            // three selected objects of which one implements it, one call is made, and highlighted
            // holds one entry until the next clear.
            foreach (ICanHighlightField item in field.objs.Select(target => target as ICanHighlightField).Where(item => item != null))
            {
                BaseLibNet2020.DiskService.SortBookmark(item, field.name);
                BaseLibNet2020.DirectoryInfo.SortBookmark(highlighted, item);
            }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Handlers are combined into and removed from the private field. Reset checks this field
        /// for null and invokes it with a new OnInitArgs.
        /// </summary>
        public event OnInitEvent OnInit
        {
            add
            {
                onInit = (OnInitEvent)BaseLibNet2020.FunctionList.SortBookmark(onInit, value);
            }
            remove
            {
                onInit = (OnInitEvent)BaseLibNet2020.VectorConverter.SortBookmark(onInit, value);
            }
        }

        public event EventHandler OnChange
        {
            add
            {
                onChange = BaseLibNet2020.LineProvider.SortBookmark(BaseLibNet2020.FunctionList.SortBookmark(onChange, value));
            }
            remove
            {
                onChange = BaseLibNet2020.LineProvider.SortBookmark(BaseLibNet2020.VectorConverter.SortBookmark(onChange, value));
            }
        }

        /// <summary>
        /// Shares storage with the public _onChangeField field, so adding a handler here and
        /// assigning the field there affect the same delegate.
        /// </summary>
        public event AutoFieldsControl.OnChangeFieldEvent OnChangeField
        {
            add
            {
                _onChangeField = (AutoFieldsControl.OnChangeFieldEvent)BaseLibNet2020.FunctionList.SortBookmark(_onChangeField, value);
            }
            remove
            {
                _onChangeField = (AutoFieldsControl.OnChangeFieldEvent)BaseLibNet2020.VectorConverter.SortBookmark(_onChangeField, value);
            }
        }

        public event AutoFieldsControl.OnPopulateSelectEvent OnPopulateSelect
        {
            add
            {
                onPopulateSelect = (AutoFieldsControl.OnPopulateSelectEvent)BaseLibNet2020.FunctionList.SortBookmark(onPopulateSelect, value);
            }
            remove
            {
                onPopulateSelect = (AutoFieldsControl.OnPopulateSelectEvent)BaseLibNet2020.VectorConverter.SortBookmark(onPopulateSelect, value);
            }
        }

        /// <summary>
        /// OnEditorDefaultValue reads this field and does no work while it is null.
        /// </summary>
        public event OnDefaultValueEvent OnDefaultValue
        {
            add
            {
                onDefaultValue = (OnDefaultValueEvent)BaseLibNet2020.FunctionList.SortBookmark(onDefaultValue, value);
            }
            remove
            {
                onDefaultValue = (OnDefaultValueEvent)BaseLibNet2020.VectorConverter.SortBookmark(onDefaultValue, value);
            }
        }

        public event OnVisibleEvent OnVisible
        {
            add
            {
                onVisible = (OnVisibleEvent)BaseLibNet2020.FunctionList.SortBookmark(onVisible, value);
            }
            remove
            {
                onVisible = (OnVisibleEvent)BaseLibNet2020.VectorConverter.SortBookmark(onVisible, value);
            }
        }

        public event OnCustomClickEvent OnCustomClick
        {
            add
            {
                onCustomClick = (OnCustomClickEvent)BaseLibNet2020.FunctionList.SortBookmark(onCustomClick, value);
            }
            remove
            {
                onCustomClick = (OnCustomClickEvent)BaseLibNet2020.VectorConverter.SortBookmark(onCustomClick, value);
            }
        }
        #endregion

        #region Property Value
        /// <summary>
        /// The base implementation is not called. The field reads its value from its own editor,
        /// and the value argument is not used here.
        /// </summary>
        protected override void SetCellValueCore(RowProperties props, int recordIndex, object value, bool endCurrentEdit)
        {
            BaseRow row = BaseLibNet2020.ConfigInfo.SortBookmark(props);
            object tag = row == null ? null : BaseLibNet2020.Domain.ClosePlugin(row);
            Field field = tag as Field;
            if (field != null)
            {
                field.SaveValue(currentScale);
                // This path commits without SaveData, so activeControl and the change timer are
                // left as they are. If ignoreEvents is set, RaiseChange returns without notifying
                // anyone.
                RaiseChange(field.fi, field.name);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Unknown field names are ignored. No work is done when the state already matches.
        /// </summary>
        public void FieldEnable(string fieldName, bool enable)
        {
            if (!BaseLibNet2020.SymbolSet.SortBookmark(fieldRows, fieldName))
                return;
            EditorRow row = BaseLibNet2020.Command.SortBookmark(fieldRows, fieldName);
            Field field = BaseLibNet2020.Domain.SortBookmark(row) as Field;
            if (field.enabled == enable)
                return;
            field.enabled = enable;
            // Besides the field flag, the editor reached through the row is enabled or disabled.
            // It is the same editor OnComboSelectedIndexChanged writes its value into, so the
            // change shows without a rebuild.
            BaseLibNet2020.LineSet.SetEnabled(BaseLibNet2020.TemplateTree.SortBookmark(BaseLibNet2020.TreeNodeTree.SortBookmark(BaseLibNet2020.StoreDesigner.SortBookmark(row))), enable);
        }

        /// <summary>
        /// Unknown field names are ignored. Only the row's visibility changes, and the field flag
        /// is kept in step with it.
        /// </summary>
        public void FieldShow(string fieldName, bool show)
        {
            if (!BaseLibNet2020.SymbolSet.SortBookmark(fieldRows, fieldName))
                return;
            EditorRow row = BaseLibNet2020.Command.SortBookmark(fieldRows, fieldName);
            Field field = BaseLibNet2020.Domain.SortBookmark(row) as Field;
            if (field.visible == show)
                return;
            field.visible = show;
            BaseLibNet2020.SelectionConverter.SortBookmark(row, show);
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// In Reset(args), vScale becomes the scale for the rebuild, and the other members replace
        /// the control's filter and prefix settings.
        /// </summary>
        public class OnInitArgs : EventArgs
        {
            public object obj;
            public List<object> objs;
            public string prefix;
            public List<string> vAttributeKeys;
            public Dictionary<object, double> vScale;
            public Dictionary<string, AutoFieldsControl.DataDefinitionAttribute> vFields;
            public Dictionary<string, AutoFieldsControl.ClassDefinitionAttribute> vClasses;
            public HashSet<string> vAccept;
            public HashSet<string> vReject;
            public bool ignoreClassName;
        }

        /// <summary>
        /// The control fills in name before the subscribers run, and value is what they return.
        /// </summary>
        public class OnDefaultValueArgs : EventArgs
        {
            public string name;
            public object value;
        }

        public class OnVisibleArgs : EventArgs
        {
            public string shortName;
            public string fullName;
            public bool visible;
            public MemberInfo fi;
        }

        public class OnCustomClickArgs : EventArgs
        {
            public string name;
            public string fullName;
            public List<object> objs;
            public List<object> values;
        }

        /// <summary>
        /// Groups compare only by order. Equal orders and a null other return the same result.
        /// </summary>
        internal class FieldGroup : IComparable<FieldGroup>
        {
            internal int order;
            internal string title;
            internal int hash;
            internal AutoFieldsControl.ClassDefinitionAttribute definition;
            internal List<Field> fields = new List<Field>();

            /// <summary>
            /// For a titled group, the result depends on ActivatorDictionary's test of the title
            /// against a fixed string. When ToolboxList is true for the title, the result is a
            /// fixed value.
            /// </summary>
            internal bool IsMarked
            {
                get
                {
                    if (!BaseLibNet2020.ToolboxList.SortBookmark(title))
                    {
                        return (BaseLibNet2020.ActivatorDictionary.SortBookmark(title, BaseLibNet2020.EmulatorFactory.GetString(17694)) ? 1 : 0) == BaseLibNet2020.ActivityResolver.GetInt32(13844);
                    }

                    return BaseLibNet2020.ActivityResolver.GetInt32(13848) != 0;
                }
            }

            public int CompareTo(FieldGroup other)
            {
                if (other == null || order == other.order)
                {
                    return BaseLibNet2020.ActivityResolver.GetInt32(13852);
                }

                // Otherwise FileOptions compares order with other.order, so sorting groups orders
                // them by order alone.
                return BaseLibNet2020.FileOptions.SortBookmark(ref order, other.order);
            }
        }

        /// <summary>
        /// One member shown for the whole selection: fi is the member, objs are the objects it is
        /// read from and written to, editor is the control that shows it and row is the grid row
        /// from AddFieldRow. owner gives access to the control's ignoreEvents, OnValidateValue and
        /// refresh steps.
        /// </summary>
        protected internal class Field
        {
            private AutoPropertiesControl owner;
            internal string name;
            internal List<object> objs;
            public MemberInfo fi;
            internal int order;
            internal string caption;
            internal BaseEdit editor;
            internal bool modified;
            /// <summary>
            /// Key into the scale map. LoadValue and SaveValue look it up in the same map, so the
            /// shown value and the stored one differ by a single factor.
            /// </summary>
            internal object scaleKey;
            /// <summary>
            /// Seeded by the constructor. When NodeContext.IsNull shows that it is set, LoadValue
            /// combines it with the resolved scale to pick the number of decimals shown.
            /// </summary>
            internal int precision;
            internal bool enabled;
            internal bool visible;
            internal bool readOnly;
            internal AutoFieldsControl.DataDefinitionAttribute definition;
            internal bool inList;
            internal List<ListItemGroup> listGroups;
            internal EditorRow row;
            internal FieldGroup group;

            /// <summary>
            /// enabled and visible start from values read from ActivityResolver, and AddFieldRow
            /// copies them onto the row.
            /// </summary>
            internal Field(AutoPropertiesControl owner)
            {
                precision = BaseLibNet2020.ActivityResolver.GetInt32(13988);
                enabled = BaseLibNet2020.ActivityResolver.GetInt32(13992) != 0;
                visible = BaseLibNet2020.ActivityResolver.GetInt32(13996) != 0;
                this.owner = owner;
            }

            /// <summary>
            /// Writes the editor's current value back to every selected object. Numbers are clamped
            /// to the definition's min or max first and only then divided by the scale. So the
            /// limits apply to the displayed value, not the stored one. For example, with scale 100
            /// and max 50, an entry of 70 is clamped to 50 and stored as 0.5.
            /// </summary>
            internal void SaveValue(Dictionary<object, double> scales)
            {
                double? scale = null;
                BaseLibNet2020.ActivityList.SortBookmark(ref scale, BaseLibNet2020.ActivityResolver.GetDouble(13856));
                if (scaleKey != null)
                {
                    if (scales != null)
                    {
                        // ToolboxSite receives a default number along with the key and the map.
                        // Its result, converted by DeploymentConverter, becomes the scale.
                        BaseLibNet2020.ActivityList.SortBookmark(ref scale, BaseLibNet2020.DeploymentConverter.SortBookmark(BaseLibNet2020.ToolboxSite.SortBookmark((object)BaseLibNet2020.ActivityResolver.GetDouble(13864), scaleKey, scales, BaseLibNet2020.ActivityResolver.GetInt32(13872) != 0)));
                    }
                }

                if (editor != null)
                {
                    bool isReadOnly = BaseLibNet2020.ViewType.SortBookmark(editor);
                }

                // Six member types pass the numeric test below. Only those read a number from the
                // editor; any other type keeps the value that came from Defs.Null.
                Type type = BaseLibNet2020.PackageSet.SortBookmark(fi);
                double value = BaseLibNet2020.DeploymentHelper.SortBookmark(Defs.Null);
                if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.TemplateContext.SortBookmark()))
                    || BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.CommandSite.SortBookmark()))
                    || BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ContextScope.SortBookmark()))
                    || BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.DockingPaneList.SortBookmark()))
                    || BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.PathLoader.SortBookmark()))
                    || BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ConditionScope.SortBookmark())))
                {
                    value = BaseLibNet2020.EmulatorStack.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor), BaseLibNet2020.ActivityResolver.GetDouble(13876));
                }

                // The PageResolver test shows whether value still holds the Defs.Null result. When
                // it does, clamping, scaling and the validation hook are all skipped.
                if (!BaseLibNet2020.PageResolver.SortBookmark(value))
                {
                    AutoFieldsControl.NumberDefinitionAttribute number = definition as AutoFieldsControl.NumberDefinitionAttribute;
                    if (number != null)
                    {
                        // Each bound counts only when its own PageResolver test gives the
                        // configured result, the same test used on value. Example with min 0 and
                        // max 10: an entry of 12 fails the min test and becomes 10, and an entry
                        // of -3 becomes 0.
                        bool useMin = (BaseLibNet2020.PageResolver.SortBookmark(number.min) ? 1 : 0) == BaseLibNet2020.ActivityResolver.GetInt32(13884);
                        bool useMax = (BaseLibNet2020.PageResolver.SortBookmark(number.max) ? 1 : 0) == BaseLibNet2020.ActivityResolver.GetInt32(13888);
                        // Only one bound is applied per save. A value below min is never also
                        // checked against max.
                        if (useMin && value < number.min)
                        {
                            value = number.min;
                        }
                        else if (useMax && value > number.max)
                        {
                            value = number.max;
                        }
                    }

                    // Division runs only when a scale was resolved. Without a scaleKey or a scale
                    // map, the value is stored as shown.
                    if (BaseLibNet2020.ProcessInfo.SortBookmark(ref scale))
                    {
                        value /= BaseLibNet2020.MethodProvider.SortBookmark(ref scale);
                    }

                    // The owner's validation hook gets the final value after clamping and scaling,
                    // and may still change it before it is written.
                    BaseLibNet2020.PartitionDesigner.SortBookmark(owner, this, ref value);
                }

                // The first matching member type picks the write. Each branch writes the objects
                // in objs through SetMemberValue, except one type that writes through the member's
                // current object.
                if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.QueueInfo.SortBookmark())))
                {
                    // A null editor value is replaced by a constant through PaneInfo before the
                    // write, so the member gets that constant instead of null.
                    if (BaseLibNet2020.EmulatorHelper.SortBookmark(editor) == null)
                    {
                        // The previous ignoreEvents value is kept and restored, so an outer
                        // suppressed section stays suppressed after this nested write to the
                        // editor.
                        bool oldIgnore = owner.ignoreEvents;
                        owner.ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(13892) != 0;
                        try
                        {
                            BaseLibNet2020.PaneInfo.SortBookmark(editor, (object)(BaseLibNet2020.ActivityResolver.GetInt32(13896) != 0));
                        }
                        finally
                        {
                            owner.ignoreEvents = oldIgnore;
                        }
                    }

                    foreach (object target in objs)
                    {
                        SetMemberValue(fi, target, BaseLibNet2020.ConditionCollection.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor)));
                    }
                }
                else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.TemplateContext.SortBookmark())))
                {
                    foreach (object target in objs)
                    {
                        // This branch converts the editor's value directly, so the clamping,
                        // scaling and validation applied to value do not affect what is written
                        // for this type.
                        SetMemberValue(fi, target, BaseLibNet2020.AssistantManager.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor), BaseLibNet2020.ActivityResolver.GetInt32(13900)));
                    }
                }
                else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.DockingPaneList.SortBookmark())))
                {
                    foreach (object target in objs)
                    {
                        SetMemberValue(fi, target, value);
                    }
                }
                else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ContextScope.SortBookmark())))
                {
                    foreach (object target in objs)
                    {
                        // The cast rounds to float precision. A double 0.1 is written as the
                        // nearest float, which reads back as about 0.100000001.
                        SetMemberValue(fi, target, (float)value);
                    }
                }
                else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.PathLoader.SortBookmark())))
                {
                    foreach (object target in objs)
                    {
                        SetMemberValue(fi, target, BaseLibNet2020.MenuCollection.SortBookmark(value));
                    }
                }
                else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ConditionScope.SortBookmark())))
                {
                    // Each target is written separately. A failure on one object is shown on the
                    // editor and does not stop the remaining targets.
                    foreach (object target in objs)
                    {
                        try
                        {
                            // The target's current member value is fetched and written into, so
                            // the member itself is not reassigned. SetMemberValue and its error
                            // clearing are not used here.
                            BaseLibNet2020.DriveAttribute.SortBookmark(BaseLibNet2020.Function.SortBookmark(BaseLibNet2020.NetworkInvoker.SortBookmark(fi, target)), value);
                        }
                        catch (Exception ex)
                        {
                            BaseLibNet2020.XmlFileSet.SortBookmark(editor, BaseLibNet2020.DeviceSerializer.SortBookmark(ex));
                        }
                    }
                }
                else if (BaseLibNet2020.AssistantEditor.SortBookmark(type))
                {
                    string text = BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor) ?? "");
                    string[] enumNames = BaseLibNet2020.DiskType.SortBookmark(BaseLibNet2020.PackageSet.SortBookmark(fi));
                    Enum enumValue = BaseLibNet2020.ComponentSite.nextColor;
                    for (int i = BaseLibNet2020.ActivityResolver.GetInt32(13904); i < (int)BaseLibNet2020.TemplateQueue.SortBookmark(enumNames); i += BaseLibNet2020.ActivityResolver.GetInt32(13908))
                    {
                        string enumName = enumNames[i];
                        if (BaseLibNet2020.MenuItemProvider.SortBookmark(enumName, text))
                        {
                            enumValue = BaseLibNet2020.DatabaseCollection.SortBookmark(BaseLibNet2020.SymbolDictionary.SortBookmark(BaseLibNet2020.PackageSet.SortBookmark(fi), enumName));
                            break;
                        }
                    }

                    if (enumValue != null)
                    {
                        foreach (object target in objs)
                        {
                            SetMemberValue(fi, target, enumValue);
                        }
                    }
                }
                else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.AspectScope.SortBookmark())))
                {
                    // The text comes from the EditDefault's own value when the editor is one, and
                    // otherwise from the editor's value. When that value is null or ToolboxList is
                    // true for it, the DialogStream value is written instead, the same value used
                    // to clear editor errors.
                    string text = BaseLibNet2020.DialogStream.nextColor;
                    EditDefault edit = BaseLibNet2020.PackageStream.SortBookmark(editor);
                    if (edit != null)
                    {
                        if (BaseLibNet2020.PaneConverter.ClosePlugin(edit) == null || BaseLibNet2020.ToolboxList.SortBookmark(BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.PaneConverter.ClosePlugin(edit))))
                        {
                            text = BaseLibNet2020.DialogStream.nextColor;
                        }
                        else
                        {
                            text = BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.PaneConverter.ClosePlugin(edit));
                        }
                    }
                    else
                    {
                        if (BaseLibNet2020.EmulatorHelper.SortBookmark(editor) == null || BaseLibNet2020.ToolboxList.SortBookmark(BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor))))
                        {
                            text = BaseLibNet2020.DialogStream.nextColor;
                        }
                        else
                        {
                            text = BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor));
                        }
                    }

                    foreach (object target in objs)
                    {
                        SetMemberValue(fi, target, text);
                    }
                }

                // After all targets are written, the owner is refreshed. Each target is then
                // notified through IFieldChanged, or through IOnFieldChanged only when the first
                // is not implemented.
                BaseLibNet2020.PaneDictionary.SortBookmark(owner, scales);
                BaseLibNet2020.ProjectDesigner.SortBookmark(owner);
                foreach (object target in objs)
                {
                    IFieldChanged fieldChanged = BaseLibNet2020.ActivatorService.SortBookmark(target);
                    if (fieldChanged != null)
                    {
                        BaseLibNet2020.SymbolSettings.SortBookmark(fieldChanged);
                    }
                    else
                    {
                        IOnFieldChanged onFieldChanged = BaseLibNet2020.DeviceHelper.SortBookmark(target);
                        if (onFieldChanged != null)
                        {
                            BaseLibNet2020.ProjectToken.SortBookmark(onFieldChanged);
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the member from every selected object and shows one merged value. A null on
            /// any object, or objects that disagree, leave no common value to show. With keepEdited
            /// set, text the user typed is not overwritten by an equal-looking value.
            /// </summary>
            internal void LoadValue(Dictionary<object, double> scales, bool keepEdited = false)
            {
                double? scale = null;
                int? decimals = null;
                object value = BaseLibNet2020.ResourceSet.nextColor;
                foreach (object target in objs)
                {
                    object current = BaseLibNet2020.NetworkInvoker.SortBookmark(fi, target);
                    if (current != null)
                    {
                        // A non-null value of a kind that passes GroupInvoker and matches the
                        // ConditionScope type is turned into text first, so objects are compared
                        // by that text.
                        if (BaseLibNet2020.GroupInvoker.SortBookmark(BaseLibNet2020.MethodInvoker.ClosePlugin(current)))
                        {
                            if (BaseLibNet2020.ImageHelper.SortBookmark(BaseLibNet2020.MethodInvoker.ClosePlugin(current), BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ConditionScope.SortBookmark())))
                            {
                                current = BaseLibNet2020.ActionType.SortBookmark(current);
                            }
                        }
                    }

                    // One null member ends the merge, and the field shows as empty for the whole
                    // selection.
                    if (current == null)
                    {
                        value = BaseLibNet2020.ResourceSet.nextColor;
                        break;
                    }

                    // The first non-null value is the reference, and each later value is compared
                    // with it through Dialog. Example: two objects holding 5 and 5 show 5, while 5
                    // and 7 leave no common value and, for most types, stop the loop.
                    if (value == null)
                    {
                        value = current;
                    }
                    else if (!BaseLibNet2020.Dialog.SortBookmark(value, current))
                    {
                        value = BaseLibNet2020.ResourceSet.nextColor;
                        // For the AspectScope type, or a type that passes GroupInvoker, a mismatch
                        // puts a localized marker text in the editor instead. LoadValue then
                        // returns at once and skips the list, scale and precision steps below.
                        if (!BaseLibNet2020.SelectionContext.SortBookmark(BaseLibNet2020.PackageSet.SortBookmark(fi), BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.AspectScope.SortBookmark())) && !BaseLibNet2020.GroupInvoker.SortBookmark(BaseLibNet2020.PackageSet.SortBookmark(fi)))
                        {
                            break;
                        }

                        BaseLibNet2020.ContextStack.SortBookmark(editor, BaseLibNet2020.NodeSettings.Delocalize(BaseLibNet2020.EmulatorFactory.GetString(20788), BaseLibNet2020.ActivityResolver.GetInt32(13912) != 0, BaseLibNet2020.ActivityResolver.GetInt32(13916) != 0, BaseLibNet2020.DialogStream.nextColor));
                        return;
                    }
                }

                // List members are handed to the editor as a list and skip all scaling and
                // precision handling.
                if (definition is AutoFieldsControl.ListDefinitionAttribute)
                {
                    ListBase list = value as ListBase;
                    if (list != null)
                    {
                        owner.ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(13920) != 0;
                        try
                        {
                            BaseLibNet2020.PaneInfo.SortBookmark(editor, BaseLibNet2020.DockingPaneStream.SortBookmark(list));
                        }
                        finally
                        {
                            owner.ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(13924) != 0;
                        }

                        return;
                    }
                }

                // The scale and decimals are resolved before the type switch. Each numeric branch
                // multiplies by the scale, the inverse of the division in SaveValue.
                BaseLibNet2020.ActivityList.SortBookmark(ref scale, BaseLibNet2020.ActivityResolver.GetDouble(13928));
                BaseLibNet2020.AssistantLoader.SortBookmark(ref decimals);
                if (scaleKey != null && scales != null)
                {
                    BaseLibNet2020.ActivityList.SortBookmark(ref scale, BaseLibNet2020.DeploymentConverter.SortBookmark(BaseLibNet2020.ToolboxSite.SortBookmark((object)BaseLibNet2020.ActivityResolver.GetDouble(13936), scaleKey, scales, BaseLibNet2020.ActivityResolver.GetInt32(13944) != 0)));
                }

                if (!BaseLibNet2020.NodeContext.IsNull(precision))
                {
                    // NodeCollection combines precision with the resolved scale and a flag, so the
                    // decimals shown can depend on the scale as well as on precision.
                    BaseLibNet2020.PageHelper.SortBookmark(ref decimals, BaseLibNet2020.NodeCollection.SortBookmark(precision, BaseLibNet2020.MethodProvider.SortBookmark(ref scale), BaseLibNet2020.ActivityResolver.GetInt32(13948) != 0));
                }

                object displayValue = BaseLibNet2020.ResourceSet.nextColor;
                Type type = BaseLibNet2020.PackageSet.SortBookmark(fi);
                // Every editor assignment below is made with events suppressed, so loading a value
                // is not mistaken for a user edit. The finally block resets the flag even when a
                // conversion throws.
                owner.ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(13952) != 0;
                try
                {
                    // With no common value, a CheckEdit gets a CheckState read from
                    // ActivityResolver after a flag on its properties is set. Any other editor
                    // gets DBNull.Value.
                    if (value == null)
                    {
                        CheckEdit check = BaseLibNet2020.FormStack.SortBookmark(editor);
                        if (check != null)
                        {
                            BaseLibNet2020.QueueLoader.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(check), BaseLibNet2020.ActivityResolver.GetInt32(13956) != 0);
                            BaseLibNet2020.PageProvider.SortBookmark(check, (CheckState)BaseLibNet2020.ActivityResolver.GetInt32(13960));
                        }
                        else
                        {
                            BaseLibNet2020.PaneInfo.SortBookmark(editor, DBNull.Value);
                        }
                    }
                    else if (BaseLibNet2020.SelectionType.SortBookmark(value) != null)
                    {
                        bool isChecked = BaseLibNet2020.EmulatorDictionary.SortBookmark(value);
                        CheckEdit check = BaseLibNet2020.FormStack.SortBookmark(editor);
                        BaseLibNet2020.SolutionEventArgs.SortBookmark(check);
                        BaseLibNet2020.PaneInfo.SortBookmark(check, (object)isChecked);
                        BaseLibNet2020.QueueLoader.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(check), BaseLibNet2020.ActivityResolver.GetInt32(13964) != 0);
                        BaseLibNet2020.BuilderType.SortBookmark(check);
                    }
                    else if (BaseLibNet2020.DirectoryManager.SortBookmark(value) != null)
                    {
                        // Integers are not scaled. They go through displayValue and the keepEdited
                        // test at the end.
                        int intValue = BaseLibNet2020.DatabaseHelper.SortBookmark(value);
                        displayValue = intValue;
                    }
                    else if (BaseLibNet2020.DeploymentResolver.SortBookmark(value) != null)
                    {
                        // Float and double values are scaled and written straight to the editor,
                        // which leaves displayValue null, so the keepEdited test does not apply to
                        // them. With scale 100, a stored 0.5 shows as 50.
                        float floatValue = BaseLibNet2020.ContextContext.SortBookmark(value);
                        if (BaseLibNet2020.ProcessInfo.SortBookmark(ref scale))
                        {
                            floatValue = (float)(floatValue * BaseLibNet2020.MethodProvider.SortBookmark(ref scale));
                        }

                        BaseLibNet2020.PaneInfo.SortBookmark(editor, (object)floatValue);
                    }
                    else if (BaseLibNet2020.DockingPaneService.SortBookmark(value) != null)
                    {
                        double doubleValue = BaseLibNet2020.DeploymentConverter.SortBookmark(value);
                        if (BaseLibNet2020.ProcessInfo.SortBookmark(ref scale))
                        {
                            doubleValue *= BaseLibNet2020.MethodProvider.SortBookmark(ref scale);
                        }

                        BaseLibNet2020.PaneInfo.SortBookmark(editor, (object)doubleValue);
                    }
                    else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.PathLoader.SortBookmark())))
                    {
                        double doubleValue = (double)BaseLibNet2020.TextFileSite.SortBookmark(BaseLibNet2020.ActionStream.SortBookmark(value));
                        if (BaseLibNet2020.ProcessInfo.SortBookmark(ref scale))
                        {
                            doubleValue *= BaseLibNet2020.MethodProvider.SortBookmark(ref scale);
                        }

                        owner.ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(13968) != 0;
                        BaseLibNet2020.PaneInfo.SortBookmark(editor, (object)doubleValue);
                    }
                    else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ConditionScope.SortBookmark())))
                    {
                        // For this type the scaled number goes through displayValue, passed
                        // through MenuType with decimals when decimals has a value, so the
                        // keepEdited test still applies.
                        double doubleValue = BaseLibNet2020.NetworkDesigner.SortBookmark(BaseLibNet2020.Function.SortBookmark(value));
                        if (BaseLibNet2020.ProcessInfo.SortBookmark(ref scale))
                        {
                            doubleValue *= BaseLibNet2020.MethodProvider.SortBookmark(ref scale);
                        }

                        if (!BaseLibNet2020.DirectoryAttribute.SortBookmark(ref decimals))
                        {
                            displayValue = doubleValue;
                        }
                        else
                        {
                            displayValue = BaseLibNet2020.MenuType.SortBookmark(doubleValue, BaseLibNet2020.FileStream.SortBookmark(ref decimals), BaseLibNet2020.ActivityResolver.GetInt32(13972) != 0);
                        }
                    }
                    else if (BaseLibNet2020.SelectionContext.SortBookmark(type, BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.AspectScope.SortBookmark())) || BaseLibNet2020.ActivatorOptions.SortBookmark(value) != null)
                    {
                        displayValue = value;
                        if (displayValue == null)
                        {
                            if (BaseLibNet2020.EmulatorHelper.SortBookmark(editor) != null)
                            {
                                BaseLibNet2020.PaneInfo.SortBookmark(editor, BaseLibNet2020.ResourceSet.nextColor);
                            }
                        }
                    }

                    // Branches that set the editor themselves leave displayValue null and skip
                    // this final assignment.
                    if (displayValue != null)
                    {
                        // With keepEdited set and an editor that already holds a value, the value
                        // is written only when the EmulatorToken test finds the texts differ.
                        // Example: an editor holding "12" and a loaded 12 give the same text, so
                        // the editor is left as it is.
                        if (!keepEdited || BaseLibNet2020.EmulatorHelper.SortBookmark(editor) == null || BaseLibNet2020.EmulatorToken.SortBookmark(BaseLibNet2020.ActionType.SortBookmark(displayValue), BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.EmulatorHelper.SortBookmark(editor))))
                        {
                            BaseLibNet2020.PaneInfo.SortBookmark(editor, displayValue);
                        }
                    }
                }
                finally
                {
                    owner.ignoreEvents = BaseLibNet2020.ActivityResolver.GetInt32(13976) != 0;
                }
            }

            /// <summary>
            /// Passes this field, the row name AddFieldRow also uses and the member's type, the
            /// three arguments that UnboundRow's internal constructor takes.
            /// </summary>
            internal PropertyDescriptor CreateDescriptor()
            {
                return BaseLibNet2020.ResourceDesigner.SortBookmark(this, BaseLibNet2020.CommandEditor.SortBookmark(BaseLibNet2020.BuilderList.SortBookmark(fi), BaseLibNet2020.EmulatorFactory.GetString(8398)), BaseLibNet2020.PackageSet.SortBookmark(fi));
            }

            public override string ToString()
            {
                return BaseLibNet2020.ContextType.SortBookmark(fi, null, BaseLibNet2020.ActivityResolver.GetInt32(13980) != 0, BaseLibNet2020.ActivityResolver.GetInt32(13984) != 0);
            }

            /// <summary>
            /// Write failures are not thrown to the caller. The exception message is shown as the
            /// editor's error, and a successful write clears any earlier error.
            /// </summary>
            private void SetMemberValue(MemberInfo member, object target, object value)
            {
                try
                {
                    BaseLibNet2020.PartitionFactory.SortBookmark(member, target, value);
                    BaseLibNet2020.XmlFileSet.SortBookmark(editor, BaseLibNet2020.DialogStream.nextColor);
                }
                catch (Exception ex)
                {
                    BaseLibNet2020.XmlFileSet.SortBookmark(editor, BaseLibNet2020.DeviceSerializer.SortBookmark(BaseLibNet2020.SelectionEventArgs.SortBookmark(ex)));
                }
            }
        }

        /// <summary>
        /// Repository item carrying the Field, its name and a scale map for CustomSpinEdit. The
        /// static constructors of this class and of CustomSpinEdit both call
        /// RegisterCustomSpinEdit, so whichever type is touched first registers the editor.
        /// </summary>
        [UserRepositoryItem("RegisterCustomSpinEdit")]
        private class RepositoryItemCustomSpinEdit : RepositoryItemSpinEdit
        {
            internal string fieldName;
            internal Field field;
            internal Dictionary<object, double> scales;
            public static string CustomEditName;

            static RepositoryItemCustomSpinEdit()
            {
                RegisterCustomSpinEdit();
            }

            public RepositoryItemCustomSpinEdit()
            {
            }

            public override string EditorTypeName
            {
                get
                {
                    return BaseLibNet2020.EmulatorFactory.GetString(20835);
                }
            }

            public static void RegisterCustomSpinEdit()
            {
                Image image = BaseLibNet2020.DatabaseContext.nextColor;
                // The name passed here is the same string that both EditorTypeName overrides
                // return, which is what links the editor and item types.
                BaseLibNet2020.ConnectionResolver.SortBookmark(BaseLibNet2020.ConditionOptions.SortBookmark(BaseLibNet2020.CommandResolver.SortBookmark()), BaseLibNet2020.ClientEventArgs.SortBookmark(BaseLibNet2020.EmulatorFactory.GetString(20835), BaseLibNet2020.Activity.SortBookmark(typeof(CustomSpinEdit).TypeHandle), BaseLibNet2020.Activity.SortBookmark(typeof(RepositoryItemCustomSpinEdit).TypeHandle), BaseLibNet2020.Activity.SortBookmark(BaseLibNet2020.ActivityStream.SortBookmark()), BaseLibNet2020.ReferenceFactory.SortBookmark(), BaseLibNet2020.ActivityResolver.GetInt32(14000) != 0, image));
            }

            /// <summary>
            /// Updates are batched between the begin and end calls in finally. Only fieldName and
            /// field are copied from another custom item; scales is not copied.
            /// </summary>
            public override void Assign(RepositoryItem item)
            {
                BaseLibNet2020.EditorDesigner.SortBookmark(this);
                try
                {
                    // The base assignment runs first, so a source that is not a custom item still
                    // copies its standard settings before the early return.
                    BaseLibNet2020.FormTable.SortBookmark(this, item);
                    RepositoryItemCustomSpinEdit source = item as RepositoryItemCustomSpinEdit;
                    if (source == null)
                    {
                        return;
                    }

                    fieldName = source.fieldName;
                    field = source.field;
                }
                finally
                {
                    BaseLibNet2020.BuilderQueue.SortBookmark(this);
                }
            }
        }

        private class CustomSpinEdit : SpinEdit
        {
            static CustomSpinEdit()
            {
                RepositoryItemCustomSpinEdit.RegisterCustomSpinEdit();
            }

            public CustomSpinEdit()
            {
            }

            /// <summary>
            /// The repository item keeps the dictionary reference itself, so later changes to that
            /// map are seen through Scales.
            /// </summary>
            internal CustomSpinEdit(Dictionary<object, double> scales, Field field, string fieldName)
            {
                Properties.scales = scales;
                Properties.field = field;
                Properties.fieldName = fieldName;
            }

            public override string EditorTypeName
            {
                get
                {
                    return BaseLibNet2020.EmulatorFactory.GetString(20835);
                }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
            public new RepositoryItemCustomSpinEdit Properties
            {
                get
                {
                    return BaseLibNet2020.OutlineService.SortBookmark(this) as RepositoryItemCustomSpinEdit;
                }
            }

            private Dictionary<object, double> Scales
            {
                get
                {
                    return Properties.scales;
                }
            }

            private Field OwnerField
            {
                get
                {
                    return Properties.field;
                }
            }

            private string FieldName
            {
                get
                {
                    return Properties.fieldName;
                }
            }

            public override object EditValue
            {
                get
                {
                    return BaseLibNet2020.DialogConverter.SortBookmark(this);
                }
                set
                {
                    // A value that ActivatorOptions maps to a string is converted by DriveTree
                    // with a fallback number before it is stored. Other values are stored as
                    // given.
                    string text = BaseLibNet2020.ActivatorOptions.SortBookmark(value);
                    object newValue = text == null ? value : BaseLibNet2020.DriveTree.SortBookmark(text, BaseLibNet2020.ActivityResolver.GetDouble(14004));
                    BaseLibNet2020.ConfigContext.SortBookmark(this, newValue);
                }
            }
        }

        #region Property Description
        /// <summary>
        /// Property descriptor for one Field, named like its grid row, with the member's type as
        /// both the component type and the property type. GetValue reads the field's objects
        /// directly, and grouped fields expose their group's fields as children.
        /// </summary>
        public class UnboundRow : PropertyDescriptor
        {
            private Field field;
            private readonly Type type;

            internal UnboundRow(Field field, string name, Type type) : base(name, BaseLibNet2020.Network.nextColor)
            {
                this.field = field;
                this.type = type;
            }

            protected UnboundRow(string name, Attribute[] attrs) : base(name, attrs) { }

            protected UnboundRow(MemberDescriptor descr) : base(descr) { }

            protected UnboundRow(MemberDescriptor descr, Attribute[] attrs) : base(descr, attrs) { }

            public override string Category
            {
                get
                {
                    return BaseLibNet2020.EmulatorFactory.GetString(20864);
                }
            }

            public override bool CanResetValue(object component)
            {
                return BaseLibNet2020.ActivityResolver.GetInt32(14012) != 0;
            }

            public override Type ComponentType
            {
                get
                {
                    return type;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return BaseLibNet2020.ActivityResolver.GetInt32(14016) != 0;
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return type;
                }
            }

            /// <summary>
            /// No definition or no tooltip gives null. Otherwise the tooltip goes through
            /// Delocalize, as labels do in GetLabel.
            /// </summary>
            public override string Description
            {
                get
                {
                    AutoFieldsControl.DataDefinitionAttribute definition = field.definition;
                    if (definition == null) return null;
                    string tooltip = definition.tooltip;
                    if (tooltip == null) return null;
                    return BaseLibNet2020.NodeSettings.Delocalize(tooltip, BaseLibNet2020.ActivityResolver.GetInt32(14020) != 0, BaseLibNet2020.ActivityResolver.GetInt32(14024) != 0, BaseLibNet2020.DialogStream.nextColor);
                }
            }

            public override void ResetValue(object component)
            {
            }

            /// <summary>
            /// Uses the same merge rule as LoadValue. Any null, or any disagreement between the
            /// selected objects, yields no value.
            /// </summary>
            public override object GetValue(object component)
            {
                object objValue = BaseLibNet2020.ResourceSet.nextColor;
                // Unlike LoadValue, values are compared as read, with no conversion to text and no
                // marker for disagreeing text.
                foreach (object target in field.objs)
                {
                    object objV = BaseLibNet2020.NetworkInvoker.SortBookmark(field.fi, target);
                    if (objV == null)
                    {
                        objValue = BaseLibNet2020.ResourceSet.nextColor;
                        break;
                    }
                    if (objValue == null)
                    {
                        objValue = objV;
                    }
                    else if (!BaseLibNet2020.Dialog.SortBookmark(objValue, objV))
                    {
                        objValue = BaseLibNet2020.ResourceSet.nextColor;
                        break;
                    }
                }
                return objValue;
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return BaseLibNet2020.ActivityResolver.GetInt32(14028) != 0;
            }

            /// <summary>
            /// Only grouped fields expose children, built from the group's fields in their stored
            /// order.
            /// </summary>
            public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
            {
                if (field.group == null)
                {
                    // Ungrouped fields hand the call to SelectionQueue with the same descriptor,
                    // instance and filter.
                    return BaseLibNet2020.SelectionQueue.SortBookmark(this, instance, filter);
                }
                List<PropertyDescriptor> props = BaseLibNet2020.ConditionEditor.SortBookmark();
                foreach (Field child in field.group.fields)
                {
                    BaseLibNet2020.AssemblyDictionary.SortBookmark(props, child.CreateDescriptor());
                }
                return BaseLibNet2020.ToolboxContext.SortBookmark(BaseLibNet2020.PluginInfo.SortBookmark(props));
            }
        }
        #endregion

        /// <summary>
        /// Category row used only for list items that pass the ComponentLoader check. OnMouseDown
        /// and the header draw recognise such rows by this type, and iconBounds links the two.
        /// </summary>
        private class ListItemCategoryRow : CategoryRow
        {
            internal ListItem item;
            internal Rectangle iconBounds;

            public ListItemCategoryRow(string caption, ListItem item) : base(caption)
            {
                this.item = item;
            }
        }

        /// <summary>
        /// Pairs one ListItem with the fields shown under it and the category row made for it.
        /// OnMouseDown finds the group to remove by comparing that row with the clicked one.
        /// </summary>
        internal class ListItemGroup
        {
            internal CategoryRow row;
            internal ListItem item;
            internal List<Field> fields = new List<Field>();

            /// <summary>
            /// Items that pass the check get a ListItemCategoryRow, so they can draw and hit-test
            /// the delete icon. The others get a plain category row. The new row is kept in row.
            /// </summary>
            internal CategoryRow CreateRow()
            {
                CategoryRow newRow;
                if (!BaseLibNet2020.ComponentLoader.SortBookmark(item))
                {
                    newRow = BaseLibNet2020.EmulatorProvider.SortBookmark(BaseLibNet2020.VectorResolver.SortBookmark(item));
                }
                else
                {
                    newRow = new ListItemCategoryRow(BaseLibNet2020.VectorResolver.SortBookmark(item), item);
                }

                row = newRow;
                return row;
            }
        }

        /// <summary>
        /// LoadValue hands member values of this type to the editor through DockingPaneStream for
        /// fields defined by a ListDefinitionAttribute. canAdd and canDelete default to values read
        /// from ActivityResolver, and Add returns null unless overridden.
        /// </summary>
        public abstract class ListBase
        {
            public abstract string title
            {
                get;
            }

            public abstract int count
            {
                get;
            }

            public abstract IEnumerable<ListItem> items
            {
                get;
            }

            public virtual bool canAdd
            {
                get
                {
                    return BaseLibNet2020.ActivityResolver.GetInt32(14032) != 0;
                }
            }

            public virtual bool canDelete
            {
                get
                {
                    return BaseLibNet2020.ActivityResolver.GetInt32(14036) != 0;
                }
            }

            public virtual ListItem Add()
            {
                return null;
            }

            public override string ToString()
            {
                // Fills a localized format string with a value from XmlFileConverter for this
                // list.
                return BaseLibNet2020.ViewEditor.SortBookmark(BaseLibNet2020.NodeSettings.Delocalize(BaseLibNet2020.EmulatorFactory.GetString(20891), BaseLibNet2020.ActivityResolver.GetInt32(14040) != 0, BaseLibNet2020.ActivityResolver.GetInt32(14044) != 0, BaseLibNet2020.DialogStream.nextColor), (object)BaseLibNet2020.XmlFileConverter.SortBookmark(this));
            }
        }

        /// <summary>
        /// One entry of a ListBase. OnMouseDown consults it before deleting its row, and title
        /// falls back to a fixed string when DeviceLayout gives null.
        /// </summary>
        public abstract class ListItem
        {
            public abstract object item
            {
                get;
            }

            public virtual bool canDelete
            {
                get
                {
                    return BaseLibNet2020.ActivityResolver.GetInt32(14048) != 0;
                }
            }

            public virtual string title
            {
                get
                {
                    if (BaseLibNet2020.DeviceLayout.SortBookmark(this) != null)
                    {
                        return BaseLibNet2020.ActionType.SortBookmark(BaseLibNet2020.DeviceLayout.SortBookmark(this));
                    }

                    return BaseLibNet2020.EmulatorFactory.GetString(20942);
                }
            }

            public virtual bool Delete()
            {
                return BaseLibNet2020.ActivityResolver.GetInt32(14052) != 0;
            }
        }

        /// <summary>
        /// OnFocusedRowChanged passes the focused field's name, through DiskService, to each
        /// selected object that implements this. ClearHighlights makes the same call with the
        /// DialogStream value.
        /// </summary>
        public interface ICanHighlightField
        {
            void Highlight(string fieldname);
        }

        /// <summary>
        /// RaiseChange checks one selected object for this and passes the field name. An empty name
        /// skips the call.
        /// </summary>
        public interface IChangeFieldReceiver
        {
            void OnChange(AutoPropertiesControl sender, string fieldName);
        }

        /// <summary>
        /// Checked before IChangeFieldReceiver in RaiseChange, so an object that implements both
        /// gets this call first and the field call after it.
        /// </summary>
        public interface IChangeReceiver
        {
            void OnChange(object sender);
        }

        public interface IPropertyVisible
        {
            bool PropertyVisible(string name);
        }

        /// <summary>
        /// The control passes itself as the sender when it raises OnInit and OnDefaultValue.
        /// </summary>
        public delegate void OnCustomClickEvent(object sender, OnCustomClickArgs e);
        public delegate void OnDefaultValueEvent(object sender, OnDefaultValueArgs e);
        public delegate void OnInitEvent(object sender, OnInitArgs e);
        public delegate void OnVisibleEvent(object sender, OnVisibleArgs e);
        #endregion
    }
}
