/*
 * Wraps the DevExpress button editor as a string data field. TableName and FieldName name where
 * its value is loaded from and saved to, and DataValue maps straight to EditValue. When the
 * control loads, a named field definition is resolved against Fields.Campi and applied to the
 * control; the same lookup feeds the unit and decimalsCount properties. SuspendChangedEvent and
 * ResumeChangedEvent bracket changes during which EditValueChanged must not be raised.
 */
using System;
using System.Web.Helpers;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using BaseLibNet2020;

namespace TeltaZo
{
	/// <summary>
	/// Summary description for ButtonEdit.
	/// </summary>
	public class ButtonEdit : DevExpress.XtraEditors.ButtonEdit, IRWDataField, ICanSuspendChangeEvent, INumericField
    {
        private string _FieldName;
        private string _TableName;
        private bool _bRequired;

        /// <summary>
        /// Create a new instance of the control
        /// </summary>
        public ButtonEdit()
		{
		}

        #region GDI interface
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


        public string  TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        public string  FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }

        /// <summary>
        /// Always reports String, whatever EditValue currently holds.
        /// </summary>
        public System.Type  FieldType
        {
            get { return typeof ( String ); }
        }

        public int  MaxLength
        {
            // MaxLength and ReadOnly are the editor's own Properties values, not separate copies
            // kept by this class.
            get { return Properties.MaxLength; }
            set { Properties.MaxLength = value; }
        }

        public bool ReadOnly
        {
            get { return Properties.ReadOnly; }
            set { Properties.ReadOnly = value; }
        }

        public bool Required
        {
            get { return _bRequired; }
            set { _bRequired = value; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool NoScale
        {
            get { return _NoScale; }
            set { _NoScale = value; }
        }

        public void  Clear()
        {
            // Clearing stores DBNull.Value rather than null or an empty string, which is the
            // database-style marker for no value.
            EditValue = System.DBNull.Value;
        }

        public void  SetError()
        {
        }
        #endregion

        private string _fieldDefinition;
        private bool _NoScale;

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

        [Browsable(false)]
        public string unit
        {
            get 
            {
	            // Null comes back in four cases: the first check on fieldDefinition succeeds, the
	            // second check fails, NoScale is set, or the definition found is not a
	            // Fields.INumeric.
	            if (ToolboxList.SortBookmark(fieldDefinition) || !MethodType.SortBookmark(Fields.Campi, fieldDefinition) || NoScale)
		            return null;

	            Fields.INumeric oFieldDefNumeric = BookmarkOptions.SortBookmark(Fields.Campi, fieldDefinition) as Fields.INumeric;
	            if(oFieldDefNumeric == null)
		            return null;
            		
	            return oFieldDefNumeric.unit;
            }
        }

        [Browsable(false)]
        public int decimalsCount
        {
            get
	        {
                // Unlike unit, NoScale is tested first and gives Defs.Null.Int. A failed
                // definition check gives the table value at offset 896 instead. Only a numeric
                // definition yields its own decimals.
                if ( NoScale) return Defs.Null.Int;

                if (ToolboxList.SortBookmark(fieldDefinition) || !MethodType.SortBookmark(Fields.Campi, fieldDefinition))
                    return ActivityResolver.GetInt32(896);
            		
                Fields.INumeric oFieldDefNumeric = BookmarkOptions.SortBookmark(Fields.Campi, fieldDefinition) as Fields.INumeric;
                if(oFieldDefNumeric == null)
                    return Defs.Null.Int;
            		
                return oFieldDefNumeric.decimals;
	        }
        }

        /// <summary>
        /// Set only by SuspendChangedEvent. While true, RaiseEditValueChanged returns without
        /// calling the base, so listeners miss every change until ResumeChangedEvent. The calls do
        /// not nest: one Resume ends any number of Suspends.
        /// </summary>
        bool bIsRaisingEditValueChanged = false;
        protected override void RaiseEditValueChanged()
        {
            if(bIsRaisingEditValueChanged) return;
            base.RaiseEditValueChanged();
        }

        /// <summary>
        /// The explicit interface member forwards to the control's own Enabled in both directions.
        /// </summary>
        bool IRWField.Enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #region ICanSuspendChangeEvent Members

        public void SuspendChangedEvent()
        {
            bIsRaisingEditValueChanged = true;
        }

        public void ResumeChangedEvent()
        {
            bIsRaisingEditValueChanged = false;
        }
        #endregion
    }
}
