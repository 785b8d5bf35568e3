/*
 * Hosts a five-step WPF wizard that collects a bridge's geometry, masonry materials, load time
 * histories, analysis schemas and schema combinations, and keeps two live previews beside the
 * geometry step. The constructor builds a Model, takes its template collection and hands that same
 * collection to every step control, so all steps edit one shared set of templates. Steps change
 * through setPhase, which lets any step through only while geometry and schema checks pass, with
 * step 1 always reachable. Each step handler swaps the one visible control into row 1 of mainGrid
 * and resizes the preview rows. The GoToBridgeCreationChanged event tells the host whether the
 * last step has been reached, and Next, Back and IsValid are the entry points the host drives.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ModelLibrary;
using UtilityLibrary;
using IDEcontrols.Template;
using IDEcontrolsLibrary;
using WindowsHistra.Wizard.Bridge.Geometry_Definition;
using IDEcontrols.Template.Load;
using UtilityLibrary.Tipi;
using ModelManagement;
using Objects.Template;
using EventLoggerAndDebug;

namespace WindowsHistra.Wizard
{
    /// <summary>
    /// Interaction logic for WizardBridge.xaml
    /// </summary>
    public partial class WizardBridge : UserControl
    {
        /// <summary>
        /// Built in init with the wizard type, then initialised against the roaming session path;
        /// its Collections.Templates is the shared template list used by every step.
        /// </summary>
        private Model _model;
        /// <summary>
        /// Step 1 control; its events drive both previews, and its own Next and Back decide when
        /// the wizard leaves step 1.
        /// </summary>
        private UserControlBridgeGeometryDefinition _geometryDefinition;
        /// <summary>
        /// Steps 2, 3 and 4 each use a UserControlEditTemplate over the same model and templates,
        /// differing only in the PurposeTypeEnum they are built with.
        /// </summary>
        private UserControlEditTemplate _loadDefinition;
        private UserControlEditTemplate _schemaDefinition;
        private UserControlEditTemplate _materialDefinition;
        /// <summary>
        /// Step 5 control; SetDefault is called on it at startup, before validation in IsValid and
        /// before it is shown.
        /// </summary>
        private SchemaCombinationAssignmentUserControl _schemaCombinationDefinition;
        /// <summary>
        /// Plan preview, placed in GridPreview2; clicking an element in it jumps back to step 1 and
        /// selects the matching geometry tab.
        /// </summary>
        private BridgeGraphicView _previewBridgeView;
        /// <summary>
        /// Cross-section preview, placed in GridPreview1; clicking an element in it selects the
        /// matching cross section in step 1.
        /// </summary>
        private SectionBridgeGraphicView _previewSectionView;

        /// <summary>
        /// Current step, 1 to 5 once init has run; it stays 0 until setPhase(1) in init stores 1,
        /// and is changed only by setPhase when the switch is accepted.
        /// </summary>
        private int phase;
        /// <summary>
        /// Border brush the step buttons have in XAML, restored on every button that is not the
        /// current step.
        /// </summary>
        private Brush defaultBorderColor;

        #region variabili input dell costruttore
        /// <summary>
        /// Same SortedList instance as the model's Collections.Templates, so edits made through the
        /// step controls land in the model's collection.
        /// </summary>
        private SortedList<int, TemplateBase> _templates;
        #endregion
        #region eventi e delegati
        /// <summary>
        /// Payload of GoToBridgeCreationChanged: NuovoValore is true when the wizard has reached
        /// step 5 and false after any other step change.
        /// </summary>
        public class GoToBridgeCreationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;
            public GoToBridgeCreationChangedEventArgs(bool val)
            {
                NuovoValore = val;
            }
        }
        public delegate void GoToBridgeCreationChangedEventHandler(object sender, GoToBridgeCreationChangedEventArgs e);
        /// <summary>
        /// Raised with true from ButtonPhase5_Click and from Next in step 5; every other step
        /// change and every Back raises false.
        /// </summary>
        public event GoToBridgeCreationChangedEventHandler GoToBridgeCreationChanged;
        /// <summary>
        /// 
        /// </summary>
        /// <param name="val"></param>
        protected virtual void GoToBridgeCreationChangedEvent(bool val)
        {
            // With no subscriber the event is skipped, so the wizard also works when no host
            // listens.
            if (GoToBridgeCreationChanged != null)
                GoToBridgeCreationChanged(this, new GoToBridgeCreationChangedEventArgs(val));
        }
        #endregion
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Wizard">wizard type to use</param>
        public WizardBridge(WizardEnum Wizard)
        {
            InitializeComponent();
            // InitializeComponent must run first, because init reads ButtonPhase1, mainGrid and
            // the preview grids created from the XAML.
            init(Wizard);
        }

        private void init(WizardEnum Wizard)
        {

            // Previews are created and hooked up before the model exists; they only render once
            // the geometry control starts raising update events.
            this._previewBridgeView = new BridgeGraphicView();
            this._previewBridgeView.SelectedElementEvent += new BridgeGraphicView.SelectedElementEventHandler(_previewBridgeView_SelectedElementEvent);
            this._previewSectionView = new SectionBridgeGraphicView();
            this._previewSectionView.SelectedElementEvent += new SectionBridgeGraphicView.SelectedElementEventHandler(_previewSectionView_SelectedElementEvent);
            GridPreview1.Children.Add(this._previewSectionView);
            GridPreview2.Children.Add(this._previewBridgeView);

            // The second argument is false; what it selects is defined by Model, not here.
            this._model = new ModelLibrary.Model(Wizard, false);

            ModelOperations.Init(_model, DefaultValues.pathSessionRoaming, "", true, false);

            // The field is assigned before the step controls are built, so each receives the
            // model's collection rather than null.
            this._templates = this._model.Collections.Templates;
            // Hands the shared templates and wizard type to the static bridge wizard state on
            // Model, so it sees the same collection as the step controls.
            ModelLibrary.Model.wizardBridge.Init(this._templates, Wizard);

            // _templates is passed by ref, so the callee may also reassign this field, not only
            // edit the list.
            this._geometryDefinition = new UserControlBridgeGeometryDefinition(ref this._templates, this._model.Wizard);
            this._geometryDefinition.UpdatePreviewChanged += new UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdatePreviewChanged);
            this._geometryDefinition.SelectedTabItemPreviewChanged += new UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventHandler(UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged);
            this._geometryDefinition.SelectedSectionPreviewChanged += new UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventHandler(_geometryDefinition_SelectedSectionPreviewChanged);
            this._geometryDefinition.SelectedCrossSectionEvent += new UserControlBridgeGeometryDefinition.SelectedCrossSectionEventHandler(_geometryDefinition_SelectedCrossSectionEvent);
            this._geometryDefinition.UpdateBridgeElementQuotePreviewChanged += new UserControlBridgeGeometryDefinition.UpdateBridgeElementQuotePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdateBridgeElementQuotePreview);
            this._geometryDefinition.UpdateSpanQuotePreviewChanged += new UserControlBridgeGeometryDefinition.UpdateSpanQuotePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdateSpanQuotePreview);
            // Removing first keeps the control from having two parents if it were already in
            // mainGrid; adding an element that already has a parent throws in WPF.
            this.mainGrid.Children.Remove(this._geometryDefinition);
            System.Windows.Controls.Grid.SetRow(this._geometryDefinition, 1);
            System.Windows.Controls.Grid.SetColumn(this._geometryDefinition, 0);
            this.mainGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            this.mainGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
            this.mainGrid.Children.Add(this._geometryDefinition);

            // The last argument is false for all three template editors; its meaning lives in
            // UserControlEditTemplate.
            this._materialDefinition = new UserControlEditTemplate(ref this._model, ref this._templates, PurposeTypeEnum.MaterialMasonry, false);
            this._loadDefinition = new UserControlEditTemplate(ref this._model, ref this._templates, PurposeTypeEnum.LoadTimeHistory, false);
            this._schemaDefinition = new UserControlEditTemplate(ref this._model, ref this._templates, PurposeTypeEnum.SchemaAnalysis, false);
            this._schemaCombinationDefinition = new SchemaCombinationAssignmentUserControl(ref this._templates);
            // Defaults are set at startup so step 5 has content even if IsValid is called before
            // the user visits it.
            this._schemaCombinationDefinition.SetDefault();
            // Must be read before setPhase(1) paints ButtonPhase1 white, or the stored default
            // would be white and no button could be reset to its XAML look.
            this.defaultBorderColor = ButtonPhase1.BorderBrush;
            // Step 1 is always accepted by setPhase, so the wizard starts on the geometry step
            // whatever the initial validity; checkIsValid still runs and colours ButtonPhase1.
            this.setPhase(1);
        }


        void _geometryDefinition_SelectedCrossSectionEvent(object sender, UserControlBridgeGeometryDefinition.SelectedCrossSectionEventArgs e)
        {
            // Keeps the cross-section preview selection in step with the cross section chosen in
            // the geometry control.
            this._previewSectionView.setSelectedIndex(e.SelectedItem);
        }

        void _previewSectionView_SelectedElementEvent(object sender, SectionBridgeGraphicView.SelectedElementEventArgs e)
        {

            // Forces the geometry control onto its first tab before selecting the cross section,
            // so the selection shows; the wizard step itself is not changed here.
            this._geometryDefinition.TabControl1.SelectedIndex = 0;
            this._geometryDefinition.SetActualCrossSectionSelectedIndex(e.SelectedItem);

        }

        private void _previewBridgeView_SelectedElementEvent(object sender, BridgeGraphicView.SelectedElementEventArgs e)
        {
            // Clicking the plan preview while another step is shown first returns to step 1; that
            // switch cannot be refused because setPhase always accepts step 1. The null event args
            // are never read by the handler.
            if (this.getPhase() != 1)
                this.ButtonPhase1_Click(sender, null);
            // e.SelectedItem is used directly as the tab index, so preview element indices and
            // geometry tab order must match.
            this._geometryDefinition.TabControl1.SelectedIndex = e.SelectedItem;
        }

        void _geometryDefinition_SelectedSectionPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventArgs e)
        {
            // Highlights in the plan preview the section currently picked in the geometry control.
            this._previewBridgeView.SelectedSection = e.SelectedSection;
        }

        public int getPhase()
        {
            return this.phase;
        }

        private bool setPhase(int p)
        {
            // Validity is checked on every phase change, but step 1 is exempt so the user can
            // always go back to the geometry and correct it. The return value tells whether the
            // phase changed.
            bool isValid = this.checkIsValid();
            if (isValid || p == 1)
            {
                switch (p)
                {
                    case 1:
                        ButtonPhase1.BorderBrush = Brushes.White;
                        ButtonPhase2.BorderBrush = this.defaultBorderColor;
                        ButtonPhase3.BorderBrush = this.defaultBorderColor;
                        ButtonPhase4.BorderBrush = this.defaultBorderColor;
                        ButtonPhase5.BorderBrush = this.defaultBorderColor;
                        break;
                    case 2:
                        ButtonPhase1.BorderBrush = this.defaultBorderColor;
                        ButtonPhase2.BorderBrush = Brushes.White;
                        ButtonPhase3.BorderBrush = this.defaultBorderColor;
                        ButtonPhase4.BorderBrush = this.defaultBorderColor;
                        ButtonPhase5.BorderBrush = this.defaultBorderColor;
                        break;
                    case 3:
                        ButtonPhase1.BorderBrush = this.defaultBorderColor;
                        ButtonPhase2.BorderBrush = this.defaultBorderColor;
                        ButtonPhase3.BorderBrush = Brushes.White;
                        ButtonPhase4.BorderBrush = this.defaultBorderColor;
                        ButtonPhase5.BorderBrush = this.defaultBorderColor;
                        break;
                    case 4:
                        ButtonPhase1.BorderBrush = this.defaultBorderColor;
                        ButtonPhase2.BorderBrush = this.defaultBorderColor;
                        ButtonPhase3.BorderBrush = this.defaultBorderColor;
                        ButtonPhase4.BorderBrush = Brushes.White;
                        ButtonPhase5.BorderBrush = this.defaultBorderColor;
                        break;
                    case 5:
                        ButtonPhase1.BorderBrush = this.defaultBorderColor;
                        ButtonPhase2.BorderBrush = this.defaultBorderColor;
                        ButtonPhase3.BorderBrush = this.defaultBorderColor;
                        ButtonPhase4.BorderBrush = this.defaultBorderColor;
                        ButtonPhase5.BorderBrush = Brushes.White;
                        break;
                    default:
                        ButtonPhase1.BorderBrush = this.defaultBorderColor;
                        ButtonPhase2.BorderBrush = this.defaultBorderColor;
                        ButtonPhase3.BorderBrush = this.defaultBorderColor;
                        ButtonPhase4.BorderBrush = this.defaultBorderColor;
                        ButtonPhase5.BorderBrush = this.defaultBorderColor;
                        break;
                }
                this.phase = p;
            }
            else
            {
                MessageBoxWindow.Show("Cannot execute operation: you have to revise parameters in red error status.",
                    Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
            // Same condition as the if above: true when the phase was stored, false when the
            // warning was shown and phase kept its old value.
            return isValid || p == 1;
        }


        internal bool IsValid(out string message)
        {
            // Runs the same geometry and schema checks as setPhase, so the step 1 button colour is
            // refreshed here too.
            bool isValid = this.checkIsValid();
            // The message is always returned empty; callers learn only the boolean.
            message = "";
            // Steps 4 and 5 may never have been visited; below step 4 the schema templates are
            // filled with defaults, the flag being true for every wizard type except SectionCut.
            if (this.getPhase() < 4)
            {
                EditTemplateUtility utl = new EditTemplateUtility();
                utl.SetDefaultSchemaTemplate(ref _templates, this._model.Wizard != UtilityLibrary.Tipi.WizardEnum.SectionCut);
            }
            // Below step 5 the combination assignments are reset to defaults, so they match the
            // schema templates just set.
            if (this.getPhase() < 5)
            {
                this._schemaCombinationDefinition.SetDefault();
            }
            if (isValid)
            {
                EditTemplateUtility utl = new EditTemplateUtility();
                // Templates are written to the model's session directory only when valid;
                // PurposeTypeEnum.None is passed as the purpose filter to SaveTemplates.
                utl.SaveTemplates(this._model.PathSessionDir, this._templates, UtilityLibrary.Tipi.PurposeTypeEnum.None);
            }
            return isValid;
        }

        public bool checkIsValid()
        {
            string message;
            // Geometry validity decides the colour of the step 1 button below, white when valid
            // and red when not.
            bool valido = true &&
            this._geometryDefinition.IsValid(out message);
            if (valido)
            {
                ButtonPhase1.Foreground = Brushes.White;
            }
            else
            {
                ButtonPhase1.Foreground = Brushes.Red;
            }
            // The && short-circuit means the schema control is not asked when geometry already
            // failed; schema failures change no button colour here.
            valido = valido && this._schemaDefinition.IsValid();
            return valido;
        }

        private void ButtonPhase1_Click(object sender, RoutedEventArgs e)
        {
            // The geometry control is re-initialised on each entry to step 1, after setPhase has
            // accepted it.
            if (this.setPhase(1))
            {
                this._geometryDefinition.Init();
                RemoveAllUserControlFromGrid();
                System.Windows.Controls.Grid.SetRow(this._geometryDefinition, 1);
                System.Windows.Controls.Grid.SetColumn(this._geometryDefinition, 0);
                this.mainGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this.mainGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
                this.mainGrid.Children.Add(this._geometryDefinition);
                // Step 1 shows the previews with the 0.7 to 0.3 split and the 25-pixel row between
                // them.
                HideGridSplitterAndPreviews(false);
                GoToBridgeCreationChangedEvent(false);
            }

        }

        private void ButtonPhase2_Click(object sender, RoutedEventArgs e)
        {
            // A refused switch leaves the current control on screen and raises no event.
            if (this.setPhase(2))
            {
                RemoveAllUserControlFromGrid();

                this._materialDefinition.Init();

                System.Windows.Controls.Grid.SetRow(this._materialDefinition, 1);
                System.Windows.Controls.Grid.SetColumn(this._materialDefinition, 0);
                this.mainGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this.mainGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
                this.mainGrid.Children.Add(this._materialDefinition);
                // Step 2 is the only step that collapses the preview rows, giving the material
                // editor the full height.
                HideGridSplitterAndPreviews(true);

                GoToBridgeCreationChangedEvent(false);
            }
        }

        private void ButtonPhase3_Click(object sender, RoutedEventArgs e)
        {
            if (this.setPhase(3))
            {

                RemoveAllUserControlFromGrid();
                this._loadDefinition.Init();
                System.Windows.Controls.Grid.SetRow(this._loadDefinition, 1);
                System.Windows.Controls.Grid.SetColumn(this._loadDefinition, 0);
                this.mainGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this.mainGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
                this.mainGrid.Children.Add(this._loadDefinition);
                HideGridSplitterAndPreviews(false);

                GoToBridgeCreationChangedEvent(false);

            }
        }

        private void ButtonPhase4_Click(object sender, RoutedEventArgs e)
        {
            // Schema defaults are filled before setPhase, so the schema check inside setPhase
            // already sees them when coming from steps 1 to 3; from step 4 or 5 the user's schema
            // is kept.
            if (this.getPhase() < 4)
            {
                EditTemplateUtility utl = new EditTemplateUtility();
                utl.SetDefaultSchemaTemplate(ref _templates, this._model.Wizard != UtilityLibrary.Tipi.WizardEnum.SectionCut);
            }

            if (this.setPhase(4))
            {
                RemoveAllUserControlFromGrid();
                this._schemaDefinition.Init();
                System.Windows.Controls.Grid.SetRow(this._schemaDefinition, 1);
                System.Windows.Controls.Grid.SetColumn(this._schemaDefinition, 0);
                this.mainGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this.mainGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
                this.mainGrid.Children.Add(this._schemaDefinition);
                HideGridSplitterAndPreviews(false);

                GoToBridgeCreationChangedEvent(false);
            }
        }


        private void ButtonPhase5_Click(object sender, RoutedEventArgs e)
        {
            // The combination control is shown only when setPhase accepts the switch. SetDefault
            // runs before Init so the combination control is built from the templates as they are
            // now. The true raised at the end signals that the bridge can be created.
            if (!this.setPhase(5))
                return;
            RemoveAllUserControlFromGrid();
            this._schemaCombinationDefinition.SetDefault();
            this._schemaCombinationDefinition.Init();
            System.Windows.Controls.Grid.SetRow(this._schemaCombinationDefinition, 1);
            System.Windows.Controls.Grid.SetColumn(this._schemaCombinationDefinition, 0);
            this.mainGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            this.mainGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.mainGrid.Margin = new Thickness(0, 0, 0, 0);
            this.mainGrid.Children.Add(this._schemaCombinationDefinition);
            HideGridSplitterAndPreviews(false);

            GoToBridgeCreationChangedEvent(true);

        }

        /// <summary>
        /// Clears row 1 before a step adds its control; each control appears in mainGrid at most
        /// once because every step handler calls this before adding.
        /// </summary>
        private void RemoveAllUserControlFromGrid()
        {
            this.mainGrid.Children.Remove(this._materialDefinition);
            this.mainGrid.Children.Remove(this._geometryDefinition);
            this.mainGrid.Children.Remove(this._loadDefinition);
            this.mainGrid.Children.Remove(this._schemaCombinationDefinition);
            this.mainGrid.Children.Remove(this._schemaDefinition);
        }


        /// <summary>
        /// Moves one step forward and returns true only when called in step 5, which also raises
        /// GoToBridgeCreationChanged(true). In step 1 the geometry control's own Next must return
        /// true before step 2 is tried; in steps 2 to 4 the click handler goes through setPhase, so
        /// invalid input keeps the current step. Any phase outside 1 to 5 does nothing and returns
        /// false.
        /// </summary>
        internal bool Next()
        {
            bool done = false;
            switch (this.phase)
            {
                case 1:
                    if (_geometryDefinition.Next())
                        ButtonPhase2_Click(null, null);
                    break;
                case 2:
                    ButtonPhase3_Click(null, null);
                    break;
                case 3:
                    ButtonPhase4_Click(null, null);
                    break;
                case 4:
                    ButtonPhase5_Click(null, null);
                    break;
                case 5:
                    done = true;
                    GoToBridgeCreationChangedEvent(true);
                    break;
            }
            return done;
        }

        /// <summary>
        /// Moves one step back and returns true only when in step 1 and the geometry control's own
        /// Back returns true. Each case raises GoToBridgeCreationChanged(false).
        /// </summary>
        internal bool Back()
        {
            bool isFirstPase = false;
            switch (this.phase)
            {                
                case 1:
                    if (_geometryDefinition.Back())
                        isFirstPase = true;
                    GoToBridgeCreationChangedEvent(false);
                    break;
                case 2:
                    // Going from step 2 to 1 is never refused; going back from steps 3 to 5 goes
                    // through setPhase and can be refused by the validity check like a forward
                    // move.
                    ButtonPhase1_Click(null, null);
                    GoToBridgeCreationChangedEvent(false);
                    break;
                case 3:
                    ButtonPhase2_Click(null, null);
                    GoToBridgeCreationChangedEvent(false);
                    break;
                case 4:
                    ButtonPhase3_Click(null, null);
                    GoToBridgeCreationChangedEvent(false);
                    break;
                case 5:
                    ButtonPhase4_Click(null, null);
                    GoToBridgeCreationChangedEvent(false);
                    break;
            }
            return isFirstPase;
        }

        /// <summary>
        /// Row 1 holds the step control, row 2 is sized in pixels and row 3 takes the remaining
        /// star share. With hide true row 1 takes all star space; otherwise, for a 725-pixel-high
        /// grid, row 2 takes 25 pixels and the 700 left split 0.7 to 0.3, giving 490 and 210.
        /// </summary>
        private void HideGridSplitterAndPreviews(bool hide)
        {
            if (hide)
            {
                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                mainGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);
                mainGrid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
            }
            else
            {
                mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
                mainGrid.RowDefinitions[2].Height = new GridLength(25, GridUnitType.Pixel);
                mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
            }
        }


        /// <summary>
        /// Picks which preview to redraw: section-cut and section-selection updates redraw the
        /// cross-section view, plan and bridge-selection updates redraw the plan view, and any
        /// other value redraws nothing. InvalidateVisual makes WPF run the view's render pass
        /// again.
        /// </summary>
        private void changePreview(UtilityLibrary.Tipi.updatePreviewEnum i)
        {
            if (i == updatePreviewEnum.SectionCutPreview)
                this._previewSectionView.InvalidateVisual();
            else if (i == updatePreviewEnum.BridgePlanPreview)
                this._previewBridgeView.InvalidateVisual();
            else if (i == updatePreviewEnum.SectionSelectedPreview)
                this._previewSectionView.InvalidateVisual();
            else if (i == updatePreviewEnum.BridgeSelectedPreview)
                this._previewBridgeView.InvalidateVisual();

        }

        void UserControlBridgeGeometryDefinition_UpdatePreviewChanged(object sender, UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventArgs e)
        {
            changePreview(e.NuovoValore);
        }

        void UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventArgs e)
        {
            this._previewBridgeView.setSelectedIndex(e.NuovoValore);
        }


        void UserControlBridgeGeometryDefinition_UpdateBridgeElementQuotePreview(object sender, UserControlBridgeGeometryDefinition.UpdateBridgeElementQuotePreviewChangedEventArgs e)
        {
            // Element quotes and span quotes are mutually exclusive: setting one resets the other
            // to None before the redraw, so the plan preview shows one kind of quote at a time.
            this._previewBridgeView.spanQuote = UtilityLibrary.Tipi.BridgeSpanQuote.None;
            this._previewBridgeView.bridgeElementQuote = e.NuovoValore;
            this._previewBridgeView.InvalidateVisual();
        }

        void UserControlBridgeGeometryDefinition_UpdateSpanQuotePreview(object sender, UserControlBridgeGeometryDefinition.UpdateSpanQuotePreviewChangedEventArgs e)
        {
            this._previewBridgeView.bridgeElementQuote = BridgeElementQuote.None;
            this._previewBridgeView.spanQuote = e.NuovoValore;
            this._previewBridgeView.InvalidateVisual();
        }


        #region gestione bottoni Splitter
        /// <summary>
        /// Toggles by testing whether row 1 is exactly 1 star. From the 0.7 to 0.3 split, row 1
        /// becomes 0 and row 3 becomes 1; when row 1 is already 1, for example after ButtonDown,
        /// the 0.7 to 0.3 split is restored.
        /// </summary>
        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            if (mainGrid.RowDefinitions[1].Height.Value == 1)
            {
                mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
                mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
            }
            else
            {
                mainGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Star);
                mainGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Same toggle mirrored on row 3: from the 0.7 to 0.3 split, row 3 becomes 0 and row 1
        /// becomes 1; when row 3 is already 1 the 0.7 to 0.3 split comes back.
        /// </summary>
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            if (mainGrid.RowDefinitions[3].Height.Value == 1)
            {
                mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
            }
            else
            {
                mainGrid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            }
        }

        private void GridSplitter1_MouseEnter(object sender, MouseEventArgs e)
        {
            // OverrideCursor applies across the whole application until reset, which
            // GridSplitter1_MouseLeave does by setting the arrow cursor.
            Mouse.OverrideCursor = Cursors.ScrollNS;
        }

        private void GridSplitter2_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.ScrollWE;
        }

        private void GridSplitter1_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        #endregion
    }
}
