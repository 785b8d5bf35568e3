/*
 * Supplies the strings and the customization control that the bar library uses when a user edits
 * toolbars. PageEventArgs maps a BarString id to a looked-up string and creates a SelectionList as
 * its customization control. SelectionList builds its panel in InitializeComponent. It passes the
 * same fixed set of controls through one helper before, and through another after, assigning each
 * control its looked-up strings, points and sizes.
 */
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
			switch((int)id - ActivityResolver.GetInt32(11052))
				{
				// The cases are not in numeric order. Offsets 1 and 6 have no case, so they return
				// the empty string below.
				case 0:
				return EmulatorFactory.GetString(8827);
				case 5:
				return EmulatorFactory.GetString(8882);
				case 12:
				return EmulatorFactory.GetString(8913);
				case 16:
				return EmulatorFactory.GetString(8948);
				case 14:
				return EmulatorFactory.GetString(8971);
				case 18:
				return EmulatorFactory.GetString(8986);
				case 15:
				return EmulatorFactory.GetString(9001);
				case 13:
				return EmulatorFactory.GetString(9024);
				case 17:
				return EmulatorFactory.GetString(9051);
				case 9:
				return EmulatorFactory.GetString(9074);
				case 10:
				return EmulatorFactory.GetString(9129);
				case 11:
				return EmulatorFactory.GetString(9166);
				case 2:
				return EmulatorFactory.GetString(9227);
				case 3:
				return EmulatorFactory.GetString(9361);
				case 4:
				return EmulatorFactory.GetString(9424);
				case 7:
				return EmulatorFactory.GetString(9489);
				case 8:
				return EmulatorFactory.GetString(9785);
			}

			// This is also reached for any id below the base offset, since the offset is then
			// negative, and for any offset above 18.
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
				// Nothing in this class assigns components, so it stays null unless set elsewhere.
				// The null-conditional call then skips disposal rather than throwing.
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
			DirectoryOptions.SortBookmark(this.btClose, new Point(ActivityResolver.GetInt32(11056), ActivityResolver.GetInt32(11060)));
			PartitionProvider.ClosePlugin(this.btClose, EmulatorFactory.GetString(9842));

			ContextStack.SortBookmark(btClose, EmulatorFactory.GetString(9857));
			// tpOptions
			PartitionProvider.ClosePlugin(this.tpOptions, EmulatorFactory.GetString(9870));
			EditorSite.SortBookmark(this.tpOptions, new Size(ActivityResolver.GetInt32(11064), ActivityResolver.GetInt32(11068)));

			ContextStack.SortBookmark(tpOptions, EmulatorFactory.GetString(9889));
			// tpCommands
			PartitionProvider.ClosePlugin(this.tpCommands, EmulatorFactory.GetString(9906));
			EditorSite.SortBookmark(this.tpCommands, new Size(ActivityResolver.GetInt32(11072), ActivityResolver.GetInt32(11076)));

			ContextStack.SortBookmark(tpCommands, EmulatorFactory.GetString(9927));
			// tpToolbars
			PartitionProvider.ClosePlugin(this.tpToolbars, EmulatorFactory.GetString(9944));
			EditorSite.SortBookmark(this.tpToolbars, new Size(ActivityResolver.GetInt32(11080), ActivityResolver.GetInt32(11084)));

			ContextStack.SortBookmark(tpToolbars, EmulatorFactory.GetString(9965));
			// toolBarsList
			PartitionProvider.ClosePlugin(this.toolBarsList, EmulatorFactory.GetString(10010));

			// btNewBar
			PartitionProvider.ClosePlugin(this.btNewBar, EmulatorFactory.GetString(10035));

			ContextStack.SortBookmark(btNewBar, EmulatorFactory.GetString(10052));
			// btDeleteBar
			PartitionProvider.ClosePlugin(this.btDeleteBar, EmulatorFactory.GetString(10071));

			ContextStack.SortBookmark(btDeleteBar, EmulatorFactory.GetString(10094));
			// lbDescription
			PartitionProvider.ClosePlugin(this.lbDescription, EmulatorFactory.GetString(10111));
			PaneScope.ClosePlugin(this.lbDescription, new Size(ActivityResolver.GetInt32(11088), ActivityResolver.GetInt32(11092)));

			// lbCommands
			EditorSettings.SortBookmark(PartitionConverter.SortBookmark(lbCommands), CommandFactory.SortBookmark());
			XmlFileOptions.SortBookmark(NodeSite.SortBookmark(PartitionConverter.SortBookmark(lbCommands)), ActivityResolver.GetInt32(11096) != 0);

			PartitionProvider.ClosePlugin(this.lbCommands, EmulatorFactory.GetString(10138));
			// lbCategories
			PartitionProvider.ClosePlugin(this.lbCategories, EmulatorFactory.GetString(10159));

			// cbOptionsShowFullMenus
			PartitionProvider.ClosePlugin(this.cbOptionsShowFullMenus, EmulatorFactory.GetString(10184));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptionsShowFullMenus), EmulatorFactory.GetString(10229));
			// cbOptions_showFullMenusAfterDelay
			PartitionProvider.ClosePlugin(this.cbOptions_showFullMenusAfterDelay, EmulatorFactory.GetString(10286));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showFullMenusAfterDelay), EmulatorFactory.GetString(10353));
			PaneScope.ClosePlugin(this.cbOptions_showFullMenusAfterDelay, new Size(ActivityResolver.GetInt32(11100), ActivityResolver.GetInt32(11104)));

			// btOptions_Reset
			PartitionProvider.ClosePlugin(this.btOptions_Reset, EmulatorFactory.GetString(10436));
			PaneScope.ClosePlugin(this.btOptions_Reset, new Size(ActivityResolver.GetInt32(11108), ActivityResolver.GetInt32(11112)));

			ContextStack.SortBookmark(btOptions_Reset, EmulatorFactory.GetString(10467));

			// cbOptions_showTips
			PartitionProvider.ClosePlugin(this.cbOptions_showTips, EmulatorFactory.GetString(10592));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_showTips), EmulatorFactory.GetString(10629));
			// cbOptions_ShowShortcutInTips
			PartitionProvider.ClosePlugin(this.cbOptions_ShowShortcutInTips, EmulatorFactory.GetString(10684));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_ShowShortcutInTips), EmulatorFactory.GetString(10741));
			PaneScope.ClosePlugin(cbOptions_ShowShortcutInTips, new Size(ActivityResolver.GetInt32(11116), ActivityResolver.GetInt32(11120)));

			// lbDescCaption
			PartitionProvider.ClosePlugin(this.lbDescCaption, EmulatorFactory.GetString(10854));
			PaneScope.ClosePlugin(this.lbDescCaption, new Size(ActivityResolver.GetInt32(11124), ActivityResolver.GetInt32(11128)));

			ContextStack.SortBookmark(lbDescCaption, EmulatorFactory.GetString(10881));
			// lbOptions_Other
			PartitionProvider.ClosePlugin(this.lbOptions_Other, EmulatorFactory.GetString(10904));

			ContextStack.SortBookmark(lbOptions_Other, EmulatorFactory.GetString(10935));
			// lbOptions_PCaption
			PartitionProvider.ClosePlugin(this.lbOptions_PCaption, EmulatorFactory.GetString(10946));

			PaneScope.ClosePlugin(this.lbOptions_PCaption, new Size(ActivityResolver.GetInt32(11132), ActivityResolver.GetInt32(11136)));

			ContextStack.SortBookmark(lbOptions_PCaption, EmulatorFactory.GetString(10983));
			// tabControl
			PartitionProvider.ClosePlugin(this.tabControl, EmulatorFactory.GetString(11070));
			// lbCategoriesCaption
			DirectoryOptions.SortBookmark(this.lbCategoriesCaption, new Point(ActivityResolver.GetInt32(11140), ActivityResolver.GetInt32(11144)));
			PartitionProvider.ClosePlugin(this.lbCategoriesCaption, EmulatorFactory.GetString(11091));

			ContextStack.SortBookmark(lbCategoriesCaption, EmulatorFactory.GetString(11130));
			// lbCommandsCaption
			DirectoryOptions.SortBookmark(this.lbCommandsCaption, new Point(ActivityResolver.GetInt32(11148), ActivityResolver.GetInt32(11152)));
			PartitionProvider.ClosePlugin(this.lbCommandsCaption, EmulatorFactory.GetString(11153));

			ContextStack.SortBookmark(lbCommandsCaption, EmulatorFactory.GetString(11188));
			// lbToolbarCaption
			PartitionProvider.ClosePlugin(this.lbToolbarCaption, EmulatorFactory.GetString(11207));

			ContextStack.SortBookmark(lbToolbarCaption, EmulatorFactory.GetString(11240));
			PaneScope.ClosePlugin(this.lbToolbarCaption, new Size(ActivityResolver.GetInt32(11156), ActivityResolver.GetInt32(11160)));

			// lbDivider3
			DirectoryOptions.SortBookmark(this.lbDivider3, new Point(ActivityResolver.GetInt32(11164), ActivityResolver.GetInt32(11168)));
			PartitionProvider.ClosePlugin(this.lbDivider3, EmulatorFactory.GetString(11287));
			PaneScope.ClosePlugin(this.lbDivider3, new Size(ActivityResolver.GetInt32(11172), ActivityResolver.GetInt32(11176)));

			// btResetBar
			PartitionProvider.ClosePlugin(this.btResetBar, EmulatorFactory.GetString(11308));

			ContextStack.SortBookmark(btResetBar, EmulatorFactory.GetString(11329));
			// lbNBDlgCaption
			PartitionProvider.ClosePlugin(this.lbNBDlgCaption, EmulatorFactory.GetString(11356));

			// tbNBDlgName
			PartitionProvider.ClosePlugin(this.tbNBDlgName, EmulatorFactory.GetString(11385));
			// btNBDlgCancel
			PartitionProvider.ClosePlugin(this.btNBDlgCancel, EmulatorFactory.GetString(11408));
			// btNBDlgOk
			PartitionProvider.ClosePlugin(this.btNBDlgOk, EmulatorFactory.GetString(11435));
			// pnlNBDlg
			PartitionProvider.ClosePlugin(this.pnlNBDlg, EmulatorFactory.GetString(11454));
			// btRenameBar
			PartitionProvider.ClosePlugin(this.btRenameBar, EmulatorFactory.GetString(11471));

			ContextStack.SortBookmark(btRenameBar, EmulatorFactory.GetString(11494));

			// cbOptions_largeIcons
			PartitionProvider.ClosePlugin(this.cbOptions_largeIcons, EmulatorFactory.GetString(11519));

			Selection.SortBookmark(ConnectionHelper.SortBookmark(cbOptions_largeIcons), EmulatorFactory.GetString(11560));

			// lbOptions_MenuAnimation
			PartitionProvider.ClosePlugin(this.lbOptions_MenuAnimation, EmulatorFactory.GetString(11587));
			PaneScope.ClosePlugin(this.lbOptions_MenuAnimation, new Size(ActivityResolver.GetInt32(11180), ActivityResolver.GetInt32(11184)));

			ContextStack.SortBookmark(lbOptions_MenuAnimation, EmulatorFactory.GetString(11634));
			// cbOptions_MenuAnimation
			DirectoryOptions.SortBookmark(this.cbOptions_MenuAnimation, new Point(ActivityResolver.GetInt32(11188), ActivityResolver.GetInt32(11192)));
			PartitionProvider.ClosePlugin(this.cbOptions_MenuAnimation, EmulatorFactory.GetString(11669));

			PaneScope.ClosePlugin(this.cbOptions_MenuAnimation, new Size(ActivityResolver.GetInt32(11196), ActivityResolver.GetInt32(11200)));
			// SelectionList
			PartitionProvider.SortBookmark(this, EmulatorFactory.GetString(11716));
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
