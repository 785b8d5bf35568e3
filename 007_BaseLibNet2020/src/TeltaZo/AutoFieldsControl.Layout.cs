using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using BelleLio;
using System.Linq;

namespace TeltaZo
{
  public partial class AutoFieldsControl : DevExpress.XtraEditors.PanelControl, ISupportInitialize
  {
    /// <summary>
    /// Lays out one group's nodes into rows that wrap at allowedH and adds the created controls to
    /// controls. The height out value is the vertical space used below top. When a group control is
    /// present, its own height is returned instead.
    /// </summary>
    void LayoutGroup(Control.ControlCollection controls, StreamHelper group, int indent, int top, out int height, bool reserved)
    {

      AssemblyTree state = new AssemblyTree();
      state.group = group;

      Padding padding = BaseLibNet2020.AddinStack.SortBookmark(this);
      int y = BaseLibNet2020.MenuItemDesigner.SortBookmark(ref padding);

      int cur_y = y + indent;
      int cur_x = BaseLibNet2020.ActivityResolver.GetInt32(3648);
      int o_y = top;

      Control.ControlCollection children = controls;
      List<int> sizes = columnPositions;
      int allowedH = columnWidth;


      int max_x = BaseLibNet2020.ActivityResolver.GetInt32(3652);

      DevExpress.XtraEditors.GroupControl icon = BaseLibNet2020.ToolbarLayout.nextColor;
      DevExpress.XtraEditors.PanelControl sp = null;

      // A group with a caption gets a header panel that spans the control width minus a margin.
      // Its Paint handler draws the header, and o_y moves below it.
      if (state.group.isNamed)
      {
        o_y += BaseLibNet2020.ActivityResolver.GetInt32(3656);

        state.captionPanel = new DevExpress.XtraEditors.PanelControl();
        state.captionPanel.BorderStyle = (DevExpress.XtraEditors.Controls.BorderStyles)BaseLibNet2020.ActivityResolver.GetInt32(3660);
        BaseLibNet2020.AssistantToken.SortBookmark(state.captionPanel, o_y);
        BaseLibNet2020.TreeNodeLayout.SortBookmark(state.captionPanel, BaseLibNet2020.ActivityResolver.GetInt32(3664));
        BaseLibNet2020.AssemblyList.SortBookmark(state.captionPanel, y + BaseLibNet2020.ActivityResolver.GetInt32(3668));
        Size size = BaseLibNet2020.VectorScope.ClosePlugin(this);
        BaseLibNet2020.TreeNodeCollection.ClosePlugin(state.captionPanel, BaseLibNet2020.ActionFactory.SortBookmark(ref size) - BaseLibNet2020.ActivityResolver.GetInt32(3672));
        state.captionPanel.Paint += state.PaintCaption;
        controls.Add(state.captionPanel);
        o_y += BaseLibNet2020.ServerTree.SortBookmark(state.captionPanel) + BaseLibNet2020.ActivityResolver.GetInt32(3676);
      }

      bool flower_bookmark = BaseLibNet2020.ActivityResolver.GetInt32(3680) != 0;
      bool stateTag = BaseLibNet2020.ActivityResolver.GetInt32(3684) != 0;

      // Nodes are visited in index order, as kept by the insertion in the check-box builder.
      foreach (Node item in state.group.nodes)
      {
        // A separator attribute ends the current row and places its caption at the start of a
        // fresh line.
        if (item.definition is SeparatorDefinitionAttribute)
        {
          if (max_x > BaseLibNet2020.ActivityResolver.GetInt32(3688))
          {
            o_y += max_x;
            max_x = BaseLibNet2020.ActivityResolver.GetInt32(3692);
          }

          cur_x = BaseLibNet2020.ActivityResolver.GetInt32(3696);

          cur_y = y + indent;

          LabelControl label = BaseLibNet2020.EditorProvider.SortBookmark(item.control);
          BaseLibNet2020.DirectoryOptions.SortBookmark(label, new Point(cur_y, o_y + BaseLibNet2020.ActivityResolver.GetInt32(3700)));
          BaseLibNet2020.TreeNodeCollection.ClosePlugin(label, BaseLibNet2020.EditorResolver.SortBookmark(sizes, allowedH - BaseLibNet2020.ActivityResolver.GetInt32(3704)));
          children.Add(item.control);

          o_y += BaseLibNet2020.ActivityResolver.GetInt32(3708);
        }
        else
        {

          // A large enough separator size inserts an empty line label across the field's width,
          // above the field. Any pending row height is flushed first.
          if (item.separatorSize > BaseLibNet2020.ActivityResolver.GetInt32(3712))
          {
            // stateTag marks that vertical spacing was just added, which keeps the gap from being
            // added twice in a row.
            if (!stateTag)
            {
              o_y += BaseLibNet2020.ActivityResolver.GetInt32(3716);
            }

            cur_x = BaseLibNet2020.ActivityResolver.GetInt32(3720);
            cur_y = y + indent;
            if (max_x > BaseLibNet2020.ActivityResolver.GetInt32(3724))
            {
              o_y += max_x + BaseLibNet2020.ActivityResolver.GetInt32(3728) + BaseLibNet2020.ActivityResolver.GetInt32(3732);
              max_x = BaseLibNet2020.ActivityResolver.GetInt32(3736);
            }


            LabelControl label = new LabelControl();
            BaseLibNet2020.ContextStack.SortBookmark(label, string.Empty);
            BaseLibNet2020.StubTable.SortBookmark(label, (DevExpress.XtraEditors.LabelAutoSizeMode)BaseLibNet2020.ActivityResolver.GetInt32(3740));
            BaseLibNet2020.DirectoryOptions.SortBookmark(label, new Point(cur_y, o_y));
            BaseLibNet2020.TreeNodeCollection.ClosePlugin(label, BaseLibNet2020.EditorResolver.SortBookmark(sizes, BaseLibNet2020.BuilderScope.SortBookmark(item.separatorSize, allowedH) - BaseLibNet2020.ActivityResolver.GetInt32(3744)));
            BaseLibNet2020.TreeNodeLayout.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(3748));
            BaseLibNet2020.ProjectInfo.SortBookmark(label, (DevExpress.XtraEditors.LineLocation)BaseLibNet2020.ActivityResolver.GetInt32(3752));
            BaseLibNet2020.XmlFileQueue.SortBookmark(label, (DevExpress.XtraEditors.LabelLineOrientation)BaseLibNet2020.ActivityResolver.GetInt32(3756));
            BaseLibNet2020.StreamSet.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(3760) != 0);
            var ico_holder = label;


            children.Add(ico_holder);

            o_y += BaseLibNet2020.ActivityResolver.GetInt32(3764);

            stateTag = BaseLibNet2020.ActivityResolver.GetInt32(3768) != 0;
          }

          int need_widget_bookmark;
          if (item.control != null)
          {
            // The caption gets its configured width unless the control is in the mode tested here
            // and the field has a caption label. In that case a fixed width from the resolver is
            // used.
            if ((int)BaseLibNet2020.PaneLoader.SortBookmark(this) != BaseLibNet2020.ActivityResolver.GetInt32(3772) || BaseLibNet2020.EditorProvider.SortBookmark(item.control) == null)
            {
              need_widget_bookmark = BaseLibNet2020.BuilderScope.SortBookmark(allowedH, item.labelSize);
            }
            else
            {
              need_widget_bookmark = BaseLibNet2020.ActivityResolver.GetInt32(3776);
            }
          }
          else
          {
            need_widget_bookmark = BaseLibNet2020.ActivityResolver.GetInt32(3780);
          }

          int remaining_bookmark = need_widget_bookmark;

          int allowed_widget_bookmark = BaseLibNet2020.BuilderScope.SortBookmark(allowedH, item.editSize);
          // Shrinks the edit width first, then the caption width, one step at a time, until
          // caption plus edit fit within allowedH. When neither can shrink any further the loop
          // breaks, so a single field may still be wider than the row.
          while (remaining_bookmark + allowed_widget_bookmark > allowedH)
          {
            if (allowed_widget_bookmark > BaseLibNet2020.ActivityResolver.GetInt32(3784))
            {
              allowed_widget_bookmark -= BaseLibNet2020.ActivityResolver.GetInt32(3788);

              // After the edit width shrinks, the caption also shrinks in the same pass if the
              // pair still does not fit. This way both parts give up width instead of the edit
              // alone.
              if (remaining_bookmark + allowed_widget_bookmark > allowedH && remaining_bookmark > BaseLibNet2020.ActivityResolver.GetInt32(3792))
              {
                remaining_bookmark -= BaseLibNet2020.ActivityResolver.GetInt32(3796);
              }
            }
            else if (remaining_bookmark > BaseLibNet2020.ActivityResolver.GetInt32(3800))
            {
              remaining_bookmark -= BaseLibNet2020.ActivityResolver.GetInt32(3804);
            }
            else
            {
              break;
            }
          }


          int w = BaseLibNet2020.BuilderScope.SortBookmark(item.leftOffsetSize, allowedH - remaining_bookmark - allowed_widget_bookmark);
          // A left offset at or below the threshold reserves a fixed gap. Otherwise the gap is the
          // scaled offset plus a margin.
          int separator = w <= BaseLibNet2020.ActivityResolver.GetInt32(3808) ? BaseLibNet2020.ActivityResolver.GetInt32(3812) : BaseLibNet2020.EditorResolver.SortBookmark(sizes, w) + BaseLibNet2020.ActivityResolver.GetInt32(3816);

          int wImages = remaining_bookmark + allowed_widget_bookmark;

          // A new row starts when this field would overflow the width, or when the node asks for a
          // new line and the row already holds something. A new-line request on an empty row does
          // not add an extra blank row.
          if (cur_x + wImages + w > allowedH || (item.newLine && cur_y > y + indent))
          {
            // righe multiple
            cur_x = BaseLibNet2020.ActivityResolver.GetInt32(3820);
            cur_y = y + indent;
            // Whether the row height is added depends on flower_bookmark, which a full-size
            // caption sets. The vertical step therefore differs for rows that already advanced o_y
            // themselves.
            o_y += !flower_bookmark ? max_x + BaseLibNet2020.ActivityResolver.GetInt32(3828) : BaseLibNet2020.ActivityResolver.GetInt32(3824);
            flower_bookmark = BaseLibNet2020.ActivityResolver.GetInt32(3832) != 0;
            max_x = BaseLibNet2020.ActivityResolver.GetInt32(3836);

            stateTag = BaseLibNet2020.ActivityResolver.GetInt32(3840) != 0;
          }

          // The caption starts after the left-offset gap. label_x then advances past the caption
          // and the editor, and becomes the next field's x.
          int label_x = cur_y + separator;

          if (item.control != null)
          {
            BaseLibNet2020.DirectoryOptions.SortBookmark(item.control, new Point(label_x, o_y));
            // The caption takes its own reserved width. When that width is not above the
            // threshold, it falls back to the scaled edit width.
            BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.control, BaseLibNet2020.EditorResolver.SortBookmark(sizes, remaining_bookmark > BaseLibNet2020.ActivityResolver.GetInt32(3844) ? remaining_bookmark - BaseLibNet2020.ActivityResolver.GetInt32(3852) : allowed_widget_bookmark - BaseLibNet2020.ActivityResolver.GetInt32(3848)));
            BaseLibNet2020.TreeNodeLayout.SortBookmark(item.control, BaseLibNet2020.AssistantAttribute.SortBookmark(this));

            // The caption is added only when its text is non-empty.
            if (!BaseLibNet2020.ToolboxList.SortBookmark(BaseLibNet2020.PaneLayout.SortBookmark(item.control)))
              children.Add(item.control);

            if (remaining_bookmark > BaseLibNet2020.ActivityResolver.GetInt32(3856))
              label_x += BaseLibNet2020.ConditionLayout.ClosePlugin(item.control) + BaseLibNet2020.ActivityResolver.GetInt32(3860);

            // This branch applies only to nodes whose definition is a CaptionDefinitionAttribute.
            // A non-mini caption moves down once per row and sets the row height. A mini caption
            // is offset within the current row.
            if (BaseLibNet2020.SymbolLayout.SortBookmark(item.control) != null)
            {
              if (!((CaptionDefinitionAttribute)item.definition).mini)
              {
                if (!flower_bookmark)
                {
                  flower_bookmark = BaseLibNet2020.ActivityResolver.GetInt32(3864) != 0;
                  if (!stateTag)
                  {
                    o_y += BaseLibNet2020.ActivityResolver.GetInt32(3868);
                  }
                  BaseLibNet2020.AssistantToken.SortBookmark(item.control, o_y);
                }

                BaseLibNet2020.TreeNodeLayout.SortBookmark(item.control, BaseLibNet2020.ActivityResolver.GetInt32(3872));
                max_x = BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.ActivityResolver.GetInt32(3876), max_x);
              }
              else
              {
                BaseLibNet2020.AssistantToken.SortBookmark(item.control, o_y + BaseLibNet2020.ActivityResolver.GetInt32(3880));
                BaseLibNet2020.TreeNodeLayout.SortBookmark(item.control, BaseLibNet2020.ActivityResolver.GetInt32(3884));
                max_x = BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.AssistantAttribute.SortBookmark(this), max_x);
              }
            }
            else if (remaining_bookmark > BaseLibNet2020.ActivityResolver.GetInt32(3888))
            {
              // When the caption sits beside the editor, the row height is the larger of the two.
              // Otherwise the heights add up, because the caption is stacked above the editor.
              max_x = MathUti.Max<int>(BaseLibNet2020.AssistantAttribute.SortBookmark(this), BaseLibNet2020.ServerTree.SortBookmark(item.control), max_x);

            }
            else
            {
              max_x = BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.AssistantAttribute.SortBookmark(this) + BaseLibNet2020.ServerTree.SortBookmark(item.control), max_x);
            }
          }

          if (item.editor != null)
          {
            int gg = BaseLibNet2020.ServerTree.SortBookmark(item.editor);

            if (BaseLibNet2020.ViewScope.SortBookmark(item.editor) != null)
            {
              int col = BaseLibNet2020.GroupQueue.SortBookmark((StringDefinitionAttribute)item.definition);

              // For fields with a column count, the height is col rows of line height plus (col
              // minus the resolver step) gaps.
              gg = col * BaseLibNet2020.AssistantAttribute.SortBookmark(this) + (col - BaseLibNet2020.ActivityResolver.GetInt32(3892)) * BaseLibNet2020.ActivityResolver.GetInt32(3896); // padding orizontale fra etichetta e numero!
            }
            max_x = BaseLibNet2020.MenuItemCollection.SortBookmark(gg, max_x);
            BaseLibNet2020.TreeNodeLayout.SortBookmark(item.editor, gg);

            int len = BaseLibNet2020.EditorResolver.SortBookmark(sizes, allowed_widget_bookmark - BaseLibNet2020.ActivityResolver.GetInt32(3900));


            // A check box without a native label is sized to its own width. It is then aligned
            // inside the edit width len by the definition's alignment.
            if (item.definition is CheckDefinitionAttribute dd && !dd.nativeLabel)
            {

              int start = label_x;
              BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.editor, BaseLibNet2020.ServerTree.SortBookmark(item.editor));

              switch (dd.alignment)
              {
                case StringAlignment.Center:
                  // Centering uses integer division, so an odd leftover puts the extra pixel on
                  // the right.
                  start += (len - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor)) / BaseLibNet2020.ActivityResolver.GetInt32(3904);
                  break;
                case StringAlignment.Far:
                  start += len - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor);
                  break;
                case StringAlignment.Near:
                  break;
              }
              BaseLibNet2020.DirectoryOptions.SortBookmark(item.editor, new Point(start, o_y));
            }
            else
            {
              RadioDefinitionAttribute kk = item.definition as RadioDefinitionAttribute;
              if (kk != null && !kk.nativeLabel)
              {
                int start = label_x;
                BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.editor, BaseLibNet2020.ServerTree.SortBookmark(item.editor));
                switch (kk.alignment)
                {
                  case StringAlignment.Center:
                    start += (len - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor)) / BaseLibNet2020.ActivityResolver.GetInt32(3908);
                    break;
                  case StringAlignment.Far:
                    start += len - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor);
                    break;
                  case StringAlignment.Near:
                    break;
                }
                BaseLibNet2020.DirectoryOptions.SortBookmark(item.editor, new Point(start, o_y));
              }
              else
              {
                // Custom editors get the same column width list, so they can size their inner
                // parts the same way as the layout.
                if (item.editor is CustomControl ctrl)
                {
                  ctrl.sizes = columnPositions;
                }
                BaseLibNet2020.DirectoryOptions.SortBookmark(item.editor, new Point(label_x, o_y));
                BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.editor, len);
              }
            }


            children.Add(item.editor);

            // Moves past the editor plus a spacing, so the next field on the row starts after it.
            label_x += len + BaseLibNet2020.ActivityResolver.GetInt32(3912);
          }

          cur_x += wImages + w;
          cur_y = label_x;
        }
      }

      // ultimo capo riga
      if (cur_y > BaseLibNet2020.ActivityResolver.GetInt32(3916))
      {
        o_y += max_x;
        max_x = BaseLibNet2020.ActivityResolver.GetInt32(3920);

        stateTag = BaseLibNet2020.ActivityResolver.GetInt32(3924) != 0;

      }

      if (icon != null)
      {
        // The gap before the group frame depends on whether the last row already advanced o_y.
        o_y += flower_bookmark ? BaseLibNet2020.ActivityResolver.GetInt32(3932) : BaseLibNet2020.ActivityResolver.GetInt32(3928);

        controls.Add(icon);
        BaseLibNet2020.MenuItemInvoker.ClosePlugin(icon);
        BaseLibNet2020.ActivityDictionary.SortBookmark(icon, BaseLibNet2020.ActivityResolver.GetInt32(3936) != 0);
        BaseLibNet2020.FileManager.SortBookmark(icon);
        // The group frame grows by the difference between the content bottom and the inner panel's
        // height, so the content fits inside it.
        BaseLibNet2020.TreeNodeLayout.SortBookmark(icon, BaseLibNet2020.ServerTree.SortBookmark(icon) + (o_y - BaseLibNet2020.ServerTree.SortBookmark(sp)));
        height = BaseLibNet2020.ServerTree.SortBookmark(icon);
      }
      else
      {
        height = o_y - top;
      }

      laidOut = BaseLibNet2020.ActivityResolver.GetInt32(3940) != 0;


    }

    /// <summary>
    /// Builds the caption label for a field. It returns null when the label text is empty, or when
    /// the field name or its dummy name is in rejectedKeys, so callers must allow a null
    /// caption.
    /// </summary>
    private LabelControl GetLabel(DataDefinitionAttribute definition)
    {
      if (BaseLibNet2020.ToolboxList.SortBookmark(definition.label))
      {
        return null;
      }

      if (rejectedKeys.Contains(definition.name))
      {
        return null;
      }

      LabelDefinitionAttribute cc = definition as LabelDefinitionAttribute;
      if (cc != null && !BaseLibNet2020.ToolboxList.SortBookmark(cc.dummyName))
      {
        if (rejectedKeys.Contains(cc.dummyName))
        {
          return null;
        }
      }

      LabelControl o_label = new LabelControl();
      BaseLibNet2020.VectorDesigner.SortBookmark(o_label, BaseLibNet2020.ActivityResolver.GetInt32(4128) != 0);
      BaseLibNet2020.ControlConverter.SortBookmark(o_label, (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4132));
      BaseLibNet2020.ContextStack.SortBookmark(o_label, BaseLibNet2020.NodeSettings.SortBookmark(definition.label, BaseLibNet2020.ActivityResolver.GetInt32(4136) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4140) != 0, messagePrefix));
      BaseLibNet2020.DriveLoader.SortBookmark(o_label, BaseLibNet2020.ActivityResolver.GetInt32(4144) != 0);
      // The auto-size mode depends on whether the label text contains a given text.
      BaseLibNet2020.StubTable.SortBookmark(o_label, (DevExpress.XtraEditors.LabelAutoSizeMode)(!BaseLibNet2020.PathQueue.SortBookmark(definition.label, BaseLibNet2020.EmulatorFactory.GetString(1790)) ? BaseLibNet2020.ActivityResolver.GetInt32(4152) : BaseLibNet2020.ActivityResolver.GetInt32(4148)));

      BaseLibNet2020.EditorSettings.SortBookmark(BaseLibNet2020.OptionsDictionary.SortBookmark(o_label), BaseLibNet2020.DirectorySite.SortBookmark());
      BaseLibNet2020.SymbolQueue.SortBookmark(o_label, BaseLibNet2020.PaneLayout.SortBookmark(o_label));
      // In the mode tested here the alignment is forced. Otherwise it follows the definition's
      // label alignment.
      BaseLibNet2020.OutlineLayout.SortBookmark(BaseLibNet2020.BuilderInfo.SortBookmark(BaseLibNet2020.OptionsDictionary.SortBookmark(o_label)), (int)BaseLibNet2020.PaneLoader.SortBookmark(this) == BaseLibNet2020.ActivityResolver.GetInt32(4156) ? (DevExpress.Utils.HorzAlignment)BaseLibNet2020.ActivityResolver.GetInt32(4160) : BaseLibNet2020.DeviceList.SortBookmark(definition.labelAlignment));
      BaseLibNet2020.LineSet.ClosePlugin(o_label, definition.enabled);

      NumberDefinitionAttribute bb = definition as NumberDefinitionAttribute;
      // A measure unit is added to the caption text only when it is non-empty and the unit target
      // equals the resolver value.
      if (bb != null)
        if (!BaseLibNet2020.ToolboxList.SortBookmark(bb.measureUnit) && (int)bb.unitTarget == BaseLibNet2020.ActivityResolver.GetInt32(4164))
          BaseLibNet2020.ContextStack.SortBookmark(o_label, BaseLibNet2020.ContextSite.SortBookmark(BaseLibNet2020.PaneLayout.SortBookmark(o_label), BaseLibNet2020.EmulatorFactory.GetString(2188), bb.measureUnit, BaseLibNet2020.EmulatorFactory.GetString(1516)));

      return o_label;
    }

    /// <summary>
    /// Asks the visibility handler whether a member is shown. With no handler or an empty name it
    /// returns the default without calling anything. The handler may change visible in the
    /// arguments it receives.
    /// </summary>
    bool RaiseVisible(object target, MemberInfo member, string name)
    {
      if (visibleHandler == null || BaseLibNet2020.ToolboxList.SortBookmark(name))
        return BaseLibNet2020.ActivityResolver.GetInt32(4168) != 0;

      OnVisibleArgs state = new OnVisibleArgs();
      state.o = target;
      state.fi = member;
      state.name = name;
      state.visible = BaseLibNet2020.ActivityResolver.GetInt32(4172) != 0;
      OnVisibleArgs i = state;
      visibleHandler(this, i);
      return i.visible;
    }

    /// <summary>
    /// Builds the node for a check-box field and inserts it into its group. Filtered, excluded or
    /// invisible fields return early without creating any control.
    /// </summary>
    bool AddField(Stack<ClassDefinitionAttribute> classes, Dictionary<string, StreamHelper> groups, CheckDefinitionAttribute definition, string name, bool newLine, int separatorSize, MemberInfo member, object target)
    {

      // A non-empty acceptedKeys acts as an allow list, so only the names it holds are built. An empty acceptedKeys
      // allows every name, subject to the exclusion in rejectedKeys.
      if (acceptedKeys.Count > BaseLibNet2020.ActivityResolver.GetInt32(4652))
      {
        if (!acceptedKeys.Contains(name))
          return BaseLibNet2020.ActivityResolver.GetInt32(4656) != 0;
      }

      if (rejectedKeys.Contains(name))
        return BaseLibNet2020.ActivityResolver.GetInt32(4660) != 0;


      // A field missing from fieldDefinitions is skipped only when a target exists. With a null target the name
      // must be present in fieldDefinitions, otherwise the indexer below throws KeyNotFoundException.
      if (!fieldDefinitions.ContainsKey(name) && target != null)
        return BaseLibNet2020.ActivityResolver.GetInt32(4664) != 0;

      // A definition stored in fieldDefinitions for this name replaces the one passed in, but only when it is a
      // CheckDefinitionAttribute.
      CheckDefinitionAttribute dd = fieldDefinitions[name] as CheckDefinitionAttribute;
      if (dd != null)
        definition = dd;

      // Uses the innermost enclosing class definition. When the stack is empty it falls back to
      // defaultClassDefinition.
      ClassDefinitionAttribute cc = SirioUti.PeekSecure<ClassDefinitionAttribute>(classes) ?? defaultClassDefinition;
      if (!definition.visible)
      {
        return BaseLibNet2020.ActivityResolver.GetInt32(4668) != 0;
      }

      // The field's own group label wins, then the class's label. With neither, the field joins
      // the unnamed group.
      string groupLabel = definition.groupLabel ?? cc.groupLabel ?? string.Empty;

      StreamHelper chs;
      if (groups.ContainsKey(groupLabel))
        chs = groups[groupLabel];
      else
      {
        // The first field that creates a group fixes its order index, caption and size. Later
        // fields with the same label reuse the existing group unchanged.
        chs = new StreamHelper()
        {
          definition = cc,
          order = BaseLibNet2020.ToolboxList.SortBookmark(groupLabel) ? BaseLibNet2020.ActivityResolver.GetInt32(4672) : definition.groupIndex,
          name = BaseLibNet2020.NodeSettings.SortBookmark(groupLabel, BaseLibNet2020.ActivityResolver.GetInt32(4676) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4680) != 0, messagePrefix),
          category = cc.size,
        };

        groups[groupLabel] = chs;
      }

      // Some definitions force a new line whatever the caller passed.
      if (BaseLibNet2020.DomainQueue.SortBookmark(definition))
        newLine = BaseLibNet2020.ActivityResolver.GetInt32(4684) != 0;

      // The definition's separator size overrides the inherited one only when it is above the
      // threshold.
      if (definition.separatorSize > BaseLibNet2020.ActivityResolver.GetInt32(4688))
        separatorSize = definition.separatorSize;

      Node node = new Node(this)
      {
        target = target,
        member = member,
        definition = definition,
        name = name,
      };


      CheckEdit o_label = new CheckEdit();
      BaseLibNet2020.ContextStack.SortBookmark(o_label, string.Empty);
      BaseLibNet2020.PcitureList.SortBookmark(o_label, node);
      BaseLibNet2020.SymbolQueue.SortBookmark(o_label, BaseLibNet2020.NodeSettings.SortBookmark(definition.tooltip, BaseLibNet2020.ActivityResolver.GetInt32(4692) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4696) != 0, messagePrefix));
      BaseLibNet2020.ControlConverter.SortBookmark(o_label, (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4700));
      BaseLibNet2020.LineSet.ClosePlugin(o_label, definition.enabled);

      BaseLibNet2020.View.SortBookmark(o_label, new EventHandler(editor_Validated));
      BaseLibNet2020.WindowSettings.SortBookmark(o_label, new EventHandler(editor_GotFocus));
      BaseLibNet2020.ServerHelper.SortBookmark(o_label, new KeyEventHandler(editor_KeyDown));
      // With a native label, the check box shows the text itself and no separate caption label is
      // made.
      if (definition.nativeLabel)
      {
        if (!BaseLibNet2020.ToolboxList.SortBookmark(definition.label))
        {
          BaseLibNet2020.LineSite.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(o_label), (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4704));
          BaseLibNet2020.ControlConverter.SortBookmark(o_label, (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4708));
          BaseLibNet2020.ContextStack.SortBookmark(o_label, BaseLibNet2020.NodeSettings.SortBookmark(definition.label, BaseLibNet2020.ActivityResolver.GetInt32(4712) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4716) != 0, messagePrefix));
          BaseLibNet2020.ClientOptions.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(o_label), (DevExpress.Utils.HorzAlignment)(!definition.textOnTheRight ? BaseLibNet2020.ActivityResolver.GetInt32(4724) : BaseLibNet2020.ActivityResolver.GetInt32(4720)));
          BaseLibNet2020.OutlineLayout.SortBookmark(BaseLibNet2020.BuilderInfo.SortBookmark(BaseLibNet2020.DialogToken.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(o_label))), (DevExpress.Utils.HorzAlignment)(definition.alignment == StringAlignment.Near ? BaseLibNet2020.ActivityResolver.GetInt32(4740) : ((int)definition.alignment == BaseLibNet2020.ActivityResolver.GetInt32(4728) ? BaseLibNet2020.ActivityResolver.GetInt32(4736) : BaseLibNet2020.ActivityResolver.GetInt32(4732))));
        }
      }

      node.editor = o_label;
      node.index = definition.index;
      node.labelSize = definition.nativeLabel ? BaseLibNet2020.ActivityResolver.GetInt32(4744) : definition.labelSize; //  senza label non inserisce!
      node.editSize = definition.editSize;
      node.newLine = newLine;
      node.separatorSize = separatorSize;
      node.leftOffsetSize = definition.leftOffsetSize;

      if (!definition.nativeLabel)
      {
        node.control = this.GetLabel((DataDefinitionAttribute)definition);
      }


      // Finds the first node whose index is greater than this one. Nodes with equal index keep
      // their declaration order, because the loop stops only on a strict less-than. Each group's
      // nodes list stays sorted by index.
      int n;
      for (n = BaseLibNet2020.ActivityResolver.GetInt32(4760); n < chs.nodes.Count; n += BaseLibNet2020.ActivityResolver.GetInt32(4764))
      {
        int orderHelp = chs.nodes[n].index;
        if (definition.index < orderHelp)
        {
          break;
        }
      }

      // The node is also registered in nodes, so it must be added there as well as to its group list.
      node.LoadValue(scales, BaseLibNet2020.ActivityResolver.GetInt32(4768) != 0);
      nodes.Add(node);
      chs.nodes.Insert(n, node);


      return BaseLibNet2020.ActivityResolver.GetInt32(4772) != 0;
    }

  }
}
