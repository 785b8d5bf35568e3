/*
 * Overrides the data grid's localizer so each listed GridStringId returns a text from
 * EmulatorFactory.GetString under a fixed integer key, and every other id returns the grid's
 * built-in text from the base GridLocalizer. There is no run-time id check and no empty-string
 * case, so unlike the editor localizer in BitmapService every uncased id reaches the base. Several
 * grid ids share a key, and some keys also appear in BitmapService, so one stored text can label
 * items in both the grid and the editors. The class keeps no fields, and each call performs its
 * lookup afresh.
 */
using DevExpress.XtraGrid.Localization;

namespace BaseLibNet2020
{
    /// <summary>
    /// Supplies this product's texts for the data grid; ids without a case fall back to the grid
    /// defaults.
    /// </summary>
    internal class SelectionTable : GridLocalizer
    {
		/// <summary>
		/// No fields to set up; the only behaviour is the GetLocalizedString override.
		/// </summary>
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
					return EmulatorFactory.GetString(15827);
				case GridStringId.MenuColumnCopySummary:
					return EmulatorFactory.GetString(15862);
				case GridStringId.MenuColumnMinSummary:
					return EmulatorFactory.GetString(15887);
				case GridStringId.MenuColumnMaxSummary:
					return EmulatorFactory.GetString(15900);
				case GridStringId.MenuColumnCountSummary:
					// Count summary and average summary share one key, so both menu items show the
					// same text.
					return EmulatorFactory.GetString(11755);
				// The group panel's collapse-all and full-collapse items use separate keys 15923
				// and 16006, as do expand-all and full-expand with 15954 and 16025.
				case GridStringId.MenuGroupPanelColapseAll:
					return EmulatorFactory.GetString(15923);
				case GridStringId.MenuGroupPanelExpandAll:
					return EmulatorFactory.GetString(15954);
				case GridStringId.MenuGroupPanelHide:
					return EmulatorFactory.GetString(15969);
				case GridStringId.MenuGroupPanelFullCollapse:
					return EmulatorFactory.GetString(16006);
				case GridStringId.MenuGroupPanelFullExpand:
					return EmulatorFactory.GetString(16025);
				case GridStringId.MenuFooterAverage:
					return EmulatorFactory.GetString(51);
				// Key 14300 is the editor localizer's megabyte unit too, so this footer menu item
				// and that unit label share one text.
				case GridStringId.MenuFooterCount:
					return EmulatorFactory.GetString(14300);
				case GridStringId.MenuFooterMax:
					return EmulatorFactory.GetString(16038);
				case GridStringId.MenuFooterMin:
					return EmulatorFactory.GetString(16041);
				case GridStringId.MenuFooterSum:
					return EmulatorFactory.GetString(8913);
				case GridStringId.MenuFooterNone:
					return EmulatorFactory.GetString(16052);
				case GridStringId.MenuFooterCustomSummaryCaption:
					return EmulatorFactory.GetString(16067);
				case GridStringId.CustomizationWindowCaption:
					return EmulatorFactory.GetString(16100);
				case GridStringId.CustomizationColumns:
					return EmulatorFactory.GetString(16157);
				case GridStringId.CustomizationBands:
					return EmulatorFactory.GetString(16178);
				case GridStringId.CardViewNewCard:
					return EmulatorFactory.GetString(16199);
				case GridStringId.CardViewQuickCustomizationButton:
					return EmulatorFactory.GetString(16212);
				case GridStringId.CardViewQuickCustomizationButtonHint:
					return EmulatorFactory.GetString(16259);
				case GridStringId.MenuColumnSortAscending:
					return EmulatorFactory.GetString(16288);
				case GridStringId.MenuColumnGroupBySummary:
					return EmulatorFactory.GetString(16329);
				case GridStringId.MenuColumnSortDescending:
					return EmulatorFactory.GetString(16358);
				case GridStringId.TabHeaderHide:
					return EmulatorFactory.GetString(16415);
				case GridStringId.MenuColumnBestFit:
					return EmulatorFactory.GetString(16468);
				case GridStringId.MenuColumnBestFitAllColumns:
					return EmulatorFactory.GetString(16511);
				case GridStringId.MenuColumnGroup:
					return EmulatorFactory.GetString(16558);
				case GridStringId.MenuColumnColumnCustomization:
					return EmulatorFactory.GetString(16571);
				case GridStringId.MenuColumnFilterEditor:
					return EmulatorFactory.GetString(16582);
				case GridStringId.MenuColumnHide:
					return EmulatorFactory.GetString(16603);
				case GridStringId.MenuColumnFilter:
					return EmulatorFactory.GetString(16622);
				case GridStringId.MenuColumnBestFitAllColumns1:
					// Two column menu entries share this key and always display the same text.
					return EmulatorFactory.GetString(16622);
				case GridStringId.MenuColumnBestFitColumns:
					return EmulatorFactory.GetString(2091);
				case GridStringId.MenuColumnFreeze:
					return EmulatorFactory.GetString(16651);
				case GridStringId.MenuColumnUnfreeze:
					return EmulatorFactory.GetString(16666);
				case GridStringId.MenuColumnBestFitLayout:
					return EmulatorFactory.GetString(16691);
				// The three unfreeze entries each have their own key (16666, 16704, 16753), so
				// they can be worded independently.
				case GridStringId.MenuColumnUnfreeze1:
					return EmulatorFactory.GetString(16704);
				case GridStringId.MenuColumnGroupBox:
					return EmulatorFactory.GetString(16727);
				case GridStringId.MenuColumnBestFitLayout1:
					return EmulatorFactory.GetString(16742);
				case GridStringId.MenuColumnUnfreeze2:
					return EmulatorFactory.GetString(16753);
				case GridStringId.ColumnViewExceptionMessage:
					return EmulatorFactory.GetString(16774);
				case GridStringId.ColumnViewExceptionMessageInvalidValue:
					return EmulatorFactory.GetString(16819);
				case GridStringId.ColumnViewExceptionMessageMask:
					return EmulatorFactory.GetString(16836);
				case GridStringId.FindControlClearButton:
					return EmulatorFactory.GetString(16851);
				case GridStringId.FindControlFindButton:
					// Shares its key with the formula dialog's recently-used item.
					return EmulatorFactory.GetString(13901);
				case GridStringId.FindControlFindBackwardButton:
					return EmulatorFactory.GetString(16866);
				case GridStringId.FindControlFindNullPrompt:
					return EmulatorFactory.GetString(16883);
				case GridStringId.FindControlVisibilityRules:
					return EmulatorFactory.GetString(16898);
				case GridStringId.FindControlShowCloseButton:
					return EmulatorFactory.GetString(16945);
				case GridStringId.FindControlShowClearButton:
					return EmulatorFactory.GetString(16992);
				case GridStringId.MenuColumnShowGroupsInCartoon:
					return EmulatorFactory.GetString(10881);
				case GridStringId.MenuColumnHideGroupsInCartoon:
					return EmulatorFactory.GetString(17035);
				// Key 11755 also serves the action caption in BitmapService, so a change to it
				// reaches that caption as well as both summary items here.
				case GridStringId.MenuColumnSummaryAverage:
					return EmulatorFactory.GetString(11755);
				// There is no run-time comparison before the fallback here, unlike the editor
				// localizer, so no uncased grid id is ever diverted to a special key.
				default:
					// Any grid id without its own case gets the suite's built-in text through this
					// call.
					return base.GetLocalizedString(id);
				// Cases written after default are still matched by value: a request for
				// MenuColumnEditSummary returns GetString(17078), not the base text, even though
				// default appears above it.
				case GridStringId.MenuColumnEditSummary:
					return EmulatorFactory.GetString(17078);
				case GridStringId.MenuColumnMoveSummaryToFooter:
					return EmulatorFactory.GetString(17115);
				case GridStringId.MenuColumnCopySummaryToClipboard:
					// Three summary menu items share this key and always show the same caption.
					return EmulatorFactory.GetString(17115);
				case GridStringId.MenuColumnSummaryAverageFormat:
					return EmulatorFactory.GetString(17152);
				case GridStringId.MenuColumnMoveSummaryToGroup:
					return EmulatorFactory.GetString(17115);
				case GridStringId.MenuColumnExpandAllGroups:
					// Shares its key with the group panel's expand-all item.
					return EmulatorFactory.GetString(15954);
				// Collapse-all-groups uses its own key 17263 rather than the group panel's
				// collapse-all key 15923, so the two collapse items can differ while the two
				// expand items cannot.
				case GridStringId.MenuColumnCollapseAllGroups:
					return EmulatorFactory.GetString(17263);
				case GridStringId.CardCaptionPattern:
					return EmulatorFactory.GetString(17280);
				case GridStringId.CardCaptionEmptyValue:
					return EmulatorFactory.GetString(17297);
				// Nothing follows the switch, so a case added here must end in return; a break
				// would leave a path with no return value, which does not compile.
				case GridStringId.CardViewCardExpandButtonToolTip:
					return EmulatorFactory.GetString(17320);
				}
			}
		}
}
