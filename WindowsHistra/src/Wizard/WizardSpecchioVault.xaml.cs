/*
 * Collects and validates the inputs of a Specchio vault, with L3–L5 hidden at construction.
 * CheckBoxMode only toggles the visibility of L3–L5 and derives no values. checkBoxPiers enables
 * the pier group. IsValid checks every field regardless of either checkbox.
 */
using CommonIDEControls.CustomStandard;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using UtilityLibrary.Matematics;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Logica di interazione per WizardSpecchioVault.xaml
    /// </summary>
    public partial class WizardSpecchioVault : UserControl
    {
        private bool _suspendEvents;
        public WizardSpecchioVault()
        {
            // Set across InitializeComponent so CheckBoxMode events raised while the XAML applies
            // its initial state leave the layout alone; the lines below then set the starting
            // layout directly.
            _suspendEvents = true;
            InitializeComponent();

            // Starts with L3–L5 hidden, the same layout that CheckBoxMode_Checked produces.
            LabelL3.Visibility = Visibility.Hidden;
            LabelL4.Visibility = Visibility.Hidden;
            LabelL5.Visibility = Visibility.Hidden;
            UnitsControlL3.Visibility = Visibility.Hidden;
            UnitsControlL4.Visibility = Visibility.Hidden;
            UnitsControlL5.Visibility = Visibility.Hidden;

            _suspendEvents = false;

            init();
        }

        private void init()
        {
            GroupBoxPiers.IsEnabled = false;
        }

        /// <summary>
        /// Only visibility changes here; the values of L3–L5 are kept as entered.
        /// </summary>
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
        }

        /// <summary>
        /// Shows L3–L5 again with whatever values they held while hidden.
        /// </summary>
        private void CheckBoxMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            LabelL3.Visibility = Visibility.Visible;
            LabelL4.Visibility = Visibility.Visible;
            LabelL5.Visibility = Visibility.Visible;
            UnitsControlL3.Visibility = Visibility.Visible;
            UnitsControlL4.Visibility = Visibility.Visible;
            UnitsControlL5.Visibility = Visibility.Visible;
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
            // Neither checkbox limits validation: L3–L5 and the pier fields are checked even when
            // hidden or disabled, and &= runs every call.
            isValid &= UnitsControldR.GetIsValid("dR", ref message);
            isValid &= UnitsControlF.GetIsValid("f", ref message);
            isValid &= UnitsControlL1.GetIsValid("L1", ref message);
            isValid &= UnitsControlL2.GetIsValid("L2", ref message);
            isValid &= UnitsControlL3.GetIsValid("L3", ref message);
            isValid &= UnitsControlL4.GetIsValid("L4", ref message);
            isValid &= UnitsControlL5.GetIsValid("L5", ref message);
            isValid &= UnitsControlLmax.GetIsValid("Lmax", ref message);
            isValid &= UnitsControlPiersH.GetIsValid("Hi", ref message);
            isValid &= UnitsControlPiersT.GetIsValid("Ti", ref message);
            isValid &= UnitsControlT0.GetIsValid("t0", ref message);
            isValid &= UnitsControlT1.GetIsValid("t1", ref message);
            return isValid;
        }
    }
}
