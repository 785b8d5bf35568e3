/*
 * A WPF user control that edits the dome wizard's parameters: radii R1, R2 and R3, the heights and
 * thicknesses of the bottom and top drums and the top dome, and the openings of each drum. Either
 * constructor binds it to a Model, and init copies the stored wizard values into the controls. The
 * value-changed handlers keep dependent maximums in step with the values they derive from. IsValid
 * checks the controls of the sections that are switched on, and only when every check passes does
 * it write all control values back into the wizard data. The checkbox handlers enable or disable
 * sections, and unchecking a parent section cascades to the sections inside it.
 */
using ModelLibrary;
using ResourcesManager;
using System;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using ModelManagement;
using ModelLibrary.Wizard;
using UtilityLibrary.Tipi;

namespace WindowsHistra.Wizard
{
    public partial class WizardDome : UserControl
    {
        #region Fields

        /// <summary>
        /// Set by both constructors and never replaced; its WizardData is the object behind wiz.
        /// </summary>
        private Model _model;

        #endregion //Fields

        #region Properties

        /// <summary>
        /// WizardData must be a ModelLibrary.Wizard.WizardDome: the as cast gives null for any
        /// other type, and the first member access in init would then throw NullReferenceException.
        /// </summary>
        internal ModelLibrary.Wizard.WizardDome wiz { get { return _model.WizardData as ModelLibrary.Wizard.WizardDome; } }

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// Builds a fresh Model for this wizard and initializes it from the roaming session path.
        /// It sets the masonry material key on the wizard data before the controls are created.
        /// </summary>
        public WizardDome()
        {
            _model = new Model(WizardEnum.WizardDome, false);
            ModelManagement.ModelOperations.Init(_model, DefaultValues.pathSessionRoaming, "", true, false);

            wiz.MasonryMaterialKey = _model.Collections.MasonryMaterialKey();

            InitializeComponent();
            init();
        }

