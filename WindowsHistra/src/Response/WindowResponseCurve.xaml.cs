/*
 * Lets the user plot one result quantity against another for an executed nonlinear analysis state,
 * such as a model point's displacement against step, as a curve and a table of values.
 * Window_Loaded calls init, which fills the analysis, model point, group, element and direction
 * selectors of both axes while _suspendEvents is set, then calls updateGraph. Later selection
 * changes adjust which X or Y selectors are visible and, when the auto-add box is checked, call
 * updateGraph again; the add button calls it in every case. updateGraph reads each axis through
 * GetValues, which passes the selections to ModelManagement.ResponseOperations.GetValues, trims
 * both series to a common length, and sets the title and axis labels from GetTitle and GetLabel
 * before adding the curve and refilling the list view. Each curve is tagged with its Analysis, so
 * a click on a point can turn the point index back into a step number.
 */
using System;
using Microsoft.Xna.Framework;
using Objects;
using Objects.Analyses;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using UtilityLibrary;
using System.Windows.Controls;
using Objects.Object;
using UtilityLibrary.Tipi;
using ZedGraph;
using Objects.Template;
using UtilityLibrary.Units;
using UtilityLibrary.Matematics;
using EventLoggerAndDebug;
using ResourcesManager;
using IDEcontrols.CustomStandard;

#pragma warning disable CS0618

namespace WindowsHistra.Response
{
    /// <summary>
    /// Interaction logic for WindowResponseCurve.xaml
    /// </summary>
    public partial class WindowResponseCurve : Window
    {
        /// <summary>
        /// Index into DefaultValues.Colors of the colour for the next curve; updateGraph
        /// post-increments it and wraps it to 0 once it reaches the array length, so successive
        /// curves cycle through the palette.
        /// </summary>
        private int idCol;
        private bool _canShow;
        /// <summary>
        /// Set in the constructor and kept until init has filled every combo box; while it is set,
        /// updateGraph and most selection handlers return at once, so the many SelectedIndex
        /// assignments in init do not each redraw the graph.
        /// </summary>
        private bool _suspendEvents;
        private string _resultsDirectory;
        /// <summary>
        /// Analysis key passed by the caller; together with _combinationKey it decides which
        /// executed state init preselects in comboBoxAnalysis.
        /// </summary>
        private int _analysisKey;
        /// <summary>
        /// The constructor fixes this to 1, so the preselected state is combination 1 of the
        /// requested analysis.
        /// </summary>
        private int _combinationKey;
        /// <summary>
        /// Used by init as the starting SelectedIndex of both model point combo boxes, so it is a
        /// list position rather than a model point key.
        /// </summary>
        private int _modelPointKey;
        private ModelLibrary.Collections _collections;
        /// <summary>
        /// Nonlinear analyses with results, keyed by analysis key; updateGraph looks up the
        /// selected state's Key here to get the Analysis.
        /// </summary>
        private SortedList<int, Analysis> AnalysesExecuted;
        /// <summary>
        /// Rows for ListView1, rebuilt on each updateGraph call, so the table shows only the values
        /// of the latest curve.
        /// </summary>
        private List<SpringResponseGridItem> myItems;
        /// <summary>
        /// Maps a position in the model point combo boxes to its ModelPoint; init fills it in the
        /// same enumeration order as the combo items, and GetTitle relies on that order to turn a
        /// SelectedIndex into a model point key.
        /// </summary>
        private SortedList<int, ModelPoint> ModelPoints = new SortedList<int, ModelPoint>();
        private bool _isUserSetted;
        private string _pathUserDir = "";
        private double _Xmin = -1.0;
        private double _Xmax = 1.0;
        private double _Ymin = -1.0;
        private double _Ymax = 1.0;

