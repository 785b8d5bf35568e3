/*
 * Binds a DevExpress multi-line text editor to a data field. DataValue passes straight to
 * EditValue, and MaxLength is forwarded to the editor properties. On load, a definition named by
 * fieldDefinition in Fields.Campi supplies the tooltip as stored. Each change raises
 * EditValueChanged and then OnChange, unless SuspendChangedEvent is in effect.
 */
using System;
using System.ComponentModel;
using BaseLibNet2020;
using DevExpress.XtraEditors;

namespace TeltaZo
{
    public class MemoEdit : DevExpress.XtraEditors.MemoEdit, IRWDataField, IRWField, ICanSuspendChangeEvent, INumericField, IFieldChangeEvent
    {
        [Browsable(false)]
        public string ControlName => BaseLibNet2020.ReferenceService.ControlName(this);

        [Browsable(false)]
        public object DataValue
        {
            get { return EditValue; }
            set { EditValue = value; }
        }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        public Type FieldType => typeof(string);

        public int MaxLength
        {
            get { return Properties.MaxLength; }
            set { Properties.MaxLength = value; }
        }

        public bool Required { get; set; }

        [DefaultValue(false)]
        public bool NoScale { get; set; }

        public string fieldDefinition { get; set; }

        private bool disableEvents;
        private EventHandler events;

        public MemoEdit() : base()
        {
        }

        public void Clear()
        {
            // Clear stores DBNull, which DataValue returns unchanged.
            EditValue = DBNull.Value;
        }

        public void SetError()
        {
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            
            if (!string.IsNullOrEmpty(fieldDefinition))
            {
                if (Fields.Campi.ContainsKey(fieldDefinition))
                {
                    Fields.IDefinition definition = Fields.Campi[fieldDefinition];
                    
                    if (definition != null)
                    {
                        ToolTip = definition.tooltip;
                    }
                }
            }
        }

        /// <summary>
        /// For numeric-field callers this text editor reports no unit and Defs.Null as its decimal
        /// count.
        /// </summary>
        [Browsable(false)]
        public string unit => null;

        [Browsable(false)]
        public int decimalsCount => (int)Defs.Null;

        /// <summary>
        /// A suspended change returns before the base call, so neither event fires and the change
        /// is not reported after resume.
        /// </summary>
        protected override void RaiseEditValueChanged()
        {
            if (disableEvents == true)
                return;

            base.RaiseEditValueChanged();

            // Copying the delegate keeps the check and the call on one instance.
            EventHandler eventHandler = this.events;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        public void SuspendChangedEvent()
        {
            disableEvents = true;
        }

        public void ResumeChangedEvent()
        {
            disableEvents = false;
        }

        /// <summary>
        /// Handlers are stored in events, and RaiseEditValueChanged calls them after the base
        /// event.
        /// </summary>
        public event EventHandler OnChange
        {
            add { this.events = (EventHandler)Delegate.Combine(this.events, value); }
            remove { this.events = (EventHandler)Delegate.Remove(this.events, value); }
        }

        bool IRWField.Enabled
        {
            get { return Enabled; }
            set
            {
                Enabled = value;
            }
        }

        /// <summary>
        /// IRWField sees only a getter over Properties.ReadOnly.
        /// </summary>
        bool IRWField.ReadOnly
        {
            get { return Properties.ReadOnly; }
        }
    }
}
