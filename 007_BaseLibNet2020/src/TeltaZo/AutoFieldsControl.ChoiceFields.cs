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
		/// Adds a check box for one member to its group and to the control's node list. The result
		/// tells whether a node was added: every early exit returns a fixed constant.
		/// </summary>
		private bool AddField(
		  Stack<ClassDefinitionAttribute> nextColor,
		  Dictionary<string, StreamHelper> currentCategory,
		  RadioDefinitionAttribute childFont,
		  string messageMap,
		  bool idHeader,
		  int timerLength,
		  MemberInfo optionsLength,
		  object childNames)
		{
			// When acceptedKeys is non-empty it acts as an allow-list: names not in it are skipped.
			if (acceptedKeys.Count > ActivityResolver.GetInt32(4776) && !ControlSite.SortBookmark(acceptedKeys, messageMap))
			{
				return ActivityResolver.GetInt32(4780) != 0;
			}

			// Names in rejectedKeys are always skipped, even if acceptedKeys lists them.
			if (ControlSite.SortBookmark(rejectedKeys, messageMap))
			{
				return ActivityResolver.GetInt32(4784) != 0;
			}

			// When a record instance is given, members that fieldDefinitions does not know are skipped.
			if (!BookmarkService.SortBookmark(fieldDefinitions, messageMap) && childNames != null)
			{
				return ActivityResolver.GetInt32(4788) != 0;
			}

			// A registered attribute for this member fully replaces the declared one.
			if (BaseLibNet2020.ComponentConverter.SortBookmark(fieldDefinitions, messageMap) is RadioDefinitionAttribute
			  src)
			{
				childFont = src;
			}

			// Uses the innermost class attribute on the stack, or the control-wide default when
			// the stack yields none.
			ClassDefinitionAttribute c = SirioUti.PeekSecure(nextColor) ?? defaultClassDefinition;
			// Invisible fields create no group, because this check runs before the group lookup.
			if (!childFont.visible)
			{
				return ActivityResolver.GetInt32(4792) != 0;
			}

			// The field's own group label wins, then the class label. Null falls back to the empty
			// string, which is the key for the ungrouped bucket.
			string str = childFont.groupLabel ?? c.groupLabel ?? string.Empty;
			StreamHelper idction2;
			// A group is created only on the first field that names it. Its order value, caption
			// and size come from that first field and class attribute, and later fields reuse them
			// unchanged.
			if (DiskLoader.SortBookmark(currentCategory, str))
			{
				idction2 = PackageProvider.SortBookmark(currentCategory, str);
			}
			else
			{
				idction2 = new StreamHelper();
				idction2.definition = c;
				idction2.order =
				  ToolboxList.SortBookmark(str) ? ActivityResolver.GetInt32(4796) : childFont.groupIndex;
				idction2.name = NodeSettings.SortBookmark(str, ActivityResolver.GetInt32(4800) !=
																0, ActivityResolver.GetInt32(4804) !=
																   0, this.messagePrefix);
				idction2.category = c.size;
				currentCategory[str] = idction2;
			}

			// idHeader and timerLength are taken from the caller's pending state and can only be
			// raised here. They are stored on the node and then reset, so they apply to this one
			// field only.
			if (DomainQueue.SortBookmark(childFont))
			{
				idHeader = ActivityResolver.GetInt32(4808) != 0;
			}

			// Only a separatorSize above the threshold overrides the pending spacing. Smaller
			// values keep the caller's value.
			if (childFont.separatorSize > ActivityResolver.GetInt32(4812))
			{
				timerLength = childFont.separatorSize;
			}

			Node node = new Node(this);
			node.target = childNames;
			node.member = optionsLength;
			node.definition =
			  childFont;
			node.name = messageMap;
			Node index = node;
			CheckEdit control = OptionsStream.SortBookmark();
			ContextStack.SortBookmark(control, string.Empty);
			PcitureList.SortBookmark(control, index);
			SymbolQueue.SortBookmark(control, NodeSettings.SortBookmark(childFont.tooltip,
						 ActivityResolver.GetInt32(4816) !=
						 0, ActivityResolver.GetInt32(4820) !=
							0, messagePrefix));
			CheckEdit checkEdit = control;
			GroupContext.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
							(CheckStyles)ActivityResolver.GetInt32(4824));
			ContextToken.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
										childFont.groupIndex);

			// A native label puts the caption inside the check box itself. The alignment selects
			// between three fixed values, with 0 as its own case.
			if (childFont.nativeLabel)
			{
				if (!ToolboxList.SortBookmark(childFont.label))
				{
					LineSite.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
									(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4828));
					ControlConverter.SortBookmark(checkEdit,
										(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4832));
					ContextStack.SortBookmark(checkEdit,
							NodeSettings.SortBookmark(childFont.label, ActivityResolver.GetInt32(4836)
					  != 0, ActivityResolver.GetInt32(4840) != 0, messagePrefix));
					ClientOptions.SortBookmark(ConnectionHelper.SortBookmark(checkEdit),
				   (DevExpress.Utils.HorzAlignment)(!childFont.textOnTheRight ? ActivityResolver.GetInt32(4848) : ActivityResolver.GetInt32(4844)));
					OutlineLayout.SortBookmark(BuilderInfo.SortBookmark(DialogToken.SortBookmark(ConnectionHelper.SortBookmark(checkEdit))),
						(DevExpress.Utils.HorzAlignment)((int)childFont.alignment == 0 ? ActivityResolver.GetInt32(4864) : (int)childFont.alignment == ActivityResolver.GetInt32(4852) ? ActivityResolver.GetInt32(4860)
			  : ActivityResolver.GetInt32(4856)));
				}
			}

			ControlConverter.SortBookmark(checkEdit,
											(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4868));
			LineSet.ClosePlugin(checkEdit, childFont.enabled);
			View.SortBookmark(checkEdit, editor_Validated);
			WindowSettings.SortBookmark(checkEdit, editor_GotFocus);
			ServerHelper.SortBookmark(checkEdit, editor_KeyDown);
			index.editor = checkEdit;
			index.index = childFont.index;
			// A native-label field reserves a fixed label width, because no separate label control
			// is built for it.
			index.labelSize = childFont.nativeLabel ?
									ActivityResolver.GetInt32(4872) : childFont.labelSize;
			index.editSize = childFont.editSize;
			index.newLine = idHeader;
			index.separatorSize = timerLength;
			index.leftOffsetSize = childFont.leftOffsetSize;
			idHeader = ActivityResolver.GetInt32(4876) !=
					   0;
			timerLength = ActivityResolver.GetInt32(4880);
			// A separate label control is created only when the caption is not drawn by the check
			// box.
			if (!childFont.nativeLabel)
			{
				index.control = GetLabel((DataDefinitionAttribute)childFont);
			}

			int num = ActivityResolver.GetInt32(4884);
			// Find the insertion point in the group's list: stop at the first entry whose index is
			// greater than this field's, so equal indexes keep their order of arrival. If no entry
			// is greater, num ends at the list count and the field is appended.
			for (num = ActivityResolver.GetInt32(4888); num < BelleLio.SortBookmark(idction2.
			  nodes); num += ActivityResolver.GetInt32(4892))
			{
				int index2 = FileDesigner.SortBookmark(idction2.nodes, num).index;
				if (childFont.index < index2)
				{
					break;
				}
			}

			index.LoadValue(this.scales,
					   ActivityResolver.GetInt32(4896) != 0);
			AddinSite.SortBookmark(this.nodes, index);
			MenuItemConverter.SortBookmark(idction2.nodes, num, index);
			return ActivityResolver.GetInt32(4900) !=
				   0;
		}

		/// <summary>
		/// Adds a drop-down for one member. It uses a fixed-list image combo when editing is
		/// disabled and a free-text combo otherwise, then fills choices and the current value.
		/// </summary>
		private bool AddField(
		Stack<ClassDefinitionAttribute> nextColor,
		Dictionary<string, StreamHelper> currentCategory,
		SelectDefinitionAttribute childFont,
		string messageMap,
		bool idHeader,
		int timerLength,
		MemberInfo optionsLength,
		object childNames)
		{
			if (acceptedKeys.Count > ActivityResolver.GetInt32(4904) && !ControlSite.SortBookmark(acceptedKeys, messageMap))
			{
				return ActivityResolver.GetInt32(4908) != 0;
			}

			if (ControlSite.SortBookmark(rejectedKeys, messageMap))
			{
				return ActivityResolver.GetInt32(4912) != 0;
			}

			if (!BookmarkService.SortBookmark(fieldDefinitions, messageMap) && childNames != null)
			{
				return ActivityResolver.GetInt32(4916) != 0;
			}

			// A registered attribute for this member replaces the declared one. It inherits the
			// declared selectName only when its own is empty, and it takes editEnable only when
			// the declared one enables editing, so an override never turns editing off.
			if (BaseLibNet2020.ComponentConverter.SortBookmark(fieldDefinitions, messageMap) is SelectDefinitionAttribute
			  src)
			{
				if (ToolboxList.SortBookmark(src.selectName))
				{
					src.selectName = childFont.selectName;
				}

				if (childFont.editEnable)
				{
					src.editEnable = childFont.editEnable;
				}

				childFont = src;
			}

			ClassDefinitionAttribute c = SirioUti.PeekSecure(nextColor) ?? defaultClassDefinition;
			if (!childFont.visible)
			{
				return ActivityResolver.GetInt32(4920) != 0;
			}

			string str = childFont.groupLabel ?? c.groupLabel ?? string.Empty;
			StreamHelper idction2;
			if (DiskLoader.SortBookmark(currentCategory, str))
			{
				idction2 = PackageProvider.SortBookmark(currentCategory, str);
			}
			else
			{
				idction2 = new StreamHelper();
				idction2.definition = c;
				idction2.order =
				  ToolboxList.SortBookmark(str) ? ActivityResolver.GetInt32(4924) : childFont.groupIndex;
				idction2.name = NodeSettings.SortBookmark(str, ActivityResolver.GetInt32(4928) !=
																0, ActivityResolver.GetInt32(4932) !=
																   0, this.messagePrefix);
				idction2.category = c.size;
				currentCategory[str] = idction2;
			}

			if (DomainQueue.SortBookmark(childFont))
			{
				idHeader = ActivityResolver.GetInt32(4936) != 0;
			}

			if (childFont.separatorSize > ActivityResolver.GetInt32(4940))
			{
				timerLength = childFont.separatorSize;
			}

			// Layout values are copied onto the node before the editor exists, because the label
			// at 255 is built from the same node.
			Node node = new Node(this);
			node.target = childNames;
			node.member = optionsLength;
			node.definition =
			  childFont;
			node.name = messageMap;
			node.index = childFont.index;
			node.labelSize = childFont.labelSize;
			node.editSize = childFont.editSize;
			node.newLine = idHeader;
			node.separatorSize = timerLength;
			node.leftOffsetSize = childFont.leftOffsetSize;
			Node index = node;
			idHeader = ActivityResolver.GetInt32(4944) != 0;
			timerLength = ActivityResolver.GetInt32(4948);
			index.control = GetLabel((DataDefinitionAttribute)childFont);
			ComboBoxEdit checkEdit2;
			if (!childFont.editEnable)
			{
				ImageComboBoxEdit control = StreamInvoker.SortBookmark();
				SymbolQueue.SortBookmark(control, NodeSettings.SortBookmark(childFont.
						 tooltip, ActivityResolver.GetInt32(4952) !=
						 0, ActivityResolver.GetInt32(4956) !=
							0, messagePrefix));
				ControlConverter.SortBookmark(control,
												(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4960));
				LineSet.ClosePlugin(control, childFont.enabled);
				ImageComboBoxEdit imageComboBoxEdit = control;
				GroupSite.SortBookmark(ConditionToken.ClosePlugin(
											  imageComboBoxEdit), childFont.readOnly);
				LineSet.ClosePlugin(imageComboBoxEdit, childFont.enabled);
				Addin.SortBookmark(ConditionToken.ClosePlugin(
									 imageComboBoxEdit), (DevExpress.Utils.DefaultBoolean)(ToolboxList.SortBookmark(childFont.emptyString) ?
								   ActivityResolver.GetInt32(4968) : ActivityResolver.GetInt32(4964)));
				WindowQueue.SortBookmark(ConditionToken.ClosePlugin(imageComboBoxEdit), NodeSettings.SortBookmark(childFont.emptyString, ActivityResolver.GetInt32(4972)
			  != 0, ActivityResolver.GetInt32(4976) != 0, messagePrefix));
				// This repeats the outer condition, so inside this branch it is always true: the
				// list is always fixed and never accepts typed text.
				if (!childFont.editEnable)
				{
					GroupProvider.SortBookmark(ConditionToken.ClosePlugin(
										  imageComboBoxEdit), (ShowDropDown)ActivityResolver.GetInt32(4980));
					ProcessFactory.SortBookmark(ConditionToken.ClosePlugin(
											  imageComboBoxEdit), (TextEditStyles)ActivityResolver.GetInt32(4984));
				}

				ServerHelper.SortBookmark(imageComboBoxEdit, combo_KeyDown);
				View.SortBookmark(imageComboBoxEdit, editor_Validated);
				PcitureList.SortBookmark(imageComboBoxEdit, index);
				index.editor = imageComboBoxEdit;
				checkEdit2 = imageComboBoxEdit;
			}
			else
			{
				ComboBoxEdit control = PcitureQueue.SortBookmark();
				SymbolQueue.SortBookmark(control, NodeSettings.SortBookmark(childFont.tooltip, ActivityResolver.GetInt32(4988) !=
																0, ActivityResolver.GetInt32(4992) !=
																   0, this.messagePrefix));
				ControlConverter.SortBookmark(control,
												(DevExpress.Utils.DefaultBoolean)ActivityResolver.GetInt32(4996));
				LineSet.ClosePlugin(control, childFont.enabled);
				ComboBoxEdit comboBoxEdit = control;
				GroupSite.SortBookmark(ActivityTable.SortBookmark(comboBoxEdit),
								 childFont.readOnly);
				LineSet.ClosePlugin(comboBoxEdit, childFont.enabled);
				Addin.SortBookmark(ActivityTable.SortBookmark(comboBoxEdit),
								 (DevExpress.Utils.DefaultBoolean)(ToolboxList.SortBookmark(childFont.emptyString) ?
								 ActivityResolver.GetInt32(5004) : ActivityResolver.GetInt32(5000)));
				WindowQueue.SortBookmark(ActivityTable.SortBookmark(comboBoxEdit),
					NodeSettings.SortBookmark(childFont.emptyString, ActivityResolver.GetInt32(5008) != 0, ActivityResolver.GetInt32(5012) != 0, messagePrefix));
				ServerHelper.SortBookmark(comboBoxEdit, combo_KeyDown);
				View.SortBookmark(comboBoxEdit, editor_Validated);
				PcitureList.SortBookmark(comboBoxEdit, index);
				index.editor = comboBoxEdit;
				checkEdit2 = comboBoxEdit;
			}

			// populateSelectHandler is preferred over defaultPopulateSelectHandler. Without either handler, no choices, value or empty item are
			// loaded at all.
			OnPopulateSelectEvent onPopulateSelectEvent = populateSelectHandler ?? defaultPopulateSelectHandler;
			if (onPopulateSelectEvent != null)
			{
				// Choices and value are loaded only for members that match
				// AssemblyManager.nextColor.
				if (ImageSite.SortBookmark(optionsLength, AssemblyManager.nextColor))
				{
					// The population callback is raised only for a non-empty selectName, which it
					// receives as the list name.
					if (!ToolboxList.SortBookmark(childFont.selectName))
					{
						OnPopulateSelectArgs onPopulateSelectArgs = TextFileInvoker.SortBookmark();
						onPopulateSelectArgs.name = childFont.selectName;
						onPopulateSelectArgs.select = ActivityTable.SortBookmark(checkEdit2);
						DomainLoader.SortBookmark(onPopulateSelectEvent, this, onPopulateSelectArgs);
					}

					// Enum choices are generated only when the item list is still empty after the
					// callback, and only for enum-typed members. Choices supplied by the callback
					// are never mixed with enum values.
					if (OptionsEventArgs.SortBookmark(
					  OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(checkEdit2))) ==
						0 && AssistantEditor.SortBookmark(PackageSet.
						SortBookmark(optionsLength)))
					{
						XmlFileEditor.SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(checkEdit2)));
						// Each enum value becomes one item, with the value itself stored as the
						// item's value.
						IEnumerator enumerator = DialogManager.SortBookmark(PcitureOptions.SortBookmark(
						  PackageSet.SortBookmark(optionsLength)));
						try
						{
							while (ControlAttribute.SortBookmark(enumerator))
							{
								Enum value = DatabaseCollection.SortBookmark(AssemblySettings.SortBookmark(enumerator));
								ImageComboBoxItem comboBoxItem = ComponentScope.SortBookmark();
								DatabaseTree.SortBookmark(comboBoxItem,
										SolutionTable.SortBookmark(value));
								MenuFactory.SortBookmark(comboBoxItem, value);
								ImageComboBoxItem fidAllowed = comboBoxItem;
								int wt = PageDesigner.SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(checkEdit2)), fidAllowed);
							}
						}
						finally
						{
							// The enum enumerator is disposed only if it implements IDisposable,
							// and this happens even when adding an item throws.
							IDisposable disposable = AspectAttribute.SortBookmark(enumerator);
							if (disposable != null)
							{
								MenuQueue.SortBookmark(disposable);
							}
						}
					}

					if (NetworkInvoker.SortBookmark(optionsLength, childNames) != null)
					{
						// The value is written into the editor while updating is set to a fixed value.
						// The previous updating value is restored in finally, so a failing conversion or
						// assignment cannot leave the flag changed.
						bool dPosition = updating;
						updating = ActivityResolver.GetInt32(5016) != 0;
						try
						{
							// Enum members take the converted enum value. Other members pass their
							// raw value through ActionType.
							if (AssistantEditor.SortBookmark(PackageSet.SortBookmark(optionsLength)))
							{
								PaneInfo.SortBookmark(checkEdit2, ActivatorSerializer.SortBookmark(
								  DatabaseCollection.SortBookmark(NetworkInvoker.SortBookmark(
								  optionsLength, childNames)), ActivityResolver.GetInt32(5020) != 0));
							}
							else
							{
								PaneInfo.SortBookmark(checkEdit2, ActionType.SortBookmark(
								  NetworkInvoker.SortBookmark(optionsLength, childNames)));
							}
						}
						finally
						{
							updating = dPosition;
						}
					}

					index.LoadValue(this.scales, ActivityResolver.GetInt32(5024) != 0);
					// A non-empty emptyString adds an item whose value is DBNull.Value. It is
					// inserted at a fixed position after the other choices are loaded.
					if (!ToolboxList.SortBookmark(childFont.emptyString))
					{
						ImageComboBoxItem imageComboBoxItem =
						  ComponentScope.SortBookmark();
						DatabaseTree.SortBookmark(imageComboBoxItem, NodeSettings.SortBookmark(childFont.
						  emptyString, ActivityResolver.GetInt32(5028) != 0, ActivityResolver.GetInt32(5032) != 0, messagePrefix));
						MenuFactory.SortBookmark(imageComboBoxItem, DBNull.Value);
						ImageComboBoxItem comboBoxItem = imageComboBoxItem;
						TextFileScope.
						  SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.SortBookmark(checkEdit2)), ActivityResolver.
						  GetInt32(5036), comboBoxItem);
					}
				}
			}

			int num = ActivityResolver.GetInt32(5040);

			num = ActivityResolver.GetInt32(5044);
			// Same ordered-insert scan as for check boxes. Entries with an equal index stay in
			// arrival order, and a field with the highest index goes at the end.
			while (num < BelleLio.SortBookmark(idction2.nodes))
			{
				int index2 = FileDesigner.SortBookmark(idction2.nodes, num).index;
				if (childFont.index < index2)
				{
					break;
				}

				num += ActivityResolver.GetInt32(5048);
			}

			// A non-editable drop-down that ended up with no items is switched by a fixed flag,
			// and so is its label when one exists.
			if (checkEdit2 != null && OptionsEventArgs.SortBookmark(OutlineEventArgs.SortBookmark(ActivityTable.
			  SortBookmark(checkEdit2))) ==
				0 && !childFont.editEnable)
			{
				LineSet.ClosePlugin(checkEdit2,
								  ActivityResolver.GetInt32(5052) != 0);
				if (index.control != null)
				{
					LineSet.ClosePlugin(index.control,
									  ActivityResolver.GetInt32(5056) != 0);
				}
			}

			AddinSite.SortBookmark(this.nodes, index);
			MenuItemConverter.SortBookmark(idction2.nodes, num,
									   index);
			return ActivityResolver.GetInt32(5060) !=
				   0;
		}
	}
}
