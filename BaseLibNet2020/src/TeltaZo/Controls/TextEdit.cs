/*
 * Extends the DevExpress text editor so it can act as a bound data field that keeps a table name,
 * a field name and a required flag as plain fields. Value, maximum length, enabled and read-only
 * access are handed to static helper calls rather than handled here. SuspendChangedEvent and
 * ResumeChangedEvent set a flag that RaiseEditValueChanged checks before raising the base event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using BaseLibNet2020;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;


namespace TeltaZo.Controls
{
    public class TextEdit : DevExpress.XtraEditors.TextEdit, IRWDataField, IRDataField, IRField, IRWField, ICanSuspendChangeEvent
    {
        private string tableName;
        private string fieldName;
        private bool required = false;
        /// <summary>
        /// When true, RaiseEditValueChanged returns early, so no edit-value-changed event reaches
        /// listeners.
        /// </summary>
        private bool changedEventSuspended = false;

        public TextEdit()
        {
        }

        public string TableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }

        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        public string ControlName
        {
            get
            {
                return ReferenceService.ControlName(this);
            }
        }

        public Type FieldType
        {
            get
            {
                return Activity.SortBookmark(AspectScope.SortBookmark());
            }
        }

        /// <summary>
        /// Passes an empty string to the same call the DataValue setter uses, so clearing goes the
        /// same way as assigning a value.
        /// </summary>
        public void Clear()
        {
            PaneInfo.SortBookmark(this, string.Empty);
        }

        /// <summary>
        /// Both accessors work on the object DatabaseStack.SortBookmark returns for this editor
        /// rather than on a stored field.
        /// </summary>
        public int MaxLength
        {
            get
            {
                return ServerEditor.SortBookmark(DatabaseStack.SortBookmark(this));
            }
            set
            {
                StubCollection.SortBookmark(DatabaseStack.SortBookmark(this), value);
            }
        }

        public bool Required
        {
            get
            {
                return required;
            }
            set
            {
                required = value;
            }
        }

        public object DataValue
        {
            get
            {
                return EmulatorHelper.SortBookmark(this);
            }
            set
            {
                PaneInfo.SortBookmark(this, value);
            }
        }

        public void SetError()
        {
        }

        protected override void RaiseEditValueChanged()
        {
            if (changedEventSuspended)
                return;

            base.RaiseEditValueChanged();
        }

        /// <summary>
        /// The flag comes from ActivityResolver.GetInt32 compared with zero, not from a literal, so
        /// whether events are suspended depends on that result.
        /// </summary>
        public void SuspendChangedEvent()
        {
            changedEventSuspended = ActivityResolver.GetInt32(10488) != 0;
        }

        /// <summary>
        /// This reads a different key than SuspendChangedEvent, and any nonzero result leaves
        /// events suspended.
        /// </summary>
        public void ResumeChangedEvent()
        {
            changedEventSuspended = ActivityResolver.GetInt32(10492) != 0;
        }

        /// <summary>
        /// Implemented explicitly, so this is reached only through an IRWField reference and is
        /// separate from the control's own Enabled property.
        /// </summary>
        bool IRWField.Enabled
        {
            get
            {
                return MenuItemAttribute.SortBookmark(this);
            }
            set
            {
                LineSet.SetEnabled(this, value);
            }
        }

        /// <summary>
        /// Has only a getter, so IRWField callers can read this state but not set it.
        /// </summary>
        bool IRWField.ReadOnly
        {
            get
            {
                return CommandOptions.SortBookmark(this);
            }
        }
    }
}
