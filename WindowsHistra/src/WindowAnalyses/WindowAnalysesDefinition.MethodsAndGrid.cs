/*
 * Handles the analysis-definition dialog's solver controls and its grid of analyses, writing edits
 * into the Analysis found in _analyses under the selected grid row's AnalysisKey. The selection
 * handlers for integrator, iterative method, line search and P-delta fold control states into
 * Analysis fields. UpdateComboBoxNumericalMethod works the other way, setting the controls from a
 * stored Method. The shared suspendEvents flag lets code change controls without the handlers that
 * test it writing back. Add, clone, delete and the filter toggles change _analyses and the grid
 * list _gridMainElementSource, then call RefreshMainBinding. Accepting runs UpdateModel to hand
 * the dictionaries back to _collections before the window closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Tipi = UtilityLibrary.Tipi;

using CommonIDEControls;
using CommonObjectManagement;
using ModelLibrary;
using IDEcontrols;
using ModelManagement;
using UtilityLibrary;
using Objects.Analyses;
using Objects.Template;
using CommonIDEControls.CustomStandard;
using Google.Cloud.Translation.V2;
using LanguageManager;
using System.Diagnostics.CodeAnalysis;
using AnalysisMethodEnum = UtilityLibrary.Tipi.AnalysisMethodEnum;
using IntegratorEnum = UtilityLibrary.Tipi.IntegratorEnum;
using PdeltaEffectEnum = UtilityLibrary.Tipi.PdeltaEffectEnum;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// Interaction logic for WindowAnalysesDefinition.xaml
    /// </summary>
    public partial class WindowAnalysesDefinition : Window
    {

        /// <summary>
        /// Sets the line-search checkbox, line-search combo and numerical-method combo to match
        /// an.Method, the reverse of comboBoxIterativeMethod_SelectionChanged. Line-search indexes
        /// follow the solver: 0 Newton-Raphson, 1 modified, 2 periodic modified, 3 BFGS. On the
        /// numerical-method combo, 0 is the linear family and 1 the non-linear one. A Method that
        /// no case names leaves all these controls as they were.
        /// </summary>
        private void UpdateComboBoxNumericalMethod(Analysis an)
        {
            // Plain Newton-Raphson has no line search, so the checkbox is cleared and the combo is
            // reset to its first item and locked.
            if (an.Method == AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson || an.Method == AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson)
            {
                CheckBoxLineSearch.IsChecked = false;
                comboBoxLineSearch.SelectedIndex = 0;
                comboBoxLineSearch.IsEnabled = false;
            }
            else
            {
                // Each line-search variant ticks the checkbox and picks its solver's index; the
                // linear and non-linear forms of one solver share an index, e.g. both BFGS
                // variants select item 3.
                switch (an.Method)
                {
                    case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 0;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 0;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 1;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 1;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 2;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 2;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.LinearElasticLoadControlBFGSWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 3;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                    case AnalysisMethodEnum.NonLinearElasticLoadControlBFGSWithLineSearch:
                        comboBoxLineSearch.SelectedIndex = 3;
                        CheckBoxLineSearch.IsChecked = true;
                        comboBoxLineSearch.IsEnabled = true;
                        break;
                }
            }

            // The numerical-method combo carries only the linear/non-linear choice, which
            // comboBoxIterativeMethod_SelectionChanged later recombines with the line-search item.
            switch (an.Method)
            {
                case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson:
                case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlBFGSWithLineSearch:
                    comboBoxNumericalMethod.SelectedIndex = 0;
                    break;
                case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson:
                case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlBFGSWithLineSearch:
                    comboBoxNumericalMethod.SelectedIndex = 1;
                    break;
            }
        }

        /// <summary>
        /// Stores the chosen integration item's tag on the selected row's analysis; unlike
        /// comboBoxIntegrationMethod_SelectionChanged it does not refresh the iterative-strategy
        /// controls afterwards.
        /// </summary>
        private void comboBoxIntegrationMethod_SelectionChanged_1(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // suspendEvents is raised while code itself sets the controls, so those programmatic
            // changes are not written back as user edits.
            if (suspendEvents) return;

            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();

            if (_analyses != null)
            {
                Analysis current_analysis = _analyses[_gridFootElementSelected.AnalysisKey];

                // The Tag must hold an IntegratorEnum; with no selection the as-cast gives null
                // and nothing changes.
                ComboBoxItem selectedItem = comboBoxIntegrationMethod.SelectedItem as ComboBoxItem;
                if (selectedItem != null)
                {
                    current_analysis.IntegrationMethod = (IntegratorEnum)selectedItem.Tag;
                }
            }
        }

        /// <summary>
        /// Writes the chosen integrator to the selected analysis, then refreshes the
        /// iterative-strategy controls for that row.
        /// </summary>
        private void comboBoxIntegrationMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;

            ComboBoxItem selectedComboBoxItem = comboBoxIntegrationMethod.SelectedItem as ComboBoxItem;
            if (selectedComboBoxItem != null)
            {
                IntegratorEnum integrator = (IntegratorEnum)selectedComboBoxItem.Tag;


                MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();

                if (_analyses != null)
                {
                    _analyses[_gridFootElementSelected.AnalysisKey].IntegrationMethod = integrator;
                    // Raising suspendEvents around UpdateIterativeStrategyHistra makes each
                    // handler here that tests the flag return at once if the refresh changes its
                    // control; lowering it afterwards lets later user edits through.
                    this.suspendEvents = true;
                    UpdateIterativeStrategyHistra(_gridFootElementSelected);
                    this.suspendEvents = false;
                }


            }
        }

        /// <summary>
        /// Builds one AnalysisMethodEnum from three controls and stores it as the selected
        /// analysis's Method. The three inputs are the line-search checkbox, the Tag of the solver
        /// item in comboBoxLineSearch, and the linear/non-linear index of comboBoxNumericalMethod.
        /// CheckBoxLineSearch_Checked also calls it with null arguments; neither argument is read.
        /// </summary>
        private void comboBoxIterativeMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;

            // Reads comboBoxLineSearch rather than the sender, so the result is the same whichever
            // control triggered the call.
            ComboBoxItem selectedComboBoxItem = comboBoxLineSearch.SelectedItem as ComboBoxItem;

            if (selectedComboBoxItem != null)
            {
                AnalysisMethodEnum method = (AnalysisMethodEnum)selectedComboBoxItem.Tag;



                // IsChecked is a nullable bool and .Value throws when it is null, so the checkbox
                // must stay in a checked or unchecked state.
                if (CheckBoxLineSearch.IsChecked.Value)
                {
                    method = (AnalysisMethodEnum)selectedComboBoxItem.Tag;

                    // Index 1 means non-linear. A linear tag is swapped for its non-linear twin,
                    // e.g. LinearElasticLoadControlBFGSWithLineSearch becomes
                    // NonLinearElasticLoadControlBFGSWithLineSearch. A tag that is already
                    // non-linear passes through unchanged.
                    if (comboBoxNumericalMethod.SelectedIndex == 1)
                    {
                        switch (method)
                        {

                            case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson:
                                method = AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson;
                                break;
                            case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch:
                                method = AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch;
                                break;
                            case AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                                method = AnalysisMethodEnum.NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch;
                                break;
                            case AnalysisMethodEnum.LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                                method = AnalysisMethodEnum.NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch;
                                break;
                            case AnalysisMethodEnum.LinearElasticLoadControlBFGSWithLineSearch:
                                method = AnalysisMethodEnum.NonLinearElasticLoadControlBFGSWithLineSearch;
                                break;
                        }
                    }
                    else
                    {
                        // Any other index, including 0 or -1 for no selection, maps non-linear
                        // tags back to their linear form, so a tag from either family ends in the
                        // linear one.
                        switch (method)
                        {

                            case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson:
                                method = AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson;
                                break;
                            case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch:
                                method = AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch;
                                break;
                            case AnalysisMethodEnum.NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                                method = AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch;
                                break;
                            case AnalysisMethodEnum.NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                                method = AnalysisMethodEnum.LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch;
                                break;
                            case AnalysisMethodEnum.NonLinearElasticLoadControlBFGSWithLineSearch:
                                method = AnalysisMethodEnum.LinearElasticLoadControlBFGSWithLineSearch;
                                break;
                        }
                    }

                }
                else
                {
                    // Without line search the solver item is ignored and the method falls back to
                    // plain Newton-Raphson of the chosen family.
                    if (comboBoxNumericalMethod.SelectedIndex == 0)
                        method = AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson;
                    else
                        method = AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson;

                }

                MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();

                if (_analyses != null)
                {
                    // The Method is stored first and the refresh runs after it, under the same
                    // suspendEvents guard as the integrator handler.
                    _analyses[_gridFootElementSelected.AnalysisKey].Method = method;
                    this.suspendEvents = true;
                    UpdateIterativeStrategyHistra(_gridFootElementSelected);
                    this.suspendEvents = false;
                }
            }
        }


        /// <summary>
        /// P-delta is stored by position: SelectedIndex is cast straight to PdeltaEffectEnum. The
        /// combo's items must therefore stay in the order of the enum's numeric values, with item 0
        /// being the value 0.
        /// </summary>
        private void comboBoxPdeltaEffect_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;

            System.Windows.Controls.ComboBox pdelta = sender as System.Windows.Controls.ComboBox;

            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();

            if (_analyses != null)
            {
                _analyses[_gridFootElementSelected.AnalysisKey].PdeltaEffect = (PdeltaEffectEnum)pdelta.SelectedIndex;
            }
        }


        /// <summary>
        /// Unlike the combo handlers this one tests neither suspendEvents nor _analyses, so it
        /// needs a selected row and a populated _analyses whenever the value changes.
        /// </summary>
        private void UnitsControlMaxNumberOfIterations_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {

            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            Analysis current_analysis = _analyses[_gridFootElementSelected.AnalysisKey];
            UnitsControl unit = sender as UnitsControl;
            // Convert.ToInt32 rounds a fractional value to the nearest integer, with halves going
            // to the even neighbour, rather than truncating: 2.5 gives 2 and 3.5 gives 4.
            current_analysis.MaxIterations = Convert.ToInt32(unit.Value);

        }
     

        /// <summary>
        /// The line-search combo and its parameter box are enabled together from the checkbox. The
        /// method is then re-derived, so unticking falls back to plain Newton-Raphson at once and
        /// ticking restores the selected solver.
        /// </summary>
        private void CheckBoxLineSearch_Checked(object sender, RoutedEventArgs e)
        {
            comboBoxLineSearch.IsEnabled = CheckBoxLineSearch.IsChecked.Value;
            GroupBoxLineSearchParameters.IsEnabled = CheckBoxLineSearch.IsChecked.Value;
            comboBoxIterativeMethod_SelectionChanged(null, null);
        }

        /// <summary>
        /// The tolerance goes straight onto the selected analysis as entered, with no conversion,
        /// range check or suspendEvents test.
        /// </summary>
        private void unitsControlLineSearchTol_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            Analysis current_analysis = _analyses[_gridFootElementSelected.AnalysisKey];
            UnitsControl unit = sender as UnitsControl;
            current_analysis.LineSearchTolerance = unit.Value;

        }

        /// <summary>
        /// Line-search iteration cap, converted with the same rounding as MaxIterations above.
        /// </summary>
        private void unitsControlLineSearchMaxIterations_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            Analysis current_analysis = _analyses[_gridFootElementSelected.AnalysisKey];
            UnitsControl unit = sender as UnitsControl;
            current_analysis.LineSearchMaxIterations = Convert.ToInt32(unit.Value);

        }

        /// <summary>
        /// Stored as entered; the maximum and minimum eta handlers do not compare the two values
        /// with each other.
        /// </summary>
        private void unitsControlLineSearchMaxEta_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            Analysis current_analysis = _analyses[_gridFootElementSelected.AnalysisKey];
            UnitsControl unit = sender as UnitsControl;
            current_analysis.LineSearchMaxEta = unit.Value;

        }

        private void unitsControlLineSearchMinEta_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            Analysis current_analysis = _analyses[_gridFootElementSelected.AnalysisKey];
            UnitsControl unit = sender as UnitsControl;
            current_analysis.LineSearchMinEta = unit.Value;

        }

        #region DataGrid
        /// <summary>
        /// Returns the DataGridCell object specified by the DataGrid's row and column indicies.
        /// This will force vurtualization.
        /// </summary>        
        /// <returns>Cell object for the specified Row and Column, if exists.  Otherwise null</returns>
        public DataGridCell GetCell(int row, int column)
        {
            // GetRow can still return null after its scroll attempt, and a null row makes this
            // method return null.
            DataGridRow rowContainer = GetRow(row);

            if (null != rowContainer)
            {

                // Cells sit under the row's DataGridCellsPresenter in the visual tree, found with
                // the depth-first GetVisualChild below.
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);

                // With column virtualisation the cell container may not exist yet. Scrolling that
                // column into view and asking again may produce it; otherwise the null is
                // returned.
                if (cell == null)
                {
                    //now try to bring into view and retreive the cell
                    DataGrid_comb.ScrollIntoView(rowContainer, DataGrid_comb.Columns[column]);
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                }
                return cell;

            }
            return null;
        }

        /// <summary>
        /// Returns the DataGridRow object specified by the index into the 
        /// DataGrid's underlying items source, regardless of whether the specified item itself 
        /// has a container generated for it after forcing virtualization as needed..
        /// </summary>        
        /// <returns>Row object for the specified Row, if exists.  Otherwise null</returns>
        public DataGridRow GetRow(int index)
        {
            // ContainerFromIndex gives null for a row whose container has been virtualised away.
            DataGridRow row = (DataGridRow)DataGrid_comb.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                // May be virtualized, bring into view and try again.
                DataGrid_comb.UpdateLayout();
                // Layout is brought up to date before scrolling. Items[index] throws for an index
                // outside the item list.
                DataGrid_comb.ScrollIntoView(DataGrid_comb.Items[index]);
                row = (DataGridRow)DataGrid_comb.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }




        /// <summary>
        /// Performs a depth-first search to find visual child of specified type
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // default(T) is null because T derives from Visual, so null comes back when no
            // descendant matches.
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                // A child's whole subtree is searched before its next sibling, and the first match
                // in that order wins; the parent itself is never tested.
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        #endregion
        /// <summary>
        /// Accept path: the flag is set and edits are copied into _collections before DialogResult
        /// is set, so the model is already updated when the window closes.
        /// </summary>
        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            _Accepted = true;
            UpdateModel();
            DialogResult = true;


            Dispose();

        }

        private void AbortButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cancel path skips UpdateModel, so _collections' Analyses, LoadFunctions and
            // LoadFunctionItems are not reassigned.
            DialogResult = false;
            Dispose();
        }

        /// <summary>
        /// Before handing the dictionaries back, checks each analysis with a key of zero or more
        /// against its load combination. It needs a state entry for every row of that combination's
        /// coefficient table, keyed 1 to the row count. Example: a combination with 3 rows and
        /// States holding keys 1 and 2 lacks key 3, so UpdateThisAnalysisState rebuilds the states.
        /// </summary>
        private void UpdateModel()
        {

            foreach (Analysis an in _analyses.Values)
            {
                if (an.Key >= 0)
                {
                    Objects.Loads.LoadCombination lc = _loadCombinationCollection[an.LoadCombinationKey];
                    bool aggiungi = false;
                    // The loop keeps going after the first missing key; aggiungi only ever turns
                    // true, so one miss is enough.
                    for (int i = 1; i <= lc.Coefficient.Rows.Count; i++)
                    {
                        if (!an.States.ContainsKey(i))
                            aggiungi = true;
                    }

                    if (aggiungi)
                        LoadTemplateManager.UpdateThisAnalysisState(an, _loadCombinationCollection);
                }
            }

            // The working dictionaries replace the ones in _collections by reference assignment.
            _collections.Analyses = _analyses;
            _collections.LoadFunctions = _loadFunctions;
            _collections.LoadFunctionItems = _loadFunctionItems;

        }

        /// <summary>
        /// Releases the ComboAnalisi held by IDEcontrols and closes the window; both the accept and
        /// the abort buttons end here.
        /// </summary>
        private void Dispose()
        {
            IDEcontrols.ComboAnalisi.Dispose();

            this.Close();
        }







        private void btAdd_Click(object sender, RoutedEventArgs e)
        {

            // The first stored analysis serves as the template for settings. On an empty
            // dictionary FirstOrDefault yields a default pair whose Value is null, so a new
            // Analysis is used instead.
            Analysis an = _analyses.FirstOrDefault().Value;
            if (an == null)
                an = new Analysis();

            // The template is cloned and init() is run on the clone before its key and name are
            // set.
            an = ObjectCopier.Clone(an);
            an.init();
            // For keys 0, 1 and 4 the new key is 5; the first analysis gets key 1.
            an.Key = _analyses.Count == 0 ? 1 : _analyses.Keys.Max() + 1;
            an.Name = "NewAnalysis";
            an.Description = an.Name;

            // CopyLoadFunction may change _loadFunctions and _loadFunctionItems through its ref
            // arguments; the key it returns replaces the template's load-function key.
            an.LoadFunctionKey = LoadTemplateManager.CopyLoadFunction(ref this._loadFunctions, ref this._loadFunctionItems, an.LoadFunctionKey);
            LoadTemplateManager.UpdateThisAnalysisState(an, _loadCombinationCollection);

            // Phases and dynamic loads taken from the template are dropped. AddDefaultPhase relies
            // on the new Key set above, because it stamps that key as the phase's ParentKey.
            an.AdapticPhases.Clear();
            AddDefaultPhase(an);
            an.DynamicLoads.Clear();

            // The dictionary entry and the grid row are added together, and RefreshMainBinding
            // receives the new row's index.
            _analyses.Add(an.Key, an);

            MainGridAnalysisElementItem el = GetNewMainGridAnalysisElementItem(an);
            el.isItemEditable = true;
            _gridMainElementSource.Add(el);
            RefreshMainBinding(_gridMainElementSource.IndexOf(el));
        }

        /// <summary>
        /// Keeps the master point valid: a key that is not among the model's points is replaced by
        /// the first point key.
        /// </summary>
        private void SetMasterPoint(Analysis an)
        {
            if (!_collections.ModelPoints.Collection.ContainsKey(an.MasterPoint))
                an.MasterPoint = _collections.ModelPoints.GetFirstKey();
        }

        private void AddDefaultPhase(Analysis an)
        {
            AdapticPhaseItem phase = new AdapticPhaseItem();
            phase.ParentKey = an.Key;
            SetMasterPoint(an);
            // The master point, -1 (none, as a NONE phase shows it) while the model has no model point.
            phase.ModelPointKey = an.MasterPoint;
            phase.ModelPointName = "-";

            // Phase keys run one past the highest existing key, e.g. keys 0 and 2 give 3. An empty
            // phase set, as btAdd_Click leaves it, starts at 0.
            if (an.AdapticPhases.Count > 0)
                phase.Key = an.AdapticPhases.Keys.Max() + 1;
            else
                phase.Key = 0;
            an.AdapticPhases.Add(phase.Key, phase);
        }

        /// <summary>
        /// Adds one dynamic load driven by the first template whose purpose is ScaledFunction, with
        /// scale factor 1 and load condition key -1. The pre-increment gives it the key one past
        /// GetLastDynamicLoadKey. Without such a template nothing is added and a warning is shown.
        /// </summary>
        private void AddDefaultDynamicLoad(Analysis an)
        {
            IEnumerable<TemplateBase> templs_acc = _collections.Templates.Values.Where(x => x.PurposeType == TemplateType.ScaledFunction);
            // Count() walks the whole filtered sequence, though only whether it is non-empty
            // matters here.
            if (templs_acc.Count() > 0)
            {
                TemplateBase _template = templs_acc.First();
                int key = GetLastDynamicLoadKey();

                DynamicLoad dyload = new DynamicLoad()
                {
                    Key = ++key,
                    ParentKey = an.Key,
                    LoadConditionKey = -1,
                    LoadConditionName = "Load Function",
                    LoadFunctionKey = _template.Key,
                    LoadFunctionName = _template.Name,
                    ScaleFactor = 1f
                };
                an.DynamicLoads.Add(dyload.Key, dyload);
            }
            else
            {
                EventLoggerAndDebug.MessageBoxWindow.Show("No loadFunctions are defined.", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);
            }
        }

        private void AddDefaultStageItem(Analysis an)
        {
            // The pre-increment makes the new key one past what GetLastStageItem returns, e.g. 7
            // gives 8; ParentKey ties the item to the analysis.
            int key = GetLastStageItem();
            Objects.Loads.StageItem stageItem = new Objects.Loads.StageItem()
            {
                Key = ++key,
                ParentKey = an.Key
            };
            an.StageItems.Add(stageItem.Key, stageItem);
        }

        /// <summary>
        /// Duplicates the selected analysis under a new key and adds it to both the dictionary and
        /// the grid; without a selection only a message is shown.
        /// </summary>
        private void btClone_Click(object sender, RoutedEventArgs e)
        {

            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            if (_gridFootElementSelected != null)
            {

                // The row's Key is used here while other handlers use AnalysisKey;
                // GetNewMainGridAnalysisElementItem sets both to the analysis key.
                Analysis analysis = ObjectCopier.Clone(_analyses[_gridFootElementSelected.Key]);

                analysis.Key = _analyses.Keys.Max() + 1;
                // The suffix carries the new key: cloning "Push" when the highest key is 4 gives
                // key 5 and the name "Push_Copy5".
                analysis.Name += "_Copy" + analysis.Key.ToString();
                analysis.Description = analysis.Name;

                analysis.LoadFunctionKey = LoadTemplateManager.CopyLoadFunction(ref this._loadFunctions, ref this._loadFunctionItems, analysis.LoadFunctionKey);
                LoadTemplateManager.UpdateThisAnalysisState(analysis, _loadCombinationCollection);

                // Child items cloned with the analysis still carry the source key, so each one is
                // re-parented to the new key.
                foreach (DynamicLoad dl in analysis.DynamicLoads.Values)
                    dl.ParentKey = analysis.Key;
                foreach (AdapticPhaseItem ph in analysis.AdapticPhases.Values)
                    ph.ParentKey = analysis.Key;
                foreach (Objects.Loads.StageItem st in analysis.StageItems.Values)
                    st.ParentKey = analysis.Key;

                _analyses.Add(analysis.Key, analysis);

                _gridFootElementSelected = GetNewMainGridAnalysisElementItem(analysis);
                _gridFootElementSelected.isItemEditable = true;
                _gridMainElementSource.Add(_gridFootElementSelected);
                RefreshMainBinding(_gridMainElementSource.IndexOf(_gridFootElementSelected));

            }
            else
            {
                EventLoggerAndDebug.MessageBoxWindow.Show("Select analysis before to request copying", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, 0, 0);
            }



        }
        
        
        private void button_delete_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem _gridFootElementSelected = dataGridMainSelectedItem();
            if (_gridFootElementSelected != null)
            {
                // An analysis named by others as their InitialAnalysisKey is their restart source,
                // and any such dependent blocks the deletion.
                int count = _analyses.Values.Where(x => x.InitialAnalysisKey == _gridFootElementSelected.AnalysisKey).Count();

                if (count == 0)
                {
                    // The default button is No, so deleting takes an explicit Yes.
                    if (EventLoggerAndDebug.MessageBoxWindow.Show("Do you want to delete this analysis (" + _gridFootElementSelected.Name + ")?",
                    Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, 0, 0) == MessageBoxResult.Yes)
                    {
                        _analyses.Remove(_gridFootElementSelected.AnalysisKey);
                        _gridMainElementSource.Remove(_gridFootElementSelected);
                        // The binding is refreshed at row 0 because the deleted row's position no
                        // longer exists.
                        RefreshMainBinding(0);
                    }

                }
                else
                {

                    EventLoggerAndDebug.MessageBoxWindow.Show("Unable to delete this analysis because there are other analyses which restart from this one",
                   Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);

                }

            }
            else
            {
                EventLoggerAndDebug.MessageBoxWindow.Show("Select an analysis before to request deleting", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);
            }
        }
        
        
        /// <summary>
        /// Each toggle replaces the grid list with a new one filtered from _analyses and rebinds at
        /// row 0. Rows are rebuilt from the dictionary, so analyses added or cloned earlier
        /// reappear only if they match the filter.
        /// </summary>
        private void ToggleButtonSeismic_Checked(object sender, RoutedEventArgs e)
        {
            _gridMainElementSource = null;
            _gridMainElementSource = new List<MainGridAnalysisElementItem>();


            foreach (Analysis analysis in _analyses.Values)
            {
                if (analysis.IsSeismic == true)
                {
                    MainGridAnalysisElementItem item = GetNewMainGridAnalysisElementItem(analysis);
                    _gridMainElementSource.Add(item);
                }
            }

            RefreshMainBinding(0);
        }
        
        
        private void ToggleButtonX_Checked(object sender, RoutedEventArgs e)
        {
            _gridMainElementSource = null;
            _gridMainElementSource = new List<MainGridAnalysisElementItem>();


            foreach (Analysis analysis in _analyses.Values)
            {
                // Contains keeps the filter loose: a direction string holding both X and Y appears
                // under both the X and Y toggles.
                if (analysis.IsSeismic == true && ComboDirezione.GetDirectionString(analysis).Contains("X"))
                {
                    MainGridAnalysisElementItem item = GetNewMainGridAnalysisElementItem(analysis);
                    _gridMainElementSource.Add(item);
                }
            }

            RefreshMainBinding(0);
        }

        private void ToggleButtonY_Checked(object sender, RoutedEventArgs e)
        {
            _gridMainElementSource = null;
            _gridMainElementSource = new List<MainGridAnalysisElementItem>();


            foreach (Analysis analysis in _analyses.Values)
            {
                if (analysis.IsSeismic == true && ComboDirezione.GetDirectionString(analysis).Contains("Y"))
                {
                    MainGridAnalysisElementItem item = GetNewMainGridAnalysisElementItem(analysis);
                    _gridMainElementSource.Add(item);
                }
            }

            RefreshMainBinding(0);
        }

        private void ToggleButtonNonSeismic_Checked(object sender, RoutedEventArgs e)
        {
            _gridMainElementSource = null;
            _gridMainElementSource = new List<MainGridAnalysisElementItem>();


            foreach (Analysis analysis in _analyses.Values)
            {
                if (analysis.IsSeismic == false)
                {
                    MainGridAnalysisElementItem item = GetNewMainGridAnalysisElementItem(analysis);
                    _gridMainElementSource.Add(item);
                }
            }

            RefreshMainBinding(0);
        }

        /// <summary>
        /// Builds the grid row shown for one analysis and repairs the analysis along the way. A
        /// LoadCombinationKey missing from _loadCombinationCollection is replaced by the first
        /// combination's key. First throws on an empty collection, so at least one combination must
        /// exist.
        /// </summary>
        private MainGridAnalysisElementItem GetNewMainGridAnalysisElementItem(Analysis an)
        {

            #region check load combination of analysis


            Objects.Loads.LoadCombination LC = null;

            if (!_loadCombinationCollection.ContainsKey(an.LoadCombinationKey))
            {
                int keyLoadCombination = _loadCombinationCollection.First().Key;
                an.LoadCombinationKey = keyLoadCombination;
            }
            LC = _loadCombinationCollection[an.LoadCombinationKey];

            #endregion



            MainGridAnalysisElementItem newitem = new MainGridAnalysisElementItem();
            newitem.Key = an.Key;
            newitem.AnalysisKey = an.Key;
            newitem.Name = an.Name;
            newitem.TypeAnalysis = (UtilityLibrary.Tipi.TypeAnalysisEnum)an.AnalysisType;
            newitem.IsSeismic = an.IsSeismic;
            // An analysis counts as executed when at least one state is in progress, stopped or
            // completed; states with any other value do not count.
            newitem.IsExecuted = (an.States.Where(x => x.Value.State == Tipi.AnalysisStateEnum.ExecuteInProgress
                                                    || x.Value.State == Tipi.AnalysisStateEnum.ExecuteStopped
                                                    || x.Value.State == Tipi.AnalysisStateEnum.ExecuteCompleted).Count()) > 0;
            newitem.IsRestartExecutedNotCompleted = an.IsRestartExecutedNotCompleted;
            // The restart option can be toggled only for static and gravitational analyses.
            newitem.IsRestartExecutedNotCompletedEnabled = an.AnalysisTypeEnum == Tipi.TypeAnalysisEnum.Static ||
                                                           an.AnalysisTypeEnum == Tipi.TypeAnalysisEnum.Gravitational;
            newitem.InitialAnalysisKey = an.InitialAnalysisKey;
            // A restart source key that is not in _analyses shows the text "Zero".
            newitem.InitialAnalysis = _analyses.ContainsKey(an.InitialAnalysisKey) ? _analyses[an.InitialAnalysisKey].Name : "Zero";
            newitem.Direction = ComboDirezione.GetDirectionString(an);
            newitem.DirectionAngle = an.DirectionAzimut;
            newitem.Distribution = CustomConverter.GetTypeLoadDistribution(an.TypeLoadDistribution);
            newitem.Description = an.Description;


            newitem.LoadCombinationName = LC.Name;
            newitem.LoadCombinationLimitState = LC.LimitState;
            newitem.LoadCombinationKey = LC.Key;
            newitem.VisibilityDirection = Visibility.Visible;
            newitem.isItemEditable = true;
            newitem.IsDirectionEditable = true;
            // Only seismic analyses can change their load distribution.
            newitem.IsDistributionComboEditable = an.IsSeismic;

            // IRUnload rows show no load combination, direction or distribution, and both pickers
            // are locked, overriding the values set above.
            if (an.AnalysisTypeEnum == Tipi.TypeAnalysisEnum.IRUnload)
            {
                newitem.IsDirectionEditable = false;
                newitem.IsDistributionComboEditable = false;
                newitem.LoadCombinationName = "";
                newitem.Direction = "";
                newitem.Distribution = "";
            }

            return newitem;
        }

        /// <summary>
        /// Empty handler: e.Handled stays false, so wheel scrolling proceeds as usual.
        /// </summary>
        private void DataGrid_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {

        }
    }
}
