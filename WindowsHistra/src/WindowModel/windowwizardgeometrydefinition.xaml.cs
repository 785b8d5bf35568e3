/*
 * Shows the editing control for the current wizard kind in a centered dialog and lets the user
 * accept or drop the changes. init deep-copies the wizard data, then picks a control by
 * _model.Wizard: arch, dome and the five vault kinds get one, and any other kind leaves the window
 * without a control. OK runs a per-kind validity check and closes as accepted only if it passes,
 * while any close not accepted puts the saved copy back as the model's wizard data. Once loaded,
 * the window resizes to fit the control and keeps its center.
 */
using EventLoggerAndDebug;
using ModelLibrary;
using ModelLibrary.Wizard;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using WindowsHistra.Wizard;
using WizardArch = WindowsHistra.Wizard.WizardArch;
using WizardDome = WindowsHistra.Wizard.WizardDome;

namespace WindowsHistra.WindowModel
{
    /// <summary>
    /// Interaction logic for WindowWizardGeometryDefinition.xaml
    /// </summary>
    public partial class WindowWizardGeometryDefinition : Window
    {
        /// <summary>
        /// Stays null when the wizard kind has no case that builds a control; it is checked before
        /// being added to the grid and before resizing.
        /// </summary>
        private UserControl _CustomControlWizard;
        /// <summary>
        /// Copy of the wizard data made in init, assigned back to _model.WizardData when the window
        /// closes without being accepted.
        /// </summary>
        private WizardBase _wizardDataOld;
        Model _model;
        /// <summary>
        /// Gets the wizard control.
        /// </summary>
        /// <value>
        /// The wizard control.
        /// </value>
        public UserControl CustomControlWizard
        {
            get { return _CustomControlWizard; }
        }
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="WindowWizardGeometryDefinition"/> class.
        /// </summary>
        public WindowWizardGeometryDefinition(Model model)
        {
            _model = model;
            InitializeComponent();
            init();
        }
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void init()
        {
            Title = Software.NameHiStrA + " ";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            // The arch and dome controls receive this instance from Model.GetIstance(), not the
            // _model passed to the constructor.
            Model model =ModelLibrary.Model.GetIstance();

            /// <summary>Saves the old wizard data.</summary>
            // The wizard data is deep-copied so that it can be restored on cancel without holding
            // edits made by the control.
            _wizardDataOld = ModelManagement.ObjectCopier.Clone(ModelLibrary.Model.GetIstance().WizardData);

            switch (_model.Wizard)
            {
                case WizardEnum.Arch:
                    _CustomControlWizard = new WizardArch(model);
                    // Only the arch kind extends the title; every other kind keeps the software
                    // name with a trailing space.
                    Title += "Wizard arch";
                    break;
                case WizardEnum.Dome:
                    _CustomControlWizard = new WizardDome(model);
                    break;
                case WizardEnum.BarrelVaults:
                    _CustomControlWizard = new WizardBarrelVault();
                    break;
                case WizardEnum.CrossVaults:
                    _CustomControlWizard = new WizardCrossVault();
                    break;
                case WizardEnum.DomicalVaults:
                    _CustomControlWizard = new WizardDomicalVault();
                    break;
                case WizardEnum.CloisterVaults:
                    _CustomControlWizard = new WizardCloisterVault();
                    break;
                case WizardEnum.SpecchioVaults:
                    _CustomControlWizard = new WizardSpecchioVault();
                    break;
                // These kinds build no control, so the grid stays empty and IsValid keeps its
                // default of true, letting OK accept.
                case WizardEnum.IndependentVaults:
                    break;
                case WizardEnum.PlainFaceWallShape:
                    break;
                case WizardEnum.PlainFaceGeometryOvertons:
                    break;
                case WizardEnum.PlainFaceMesh:
                    break;
                case WizardEnum.PlainFaceRigid:
                    break;
                case WizardEnum.PlainFaceShape:
                    break;
                case WizardEnum.MasonryColumn:
                    break;
                case WizardEnum.TimberFloor:
                    break;
                case WizardEnum.ReinforceConcreteFloor:
                    break;
            }
            if (_CustomControlWizard != null)
            {
                Grid.SetRow(_CustomControlWizard, 0);
                Grid.SetColumn(_CustomControlWizard, 0);
                // The grid is centered rather than stretched, so the control keeps its own size,
                // which Window_Loaded then reads to fit the window.
                this.mainGrid.VerticalAlignment = VerticalAlignment.Center;
                this.mainGrid.HorizontalAlignment = HorizontalAlignment.Center;
                this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
                this.mainGrid.Children.Add(_CustomControlWizard);
            }

           // Hiding OK leaves no way shown here to set DialogResult to true, so closing a locked
           // model always restores the saved data.
           if (_model.IsLocked)
            {
                ButtonOk.Visibility = Visibility.Collapsed;
            }
        }
        private bool IsValid()
        {
            /// <summary>Check if geometry definition is valid.</summary>
            bool valid = true;
            string message = "";
            // Only the arch, dome and barrel vault controls are asked to validate; every other
            // kind leaves valid true and message empty.
            switch (_model.Wizard)
            {
                case WizardEnum.PlainMesh:
                    break;
                case WizardEnum.Arch:
                    valid = (_CustomControlWizard as WizardArch).IsValid(out message);
                    break;
                case WizardEnum.Dome:
                    valid = (_CustomControlWizard as WizardDome).IsValid(out message);
                    break;
                case WizardEnum.BarrelVaults:
                    valid = (_CustomControlWizard as WizardBarrelVault).IsValid(out message);
                    break;
                case WizardEnum.CrossVaults:
                    break;
                case WizardEnum.DomicalVaults:
                    break;
                case WizardEnum.CloisterVaults:
                    break;
                case WizardEnum.SpecchioVaults:
                    break;
                case WizardEnum.IndependentVaults:
                    break;
                case WizardEnum.PlainFaceWallShape:
                    break;
                case WizardEnum.PlainFaceGeometryOvertons:
                    break;
                case WizardEnum.PlainFaceMesh:
                    break;
                case WizardEnum.PlainFaceRigid:
                    break;
                case WizardEnum.PlainFaceShape:
                    break;
                case WizardEnum.MasonryColumn:
                  
                    break;
                case WizardEnum.TimberFloor:
                    break;
                case WizardEnum.ReinforceConcreteFloor:
                    break;
                default:
                    break;
            }
            if (!valid)
            {
                // The control's own message is shown; with valid true nothing is shown.
                MessageBoxWindow.Show(message, "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            return valid;
        }
        #region event
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // An invalid form keeps the window open with DialogResult unset, so the user can
            // correct the values.
            if (IsValid())
            {
                DialogResult = true;
                this.Close();
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            /// <summary>Check if User has rejected settings.</summary>
            if (DialogResult != true)
            {
               // This covers every unaccepted close, including the title-bar close, and discards
               // the control's changes in favour of the copy from init.
               _model.WizardData = _wizardDataOld;
            }
        }
        private void GridSplitter1_MouseEnter(object sender, MouseEventArgs e)
        {
            // The override cursor applies across the application until it is reset;
            // GridSplitter1_MouseLeave sets it back to the arrow.
            Mouse.OverrideCursor = Cursors.ScrollNS;
        }
        private void GridSplitter2_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.ScrollWE;
        }
        private void GridSplitter1_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Skipped when there is no control or it has not been laid out yet, which shows as a
            // zero width.
            if (CustomControlWizard != null && CustomControlWizard.ActualWidth > 0)
            {
                // 2*Left+Width is twice the window's horizontal center, so the center survives
                // resizing. For example, Left 100 and Width 800 give 1000; a new Width of 620 then
                // gives Left (1000-620)/2 = 190, keeping the center at 500.
                double widthold = 2 * Left + Width;
                double heightold = 2 * Top + Height;
                // The new size is the control's rendered size plus fixed extras of 20 in width and
                // 60 in height.
                Width = CustomControlWizard.ActualWidth + 20;
                Height = CustomControlWizard.ActualHeight + 60;
                Left = (widthold - Width) / 2;
                Top = (heightold - Height) / 2;
            }
        }
        #endregion event
    }
}
