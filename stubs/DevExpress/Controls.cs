// Stand-in for DevExpress.XtraEditors.Controls (DevExpress WinForms suite): enums, items and event
// arguments of the editors, and the editors' localizer (plain English captions).
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum CheckBoxStyle { Default, CheckBox, RadioButton }
    public enum CheckStyles { Standard, Radio }
    public enum ShowDropDown { Never, SingleClick, DoubleClick }
    public enum TextEditStyles { Standard, HideTextEditor, DisableTextEditor }
    public enum EditValueChangedFiringMode { Default, Buffered }
    public enum ButtonPredefines { Ellipsis, Glyph, Close, Right, Left, Up, Down, OK, Plus, Minus, Combo, Delete }
    public enum NavigatorButtonType { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit, Custom }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public class ImageComboBoxItem
    {
        public ImageComboBoxItem() { ImageIndex = -1; }
        public ImageComboBoxItem(string description, object value, int imageIndex = -1) { Description = description; Value = value; ImageIndex = imageIndex; }
        public string Description { get; set; }
        public object Value { get; set; }
        public int ImageIndex { get; set; }
        public override string ToString() { return Description ?? (Value == null ? string.Empty : Value.ToString()); }
    }

    /// <summary>The choices of an image combo: ImageComboBoxItem, found by value.</summary>
    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
        public ImageComboBoxItemCollection(RepositoryItem owner) : base(owner) { }
        public new ImageComboBoxItem this[int index] { get { return (ImageComboBoxItem)List[index]; } }
        public int Add(ImageComboBoxItem item) { return List.Add(item); }
        public override int Add(object item) { return List.Add(item as ImageComboBoxItem ?? new ImageComboBoxItem(Convert.ToString(item), item)); }
        public void Insert(int index, ImageComboBoxItem item) { List.Insert(index, item); }
        public void AddRange(ImageComboBoxItem[] items) { foreach (ImageComboBoxItem i in items) List.Add(i); }
        /// <summary>The first item holding value, or null.</summary>
        public ImageComboBoxItem GetItem(object value)
        {
            foreach (ImageComboBoxItem i in List)
                if (Equals(i.Value, value) || (i.Value == null || i.Value == DBNull.Value) && (value == null || value == DBNull.Value)) return i;
            return null;
        }
    }

    /// <summary>The choices of a combo; every change is reported to the owning item.</summary>
    public class ComboBoxItemCollection : CollectionBase
    {
        readonly RepositoryItem owner;
        public ComboBoxItemCollection(RepositoryItem owner) { this.owner = owner; }
        public object this[int index] { get { return List[index]; } }
        public virtual int Add(object item) { return List.Add(item); }
        public void Insert(int index, object item) { List.Insert(index, item); }
        public void AddRange(object[] items) { foreach (object i in items) Add(i); }
        protected override void OnClearComplete() { owner?.OnPropertiesChanged(); }
        protected override void OnInsertComplete(int index, object value) { owner?.OnPropertiesChanged(); }
        protected override void OnRemoveComplete(int index, object value) { owner?.OnPropertiesChanged(); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName, string caption = null) { FieldName = fieldName; Caption = caption ?? fieldName; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
    }
    public class LookUpColumnInfoCollection : CollectionBase
    {
        public LookUpColumnInfo this[int index] { get { return (LookUpColumnInfo)List[index]; } }
        public int Add(LookUpColumnInfo column) { return List.Add(column); }
    }

    public class NavigatorButton
    {
        public NavigatorButton(NavigatorButtonType type) { ButtonType = type; Visible = true; Enabled = true; }
        public NavigatorButtonType ButtonType { get; private set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
    }
    public class NavigatorButtonClickEventArgs : EventArgs
    {
        public NavigatorButtonClickEventArgs(NavigatorButton button) { Button = button; }
        public NavigatorButton Button { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

    /// <summary>Gives the editors' captions; a derived localizer returns other texts.</summary>
    public class Localizer
    {
        static Localizer active = new Localizer();
        public static Localizer Active { get { return active; } set { active = value ?? new Localizer(); } }
        public virtual string Language { get { return "English"; } }
        /// <summary>The plain English words of the id's name.</summary>
        public virtual string GetLocalizedString(StringId id) { return LocalizerText.FromName(id.ToString()); }
    }

    internal static class LocalizerText
    {
        internal static string FromName(string name)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char c in name)
            {
                if (c == '_') { sb.Append(' '); continue; }
                if (char.IsUpper(c) && sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public enum StringId { ActionCaption, AligCenterText, AligLeftText, AligRightText, AllText, AppointmentFormAllDayEventCheckEdit, AppointmentFormDeleteButton, AppointmentFormDescriptionGroup, AppointmentFormEndTimeLabel, AppointmentFormJournalRadioButton, AppointmentFormLabelLabel, AppointmentFormLocationLabel, AppointmentFormPlaceLabel, AppointmentFormRepeatLabel, AppointmentFormSaveAndCloseButton, AppointmentFormStartTimeLabel, AppointmentFormSubjectLabel, BackgroundText, CalcHistoryMenuClearItem, CalendarAppointmentRecurrent, CalendarContextSetAppointmentLabel, CampaignInitialValue, ContentLayoutRenaming, CountSpinEditAndFloatSpinEditUpButtonHint, CountSpinEditDownButtonHint, CreateIntersectedAppointmentPerformerButton, DockManagerText_CustomizationFormText, DockManagerText_LayoutImportResultTextCannotImportAppearances, Editors_ValuePickerAppointment_OpenFromRecurrence, Editors_ValuePickerDateTime_OpenFromRecurrence, Editors_ValuePickerRecurrenceInts, Editors_ValuePickerTodayButton, FormPerformAllButton, FormRemoveSelectedPageButton, FormThumbnailsSize, FormulaEditorCalcButton, FormulaEditorFunctionScintillaEvaluationText, FormulaEditorFunctionScintillaInvalidArgumentText, FormulaEditorFunctionScintillaInvalidOperatorText, FormulaEditorFunctionScintillaNonNumericArgumentText, FormulaEditorFunctionScintillaOutOfRangeText, FormulaEditorFunctionScintillaSyntaxErrorText, FormulaEditorFunctionScintillaValidText, FormulaEditorFunctionScintillaWarningText, FormulaEditorResultLabel, FormulaHistoryFormTitleCaption, FormulaHistoryFormTitleNoCalculation, FormulaInsertFunctionForm_ArgumentLabel, FormulaInsertFunctionForm_ArgumentLabel_NoArgument, FormulaInsertFunctionForm_CategoriesComboBox_AllDefaultItem, FormulaInsertFunctionForm_DefaultFunctionDescription, FormulaInsertFunctionForm_FunctionsListBox, FormulaInsertFunctionForm_RecentlyUsedDefaultItem, FormulaInsertFunctionForm_SearchBox_NullText, FormulaOptionForm_FinancialDecimalPlaceLabel, FormulaOptionForm_PreviewLabel, Header15_StackTraceCaption, InplaceGalleryNextPageBtn, InplaceGalleryPreviousPageCaption, LoadingNameFont, MonthViewHighlightHoliday, MovieStyle_StatusForm_Stages_CopyingFilesStage, MovieStyle_StatusForm_Stages_DeletingFilesStage, MovieStyle_StatusForm_Stages_MoveFilesStage, NameFont, NavBarGroupCaptionButtonTooltipCollapseCore, None, PivotGrid_SasLangFilterKeywordText, PivotGrid_XmlaLangCommaText, PivotGrid_XmlaLangMDXItemText, PivotGrid_XmlaLangMDXNullText, PivotGrid_XmlaLangMDXSetText, ProjectTuneForm_BaseLineBrowWhichSameSearch, ProjectTuneFrame_MergeCellsCaption, RepeatCustomFormAfterRadioButton, SeriesCollectionEditor, SeriesCollectionEditorPrependnewline, SingleAppointmentDayFormatText, SingleAppointmentDayFormatTextWithoutClose, SingleAppointmentDayFormatTextWithoutPerformer, SingleAppointmentPerformerDayFormatText, SingleAppointmentResourceFormatText, SingleAppointmentResourceFormatTextWithoutClose, SingleAppointmentTimeFormatText, SingleAppointmentTimeFormatTextWithoutClose, SingleAppointmentTodayFormatText, SingleAppointmentWeekDayText, SingleAppointmentWeekDaysText, SingleAppointmentWeekDaysTextWithoutClose, SingleAppointmentWeekFormatText, StatusForm, StatusForm_Buttons_Ok, StatusForm_Messages_Estimation, StatusForm_Units_Bytes, StatusForm_Units_KiloByte, StatusForm_Units_MegaByte, TimeSpanEditIsNotValid, Vista_StatusForm_Messages_Estimation, Vista_StatusForm_Stages_CopyingFilesStage, Vista_StatusForm_Stages_DeletingFilesStage, WeekDayTextDueDateHint, WeekDayTextTodayHint, Win7Gallery_StatusForm_Messages_Estimation }
}
