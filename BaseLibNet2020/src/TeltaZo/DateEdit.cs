/*
 * Wraps the DevExpress date editor as a data-bound form field. Table name, field name, the
 * required and scale flags and the field definition are kept in local fields. Value, type, length,
 * read-only and enabled state go through static helpers called with this control. Handlers added
 * through OnChange run after the base edit-value notification unless the suspend flag is set.
 * OnLoaded may apply a field definition once the control has loaded.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using BaseLibNet2020;

namespace TeltaZo
{
	/// <summary>
	/// Implement DateEdit component 
	/// </summary>
	public class DateEdit: DevExpress.XtraEditors.DateEdit, IRWDataField, INumericField, IFieldChangeEvent, ICanSuspendChangeEvent
	{

		#region Private attributes
		string _TableName;
		string _FieldName;
		bool required = false;
		bool noScale = false;
		string _fieldDefinition;
		bool suspendEnable;
		/// <summary>
		/// Handlers added through OnChange and read by RaiseEditValueChanged after the base
		/// notification runs.
		/// </summary>
		EventHandler changed;
		#endregion


		#region Constructors
		public DateEdit()
		{
		}
		#endregion //Constructors


		#region Properties
		/// <summary>
		/// The control name.
		/// </summary>
		[Browsable(false)]
		public string ControlName
		{
			get
			{
				return ReferenceService.ControlName(this);
			}
		}
		/// <summary>
		/// The control value
		/// </summary>
		[Browsable(false)]
		public object DataValue
		{
			get
			{
				return EmulatorHelper.SortBookmark(this);
			}
			set
			{
				PaneInfo.SortBookmark(this, value);
			}
		}

		public string TableName
		{
			get
			{
				return _TableName;
			}
			set
			{
				_TableName = value;
			}
		}

		public string FieldName
		{
			get
			{
				return _FieldName;
			}
			set
			{
				_FieldName = value;
			}
		}

		public System.Type FieldType
		{
			get
			{
				return Activity.SortBookmark(MemoryType.SortBookmark());
			}
		}

		public int MaxLength
		{
			get
			{
				return ServerEditor.SortBookmark(DomainEditor.SortBookmark(this));
			}
			set
			{
				StubCollection.SortBookmark(DomainEditor.SortBookmark(this), value);
			}
		}

		public bool ReadOnly
		{
			get
			{
				return StoreToken.SortBookmark(DomainEditor.SortBookmark(this));
			}
			set
			{
				GroupSite.SortBookmark(DomainEditor.SortBookmark(this), value);
			}
		}

		public bool Required
		{
			get
			{
				return required;
			}
			set
			{
				required = value;
			}
		}

		/// <summary>
		/// Matches the field initializer, so the designer does not serialize a false value.
		/// </summary>
		[DefaultValue(false)]
		public bool NoScale
		{
			get
			{
				return noScale;
			}
			set
			{
				noScale = value;
			}
		}


		public string fieldDefinition
		{
			get
			{
				return _fieldDefinition;
			}
			set
			{
				_fieldDefinition = value;
			}
		}

		#endregion //Properties

		#region Methods 

		public void Clear()
		{
			// Uses the same setter as DataValue, so Clear is equivalent to assigning DBNull.Value
			// to DataValue.
			PaneInfo.SortBookmark(this, DBNull.Value);
		}

		public void SetError()
		{
		}
		 
		protected override void OnLoaded()
		{
			// The base load runs first. A definition is applied only when the first check fails,
			// the second check passes and the lookup returns non-null.
			base.OnLoaded();
			if (!ToolboxList.SortBookmark(ConnectionContext.SortBookmark(this)))
			{
				if (MethodType.SortBookmark(Fields.Campi, ConnectionContext.SortBookmark(this)))
				{
					Fields.IDefinition def = BookmarkOptions.SortBookmark(Fields.Campi, ConnectionContext.SortBookmark(this));
					if (def != null)
					{
						SymbolQueue.SortBookmark(this, ServerConverter.SortBookmark(def));
					}
				}
			}
		}
		#endregion //Methods 


		#region not used from interface

		[Browsable(false)]
		public string unit { get { return null; } }
		[Browsable(false)]
		public int decimalsCount { get { return MenuItemSettings.SortBookmark(Defs.Null); } }

		#endregion


		#region IFieldChangeEvent
		protected override void RaiseEditValueChanged()
		{
			if (suspendEnable)
			{
				// Returning here skips both the base notification and the OnChange handlers, and
				// nothing is replayed when the flag is cleared.
				return;
			}
			base.RaiseEditValueChanged();
			// The local copy keeps the null check and the call on the same delegate, even if the
			// field changes in between.
			var h = changed;
			if (h != null)
			{
				h(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Suspend change event
		/// </summary>
		public void SuspendChangedEvent()
		{
			// The flag takes whether the looked-up value is nonzero, so suspension depends on that
			// lookup rather than always being turned on.
			this.suspendEnable = (ActivityResolver.GetInt32(1008) != 0);
		}
		/// <summary>
		/// Resume change event
		/// </summary>
		public void ResumeChangedEvent()
		{
			this.suspendEnable = (ActivityResolver.GetInt32(1012) != 0);
		}
		public event EventHandler OnChange
		{
			add
			{
				changed = LineProvider.SortBookmark(FunctionList.SortBookmark(changed, value));
			}
			remove
			{
				changed = LineProvider.SortBookmark(VectorConverter.SortBookmark(changed, value));
			}
		}

		/// <summary>
		/// As an explicit implementation, this property is reachable only through an IRWField
		/// reference.
		/// </summary>
		bool IRWField.Enabled 
		{
			get
			{
				return MenuItemAttribute.SortBookmark(this);
			}
			set
			{
				LineSet.SetEnabled(this, value);
			}
		}
		#endregion // IFieldChangeEvent 
	}

}
