/*
 * Edits the load-related settings of the analysis selected in the main grid: its equilibrium
 * stages, its load function, the applied-load coefficients of each sub-combination, and its
 * push-over modal options. The load function is a set of (pseudo-time, multiplier) points. They
 * are stored in _loadFunctionItems, linked to a LoadFunction in _loadFunctions through
 * loadFunctionKey, and each Analysis points to its function through LoadFunctionKey.
 * UpdateLoadFunctions builds the load-function grid and the graph from these dictionaries. Edits
 * flow back through DataGrid_LoadFunction_BeginningEdit, which records colindex and rowindex, and
 * then DataGrid_LoadFunction_CellEditEnding, which checks the value and writes it. Every control
 * is made read-only or disabled according to _isLocked for the selected analysis.
 */
using CommonIDEControls.CustomStandard;
using CommonObjectManagement;
using EventLoggerAndDebug;
using IDEcontrols;
using Microsoft.Xna.Framework;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using UtilityLibrary;
using UtilityLibrary.Matematics;
using Tipi = UtilityLibrary.Tipi;
using System.IO;
using System.Drawing;
using ZedGraph;
using System.Drawing.Drawing2D;

namespace WindowsHistra.WindowAnalyses
{	
    public partial class WindowAnalysesDefinition : Window
    {
        private void StepsTemplate_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            // suspendEvents is set while the window fills its controls from code, so values loaded
            // programmatically are not written back into the selected stage.
            if (suspendEvents)
            {
                return;
            }
            // Without a selected stage row the new value is dropped; values outside the Int16
            // range make Convert.ToInt16 throw.
            StageItem __item = this.DataGridEquilibriumStage.SelectedItem as StageItem;
            if (__item != null)
            {
                __item.Steps = Convert.ToInt16(e.NewValue);
            }
        }

