/*
 * Lets the user edit the 3D view's display settings, which live in the static ModelDrawer and
 * DefaultValues objects. On load, Init copies the current settings into the expander controls,
 * checkboxes, colour pickers and sliders. Accept runs UpdateValue to copy the controls back and
 * then closes; Cancel only closes. The lighting sliders and light checkboxes are different: their
 * handlers write to DefaultValues as soon as they change, so those edits take effect at once and
 * stay even after Cancel.
 */
using ModelManagement;
using UtilityLibrary;
using ResourcesManager;
using System.Windows;

namespace WindowsHistra.WindowModel
{
    /// <summary>
    /// Interaction logic for ViewOptionsWindow.xaml
    /// </summary>
    public partial class ViewOptionsWindow : Window
    {
        /// <summary>
        /// InitializeComponent creates the named controls. Nothing is filled in until the Loaded
        /// event runs Init.
        /// </summary>
        public ViewOptionsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the controls from the settings once the window has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If we are in Visual Studio, exit
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                // Init reads the application's static drawing settings, so it is skipped when the
                // window is only shown in the designer.
                return;
            }

            Init();
        }

        /// <summary>
        /// Copies each settings object into its control. Each ExpN_ control's SetValues takes the
        /// settings object it later hands back to GetValues in UpdateValue. Setting the slider
        /// values here can raise their ValueChanged handlers, which write the same value back to
        /// DefaultValues.
        /// </summary>
        private void Init()
        {
            Title = Software.NameHiStrA + " - View options";
            Icon = ImageHelper.Icon;

            // Geometry-level items come first, then analysis elements (Exp2), then loads (Exp3). A
            // control added here also needs a GetValues call in UpdateValue and, to follow expand
            // all, a line in RB_Expanded_all.
            Exp1_GeometryFrame.SetValues(ModelDrawer.GeometryFrameSettings);
            Exp1_GeometrySlab.SetValues(ModelDrawer.GeometrySlabSettings);
            Exp1_Bridge.SetValues(ModelDrawer.BridgeSettings);
            Exp1_Arch.SetValues(ModelDrawer.ArchiSettings);
            Exp1_BarrelVault.SetValues(ModelDrawer.BarrelVaultSettings);
            Exp1_CloisterVault.SetValues(ModelDrawer.CloisterVaultSettings);
            Exp1_CrossVault.SetValues(ModelDrawer.CrossVaultSettings);
            Exp1_DomicalVault.SetValues(ModelDrawer.DomicalVaultSettings);
            Exp1_Node.SetValues(ModelDrawer.NodeSettings);
            Exp1_Panel.SetValues(ModelDrawer.GeometryPanelSettings);
            Exp1_SpecchioVault.SetValues(ModelDrawer.SpecchioVaultSettings);
            Exp1_Dome.SetValues(ModelDrawer.DomeSettings);
            Exp1_Drum.SetValues(ModelDrawer.DrumSettings);
            Exp1_Opening.SetValues(ModelDrawer.OpeningSettings);
            Exp1_GroundBeam.SetValues(ModelDrawer.GeometryLineRestraintSettings);
            Exp1_SurfaceRestraint.SetValues(ModelDrawer.SurfaceRestraintSettings);

            Exp2_Quad.SetValues(ModelDrawer.QuadSettings);
            Exp2_Fiber.SetValues(ModelDrawer.FiberSettings);
            Exp2_Restraint.SetValues(ModelDrawer.RestraintSettings);
            Exp2_Truss.SetValues(ModelDrawer.TrussSettings);
            Exp2_Frame.SetValues(ModelDrawer.FrameSettings);
            Exp2_Vertex.SetValues(ModelDrawer.VertexSettings);
            Exp2_Solid.SetValues(ModelDrawer.SolidSettings);
            Exp2_Interface.SetValues(ModelDrawer.InterfaceSettings);
            Exp2_Slab.SetValues(ModelDrawer.SlabSettings);
            Exp2_Links.SetValues(ModelDrawer.LinkSettings);

            checkBoxLineReferenceVisible.IsChecked = ModelDrawer.LineReferenceSettings.IsVisible;
            checkBoxLineReferenceGeneratedByGridVisible.IsChecked = ModelDrawer.LineReferenceSettings.IsExtruded;
            // The stored colour is converted into a WPF Color channel by channel (A, R, G, B),
            // because the picker takes a WPF Color.
            ColorPickerLineReference.SelectedColor = System.Windows.Media.Color.FromArgb(ModelDrawer.LineReferenceSettings.Color.A, ModelDrawer.LineReferenceSettings.Color.R, ModelDrawer.LineReferenceSettings.Color.G, ModelDrawer.LineReferenceSettings.Color.B);

            // Contour drawing, background colour and lighting come from DefaultValues, not
            // ModelDrawer.
            checkBoxDrawContour.IsChecked = DefaultValues.DrawContour;
            checkBoxGlobalAxis.IsChecked = ModelDrawer.IsVisibleGlobalAxis;
            ColorPickerBackground.SelectedColor = System.Windows.Media.Color.FromArgb(DefaultValues.BackgroundColor.A, DefaultValues.BackgroundColor.R, DefaultValues.BackgroundColor.G, DefaultValues.BackgroundColor.B);
            // Only the X component is shown. The slider handlers keep X, Y and Z equal, so X
            // stands for the whole grey level.
            SliderGlobalAmbientLightColor.Value = DefaultValues.GlobalAmbientLightColor.X;
            SliderGlobalDiffuseColor.Value = DefaultValues.GlobalDiffuseColor.X;
            SliderGlobalEmissiveColor.Value = DefaultValues.GlobalEmissiveColor.X;
            // Three fixed directional lights, numbered 0 to 2, each with an enable flag and
            // diffuse and specular levels.
            checkBoxLight0.IsChecked = DefaultValues.DirectionalLight0.Enabled;
            checkBoxLight1.IsChecked = DefaultValues.DirectionalLight1.Enabled;
            checkBoxLight2.IsChecked = DefaultValues.DirectionalLight2.Enabled;
            SliderDiffuseColorLight0.Value = DefaultValues.DirectionalLight0.DiffuseColor.X;
            SliderDiffuseColorLight1.Value = DefaultValues.DirectionalLight1.DiffuseColor.X;
            SliderDiffuseColorLight2.Value = DefaultValues.DirectionalLight2.DiffuseColor.X;
            SliderSpecularColorLight0.Value = DefaultValues.DirectionalLight0.SpecularColor.X;
            SliderSpecularColorLight1.Value = DefaultValues.DirectionalLight1.SpecularColor.X;
            SliderSpecularColorLight2.Value = DefaultValues.DirectionalLight2.SpecularColor.X;

            Exp3_AreaLoad.SetValues(ModelDrawer.AreaLoadSettings);
            Exp3_VaultLoad.SetValues(ModelDrawer.VaultLoadSettings);
            Exp3_LineLoad.SetValues(ModelDrawer.LineLoadSettings);
            Exp3_PointLoad.SetValues(ModelDrawer.PointLoadSettings);
        }

        /// <summary>
        /// Writes the control values back into the shared settings objects. Only Accept calls this;
        /// Cancel leaves these settings as they were when the window opened.
        /// </summary>
        private void UpdateValue()
        {
            Exp1_GeometryFrame.GetValues(ModelDrawer.GeometryFrameSettings);
            Exp1_GeometrySlab.GetValues(ModelDrawer.GeometrySlabSettings);
            Exp1_Bridge.GetValues(ModelDrawer.BridgeSettings);
            Exp1_Arch.GetValues(ModelDrawer.ArchiSettings);
            Exp1_BarrelVault.GetValues(ModelDrawer.BarrelVaultSettings);
            Exp1_CloisterVault.GetValues(ModelDrawer.CloisterVaultSettings);
            Exp1_CrossVault.GetValues(ModelDrawer.CrossVaultSettings);
            Exp1_DomicalVault.GetValues(ModelDrawer.DomicalVaultSettings);
            Exp1_Node.GetValues(ModelDrawer.NodeSettings);
            Exp1_Panel.GetValues(ModelDrawer.GeometryPanelSettings);
            Exp1_SpecchioVault.GetValues(ModelDrawer.SpecchioVaultSettings);
            Exp1_Dome.GetValues(ModelDrawer.DomeSettings);
            Exp1_Drum.GetValues(ModelDrawer.DrumSettings);
            Exp1_Opening.GetValues(ModelDrawer.OpeningSettings);
            Exp1_GroundBeam.GetValues(ModelDrawer.GeometryLineRestraintSettings);
            // The GroundBeam control's values are also written into the point restraint settings.
            // Both restraint settings therefore take what is entered in that single control,
            // although Init loads it only from the line restraint settings.
            Exp1_GroundBeam.GetValues(ModelDrawer.GeometryPointRestraintSettings);
            Exp1_SurfaceRestraint.GetValues(ModelDrawer.SurfaceRestraintSettings);

            Exp2_Quad.GetValues(ModelDrawer.QuadSettings);
            Exp2_Fiber.GetValues(ModelDrawer.FiberSettings);
            Exp2_Vertex.GetValues(ModelDrawer.VertexSettings);
            Exp2_Solid.GetValues(ModelDrawer.SolidSettings);
            Exp2_Restraint.GetValues(ModelDrawer.RestraintSettings);
            Exp2_Truss.GetValues(ModelDrawer.TrussSettings);
            Exp2_Frame.GetValues(ModelDrawer.FrameSettings);
            Exp2_Interface.GetValues(ModelDrawer.InterfaceSettings);
            Exp2_Slab.GetValues(ModelDrawer.SlabSettings);
            Exp2_Links.GetValues(ModelDrawer.LinkSettings);

            // IsChecked is a nullable bool and .Value is read directly, so each of these
            // checkboxes must hold true or false when Accept is pressed.
            ModelDrawer.LineReferenceSettings.IsVisible = checkBoxLineReferenceVisible.IsChecked.Value;
            ModelDrawer.LineReferenceSettings.IsExtruded = checkBoxLineReferenceGeneratedByGridVisible.IsChecked.Value;
            // The picker's colour goes through its text form (WPF writes a Color as "#AARRGGBB"),
            // and CustomConverter turns that string into the XNA colour the settings store.
            ModelDrawer.LineReferenceSettings.Color = CustomConverter.ConvertStringToXNAColor(ColorPickerLineReference.SelectedColor.ToString());
            DefaultValues.DrawContour = checkBoxDrawContour.IsChecked.Value;
            // Called after DrawContour is stored and before the load settings are read back from
            // the Exp3 controls.
            ModelDrawer.UpdateMaxPointLoadReaction();
            ModelDrawer.IsVisibleGlobalAxis = checkBoxGlobalAxis.IsChecked.Value;
            DefaultValues.BackgroundColor = CustomConverter.ConvertStringToXNAColor(ColorPickerBackground.SelectedColor.ToString());

            // Load display settings are read back last, together with the contour and global axis
            // flags above.
            Exp3_AreaLoad.GetValues(ModelDrawer.AreaLoadSettings);
            Exp3_VaultLoad.GetValues(ModelDrawer.VaultLoadSettings);
            Exp3_LineLoad.GetValues(ModelDrawer.LineLoadSettings);
            Exp3_PointLoad.GetValues(ModelDrawer.PointLoadSettings);
            // Set only after every setting has been written, so whatever reads this flag finds the
            // new values complete.
            DefaultValues.UpdateCamera = true;
        }

        /// <summary>
        /// Commits every control to the settings, then closes the window.
        /// </summary>
        private void bt_accept_Click(object sender, RoutedEventArgs e)
        {
            UpdateValue();
            this.Close();
        }

        /// <summary>
        /// Closes without calling UpdateValue. Slider and light checkbox changes have already been
        /// applied by their own handlers and are kept.
        /// </summary>
        private void bt_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reads the button's checked state each time and applies it to every expander. true opens
        /// them all and false collapses them all.
        /// </summary>
        private void RB_Expanded_all_Click(object sender, RoutedEventArgs e)
        {
            Exp1_GeometryFrame.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_GeometrySlab.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Bridge.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Arch.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_BarrelVault.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_CloisterVault.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_CrossVault.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_DomicalVault.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_GroundBeam.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_SurfaceRestraint.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Node.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Panel.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_SpecchioVault.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Dome.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Drum.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp1_Opening.IsExpanded = RB_Expanded_all.IsChecked.Value;

            Exp2_Quad.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Fiber.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Vertex.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Solid.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Truss.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Frame.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Restraint.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Interface.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Slab.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp2_Links.IsExpanded = RB_Expanded_all.IsChecked.Value;

            // These two are expanded along with the rest but have no SetValues or GetValues calls
            // in this window.
            exp2_3.IsExpanded = RB_Expanded_all.IsChecked.Value;
            exp3_3.IsExpanded = RB_Expanded_all.IsChecked.Value;

            Exp3_AreaLoad.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp3_LineLoad.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp3_PointLoad.IsExpanded = RB_Expanded_all.IsChecked.Value;
            Exp3_VaultLoad.IsExpanded = RB_Expanded_all.IsChecked.Value;
        }

        /// <summary>
        /// Sets the global ambient level right away. The slider's double is cast to float and
        /// copied into X, Y and Z, so a value of 0.4 gives (0.4, 0.4, 0.4), a neutral grey.
        /// </summary>
        private void SliderGlobalAmbientLightColor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderGlobalAmbientLightColor.Value;
            DefaultValues.GlobalAmbientLightColor.X = color;
            DefaultValues.GlobalAmbientLightColor.Y = color;
            DefaultValues.GlobalAmbientLightColor.Z = color;
        }

        /// <summary>
        /// Same pattern for the global diffuse level: all three components get the slider value as
        /// soon as it changes.
        /// </summary>
        private void SliderGlobalDiffuseColor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderGlobalDiffuseColor.Value;
            DefaultValues.GlobalDiffuseColor.X = color;
            DefaultValues.GlobalDiffuseColor.Y = color;
            DefaultValues.GlobalDiffuseColor.Z = color;
        }

        /// <summary>
        /// Same pattern for the global emissive level, written straight into DefaultValues.
        /// </summary>
        private void SliderGlobalEmissiveColor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderGlobalEmissiveColor.Value;
            DefaultValues.GlobalEmissiveColor.X = color;
            DefaultValues.GlobalEmissiveColor.Y = color;
            DefaultValues.GlobalEmissiveColor.Z = color;
        }

        /// <summary>
        /// Each directional light's diffuse level is replaced with a new Vector3, and the
        /// one-argument constructor fills all three components. A slider at 0.8 gives (0.8, 0.8,
        /// 0.8).
        /// </summary>
        private void SliderDiffuseColorLight0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderDiffuseColorLight0.Value;
            DefaultValues.DirectionalLight0.DiffuseColor = new Microsoft.Xna.Framework.Vector3(color);
        }

        /// <summary>
        /// Specular level of light 0, built the same way as its diffuse level.
        /// </summary>
        private void SliderSpecularColorLight0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderSpecularColorLight0.Value;
            DefaultValues.DirectionalLight0.SpecularColor = new Microsoft.Xna.Framework.Vector3(color);
        }

        /// <summary>
        /// Light 1 diffuse, built the same way as light 0.
        /// </summary>
        private void SliderDiffuseColorLight1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderDiffuseColorLight1.Value;
            DefaultValues.DirectionalLight1.DiffuseColor = new Microsoft.Xna.Framework.Vector3(color);
        }

        /// <summary>
        /// Light 1 specular, built the same way as light 0.
        /// </summary>
        private void SliderSpecularColorLight1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderSpecularColorLight1.Value;
            DefaultValues.DirectionalLight1.SpecularColor = new Microsoft.Xna.Framework.Vector3(color);
        }

        /// <summary>
        /// Light 2 diffuse, built the same way as light 0.
        /// </summary>
        private void SliderDiffuseColorLight2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderDiffuseColorLight2.Value;
            DefaultValues.DirectionalLight2.DiffuseColor = new Microsoft.Xna.Framework.Vector3(color);
        }

        /// <summary>
        /// Light 2 specular, built the same way as light 0.
        /// </summary>
        private void SliderSpecularColorLight2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float color = (float)SliderSpecularColorLight2.Value;
            DefaultValues.DirectionalLight2.SpecularColor = new Microsoft.Xna.Framework.Vector3(color);
        }

        /// <summary>
        /// Turns light 0 on or off as soon as the box is clicked, without waiting for Accept.
        /// </summary>
        private void checkBoxLight0_Click(object sender, RoutedEventArgs e)
        {
            DefaultValues.DirectionalLight0.Enabled = checkBoxLight0.IsChecked.Value;
        }

        /// <summary>
        /// Turns light 1 on or off immediately, the same as light 0.
        /// </summary>
        private void checkBoxLight1_Click(object sender, RoutedEventArgs e)
        {
            DefaultValues.DirectionalLight1.Enabled = checkBoxLight1.IsChecked.Value;
        }

        /// <summary>
        /// Turns light 2 on or off immediately, the same as light 0.
        /// </summary>
        private void checkBoxLight2_Click(object sender, RoutedEventArgs e)
        {
            DefaultValues.DirectionalLight2.Enabled = checkBoxLight2.IsChecked.Value;
        }
    }
}
