/*
 * Extension helpers for WinForms control trees: a lazy, depth-first, pre-order walk of nested
 * controls that can skip one control and hidden IVisible controls, name and type lookups built on
 * that walk, and selection of IRWDataField controls by a "FieldName.ToString()" key. Delocalize
 * uses reflection to rewrite a component's readable and writable string properties through
 * TextLocalizer and Delocalize. It then recurses into component-typed fields and, when asked, into
 * child controls, passing a visited set, an ignore list and a message prefix down the recursion.
 * windowsFontScale reads the desktop DPI from the registry and caches the ratio in fontScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

namespace TeltaZo
{
    public static partial class ControlUti
    {
        /// <summary>
        /// Predicate over a Type, for callers that filter by type.
        /// </summary>
        public delegate bool delTypeCheck(Type type);

        /// <summary>
        /// Starts at the Defs.Null sentinel so windowsFontScale can tell, through IsNull(), that
        /// the scale has not been computed yet.
        /// </summary>
        private static double fontScale = Convert.ToDouble(Defs.Null);

        #region get GetControlsOfType<T>
        /// <summary>
        /// Both entry points pass null as the second argument of the two-argument GetControlsOfType
        /// overload.
        /// </summary>
        public static IEnumerable<T> ControlsOfType<T>(this Control ctrMain) where T : class
        {
            return GetControlsOfType<T>(ctrMain, null);
        }

        public static IEnumerable<T> GetControlsOfType<T>(Control ctrMain) where T : class
        {
            return GetControlsOfType<T>(ctrMain, null);
        }

        /// <summary>
        /// Walks the whole collection with no excluded control; the root owning Controls is not
        /// yielded.
        /// </summary>
        public static IEnumerable<Control> GetControls(Control.ControlCollection Controls, bool visibleOnly = false)
        {
            return GetControls(Controls, null, visibleOnly);
        }

        /// <summary>
        /// Unlike the collection walk, the root is yielded under visibleOnly only if it is IVisible
        /// and Showing, so a root that is not IVisible is left out. A root equal to Except is not
        /// yielded, but its descendants are still walked.
        /// </summary>
        public static IEnumerable<Control> GetControls(this Control ctrMain, Control Except, bool visibleOnly = false)
        {
            if (ctrMain != Except)
            {
                var visible = ctrMain as IVisible;
                if (!visibleOnly || (visible != null && visible.Showing))
                    yield return ctrMain;
            }

            foreach (var c in GetControls(ctrMain.Controls, Except, visibleOnly))
                yield return c;
        }

        public static IEnumerable<Control> ControlsRecursive(this Control ctrMain, bool visibleOnly = false)
        {
            return ctrMain.ControlsRecursive(null, visibleOnly);
        }

        public static IEnumerable<Control> ControlsRecursive(this Control ctrMain, Control Except, bool visibleOnly = false)
        {
            return ctrMain.GetControls(Except, visibleOnly);
        }

        #endregion

        /// <summary>
        /// Returns the first match in pre-order. Because visibleOnly is true, controls under a
        /// hidden IVisible control are never found. A null or empty name returns null without
        /// walking.
        /// </summary>
        public static Control FindControl(Control.ControlCollection Controls, string ControlName)
        {
            if (ControlName == null || ControlName.Length == 0)
                return null;
            foreach (var c in GetControls(Controls, true))
                if (c.Name == ControlName)
                    return c;
            return null;
        }

        /// <summary>
        /// The match needs the exact concatenation, for example FieldName "Price" with ToString()
        /// "Value" matches only "Price.Value".
        /// </summary>
        public static IEnumerable<IRWDataField> EnumFields(this Control parent, string fieldName)
        {
            foreach (var field in EnumControls<IRWDataField>(parent, false))
            {
                if (field.FieldName + "." + field.ToString() == fieldName)
                {
                    yield return field;
                }
            }
        }

        public static IEnumerable<IRWDataField> EnumFields(this Control parent, IEnumerable<string> fields)
        {
            // A set gives constant-time lookups per field, and duplicate names in fields collapse
            // into one entry.
            var fieldsBenn = new HashSet<string>(fields);
            foreach (var field in EnumControls<IRWDataField>(parent, false))
            {
                var key = field.FieldName + "." + field.ToString();
                if (key.IsNull())
                    continue;
                if (fieldsBenn.Contains(key))
                {
                    yield return field;
                }
            }
        }

        /// <summary>
        /// Returns the first T found by EnumControls, or null when there is none.
        /// </summary>
        public static T FindControl<T>(this Control parent) where T : Control
        {
            return EnumControls<T>(parent, false).FirstOrDefault();
        }

        /// <summary>
        /// The name lookup returns only the first control with that name, so if that control is not
        /// a T the result is null, even if a later control of type T has the same name.
        /// </summary>
        public static T FindControl<T>(this Control Parent, string ControlName) where T : class
        {
            return Parent.FindControlRecursive(ControlName) as T;
        }

        /// <summary>
        /// Searches only the descendants of Parent, not Parent itself, and skips subtrees of hidden
        /// IVisible controls.
        /// </summary>
        public static Control FindControlRecursive(this Control Parent, string controlName)
        {
            if (controlName == null || controlName.Length == 0)
                return null;
            foreach (var c in GetControls(Parent.Controls, true))
                if (c.Name == controlName)
                    return c;
            return null;
        }

        public static IEnumerable<Control> GetControls(Control.ControlCollection Controls, Control Except, bool visibleOnly = false)
        {
            foreach (Control c in Controls)
            {
                // The continue also skips the excluded control's whole subtree, because the
                // recursion below is never reached for it.
                if (Except != null && c == Except)
                    continue;
                if (visibleOnly && c is IVisible)
                    if (!((IVisible)c).Showing)
                        continue;
                // The parent is yielded before its children, giving pre-order. Nested yield
                // iterators produce results lazily, so the tree is read as the caller enumerates.
                yield return c;
                if (c.Controls.Count > 0)
                    foreach (var child in GetControls(c.Controls, Except, visibleOnly))
                        yield return child;
            }
        }

        public static void Delocalize(this IComponent c, bool recursive = false)
        {
            // Each call starts with a fresh visited set and a null ignore list and prefix; the
            // recursion fills them in.
            var visited = new HashSet<IComponent>();
            HashSet<string> ignored = null;
            c.Localize(visited, recursive, ref ignored, null);
            visited.Clear();
        }
        private static void Localize(this IComponent component, HashSet<IComponent> visited, bool recursive
            , ref HashSet<string> ignored, string prefix)
        {
            // The visited check stops endless recursion when fields or child controls refer back
            // to a component already processed.
            if (component == null || visited.Contains(component)) return;
            if (ignored == null)
            {
                ignored = new HashSet<string>();
                // Entries have the form "Type.FullName.PropertyName". They are checked against the
                // component's runtime type before its property is read or written.
                ignored.Add("DevExpress.XtraEditors.TextEdit.Text");
            }
            var prefixOwner = component as ILocalizerPrefix;
            // A prefix owner replaces the inherited prefix. Otherwise the caller's prefix carries
            // on to this component and its children.
            prefix = prefixOwner != null ? prefixOwner.MessagePrefix : prefix;

            Control c = component as Control;
            // A Tag starting with "@" supplies the prefix only when none was inherited or
            // declared.
            if (c != null && prefix.IsNull() && c.Tag != null)
            {
                string tag = c.Tag.ToString();
                if (tag != null && tag.StartsWith("@"))
                    prefix = tag;
            }

            Type type = component.GetType();
            try
            {
                try
                {
                    // Each public instance string property that can be read and written, other
                    // than Name, is checked. Only text that StringUti.IsLocalized accepts is
                    // replaced by its delocalized form.
                    PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                    for (int index = 0; index < properties.Length; index++)
                    {
                        var pi = properties[index];
                        if (ignored.Contains(type.FullName + "." + pi.Name))
                            continue;
                        if (pi.PropertyType == typeof(string))
                        {
                            if (pi.CanRead && pi.CanWrite)
                            {
                                if (pi.Name != "Name")
                                {
                                    string text = pi.GetValue(component, null)?.ToString();
                                    if (text != null)
                                    {
                                        if (StringUti.IsLocalized(text, true))
                                        {
                                            if (text.StartsWith(TextLocalizer.DefaultPrefix))
                                            {
                                                // For example, text DefaultPrefix + "Save" with
                                                // prefix "@Dlg" becomes "@DlgSave" before it is
                                                // delocalized.
                                                if (!prefix.IsNull())
                                                    text = prefix + text.Substring(TextLocalizer.DefaultPrefix.Length);
                                            }
                                            pi.SetValue(component, text.Delocalize(false, false, null), null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch { }

                // Get the fields of the form's class.
                // Look for the ones that are components.
                // Localize them recursively.
                if (!visited.Contains(component))
                {
                    // The component is marked before its fields are walked, so a field that points
                    // back to it is not processed again.
                    visited.Add(component);
                    // Non-public fields are included, so designer-generated component fields are
                    // reached. These recursive calls always pass recursive as true.
                    foreach (FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Public))
                    {
                        if (fi.FieldType.IsSubclassOf(typeof(Component)))
                        {
                            IComponent ic = fi.GetValue(component) as IComponent;
                            if (ic.SmartParent() == null) // topLevel
                                ic.Localize(visited, true, ref ignored, prefix);
                        }
                    }
                }

                // Apply to any IComponents in the object's Controls collection
                // (recursively).
                if (recursive && c != null)
                {
                    // Child controls are walked only when recursive was requested and the
                    // component is a Control. The named TextEdit type is excluded here as well as
                    // its Text property above.
                    foreach (object d in c.Controls)
                    {
                        if (d != null)
                        {
                            IComponent child = d as IComponent;
                            if (child != null && d.GetType().FullName != "DevExpress.XtraEditors.TextEdit")
                                child.Localize(visited, true, ref ignored, prefix);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// All components of the container share the caller's visited set, and one ignore list is
        /// created on first use and reused for the rest.
        /// </summary>
        private static void Localize(this IContainer container, HashSet<IComponent> visited, bool recursive = false)
        {
            if (container == null)
                return;
            HashSet<string> ignored = null;
            foreach (var c in container.Components)
                (c as IComponent).Localize(visited, recursive, ref ignored, null);
        }

        // Размер шрифтов в соотв. с настройками Windows
        public static double windowsFontScale {
            // The registry is read only while fontScale still counts as IsNull; after that the
            // stored ratio is returned.
            get {
                if (fontScale.IsNull())
                {
                    double sizeRatio = 1.0; //normal

                    try
                    {
                        using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop"))
                        {
                            if (key != null)
                            {
                                var value = key.GetValue("LogPixels");
                                if (value != null)
                                {
                                    int pixelsPerLogicalInch = Convert.ToInt32(value);
                                    // Values outside the open range 96 to 672 keep the ratio 1.0.
                                    // For example, 144 gives 1.5 and 120 gives 1.25.
                                    if (pixelsPerLogicalInch > 96 && pixelsPerLogicalInch < 672)
                                    {
                                        sizeRatio = pixelsPerLogicalInch / 96.0;
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    // The default 1.0 is also stored when the key is missing or a read or
                    // conversion fails, because the catch above swallows the error.
                    fontScale = sizeRatio;
                }
                return fontScale;
            }
        }
    }
}
