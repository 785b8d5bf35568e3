/*
 * Edits the parameters of an arch (span, rise, thicknesses, optional left and right piers,
 * optional truss, materials) stored in a Model's wizard data, through a WPF user control. The
 * forwarding properties read and write straight through to that wizard object, so the model is the
 * only store of values. init copies model values into the controls once. Each control's change
 * handler writes its value back and, where other limits depend on it, recomputes those limits.
 * IsValid lets the caller check the visible inputs before the model is used. MyItemClass is a
 * separate plain holder of display data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ModelLibrary;

namespace WindowsHistra.Wizard
{
	/// <summary>
	/// Holds one display entry: text fields, an image and a file name; the constructor's PathFile
	/// argument is stored as FileName.
	/// </summary>
	public class MyItemClass
	{
		public MyItemClass(string title, string subtitle, string description, string PathFile, ImageSource image)
		{
			Title = title;
			Subtitle = subtitle;
			Description = description;
			FileName = PathFile;
			Image = image;
		}

		public string Title
		{
			get; set;
		}

		public string Subtitle
		{
			get; set;
		}

		public string Description
		{
			get; set;
		}

		public ImageSource Image
		{
			get; set;
		}

		public string FileName
		{
			get; set;
		}
	}
			
	//*********************************WIZARD PER ARCO***********************
	//***********************************************************************
	public partial class WizardArch : UserControl
	{
		/// <summary>
		/// The model being edited; it is either created by the parameterless constructor or
		/// supplied by the caller.
		/// </summary>
		ModelLibrary.Model _model;

		/// <summary>
		/// Recasts WizardData on every access; the model must carry a
		/// ModelLibrary.Wizard.WizardArch, otherwise this yields null and every forwarding property
		/// below throws.
		/// </summary>
		internal ModelLibrary.Wizard.WizardArch wiz { get { return _model.WizardData as ModelLibrary.Wizard.WizardArch; } }

		/// <summary>
		/// Each of these properties forwards to the same-named member of wiz and keeps no local
		/// copy, so a change made elsewhere in the model is seen here at once.
		/// </summary>
		public float L1 { get { return wiz.L1; } set { wiz.L1 = value; } }

		public float L1bot { get { return wiz.L1bot; } set { wiz.L1bot = value; } }

		public float H1 { get { return wiz.H1;} set { wiz.H1 = value; } }

		public float S1 { get { return wiz.S1;} set { wiz.S1 = value; } }

		public float L2 { get { return wiz.L2; } set { wiz.L2 = value; } }

		public float L2bot { get { return wiz.L2bot; } set { wiz.L2bot = value; } }

		public float H2 { get { return wiz.H2; } set { wiz.H2 = value; } }

		public float S2 { get { return wiz.S2; } set { wiz.S2 = value; } }

		public float  L { get {return wiz.L; } set { wiz.L = value; }  } 

		public float f { get { return wiz.f; } set { wiz.f = value; } }

		public float t0 { get { return wiz.t0; } set { wiz.t0 = value; } }

		public float t1 { get { return wiz.t1; } set { wiz.t1 = value; } }

		public float w { get { return wiz.w; } set { wiz.w = value; } }

		public float Lmax { get { return wiz.Lmax; } set { wiz.Lmax = value; } }

		public bool PiedrittoSx { get { return wiz.PiedrittoSx; } set { wiz.PiedrittoSx = value; } }

		public bool PiedrittoDx { get { return wiz.PiedrittoDx; } set { wiz.PiedrittoDx = value; } }

		public float Zlevel { get { return wiz.Zlevel; } set { wiz.Zlevel = value; } }

		public bool HasTruss { get { return wiz.HasTruss; } set { wiz.HasTruss = value; } }

		/// <summary>
		/// Stored as a one-based enum value; the shape combo box index is this value minus one.
		/// </summary>
		public UtilityLibrary.Tipi.ShapeArchEnum shape { get { return wiz.shape; } set { wiz.shape = value; } }

		public int SteelMaterialKey { get { return wiz.SteelMaterialKey; } set { wiz.SteelMaterialKey = value; } }

		public int MasonryMaterialKey { get { return wiz.MasonryMaterialKey; } set { wiz.MasonryMaterialKey = value; } }

		/// <summary>
		/// Builds a fresh Arch model, initialises it against the roaming session path and seeds
		/// both material keys from the model's collections. This must come before init, which
		/// copies those keys into the combo box Tags.
		/// </summary>
		public WizardArch()
		{
			_model = new ModelLibrary.Model(UtilityLibrary.Tipi.WizardEnum.Arch, false);
			
			ModelManagement.ModelOperations.Init(_model, UtilityLibrary.DefaultValues.pathSessionRoaming, "", true, false);			
			wiz.SteelMaterialKey = _model.Collections.SteelMaterialKey();
			wiz.MasonryMaterialKey = _model.Collections.MasonryMaterialKey();

			InitializeComponent();

			init();
		}
		/// <summary>
		/// Edits an existing model as it stands; unlike the parameterless constructor, it leaves
		/// the material keys unchanged.
		/// </summary>
		public WizardArch(ModelLibrary.Model m)
		{
			_model = m;
			InitializeComponent();

			init();
		}
		/// <summary>
		/// Pushes current model values into the controls. When the shape index is set here, the
		/// control is not yet loaded, so ComboBoxShape_SelectionChanged returns early and applies
		/// no shape-specific limit on L.
		/// </summary>
		private void init()
		{
			UnitsControlL.Value = L;
			UnitsControlF.Value = f;
			UnitsControlT0.Value = t0;
			UnitsControlT1.Value = t1;
			UnitsControlW.Value = w;
			UnitsControlArcoLmax.Value = Lmax;
			CheckBoxArchHasTruss.IsChecked = HasTruss;
			UnitsControlArcoTrussZLevel.Value = Zlevel;

			ComboBoxMasonryMaterial.SetPurpose(UtilityLibrary.Tipi.PurposeTypeEnum.Masonry, false);
			// The combo boxes receive the stored material key through Tag rather than a selected
			// item.
			ComboBoxMasonryMaterial.Tag = MasonryMaterialKey;

			ComboBoxSteelMaterial.SetPurpose(UtilityLibrary.Tipi.PurposeTypeEnum.Steel, false);
			ComboBoxSteelMaterial.Tag = SteelMaterialKey;
			ComboBoxSteelMaterial.IsEnabled = HasTruss;

			// Converts the one-based enum to a zero-based index, so enum value 3 selects index 2.
			ComboBoxShape.SelectedIndex = (int)shape-1;

			SetLimitsAccordingTo_T0();

			CheckBoxPiedrittoSx.IsChecked = PiedrittoSx;
			CheckBoxPiedrittoDx.IsChecked = PiedrittoDx;

			// The cast cannot meet null here because IsChecked was just set from a plain bool.
			GroupBoxPiedrittoSx.IsEnabled = (bool)CheckBoxPiedrittoSx.IsChecked;
			GroupBoxPiedrittoDx.IsEnabled = (bool)CheckBoxPiedrittoDx.IsChecked;

			UnitsControlL1.Value = L1;
			UnitsControlL1bot.Value = L1bot;
			UnitsControlH1.Value = H1;
			UnitsControlS1.Value = S1;

			UnitsControlL2.Value = L2;
			UnitsControlL2bot.Value = L2bot;
			UnitsControlH2.Value = H2;
			UnitsControlS2.Value = S2;
		}

		/// <summary>
		/// Keeps each pier's top width at least t0 and its S value at most that width minus t0. For
		/// example, L1 = 1.0 and t0 = 0.3 give S1 a maximum of 0.7. It runs again whenever t0, L1
		/// or L2 changes.
		/// </summary>
		private void SetLimitsAccordingTo_T0()
		{
			UnitsControlL1.MinValue = t0;
			UnitsControlL2.MinValue = t0;
			UnitsControlS1.MaxValue = L1 - t0;
			UnitsControlS2.MaxValue = L2 - t0;
		}

		/// <summary>
		/// Caps the truss level at the rise minus half of t1; f = 2.0 and t1 = 0.4 give a maximum
		/// of 1.8. Only the f and t1 handlers call it.
		/// </summary>
		private void UnitsControlArcoTrussZLevel_SetMaxValue()
		{
			UnitsControlArcoTrussZLevel.MaxValue = f - t1 / 2;
		}

		/// <summary>
		/// Each value handler casts sender to UnitsControl, copies its Value into the model and
		/// ignores the event arguments. That is why ComboBoxShape_SelectionChanged can call this
		/// one with null.
		/// </summary>
		private void UnitsControlL_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			L = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}

		private void UnitsControlF_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			f = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;

			UnitsControlArcoTrussZLevel_SetMaxValue();
		}

		private void UnitsControlT0_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			t0 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;

			SetLimitsAccordingTo_T0();
		}

		private void UnitsControlT1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			t1 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
			
			UnitsControlArcoTrussZLevel_SetMaxValue();
		}

		private void UnitsControlW_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			w = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;			
		}

		private void UnitsControlArcoLmax_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			Lmax = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}

		/// <summary>
		/// Changing a pier's top width shifts the allowed maximum of its S value, so the limits are
		/// recomputed.
		/// </summary>
		private void UnitsControlL1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			L1 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;

			SetLimitsAccordingTo_T0();
		}
		private void UnitsControlL1bot_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			L1bot = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}
		private void UnitsControlL2bot_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			L2bot = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}
		private void UnitsControlH1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			H1 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}

		private void UnitsControlS1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			S1 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}

		private void UnitsControlL2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			L2 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;

			SetLimitsAccordingTo_T0();
		}

		private void UnitsControlH2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			H2 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}

		private void UnitsControlS2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			S2 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
		}

		/// <summary>
		/// Checking a pier enables its group of inputs and records the flag; the group's values
		/// stay in the model either way.
		/// </summary>
		private void CheckBoxPiedrittoSx_Checked(object sender, RoutedEventArgs e)
		{
			GroupBoxPiedrittoSx.IsEnabled = true;
			PiedrittoSx = true;
		}

		private void CheckBoxPiedrittoSx_Unchecked(object sender, RoutedEventArgs e)
		{
			GroupBoxPiedrittoSx.IsEnabled = false;
			PiedrittoSx = false;
		}

		private void CheckBoxPiedrittoDx_Checked(object sender, RoutedEventArgs e)
		{
			GroupBoxPiedrittoDx.IsEnabled = true;
			PiedrittoDx = true;
		}

		private void CheckBoxPiedrittoDx_Unchecked(object sender, RoutedEventArgs e)
		{
			GroupBoxPiedrittoDx.IsEnabled = false;
			PiedrittoDx = false;
		}

		/// <summary>
		/// Turning the truss on enables its level input and the steel material combo and shows the
		/// truss image. Source is cleared before the new image is assigned.
		/// </summary>
		private void CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			HasTruss = true;

			UnitsControlArcoTrussZLevel.IsEnabled = true;

			Image2.Source = null;
			Image2.Source = ResourcesManager.ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/WizardArco2tr.png");

			ComboBoxSteelMaterial.IsEnabled = HasTruss;
		}

		/// <summary>
		/// Mirrors CheckBox_Checked: the truss inputs are disabled, the image without a truss is
		/// shown and the flag is cleared.
		/// </summary>
		private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			HasTruss = false;

			UnitsControlArcoTrussZLevel.IsEnabled = false;

			Image2.Source = null;
			Image2.Source = ResourcesManager.ImageHelper.doGetImageSourceFromResource("WpfStyle", "Images/WizardArco2.png");

			ComboBoxSteelMaterial.IsEnabled = HasTruss;
		}

		/// <summary>
		/// Checks controls in a fixed order: left pier, right pier, arch values, then truss level.
		/// Because of the &amp;&amp; short-circuit, no control after the first failure is asked.
		/// Unchecked piers and an unchecked truss are skipped.
		/// </summary>
		internal bool IsValid(out string message)
		{
			bool res = true;
			message = "";
			if (CheckBoxPiedrittoSx.IsChecked.Value)
			{
				res = res && UnitsControlL1.GetIsValid("L1top", ref message);
				res = res && UnitsControlL1bot.GetIsValid("L1bot", ref message);
				res = res && UnitsControlH1.GetIsValid("H1", ref message);
				res = res && UnitsControlS1.GetIsValid("S1", ref message);
			}
			if (CheckBoxPiedrittoDx.IsChecked.Value)
			{
				res = res && UnitsControlL2.GetIsValid("L2top", ref message);
				res = res && UnitsControlL2bot.GetIsValid("L2bot", ref message);
				res = res && UnitsControlH2.GetIsValid("H2", ref message);
				res = res && UnitsControlS2.GetIsValid("S2", ref message);
			}
			res = res && UnitsControlL.GetIsValid("L", ref message);
			res = res && UnitsControlF.GetIsValid("f", ref message);
			res = res && UnitsControlT0.GetIsValid("t0", ref message);
			res = res && UnitsControlT1.GetIsValid("t1", ref message);
			res = res && UnitsControlW.GetIsValid("w", ref message);
			res = res && UnitsControlArcoLmax.GetIsValid("Lmax", ref message);
			if (CheckBoxArchHasTruss.IsChecked.Value)
			{
				res = res && UnitsControlArcoTrussZLevel.GetIsValid("Ztruss", ref message);
			}
			return res;
		}

		/// <summary>
		/// Maps the zero-based index back to the enum. Index 2 forces L to twice the control's f
		/// value and sets that as L's minimum, so f = 1.5 sets L to 3.0. Every other index only
		/// switches the validation to a positive number.
		/// </summary>
		private void ComboBoxShape_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!IsLoaded)
			{
				return;
			}
			shape = (UtilityLibrary.Tipi.ShapeArchEnum)(ComboBoxShape.SelectedIndex + 1);

			if (ComboBoxShape.SelectedIndex == 2)
			{
				UnitsControlL.Value = 2 * UnitsControlF.Value;
				UnitsControlL.MinValue = 2 * UnitsControlF.Value;
				
				UnitsControlL.Validation = UtilityLibrary.Tipi.ValidationTypeEnum.MinBiggerThanF;
			}
			else
			{
				UnitsControlL.Validation = UtilityLibrary.Tipi.ValidationTypeEnum.PositiveNumber;
			}
			// Setting UnitsControlL.Value here does not go through a shown handler, so the handler
			// is called directly to store the control's L in the model.
			UnitsControlL_ValueChanged(UnitsControlL, null);
		}

		/// <summary>
		/// Reads the named control rather than sender; it stores the same value either way.
		/// </summary>
		private void UnitsControlArcoTrussZLevel_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
		{
			Zlevel = UnitsControlArcoTrussZLevel.Value;
		}

		/// <summary>
		/// Stores the key of the newly chosen material; the steel handler below does the same for
		/// SteelMaterialKey.
		/// </summary>
		private void ComboBoxMasonryMaterial_LoadComboSelectionChange(object sender, CommonIDEControls.ComboMaterials.LoadComboBoxSelectionChangeEventArgs e)
		{
			MasonryMaterialKey = e.NuovoValore.Key;
		}

		private void ComboBoxSteelMaterial_LoadComboSelectionChange(object sender, CommonIDEControls.ComboMaterials.LoadComboBoxSelectionChangeEventArgs e)
		{
			SteelMaterialKey = e.NuovoValore.Key;
		}
	}
}
