namespace BaseLibNet2020
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Customization;
	using DevExpress.XtraBars.Localization;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraLayout;
	using DevExpress.XtraLayout.Utils;

	/*
		localize bar editing control
	 */
	/// <summary>
	/// Localizes the bar customization strings.
	/// </summary>
	internal class PageEventArgs : BarLocalizer
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="PageEventArgs"/> class.
		/// </summary>
		public PageEventArgs()
		{
		}

		/// <summary>
		/// Creates the customization control.
		/// </summary>
		/// <returns> customization control</returns>
		protected override CustomizationControl CreateCustomizationControl() => new SelectionList();

		/// <summary>
		/// Gets the localized string.
		/// </summary>
		/// <param name="id"> id</param>
		/// <returns> string</returns>
		public override string GetLocalizedString(BarString id)
		{
			// Ids are taken relative to a base offset; ids with no case fall through to an empty
			// string.
			switch((int)id - ActivityResolver.SortBookmark(11052))
				{
				case 0:
				return EmulatorFactory.SortBookmark(8827);
				case 5:
				return EmulatorFactory.SortBookmark(8882);
				case 12:
				return EmulatorFactory.SortBookmark(8913);
				case 16:
				return EmulatorFactory.SortBookmark(8948);
				case 14:
				return EmulatorFactory.SortBookmark(8971);
				case 18:
				return EmulatorFactory.SortBookmark(8986);
				case 15:
				return EmulatorFactory.SortBookmark(9001);
				case 13:
				return EmulatorFactory.SortBookmark(9024);
				case 17:
				return EmulatorFactory.SortBookmark(9051);
				case 9:
				return EmulatorFactory.SortBookmark(9074);
				case 10:
				return EmulatorFactory.SortBookmark(9129);
				case 11:
				return EmulatorFactory.SortBookmark(9166);
				case 2:
				return EmulatorFactory.SortBookmark(9227);
				case 3:
				return EmulatorFactory.SortBookmark(9361);
				case 4:
				return EmulatorFactory.SortBookmark(9424);
				case 7:
				return EmulatorFactory.SortBookmark(9489);
				case 8:
				return EmulatorFactory.SortBookmark(9785);
			}

			return string.Empty;
		}
	}

	/*
		simulate Design Time window
	 */
	/// <summary>
	/// simulate DevExpress design UI
	/// </summary>
	internal class SelectionList : CustomizationControl
	{
		/// <summary>
		/// Holds designer components and is disposed together with the control when disposing is
		/// true.
		/// </summary>
		private IContainer components;

		#region consructors

		/// <summary>
		/// base contstructor
		/// </summary>
		public SelectionList() => InitializeComponent();

		#endregion

		#region protected methods

		/// <summary>
		/// release resources
		/// </summary>
		/// <param name="disposing"> true - dispose called</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on explicit disposal, not during finalization.
			if(disposing)
			{
				components?.Dispose();
			}

			// Base disposal runs in both cases so the control's own handles are released.
			base.Dispose(disposing);
		}

		#endregion

		#region private methods

		/// <summary>
		/// initialize panel
		/// </summary>
		private void InitializeComponent()
		{
			StoreLoader.SortBookmark(toolBarsList);
			StoreLoader.SortBookmark(lbCommands);
			StoreLoader.SortBookmark(lbCategories);
			StoreLoader.SortBookmark(ConnectionHelper.SortBookmark(cbOptionsShowFullMenus));
			StoreLoader.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showFullMenusAfterDelay));
			StoreLoader.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showTips));
			StoreLoader.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_ShowShortcutInTips));
			StoreLoader.SortBookmark(this.tabControl);

			StoreLoader.SortBookmark(DatabaseStack.ClosePlugin(tbNBDlgName));
			StoreLoader.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_largeIcons));
			StoreLoader.SortBookmark(ActivityTable.SortBookmark(cbOptions_MenuAnimation));

			// btClose
			DirectoryOptions.SortBookmark(this.btClose, new Point(ActivityResolver.SortBookmark(11056), ActivityResolver.SortBookmark(11060)));
			PartitionProvider.ClosePlugin(this.btClose, EmulatorFactory.SortBookmark(9842));

			ContextStack.SortBookmark(btClose, EmulatorFactory.SortBookmark(9857));
			// tpOptions
			PartitionProvider.ClosePlugin(this.tpOptions, EmulatorFactory.SortBookmark(9870));
			EditorSite.SortBookmark(this.tpOptions, new Size(ActivityResolver.SortBookmark(11064), ActivityResolver.SortBookmark(11068)));

			ContextStack.SortBookmark(tpOptions, EmulatorFactory.SortBookmark(9889));
			// tpCommands
			PartitionProvider.ClosePlugin(this.tpCommands, EmulatorFactory.SortBookmark(9906));
			EditorSite.SortBookmark(this.tpCommands, new Size(ActivityResolver.SortBookmark(11072), ActivityResolver.SortBookmark(11076)));

			ContextStack.SortBookmark(tpCommands, EmulatorFactory.SortBookmark(9927));
			// tpToolbars
			PartitionProvider.ClosePlugin(this.tpToolbars, EmulatorFactory.SortBookmark(9944));
			EditorSite.SortBookmark(this.tpToolbars, new Size(ActivityResolver.SortBookmark(11080), ActivityResolver.SortBookmark(11084)));

			ContextStack.SortBookmark(tpToolbars, EmulatorFactory.SortBookmark(9965));
			// toolBarsList
			PartitionProvider.ClosePlugin(this.toolBarsList, EmulatorFactory.SortBookmark(10010));

			// btNewBar
			PartitionProvider.ClosePlugin(this.btNewBar, EmulatorFactory.SortBookmark(10035));

			ContextStack.SortBookmark(btNewBar, EmulatorFactory.SortBookmark(10052));
			// btDeleteBar
			PartitionProvider.ClosePlugin(this.btDeleteBar, EmulatorFactory.SortBookmark(10071));

			ContextStack.SortBookmark(btDeleteBar, EmulatorFactory.SortBookmark(10094));
			// lbDescription
			PartitionProvider.ClosePlugin(this.lbDescription, EmulatorFactory.SortBookmark(10111));
			PaneScope.ClosePlugin(this.lbDescription, new Size(ActivityResolver.SortBookmark(11088), ActivityResolver.SortBookmark(11092)));

			// lbCommands
			EditorSettings.SortBookmark(PartitionConverter.SortBookmark(lbCommands), CommandFactory.SortBookmark());
			XmlFileOptions.SortBookmark(NodeSite.SortBookmark(PartitionConverter.SortBookmark(lbCommands)), ActivityResolver.SortBookmark(11096) != 0);

			PartitionProvider.ClosePlugin(this.lbCommands, EmulatorFactory.SortBookmark(10138));
			// lbCategories
			PartitionProvider.ClosePlugin(this.lbCategories, EmulatorFactory.SortBookmark(10159));

			// cbOptionsShowFullMenus
			PartitionProvider.ClosePlugin(this.cbOptionsShowFullMenus, EmulatorFactory.SortBookmark(10184));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptionsShowFullMenus), EmulatorFactory.SortBookmark(10229));
			// cbOptions_showFullMenusAfterDelay
			PartitionProvider.ClosePlugin(this.cbOptions_showFullMenusAfterDelay, EmulatorFactory.SortBookmark(10286));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showFullMenusAfterDelay), EmulatorFactory.SortBookmark(10353));
			PaneScope.ClosePlugin(this.cbOptions_showFullMenusAfterDelay, new Size(ActivityResolver.SortBookmark(11100), ActivityResolver.SortBookmark(11104)));

			// btOptions_Reset
			PartitionProvider.ClosePlugin(this.btOptions_Reset, EmulatorFactory.SortBookmark(10436));
			PaneScope.ClosePlugin(this.btOptions_Reset, new Size(ActivityResolver.SortBookmark(11108), ActivityResolver.SortBookmark(11112)));

			ContextStack.SortBookmark(btOptions_Reset, EmulatorFactory.SortBookmark(10467));

			// cbOptions_showTips
			PartitionProvider.ClosePlugin(this.cbOptions_showTips, EmulatorFactory.SortBookmark(10592));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showTips), EmulatorFactory.SortBookmark(10629));
			// cbOptions_ShowShortcutInTips
			PartitionProvider.ClosePlugin(this.cbOptions_ShowShortcutInTips, EmulatorFactory.SortBookmark(10684));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_ShowShortcutInTips), EmulatorFactory.SortBookmark(10741));
			PaneScope.ClosePlugin(cbOptions_ShowShortcutInTips, new Size(ActivityResolver.SortBookmark(11116), ActivityResolver.SortBookmark(11120)));

			// lbDescCaption
			PartitionProvider.ClosePlugin(this.lbDescCaption, EmulatorFactory.SortBookmark(10854));
			PaneScope.ClosePlugin(this.lbDescCaption, new Size(ActivityResolver.SortBookmark(11124), ActivityResolver.SortBookmark(11128)));

			ContextStack.SortBookmark(lbDescCaption, EmulatorFactory.SortBookmark(10881));
			// lbOptions_Other
			PartitionProvider.ClosePlugin(this.lbOptions_Other, EmulatorFactory.SortBookmark(10904));

			ContextStack.SortBookmark(lbOptions_Other, EmulatorFactory.SortBookmark(10935));
			// lbOptions_PCaption
			PartitionProvider.ClosePlugin(this.lbOptions_PCaption, EmulatorFactory.SortBookmark(10946));

			PaneScope.ClosePlugin(this.lbOptions_PCaption, new Size(ActivityResolver.SortBookmark(11132), ActivityResolver.SortBookmark(11136)));

			ContextStack.SortBookmark(lbOptions_PCaption, EmulatorFactory.SortBookmark(10983));
			// tabControl
			PartitionProvider.ClosePlugin(this.tabControl, EmulatorFactory.SortBookmark(11070));
			// lbCategoriesCaption
			DirectoryOptions.SortBookmark(this.lbCategoriesCaption, new Point(ActivityResolver.SortBookmark(11140), ActivityResolver.SortBookmark(11144)));
			PartitionProvider.ClosePlugin(this.lbCategoriesCaption, EmulatorFactory.SortBookmark(11091));

			ContextStack.SortBookmark(lbCategoriesCaption, EmulatorFactory.SortBookmark(11130));
			// lbCommandsCaption
			DirectoryOptions.SortBookmark(this.lbCommandsCaption, new Point(ActivityResolver.SortBookmark(11148), ActivityResolver.SortBookmark(11152)));
			PartitionProvider.ClosePlugin(this.lbCommandsCaption, EmulatorFactory.SortBookmark(11153));

			ContextStack.SortBookmark(lbCommandsCaption, EmulatorFactory.SortBookmark(11188));
			// lbToolbarCaption
			PartitionProvider.ClosePlugin(this.lbToolbarCaption, EmulatorFactory.SortBookmark(11207));

			ContextStack.SortBookmark(lbToolbarCaption, EmulatorFactory.SortBookmark(11240));
			PaneScope.ClosePlugin(this.lbToolbarCaption, new Size(ActivityResolver.SortBookmark(11156), ActivityResolver.SortBookmark(11160)));

			// lbDivider3
			DirectoryOptions.SortBookmark(this.lbDivider3, new Point(ActivityResolver.SortBookmark(11164), ActivityResolver.SortBookmark(11168)));
			PartitionProvider.ClosePlugin(this.lbDivider3, EmulatorFactory.SortBookmark(11287));
			PaneScope.ClosePlugin(this.lbDivider3, new Size(ActivityResolver.SortBookmark(11172), ActivityResolver.SortBookmark(11176)));

			// btResetBar
			PartitionProvider.ClosePlugin(this.btResetBar, EmulatorFactory.SortBookmark(11308));

			ContextStack.SortBookmark(btResetBar, EmulatorFactory.SortBookmark(11329));
			// lbNBDlgCaption
			PartitionProvider.ClosePlugin(this.lbNBDlgCaption, EmulatorFactory.SortBookmark(11356));

			// tbNBDlgName
			PartitionProvider.ClosePlugin(this.tbNBDlgName, EmulatorFactory.SortBookmark(11385));
			// btNBDlgCancel
			PartitionProvider.ClosePlugin(this.btNBDlgCancel, EmulatorFactory.SortBookmark(11408));
			// btNBDlgOk
			PartitionProvider.ClosePlugin(this.btNBDlgOk, EmulatorFactory.SortBookmark(11435));
			// pnlNBDlg
			PartitionProvider.ClosePlugin(this.pnlNBDlg, EmulatorFactory.SortBookmark(11454));
			// btRenameBar
			PartitionProvider.ClosePlugin(this.btRenameBar, EmulatorFactory.SortBookmark(11471));

			ContextStack.SortBookmark(btRenameBar, EmulatorFactory.SortBookmark(11494));

			// cbOptions_largeIcons
			PartitionProvider.ClosePlugin(this.cbOptions_largeIcons, EmulatorFactory.SortBookmark(11519));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_largeIcons), EmulatorFactory.SortBookmark(11560));

			// lbOptions_MenuAnimation
			PartitionProvider.ClosePlugin(this.lbOptions_MenuAnimation, EmulatorFactory.SortBookmark(11587));
			PaneScope.ClosePlugin(this.lbOptions_MenuAnimation, new Size(ActivityResolver.SortBookmark(11180), ActivityResolver.SortBookmark(11184)));

			ContextStack.SortBookmark(lbOptions_MenuAnimation, EmulatorFactory.SortBookmark(11634));
			// cbOptions_MenuAnimation
			DirectoryOptions.SortBookmark(this.cbOptions_MenuAnimation, new Point(ActivityResolver.SortBookmark(11188), ActivityResolver.SortBookmark(11192)));
			PartitionProvider.ClosePlugin(this.cbOptions_MenuAnimation, EmulatorFactory.SortBookmark(11669));

			PaneScope.ClosePlugin(this.cbOptions_MenuAnimation, new Size(ActivityResolver.SortBookmark(11196), ActivityResolver.SortBookmark(11200)));
			// SelectionList
			PartitionProvider.SortBookmark(this, EmulatorFactory.SortBookmark(11716));
			ConfigList.SortBookmark(toolBarsList);
			ConfigList.SortBookmark(lbCommands);
			ConfigList.SortBookmark(lbCategories);
			ConfigList.SortBookmark(ConnectionHelper.SortBookmark(cbOptionsShowFullMenus));
			ConfigList.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showFullMenusAfterDelay));
			ConfigList.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showTips));
			ConfigList.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_ShowShortcutInTips));
			ConfigList.SortBookmark(this.tabControl);

			ConfigList.SortBookmark(DatabaseStack.ClosePlugin(tbNBDlgName));
			ConfigList.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_largeIcons));
			ConfigList.SortBookmark(ActivityTable.SortBookmark(cbOptions_MenuAnimation));
		}

		#endregion
	}
}
