using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using IDEcontrols;
using ModelLibrary;
using ModelManagement.ComputationalElementsOperations;
using Objects.Analyses;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowAnalyses
{
    /// <summary>
    /// The members of WindowAnalysesDefinition that no piece holds: the iterative strategy tab,
    /// the model points tab and the push-over modal tab, filled from the selected analysis and
    /// written back to it.
    /// </summary>
    public partial class WindowAnalysesDefinition : Window
    {
        private void UpdateIterativeStrategyHistra(MainGridAnalysisElementItem g)
        {
            Analysis an = _analyses[g.AnalysisKey];
            // The combos are filled only on the first call; later calls only set their selection.
            if (comboBoxIntegrationMethod.Items.Count == 0)
            {
                comboBoxIntegrationMethod.Items.Add(new ComboBoxItem { Content = "Force control", Tag = IntegratorEnum.Force });
                comboBoxIntegrationMethod.Items.Add(new ComboBoxItem { Content = "Displacement control", Tag = IntegratorEnum.Displacement });
                // Index 0 linear elastic, index 1 non-linear elastic (UpdateComboBoxNumericalMethod).
                comboBoxNumericalMethod.Items.Add(new ComboBoxItem { Content = "Linear elastic" });
                comboBoxNumericalMethod.Items.Add(new ComboBoxItem { Content = "Non-linear elastic" });
                // comboBoxPdeltaEffect_SelectionChanged reads the index as the enum value.
                foreach (PdeltaEffectEnum p in Enum.GetValues(typeof(PdeltaEffectEnum)))
                {
                    comboBoxPdeltaEffect.Items.Add(p.ToString());
                    comboBoxPdeltaEffectDynamic.Items.Add(p.ToString());
                }
            }
            foreach (ComboBoxItem item in comboBoxIntegrationMethod.Items)
            {
                // If no item's Tag matches, the previous selection stays.
                if ((IntegratorEnum)item.Tag == an.IntegrationMethod)
                    comboBoxIntegrationMethod.SelectedItem = item;
            }
            UpdateComboBoxNumericalMethod(an);
            UnitsControlMaxNumberOfIterations.Value = an.MaxIterations;
            unitsControlLineSearchTol.Value = (float)an.LineSearchTolerance;
            unitsControlLineSearchMaxIterations.Value = an.LineSearchMaxIterations;
            unitsControlLineSearchMaxEta.Value = (float)an.LineSearchMaxEta;
            unitsControlLineSearchMinEta.Value = (float)an.LineSearchMinEta;
            // The line search controls follow the checkbox's current state; this method does not
            // set that state from the analysis.
            comboBoxLineSearch.IsEnabled = CheckBoxLineSearch.IsChecked.Value;
            GroupBoxLineSearchParameters.IsEnabled = CheckBoxLineSearch.IsChecked.Value;
            // Using the index as the value needs the enum values to be 0..n-1 in declaration
            // order, the order the items were added.
            comboBoxPdeltaEffect.SelectedIndex = (int)an.PdeltaEffect;
            // Both P-delta combos show the same analysis value.
            comboBoxPdeltaEffectDynamic.SelectedIndex = (int)an.PdeltaEffect;

            // A locked analysis has these inputs disabled. The line search parameter fields are
            // not affected by the lock.
            bool enabled = !_isLocked(g);
            comboBoxIntegrationMethod.IsEnabled = enabled;
            comboBoxNumericalMethod.IsEnabled = enabled;
            CheckBoxLineSearch.IsEnabled = enabled;
            UnitsControlMaxNumberOfIterations.IsEnabled = enabled;
            pDeltaGroup.IsEnabled = enabled;
        }

        /// <summary>
        /// The model points of the analysis: a point is offered as control point while it is active.
        /// </summary>
        private void UpdateModelPoints(int analysisKey)
        {
            Analysis an = _analyses[analysisKey];
            _gridModelPointsElementSource = new List<GridModelPointElementItem>();
            // Only points in the analysis's ActiveModelPoints are listed. Keys with no point in
            // the collection are skipped.
            foreach (KeyValuePair<int, bool> pair in an.ActiveModelPoints)
            {
                ModelPoint mp = _collections.ModelPoints.Get(pair.Key);
                if (mp == null) continue;
                _gridModelPointsElementSource.Add(new GridModelPointElementItem { Active = pair.Value, Id = mp.Key, Description = mp.ToString() });
            }
            // A new list is built and bound on each call, so the grid always shows the analysis
            // now selected.
            DataGrid_ModelPoints.ItemsSource = _gridModelPointsElementSource;
        }

        private void DataGrid_ModelPoints_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only the Active flag is edited here, and not for an analysis with results.
            if (_isLocked(dataGridMainSelectedItem()) || e.Column.Header.ToString() != "Active")
                e.Cancel = true;
        }

        private void DataGrid_ModelPoints_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // A cancelled edit leaves the analysis unchanged.
            if (e.EditAction == DataGridEditAction.Cancel)
                return;
            CheckBox cb = e.EditingElement as CheckBox;
            GridModelPointElementItem row = e.Row.Item as GridModelPointElementItem;
            if (cb == null || row == null) return;
            Analysis an = _analyses[dataGridMainSelectedItem().AnalysisKey];
            // A committed edit is written straight into the analysis.
            an.ActiveModelPoints[row.Id] = cb.IsChecked == true;
            // The master point must stay among the active points.
            ModelPointOperations.UpdateMasterPointAnalysis(_collections, an);
        }

        /// <summary>
        /// One row per mode of the push-over modal definition.
        /// </summary>
        private void UpdateDataGridPushModal(MainGridAnalysisElementItem g)
        {
            // A new collection is built each call, so rows of the previously selected analysis are
            // dropped.
            GridPushModalItems = new ObservableCollection<GridPushModalItem>();
            foreach (PushModalSet set in _analyses[g.AnalysisKey].PushModalSets)
                GridPushModalItems.Add(new GridPushModalItem { pushModalSet = set });
            DataGridPushModal.ItemsSource = GridPushModalItems;
        }

        private void RefreshPushModal()
        {
            // While UpdatePushModal sets the combos and radio buttons, their handlers return
            // early. They then neither write into the analysis nor refresh again.
            suspendEvents = true;
            UpdatePushModal(dataGridMainSelectedItem());
            suspendEvents = false;
        }

        private void ComboBoxModalAnalysis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            // An item without an Analysis tag changes nothing.
            Analysis modal = (ComboBoxModalAnalysis.SelectedItem as ComboBoxItem)?.Tag as Analysis;
            if (modal == null) return;
            _analyses[dataGridMainSelectedItem().AnalysisKey].PushModal_ModalAnalysisKey = modal.Key;
            // The modes offered follow the modal analysis chosen.
            RefreshPushModal();
        }

        private void ComboBoxPushModal_Spectrum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            SpectralResponse spectrum = (ComboBoxPushModal_Spectrum.SelectedItem as ComboBoxItem)?.Tag as SpectralResponse;
            if (spectrum != null)
                _analyses[dataGridMainSelectedItem().AnalysisKey].PushModal_Spectrum = spectrum.Key;
        }

        private void ComboBoxMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            object mode = (ComboBoxMode.SelectedItem as ComboBoxItem)?.Tag;
            // Only an int tag is taken as a mode number; any other selection is ignored.
            if (mode is int)
                _analyses[dataGridMainSelectedItem().AnalysisKey].PushModal_SingleMode = (int)mode;
        }

        private void SetPushModalType(PushModalTypeEnum type)
        {
            // This is ignored while a refresh sets the radio buttons, so loading an analysis does
            // not rewrite its type.
            if (suspendEvents) return;
            _analyses[dataGridMainSelectedItem().AnalysisKey].PushModal_Type = type;
            // UpdatePushModal enables the input of the type chosen.
            RefreshPushModal();
        }

        private void RadioButtonSingleModePush_Checked(object sender, RoutedEventArgs e)
        {
            SetPushModalType(PushModalTypeEnum.PushModalSingleMode);
        }

        private void RadioButtonMassModalPush_Checked(object sender, RoutedEventArgs e)
        {
            SetPushModalType(PushModalTypeEnum.PushModalMassType);
        }

        private void RadioButtonMultiMode_Checked(object sender, RoutedEventArgs e)
        {
            SetPushModalType(PushModalTypeEnum.PushModalMultiMode_Custom);
        }

        private void UnitsControlPushModalMass_ValueChanged(object sender, UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            // The control's value is stored as entered.
            _analyses[dataGridMainSelectedItem().AnalysisKey].PushModalMassMin = ((UnitsControl)sender).Value;
        }
    }
}