        /// <summary>
        /// Uses the caller's model as given, without calling ModelOperations.Init or setting the
        /// material key, so the caller must supply ready wizard data.
        /// </summary>
        public WizardDome(Model m)
        {
            _model = m;
            // Named controls exist only after InitializeComponent, so init must come after it.
            InitializeComponent();
            init();
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// First sets a baseline of enabled states, then loads values. In WPF, setting IsChecked to
        /// true raises Checked, so any attached Checked handler can re-enable sections that this
        /// baseline disables.
        /// </summary>
        private void init()
        {
            GroupBoxDomeTop.IsEnabled = false;

            GroupBoxDrumTop.IsEnabled = false;
            CheckBoxDrumTopOpening.IsEnabled = false;
            GroupBoxDrumTopOpening.IsEnabled = false;

            GroupBoxDomeBottom.IsEnabled = true;

            GroupBoxDrumBottom.IsEnabled = false;
            CheckBoxDrumBottomOpening.IsEnabled = false;
            GroupBoxDrumBottomOpening.IsEnabled = false;

            // Dome top starts unchecked and disabled. Its stored state is restored further down,
            // after drum top, whose Checked handler is what enables this checkbox.
            CheckBoxDomeTop.IsChecked = false;
            CheckBoxDomeTop.IsEnabled = false;

            UnitsControlR1.Value = wiz.R1;
            UnitsControlR2.Value = wiz.R2;
            UnitsControlLmax.Value = wiz.Lmax;

            CheckBoxDrumBottom.IsChecked = wiz.DrumBottom;
            UnitsControlH1.Value = wiz.H1;
            UnitsControlT0.Value = wiz.T0;
            UnitsControlT1.Value = wiz.T1;

            // The direction is set first and the R3 maximum computed next, before R3 is loaded, so
            // the stored R3 is held against the right radius. For example, with direction 0 and R1
            // = 100, the bound is 96.
            ComboBoxDirR3.SelectedIndex = wiz.ComboBoxDirR3;
            UnitsControlR3_SetMaxValue();
            UnitsControlR3.Value = wiz.R3;

            UnitsControlH2.Value = wiz.H2;
            UnitsControlT2.Value = wiz.T2;
            UnitsControlT3.Value = wiz.T3;

            CheckBoxDrumBottomOpening.IsChecked = wiz.DrumBottomOpening;
            UnitsControlDrumBotNumOpening.Value = wiz.DrumBotNumOpening;
            // Each opening may span at most its equal share of the circle. For example, 4 openings
            // give a 90 degree maximum. This is float division, so a count of 0 yields Infinity
            // rather than an exception.
            UnitsControlDrumBotAlfa.MaxValue = 360f / UnitsControlDrumBotNumOpening.Value;
            UnitsControlDrumBotAlfa.Value = wiz.DrumBotAlfa;
            UnitsControlDrumBotZmin.Value = wiz.DrumBotZmin;

            // The bound is set before the stored height is assigned. With H1 = 300 and Zmin = 100,
            // the opening height is capped at 200.
            UnitsControlDrumBotH_SetMax();
            UnitsControlDrumBotH.Value = wiz.DrumBotH;

            CheckBoxDrumTop.IsChecked = wiz.DrumTop;
            UnitsControlH3.Value = wiz.H3;
            UnitsControlT4.Value = wiz.T4;
            UnitsControlT5.Value = wiz.T5;

            CheckBoxDrumTopOpening.IsChecked = wiz.DrumTopOpening;
            UnitsControlDrumTopNumOpening.Value = wiz.DrumTopNumOpening;
            UnitsControlDrumTopAlfa.MaxValue = 360f / UnitsControlDrumTopNumOpening.Value;
            UnitsControlDrumTopAlfa.Value = wiz.DrumTopAlfa;
            UnitsControlDrumTopZmin.Value = wiz.DrumTopZmin;

            UnitsControlDrumTopH_SetMax();
            UnitsControlDrumTopH.Value = wiz.DrumTopH;

            CheckBoxDomeTop.IsChecked = wiz.DomeTop;
            UnitsControlH4.Value = wiz.H4;
            UnitsControlT6.Value = wiz.T6;
            UnitsControlT7.Value = wiz.T7;
        }

        /// <summary>
        /// Uses non-short-circuit &amp;= so that every GetIsValid call runs and all of them share
        /// the same message by ref, even after a failure. On failure nothing is written to wiz.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool b = true;
            message = "";

            // IsChecked is bool?, so .Value throws if a checkbox is ever left in the indeterminate
            // (null) state.
            if (CheckBoxDrumBottomOpening.IsChecked.Value)
            {
                b &= UnitsControlDrumBotAlfa.GetIsValid("Alpha", ref message);
                b &= UnitsControlDrumBotNumOpening.GetIsValid("Nb", ref message);
                b &= UnitsControlDrumBotH.GetIsValid("Hb2", ref message);
                b &= UnitsControlDrumBotZmin.GetIsValid("Hb1", ref message);
            }

            if (CheckBoxDrumTopOpening.IsChecked.Value)
            {
                b &= UnitsControlDrumTopAlfa.GetIsValid("Beta", ref message);
                b &= UnitsControlDrumTopNumOpening.GetIsValid("Nt", ref message);
                b &= UnitsControlDrumTopH.GetIsValid("Ht2", ref message);
                b &= UnitsControlDrumTopZmin.GetIsValid("Ht1", ref message);
            }

            if (CheckBoxDrumBottom.IsChecked.Value)
            {
                b &= UnitsControlH1.GetIsValid("H1", ref message);
            }

            // H2, t2 and t3 are checked without any condition: they belong to the dome bottom
            // section, which init keeps enabled and no handler here disables.
            b &= UnitsControlH2.GetIsValid("H2", ref message);

            if (CheckBoxDrumTop.IsChecked.Value)
            {
                b &= UnitsControlH3.GetIsValid("H3", ref message);
            }

            if (CheckBoxDomeTop.IsChecked.Value)
            {
                b &= UnitsControlH4.GetIsValid("H4", ref message);
            }


            b &= UnitsControlLmax.GetIsValid("Lmax", ref message);
            b &= UnitsControlR1.GetIsValid("R1", ref message);
            b &= UnitsControlR2.GetIsValid("R2", ref message);
            b &= UnitsControlR3.GetIsValid("R3", ref message);

            if (CheckBoxDrumBottom.IsChecked.Value)
            {
                b &= UnitsControlT0.GetIsValid("t0", ref message);
                b &= UnitsControlT1.GetIsValid("t1", ref message);
            }
            b &= UnitsControlT2.GetIsValid("t2",  ref message);
            b &= UnitsControlT3.GetIsValid("t3",  ref message);

            if (CheckBoxDrumTop.IsChecked.Value)
            {
                b &= UnitsControlT4.GetIsValid("t4", ref message);
                b &= UnitsControlT5.GetIsValid("t5", ref message);
            }
                     

            if (CheckBoxDomeTop.IsChecked.Value)
            {
                b &= UnitsControlT6.GetIsValid("t6", ref message);
                b &= UnitsControlT7.GetIsValid("t7", ref message);
            }

            // Values from disabled sections are written too, so wiz keeps the last entered numbers
            // even when their section is switched off.
            if (b)
            {
                wiz.R1 = UnitsControlR1.Value;
                wiz.R2 = UnitsControlR2.Value;
                wiz.Lmax = UnitsControlLmax.Value;

                wiz.DrumBottom = CheckBoxDrumBottom.IsChecked.Value;
                wiz.H1 = UnitsControlH1.Value;
                wiz.T0 = UnitsControlT0.Value;
                wiz.T1 = UnitsControlT1.Value;

                wiz.ComboBoxDirR3 = ComboBoxDirR3.SelectedIndex;
                wiz.R3 = UnitsControlR3.Value;

                wiz.H2 = UnitsControlH2.Value;
                wiz.T2 = UnitsControlT2.Value;
                wiz.T3 = UnitsControlT3.Value;

                wiz.DrumBottomOpening = CheckBoxDrumBottomOpening.IsChecked.Value;
                // Convert.ToInt32 rounds to the nearest integer, with ties to even, so 2.5 is
                // stored as 2 and 3.5 as 4.
                wiz.DrumBotNumOpening = Convert.ToInt32(UnitsControlDrumBotNumOpening.Value);
                wiz.DrumBotAlfa = UnitsControlDrumBotAlfa.Value;
                wiz.DrumBotZmin = UnitsControlDrumBotZmin.Value;
                wiz.DrumBotH = UnitsControlDrumBotH.Value;

                wiz.DrumTop = CheckBoxDrumTop.IsChecked.Value;
                wiz.H3 = UnitsControlH3.Value;
                wiz.T4 = UnitsControlT4.Value;
                wiz.T5 = UnitsControlT5.Value;

                wiz.DrumTopOpening = CheckBoxDrumTopOpening.IsChecked.Value;
                wiz.DrumTopNumOpening = Convert.ToInt32(UnitsControlDrumTopNumOpening.Value);
                wiz.DrumTopAlfa = UnitsControlDrumTopAlfa.Value;
                wiz.DrumTopZmin = UnitsControlDrumTopZmin.Value;
                wiz.DrumTopH = UnitsControlDrumTopH.Value;

                wiz.DomeTop = CheckBoxDomeTop.IsChecked.Value;
                wiz.H4 = UnitsControlH4.Value;
                wiz.T6 = UnitsControlT6.Value;
                wiz.T7 = UnitsControlT7.Value;
            }

            return b;
        }

