/*
 * Builds the editors for radio-style and select-style fields and files each one, as a Node, under
 * a group of the layout. Both AddField overloads run the same steps: filter the name through
 * acceptedKeys, rejectedKeys and fieldDefinitions, then resolve the effective definition and its
 * class definition. They find or create the group for the field's label, build the editor, and
 * insert the node into that group's list, ordered by definition.index. Each new node is also
 * appended to the control's shared nodes list. Both overloads read the shared groups dictionary
 * and can change it, so calls for the same groups must not overlap.
 */
namespace TeltaZo
{
	using BaseLibNet2020;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Reflection;

	public partial class AutoFieldsControl : DevExpress.XtraEditors.PanelControl, ISupportInitialize
	{
		/// <summary>
		/// Turns a radio definition into a CheckEdit node. Each early exit returns a value read
		/// from ActivityResolver, so a skipped field leaves groups, nodes and the caller's
		/// dictionary unchanged.
		/// </summary>
		private bool AddField(
		  Stack<ClassDefinitionAttribute> classStack,
		  Dictionary<string, StreamHelper> groups,
		  RadioDefinitionAttribute definition,
		  string name,
		  bool newLine,
		  int separatorSize,
		  MemberInfo member,
		  object target)
		{
			// When acceptedKeys is non-empty it acts as an allow-list: names not in it are skipped.
			if (acceptedKeys.Count > ActivityResolver.GetInt32(4776) && !ControlSite.SortBookmark(acceptedKeys, name))
			{
				return ActivityResolver.GetInt32(4780) != 0;
			}

			// Names in rejectedKeys are always skipped, even if acceptedKeys lists them.
			if (ControlSite.SortBookmark(rejectedKeys, name))
			{
				return ActivityResolver.GetInt32(4784) != 0;
			}

			// When a record instance is given, members that fieldDefinitions does not know are skipped.
			if (!BookmarkService.SortBookmark(fieldDefinitions, name) && target != null)
			{
				return ActivityResolver.GetInt32(4788) != 0;
			}

			// An entry in fieldDefinitions replaces the definition passed in, but only when that
			// entry is also a RadioDefinitionAttribute. An entry of any other type is ignored, and
			// the caller's definition stays in use.
			if (BaseLibNet2020.ComponentConverter.SortBookmark(fieldDefinitions, name) is RadioDefinitionAttribute
			  src)
			{
				definition = src;
			}

			// The class definition on top of classStack is used when there is one;
			// defaultClassDefinition covers an empty stack. The visibility check runs only after
			// this, so a hidden field is still resolved against the stack before it is dropped.
			ClassDefinitionAttribute classDefinition = SirioUti.PeekSecure(classStack) ?? defaultClassDefinition;
			if (!definition.visible)
			{
				return ActivityResolver.GetInt32(4792) != 0;
			}

			// The label falls back from the field's definition to the class definition. Fields
			// with no label at either level all share one unlabeled group.
			string groupLabel = definition.groupLabel ?? classDefinition.groupLabel ?? string.Empty;
			StreamHelper group;
			if (DiskLoader.SortBookmark(groups, groupLabel))
			{
				group = PackageProvider.SortBookmark(groups, groupLabel);
			}
			else
			{
				// The first field to use a label creates its group. The group takes the class
				// definition and size of that first field; later fields with the same label reuse
				// it unchanged.
				group = new StreamHelper();
				group.definition = classDefinition;
				// A label accepted by ToolboxList.SortBookmark gets a fixed order value from
				// ActivityResolver. Any other label takes the groupIndex of the field that created
				// the group.
				group.order =
				  ToolboxList.SortBookmark(groupLabel) ? ActivityResolver.GetInt32(4796) : definition.groupIndex;
				group.name = NodeSettings.Delocalize(groupLabel, ActivityResolver.GetInt32(4800) !=
																0, ActivityResolver.GetInt32(4804) !=
																   0, this.messagePrefix);
				group.category = classDefinition.size;
				groups[groupLabel] = group;
			}

			// newLine and separatorSize are taken from the caller's pending state and can only be
			// raised here. They are stored on the node and then reset, so they apply to this one
			// field only.
			if (DomainQueue.SortBookmark(definition))
			{
				newLine = ActivityResolver.GetInt32(4808) != 0;
			}

			// Only a separatorSize above the threshold from ActivityResolver replaces the incoming
			// value. Smaller or equal values keep what the caller passed.
			if (definition.separatorSize > ActivityResolver.GetInt32(4812))
			{
				separatorSize = definition.separatorSize;
			}

