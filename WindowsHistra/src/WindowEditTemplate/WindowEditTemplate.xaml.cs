/*
 * Lets the user edit the model's templates on a working copy and write that copy back only on
 * accept. The constructor clones the templates, fills the unit-set combo and hosts a
 * UserControlEditTemplate over the clone. Changing the combo replaces the global default unit set
 * and refreshes the control. Accept validates the control, saves the clone into the model and
 * closes. Closing without accepting asks for confirmation unless the model is locked, and the
 * control is disposed only once the close goes ahead.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using IDEcontrols.Template;
using IDEcontrolsLibrary;
using ModelLibrary;
using Objects.Section;
using Objects.Template;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;

namespace WindowsHistra.WindowEditTemplate
{
    /// <summary>
    /// Logica di interazione per WindowEditTemplate.xaml
    /// </summary>
    public partial class WindowEditTemplate : Window
    {
        private Model _model;
        /// <summary>
        /// Working copy that the edit control changes; the model's own list is replaced from it
        /// only in SaveTemplate.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        public UserControlEditTemplate _control;
        /// <summary>
        /// Set only by a valid accept; Window_Closing reads it to skip the discard prompt.
        /// </summary>
        public bool _Accepted;

        public WindowEditTemplate(Model model, PurposeTypeEnum PurposeType)
        {
            InitializeComponent();
            this.Icon = ImageHelper.Icon;
            _model = model;

            // The clone must exist before the control is built over it. Filling the combo may also
            // raise SelectionChanged while _control is still null, which the handler ignores.
            CloneTemplate();
            SetComboUnitSet();

            _control = new UserControlEditTemplate(ref model,ref _templates,PurposeType,true);

            Title = Software.NameHiStrA;

            Grid.SetRow(_control, 0);
            Grid.SetColumn(_control, 0);
            MainGrid.VerticalAlignment = VerticalAlignment.Stretch;
            MainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            MainGrid.Margin = new Thickness(0, 0, 0, 0);
            MainGrid.Children.Add(_control);

            this.WindowState = WindowState.Maximized;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Lists only the unit sets whose enum names contain "deg", leaving out unknow, and
        /// preselects the one whose text matches the current default.
        /// </summary>
        private void SetComboUnitSet()
        {
            dropSelectUnitSetDefault.Items.Clear();
            foreach (string stringEnum in System.Enum.GetNames(typeof(UnitSetEnum)))
            {
                UnitSetEnum unitSetEnum = CustomConverter.StringToEnum<UnitSetEnum>(stringEnum);
                if (unitSetEnum != UnitSetEnum.unknow && stringEnum.Contains("deg"))
                {
                    UnitSet unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitSetEnum);
                    ComboBoxItem item = new ComboBoxItem { Tag = unitSetEnum, Content = unitSet.ToString() };
                    dropSelectUnitSetDefault.Items.Add(item);
                    if (UnitsManagement.UnitSetDefault.ToString().Equals(unitSet.ToString()))
                    {
                        dropSelectUnitSetDefault.SelectedItem = item;
                    }
                    unitSet = null;
                    item = null;
                }
            }
        }

        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void bt_accept_Click(object sender, RoutedEventArgs e)
        {
            // When validation fails nothing is saved and the window stays open. _Accepted is set
            // before Close so that the closing handler does not ask to discard.
            if (_control.IsValid())
            {
                _Accepted = true;
                SaveTemplate();
                this.Close();
            }
        }

        private void dropSelectUnitSetDefault_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the selection events raised while the constructor fills the combo,
            // before the control exists.
            if (_control == null)
                return;

            UnitsManagement.SetUnitSetDefaultByUnitSetEnum((UnitSetEnum)((ComboBoxItem)dropSelectUnitSetDefault.SelectedItem).Tag);

            // The UnitsControl flag is raised only for the length of the Update call and lowered
            // right after it.
            UnitsControl.UpdateUnitSetToDefault = true;
            this._control.Update();
            UnitsControl.UpdateUnitSetToDefault = false;

        }

        /// <summary>
        /// Takes the working copy from the model's templates through EditTemplateUtility.CopyFrom.
        /// </summary>
        private void CloneTemplate()
        {
            EditTemplateUtility cu = new EditTemplateUtility();
            _templates = cu.CopyFrom(_model.Collections.Templates);
            cu = null;
        }

        /// <summary>
        /// Replaces the model's template list with CopyFrom applied to the edited working copy.
        /// </summary>
        private void SaveTemplate()
        {
            EditTemplateUtility cu = new EditTemplateUtility();
            _model.Collections.Templates = cu.CopyFrom(_templates);
            cu = null;
        }

        private void window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Forwards resizes so that the hosted control can adjust its layout.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _control.Window_SizeChanged(sender, e);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A locked model closes with no prompt; otherwise answering No to the question cancels
            // the close.
            if (!_model.IsLocked)
            {
                if (_Accepted == false &&
                    MessageBoxWindow.Show("Do you want to close this window? All changes will be ignored.",
                        Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question,
                        MessageBoxResult.No, 0, 0) ==
                    MessageBoxResult.No)
                    e.Cancel = true;
            }
            // Disposing and clearing the control only after the close is confirmed keeps it usable
            // when the user chooses to stay.
            if (e.Cancel == false && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
