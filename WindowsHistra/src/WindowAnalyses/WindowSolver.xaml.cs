/*
 * Lists every combination of the model's analyses in a grid, lets the user tick the ones to run,
 * and runs them on a separate thread while showing progress, a log, capacity and time-history
 * curves and iteration error graphs. Window_Loaded builds the grid through Init, or through Init2
 * in solver-only mode, which also starts the run at once. The start buttons then turn ticks into
 * analysis-state flags on _thread and hand the model to the chosen solver. On the built-in solver
 * path, most solver callbacks arrive on that thread and only enqueue data under messagesLock,
 * updateGraphLock or updateGraphErrorLock. Two BackgroundWorker loops drain those queues and apply
 * them on the UI thread through the Dispatcher. When such a run ends, the solver's saving request
 * saves the model, tallies the states and refreshes the grid, and CloseBW stops both workers
 * through bwStop and waits for them.
 */
using EventLoggerAndDebug;
using IDEcontrols.CustomStandard;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects.Analyses;
using Objects.Loads;
using BelleLio;
using TeltaZo;
using SolverRuntime;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using UtilityLibrary.IO;
using System.IO;
using Microsoft.Win32;
using UtilityLibrary.Matematics;
using WindowsHistra.WindowTask;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ZedGraph;
using Color = System.Drawing.Color;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// Logica di interazione per WindowSolver.xaml
    /// </summary>
    public partial class WindowSolver : Window
    {
        /// <summary>
        /// Worker that runs BwFast_DoWork, which drains the progress value, the message queue, the
        /// analysis and modal queues, the graph queue and the error queues. It is created anew for
        /// each built-in solver run in Run_Histra_Solver and stays null before that and on the
        /// other solver paths, which is why CloseBW tests it for null before waiting on it.
        /// </summary>
        private BackgroundWorker bwFast;
        /// <summary>
        /// Shared stop signal for both worker loops and for every Do* method that tests it. It is
        /// set only by CloseBW; while it is true the loops leave at their next check and the graph
        /// methods return without drawing.
        /// </summary>
        private bool bwStop = false;
        /// <summary>
        /// Raised by BwFast_DoWork as its very last action, after it has emptied every queue.
        /// CloseBW polls it to learn that the fast loop has really exited.
        /// </summary>
        private bool bwFastStopped = false;

        /// <summary>
        /// Worker that runs BwSlow_DoWork, which redraws the curve graphs about once a second. It
        /// is created right after bwFast in Run_Histra_Solver and stopped together with it.
        /// </summary>
        private BackgroundWorker bwSlow;
        /// <summary>
        /// Raised by BwSlow_DoWork when its loop ends; CloseBW polls it together with
        /// bwFastStopped.
        /// </summary>
        private bool bwSlowStopped = false;

        /// <summary>
        /// Latest error-graph reset posted by NewGraphErrorinThread, or null when none is waiting.
        /// Only one reset is kept: a new one overwrites an undrawn one. It is read and cleared
        /// under updateGraphErrorLock by DoNewGraphError and dropped by BwFast_DoWork on exit.
        /// </summary>
        private NewGraphErrorData newGraphErrorData;
        /// <summary>
        /// Thread that runs RunWithGUI or RunWhitoutGUI and therefore the whole solver run. The
        /// Stop button and the closing handler end it through Thread.Abort, which surfaces as
        /// ThreadAbortException in the catch blocks of those two methods.
        /// </summary>
        private Thread _thread;
        /// <summary>
        /// Solver-only flag from the constructor. When true, Window_Loaded can pick Init2 to start
        /// at once, and RunWithGUI calls Run_Histra_Solver whatever UtilityLibrary.Software.Solver
        /// holds.
        /// </summary>
        private bool _onlySolver;
        /// <summary>
        /// Public switch read by WindowSolver_Closing. When true and the run thread is alive,
        /// closing asks whether to abort the run instead of refusing outright.
        /// </summary>
        public bool StopAndClose;
        /// <summary>
        /// Built-in solver instance of the current run. It is non-null only between its creation
        /// and its disposal in Run_Histra_Solver; the Stop-and-continue button and the DOF check
        /// box reach the running solver through it and skip the call when it is null.
        /// </summary>
        private SolverRuntime.Program _solver;
        /// <summary>
        /// Key and combination of the analysis the graphs currently follow. NewGraphStatic,
        /// NewGraphDynamic and NewModalAnalysis set them on the UI thread; UpdateDataGridOnRunning
        /// marks the matching row as running, and SavingRequest resets both to 0 at the end.
        /// </summary>
        private int _AnalysisKeyCurrent;
        private int _CombinationCurrent;
        /// <summary>
        /// List inside the log tab of the analysis now running. It is null before the first
        /// analysis tab and after an empty header, and then TabControlLog_AddMessageCurrent drops
        /// the per-analysis copy of each message.
        /// </summary>
        private ListView ListViewCurrent;
        /// <summary>
        /// Guard tested by the size, button and quick-selector handlers. Besides construction, the
        /// quick-select methods raise it while they change ticks and rebind the grid, so their own
        /// changes do not re-enter the handlers.
        /// </summary>
        private bool _suspendEvents;
        private Model _model;
        /// <summary>
        /// True from the moment a run is started until SavingRequest, CloseRequest or
        /// UpdateEndAnalyses clears it. While it is false, the graph update methods add no points;
        /// while it is true, closing is refused unless StopAndClose is set.
        /// </summary>
        private bool _isOnRunning;
        /// <summary>
        /// Set only by ButtonLoadResults_Click. It makes the SolverEnum.Adaptic branch of
        /// RunWithGUI load stored results instead of starting a new solution.
        /// </summary>
        private bool _isLoadResults;
        /// <summary>
        /// Full window size saved by ButtonReduce_Click before it shrinks the window; the maximize
        /// branch restores it and the reduced position is computed from it.
        /// </summary>
        private double _width;
        private double _height;
        /// <summary>
        /// Start time of the current run or save. SavingRequest resets it just before saving so
        /// that the reported save time covers only the save.
        /// </summary>
        private DateTime _time;
        /// <summary>
        /// References to the model's analysis and load-combination collections, taken in Init or
        /// Init2. Grid rows find their analysis through GridItemAnalysis.Key and their coefficient
        /// row through the analysis's LoadCombinationKey.
        /// </summary>
        private SortedList<int, Analysis> _analyses;
        private SortedList<int, LoadCombination> _loadCombinations;
        /// <summary>
        /// States that the model reports as flagged for the solver. Loaded in Window_Loaded to
        /// choose between Init and Init2, rebuilt by the run methods after they change the flags,
        /// and counted by SavingRequest for the final status line.
        /// </summary>
        private List<AnalysisState> AnalysisToExecute;
        /// <summary>
        /// Rows shown in DataGrid_Analyses, one per analysis combination. The run methods replace
        /// it with a new collection holding only the ticked rows, so once a run starts the grid,
        /// the running-state refresh and the schema list work on that reduced set.
        /// </summary>
        private ObservableCollection<GridItemAnalysis> _SourceItems;

        /// <summary>
        /// Analysis for _AnalysisKeyCurrent, read through the SortedList indexer, which throws
        /// KeyNotFoundException when the key is absent.
        /// </summary>
        private Analysis _analysisOnRunning
        {
            get { return _analyses[_AnalysisKeyCurrent]; }
        }


        /// <summary>
        /// Raised by Draw3DView with the window's Name property as argument, but only while the
        /// window is in reduced mode and a run is active.
        /// </summary>
        public event AnalysisIsRunEventHandler AnalysisIsRunning;

        /// <summary>
        /// When true, Run_Histra_Solver closes the window by itself after the run. CloseRequest
        /// also sets it before closing.
        /// </summary>
        public bool CloseWithoutAsk { get; private set; }

        /// <summary>
        /// Kind of graph the last queued graph item worked on. Window_SizeChanged and
        /// DoGraphDrawSlow switch on it to choose what to redraw, and None means there is nothing
        /// to redraw.
        /// </summary>
        private GraphDataType graphDataType = GraphDataType.None;
        /// <summary>
        /// Direction of the last static graph item. DrawGraphStaticAnalysis uses it to redraw only
        /// the matching directional graph.
        /// </summary>
        private DirectionEnum lastDir = DirectionEnum.X;

        #region Inizializzazione
        /// <summary>
        /// Stores the model reference and the two flags and sets the title, icon and size. The grid
        /// and graphs are not filled here but in Window_Loaded, once the controls are loaded.
        /// </summary>
        public WindowSolver(ref Model model, bool onlySolver, bool closeWithoutAsk)
        {
            // The flag stays true until Init or Init2 finishes. Until then, Window_SizeChanged and
            // the button handlers return early while the window is still being built.
            _suspendEvents = true;
            _onlySolver = onlySolver;
            CloseWithoutAsk = closeWithoutAsk;
            _model = model;

            InitializeComponent();
            // The title starts with the software name and the model file name; order and user
            // details from the licence check are appended next.
            this.Title = UtilityLibrary.Software.NameHiStrA + " - " + System.IO.Path.GetFileName(_model.UserFilePathAndName);
            UtilityLibrary.Ordering.CheckLicense(out string username, out string mail, out string license, out long key);
            this.Title += " | " + UtilityLibrary.Ordering.GetOrder() + " | User: " + username + " (" + key.ToString("000000") + ")";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            this.WindowState = WindowState.Maximized;
            this.Closing += WindowSolver_Closing;
        }

        /// <summary>
        /// Decides whether the window may close. With StopAndClose set, it only steps in when
        /// _thread is still alive and then asks to abort; without it, it refuses any close while
        /// _isOnRunning is true. Setting e.Cancel keeps the window open.
        /// </summary>
        private void WindowSolver_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // StopAndClose asks before aborting a live solver thread, then flushes the database
            // and stops the workers. Without it, closing is refused while a run is active.
            if (StopAndClose)
            {
                if (_thread != null && _thread.IsAlive)
                {
                    if (MessageBoxWindow.Show("Do you want to stop the analysis?", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.YesNo,
                        MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0) == MessageBoxResult.Yes)
                    {
                        // Logger pop-ups stay off from here until CloseRequest or SavingRequest
                        // sets Logger.ShowMessage back to true.
                        Logger.ShowMessage = false;

                        // After the abort, CloseBW waits for both worker loops to end before the
                        // window closes.
                        _thread.Abort("Stop");
                        CloseBW();
                    }
                    else
                        e.Cancel = true;
                }
            }
            else
            {
                if (_isOnRunning)
                {
                    MessageBoxWindow.Show("Unable to close because analysis is running. Click on stop button if you want to stop analysis and close this window.", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK,
                            MessageBoxImage.Exclamation, MessageBoxResult.OK);
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Flushes the model database behind a modal wait window, then stops both worker loops and
        /// blocks until they have exited. It opens a dialog, so it has to run on the UI thread;
        /// Run_Histra_Solver reaches it through Dispatcher.Invoke and the closing handler is
        /// already on that thread.
        /// </summary>
        private void CloseBW()
        {
            WindowWaitTask w = new WindowWaitTask();
            // The database is named by the model file name without extension; the flush is queued
            // on the wait window, which runs it while shown as a dialog.
            w.FlushAndWaitDatabase(_model.UserFileNameWithoutExtension);
            this.ShowDialog(w);

            bwStop = true;

            // bwStop must be set before this wait. Both worker loops test it to exit, and only on
            // exit do they raise bwFastStopped and bwSlowStopped. Without the flag this loop would
            // never end.
            while ((bwFast != null && !bwFastStopped) || (bwSlow != null && !bwSlowStopped)) { Thread.Sleep(100); }

            // CancelAsync is called only when no cancellation is pending yet; at this point the
            // loops have already ended, so this only marks the workers as cancelled.
            if (bwFast != null)
            {
                if (!bwFast.CancellationPending)
                {
                    bwFast.CancelAsync();
                }
            }
            if (bwSlow != null)
            {
                if (!bwSlow.CancellationPending)
                {
                    bwSlow.CancelAsync();
                }
            }
            // The workers have already left their loops at this point. This second wait only lets
            // BackgroundWorker report that it is no longer busy, so a later run can create new
            // workers cleanly.
            while ((bwFast != null && bwFast.IsBusy) || (bwSlow != null && bwSlow.IsBusy))
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Opens w modally without a taskbar entry of its own and returns its dialog result.
        /// </summary>
        private bool? ShowDialog(Window w)
        {
            w.ShowInTaskbar = false;
            return w.ShowDialog();
        }

        /// <summary>
        /// Builds the selection grid for normal use: one unticked row for every combination of each
        /// analysis with a non-negative key, with its restart source, status, method and details.
        /// It then configures all graphs and fills the quick selector. The last step selects the
        /// first entry, None, with events suspended, and only then clears _suspendEvents, which
        /// brings the buttons and handlers to life.
        /// </summary>
        private void Init()
        {
            // Only SolverEnum.Adaptic keeps the load-results button. For every other solver its
            // grid column is set to zero width and the button is collapsed.
            switch (UtilityLibrary.Software.Solver)
            {
                case SolverEnum.Adaptic:
                    break;
                default:
                    ColumnButtonLoadResults.Width = new GridLength(0);
                    ButtonLoadResults.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            _SourceItems = new ObservableCollection<GridItemAnalysis>();
            _analyses = _model.Collections.Analyses;
            _loadCombinations = _model.Collections.LoadCombinations;
            int gridKey = 0;
            foreach (Analysis analysis in _analyses.Values)
            {
                // Analyses with a negative key get no rows at all.
                if (analysis.Key >= 0)
                {
                    Analysis anKey = null;
                    // InitialAnalysisKey need not name an existing analysis; when it does not,
                    // anKey stays null and the row restarts from "Zero".
                    if (_analyses.ContainsKey(analysis.InitialAnalysisKey))
                        anKey = _analyses[analysis.InitialAnalysisKey];
                    // The load combination is read with the indexer, so it has to exist. Its
                    // coefficient table has one row per combination; with 3 rows, i runs 1, 2 and
                    // 3 and the analysis gets three grid rows.
                    LoadCombination lc = _loadCombinations[analysis.LoadCombinationKey];
                    // Combinations are 1-based, which matches the keys of analysis.States. The
                    // coefficient table rows are 0-based, hence the Rows[i - 1] lookups below.
                    for (int i = 1; i <= lc.Coefficient.Rows.Count; i++)
                    {
                        string Name = analysis.GetName(_loadCombinations, i);
                        GridItemAnalysis item = new GridItemAnalysis();
                        item.Key = analysis.Key;
                        item.Combination = i;
                        item.IsSeismic = analysis.IsSeismic;
                        item.LimitState = lc.LimitState;
                        item.isAnalysisToExecute = false;
                        item.Name = Name;
                        // combination stays -1 when there is no initial analysis or it has no
                        // states. The value is stored as initialCombinationKey.
                        int combination = -1;
                        if (anKey != null)
                        {
                            if (anKey.States.Count > 0)
                            {
                                // The restart shows the same combination of the initial analysis
                                // when it exists. Otherwise it falls back to the first combination
                                // that analysis has. It shows "Zero" when there is no initial
                                // analysis or it has no states.
                                if (anKey.States.ContainsKey(i))
                                    combination = i;
                                else
                                    combination = anKey.States.First().Key;
                                item.RestartAnalysis = anKey.GetName(_loadCombinations, combination);
                            }
                            else
                                item.RestartAnalysis = "Zero";
                        }
                        else
                            item.RestartAnalysis = "Zero";
                        // analysis.States is read by the combination number i, so it is expected
                        // to hold an entry for every coefficient row.
                        item.State = analysis.States[i].State;
                        item.AnalysisState = analysis.States[i].GetExitDescription(false, false);
                        // The method text depends on the analysis type: static and pushover rows
                        // show force or displacement control plus the method, the four dynamic
                        // types show the method, modal shows "Modal", and any other type leaves
                        // Method unset.
                        switch (analysis.AnalysisTypeEnum)
                        {
                            case TypeAnalysisEnum.Static:
                            case TypeAnalysisEnum.Pushover:
                                item.Method = "Static, " + (analysis.ForceControl == true ? "Force control" : "Displ.control,") + " " + analysis.Method.ToString();
                                break;
                            case TypeAnalysisEnum.Spectral:
                            case TypeAnalysisEnum.TimeHistory:
                            case TypeAnalysisEnum.Transient:
                            case TypeAnalysisEnum.Seismic:
                                item.Method = "Dynamic, " + analysis.Method.ToString();
                                break;
                            case TypeAnalysisEnum.Modal:
                                item.Method = "Modal";
                                break;
                            default:
                                break;
                        }
                        item.Details = analysis.Description;
                        // A schema is appended only when the column exists and holds a value other
                        // than "NoSchema". A position is appended only after a schema.
                        if (lc.Coefficient.Columns.Contains("Schema") &&
                            lc.Coefficient.Rows[i - 1]["Schema"] != DBNull.Value &&
                            lc.Coefficient.Rows[i - 1]["Schema"].ToString() != "NoSchema")
                        {
                            item.Details += ", " + lc.Coefficient.Rows[i - 1]["Schema"].ToString();
                            if (lc.Coefficient.Columns.Contains("Position") &&
                                lc.Coefficient.Rows[i - 1]["Position"] != DBNull.Value
                                )
                                item.Details += ", Position " + Convert.ToInt32(lc.Coefficient.Rows[i - 1]["Position"]).ToString();
                        }
                        // The initial analysis key and the chosen restart combination are kept on
                        // the row so that ActiveExecutionAnalyses can walk the restart chain.
                        item.initialAnalysisKey = analysis.InitialAnalysisKey;
                        item.initialCombinationKey = combination;
                        // gridKey numbers the rows in insertion order across all analyses,
                        // starting at 0.
                        item.gridKey = gridKey++;
                        _SourceItems.Add(item);
                    }
                }
            }
            // The grid is bound directly to the collection and the first row is selected.
            DataGrid_Analyses.ItemsSource = _SourceItems;
            DataGrid_Analyses.SelectedIndex = 0;


            // Each capacity graph plots displacement in cm on the x axis against the load factor λ
            // on the y axis. GraphTimeU instead plots time in seconds against displacement, and it
            // also differs in several of the option flags passed to Set.
            GraphOnRunning.Set("Capacity Curves (averaged on significant elements)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                                  DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphDirX.Set("Capacity Curves at X direction (at DCM)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                            DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphDirY.Set("Capacity Curves at Y direction (at DCM)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                            DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphDirZ.Set("Capacity Curves at Z direction (at DCM)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                            DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphTimeU.Set("Time History Curves (at DCM)", "Time [s]", "U [cm]", "", DimensionalFigureEnum.Time,
                            DimensionalFigureEnum.SpostLength, false, true, true, true, true, AxisType.Linear, AxisType.Linear, false, false, false);

            GraphOnRunning.ShowGrid = true;
            GraphDirX.ShowGrid = true;
            GraphDirY.ShowGrid = true;
            GraphDirZ.ShowGrid = true;
            GraphTimeU.ShowGrid = true;

            // Tag -1 marks a graph whose colour index has not been used yet. NewGraphDynamic adds
            // 1 to it, so its first curve takes palette colour 0.
            GraphOnRunning.Tag = -1;
            GraphDirX.Tag = -1;
            GraphDirY.Tag = -1;
            GraphDirZ.Tag = -1;
            GraphTimeU.Tag = -1;

            GraphOnRunning.SetAbsolute(true, true);
            GraphDirX.SetAbsolute(true, true);
            GraphDirY.SetAbsolute(true, true);
            GraphDirZ.SetAbsolute(true, true);
            GraphTimeU.SetAbsolute(false, false);


            // The tab items are held so that the DataContext can be set to null and back to the
            // same collection below, which makes WPF re-evaluate bindings that depend on it.
            var source = TabControlGraphError.Items;

            // Both error check boxes start from the stored preferences in DefaultValues, which the
            // check-box handlers write back when the user changes them.
            CheckBoxGraphError.IsChecked = DefaultValues.ShowGraphError;
            GraphError.Set("", "Iteration", "Error ratio", "", DimensionalFigureEnum.Adimensional,
                            DimensionalFigureEnum.Adimensional, false, false, false, true, false, AxisType.Linear, AxisType.Linear, false, false, true);
            GraphError.ShowLegend(false);
            GraphError.ShowToolbarProcedure(false, true);
            GraphError.ShowFill = true;
            GraphError.Tag = -1;

            CheckBoxGraphErrorDOF.IsChecked = DefaultValues.ShowGraphErrorDof;
            GraphErrorDOF.Set("", "DOF", "Error value", "", DimensionalFigureEnum.Adimensional,
                            DimensionalFigureEnum.Adimensional, false, false, false, true, false, AxisType.Linear, AxisType.Linear, false, false, true);
            GraphErrorDOF.ShowLegend(true);
            GraphErrorDOF.ShowToolbarProcedure(false, true);
            GraphErrorDOF.Tag = -1;

            TabControlGraphError.DataContext = null;
            TabControlGraphError.DataContext = source;

            // Bridge models get a fixed list without the SLU.STR and SLU.GEO entries, followed by
            // one entry per distinct schema found in the rows. Other models get the full fixed
            // list and no schema entries.
            if (_model.IsBridge)
            {
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "None", Tag = AnalysisQuickSelectorEnum.None });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "All", Tag = AnalysisQuickSelectorEnum.All });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "Modal", Tag = AnalysisQuickSelectorEnum.Modal });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLE", Tag = AnalysisQuickSelectorEnum.SLE });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC", Tag = AnalysisQuickSelectorEnum.Seismic });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC X-dir", Tag = AnalysisQuickSelectorEnum.SeismicX });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC Y-dir", Tag = AnalysisQuickSelectorEnum.SeismicY });

                List<string> AnalysNames = new List<string>();
                foreach (var analysis in _SourceItems)
                {
                    var an = _analyses[analysis.Key];
                    var lc = _loadCombinations[an.LoadCombinationKey];
                    // Combination is 1-based while the coefficient rows are 0-based, hence the
                    // subtraction.
                    int combination = analysis.Combination - 1;
                    string schema = "";
                    if (lc.Coefficient.Columns.Contains("Schema") &&
                        lc.Coefficient.Rows[combination]["Schema"] != DBNull.Value)
                    {
                        schema = lc.Coefficient.Rows[combination]["Schema"].ToString();
                    }
                    // Each distinct schema, prefixed by its analysis name and with '_' turned into
                    // '.', becomes one quick-selector entry. SLU_ALL rows are left out.
                    if (schema != "" && schema != "NoSchema" && analysis.LimitState != LimitStateEnum.SLU_ALL)
                    {
                        // For an analysis named A1 whose row has the schema Lane_2, the entry text
                        // becomes "A1 | Lane.2".
                        schema = an.Name + " | " + schema;
                        schema = schema.Replace('_', '.');
                        // Duplicates are skipped, so entries keep the order in which each schema
                        // first appears in the grid.
                        if (!AnalysNames.Contains(schema))
                            AnalysNames.Add(schema);
                    }
                }
                for (int i = 0; i < AnalysNames.Count; i++)
                {
                    // Every schema entry carries the Load tag, which routes its selection to
                    // SelectSchema.
                    ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = AnalysNames[i], Tag = AnalysisQuickSelectorEnum.Load });
                }
            }
            else
            {
                // The first entry is None in both branches, which is what the initial
                // SelectedIndex of 0 selects.
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "None", Tag = AnalysisQuickSelectorEnum.None });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "All", Tag = AnalysisQuickSelectorEnum.All });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "Modal", Tag = AnalysisQuickSelectorEnum.Modal });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLU.STR", Tag = AnalysisQuickSelectorEnum.SLU_STR });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLU.GEO", Tag = AnalysisQuickSelectorEnum.SLU_GEO });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLE", Tag = AnalysisQuickSelectorEnum.SLE });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC", Tag = AnalysisQuickSelectorEnum.Seismic });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC X-dir", Tag = AnalysisQuickSelectorEnum.SeismicX });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC Y-dir", Tag = AnalysisQuickSelectorEnum.SeismicY });
            }


            // The flag is set so that handlers which check _suspendEvents ignore this initial
            // selection.
            _suspendEvents = true;
            ComboBoxQuickSelector.SelectedIndex = 0;
            _suspendEvents = false;
        }

        /// <summary>
        /// Solver-only variant of Init. It lists only combinations whose state is
        /// NotExecutedToBeExecute and ticks them, configures the graphs and the quick selector the
        /// same way, and then, when at least one row is ticked, starts the run straight away. The
        /// start sequence matches ButtonExecAnalyses_Click, but the thread runs RunWhitoutGUI.
        /// </summary>
        private void Init2()
        {
            switch (UtilityLibrary.Software.Solver)
            {
                case SolverEnum.Adaptic:
                    break;
                default:
                    ColumnButtonLoadResults.Width = new GridLength(0);
                    ButtonLoadResults.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            _SourceItems = new ObservableCollection<GridItemAnalysis>();
            _analyses = _model.Collections.Analyses;
            _loadCombinations = _model.Collections.LoadCombinations;
            int gridKey = 0;
            foreach (Analysis analysis in _analyses.Values)
            {
                if (analysis.Key >= 0)
                {
                    Analysis anKey = null;
                    if (_analyses.ContainsKey(analysis.InitialAnalysisKey))
                        anKey = _analyses[analysis.InitialAnalysisKey];
                    LoadCombination lc = _loadCombinations[analysis.LoadCombinationKey];
                    for (int i = 1; i <= lc.Coefficient.Rows.Count; i++)
                    {
                        // In solver-only mode, only combinations already flagged
                        // NotExecutedToBeExecute are listed, and they are pre-ticked.
                        if (analysis.States[i].State == AnalysisStateEnum.NotExecutedToBeExecute)
                        {
                            string Name = analysis.GetName(_loadCombinations, i);
                            GridItemAnalysis item = new GridItemAnalysis();
                            item.Key = analysis.Key;
                            item.Combination = i;
                            item.IsSeismic = analysis.IsSeismic;
                            item.LimitState = lc.LimitState;
                            item.isAnalysisToExecute = true;
                            item.Name = Name;
                            int combination = -1;
                            if (anKey != null)
                            {
                                if (anKey.States.Count > 0)
                                {
                                    if (anKey.States.ContainsKey(i))
                                        combination = i;
                                    else
                                        combination = anKey.States.First().Key;
                                    item.RestartAnalysis = anKey.GetName(_loadCombinations, combination);
                                }
                                else
                                    item.RestartAnalysis = "Zero";
                            }
                            else
                                item.RestartAnalysis = "Zero";
                            item.State = analysis.States[i].State;
                            item.AnalysisState = analysis.States[i].GetExitDescription(false, false);
                            switch (analysis.AnalysisTypeEnum)
                            {
                                case TypeAnalysisEnum.Static:
                                case TypeAnalysisEnum.Pushover:
                                    item.Method = "Static, " + (analysis.ForceControl == true ? "Force control" : "Displ.control,") + " " + analysis.Method.ToString();
                                    break;
                                case TypeAnalysisEnum.Spectral:
                                case TypeAnalysisEnum.TimeHistory:
                                case TypeAnalysisEnum.Transient:
                                case TypeAnalysisEnum.Seismic:
                                    item.Method = "Dynamic, " + analysis.Method.ToString();
                                    break;
                                case TypeAnalysisEnum.Modal:
                                    item.Method = "Modal";
                                    break;
                                default:
                                    break;
                            }
                            item.Details = analysis.Description;
                            if (lc.Coefficient.Columns.Contains("Schema") &&
                                lc.Coefficient.Rows[i - 1]["Schema"] != DBNull.Value &&
                                lc.Coefficient.Rows[i - 1]["Schema"].ToString() != "NoSchema")
                            {
                                item.Details += ", " + lc.Coefficient.Rows[i - 1]["Schema"].ToString();
                                if (lc.Coefficient.Columns.Contains("Position") &&
                                    lc.Coefficient.Rows[i - 1]["Position"] != DBNull.Value
                                    )
                                    item.Details += ", Position " + Convert.ToInt32(lc.Coefficient.Rows[i - 1]["Position"]).ToString();
                            }
                            item.initialAnalysisKey = analysis.InitialAnalysisKey;
                            item.initialCombinationKey = combination;
                            item.gridKey = gridKey++;
                            _SourceItems.Add(item);
                        }
                    }
                }
            }

            GraphOnRunning.Set("Capacity Curves (averaged on significant elements)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                                  DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphDirX.Set("Capacity Curves at X direction (at DCM)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                                  DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphDirY.Set("Capacity Curves at Y direction (at DCM)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                                  DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphDirZ.Set("Capacity Curves at Z direction (at DCM)", "U [cm]", "λ", "", DimensionalFigureEnum.SpostLength,
                                  DimensionalFigureEnum.Adimensional, false, true, true, true, false, AxisType.Linear, AxisType.Linear, true, true, true);
            GraphTimeU.Set("Time History Curves (at DCM)", "Time [s]", "U [cm]", "", DimensionalFigureEnum.Time,
                                  DimensionalFigureEnum.SpostLength, false, true, true, true, true, AxisType.Linear, AxisType.Linear, false, false, false);

            GraphOnRunning.ShowGrid = true;
            GraphDirX.ShowGrid = true;
            GraphDirY.ShowGrid = true;
            GraphDirZ.ShowGrid = true;
            GraphTimeU.ShowGrid = true;

            GraphOnRunning.Tag = -1;
            GraphDirX.Tag = -1;
            GraphDirY.Tag = -1;
            GraphDirZ.Tag = -1;
            GraphTimeU.Tag = -1;

            GraphOnRunning.SetAbsolute(true, true);
            GraphDirX.SetAbsolute(true, true);
            GraphDirY.SetAbsolute(true, true);
            GraphDirZ.SetAbsolute(true, true);
            GraphTimeU.SetAbsolute(false, false);



            var source = TabControlGraphError.Items;

            CheckBoxGraphError.IsChecked = DefaultValues.ShowGraphError;
            GraphError.Set("", "Iteration", "Error ratio", "", DimensionalFigureEnum.Adimensional,
                            DimensionalFigureEnum.Adimensional, false, false, false, true, false, AxisType.Linear, AxisType.Linear, false, false, false);
            GraphError.ShowLegend(false);
            GraphError.ShowToolbarProcedure(false, true);
            GraphError.ShowFill = true;
            GraphError.Tag = -1;

            CheckBoxGraphErrorDOF.IsChecked = DefaultValues.ShowGraphErrorDof;
            GraphErrorDOF.Set("", "DOF", "Error value", "", DimensionalFigureEnum.Adimensional,
                            DimensionalFigureEnum.Adimensional, false, false, false, true, false, AxisType.Linear, AxisType.Linear, false, false, false);
            GraphErrorDOF.ShowLegend(true);
            GraphErrorDOF.ShowToolbarProcedure(false, true);
            GraphErrorDOF.Tag = -1;

            TabControlGraphError.DataContext = null;
            TabControlGraphError.DataContext = source;

            if (_model.IsBridge)
            {
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "None", Tag = AnalysisQuickSelectorEnum.None });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "All", Tag = AnalysisQuickSelectorEnum.All });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "Modal", Tag = AnalysisQuickSelectorEnum.Modal });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLE", Tag = AnalysisQuickSelectorEnum.SLE });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC", Tag = AnalysisQuickSelectorEnum.Seismic });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC X-dir", Tag = AnalysisQuickSelectorEnum.SeismicX });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC Y-dir", Tag = AnalysisQuickSelectorEnum.SeismicY });

                List<string> AnalysNames = new List<string>();
                foreach (var analysis in _SourceItems)
                {
                    var an = _analyses[analysis.Key];
                    var lc = _loadCombinations[an.LoadCombinationKey];
                    int combination = analysis.Combination - 1;
                    string schema = "";
                    if (lc.Coefficient.Columns.Contains("Schema") &&
                        lc.Coefficient.Rows[combination]["Schema"] != DBNull.Value)
                    {
                        schema = lc.Coefficient.Rows[combination]["Schema"].ToString();
                    }
                    if (schema != "" && schema != "NoSchema" && analysis.LimitState != LimitStateEnum.SLU_ALL)
                    {
                        schema = an.Name + " | " + schema;
                        schema = schema.Replace('_', '.');
                        if (!AnalysNames.Contains(schema))
                            AnalysNames.Add(schema);
                    }
                }
                for (int i = 0; i < AnalysNames.Count; i++)
                {
                    ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = AnalysNames[i], Tag = AnalysisQuickSelectorEnum.Load });
                }
            }
            else
            {
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "None", Tag = AnalysisQuickSelectorEnum.None });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "All", Tag = AnalysisQuickSelectorEnum.All });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "Modal", Tag = AnalysisQuickSelectorEnum.Modal });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLU.STR", Tag = AnalysisQuickSelectorEnum.SLU_STR });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLU.GEO", Tag = AnalysisQuickSelectorEnum.SLU_GEO });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SLE", Tag = AnalysisQuickSelectorEnum.SLE });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC", Tag = AnalysisQuickSelectorEnum.Seismic });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC X-dir", Tag = AnalysisQuickSelectorEnum.SeismicX });
                ComboBoxQuickSelector.Items.Add(new ComboBoxItem() { Content = "SEISMIC Y-dir", Tag = AnalysisQuickSelectorEnum.SeismicY });
            }


            _suspendEvents = true;
            ComboBoxQuickSelector.SelectedIndex = 0;
            _suspendEvents = false;

            // When no listed row is ticked, the user is told and no run starts; _suspendEvents has
            // already been cleared, so the window stays usable.
            if (NumAnalysesToBeExecute() == 0)
            {
                MessageBoxWindow.Show("No analysis have to be executed", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK,
                            MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }

            // From here the window counts as running: closing is refused, graph updates are
            // accepted and the grid can show a running row.
            _isOnRunning = true;

            GridButtonSelectAnalysis.Visibility = Visibility.Collapsed;
            ButtonExecAnalyses.IsEnabled = false;
            ButtonStop.IsEnabled = true;
            ButtonStopAndContinue.IsEnabled = true;

            ButtonReduce.Visibility = Visibility.Visible;
            // Tag false means the window is at full size, so the ButtonReduce_Click call below
            // takes its shrink branch and flips Tag to true.
            ButtonReduce.Tag = false;

            // The bar spans 0 to 100, matching the whole percentages that DoProgress writes.
            progressBar1.Value = 0;
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 100;

            // The grid switches to its running layout before the run thread replaces the rows.
            Set_DataGrid_Analyses_OnRunning();

            ButtonReduce_Click(this, null);

            // This runs the analyses flagged for the solver at once, without waiting for user
            // selection.
            _thread = new Thread(RunWhitoutGUI);
            _thread.Start();
        }

        /// <summary>
        /// Runs once the window is loaded: it loads the graph controls, asks the model which states
        /// are flagged for the solver, and picks Init2 or Init. Until Init or Init2 finishes,
        /// _suspendEvents from the constructor keeps the handlers idle.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The four capacity graphs and the time graph put their legend at the top; the two
            // error graphs receive the sender instead.
            GraphOnRunning.UserControl_Loaded(ZedGraph.LegendPos.Top, e);
            GraphDirX.UserControl_Loaded(ZedGraph.LegendPos.Top, e);
            GraphDirY.UserControl_Loaded(ZedGraph.LegendPos.Top, e);
            GraphDirZ.UserControl_Loaded(ZedGraph.LegendPos.Top, e);
            GraphTimeU.UserControl_Loaded(ZedGraph.LegendPos.Top, e);
            GraphError.UserControl_Loaded(sender, e);
            GraphErrorDOF.UserControl_Loaded(sender, e);

            // Solver-only mode uses Init2 to start running at once, but only if the model already
            // has states flagged for the solver. Otherwise the normal selection grid is shown.
            AnalysisToExecute = _model.Collections.GetAnalysisStateForSolver();

            if (_onlySolver)
            {
                if (AnalysisToExecute.Count > 0)
                    Init2();
                else
                    Init();
            }
            else
                Init();
        }

        /// <summary>
        /// Resizes every graph and redraws the kind of graph last fed, using the stored direction
        /// for static curves. Exceptions raised while redrawing are swallowed, so a failed redraw
        /// does not stop the resize.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_suspendEvents)
                return;
            SetSize();
            try
            {
                // The handler already runs on the UI thread, so Dispatcher.Invoke executes the
                // lambda directly.
                this.Dispatcher.Invoke(() =>
                {

                    switch (graphDataType)
                    {
                        case GraphDataType.Static:
                            DrawGraphStaticAnalysis(lastDir);
                            Draw3DView();
                            break;
                        case GraphDataType.Dynamic:
                            DrawGraphDynamicAnalysis();
                            Draw3DView();
                            break;
                        default:
                            break;
                    }
                });
            }
            catch
            {
            }
        }




        /// <summary>
        /// Asks each of the seven graph controls to fit its current size.
        /// </summary>
        private void SetSize()
        {
            GraphOnRunning.SetSize();
            GraphDirX.SetSize();
            GraphDirY.SetSize();
            GraphDirZ.SetSize();
            GraphTimeU.SetSize();
            GraphError.SetSize();
            GraphErrorDOF.SetSize();
        }

        #endregion

        #region ButtonDisposizioneSopra Sotto
        private void ButtonDown_Click(object sender, RoutedEventArgs e)
        {
            // A log row of height 1 means the log fills the column. In that case this restores the
            // 0.7/0.3 split; otherwise it collapses the log.
            if (mainGrid.RowDefinitions[3].Height.Value == 1)
            {
                // Star heights are relative, so 0.3 and 0.7 give the log 30 % and the grid 70 % of
                // the space they share.
                mainGrid.RowDefinitions[3].Height = new GridLength(0.3, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(0.7, GridUnitType.Star);
            }
            else
            {
                // A star height of 0 hides the log row completely while the grid row takes all the
                // space.
                mainGrid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
                mainGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            }
        }

        private void ButtonUp_Click(object sender, RoutedEventArgs e)
        {
            // A grid row of height 1 means the grid fills the column. In that case this restores
            // the split; otherwise it gives the whole column to the log.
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
        /// Same toggle for the curve and error graph rows: when the error row fills the space the
        /// 0.7/0.3 split comes back, otherwise the error row is hidden.
        /// </summary>
        private void ButtonGraphDown_Click(object sender, RoutedEventArgs e)
        {
            if (RowGraphError.Height.Value == 1)
            {
                RowGraphError.Height = new GridLength(0.3, GridUnitType.Star);
                RowGraphCurves.Height = new GridLength(0.7, GridUnitType.Star);
            }
            else
            {
                RowGraphError.Height = new GridLength(0, GridUnitType.Star);
                RowGraphCurves.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Mirror of ButtonGraphDown_Click: when the curve row fills the space the split comes
        /// back, otherwise the curves are hidden and the error graphs take all the space.
        /// </summary>
        private void ButtonGraphUp_Click(object sender, RoutedEventArgs e)
        {
            if (RowGraphCurves.Height.Value == 1)
            {
                RowGraphCurves.Height = new GridLength(0.7, GridUnitType.Star);
                RowGraphError.Height = new GridLength(0.3, GridUnitType.Star);
            }
            else
            {
                RowGraphCurves.Height = new GridLength(0, GridUnitType.Star);
                RowGraphError.Height = new GridLength(1, GridUnitType.Star);
            }
        }
        #endregion
        #region ButtonAvvia, Carica Salva, Annulla, Restart, Riduci
        /// <summary>
        /// Starts a run from the user's ticks. It refuses when nothing is ticked, switches the
        /// controls into running mode, shrinks the window and starts RunWithGUI on a new thread,
        /// which reads the ticks from _SourceItems there.
        /// </summary>
        private void ButtonExecAnalyses_Click(object sender, RoutedEventArgs e)
        {
            // abilito tutti i bottoni di stop

            if (_suspendEvents)
                return;


            if (NumAnalysesToBeExecute() == 0)
            {
                MessageBoxWindow.Show("No analyses have to be executed", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK,
                            MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }

            // Setting the flag first means a close attempt from now on is refused or asks to
            // abort.
            _isOnRunning = true;

            GridButtonSelectAnalysis.Visibility = Visibility.Collapsed;
            ButtonExecAnalyses.IsEnabled = false;
            ButtonStop.IsEnabled = true;
            ButtonStopAndContinue.IsEnabled = true;

            ButtonReduce.Visibility = Visibility.Visible;
            ButtonReduce.Tag = false;

            progressBar1.Value = 0;
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 100;

            Set_DataGrid_Analyses_OnRunning();

            // ButtonReduce.Tag was just set to false, so this call takes the shrink branch.
            ButtonReduce_Click(sender, e);


            _thread = new Thread(RunWithGUI);
            // STA is needed because this thread can open WPF windows, such as the wait window in
            // SaveModel on the external-solver path.
            _thread.SetApartmentState(ApartmentState.STA);

            _thread.Start();
        }

        /// <summary>
        /// Like ButtonExecAnalyses_Click, but it first asks for the directory holding the result
        /// files and sets _isLoadResults, so RunWithGUI loads stored results instead of solving.
        /// Cancelling the folder dialog returns before anything changes.
        /// </summary>
        private void ButtonLoadResults_Click(object sender, RoutedEventArgs e)
        {
            // abilito tutti i bottoni di stop
            if (_suspendEvents)
                return;


            if (NumAnalysesToBeExecute() == 0)
            {
                MessageBoxWindow.Show("No analysis is selected", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK,
                            MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }

            // The dialog opens at the default results location derived from the model file path,
            // and the chosen folder replaces it.
            AdapticIO.OutputManager._resultsDirectory = UtilityLibrary.IO.MVCManager.GetDBresults(_model.UserFilePathAndName);
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = AdapticIO.OutputManager._resultsDirectory;
            dialog.Description = UtilityLibrary.Software.NameHiStrA + " - Select directory that contains file num";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                AdapticIO.OutputManager._resultsDirectory = dialog.SelectedPath;
            else
                return;

            _isOnRunning = true;

            GridButtonSelectAnalysis.Visibility = Visibility.Collapsed;
            ButtonExecAnalyses.IsEnabled = false;
            ButtonStop.IsEnabled = true;
            ButtonStopAndContinue.IsEnabled = true;

            ButtonReduce.Visibility = Visibility.Visible;
            ButtonReduce.Tag = false;

            progressBar1.Value = 0;
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 100;

            ButtonReduce_Click(sender, e);

            _isLoadResults = true;
            Set_DataGrid_Analyses_OnRunning();

            _thread = new Thread(RunWithGUI);
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();



        }

        /// <summary>
        /// Toggles between the full layout and a narrow reduced window. ButtonReduce.Tag holds the
        /// current mode, false for full and true for reduced, and is flipped at the end of each
        /// call.
        /// </summary>
        private void ButtonReduce_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if ((bool)ButtonReduce.Tag)
            {
                // Back to full size: the layout rows and columns and the stored size are restored,
                // and the window is maximized again.
                ButtonReduce.Content = "Reduce";
                Row1.Height = new GridLength(50);
                Row2.Height = new GridLength(1, GridUnitType.Star);
                Col1.Width = new GridLength(1, GridUnitType.Star);
                Colsplit.Width = new GridLength(5);
                this.Height = _height;
                this.Width = _width;
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                // The maximized size is stored so that the Maximize branch can restore it.
                _width = this.ActualWidth;
                _height = this.ActualHeight;
                ButtonReduce.Content = "Maximize";
                this.WindowState = WindowState.Normal;
                Row1.Height = new GridLength(25);
                Row2.Height = new GridLength(70);
                Col1.Width = new GridLength(0);
                Colsplit.Width = new GridLength(0);
                // The reduced window is 436 wide and anchored near the bottom-right of the former
                // size. With a width of 1920 its left edge is 1920 - 486 = 1434.
                this.Width = 436;
                // The height is 100 less than the stored height. With 1040 it becomes 940, and Top
                // = 1040 - (940 + 70) = 30.
                this.Height = _height - 100;
                this.Left = _width - (this.Width + 50);
                this.Top = _height - (this.Height + 70);
            }

            ButtonReduce.Tag = !(bool)ButtonReduce.Tag;
        }


        /// <summary>
        /// Aborts the run thread after the user confirms. The abort reaches the catch block of
        /// RunWithGUI or RunWhitoutGUI, which logs it and still raises the saving request.
        /// </summary>
        private void ButtonStop_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_thread != null)
            {
                if (_thread.IsAlive)
                {
                    if (MessageBoxWindow.Show("Do you want to stop this operation? Analyses results could be lost.", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.YesNo,
                        MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0) == MessageBoxResult.Yes)
                        _thread.Abort("Stop");
                }
            }
        }

        /// <summary>
        /// Asks the running solver to give up only the current analysis by setting its
        /// stopAndContinue flag; the rest of the run goes on.
        /// </summary>
        private void ButtonStopAndContinue_Click(object sender, RoutedEventArgs e)
        {
            if (_suspendEvents)
                return;

            if (_thread != null)
            {
                if (_thread.IsAlive)
                {
                    if (MessageBoxWindow.Show("Do you want to stop this analysis and try to run the next one?", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.YesNo,
                        MessageBoxImage.Exclamation, MessageBoxResult.OK, 0, 0) == MessageBoxResult.Yes)
                    {
                        // _solver is read once into a local, so the null check and the assignment
                        // see the same instance even if the run thread clears the field in
                        // between.
                        var solver = _solver;
                        if (solver != null)
                            solver.stopAndContinue = true;
                    }
                }
            }
        }

        /// <summary>
        /// The solver checks this flag to end the current run cooperatively.
        /// </summary>
        private void StopOnThread()
        {
            if (_solver != null)
                _solver.stop = true;
        }
        #endregion


        /// <summary>
        /// Stores the choice in DefaultValues, which UpdateGraphError and NewGraphError read for
        /// every point, and brings the iteration error tab to the front.
        /// </summary>
        private void CheckBoxGraphError_Checked(object sender, RoutedEventArgs e)
        {
            DefaultValues.ShowGraphError = CheckBoxGraphError.IsChecked.Value;
            TabControlGraphError.SelectedIndex = 0;
        }
        private void CheckBoxGraphErrorDOF_Checked(object sender, RoutedEventArgs e)
        {
            // The preference is stored globally before the solver is asked to reset its DOF
            // errors, so later runs keep the choice.
            DefaultValues.ShowGraphErrorDof = CheckBoxGraphErrorDOF.IsChecked.Value;
            if (_solver != null)
                _solver.InitErrorDof();
            // Tab 1 holds the per-DOF graph; it is shown and emptied so the next error update
            // starts it afresh.
            TabControlGraphError.SelectedIndex = 1;
            GraphErrorDOF.Clear();
        }

        /// <summary>
        /// Ticks every non-seismic row whose limit state is in limitstates and runs the
        /// prerequisite checks of ActiveExecutionAnalyses for each one.
        /// </summary>
        private void SelectItems(object sender, RoutedEventArgs e, params LimitStateEnum[] limitstates)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                // Seismic rows are never selected here, whatever their limit state.
                if (!item.IsSeismic && limitstates.Contains(item.LimitState))
                {
                    item.isAnalysisToExecute = true;
                    ActiveExecutionAnalyses(item);
                }
            }
            // The rebind is needed because the items raise no change notification, so the new
            // check-box values would otherwise not appear.
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// Ticks the rows of one schema entry built for bridge models.
        /// </summary>
        private void SelectSchema(ComboBoxItem item)
        {
            _suspendEvents = true;

            string analysName = item.Content.ToString();
            string[] namesAnalysisSchema = analysName.Split('|');
            string name = namesAnalysisSchema[0];
            // Only the per-schema items added for bridges contain a '|' separator. The other
            // quick-selector entries must not reach this method, or indexing element 1 would fail.
            string nameSchema = namesAnalysisSchema[1];

            // A row matches when its name contains the whole entry text, for example "A1 |
            // Lane.2".
            foreach (GridItemAnalysis gridItem in _SourceItems)
            {
                // Rows whose name contains the full item text are selected, unless their state is
                // already Executed.
                if (gridItem.Name.Contains(analysName) && gridItem.State != AnalysisStateEnum.Executed)
                {
                    gridItem.isAnalysisToExecute = true;
                    ActiveExecutionAnalyses(gridItem);
                }
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// Ticks the non-seismic rows whose limit state is SLU_GEO or SLU_OTHER, with prerequisite
        /// checks.
        /// </summary>
        private void SelectSluGeo(object sender, RoutedEventArgs e)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                if (!item.IsSeismic)
                {
                    if (item.LimitState == LimitStateEnum.SLU_GEO ||
                         item.LimitState == LimitStateEnum.SLU_OTHER)
                    {
                        item.isAnalysisToExecute = true;
                        ActiveExecutionAnalyses(item);
                    }
                }
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// Ticks the non-seismic rows in any of the three SLE limit states, with prerequisite
        /// checks.
        /// </summary>
        private void SelectSle(object sender, RoutedEventArgs e)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                if (!item.IsSeismic)
                {
                    if (item.LimitState == LimitStateEnum.SLE_Crack ||
                        item.LimitState == LimitStateEnum.SLE_Deformation ||
                        item.LimitState == LimitStateEnum.SLE_Stress)
                    {
                        item.isAnalysisToExecute = true;
                        ActiveExecutionAnalyses(item);
                    }
                }
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// Ticks every row whose analysis is modal, whether seismic or not, with prerequisite
        /// checks.
        /// </summary>
        private void SelectModal(object sender, RoutedEventArgs e)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                var analys = _analyses[item.Key];
                if (analys.AnalysisTypeEnum == TypeAnalysisEnum.Modal)
                {
                    item.isAnalysisToExecute = true;
                    ActiveExecutionAnalyses(item);
                }
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// The direction is taken from the analysis, not from the row; a non-seismic analysis in
        /// the right direction is still skipped by the IsSeismic test.
        /// </summary>
        private void SelectSeismic(object sender, DirectionEnum dir)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                // DirectionEnum.All selects every seismic row. Any other value selects only the
                // seismic analyses with exactly that direction.
                if (dir == DirectionEnum.All || _analyses[item.Key].GetDirectionEnum() == dir)
                {
                    if (item.IsSeismic)
                    {
                        item.isAnalysisToExecute = true;
                        ActiveExecutionAnalyses(item);
                    }
                }
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// Ticks every row directly. Unlike the other selectors it runs no prerequisite checks, so
        /// rows whose state is already Executed stay ticked as well.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                item.isAnalysisToExecute = true;
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }

        /// <summary>
        /// Clears every tick; quick selection calls it before applying its own filter.
        /// </summary>
        private void Deselect(object sender, RoutedEventArgs e)
        {
            _suspendEvents = true;
            foreach (GridItemAnalysis item in _SourceItems)
            {
                item.isAnalysisToExecute = false;
            }
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;
            _suspendEvents = false;
        }
        private void ComboBoxQuickSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_suspendEvents || ComboBoxQuickSelector.SelectedItem == null)
                return;
            // The quick selection replaces the rows ticked before it.
            ComboBoxItem item = (ComboBoxItem)ComboBoxQuickSelector.SelectedItem;
            Deselect(sender, null);
            // None has no case, so choosing it leaves every row unticked after Deselect.
            switch ((AnalysisQuickSelectorEnum)item.Tag)
            {
                case AnalysisQuickSelectorEnum.All: SelectAll(sender, null); break;
                case AnalysisQuickSelectorEnum.Modal: SelectModal(sender, null); break;
                // The SLU.STR entry selects rows in the LimitStateEnum.SLU_ALL limit state.
                case AnalysisQuickSelectorEnum.SLU_STR: SelectItems(sender, null, LimitStateEnum.SLU_ALL); break;
                case AnalysisQuickSelectorEnum.SLU_GEO: SelectSluGeo(sender, null); break;
                case AnalysisQuickSelectorEnum.SLE: SelectSle(sender, null); break;
                case AnalysisQuickSelectorEnum.Seismic: SelectSeismic(sender, DirectionEnum.All); break;
                case AnalysisQuickSelectorEnum.SeismicX: SelectSeismic(sender, DirectionEnum.X); break;
                case AnalysisQuickSelectorEnum.SeismicY: SelectSeismic(sender, DirectionEnum.Y); break;
                case AnalysisQuickSelectorEnum.Load: SelectSchema(item); break;
            }
        }

        private void checkBoxInsideGrid_Click(object sender, RoutedEventArgs e)
        {
            // Click is used rather than Checked and Unchecked, so the handlers run only on user
            // clicks and not on the binding refreshes during quick selection.
            if (((CheckBox)sender).IsChecked.Value)
                checkBoxInsideGrid_Checked(sender, e);
            else
                checkBoxInsideGrid_Unchecked(sender, e);
        }

        private void DataGrid_Analyses_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void DataGrid_Analyses_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        /// <summary>
        /// The row comes from the check box's DataContext; ActiveExecutionAnalyses does nothing
        /// with a null row.
        /// </summary>
        private void checkBoxInsideGrid_Checked(object sender, RoutedEventArgs e)
        {
            GridItemAnalysis item = ((CheckBox)sender).DataContext as GridItemAnalysis;
            ActiveExecutionAnalyses(item);
        }

        // controlla se l'analisi selezionata sia già stata eseguita prima dell'avvio del solver o meno
        private void CheckAnalysisExecuted(ref GridItemAnalysis grid, Analysis analysisThatRequireRestart)
        {
            // Decides from the stored State whether a prerequisite row runs: Executed is unticked,
            // ExecutedNotCompleted is unticked after a message, and ExecutedNotStarted and every
            // other state are ticked. analysisThatRequireRestart only changes the message text.
            if (grid.State == AnalysisStateEnum.Executed)// l'analisi da cui partire è già stata eseguita, quindi non ho bisogno di rieseguirla
                grid.isAnalysisToExecute = false;
            else
            {
                if (grid.State == AnalysisStateEnum.ExecutedNotCompleted) // l'analisi è stata eseguita ma non è completa
                {
                    // With a dependent analysis given, the message depends on its
                    // IsRestartExecutedNotCompleted option; in both cases the prerequisite row
                    // itself is unticked at the end of this branch.
                    if (analysisThatRequireRestart != null)
                    {
                        if (analysisThatRequireRestart.IsRestartExecutedNotCompleted)
                        {
                            MessageBoxWindow.Show("The analysis " + analysisThatRequireRestart.Name + " require to restart" +
                                               " from " + grid.Name + " whose state is executed but not completed. The analysis " + analysisThatRequireRestart.Name + " will be run since it is selected 'Start also if previous analysis is not completed' and will restart from the last step analyzed of the analysis " +
                                                   grid.Name, UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                        }
                        else
                        {
                            MessageBoxWindow.Show("The analysis " + analysisThatRequireRestart.Name + " require to restart" +
                                                " from " + grid.Name + " whose state is executed but not completed, so the analysis " +
                                                analysisThatRequireRestart.Name + " will not run. " +
                                                "If you want to run it select the option 'Start also if previous analysis is not completed'"
                                                    , UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                        }
                    }
                    else
                    {
                        MessageBoxWindow.Show("The analysis " + grid.Name + " will not run because its state is executed but not completed."
                               , UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                    }
                    grid.isAnalysisToExecute = false;

                }

                else
                {
                    if (grid.State == AnalysisStateEnum.ExecutedNotStarted) // l'analisi è stata eseguita, ma il solver non è mai partito
                    {
                        MessageBoxWindow.Show("The analysis " + grid.Name + " will run because its state is executed but not started."
                               , UtilityLibrary.Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
                        grid.isAnalysisToExecute = true; // si può lanciare l'analisi
                    }
                    else // tutti gli altri casi in quanto must be run e not executed
                        grid.isAnalysisToExecute = true;
                }
            }
        }


        /// <summary>
        /// Ticks a row and then walks its prerequisites. First comes the modal analysis it needs,
        /// either for a displacement load distribution or for modal damping of a dynamic analysis,
        /// when that modal analysis has not run; then comes the chain of initial analyses it
        /// restarts from. Each prerequisite row found in _SourceItems goes through
        /// CheckAnalysisExecuted, and the grid is refreshed when any of them ends up ticked.
        /// Prerequisites with no row in the grid are skipped.
        /// </summary>
        private void ActiveExecutionAnalyses(GridItemAnalysis grid)
        {
            bool refresh = false;

            if (grid != null)
            {
                grid.isAnalysisToExecute = true;

                bool modal = false;
                int ModalAnalysisKey = -1;

                Analysis analys = _analyses[grid.Key];

                // PushModal_ModalAnalysisKey has to name an analysis with at least one state,
                // because LINQ First throws on an empty sequence.
                if (analys.TypeLoadDistribution == TypeOfLoadDistribution.Displacement)
                {
                    // Only the first state of the modal analysis is checked to decide whether it
                    // has already been executed.
                    var dynamicState = _analyses[analys.PushModal_ModalAnalysisKey].States.First();
                    if (!dynamicState.Value.IsExecuted())
                    {
                        modal = true;
                        ModalAnalysisKey = _analyses[grid.Key].PushModal_ModalAnalysisKey;
                    }
                }
                // If both conditions hold, the damping modal analysis wins, since it overwrites
                // ModalAnalysisKey.
                if (_analyses[grid.Key].AnalysisTypeEnum is TypeAnalysisEnum.TimeHistory or TypeAnalysisEnum.Transient or TypeAnalysisEnum.Seismic && _analyses[grid.Key].DampingMode == true)
                {
                    var dynamicState = _analyses[_analyses[grid.Key].Damping_ModalAnalysisKey].States.First();
                    if (!dynamicState.Value.IsExecuted())
                    {
                        modal = true;
                        ModalAnalysisKey = _analyses[grid.Key].Damping_ModalAnalysisKey;
                    }
                }

                //controlla se l'analisi ha bisogno di aver eseguito l'analisi dinamica                    
                if (modal)
                {
                    // Only the first row of the modal analysis is checked, which is its lowest
                    // combination in insertion order.
                    var items = _SourceItems.Where(x => x.Key == ModalAnalysisKey);
                    if (items.Count() > 0)
                    {
                        GridItemAnalysis analList = items.First();
                        CheckAnalysisExecuted(ref analList, analys);
                        if (analList.isAnalysisToExecute)
                            refresh = true;
                    }
                }

                // controllo relativamente all'analisi da cui parte
                while (grid.initialAnalysisKey >= 0)
                {
                    // The walk follows InitialAnalysisKey from row to row and ends only when a key
                    // is negative or has no row in the grid. For A3 restarting from A2, which
                    // restarts from A1, it checks A2 and then A1.
                    var finder = _SourceItems.Where(x => x.Key == grid.initialAnalysisKey);
                    if (finder.Count() == 0)
                        break;

                    // The analysis that needs the restart is taken before grid is moved to its
                    // predecessor. The messages therefore name the dependent analysis, not the one
                    // being checked.
                    Analysis analysisRestart = _analyses[grid.Key];
                    // The first row with that key is taken, whatever initialCombinationKey holds.
                    grid = finder.First();
                    CheckAnalysisExecuted(ref grid, analysisRestart);
                    if (grid.isAnalysisToExecute)
                        refresh = true;

                    // Each prerequisite's own modal dependency is checked for displacement load
                    // distribution in the same way.
                    var anTemp = _analyses[grid.Key];
                    if (anTemp.TypeLoadDistribution == TypeOfLoadDistribution.Displacement)
                    {
                        var dynamicState = _analyses[anTemp.PushModal_ModalAnalysisKey].States.First();
                        if (!dynamicState.Value.IsExecuted())
                        {
                            // prendo l'analisi modale
                            var itemsTemp = _SourceItems.Where(x => x.Key == anTemp.PushModal_ModalAnalysisKey);
                            if (itemsTemp.Count() > 0)
                            {
                                GridItemAnalysis analListTemp = itemsTemp.First();
                                CheckAnalysisExecuted(ref analListTemp, anTemp);
                                if (analListTemp.isAnalysisToExecute)
                                    refresh = true;
                            }
                        }
                    }
                }
            }
            if (refresh)
            {
                // refresh grid
                try
                {
                    // Items.Refresh redraws the rows from the changed objects; a failure is logged
                    // rather than thrown.
                    DataGrid_Analyses.Items.Refresh();
                }
                catch (Exception ex) { Logger.Log(ex, debugLevel: DebugLevel.Error); }
            }
        }

        /// <summary>
        /// Unticking clears only this row; prerequisites ticked along with it stay ticked.
        /// </summary>
        private void checkBoxInsideGrid_Unchecked(object sender, RoutedEventArgs e)
        {
            GridItemAnalysis analisteitem = ((CheckBox)sender).DataContext as GridItemAnalysis;
            if (analisteitem != null)
                analisteitem.isAnalysisToExecute = false;
        }

        #region Graph Calls
        /// <summary>
        /// The readout follows the same IsCb switch as GraphStatic_SetAxisLabelEvent, so it matches
        /// the y-axis label.
        /// </summary>
        private void GraphStatic_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GraphichsUserControl gui = sender as GraphichsUserControl;
            // IsCb selects between showing the load factor and showing force in kN on the curve.
            if (gui.IsCb)
                gui.ToolTipInMouseClick = "U = " + e.MousePosition.X.ToString() + " cm, λ= " + e.MousePosition.Y.ToString();
            else
                gui.ToolTipInMouseClick = "U = " + e.MousePosition.X.ToString() + " cm, F= " + e.MousePosition.Y.ToString() + " kN";
        }
        /// <summary>
        /// The tooltip is always set on GraphTimeU, whichever control raised the event.
        /// </summary>
        private void GraphDirTimeU_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GraphichsUserControl gui = GraphTimeU;
            gui.ToolTipInMouseClick = "Time = " + e.MousePosition.X.ToString() + " s, U= " + e.MousePosition.Y.ToString() + " cm";
        }

        private void GraphError_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GraphichsUserControl gui = GraphError;
            gui.ToolTipInMouseClick = "Ite = " + e.MousePosition.X.ToString() + ", Err = " + e.MousePosition.Y.ToString();
        }
        private void GraphErrorDOF_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GraphichsUserControl gui = GraphErrorDOF;
            gui.ToolTipInMouseClick = "DOF = " + e.MousePosition.X.ToString() + ", Err = " + e.MousePosition.Y.ToString();
        }

        /// <summary>
        /// Relabels the y axis when the graph switches between load factor λ and force in kN.
        /// </summary>
        private void GraphStatic_SetAxisLabelEvent(object sender, EventArgs e)
        {
            GraphichsUserControl gui = sender as GraphichsUserControl;
            if (gui.IsCb)
            {
                gui.SetAxisLabels("U [cm]", "λ", DimensionalFigureEnum.SpostLength, DimensionalFigureEnum.Adimensional);
            }
            else
            {
                gui.SetAxisLabels("U [cm]", "F [kN]", DimensionalFigureEnum.SpostLength, DimensionalFigureEnum.Force);
            }
        }

        /// <summary>
        /// Called on the solver thread when an analysis starts. It only queues the name;
        /// DoNewAnalysis later opens a log tab for it on the UI thread.
        /// </summary>
        private void NewAnalysisInThread(string Name)
        {
            // Analysis names share updateGraphLock with the graph queues, so a drain of the graph
            // queue and a new name never interleave.
            lock (updateGraphLock)
            {
                newAnalysisData.Enqueue(new NewAnalysisData() { Name = Name });
            }
        }

        /// <summary>
        /// Queues the setup of a static curve set. graphData is first in, first out, so the new
        /// curves are built before any point the solver posts after them.
        /// </summary>
        private void NewGraphStaticInThread(int AnKey, int Combination, string Name, DirectionEnum Dir, AnalysisMethodEnum Method)
        {
            lock (updateGraphLock)
            {
                graphData.Enqueue(new NewGraphStaticData()
                {
                    AnKey = AnKey,
                    Combination = Combination,
                    Name = Name,
                    Dir = Dir,
                    Method = Method
                });
            }
        }

        private void NewGraphDynamicInThread(int AnKey, int Combination, string Name)
        {
            lock (updateGraphLock)
            {
                graphData.Enqueue(new NewGraphDynamicData() 
                { 
                    AnKey = AnKey, 
                    Combination = Combination, 
                    Name = Name 
                });
            } 
        }

        /// <summary>
        /// Queues one static step. Val is stored by reference in the queued item, not copied.
        /// </summary>
        private void UpdateGraphStaticInThread(int step, double Time, double[] Val, DirectionEnum Dir)
        {
            lock (updateGraphLock)
            {
                graphData.Enqueue(new UpdateGraphStaticData() 
                { 
                    step = step, 
                    Time = Time, 
                    Val = Val, 
                    Dir = Dir 
                });
            }
        }

        /// <summary>
        /// Queues one dynamic step with the displacement and force components in X, Y and Z.
        /// </summary>
        private void UpdateGraphDynamicInThread(int step, double Time, double Ux, double Uy, double Uz, double Fx, double Fy, double Fz)
        {
            lock (updateGraphLock)
            {
                graphData.Enqueue(new UpdateGraphDynamicData()
                {
                    step = step,
                    Time = Time,
                    Ux = Ux,
                    Uy = Uy,
                    Uz = Uz,
                    Fx = Fx,
                    Fy = Fy,
                    Fz = Fz
                });
            }
        }

        /// <summary>
        /// Base of the items in graphData. Each subclass carries one solver callback and replays it
        /// in DoWork by calling the matching window method through the dispatcher and recording
        /// graphDataType for later redraws.
        /// </summary>
        abstract class GraphData
        {
            public abstract void DoWork(WindowSolver window, Dispatcher dispatcher);
        }

        class NewGraphStaticData : GraphData
        {
            public int AnKey;
            public int Combination;
            public string Name;
            public DirectionEnum Dir;
            public AnalysisMethodEnum Method;
            /// <summary>
            /// Besides creating the curves it records Static and the direction, which
            /// DoGraphDrawSlow and Window_SizeChanged use to choose the graphs to redraw.
            /// </summary>
            public override void DoWork(WindowSolver window, Dispatcher dispatcher)
            {
                dispatcher.Invoke(() =>
                {
                    window.NewGraphStatic(AnKey, Combination, Name, Dir, Method);
                    window.graphDataType = GraphDataType.Static;
                    window.lastDir = Dir;
                });
            }
        }

        class UpdateGraphStaticData : GraphData
        {
            public int step;
            public double Time;
            public double[] Val;
            public DirectionEnum Dir;
            public override void DoWork(WindowSolver window, Dispatcher dispatcher)
            {
                dispatcher.Invoke(() =>
                {
                    window.UpdateGraphStaticAnalysis(step, Time, Val, Dir);
                    window.graphDataType = GraphDataType.Static;
                    window.lastDir = Dir;
                });
            }
        }

        /// <summary>
        /// Dynamic items leave lastDir unchanged, because a dynamic redraw draws every directional
        /// graph.
        /// </summary>
        class NewGraphDynamicData : GraphData
        {
            public int AnKey;
            public int Combination;
            public string Name;

            public override void DoWork(WindowSolver window, Dispatcher dispatcher)
            {
                dispatcher.Invoke(() =>
                {
                    window.NewGraphDynamic(AnKey, Combination, Name);
                    window.graphDataType = GraphDataType.Dynamic;
                });
            }
        }

        class UpdateGraphDynamicData : GraphData
        {
            public int step;
            public double Time;
            public double Ux;
            public double Uy;
            public double Uz;
            public double Fx;
            public double Fy;
            public double Fz;
            public override void DoWork(WindowSolver window, Dispatcher dispatcher)
            {
                dispatcher.Invoke(() =>
                {
                    window.UpdateGraphDynamicAnalysis(step, Time, Ux, Uy, Uz, Fx, Fy, Fz);
                    window.graphDataType = GraphDataType.Dynamic;
                });
            }
        }
        /// <summary>
        /// Adds one static step to the graphs without drawing them; drawing is left to
        /// DoGraphDrawSlow and the resize handler.
        /// </summary>
        private void UpdateGraphStaticAnalysis(int step, double Time, double[] Val, DirectionEnum Dir)
        {
            // Points are added only while a run is active; otherwise only the grid status is
            // refreshed.
            if (_isOnRunning)
            {
                double F0 = _analyses[_AnalysisKeyCurrent].States[_CombinationCurrent].Fo;
                double fmax = _analyses[_AnalysisKeyCurrent].States[_CombinationCurrent].Fmax;
                // This is the load level at which the run is meant to stop. With fmax equal to 200
                // and a ratio of 0.8, the reduced line is drawn at 160.
                double ReductionStop = fmax * _analyses[_AnalysisKeyCurrent].LoadReductionRatioToStopValue;

                switch (Dir)
                {
                    case DirectionEnum.X:
                        // On the directional graph, the point goes to the last curve, which is the
                        // one NewGraphStatic added for the current analysis. Its x value is the
                        // displacement in Val[1] and its y value is the load factor in Val[0].
                        GraphDirX.AddPointToCurve2(GraphDirX.CurveList.Count - 1, Val[1], Val[0]);
                        // Curve indices 0, 1 and 2 of GraphTimeU are the X, Y and Z curves created
                        // in NewGraphStatic. Changing that creation order would put the data on
                        // the wrong curve.
                        GraphTimeU.AddPointToCurve(0, Time, Val[1]);
                        break;
                    case DirectionEnum.Y:
                        GraphDirY.AddPointToCurve2(GraphDirY.CurveList.Count - 1, Val[1], Val[0]);
                        GraphTimeU.AddPointToCurve(1, Time, Val[1]);
                        break;
                    case DirectionEnum.Z:
                        GraphDirZ.AddPointToCurve2(GraphDirZ.CurveList.Count - 1, Val[1], Val[0]);
                        GraphTimeU.AddPointToCurve(2, Time, Val[1]);
                        break;
                    default:
                        break;
                }

                // Val[0] is the load factor shared by all curves. Val[1] onwards are the
                // displacements of the curves on GraphOnRunning, in the order the curves were
                // added by NewGraphStatic.
                int index = 0;
                int lenght = Val.Length - 1;
                // When the load-reduction stop is enabled, curves 0 and 1 of GraphOnRunning are
                // the Fmax and reduced-Fmax reference lines. Data curves therefore start at index
                // 2, and the loop bound shifts by the same amount.
                if (_analyses[_AnalysisKeyCurrent].LoadReductionRatioToStop)
                {
                    GraphOnRunning.SetPointToCurve(0, fmax);
                    GraphOnRunning.SetPointToCurve(1, ReductionStop);
                    index = 2;
                    lenght += 2;
                }
                // Worked example with Val of length 4 (λ plus three displacements). Without
                // reference lines, curves 0, 1 and 2 receive Val[1], Val[2] and Val[3]. With
                // reference lines, curves 2, 3 and 4 receive the same values.
                for (int i = index; i < lenght; i = i + 1)
                {
                    GraphOnRunning.AddPointToCurve2(i, Val[i + 1 - index], Val[0]);
                }

            }

            // The grid status is refreshed even when no run is active, using the first
            // displacement as the current value.
            UpdateDataGridOnRunning(Val[1], step);
        }

        /// <summary>
        /// Redraws the directional graph for Dir together with the running and time graphs; the
        /// other directional graphs keep their last drawing.
        /// </summary>
        private void DrawGraphStaticAnalysis(DirectionEnum Dir)
        {
            // No drawing is done once a stop is requested, so the UI thread is free while the
            // workers shut down.
            if (bwSlow.CancellationPending || bwStop)
                return;

            switch (Dir)
            {
                case DirectionEnum.X:
                    GraphDirX.Draw();
                    break;
                case DirectionEnum.Y:
                    GraphDirY.Draw();
                    break;
                case DirectionEnum.Z:
                    GraphDirZ.Draw();
                    break;
                default:
                    break;
            }
            GraphOnRunning.Draw();
            GraphTimeU.Draw();
        }

        /// <summary>
        /// Adds one dynamic step: the running graph gets the response along the analysis direction,
        /// each directional graph gets its own component, and GraphTimeU gets the three
        /// displacements against time. The grid status receives Time in place of a displacement.
        /// </summary>
        private void UpdateGraphDynamicAnalysis(int step, double Time, double Ux, double Uy, double Uz, double Fx, double Fy, double Fz)
        {
            if (_isOnRunning)
            {
                double F0 = _analyses[_AnalysisKeyCurrent].States[_CombinationCurrent].Fo;
                // Direction values other than X, Y, Z and XY add nothing to the running graph.
                switch (_analysisOnRunning.GetDirectionEnum())
                {
                    case DirectionEnum.X:
                        GraphOnRunning.AddPointToLastCurve(Ux, Fx, F0, false);
                        break;
                    case DirectionEnum.Y:
                        GraphOnRunning.AddPointToLastCurve(Uy, Fy, F0, false);
                        break;
                    case DirectionEnum.Z:
                        GraphOnRunning.AddPointToLastCurve(Uz, Fz, F0, false);
                        break;
                    case DirectionEnum.XY:
                        // For XY analyses, displacement and force are projected onto the analysis
                        // direction with a dot product. For example, U = (1,1,0) and a direction
                        // of (0.707,0.707,0) give 1.414.
                        Vector3 U = new Vector3((float)Ux, (float)Uy, (float)Uz);
                        Vector3 F = new Vector3((float)Fx, (float)Fy, (float)Fz);
                        float dispInDir = Vector3.Dot(U, _analysisOnRunning.GetDirection());
                        float forceInDir = Vector3.Dot(F, _analysisOnRunning.GetDirection());
                        GraphOnRunning.AddPointToLastCurve(dispInDir, forceInDir, F0, false);
                        break;
                }
                GraphDirX.AddPointToLastCurve(Ux, Fx, F0, false);
                GraphDirY.AddPointToLastCurve(Uy, Fy, F0, false);
                GraphDirZ.AddPointToLastCurve(Uz, Fz, F0, false);

                GraphTimeU.AddPointToCurve(0, Time, Ux);
                GraphTimeU.AddPointToCurve(1, Time, Uy);
                GraphTimeU.AddPointToCurve(2, Time, Uz);
            }

            UpdateDataGridOnRunning(Time, step);
        }

        /// <summary>
        /// Redraws the running, directional and time graphs unless a stop has been requested.
        /// </summary>
        private void DrawGraphDynamicAnalysis()
        {
            if (bwSlow.CancellationPending || bwStop)
                return;

            GraphOnRunning.Draw();
            GraphDirX.Draw();
            GraphDirY.Draw();
            GraphDirZ.Draw();
            GraphTimeU.Draw();
            GraphTimeU.Draw();
            GraphTimeU.Draw();
        }

        /// <summary>
        /// Plots one solver iteration on the error graph and rebuilds the per-DOF error curves. It
        /// does nothing when no run is active or the error row has been collapsed to zero height.
        /// </summary>
        private void UpdateGraphError(double ValX, double ValY, double[] DOF, double[] ErrorDOF)
        {
            if (_isOnRunning && RowGraphError.ActualHeight > 0)
            {
                if (DefaultValues.ShowGraphError)
                {
                    // The extremes are read before the point is added, so the test compares the
                    // new point with the previous range.
                    GraphError.ExtremeValues(out double minX, out double maxX, out double minY, out double maxY);
                    GraphError.AddPointToLastCurve(ValX, ValY, 1, true);
                    // The axes are rescaled only when the new point falls outside the current
                    // extremes. The floors of 10 iterations and a ratio of 1.2 keep small early
                    // errors from shrinking the view. The x axis always starts at 0.
                    if (!(minX < ValX && ValX < maxX && minY < ValY && ValY < maxY))
                    {
                        // With the previous range 0 to 10 by 0 to 1.2 and a point at iteration 14
                        // with ratio 0.5, the axes become 0 to 14 by 0 to 1.2.
                        maxX = Math.Max(Math.Max(10, maxX), ValX);
                        maxY = Math.Max(Math.Max(1.2, maxY), ValY);
                        minX = Math.Min(Math.Min(0, minX), ValX);
                        minY = Math.Min(Math.Min(0, minY), ValY);
                        GraphError.SetAxisLimits(true, false, 0, maxX, minY, maxY);
                    }
                }
                if (DefaultValues.ShowGraphErrorDof)
                {
                    // The DOF graph is emptied on every call, so it shows only the latest
                    // iteration.
                    if (GraphErrorDOF.CurveList.Count > 0)
                        GraphErrorDOF.CurveList.Clear();
                    if (DOF != null && ErrorDOF != null)
                    {
                        GraphErrorDOF.AddCurve(DOF, ErrorDOF, Color.Red, "Current", SymbolType.None, null, true,
                            0.5f, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);
                        // This is the mean error per degree of freedom, over all _model.GDL of
                        // them. A sum of 3 over 300 DOF gives 0.01, which the legend shows as 1%.
                        double average = ErrorDOF.AsParallel().Sum() / _model.GDL;
                        GraphErrorDOF.AddCurve(new double[] { 1, _model.GDL }, new double[] { average, average }, Color.Black,
                            "Average=" + Operations.ArrotondaNumero(average * 100, 2, "F") + "%", SymbolType.None, null, true,
                            4, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Dash);
                        // The x range spans DOF 1 to GDL. The y range is fixed from 0 to 1.2, so
                        // larger errors fall outside the view.
                        GraphErrorDOF.SetAxisLimits(true, false, 1, _model.GDL, 0, 1.2f);
                    }
                }
            }
        }

        private void Draw3DView()
        {
            // The Tag is true when the window is in reduced mode. Only then is the owner told
            // which analysis is running, so that it can redraw its 3D view.
            if ((bool)ButtonReduce.Tag)
            {
                if (AnalysisIsRunning != null)
                    if (_isOnRunning)
                        AnalysisIsRunning(Name);
            }
        }
        #endregion


        /// <summary>
        /// Makes the modal analysis current and shows its mode progress in the grid; modal runs add
        /// no curves. mode is passed as the step, so the row reads for example "mode 3 of 12".
        /// </summary>
        private void NewModalAnalysis(int AnKey, int Combination, int mode)
        {
            _AnalysisKeyCurrent = AnKey;
            _CombinationCurrent = Combination;
            UpdateDataGridOnRunning(0, mode);
        }
        /// <summary>
        /// Each new analysis name opens a new log tab; an empty name ends the per-analysis log.
        /// </summary>
        private void UpdateNewAnalysis(string name)
        {
            TabControlLog_AddItem(name);
        }

        /// <summary>
        /// Prepares the graphs for a new static analysis on the UI thread. It makes the analysis
        /// current, adds a fresh curve to the directional graph for Dir, rebuilds GraphOnRunning
        /// with optional reference lines plus one curve per active model point, and rebuilds the
        /// three GraphTimeU curves. The curve order it creates is the order
        /// UpdateGraphStaticAnalysis assumes. Name is recomputed from the analysis and combination,
        /// replacing the argument.
        /// </summary>
        private void NewGraphStatic(int AnKey, int Combination, string Name, DirectionEnum Dir, AnalysisMethodEnum Method)
        {
            _AnalysisKeyCurrent = AnKey;
            _CombinationCurrent = Combination;
            Name = _analyses[AnKey].GetName(_loadCombinations, Combination);

            // An undeformed model view switches to transparency when a run starts; any other
            // response type is left as it is.
            if (ModelManagement.ModelDrawer.ResponseType == ResponseTypeEnum.Undeformed)
                ModelManagement.ModelDrawer.ResponseType = ResponseTypeEnum.Transparency;


            switch (Dir)
            {
                case DirectionEnum.X:
                    // Curve colours cycle through the palette by curve count. With 8 colours, the
                    // ninth curve reuses the first.
                    Color onColor = UtilityLibrary.DefaultValues.Colors[GraphDirX.CurveList.Count % UtilityLibrary.DefaultValues.Colors.Length];
                    // Directional graphs are not cleared, so each analysis adds one more curve
                    // beside those of earlier analyses.
                    GraphDirX.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor, Name, SymbolType.Circle, _analyses[AnKey], true,
                        2, 7, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Solid);
                    break;
                case DirectionEnum.Y:
                    Color onColor1 = UtilityLibrary.DefaultValues.Colors[GraphDirY.CurveList.Count % UtilityLibrary.DefaultValues.Colors.Length];
                    GraphDirY.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor1, Name, SymbolType.Circle, _analyses[AnKey], true,
                        2, 7, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Solid);
                    break;
                case DirectionEnum.Z:
                    Color onColor2 = UtilityLibrary.DefaultValues.Colors[GraphDirZ.CurveList.Count % UtilityLibrary.DefaultValues.Colors.Length];
                    GraphDirZ.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor2, Name, SymbolType.Circle, _analyses[AnKey], true,
                        2, 7, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Solid);
                    break;
            }

            // The running graph is cleared for each new static analysis. Tag 0 marks it as holding
            // curves.
            GraphOnRunning.Clear();

            GraphOnRunning.Tag = 0;
            if (_analyses.ContainsKey(AnKey))
            {
                if (_analyses[AnKey].LoadReductionRatioToStop == true)
                {
                    string Name1 = "Fmax";
                    // The reduced line's legend carries the stop ratio rounded to two decimals
                    // before "Fmax".
                    string Name2 = "(" + Operations.ArrotondaNumero(_analyses[AnKey].LoadReductionRatioToStopValue, 2, "F") + ") Fmax";
                    GraphOnRunning.AddCurve(new double[1] { 0 }, new double[1] { 0 }, Color.Red, Name1, SymbolType.None, _analyses[AnKey],
                        true, 2, 0, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Dash);
                    GraphOnRunning.AddCurve(new double[1] { 0 }, new double[1] { 0 }, Color.Blue, Name2, SymbolType.None, _analyses[AnKey],
                        true, 2, 0, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Dash);
                }
            }
            // One curve is added per active model point when the master point exists. Otherwise a
            // single black curve is used. Their order sets the Val indices in
            // UpdateGraphStaticAnalysis.
            if (_model.Collections.ModelPoints.Collection.ContainsKey(_analyses[AnKey].MasterPoint))
            {
                // Only model points flagged true get a curve; a point for which Get returns null
                // gets none.
                foreach (var activeMP in _analyses[AnKey].ActiveModelPoints.Where(x => x.Value == true))
                {
                    var mp = _model.Collections.ModelPoints.Get(activeMP.Key);
                    if (mp != null)
                    {
                        // The count includes the two reference lines when present, so the first
                        // data curve then takes palette colour 2.
                        var onColor = UtilityLibrary.DefaultValues.Colors[GraphOnRunning.CurveList.Count % UtilityLibrary.DefaultValues.Colors.Length];
                        GraphOnRunning.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor, (Name + " " + mp.GetElement()), SymbolType.Circle, _analyses[AnKey], true,
                        2, 7, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Solid);
                    }
                }
            }
            else
                GraphOnRunning.AddCurve(new double[1] { 0 }, new double[1] { 0 }, Color.Black, Name, SymbolType.Circle, _analyses[AnKey], true,
                    2, 7, false, false, _analyses[AnKey].States[Combination].Fo, System.Drawing.Drawing2D.DashStyle.Solid);

            // Tab 0 is "On running". The static curves appear there first.
            TabControlGraph.SelectedIndex = 0;

            GraphTimeU.Clear();
            // GraphTimeU always holds exactly three curves after this, in X, Y, Z order.
            GraphTimeU.Tag = -1;
            GraphTimeU.AddCurve(new double[1] { 0 }, new double[1] { 0 }, UtilityLibrary.DefaultValues.Colors[0], Name + " (X-dir)", SymbolType.None, null, true,
                    2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);
            GraphTimeU.AddCurve(new double[1] { 0 }, new double[1] { 0 }, UtilityLibrary.DefaultValues.Colors[1], Name + " (Y-dir)", SymbolType.None, null, true,
                2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);
            GraphTimeU.AddCurve(new double[1] { 0 }, new double[1] { 0 }, UtilityLibrary.DefaultValues.Colors[2], Name + " (Z-dir)", SymbolType.None, null, true,
                2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);

            // Zero displacement and step 0 make the new row show as running from its first step.
            UpdateDataGridOnRunning(0, 0);
        }

        /// <summary>
        /// Prepares the graphs for a new dynamic analysis. Unlike NewGraphStatic it clears neither
        /// GraphOnRunning nor the directional graphs, so each dynamic analysis adds one more curve
        /// to each of them; only GraphTimeU is rebuilt.
        /// </summary>
        private void NewGraphDynamic(int AnalysisKey, int Combination, string Name)
        {
            _AnalysisKeyCurrent = AnalysisKey;
            _CombinationCurrent = Combination;
            Name = _analyses[AnalysisKey].GetName(_loadCombinations, Combination);

            if (ModelManagement.ModelDrawer.ResponseType == ResponseTypeEnum.Undeformed)
                ModelManagement.ModelDrawer.ResponseType = ResponseTypeEnum.Transparency;

            // The running graph always uses the first palette colour for dynamic runs. The
            // directional graphs store the last used colour index in Tag and advance it by one for
            // each new curve.
            int i = 0;
            i = 0;
            var onColor = UtilityLibrary.DefaultValues.Colors[i];
            GraphOnRunning.Tag = i;
            GraphOnRunning.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor, Name, SymbolType.None, null, true,
                 2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);

            // Tag starts at -1, so the first dynamic curve on this graph takes colour 0 and the
            // next one colour 1.
            i = (int)GraphDirX.Tag + 1;
            if (i >= UtilityLibrary.DefaultValues.Colors.Length)
                i = 0;
            onColor = UtilityLibrary.DefaultValues.Colors[i];
            GraphDirX.Tag = i;
            GraphDirX.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor, Name, SymbolType.None, null, true,
                2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);


            i = (int)GraphDirY.Tag + 1;
            // The index wraps back to 0 at the end of the palette.
            if (i >= UtilityLibrary.DefaultValues.Colors.Length)
                i = 0;
            onColor = UtilityLibrary.DefaultValues.Colors[i];
            GraphDirY.Tag = i;
            GraphDirY.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor, Name, SymbolType.None, null, true,
                2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);

            i = (int)GraphDirZ.Tag + 1;
            if (i >= UtilityLibrary.DefaultValues.Colors.Length)
                i = 0;
            onColor = UtilityLibrary.DefaultValues.Colors[i];
            GraphDirZ.Tag = i;
            GraphDirZ.AddCurve(new double[1] { 0 }, new double[1] { 0 }, onColor, Name, SymbolType.None, null, true,
                2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);

            // The time graph is rebuilt for every dynamic analysis, so it shows only the current
            // one.
            GraphTimeU.Clear();
            GraphTimeU.Tag = -1;
            GraphTimeU.AddCurve(new double[1] { 0 }, new double[1] { 0 }, UtilityLibrary.DefaultValues.Colors[0], Name + " (X-dir)", SymbolType.None, null, true,
                    2, 7, false, false);
            GraphTimeU.AddCurve(new double[1] { 0 }, new double[1] { 0 }, UtilityLibrary.DefaultValues.Colors[1], Name + " (Y-dir)", SymbolType.None, null, true,
                    2, 7, false, false);
            GraphTimeU.AddCurve(new double[1] { 0 }, new double[1] { 0 }, UtilityLibrary.DefaultValues.Colors[2], Name + " (Z-dir)", SymbolType.None, null, true,
                    2, 7, false, false);

            // Tab 4 is "Time history", which dynamic runs show by default.
            TabControlGraph.SelectedIndex = 4;
        }

        /// <summary>
        /// Starts a fresh iteration-error curve at iteration 0 with ratio 1 and clears the per-DOF
        /// graph. When the error graph is turned off it is still cleared. The DOF arrays are not
        /// drawn here; the next UpdateGraphError draws them.
        /// </summary>
        private void NewGraphError(string Name, double[] DOF, double[] ErrorDOF)
        {
            GraphError.Clear();
            if (DefaultValues.ShowGraphError)
            {
                    Color onColor = UtilityLibrary.DefaultValues.Colors[0];
                    GraphError.Tag = 0;
                    GraphError.AddCurve(new double[1] { 0 }, new double[1] { 1 }, onColor, Name, SymbolType.None, null, true,
                        2, 7, false, false, 1, System.Drawing.Drawing2D.DashStyle.Solid);
                    // The x axis starts with room for 10 iterations and a ratio up to 1.2.
                    // UpdateGraphError widens it when a point falls outside.
                    GraphError.SetAxisLimits(true, false, 0, 10, 0, 1.2); // fino a 10 iterazioni
            }
            GraphErrorDOF.Clear();
        }

        #region TabControl
        /// <summary>
        /// Adds Message to both logs and applies any pending progress value.
        /// </summary>
        private void UpdateListViewAndProgressBar(string Message, int Value)
        {
            UpdateListView(Message);
            bool jobDone = false;
            DoProgress(ref jobDone);
        }

        private void TabControlLog_AddItem(string header)
        {
            // An empty header ends the per-analysis log. Later messages then go only to the main
            // list.
            if (header == "")
            {
                ListViewCurrent = null;
                return;
            }

            TabItem tabItem = new TabItem();
            tabItem.Header = header;
            TabControlLog.Items.Add(tabItem);

            // Each analysis gets its own tab with a list built from markup. It uses the same item
            // layout as ListView1, to whose width it is bound.
            string xaml = @"<ListView SelectionMode=""Single""
                          ItemsSource=""{Binding}""  Background=""{x:Null}"" BorderBrush=""{x:Null}""
                          xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
                          xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                    <ListView.ItemTemplate>
                        <DataTemplate>
                            <Grid x:Name=""GridItemTemplate"" HorizontalAlignment=""Stretch"" Width=""{Binding ElementName=ListView1, Path=Width.Value}""  Height=""22"" Margin=""0"">
                                <Grid.ColumnDefinitions>
                                    <ColumnDefinition x:Name=""StackPanelColumn1"" Width=""*""/>
                                </Grid.ColumnDefinitions>
                                <StackPanel Orientation=""Horizontal"">
                                    <TextBlock Text=""{Binding Id}"" Foreground=""White""  />
                                    <TextBlock Text="":"" Foreground=""White""  />
                                    <TextBlock Text=""{Binding Message}"" Foreground=""White"" Margin=""5,0,0,0"" />
                                </StackPanel>
                            </Grid>
                        </DataTemplate>
                    </ListView.ItemTemplate>
                </ListView>";
            // The markup is parsed at run time through an XmlReader; it declares the WPF
            // presentation and x namespaces itself, as XamlReader.Load needs.
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xaml));
            ListViewCurrent = System.Windows.Markup.XamlReader.Load(reader) as ListView;
            tabItem.Content = ListViewCurrent;
        }

        /// <summary>
        /// Numbers messages per tab from #1, independently of the main list.
        /// </summary>
        private void TabControlLog_AddMessageCurrent(string Message)
        {
            if (ListViewCurrent != null)
            {
                MessageData messageData = new MessageData()
                {
                    Id = string.Format("#{0}", ListViewCurrent.Items.Count + 1),
                    Message = Message,
                };
                ListViewCurrent.Items.Add(messageData);
            }
        }

        #endregion

        #region Grid

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Mouse.OverrideCursor acts on the whole application and stays until
        /// GridSplitter_MouseLeave resets it to the arrow.
        /// </summary>
        private void GridSplitterHorizontal_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.ScrollNS;
        }

        private void GridSplitterVertical_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.ScrollWE;
        }

        private void GridSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        #endregion

        #region Stati di Esecuzione

        /// <summary>
        /// Writes one message to the main list, the log file and the status bar, and also to the
        /// current analysis tab. It touches controls, so it runs on the UI thread; DoMessage and
        /// SavingRequest call it there.
        /// </summary>
        private void UpdateListView(string message)
        {
            UpdateListViewOnRunning(message);
            TabControlLog_AddMessageCurrent(message);
        }

        private void UpdateListViewOnRunning(string message)
        {
            // Empty messages are not listed, logged or shown in the status bar.
            if (message.Length > 0)
            {
                // Ids are 1-based and follow the item count, so the first message is #1.
                var numberOfItems = ListView1.Items.Count + 1;

                MessageData messageData = new MessageData()
                {
                    Id = string.Format("#{0}", numberOfItems),
                    Message = message,
                };

                ListView1.Items.Add(messageData);
                string messageS = messageData.Id + ": " + messageData.Message;
                // The log entry uses the numbered form, for example "#12: Reading database".
                Logger.Log(message: messageS, debugLevel: DebugLevel.Usefull);
                UpdateTextStatus(messageS, false);
            }
        }

        private void DoNewGraphError(ref bool jobDone)
        {
            if (bwFast.CancellationPending)
                return;

            // Only the most recent error-graph reset is kept. It is swapped out under the lock, so
            // a reset raised while the curve is being rebuilt is not lost.
            NewGraphErrorData data = null;
            lock (updateGraphErrorLock)
            {
                if (newGraphErrorData == null)
                    return;
                data = newGraphErrorData;
                newGraphErrorData = null;
            }
            jobDone = true;
            this.Dispatcher.Invoke(() =>
            {
                NewGraphError(data.Name, data.DOF, data.ErrorDOF);
            });
        }

        private void DoProgress(ref bool jobDone)
        {
            // Defs.Null in progressValue means no progress update is pending. Each update is
            // consumed once and then reset to Defs.Null under messagesLock.
            if (Defs.IsNull(progressValue) || bwFast.CancellationPending)
                return;

            jobDone = true;
            double val;
            lock (messagesLock)
            {
                val = progressValue;
                progressValue = Defs.Null;
            }
            // A value of -1 means the solver cannot estimate progress, so the bar switches to
            // indeterminate. Any other value is a fraction from 0 to 1.
            if (val == -1)
            {
                this.Dispatcher.Invoke(new Func<bool>(() => progressBar1.IsIndeterminate = true));
                return;
            }

            // The fraction becomes a whole percentage by truncation. For example, 0.376 gives 37.
            val = (int)(100 * val);
            this.Dispatcher.Invoke((Action)(() =>
            {
                if (progressBar1.IsIndeterminate)
                    progressBar1.IsIndeterminate = false;
                progressBar1.Value = (double)val;
            }));
        }

        /// <summary>
        /// Drains the message queue in one UI-thread call while holding messagesLock, so solver
        /// callbacks that post messages or progress wait until the batch is shown.
        /// </summary>
        private void DoMessage(ref bool jobDone)
        {
            if (bwFast.CancellationPending)
                return;

            lock (messagesLock)
            {
                if (messages.Count == 0 || bwFast.CancellationPending)
                    return;
                jobDone = true;
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Messages are drained in order on the UI thread. Then both lists scroll to
                    // their newest entry.
                    while (messages.Count > 0 && !bwFast.CancellationPending)
                    {
                        var message = messages.Dequeue();
                        UpdateListView(message);
                    }

                    ListView1.ScrollIntoView(ListView1.Items[ListView1.Items.Count - 1]);
                    ListViewCurrent?.ScrollIntoView(ListViewCurrent.Items[ListViewCurrent.Items.Count - 1]);
                }));
            }
        }

        /// <summary>
        /// Turns each queued analysis name into a new log tab on the UI thread, oldest first.
        /// </summary>
        private void DoNewAnalysis(ref bool jobDone)
        {
            if (bwFast.CancellationPending)
                return;

            lock (updateGraphLock)
            {
                if (newAnalysisData.Count == 0 || bwFast.CancellationPending)
                    return;
                jobDone = true;
                this.Dispatcher.Invoke(() =>
                {
                    while (newAnalysisData.Count > 0 && !bwFast.CancellationPending)
                    {
                        var analysisData = newAnalysisData.Dequeue();
                        UpdateNewAnalysis(analysisData.Name);
                    }
                });
            }
        }

        /// <summary>
        /// Applies queued modal mode updates to the grid on the UI thread, oldest first.
        /// </summary>
        private void DoNewModalAnalysis(ref bool jobDone)
        {
            if (bwFast.CancellationPending)
                return;

            lock (updateGraphLock)
            {
                if (newModalAnalysisData.Count == 0 || bwFast.CancellationPending)
                    return;
                jobDone = true;
                this.Dispatcher.Invoke(() =>
                {
                    while (newModalAnalysisData.Count > 0 && !bwFast.CancellationPending)
                    {
                        var analysisData = newModalAnalysisData.Dequeue();
                        NewModalAnalysis(analysisData.AnKey, analysisData.Combination, analysisData.mode);
                    }
                });
            }
        }

        private void DoGraphWorkFast(ref bool jobDone)
        {
            if (bwFast.CancellationPending || bwStop)
                return;

            lock (updateGraphLock)
            {
                if (graphData.Count == 0 || bwFast.CancellationPending || bwStop)
                    return;
                jobDone = true;
                if (bwFast.CancellationPending || bwStop)
                    return;
                // The queue is drained on the UI thread while updateGraphLock is held. Any
                // solver-thread call to the InThread methods that need this lock waits until the
                // drain finishes. This keeps producer and consumer from touching the queue at the
                // same time.
                this.Dispatcher.Invoke(() =>
                {
                    while (graphData.Count > 0)
                    {
                        if (bwFast.CancellationPending || bwStop)
                            return;

                        var analysisData = graphData.Dequeue();
                        // DoWork is called while already on the UI thread. Its own
                        // Dispatcher.Invoke therefore runs the work inline rather than queueing
                        // it.
                        analysisData.DoWork(this, this.Dispatcher);
                    }
                });
            }
        }

        private void DoUpdateGraphError(ref bool jobDone)
        {
            if (bwFast.CancellationPending || bwStop)
                return;

            lock (updateGraphLock)
            {
                if (updateGraphErrorData.Count == 0 || bwFast.CancellationPending || bwStop)
                    return;
                jobDone = true;
                this.Dispatcher.Invoke(() =>
                {
                    while (updateGraphErrorData.Count > 0 && !bwFast.CancellationPending && !bwStop)
                    {
                        UpdateGraphErrorData data = null;
                        // updateGraphErrorLock is taken inside updateGraphLock.
                        // NewGraphErrorinThread and UpdateGraphErrorinThread only take the inner
                        // lock, so the solver can keep adding error points during the drain. Each
                        // dequeue re-checks the count under the lock.
                        lock (updateGraphErrorLock)
                        {
                            if (updateGraphErrorData.Count > 0)
                                data = updateGraphErrorData.Dequeue();
                        }
                        if (data != null)
                            UpdateGraphError(data.ValX, data.ValY, data.DOF, data.ErrorDOF);
                    }
                });
            }
        }

        /// <summary>
        /// Redraws the curves once, from the slow worker and once more at the end of a run. It
        /// holds updateGraphLock across the dispatcher call, so no queued graph item is applied
        /// halfway through a drawing, and solver callbacks that enqueue graph items wait for it.
        /// </summary>
        private void DoGraphDrawSlow()
        {
            if (bwSlow.CancellationPending || bwStop)
                return;

            lock (updateGraphLock)
            {
                if (graphDataType == GraphDataType.None || bwSlow.CancellationPending || bwStop)
                    return;

                this.Dispatcher.Invoke(() =>
                {
                    if (bwSlow.CancellationPending || bwStop)
                        return;

                    switch (graphDataType)
                    {
                        case GraphDataType.Static:
                            DrawGraphStaticAnalysis(lastDir);
                            Draw3DView();
                            break;
                        case GraphDataType.Dynamic:
                            DrawGraphDynamicAnalysis();
                            Draw3DView();
                            break;
                        default:
                            break;
                    }

                });
            }
        }

        /// <summary>
        /// Latest progress value posted by the solver, or Defs.Null once DoProgress has taken it.
        /// Only the newest value survives, so several updates between two passes show as one.
        /// </summary>
        private double progressValue = Defs.Null;
        /// <summary>
        /// Fast worker loop. Each pass drains every queue the solver thread fills and pushes the
        /// results to the UI thread. If any work was done, it sleeps half the time the pass took,
        /// so a 40 ms pass is followed by a 20 ms pause. If nothing was pending, it sleeps 100 ms.
        /// </summary>
        private void BwFast_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true && !bwFast.CancellationPending && !bwStop)
            {
                try
                {
                    if (bwFast.CancellationPending || bwStop)
                        break;

                    bool jobDone = false;
                    DateTime start = DateTime.Now;

                    // Each pass runs these steps in a fixed order: progress, messages, new
                    // analysis tabs, modal updates, graph items, error reset and error points.
                    DoProgress(ref jobDone);
                    DoMessage(ref jobDone);
                    DoNewAnalysis(ref jobDone);
                    DoNewModalAnalysis(ref jobDone);
                    DoGraphWorkFast(ref jobDone);
                    DoNewGraphError(ref jobDone);
                    DoUpdateGraphError(ref jobDone);

                    // The pause scales with the cost of the last pass, which keeps the UI thread
                    // from being flooded when drawing gets slow. It is never shorter than zero,
                    // because an idle pass sleeps a fixed 100 ms instead.
                    Thread.Sleep(jobDone ? (MathUti.ToInteger((DateTime.Now - start).TotalMilliseconds) / 2) : 100);
                }
                catch { }
            }
            // After the loop ends, every pending item is dropped under messagesLock, so a later
            // run starts with empty queues. bwFastStopped is set last because CloseBW waits on it.
            lock (messagesLock)
            {
                progressValue = Defs.Null;
                newGraphErrorData = null;
                messages.Clear();
                newAnalysisData.Clear();
                newModalAnalysisData.Clear();
                graphData.Clear();
                updateGraphErrorData.Clear();
            }
            bwFastStopped = true;
        }

        /// <summary>
        /// Slow worker loop: redraws the curves about once per second until bwStop or cancellation,
        /// swallowing any error, and raises bwSlowStopped on exit for CloseBW.
        /// </summary>
        private void BwSlow_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true && !bwSlow.CancellationPending && !bwStop)
            {
                try
                {
                    if (bwSlow.CancellationPending || bwStop)
                        break;

                    DoGraphDrawSlow();
                }
                catch { }

                // The sleep sits outside the try, so a pass that throws still waits a second
                // before the next.
                Thread.Sleep(1000);
            }
            bwSlowStopped = true;
        }
        /// <summary>
        /// Guards messages and progressValue, and the final clearing of every queue in
        /// BwFast_DoWork.
        /// </summary>
        private object messagesLock = new object();
        private Queue<string> messages = new Queue<string>();

        /// <summary>
        /// Guards newAnalysisData, newModalAnalysisData and graphData. DoUpdateGraphError and
        /// DoGraphDrawSlow also hold it while they work on the UI thread.
        /// </summary>
        private object updateGraphLock = new object();

        private Queue<NewAnalysisData> newAnalysisData = new Queue<NewAnalysisData>();
        private Queue<NewModalAnalysisData> newModalAnalysisData = new Queue<NewModalAnalysisData>();
        private Queue<GraphData> graphData = new Queue<GraphData>();

        /// <summary>
        /// Guards newGraphErrorData and updateGraphErrorData. Where both locks are taken,
        /// updateGraphLock is taken first.
        /// </summary>
        private object updateGraphErrorLock = new object();
        private Queue<UpdateGraphErrorData> updateGraphErrorData = new Queue<UpdateGraphErrorData>();
        
        private DispatcherPriority priorityNormal = DispatcherPriority.Normal;

        /// <summary>
        /// Row of the log lists. The list templates bind to Id and Message, and WPF binds only to
        /// public properties, so both must stay public properties.
        /// </summary>
        class MessageData
        {
            public string Id { get; set; }
            public string Message { get; set; }
        }

        class NewAnalysisData
        {
            public string Name;
        }

        /// <summary>
        /// One modal progress update; mode is the mode number shown as the row's step.
        /// </summary>
        class NewModalAnalysisData
        {
            public int AnKey;
            public int Combination;
            public int mode;
        }

        /// <summary>
        /// One pending error-graph reset: the curve name and the initial per-DOF errors.
        /// </summary>
        class NewGraphErrorData
        {
            public string Name;
            public double[] DOF;
            public double[] ErrorDOF;
        }

        class UpdateGraphErrorData
        {
            public double ValX;
            public double ValY;
            public double[] DOF;
            public double[] ErrorDOF;
        }

        #endregion
        
        #region Solver GUI

        /// <summary>
        /// Posts a progress value from the solver thread, overwriting any value DoProgress has not
        /// yet applied.
        /// </summary>
        private void updateProgressBarinThread(double _value)
        {
            lock (messagesLock)
            {
                progressValue = _value;
            }
        }

        /// <summary>
        /// Queues a log message and sets the progress in the same locked step.
        /// </summary>
        private void UpdateUIinThread(string message, int value)
        {
            lock (messagesLock)
            {
                messages.Enqueue(message);
                // Percentages from 0 to 100 are stored as fractions, so 50 becomes 0.5. This
                // matches what DoProgress expects.
                progressValue = value / 100d;
            }
        }
        /// <summary>
        /// Queues a log line without touching the progress value.
        /// </summary>
        private void UpdateLogAnalysisInThread(string message)
        {
            lock (messagesLock)
            {
                messages.Enqueue(message);
            }
        }
        /// <summary>
        /// Number of rows marked to run, counted on the run thread and shown in the start message.
        /// </summary>
        private int NumAnalysisToBeExecuted;

        private void NewGraphErrorinThread(string Name, double[] DOF, double[] ErrorDOF)
        {
            lock (updateGraphErrorLock)
            {
                // A new error curve replaces any reset not yet drawn. Pending point updates are
                // discarded, because they belong to the previous curve and would otherwise be
                // plotted onto the new one.
                newGraphErrorData = new NewGraphErrorData() { Name = Name, DOF = DOF, ErrorDOF = ErrorDOF };
                updateGraphErrorData.Clear();
            }
        }

        /// <summary>
        /// Queues one iteration's error ratio and per-DOF errors; the arrays are stored by
        /// reference in the queued item.
        /// </summary>
        private void UpdateGraphErrorinThread(double ValX, double ValY, double[] DOF, double[] ErrorDOF)
        {
            lock (updateGraphErrorLock)
            {
                updateGraphErrorData.Enqueue(new UpdateGraphErrorData() 
                { 
                    ValX = ValX, 
                    ValY = ValY, 
                    DOF = DOF, 
                    ErrorDOF = ErrorDOF 
                });
            }
        }

        /// <summary>
        /// Counts the ticked rows; it returns 0 when the grid has not been built yet.
        /// </summary>
        private int NumAnalysesToBeExecute()
        {
            int numAnalysesToBeExecute = 0;
            if (_SourceItems != null)
            {
                foreach (GridItemAnalysis item in _SourceItems)
                    if (item.isAnalysisToExecute)
                        numAnalysesToBeExecute+= 1;
            }
            return numAnalysesToBeExecute;
        }

        /// <summary>
        /// Run-thread body for solver-only mode. When the model already had flagged states it goes
        /// straight to the built-in solver; otherwise it first turns the grid ticks into state
        /// flags. Errors, including an abort from Stop, are logged and followed by a saving
        /// request.
        /// </summary>
        private void RunWhitoutGUI()
        {
            NumAnalysisToBeExecuted = AnalysisToExecute.Count;
            // Element events stay suspended for the whole run. CloseRequest, SavingRequest and
            // UpdateEndAnalyses turn them back on.
            Objects.Element.SuspendEvents = true;
            try
            {
                string Message = "Reading database";
                int id = 0;
                double nrows = _SourceItems.Count;
                UpdateUIinThread(Message, id);
                // When no states were pre-flagged, they are derived from the grid ticks. This is
                // the same as in RunWithGUI, so that _SourceItems holds only the rows that will
                // run.
                if (NumAnalysisToBeExecuted == 0)
                {
                    ObservableCollection<GridItemAnalysis> items = new ObservableCollection<GridItemAnalysis>();

                    foreach (GridItemAnalysis item in _SourceItems)
                    {
                        // With 4 rows, the third row gives 3 / 4 * 100 = 75.
                        var progress = Convert.ToInt16(((++id) / nrows) * 100);
                        updateProgressBarinThread(progress);
                        var analys = _analyses[item.Key];
                        if (item.isAnalysisToExecute)
                        {
                            NumAnalysisToBeExecuted++;
                            // Ticked rows are flagged to be executed. Unticked rows lose any
                            // pending flag, unless they already have results.
                            analys.States[item.Combination].SetNotExecutedToBeExecute();
                            items.Add(item);
                        }
                        else
                        {
                            if (!analys.States[item.Combination].IsExecuted())
                                analys.States[item.Combination].SetNotExecutedNotToBeExecuted();
                        }
                    }
                    _SourceItems = items;
                    AnalysisToExecute = _model.Collections.GetAnalysisStateForSolver();
                }
                // The count is still zero only if nothing was flagged and no row was ticked.
                if (NumAnalysisToBeExecuted == 0)
                    UpdateUIinThread("No analysis have to be executed", 100);
                else
                {
                    UpdateUIinThread("No. " + NumAnalysisToBeExecuted.ToString() + " analysis have to be executed", 0);
                    Run_Histra_Solver();
                }

            }
            catch (Exception ex)
            {
                // A thread abort from Stop is logged at the lower level. Either way, the save
                // request runs, so results gathered so far are saved and the buttons are reset.
                if (ex is ThreadAbortException)
                    Logger.Log(ex, debugLevel: DebugLevel.Usefull);
                else
                    Logger.Log(ex, ex.StackTrace, debugLevel: DebugLevel.Panic);

                UpdateUIinThread(ex.Message, 0);
                _solver_SavingRequestEvent(true); 
            }
        }

        /// <summary>
        /// Run-thread body for a user-started run. It turns ticks into state flags, keeps only the
        /// ticked rows and then dispatches by solver type; with _onlySolver set the built-in solver
        /// is used whatever the configured solver is.
        /// </summary>
        private void RunWithGUI()
        {
            NumAnalysisToBeExecuted = 0;
            Objects.Element.SuspendEvents = true;
            try
            {
                ObservableCollection<GridItemAnalysis> items = new ObservableCollection<GridItemAnalysis>();
                string Message = "Reading database";
                int id = 0;
                double nrows = _SourceItems.Count;
                UpdateUIinThread(Message, id);
                // Each row advances the progress by its share of the row count.
                foreach (GridItemAnalysis item in _SourceItems)
                {
                    var progress = Convert.ToInt16(((++id) / nrows) * 100);
                    updateProgressBarinThread(progress);
                    var analys = _analyses[item.Key];
                    if (item.isAnalysisToExecute)
                    {
                        NumAnalysisToBeExecuted++;
                        analys.States[item.Combination].SetNotExecutedToBeExecute();
                        items.Add(item);
                    }
                    else
                    {
                        if (!analys.States[item.Combination].IsExecuted())
                            analys.States[item.Combination].SetNotExecutedNotToBeExecuted();
                    }
                }
                // The solver list is rebuilt after the state changes above, so the end-of-run
                // tally counts the same set of analyses.
                AnalysisToExecute = _model.Collections.GetAnalysisStateForSolver();
                _SourceItems = items;
                if (NumAnalysisToBeExecuted == 0)
                    UpdateUIinThread("No analysis have to be executed", 100);
                else
                {
                    UpdateUIinThread("No. " + NumAnalysisToBeExecuted.ToString() + " analyses will be executed", 0);

                    if (_onlySolver)
                    {
                        Run_Histra_Solver();
                    }
                    else
                        switch (UtilityLibrary.Software.Solver)
                        {
                            case SolverEnum.Adaptic:
                                if (_isLoadResults)
                                    LoadResults_Adaptic_Solver();
                                else
                                    Run_Adaptic_Solver();
                                break;
                            case SolverEnum.Faust:

                                // The model must be saved before the external solver starts,
                                // because that process reads it from the user file.
                                SaveModel();

                                // The external program lies in the application directory and is
                                // started there with the command line: run "<model path>" "<main
                                // program path>".
                                var root = System.AppDomain.CurrentDomain.BaseDirectory;
                                var filename = System.IO.Path.Combine(root, "SolverHistra.exe");
                                var pathFileSI = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Histra.exe");

                                Logger.Log("start solver in workDir: " + root + ", filename: " + filename + ", pathGUI: " + pathFileSI, debugLevel: DebugLevel.Usefull);
                                UtilityLibrary.Software.StartProgram(filename, root, false, "run \"" + _model.UserFilePathAndName + "\" \"" + pathFileSI + "\"");

                                // The external process runs on its own. This window clears its
                                // running flag so that it can close without the running-analysis
                                // prompt.
                                _isOnRunning = false;
                                _solver_CloseRequestEvent();
                                break;
                            case SolverEnum.Histra:
                            default:
                                Run_Histra_Solver();
                                break;
                        }

                }
            }
            catch (Exception ex)
            {
                if (ex is ThreadAbortException)
                    Logger.Log(ex, debugLevel: DebugLevel.Usefull);
                else
                    Logger.Log(ex, ex.StackTrace, debugLevel: DebugLevel.Panic);
                UpdateUIinThread(ex.Message, 0);
                _solver_SavingRequestEvent(true);
            }

        }


        /// <summary>
        /// Runs the built-in solver on the run thread: it wires the solver events to the queueing
        /// methods, starts both workers, blocks in RunAnalyses, then disposes the solver, does a
        /// last redraw, stops the workers through CloseBW on the UI thread and closes the window
        /// when CloseWithoutAsk is set.
        /// </summary>
        private void Run_Histra_Solver()
        {
            _time = DateTime.Now;
            _solver = new SolverRuntime.Program();
            // The saving request is marshalled to the UI thread by _solver_SavingRequestEvent; the
            // other handlers only enqueue and return.
            _solver.SavingRequestEvent += _solver_SavingRequestEvent;
            _solver.LogAnalysisEvent += UpdateLogAnalysisInThread;
            _solver.ProgressAnalysisEvent += updateProgressBarinThread;
            _solver.NewAnalysisEvent += NewAnalysisInThread;
            _solver.NewModeAnalysisEvent += NewModalAnalysisInThread;
            _solver.NewGraphStaticAnalysisEvent += NewGraphStaticInThread;
            _solver.ValueGraphStaticAnalysisEvent += UpdateGraphStaticInThread;
            _solver.NewGraphDynamicAnalysisEvent += NewGraphDynamicInThread;
            _solver.ValueGraphDynamicAnalysisEvent += UpdateGraphDynamicInThread;
            _solver.NewGraphErrorEvent += NewGraphErrorinThread;
            _solver.ValueGraphErrorEvent += UpdateGraphErrorinThread;

            bwFast = new BackgroundWorker();
            bwFast.WorkerSupportsCancellation = true;
            bwFast.DoWork += BwFast_DoWork;
            bwFast.RunWorkerAsync();

            bwSlow = new BackgroundWorker();
            bwSlow.WorkerSupportsCancellation = true;
            bwSlow.DoWork += BwSlow_DoWork;
            bwSlow.RunWorkerAsync();

            // RunAnalyses blocks this thread until every analysis has finished or been stopped.
            // The solver events fill the queues in the meantime.
            _solver.RunAnalyses(ref _model);
            // Only the log and progress handlers are detached before the solver is disposed and
            // the field cleared.
            _solver.LogAnalysisEvent -= UpdateLogAnalysisInThread;
            _solver.ProgressAnalysisEvent -= updateProgressBarinThread;
            _solver.Dispose();
            // From here Stop-and-continue and the DOF check box find no solver and skip their
            // calls.
            _solver = null;

            // There is one final redraw so the last points are shown. Then graphDataType is set to
            // None, so later resizes and the slow worker stop redrawing the finished curves.
            DoGraphDrawSlow();
            graphDataType = GraphDataType.None;
            // CloseBW is run on the UI thread because it opens a modal wait window.
            this.Dispatcher.Invoke(() =>
            {
                CloseBW();
            });

            // CloseWithoutAsk comes from the constructor or from an earlier CloseRequest.
            if (CloseWithoutAsk)
                _solver_CloseRequestEvent();

        }

        /// <summary>
        /// Runs the other solver with only its saving, log and progress events wired; no workers
        /// are started and no curves are drawn on this path.
        /// </summary>
        private void Run_Adaptic_Solver()
        {
            UpdateUIinThread("############ A D A P T I C ############# ", 0);
            UpdateLogAnalysisInThread(" ");
            _time = DateTime.Now;
            AdapticIO.InputManager3 adapticSolver = new AdapticIO.InputManager3();
            adapticSolver.SavingRequestEvent += _solver_SavingRequestEvent;
            adapticSolver.LogAnalysisEvent += UpdateLogAnalysisInThread;
            adapticSolver.ProgressAnalysisEvent += updateProgressBarinThread;
            adapticSolver.RunAnalyses(ref _model, _model.PathSessionDir, _model.UserFilePathAndName);
        }

        /// <summary>
        /// Same wiring as Run_Adaptic_Solver, but it reads stored results from the directory chosen
        /// in ButtonLoadResults_Click.
        /// </summary>
        private void LoadResults_Adaptic_Solver()
        {
            UpdateUIinThread("############ A D A P T I C ############# ", 0);
            UpdateLogAnalysisInThread("Loading file .num ");
            UpdateLogAnalysisInThread(" ");
            _time = DateTime.Now;
            AdapticIO.OutputManager adapticSolver = new AdapticIO.OutputManager();
            adapticSolver.SavingRequestEvent += _solver_SavingRequestEvent;
            adapticSolver.LogAnalysisEvent += UpdateLogAnalysisInThread;
            adapticSolver.ProgressAnalysisEvent += updateProgressBarinThread;
            adapticSolver.LoadResultAnalyses(ref _model, _model.PathSessionDir, _model.UserFilePathAndName);
        }

        /// <summary>
        /// Marshals CloseRequest to the UI thread; the calling thread blocks until it has run.
        /// </summary>
        private void _solver_CloseRequestEvent()
        {
            this.Dispatcher.Invoke(() =>
            {
                CloseRequest();
            });
        }

        /// <summary>
        /// Saves the model behind a modal wait window and returns once that window closes.
        /// </summary>
        private void SaveModel()
        {
            WindowWaitTask w = new WindowWaitTask();
            w.SaveModel(_model, _model.PathSessionDir, _model.UserFilePathAndName);
            w.ShowDialog();
        }

        /// <summary>
        /// Final clean-up before closing: it restores logger pop-ups and element events, marks the
        /// model locked and unmodified, sets CloseWithoutAsk, and clears _isOnRunning so the
        /// running check in WindowSolver_Closing lets the close through.
        /// </summary>
        private void CloseRequest()
        {
            Logger.ShowMessage = true;
            _model.IsLocked = true;
            _model.IsModified = false;
            CloseWithoutAsk = true;
            _isOnRunning = false;
            Objects.Element.SuspendEvents = false;
            this.Close();
        }

        /// <summary>
        /// Called from the solver thread; Dispatcher.Invoke blocks that thread until SavingRequest
        /// has finished, so the solver does not go on while the model is being saved.
        /// </summary>
        private void _solver_SavingRequestEvent(bool analysesExecuted)
        {
            this.Dispatcher.Invoke(() =>
            {
                SavingRequest(analysesExecuted);
            });
        }

        /// <summary>
        /// Runs when the solver finishes or the run thread fails. With analysesExecuted true it
        /// saves the model, reports the time taken and calls UpdateEndAnalyses. In every case it
        /// re-enables element events, disables the stop buttons, shows the state tally and
        /// refreshes the grid.
        /// </summary>
        private void SavingRequest(bool analysesExecuted)
        {
            Logger.ShowMessage = true;
            _model.IsLocked = true;
            _model.IsModified = false;

            if (analysesExecuted)
            {
                UpdateListView(" ");
                // Saving happens only when the solver reports that analyses ran. The tally and the
                // grid refresh below run in both cases.
                UpdateListView("Saving model to file...");

                progressBar1.IsIndeterminate = true;

                _time = DateTime.Now;
                WindowWaitTask w = new WindowWaitTask();
                w.SaveModel(_model, _model.PathSessionDir, _model.UserFilePathAndName);
                w.ShowDialog();

                var f = DateTime.Now.Subtract(_time);
                progressBar1.IsIndeterminate = false;
                // A save of 95 seconds is reported as "1 min 35 sec".
                UpdateListView("Model saved in " + f.Minutes.ToString() + " min " + f.Seconds.ToString() + " sec");

                UpdateEndAnalyses();
            }

            Objects.Element.SuspendEvents = false;

            ButtonStop.IsEnabled = false;
            ButtonStopAndContinue.IsEnabled = false;

            int numExecuted = 0, numNoExecuteToBeExecube = 0, numExecutedNotCompleted = 0;
            // States Executed, Executed, ExecutedNotCompleted and NotExecutedToBeExecute give "2
            // executed, 1 not completed, 1 not executed".
            foreach (AnalysisState analysCondition in AnalysisToExecute)
            {
                // Every state other than Executed and ExecutedNotCompleted is counted as not
                // executed.
                if (analysCondition.State == AnalysisStateEnum.ExecutedNotCompleted)
                    numExecutedNotCompleted++;
                else
                {
                    if (analysCondition.State == AnalysisStateEnum.Executed)
                        numExecuted++;
                    else
                        numNoExecuteToBeExecube++;
                }
            }
            UpdateTextStatus("Analyses: " + numExecuted.ToString() + " executed, " + numExecutedNotCompleted.ToString() + " not completed, " + numNoExecuteToBeExecube.ToString() + " not executed", true);

            // Key and combination 0 stop any row matching the "running" condition, so the final
            // refresh shows stored states only.
            _AnalysisKeyCurrent = 0;
            _CombinationCurrent = 0;
            UpdateDataGridOnRunning(0, 0);

            _isOnRunning = false;
        }

        /// <summary>
        /// Queues a mode-progress update under updateGraphLock for DoNewModalAnalysis.
        /// </summary>
        private void NewModalAnalysisInThread(int AnKey, int Combination, int mode)
        {
            lock (updateGraphLock)
            {
                newModalAnalysisData.Enqueue(new NewModalAnalysisData()
                {
                    AnKey = AnKey,
                    Combination = Combination,
                    mode = mode,
                });
            }
        }

        /// <summary>
        /// Recomputes every row's status text and colours from the stored states and the current
        /// analysis. For each row it first derives the total step count id from the analysis type,
        /// leaving 0 for the cases not handled, then marks the current row as running or shows its
        /// stored outcome. disp is the displacement for displacement-controlled runs; dynamic
        /// callers pass time instead.
        /// </summary>
        private void UpdateDataGridOnRunning(double disp, int step) //aggiorna la grid durante l'esecuzione
        {
            int id = 0;
            GridItemAnalysis itemGridOnRunning = null;

            foreach (GridItemAnalysis itemGrid in _SourceItems)
            {
                Analysis analysis = _analyses[itemGrid.Key];
                AnalysisStateEnum state = analysis.States[itemGrid.Combination].State;

                id = 0;
                if (analysis.AnalysisTypeEnum == TypeAnalysisEnum.Pushover &&
                    analysis.ForceControl == true)
                {
                    // This needs the load function and at least one load function item with its
                    // key, because Max throws on an empty sequence.
                    LoadFunction lf = _model.Collections.LoadFunctions[analysis.LoadFunctionKey];

                    // For force-controlled pushover, the total step count is the largest
                    // pseudo-time of the load function divided by its discretisation, then
                    // rounded. For example, 10 / 0.1 gives 100 steps.
                    id = Operations.Arrotonda(_model.Collections.LoadFunctionItems.Where(x => x.Value.loadFunctionKey == analysis.LoadFunctionKey).Max(x => x.Value.pseudoTime) / lf.DiscrVal);
                }
                else
                {
                    if (analysis.AnalysisTypeEnum is TypeAnalysisEnum.TimeHistory or TypeAnalysisEnum.Transient or TypeAnalysisEnum.Seismic)
                    {
                        double tt = 0;
                        // For time history, the total duration is the sum of the last time value
                        // of every dynamic load function. Functions that are missing, of another
                        // purpose or empty add nothing.
                        foreach (var dynloadD in analysis.DynamicLoads)
                        {
                            if (_model.Collections.Templates.ContainsKey(dynloadD.Value.LoadFunctionKey))
                            {
                                if (_model.Collections.Templates[dynloadD.Value.LoadFunctionKey].PurposeType == EnumsManager.LoadOperations.LoadPurposeType.Dynamic)
                                {
                                    Objects.Loads.LoadDynamicFunction load = _model.Collections.Templates[dynloadD.Value.LoadFunctionKey] as Objects.Loads.LoadDynamicFunction;
                                    if (load != null)
                                    {
                                        if (load.Values != null)
                                        {
                                            if (load.Values.Count > 0)
                                            {
                                                tt += load.Values.Last().Time;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // The step count is the total duration divided by the step size. For
                        // example, 20 s / 0.01 s gives 2000 steps.
                        id = Operations.Arrotonda(tt / analysis.AnalysisStepSize);
                    }
                    else
                    {
                        if (analysis.AnalysisTypeEnum == TypeAnalysisEnum.Modal)
                        {
                            // The number of modes shown is capped at GDL - 2 whenever the model
                            // has degrees of freedom.
                            if (_model.GDL > 0)
                                id = Math.Min(analysis.NumberOfEigenModes, _model.GDL - 2);// max criterio normativo
                            else
                                id = analysis.NumberOfEigenModes;
                        }
                    }
                }
                // Only the row matching the current analysis key and combination, and still marked
                // to be executed, is shown as running. Rows that have already finished fall
                // through to their executed state.
                if (state == AnalysisStateEnum.NotExecutedToBeExecute && itemGrid.Key == _AnalysisKeyCurrent && itemGrid.Combination == _CombinationCurrent)
                {
                    itemGridOnRunning = itemGrid;
                    itemGrid.SetOnRunning();
                    if (analysis.AnalysisTypeEnum == TypeAnalysisEnum.Modal)
                    {
                        // A modal row reads, for example, "On running (mode 3 of 12)", with step
                        // as the mode number.
                        itemGrid.AnalysisState = "On running (mode " + step.ToString() + " of " + id.ToString() + ")";
                    }
                    else
                    {
                        // Force control shows a step counter. Otherwise progress is the current
                        // displacement against the target to four decimals, for example "current
                        // 1.2500 cm, target 5.0000 cm".
                        if (analysis.ForceControl)
                            itemGrid.AnalysisState = "On running (step " + step.ToString() + " of " + id.ToString() + ")";
                        else
                            itemGrid.AnalysisState = "On running (current " + disp.ToString("F4") + " cm, target " + analysis.TargetDisplacement.ToString("F4") + " cm)";
                    }
                }
                else
                {
                    // Finished rows are coloured green when fully executed and yellow when not
                    // completed.
                    if (analysis.States[itemGrid.Combination].IsExecuted())
                    {
                        if (analysis.States[itemGrid.Combination].State == AnalysisStateEnum.Executed)
                        {
                            itemGrid.SetExecuted();
                        }
                        else
                        {
                            itemGrid.SetExecutedNotCompleted();
                        }
                        if (analysis.AnalysisTypeEnum == TypeAnalysisEnum.Modal)
                        {
                            itemGrid.AnalysisState = analysis.States[itemGrid.Combination].GetExitDescription(false, false) + " (mode " + analysis.States[itemGrid.Combination].Step.ToString() +
                                " of " + id.ToString() + ")";
                        }
                        else
                        {
                            if (analysis.ForceControl)
                            {
                                itemGrid.AnalysisState = analysis.States[itemGrid.Combination].GetExitDescription(false, false) + " (step " + analysis.States[itemGrid.Combination].Step.ToString() +
                                " of " + id.ToString() + ")";
                            }
                            else
                            {
                                // Displacement-controlled rows show only the step reached, without
                                // a total.
                                itemGrid.AnalysisState = analysis.States[itemGrid.Combination].GetExitDescription(false, false) + " (step " + analysis.States[itemGrid.Combination].Step.ToString() + ")";
                            }
                        }
                    }
                    else
                    {
                        // Everything neither running nor executed is shown as not executed with
                        // the plain style.
                        itemGrid.AnalysisState = "Not executed";
                        itemGrid.SetNotExecuted();
                    }
                }
            }
            // GridItemAnalysis raises no change notification. Resetting ItemsSource is what makes
            // the grid show the new status texts and colours.
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;

            if (itemGridOnRunning != null)
            {
                // The running row is selected and scrolled into view, so the grid follows the
                // solver.
                DataGrid_Analyses.SelectedItem = itemGridOnRunning;
                DataGrid_Analyses.ScrollIntoView(DataGrid_Analyses.SelectedItem);
            }
        }

        /// <summary>
        /// Shows the full exit description of the double-clicked row. The second flag passed to
        /// GetExitDescription is true only while a run is active and the state belongs to the
        /// current analysis key.
        /// </summary>
        private void DataGrid_Analyses_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DataGrid_Analyses.SelectedItem != null)
            {
                GridItemAnalysis GridItem = DataGrid_Analyses.SelectedItem as GridItemAnalysis;
                AnalysisState analysisCon = _analyses[GridItem.Key].States[GridItem.Combination];
                string msgbox = analysisCon.GetExitDescription(true, _isOnRunning && _AnalysisKeyCurrent == analysisCon.Key);
                // Lines are split through an '@' marker and measured in Segoe UI 12. The dialog is
                // sized to the widest line plus 100 of height for the buttons.
                string[] msgs = msgbox.Replace(Environment.NewLine, "@").Split('@');
                double height = 0;
                double maxWidth = 0;

                System.Drawing.Font font = new System.Drawing.Font("Segoe UI", 12);
                foreach (string msg in msgs)
                {
                    System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(msg, font);
                    maxWidth = Math.Max(maxWidth, Convert.ToDouble(size.Width));
                    height += size.Height;
                }
                height += 100;
                MessageBoxWindow.Show(msgbox, "Analysis informations - " + UtilityLibrary.Software.NameHiStrA_Small, MessageBoxButton.OK,
                            MessageBoxImage.Asterisk, MessageBoxResult.OK, height, maxWidth);
            }
        }

        private void Set_DataGrid_Analyses_OnRunning()
        {
            DataGrid_Analyses.ItemsSource = null;
            DataGrid_Analyses.ItemsSource = _SourceItems;

            // During a run, only the name and status columns stay visible, and both stretch to
            // fill the grid.
            DataGrid_Analyses.Columns[0].Visibility = Visibility.Collapsed;
            DataGrid_Analyses.Columns[1].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            DataGrid_Analyses.Columns[2].Visibility = Visibility.Collapsed;
            DataGrid_Analyses.Columns[3].Visibility = Visibility.Collapsed;
            DataGrid_Analyses.Columns[4].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            DataGrid_Analyses.Columns[5].Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the status text. With endAnalysis it also gives the box the orange, bold end style;
        /// any exception is swallowed.
        /// </summary>
        private void UpdateTextStatus(string content, bool endAnalysis = false)
        {
            try
            {
                TextBoxStatus.Text = content;
                if (endAnalysis)
                {
                    TextBoxStatus.Background = System.Windows.Media.Brushes.Orange;
                    TextBoxStatus.Foreground = System.Windows.Media.Brushes.Black;
                    TextBoxStatus.FontWeight = FontWeights.Bold;
                    // The handler is attached each time an end status is shown.
                    TextBoxStatus.MouseDown += TextBoxStatus_MouseDown;
                }
            }
            catch { }

        }

        private void TextBoxStatus_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Marks the run as finished after a save: element events back on, stop buttons off,
        /// end-style status and _isOnRunning cleared. SavingRequest then replaces the status text
        /// with the state tally.
        /// </summary>
        private void UpdateEndAnalyses()
        {
            Objects.Element.SuspendEvents = false;

            ButtonStop.IsEnabled = false;
            ButtonStopAndContinue.IsEnabled = false;

            UpdateTextStatus("Analyses executed", true);
            _isOnRunning = false;
        }
        #endregion

        /// <summary>
        /// One grid row, standing for a single combination of one analysis. Key and Combination
        /// locate its state in _analyses; the brush and font properties colour its status, and the
        /// Set* methods change them together.
        /// </summary>
        private class GridItemAnalysis
        {
            public int Key { get; set; }
            public int gridKey { get; set; }
            public int initialAnalysisKey { get; set; }
            /// <summary>
            /// Combination of the initial analysis named in RestartAnalysis, or -1 when the row
            /// restarts from "Zero".
            /// </summary>
            public int initialCombinationKey { get; set; }
            public bool isAnalysisToExecute { get; set; }
            public int Combination { get; set; }
            public string Name { get; set; }
            public string RestartAnalysis { get; set; }
            public string AnalysisState { get; set; }
            public System.Windows.Media.Brush BackgroundState { get; set; }
            public System.Windows.Media.Brush ForegroundState { get; set; }
            public FontWeight FontWeightState { get; set; }
            public AnalysisStateEnum State { get; set; }
            public string Details { get; set; }
            public bool IsSeismic { get; set; }
            public LimitStateEnum LimitState { get; set; }
            public string Method { get; set; }

            /// <summary>
            /// New rows start with the not-executed look.
            /// </summary>
            public GridItemAnalysis()
            {
                SetNotExecuted();
            }

            public void SetOnRunning()
            {
                BackgroundState = System.Windows.Media.Brushes.Orange;
                ForegroundState = System.Windows.Media.Brushes.Black;
                FontWeightState = FontWeights.Bold;
            }

            public void SetExecuted()
            {
                BackgroundState = System.Windows.Media.Brushes.Green;
                ForegroundState = System.Windows.Media.Brushes.White;
                FontWeightState = FontWeights.Bold;
            }

            public void SetExecutedNotCompleted()
            {
                BackgroundState = System.Windows.Media.Brushes.Yellow;
                ForegroundState = System.Windows.Media.Brushes.Black;
                FontWeightState = FontWeights.Bold;
            }

            public void SetNotExecuted()
            {
                BackgroundState = System.Windows.Media.Brushes.Transparent;
                ForegroundState = System.Windows.Media.Brushes.Black;
                FontWeightState = FontWeights.Normal;
            }
        }

        /// <summary>
        /// Handler type for AnalysisIsRunning; its string carries the window's Name.
        /// </summary>
        public delegate void AnalysisIsRunEventHandler(string sender);
        private delegate void BoolAndValueArgDelegate(bool boolean);
        private delegate void MessageAndValueArgDelegate(string Message, int Value);
        private delegate void MessageArgDelegate(string Message);
        private delegate void NewGraphDynamicAnalysisArgDelegate(int AnKey, int Combination, string Name);
        private delegate void NewGraphErrorArgDelegate(string Name, double[] DOF, double[] ErrorDOF);
        private delegate void NewGraphStaticAnalysisArgDelegate(int AnKey, int Combination, string Name, DirectionEnum Dir, AnalysisMethodEnum Method);
        private delegate void NewModeArgDelegate(int AnKey, int Combination, int mode);
        private delegate void NoArgDelegate();
        private delegate void ValueArgDelegate(double Value);
        private delegate void ValueGraphDynamicAnalysisArgDelegate(int step, double Time, double Ux, double Uy, double Uz, double Fx, double Fy, double Fz);
        private delegate void ValueGraphErrorArgDelegate(double ValueX, double ValueY, double[] DOF, double[] ErrorDOF);
        private delegate void ValueGraphStaticAnalysisArgDelegate(int step, double Time, double ValueX, double ValueY, DirectionEnum Dir);

        /// <summary>
        /// Kind of run the curve graphs currently show; None means there is nothing to redraw.
        /// </summary>
        private enum GraphDataType
        {
            None = 0,
            Static = 1,
            Dynamic = 2,
        }
    }
}
