/*
 * Shows a chart of the reaction forces or moments of a group of objects against the analysis step,
 * for one executed nonlinear analysis state, with one curve for each of X, Y and Z. The
 * constructor checks the analysis key and group, copies the requested state and sets CanShow. On
 * load, init fills the analysis selector, and its selection handler redraws through updateGraph.
 * updateGraph calls AddCurve for each direction, which reads step, force and moment arrays through
 * GetValues, plots them, marks the current step and writes that step's values into the six unit
 * controls. _suspendEvents keeps control handlers idle until init has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Xna.Framework;

using Objects.Analyses;
using Objects.Loads;
using Objects.Object;

using EventLoggerAndDebug;

using UtilityLibrary;
using UtilityLibrary.Tipi;

using IDEcontrols.CustomStandard;

using ModelLibrary;

using ModelManagement;
using ResourcesManager;
using Units = UtilityLibrary.Units;

namespace WindowsHistra.Response
{
    public partial class WindowThrustCurve : Window
    {

        // Unit management
        string unit_len = Units.UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
        /// <summary>
        /// Unit symbols are read once, when the window is built, from the default unit set and then
        /// used in the axis labels made by GetLabel.
        /// </summary>
        string unit_force = Units.UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
        string unit_moment = Units.UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Moment);

        /// <summary>
        /// Index into DefaultValues.Colors for the next curve; AddCurve wraps it back to 0 after 3,
        /// so X, Y and Z get the first three colours in turn.
        /// </summary>
        int idCol = 0;
        /// <summary>
        /// Stays false when the constructor returns early, and InitializeComponent is then skipped,
        /// so the caller must check CanShow before showing the window.
        /// </summary>
        private bool _canShow;
        private bool _suspendEvents;
        /// <summary>
        /// Holds its own copy of the chosen state, filled with CopyFrom; the selection and step
        /// handlers change this copy rather than the analysis's stored state.
        /// </summary>
        private AnalysisState _selectedAnalysisState = new AnalysisState();
        private String _resultsDirectory;

        private double _Xmin = -1;
        private double _Xmax = 1;
        private double _Ymin = -1;
        private double _Ymax = 1;

        private Collections _collections = null;
        private SortedList<int, Analysis> AnalysesExecuted = null;
        private SortedList<int, LoadCombination> LoadCombinations = null;
        private bool _isUserSetted = false;
        private ElementTypeEnum _typeElem = ElementTypeEnum.Frame;

        public bool CanShow { get { return _canShow; } set { _canShow = value; } }

        GroupObjects _grupObjs = null;

        public WindowThrustCurve(Collections collections, string ResultsDirectory, int AnalysisKey, int Combination,
            int Step, int KeyGroup, ElementTypeEnum TypeElem)
        {
            // Set first so that handlers raised while the XAML loads and while init sets the
            // response selector do nothing; only init clears it.
            _suspendEvents = true;

            _collections = collections;
            _resultsDirectory = ResultsDirectory;

            _typeElem = TypeElem;

            if (!collections.Analyses.ContainsKey(AnalysisKey))
            {
                MessageBoxWindow.Show("Unable to show the required results: select an analysis from response control", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);
                _canShow = false;
                return;
            }

            if (collections.Templates.ContainsKey(KeyGroup)) _grupObjs = collections.Templates[KeyGroup] as GroupObjects;
            else
            {
                MessageBoxWindow.Show("Unable to show results: the selected element doesn't belong to a group object", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, 0, 0);
                _canShow = false;
                return;
            }

            // Assumes the analysis has a state for Combination; only the analysis key is checked
            // above.
            this._selectedAnalysisState.CopyFrom(collections.Analyses[AnalysisKey].States[Combination]);

            _canShow = true;

            InitializeComponent();

            Icon = ImageHelper.Icon;
        }

        public void init()
        {
            // Set while events are still suspended, so choosing Force as the default does not
            // redraw before analyses are loaded.
            comboBoxResponse.SelectedIndex = 0;

            _suspendEvents = false;

            // If no executed nonlinear analyses are found, the method returns with events enabled
            // and an empty analysis selector.
            AnalysesExecuted = _collections.GetNonLinearAnalysesExecuted();
            this.LoadCombinations = _collections.LoadCombinations;

            if (AnalysesExecuted.Count <= 0) return;

            // i_Ind stays 0 when no listed state matches the requested one, so the first entry is
            // selected; e.g. two executed states in the first analysis and one in the second give
            // positions 0, 1, 2, and a match on the third sets i_Ind to 2.
            int i_Ind = 0;
            int PosInd = -1;
            foreach (Analysis item in AnalysesExecuted.Values)
            {
                foreach (AnalysisState state in item.States.Values)
                {
                    if (state.IsExecuted())
                    {
                        ComboBoxItem ii = new ComboBoxItem() { Content = item.GetName(this.LoadCombinations, state.Combination), Tag = state };
                        PosInd++;

                        if (item.Key == _selectedAnalysisState.Key && state.Combination == _selectedAnalysisState.Combination)
                        {
                            i_Ind = PosInd;
                        }
                        comboBoxAnalysis.Items.Add(ii);
                    }
                }
            }

            // Setting the index raises comboBoxAnalysis_SelectionChanged, which draws the first
            // chart.
            comboBoxAnalysis.SelectedIndex = i_Ind;
        }

        #region Eventi

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The graph control is loaded before init, because init's selection draws curves on
            // it.
            GrapichsUserControl1.UserControl_Loaded(sender, e);

            init();

            this.SetSize();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            SetSize();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.GrapichsUserControl1.Clear();
        }

        private void SetSize()
        {
            this.GrapichsUserControl1.SetSize(0, 0);
        }

        #endregion

        private void comboBoxAnalysis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped while _suspendEvents is set.
            if (_suspendEvents)
                return;

            ComboBoxItem c = comboBoxAnalysis.SelectedItem as ComboBoxItem;

            if (c != null && c.Tag != null)
            {
                AnalysisState ast = c.Tag as AnalysisState;
                Analysis aa = AnalysesExecuted[ast.Key];

                _selectedAnalysisState.CopyFrom(ast);
                // The spinner range ends at the selected state's step, and it moves in steps of
                // the analysis's StepSave.
                DecimalUpDownStep.Maximum = ast.Step;
                DecimalUpDownStep.Increment = aa.StepSave;
                DecimalUpDownStep.Value = ast.Step;
            }

            // The old curves are cleared before updateGraph draws the new selection.
            GrapichsUserControl1.Clear();

            updateGraph();
        }

        private void GrapichsUserControl1_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // The X coordinate is cut to a whole step number for the tooltip, e.g. 12.7 shows as
            // Step=12.
            int step = (int)e.MousePosition.X;

            GrapichsUserControl1.ToolTipInMouseClick = String.Format("Step={0}; Y={1}", step, e.MousePosition.Y);
        }

        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {
        }

        #region Eventi Controlli

        private void comboBoxResponse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents)
                return;

            updateGraph();
        }

        #endregion

        private double[] GetValues(AnalysisState st, DirectionEnum dir, GroupObjects _grupObjs, WindowResponseTypeEnum responseTypeEnum,
            out Vector3? G, ref string ErrMsg)
        {
            // Asks first for results of all element types; if none come back, it asks again for
            // frame elements only. The _typeElem field is overwritten on each call, so after a
            // call it holds the last type tried.
            _typeElem = ElementTypeEnum.All;
            double[] ret = ResponseOperations.GetValues(_collections, AnalysesExecuted[st.Key], st, dir, _resultsDirectory,
                _grupObjs, responseTypeEnum, _typeElem, 
                null,
                out G, out ErrMsg);

            if (ret == null)
            {
                _typeElem = ElementTypeEnum.Frame;

                ret = ResponseOperations.GetValues(_collections, AnalysesExecuted[st.Key], st, dir, _resultsDirectory,
                _grupObjs, responseTypeEnum, _typeElem, 
                null,
                out G, out ErrMsg);
            }

            if (ret == null)
            {
                // Reached only when both attempts return null, so the message names the frame
                // type.
                ErrMsg = "there aren't " + _typeElem.ToString() + " elements in " + (_grupObjs != null ? _grupObjs.Name : "") + " group";
            }

            return ret;
        }

        private String GetTitle(Analysis SelectedAnalysis, int Combination, int Parameter)
        {
            return SelectedAnalysis.GetName(LoadCombinations, Combination);
        }

        private string GetLabel(WindowResponseTypeEnum WindowResponseType)
        {
            // Unknown response types give an empty label.
            string label = "";
            switch (WindowResponseType)
            {
                case WindowResponseTypeEnum.Step:
                    label = "Step";
                    break;
                case WindowResponseTypeEnum.Time:
                    label = "Time";
                    break;
                case WindowResponseTypeEnum.Displacement:
                    label = "U [" + unit_len + "]";
                    break;
                case WindowResponseTypeEnum.Force:
                    label = "F [" + unit_force + "]";
                    break;
                case WindowResponseTypeEnum.Moment:
                    label = "M [" + unit_moment + "]";
                    break;
                default:
                    break;
            }
            return label;
        }

        private void updateGraph()
        {
            Analysis SelectedAnalysis = null;
            // TryGetValue leaves SelectedAnalysis null when the key is not among the executed
            // analyses, and nothing is drawn.
            AnalysesExecuted.TryGetValue(_selectedAnalysisState.Key, out SelectedAnalysis);

            if (SelectedAnalysis != null)
            {
                String title = GetTitle(SelectedAnalysis, this._selectedAnalysisState.Combination, 3);
                this.Title = title;

                DimensionalFigureEnum figg = DimensionalFigureEnum.Force;
                WindowResponseTypeEnum wrte = WindowResponseTypeEnum.Force;

                // Index 1 of the response selector plots moments; any other index plots forces.
                if(comboBoxResponse.SelectedIndex == 1)
                {
                    wrte = WindowResponseTypeEnum.Moment;
                    figg = DimensionalFigureEnum.Moment;
                }

                GrapichsUserControl1.Set(title,
                    this.GetLabel(WindowResponseTypeEnum.Step),
                    this.GetLabel(wrte), 
                    title, default(DimensionalFigureEnum), 
                    figg,
                    false, true, true, true, false);

                GrapichsUserControl1.ShowLegend(true);
                GrapichsUserControl1.SetClearAll(false);

                // Cleared after the axis setup, so the three direction curves are added to an
                // empty chart.
                GrapichsUserControl1.Clear();

                AddCurve(DirectionEnum.X, wrte);
                AddCurve(DirectionEnum.Y, wrte);
                AddCurve(DirectionEnum.Z, wrte);

                GrapichsUserControl1.SetSize(0, 0);
            }
        }

        private void AddCurve(DirectionEnum Dir, WindowResponseTypeEnum WindowResponseType)
        {
            Analysis SelectedAnalysis = _collections.Analyses[_selectedAnalysisState.Key];
            double[] yD, yF, yM;
            string ErrMSg = "";

            Vector3? gg;

            // The X axis values are the step numbers, asked for without a group; force and moment
            // are always both read, so the unit controls can show both whatever is plotted.
            yD = GetValues(_selectedAnalysisState, Dir, null, WindowResponseTypeEnum.Step, out gg, ref ErrMSg);
            ErrMSg += "; ";
            yF = GetValues(_selectedAnalysisState, Dir, _grupObjs, WindowResponseTypeEnum.Force, out gg, ref ErrMSg);
            ErrMSg += "; ";
            yM = GetValues(_selectedAnalysisState, Dir, _grupObjs, WindowResponseTypeEnum.Moment, out gg, ref ErrMSg);
            ErrMSg += "; ";

            if (Dir == DirectionEnum.Z && WindowResponseType == WindowResponseTypeEnum.Moment)
            {
                // Added only once, on the Z pass, using the point returned by the last GetValues
                // call, the moment request, as the place where moments are taken.
                GrapichsUserControl1.Title += " (M at point " + Extensions.Print(gg.Value) + ")";
            }

            // Run checks

            if (yD == null || yF == null || yM == null)
            {
                // A null from any of the three requests stops this direction with a warning that
                // shows the collected error text.
                MessageBoxWindow.Show("Unable to show graph: " + ErrMSg, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);

                return;
            }

            // Skips the curve when there are no steps or the step and force arrays differ in
            // length.
            if (yD.Length == 0 || yD.Length != yF.Length)
                return;

            if(idCol == 3)
            {
                idCol = 0;
            }

            // idCol grows only when a curve is really drawn, so a skipped direction shifts the
            // colours of those after it.
            System.Drawing.Color colH = DefaultValues.Colors[idCol++];

            // The legend name is R or M followed by the lower-case direction, e.g. Rx or Mz.
            this.GrapichsUserControl1.AddCurve(yD,
                WindowResponseType == WindowResponseTypeEnum.Force ? yF : yM,
                colH, 
                (
                WindowResponseType == WindowResponseTypeEnum.Moment ? "M" : "R")+Dir.ToString().ToLower(), 
                ZedGraph.SymbolType.None, SelectedAnalysis, true, 2.0f, 7.0f);
            
            // The black circle marks the current step of the selected state, found with StepId, on
            // the plotted curve.
            if(WindowResponseType == WindowResponseTypeEnum.Moment)
            {
                this.GrapichsUserControl1.AddPoint(
                   yD[this._selectedAnalysisState.StepId(SelectedAnalysis)],
                   yM[this._selectedAnalysisState.StepId(SelectedAnalysis)],
                   System.Drawing.Color.Black,
                   20,
                   SelectedAnalysis, ZedGraph.SymbolType.Circle);
            } else
            {
                this.GrapichsUserControl1.AddPoint(
                   yD[this._selectedAnalysisState.StepId(SelectedAnalysis)],
                   yF[this._selectedAnalysisState.StepId(SelectedAnalysis)],
                   System.Drawing.Color.Black,
                   20,
                   SelectedAnalysis, ZedGraph.SymbolType.Circle);
            }

            // The current-step values are converted to base units only after plotting, so the
            // curve is drawn from the arrays as returned; only that one element is changed, and
            // Convert.ToSingle narrows it to float precision first.
            yF[this._selectedAnalysisState.StepId(SelectedAnalysis)] = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(yF[this._selectedAnalysisState.StepId(SelectedAnalysis)]), DimensionalFigureEnum.Force);
            yM[this._selectedAnalysisState.StepId(SelectedAnalysis)] = Units.UnitsManagement.UnitSetDefault.ConvertToBase(Convert.ToSingle(yM[this._selectedAnalysisState.StepId(SelectedAnalysis)]), DimensionalFigureEnum.Moment);

            // Each direction fills its own pair of reaction and moment controls.
            switch (Dir)
            {
                case DirectionEnum.X:
                    this.UnitsControlRx.Value = (float)yF[this._selectedAnalysisState.StepId(SelectedAnalysis)];
                    this.UnitsControlMx.Value = (float)yM[this._selectedAnalysisState.StepId(SelectedAnalysis)];
                    break;
                case DirectionEnum.Y:
                    this.UnitsControlRy.Value = (float)yF[this._selectedAnalysisState.StepId(SelectedAnalysis)];
                    this.UnitsControlMy.Value = (float)yM[this._selectedAnalysisState.StepId(SelectedAnalysis)];
                    break;
                case DirectionEnum.Z:
                    this.UnitsControlRz.Value = (float)yF[this._selectedAnalysisState.StepId(SelectedAnalysis)];
                    this.UnitsControlMz.Value = (float)yM[this._selectedAnalysisState.StepId(SelectedAnalysis)];
                    break;
            }
        }

        private void DecimalUpDownStep_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this._suspendEvents)
                return;

            // The spinner value becomes the state's step, so the marker and the six unit controls
            // follow the chosen step on the redraw that follows.
            this._selectedAnalysisState.Step = (int)DecimalUpDownStep.Value.Value;

            this.GrapichsUserControl1.Clear();

            this.updateGraph();
        }
    }
}
