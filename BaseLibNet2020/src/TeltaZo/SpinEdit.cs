/*
 * Extends the DevExpress spin editor so it can be bound to a table and field by name and
 * configured from a field definition looked up by key in Fields.Campi. On load, an entry that
 * implements Fields.INumeric supplies the tooltip and the min/max range. The unit and
 * decimalsCount getters repeat that lookup on every read, preferring values set on the control.
 * Change notifications flow from RaiseEditValueChanged to OnChange, and both are muted while the
 * suspend flag is set.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace TeltaZo
{
    public class SpinEdit : DevExpress.XtraEditors.SpinEdit, IRWDataField, ICanSuspendChangeEvent, IFieldChangeEvent, INumericField
    {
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
        /// Designer-facing alias of fieldDefinition; both read and write the same definition field,
        /// which is the key used against Fields.Campi.
        /// </summary>
        [Category("TeltaZo")]
        [Description("Riferimento ad una eventuale definizione presente nel file Fields.xml")]
        public string FieldDefinition
        {
            get { return fieldDefinition; }
            set { fieldDefinition = value; }
        }

        string definition;
        public string fieldDefinition
        {
            get { return definition; }
            set { definition = value; }
        }

        bool required;
        [Category("TeltaZo")]
        [Description("Indica se un valore è richiesto ai fini di una eventuale validazione")]
        public bool Required
        {
            get { return required; }
            set { required = value; }
        }

        [Browsable(false)]
        public Type FieldType
        {
            get { return typeof(string); }
        }

        [Browsable(false)]
        public int MaxLength
        {
            get { return Properties.MaxLength; }
            set { Properties.MaxLength = value; }
        }

        /// <summary>
        /// Uses DBNull.Value rather than zero, so a cleared editor stays distinct from one holding
        /// 0.
        /// </summary>
        public void Clear()
        {
            EditValue = DBNull.Value;
        }

        public void SetError()
        {
        }

        bool noScale;
        [DefaultValue(false)]
        public bool NoScale
        {
            get { return noScale; }
            set { noScale = value; }
        }

        /// <summary>
        /// Base loading runs first; the definition applies only when the key is non-empty, present
        /// in Fields.Campi and its entry implements Fields.INumeric, otherwise tooltip and range
        /// are left untouched.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (!string.IsNullOrEmpty(fieldDefinition))
            {
                if (Fields.Campi.ContainsKey(fieldDefinition))
                {
                    // Recupera campo
                    Fields.INumeric field = Fields.Campi[fieldDefinition] as Fields.INumeric;
                    if (field != null)
                    {
                        ToolTip = field.tooltip;

                        // Equal bounds skip range setup, e.g. min 0 and max 0 keeps the editor's
                        // existing limits while min 0 and max 100 sets both; a NaN bound leaves
                        // that side unchanged, and a finite bound outside the decimal range makes
                        // Convert.ToDecimal throw OverflowException.
                        if (field.min != field.max)
                        {
                            // Muting notifications keeps any value change caused by setting the
                            // range from being reported as an edit; the flag ends as false
                            // whatever it was before.
                            suspendChangedEvent = true;
                            if (!double.IsNaN(field.min))
                                Properties.MinValue = Convert.ToDecimal(field.min);
                            if (!double.IsNaN(field.max))
                                Properties.MaxValue = Convert.ToDecimal(field.max);
                            suspendChangedEvent = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by SuspendChangedEvent, ResumeChangedEvent and OnLoaded; calls do not nest, so
        /// one Resume re-enables events after any number of Suspends.
        /// </summary>
        bool suspendChangedEvent;
        public void SuspendChangedEvent()
        {
            suspendChangedEvent = true;
        }
        public void ResumeChangedEvent()
        {
            suspendChangedEvent = false;
        }

        /// <summary>
        /// When suspended it returns before the base call, so neither EditValueChanged nor OnChange
        /// fires; otherwise the base event fires first and OnChange follows.
        /// </summary>
        protected override void RaiseEditValueChanged()
        {
            // Se sta caricando non deve generare Dirty
            if (suspendChangedEvent)
                return;

            base.RaiseEditValueChanged();
            EventHandler handler = this.OnChangeHandler;
            if (handler != null)
                handler(this, EventArgs.Empty);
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

        string unitValue;
        [Browsable(true)]
        [DefaultValue(null)]
        public string Unit
        {
            get { return unitValue; }
            set { unitValue = value; }
        }

        int decimalsValue;
        [Browsable(true)]
        [DefaultValue(0)]
        public int Decimals
        {
            get { return decimalsValue; }
            set { decimalsValue = value; }
        }

        /// <summary>
        /// Resolves in order: null in the designer, then Unit set on the control, then the unit of
        /// a Fields.INumeric entry under the key; an empty or unknown key or a non-numeric entry
        /// gives null.
        /// </summary>
        [Browsable(false)]
        public string unit
        {
            get
            {
                if (DesignMode)
                    return null;

                if (!string.IsNullOrEmpty(Unit))
                    return Unit;

                if (string.IsNullOrEmpty(fieldDefinition) || !Fields.Campi.ContainsKey(fieldDefinition))
                    return null;

                // Recupera campo
                Fields.INumeric field = Fields.Campi[fieldDefinition] as Fields.INumeric;
                if (field == null)
                    return null;
                return field.unit;
            }
            set { Unit = value; }
        }

        /// <summary>
        /// Without a resolvable unit it returns Defs.Null cast to int; otherwise Decimals wins
        /// unless Defs.IsNull reports it, then the entry's decimals, with 0 for an empty or unknown
        /// key and Defs.Null for a non-numeric entry.
        /// </summary>
        [Browsable(false)]
        public int decimalsCount
        {
            get
            {
                if (string.IsNullOrEmpty(unit))
                    return (int)Defs.Null;

                if (!Defs.IsNull(Decimals))
                    return Decimals;

                if (string.IsNullOrEmpty(fieldDefinition) || !Fields.Campi.ContainsKey(fieldDefinition))
                    return 0;

                // Recupera campo
                Fields.INumeric field = Fields.Campi[fieldDefinition] as Fields.INumeric;
                if (field == null)
                    return (int)Defs.Null;
                return field.decimals;
            }
            set { Decimals = value; }
        }

        bool IRWField.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        bool IRWField.ReadOnly
        {
            get { return Properties.ReadOnly; }
        }
    }
}
