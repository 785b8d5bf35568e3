using BaseLibNet2020;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace TeltaZo
{
public partial class AutoFieldsControl : DevExpress.XtraEditors.PanelControl, System.ComponentModel.ISupportInitialize
{

	/// <summary>
	/// Builds a text or memo editor for a string member, files it into its group and registers it;
	/// returns false when the field is skipped.
	/// </summary>
	private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, StringDefinitionAttribute definition, string name, bool newLine, int separatorSize, MemberInfo member, object owner) {
	// A non-empty acceptedKeys acts as a whitelist: only names it contains get a field.
	if (acceptedKeys.Count > 0) {
	if (!acceptedKeys.Contains(name)) {
	return false;
	} // end if
	} // end if
	// Names in rejectedKeys are excluded even when the whitelist allows them.
	if (rejectedKeys.Contains(name)) {
	return false;
	} // end if
	// With an owner object, only names present in fieldDefinitions are shown; without one, a missing entry in fieldDefinitions
	// is allowed.
	if (!fieldDefinitions.ContainsKey(name) && owner != null) {
	return false;
	} // end if
	DataDefinitionAttribute stored;
	fieldDefinitions.TryGetValue(name, out stored);
	// A string definition stored in fieldDefinitions replaces the attribute, but a memo flag on the attribute
	// still carries over to it.
	StringDefinitionAttribute overrideDefinition = stored as StringDefinitionAttribute;
	if (overrideDefinition != null) {
	if (definition.isMemo) {
	overrideDefinition.isMemo = true;
	} // end if
	definition = overrideDefinition;
	} // end if
	// The innermost class definition from the stack supplies the group defaults; defaultClassDefinition is the
	// fallback when the stack gives nothing.
	AutoFieldsControl.ClassDefinitionAttribute classDefinition = SirioUti.PeekSecure(classStack) ?? defaultClassDefinition ;
	if (!definition.visible) {
	return false;
	} // end if
	// Field group label wins over the class one; no label at all puts the field in the group keyed
	// by the empty string.
	string groupLabel = definition.groupLabel ?? classDefinition.groupLabel ?? String.Empty;
	AutoFieldsControl.StreamHelper group;
	if (groups.ContainsKey(groupLabel)) {
	group = groups[groupLabel];
	} else {
	group = new AutoFieldsControl.StreamHelper {definition= classDefinition};
	// The unlabeled group gets Int32.MinValue so it sorts ahead of every titled group; a titled
	// group keeps the groupIndex of the first field that creates it.
	group.order = String.IsNullOrEmpty(groupLabel) ? Int32.MinValue : definition.groupIndex;
	group.name = NodeSettings.Delocalize(groupLabel, false, false, messagePrefix);
	group.category = classDefinition.size;
	groups[groupLabel] = group;
	} // end if
	// The attribute can only switch newLine on or raise the separator; it never clears what
	// the caller passed.
	if (definition.beginRow) {
	newLine = true;
	} // end if
	if (definition.separatorSize > 0) {
	separatorSize = definition.separatorSize;
	} // end if
	Node node = new AutoFieldsControl.Node(this) {target= owner, member = member, definition = definition, name = name};
	if (!definition.isMemo) {
	DevExpress.XtraEditors.TextEdit editor;
	PropertyInfo property = member as PropertyInfo;
	// A property without a setter gets a plain read-only box, or a button box when hasButton is
	// set; only writable members get the EditDefault editor with its DefaultValue hook.
	if (property != null && !property.CanWrite) {
	if (!definition.hasButton) {
	editor = new DevExpress.XtraEditors.TextEdit();
	} else {
	ButtonEdit buttonEdit = new ButtonEdit();
	// The button handler is created once and cached in a static field, so all button editors share
	// one delegate.
	buttonEdit.ButtonClick += AutoFieldsControl.ButtonHandler.handler ?? (AutoFieldsControl.ButtonHandler.handler = new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(AutoFieldsControl.ButtonHandler.Instance.ButtonPressed));
	editor = buttonEdit;
	} // end if
	editor.Properties.ReadOnly = true;
	} else {
	EditDefault defaultEditor = new EditDefault();
	defaultEditor.OnDefaultValue += this.editor_DefaultValue;
	editor = defaultEditor;
	} // end if
	editor.Tag = node;
	editor.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
	editor.ToolTip = NodeSettings.Delocalize(definition.tooltip, false, false, messagePrefix);
	property = member as PropertyInfo;
	if (property != null) {
	if (!property.CanWrite) {
	editor.Properties.ReadOnly = true;
	editor.Enabled = false;
	} // end if
	} // end if
	if (definition.maxLength > 0) {
	editor.Properties.MaxLength = definition.maxLength;
	} // end if
	// The enabled state overrides the one set above; a property without a setter stays read-only.
	editor.Enabled = definition.enabled;
	editor.Properties.ReadOnly = definition.readOnly || editor.Properties.ReadOnly;
	editor.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(editor_EditValueChanging);
	editor.GotFocus += new EventHandler(editor_GotFocus);
	editor.KeyDown += new System.Windows.Forms.KeyEventHandler(editor_KeyDown);
	node.editor = editor;
	}
	else
	{
	MemoEdit memo = new MemoEdit();
	memo.Tag = node;
	memo.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
	memo.ToolTip = NodeSettings.Delocalize(definition.tooltip, false, false, messagePrefix);
	if (definition.maxLength > 0) {
	memo.Properties.MaxLength = definition.maxLength;
	} // end if
	memo.Enabled = definition.enabled;
	memo.Properties.ReadOnly = definition.readOnly;
	memo.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(editor_EditValueChanging);
	memo.GotFocus += new EventHandler(editor_GotFocus);
	memo.KeyDown += new System.Windows.Forms.KeyEventHandler(editor_KeyDown);
	PropertyInfo property = member as PropertyInfo;
	if (property != null) {
	if (!property.CanWrite) {
	memo.Properties.ReadOnly = true;
	} // end if
	} // end if
	node.editor = memo;
	}
	// Reapplies readOnly after either branch so a read-only definition holds for both text and
	// memo editors.
	if (definition.readOnly) {
	node.editor.Properties.ReadOnly = definition.readOnly;
	} // end if
	node.index = definition.index;
	node.labelSize = definition.labelSize;
	node.editSize = definition.editSize;
	node.newLine = newLine;
	node.separatorSize = separatorSize;
	node.leftOffsetSize = definition.leftOffsetSize;
	node.control = this.GetLabel(definition);
	// Inserts after every node whose index is equal or lower, so equal indexes keep the order they
	// were added in; e.g. existing 1,3,3 and new 3 goes to position 3.
	int position = 0;
	while (position < group.nodes.Count) {
	int index = group.nodes[position].index;
	if (definition.index < index) break ;
	position += 1;
	} // end while
	node.LoadValue(scales, false);
	nodes.Add(node);
	group.nodes.Insert(position, node);
	return true;
	}
	/// <summary>
	/// Builds a spin editor for a numeric member; the filters match the string overload, except
	/// that visibility is checked before and after the fieldDefinitions override.
	/// </summary>
	private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, NumberDefinitionAttribute definition, string name, bool newLine, int separatorSize, MemberInfo member, object owner) {
	if (acceptedKeys.Count > 0) {
	if (!acceptedKeys.Contains(name)) {
	return false;
	} // end if
	} // end if
	if (rejectedKeys.Contains(name)) {
	return false;
	} // end if
	AutoFieldsControl.ClassDefinitionAttribute classDefinition = SirioUti.PeekSecure(classStack) ?? defaultClassDefinition ;
	if (!definition.visible) {
	return false;
	} // end if
	if (owner != null) {
	if (!fieldDefinitions.ContainsKey(name)) {
	return false;
	} // end if
	} // end if
	DataDefinitionAttribute stored;
	fieldDefinitions.TryGetValue(name, out stored);
	NumberDefinitionAttribute overrideDefinition = stored as NumberDefinitionAttribute;
	if (overrideDefinition != null) {
	definition = overrideDefinition;
	} // end if
	if (!definition.visible) {
	return false;
	} // end if
	string groupLabel = definition.groupLabel ?? classDefinition.groupLabel ?? String.Empty;
	AutoFieldsControl.StreamHelper group;
	if (groups.ContainsKey(groupLabel)) {
	group = groups[groupLabel];
	} else {
	group = new AutoFieldsControl.StreamHelper {definition= classDefinition};
	group.order = String.IsNullOrEmpty(groupLabel) ? Int32.MinValue : definition.groupIndex;
	group.name = NodeSettings.Delocalize(groupLabel, false, false, messagePrefix);
	group.category = classDefinition.size;
	groups[groupLabel] = group;
	} // end if
	if (definition.beginRow) {
	newLine = true;
	} // end if
	if (definition.separatorSize > 0) {
	separatorSize = definition.separatorSize;
	} // end if
	Node node = new AutoFieldsControl.Node(this) {name = name};
	node.target = owner;
	node.member = member;
	node.definition = definition;
	// A scale delegate, when present, is evaluated against scales and wins over the fixed scale.
	double scale = definition.unitType != null ? MathUti.ScaleValue(definition.unitType, scales) : definition.scale;
	// A null decimals setting counts as 0 before the scale adjusts it.
	int decimals = NodeCollection.GetDecimals(NodeContext.IsNull(definition.decimals) ? 0 : definition.decimals, scale, false);
	var spin = new SpinEdit();
	spin.ToolTip = NodeSettings.Delocalize(definition.tooltip, false, false, messagePrefix);
	spin.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
	// One step equals the last shown digit: 2 decimals give an increment of 0.01.
	spin.Properties.Increment = (decimal)Math.Pow(10, -decimals);
	spin.Properties.IsFloatValue = decimals > 0;
	// Limits are stored in unscaled units and multiplied by scale: min 5 with scale 100 gives 500.
	// A single given limit leaves the other side at the Int32 range.
	if (!double.IsNaN(definition.min)) {
	spin.Properties.MinValue = (decimal)(definition.min * scale);
	if (double.IsNaN(definition.max)) {
	spin.Properties.MaxValue = new decimal(Int32.MaxValue);
	} // end if
	} // end if
	if (!double.IsNaN(definition.max)) {
	spin.Properties.MaxValue = (decimal)(definition.max * scale);
	if (double.IsNaN(definition.min)) {
	spin.Properties.MinValue = new decimal(Int32.MinValue);
	} // end if
	} // end if
	spin.Properties.Mask.UseMaskAsDisplayFormat = true;
	spin.Enabled = definition.enabled;
	spin.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(editor_EditValueChanging);
	spin.GotFocus += new EventHandler(editor_GotFocus);
	spin.KeyDown += new System.Windows.Forms.KeyEventHandler(editor_KeyDown);
	PropertyInfo property = member as PropertyInfo;
	if (property != null) {
	if (!property.CanWrite) {
	spin.Properties.ReadOnly = true;
	} // end if
	} // end if
	// Mask has a positive section with a literal plus sign, plus a decimal variant when decimals
	// is above 0; a unit is appended only when unitTarget is 0.
	string mask = "'" + Convert.ToChar("+") + "' #,##0;" ;
	if (decimals > 0) {
	mask = mask + "'" + Convert.ToChar("+") + "' #,##0." + new string('0', decimals);
	} // end if
	if (!String.IsNullOrEmpty(definition.measureUnit) && definition.unitTarget == 0) {
	mask = mask + "[" + definition.measureUnit;
	} // end if
	spin.Properties.Mask.EditMask = mask;
	spin.Tag = node;
	// Applied after the setter check; a property without a setter stays read-only.
	spin.Properties.ReadOnly = definition.readOnly || spin.Properties.ReadOnly;
	node.editor = spin;
	node.index = definition.index;
	node.labelSize = definition.labelSize;
	node.editSize = definition.editSize;
	node.newLine = newLine;
	node.separatorSize = separatorSize;
	// The scale delegate and decimal count stay on the node for later value conversion.
	node.unitType = definition.unitType;
	node.leftOffsetSize = definition.leftOffsetSize;
	node.decimalPlaces = decimals;
	node.control = this.GetLabel(definition);
	LabelControl label = node.control as LabelControl;
	if (label != null) {
	label.Appearance.TextOptions.HAlignment = definition.alignment == System.Drawing.StringAlignment.Near ? HorzAlignment.Near : definition.alignment == System.Drawing.StringAlignment.Far ? HorzAlignment.Far : HorzAlignment.Center;
	} // end if
	int position = 0;
	while (position < group.nodes.Count) {
	int index = group.nodes[position].index;
	if (definition.index < index) break ;
	position += 1;
	} // end while
	node.LoadValue(scales, false);
	nodes.Add(node);
	group.nodes.Insert(position, node);
	return true;
	}
	/// <summary>
	/// Builds a custom control through VectorAttribute.Create; unlike the other overloads no
	/// definition override from fieldDefinitions is applied.
	/// </summary>
	private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, CustomControlDefinitionAttribute definition, string name, bool newLine, int separatorSize, MemberInfo member, object owner) {
	if (acceptedKeys.Count > 0) {
	if (!acceptedKeys.Contains(name)) {
	return false;
	} // end if
	} // end if
	if (rejectedKeys.Contains(name)) {
	return false;
	} // end if
	AutoFieldsControl.ClassDefinitionAttribute classDefinition = SirioUti.PeekSecure(classStack) ?? defaultClassDefinition ;
	if (!definition.visible) {
	return false;
	} // end if
	if (owner != null) {
	if (!fieldDefinitions.ContainsKey(name)) {
	return false;
	} // end if
	} // end if
	string groupLabel = definition.groupLabel ?? classDefinition.groupLabel ?? String.Empty;
	AutoFieldsControl.StreamHelper group;
	if (groups.ContainsKey(groupLabel)) {
	group = groups[groupLabel];
	} else {
	group = new AutoFieldsControl.StreamHelper {definition= classDefinition};
	group.order = String.IsNullOrEmpty(groupLabel) ? Int32.MinValue : definition.groupIndex;
	group.name = NodeSettings.Delocalize(groupLabel, false, false, messagePrefix);
	group.category = classDefinition.size;
	groups[groupLabel] = group;
	} // end if
	if (definition.beginRow) {
	newLine = true;
	} // end if
	if (definition.separatorSize > 0) {
	separatorSize = definition.separatorSize;
	} // end if
	Node node = new AutoFieldsControl.Node(this) {name = name};
	node.target = owner;
	node.member = member;
	node.definition = definition;
	AutoFieldsControl.CustomControl control = VectorAttribute.Create(definition.cc, owner, definition.editSize, definition.attributes, messagePrefix);
	// Back-references let the custom control reach this panel and the member it edits.
	control.auto = this;
	control.name = name;
	control.fi = member;
	control.ToolTip = NodeSettings.Delocalize(definition.tooltip, false, false, messagePrefix);
	control.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
	control.Enabled = definition.enabled;
	control.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(editor_EditValueChanging);
	control.GotFocus += new EventHandler(editor_GotFocus);
	control.KeyDown += new System.Windows.Forms.KeyEventHandler(editor_KeyDown);
	control.Tag = node;
	// The inner control may be null, so the click hook is only wired when it exists.
	if (control.Control != null) {
	control.Control.Click += new EventHandler(click);
	} // end if
	node.editor = control;
	node.index = definition.index;
	node.labelSize = definition.labelSize;
	// Edit width is taken from the created control rather than editSize.
	node.editSize = control.Width;
	node.newLine = newLine;
	node.separatorSize = separatorSize;
	node.leftOffsetSize = definition.leftOffsetSize;
	node.control = this.GetLabel(definition);
	LabelControl label = node.control as LabelControl;
	if (label != null) {
	label.Appearance.TextOptions.HAlignment = definition.alignment == System.Drawing.StringAlignment.Near ? HorzAlignment.Near : definition.alignment == System.Drawing.StringAlignment.Far ? HorzAlignment.Far : HorzAlignment.Center;
	} // end if
	int position = 0;
	while (position < group.nodes.Count) {
	int index = group.nodes[position].index;
	if (definition.index < index) break ;
	position += 1;
	} // end while
	node.LoadValue(scales, false);
	nodes.Add(node);
	group.nodes.Insert(position, node);
	return true;
	}
}
}
