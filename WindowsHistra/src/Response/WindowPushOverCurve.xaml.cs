using ZedGraph;

using ModelLibrary;
using ModelManagement.Analyses;
using ResourcesManager;
using System.Collections.Generic;
using UtilityLibrary;
using UtilityLibrary.Units;

namespace WindowsHistra.Response
{

    /// <summary>
    /// Window viewing the push over curve from an already executed nonlinear analysis. This is the method with which a model point is chosen.
    /// </summary>
    public partial class WindowPushOverCurve : System.Windows.Window
    {
        public int idCol;

        /// <summary>
        /// If true, the colours correspond to the report ones, otherwise to the GUI ones
        /// </summary>
        public bool fromReport = false;

        /// <summary>
        /// Boolean value that denotes whether there are available model points or not
        /// </summary>
        public bool CanShow
        {
            get { return _canShow; }
            set { _canShow = value; }
        }

        /// <summary>
        /// Boolean value that denotes whether there are available model points or not
        /// </summary>
        private bool _canShow = false;

        /// <summary>
        /// Boolean value that denotes whether an event is running or not
        /// </summary>
        private bool _suspendEvents = false;

        /// <summary>
        /// Sorted list of available model points
        /// </summary>
        private System.Collections.Generic.SortedList<int, Objects.Analyses.ModelPoint> ModelPoints = new System.Collections.Generic.SortedList<int, Objects.Analyses.ModelPoint>();

        /// <summary>
        /// Results directory for the .mcf model (outputDir/task.directory/model.res directory)
        /// </summary>
        private string _resultsDirectory = "";

        /// <summary>
        /// Specific analysis key for the current analysis model
        /// </summary>
        private int _analysisKey = 0;

        /// <summary>
        /// Specific load key for the current analysis model
        /// </summary>
        private int _combinationKey = 1;

        /// <summary>
        /// Specific model point key
        /// </summary>
        private int _modelPointKey = 0;

        /// <summary>
        /// Collections of the .mcf model
        /// </summary>
        private Collections _collections = null;

        /// <summary>
        /// PushOver curve response value: it could be chosen among, Force-displacement, Phase-displacement and Plastic system pushover
        /// </summary>
        private UtilityLibrary.Tipi.PushOverCurveType _type = UtilityLibrary.Tipi.PushOverCurveType.CurveSingleforce_displacement;

        /// <summary>
        /// List of total nonlinear analyses executed
        /// </summary>
        private System.Collections.Generic.SortedList<int, Objects.Analyses.Analysis> AnalysesExecuted;

        private Objects.Analyses.PushOverData _pushOverData = null;

        private string _pathUserDir = "";

        /// <summary>
        /// Minimum value of displacement in order to set initial x_axis limit for curve plotting
        /// </summary>
        private double _Xmin = -1;

        /// <summary>
        /// Maximum value of displacement in order to set initial x_axis limit for curve plotting
        /// </summary>
        private double _Xmax = 1;

        /// <summary>
        /// Minimum value of force in order to set initial y_axis limit for curve plotting
        /// </summary>
        private double _Ymin = -1;

        /// <summary>
        /// Maximum value of force in order to set initial y_axis limit for curve plotting
        /// </summary>
        private double _Ymax = 1;

        /// <summary>
        /// Pushover step for each plotting point
        /// </summary>
        private List<SpringResponseGridItem> myItems;

        private bool _isUserSetted;

