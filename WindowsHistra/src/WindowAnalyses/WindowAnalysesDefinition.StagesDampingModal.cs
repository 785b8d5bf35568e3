/*
 * Handles the analysis-definition window's stage, damping, modal and adaptive-convergence panels.
 * Edit handlers copy one control value into one of two targets: the StageDefinition selected in
 * DataGridStageDefinitions, or the Analysis in _analyses whose key belongs to the row returned by
 * dataGridMainSelectedItem. Stage edits then call RefreshDataGridStage. UpdateDamping,
 * UpdateControlsParameterModalAnalysis and UpdateConvergenceCriteria work the other way, loading
 * an analysis into the controls, and UpdateDamping also corrects the stored modal-analysis key and
 * mode numbers. SetDampingEnabled works out which damping controls are enabled from
 * DampingMatrixClassic, DampingCriterion and DampingMode, and runs after each change to one of
 * them.
 */
using System;
using System.Windows;
using IDEcontrols.ComboGroups;
using ModelLibrary;
using SectionBuilderUI;
using System.Collections.Generic;
using UtilityLibrary.Tipi;
using System.Windows.Controls;
using ExcelLibrary;
using UtilityLibrary;
using Objects.ElementStates;
using DBModelManager;
using Objects.Analyses;
using IDEcontrols.ComboTypeObjects;
using Objects.Template;
using System.Windows.Controls.Primitives;
using IDEcontrols.ParameterItem;
using EventLoggerAndDebug;
using Objects.Loads;
using IDEcontrols;
using System.Windows.Input;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using VerticalAlignment = System.Windows.VerticalAlignment;
using System.Linq;

namespace WindowsHistra.WindowAnalyses
{
    public partial class WindowAnalysesDefinition : Window
    {

        /// <summary>
        /// Stores the chosen group's id as the first group key of the selected stage row. With no
        /// stage row selected, nothing is stored but the grid is still refreshed.
        /// </summary>
        private void ComboGroups1_SelectionChanged(object sender, ComboGroups.SelectionChangedEventArgs e)
        {
            // While suspendEvents is set, the change is ignored completely: nothing is written and
            // the stage grid is not refreshed.
            if (suspendEvents) return;
            var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
            if (st != null)
            {
                st.GroupKey1 = e.NewValue.id;
            }
            RefreshDataGridStage();
        }

        /// <summary>
        /// Same flow as the first group combo, but it writes GroupKey2 of the selected stage.
        /// </summary>
        private void ComboGroups2_SelectionChanged(object sender, ComboGroups.SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
            if (st != null)
            {
                st.GroupKey2 = e.NewValue.id;
            }
            RefreshDataGridStage();
        }



        /// <summary>
        /// Copies only the Operation of the chosen stage parameter into the selected stage, then
        /// refreshes the grid.
        /// </summary>
        private void ComboStageOperationInsideGrid_SelectionChanged(object sender, ComboStageParameter.SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
            if (st != null)
            {
                st.Operation = e.NewValue.Operation;
            }

            RefreshDataGridStage();
        }

        /// <summary>
        /// The delete button is enabled while at least one stage row is selected. This handler has
        /// no suspendEvents check, so it also runs during programmatic updates.
        /// </summary>
        private void DataGridStageDefinitions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ButtonDeleteStage.IsEnabled = DataGridStageDefinitions.SelectedItems.Count > 0;
        }

