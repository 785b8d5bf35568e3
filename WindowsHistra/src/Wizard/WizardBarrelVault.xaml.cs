/*
 * Keeps a group of dimension inputs consistent with each other and with a set of option
 * checkboxes. The checkbox handlers enable or disable group boxes and switch between two layouts:
 * the rectangular one shows the top diameters and S spacings, the other shows L3–L5. Value-change
 * handlers set lower bounds on D1top/D2top and D1bot/D2bot and an upper bound on L5, so editing
 * one field changes the allowed range of another. While _suspendEvents is set, the layout handlers
 * do nothing; once it clears, the constructor applies the rectangular layout directly. IsValid
 * runs each relevant field's own check and combines the results.
 */
using CommonIDEControls.CustomStandard;
using System.Windows;
using System.Windows.Controls;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Logica di interazione per WizardBarrelVault.xaml
    /// </summary>
    public partial class WizardBarrelVault : UserControl
    {
        /// <summary>
        /// True only during construction, so the two CheckBoxRectangular handlers skip their layout
        /// changes for checkbox events raised while XAML loads and init sets values.
        /// </summary>
        private bool _suspendEvents;
        public WizardBarrelVault()
        {
            _suspendEvents = true;      
            InitializeComponent();
            init();
            _suspendEvents = false;    
            // Applies the rectangular layout by calling the handler directly, whatever
            // CheckBoxRectangular.IsChecked currently holds.
            CheckBoxRectangular_Checked(this, null);
        }
        /// <summary>
        /// Sets the three option boxes to false and gives each group box the same state, so all
        /// three groups start disabled. Reading IsChecked.Value cannot fail here because each box
        /// was just given a value.
        /// </summary>
        private void init()
        {
            CheckBoxArchiLaterali.IsChecked = false;
            CheckBoxPiedrittoSx.IsChecked = false;
            CheckBoxPiedrittoDx.IsChecked = false;
            GroupBoxArchiLaterali.IsEnabled = CheckBoxArchiLaterali.IsChecked.Value;
            GroupBoxPiedrittoSx.IsEnabled = CheckBoxPiedrittoSx.IsChecked.Value;
            GroupBoxPiedrittoDx.IsEnabled = CheckBoxPiedrittoDx.IsChecked.Value;
        }
        /// <summary>
        /// Uses &amp;= rather than &amp;&amp; so every check still runs after an earlier one fails.
        /// For example, if t0 and H1 both fail, both calls still see message and the result is
        /// false. L3–L5 are checked only when CheckBoxRectangular is unchecked, which is when the
        /// layout handlers make them visible.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool IsValid = true;

            // Each GetIsValid call gets this same string by ref, so any text one call writes is
            // passed on to the next.
            message = "";
            IsValid &= UnitsControlArchiLateraliT0.GetIsValid("t0", ref message);
            IsValid &= UnitsControlArchiLateraliT1.GetIsValid("t1", ref message);
            IsValid &= UnitsControlArchiLateraliW.GetIsValid("w'", ref message);
            IsValid &= UnitsControlF.GetIsValid("f", ref message);
            IsValid &= UnitsControlH1.GetIsValid("H1", ref message);
            IsValid &= UnitsControlH2.GetIsValid("H2", ref message);
            IsValid &= UnitsControlL1_.GetIsValid("L1", ref message);
            IsValid &= UnitsControlL2_.GetIsValid("L2", ref message);
            if (!(bool)CheckBoxRectangular.IsChecked)
            {
                IsValid &= UnitsControlL3_.GetIsValid("L3", ref message);
                IsValid &= UnitsControlL4_.GetIsValid("L4", ref message);
                IsValid &= UnitsControlL5_.GetIsValid("L5", ref message);
            }
            IsValid &= UnitsControlD1bot.GetIsValid("D1bot", ref message);
            IsValid &= UnitsControlD2bot.GetIsValid("D2bot", ref message);
            IsValid &= UnitsControlD1top.GetIsValid("D1top", ref message);
            IsValid &= UnitsControlD2top.GetIsValid("D2top", ref message);
            IsValid &= UnitsControlLmax.GetIsValid("Lmax", ref message);
            IsValid &= UnitsControlS1.GetIsValid("S1", ref message);
            IsValid &= UnitsControlS2.GetIsValid("S2", ref message);
            IsValid &= UnitsControlT0.GetIsValid("t0", ref message);
            IsValid &= UnitsControlT1.GetIsValid("t1", ref message);
            return IsValid;
        }

        private void CheckBoxPiedrittoSx_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiedrittoSx.IsEnabled = true;
        }

        private void CheckBoxPiedrittoSx_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiedrittoSx.IsEnabled = false;
        }

        private void CheckBoxPiedrittoDx_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiedrittoDx.IsEnabled = true;
        }

        private void CheckBoxPiedrittoDx_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxPiedrittoDx.IsEnabled = false;
        }

        /// <summary>
        /// Checking or unchecking both recompute the D top minimums, because SetMinvaluePiedritti
        /// takes the side-arch t0 into account only while this box is checked.
        /// </summary>
        private void CheckBoxArchiLaterali_Checked(object sender, RoutedEventArgs e)
        {
            GroupBoxArchiLaterali.IsEnabled = true;
            SetMinvaluePiedritti(true, true);
        }

        private void CheckBoxArchiLaterali_Unchecked(object sender, RoutedEventArgs e)
        {
            GroupBoxArchiLaterali.IsEnabled = false;
            SetMinvaluePiedritti(true, true);
        }

        /// <summary>
        /// Both t0 inputs feed the base height in SetMinvaluePiedritti, so a change to either
        /// recomputes both sides.
        /// </summary>
        private void UnitsControlT0_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMinvaluePiedritti(true, true);
        }
        private void UnitsControlArchiLateraliT0_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMinvaluePiedritti(true, true);
        }
        /// <summary>
        /// Keeps D1bot from going below the current D1top value. The same rule links D2bot to D2top
        /// in the next handler.
        /// </summary>
        private void UnitsControlD1top_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlD1bot.MinValue = UnitsControlD1top.Value;
        }
        private void UnitsControlD2top_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlD2bot.MinValue = UnitsControlD2top.Value;
        }
        /// <summary>
        /// S2 affects only the right-hand minimum and S1 only the left, so each handler updates
        /// just its own side.
        /// </summary>
        private void UnitsControlS2_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMinvaluePiedritti(false, true);
        }
        private void UnitsControlS1_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMinvaluePiedritti(true, false);
        }
        /// <summary>
        /// Sets D1top and/or D2top minimums to a base height plus S1 or S2. The base is the larger
        /// of the two t0 values when side arches are on, otherwise UnitsControlT0 alone. Example:
        /// side-arch t0 0.3, t0 0.25 and S1 0.1 give D1top.MinValue 0.4; with side arches off it
        /// would be 0.35. The left and right flags choose which minimum is written.
        /// </summary>
        private void SetMinvaluePiedritti(bool left, bool right)
        { 
            float HIntExtrados;
            if((bool)CheckBoxArchiLaterali.IsChecked)
            {
                HIntExtrados = System.Math.Max(UnitsControlArchiLateraliT0.Value, UnitsControlT0.Value);
            }
            else
            {
                HIntExtrados = UnitsControlT0.Value;
            }
            if (left)
            {
                UnitsControlD1top.MinValue = HIntExtrados + UnitsControlS1.Value;
            }
            if (right)
            {
                UnitsControlD2top.MinValue = HIntExtrados + UnitsControlS2.Value;
            }
        }

        /// <summary>
        /// Rectangular layout: hides L3–L5, enables the side-arch option, shows the shape selector,
        /// the top diameters and the S fields, and relabels the bottom diameters as "bot".
        /// </summary>
        private void CheckBoxRectangular_Checked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
            {
                return;
            }

            LabelL3.Visibility = Visibility.Hidden;
            LabelL4.Visibility = Visibility.Hidden;
            LabelL5.Visibility = Visibility.Hidden;

            UnitsControlL3_.Visibility = Visibility.Hidden;
            UnitsControlL4_.Visibility = Visibility.Hidden;
            UnitsControlL5_.Visibility = Visibility.Hidden;

            CheckBoxArchiLaterali.IsEnabled = true;

            LabelShape.Visibility = Visibility.Visible;
            ComboBoxShape.Visibility = Visibility.Visible;

            LabelD1bot.Content = "D1 bot =";
            LabelD2bot.Content = "D2 bot =";

            LabelD1top.Visibility = Visibility.Visible;
            LabelD2top.Visibility = Visibility.Visible;

            UnitsControlD1top.Visibility = Visibility.Visible;
            UnitsControlD2top.Visibility = Visibility.Visible;

            LabelS1.Visibility = Visibility.Visible;
            LabelS2.Visibility = Visibility.Visible;

            UnitsControlS1.Visibility = Visibility.Visible;
            UnitsControlS2.Visibility = Visibility.Visible;

            // When the box is checked, SetMaxValues leaves L5's limit unchanged.
            SetMaxValues();
        }

        /// <summary>
        /// Non-rectangular layout, the reverse of the checked handler. L3–L5 become visible, and
        /// the top diameters, S fields and shape selector are hidden.
        /// </summary>
        private void CheckBoxRectangular_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
            {
                return;
            }

            LabelL3.Visibility = Visibility.Visible;
            LabelL4.Visibility = Visibility.Visible;
            LabelL5.Visibility = Visibility.Visible;

            UnitsControlL3_.Visibility = Visibility.Visible;
            UnitsControlL4_.Visibility = Visibility.Visible;
            UnitsControlL5_.Visibility = Visibility.Visible;

            // Clears the side-arch option before disabling it, so it cannot stay on while the user
            // cannot change it.
            CheckBoxArchiLaterali.IsChecked = false;
            CheckBoxArchiLaterali.IsEnabled = false;

            LabelShape.Visibility = Visibility.Hidden;
            ComboBoxShape.Visibility = Visibility.Hidden;

            // Only one diameter per side is shown in this layout, so the labels drop "bot".
            LabelD1bot.Content = "D1 =";
            LabelD2bot.Content = "D2 =";

            LabelD1top.Visibility = Visibility.Hidden;
            LabelD2top.Visibility = Visibility.Hidden;

            UnitsControlD1top.Visibility = Visibility.Hidden;
            UnitsControlD2top.Visibility = Visibility.Hidden;

            LabelS1.Visibility = Visibility.Hidden;
            LabelS2.Visibility = Visibility.Hidden;

            UnitsControlS1.Visibility = Visibility.Hidden;
            UnitsControlS2.Visibility = Visibility.Hidden;

            SetMaxValues();
        }
        /// <summary>
        /// Each of the five L handlers recomputes L5's upper bound, because L1–L4 all feed it.
        /// </summary>
        private void UnitsControlL1__ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMaxValues();          
        }
        private void UnitsControlL2__ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMaxValues();
        }
        private void UnitsControlL3__ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMaxValues();
        }
        private void UnitsControlL4__ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMaxValues();
        }
        private void UnitsControlL5__ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetMaxValues();
        }
        /// <summary>
        /// Only in the non-rectangular layout, caps L5 at the smaller of L1+L4 and L2+L3. Example:
        /// L1 5, L4 2, L2 4 and L3 1 give min(7, 5) = 5. In the rectangular layout, whatever
        /// maximum was last set is left in place.
        /// </summary>
        private void SetMaxValues()
        {
            if (!(bool)CheckBoxRectangular.IsChecked)
            { 
                UnitsControlL5_.MaxValue = System.Math.Min(UnitsControlL1_.Value + UnitsControlL4_.Value, UnitsControlL2_.Value + UnitsControlL3_.Value);
            }
        }

    }
}