        private string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT);
        private string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE);
        private string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE_LENGHT);

        public WindowPushOverCurve(ModelLibrary.Collections collections, string ResultsDirectory, int AnalysisKey, UtilityLibrary.Tipi.PushOverCurveType type)
        {
            // Events stay suspended until init finishes filling the combo boxes, so selection
            // changes made while loading do not redraw early.
            _suspendEvents = true;

            _collections = collections;
            _resultsDirectory = ResultsDirectory;
            _analysisKey = AnalysisKey;
            _combinationKey = 1;
            _type = type;

            // With no model points the window can still be constructed; the caller is expected to
            // check CanShow before showing it.
            if (_collections.ModelPoints.Count > 0)
            {
                _canShow = true;
            }
            else
            {
                _canShow = false;

                EventLoggerAndDebug.MessageBoxWindow.Show("Unable to show push-over curve because no model points are defined.", UtilityLibrary.Software.NameHiStrA,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, System.Windows.MessageBoxResult.OK);
            }

            InitializeComponent();
            this.Icon = ImageHelper.Icon;
        }

        /// <summary>
        /// Fills the combo boxes with events suspended, then draws once. Runs from Window_Loaded
        /// after the graph control is initialised.
        /// </summary>
        public void init()
        {
            _suspendEvents = true;

            // Set column headers
            // ****************
            this.GridViewControl.Columns[1].Header = "U [" + unit_len + "]";
            this.GridViewControl.Columns[2].Header = "F [" + unit_force + "]";
            this.GridViewControl.Columns[3].Header = "λ";
            this.GridViewControl.Columns[4].Header = "Ktang [" + unit_forcePerLen + "]";
            // ****************

            // Load model points
            // *****************
            int _primo = -1;

            // Combo index i maps to ModelPoints[i], so the two must be filled in the same order.
            foreach (var _modelpoint in _collections.ModelPoints.Collection.Values)
            {
                _primo++;

                _ = _collections.ModelPoints.Get(_modelpoint.Key).Point;
                comboBoxModelPoints.Items.Add(_modelpoint.ToString());
                ModelPoints.Add(_primo, _modelpoint);
            }

            // _modelPointKey is used as a combo index here, selecting the first point by default.
            comboBoxModelPoints.SelectedIndex = _modelPointKey;
            // *****************

            // Get nonlinear analyses
            // **********************

            AnalysesExecuted = _collections.GetNonLinearAnalysesExecuted();

            // Setting IsChecked raises Checked while events are suspended, so the handler clears
            // the chart and sets the type, but updateGraph returns at once.
            if (_type == UtilityLibrary.Tipi.PushOverCurveType.CurveBaseShear_displacement)
            {
                ToogleButton1.IsChecked = true;
            }

            if (AnalysesExecuted.Count > 0)
            {
                int _index = 0;
                _primo = -1;

                foreach (Objects.Analyses.Analysis _analysis in AnalysesExecuted.Values)
                {
                    foreach (Objects.Analyses.AnalysisState _state in _analysis.States.Values)
                    {
                        if (_state.IsExecuted())
                        {
                            var _item = new System.Windows.Controls.ComboBoxItem { Content = _analysis.GetName(_collections.LoadCombinations, _state.Combination), Tag = _state };
                            _primo += 1;

                            // Preselects the state matching the constructor's analysis key and
                            // combination 1; otherwise the first executed state is used.
                            if ((_analysis.Key == _analysisKey) && (_state.Combination == _combinationKey))
                            {
                                _index = _primo;
                            }

                            this.comboBoxAnalysis.Items.Add(_item);
                        }
                    }
                }

                this.comboBoxAnalysis.SelectedIndex = _index;
            }
            // **********************

            _suspendEvents = false;
            updateGraph();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            init();
            SetSize();
        }

        private void Window_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Resizes arriving before init completes are ignored; Window_Loaded sizes the chart
            // afterwards.
            if (_suspendEvents) return;
            SetSize();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GrapichsUserControl1.Clear();
        }

        private void SetSize()
        {
            GrapichsUserControl1.SetSize(0, 0);
        }

        private void comboBoxAnalysis_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            updateGraph();
        }

        /// <summary>
        /// When you click an existing curve, visualize a pop-up that gives you the selected analysis step
        /// </summary>
        private void GrapichsUserControl1_MouseClickOnPoint(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Get the data object linked to the GUI
            int _pushOverStep = e.PointIndex * ((Objects.Analyses.Analysis)e.Tag).StepSave;

            // Set the tooltip text on the basis of CB/F-U curve 
            if (!GrapichsUserControl1.IsCb)
            {
                GrapichsUserControl1.ToolTipInMouseClick = string.Format(
                    "Step={0}; U={1} {2}; F={3} {4}", _pushOverStep,
                    e.MousePosition.X, unit_len,
                    e.MousePosition.Y, unit_force);
            }
            else
            {
                GrapichsUserControl1.ToolTipInMouseClick = string.Format(
                    "Step={0}; U={1} {2}; λ={3}", _pushOverStep,
                    e.MousePosition.X, unit_len,
                    e.MousePosition.Y);
            }
        }

        private void GrapichsUserControl1_SetAxisLabelEvent(object sender, System.EventArgs e)
        {
            // Set the right axis unit measure:
            if (GrapichsUserControl1.IsCb)
            {
                GrapichsUserControl1.SetAxisLabels("U [" + unit_len + "]", "λ = F/W", UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT, UtilityLibrary.Tipi.DimensionalFigureEnum.NONE);
            }
            else
            {
                GrapichsUserControl1.SetAxisLabels("U [" + unit_len + "]", "F [" + unit_force + "]", UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT, UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE);
            }
        }

        private void comboBoxModelPoints_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            updateGraph();
        }

        /// <summary>
        /// if _suspendEvents is False it Updates the graph when the viewing parameters or the response type are changed by the user
        /// </summary>
        private void updateGraph()
        {
            // Skipped while init is filling controls; init calls this once it finishes.
            if (_suspendEvents) return;

            if ((comboBoxAnalysis.SelectedItem as System.Windows.Controls.ComboBoxItem) != null && (comboBoxAnalysis.SelectedItem as System.Windows.Controls.ComboBoxItem).Tag != null)
            {
                Objects.Analyses.AnalysisState AnalysisState = ((System.Windows.Controls.ComboBoxItem)comboBoxAnalysis.SelectedItem).Tag as Objects.Analyses.AnalysisState;

                // Firstly, it has to get the reference weight...
                double _ter = AnalysisState.Fo;

                // Sometimes when the reference load is update for an old version of a model, we loose the correct
                // value in the database ... so, we get it from the old, but still working way :)
                if (_ter == 0) _ter = AnalysesDefinitionOperations.GetW_OldWay(_collections, AnalysisState, _resultsDirectory);

                // If it is unavailable...
                if (_ter == 0)
                {
                    if (_type == UtilityLibrary.Tipi.PushOverCurveType.CurveBaseShear_displacement)
                    {
                        EventLoggerAndDebug.MessageBoxWindow.Show("Unable to show push-over curve in terms of load multiplier (Cb) because reference load value is zero", UtilityLibrary.Software.NameHiStrA,
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, System.Windows.MessageBoxResult.OK);

                        // Falls back to the force curve only while the λ curve was requested; the
                        // toggle remains checked.
                        _type = UtilityLibrary.Tipi.PushOverCurveType.CurveSingleforce_displacement;
                    }

                    ToogleButton1.Visibility = System.Windows.Visibility.Collapsed;
                    // With no usable reference load the toggle is hidden and _ter becomes 1, so
                    // the λ column equals F and no division by zero occurs.
                    _ter = 1.0;
                }
                else
                {
                    // Convert it into the current unit of measure
                    _ter = UnitsManagement.UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(_ter), UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE);
                }

                // Retrieve index analysis and combination selected by user 
                // --------------------------------------------------------
                _analysisKey = AnalysisState.Key;
                // The analysis is looked up by AnalysisState.Key, so the selected state's key must
                // exist in AnalysesExecuted or an exception is thrown.
                Objects.Analyses.Analysis _analysis = AnalysesExecuted[AnalysisState.Key];
                int _combination = AnalysisState.Combination;
                // --------------------------------------------------------

                int keyModelPoint = ModelPoints[comboBoxModelPoints.SelectedIndex].Key;

                // if analysis is valid then continue...
                if (_analysis != null)
                {
                    myItems = new List<SpringResponseGridItem>();
                    // The source is detached before rebuilding so the list never shows a stale
                    // collection.
                    this.ListView1.ItemsSource = null;

                    double[] _displacements;
                    double[] _forces;
                    double tangentUnitStiffness = 0;

                    System.Drawing.Color _color;

                    if (fromReport)
                    {
                        // For creating the report with the number of colors defined in the LAST report:
                        if (UtilityLibrary.DefaultValues.reportColors.Length == this.idCol) this.idCol = 0;

                        _color = UtilityLibrary.DefaultValues.reportColors[this.idCol++];
                    }
                    else
                    {
                        // For creating the report with a fixed number of colors:
                        if (UtilityLibrary.DefaultValues.Colors.Length == this.idCol) this.idCol = 0;

                        _color = UtilityLibrary.DefaultValues.Colors[this.idCol++];
                    }

                    string _label;

                    switch (_type)
                    {
                        case UtilityLibrary.Tipi.PushOverCurveType.CurveSingleforce_displacement:
                            // Combination force/top displacement
                            Title = "Pushover curve response";

                            _label = _analysis.GetName(_collections.LoadCombinations, _combination) + "_MPt(" + keyModelPoint.ToString() + ")";

                            GrapichsUserControl1.Set(Title, "U [" + unit_len + "]", "F [" + unit_force + "]", Title,
                                UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT, UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, false, false);

                            GrapichsUserControl1.ShowLegend(true);

                            ToogleButton1.Content = "Show λ/Disp curve";

                            Microsoft.Xna.Framework.Vector3 Direction = _analysis.GetDirection();

                            // Get the values stored from the DB
                            DBModelManager.dbOutputManager.GetPushOverDataFromDB(_analysis.Key, _combination, keyModelPoint, Direction, out _displacements, out _forces);

                            // An empty result or mismatched arrays leave the table empty and the
                            // chart without a curve, since the arrays are indexed in pairs below.
                            if (_displacements.Length == 0 || _displacements.Length != _forces.Length) break;

                            // I get the first force and diplacement value to plot the curve from the zero:
                            double _startDisplacement = _displacements[0];
                            double _startForce = _forces[0];

                            // Set the x lentgh measure unit and forces and put the curve in the zero position:
                            for (int i = 0; i < _forces.Length; i++)
                            {
                                // Both series are shifted so the curve starts at the origin, and
                                // the shift happens before unit conversion so base-unit values are
                                // subtracted. Example: F = [120, 170] becomes [0, 50].
                                _forces[i] = _forces[i] - _startForce;
                                _displacements[i] = _displacements[i] - _startDisplacement;
                                // Going through float drops precision below about seven
                                // significant digits, which also affects the Ktang values computed
                                // from these arrays.
                                _displacements[i] = UnitsManagement.UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(_displacements[i]), UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT);
                                _forces[i] = UnitsManagement.UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(_forces[i]), UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE);
                            }

                            // setting _pushOverData to be able to iterate over curve points:
                            _pushOverData = new Objects.Analyses.PushOverData(_displacements, _forces, _ter);

                            for (int ii = 0; ii < _forces.Length; ii++)
                            {
                                // The first row has no previous point, so it borrows the slope of
                                // the first segment; a zero-length segment keeps the previous
                                // row's Ktang instead of dividing by zero. The row-0 branch does
                                // not guard a zero first step in displacement, so it can yield
                                // infinity or NaN.
                                if (ii > 0 && _displacements[ii] - _displacements[ii - 1] != 0)
                                {
                                    tangentUnitStiffness = (_forces[ii] - _forces[ii - 1]) / (_displacements[ii] - _displacements[ii - 1]);
                                }
                                else if (ii == 0 && _forces.Length > 1)
                                {
                                    // Example: U = [0, 2, 4] and F = [0, 10, 16] give Ktang 5 for
                                    // rows 0 and 1 and 3 for row 2.
                                    tangentUnitStiffness = (_forces[1] - _forces[0]) / (_displacements[1] - _displacements[0]);
                                }

                                // Step is the saved-result index times StepSave, so with StepSave
                                // 5 the rows read 0, 5, 10. λ is the shifted force over the
                                // reference load, e.g. F = 250 with _ter = 1000 gives 0.2500.
                                myItems.Add(new SpringResponseGridItem { Step = (_analysis.StepSave * ii).ToString(), U = _displacements[ii].ToString(), F = _forces[ii].ToString(), Phase = (_forces[ii] / _ter).ToString("F4"), Ktang = tangentUnitStiffness.ToString() });
                            }

                            GrapichsUserControl1.AddCurve(_displacements, _forces, _color, _label, SymbolType.Circle, _analysis, true, 2f, 7f, false, false, _ter, System.Drawing.Drawing2D.DashStyle.Solid);
                            GrapichsUserControl1.SetSize(0, 0);
                            this.ListView1.ItemsSource = myItems; break;

                        case UtilityLibrary.Tipi.PushOverCurveType.CurveBaseShear_displacement:
                            // Combination load/top displacement...
                            Title = "Pushover curve response";

                            _label = _analysis.GetName(_collections.LoadCombinations, _combination) + "_MPt(" + keyModelPoint.ToString() + ")";

                            GrapichsUserControl1.Set(Title, "U [" + unit_len + "]", "λ", Title,
                                UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT, UtilityLibrary.Tipi.DimensionalFigureEnum.NONE, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, false);

                            GrapichsUserControl1.ShowLegend(true);

                            ToogleButton1.Content = "Show Force/Disp curve";

                            if (_ter != 0)
                            {
                                Microsoft.Xna.Framework.Vector3 _direction = _analysis.GetDirection();

                                // Get the values stored from the DB
                                DBModelManager.dbOutputManager.GetPushOverDataFromDB(_analysis.Key, _combination, keyModelPoint, _direction, out _displacements, out _forces);

                                if (_displacements.Length == 0 || _displacements.Length != _forces.Length) break;

                                // I get the first force and diplacement value to plot the curve from the zero:
                                double _Xterm = _displacements[0];
                                double _Yterm = _forces[0];

                                // Set the x lentgh measure unit and forces and put the curve in the zero position:
                                for (int i = 0; i < _forces.Length; i++)
                                {
                                    _forces[i] = _forces[i] - _Yterm;
                                    _displacements[i] = _displacements[i] - _Xterm;
                                    _displacements[i] = UnitsManagement.UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(_displacements[i]), UtilityLibrary.Tipi.DimensionalFigureEnum.LINEAR_DISPLACEMENT);
                                    _forces[i] = UnitsManagement.UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(_forces[i]), UtilityLibrary.Tipi.DimensionalFigureEnum.FORCE);
                                }

                                // setting _pushOverData to be able to iterate over curve points:
                                _pushOverData = new Objects.Analyses.PushOverData(_displacements, _forces, _ter);

                                for (int ii = 0; ii < _forces.Length; ii++)
                                {
                                    if (ii > 0 && _displacements[ii] - _displacements[ii - 1] != 0)
                                    {
                                        tangentUnitStiffness = (_forces[ii] - _forces[ii - 1]) / (_displacements[ii] - _displacements[ii - 1]);
                                    }
                                    else if (ii == 0 && _forces.Length > 1)
                                    {
                                        tangentUnitStiffness = (_forces[1] - _forces[0]) / (_displacements[1] - _displacements[0]);
                                    }

                                    myItems.Add(new SpringResponseGridItem { Step = (_analysis.StepSave * ii).ToString(), U = _displacements[ii].ToString(), F = _forces[ii].ToString(), Phase = (_forces[ii] / _ter).ToString("F4"), Ktang = tangentUnitStiffness.ToString() });
                                }

                                // This passes the analysis looked up by the key set above, which
                                // is the same analysis as _analysis.
                                GrapichsUserControl1.AddCurve(_displacements, _forces, _color, _label, SymbolType.Circle, AnalysesExecuted[_analysisKey], true, 2f, 7f, false, false, _ter, System.Drawing.Drawing2D.DashStyle.Solid);
                                GrapichsUserControl1.SetSize(0, 0);
                                this.ListView1.ItemsSource = myItems; break;
                            }
                            break;
                    }
                }
            }
        }

        private void ToggleButton1_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            _type = UtilityLibrary.Tipi.PushOverCurveType.CurveBaseShear_displacement;
            // The chart is cleared before redrawing, since updateGraph adds a curve without
            // removing earlier ones.
            GrapichsUserControl1.Clear();
            comboBoxModelPoints_SelectionChanged(sender, null);
        }

        private void ToogleButton1_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            _type = UtilityLibrary.Tipi.PushOverCurveType.CurveSingleforce_displacement;
            GrapichsUserControl1.Clear();
            comboBoxModelPoints_SelectionChanged(sender, null);
        }

        public Objects.Others.ImageInfo CaptureCapacityCurves(double w, double h, string index, string _caption)
        {
            Objects.Others.ImageInfo _ime = new Objects.Others.ImageInfo();

            // The images directory is created if missing so the capture can write its file.
            string _path = ModelLibrary.Model.GetImagesReportDir();
            if (!System.IO.Directory.Exists(_path)) System.IO.Directory.CreateDirectory(_path);

            _ime.Caption = _caption;
            _ime.filePath = _path + "capacitycurves_" + index + ".png";

            // Resizes the chart to the requested report size before capture.
            GrapichsUserControl1.SetSize(w, h);
            GrapichsUserControl1.CaptureImage(_ime.filePath);

            return _ime;
        }
    }

}
