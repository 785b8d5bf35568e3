/*
 * Edits one bridge pier in a wizard step. A constructor or Init copies the pier's dimensions,
 * restraint, reinforcement, passive-thrust heights, alignment and template keys into the controls.
 * Each handler then writes the user's changes straight back into that same pier object. The
 * suspendEvents flag is raised while code fills controls, so the change handlers return early
 * instead of copying half-loaded control values back into the pier. After a dimension edit,
 * updateMaxMinParameters recomputes limits and tooltips from the pier and the shared bridge model.
 * The host is told about validation state, preview redraws and the focused dimension through three
 * events.
 */
using CommonIDEControls.CustomStandard;
using ModelLibrary;
using Objects.Template;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Interaction logic for WizardBridgePile.xaml
    /// </summary>
    public partial class WizardBridgePile : UserControl
    {
        #region Fields

        /// <summary>
        /// When true, the value, selection and checkbox handlers return at once; it is set around
        /// every block that assigns controls from code, and updateMaxMinParameters also skips its
        /// work while it is set.
        /// </summary>
        private bool suspendEvents;
        /// <summary>
        /// The pier being edited; handlers write into this instance directly, so the caller sees
        /// every change without a separate save step.
        /// </summary>
        private ModelLibrary.Wizard.Bridge.Pier _myPile;
        /// <summary>
        /// Template list shared with the caller through the constructor; combo boxes are filled
        /// from its values and keys are checked against it.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        /// <summary>
        /// Receives the message from IsValid when validation is re-run from the ValidationChanged
        /// handler; only the boolean result is passed on.
        /// </summary>
        private string err;
        #endregion
        #region Constructor

        /// <summary>
        /// Leaves the pier and template list unset, so Init() and updateComboboxMaterial need a
        /// later Init(a) call and a template list before they can run.
        /// </summary>
        public WizardBridgePile()
        {
            suspendEvents = true;
            InitializeComponent();
            suspendEvents = false;
        }
        /// <summary>
        /// Stores the caller's template list reference and loads the pier while events are
        /// suspended, so building the control never writes back into the pier.
        /// </summary>
        public WizardBridgePile(ref SortedList<int, TemplateBase> templates, ModelLibrary.Wizard.Bridge.Pier a)
        {
            _templates = templates;
            suspendEvents = true;
            InitializeComponent();
            Init(a);
            suspendEvents = false;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Reloads the controls from the pier already held, which lets the reinforcement checkbox
        /// handlers refresh enabled states after they change a flag.
        /// </summary>
        internal void Init()
        {
            Init(_myPile);
        }
        /// <summary>
        /// Events are briefly cleared so updateMaxMinParameters, which returns early while
        /// suspendEvents is set, actually computes the limits before the values are loaded.
        /// </summary>
        internal void Init(ModelLibrary.Wizard.Bridge.Pier a)
        {
            _myPile = a;
            suspendEvents = false;
            this.updateMaxMinParameters();
            // Suspending here keeps unitsControl_ValueChanged from firing on the first assignment
            // and copying the other controls' old values into the pier before they are loaded.
            suspendEvents = true;
            unitsControlH.Value = a.H;
            unitsControlb1.Value = a.b1;
            unitsControlb2.Value = a.b2;
            unitsControlb3.Value = a.b3;
            unitsControlB.Value = a.B;
            unitsControlw1.Value = a.w1;
            unitsControlw2.Value = a.w2;
            unitsControlw3.Value = a.w3;
            unitsControlW.Value = a.W;
            unitsControlHf.Value = a.Hf;
            unitsControlB1f.Value = a.B1f;
            unitsControlB3f.Value = a.B3f;
            unitsControlW1f.Value = a.W1f;
            unitsControlW3f.Value = a.W3f;
            unitsControlHsp1.Value = a.Hsp1;
            unitsControlHsp2.Value = a.Hsp2;
            // The same flag picks the radio button and whether the spring stiffness field is
            // editable; setting IsChecked here does not reach Restrain_Checked because events are
            // suspended.
            if (a.IsFixDirZ == true)
            {
                this.RigidRestrain.IsChecked = true;
                this.unitsControlKz.IsEnabled = false;
            }
            else
            {
                this.ElasticRestrain.IsChecked = true;
                this.unitsControlKz.IsEnabled = true;
            }
            this.unitsControlKz.Value = a.Kz;
            // Each reinforcement grid is enabled only when its side is flagged, so its thickness
            // fields stay loaded but cannot be edited while unused.
            ReinfLeftGrid.IsEnabled = a.isReinfLeft;
            isReinfLeftChk.IsChecked = a.isReinfLeft;
            unitsControlTreinfTopLeft.Value = a.TreinfTopLeft;
            unitsControlTreinfBotLeft.Value = a.TreinfBotLeft;
            ReinfRightGrid.IsEnabled = a.isReinfRight;
            isReinfRightChk.IsChecked = a.isReinfRight;
            unitsControlTreinfTopRight.Value = a.TreinfTopRight;
            unitsControlTreinfBotRight.Value = a.TreinfBotRight;
            BitmapImage bi;
            bi = new BitmapImage();
            // Selects the alignment combo entry whose index matches the Tag values read back in
            // ComboBoxAlignment_SelectionChanged (0 Center, 1 Top, 2 Bottom) and shows the
            // matching sketch from the application's resources; an alignment outside these three
            // leaves both unchanged.
            switch (a.VerticalAllignment)
            {
                case VerticalAlignmentEnum.Center:
                    ComboBoxAlignment.SelectedIndex = 0;
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Histra;component/Images/PileCENTER.PNG", UriKind.Relative);
                    bi.EndInit();
                    this.image1.Stretch = Stretch.Uniform;
                    this.image1.Source = bi;
                    break;
                case VerticalAlignmentEnum.Top:
                    ComboBoxAlignment.SelectedIndex = 1;
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Histra;component/Images/PileTOP.PNG", UriKind.Relative);
                    bi.EndInit();
                    this.image1.Stretch = Stretch.Uniform;
                    this.image1.Source = bi;
                    break;
                case VerticalAlignmentEnum.Bottom:
                    ComboBoxAlignment.SelectedIndex = 2;
                    bi.BeginInit();
                    bi.UriSource = new Uri("/Histra;component/Images/PileBOTTOM.PNG", UriKind.Relative);
                    bi.EndInit();
                    this.image1.Stretch = Stretch.Uniform;
                    this.image1.Source = bi;
                    break;
            }
            // The second picture is the same for every pier and does not depend on the alignment.
            BitmapImage bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri("/Histra;component/Images/Pile.PNG", UriKind.Relative);
            bi3.EndInit();
            this.image2.Stretch = Stretch.Uniform;
            this.image2.Source = bi3;

            //Geo
            this.CheckBoxSpintaPassivaSX.IsChecked = a.SpintaPassivaSX;
            this.unitsControlHsp1.Value = a.Hsp1;
            // Hidden still reserves layout space, so the row height is also set to 0 to collapse
            // the passive-thrust height field, or to 60 to show it.
            if (_myPile.SpintaPassivaSX)
            {
                this.labelHsp1.Visibility = System.Windows.Visibility.Visible;
                this.unitsControlHsp1.Visibility = System.Windows.Visibility.Visible;
                elementToHide0.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp1.Visibility = System.Windows.Visibility.Hidden;
                this.unitsControlHsp1.Visibility = System.Windows.Visibility.Hidden;
                elementToHide0.Height = new GridLength(0);
            }
            this.CheckBoxSpintaPassivaDX.IsChecked = a.SpintaPassivaDX;
            this.unitsControlHsp2.Value = a.Hsp2;
            if (_myPile.SpintaPassivaDX)
            {
                this.labelHsp2.Visibility = System.Windows.Visibility.Visible;
                this.unitsControlHsp2.Visibility = System.Windows.Visibility.Visible;
                elementToHide1.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp2.Visibility = System.Windows.Visibility.Hidden;
                this.unitsControlHsp2.Visibility = System.Windows.Visibility.Hidden;
                elementToHide1.Height = new GridLength(0);

            }
            // updateComboboxMaterial ends by clearing suspendEvents, so this method returns with
            // events active even though it suspended them above.
            this.UpdateGeoData();
            this.updateComboboxMaterial();
            // The restraint radios, the stiffness field and their labels are loaded above but
            // hidden, so the restraint cannot be changed from this view.
            this.label10.Visibility = Visibility.Hidden;
            this.label11.Visibility = Visibility.Hidden;
            this.RigidRestrain.Visibility = Visibility.Hidden;
            this.ElasticRestrain.Visibility = Visibility.Hidden;
            this.unitsControlKz.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Uses non-short-circuit &amp;= so every field's GetIsValid runs and each gets the same
        /// message by reference, instead of stopping at the first invalid field.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool isValid = true;
            message = "";

            isValid &= unitsControlH.GetIsValid("H", ref message);
            isValid &= unitsControlW.GetIsValid("W", ref message);
            isValid &= unitsControlHf.GetIsValid("Hf", ref message);
            isValid &= unitsControlB1f.GetIsValid("B1f", ref message);
            isValid &= unitsControlB3f.GetIsValid("B3f", ref message);
            isValid &= unitsControlW1f.GetIsValid("W1f", ref message);
            isValid &= unitsControlW3f.GetIsValid("W3f", ref message);
            isValid &= unitsControlw1.GetIsValid("w1", ref message);
            isValid &= unitsControlw2.GetIsValid("w2", ref message);
            isValid &= unitsControlw3.GetIsValid("w3", ref message);
            isValid &= unitsControlb1.GetIsValid("b1", ref message);
            isValid &= unitsControlb2.GetIsValid("b2", ref message);
            isValid &= unitsControlb3.GetIsValid("b3", ref message);
            // The stiffness field is checked even though Init hides it.
            isValid &= unitsControlKz.GetIsValid("ky", ref message);
            // The passive-thrust heights are checked only when their checkbox is ticked, matching
            // when their fields are visible; IsChecked.Value assumes the checkbox is not in the
            // indeterminate state.
            if (CheckBoxSpintaPassivaSX.IsChecked.Value)
            {
                isValid &= unitsControlHsp1.GetIsValid("Hsp1", ref message);
            }
            if (CheckBoxSpintaPassivaDX.IsChecked.Value)
            {
                isValid &= unitsControlHsp2.GetIsValid("Hsp2", ref message);
            }
            // The message box is cleared first so a form that became valid no longer shows earlier
            // errors.
            richTextBox1.Text = "";
            if (!isValid)
            {
                richTextBox1.Text = message;
            }
            return isValid;
        }
        /// <summary>
        /// Recomputes lower and upper bounds on fields that depend on the bridge or on other pier
        /// values; it is a no-op while suspendEvents is set, which is why Init clears the flag
        /// before calling it.
        /// </summary>
        public void updateMaxMinParameters()
        {
            if (suspendEvents) return;
            float max_min = 0;
            // Position of this pier in the wizard's bridge model, used to look up the b2 minimum
            // for this specific element.
            int index = Model.wizardBridge.getIndexOfElement(_myPile);
            UnitSet unitCurrent = null;
            //w2>=W bridge
            max_min = Model.wizardBridge.GetBridgeDefinition().Width;
            unitsControlw2.MinValue = max_min;
            unitCurrent = UnitsManagement.GetUnitSetByUnitSetEnum(this.unitsControlw2.UnitSetCurrent);
            this.unitsControlw2.ToolTip = "w2>=W bridge --> w2>" + unitCurrent.ConvertFromBase(max_min, DimensionalFigureEnum.length).ToString();
            //b2>=tb
            max_min = Model.wizardBridge.minParameterPileb2(index);
            unitsControlb2.MinValue = max_min;
            unitCurrent = UnitsManagement.GetUnitSetByUnitSetEnum(this.unitsControlw2.UnitSetCurrent);
            this.unitsControlb2.ToolTip = "b2>=tb --> b2>" + unitCurrent.ConvertFromBase(max_min, DimensionalFigureEnum.length).ToString();
            // The remaining tooltips are fixed text; no minimum is set on these fields here.
            this.unitsControlH.ToolTip = "H>0";
            this.unitsControlb1.ToolTip = "b1>=0";
            this.unitsControlb3.ToolTip = "b3>=0";
            this.unitsControlw1.ToolTip = "w1>=0";
            this.unitsControlw3.ToolTip = "w3>=0";
            this.unitsControlB1f.ToolTip = "b1f>=0";
            this.unitsControlB3f.ToolTip = "b3f>=0";
            this.unitsControlW1f.ToolTip = "w1f>=0";
            this.unitsControlW3f.ToolTip = "w3f>=0";
            this.unitsControlKz.ToolTip = "kz>0";
            // Both passive-thrust heights are capped at pier height plus foundation height, for
            // example H = 500 and Hf = 100 give a maximum of 600, so the cap follows every H or Hf
            // edit because ValueChanged calls this method.
            unitsControlHsp1.MaxValue = this._myPile.H + this._myPile.Hf;
            unitsControlHsp2.MaxValue = this._myPile.H + this._myPile.Hf;
            this.unitsControlHsp1.ToolTip = "0 < Hsp1 < " + this.unitsControlHsp1.MaxValue.ToString() + " cm";
            this.unitsControlHsp2.ToolTip = "0 < Hsp2 < " + this.unitsControlHsp2.MaxValue.ToString() + " cm";
        }
        /// <summary>
        /// Rebuilds all six template combo boxes from the shared list and selects each pier's
        /// current template; events are suspended so setting SelectedIndex does not reach the
        /// selection handlers.
        /// </summary>
        public void updateComboboxMaterial()
        {
            suspendEvents = true;
            MaterialCombobox.Items.Clear();
            MaterialGeo1Combobox.Items.Clear();
            MaterialGeo2Combobox.Items.Clear();
            FoundationMaterialCombobox.Items.Clear();
            MaterialReinfLeftCbx.Items.Clear();
            MaterialReinfRightCbx.Items.Clear();
            //Load List of Materials in the view
            int count = 0;
            foreach (TemplateBase mat in this._templates.Values)
            {
                if (mat.PurposeType == PurposeTypeEnum.Material)
                {
                    ComboBoxItem _comboboxItem = new ComboBoxItem();
                    _comboboxItem.Tag = mat;
                    _comboboxItem.Content = mat.Name;
                    MaterialCombobox.Items.Add(_comboboxItem);
                    //check current
                    if (_myPile.MaterialKey == mat.Key)
                    {
                        MaterialCombobox.SelectedIndex = count;
                    }
                    count++;
                }
            }
            // If the stored key is not in the template list, the key is replaced by the selected
            // item's template key, which only happens when the combo box ended up with a selection
            // whose Tag is a template.
            if (!_templates.ContainsKey(this._myPile.MaterialKey))
            {
                ComboBoxItem item = MaterialCombobox.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    TemplateBase templ = item.Tag as TemplateBase;
                    if (templ != null)
                        _myPile.MaterialKey = templ.Key;
                }
            }

            // Foundation material uses the same material filter and selection rule as the pier
            // material above.
            count = 0;
            foreach (TemplateBase mat in this._templates.Values)
            {
                if (mat.PurposeType == PurposeTypeEnum.Material)
                {
                    ComboBoxItem _comboboxItem = new ComboBoxItem();
                    _comboboxItem.Tag = mat;
                    _comboboxItem.Content = mat.Name;
                    FoundationMaterialCombobox.Items.Add(_comboboxItem);
                    //check current
                    if (_myPile.MaterialFoundationKey == mat.Key)
                    {
                        FoundationMaterialCombobox.SelectedIndex = count;
                    }
                    count++;
                }
            }
            if (!_templates.ContainsKey(this._myPile.MaterialFoundationKey))
            {
                ComboBoxItem item = FoundationMaterialCombobox.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    TemplateBase templ = item.Tag as TemplateBase;
                    if (templ != null)
                        _myPile.MaterialFoundationKey = templ.Key;
                }
            }

            // The two reinforcement lists use the same material filter but have no step that
            // rewrites a missing key, so their stored keys stay as they are.
            count = 0;
            foreach (TemplateBase mat in this._templates.Values)
            {
                if (mat.PurposeType == PurposeTypeEnum.Material)
                {
                    ComboBoxItem _comboboxItem = new ComboBoxItem();
                    _comboboxItem.Tag = mat;
                    _comboboxItem.Content = mat.Name;
                    MaterialReinfLeftCbx.Items.Add(_comboboxItem);
                    //check current
                    if (_myPile.MaterialReinforcementLeftKey == mat.Key)
                    {
                        MaterialReinfLeftCbx.SelectedIndex = count;
                    }
                    count++;
                }
            }

            count = 0;
            foreach (TemplateBase mat in this._templates.Values)
            {
                if (mat.PurposeType == PurposeTypeEnum.Material)
                {
                    ComboBoxItem _comboboxItem = new ComboBoxItem();
                    _comboboxItem.Tag = mat;
                    _comboboxItem.Content = mat.Name;
                    MaterialReinfRightCbx.Items.Add(_comboboxItem);
                    //check current
                    if (_myPile.MaterialReinforcementRightKey == mat.Key)
                    {
                        MaterialReinfRightCbx.SelectedIndex = count;
                    }
                    count++;
                }
            }

            // The two soil lists take templates whose purpose is geological unit instead of
            // material, with the same index counting and missing-key rule.
            count = 0;
            foreach (TemplateBase geo in this._templates.Values)
            {
                if (geo.PurposeType == PurposeTypeEnum.GeologicalUnit)
                {
                    ComboBoxItem _comboboxItem = new ComboBoxItem();
                    _comboboxItem.Tag = geo;
                    _comboboxItem.Content = geo.Name;
                    MaterialGeo1Combobox.Items.Add(_comboboxItem);
                    //check current
                    if (_myPile.MaterialGeo1Key == geo.Key)
                    {
                        MaterialGeo1Combobox.SelectedIndex = count;
                    }
                    count++;
                }
            }
            if (!_templates.ContainsKey(_myPile.MaterialGeo1Key))
            {
                ComboBoxItem item = MaterialGeo1Combobox.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    TemplateBase templ = item.Tag as TemplateBase;
                    if (templ != null)
                        _myPile.MaterialGeo1Key = templ.Key;
                }
            }

            count = 0;
            foreach (TemplateBase geo in this._templates.Values)
            {
                if (geo.PurposeType == PurposeTypeEnum.GeologicalUnit)
                {
                    ComboBoxItem _comboboxItem = new ComboBoxItem();
                    _comboboxItem.Tag = geo;
                    _comboboxItem.Content = geo.Name;
                    MaterialGeo2Combobox.Items.Add(_comboboxItem);
                    //check current
                    if (_myPile.MaterialGeo2Key == geo.Key)
                    {
                        MaterialGeo2Combobox.SelectedIndex = count;
                    }
                    count++;
                }
            }
            if (!_templates.ContainsKey(_myPile.MaterialGeo2Key))
            {
                ComboBoxItem item = MaterialGeo2Combobox.SelectedItem as ComboBoxItem;
                if (item != null)
                {
                    TemplateBase templ = item.Tag as TemplateBase;
                    if (templ != null)
                        _myPile.MaterialGeo2Key = templ.Key;
                }
            }
            // Handlers are re-enabled only after every list is filled and selected.
            suspendEvents = false;

        }
        #endregion

        /// <summary>
        /// Shared handler for the dimension fields: it copies every edited value into the pier, not
        /// only the one that changed, so the pier always matches the whole form.
        /// </summary>
        private void unitsControl_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            this._myPile.H = this.unitsControlH.Value;
            this._myPile.Hf = this.unitsControlHf.Value;
            this._myPile.w1 = this.unitsControlw1.Value;
            this._myPile.w2 = this.unitsControlw2.Value;
            this._myPile.w3 = this.unitsControlw3.Value;
            this._myPile.b1 = this.unitsControlb1.Value;
            this._myPile.b2 = this.unitsControlb2.Value;
            this._myPile.b3 = this.unitsControlb3.Value;
            this._myPile.B1f = this.unitsControlB1f.Value;
            this._myPile.B3f = this.unitsControlB3f.Value;
            this._myPile.W1f = this.unitsControlW1f.Value;
            this._myPile.W3f = this.unitsControlW3f.Value;
            this._myPile.Hsp1 = this.unitsControlHsp1.Value;
            this._myPile.Hsp2 = this.unitsControlHsp2.Value;

            this._myPile.TreinfBotLeft = this.unitsControlTreinfBotLeft.Value;
            this._myPile.TreinfBotRight = this.unitsControlTreinfBotRight.Value;
            this._myPile.TreinfTopLeft = this.unitsControlTreinfTopLeft.Value;
            this._myPile.TreinfTopRight = this.unitsControlTreinfTopRight.Value;

            // B and W are only read back from the pier for display, never written to it; events
            // are suspended so these two assignments do not re-enter this handler.
            suspendEvents = true;
            this.unitsControlB.Value = this._myPile.B;
            this.unitsControlW.Value = this._myPile.W;
            suspendEvents = false;
            // Limits are refreshed after the copy because the Hsp maximum depends on the new H and
            // Hf, then the host is asked to redraw the preview.
            updateMaxMinParameters();
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Any field's validation change re-runs the full check and reports the overall result to
        /// the host.
        /// </summary>
        private void unitsControl_ValidationChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValidationChangedEventArgs e)
        {
            ValidationChangedEvent(IsValid(out err));
        }

        private void WizardBridgePile_UpdateGeoDataChanged(object sender, WindowsHistra.Wizard.Bridge.Geometry_Definition.WizardBridgeGeo.UpdateGeoDataChangedEventArgs e)
        {
        }
        #region Events
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
        public event ValidationChangedEventHandler ValidationChanged;
        /// <summary>
        /// Carries the result of IsValid: true when every checked field passed.
        /// </summary>
        public class ValidationChangedEventArgs : System.EventArgs
        {
            public bool NuovoValore = false;
            public ValidationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }
        /// <summary>
        /// Raises ValidationChanged only when a handler is attached.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);
                ValidationChanged(this, e);
            }
        }

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        /// <summary>
        /// Always created with true by the handlers in this control, meaning the preview should be
        /// redrawn.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : System.EventArgs
        {
            public bool NuovoValore = false;
            public UpdatePreviewChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs e = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, e);
            }
        }

        public delegate void UpdateQuotePreviewChangedEventHandler(object sender, UpdateQuotePreviewChangedEventArgs e);
        public event UpdateQuotePreviewChangedEventHandler UpdateQuotePreviewChanged;
        /// <summary>
        /// Names the dimension whose field took focus, defaulting to none.
        /// </summary>
        public class UpdateQuotePreviewChangedEventArgs : System.EventArgs
        {
            public BridgeElementQuote NuovoValore = BridgeElementQuote.none;
            public UpdateQuotePreviewChangedEventArgs(BridgeElementQuote val)
            {
                NuovoValore = val;
            }
        }
        protected virtual void UpdateQuotePreviewChangedEvent(BridgeElementQuote val)
        {
            if (UpdateQuotePreviewChanged != null)
            {
                UpdateQuotePreviewChangedEventArgs e = new UpdateQuotePreviewChangedEventArgs(val);
                UpdateQuotePreviewChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Maps the selected item's Tag text to an alignment, using the same order Init uses for
        /// SelectedIndex; the sketch picture is refreshed only by Init.
        /// </summary>
        private void ComboBoxAlignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            ComboBoxItem item = ComboBoxAlignment.SelectedItem as ComboBoxItem;
            // Assumes a selected item with a non-null Tag; the three checks are independent, so a
            // Tag other than 0, 1 or 2 leaves the alignment unchanged.
            if (object.Equals(item.Tag.ToString(), "0"))
                _myPile.VerticalAllignment = VerticalAlignmentEnum.Center;
            if (object.Equals(item.Tag.ToString(), "1"))
                _myPile.VerticalAllignment = VerticalAlignmentEnum.Top;
            if (object.Equals(item.Tag.ToString(), "2"))
                _myPile.VerticalAllignment = VerticalAlignmentEnum.Bottom;
        }
        /// <summary>
        /// Shared by both radio buttons and told apart by element name; a rigid restraint disables
        /// the stiffness field and an elastic one enables it.
        /// </summary>
        private void Restrain_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;
            RadioButton r = sender as RadioButton;
            if (r.Name == "RigidRestrain")
            {
                _myPile.IsFixDirZ = true;
                this.unitsControlKz.IsEnabled = false;
            }
            else if (r.Name == "ElasticRestrain")
            {
                _myPile.IsFixDirZ = false;
                this.unitsControlKz.IsEnabled = true;
            }
            // The stiffness value is reloaded from the pier, which this handler does not change,
            // so the field shows the stored value whichever option is chosen.
            this.unitsControlKz.Value = _myPile.Kz;
        }
        #region Geo
        /// <summary>
        /// Ticking resets the left passive-thrust height to H + Hf, the maximum set by
        /// updateMaxMinParameters, and shows its row; unticking keeps the stored Hsp1 but hides and
        /// collapses the row.
        /// </summary>
        private void CheckBoxSpintaPassivaSX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;
            // IsChecked.Value assumes a two-state checkbox; a null state would throw here.
            _myPile.SpintaPassivaSX = CheckBoxSpintaPassivaSX.IsChecked.Value;
            if (_myPile.SpintaPassivaSX)
            {
                _myPile.Hsp1 = (_myPile.H + _myPile.Hf);
                this.labelHsp1.Visibility = System.Windows.Visibility.Visible;
                this.unitsControlHsp1.Visibility = System.Windows.Visibility.Visible;
                // The field is filled while events are active, so unitsControl_ValueChanged also
                // runs and copies the whole form into the pier.
                unitsControlHsp1.Value = _myPile.Hsp1;
                elementToHide0.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp1.Visibility = System.Windows.Visibility.Hidden;
                this.unitsControlHsp1.Visibility = System.Windows.Visibility.Hidden;
                elementToHide0.Height = new GridLength(0);

            }
            UpdateGeoData();
            UpdatePreviewChangedEvent(true);
        }
        /// <summary>
        /// Right-side counterpart of the handler above, using Hsp2 and its own row.
        /// </summary>
        private void CheckBoxSpintaPassivaDX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;
            _myPile.SpintaPassivaDX = CheckBoxSpintaPassivaDX.IsChecked.Value;
            if (_myPile.SpintaPassivaDX)
            {
                _myPile.Hsp2 = (_myPile.H + _myPile.Hf);
                this.labelHsp2.Visibility = System.Windows.Visibility.Visible;
                this.unitsControlHsp2.Visibility = System.Windows.Visibility.Visible;
                unitsControlHsp2.Value = _myPile.Hsp2;
                elementToHide1.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp2.Visibility = System.Windows.Visibility.Hidden;
                this.unitsControlHsp2.Visibility = System.Windows.Visibility.Hidden;
                elementToHide1.Height = new GridLength(0);

            }
            UpdateGeoData();
            UpdatePreviewChangedEvent(true);
        }
        #endregion
        /// <summary>
        /// Collapses the row held by elementToHide2 to zero height; it is called after each
        /// passive-thrust change and from Init.
        /// </summary>
        private void UpdateGeoData()
        {
            elementToHide2.Height = new GridLength(0);
        }

        /// <summary>
        /// Tells the host which dimension to highlight when a field gains focus, matched by the
        /// control's name; names not listed, such as B, W and the stiffness field, raise nothing.
        /// </summary>
        private void unitsControl_GotFocusChanged(object sender, UnitsControl.GotFocusChangedEventArgs e)
        {
            switch (e.NuovoValore)
            {
                case "unitsControlH":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.H);
                    break;
                case "unitsControlw1":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.w1);
                    break;
                case "unitsControlw2":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.w2);
                    break;
                case "unitsControlw3":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.w3);
                    break;
                case "unitsControlb1":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.b1);
                    break;
                case "unitsControlb2":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.b2);
                    break;
                case "unitsControlb3":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.b3);
                    break;
                case "unitsControlHsp1":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.Hsp1);
                    break;
                case "unitsControlHsp2":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.Hsp2);
                    break;
                case "unitsControlHf":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.Hf);
                    break;
                case "unitsControlB1f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.B1f);
                    break;
                case "unitsControlB3f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.B3f);
                    break;
                case "unitsControlW1f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.W1f);
                    break;
                case "unitsControlW3f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.W3f);
                    break;
                case "unitsControlTreinfTopLeft":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.T_reinfTopLeft);
                    break;
                case "unitsControlTreinfBotLeft":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.T_reinfBotLeft);
                    break;
                case "unitsControlTreinfTopRight":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.T_reinfTopRight);
                    break;
                case "unitsControlTreinfBotRight":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.T_reinfBotRight);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the key of the template held in the chosen item's Tag; it assumes an item is
        /// selected and tagged with a template.
        /// </summary>
        private void MaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            {
                ComboBoxItem item = MaterialCombobox.SelectedItem as ComboBoxItem;
                TemplateBase templ = item.Tag as TemplateBase;
                _myPile.MaterialKey = templ.Key;
            }
        }
        /// <summary>
        /// Same rule as the pier material handler, writing the foundation material key.
        /// </summary>
        private void FoundationMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            {
                ComboBoxItem item = FoundationMaterialCombobox.SelectedItem as ComboBoxItem;
                TemplateBase templ = item.Tag as TemplateBase;
                _myPile.MaterialFoundationKey = templ.Key;
            }
        }
        /// <summary>
        /// Stores the first soil template key from the chosen item.
        /// </summary>
        private void MaterialGeo1Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            {
                ComboBoxItem item = MaterialGeo1Combobox.SelectedItem as ComboBoxItem;
                TemplateBase templ = item.Tag as TemplateBase;
                _myPile.MaterialGeo1Key = templ.Key;
            }
        }
        /// <summary>
        /// Stores the second soil template key from the chosen item.
        /// </summary>
        private void MaterialGeo2Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            {
                ComboBoxItem item = MaterialGeo2Combobox.SelectedItem as ComboBoxItem;
                TemplateBase templ = item.Tag as TemplateBase;
                _myPile.MaterialGeo2Key = templ.Key;
            }
        }

        /// <summary>
        /// Click is raised by user action, not by Init setting IsChecked, so there is no
        /// suspendEvents guard; after saving the flag, Init reloads every control so the
        /// reinforcement grid's enabled state follows.
        /// </summary>
        private void isReinfLeftChk_Click(object sender, RoutedEventArgs e)
        {
            _myPile.isReinfLeft = isReinfLeftChk.IsChecked.Value;
            Init();
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Right-side counterpart of the left reinforcement toggle, reloading the form through Init
        /// before requesting a preview redraw.
        /// </summary>
        private void isReinfRightChk_Click(object sender, RoutedEventArgs e)
        {
            _myPile.isReinfRight = isReinfRightChk.IsChecked.Value;
            Init();
            UpdatePreviewChangedEvent(true);
        }
        /// <summary>
        /// Stores the left reinforcement material key from the chosen item.
        /// </summary>
        private void MaterialReifLeftCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            {
                ComboBoxItem item = MaterialReinfLeftCbx.SelectedItem as ComboBoxItem;
                TemplateBase templ = item.Tag as TemplateBase;
                _myPile.MaterialReinforcementLeftKey = templ.Key;
            }
        }
        /// <summary>
        /// Stores the right reinforcement material key from the chosen item.
        /// </summary>
        private void MaterialReifRightCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            {
                ComboBoxItem item = MaterialReinfRightCbx.SelectedItem as ComboBoxItem;
                TemplateBase templ = item.Tag as TemplateBase;
                _myPile.MaterialReinforcementRightKey = templ.Key;
            }
        }

    }

}
