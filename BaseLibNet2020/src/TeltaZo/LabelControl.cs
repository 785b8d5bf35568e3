/*
 * Shows a field's value as read-only text. DataValue only writes, setting Text to the value's
 * string or to empty for null. When the control is created, a definition found in Fields.Campi
 * supplies delocalized label text and a tooltip.
 */
using System;
using BaseLibNet2020;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace TeltaZo
{
    public class LabelControl : DevExpress.XtraEditors.LabelControl, IRDataField, IRField
    {
        public string ControlName => BaseLibNet2020.ReferenceService.ControlName(this);

        public object DataValue
        {
            set { Text = (value == null) ? string.Empty : value.ToString(); }
        }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        public Type FieldType => typeof(string);

        public bool ReadOnly => true;

        public string fieldDefinition { get; set; }

        public LabelControl()
        {
            // Vertical auto-size with top alignment lets multi-line text grow downward at a fixed
            // width.
            AutoSizeMode = LabelAutoSizeMode.Vertical;
            Appearance.TextOptions.VAlignment = VertAlignment.Top;
        }

        public void Clear()
        {
            Text = string.Empty;
        }

        public void SetError()
        {
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            
            // This runs when the control is created, so a found definition replaces any Text set
            // earlier, including a DataValue assigned before then.
            if (!string.IsNullOrEmpty(fieldDefinition))
            {
                if (Fields.Campi.ContainsKey(fieldDefinition))
                {
                    Fields.IDefinition definition = Fields.Campi[fieldDefinition];
                    
                    if (definition != null)
                    {
                        Text = CultureUti.Delocalize(definition.label, false, false, string.Empty);
                        ToolTip = CultureUti.Delocalize(definition.tooltip, false, false, string.Empty);
                    }
                }
            }
        }
    }
}
