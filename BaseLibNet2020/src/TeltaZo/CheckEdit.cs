/*
 * Wraps the DevExpress check box as a bool data field, bound by table and field name. It applies a
 * field definition when loaded, in the same way as ButtonEdit. It adds an OnChange event raised
 * after each reported edit-value change. While SuspendChangedEvent is in effect, Modified,
 * EditValueChanged and OnChange are all held back until ResumeChangedEvent.
 */
using System.Web.Helpers;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System.Drawing.Design;
using System.Resources;
using BaseLibNet2020;

namespace TeltaZo
{
	/// <summary>
	/// Summary description for CheckEdit.
	/// </summary>
	public class CheckEdit : DevExpress.XtraEditors.CheckEdit, IRWDataField, ICanSuspendChangeEvent, IFieldChangeEvent
    {
        private string _FieldName;
        private string _TableName;
        private bool _bRequired;

        private bool _bIsRaisingEditValueChanged = false;

		/// <summary>
		/// Create a new instance of the control
		/// </summary>
        public CheckEdit()
		{
		}

        #region GDI interface

        public string ControlName
        {
            get { return Name; }
        }

        public object DataValue
        {
            get { return EditValue; }
            set { EditValue = value; }
        }

        [Category("TeltaZo"), Description("Tabella o oggetto di riferimento per il caricamento/salvataggio del valore")]
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        [Description("Nome del campo o della proprietà nell'oggetto per il caricamento/salvataggio del valore"), Category("TeltaZo")]
        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }

        /// <summary>
        /// FieldDefinition is the designer-visible form of the hidden fieldDefinition property.
        /// Both read and write the same _fieldDefinition field.
        /// </summary>
        [Category("TeltaZo"), Description("Riferimento ad una eventuale definizione presente nel file Fields.xml")]
        public string FieldDefinition
        {
            get { return fieldDefinition; }
            set { fieldDefinition = value; }
        }

        [Browsable(false)]
        public System.Type FieldType
        {
            get { return typeof(bool); }
        }

        [Browsable(false)]
        public int MaxLength
        {
            // Returns the table value at offset 908. The setter discards whatever it is given.
            get { return ActivityResolver.GetInt32(908); }
            set { }
        }

        public bool Required
        {
            get { return _bRequired; }
            set { _bRequired = value; }
        }

        public void Clear()
        {
            // Clear sets false, so a cleared box reads as unchecked rather than null or DBNull.
            EditValue = false;
        }

        public void SetError()
        {
        }
        #endregion

        private string _fieldDefinition;

        [Browsable(false)]
        public string fieldDefinition
        {
            get { return _fieldDefinition; }
            set { _fieldDefinition = value; }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            // The base loading runs first. The method stops if the first check on fieldDefinition
            // succeeds. A definition is applied only when the second check passes and the lookup
            // returns a non-null object.
            if (ToolboxList.SortBookmark(fieldDefinition))
                return;

            if (MethodType.SortBookmark(Fields.Campi, fieldDefinition))
            {
                Fields.IDefinition oFieldDefinition = BookmarkOptions.SortBookmark(Fields.Campi, fieldDefinition);

                if (oFieldDefinition != null)
                    SymbolQueue.SortBookmark(this, ServerConverter.SortBookmark(oFieldDefinition));
            }
        }

        protected override void RaiseModified()
        {
            // Modified is held back along with EditValueChanged, so a value set while suspended
            // raises neither event.
            if (_bIsRaisingEditValueChanged) return;
            base.RaiseModified();
        }

        protected override void RaiseEditValueChanged()
        {
            if (_bIsRaisingEditValueChanged) return;
			base.RaiseEditValueChanged();

			// OnChange fires only after the base event and is skipped along with it while
			// suspended. The null-conditional call means nothing happens when no handler is
			// subscribed.
			OnChange?.Invoke(this, EventArgs.Empty);
        }

		public event EventHandler OnChange;

        public void SuspendChangedEvent()
        {
            // Calls do not nest: one ResumeChangedEvent re-enables events after any number of
            // SuspendChangedEvent calls.
            _bIsRaisingEditValueChanged = true;
        }

        public void ResumeChangedEvent()
        {
            _bIsRaisingEditValueChanged = false;
        }

        bool IRWField.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        /// <summary>
        /// Through IRWField, ReadOnly is get-only and returns this control's ReadOnly value.
        /// </summary>
        bool IRWField.ReadOnly
        {
            get { return ReadOnly; }
        }
    }
}
