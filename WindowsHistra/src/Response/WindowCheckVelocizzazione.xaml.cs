/*
 * Runs a dynamic-coefficient check for a bridge model in a WPF window, using results from an
 * executed modal analysis and from nonlinear static analyses. The natural frequency of a chosen
 * mode, together with span length, velocity, line type and procedure stored on the shared
 * BridgeDefinition, yields the dynamic coefficient φ and the frequency limits. The λ response of
 * each vehicle load position is then plotted against abscissa and compared with φ. Selection flows
 * analysis → schema → step → graph, and every input handler writes into BridgeDefinition before
 * recomputing. A suspend flag keeps the cascade of handlers quiet until loading completes.
 */
namespace WindowsHistra.Response
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using EventLoggerAndDebug;
    using IDEcontrols.CustomStandard;
    using ModelLibrary;
    using ModelLibrary.Wizard.Bridge;
    using ModelManagement;
    using ModelManagement.GeometryElementsOperations;
    using Objects.Analyses;
    using Objects.ElementStates;
    using Objects.Loads;
    using Objects.Object;
    using ResourcesManager;
    using UtilityLibrary;
    using Microsoft.Xna.Framework;
    using System.Windows;
    using System.Windows.Controls;
    using UtilityLibrary.Tipi;
    using UtilityLibrary.Units;

    using ZedGraph;
    #region using;
    #endregion using;

    /// <summary>
    /// Interaction logic for WindowCheckVelocizzazione.xaml
    /// </summary>
    public partial class WindowCheckVelocizzazione : System.Windows.Window
    {
        #region Fields

        /// <summary>
        /// Index into DefaultValues.Colors for the next series; updateGraph wraps it back to 0 once
        /// it reaches the array length.
        /// </summary>
        private int idCol;
        private bool _canShow;
        /// <summary>
        /// While true, SetSize, updateGraph and ValueInputChanged return at once; it is set by the
        /// constructor and init and cleared only at the end of init.
        /// </summary>
        private bool _suspendEvents;

        string _resultsDirectory;
        int _analysisKey;
        int _combinationKey;
        int _modelPointKey;
        private string _pathUserDir = "";
        private Collections _collections;
        /// <summary>
        /// States of the selected analysis and schema, keyed by load position; SortedList keeps
        /// positions ascending, so abscissae and λ values built from Keys and Values stay in the
        /// same order.
        /// </summary>
        private SortedList<int, AnalysisState> _states = new SortedList<int, AnalysisState>();
        SortedList<int, ModelPoint> ModelPoints = new SortedList<int, ModelPoint>();
        SortedList<int, Analysis> ModalAnalysesExecuted;
        SortedList<int, Analysis> NonLinearStaticAnalysesExecuted;
        SortedList<int, LoadCombination> LoadCombinations;

        /// <summary>
        /// Smallest Step among the states in _states; null when no state matched the selected
        /// schema.
        /// </summary>
        private int? minStep;
        /// <summary>
        /// Tag of the selected step entry: -2 for last step, -1 for max step, 0 or more for an
        /// explicit step; null until a full selection exists.
        /// </summary>
        private int? step;
 

        private double _Xmin = -1, _Xmax = +1, _Ymin = -1, _Ymax = +1;
        string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
        string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
        string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLength);
        private DirectionEnum comboBoxDirectionY = DirectionEnum.NotDefined;

        List<SpringResponseGridItem> myItems;
        bool _isUserSetted;


        /// <summary>
        /// Set by ValueInputChanged from the modal frequency and GetDynamicCoefficient, then read
        /// by updateGraph for the φ line, the frequency-limit point and the safety check.
        /// </summary>
        float n0;
        string err;
        string veriFuso;
        double n0max;
        double n0min;
        float Lphi;
        float phi1;
        float phi2;
        float phi;
        float K;
        float alpha;

        #endregion Fields

        #region defaultConstructor
        /// <summary>
        /// DefaultConstructor..
        /// </summary>
        public WindowCheckVelocizzazione()
        {
            // Initializes the components of the Window.
            InitializeComponent();
            // The parameterless constructor only builds the XAML and sets the icon; _collections
            // stays unset, so init needs the other constructor.
            this.Icon = ImageHelper.Icon;
        }
        #endregion defaultConstructor

        public bool CanShow
        {
            // Can be set by callers; the data constructor sets it true only when the model has at
            // least one model point.
            set { _canShow = value; }
            get { return _canShow; }
        }
        ///**********************************************************************
        //Chiamato dal caller
        public WindowCheckVelocizzazione(Collections collections, string ResultsDirectory, int AnalysisKey)
        {
            // Suspended before InitializeComponent, so handlers fired while the XAML controls are
            // built and initialised cannot draw.
            _suspendEvents = true;

            _collections = collections;
            _resultsDirectory = ResultsDirectory;
            _analysisKey = AnalysisKey;
            // The combination key starts at 1 and nothing else in this class changes it.
            _combinationKey = 1;

            this.Title = Software.NameHiStrA;

            if (_collections.ModelPoints.Count > 0)
            {
                // A model with no model points leaves CanShow false.
                _canShow = true;
            }
            else
            {
                _canShow = false;
            }

            InitializeComponent();

            // Scales the size set by the XAML, so it has to follow InitializeComponent; for
            // example a 1000×600 window becomes 1300×690.
            this.Width *= 1.3;
            this.Height *= 1.15;
        }
        ///**********************************************************************
        public void init()
        {
            // Setting combo selections below fires their SelectionChanged handlers at once; the
            // flag keeps those calls from drawing or recomputing until everything is filled in.
            _suspendEvents = true;
            this.Title = Software.NameHiStrA;
            ModalAnalysesExecuted = _collections.GetModalAnalysesExecuted();
            NonLinearStaticAnalysesExecuted = _collections.GetNonLinearStaticAnalysesExecuted();
            LoadCombinations = _collections.LoadCombinations;

            if (ModalAnalysesExecuted.Count > 0)
            {
                // Only the first executed modal analysis is used, and the Step of its first state
                // is taken as the number of modes listed in cmbMode.
                Analysis analysis = ModalAnalysesExecuted.First().Value;
                int step = analysis.States.First().Value.Step;

                for (int i = 1; i <= step; i++)
                {
                    cmbMode.Items.Add(i);
                }

                BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
                // A mode below 1 means none is stored, so the mode with the largest Mx_pcent +
                // Mz_pcent is picked; for example sums of 15 and 42 pick mode 2.
                if (bridgeDef.Mode < 1)
                {
                    double percPartecipMaggiore = 0;
                    int modoAutoMax = 0;
                    for (int m = 1; m <= step; m++)
                    {
                        ModalValues modalValues;
                        DBModelManager.dbOutputManager.GetModalValues(analysis.Key, m, out modalValues);
                        // The strict comparison keeps the lower mode on a tie; if every sum is 0,
                        // modoAutoMax stays 0, cmbMode ends with no selection and
                        // ValueInputChanged computes nothing.
                        if (percPartecipMaggiore < modalValues.Mx_pcent + modalValues.Mz_pcent)
                        {
                            percPartecipMaggiore = modalValues.Mx_pcent + modalValues.Mz_pcent;
                            modoAutoMax = m;
                        }
                    }
                    bridgeDef.Mode = modoAutoMax;
                }

                // A span length or height of 0 counts as unset and is replaced by the largest
                // value found in the bridge wizard model.
                if (bridgeDef.SpanLengthCheckVelocity == 0)
                {
                    bridgeDef.SpanLengthCheckVelocity = Model.wizardBridge.getMaxSpanLength();
                }

                if (bridgeDef.HeightCheckVelocity == 0)
                {
                    bridgeDef.HeightCheckVelocity = Model.wizardBridge.getMaxFillHeightOverSpan();
                }

                //sincronizzo più stati
                this.cmbMode.SelectedIndex = bridgeDef.Mode - 1;
                // Each of these assignments fires the matching handler, which writes the same
                // value back into BridgeDefinition; ValueInputChanged then returns because events
                // are suspended.
                this.unitsControlVelocity.Value = (float)bridgeDef.Velocity;
                this.cmbLineaType.SelectedIndex = bridgeDef.LineaType;
                this.unitsControlSpanLength.Value = bridgeDef.SpanLengthCheckVelocity;
                this.cmbDynamicCoefficientProcedure.SelectedIndex = (int)bridgeDef.DynamicCoefficientProcedure;
                this.CheckBoxFitNoAndLphiToLimitValues.IsChecked = bridgeDef.FitNoAndLphiToLimitValues;
            }
            else
            {
                // With no modal analysis the window stays suspended, and every later graph or
                // input update returns early.
                MessageBoxWindow.Show("No modal analysis executed", "", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                return;
            }

            if (NonLinearStaticAnalysesExecuted.Count > 0)
            {
                // Defaults to the first listed analysis when none has the key passed to the
                // constructor.
                int indexAnalysis = 0;
               
                int index = -1;
                int schemaType = 0;
                foreach (var item in NonLinearStaticAnalysesExecuted.Values)
                {
                    // An analysis is listed only if it has a state and the schema of its first
                    // state is a template with at least one defined position.
                    if (item.States.Count > 0)
                    {
                        BridgeOperations.GetSchemaBridge(_collections, LoadCombinations[item.LoadCombinationKey], item.States.First().Key, ref schemaType);
                        if (_collections.Templates.ContainsKey(schemaType) && ((Schema)_collections.Templates[schemaType]).NumPositionsDefined > 0)
                        {
                            // index counts listed items only, so indexAnalysis lines up with the
                            // combo entries and not with the skipped analyses.
                            index++;
                            ComboBoxItem comboBoxItem = new ComboBoxItem()
                            {
                                Content = item.Name,
                                Tag = item
                            };
                            if (item.Key == this._analysisKey)
                            {
                                indexAnalysis = index;
                            }
                            this.comboBoxAnalysis.Items.Add(comboBoxItem);
                        }
                    }
                }

                // This selection fires comboBoxAnalysis_SelectionChanged, which fills schemas and
                // steps and sets step; updateGraph still returns because events are suspended.
                this.comboBoxAnalysis.SelectedIndex = indexAnalysis;
            }

            // Drawing happens only here: ValueInputChanged computes n0 and φ first and then calls
            // updateGraph, which needs those fields.
            _suspendEvents = false;
            this.ValueInputChanged();
        }
        ///**********************************************************************
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Chart controls are loaded before init, because init ends by drawing into them.
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            GrapichsUserControl2.UserControl_Loaded(sender, e);

            this.init();
            this.SetSize();
        }
        ///**********************************************************************
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes during construction and init are ignored.
            if (_suspendEvents)
            {
                return;
            }

            SetSize();
        }
        ///**********************************************************************
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears both charts when the window closes.
            GrapichsUserControl1.Clear();
            GrapichsUserControl2.Clear();
        }
        ///**********************************************************************
        void SetSize()
        {
            GrapichsUserControl1.SetSize(0, 0);
            GrapichsUserControl2.SetSize(0, 0);
        }
        ///**********************************************************************
        private void GrapichsUserControl1_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Chart 1 shows a one-based load position with the clicked coordinates; for example
            // PointIndex 0 gives "{Pos.1; ...}".
            this.GrapichsUserControl1.ToolTipInMouseClick = "{Pos." + (e.PointIndex + 1).ToString() + "; X:" + e.MousePosition.X.ToString() + "; Y:" + e.MousePosition.Y.ToString() + "}";
        }

        private void GrapichsUserControl2_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            // Chart 2 shows only the coordinates.
            this.GrapichsUserControl2.ToolTipInMouseClick = "{X:" + e.MousePosition.X.ToString() + "; Y:" + e.MousePosition.Y.ToString() + "}";
        }
        ///**********************************************************************
        private void comboBoxAnalysis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both the combo item and its Tag must be present; otherwise the schema list stays
            // unchanged.
            ComboBoxItem cmbItemAnalysis = this.comboBoxAnalysis.SelectedItem as ComboBoxItem;
            if (cmbItemAnalysis == null)
            {
                return;
            }

            Analysis analysis = cmbItemAnalysis.Tag as Analysis;
            if (analysis == null)
            {
                return;
            }

            int schemaType = 0;
            Schema schema;
            List<Schema> templates = new List<Schema>();
            LoadCombination combination = LoadCombinations[analysis.LoadCombinationKey];
            // Gathers the distinct templates reached by the executed states of the combination;
            // each template is listed once even when many rows lead to it.
            for (int d = 0; d < combination.Coefficient.Rows.Count; d++)
            {
                if (analysis.States.ContainsKey(d) && analysis.States[d].IsExecuted())
                {
                    BridgeOperations.GetSchemaBridge(_collections, combination, d, ref schemaType);
                    if (_collections.Templates.ContainsKey(schemaType))
                    {
                        schema = (Schema)_collections.Templates[schemaType];
                        if (!templates.Contains(schema))
                            templates.Add(schema);
                    }
                }
            }

            this.comboBoxSchema.Items.Clear();
            for (int i = 0; i < templates.Count; i++)
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = templates[i].Name;
                comboBoxItem.Tag = templates[i];
                this.comboBoxSchema.Items.Add(comboBoxItem);
            }

            if (this.comboBoxSchema.Items.Count > 0)
            {
                // Choosing the first schema fires comboBoxSchema_SelectionChanged, which rebuilds
                // _states and the step list.
                this.comboBoxSchema.SelectedIndex = 0;
            }

        }
        
        ///**********************************************************************

        private void comboBoxSchema_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem cmbItemAnalysis = this.comboBoxAnalysis.SelectedItem as ComboBoxItem;
            if (cmbItemAnalysis == null)
            {
                return;
            }

            Analysis analysis = cmbItemAnalysis.Tag as Analysis;
            if (analysis == null)
            {
                return;
            }

            ComboBoxItem cmbItemSchema = this.comboBoxSchema.SelectedItem as ComboBoxItem;
            if (cmbItemSchema == null)
            {
                return;
            }


            Schema schema = cmbItemSchema.Tag as Schema;
            if (schema == null)
            {
                return;
            }


            // Cleared on every schema change so that positions from an earlier schema never mix
            // in.
            minStep = null;
            this._states.Clear();
         

            int schemaType = 0;
            int position = 0;

            LoadCombination combination = LoadCombinations[analysis.LoadCombinationKey];
            // Each executed state is mapped to its schema and load position; only states of the
            // selected schema are kept, and when two rows give the same position the first one
            // wins.
            for (int d = 1; d <= combination.Coefficient.Rows.Count; d++)
            {
                if (analysis.States.ContainsKey(d) && analysis.States[d].IsExecuted())
                {
                    BridgeOperations.GetPositionVehicleLoad(_collections, combination, d, ref schemaType, ref position);
                    if (schema.Key == schemaType)
                    {
                        if (!this._states.ContainsKey(position))
                        {
                            this._states.Add(position, analysis.States[d]);
                            // Tracks the smallest Step, so explicit step entries stay within a
                            // range shared by all collected states; for example Steps 12, 9 and 15
                            // give entries 0 to 9.
                            minStep = !minStep.HasValue ? analysis.States[d].Step : Math.Min(minStep.Value, analysis.States[d].Step);
                        }
                    }
                }
            }

            //populate step
            this.comboBoxStep.Items.Clear();

            // The two special entries always come first, whatever the states hold.
            ComboBoxItem comboBoxItem = new ComboBoxItem();
            comboBoxItem.Content = "Last step";
            comboBoxItem.Tag = -2;
            this.comboBoxStep.Items.Add(comboBoxItem);

            comboBoxItem = new ComboBoxItem();
            comboBoxItem.Content = "Max step";
            comboBoxItem.Tag = -1;
            this.comboBoxStep.Items.Add(comboBoxItem);

            if (minStep.HasValue)
            {
                // The explicit step entries run from 0 to minStep inclusive, after the two special
                // entries with Tags -2 and -1.
                for (int i = 0; i <= minStep.Value; i++)
                {
                    comboBoxItem = new ComboBoxItem();
                    comboBoxItem.Content = i.ToString();
                    comboBoxItem.Tag = i;
                    this.comboBoxStep.Items.Add(comboBoxItem);
                }
            }

            if (this.comboBoxStep.Items.Count > 0)
            {
                // Selecting "Last step" fires comboBoxStep_SelectionChanged, which sets step to -2
                // and redraws.
                this.comboBoxStep.SelectedIndex = 0;
            }
        }
        ///**********************************************************************
        private void comboBoxStep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reset first, so any early return leaves step null and updateGraph then draws
            // nothing.
            this.step = null;

            ComboBoxItem cmbItemAnalysis = this.comboBoxAnalysis.SelectedItem as ComboBoxItem;
            if (cmbItemAnalysis == null)
            {
                return;
            }

            Analysis analysis = cmbItemAnalysis.Tag as Analysis;
            if (analysis == null)
            {
                return;
            }

            ComboBoxItem cmbItemSchema = this.comboBoxSchema.SelectedItem as ComboBoxItem;
            if (cmbItemSchema == null)
            {
                return;
            }

            Schema schema = cmbItemSchema.Tag as Schema;
            if (schema == null)
            {
                return;
            }

            ComboBoxItem cmbItem = this.comboBoxStep.SelectedItem as ComboBoxItem;
            if (cmbItem == null)
            {
                return;
            }

            // Tags are always boxed ints set by comboBoxSchema_SelectionChanged.
            this.step = (int)cmbItem.Tag;
            this.updateGraph();
        }
        ///**********************************************************************
        private void comboBoxModelPoints_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler ignores what was selected and redraws with the current analysis, schema
            // and step.
            updateGraph();
        }
        ///**********************************************************************
        private WindowResponseTypeEnum GetWindowResponseType()
        {
            // Always nonlinear spring force, so GetValues and GetLabel always follow that branch.
            return WindowResponseTypeEnum.NonLinearSpringForce;
        }
        ///**********************************************************************
        private double[] GetValues(AnalysisState st, DirectionEnum dir, GroupObjects _grupObjs, out string ErrMsg)
        {
            // The state's analysis must be among the executed nonlinear static analyses, otherwise
            // the SortedList indexer throws.
            Analysis analysis = NonLinearStaticAnalysesExecuted[st.AnalysisKey];

            WindowResponseTypeEnum type = GetWindowResponseType();

            ElementTypeEnum elemType = ElementTypeEnum.NotDefined;
            ModelPoint model = null;
            Nullable<Vector3> pos = null;
            // No element type and no model point are passed, so the response comes from the state,
            // direction and group alone; the position output is discarded.
            return ResponseOperations.GetValues(_collections, analysis, st, dir, _resultsDirectory, _grupObjs, type, elemType, model, out pos, out ErrMsg);
        }
        ///**********************************************************************
        private string GetTitle(Analysis SelectedAnalysis, Schema schema, GroupObjects GroupObjectsY, DirectionEnum dirY)
        {
            // updateGraph checks that step has a value before calling this, which the
            // explicit-step branch requires.
            string title = schema.Name;

            if (step == -1 )
            {
                title += ":";
            }
            else  if (step == -2 )
            {
                title += ":";
            }
            else
            {
                // For example schema "S1" at step 3 gives "S1, step 3:"; the two special entries
                // add only the colon.
                title = title + ", step " + step.Value.ToString() + ":";
            }
            int tab = 1;
                title += " " + "λ";
            // An axis letter is appended only for X, Y or Z; the direction passed in by
            // updateGraph is NotDefined, so the title ends in "λ".
            switch (dirY)
            {
                case DirectionEnum.ALL:
                    break;
                case DirectionEnum.X:
                    title += "x"; break;
                case DirectionEnum.Y:
                    title += "y"; break;
                case DirectionEnum.Z:
                    title += "z"; break;
                default:
                    break;
            }

            return title;
        }
        ///**********************************************************************
        private string GetLabel()
        {
            // Used as the header of the third list column; both spring response types give "λ",
            // any other gives null.
            switch (this.GetWindowResponseType())
            {
                case WindowResponseTypeEnum.NonLinearSpringForce:
                    return "λ";
                
                case WindowResponseTypeEnum.NonLinearSpringDisplacement:
                    return "λ";
                
                default:
                    return null;
            }
        }
        ///**********************************************************************
     
        private void unitsControlVelocity_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            // Each input handler writes its control value into the shared BridgeDefinition first,
            // so that GetDynamicCoefficient sees it when ValueInputChanged runs.
            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
            bridgeDef.Velocity = unitsControlVelocity.Value;
            ValueInputChanged();
        }
        private void updateGraph()
        {
            // Returns until analysis, schema and step are all selected and events are no longer
            // suspended.
            if (_suspendEvents)
            {
                return;
            }

            ComboBoxItem cmbItemAnalysis = this.comboBoxAnalysis.SelectedItem as ComboBoxItem;
            if (cmbItemAnalysis == null)
            {
                return;
            }

            Analysis analysis = cmbItemAnalysis.Tag as Analysis;
            if (analysis == null)
            {
                return;
            }

            ComboBoxItem cmbItemSchema = this.comboBoxSchema.SelectedItem as ComboBoxItem;
            if (cmbItemSchema == null)
            {
                return;
            }

            Schema schema = cmbItemSchema.Tag as Schema;
            if (schema == null)
            {
                return;
            }

            if (!this.step.HasValue)
            {
                return;
            }

            // The list is detached before rebuilding, so an early return leaves it empty.
            this.myItems = new List<SpringResponseGridItem>();
            this.ListView1.ItemsSource = null;

            // Inizializzazione Colore (si imposta l'indice opportuno)
            if (DefaultValues.Colors.Length == idCol)
            {
                idCol = 0;
            }

            // Takes the next palette colour and advances the index.
            System.Drawing.Color ColorSeries = DefaultValues.Colors[idCol++];

            //Inizializzazione modelPoint e direzione

            GroupObjects GroupObjectsY = null;
            DirectionEnum dirY = comboBoxDirectionY;

            string Message_ = string.Empty;
            string errY = string.Empty; 
           
            int num = 0;

            // Xs and Ys have one slot per load position in _states.
            double[] Xs = new double[this._states.Count];
            double[] Ys = new double[this._states.Count];
        
            num = 0;
            foreach (int position in _states.Keys)
            {
                // Each abscissa is the position of the first lane for that load position,
                // converted from base units to the display length unit.
                Xs[num++] = UnitsManagement.UnitSetDefault.ConvertFromBase(System.Convert.ToSingle(schema.GetAbscissaFirstCorsia(position)), DimensionalFigureEnum.Length);
            }

            bool firstStepIsZero = false;
            Message_ = "";
            num = 0;
            foreach (AnalysisState st in _states.Values)
            {
                string ErrMsg;
                double[] Yvalues = this.GetValues(st, dirY, GroupObjectsY, out ErrMsg);
                // An empty result for the first position is treated as a single zero value, and
                // that position is removed after the loop; an empty result for any later position,
                // or null anywhere, stops drawing with a warning.
                if (Yvalues != null && Yvalues.Length == 0 && num == 0)
                {
                    firstStepIsZero = true;
                    Yvalues = new double[1];
                }
                if (Yvalues == null || Yvalues.Length == 0)
                {
                    Message_ = "No values available to plot";
                    // errY is always empty here, so the warning carries ErrMsg when there is one
                    // and the generic text otherwise.
                    if (errY.Length > 0 && ErrMsg.Length > 0)
                    {
                        Message_ = errY + "; " + ErrMsg + ".";
                    }
                    else if (errY.Length > 0 && ErrMsg.Length == 0)
                    {
                        Message_ = errY + ".";
                    }
                    else if (errY.Length == 0 && ErrMsg.Length > 0)
                    {
                        Message_ = ErrMsg + ".";
                    }
                    MessageBoxWindow.Show("Error: " + Message_, Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);
                    return;
                }


                if (this.step == -1)
                {
                    // With the "Max step" entry (Tag -1), the plotted λ is the largest absolute
                    // value over all steps of that load position.
                    Ys[num++] = Math.Max(Math.Abs(Yvalues.Max()), Math.Abs(Yvalues.Min()));
                }
                else if (this.step == -2)
                {
                    // With the "Last step" entry (Tag -2), the plotted λ is the value of the final
                    // step.
                    Ys[num++] = Yvalues.Last();
                }
                else
                {
                    // An explicit step reads that index from the values of each position.
                    Ys[num++] = Yvalues[this.step.Value];
                }

            }
            if (firstStepIsZero)
            {
                // Drops the first position from both arrays together, keeping them aligned.
                Xs = Xs.Skip(1).ToArray();
                Ys = Ys.Skip(1).ToArray();
            }




            string chartTitle = GetTitle(analysis, schema, GroupObjectsY, dirY);
            // Both charts are configured and cleared before the length check below, so invalid
            // data leaves empty charts instead of stale curves.
            GrapichsUserControl1.Set(chartTitle, "Abscissa [" + unit_len + "]", "λ and φ", "",
                DimensionalFigureEnum.Length,
                DimensionalFigureEnum.Force,
                false, true, true, true, false,
                AxisType.Linear, AxisType.Linear,
                false, false, false);
            GrapichsUserControl1.ShowLegend(true);
            GrapichsUserControl1.ShowGrid = true;
            GrapichsUserControl1.BackgroundWhite = true;
            GrapichsUserControl1.Clear();

            string fusoChartTitle = "Vibration Frequency Limits (Fig. 5.2.7 DM 17.01.2018)";
            GrapichsUserControl2.Set(fusoChartTitle, "Span Length [" + unit_len + "]", "Frequency n [Hz]", fusoChartTitle, DimensionalFigureEnum.Length, DimensionalFigureEnum.None, false, true, true, true, false, AxisType.Log, AxisType.Log, false, false, false);
            GrapichsUserControl2.ShowLegend(true);
            GrapichsUserControl2.ShowGrid = true;
            GrapichsUserControl2.BackgroundWhite = true;
            GrapichsUserControl2.Clear();

            if (Xs.Length == 0 || Xs.Length != Ys.Length)
                return;


            for (int i = 0; i < Xs.Length; i++)
            {
                // The list numbers positions from 1 in plotting order, with the abscissa and λ as
                // text.
                this.myItems.Add(new SpringResponseGridItem()
                    {
                        Step = (i + 1).ToString(),
                        U = Xs[i].ToString(),
                        F = Ys[i].ToString()
                    });

            }

            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();

            GrapichsUserControl1.AddCurve(Xs, Ys, System.Drawing.Color.Black, chartTitle, SymbolType.Circle, null, true, 2.0F, 7.0F, false, false, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
            // Despite its name this is the smallest plotted λ, and the safety check compares it
            // with φ.
            double yMax = Ys.Min();
            {
                double[] XsPhi = new double[2];
                double[] YsPhi = new double[2];
                // φ is drawn as a horizontal line across the full abscissa range of the λ curve.
                YsPhi[0] = phi;
                YsPhi[1] = phi;
                XsPhi[0] = Xs.Min();
                XsPhi[1] = Xs.Max();
                GrapichsUserControl1.AddCurve(XsPhi, YsPhi, System.Drawing.Color.IndianRed, "Dynamic coefficient φ", SymbolType.None, null, true, 2.0F, 7.0F, false, false, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
            }

            GrapichsUserControl1.SetSize(0, 0);

            {

                // The abscissa runs in two pieces: indexes 0 to 19 give 4 + i·16/20, from 4 to
                // 19.2, and indexes 20 to 99 give 20 + (i−20), from 20 to 99.
                int n = 100;
                double[] n0s = new double[n];
                double[] nMins = new double[n];
                double[] nMaxs = new double[n];
                double[] n0Constants = new double[n];

               

                for (int i = 0; i < 20; i++)
                {
                    n0s[i] = 4 + i / 20f * (20 - 4);

                    // The lower and upper frequency limits are taken from BridgeDefinition at each
                    // abscissa.
                    nMins[i] = bridgeDef.GetMinFreq(n0s[i]);
                    nMaxs[i] = bridgeDef.GetMaxFreq(n0s[i]);
                   n0Constants[i] = n0;
                  
                }

                for (int i = 20; i < 100; i++)
                {
                    n0s[i] = 20 + (i - 20) / 80f * (100 - 20);
                    nMins[i] = bridgeDef.GetMinFreq(n0s[i]);
                    nMaxs[i] = bridgeDef.GetMaxFreq(n0s[i]);
                    n0Constants[i] = n0;
                   
                }

                // The current value is plotted at Lphi divided by 100 on the abscissa and at n0 on
                // the ordinate.
                double L = Lphi / 100;

                GrapichsUserControl2.AddCurve(n0s, nMins, System.Drawing.Color.Blue, "Lower Frequency Limit", SymbolType.None, null, true, 2.0F, 7.0F, false, false, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
                GrapichsUserControl2.AddCurve(n0s, nMaxs, System.Drawing.Color.Black, "Upper Frequency Limit", SymbolType.None, null, true, 2.0F, 7.0F, false, false, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
                GrapichsUserControl2.AddPoint(L, n0, System.Drawing.Color.Red, 20, null, ZedGraph.SymbolType.Star, false, "Current value", 1.0);

                GrapichsUserControl2.SetSize(0, 0);
            }



            this.ListView1.ItemsSource = myItems;
            ((GridView)this.ListView1.View).Columns[0].Header = "Load position";
            ((GridView)this.ListView1.View).Columns[1].Header = "X [" + unit_len + "]";
            ((GridView)this.ListView1.View).Columns[2].Header = GetLabel();

            // A φ of 0 from GetDynamicCoefficient marks the check as not evaluable, shown in
            // purple.
            if (phi == 0)
            {
                this.lblSafetyCheckValue.Content = "unvaluable (n0 is out of range)";
                this.lblSafetyCheckStatus.Content = "Safety condition not evaluable";
                this.BorderSafetyCheck.Background = System.Windows.Media.Brushes.Purple;
                this.BorderSafetyCheckStatus.Background = System.Windows.Media.Brushes.Purple;
            }
            else
            {
                // The ratio is the smallest λ divided by φ; for example λ min 1.2 and φ 1.1 give
                // about 1.09, which is satisfied and shown in green, while anything below 1 is
                // shown in red.
                double fs = yMax / phi;
                this.lblSafetyCheckValue.Content = fs.ToString() + (fs >= 1 ? " ≥ 1" : " < 1");
                this.lblSafetyCheckStatus.Content = fs >= 1 ? "Safety condition satisfied" : "Safety condition not satisfied";
                this.BorderSafetyCheck.Background = fs >= 1 ? System.Windows.Media.Brushes.Green : System.Windows.Media.Brushes.Red;
                this.BorderSafetyCheckStatus.Background = fs >= 1 ? System.Windows.Media.Brushes.Green : System.Windows.Media.Brushes.Red;
            }
          
        }
       
        ///**********************************************************************
        private DirectionEnum GetDirectionEnum(ComboBox cb)
        {
            // Index 0 and any index outside 1 to 3 give NotDefined; indexes 1, 2 and 3 give X, Y
            // and Z.
            switch (cb.SelectedIndex)
            {
                case 0:
                    break;

                case 1:
                    return UtilityLibrary.Tipi.DirectionEnum.X;

                case 2:
                    return UtilityLibrary.Tipi.DirectionEnum.Y;

                case 3:
                    return UtilityLibrary.Tipi.DirectionEnum.Z;
            }

            return UtilityLibrary.Tipi.DirectionEnum.NotDefined;
        }
        ///**********************************************************************
        private void unitsControlSpanLength_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
            bridgeDef.SpanLengthCheckVelocity = unitsControlSpanLength.Value;
            ValueInputChanged();
        }
        private void cmbDynamicCoefficientProcedure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
            // The combo index is cast straight to VelocityAssessmentEnum, so the combo items must
            // follow the enum order.
            bridgeDef.DynamicCoefficientProcedure = (VelocityAssessmentEnum)cmbDynamicCoefficientProcedure.SelectedIndex;
            ValueInputChanged();
        }
        private void CheckBoxFitNoAndLphiToLimitValues_Click(object sender, RoutedEventArgs e)
        {
            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
            // IsChecked.Value is read directly, so the checkbox must not be in the indeterminate
            // (null) state.
            bridgeDef.FitNoAndLphiToLimitValues = CheckBoxFitNoAndLphiToLimitValues.IsChecked.Value;
            ValueInputChanged();
        }
        private void CmbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
            // Combo indexes are zero-based while modes start at 1; for example index 0 stores mode
            // 1.
            bridgeDef.Mode = cmbMode.SelectedIndex + 1;
            ValueInputChanged();
        }
        private void CmbLineaType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
            bridgeDef.LineaType = this.cmbLineaType.SelectedIndex;
            ValueInputChanged();
        }
        private void ValueInputChanged()
        {
            if (_suspendEvents)
            {
                return;
            }

            // Nothing is computed without a modal analysis, or when the selected mode lies outside
            // 1 to the mode count; an empty mode selection gives 0 and is skipped.
            if (ModalAnalysesExecuted.Count > 0)
            {
                Analysis analysis = ModalAnalysesExecuted.First().Value;
                int step = analysis.States.First().Value.Step;
                int modeSelected = cmbMode.SelectedIndex + 1;
                if (modeSelected > 0 && modeSelected <= step)
                {
                    ModalValues modalValues;
                    DBModelManager.dbOutputManager.GetModalValues(analysis.Key, modeSelected, out modalValues);
                    // n0 starts as the frequency Fn of the selected mode and is passed by
                    // reference, so GetDynamicCoefficient may change it before it is shown and
                    // plotted.
                    n0 = System.Convert.ToSingle(modalValues.Fn);
                    BridgeDefinition bridgeDef = Model.wizardBridge.GetBridgeDefinition();
                    // One call fills φ along with err, n0min, n0max, Lphi, φ1, φ2, K and alpha,
                    // which the labels and updateGraph then read.
                    phi = bridgeDef.GetDynamicCoefficient(ref n0, ref err, ref veriFuso, ref n0min, ref n0max, ref Lphi, ref phi1, ref phi2, ref K, ref alpha);
                    bridgeDef.Mode = modeSelected;

                    // Only this procedure shows φ1, φ2, K and alpha; with any other procedure
                    // those controls are collapsed, though n0, the limits and Lphi are still
                    // shown.
                    if (bridgeDef.DynamicCoefficientProcedure == VelocityAssessmentEnum.PatItin)
                    {
                        this.lblphiR.Value = phi;
                        this.lblphi1.Value = phi1;
                        this.lblphi2.Value = phi2;
                        this.txtPhi1.Visibility = Visibility.Visible;
                        this.txtPhi2.Visibility = Visibility.Visible;
                        this.lblphi1.Visibility = Visibility.Visible;
                        this.lblphi2.Visibility = Visibility.Visible;

                        this.lbln0.Value = n0;
                        this.lblnMin.Value = (float)n0min;
                        this.lblnMax.Value = (float)n0max;

                        //K e α
                        this.lblK.Value = K;
                        this.txtK.Visibility = Visibility.Visible;
                        this.lblK.Visibility = Visibility.Visible;
                        this.lblLphi.Value = Lphi;
                        this.lblAlpha.Value = alpha;
                        this.txtAlpha.Visibility = Visibility.Visible;
                        this.lblAlpha.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.lblphiR.Value = phi;
                        this.txtPhi1.Visibility = Visibility.Collapsed;
                        this.txtPhi2.Visibility = Visibility.Collapsed;
                        this.lblphi1.Visibility = Visibility.Collapsed;
                        this.lblphi2.Visibility = Visibility.Collapsed;

                        this.lbln0.Value = n0;
                        this.lblnMin.Value = (float)n0min;
                        this.lblnMax.Value = (float)n0max;

                        //K e α
                        this.txtK.Visibility = Visibility.Collapsed;
                        this.lblK.Visibility = Visibility.Collapsed;
                        this.lblLphi.Value = Lphi;
                        this.txtAlpha.Visibility = Visibility.Collapsed;
                        this.lblAlpha.Visibility = Visibility.Collapsed;


                    }

                    this.lbln0.Value = n0;
                    this.lblLphi.Value = Lphi;


                    // A non-empty err from GetDynamicCoefficient is shown as a warning, and the
                    // graph is still redrawn after it.
                    if (err != "")
                    {
                        MessageBoxWindow.Show(err, Software.NameHiStrA_Small, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 160, 500);
                    }

                    // Redraws with the new n0 and φ, provided an analysis, schema and step are
                    // selected.
                    updateGraph();
                }
            }
        }

        public void CaptureFusoGraph(double w, double h)
        {
            // Creates the report images directory when it does not exist.
            string outDir = Model.GetImagesReportDir();
            if (!Directory.Exists(outDir))
            {
                Directory.CreateDirectory(outDir);
            }

            this.GrapichsUserControl2.SetSize(w, h);
            // File names are joined to outDir with no separator, so the directory path must
            // already end with one.
            GrapichsUserControl2.CaptureImage(outDir + "fusograph.png", true, LegendPos.Top);


            // Each chart is resized to w×h just before its image is captured, with the legend
            // placed on top.
            this.GrapichsUserControl1.SetSize(w, h);
            GrapichsUserControl1.CaptureImage(outDir + "velocitycheckgraph.png", true, LegendPos.Top);
        }
    }
}
