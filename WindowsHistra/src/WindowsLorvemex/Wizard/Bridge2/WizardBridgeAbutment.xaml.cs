/*
 * A WPF user control that edits one bridge abutment inside the bridge wizard. Init copies the
 * abutment's flags, dimensions, restraint, alignment and passive-thrust settings into the
 * controls, fills the four material lists from the shared template list, and then applies the
 * read-only rules tied to each check box. After that, edits flow back the other way: value,
 * check-box and selection handlers write into the same abutment object and raise
 * UpdatePreviewChanged, ValidationChanged or UpdateQuotePreviewChanged for the hosting wizard. The
 * suspendEvents flag is the state they share: guarded handlers return at once while it is set, so
 * values loaded by code are not written back. Init must have supplied an abutment before any
 * handler runs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Objects;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using ModelLibrary.Wizard.Bridge;
using Model = ModelLibrary.Model;
using UtilityLibrary.Tipi;
using System.Windows.Media.Imaging;
using SectionBuilderUI;
using UtilityLibrary.Units;
using Objects.Template;
using UtilityLibrary;
using WindowsHistra.Wizard.Bridge2;

namespace WindowsLorvemex.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridgeAbutment.xaml
    /// </summary>
    public partial class WizardBridgeAbutment : UserControl
    {

        /// <summary>
        /// Re-entrancy guard shared by the whole control. While true, unitsControl_ValueChanged,
        /// Restrain_Checked, the passive-thrust and selection handlers and updateMaxMinParameters
        /// return without acting. The Chk*_Checked handlers and unitsControl_GotFocusChanged do not
        /// consult it.
        /// </summary>
        private bool suspendEvents = false;

        /// <summary>
        /// The abutment being edited, set only by Init. Handlers write straight into this object,
        /// so edits reach the model as soon as they are made.
        /// </summary>
        private ModelLibrary.Wizard.Bridge.Abutment _myAbutment = null;
        /// <summary>
        /// Receives the message text from the most recent IsValid call made by
        /// unitsControl_ValidationChanged.
        /// </summary>
        private string err = "";
        /// <summary>
        /// Template list shared with the caller; only the two-argument constructor sets it.
        /// updateComboboxMaterial reads it to build the material lists and to check whether stored
        /// material keys exist.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;

        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);
        /// <summary>
        /// Raised by unitsControl_ValidationChanged with the combined result of IsValid.
        /// </summary>
        public event ValidationChangedEventHandler ValidationChanged;

        /// <summary>
        /// Carries the combined validity of all checked fields in NuovoValore.
        /// </summary>
        public class ValidationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;

            public ValidationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }

        /// <summary>
        /// Invokes the event only when at least one handler is subscribed.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (ValidationChanged != null)
            {
                var temp = new ValidationChangedEventArgs(val);
                ValidationChanged(this, temp);
            }
        }

        /// <summary>
        /// Evento di cambio di un valore
        /// </summary>
        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);
        /// <summary>
        /// Raised with true after a geometry value or a passive-thrust check box changes, so the
        /// host can redraw its preview.
        /// </summary>
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public bool NuovoValore;

            public UpdatePreviewChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }
        /// <summary>
        /// Invokes the event only when at least one handler is subscribed.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            if (UpdatePreviewChanged != null)
            {
                var temp = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, temp);
            }
        }

        /// <summary>
        /// Evento di cambio di un valore -- tratto da unitsControl_GotFocusChanged per evitare conflitti
        /// </summary>
        public delegate void UpdateQuotePreviewChangedEventHandler(object sender, UpdateQuotePreviewChangedEventArgs e);
        /// <summary>
        /// Raised from unitsControl_GotFocusChanged with the dimension whose control took focus.
        /// </summary>
        public event UpdateQuotePreviewChangedEventHandler UpdateQuotePreviewChanged;
        public class UpdateQuotePreviewChangedEventArgs : EventArgs
        {
            public BridgeElementQuote NuovoValore;

            public UpdateQuotePreviewChangedEventArgs(BridgeElementQuote val)
            {
                NuovoValore = val;
            }
        }

        /// <summary>
        /// Invokes the event only when at least one handler is subscribed.
        /// </summary>
        protected virtual void UpdateQuotePreviewChangedEvent(BridgeElementQuote val)
        {
            if (UpdateQuotePreviewChanged != null)
            {
                var temp = new UpdateQuotePreviewChangedEventArgs(val);
                UpdateQuotePreviewChanged(this, temp);
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public WizardBridgeAbutment()
        {
            // _myAbutment is still null here, so the flag keeps guarded handlers from acting on
            // events raised while the XAML loads.
            suspendEvents = true;
            InitializeComponent();
            suspendEvents = false;
        }

        /// <summary>
        /// The templates list is stored by reference, not copied, so later changes to it show up
        /// the next time the material lists are rebuilt.
        /// </summary>
        public WizardBridgeAbutment(ref SortedList<int, TemplateBase> templates, ModelLibrary.Wizard.Bridge.Abutment a)
        {
            _templates = templates;

            suspendEvents = true;
            InitializeComponent();
            // Init runs inside the suspended window, but Init clears suspendEvents before its
            // final UpdateReadonlyChkBox, so event handling is already live again before Init returns.
            Init(a);
            suspendEvents = false;
        }


        /// <summary>
        /// Init the values
        /// </summary>
        internal void Init()
        {
            // Reloads every control from the abutment already held, for example after the model
            // has changed behind the control.
            Init(_myAbutment);
        }

        /// <summary>
        /// Order matters here: the abutment is stored, check boxes are set, limits are updated,
        /// values and images are loaded, material lists are rebuilt, and only then are the
        /// read-only rules applied with events live.
        /// </summary>
        internal void Init(ModelLibrary.Wizard.Bridge.Abutment a)
        {
            // Assigned first because the unguarded check-box handlers dereference it if they fire
            // during the IsChecked assignments below.
            _myAbutment = a;

            // Lets the abutment refresh its passive-thrust data before any of its values are
            // copied into the controls.
            _myAbutment.SetSpintaPassiva();

            //IN CASE THEY WERE SET FOR OTHER PURPOSES
            chkw1.IsChecked = _myAbutment.Ischkw1;
            chkw2.IsChecked = _myAbutment.Ischkw2;
            chkw3.IsChecked = _myAbutment.Ischkw3;

            chkb1.IsChecked = _myAbutment.Ischkb1;
            chkb2.IsChecked = _myAbutment.Ischkb2;
            chkb3.IsChecked = _myAbutment.Ischkb3;

            chkHf.IsChecked = _myAbutment.IschkHf;
            chkb1f.IsChecked = _myAbutment.Ischkb1f;
            chkb3f.IsChecked = _myAbutment.Ischkb3f;
            chkw1f.IsChecked = _myAbutment.Ischkw1f;
            chkw3f.IsChecked = _myAbutment.Ischkw3f;

            chkAlignment.IsChecked = _myAbutment.IschkAlignment;
            chkAbutmentMat.IsChecked = _myAbutment.IschkAbutmentMat;
            chkFoundationMat.IsChecked = _myAbutment.IschkFoundationMat;
            chkTypRest.IsChecked = _myAbutment.IschkTypRest;
            chkHsp1.IsChecked = _myAbutment.IschkHsp1;
            chkHsp2.IsChecked = _myAbutment.IschkHsp2;
            chkGeoMatHsp1.IsChecked = _myAbutment.IschkGeoMatHsp1;
            chkGeoMatHsp2.IsChecked = _myAbutment.IschkGeoMatHsp2;
            

            // updateMaxMinParameters returns early while suspendEvents is set, so the flag is
            // cleared just for this call. It is set again straight after so the value assignments
            // below do not write back into the abutment.
            suspendEvents = false;
            updateMaxMinParameters();
            suspendEvents = true;

            // Loaded while suspended, so unitsControl_ValueChanged returns early and does not
            // recompute the abutment from half-loaded controls.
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
            // Runs after the check boxes and Hf are loaded. When Hf is 0 the four footing check
            // boxes are cleared and disabled.
            EnaDisableforHf();
            // Loaded after EnaDisableforHf, which only changes the footing check boxes and leaves
            // these values as stored.
            unitsControlB1f.Value = a.B1f;
            unitsControlB3f.Value = a.B3f;
            unitsControlW1f.Value = a.W1f;
            unitsControlW3f.Value = a.W3f;
            unitsControlHsp1.Value = a.Hsp1;
            unitsControlHsp2.Value = a.Hsp2;

            // The control shows a.beta, whereas unitsControl_ValueChanged writes beta2 for an SX
            // abutment and beta1 otherwise.
            UnitsControlBeta.Value = a.beta;
            CheckBoxBeta.IsChecked = a.IsCheckBoxBeta;
            UnitsControlex.Value = a.ex;
            CheckBoxex.IsChecked = a.IsCheckBoxex;
            
            // The start and end abscissas and the bridge length come from the wizard model. They
            // are shown in the controls and also stored back on the abutment, so its copies match
            // the current bridge layout.
            float Xstart, Xend;
            Model.wizardBridge.getStartAndEndingAbscissaBridge(a, out Xstart, out Xend);
            this.UnitsControlXstart.Value = Xstart;
            this.unitsControlXend.Value = Xend;
            this.UnitsControlBridgeLength.Value = Model.wizardBridge.getLenghtBridge();
            a.Xstart = Xstart;
            a.Xend = Xend;
            a.Blength = Model.wizardBridge.getLenghtBridge();

            // IsFixDirZ false means an elastic restraint with an editable Kz, and true means a
            // rigid one with Kz disabled. The radio buttons are set while suspended, so
            // Restrain_Checked does not run.
            if (!a.IsFixDirZ)
            {
                ElasticRestrain.IsChecked = true;
                this.unitsControlKz.IsEnabled = true;
            }
            else
            {
                RigidRestrain.IsChecked = true;
                this.unitsControlKz.IsEnabled = false;
            }

            // Kz is loaded even when the rigid restraint disables its control, so the stored
            // stiffness is kept for a later switch back to elastic.
            unitsControlKz.Value = a.Kz;
            
            // One BitmapImage is filled between BeginInit and EndInit with a pack URI chosen by
            // the vertical alignment and by whether the abutment is SX or not. Setting
            // ComboBoxAlignment.SelectedIndex here raises SelectionChanged, but its handler
            // returns while suspended.
            BitmapImage src = new BitmapImage();
            switch (a.VerticalAllignment)
            {
                case VerticalAlignmentEnum.CENTER:
                    ComboBoxAlignment.SelectedIndex = 0;
                    src.BeginInit();
                    if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                        src.UriSource = new Uri(@"/Histra;component/Images/spallasinistraCENTER.PNG", UriKind.Relative);
                    else
                        src.UriSource = new Uri(@"/Histra;component/Images/spalladestraCENTER.PNG", UriKind.Relative);
                    src.EndInit();
                    // Uniform stretch is used here, while ComboBoxAlignment_SelectionChanged uses
                    // Fill for the same image.
                    image1.Stretch = Stretch.Uniform;

                    image1.Source = src;

                    break;
                case VerticalAlignmentEnum.TOP:
                    ComboBoxAlignment.SelectedIndex = 1;
                    src.BeginInit();
                    if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                        src.UriSource = new Uri(@"/Histra;component/Images/spallasinistraTOP.PNG", UriKind.Relative);
                    else
                        src.UriSource = new Uri(@"/Histra;component/Images/spalladestraTOP.PNG", UriKind.Relative);
                    src.EndInit();
                    image1.Stretch = Stretch.Uniform;

                    image1.Source = src;

                    break;
                case VerticalAlignmentEnum.BOTTOM:
                    ComboBoxAlignment.SelectedIndex = 2;
                    src.BeginInit();
                    if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                        src.UriSource = new Uri(@"/Histra;component/Images/spallasinistraBOTTOM.PNG", UriKind.Relative);
                    else
                        src.UriSource = new Uri(@"/Histra;component/Images/spalladestraBOTTOM.PNG", UriKind.Relative);
                    src.EndInit();
                    image1.Stretch = Stretch.Uniform;

                    image1.Source = src;

                    break;
            }
            // The foundation drawing depends only on the abutment kind. A kind other than SX or DX
            // leaves image2 unchanged.
            switch (_myAbutment.AbutmentKind)
            {
                case kindOfAbutment.SX:
                    BitmapImage src2 = new BitmapImage();
                    src2.BeginInit();
                    src2.UriSource = new Uri(@"/Histra;component/Images/spallasinistrafondaz.PNG", UriKind.Relative);
                    src2.EndInit();
                    image2.Stretch = Stretch.Uniform;

                    image2.Source = src2;
                    break;
                case kindOfAbutment.DX:
                    BitmapImage src3 = new BitmapImage();
                    src3.BeginInit();
                    src3.UriSource = new Uri(@"/Histra;component/Images/spalladestrafondaz.PNG", UriKind.Relative);
                    src3.EndInit();
                    image2.Stretch = Stretch.Uniform;

                    image2.Source = src3;
                    break;
            }

            // Set while suspended, so CheckBoxSpintaPassivaSX_Checked does not run. The enabling
            // of the Hsp1 check boxes is therefore done explicitly below.
            CheckBoxSpintaPassivaSX.IsChecked = a.SpintaPassivaSX;
            unitsControlHsp1.Value = a.Hsp1;

            // Both branches give the row a height of 60; only whether the Hsp1 override check
            // boxes are enabled depends on the passive-thrust flag.
            if (_myAbutment.SpintaPassivaSX == true)
            {
                elementToHide0.Height = new GridLength(60);
                chkHsp1.IsEnabled = true;
                chkGeoMatHsp1.IsEnabled = true;
            }
            else
            {
                elementToHide0.Height = new GridLength(60);
                chkHsp1.IsEnabled = false;
                chkGeoMatHsp1.IsEnabled = false;
            }

            // Same pattern as the SX side, for the Hsp2 controls.
            CheckBoxSpintaPassivaDX.IsChecked = a.SpintaPassivaDX;
            unitsControlHsp2.Value = a.Hsp2;

            if (_myAbutment.SpintaPassivaDX == true)
            {
                elementToHide1.Height = new GridLength(60);
                chkHsp2.IsEnabled = true;
                chkGeoMatHsp2.IsEnabled = true;
            }
            else
            {
                elementToHide1.Height = new GridLength(60);
                chkHsp2.IsEnabled = false;
                chkGeoMatHsp2.IsEnabled = false;
            }

            // Called while suspendEvents is still true, so the selection changes caused by
            // rebuilding the lists do not overwrite the abutment's keys.
            updateComboboxMaterial();

            // suspendEvents is cleared here, so values this forces to zero raise
            // unitsControl_ValueChanged and reach the abutment.
            suspendEvents = false;
            UpdateReadonlyChkBox();

        }

        /// <summary>
        /// Validate the values
        /// </summary>
        internal bool IsValid(out string message)
        {
            // Uses the non-short-circuit &= so every control is checked and appends its own
            // message to message, even after an earlier failure. For example, if H and w1 both
            // fail, rc ends false and message holds both errors.
            bool rc = true;
            message = "";

            // The label passed to each control is the name it uses in the message.
            rc &= unitsControlH.GetIsValid("H", ref message);
            rc &= unitsControlW.GetIsValid("W", ref message);
            rc &= unitsControlHf.GetIsValid("Hf", ref message);
            rc &= unitsControlB1f.GetIsValid("B1f", ref message);
            rc &= unitsControlB3f.GetIsValid("B3f", ref message);
            rc &= unitsControlW1f.GetIsValid("W1f", ref message);
            rc &= unitsControlW3f.GetIsValid("W3f", ref message);
            rc &= unitsControlw1.GetIsValid("w1", ref message);
            rc &= unitsControlw2.GetIsValid("w2", ref message);
            rc &= unitsControlw3.GetIsValid("w3", ref message);
            rc &= unitsControlb1.GetIsValid("b1", ref message);
            rc &= unitsControlb2.GetIsValid("b2", ref message);
            rc &= unitsControlb3.GetIsValid("b3", ref message);
            rc &= unitsControlKz.GetIsValid("kz", ref message);
            rc &= UnitsControlBeta.GetIsValid("beta1", ref message);

            // Hsp1 and Hsp2 are validated only when the matching passive-thrust box is ticked.
            // IsChecked.Value requires the box not to be in the null (indeterminate) state.
            if (CheckBoxSpintaPassivaSX.IsChecked.Value)
                rc &= unitsControlHsp1.GetIsValid("Hsp1", ref message);
            if (CheckBoxSpintaPassivaDX.IsChecked.Value)
                rc &= unitsControlHsp2.GetIsValid("Hsp2", ref message);

            return rc;
        }

        /// <summary>
        /// Update Max and Min Parameter
        /// </summary>
        public void updateMaxMinParameters()
        {

            // aggiorna i parametri min e max nei controlli        
            if (suspendEvents)
                return;

            // minP is reused: first 0 for w2, then the model's minimum for b2.
            float minP = 0f;
            // Position of this abutment in the wizard's element list, used to ask the model for
            // the b2 minimum.
            int index = Model.wizardBridge.getIndexOfElement(_myAbutment);
            UnitSet us = null;

            // w2
            unitsControlw2.MinValue = minP;
            // The tooltip shows the minimum converted from base units into the control's current
            // unit set.
            us = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlw2.UnitSetCurrent);
            unitsControlw2.ToolTip = "w2>=W bridge --> w2>" + us.ConvertFromBase(minP, DimensionalFigureEnum.STRESS);
            // b2
            minP = Model.wizardBridge.minParameterAbutmentb2(index);
            unitsControlb2.MinValue = minP;
            us = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlw2.UnitSetCurrent);
            unitsControlb2.ToolTip = "b2>=tb --> b2>" + us.ConvertFromBase(minP, DimensionalFigureEnum.STRESS);

            // Tooltip of the others values
            unitsControlH.ToolTip = "H>0";
            unitsControlb1.ToolTip = "b1>=0";
            unitsControlb3.ToolTip = "b3>=0";
            unitsControlw1.ToolTip = "w1>=0";
            unitsControlw3.ToolTip = "w3>=0";
            unitsControlB1f.ToolTip = "b1f>=0";
            unitsControlB3f.ToolTip = "b3f>=0";
            unitsControlW1f.ToolTip = "w1f>=0";
            unitsControlW3f.ToolTip = "w3f>=0";
            unitsControlKz.ToolTip = "kz>0";

            // Hsp limits depend on the side. For an SX abutment, Hsp1 may reach Zlevel + H + Hf
            // and Hsp2 only H + Hf; for any other kind the two are swapped. Example: with Zlevel
            // 100, H 500 and Hf 80 on an SX abutment, Hsp1 max is 680 and Hsp2 max is 580.
            if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
            {
                unitsControlHsp1.MaxValue = Model.wizardBridge.GetBridgeDefinition().Zlevel + _myAbutment.H + _myAbutment.Hf; // SPALLA SINISTRA
                unitsControlHsp2.MaxValue = _myAbutment.H + _myAbutment.Hf; // SPALLA DESTRA
            }
            else
            {
                unitsControlHsp1.MaxValue = _myAbutment.H + _myAbutment.Hf; // SPALLA SINISTRA
                unitsControlHsp2.MaxValue = Model.wizardBridge.GetBridgeDefinition().Zlevel + _myAbutment.H + _myAbutment.Hf;  // SPALLA DESTRA
            }

            // The tooltips print the maxima just set, with a fixed cm label.
            unitsControlHsp1.ToolTip = "0 < Hsp1 < " + unitsControlHsp1.MaxValue.ToString() + " cm";
            unitsControlHsp2.ToolTip = "0 < Hsp2 < " + unitsControlHsp2.MaxValue.ToString() + " cm";
        }


        /// <summary>
        /// Update combobox material list
        /// </summary>
        public void updateComboboxMaterial()
        {
            // Rebuilding the lists changes their selection. Suspending keeps those changes from
            // reaching the SelectionChanged handlers, which would write keys back. The flag is
            // restored at the end to the state it had on entry.
            bool wasSuspended = suspendEvents;
            suspendEvents = true;
            
            // Counts only the items actually added, so it gives the position of the matching
            // template inside the filtered list. Example: templates keyed 1 (RCMATERIAL), 5 (SOIL)
            // and 17 (RCMATERIAL) with MaterialKey 17 give items [1, 17] and SelectedIndex 1.
            int a = 0;
            MaterialCombobox.Items.Clear();
            MaterialGeo1Combobox.Items.Clear();
            MaterialGeo2Combobox.Items.Clear();
            FoundationMaterialCombobox.Items.Clear();

            // SortedList enumerates its values in key order, so the list order follows the
            // template keys.
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.RCMATERIAL)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Tag = t;
                    cbi.Content = t.Name;
                    MaterialCombobox.Items.Add(cbi);
                    // Selects the item whose key matches the one stored on the abutment. If no
                    // template matches, nothing is selected by this loop.
                    if (_myAbutment.MaterialKey == t.Key)
                        MaterialCombobox.SelectedIndex = a;
                    a++;
                }
            }
            // Runs only when the stored key is not in the template list. The key is then replaced
            // by the selected item's key, if any item is selected.
            if (!_templates.ContainsKey(_myAbutment.MaterialKey))
                if (MaterialCombobox.SelectedItem is ComboBoxItem)
                {
                    TemplateBase selectedItem = ((ComboBoxItem)MaterialCombobox.SelectedItem).Tag as TemplateBase;

                    if (selectedItem != null)
                    {
                        _myAbutment.MaterialKey = selectedItem.Key;
                    }
                }

            // fondazione
            a = 0;
            // Foundation list: same RCMATERIAL filter and counter scheme, matched against
            // MaterialFoundationKey.
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.RCMATERIAL)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Tag = t;
                    cbi.Content = t.Name;

                    FoundationMaterialCombobox.Items.Add(cbi);


                    if (_myAbutment.MaterialFoundationKey == t.Key)
                        FoundationMaterialCombobox.SelectedIndex = a;
                    a++;
                }
            }

            // Same fallback as for the abutment material, for the foundation key.
            if (!_templates.ContainsKey(_myAbutment.MaterialFoundationKey))
            {

                if (FoundationMaterialCombobox.SelectedItem is ComboBoxItem)
                {
                    TemplateBase selectedItem = ((ComboBoxItem)FoundationMaterialCombobox.SelectedItem).Tag as TemplateBase;

                    if (selectedItem != null)
                    {
                        _myAbutment.MaterialFoundationKey = selectedItem.Key;
                    }
                }
            }

            a = 0;
            // First soil list: SOIL templates only, matched against MaterialGeo1Key.
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.SOIL)
                {

                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Tag = t;
                    cbi.Content = t.Name;
                    MaterialGeo1Combobox.Items.Add(cbi);
                    if (_myAbutment.MaterialGeo1Key == t.Key)
                        MaterialGeo1Combobox.SelectedIndex = a;
                    a++;
                }
            }

            // Same fallback as above, for the first soil key.
            if (!_templates.ContainsKey(_myAbutment.MaterialGeo1Key))
            {
                if (MaterialGeo1Combobox.SelectedItem is ComboBoxItem)
                {
                    TemplateBase selectedItem = ((ComboBoxItem)MaterialGeo1Combobox.SelectedItem).Tag as TemplateBase;

                    if (selectedItem != null)
                    {
                        _myAbutment.MaterialGeo1Key = selectedItem.Key;
                    }
                }
            }

            a = 0;
            // Second soil list: SOIL templates only, matched against MaterialGeo2Key.
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.SOIL)
                {
                    ComboBoxItem cbi = new ComboBoxItem();
                    cbi.Tag = t;
                    cbi.Content = t.Name;
                    MaterialGeo2Combobox.Items.Add(cbi);
                    if (_myAbutment.MaterialGeo2Key == t.Key)
                        MaterialGeo2Combobox.SelectedIndex = a;
                    a++;
                }
            }

            if (!_templates.ContainsKey(_myAbutment.MaterialGeo2Key))
            {
                if (MaterialGeo2Combobox.SelectedItem is ComboBoxItem)
                {
                    TemplateBase selectedItem = ((ComboBoxItem)MaterialGeo2Combobox.SelectedItem).Tag as TemplateBase;

                    if (selectedItem != null)
                    {
                        _myAbutment.MaterialGeo2Key = selectedItem.Key;
                    }
                }
            }

            // Restores the entry state, so a call made from Init stays suspended and a call from
            // UpdateReadonlyChkBox leaves events live.
            suspendEvents = wasSuspended;
        }

        /// <summary>
        /// Enables the four footing check boxes only when the footing height Hf is nonzero. The
        /// test is an exact float comparison with 0.
        /// </summary>
        public void EnaDisableforHf()
        {
            // With Hf equal to 0, the boxes are unticked before being disabled, so no footing
            // width can stay in override mode.
            if (unitsControlHf.Value == 0)
            {
                //IN CASE THEY WERE SET FOR OTHER PURPOSES
                chkb1f.IsChecked = false;
                chkb3f.IsChecked = false;
                chkw1f.IsChecked = false;
                chkw3f.IsChecked = false;

                chkb1f.IsEnabled = false;
                chkb3f.IsEnabled = false;
                chkw1f.IsEnabled = false;
                chkw3f.IsEnabled = false;
            }
            else
            {             
                chkb1f.IsEnabled = true;
                chkb3f.IsEnabled = true;
                chkw1f.IsEnabled = true;
                chkw3f.IsEnabled = true;
            }
        }

        /// <summary>
        /// Main write-back path: copies the editable dimensions from the controls into the
        /// abutment, refreshes derived values, and asks the host to redraw. The event arguments are
        /// not used, which lets ChkHsp1_Checked and ChkHsp2_Checked call it with null.
        /// </summary>
        private void unitsControl_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            // B and W are not copied here; they are read back from the abutment further down.
            _myAbutment.H = unitsControlH.Value;
            _myAbutment.Hf = unitsControlHf.Value;
            _myAbutment.w1 = unitsControlw1.Value;
            _myAbutment.w2 = unitsControlw2.Value;
            _myAbutment.w3 = unitsControlw3.Value;
            _myAbutment.b1 = unitsControlb1.Value;
            _myAbutment.b2 = unitsControlb2.Value;
            _myAbutment.b3 = unitsControlb3.Value;
            _myAbutment.B1f = unitsControlB1f.Value;
            _myAbutment.B3f = unitsControlB3f.Value;
            _myAbutment.W1f = unitsControlW1f.Value;
            _myAbutment.W3f = unitsControlW3f.Value;
            _myAbutment.Kz = unitsControlKz.Value;

            // The beta control feeds beta2 on an SX abutment and beta1 otherwise.
            if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                _myAbutment.beta2 = UnitsControlBeta.Value;
            else
                _myAbutment.beta1 = UnitsControlBeta.Value;
            
            _myAbutment.ex = UnitsControlex.Value;
    
            // Recomputed after the new dimensions are stored, so the default Hsp1 and Hsp2 below
            // follow the new H and Hf.
            _myAbutment.SetSpintaPassiva();

            // Unlike updateMaxMinParameters, both limits here are set to Zlevel + H + Hf,
            // whichever side the abutment is on.
            unitsControlHsp1.MaxValue = Model.wizardBridge.GetBridgeDefinition().Zlevel + _myAbutment.H + _myAbutment.Hf; // SPALLA SINISTRA
            unitsControlHsp2.MaxValue =  Model.wizardBridge.GetBridgeDefinition().Zlevel + _myAbutment.H + _myAbutment.Hf;  // SPALLA DESTRA

            // Without the override tick, the control shows the abutment's own Hsp1; with it, the
            // typed value is stored on the abutment. Hsp2 follows the same rule.
            if (_myAbutment.IschkHsp1 == false) unitsControlHsp1.Value = _myAbutment.Hsp1;
            else _myAbutment.Hsp1 = unitsControlHsp1.Value;

            if (_myAbutment.IschkHsp2 == false) unitsControlHsp2.Value = _myAbutment.Hsp2;
            else _myAbutment.Hsp2 = unitsControlHsp2.Value;

            // Re-run because Hf may have just changed to or from 0.
            EnaDisableforHf();

            // B and W are shown from the abutment under suspension, so setting them does not
            // re-enter this handler.
            suspendEvents = true;
            unitsControlB.Value = _myAbutment.B;
            unitsControlW.Value = _myAbutment.W;
            suspendEvents = false;
            // Raised after every change that passes the guard, so the host preview follows each
            // edit.
            UpdatePreviewChangedEvent(true);
            
        }

        private void WizardBridgeAbutment_UpdateGeoDataChanged(object sender, WizardBridgeGeo.UpdateGeoDataChangedEventArgs e)
        {

        }

        /// <summary>
        /// Shared by both restraint radio buttons; the sender's Name decides which mode applies.
        /// </summary>
        private void Restrain_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;

            // Assumes the sender is a RadioButton; a name other than the two handled ones only
            // refreshes Kz.
            var rb = sender as RadioButton;

            if (rb.Name == "RigidRestrain")
            {
                _myAbutment.IsFixDirZ = true;
                unitsControlKz.IsEnabled = false;
            }

            else if (rb.Name == "ElasticRestrain")
            {
                _myAbutment.IsFixDirZ = false;
                unitsControlKz.IsEnabled = true;
            }

            // Reloads Kz from the abutment, so switching to rigid and back shows the stored
            // stiffness.
            unitsControlKz.Value = _myAbutment.Kz;

        }

        /// <summary>
        /// Revalidates every field on any single control's validation change and forwards the
        /// combined result.
        /// </summary>
        private void unitsControl_ValidationChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValidationChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            // The message is kept in err; only the boolean goes to subscribers.
            ValidationChangedEvent(IsValid(out err));
        }


        /// <summary>
        /// Maps the selected item's Tag ("0", "1" or "2") to CENTER, TOP or BOTTOM, stores it on
        /// the abutment, and swaps the drawing for the matching side.
        /// </summary>
        private void ComboBoxAlignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            if (_myAbutment == null)
                return;

            // Reads the Tag as text, so the XAML items must carry these three tag values.
            var _comboBoxItem = ComboBoxAlignment.SelectedItem as ComboBoxItem;
            BitmapImage src = new BitmapImage();
            if (_comboBoxItem.Tag.ToString() == "0")
            {
                _myAbutment.VerticalAllignment = VerticalAlignmentEnum.CENTER;
                src.BeginInit();
                if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                    src.UriSource = new Uri(@"/Histra;component/Images/spallasinistraCENTER.PNG", UriKind.Relative);
                else
                    src.UriSource = new Uri(@"/Histra;component/Images/spalladestraCENTER.PNG", UriKind.Relative);
                src.EndInit();
            }
            if (_comboBoxItem.Tag.ToString() == "1")
            {
                _myAbutment.VerticalAllignment = VerticalAlignmentEnum.TOP;
                src.BeginInit();
                if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                    src.UriSource = new Uri(@"/Histra;component/Images/spallasinistraTOP.PNG", UriKind.Relative);
                else
                    src.UriSource = new Uri(@"/Histra;component/Images/spalladestraTOP.PNG", UriKind.Relative);
                src.EndInit();
            }
            if (_comboBoxItem.Tag.ToString() == "2")
            {
                _myAbutment.VerticalAllignment = VerticalAlignmentEnum.BOTTOM;
                src.BeginInit();
                if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                    src.UriSource = new Uri(@"/Histra;component/Images/spallasinistraBOTTOM.PNG", UriKind.Relative);
                else
                    src.UriSource = new Uri(@"/Histra;component/Images/spalladestraBOTTOM.PNG", UriKind.Relative);
                src.EndInit();
            }
            // Fill stretch is used here, while Init uses Uniform for the same image.
            image1.Stretch = Stretch.Fill;
            image1.Source = src;
        }

        /// <summary>
        /// Reads IsChecked instead of assuming true, so the same handler serves ticking and
        /// unticking.
        /// </summary>
        private void CheckBoxSpintaPassivaSX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;
            // Stores the flag before SetSpintaPassiva so the recomputed Hsp1 reflects it, and then
            // shows that value.
            _myAbutment.SpintaPassivaSX = (CheckBoxSpintaPassivaSX.IsChecked.Value);
            _myAbutment.SetSpintaPassiva();
            unitsControlHsp1.Value = _myAbutment.Hsp1;

            // Enabled: the Hsp1 and soil override boxes and the left grid become usable. Disabled:
            // both override boxes are unticked and disabled and the grid is disabled. The row
            // height is 60 either way.
            if (_myAbutment.SpintaPassivaSX == true)
            {
                elementToHide0.Height = new GridLength(60);
                chkHsp1.IsEnabled = true;
                chkGeoMatHsp1.IsEnabled = true;
                this.grdAddLeft.IsEnabled = true;
            }
            else
            {
                elementToHide0.Height = new GridLength(60);
                chkHsp1.IsEnabled = false;
                chkHsp1.IsChecked = false;
                chkGeoMatHsp1.IsEnabled = false;
                chkGeoMatHsp1.IsChecked = false;
                this.grdAddLeft.IsEnabled = false;
            }
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Same as the SX handler, for the right side, Hsp2 and grdAddRight.
        /// </summary>
        private void CheckBoxSpintaPassivaDX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;
            _myAbutment.SpintaPassivaDX = (CheckBoxSpintaPassivaDX.IsChecked.Value);
            _myAbutment.SetSpintaPassiva();
            unitsControlHsp2.Value = _myAbutment.Hsp2;

            // On unticking, chkHsp2 is cleared but chkGeoMatHsp2 is only disabled.
            if (_myAbutment.SpintaPassivaDX == true)
            {
                _myAbutment.SetSpintaPassiva();
                elementToHide1.Height = new GridLength(60);
                chkHsp2.IsEnabled = true;
                chkGeoMatHsp2.IsEnabled = true;
                this.grdAddRight.IsEnabled = true;
            }
            else
            {
                elementToHide1.Height = new GridLength(60);
                chkHsp2.IsEnabled = false;
                chkHsp2.IsChecked = false;
                chkGeoMatHsp2.IsEnabled = false;
                this.grdAddRight.IsEnabled = false;
            }
            // Preview refresh happens in both states.
            UpdatePreviewChangedEvent(true);
        }


        /// <summary>
        /// SERVE PER MOSTRARE SUL DESIGN LE QUOTE QUANDO SI FOCALIZZA UN CONTROLLO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unitsControl_GotFocusChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.GotFocusChangedEventArgs e)
        {
            // The event carries the focused control's name as a string, and it is matched against
            // the literal control names below.
            var name = e.NuovoValore;

            // Each listed name maps to its dimension for the host's dimension preview. Any other
            // name, such as Kz, beta or ex, raises nothing. This handler does not check
            // suspendEvents.
            switch (name)
            {
                case "unitsControlH":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlH);
                    break;
                case "unitsControlw1":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlw1);
                    break;
                case "unitsControlw2":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlw2);
                    break;
                case "unitsControlw3":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlw3);
                    break;
                case "unitsControlb1":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlb1);
                    break;
                case "unitsControlb2":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlb2);
                    break;
                case "unitsControlb3":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlb3);
                    break;
                case "unitsControlHsp1":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlHsp1);
                    break;
                case "unitsControlHsp2":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlHsp2);
                    break;
                case "unitsControlHf":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlHf);
                    break;
                case "unitsControlB1f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlB1f);
                    break;
                case "unitsControlB3f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlB3f);
                    break;
                case "unitsControlW1f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlW1f);
                    break;
                case "unitsControlW3f":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.UnitsControlW3f);
                    break;
            }

        }

        /// <summary>
        /// Stores the chosen template's key as the abutment material. During list rebuilds the
        /// guard makes this return early.
        /// </summary>
        private void MaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            // Assumes an item is selected and that its Tag is a TemplateBase, as
            // updateComboboxMaterial sets it.
            TemplateBase t = ((ComboBoxItem)MaterialCombobox.SelectedItem).Tag as TemplateBase;
            _myAbutment.MaterialKey = t.Key;

        }
        private void MaterialGeo1Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            TemplateBase t = ((ComboBoxItem)MaterialGeo1Combobox.SelectedItem).Tag as TemplateBase;
            _myAbutment.MaterialGeo1Key = t.Key;

        }
        private void MaterialGeo2Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            TemplateBase t = ((ComboBoxItem)MaterialGeo2Combobox.SelectedItem).Tag as TemplateBase;
            _myAbutment.MaterialGeo2Key = t.Key;

        }
        /// <summary>
        /// Same as the other material handlers, but skips the write when nothing is selected.
        /// </summary>
        private void FoundationMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            ComboBoxItem _comboBoxItem = FoundationMaterialCombobox.SelectedItem as ComboBoxItem;

            // The key is written only when an item is selected.
            if (_comboBoxItem != null)
            {
                TemplateBase t = _comboBoxItem.Tag as TemplateBase;
                _myAbutment.MaterialFoundationKey = t.Key;
            }

        }
        
        
        

        /// <summary>
        /// Applies the rule behind every override check box. When a box is unticked, its control
        /// becomes read-only and most values are forced to a default. Since suspendEvents is
        /// normally false here, each forced value raises unitsControl_ValueChanged and reaches the
        /// abutment.
        /// </summary>
        private void UpdateReadonlyChkBox()
        {
            // Unticked w1 is read-only and forced to 0. The same applies below to w3, b1, b3, Hf,
            // the four footing widths and ex.
            unitsControlw1.IsReadOnly = !chkw1.IsChecked.Value;
            if (unitsControlw1.IsReadOnly)
                unitsControlw1.Value = 0;

            // w2 and b2 only become read-only; their values are kept.
            unitsControlw2.IsReadOnly = !chkw2.IsChecked.Value;

            unitsControlw3.IsReadOnly = !chkw3.IsChecked.Value;
            if (unitsControlw3.IsReadOnly)
                unitsControlw3.Value = 0;

            unitsControlb1.IsReadOnly = !chkb1.IsChecked.Value;
            if (unitsControlb1.IsReadOnly)
                unitsControlb1.Value = 0;
            
            unitsControlb2.IsReadOnly = !chkb2.IsChecked.Value;

            unitsControlb3.IsReadOnly = !chkb3.IsChecked.Value;
            if (unitsControlb3.IsReadOnly)
                unitsControlb3.Value = 0;

            // Without the alignment override, the combo box is locked on its first item.
            ComboBoxAlignment.IsEnabled = chkAlignment.IsChecked.Value;
            if (!chkAlignment.IsChecked.Value)
                ComboBoxAlignment.SelectedIndex = 0;

            // Without a material override, the key is reset to a fixed default and the lists are
            // rebuilt so the selection shows it. The foundation and soil lists below follow the
            // same pattern with their own keys.
            MaterialCombobox.IsEnabled = chkAbutmentMat.IsChecked.Value;
            if (!chkAbutmentMat.IsChecked.Value)
            {
                // updateComboboxMaterial may run up to four times in one call, once for each
                // unticked material box.
                _myAbutment.MaterialKey = 17;
                updateComboboxMaterial();
            }

            FoundationMaterialCombobox.IsEnabled = chkFoundationMat.IsChecked.Value;
            if (!chkFoundationMat.IsChecked.Value)
            {
                _myAbutment.MaterialFoundationKey = 1;
                updateComboboxMaterial();
            }

            grdTypRest.IsEnabled = chkTypRest.IsChecked.Value;

            // Hsp1 only becomes read-only here; its value is refreshed by
            // unitsControl_ValueChanged from the abutment.
            unitsControlHsp1.IsReadOnly = !chkHsp1.IsChecked.Value;

            MaterialGeo1Combobox.IsEnabled = chkGeoMatHsp1.IsChecked.Value;
            if (!chkGeoMatHsp1.IsChecked.Value)
            {
                _myAbutment.MaterialGeo1Key = 60;
                updateComboboxMaterial();
            }

            unitsControlHsp2.IsReadOnly = !chkHsp2.IsChecked.Value;


            MaterialGeo2Combobox.IsEnabled = chkGeoMatHsp2.IsChecked.Value;
            if (!chkGeoMatHsp2.IsChecked.Value)
            {
                _myAbutment.MaterialGeo2Key = 60;
                updateComboboxMaterial();
            }
            

            // Forcing Hf to 0 goes with EnaDisableforHf, which then clears and disables the
            // footing check boxes.
            unitsControlHf.IsReadOnly = !chkHf.IsChecked.Value;
            if (unitsControlHf.IsReadOnly)
                unitsControlHf.Value = 0;


            unitsControlB1f.IsReadOnly = !chkb1f.IsChecked.Value;
            if (unitsControlB1f.IsReadOnly)
                unitsControlB1f.Value = 0;

            unitsControlB3f.IsReadOnly = !chkb3f.IsChecked.Value;
            if (unitsControlB3f.IsReadOnly)
                unitsControlB3f.Value = 0;

            unitsControlW1f.IsReadOnly = !chkw1f.IsChecked.Value;
            if (unitsControlW1f.IsReadOnly)
                unitsControlW1f.Value = 0;

            unitsControlW3f.IsReadOnly = !chkw3f.IsChecked.Value;
            if (unitsControlW3f.IsReadOnly)
                unitsControlW3f.Value = 0;


            // Without the beta override, beta is reset to the default the bridge definition gives
            // for the adjacent span's L and f.
            UnitsControlBeta.IsReadOnly = !CheckBoxBeta.IsChecked.Value;
            if (UnitsControlBeta.IsReadOnly)
            {
                // The adjacent span is the next element for an SX abutment and the previous one
                // otherwise. Example: an SX abutment at index 0 uses the span at index 1.
                int index = Model.wizardBridge.getIndexOfElement(_myAbutment);
                int indexSpan;
                if(_myAbutment.AbutmentKind == kindOfAbutment.SX)
                    indexSpan = index + 1;
                else
                    indexSpan = index - 1;
                // The element at that index is expected to be a Span; its L and f feed
                // GetDefaultBeta.
                Span spn = Model.wizardBridge.DataList[indexSpan] as ModelLibrary.Wizard.Bridge.Span;
                // The default is shown and stored in beta on the abutment.
                UnitsControlBeta.Value = Model.wizardBridge.GetBridgeDefinition().GetDefaultBeta(spn.L, spn.f);
                _myAbutment.beta = UnitsControlBeta.Value;
            }



            // Without the ex override, ex is forced to 0.
            UnitsControlex.IsReadOnly = !CheckBoxex.IsChecked.Value;
            if (UnitsControlex.IsReadOnly)
                UnitsControlex.Value = 0;

        }

        /// <summary>
        /// Each check-box handler stores its flag on the abutment and reapplies all read-only
        /// rules. None of them checks suspendEvents.
        /// </summary>
        private void Chkw1_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkw1 = chkw1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw2_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkw2 = chkw2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw3_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkw3 = chkw3.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb1_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkb1 = chkb1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb2_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkb2 = chkb2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb3_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkb3 = chkb3.IsChecked.Value;
            UpdateReadonlyChkBox();
        }
        
        /// <summary>
        /// Besides the read-only rule, the footing check boxes are enabled or cleared according to
        /// the new Hf.
        /// </summary>
        private void ChkHf_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkHf = chkHf.IsChecked.Value;
            UpdateReadonlyChkBox();
            // Runs after UpdateReadonlyChkBox, so it sees Hf already forced to 0 when the box was
            // unticked.
            EnaDisableforHf();
        }

        private void Chkb1f_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkb1f = chkb1f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb3f_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkb3f = chkb3f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw1f_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkw1f = chkw1f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw3f_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.Ischkw3f = chkw3f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }
        
        private void ChkAlignment_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkAlignment = chkAlignment.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkAbutmentMat_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkAbutmentMat = chkAbutmentMat.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkFoundationMat_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkFoundationMat = chkFoundationMat.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkTypRest_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkTypRest = chkTypRest.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        /// <summary>
        /// After the override flag changes, the value handler is rerun so Hsp1 is synced in the
        /// right direction, from the abutment or from the control.
        /// </summary>
        private void ChkHsp1_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkHsp1 = chkHsp1.IsChecked.Value;
            UpdateReadonlyChkBox();
            // Passes null args; unitsControl_ValueChanged does not read them, but it still returns
            // early if suspended.
            unitsControl_ValueChanged(sender, null);
        }


        private void ChkGeoMatHsp1_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkGeoMatHsp1 = chkGeoMatHsp1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        /// <summary>
        /// Same as ChkHsp1_Checked, for Hsp2.
        /// </summary>
        private void ChkHsp2_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkHsp2 = chkHsp2.IsChecked.Value;
            UpdateReadonlyChkBox();
            unitsControl_ValueChanged(sender, null);
        }

        private void ChkGeoMatHsp2_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IschkGeoMatHsp2 = chkGeoMatHsp2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }


        /// <summary>
        /// Unticking recomputes the default beta from the adjacent span in UpdateReadonlyChkBox.
        /// </summary>
        private void CheckBoxBeta1_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IsCheckBoxBeta = CheckBoxBeta.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        /// <summary>
        /// Unticking forces ex to 0 in UpdateReadonlyChkBox.
        /// </summary>
        private void CheckBoxex_Checked(object sender, RoutedEventArgs e)
        {
            _myAbutment.IsCheckBoxex = CheckBoxex.IsChecked.Value;
            UpdateReadonlyChkBox();
        }
    }
}