        /// <summary>
        /// Unit symbols of the default unit set, read at construction; GetLabel reads them again on
        /// every call, so labels use the unit set in force when the curve is drawn.
        /// </summary>
        string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
        string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
        string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLength);
        string unit_moment = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Moment);

        /// <summary>
        /// Set to false by the constructor when the model has no model points, after a warning is
        /// shown; the window is still built either way.
        /// </summary>
        public bool CanShow
        {
            get { return _canShow; }
            set { _canShow = value; }
        }

        #region Initialization

        /// <summary>
        /// Stores the data source and results folder, sets the preselection to combination 1 of
        /// AnalysisKey and leaves events suspended; the selectors are filled later by init, called
        /// from Window_Loaded once the XAML controls exist.
        /// </summary>
        public WindowResponseCurve(ModelLibrary.Collections collections, string ResultsDirectory, int AnalysisKey)
        {
            _suspendEvents = true;

            _collections = collections;
            _resultsDirectory = ResultsDirectory;
            _analysisKey = AnalysisKey;
            _combinationKey = 1;

            // With zero model points CanShow becomes false and a warning is shown, but
            // InitializeComponent below still runs.
            if (_collections.ModelPoints.Count > 0)
            {
                _canShow = true;
            }
            else
            {
                _canShow = false;
                MessageBoxWindow.Show("Unable to show push-over curve because no model points are defined.", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }

            InitializeComponent();
        }

        /// <summary>
        /// Fills all selectors and tries to draw the first curve. It must run only once: a second
        /// call would append the same items to the combo boxes again and repeat the index keys in
        /// ModelPoints, and SortedList.Add throws on a duplicate key.
        /// </summary>
        public void init()
        {
            // Set again here because the SelectedIndex assignments below raise SelectionChanged
            // handlers, which would otherwise call updateGraph while the lists are only half
            // filled.
            _suspendEvents = true;

            // Position 0 of each direction box maps to DirectionEnum.None in GetDirectionEnum. The
            // Y parameter starts at list position 5. Any parameter handler raised here still sets
            // the initial visibility of the axis selectors, because those handlers check the flag
            // only after doing so.
            comboBoxDirectionX.SelectedIndex = 0;
            comboBoxDirectionY.SelectedIndex = 0;
            comboBoxParameterX.SelectedIndex = 0;
            comboBoxParameterY.SelectedIndex = 5;

            ComboBoxItem item;

            // cont becomes the zero-based position of each model point in the X combo box, and
            // that position is the key stored in ModelPoints.
            int cont = -1;

            foreach (var mp in _collections.ModelPoints.Collection.Values)
            {
                cont++;
                _ = _collections.ModelPoints.Get(mp.Key).Point;
                item = new ComboBoxItem { Content = mp.ToString(), Tag = mp };
                comboBoxModelPointsX.Items.Add(item);
                ModelPoints.Add(cont, mp);
            }

            // The Y list is built from the same enumeration, so the same index selects the same
            // model point on both axes and in ModelPoints.
            foreach (var mp in _collections.ModelPoints.Collection.Values)
            {
                _ = _collections.ModelPoints.Get(mp.Key).Point;
                item = new ComboBoxItem { Content = mp.ToString(), Tag = mp };
                comboBoxModelPointsY.Items.Add(item);
            }

            comboBoxModelPointsX.SelectedIndex = _modelPointKey;
            comboBoxModelPointsY.SelectedIndex = _modelPointKey;

            // Position 0 stands for the whole model and has a null Tag; updateGraph passes a null
            // group for it, and the group handlers treat position 0 as model point mode.
            item = new ComboBoxItem { Content = "Model", Tag = null };
            comboBoxGroupX.Items.Add(item);

            // Only templates whose purpose is TemplateObject are offered as groups, each tagged
            // with the template cast to GroupObjects.
            foreach (var t in _collections.Templates.Values)
            {
                switch (t.PurposeType)
                {
                    case TemplatePurposeTypeEnum.TemplateObject:
                        {
                            var s = t as GroupObjects;
                            item = new ComboBoxItem { Content = s.Name, Tag = s };
                            comboBoxGroupX.Items.Add(item);
                        }
                        break;
                    default:
                        break;
                }
            }
            comboBoxGroupX.SelectedIndex = 0;


            item = new ComboBoxItem { Content = "Model", Tag = null };
            comboBoxGroupY.Items.Add(item);

            foreach (var t in _collections.Templates.Values)
            {
                switch (t.PurposeType)
                {
                    case TemplatePurposeTypeEnum.TemplateObject:
                        {
                            var s = t as GroupObjects;
                            item = new ComboBoxItem { Content = s.Name, Tag = s };
                            comboBoxGroupY.Items.Add(item);
                        }
                        break;
                    default:
                        break;
                }
            }
            comboBoxGroupY.SelectedIndex = 0;

            // Each item's Tag carries the ElementTypeEnum that GetValues casts back and passes on;
            // Node is selected by default.
            item = new ComboBoxItem { Content = "Node", Tag = ElementTypeEnum.Joint };
            comboBoxElementX.Items.Add(item);
            item = new ComboBoxItem { Content = "Interface", Tag = ElementTypeEnum.Spring };
            comboBoxElementX.Items.Add(item);
            item = new ComboBoxItem { Content = "Quad", Tag = ElementTypeEnum.Quad };
            comboBoxElementX.Items.Add(item);
            item = new ComboBoxItem { Content = "Vertex", Tag = ElementTypeEnum.Vertex };
            comboBoxElementX.Items.Add(item);
            item = new ComboBoxItem { Content = "Restraint", Tag = ElementTypeEnum.Restraint };
            comboBoxElementX.Items.Add(item);
            item = new ComboBoxItem { Content = "Ground Beam", Tag = ElementTypeEnum.GroundBeam };
            comboBoxElementX.Items.Add(item);
            comboBoxElementX.SelectedIndex = 0;

            // Same element list and default as on the X side, in the same order.
            item = new ComboBoxItem { Content = "Node", Tag = ElementTypeEnum.Joint };
            comboBoxElementY.Items.Add(item);
            item = new ComboBoxItem { Content = "Interface", Tag = ElementTypeEnum.Spring };
            comboBoxElementY.Items.Add(item);
            item = new ComboBoxItem { Content = "Quad", Tag = ElementTypeEnum.Quad };
            comboBoxElementY.Items.Add(item);
            item = new ComboBoxItem { Content = "Vertex", Tag = ElementTypeEnum.Vertex };
            comboBoxElementY.Items.Add(item);
            item = new ComboBoxItem { Content = "Restraint", Tag = ElementTypeEnum.Restraint };
            comboBoxElementY.Items.Add(item);
            item = new ComboBoxItem { Content = "Ground Beam", Tag = ElementTypeEnum.GroundBeam };
            comboBoxElementY.Items.Add(item);
            comboBoxElementY.SelectedIndex = 0;

            // Only executed states of nonlinear analyses become entries, so when there are none
            // the analysis box stays empty and updateGraph draws nothing.
            AnalysesExecuted = _collections.GetNonLinearAnalysesExecuted();

            if (AnalysesExecuted.Count > 0) 
            {
                // ac stays on the first entry when no state matches the requested analysis and
                // combination. Example: with analysis 3 having executed combinations 1 and 2, then
                // analysis 5 having combination 1, the entries are numbered 0, 1 and 2 in that
                // order; with _analysisKey 5, ac becomes 2.
                int ac = 0;
                cont = -1;
                foreach (var dyn in AnalysesExecuted.Values)
                {
                    foreach (var st in dyn.States.Values)
                    {
                        if (st.IsExecuted())
                        {
                            // Each item shows the analysis name for that combination and is tagged
                            // with the AnalysisState, whose Key and Combination updateGraph reads
                            // back.
                            item = new ComboBoxItem { Content = dyn.GetName(_collections.LoadCombinations, st.Combination), Tag = st };
                            cont++;
                            if(dyn.Key == _analysisKey && st.Combination == _combinationKey)
                            {
                                ac = cont;
                            }
                            comboBoxAnalysis.Items.Add(item);
                        }
                    }
                }
                comboBoxAnalysis.SelectedIndex = ac;
            }

            // Events are enabled again before the first draw, because updateGraph returns at once
            // while the flag is set.
            _suspendEvents = false;
            updateGraph();
        }

        /// <summary>
        /// The graph control is prepared before init, so that the first updateGraph call has a
        /// control to draw on; sizing follows once the curve is in place.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            init();
            SetSize();

            Title = Software.NameHiStrA + " - Plot response curves";
            this.Icon = ImageHelper.Icon;
        }

        /// <summary>
        /// Ignored until init has finished, because until then the flag set in the constructor is
        /// still true.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents) return;
            SetSize();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.GrapichsUserControl1.Clear();
        }

        private void SetSize()
        {
            // Passes 0, 0 to the graph control's SetSize; updateGraph makes the same call after
            // adding each curve.
            GrapichsUserControl1.SetSize(0, 0);
        }

        #endregion
        #region PullOverCurve Edit

        /// <summary>
        /// Reads the auto-add check box. When it is unchecked, selection changes only update which
        /// selectors are visible, and a curve is added only through ButtonAddCurve_Click.
        /// </summary>
        private bool AutoAdd => CheckBoxAutoAdd.IsChecked.Value;

        /// <summary>
        /// There is no _suspendEvents check here because updateGraph makes that check itself.
        /// </summary>
        private void comboBoxAnalysis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.AutoAdd)
                updateGraph();
        }

        private void GrapichsUserControl1_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // e.Tag is the Analysis that updateGraph passed to AddCurve, so the point index can be
            // mapped back to a saved step.
            var an = (Analysis)e.Tag;

            // Point j corresponds to step StepSave * j; with StepSave 10, the fourth point (index
            // 3) is step 30. updateGraph numbers the table rows the same way.
            int step = an.StepSave * e.PointIndex;

            // X and Y are the mouse position reported by the control for the click.
            this.GrapichsUserControl1.ToolTipInMouseClick = string.Format("Step={0}; X={1}; Y={2}", step, e.MousePosition.X, e.MousePosition.Y);
        }

        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {

        }

        private void comboBoxModelPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.AutoAdd)
                updateGraph();
        }

        /// <summary>
        /// Reads one axis's settings, the X ones when X_axes is true and the Y ones otherwise, and
        /// passes them with the given state, direction and group to
        /// ModelManagement.ResponseOperations.GetValues. updateGraph treats a null result as
        /// failure and shows ErrMsg; G only goes on to GetTitle, which appends it as " at (...)"
        /// when it has a value.
        /// </summary>
        private double[] GetValues(Analysis an, AnalysisState st, DirectionEnum dir, GroupObjects groupObjs, bool X_axes, out Vector3? G, out string ErrMsg)
        {
            // Stays 0 when no element is selected. The element box is hidden in model point mode
            // but its selection is not cleared, so that selection is still passed on.
            ElementTypeEnum actType = 0;
            WindowResponseTypeEnum actWindowResponse;
            ComboBoxItem cboxMP = null;
            ModelPoint MP = null;
            if (X_axes)
            {
                actWindowResponse = this.respX;
                if (comboBoxElementX.SelectedItem != null)
                {
                    var item = comboBoxElementX.SelectedItem as ComboBoxItem;
                    actType = (ElementTypeEnum)(item.Tag);
                }
                if (comboBoxModelPointsX.SelectedItem != null)
                {
                    cboxMP = comboBoxModelPointsX.SelectedItem as ComboBoxItem;
                }
            }
            else
            {
                actWindowResponse = this.respY;
                if (comboBoxElementY.SelectedItem != null)
                {
                    var item = comboBoxElementY.SelectedItem as ComboBoxItem;
                    actType = (ElementTypeEnum)(item.Tag);
                }
                if (comboBoxModelPointsY.SelectedItem != null)
                {
                    cboxMP = comboBoxModelPointsY.SelectedItem as ComboBoxItem;
                }
            }
            // The model point is read even when its box is hidden, and both it and the group go to
            // the response query.
            if (cboxMP != null && cboxMP.Tag != null)
            {
                MP = cboxMP.Tag as ModelPoint;
            }

            return ModelManagement.ResponseOperations.GetValues(_collections, an, st, dir, _resultsDirectory, groupObjs,
                                                    actWindowResponse, actType, MP, out G, out ErrMsg);
        }

        /// <summary>
        /// Builds the graph title as "&lt;analysis name&gt; &lt;X part&gt; Vs &lt;Y part&gt;",
        /// using the local doTitle to append each axis part to ret. Example: X set to displacement
        /// in direction X of the model point at list position 2, whose key is 7, with no group, and
        /// Y set to Step, gives "&lt;name&gt; MPt(7) Ux Vs Step" when Gx and Gy are null; a
        /// non-null Gx adds " at (...)" after "Ux".
        /// </summary>
        private string GetTitle(Analysis SelectedAnalysis, int Combination, GroupObjects GroupObjectsX, GroupObjects GroupObjectsY, DirectionEnum dirX, DirectionEnum dirY, 
                                Vector3? Gx, Vector3? Gy)
        {
            string ret = SelectedAnalysis.GetName(_collections.LoadCombinations, Combination);
            
            // MP_index is a combo box position that is looked up in ModelPoints; this works only
            // because init adds the model points to the combo boxes and to ModelPoints in the same
            // order.
            void doTitle(WindowResponseTypeEnum resp, GroupObjects GroupObjects, ComboBoxItem item, DirectionEnum dir, Vector3? G, int MP_index)
            {
                bool useDir = false;
                switch (resp)
                {
                    case WindowResponseTypeEnum.Step:
                        ret = ret + " Step";
                        break;
                    case WindowResponseTypeEnum.Time:
                        ret = ret + " T";
                        break;
                    case WindowResponseTypeEnum.Spostamento:
                        useDir = true;
                        // With no group, the quantity is named by the model point key; with a
                        // group, it is named by the text of the selected group item.
                        if (GroupObjects == null)
                        {
                            int ModelPoints_Key = (ModelPoints[MP_index]).Key;
                            ret = ret + " MPt(" + ModelPoints_Key.ToString() + ") U";
                        }
                        else
                        {
                            ret = ret + " (" + item.Content?.ToString() + ") U";
                        }
                        break;
                    // Reaction, moment and ductility parts always use the group item text, which
                    // is "Model" when position 0 is selected.
                    case WindowResponseTypeEnum.Reazione:
                        useDir = true;
                        ret = ret + " (" + item.Content?.ToString() + ") F";
                        break;
                    case WindowResponseTypeEnum.Coppia:
                        useDir = true;
                        ret = ret + String.Format(" ({0}) M", item.Content);
                        break;
                    case WindowResponseTypeEnum.DuctilityFactor:
                        useDir = true;
                        ret = ret + " (" + item.Content?.ToString() + ") λ";
                        break;
                    case WindowResponseTypeEnum.Velocity:
                        useDir = true;
                        if (GroupObjects == null)
                        {
                            int ModelPoints_Key = (ModelPoints[MP_index]).Key;
                            ret = ret + " MPt(" + ModelPoints_Key.ToString() + ") Vel";
                        }
                        else
                        {
                            ret = ret + " (" + item.Content?.ToString() + ") Vel";
                        }
                        break;
                    case WindowResponseTypeEnum.Acceleration:
                        useDir = true;
                        if (GroupObjects == null)
                        {
                            int ModelPoints_Key = (ModelPoints[MP_index]).Key;
                            ret = ret + " MPt(" + ModelPoints_Key.ToString() + ") Acc";
                        }
                        else
                        {
                            ret = ret + " (" + item.Content?.ToString() + ") Acc"; 
                        }
                        break;
                    default:
                        break;
                }
                // Only the single-axis directions add a suffix; plane directions, All and None
                // leave the quantity name bare.
                if (useDir)
                {
                    switch (dir)
                    {
                        case DirectionEnum.X:
                            ret = ret + "x";
                            break;
                        case DirectionEnum.Y:
                            ret = ret + "y";
                            break;
                        case DirectionEnum.Z:
                            ret = ret + "z";
                            break;
                        case DirectionEnum.XY:
                        case DirectionEnum.XZ:
                        case DirectionEnum.YZ:
                        case DirectionEnum.All:
                        default:
                            break;
                    }
                }
                if (G != null)
                {
                    ret = ret + " at (" + G.Value.Print() + ")";
                }
            }

            // Both axes take their text from the group combo's selected item; the GroupObjects
            // argument only decides between model point naming and group naming.
            doTitle(respX, GroupObjectsX,
                            comboBoxGroupX.SelectedItem as ComboBoxItem,
                            dirX, Gx, comboBoxModelPointsX.SelectedIndex);

            ret = ret + " Vs";

            doTitle(respY, GroupObjectsY,
                            comboBoxGroupY.SelectedItem as ComboBoxItem,
                            dirY, Gy, comboBoxModelPointsY.SelectedIndex);

            return ret;
        }
        
        /// <summary>
        /// Builds an axis label in two passes. The first pass sets the quantity symbol and, for
        /// displacement, velocity, acceleration, reaction and moment, adds a direction suffix; the
        /// second appends the unit in brackets for those same five. Example: displacement in
        /// direction Y gives "Uy [" + length symbol + "]". Time is fixed to "T [s]", and the
        /// energy, stress and ductility entries carry no unit.
        /// </summary>
        private string GetLabel(WindowResponseTypeEnum resp, DirectionEnum dir)
        {
            // Refreshing the shared unit fields here makes labels follow the default unit set at
            // drawing time rather than at window creation.
            unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
            unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
            unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLength);
            unit_moment = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Moment);

            string ret = "";
            
            bool useDir = false;
            switch (resp)
            {
                case WindowResponseTypeEnum.Step:
                    ret = "Step"; 
                    break;
                case WindowResponseTypeEnum.Time:
                    ret = "T [s]"; 
                    break;
                case WindowResponseTypeEnum.Spostamento:
                    ret = "U";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Velocity:
                    ret = "V";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Acceleration:
                    ret = "A";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Reazione:
                    ret = "F";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Coppia:
                    ret = "M";
                    useDir = true;
                    break;
                // Ductility gets no direction suffix in the label, whereas GetTitle does add one.
                case WindowResponseTypeEnum.DuctilityFactor:
                    ret = "λ";
                    break;
                case WindowResponseTypeEnum.Etot:
                    ret = "Etot";
                    break;
                case WindowResponseTypeEnum.Epl:
                    ret = "Epl";
                    break;
                case WindowResponseTypeEnum.Eel:
                    ret = "Eel";
                    break;
                case WindowResponseTypeEnum.Einert:
                    ret = "Inertial energy";
                    break;
                case WindowResponseTypeEnum.Edamp:
                    ret = "Damping energy";
                    break;
                case WindowResponseTypeEnum.Stress:
                    ret = "Stress";
                    break;
                case WindowResponseTypeEnum.StressRatio:
                    ret = "Stress ratio";
                    break;
                default:
                    break;
            }

            if(useDir)
            {
                switch (dir)
                {
                    case DirectionEnum.X:
                        ret = ret + "x";
                        break;
                    case DirectionEnum.Y:
                        ret = ret + "y";
                        break;
                    case DirectionEnum.Z:
                        ret = ret + "z";
                        break;
                    case DirectionEnum.All:
                    default:
                        break;
                }
            }

            // The acceleration and velocity symbols are read locally rather than kept in fields.
            var unit_acc = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Acceleration);
            var unit_vel = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Velocity);

            switch (resp)
            {
                case WindowResponseTypeEnum.Step:
                    break;
                case WindowResponseTypeEnum.Time:
                    break;
                case WindowResponseTypeEnum.Spostamento:
                    ret = ret + " [" + unit_len + "]";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Velocity:
                    ret = ret + " [" + unit_vel + "]";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Acceleration:
                    ret = ret + " [" + unit_acc + "]";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Reazione:
                    ret = ret + " [" + unit_force + "]";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.Coppia:
                    ret = ret + " [" + unit_moment + "]";
                    useDir = true;
                    break;
                case WindowResponseTypeEnum.DuctilityFactor:
                    break;
                default:
                    break;
            }
            
            return ret;
        }

        /// <summary>
        /// Draws the pair of series for the selected analysis state and refills the table. It
        /// returns quietly when events are suspended or no state is selected; it shows a warning
        /// and stops when either axis has no data; otherwise it adds one curve in the next palette
        /// colour.
        /// </summary>
        private void updateGraph()
        {
            if (this._suspendEvents) return;

            var item = comboBoxAnalysis.SelectedItem as ComboBoxItem;
            if (item != null && item.Tag != null)
            {
                AnalysisState st = item.Tag as AnalysisState;
                // The state's Key is the analysis key, used to fetch the Analysis from
                // AnalysesExecuted.
                int AnalysisKey = st.Key;
                int Combination = st.Combination;
                Analysis SelectedAnalysis = AnalysesExecuted[AnalysisKey];
                if (SelectedAnalysis != null)
                {
                    int indexX = 0;
                    int indexY = 0;

                    myItems = new List<SpringResponseGridItem>();

                    // The table is detached first and attached again only once the new rows are
                    // complete, so after an error return it stays empty.
                    ListView1.ItemsSource = null;

                    // The palette index wraps before use: with n colours, curves 0 to n-1 take
                    // colours 0 to n-1 and curve n takes colour 0 again.
                    if (DefaultValues.Colors.Length == idCol) idCol = 0;

                    System.Drawing.Color actCol = DefaultValues.Colors[idCol++];

                    // init selects position 0 of both group boxes, so an item is selected here; a
                    // null Tag means the whole model.
                    var item2 = comboBoxGroupX.SelectedItem as ComboBoxItem;
                    GroupObjects grObjectsX = null;
                    if (item2.Tag != null)
                    {
                        grObjectsX = item2.Tag as GroupObjects;
                    }

                    var item3 = comboBoxGroupY.SelectedItem as ComboBoxItem;
                    GroupObjects grObjectsY = null;
                    if (item3.Tag != null)
                    {
                        grObjectsY = item3.Tag as GroupObjects;
                    }

                    DirectionEnum dirX = GetDirectionEnum(comboBoxDirectionX);
                    DirectionEnum dirY = GetDirectionEnum(comboBoxDirectionY);

                    string ErrMsgX = "";
                    string ErrMsgY = "";
                    double[] temp_dataX = GetValues(SelectedAnalysis, st, dirX, grObjectsX, true, out Vector3? Gx, out ErrMsgX);
                    double[] temp_dataY = GetValues(SelectedAnalysis, st, dirY, grObjectsY, false, out Vector3? Gy, out ErrMsgY);

                    // A failure on either axis aborts the whole curve. The message joins the
                    // non-empty errors: if both failed it reads "X; Y.", and if only one failed it
                    // is that error followed by ".".
                    if (temp_dataX == null || temp_dataY == null)
                    {
                        var Errmsg = "";
                        if (ErrMsgX.Length > 0 && ErrMsgY.Length > 0)
                        {
                            Errmsg = ErrMsgX + "; " + ErrMsgY + ".";
                        }
                        else if (ErrMsgX.Length > 0 && ErrMsgY.Length == 0)
                        {
                            Errmsg = ErrMsgX + ".";
                        }
                        else if (ErrMsgX.Length == 0 && ErrMsgY.Length > 0)
                        {
                            Errmsg = ErrMsgY + ".";
                        }
                        MessageBoxWindow.Show("Unable to show graph: " + Errmsg, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                        return;
                    } 

                    // Series of different lengths are cut to the shorter one, keeping the start,
                    // so points pair by index. For example, 120 X values against 100 Y values
                    // leaves both at 100 and drops the last 20 X values.
                    indexX = temp_dataX.Length;
                    indexY = temp_dataY.Length;
                    if(indexX != indexY)
                    {
                        int newsize = Math.Min(indexX, indexY);
                        if(indexX > newsize)
                        {
                            double[] xvalues = new double[newsize];
                            Array.Copy(temp_dataX, xvalues, newsize);
                            temp_dataX = null;
                            temp_dataX = xvalues;
                            indexX = newsize;
                        }
                        if (indexY > newsize)
                        {
                            double[] yvalues = new double[newsize];
                            Array.Copy(temp_dataY, yvalues, newsize);
                            temp_dataY = null;
                            temp_dataY = yvalues;
                            indexY = newsize;
                        }
                    }

                    // The title and axis labels are set on each call, so they describe the latest
                    // curve; the curve's legend entry uses the same title.
                    string titleGraph = GetTitle(SelectedAnalysis, st.Combination, grObjectsX, grObjectsY, dirX, dirY, Gx, Gy);
                    GrapichsUserControl1.Set(titleGraph, GetLabel(respX, dirX), GetLabel(respY, dirY), "", DimensionalFigureEnum.Length, DimensionalFigureEnum.Force);

                    GrapichsUserControl1.ShowLegend(true);
                    // Empty series skip both the curve and the table, although the title and
                    // labels have already been set.
                    if (indexX > 0 && indexX == indexY)
                    {
                        for (int j = 0; j < indexX; j++)
                        {
                            // Each row holds the step number StepSave * j and the X and Y values
                            // passed through ArrotondaNumero(4, "F"). The U and F properties take
                            // the X and Y values whatever quantities were chosen.
                            myItems.Add(new SpringResponseGridItem { Step = (SelectedAnalysis.StepSave * j).ToString(), U = temp_dataX[j].ArrotondaNumero(4, "F"), F = temp_dataY[j].ArrotondaNumero(4, "F") });
                        }

                        // The Analysis is passed as the curve's tag, and the point click handler
                        // casts it back.
                        GrapichsUserControl1.AddCurve(temp_dataX, temp_dataY, actCol, titleGraph, SymbolType.None, SelectedAnalysis);

                        GrapichsUserControl1.SetSize(0, 0);

                        // Column 0 keeps its header; columns 1 and 2 are renamed to the current X
                        // and Y axis labels.
                        ListView1.ItemsSource = myItems;
                        ((this.ListView1.View) as GridView).Columns[1].Header = GetLabel(respX, dirX);
                        ((this.ListView1.View) as GridView).Columns[2].Header = GetLabel(respY, dirY);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a direction combo position to DirectionEnum: positions 1 to 4 give X, Y, Z and All,
        /// and position 0 or no selection (-1) gives None.
        /// </summary>
        private DirectionEnum GetDirectionEnum(ComboBox cb)
        {
            DirectionEnum dir;
            switch (cb.SelectedIndex)
            {
                case 1: //x
                    dir = DirectionEnum.X;
                    break;
                case 2: //y
                    dir = DirectionEnum.Y;
                    break;
                case 3: //z
                    dir = DirectionEnum.Z;
                    break;
                case 4: //all
                    dir = DirectionEnum.All;
                    break;
                default:
                    dir = DirectionEnum.None;
                    break;
            }

            return dir;
        }

        /// <summary>
        /// Shows the element selector instead of the model point selector only when a real group
        /// (position above 0) and an X parameter at a position above 1 are both chosen; otherwise
        /// model point mode is shown.
        /// </summary>
        private void comboBoxGroupX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._suspendEvents) return;

            if ((this.comboBoxGroupX.SelectedIndex > 0) && (this.comboBoxParameterX.SelectedIndex > 1))
            {
                this.LabelElementX.Visibility = Visibility.Visible;
                this.comboBoxElementX.Visibility = Visibility.Visible;
                this.LabelModelPointX.Visibility = Visibility.Hidden;
                this.comboBoxModelPointsX.Visibility = Visibility.Hidden;
                
            }
            else
            {
                this.LabelElementX.Visibility = Visibility.Hidden;
                this.comboBoxElementX.Visibility = Visibility.Hidden;
                this.LabelModelPointX.Visibility = Visibility.Visible;
                this.comboBoxModelPointsX.Visibility = Visibility.Visible;
                
            }
            if (this.AutoAdd)
                updateGraph();
        }

        /// <summary>
        /// Y counterpart of comboBoxGroupX_SelectionChanged, using the position of the Y parameter.
        /// </summary>
        private void comboBoxGroupY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._suspendEvents) return;
            if ((this.comboBoxGroupY.SelectedIndex > 0) && ( this.comboBoxParameterY.SelectedIndex > 1))
            {
                this.LabelElementY.Visibility = Visibility.Visible;
                this.comboBoxElementY.Visibility = Visibility.Visible;
                this.LabelModelPointY.Visibility = Visibility.Hidden;
                this.comboBoxModelPointsY.Visibility = Visibility.Hidden;
            }
            else
            {
                this.LabelElementY.Visibility = Visibility.Hidden;
                this.comboBoxElementY.Visibility = Visibility.Hidden;
                this.LabelModelPointY.Visibility = Visibility.Visible;
                this.comboBoxModelPointsY.Visibility = Visibility.Visible;
            }
            if (this.AutoAdd)
                updateGraph();
        }

        private void comboBoxDirectionX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._suspendEvents) return;

            if (this.AutoAdd)
                updateGraph();
        }

        /// <summary>
        /// Sets which X selectors are visible for the chosen quantity. Step and Time hide them all;
        /// displacement, velocity and acceleration show group, direction and model point; reaction,
        /// moment and ductility show group and direction but hide the model point. In both shown
        /// cases the element box appears only when a group is selected.
        /// </summary>
        private void comboBoxParameterX_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (respX)
            {
                case WindowResponseTypeEnum.Step:
                case WindowResponseTypeEnum.Time:
                    LabelGroupX.Visibility = Visibility.Hidden;
                    LabelElementX.Visibility = Visibility.Hidden;
                    LabelDirX.Visibility = Visibility.Hidden;
                    LabelModelPointX.Visibility = Visibility.Hidden;
                    comboBoxGroupX.Visibility = Visibility.Hidden;
                    comboBoxElementX.Visibility = Visibility.Hidden;
                    comboBoxDirectionX.Visibility = Visibility.Hidden;
                    comboBoxModelPointsX.Visibility = Visibility.Hidden;
                    break;
                case WindowResponseTypeEnum.Spostamento:
                case WindowResponseTypeEnum.Velocity:
                case WindowResponseTypeEnum.Acceleration:
                    LabelGroupX.Visibility = Visibility.Visible;
                    comboBoxGroupX.Visibility = Visibility.Visible;
                    if (comboBoxGroupX.SelectedIndex > 0)
                    {
                        LabelElementX.Visibility = Visibility.Visible;
                        comboBoxElementX.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LabelElementX.Visibility = Visibility.Hidden;
                        comboBoxElementX.Visibility = Visibility.Hidden;
                    }
                    LabelDirX.Visibility = Visibility.Visible;
                    LabelModelPointX.Visibility = Visibility.Visible;
                    comboBoxDirectionX.Visibility = Visibility.Visible;
                    comboBoxModelPointsX.Visibility = Visibility.Visible;
                    break;
                case WindowResponseTypeEnum.Reazione:
                case WindowResponseTypeEnum.Coppia:
                case WindowResponseTypeEnum.DuctilityFactor:
                    LabelGroupX.Visibility = Visibility.Visible;
                    comboBoxGroupX.Visibility = Visibility.Visible;
                    if (comboBoxGroupX.SelectedIndex > 0)
                    {
                        LabelElementX.Visibility = Visibility.Visible;
                        comboBoxElementX.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LabelElementX.Visibility = Visibility.Hidden;
                        comboBoxElementX.Visibility = Visibility.Hidden;
                    }
                    LabelDirX.Visibility = Visibility.Visible;
                    LabelModelPointX.Visibility = Visibility.Hidden;
                    comboBoxDirectionX.Visibility = Visibility.Visible;
                    comboBoxModelPointsX.Visibility = Visibility.Hidden;
                    break;
                default:
                    break;
            }

            // Visibility is updated before this check, so init's SelectedIndex assignment also
            // lays out the selectors, while the redraw waits until init has finished.
            if (this._suspendEvents) return;

            if (this.AutoAdd)
                updateGraph();
        }

        /// <summary>
        /// Adds a curve whatever the auto-add setting.
        /// </summary>
        private void ButtonAddCurve_Click(object sender, RoutedEventArgs e)
        {
            updateGraph();
        }

        /// <summary>
        /// Reads the quantity from the selected item's Tag, converted through its string form to an
        /// int and cast to WindowResponseTypeEnum; with no selection it falls back to Step.
        /// </summary>
        private WindowResponseTypeEnum respY
        {
            get
            {
                var item = comboBoxParameterY.SelectedItem as ComboBoxItem;
                if(item == null)
                {
                    return WindowResponseTypeEnum.Step;
                }
                return (WindowResponseTypeEnum)Convert.ToInt32(item.Tag.ToString());
            }
        }

        private WindowResponseTypeEnum respX
        {
            get
            {
                var item = comboBoxParameterX.SelectedItem as ComboBoxItem;
                if (item == null)
                {
                    return WindowResponseTypeEnum.Step;
                }
                return (WindowResponseTypeEnum)Convert.ToInt32(item.Tag.ToString());
            }
        }

        /// <summary>
        /// Y counterpart of comboBoxParameterX_SelectionChanged, with the same visibility rules
        /// applied to the Y selectors.
        /// </summary>
        private void comboBoxParameterY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (respY)
            {
                case WindowResponseTypeEnum.Step:
                case WindowResponseTypeEnum.Time:
                    LabelGroupY.Visibility = Visibility.Hidden;
                    LabelElementY.Visibility = Visibility.Hidden;
                    LabelDirY.Visibility = Visibility.Hidden;
                    LabelModelPointY.Visibility = Visibility.Hidden;
                    comboBoxGroupY.Visibility = Visibility.Hidden;
                    comboBoxElementY.Visibility = Visibility.Hidden;
                    comboBoxDirectionY.Visibility = Visibility.Hidden;
                    comboBoxModelPointsY.Visibility = Visibility.Hidden;
                    break;
                case WindowResponseTypeEnum.Spostamento:
                case WindowResponseTypeEnum.Velocity:
                case WindowResponseTypeEnum.Acceleration:
                    LabelGroupY.Visibility = Visibility.Visible;
                    comboBoxGroupY.Visibility = Visibility.Visible;
                    if (comboBoxGroupY.SelectedIndex > 0)
                    {
                        LabelElementY.Visibility = Visibility.Visible;
                        comboBoxElementY.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LabelElementY.Visibility = Visibility.Hidden;
                        comboBoxElementY.Visibility = Visibility.Hidden;
                    }
                    LabelDirY.Visibility = Visibility.Visible;
                    LabelModelPointY.Visibility = Visibility.Visible;
                    comboBoxDirectionY.Visibility = Visibility.Visible;
                    comboBoxModelPointsY.Visibility = Visibility.Visible;
                    break;
                case WindowResponseTypeEnum.Reazione:
                case WindowResponseTypeEnum.Coppia:
                case WindowResponseTypeEnum.DuctilityFactor:
                    LabelGroupY.Visibility = Visibility.Visible;
                    comboBoxGroupY.Visibility = Visibility.Visible;
                    if (comboBoxGroupY.SelectedIndex > 0)
                    {
                        LabelElementY.Visibility = Visibility.Visible;
                        comboBoxElementY.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LabelElementY.Visibility = Visibility.Hidden;
                        comboBoxElementY.Visibility = Visibility.Hidden;
                    }
                    LabelDirY.Visibility = Visibility.Visible;
                    LabelModelPointY.Visibility = Visibility.Hidden;
                    comboBoxDirectionY.Visibility = Visibility.Visible;
                    comboBoxModelPointsY.Visibility = Visibility.Hidden;
                    break;
                default:
                    break;
            }

            if (this._suspendEvents) return;

            if (this.AutoAdd)
                updateGraph();
        }

        private void comboBoxDirectionY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._suspendEvents) return;

            if (this.AutoAdd)
                updateGraph();
        }

        /// <summary>
        /// Redraws after a change of Y element only when events are live and auto-add is on.
        /// </summary>
        private void comboBoxElementY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this._suspendEvents) return;

            if (this.AutoAdd)
                updateGraph();
        }

        #endregion
    }
}