        /// <summary>
        /// The new time value goes into the selected stage's Time and the grid is redrawn. With no
        /// selected stage, only the redraw happens.
        /// </summary>
        private void UnitsControlStageTime_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
            if (st != null)
            {
                st.Time = e.NewValue;
            }
            RefreshDataGridStage();

        }

        /// <summary>
        /// Copies the TypeObject of the chosen entry into the selected stage.
        /// </summary>
        private void ComboTypeObject_SelectionChanged(object sender, ComboTypeObject.SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
            if (st != null)
            {
                st.TypeObject = e.NewValue.TypeObject;
            }

            RefreshDataGridStage();
        }
        /// <summary>
        /// The material's id becomes the selected stage's MaterialKey.
        /// </summary>
        private void ComboMaterials_SelectionChanged(object sender, ComboMaterials.SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
            if (st != null)
            {
                st.MaterialKey = e.NewValue.id;
            }
            RefreshDataGridStage();
        }

        private void ButtonAddStageDefinition_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Nothing is added while no row of the main grid is selected.
            if (g == null) return;
            // Stages are stored on the Analysis that belongs to the selected main-grid row, not on
            // the row item itself.
            var an = _analyses[g.AnalysisKey];
            this.AddDefaultStageDefinition(an);
            RefreshDataGridStage();
        }

        /// <summary>
        /// Adds a stage only when at least one template with purpose TemplateStageItems exists;
        /// otherwise it shows a warning and adds nothing. The caller refreshes the grid afterwards.
        /// </summary>
        private void AddDefaultStageDefinition(Analysis an)
        {
            if (_collections.GetTemplates(PurposeTypeEnum.TemplateStageItems).Count == 0)
            {
                System.Windows.MessageBox.Show("Unable to add a stage item: it's necessary to define at least a group objects", Software.NameHiStrA_Small, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The count was checked as nonzero just above, so FirstOrDefault returns a real first
            // entry here, and its Key becomes the default first group.
            var Key = _collections.GetTemplates(PurposeTypeEnum.TemplateStageItems).FirstOrDefault().Key;

            // Only GroupKey1 and Time are set. Time starts at zero; every other property keeps the
            // default of a new StageDefinition.
            StageDefinition stage = new StageDefinition
            {
                GroupKey1 = Key,
                Time = 0.0f,
            };

            // The new stage is appended after any existing stages of this analysis.
            an.StageDefinitions.Add(stage);

        }

        /// <summary>
        /// Deleting needs both a selected main-grid row and a selected stage row. If either is
        /// missing, the same warning is shown and nothing changes.
        /// </summary>
        private void ButtonDeleteStageDefinition_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (g == null)
            {
                MessageBoxWindow.Show("Unable to delete: select an item in order to delete it", Software.NameHiStrA,
                    MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
            else
            {
                var st = DataGridStageDefinitions.SelectedItem as StageDefinition;
                if (st != null)
                {
                    // Only the single SelectedItem is removed, even if several stage rows are
                    // selected. The grid is refreshed only after an actual removal.
                    _analyses[g.AnalysisKey].StageDefinitions.Remove(st);
                    
                    RefreshDataGridStage();
                }
                else
                {
                    MessageBoxWindow.Show("Unable to delete: select an item in order to delete it", Software.NameHiStrA,
                    MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                }
            }
        }

        /// <summary>
        /// Loads the damping settings of the selected analysis into the controls, then rebuilds the
        /// modal-analysis and mode combos. It also writes back to the analysis: an unknown
        /// modal-analysis key is replaced, out-of-range modes are reset, and DampingMode is turned
        /// off when there are no modes. It ends by recomputing enabled states.
        /// </summary>
        private void UpdateDamping(MainGridAnalysisElementItem g)
        {
            var an = _analyses[g.AnalysisKey];

            CkeckBoxDampingClassic.IsChecked = an.DampingMatrixClassic;
            CkeckBoxDampingNonClassic.IsChecked = an.DampingMatrixNonClassic;

            // The enum's integer value is used directly as an item index, so the combo's items
            // must be in the same order as DampingCriterionEnum.
            ComboBoxDampingCriterion.SelectedIndex = (int)an.DampingCriterion;

            UnitsControlDampingRatio1.Value = _analyses[g.AnalysisKey].DampingRatio1;
            UnitsControlDampingRatio2.Value = _analyses[g.AnalysisKey].DampingRatio2;

            UnitsControlFirstMode.Value = _analyses[g.AnalysisKey].FirstFrequency;
            UnitsControlSecondMode.Value = _analyses[g.AnalysisKey].SecondFrequency;

            // The result is a SortedList keyed by int, so First() below is the entry with the
            // smallest key.
            SortedList<int, Analysis> modalAnalyses = this.GetModalAnalyses();

           

            if (modalAnalyses.Count > 0)
            {
                // Keeps the reference valid. For example, with modal analyses keyed 3 and 7 and a
                // stored key of 5, the stored key becomes 3.
                if (!modalAnalyses.ContainsKey(an.Damping_ModalAnalysisKey))
                    an.Damping_ModalAnalysisKey = modalAnalyses.First().Key;
            }

            // Both lists are cleared first so that repeated calls do not add duplicate items.
            ComboBoxModalAnalysis.Items.Clear();
            ComboBoxDampingModalAnalysis.Items.Clear();
            if (modalAnalyses.Count > 0)
            {
                ComboBoxItem cbi;
                int kk = 0;
                // kk tracks the item's position, so the selected index is the position of the
                // analysis whose Key matches the stored key.
                foreach (Analysis an2 in modalAnalyses.Values)
                {
                    cbi = new ComboBoxItem { Content = an2.Name, Tag = an2 };

                    ComboBoxDampingModalAnalysis.Items.Add(cbi);
                    if (an.Damping_ModalAnalysisKey == an2.Key)
                        ComboBoxDampingModalAnalysis.SelectedIndex = kk;
                    kk++;
                }
                // The modal-analysis combo is enabled only for unlocked analyses.
                // SetDampingEnabled, called at the end, sets this flag again whenever _analyses is
                // not null.
                ComboBoxDampingModalAnalysis.IsEnabled = !this._isLocked(g);


                // caso ci sia più di un modo
                var mAn = modalAnalyses[an.Damping_ModalAnalysisKey];
                // Resets only when a stored mode is beyond the available modes and at least two
                // modes exist. For example, with 5 modes and stored modes 3 and 6, they become 1
                // and 2. With exactly one mode, the out-of-range values are left as they are.
                if (mAn.NumberOfEigenModes < an.Damping_ModalAnalysis_Mode1 || mAn.NumberOfEigenModes < an.Damping_ModalAnalysis_Mode2)
                {
                    if (mAn.NumberOfEigenModes >= 2)
                    {
                        an.Damping_ModalAnalysis_Mode1 = 1;
                        an.Damping_ModalAnalysis_Mode2 = 2;
                    }
                }


                // The mode lists are rebuilt on every call so that they match the current modal
                // analysis's mode count.
                ComboBoxDampingMode1.Items.Clear();
                ComboBoxDampingMode2.Items.Clear();


                // caso che non ci siano modi

                if (mAn.NumberOfEigenModes == 0)
                {
                    // The placeholder has a null Tag. The mode-selection handlers turn a null Tag
                    // into mode 1 for the first combo and mode 2 for the second.
                    var c2b = new ComboBoxItem() { Content = "No modal analysis defined", Tag = null };
                    ComboBoxDampingMode1.Items.Add(c2b);
                    ComboBoxDampingMode1.SelectedIndex = 0;
                    ComboBoxDampingMode1.IsEnabled = false;

                    c2b = new ComboBoxItem() { Content = "No modal analysis defined", Tag = null };
                    ComboBoxDampingMode2.Items.Add(c2b);
                    ComboBoxDampingMode2.SelectedIndex = 0;
                    ComboBoxDampingMode2.IsEnabled = false;

                    // Without eigenmodes, modes cannot drive the damping, so the analysis switches
                    // to frequency input and the matching radio button is checked.
                    an.DampingMode = false;
                    RadioButtonDampingFrequencies.IsChecked = true;

                }
                else
                {
                    // Item i shows mode number i and sits at index i-1. For example, with 4 modes
                    // and a stored Mode1 of 2, items "1" to "4" are added and index 1 is selected.
                    kk = 1;
                    for (; kk <= mAn.NumberOfEigenModes; kk++)
                    {
                        {
                            ComboBoxItem c2 = new ComboBoxItem() { Content = kk.ToString(), Tag = kk };
                            ComboBoxDampingMode1.Items.Add(c2);
                            if (an.Damping_ModalAnalysis_Mode1 == kk)
                                ComboBoxDampingMode1.SelectedIndex = (kk - 1);
                        }

                        {
                            ComboBoxItem c2 = new ComboBoxItem() { Content = kk.ToString(), Tag = kk };
                            ComboBoxDampingMode2.Items.Add(c2);
                            if (an.Damping_ModalAnalysis_Mode2 == kk)
                                ComboBoxDampingMode2.SelectedIndex = (kk - 1);
                        }
                    }

                    // A stored mode of 0 means no choice has been made yet. It defaults the
                    // selection to the first item for Mode1 and the second item for Mode2; after
                    // the loop, kk equals NumberOfEigenModes + 1.
                    if (an.Damping_ModalAnalysis_Mode1 == 0)
                    {
                        if (kk > 0)
                            ComboBoxDampingMode1.SelectedIndex = 0;
                    }

                    if (an.Damping_ModalAnalysis_Mode2 == 0)
                    {
                        if (kk > 1)
                            ComboBoxDampingMode2.SelectedIndex = 1;
                    }

                    // The radio buttons show the analysis's stored DampingMode flag.
                    if (an.DampingMode)
                        RadioButtonDampingModes.IsChecked = true;
                    else
                        RadioButtonDampingFrequencies.IsChecked = true;
                }
            }

            else
            {
                // With no modal analysis at all, all three combos show a disabled placeholder, and
                // mode-based damping is switched off as in the zero-mode case.
                var c2 = new ComboBoxItem() { Content = "No modal analysis defined", Tag = null };
                ComboBoxModalAnalysis.Items.Add(c2);
                ComboBoxModalAnalysis.SelectedIndex = 0;
                ComboBoxModalAnalysis.IsEnabled = false;


                c2 = new ComboBoxItem() { Content = "No modal analysis defined", Tag = null };
                ComboBoxDampingMode1.Items.Add(c2);
                ComboBoxDampingMode1.SelectedIndex = 0;
                ComboBoxDampingMode1.IsEnabled = false;

                c2 = new ComboBoxItem() { Content = "No modal analysis defined", Tag = null };
                ComboBoxDampingMode2.Items.Add(c2);
                ComboBoxDampingMode2.SelectedIndex = 0;
                ComboBoxDampingMode2.IsEnabled = false;

                an.DampingMode = false;
                RadioButtonDampingFrequencies.IsChecked = true;
            }

            // Runs last so that the enabled states reflect any DampingMode change made above.
            SetDampingEnabled();
        }

        /// <summary>
        /// After storing the flag, the whole damping panel is reloaded, because the classic matrix
        /// flag decides whether every other damping control is enabled.
        /// </summary>
        private void CkeckBoxDampingClassic_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            _analyses[g.AnalysisKey].DampingMatrixClassic = ((CheckBox)sender).IsChecked.Value;
            UpdateDamping(g);
        }

        private void CkeckBoxDampingNonClassic_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Only stores the flag. SetDampingEnabled does not read DampingMatrixNonClassic, so no
            // reload is needed.
            _analyses[g.AnalysisKey].DampingMatrixNonClassic = ((CheckBox)sender).IsChecked.Value;
        }

        private void UnitsControlDampingRatio1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // The value is read from the sending control rather than from the event arguments.
            _analyses[g.AnalysisKey].DampingRatio1 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
        }

        private void UnitsControlDampingRatio2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            _analyses[g.AnalysisKey].DampingRatio2 = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
        }

        private void UnitsControlFrequency1_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Writes FirstFrequency directly. In mode-driven damping, the Mode1 combo handler may
            // overwrite it with a computed modal frequency.
            _analyses[g.AnalysisKey].FirstFrequency = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
        }

        private void UnitsControlFrequency2_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Writes SecondFrequency. The Mode2 combo handler may overwrite it in mode-driven
            // damping.
            _analyses[g.AnalysisKey].SecondFrequency = ((CommonIDEControls.CustomStandard.UnitsControl)sender).Value;
        }


        /// <summary>
        /// The item's Tag is converted to an int and cast to DampingCriterionEnum, so each item's
        /// Tag must hold the matching enum value. The handler has no suspendEvents check, and it
        /// re-runs SetDampingEnabled because the criterion controls whether the second mode and
        /// frequency are enabled.
        /// </summary>
        private void ComboBoxDampingCriterion_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBoxItem c = ComboBoxDampingCriterion.SelectedItem as ComboBoxItem;
            if (c != null)
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    _analyses[g.AnalysisKey].DampingCriterion = (DampingCriterionEnum)(Convert.ToInt32(c.Tag));
                    SetDampingEnabled();
                }
            }
        }

        private void ComboBoxDampingModalAnalysis_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBoxItem c = ComboBoxDampingModalAnalysis.SelectedItem as ComboBoxItem;
            if (c != null)
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[g.AnalysisKey];
                    // Items built by UpdateDamping carry the modal Analysis in their Tag. An item
                    // whose Tag is not an Analysis leaves the stored key unchanged.
                    Analysis anModal = c.Tag as Analysis;
                    if (anModal != null)
                    {
                        // Only the key is stored; the mode combos are rebuilt only by the next
                        // UpdateDamping.
                        an.Damping_ModalAnalysisKey = anModal.Key;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the chosen first mode; the placeholder's null Tag maps to mode 1. In mode-driven
        /// damping, if the referenced modal analysis exists in _collections.Analyses, has been
        /// calculated and computed this many modes, that mode's frequency replaces FirstFrequency.
        /// For example, with 6 computed modes and mode 4 chosen, FirstFrequency becomes mode 4's
        /// Fn; with mode 8 chosen it stays unchanged.
        /// </summary>
        private void ComboBoxDampingMode1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBoxItem c = ComboBoxDampingMode1.SelectedItem as ComboBoxItem;
            if (c != null)
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[g.AnalysisKey];
                    if (c.Tag != null)
                        an.Damping_ModalAnalysis_Mode1 = Convert.ToInt32(c.Tag);
                    else
                        an.Damping_ModalAnalysis_Mode1 = 1;

                    if (an.DampingMode)
                    {
                        // The modal analysis is looked up in _collections.Analyses, not in the
                        // window's _analyses, so results are taken from that collection.
                        if (_collections.Analyses.ContainsKey(an.Damping_ModalAnalysisKey))
                        {
                            var Analisi = _collections.Analyses[an.Damping_ModalAnalysisKey];
                            var states = _collections.Analyses[an.Damping_ModalAnalysisKey].States;
                            if (states.ContainsKey(1) && states[1].State == AnalysisStateEnum.Calculated)
                            {
                                // Step of state 1 is used as the number of modes the solver
                                // computed, which limits which mode numbers can be read from the
                                // output.
                                int numModes = Analisi.States[1].Step;
                                if (an.Damping_ModalAnalysis_Mode1 <= numModes)
                                {
                                    ModalValues modalValues;
                                    dbOutputManager.GetModalValues(Analisi.Key, an.Damping_ModalAnalysis_Mode1, out modalValues);
                                    // The frequency Fn is read from the output database and stored
                                    // as a float on the analysis. It is also pushed into the
                                    // frequency control so that the control and the model agree.
                                    an.FirstFrequency = Convert.ToSingle(modalValues.Fn);
                                    UnitsControlFirstMode.Value = an.FirstFrequency;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the first-mode handler for the second mode. A null Tag falls back to mode 2, and
        /// a computed Fn replaces SecondFrequency and its control.
        /// </summary>
        private void ComboBoxDampingMode2_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBoxItem c = ComboBoxDampingMode2.SelectedItem as ComboBoxItem;
            if (c != null)
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[g.AnalysisKey];
                    if (c.Tag != null)
                        an.Damping_ModalAnalysis_Mode2 = Convert.ToInt32(c.Tag);
                    else
                        an.Damping_ModalAnalysis_Mode2 = 2;

                    if (an.DampingMode)
                    {
                        if (_collections.Analyses.ContainsKey(an.Damping_ModalAnalysisKey))
                        {
                            var Analisi = _collections.Analyses[an.Damping_ModalAnalysisKey];
                            var states = _collections.Analyses[an.Damping_ModalAnalysisKey].States;
                            if (states.ContainsKey(1) && states[1].State == AnalysisStateEnum.Calculated)
                            {
                                int numModes = Analisi.States[1].Step;
                                if (an.Damping_ModalAnalysis_Mode2 <= numModes)
                                {
                                    ModalValues modalValues;
                                    dbOutputManager.GetModalValues(Analisi.Key, an.Damping_ModalAnalysis_Mode2, out modalValues);

                                    an.SecondFrequency = Convert.ToSingle(modalValues.Fn);
                                    UnitsControlSecondMode.Value = an.SecondFrequency;
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Switches the analysis to mode-driven damping and recomputes enabled states, so the mode
        /// combos become active and the frequency fields are locked.
        /// </summary>
        private void RadioButtonDampingModes_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[g.AnalysisKey];
                    an.DampingMode = true;
                    SetDampingEnabled();
                }
            }
        }

        /// <summary>
        /// Switches to frequency-driven damping, which enables the frequency fields and disables
        /// the modal-analysis and mode combos.
        /// </summary>
        private void RadioButtonDampingFrequencies_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is RadioButton)
            {
                MainGridAnalysisElementItem g = dataGridMainSelectedItem();
                if (_analyses != null)
                {
                    var an = _analyses[g.AnalysisKey];
                    an.DampingMode = false;
                    SetDampingEnabled();
                }
            }
        }

        /// <summary>
        /// Definisce quali controlli di smorzamento saranno abilitati o meno.
        /// </summary>
        private void SetDampingEnabled()
        {
            // If the classic damping matrix is off, every damping control is disabled. Otherwise
            // the criterion, ratio and radio controls are enabled, and DampingMode chooses between
            // the mode combos and the frequency fields. The second mode or frequency is enabled
            // only for MassAndStiffness.
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            if (_analyses != null)
            {
                var an = _analyses[g.AnalysisKey];

                if (!an.DampingMatrixClassic)
                {
                    ComboBoxDampingCriterion.IsEnabled = false;
                    UnitsControlDampingRatio1.IsEnabled = false;
                    UnitsControlDampingRatio2.IsEnabled = false;
                    ComboBoxModalAnalysis.IsEnabled = false;
                    RadioButtonDampingFrequencies.IsEnabled = false;
                    RadioButtonDampingModes.IsEnabled = false;
                    ComboBoxDampingModalAnalysis.IsEnabled = false;
                    ComboBoxDampingMode1.IsEnabled = false;
                    ComboBoxDampingMode2.IsEnabled = false;
                    UnitsControlFirstMode.IsEnabled = false;
                    UnitsControlSecondMode.IsEnabled = false;
                }

                else
                {
                    ComboBoxDampingCriterion.IsEnabled = true;
                    UnitsControlDampingRatio1.IsEnabled = true;
                    UnitsControlDampingRatio2.IsEnabled = true;
                    ComboBoxModalAnalysis.IsEnabled = true;
                    RadioButtonDampingFrequencies.IsEnabled = true;
                    RadioButtonDampingModes.IsEnabled = true;


                    // Criteria other than MassAndStiffness leave isMode2 false. For example,
                    // SingleMode or any unlisted value enables only the first mode or frequency.
                    bool isMode2 = false;
                    switch (an.DampingCriterion)
                    {
                        case DampingCriterionEnum.MassAndStiffness:
                            isMode2 = true;
                            break;
                        case DampingCriterionEnum.SingleMode:
                            isMode2 = false;
                            break;
                        default:
                            break;
                    }

                    // In mode-driven damping the frequencies are derived from the modal results,
                    // so both frequency fields are disabled.
                    if (an.DampingMode)
                    {
                        ComboBoxDampingModalAnalysis.IsEnabled = true;
                        ComboBoxDampingMode1.IsEnabled = true;
                        ComboBoxDampingMode2.IsEnabled = isMode2;
                        UnitsControlFirstMode.IsEnabled = false;
                        UnitsControlSecondMode.IsEnabled = false;
                    }

                    else
                    {
                        // In frequency-driven damping the user types the frequencies, so the
                        // modal-analysis and mode combos are disabled.
                        ComboBoxDampingModalAnalysis.IsEnabled = false;
                        ComboBoxDampingMode1.IsEnabled = false;
                        ComboBoxDampingMode2.IsEnabled = false;
                        UnitsControlFirstMode.IsEnabled = true;
                        UnitsControlSecondMode.IsEnabled = isMode2;
                    }

                }
            }
        }


        /// <summary>
        /// Loads the modal-analysis parameters into the controls. It makes them read-only or
        /// disabled when the analysis is locked, and lists every load combination as a possible
        /// mass source.
        /// </summary>
        private void UpdateControlsParameterModalAnalysis(MainGridAnalysisElementItem g)
        {
            var analysis = _analyses[g.AnalysisKey];

            UnitsControlNumberOfEigenModes.Value = analysis.NumberOfEigenModes;
            UnitsControlMaxNumberOfIterationsModal.Value = analysis.MaxIterations;
            // The tolerances are converted to float because the units controls take float values.
            UnitsControlConvergenceToleranceModal.Value = Convert.ToSingle(analysis.ConvergenceTolerance);
            UnitsControlConvergenceResidualVectorToleranceModal.Value = Convert.ToSingle(analysis.ResidualVectorTolerance);

            // The lock state is checked once for each control, so all four parameter fields are
            // locked or unlocked together.
            UnitsControlNumberOfEigenModes.IsReadOnly = this._isLocked(g);
            UnitsControlMaxNumberOfIterationsModal.IsReadOnly = this._isLocked(g);
            UnitsControlConvergenceToleranceModal.IsReadOnly = this._isLocked(g);
            UnitsControlConvergenceResidualVectorToleranceModal.IsReadOnly = this._isLocked(g);

            ComboBoxMassSource.Items.Clear();
            // Each item keeps its LoadCombination in Tag. The item whose Key matches the
            // analysis's LoadCombinationKey becomes the selection.
            foreach (var item in _collections.LoadCombinations.Values)
            {
                ComboBoxItem c = new ComboBoxItem();
                c.Content = item.Name;
                c.Tag = item;
                ComboBoxMassSource.Items.Add(c);
                if (analysis.LoadCombinationKey == item.Key)
                    ComboBoxMassSource.SelectedItem = c;
            }
            // When no combination matched, SelectedItem is null and IndexOf returns -1, so the
            // combo is left with no selection.
            ComboBoxMassSource.SelectedIndex = ComboBoxMassSource.Items.IndexOf(ComboBoxMassSource.SelectedItem);

            ComboBoxMassSource.IsEnabled = !this._isLocked(g);

            // Casts the enum to an index, so the procedure combo's items must be in
            // ModalProcedureEnum order.
            ComboBoxModalProcedure.SelectedIndex = (int)analysis.ModalProcedure;

            ComboBoxModalProcedure.IsEnabled = !this._isLocked(g);

        }

        private void UnitsControlNumberOfEigenModes_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            if (suspendEvents) return;

            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Convert.ToInt32 rounds to the nearest integer, and to the even one on ties. For
            // example, 4.6 becomes 5 and 2.5 becomes 2. The damping mode lists are not rebuilt
            // here.
            _analyses[g.AnalysisKey].NumberOfEigenModes = Convert.ToInt32(UnitsControlNumberOfEigenModes.Value);

        }

        private void RadioButtonModalConvergenceCriteriaFreq_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;

            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Frequencies and Eigenvectors are the two criteria, and each has its own radio
            // handler that sets the value outright.
            _analyses[g.AnalysisKey].ModalConvergenceCriteria = ModalConvergenceCriteriaEnum.Frequencies;
        }

        private void RadioButtonModalConvergenceCriteriaEigenv_Checked(object sender, RoutedEventArgs e)
        {
            if (suspendEvents) return;

            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            _analyses[g.AnalysisKey].ModalConvergenceCriteria = ModalConvergenceCriteriaEnum.Eigenvectors;
        }

        private void ComboBoxModalProcedure_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;

            ComboBox cBox = sender as ComboBox;

            MainGridAnalysisElementItem g = dataGridMainSelectedItem();

            // The item index is cast directly to ModalProcedureEnum, just as
            // UpdateControlsParameterModalAnalysis sets the index from the enum.
            _analyses[g.AnalysisKey].ModalProcedure = (ModalProcedureEnum)cBox.SelectedIndex;

        }

        private void ComboBoxMassSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (suspendEvents) return;
            ComboBox cBox = sender as ComboBox;
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            ComboBoxItem c = cBox.SelectedItem as ComboBoxItem;
            if (c != null)
            {
                // Items are built with a LoadCombination in Tag, and only its Key is stored on the
                // analysis.
                LoadCombination tag = c.Tag as LoadCombination;
                _analyses[g.AnalysisKey].LoadCombinationKey = tag.Key;
            }

        }

        private void UnitsControlConvergenceResidualVectorToleranceModal_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // This handler runs whether or not suspendEvents is set.
            _analyses[g.AnalysisKey].ResidualVectorTolerance = UnitsControlConvergenceResidualVectorToleranceModal.Value;
        }

        private void UnitsControlConvergenceToleranceModal_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem g = dataGridMainSelectedItem();
            // Modal convergence and the adaptive panel share ConvergenceTolerance:
            // UpdateConvergenceCriteria loads the same field into UnitsControlToleranceAdaptic. An
            // edit here therefore changes both panels' stored value.
            _analyses[g.AnalysisKey].ConvergenceTolerance = UnitsControlConvergenceToleranceModal.Value;
        }



        /// <summary>
        /// Loads the adaptive convergence settings of the selected analysis. It checks the radio
        /// button for the stored criterion, fills the tolerance fields as floats, adjusts labels
        /// for the solver in use, and finally applies read-only rules.
        /// </summary>
        private void UpdateConvergenceCriteria(MainGridAnalysisElementItem g)
        {
            var an = _analyses[g.AnalysisKey];

            // A criterion value outside the three listed cases leaves all radio buttons as they
            // were.
            switch (an.ConvergenceCriteria)
            {
                case ConvegenceCriteriaEnum.Forces:

                    RadioButtonForceCriteriaAdaptic.IsChecked = true;
                    break;
                case ConvegenceCriteriaEnum.Displacements:

                    RadioButtonDisplacementCriteriaAdaptic.IsChecked = true;
                    break;
                case ConvegenceCriteriaEnum.Energy:

                    RadioButtonEnergyCriteriaAdaptic.IsChecked = true;
                    break;

                default:
                    break;
            }

            UnitsControlToleranceAdaptic.Value = Convert.ToSingle(an.ConvergenceTolerance);
            UnitsControlMaximumDisplacement.Value = Convert.ToSingle(an.maxU);

            UnitsControlForceAdaptic.Value = (float)an.ConvergenceToleranceForce;
            UnitsControlMomentAdaptic.Value = (float)an.ConvergenceToleranceMoment;
            UnitsControlDisplacementAdaptic.Value = (float)an.ConvergenceToleranceDisplacement;
            UnitsControlRotationAdaptic.Value = (float)an.ConvergenceToleranceRotation;
            UnitsControlWorkReferenceAdaptic.Value = an.WorkReference;

            // When this is the Histra solver, the maximum-tolerance and work-reference inputs are
            // hidden and the energy option is shown as "Work". Nothing in this method makes those
            // inputs visible again.
            if (Software.IsHistraSolver())
            {
                LabelMaximumToleranceAdaptic.Visibility = Visibility.Hidden;
                UnitsControlMaximumToleranceAdaptic.Visibility = Visibility.Hidden;

                RadioButtonEnergyCriteriaAdaptic.Content = "Work";
                UnitsControlWorkReferenceAdaptic.Visibility = Visibility.Hidden;
            }

            // The maximum tolerance is loaded even when its control is hidden, so its stored value
            // is kept.
            UnitsControlMaximumToleranceAdaptic.Value = an.MaximumTolerance;

            UnitsControlSDBTolerance.Value = Convert.ToSingle(an.SDB_Tolerance);
            UnitsControlSDBMaxIterations.Value = Convert.ToSingle(an.SDB_MaxIterations);

            // Called last so that the read-only rules apply to the values just loaded.
            SetReadOnlyAdapticConvergenceCriteriaParameters();
        }




    }
}
