/*
 * Binds one bridge pier from the wizard model to a WPF form and keeps the two in step. The main
 * constructor stores the shared template list and calls Init, which copies every pier flag and
 * dimension into check boxes, unit fields, radio buttons, combo boxes and pictures while the
 * suspendEvents flag blocks most change handlers. After loading, an edit in any unit field copies
 * all field values back into the pier, refreshes the limits and raises UpdatePreviewChanged. Focus
 * on a field raises UpdateQuotePreviewChanged, and a validity change raises ValidationChanged. The
 * enabling check boxes all go through UpdateReadonlyChkBox, which locks fields and puts in zeros,
 * default values or default material keys.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Objects.Template;
using CommonIDEControls;
using System.Collections.Generic;
using UtilityLibrary;
using CommonIDEControls.CustomStandard;
using System.Windows.Controls;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridgePile.xaml
    /// </summary>
    public partial class WizardBridgePile : UserControl
    {
        /// <summary>
        /// Carries the result of IsValid to listeners of ValidationChanged: true when every field
        /// that is checked passed.
        /// </summary>
        public class ValidationChangedEventArgs : EventArgs
        {
            public ValidationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }

            public bool NuovoValore;
        }

        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);

        /// <summary>
        /// Raised by unitsControl_ValidationChanged each time a unit field reports a validity
        /// change, with the result of a full IsValid pass over the form rather than that field's
        /// own state.
        /// </summary>
        public event ValidationChangedEventHandler ValidationChanged;

        /// <summary>
        /// Carries the flag sent with UpdatePreviewChanged; every call shown here sends true.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : EventArgs
        {
            public UpdatePreviewChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }

            public bool NuovoValore;
        }

        /// <summary>
        /// Carries which dimension of the pier belongs to the focused field, so a listener can mark
        /// that dimension.
        /// </summary>
        public class UpdateQuotePreviewChangedEventArgs : EventArgs
        {
            public UpdateQuotePreviewChangedEventArgs(BridgeElementQuote val)
            {
                NuovoValore = val;
            }

            public BridgeElementQuote NuovoValore;
        }

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        public delegate void UpdateQuotePreviewChangedEventHandler(object sender, UpdateQuotePreviewChangedEventArgs e);

        /// <summary>
        /// Raised after an edit that changes the pier: a unit value, a passive-thrust box, a
        /// criterion choice or any enabling check box.
        /// </summary>
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;


        /// <summary>
        /// Raised from unitsControl_GotFocusChanged with the dimension that matches the focused
        /// unit field.
        /// </summary>
        public event UpdateQuotePreviewChangedEventHandler UpdateQuotePreviewChanged;

        /// <summary>
        /// Builds the arguments and calls the listeners only when at least one handler is attached;
        /// with none attached the call does nothing.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            //check if nobody has registered to listen for this event.
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs myArgs = new ValidationChangedEventArgs(val);
                ValidationChanged(this, myArgs);
                myArgs = null;
            }
        }

        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            //check if nobody has registered to listen for this event.
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs myArgs = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, myArgs);
                myArgs = null;
            }
        }

        protected virtual void UpdateQuotePreviewChangedEvent(BridgeElementQuote val)
        {
            //check if nobody has registered to listen for this event.
            if (UpdateQuotePreviewChanged != null)
            {
                UpdateQuotePreviewChangedEventArgs myArgs = new UpdateQuotePreviewChangedEventArgs(val);
                UpdateQuotePreviewChanged(this, myArgs);
                myArgs = null;
            }
        }

        /// <summary>
        /// While true, the value, selection, restraint, criterion and passive-thrust handlers
        /// return at once, so values written by code during loading are not copied back into the
        /// pier. The enabling check box handlers do not test it.
        /// </summary>
        bool suspendEvents;

        /// <summary>
        /// The pier being edited; handlers write straight into this object, so edits reach the
        /// model with no separate save step.
        /// </summary>
        ModelLibrary.Wizard.Bridge.Pier _myPile;

        /// <summary>
        /// Template list shared with the caller; updateComboboxMaterial reads it to fill the four
        /// material lists, in ascending key order since it is a SortedList.
        /// </summary>
        SortedList<int, TemplateBase> _templates;

        /// <summary>
        /// Receives the message text from IsValid when it is called from
        /// unitsControl_ValidationChanged.
        /// </summary>
        string err;

        /// <summary>
        /// Loads no pier and leaves _myPile and _templates null, so Init, which reads both, is not
        /// run here.
        /// </summary>
        public WizardBridgePile()
        {
            // Set around InitializeComponent so handlers raised while the XAML builds the controls
            // return before touching the unset pier.
            suspendEvents = true;
            InitializeComponent();
            suspendEvents = false;
        }

        /// <summary>
        /// The templates are stored before Init because Init fills the material lists from them.
        /// The ref parameter hands over the list reference; the assignment keeps that same list.
        /// </summary>
        public WizardBridgePile(ref SortedList<int, TemplateBase> templates, ModelLibrary.Wizard.Bridge.Pier a)
        {
            _templates = templates;

            this.suspendEvents = true;

            InitializeComponent();
            // Init ends with suspendEvents set to true, so the reset below is what turns the
            // handlers back on.
            Init(a);

            suspendEvents = false;
        }

        /// <summary>
        /// Reloads every field from the pier already held in _myPile.
        /// </summary>
        internal void Init()
        {
            Init(_myPile);
        }

        /// <summary>
        /// Loads pier a into the form and makes it the edited pier. The order matters: flags first,
        /// then limits, then values, so the ranges are in place before the values arrive; the
        /// criterion radio is set with handlers on so its handler lays out the beta, ex and Tr
        /// fields.
        /// </summary>
        internal void Init(ModelLibrary.Wizard.Bridge.Pier a)
        {
            _myPile = a;

            // The enabling flags go in first; UpdateReadonlyChkBox at the end of Init reads these
            // boxes to decide which fields are locked or defaulted.
            chkw1.IsChecked = _myPile.Ischkw1;
            chkw2.IsChecked = _myPile.Ischkw2;
            chkw3.IsChecked = _myPile.Ischkw3;
            chkb1.IsChecked = _myPile.Ischkb1;
            chkb2.IsChecked = _myPile.Ischkb2;
            chkb3.IsChecked = _myPile.Ischkb3;
            chkHf.IsChecked = _myPile.IschkHf;
            chkb1f.IsChecked = _myPile.Ischkb1f;
            chkb3f.IsChecked = _myPile.Ischkb3f;
            chkw1f.IsChecked = _myPile.Ischkw1f;
            chkw3f.IsChecked = _myPile.Ischkw3f;
            chkAlignment.IsChecked = _myPile.IschkAlignment;
            chkAbutmentMat.IsChecked = _myPile.IschkAbutmentMat;
            chkFoundationMat.IsChecked = _myPile.IschkFoundationMat;
            chkTypRest.IsChecked = _myPile.IschkTypRest;
            chkHsp1.IsChecked = _myPile.IschkHsp1;
            chkHsp2.IsChecked = _myPile.IschkHsp2;
            chkGeoMatHsp1.IsChecked = _myPile.IschkGeoMatHsp1;
            chkGeoMatHsp2.IsChecked = _myPile.IschkGeoMatHsp2;

            // updateMaxMinParameters returns early while suspendEvents is true, so the flag is
            // cleared just for this call and set again before the values are loaded.
            suspendEvents = false;
            updateMaxMinParameters();
            suspendEvents = true;

            // Values are loaded with handlers blocked, so setting one field does not copy the
            // other, still unloaded, fields into the pier.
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
            unitsControlB1f.Value = a.B1f;
            unitsControlB3f.Value = a.B3f;
            unitsControlW1f.Value = a.W1f;
            unitsControlW3f.Value = a.W3f;
            unitsControlHsp1.Value = a.Hsp1;
            unitsControlHsp2.Value = a.Hsp2;
            UnitsControlBeta1.Value = a.beta1;
            UnitsControlBeta2.Value = a.beta2;
            UnitsControlex.Value = a.ex;
            CheckBoxex.IsChecked = a.IsCheckBoxex;
            CheckBoxBeta1.IsChecked = a.IsCheckBoxBeta1;
            CheckBoxBeta2.IsChecked = a.IsCheckBoxBeta2;
            UnitsControlTr1.Value = a.Tr1;
            UnitsControlTr2.Value = a.Tr2;

            // Start and end abscissa of the bridge come from the model through out parameters;
            // they and the bridge length are only shown, and no handler here writes them back.
            float XStart, XEnd;

            ModelLibrary.Model.wizardBridge.getStartAndEndingAbscissaBridge(a, out XStart, out XEnd);

            UnitsControlXstart.Value = XStart;
            unitsControlXend.Value = XEnd;

            UnitsControlBridgeLength.Value = ModelLibrary.Model.wizardBridge.getLenghtBridge();

            // IsFixDirZ picks the restraint radio, and Kz is editable only in the elastic case;
            // the Kz value is loaded in both cases.
            if (a.IsFixDirZ)
            {
                RigidRestrain.IsChecked = true;
                unitsControlKz.IsEnabled = false;
            }
            else
            {
                ElasticRestrain.IsChecked = true;
                unitsControlKz.IsEnabled = true;
            }
            unitsControlKz.Value = a.Kz;

            // Handlers are on only while the criterion radio is set, so RadioCriterio_Checked runs
            // and shows or hides the beta, ex and Tr rows. A criterion outside the three cases
            // checks no radio and leaves the layout as the XAML declares it.
            suspendEvents = false;

            switch (_myPile.PierRimpimentoCriterion)
            {
                case PierRimpimentoEnum.Criterion1:
                    RadioCriterio1.IsChecked = true;
                    break;
                case PierRimpimentoEnum.Criterion2:
                    RadioCriterio2.IsChecked = true;
                    break;
                case PierRimpimentoEnum.Criterion3:
                    RadioCriterio3.IsChecked = true;
                    break;
                default:
                    break;
            }
            suspendEvents = true;

            // Center, Top and Bottom map to combo indices 0, 1 and 2, the same order whose Tag
            // text ComboBoxAlignment_SelectionChanged reads; the matching picture goes into
            // image1. Any other enum value leaves the combo and picture unchanged.
            BitmapImage bitmapalign = new BitmapImage();

            switch (a.VerticalAllignment)
            {
                case VerticalAlignmentEnum.Center:

                    ComboBoxAlignment.SelectedIndex = 0;

                    bitmapalign.BeginInit();
                    bitmapalign.UriSource = new Uri("/Histra;component/Images/PileCENTER.PNG", UriKind.RelativeOrAbsolute);
                    bitmapalign.EndInit();

                    image1.Stretch = System.Windows.Media.Stretch.Uniform;
                    image1.Source = bitmapalign;

                    break;
                case VerticalAlignmentEnum.Top:

                    ComboBoxAlignment.SelectedIndex = 1;

                    bitmapalign.BeginInit();
                    bitmapalign.UriSource = new Uri("/Histra;component/Images/PileTOP.PNG", UriKind.RelativeOrAbsolute);
                    bitmapalign.EndInit();

                    image1.Stretch = System.Windows.Media.Stretch.Uniform;
                    image1.Source = bitmapalign;
                    break;

                case VerticalAlignmentEnum.Bottom:

                    ComboBoxAlignment.SelectedIndex = 2;

                    bitmapalign.BeginInit();
                    bitmapalign.UriSource = new Uri("/Histra;component/Images/PileBOTTOM.PNG", UriKind.RelativeOrAbsolute);
                    bitmapalign.EndInit();

                    image1.Stretch = System.Windows.Media.Stretch.Uniform;
                    image1.Source = bitmapalign;

                    break;
            }

            // image2 shows the same general pier picture whatever the pier's settings.
            BitmapImage bitmapinfo = new BitmapImage();
            bitmapinfo.BeginInit();
            bitmapinfo.UriSource = new Uri("/Histra;component/Images/Pile.PNG", UriKind.RelativeOrAbsolute);
            bitmapinfo.EndInit();
            image2.Stretch = System.Windows.Media.Stretch.Uniform;
            image2.Source = bitmapinfo;

            // Left passive thrust: its depth and ground-material check boxes are enabled only when
            // the pier flag is set.
            CheckBoxSpintaPassivaSX.IsChecked = a.SpintaPassivaSX;

            unitsControlHsp1.Value = a.Hsp1;

            if (_myPile.SpintaPassivaSX)
            {
                elementToHide0.Height = new GridLength(60.0);
                chkHsp1.IsEnabled = true;
                chkGeoMatHsp1.IsEnabled = true;
            }
            else
            {
                elementToHide0.Height = new GridLength(60.0);
                chkHsp1.IsEnabled = false;
                chkGeoMatHsp1.IsEnabled = false;
            }

            // Right passive thrust, following the same rule with Hsp2.
            CheckBoxSpintaPassivaDX.IsChecked = a.SpintaPassivaDX;

            unitsControlHsp2.Value = a.Hsp2;

            if (_myPile.SpintaPassivaDX)
            {
                elementToHide1.Height = new GridLength(60.0);
                chkHsp2.IsEnabled = true;
                chkGeoMatHsp2.IsEnabled = true;
            }
            else
            {
                elementToHide1.Height = new GridLength(60.0);
                chkHsp2.IsEnabled = false;
                chkGeoMatHsp2.IsEnabled = false;
            }

            // The material lists are filled after the pier is bound; UpdateReadonlyChkBox then
            // applies the locks and defaults from the flags, which can replace values loaded
            // above, and raises UpdatePreviewChanged.
            UpdateGeoData();
            updateComboboxMaterial();

            UpdateReadonlyChkBox();
        }

        /// <summary>
        /// Checks every unit field and gathers their messages into one text shared by ref across
        /// the calls. The &amp;= on bool evaluates each call, unlike &amp;&amp;, so every invalid
        /// field can add its message instead of the check stopping at the first failure.
        /// </summary>
        internal bool IsValid(out string message)
        {
            bool ret = true;
            message = "";

            ret &= unitsControlH.GetIsValid("H", ref message);
            ret &= unitsControlW.GetIsValid("W", ref message);
            ret &= unitsControlHf.GetIsValid("Hf", ref message);
            ret &= unitsControlB1f.GetIsValid("B1f", ref message);
            ret &= unitsControlB3f.GetIsValid("B3f", ref message);
            ret &= unitsControlW1f.GetIsValid("W1f", ref message);
            ret &= unitsControlW3f.GetIsValid("W3f", ref message);
            ret &= unitsControlw1.GetIsValid("w1", ref message);
            ret &= unitsControlw2.GetIsValid("w2", ref message);
            ret &= unitsControlw3.GetIsValid("w3", ref message);
            ret &= unitsControlb1.GetIsValid("b1", ref message);
            ret &= unitsControlb2.GetIsValid("b2", ref message);
            ret &= unitsControlb3.GetIsValid("b3", ref message);
            ret &= unitsControlKz.GetIsValid("ky", ref message);
            ret &= UnitsControlex.GetIsValid("ex", ref message);
            ret &= UnitsControlTr1.GetIsValid("Tr1", ref message);
            ret &= UnitsControlTr2.GetIsValid("Tr2", ref message);
            ret &= UnitsControlBeta1.GetIsValid("beta1", ref message);
            ret &= UnitsControlBeta2.GetIsValid("beta2", ref message);

            // A side without passive thrust has no depth to check, so its Hsp field is skipped
            // even if it holds an out-of-range value.
            if (CheckBoxSpintaPassivaSX.IsChecked.Value)
            {
                ret &= unitsControlHsp1.GetIsValid("Hsp1", ref message);
            }

            if (CheckBoxSpintaPassivaDX.IsChecked.Value)
            {
                ret &= unitsControlHsp2.GetIsValid("Hsp2", ref message);
            }

            // Cleared first so that a form that has become valid no longer shows the earlier
            // errors.
            richTextBox1.Text = "";

            if (!ret)
            {
                richTextBox1.Text = message;
            }

            return ret;
        }

        #region UpdateProperties
        /// <summary>
        /// Sets min and max limits and tool tips of the unit fields from the current pier and the
        /// bridge model. It returns at once while suspendEvents is true, which is why Init clears
        /// the flag for its call. unitsControl_ValueChanged calls it after each edit because
        /// several limits depend on the pier's own values.
        /// </summary>
        public void updateMaxMinParameters()
        {
            if (suspendEvents)
                return;

            float val = 0;

            // Position of this pier in the model's element list; minParameterPileb2 takes it to
            // give the minimum b2.
            int indexelement = ModelLibrary.Model.wizardBridge.getIndexOfElement(_myPile);

            // w2 may not be less than the bridge width. The limit is kept in base units, and the
            // tool tip converts it to the unit set the field shows.
            val = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Width;
            unitsControlw2.MinValue = val;
            var unitset = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlw2.UnitSetCurrent);

            unitsControlw2.ToolTip = "w2>=W bridge --> w2>" + unitset.ConvertFromBase(val, DimensionalFigureEnum.Length);

            val = ModelLibrary.Model.wizardBridge.minParameterPileb2(indexelement);
            unitsControlb2.MinValue = val;
            unitset = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlw2.UnitSetCurrent);

            unitsControlb2.ToolTip = "b2>=tb --> b2>" + unitset.ConvertFromBase(val, DimensionalFigureEnum.Length);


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

            // The passive-thrust depth may not exceed pier height plus footing height: with H =
            // 500 and Hf = 100 both limits become 600. The tool tip prints the raw limit followed
            // by cm.
            unitsControlHsp1.MaxValue = _myPile.H + _myPile.Hf;
            unitsControlHsp2.MaxValue = _myPile.H + _myPile.Hf;

            unitsControlHsp1.ToolTip = "0 < Hsp1 < " + unitsControlHsp1.MaxValue.ToString() + " cm";
            unitsControlHsp2.ToolTip = "0 < Hsp2 < " + unitsControlHsp2.MaxValue.ToString() + " cm";

            // The eccentricity range and the upper limits of Tr1 and Tr2 come from the model for
            // this pier; Tr1 and Tr2 may not be negative.
            UnitsControlex.MaxValue = ModelLibrary.Model.wizardBridge.getMaxExPile(_myPile);
            UnitsControlex.MinValue = ModelLibrary.Model.wizardBridge.getMinExPile(_myPile);

            UnitsControlTr1.MinValue = 0;
            UnitsControlTr1.MaxValue = ModelLibrary.Model.wizardBridge.getMaxRiempimentoPileSX(_myPile);

            UnitsControlTr2.MinValue = 0;
            UnitsControlTr2.MaxValue = ModelLibrary.Model.wizardBridge.getMaxRiempimentoPileDX(_myPile);
        }

        /// <summary>
        /// Rebuilds the four material lists from _templates: construction materials for the pier
        /// and the foundation, ground templates for the two passive-thrust sides. Selection
        /// handlers are blocked during the rebuild and the caller's flag is put back at the end, so
        /// this is called both while loading and from UpdateReadonlyChkBox.
        /// </summary>
        public void updateComboboxMaterial()
        {
            bool wasSuspended = suspendEvents;
            suspendEvents = true;

            MaterialCombobox.Items.Clear();
            MaterialGeo1Combobox.Items.Clear();
            MaterialGeo2Combobox.Items.Clear();
            FoundationMaterialCombobox.Items.Clear();

            // i counts only the items added to this list, so it is the combo index of a matching
            // template, not its position in _templates.
            int i = 0;

            foreach (TemplateBase item in _templates.Values)
            {
                if (item.PurposeType == PurposeTypeEnum.ConstructionMaterial)
                {
                    ComboBoxItem it = new ComboBoxItem();
                    it.Tag = item;
                    it.Content = item.Name;
                    MaterialCombobox.Items.Add(it);

                    if (_myPile.MaterialKey == item.Key)
                    {
                        MaterialCombobox.SelectedIndex = i;
                    }
                    i++;
                }
            }

            // When the stored key is not a key of _templates, the key of the selected item, if
            // there is one, is written back into the pier.
            if (!_templates.ContainsKey(_myPile.MaterialKey))
            {
                if (MaterialCombobox.SelectedItem is ComboBoxItem it)
                {
                    if (it.Tag is TemplateBase item)
                    {
                        _myPile.MaterialKey = item.Key;
                    }
                }
            }

            // i restarts at 0 because each combo has its own indices.
            i = 0;

            foreach (TemplateBase item in _templates.Values)
            {
                if (item.PurposeType == PurposeTypeEnum.ConstructionMaterial)
                {
                    ComboBoxItem it = new ComboBoxItem();
                    it.Tag = item;
                    it.Content = item.Name;
                    FoundationMaterialCombobox.Items.Add(it);

                    if (_myPile.MaterialFoundationKey == item.Key)
                    {
                        FoundationMaterialCombobox.SelectedIndex = i;
                    }
                    i++;
                }
            }

            if (!_templates.ContainsKey(_myPile.MaterialFoundationKey))
            {
                if (FoundationMaterialCombobox.SelectedItem is ComboBoxItem it)
                {
                    if (it.Tag is TemplateBase item)
                    {
                        _myPile.MaterialFoundationKey = item.Key;
                    }
                }
            }

            i = 0;

            // Ground templates only; the same set fills both passive-thrust sides.
            foreach (TemplateBase item in _templates.Values)
            {
                if (item.PurposeType == PurposeTypeEnum.Ground)
                {
                    ComboBoxItem it = new ComboBoxItem();
                    it.Tag = item;
                    it.Content = item.Name;
                    MaterialGeo1Combobox.Items.Add(it);

                    if (_myPile.MaterialGeo1Key == item.Key)
                    {
                        MaterialGeo1Combobox.SelectedIndex = i;
                    }
                    i++;
                }
            }

            if (!_templates.ContainsKey(_myPile.MaterialGeo1Key))
            {
                if (MaterialGeo1Combobox.SelectedItem is ComboBoxItem it)
                {
                    if (it.Tag is TemplateBase item)
                    {
                        _myPile.MaterialGeo1Key = item.Key;
                    }
                }
            }

            i = 0;

            foreach (TemplateBase item in _templates.Values)
            {
                if (item.PurposeType == PurposeTypeEnum.Ground)
                {
                    ComboBoxItem it = new ComboBoxItem();
                    it.Tag = item;
                    it.Content = item.Name;
                    MaterialGeo2Combobox.Items.Add(it);

                    if (_myPile.MaterialGeo2Key == item.Key)
                    {
                        MaterialGeo2Combobox.SelectedIndex = i;
                    }
                    i++;
                }
            }

            if (!_templates.ContainsKey(_myPile.MaterialGeo2Key))
            {
                if (MaterialGeo2Combobox.SelectedItem is ComboBoxItem it)
                {
                    if (it.Tag is TemplateBase item)
                    {
                        _myPile.MaterialGeo2Key = item.Key;
                    }
                }
            }


            // Restores the caller's state rather than forcing false, so a call made during Init
            // leaves the handlers blocked.
            suspendEvents = wasSuspended;
        }
        #endregion

        #region Events


        /// <summary>
        /// Shared handler for all unit fields: whichever field changed, every field value is copied
        /// into the pier. B and W are not written; they are read back from the pier and shown.
        /// </summary>
        private void unitsControl_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            _myPile.H = unitsControlH.Value;
            _myPile.Hf = unitsControlHf.Value;
            // Hf is stored before this call, so a footing height of 0 clears and disables the four
            // footing check boxes at once.
            EnaDisableforHf();
            _myPile.w1 = unitsControlw1.Value;
            _myPile.w2 = unitsControlw2.Value;
            _myPile.w3 = unitsControlw3.Value;
            _myPile.b1 = unitsControlb1.Value;
            _myPile.b2 = unitsControlb2.Value;
            _myPile.b3 = unitsControlb3.Value;
            _myPile.B1f = unitsControlB1f.Value;
            _myPile.B3f = unitsControlB3f.Value;
            _myPile.W1f = unitsControlW1f.Value;
            _myPile.W3f = unitsControlW3f.Value;
            _myPile.Hsp1 = unitsControlHsp1.Value;
            _myPile.Hsp2 = unitsControlHsp2.Value;
            _myPile.beta1 = UnitsControlBeta1.Value;
            _myPile.beta2 = UnitsControlBeta2.Value;
            _myPile.ex = UnitsControlex.Value;
            _myPile.Tr1 = UnitsControlTr1.Value;
            _myPile.Tr2 = UnitsControlTr2.Value;
            _myPile.Kz = unitsControlKz.Value;

            // B and W are shown with handlers off so that setting them does not run this handler
            // again.
            suspendEvents = true;

            unitsControlB.Value = _myPile.B;
            unitsControlW.Value = _myPile.W;

            suspendEvents = false;

            // Limits are refreshed after the pier holds the new values, since the Hsp limits
            // depend on H and Hf.
            updateMaxMinParameters();

            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Any field reporting a validity change triggers a full check of the form, and the
        /// combined result is sent to listeners.
        /// </summary>
        private void unitsControl_ValidationChanged(object sender, UnitsControl.ValidationChangedEventArgs e)
        {
            ValidationChangedEvent(IsValid(out err));
        }

        private void WizardBridgePile_UpdateGeoDataChanged(object sender, WizardBridgeGeo.UpdateGeoDataChangedEventArgs e)
        {
        }

        /// <summary>
        /// Maps the Tag text of the chosen item, "0", "1" or "2", to Center, Top or Bottom; a Tag
        /// with other text leaves the alignment unchanged. The picture in image1 is set only in
        /// Init.
        /// </summary>
        private void ComboBoxAlignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            ComboBoxItem selected = ComboBoxAlignment.SelectedItem as ComboBoxItem;

            if (Equals(selected.Tag.ToString(), (0).ToString()))
            {
                _myPile.VerticalAllignment = VerticalAlignmentEnum.Center;
            }
            else
                if (Equals(selected.Tag.ToString(), (1).ToString()))
            {
                _myPile.VerticalAllignment = VerticalAlignmentEnum.Top;
            }
            else
                if (Equals(selected.Tag.ToString(), (2).ToString()))
            {
                _myPile.VerticalAllignment = VerticalAlignmentEnum.Bottom;
            }
        }

        /// <summary>
        /// Shared by both restraint radios; the sender's name picks the case. Kz is then reloaded
        /// from the pier, so switching restraint keeps the stored value.
        /// </summary>
        private void Restrain_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;

            var radiobutton = sender as RadioButton;

            if (radiobutton.Name == "RigidRestrain")
            {
                _myPile.IsFixDirZ = true;
                unitsControlKz.IsEnabled = false;
            }
            else
             if (radiobutton.Name == "ElasticRestrain")
            {
                _myPile.IsFixDirZ = false;
                unitsControlKz.IsEnabled = true;
            }
            unitsControlKz.Value = _myPile.Kz;
        }

        #endregion

        /// <summary>
        /// Turning left passive thrust on sets its depth to the largest allowed value, H + Hf, for
        /// example 600 for H = 500 and Hf = 100. Turning it off keeps the old Hsp1 in the pier and
        /// disables the depth and ground-material check boxes.
        /// </summary>
        private void CheckBoxSpintaPassivaSX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;

            _myPile.SpintaPassivaSX = CheckBoxSpintaPassivaSX.IsChecked.Value;
            if (_myPile.SpintaPassivaSX)
            {
                _myPile.Hsp1 = _myPile.H + _myPile.Hf;
                unitsControlHsp1.Value = _myPile.Hsp1;

                elementToHide0.Height = new GridLength(60.0);
                chkHsp1.IsEnabled = true;
                chkGeoMatHsp1.IsEnabled = true;
            }
            else
            {
                elementToHide0.Height = new GridLength(60.0);
                chkHsp1.IsEnabled = false;
                chkGeoMatHsp1.IsEnabled = false;
            }

            UpdateGeoData();

            UpdatePreviewChangedEvent(true);
        }


        /// <summary>
        /// Same rules for the right side and Hsp2.
        /// </summary>
        private void CheckBoxSpintaPassivaDX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;

            _myPile.SpintaPassivaDX = CheckBoxSpintaPassivaDX.IsChecked.Value;
            if (_myPile.SpintaPassivaDX)
            {
                _myPile.Hsp2 = _myPile.H + _myPile.Hf;
                unitsControlHsp2.Value = _myPile.Hsp2;

                elementToHide1.Height = new GridLength(60.0);
                chkHsp2.IsEnabled = true;
                chkGeoMatHsp2.IsEnabled = true;
            }
            else
            {
                elementToHide1.Height = new GridLength(60.0);
                chkHsp2.IsEnabled = false;
                chkGeoMatHsp2.IsEnabled = false;
            }

            UpdateGeoData();

            UpdatePreviewChangedEvent(true);
        }

        private void UpdateGeoData()
        {
        }

        /// <summary>
        /// Translates the name of the focused unit field into the matching dimension and raises
        /// UpdateQuotePreviewChanged; a name not listed raises nothing. The tests from Hsp1 on
        /// start a second if chain, but because the names differ at most one event is raised.
        /// </summary>
        private void unitsControl_GotFocusChanged(object sender, UnitsControl.GotFocusChangedEventArgs e)
        {
            string a = e.NuovoValore;

            if (a == "unitsControlH")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.H);
            }
            else
                if (a == "unitsControlw1")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.w1);
            }
            else
                if (a == "unitsControlw2")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.w2);
            }
            else
                if (a == "unitsControlw3")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.w3);
            }
            else
                if (a == "unitsControlb1")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.b1);
            }
            else
                if (a == "unitsControlb2")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.b2);
            }
            else
                if (a == "unitsControlb3")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.b3);
            }
            if (a == "unitsControlHsp1")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.Hsp1);
            }
            else
                if (a == "unitsControlHsp2")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.Hsp2);
            }
            else
                if (a == "unitsControlHf")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.Hf);
            }
            else
                if (a == "unitsControlB1f")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.B1f);
            }
            else
                if (a == "unitsControlB3f")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.B3f);
            }
            else
                if (a == "unitsControlW1f")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.W1f);
            }
            else
                if (a == "unitsControlW3f")
            {
                UpdateQuotePreviewChangedEvent(BridgeElementQuote.W3f);
            }
        }

        /// <summary>
        /// Writes the chosen template's key into the pier. The suspendEvents check matters because
        /// updateComboboxMaterial clears and refills this list, which changes its selection.
        /// </summary>
        private void MaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            TemplateBase item = (MaterialCombobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;

            _myPile.MaterialKey = item.Key;
        }

        /// <summary>
        /// Same as the pier material list, for the foundation key.
        /// </summary>
        private void FoundationMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            TemplateBase item = (FoundationMaterialCombobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;

            _myPile.MaterialFoundationKey = item.Key;
        }

        /// <summary>
        /// Same, for the ground template of the left passive-thrust side.
        /// </summary>
        private void MaterialGeo1Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            TemplateBase item = (MaterialGeo1Combobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;

            _myPile.MaterialGeo1Key = item.Key;
        }

        /// <summary>
        /// Same, for the ground template of the right passive-thrust side.
        /// </summary>
        private void MaterialGeo2Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            TemplateBase item = (MaterialGeo2Combobox.SelectedItem as ComboBoxItem).Tag as TemplateBase;

            _myPile.MaterialGeo2Key = item.Key;
        }

        /// <summary>
        /// Runs from Init and after every value edit. A footing height of 0 clears and disables the
        /// four footing check boxes; a non-zero height only enables them and leaves them unchecked
        /// until the user checks them.
        /// </summary>
        public void EnaDisableforHf()
        {
            if (unitsControlHf.Value == 0)
            {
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
        /// Applies all enabling check boxes: an unchecked box makes its field read-only and, for
        /// most fields, puts in 0 or a default. It runs at the end of Init and after every check
        /// box change, and always ends by raising UpdatePreviewChanged, even while suspendEvents is
        /// set.
        /// </summary>
        private void UpdateReadonlyChkBox()
        {
            // w1, w3, b1 and b3 are zeroed when locked; w2 and b2 only become read-only and keep
            // their value.
            unitsControlw1.IsReadOnly = !chkw1.IsChecked.Value;

            if (unitsControlw1.IsReadOnly)
            {
                unitsControlw1.Value = 0;
            }

            unitsControlw2.IsReadOnly = !chkw2.IsChecked.Value;

            unitsControlw3.IsReadOnly = !chkw3.IsChecked.Value;
            if (unitsControlw3.IsReadOnly)
            {
                unitsControlw3.Value = 0;
            }

            unitsControlb1.IsReadOnly = !chkb1.IsChecked.Value;
            if (unitsControlb1.IsReadOnly)
            {
                unitsControlb1.Value = 0;
            }

            unitsControlb2.IsReadOnly = !chkb2.IsChecked.Value;

            unitsControlb3.IsReadOnly = !chkb3.IsChecked.Value;
            if (unitsControlb3.IsReadOnly)
            {
                unitsControlb3.Value = 0;
            }

            

            // With alignment locked the combo returns to its first item, which Init pairs with
            // Center.
            ComboBoxAlignment.IsEnabled = chkAlignment.IsChecked.Value;

            if (!chkAlignment.IsChecked.Value)
            {
                ComboBoxAlignment.SelectedIndex = 0;
            }

            // With the material box unchecked the pier gets a fixed default key and the lists are
            // rebuilt so the combo selects that template.
            MaterialCombobox.IsEnabled = chkAbutmentMat.IsChecked.Value;
            if (!chkAbutmentMat.IsChecked.Value)
            {
                _myPile.MaterialKey = 17;
                updateComboboxMaterial();
            }

            FoundationMaterialCombobox.IsEnabled = chkFoundationMat.IsChecked.Value;
            if (!chkFoundationMat.IsChecked.Value)
            {
                _myPile.MaterialFoundationKey = 1;
                updateComboboxMaterial();
            }
            grdTypRest.IsEnabled = chkTypRest.IsChecked.Value;

            // The Hsp fields are locked but not zeroed, unlike the footing fields below.
            unitsControlHsp1.IsReadOnly = !chkHsp1.IsChecked.Value;
            MaterialGeo1Combobox.IsEnabled = chkGeoMatHsp1.IsChecked.Value;
            if (!chkGeoMatHsp1.IsChecked.Value)
            {
                _myPile.MaterialGeo1Key = 60;
                updateComboboxMaterial();
            }

            unitsControlHsp2.IsReadOnly = !chkHsp2.IsChecked.Value;
            MaterialGeo2Combobox.IsEnabled = chkGeoMatHsp2.IsChecked.Value;
            if (!chkGeoMatHsp2.IsChecked.Value)
            {
                _myPile.MaterialGeo2Key = 60;
                updateComboboxMaterial();
            }

            // Locking Hf sets the field to 0; the pier and the footing check boxes follow only
            // when unitsControl_ValueChanged runs for that change.
            unitsControlHf.IsReadOnly = !chkHf.IsChecked.Value;
            if (unitsControlHf.IsReadOnly)
            {
                unitsControlHf.Value = 0;
            }

            unitsControlB1f.IsReadOnly = !chkb1f.IsChecked.Value;

            if (unitsControlB1f.IsReadOnly)
            {
                unitsControlB1f.Value = 0;
            }

            unitsControlB3f.IsReadOnly = !chkb3f.IsChecked.Value;

            if (unitsControlB3f.IsReadOnly)
            {
                unitsControlB3f.Value = 0;
            }

            unitsControlW1f.IsReadOnly = !chkw1f.IsChecked.Value;
            if (unitsControlW1f.IsReadOnly)
            {
                unitsControlW1f.Value = 0;
            }

            unitsControlW3f.IsReadOnly = !chkw3f.IsChecked.Value;

            if (unitsControlW3f.IsReadOnly)
            {
                unitsControlW3f.Value = 0;
            }

            // Beta defaults come from the span on each side of the pier: index - 1 with the span's
            // f1 for beta1, index + 1 with its f2 for beta2. DataList must hold a Span at that
            // position, since the as cast gives null for any other element.
            int indexpile = ModelLibrary.Model.wizardBridge.getIndexOfElement(_myPile);

            UnitsControlBeta1.IsReadOnly = !CheckBoxBeta1.IsChecked.Value;
            if (UnitsControlBeta1.IsReadOnly)
            {
                int indexspan = indexpile - 1;

                ModelLibrary.Wizard.Bridge.Span span = ModelLibrary.Model.wizardBridge.DataList[indexspan] as ModelLibrary.Wizard.Bridge.Span;

                UnitsControlBeta1.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().
                                            GetDefaultBeta(span.L, span.f1);
                // Written straight into the pier as well as the field, so the default holds even
                // while handlers are blocked.
                _myPile.beta1 = UnitsControlBeta1.Value;
            }

            UnitsControlBeta2.IsReadOnly = !CheckBoxBeta2.IsChecked.Value;
            if (UnitsControlBeta2.IsReadOnly)
            {
                int indexspan = indexpile + 1;

                ModelLibrary.Wizard.Bridge.Span span = ModelLibrary.Model.wizardBridge.DataList[indexspan] as ModelLibrary.Wizard.Bridge.Span;

                UnitsControlBeta2.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().
                                            GetDefaultBeta(span.L, span.f2);

                _myPile.beta2 = UnitsControlBeta2.Value;
            }

            // Locking ex sets it to 0 in both the field and the pier.
            UnitsControlex.IsReadOnly = !CheckBoxex.IsChecked.Value;
            if (UnitsControlex.IsReadOnly)
            {
                UnitsControlex.Value = 0;
                _myPile.ex = 0;
            }

            UpdatePreviewChangedEvent(true);
        }


        /// <summary>
        /// Each enabling check box stores its state in the matching pier flag and reapplies all
        /// locks; none of these handlers tests suspendEvents, so they also act on changes made from
        /// code.
        /// </summary>
        private void Chkw1_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkw1 = chkw1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw2_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkw2 = chkw2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw3_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkw3 = chkw3.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb1_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkb1 = chkb1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb2_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkb2 = chkb2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb3_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkb3 = chkb3.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkHf_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkHf = chkHf.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb1f_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkb1f = chkb1f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkb3f_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkb3f = chkb3f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw1f_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkw1f = chkw1f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void Chkw3f_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.Ischkw3f = chkw3f.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkAlignment_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkAlignment = chkAlignment.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkAbutmentMat_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkAbutmentMat = chkAbutmentMat.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkFoundationMat_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkFoundationMat = chkFoundationMat.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkTypRest_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkTypRest = chkTypRest.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkHsp1_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkHsp1 = chkHsp1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkGeoMatHsp1_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkGeoMatHsp1 = chkGeoMatHsp1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkHsp2_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkHsp2 = chkHsp2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void ChkGeoMatHsp2_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IschkGeoMatHsp2 = chkGeoMatHsp2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void CheckBoxBeta1_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IsCheckBoxBeta1 = CheckBoxBeta1.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void CheckBoxBeta2_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IsCheckBoxBeta2 = CheckBoxBeta2.IsChecked.Value;
            UpdateReadonlyChkBox();
        }

        private void CheckBoxex_Checked(object sender, RoutedEventArgs e)
        {
            _myPile.IsCheckBoxex = CheckBoxex.IsChecked.Value;
            UpdateReadonlyChkBox();

        }

        /// <summary>
        /// Shows the rows the chosen criterion needs: Criterion1 shows only the two beta rows,
        /// Criterion2 shows beta and ex, and Criterion3 shows ex with Tr1 and Tr2 and hides beta.
        /// The sender's name picks the case, and the choice is stored in the pier. Hidden rows keep
        /// their layout space.
        /// </summary>
        private void RadioCriterio_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;

            var radiobutton = sender as RadioButton;

            if (radiobutton.Name == "RadioCriterio1")
            {
                // Criterion1 has no eccentricity row, so ex is set to 0 in the pier and in the
                // field before the row is hidden.
                _myPile.ex = 0;
                UnitsControlex.Value = 0;

                labelbeta1.Visibility = Visibility.Visible;
                CheckBoxBeta1.Visibility = Visibility.Visible;
                UnitsControlBeta1.Visibility = Visibility.Visible;

                labelbeta2.Visibility = Visibility.Visible;
                CheckBoxBeta2.Visibility = Visibility.Visible;
                UnitsControlBeta2.Visibility = Visibility.Visible;

                labelex.Visibility = Visibility.Hidden;
                CheckBoxex.Visibility = Visibility.Hidden;
                UnitsControlex.Visibility = Visibility.Hidden;
                labeltr1.Visibility = Visibility.Hidden;
                UnitsControlTr1.Visibility = Visibility.Hidden;
                labeltr2.Visibility = Visibility.Hidden;
                UnitsControlTr2.Visibility = Visibility.Hidden;

                _myPile.PierRimpimentoCriterion = PierRimpimentoEnum.Criterion1;
            }
            else
             if (radiobutton.Name == "RadioCriterio2")
            {
                labelbeta1.Visibility = Visibility.Visible;
                CheckBoxBeta1.Visibility = Visibility.Visible;
                UnitsControlBeta1.Visibility = Visibility.Visible;

                labelbeta2.Visibility = Visibility.Visible;
                CheckBoxBeta2.Visibility = Visibility.Visible;
                UnitsControlBeta2.Visibility = Visibility.Visible;

                labelex.Visibility = Visibility.Visible;
                CheckBoxex.Visibility = Visibility.Visible;
                UnitsControlex.Visibility = Visibility.Visible;

                labeltr1.Visibility = Visibility.Hidden;
                UnitsControlTr1.Visibility = Visibility.Hidden;
                labeltr2.Visibility = Visibility.Hidden;
                UnitsControlTr2.Visibility = Visibility.Hidden;

                _myPile.PierRimpimentoCriterion = PierRimpimentoEnum.Criterion2;
            }
            else
             if (radiobutton.Name == "RadioCriterio3")
            {
                labelbeta1.Visibility = Visibility.Hidden;
                CheckBoxBeta1.Visibility = Visibility.Hidden;
                UnitsControlBeta1.Visibility = Visibility.Hidden;

                labelbeta2.Visibility = Visibility.Hidden;
                CheckBoxBeta2.Visibility = Visibility.Hidden;
                UnitsControlBeta2.Visibility = Visibility.Hidden;

                labelex.Visibility = Visibility.Visible;
                CheckBoxex.Visibility = Visibility.Visible;
                UnitsControlex.Visibility = Visibility.Visible;

                labeltr1.Visibility = Visibility.Visible;
                UnitsControlTr1.Visibility = Visibility.Visible;
                labeltr2.Visibility = Visibility.Visible;
                UnitsControlTr2.Visibility = Visibility.Visible;

                _myPile.PierRimpimentoCriterion = PierRimpimentoEnum.Criterion3;
            }

            UpdatePreviewChangedEvent(true);
        }
    }
}
