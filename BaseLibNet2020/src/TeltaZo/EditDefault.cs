/*
 * Text editor that shows a caller-supplied default value while its own value is empty. The default
 * comes from the OnDefaultValue event, which is raised anew on every read of defaultValue, so the
 * EditValue getter and setter may call the handlers several times. Setting an empty or default
 * value clears the underlying value and makes the editor read-only. A single left click then
 * unlocks it and selects all text for overwriting.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace TeltaZo
{
    public class EditDefault : TextEdit
    {
        public delegate void DefaultValueHandler(object sender, DefaultValueArgs e);
        public class DefaultValueArgs : EventArgs
        {
            public object value;
        }

        /// <summary>
        /// Holds all subscribers of OnDefaultValue; null when none are attached.
        /// </summary>
        DefaultValueHandler defaultValueHandler;
        /// <summary>
        /// Set by a mouse-down that unlocked the editor, telling the following mouse-up to select
        /// all text.
        /// </summary>
        bool setValueAfterMouseClick;

        // object all'interno
        object innerValue;

        // reale
        public object realValue
        {
            get { return innerValue; }
            set { innerValue = value; }
        }

        // default
        public object defaultValue
        {
            get
            {
                if (defaultValueHandler == null)
                    return null;
                DefaultValueArgs args = new DefaultValueArgs();
                defaultValueHandler(this, args);
                // A subscriber that leaves value null yields DBNull.Value, which distinguishes a
                // present handler with no default from the plain null returned when there is no
                // handler.
                if (args.value == null)
                    args.value = DBNull.Value;
                return args.value;
            }
        }

        // valore
        public override object EditValue
        {
            get
            {
                object result = base.EditValue;
                // An empty underlying value reads as the default.
                if (result == null)
                    result = defaultValue;
                return result;
            }
            set
            {
                // Only a real default (neither null nor DBNull) turns on the placeholder behavior;
                // otherwise every value is stored as given and the editor stays writable.
                if (defaultValue != null && defaultValue != DBNull.Value)
                {
                    if (value == null || value == DBNull.Value ||
                        value is string && string.IsNullOrEmpty((string)value) ||
                        object.Equals(value, defaultValue))
                    {
                        base.EditValue = null;
                        Properties.ReadOnly = true;
                        // Since base.EditValue is now null, this stores the default value obtained
                        // through the getter.
                        realValue = EditValue;
                        return;
                    }
                }
                base.EditValue = value;
                Properties.ReadOnly = false;
            }
        }

        // OnMouseDown - inizio
        protected override void OnMouseDown(MouseEventArgs e)
        {
            setValueAfterMouseClick = false;
            // A single left click on a read-only editor only unlocks it; base handling is skipped
            // for that click.
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                if (Properties.ReadOnly)
                {
                    Properties.ReadOnly = false;
                    setValueAfterMouseClick = true;
                    return;
                }
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (setValueAfterMouseClick)
                SelectAll();
        }

        // onDefaultValue
        public event DefaultValueHandler OnDefaultValue
        {
            // Multicast: each handler gets the same args object, so the last one to assign value
            // decides the default.
            add { defaultValueHandler = (DefaultValueHandler)Delegate.Combine(defaultValueHandler, value); }
            remove { defaultValueHandler = (DefaultValueHandler)Delegate.Remove(defaultValueHandler, value); }
        }

        // ctor
        public EditDefault()
            : base()
        {
        }
    }
}
