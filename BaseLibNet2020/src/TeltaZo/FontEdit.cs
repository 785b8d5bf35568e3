/*
 * Font picker that exposes its selected value to generic data-binding code through the field
 * interfaces it implements. DataValue reads and writes EditValue, TableName and FieldName record
 * where the value belongs, and FieldType reports string. After the control loads, a non-empty
 * fieldDefinition is looked up in Fields.Campi to set the tooltip. SuspendChangedEvent and
 * ResumeChangedEvent toggle a flag that silences edit-value-changed notifications, so values can
 * be loaded without raising change handlers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TeltaZo
{
    public class FontEdit : DevExpress.XtraEditors.FontEdit, IRWDataField, IRDataField, IRField, IRWField, ICanSuspendChangeEvent
    {   


        private string _TableName;
private string _FieldName;
        private bool _bRequired;

        public FontEdit()
            : base()
        {

        }

        public string ControlName =>  this.Name;

        public object DataValue
        {
            get
            {
                return this.EditValue;
            }
            set
            {
                this.EditValue = value;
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

        /// <summary>
        /// Reported as string regardless of what EditValue actually holds.
        /// </summary>
        public Type FieldType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// Stored on the editor properties rather than in a field of this class.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return this.Properties.MaxLength;
            }
            set
            {
                this.Properties.MaxLength = value;
            }
        }

        public bool Required
        {
            get
            {
                return _bRequired;
            }
            set
            {
                _bRequired = value;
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
        private string _fieldDefinition;

        public void Clear()
        {

            // Clears with DBNull.Value, not null.
            this.EditValue = DBNull.Value;
        }



        public void SetError()
        {
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The lookup runs only at load, so fieldDefinition must be set before the control
            // loads; a key missing from Fields.Campi or a null entry leaves the tooltip unchanged.
            if (!string.IsNullOrEmpty(this.fieldDefinition))
            {
                if (Fields.Campi.ContainsKey(this.fieldDefinition))
                {
                    Fields.IDefinition def = Fields.Campi[this.fieldDefinition];
                    if (def != null)
                    {
                        this.ToolTip = def.tooltip;
                    }
                }
            }
        }

        /// <summary>
        /// Rettifica evento raiseEditValueChanged
        /// </summary>
        protected override void RaiseEditValueChanged()
        {
            // While suspended, change notifications are dropped, not queued; resuming does not
            // replay them.
            if (hostControlForm)
                return;
            base.RaiseEditValueChanged();
        }

        /// <summary>
        /// True between SuspendChangedEvent and ResumeChangedEvent.
        /// </summary>
        bool hostControlForm;

        #region ICanSuspendChangedEvent Members

        public void SuspendChangedEvent()
        {
            this.hostControlForm = true;
        }

        public void ResumeChangedEvent()
        {
            this.hostControlForm = false;
        }

        #endregion

        #region IRWField Members

        /// <summary>
        /// Explicit implementations forward to the control's own Enabled and ReadOnly; through this
        /// interface ReadOnly can only be read.
        /// </summary>
        bool IRWField.Enabled { get { return this.Enabled; } set { this.Enabled = value; } }
        bool IRWField.ReadOnly { get { return this.ReadOnly; } }

        #endregion
    }
}
