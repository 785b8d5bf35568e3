// Stand-in for the DevExpress.XtraEditors editors (DevExpress WinForms suite). BaseEdit is a
// Control that hosts one Windows Forms control doing the editing and keeps EditValue in step with
// it: TextEdit/ButtonEdit/MemoEdit on TextBox, SpinEdit on NumericUpDown, CheckEdit on CheckBox,
// DateEdit on DateTimePicker, ComboBoxEdit/ImageComboBoxEdit/LookUpEdit/FontEdit on ComboBox,
// ColorEdit on a Button with a ColorDialog.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control
    {
        static ErrorProvider errorProvider;
        readonly RepositoryItem properties;
        object editValue;
        bool loaded;
        ToolTip toolTip;
        string toolTipText, errorText;
        protected bool updatingInner;

        public BaseEdit()
        {
            properties = CreateRepositoryItem();
            properties.OwnerEdit = this;
            properties.PropertiesChanged += delegate { OnPropertiesChanged(); };
            InnerControl = CreateInnerControl();
            if (InnerControl != null)
            {
                InnerControl.Dock = DockStyle.Fill;
                InnerControl.GotFocus += delegate { OnGotFocus(EventArgs.Empty); };
                InnerControl.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(e); };
                InnerControl.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
                InnerControl.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
                Controls.Add(InnerControl);
                Size = new Size(100, CalcMinHeight());
            }
        }

        /// <summary>The Windows Forms control doing the editing (null for an editor that draws itself).</summary>
        protected internal Control InnerControl { get; private set; }
        protected virtual Control CreateInnerControl() { return null; }
        protected virtual RepositoryItem CreateRepositoryItem() { return new RepositoryItem(); }
        public RepositoryItem Properties { get { return properties; } }
        public virtual string EditorTypeName { get { return GetType().Name; } }

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event EventHandler Modified;

        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                ChangingEventArgs e = new ChangingEventArgs(editValue, value);
                EditValueChanging?.Invoke(this, e);
                if (e.Cancel || !properties.RaiseEditValueChanging(this, e))
                {
                    ShowValue(editValue);
                    return;
                }
                editValue = e.NewValue;
                ShowValue(editValue);
                RaiseEditValueChanged();
            }
        }
        public bool IsModified { get; set; }
        public bool ReadOnly { get { return properties.ReadOnly; } set { properties.ReadOnly = value; } }
        public BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// This is only stored, so the tooltip shows its text as is, tags included. DevExpress
        /// formats HTML tags in the tooltip when this is on.
        /// </summary>
        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }
        public string ToolTip
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                if (toolTip == null) toolTip = new ToolTip();
                toolTip.SetToolTip(this, value);
                if (InnerControl != null) toolTip.SetToolTip(InnerControl, value);
            }
        }
        /// <summary>The error shown beside the editor; an empty text removes it.</summary>
        public string ErrorText
        {
            get { return errorText; }
            set
            {
                errorText = value;
                if (errorProvider == null) errorProvider = new ErrorProvider();
                // An ErrorProvider puts the error icon outside the editor here, while DevExpress
                // draws it inside the edit box.
                errorProvider.SetError(this, value ?? string.Empty);
            }
        }

        protected virtual void RaiseEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            properties.RaiseEditValueChanged(this);
        }
        protected virtual void RaiseModified()
        {
            IsModified = true;
            Modified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Shows value in the inner control.</summary>
        protected virtual void ShowValue(object value) { }
        /// <summary>The value the inner control holds now.</summary>
        protected virtual object ReadValue() { return editValue; }

        /// <summary>Takes the value the user typed or picked into EditValue.</summary>
        protected void OnInnerValueChanged()
        {
            if (updatingInner) return;
            object v = ReadValue();
            if (Equals(v, editValue)) return;
            RaiseModified();
            EditValue = v;
        }

        /// <summary>Commits a pending edit of the inner control; true when the value is accepted.</summary>
        public virtual bool DoValidate()
        {
            if (InnerControl != null && !properties.ReadOnly) OnInnerValueChanged();
            CancelEventArgs e = new CancelEventArgs();
            OnValidating(e);
            return !e.Cancel;
        }

        protected internal virtual void OnPropertiesChanged()
        {
            if (InnerControl == null) { Invalidate(); return; }
            ApplyProperties();
            properties.Appearance.ApplyTo(InnerControl);
        }
        protected virtual void ApplyProperties() { }

        public virtual int CalcMinHeight() { return InnerControl != null ? InnerControl.PreferredSize.Height : 20; }
        protected virtual bool FixedHeight { get { return InnerControl != null && properties.AutoHeight; } }
        protected virtual void UpdateFixedHeight()
        {
            if (FixedHeight) Height = CalcMinHeight();
        }
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (FixedHeight && InnerControl != null) height = CalcMinHeight();
            base.SetBoundsCore(x, y, width, height, specified);
        }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); UpdateFixedHeight(); }

        /// <summary>Called once, when the editor is first created on screen.</summary>
        protected virtual void OnLoaded() { }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (loaded) return;
            loaded = true;
            OnPropertiesChanged();
            OnLoaded();
        }

        protected string ToText(object value)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            RepositoryItemTextEdit t = properties as RepositoryItemTextEdit;
            return t != null ? t.GetDisplayText(value) : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    public class TextEdit : BaseEdit
    {
        protected override Control CreateInnerControl()
        {
            TextBox box = new TextBox();
            box.TextChanged += delegate { OnInnerValueChanged(); };
            return box;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        protected TextBox TextBox { get { return InnerControl as TextBox; } }
        public override string Text { get { return InnerControl != null ? InnerControl.Text : base.Text; } set { EditValue = value; } }
        public void SelectAll() { TextBox?.SelectAll(); }
        protected override void ShowValue(object value)
        {
            if (InnerControl == null) return;
            updatingInner = true;
            try { InnerControl.Text = ToText(value); }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { return InnerControl.Text; }
        protected override void ApplyProperties()
        {
            TextBox box = TextBox;
            if (box == null) return;
            box.ReadOnly = Properties.ReadOnly;
            // A MaxLength of zero caps typing at 32767 characters here, while in DevExpress zero
            // means no limit.
            box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            box.BorderStyle = BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
        }
    }

    public class MemoEdit : TextEdit
    {
        protected override Control CreateInnerControl()
        {
            TextBox box = (TextBox)base.CreateInnerControl();
            box.Multiline = true;
            box.ScrollBars = ScrollBars.Vertical;
            box.AcceptsReturn = true;
            return box;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoEdit(); }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
        protected override bool FixedHeight { get { return false; } }
    }

    /// <summary>A text box with buttons at its right edge.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel buttonPanel;
        public ButtonEdit()
        {
            if (!HasButtons) return;
            buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
            Controls.Add(buttonPanel);
            BuildButtons();
        }
        protected virtual bool HasButtons { get { return true; } }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        void BuildButtons()
        {
            buttonPanel.Controls.Clear();
            foreach (EditorButton b in Properties.Buttons)
            {
                if (!b.Visible) continue;
                EditorButton editorButton = b;
                Button button = new Button { Text = b.Caption ?? (b.Kind == ButtonPredefines.Ellipsis ? "..." : string.Empty), Width = 22, Margin = Padding.Empty, Dock = DockStyle.Right };
                button.MouseDown += delegate { OnButtonPressed(editorButton); };
                button.Click += delegate { OnClickButton(editorButton); };
                buttonPanel.Controls.Add(button);
            }
        }
        protected virtual void OnButtonPressed(EditorButton button) { ButtonPressed?.Invoke(this, new ButtonPressedEventArgs(button)); }
        protected virtual void OnClickButton(EditorButton button) { ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button)); }
        /// <summary>Presses the button as the user would.</summary>
        public void PerformClick(EditorButton button) { OnButtonPressed(button); OnClickButton(button); }
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            if (buttonPanel != null) BuildButtons();
            if (TextBox != null && Properties.TextEditStyle != TextEditStyles.Standard) TextBox.ReadOnly = true;
        }
    }

    public class BaseSpinEdit : ButtonEdit
    {
        protected override bool HasButtons { get { return false; } }
    }

    /// <summary>A numeric editor on a NumericUpDown; EditValue is a decimal (or null when empty).</summary>
    public class SpinEdit : BaseSpinEdit
    {
        protected override Control CreateInnerControl()
        {
            NumericUpDown n = new NumericUpDown { Minimum = decimal.MinValue, Maximum = decimal.MaxValue };
            n.ValueChanged += delegate { OnInnerValueChanged(); };
            n.TextChanged += delegate { if (n.Focused) OnInnerValueChanged(); };
            return n;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }
        NumericUpDown UpDown { get { return (NumericUpDown)InnerControl; } }
        public override string EditorTypeName { get { return "SpinEdit"; } }
        public override int CalcMinHeight() { return UpDown.PreferredHeight; }
        public override object EditValue
        {
            get { return base.EditValue; }
            set { base.EditValue = ToDecimal(value); }
        }
        public decimal Value { get { object v = EditValue; return v is decimal ? (decimal)v : 0m; } set { EditValue = value; } }

        object ToDecimal(object value)
        {
            if (value == null || value == DBNull.Value || value is decimal) return value;
            string s = value as string;
            if (s != null)
            {
                decimal d;
                if (s.Trim().Length == 0) return null;
                return decimal.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? Clamp(d) : base.EditValue;
            }
            return value is IConvertible ? Clamp(Convert.ToDecimal(value, CultureInfo.InvariantCulture)) : value;
        }
        decimal Clamp(decimal d)
        {
            if (Properties.MinValue == 0m && Properties.MaxValue == 0m) return d;
            return Math.Min(Math.Max(d, Properties.MinValue), Properties.MaxValue);
        }
        protected override void ShowValue(object value)
        {
            updatingInner = true;
            try
            {
                if (value is decimal)
                {
                    UpDown.Value = Math.Min(Math.Max((decimal)value, UpDown.Minimum), UpDown.Maximum);
                    UpDown.Text = ToText(value);
                }
                else
                    UpDown.Text = string.Empty;
            }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { return ToDecimal(UpDown.Text); }
        protected override void ApplyProperties()
        {
            RepositoryItemSpinEdit p = Properties;
            updatingInner = true;
            try
            {
                bool limits = p.MinValue != 0m || p.MaxValue != 0m;
                UpDown.Minimum = limits ? p.MinValue : decimal.MinValue;
                UpDown.Maximum = limits ? p.MaxValue : decimal.MaxValue;
                UpDown.Increment = p.Increment;
                UpDown.ReadOnly = p.ReadOnly;
                UpDown.InterceptArrowKeys = !p.ReadOnly;
                string mask = p.Mask.EditMask ?? string.Empty;
                int dot = mask.IndexOf('.');
                int maskDecimals = 0;
                if (dot >= 0) while (dot + 1 + maskDecimals < mask.Length && mask[dot + 1 + maskDecimals] == '0') maskDecimals++;
                int incDecimals = (decimal.GetBits(p.Increment)[3] >> 16) & 0xFF;
                UpDown.DecimalPlaces = p.IsFloatValue ? Math.Max(maskDecimals, incDecimals) : 0;
                UpDown.ThousandsSeparator = mask.Contains(",");
            }
            finally { updatingInner = false; }
            ShowValue(EditValue);
        }
    }

    public class CheckEdit : BaseEdit
    {
        protected override Control CreateInnerControl()
        {
            CheckBox box = new CheckBox { AutoCheck = true };
            box.CheckStateChanged += delegate { OnInnerValueChanged(); };
            return box;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
        CheckBox Box { get { return (CheckBox)InnerControl; } }
        public bool Checked { get { return EditValue is bool && (bool)EditValue; } set { EditValue = value; } }
        public CheckState CheckState { get { return Box.CheckState; } set { EditValue = value == CheckState.Indeterminate ? null : (value == CheckState.Checked); } }
        public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; } }
        public event EventHandler CheckedChanged;
        protected override void RaiseEditValueChanged()
        {
            base.RaiseEditValueChanged();
            OnEditValueChanged();
        }
        protected virtual void OnEditValueChanged() { CheckedChanged?.Invoke(this, EventArgs.Empty); }
        protected override void ShowValue(object value)
        {
            updatingInner = true;
            try { Box.CheckState = value is bool ? ((bool)value ? CheckState.Checked : CheckState.Unchecked) : CheckState.Indeterminate; }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { return Box.CheckState == CheckState.Indeterminate ? null : (Box.CheckState == CheckState.Checked); }
        protected override void ApplyProperties()
        {
            Box.Text = Properties.Caption;
            Box.AutoCheck = !Properties.ReadOnly;
        }
        public override int CalcMinHeight() { return Math.Max(19, InnerControl.PreferredSize.Height); }
    }

    public class PopupBaseEdit : ButtonEdit
    {
        protected override bool HasButtons { get { return false; } }
    }

    /// <summary>A date editor on a DateTimePicker; EditValue is a DateTime, or null when unchecked.</summary>
    public class DateEdit : PopupBaseEdit
    {
        protected override Control CreateInnerControl()
        {
            // A null EditValue shows as an unchecked box here. DevExpress has no such checkbox and
            // shows an empty editor for null.
            DateTimePicker p = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };
            p.ValueChanged += delegate { OnInnerValueChanged(); };
            return p;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemDateEdit(); }
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }
        DateTimePicker Picker { get { return (DateTimePicker)InnerControl; } }
        public DateTime DateTime { get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; } set { EditValue = value; } }
        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                string s = value as string;
                DateTime d;
                if (s != null) value = DateTime.TryParse(s, out d) ? d : null;
                base.EditValue = value;
            }
        }
        protected override void ShowValue(object value)
        {
            updatingInner = true;
            try
            {
                if (value is DateTime && (DateTime)value >= Picker.MinDate && (DateTime)value <= Picker.MaxDate) { Picker.Value = (DateTime)value; Picker.Checked = true; }
                else Picker.Checked = false;
            }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { return Picker.Checked ? Picker.Value : null; }
        protected override void ApplyProperties() { Picker.Enabled = !Properties.ReadOnly; }
    }

    /// <summary>A drop-down list on a ComboBox; EditValue is the chosen item.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        protected override Control CreateInnerControl()
        {
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            c.SelectedIndexChanged += delegate { OnInnerValueChanged(); };
            c.TextChanged += delegate { if (c.Focused) OnInnerValueChanged(); };
            return c;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        protected ComboBox Combo { get { return (ComboBox)InnerControl; } }
        public int SelectedIndex { get { return Combo.SelectedIndex; } set { Combo.SelectedIndex = value; } }
        public object SelectedItem { get { return Combo.SelectedItem; } set { EditValue = value; } }
        protected override void ApplyProperties()
        {
            updatingInner = true;
            try
            {
                Combo.Items.Clear();
                foreach (object o in Properties.Items) Combo.Items.Add(o);
                Combo.Enabled = !Properties.ReadOnly;
            }
            finally { updatingInner = false; }
            ShowValue(EditValue);
        }
        protected override void ShowValue(object value)
        {
            updatingInner = true;
            try
            {
                int i = value == null ? -1 : Combo.Items.IndexOf(value);
                Combo.SelectedIndex = i;
                if (i < 0) Combo.Text = ToText(value);
            }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { return Combo.SelectedIndex >= 0 ? Combo.SelectedItem : Combo.Text; }
    }

    /// <summary>A list of fonts by family name; EditValue is the name.</summary>
    public class FontEdit : ComboBoxEdit
    {
        public FontEdit()
        {
            foreach (FontFamily f in FontFamily.Families) Properties.Items.Add(f.Name);
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemFontEdit(); }
        public new RepositoryItemFontEdit Properties { get { return (RepositoryItemFontEdit)base.Properties; } }
    }

    /// <summary>A drop-down list of ImageComboBoxItem; EditValue is the chosen item's Value.</summary>
    public class ImageComboBoxEdit : ComboBoxEdit
    {
        protected override Control CreateInnerControl()
        {
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            c.SelectedIndexChanged += delegate { OnInnerValueChanged(); };
            return c;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemImageComboBox(); }
        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }
        public new ImageComboBoxItem SelectedItem { get { return Combo.SelectedItem as ImageComboBoxItem; } }
        /// <summary>
        /// The list shows the items without their images here, unlike DevExpress, which draws each
        /// item's image beside its text.
        /// </summary>
        protected override void ShowValue(object value)
        {
            updatingInner = true;
            try
            {
                if (Combo.Items.Count != Properties.Items.Count)
                {
                    Combo.Items.Clear();
                    foreach (ImageComboBoxItem i in Properties.Items) Combo.Items.Add(i);
                }
                ImageComboBoxItem item = Properties.Items.GetItem(value);
                Combo.SelectedIndex = item == null ? -1 : Combo.Items.IndexOf(item);
            }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { ImageComboBoxItem i = Combo.SelectedItem as ImageComboBoxItem; return i?.Value; }
    }

    /// <summary>A drop-down list bound to a data source; EditValue is the ValueMember of the chosen row.</summary>
    public class LookUpEdit : PopupBaseEdit
    {
        /// <summary>
        /// The drop-down is a plain list of DisplayMember text here, unlike DevExpress, which drops
        /// down a grid of columns.
        /// </summary>
        protected override Control CreateInnerControl()
        {
            ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            c.SelectedIndexChanged += delegate { OnInnerValueChanged(); };
            return c;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemLookUpEdit(); }
        public new RepositoryItemLookUpEdit Properties { get { return (RepositoryItemLookUpEdit)base.Properties; } }
        ComboBox Combo { get { return (ComboBox)InnerControl; } }
        protected override void ApplyProperties()
        {
            updatingInner = true;
            try
            {
                if (!ReferenceEquals(Combo.DataSource, Properties.DataSource))
                {
                    Combo.DataSource = null;
                    Combo.DisplayMember = Properties.DisplayMember ?? string.Empty;
                    Combo.ValueMember = Properties.ValueMember ?? string.Empty;
                    Combo.DataSource = Properties.DataSource;
                }
                Combo.Enabled = !Properties.ReadOnly;
            }
            finally { updatingInner = false; }
            ShowValue(EditValue);
        }
        protected override void ShowValue(object value)
        {
            updatingInner = true;
            try
            {
                if (Combo.DataSource == null) return;
                if (value == null || value == DBNull.Value) Combo.SelectedIndex = -1;
                else Combo.SelectedValue = value;
            }
            finally { updatingInner = false; }
        }
        protected override object ReadValue() { return Combo.SelectedIndex < 0 ? null : Combo.SelectedValue; }
    }

    /// <summary>A colour swatch button; a click opens a ColorDialog. EditValue is the Color.</summary>
    public class ColorEdit : PopupBaseEdit
    {
        /// <summary>
        /// A click opens the system ColorDialog here, unlike DevExpress, which drops down its own
        /// colour palette.
        /// </summary>
        protected override Control CreateInnerControl()
        {
            Button b = new Button { FlatStyle = FlatStyle.Flat, BackColor = Color.Black };
            b.Click += delegate
            {
                if (Properties.ReadOnly) return;
                using (ColorDialog d = new ColorDialog { Color = Color })
                    if (d.ShowDialog(this) == DialogResult.OK) { RaiseModified(); EditValue = d.Color; }
            };
            return b;
        }
        public Color Color { get { return EditValue is Color ? (Color)EditValue : Color.Empty; } set { EditValue = value; } }
        protected override void ShowValue(object value) { InnerControl.BackColor = value is Color ? (Color)value : SystemColors.Control; }
        protected override object ReadValue() { return InnerControl.BackColor; }
    }
}