			Node node = new Node(this);
			node.target = target;
			node.member = member;
			node.definition =
			  definition;
			node.name = name;
			// The editor starts with an empty caption and carries the node, so event handlers can
			// reach the node from the editor. The tooltip is localized with messagePrefix, like
			// every other visible text here.
			CheckEdit checkEdit = OptionsStream.SortBookmark();
			ContextStack.SortBookmark(checkEdit, string.Empty);
			PcitureList.SortBookmark(checkEdit, node);
			SymbolQueue.SortBookmark(checkEdit, NodeSettings.Delocalize(definition.tooltip,
						 ActivityResolver.GetInt32(4816) !=
						 0, ActivityResolver.GetInt32(4820) !=
							0, messagePrefix));
			// The check style is fixed, and groupIndex is handed to the editor as well. The same
			// number therefore also serves to order a newly created group.
			GroupContext.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
							(CheckStyles)ActivityResolver.GetInt32(4824));
			ContextToken.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
										definition.groupIndex);

			if (definition.nativeLabel)
			{
				// With nativeLabel set, the caption is drawn by the CheckEdit itself, and only
				// when ToolboxList.SortBookmark rejects the label. Otherwise the editor keeps its
				// empty caption, and no separate label is built either.
				if (!ToolboxList.SortBookmark(definition.label))
				{
					LineSite.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
									(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4828));
					ControlConverter.SortBookmark(checkEdit,
										(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4832));
					ContextStack.SortBookmark(checkEdit,
							NodeSettings.Delocalize(definition.label, ActivityResolver.GetInt32(4836)
					  != 0, ActivityResolver.GetInt32(4840) != 0, messagePrefix));
					ClientOptions.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
				   (DevExpress.Utils.HorzAlignment)(!definition.textOnTheRight ? ActivityResolver.GetInt32(4848) : ActivityResolver.GetInt32(4844)));
					// Three cases map definition.alignment: zero, the value from ActivityResolver
					// at 4852, and every other value. Each case selects its own fixed horizontal
					// alignment.
					OutlineLayout.SortBookmark(BuilderInfo.SortBookmark(DialogToken.SortBookmark(ConnectionHelper.SortBookmark(checkEdit))),
						(DevExpress.Utils.HorzAlignment)((int)definition.alignment == 0 ? ActivityResolver.GetInt32(4864) : (int)definition.alignment == ActivityResolver.GetInt32(4852) ? ActivityResolver.GetInt32(4860)
			  : ActivityResolver.GetInt32(4856)));
				}
			}

			ControlConverter.SortBookmark(checkEdit,
											(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4868));
			LineSet.SetEnabled(checkEdit, definition.enabled);
			View.SortBookmark(checkEdit, editor_Validated);
			WindowSettings.SortBookmark(checkEdit, editor_GotFocus);
			ServerHelper.SortBookmark(checkEdit, editor_KeyDown);
			node.editor = checkEdit;
			node.index = definition.index;
			// A native label occupies no separate label column, so labelSize becomes a fixed value
			// instead of the definition's size.
			node.labelSize = definition.nativeLabel ?
									ActivityResolver.GetInt32(4872) : definition.labelSize;
			node.editSize = definition.editSize;
			node.newLine = newLine;
			node.separatorSize = separatorSize;
			node.leftOffsetSize = definition.leftOffsetSize;
			newLine = ActivityResolver.GetInt32(4876) !=
					   0;
			separatorSize = ActivityResolver.GetInt32(4880);
			// A separate label control from GetLabel exists only when the CheckEdit does not draw
			// its own caption.
			if (!definition.nativeLabel)
			{
				node.control = GetLabel(definition);
			}

			int num = ActivityResolver.GetInt32(4884);
			// The walk stops at the first node whose index is larger than definition.index. If no
			// such node exists, num ends at the list's count and the node goes at the end. Nodes
			// with an equal index therefore stay ahead of the new one.
			for (num = ActivityResolver.GetInt32(4888); num < BelleLio.SortBookmark(group.
			  nodes); num += ActivityResolver.GetInt32(4892))
			{
				int nodeIndex = FileDesigner.SortBookmark(group.nodes, num).index;
				if (definition.index < nodeIndex)
				{
					break;
				}
			}

			// The value is loaded into the editor before the node is registered, so the node is
			// already filled when it appears in either list.
			node.LoadValue(this.scales,
					   ActivityResolver.GetInt32(4896) != 0);
			// The node goes into the control-wide list in call order, but into its group at the
			// position found above.
			AddinSite.SortBookmark(this.nodes, node);
			MenuItemConverter.SortBookmark(group.nodes, num, node);
			return ActivityResolver.GetInt32(4900) !=
				   0;
		}

		/// <summary>
		/// Turns a select definition into an ImageComboBoxEdit or a ComboBoxEdit node. It filters
		/// names, resolves the class and builds groups the same way as the radio overload.
		/// </summary>
		private bool AddField(
		Stack<ClassDefinitionAttribute> classStack,
		Dictionary<string, StreamHelper> groups,
		SelectDefinitionAttribute definition,
		string name,
		bool newLine,
		int separatorSize,
		MemberInfo member,
		object target)
		{
			if (acceptedKeys.Count > ActivityResolver.GetInt32(4904) && !ControlSite.SortBookmark(acceptedKeys, name))
			{
				return ActivityResolver.GetInt32(4908) != 0;
			}

			if (ControlSite.SortBookmark(rejectedKeys, name))
			{
				return ActivityResolver.GetInt32(4912) != 0;
			}

			if (!BookmarkService.SortBookmark(fieldDefinitions, name) && target != null)
			{
				return ActivityResolver.GetInt32(4916) != 0;
			}

			// The stored definition wins, but it is merged first. It takes the caller's selectName
			// when its own fails the ToolboxList check, and editEnable is switched on when the
			// caller's definition has it. These merged values are written into src itself.
			if (BaseLibNet2020.ComponentConverter.SortBookmark(fieldDefinitions, name) is SelectDefinitionAttribute
			  src)
			{
				if (ToolboxList.SortBookmark(src.selectName))
				{
					src.selectName = definition.selectName;
				}

				if (definition.editEnable)
				{
					src.editEnable = definition.editEnable;
				}

				definition = src;
			}

			ClassDefinitionAttribute classDefinition = SirioUti.PeekSecure(classStack) ?? defaultClassDefinition;
			if (!definition.visible)
			{
				return ActivityResolver.GetInt32(4920) != 0;
			}

			string groupLabel = definition.groupLabel ?? classDefinition.groupLabel ?? string.Empty;
			StreamHelper group;
			if (DiskLoader.SortBookmark(groups, groupLabel))
			{
				group = PackageProvider.SortBookmark(groups, groupLabel);
			}
			else
			{
				group = new StreamHelper();
				group.definition = classDefinition;
				group.order =
				  ToolboxList.SortBookmark(groupLabel) ? ActivityResolver.GetInt32(4924) : definition.groupIndex;
				group.name = NodeSettings.Delocalize(groupLabel, ActivityResolver.GetInt32(4928) !=
																0, ActivityResolver.GetInt32(4932) !=
																   0, this.messagePrefix);
				group.category = classDefinition.size;
				groups[groupLabel] = group;
			}

			if (DomainQueue.SortBookmark(definition))
			{
				newLine = ActivityResolver.GetInt32(4936) != 0;
			}

			if (definition.separatorSize > ActivityResolver.GetInt32(4940))
			{
				separatorSize = definition.separatorSize;
			}

			// Layout values are copied onto the node before the editor exists, because the label
			// below is built from the same node.
			Node node = new Node(this);
			node.target = target;
			node.member = member;
			node.definition =
			  definition;
			node.name = name;
			node.index = definition.index;
			node.labelSize = definition.labelSize;
			node.editSize = definition.editSize;
			node.newLine = newLine;
			node.separatorSize = separatorSize;
			node.leftOffsetSize = definition.leftOffsetSize;
			newLine = ActivityResolver.GetInt32(4944) != 0;
			separatorSize = ActivityResolver.GetInt32(4948);
			node.control = GetLabel(definition);
			ComboBoxEdit editor;
			// Without editEnable the field is an ImageComboBoxEdit, whose items carry values. With
			// editEnable it is a plain ComboBoxEdit. Both set the tooltip, enabled state, readOnly
			// and the null-value text from emptyString.
			if (!definition.editEnable)
			{
				ImageComboBoxEdit imageComboBoxEdit = StreamInvoker.SortBookmark();
				SymbolQueue.SortBookmark(imageComboBoxEdit, NodeSettings.Delocalize(definition.
						 tooltip, ActivityResolver.GetInt32(4952) !=
						 0, ActivityResolver.GetInt32(4956) !=
							0, messagePrefix));
				ControlConverter.SortBookmark(imageComboBoxEdit,
												(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4960));
				LineSet.SetEnabled(imageComboBoxEdit, definition.enabled);
				GroupSite.SortBookmark(ConditionToken.ClosePlugin(
											  imageComboBoxEdit), definition.readOnly);
				LineSet.SetEnabled(imageComboBoxEdit, definition.enabled);
				Addin.SortBookmark(ConditionToken.ClosePlugin(
									 imageComboBoxEdit), (DevExpress.Utils.DefaultBoolean)(ToolboxList.SortBookmark(definition.emptyString) ?
								   ActivityResolver.GetInt32(4968) : ActivityResolver.GetInt32(4964)));
				WindowQueue.SortBookmark(ConditionToken.ClosePlugin(imageComboBoxEdit), NodeSettings.Delocalize(definition.emptyString, ActivityResolver.GetInt32(4972)
			  != 0, ActivityResolver.GetInt32(4976) != 0, messagePrefix));
				// The drop-down behavior and the text edit style are set to fixed values, so the
				// user can only pick, not type.
				if (!definition.editEnable)
				{
					GroupProvider.SortBookmark(ConditionToken.ClosePlugin(
										  imageComboBoxEdit), (ShowDropDown)ActivityResolver.GetInt32(4980));
					ProcessFactory.SortBookmark(ConditionToken.ClosePlugin(
											  imageComboBoxEdit), (TextEditStyles)ActivityResolver.GetInt32(4984));
				}

				// Selects use combo_KeyDown instead of editor_KeyDown and attach no GotFocus
				// handler, unlike the CheckEdit in the radio overload.
				ServerHelper.SortBookmark(imageComboBoxEdit, combo_KeyDown);
				View.SortBookmark(imageComboBoxEdit, editor_Validated);
				PcitureList.SortBookmark(imageComboBoxEdit, node);
				node.editor = imageComboBoxEdit;
				editor = imageComboBoxEdit;
			}
			else
			{
				ComboBoxEdit comboBoxEdit = PcitureQueue.SortBookmark();
				SymbolQueue.SortBookmark(comboBoxEdit, NodeSettings.Delocalize(definition.tooltip, ActivityResolver.GetInt32(4988) !=
																0, ActivityResolver.GetInt32(4992) !=
																   0, this.messagePrefix));
				ControlConverter.SortBookmark(comboBoxEdit,
												(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4996));
				LineSet.SetEnabled(comboBoxEdit, definition.enabled);
				GroupSite.SortBookmark(ActivityTable.SortBookmark(comboBoxEdit),
								 definition.readOnly);
				LineSet.SetEnabled(comboBoxEdit, definition.enabled);
				Addin.SortBookmark(ActivityTable.SortBookmark(comboBoxEdit),
								 (DevExpress.Utils.DefaultBoolean)(ToolboxList.SortBookmark(definition.emptyString) ?
								 ActivityResolver.GetInt32(5004) : ActivityResolver.GetInt32(5000)));
				WindowQueue.SortBookmark(ActivityTable.SortBookmark(comboBoxEdit),
					NodeSettings.Delocalize(definition.emptyString, ActivityResolver.GetInt32(5008) != 0, ActivityResolver.GetInt32(5012) != 0, messagePrefix));
				ServerHelper.SortBookmark(comboBoxEdit, combo_KeyDown);
				View.SortBookmark(comboBoxEdit, editor_Validated);
				PcitureList.SortBookmark(comboBoxEdit, node);
				node.editor = comboBoxEdit;
				editor = comboBoxEdit;
			}

			// populateSelectHandler is preferred over defaultPopulateSelectHandler. Without either handler, no choices, value or empty item are
			// loaded at all.
			OnPopulateSelectEvent onPopulateSelectEvent = populateSelectHandler ?? defaultPopulateSelectHandler;
			if (onPopulateSelectEvent != null)
			{
				// Choices and value are loaded only when member is set: it differs from
				// AssemblyManager.nextColor, which stays null.
				if (ImageSite.SortBookmark(member, AssemblyManager.nextColor))
				{
					// The handler gets the selectName and the editor's properties, and fills the
					// choices itself. A name that fails the ToolboxList check skips this call.
					if (!ToolboxList.SortBookmark(definition.selectName))
					{
						OnPopulateSelectArgs onPopulateSelectArgs = TextFileInvoker.SortBookmark();
						onPopulateSelectArgs.name = definition.selectName;
						onPopulateSelectArgs.select = ActivityTable.SortBookmark(editor);
						DomainLoader.SortBookmark(onPopulateSelectEvent, this, onPopulateSelectArgs);
					}

					// When the handler left no items and the member's type passes
					// AssistantEditor.SortBookmark, the list is rebuilt from that type. Each
					// enumerated value becomes one ImageComboBoxItem, with a caption from
					// SolutionTable and the value itself.
					if (OptionsEventArgs.SortBookmark(
					  OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(editor))) ==
						0 && AssistantEditor.SortBookmark(PackageSet.
						SortBookmark(member)))
					{
						XmlFileEditor.SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(editor)));
						IEnumerator enumerator = DialogManager.SortBookmark(PcitureOptions.SortBookmark(
						  PackageSet.SortBookmark(member)));
						try
						{
							while (ControlAttribute.SortBookmark(enumerator))
							{
								Enum value = DatabaseCollection.SortBookmark(AssemblySettings.SortBookmark(enumerator));
								ImageComboBoxItem comboBoxItem = ComponentScope.SortBookmark();
								DatabaseTree.SortBookmark(comboBoxItem,
										SolutionTable.SortBookmark(value));
								MenuFactory.SortBookmark(comboBoxItem, value);
								PageDesigner.SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(editor)), comboBoxItem);
							}
						}
						finally
						{
							// The enumerator is disposed only if it implements IDisposable, the
							// same cleanup a foreach loop performs.
							IDisposable disposable = AspectAttribute.SortBookmark(enumerator);
							if (disposable != null)
							{
								MenuQueue.SortBookmark(disposable);
							}
						}
					}

					// A null member value leaves the editor's value untouched. Only a non-null
					// value is converted and assigned.
					if (NetworkInvoker.SortBookmark(member, target) != null)
					{
						// The value is written into the editor while updating is set to a fixed value.
						// The previous updating value is restored in finally, so a failing conversion or
						// assignment cannot leave the flag changed.
						bool wasUpdating = updating;
						updating = ActivityResolver.GetInt32(5016) != 0;
						try
						{
							// Members whose type passes the AssistantEditor check have their value
							// converted through ActivatorSerializer. Every other value goes
							// through ActionType.
							if (AssistantEditor.SortBookmark(PackageSet.SortBookmark(member)))
							{
								PaneInfo.SortBookmark(editor, ActivatorSerializer.SortBookmark(
								  DatabaseCollection.SortBookmark(NetworkInvoker.SortBookmark(
								  member, target)), ActivityResolver.GetInt32(5020) != 0));
							}
							else
							{
								PaneInfo.SortBookmark(editor, ActionType.SortBookmark(
								  NetworkInvoker.SortBookmark(member, target)));
							}
						}
						finally
						{
							updating = wasUpdating;
						}
					}

					// Unlike the radio overload, LoadValue runs only when a populate handler
					// exists and member is set. Otherwise the editor is left without a loaded
					// value.
					node.LoadValue(this.scales, ActivityResolver.GetInt32(5024) != 0);
					// The empty choice is added after the value is loaded, at a fixed position,
					// with DBNull.Value as its value. It is never counted in the empty-list check
					// above.
					if (!ToolboxList.SortBookmark(definition.emptyString))
					{
						ImageComboBoxItem imageComboBoxItem =
						  ComponentScope.SortBookmark();
						DatabaseTree.SortBookmark(imageComboBoxItem, NodeSettings.Delocalize(definition.
						  emptyString, ActivityResolver.GetInt32(5028) != 0, ActivityResolver.GetInt32(5032) != 0, messagePrefix));
						MenuFactory.SortBookmark(imageComboBoxItem, DBNull.Value);
						TextFileScope.
						  SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(editor)), ActivityResolver.
						  GetInt32(5036), imageComboBoxItem);
					}
				}
			}

			int num = ActivityResolver.GetInt32(5040);

			num = ActivityResolver.GetInt32(5044);
			// Finds the insertion point the same way as the radio overload: the first node with a
			// larger index. Equal indices keep their existing order.
			while (num < BelleLio.SortBookmark(group.nodes))
			{
				int nodeIndex = FileDesigner.SortBookmark(group.nodes, num).index;
				if (definition.index < nodeIndex)
				{
					break;
				}

				num += ActivityResolver.GetInt32(5048);
			}

			// A pick-only select that still has no items after population gets a fixed enabled
			// state. Its label gets one as well when there is one. An editable combo is left as
			// configured.
			if (editor != null && OptionsEventArgs.SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.
			  SortBookmark(editor))) ==
				0 && !definition.editEnable)
			{
				LineSet.SetEnabled(editor,
								  ActivityResolver.GetInt32(5052) != 0);
				if (node.control != null)
				{
					LineSet.SetEnabled(node.control,
									  ActivityResolver.GetInt32(5056) != 0);
				}
			}

			// Registration happens after all population steps, so handlers triggered by assigning
			// the value do not see this node in either list yet.
			AddinSite.SortBookmark(this.nodes, node);
			MenuItemConverter.SortBookmark(group.nodes, num,
									   node);
			return ActivityResolver.GetInt32(5060) !=
				   0;
		}
	}
}
