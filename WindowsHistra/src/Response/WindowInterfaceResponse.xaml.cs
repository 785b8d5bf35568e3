/*
 * Shows the nonlinear spring response of one element from the direct model selection. For an
 * interface it draws a map of its springs; for the chosen spring it draws a force–displacement
 * graph, a normal-force graph for axial springs, and a table of stored steps. The constructor
 * picks the element from the response type, stores its Clone result in _el and decides CanShow.
 * Window_Loaded then calls init, which fills the analysis combo box. Selecting an item raises
 * ComboBoxAnalysis_SelectionChanged, which sets the working analysis state, then calls
 * Refresh_GrapichsUserControl1 for the map and ShowSpringResponse for the curves and table. Map
 * clicks, graph-point clicks, the step spinner and the axis selectors all call ShowSpringResponse
 * again, sharing _selectedSpring, IdSpringSelected and _selectedAnalysisState, while
 * _suspendEvents and IsLoaded hold handlers back until loading is done.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using ModelLibrary;
using Microsoft.Xna.Framework;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Input;
using ZedGraph;
using System.Diagnostics;
using System.Linq.Expressions;
using Objects;
using UtilityLibrary;
using ModelManagement;
using Objects.Section;
using Objects.Analyses;
using EventLoggerAndDebug;
using DBModelManager;
using Analyses = Objects.Analyses;
using Section = Objects.Section;
using Units = UtilityLibrary.Units;
using Tipi = UtilityLibrary.Tipi;
#endregion

namespace WindowsHistra.Response
{
    public partial class WindowInterfaceResponse : Window
    {
        /// <summary>
        /// Last stored step for the current combination, read from _SelectedAnalysis.States rather
        /// than from _selectedAnalysisState, whose Step the user moves. It is the step bound passed
        /// to the database queries, and it needs _SelectedAnalysis, which init sets first.
        /// </summary>
        private int _stepMax
        {
            get { return _SelectedAnalysis.States[_selectedAnalysisState.Combination].Step; }
        }
        /// <summary>
        /// Spring whose response fills the graphs and table. The constructor presets it for truss,
        /// quad and plastic frame elements; otherwise Refresh_GrapichsUserControl1 takes the first
        /// map spring, and a polygon click replaces it.
        /// </summary>
        private Objects.Spring _selectedSpring;
        private bool _canShow;
        /// <summary>
        /// Stays false unless the constructor found an element with a response of the requested
        /// type; it is also false after the early return for AnalysisKey 0.
        /// </summary>
        public bool CanShow
        {
            get { return _canShow; }
            set { _canShow = value; }
        }
        /// <summary>
        /// Set from construction until init; while it is true, ComboBoxAnalysis_SelectionChanged
        /// and Window_SizeChanged return at once.
        /// </summary>
        private bool _suspendEvents;
        private string _resultsDirectory;
        private Collections _collections;
        private UtilityLibrary.Tipi.ResponseTypeEnum _responseType;
        /// <summary>
        /// Working analysis state: key, combination and the step being looked at. Graph clicks, the
        /// spinner and the analysis combo box change it, while _stepMax reads the analysis's own
        /// state.
        /// </summary>
        private AnalysisState _selectedAnalysisState = new AnalysisState();
        /// <summary>
        /// Element under inspection, taken from Clone in the constructor. UpdateSpringStates
        /// rewrites its spring states when the step changes, and its concrete type (Interface,
        /// InterfaceMF, Truss, Frame or Quad) decides how the map is drawn.
        /// </summary>
        private ComputationalElement _el; 
        private Analyses.Analysis _SelectedAnalysis;
        /// <summary>
        /// Index of the selected spring in the array the map is drawn from. It is also the spring
        /// id passed to GetSpringStates, and stays 0 for truss, frame and quad elements.
        /// </summary>
        private int IdSpringSelected;
        /// <summary>
        /// Unit symbols for axis titles, headers and tooltips. SetLabels reads them again from the
        /// default unit set on every redraw, so a unit change shows on the next refresh.
        /// </summary>
        private string unit_len = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Length);
        private string unit_len2 = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Area);
        private string unit_force = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Force);
        private string unit_forcePerLen = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.ForcePerLength);
        private string unit_sigma = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Sigma);
        /// <summary>
        /// Table rows rebuilt by ShowSpringResponse, one per stored step, bound to ListView1.
        /// </summary>
        private List<SpringResponseGridItem> myItems;
        /// <summary>
        /// Black draws response curves and unselected map borders; red marks the point of the
        /// working step on the graphs.
        /// </summary>
        private System.Drawing.Color ColorUnselected = System.Drawing.Color.Black;
        private System.Drawing.Color ColorSelected = System.Drawing.Color.Red;
        /// <summary>
        /// Executed nonlinear analyses keyed by analysis key. _SelectedAnalysis is looked up here,
        /// so a key that is absent makes the SortedList indexer throw KeyNotFoundException.
        /// </summary>
        private SortedList<int, Analyses.Analysis> AnalysesExecuted;
        private SortedList<int, Objects.Loads.LoadCombination> LoadCombinations;
        /// <summary>
        /// Chooses the element to inspect and checks that it has a response, before any control
        /// exists. The element is the first entry of the collection that matches the response type.
        /// Combination indexes the analysis's States; the Step argument is not read, because the
        /// shown step comes from that state.
        /// </summary>
        public WindowInterfaceResponse(Collections collections, string ResultsDirectory, int AnalysisKey, int Combination, int Step, UtilityLibrary.Tipi.ResponseTypeEnum ResponseType)
        {
            // Keeps the analysis combo box and resize handlers inactive until init clears the flag
            // during Window_Loaded.
            _suspendEvents = true;
            _collections = collections;
            _resultsDirectory = ResultsDirectory;
            _responseType = ResponseType;
            // Key 0 means no analysis was chosen. The method returns before InitializeComponent,
            // so no control is built and CanShow stays false.
            if (AnalysisKey == 0)
            {
                MessageBoxWindow.Show("Unable to show the required results: select an analysis from response control", 
                    UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                    MessageBoxResult.OK);
                _canShow = false;
                return; 
            }
            // Starts the working state from the analysis's stored state for the requested
            // combination.
            _selectedAnalysisState.CopyFrom(collections.Analyses[AnalysisKey].States[Combination]);
            Object obj = null;
            // Each group of response types reads the first element of its own collection. On an
            // empty collection, the default key/value pair gives a null Value, which leads to the
            // final else and its warning.
            if (ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TensionStatus ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.CompressionStatus ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.PhaseStatus)
                obj = ModelManagement.ModelSelector.CollectionsDirectSelected.Frames.Collection.FirstOrDefault().Value;
            else if (ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TranslationalStatus)
                obj = ModelManagement.ModelSelector.CollectionsDirectSelected.Quads.Collection.FirstOrDefault().Value;
            else if (ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_1 ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_2 ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.Slid_1 ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.SlidOutPlan_1 ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel2 ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel3 ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel4)
            {
                obj = ModelManagement.ModelSelector.CollectionsDirectSelected.Interfaces.Collection.FirstOrDefault().Value;
                // Plain interfaces are tried first; only when there is none is the first
                // InterfacesMF entry used.
                if (obj == null)
                    obj = ModelManagement.ModelSelector.CollectionsDirectSelected.InterfacesMF.Collection.FirstOrDefault().Value;
            }
            else if (ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TrussForce ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TrussTypeEnum ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TrussStatus ||
                ResponseType == UtilityLibrary.Tipi.ResponseTypeEnum.TrussPhase)
                obj = ModelManagement.ModelSelector.CollectionsDirectSelected.Truss.Collection.FirstOrDefault().Value;
            // Each branch stores the cloned element in _el and sets _canShow. The branch follows
            // the type of the object found, which the response type chose above.
            if (obj is Interface)
            {
                Interface iface = (obj as Interface);
                _el = iface.Clone<Interface>();
                // Each Trasv or Slid type and its TypeModel counterpart read the same spring list.
                // A response is shown only if that list exists and has entries; for example,
                // TypeModel3 needs iface.Slid with at least one spring.
                switch (_responseType)
                {
                    case UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_1:
                    case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel:
                        if (iface.Trasv_1 != null && iface.Trasv_1.Count > 0)
                            _canShow = true;
                        break;
                    case UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_2:
                    case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel2:
                        if (iface.Trasv_2 != null && iface.Trasv_2.Count > 0)
                            _canShow = true;
                        break;
                    case UtilityLibrary.Tipi.ResponseTypeEnum.Slid_1:
                    case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel3:
                        if (iface.Slid != null && iface.Slid.Count > 0)
                            _canShow = true;
                        break;
                    case UtilityLibrary.Tipi.ResponseTypeEnum.SlidOutPlan_1:
                    case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel4:
                        if (iface.SlidOutPlan != null && iface.SlidOutPlan.Count > 0)
                            _canShow = true;
                        break;
                    default:
                        MessageBoxWindow.Show("Unable to show response because responseType " + _responseType.ToString() + " is not available",
                            UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                            MessageBoxResult.OK);

                        break;
                }
                // This catches both a null or empty list and the default case, so an unsupported
                // type gets two warnings in a row.
                if (!_canShow)
                    MessageBoxWindow.Show("Unable to show response because no response is available.",
                        UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                        MessageBoxResult.OK);
            }
            else if (obj is InterfaceMF)
            {
                InterfaceMF iface = (obj as InterfaceMF);
                _el = iface.Clone<InterfaceMF>();
                // These elements offer only Trasv_1, Slid_1 and SlidOutPlan_1; Trasv_2 and the
                // TypeModel types fall to the default warning.
                switch (_responseType)
                {
                    case UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_1:
                        if (iface.Trasv != null && iface.Trasv.Count > 0)
                            _canShow = true;
                        break;
                    case UtilityLibrary.Tipi.ResponseTypeEnum.Slid_1:
                        if (iface.Slid != null && iface.Slid.Count > 0)
                            _canShow = true;
                        break;
                    case UtilityLibrary.Tipi.ResponseTypeEnum.SlidOutPlan_1:
                        if (iface.SlidOutPlan != null && iface.SlidOutPlan.Count > 0)
                            _canShow = true;
                        break;
                    default:
                        MessageBoxWindow.Show("Unable to show response because responseType " + _responseType.ToString() + " is not available",
                            UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                            MessageBoxResult.OK);

                        break;
                }
                if (!_canShow)
                    MessageBoxWindow.Show("Unable to show response because no response is available.",
                        UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                        MessageBoxResult.OK);
            }
            else if (obj is Truss)
            {
                Truss truss = (obj as Truss);
                _el = truss.Clone<Truss>();
                // A truss has a single spring, preselected here so no map click is needed.
                _selectedSpring = truss.Spring;
                _canShow = true;
            }
            else if (obj is Objects.Frame)
            {
                Objects.Frame frame = (obj as Objects.Frame);
                _el = frame.Clone<Objects.Frame>();
                // Only the first section key is read. A spring is chosen only when that section is
                // a PlasticFrameSection; otherwise _canShow stays false and no warning is shown.
                FrameSection fit = _collections.FrameSections.Get(frame.SectionKeys.First());
                if (fit is Section.PlasticFrameSection)
                {
                    Section.PlasticFrameSection pfit = (fit as Section.PlasticFrameSection);
                    // Springs[0] serves TensionStatus and Springs[1] serves CompressionStatus. For
                    // PhaseStatus neither is chosen, _selectedSpring stays null and _canShow
                    // becomes false.
                    if (_responseType == UtilityLibrary.Tipi.ResponseTypeEnum.TensionStatus)
                        _selectedSpring = pfit.Springs[0];
                    else if (_responseType == UtilityLibrary.Tipi.ResponseTypeEnum.CompressionStatus)
                        _selectedSpring = pfit.Springs[1];
                    _canShow = _selectedSpring != null;
                }
            }
            else if (obj is Quad)
            {
                Quad quad = (obj as Quad);
                _el = quad.Clone<Quad>();
                // Like a truss, a quad has one spring, preselected.
                _selectedSpring = quad.Spring;
                _canShow = true;
            }
            else
            {
                MessageBoxWindow.Show("Unable to show response because no element is selected.",
                    UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                    MessageBoxResult.OK);
            }            
            // Controls exist only from here on, so the combo box settings below must come after
            // this call.
            InitializeComponent();
            this.Icon = ResourcesManager.ImageHelper.Icon;
            // With a debugger attached, the axis selectors stay available for every response type.
            if (!Debugger.IsAttached)
            {
                // For sliding types, and any type whose name contains Quad, X and Y are fixed to
                // index 1 (U and F) and the normal axis to N. All three selectors and their labels
                // are then hidden. Their SelectionChanged handlers return because the window is
                // not loaded yet.
                if (_responseType.ToString().Contains("Slid") || _responseType.ToString().Contains("Quad"))
                {
                    ComboBoxX.SelectedIndex = 1;
                    ComboBoxY.SelectedIndex = 1;
                    ComboBoxSigmaN.SelectedIndex = 1;
                    ComboBoxX.IsEnabled = false;
                    ComboBoxY.IsEnabled = false;
                    ComboBoxSigmaN.IsEnabled = false;
                    LabelParameterX.Visibility = System.Windows.Visibility.Collapsed;
                    LabelParameterY.Visibility = System.Windows.Visibility.Collapsed;
                    LabelSigma.Visibility = System.Windows.Visibility.Collapsed;
                    ComboBoxX.Visibility = System.Windows.Visibility.Collapsed;
                    ComboBoxY.Visibility = System.Windows.Visibility.Collapsed;
                    ComboBoxSigmaN.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Called once from Window_Loaded. Loads executed analyses and load combinations, sets the
        /// titles of the window and the map, and lists every executed state of every analysis in
        /// ComboBoxAnalysis. The selection made at the end raises
        /// ComboBoxAnalysis_SelectionChanged, which draws the first map and response.
        /// </summary>
        private void init()
        {           
            // Cleared before the combo box is filled, so that setting SelectedIndex below reaches
            // ComboBoxAnalysis_SelectionChanged instead of being ignored.
            _suspendEvents = false;
            AnalysesExecuted = _collections.GetNonLinearAnalysesExecuted();
            LoadCombinations = _collections.LoadCombinations;
            // The starting state must belong to an executed nonlinear analysis; otherwise the
            // SortedList indexer throws KeyNotFoundException.
            _SelectedAnalysis = AnalysesExecuted[_selectedAnalysisState.Key];
            // Provisional title; Refresh_GrapichsUserControl1 rebuilds it from the element type
            // and key on each analysis selection.
            this.Title = this.Title + " - Analysis: " + _SelectedAnalysis.GetName(LoadCombinations, _selectedAnalysisState.Combination) + " (Step=" + _selectedAnalysisState.Step + ")";
            // The spring map is plotted in the element's local e1 and e3 coordinates, both lengths
            // in display units.
            GrapichsUserControl1.Set("", "e1 [" + unit_len + "]", "e3 [" + unit_len + "]", this.Title, UtilityLibrary.Tipi.DimensionalFigureEnum.Length, UtilityLibrary.Tipi.DimensionalFigureEnum.Length,
                false, false, false, false, false);
            GrapichsUserControl1.ShowLegend(false);
            Label3.Content = _responseType.ToString();
            // Spring index and type show "-" until ShowSpringResponseTable1 fills them.
            Label4.Content = "-";
            Label5.Content = "-";
            this.ComboBoxAnalysis.Items.Clear();
            if (AnalysesExecuted.Count > 0)
            {
                // Defaults to 0, so if the starting state is not among the executed ones, the
                // first listed state is selected.
                int IdItemSelected = 0;
                foreach (Analyses.Analysis analysis in AnalysesExecuted.Values)
                {
                    foreach (Analyses.AnalysisState state in analysis.States.Values)
                    {
                        // Only executed states are listed; each item's Tag keeps its state for the
                        // selection handler.
                        if (state.IsExecuted())
                        {
                            System.Windows.Controls.ComboBoxItem item = new System.Windows.Controls.ComboBoxItem();
                            item.Content = analysis.GetName(LoadCombinations, state.Combination);
                            item.Tag = state;
                            ComboBoxAnalysis.Items.Add(item);
                            // A state matches on analysis key and combination; the step is not
                            // compared. With entries (A1,C1), (A1,C2), (A2,C1) and a starting
                            // state (A1,C2), IdItemSelected becomes 1.
                            if (_selectedAnalysisState.Key == state.Key && _selectedAnalysisState.Combination == state.Combination)
                                IdItemSelected = ComboBoxAnalysis.Items.Count - 1;
                        }
                    }
                }
                // With nothing listed, no selection is made, so no response gets drawn.
                if (ComboBoxAnalysis.Items.Count > 0)
                    ComboBoxAnalysis.SelectedIndex = IdItemSelected;
            }
            // The window is made visible only after the list and the first drawing are done.
            this.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Sets the axis titles of both response graphs and the table headers, and decides which
        /// table columns show for spring spr. Index 0 of ComboBoxX, ComboBoxY and ComboBoxSigmaN
        /// picks a normalised quantity (strain, stress, normal stress); index 1 picks raw U, F or
        /// N. This matches the conversions in ShowSpringResponse and ShowBackboneCurve.
        /// </summary>
        private void SetLabels(Spring spr, bool isGeotecnicalMaterial)
        {
            // Unit symbols are read again here so that headers follow the current default unit
            // set.
            unit_len = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Length);
            unit_len2 = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Area);
            unit_force = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Force);
            unit_forcePerLen = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.ForcePerLength);
            unit_sigma = Units.UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.Sigma);
            string STR_X = "", STR_SIGMAN = "", STR_Y;
            // Sliding and Quad types use shear wording; all other types use axial strain and
            // stress.
            if (_responseType.ToString().Contains("Slid") || _responseType.ToString().Contains("Quad"))
            {
                if (ComboBoxX.SelectedIndex == 0)
                    STR_X = "Shear strain";
                else
                    STR_X = "U [" + unit_len + "]";
                if (ComboBoxY.SelectedIndex == 0)
                    STR_Y = "Shear stress [" + unit_sigma + "]";
                else
                    STR_Y = "F [" + unit_force + "]";
            }
            else
            {
                if (ComboBoxX.SelectedIndex == 0)
                    STR_X = "Strain";
                else
                    STR_X = "U [" + unit_len + "]";
                if (ComboBoxY.SelectedIndex == 0)
                    STR_Y = "Stress [" + unit_sigma + "]";
                else
                    STR_Y = "F [" + unit_force + "]";
            }
            // ComboBoxSigmaN chooses only the X axis of the normal-force graph.
            if (ComboBoxSigmaN.SelectedIndex == 0)
                STR_SIGMAN = "Normal stress [" + unit_sigma + "]";
            else
                STR_SIGMAN = "N [" + unit_force + "]";
            // The force–displacement graph follows the X/Y choice; the second graph plots the same
            // Y against normal stress or N.
            GrapichsUserControlForceDisp.Set("Link response", STR_X, STR_Y, "", UtilityLibrary.Tipi.DimensionalFigureEnum.Length, UtilityLibrary.Tipi.DimensionalFigureEnum.Force,
                false, false, false, true, false);
            GrapichsUserControlForceDisp.ShowLegend(false);
            GrapichsUserControlForceN.Set("Link response", STR_SIGMAN, STR_Y, "", UtilityLibrary.Tipi.DimensionalFigureEnum.Force, UtilityLibrary.Tipi.DimensionalFigureEnum.Force,
                false, false, false, true, false);
            GrapichsUserControlForceN.ShowLegend(false);
            // Headers always name raw quantities in display units, because the table does not
            // follow the axis selectors.
            ColumnU.Header = "U [" + unit_len + "]";
            ColumnF.Header = "F [" + unit_force + "]";
            ColumnFo.Header = "Fo [" + unit_force + "]";
            ColumnFa.Header = "Fa [" + unit_force + "]";
            ColumnFp.Header = "Fp [" + unit_force + "]";
            ColumnN.Header = "N [" + unit_force + "]";
            ColumnA.Header = "A [" + unit_len2 + "]";
            ColumnAcOverA.Width = 0;
            ColumnKtang.Header = "Ko [" + unit_forcePerLen + "]";        
            ColumnPhase.Header = "Phase";
            ColumnUp0.Header = "Up0 [" + unit_len + "]";
            ColumnUp1.Header = "Up1 [" + unit_len + "]";
            ColumnFy0.Header = "Fy0 [" + unit_force + "]";
            ColumnFy1.Header = "Fy1 [" + unit_force + "]";
            // Width 0 hides a column. Fo, Fa, Fp, Up0 and Up1 are always hidden here.
            ColumnFo.Width = 0;
            ColumnFa.Width = 0;
            ColumnFp.Width = 0;
            ColumnUp0.Width = 0;
            ColumnUp1.Width = 0;
            ColumnN.Width = 0;
            // N shows only for axial-only and plastic frame springs.
            if (spr.Type == UtilityLibrary.Tipi.SpringTypeEnum.ZeroLengthAxialOnly || spr.Type == UtilityLibrary.Tipi.SpringTypeEnum.PlasticFrame)
                ColumnN.Width = 80;
            ColumnAcOverA.Width = 0;
            // The A/Ac column shows only when such an axial spring also serves a sliding purpose.
            if (spr.SpringPurpose == UtilityLibrary.Tipi.SpringPurposeEnum.SlidStress ||
                spr.SpringPurpose == UtilityLibrary.Tipi.SpringPurposeEnum.SlidOutOfPlanStress)
            {
                if (spr.Type == UtilityLibrary.Tipi.SpringTypeEnum.ZeroLengthAxialOnly || spr.Type == UtilityLibrary.Tipi.SpringTypeEnum.PlasticFrame)
                    ColumnAcOverA.Width = 80;
            }
        }
        /// <summary>
        /// Draws the spring map for interface elements; for single-spring elements it hides the map
        /// and draws the response directly. It takes the spring list and title from the response
        /// type and selects the first spring if none is chosen. Each spring is drawn as a coloured
        /// quadrilateral with its value, its index at the centre, and a highlight when selected.
        /// Runs on each analysis selection and, for interfaces, on each step change.
        /// </summary>
        private void Refresh_GrapichsUserControl1()
        {
            GrapichsUserControl1.Clear();
            Microsoft.Xna.Framework.Vector2[] points = null;
            // Each spring outline has exactly four vertices; these buffers are refilled for every
            // spring.
            double[] px = new double[4];
            double[] py = new double[4];
            Spring[] springs = null;
            UtilityLibrary.Tipi.DimensionalFigureEnum SigmaFigureEnum = UtilityLibrary.Tipi.DimensionalFigureEnum.Sigma;
            System.Drawing.Color colorPolygon = System.Drawing.Color.Red;
            switch (_responseType)
            {
                // Frame types resolve the spring from the section again on every refresh, as the
                // constructor does; PhaseStatus keeps whatever spring was already selected.
                case UtilityLibrary.Tipi.ResponseTypeEnum.TensionStatus:
                case UtilityLibrary.Tipi.ResponseTypeEnum.CompressionStatus:
                case UtilityLibrary.Tipi.ResponseTypeEnum.PhaseStatus:
                    this.Title = "Frame " + _el.Key.ToString();
                    Objects.Frame frame = (_el as Objects.Frame);
                    FrameSection fit = _collections.FrameSections.Get(frame.SectionKeys.First());
                    if (fit is Section.PlasticFrameSection)
                    {
                        Section.PlasticFrameSection pfit = (fit as Section.PlasticFrameSection);
                        if (_responseType == UtilityLibrary.Tipi.ResponseTypeEnum.TensionStatus)
                            _selectedSpring = pfit.Springs[0];
                        else if (_responseType == UtilityLibrary.Tipi.ResponseTypeEnum.CompressionStatus)
                            _selectedSpring = pfit.Springs[1];

                    }
                    // Frames, quads and trusses give a one-spring array, so IdSpringSelected 0
                    // points at that spring.
                    springs = new Spring[] {
                        _selectedSpring
                    };
                    Label3.Content = "Frame";
                    break;
                case UtilityLibrary.Tipi.ResponseTypeEnum.TranslationalStatus:
                    this.Title = "Quad " + _el.Key.ToString();
                    springs = new Spring[] {
                        (_el as Quad).Spring
                    };
                    Label3.Content = "Quad";
                    break;
                case UtilityLibrary.Tipi.ResponseTypeEnum.TrussForce:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TrussTypeEnum:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TrussStatus:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TrussPhase:
                    this.Title = "Truss " + _el.Key.ToString();
                    springs = new Spring[] {
                        (_el as Truss).Spring
                    };
                    Label3.Content = "Truss";
                    break;
                // Trasv_2 and TypeModel2 also draw from GetTrasv, so the map title reads Transv
                // for both.
                case UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_1:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel:
                case UtilityLibrary.Tipi.ResponseTypeEnum.Trasv_2:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel2:
                    this.Title = "Interface " + _el.Key.ToString() + " - Transv";                    
                    springs = _el.GetTrasv();  
                    Label3.Content = "Transversal";
                    break;
                case UtilityLibrary.Tipi.ResponseTypeEnum.Slid_1:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel3:
                    springs = _el.GetSlid();
                    this.Title = "Interface " + _el.Key.ToString() + " - Slid";
                    Label3.Content = "Sliding";
                    break;
                case UtilityLibrary.Tipi.ResponseTypeEnum.SlidOutPlan_1:
                case UtilityLibrary.Tipi.ResponseTypeEnum.TypeModel4:
                    springs = _el.GetSlidOutPlan();
                    this.Title = "Interface " + _el.Key.ToString() + " - SlidOutOfPlan";
                    Label3.Content = "SlidOutOfPlan";
                    break;
                // Types that reach here have no map, and the window closes itself.
                default:
                    MessageBoxWindow.Show("Unable to show response because responseType " + _responseType.ToString() + " is not available",
                            UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning,
                            MessageBoxResult.OK);
                    this.Close();
                    return;
            }
            // Yields, for example, "Interface 12 - Slid - Analysis: name (Step=40)", built from
            // the element type, key and working state.
            this.Title = this.Title + " - Analysis: " + _SelectedAnalysis.GetName(LoadCombinations, _selectedAnalysisState.Combination) + " (Step=" + _selectedAnalysisState.Step + ")";
            // First-time default: if no spring was chosen earlier, index 0 of the list is
            // selected; later refreshes keep the user's choice.
            if (_selectedSpring == null && springs != null)
            {
                IdSpringSelected = 0;
                _selectedSpring = springs[IdSpringSelected];
            }
            // Interfaces compute each polygon with their own GetSpringResponse; InterfaceMF goes
            // through InterfaceMFOperations.
            if (springs != null && _el is Objects.Interface)
            {
                System.Drawing.Color color;
                float LinkDefaultWidth = 1;
                float linkwidth;
                string stringValue = "";                
                double value = 0;
                // For spring zz, GetSpringResponse fills the four map vertices in base length
                // units, the fill colour and the value to print.
                for (int zz = 0; zz < springs.Length; zz++)
                {
                    (_el as Objects.Interface).GetSpringResponse(_responseType, zz, ref points, ref colorPolygon, ref value);
                    // Vertices are converted to display length units so they match the e1/e3 axis
                    // titles.
                    for (int i = 0; i <= 3; i++)
                    {
                        px[i] = Units.UnitsManagement.UnitSetDefault.ConvertFromBase(points[i].X, Tipi.DimensionalFigureEnum.Length);
                        py[i] = Units.UnitsManagement.UnitSetDefault.ConvertFromBase(points[i].Y, Tipi.DimensionalFigureEnum.Length);
                    }  
                    // Phase types print the phase name. Otherwise, with Y on stress, the value is
                    // converted as a stress. With Y on force, the value times the selected
                    // spring's area is converted as a force. Both print in E3 format, e.g.
                    // 1.234E+003.
                    if (_responseType.ToString().Contains("Phase"))
                        stringValue = CustomConverter.GetSpringPhaseEnumToString(springs[zz].Phase, _responseType);
                    else if (ComboBoxY.SelectedIndex == 0)
                    {
                        value = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(value), SigmaFigureEnum);
                        stringValue = value.ToString("E3") + " " + unit_sigma;
                    }
                    else
                    {
                        float forceValue = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(value * _selectedSpring.Area), Tipi.DimensionalFigureEnum.Force);
                        stringValue = forceValue.ToString("E3") + " " + unit_force;
                    }
                    // The selected spring gets a yellow border 5 wide; every other spring gets a
                    // black border 1 wide.
                    if (zz == IdSpringSelected)
                    {
                        linkwidth = 5f;
                        color = System.Drawing.Color.Yellow;
                    }
                    else
                    {
                        linkwidth = LinkDefaultWidth;
                        color = ColorUnselected;
                    }
                    // Outline of the quadrilateral in the spring's fill colour.
                    GrapichsUserControl1.AddCurve(
                        px, py, colorPolygon,
                        "", SymbolType.None, null,
                        true, 2.0f, 7);
                    // The polygon carries the spring and its index, which come back as
                    // ObjectSelected and KeyObjectSelected in
                    // GrapichsUserControl1_MouseClickOnPolygon.
                    GrapichsUserControl1.AddPolygon(
                        px, py, colorPolygon,
                        color, linkwidth,
                        stringValue, springs[zz], zz);
                    // The index label sits at the vertex average: vertices (0,0), (2,0), (2,1),
                    // (0,1) put it at (1, 0.5).
                    GrapichsUserControl1.AddText((px[0] + px[1] + px[2] + px[3]) / 4, (py[0] + py[1] + py[2] + py[3]) / 4, zz.ToString(),
                        System.Drawing.Color.Black);
                }                
            }
            else if (springs != null && _el is Objects.InterfaceMF)
            {
                System.Drawing.Color color;
                float LinkDefaultWidth = 1;
                float linkwidth;
                double value = 0;
                for (int zz = 0; zz < springs.Length; zz++)
                {
                    // Same drawing as the Interface loop, except that the vertices returned here
                    // are plotted without unit conversion.
                    ModelManagement.ComputationalElementsOperations.InterfaceMFOperations.GetSpringResponse(_el as Objects.InterfaceMF, _responseType, zz, ref points, ref colorPolygon, ref value);
                    for (int i = 0; i <= 3; i++)
                    {
                        px[i] = points[i].X;
                        py[i] = points[i].Y;
                    }
                    string stringValue;
                    // Highlight rule as for Interface: yellow and 5 wide for the selected index,
                    // black and 1 wide for the rest.
                    if (zz == IdSpringSelected)
                    {
                        linkwidth = 5f;
                        color = System.Drawing.Color.Yellow;
                    }
                    else
                    {
                        linkwidth = LinkDefaultWidth;
                        color = ColorUnselected;
                    }
                    // Label rule as for Interface: phase name, stress, or value times the selected
                    // spring's area as a force.
                    if (_responseType.ToString().Contains("Phase"))
                        stringValue = CustomConverter.GetSpringPhaseEnumToString(springs[zz].Phase, _responseType);
                    else if (ComboBoxY.SelectedIndex == 0)
                    {
                        value = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(value), SigmaFigureEnum);
                        stringValue = value.ToString("E3") + " " + unit_sigma;
                    }
                    else
                    {
                        float forceValue = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(value * _selectedSpring.Area), Tipi.DimensionalFigureEnum.Force);
                        stringValue = forceValue.ToString("E3") + " " + unit_force;
                    }
                    GrapichsUserControl1.AddCurve(
                        px, py, colorPolygon,
                        "", SymbolType.None, null,
                        true, 2.0f, 7);
                    GrapichsUserControl1.AddPolygon(
                        px, py, colorPolygon,
                        color, linkwidth,
                        stringValue, springs[zz], zz);
                    GrapichsUserControl1.AddText((px[0] + px[1] + px[2] + px[3]) / 4, (py[0] + py[1] + py[2] + py[3]) / 4, zz.ToString(),
                        System.Drawing.Color.Black);
                }                
            }
            else if (_el is Objects.Truss)
            {
                // Single-spring elements hide the map and its splitter, draw the response for
                // spring 0, and widen GridMain to the window width less 17.
                this.DockPanelSplitter1.Visibility = Visibility.Collapsed;
                this.GrapichsUserControl1.Visibility = Visibility.Collapsed;
                ShowSpringResponse(_selectedSpring, 0, false);
                this.GridMain.Width = this.Width - 17;
            }
            else if (_el is Objects.Frame)
            {
                this.DockPanelSplitter1.Visibility = Visibility.Collapsed;
                this.GrapichsUserControl1.Visibility = Visibility.Collapsed;
                ShowSpringResponse(_selectedSpring, 0, false);
                this.GridMain.Width = this.Width - 17;
            }
            else if (_el is Objects.Quad)
            {
                this.DockPanelSplitter1.Visibility = Visibility.Collapsed;
                this.GrapichsUserControl1.Visibility = Visibility.Collapsed;
                ShowSpringResponse(_selectedSpring, 0, false);
                this.GridMain.Width = this.Width - 17;
            }
            // Brings the selected polygon to the front, drawn over its neighbours, then fits the
            // view to the drawn items.
            GrapichsUserControl1.ShowPolygonInFront(IdSpringSelected, true);
            GrapichsUserControl1.SetRect();
        }
        /// <summary>
        /// Forwards Loaded to the three graph controls before init draws into them, then clears
        /// _suspendEvents and sizes the graphs.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.GrapichsUserControl1.UserControl_Loaded(sender, e);
            this.GrapichsUserControlForceDisp.UserControl_Loaded(sender, e);
            this.GrapichsUserControlForceN.UserControl_Loaded(sender, e);
            init();
            _suspendEvents = false;
            SetSize();
        }
        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Ignores resizes that happen before loading.
            if (_suspendEvents)
                return;
            SetSize();
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // ModelDrawer.CursorPointer is shared with the 3D model view and set by map clicks;
            // clearing it removes the marker once this window closes.
            ModelManagement.ModelDrawer.CursorPointer = null;
            this.GrapichsUserControl1.Clear();
            this.GrapichsUserControlForceDisp.Clear();
        }
        /// <summary>
        /// Only the map and the force–displacement graph are resized here; ShowSpringResponse and
        /// ShowBackboneCurve size the normal-force graph.
        /// </summary>
        private void SetSize()
        {
            this.GrapichsUserControl1.SetSize();
            this.GrapichsUserControlForceDisp.SetSize();
        }
        private void GrapichsUserControl1_MouseClickOnPoint(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Tooltip with the clicked map coordinates, labelled in cm whatever the unit set.
            this.GrapichsUserControl1.ToolTipInMouseClick = "{e1=" + e.MousePosition.X + " cm; e3=" + e.MousePosition.Y + " cm}";
        }
        /// <summary>
        /// Selecting a map polygon makes its spring current and redraws the response for it. For an
        /// Interface it also places a cursor at the clicked point in the 3D model view.
        /// </summary>
        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {
            _selectedSpring = (Spring)e.ObjectSelected;
            IdSpringSelected = e.KeyObjectSelected;
            // A null IsChecked would make this cast throw, so the toggle is expected to hold true
            // or false.
            ShowSpringResponse(_selectedSpring, IdSpringSelected, (bool)ToogleButtonSkeletonCurve.IsChecked);
            #region GrapichsUserControl3D for interface
            Microsoft.Xna.Framework.Vector2[] points = null;
            System.Drawing.Color color = default(System.Drawing.Color);
            double value = 0;
            if (_el is Objects.Interface)
            {
                (_el as Objects.Interface).GetSpringResponse(_responseType, IdSpringSelected, ref points, ref color, ref value);
                // The cursor object is created on first use and kept until Window_Closing clears
                // it.
                if (ModelManagement.ModelDrawer.CursorPointer == null)
                    ModelManagement.ModelDrawer.CursorPointer = new ModelManagement.CursorPointer();
                // Map coordinates (e1, e3) become a local vector (e1, 0, e3), scaled from display
                // to base length by the factor for one display unit.
                Microsoft.Xna.Framework.Vector3 P = new Microsoft.Xna.Framework.Vector3(e.MousePosition.X, 0, e.MousePosition.Y) * Units.UnitsManagement.UnitSetDefault.ConvertToBase(1, Tipi.DimensionalFigureEnum.Length);
                Microsoft.Xna.Framework.Vector3 spos = Microsoft.Xna.Framework.Vector3.Zero, pos_min = spos, rot = spos, rot_min = spos, sliop = spos, sliop_min = spos;
                // Displacement vectors are read only while the model view shows a response; with
                // ResponseType Void the point stays undeformed.
                if (ModelManagement.ModelDrawer.ResponseType != Tipi.ResponseTypeEnum.Void)
                    (_el as Objects.Interface).GetDisplacementVectors(ref spos, ref pos_min, ref rot, ref rot_min, ref sliop, ref sliop_min);
                else
                    spos = pos_min = rot = rot_min = sliop = sliop_min = Microsoft.Xna.Framework.Vector3.Zero;
                // Moves the point with the drawn deformation: translation plus rotation cross
                // point, scaled like the 3D drawing. P=(100,0,0), rot=(0,0,0.001), spos zero and
                // scale 10 give P=(100,1,0).
                P = P + ModelManagement.ModelDrawer.ScaleFactorResponse * (spos + Microsoft.Xna.Framework.Vector3.Cross(rot, P));
                // The local point is placed in global coordinates with the element's reference
                // system, and the model is redrawn to show the cursor.
                P = _el.ReferenceSystem.GetVector3InGlobalReferenceSystem(P);
                ModelManagement.ModelDrawer.CursorPointer.Point = P;
                _collections.Draw();
            }
            #endregion
        }
        /// <summary>
        /// Handles clicks on the force–displacement graph. The tooltip gives the step and the
        /// clicked X and Y, worded and unit-labelled like the axes. A click on a curve point also
        /// moves the working step there.
        /// </summary>
        private void GrapichsUserControl2_MouseClickOnPoint(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            string StrX;
            string StrY;
            Microsoft.Xna.Framework.Vector2 M = e.MousePosition;
            // Same wording rules as SetLabels, so the tooltip matches the axis titles.
            if (_responseType.ToString().Contains("Slid") || _responseType.ToString().Contains("Quad"))
            {
                if (ComboBoxX.SelectedIndex == 0)
                    StrX = ", Shear strain=" + M.X.ToString("E3");
                else
                    StrX = ", U=" + M.X.ToString("E3") + " " + unit_len;
                if (ComboBoxY.SelectedIndex == 0)
                    StrY = ", Shear stress=" + M.Y.ToString("E3") + " " + unit_sigma;
                else
                    StrY = ", F=" + M.Y.ToString("E3") + " " + unit_force;
            }
            else
            {
                if (ComboBoxX.SelectedIndex == 0)
                    StrX = ", Strain=" + M.X.ToString("E3");
                else
                    StrX = ", U=" + M.X.ToString("E3") + " " + unit_len;
                if (ComboBoxY.SelectedIndex == 0)
                    StrY = ", Stress=" + M.Y.ToString("E3") + " " + unit_sigma;
                else
                    StrY = ", F=" + M.Y.ToString("E3") + " " + unit_force;
            }
          // The curve has one point per saved step, so point index i is step i × StepSave:
          // StepSave 5 and point 3 give step 15, matching the table's Step column.
          int mStep = e.PointIndex * _SelectedAnalysis.StepSave;
            // When Tag is EventArgs.Empty, the tooltip shows the working step instead, and the
            // step is left unchanged.
            if (e.Tag != EventArgs.Empty)
                this.GrapichsUserControlForceDisp.ToolTipInMouseClick = "{Step=" + mStep + StrX + StrY + "}";
            else
                this.GrapichsUserControlForceDisp.ToolTipInMouseClick = "{Step=" + _selectedAnalysisState.Step + StrX + StrY + "}";
            if (e.Tag != EventArgs.Empty)
            {
                // The step moves only when the graph reports a click rather than a hover.
                if (GrapichsUserControlForceDisp.IsClicked)
                {
                    // Sets the working step and the spinner, then redraws so the red point moves
                    // to the clicked step.
                    _selectedAnalysisState.Step = mStep;
                    DecimalUpDownStep.Value = _selectedAnalysisState.Step;
                    ShowSpringResponse(_selectedSpring, IdSpringSelected,
                        (bool)ToogleButtonSkeletonCurve.IsChecked);
                }
            }
        }
        /// <summary>
        /// Same as the force–displacement handler, for the normal-force graph, whose X axis is
        /// normal stress or N.
        /// </summary>
        private void GrapichsUserControl3_MouseClickOnPoint(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            string StrX;
            string StrY;
            Microsoft.Xna.Framework.Vector2 M = e.MousePosition;
            if (ComboBoxSigmaN.SelectedIndex == 0)
                StrX = ", Normal stress=" + M.X.ToString("E3") + " " + unit_sigma;
            else
                StrX = ", N=" + M.X.ToString("E3") + " " + unit_force;
            if (ComboBoxY.SelectedIndex == 0)
                StrY = ", Shear stress=" + M.Y.ToString("E3") + " " + unit_sigma;
            else
                StrY = ", F=" + M.Y.ToString("E3") + " " + unit_force;
            if (e.Tag != EventArgs.Empty)
                this.GrapichsUserControlForceN.ToolTipInMouseClick = "{Step=" + e.PointIndex * _SelectedAnalysis.StepSave + StrX + StrY + "}";
            else
                this.GrapichsUserControlForceN.ToolTipInMouseClick = "{Step=" + _selectedAnalysisState.Step + StrX + StrY + "}";
            if (e.Tag != EventArgs.Empty)
            {
                if (GrapichsUserControlForceN.IsClicked)
                {
                    // Same step rule: point index × StepSave becomes the working step and the
                    // spinner value.
                    _selectedAnalysisState.Step = e.PointIndex * _SelectedAnalysis.StepSave;
                    this.DecimalUpDownStep.Value = e.PointIndex * _SelectedAnalysis.StepSave;
                    ShowSpringResponse(_selectedSpring, IdSpringSelected,
                        (bool)ToogleButtonSkeletonCurve.IsChecked);
                }
            }
        }
        /// <summary>
        /// Redraws everything for spring spr at index id: labels, the table header, the
        /// force–displacement graph, the normal-force graph for axial springs, optional backbone
        /// curves and the step table. The spring purpose derived from the response type selects
        /// which stored states GetSpringStates returns, and each returned entry is one saved step.
        /// Any exception is logged and swallowed, leaving whatever was drawn up to that point.
        /// </summary>
        private void ShowSpringResponse(Objects.Spring spr, int id, bool ShowSkeletonCurve)
        {
            List<Objects.ElementStates.SpringStateDBclass> list = null;
            try
            {
                // A null spring leaves the view unchanged; otherwise spr becomes the selected
                // spring.
                if (spr == null)
                    return;
                this._selectedSpring = spr;
                // Response types not matched below, such as TypeModel to TypeModel4, keep
                // AxialForceStress.
                Tipi.SpringPurposeEnum springPurpose = Tipi.SpringPurposeEnum.AxialForceStress;
                bool isGeotecnicalMaterial = false; float Ko = 0, Ka = 0, Kp = 0;
                // For Trasv_1 on an Interface with a restraint parent, a geotechnical material on
                // that restraint supplies Ko, Ka and Kp for the Fa and Fp columns.
                if (_responseType == Tipi.ResponseTypeEnum.Trasv_1)
                {
                    springPurpose = Tipi.SpringPurposeEnum.AxialForceStress;
                    if (_el is Objects.Interface)
                    {
                        Objects.Interface iface = (_el as Objects.Interface);
                        Objects.Restraint rest = null;
                        // Parent 1 is checked first; parent 2 is used only when parent 1 is not a
                        // restraint.
                        if (iface.ParentTypeElement1 == Tipi.ElementTypeEnum.Restraint)
                            rest = _collections.Restraints.Get(iface.ParentElementKey1);
                        else if (iface.ParentTypeElement2 == Tipi.ElementTypeEnum.Restraint)
                            rest = _collections.Restraints.Get(iface.ParentElementKey2);
                        if (rest != null && _collections.Templates.ContainsKey(rest.MaterialKey))
                        {
                            // A template that is not a GeotecnicalMaterial gives null through "as"
                            // and leaves the coefficients at 0.
                            Objects.Material.GeotecnicalMaterial geomat = (_collections.Templates[rest.MaterialKey] as Objects.Material.GeotecnicalMaterial);
                            if (geomat != null)
                            {
                                Ko = geomat.GetKo();
                                Ka = geomat.GetKa();
                                Kp = geomat.GetKp();
                                isGeotecnicalMaterial = true;
                            }
                        }
                    }
                }
                else if (_responseType == Tipi.ResponseTypeEnum.Trasv_2)
                    springPurpose = Tipi.SpringPurposeEnum.TrasvForceStress;
                else if (_responseType == Tipi.ResponseTypeEnum.Slid_1)
                    springPurpose = Tipi.SpringPurposeEnum.SlidStress;
                else if (_responseType == Tipi.ResponseTypeEnum.SlidOutPlan_1)
                    springPurpose = Tipi.SpringPurposeEnum.SlidOutOfPlanStress;
                else if (_responseType == Tipi.ResponseTypeEnum.TensionStatus ||
                    _responseType == Tipi.ResponseTypeEnum.CompressionStatus ||
                    _responseType == Tipi.ResponseTypeEnum.PhaseStatus)
                    springPurpose = Tipi.SpringPurposeEnum.Status; 
                else if (_responseType == Tipi.ResponseTypeEnum.TranslationalStatus)
                    springPurpose = Tipi.SpringPurposeEnum.Translational;
                else if (_responseType == Tipi.ResponseTypeEnum.TrussTypeEnum ||
                    _responseType == Tipi.ResponseTypeEnum.TrussForce ||
                    _responseType == Tipi.ResponseTypeEnum.TrussStatus ||
                    _responseType == Tipi.ResponseTypeEnum.TrussPhase)                
                    springPurpose = Tipi.SpringPurposeEnum.Truss;
                // Headers and visible columns are set before the data is read, so they follow the
                // selectors even when no state comes back.
                SetLabels(spr, isGeotecnicalMaterial);
                ShowSpringResponseTable1(spr, id);
                GrapichsUserControlForceDisp.Clear();
                GrapichsUserControlForceN.Clear();
                // Reads the stored states of spring id for this analysis and combination, with
                // _stepMax as the step bound, so the curve covers the saved steps regardless of
                // the working step.
                list = DBModelManager.dbOutputManager.GetSpringStates(_selectedAnalysisState.Key, _selectedAnalysisState.Combination,
                    _stepMax,
                    _el.Key, _el.TypeElem, springPurpose, id);
                // A null or empty result leaves both graphs cleared and the list view still bound
                // to its previous rows.
                myItems = new List<SpringResponseGridItem>();
                if (list != null && list.Count > 0)
                {
                    // py holds the Y values shared by both graphs; pxDeformed and pnySigmaN hold
                    // the X values of the force–displacement and normal-force graphs.
                    double[] py = new double[list.Count];
                    double[] pnySigmaN = new double[list.Count];
                    double[] pxDeformed = new double[list.Count];
                    for (int j = 0; j < list.Count; j++)
                    {
                        // U              
                        float value;
                        // X index 0 is strain U/Length with no unit conversion: U=0.002 and Length
                        // 0.5 give 0.004. Index 1 is U in display length units.
                        if (ComboBoxX.SelectedIndex == 0)
                            value = Convert.ToSingle(list[j].U / spr.Length);
                        else
                            value = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].U), Tipi.DimensionalFigureEnum.Length);
                        // F
                        float value2;
                        // Y index 0 divides F by the spring area and converts it as a stress:
                        // F=1000 over A=0.01 gives 100000 base units before conversion. Index 1
                        // converts F as a force.
                        if (ComboBoxY.SelectedIndex == 0)
                            value2 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].F / spr.Area), Tipi.DimensionalFigureEnum.Stress);
                        else
                            value2 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].F), Tipi.DimensionalFigureEnum.Force);
                        // N
                        float value2SigmaN;
                        // N follows the same rule as F, chosen by ComboBoxSigmaN.
                        if (ComboBoxSigmaN.SelectedIndex == 0)
                            value2SigmaN = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].N / spr.Area), Tipi.DimensionalFigureEnum.Stress);
                        else
                            value2SigmaN = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].N), Tipi.DimensionalFigureEnum.Force);
                        // U                        
                        float value3 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].U), Tipi.DimensionalFigureEnum.Length);
                        // F
                        float value4 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].F), Tipi.DimensionalFigureEnum.Force);
                        // Fo
                        float value4Fo = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].F0), Tipi.DimensionalFigureEnum.Force);
                        // N                        
                        float value5 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].N), Tipi.DimensionalFigureEnum.Force);
                        // ktang                       
                        float value6 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(spr.K), Tipi.DimensionalFigureEnum.ForcePerLength);
                        // Up0
                        float value7 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].Up[0]), Tipi.DimensionalFigureEnum.Length);
                        // Up1
                        float value8 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].Up[1]), Tipi.DimensionalFigureEnum.Length);
                        // Fy0
                        float value9 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].Fy[0]), Tipi.DimensionalFigureEnum.Force);
                        // Fy1
                        float value10 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(list[j].Fy[1]), Tipi.DimensionalFigureEnum.Force);
                        // A
                        float value11 = (float)Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(spr.Area), Tipi.DimensionalFigureEnum.Area);
                        //
                        float Fa, Fp;
                        // Fa and Fp scale Fo by Ka/Ko and Kp/Ko. Without a geotechnical material
                        // all three coefficients are 0, and the float division gives NaN in these
                        // columns, which SetLabels keeps at zero width.
                        Fa = value4Fo * Ka / Ko;
                        Fp = value4Fo * Kp / Ko;
                        //
                        SpringResponseGridItem subitem = new SpringResponseGridItem()
                        {
                            Step = (_SelectedAnalysis.StepSave * j).ToString(),
                            U = value3.ToString(),
                            F = value4.ToString(),
                            Fy0 = value9.ToString(),
                            Fy1 = value10.ToString(),
                            N = value5.ToString(),
                            A = value11.ToString(),
                            Ktang = value6.ToString(),
                            Phase = CustomConverter.GetSpringPhaseEnumToString(list[j].Phase, _responseType),
                            Up0 = value7.ToString(),
                            Up1 = value8.ToString(),
                            Fo = value4Fo.ToString(),
                            Fa = Fa.ToString(),
                            Fp = Fp.ToString()
                        };
                        // Each row holds raw values in display units and is labelled step StepSave
                        // × j, e.g. step 40 for j = 8 with StepSave 5.
                        myItems.Add(subitem);                       
                        pxDeformed[j] = Convert.ToDouble(value);
                        py[j] = Convert.ToDouble(value2);
                        pnySigmaN[j] = Convert.ToDouble(value2SigmaN);
                    }                   
                    // Black curve with circles through all saved steps; its point indices are what
                    // the click handlers turn back into steps.
                    GrapichsUserControlForceDisp.AddCurve(pxDeformed, py, this.ColorUnselected, "Curve", SymbolType.Circle, null,
                        true, 2.5f, 7);
                    // The working step is marked in red when StepId gives an index inside the
                    // list; otherwise the step is only logged.
                    if (py.Length >= _selectedAnalysisState.StepId(_SelectedAnalysis) + 1)
                        GrapichsUserControlForceDisp.AddPoint(pxDeformed[_selectedAnalysisState.StepId(_SelectedAnalysis)], py[_selectedAnalysisState.StepId(_SelectedAnalysis)], this.ColorSelected, 20, null, SymbolType.Circle, false, "Point", 1);
                    else
                        Logger.Log("Unable to show response at step=" + _selectedAnalysisState.Step, DebugLevel.IndependentDll);
                    GrapichsUserControlForceDisp.SetSize();
                    // A checked ToogleButton1 means table view, so the graph is built but kept
                    // collapsed.
                    if ((bool)ToogleButton1.IsChecked)
                        GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Collapsed;
                    else
                        GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Visible;
                    // Axial-only and plastic frame springs also get the normal-force graph, and
                    // the two graphs share the width equally.
                    if (spr.Type == UtilityLibrary.Tipi.SpringTypeEnum.ZeroLengthAxialOnly ||
                        spr.Type == UtilityLibrary.Tipi.SpringTypeEnum.PlasticFrame)
                    {
                        LabelSigma.Visibility = System.Windows.Visibility.Visible;
                        ComboBoxSigmaN.Visibility = System.Windows.Visibility.Visible;
                        GrapichsUserControlForceN.AddCurve(
                            pnySigmaN, py, this.ColorUnselected, "Curve",
                            SymbolType.Circle,
                            null, true,
                            2.5f, 7);
                        // Same red marker and index check as on the force–displacement graph.
                        if (py.Length >= _selectedAnalysisState.StepId(_SelectedAnalysis) + 1)
                        GrapichsUserControlForceN.AddPoint(
                            pnySigmaN[_selectedAnalysisState.StepId(_SelectedAnalysis)],
                            py[_selectedAnalysisState.StepId(_SelectedAnalysis)],
                            this.ColorSelected,
                            20, null,
                            SymbolType.Circle, false, "Point", 1);
                        GrapichsUserControlForceN.SetSize();
                        if ((bool)ToogleButton1.IsChecked)
                            GrapichsUserControlForceN.Visibility = System.Windows.Visibility.Collapsed;
                        else
                            GrapichsUserControlForceN.Visibility = System.Windows.Visibility.Visible;
                        ColumnGrapichsUserControl2.Width = new GridLength(0.5, GridUnitType.Star);
                        ColumnGrapichsUserControl3.Width = new GridLength(0.5, GridUnitType.Star);
                    }
                    else
                    {
                        // Other springs hide the normal-force controls and give the whole width to
                        // the force–displacement graph.
                        LabelSigma.Visibility = System.Windows.Visibility.Collapsed;
                        ComboBoxSigmaN.Visibility = System.Windows.Visibility.Collapsed;
                        GrapichsUserControlForceN.Visibility = System.Windows.Visibility.Collapsed;
                        ColumnGrapichsUserControl2.Width = new GridLength(1, GridUnitType.Star);
                        ColumnGrapichsUserControl3.Width = new GridLength(0, GridUnitType.Star);
                    }
                    // Backbone curves are added only in graph view; ShowBackboneCurve itself
                    // returns unless the skeleton toggle is on.
                    if (GrapichsUserControlForceDisp.Visibility == System.Windows.Visibility.Visible)
                        ShowBackboneCurve(spr, ShowSkeletonCurve, list);
                    // Set to null first, then bound to the new row list.
                    this.ListView1.ItemsSource = null;
                    this.ListView1.ItemsSource = myItems;
                    if ((bool)ToogleButton1.IsChecked)
                        ListView1.Visibility = System.Windows.Visibility.Visible;
                    else
                        ListView1.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception e)
            {
                // Errors from the database read or the conversions are logged, not shown to the
                // user.
                Logger.Log(e, DebugLevel.IndependentDll);
            }
        }
        /// <summary>
        /// Puts the spring index and the spring's runtime class name in the header labels.
        /// </summary>
        private void ShowSpringResponseTable1(Objects.Spring spr, int id)
        {
            if (spr == null)
            {
                return;
            }
            Label4.Content = id.ToString();
            Label5.Content = spr.GetType().Name;
        }
        /// <summary>
        /// Adds the spring's backbone to the graphs when asked. Axial springs get an initial and a
        /// current domain on the normal-force graph; other springs get one backbone on the
        /// force–displacement graph. In both cases the displayed axis range is converted back to
        /// base force or displacement, the curve is computed over it, and its points are converted
        /// to the same display quantities as the plotted response.
        /// </summary>
        private void ShowBackboneCurve(Objects.Spring spr, bool ShowBackboneCurve, List<Objects.ElementStates.SpringStateDBclass> list)
        {
            if (!ShowBackboneCurve)
                return;
            double minx, maxx, miny, maxy;
            // Axial-only and plastic frame springs draw on the normal-force graph.
            if (spr.Type == Tipi.SpringTypeEnum.ZeroLengthAxialOnly ||
                spr.Type == Tipi.SpringTypeEnum.PlasticFrame)
            {
                // Applies the working step's stored state to spr, passed by ref, before the
                // domains are computed.
                list[_selectedAnalysisState.StepId(_SelectedAnalysis)].SetSpring(ref spr, false);
                // Range of the plotted data in display units; its X part bounds the initial
                // domain.
                GrapichsUserControlForceN.ExtremeValues(out minx, out maxx, out miny, out maxy);
                Tipi.DimensionalFigureEnum sigmafigurecheck;
                if (ComboBoxSigmaN.SelectedIndex == 0)
                    sigmafigurecheck = Tipi.DimensionalFigureEnum.Stress;
                else
                    sigmafigurecheck = Tipi.DimensionalFigureEnum.Force;
                // Display to base. In stress mode the range is then multiplied by the area to give
                // forces: -50..200 with A=0.02 gives -1..4.
                minx = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(minx), sigmafigurecheck);
                maxx = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(maxx), sigmafigurecheck);
                if (ComboBoxSigmaN.SelectedIndex == 0)
                {
                    maxx = maxx * _selectedSpring.Area;
                    minx = minx * _selectedSpring.Area;
                }
                double[] py, pxSigmaN;
                spr.BackBoneCurve(out pxSigmaN, out py, minx, maxx);
                // minx and maxx go back to stress here, but are reset from the domain points
                // further down.
                if (ComboBoxSigmaN.SelectedIndex == 0)
                {
                    maxx = maxx / _selectedSpring.Area;
                    minx = minx / _selectedSpring.Area;
                }
                // Each point becomes N or normal stress, and F or stress, in display units, as the
                // selectors choose.
                for (int i = 0; i < pxSigmaN.Length; i++)
                {
                    if (ComboBoxSigmaN.SelectedIndex == 1)
                        pxSigmaN[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(pxSigmaN[i]), Tipi.DimensionalFigureEnum.Force));
                    else
                        pxSigmaN[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(pxSigmaN[i] / _selectedSpring.Area), Tipi.DimensionalFigureEnum.Stress));
                    if (ComboBoxY.SelectedIndex == 1)
                        py[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(py[i]), Tipi.DimensionalFigureEnum.Force));
                    else
                        py[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(py[i] / _selectedSpring.Area), Tipi.DimensionalFigureEnum.Stress));
                }
                // Red line without symbols: the initial domain.
                GrapichsUserControlForceN.AddCurve(
                    pxSigmaN, py, System.Drawing.Color.Red, "Initial domain",
                    SymbolType.None,
                    null, false,
                    3f, 7);
                //
                minx = pxSigmaN.Min();
                // The current domain uses the X span of the initial domain, not the data range.
                maxx = pxSigmaN.Max();
                // Back to base force, as for the initial domain.
                minx = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(minx), sigmafigurecheck);
                maxx = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(maxx), sigmafigurecheck);
                if (ComboBoxSigmaN.SelectedIndex == 0)
                {
                    maxx = maxx * _selectedSpring.Area;
                    minx = minx * _selectedSpring.Area;
                }
                // Starts from the initial-domain arrays. BackBoneCurveCurrent gets them by ref
                // together with the working step's (N, F), and a null result skips the gray curve.
                double[] pSigmaNCurr = pxSigmaN, pyCurr = py;
                spr.BackBoneCurveCurrent(ref pSigmaNCurr, ref pyCurr, minx, maxx, new double[] { list[_selectedAnalysisState.StepId(_SelectedAnalysis)].N, 
                    list[_selectedAnalysisState.StepId(_SelectedAnalysis)].F });
                if (ComboBoxSigmaN.SelectedIndex == 0)
                {
                    maxx = maxx / _selectedSpring.Area;
                    minx = minx / _selectedSpring.Area;
                }
                // Final minx and maxx are in display units, ready for the axis limits below.
                minx = Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(minx), sigmafigurecheck);
                maxx = Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(maxx), sigmafigurecheck);
                // Same per-point conversion as for the initial domain, then drawn in gray.
                if (pSigmaNCurr != null && pyCurr != null)
                {
                    for (int i = 0; i < pSigmaNCurr.Length; i++)
                    {
                        if (ComboBoxSigmaN.SelectedIndex == 1)
                            pSigmaNCurr[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(pSigmaNCurr[i]), Tipi.DimensionalFigureEnum.Force));
                        else
                            pSigmaNCurr[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(pSigmaNCurr[i] / _selectedSpring.Area), Tipi.DimensionalFigureEnum.Stress));
                        if (ComboBoxY.SelectedIndex == 1)
                            pyCurr[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(pyCurr[i]), Tipi.DimensionalFigureEnum.Force));
                        else
                            pyCurr[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(pyCurr[i] / _selectedSpring.Area), Tipi.DimensionalFigureEnum.Stress));
                    }
                    GrapichsUserControlForceN.AddCurve(
                        pSigmaNCurr, pyCurr, System.Drawing.Color.Gray, "Current domain",
                        SymbolType.None,
                        null, false,
                        2f, 7);
                }
                // Widens the limits by 10%: -100..200 becomes -110..220, while a positive minimum
                // moves up, e.g. 50 becomes 55.
                minx *= 1.1;
                maxx *= 1.1;
                miny *= 1.1;
                maxy *= 1.1;
                // Equal limits would give an empty axis range, so the graph sizes itself
                // automatically instead.
                if (minx == maxx)
                    GrapichsUserControlForceN.SetSize();
                else
                    GrapichsUserControlForceN.SetAxisLimits(
                        false, false,
                        minx, maxx,
                        miny, maxy);
            }
            else
            {
                // Other springs start from the force–displacement graph's displayed range.
                GrapichsUserControlForceDisp.ExtremeValues(out minx, out maxx, out miny, out maxy);
                Tipi.DimensionalFigureEnum figurecheck;
                // In strain mode the range is taken as strain and multiplied by the length to give
                // displacements: -0.01..0.02 with Length 2 gives -0.02..0.04 when strain needs no
                // unit conversion.
                if (ComboBoxX.SelectedIndex == 0)
                    figurecheck = Tipi.DimensionalFigureEnum.Strain;
                else
                    figurecheck = Tipi.DimensionalFigureEnum.Length;
                minx = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(minx), figurecheck);
                maxx = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(maxx), figurecheck);
                if (ComboBoxX.SelectedIndex == 0)
                {
                    maxx = maxx * _selectedSpring.Length;
                    minx = minx * _selectedSpring.Length;
                }
                double[] px, py;
                // The backbone is computed in base displacement and force over that range.
                spr.BackBoneCurve(out px, out py, minx, maxx);
                if (ComboBoxX.SelectedIndex == 0)
                {
                    maxx = maxx / _selectedSpring.Length;
                    minx = minx / _selectedSpring.Length;
                }
                // minx and maxx return to display units for the axis limits; miny and maxy are
                // still the displayed Y extremes.
                minx = Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(minx), figurecheck);
                maxx = Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(maxx), figurecheck);
                // Converts each backbone point as ShowSpringResponse does: U or U/Length, and F or
                // F/Area as a stress.
                for (int i = 0; i < px.Length; i++)
                {
                    if (ComboBoxX.SelectedIndex == 1)
                        px[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(px[i]), Tipi.DimensionalFigureEnum.Length));
                    else
                        px[i] = Convert.ToDouble(Convert.ToSingle(px[i] / _selectedSpring.Length));
                    if (ComboBoxY.SelectedIndex == 1)
                        py[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(py[i]), Tipi.DimensionalFigureEnum.Force));
                    else
                        py[i] = Convert.ToDouble(Units.UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(py[i]  / _selectedSpring.Area), Tipi.DimensionalFigureEnum.Stress));
                }
                // Red line without symbols, drawn over the response curve.
                GrapichsUserControlForceDisp.AddCurve(
                    px, py, System.Drawing.Color.Red, "BackBoneCurve",
                    SymbolType.None,
                    null, false,
                    3f, 7);
                // Equal X limits fall back to automatic sizing.
                if (minx == maxx)
                    GrapichsUserControlForceDisp.SetSize();
                else
                    GrapichsUserControlForceDisp.SetAxisLimits(
                        true, false,
                        minx, maxx,
                        miny, maxy);
            }
        }
        /// <summary>
        /// Table view: hides both graphs and the skeleton toggle, and the button then offers the
        /// graph.
        /// </summary>
        private void ToggleButton1_Checked(object sender, RoutedEventArgs e)
        {
            GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Collapsed;
            GrapichsUserControlForceN.Visibility = System.Windows.Visibility.Collapsed;
            ToogleButtonSkeletonCurve.Visibility = System.Windows.Visibility.Collapsed;
            ListView1.Visibility = System.Windows.Visibility.Visible;
            ToogleButton1.Content = "Show graph";
        }
        private void ToogleButton1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Nothing changes until a spring is selected.
            if (_selectedSpring != null)
            {
                // SpringCoulomb02 and SpringCoulomb03 show both graphs; other springs show only
                // the force–displacement graph.
                if (_selectedSpring is Objects.SpringCoulomb02 ||
                    _selectedSpring is Objects.SpringCoulomb03)
                {
                    GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Visible;
                    GrapichsUserControlForceN.Visibility = System.Windows.Visibility.Visible;
                    this.GrapichsUserControlForceDisp.SetSize();
                    this.GrapichsUserControlForceN.SetSize();
                }
                else
                {
                    GrapichsUserControlForceDisp.Visibility = System.Windows.Visibility.Visible;
                    this.GrapichsUserControlForceDisp.SetSize();
                    GrapichsUserControlForceN.Visibility = Visibility.Collapsed;
                }
                // Graph view: the skeleton toggle returns, the table hides, and the button then
                // offers the table.
                ToogleButtonSkeletonCurve.Visibility = System.Windows.Visibility.Visible;
                ListView1.Visibility = System.Windows.Visibility.Collapsed;
                ToogleButton1.Content = "Show table";
            }
        }
        private void ToogleButtonSkeletonCurve_Checked(object sender, RoutedEventArgs e)
        {
            // Both toggle states redraw; ShowBackboneCurve reads the new IsChecked to add or omit
            // the backbone.
            ShowSpringResponse(_selectedSpring, IdSpringSelected, (bool)ToogleButtonSkeletonCurve.IsChecked);
        }
        private void ToogleButtonSkeletonCurve_Unchecked(object sender, RoutedEventArgs e)
        {
            ShowSpringResponse(_selectedSpring, IdSpringSelected, (bool)ToogleButtonSkeletonCurve.IsChecked);
        }
        /// <summary>
        /// Makes the chosen executed state current: the spinner's maximum becomes its last step,
        /// the increment StepSave and the value that last step. The map and the response are then
        /// redrawn.
        /// </summary>
        private void ComboBoxAnalysis_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Stays silent until init has cleared the flag.
            if (_suspendEvents) return;
            // Tag holds the AnalysisState stored by init.
            AnalysisState state = (ComboBoxAnalysis.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag as AnalysisState;
            _selectedAnalysisState.CopyFrom(state);
            _SelectedAnalysis = AnalysesExecuted[_selectedAnalysisState.Key];
            this.DecimalUpDownStep.Maximum = Convert.ToDecimal(state.Step);
            this.DecimalUpDownStep.Increment = Convert.ToDecimal(_SelectedAnalysis.StepSave);
            this.DecimalUpDownStep.Value = state.Step;
            // The map is refreshed first because it may choose _selectedSpring, which
            // ShowSpringResponse needs.
            Refresh_GrapichsUserControl1();            
            ShowSpringResponse(_selectedSpring, IdSpringSelected, (bool)ToogleButtonSkeletonCurve.IsChecked);
        }
        /// <summary>
        /// Moves the working step. For interfaces, the element's spring states are reloaded at that
        /// step into _el so the map's colours and values follow; errors there are ignored. The
        /// response graphs are redrawn every time to move the highlighted point.
        /// </summary>
        private void DecimalUpDownStep_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Runs before any check, so the working step follows the spinner even when no spring
            // is selected.
            _selectedAnalysisState.Step = Convert.ToInt32(this.DecimalUpDownStep.Value);
            try
            {
                if (_selectedSpring != null)
                {
                    if (_el is Objects.Interface || _el is Objects.InterfaceMF)
                    {
                        // _el is passed by ref, and the purpose of the selected spring chooses
                        // which states are reloaded, with _stepMax as the bound.
                        DBModelManager.dbOutputManager.UpdateSpringStates(_selectedAnalysisState.Key, _selectedAnalysisState.Combination,
                                _selectedAnalysisState.Step, _stepMax, ref _el, _selectedSpring.SpringPurpose);
                        Refresh_GrapichsUserControl1();
                    }
                }
            } catch {  }
            // Redrawn whether or not the map update succeeded.
            ShowSpringResponse(_selectedSpring, IdSpringSelected, (bool)this.ToogleButtonSkeletonCurve.IsChecked);
        }
        private void ComboBoxX_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // IsLoaded guards against the SelectedIndex changes the constructor makes before
            // loading.
            if (!this.IsLoaded)
                return;
            ShowSpringResponse(_selectedSpring, IdSpringSelected,
                        (bool)ToogleButtonSkeletonCurve.IsChecked);
        }
        private void ComboBoxY_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same guard as ComboBoxX: changes made before loading are ignored.
            if (!this.IsLoaded)
                return;
            ShowSpringResponse(_selectedSpring, IdSpringSelected,
                        (bool)ToogleButtonSkeletonCurve.IsChecked);
        }
        private void ComboBoxSigmaN_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Same guard; the redraw moves the normal-force graph between normal stress and N.
            if (!this.IsLoaded)
                return;
            ShowSpringResponse(_selectedSpring, IdSpringSelected,
                        (bool)ToogleButtonSkeletonCurve.IsChecked);
        }
    }
}
