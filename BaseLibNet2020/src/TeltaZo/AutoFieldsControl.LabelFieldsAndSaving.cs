using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using static TeltaZo.SirioUti;
using DevExpress.XtraEditors.Controls;

namespace TeltaZo
{
  public partial class AutoFieldsControl : PanelControl, System.ComponentModel.ISupportInitialize
  {
    /// <summary>
    /// Adds a caption node for one member. Returning true always means "continue with the next
    /// attribute", including when the member is skipped.
    /// </summary>
    private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, CaptionDefinitionAttribute attribute, string fieldName, bool header, int separator, System.Reflection.MemberInfo member, object host)
    {
      // An empty acceptedKeys means no filter. Once it holds any names, only those fields get a node.
      if (acceptedKeys.Count > 0)
      {
        if (!acceptedKeys.Contains(fieldName))
        {
          return true;
        }
      }

      // don't do nothing if this property is never going to affect layout
      if (rejectedKeys.Contains(fieldName))
      {
        return true;
      }

      // With no enclosing class definition on the stack, the shared static default supplies the
      // group label and size.
      ClassDefinitionAttribute classDefinition = classStack.PeekSecure() ?? defaultClassDefinition;


      if (!attribute.visible)
      {
        return true;
      }

      if (host != null)
      {
        // With a host object, only fields the host lists in fieldDefinitions are shown. A field missing from fieldDefinitions
        // is skipped rather than falling back to metadata.
        if (!fieldDefinitions.ContainsKey(fieldName))
        {
          return true;
        }

        // override decoration using decoration stored in the object which owns this attribute column (not from metadata!!)
        var refDecoratedAttribute = fieldDefinitions[fieldName] as CaptionDefinitionAttribute;
        if (refDecoratedAttribute != null)
        {
          attribute = refDecoratedAttribute; // USE style from data atribute and not from arguments or ClassDef. 
        }

        // The host can veto this member by name. A false result skips the caption without stopping
        // the scan.
        if (!RaiseVisible(host, member, attribute.name))
        {
          return true;
        }
      }

      // Group key precedence is the attribute's groupLabel, then the class's groupLabel, then the
      // empty string. All ungrouped members share one empty-key group.
      var groupLabel = attribute.groupLabel ?? classDefinition.groupLabel ?? string.Empty;
      StreamHelper group;
      if (groups.ContainsKey(groupLabel))
      {
        group = groups[groupLabel];
      }
      else
      {
        // The first attribute to open a group fixes its index and size. Later members of the same
        // group do not change them. The empty-key group always gets -1 instead of a groupIndex.
        group = new StreamHelper()
        {
          definition = classDefinition,

          order = string.IsNullOrEmpty(groupLabel) ? -1 : attribute.groupIndex,
          name = groupLabel,
          category = classDefinition.size
        };
        groups[groupLabel] = group;
      }

      if (attribute.bold)
      {
        header = true;
      }

      if (attribute.separatorSize > 0)
      {
        separator = attribute.separatorSize;
      }


      var n = new Node(this)
      {
        name = fieldName,  // field name
        target = host, // host object
        member = member,
        definition = attribute
      };

      var caption = new BarCaption()
      {
        Tag = n,
        Text = attribute.label
      };
      caption.Appearance.TextOptions.HAlignment = attribute.alignment == System.Drawing.StringAlignment.Center ? DevExpress.Utils.HorzAlignment.Center : attribute.alignment == System.Drawing.StringAlignment.Near ? DevExpress.Utils.HorzAlignment.Near : DevExpress.Utils.HorzAlignment.Far;
      // Font size is scaled from the panel font. For example, 8.25 * 1.5 gives 12.375. Bold also
      // turns the node into a header above.
      caption.Font = new Font(Font.FontFamily, (float)(Font.Size * attribute.fontScale), attribute.bold ? FontStyle.Bold : FontStyle.Regular);
      caption.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);

      n.control = caption;
      n.index = attribute.index; // sequential ordering in input validation mode
      n.labelSize = attribute.labelSize; // % label size
      n.editSize = 0;
      n.newLine = header;
      n.separatorSize = separator;
      n.leftOffsetSize = attribute.leftOffsetSize;

      header = false;
      separator = 0;

      // Finds the first node with a strictly greater index. Equal indexes keep arrival order: with
      // existing 1,3,3,5, a new 3 goes in at position 3, before the 5.
      var i = 0;
      for (i = 0; i < group.nodes.Count; ++i)
      {
        var item = group.nodes[i];
        int nodeIndex = item.index;
        if (attribute.index < nodeIndex)
        {
          break;
        }
      }

      nodes.Add(n);

