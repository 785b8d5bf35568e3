/*
 * Collects and validates the inputs of a domical vault, and its handlers push D1 and D2 toward
 * being both zero or both non-zero. The CheckBoxMode handlers only test the guard. checkBoxPiers
 * enables the pier group, and the pier fields are validated only while it is checked.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using System.Windows;
using System.Windows.Controls;
using UtilityLibrary;
using UtilityLibrary.Matematics;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Logica di interazione per WizardDomicalVault.xaml
    /// </summary>
    public partial class WizardDomicalVault : UserControl
    {
        /// <summary>
        /// True while InitializeComponent runs, and while a D handler writes the other D value, so
        /// that handler's own ValueChanged returns at once.
        /// </summary>
        private bool _suspendEvents;
        public WizardDomicalVault()
        {
            _suspendEvents = true;
            InitializeComponent();
            // The guard is cleared before init, which only disables the pier group.
            _suspendEvents = false;
            init();
        }

        private void init()
        {
            GroupBoxPiers.IsEnabled = false;
        }
        
        private void CheckBoxMode_Checked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
        }

        private void CheckBoxMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;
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
            // &= does not short-circuit, so every field is checked and can add to the message.
            isValid &= UnitsControlD1.GetIsValid("D1", ref message);
            isValid &= UnitsControlD2.GetIsValid("D2", ref message);
            isValid &= UnitsControlF.GetIsValid("f", ref message);
            isValid &= UnitsControlL1.GetIsValid("L1", ref message);
            isValid &= UnitsControlL2.GetIsValid("L2", ref message);
            isValid &= UnitsControlLarco.GetIsValid("La", ref message);
            isValid &= UnitsControlLmax.GetIsValid("Lmax", ref message);
            // Pier height and thickness are checked only when piers are enabled.
            if (checkBoxPiers.IsChecked.Value)
            {
                isValid &= UnitsControlPiersH.GetIsValid("Hi", ref message);
                isValid &= UnitsControlPiersT.GetIsValid("Ti", ref message);
            }
            isValid &= UnitsControlT0.GetIsValid("t0", ref message);
            isValid &= UnitsControlT1.GetIsValid("t1", ref message);
            return isValid;
        }

        private void UnitsControlD1_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // The guard is set so the write to D2 below does not start the D2 handler writing back
            // to D1.
            _suspendEvents = true;
            // A zero in D1 forces D2 to zero after a notice. A non-zero D1 fills D2 only when D2
            // is still zero: D1=2 with D2=0 gives D2=2, but D2=5 stays 5.
            if (e.NewValue==0)
            {
                MessageBoxWindow.Show("D2 will be set to zero!", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                UnitsControlD2.Value = 0;
            }
            else
            {
                if (UnitsControlD2.Value == 0)
                    UnitsControlD2.Value = e.NewValue;
            }
            _suspendEvents = false;
        }

        private void UnitsControlD2_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            // Mirrors the D1 handler with the roles swapped: a zero in D2 zeroes D1, and a
            // non-zero D2 fills a D1 that is zero.
            _suspendEvents = true;
            if (e.NewValue == 0)
            {
                MessageBoxWindow.Show("D1 will be set to zero!", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                UnitsControlD1.Value = 0;
            }
            else
            {
                if (UnitsControlD1.Value == 0)
                    UnitsControlD1.Value = e.NewValue;
            }
            _suspendEvents = false;
        }
    }
}
