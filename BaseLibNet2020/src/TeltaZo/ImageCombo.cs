/*
 * Binds a DevExpress image combo box to a data field, and lets DataValue round-trip enum values.
 * Setting an enum stores ReflectUti.EnumToText of it in EditValue and remembers the enum type, and
 * reading converts the stored value back with ReflectUti.EnumFromText. Items come from an enum's
 * members, from a list read by reflection, or from single Add calls. Each EditValue change raises
 * the base event and then OnChange, unless SuspendChangedEvent is in effect.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using BaseLibNet2020;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace TeltaZo
{
    public class ImageCombo : ImageComboBoxEdit, IRWDataField, IRWField, ICanSuspendChangeEvent, IFieldChangeEvent
    {
        [Browsable(false)]
        public string ControlName => BaseLibNet2020.ReferenceService.ControlName(this);

        [Browsable(false)]
        public object DataValue
        {
            // Conversion happens only when a non-null, non-DBNull value is present and the setter
            // remembered an enum type. For example, after DataValue = SomeEnum.B, EditValue holds
            // EnumToText(B) and the getter returns EnumFromText(SomeEnum, that text). Otherwise
            // EditValue is returned as is, so after Clear the getter yields DBNull.
            get
            {
                if (EditValue != null && !(EditValue is DBNull))
                {
                    if (type != null)
                    {
                        if (!(EditValue is Enum))
                        {
                            return ReflectUti.EnumFromText(type, EditValue.ToString());
                        }

                        // An Enum already held in EditValue, for example one added through
                        // Add(text, object), is returned without conversion.
                        return (Enum)EditValue;
                    }
                }

                return EditValue;
            }
            // A null value keeps the remembered enum type, but any other non-enum value clears it,
            // so later reads return EditValue unconverted.
            set
            {
                if (value != null)
                {
                    if (value.GetType().IsEnum)
                    {
                        EditValue = ReflectUti.EnumToText((Enum)value);
                        type = value.GetType();
                        return;
                    }
                }

                if (value != null)
                {
                    type = null;
                }

                EditValue = value;
            }
        }

        [Category("TeltaZo")]
        [Description("Tabella o oggetto di riferimento per il caricamento/salvataggio del valore")]
        public string TableName { get; set; }

        [Category("TeltaZo")]
        [Description("Nome del campo o della proprietà nell'oggetto per il caricamento/salvataggio del valore")]
        public string FieldName { get; set; }

        /// <summary>
        /// This is the designer-visible alias of the hidden fieldDefinition property, and both read
        /// and write the same value.
        /// </summary>
        [Category("TeltaZo")]
        [Description("Riferimento ad una eventuale definizione presente nel file Fields.xml")]
        public string FieldDefinition
        {
            get { return fieldDefinition; }
            set { fieldDefinition = value; }
        }

        [Browsable(false)]
        public string fieldDefinition { get; set; }

        /// <summary>
        /// Type.GetType yields null for an editType it cannot resolve, and an empty editType means
        /// int.
        /// </summary>
        [Browsable(false)]
        public Type FieldType => !string.IsNullOrEmpty(editType) ? Type.GetType(editType) : typeof(int);

        [Browsable(false)]
        public int MaxLength
        {
            get { return 32767; }
            set { }
        }

        [Category("TeltaZo")]
        public bool ReadOnly
        {
            get { return Properties.ReadOnly; }
            set { Properties.ReadOnly = value; }
        }

        [Category("TeltaZo")]
        [Description("Indica se un valore è richiesto ai fini di una eventuale validazione")]
        public bool Required { get; set; }

        [Browsable(false)]
        public string editType { get; set; }

        /// <summary>
        /// Holds the enum type of the last enum assigned through DataValue. It is null before any
        /// enum assignment or after a non-enum one, and Populate never sets it.
        /// </summary>
        private Type type { get; set; }
        private EventHandler onChange;

        /// <summary>
        /// This is a flag, not a counter, so one ResumeChangedEvent ends any number of suspensions.
        /// </summary>
        private bool disableEvents;

        public ImageCombo()
        {
        }

        public void Clear()
        {
            EditValue = DBNull.Value;
        }

        public void SetError()
        {
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
        }

        /// <summary>
        /// While suspended, the method returns before the base call, so neither EditValueChanged
        /// nor OnChange fires, and changes made meanwhile are never reported.
        /// </summary>
        protected override void RaiseEditValueChanged()
        {
            if (disableEvents == true)
                return;

            base.RaiseEditValueChanged();
            
            // Copying the delegate keeps the null check and the call on the same instance.
            EventHandler eventHandler = this.onChange;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        #region IFieldChangeEvent
        public event EventHandler OnChange
        {
            add { this.onChange = (EventHandler)Delegate.Combine(this.onChange, value); }
            remove { this.onChange = (EventHandler)Delegate.Remove(this.onChange, value); }
        }
        #endregion

        #region ICanSuspendChangeEvent
        public void SuspendChangedEvent()
        {
            disableEvents = true;
        }

        public void ResumeChangedEvent()
        {
            disableEvents = false;
        }
        #endregion ICanSuspendChangeEvent

        /// <summary>
        /// Adds one item per enum member, showing the member name with EnumToText of the member as
        /// the value. This is the same form the DataValue setter writes, so a value set from an
        /// enum matches its item.
        /// </summary>
        public void Populate<T>() where T : Enum
        {
            Properties.Items.Clear();
            foreach (Enum value in Enum.GetValues(typeof(T)))
            {
                ImageComboBoxItem item = new ImageComboBoxItem();
                item.Description = value.ToString();
                item.Value = ReflectUti.EnumToText(value);
                Properties.Items.Add(item);
            }
        }

        /// <summary>
        /// Reads the public instance properties named by idFieldName (item value) and nameFieldName
        /// (shown text) from typeof(T), so properties declared only on derived runtime types are
        /// not found.
        /// </summary>
        public void Populate<T>(IEnumerable<T> list, string idFieldName, string nameFieldName, bool clearBefore = true) where T : class
        {
            // Clearing comes before the null and property checks, so a null list or a missing
            // property still leaves the box empty.
            if (clearBefore)
            {
                Properties.Items.Clear();
            }

            if (list == null)
            {
                return;
            }

            Type type = typeof(T);
            PropertyInfo idProperty = type.GetProperty(idFieldName, BindingFlags.Public | BindingFlags.Instance);
            if (idProperty == null)
            {
                throw new ArgumentException("Property " + idFieldName + " not found");
            }

            PropertyInfo nameProperty = type.GetProperty(nameFieldName, BindingFlags.Public | BindingFlags.Instance);
            if (nameProperty == null)
            {
                throw new ArgumentException("Property " + nameFieldName + " not found");
            }

            IEnumerator<T> enumerator = list.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    T current = enumerator.Current;
                    ImageComboBoxItem item = new ImageComboBoxItem();
                    object value = nameProperty.GetValue(current);
                    string description;
                    // A null name shows as empty text, while the id is stored as returned, null
                    // included.
                    if (value == null)
                    {
                        description = string.Empty;
                    }
                    else
                    {
                        description = value.ToString();
                    }
                    item.Description = description;
                    item.Value = idProperty.GetValue(current);
                    Properties.Items.Add(item);
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
        }

        public void Add(string text, string value)
        {
            // The cast to object selects the other overload; without it this call would recurse
            // into itself.
            Add(text, (object)value);
        }

        public void Add(string text, object value)
        {
            ImageComboBoxItem item = new ImageComboBoxItem();
            item.Description = text;
            item.Value = value;
            Properties.Items.Add(item);
        }

        bool IRWField.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
    }
}
