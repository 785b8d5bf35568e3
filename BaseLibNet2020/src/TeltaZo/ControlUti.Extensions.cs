using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TeltaZo
{
    public static partial class ControlUti
    {
        /// <summary>
        /// The controls of type T inside ctrMain at any depth, skipping Except and its subtree.
        /// </summary>
        public static IEnumerable<T> GetControlsOfType<T>(Control ctrMain, Control Except) where T : class
        {
            return GetControls(ctrMain.Controls, Except).OfType<T>();
        }

        public static IEnumerable<T> EnumControls<T>(Control parent, bool visibleOnly) where T : class
        {
            return GetControls(parent.Controls, visibleOnly).OfType<T>();
        }

        /// <summary>
        /// A data-aware editor is switched through IRWField, any other control directly.
        /// </summary>
        public static void SetEnable(this Control control, bool enable)
        {
            IRWField field = control as IRWField;
            if (field != null)
                field.Enabled = enable;
            else
                control.Enabled = enable;
        }

        /// <summary>
        /// The text box of a control: the control itself or the first one it holds; null if none.
        /// </summary>
        public static TextBoxBase GetTextBox(this Control control)
        {
            return control as TextBoxBase ?? GetControls(control.Controls).OfType<TextBoxBase>().FirstOrDefault();
        }

        /// <summary>
        /// The control showing the caption of control: the label just before it in its parent's
        /// tab order, or the control itself when there is none.
        /// </summary>
        public static Control GetCaptionControl(this Control control)
        {
            Control parent = control.Parent;
            if (parent == null)
                return control;
            Control caption = null;
            foreach (Control c in parent.Controls.Cast<Control>().OrderBy(x => x.TabIndex))
            {
                if (c == control)
                    break;
                caption = c is Label || c is DevExpress.XtraEditors.LabelControl ? c : null;
            }
            return caption ?? control;
        }

        /// <summary>
        /// The component holding c: a control's parent, otherwise the container of its site.
        /// </summary>
        public static IComponent SmartParent(this IComponent c)
        {
            Control control = c as Control;
            if (control != null)
                return control.Parent;
            return c?.Site?.Container as IComponent;
        }

        public static void SetLocX(this Control control, int x)
        {
            control.Left = x;
        }

        public static void SetLocY(this Control control, int y)
        {
            control.Top = y;
        }
    }

    public static class DesignTools
    {
        /// <summary>
        /// True while the control or one of its parents is sited in a designer, or the process is
        /// the designer itself.
        /// </summary>
        public static bool IsDesignMode(Control control)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                return true;
            for (Control c = control; c != null; c = c.Parent)
                if (c.Site != null && c.Site.DesignMode)
                    return true;
            return false;
        }
    }

    public static class TextLocalizer
    {
        /// <summary>
        /// Marks a text whose prefix is taken from the container (CultureUti.Delocalize replaces
        /// it by the prefix it is given).
        /// </summary>
        public const string DefaultPrefix = "§";
    }
}
