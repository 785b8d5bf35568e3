using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TeltaZo
{
    public class FontEdit : DevExpress.XtraEditors.FontEdit, IRWDataField, IRDataField, IRField, IRWField, ICanSuspendChangeEvent
    {   


        private string provider;
private string productName;
        private bool branch;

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
                return provider;
            }
            set
            {
                provider = value;
            }
        }

        public string FieldName
        {
            get
            {
                return productName;
            }
            set
            {
                productName = value;
            }
        }

        public Type FieldType
        {
            get
            {
                return typeof(string);
            }
        }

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
                return branch;
            }
            set
            {
                branch = value;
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

            this.EditValue = DBNull.Value;
        }



        public void SetError()
        {
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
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
            if (hostControlForm)
                return;
            base.RaiseEditValueChanged();
        }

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

        bool IRWField.Enabled { get { return this.Enabled; } set { this.Enabled = value; } }
        bool IRWField.ReadOnly { get { return this.ReadOnly; } }

        #endregion
    }
}