        private void ButtonAddEquilibriumStage_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is added when no row in the main grid is selected.
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            if (__actSel == null)
                return;
            // AnalysisKey of the main-grid row is the key into _analyses, so the new stage belongs
            // to the analysis shown there.
            Analysis _item = _analyses[__actSel.AnalysisKey];
            AddDefaultStageItem(_item);
            //it's important to put here: current selection is reset when RefreshDataGridEquilibriumType(...)
            RefreshDataGridEquilibriumStage(__actSel);
        }

        /// <summary>
        /// Removes the stage selected in DataGridEquilibriumStage from the selected analysis, or
        /// warns when either grid has no selection.
        /// </summary>
        private void ButtonDeleteEquilibriumStage_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            if (__actSel != null)
            {
                StageItem _selectedStageItem = this.DataGridEquilibriumStage.SelectedItem as StageItem;
                if (_selectedStageItem != null)
                {
                    // Stages are removed by their Key, so the grid row and the StageItems entry
                    // must share that key.
                    Analysis _analysis = _analyses[__actSel.AnalysisKey];
                    //delete selected
                    _analysis.StageItems.Remove(_selectedStageItem.Key);                    
                    //it's important to put here: current selection is reset when RefreshDataGridEquilibriumType(...)
                    RefreshDataGridEquilibriumStage(__actSel);
                }
                else
                {
                    MessageBoxWindow.Show("Unable to delete: select an item in order to delete it",
                                          Software.NameHiStrA,
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Warning,
                                          MessageBoxResult.OK, 0, 0);
                }
            }
            else
            {
                MessageBoxWindow.Show("Unable to delete: select an item in order to delete it",
                                      Software.NameHiStrA,
                                      MessageBoxButton.OK,
                                      MessageBoxImage.Warning,
                                      MessageBoxResult.OK, 0, 0);
            }
        }

        /// <summary>
        /// Loads the selected analysis's load function into the discretization control, the
        /// Force/Time radio buttons, the point grid and the graph. If the analysis refers to a
        /// function that does not exist, a default one is created first and linked to it. The
        /// default has DiscrVal 0.1, Time discretization, and the two points (0, 0) and (1, 1), so
        /// the grid and graph always have something to show.
        /// </summary>
        private void UpdateLoadFunctions(MainGridAnalysisElementItem g)
        {            
            LoadFunction _item = null;
            if (_loadFunctions.ContainsKey(_analyses[g.AnalysisKey].LoadFunctionKey))
                _item = _loadFunctions[_analyses[g.AnalysisKey].LoadFunctionKey];
            else
            {
                // New keys are one above the current largest key. For example, with function keys
                // 1 and 4 the new function gets key 5.
                _item = new LoadFunction
                {
                    DiscrVal = 0.1f,
                    typeDiscr = false,
                    key = _loadFunctions.Keys.Max() + 1
                };
                _loadFunctions.Add(_item.key, _item);

                LoadFunctionItem __item = new LoadFunctionItem
                {
                    key = _loadFunctionItems.Keys.Max() + 1,
                    loadFunctionKey = _item.key,
                    pseudoTime = 0,
                    multiplier = 0
                };
                _loadFunctionItems.Add(__item.key, __item);
                // The second item's key is computed after the first was added, so the two default
                // points get consecutive keys.
                __item = new LoadFunctionItem
                {
                    key = _loadFunctionItems.Keys.Max() + 1,
                    loadFunctionKey = _item.key,
                    pseudoTime = 1,
                    multiplier = 1
                };
                _loadFunctionItems.Add(__item.key, __item);

                // Storing the new key in the analysis makes the next call find the function
                // instead of creating another one.
                _analyses[g.AnalysisKey].LoadFunctionKey = _item.key;
            }

            UnitsControlMaxDiscretization.Value = Convert.ToSingle(_item.DiscrVal);
            UnitsControlMaxDiscretization.IsReadOnly = _isLocked(g);
            // typeDiscr true maps to Force and false to Time; RadioButtonForce_Checked and
            // RadioButtonTime_Checked write the same mapping back.
            if (_item.typeDiscr == true)
                RadioButtonForce.IsChecked = true;
            else
                RadioButtonTime.IsChecked = true;

            RadioButtonForce.IsEnabled = !_isLocked(g);
            RadioButtonTime.IsEnabled = !_isLocked(g);
            UpdateDataGrid_LoadFunction(g);
            UpdateGrapichsUserControl1_in_LoadFunctions(g.AnalysisKey);
        }

        /// <summary>
        /// Redraws the load-function graph with one point per load function item of the analysis,
        /// pseudo-time on X and multiplier on Y. Points are plotted in the order _loadFunctionItems
        /// enumerates them. Unlike the grid, this includes every item of the function, whatever its
        /// key.
        /// </summary>
        private void UpdateGrapichsUserControl1_in_LoadFunctions(int AnalysisKey)
        {
            LoadFunction LF = _loadFunctions[_analyses[AnalysisKey].LoadFunctionKey];
            var _items = _loadFunctionItems.Where(x => x.Value.loadFunctionKey == LF.key).Select(x => x.Value);
            List<double> _listPseudoTime = new List<double>();
            List<double> _listMolt = new List<double>();
            foreach (var _item in _items)
            {
                double pseudoTime = _item.pseudoTime;
                double moltiplicatore = _item.multiplier;
                _listPseudoTime.Add(pseudoTime);
                _listMolt.Add(moltiplicatore);
            }
            // Clearing before Set leaves only the one curve of the current function on the graph.
            GrapichsUserControl1.Clear();
            GrapichsUserControl1.Set("LoadFunction", "PseudoTime", "Multiplier",
                "LoadFunction",
                Tipi.DimensionalFigureEnum.NONE, Tipi.DimensionalFigureEnum.NONE,false, false,
                false, false, false,
                AxisType.Linear, AxisType.Linear,
                false, false, false);
            GrapichsUserControl1.ShowLegend(false);
            GrapichsUserControl1.AddCurve(_listPseudoTime.ToArray(), _listMolt.ToArray(), System.Drawing.Color.Black, "",
                SymbolType.Circle, null, true,
                2f, 7f, false, false, 1f, DashStyle.Solid);
            GrapichsUserControl1.SetSize(0, 0);
            _listMolt = null;
            _listPseudoTime = null;
        }

        /// <summary>
        /// Rebuilds the grid source from the function's items, keeping only those with a
        /// non-negative key. Each row is wrapped in a GridLoadFunctionElementItem whose
        /// PropertyChanged refreshes the view. The previous selected row index is kept where it
        /// still exists.
        /// </summary>
        private void UpdateDataGrid_LoadFunction(MainGridAnalysisElementItem g)
        {
            _gridLoadFunctionElementSource = null;
            _gridLoadFunctionElementSource = new ObservableCollection<GridLoadFunctionElementItem>();
            LoadFunction LF = _loadFunctions[_analyses[g.AnalysisKey].LoadFunctionKey];
            foreach (var item in _loadFunctionItems.Where(x => x.Value.loadFunctionKey == LF.key).Select(x => x.Value))
            {
                if (item.key >= 0)
                {
                    GridLoadFunctionElementItem temp = new GridLoadFunctionElementItem();
                    temp.key = item.key;
                    temp.Multiplier = item.multiplier;
                    temp.PseudoTime = item.pseudoTime;
                    // Each row's PropertyChanged refreshes the grid view, so changes to a row's
                    // values show at once.
                    temp.PropertyChanged += DataGrid_LoadFunction_OnPropertyChanged;

                    _gridLoadFunctionElementSource.Add(temp);
                }
            }
            // Clamps the old selection to the new rows. A SelectedIndex of -1 gives 0, and an
            // index of 7 with 5 rows gives 4.
            int rowindex = Math.Max(0, Math.Min(this.DataGrid_LoadFunction.SelectedIndex, this._gridLoadFunctionElementSource.Count - 1));
            // Setting ItemsSource to null first forces the grid to rebind to the new collection.
            this.DataGrid_LoadFunction.ItemsSource = null;
            this.DataGrid_LoadFunction.ItemsSource = this._gridLoadFunctionElementSource;
            this.DataGrid_LoadFunction.IsReadOnly = _isLocked(g);
            this.DataGrid_LoadFunction.SelectedItem = _gridLoadFunctionElementSource[rowindex];
            // UpdateLayout generates the row containers so GetRow can find the selected row and
            // give it keyboard focus.
            this.DataGrid_LoadFunction.UpdateLayout();
            this.DataGrid_LoadFunction.ScrollIntoView(this.DataGrid_LoadFunction.SelectedItem);
            DataGridRow _row = GetRow(this.DataGrid_LoadFunction, rowindex);
            if (_row != null)
            {
                _row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        /// <summary>
        /// Lets the user pick a text file and reads it into time and acceleration lists through
        /// ReadTXT; the lists are local to this handler.
        /// </summary>
        private void buttonLoadFile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.InitialDirectory = "c:\\";
            openFileDialog1.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
            openFileDialog1.FilterIndex = 2;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ReadTXT(openFileDialog1.FileName, out List<double> _listLocalTime,  out List<double> _listAcc);
            }
        }
        /// <summary>
        /// Reads a text file of numbers as (time, acceleration) pairs. Tokens are split on single
        /// spaces, and any token that double.TryParse rejects under the current culture is skipped.
        /// All values are flattened into one list and then paired in order. For example, the lines
        /// "0 0.1" and "0.01 0.2" give times [0, 0.01] and accelerations [0.1, 0.2]. Because only
        /// spaces separate tokens, a line such as "0\t0.1" is one token, fails to parse and
        /// contributes nothing.
        /// </summary>
        internal void ReadTXT(string filepath, out List<double> _listTime, out List<double> _listAcc)
        {
            int i = 0;
            int N = 2; //DT; ACC
            //Save data imported in _listTXT per element

            List<double> _listTXT = new List<double>();
            _listTime = new List<double>();
            _listAcc = new List<double>();

            StreamReader reader = new StreamReader(filepath);

            while (!reader.EndOfStream)
            {
                string[] line = reader.ReadLine().Split(' ');
                foreach (var token in line)
                    if (double.TryParse(token.Trim(), out double val))
                    {
                        _listTXT.Add(val);
                    }
            }            
            // Count / N truncates, so an odd number of values leaves the last one unpaired and
            // dropped.
            for (i = 0; i < _listTXT.Count / N; i++)
            {
                _listTime.Add(_listTXT[i * N]);
                _listAcc.Add(_listTXT[i * N + 1]);
            }

            reader.Close();            
        }
        /// <summary>
        /// Returns the row container for an item index, or null if the grid still has not generated
        /// it.
        /// </summary>
        private DataGridRow GetRow(DataGrid grid, int index)
        {
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            if (null == row)
            {
                // May be virtualized, bring into view and try again. 
                grid.UpdateLayout();
                // Scrolling the item into view makes the virtualizing grid create its container,
                // so the second lookup can succeed.
                grid.ScrollIntoView(grid.Items[index]);
                row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void DataGrid_LoadFunction_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {            
        }

        /// <summary>
        /// Refreshing the default view re-applies any sorting or grouping on the grid after a row
        /// value changes.
        /// </summary>
        private void DataGrid_LoadFunction_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CollectionViewSource.GetDefaultView(_gridLoadFunctionElementSource).Refresh();
        }

        /// <summary>
        /// Checks a new PseudoTime against its neighbours so that pseudo-times keep increasing down
        /// the grid. It uses colindex and rowindex recorded by DataGrid_LoadFunction_BeginningEdit,
        /// and AnalysisKey is not used. Only column 0 is checked, and only when there are at least
        /// two rows; every other edit is accepted. The failure message is returned in result.
        /// </summary>
        private bool IsValueValidInDataGrid_LoadFunction(int AnalysisKey, double value, out string result)
        {
            result = "";
            if (colindex == 0 && _gridLoadFunctionElementSource.Count > 1)
            {
                // max_pseudotime is the largest pseudo-time among rows 0 to rowindex+1. With rows
                // [0, 1, 2, 3] and rowindex 2, the rows checked are 0 through 3, giving 3.
                double max_pseudotime = _gridLoadFunctionElementSource.First().PseudoTime;
                for (int i = 0; i < _gridLoadFunctionElementSource.Count; i++)
                {
                    if (i == rowindex + 2)
                        break;
                    GridLoadFunctionElementItem _item = _gridLoadFunctionElementSource[i];
                    max_pseudotime = Math.Max(max_pseudotime, _item.PseudoTime);
                }
                // min_pseudotime is the smallest of max_pseudotime and the pseudo-times from row
                // Count-2 down to row rowindex-1. With rows [0, 1, 2, 3] and rowindex 2, rows 2
                // and 1 are checked, giving 1, so the allowed interval is (1, 3).
                double min_pseudotime = max_pseudotime;
                for (int i = _gridLoadFunctionElementSource.Count - 2; i >= 0; i--)
                {
                    if (i == rowindex - 2)
                        break;
                    GridLoadFunctionElementItem _item = _gridLoadFunctionElementSource[i];
                    min_pseudotime = Math.Min(min_pseudotime, _item.PseudoTime);
                }
                if (rowindex > 0 && rowindex < _gridLoadFunctionElementSource.Count - 1)
                {
                    result = "Value " + value.ToString() + " has to be inner in interval (" + min_pseudotime.ToString() + ", " + max_pseudotime.ToString() + ")";
                    return min_pseudotime < value && value < max_pseudotime;
                }
                else if (rowindex == 0)
                {
                    result = "Value " + value.ToString() + " has to be minor than " + max_pseudotime.ToString();
                    return value < max_pseudotime;
                }
                else
                {
                    result = "Value " + value.ToString() + " has to be major than " + min_pseudotime.ToString();
                    return value > min_pseudotime;
                }
            }
            return true;
        }

        /// <summary>
        /// True from the start of a load-function cell edit until CellEditEnding handles it. While
        /// it is set, ButtonDeleteSelectedRow_Click deletes nothing.
        /// </summary>
        private bool IsDataGrid_LoadFunction_BeginnedEdit = false;
        private void DataGrid_LoadFunction_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {           
            // DisplayIndex 0 is treated as PseudoTime and 1 as Multiplier by the validation and by
            // CellEditEnding.
            colindex = e.Column.DisplayIndex;
            rowindex = DataGrid_LoadFunction.ItemContainerGenerator.IndexFromContainer(e.Row);
            IsDataGrid_LoadFunction_BeginnedEdit = true;
        }

        /// <summary>
        /// Parses and checks an edited load-function cell, then writes it into _loadFunctionItems
        /// and redraws. An invalid or non-numeric value turns the text red, shows a message and
        /// sets e.Cancel so the cell stays in edit mode. A grid row whose key is not yet in
        /// _loadFunctionItems is a new row, and a LoadFunctionItem is created for it.
        /// </summary>
        private void DataGrid_LoadFunction_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {            
            if (e.EditAction == DataGridEditAction.Cancel)
                return;
            if (e.EditingElement is TextBox)
            {
                TextBox _editBox = e.EditingElement as TextBox;
                if (_editBox != null)
                {
                    double doubleVal = 0;
                    string result = "";
                    if (Operations.TryParseDouble(_editBox.Text, ref doubleVal))
                    {
                        _editBox.Foreground = System.Windows.Media.Brushes.Black;
                        MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();                        
                        GridLoadFunctionElementItem item = (GridLoadFunctionElementItem)DataGrid_LoadFunction.SelectedItem;
                        LoadFunction LF = _loadFunctions[_analyses[__actSel.AnalysisKey].LoadFunctionKey];
                        if (item != null)
                        {
                            if (IsValueValidInDataGrid_LoadFunction(__actSel.AnalysisKey, doubleVal, out result))
                            {
                                LoadFunctionItem _LFitem;
                                bool isAddinLF = false;
                                if (_loadFunctionItems.ContainsKey(item.key))
                                {
                                    _LFitem = _loadFunctionItems[item.key];
                                }
                                else
                                {
                                    isAddinLF = true;
                                    // A new item's key is one above the largest existing key, or 1
                                    // when the dictionary is empty.
                                    int _key = _loadFunctionItems.Count > 0 ? _loadFunctionItems.Keys.Max() + 1 : 1;
                                    _LFitem = new LoadFunctionItem(){
                                        loadFunctionKey =  LF.key,
                                        key = _key
                                    };
                                    // When only the multiplier of a new row is typed, the point is
                                    // placed after all the others. For example, with pseudo-times
                                    // 0 and 1 the new point gets pseudo-time 2.
                                    if (colindex == 1) //se modifico solo multiplier
                                    {
                                        double _maxPseudotime = 0;
                                        foreach (var temp in _gridLoadFunctionElementSource)
                                        {
                                            _maxPseudotime = Math.Max(_maxPseudotime, temp.PseudoTime);
                                        }
                                        _maxPseudotime = _maxPseudotime + 1;
                                        _LFitem.pseudoTime = _maxPseudotime;
                                    }
                                }
                                // The parsed value goes into the field of the column being edited:
                                // 1 is the multiplier and any other index the pseudo-time.
                                if (colindex == 1)
                                    _LFitem.multiplier = doubleVal;
                                else
                                    _LFitem.pseudoTime = doubleVal;

                                // A new item needs a full grid rebuild so the row carries the new
                                // key. For an existing item, only the graph is redrawn.
                                if (isAddinLF)
                                {
                                    _loadFunctionItems.Add(_LFitem.key, _LFitem);
                                    UpdateDataGrid_LoadFunction(__actSel);
                                    UpdateGrapichsUserControl1_in_LoadFunctions(__actSel.AnalysisKey);
                                }
                                else
                                {
                                    // Aggiorno il grafico senza ricaricare i dati dal datagrid
                                    UpdateGrapichsUserControl1_in_LoadFunctions(__actSel.AnalysisKey);
                                }
                            }
                            else
                            {
                                _editBox.Foreground = System.Windows.Media.Brushes.Red;
                                MessageBoxWindow.Show(" Error: " + result,
                                                      Software.NameHiStrA,
                                                      MessageBoxButton.OK,
                                                      MessageBoxImage.Information,
                                                      MessageBoxResult.OK, 0, 0);
                                e.Cancel = true;
                            }
                        }
                        else
                        {
                            MessageBoxWindow.Show(" Error: GridLoadFunctionElementItem is null!",
                                                      Software.NameHiStrA,
                                                      MessageBoxButton.OK,
                                                      MessageBoxImage.Information,
                                                      MessageBoxResult.OK, 0, 0);
                        }
                    }
                    else
                    {
                        _editBox.Foreground = System.Windows.Media.Brushes.Red;
                        MessageBoxWindow.Show(" Error: \"" + _editBox.Text + "\" isn't a number value!",
                                                      Software.NameHiStrA,
                                                      MessageBoxButton.OK,
                                                      MessageBoxImage.Information,
                                                      MessageBoxResult.OK, 0, 0);
                        e.Cancel = true;
                    }   
                }
            }
            // Reached for every edit that was not cancelled, valid or not, so row deletion works
            // again after it.
            IsDataGrid_LoadFunction_BeginnedEdit = false;
        }

        /// <summary>
        /// Deletes the selected load-function point when the analysis is unlocked, no cell is being
        /// edited, the grid has more than three items and the point's PseudoTime is not 0. The
        /// point at pseudo-time 0 is therefore always kept.
        /// </summary>
        private void ButtonDeleteSelectedRow_Click(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            if (!_isLocked(__actSel) && DataGrid_LoadFunction.SelectedItem != null && !IsDataGrid_LoadFunction_BeginnedEdit)
            {
                if (DataGrid_LoadFunction.Items.Count > 3)
                {
                    GridLoadFunctionElementItem item = DataGrid_LoadFunction.SelectedItem as GridLoadFunctionElementItem;
                    if (item != null)
                    {
                        if (item.PseudoTime != 0)
                        {
                            // Removal goes by the row's key in _loadFunctionItems; the grid and
                            // graph are then rebuilt from that dictionary.
                            _loadFunctionItems.Remove(item.key);
                            UpdateDataGrid_LoadFunction(__actSel);
                            UpdateGrapichsUserControl1_in_LoadFunctions(__actSel.AnalysisKey);
                        }
                        else
                        {
                            MessageBoxWindow.Show("Unable to delete selected row: PseudoTime has to be equal to zero for first item!",
                                                  Software.NameHiStrA,
                                                  MessageBoxButton.OK,
                                                  MessageBoxImage.Warning,
                                                  MessageBoxResult.OK, 0, 0);
                        }
                    }                   
                }
                else
                {
                    MessageBoxWindow.Show("Unable to delete selected row: at least 2 items are required!",
                                          Software.NameHiStrA,
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Warning,
                                          MessageBoxResult.OK, 0, 0);
                }
            }
        }

        private void ButtonClearTableLoadFunction_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Stores Time discretization (typeDiscr false) in the selected analysis's load function.
        /// </summary>
        private void RadioButtonTime_Checked(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            if (__actSel != null)
            {
                LoadFunction LF = _loadFunctions[_analyses[__actSel.AnalysisKey].LoadFunctionKey];
                LF.typeDiscr = false;
            }
        }

        /// <summary>
        /// Stores Force discretization (typeDiscr true) in the selected analysis's load function.
        /// </summary>
        private void RadioButtonForce_Checked(object sender, RoutedEventArgs e)
        {
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            if (__actSel != null)
            {
                LoadFunction LF = _loadFunctions[_analyses[__actSel.AnalysisKey].LoadFunctionKey];
                LF.typeDiscr = true;
            }
        }

        /// <summary>
        /// Stores the control's value as the DiscrVal of the selected analysis's load function.
        /// </summary>
        private void UnitsControlMaxDiscretization_ValueChanged(object sender, CommonIDEControls.CustomStandard.UnitsControl.ValueChangedEventArgs e)
        {
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            if (__actSel != null)
            {
                LoadFunction LF = _loadFunctions[_analyses[__actSel.AnalysisKey].LoadFunctionKey];
                LF.DiscrVal = Convert.ToDouble(UnitsControlMaxDiscretization.Value);
            }
        }

        private void TextBoxPseudoTime_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TextBoxMultiplier_TextChanged(object sender, TextChangedEventArgs e)
        {
        }        

        /// <summary>
        /// Shows the clicked point's coordinates as a tooltip, with X labelled T and Y labelled
        /// Mult.
        /// </summary>
        private void GrapichsUserControl1_MouseClickOnPoint(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPointEventArgs e)
        {
            GrapichsUserControl1.ToolTipInMouseClick = "{T=" + e.MousePosition.X + "; Mult=" + e.MousePosition.Y + "}";
        }

        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, IDEcontrols.CustomStandard.GraphichsUserControl.MouseClickOnPolygonEventArgs e)
        {
        }
        #region Push-Over Analysis, Modal Type

        /// <summary>
        /// Lists the sub-combinations of the selected analysis's load combination, one per row of
        /// its Coefficient table. Each item shows the row's SubComboName and has the row index as
        /// its Tag.
        /// </summary>
        private void UpdateLoadsApplied(MainGridAnalysisElementItem g)
        {            
            LoadCombination loadCombination = _loadCombinationCollection[g.LoadCombinationKey];
            // Clearing the items raises SelectionChanged with no selection, which
            // ComboBoxSubLoadCombination_SelectionChanged ignores.
            ComboBoxSubLoadCombination.Items.Clear();

            int numSubLoadCombination = loadCombination.NumSubCombination();
            for (int i = 0; i < numSubLoadCombination; i++)
            {
                ComboBoxItem item = new ComboBoxItem()
                {
                    Content = loadCombination.Coefficient.Rows[i]["SubComboName"].ToString(),
                    Tag = i
                };
                ComboBoxSubLoadCombination.Items.Add(item);
            }
            // Selecting the first entry raises SelectionChanged, which fills DataGrid_comb for
            // sub-combination 0.
            ComboBoxSubLoadCombination.SelectedIndex = 0;
        }

        private void ComboBoxSubLoadCombination_DropDownOpened(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Any exception while filling the coefficient grid is logged and not rethrown, so a bad
        /// coefficient cell leaves the grid unchanged.
        /// </summary>
        private void ComboBoxSubLoadCombination_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxSubLoadCombination.SelectedItem != null)
                {
                    ComboBoxItem item = (ComboBoxItem)ComboBoxSubLoadCombination.SelectedItem;
                    RefreshSecondBinding((int)item.Tag);
                }
            }
            catch (Exception exc)
            {
                string logMessage = "Error in WindowAnalysesDefinition>ComboBoxSubLoadCombination_SelectionChanged: ";
                Logger.Log(exc, logMessage, DebugLevel.Errors);
            }
        }

        /// <summary>
        /// Fills DataGrid_comb with the coefficients of each load condition for the given sub-combination
        /// </summary>
        /// <param name="SubLoadCombinationKey">It is the index of the item selected in ComboBoxSubLoadCombination</param>
        private void RefreshSecondBinding(int SubLoadCombinationKey)
        {
            _gridLoadsAppliedElementSource = null;
            _gridLoadsAppliedElementSource = new List<GridLoadsAppliedElementItem>();
            MainGridAnalysisElementItem __actSel = dataGridMainSelectedItem();
            LoadCombination lc = _loadCombinationCollection[__actSel.LoadCombinationKey];
            // One row per load condition. The cell is looked up in the sub-combination's row under
            // the column named after the condition, and it must hold a CombinationCoefficientData.
            foreach (LoadCondition loadCondition in _loadConditionCollection.Values)
            {
                CombinationCoefficientData _coef = (CombinationCoefficientData)lc.Coefficient.Rows[SubLoadCombinationKey][loadCondition.Name];
                GridLoadsAppliedElementItem item = new GridLoadsAppliedElementItem()
                {
                    CondizioneCarico = loadCondition.Name,
                    CoefficienteDaVisualizzare = _coef.TypeData.ToString()
                };
                // The shown coefficient is computed by LoadTemplateManager from the condition and
                // its coefficient data, while TypeData only gives the label.
                item.ValoreCoefficiente = LoadTemplateManager.GetCoefficient(loadCondition, _coef);
                _gridLoadsAppliedElementSource.Add(item);
            }
            DataGrid_comb.ItemsSource = _gridLoadsAppliedElementSource;
            DataGrid_comb.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            DataGrid_comb.IsReadOnly = _isLocked(__actSel);
        }
        /// <summary>
        /// Returns the grid's current item, or null when there is none; the cast fails for any
        /// other item type.
        /// </summary>
        private GridLoadsAppliedElementItem _dataGridCombSelecteditem()
        {
            return (GridLoadsAppliedElementItem)DataGrid_comb.CurrentItem;
        }

        private void DataGrid_comb_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        private void DataGrid_comb_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void DataGrid_comb_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }
        private void DataGrid_comb_CurrentCellChanged(object sender, EventArgs e)
        {
        }
        #endregion
        #region Push-Over Analysis, Modal Type

        /// <summary>
        /// Fills the push-over modal controls for the selected analysis and fixes its saved choices
        /// first. An unknown spectrum key falls back to the last spectrum, and an unknown modal
        /// analysis to the one with the lowest key. The modal analysis combo, the mode combo and
        /// the spectrum combo are then filled and selected from the analysis. Finally the enabled
        /// and read-only state is set by PushModal_Type.
        /// </summary>
        private void UpdatePushModal(MainGridAnalysisElementItem g)
        {
            Analysis _item = _analyses[g.AnalysisKey];

            //Spectrum
            if (!_collections.SpectralResponses.ContainsKey(_item.PushModal_Spectrum))
            {
                _item.PushModal_Spectrum = _collections.SpectralResponses.Last().Key;
            }

            ComboBoxModalAnalysis.Items.Clear();            
            ComboBoxMode.Items.Clear();
            ComboBoxMode.IsEnabled = !_isLocked(g);
            // Modal analyses come sorted by key, so First() is the lowest key.
            SortedList<int, Analysis> modalAnalyses = GetModalAnalyses();
            if(modalAnalyses.Count > 0 && !modalAnalyses.ContainsKey(_item.PushModal_ModalAnalysisKey))
            {
                _item.PushModal_ModalAnalysisKey = modalAnalyses.First().Key;
            }
            if (modalAnalyses.Count > 0)
            {
                int mm = 0;
                foreach (Analysis a in modalAnalyses.Values)
                {
                    ComboBoxItem item = new ComboBoxItem()
                    {
                        Content = a.Name,
                        Tag = a
                    };
                    ComboBoxModalAnalysis.Items.Add(item);
                    // The combo selects the entry whose Key matches the saved modal analysis; mm
                    // counts entries added so far.
                    if (_item.PushModal_ModalAnalysisKey == a.Key)
                    {
                        ComboBoxModalAnalysis.SelectedIndex = mm;
                    }
                        
                    mm++;
                }
                // Runs before the mode list is built, passing the chosen modal analysis's
                // NumberOfEigenModes so the analysis can fit its push-over settings to it.
                _item.CheckPushoverModalAnalysisDefinition(modalAnalyses[_item.PushModal_ModalAnalysisKey].NumberOfEigenModes);
                ComboBoxModalAnalysis.IsEnabled = !_isLocked(g);
                
                // Modes are numbered from 1, so mode i is at combo index i-1; if
                // PushModal_SingleMode is outside 1 to NumberOfEigenModes, nothing is selected.
                for (int i = 1; i <= modalAnalyses[_item.PushModal_ModalAnalysisKey].NumberOfEigenModes; i++)
                {
                    ComboBoxItem item = new ComboBoxItem()
                    {
                        Content = i.ToString(),
                        Tag = i
                    };
                    ComboBoxMode.Items.Add(item);
                    if (_item.PushModal_SingleMode == i) //By default the starting mode is 1
                    {
                        ComboBoxMode.SelectedIndex = i - 1;
                    }
                }

            }
            else
            {
                // With no modal analysis, both combos get one placeholder item with a null Tag and
                // are disabled.
                MessageBoxWindow.Show("No modal analysis defined. Please define a modal analysis at least.",
                                      Software.NameHiStrA,
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Warning,
                                          MessageBoxResult.OK, 0, 0);
                ComboBoxItem item = new ComboBoxItem()
                {
                    Content = "No modal analysis defined",
                    Tag = null
                };
                ComboBoxModalAnalysis.Items.Add(item);
                ComboBoxModalAnalysis.SelectedIndex = 0;
                ComboBoxModalAnalysis.IsEnabled = false;
                item = new ComboBoxItem()
                {
                    Content = "No modal analysis defined",
                    Tag = null
                };
                ComboBoxMode.Items.Add(item);
                ComboBoxMode.SelectedIndex = 0;
                ComboBoxMode.IsEnabled = false;
            }
            ComboBoxPushModal_Spectrum.Items.Clear();
            foreach (SpectralResponse s in _collections.SpectralResponses.Values)
            {
                ComboBoxItem item = new ComboBoxItem()
                {
                    Content = s.Name,
                    Tag = s
                };

                ComboBoxPushModal_Spectrum.Items.Add(item);
                // Items.Count - 1 is the index of the item just added, so the matching spectrum is
                // selected.
                if (s.Key == _item.PushModal_Spectrum)
                {                    
                    ComboBoxPushModal_Spectrum.SelectedIndex = ComboBoxPushModal_Spectrum.Items.Count - 1;
                }
            }
            ComboBoxPushModal_Spectrum.IsEnabled = !_isLocked(g);
            UnitsControlPushModalMass.Value = _item.PushModalMassMin;

            UpdateDataGridPushModal(g);
            // These settings run after the general enabling above, so they override it. For
            // example, single-mode disables the spectrum combo and mass type disables the mode
            // combo even when the analysis is unlocked. A PushModal_Type not listed here leaves
            // the earlier settings in place.
            switch (_item.PushModal_Type)
            {
                case Tipi.PushModalTypeEnum.PushModalMassType:
                    this.RadioButtonMassModalPush.IsChecked = true;
                    DataGridPushModal.IsReadOnly = true;
                    DataGridPushModal.IsEnabled = true;
                    ComboBoxMode.IsEnabled = false;
                    UnitsControlPushModalMass.IsEnabled = !_isLocked(g);
                    break;
                case Tipi.PushModalTypeEnum.PushModalSingleMode:
                    this.RadioButtonSingleModePush.IsChecked = true;
                    ComboBoxPushModal_Spectrum.IsEnabled = false;
                    DataGridPushModal.IsReadOnly = true;
                    DataGridPushModal.IsEnabled = true;
                    ComboBoxMode.IsEnabled = !_isLocked(g);
                    UnitsControlPushModalMass.IsEnabled = false;
                    break;
                case Tipi.PushModalTypeEnum.PushModalMultiMode_Custom:
                    this.RadioButtonMultiModeCustom.IsChecked = true;
                    DataGridPushModal.IsReadOnly = _isLocked(g);
                    DataGridPushModal.IsEnabled = true;
                    ComboBoxMode.IsEnabled = false;
                    UnitsControlPushModalMass.IsEnabled = false;
                    break;
            }
            RadioButtonSingleModePush.IsEnabled = !_isLocked(g);
            RadioButtonMassModalPush.IsEnabled = !_isLocked(g);
            RadioButtonMultiModeCustom.IsEnabled = !_isLocked(g);

        }

        /// <summary>
        /// Collects all Modal analyses keyed and sorted by their Key. The ContainsKey check skips a
        /// repeated key instead of letting SortedList.Add throw.
        /// </summary>
        public SortedList<int, Analysis> GetModalAnalyses()
        {
            SortedList<int, Analysis> ret = new SortedList<int, Analysis>();
            foreach (Analysis a in _analyses.Values)
            {
                if (a.AnalysisTypeEnum == Tipi.TypeAnalysisEnum.Modal && !ret.ContainsKey(a.Key))
                {
                    ret.Add(a.Key,a);
                }
            }
            return ret;
        }

        
        #endregion
    }
}
