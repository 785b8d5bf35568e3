/*
 * Recursively walks a control tree and binds the Text of each TextBox whose Tag is an IRDataField
 * to a property reached from the given object through a dotted path. The first segment of the path
 * must equal internalName, which stands for the object itself. Later segments are followed through
 * public properties, then fields, by reflection.
 */
using TeltaZo.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TeltaZo;

namespace TeltaZo
{
    public static class DataLink
    {
        public static void Link(string internalName, object o, Control c)
        {
            // Null or empty arguments stop the walk, so no child controls are visited either.
            if (string.IsNullOrEmpty(internalName) || o == null || c == null) return;

            Binding b = null;

            if (c is TextBox && c.Tag is IRDataField)
            {
                IRDataField attr = (c.Tag as IRDataField);

                List<string> path = null;
                string field = attr.FieldName;
                if (!string.IsNullOrEmpty(attr.TableName))
                {
                    path = attr.TableName.Split('.').ToList(); // ritaglia il path 
                }
                else if (!string.IsNullOrEmpty(attr.FieldName))
                {
                    // Without a TableName, the last segment of FieldName is the field and the rest
                    // is the path. For example, "order.Customer.Name" with internalName "order"
                    // walks o.Customer and binds to its Name.
                    path = field.Split('.').ToList();
                    if (path.Count >= 2)
                    {
                        field = path[path.Count - 1];
                        path.RemoveAt(path.Count - 1);
                    }
                }

                if (path != null && path.Count > 0 && path[0] == internalName)
                {
                    path.RemoveAt(0);

                    object m = o;
                    while (path.Count > 0 && m != null)
                    {
                        System.Reflection.PropertyInfo pi = m.GetType().GetProperty(path[0]);
                        if (pi != null)
                        {
                            m = pi.GetValue(m, null);
                            path.RemoveAt(0);
                        }
                        else
                        {
                            System.Reflection.FieldInfo fi = m.GetType().GetField(path[0]);
                            if (fi != null)
                            {
                                m = fi.GetValue(m);
                                path.RemoveAt(0);
                            }
                            else
                            {
                                // A missing member ends the walk, and no binding is made.
                                m = null;
                            }
                        }
                    }

                    if (m != null && m.GetType().GetProperty(field) != null)
                    {
                        // Existing bindings are cleared only when the target exists, which must be
                        // a property and not a field.
                        c.DataBindings.Clear();
                        b = c.DataBindings.Add("Text", m, field);
                    }
                }
            }

            // Children are searched whether or not this control was bound.
            foreach (Control cs in c.Controls)
            {
                Link(internalName, o, cs);
            }
        }
    }
}
