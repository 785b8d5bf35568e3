/*
 * Edits one bridge span in a wizard page and keeps the form's controls and a ModelLibrary span
 * object in step. The two-argument constructor stores the template list, embeds a preview for the
 * span and calls Init. Init computes value limits, loads the controls from the span, fills the
 * material lists, restores the checkbox states and then applies the locks and defaults those
 * checkboxes imply. After that, each user edit is written straight back into the span and followed
 * by a refresh of derived values, limits and the preview event. A simplified layout and an
 * advanced layout share the same span, and the suspendEvents flag keeps programmatic control
 * updates from re-entering the handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ModelLibrary;
using Objects.Template;
using CommonIDEControls.CustomStandard;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Logica di interazione per WizardBridgeSpan.xaml
    /// </summary>
    public partial class WizardBridgeSpan : UserControl
    {
        #region Delegates

        /// <summary>
        /// Carries the result of IsValid to ValidationChanged subscribers; NuovoValore is true only
        /// when every checked field of the active layout passed.
        /// </summary>
        public class ValidationChangedEventArgs : EventArgs { public bool NuovoValore; public ValidationChangedEventArgs(bool val) { NuovoValore = val; } }
        public delegate void ValidationChangedEventHandler(Object sender, ValidationChangedEventArgs e);
        public event ValidationChangedEventHandler ValidationChanged;
        /// <summary>
        /// Raised from unitsControl_ValidationChanged with the outcome of IsValid; nothing happens
        /// when no handler is attached.
        /// </summary>
        protected virtual void ValidationChangedEvent(bool val)
        {
            // check for subscribers        
            if (ValidationChanged != null)
            {
                // dispatch to subscribers
                ValidationChangedEventArgs args = new ValidationChangedEventArgs(val);
                ValidationChanged(this, args);
                args = null;
            }
        }


        /// <summary>
        /// Arguments for UpdatePreviewChanged; every call in this class passes true.
        /// </summary>
        public class UpdatePreviewChangedEventArgs : EventArgs { public bool NuovoValore; public UpdatePreviewChangedEventArgs(bool val) { NuovoValore = val; } }
        public delegate void UpdatePreviewChangedEventHandler(Object sender, UpdatePreviewChangedEventArgs e);
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;
        /// <summary>
        /// Redraws the embedded preview and then notifies subscribers that the span changed. Both
        /// steps sit inside the subscriber check, so _previewBridgeView is invalidated here only
        /// when someone listens to UpdatePreviewChanged.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            // check for subscribers        
            if (UpdatePreviewChanged != null)
            {
                _previewBridgeView.InvalidateVisual();

                // dispatch to subscribers
                UpdatePreviewChangedEventArgs args = new UpdatePreviewChangedEventArgs(val);
                UpdatePreviewChanged(this, args);
                args = null;
            }
        }
        
        /// <summary>
        /// Names the span dimension whose field has just taken focus, so a listener can react to
        /// that dimension in the preview.
        /// </summary>
        public class UpdateQuotePreviewChangedEventArgs : EventArgs { public BridgeSpanQuote NuovoValore; public UpdateQuotePreviewChangedEventArgs(BridgeSpanQuote val) { NuovoValore = val; } }
        public delegate void UpdateQuotePreviewChangedEventHandler(Object sender, UpdateQuotePreviewChangedEventArgs e);
        public event UpdateQuotePreviewChangedEventHandler UpdateQuotePreviewChanged;
        protected virtual void UpdateQuotePreviewChangedEvent(BridgeSpanQuote val)
        {
            // check for subscribers        
            if (UpdateQuotePreviewChanged != null)
            {
                // dispatch to subscribers
                UpdateQuotePreviewChangedEventArgs args = new UpdateQuotePreviewChangedEventArgs(val);
                UpdateQuotePreviewChanged(this, args);
                args = null;
            }
        }




        #endregion

        #region Parameters / Private Methods / Public Methods
        /// <summary>
        /// indica che sono in inizializzazione delle variabili e quindi non devo scatenare alcun evento
        /// </summary>
        private bool suspendEvents;

        /// <summary>
        /// The span edited in place: every handler writes field values straight into this object,
        /// and Init replaces it. After the parameterless constructor it stays null until Init(a) is
        /// called.
        /// </summary>
        private ModelLibrary.Wizard.Bridge.Span _mySpan = null;

        /// <summary>
        /// Preview view built around the span by the two-argument constructor and redrawn by
        /// UpdatePreviewChangedEvent; the parameterless constructor leaves it null.
        /// </summary>
        BridgeGraphicView _previewBridgeView;
        /// <summary>
        /// Template list received by reference from the caller; updateComboboxMaterial reads only
        /// the entries whose PurposeType is Muratura.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        /// <summary>
        /// Receives the message of the latest IsValid call made from
        /// unitsControl_ValidationChanged.
        /// </summary>
        private string err;
        #endregion

        #region Costruttori
        /// <summary>
        /// Only builds the XAML. The span, the template list and the preview are left unset, so
        /// Init(a) needs them supplied before it can load anything.
        /// </summary>
        public WizardBridgeSpan()
        {
            suspendEvents = true;
            this.InitializeComponent();
            suspendEvents = false;
        }

        /// <summary>
        /// Stores the caller's template list, embeds a preview of span a in GridPreview1 and then
        /// loads everything through Init. The preview has to exist before Init, because Init ends
        /// in UpdateSpanChkBox, which raises UpdatePreviewChangedEvent, and that event redraws
        /// _previewBridgeView.
        /// </summary>
        public WizardBridgeSpan(ref SortedList<int, TemplateBase> Templates, ModelLibrary.Wizard.Bridge.Span a)
        {
            this._templates = Templates;
            suspendEvents = true;
            InitializeComponent();

            //preview
            _previewBridgeView = new BridgeGraphicView(a);
            GridPreview1.Children.Add(_previewBridgeView);
            // Row 2 starts one pixel high; InitChkBox resizes rows 1 and 2 when the Advanced
            // checkbox disagrees with the span's mode flag.
            mainGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Pixel);       //preview basic 


            Init(a);
            suspendEvents = false;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Reloads every control from the span already held in _mySpan.
        /// </summary>
        internal void Init()
        {
            Init(_mySpan);
        }

        /// <summary>
        /// Order matters. Limits are computed from the span's position in the bridge before the
        /// values are loaded into the controls that hold them, and the material combos need the
        /// span's keys. UpdateSpanChkBox must follow InitChkBox because it reads the checkbox
        /// states to decide which fields are locked and reset to defaults.
        /// </summary>
        internal void Init(ModelLibrary.Wizard.Bridge.Span a)
        {
            _mySpan = a;

            updateMaxMinParameters();

            UpdateUnitControls(a);
            updateComboboxMaterial();
            InitChkBox();

            UpdateSpanChkBox();
        }
        #endregion

        #region Validation
        /// <summary>
        /// Checks only the controls of the layout selected by the Advanced checkbox; materials, W
        /// and Tr are never checked, and neither is the advanced Tt. Every GetIsValid call runs
        /// even after a failure, because &amp;= always evaluates its right side. Each call gets the
        /// same message by reference, so texts from several fields can collect in it. For example,
        /// an invalid L followed by a valid f still leaves valore false. The box is emptied first
        /// and filled only when the result is false.
        /// </summary>
        internal bool IsValid(out String message)
        {
            // inizializzazione
            bool valore = true;
            message = "";

            //----------------------------
            if (!Advanced.IsChecked.Value)
            {
                valore &= unitsControlLSpan.GetIsValid("L", ref message);
                valore &= unitsControlf.GetIsValid("f", ref message);
                valore &= unitsControlTt.GetIsValid("Tt", ref message);
                valore &= unitsControlTb.GetIsValid("Tb", ref message);
                valore &= unitsControlAsx.GetIsValid("Asx", ref message);
                valore &= unitsControlAdx.GetIsValid("Adx", ref message);
                valore &= unitsControlS1.GetIsValid("s1", ref message);
                valore &= unitsControlS2.GetIsValid("s2", ref message);
                //NO VALUTAZIONE SU MATERIALE E PULVINO
            }
            else
            {
                valore &= unitsControlLSpanAdvanced.GetIsValid("L", ref message);
                valore &= unitsControlL1SpanAdvanced.GetIsValid("L1", ref message);
                valore &= unitsControlL2SpanAdvanced.GetIsValid("L2", ref message);
                valore &= unitsControlf1Advanced.GetIsValid("f1", ref message);
                valore &= unitsControlf2Advanced.GetIsValid("f2", ref message);
                valore &= unitsControlTb1Advanced.GetIsValid("Tb1", ref message);
                valore &= unitsControlTb2Advanced.GetIsValid("Tb2", ref message);
                valore &= unitsControlAsxAdvanced.GetIsValid("Asx", ref message);
                valore &= unitsControlAdxAdvanced.GetIsValid("Adx", ref message);
                valore &= unitsControlS1Advanced.GetIsValid("S1", ref message);
                valore &= unitsControlS2Advanced.GetIsValid("S2", ref message);
                valore &= unitsControlDzAdvanced.GetIsValid("Dz", ref message);
                valore &= unitsControlDz2Advanced.GetIsValid("Dz2", ref message);
            }
            //NO VALUTAZIONE SU MATERIALE E PULVINO
            //----------------------------

            //---------------------------------
            // se c'è qualche messaggio lo scrivo
            richTextBox1.Text = "";
            if (!valore)
            {
                richTextBox1.Text = message;
            }

            return valore;
        }
        #endregion

        #region Funzioni comuni
        /// <summary>
        /// Copies the span's checkbox flags into the checkboxes of the layout that matches
        /// IsChkAdvancedMode; the other layout's checkboxes keep their current state. Events are
        /// suspended so these assignments do not reach ChkBox_Checked or Advanced_Checked, and the
        /// previous suspension state is restored afterwards rather than being forced to false.
        /// </summary>
        private void InitChkBox()
        {
            // Rows are resized only on a mismatch. In advanced mode row 1 shrinks to one pixel and
            // row 2 sizes to its content; in simplified mode it is the reverse.
            if (Advanced.IsChecked != _mySpan.IsChkAdvancedMode)
            {
                mainGrid.RowDefinitions[1].Height = _mySpan.IsChkAdvancedMode ? new GridLength(1, GridUnitType.Pixel) : new GridLength(0, GridUnitType.Auto);
                mainGrid.RowDefinitions[2].Height = _mySpan.IsChkAdvancedMode ? new GridLength(0, GridUnitType.Auto) : new GridLength(1, GridUnitType.Pixel);
            }
            bool wasSuspended = suspendEvents;
            suspendEvents = true;
            Advanced.IsChecked = _mySpan.IsChkAdvancedMode;

            if (!Advanced.IsChecked.Value)
            {
                ChkSpanMat.IsChecked = _mySpan.IsChkSpanMat;
                ChkSpanPMat.IsChecked = _mySpan.IsChkSpanPMat;
                ChkSpanL.IsChecked = _mySpan.IsChkSpanL;
                ChkSpanf.IsChecked = _mySpan.IsChkSpanf;
                ChkSpanTb.IsChecked = _mySpan.IsChkSpanTb;
                ChkSpanTr.IsChecked = _mySpan.IsChkSpanTr;
                ChkSpanAlfa.IsChecked = _mySpan.IsChkSpanAlfa;
                ChkSpanS1.IsChecked = _mySpan.IsChkSpanS1;
                ChkSpanS2.IsChecked = _mySpan.IsChkSpanS2;
            }else
            {
                ChkSpanMatAdvanced.IsChecked = _mySpan.IsChkSpanMatAdvanced;
                ChkSpanPMatAdvanced.IsChecked = _mySpan.IsChkSpanPMatAdvanced;
                ChkSpanLAdvanced.IsChecked = _mySpan.IsChkSpanLAdvanced;
                ChkSpanL1Advanced.IsChecked = _mySpan.IsChkSpanL1Advanced;
                ChkSpanf1Advanced.IsChecked = _mySpan.IsChkSpanf1Advanced;
                ChkSpanf2Advanced.IsChecked = _mySpan.IsChkSpanf2Advanced;
                // The first advanced Tb checkbox maps to IsChkSpanTbAdvanced, the same flag
                // UpdateSpanChkBox writes it back to.
                ChkSpanTb1Advanced.IsChecked = _mySpan.IsChkSpanTbAdvanced;
                ChkSpanTb2Advanced.IsChecked = _mySpan.IsChkSpanTb2Advanced;
                ChkSpanTtAdvanced.IsChecked = _mySpan.IsChkSpanTtAdvanced;
                ChkSpanTrAdvanced.IsChecked = _mySpan.IsChkSpanTrAdvanced;
                ChkSpanAlfa1Advanced.IsChecked = _mySpan.IsChkSpanAlfa1Advanced;
                ChkSpanAlfa2Advanced.IsChecked = _mySpan.IsChkSpanAlfa2Advanced;
                ChkSpanS1Advanced.IsChecked = _mySpan.IsChkSpanS1Advanced;
                ChkSpanS2Advanced.IsChecked = _mySpan.IsChkSpanS2Advanced;
            }
            // The locks are applied once all are loaded (Init calls UpdateSpanChkBox next).
            suspendEvents = wasSuspended;
        }
        /// <summary>
        /// Loads the value controls of both layouts from span s, so switching layouts shows the
        /// span's current numbers. It also sets the thickness-law combo and the Tt visibility from
        /// LawS, reads the bridge's start and end abscissa and its total length from the model, and
        /// fills the Dz fields from Dz1 and Dz2. Events are suspended throughout and set to false
        /// at the end, not back to their earlier state.
        /// </summary>
        private void UpdateUnitControls(ModelLibrary.Wizard.Bridge.Span s)
        {
            suspendEvents = true;

            unitsControlLSpan.Value = s.L;
            unitsControlWSpan.Value = s.W;
            unitsControlf.Value = s.f;
            // Combo index 0 pairs with ThicknessTtTb, where one value serves as both thicknesses
            // and the Tt field is hidden. Index 1 pairs with ThicknessTtTbL, which shows Tt and Tb
            // separately. Any other law leaves the combo and the labels untouched.
            switch (_mySpan.LawS)
            {
                case ThicknessLawEnum.ThicknessTtTb:
                    ComboBoxLawThickness.SelectedIndex = 0;
                    labelTb.Visibility = Visibility.Visible;
                    labelTb.Content = "Thickness Tt = Tb =";
                    labelTt.Visibility = Visibility.Hidden;
                    unitsControlTt.Visibility = Visibility.Hidden;                   
                    break;
                case ThicknessLawEnum.ThicknessTtTbL:
                    ComboBoxLawThickness.SelectedIndex = 1;
                    labelTb.Visibility = Visibility.Visible;
                    labelTb.Content = "Bottom thickness, Tb =";
                    labelTt.Visibility = Visibility.Visible;
                    unitsControlTt.Visibility = Visibility.Visible;
                   
                    break;
            }


            unitsControlTt.Value = s.Tt;
            unitsControlTb.Value = s.Tb;
            unitsControlTr.Value = s.ThicknessRiempimento;
            unitsControlAsx.Value = s.Asx;
            unitsControlAdx.Value =  s.Asx;


            float x_start, x_end;
            // The model derives where this span starts and ends along the bridge from the span
            // itself; both values are shown next to the whole bridge length.
            ModelLibrary.Model.wizardBridge.getStartAndEndingAbscissaBridge(s, out x_start, out x_end);
            UnitsControlXstart.Value = x_start;
            unitsControlXend.Value = x_end;
            UnitsControlBridgeLength.Value=ModelLibrary.Model.wizardBridge.getLenghtBridge();

            unitsControlS1.Value = s.S1;
            unitsControlS2.Value = s.S2;
            unitsControlTtAdvanced.Value = s.Tt;
            unitsControlTr.Value = s.ThicknessRiempimento;
            unitsControlTrAdvanced.Value = s.ThicknessRiempimento;

            unitsControlWSpanAdvanced.Value = s.W;

            unitsControlLSpanAdvanced.Value = s.L;
            unitsControlL1SpanAdvanced.Value = s.L1;
            // L2 is written with read-only lifted only for the assignment, and the field is left
            // read-only afterwards.
            unitsControlL2SpanAdvanced.IsReadOnly = false;
            unitsControlL2SpanAdvanced.Value = s.L2;
            unitsControlL2SpanAdvanced.IsReadOnly = true;

            unitsControlTb1Advanced.Value = s.Tb1;
            unitsControlTb2Advanced.Value = s.Tb2;

            unitsControlf1Advanced.Value = s.f1;
            unitsControlf2Advanced.Value = s.f2;

            unitsControlS1Advanced.Value = s.S1;
            unitsControlS2Advanced.Value = s.S2;
            unitsControlAsxAdvanced.Value = s.Asx;
            unitsControlAdxAdvanced.Value = s.Adx;

            // Dz and Dz2 are computed by the span through Dz1() and Dz2(), so both fields are made
            // read-only before they are filled.
            unitsControlDzAdvanced.IsReadOnly = true;
            unitsControlDz2Advanced.IsReadOnly = true;
            unitsControlDzAdvanced.Value = s.Dz1();
            unitsControlDz2Advanced.Value = s.Dz2();

            suspendEvents = false;
        }

        #endregion

        #region MaxMin parameters
        /// <summary>
        /// Sets each field's allowed range and tooltip from the model's limit queries for this
        /// span's index in the bridge. Tooltips show the limits converted from base units into each
        /// control's current unit set. The method ends by refreshing the Dz displays from the span.
        /// It runs after every value or validation change, so the limits follow the span as it is
        /// edited.
        /// </summary>
        public void updateMaxMinParameters()
        {
            suspendEvents = true;

            // Position of _mySpan among the bridge's elements; each limit and message query below
            // is asked for this index, and UpdateSpanChkBox tests the same index for its special
            // case.
            int idx = ModelLibrary.Model.wizardBridge.getIndexOfElement(_mySpan);
            UtilityLibrary.Units.UnitSet unitSet = null;
            float fL = 0;

            //1) freccia
            unitsControlf.MaxValue = ModelLibrary.Model.wizardBridge.maxParameterSpanf(idx);
            // Each tooltip converts its base-unit limit with the unit set the control currently
            // uses, so the text matches the units the user sees.
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlf.UnitSetCurrent);
            unitsControlf.ToolTip = "f>0 " + unitSet.ConvertFromBase(unitsControlf.MaxValue, DimensionalFigureEnum.Length).ToString();
            unitsControlf1Advanced.MaxValue = ModelLibrary.Model.wizardBridge.maxParameterSpanf1(idx);
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlf1Advanced.UnitSetCurrent);
            unitsControlf1Advanced.ToolTip = "f1>0 " + unitSet.ConvertFromBase(unitsControlf1Advanced.MaxValue, DimensionalFigureEnum.Length).ToString();
            unitsControlf2Advanced.MaxValue = ModelLibrary.Model.wizardBridge.maxParameterSpanf2(idx);
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlf2Advanced.UnitSetCurrent);
            unitsControlf2Advanced.ToolTip = "f2>0 " + unitSet.ConvertFromBase(unitsControlf2Advanced.MaxValue, DimensionalFigureEnum.Length).ToString();


            //2) Lunghezza Luce modalità semplificata

            fL = ModelLibrary.Model.wizardBridge.minParameterSpanL(idx);
            // The enforced minimum is half the model's value, while the tooltip states the full
            // value: a model minimum of 10 gives MinValue 5 and a tooltip ending in "L >" followed
            // by 10 converted from base units.
            unitsControlLSpan.MinValue = fL / 2;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlLSpan.UnitSetCurrent);
            unitsControlLSpan.ToolTip = ModelLibrary.Model.wizardBridge.LMessage(idx) + "L >" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();

            //2b) Lunghezza Luce modalità avanzata
            fL = ModelLibrary.Model.wizardBridge.minParameterSpanL(idx);
            unitsControlLSpanAdvanced.MinValue = fL / 2;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlLSpanAdvanced.UnitSetCurrent);
            unitsControlLSpanAdvanced.ToolTip = ModelLibrary.Model.wizardBridge.LMessage(idx) + "L >" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();

            // L1 is bounded to a band around mid-span computed from the span's stored L, not from
            // the L field's text. For example, L = 12 gives a range of 3.96 to 7.92.
            fL = _mySpan.L;
            unitsControlL1SpanAdvanced.Validation = ValidationTypeEnum.ValidMinMax;  //per togliere il controllo di L1 > 0 che mi pesa molto
            unitsControlL1SpanAdvanced.MinValue = fL * 0.33f;
            unitsControlL1SpanAdvanced.MaxValue = fL * 0.66f;            
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlL1SpanAdvanced.UnitSetCurrent);
            unitsControlL1SpanAdvanced.ToolTip = ModelLibrary.Model.wizardBridge.LMessage(idx) + unitSet.ConvertFromBase(fL * 0.33f, DimensionalFigureEnum.Length).ToString() + "< L1 <" + unitSet.ConvertFromBase(fL * 0.66f, DimensionalFigureEnum.Length).ToString();
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlL2SpanAdvanced.UnitSetCurrent);
            unitsControlL2SpanAdvanced.ToolTip = ModelLibrary.Model.wizardBridge.L2Message(idx);


            //3a) Tb modalità semplificata


            fL = ModelLibrary.Model.wizardBridge.maxParameterSpanTb(idx);
            unitsControlTb.Validation = ValidationTypeEnum.ValidMinBorderMaxBorder2;
            unitsControlTb.MaxValue = fL;
            unitsControlTb.MinValue = 0;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTb.UnitSetCurrent);
            unitsControlTb.ToolTip = ModelLibrary.Model.wizardBridge.TbMessage(idx) + "0<Tb<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();

            //3b) Tb modalità avanzata

            fL = ModelLibrary.Model.wizardBridge.maxParameterSpanTb1(idx);
            // Each advanced bottom thickness gets its own maximum from the model, queried
            // separately for Tb1 and Tb2, with 0 as the minimum.
            unitsControlTb1Advanced.Validation = ValidationTypeEnum.ValidMinBorderMaxBorder2;
            unitsControlTb1Advanced.MaxValue = fL;
            unitsControlTb1Advanced.MinValue = 0;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTb1Advanced.UnitSetCurrent);
            unitsControlTb1Advanced.ToolTip = ModelLibrary.Model.wizardBridge.TbMessage(idx) + "0<Tb1<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();



            fL = ModelLibrary.Model.wizardBridge.maxParameterSpanTb2(idx);
            unitsControlTb2Advanced.Validation = ValidationTypeEnum.ValidMinBorderMaxBorder2;
            unitsControlTb2Advanced.MaxValue = fL;
            unitsControlTb2Advanced.MinValue = 0;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTb2Advanced.UnitSetCurrent);
            unitsControlTb2Advanced.ToolTip = ModelLibrary.Model.wizardBridge.TbMessage(idx) + "0<Tb2<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();            

            //Tt


            fL = ModelLibrary.Model.wizardBridge.maxParameterSpanTb(idx);


            // The Tt rule follows the thickness law. With Tt equal to Tb, Tt is bounded like Tb
            // from 0 to the Tb maximum. With separate thicknesses only the minimum check applies,
            // and the tooltip still prints the Tb maximum after "Tt>0 ".
            if (_mySpan.LawS == ThicknessLawEnum.ThicknessTtTb)
            {                
                unitsControlTt.Validation = ValidationTypeEnum.ValidMinBorderMaxBorder2;
                unitsControlTt.MaxValue = fL;
                unitsControlTt.MinValue = 0;
                unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTt.UnitSetCurrent);
                unitsControlTt.ToolTip = "0<Tt<=Tb -->0<Tt<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();
            }
            else
            {
                unitsControlTt.Validation = ValidationTypeEnum.ValidMin;
                unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTt.UnitSetCurrent);
                unitsControlTt.ToolTip = "Tt>0 " + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();
            }



            // The advanced Tt always uses the minimum-only check, whatever the law.
            unitsControlTtAdvanced.Validation = ValidationTypeEnum.ValidMin;      
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTtAdvanced.UnitSetCurrent);
            unitsControlTtAdvanced.ToolTip = "Tt>0 " + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();


            // Tr modalità sempliici e avanzata
            unitsControlTr.Validation = ValidationTypeEnum.ValidMinBorder;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTr.UnitSetCurrent);
            unitsControlTr.ToolTip = ModelLibrary.Model.wizardBridge.TbMessage(idx) + "Tr>" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();


            unitsControlTrAdvanced.Validation = ValidationTypeEnum.ValidMinBorder;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlTrAdvanced.UnitSetCurrent);
            unitsControlTrAdvanced.ToolTip = "Tt>=0 " + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();


            //4) Alfa modalità semplificata

            fL = 70;
            // Both simplified angles share a fixed range of 0 to 70 in the base angle unit; the
            // tooltips convert 70 with DimensionalFigureEnum.Angle into each control's unit set.
            unitsControlAsx.MinValue = 0;
            unitsControlAsx.MaxValue = fL;
            unitsControlAdx.MinValue = 0;
            unitsControlAdx.MaxValue = fL;
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlAsx.UnitSetCurrent);
            unitsControlAsx.ToolTip = "0<Angle<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Angle).ToString();
            unitSet = UnitsManagement.GetUnitSetByUnitSetEnum(unitsControlAdx.UnitSetCurrent);
            unitsControlAdx.ToolTip = "0<Angle<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Angle).ToString();

            suspendEvents = false;

            //s1
            fL = ModelLibrary.Model.wizardBridge.maxParameterSpanS1(idx);
            // s1 and s2 range from 0 to the model maximum for this span index.
            unitsControlS1.MaxValue = fL;
            unitsControlS1.MinValue = 0;
            unitsControlS1.ToolTip = ModelLibrary.Model.wizardBridge.S1Message(idx) + "0<s1<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();



            //s2
            fL = ModelLibrary.Model.wizardBridge.maxParameterSpanS2(idx);
            unitsControlS2.MaxValue = fL;
            unitsControlS2.MinValue = 0;
            unitsControlS2.ToolTip = ModelLibrary.Model.wizardBridge.S2Message(idx) + "0<s2<" + unitSet.ConvertFromBase(fL, DimensionalFigureEnum.Length).ToString();

            //update
            unitsControlDz.Value = this._mySpan.Dz1();
            // Both layouts' Dz displays are refreshed from Dz1() and Dz2() once the limits are in
            // place.
            unitsControlDzAdvanced.Value = this._mySpan.Dz1();
            unitsControlDz2Advanced.Value = this._mySpan.Dz2();

         }



        /// <summary>
        /// Rebuilds four material combos, the main one and the Pulvino one for each layout, from
        /// the templates whose PurposeType is Muratura, in the sorted list's order. count only
        /// advances for added items, so SelectedIndex lands on the item whose template Key equals
        /// the span's key. With several matches the last one wins, and with none no item stays
        /// selected after Clear. Events are suspended so these selections do not write back through
        /// the SelectionChanged handlers.
        /// </summary>
        public void updateComboboxMaterial()
        {
            suspendEvents = true;

            //MODALITA' SIMPLIFICATA

            int count = 0;
            //preparo i combobox dei materiali
            MaterialCombobox.Items.Clear();
            PulvinoMaterialCombobox.Items.Clear();
            foreach (TemplateBase t in _templates.Values)
            {
                // Example: templates A (Muratura, Key 3), B (another purpose) and C (Muratura, Key
                // 7) with MaterialKey 7 add A at index 0 and C at index 1, so SelectedIndex
                // becomes 1.
                if (t.PurposeType == PurposeTypeEnum.Muratura)
                {
                    ComboBoxItem newItem = new ComboBoxItem();
                    newItem.Tag = t;
                    newItem.Content = t.Name;
                    MaterialCombobox.Items.Add(newItem);

                    // se coincide il template del bridge imposto il combobox su questo template
                    if (_mySpan.MaterialKey == t.Key)
                        MaterialCombobox.SelectedIndex = count;

                    count++;
                }
            }

            //Creo i due combo (materiale muratura e materiale pulvino)
            count = 0;
            // Same filter and a fresh counter, matched against MaterialPulvinoKey instead.
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.Muratura)
                {
                    ComboBoxItem newItem = new ComboBoxItem();
                    newItem.Tag = t;
                    newItem.Content = t.Name;
                    PulvinoMaterialCombobox.Items.Add(newItem);

                    // se coincide il template del bridge imposto il combobox su questo template
                    if (_mySpan.MaterialPulvinoKey == t.Key)
                        PulvinoMaterialCombobox.SelectedIndex = count;

                    count++;
                }
            }

            //MODALITA' AVANZATA
            count = 0;
            // The advanced combos are filled the same way, so both layouts show the same selection
            // after a rebuild.
            MaterialComboboxAdvanced.Items.Clear();
            PulvinoMaterialComboboxAdvanced.Items.Clear();
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.Muratura)
                {
                    ComboBoxItem newItem = new ComboBoxItem();
                    newItem.Tag = t;
                    newItem.Content = t.Name;
                    MaterialComboboxAdvanced.Items.Add(newItem);

                    // se coincide il template del bridge imposto il combobox su questo template
                    if (_mySpan.MaterialKey == t.Key)
                        MaterialComboboxAdvanced.SelectedIndex = count;

                    count++;
                }
            }

            //Creo i due combo (materiale muratura e materiale pulvino)
            count = 0;
            foreach (TemplateBase t in _templates.Values)
            {
                if (t.PurposeType == PurposeTypeEnum.Muratura)
                {
                    ComboBoxItem newItem = new ComboBoxItem();
                    newItem.Tag = t;
                    newItem.Content = t.Name;
                    PulvinoMaterialComboboxAdvanced.Items.Add(newItem);

                    // se coincide il template del bridge imposto il combobox su questo template
                    if (_mySpan.MaterialPulvinoKey == t.Key)
                        PulvinoMaterialComboboxAdvanced.SelectedIndex = count;

                    count++;
                }
            }


            suspendEvents = false;
        }
        #endregion

        #region Event Bus



        /// <summary>
        /// Shared handler for the value controls. It copies the active layout's fields into the
        /// span. Then, with events suspended, it refreshes Dz and W and reapplies the checkbox
        /// locks and defaults, recomputes the limits and notifies preview subscribers.
        /// UpdateSpanChkBox raises the preview event itself, so subscribers hear it twice per edit.
        /// </summary>
        private void unitsControl_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            //aggiorno lo span            
            if (!_mySpan.IsChkAdvancedMode)
            {
                // Simplified mode keeps the advanced values in line: L1 is half of L, so L = 20
                // gives L1 = 10, f1 and f2 copy f, and Tb1 and Tb2 copy Tb.
                _mySpan.L = unitsControlLSpan.Value;
                _mySpan.L1 = unitsControlLSpan.Value / 2;
                _mySpan.W = unitsControlWSpan.Value;
                _mySpan.f = unitsControlf.Value;
                _mySpan.f1 = unitsControlf.Value;
                _mySpan.f2 = unitsControlf.Value;

                _mySpan.Tt = unitsControlTt.Value;
                _mySpan.Tb = unitsControlTb.Value;
                _mySpan.Tb1 = unitsControlTb.Value;
                _mySpan.Tb2 = unitsControlTb.Value;
                _mySpan.ThicknessRiempimento = unitsControlTr.Value;

                //aggiorno Tb con Tt se alla fine sono in legge Tt=Tb. Ovviamente quest'operazione non disturba nessuna validation perchè son certo che in caso di errore
                //nella precedente immissione il Tt suggerito va bene.
                ComboBoxItem ci = ComboBoxLawThickness.SelectedItem as ComboBoxItem;
                // Under Tag "0", the single-thickness law, Tt is overwritten with Tb after both
                // were read, so whatever the hidden Tt field held is discarded.
                if (ci.Tag.ToString() == "0")
                    _mySpan.Tt = _mySpan.Tb;

                _mySpan.S1 = unitsControlS1.Value;
                _mySpan.S2 = unitsControlS2.Value;
                _mySpan.Dz = unitsControlDz.Value;
                _mySpan.Asx = unitsControlAsx.Value;
                // Adx is taken from the Asx field, not from unitsControlAdx.
                _mySpan.Adx = unitsControlAsx.Value;
            }
            else
            {
                // Advanced mode writes L, L1, f1, f2, Tb1 and Tb2 but leaves f and Tb as they
                // were; SwitchBetweenAdvancedAndSimplified derives those two when returning to
                // simplified mode.
                _mySpan.L = unitsControlLSpanAdvanced.Value;
                _mySpan.L1 = unitsControlL1SpanAdvanced.Value;                
                _mySpan.W = unitsControlWSpanAdvanced.Value;
                _mySpan.f1 = unitsControlf1Advanced.Value;
                _mySpan.f2 = unitsControlf2Advanced.Value;

                _mySpan.Tt = unitsControlTtAdvanced.Value ;
                _mySpan.ThicknessRiempimento = unitsControlTrAdvanced.Value;
                _mySpan.Tb1 = unitsControlTb1Advanced.Value;
                _mySpan.Tb2 = unitsControlTb2Advanced.Value;
                _mySpan.S1 = unitsControlS1Advanced.Value;
                _mySpan.S2 = unitsControlS2Advanced.Value;
                _mySpan.Asx = unitsControlAsxAdvanced.Value;
                _mySpan.Adx = unitsControlAdxAdvanced.Value;
                _mySpan.ThicknessRiempimento = unitsControlTrAdvanced.Value;
            }

            // The suspension covers the programmatic writes to Dz, W and the checkbox defaults so
            // they do not re-enter this handler. It is lifted before updateMaxMinParameters, which
            // sets and clears the flag itself.
            suspendEvents = true;
            unitsControlDz.Value = this._mySpan.Dz1();
            unitsControlDzAdvanced.Value = this._mySpan.Dz1();
            unitsControlDz2Advanced.Value = this._mySpan.Dz2();
            unitsControlWSpan.Value = _mySpan.W;
            UpdateSpanChkBox();
            suspendEvents = false;
            updateMaxMinParameters();

            UpdatePreviewChangedEvent(true);            
        }

        /// <summary>
        /// Recomputes the limits before validating, so the ranges in place when IsValid runs
        /// reflect the latest span values, then publishes the result and keeps the message in err.
        /// </summary>
        private void unitsControl_ValidationChanged(object sender, UnitsControl.ValidationChangedEventArgs e)
        {

            if (suspendEvents)
                return;
            updateMaxMinParameters();
      
            ValidationChangedEvent(IsValid(out err));                
        }

        /// <summary>
        /// Switches the thickness law from the selected item's Tag. "0" means one thickness for
        /// both and hides Tt. "1" means separate values and reloads Tt from the span under
        /// suspension, so showing the field does not feed its value back through
        /// unitsControl_ValueChanged. Any other Tag changes nothing.
        /// </summary>
        private void ComboBoxLawThickness_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {

            if (suspendEvents)
                return;

            ComboBoxItem ci = ComboBoxLawThickness.SelectedItem as ComboBoxItem;

            if (ci.Tag.ToString()=="0")
            {
                //Tc=Tb;
                _mySpan.LawS = ThicknessLawEnum.ThicknessTtTb;
                labelTb.Visibility = Visibility.Visible;
                labelTb.Content = "Thickness Tt = Tb =";
                labelTt.Visibility = Visibility.Hidden;
                unitsControlTt.Visibility = Visibility.Hidden;
            }
            else if (ci.Tag.ToString()=="1")
            {
                _mySpan.LawS = ThicknessLawEnum.ThicknessTtTbL;
                labelTb.Visibility = Visibility.Visible;
                labelTb.Content = "Bottom thickness, Tb =";
                labelTt.Visibility = Visibility.Visible;
                unitsControlTt.Visibility = Visibility.Visible;
                suspendEvents = true;
                unitsControlTt.Value = _mySpan.Tt;
                suspendEvents = false;
            }
        }






        /// <summary>
        /// Maps the name carried by the focus event to a dimension and raises
        /// UpdateQuotePreviewChanged. Only the seven simplified-layout names listed here are
        /// mapped; focus on any other control, every advanced one included, raises nothing.
        /// </summary>
        private void unitsControlSpan_GotFocusChanged(object sender, UnitsControl.GotFocusChangedEventArgs e)
        {
            String nomeControl = e.NuovoValore;

            switch (nomeControl)
            {
                case "unitsControlLSpan":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.L);                    
                    break;
                case "unitsControlf":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.f);
                    break;
                case "unitsControlTb":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Tb);
                    break;
                case "unitsControlTt":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Tt);
                    break;
                case "unitsControlAsx":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.Asx);
                    break;
                case "unitsControlS1":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.S1);
                    break;
                case "unitsControlS2":
                    UpdateQuotePreviewChangedEvent(BridgeSpanQuote.S2);
                    break;
            }
        }

        #endregion

        #region Eventi Comuni
        /// <summary>
        /// Stores the Key of the TemplateBase that updateComboboxMaterial put in the chosen item's
        /// Tag as the span's main material. The combo is taken from sender, so one handler can
        /// serve more than one combo.
        /// </summary>
        private void MaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            ComboBox cb = sender as ComboBox;
            ComboBoxItem cbi = cb.SelectedItem as ComboBoxItem;
            Objects.Template.TemplateBase t = cbi.Tag as Objects.Template.TemplateBase;

            _mySpan.MaterialKey = t.Key;
        }

        /// <summary>
        /// Works like the main material handler but for the Pulvino key, and it skips a selection
        /// change that leaves no item selected.
        /// </summary>
        private void PulvinoMaterialCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
                return;

            ComboBox cb = sender as ComboBox;
            ComboBoxItem cbi = cb.SelectedItem as ComboBoxItem;
            if (cbi != null)
            {
                Objects.Template.TemplateBase t = cbi.Tag as Objects.Template.TemplateBase;

                _mySpan.MaterialPulvinoKey = t.Key;
            }
        }
        #endregion

        #region Metodi per BinChange degli elementi       
        /// <summary>
        /// Moves values between the two layouts' fields in the span and then reloads everything
        /// through Init. Entering advanced mode (valore true) seeds L1 = L/2, Tb1 = Tb2 = Tb and f1
        /// = f2 = f. Leaving it keeps the first-side values, so f1 = 2 with f2 = 3 becomes f = 2,
        /// and Tb takes Tb1. L1 is reset to L/2 in both directions.
        /// </summary>
        private void SwitchBetweenAdvancedAndSimplified(bool valore)
        {
            if (valore == true)
            {
                _mySpan.L1 = _mySpan.L / 2;
                _mySpan.Tb1 = _mySpan.Tb;
                _mySpan.Tb2 = _mySpan.Tb;
                _mySpan.f1 = _mySpan.f;
                _mySpan.f2 = _mySpan.f;

                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Pixel);           //advanced                
                mainGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Auto);            //preview basic 
            }
            else
            {
                _mySpan.L1 = _mySpan.L / 2;
                _mySpan.Tb = _mySpan.Tb1;
                _mySpan.f = _mySpan.f1;


                mainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Auto);            //advanced
                mainGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Pixel);           //preview basic                 
            }
            Init(_mySpan);
           
        }



        /// <summary>
        /// Applies the checkboxes of the active layout. A checked box makes its field editable. A
        /// cleared box makes the field read-only, resets it to the bridge definition's default and
        /// writes that default into the span. Each box's state is then saved into the span. Resets
        /// run in order, so an L or f that was just reset feeds the default thickness and angle
        /// computed after it. The method ends by raising the preview event.
        /// </summary>
        private void UpdateSpanChkBox()
        {
            if (!_mySpan.IsChkAdvancedMode)
            {
                unitsControlLSpan.IsReadOnly = !ChkSpanL.IsChecked.Value;
                unitsControlf.IsReadOnly = !ChkSpanf.IsChecked.Value;
                unitsControlTb.IsReadOnly = !ChkSpanTb.IsChecked.Value;
                unitsControlTt.IsReadOnly = !ChkSpanTb.IsChecked.Value;
                unitsControlTr.IsReadOnly = !ChkSpanTr.IsChecked.Value;
                // Tt and the law combo both follow the Tb checkbox.
                ComboBoxLawThickness.IsEnabled  = ChkSpanTb.IsChecked.Value;
                unitsControlAsx.IsReadOnly=!ChkSpanAlfa.IsChecked.Value;
                unitsControlS1.IsReadOnly= !ChkSpanS1.IsChecked.Value;
                unitsControlS2.IsReadOnly= !ChkSpanS2.IsChecked.Value;
                MaterialCombobox.IsEnabled = ChkSpanMat.IsChecked.Value;
                PulvinoMaterialCombobox.IsEnabled = ChkSpanPMat.IsChecked.Value;

                // The default L is the definition's LengthLuceR, and L1 is kept at half of it.
                if (!ChkSpanL.IsChecked.Value)   //false ==> restituisco il dafault
                {
                    unitsControlLSpan.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().LengthLuceR;
                    _mySpan.L = unitsControlLSpan.Value;
                    _mySpan.L1 = _mySpan.L / 2;
                }
                _mySpan.IsChkSpanL = ChkSpanL.IsChecked.Value;

                if (!ChkSpanf.IsChecked.Value)
                {
                    unitsControlf.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Freccia;
                    _mySpan.f = unitsControlf.Value;
                    _mySpan.f1 = _mySpan.f;
                    _mySpan.f2 = _mySpan.f;
                }
                _mySpan.IsChkSpanf = ChkSpanf.IsChecked.Value;

                if (!ChkSpanTb.IsChecked.Value)
                {
                    // The default thickness comes from the span's current L and f, which may have
                    // been reset just above; the same value also goes to Tt, Tb1 and Tb2.
                    unitsControlTb.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanTickness(_mySpan.L, _mySpan.f);
                    _mySpan.Tb = unitsControlTb.Value;
                    unitsControlTt.Value = _mySpan.Tb;  //altrimenti non chiama il setter di Tt
                    _mySpan.Tt = unitsControlTt.Value;
                    _mySpan.Tb1 = _mySpan.Tb;
                    _mySpan.Tb2= _mySpan.Tb;

                }
                _mySpan.IsChkSpanTb = ChkSpanTb.IsChecked.Value;

                //caso s1==0
                if (ModelLibrary.Model.wizardBridge.getIndexOfElement(_mySpan) == 2)
                {
                    // For the span at index 2, the filling thickness is always taken from the
                    // model's first-span value: the field is locked, its checkbox is hidden and
                    // the checkbox state has no effect on the value.
                    unitsControlTr.IsReadOnly = true;
                    ChkSpanTr.Visibility = Visibility.Hidden;
                    _mySpan.ThicknessRiempimento = ModelLibrary.Model.wizardBridge.getThicknessRiempimentoPrimaCampata();
                    unitsControlTr.Value = _mySpan.ThicknessRiempimento;
                }
                else
                {
                    if (!ChkSpanTr.IsChecked.Value)
                    {
                        unitsControlTr.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultRiempimento();
                        _mySpan.ThicknessRiempimento = unitsControlTr.Value;
                    }


                }
                    // The Tr checkbox state is saved whichever branch ran, even while the checkbox
                    // is hidden.
                    _mySpan.IsChkSpanTr = ChkSpanTr.IsChecked.Value;

                if (!ChkSpanAlfa.IsChecked.Value)
                {
                    // The default angle depends on L and f; both angle fields, Asx and Adx,
                    // receive the same value.
                    unitsControlAsx.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanAlpha(_mySpan.L, _mySpan.f);
                    unitsControlAdx.Value = unitsControlAsx.Value;
                    _mySpan.Asx = unitsControlAsx.Value;
                    _mySpan.Adx = unitsControlAsx.Value;
                }
                _mySpan.IsChkSpanAlfa = ChkSpanAlfa.IsChecked.Value;

                if (!ChkSpanS1.IsChecked.Value)
                {
                    unitsControlS1.Value = 0;
                    _mySpan.S1 = unitsControlS1.Value;
                }
                _mySpan.IsChkSpanS1 = ChkSpanS1.IsChecked.Value;

                if (!ChkSpanS2.IsChecked.Value)
                {
                    unitsControlS2.Value = 0;
                    _mySpan.S2 = unitsControlS2.Value;
                }
                _mySpan.IsChkSpanS2 = ChkSpanS2.IsChecked.Value;

                if (!ChkSpanMat.IsChecked.Value)
                {
                    _mySpan.MaterialKey = 18;  // chiamo il materiale muratura di original Histra
                    // After the fixed key is set, the combos are rebuilt so that the selection
                    // shows the new material.
                    updateComboboxMaterial();
                }
                _mySpan.IsChkSpanMat = ChkSpanMat.IsChecked.Value;

                if (!ChkSpanPMat.IsChecked.Value)
                {
                    _mySpan.MaterialPulvinoKey = 22; // materiale di default del pulvino
                    updateComboboxMaterial();
                }
                _mySpan.IsChkSpanPMat = ChkSpanPMat.IsChecked.Value;
            }
            else
            {
                // Each advanced field has its own checkbox, L2 included, and the material combos
                // are enabled by theirs.
                unitsControlLSpanAdvanced.IsReadOnly = !ChkSpanLAdvanced.IsChecked.Value;
                unitsControlL1SpanAdvanced.IsReadOnly = !ChkSpanL1Advanced.IsChecked.Value;
                unitsControlL2SpanAdvanced.IsReadOnly =!ChkSpanL2Advanced.IsChecked.Value;
                unitsControlf1Advanced.IsReadOnly = !ChkSpanf1Advanced.IsChecked.Value;
                unitsControlf2Advanced.IsReadOnly = !ChkSpanf2Advanced.IsChecked.Value;
                unitsControlTb1Advanced.IsReadOnly = !ChkSpanTb1Advanced.IsChecked.Value;
                unitsControlTb2Advanced.IsReadOnly = !ChkSpanTb2Advanced.IsChecked.Value;
                unitsControlTtAdvanced.IsReadOnly =!ChkSpanTtAdvanced.IsChecked.Value;
                unitsControlTrAdvanced.IsReadOnly = !ChkSpanTrAdvanced.IsChecked.Value;
                unitsControlAsxAdvanced.IsReadOnly = !ChkSpanAlfa1Advanced.IsChecked.Value;
                unitsControlAdxAdvanced.IsReadOnly = !ChkSpanAlfa2Advanced.IsChecked.Value;
                unitsControlS1Advanced.IsReadOnly = !ChkSpanS1Advanced.IsChecked.Value;
                unitsControlS2Advanced.IsReadOnly = !ChkSpanS2Advanced.IsChecked.Value;

                if (!ChkSpanLAdvanced.IsChecked.Value)
                {
                    unitsControlLSpanAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().LengthLuceR;
                    _mySpan.L = unitsControlLSpanAdvanced.Value;
                }
                _mySpan.IsChkSpanLAdvanced = ChkSpanLAdvanced.IsChecked.Value;

                MaterialComboboxAdvanced.IsEnabled = ChkSpanMatAdvanced.IsChecked.Value;
                PulvinoMaterialComboboxAdvanced.IsEnabled = ChkSpanPMatAdvanced.IsChecked.Value;

                if (!ChkSpanL1Advanced.IsChecked.Value)
                {
                    // The default L1 is half the definition's LengthLuceR, independent of the
                    // span's current L.
                    unitsControlL1SpanAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().LengthLuceR/2;
                    _mySpan.L1 = unitsControlL1SpanAdvanced.Value;
                }
                
                _mySpan.IsChkSpanL1Advanced = ChkSpanL1Advanced.IsChecked.Value;

                if (!ChkSpanL2Advanced.IsChecked.Value)
                {
                    // L2 has no definition default; a cleared box just shows the span's own L2.
                    unitsControlL2SpanAdvanced.Value = _mySpan.L2;
                }
                _mySpan.IsChkSpanL2Advanced = ChkSpanL2Advanced.IsChecked.Value;

                if (!ChkSpanf1Advanced.IsChecked.Value)
                {
                    unitsControlf1Advanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Freccia;
                    _mySpan.f1 = unitsControlf1Advanced.Value;
                }
                _mySpan.IsChkSpanf1Advanced = ChkSpanf1Advanced.IsChecked.Value;

                if (!ChkSpanf2Advanced.IsChecked.Value)
                {
                    unitsControlf2Advanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Freccia;
                    _mySpan.f2 = unitsControlf2Advanced.Value;
                }
                _mySpan.IsChkSpanf2Advanced = ChkSpanf2Advanced.IsChecked.Value;

                if (!ChkSpanTb1Advanced.IsChecked.Value)
                {
                    // Advanced defaults use the full length L1 + L2 with the matching side's rise:
                    // f1 for Tb1 and Tt, f2 for Tb2.
                    unitsControlTb1Advanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanTickness(_mySpan.L1+_mySpan.L2, _mySpan.f1);
                    _mySpan.Tb1 = unitsControlTb1Advanced.Value;                    
                }
                _mySpan.IsChkSpanTbAdvanced = ChkSpanTb1Advanced.IsChecked.Value;

                if (!ChkSpanTb2Advanced.IsChecked.Value)
                {
                    unitsControlTb2Advanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanTickness(_mySpan.L1+_mySpan.L2, _mySpan.f2);
                    _mySpan.Tb2 = unitsControlTb2Advanced.Value;                    
                }
                _mySpan.IsChkSpanTb2Advanced = ChkSpanTb2Advanced.IsChecked.Value;

                if (!ChkSpanTtAdvanced.IsChecked.Value)
                {
                    unitsControlTtAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanTickness(_mySpan.L1 +_mySpan.L2, _mySpan.f1);
                    _mySpan.Tt = unitsControlTtAdvanced.Value;
                }
                _mySpan.IsChkSpanTtAdvanced = ChkSpanTtAdvanced.IsChecked.Value;

                //caso s1==0
                if (ModelLibrary.Model.wizardBridge.getIndexOfElement(_mySpan) == 2)
                {
                    unitsControlTrAdvanced.IsReadOnly = true;
                    ChkSpanTrAdvanced.Visibility = Visibility.Hidden;
                    _mySpan.ThicknessRiempimento = ModelLibrary.Model.wizardBridge.getThicknessRiempimentoPrimaCampata();
                    unitsControlTrAdvanced.Value = _mySpan.ThicknessRiempimento;
                }
                else
                {
                    if (!ChkSpanTrAdvanced.IsChecked.Value)
                    {
                        unitsControlTrAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultRiempimento();
                        _mySpan.ThicknessRiempimento = unitsControlTrAdvanced.Value;
                    }
                }
                _mySpan.IsChkSpanTrAdvanced = ChkSpanTrAdvanced.IsChecked.Value;

                if (!ChkSpanAlfa1Advanced.IsChecked.Value)
                {
                    // Clearing the first angle box resets both angles, Asx from f1 and Adx from
                    // f2; the second box then resets Adx alone with the same formula.
                    unitsControlAsxAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanAlpha(_mySpan.L1+_mySpan.L2, _mySpan.f1);
                    unitsControlAdxAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanAlpha(_mySpan.L1 +_mySpan.L2, _mySpan.f2);
                    _mySpan.Asx = unitsControlAsxAdvanced.Value;
                    _mySpan.Adx = unitsControlAdxAdvanced.Value;
                }
                _mySpan.IsChkSpanAlfa1Advanced = ChkSpanAlfa1Advanced.IsChecked.Value;

                if (!ChkSpanAlfa2Advanced.IsChecked.Value)
                {
                    unitsControlAdxAdvanced.Value = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetDefaultSpanAlpha(_mySpan.L1 +_mySpan.L2, _mySpan.f2);
                    _mySpan.Adx = unitsControlAdxAdvanced.Value;
                }
                _mySpan.IsChkSpanAlfa2Advanced = ChkSpanAlfa2Advanced.IsChecked.Value;

                if (!ChkSpanS1Advanced.IsChecked.Value)
                {
                    unitsControlS1Advanced.Value = 0;
                    _mySpan.S1 = unitsControlS1Advanced.Value;
                }
                _mySpan.IsChkSpanS1Advanced = ChkSpanS1Advanced.IsChecked.Value;

                if (!ChkSpanS2Advanced.IsChecked.Value)
                {
                    unitsControlS2Advanced.Value = 0;
                    _mySpan.S2 = unitsControlS2Advanced.Value;
                }
                _mySpan.IsChkSpanS2Advanced = ChkSpanS2Advanced.IsChecked.Value;

                if (!ChkSpanMatAdvanced.IsChecked.Value)
                {
                    _mySpan.MaterialKey = 18;  // chiamo il materiale muratura di original Histra
                    updateComboboxMaterial();
                }
                _mySpan.IsChkSpanMatAdvanced = ChkSpanMatAdvanced.IsChecked.Value;

                if (!ChkSpanPMatAdvanced.IsChecked.Value)
                {
                    _mySpan.MaterialPulvinoKey = 22; // materiale di default del pulvino
                    updateComboboxMaterial();
                }
                _mySpan.IsChkSpanPMatAdvanced = ChkSpanPMatAdvanced.IsChecked.Value;
            }
            // Every call ends here, so each checkbox change, each value edit and each Init reaches
            // the UpdatePreviewChanged subscribers.
            UpdatePreviewChangedEvent(true);
        }

        #endregion

        #region Action Eventi
        /// <summary>
        /// Handler for the field checkboxes; it does nothing while InitChkBox loads their states
        /// under suspension.
        /// </summary>
        private void ChkBox_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;
            UpdateSpanChkBox();
        }
        #endregion

        #region Check Advanced Mode
        /// <summary>
        /// The new mode is stored in the span before switching, because Init, InitChkBox and
        /// UpdateSpanChkBox pick the layout from IsChkAdvancedMode and not from the checkbox.
        /// </summary>
        private void Advanced_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
                return;

            CheckBox cb = sender as CheckBox;

            _mySpan.IsChkAdvancedMode = (bool)cb.IsChecked;
            SwitchBetweenAdvancedAndSimplified((bool)cb.IsChecked);

        }

        #endregion

    }
}
