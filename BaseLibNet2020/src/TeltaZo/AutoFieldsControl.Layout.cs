/*
 * Builds check-box fields and their captions, and lays a group of fields out in rows of column
 * cells. AddField filters a member name through acceptedKeys, rejectedKeys and fieldDefinitions.
 * It then creates a Node with a CheckEdit editor and an optional caption from GetLabel, files the
 * node under a StreamHelper group keyed by group label, and inserts it into that group's list in
 * index order. LayoutGroup walks one group's nodes and places separators, captions and editors
 * left to right. It wraps a row when the columnWidth cell budget is exceeded and reports the
 * height used. RaiseVisible asks visibleHandler, when one is set, whether a named member is
 * visible.
 */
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
    /// Places every node of group into controls, starting at indent and top, and returns the
    /// vertical space used through height. x and y are the pen position in pixels. rowCells counts
    /// the column cells taken in the current row, and rowHeight tracks the tallest item in it. Cell
    /// counts are turned into pixel widths by EditorResolver.SortBookmark over columnPositions.
    /// </summary>
    void LayoutGroup(Control.ControlCollection controls, StreamHelper group, int indent, int top, out int height, bool reserved)
    {

      // state carries the group and, for named groups, the caption panel to the PaintCaption
      // handler that is subscribed below.
      AssemblyTree state = new AssemblyTree();
      state.group = group;

      // left is derived from the control's padding, and every new row restarts at left + indent.
      Padding padding = BaseLibNet2020.AddinStack.SortBookmark(this);
      int left = BaseLibNet2020.MenuItemDesigner.SortBookmark(ref padding);

      int x = left + indent;
      int rowCells = BaseLibNet2020.ActivityResolver.GetInt32(3648);
      int y = top;

      // sizes refers to the columnPositions list itself, so all width conversions in this pass
      // share the instance field's values.
      List<int> sizes = columnPositions;
      int allowedH = columnWidth;


      int rowHeight = BaseLibNet2020.ActivityResolver.GetInt32(3652);

      // groupControl is read from ToolbarLayout.nextColor; when it is non-null, the returned
      // height is taken from it at the end instead of from y.
      DevExpress.XtraEditors.GroupControl groupControl = BaseLibNet2020.ToolbarLayout.nextColor;
      DevExpress.XtraEditors.PanelControl innerPanel = null;

      // A group with a caption gets a header panel that spans the control width minus a margin.
      // Its Paint handler draws the header, and y moves below it.
      if (state.group.isNamed)
      {
        y += BaseLibNet2020.ActivityResolver.GetInt32(3656);

        state.captionPanel = new DevExpress.XtraEditors.PanelControl();
        state.captionPanel.BorderStyle = (DevExpress.XtraEditors.Controls.BorderStyles)BaseLibNet2020.ActivityResolver.GetInt32(3660);
        BaseLibNet2020.AssistantToken.SortBookmark(state.captionPanel, y);
        BaseLibNet2020.TreeNodeLayout.SortBookmark(state.captionPanel, BaseLibNet2020.ActivityResolver.GetInt32(3664));
        BaseLibNet2020.AssemblyList.SortBookmark(state.captionPanel, left + BaseLibNet2020.ActivityResolver.GetInt32(3668));
        // The caption panel's width is the control's own size, passed through
        // ActionFactory.SortBookmark, less a resolved margin.
        Size size = BaseLibNet2020.VectorScope.ClosePlugin(this);
        BaseLibNet2020.TreeNodeCollection.ClosePlugin(state.captionPanel, BaseLibNet2020.ActionFactory.SortBookmark(ref size) - BaseLibNet2020.ActivityResolver.GetInt32(3672));
        state.captionPanel.Paint += state.PaintCaption;
        controls.Add(state.captionPanel);
        // y then advances by the caption panel's own ServerTree.SortBookmark value plus a gap, so
        // the first row of fields starts below the header.
        y += BaseLibNet2020.ServerTree.SortBookmark(state.captionPanel) + BaseLibNet2020.ActivityResolver.GetInt32(3676);
      }

      // Both flags carry over from node to node; captionAdvanced records that a full-size caption
      // already moved y within the current row.
      bool captionAdvanced = BaseLibNet2020.ActivityResolver.GetInt32(3680) != 0;
      bool spacingAdded = BaseLibNet2020.ActivityResolver.GetInt32(3684) != 0;

      foreach (Node item in state.group.nodes)
      {
        // A separator node first closes any open row, then places its label, taken from
        // EditorProvider.SortBookmark on item.control, at the row start with a width of almost the
        // whole cell budget. It then moves y down by a fixed step.
        if (item.definition is SeparatorDefinitionAttribute)
        {
          // The open row's height is added only when rowHeight passes a resolved threshold, and
          // rowHeight is then reset for the next row.
          if (rowHeight > BaseLibNet2020.ActivityResolver.GetInt32(3688))
          {
            y += rowHeight;
            rowHeight = BaseLibNet2020.ActivityResolver.GetInt32(3692);
          }

          // Resetting rowCells and x makes the field after a separator start a fresh row.
          rowCells = BaseLibNet2020.ActivityResolver.GetInt32(3696);

          x = left + indent;

          LabelControl label = BaseLibNet2020.EditorProvider.SortBookmark(item.control);
          BaseLibNet2020.DirectoryOptions.SortBookmark(label, new Point(x, y + BaseLibNet2020.ActivityResolver.GetInt32(3700)));
          BaseLibNet2020.TreeNodeCollection.ClosePlugin(label, BaseLibNet2020.EditorResolver.SortBookmark(sizes, allowedH - BaseLibNet2020.ActivityResolver.GetInt32(3704)));
          controls.Add(item.control);

          y += BaseLibNet2020.ActivityResolver.GetInt32(3708);
        }
        else
        {

          // A separatorSize above a resolved threshold draws a horizontal rule before this field.
          // The rule ends any open row and its width is derived from separatorSize and allowedH.
          if (item.separatorSize > BaseLibNet2020.ActivityResolver.GetInt32(3712))
          {
            // spacingAdded marks that vertical spacing was just added, which keeps the gap from being
            // added twice in a row.
            if (!spacingAdded)
            {
              y += BaseLibNet2020.ActivityResolver.GetInt32(3716);
            }

            // The rule always begins at the row start, so the cell count and x are reset before
            // the open row is closed.
            rowCells = BaseLibNet2020.ActivityResolver.GetInt32(3720);
            x = left + indent;
            if (rowHeight > BaseLibNet2020.ActivityResolver.GetInt32(3724))
            {
              y += rowHeight + BaseLibNet2020.ActivityResolver.GetInt32(3728) + BaseLibNet2020.ActivityResolver.GetInt32(3732);
              rowHeight = BaseLibNet2020.ActivityResolver.GetInt32(3736);
            }


            // The rule is an empty-text LabelControl configured with a LineLocation and
            // LabelLineOrientation, the DevExpress label settings that draw a line.
            LabelControl label = new LabelControl();
            BaseLibNet2020.ContextStack.SortBookmark(label, string.Empty);
            BaseLibNet2020.StubTable.SortBookmark(label, (DevExpress.XtraEditors.LabelAutoSizeMode)BaseLibNet2020.ActivityResolver.GetInt32(3740));
            BaseLibNet2020.DirectoryOptions.SortBookmark(label, new Point(x, y));
            BaseLibNet2020.TreeNodeCollection.ClosePlugin(label, BaseLibNet2020.EditorResolver.SortBookmark(sizes, BaseLibNet2020.BuilderScope.SortBookmark(item.separatorSize, allowedH) - BaseLibNet2020.ActivityResolver.GetInt32(3744)));
            BaseLibNet2020.TreeNodeLayout.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(3748));
            BaseLibNet2020.ProjectInfo.SortBookmark(label, (DevExpress.XtraEditors.LineLocation)BaseLibNet2020.ActivityResolver.GetInt32(3752));
            BaseLibNet2020.XmlFileQueue.SortBookmark(label, (DevExpress.XtraEditors.LabelLineOrientation)BaseLibNet2020.ActivityResolver.GetInt32(3756));
            BaseLibNet2020.StreamSet.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(3760) != 0);


            controls.Add(label);

            // After the rule, y steps down by a fixed amount, and spacingAdded is set so that a
            // following full-size caption does not add its own gap as well.
            y += BaseLibNet2020.ActivityResolver.GetInt32(3764);

            spacingAdded = BaseLibNet2020.ActivityResolver.GetInt32(3768) != 0;
          }

          // The caption's cell share depends on the caption control. With a caption it comes from
          // labelSize bounded against allowedH. When the control's PaneLoader mode equals a
          // resolved value and the caption has an EditorProvider label, a fixed count is used
          // instead. Without a caption a fixed count is also used.
          int labelCellsWanted;
          if (item.control != null)
          {
            if ((int)BaseLibNet2020.PaneLoader.SortBookmark(this) != BaseLibNet2020.ActivityResolver.GetInt32(3772) || BaseLibNet2020.EditorProvider.SortBookmark(item.control) == null)
            {
              labelCellsWanted = BaseLibNet2020.BuilderScope.SortBookmark(allowedH, item.labelSize);
            }
            else
            {
              labelCellsWanted = BaseLibNet2020.ActivityResolver.GetInt32(3776);
            }
          }
          else
          {
            labelCellsWanted = BaseLibNet2020.ActivityResolver.GetInt32(3780);
          }

          int labelCells = labelCellsWanted;

          // The loop trims editCells first and trims labelCells in the same pass only while the
          // sum still overflows. Once both are at their floors it breaks, and the field can then
          // be wider than allowedH.
          int editCells = BaseLibNet2020.BuilderScope.SortBookmark(allowedH, item.editSize);
          while (labelCells + editCells > allowedH)
          {
            if (editCells > BaseLibNet2020.ActivityResolver.GetInt32(3784))
            {
              editCells -= BaseLibNet2020.ActivityResolver.GetInt32(3788);

              if (labelCells + editCells > allowedH && labelCells > BaseLibNet2020.ActivityResolver.GetInt32(3792))
              {
                labelCells -= BaseLibNet2020.ActivityResolver.GetInt32(3796);
              }
            }
            else if (labelCells > BaseLibNet2020.ActivityResolver.GetInt32(3800))
            {
              labelCells -= BaseLibNet2020.ActivityResolver.GetInt32(3804);
            }
            else
            {
              break;
            }
          }


          // offsetCells is the left-offset request bounded by the cells left over after the field.
          // separator converts it to pixels plus a gap, or uses a fixed value when the offset is
          // at or below the threshold.
          int offsetCells = BaseLibNet2020.BuilderScope.SortBookmark(item.leftOffsetSize, allowedH - labelCells - editCells);
          int separator = offsetCells <= BaseLibNet2020.ActivityResolver.GetInt32(3808) ? BaseLibNet2020.ActivityResolver.GetInt32(3812) : BaseLibNet2020.EditorResolver.SortBookmark(sizes, offsetCells) + BaseLibNet2020.ActivityResolver.GetInt32(3816);

          int fieldCells = labelCells + editCells;

          // A row wraps when field plus offset would overrun allowedH, or when newLine is set and
          // the row already holds something. A newLine field that is already at the row start
          // therefore creates no empty row.
          if (rowCells + fieldCells + offsetCells > allowedH || (item.newLine && x > left + indent))
          {
            // righe multiple
            rowCells = BaseLibNet2020.ActivityResolver.GetInt32(3820);
            x = left + indent;
            // Whether the row height is added depends on captionAdvanced, which a full-size
            // caption sets. The vertical step therefore differs for rows that already advanced y
            // themselves.
            y += !captionAdvanced ? rowHeight + BaseLibNet2020.ActivityResolver.GetInt32(3828) : BaseLibNet2020.ActivityResolver.GetInt32(3824);
            // The new row starts with both flags and rowHeight reset, so the previous row's
            // caption state does not affect it.
            captionAdvanced = BaseLibNet2020.ActivityResolver.GetInt32(3832) != 0;
            rowHeight = BaseLibNet2020.ActivityResolver.GetInt32(3836);

            spacingAdded = BaseLibNet2020.ActivityResolver.GetInt32(3840) != 0;
          }

          // The caption starts after the left-offset gap. fieldX then advances past the caption
          // and the editor, and becomes the next field's x.
          int fieldX = x + separator;

          if (item.control != null)
          {
            // The caption sits at fieldX. Its width is the label cells when it has any, otherwise
            // the edit cells, so a caption without its own cells spans the editor's width.
            BaseLibNet2020.DirectoryOptions.SortBookmark(item.control, new Point(fieldX, y));
            BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.control, BaseLibNet2020.EditorResolver.SortBookmark(sizes, labelCells > BaseLibNet2020.ActivityResolver.GetInt32(3844) ? labelCells - BaseLibNet2020.ActivityResolver.GetInt32(3852) : editCells - BaseLibNet2020.ActivityResolver.GetInt32(3848)));
            // The caption's height is the control's line height from
            // AssistantAttribute.SortBookmark(this), the same value used for row heights below.
            BaseLibNet2020.TreeNodeLayout.SortBookmark(item.control, BaseLibNet2020.AssistantAttribute.SortBookmark(this));

            // The caption joins controls only when ToolboxList.SortBookmark rejects its
            // PaneLayout.SortBookmark value, the same test GetLabel applies to label text. It is
            // positioned and sized either way.
            if (!BaseLibNet2020.ToolboxList.SortBookmark(BaseLibNet2020.PaneLayout.SortBookmark(item.control)))
              controls.Add(item.control);

            // Only a caption with its own cells pushes fieldX past its width plus a gap; otherwise
            // the editor starts at the caption's x.
            if (labelCells > BaseLibNet2020.ActivityResolver.GetInt32(3856))
              fieldX += BaseLibNet2020.ConditionLayout.ClosePlugin(item.control) + BaseLibNet2020.ActivityResolver.GetInt32(3860);

            // When SymbolLayout.SortBookmark returns a value, item.definition is cast to
            // CaptionDefinitionAttribute to read mini.
            if (BaseLibNet2020.SymbolLayout.SortBookmark(item.control) != null)
            {
              // A full-size caption moves y only once per row, the first time, and sets
              // captionAdvanced so that the row wrap and group end use their alternative step. It
              // also takes a fixed height and raises rowHeight to at least a resolved value.
              if (!((CaptionDefinitionAttribute)item.definition).mini)
              {
                if (!captionAdvanced)
                {
                  captionAdvanced = BaseLibNet2020.ActivityResolver.GetInt32(3864) != 0;
                  if (!spacingAdded)
                  {
                    y += BaseLibNet2020.ActivityResolver.GetInt32(3868);
                  }
                  BaseLibNet2020.AssistantToken.SortBookmark(item.control, y);
                }

                BaseLibNet2020.TreeNodeLayout.SortBookmark(item.control, BaseLibNet2020.ActivityResolver.GetInt32(3872));
                rowHeight = BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.ActivityResolver.GetInt32(3876), rowHeight);
              }
              else
              {
                // A mini caption is offset vertically within the row, does not move y, and
                // contributes only the line height to rowHeight.
                BaseLibNet2020.AssistantToken.SortBookmark(item.control, y + BaseLibNet2020.ActivityResolver.GetInt32(3880));
                BaseLibNet2020.TreeNodeLayout.SortBookmark(item.control, BaseLibNet2020.ActivityResolver.GetInt32(3884));
                rowHeight = BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.AssistantAttribute.SortBookmark(this), rowHeight);
              }
            }
            else if (labelCells > BaseLibNet2020.ActivityResolver.GetInt32(3888))
            {
              // A caption with its own cells stands beside the editor, so the row needs the
              // largest of the line height, the caption height and the current rowHeight.
              rowHeight = MathUti.Max<int>(BaseLibNet2020.AssistantAttribute.SortBookmark(this), BaseLibNet2020.ServerTree.SortBookmark(item.control), rowHeight);

            }
            else
            {
              // A caption without cells stacks over the editor, so its height is added to the line
              // height before the comparison with rowHeight.
              rowHeight = BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.AssistantAttribute.SortBookmark(this) + BaseLibNet2020.ServerTree.SortBookmark(item.control), rowHeight);
            }
          }

          if (item.editor != null)
          {
            // editorHeight starts as the editor's own ServerTree.SortBookmark value and is
            // replaced only for editors for which ViewScope.SortBookmark returns a value.
            int editorHeight = BaseLibNet2020.ServerTree.SortBookmark(item.editor);

            if (BaseLibNet2020.ViewScope.SortBookmark(item.editor) != null)
            {
              // The row count comes from the definition cast to StringDefinitionAttribute through
              // GroupQueue.SortBookmark.
              int rows = BaseLibNet2020.GroupQueue.SortBookmark((StringDefinitionAttribute)item.definition);

              // For fields with a row count, the height is rows lines of line height plus (rows
              // minus the resolver step) gaps.
              editorHeight = rows * BaseLibNet2020.AssistantAttribute.SortBookmark(this) + (rows - BaseLibNet2020.ActivityResolver.GetInt32(3892)) * BaseLibNet2020.ActivityResolver.GetInt32(3896); // padding orizontale fra etichetta e numero!
            }
            // rowHeight grows to cover the editor, and the editor is then given exactly
            // editorHeight.
            rowHeight = BaseLibNet2020.MenuItemCollection.SortBookmark(editorHeight, rowHeight);
            BaseLibNet2020.TreeNodeLayout.SortBookmark(item.editor, editorHeight);

            // editWidth is the pixel span of editCells less a resolved amount, and it is also the
            // amount fieldX advances by after the editor.
            int editWidth = BaseLibNet2020.EditorResolver.SortBookmark(sizes, editCells - BaseLibNet2020.ActivityResolver.GetInt32(3900));


            // A check box without a native label is sized to its own width. It is then aligned
            // inside the edit width editWidth by the definition's alignment.
            if (item.definition is CheckDefinitionAttribute check && !check.nativeLabel)
            {

              int start = fieldX;
              // The check box is sized from its own ServerTree.SortBookmark value instead of
              // editWidth. It stays narrower than its span, and the switch can shift it inside
              // that span.
              BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.editor, BaseLibNet2020.ServerTree.SortBookmark(item.editor));

              // Example for Far: with editWidth 120 and an editor width of 20, start becomes
              // fieldX + 100. Near leaves start at fieldX, and Center uses the difference divided
              // by a resolved divisor.
              switch (check.alignment)
              {
                case StringAlignment.Center:
                  start += (editWidth - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor)) / BaseLibNet2020.ActivityResolver.GetInt32(3904);
                  break;
                case StringAlignment.Far:
                  start += editWidth - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor);
                  break;
                case StringAlignment.Near:
                  break;
              }
              BaseLibNet2020.DirectoryOptions.SortBookmark(item.editor, new Point(start, y));
            }
            else
            {
              // A radio editor without a native label follows the same sizing and alignment rules
              // as the check box above.
              RadioDefinitionAttribute radio = item.definition as RadioDefinitionAttribute;
              if (radio != null && !radio.nativeLabel)
              {
                int start = fieldX;
                BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.editor, BaseLibNet2020.ServerTree.SortBookmark(item.editor));
                switch (radio.alignment)
                {
                  case StringAlignment.Center:
                    start += (editWidth - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor)) / BaseLibNet2020.ActivityResolver.GetInt32(3908);
                    break;
                  case StringAlignment.Far:
                    start += editWidth - BaseLibNet2020.ConditionLayout.ClosePlugin(item.editor);
                    break;
                  case StringAlignment.Near:
                    break;
                }
                BaseLibNet2020.DirectoryOptions.SortBookmark(item.editor, new Point(start, y));
              }
              else
              {
                // Any other editor fills the whole edit width, and a CustomControl also receives
                // the same columnPositions list used here.
                if (item.editor is CustomControl ctrl)
                {
                  ctrl.sizes = columnPositions;
                }
                BaseLibNet2020.DirectoryOptions.SortBookmark(item.editor, new Point(fieldX, y));
                BaseLibNet2020.TreeNodeCollection.ClosePlugin(item.editor, editWidth);
              }
            }


            // Every editor is added to controls, unlike the caption, which is added only under the
            // condition above.
            controls.Add(item.editor);

            // fieldX moves past the full edit span plus a gap, whatever the editor's own width
            // after alignment.
            fieldX += editWidth + BaseLibNet2020.ActivityResolver.GetInt32(3912);
          }

          // rowCells accumulates field and offset cells for the wrap test of the next node, and x
          // continues from fieldX. When a node has neither caption nor editor, x still moves by
          // separator.
          rowCells += fieldCells + offsetCells;
          x = fieldX;
        }
      }

      // ultimo capo riga
      if (x > BaseLibNet2020.ActivityResolver.GetInt32(3916))
      {
        // The last open row's height is added only when the loop left x past a resolved threshold.
        y += rowHeight;
        rowHeight = BaseLibNet2020.ActivityResolver.GetInt32(3920);

        spacingAdded = BaseLibNet2020.ActivityResolver.GetInt32(3924) != 0;

      }

      if (groupControl != null)
      {
        // The gap before the group frame depends on whether the last row already advanced y.
        y += captionAdvanced ? BaseLibNet2020.ActivityResolver.GetInt32(3932) : BaseLibNet2020.ActivityResolver.GetInt32(3928);

        controls.Add(groupControl);
        BaseLibNet2020.MenuItemInvoker.ClosePlugin(groupControl);
        BaseLibNet2020.ActivityDictionary.SortBookmark(groupControl, BaseLibNet2020.ActivityResolver.GetInt32(3936) != 0);
        BaseLibNet2020.FileManager.SortBookmark(groupControl);
        BaseLibNet2020.TreeNodeLayout.SortBookmark(groupControl, BaseLibNet2020.ServerTree.SortBookmark(groupControl) + (y - BaseLibNet2020.ServerTree.SortBookmark(innerPanel)));
        height = BaseLibNet2020.ServerTree.SortBookmark(groupControl);
      }
      else
      {
        // Without a frame the height is just the distance moved. Example: top 40 and a final y of
        // 190 return 150.
        height = y - top;
      }

      // laidOut is set only after the whole group has been placed.
      laidOut = BaseLibNet2020.ActivityResolver.GetInt32(3940) != 0;


    }

    /// <summary>
    /// Builds the caption label for a field. It returns null when the label text is empty, or when
    /// the field name or its dummy name is in rejectedKeys, so callers must allow a null
    /// caption.
    /// </summary>
    private LabelControl GetLabel(DataDefinitionAttribute definition)
    {
      // An empty label, as judged by ToolboxList.SortBookmark, yields no caption at all, and the
      // name checks are then skipped.
      if (BaseLibNet2020.ToolboxList.SortBookmark(definition.label))
      {
        return null;
      }

      if (rejectedKeys.Contains(definition.name))
      {
        return null;
      }

      LabelDefinitionAttribute labelDefinition = definition as LabelDefinitionAttribute;
      // The dummyName check applies only to LabelDefinitionAttribute definitions whose dummyName
      // passes the non-empty test.
      if (labelDefinition != null && !BaseLibNet2020.ToolboxList.SortBookmark(labelDefinition.dummyName))
      {
        if (rejectedKeys.Contains(labelDefinition.dummyName))
        {
          return null;
        }
      }

      LabelControl label = new LabelControl();
      BaseLibNet2020.VectorDesigner.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(4128) != 0);
      BaseLibNet2020.ControlConverter.SortBookmark(label, (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4132));
      // The text is definition.label passed through NodeSettings.Delocalize with messagePrefix,
      // the same treatment used for group names and tooltips in AddField.
      BaseLibNet2020.ContextStack.SortBookmark(label, BaseLibNet2020.NodeSettings.Delocalize(definition.label, BaseLibNet2020.ActivityResolver.GetInt32(4136) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4140) != 0, messagePrefix));
      BaseLibNet2020.DriveLoader.SortBookmark(label, BaseLibNet2020.ActivityResolver.GetInt32(4144) != 0);
      // The auto-size mode depends on a PathQueue.SortBookmark test of the raw label against a
      // resource string.
      BaseLibNet2020.StubTable.SortBookmark(label, (DevExpress.XtraEditors.LabelAutoSizeMode)(!BaseLibNet2020.PathQueue.SortBookmark(definition.label, BaseLibNet2020.EmulatorFactory.GetString(1790)) ? BaseLibNet2020.ActivityResolver.GetInt32(4152) : BaseLibNet2020.ActivityResolver.GetInt32(4148)));

      BaseLibNet2020.EditorSettings.SortBookmark(BaseLibNet2020.OptionsDictionary.SortBookmark(label), BaseLibNet2020.DirectorySite.SortBookmark());
      // The label's own text from PaneLayout.SortBookmark goes to SymbolQueue.SortBookmark, the
      // call AddField uses with the tooltip text.
      BaseLibNet2020.SymbolQueue.SortBookmark(label, BaseLibNet2020.PaneLayout.SortBookmark(label));
      // Alignment is fixed when the control's PaneLoader mode equals a resolved value, the same
      // mode test LayoutGroup uses for label cells. Otherwise it follows definition.labelAlignment
      // through DeviceList.SortBookmark.
      BaseLibNet2020.OutlineLayout.SortBookmark(BaseLibNet2020.BuilderInfo.SortBookmark(BaseLibNet2020.OptionsDictionary.SortBookmark(label)), (int)BaseLibNet2020.PaneLoader.SortBookmark(this) == BaseLibNet2020.ActivityResolver.GetInt32(4156) ? (DevExpress.Utils.HorzAlignment)BaseLibNet2020.ActivityResolver.GetInt32(4160) : BaseLibNet2020.DeviceList.SortBookmark(definition.labelAlignment));
      BaseLibNet2020.LineSet.SetEnabled(label, definition.enabled);

      // For number fields with a non-empty measureUnit and a unitTarget equal to a resolved value,
      // the text is rebuilt from the current text, resource strings and the unit.
      NumberDefinitionAttribute number = definition as NumberDefinitionAttribute;
      if (number != null)
        if (!BaseLibNet2020.ToolboxList.SortBookmark(number.measureUnit) && (int)number.unitTarget == BaseLibNet2020.ActivityResolver.GetInt32(4164))
          BaseLibNet2020.ContextStack.SortBookmark(label, BaseLibNet2020.ContextSite.SortBookmark(BaseLibNet2020.PaneLayout.SortBookmark(label), BaseLibNet2020.EmulatorFactory.GetString(2188), number.measureUnit, BaseLibNet2020.EmulatorFactory.GetString(1516)));

      return label;
    }

    /// <summary>
    /// Returns a resolved default when no visibleHandler is set or name fails the
    /// ToolboxList.SortBookmark test. Otherwise args.visible starts at a resolved value, the
    /// handler may change it, and that final value is returned.
    /// </summary>
    bool RaiseVisible(object target, MemberInfo member, string name)
    {
      if (visibleHandler == null || BaseLibNet2020.ToolboxList.SortBookmark(name))
        return BaseLibNet2020.ActivityResolver.GetInt32(4168) != 0;

      OnVisibleArgs args = new OnVisibleArgs();
      args.o = target;
      args.fi = member;
      args.name = name;
      args.visible = BaseLibNet2020.ActivityResolver.GetInt32(4172) != 0;
      visibleHandler(this, args);
      return args.visible;
    }

    /// <summary>
    /// Builds one check-box field for name and registers it. The steps are filtering, picking a
    /// definition, finding or creating the group, creating the Node and CheckEdit, and inserting in
    /// index order. Each early return gives a resolved constant, and only a fully built field
    /// reaches the last return.
    /// </summary>
    bool AddField(Stack<ClassDefinitionAttribute> classStack, Dictionary<string, StreamHelper> groups, CheckDefinitionAttribute definition, string name, bool newLine, int separatorSize, MemberInfo member, object target)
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
      CheckDefinitionAttribute stored = fieldDefinitions[name] as CheckDefinitionAttribute;
      if (stored != null)
        definition = stored;

      // Uses the innermost enclosing class definition. When the stack is empty it falls back to
      // defaultClassDefinition.
      ClassDefinitionAttribute classDefinition = SirioUti.PeekSecure<ClassDefinitionAttribute>(classStack) ?? defaultClassDefinition;
      // Hidden definitions return before any group is looked up, so a hidden field never creates a
      // group.
      if (!definition.visible)
      {
        return BaseLibNet2020.ActivityResolver.GetInt32(4668) != 0;
      }

      // The group label is the field's own, else the class definition's, else empty, so every
      // field has a group key.
      string groupLabel = definition.groupLabel ?? classDefinition.groupLabel ?? string.Empty;

      StreamHelper group;
      // The first field seen for a label creates the group. Its order is a resolved value for an
      // empty label, otherwise that first field's groupIndex; later fields' groupIndex values do
      // not change it.
      if (groups.ContainsKey(groupLabel))
        group = groups[groupLabel];
      else
      {
        group = new StreamHelper()
        {
          definition = classDefinition,
          order = BaseLibNet2020.ToolboxList.SortBookmark(groupLabel) ? BaseLibNet2020.ActivityResolver.GetInt32(4672) : definition.groupIndex,
          name = BaseLibNet2020.NodeSettings.Delocalize(groupLabel, BaseLibNet2020.ActivityResolver.GetInt32(4676) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4680) != 0, messagePrefix),
          category = classDefinition.size,
        };

        groups[groupLabel] = group;
      }

      // When DomainQueue.SortBookmark accepts the definition, newLine is overwritten with a
      // resolved value whatever the caller passed.
      if (BaseLibNet2020.DomainQueue.SortBookmark(definition))
        newLine = BaseLibNet2020.ActivityResolver.GetInt32(4684) != 0;

      // A separatorSize above the threshold on the definition overrides the separatorSize
      // parameter.
      if (definition.separatorSize > BaseLibNet2020.ActivityResolver.GetInt32(4688))
        separatorSize = definition.separatorSize;

      Node node = new Node(this)
      {
        target = target,
        member = member,
        definition = definition,
        name = name,
      };


      // The CheckEdit starts with empty text and has the node passed to PcitureList.SortBookmark
      // with it. It gets the delocalized tooltip, and the editor_Validated, editor_GotFocus and
      // editor_KeyDown handlers are attached.
      CheckEdit checkEdit = new CheckEdit();
      BaseLibNet2020.ContextStack.SortBookmark(checkEdit, string.Empty);
      BaseLibNet2020.PcitureList.SortBookmark(checkEdit, node);
      BaseLibNet2020.SymbolQueue.SortBookmark(checkEdit, BaseLibNet2020.NodeSettings.Delocalize(definition.tooltip, BaseLibNet2020.ActivityResolver.GetInt32(4692) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4696) != 0, messagePrefix));
      BaseLibNet2020.ControlConverter.SortBookmark(checkEdit, (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4700));
      BaseLibNet2020.LineSet.SetEnabled(checkEdit, definition.enabled);

      BaseLibNet2020.View.SortBookmark(checkEdit, new EventHandler(editor_Validated));
      BaseLibNet2020.WindowSettings.SortBookmark(checkEdit, new EventHandler(editor_GotFocus));
      BaseLibNet2020.ServerHelper.SortBookmark(checkEdit, new KeyEventHandler(editor_KeyDown));
      // With a native label and a non-empty label, the check box shows the delocalized text
      // itself. The text side follows textOnTheRight, and the horizontal alignment maps Near, a
      // resolved value and the rest separately.
      if (definition.nativeLabel)
      {
        if (!BaseLibNet2020.ToolboxList.SortBookmark(definition.label))
        {
          BaseLibNet2020.LineSite.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(checkEdit), (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4704));
          BaseLibNet2020.ControlConverter.SortBookmark(checkEdit, (DevExpress.Utils.DefaultBoolean)BaseLibNet2020.ActivityResolver.GetInt32(4708));
          BaseLibNet2020.ContextStack.SortBookmark(checkEdit, BaseLibNet2020.NodeSettings.Delocalize(definition.label, BaseLibNet2020.ActivityResolver.GetInt32(4712) != 0, BaseLibNet2020.ActivityResolver.GetInt32(4716) != 0, messagePrefix));
          BaseLibNet2020.ClientOptions.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(checkEdit), (DevExpress.Utils.HorzAlignment)(!definition.textOnTheRight ? BaseLibNet2020.ActivityResolver.GetInt32(4724) : BaseLibNet2020.ActivityResolver.GetInt32(4720)));
          BaseLibNet2020.OutlineLayout.SortBookmark(BaseLibNet2020.BuilderInfo.SortBookmark(BaseLibNet2020.DialogToken.SortBookmark(BaseLibNet2020.ConnectionHelper.SortBookmark(checkEdit))), (DevExpress.Utils.HorzAlignment)(definition.alignment == StringAlignment.Near ? BaseLibNet2020.ActivityResolver.GetInt32(4740) : ((int)definition.alignment == BaseLibNet2020.ActivityResolver.GetInt32(4728) ? BaseLibNet2020.ActivityResolver.GetInt32(4736) : BaseLibNet2020.ActivityResolver.GetInt32(4732))));
        }
      }

      node.editor = checkEdit;
      node.index = definition.index;
      // A native-label field uses a resolved label cell count because the check box carries its
      // own text, and it gets no separate caption control.
      node.labelSize = definition.nativeLabel ? BaseLibNet2020.ActivityResolver.GetInt32(4744) : definition.labelSize; //  senza label non inserisce!
      node.editSize = definition.editSize;
      node.newLine = newLine;
      node.separatorSize = separatorSize;
      node.leftOffsetSize = definition.leftOffsetSize;

      // A field without a native label takes its caption from GetLabel, which may return null;
      // LayoutGroup then treats the node as having no caption.
      if (!definition.nativeLabel)
      {
        node.control = this.GetLabel(definition);
      }


      // Finds the first node whose index is greater than this one. Nodes with equal index keep
      // their declaration order, because the loop stops only on a strict less-than. Each group's
      // nodes list stays sorted by index.
      int position;
      // The start value and step of the scan are resolved constants. position ends at
      // group.nodes.Count when no node has a greater index.
      for (position = BaseLibNet2020.ActivityResolver.GetInt32(4760); position < group.nodes.Count; position += BaseLibNet2020.ActivityResolver.GetInt32(4764))
      {
        int nodeIndex = group.nodes[position].index;
        if (definition.index < nodeIndex)
        {
          break;
        }
      }

      // The node is also registered in nodes, so it must be added there as well as to its group list.
      node.LoadValue(scales, BaseLibNet2020.ActivityResolver.GetInt32(4768) != 0);
      // nodes collects every built field across all groups, while group.nodes holds only this
      // group's fields in index order.
      nodes.Add(node);
      // Inserting at position keeps group.nodes sorted by index, and a position equal to Count
      // appends.
      group.nodes.Insert(position, node);


      return BaseLibNet2020.ActivityResolver.GetInt32(4772) != 0;
    }

  }
}
