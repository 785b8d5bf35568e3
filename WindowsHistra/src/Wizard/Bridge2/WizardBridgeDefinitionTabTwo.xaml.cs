/*
 * Edits the bridge-wide parameters of a BridgeDefinition in one wizard tab: deck and top width,
 * arch rise (Freccia), ballast, straight and oblique span with skew angle, mesh sizes, slope, Z
 * level, number of binaries and the two masonry side walls. The constructor and Init copy the
 * definition into the controls while suspendEvents is set, and from then on the control handlers
 * write each edit back into the definition and into the binaries held by
 * ModelLibrary.Model.wizardBridge. UpdateLuce keeps two of span, oblique span and angle as inputs
 * and derives the third. UpdateChkBox locks, or resets to a default, each value whose enabling
 * checkbox is cleared, and SetParametersLikeLeftWall copies the left wall onto the right on
 * request and stores both walls. Most edits end by raising UpdatePreviewChanged so a host can
 * redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ModelLibrary.Wizard.Bridge;
using Objects.Template;
using System.Collections.Generic;
using UtilityLibrary.Tipi;
using CommonIDEControls.CustomStandard;
using ModelManagement.Mesher;
using UtilityLibrary.Units;
using UtilityLibrary.Matematics;
using EventLoggerAndDebug;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Logica di interazione per WizardBridgeDefinitionTabTwo.xaml
    /// </summary>
    public partial class WizardBridgeDefinitionTabTwo : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set while the controls are being filled or recomputed; UpdatePreviewChangedEvent,
        /// UpdateLuce, the Nl/Nt handlers and the binaries spinner return early while it is true,
        /// so values set in code are not written back and UpdateLuce does not re-enter itself.
        /// </summary>
        private bool suspendEvents = false;
        public event UpdatePreviewChangedEventHandler UpdatePreviewChanged;

        public delegate void UpdatePreviewChangedEventHandler(object sender, UpdatePreviewChangedEventArgs e);

        public class UpdatePreviewChangedEventArgs : System.EventArgs
        {
            public bool NuovoValore;

            public UpdatePreviewChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }

        /// <summary>
        /// Raises UpdatePreviewChanged with the given flag only when events are not suspended and
        /// someone has subscribed; every call in this class passes false.
        /// </summary>
        protected virtual void UpdatePreviewChangedEvent(bool val)
        {
            if (suspendEvents) { return; }
            if (UpdatePreviewChanged != null)
            {
                UpdatePreviewChangedEventArgs updatePreviewChanged = new UpdatePreviewChangedEventArgs(val);
                this.UpdatePreviewChanged(this, updatePreviewChanged);
                updatePreviewChanged = null;
            }
        }

        public event SelectedElementEventHandler SelectedElementEvent;

        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);

        /// <summary>
        /// Raises SelectedElementEvent carrying an integer selection index, when there is a
        /// subscriber.
        /// </summary>
        private void Raise_SelectedElementEvent(int s)
        {
            if (SelectedElementEvent != null)
            {
                SelectedElementEvent(this, new SelectedElementEventArgs(s));
            }
        }

        public class SelectedElementEventArgs : System.EventArgs
        {
            public SelectedElementEventArgs(int s)
            {
                this.SelectedItem = s;
            }

            public int SelectedItem { get; set; }
        }

        private int dataGridSelectedIndex = -1;
        private BridgeDefinition _definition;
        private UserControlBridgeGeometryDefinition _myUserControlBridgeGeometryDefinition;
        /// <summary>
        /// Templates keyed by their key; Init lists those with purpose MasonryWall in both wall
        /// material combo boxes.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        TemplateBase _SchemaDefault;

        /// <summary>
        /// _templates must be assigned before Init, which fills the material combos from it.
        /// WallMesher.QuadLengthMax is set through the type, not an instance, so the Nl taken from
        /// this definition also applies to wall meshing outside this control. Init clears
        /// suspendEvents at its end; the constructor's own flag only covers InitializeComponent.
        /// </summary>
        public WizardBridgeDefinitionTabTwo(ref SortedList<int, TemplateBase> templates, BridgeDefinition definition, UserControlBridgeGeometryDefinition wb)
        {
            _templates = templates;
            suspendEvents = true;
            this.InitializeComponent();
            WallMesher.QuadLengthMax = definition.Nl;
            Init(definition);
            _myUserControlBridgeGeometryDefinition = wb;
            suspendEvents = false;
        }
        
        /// <summary>
        /// Loads the controls from the definition with events suspended. MasonryBridgeWalls must
        /// hold at least two entries: index 0 is the left wall and index 1 the right.
        /// </summary>
        internal void Init(BridgeDefinition definition)
        {
            suspendEvents = true;
            _definition = definition;
            ComboTipologia.SelectedIndex = this._definition.Tipologia;
            UnitsControlWidth.Value = this._definition.Width;
            // Loaded before Freccia, whose change handler already runs UpdateChkBox.
            this.ChkBoxTickBallast.IsChecked = this._definition.IsChkBoxThickBallast;
            // ### FRECCIA
            UnitsControlFreccia.Value = this._definition.Freccia;
            UnitsControlThicknessBallast.Value = this._definition.ThicknessBallast;
            // ### Caratteristiche Ponte
            UnitsControlLuceRetta.Value = this._definition.LengthLuceR;
            UnitsControlLuceObliqua.Value = this._definition.LengthLuceO;
            UnitsControlAngoloInclinaz.Value = this._definition.InclinationAngle;
            this.CheckBoxLuceR.IsChecked = this._definition.IsCheckBoxLuceR;
            this.CheckBoxLuceO.IsChecked = this._definition.IsCheckBoxLuceO;
            this.CheckBoxAngolo.IsChecked = this._definition.IsCheckBoxAngolo;
            // Counts the checked span/angle boxes. With two checked, only those two stay enabled,
            // so the third cannot also be ticked; for example, with Lr and angle checked, the Lo
            // box is disabled. With fewer than two, all three stay enabled.
            int ii = 0;
            if (_definition.IsCheckBoxLuceR == true) { ii = ii + 1; }
            if (_definition.IsCheckBoxLuceO == true) { ii = ii + 1; }
            if (_definition.IsCheckBoxAngolo == true) { ii = ii + 1; }
            if (ii < 2)
            {
                CheckBoxLuceR.IsEnabled = true;
                CheckBoxLuceO.IsEnabled = true;
                CheckBoxAngolo.IsEnabled = true;
            }
            else
            {
                CheckBoxLuceR.IsEnabled = _definition.IsCheckBoxLuceR;
                CheckBoxLuceO.IsEnabled = _definition.IsCheckBoxLuceO;
                CheckBoxAngolo.IsEnabled = _definition.IsCheckBoxAngolo;
            }

            // Checkbox Geometry
            this.ChkBoxPendenza.IsChecked       = this._definition.IsChkBoxPendenza;    
            this.ChkBoxMeshL.IsChecked          = this._definition.IsChkBoxMeshL;
            this.ChkBoxMeshT.IsChecked          = this._definition.IsChkBoxMeshT;

            // An unchecked span or angle is derived, not typed, so its input is read-only.
            if (this.CheckBoxLuceR.IsChecked == false) { UnitsControlLuceRetta.IsReadOnly = true; }
            if (this.CheckBoxLuceO.IsChecked == false) { UnitsControlLuceObliqua.IsReadOnly = true; }
            if (this.CheckBoxAngolo.IsChecked == false) { UnitsControlAngoloInclinaz.IsReadOnly = true; }
            UnitsControlZlevel.Value = this._definition.Zlevel;
            this.DecimalUpDownStep.Value = this._definition.NumberBinaries;

            this.ChkBoxLbL.IsChecked            = this._definition.IsChkBoxLbL;
            this.ChkBoxAL.IsChecked             = this._definition.IsChkBoxAL;
            this.ChkBoxML.IsChecked             = this._definition.IsChkBoxML;
            this.CheckBoxWallLasLoad.IsChecked  = this._definition.IsCheckBoxWallLasLoad;

            this.ChkBoxLbR.IsChecked            = this._definition.IsChkBoxLbR;
            this.ChkBoxAR.IsChecked             = this._definition.IsChkBoxAR;
            this.ChkBoxMR.IsChecked             = this._definition.IsChkBoxMR;
            this.CheckBoxWallRasLoad.IsChecked  = this._definition.IsCheckBoxWallRasLoad;

            // UpdateLuce returns at once here because events are suspended. UpdateChkBox has no
            // such guard, so it runs, resets each value whose checkbox is cleared to its default
            // and writes that default into the definition; its preview event is suppressed.
            UpdateLuce();
            UpdateChkBox();

            // Setting this checkbox can run SetParametersLikeLeftWall through its handler; that
            // method writes to the definition only once the control is loaded.
            this.CheckBoxRasL.IsChecked = this._definition.AsLeftWall;
            int index = 0;
            int i = 0;
            UnitsControlWallLW.Value = this._definition.MasonryBridgeWalls[index].Width;
            UnitsControlWallLH.Value = this._definition.MasonryBridgeWalls[index].Height;

            //Left
            i = 0;
            // Index 0 of each material combo holds a null entry, which SetParametersLikeLeftWall
            // stores as MaterialKey 0. i stays 0 unless a listed template's key equals the wall's
            // MaterialKey; then i becomes that item's index, counting the leading entry, so the
            // first listed template is index 1.
            ComboBoxItem cbItem = new ComboBoxItem();
            cbItem.Content = "default";
            cbItem = null;
            ComboBoxWallLM.Items.Add(cbItem);
            foreach (KeyValuePair<int, TemplateBase> t in _templates)
            {
                // Only MasonryWall templates are listed; Tag keeps the template so its Key can be
                // read back when a selection is stored.
                if (t.Value.PurposeType == PurposeTypeEnum.MasonryWall)
                {
                    cbItem = new ComboBoxItem();
                    cbItem.Content = t.Value.Name;
                    cbItem.Tag = t.Value;
                    ComboBoxWallLM.Items.Add(cbItem);
                    if (this._definition.MasonryBridgeWalls[index].MaterialKey == t.Key) { i = ComboBoxWallLM.Items.Count - 1; }
                }
            }
            ComboBoxWallLM.SelectedIndex = i;

            //Right
            index = 1;
            UnitsControlWallRW.Value = this._definition.MasonryBridgeWalls[index].Width;
            UnitsControlWallRH.Value = this._definition.MasonryBridgeWalls[index].Height;

            i = 0;
            cbItem = new ComboBoxItem();
            cbItem.Content = "default";
            cbItem = null;
            ComboBoxWallRM.Items.Add(cbItem);
            foreach (KeyValuePair<int, TemplateBase> t in _templates)
            {
                if (t.Value.PurposeType == PurposeTypeEnum.MasonryWall)
                {
                    cbItem = new ComboBoxItem();
                    cbItem.Content = t.Value.Name;
                    cbItem.Tag = t.Value;
                    ComboBoxWallRM.Items.Add(cbItem);
                    if (this._definition.MasonryBridgeWalls[index].MaterialKey == t.Key) { i = ComboBoxWallRM.Items.Count - 1; }
                }
            }
            ComboBoxWallRM.SelectedIndex = i;

            // Runs after both material combos are filled, so copying the left selection to the
            // right has items to point at.
            SetParametersLikeLeftWall();

            CheckBoxWidth2.IsChecked = this._definition.IsWidthTopPileCustom;
            // When the top width is not custom it always follows the deck width, so Width2 is
            // overwritten before it is shown.
            if (!this._definition.IsWidthTopPileCustom)
            {
                this._definition.Width2 = this._definition.Width;               
            }
            UnitsControlWidth2.Value = this._definition.Width2;
            UnitsControlWidth2.IsReadOnly = !this._definition.IsWidthTopPileCustom;

            UnitsControlNl.Value = this._definition.Nl;
            UnitsControlNt.Value = this._definition.Nt;
            UnitsControlSlope.Value = this._definition.Slope;
            suspendEvents = false;
        }

        /// <summary>
        /// Determines whether the entered values are valid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if valid; otherwise, <c>false</c>.
        /// </returns>
        internal bool IsValid(out string message)
        {
            // Every GetIsValid call runs whatever the earlier results, each receiving its label
            // text and the shared message by reference, so each invalid field can report; any
            // single failure makes the result false. Only Width, Width2, Freccia and Zlevel are
            // checked.
            bool ret = true;
            message = "";
            if (UnitsControlWidth.GetIsValid(this.LabelWidth.Content.ToString(), ref message) == false) { ret = false; }
            if (UnitsControlWidth2.GetIsValid(this.LabelWidth2.Content.ToString(), ref message) == false) { ret = false; }
            if (UnitsControlFreccia.GetIsValid(this.LabelFreccia.Content.ToString(), ref message) == false) { ret = false; }
            if (UnitsControlZlevel.GetIsValid(this.LabelZlevel.Content.ToString(), ref message) == false) { ret = false; }
            
            return ret;
        }

        /// <summary>
        /// Keeps Width2 tied to Width when the custom box is cleared, then pushes Width2 into the
        /// wizard's binaries. Example: Width 500 with the box cleared gives Width2 500, every Span
        /// gets W 500, and each Abutment or Pier whose Ischkw2 is false gets w2 500; those with
        /// Ischkw2 set keep their own w2.
        /// </summary>
        private void UpdateWidth()
        {
            if (CheckBoxWidth2.IsChecked == false)
            {
                this._definition.Width2 = this._definition.Width;
                UnitsControlWidth2.MinValue = _definition.Width2;
                UnitsControlWidth2.Value = this._definition.Width2;
                UnitsControlWidth2.IsReadOnly = true;
            }
            else
            {
                UnitsControlWidth2.IsReadOnly = false;
            }

            // Update binary's Width
            // 1. Spans
            // 2. Abutments
            // 3. Piers
            foreach (Object o in ModelLibrary.Model.wizardBridge.DataList)
            {
                if (o is Span)
                {
                    Span span = (Span)o;
                    span.W = this._definition.Width2;
                }
                else if (o is Abutment)
                {
                    Abutment abutment = (Abutment)o;
                    if (abutment.Ischkw2 == false)
                    {
                        abutment.w2 = this._definition.Width2;
                    }
                }
                else if (o is Pier)
                {
                    Pier pier = (Pier)o;
                    if (pier.Ischkw2 == false)
                    {
                        pier.w2 = this._definition.Width2;
                    }
                }
            }
            // MinValue keeps the top width from dropping below the deck width; the tooltip states
            // that limit in cm.
            UnitsControlWidth2.ToolTip = "Width should be larger than " + this._definition.Width.ToString() + " cm";
            UnitsControlWidth2.MinValue = this._definition.Width;
            UpdatePreviewChangedEvent(false);
        }

        /// <summary>
        /// Same width coupling as UpdateWidth, but it neither touches the binaries nor raises the
        /// preview event.
        /// </summary>
        private void UpdateLarghezza(bool UpdateSchema)
        {
            UnitsControlWidth.Value = this._definition.Width;

            if (CheckBoxWidth2.IsChecked == false)
            {
                this._definition.Width2 = this._definition.Width;
                UnitsControlWidth2.Value = this._definition.Width2;
                UnitsControlWidth2.IsReadOnly = true;
            }
            else
            {
                UnitsControlWidth2.IsReadOnly = false;
            }
            UnitsControlWidth2.ToolTip = "Width should be larger than " + this._definition.Width.ToString() + " cm";
            UnitsControlWidth2.MinValue = this._definition.Width;
        }

        private void UnitsControlWidth_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            UnitsControlWidth2.MinValue = this._definition.Width;
        }

        /// <summary>
        /// Stores the typed top width first, then UpdateWidth; with the custom box cleared,
        /// UpdateWidth replaces it with Width again.
        /// </summary>
        private void UnitsControlWidthBottom_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            _definition.Width2 = UnitsControlWidth2.Value;
            UnitsControlWidth2.MinValue = UnitsControlWidth.Value;
            UpdateWidth();
        }

        /// <summary>
        /// Convert.ToInt32 on a floating value rounds to the nearest integer, ties to even: 150.5
        /// becomes 150, 151.5 becomes 152.
        /// </summary>
        private void UnitsControlNl_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            this._definition.Nl = Convert.ToInt32(UnitsControlNl.Value);
        }

        private void UnitsControlNt_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            this._definition.Nt = Convert.ToInt32(UnitsControlNt.Value);
        }

        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            
        }

        private void dataGrid_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            
        }

        private void dataGrid_PreviewStylusMove(object sender, StylusEventArgs e)
        {
            
        }

        private void UnitsControlSlope_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            this._definition.Slope = this.UnitsControlSlope.Value;
        }

        internal void SetActualCrossSectionSelectedIndex(int actualSectionSelectedIndex)
        {
        }
        
        /// <summary>
        /// _definition is null until Init runs, so a selection change raised before then is
        /// ignored.
        /// </summary>
        private void ComboTripologia_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_definition != null)
            {
                this._definition.Tipologia = this.ComboTipologia.SelectedIndex;
            }
        }

        /// <summary>
        /// Also runs when Init loads the width, because it does not check suspendEvents. Binary
        /// positions and ids are recomputed from the new width before UpdateWidth copies Width2
        /// into the binaries.
        /// </summary>
        private void UnitsControlLarghezzaImpalcato_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (_definition != null)
            {
                this._definition.Width = this.UnitsControlWidth.Value;
                UnitsControlWidth2.MinValue = this._definition.Width;
                if (CheckBoxWidth2.IsChecked == false)
                {
                    UnitsControlWidth2.Value = this._definition.Width;
                }
                this._definition.UpdateBinaryPositions();
                this._definition.ReorderId();
                UpdateWidth();
            }
        }

        /// <summary>
        /// A new rise changes the geometry, so the Z level minimum is recomputed, checkbox locks
        /// and wall mirroring are reapplied, and the preview is refreshed.
        /// </summary>
        private void UnitsControlFrecciaVolte_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (this._definition != null)
            {
                this._definition.Freccia = this.UnitsControlFreccia.Value;                
            }

            updateMaxMinParameters();
            UpdateChkBox();
            SetParametersLikeLeftWall();
            UpdatePreviewChangedEvent(false);
        }

        /// <summary>
        /// Sets suspendEvents itself because it writes derived values into span and angle controls
        /// whose change handlers call back here; with the flag set those calls return at once. The
        /// flag is cleared before the final preview event so that one event is raised, while the
        /// one from UpdateChkBox inside is suppressed.
        /// </summary>
        private void UpdateLuce()
        {
            if (suspendEvents) { return; }
            suspendEvents = true;
            // #### CONTROLLO VALIDITA'        
            UnitsControlLuceRetta.IsReadOnly = !this.CheckBoxLuceR.IsChecked.Value;
            UnitsControlLuceObliqua.IsReadOnly = !this.CheckBoxLuceO.IsChecked.Value;
            UnitsControlAngoloInclinaz.IsReadOnly = !this.CheckBoxAngolo.IsChecked.Value;

            int CheckedBoxes = 0 + Convert.ToInt32(this.CheckBoxLuceR.IsChecked.Value) + Convert.ToInt32(this.CheckBoxLuceO.IsChecked.Value) +
            Convert.ToInt32(this.CheckBoxAngolo.IsChecked.Value);
            this.CheckBoxLuceR.IsEnabled = true;
            this.CheckBoxLuceO.IsEnabled = true;
            this.CheckBoxAngolo.IsEnabled = true;
            // Exactly two checked: the unchecked box is disabled so the user must uncheck one
            // before choosing another pair.
            if (CheckedBoxes == 2)
            {
                if (this.CheckBoxLuceR.IsChecked.Value == false) { this.CheckBoxLuceR.IsEnabled = false; }
                if (this.CheckBoxLuceO.IsChecked.Value == false) { this.CheckBoxLuceO.IsEnabled = false; }
                if (this.CheckBoxAngolo.IsChecked.Value == false) { this.CheckBoxAngolo.IsEnabled = false; }
            }

            // Angle is entered in degrees; for example 30 gives a cosine of about 0.866.
            double CosAng = Math.Cos(Math.PI * this.UnitsControlAngoloInclinaz.Value / 180);

            // Lr and Lo given: angle = arccos(Lr/Lo) in degrees. Example: Lr 866 and Lo 1000 give
            // 0.866 and about 30 degrees. The ratio is capped at 1 to stay in the domain of arc
            // cosine.
            if ((this.CheckBoxLuceR.IsChecked.Value == true) && (this.CheckBoxLuceO.IsChecked.Value == true))
            {
                if (UnitsControlLuceRetta.Value <= UnitsControlLuceObliqua.Value)
                {
                    this._definition.LengthLuceR = UnitsControlLuceRetta.Value;
                    this._definition.LengthLuceO = UnitsControlLuceObliqua.Value;
                    float CosA = UnitsControlLuceRetta.Value / UnitsControlLuceObliqua.Value;
                    if (CosA > 1f)
                    {
                        CosA = 1f;
                    }
                    this.UnitsControlAngoloInclinaz.Value = Operations.Acosd(CosA);
                    this._definition.InclinationAngle = this.UnitsControlAngoloInclinaz.Value;
                }
                else
                {
                    // An Lr longer than Lo is rejected and the control returns to the stored Lr;
                    // the definition keeps its previous values.
                    MessageBoxWindow.Show("The value of 'Lr' " + UnitsControlLuceRetta.Value.ToString() + "cm should be Less or equal than the value of 'Lo' "
                        + UnitsControlLuceObliqua.Value.ToString() + "cm", "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                    UnitsControlLuceRetta.Value = this._definition.LengthLuceR;
                }
            }
            else if ((this.CheckBoxLuceR.IsChecked.Value == true) && (this.CheckBoxAngolo.IsChecked.Value == true))
            {
                this._definition.LengthLuceR = UnitsControlLuceRetta.Value;
                this._definition.InclinationAngle = this.UnitsControlAngoloInclinaz.Value;
                this.UnitsControlLuceObliqua.Value = UnitsControlLuceRetta.Value / (float)CosAng;
                this._definition.LengthLuceO = UnitsControlLuceObliqua.Value;
            }
            else if ((this.CheckBoxLuceO.IsChecked.Value == true) && (this.CheckBoxAngolo.IsChecked.Value == true))
            {
                this._definition.LengthLuceO = this.UnitsControlLuceObliqua.Value;
                this._definition.InclinationAngle = this.UnitsControlAngoloInclinaz.Value;
                this.UnitsControlLuceRetta.Value = this.UnitsControlLuceObliqua.Value * (float)CosAng;
                this._definition.LengthLuceR = this.UnitsControlLuceRetta.Value;
            }
            UpdateChkBox();
            SetParametersLikeLeftWall();

            // Passes the resulting straight span to the wizard model.
            ModelLibrary.Model.wizardBridge.UpdateLr(this._definition.LengthLuceR);
            suspendEvents = false;

            UpdatePreviewChangedEvent(false);
        }

        private void ValidationLrLo()
        {
            UpdateLuce();
        }

        private void UnitsControlLuceRetta_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            ValidationLrLo();
        }

        private void UnitsControlLuceObliqua_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            ValidationLrLo();
        }

        private void UnitsControlAngoloInclinaz_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            ValidationLrLo();
        }

        /// <summary>
        /// Stores the custom top-width flag and refreshes the width controls; unlike UpdateWidth it
        /// leaves the binaries unchanged and raises no preview event.
        /// </summary>
        private void CheckBoxWidthTopPileCustom_Checked(object sender, RoutedEventArgs e)
        {
            
            this._definition.IsWidthTopPileCustom = this.CheckBoxWidth2.IsChecked.Value;
            UpdateLarghezza(false);
        }

        /// <summary>
        /// Each span/angle checkbox stores its flag before revalidating, so UpdateLuce sees the new
        /// pair.
        /// </summary>
        private void CheckBoxLuceR_Checked(object sender, RoutedEventArgs e)
        {
            this._definition.IsCheckBoxLuceR = this.CheckBoxLuceR.IsChecked.Value;
            ValidationLrLo();            
        }

        private void CheckBoxLuceO_Checked(object sender, RoutedEventArgs e)
        {
            this._definition.IsCheckBoxLuceO = this.CheckBoxLuceO.IsChecked.Value;
            ValidationLrLo();            
        }
        private void CheckBoxAngolo_Checked(object sender, RoutedEventArgs e)
        {
            this._definition.IsCheckBoxAngolo = this.CheckBoxAngolo.IsChecked.Value;
            ValidationLrLo();            
        }
        
        private void ComboBoxWallLM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetParametersLikeLeftWall();
        }

        private void ComboBoxWallRM_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetParametersLikeLeftWall();
        }

        private void CheckBoxLasLoad_Checked(object sender, RoutedEventArgs e)
        {
            SetParametersLikeLeftWall();
        }

        private void CheckBoxRasLoad_Checked(object sender, RoutedEventArgs e)
        {
            SetParametersLikeLeftWall();
        }

        private void CheckBoxRasL_Checked(object sender, RoutedEventArgs e)
        {
            SetParametersLikeLeftWall();
        }

        private void UnitsControlWallLW_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            SetParametersLikeLeftWall();
        }

        private void UnitsControlWallLH_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {            
            SetParametersLikeLeftWall();
        }

        /// <summary>
        /// The enable and mirror part runs whenever this is called; the values are written into the
        /// definition only after the control has loaded. When the right wall is set to match the
        /// left, its own checkboxes are cleared and disabled, and its width, height, material index
        /// and load flag are copied from the left controls.
        /// </summary>
        private void SetParametersLikeLeftWall()
        {
            if (this.CheckBoxRasL.IsChecked.Value == false)
            {
                this.lblAsRasL.Content = "";
                this.CheckBoxWallRasLoad.IsEnabled = true;
                ChkBoxLbR.IsEnabled = true;
                ChkBoxAR.IsEnabled = true;
                ChkBoxMR.IsEnabled = true;
            }
            else
            {
                this.lblAsRasL.Content = "Same as Left wall";
                this.CheckBoxWallRasLoad.IsEnabled = false;

                ChkBoxLbR.IsEnabled = false;
                ChkBoxAR.IsEnabled = false;
                ChkBoxMR.IsEnabled = false;

                ChkBoxLbR.IsChecked = false;
                ChkBoxAR.IsChecked = false;
                ChkBoxMR.IsChecked = false;
                UnitsControlWallRH.Value = UnitsControlWallLH.Value;
                UnitsControlWallRW.Value = UnitsControlWallLW.Value;
                ComboBoxWallRM.SelectedIndex = ComboBoxWallLM.SelectedIndex;
                CheckBoxWallRasLoad.IsChecked = CheckBoxWallLasLoad.IsChecked;
            }

            // Left wall is index 0, right wall is index 1. MaterialKey comes from the selected
            // template's Key, or 0 when the leading null entry or nothing is selected.
            if (!this.IsLoaded) { return; }
            int index = 0;
            this._definition.MasonryBridgeWalls[index].Height = UnitsControlWallLH.Value;
            this._definition.MasonryBridgeWalls[index].Width = UnitsControlWallLW.Value;
            this._definition.MasonryBridgeWalls[index].AsLoad = CheckBoxWallLasLoad.IsChecked.Value;
            if ((ComboBoxItem)ComboBoxWallLM.SelectedItem != null && ((ComboBoxItem)ComboBoxWallLM.SelectedItem).Tag != null)
            {
                this._definition.MasonryBridgeWalls[index].MaterialKey = ((TemplateBase)((ComboBoxItem)ComboBoxWallLM.SelectedItem).Tag).Key;
            }
            else
            {
                this._definition.MasonryBridgeWalls[index].MaterialKey = 0;
            }

            index = 1;
            this._definition.MasonryBridgeWalls[index].Height = UnitsControlWallRH.Value;
            this._definition.MasonryBridgeWalls[index].Width = UnitsControlWallRW.Value;
            this._definition.MasonryBridgeWalls[index].AsLoad = CheckBoxWallRasLoad.IsChecked.Value;
            if ((ComboBoxItem)ComboBoxWallRM.SelectedItem != null && ((ComboBoxItem)ComboBoxWallRM.SelectedItem).Tag != null)
            {
                this._definition.MasonryBridgeWalls[index].MaterialKey = ((TemplateBase)((ComboBoxItem)ComboBoxWallRM.SelectedItem).Tag).Key;
            }
            else
            {
                this._definition.MasonryBridgeWalls[index].MaterialKey = 0;
            }

            this._definition.AsLeftWall = CheckBoxRasL.IsChecked.Value;
        }

        internal void updateMaxMinParameters()
        {
            // Saves and restores the previous flag instead of clearing it, so a call made inside a
            // suspended section leaves events suspended.
            bool wasSuspended = suspendEvents;
            suspendEvents = true;
            // The lowest Z level is the wizard's minimum plus the ballast thickness; for example
            // 300 plus ballast 80 gives 380. MinValue uses this base-unit value, while the tooltip
            // converts it into the control's current unit set for display.
            float minZlev = ModelLibrary.Model.wizardBridge.minParameterZlevel() + this._definition.ThicknessBallast;
            UnitsControlZlevel.MinValue = minZlev;

            UnitSet u = UnitsManagement.GetUnitSetByUnitSetEnum(UnitsControlZlevel.UnitSetCurrent);
            UnitsControlZlevel.ToolTip = "Zlevel > " + u.ConvertFromBase(minZlev, DimensionalFigureEnum.Length).ToString();

            suspendEvents = wasSuspended;
        }

        /// <summary>
        /// Each checkbox unlocks its input; when one is cleared, the matching value is reset to its
        /// default and written into the definition: slope 0, Nl and Nt 200, ballast 80, wall widths
        /// from GetDefaultWidthTimpano, wall heights 0, and material index 0. Every checkbox state
        /// is copied into the definition.
        /// </summary>
        private void UpdateChkBox()
        {
            this.UnitsControlSlope.IsReadOnly = !this.ChkBoxPendenza.IsChecked.Value;
            this.UnitsControlNl.IsReadOnly = !this.ChkBoxMeshL.IsChecked.Value;
            this.UnitsControlNt.IsReadOnly = !this.ChkBoxMeshT.IsChecked.Value;
            this.UnitsControlThicknessBallast.IsReadOnly = !this.ChkBoxTickBallast.IsChecked.Value;
            this.UnitsControlWallLW.IsReadOnly = !this.ChkBoxLbL.IsChecked.Value;
            this.UnitsControlWallLH.IsReadOnly = !this.ChkBoxAL.IsChecked.Value;
            this.ComboBoxWallLM.IsEnabled = this.ChkBoxML.IsChecked.Value;
            this.UnitsControlWallRW.IsReadOnly = !this.ChkBoxLbR.IsChecked.Value;
            this.UnitsControlWallRH.IsReadOnly = !this.ChkBoxAR.IsChecked.Value;
            this.ComboBoxWallRM.IsEnabled = this.ChkBoxMR.IsChecked.Value;

            if (!this.ChkBoxPendenza.IsChecked.Value) { this.UnitsControlSlope.Value = 0f; this._definition.Slope = this.UnitsControlSlope.Value; }
            this._definition.IsChkBoxPendenza = this.ChkBoxPendenza.IsChecked.Value;

            // CHKBOX MESH L
            if (!this.ChkBoxMeshL.IsChecked.Value) { this.UnitsControlNl.Value = 200f; this._definition.Nl = this.UnitsControlNl.Value; }
            this._definition.IsChkBoxMeshL = this.ChkBoxMeshL.IsChecked.Value;

            //  CHKBOX MESH T
            if (!this.ChkBoxMeshT.IsChecked.Value) { this.UnitsControlNt.Value = 200f; this._definition.Nt = this.UnitsControlNt.Value; }
            this._definition.IsChkBoxMeshT = this.ChkBoxMeshT.IsChecked.Value;

            //  CHKBOX Ballast
            if (!this.ChkBoxTickBallast.IsChecked.Value) { this.UnitsControlThicknessBallast.Value = 80f; this._definition.ThicknessBallast = this.UnitsControlThicknessBallast.Value; }
            this._definition.IsChkBoxThickBallast = this.ChkBoxTickBallast.IsChecked.Value;
            // The fill thickness has no checkbox and is set to 80 on every call.
            this.UnitsControlRiempimento.Value = 80f; this._definition.ThicknessRiempimento = this.UnitsControlRiempimento.Value;


            // LEFT WALL
            if (!this.ChkBoxLbL.IsChecked.Value) { this.UnitsControlWallLW.Value = _definition.GetDefaultWidthTimpano(); this._definition.MasonryBridgeWalls[0].Width = this.UnitsControlWallLW.Value; }
            this._definition.IsChkBoxLbL = this.ChkBoxLbL.IsChecked.Value;

            if (!this.ChkBoxAL.IsChecked.Value) { this.UnitsControlWallLH.Value = 0; this._definition.MasonryBridgeWalls[0].Height = this.UnitsControlWallLH.Value; }
            this._definition.IsChkBoxAL = this.ChkBoxAL.IsChecked.Value;

            if (!this.ChkBoxML.IsChecked.Value) {
                this.ComboBoxWallLM.SelectedIndex = 0;
                // SelectedIndex is 0 here, so MaterialKey becomes 0, the same key stored for the
                // leading null entry.
                this._definition.MasonryBridgeWalls[0].MaterialKey = this.ComboBoxWallLM.SelectedIndex; 
            }
            this._definition.IsChkBoxML = this.ChkBoxML.IsChecked.Value;
            this._definition.IsCheckBoxWallLasLoad = this.CheckBoxWallLasLoad.IsChecked.Value;
            this._definition.IsCheckBoxWallRasLoad = this.CheckBoxWallRasLoad.IsChecked.Value;



            // RIGHT WALL
            if (!this.ChkBoxLbR.IsChecked.Value) { this.UnitsControlWallRW.Value = _definition.GetDefaultWidthTimpano(); this._definition.MasonryBridgeWalls[1].Width = this.UnitsControlWallRW.Value; }
            this._definition.IsChkBoxLbR = this.ChkBoxLbR.IsChecked.Value;

            if (!this.ChkBoxAR.IsChecked.Value) { this.UnitsControlWallRH.Value = 0; this._definition.MasonryBridgeWalls[1].Height = this.UnitsControlWallRH.Value; }
            this._definition.IsChkBoxAR = this.ChkBoxAR.IsChecked.Value;

            if (!this.ChkBoxMR.IsChecked.Value)
            {
                this.ComboBoxWallRM.SelectedIndex = 0;
                this._definition.MasonryBridgeWalls[1].MaterialKey = this.ComboBoxWallRM.SelectedIndex; 
            }
            this._definition.IsChkBoxMR = this.ChkBoxMR.IsChecked.Value;

            UpdatePreviewChangedEvent(false);
        }

        private void ChkBoxPendenza_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
        }

        private void ChkBoxMesh_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
        }

        private void ChkBoxHtot_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
        }

        /// <summary>
        /// UpdateChkBox runs before the mirror, so a right wall set to match the left ends with the
        /// left wall's values rather than the defaults UpdateChkBox may have written.
        /// </summary>
        private void ChkBoxLbL_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
            SetParametersLikeLeftWall();
        }

        private void ChkBoxAL_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
            SetParametersLikeLeftWall();
        }

        private void ChkBoxML_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
            SetParametersLikeLeftWall();
        }

        private void ChkBoxLbR_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
            SetParametersLikeLeftWall();
        }

        private void ChkBoxAR_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
            SetParametersLikeLeftWall();
        }

        private void ChkBoxMR_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
            SetParametersLikeLeftWall();
        }

        /// <summary>
        /// Stores the ballast first, because the Z level minimum adds it; UpdateChkBox then puts it
        /// back to 80 if its box is cleared.
        /// </summary>
        private void UnitsControlThicknessBallast_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            this._definition.ThicknessBallast = this.UnitsControlThicknessBallast.Value;
            updateMaxMinParameters();
            UpdateChkBox();
        }

        private void ChkBoxThickBallast_Checked(object sender, RoutedEventArgs e)
        {
            UpdateChkBox();
        }

        private void UnitsControlZlevel_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            this._definition.Zlevel = this.UnitsControlZlevel.Value;
            UpdateChkBox();
        }

        /// <summary>
        /// Compares the new spinner value with the stored count and adds or removes one binary per
        /// change. Example: count 3, spinner 4 leads to one AddBinary; spinner 2 leads to one
        /// RemoveBinary. A value that is not greater, including equal, takes the remove branch.
        /// </summary>
        private void DecimalUpDownStep_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (suspendEvents) { return; }
            if (this.DecimalUpDownStep.Value > this._definition.NumberBinaries)
            {
                this._definition.AddBinary();
            }
            else
            {
                this._definition.RemoveBinary();
            }
           
            UpdatePreviewChangedEvent(false);
        }

        private void UnitsControlRiempimento_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {

        }
    }
}
