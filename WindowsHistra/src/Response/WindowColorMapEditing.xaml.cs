/*
 * Lets the user edit a nine-entry color map held in the shared
 * UtilityLibrary.DefaultValues.ColorMap, each entry pairing a color with a value. On load, entries
 * 0 to 8 are copied into ColorPicker1 to ColorPicker9 and UnitsControl1 to UnitsControl9,
 * converting each XNA color to a WPF color. OK writes every picker and units control back into the
 * same entries, then closes the window. Invert writes straight into the shared map with the colors
 * in reverse order and the values in place, then reloads the controls from the map, so its change
 * stands even without OK.
 */
using System.Windows;

namespace WindowsHistra.Response
{
    /// <summary>
    /// Interaction logic for WindowColorMapEditing.xaml
    /// </summary>
    public partial class WindowColorMapEditing : Window
    {
        /// <summary>
        /// Builds the window and sets its caption from the software name plus a fixed suffix, and
        /// its icon from the shared image helper.
        /// </summary>
        public WindowColorMapEditing()
        {
            // Must run first, because it creates the named controls. Setting Title after it means
            // this caption replaces any title given in the XAML.
            this.InitializeComponent();
            this.Title = UtilityLibrary.Software.NameHiStrA + " - Color map definition";
            this.Icon = ResourcesManager.ImageHelper.Icon;
        }

        private void ColorPicker1_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {

        }

        /// <summary>
        /// Fills the nine control pairs from map entries 0 to 8 in order. The map must hold at
        /// least nine entries for every index to exist. Invert also calls this method to redraw the
        /// controls after changing the map.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int i = 0;

            // Keeps one entry's color in C so its four channels can be copied one by one into a
            // WPF color. The channels are copied unchanged, so alpha and RGB shown in the picker
            // match the stored bytes.
            var C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker1.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl1.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker2.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl2.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker3.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl3.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker4.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl4.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker5.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl5.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker6.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl6.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker7.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl7.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker8.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            UnitsControl8.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
            i++;
            C = UtilityLibrary.DefaultValues.ColorMap[i].Color;
            ColorPicker9.SelectedColor = System.Windows.Media.Color.FromArgb(C.A, C.R, C.G, C.B);
            // Index 8 is the last entry read. Any map entries past it are neither shown nor edited
            // here.
            UnitsControl9.Value = UtilityLibrary.DefaultValues.ColorMap[i].Value;
        }

        /// <summary>
        /// Commits the dialog by writing picker k's color and units control k's value into entry
        /// k-1, for k from 1 to 9. It then closes the window. Entries are overwritten in place, so
        /// there is no undo once this runs.
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;

            System.Windows.Media.Color SelectedColorCp = ColorPicker1.SelectedColor;
            CommonIDEControls.CustomStandard.UnitsControl C = UnitsControl1;
            // The int overload of FromNonPremultiplied scales R, G and B by alpha/255 before
            // storing. For example, red 200 with alpha 128 is stored as about 100, and the next
            // load shows 100. Fully opaque colors (alpha 255) pass through unchanged.
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker2.SelectedColor;
            C = UnitsControl2;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker3.SelectedColor;
            C = UnitsControl3;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker4.SelectedColor;
            C = UnitsControl4;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker5.SelectedColor;
            C = UnitsControl5;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker6.SelectedColor;
            C = UnitsControl6;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker7.SelectedColor;
            C = UnitsControl7;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker8.SelectedColor;
            C = UnitsControl8;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;
            i++;
            SelectedColorCp = ColorPicker9.SelectedColor;
            C = UnitsControl9;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[i].Value = C.Value;

            // Closes only after all nine entries have been written. A failure partway leaves the
            // earlier entries already changed.
            this.Close();
        }

        /// <summary>
        /// Reverses the order of the colors while leaving the values where they are. It does this
        /// by writing picker k's color into entry 9-k and units control k's value into entry k-1.
        /// The result goes straight into the shared map instead of waiting for OK.
        /// </summary>
        private void ButtonInvertColors_Click(object sender, RoutedEventArgs e)
        {
            //Set values:
            int i = 8;
            // i walks the color index down from 8 and j walks the value index up from 0. Both move
            // one step per picker, so their sum is always 8.
            int j = 0;

            System.Windows.Media.Color SelectedColorCp = ColorPicker1.SelectedColor;
            CommonIDEControls.CustomStandard.UnitsControl C = UnitsControl1;
            // Trace: picker 1's color lands in entry 8 and picker 9's in entry 0, while units
            // control 1's value stays in entry 0. Picker 5 writes to entry 4 either way, so the
            // middle color does not move.
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker2.SelectedColor;
            C = UnitsControl2;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker3.SelectedColor;
            C = UnitsControl3;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker4.SelectedColor;
            C = UnitsControl4;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker5.SelectedColor;
            C = UnitsControl5;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker6.SelectedColor;
            C = UnitsControl6;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker7.SelectedColor;
            C = UnitsControl7;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker8.SelectedColor;
            C = UnitsControl8;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;
            j++;
            i--;
            SelectedColorCp = ColorPicker9.SelectedColor;
            C = UnitsControl9;
            UtilityLibrary.DefaultValues.ColorMap[i].Color = Microsoft.Xna.Framework.Color.FromNonPremultiplied(SelectedColorCp.R, SelectedColorCp.G, SelectedColorCp.B, SelectedColorCp.A);
            // At this point i is 0 and j is 8, which closes the mirror: picker 9's color goes to
            // entry 0 and units control 9's value goes to entry 8.
            UtilityLibrary.DefaultValues.ColorMap[j].Value = C.Value;

            // Reloads every control from the map, so each picker now shows its mirrored color.
            // Colors that were not fully opaque come back darkened by the premultiplied
            // conversion. Window_Loaded does not read its arguments, so passing the click's sender
            // and args is harmless.
            Window_Loaded(sender, e);
        }
    }
}
