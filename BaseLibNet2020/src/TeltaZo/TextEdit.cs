/*
 * Extends the DevExpress text editor with table and field binding names, a definition key and
 * suspendable change notifications matching the spin editor. On load, any entry found under the
 * key in Fields.Campi sets the tooltip, whatever its type. The unit and decimalsCount getters look
 * the key up again on each read and return definition values only when the entry implements
 * Fields.INumeric.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace TeltaZo
{
    public class TextEdit : DevExpress.XtraEditors.TextEdit, IRWDataField, ICanSuspendChangeEvent, INumericField, IFieldChangeEvent
    {
        [Browsable(false)]
        public string ControlName
        {
            get { return Name; }
        }

        [Browsable(false)]
        public object DataValue
        {
            get { return EditValue; }
            set { EditValue = value; }
        }

        string tableName;
        [Category("TeltaZo")]
        [Description("Tabella o oggetto di riferimento per il caricamento/salvataggio del valore")]
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        string fieldName;
        [Category("TeltaZo")]
        [Description("Nome del campo o della proprietà nell'oggetto per il caricamento/salvataggio del valore")]
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Alias of the hidden fieldDefinition property; both read and write definition, the key
        /// looked up in Fields.Campi.
        /// </summary>
        [Category("TeltaZo")]
        [Description("Riferimento ad una eventuale definizione presente nel file Fields.xml")]
        public string FieldDefinition
        {
            get { return fieldDefinition; }
            set { fieldDefinition = value; }
        }

        [Browsable(false)]
        public Type FieldType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Lunghezza massima della stringa
        /// </summary>
        [Category("TeltaZo")]
        [Description("Lunghezza massima della stringa")]
        public int MaxLength
        {
            get { return Properties.MaxLength; }
            set { Properties.MaxLength = value; }
        }

        bool required;
        [Category("TeltaZo")]
        [Description("Indica se un valore è richiesto ai fini di una eventuale validazione")]
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }


        bool noScale;
        [Category("TeltaZo")]
        [DefaultValue(false)]
        public bool NoScale
        {
            get { return noScale; }
            set { noScale = value; }
        }

        string definition;
        [Browsable(false)]
        public string fieldDefinition
        {
            get { return definition; }
            set { definition = value; }
        }

        /// <summary>
        /// Sets DBNull.Value rather than an empty string, so a cleared field stays distinct from
        /// one holding empty text.
        /// </summary>
        public void Clear()
        {
            EditValue = DBNull.Value;
        }

        public void SetError()
        {
        }

        /// <summary>
        /// Only the tooltip is taken here, and unlike the unit and decimalsCount getters any entry
        /// type qualifies, not just Fields.INumeric; the editor's value is not touched, so no
        /// suspension is needed.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (!string.IsNullOrEmpty(fieldDefinition))
            {
                if (Fields.Campi.ContainsKey(fieldDefinition))
                {
                    Fields.IDefinition field = Fields.Campi[fieldDefinition];
                    if (field != null)
                        ToolTip = field.tooltip;
                }

            }
        }

        /// <summary>
        /// Read-only, with no override stored on the control: null in the designer, for an empty or
        /// unknown key, or for an entry that is not Fields.INumeric.
        /// </summary>
        [Browsable(false)]
        public string unit
        {
            get
            {
                if (string.IsNullOrEmpty(fieldDefinition) ||
                    !Fields.Campi.ContainsKey(fieldDefinition) ||
                    DesignMode)
                    return null;

                // Recupera campo
                Fields.INumeric field = Fields.Campi[fieldDefinition] as Fields.INumeric;
                if (field == null)
                    return null;
                return field.unit;
            }
        }

        /// <summary>
        /// Returns Defs.Null cast to int in the designer or for a non-numeric entry, but 0 when the
        /// key is empty or unknown, so those two cases give different results.
        /// </summary>
        [Browsable(false)]
        public int decimalsCount
        {
            get
            {
                if (DesignMode)
                    return (int)Defs.Null;

                if (string.IsNullOrEmpty(fieldDefinition) ||
                    !Fields.Campi.ContainsKey(fieldDefinition))
                    return 0;

                // Recupera campo
                Fields.INumeric field = Fields.Campi[fieldDefinition] as Fields.INumeric;
                if (field == null)
                    return (int)Defs.Null;
                return field.decimals;
            }
        }

        /// <summary>
        /// Set only by SuspendChangedEvent and cleared only by ResumeChangedEvent; while true,
        /// RaiseEditValueChanged returns before both the base event and OnChange.
        /// </summary>
        bool suspendChangedEvent;
        protected override void RaiseEditValueChanged()
        {
            // Se sta caricando non deve generare Dirty
            if (suspendChangedEvent)
                return;

            base.RaiseEditValueChanged();
            // The local copy keeps a handler removed after the null check from causing a
            // NullReferenceException.
            EventHandler handler = this.OnChangeHandler;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void SuspendChangedEvent()
        {
            suspendChangedEvent = true;
        }
        public void ResumeChangedEvent()
        {
            suspendChangedEvent = false;
        }

        EventHandler OnChangeHandler;
        /// <summary>
        /// Evento scatenato alla modifica dell controllo ma solo in presenza di un vero change
        /// </summary>
        public event EventHandler OnChange
        {
            add { OnChangeHandler = (EventHandler)Delegate.Combine(OnChangeHandler, value); }
            remove { OnChangeHandler = (EventHandler)Delegate.Remove(OnChangeHandler, value); }
        }

        bool IRWField.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// Get-only through IRWField, so code holding that interface can read but not change the
        /// editor's read-only setting.
        /// </summary>
        bool IRWField.ReadOnly
        {
            get { return Properties.ReadOnly; }
        }
    }
}
