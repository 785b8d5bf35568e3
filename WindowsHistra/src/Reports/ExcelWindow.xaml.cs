/*
 * Lets the user choose report tables from a checkbox tree and analysis results from a grid, then
 * writes them to an .xlsx file. The constructor stores the model and paths, and Init fills the
 * analyses grid and combo boxes before building the table tree. Whether the model is locked
 * decides whether output tables and the analyses column exist at all. On export, GetTabs walks the
 * tree into selected and unselected table lists. SaveAs then runs ExcelReport on a separate STA
 * thread, and its progress events are marshalled back through the Dispatcher to progressBar1.
 * AnalysesSourceItems is shared by the grid, the checkbox handlers, the add and select buttons and
 * the export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EventLoggerAndDebug;
using IDEcontrols.CustomStandard;
using System.Threading;
using UtilityLibrary;
using ModelLibrary;
using ModelManagement;
using UtilityLibrary.Tipi;
using ResourcesManager;

namespace WindowsHistra.Reports
{
	/// <summary>
	/// Logica di interazione per ExcelWindow.xaml
	/// </summary>
	public partial class ExcelWindow : Window
	{
		#region Variabili di stato
		/// <summary>
		/// Starts true and is cleared in Window_Loaded; the grid checkbox handlers return early
		/// while it is set, so checkbox events raised while the window is being built leave
		/// AnalysesSourceItems untouched.
		/// </summary>
		private Boolean _suspendEvents = true;
		/// <summary>
		/// Denominator for the progress percentage, replaced by report_ProgressMax; while it keeps
		/// its initial 100, progress values are shown as they arrive.
		/// </summary>
		private Double _progressBarMaxValue = 100;
		#endregion Variabili di stato

		#region Variables

		/// <summary>
		/// Its collections decide which tree nodes are enabled, and it is handed to the report for
		/// the export.
		/// </summary>
		private ModelLibrary.Model _model;
		/// <summary>
		/// Grid rows keyed 0, 1, 2… in creation order; buttonAddOutput_Click appends with last key
		/// + 1, which keeps the keys unique.
		/// </summary>
		public SortedList<Int32, Objects.Others.TableItem> AnalysesSourceItems;

		/// <summary>
		/// Starting folder of the save dialog; an empty string switches the dialog to the Personal
		/// folder.
		/// </summary>
		private String _pathUserDir;
		/// <summary>
		/// Passed unchanged to ExcelReport.SaveAs.
		/// </summary>
		private String _pathSessionDir;
		/// <summary>
		/// Top "Report" node, taken from tree.Items[0] in Window_Loaded; GetTabs starts from its
		/// children when exporting.
		/// </summary>
		ReportTreeItemViewModel root;
		/// <summary>
		/// Executed analyses, assigned only when the model is locked; the step combo and
		/// buttonAddOutput_Click look them up by state.Key.
		/// </summary>
		private SortedList<Int32, Objects.Analyses.Analysis> _analyses;
		#endregion Variables

		/// <summary>
		/// Inizializzazione della maschera.
		/// </summary>
		public ExcelWindow(String PathSessionDir, String PathUserDir, ModelLibrary.Model model)
		{
			_suspendEvents = true;
			_model = model;

			_pathUserDir = PathUserDir;
			_pathSessionDir = PathSessionDir;

			// Must run before Init, which writes to named controls (tree, comboBoxAnalysisOutput,
			// DataGridAnalyses, Col1).
			this.InitializeComponent();

			this.Init();
		}

		/// <summary>
		/// Inizializzazione della maschera.
		/// </summary>
		private void Init()
		{
			this.Title = Software.NameHiStrA + " - Tables";
			Icon = ImageHelper.Icon;
			
			// Fills the analyses grid and output combo, or hides their column when the model is
			// unlocked.
			InitAnalyses();

			InitTreeView();
		}

		/// <summary>
		/// Leaves get a ReportTableEnum plus an enabled flag computed from the model; groups get a
		/// text label. The Output branch is added only for a locked model, so an unlocked model
		/// shows Input tables only.
		/// </summary>
		public void InitTreeView()
		{
			// Root of the hierarchy; every group and leaf below is attached to its Children.
			ReportTreeItemViewModel Project = new ReportTreeItemViewModel("Report", true) { IsInitiallySelected = true};
			#region INPUT
			Project.Children.Add( new ReportTreeItemViewModel("Input", true)
										 {
											 Children ={ new ReportTreeItemViewModel("Elements", true)
															 {
																 // Each element table is enabled only when its
																 // collection has at least one item. The two
																 // restraint tables split Restraints by type:
																 // InputTieContactiClu needs a Support restraint, and
																 // InputTieContactiSlu needs a Friction one. A model
																 // with friction restraints only therefore enables
																 // the second table and disables the first.
																 Children = {	new ReportTreeItemViewModel(ReportTableEnum.InputNodiElem, _model.Collections.Nodes.Count > 0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputQuadElem, _model.Collections.Quads.Count > 0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputVertexElem, _model.Collections.Vertices.Count > 0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputSolidElem, _model.Collections.Solids.Count > 0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputFiberElem, _model.Collections.Fibers.Count > 0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputTrussElem, _model.Collections.Truss.Count > 0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputFrameElem, _model.Collections.Frames.Count > 0),	
																				new ReportTreeItemViewModel(ReportTableEnum.InputTieContactiClu,_model.Collections.Restraints.Collection.Select(x => x).Where(x => x.Value.GetAs<Objects.Restraint>().Type == TypeRestraintEnum.Support).Select(x => x).Count()>0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputTieContactiSlu,_model.Collections.Restraints.Collection.Select(x => x).Where(x => x.Value.GetAs<Objects.Restraint>().Type == TypeRestraintEnum.Friction).Select(x => x).Count()>0)
																			   }
															 },
			                                               new ReportTreeItemViewModel("Materials", true)
															 {
																 Children = {	new ReportTreeItemViewModel(ReportTableEnum.InputMatFC ,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.ForceConcrete)),
																				new ReportTreeItemViewModel(ReportTableEnum.InputMatSteel ,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.ForceSteel)),
																				new ReportTreeItemViewModel(ReportTableEnum.InputMatSection ,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.ForceSectios))
			                                                               }
			                                                 },		
			                                               new ReportTreeItemViewModel("Loads", true)
														     {
																 Children = {	new ReportTreeItemViewModel(ReportTableEnum.InputLoadsForceLoads,_model.Collections.LoadElements.Count>0),
																				new ReportTreeItemViewModel(ReportTableEnum.InputLoadsLinearForce ,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.LoadForceLinear)),
			                                                                    new ReportTreeItemViewModel(ReportTableEnum.InputLoadsTemperature ,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.LoadTemperature)),
			                                                                    new ReportTreeItemViewModel(ReportTableEnum.InputLoadsPrecodedDisplacements ,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.LoadPrecoveredDisplacement)),
			                                                                    new ReportTreeItemViewModel(ReportTableEnum.InputLoadsElementsRigidWeightLoads,ModelOperations.HasTemplates(_model.Collections,PurposeTypeEnum.ForceRigidElementWeight)),
																				new ReportTreeItemViewModel(ReportTableEnum.InputLoadsLinearInertia,true),
																				new ReportTreeItemViewModel(ReportTableEnum.InputLoadsConcentratedInertia,true)																				
																			   }
			                                                 },
											new ReportTreeItemViewModel("Analyses", true)
														     {
																 Children = {	new ReportTreeItemViewModel(ReportTableEnum.InputAnalysesAnalysis,true),
																				new ReportTreeItemViewModel(ReportTableEnum.InputAnalysesModelCombination ,true),
			                                                                    new ReportTreeItemViewModel(ReportTableEnum.InputAnalysesConstraints ,_model.Collections.ModelPoints.Count>0)
			                                                                    
																			   }
			                                                 }
														}});
			#endregion

			#region Output
			// Without a locked model there are no executed analyses to report, so no output node
			// is created.
			if (_model.IsLocked)
			{
				// Both flags are computed once and reused in every enabled expression below.
				Boolean nonLinearAnalysesExecuted = _model.Collections.GetNonLinearAnalysesExecuted().Count > 0;
				Boolean modalAnalysesExecuted =_model.Collections.GetModalAnalysesExecuted().Count > 0;

				Project.Children.Add(new ReportTreeItemViewModel("Output", true)
											 {
												 Children ={ new ReportTreeItemViewModel ("Structure", true)
																 {
																	 // The nonlinear and modal structure tables each
																	 // depend only on their own analysis kind.
																	 Children = {	new ReportTreeItemViewModel(ReportTableEnum.OutputStructureNonLinear, nonLinearAnalysesExecuted),
																					new ReportTreeItemViewModel(ReportTableEnum.OutputStructureModal,modalAnalysesExecuted)
																				}
																 },
				                                            new ReportTreeItemViewModel("Elements", modalAnalysesExecuted || nonLinearAnalysesExecuted)
																	{
																		Children ={ new ReportTreeItemViewModel("Nodes", (modalAnalysesExecuted || nonLinearAnalysesExecuted) && _model.Collections.Nodes.Count > 0)
																						{
																							// Each output element leaf needs a non-empty
																							// collection. Stresses, forces and node results
																							// accept either analysis kind. Strains,
																							// reinforcement area, divergences, restraints,
																							// interface and truss require a nonlinear analysis.
																							Children = { new ReportTreeItemViewModel(ReportTableEnum.OutputElementsNodes, (modalAnalysesExecuted || nonLinearAnalysesExecuted) && _model.Collections.Nodes.Count > 0)}
																						},
																					new ReportTreeItemViewModel("Quad", nonLinearAnalysesExecuted && _model.Collections.Quads.Count > 0)
																							{
																								Children = {	new ReportTreeItemViewModel(ReportTableEnum.OutputElementsQuadStresses, (modalAnalysesExecuted || nonLinearAnalysesExecuted) && _model.Collections.Quads.Count > 0),
																												new ReportTreeItemViewModel(ReportTableEnum.OutputElementsQuadForces,(modalAnalysesExecuted || nonLinearAnalysesExecuted) && _model.Collections.Quads.Count > 0),
																												new ReportTreeItemViewModel(ReportTableEnum.OutputElementsQuadStrains,nonLinearAnalysesExecuted && _model.Collections.Quads.Count > 0),
																												new ReportTreeItemViewModel(ReportTableEnum.OutputElementsQuadReinforcementArea,nonLinearAnalysesExecuted && _model.Collections.Quads.Count > 0),
																												new ReportTreeItemViewModel(ReportTableEnum.OutputElementsQuadDivergences,nonLinearAnalysesExecuted && _model.Collections.Quads.Count > 0)
																												}
																							},
																				new ReportTreeItemViewModel("Vertex", nonLinearAnalysesExecuted && _model.Collections.Vertices.Count > 0)
																						{
																							Children = {	new ReportTreeItemViewModel(ReportTableEnum.OutputElementsVertexStresses, (modalAnalysesExecuted || nonLinearAnalysesExecuted) && _model.Collections.Vertices.Count > 0),
																											new ReportTreeItemViewModel(ReportTableEnum.OutputElementsVertexForces, (modalAnalysesExecuted || nonLinearAnalysesExecuted) && _model.Collections.Vertices.Count > 0),
																											new ReportTreeItemViewModel(ReportTableEnum.OutputElementsVertexStrains, nonLinearAnalysesExecuted && _model.Collections.Vertices.Count > 0),
																											new ReportTreeItemViewModel(ReportTableEnum.OutputElementsVertexDivergences, nonLinearAnalysesExecuted && _model.Collections.Vertices.Count > 0)
																										  }
																						},
																					new ReportTreeItemViewModel("Restraints", nonLinearAnalysesExecuted && _model.Collections.Restraints.Count > 0)
																							{
																								Children = { new ReportTreeItemViewModel(ReportTableEnum.OutputElementsRestraints, nonLinearAnalysesExecuted && _model.Collections.Restraints.Count > 0)}
																							},
																					new ReportTreeItemViewModel("Interface", nonLinearAnalysesExecuted && _model.Collections.Interfaces.Count > 0)
																							{
																								Children = { new ReportTreeItemViewModel( ReportTableEnum.OutputElementsInterface, nonLinearAnalysesExecuted && _model.Collections.Interfaces.Count > 0)}
																							},
						                                            new ReportTreeItemViewModel("Truss", nonLinearAnalysesExecuted && _model.Collections.Truss.Count > 0)
																							{
																								Children = { new ReportTreeItemViewModel(ReportTableEnum.OutputElementsTruss, nonLinearAnalysesExecuted && _model.Collections.Truss.Count > 0)}
																							}
																	
													   }
																	}
																}});
			}
			#endregion

			// Called once the whole hierarchy, including any Output branch, is assembled and
			// before it is bound.
			Project.Initialize();

			// A one-element list, so tree.Items[0] in Window_Loaded is this root.
			tree.ItemsSource = new List<ReportTreeItemViewModel> { Project };

            tree.Focus();
		}

		/// <summary>
		/// Creates one grid row and one matching combo entry for each result set of the executed
		/// states. A modal state gives one row per mode 1..Step; any other executed state gives a
		/// single row. For example, a modal state with Step 3 gives rows "(mode 1)", "(mode 2)" and
		/// "(mode 3)" with three consecutive keys.
		/// </summary>
		private void InitAnalyses()
		{
			// Recreated here, so keys restart at 0.
			AnalysesSourceItems = new SortedList<int, Objects.Others.TableItem>();

			if (_model.IsLocked)
			{
				_analyses = _model.Collections.GetAnalysesExecuted();

				if (_analyses.Count > 0)
				{
					int countItems = 0;
					foreach (var analysis in _analyses.Values)
					{
						if (analysis.AnalysisTypeEnum == TypeAnalysisEnum.Modal)
						{
							foreach (var state in analysis.States.Values)
							{
								if (state.IsExecuted())
								{
									// The bound is inclusive and starts at 1, so a modal state
									// with Step 0 adds nothing.
									for ( int stepIndex = 1; stepIndex <= state.Step; stepIndex++)
									{
										Objects.Others.TableItem item = new Objects.Others.TableItem();
										// The post-increment numbers rows 0, 1, 2… across all
										// analyses, so the SortedList order matches insertion
										// order.
										item.Key = countItems++;
										item.isSelected = false;
										item.StepValue = stepIndex;
										item.Name = analysis.Name + " (mode " + stepIndex.ToString() + ")";
										item.Analysis = analysis;
										item.State = state;
										AnalysesSourceItems.Add(item.Key, item);
										item = null;

										ComboBoxItem comboItem = new ComboBoxItem();
										comboItem.Content = analysis.Name + " (mode " + stepIndex.ToString() + ")";
										// The state travels in Tag so
										// comboBoxAnalysisOutput_SelectionChanged can read its
										// Step and Key.
										comboItem.Tag = state;
										comboBoxAnalysisOutput.Items.Add(comboItem);
										comboItem = null;
									}
								}
							}	
						}
						else
						{					
							foreach (var state in analysis.States.Values)
							{
								if (state.IsExecuted())
								{
									Objects.Others.TableItem item = new Objects.Others.TableItem();
									item.Key = countItems++;
									item.isSelected = false;
									// Uses the same value as the step combo's second fixed entry,
									// which comboBoxAnalysisOutput_SelectionChanged selects by
									// default.
									item.StepValue = -2;
									item.Name = analysis.Name + " (" + state.Combination.ToString() + ")";
									item.Analysis = analysis;
									item.State = state;
									AnalysesSourceItems.Add(item.Key, item);
									item = null;

                                    
									ComboBoxItem comboItem = new ComboBoxItem();
									comboItem.Content = analysis.Name + " (" + state.Combination.ToString() + ")";
									comboItem.Tag = state;
									comboBoxAnalysisOutput.Items.Add(comboItem);
									comboItem = null;
								}		
							}
						}
					}

					// The grid is bound and first entries selected only if some state was
					// executed; choosing combo index 0 is what populates the step combo through
					// its SelectionChanged handler.
					if (comboBoxAnalysisOutput.Items.Count > 0)
					{
						DataGridAnalyses.ItemsSource = AnalysesSourceItems.Values;
						DataGridAnalyses.SelectedIndex = 0;
						comboBoxAnalysisOutput.SelectedIndex=0;
					}
				}
			}
			else
			{
				// A zero star width gives the analyses column no space when the model is unlocked.
				Col1.Width = new GridLength(0, GridUnitType.Star);
			}
		}

		/// <summary>
		/// Evento di caricamento della maschera.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// From here on the checkbox handlers act on user clicks.
			this._suspendEvents = false;
			root = tree.Items[0] as ReportTreeItemViewModel;
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Nothing happens on resize beyond the suspension check.
			if (this._suspendEvents) return;
		}

		/// <summary>
		/// Exports only when at least one enabled table is ticked. When an output table is among
		/// them, the ticked grid rows are passed on; if none are ticked, the user must confirm, and
		/// Yes exports with an empty list.
		/// </summary>
		private void ButtonExport_Click(object sender, RoutedEventArgs e)
		{
			List<ReportTableEnum> tabsSelected = new List<ReportTableEnum>();
			List<ReportTableEnum> tabsNotSelected = new List<ReportTableEnum>();
			bool OutputSelected = false;

			// Starts from the root's children, so the root itself is never classified.
			this.GetTabs(this.root.Children, ref tabsSelected, ref tabsNotSelected, ref OutputSelected);

			if (tabsSelected.Count > 0)
			{
				#region Lista analisi esportate
				List<Objects.Others.TableItem> analyses = null;
				if (OutputSelected)
				{
					// Only the ticked rows in the analyses grid are passed on; the confirmation
					// appears when no row is ticked.
					analyses = this.AnalysesSourceItems.Values.Where(x => x.isSelected).ToList();
					if (analyses.Count == 0)
					{
						if (MessageBoxWindow.Show("No analyses were selected: do you want to continue?", Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.OK, 0, 0) == MessageBoxResult.Yes)
						{
							SaveAs(tabsSelected, tabsNotSelected, analyses, this.CheckBoxOnlySelectedElements.IsChecked.Value);
						}
					}
					else
					{
						SaveAs(tabsSelected, tabsNotSelected, analyses, this.CheckBoxOnlySelectedElements.IsChecked.Value);
					}	
				}
				else
				{
					// With no output table ticked, analyses stays null, and SaveAs receives null
					// instead of an empty list.
					SaveAs(tabsSelected, tabsNotSelected, analyses, this.CheckBoxOnlySelectedElements.IsChecked.Value);
				}
				
				#endregion

				analyses = null;
			}
			else
			{
				// Reached when no enabled leaf is ticked; nothing is exported.
				MessageBoxWindow.Show("Unable to export data: no tables were selected", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, 0, 0);
			}

			tabsSelected = null;
		}

		/// <summary>
		/// Depth-first walk in tree order. An enabled leaf goes to tabsSelected when IsChecked is
		/// true and to tabsNotSelected otherwise. Group nodes (ReportTable Null) and disabled nodes
		/// go to neither list, but their children are still visited.
		/// </summary>
		private void GetTabs(List<ReportTreeItemViewModel> Children, ref List<ReportTableEnum> tabsSelected, ref List<ReportTableEnum> tabsNotSelected, ref bool OutputSelected)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				ReportTreeItemViewModel child = Children[i];
				if (child.IsEnabled)
				{
					if (child.ReportTable != ReportTableEnum.Null)
					{
						if (child.IsChecked == true)
						{
							tabsSelected.Add(child.ReportTable);
							// The cases cover all fifteen output leaves built in InitTreeView; an
							// output table added to the tree but missing here would export without
							// asking about analyses.
							switch (child.ReportTable)
							{
								case ReportTableEnum.OutputStructureNonLinear:
								case ReportTableEnum.OutputElementsNodes:
								case ReportTableEnum.OutputElementsQuadStresses:
								case ReportTableEnum.OutputElementsVertexStresses:
								case ReportTableEnum.OutputElementsTruss:
								case ReportTableEnum.OutputElementsQuadForces:
								case ReportTableEnum.OutputElementsQuadStrains:
								case ReportTableEnum.OutputElementsQuadReinforcementArea:
								case ReportTableEnum.OutputElementsVertexForces:
								case ReportTableEnum.OutputElementsVertexStrains:
								case ReportTableEnum.OutputElementsInterface:
								case ReportTableEnum.OutputElementsRestraints:
								case ReportTableEnum.OutputStructureModal:
								case ReportTableEnum.OutputElementsQuadDivergences:
								case ReportTableEnum.OutputElementsVertexDivergences:
									OutputSelected = true;
									break;
								default:
									break;
							}
						}
						else
						{
							tabsNotSelected.Add(child.ReportTable);
						}
					}
				}
				// Recursion does not depend on IsEnabled, so leaves under a disabled group are
				// still examined.
				if (Children[i].Children.Count > 0)
					this.GetTabs(Children[i].Children, ref tabsSelected, ref tabsNotSelected, ref OutputSelected);
			}
		}

		#region Input
		private void checkBoxInsideGrid_Checked(object sender, RoutedEventArgs e)
		{
			// Ignores checkbox events raised before the window has loaded.
			if (this._suspendEvents) return;

			this.checkBoxInsideGrid_ValueChanged(true);
		}

		private void checkBoxInsideGrid_Unchecked(object sender, RoutedEventArgs e)
		{
			// Same guard as the Checked handler, passing false instead.
			if (this._suspendEvents) return;

			this.checkBoxInsideGrid_ValueChanged(false);
		}

		/// <summary>
		/// Applies the value to every highlighted grid row, not only the one clicked, so ticking
		/// one box with three rows highlighted ticks all three. The grid is rebound only for
		/// multi-row selections, so the other rows' checkboxes redraw.
		/// </summary>
		private void checkBoxInsideGrid_ValueChanged(Boolean val)
		{
			foreach (var item in this.DataGridAnalyses.SelectedItems)
			{
				// The row is found by its Key, so each displayed item must still be in
				// AnalysesSourceItems.
				this.AnalysesSourceItems[((Objects.Others.TableItem)item).Key].isSelected = val;
			}
			if (this.DataGridAnalyses.SelectedItems.Count > 1)
			{
				DataGridAnalyses.ItemsSource = null;
				DataGridAnalyses.ItemsSource = this.AnalysesSourceItems.Values;
			}
		}
		
		/// <summary>
		/// Rebuilds the step list for the chosen state: three fixed entries, then 0, StepSave,
		/// 2·StepSave… up to Step, plus Step itself when it is off that grid. With Step 10 and
		/// StepSave 4 this gives 0, 4, 8; the loop stops at i = 12, and 12 − 4 = 8 &lt; 10 adds 10.
		/// With Step 8, 8 &lt; 8 is false, so nothing is added.
		/// </summary>
		private void comboBoxAnalysisOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Null when nothing is selected, in which case the step list is left as it is.
			ComboBoxItem selectedItem = comboBoxAnalysisOutput.SelectedItem as ComboBoxItem;
			if (selectedItem != null)
			{
				Objects.Analyses.AnalysisState state = selectedItem.Tag as Objects.Analyses.AnalysisState;
				comboBoxAnalysisStepOutput.Items.Clear();
				comboBoxAnalysisStepOutput_AddComboBoxItem(-1);
				comboBoxAnalysisStepOutput_AddComboBoxItem(-2);
				comboBoxAnalysisStepOutput_AddComboBoxItem(-3);
				Int32 i = 0;
				for (; i <= state.Step; i+= _analyses[state.Key].StepSave)
				{
					comboBoxAnalysisStepOutput_AddComboBoxItem(i);
				}
				if (i - _analyses[state.Key].StepSave < state.Step)
				{
					comboBoxAnalysisStepOutput_AddComboBoxItem(state.Step);
				}
				// Index 1 is the -2 entry, the value non-modal rows are created with.
				comboBoxAnalysisStepOutput.SelectedIndex = 1;
			}
		}

		private void comboBoxAnalysisStepOutput_AddComboBoxItem(int step)
		{
			ComboBoxItem item = new ComboBoxItem();
			// Shows GetStepString's text, while Tag keeps the integer that buttonAddOutput_Click
			// casts back with (int).
			item.Content = Objects.Others.TableItem.GetStepString(step);
			item.Tag = step;
			comboBoxAnalysisStepOutput.Items.Add(item);
			item = null;
		}

		private void comboBoxAnalysisStepOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			
		}

		/// <summary>
		/// Adds a ticked row for the chosen state and step. Its key is the last key + 1, or 0 when
		/// the list is empty, because maxKey starts at -1. Name comes from the analysis combo text,
		/// so the step lives only in StepValue.
		/// </summary>
		private void buttonAddOutput_Click(object sender, RoutedEventArgs e)
		{
			if (comboBoxAnalysisOutput.SelectedItem != null && comboBoxAnalysisStepOutput.SelectedItem != null)
			{
				var cbo1 = comboBoxAnalysisOutput.SelectedItem as ComboBoxItem;
				var cbo2 = comboBoxAnalysisStepOutput.SelectedItem as ComboBoxItem;

				var state = cbo1.Tag as Objects.Analyses.AnalysisState;

				int maxKey = -1;
				if (AnalysesSourceItems.Count > 0)
				{
					maxKey = AnalysesSourceItems.LastOrDefault().Value.Key;
				}

				Int32 stepValue = (int)cbo2.Tag;

				Objects.Others.TableItem item = new Objects.Others.TableItem();
				item.Key = ++maxKey;
				item.isSelected = true;
				item.StepValue = stepValue;
				item.Name = cbo1.Content.ToString();
				item.Analysis = _analyses[state.Key];
				item.State = state;
				AnalysesSourceItems.Add(item.Key, item);

				// Rebinding refreshes the grid; the new row, the last by key, is then selected and
				// scrolled into view.
				DataGridAnalyses.ItemsSource = null;
				DataGridAnalyses.ItemsSource = this.AnalysesSourceItems.Values;
				DataGridAnalyses.SelectedItem = item;
				DataGridAnalyses.SelectedIndex = this.AnalysesSourceItems.Count-1;
				DataGridAnalyses.ScrollIntoView(item);
			}
		}

		private void DataGridAnalyses_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			// Every edit is cancelled, so cells stay read-only and ticks change only through the
			// checkbox and button handlers.
			e.Cancel = true;
		}

		private void DataGridAnalyses_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
		}
		#endregion Input

		#region export
		/// <summary>
		/// Opens the save dialog in the user folder, or in Personal when that path is empty. On OK,
		/// the export runs on a new thread and this method returns at once without waiting for it.
		/// </summary>
		private void SaveAs(List<ReportTableEnum> tabsSelected, List<ReportTableEnum> tabsNotSelected, List<Objects.Others.TableItem> analyses, Boolean onlySelectedElements)
		{
			System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
			if (_pathUserDir != "")
			{
				saveDialog.InitialDirectory = this._pathUserDir;
			}
			else
			{
				saveDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			saveDialog.Filter = "Excel 2007 file (*.xlsx)|*.xlsx";
			saveDialog.FilterIndex = 1;
			saveDialog.RestoreDirectory = true;
			saveDialog.FileName = "report";

			if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The lambda captures the lists and the dialog; FileName and FilterIndex are read
				// when the worker runs.
				System.Threading.Thread thread = new Thread(() =>
					this.SaveAs_InThread(tabsSelected, tabsNotSelected, analyses, saveDialog.FileName, saveDialog.FilterIndex, onlySelectedElements));				
				// The apartment state must be set before Start; the worker runs as STA.
				thread.SetApartmentState(System.Threading.ApartmentState.STA);
				thread.Start();				
			}
		}

		private void SaveAs_InThread(List<ReportTableEnum> tabsSelected, List<ReportTableEnum> tabsNotSelcted, List<Objects.Others.TableItem> analyses, String FileName, Int32 FilterIndex, Boolean onlySelectedElements)
		{
            // A new report object for each export; both handlers are subscribed before SaveAs, so
            // progress is received from the start.
            WindowsHistraLibrary.Report.ExcelReport excel = new WindowsHistraLibrary.Report.ExcelReport();		

			excel.Progress += new WindowsHistraLibrary.Report.ExcelReport.ProgressEventHandler(report_Progress);
			excel.ProgressMax += new WindowsHistraLibrary.Report.ExcelReport.ProgressEventHandler(report_ProgressMax);
			excel.SaveAs(tabsSelected, tabsNotSelcted, analyses, FileName, FilterIndex, _model, this._pathSessionDir, onlySelectedElements);
		}

		/// <summary>
		/// Raised on the worker thread; Invoke runs the update on the UI thread and blocks until it
		/// finishes. The floor of 1 keeps the later division from reaching zero.
		/// </summary>
		private void report_ProgressMax(object sender, WindowsHistraLibrary.Report.ExcelReport.ProgressEventArgs e)
		{
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => 
			{
				this._progressBarMaxValue = Math.Max(1.0, e.Value);
			}));
		}

		private void report_Progress(object sender, WindowsHistraLibrary.Report.ExcelReport.ProgressEventArgs e)
		{
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => 
			{
				// Converts to a whole percentage: with a max of 200 and a value of 50, 50 / 200 ×
				// 100 = 25.
				this.progressBar1.Value = Math.Floor(e.Value / this._progressBarMaxValue * 100);
			}));			
		}

		/// <summary>
		/// Ticks every row and rebinds so the checkboxes redraw; does nothing when there are no
		/// rows.
		/// </summary>
		private void buttonSelectAll_Click(object sender, RoutedEventArgs e)
		{
			if (this.AnalysesSourceItems.Count > 0)
			{
				foreach (var item in this.AnalysesSourceItems)
				{
					item.Value.isSelected = true;
				}
				this.DataGridAnalyses.ItemsSource = null;
				this.DataGridAnalyses.ItemsSource = this.AnalysesSourceItems.Values;
			}
		}
		
		/// <summary>
		/// Mirror of select-all: clears every row's tick and rebinds the grid.
		/// </summary>
		private void buttonDeselectAll_Click(object sender, RoutedEventArgs e)
		{
			if (this.AnalysesSourceItems.Count > 0)
			{
				foreach (var item in this.AnalysesSourceItems)
				{
					item.Value.isSelected = false;
				}
				this.DataGridAnalyses.ItemsSource = null;
				this.DataGridAnalyses.ItemsSource = this.AnalysesSourceItems.Values;
			}
		}				
		#endregion
	}
}
