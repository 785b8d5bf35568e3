/*
 * Builds editor controls for an object that an OnInit handler supplies, laying them out in columns
 * sized from the panel width and the Windows font scale. EndInit calls Reset unless initialisation
 * is delayed or suspended. Reset takes a message prefix from the nearest ancestor that has one,
 * raises OnInit to fill an OnInitArgs, and copies its definitions, accept and reject sets and
 * scales into fields. It then builds the fields for the returned object or clears the panel.
 * OnResize rebuilds the layout when the width changes. The custom control list, layout metrics,
 * default modified time and default populate-select handler are static, so every instance shares
 * them.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TeltaZo
{
    public partial class AutoFieldsControl : DevExpress.XtraEditors.PanelControl, ISupportInitialize
    {
        #region Private Static object
        static readonly ClassDefinitionAttribute defaultClassDefinition;
        /// <summary>
        /// Starting value for each new instance's modifiedTime. The constructor reads it once, so
        /// changing it through DefaultModifiedTime affects only controls created afterwards.
        /// </summary>
        internal static int defaultModifiedTime = 400;
        /// <summary>
        /// Shared by all instances. AddCustomControls appends to this list, and customControls
        /// returns this same list object.
        /// </summary>
        static List<CustomControlDefinition> customControlList = new List<CustomControlDefinition>();
        public static int columnsCount, spacing, verticalSpacing, blockMargins, blockVerticalMarginsUp, blockVerticalMarginsDn, tabMargins,
            hGroup, miniCaptionHeight, miniCaptionVerticalMarginsUp;
        static BindingFlags bindingFlags;
        #endregion
        #region Public Static field and properties
        public static int DefaultModifiedTime
        {
            get { return defaultModifiedTime; }
            set { defaultModifiedTime = value; }
        }
        /// <summary>
        /// Row height scaled by the Windows font scale: a scale of 1.25 gives Math.Round(25) = 25
        /// pixels, and a scale of 1.5 gives 30.
        /// </summary>
        public int hRow { get { return (int)Math.Round(20 * ControlUti.windowsFontScale); } }
        #endregion
        #region Public static method

        /// <summary>
        /// A null sequence is ignored. Otherwise every entry is appended with no duplicate check,
        /// so adding the same items twice lists them twice.
        /// </summary>
        public static void AddCustomControls(IEnumerable<CustomControlDefinition> customControls)
        {
            if (customControls == null)
                return;
            AutoFieldsControl.customControlList.AddRange(customControls);
        }
        #endregion
        #region Internal
        internal int widthBlock
        {
            get { return blockWidth; }
            set { blockWidth = value; }
        }
        #endregion
        #region Public property
        public LabelPositionType LabelPosition
        {
            get { return labelPosition; }
            set { labelPosition = value; }
        }
        /// <summary>
        /// Reads and writes modifiedTime directly, with no bound applied to the value.
        /// </summary>
        public int minModifiedTime
        {
            get { return modifiedTime; }
            set { modifiedTime = value; }
        }
        public static List<CustomControlDefinition> customControls { get { return customControlList; } }
        #endregion
        #region Public Constructor
        /// <summary>
        /// Creates the collections that ClearFields and Reset use. Setting captureDesignControls
        /// makes the first ClearFields record the designer-placed children before it removes them.
        /// </summary>
        public AutoFieldsControl()
        {
            nodes = new List<Node>();
            references = new Dictionary<string, ReferenceInfo>();
            processedKeys = new HashSet<string>();
            rejectedPatterns = new HashSet<Regex>();
            designControls = new List<Control>();
            captureDesignControls = true;
            modifiedTime = minModifiedTime = defaultModifiedTime;
            Tracker.Set(this);
        }
        #endregion
        #region
        protected override DevExpress.XtraEditors.Controls.BorderStyles DefaultBorderStyle => DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        /// <summary>
        /// Only at design time, draws a cross and a frame inside the padding so the borderless
        /// panel can be seen. For example, a 200x100 panel with padding 5 gets a line from (5,5) to
        /// (194,94) and a 189x89 rectangle.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!DesignMode)
                return;
            Graphics g = e.Graphics;
            Pen pen = SystemPens.ControlDark;
            int leftX = Padding.Left;
            int topY = Padding.Top;
            int rightX = Size.Width - Padding.Right - 1;
            int bottomY = Size.Height - Padding.Bottom - 1;
            g.DrawLine(pen, leftX, topY, rightX, bottomY);
            g.DrawLine(pen, rightX, topY, leftX, bottomY);
            g.DrawRectangle(pen, leftX, topY, Size.Width - 1 - Padding.Horizontal, Size.Height - 1 - Padding.Vertical);
        }
        /// <summary>
        /// When positive, caps columnWidth. The default of 0 leaves it uncapped.
        /// </summary>
        [DefaultValue(0)]
        public int maxSize
        {
            get { return maxSizeValue; }
            set { maxSizeValue = value; }
        }
        /// <summary>
        /// When true, EndInit skips the automatic Reset and OnResize does nothing while
        /// columnPositions is null, so the caller must call Init or Reset itself.
        /// </summary>
        [DefaultValue(false)]
        public bool delayInit
        {
            get { return delayInitValue; }
            set { delayInitValue = value; }
        }
        #endregion
        #region Private object
        List<Node> nodes;
        object currentObject;
        Dictionary<object, double> scales;
        Dictionary<string, DataDefinitionAttribute> fieldDefinitions;
        Dictionary<string, ClassDefinitionAttribute> classDefinitions;
        /// <summary>
        /// Checked in EndInit together with delayInit. While set, EndInit does not build the
        /// fields.
        /// </summary>
        internal bool initSuspended;

        /// <summary>
        /// Counts how many hRow units fit across the width, with a minimum of 1, and caps the count
        /// by maxSize when set. With Size.Width 399 and hRow 20 this gives (399+1)/20 = 20, and a
        /// maxSize of 12 lowers it to 12.
        /// </summary>
        private int columnWidth { get {
                int result = Math.Max(1, (Size.Width + 1) / this.hRow);
                if (this.maxSize > 0)
                    return Math.Min(result, this.maxSize);
                return result; } }
        #endregion
        #region Private field and property
        HashSet<string> acceptedKeys;
        List<String> attributeKeys;
        Dictionary<string, ReferenceInfo> references;
        public bool useAccordion
        {
            get
            {
                return this.accordion;
            }
            set
            {
                this.accordion = value;
            }
        }
        HashSet<string> rejectedKeys;
        HashSet<string> acceptedClasses;
        HashSet<string> processedKeys;
        HashSet<Regex> rejectedPatterns;
        string prefix;
        bool layoutLocked;
        bool ignoreMainClass;
        List<Control> designControls;
        bool captureDesignControls;
        int lastWidth;
        XtraTabControl tabControl;
        string messagePrefix;
        int blockWidth;
        LabelPositionType labelPosition;
        int modifiedTime;
        int maxSizeValue;
        bool delayInitValue;
        bool accordion;
        #endregion
        #region Public virtual method
        /// <summary>
        /// Does nothing; the build happens in EndInit instead.
        /// </summary>
        public override void BeginInit()
        {

        }
        #endregion
        #region Private Method
        /// <summary>
        /// Only on its first call, copies the current child controls into designControls before
        /// Controls.Clear removes them, so those controls stay referenced. Later calls only drop
        /// the current object, the scales, the child controls and the nodes.
        /// </summary>
        private void ClearFields()
        {
            if (captureDesignControls)
            {
                captureDesignControls = false;
                foreach (Control a in this.Controls)
                {
                    designControls.Add(a);
                }
            }
            currentObject = null;
            scales = null;
            this.Controls.Clear();
            nodes.Clear();
        }
        #endregion
        #region Public Method
        /// <summary>
        /// Same as calling Reset().
        /// </summary>
        public void Init()
        {
            Reset();
        }
        /// <summary>
        /// With no OnInit subscriber the panel is just cleared. Otherwise the handlers fill an
        /// OnInitArgs, its settings replace the stored ones, and a null args.obj clears the panel
        /// instead of building it.
        /// </summary>
        public void Reset()
        {
            if (initHandler != null)
            {
                messagePrefix = null;
                // Walks up the parent chain and stops at the first ancestor whose MessagePrefix is
                // not null. An ILocalizerPrefix ancestor that returns null does not stop the
                // search.
                for (Control a = this.Parent; a != null && messagePrefix == null; a = a.Parent)
                {
                    ILocalizerPrefix lp = a as ILocalizerPrefix;
                    if (lp != null)
                        messagePrefix = lp.MessagePrefix;
                }
                // Remembers the selected page before tabControl is dropped, so the rebuilt tab
                // control can select it again. Index 2, for example, is restored only if the new
                // control has at least 3 pages.
                int tempIndex = tabControl != null ? tabControl.SelectedTabPageIndex : 0;
                tabControl = null;
                var args = new OnInitArgs();
                // When several handlers are subscribed, each runs in turn on the same args, so a
                // later handler can overwrite values an earlier one set.
                initHandler(this, args);
                this.fieldDefinitions = args.vFields;
                this.classDefinitions = args.vClasses;
                this.attributeKeys = args.vAttributeKeys;
                this.acceptedKeys = args.vAccept;
                this.rejectedKeys = args.vReject;
                this.acceptedClasses = args.vAcceptClasses;
                scales = args.vScale;
                prefix = args.prefix;
                ignoreMainClass = args.ignoreMainClass;
                if (args.obj != null)
                {
                    BuildFields(args.obj, args.vScale);
                    // OnAfterInit is raised only when fields were actually built, not when the
                    // panel was cleared.
                    if (afterInitHandler != null)
                        afterInitHandler(this, EventArgs.Empty);
                }
                else
                    ClearFields();
                if (tabControl != null && tempIndex >= 0 && tempIndex < tabControl.TabPages.Count)
                    tabControl.SelectedTabPageIndex = tempIndex;
            }
            else
                ClearFields();
        }
        /// <summary>
        /// Turns each rejected key that contains * into an anchored regex in which * matches any
        /// run of characters. For example, "Temp*" becomes ^Temp.*$, which matches "Temp" and
        /// "TempValue". Keys without * produce no pattern, and clearing first keeps repeated calls
        /// from piling up patterns.
        /// </summary>
        private void UpdateRejectPatterns()
        {
            rejectedPatterns.Clear();
            foreach (string key in rejectedKeys.Where(key => key.Contains("*")))
                rejectedPatterns.Add(new Regex("^" + Regex.Escape(key).Replace("\\*", ".*") + "$"));
        }
        /// <summary>
        /// Applies an already filled OnInitArgs without raising OnInit. Unlike Reset(), it leaves
        /// the stored scales, messagePrefix and tab selection unchanged and does not raise
        /// OnAfterInit. When args.obj is null the existing controls stay as they are.
        /// </summary>
        public void Reset(OnInitArgs args)
        {
            this.fieldDefinitions = args.vFields;
            this.classDefinitions = args.vClasses;
            this.attributeKeys = args.vAttributeKeys;
            this.acceptedKeys = args.vAccept;
            this.rejectedKeys = args.vReject;
            this.acceptedClasses = args.vAcceptClasses;
            prefix = args.prefix;
            ignoreMainClass = args.ignoreMainClass;
            if (args.obj != null)
                BuildFields(args.obj, args.vScale);
        }
        public void Populate()
        {
            Tracker.Populate(this);
        }
        /// <summary>
        /// Reloads every node's value using the scales kept from the last Reset, without rebuilding
        /// any controls.
        /// </summary>
        public void RefreshFields()
        {
            if (nodes == null)
                return;
            foreach (var n in nodes)
                n.LoadValue(scales, true);
        }
        /// <summary>
        /// Runs after designer initialisation and builds the fields here, unless delayInit or
        /// initSuspended is set.
        /// </summary>
        public override void EndInit()
        {
            if (this.delayInit || initSuspended)
            {
                return;
            }
            Reset();
        }
        #endregion
        #region Delegate
        #endregion
        #region Public Delegate Event
        /// <summary>
        /// Handlers are combined into the private initHandler field, which Reset tests for null and
        /// invokes directly.
        /// </summary>
        public event OnInitEvent OnInit
        {
            add { initHandler = (OnInitEvent)Delegate.Combine(initHandler, value); }
            remove { initHandler = (OnInitEvent)Delegate.Remove(initHandler, value); }
        }
        public event EventHandler OnAfterInit
        {
            add { afterInitHandler = (EventHandler)Delegate.Combine(afterInitHandler, value); }
            remove { afterInitHandler = (EventHandler)Delegate.Remove(afterInitHandler, value); }
        }
        public event OnButtonClickEvent OnButtonClick
        {
            add { buttonClickHandler = (OnButtonClickEvent)Delegate.Combine(buttonClickHandler, value); }
            remove { buttonClickHandler = (OnButtonClickEvent)Delegate.Remove(buttonClickHandler, value); }
        }
        public event OnPopulateSelectEvent OnPopulateSelect
        {
            add { populateSelectHandler = (OnPopulateSelectEvent)Delegate.Combine(populateSelectHandler, value); }
            remove { populateSelectHandler = (OnPopulateSelectEvent)Delegate.Remove(populateSelectHandler, value); }
        }
        /// <summary>
        /// This event is static, so a handler added here is stored in defaultPopulateSelectHandler
        /// and shared by every instance.
        /// </summary>
        public static event OnPopulateSelectEvent OnPopulateSelectDefault
        {
            add { defaultPopulateSelectHandler = (OnPopulateSelectEvent)Delegate.Combine(defaultPopulateSelectHandler, value); }
            remove { defaultPopulateSelectHandler = (OnPopulateSelectEvent)Delegate.Remove(defaultPopulateSelectHandler, value); }
        }
        public event OnDefaultValueEvent OnDefaultValue
        {
            add { defaultValueHandler = (OnDefaultValueEvent)Delegate.Combine(defaultValueHandler, value); }
            remove { defaultValueHandler = (OnDefaultValueEvent)Delegate.Remove(defaultValueHandler, value); }
        }
        #endregion
        #region Protected Event
        /// <summary>
        /// Measured on first use. It shows an 800x600 form, kept out of the taskbar, holding a
        /// one-page XtraTabControl, then takes the tab control's width minus the page's client
        /// width. The result is cached in tabBorderWidthValue and the form is disposed; the cache
        /// counts as empty only while the value is 0.
        /// </summary>
        private static int tabBorderWidth { get {
                if (tabBorderWidthValue == 0)
                {
                    var aForm = new Form();
                    var tab = new XtraTabControl();
                    tab.TabPages.Add("");
                    aForm.Controls.Add(tab);
                    aForm.ShowInTaskbar = false;
                    aForm.Location = new Point(100, 100);
                    aForm.Size = new Size(800, 600);
                    aForm.StartPosition = FormStartPosition.Manual;
                    aForm.Show();
                    tab.SelectedTabPageIndex = 0;
                    int tabWidth = tab.Width;
                    Size pageSize = tab.TabPages[0].ClientSize;
                    tabBorderWidthValue = tabWidth - pageSize.Width;
                    aForm.Dispose();
                }
                return tabBorderWidthValue;
            } }
        #endregion
        #region Private
        AutoFieldsControl.OnInitEvent initHandler;
        EventHandler afterInitHandler;
        AutoFieldsControl.OnButtonClickEvent buttonClickHandler;
        AutoFieldsControl.OnPopulateSelectEvent populateSelectHandler;
        internal static AutoFieldsControl.OnPopulateSelectEvent defaultPopulateSelectHandler = null;
        AutoFieldsControl.OnDefaultValueEvent defaultValueHandler;

        /// <summary>
        /// Does nothing when positions is already set, which is why OnResize nulls columnPositions
        /// to force new positions. Otherwise it adds one entry per two counted items, each width -
        /// 1 past the previous one. With width 100 and count 5, f is 97 and the loop runs for i =
        /// 0, 2 and 4, giving 101, 200 and 299.
        /// </summary>
        private static void BuildColumnPositions(ref List<int> positions, int left, int width, int top, int height, int count, bool vertical, bool reversed)
        {
            if (positions != null)
                return;
            positions = new List<int>();
            int f = width - 3;
            int p = 4;
            for (int i = 0; i < count; i += 2)
            {
                p += f;
                positions.Add(p);
                p += 2;
            }
        }

        static int tabBorderWidthValue = 0;
        internal List<int> columnPositions;
        Timer modifiedTimer;
        DateTime lastModified;
        #endregion
        #region Protected method
        /// <summary>
        /// Skips the rebuild at design time, while the layout is locked, while a delayed init has
        /// produced no column positions yet, when the width equals lastWidth, or when the width is
        /// 0. Otherwise it clears columnPositions so the columns are recomputed for the new width,
        /// rebuilds the current object's fields with the stored scales, and raises OnAfterInit.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.DesignMode || layoutLocked || this.delayInit && columnPositions == null || lastWidth == Width || Size.Width == 0)
                return;
            columnPositions = null;
            BuildFields(currentObject, scales);
            if (afterInitHandler != null)
                afterInitHandler(this, EventArgs.Empty);
        }
        #endregion
        Control currentControl;
        AutoFieldsControl.OnChangeFieldEvent changeFieldHandler;
        EventHandler modifiedHandler;
        AutoFieldsControl.OnVisibleEvent visibleHandler;
        AutoFieldsControl.OnEnabledEvent enabledHandler;
    }
}