      group.nodes.Insert(i, n);


      // Visibility is evaluated once on creation. SaveData re-evaluates it for every node after
      // each save.
      n.LoadValue(scales, true); // set visibility
      return true; // goto next attribute
    }



    /// <summary>
    /// Same filtering and grouping as the caption overload. The visible control comes from the
    /// shared label builder, and no host veto by name is applied.
    /// </summary>
    private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, LabelDefinitionAttribute attribute, string fieldName, bool header, int separator, System.Reflection.MemberInfo member, object host)
    {
      if (acceptedKeys.Count > 0)
      {
        if (!acceptedKeys.Contains(fieldName))
        {
          return true;
        }
      }

      // don't do nothing if this property is never going to affect layout
      if (rejectedKeys.Contains(fieldName))
      {
        return true;
      }

      ClassDefinitionAttribute classDefinition = classStack.PeekSecure() ?? defaultClassDefinition;


      if (!attribute.visible)
      {
        return true;
      }

      if (host != null)
      {
        if (!fieldDefinitions.ContainsKey(fieldName))
        {
          return true;
        }

        // override decoration using decoration stored in the object which owns this attribute column (not from metadata!!)
        var refDecoratedAttribute = fieldDefinitions[fieldName] as LabelDefinitionAttribute;
        if (refDecoratedAttribute != null)
        {
          attribute = refDecoratedAttribute; // USE style from data atribute and not from arguments or ClassDef. 
        }
      }

      var groupLabel = attribute.groupLabel ?? classDefinition.groupLabel ?? string.Empty;
      StreamHelper group;
      if (groups.ContainsKey(groupLabel))
      {
        group = groups[groupLabel];
      }
      else
      {
        group = new StreamHelper()
        {
          definition = classDefinition,

          order = string.IsNullOrEmpty(groupLabel) ? -1 : attribute.groupIndex,
          name = groupLabel,
          category = classDefinition.size
        };
        groups[groupLabel] = group;
      }

      if (attribute.beginRow)
      {
        header = true;
      }

      if (attribute.separatorSize > 0)
      {
        separator = attribute.separatorSize;
      }

      LabelControl labelControl = this.GetLabel(attribute);

      // The label builder may return null. The node is still added, with a null control.
      if (labelControl != null)
      {
        switch (attribute.alignment)
        {
          case StringAlignment.Near:
            labelControl.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            break;
          case StringAlignment.Center:
            labelControl.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            break;
          case StringAlignment.Far:
            labelControl.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            break;
        }
      }
      var n = new Node(this)
      {
        name = fieldName,  // field name
        target = host, // host object
        member = member,
        definition = attribute,
        control = labelControl,
        index = attribute.index, // sequential ordering in input validation mode
        labelSize = attribute.labelSize, // % label size
        editSize = 0,
        newLine = header,
        separatorSize = separator,
        leftOffsetSize = attribute.leftOffsetSize
      };

      header = false;
      separator = 0;




      var i = 0;
      for (i = 0; i < group.nodes.Count; ++i)
      {
        var item = group.nodes[i];
        int nodeIndex = item.index;
        if (attribute.index < nodeIndex)
        {
          break;
        }
      }

      nodes.Add(n);

      group.nodes.Insert(i, n);

      return true; // goto next attribute
    }


    /// <summary>
    /// Adds an empty, borderless panel used as a spacer. It follows the same filter, group and
    /// ordering rules as the other overloads.
    /// </summary>
    private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, DummyDefinitionAttribute attribute, string fieldName, bool header, int separator, System.Reflection.MemberInfo member, object host)
    {
      if (acceptedKeys.Count > 0)
      {
        if (!acceptedKeys.Contains(fieldName))
        {
          return true;
        }
      }

      // don't do nothing if this property is never going to affect layout
      if (rejectedKeys.Contains(fieldName))
      {
        return true;
      }

      ClassDefinitionAttribute classDefinition = classStack.PeekSecure() ?? defaultClassDefinition;


      if (!attribute.visible)
      {
        return true;
      }

      if (host != null)
      {
        if (!fieldDefinitions.ContainsKey(fieldName))
        {
          return true;
        }

        // override decoration using decoration stored in the object which owns this attribute column (not from metadata!!)
        var refDecoratedAttribute = fieldDefinitions[fieldName] as DummyDefinitionAttribute;
        if (refDecoratedAttribute != null)
        {
          attribute = refDecoratedAttribute; // USE style from data atribute and not from arguments or ClassDef. 
        }
      }

      var groupLabel = attribute.groupLabel ?? classDefinition.groupLabel ?? string.Empty;
      StreamHelper group;
      if (groups.ContainsKey(groupLabel))
      {
        group = groups[groupLabel];
      }
      else
      {
        group = new StreamHelper()
        {
          definition = classDefinition,

          order = string.IsNullOrEmpty(groupLabel) ? -1 : attribute.groupIndex,
          name = groupLabel,
          category = classDefinition.size
        };
        groups[groupLabel] = group;
      }

      if (attribute.beginRow)
      {
        header = true;
      }

      if (attribute.separatorSize > 0)
      {
        separator = attribute.separatorSize;
      }


      var n = new Node(this)
      {
        name = fieldName,  // field name
        target = host, // host object
        member = member,
        definition = attribute
      };

      var panel = new PanelControl()
      {
        BorderStyle = BorderStyles.NoBorder,
        Tag = n,
        Text = attribute.label
      };

      n.control = panel;
      n.index = attribute.index; // sequential ordering in input validation mode
      n.labelSize = attribute.labelSize; // % label size
      n.editSize = 0;
      n.newLine = header;
      n.separatorSize = separator;
      n.leftOffsetSize = attribute.leftOffsetSize;

      header = false;
      separator = 0;

      var i = 0;
      for (i = 0; i < group.nodes.Count; ++i)
      {
        var item = group.nodes[i];
        int nodeIndex = item.index;
        if (attribute.index < nodeIndex)
        {
          break;
        }
      }

      nodes.Add(n);

      group.nodes.Insert(i, n);
      return true; // goto next attribute
    }





    /// <summary>
    /// Separator nodes skip the acceptedKeys and rejectedKeys filters, so a separator is added even when
    /// field filtering is active.
    /// </summary>
    private bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, SeparatorDefinitionAttribute attribute, string fieldName, bool header, int separator, System.Reflection.MemberInfo member, object host)
    {
      ClassDefinitionAttribute classDefinition = classStack.PeekSecure() ?? defaultClassDefinition;


      if (!attribute.visible)
      {
        return true;
      }

      if (host != null)
      {
        if (!fieldDefinitions.ContainsKey(fieldName))
        {
          return true;
        }

        // override decoration using decoration stored in the object which owns this attribute column (not from metadata!!)
        var refDecoratedAttribute = fieldDefinitions[fieldName] as SeparatorDefinitionAttribute;
        if (refDecoratedAttribute != null)
        {
          attribute = refDecoratedAttribute; // USE style from data atribute and not from arguments or ClassDef. 
        }
      }

      var groupLabel = attribute.groupLabel ?? classDefinition.groupLabel ?? string.Empty;
      StreamHelper group;
      if (groups.ContainsKey(groupLabel))
      {
        group = groups[groupLabel];
      }
      else
      {
        group = new StreamHelper()
        {
          definition = classDefinition,

          order = string.IsNullOrEmpty(groupLabel) ? -1 : attribute.groupIndex,
          name = groupLabel,
          category = classDefinition.size
        };
        groups[groupLabel] = group;
      }

      if (attribute.beginRow)
      {
        header = true;
      }


      var n = new Node(this)
      {
        name = fieldName,  // field name
        target = host, // host object
        member = member,
        definition = attribute,
        newLine = false
      };

      // A 1-pixel-high label with a centered horizontal line draws the rule. AutoSizeMode None
      // keeps it from growing to fit text.
      var label = new LabelControl()
      {
        Text = string.Empty,
        AutoSizeMode = LabelAutoSizeMode.None,
        Height = 1,
        LineLocation = LineLocation.Center,
        LineOrientation = LabelLineOrientation.Horizontal,
        LineVisible = true
      };

      n.control = label;
      n.index = attribute.index; // sequential ordering in input validation mode
      n.labelSize = attribute.labelSize; // % label size
      n.editSize = 0;
      n.newLine = header;
      n.leftOffsetSize = attribute.leftOffsetSize;

      header = false;
      separator = 0;

      var i = 0;
      for (i = 0; i < group.nodes.Count; ++i)
      {
        var item = group.nodes[i];
        int nodeIndex = item.index;
        if (attribute.index < nodeIndex)
        {
          break;
        }
      }

      nodes.Add(n);

      group.nodes.Insert(i, n);
      return true; // goto next attribute
    }

    /// <summary>
    /// Supplies a default for an editor by asking the host through defaultValueHandler. It does nothing unless a
    /// handler is attached, the sender is an EditDefault, and its Tag is a Node with a field name.
    /// </summary>
    private void editor_DefaultValue(object sender, EditDefault.DefaultValueArgs e)
    {
      if (defaultValueHandler == null)
      {
        return;
      }

      var editor = sender as EditDefault;
      if (editor == null)
      {
        return;
      }

      var node = editor.Tag as Node;
      if (node == null)
      {
        return;
      }

      if (string.IsNullOrEmpty(node.name))
      {
        return;
      }

      var args = new OnDefaultValueArgs() { name = node.name };
      defaultValueHandler(this, args);
      e.value = args.value;
    }

    /// <summary>
    /// Enter saves only the editor currently marked as being edited. Keys in any other control are
    /// ignored.
    /// </summary>
    private void editor_KeyDown(object sender, KeyEventArgs e)
    {
      var c = sender as Control;
      if (c == null)
      {
        return;
      }

      if (e.KeyCode == Keys.Enter)
      {
        lock (this)
        {
          if (c == currentControl)
          {
            SaveData();
          }
        }
      }
    }

    private void combo_KeyDown(object sender, KeyEventArgs e)
    {
      var c = sender as ImageComboBoxEdit;
      if (c == null)
      {
        return;
      }

      // Space clears the combo only when null input is allowed. Otherwise it is left to the
      // editor.
      if (e.KeyCode == Keys.Space)
      {
        if (c.Properties.AllowNullInput == DevExpress.Utils.DefaultBoolean.True)
        {
          c.EditValue = null;
        }
      }

    }


    /// <summary>
    /// Records the editor being typed in and restarts the typing pause. While updating is set, changes
    /// raised by saving itself are ignored, so a save does not schedule another save.
    /// </summary>
    private void editor_EditValueChanging(object sender, ChangingEventArgs e)
    {
      if (updating)
      {
        return;
      }

      var c = sender as Control;
      if (c == null)
      {
        return;
      }

      currentControl = c;

      lock (this)
      {
        lastModified = DateTime.Now;

        if (modifiedTimer == null)
        {
          // The timer is created once and reused. It ticks every 100 ms, and the tick handler
          // decides whether the pause is long enough.
          modifiedTimer = new Timer() { Interval = 100 };
          modifiedTimer.Tick += modifiedTimer_Tick;
        }

        if (!modifiedTimer.Enabled)
        {
          modifiedTimer.Enabled = true;
        }
      }
    }


    /// <summary>
    /// Saves once more than 500 ms have passed since the last change. For a change at t, ticks at
    /// t+100 to t+500 do nothing, and the tick after t+500 saves.
    /// </summary>
    private void modifiedTimer_Tick(object sender, EventArgs e)
    {
      lock (this)
      {
        if ((DateTime.Now - lastModified).TotalMilliseconds > 500)
        {
          SaveData();
        }
      }
    }




    /// <summary>
    /// Leaving focus saves only if this control holds pending edits.
    /// </summary>
    private void editor_GotFocus(object sender, EventArgs e)
    {
      var c = sender as Control;
      if (c == null)
      {
        return;
      }

      lock (this)
      {
        if (currentControl == c)
        {
          SaveData();
        }
      }
    }


    // this event editor_Validated directly to the onvalidating permit to save data while using TAB key (validation).
    private void editor_Validated(object sender, EventArgs e)
    {
      // Marks the sender as the edited control for the duration of the save, so Tab navigation
      // still saves. currentControl is cleared in finally even if saving throws.
      var c = sender as Control;
      if (c == null)
      {
        return;
      }
      // Validation raised while a save is running is ignored, to avoid re-entering the save.
      if (updating)
      {
        return;
      }
      lock (this)
      {
        currentControl = c;
        try
        {
          SaveData();
        }
        finally
        {
          currentControl = null;
        }
      }
    }


    /// <summary>
    /// Writes the pending editor's value back, refreshes node visibility, stops the typing timer
    /// and notifies the host. updating guards against re-entry from events raised during the save, and it
    /// is reset in finally.
    /// </summary>
    public void SaveData()
    {
      lock (this)
      {
        if (updating)
        {
          return;

        }

        if (currentControl == null)
        {
          return;
        }

        try
        {
          updating = true;


          var textEdit = currentControl as TextEdit;
          if (textEdit != null)
          {
            // Validation runs first so the editor's value is committed before the node reads it.
            textEdit.DoValidate();
          }
          var n = currentControl.Tag as Node;

          if (n != null)
          {

            n.LoadValue(scales);

            // Visibility of every node is re-evaluated because the saved value can show or hide
            // other fields.
            foreach (var node in nodes)
            {
              node.LoadValue(scales, true);
            }
          }

          if (modifiedTimer != null)
          {
            modifiedTimer.Enabled = false;
          }

          // currentControl is cleared before SaveClicked so the host callback sees no pending edit.
          currentControl = null;


          RaiseChanged(n.name, n.member);


        }
        finally
        {
          updating = false;
        }
      }
    }
  }
}
