/*
 * Edits one bridge abutment on a wizard page, copying its values into the form and each user
 * change back into the same Abutment object. Init(Abutment) loads the unit controls, radio
 * buttons, checkboxes, alignment and foundation images and six material comboboxes while
 * suspendEvents is true, so the change handlers don't write half-loaded values back. Once loaded,
 * each handler writes one change straight into the abutment and raises UpdatePreviewChanged where
 * geometry is affected. Focusing a dimension raises UpdateQuotePreviewChanged with the matching
 * BridgeElementQuote, and validation changes raise ValidationChanged with the result of IsValid.
 * Bounds and tooltips come from Model.wizardBridge: the bridge width, the minimum b2 for this
 * abutment's index and the first or last bridge elevation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections;
using ModelLibrary;
using UtilityLibrary.Units;
using ModelLibrary.Wizard.Bridge;
using Objects;
using Objects.Template;
using UtilityLibrary.Tipi;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Interaction logic for WizardBridgeAbutment.xaml
    /// </summary>
    public partial class WizardBridgeAbutment : UserControl
    {
        /// <summary>
        /// Guard read by most change handlers (not the reinforcement click or focus handlers):
        /// while true they return at once, so values pushed into controls by code are not written
        /// back into the abutment.
        /// </summary>
        private bool suspendEvents = false;
        /// <summary>
        /// The abutment being edited; handlers change it in place, so the caller's object already
        /// holds every edit with no separate save step.
        /// </summary>
        private Abutment _myAbutment;
        /// <summary>
        /// Receives the message from IsValid when the validation handler runs; the same text is
        /// shown in richTextBox1.
        /// </summary>
        string err;
        /// <summary>
        /// Material templates keyed by int; updateComboboxMaterial filters them by PurposeType to
        /// fill the six material lists.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;

        /// <summary>
        /// Builds only the XAML controls; _myAbutment and _templates stay null, so no abutment is
        /// loaded by this constructor.
        /// </summary>
        public WizardBridgeAbutment()
        {
            // Events raised while XAML applies its initial control values return early instead of
            // reaching handlers that would use the still-null abutment.
            this.suspendEvents = true;
            InitializeComponent();
            this.suspendEvents = false;
        }

        /// <summary>
        /// Stores the caller's list instance itself, so templates added to it later appear the next
        /// time updateComboboxMaterial runs.
        /// </summary>
        public WizardBridgeAbutment(ref SortedList<int, TemplateBase> templates, Abutment a)
        {
            _templates = templates;
            this.suspendEvents = true;
            InitializeComponent();
            this.Init(a);
            this.suspendEvents = false;
        }

        /// <summary>
        /// Reloads the whole page from the abutment already held; the reinforcement checkboxes call
        /// it so toggling a side refreshes every control, bounds and material lists included.
        /// </summary>
        internal void Init()
        {
            Init(this._myAbutment);
        }
      
        /// <summary>
        /// Loads a in this order: bounds, dimensions, restraint, reinforcement, alignment and
        /// foundation images, passive thrust rows, material lists, then hides the restraint
        /// controls. The abutment is kept by reference, so later edits go straight into a.
        /// </summary>
        internal void Init(Abutment a)
        {
            this._myAbutment = a;
            // The flag is cleared only so updateMaxMinParameters, which returns early when
            // suspended, computes bounds for this abutment; it is set again before any control
            // value is assigned.
            this.suspendEvents = false;
            updateMaxMinParameters();
            this.suspendEvents = true;
            //2- in questo metodo i valori vengono imposti sui campi e al caricamento del wizard
            this.unitsControlH.Value = a.H;
            this.unitsControlb1.Value = a.b1;
            this.unitsControlb2.Value = a.b2;
            this.unitsControlb3.Value = a.b3;
            
            // unitsControl_ValueChanged never copies B or W from their controls into the abutment;
            // it refreshes these two controls from the abutment instead.
            this.unitsControlB.Value = a.B;
            this.unitsControlw1.Value = a.w1;
            this.unitsControlw2.Value = a.w2;
            this.unitsControlw3.Value = a.w3;
            this.unitsControlW.Value = a.W;
            this.unitsControlHf.Value = a.Hf;
            this.unitsControlB1f.Value = a.B1f;
            this.unitsControlB3f.Value = a.B3f;
            this.unitsControlW1f.Value = a.W1f;
            this.unitsControlW3f.Value = a.W3f;
            this.unitsControlHsp1.Value = a.Hsp1;
            this.unitsControlHsp2.Value = a.Hsp2;
            // IsFixDirZ true selects the rigid option and disables Kz; false selects the elastic
            // option and enables it. Kz's value is loaded in both cases.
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
            this.unitsControlKz.Value = a.Kz;

            //5- reinforcemet

            this.ReinfLeftGrid.IsEnabled = a.isReinfLeft;
            // Each side's reinforcement grid is enabled only when that side's flag is set; the top
            // and bottom thickness values are loaded even when the grid is disabled.
            this.isReinfLeftChk.IsChecked = a.isReinfLeft;
            this.unitsControlTreinfTopLeft.Value = a.TreinfTopLeft;
            this.unitsControlTreinfBotLeft.Value = a.TreinfBotLeft;
            this.ReinfRightGrid.IsEnabled = a.isReinfRight;
            this.isReinfRightChk.IsChecked = a.isReinfRight;
            this.unitsControlTreinfTopRight.Value = a.TreinfTopRight;
            this.unitsControlTreinfBotRight.Value = a.TreinfBotRight;

           
            // Maps the stored alignment to combobox index 0 center, 1 top, 2 bottom and picks the
            // left (SX) or right picture for it; any other value leaves the combobox and image1
            // untouched. ComboBoxAlignment_SelectionChanged decides by each item's Tag string
            // instead, so item order and tags must agree for the two to round-trip.
            switch (a.VerticalAllignment)
            {
                case VerticalAlignmentEnum.center:
                    ComboBoxAlignment.SelectedIndex = 0;
                    BitmapImage bc = new BitmapImage();
                    bc.BeginInit();
                    if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                        bc.UriSource = new Uri("/Histra;component/Images/spallasinistraCENTER.PNG", UriKind.Relative);
                    else
                        bc.UriSource = new Uri("/Histra;component/Images/spalladestraCENTER.PNG", UriKind.Relative);
                    bc.EndInit();
                    // Uniform keeps the picture's aspect ratio here, while the selection handler
                    // uses Fill, so the same picture can be drawn differently after the user
                    // changes alignment.
                    image1.Stretch = Stretch.Uniform;
                    this.image1.Source = bc;
                    break;

                case VerticalAlignmentEnum.top:
                    ComboBoxAlignment.SelectedIndex = 1;
                    BitmapImage bt = new BitmapImage();
                    bt.BeginInit();
                    if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                        bt.UriSource = new Uri("/Histra;component/Images/spallasinistraTOP.PNG", UriKind.Relative);
                    else
                        bt.UriSource = new Uri("/Histra;component/Images/spalladestraTOP.PNG", UriKind.Relative);
                    bt.EndInit();
                    image1.Stretch = Stretch.Uniform;
                    this.image1.Source = bt;
                    break;

                case VerticalAlignmentEnum.bottom:
                    ComboBoxAlignment.SelectedIndex = 2;
                    BitmapImage bb = new BitmapImage();
                    bb.BeginInit();
                    if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                        bb.UriSource = new Uri("/Histra;component/Images/spallasinistraBOTTOM.PNG", UriKind.Relative);
                    else
                        bb.UriSource = new Uri("/Histra;component/Images/spalladestraBOTTOM.PNG", UriKind.Relative);
                    bb.EndInit();
                    image1.Stretch = Stretch.Uniform;
                    this.image1.Source = bb;
                    break;
                default: break;
            }

            // image2 shows the foundation drawing for the abutment's side; a kind other than SX or
            // DX leaves it unchanged.
            switch (_myAbutment.AbutmentKind)
            {
                case kindOfAbutment.SX:
                    //caricamento immagine spalla
                    BitmapImage bri = new BitmapImage();
                    bri.BeginInit();
                    bri.UriSource = new Uri("/Histra;component/Images/spallasinistrafondaz.PNG", UriKind.Relative);
                    bri.EndInit();
                    image2.Stretch = Stretch.Uniform;
                    this.image2.Source = bri;
                    break;
                case kindOfAbutment.DX:
                    //caricamento immagine spalla
                    BitmapImage bri2 = new BitmapImage();
                    bri2.BeginInit();
                    bri2.UriSource = new Uri("/Histra;component/Images/spalladestrafondaz.PNG", UriKind.Relative);
                    bri2.EndInit();
                    image2.Stretch = Stretch.Uniform;
                    this.image2.Source = bri2;
                    break;
                default:
                    break;

            }

            

            // Applied while events are still suspended, so CheckBoxSpintaPassivaSX_Checked does
            // not run and Hsp1 keeps its stored value instead of being reset to its upper bound.
            this.CheckBoxSpintaPassivaSX.IsChecked = a.SpintaPassivaSX;
            this.unitsControlHsp1.Value = a.Hsp1;
            
            // Shows the Hsp1 row at height 60 when left passive thrust applies and collapses it to
            // zero height otherwise, the same two states the checkbox handler sets.
            if (_myAbutment.SpintaPassivaSX)
            {
                this.labelHsp1.Visibility = Visibility.Visible;
                this.unitsControlHsp1.Visibility = Visibility.Visible;
                this.elementToHide0.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp1.Visibility = Visibility.Collapsed;
                this.unitsControlHsp1.Visibility = Visibility.Collapsed;
                this.elementToHide0.Height = new GridLength(0);
            }

            // Same treatment for the right side: the checkbox is set without triggering its
            // handler, and row elementToHide1 with Hsp2 follows SpintaPassivaDX.
            this.CheckBoxSpintaPassivaDX.IsChecked = a.SpintaPassivaDX;
            this.unitsControlHsp2.Value = a.Hsp2;
            // UpdateGeoData only collapses elementToHide2, so calling it here and again below
            // gives the same result.
            UpdateGeoData();
            
            if (_myAbutment.SpintaPassivaDX)
            {
                this.labelHsp2.Visibility = Visibility.Visible;
                this.unitsControlHsp2.Visibility = Visibility.Visible;
                this.elementToHide1.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp2.Visibility = Visibility.Collapsed;
                this.unitsControlHsp2.Visibility = Visibility.Collapsed;
                this.elementToHide1.Height = new GridLength(0);
            }

            UpdateGeoData();

            //combobox dei materiali
            updateComboboxMaterial();

         

            //variabili non più considerate, perchè dopo aver concordato la questione della prossimità, la non linearità è esclusa
            this.label10.Visibility = Visibility.Collapsed;
            // Restraint options and Kz are hidden but still loaded above, so IsFixDirZ and Kz keep
            // their stored values and Kz is still checked by IsValid. These lines run after
            // updateComboboxMaterial has cleared suspendEvents.
            this.label11.Visibility = Visibility.Collapsed;
            this.RigidRestrain.Visibility = Visibility.Collapsed;
            this.ElasticRestrain.Visibility = Visibility.Collapsed;
            this.unitsControlKz.Visibility = Visibility.Collapsed;
        }
        

        /// <summary>
        /// parametri in voce sono tutti validi? restituisce un valore booleano. In "message" ho un messaggio di errore
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        internal bool IsValid(out string message)
        {
            //ridefinisco il messaggio di errore
            bool bo = true;
            message = "";

            // Each call gets the message by ref and &= does not short-circuit, so every control is
            // checked and each invalid field can add its text, not only the first failure.
            bo &= this.unitsControlH.GetIsValid("H", ref message);
            bo &= this.unitsControlW.GetIsValid("W", ref message);
            bo &= this.unitsControlHf.GetIsValid("Hf", ref message);
            bo &= this.unitsControlB1f.GetIsValid("B1f", ref message);
            bo &= this.unitsControlB3f.GetIsValid("B3f", ref message);
            bo &= this.unitsControlW1f.GetIsValid("W1f", ref message);
            bo &= this.unitsControlW3f.GetIsValid("W3f", ref message);
            bo &= this.unitsControlw1.GetIsValid("w1", ref message);
            bo &= this.unitsControlw2.GetIsValid("w2", ref message);
            bo &= this.unitsControlw3.GetIsValid("w3", ref message);
            bo &= this.unitsControlb1.GetIsValid("b1", ref message);
            bo &= this.unitsControlb2.GetIsValid("b2", ref message);
            bo &= this.unitsControlb3.GetIsValid("b3", ref message);
            bo &= this.unitsControlKz.GetIsValid("kz", ref message);
            // Hsp1 and Hsp2 are checked only when their passive thrust box is ticked, the same
            // condition under which Init and the checkbox handlers show those controls.
            if (this.CheckBoxSpintaPassivaSX.IsChecked.Value)
            {
                bo &= this.unitsControlHsp1.GetIsValid("Hsp1", ref message);
            }
            if (this.CheckBoxSpintaPassivaDX.IsChecked.Value)
            {
                bo &= this.unitsControlHsp2.GetIsValid("Hsp2", ref message);
            }

            // Cleared first so an earlier error text doesn't stay visible once all fields are
            // valid.
            this.richTextBox1.Text = "";
            if (!bo)
            {
                this.richTextBox1.Text = message;
            }

            return bo;

        }

        /// <summary>
        /// Questo metodo serve a settare i parametri minimi e massimi, ma anche eventuali tooltip nei casi di limitazioni tra differenti
        /// parametri del manufatto che ancora non sono immessi dall'utente. (Deve essere eseguito quando 
        /// l'utente accede a questa paginetta)
        /// </summary>
        public void updateMaxMinParameters()
        {
            // Returns while suspended; Init clears the flag just before calling so bounds are
            // computed on load.
            if (suspendEvents) return;

            float dato = 0;
            // Position of this abutment among the bridge elements, passed to
            // minParameterAbutmentb2 to get this abutment's lower bound for b2.
            int indice = Model.wizardBridge.getIndexOfElement(_myAbutment);
            UnitSet unit = null;


            // Bounds are stored in base units while the tooltip shows them converted to the
            // control's current unit set. w2's minimum is the bridge definition width.
            dato = Model.wizardBridge.GetBridgeDefinition().Width;
            this.unitsControlw2.MinValue = dato;
            unit = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlw2.UnitSetCurrent);
            this.unitsControlw2.ToolTip =
                "w2>=W bridge --> w2>" + unit.ConvertFromBase(dato, DimensionalFigureEnum.Thickness).ToString();
            

            dato = Model.wizardBridge.minParameterAbutmentb2(indice);
            this.unitsControlb2.MinValue = dato;
            unit = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlw2.UnitSetCurrent);
            this.unitsControlb2.ToolTip =
                "b2>=tb --> b2>" + unit.ConvertFromBase(dato, DimensionalFigureEnum.Thickness).ToString();

            // Fixed-text tooltips only describe the expected range; no MinValue or MaxValue is set
            // for these controls here.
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
            

            // Upper bounds for the passive thrust heights: for SX, Hsp1 gets the first elevation's
            // Z3 plus H plus Hf and Hsp2 gets H plus Hf; DX mirrors this with the last elevation.
            // Without elevations Z3 counts as 0. Example: SX, first Z3 = 200, H = 600, Hf = 150
            // gives Hsp1 max 950 and Hsp2 max 750.
            if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
            {
                // The bounds use H and Hf as stored when this runs; within this class it runs only
                // from Init, so editing H or Hf moves these maxima only after Init runs again.
                this.unitsControlHsp1.MaxValue = (Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().elevations.First().Z3 : 0) + _myAbutment.H + _myAbutment.Hf;
                this.unitsControlHsp2.MaxValue = _myAbutment.H + _myAbutment.Hf;
            }
            else
            {
                
                this.unitsControlHsp1.MaxValue = _myAbutment.H + _myAbutment.Hf;
                this.unitsControlHsp2.MaxValue = (Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().elevations.Last().Z3 : 0) + _myAbutment.H + _myAbutment.Hf;

            }

            // The tooltips print MaxValue as stored with " cm" appended, without the unit-set
            // conversion used for the w2 and b2 tooltips.
            this.unitsControlHsp1.ToolTip = "0 < Hsp1 < " + unitsControlHsp1.MaxValue + " cm";
            this.unitsControlHsp2.ToolTip = "0 < Hsp2 < " + unitsControlHsp2.MaxValue + " cm";
        }

        /// <summary>
        /// Questo metodo serve a elencare nella combobox i materiali presenti con destinazione d'uso "opere in cls"
        /// </summary>
        public void updateComboboxMaterial()
        {
            // Suspends handlers so clearing the lists and setting SelectedIndex don't write keys
            // back into the abutment. The flag is cleared at the end, so events are live after
            // this call even when the caller had suspended them.
            this.suspendEvents = true;
            this.MaterialCombobox.Items.Clear();
            this.MaterialGeo1Combobox.Items.Clear();
            this.MaterialGeo2Combobox.Items.Clear();
            this.FoundationMaterialCombobox.Items.Clear();
            this.MaterialReinfLeftCbx.Items.Clear();
            this.MaterialReinfRightCbx.Items.Clear();
            // res counts only templates passing the PurposeType filter, so it equals the item's
            // position in the combobox and can be used as SelectedIndex. Example: templates C, G,
            // C with the abutment's key on the third gives index 1.
            int res= 0;
            foreach (TemplateBase tipo in _templates.Values)
            {
                if (tipo.PurposeType == PurposeTypeEnum.C)
                {
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.Tag = tipo;
                    ci.Content = tipo.Name;
                    MaterialCombobox.Items.Add(ci);
                    if (this._myAbutment.MaterialKey == tipo.Key)
                    {
                        MaterialCombobox.SelectedIndex = res;
                    }
                   
                  res++;
                }
            }

            // When the stored key is not a key of _templates, the key of whichever item is
            // selected is written into the abutment; nothing is written when no item is selected.
            if (!_templates.ContainsKey(_myAbutment.MaterialKey))
            {
                ComboBoxItem tem = (ComboBoxItem)this.MaterialCombobox.SelectedItem;

                if (tem != null)
                {
                    TemplateBase tem2 = (TemplateBase)tem.Tag;
                    if (tem2 != null)
                    {
                        _myAbutment.MaterialKey = tem2.Key;
                    }
                }
            }

            //Foundation Material
            res = 0;
            // Foundation material uses the same C templates with its own index count and the same
            // fallback rule.
            foreach (TemplateBase tipo in _templates.Values)
            {
                if (tipo.PurposeType == PurposeTypeEnum.C)
                {
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.Tag = tipo;
                    ci.Content = tipo.Name;
                    FoundationMaterialCombobox.Items.Add(ci);
                    if (this._myAbutment.MaterialFoundationKey == tipo.Key)
                    {
                        FoundationMaterialCombobox.SelectedIndex = res;
                    }

                    res++;
                }
            }

            if (!_templates.ContainsKey(_myAbutment.MaterialFoundationKey))
            {
                ComboBoxItem tem = (ComboBoxItem)this.FoundationMaterialCombobox.SelectedItem;

                if (tem != null)
                {
                    TemplateBase tem2 = (TemplateBase)tem.Tag;
                    if (tem2 != null)
                    {
                        _myAbutment.MaterialFoundationKey = tem2.Key;
                    }
                }
            }

            //reinforcement left
            res = 0;
            // The reinforcement lists have no fallback, so an unmatched stored key leaves the list
            // unselected and the abutment's key unchanged.
            foreach (TemplateBase tipo in _templates.Values)
            {
                if (tipo.PurposeType == PurposeTypeEnum.C)
                {
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.Tag = tipo;
                    ci.Content = tipo.Name;
                    MaterialReinfLeftCbx.Items.Add(ci);
                    if (this._myAbutment.MaterialReinforcementLeftKey == tipo.Key)
                    {
                        MaterialReinfLeftCbx.SelectedIndex = res;
                    }

                    res++;
                }
            }

            //reinforcement right
            res = 0;
            foreach (TemplateBase tipo in _templates.Values)
            {
                if (tipo.PurposeType == PurposeTypeEnum.C)
                {
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.Tag = tipo;
                    ci.Content = tipo.Name;
                    MaterialReinfRightCbx.Items.Add(ci);
                    if (this._myAbutment.MaterialReinforcementRightKey == tipo.Key)
                    {
                        MaterialReinfRightCbx.SelectedIndex = res;
                    }

                    res++;
                }
            }

            //geo1

            res = 0;
            // Soil lists take templates with PurposeType G instead of C; geo1 and geo2 each keep
            // their own selection and fallback.
            foreach (TemplateBase tipo in _templates.Values)
            {
                if (tipo.PurposeType == PurposeTypeEnum.G)
                {
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.Tag = tipo;
                    ci.Content = tipo.Name;
                    MaterialGeo1Combobox.Items.Add(ci);
                    if (this._myAbutment.MaterialGeo1Key == tipo.Key)
                    {
                        MaterialGeo1Combobox.SelectedIndex = res;
                    }

                    res++;
                }
            }

          
            if (!_templates.ContainsKey(_myAbutment.MaterialGeo1Key))
            {
                ComboBoxItem tem = (ComboBoxItem)this.MaterialGeo1Combobox.SelectedItem;

                if (tem != null)
                {
                    TemplateBase tem2 = (TemplateBase)tem.Tag;
                    if (tem2 != null)
                    {
                        _myAbutment.MaterialGeo1Key = tem2.Key;
                    }
                }
            }

            //geo2

            res = 0;
            foreach (TemplateBase tipo in _templates.Values)
            {
                if (tipo.PurposeType == PurposeTypeEnum.G)
                {
                    ComboBoxItem ci = new ComboBoxItem();
                    ci.Tag = tipo;
                    ci.Content = tipo.Name;
                    MaterialGeo2Combobox.Items.Add(ci);
                    if (this._myAbutment.MaterialGeo2Key == tipo.Key)
                    {
                        MaterialGeo2Combobox.SelectedIndex = res;
                    }

                    res++;
                }
            }

           
            if (!_templates.ContainsKey(_myAbutment.MaterialGeo2Key))
            {
                ComboBoxItem tem = (ComboBoxItem)this.MaterialGeo2Combobox.SelectedItem;

                if (tem != null)
                {
                    TemplateBase tem2 = (TemplateBase)tem.Tag;
                    if (tem2 != null)
                    {
                        _myAbutment.MaterialGeo2Key = tem2.Key;
                    }
                }
            }
           
            this.suspendEvents = false;
            return;
        }

        /// <summary>
        /// Carries the flag passed to UpdatePreviewChangedEvent in NuovoValore; every call in this
        /// class passes true.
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
        /// Carries the BridgeElementQuote of the dimension control that received focus.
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

        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        /// <summary>
        /// Raises UpdatePreviewChanged only when it has subscribers; called after a dimension,
        /// passive thrust or reinforcement change.
        /// </summary>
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
        /// Raised only from unitsControl_GotFocusChanged, with no suspendEvents check on that path.
        /// </summary>
        protected virtual void UpdateQuotePreviewChangedEvent(BridgeElementQuote val)
        {
            if (UpdateQuotePreviewChanged != null)
            {
                UpdateQuotePreviewChangedEventArgs e = new UpdateQuotePreviewChangedEventArgs(val);
                UpdateQuotePreviewChanged(this, e);
            }

        }

        /// <summary>
        /// Description of ValidationChangedEventArgs.
        /// </summary>
        public class ValidationChangedEventArgs : EventArgs
        {
            public ValidationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
            /// <summary>
            /// Holds the result of IsValid for the whole page.
            /// </summary>
            public bool NuovoValore;
        }

        /// <summary>
        /// Delegate for ValidationChanged
        /// </summary>
        public delegate void ValidationChangedEventHandler(object sender, ValidationChangedEventArgs e);

        /// <summary>
        /// Called whenever the validation changes.
        /// </summary>
        public event ValidationChangedEventHandler ValidationChanged;

        /// <summary>
        /// Raises ValidationChanged only when it has subscribers; unitsControl_ValidationChanged is
        /// its caller.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            if (ValidationChanged != null)
            {
                ValidationChangedEventArgs e = new ValidationChangedEventArgs(val);
                ValidationChanged(this, e);
            }

        }

        /// <summary>
        /// metodo che aggiorna i dati sul template in funzione dei valori inseriti, senza passare dal model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unitsControl_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) 
                return;

            // Copies every editable dimension from its control into the abutment, not only the one
            // that changed, so a single handler serves all unit controls.
            this._myAbutment.H = this.unitsControlH.Value;
            this._myAbutment.Hf = this.unitsControlHf.Value;
            this._myAbutment.w1 = this.unitsControlw1.Value;
            this._myAbutment.w2 = this.unitsControlw2.Value;
            this._myAbutment.w3 = this.unitsControlw3.Value;
            this._myAbutment.b1 = this.unitsControlb1.Value;
            this._myAbutment.b2 = this.unitsControlb2.Value;
            this._myAbutment.b3 = this.unitsControlb3.Value;
            
            this._myAbutment.B1f = this.unitsControlB1f.Value;
            this._myAbutment.B3f = this.unitsControlB3f.Value;
            this._myAbutment.W1f = this.unitsControlW1f.Value;
            this._myAbutment.W3f = this.unitsControlW3f.Value;
            
            this._myAbutment.Kz = this.unitsControlKz.Value;
            this._myAbutment.Hsp1 = this.unitsControlHsp1.Value;
            this._myAbutment.Hsp2 = this.unitsControlHsp2.Value;

            this._myAbutment.TreinfBotLeft = this.unitsControlTreinfBotLeft.Value;
            this._myAbutment.TreinfBotRight = this.unitsControlTreinfBotRight.Value;
            this._myAbutment.TreinfTopLeft = this.unitsControlTreinfTopLeft.Value;
            this._myAbutment.TreinfTopRight = this.unitsControlTreinfTopRight.Value;
            // B and W are read back from the abutment after the copy and pushed into their
            // controls under suspension, so setting them doesn't re-enter this handler.
            this.suspendEvents = true;
            this.unitsControlB.Value = this._myAbutment.B;
            this.unitsControlW.Value = this._myAbutment.W;
            this.suspendEvents = false;
            // Subscribers are notified after every accepted value change.
            UpdatePreviewChangedEvent(true);
        }

        private void WizardBridgeAbutment_UpdateGeoDataChanged(object sender, WindowsHistra.Wizard.Bridge.Geometry_Definition.WizardBridgeGeo.UpdateGeoDataChangedEventArgs e)
        {

        }

        /// <summary>
        /// metodo per l'aggiornamento del tipo di vincolo
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Restrain_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) 
                return;

            // Chooses the restraint by the radio button's Name; a sender with any other name only
            // reassigns Kz.
            RadioButton t = sender as RadioButton;
            if (t.Name == "RigidRestrain")
            {
                this._myAbutment.IsFixDirZ = true;
                this.unitsControlKz.IsEnabled = false;
            }
            else if (t.Name == "ElasticRestrain")
            {
                this._myAbutment.IsFixDirZ = false;
                this.unitsControlKz.IsEnabled = true;
            }
            // Kz is refreshed from the abutment in both cases; this handler never changes the
            // stored Kz.
            this.unitsControlKz.Value = this._myAbutment.Kz;

        }

        

      
        /// <summary>
        /// metodo per l'aggiornamento della presenza di almeno un parametro non valido. Verrà utilizzato nel modificare il bottone
        /// "avanti" nella mainwindow.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unitsControl_ValidationChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValidationChangedEventArgs e)
        {
            if (suspendEvents) return;
            // Any control's validation change re-runs IsValid over all fields, so
            // ValidationChanged carries the state of the whole page and richTextBox1 is refreshed.
            ValidationChangedEvent(IsValid(out err));
        }

        /// <summary>
        /// metodo per l'aggiornamento dell'immagine associata all'allineamento (del bordo) della spalla rispetto all impalcato
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBoxAlignment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            // Also returns when no abutment is loaded yet, covering selection events raised before
            // Init.
            if (_myAbutment == null) return;
            ComboBoxItem t = ComboBoxAlignment.SelectedItem as ComboBoxItem;

            BitmapImage bc = new BitmapImage();
            
            // Tags "0", "1", "2" set center, top and bottom, mirroring the SelectedIndex values
            // Init uses; the picture also depends on whether the abutment is SX.
            if (t.Tag.ToString().Equals("0"))
            {
                
                this._myAbutment.VerticalAllignment = VerticalAlignmentEnum.center;
                bc.BeginInit();
                if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                    bc.UriSource = new Uri("/Histra;component/Images/spallasinistraCENTER.PNG", UriKind.Relative);
                else
                    bc.UriSource = new Uri("/Histra;component/Images/spalladestraCENTER.PNG", UriKind.Relative);
                bc.EndInit();
                        
            }
            

            else if (t.Tag.ToString().Equals("1"))
            {
                this._myAbutment.VerticalAllignment = VerticalAlignmentEnum.top;
                bc = new BitmapImage();
                bc.BeginInit();
                if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                    bc.UriSource = new Uri("/Histra;component/Images/spallasinistraTOP.PNG", UriKind.Relative);
                else
                    bc.UriSource = new Uri("/Histra;component/Images/spalladestraTOP.PNG", UriKind.Relative);
                bc.EndInit();                
            }
            else if (t.Tag.ToString().Equals("2"))
            {
                this._myAbutment.VerticalAllignment = VerticalAlignmentEnum.bottom;
                bc = new BitmapImage();
                bc.BeginInit();
                if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                    bc.UriSource = new Uri("/Histra;component/Images/spallasinistraBOTTOM.PNG", UriKind.Relative);
                else
                    bc.UriSource = new Uri("/Histra;component/Images/spalladestraBOTTOM.PNG", UriKind.Relative);
                bc.EndInit();
            }

            // Fill stretches the picture to the control's size, unlike the Uniform used by Init.
            image1.Stretch = Stretch.Fill;
            this.image1.Source = bc;
        }

       

        /// <summary>
        /// metodo per l'aggiornamento dell'immagine associata all' impalcato (presenza, se necessario, nel computo spinta passiva)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxSpintaPassivaSX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) 
                return;
            // Stores the checkbox state; when turned on, Hsp1 is reset to the same upper bound
            // updateMaxMinParameters gives it, discarding any earlier value. Example: DX with H =
            // 600 and Hf = 150 sets Hsp1 to 750.
            this._myAbutment.SpintaPassivaSX = this.CheckBoxSpintaPassivaSX.IsChecked.Value;
            if (this._myAbutment.SpintaPassivaSX)
            {
                if (_myAbutment.AbutmentKind == kindOfAbutment.SX)
                    _myAbutment.Hsp1 = (Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().elevations.First().Z3 : 0) + _myAbutment.H + _myAbutment.Hf;
                else
                    _myAbutment.Hsp1 = _myAbutment.H + _myAbutment.Hf;

                

                this.labelHsp1.Visibility = Visibility.Visible;
                this.unitsControlHsp1.Visibility = Visibility.Visible;
                    this.unitsControlHsp1.Value = _myAbutment.Hsp1;
                this.elementToHide0.Height = new GridLength(60);
            }
            else
            {
                // Turning the box off keeps the stored Hsp1 in the abutment; only the row is
                // hidden and IsValid stops checking it.
                this.labelHsp1.Visibility = Visibility.Collapsed;
                this.unitsControlHsp1.Visibility = Visibility.Collapsed;
                this.elementToHide0.Height = new GridLength(0);
            }
            UpdateGeoData();
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// metodo per l'aggiornamento dell'immagine associata all' impalcato (presenza, se necessario, nel computo spinta passiva)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBoxSpintaPassivaDX_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) 
                return;
            // Mirror of the left-side handler: when turned on, Hsp2 is reset to H plus Hf for SX,
            // or the last elevation's Z3 plus H plus Hf for DX.
            this._myAbutment.SpintaPassivaDX = this.CheckBoxSpintaPassivaDX.IsChecked.Value;
            if (this._myAbutment.SpintaPassivaDX)
            {
                if (this._myAbutment.AbutmentKind == kindOfAbutment.SX)
                    _myAbutment.Hsp2 = this._myAbutment.H + this._myAbutment.Hf;
                else
                    _myAbutment.Hsp2 = (Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().elevations.Last().Z3 : 0) + _myAbutment.H + _myAbutment.Hf;

              
                this.labelHsp2.Visibility = Visibility.Visible;
                this.unitsControlHsp2.Visibility = Visibility.Visible;
                
                this.unitsControlHsp2.Value = _myAbutment.Hsp2;
                this.elementToHide1.Height = new GridLength(60);
            }
            else
            {
                this.labelHsp2.Visibility = Visibility.Collapsed;
                this.unitsControlHsp2.Visibility = Visibility.Collapsed;
                this.elementToHide1.Height = new GridLength(0);
            }
            UpdateGeoData();
            UpdatePreviewChangedEvent(true);
        }

        /// <summary>
        /// Only collapses row elementToHide2 to zero height; no geometry data is read or written.
        /// </summary>
        private void UpdateGeoData()
        {
          
            this.elementToHide2.Height = new GridLength(0);
        }


        private void unitsControl_GotFocusChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.GotFocusChangedEventArgs e)
        {
            // Not guarded by suspendEvents. Maps the focused control's name to its
            // BridgeElementQuote; names without a case, such as Kz, B or W, raise nothing.
            string nomeControllo = e.NuovoValore;
            switch (nomeControllo)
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
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.TreinfTopLeft);
                    break;
                case "unitsControlTreinfBotLeft":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.TreinfBotLeft);
                    break;
                case "unitsControlTreinfTopRight":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.TreinfTopRight);
                    break;
                case "unitsControlTreinfBotRight":
                    UpdateQuotePreviewChangedEvent(BridgeElementQuote.TreinfBotRight);
                    break;


                default:
                    break;
            }
        }


        /// <summary>
        /// metodo per l'aggiornamento del materiale della spalla. Il materiale viene scelto tra i template già esistenti.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            // Item Tags are the TemplateBase objects set by updateComboboxMaterial, so the chosen
            // template's key goes straight into the abutment.
            ComboBoxItem tem = (ComboBoxItem)this.MaterialCombobox.SelectedItem;
            TemplateBase tem2 = (TemplateBase)tem.Tag;
            _myAbutment.MaterialKey = tem2.Key;
            return;
        }

        private void MaterialGeo1Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            // Stores the key of the chosen G template as the first soil material.
            ComboBoxItem tem = (ComboBoxItem)this.MaterialGeo1Combobox.SelectedItem;
            TemplateBase tem2 = (TemplateBase)tem.Tag;
            _myAbutment.MaterialGeo1Key = tem2.Key;
        }

        private void MaterialGeo2Combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            // Stores the key of the chosen G template as the second soil material.
            ComboBoxItem tem = (ComboBoxItem)this.MaterialGeo2Combobox.SelectedItem;
            TemplateBase tem2 = (TemplateBase)tem.Tag;
            _myAbutment.MaterialGeo2Key = tem2.Key;
        }

        private void FoundationMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            ComboBoxItem tem = (ComboBoxItem)this.FoundationMaterialCombobox.SelectedItem;
            // Skips the write when no item is selected.
            if (tem != null)
            {
                TemplateBase tem2 = (TemplateBase)tem.Tag;
                _myAbutment.MaterialFoundationKey = tem2.Key;
            }
        }

        private void isReinfLeftChk_Click(object sender, RoutedEventArgs e)
        {
                // Runs without checking suspendEvents. Stores the flag, then Init reloads the
                // whole page so ReinfLeftGrid's enabled state follows it, and the preview is
                // notified.
                _myAbutment.isReinfLeft = isReinfLeftChk.IsChecked.Value;
                Init();
                UpdatePreviewChangedEvent(true);
        }

        private void isReinfRightChk_Click(object sender, RoutedEventArgs e)
        {
                // Same as the left side: stores the flag, reloads the page through Init so
                // ReinfRightGrid follows it, then notifies the preview.
                _myAbutment.isReinfRight = isReinfRightChk.IsChecked.Value;
                Init();
                UpdatePreviewChangedEvent(true);
        }

        private void MaterialReifLeftCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            // Stores the key of the chosen C template for the left reinforcement.
            ComboBoxItem tem = (ComboBoxItem)this.MaterialReinfLeftCbx.SelectedItem;
            TemplateBase tem2 = (TemplateBase)tem.Tag;
            _myAbutment.MaterialReinforcementLeftKey = tem2.Key;
           
            return;
        }

        private void MaterialReifRightCbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;
            // Stores the key of the chosen C template for the right reinforcement.
            ComboBoxItem tem = (ComboBoxItem)this.MaterialReinfRightCbx.SelectedItem;
            TemplateBase tem2 = (TemplateBase)tem.Tag;
            _myAbutment.MaterialReinforcementRightKey = tem2.Key;
           
            return;
        }
    }
}
