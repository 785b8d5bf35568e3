/*
 * Declares nested attribute classes that tag fields, properties or classes with a field kind
 * (caption, label, dummy, separator, custom, list or radio), plus helper records for the editing
 * control. The attribute classes all forward layout settings such as sizes, label, tooltip,
 * visibility, index, row start, group and order to the DataDefinitionAttribute base with a fixed
 * FieldType. StreamHelper and ReferenceInfo collect Node lists and order themselves by their order
 * field. A Node links one target member to its editor and grid position. Its StoreValue method
 * reads the editor's value, converts it by member type and unit factor, and writes it back into
 * the target object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Drawing.Design;
using DevExpress.XtraTreeList;
using dxe = DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;

namespace TeltaZo
{
	/// <summary>
	///	Automatic control for editing parameter classes.
	/// </summary> 

	#region Main AutoFieldsControl

	public partial class AutoFieldsControl : dxe.PanelControl, ISupportInitialize
	{
		#region Definition Attributes

		public partial class RadioDefinitionAttribute : DataDefinitionAttribute
		{
			/// <summary>
			/// The name-only form runs the class's parameterless constructor and then sets name.
			/// </summary>
			public RadioDefinitionAttribute(string name)                                                                        : this() { this.name = name; }
		}

		/// <summary>
		/// Public fields such as alignment, bold or fontScale are set by no constructor, so they
		/// can only be given as named attribute arguments, for example bold = true.
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
		public class CaptionDefinitionAttribute : DataDefinitionAttribute
		{
			public StringAlignment alignment;
			public bool mini, bold; public double fontScale;

			/// <summary>
			/// Each argument goes to the base in the same order except maxLength, which the base
			/// call does not receive, and the field kind is fixed as FieldType.Caption.
			/// </summary>
			public CaptionDefinitionAttribute(int labelSize = 1, int editSize = 1, int columnSize = 1, string label = null, string tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string groupLabel = null, int groupIndex = 1, int maxLength = 0, bool noPrefixName = false, int order = int.MaxValue)
																																	            : base(FieldType.Caption, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order)
			                                                                 {}

			/// <summary>
			/// Chains to the full constructor with only noPrefixName given, so every other setting
			/// keeps its default (sizes 1, visible, groupIndex 1, order int.MaxValue), and then
			/// sets name.
			/// </summary>
			public CaptionDefinitionAttribute(string name, bool noPrefixName = false) :this(noPrefixName: noPrefixName) { this.name = name; }
			/// <summary>
			/// Caption and label definitions are the two kinds shown here that override
			/// requiresField to report true.
			/// </summary>
			public override bool requiresField                                        { get { return true; } }
		}

		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
		public class LabelDefinitionAttribute : DataDefinitionAttribute
		{
			public StringAlignment alignment;
			/// <summary>
			/// alignment is not set by any constructor and is given as a named attribute argument.
			/// </summary>
			public string dummyName; // contains name of the control that logically owns this label, e.g., the one to be moved up/down/left/right

			public LabelDefinitionAttribute(int labelSize = 1, int editSize = 1, int columnSize = 1, string label = null, string tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string groupLabel = null, int groupIndex = 1, int maxLength = 0, bool noPrefixName = false, int order = int.MaxValue)
		                                          : base(FieldType.Label, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order)
		                                          { }

			/// <summary>
			/// Same pattern as the caption form: all other settings keep their defaults, then name
			/// is set.
			/// </summary>
			public LabelDefinitionAttribute(string name, bool noPrefixName = false) :this(noPrefixName: noPrefixName) { this.name = name; }
		    public override bool requiresField                                      { get { return true; } }
		}

		/// <summary>
		/// Unlike the other kinds here, a dummy's labelSize, editSize and columnSize default to 0
		/// rather than 1.
		/// </summary>
		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
		public class DummyDefinitionAttribute : DataDefinitionAttribute
		{
			public DummyDefinitionAttribute(int labelSize = 0, int editSize = 0, int columnSize = 0, string label = null, string tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string groupLabel = null, int groupIndex = 1, int maxLength = 0, bool noPrefixName = false, int order = int.MaxValue)
			                                         : base(FieldType.Dummy, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order)
			                                         { }

			public DummyDefinitionAttribute(string name, bool noPrefixName = false) :this(noPrefixName: noPrefixName) { this.name = name; }
		}

		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
		public class SeparatorDefinitionAttribute : DataDefinitionAttribute
		{
			public SeparatorDefinitionAttribute(int labelSize = 1, int editSize = 1, int columnSize = 1, string label = null, string tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string groupLabel = null, int groupIndex = 1, int maxLength = 0, bool noPrefixName = false, int order = int.MaxValue)
                                                   : base(FieldType.Separator, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order)
                                                   { }

			/// <summary>
			/// Gives a separator a name, with every layout setting left at its default.
			/// </summary>
			public SeparatorDefinitionAttribute(string name, bool noPrefixName = false) :this(noPrefixName: noPrefixName) { this.name = name; }
		}

		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
		public class CustomDefinitionAttribute : DataDefinitionAttribute
		{
			public bool isCombo;

			/// <summary>
			/// The min, max, decimals, unitType and maxLength parameters are accepted but are not
			/// passed to the base or stored by this constructor.
			/// </summary>
			public CustomDefinitionAttribute(int labelSize = 1, int editSize = 1, int columnSize = 1, double min = double.NaN, double max = double.NaN, int decimals = Int32.MaxValue, string label = null, string tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string groupLabel = null, object unitType = null, int groupIndex = 1, bool noPrefixName = false, int order = int.MaxValue)
		                                      : base(FieldType.Custom, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order)
		                                      { }
										      
			public CustomDefinitionAttribute(string name, bool noPrefixName = false) :this(noPrefixName: noPrefixName) { this.name = name; }
		}

		[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
		public class ListDefinitionAttribute : DataDefinitionAttribute
		{
			/// <summary>
			/// canAdd and canDelete are set only as named attribute arguments, because no
			/// constructor assigns them.
			/// </summary>
			public bool canAdd, canDelete;
			public Type itemType;

			/// <summary>
			/// itemType is the only extra value this constructor stores. Like the custom form, it
			/// does not forward min, max, decimals or unitType.
			/// </summary>
			public ListDefinitionAttribute(Type itemType = null, int labelSize = 1, int editSize = 1, int columnSize = 1, double min = double.NaN, double max = double.NaN, int decimals = Int32.MaxValue, string label = null, string tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string groupLabel = null, object unitType = null, int groupIndex = 1, bool noPrefixName = false, int order = int.MaxValue)
		                                 : base(FieldType.List, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order)
		                                 { this.itemType = itemType; }
										      
			/// <summary>
			/// Needs itemType as well as name because the full constructor takes it first.
			/// </summary>
			public ListDefinitionAttribute(Type itemType, string name, bool noPrefixName = false) :this(itemType, noPrefixName: noPrefixName) { this.name = name; }
		}

		#endregion
		
		#region Auxiliary Private Structures
        /// <summary>
        /// Holds the ordering, category, class definition and member nodes that belong to one
        /// stream.
        /// </summary>
        internal class StreamHelper : IComparable<StreamHelper>
		{
			internal int order;
			internal string name;
			internal int category;
			internal ClassDefinitionAttribute definition;
			internal List<Node> nodes = new List<Node>();

			/// <summary>
			/// Orders by the order field only. A null argument or an equal order both give 0, so
			/// null is treated as equal to any instance rather than as smaller.
			/// </summary>
			public int CompareTo(StreamHelper other)
			{
				if (other==null || this.order==other.order)	return 0;
				return this.order.CompareTo(other.order);
			}

			/// <summary>
			/// A stream counts as named only when its name is non-empty and does not start with
			/// hiddenStreamPrefix. For example, a name of null or "" gives false.
			/// </summary>
			internal bool isNamed { get { return !string.IsNullOrEmpty(this.name)  &&  !this.name.StartsWith(hiddenStreamPrefix); } }
		}

        /// <summary>
        /// Collects, for one reference, its caption, class definitions, nodes, streams keyed by
        /// name and the tab page that shows it.
        /// </summary>
        internal class ReferenceInfo : IComparable<ReferenceInfo>
		{
			internal int order;
			internal string name;
			internal string caption;
			/// <summary>
			/// A stack, so the most recently pushed class definition is the one Peek or Pop
			/// returns.
			/// </summary>
			internal Stack<ClassDefinitionAttribute> classDefinitions = new Stack<ClassDefinitionAttribute>();
			internal List<Node> nodes = new List<Node>();
			internal Dictionary<string, StreamHelper> streams = new Dictionary<string, StreamHelper>();				// stream definitions
			internal XtraTabPage tabPage;

			/// <summary>
			/// Same ordering rule as StreamHelper: a null argument or an equal order compares as 0.
			/// </summary>
			public int CompareTo(ReferenceInfo other)
			{
				if (other==null || this.order==other.order)	return 0;
				return this.order.CompareTo(other.order);
			}
		}

		internal partial class Node
		{
			/// <summary>
			/// The owning control is fixed when the node is created and is not exposed.
			/// </summary>
			private AutoFieldsControl owner;
			internal Node(AutoFieldsControl owner) { this.owner = owner; }
			internal int state = 0;
			internal string name;
			internal object target;
			/// <summary>
			/// member and target together name the field or property to write. StoreValue does
			/// nothing when member is null.
			/// </summary>
			internal MemberInfo member;
			internal int index;
			internal Control control;
			internal DevExpress.XtraEditors.BaseEdit editor;
			internal int row;
			internal int column;
			internal bool hidden;
			internal int rowSpan;
			internal object unitType;
			internal int columnSpan;
			internal DataDefinitionAttribute definition;

			/// <summary>
			/// Writes the editor's current value into member on target, chosen by the member's
			/// type. For string, double, decimal, ValueWithUnit, enum, PathList, bool and Color it
			/// converts or casts the editor value. Any other type is left unchanged.
			/// </summary>
			internal void StoreValue(Dictionary<object, double> unitFactors)
			{
				if (this.member == null) return;
				// The factor stays 1.0 unless both unitType and unitFactors are given. In that
				// case it is whatever scaling 1.0 through MathUti.ScaleValue yields for this unit.
				double? factor = 1.0;
				if (this.unitType!=null && unitFactors!=null)
					factor = Convert.ToDouble(MathUti.ScaleValue(1.0, this.unitType, unitFactors, true));
				if (this.editor!=null) { this.editor.DoValidate(); } // to refresh before reading value (for combo-box, for foreground coloring?)
				// The type comes from the member's declared type, not from the value the editor
				// holds.
				var type = ReflectUti.FieldType(this.member);
				if (type == typeof(string))
					ReflectUti.SetValue(this.member, this.target, SqlUti.GetValueAsString(this.editor.EditValue));
				else if (type == typeof(double))
				{
					// The editor shows the scaled value, so dividing restores the stored value.
					// With a factor of 1000, an editor value of 2500 stores 2.5.
					double d = SqlUti.GetValueAsReal(this.editor.EditValue, 0.0);
					if (factor.HasValue) d /= factor.Value;
					ReflectUti.SetValue(this.member, this.target, d);
				}
				else if (type == typeof(decimal))
				{
					// Convert.ToDecimal turns a null EditValue into 0. The factor is cast to
					// decimal before dividing.
					decimal d = Convert.ToDecimal(this.editor.EditValue);
					if (factor.HasValue) d = d / (decimal)factor.Value;
					ReflectUti.SetValue(this.member, this.target, d);
				}
				else if (type == typeof(ValueWithUnit))
				{
					// The member is not reassigned. The existing ValueWithUnit instance is fetched
					// and updated in place, so it must already be non-null.
					double d = SqlUti.GetValueAsReal(this.editor.EditValue, 0.0);
					if (factor.HasValue) d /= factor.Value;
					((ValueWithUnit)ReflectUti.GetValue(this.member, this.target)).SetValue(d);
				}
				else if (type.IsEnum)
				{
					// A string is matched to an enum name, and an Enum value is used as is. If
					// neither gives a value, the member keeps its old value.
					object o = null;
					string s = this.editor.EditValue as string;
					if      (s!=null)                       o = ReflectUti.EnumFromName(type, s, false, true);
					else { Enum e = this.editor.EditValue as Enum; if (e!=null) o = e; }
					if (o!=null) ReflectUti.SetValue(this.member, this.target, o);
				}
				else if (type == typeof(PathList))
				{
					// Reads Text from an EditDefault editor, and EditValue from any other editor.
					// A null or empty value becomes string.Empty.
					string s = string.Empty;
					EditDefault pathEdit = this.editor as EditDefault;
					if (pathEdit!=null)
						s = (pathEdit.Text==null  ||  string.IsNullOrEmpty(pathEdit.Text.ToString())) ? string.Empty : pathEdit.Text.ToString();
					else
						s = (this.editor.EditValue==null  ||  string.IsNullOrEmpty(this.editor.EditValue.ToString())) ? string.Empty : this.editor.EditValue.ToString();
					ReflectUti.SetValue(this.member, this.target, s);
				}
				else if (type == typeof(bool))
				{
					// Expects a CheckEdit editor, and reads Checked from it.
					dxe.CheckEdit cb = this.editor as dxe.CheckEdit;
					ReflectUti.SetValue(this.member, this.target, cb.Checked);
				}
				else if (type == typeof(Color))
				{
					// Expects a ColorEdit editor, and stores its Color.
					dxe.ColorEdit ce = this.editor as dxe.ColorEdit;
					ReflectUti.SetValue(this.member, this.target, ce.Color);
				}
          }
		}
		#endregion
	}
	#endregion	
}
