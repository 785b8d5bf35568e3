/*
 * Hosts a five-step wizard for a bridge: geometry, materials, loads, schema and schema
 * combinations. Each step is a separate editor panel swapped into row 1 of mainGrid. All editors
 * receive the same template list by reference, taken from a Model built at startup, so edits in
 * one step are seen by the others, and IsValid is where this class saves them to the session
 * folder. The host drives navigation through Next and Back, while the phase buttons go through
 * setPhase, which refuses any step but geometry unless every validation passes. Two preview views
 * stay in sync with the geometry editor through paired events, and GoToBridgeCreationChanged tells
 * the host whether the last step is in play.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Tipi = UtilityLibrary.Tipi;

using Custom = UtilityLibrary.Software;
using System.Collections;
using Objects;
using Objects.Template;
using ModelLibrary;
using ModelManagement;
using QuantityType = UtilityLibrary.Tipi.QuantityType;
using PurposeTypeEnum = UtilityLibrary.Tipi.PurposeTypeEnum;
using UtilityLibrary;
using IDEcontrolsLibrary;
using IDEcontrols;
using IDEcontrols.Template;
using IDEcontrols.Template.Load;
using EventLoggerAndDebug;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Interaction logic for WizardBridge.xaml
    /// </summary>
    public partial class WizardBridge : UserControl
    {
        /// <summary>
        /// Wizard model created in init. Its template collection is the one every editor works on,
        /// and its PathSessionDir is where IsValid saves.
        /// </summary>
        Model _model;

        // panel edit
        private UserControlBridgeGeometryDefinition _geometryDefinition;
        /// <summary>
        /// Three instances of the same template editor, told apart only by the PurposeTypeEnum
        /// passed in init (Materials, Loads, Schema). Each is built once and re-initialised with
        /// Init every time its step is opened.
        /// </summary>
        private UserControlEditTemplate _loadDefinition;
        private UserControlEditTemplate _schemaDefinition;
        private UserControlEditTemplate _materialDefinition;
        /// <summary>
        /// Editor for step 5. SetDefault is called on it at startup, on entering step 5, and in
        /// IsValid when step 4 was never reached.
        /// </summary>
        private SchemaCombinationAssignmentUserControl _schemaCombinationDefinition;

        /// <summary>
        /// Previews below the splitter: the bridge view sits in GridPreview2 and the section view
        /// in GridPreview1. Both are redrawn by changePreview and are hidden only during the
        /// materials step.
        /// </summary>
        BridgeGraphicView _previewBridgeView;
        SectionBridgeGraphicView _previewSectionView;

        /// <summary>
        /// Current step, from 1 to 5, written only by setPhase when a switch is accepted; Next and
        /// Back branch on it.
        /// </summary>
        int phase; //rappresenta il pannello corrente
        /// <summary>
        /// Border brush of ButtonPhase1, captured before the first setPhase and used to restore the
        /// buttons that are not current while the current one is drawn white.
        /// </summary>
        Brush defaultBorderColor;

        /// <summary>
        /// Same list object as _model.Collections.Templates. The editors get it by ref, so all of
        /// them work on one set of templates.
        /// </summary>
        SortedList<int, TemplateBase> _templates; // copia locale dei template, fino a scrittura

        private bool _setDefaultSchema = true;

        /// <summary>
        /// InitializeComponent has to run first so that mainGrid, the preview grids and the phase
        /// buttons exist before init touches them.
        /// </summary>
        public WizardBridge(UtilityLibrary.Tipi.WizardEnum Wizard)
        {
            InitializeComponent();
            init( Wizard);
        }

        void init( UtilityLibrary.Tipi.WizardEnum Wizard)
        {
            // Previews are wired before the model exists; clicks in them select the matching tab
            // or cross-section in the geometry editor.
            _previewBridgeView = new BridgeGraphicView();
            _previewBridgeView.SelectedElementEvent += new BridgeGraphicView.SelectedElementEventHandler(_previewBridgeView_SelectedElementEvent);
            _previewSectionView = new SectionBridgeGraphicView();
            _previewSectionView.SelectedElementEvent += new SectionBridgeGraphicView.SelectedElementEventHandler(_previewSectionView_SelectedElementEvent);
            GridPreview1.Children.Add(_previewSectionView);
            GridPreview2.Children.Add(_previewBridgeView);

            // Model creation and ModelOperations.Init come before _templates is taken from the
            // model's collections, and the schema Init then seeds that list for the chosen wizard
            // type before any editor is built.
            _model = new Model(Wizard, false);
            ModelOperations.Init(_model, DefaultValues.pathSessionRoaming, "", true, false);
            _templates = _model.Collections.Templates;

            //default template: 1 template per ogni tipochemica di default dello schema
            WizardSchema wizardSchema = Model.wizardBridge;
            wizardSchema.Init(_templates, Wizard);

            // The geometry editor gets the template list by ref plus the wizard type. Its six
            // events drive the previews and the cross-section sync handled below.
            _geometryDefinition = new UserControlBridgeGeometryDefinition(ref _templates, _model.Wizard);
            _geometryDefinition.UpdatePreviewChanged += new UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdatePreviewChanged);
            _geometryDefinition.SelectedTabItemPreviewChanged += new UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventHandler(UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged);
            _geometryDefinition.SelectedSectionPreviewChanged += new UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventHandler(_geometryDefinition_SelectedSectionPreviewChanged);
            _geometryDefinition.SelectedCrossSectionEvent += new UserControlBridgeGeometryDefinition.SelectedCrossSectionEventHandler(_geometryDefinition_SelectedCrossSectionEvent);
            _geometryDefinition.UpdateBridgeElementQuotePreviewChanged += new UserControlBridgeGeometryDefinition.UpdateBridgeElementQuotePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdateBridgeElementQuotePreview);
            _geometryDefinition.UpdateSpanQuotePreviewChanged += new UserControlBridgeGeometryDefinition.UpdateSpanQuotePreviewChangedEventHandler(UserControlBridgeGeometryDefinition_UpdateSpanQuotePreview);

            // Remove before Add keeps the geometry editor from being added to mainGrid a second
            // time. This is the same layout ButtonPhase1_Click applies, so step 1 is on screen
            // from the start.
            mainGrid.Children.Remove(_geometryDefinition);
            Grid.SetRow(_geometryDefinition, 1);
            Grid.SetColumn(_geometryDefinition, 0);
            mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
            mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            mainGrid.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            mainGrid.Children.Add(_geometryDefinition);

            // The three template editors are built from the same model and template list and
            // differ only in purpose.
            _materialDefinition = new UserControlEditTemplate(ref _model, ref _templates, PurposeTypeEnum.Materials, false);
            _loadDefinition = new UserControlEditTemplate(ref _model, ref _templates, PurposeTypeEnum.Loads, false);
            _schemaDefinition = new UserControlEditTemplate(ref _model, ref _templates, PurposeTypeEnum.Schema, false);

            _schemaCombinationDefinition = new SchemaCombinationAssignmentUserControl(ref _templates);
            _schemaCombinationDefinition.SetDefault();

            // Captured before setPhase(1), which uses it for the other four buttons. setPhase(1)
            // is always accepted, so phase starts at 1.
            defaultBorderColor = ButtonPhase1.BorderBrush;
            setPhase(1);
        }

        /// <summary>
        /// Selection in the geometry editor's cross-section list is mirrored in the section
        /// preview; the handler below covers the reverse direction.
        /// </summary>
        void _geometryDefinition_SelectedCrossSectionEvent(object sender, UserControlBridgeGeometryDefinition.SelectedCrossSectionEventArgs e)
        {
            this._previewSectionView.setSelectedIndex(e.SelectedItem);
        }
        /// <summary>
        /// Clicking a cross-section in the section preview selects the same index in the geometry
        /// editor.
        /// </summary>
        void _previewSectionView_SelectedElementEvent(object sender, SectionBridgeGraphicView.SelectedElementEventArgs e)
        {
            this._geometryDefinition.SetActualCrossSectionSelectedIndex(e.SelectedItem);
        }
        /// <summary>
        /// A click on the bridge preview first returns to step 1 when another step is shown, then
        /// opens the geometry tab with the same index as the clicked element. Passing null event
        /// args works because the click handler never reads them.
        /// </summary>
        void _previewBridgeView_SelectedElementEvent(object sender, BridgeGraphicView.SelectedElementEventArgs e)
        {
            if (getPhase() != 1)
                ButtonPhase1_Click(sender, null);
            this._geometryDefinition.TabControl1.SelectedIndex = e.SelectedItem;
        }

        /// <summary>
        /// Tells the bridge preview which section to highlight.
        /// </summary>
        void _geometryDefinition_SelectedSectionPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedSectionPreviewChangedEventArgs e)
        {
            this._previewBridgeView.SelectedSection = e.SelectedSection;
        }
        public int getPhase()
        {
            return this.phase;
        }
        /// <summary>
        /// Example: on step 2 with invalid geometry, setPhase(3) shows the warning, leaves phase at
        /// 2 and the borders unchanged, and returns false, while setPhase(1) still succeeds.
        /// </summary>
        bool setPhase(int p)
        {
            bool b = checkAllContextValidation();
            // Switching is allowed only when every context validates, except that the geometry
            // step is always reachable, so the user can always return to it to fix errors. The
            // phase is recorded only when the switch is accepted, and the return value tells
            // whether the switch happened.
            if (b == true || p == 1)
            {

                switch (p)
                {
                    case 1:
                        ButtonPhase1.BorderBrush = Brushes.White;
                        ButtonPhase2.BorderBrush = defaultBorderColor;
                        ButtonPhase3.BorderBrush = defaultBorderColor;
                        ButtonPhase4.BorderBrush = defaultBorderColor;
                        ButtonPhase5.BorderBrush = defaultBorderColor;
                        break;
                    case 2:
                        ButtonPhase1.BorderBrush = defaultBorderColor;
                        ButtonPhase2.BorderBrush = Brushes.White;
                        ButtonPhase3.BorderBrush = defaultBorderColor;
                        ButtonPhase4.BorderBrush = defaultBorderColor;
                        ButtonPhase5.BorderBrush = defaultBorderColor;
                        break;
                    case 3:
                        ButtonPhase1.BorderBrush = defaultBorderColor;
                        ButtonPhase2.BorderBrush = defaultBorderColor;
                        ButtonPhase3.BorderBrush = Brushes.White;
                        ButtonPhase4.BorderBrush = defaultBorderColor;
                        ButtonPhase5.BorderBrush = defaultBorderColor;
                        break;
                    case 4:
                        ButtonPhase1.BorderBrush = defaultBorderColor;
                        ButtonPhase2.BorderBrush = defaultBorderColor;
                        ButtonPhase3.BorderBrush = defaultBorderColor;
                        ButtonPhase4.BorderBrush = Brushes.White;
                        ButtonPhase5.BorderBrush = defaultBorderColor;
                        break;
                    case 5:
                        ButtonPhase1.BorderBrush = defaultBorderColor;
                        ButtonPhase2.BorderBrush = defaultBorderColor;
                        ButtonPhase3.BorderBrush = defaultBorderColor;
                        ButtonPhase4.BorderBrush = defaultBorderColor;
                        ButtonPhase5.BorderBrush = Brushes.White;
                        break;
                    // Any number outside 1 to 5 clears every highlight, yet it is still stored in
                    // phase when validation passes.
                    default:
                        ButtonPhase1.BorderBrush = defaultBorderColor;
                        ButtonPhase2.BorderBrush = defaultBorderColor;
                        ButtonPhase3.BorderBrush = defaultBorderColor;
                        ButtonPhase4.BorderBrush = defaultBorderColor;
                        ButtonPhase5.BorderBrush = defaultBorderColor;
                        break;
                }
                this.phase = p;
            }
            else
                MessageBoxWindow.Show("Cannot execute operation: you have to revise parameters in red error status.", Custom.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning);

            // Same condition as the branch above, so p == 1 returns true even when validation
            // fails.
            return b || p == 1;
        }
        /// <summary>
        /// Called by the host to finish the wizard. message is always returned empty, and templates
        /// are saved with the AnalysisSolution purpose only when validation passes. isValid is
        /// computed before the default schema and combinations below are applied, so those defaults
        /// take no part in this check.
        /// </summary>
        internal bool IsValid(out String message)
        {
            bool isValid = checkAllContextValidation();
            message = "";
            // Phases below 4 mean the user never reached the schema step, so default schema
            // templates are built here before saving. The flag passed in is false only for the
            // ArchDesign wizard.
            if (getPhase() < 4)
            {
                EditTemplateUtility _editTemplateUtility = new EditTemplateUtility();
                _editTemplateUtility.SetDefaultSchemaTemplate(ref _templates, this._model.Wizard != Tipi.WizardEnum.ArchDesign);
            }
            // Combinations are reset after the schema defaults, the same order ButtonPhase5_Click
            // relies on.
            if (getPhase() < 4)
            {
                this._schemaCombinationDefinition.SetDefault();
            }
            if (isValid)
            {
                EditTemplateUtility _editTemplateUtility = new EditTemplateUtility();
                _editTemplateUtility.SaveTemplates(_model.PathSessionDir, _templates, PurposeTypeEnum.AnalysisSolution);
            }
            return isValid;
        }
        /// <summary>
        /// Controlla la validità di tutti i contesti e restituisce true se sono tutti validi (consuc.)
        /// </summary>
        public bool checkAllContextValidation()
        {
            bool toRet = true;
            String msg;
            //Phase1
            toRet = toRet && _geometryDefinition.IsValid(out msg);
            if (toRet)
                this.ButtonPhase1.Foreground = Brushes.White;
            else
                this.ButtonPhase1.Foreground = Brushes.Red;

            return toRet && _schemaDefinition.IsValid();
        }

        /// <summary>
        /// Every phase click handler follows one pattern. setPhase validates and records the step,
        /// every editor is removed, the new one is placed in row 1, column 0, and the previews are
        /// shown or hidden. Nothing changes on screen when setPhase refuses.
        /// </summary>
        private void ButtonPhase1_Click(object sender, RoutedEventArgs e)
        {
            if (setPhase(1))
            {
                RemoveAllUserControlFromGrid();
                Grid.SetRow(_geometryDefinition, 1);
                Grid.SetColumn(_geometryDefinition, 0);
                mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
                mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                mainGrid.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                mainGrid.Children.Add(_geometryDefinition);

                HideGridSplitterAndPreviews(false);
                this.GoToBridgeCreationChangedEvent(false);
            }
        }

        /// <summary>
        /// The materials step is the only one that hides the previews and splitter, giving its
        /// editor the full height.
        /// </summary>
        private void ButtonPhase2_Click(object sender, RoutedEventArgs e)
        {
            if (setPhase(2))
            {
                RemoveAllUserControlFromGrid();
                _materialDefinition.Init();
                Grid.SetRow(_materialDefinition, 1);
                Grid.SetColumn(_materialDefinition, 0);
                mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
                mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                mainGrid.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                mainGrid.Children.Add(_materialDefinition);

                HideGridSplitterAndPreviews(true);

                this.GoToBridgeCreationChangedEvent(false);
            }
        }

        private void ButtonPhase3_Click(object sender, RoutedEventArgs e)
        {
            if (setPhase(3))
            {
                RemoveAllUserControlFromGrid();
                _loadDefinition.Init();
                Grid.SetRow(_loadDefinition, 1);
                Grid.SetColumn(_loadDefinition, 0);
                mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
                mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                mainGrid.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                mainGrid.Children.Add(_loadDefinition);
                HideGridSplitterAndPreviews(false);

                this.GoToBridgeCreationChangedEvent(false);
            }
        }

        /// <summary>
        /// Default schema templates are added before setPhase runs, so the validation inside
        /// setPhase already runs with them in the shared list. They are added even when the switch
        /// is then refused. Going back to step 4 from step 5 skips them, because phase is already 4
        /// or more.
        /// </summary>
        private void ButtonPhase4_Click(object sender, RoutedEventArgs e)
        {
            if (getPhase() < 4)
            {
                EditTemplateUtility _editTemplateUtility = new EditTemplateUtility();
                _editTemplateUtility.SetDefaultSchemaTemplate(ref _templates, this._model.Wizard != Tipi.WizardEnum.ArchDesign);
            }
            if (setPhase(4))
            {

                RemoveAllUserControlFromGrid();
                _schemaDefinition.Init();
                Grid.SetRow(_schemaDefinition, 1);
                Grid.SetColumn(_schemaDefinition, 0);
                mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
                mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                mainGrid.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                mainGrid.Children.Add(_schemaDefinition);
                HideGridSplitterAndPreviews(false);

                this.GoToBridgeCreationChangedEvent(false);
            }
        }
        private void ButtonPhase5_Click(object sender, RoutedEventArgs e)
        {
            // The combinations panel is shown only when setPhase accepts the switch. SetDefault
            // runs before Init so the panel is built from defaults matching the current schemas.
            if (!setPhase(5))
                return;

            RemoveAllUserControlFromGrid();
            _schemaCombinationDefinition.SetDefault();
            _schemaCombinationDefinition.Init();

            Grid.SetRow(_schemaCombinationDefinition, 1);
            Grid.SetColumn(_schemaCombinationDefinition, 0);
            mainGrid.VerticalAlignment = VerticalAlignment.Stretch;
            mainGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            mainGrid.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            mainGrid.Children.Add(_schemaCombinationDefinition);

            HideGridSplitterAndPreviews(false);

            // This is the only click handler that raises GoToBridgeCreationChanged with true.
            this.GoToBridgeCreationChangedEvent(true);
        }

        /// <summary>
        /// Removes all five editors whatever step is current. Removing a control that is not a
        /// child has no effect, so callers need not know which editor is shown.
        /// </summary>
        private void RemoveAllUserControlFromGrid()
        {
            mainGrid.Children.Remove(_materialDefinition);
            mainGrid.Children.Remove(_geometryDefinition);
            mainGrid.Children.Remove(_loadDefinition);
            mainGrid.Children.Remove(_schemaCombinationDefinition);
            mainGrid.Children.Remove(_schemaDefinition);

        }


        /// <summary>
        /// Advances one step and returns true only on step 5. On step 1 the geometry editor is
        /// asked first, and step 2 opens only when its Next returns true. If a step's validation
        /// fails, the click handler leaves phase unchanged and Next returns false.
        /// </summary>
        internal bool Next()
        {
            bool toRet = false;

            switch (phase)
            {
                case 1:
                    if (_geometryDefinition.Next()) // non entro se sono nel primo nodo del tree -> devo inserire il numero di campate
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
                    toRet = true;
                    this.GoToBridgeCreationChangedEvent(true);
                    break;
            }
            return toRet;
        }

        /// <summary>
        /// Returns true only on step 1, when the geometry editor's own Back returns true. Every
        /// other step moves one step back and returns false. For targets 2 to 4 the move can still
        /// be refused by setPhase, while returning to step 1 always works.
        /// </summary>
        internal bool Back()
        {
            bool toRet = false;
            switch (phase)
            {
                case 1:
                    if (_geometryDefinition.Back()) // non entro se sono nel primo nodo del tree -> devo inserire il numero di campate
                        toRet = true;
                    this.GoToBridgeCreationChangedEvent(false);
                    break;
                case 2:
                    ButtonPhase1_Click(null, null);
                    this.GoToBridgeCreationChangedEvent(false);
                    break;
                case 3:
                    ButtonPhase2_Click(null, null);
                    this.GoToBridgeCreationChangedEvent(false);
                    break;
                case 4:
                    ButtonPhase3_Click(null, null);
                    this.GoToBridgeCreationChangedEvent(false);
                    break;
                case 5:
                    ButtonPhase4_Click(null, null);
                    this.GoToBridgeCreationChangedEvent(false);
                    break;

            }
            return toRet;
        }

        /// <summary>
        /// nasconde o mostra il separatore e le anteprime
        /// </summary>
        private void HideGridSplitterAndPreviews(Boolean hide)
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
        /// Both previews are redrawn whatever kind of update the geometry editor reports.
        /// </summary>
        private void changePreview(Tipi.updatePreviewEnum i)
        {
            _previewSectionView.InvalidateVisual();
            _previewBridgeView.InvalidateVisual();
        }
        
        private void UserControlBridgeGeometryDefinition_UpdatePreviewChanged(object sender, UserControlBridgeGeometryDefinition.UpdatePreviewChangedEventArgs e)
        {
            changePreview(e.NuovoValore);
        }
        /// <summary>
        /// Selecting a geometry tab highlights the element with the same index in the bridge
        /// preview, the inverse of the preview click handler.
        /// </summary>
        private void UserControlBridgeGeometryDefinition_SelectedTabItemPreviewChanged(object sender, UserControlBridgeGeometryDefinition.SelectedTabItemPreviewChangedEventArgs e)
        {
            _previewBridgeView.setSelectedIndex(e.NuovoValore);
        }
        /// <summary>
        /// Clearing the span quote keeps only one kind of quote drawn at a time; the span handler
        /// below does the reverse.
        /// </summary>
        void UserControlBridgeGeometryDefinition_UpdateBridgeElementQuotePreview(object sender, UserControlBridgeGeometryDefinition.UpdateBridgeElementQuotePreviewChangedEventArgs e)
        {
            _previewBridgeView.spanQuote = Tipi.BridgeSpanQuote.None;
            _previewBridgeView.bridgeElementQuote = e.NuovoValore;
            _previewBridgeView.InvalidateVisual();
        }
        void UserControlBridgeGeometryDefinition_UpdateSpanQuotePreview(object sender, UserControlBridgeGeometryDefinition.UpdateSpanQuotePreviewChangedEventArgs e)
        {
            _previewBridgeView.bridgeElementQuote = Tipi.BridgeElementQuote.None;
            _previewBridgeView.spanQuote = e.NuovoValore;
            _previewBridgeView.InvalidateVisual();
        }

        /// <summary>
        /// Toggles between the split layout and previews only. Only the star value is compared, not
        /// the unit. Example: from 0.7/0.3 it sets row 1 to 0 and row 3 to 1, and pressing again
        /// changes nothing because row 1 is 0, not 1. After ButtonDown has given row 1 the full 1,
        /// ButtonUp restores 0.7/0.3.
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
        /// Mirror of ButtonUp_Click for the editor row. From the split it gives row 1 all the
        /// space, and from previews only (row 3 at 1) it restores 0.7/0.3.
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
        /// <summary>
        /// Raised with true only by ButtonPhase5_Click and by Next on step 5; every other
        /// navigation raises it with false.
        /// </summary>
        public delegate void GoToBridgeCreationChangedEventHandler(object sender, GoToBridgeCreationChangedEventArgs e);
        public event GoToBridgeCreationChangedEventHandler GoToBridgeCreationChanged;
        public class GoToBridgeCreationChangedEventArgs : EventArgs
        {
            public bool NuovoValore;
            public GoToBridgeCreationChangedEventArgs(bool val)
                : base()
            {
                this.NuovoValore = val;
            }
        }
        protected virtual void GoToBridgeCreationChangedEvent(bool val)
        {
            // If there are no subscribers, return
            if (this.GoToBridgeCreationChanged != null)
            {
                // Create the event data to pass to the subscibers
                GoToBridgeCreationChangedEventArgs a = new GoToBridgeCreationChangedEventArgs(val);

                // Raise the event
                this.GoToBridgeCreationChanged(this, a);
                a = null;
            }
        }
    }
}
