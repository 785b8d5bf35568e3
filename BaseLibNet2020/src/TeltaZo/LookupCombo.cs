/*
 * Binds a DevExpress lookup editor to a data field, passing DataValue straight through to
 * EditValue. On load, a select definition named by fieldDefinition in Fields.Campi supplies the
 * tooltip. If editType also resolves to an enum, the definition's items become the data source,
 * showing their text and holding enum members as values. Change notifications can be muted between
 * SuspendChangedEvent and ResumeChangedEvent, and this editor has no OnChange event.
 */
using System;
using System.Collections.Generic;
using BaseLibNet2020;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace TeltaZo
{
    public class LookupCombo : LookUpEdit, IRWDataField, IRWField, ICanSuspendChangeEvent
    {
        public string ControlName => BaseLibNet2020.ReferenceService.ControlName(this);

        public object DataValue
        {
            get { return EditValue; }
            set { EditValue = value; }
        }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        /// <summary>
        /// Type.GetType yields null for an editType it cannot resolve, and an empty editType means
        /// int.
        /// </summary>
        public Type FieldType => !string.IsNullOrEmpty(editType) ? Type.GetType(editType) : typeof(int);

        public int MaxLength
        {
            // The length is fixed at 32767, and assignments are ignored.
            get { return 32767; }
            set { }
        }

        public bool Required { get; set; }

        public string fieldDefinition { get; set; }

        public string editType { get; set; }

        private bool disableEvents;

        public LookupCombo() : base()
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
            
            if (!string.IsNullOrEmpty(fieldDefinition))
            {
                if (Fields.Campi.ContainsKey(fieldDefinition))
                {
                    // The as-cast leaves the editor untouched for definitions of another kind, and
                    // the tooltip is used as stored, without delocalizing.
                    Fields.ISelect select = Fields.Campi[fieldDefinition] as Fields.ISelect;
                    
                    if (select != null)
                    {
                        ToolTip = select.tooltip;
                        Type type = string.IsNullOrEmpty(editType) ? null : Type.GetType(editType);
                        
                        if (type != null)
                        {
                            // A resolved type that is not an enum leaves the data source unset.
                            if (type.IsEnum)
                            {
                                List<Tuple<string, object>> list = new List<Tuple<string, object>>();
                                IEnumerator<ValueTuple<string, object>> enumerator = select.items.GetEnumerator();
                                
                                try
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        ValueTuple<string, object> current = enumerator.Current;
                                        // Each item's second part is turned to text and parsed
                                        // into the enum type, so the value member holds enum
                                        // members whatever the definition stored.
                                        list.Add(Tuple.Create(current.Item1, ReflectUti.EnumFromText(type, current.Item2.ToString())));
                                    }
                                }
                                finally
                                {
                                    if (enumerator != null)
                                    {
                                        enumerator.Dispose();
                                    }
                                }

                                // Item2 becomes EditValue and Item1 the shown text, displayed in
                                // one column without a header.
                                Properties.DataSource = list;
                                Properties.DisplayMember = nameof(Tuple<string, object>.Item1);
                                Properties.ValueMember = nameof(Tuple<string, object>.Item2);
                                Properties.Columns.Add(new LookUpColumnInfo(nameof(Tuple<string, object>.Item1)));
                                Properties.ShowHeader = false;
                            }
                        }
                    }
                }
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

        #region IRWField Members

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
        #endregion

        /// <summary>
        /// While suspended, the base call is skipped, so EditValueChanged handlers miss changes
        /// made meanwhile. One resume ends any number of suspensions.
        /// </summary>
        protected override void RaiseEditValueChanged()
        {
            if (disableEvents == true)
                return;

            base.RaiseEditValueChanged();
        }
    }
}
