/*
 * Overrides the editor suite's localizer so that each listed StringId returns a text from
 * EmulatorFactory.GetString under a fixed integer key, while StringId.None returns an empty
 * string. Ids without a case are passed to the base Localizer, except one id whose value is
 * compared at run time against ActivityResolver.GetInt32(11204); that id leaves the switch and
 * receives the text under key 15261. The class keeps no fields, so every call repeats the lookup
 * and nothing is cached here. Several keys are shared between ids in this method and with the grid
 * localizer in SelectionTable, so the text behind one key can appear under several captions.
 */
using DevExpress.XtraEditors.Controls;

namespace BaseLibNet2020
{
    /// <summary>
    /// Supplies this product's texts for the editors suite; any id without a case here goes through
    /// the default branch instead.
    /// </summary>
    internal class BitmapService : Localizer
    {
		/// <summary>
		/// Nothing to initialise: the class has no fields, and all behaviour lives in the
		/// GetLocalizedString override.
		/// </summary>
		public BitmapService()
		{
		}

		/// <summary>
		/// Each listed id returns a text fetched by a numeric key, and several ids share one key,
		/// so changing a key changes every caption that uses it.
		/// </summary>
		public override string GetLocalizedString(StringId id)
		{
			// C# matches the case labels by value before falling to default, even though default
			// is written first, so the default branch only ever runs for ids that have no case of
			// their own below.
			switch (id)
			{
				// ActivityResolver.GetInt32(11204) is called anew each time an uncased id arrives.
				// Suppose it returns the integer value of an uncased id X: a request for X fails
				// the inequality test, breaks, and gets GetString(15261), while a request for any
				// other uncased id Y gets base.GetLocalizedString(Y). If the returned number
				// equals the value of an id that has a case, that case still wins and this test is
				// never reached for it.
				default:
					// One id, matched by a key computed at run time rather than a named constant,
					// skips the fallback and drops to the last return below.
					if ((int)id != ActivityResolver.GetInt32(11204))
					{
						// Ids with no case of their own get the suite's default text through this
						// call.
						return base.GetLocalizedString(id);
					}
					// Breaking out rather than returning is the only route to the return after the
					// switch, since every other branch returns inside it; turning this into a
					// return would leave that final line unreachable.
					break;
				// None is the only id in this method answered with a constant instead of a fetched
				// text.
				case StringId.None:
					// None always maps to an empty caption and never calls the fetcher.
					return "";
				// Key 11755 is also returned by SelectionTable for the grid's count and average
				// summary menu items, so changing the text behind it alters this caption and those
				// menu entries together.
				case StringId.ActionCaption:
					return EmulatorFactory.GetString(11755);
				case StringId.CampaignInitialValue:
					return EmulatorFactory.GetString(11768);
				case StringId.AllText:
					return EmulatorFactory.GetString(11803);
				case StringId.BackgroundText:
					return EmulatorFactory.GetString(11826);
				case StringId.AligLeftText:
					return EmulatorFactory.GetString(11857);
				case StringId.AligCenterText:
					return EmulatorFactory.GetString(11888);
				case StringId.AligRightText:
					return EmulatorFactory.GetString(11897);
				case StringId.WeekDayTextTodayHint:
					return EmulatorFactory.GetString(11916);
				// Key 11923 answers four ids in this method: this due-date hint, the
				// single-appointment week-days text, its without-close variant and the
				// single-appointment week-day text further down.
				case StringId.WeekDayTextDueDateHint:
					return EmulatorFactory.GetString(11923);
				case StringId.CalendarAppointmentRecurrent:
					return EmulatorFactory.GetString(11940);
				// The formula history form's title reads this same key, so the calculator history
				// clear item and that title always match.
				case StringId.CalcHistoryMenuClearItem:
					return EmulatorFactory.GetString(11951);
				case StringId.CalendarContextSetAppointmentLabel:
					return EmulatorFactory.GetString(11972);
				case StringId.InplaceGalleryNextPageBtn:
					return EmulatorFactory.GetString(12007);
				case StringId.InplaceGalleryPreviousPageCaption:
					return EmulatorFactory.GetString(12024);
				case StringId.TimeSpanEditIsNotValid:
					return EmulatorFactory.GetString(12055);
				case StringId.AppointmentFormSubjectLabel:
					return EmulatorFactory.GetString(12068);
				case StringId.AppointmentFormLocationLabel:
					return EmulatorFactory.GetString(12085);
				case StringId.AppointmentFormStartTimeLabel:
					return EmulatorFactory.GetString(12102);
				case StringId.AppointmentFormEndTimeLabel:
					return EmulatorFactory.GetString(12119);
				case StringId.AppointmentFormRepeatLabel:
					return EmulatorFactory.GetString(12156);
				case StringId.AppointmentFormLabelLabel:
					return EmulatorFactory.GetString(12191);
				case StringId.AppointmentFormAllDayEventCheckEdit:
					return EmulatorFactory.GetString(12230);
				case StringId.AppointmentFormDescriptionGroup:
					return EmulatorFactory.GetString(12243);
				case StringId.AppointmentFormJournalRadioButton:
					return EmulatorFactory.GetString(12254);
				case StringId.AppointmentFormSaveAndCloseButton:
					// Reuses the location label's key, so the save-and-close button shows the same
					// text as that label.
					return EmulatorFactory.GetString(12085);
				case StringId.AppointmentFormDeleteButton:
					return EmulatorFactory.GetString(12269);
				case StringId.CreateIntersectedAppointmentPerformerButton:
					return EmulatorFactory.GetString(12306);
				case StringId.RepeatCustomFormAfterRadioButton:
					return EmulatorFactory.GetString(12353);
				case StringId.MonthViewHighlightHoliday:
					return EmulatorFactory.GetString(12891);
				case StringId.FormulaEditorCalcButton:
					return EmulatorFactory.GetString(13163);
				case StringId.FormulaEditorResultLabel:
					return EmulatorFactory.GetString(13172);
				case StringId.CountSpinEditDownButtonHint:
					return EmulatorFactory.GetString(13193);
				case StringId.NavBarGroupCaptionButtonTooltipCollapseCore:
					return EmulatorFactory.GetString(13248);
				case StringId.CountSpinEditAndFloatSpinEditUpButtonHint:
					return EmulatorFactory.GetString(13289);
				case StringId.AppointmentFormPlaceLabel:
					return EmulatorFactory.GetString(13330);
				case StringId.SeriesCollectionEditor:
					return EmulatorFactory.GetString(13395);
				case StringId.SeriesCollectionEditorPrependnewline:
					return EmulatorFactory.GetString(13404);
				case StringId.FormulaInsertFunctionForm_FunctionsListBox:
					return EmulatorFactory.GetString(13764);
				case StringId.FormulaInsertFunctionForm_ArgumentLabel:
					return EmulatorFactory.GetString(13821);
				case StringId.FormulaInsertFunctionForm_CategoriesComboBox_AllDefaultItem:
					return EmulatorFactory.GetString(13840);
				// SelectionTable returns this same key for the grid's find button, so that button
				// and this default item show one text.
				case StringId.FormulaInsertFunctionForm_RecentlyUsedDefaultItem:
					return EmulatorFactory.GetString(13901);
				case StringId.FormulaInsertFunctionForm_SearchBox_NullText:
					return EmulatorFactory.GetString(13916);
				case StringId.FormulaInsertFunctionForm_ArgumentLabel_NoArgument:
					return EmulatorFactory.GetString(13937);
				case StringId.FormulaInsertFunctionForm_DefaultFunctionDescription:
					return EmulatorFactory.GetString(13966);
				case StringId.FormulaEditorFunctionScintillaWarningText:
					return EmulatorFactory.GetString(13973);
				case StringId.FormulaEditorFunctionScintillaSyntaxErrorText:
					return EmulatorFactory.GetString(13988);
				case StringId.FormulaEditorFunctionScintillaOutOfRangeText:
					return EmulatorFactory.GetString(13993);
				case StringId.FormulaEditorFunctionScintillaNonNumericArgumentText:
					return EmulatorFactory.GetString(13998);
				case StringId.FormulaEditorFunctionScintillaInvalidOperatorText:
					return EmulatorFactory.GetString(14003);
				case StringId.FormulaEditorFunctionScintillaInvalidArgumentText:
					return EmulatorFactory.GetString(14008);
				case StringId.FormulaEditorFunctionScintillaEvaluationText:
					return EmulatorFactory.GetString(14017);
				case StringId.FormulaEditorFunctionScintillaValidText:
					return EmulatorFactory.GetString(14026);
				case StringId.FormulaOptionForm_PreviewLabel:
					return EmulatorFactory.GetString(14031);
				case StringId.FormulaOptionForm_FinancialDecimalPlaceLabel:
					return EmulatorFactory.GetString(14034);
				case StringId.FormulaHistoryFormTitleCaption:
					// Shares its key with the calculator history menu item.
					return EmulatorFactory.GetString(11951);
				case StringId.FormulaHistoryFormTitleNoCalculation:
					return EmulatorFactory.GetString(14069);
				case StringId.FormRemoveSelectedPageButton:
					return EmulatorFactory.GetString(9857);
				case StringId.SingleAppointmentTimeFormatText:
					// The single-appointment formats reuse keys from the week-day hints, so
					// editing those texts changes these as well.
					return EmulatorFactory.GetString(11916);
				case StringId.SingleAppointmentWeekDaysText:
					return EmulatorFactory.GetString(11923);
				// The without-close time format has its own key, unlike the plain time format
				// above, which borrows the today hint's key 11916.
				case StringId.SingleAppointmentTimeFormatTextWithoutClose:
					return EmulatorFactory.GetString(14090);
				case StringId.SingleAppointmentTodayFormatText:
					return EmulatorFactory.GetString(14097);
				case StringId.SingleAppointmentWeekDaysTextWithoutClose:
					return EmulatorFactory.GetString(11923);
				case StringId.SingleAppointmentDayFormatText:
					return EmulatorFactory.GetString(14104);
				case StringId.SingleAppointmentDayFormatTextWithoutClose:
					return EmulatorFactory.GetString(14121);
				// With this case, all three single-appointment week-day texts and the due-date
				// hint resolve to one text, so none of them can be worded differently without
				// being given a new key.
				case StringId.SingleAppointmentWeekDayText:
					return EmulatorFactory.GetString(11923);
				case StringId.SingleAppointmentDayFormatTextWithoutPerformer:
					return EmulatorFactory.GetString(14136);
				case StringId.SingleAppointmentPerformerDayFormatText:
					return EmulatorFactory.GetString(14151);
				case StringId.SingleAppointmentResourceFormatText:
					return EmulatorFactory.GetString(14164);
				case StringId.SingleAppointmentResourceFormatTextWithoutClose:
					return EmulatorFactory.GetString(14181);
				case StringId.SingleAppointmentWeekFormatText:
					return EmulatorFactory.GetString(14200);
				case StringId.StatusForm:
					return EmulatorFactory.GetString(14233);
				case StringId.StatusForm_Buttons_Ok:
					return EmulatorFactory.GetString(14262);
				case StringId.StatusForm_Units_KiloByte:
					return EmulatorFactory.GetString(14275);
				// Key 14300 is also the grid footer's count menu text in SelectionTable, so the
				// megabyte unit and that menu item read the same string.
				case StringId.StatusForm_Units_MegaByte:
					return EmulatorFactory.GetString(14300);
				case StringId.StatusForm_Units_Bytes:
					return EmulatorFactory.GetString(14303);
				case StringId.StatusForm_Messages_Estimation:
					return EmulatorFactory.GetString(14320);
				case StringId.Vista_StatusForm_Messages_Estimation:
					return EmulatorFactory.GetString(14335);
				case StringId.Win7Gallery_StatusForm_Messages_Estimation:
					return EmulatorFactory.GetString(14348);
				// The Vista and movie-style stage texts each have their own key, so no stage
				// caption here shares its text with another id.
				case StringId.Vista_StatusForm_Stages_CopyingFilesStage:
					return EmulatorFactory.GetString(14365);
				case StringId.Vista_StatusForm_Stages_DeletingFilesStage:
					return EmulatorFactory.GetString(14400);
				case StringId.MovieStyle_StatusForm_Stages_MoveFilesStage:
					return EmulatorFactory.GetString(14411);
				case StringId.MovieStyle_StatusForm_Stages_CopyingFilesStage:
					return EmulatorFactory.GetString(14422);
				case StringId.MovieStyle_StatusForm_Stages_DeletingFilesStage:
					return EmulatorFactory.GetString(14435);
				case StringId.FormPerformAllButton:
					return EmulatorFactory.GetString(14466);
				case StringId.PivotGrid_SasLangFilterKeywordText:
					return EmulatorFactory.GetString(14485);
				case StringId.PivotGrid_XmlaLangMDXNullText:
					return EmulatorFactory.GetString(14508);
				case StringId.PivotGrid_XmlaLangMDXItemText:
					return EmulatorFactory.GetString(14541);
				case StringId.PivotGrid_XmlaLangCommaText:
					return EmulatorFactory.GetString(14566);
				case StringId.PivotGrid_XmlaLangMDXSetText:
					return EmulatorFactory.GetString(14581);
				case StringId.FormThumbnailsSize:
					return EmulatorFactory.GetString(14608);
				case StringId.DockManagerText_CustomizationFormText:
					return EmulatorFactory.GetString(14649);
				case StringId.DockManagerText_LayoutImportResultTextCannotImportAppearances:
					return EmulatorFactory.GetString(14664);
				case StringId.NameFont:
					return EmulatorFactory.GetString(14707);
				case StringId.LoadingNameFont:
					return EmulatorFactory.GetString(14738);
				case StringId.ContentLayoutRenaming:
					return EmulatorFactory.GetString(14779);
				case StringId.Header15_StackTraceCaption:
					return EmulatorFactory.GetString(14818);
				case StringId.Editors_ValuePickerDateTime_OpenFromRecurrence:
					return EmulatorFactory.GetString(14913);
				case StringId.Editors_ValuePickerTodayButton:
					return EmulatorFactory.GetString(14986);
				case StringId.Editors_ValuePickerAppointment_OpenFromRecurrence:
					return EmulatorFactory.GetString(14999);
				case StringId.Editors_ValuePickerRecurrenceInts:
					return EmulatorFactory.GetString(15088);
				case StringId.ProjectTuneFrame_MergeCellsCaption:
					return EmulatorFactory.GetString(15143);
				// Every case must end in return or break because C# forbids falling through; a new
				// case that ends in break rather than return would also land on the
				// run-time-matched key below.
				case StringId.ProjectTuneForm_BaseLineBrowWhichSameSearch:
					return EmulatorFactory.GetString(15202);
				}
			// Reached only when the run-time matched id breaks out of the default branch.
			return EmulatorFactory.GetString(15261);
		}
	}
}
