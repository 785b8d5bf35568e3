/*
 * Code-behind for the part of the analyses definition window that edits iterative solver settings,
 * convergence criteria, output options, equilibrium stages and the phase table of the analysis
 * chosen in the main grid. Almost every method first takes the selected row from
 * dataGridMainSelectedItem and uses its AnalysisKey to fetch the Analysis from _analyses.
 * Value-changed handlers copy control values into that object, while the Update and Refresh
 * methods copy values from it back into the controls and grids. Handlers guarded by the shared
 * suspendEvents flag return without writing while it is set. Only the add and delete phase buttons
 * test for a missing selection; the other methods expect a row to be selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using IDEcontrols;
using EventLoggerAndDebug;
using Objects.Analyses;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ExcelLibrary;
using LanguageManager;
using Objects;
using CommonIDEControls.CustomStandard;
using System.Windows.Controls.Ribbon;
using MatrixManager;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// Logica di interazione per WindowAnalysesDefinition.xaml
    /// </summary>
    public partial class WindowAnalysesDefinition : Window
    {
        #region Adaptic

		/// <summary>
		/// Sets the editable state of the convergence controls from the selected analysis's
		/// criterion and lock state, in two passes. The first pass makes each tolerance field
		/// editable only under its own criterion. The second pass ORs in _isLocked(g), so a locked
		/// analysis ends with every field read-only. The radio buttons read the criterion back
		/// through this method, so any new criterion needs its fields handled in both passes.
		/// </summary>
		private void SetReadOnlyAdapticConvergenceCriteriaParameters()
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            UnitsControlMaximumDisplacement.IsReadOnly = this._isLocked(g);
            // Force and moment tolerances belong to FORCE, displacement and rotation to
            // DISPLACEMENT, and the work reference to ENERGY.
            UnitsControlForceAdaptic.IsReadOnly = aa.AdapticConvergenceCriteria != ConvegenceCriteriaEnum.FORCE;
            UnitsControlMomentAdaptic.IsReadOnly = aa.AdapticConvergenceCriteria != ConvegenceCriteriaEnum.FORCE;
            UnitsControlDisplacementAdaptic.IsReadOnly = (aa.AdapticConvergenceCriteria != ConvegenceCriteriaEnum.DISPLACEMENT);
            UnitsControlRotationAdaptic.IsReadOnly = (aa.AdapticConvergenceCriteria != ConvegenceCriteriaEnum.DISPLACEMENT);
            UnitsControlWorkReferenceAdaptic.IsReadOnly = (aa.AdapticConvergenceCriteria != ConvegenceCriteriaEnum.ENERGY);            
            // Example: criterion DISPLACEMENT and unlocked gives editable displacement and
            // rotation fields, with force, moment and work reference read-only. The same criterion
            // when locked makes all five read-only.
            UnitsControlForceAdaptic.IsReadOnly = UnitsControlForceAdaptic.IsReadOnly || this._isLocked(g);
            UnitsControlMomentAdaptic.IsReadOnly = UnitsControlMomentAdaptic.IsReadOnly || this._isLocked(g);
            UnitsControlDisplacementAdaptic.IsReadOnly = UnitsControlDisplacementAdaptic.IsReadOnly || this._isLocked(g);
            UnitsControlRotationAdaptic.IsReadOnly = UnitsControlRotationAdaptic.IsReadOnly || this._isLocked(g);
            UnitsControlWorkReferenceAdaptic.IsReadOnly = UnitsControlWorkReferenceAdaptic.IsReadOnly || this._isLocked(g);
            // These fields and the criterion radio buttons do not depend on the criterion, only on
            // the lock.
            UnitsControlToleranceAdaptic.IsReadOnly = this._isLocked(g);
            UnitsControlMaximumToleranceAdaptic.IsReadOnly = this._isLocked(g);
            RadioButtonForceCriteriaAdaptic.IsEnabled = !this._isLocked(g);
            RadioButtonDisplacementCriteriaAdaptic.IsEnabled = !this._isLocked(g);
            RadioButtonEnergyCriteriaAdaptic.IsEnabled = !this._isLocked(g);
            // When Ordering.F is false, the SDB controls are disabled and given an explanatory
            // tooltip whatever the lock state. Otherwise they follow the lock. These controls use
            // IsEnabled rather than IsReadOnly.
            if(!Ordering.F)
            {
                UnitsControlSDBTolerance.IsEnabled = false;
                UnitsControlSDBMaxIterations.IsEnabled = false;                
                UnitsControlSDBTolerance.ToolTip = "Features not available in commercial version";
                UnitsControlSDBMaxIterations.ToolTip = "Features not available in commercial version";
            }
            else
            {
                UnitsControlSDBTolerance.IsEnabled = !this._isLocked(g);
                UnitsControlSDBMaxIterations.IsEnabled = !this._isLocked(g);
            }

            // For the coreclr and monocore solvers, the criterion-specific tolerance controls,
            // their labels and the maximum tolerance are collapsed and take no layout space. The
            // general tolerance control stays visible. For other solvers, visibility is left as it
            // is.
            if (Software.Solver == SolverEnum.coreclr || Software.Solver == SolverEnum.monocore)
            {
                UnitsControlForceAdaptic.Visibility = Visibility.Collapsed;
                UnitsControlDisplacementAdaptic.Visibility = Visibility.Collapsed;
                UnitsControlWorkReferenceAdaptic.Visibility = Visibility.Collapsed;
                LabelConvergenceMomentAdaptic.Visibility = Visibility.Collapsed;
                UnitsControlMomentAdaptic.Visibility = Visibility.Collapsed;
                LabelConvergenceRotationAdaptic.Visibility = Visibility.Collapsed;
                UnitsControlRotationAdaptic.Visibility = Visibility.Collapsed;
                LabelMaximumToleranceAdaptic.Visibility = Visibility.Collapsed;
                UnitsControlMaximumToleranceAdaptic.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The criterion must be written to the analysis before the refresh, because
        /// SetReadOnlyAdapticConvergenceCriteriaParameters reads it from there. Without that order,
        /// the fields would show the previous criterion's state. The displacement and energy
        /// handlers below follow the same order.
        /// </summary>
        private void RadioButtonForceCriteriaAdaptic_Checked(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.AdapticConvergenceCriteria = ConvegenceCriteriaEnum.FORCE;
            this.SetReadOnlyAdapticConvergenceCriteriaParameters();
        }

        private void RadioButtonDisplacementCriteriaAdaptic_Checked(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.AdapticConvergenceCriteria = ConvegenceCriteriaEnum.DISPLACEMENT;
            this.SetReadOnlyAdapticConvergenceCriteriaParameters();
        }

        private void RadioButtonEnergyCriteriaAdaptic_Checked(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.AdapticConvergenceCriteria = ConvegenceCriteriaEnum.ENERGY;
            this.SetReadOnlyAdapticConvergenceCriteriaParameters();
        }

        private void UnitsControlConvergenceTolerance_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
        }

        /// <summary>
        /// Convert.ToInt32 rounds a fractional value to the nearest integer, with halves going to
        /// the even one. For example, 2.5 is stored as 2 and 3.5 as 4. The other integer settings
        /// in this region are converted the same way.
        /// </summary>
        private void UnitsControlInitialReformations_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.InitialReformations = Convert.ToInt32(UnitsControlInitialReformationsAdaptic.Value);
        }

        private void UnitsControlStepReductionAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.StepReduction = Convert.ToInt32(UnitsControlStepReductionAdaptic.Value);
        }

        private void UnitsControlDivergenceIterationAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.DivergenceIteration = Convert.ToInt32(UnitsControlDivergenceIterationAdaptic.Value);
        }

        private void UnitsControlScaledIterationsAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ScaledIterations = Convert.ToInt32(UnitsControlScaledIterationsAdaptic.Value);
        }

        private void UnitsControlTotalRelaxLevelAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.TotalRelaxLevel = Convert.ToInt32(UnitsControlTotalRelaxLevelAdaptic.Value);
        }
		
        /// <summary>
        /// Assigned without conversion, so no rounding happens here, unlike the integer settings
        /// around it.
        /// </summary>
        private void UnitsControlMaximumConvergenceAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.MaximumConvergence = UnitsControlMaximumConvergenceAdaptic.Value;
        }

        private void UnitsControlArcFlowIterationsAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ArcFlowIterations = Convert.ToInt32(UnitsControlArcFlowIterationsAdaptic.Value);
        }
        
        private void UnitsControlSDBTolerance_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.SDB_Tolerance = Convert.ToDouble(UnitsControlSDBTolerance.Value);
        }

        private void UnitsControlSDBMaxIterations_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.SDB_MaxIterations = Convert.ToInt32(UnitsControlSDBMaxIterations.Value);
        }

        /// <summary>
        /// The general convergence tolerance is kept as a double, while the criterion-specific
        /// force, moment, displacement, rotation and work values below are converted to integers.
        /// </summary>
        private void UnitsControlToleranceAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ConvergenceTolerance = Convert.ToDouble(UnitsControlToleranceAdaptic.Value);
        }

        /// <summary>
        /// The value is stored through Convert.ToInt32, so 12.5 becomes 12 and 13.5 becomes 14.
        /// </summary>
        private void UnitsControlForceAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ConvergenceToleranceForce = Convert.ToInt32(UnitsControlForceAdaptic.Value);
        }
		
        private void UnitsControlMomentAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ConvergenceToleranceMoment = Convert.ToInt32(UnitsControlMomentAdaptic.Value);
        }

        private void UnitsControlDisplacementAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ConvergenceToleranceDisplacement = Convert.ToInt32(UnitsControlDisplacementAdaptic.Value);
        }

        /// <summary>
        /// Writes the maximum displacement to the maxU field as a double. Its read-only state
        /// follows only the lock.
        /// </summary>
        private void UnitsControlMaximumDisplacement_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.maxU = Convert.ToDouble(UnitsControlMaximumDisplacement.Value);
        }

        private void UnitsControlRotationAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.ConvergenceToleranceRotation = Convert.ToInt32(UnitsControlRotationAdaptic.Value);
        }

        private void UnitsControlWorkReferenceAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.WorkReference = Convert.ToInt32(UnitsControlWorkReferenceAdaptic.Value);
        }
		
        /// <summary>
        /// Like MaximumConvergence, this value is assigned directly without conversion.
        /// </summary>
        private void UnitsControlMaximumToleranceAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.MaximumTolerance = UnitsControlMaximumToleranceAdaptic.Value;
        }

        /// <summary>
        /// Copies the iteration-strategy settings of the given row's analysis into their controls.
        /// This is the model-to-control direction matching the value-changed handlers above. The
        /// SDB and convergence tolerance controls are not set here.
        /// </summary>
        private void UpdateAdapticIterativeStrategy(MainGridAnalysisElementItem g)
        {
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            UnitsControlMaxNumberOfIterationsAdaptic.Value = aa.MaxIterations;
            UnitsControlInitialReformationsAdaptic.Value = aa.InitialReformations;
            UnitsControlStepReductionAdaptic.Value = aa.StepReduction;
            UnitsControlDivergenceIterationAdaptic.Value = aa.DivergenceIteration;
            UnitsControlTotalRelaxLevelAdaptic.Value = aa.TotalRelaxLevel;
            UnitsControlMaximumConvergenceAdaptic.Value = aa.MaximumConvergence;
            UnitsControlArcFlowIterationsAdaptic.Value = aa.ArcFlowIterations;            
            UnitsControlScaledIterationsAdaptic.Value = aa.ScaledIterations;
        }

        /// <summary>
        /// The stored maximum is an integer rounded by Convert.ToInt32, with halves going to even.
        /// </summary>
        private void UnitsControlMaxNumberOfIterationsAdaptic_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.MaxIterations = Convert.ToInt32(UnitsControlMaxNumberOfIterationsAdaptic.Value);
        }

        /// <summary>
        /// Only forwards to RefreshDataGridAdapticGeneral with the same row.
        /// </summary>
        private void UpdateAdapticGeneral(MainGridAnalysisElementItem g)
        {
            this.RefreshDataGridAdapticGeneral(g);
        }

        /// <summary>
        /// Reloads the partition checkbox and refills comboBoxGroup from the templates whose
        /// purpose is GROUP_OBJECT, selecting the entry whose group key matches the analysis's
        /// MainGroupKey. Each ComboBoxItem carries its GroupObjects in Tag, which
        /// ComboAdapticGroup_SelectionChange reads back.
        /// </summary>
        private void RefreshDataGridAdapticGeneral(MainGridAnalysisElementItem g)
        {
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            checkBoxPartitionModeling.IsChecked = aa.UsePartitionModeling;

            comboBoxGroup.Items.Clear();
            IEnumerable<Objects.Template.TemplateBase> l_Groups = this._collections.Templates.Values.Where(x => x.PurposeType == PurposeTemplateEnum.GROUP_OBJECT);
            // The counter i advances only for templates that are really GroupObjects, so it stays
            // equal to the combo index. For example, with templates A (group), B (not a
            // GroupObjects) and C (group), and MainGroupKey equal to C's key, C is added second
            // and index 1 is selected. If no key matches, nothing selects an entry.
            if (l_Groups.Count() > 0)
            {
                int i = 0;
                foreach (Objects.Template.TemplateBase t in l_Groups)
                {
                    Objects.Object.GroupObjects myGroup= t as Objects.Object.GroupObjects;
                    if(myGroup != null)
                    {
                        ComboBoxItem cmbItem = new ComboBoxItem();
                        cmbItem.Content = t.Name;
                        cmbItem.Tag = myGroup;
                        comboBoxGroup.Items.Add(cmbItem);
                        if (myGroup.Key == aa.MainGroupKey)
                        {
                            comboBoxGroup.SelectedIndex = i;
                        }
                        i = i + 1;
                    }
                }
            }
        }

        /// <summary>
        /// IsChecked.Value needs the box to be checked or unchecked, not in the indeterminate
        /// state.
        /// </summary>
        private void checkBoxPartitionModeling_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.UsePartitionModeling = checkBoxPartitionModeling.IsChecked.Value;
            // When the analysis has no positive group key, selecting index 0 picks the first
            // listed group. That group is then written to MainGroupKey by the combo's selection
            // handler, if that handler is wired to this change.
            if(aa.MainGroupKey<=0)
            {
                comboBoxGroup.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Takes the group from the Tag stored on the selected ComboBoxItem and records its key on
        /// the analysis. A Tag that is not a GroupObjects leaves MainGroupKey unchanged.
        /// </summary>
        private void ComboAdapticGroup_SelectionChange(object sender, System.Windows.RoutedEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];

            Objects.Object.GroupObjects myGroup  = (comboBoxGroup.SelectedItem as ComboBoxItem).Tag as Objects.Object.GroupObjects;
            if(myGroup!=null)
                aa.MainGroupKey = myGroup.Key;
        }

        #endregion

        #region End of Equilibrium stage

        private void UpdateEquilibriumStage(MainGridAnalysisElementItem g)
        {
            this.RefreshDataGridEquilibriumStage(g);
        }

        /// <summary>
        /// Returns the highest stage-item key found across all analyses, or 0 when no analysis has
        /// stage items. Analyses with empty StageItems are skipped, because Max on an empty key set
        /// would throw. For example, keys {1, 4} and {2, 7} give 7, and only negative keys still
        /// give 0.
        /// </summary>
        private int GetLastStageItem()
        {
            int last =0;
            foreach (Objects.Analyses.Analysis a in this._analyses.Values)
            {
                if (a.StageItems.Values.Count > 0)
                {
                    last = Math.Max(last, a.StageItems.Keys.Max());
                }
            }
            return last;
        }

        /// <summary>
        /// ItemsSource is cleared and then set to a fresh list so the grid rebuilds its rows. The
        /// list is a ToList copy, so stage items added to the analysis later appear only after
        /// another refresh.
        /// </summary>
        private void RefreshDataGridEquilibriumStage(MainGridAnalysisElementItem g)
        {
            Objects.Analyses.Analysis a = this._analyses[g.AnalysisKey];
            this.DataGridEquilibriumStage.ItemsSource = null;
            this.DataGridEquilibriumStage.ItemsSource = a.StageItems.Values.ToList();
        }

        private void DataGridEquilibriumStage_BeginningEdit(object sender, System.Windows.Controls.DataGridBeginningEditEventArgs e)
        {

        }

        private void DataGridEquilibriumStage_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {

        }

        /// <summary>
        /// Writes the new value straight into the StageItem selected in the stage grid. No grid
        /// refresh follows, and nothing is written when no row is selected.
        /// </summary>
        private void EndOfEquilibriumStageTemplate_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            Objects.Loads.StageItem item = DataGridEquilibriumStage.SelectedItem as Objects.Loads.StageItem;
            if (item != null)
            {
                item.EndOfStages = e.NewValue;
            }
        }

        #endregion

        #region Group Adaptic

        /// <summary>
        /// The parameter is not passed on, because RefreshDataGridAdapticOutput reads the selected
        /// row itself.
        /// </summary>
        private void UpdateAdapticOutput(MainGridAnalysisElementItem g)
        {
            this.RefreshDataGridAdapticOutput();
        }

        /// <summary>
        /// Refills the group combo in the same way as RefreshDataGridAdapticGeneral, with the
        /// counter tracking combo indexes. It then loads the output frequency, local displacement,
        /// stress and eigen-mode settings, and shows or hides the eigenvalue control by analysis
        /// type.
        /// </summary>
        private void RefreshDataGridAdapticOutput()
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
                        
            comboBoxGroup.Items.Clear();
            IEnumerable<Objects.Template.TemplateBase> l_Groups = this._collections.Templates.Values.Where(x => x.PurposeType == UtilityLibrary.Tipi.PurposeTemplateEnum.GROUP_OBJECT);
            if (l_Groups.Count() > 0)
            {
                int i = 0;
                foreach (Objects.Template.TemplateBase t in l_Groups)
                {
                    Objects.Object.GroupObjects myGroup = t as Objects.Object.GroupObjects;
                    if (myGroup != null)
                    {
                        ComboBoxItem cmbItem = new ComboBoxItem();
                        cmbItem.Content = t.Name;
                        cmbItem.Tag = myGroup;
                        comboBoxGroup.Items.Add(cmbItem);
                        if (myGroup.Key == aa.MainGroupKey)
                        {
                            comboBoxGroup.SelectedIndex = i;
                        }
                        i = i + 1;
                    }
                }
            }
            // The integer settings are cast to float to fit the UnitsControl value.
            UnitsControlOutputFrequency.Value = (float)aa.OutputFrequency;
            checkBoxLocalDisplacement.IsChecked = aa.LocalDisplacement;
            checkBoxStress.IsChecked = aa.hasStress;
            UnitsControlNumberOfEigenModes.Value = (float)aa.NumberOfEigenModes;
            // Modal and response-spectrum types hide the eigenvalue label and control, and
            // buckling shows them. Any other analysis type leaves their visibility as it was.
            switch (aa.AnalysisTypeEnum)
            {
                case TypeAnalysisEnum.MODAL:
                case TypeAnalysisEnum.MODAL_ANALYSIS:
                case TypeAnalysisEnum.RESPONSE_SPECTRUM:
                case TypeAnalysisEnum.RESPONSE_SPECTRUM_MODAL:
                    {
                        EigenValueLabel.Visibility = Visibility.Collapsed;
                        UnitsControlEigenValue.Visibility = Visibility.Collapsed;
                        break;
                    }
                case TypeAnalysisEnum.BUCKLING:
                    {
                        EigenValueLabel.Visibility = Visibility.Visible;
                        UnitsControlEigenValue.Visibility = Visibility.Visible;
                        break;
                    }

            }
        }

        /// <summary>
        /// Convert.ToInt16 rounds to nearest with halves going to even, and throws
        /// OverflowException outside -32768 to 32767.
        /// </summary>
        private void UnitsControlOutputFrequency_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.OutputFrequency = Convert.ToInt16(UnitsControlOutputFrequency.Value);
        }

        /// <summary>
        /// The eigenvalue control writes to NumberOfEigenModes, with the same Int16 conversion and
        /// range as the output frequency.
        /// </summary>
        private void UnitsControlEigenValue_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.NumberOfEigenModes = Convert.ToInt16(UnitsControlEigenValue.Value);
        }

        /// <summary>
        /// IsChecked is a nullable bool. Convert.ToBoolean turns a boxed null into false, so an
        /// indeterminate box stores false.
        /// </summary>
        private void checkBoxLocalDisplacement_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.LocalDisplacement=Convert.ToBoolean(checkBoxLocalDisplacement.IsChecked);
        }

        private void checkBoxStress_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            aa.hasStress = Convert.ToBoolean(checkBoxStress.IsChecked);
        }

        #endregion

        #region Group Adaptic Phase

        /// <summary>
        /// Forwards to RefreshDataGridAdapticPhase, which reads the selected row itself.
        /// </summary>
        private void UpdateAdapticPhase(MainGridAnalysisElementItem g)
        {
            this.RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Updates the phase type of the selected phase row and resets its display names to match
        /// the new type, then rebuilds the phase grid.
        /// </summary>
        private void ComboAdapticPhaseInsideGrid_SelectionChange(object sender, ComboAdapticPhase.ComboBoxSelectionChangeEventArgs e)
        {
            if (suspendEvents) { return; }
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            if (item != null)
            {
                item.Phase = e.NewValue.Phase;
                item.PhaseName = e.NewValue.Content;
                // NONE shows "-" for point and direction. LOAD resolves a point name. Any other
                // phase type keeps the names it already had.
                switch (item.Phase)
                {
                    case AdapticPhaseTypeEnum.NONE:
                        {
                            item.ModelPointName = "-";
                            item.DirectionName = "-";
                            break;
                        }
                    case AdapticPhaseTypeEnum.LOAD:
                        {
                            // When the row's own model point key finds nothing, the analysis's
                            // MasterPoint is used for the displayed name instead.
                            Objects.Analyses.ModelPoint ctrlmp = this._collections.ModelPoints.Get(item.ModelPointKey);
                            if (ctrlmp == null)
                            {
                                ctrlmp = this._collections.ModelPoints.Get(aa.MasterPoint);
                            }
                            item.ModelPointName = ctrlmp.ToString();
                            item.DirectionName = item.Direction.ToString();
                            break;
                        }
                }

            }
            // The grid is rebuilt even when no row was selected, so it always reflects the current
            // phase dictionary.
            this.RefreshDataGridAdapticPhase();            
        }

        /// <summary>
        /// Fills a model-point combo inside the phase grid when it initialises, based on the phase
        /// type of the currently selected phase row.
        /// </summary>
        private void ComboAdapticModelPointInsideGrid_InitEvent(object sender, EventArgs e)
        {
            Objects.Analyses.Analysis aa=null;
            ComboAdapticModelPoint combo = sender as ComboAdapticModelPoint;
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            aa = this._analyses[g.AnalysisKey];

            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            int itemFound = 0;
            // A NONE phase gets a single "-" entry with key -1 instead of real points.
            if (item.Phase == AdapticPhaseTypeEnum.NONE)
            {
                ComboAdapticModelPoint.ContComboBox elements2 = new ComboAdapticModelPoint.ContComboBox();
                elements2.Content = "-";
                elements2.key = -1;
                combo.ComboSource.Add(elements2);
            }
            else
            {
                // Walks the active-point list from its last index to its first, so the combo lists
                // points in reverse of the collection's order. Only points that still exist in
                // _collections.ModelPoints and are flagged true are added.
                for (int i = aa.ActiveModelPoints.Count - 1; i >= 0; i--)
                {
                    int key = aa.ActiveModelPoints.Keys[i];
                    Objects.Analyses.ModelPoint item1 = this._collections.ModelPoints.Get(key);
                    if (item1 != null)
                    {
                        if (aa.ActiveModelPoints[key] == true)
                        {
                            ComboAdapticModelPoint.ContComboBox elements = new ComboAdapticModelPoint.ContComboBox();
                            elements.Content = item1.ToString();
                            elements.key = item1.Key;
                            combo.ComboSource.Add(elements);
                            itemFound++;
                        }
                    }
                }
                // When no point qualifies, the combo stays empty apart from whatever it already
                // held, and a warning naming the MasterPoint id is logged.
                if (itemFound == 0)
                {
                    Logger.Log("Warning in WindowAnalysesDefinition>ComboAdapticModelPointInsideGrid_InitEvent: Unable to find ControPoints. MasterPoint has Id=" + aa.MasterPoint, DebugLevel.Normal);
                }
            }
        }

        /// <summary>
        /// Stores both the key and the display text of the chosen point on the selected phase row,
        /// then rebuilds the grid. The direction, path, increment and steps handlers below follow
        /// the same pattern.
        /// </summary>
        private void ComboAdapticModelPointInsideGrid_SelectionChange(object sender, ComboAdapticModelPoint.ComboBoxSelectionChangeEventArgs e)
        {
            if (suspendEvents) { return; }
            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            if (item != null)
            {
                item.ModelPointKey = e.NewValue.key;
                item.ModelPointName = e.NewValue.Content;
            }
            RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Direction and its display name are kept in step so the grid shows what is stored.
        /// </summary>
        private void ComboAdapticDirectionInsideGrid_ComboSelectionChange(object sender, ComboAdapticDirection.ComboBoxSelectionChangeEventArgs e)
        {
            if (suspendEvents) { return; }
            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            if (item != null)
            {
                item.Direction = e.NewValue.Direction;
                item.DirectionName = e.NewValue.Content;
            }
            RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Path and its display name are stored together, as for direction.
        /// </summary>
        private void ComboAdapticPathInsideGrid_ComboSelectionChange(object sender, ComboAdapticPath.ComboBoxSelectionChangeEventArgs e)
        {
            if (suspendEvents) { return; }
            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            if (item != null)
            {
                item.Path = e.NewValue.Path;
                item.PathName = e.NewValue.Content;
            }
            RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Increment takes the new value from the event arguments rather than reading the control.
        /// </summary>
        private void UnitsControlAdapticIncrement_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            if (item != null)
            {
                item.Increment = e.NewValue;
            }
            RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Steps also takes the event's new value.
        /// </summary>
        private void UnitsControlAdapticSteps_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) { return; }
            AdapticPhaseItem item = DataGridAdapticPhases.SelectedItem as AdapticPhaseItem;
            if (item != null)
            {
                item.Steps = e.NewValue;
            }
            RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Blocks editing of the columns at display positions 1 and 2 for NONE phases. DisplayIndex
        /// is the visual position, so reordering the grid's columns changes which columns are
        /// blocked.
        /// </summary>
        private void DataGridAdapticPhases_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if ((DataGridAdapticPhases.SelectedItem as AdapticPhaseItem).Phase == AdapticPhaseTypeEnum.NONE)
            {
                if (e.Column.DisplayIndex == 1 || e.Column.DisplayIndex == 2)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Adds a default phase through AddDefaultPhase and shows it by rebuilding the grid. With
        /// no selected analysis, it does nothing.
        /// </summary>
        private void ButtonAddPhase_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            if (g == null) return;
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            this.AddDefaultPhase(aa);
            this.RefreshDataGridAdapticPhase();
        }

        /// <summary>
        /// Deletes the selected phase rows from the analysis after a Yes answer to the
        /// confirmation. Any other answer, or an empty selection, leaves the phases untouched.
        /// </summary>
        private void ButtonDeletePhase_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            if (g != null)
            {
                Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
                if (DataGridAdapticPhases.SelectedItems.Count > 0)
                {
                    if (MessageBoxWindow.Show("Do you want to delete the selected rows?", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0) == MessageBoxResult.Yes)
                    {
                        // The grid is bound to a copied list, so removing keys from AdapticPhases
                        // does not alter SelectedItems during this loop. The grid is rebuilt once,
                        // after all removals.
                        foreach (AdapticPhaseItem item in DataGridAdapticPhases.SelectedItems)
                        {
                            aa.AdapticPhases.Remove(item.Key);
                        }
                        RefreshDataGridAdapticPhase();
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the phase grid to a fresh ToList copy of the analysis's phases. Clearing
        /// ItemsSource first forces the rows to be rebuilt, so edits made through the handlers
        /// above become visible.
        /// </summary>
        private void RefreshDataGridAdapticPhase()
        {
            MainGridAnalysisElementItem g = this.dataGridMainSelectedItem();
            Objects.Analyses.Analysis aa = this._analyses[g.AnalysisKey];
            DataGridAdapticPhases.ItemsSource = null;
            DataGridAdapticPhases.ItemsSource = aa.AdapticPhases.Values.ToList();
        }

        #endregion

    }
}
