/*
 * Saves and restores a form's window layout as a small XML string through two extension methods.
 * SaveView writes an outer element, an optional attribute from the form's base-form lookup, and an
 * inner element holding the window state plus four integer values. LoadView parses such a string,
 * finds the outer element and passes each recognised attribute of its child elements back to the
 * form. Both methods use the same element and attribute keys, so a key changed on one side must be
 * changed on the other.
 */
namespace TeltaZo.Forms
{
	using System.Windows.Forms;
	using System.Xml;
	using BaseLibNet2020;

	/// <summary>
	/// extend Form class
	/// </summary>
	public static class FormUti
	{
		/// <summary>
		/// loads xml DockingPanes options
		/// </summary>
		/// <param name="form"> form to load options for</param>
		/// <param name="xml"> xml DockingPanes options</param>
		public static void LoadView(this System.Windows.Forms.Form form, string xml)
		{
			// Two guard checks can end the load before any parsing, leaving the form unchanged.
			if(SolutionInvoker.SortBookmark())
			{
				return;
			}

			if(ToolboxList.SortBookmark(xml))
			{
				return;
			}

			var doc = MenuItemSet.SortBookmark();

			FunctionStream.SortBookmark(doc, xml);

			var dock = DeploymentList.SortBookmark(doc);

			// Starting from the node returned for the parsed document, this steps to the next node
			// while the current one has a name and the check against the outer element key holds;
			// running out of nodes leaves dock null, which ends the load below.
			while(dock != null && WindowAttribute.SortBookmark(dock) != null && EmulatorToken.SortBookmark(WindowAttribute.SortBookmark(dock), EmulatorFactory.GetString(8733)))
			{
				dock = SolutionEditor.SortBookmark(dock);
			}

			if(dock == null)
			{
				return;
			}

			// look for windows
			foreach(XmlNode node in PcitureAttribute.SortBookmark(dock))
			{
				// Only child nodes matching the inner element key that SaveView writes are read;
				// any other children are skipped.
				if(MenuItemProvider.SortBookmark(WindowAttribute.SortBookmark(node), EmulatorFactory.GetString(8742)))
				{
					foreach(XmlAttribute attribute in DeviceInvoker.SortBookmark(node))
					{
						string name = WindowAttribute.SortBookmark(attribute);

						switch(name)
						{
							// This is the only case without a try block, so a failure while
							// applying the window state leaves LoadView and skips the remaining
							// attributes.
							case { } when MenuItemProvider.SortBookmark(name, EmulatorFactory.GetString(8759)):
								{
									CommandQueue.SortBookmark(form, ControlInvoker.SortBookmark(SymbolDictionary.SortBookmark(Activity.SortBookmark(BitmapType.SortBookmark()), ProcessLayout.SortBookmark(attribute))));
									break;
								}
							case { } when MenuItemProvider.SortBookmark(name, EmulatorFactory.GetString(8784)):
								{
									// Each numeric value is applied on its own, and a failure is
									// swallowed so that one bad or unreadable value does not stop
									// the rest from loading.
									try
									{
										AssemblyList.SortBookmark(form, BookmarkHelper.SortBookmark(ProcessLayout.SortBookmark(attribute)));
									}
									catch
									{
									}

									break;
								}

							case { } when MenuItemProvider.SortBookmark(name, EmulatorFactory.GetString(8793)):
								{
									try
									{
										AssistantToken.SortBookmark(form, BookmarkHelper.SortBookmark(ProcessLayout.SortBookmark(attribute)));
									}
									catch
									{
									}

									break;
								}

							case { } when MenuItemProvider.SortBookmark(name, EmulatorFactory.GetString(8800)):
								{
									try
									{
										BaseLibNet2020.TreeNodeCollection.ClosePlugin(form, BookmarkHelper.SortBookmark(ProcessLayout.SortBookmark(attribute)));
									}
									catch
									{
									}

									break;
								}

							case { } when MenuItemProvider.SortBookmark(name, EmulatorFactory.GetString(8811)):
								{
									try
									{
										TreeNodeLayout.SortBookmark(form, BookmarkHelper.SortBookmark(ProcessLayout.SortBookmark(attribute)));
									}
									catch
									{
									}

									break;
								}
						}
					}
				}
			}
		}

		/// <summary>
		/// saves form to xml string
		/// </summary>
		/// <param name="form"> form</param>
		/// <returns> xml content</returns>
		public static string SaveView(this System.Windows.Forms.Form form)
		{
			if(SolutionInvoker.SortBookmark())
			{
				return null;
			}

			// A null form gives an empty string, while the guard above gives null, so callers can
			// tell the two cases apart.
			if(form == null)
			{
				return string.Empty;
			}

			var baseForm = DockingPaneLoader.SortBookmark(form);

			var builder = SolutionDesigner.SortBookmark();

			var settings = DiskHelper.SortBookmark();

			OptionsSettings.SortBookmark(settings, ActivityResolver.GetInt32(11040) != 0);

			LineCollection.SortBookmark(settings, EmulatorFactory.GetString(8824));

			DatabaseConverter.SortBookmark(settings, EmulatorFactory.GetString(1790));

			OptionsFactory.SortBookmark(settings, ActivityResolver.GetInt32(11044) != 0);

			var writer = SolutionResolver.SortBookmark(builder, settings);

			try
			{
				ConfigInvoker.SortBookmark(writer, EmulatorFactory.GetString(8733));

				int value;

				// The value is written as an attribute of the outer element only when a base form
				// was found.
				if(baseForm != null)
				{
					value = PaneSerializer.SortBookmark(baseForm);
					ProcessStack.SortBookmark(writer, EmulatorFactory.GetString(7462), AssemblyCollection.SortBookmark(ref value));
				}

				// The inner element is skipped only when a base form exists and the check on it
				// fails; the output then holds just the outer element.
				if(baseForm == null || AssemblyService.SortBookmark(baseForm))
				{
					ConfigInvoker.SortBookmark(writer, EmulatorFactory.GetString(8742));

					ProcessStack.SortBookmark(writer, EmulatorFactory.GetString(8759), TreeNodeSerializer.SortBookmark(form).ToString());

					if(TreeNodeSerializer.SortBookmark(form) == FormWindowState.Normal)
					{
						// never save as maximized / minimized
						value = ProcessSite.SortBookmark(form);
						ProcessStack.SortBookmark(writer, EmulatorFactory.GetString(8784), AssemblyCollection.SortBookmark(ref value));
						value = MenuStream.SortBookmark(form);
						ProcessStack.SortBookmark(writer, EmulatorFactory.GetString(8793), AssemblyCollection.SortBookmark(ref value));
						value = ConditionLayout.ClosePlugin(form);
						ProcessStack.SortBookmark(writer, EmulatorFactory.GetString(8800), AssemblyCollection.SortBookmark(ref value));
						value = ServerTree.SortBookmark(form);
						ProcessStack.SortBookmark(writer, EmulatorFactory.GetString(8811), AssemblyCollection.SortBookmark(ref value));
					}

					// The two calls on this type mirror the outer and inner ConfigInvoker calls,
					// one inside this branch and one after it.
					DockingPaneToken.SortBookmark(writer);
				}

				DockingPaneToken.SortBookmark(writer);
			}
			finally
			{
				// The writer is disposed even if writing throws, and the result is read from the
				// builder only after this.
				writer?.Dispose();
			}

			return ActionType.SortBookmark(builder);
		}
	}
}
