using DevExpress.XtraEditors.Controls;

namespace BaseLibNet2020
{
    /// <summary>
    /// Supplies this product's texts for the editors suite; any id without a case here goes through
    /// the default branch instead.
    /// </summary>
    internal class BitmapService : Localizer
    {
		public BitmapService()
		{
		}

		/// <summary>
		/// Each listed id returns a text fetched by a numeric key, and several ids share one key,
		/// so changing a key changes every caption that uses it.
		/// </summary>
		public override string GetLocalizedString(StringId id)
		{
			switch (id)
			{
				default:
					// One id, matched by a key computed at run time rather than a named constant,
					// skips the fallback and drops to the last return below.
					if ((int)id != ActivityResolver.SortBookmark(11204))
					{
						// Ids with no case of their own get the suite's default text through this
						// call.
						return PartitionTree.SortBookmark(this, id);
					}
					break;
				case StringId.None:
					// None always maps to an empty caption and never calls the fetcher.
					return "";
				case StringId.ActionCaption:
					return EmulatorFactory.SortBookmark(11755);
				case StringId.CampaignInitialValue:
					return EmulatorFactory.SortBookmark(11768);
				case StringId.AllText:
					return EmulatorFactory.SortBookmark(11803);
				case StringId.BackgroundText:
					return EmulatorFactory.SortBookmark(11826);
				case StringId.AligLeftText:
					return EmulatorFactory.SortBookmark(11857);
				case StringId.AligCenterText:
					return EmulatorFactory.SortBookmark(11888);
				case StringId.AligRightText:
					return EmulatorFactory.SortBookmark(11897);
				case StringId.WeekDayTextTodayHint:
					return EmulatorFactory.SortBookmark(11916);
				case StringId.WeekDayTextDueDateHint:
					return EmulatorFactory.SortBookmark(11923);
				case StringId.CalendarAppointmentRecurrent:
					return EmulatorFactory.SortBookmark(11940);
				case StringId.CalcHistoryMenuClearItem:
					return EmulatorFactory.SortBookmark(11951);
				case StringId.CalendarContextSetAppointmentLabel:
					return EmulatorFactory.SortBookmark(11972);
				case StringId.InplaceGalleryNextPageBtn:
					return EmulatorFactory.SortBookmark(12007);
				case StringId.InplaceGalleryPreviousPageCaption:
					return EmulatorFactory.SortBookmark(12024);
				case StringId.TimeSpanEditIsNotValid:
					return EmulatorFactory.SortBookmark(12055);
				case StringId.AppointmentFormSubjectLabel:
					return EmulatorFactory.SortBookmark(12068);
				case StringId.AppointmentFormLocationLabel:
					return EmulatorFactory.SortBookmark(12085);
				case StringId.AppointmentFormStartTimeLabel:
					return EmulatorFactory.SortBookmark(12102);
				case StringId.AppointmentFormEndTimeLabel:
					return EmulatorFactory.SortBookmark(12119);
				case StringId.AppointmentFormRepeatLabel:
					return EmulatorFactory.SortBookmark(12156);
				case StringId.AppointmentFormLabelLabel:
					return EmulatorFactory.SortBookmark(12191);
				case StringId.AppointmentFormAllDayEventCheckEdit:
					return EmulatorFactory.SortBookmark(12230);
				case StringId.AppointmentFormDescriptionGroup:
					return EmulatorFactory.SortBookmark(12243);
				case StringId.AppointmentFormJournalRadioButton:
					return EmulatorFactory.SortBookmark(12254);
				case StringId.AppointmentFormSaveAndCloseButton:
					// Reuses the location label's key, so the save-and-close button shows the same
					// text as that label.
					return EmulatorFactory.SortBookmark(12085);
				case StringId.AppointmentFormDeleteButton:
					return EmulatorFactory.SortBookmark(12269);
				case StringId.CreateIntersectedAppointmentPerformerButton:
					return EmulatorFactory.SortBookmark(12306);
				case StringId.RepeatCustomFormAfterRadioButton:
					return EmulatorFactory.SortBookmark(12353);
				case StringId.MonthViewHighlightHoliday:
					return EmulatorFactory.SortBookmark(12891);
				case StringId.FormulaEditorCalcButton:
					return EmulatorFactory.SortBookmark(13163);
				case StringId.FormulaEditorResultLabel:
					return EmulatorFactory.SortBookmark(13172);
				case StringId.CountSpinEditDownButtonHint:
					return EmulatorFactory.SortBookmark(13193);
				case StringId.NavBarGroupCaptionButtonTooltipCollapseCore:
					return EmulatorFactory.SortBookmark(13248);
				case StringId.CountSpinEditAndFloatSpinEditUpButtonHint:
					return EmulatorFactory.SortBookmark(13289);
				case StringId.AppointmentFormPlaceLabel:
					return EmulatorFactory.SortBookmark(13330);
				case StringId.SeriesCollectionEditor:
					return EmulatorFactory.SortBookmark(13395);
				case StringId.SeriesCollectionEditorPrependnewline:
					return EmulatorFactory.SortBookmark(13404);
				case StringId.FormulaInsertFunctionForm_FunctionsListBox:
					return EmulatorFactory.SortBookmark(13764);
				case StringId.FormulaInsertFunctionForm_ArgumentLabel:
					return EmulatorFactory.SortBookmark(13821);
				case StringId.FormulaInsertFunctionForm_CategoriesComboBox_AllDefaultItem:
					return EmulatorFactory.SortBookmark(13840);
				case StringId.FormulaInsertFunctionForm_RecentlyUsedDefaultItem:
					return EmulatorFactory.SortBookmark(13901);
				case StringId.FormulaInsertFunctionForm_SearchBox_NullText:
					return EmulatorFactory.SortBookmark(13916);
				case StringId.FormulaInsertFunctionForm_ArgumentLabel_NoArgument:
					return EmulatorFactory.SortBookmark(13937);
				case StringId.FormulaInsertFunctionForm_DefaultFunctionDescription:
					return EmulatorFactory.SortBookmark(13966);
				case StringId.FormulaEditorFunctionScintillaWarningText:
					return EmulatorFactory.SortBookmark(13973);
				case StringId.FormulaEditorFunctionScintillaSyntaxErrorText:
					return EmulatorFactory.SortBookmark(13988);
				case StringId.FormulaEditorFunctionScintillaOutOfRangeText:
					return EmulatorFactory.SortBookmark(13993);
				case StringId.FormulaEditorFunctionScintillaNonNumericArgumentText:
					return EmulatorFactory.SortBookmark(13998);
				case StringId.FormulaEditorFunctionScintillaInvalidOperatorText:
					return EmulatorFactory.SortBookmark(14003);
				case StringId.FormulaEditorFunctionScintillaInvalidArgumentText:
					return EmulatorFactory.SortBookmark(14008);
				case StringId.FormulaEditorFunctionScintillaEvaluationText:
					return EmulatorFactory.SortBookmark(14017);
				case StringId.FormulaEditorFunctionScintillaValidText:
					return EmulatorFactory.SortBookmark(14026);
				case StringId.FormulaOptionForm_PreviewLabel:
					return EmulatorFactory.SortBookmark(14031);
				case StringId.FormulaOptionForm_FinancialDecimalPlaceLabel:
					return EmulatorFactory.SortBookmark(14034);
				case StringId.FormulaHistoryFormTitleCaption:
					// Shares its key with the calculator history menu item.
					return EmulatorFactory.SortBookmark(11951);
				case StringId.FormulaHistoryFormTitleNoCalculation:
					return EmulatorFactory.SortBookmark(14069);
				case StringId.FormRemoveSelectedPageButton:
					return EmulatorFactory.SortBookmark(9857);
				case StringId.SingleAppointmentTimeFormatText:
					// The single-appointment formats reuse keys from the week-day hints, so
					// editing those texts changes these as well.
					return EmulatorFactory.SortBookmark(11916);
				case StringId.SingleAppointmentWeekDaysText:
					return EmulatorFactory.SortBookmark(11923);
				case StringId.SingleAppointmentTimeFormatTextWithoutClose:
					return EmulatorFactory.SortBookmark(14090);
				case StringId.SingleAppointmentTodayFormatText:
					return EmulatorFactory.SortBookmark(14097);
				case StringId.SingleAppointmentWeekDaysTextWithoutClose:
					return EmulatorFactory.SortBookmark(11923);
				case StringId.SingleAppointmentDayFormatText:
					return EmulatorFactory.SortBookmark(14104);
				case StringId.SingleAppointmentDayFormatTextWithoutClose:
					return EmulatorFactory.SortBookmark(14121);
				case StringId.SingleAppointmentWeekDayText:
					return EmulatorFactory.SortBookmark(11923);
				case StringId.SingleAppointmentDayFormatTextWithoutPerformer:
					return EmulatorFactory.SortBookmark(14136);
				case StringId.SingleAppointmentPerformerDayFormatText:
					return EmulatorFactory.SortBookmark(14151);
				case StringId.SingleAppointmentResourceFormatText:
					return EmulatorFactory.SortBookmark(14164);
				case StringId.SingleAppointmentResourceFormatTextWithoutClose:
					return EmulatorFactory.SortBookmark(14181);
				case StringId.SingleAppointmentWeekFormatText:
					return EmulatorFactory.SortBookmark(14200);
				case StringId.StatusForm:
					return EmulatorFactory.SortBookmark(14233);
				case StringId.StatusForm_Buttons_Ok:
					return EmulatorFactory.SortBookmark(14262);
				case StringId.StatusForm_Units_KiloByte:
					return EmulatorFactory.SortBookmark(14275);
				case StringId.StatusForm_Units_MegaByte:
					return EmulatorFactory.SortBookmark(14300);
				case StringId.StatusForm_Units_Bytes:
					return EmulatorFactory.SortBookmark(14303);
				case StringId.StatusForm_Messages_Estimation:
					return EmulatorFactory.SortBookmark(14320);
				case StringId.Vista_StatusForm_Messages_Estimation:
					return EmulatorFactory.SortBookmark(14335);
				case StringId.Win7Gallery_StatusForm_Messages_Estimation:
					return EmulatorFactory.SortBookmark(14348);
				case StringId.Vista_StatusForm_Stages_CopyingFilesStage:
					return EmulatorFactory.SortBookmark(14365);
				case StringId.Vista_StatusForm_Stages_DeletingFilesStage:
					return EmulatorFactory.SortBookmark(14400);
				case StringId.MovieStyle_StatusForm_Stages_MoveFilesStage:
					return EmulatorFactory.SortBookmark(14411);
				case StringId.MovieStyle_StatusForm_Stages_CopyingFilesStage:
					return EmulatorFactory.SortBookmark(14422);
				case StringId.MovieStyle_StatusForm_Stages_DeletingFilesStage:
					return EmulatorFactory.SortBookmark(14435);
				case StringId.FormPerformAllButton:
					return EmulatorFactory.SortBookmark(14466);
				case StringId.PivotGrid_SasLangFilterKeywordText:
					return EmulatorFactory.SortBookmark(14485);
				case StringId.PivotGrid_XmlaLangMDXNullText:
					return EmulatorFactory.SortBookmark(14508);
				case StringId.PivotGrid_XmlaLangMDXItemText:
					return EmulatorFactory.SortBookmark(14541);
				case StringId.PivotGrid_XmlaLangCommaText:
					return EmulatorFactory.SortBookmark(14566);
				case StringId.PivotGrid_XmlaLangMDXSetText:
					return EmulatorFactory.SortBookmark(14581);
				case StringId.FormThumbnailsSize:
					return EmulatorFactory.SortBookmark(14608);
				case StringId.DockManagerText_CustomizationFormText:
					return EmulatorFactory.SortBookmark(14649);
				case StringId.DockManagerText_LayoutImportResultTextCannotImportAppearances:
					return EmulatorFactory.SortBookmark(14664);
				case StringId.NameFont:
					return EmulatorFactory.SortBookmark(14707);
				case StringId.LoadingNameFont:
					return EmulatorFactory.SortBookmark(14738);
				case StringId.ContentLayoutRenaming:
					return EmulatorFactory.SortBookmark(14779);
				case StringId.Header15_StackTraceCaption:
					return EmulatorFactory.SortBookmark(14818);
				case StringId.Editors_ValuePickerDateTime_OpenFromRecurrence:
					return EmulatorFactory.SortBookmark(14913);
				case StringId.Editors_ValuePickerTodayButton:
					return EmulatorFactory.SortBookmark(14986);
				case StringId.Editors_ValuePickerAppointment_OpenFromRecurrence:
					return EmulatorFactory.SortBookmark(14999);
				case StringId.Editors_ValuePickerRecurrenceInts:
					return EmulatorFactory.SortBookmark(15088);
				case StringId.ProjectTuneFrame_MergeCellsCaption:
					return EmulatorFactory.SortBookmark(15143);
				case StringId.ProjectTuneForm_BaseLineBrowWhichSameSearch:
					return EmulatorFactory.SortBookmark(15202);
				}
			// Reached only when the run-time matched id breaks out of the default branch.
			return EmulatorFactory.SortBookmark(15261);
		}
	}
}
