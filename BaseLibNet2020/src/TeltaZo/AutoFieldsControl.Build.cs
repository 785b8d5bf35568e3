using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace TeltaZo
{
    // AutoFieldsControl's build: the walk over the object's members that calls the field
    // builders and lays the groups out, and the state and handlers the builders and the layout
    // share.

    /// <summary>
    /// A list of file or folder paths.
    /// </summary>
    public class PathList : List<string>
    {
    }

    public partial class AutoFieldsControl
    {
        static AutoFieldsControl()
        {
            // Fields outside any class definition fall in this class definition's group.
            defaultClassDefinition = new ClassDefinitionAttribute();
            bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        }

        /// <summary>
        /// Set while values are written into the editors or saved back, so the change events this
        /// raises are not taken for user edits.
        /// </summary>
        internal bool updating;

        /// <summary>
        /// Set once a group has been laid out.
        /// </summary>
        bool laidOut;

        /// <summary>
        /// Groups whose name starts with it are laid out without a caption.
        /// </summary>
        internal const string hiddenStreamPrefix = "_";

        /// <summary>
        /// Builds the fields of obj: its members carrying a field definition, in their order, each
        /// through the builder of its definition (members of a nested class with a class
        /// definition under that class' name); then the groups are laid out one below the other
        /// in their order.
        /// </summary>
        void BuildFields(object obj, Dictionary<object, double> unitScales)
        {
            ClearFields();
            processedKeys.Clear();
            currentObject = obj;
            scales = unitScales;
            if (obj == null)
                return;
            if (acceptedKeys == null) acceptedKeys = new HashSet<string>();
            if (rejectedKeys == null) rejectedKeys = new HashSet<string>();
            if (fieldDefinitions == null) fieldDefinitions = new Dictionary<string, DataDefinitionAttribute>();
            UpdateRejectPatterns();
            columnPositions = null;
            BuildColumnPositions(ref columnPositions, Padding.Left, hRow, 0, 0, 2 * columnWidth, false, false);

            var groups = new Dictionary<string, StreamHelper>();
            var classStack = new Stack<ClassDefinitionAttribute>();
            string namePrefix = prefix;
            ClassDefinitionAttribute main = ReflectUti.Attribute<ClassDefinitionAttribute>(obj.GetType());
            if (main != null)
            {
                classStack.Push(main);
                if (!ignoreMainClass && main.useAsNamePrefix && !string.IsNullOrEmpty(main.name))
                    namePrefix = string.IsNullOrEmpty(namePrefix) ? main.name : namePrefix + "." + main.name;
            }
            AddFields(obj, classStack, groups, namePrefix);

            int top = Padding.Top;
            foreach (StreamHelper group in groups.Values.OrderBy(g => g.order))
            {
                LayoutGroup(Controls, group, 0, top, out int height, false);
                top += height;
            }
            lastWidth = Width;
        }

        /// <summary>
        /// Keeps the live AutoFieldsControls; Populate reloads a control's values from its object.
        /// </summary>
        static class Tracker
        {
            static readonly List<WeakReference> controls = new List<WeakReference>();

            internal static void Set(AutoFieldsControl control)
            {
                lock (controls)
                {
                    controls.RemoveAll(w => !w.IsAlive);
                    controls.Add(new WeakReference(control));
                }
            }

            internal static void Populate(AutoFieldsControl control)
            {
                control.RefreshFields();
            }
        }

        void AddFields(object target, Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, string namePrefix)
        {
            var members = ReflectUti.EnumFields(target.GetType(), bindingFlags, true)
                .Where(m => ReflectUti.Attribute<DataDefinitionAttribute>(m) != null)
                .OrderBy(m => ReflectUti.Attribute<DataDefinitionAttribute>(m).order);
            foreach (MemberInfo member in members)
            {
                DataDefinitionAttribute definition = ReflectUti.Attribute<DataDefinitionAttribute>(member);
                string name = definition.name ?? member.Name;
                if (!definition.noPrefixName && !string.IsNullOrEmpty(namePrefix))
                    name = namePrefix + "." + name;
                if (processedKeys.Contains(name) || rejectedPatterns.Any(r => r.IsMatch(name)))
                    continue;
                processedKeys.Add(name);
                // The attribute is the definition of a name the init handler did not define.
                if (!fieldDefinitions.ContainsKey(name))
                    fieldDefinitions[name] = definition;

                switch (definition)
                {
                    case ClassDefinitionAttribute d:
                        object inner = ReflectUti.GetValue(member, target);
                        if (inner == null || !d.visible)
                            break;
                        classStack.Push(d);
                        AddFields(inner, classStack, groups, d.useAsNamePrefix ? name : namePrefix);
                        classStack.Pop();
                        break;
                    case StringDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case NumberDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case CustomControlDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case CheckDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case RadioDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case SelectDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case CaptionDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case LabelDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case DummyDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                    case SeparatorDefinitionAttribute d: AddField(classStack, groups, d, name, false, 0, member, target); break;
                }
            }
        }

        /// <summary>
        /// A click on the inner control of a custom editor saves that editor, as leaving it does.
        /// </summary>
        void click(object sender, EventArgs e)
        {
            Control inner = sender as Control;
            if (inner != null && inner.Parent != null)
                editor_Validated(inner.Parent, e);
        }

        /// <summary>
        /// The button of a read-only text field reports its field through OnButtonClick.
        /// </summary>
        sealed class ButtonHandler
        {
            internal static readonly ButtonHandler Instance = new ButtonHandler();
            internal static ButtonPressedEventHandler handler;

            internal void ButtonPressed(object sender, ButtonPressedEventArgs e)
            {
                Node node = (sender as Control)?.Tag as Node;
                node?.ButtonClick();
            }
        }

        /// <summary>
        /// A group being laid out and its caption panel, which paints the group name.
        /// </summary>
        sealed class AssemblyTree
        {
            internal StreamHelper group;
            internal PanelControl captionPanel;

            internal void PaintCaption(object sender, PaintEventArgs e)
            {
                MultiTrackBar.FillGroup(captionPanel, captionPanel.Font, group.name, StringAlignment.Near, new Padding(4, 0, 4, 0), e);
            }
        }

        internal partial class Node
        {
            internal void ButtonClick()
            {
                owner.buttonClickHandler?.Invoke(owner, new OnButtonClickArgs { name = name });
            }
        }

        public partial class CustomControl
        {
            /// <summary>
            /// The control doing the editing inside the custom editor; null for one that draws
            /// itself.
            /// </summary>
            public Control Control { get { return InnerControl; } }
        }
    }
}
