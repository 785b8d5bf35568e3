/*
 * Shows a model's analyses in a grid and writes edits of name, description, seismic flag and
 * executed state straight back to the Analysis objects held by the shared collections. The
 * constructor stores the collections, session path and lock flag, and subscribes the combo
 * handler. Window_Loaded then calls Init, which refreshes each analysis through
 * ModelPointOperations, builds one row item per analysis and binds the grid. Selecting a row opens
 * the detail row, calls InitTabControl and raises NotifyUpdateCombo with the selected key and all
 * rows. suspendEvents stays true from construction until Init ends, so resize events are ignored
 * until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using IDEcontrols;
using IDEcontrols.CustomStandard;
using ModelLibrary;
using ModelManagement;
using ModelManagement.ComputationalElementsOperations;
using Objects.Analyses;
using Objects.Loads;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    ///  Main class providing the interface for the analysis definition
    /// </summary>
    public partial class WindowAnalysesDefinition : Window
    {
        /// <summary>
        /// Closing the window asks for confirmation unless this flag is true.
        /// </summary>
        private bool _Accepted;
        /// <summary>
        /// True from the constructor until the end of Init; while it is set, Window_SizeChanged
        /// skips resizing.
        /// </summary>
        private bool suspendEvents;
        /// <summary>
        /// Display index of the column being edited, recorded when an edit begins.
        /// </summary>
        private int colindex;
        /// <summary>
        /// Row index of the row being edited, taken from the item container generator.
        /// </summary>
        private int rowindex;
        /// <summary>
        /// One row item per analysis, in the key order of _analyses; RefreshMainBinding selects
        /// rows by position in this list.
        /// </summary>
        private List<MainGridAnalysisElementItem> _gridMainElementSource;
        private List<GridLoadsAppliedElementItem> _gridLoadsAppliedElementSource;
        private ObservableCollection<GridLoadFunctionElementItem> _gridLoadFunctionElementSource;
        private List<GridModelPointElementItem> _gridModelPointsElementSource;
        /// <summary>
        /// This and the next four fields are filled from _collections in Init.
        /// </summary>
        private SortedList<int, LoadCombination> _loadCombinationCollection;
        private SortedList<int, LoadCondition> _loadConditionCollection;
        private SortedList<int, Analysis> _analyses;
        private SortedList<int, LoadFunction> _loadFunctions;
        private SortedList<int, LoadFunctionItem> _loadFunctionItems;
        /// <summary>
        /// Model collections passed to the constructor; grid edits change the Analysis objects
        /// obtained from it.
        /// </summary>
        private Collections _collections;
        private int _selectedTabIndex;
        /// <summary>
        /// Lock flag from the constructor; _isLocked combines it with each row's IsExecuted.
        /// </summary>
        private bool _SetIsLocked;
        /// <summary>
        /// Last non-null grid selection; a null selection leaves it unchanged because the selection
        /// handler returns early.
        /// </summary>
        private MainGridAnalysisElementItem _dataGridMainSelectedItem;
        public ObservableCollection<GridPushModalItem> GridPushModalItems;

        public event TextBoxInsideGridEvent TextBoxInsideGridEventHandler;

        public delegate void TextBoxInsideGridEvent(
            object sender, TextBoxInsideGridEventArgs e);

        public event NotifyUpdateCombo NotifyUpdateComboEventHandler;

        public delegate void NotifyUpdateCombo(
            object sender, NotifyUpdateComboAnalysisEventArgs e);

        public event NotifyComboLoadCombinations NotifyComboLoadCombinationsEventHandler;

        public delegate void NotifyComboLoadCombinations(
            object sender, NotifyComboLoadCombinationsEventArgs e);

        /// <summary>
        /// The row is dereferenced only when the lock flag is true: with IsLocked false the result
        /// is false for any row, and with IsLocked true an executed row gives true and blocks
        /// editing.
        /// </summary>
        private bool _isLocked(MainGridAnalysisElementItem g)
        {
            return _SetIsLocked && g.IsExecuted;
        }

        private string _pathSessionDir = "";

        /// <param name="PathSessionDir">
        /// session working directory where input and output files are stored.
        /// </param>
        /// <param name="IsLocked"> reasult status of analysis:
        /// true: running
        /// false : not running
        /// </param>
        public WindowAnalysesDefinition(Collections collections, string PathSessionDir, bool IsLocked)
        {
            // Set before anything else so that any SizeChanged raised before Init completes is
            // ignored.
            suspendEvents = true;

            _collections = collections;
            _pathSessionDir = PathSessionDir;
            _SetIsLocked = IsLocked;
            InitializeComponent();
            Icon = ResourcesManager.ImageHelper.Icon;
            Title = Software.NameHiStrA_Small;

            // Each window instance adds the ComboAnalisi handler to its own event, so the combo
            // hears every selection change.
            NotifyUpdateComboEventHandler += IDEcontrols.ComboAnalisi.NotifyUpdateComboEventHandler;
            TabItemStageDefinitions.Visibility = Visibility.Collapsed;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The graphics control is initialized before Init fills and binds the grid.
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            Init();
        }

        //-------------------------------------------
        // Events
        //-------------------------------------------
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //if user clicks X button (very top-right hand side of the window), before exit show a message box
            if (!_Accepted)
                if (MessageBoxWindow.Show("Do you want to close this window? All changes will be ignored.",
                    Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    // Answering No keeps the window open; Yes lets it close.
                    e.Cancel = true;
                }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // At startup ignore resizing events
            if (suspendEvents)
                return;
            // Forwards the new size to the graphics control only after startup.
            SetSize();
        }

        private void SetSize()
        {
            GrapichsUserControl1.SetSize();
        }

        //-------------------------------------------
        // My methods
        //-------------------------------------------
        #region Analysis

        /// <summary>
        ///  Initialize analysis definition
        /// </summary>
        private void Init()
        {
            // Hide actual execution info
            DataGridMain.Columns[5].Visibility = Visibility.Collapsed;
            // Columns are hidden by position, so reordering the grid's columns changes which ones
            // are hidden.
            DataGridMain.Columns[6].Visibility = Visibility.Collapsed;

            // Only the SilverInt and GoldInt versions keep the dynamic P-delta, initial
            // acceleration and non-classic damping controls visible.
            if ((Ordering.Version != VersionCodeEnum.SilverInt) && (Ordering.Version != VersionCodeEnum.GoldInt))
            {
                pDeltaGroup.Visibility = Visibility.Collapsed;
                pDeltaDynLbl.Visibility = Visibility.Collapsed;
                comboBoxPdeltaEffectDynamic.Visibility = Visibility.Collapsed;

                SetInitialAccelerationsCheck.Visibility = Visibility.Collapsed;

                CkeckBoxDampingNonClassic.Visibility = Visibility.Collapsed;
                dampingNonClassicRectangle.Visibility = Visibility.Collapsed;
                dampingNonClassicLbl.Visibility = Visibility.Collapsed;
            }

            try
            {
                //Add the four Analytical Methods in the comboBoxLineSearch
                comboBoxLineSearch.Items.Add(new ComboBoxItem { Content = "Secant Line Search", Tag = AnalysisMethodEnum.Secant });
                // Each item's Tag holds the method enum, so a selection can be read back without
                // parsing its text.
                comboBoxLineSearch.Items.Add(new ComboBoxItem { Content = "Regula-Falsi Line Search", Tag = AnalysisMethodEnum.RegulaFalsi });
                comboBoxLineSearch.Items.Add(new ComboBoxItem { Content = "Bisection Line Search", Tag = AnalysisMethodEnum.Bisection });
                comboBoxLineSearch.Items.Add(new ComboBoxItem { Content = "Initial Interpolated LineSearch", Tag = AnalysisMethodEnum.InitialInterpolated });

                // These references point at the live collections, so changes made through them
                // affect the model directly.
                _loadCombinationCollection = _collections.LoadCombinations;
                _loadConditionCollection = _collections.LoadConditions;
                _analyses = _collections.GetAnalyses();
                _loadFunctions = _collections.GetLoadFunctions();
                _loadFunctionItems = _collections.GetLoadFunctionItems();

                //Clear the main element source
                _gridMainElementSource = null;
                _gridMainElementSource = new List<MainGridAnalysisElementItem>();

                //Update of the Analyses information

                foreach (var analysis in _analyses.Values)
                {
                    // Each analysis is updated against the model before its row is built, so the
                    // row reflects current model points.
                    ModelPointOperations.UpdateAnalysis(_collections, analysis);
                    ModelPointOperations.UpdateMasterPointAnalysis(_collections, analysis);
                    var mainelem = GetNewMainGridAnalysisElementItem(analysis);
                    _gridMainElementSource.Add(mainelem);
                }

                // With the default index 0 an empty analysis list makes the indexer throw; the
                // catch below logs it and the grid stays without a selection.
                RefreshMainBinding();
            }
            catch (Exception ex)
            {
                var exstr = "Error in WindowAnalysesDefinition>Init";
                Logger.Log(ex, exstr, DebugLevel.Errors);
            }
            // Runs after the catch, so resize handling resumes even when initialization failed.
            suspendEvents = false;
        }

        #endregion Analysis

        #region EventsOnGrid

        /// <summary>
        /// refresh grid after update
        /// </summary>
        private void RefreshMainBinding(int selectedindex = 0)
        {
            // Clearing first makes the grid re-read the list, since a plain List raises no change
            // notifications and reassigning the same reference would not refresh the rows.
            DataGridMain.ItemsSource = null;
            DataGridMain.ItemsSource = _gridMainElementSource;
            // selectedindex must lie inside the list; an index of -1 from IndexOf would throw
            // here.
            DataGridMain.SelectedItem = _gridMainElementSource[selectedindex];
            DataGridMain.SelectedIndex = selectedindex;
            DataGridMain.ScrollIntoView(DataGridMain.SelectedItem);
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Selection becomes null while RefreshMainBinding rebinds, so the handler stops
                // there.
                if (DataGridMain.SelectedItem == null)
                {
                    return;
                }

                _dataGridMainSelectedItem = DataGridMain.SelectedItem as MainGridAnalysisElementItem;

                // The detail row opens to 200 star on the first selection while it is still at
                // zero height.
                if (RowDetail.Height == new GridLength(0, GridUnitType.Star))//fa comparire le proprietà degli analisi nella riga di sotto
                {
                    RowDetail.Height = new GridLength(200, GridUnitType.Star);
                }

                // Rebuilds the detail tabs for the newly selected analysis.
                InitTabControl();

                // ItemsSource is always the List assigned by RefreshMainBinding, so the cast
                // holds.
                var eargs = new NotifyUpdateComboAnalysisEventArgs
                {
                    KeyAnalysis = _dataGridMainSelectedItem.AnalysisKey,
                    Analyses = (List<MainGridAnalysisElementItem>)DataGridMain.ItemsSource
                };

                NotifyUpdateComboEventHandler?.Invoke(this, eargs);
            }
            catch (Exception ex)
            {
                //Write exceptions on the logger
                string exstr = "Error in WindowAnalysesDefinition>DataGrid_SelectionChanged: ";
                Logger.Log(ex, exstr, DebugLevel.Errors);
            }
        }

        private MainGridAnalysisElementItem dataGridMainSelectedItem()
        {
            return _dataGridMainSelectedItem;
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Stores the column and row positions for the cell being edited.
            colindex = e.Column.DisplayIndex;
            rowindex = DataGridMain.ItemContainerGenerator.IndexFromContainer(e.Row);

            // Uses the remembered selection rather than the row being edited to decide whether the
            // analysis is locked.
            if (_isLocked(dataGridMainSelectedItem()))
            {
                e.Cancel = true;
            }
        }

        private void DataGrid_CellEditEnding(object sender,
           DataGridCellEditEndingEventArgs e)
        {
            // A cancelled edit leaves both the row item and the analysis untouched.
            if (e.EditAction == DataGridEditAction.Cancel)
                return;
            var cp = e.EditingElement as ContentPresenter;
            if (cp != null)
            {
                // The name and description cells each use a template with one named text box;
                // whichever is found decides which field is written.
                TextBox tb = cp.ContentTemplate.FindName("TextBoxName", cp) as TextBox;

                if (tb != null)
                    if (tb != null)
                    {
                        MainGridAnalysisElementItem mbi = e.EditingElement.DataContext as MainGridAnalysisElementItem;
                        mbi.Name = tb.Text;
                        // The new name is written through to the Analysis with the same key, so
                        // the model and row stay in step.
                        _analyses[mbi.AnalysisKey].Name = mbi.Name;
                        // Rebinding keeps the edited row selected and scrolled into view.
                        RefreshMainBinding(_gridMainElementSource.IndexOf(mbi));
                    }

                tb = cp.ContentTemplate.FindName("TextBoxDescription", cp) as TextBox;
                if (tb != null)
                    if (tb != null)
                    {
                        MainGridAnalysisElementItem mbi = e.EditingElement.DataContext as MainGridAnalysisElementItem;
                        mbi.Description = tb.Text;
                        _analyses[mbi.AnalysisKey].Description = mbi.Description;

                        RefreshMainBinding(_gridMainElementSource.IndexOf(mbi));
                    }
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void DataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
        }

        private void checkBoxInsideGrid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem cd = ((CheckBox)sender).DataContext as MainGridAnalysisElementItem;
                if (cd != null)
                {
                    // IsChecked is nullable; the cast assumes a two-state check box.
                    if ((bool)(((CheckBox)sender).IsChecked))
                    {
                        // Checking keeps an existing distribution and defaults None to Modal; for
                        // example an analysis already set to a non-None distribution keeps it,
                        // while None becomes Modal.
                        if (_analyses[cd.AnalysisKey].TypeLoadDistribution == TypeOfLoadDistribution.None)
                        {
                            _analyses[cd.AnalysisKey].TypeLoadDistribution = TypeOfLoadDistribution.Modal;
                        }
                        cd.Distribution = CustomConverter.GetTypeLoadDistribution(_analyses[cd.AnalysisKey].TypeLoadDistribution);
                        cd.IsSeismic = true;
                        cd.IsDistributionComboEditable = true;
                        cd.VisibilitaDistribuzione = Visibility.Visible;
                        cd.IsDirectionEditable = true;
                        cd.VisibilityDirection = Visibility.Visible;
                    }
                    else
                    {
                        // Unchecking resets the distribution to None; the distribution visibility
                        // is left as it was.
                        _analyses[cd.AnalysisKey].TypeLoadDistribution = TypeOfLoadDistribution.None;
                        cd.Distribution = CustomConverter.GetTypeLoadDistribution(_analyses[cd.AnalysisKey].TypeLoadDistribution);
                        cd.IsSeismic = false;
                        cd.IsDistributionComboEditable = false;
                        cd.IsDirectionEditable = false;
                        cd.VisibilityDirection = Visibility.Collapsed;
                    }
                    // The analysis's seismic flag follows the row after either branch.
                    _analyses[cd.AnalysisKey].IsSeismic = cd.IsSeismic;
                    RefreshMainBinding(_gridMainElementSource.IndexOf(cd));
                }
            }
            catch (Exception ex)
            {
                //Write exceptions on the logger
                string exstr = "Error in WindowAnalysesDefinition>checkBoxInsideGrid_Click: ";
                Logger.Log(ex, exstr, DebugLevel.Errors);
            }
        }

        private void checkBoxIsExecuted_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem cd = ((CheckBox)sender).DataContext as MainGridAnalysisElementItem;
                if (cd != null)
                {
                    // The question is asked on every click, whatever the new check state.
                    if (MessageBoxWindow.Show("Are you sure to delete all results of the " +
                        cd.Name
                        + " analysis?", Software.NameHiStrA,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.OK) == MessageBoxResult.Yes)
                    {
                        // Only an unchecked box with a Yes answer clears results; checking the box
                        // and answering Yes changes nothing.
                        if (!((bool)(((CheckBox)sender).IsChecked)))
                        {
                            foreach (var analysisState in _analyses[cd.AnalysisKey].States.Values)
                            {
                                // Every state of the analysis is reset, so all of its stages count
                                // as neither executed nor pending.
                                analysisState.SetNotExecutedNotToBeExecuted();
                            }
                            cd.IsExecuted = false;
                        }
                    }
                    else
                    {
                        // Answering No restores the executed flag, undoing the click on the row.
                        cd.IsExecuted = true;
                    }
                    // Rebinding pushes the corrected IsExecuted back to the check box.
                    RefreshMainBinding(_gridMainElementSource.IndexOf(cd));
                }
            }
            catch (Exception ex)
            {
                //Write exceptions on the logger
                string exstr = "Error in WindowAnalysesDefinition>checkBoxIsExecuted_Click: ";
                Logger.Log(ex, exstr, DebugLevel.Errors);
            }
        }

        #endregion EventsOnGrid
    }
}