        /// <summary>
        /// Enables the opening and dome top checkboxes but leaves them unchecked.
        /// </summary>
        private void CheckBoxDrumTop_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumTop.IsEnabled = true;
            CheckBoxDrumTopOpening.IsEnabled = true;
            CheckBoxDomeTop.IsEnabled = true;
        }

        /// <summary>
        /// Clearing the child checkboxes raises their Unchecked handlers, which disable the opening
        /// and dome top group boxes. Turning the drum off therefore switches off everything that
        /// sits on it.
        /// </summary>
        private void CheckBoxDrumTop_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumTop.IsEnabled = false;
            
            CheckBoxDrumTopOpening.IsChecked = false;
            CheckBoxDrumTopOpening.IsEnabled = false;

            CheckBoxDomeTop.IsChecked = false;
            CheckBoxDomeTop.IsEnabled = false;
        }

        /// <summary>
        /// Only a Checked handler exists for the dome bottom, so nothing here disables that group.
        /// </summary>
        private void CheckBoxDomeBottom_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxDomeBottom.IsEnabled = true;
        }
                
        /// <summary>
        /// Clears the opening checkbox as well, so bottom openings cannot stay checked while the
        /// bottom drum is off.
        /// </summary>
        private void CheckBoxDrumBottom_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumBottom.IsEnabled = false;

            CheckBoxDrumBottomOpening.IsChecked = false;
            CheckBoxDrumBottomOpening.IsEnabled = false;
        }

        private void CheckBoxDrumBottom_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumBottom.IsEnabled = true;
            CheckBoxDrumBottomOpening.IsEnabled = true;
        }
                        
        private void CheckBoxDomeTop_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxDomeTop.IsEnabled = false;
        }

        private void CheckBoxDomeTop_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxDomeTop.IsEnabled = true;
        }
                
        private void CheckBoxDrumBottomOpening_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumBottomOpening.IsEnabled = true;
        }

        private void CheckBoxDrumBottomOpening_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumBottomOpening.IsEnabled = false;
        }

        private void CheckBoxDrumTopOpening_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumTopOpening.IsEnabled = true;
        }

        private void CheckBoxDrumTopOpening_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxDrumTopOpening.IsEnabled = false;
        }

        /// <summary>
        /// Index 0 pairs WizardDome2 with the no-R3 version of WizardDome3, and any other index
        /// does the reverse, so R3 is drawn only on the image for the chosen direction. The R3
        /// bound is then recomputed because it depends on that direction.
        /// </summary>
        private void ComboBoxDirR3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxDirR3.SelectedIndex == 0)
            {
                this.Image1.Source = null;
                this.Image1.Source = ResourcesManager.ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/WizardDome2.png");
                this.Image2.Source = null;
                this.Image2.Source = ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/WizardDome3_noR3.png");
            }
            else
            {
                this.Image1.Source = null;
                this.Image1.Source = ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/WizardDome2_noR3.png");
                this.Image2.Source = null;
                this.Image2.Source = ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/WizardDome3.png");
            }

            UnitsControlR3_SetMaxValue();
        }

        /// <summary>
        /// The opening must fit in the drum, so its height is capped at the drum height minus the
        /// opening start. The current value is lowered before the cap is applied. For example, H1 =
        /// 300, Zmin = 250 and height 80 give max 50 and height 50. If Zmin exceeds H1, the cap is
        /// negative.
        /// </summary>
        private void UnitsControlDrumBotH_SetMax()
        {
            float maxH = UnitsControlH1.Value - UnitsControlDrumBotZmin.Value;

            if (UnitsControlDrumBotH.Value > maxH) UnitsControlDrumBotH.Value = maxH;
            UnitsControlDrumBotH.MaxValue = maxH;
        }

        /// <summary>
        /// Same rule for the top drum, using H3 and the top opening start.
        /// </summary>
        private void UnitsControlDrumTopH_SetMax()
        {
            float maxH = UnitsControlH3.Value - UnitsControlDrumTopZmin.Value;

            if (UnitsControlDrumTopH.Value > maxH) UnitsControlDrumTopH.Value = maxH;
            UnitsControlDrumTopH.MaxValue = maxH;
        }

        /// <summary>
        /// Left empty; changing the opening height changes no other bound.
        /// </summary>
        private void UnitsControlDrumTopH_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// Start height and drum height are the two inputs of the cap, so a change to either one
        /// recomputes it.
        /// </summary>
        private void UnitsControlDrumTopZmin_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlDrumTopH_SetMax();
        }

        private void UnitsControlH3_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlDrumTopH_SetMax();
        }

        private void UnitsControlDrumBotH_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
        }

        private void UnitsControlDrumBotZmin_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlDrumBotH_SetMax();
        }

        private void UnitsControlH1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlDrumBotH_SetMax();
        }

        /// <summary>
        /// Only the bound moves here. Unlike the height caps, the current angle is not lowered to
        /// meet it.
        /// </summary>
        private void UnitsControlDrumBotNumOpening_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlDrumBotAlfa.MaxValue = 360f / UnitsControlDrumBotNumOpening.Value;
        }

        private void UnitsControlDrumTopNumOpening_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlDrumTopAlfa.MaxValue = 360f / UnitsControlDrumTopNumOpening.Value;
        }

        /// <summary>
        /// R1 and R2 are the two possible references for the R3 bound, so a change to either one
        /// recomputes it.
        /// </summary>
        private void UnitsControlR1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlR3_SetMaxValue();
        }

        private void UnitsControlR2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlR3_SetMaxValue();
        }

        /// <summary>
        /// The R3 bound is the radius for the selected direction minus 4: R1 for index 0, R2
        /// otherwise. An R3 above the bound is set one below it. For example, R1 = 100 and R3 = 98
        /// give bound 96 and R3 = 95. The validation mode is reassigned on every call.
        /// </summary>
        private void UnitsControlR3_SetMaxValue()
        {
            float maxR3;
            if (ComboBoxDirR3.SelectedIndex == 0)
            {
                maxR3 = UnitsControlR1.Value;
            }
            else
            {
                maxR3 = UnitsControlR2.Value;
            }

            maxR3 = maxR3 - 4;
            if (UnitsControlR3.Value > maxR3) UnitsControlR3.Value = maxR3 - 1;

            UnitsControlR3.MaxValue = maxR3;
            UnitsControlR3.Validation = ValidationTypeEnum.ValidMinBorderMaxBorder2;
        }

        #endregion //Methods
    }
}
