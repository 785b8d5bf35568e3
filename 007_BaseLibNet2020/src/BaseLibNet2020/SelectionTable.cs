using DevExpress.XtraGrid.Localization;

namespace BaseLibNet2020
{
    /// <summary>
    /// Supplies this product's texts for the data grid; ids without a case fall back to the grid
    /// defaults.
    /// </summary>
    internal class SelectionTable : GridLocalizer
    {
		public SelectionTable()
		{
		}

		/// <summary>
		/// The order of the cases does not matter, because every branch returns, including the
		/// default placed in the middle.
		/// </summary>
		public override string GetLocalizedString(GridStringId id)
		{
			switch (id)
			{
				case GridStringId.MenuColumnClearSummary:
					return EmulatorFactory.SortBookmark(15827);
				case GridStringId.MenuColumnCopySummary:
					return EmulatorFactory.SortBookmark(15862);
				case GridStringId.MenuColumnMinSummary:
					return EmulatorFactory.SortBookmark(15887);
				case GridStringId.MenuColumnMaxSummary:
					return EmulatorFactory.SortBookmark(15900);
				case GridStringId.MenuColumnCountSummary:
					// Count summary and average summary share one key, so both menu items show the
					// same text.
					return EmulatorFactory.SortBookmark(11755);
				case GridStringId.MenuGroupPanelColapseAll:
					return EmulatorFactory.SortBookmark(15923);
				case GridStringId.MenuGroupPanelExpandAll:
					return EmulatorFactory.SortBookmark(15954);
				case GridStringId.MenuGroupPanelHide:
					return EmulatorFactory.SortBookmark(15969);
				case GridStringId.MenuGroupPanelFullCollapse:
					return EmulatorFactory.SortBookmark(16006);
				case GridStringId.MenuGroupPanelFullExpand:
					return EmulatorFactory.SortBookmark(16025);
				case GridStringId.MenuFooterAverage:
					return EmulatorFactory.SortBookmark(51);
				case GridStringId.MenuFooterCount:
					return EmulatorFactory.SortBookmark(14300);
				case GridStringId.MenuFooterMax:
					return EmulatorFactory.SortBookmark(16038);
				case GridStringId.MenuFooterMin:
					return EmulatorFactory.SortBookmark(16041);
				case GridStringId.MenuFooterSum:
					return EmulatorFactory.SortBookmark(8913);
				case GridStringId.MenuFooterNone:
					return EmulatorFactory.SortBookmark(16052);
				case GridStringId.MenuFooterCustomSummaryCaption:
					return EmulatorFactory.SortBookmark(16067);
				case GridStringId.CustomizationWindowCaption:
					return EmulatorFactory.SortBookmark(16100);
				case GridStringId.CustomizationColumns:
					return EmulatorFactory.SortBookmark(16157);
				case GridStringId.CustomizationBands:
					return EmulatorFactory.SortBookmark(16178);
				case GridStringId.CardViewNewCard:
					return EmulatorFactory.SortBookmark(16199);
				case GridStringId.CardViewQuickCustomizationButton:
					return EmulatorFactory.SortBookmark(16212);
				case GridStringId.CardViewQuickCustomizationButtonHint:
					return EmulatorFactory.SortBookmark(16259);
				case GridStringId.MenuColumnSortAscending:
					return EmulatorFactory.SortBookmark(16288);
				case GridStringId.MenuColumnGroupBySummary:
					return EmulatorFactory.SortBookmark(16329);
				case GridStringId.MenuColumnSortDescending:
					return EmulatorFactory.SortBookmark(16358);
				case GridStringId.TabHeaderHide:
					return EmulatorFactory.SortBookmark(16415);
				case GridStringId.MenuColumnBestFit:
					return EmulatorFactory.SortBookmark(16468);
				case GridStringId.MenuColumnBestFitAllColumns:
					return EmulatorFactory.SortBookmark(16511);
				case GridStringId.MenuColumnGroup:
					return EmulatorFactory.SortBookmark(16558);
				case GridStringId.MenuColumnColumnCustomization:
					return EmulatorFactory.SortBookmark(16571);
				case GridStringId.MenuColumnFilterEditor:
					return EmulatorFactory.SortBookmark(16582);
				case GridStringId.MenuColumnHide:
					return EmulatorFactory.SortBookmark(16603);
				case GridStringId.MenuColumnFilter:
					return EmulatorFactory.SortBookmark(16622);
				case GridStringId.MenuColumnBestFitAllColumns1:
					// Two column menu entries share this key and always display the same text.
					return EmulatorFactory.SortBookmark(16622);
				case GridStringId.MenuColumnBestFitColumns:
					return EmulatorFactory.SortBookmark(2091);
				case GridStringId.MenuColumnFreeze:
					return EmulatorFactory.SortBookmark(16651);
				case GridStringId.MenuColumnUnfreeze:
					return EmulatorFactory.SortBookmark(16666);
				case GridStringId.MenuColumnBestFitLayout:
					return EmulatorFactory.SortBookmark(16691);
				case GridStringId.MenuColumnUnfreeze1:
					return EmulatorFactory.SortBookmark(16704);
				case GridStringId.MenuColumnGroupBox:
					return EmulatorFactory.SortBookmark(16727);
				case GridStringId.MenuColumnBestFitLayout1:
					return EmulatorFactory.SortBookmark(16742);
				case GridStringId.MenuColumnUnfreeze2:
					return EmulatorFactory.SortBookmark(16753);
				case GridStringId.ColumnViewExceptionMessage:
					return EmulatorFactory.SortBookmark(16774);
				case GridStringId.ColumnViewExceptionMessageInvalidValue:
					return EmulatorFactory.SortBookmark(16819);
				case GridStringId.ColumnViewExceptionMessageMask:
					return EmulatorFactory.SortBookmark(16836);
				case GridStringId.FindControlClearButton:
					return EmulatorFactory.SortBookmark(16851);
				case GridStringId.FindControlFindButton:
					// Shares its key with the formula dialog's recently-used item.
					return EmulatorFactory.SortBookmark(13901);
				case GridStringId.FindControlFindBackwardButton:
					return EmulatorFactory.SortBookmark(16866);
				case GridStringId.FindControlFindNullPrompt:
					return EmulatorFactory.SortBookmark(16883);
				case GridStringId.FindControlVisibilityRules:
					return EmulatorFactory.SortBookmark(16898);
				case GridStringId.FindControlShowCloseButton:
					return EmulatorFactory.SortBookmark(16945);
				case GridStringId.FindControlShowClearButton:
					return EmulatorFactory.SortBookmark(16992);
				case GridStringId.MenuColumnShowGroupsInCartoon:
					return EmulatorFactory.SortBookmark(10881);
				case GridStringId.MenuColumnHideGroupsInCartoon:
					return EmulatorFactory.SortBookmark(17035);
				case GridStringId.MenuColumnSummaryAverage:
					return EmulatorFactory.SortBookmark(11755);
				default:
					// Any grid id without its own case gets the suite's built-in text through this
					// call.
					return WindowProvider.SortBookmark(this, id);
				case GridStringId.MenuColumnEditSummary:
					return EmulatorFactory.SortBookmark(17078);
				case GridStringId.MenuColumnMoveSummaryToFooter:
					return EmulatorFactory.SortBookmark(17115);
				case GridStringId.MenuColumnCopySummaryToClipboard:
					// Three summary menu items share this key and always show the same caption.
					return EmulatorFactory.SortBookmark(17115);
				case GridStringId.MenuColumnSummaryAverageFormat:
					return EmulatorFactory.SortBookmark(17152);
				case GridStringId.MenuColumnMoveSummaryToGroup:
					return EmulatorFactory.SortBookmark(17115);
				case GridStringId.MenuColumnExpandAllGroups:
					// Shares its key with the group panel's expand-all item.
					return EmulatorFactory.SortBookmark(15954);
				case GridStringId.MenuColumnCollapseAllGroups:
					return EmulatorFactory.SortBookmark(17263);
				case GridStringId.CardCaptionPattern:
					return EmulatorFactory.SortBookmark(17280);
				case GridStringId.CardCaptionEmptyValue:
					return EmulatorFactory.SortBookmark(17297);
				case GridStringId.CardViewCardExpandButtonToolTip:
					return EmulatorFactory.SortBookmark(17320);
				}
			}
		}
}
