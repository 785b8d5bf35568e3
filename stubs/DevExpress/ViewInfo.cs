// Stand-in for DevExpress.XtraEditors.ViewInfo/Drawing (DevExpress WinForms suite): the view-info
// objects that labels and buttons lay out their text with.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseStyleControlViewInfo
    {
        public BaseStyleControlViewInfo(Control owner) { OwnerControl = owner; }
        public Control OwnerControl { get; private set; }
        public virtual string Text { get { return OwnerControl.Text; } }
    }

    public class LabelControlViewInfo : BaseStyleControlViewInfo
    {
        public LabelControlViewInfo(BaseStyleControl owner) : base(owner) { }
        public new LabelControl OwnerControl { get { return (LabelControl)base.OwnerControl; } }
        /// <summary>The text the label paints.</summary>
        public virtual string DisplayText { get { return Text; } }
    }

    public class SimpleButtonViewInfo : BaseStyleControlViewInfo
    {
        public SimpleButtonViewInfo(SimpleButton owner) : base(owner) { }
        /// <summary>The state the button is drawn in.</summary>
        protected virtual ObjectState CalcButtonState(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo, ObjectState state) { return state; }
    }

    public class BaseSpinEditViewInfo { }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class EditorButtonObjectInfoArgs : ObjectInfoArgs
    {
        public EditorButtonObjectInfoArgs(DevExpress.XtraEditors.Repository.EditorButton button) { Button = button; }
        public DevExpress.XtraEditors.Repository.EditorButton Button { get; private set; }
    }
}
