/*
 * Event handlers and refresh routines for a window that edits a list of analyses shown in a main
 * grid. Each handler takes the selected grid row from dataGridMainSelectedItem and uses its
 * AnalysisKey to find the matching Analysis in _analyses. It writes the new value to both the row
 * and that Analysis, then refreshes the row binding or re-renders the property tab. InitTabControl
 * chooses which property tabs are visible from Software.Solver and the row's analysis type, then
 * fills them through the Update methods. The shared suspendEvents flag makes value-change handlers
 * return at once while code sets control values, so a refresh is not written back into the model
 * or re-entered.
 */
using CommonIDEControls.CustomStandard;
using CommonObjectManagement;
using EventLoggerAndDebug;
using IDEcontrols;
using ModelLibrary;
using Objects.Analyses;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowAnalyses
{
    public partial class WindowAnalysesDefinition
    {

        /// <summary>
        /// Runs when the analysis type is changed in the grid. The row is read without a null
        /// check, so with no selection the first assignment throws, and the catch block logs it
        /// instead of letting it escape the event.
        /// </summary>
        private void comboBoxTypeAnalysisInsideGrid_ComboAnalisiSelectionChange(object sender, ComboTypeAnalisys.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                g.TypeAnalysis = e.NuovoValore.TypeAnalysis;

                // Only NonLinearStatic keeps a load combination. Every other type blanks the name
                // and marks the row not editable, but keeps LoadCombinationKey, so switching back
                // restores the earlier combination.
                if (g.TypeAnalysis != TypeAnalysisEnum.NonLinearStatic)
                {
                    g.LoadCombinationName = "";
                    g.isItemEditable = false;
                }
                else
                {
                    // The name is looked up again from the key the row still holds, which puts
                    // back the combination shown before the type was changed away.
                    g.LoadCombinationName = _loadCombinationCollection[g.LoadCombinationKey].Name;
                    g.isItemEditable = true;
                }
                // The model stores the analysis type as an int, so the enum value is cast rather
                // than copied.
                _analyses[g.AnalysisKey].AnalysisType = (int)g.TypeAnalysis;
                // RefreshMainBinding takes a row position, so the item's index in the grid source
                // is looked up on every change.
                RefreshMainBinding(_gridMainElementSource.IndexOf(g));
            }
            catch (Exception ex)
            {
                string m = "Error in WindowAnalysesDefinition>comboBoxTypeAnalysisInsideGrid_ComboAnalisiSelectionChange: ";
                Logger.Log(ex, m, DebugLevel.Error);
            }
        }

        /// <summary>
        /// The row keeps both the key and the display string of the chosen initial analysis. Only
        /// the key is written to the Analysis, so the model refers to the initial analysis by key
        /// alone.
        /// </summary>
        private void comboBoxInitialInsideGrid_SelectionChange(object sender, ComboAnalisi.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                g.InitialAnalysisKey = e.NuovoValore.AnalisysKey;
                g.InitialAnalysis = e.NuovoValore.StringaAnalisi;
                _analyses[g.AnalysisKey].InitialAnalysisKey = g.InitialAnalysisKey;
                RefreshMainBinding(_gridMainElementSource.IndexOf(g));
            }
            catch (Exception ex)
            {
                string m = "Error in WindowAnalysesDefinition>comboBoxInitialInsideGrid_SelectionChange: ";
                Logger.Log(ex, m, DebugLevel.Error);
            }
        }

        /// <summary>
        /// Updates the direction angle. Unlike the type and distribution handlers, it skips the
        /// work when there is no selected row. The angle goes to the model as DirectionAzimut and
        /// to the row as DirectionAngle.
        /// </summary>
        private void unitsControlDirection_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (g != null)
                {
                    _analyses[g.AnalysisKey].DirectionAzimut = e.NewValue;
                    g.DirectionAngle = e.NewValue;
                    RefreshMainBinding(_gridMainElementSource.IndexOf(g));
                }
            }
            catch (Exception ex)
            {
                string m = "Error in WindowAnalysesDefinition>comboBoxDirectionInsideGrid_SelectionChange: ";
                Logger.Log(ex, m, DebugLevel.Error);
            }
        }

        /// <summary>
        /// The row gets only the display text of the direction. The model receives the three vector
        /// components one by one as DirX, DirY and DirZ.
        /// </summary>
        private void comboBoxDirectionInsideGrid_SelectionChange(object sender, ComboDirezione.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (g != null)
                {
                    g.Direction = e.NuovoValore.StringDirection;
                    _analyses[g.AnalysisKey].DirX = e.NuovoValore.Direction.X;
                    _analyses[g.AnalysisKey].DirY = e.NuovoValore.Direction.Y;
                    _analyses[g.AnalysisKey].DirZ = e.NuovoValore.Direction.Z;
                    RefreshMainBinding(_gridMainElementSource.IndexOf(g));
                }
            }
            catch (Exception ex)
            {
                string m = "Error in WindowAnalysesDefinition>comboBoxDirectionInsideGrid_SelectionChange: ";
                Logger.Log(ex, m, DebugLevel.Error);
            }
        }
        /// <summary>
        /// Fills a freshly created distribution combo with exactly one option: Seismic if the
        /// selected row is seismic, otherwise Load. The user can therefore pick only the option
        /// that matches the row.
        /// </summary>
        private void comboBoxDistribuzioneInsideGrid_ComboDistributionInit(object sender, EventArgs e)
        {
            if (sender is ComboDistribution combo)
            {
                if (dataGridMainSelectedItem().IsSeismic)
                {
                    combo.Distributions.Add(TypeOfLoadDistribution.Seismic);
                }
                else
                {
                    combo.Distributions.Add(TypeOfLoadDistribution.Load);
                }
            }
        }

        /// <summary>
        /// The chosen item's Id is cast straight to TypeOfLoadDistribution, so the combo's Ids must
        /// match the enum values or the model gets the wrong distribution.
        /// </summary>
        private void comboBoxDistribuzioneInsideGrid_SelectionChange(object sender, ComboDistribution.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                g.Distribution = e.NuovoValore.StringaDistribuzione;
                _analyses[g.AnalysisKey].TypeLoadDistribution = (TypeOfLoadDistribution)e.NuovoValore.Id;

                RefreshMainBinding(_gridMainElementSource.IndexOf(g));
            }
            catch (Exception ex)
            {
                string m = "Error in WindowAnalysesDefinition>comboBoxDistribuzioneInsideGrid_SelectionChange";
                Logger.Log(ex, m, DebugLevel.Error);
            }
        }
        /// <summary>
        /// Choosing a load combination fills in the row's name, key and limit state, and unlocks
        /// the distribution column: it is made visible and editable.
        /// </summary>
        private void comboBoxLoadCombinations_SelectionChange(object sender, ComboLoadCombinations.ComboBoxSelectionChangeEventArgs e)
        {
            try
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                g.LoadCombinationName = e.NuovoValore.StringaLC;
                g.LoadCombinationKey = e.NuovoValore.ChiaveLoadComb;
                g.LoadCombinationLimitState = e.NuovoValore.LimitState;
                g.VisibilitaDistribuzione = Visibility.Visible;
                g.IsDistributionComboEditable = true;

                // update del load state da LC..
                Analysis a = _analyses[g.AnalysisKey];
                // The key must be written to the Analysis before UpdateThisAnalysisState runs,
                // because that call derives the analysis state from the combination the analysis
                // points to.
                a.LoadCombinationKey = g.LoadCombinationKey;
                LoadTemplateManager.UpdateThisAnalysisState(a, _loadCombinationCollection);

                // The row is refreshed first and the loads-applied tab second, so both show the
                // combination just chosen.
                RefreshMainBinding(_gridMainElementSource.IndexOf(g));
                UpdateLoadsApplied(g);
            }
            catch (Exception ex)
            {
                string m = "Error in WindowAnalysesDefinition>comboBoxLoadCombinations_SelectionChange: ";
                Logger.Log(ex, m, DebugLevel.Error);
            }
        }

        /// <summary>
        /// Rebuilds the property tab strip for the selected row. Events are suspended so that
        /// selecting tabs and filling controls here does not fire the handlers that write into the
        /// model.
        /// </summary>
        private void InitTabControl()
        {
            suspendEvents = true;
            // The current tab is captured before every tab is hidden. Later, its Visibility shows
            // whether it belongs to the new set of tabs, and only if it does not is a default tab
            // selected.
            TabItem tabItem = TabControlProperty.SelectedItem as TabItem;
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                // Underscores in the analysis name are shown as spaces in the label.
                LabelSelectedAnalysis.Content = g.Name.Replace('_', ' ');

                // All tabs are hidden first, so each case below only has to list the tabs it
                // shows. An analysis type that no case handles ends with every tab hidden.
                TabItemControlParametersModalAnalysis.Visibility = Visibility.Hidden;

                TabItemControlParametersStaticAnalysis.Visibility = Visibility.Hidden;
                TabItemControlParametersDynamicAnalysis.Visibility = Visibility.Hidden;
                TabItemIterativeStrategyHistra.Visibility = Visibility.Hidden;
                TabItemModelPoints.Visibility = Visibility.Hidden;
                TabItemLoadsApplied.Visibility = Visibility.Hidden;
                TabItemControlDamping.Visibility = Visibility.Hidden;
                TabItemLoadFunction.Visibility = Visibility.Hidden;
                TabItemPushModal.Visibility = Visibility.Hidden;

                TabItemAdapticPartitionModeling.Visibility = Visibility.Hidden;
                TabItemAdapticPhases.Visibility = Visibility.Hidden;
                TabItemAdapticControlDynamicLoads.Visibility = Visibility.Hidden;
                TabItemAdapticIterativeStrategy.Visibility = Visibility.Hidden;
                TabItemAdapticConvergenceCriteria.Visibility = Visibility.Hidden;
                TabItemAdapticEquilibriumStage.Visibility = Visibility.Hidden;
                TabItemAdapticOutput.Visibility = Visibility.Hidden;
                TabItemAdapticControlParametersDynamicAnalysis.Visibility = Visibility.Hidden;

                TabItemStageDefinitions.Visibility = Visibility.Hidden;

                // The solver decides which family of tabs is used: Histra tabs or Adaptic tabs. A
                // solver not listed here leaves every tab hidden.
                switch (Software.Solver)
                {
                    case SolverEnum.Histra:
                        switch (g.TypeAnalysis)
                        {
                            case TypeAnalysisEnum.NonLinearStatic:
                            case TypeAnalysisEnum.CombinationOf:
                                TabItemControlParametersStaticAnalysis.Visibility = Visibility.Visible;
                                TabItemIterativeStrategyHistra.Visibility = Visibility.Visible;
                                TabItemAdapticConvergenceCriteria.Visibility = Visibility.Visible;
                                TabItemModelPoints.Visibility = Visibility.Visible;



                                UpdateControlsParameterStaticAnalysis(g);
                                UpdateIterativeStrategyHistra(g);
                                UpdateConvergenceCriteria(g);
                                UpdateModelPoints(g.AnalysisKey);

                                TabItemLoadFunction.Visibility = Visibility.Visible;
                                UpdateLoadFunctions(g);

                                // A Push distribution swaps the loads-applied tab for the push
                                // modal tab. ComboBoxTypeLoadDistribution_SelectionChanged calls
                                // this method again so that the swap follows the user's choice.
                                if (_analyses[g.AnalysisKey].TypeLoadDistribution == TypeOfLoadDistribution.Push)
                                {
                                    TabItemPushModal.Visibility = Visibility.Visible;
                                    UpdatePushModal(g);
                                }
                                else
                                {
                                    TabItemLoadsApplied.Visibility = Visibility.Visible;
                                    UpdateLoadsApplied(g);
                                }

                                // Prima volta, si imposta il tab
                                if (tabItem == null || tabItem.Visibility != Visibility.Visible)

                                    TabControlProperty.SelectedItem = TabItemControlParametersStaticAnalysis;
                                break;

                            // For Histra, a modal analysis shows only the modal parameters tab.
                            case TypeAnalysisEnum.Modal:

                                TabItemControlParametersModalAnalysis.Visibility = Visibility.Visible;

                                UpdateControlsParameterModalAnalysis(g);

                                // Se è la prima volta si mette il cursore sul tab selezionato
                                if (tabItem == null || tabItem.Visibility != Visibility.Visible)
                                    TabControlProperty.SelectedItem = TabItemControlParametersModalAnalysis;
                                break;

                            // Transient and seismic analyses share one tab set, which adds
                            // damping, dynamic loads and stage definitions to the iterative and
                            // convergence tabs.
                            case TypeAnalysisEnum.Transient:
                            case TypeAnalysisEnum.Seismic:
                                TabItemControlParametersDynamicAnalysis.Visibility = Visibility.Visible;
                                TabItemControlDamping.Visibility = Visibility.Visible;
                                TabItemModelPoints.Visibility = Visibility.Visible;
                                TabItemIterativeStrategyHistra.Visibility = Visibility.Visible;
                                TabItemAdapticConvergenceCriteria.Visibility = Visibility.Visible;
                                TabItemAdapticControlDynamicLoads.Visibility = Visibility.Visible;

                                UpdateIterativeStrategyHistra(g);
                                UpdateConvergenceCriteria(g);
                                UpdateControlsParameterDynamicAnalysis(g);
                                UpdateDynamicLoads(g);
                                UpdateDamping(g);
                                TabItemModelPoints.Visibility = Visibility.Visible;
                                UpdateModelPoints(g.AnalysisKey);

                                TabItemStageDefinitions.Visibility = Visibility.Visible;
                                UpdateStage(g);

                                // Se è la prima volta si mette il cursore sul tab selezionato
                                if (tabItem == null || tabItem.Visibility != Visibility.Visible)
                                    TabControlProperty.SelectedItem = TabItemControlParametersDynamicAnalysis;
                                break;

                            default:
                                break;
                        }
                        break;

                    // For Adaptic, every case shows the partition modeling tab, and the shared
                    // Update calls after the switch fill the Adaptic tabs whatever the analysis
                    // type is.
                    case SolverEnum.Adaptic:
                        switch (g.TypeAnalysis)
                        {
                            // For Adaptic static analyses the default tab is Phases, not a
                            // parameters tab as in the Histra branch.
                            case TypeAnalysisEnum.NonLinearStatic:
                            case TypeAnalysisEnum.CombinationOf:

                                TabItemAdapticPartitionModeling.Visibility = Visibility.Visible;
                                TabItemModelPoints.Visibility = Visibility.Visible;
                                TabItemAdapticIterativeStrategy.Visibility = Visibility.Visible;
                                TabItemAdapticConvergenceCriteria.Visibility = Visibility.Visible;
                                TabItemAdapticOutput.Visibility = Visibility.Visible;
                                TabItemLoadsApplied.Visibility = Visibility.Visible;
                                TabItemAdapticPhases.Visibility = Visibility.Visible;

                                UpdateLoadsApplied(g);

                                // Se è la prima volta si mette il cursore sul tab selezionato
                                if (tabItem == null || tabItem.Visibility != Visibility.Visible)
                                    TabControlProperty.SelectedItem = TabItemAdapticPhases;
                                break;

                            case TypeAnalysisEnum.Modal:

                                TabItemAdapticPartitionModeling.Visibility = Visibility.Visible;
                                TabItemControlParametersModalAnalysis.Visibility = Visibility.Visible;

                                UpdateControlsParameterModalAnalysis(g);
                                // Se è la prima volta si mette il cursore sul tab selezionato
                                if (tabItem == null || tabItem.Visibility != Visibility.Visible)
                                    TabControlProperty.SelectedItem = TabItemControlParametersModalAnalysis;

                                break;

                            case TypeAnalysisEnum.Transient:
                            case TypeAnalysisEnum.Seismic:
                                TabItemAdapticPartitionModeling.Visibility = Visibility.Visible;
                                TabItemAdapticIterativeStrategy.Visibility = Visibility.Visible;
                                TabItemAdapticConvergenceCriteria.Visibility = Visibility.Visible;
                                TabItemAdapticOutput.Visibility = Visibility.Visible;
                                TabItemAdapticControlDynamicLoads.Visibility = Visibility.Visible;
                                TabItemAdapticEquilibriumStage.Visibility = Visibility.Visible;
                                TabItemAdapticControlParametersDynamicAnalysis.Visibility = Visibility.Visible;

                                UpdateEquilibriumStage(g);
                                UpdateControlsParameterDynamicAnalysis(g);
                                UpdateDynamicLoads(g);
                                UpdateAdapticControlsParameterDynamicAnalysis(g);
                                // The model points tab is made visible here but, unlike the Histra
                                // branch, UpdateModelPoints is not called, so it keeps whatever it
                                // last showed.
                                TabItemModelPoints.Visibility = Visibility.Visible;


                                // Se è la prima volta si mette il cursore sul tab selezionato
                                if (tabItem == null || tabItem.Visibility != Visibility.Visible)
                                    TabControlProperty.SelectedItem = TabItemAdapticControlParametersDynamicAnalysis;

                                break;

                            default:
                                break;
                        }

                        // These calls run after the switch for every Adaptic analysis type,
                        // including types the switch does not handle.
                        UpdateAdapticGeneral(g);
                        UpdateAdapticPhase(g);
                        UpdateAdapticIterativeStrategy(g);
                        UpdateConvergenceCriteria(g);

                        UpdateAdapticOutput(g);
                        break;
                    default:
                        break;
                }
                // The flag is cleared on both paths; the second assignment covers the case with no
                // selected row. suspendEvents is a plain bool, not a counter, so a caller that set
                // it before calling this method finds it already false on return.
                suspendEvents = false;
            }
            suspendEvents = false;
        }

        /// <summary>
        /// Records the tab the user selects. While suspendEvents is set the change comes from
        /// InitTabControl, and it is ignored so that the recorded index stays the one the user
        /// picked.
        /// </summary>
        private void TabControlProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            _selectedTabIndex = TabControlProperty.SelectedIndex;
        }

        /// <summary>
        /// Copies the static-analysis settings of the row's Analysis into the tab's controls and
        /// sets whether each control is enabled or read-only from _isLocked(g). Each direction and
        /// value handler below calls this again under suspendEvents so that enable states follow
        /// the change.
        /// </summary>
        private void UpdateControlsParameterStaticAnalysis(MainGridAnalysisElementItem g)
        {
            Analysis an = _analyses[g.AnalysisKey];
            an.SetDefaultIntegrationMethod(0);

            // il computo del carico successivo è lockato
            ComboBoxTypeLoadDistribution.IsEnabled = !_isLocked(g);

            // Index 1 means Push and index 0 anything else. The selection handler maps index 1
            // back to Push and every other index to Seismic. For example, a stored Load
            // distribution is shown at index 0 and becomes Seismic if the user re-selects it.
            if (an.TypeLoadDistribution == TypeOfLoadDistribution.Push)
                ComboBoxTypeLoadDistribution.SelectedIndex = 1;
            else
                ComboBoxTypeLoadDistribution.SelectedIndex = 0;


            RadioButtonForceControl.IsEnabled = !_isLocked(g);
            RadioButtonDisplControl.IsEnabled = !_isLocked(g);

            // The ratio value control is enabled by the checkbox state and made read-only by the
            // lock. These are two separate switches: a locked analysis with the check on still
            // shows the value, but it cannot be edited.
            CheckBoxLoadReductionRatioToStop.IsChecked = an.LoadReductionRatioToStop;
            CheckBoxLoadReductionRatioToStop.IsEnabled = !_isLocked(g);
            UnitsControlLoadReductionRatioToStopValue.Value = an.LoadReductionRatioToStopValue;
            UnitsControlLoadReductionRatioToStopValue.IsEnabled = an.LoadReductionRatioToStop;
            UnitsControlLoadReductionRatioToStopValue.IsReadOnly = _isLocked(g);

            UnitsControlStepSave.Value = an.StepSave;
            // StepSave becomes read-only once the analysis has been executed, a test of
            // g.IsExecuted rather than of _isLocked(g).
            UnitsControlStepSave.IsReadOnly = g.IsExecuted;

            CheckBoxRestartIfNotCompleted.IsChecked = an.IsRestartExecutedNotCompleted;
            CheckBoxRestartIfNotCompleted.IsEnabled = !_isLocked(g);

            // Without an imposed force, both control radio buttons and both value fields are
            // disabled, which overrides the enabling done just above. Their displayed values are
            // not refreshed in that case.
            if (an.ForceImposed)
            {
                RadioButtonForceControl.IsChecked = an.ForceControl;
                UnitsControlLoadRatio.Value = Convert.ToSingle(an.Mult);
                UnitsControlLoadRatio.IsEnabled = an.ForceControl;
                UnitsControlLoadRatio.IsReadOnly = _isLocked(g);

                RadioButtonDisplControl.IsChecked = !an.ForceControl;
                UnitsControlTargetDisplacement.Value = Convert.ToSingle(an.TargetDisplacement);
                UnitsControlTargetDisplacement.IsEnabled = !an.ForceControl;
                UnitsControlTargetDisplacement.IsReadOnly = _isLocked(g);
            }
            else
            {
                RadioButtonForceControl.IsEnabled = false;
                RadioButtonDisplControl.IsEnabled = false;

                UnitsControlLoadRatio.IsEnabled = false;
                UnitsControlTargetDisplacement.IsEnabled = false;
            }

            // ControlPoints and Master Point

            int iComboElement;
            // The value -1 means no combo item matches an.MasterPoint. In that case the selection
            // is not changed after the list is rebuilt.
            int selectedIndex = -1;


            iComboElement = 0;
            cmBox_MasterPoint.Items.Clear();

            // The first entry is always MaxDisplacement, tagged -10, and it is selected when
            // MasterPoint equals -10. Real points carry their ModelPoint as Tag.
            ComboBoxItem cmbm = new ComboBoxItem { Content = "MaxDisplacement", Tag = -10 };
            cmBox_MasterPoint.Items.Add(cmbm);
            if (-10 == an.MasterPoint)
                selectedIndex = iComboElement;
            iComboElement++;

            // The points are walked from the last key to the first, so they appear in reverse key
            // order. Only points found in _collections and flagged true are added. For example,
            // with keys 3, 7 and 9 all active, the list is MaxDisplacement, 9, 7, 3, and a
            // MasterPoint of 7 gives selectedIndex 2.
            for (int i = an.ActiveModelPoints.Count - 1; i >= 0; i--)
            {
                int key = an.ActiveModelPoints.Keys[i];
                ModelPoint mp = _collections.ModelPoints.Get(key);
                if (mp != null)
                {
                    if (an.ActiveModelPoints[key])
                    {
                        cmbm = new ComboBoxItem { Content = mp.ToString(), Tag = mp };
                        cmBox_MasterPoint.Items.Add(cmbm);
                        if (mp.Key == an.MasterPoint)
                            selectedIndex = iComboElement;
                        iComboElement++;
                    }
                }
            }

            // A count of 1 means only the MaxDisplacement entry was added, that is, no active
            // model point was found.
            if (iComboElement == 1)
                Logger.Log("Warning in WindowAnalysesDefinition>UpdateControlsParameterStaticAnalysis: Unable to find ControPoints. MasterPoint has Id=" + an.MasterPoint, DebugLevel.Warning);

            // The selection is applied only when selectedIndex lies inside the rebuilt list, so
            // the -1 sentinel never reaches SelectedIndex.
            if (iComboElement != 0)
                if (0 <= selectedIndex && selectedIndex < cmBox_MasterPoint.Items.Count)
                    cmBox_MasterPoint.SelectedIndex = selectedIndex;

            // La lista e l'elemento scelto non sono mai editabili
            cmBox_MasterPoint.IsReadOnly = true;
            cmBox_MasterPoint.IsEditable = false;

            // Si assegna il master point solo se nuovo
            cmBox_MasterPoint.IsEnabled = !_isLocked(g);

            // Display Direction
            isSeismicCheckBox.IsChecked = an.IsSeismic;
            isSeismicCheckBox.IsEnabled = !_isLocked(g);


            // Cartesian and polar values are displayed whatever the direction mode is. The mode
            // below only decides which of them can be edited.
            UnitsControlCartX.Value = Convert.ToSingle(an.DirX);
            UnitsControlCartY.Value = Convert.ToSingle(an.DirY);
            UnitsControlCartZ.Value = Convert.ToSingle(an.DirZ);

            UnitsControlCartAzimut.Value = Convert.ToSingle(an.DirectionAzimut);
            UnitsControlCartZenit.Value = Convert.ToSingle(an.DirectionZenit);

            // The simple-direction combo position is derived from the Analysis itself, which is
            // passed to its own method.
            ComboBoxDirectionSimple.SelectedIndex = an.GetDirectionComboBoxItem(an);

            // Each direction mode enables only its own inputs: the simple combo, the X/Y/Z fields,
            // or the azimuth and zenith fields. A mode not listed leaves the enabled states as
            // they were before.
            switch (an.Typedirection)
            {
                case TypeDirectionAnalisys.Simple:
                    RadioButtonDirectionSimple.IsChecked = true;

                    ComboBoxDirectionSimple.IsEnabled = true;

                    UnitsControlCartX.IsEnabled = false;
                    UnitsControlCartY.IsEnabled = false;
                    UnitsControlCartZ.IsEnabled = false;

                    UnitsControlCartAzimut.IsEnabled = false;
                    UnitsControlCartZenit.IsEnabled = false;
                    break;

                case TypeDirectionAnalisys.Cart:
                    RadioButtonDirectionCart.IsChecked = true;

                    ComboBoxDirectionSimple.IsEnabled = false;

                    UnitsControlCartX.IsEnabled = true;
                    UnitsControlCartY.IsEnabled = true;
                    UnitsControlCartZ.IsEnabled = true;

                    UnitsControlCartAzimut.IsEnabled = false;
                    UnitsControlCartZenit.IsEnabled = false;
                    break;

                case TypeDirectionAnalisys.Polar:
                    RadioButtonDirectionPolar.IsChecked = true;

                    ComboBoxDirectionSimple.IsEnabled = false;

                    UnitsControlCartX.IsEnabled = false;
                    UnitsControlCartY.IsEnabled = false;
                    UnitsControlCartZ.IsEnabled = false;

                    UnitsControlCartAzimut.IsEnabled = true;
                    UnitsControlCartZenit.IsEnabled = true;
                    break;

                default:
                    break;
            }

            // The &= joins the lock to the mode's choice. A locked analysis disables every
            // direction input, while an unlocked one keeps what the switch enabled. For example,
            // Cart mode, unlocked, leaves X/Y/Z enabled and azimuth disabled.
            ComboBoxDirectionSimple.IsEnabled &= !_isLocked(g);

            UnitsControlCartX.IsEnabled &= !_isLocked(g);
            UnitsControlCartY.IsEnabled &= !_isLocked(g);
            UnitsControlCartZ.IsEnabled &= !_isLocked(g);

            UnitsControlCartAzimut.IsEnabled &= !_isLocked(g);
            UnitsControlCartZenit.IsEnabled &= !_isLocked(g);

            // The mode radio buttons depend only on the lock, so an unlocked analysis can always
            // switch mode.
            RadioButtonDirectionSimple.IsEnabled = !_isLocked(g);
            RadioButtonDirectionCart.IsEnabled = !_isLocked(g);
            RadioButtonDirectionPolar.IsEnabled = !_isLocked(g);
        }

        /// <summary>
        /// Index 1 stores Push and any other index stores Seismic. The tabs are then rebuilt
        /// because Push replaces the loads-applied tab with the push modal tab.
        /// </summary>
        private void ComboBoxTypeLoadDistribution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                if (ComboBoxTypeLoadDistribution.SelectedIndex == 1)
                    an.TypeLoadDistribution = TypeOfLoadDistribution.Push;
                else
                    an.TypeLoadDistribution = TypeOfLoadDistribution.Seismic;

                suspendEvents = true;
                // InitTabControl clears suspendEvents itself before returning, so the assignment
                // after it only repeats that.
                InitTabControl();
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Copies the restart checkbox into the Analysis. There is no re-render, since no other
        /// control depends on this flag.
        /// </summary>
        private void CheckBoxRestartIfNotCompleted_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];
                an.IsRestartExecutedNotCompleted = CheckBoxRestartIfNotCompleted.IsChecked.Value;
            }
        }

        /// <summary>
        /// Switching to simple mode also passes the combo's current position to the Analysis
        /// through SetDirectionComboBoxSimple before the controls are refreshed.
        /// </summary>
        private void RadioButtonDirectionSimple_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }

            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];
                an.Typedirection = TypeDirectionAnalisys.Simple;
                an.SetDirectionComboBoxSimple(ComboBoxDirectionSimple.SelectedIndex);

                suspendEvents = true;
                // The tab is re-rendered under suspension so the mode switch updates enable states
                // without firing the value-change handlers of the controls it refills.
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Cartesian mode only changes Typedirection. The stored DirX, DirY and DirZ are kept as
        /// they are and shown again by the refresh.
        /// </summary>
        private void RadioButtonDirectionCart_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];
                an.Typedirection = TypeDirectionAnalisys.Cart;

                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        private void RadioButtonDirectionPolar_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];
                an.Typedirection = TypeDirectionAnalisys.Polar;
                // SetDirection runs after the mode is set to Polar and before the refresh, so the
                // refresh reads the Analysis after that call.
                an.SetDirection();

                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Only the dependent value field is enabled or disabled here. The whole tab is not
        /// re-rendered because nothing else follows this checkbox.
        /// </summary>
        private void CheckBoxLoadReductionRatioToStop_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.LoadReductionRatioToStop = CheckBoxLoadReductionRatioToStop.IsChecked.Value;
                UnitsControlLoadReductionRatioToStopValue.IsEnabled = an.LoadReductionRatioToStop;
            }
        }

        /// <summary>
        /// Stores the new ratio directly. No refresh is needed because no other control is derived
        /// from it.
        /// </summary>
        private void UnitsControlLoadReductionRatioToStopValue_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.LoadReductionRatioToStopValue = UnitsControlLoadReductionRatioToStopValue.Value;
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds a fractional value to the nearest integer, with halves going to
        /// the even one: 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        private void UnitsControlStepSave_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.StepSave = Convert.ToInt32(e.NewValue);
            }
        }

        /// <summary>
        /// The azimuth is stored as a single and the tab is re-rendered, so the other direction
        /// fields show the Analysis as it is after the change.
        /// </summary>
        private void UnitsControlCartAzimut_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.DirectionAzimut = Convert.ToSingle(UnitsControlCartAzimut.Value);
                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Same flow as the azimuth handler, for the zenith angle.
        /// </summary>
        private void UnitsControlCartZenit_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.DirectionZenit = Convert.ToSingle(UnitsControlCartZenit.Value);

                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        /// <summary>
        /// The value passes through a single before being stored as a double, which limits it to
        /// float precision. For example, 0.1 is stored as about 0.10000000149.
        /// </summary>
        private void UnitsControlCartX_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.DirX = (double)Convert.ToSingle(UnitsControlCartX.Value);

                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Same conversion and refresh as the X component, for DirY.
        /// </summary>
        private void UnitsControlCartY_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.DirY = (double)Convert.ToSingle(UnitsControlCartY.Value);

                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }

        /// <summary>
        /// Same conversion and refresh as the X component, for DirZ.
        /// </summary>
        private void UnitsControlCartZ_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g != null)
            {
                Analysis an = _analyses[g.AnalysisKey];

                an.DirZ = (double)Convert.ToSingle(UnitsControlCartZ.Value);
                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(g);
                suspendEvents = false;
            }
        }
    }
}
