// Stand-in for DevExpress.XtraGrid.Localization and DevExpress.XtraNavBar (DevExpress WinForms
// suite): localizers give plain English captions; nothing here is drawn.
using System;
using System.Drawing;

namespace DevExpress.XtraGrid.Localization
{
    /// <summary>
    /// The caption here is LocalizerText.FromName of the id's name. The DevExpress localizer also
    /// has a static Active instance, which this stub lacks.
    /// </summary>
    public class GridLocalizer
    {
        public virtual string GetLocalizedString(GridStringId id) { return DevExpress.XtraEditors.Controls.LocalizerText.FromName(id.ToString()); }
    }
    public enum GridStringId { CardCaptionEmptyValue, CardCaptionPattern, CardViewCardExpandButtonToolTip, CardViewNewCard, CardViewQuickCustomizationButton, CardViewQuickCustomizationButtonHint, ColumnViewExceptionMessage, ColumnViewExceptionMessageInvalidValue, ColumnViewExceptionMessageMask, CustomizationBands, CustomizationColumns, CustomizationWindowCaption, FindControlClearButton, FindControlFindBackwardButton, FindControlFindButton, FindControlFindNullPrompt, FindControlShowClearButton, FindControlShowCloseButton, FindControlVisibilityRules, MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnBestFitAllColumns1, MenuColumnBestFitColumns, MenuColumnBestFitLayout, MenuColumnBestFitLayout1, MenuColumnClearSummary, MenuColumnCollapseAllGroups, MenuColumnColumnCustomization, MenuColumnCopySummary, MenuColumnCopySummaryToClipboard, MenuColumnCountSummary, MenuColumnEditSummary, MenuColumnExpandAllGroups, MenuColumnFilter, MenuColumnFilterEditor, MenuColumnFreeze, MenuColumnGroup, MenuColumnGroupBox, MenuColumnGroupBySummary, MenuColumnHide, MenuColumnHideGroupsInCartoon, MenuColumnMaxSummary, MenuColumnMinSummary, MenuColumnMoveSummaryToFooter, MenuColumnMoveSummaryToGroup, MenuColumnShowGroupsInCartoon, MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnSummaryAverage, MenuColumnSummaryAverageFormat, MenuColumnUnfreeze, MenuColumnUnfreeze1, MenuColumnUnfreeze2, MenuFooterAverage, MenuFooterCount, MenuFooterCustomSummaryCaption, MenuFooterMax, MenuFooterMin, MenuFooterNone, MenuFooterSum, MenuGroupPanelColapseAll, MenuGroupPanelExpandAll, MenuGroupPanelFullCollapse, MenuGroupPanelFullExpand, MenuGroupPanelHide, TabHeaderHide }
}

namespace DevExpress.XtraNavBar
{
    public class NavBarLocalizer
    {
        public virtual string GetLocalizedString(NavBarStringId id) { return DevExpress.XtraEditors.Controls.LocalizerText.FromName(id.ToString()); }
    }
    public enum NavBarStringId { CaptionFormatString, GroupClientHeightMinError, InvalidFieldNameExceptionText, PlaceHereText }
}

namespace DevExpress.XtraNavBar.ViewInfo { }
