/*
 * Loads one field's value from its object into its editor or caption. The field types,
 * label-position and unit-placement enums, the event delegates and argument classes, and the
 * custom-control base types of AutoFieldsControl are declared here too. In LoadValue a nullable
 * factor and a nullable decimals setting are prepared first, and each can be overridden, from
 * unitType with unitFactors and from decimalPlaces. A chain of type checks on the member's type
 * then picks the conversion. Numeric branches multiply by the factor when one is set and pass the
 * decimals on. The result goes to the caption when there is one. Otherwise it goes to the editor,
 * with the owner's updating flag set and restored around the write.
 */
using TeltaZo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web.Helpers;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using BaseLibNet2020;

namespace TeltaZo
{
    public partial class AutoFieldsControl : PanelControl, System.ComponentModel.ISupportInitialize
    {
        internal partial class Node
        {
            // label, edit, separator and left-offset sizes; new line; decimals
            internal int labelSize, editSize, separatorSize, leftOffsetSize;
            /// <summary>
            /// When set, the node is laid out starting on a new line.
            /// </summary>
            internal bool newLine;
            /// <summary>
            /// Starts at Defs.NullI, the unset marker, so by default LoadValue leaves the decimals
            /// setting as the earlier steps made it.
            /// </summary>
            internal int decimalPlaces = Defs.NullI;
            /// <summary>
            /// Pass onlyIfChanged to skip writing a value the editor already holds. A null
            /// unitFactors skips the unit-factor step entirely.
            /// </summary>
            internal void LoadValue(System.Collections.Generic.Dictionary<object, double> unitFactors, bool onlyIfChanged = false)
            {
                // When this check on member passes, nothing is read or written, including the
                // caption and the owner's updating flag.
                if (ClientSettings.SortBookmark(member, AssemblyManager.nextColor))
                {
                    return;
                }

                // factor and decimals are nullable so that each numeric branch can tell "no
                // scaling" and "no decimals" apart from a real value of zero.
                double? factor = null;
                ActivityList.SortBookmark(ref factor, ActivityResolver.GetDouble(0x32F8));
                int? decimals = null;
                AssistantLoader.SortBookmark(ref decimals);

                // The unit factor is looked up only when the node has a unitType and the caller
                // passed a dictionary. The result replaces the factor set just above.
                if (unitType != null && unitFactors != null)
                {
                    ActivityList.SortBookmark(ref factor, DeploymentConverter.SortBookmark(ToolboxSite.SortBookmark(ActivityResolver.GetDouble(0x3300), unitType, unitFactors, ActivityResolver.GetInt32(0x3308) != 0)));
                }

                // The decimals setting is read from decimalPlaces only when decimalPlaces passes this check.
                if (!NodeContext.IsNull(decimalPlaces))
                {
                    PageHelper.SortBookmark(ref decimals, decimalPlaces);
                }

                // value keeps this initial value if no branch below assigns it, and the null
                // checks after the chain then decide what happens.
                object value = ResourceSet.nextColor;
                Type type = PackageSet.SortBookmark(member);

                if (SelectionContext.SortBookmark(type, Activity.SortBookmark(TemplateContext.SortBookmark())))
                {
                    // This is the first branch, and it does no scaling and no decimals handling.
                    value = DatabaseHelper.SortBookmark(NetworkInvoker.SortBookmark(member, target));
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(DockingPaneList.SortBookmark())))
                {
                    double number = DeploymentConverter.SortBookmark(NetworkInvoker.SortBookmark(member, target));

                    // The factor is applied only when set. With factor 1000 and a read number of
                    // 2.5 the number becomes 2500 before the decimals step.
                    if (ProcessInfo.SortBookmark(ref factor))
                    {
                        number *= MethodProvider.SortBookmark(ref factor);
                    }

                    // Without a decimals setting the scaled number is stored as it is. Otherwise
                    // it goes through MenuType.SortBookmark together with the decimals and this
                    // branch's own flag.
                    if (!DirectoryAttribute.SortBookmark(ref decimals))
                    {
                        value = number;
                    }
                    else
                    {
                        value = MenuType.SortBookmark(number, FileStream.SortBookmark(ref decimals), ActivityResolver.GetInt32(0x330C) != 0);
                    }
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(PathLoader.SortBookmark())))
                {
                    // This branch converts the raw member value in two steps before scaling,
                    // unlike the branch above, which converts it in one.
                    double number = TextFileSite.SortBookmark(ActionStream.SortBookmark(NetworkInvoker.SortBookmark(member, target)));

                    if (ProcessInfo.SortBookmark(ref factor))
                    {
                        number *= MethodProvider.SortBookmark(ref factor);
                    }

                    if (!DirectoryAttribute.SortBookmark(ref decimals))
                    {
                        value = number;
                    }
                    else
                    {
                        value = MenuType.SortBookmark(number, FileStream.SortBookmark(ref decimals), ActivityResolver.GetInt32(0x3310) != 0);
                    }
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(PathLoader.SortBookmark())))
                {
                    double number = TextFileSite.SortBookmark(ActionStream.SortBookmark(NetworkInvoker.SortBookmark(member, target)));

                    if (ProcessInfo.SortBookmark(ref factor))
                    {
                        number *= MethodProvider.SortBookmark(ref factor);
                    }

                    if (!DirectoryAttribute.SortBookmark(ref decimals))
                    {
                        value = number;
                    }
                    else
                    {
                        value = MenuType.SortBookmark(number, FileStream.SortBookmark(ref decimals), ActivityResolver.GetInt32(0x3314) != 0);
                    }
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(ConditionScope.SortBookmark())))
                {
                    // The same scale-then-decimals pattern is applied to this type's own
                    // conversion, with its own flag passed to the decimals step.
                    double number = NetworkDesigner.SortBookmark(Function.SortBookmark(NetworkInvoker.SortBookmark(member, target)));

                    if (ProcessInfo.SortBookmark(ref factor))
                    {
                        number *= MethodProvider.SortBookmark(ref factor);
                    }

                    if (!DirectoryAttribute.SortBookmark(ref decimals))
                    {
                        value = number;
                    }
                    else
                    {
                        value = MenuType.SortBookmark(number, FileStream.SortBookmark(ref decimals), ActivityResolver.GetInt32(0x3318) != 0);
                    }
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(AspectScope.SortBookmark())))
                {
                    // A null result here is not written later. Instead the editor is given the
                    // initial value and refreshed right away, if it currently holds something.
                    value = ActivatorOptions.SortBookmark(NetworkInvoker.SortBookmark(member, target));

                    if (value == null)
                    {
                        if (EmulatorHelper.SortBookmark(editor) != null)
                        {
                            PaneInfo.SortBookmark(editor, ResourceSet.nextColor);
                            ProjectDesigner.SortBookmark(editor);
                        }
                    }
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(QueueInfo.SortBookmark())))
                {
                    // Boolean and color values are written straight to the editor here. value
                    // stays at its initial value, so the code after the chain handles them as a
                    // null value.
                    bool flag = EmulatorDictionary.SortBookmark(NetworkInvoker.SortBookmark(member, target));

                    PaneInfo.SortBookmark(editor, flag);
                }
                else if (SelectionContext.SortBookmark(type, Activity.SortBookmark(VectorStream.SortBookmark())))
                {
                    System.Drawing.Color color = LineResolver.SortBookmark(NetworkInvoker.SortBookmark(member, target));

                    PaneInfo.SortBookmark(editor, color);
                }
                else if (AssistantEditor.SortBookmark(type))
                {
                    // The text branch runs only when this check on the editor returns non-null.
                    // Otherwise value stays unassigned.
                    if (BitmapStack.SortBookmark(editor) != null)
                    {
                        string text = SolutionTable.SortBookmark(StoreScope.SortBookmark(NetworkInvoker.SortBookmark(member, target)));

                        value = text;
                        if (value == null)
                        {
                            if (EmulatorHelper.SortBookmark(editor) != null)
                            {
                                PaneInfo.SortBookmark(editor, ResourceSet.nextColor);
                                ProjectDesigner.SortBookmark(editor);
                            }
                        }

                        // The text is written to the editor whether or not it was null. A null
                        // text first gets the same reset as the branch above.
                        PaneInfo.SortBookmark(editor, text);
                    }
                }

                BarCaption caption = SymbolLayout.SortBookmark(control);

                // A node with a caption shows the value as converted text, or a fallback when
                // value is null, and returns. The editor and the updating flag are left untouched.
                if (caption != null)
                {
                    ContextStack.SortBookmark(caption, value != null ? ActionType.SortBookmark(value) : DialogStream.nextColor);
                    return;
                }

                // The owner's updating flag is saved and set for the duration of the editor
                // writes. The finally block restores the saved value even if a write throws, so
                // one failed load cannot leave the whole control in the wrong updating state.
                bool wasUpdating = this.owner.updating;

                this.owner.updating = ActivityResolver.GetInt32(0x331C) != 0;
                try
                {
                    if (value != null)
                    {
                        // Without onlyIfChanged the value is always written. With it, the value is
                        // written when the editor is empty, or when the comparison of the
                        // converted new value and the converted current value passes.
                        if (!onlyIfChanged || (EmulatorHelper.SortBookmark(editor) == null || EmulatorToken.SortBookmark(ActionType.SortBookmark(value), ActionType.SortBookmark(EmulatorHelper.SortBookmark(editor)))))
                        {
                            PaneInfo.SortBookmark(editor, value);
                            ProjectDesigner.SortBookmark(editor);
                        }
                    }
                    else if (ImageSite.SortBookmark(member, AssemblyManager.nextColor) && target != null)
                    {
                        // When value ended up null but this check on member passes and a target
                        // exists, the member's raw value is written without conversion or refresh.
                        PaneInfo.SortBookmark(editor, NetworkInvoker.SortBookmark(member, target));
                    }
                }
                finally
                {
                    this.owner.updating = wasUpdating;
                }
            }

            /// <summary>
            /// Shows the node as its name, for example in lists and while debugging.
            /// </summary>
            public override string ToString()
            {
                return name;
            }
        }

        /// <summary>
        /// The kinds of field the control can build. Auto through Custom carry a Text attribute
        /// with their display name, and the members from Class onward carry none.
        /// </summary>
        public enum FieldType : int

        {
            [TextAttribute("Auto")]
            Auto,
            [Text("Boolean")]
            Boolean,
            [Text("String")]
            String,
            [Text("Number")]
            Number,
            [Text("Select")]
            Select,
            [Text("Caption")]
            Caption,
            [Text("Dummy")]
            Dummy,
            [Text("Separator")]
            Separator,
            [Text("Label")]
            Label,
            [Text("Custom")]
            Custom,
            Class,
            Color,
            CustomControl,
            Radio,
            List,
        }

        /// <summary>
        /// A named factory for custom field controls. Create receives the object, a size, the
        /// field's attribute pairs and a prefix default.
        /// </summary>
        public abstract class CustomControlDefinition
        {
            public abstract string typeName { get; }

            public abstract CustomControl Create(object o, int size, Dictionary<string, string> attributes, string prefixDefault);

            protected CustomControlDefinition()
            {
            }

            /// <summary>
            /// The default comes from a resolved constant, and subclasses override it to change
            /// whether the field is forced to the dummy kind.
            /// </summary>
            public virtual bool forceDummy
            {
                get
                {
                    return BaseLibNet2020.ActivityResolver.GetInt32(0x3324) != 0;
                }
            }
        }

        public partial class CustomControl : BaseEdit
        {
            /// <summary>
            /// These are public fields holding the owning control, the field name, the reflected
            /// member and a list of sizes, for subclasses to read.
            /// </summary>
            public AutoFieldsControl auto;
            public string name;
            public System.Reflection.MemberInfo fi;
            public List<int> sizes;
            public CustomControl()
            {
            }

            /// <summary>
            /// The default size and the noDelay flag come from resolved constants, and subclasses
            /// override them.
            /// </summary>
            public virtual int size
            {
                get
                {
                    return ActivityResolver.GetInt32(0x3328);
                }
            }

            public virtual bool noDelay
            {
                get
                {
                    return ActivityResolver.GetInt32(0x332C) != 0;
                }
            }
        }

        /// <summary>
        /// Where a unit is shown: nowhere, in the label, in the field, or as a combo.
        /// </summary>
        public enum ShowUnitTarget : int

        {
            [TextAttribute("None")]
            None,
            [Text("Label")]
            Label,
            [Text("Field")]
            Field,
            [Text("Combo")]
            Combo,
        }

        public delegate void OnButtonClickEvent(object sender, OnButtonClickArgs e);

        public delegate void OnChangeFieldEvent(object sender, OnChangeFieldArgs e);

        public delegate void OnDefaultValueEvent(object sender, OnDefaultValueArgs e);

        public delegate void OnEnabledEvent(object sender, OnEnabledArgs e);

        /// <summary>
        /// Carries a field's name, member and object, together with the enabled and readOnly flags
        /// for that field.
        /// </summary>
        public class OnEnabledArgs : EventArgs
        {
            public string name;
            public bool enabled;
            public bool readOnly;
            public System.Reflection.MemberInfo fi;
            public object o;
            public OnEnabledArgs()
            {
            }
        }

        public delegate void OnInitEvent(object sender, OnInitArgs e);
        public delegate void OnPopulateSelectEvent(object sender, OnPopulateSelectArgs e);
        public delegate void OnVisibleEvent(object sender, OnVisibleArgs e);

        /// <summary>
        /// Carries a field's name, member and object, together with a visible flag for that field.
        /// </summary>
        public class OnVisibleArgs : EventArgs
        {
            public string name;
            public bool visible;
            public System.Reflection.MemberInfo fi;
            public object o;
            public OnVisibleArgs()
            {
            }
        }

        public enum LabelPositionType : int

        {
            Left,
            Top,
        }
    }
}
