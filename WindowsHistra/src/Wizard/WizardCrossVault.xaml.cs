/*
 * A WPF user control for the cross-vault wizard step that shows or hides length inputs and enables
 * or disables input groups as its check boxes change, then validates every numeric input.
 * Construction suppresses the mode check box handlers while the XAML loads. It then hides L3 to L5
 * and disables the diagonal-arch and pier groups. Checking the diagonal-arch box forces the mode
 * box on and locks it. IsValid asks each units control to check itself under a short label.
 */
using System.Windows;
using System.Windows.Controls;
using ModelLibrary;
using UtilityLibrary;
using IDEcontrols;
using XNALibrary;
using System.Xml.Serialization;
using ResourcesManager;
using CommonIDEControls.CustomStandard;
using CommonIDEControls;
using LanguageManager;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// WizardCrossVault.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WizardCrossVault : UserControl
    {
        /// <summary>
        /// While true, CheckBoxMode's Checked and Unchecked handlers return at once, so events
        /// raised while InitializeComponent runs do not change visibility.
        /// </summary>
        bool _suspendEvents = false;

        public WizardCrossVault()
        {
            _suspendEvents = true;
            InitializeComponent();
            _suspendEvents = false;
            // Runs after the flag is cleared, so the starting layout comes from init and not from
            // any handler that fired during loading.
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
            GroupBoxArchiDiagonali.IsEnabled = false;
            GroupBoxPiers.IsEnabled = false;
        }

        #region Events

        private void CheckBoxMode_Checked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            LabelL3.Visibility = Visibility.Hidden;
            LabelL4.Visibility = Visibility.Hidden;
            LabelL5.Visibility = Visibility.Hidden;
            UnitsControlL3.Visibility = Visibility.Hidden;
            UnitsControlL4.Visibility = Visibility.Hidden;
            UnitsControlL5.Visibility = Visibility.Hidden;

        }

        private void CheckBoxMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents) return;

            LabelL3.Visibility = Visibility.Visible;
            LabelL4.Visibility = Visibility.Visible;
            LabelL5.Visibility = Visibility.Visible;
            UnitsControlL3.Visibility = Visibility.Visible;
            UnitsControlL4.Visibility = Visibility.Visible;
            UnitsControlL5.Visibility = Visibility.Visible;
  
        }

        private void checkBoxArchiDiagonali_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxArchiDiagonali.IsEnabled = true;
            // If the mode box was unchecked, setting IsChecked raises CheckBoxMode_Checked, which
            // hides L3 to L5. Disabling the box stops the user from unchecking it while diagonal
            // arches are on.
            CheckBoxMode.IsChecked = true;
            CheckBoxMode.IsEnabled = false;
        }

        private void checkBoxArchiDiagonali_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxArchiDiagonali.IsEnabled = false;
            // The mode box is re-enabled but stays checked, so L3 to L5 remain hidden until the
            // user unchecks it.
            CheckBoxMode.IsEnabled = true;
        }

        private void checkBoxPiers_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiers.IsEnabled = true;
        }

        private void checkBoxPiers_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiers.IsEnabled = false;
        }

        /// <summary>
        /// Uses &amp;= rather than &amp;&amp; so every control is checked even after one fails, and
        /// each can append to the shared message through ref. The result is true only if all pass.
        /// Hidden or disabled controls, such as L3 to L5, the diagonal group and the piers, are
        /// still validated.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool ret = true;
            message = "";
            ret &= UnitsControlArchiLateraliT0.GetIsValid("Tp0", ref message);
            ret &= UnitsControlArchiLateraliT1.GetIsValid("Tp1", ref message);
            ret &= UnitsControlArchiLateraliW.GetIsValid("Wp", ref message);
            ret &= UnitsControlF.GetIsValid("f", ref message);

            ret &= UnitsControlArchiDiagonaliT0.GetIsValid("Td0", ref message);
            ret &= UnitsControlArchiDiagonaliT1.GetIsValid("Td1", ref message);
            ret &= UnitsControlArchiDiagonaliW.GetIsValid("Wd", ref message);

            ret &= UnitsControlL1.GetIsValid("L1", ref message);
            ret &= UnitsControlL2.GetIsValid("L2", ref message);
            ret &= UnitsControlL3.GetIsValid("L3", ref message);
            ret &= UnitsControlL4.GetIsValid("L4", ref message);
            ret &= UnitsControlL5.GetIsValid("L5", ref message);
            ret &= UnitsControlLmax.GetIsValid("Lmax", ref message);

            ret &= UnitsControlPiersH.GetIsValid("Hi", ref message);
            ret &= UnitsControlPiersT.GetIsValid("Ti", ref message);

            ret &= UnitsControlT0.GetIsValid("t0", ref message);
            ret &= UnitsControlT1.GetIsValid("t1", ref message);
 
            return ret;

        }
        #endregion
    }
}
