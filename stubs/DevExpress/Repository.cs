// Stand-in for DevExpress.XtraEditors.Repository (DevExpress WinForms suite): the settings objects
// ("Properties") of the editors; each editor applies them to the Windows Forms control it wraps.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool readOnly;
        int lockCount;
        public RepositoryItem() { Appearance = new AppearanceObject(); Appearance.Changed += delegate { OnPropertiesChanged(); }; }
        /// <summary>Raised when a setting changes, so the owning editor can apply it.</summary>
        public event EventHandler PropertiesChanged;
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public AppearanceObject Appearance { get; private set; }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
        /// <summary>
        /// Only the setters with a body raise PropertiesChanged in this stub. DevExpress notifies
        /// the owner on every setting change.
        /// </summary>
        public bool AllowFocused { get; set; } = true;
        public string NullText { get; set; }
        public object Tag { get; set; }
        public bool AutoHeight { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public virtual string EditorTypeName { get { return GetType().Name.Replace("RepositoryItem", string.Empty); } }
        internal BaseEdit OwnerEdit { get; set; }

        public virtual void BeginInit() { lockCount++; }
        public virtual void EndInit() { if (--lockCount <= 0) { lockCount = 0; OnPropertiesChanged(); } }

        /// <summary>Copies the settings of another item of the same kind.</summary>
        public virtual void Assign(RepositoryItem item)
        {
            // Appearance is not copied here, whereas the DevExpress Assign also copies the item's
            // appearance.
            if (item == null) return;
            readOnly = item.ReadOnly;
            AllowFocused = item.AllowFocused;
            NullText = item.NullText;
            Tag = item.Tag;
            AutoHeight = item.AutoHeight;
            BorderStyle = item.BorderStyle;
            EditValueChangedFiringMode = item.EditValueChangedFiringMode;
            OnPropertiesChanged();
        }

        protected internal virtual void OnPropertiesChanged()
        {
            if (lockCount > 0) return;
            PropertiesChanged?.Invoke(this, EventArgs.Empty);
        }
        internal void RaiseEditValueChanged(object sender) { EditValueChanged?.Invoke(sender, EventArgs.Empty); }
        internal bool RaiseEditValueChanging(object sender, ChangingEventArgs e) { EditValueChanging?.Invoke(sender, e); return !e.Cancel; }

        /// <summary>Makes the editor that shows this item in a grid cell.</summary>
        public virtual BaseEdit CreateEditor() { return new TextEdit(); }
    }

    /// <summary>How a value is turned into display text.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }
        public string Format(object value)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            IFormattable f = value as IFormattable;
            return f != null && !string.IsNullOrEmpty(FormatString) ? f.ToString(FormatString, null) : value.ToString();
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        int maxLength;
        public RepositoryItemTextEdit() { Mask = new MaskProperties(); DisplayFormat = new FormatInfo(); EditFormat = new FormatInfo(); }
        public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }
        public MaskProperties Mask { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }
        public FormatInfo EditFormat { get; private set; }
        public override BaseEdit CreateEditor() { return new TextEdit(); }
        public override void Assign(RepositoryItem item)
        {
            // EditFormat and Mask.MaskType are not copied in this stub; DevExpress copies them
            // too.
            RepositoryItemTextEdit t = item as RepositoryItemTextEdit;
            if (t != null)
            {
                maxLength = t.MaxLength;
                Mask.EditMask = t.Mask.EditMask;
                Mask.UseMaskAsDisplayFormat = t.Mask.UseMaskAsDisplayFormat;
                DisplayFormat.FormatType = t.DisplayFormat.FormatType;
                DisplayFormat.FormatString = t.DisplayFormat.FormatString;
            }
            base.Assign(item);
        }
        /// <summary>The display text of a value: through the mask when it formats the display, else the display format.</summary>
        public virtual string GetDisplayText(object value)
        {
            if (Mask.UseMaskAsDisplayFormat && !string.IsNullOrEmpty(Mask.EditMask) && value is IFormattable)
                return ((IFormattable)value).ToString(Mask.EditMask, null);
            return DisplayFormat.Format(value);
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public override BaseEdit CreateEditor() { return new MemoEdit(); }
    }

    public class EditorButton
    {
        public EditorButton() { Visible = true; }
        public EditorButton(ButtonPredefines kind) : this() { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public object Tag { get; set; }
    }

    public class EditorButtonCollection : CollectionBase
    {
        public EditorButton this[int index] { get { return (EditorButton)List[index]; } }
        public int Add(EditorButton button) { return List.Add(button); }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons = new EditorButtonCollection(); Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis)); }
        public EditorButtonCollection Buttons { get; private set; }
        public TextEditStyles TextEditStyle { get; set; }
        public override BaseEdit CreateEditor() { return new ButtonEdit(); }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal minValue, maxValue, increment = 1;
        bool isFloatValue = true;
        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public decimal Increment { get { return increment; } set { increment = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }
        public override BaseEdit CreateEditor() { return new SpinEdit(); }
        public override void Assign(RepositoryItem item)
        {
            RepositoryItemSpinEdit s = item as RepositoryItemSpinEdit;
            if (s != null)
            {
                minValue = s.MinValue;
                maxValue = s.MaxValue;
                increment = s.Increment;
                isFloatValue = s.IsFloatValue;
            }
            base.Assign(item);
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public ShowDropDown ShowDropDown { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public override BaseEdit CreateEditor() { return new DateEdit(); }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items = CreateItems(); }
        protected virtual ComboBoxItemCollection CreateItems() { return new ComboBoxItemCollection(this); }
        public ComboBoxItemCollection Items { get; private set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public override BaseEdit CreateEditor() { return new ComboBoxEdit(); }
    }

    public class RepositoryItemFontEdit : RepositoryItemComboBox
    {
        public override BaseEdit CreateEditor() { return new FontEdit(); }
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        protected override ComboBoxItemCollection CreateItems() { return new ImageComboBoxItemCollection(this); }
        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
        public override BaseEdit CreateEditor() { return new ImageComboBoxEdit(); }
        public override void Assign(RepositoryItem item)
        {
            RepositoryItemImageComboBox c = item as RepositoryItemImageComboBox;
            if (c != null && c != this)
            {
                Items.Clear();
                foreach (ImageComboBoxItem i in c.Items) Items.Add(new ImageComboBoxItem(i.Description, i.Value, i.ImageIndex));
            }
            base.Assign(item);
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemPopupBase
    {
        public RepositoryItemLookUpEdit() { Columns = new LookUpColumnInfoCollection(); }
        object dataSource;
        public object DataSource { get { return dataSource; } set { dataSource = value; OnPropertiesChanged(); } }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool ShowHeader { get; set; } = true;
        public LookUpColumnInfoCollection Columns { get; private set; }
        public override BaseEdit CreateEditor() { return new LookUpEdit(); }
    }

    public class CheckBoxOptions
    {
        public CheckBoxStyle Style { get; set; }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = string.Empty;
        public RepositoryItemCheckEdit() { CheckBoxOptions = new CheckBoxOptions(); }
        public string Caption { get { return caption; } set { caption = value; OnPropertiesChanged(); } }
        public CheckBoxOptions CheckBoxOptions { get; private set; }
        public CheckStyles CheckStyle { get; set; }
        public int RadioGroupIndex { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public DefaultBoolean AllowHtmlDraw { get; set; }
        public override BaseEdit CreateEditor() { return new CheckEdit(); }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric, DateTime, RegEx, Simple }
    public class MaskProperties
    {
        public string EditMask { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
        public MaskType MaskType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Registrator
{
    [AttributeUsage(AttributeTargets.Class)]
    public class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
        public string RegisterMethodName { get; private set; }
    }
}
