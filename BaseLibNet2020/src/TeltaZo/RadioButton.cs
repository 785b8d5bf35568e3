using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace TeltaZo
{
	/// <summary>
	/// Un controllo radiobutton è un control derivato da CheckEdit di DevExpress
	/// ma gestito come in tutti gli altri TeltaZo.Controls
	/// </summary>
	public class RadioButton : CheckEdit, IRWDataField, IRDataField, IRField, IRWField, ICanSuspendChangeEvent, IFieldChangeEvent
	{
		string tableName;
		string fieldName;
		bool loadComplete;
		bool required = false;
		string fieldDefinition;
		string fieldValue;
		string radioGroup;
		EventHandler _onChanged;
		bool _suspendChangeEvent;

		/// <summary>
		/// Inizializza un nuovo oggetto <see cref="RadioButton"></see>.
		/// </summary>
		public RadioButton()
		{
			Properties.CheckBoxOptions.Style = CheckBoxStyle.RadioButton;
		}

		/// <summary>
		/// The name of control
		/// </summary>
		public string ControlName
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// The name of database table
		/// </summary>
		public string TableName
		{
			get
			{
				return tableName;
			}
			set
			{
				tableName = value;
			}
		}

		/// <summary>
		/// The name of database field 
		/// </summary>
		public string FieldName
		{
			get
			{
				return fieldName;
			}
			set
			{
				fieldName = value;
			}
		}

		/// <summary>
		/// The type of value managed by control
		/// </summary>
		public Type FieldType
		{
			get
			{
				return typeof(object);
			}
		}

		/// <summary>
		/// The maximum lenght of data value
		/// </summary>
		public int MaxLength
		{
			get
			{
				return 20;
			}
			set
			{
			}
		}

		/// <summary>
		/// The value
		/// </summary>
		[DefaultValue(null)]
		public string Value
		{
			get
			{
				return fieldValue;
			}
			set
			{
				fieldValue = value;
			}
		}

		/// <summary>
		/// True if value must be required
		/// </summary>
		public bool Required
		{
			get { return required; }
			set { required = value; }
		}

		/// <summary>
		/// An user comment for table definition
		/// </summary>
		public string FieldDefinition
		{
			get { return fieldDefinition; }
			set { fieldDefinition = value; }
		}

		/// <summary>
		/// The name of the group the radio button belongs to
		/// </summary>
		[DefaultValue(null)]
		public string RadioGroup
		{
			get { return radioGroup; }
			set { radioGroup = value; }
		}

		/// <summary>
		/// Set control in pristine status, discarding all changes
		/// </summary>
		public void Clear()
		{
			EditValue = false;
		}

		/// <summary>
		/// Set control in error status
		/// </summary>
		public void SetError()
		{
		}

		protected override void OnLoaded()
		{
			base.OnLoaded();
			if (!string.IsNullOrEmpty(FieldName))
			{
				if (Fields.Campi.ContainsKey(FieldName))
				{
					Fields.IDefinition definition = Fields.Campi[FieldName];
					if (definition != null)
						ToolTip = definition.tooltip;
				}
			}
		}

		protected override void RaiseModified()
		{
			// While suspended, neither the base notification nor OnChange is raised.
			if (_suspendChangeEvent)
				return;
			base.RaiseModified();
		}

		protected override void RaiseEditValueChanged()
		{
			if (_suspendChangeEvent)
				return;
			base.RaiseEditValueChanged();
			if (_onChanged != null)
				_onChanged(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Event raised when data has been changed
		/// </summary>
		public event EventHandler OnChange
		{
			add { _onChanged = (EventHandler)Delegate.Combine(_onChanged, value); }
			remove { _onChanged = (EventHandler)Delegate.Remove(_onChanged, value); }
		}

		/// <summary>
		/// Sospende l'evento ChangeEvent del RadioButton
		/// </summary>
		public void SuspendChangedEvent()
		{
			_suspendChangeEvent = true;
		}

		/// <summary>
		/// Riporta l'evento ChangeEvent abilitato
		/// </summary>
		public void ResumeChangedEvent()
		{
			_suspendChangeEvent = false;
		}

		protected override void OnEditValueChanged()
		{
			if (DesignTools.IsDesignMode(this))
			{
				// siamo in fase di design
				base.OnEditValueChanged();
				return;
			}
			
			// loadComplete works as a reentrancy guard: unchecking the other buttons raises their
			// own OnEditValueChanged, and the flag stops them from starting another pass over the
			// form.
			if (!loadComplete)
			{
				loadComplete = true;
				try
				{
					// Going to unchecked needs no group handling; only a button that becomes
					// checked clears its siblings.
					if (!Convert.ToBoolean(EditValue))
					{
						Checked = false;
						base.OnEditValueChanged();
						return;
					}
					Form form = FindForm();
					if (form != null)
					{
						// Buttons match when their RadioGroup strings are equal, so all buttons
						// with a null group on the same form act as one group.
						foreach (RadioButton r in ControlUti.EnumControls<RadioButton>(form, false))
						{
							if (r == this)
								continue;
							if (r.RadioGroup == RadioGroup)
							{
								if (r.Checked)
								{
									// The sibling is unchecked with its events suspended and its
									// guard set, so it neither raises OnChange nor walks the group
									// again; both flags are restored even if the assignment
									// throws.
									r._suspendChangeEvent = true;
									try
									{
										r.loadComplete = true;
										r.EditValue = false;
									}
									finally
									{
										r.loadComplete = false;
										r._suspendChangeEvent = false;
									}
								}
							}
						}
					}
				}
				finally
				{
					// Cleared in finally so a failed pass does not leave the control permanently
					// skipping group handling.
					loadComplete = false;
				}
			}
			base.OnEditValueChanged();
		}

		/// <summary>
		/// Represent control data on seted on value (true/false)
		/// </summary>
		public object DataValue
		{
			get
			{
				// The group value is read from whichever button in the group is checked on the
				// form, not from this one; with no form or no checked button the result is null.
				Form form = FindForm();
				if (form == null)
					return null;
				foreach (RadioButton r in ControlUti.EnumControls<RadioButton>(form, false))
				{
					if (r.RadioGroup == RadioGroup)
					{
						if (r.Checked)
						{
							return r.Value;
						}
					}
				}
				return null;
			}
			set
			{
				// A button without its own Value cannot match anything, so it ignores the
				// assignment and keeps its current state.
				if (Value == null)
					return;
				// Loading data sets Checked without raising the modified or change events.
				_suspendChangeEvent = true;
				try
				{
					// The incoming value is compared as a string; a value that converts to null
					// unchecks the button.
					string s = Convert.ChangeType(value, typeof(string)) as string;
					if (s == null)
					{
						Checked = false;
						return;
					}
					Checked = s == Value;
				}
				finally
				{
					_suspendChangeEvent = false;
				}
			}
		}
		
		bool IRWField.Enabled
		{
			get { return base.Enabled; }
			set { Enabled = value; }
		}

		bool IRWField.ReadOnly
		{
			get { return Properties.ReadOnly; }
		}

	}
}
