/*
 * Collects and validates the dimensions of a cloister vault, keeping side L5 and its upper limit
 * derived from sides L1–L4. When CheckBoxMode is checked, L3–L5 are hidden, and L3 and L4 mirror
 * L1 and L2. When it is unchecked, all five sides are shown and editable. Every side's
 * ValueChanged handler goes to SetExtremeValues, which recomputes the L5 cap and, in checked mode,
 * refreshes the mirrored values under the _suspendEvents guard. IsValid reports whether the inputs
 * are valid and skips L3–L5 while they are hidden.
 */
using CommonIDEControls.CustomStandard;
using System;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary.Matematics;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Logica di interazione per WizardCloisterVault.xaml
    /// </summary>
    public partial class WizardCloisterVault : UserControl
    {
        /// <summary>
        /// Set while the XAML loads and while SetExtremeValues writes values, so the mode handlers
        /// and the nested ValueChanged path ignore events that the code itself causes.
        /// </summary>
        private bool _suspendEvents;
        public WizardCloisterVault()
        {
            // Raised before InitializeComponent so Checked or Unchecked events fired while the
            // XAML applies its initial state do not run the layout code; init clears it at its
            // end.
            _suspendEvents = true;
            InitializeComponent();

            init();
        }

        private void init()
        {
            LabelL3.Visibility = Visibility.Hidden;
            LabelL4.Visibility = Visibility.Hidden;
            LabelL5.Visibility = Visibility.Hidden;
            UnitsControlL3.Visibility = Visibility.Hidden;
            UnitsControlL4.Visibility = Visibility.Hidden;
            UnitsControlL5.Visibility = Visibility.Hidden;
            // L5 starts derived from L1 and L2 through Operations.sqrt of the summed Operations.sq
            // terms; here it is set before its cap, and L3 and L4 still hold their XAML values.
            UnitsControlL5.Value = Operations.sqrt(Operations.sq(UnitsControlL1.Value) + Operations.sq(UnitsControlL2.Value));
            // The cap for L5 is the smaller of L1+L4 and L2+L3; for example, L1=3, L2=4, L3=3 and
            // L4=4 give min(7, 7) = 7.
            UnitsControlL5.MaxValue = Math.Min(UnitsControlL1.Value + UnitsControlL4.Value, UnitsControlL2.Value + UnitsControlL3.Value);
            // Pier inputs stay disabled until checkBoxPiers is checked.
            GroupBoxPiers.IsEnabled = false;

            _suspendEvents = false;
        }

        private void CheckBoxMode_Checked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            LabelL3.Visibility = Visibility.Hidden;
            LabelL4.Visibility = Visibility.Hidden;
            LabelL5.Visibility = Visibility.Hidden;
            UnitsControlL3.Visibility = Visibility.Hidden;
            UnitsControlL4.Visibility = Visibility.Hidden;
            UnitsControlL5.Visibility = Visibility.Hidden;
            // L3 and L4 are overwritten before the cap is computed, so the cap uses the mirrored
            // values.
            UnitsControlL3.Value = UnitsControlL1.Value;
            UnitsControlL4.Value = UnitsControlL2.Value;
            UnitsControlL5.MaxValue = Math.Min(UnitsControlL1.Value + UnitsControlL4.Value, UnitsControlL2.Value + UnitsControlL3.Value);
            UnitsControlL5.Value = Operations.sqrt(Operations.sq(UnitsControlL1.Value) + Operations.sq(UnitsControlL2.Value));
        }

        private void CheckBoxMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // Reveals L3–L5 and recomputes the cap from the L3 and L4 values currently held, which
            // after checked mode are the copies of L1 and L2.
            LabelL3.Visibility = Visibility.Visible;
            LabelL4.Visibility = Visibility.Visible;
            LabelL5.Visibility = Visibility.Visible;
            UnitsControlL3.Visibility = Visibility.Visible;
            UnitsControlL4.Visibility = Visibility.Visible;
            UnitsControlL5.Visibility = Visibility.Visible;
            UnitsControlL5.MaxValue = Math.Min(UnitsControlL1.Value + UnitsControlL4.Value, UnitsControlL2.Value + UnitsControlL3.Value);
            UnitsControlL5.Value = Operations.sqrt(Operations.sq(UnitsControlL1.Value) + Operations.sq(UnitsControlL2.Value));
        }

        private void checkBoxPiers_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiers.IsEnabled = true;
        }

        private void checkBoxPiers_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiers.IsEnabled = false;
        }

        internal bool IsValid(out string message)
        {
            bool isValid = true;
            message = "";
            // &= does not short-circuit, so every GetIsValid call runs even after a failure, and
            // each receives the shared message by reference.
            isValid &= UnitsControlF.GetIsValid("f", ref message);
            isValid &= UnitsControlL1.GetIsValid("L1", ref message);
            isValid &= UnitsControlL2.GetIsValid("L2", ref message);
            // L3–L5 are validated only in unchecked mode, when they are visible and entered by the
            // user.
            if (!CheckBoxMode.IsChecked.Value)
            {
                isValid &= UnitsControlL3.GetIsValid("L3", ref message);
                isValid &= UnitsControlL4.GetIsValid("L4", ref message);
                isValid &= UnitsControlL5.GetIsValid("L5", ref message);
            }
            isValid &= UnitsControlLmax.GetIsValid("Lmax", ref message);
            isValid &= UnitsControlPiersH.GetIsValid("Hi", ref message);
            isValid &= UnitsControlPiersT.GetIsValid("Ti", ref message);
            isValid &= UnitsControlT0.GetIsValid("t0", ref message);
            isValid &= UnitsControlT1.GetIsValid("t1", ref message);
            return isValid;
        }

        /// <summary>
        /// All five side handlers route to SetExtremeValues, so an edit to any side refreshes the
        /// L5 cap.
        /// </summary>
        private void UnitsControlL1_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetExtremeValues();
        }

        private void UnitsControlL2_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetExtremeValues();
        }

        private void UnitsControlL3_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetExtremeValues();
        }

        private void UnitsControlL4_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetExtremeValues();
        }

        private void UnitsControlL5_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetExtremeValues();
        }

        /// <summary>
        /// Every side change runs this; in checked mode it copies L1 and L2 into the hidden sides
        /// and resets L5 to the diagonal under its cap.
        /// </summary>
        private void SetExtremeValues()
        {
            // In unchecked mode only the cap changes; this branch does not look at _suspendEvents
            // because it writes no side values.
            if (!CheckBoxMode.IsChecked.Value)
                UnitsControlL5.MaxValue = Math.Min(UnitsControlL1.Value + UnitsControlL4.Value, UnitsControlL2.Value + UnitsControlL3.Value);
            else if (!_suspendEvents)
            {
                // The guard is set before writing L3, L4 and L5 so any ValueChanged they raise
                // returns without re-entering this branch; finally clears it even if an assignment
                // throws.
                _suspendEvents = true;
                try
                {
                    UnitsControlL3.Value = UnitsControlL1.Value;
                    UnitsControlL4.Value = UnitsControlL2.Value;
                    UnitsControlL5.MaxValue = Math.Min(UnitsControlL1.Value + UnitsControlL4.Value, UnitsControlL2.Value + UnitsControlL3.Value);
                    UnitsControlL5.Value = Operations.sqrt(Operations.sq(UnitsControlL1.Value) + Operations.sq(UnitsControlL2.Value));
                }
                finally
                {
                    _suspendEvents = false;
                }
            }
        }

    }
}
