/*
 * Plots an influence line: for a chosen non-linear static analysis and bridge schema, each
 * executed analysis state stands for one vehicle load position, and the window draws one response
 * value per position against that position's abscissa. Window_Loaded calls init, which fills every
 * combo box while _suspendEvents is set. Selecting an analysis fills the schema combo. Selecting a
 * schema gathers the matching states into _states and builds the step list. Selecting a step sets
 * step and calls updateGraph, which reads the combos, queries ResponseOperations for each state
 * and feeds the graph control and the list view. CaptureInfluenceLines reuses the drawn graph to
 * save a report image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EventLoggerAndDebug;
using IDEcontrols.CustomStandard;
using ModelLibrary;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using Objects.Object;
using Objects.Others;
using Objects.Template;
using ResourcesManager;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using UnitsManagement = UtilityLibrary.Units.UnitsManagement;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using ZedGraph;
using ModelManagement;
using ModelLibrary.Wizard.Bridge;

namespace WindowsHistra.Response
{
    public partial class WindowLineeInfluenza : Window
    {
        #region Fields

        /// <summary>
        /// Index into the current colour palette; updateGraph uses it and then increments it,
        /// wrapping to 0 at the palette length, so each redraw gets the next colour. It is public,
        /// so it can be set from outside before a graph is drawn.
        /// </summary>
        public int idCol;
        /// <summary>
        /// False when the model has no model points; the constructor sets it and still finishes
        /// building the window.
        /// </summary>
        public bool CanShow
        {
            get { return _canShow; }
            set { _canShow = value; }
        }

        private bool _canShow;
        /// <summary>
        /// Set during construction and init; updateGraph and most selection handlers return early
        /// while it is true, so filling the combos does not trigger partial redraws.
        /// </summary>
        private bool _suspendEvents;

        private string _resultsDirectory;
        private string _pathUserDir = "";
        private int _analysisKey;
        private int _combinationKey;
        private int _modelPointKey;
        private Collections _collections;
        private SortedList<int, Analysis> AnalysesExecuted;
        /// <summary>
        /// Keyed by the item's index in comboBoxModelPointsY, not by model point key, so
        /// SelectedIndex looks up the point directly. The trailing "Max displacement" item has no
        /// entry.
        /// </summary>
        private SortedList<int, ModelPoint> ModelPoints = new SortedList<int, ModelPoint>();
        private SortedList<int, LoadCombination> LoadCombinations;
        /// <summary>
        /// Keyed by vehicle load position number, with the state computed for that position as
        /// value. Being a SortedList, it iterates in ascending position order, which fixes the
        /// order of the plotted x values.
        /// </summary>
        private SortedList<int, AnalysisState> _states = new SortedList<int, AnalysisState>();
        /// <summary>
        /// Smallest Step among the states collected in _states, or null when none were collected.
        /// It bounds the numeric step choices offered.
        /// </summary>
        private int? minStep;
        /// <summary>
        /// -1 means the largest absolute value, -2 the last value, and 0 or more an explicit step
        /// index. Null means no step is chosen, and updateGraph then does nothing.
        /// </summary>
        private int? step;
        /// <summary>
        /// Rows for ListView1, rebuilt on every updateGraph call.
        /// </summary>
        private List<SpringResponseGridItem> myItems;

        private bool _isUserSetted;

        /// <summary>
        /// When true, colours come from DefaultValues.reportColors instead of DefaultValues.Colors.
        /// </summary>
        public bool fromReport;

        private double _Xmin = -1;
        private double _Xmax = 1;
        private double _Ymin = -1;
        private double _Ymax = 1;

        /// <summary>
        /// Unit symbols are read once from the default unit set when the window is created and are
        /// used in axis labels, column headers and the title.
        /// </summary>
        private string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
        private string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
        private string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLength);

        #endregion Fields

        #region  constructors

        /// <summary>
        /// Only stores inputs and checks for model points; combos are filled later by init from
        /// Window_Loaded. The warning box appears before InitializeComponent, so it shows before
        /// the window content exists.
        /// </summary>
        public WindowLineeInfluenza(Collections collections, string ResultsDirectory, int AnalysisKey)
        {
            // Suspend events until everything is ready.
            _suspendEvents = true;

            _collections        = collections;
            _resultsDirectory   = ResultsDirectory;
            _analysisKey        = AnalysisKey;
            _combinationKey     = 1;
            Title               = Software.NameHiStrA + " - Influence lines diagram";

            if (_collections.ModelPoints.Count > 0)
            {
                _canShow = true;
            }
            else
            {
                _canShow = false;
                MessageBoxWindow.Show("Unable to show push-over curve because no model points are defined.",
                    Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }

            InitializeComponent();

            Icon = ImageHelper.Icon;
        }

        #endregion constructors

        /// <summary>
        /// Populates all selectors with events suspended, selects defaults and draws once at the
        /// end. SelectedIndex 4 on the parameter combo is λ in GetLabel, and SelectedIndex 0 on the
        /// direction combo is None in GetDirectionEnum.
        /// </summary>
        public void init()
        {
            _suspendEvents = true;

            Title = Software.NameHiStrA + " - Influence lines";

            comboBoxDirectionY.SelectedIndex = 0;
            comboBoxParameterY.SelectedIndex = 4;

            // i tracks the combo index, so ModelPoints keys match
            // comboBoxModelPointsY.SelectedIndex. With three model points they get indices 0 to 2,
            // and "Max displacement" lands at 3.
            int i = -1;
            foreach (ModelPoint mdp in _collections.ModelPoints.Collection.Values)
            {
                i++;
                Vector3 pt = _collections.ModelPoints.Get(mdp.Key).Point;
                ComboBoxItem cbi = new ComboBoxItem
                {
                    Content = mdp.ToString(),
                    Tag = mdp
                };
                comboBoxModelPointsY.Items.Add(cbi);
                ModelPoints.Add(i, mdp);
            }
            ComboBoxItem cbiMax = new ComboBoxItem
            {
                Content = "Max displacement",
                Tag = null
            };
            comboBoxModelPointsY.Items.Add(cbiMax);
            // Selects the item at _modelPointKey; a zero value picks the first model point.
            comboBoxModelPointsY.SelectedIndex = _modelPointKey;

            ComboBoxItem cbi_model = new ComboBoxItem
            {
                Content = "Model",
                Tag = null
            };
            // "Model" sits at index 0 with a null Tag. comboBoxGroupY_SelectionChanged treats
            // index 0 as no group, and updateGraph turns the null Tag into a null group, meaning
            // the whole model.
            comboBoxGroupY.Items.Add(cbi_model);

            foreach (TemplateBase tb in _collections.Templates.Values)
            {
                if (tb.PurposeType == TemplatePurposeTypeEnum.Group)
                {
                    GroupObjects grpobj = tb as GroupObjects;
                    ComboBoxItem cbi_y = new ComboBoxItem
                    {
                        Content = grpobj.Name,
                        Tag = grpobj
                    };
                    comboBoxGroupY.Items.Add(cbi_y);
                }
            }
            comboBoxGroupY.SelectedIndex = 0;

            // Each element item carries an ElementTypeEnum in its Tag, which GetValues casts back.
            ComboBoxItem cbi_node = new ComboBoxItem()
            {
                Content = "Node",
                Tag = ElementTypeEnum.ManualNode
            };
            comboBoxElementY.Items.Add(cbi_node);

            ComboBoxItem cbi_interface = new ComboBoxItem()
            {
                Content = "Interface",
                Tag = ElementTypeEnum.Interface2
            };
            comboBoxElementY.Items.Add(cbi_interface);

            ComboBoxItem cbi_quad = new ComboBoxItem()
            {
                Content = "Quad",
                Tag = ElementTypeEnum.Quad
            };
            comboBoxElementY.Items.Add(cbi_quad);

            ComboBoxItem cbi_verticex = new ComboBoxItem()
            {
                Content = "Vertex",
                Tag = ElementTypeEnum.RigidMasterJoint
            };
            comboBoxElementY.Items.Add(cbi_verticex);

            ComboBoxItem cbi_spring = new ComboBoxItem()
            {
                Content = "Restraint",
                Tag = ElementTypeEnum.Spring
            };
            comboBoxElementY.Items.Add(cbi_spring);

            ComboBoxItem cbi_groundbeam = new ComboBoxItem()
            {
                Content = "Ground Beam",
                Tag = ElementTypeEnum.GroundBeam
            };
            comboBoxElementY.Items.Add(cbi_groundbeam);

            comboBoxElementY.SelectedIndex = 0;

            AnalysesExecuted = _collections.GetNonLinearStaticAnalysesExecuted();
            LoadCombinations = _collections.LoadCombinations;

            int k = default;
            if (AnalysesExecuted.Count > 0)
            {
                int selectIndex = 0;
                i = -1;

                // An analysis is listed only if it has states and its first state, passed through
                // GetSchemaBridge, yields a key k of a Schema template with at least one defined
                // position.
                foreach (Analysis analysis in AnalysesExecuted.Values)
                {
                    if (analysis.States.Count > 0)
                    {
                        BridgeOperations.GetSchemaBridge(_collections, LoadCombinations[analysis.LoadCombinationKey], analysis.States.First().Key, ref k);

                        if (_collections.Templates.ContainsKey(k) && ((Schema)_collections.Templates[k]).NumPositionsDefined > 0)
                        {
                            i++;

                            ComboBoxItem cbi = new ComboBoxItem
                            {
                                Content = analysis.Name,
                                Tag = analysis
                            };
                            // Remembers the combo position of the analysis passed to the
                            // constructor; if none matches, the first listed analysis is chosen.
                            if (analysis.Key == _analysisKey) selectIndex = i;
                            comboBoxAnalysis.Items.Add(cbi);
                        }
                    }
                }
                // Changing SelectedIndex raises comboBoxAnalysis_SelectionChanged, which does not
                // check _suspendEvents, so the schema and step combos are filled here. The
                // updateGraph call reached through the step handler returns immediately because
                // events are still suspended.
                comboBoxAnalysis.SelectedIndex = selectIndex;
            }
            _suspendEvents = false;
            // Events are released first so this single call actually draws.
            updateGraph();
        }

        /// <summary>
        /// The graph control is initialised before init so that updateGraph can draw into it.
        /// SetSize then runs after the first draw.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            init();
            SetSize();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents) return;
            SetSize();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Clears the graph control's content when the window closes.
            GrapichsUserControl1.Clear();
        }

        private void SetSize()
        {
            GrapichsUserControl1.SetSize(0, 0);
        }

        private void GrapichsUserControl1_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // The tooltip shows a 1-based position: PointIndex 0 is reported as "Load position=1".
            GrapichsUserControl1.ToolTipInMouseClick = "{Load position=" + (e.PointIndex + 1).ToString() +
                "; X=" + e.MousePosition.X.ToString() +
                "; Y=" + e.MousePosition.Y.ToString() + "}";
        }

        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the schema list for the chosen analysis from the schemas reached by its
        /// executed states.
        /// </summary>
        private void comboBoxAnalysis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(comboBoxAnalysis.SelectedItem is ComboBoxItem cbiSelectedItem)) return;
            if (!(cbiSelectedItem.Tag is Analysis SelectedAnalysis)) return;

            int p = default;
            Schema schema;
            List<Schema> schemas = new List<Schema>();

            LoadCombination lc = LoadCombinations[SelectedAnalysis.LoadCombinationKey];
            // Visits indices 0 to Rows.Count-1 of the load combination. For each executed state,
            // GetSchemaBridge writes a template key into p.
            for (int i = 0; i < lc.Coefficient.Rows.Count; i++)
            {
                if (SelectedAnalysis.States.ContainsKey(i) && SelectedAnalysis.States[i].IsExecuted())
                {
                    BridgeOperations.GetSchemaBridge(_collections, lc, i, ref p);
                    if (_collections.Templates.ContainsKey(p))
                    {
                        schema = (Schema)_collections.Templates[p];
                        // Several states can map to the same schema, so duplicates are skipped and
                        // the first-seen order is kept.
                        if (!schemas.Contains(schema))
                            schemas.Add(schema);
                    }
                }
            }

            // Clearing removes the selection; the schema handler that then fires finds no selected
            // item and returns.
            comboBoxSchema.Items.Clear();

            for (int i = 0; i < schemas.Count; i++)
            {
                var item = new ComboBoxItem();
                item.Content = schemas[i].Name;
                item.Tag = schemas[i];
                comboBoxSchema.Items.Add(item);
            }

            // Selecting the first schema raises comboBoxSchema_SelectionChanged, which rebuilds
            // _states and the step list.
            if (comboBoxSchema.Items.Count > 0)
                comboBoxSchema.SelectedIndex = 0;
        }

        /// <summary>
        /// Collects one executed state per load position of the selected schema and offers the
        /// steps those states can be compared on.
        /// </summary>
        private void comboBoxSchema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(comboBoxAnalysis.SelectedItem is System.Windows.Controls.ComboBoxItem cbiSelectedItem)) return;
            if (!(cbiSelectedItem.Tag is Analysis SelectedAnalysis)) return;

            if (!(comboBoxSchema.SelectedItem is System.Windows.Controls.ComboBoxItem cbiSchemaSelectedItem)) return;
            if (!(cbiSchemaSelectedItem.Tag is Schema SelectedSchema)) return;

            minStep = null;
            _states.Clear();

            int p = default, n = default;
            LoadCombination lc = LoadCombinations[SelectedAnalysis.LoadCombinationKey];
            // Visits indices 1 to Rows.Count. GetPositionVehicleLoad returns the schema key in p
            // and the position number in n for state i. A state is kept only if it belongs to the
            // selected schema, and the first state found for each position wins.
            for (int i = 1; i <= lc.Coefficient.Rows.Count; i++)
            {
                if (SelectedAnalysis.States.ContainsKey(i) && SelectedAnalysis.States[i].IsExecuted())
                {
                    BridgeOperations.GetPositionVehicleLoad(_collections, lc, i, ref p, ref n);

                    if (SelectedSchema.Key == p && !_states.ContainsKey(n))
                    {
                        _states.Add(n, SelectedAnalysis.States[i]);
                        // Running minimum: states with Step 12, 9 and 15 leave minStep at 9.
                        minStep = minStep == null ? SelectedAnalysis.States[i].Step : Math.Min(minStep.Value, SelectedAnalysis.States[i].Step);
                    }
                }
            }

            // The list always starts with "Max value" (Tag -1) and "Last step" (Tag -2), then
            // steps 0 to minStep. For minStep 9 that gives 12 items.
            comboBoxStep.Items.Clear();
            var item = new ComboBoxItem();
            item.Content = "Max value";
            item.Tag = -1;

            comboBoxStep.Items.Add(item);

            item = new ComboBoxItem();
            item.Content = "Last step";
            item.Tag = -2;

            comboBoxStep.Items.Add(item);

            if (minStep != null)
            {
                for (int i = 0; i <= minStep.Value; i++)
                {
                    item = new ComboBoxItem();
                    item.Content = i.ToString();
                    item.Tag = i;

                    comboBoxStep.Items.Add(item);
                }
            }

            // At least the two fixed items exist, so index 0 is selected, which raises
            // comboBoxStep_SelectionChanged and draws with "Max value".
            if (comboBoxStep.Items.Count > 0)
                comboBoxStep.SelectedIndex = 0;
        }

        private void comboBoxStep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cleared before the guards so that if any guard fails, updateGraph does nothing.
            step = null;

            if (!(comboBoxAnalysis.SelectedItem is System.Windows.Controls.ComboBoxItem cbiAnalysisSelectedItem)) return;
            if (!(cbiAnalysisSelectedItem.Tag is Analysis SelectedAnalysis)) return;

            if (!(comboBoxSchema.SelectedItem is System.Windows.Controls.ComboBoxItem cbiSchemaSelectedItem)) return;
            if (!(cbiSchemaSelectedItem.Tag is Schema SelectedSchema)) return;

            if (!(comboBoxStep.SelectedItem is System.Windows.Controls.ComboBoxItem cbiStepSelectedItem)) return;
            // The Tag holds a boxed int set by the schema handler and is unboxed here.
            step = (int)cbiStepSelectedItem.Tag;

            updateGraph();
        }

        private void comboBoxModelPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This handler has no _suspendEvents check of its own; updateGraph performs it.
            updateGraph();
        }

        /// <summary>
        /// Falls back to Force when nothing is selected; otherwise the selected item's Tag is
        /// converted to int and then cast to the enum.
        /// </summary>
        private WindowResponseTypeEnum GetWindowResponseType()
        {
            WindowResponseTypeEnum type = WindowResponseTypeEnum.Force;

            if (comboBoxParameterY.SelectedItem is ComboBoxItem cbi)
            {
                type = (WindowResponseTypeEnum)Convert.ToInt32(cbi.Tag);
            }
            return type;
        }

        /// <summary>
        /// Looks up the state's analysis in AnalysesExecuted, reads the response type, element type
        /// and model point from the combos, and hands everything to ResponseOperations.GetValues.
        /// The output point is discarded.
        /// </summary>
        private double[] GetValues(AnalysisState st, DirectionEnum dir, GroupObjects _grupObjs, out string ErrMsg)
        {
            Analysis analysis = AnalysesExecuted[st.AnalysisKey];
            WindowResponseTypeEnum _windowResponseTypeY = GetWindowResponseType();
            // Relies on an element item being selected; init selects index 0.
            ElementTypeEnum elementTypeY = (ElementTypeEnum)(comboBoxElementY.SelectedItem as ComboBoxItem).Tag;

            ModelPoint modelPointY = null;
            if (comboBoxModelPointsY.SelectedItem != null)
            {
                // The "Max displacement" item has a null Tag, so modelPointY stays null for it.
                modelPointY = (comboBoxModelPointsY.SelectedItem as ComboBoxItem).Tag as ModelPoint;
            }

            return ResponseOperations.GetValues(_collections, analysis, st,
                                        dir, _resultsDirectory, _grupObjs, _windowResponseTypeY, elementTypeY, modelPointY, out Vector3? _pt, out ErrMsg);
        }

        /// <summary>
        /// Builds the curve title from the schema name, a step suffix only for explicit steps, and
        /// the parameter chosen by SelectedIndex. Directional parameters get x, y or z appended.
        /// For schema "S1", step 3, index 3 and direction Y, the result is "S1, step 3: Fy".
        /// </summary>
        private string GetTitle(Analysis SelectedAnalysis, Schema schema,
            GroupObjects GroupObjectsY, DirectionEnum dirY)
        {
            string title = schema.Name;

            // Both "Max value" (-1) and "Last step" (-2) add only the colon.
            if (step.Value == -1)
            {
                title += ":";
            }
            else if (step.Value == -2)
            {
                title += ":";
            }
            else
            {
                title += ", step " + step.Value.ToString() + ":";
            }

            bool directionalPar;
            int indexP;

            directionalPar = false;

            var myGrojObj = comboBoxGroupY.SelectedItem;

            directionalPar = false;
            indexP = comboBoxParameterY.SelectedIndex;
            switch (indexP)
            {
                case 0:
                    title += " Step";
                    break;

                case 1:
                    title += " Time";
                    break;

                case 2:
                    directionalPar = true;
                    if (GroupObjectsY == null)
                    {
                        // The model point prefix appears only for the whole model when the
                        // selected index maps to a point. A point with key 7 gives " MPt(7) U";
                        // "Max displacement" has no entry and adds only " U".
                        if (ModelPoints.ContainsKey(comboBoxModelPointsY.SelectedIndex))
                        {
                            int kmp = ModelPoints[comboBoxModelPointsY.SelectedIndex].Key;
                            title += " MPt(" + kmp.ToString() + ")";
                        }

                        title += " U";
                    }
                    else
                    {
                        title += " U";
                    }

                    break;

                case 3:
                    directionalPar = true;
                    title += " F";
                    break;

                case 4:
                    directionalPar = true;
                    title += " λ";
                    break;
            }

            // DirectionEnum.None and other values fall to default and add no suffix.
            if (directionalPar)
            {
                switch (dirY)
                {
                    default:
                        break;
                    case DirectionEnum.X:
                        title += "x";
                        break;

                    case DirectionEnum.Y:
                        title += "y";
                        break;

                    case DirectionEnum.Z:
                        title += "z";
                        break;
                }
            }
            return title;
        }

        /// <summary>
        /// Maps the parameter index to an axis label, adding the unit symbol for displacement (U)
        /// and force (F).
        /// </summary>
        private string GetLabel(int comboBoxParameter_SelectedIndex)
        {
            string xLabel = "";

            switch (comboBoxParameter_SelectedIndex)
            {
                case 0:
                    xLabel = "Step";
                    break;

                case 1:
                    xLabel = "Time";
                    break;

                case 2:
                    xLabel = "U [" + unit_len + "]";
                    break;

                case 3:
                    xLabel = "F [" + unit_force + "]";
                    break;

                case 4:
                    xLabel = "λ";
                    break;
            }
            return xLabel;
        }

        /// <summary>
        /// Draws one point per load position: x is the position abscissa and y is the response
        /// reduced according to step. It returns without drawing while suspended or when no
        /// analysis, schema or step is selected.
        /// </summary>
        private void updateGraph()
        {
            if (_suspendEvents) return;

            if (!(comboBoxAnalysis.SelectedItem is System.Windows.Controls.ComboBoxItem cbiAnalysisSelectedItem)) return;
            if (!(cbiAnalysisSelectedItem.Tag is Analysis SelectedAnalysis)) return;

            if (!(comboBoxSchema.SelectedItem is System.Windows.Controls.ComboBoxItem cbiSchemaSelectedItem)) return;
            if (!(cbiSchemaSelectedItem.Tag is Schema SelectedSchema)) return;

            if (!step.HasValue) return;

            myItems = new List<SpringResponseGridItem>();
            ListView1.ItemsSource = null;
            Color c;

            if (fromReport)
            {
                // Wraps before indexing. With a 5-colour palette and idCol 5, it resets to 0, uses
                // colour 0 and leaves idCol at 1.
                if (DefaultValues.reportColors.Length == idCol) idCol = 0;
                c = DefaultValues.reportColors[idCol++];
            }
            else
            {
                if (DefaultValues.Colors.Length == idCol) idCol = 0;
                c = DefaultValues.Colors[idCol++];
            }

            ComboBoxItem cbiY;
            GroupObjects grpY;

            // Relies on a group item being selected; init selects "Model".
            cbiY = comboBoxGroupY.SelectedItem as ComboBoxItem;
            grpY = null;
            if (cbiY.Tag != null)
            {
                grpY = cbiY.Tag as GroupObjects;
            }

            DirectionEnum dirY = GetDirectionEnum(comboBoxDirectionY);

            double[] x_values, y_values, f_values;
            string ErrMsg1, ErrMsg;
            ErrMsg1 = ErrMsg = "";

            // Both arrays are sized to the number of positions collected in _states.
            x_values = new double[_states.Count];
            y_values = new double[_states.Count];

            int i = 0;
            foreach (var item in _states)
            {
                int key = item.Key;

                // Uses the abscissa of the first lane for each position key, converted from base
                // units to the display length unit. It iterates the same SortedList as the value
                // loop below, so x[i] and y[i] refer to the same position.
                x_values[i++] = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(SelectedSchema.GetAbscissaFirstCorsia(key)), DimensionalFigureEnum.Length);
            }

            bool removeZeroPoint = false;
            string strEr = "";
            i = 0;
            foreach (AnalysisState st in _states.Values)
            {
                f_values = GetValues(st, dirY, grpY, out ErrMsg);
                // An empty (non-null) result at the first position only is replaced by zeros and
                // flagged for removal. The array length is Max(1, step+1), so step -1 gives one
                // zero and step 4 gives five zeros, making f_values[4] valid. Empty results at
                // later positions fall through to the error below.
                if (f_values != null && f_values.Length == 0 && i == 0)
                {
                    removeZeroPoint = true;
                    f_values = new double[Math.Max(1, step.Value + 1)];
                }
                // Aborts the whole graph with a warning, using the non-empty error texts or a
                // default message. ListView1 has already been emptied and the curve is not added.
                if (f_values == null || f_values.Length == 0)
                {
                    strEr = "No values available to plot";
                    if (ErrMsg1.Length > 0 && ErrMsg.Length > 0)
                        strEr = ErrMsg1 + "; " + ErrMsg + ".";
                    else if (ErrMsg1.Length > 0 && ErrMsg.Length == 0)
                        strEr = ErrMsg1 + ".";
                    else if (ErrMsg1.Length == 0 && ErrMsg.Length > 0)
                        strEr = ErrMsg + ".";

                    MessageBoxWindow.Show("Unable to show graph: " + strEr, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                    return;
                }

                // -1 keeps the largest magnitude without its sign: for [-5, 3] it stores 5. -2
                // takes the last value. An explicit step indexes directly and requires at least
                // step+1 values.
                if (step.Value == -1)
                {
                    y_values[i++] = Math.Max(Math.Abs(f_values.Max()), Math.Abs(f_values.Min()));
                }
                else if (step.Value == -2)
                {
                    y_values[i++] = f_values.Last();
                }
                else
                {
                    y_values[i++] = f_values[step.Value];
                }
            }

            // Drops the placeholder first position so it is not plotted or listed.
            if (removeZeroPoint)
            {
                x_values = x_values.Skip(1).ToArray();
                y_values = y_values.Skip(1).ToArray();
            }

            string title = GetTitle(SelectedAnalysis, SelectedSchema, grpY, dirY);

            // The x axis is load position in length units; the y label follows the selected
            // parameter.
            GrapichsUserControl1.Set(title, "Load position [" + unit_len + "]", GetLabel(comboBoxParameterY.SelectedIndex),
                "", DimensionalFigureEnum.Length, DimensionalFigureEnum.Force, false, true, true,
                true, false, AxisType.Linear, AxisType.Linear, false, false, false);

            GrapichsUserControl1.ShowLegend(true);

            // Each row stores a 1-based index, the x value and the y value. The columns are then
            // renamed to load position, X and the parameter label.
            if (x_values.Length > 0 && x_values.Length == y_values.Length)
            {
                for (int iPt = 0; iPt < x_values.Length; iPt++)
                {
                    myItems.Add(new SpringResponseGridItem()
                    {
                        Step = (iPt + 1).ToString(),
                        U = x_values[iPt].ToString(),
                        F = y_values[iPt].ToString()
                    });
                }

                // The curve uses the colour picked above, and its title also serves as the legend
                // entry.
                GrapichsUserControl1.AddCurve(x_values, y_values, c, title, SymbolType.None, null, true, 2, 7, false, false, 1, DashStyle.Solid);

                GrapichsUserControl1.SetSize(0, 0);
                ListView1.ItemsSource = myItems;
                ((GridView)ListView1.View).Columns[0].Header = "Load position";
                ((GridView)ListView1.View).Columns[1].Header = "X [" + unit_len + "]";
                ((GridView)ListView1.View).Columns[2].Header = GetLabel(comboBoxParameterY.SelectedIndex);
            }
        }

        /// <summary>
        /// Index 0 maps to None, 1 to X, 2 to Y and 3 to Z; any other index also gives None.
        /// </summary>
        private DirectionEnum GetDirectionEnum(ComboBox cb)
        {
            DirectionEnum outVal;
            switch (cb.SelectedIndex)
            {
                case 0:
                    outVal = DirectionEnum.None;
                    break;

                case 1:
                    outVal = DirectionEnum.X;
                    break;

                case 2:
                    outVal = DirectionEnum.Y;
                    break;

                case 3:
                    outVal = DirectionEnum.Z;
                    break;

                default:
                    outVal = DirectionEnum.None;
                    break;
            }
            return outVal;
        }

        private void comboBoxGroupY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents) return;

            // Any real group combined with a parameter index above 1 (U, F or λ) shows the element
            // selector instead of the model point selector; otherwise the model point selector is
            // shown.
            if (comboBoxGroupY.SelectedIndex > 0
                        && (comboBoxParameterY.SelectedIndex > 1))
            {
                LabelElementY.Visibility = Visibility.Visible;
                comboBoxElementY.Visibility = Visibility.Visible;

                LabelModelPointY.Visibility = Visibility.Collapsed;
                comboBoxModelPointsY.Visibility = Visibility.Collapsed;
            }
            else
            {
                LabelElementY.Visibility = Visibility.Collapsed;
                comboBoxElementY.Visibility = Visibility.Collapsed;

                LabelModelPointY.Visibility = Visibility.Visible;
                comboBoxModelPointsY.Visibility = Visibility.Visible;
            }
            updateGraph();
        }

        /// <summary>
        /// Visibility is updated before the _suspendEvents check, so the default selection made in
        /// init still sets the initial layout. Step and ModelLine hide all selectors; Time shows
        /// the model point selector; Force and LoadFactor hide it.
        /// </summary>
        private void comboBoxParameterY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (GetWindowResponseType())
            {
                case WindowResponseTypeEnum.ModelLine:
                case WindowResponseTypeEnum.Step:
                    LabelGroupY.Visibility = Visibility.Collapsed;
                    LabelElementY.Visibility = Visibility.Collapsed;
                    LabelDirY.Visibility = Visibility.Collapsed;
                    LabelModelPointY.Visibility = Visibility.Collapsed;

                    comboBoxGroupY.Visibility = Visibility.Collapsed;
                    comboBoxElementY.Visibility = Visibility.Collapsed;
                    comboBoxDirectionY.Visibility = Visibility.Collapsed;
                    comboBoxModelPointsY.Visibility = Visibility.Collapsed;

                    break;

                case WindowResponseTypeEnum.Time:
                    LabelGroupY.Visibility = Visibility.Visible;
                    comboBoxGroupY.Visibility = Visibility.Visible;
                    if (comboBoxGroupY.SelectedIndex > 0)
                    {
                        LabelElementY.Visibility = Visibility.Visible;
                        comboBoxElementY.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LabelElementY.Visibility = Visibility.Collapsed;
                        comboBoxElementY.Visibility = Visibility.Collapsed;
                    }
                    LabelDirY.Visibility = Visibility.Visible;
                    LabelModelPointY.Visibility = Visibility.Visible;

                    comboBoxDirectionY.Visibility = Visibility.Visible;
                    comboBoxModelPointsY.Visibility = Visibility.Visible;

                    break;

                case WindowResponseTypeEnum.Force:
                case WindowResponseTypeEnum.LoadFactor:
                    LabelGroupY.Visibility = Visibility.Visible;
                    comboBoxGroupY.Visibility = Visibility.Visible;
                    if (comboBoxGroupY.SelectedIndex > 0)
                    {
                        LabelElementY.Visibility = Visibility.Visible;
                        comboBoxElementY.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LabelElementY.Visibility = Visibility.Collapsed;
                        comboBoxElementY.Visibility = Visibility.Collapsed;
                    }
                    LabelDirY.Visibility = Visibility.Visible;
                    LabelModelPointY.Visibility = Visibility.Collapsed;

                    comboBoxDirectionY.Visibility = Visibility.Visible;
                    comboBoxModelPointsY.Visibility = Visibility.Collapsed;
                    break;
            }

            if (_suspendEvents) return;

            updateGraph();
        }

        private void comboBoxDirectionY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents) return;

            updateGraph();
        }

        private void comboBoxElementY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents) return;

            updateGraph();
        }

        /// <summary>
        /// Resizes the graph to w by h and saves it as influencelines_{index}.png in the report
        /// images folder, creating the folder if needed, with the legend on top. The path is built
        /// by concatenation, so it relies on imagesDir ending with a separator. It returns the
        /// caption and file path.
        /// </summary>
        public ImageInfo CaptureInfluenceLines(double w, double h, string index, string schema)
        {
            ImageInfo outVal = new ImageInfo();
            string imagesDir = Model.GetImagesReportDir();
            if (!System.IO.Directory.Exists(imagesDir)) System.IO.Directory.CreateDirectory(imagesDir);

            outVal.Caption = "Linea di influenza - " + schema;
            outVal.filePath = imagesDir + @"influencelines_" + index + ".png";

            GrapichsUserControl1.SetSize(w, h);
            GrapichsUserControl1.CaptureImage(outVal.filePath, true, LegendPos.Top);
            return outVal;
        }
    }
}
