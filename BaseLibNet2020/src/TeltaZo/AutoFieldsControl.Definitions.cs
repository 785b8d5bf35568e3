/*
 * Defines a DevExpress panel's change, enable and focus events, plus the attributes that describe
 * how each member becomes an editor. RaiseChanged notifies OnChange subscribers, then
 * OnChangeField subscribers, whose shared args can ask for a full Reset instead of RefreshFields,
 * and then always saves. Enable and Focus find editors by field name in the references dictionary
 * and the nodes list. RaiseEnabled lets OnEnabled subscribers override a member's enabled and
 * readOnly state through ref parameters. DataDefinitionAttribute holds the common layout settings,
 * and each subclass fixes a FieldType and adds its own options.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using BelleLio;

namespace TeltaZo {

	public partial class AutoFieldsControl : PanelControl, System.ComponentModel.ISupportInitialize {
		/// <summary>
		/// Every change first fires modifiedHandler with no field details. Only when an
		/// OnChangeField subscriber exists does the reset flag get a say; otherwise RefreshFields
		/// is the sole path.
		/// </summary>
		public void RaiseChanged( string name, MemberInfo fi ) {
			modifiedHandler?.Invoke( this, EventArgs.Empty );
			if ( changeFieldHandler != null ) {
				// A new args object per call means reset starts false each time, so a request from
				// one change never carries into the next.
				var e = new OnChangeFieldArgs { fieldName = name, fi = fi };
				changeFieldHandler?.Invoke( this, e );
				// All subscribers share this one args object, so the last handler to write reset
				// decides. One handler setting it true is undone if a later handler sets it false.
				if ( e.reset )
					Reset();
				else
					RefreshFields();
			} else {
				RefreshFields();
			}

			// SaveData runs after both the rebuild and the reload paths.
			SaveData();
		}

		/// <summary>
		/// Custom accessors fold subscribers into changeFieldHandler, the field RaiseChanged reads.
		/// Removing the last subscriber makes Delegate.Remove return null, so RaiseChanged falls
		/// back to RefreshFields alone.
		/// </summary>
		public event OnChangeFieldEvent OnChangeField {
			add => changeFieldHandler = (OnChangeFieldEvent)Delegate.Combine( changeFieldHandler, value );
			remove => changeFieldHandler = (OnChangeFieldEvent)Delegate.Remove( changeFieldHandler, value );
		}

		/// <summary>
		/// Subscribers are stored in modifiedHandler, which RaiseChanged invokes before any
		/// field-specific handling.
		/// </summary>
		public event EventHandler OnChange {
			add => modifiedHandler = (EventHandler)Delegate.Combine( modifiedHandler, value );
			remove => modifiedHandler = (EventHandler)Delegate.Remove( modifiedHandler, value );
		}

		/// <summary>
		/// fieldname must match a references key and a node name exactly. An unknown name changes
		/// nothing and raises no error.
		/// </summary>
		public void Enable( string fieldname, bool enable ) {
			// The tab page stored in references is updated first, then the first matching node in nodes is
			// updated as well.
			if ( references.ContainsKey( fieldname ) ) {
				var info = references[fieldname];
				// The Enabled setter is only touched when the state actually differs.
				if ( info.tabPage != null && info.tabPage.Enabled != enable )
					info.tabPage.Enabled = enable;
			}

			// Linear scan in list order, so with duplicate names only the earliest node is
			// affected.
			foreach ( var node in nodes ) {
				if ( node.name == fieldname ) {
					// Only the first node with this name is handled. If its editor is missing or
					// already in the requested state, its control partner is left unchanged as well.
					if ( node.editor == null || node.editor.Enabled == enable )
						break;
					node.editor.Enabled = enable;
					// control is optional, so a node without it only toggles editor.
					if ( node.control == null )
						break;
					// control follows the state of editor, so both controls of a field are enabled or
					// disabled together.
					node.control.Enabled = enable;
					// Nothing follows the loop, so return and break both end the method here.
					return;
				}
			}
		}

		/// <summary>
		/// Moves focus to the editor of the first node named fieldname. A missing editor or an
		/// unknown name leaves focus where it is.
		/// </summary>
		public void Focus( string fieldname ) {
			foreach ( var node in nodes ) {
				if ( node.name == fieldname ) {
					if ( node.editor == null )
						break;
					node.editor.Focus();
					return;
				}
			}
		}

		/// <summary>
		/// The ref parameters carry the caller's current state in and the subscribers' verdict out.
		/// With no subscriber both values are left as passed. Example: enabled true, and a handler
		/// sets e.enabled to false; the caller's enabled becomes false. With several subscribers,
		/// the last one to write each flag wins.
		/// </summary>
		private void RaiseEnabled( object obj, MemberInfo fi, string name, ref bool enabled, ref bool readOnly ) {
			if ( enabledHandler == null )
				return;
			var e = new OnEnabledArgs { o = obj, fi = fi, name = name, enabled = enabled, readOnly = readOnly };
			enabledHandler( this, e );
			enabled = e.enabled;
			readOnly = e.readOnly;
		}

		/// <summary>
		/// Subscribers are combined into visibleHandler the same way the other events store theirs.
		/// </summary>
		public event OnVisibleEvent OnVisible {
			add => visibleHandler = (OnVisibleEvent)Delegate.Combine( visibleHandler, value );
			remove => visibleHandler = (OnVisibleEvent)Delegate.Remove( visibleHandler, value );
		}

		public event OnEnabledEvent OnEnabled {
			add => enabledHandler = (OnEnabledEvent)Delegate.Combine( enabledHandler, value );
			remove => enabledHandler = (OnEnabledEvent)Delegate.Remove( enabledHandler, value );
		}

		/// <summary>
		/// vAccept, vReject and vAcceptClasses start as empty sets, so items can be added at once.
		/// vScale, vFields, vClasses and vAttributeKeys start null until someone assigns them.
		/// </summary>
		public class OnInitArgs : EventArgs {
			public object? obj;
			public string? prefix;
			public bool ignoreMainClass;
			public HashSet<string>? vAccept = new HashSet<string>();
			public Dictionary<object, double>? vScale;
			public HashSet<string>? vReject = new HashSet<string>();
			public Dictionary<string, DataDefinitionAttribute>? vFields;
			public Dictionary<string, ClassDefinitionAttribute>? vClasses;
			public HashSet<string>? vAcceptClasses = new HashSet<string>();
			public List<string>? vAttributeKeys;
		}

		public class OnButtonClickArgs : EventArgs {
			public string? name;
		}

		public class OnPopulateSelectArgs : EventArgs {
			public string? name;
			public RepositoryItemComboBox? select;
		}

		public class OnDefaultValueArgs : EventArgs {
			public string? name;
			public object? value;
		}

		public class OnChangeFieldArgs : EventArgs {
			public string? fieldName;
			public bool reset;
			public MemberInfo? fi;

			/// <summary>
			/// Returns the text after the last dot. For example, "a.b.c" gives "c", and a name with
			/// no dot is returned whole. Split runs on fieldName directly, so a null fieldName
			/// throws NullReferenceException; the ! only silences the compiler.
			/// </summary>
			public string shortFieldName {
				get {
					var s = fieldName;

					var array = s!.Split( '.' );
					return array.Last();
				}
			}
		}
		
		
		/// <summary>
		/// Marks class-typed members. The base call fixes FieldType.Class and passes size as
		/// labelSize, 0 for editSize and columnSize, and separator in the beginRow slot. The body
		/// then assigns most values again, including its own _beginRow, separator and
		/// useAsNamePrefix.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class ClassDefinitionAttribute : DataDefinitionAttribute, ICloneable<ClassDefinitionAttribute> {
			public int size;
			private bool _beginRow;
			public bool separator;
			public bool useAsNamePrefix;

			public ClassDefinitionAttribute( string? name = null, string? groupLabel = null, int size = 0, bool visible = true, int index = 0,
											bool beginRow = false, bool separator = false, bool enabled = true, bool useAsNamePrefix = true, int order = int.MaxValue )
				: base( FieldType.Class, size, 0, 0, null, null, visible, index, separator, 0, enabled, null, 1, false, order, false, false ) {
				this.name = name;
				this.visible = visible;
				this.size = size;
				this.index = index;
				this._beginRow = beginRow;
				this.separator = separator;
				this.enabled = enabled;
				this.groupLabel = groupLabel;
				this.useAsNamePrefix = useAsNamePrefix;
				this.groupLabel = groupLabel;
				this.order = order;
			}

			/// <summary>
			/// Either flag starts a row. For example, separator true with beginRow false still
			/// reads true. Setting beginRow to false does not clear it while separator is set.
			/// </summary>
			public override bool beginRow { get => _beginRow || separator; set => _beginRow = value; }

			/// <summary>
			/// Starts from a default-constructed instance and relies on CopyTo to move this
			/// instance's values onto it.
			/// </summary>
			public ClassDefinitionAttribute Clone() {
				var res = new ClassDefinitionAttribute();
				this.CopyTo( res );
				return res;
			}
		}

		/// <summary>
		/// Base definition for every field kind. The defaults are type Auto, all sizes 1, visible,
		/// enabled, groupIndex 1 and order int.MaxValue. Public fields the constructor never sets,
		/// such as name, tabName, tabLabel, readOnly, isDummy or hasButton, can still be given as
		/// named arguments where the attribute is applied.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class DataDefinitionAttribute : Attribute {
			public string? name;
			public string? label;
			public string? tooltip;
			public FieldType type;
			public bool visible;
			public int index;
			private bool _beginRow;
			public int separatorSize;
			public bool enabled;
			public bool readOnly;
			public string? groupLabel;
			public string? tabName;
			public string? tabLabel;
			public int groupIndex;
			public int leftOffsetSize;
			public bool noPrefixName;
			public int tabIndex;
			public bool isDummy;
			public bool hasButton;
			public int order;
			public bool hideOnMultiple;
			public bool resetAfterChange;

			/// <summary>
			/// Virtual with a false default; none of the subclasses here override it.
			/// </summary>
			public virtual bool requiresField => false;
			public double scale = 1;

			/// <summary>
			/// Relative widths of the label, the editor and the column, each 1 unless a constructor
			/// or named argument changes it.
			/// </summary>
			public int labelSize = 1, editSize = 1, columnSize = 1;
			public StringAlignment labelAlignment = StringAlignment.Near;

			public DataDefinitionAttribute( FieldType type = FieldType.Auto,
											int labelSize = 1, int editSize = 1, int columnSize = 1,
											string? label = null, string? tooltip = null,
											bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true,
											string? groupLabel = null, int groupIndex = 1,
											bool noPrefixName = false,
											int order = int.MaxValue,
											bool hideOnMultiple = false,
											bool resetAfterChange = false
										) {
				this.type = type;
				this.label = label;
				this.tooltip = tooltip;
				this.visible = visible;
				this.index = index;
				this._beginRow = beginRow;
				this.separatorSize = separatorSize;
				this.enabled = enabled;
				this.groupLabel = groupLabel;
				this.groupIndex = groupIndex;
				this.labelSize = labelSize;
				this.editSize = editSize;
				this.columnSize = columnSize;
				this.noPrefixName = noPrefixName;
				this.order = order;
				this.hideOnMultiple = hideOnMultiple;
				this.resetAfterChange = resetAfterChange;
			}

			/// <summary>
			/// this() resolves to the all-optional constructor, so every default is applied before
			/// name is stored.
			/// </summary>
			public DataDefinitionAttribute( string name ) : this() {
				this.name = name;
			}

			/// <summary>
			/// A positive separatorSize forces a new row. For example, separatorSize 5 with
			/// beginRow false reads true, and setting beginRow to false has no effect while
			/// separatorSize stays above zero.
			/// </summary>
			public virtual bool beginRow { get => _beginRow || ( separatorSize > 0 ); set => _beginRow = value; }
		}

		/// <summary>
		/// Text field definition with FieldType.String. Unlike the base, it forwards no
		/// hideOnMultiple or resetAfterChange, so both stay false.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class StringDefinitionAttribute : DataDefinitionAttribute {
			public int maxLength;
			public bool isMemo;
			private int? _rows;

			public StringDefinitionAttribute( int labelSize = 1, int editSize = 1, int columnSize = 1,
											string? label = null, string? tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null, int groupIndex = 1,
											int maxLength = 0, bool noPrefixName = false,
											int order = int.MaxValue
								)
				: base( FieldType.String, labelSize, editSize, columnSize,
					label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order ) {
				// maxLength defaults to 0 when not given.
				this.maxLength = maxLength;
			}

			public StringDefinitionAttribute( string name, bool noPrefixName = false ) : this() {
				this.name = name;
				this.noPrefixName = noPrefixName;
			}

			/// <summary>
			/// An explicitly set value wins. Otherwise rows is 10 for a memo and 1 for a single
			/// line. For example, rows = 3 reads 3 whatever isMemo is.
			/// </summary>
			public int rows {
				get => _rows ?? ( isMemo ? 10 : 1 );
				set => _rows = value;
			}
		}

		/// <summary>
		/// Adds no options of its own; it only fixes FieldType.Color and forwards the common layout
		/// values.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class ColorDefinitionAttribute : DataDefinitionAttribute {
			public ColorDefinitionAttribute( int labelSize = 1, int editSize = 1, int columnSize = 1,
											string? label = null, string? tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null, int groupIndex = 1,
											bool noPrefixName = false,
											int order = int.MaxValue
								)
				: base( FieldType.Color, labelSize, editSize, columnSize,
					label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName, order ) {
			}

			public ColorDefinitionAttribute( string name, bool noPrefixName = false ) : this() {
				this.name = name;
				this.noPrefixName = noPrefixName;
			}
		}

		/// <summary>
		/// Numeric field definition. columnSize is always sent to the base as 1, whatever width is
		/// wanted. Unless given, min and max are NaN and decimals is int.MaxValue. hideOnMultiple
		/// is forwarded, while resetAfterChange stays false.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class NumberDefinitionAttribute : DataDefinitionAttribute, IScaleAttribute {
			public double min;
			public double max;
			public bool minIsOpen;
			public bool maxIsOpen;
			public object? _unitType;
			public int decimals;
			public string? measureUnit;
			public ShowUnitTarget unitTarget;
			public string? fieldNameDefault;
			public StringAlignment alignment;

			public NumberDefinitionAttribute( int labelSize = 1, int editSize = 1, int columnSize = 1,
											double min = double.NaN, double max = double.NaN,
											int decimals = int.MaxValue,
											string? label = null, string? tooltip = null,
											bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null,
											object? unitType = null, int groupIndex = 1,
											bool noPrefixName = false,
											int order = int.MaxValue,
											bool hideOnMultiple = false
								) : base( FieldType.Number, labelSize, editSize, 1, label, tooltip, visible, index, beginRow, separatorSize,
				enabled, groupLabel, groupIndex, noPrefixName, order, hideOnMultiple ) {
				this.min = min;
				this.max = max;
				this.decimals = decimals;
				this._unitType = unitType;
			}

			public NumberDefinitionAttribute( string name, bool noPrefixName = false ) : this() {
				this.name = name;
				this.noPrefixName = noPrefixName;
			}

			public string? measureUnitInline {
				get {
					// When IsNull reports true, measureUnit is returned as it is.
					if ( measureUnit.IsNull() )
						return measureUnit;
					string res = string.Empty;
					string localMeasureUnit = measureUnit!;
					// Steps by two, so only characters at indices 0, 2, 4 and so on are used. A
					// five-character unit contributes indices 0, 2 and 4, each passed to Append
					// with " ".
					for ( int i = 0; i < localMeasureUnit.Length; i += 2 ) {
						char c = localMeasureUnit[i];
						res = res.Append( c.ToString(), " " );
					}

					return res;
				}
			}

			/// <summary>
			/// Reads and writes the same storage as the public _unitType field, which the
			/// constructor fills from its unitType argument.
			/// </summary>
			public object? unitType { get => _unitType; set => _unitType = value; }
		}

		/// <summary>
		/// Definition for a custom-control field. Neither cc nor attributes is set by a
		/// constructor, so both come only from named arguments or later assignment.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class CustomControlDefinitionAttribute : DataDefinitionAttribute {
			public CustomControlDefinition cc;
			public Dictionary<string, string>? attributes;
			public StringAlignment alignment;

			public CustomControlDefinitionAttribute( int labelSize = 1, int editSize = 1, int columnSize = 1, string? label = null, string? tooltip = null, bool visible = true,
													int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null,
													int groupIndex = 1,
													bool noPrefixName = false,
													int order = int.MaxValue
								)
				: base( FieldType.CustomControl, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName,
					order ) {
			}

			public CustomControlDefinitionAttribute( string name, bool noPrefixName = false ) : this() {
				this.name = name;
				this.noPrefixName = noPrefixName;
			}
		}

		/// <summary>
		/// Unlike the other subclasses, name is an optional constructor parameter here rather than
		/// a separate overload, and selectName is the first positional argument. hideOnMultiple is
		/// forwarded to the base.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class SelectDefinitionAttribute : DataDefinitionAttribute {
			public string? selectName;
			public string? emptyString;
			public bool editEnable;

			public SelectDefinitionAttribute( string? selectName = null, int labelSize = 1, int editSize = 1, int columnSize = 1,
											string? label = null, string? tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null, int groupIndex = 1,
											string? emptyString = null,
											bool noPrefixName = false,
											string? name = null,
											int order = int.MaxValue,
											bool hideOnMultiple = false
								)
				: base( FieldType.Select, labelSize, editSize, columnSize, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, noPrefixName,
					order, hideOnMultiple ) {
				this.name = name;
				this.selectName = selectName;
				this.emptyString = emptyString;
			}
		}

		/// <summary>
		/// Boolean field definition. The base call fixes columnSize at 1 and noPrefixName at false,
		/// and this is the only subclass here that forwards resetAfterChange.
		/// </summary>
		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public class CheckDefinitionAttribute : DataDefinitionAttribute {
			public StringAlignment alignment;
			public bool textOnTheRight;
			public bool nativeLabel;

			public CheckDefinitionAttribute( int labelSize = 1, int editSize = 1,
											string? label = null, string? tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null, int groupIndex = 1,
											int order = int.MaxValue,
											bool resetAfterChange = false
								)
				: base( FieldType.Boolean, labelSize, editSize, 1, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, false, order, false,
					resetAfterChange ) {
			}

			/// <summary>
			/// Takes no noPrefixName because the main constructor always passes false for it.
			/// </summary>
			public CheckDefinitionAttribute( string name ) : this() {
				this.name = name;
			}
		}

		[AttributeUsage( AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true )]
		public partial class RadioDefinitionAttribute : DataDefinitionAttribute {
			/// <summary>
			/// Radio fields use FieldType.Radio with columnSize 1 and noPrefixName false. group and
			/// the display options are not set by the constructor, and there is no overload taking
			/// a name.
			/// </summary>
			public StringAlignment alignment;
			public int group;
			public bool textOnTheRight;
			public bool nativeLabel;

			public RadioDefinitionAttribute( int labelSize = 1, int editSize = 1,
											string? label = null, string? tooltip = null, bool visible = true, int index = 0, bool beginRow = false, int separatorSize = 0, bool enabled = true, string? groupLabel = null, int groupIndex = 1,
											int order = int.MaxValue
								)
				: base( FieldType.Radio, labelSize, editSize, 1, label, tooltip, visible, index, beginRow, separatorSize, enabled, groupLabel, groupIndex, false, order ) {
			}
		}
	}
}
