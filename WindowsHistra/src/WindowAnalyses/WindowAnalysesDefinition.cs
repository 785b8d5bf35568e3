/*
 * Code-behind for a WPF window where the user edits the parameters of analyses, continuing a
 * partial class. Each handler takes the row selected in the main grid through
 * dataGridMainSelectedItem, finds its Analysis in _analyses by AnalysisKey, and writes the
 * control's new value into it. The Update* methods go the other way: they copy analysis values
 * into the controls and set read-only or enabled state from _isLocked. A shared suspendEvents flag
 * is raised while controls are filled from code, so handlers that test it don't write those values
 * back into the analysis. The code covers static parameters, two dynamic parameter panels, a
 * dynamic-loads grid and a stage grid.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using IDEcontrols;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ValueChangedEventArgs = CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// Interaction logic for WindowAnalysesDefinition.xaml
    /// </summary>
    public partial class WindowAnalysesDefinition
    {
        #region Static Analysis
        #region Static Analysis Parameters DataGrid
        /// <summary>
        /// Skipped while controls are being filled from code. Convert.ToBoolean turns an
        /// indeterminate (null) IsChecked into false.
        /// </summary>
        private void isSeismicCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            if (item != null) _analyses[item.AnalysisKey].IsSeismic = Convert.ToBoolean(isSeismicCheckBox.IsChecked);
        }

        private void ComboBoxDirectionSimple_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            // SelectedItem is null while the combo's items are cleared or rebuilt, so no direction
            // is written then.
            if (((ComboBox) sender).SelectedItem == null) return;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                _analyses[item.AnalysisKey].SetDirectionComboBoxSimple(ComboBoxDirectionSimple.SelectedIndex);
                // Raising suspendEvents around the refresh stops the control updates it makes from
                // re-entering this handler and the other parameter handlers.
                suspendEvents = true;
                UpdateControlsParameterStaticAnalysis(item);
                suspendEvents = false;
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>ComboBoxSimple_SelectionChanged: {nameof(MainGridAnalysisElementItem)} is null");
        }

        /// <summary>
        /// Same flow as the static direction combo, but the refresh is for the dynamic panel. Both
        /// combos store through SetDirectionComboBoxSimple.
        /// </summary>
        private void ComboBoxDirectionDynamicSimple_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            if (((ComboBox) sender).SelectedItem == null) return;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                _analyses[item.AnalysisKey].SetDirectionComboBoxSimple(ComboBoxDirectionDynamicSimple.SelectedIndex);
                suspendEvents = true;
                UpdateControlsParameterDynamicAnalysis(item);
                suspendEvents = false;
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>ComboBoxSimple_SelectionChanged: {nameof(MainGridAnalysisElementItem)} is null");
        }

        /// <summary>
        /// A locked analysis closes the drop-down as soon as it opens, so the direction can't be
        /// changed. This handler doesn't test suspendEvents.
        /// </summary>
        private void ComboBoxDirectionSimple_DropDownOpened(object sender, EventArgs e)
        {
            var cmb = sender as ComboBox;
            if (_isLocked(dataGridMainSelectedItem())) cmb.IsDropDownOpen = false;
        }

        /// <summary>
        /// This handler has no suspendEvents test, so it also runs when the list is rebuilt from
        /// code. A selected item whose Tag isn't a ModelPoint stores -10 instead of a point key.
        /// </summary>
        private void cmBox_MasterPoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmBox_MasterPoint.SelectedItem == null) return;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                var mp = ((ComboBoxItem) cmBox_MasterPoint.SelectedItem).Tag as ModelPoint;
                if (mp != null) _analyses[item.AnalysisKey].MasterPoint = mp.Key;
                else _analyses[item.AnalysisKey].MasterPoint = -10;
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>cmBox_MasterPoint_SelectionChanged: {nameof(MainGridAnalysisElementItem)} is null");
        }

        private void cmBox_MasterPoint_DropDownOpened(object sender, EventArgs e)
        {
            if (_isLocked(dataGridMainSelectedItem())) cmBox_MasterPoint.IsDropDownOpen = false;
        }

        /// <summary>
        /// Switches the analysis to force control and the Force integrator, then rebuilds the tabs
        /// through InitTabControl with events suspended. The flag is also cleared on the path where
        /// nothing is selected.
        /// </summary>
        private void RadioButtonForceControl_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;
            suspendEvents = true;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                var an = _analyses[item.AnalysisKey];
                {
                    an.ForceControl = true;
                    an.IntegrationMethod = IntegratorEnum.Force;
                    suspendEvents = true;
                    // InitTabControl runs while suspendEvents is true, so the controls it fills
                    // don't write back into the analysis.
                    InitTabControl();
                    suspendEvents = false;
                }
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>RadioButtonForceControl_Checked: {nameof(MainGridAnalysisElementItem)} is null");
            // The inner block has already cleared the flag on the normal path. This line also
            // clears it when no row is selected.
            suspendEvents = false;
        }

        /// <summary>
        /// Mirror of the force-control handler: it sets displacement control and the Displacement
        /// integrator, then rebuilds the tabs with events suspended.
        /// </summary>
        private void radioButtonDisplControl_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;
            suspendEvents = true;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                var an = _analyses[item.AnalysisKey];
                {
                    an.ForceControl = false;
                    an.IntegrationMethod = IntegratorEnum.Displacement;
                    suspendEvents = true;
                    InitTabControl();
                    suspendEvents = false;
                }
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>radioButtonDisplControl_Checked: {nameof(MainGridAnalysisElementItem)} is null");
            suspendEvents = false;
        }

        /// <summary>
        /// Copies the target displacement into the analysis. There is no suspendEvents test, so
        /// values set from code are written back too.
        /// </summary>
        private void UnitsControlTargetDisplacement_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].TargetDisplacement =
                Convert.ToDouble(UnitsControlTargetDisplacement.Value);
        }

        /// <summary>
        /// The load-ratio control is stored in the analysis's Mult field.
        /// </summary>
        private void UnitsControlLoadRatio_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].Mult =
                Convert.ToDouble(UnitsControlLoadRatio.Value);
        }
        #endregion
        #region AdapticMethod

        #region Methods
        /// <summary>
        /// Fills the alternative dynamic panel from the analysis. With the HHT scheme it first
        /// derives gamma and beta from alfa, so those two controls show computed values.
        /// </summary>
        private void UpdateAdapticControlsParameterDynamicAnalysis(MainGridAnalysisElementItem g)
        {
            var an = _analyses[g.AnalysisKey];
            UnitsControlAdapticDynamicAlfa.Value = _analyses[g.AnalysisKey].DynamicAlfa; 
            // Update parameters
             
            if (an.AdapticIntegrationScheme == AdapticIntegrationSchemeEnum.HHT)
            {
                // gamma = (1 − 2α)/2 and beta = (1 − α)²/4. For example, α = 0.1 gives gamma = 0.4
                // and beta = 0.81/4 = 0.2025. For α = −0.1 they are 0.6 and 0.3025.
                _analyses[g.AnalysisKey].DynamicGamma = (1.0f - 2.0f * _analyses[g.AnalysisKey].DynamicAlfa) / 2.0f;

                _analyses[g.AnalysisKey].DynamicBeta = (1.0f - _analyses[g.AnalysisKey].DynamicAlfa) *
                                                       (1.0f - _analyses[g.AnalysisKey].DynamicAlfa) / 4.0f;
            }

            UnitsControlAdapticDynamicGamma.Value = _analyses[g.AnalysisKey].DynamicGamma;

            UnitsControlAdapticDynamicBeta.Value = _analyses[g.AnalysisKey].DynamicBeta;

            UnitsControlAdapticMassDampingParameter.Value = _analyses[g.AnalysisKey].AdapticMassDampingParameter;

            UnitsControlAdapticStiffnessDampingParameter.Value =
                _analyses[g.AnalysisKey].AdapticStiffDampingParameter;

            // The enum value is used directly as the combo index, so the combo items must stay in
            // enum order. The selection handler below maps index 0 to Newmark and 1 to HHT. If the
            // index changes, that handler runs and calls this method again. By then the index
            // already matches, so the second pass doesn't fire again.
            comboBoxAdapticIntegrationScheme.SelectedIndex = (int) an.AdapticIntegrationScheme;

            //Master point index
            var masterPointIndex = -1;
            var masterPointCounter = 0;
            cmBoxAdapticMasterPoint.Items.Clear();
            // The points are walked from the last index to the first, so they appear in the combo
            // in reverse of the collection's order. Keys that don't resolve to a model point and
            // points marked inactive are skipped.
            for (var i = an.ActiveModelPoints.Count - 1; i >= 0; i--)
            {
                var pointKey = an.ActiveModelPoints.Keys[i];
                var mp = _collections.ModelPoints.Get(pointKey);
                if (mp == null) continue;
                if (!an.ActiveModelPoints.Values[i]) continue;
                var cmItem = new ComboBoxItem {Content = mp.ToString(), Tag = mp};
                cmBoxAdapticMasterPoint.Items.Add(cmItem);
                // masterPointIndex counts only the items actually added, so it is the position in
                // the combo, not i. For example, with three points where the middle one is
                // inactive and the master is at i = 0, the combo holds two items and the index is
                // 1.
                if (mp.Key == an.MasterPoint) masterPointIndex = masterPointCounter;
                masterPointCounter++;
            }

            if (masterPointCounter == 0)
                Logger.Log(
                    $@"Warning in WindowAnalysesDefinition>UpdateControlsParameterStaticAnalysis: Unable to find ControPoints. MasterPoint has Id={an.MasterPoint}");
            // After Items.Clear the selection is empty. If the master point wasn't found, the
            // combo stays without a selection instead of pointing at a wrong item.
            if (masterPointCounter != 0 && 0 <= masterPointIndex &&
                masterPointIndex < cmBoxAdapticMasterPoint.Items.Count)
                cmBoxAdapticMasterPoint.SelectedIndex = masterPointIndex;
            cmBoxAdapticMasterPoint.IsReadOnly = true;
            cmBoxAdapticMasterPoint.IsEditable = false;
            // The combo can't be typed into, and it is only usable while the analysis is unlocked.
            cmBoxAdapticMasterPoint.IsEnabled = !_isLocked(g);
        }
        #endregion
        #region Events
        /// <summary>
        /// Stores alfa and then refreshes the panel. Under HHT this recomputes gamma and beta from
        /// the new alfa and shows them.
        /// </summary>
        private void UnitsControlAdapticDynamicAlfa_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicAlfa = ((UnitsControl) sender).Value;
            UpdateAdapticControlsParameterDynamicAnalysis(item);
        }

        /// <summary>
        /// Gamma and beta are stored as typed with no refresh. Under HHT the next refresh
        /// overwrites them with values derived from alfa.
        /// </summary>
        private void UnitsControlAdapticDynamicGamma_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicGamma =
                ((UnitsControl) sender).Value;
        }

        private void UnitsControlAdapticDynamicBeta_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicBeta =
                ((UnitsControl) sender).Value;
        }

        private void UnitsControlAdapticDynamicTheta_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicTheta =
                ((UnitsControl) sender).Value;
        }

        private void UnitsControlAdapticAnaysisStepSize_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].AnalysisStepSize =
                ((UnitsControl) sender).Value;
        }

        private void UnitsControlAdapticMassDampingParameter_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].AdapticMassDampingParameter =
                ((UnitsControl) sender).Value;
        }

        private void UnitsControlAdapticStiffnessDampingParameter_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].AdapticStiffDampingParameter =
                ((UnitsControl) sender).Value;
        }

        /// <summary>
        /// This handler has no suspendEvents test, so it also runs when the refresh sets
        /// SelectedIndex. An index other than 0 or 1 leaves both the integration method and the
        /// scheme unchanged.
        /// </summary>
        private void comboBoxAdapticIntegrationScheme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            if (comboBoxAdapticIntegrationScheme.SelectedItem is ComboBoxItem)
            {
                var item = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[item.AnalysisKey];
                    switch (comboBoxAdapticIntegrationScheme.SelectedIndex)
                    {
                        case 0:
                            an.IntegrationMethod = IntegratorEnum.Newmark;
                            an.AdapticIntegrationScheme = AdapticIntegrationSchemeEnum.Newmark;
                            break;
                        case 1:
                            an.IntegrationMethod = IntegratorEnum.HHT;
                            an.AdapticIntegrationScheme = AdapticIntegrationSchemeEnum.HHT;
                            break;
                    }

                    // With Newmark, beta and gamma are edited directly and alfa is disabled. With
                    // HHT, only alfa is editable because the refresh derives gamma and beta from
                    // it.
                    if (comboBoxAdapticIntegrationScheme.SelectedIndex == 0)
                    {//Newmark
                        UnitsControlAdapticDynamicAlfa.IsEnabled = false;
                        UnitsControlAdapticDynamicBeta.IsEnabled = true;
                        UnitsControlAdapticDynamicGamma.IsEnabled = true;
                    }
                    else if (comboBoxAdapticIntegrationScheme.SelectedIndex == 1)
                    {//HHT
                        UnitsControlAdapticDynamicAlfa.IsEnabled = true;
                        UnitsControlAdapticDynamicBeta.IsEnabled = false;
                        UnitsControlAdapticDynamicGamma.IsEnabled = false;
                    }

                    UpdateAdapticControlsParameterDynamicAnalysis(item);
                }
            }
        }
 

        /// <summary>
        /// Unlike the static master-point handler, a Tag that isn't a ModelPoint is only logged,
        /// and the stored master point is kept.
        /// </summary>
        private void cmBoxAdapticMasterPoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmBoxAdapticMasterPoint.SelectedItem == null) return;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                var mp = ((ComboBoxItem) cmBoxAdapticMasterPoint.SelectedItem).Tag as ModelPoint;
                if (mp != null) _analyses[item.AnalysisKey].MasterPoint = mp.Key;
                else
                    Logger.Log(
                        @"Error in WindowAnalysesDefinition>cmBox_MasterPoint_SelectionChanged: ModelPointDBClass is null");
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>cmBox_MasterPoint_SelectionChanged: {nameof(MainGridAnalysisElementItem)} is null");
        }
        #endregion
        #endregion

        #region NonlinearDynamicAnalysis
        #region Methods
        /// <summary>
        /// Fills the nonlinear dynamic panel. SetDefaultIntegrationMethod(1) is called before any
        /// value is read, so the controls show the analysis as it stands after that call.
        /// </summary>
        private void UpdateControlsParameterDynamicAnalysis(MainGridAnalysisElementItem g)
        {
            var an = _analyses[g.AnalysisKey];
            an.SetDefaultIntegrationMethod(1);
            UnitsControlDynamicAlfa.Value = _analyses[g.AnalysisKey].DynamicAlfa; //Update Parameters
            UnitsControlDynamicTheta.Value = _analyses[g.AnalysisKey].DynamicTheta;
            UnitsControlDynamicGamma.Value = _analyses[g.AnalysisKey].DynamicGamma;
            UnitsControlDynamicBeta.Value = _analyses[g.AnalysisKey].DynamicBeta;
            UnitsControlAnaysisStepSize.Value = _analyses[g.AnalysisKey].AnalysisStepSize;
            UnitsControlStepSave2.Value = an.StepSave;

            // For each method, only the parameter that method uses is editable: gamma and beta for
            // Newmark, alfa for HHT, theta for Wilson. Even that one is read-only while the
            // analysis is locked. The step size is gated only by the lock. Any other method leaves
            // the read-only flags as they were.
            switch (an.IntegrationMethod)
            {
                case IntegratorEnum.Newmark:
                    UnitsControlDynamicAlfa.IsReadOnly = true;
                    UnitsControlDynamicGamma.IsReadOnly = _isLocked(g);
                    UnitsControlDynamicBeta.IsReadOnly = _isLocked(g);
                    UnitsControlDynamicTheta.IsReadOnly = true;
                    break;
                case IntegratorEnum.HHT:
                    UnitsControlDynamicAlfa.IsReadOnly = _isLocked(g);
                    UnitsControlDynamicGamma.IsReadOnly = true;
                    UnitsControlDynamicBeta.IsReadOnly = true;
                    UnitsControlDynamicTheta.IsReadOnly = true;
                    break;
                case IntegratorEnum.Wilson:
                    UnitsControlDynamicAlfa.IsReadOnly = true;
                    UnitsControlDynamicGamma.IsReadOnly = true;
                    UnitsControlDynamicBeta.IsReadOnly = true;
                    UnitsControlDynamicTheta.IsReadOnly = _isLocked(g);
                    break;
            }

            UnitsControlAnaysisStepSize.IsReadOnly = _isLocked(g);

            // This index mapping must match the one in
            // comboBoxNumericalProcedure_SelectionChanged: 0 is Newmark, 1 is HHT and 2 is Wilson.
            switch (an.IntegrationMethod)
            {
                case IntegratorEnum.Newmark:
                    comboBoxNumericalProcedure.SelectedIndex = 0;
                    break;
                case IntegratorEnum.HHT:
                    comboBoxNumericalProcedure.SelectedIndex = 1;
                    break;
                case IntegratorEnum.Wilson:
                    comboBoxNumericalProcedure.SelectedIndex = 2;
                    break;
            }

            // When Ordering.OneOfUs() returns false, the procedure can't be changed at all,
            // whatever the lock state.
            if (!Ordering.OneOfUs())
            {
                comboBoxNumericalProcedure.IsEnabled = false;
            }
            else
            {
                comboBoxNumericalProcedure.IsEnabled = !_isLocked(g);
            }
            
            UpdateComboBoxMassSourceDynamic(g, an);
            UpdateComboBoxMasterPointDynamic(g, an);
            ComboBoxDirectionDynamicSimple.SelectedIndex = an.GetDirectionComboBoxItem(an);
        }

        /// <summary>
        /// Builds the master-point list for the nonlinear dynamic panel in the same way as the
        /// alternative dynamic panel. Only resolvable active points are added, in reverse order,
        /// and the selection is made only if the master point was added.
        /// </summary>
        private void UpdateComboBoxMasterPointDynamic(MainGridAnalysisElementItem g, Analysis an)
        {
            //Master point index
            var masterPointIndex = -1;
            var masterPointCounter = 0;
            cmBox_MasterPoint_NLDA.Items.Clear();
            for (var i = an.ActiveModelPoints.Count - 1; i >= 0; i--)
            {
                var pointKey = an.ActiveModelPoints.Keys[i];
                var mp = _collections.ModelPoints.Get(pointKey);
                if (mp == null) continue;
                if (!an.ActiveModelPoints.Values[i]) continue;
                var cmItem = new ComboBoxItem {Content = mp.ToString(), Tag = mp};
                cmBox_MasterPoint_NLDA.Items.Add(cmItem);
                if (mp.Key == an.MasterPoint) masterPointIndex = masterPointCounter;
                masterPointCounter++;
            }

            if (masterPointCounter == 0)
                Logger.Log(
                    $@"Warning in WindowAnalysesDefinition>UpdateControlsParameterStaticAnalysis: Unable to find ControPoints. MasterPoint has Id={an.MasterPoint}");
            if (masterPointCounter != 0 && 0 <= masterPointIndex &&
                masterPointIndex < cmBox_MasterPoint_NLDA.Items.Count)
                cmBox_MasterPoint_NLDA.SelectedIndex = masterPointIndex;
            cmBox_MasterPoint_NLDA.IsReadOnly = true;
            cmBox_MasterPoint_NLDA.IsEditable = false;
            cmBox_MasterPoint_NLDA.IsEnabled = !_isLocked(g);
        }

        /// <summary>
        /// Lists every load combination as a possible mass source, with the combination itself kept
        /// in each item's Tag. The item whose Key equals the analysis's LoadCombinationKey becomes
        /// selected.
        /// </summary>
        private void UpdateComboBoxMassSourceDynamic(MainGridAnalysisElementItem g, Analysis an)
        {
            ComboBoxMassSourceDynamic.Items.Clear();
            foreach (var c1 in _collections.LoadCombinations.Values)
            {
                ComboBoxItem combo = new ComboBoxItem();
                combo.Content = c1.Name;
                combo.Tag = c1;
                ComboBoxMassSourceDynamic.Items.Add(combo);
                if (an.LoadCombinationKey == c1.Key) ComboBoxMassSourceDynamic.SelectedItem = combo;
            }

            // Re-reads the selected item's position. If no combination matched, SelectedItem is
            // null, IndexOf gives −1 and the combo is left with no selection.
            ComboBoxMassSourceDynamic.SelectedIndex =
                ComboBoxMassSourceDynamic.Items.IndexOf(ComboBoxMassSourceDynamic.SelectedItem);
            ComboBoxMassSourceDynamic.IsEnabled = !_isLocked(g);
        }
        #endregion

        #region Events
        /// <summary>
        /// Changing alfa runs SetDynamicParameters and then a full refresh, so values that depend
        /// on alfa are recomputed and shown. The gamma and beta handlers store their value without
        /// this step.
        /// </summary>
        private void UnitsControlDynamicAlfa_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicAlfa = ((UnitsControl) sender).Value;
            _analyses[item.AnalysisKey].SetDynamicParameters();
            UpdateControlsParameterDynamicAnalysis(item);
        }

        private void UnitsControlDynamicGamma_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicGamma =
                ((UnitsControl) sender).Value;
        }

        private void UnitsControlDynamicBeta_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicBeta =
                ((UnitsControl) sender).Value;
        }

        /// <summary>
        /// Theta follows the same path as alfa: store it, recompute with SetDynamicParameters, then
        /// refresh the panel.
        /// </summary>
        private void UnitsControlDynamicTheta_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].DynamicTheta =
                ((UnitsControl) sender).Value;
            _analyses[item.AnalysisKey].SetDynamicParameters();
            UpdateControlsParameterDynamicAnalysis(item);
        }

        private void UnitsControlAnaysisStepSize_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var item = dataGridMainSelectedItem();
            _analyses[item.AnalysisKey].AnalysisStepSize =
                ((UnitsControl) sender).Value;
        }

        /// <summary>
        /// Index 0, 1 or 2 picks Newmark, HHT or Wilson. The parameters are then recomputed and the
        /// panel is refreshed, which also updates which fields are read-only.
        /// </summary>
        private void comboBoxNumericalProcedure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            if (comboBoxNumericalProcedure.SelectedItem is ComboBoxItem)
            {
                var item = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[item.AnalysisKey];
                    switch (comboBoxNumericalProcedure.SelectedIndex)
                    {
                        case 0:
                            an.IntegrationMethod = IntegratorEnum.Newmark;
                            break;
                        case 1:
                            an.IntegrationMethod = IntegratorEnum.HHT;
                            break;
                        case 2:
                            an.IntegrationMethod = IntegratorEnum.Wilson;
                            break;
                    }

                    an.SetDynamicParameters();
                    UpdateControlsParameterDynamicAnalysis(item);
                }
            }
        }


        /// <summary>
        /// Stores the key of the chosen point as the analysis's master point. A Tag that isn't a
        /// ModelPoint is logged and nothing is changed.
        /// </summary>
        private void cmBox_MasterPoint_NLDA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmBox_MasterPoint_NLDA.SelectedItem == null) return;
            var item = dataGridMainSelectedItem();
            if (item != null)
            {
                var mp = ((ComboBoxItem) cmBox_MasterPoint_NLDA.SelectedItem).Tag as ModelPoint;
                if (mp != null) _analyses[item.AnalysisKey].MasterPoint = mp.Key;
                else Logger.Log(
                    @"Error in WindowAnalysesDefinition>cmBox_MasterPoint_SelectionChanged: ModelPointDBClass is null");
            }
            else Logger.Log(
                $@"Error in WindowAnalysesDefinition>cmBox_MasterPoint_SelectionChanged: {nameof(MainGridAnalysisElementItem)} is null");
        }
        #endregion

        #region Dynamic Loads
        #region Methods
        /// <summary>
        /// An analysis whose DynamicLoads collection is empty gets one default load before the grid
        /// is shown. The grid therefore always has at least one row after this method runs.
        /// </summary>
        private void UpdateDynamicLoads(MainGridAnalysisElementItem g)
        {
            var an = _analyses[g.AnalysisKey];
            if (an.DynamicLoads.Count == 0) AddDefaultDynamicLoad(an);

            RefreshDataGridDynamicLoads();

            SetInitialAccelerationsCheck.IsChecked = an.setInitialAccelerations;
        }
        #endregion

        #region Events
        private void SetInitialAccelerationsCheck_Click(object sender, RoutedEventArgs e)
        {
            var item = dataGridMainSelectedItem();
            // Reads IsChecked.Value directly, so it takes the check box's current state as a plain
            // bool.
            _analyses[item.AnalysisKey].setInitialAccelerations = SetInitialAccelerationsCheck.IsChecked.Value;
        }

        #endregion


        #region dataGridDynamicLoads
        #region UI
        private void RefreshDataGridDynamicLoads()
        {
            var item = dataGridMainSelectedItem();
            var an = _analyses[item.AnalysisKey];

            // ToList hands the grid a new list each time. Edits to DynamicLoads only appear after
            // this method runs again, which is why every add, delete and cell-combo change ends by
            // calling it.
            DataGridDynamicLoads.ItemsSource = an.DynamicLoads.Values.ToList();
        }
        #endregion
        #region OtherEvents
        private void DataGridDynamicLoads_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void DataGridDynamicLoads_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
        #endregion
        #region DataGrid Comboboxes

        /// <summary>
        /// Copies the chosen load condition's key and name into the selected row's DynamicLoad. The
        /// delete button is enabled only while the grid's selection is a DynamicLoad.
        /// </summary>
        private void DynamicLoadConditionTemplate_SelectionChanged(object sender,
            ComboDynamicLoadConditions.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (suspendEvents) return;

            if (DataGridDynamicLoads.SelectedItem is DynamicLoad dynamicLoad)
            {
                dynamicLoad.LoadConditionKey = e.NewValue.IdLoadCond;
                dynamicLoad.LoadConditionName = e.NewValue.LoadStringa;
                ButtonDeleteDynamicLoad.IsEnabled = true;
            }
            else ButtonDeleteDynamicLoad.IsEnabled = false;

            RefreshDataGridDynamicLoads();
        }

        /// <summary>
        /// Copies the chosen load function's key and name into the selected dynamic load, then
        /// rebinds the grid so the row shows the new name.
        /// </summary>
        private void ComboLoadFunction_SelectionChanged(object sender, ComboLoadFunction.LoadComboBoxSelectionChangeEventArgs e)
        {
            if (suspendEvents) return;

            if (DataGridDynamicLoads.SelectedItem is DynamicLoad dynamicLoad)
            {
                dynamicLoad.LoadFunctionKey = e.NewValue.Id;
                dynamicLoad.LoadFunctionName = e.NewValue.LoadStringa;
            }

            RefreshDataGridDynamicLoads();
        }

        /// <summary>
        /// Stores the new scale factor in the selected dynamic load. With no DynamicLoad selected,
        /// the grid is only rebound.
        /// </summary>
        private void UnitsControlScaleFactor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (suspendEvents) return;

            if (DataGridDynamicLoads.SelectedItem is DynamicLoad dynamicLoad)
            {
                dynamicLoad.ScaleFactor = e.NewValue;
            }

            RefreshDataGridDynamicLoads();
        }

        /// <summary>
        /// Returns the largest dynamic-load key over all analyses, or 0 if no analysis has any
        /// loads. For example, keys {1, 4} in one analysis and {2} in another give 4. Empty
        /// collections are skipped because Max throws on an empty sequence.
        /// </summary>
        private int GetLastDynamicLoadKey()
        {
            var lastKey = 0;
            foreach (var an in _analyses.Values)
            {
                if (an.DynamicLoads.Count <= 0) continue;
                lastKey = Math.Max(lastKey, an.DynamicLoads.Keys.Max());
            }

            return lastKey;
        }

        /// <summary>
        /// Adds a default load to the selected analysis and rebinds the grid so the new row
        /// appears.
        /// </summary>
        private void ButtonAddDynamicLoad_Click(object sender, RoutedEventArgs e)
        {
            var item = dataGridMainSelectedItem();
            var an = _analyses[item.AnalysisKey];
            AddDefaultDynamicLoad(an);
            RefreshDataGridDynamicLoads();
        }

        /// <summary>
        /// Both guards show the same message: one when no analysis row is selected, one when no
        /// dynamic-load row is selected. The load is removed by its Key from the selected analysis.
        /// </summary>
        private void ButtonDeleteDynamicLoad_Click(object sender, RoutedEventArgs e)
        {
            var item = dataGridMainSelectedItem();
            if (item == null)
            {
                MessageBoxWindow.Show(
                    "Unable to delete: select an item in order to delete it", Software.NameHiStrA,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }
            if (!(DataGridDynamicLoads.SelectedItem is DynamicLoad dynamicLoad))
            {
                MessageBoxWindow.Show(
                    "Unable to delete: select an item in order to delete it", Software.NameHiStrA,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }
        
            _analyses[item.AnalysisKey].DynamicLoads.Remove(dynamicLoad.Key);
            RefreshDataGridDynamicLoads();
        }
        #endregion
        #endregion
        #endregion
        #region Stage
        #region Main
        /// <summary>
        /// Refreshing the stage tab only rebinds the stage grid for the analysis currently selected
        /// in the main grid.
        /// </summary>
        private void UpdateStage(MainGridAnalysisElementItem g)
        {
            var an = _analyses[g.AnalysisKey];
            RefreshDataGridStage();
        }
        #endregion
        #region dataGridStage
        #region UI
        private void RefreshDataGridStage()
        {
            var item = dataGridMainSelectedItem();
            var an = _analyses[item.AnalysisKey];
            // Unlike the dynamic-loads grid, this binds StageDefinitions itself rather than a
            // copied list.
            DataGridStageDefinitions.ItemsSource = an.StageDefinitions;
        }
        #endregion
        #endregion
        #endregion
        #endregion
        #endregion
    }

  

}
