/*
 * Edits a model's load combinations in a WPF grid by flattening them into one DataTable row per
 * sub-combination, then rebuilding the combinations from those rows on accept. Init builds the
 * table columns, fills rows through addRows, and creates grid columns in a different order from
 * the table, so the edit handlers turn grid column positions into table indexes by fixed offsets.
 * For bridge models the grid shows a ListCollectionView over the table grouped by Name and Schema;
 * otherwise it shows the table's default view. UpdateModel replaces the model's combination and
 * analysis collections only when Accept is clicked; closing any other way asks before discarding
 * edits.
 */
using EventLoggerAndDebug;
using Objects.Analyses;
using Objects.Loads;
using Objects.Template;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using UtilityLibrary;
using CommonObjectManagement;
using UtilityLibrary.Matematics;
using CustomConverter = UtilityLibrary.CustomConverter;
using ModelLibrary.Wizard.Bridge;
using UtilityLibrary.Tipi;

namespace WindowsHistra.Load
{
    /// <summary>
    /// Interaction logic for LoadCombinationWindow.xaml
    /// </summary>
    public partial class LoadCombinationWindow : Window
    {
        /// <summary>
        /// Reference to the model's load conditions; the order of its values fixes the order of the
        /// per-condition column pairs in both the table and the grid, since both are built by
        /// iterating it.
        /// </summary>
        SortedList<int, LoadCondition> _loadConditions;
        /// <summary>
        /// Model's analyses, checked before a combination is deleted and passed by reference to
        /// UpdateAnalysisState on accept.
        /// </summary>
        SortedList<int, Analysis> _analyses;
        /// <summary>
        /// Flat editing table: Key, Name, SubComboName, Type, then a type column and a '_Value'
        /// column for each load condition, then Schema, Position and Combination. Handlers index
        /// its columns by number, so this order is relied on.
        /// </summary>
        DataTable dt;
        string _pathSessionDir;
        ModelLibrary.Model _model;
        /// <summary>
        /// Grouped view over dt used as the grid source for bridge models; null means the grid
        /// binds dt.DefaultView directly.
        /// </summary>
        ListCollectionView lw;

        /// <summary>
        /// True when the load combinations have been changed
        /// </summary>
        public bool LoadCombinationIsChanged;
        
        /// <summary>
        /// Get or set the schema table
        /// </summary>
        public DataTable Table
        {
            // dt is replaced when the grouped view is refreshed after an edit and by UpdateModel
            // with a ToTable copy, so after Accept this returns that copy rather than the table
            // built by Init.
            get { return dt; }
            set { dt = value; }
        }

        /// <summary>
        /// Initializes a new instance of the LoadCombinationWindow .NET Windows
        /// Presentation Foundation (WPF) window using the passed objects.
        /// </summary>
        /// <param name="model">The model which the analysis</param>
        /// <param name="PathSessionDir">The string path root folder</param>
        public LoadCombinationWindow(ModelLibrary.Model model, string PathSessionDir)
        {
            _model = model;
            _pathSessionDir = PathSessionDir;

            // InitializeComponent must run before Init, which uses dataGrid, the toggle buttons
            // and the row buttons declared in XAML.
            InitializeComponent();

            Init();
        }

        /// <summary>
        /// Runs for every close, including the one caused by setting DialogResult; only Accept sets
        /// _Accepted, so Cancel and the title-bar close both ask first. Answering No sets e.Cancel
        /// and the window stays open with its edits.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if(!_Accepted)
            {
                if(MessageBoxWindow.Show(
                    "Do you want to close this window? All changes will be ignored.",
                    Software.NameHiStrA,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.No) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                }
            }
        }
        public bool isExpanded = true;

        /// <summary>
        /// Init the element
        /// </summary>
        public void Init()
        {
            Title = Software.NameHiStrA + " - Load combinations";
            this.Icon = ResourcesManager.ImageHelper.Icon;
            this.WindowState = WindowState.Maximized;

            // The grouping controls are hidden for non-bridge models, where the grid is never
            // grouped.
            if (!_model.IsBridge)
            {
                ToggleButtonGroup.Visibility = System.Windows.Visibility.Collapsed;
                ToggleButtonExpand.Visibility = System.Windows.Visibility.Collapsed;
            }

            SortedList<int, Objects.Loads.LoadCombination> combos = _model.Collections.LoadCombinations;
            _loadConditions = _model.Collections.LoadConditions;
            _analyses = _model.Collections.Analyses;
            // Table columns are added in a fixed order that the index arithmetic in
            // dataGrid_CellEditEnding relies on: condition i gets its type column at index 4 + 2i
            // and its value column at 5 + 2i.
            dt = new DataTable("LoadCombination");

            dt.Columns.Add("Key", typeof(int));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("SubComboName", typeof(string));
            DataColumn dtc;
            dtc = new DataColumn("Type", typeof(string));
            dtc.ReadOnly = false;
            dt.Columns.Add(dtc);
            dtc = null;
            foreach (LoadCondition lc in _loadConditions.Values)
            {
                // Each condition contributes a type column named by GetName() and a value column
                // with the '_Value' suffix; addRows and UpdateModel read and write cells through
                // these names.
                dt.Columns.Add(lc.GetName(), typeof(string));
                dt.Columns.Add(lc.GetName() + "_Value", typeof(string));
            }
            dt.Columns.Add("Schema", typeof(string));
            dt.Columns.Add("Position", typeof(int));
            dt.Columns.Add("Combination", typeof(int));

            foreach (Objects.Loads.LoadCombination lc in combos.Values)
            {
                addRows(lc);
            }

            // Grid columns are built in their own order: Name, Type, SubCombo, Schema, Position,
            // Combination, then a type combo and a Value text column per condition. With colindex
            // = DisplayIndex + 1, condition i sits at colindex 7 + 2i and 8 + 2i, which is why
            // CellEditEnding subtracts 2, 3 or 4 to reach table indexes.
            dataGrid.Columns.Clear();
            DataGridTextColumn dgtc;
            DataGridComboBoxColumn dgcbc;
            dgtc = new DataGridTextColumn();
            dgtc.Binding = new Binding("Name");
            dgtc.Header = "Name";
            dataGrid.Columns.Add(dgtc);
            dgtc = null;
            dgcbc = new DataGridComboBoxColumn();
            dgcbc.TextBinding = new Binding("Type");
            dgcbc.ItemsSource = new ComboBoxLimitStateList();
            dgcbc.Header = "Type";
            dataGrid.Columns.Add(dgcbc);
            dgcbc = null;
            dgtc = new DataGridTextColumn();
            dgtc.Binding = new Binding("SubComboName");
            dgtc.Header = "SubCombo";
            dataGrid.Columns.Add(dgtc);
            dgtc = null;

            dgtc = new DataGridTextColumn();
            dgtc.Binding = new Binding("Schema");
            dgtc.Header = "Schema";
            // Schema, Position and Combination are collapsed rather than left out for non-bridge
            // models, so display indexes and the colindex offsets are the same in both cases.
            if (!_model.IsBridge)
            {
                dgtc.Visibility = Visibility.Collapsed;
            }
            dataGrid.Columns.Add(dgtc);
            dgtc = null;
            dgtc = new DataGridTextColumn();
            dgtc.Binding = new Binding("Position");
            dgtc.Header = "Position";
            if (!_model.IsBridge)
            {
                dgtc.Visibility = Visibility.Collapsed;
            }
            dataGrid.Columns.Add(dgtc);
            dgtc = null;
            dgtc = new DataGridTextColumn();
            dgtc.Binding = new Binding("Combination");
            dgtc.Header = "Combination";
            if (!_model.IsBridge)
            {
                dgtc.Visibility = Visibility.Collapsed;
            }
            dataGrid.Columns.Add(dgtc);
            dgtc = null;

            foreach (LoadCondition lc in _loadConditions.Values)
            {
                dgcbc = new DataGridComboBoxColumn();
                // The header is the condition name, which GetColumnName reads back to find the
                // LoadCondition when a type is chosen; the 'Value' header of the next column is
                // what IsColumnValueNumber matches.
                dgcbc.TextBinding = new Binding(lc.Name);
                dgcbc.ItemsSource = new TypeDataEnumList(true);
                dgcbc.Header = lc.Name;
                dataGrid.Columns.Add(dgcbc);
                dgcbc = null;

                dgtc = new DataGridTextColumn();
                dgtc.Binding = new Binding(lc.Name + "_Value");
                dgtc.Header = "Value";
                dataGrid.Columns.Add(dgtc);
                dgtc = null;
            }
            // Builds the grouped view when applicable, binds the grid and selects the first row.
            UpdateListCollectionView();
            UpdateDataGrid(0);
        }

        /// <summary>
        /// Appends one table row per sub-combination of combo, copying Key, Name and the
        /// limit-state string into each, so rows of the same combination can later be found by Key
        /// and regrouped by UpdateModel.
        /// </summary>
        private void addRows(Objects.Loads.LoadCombination combo)
        {
            int numSubCombination = combo.NumSubCombination();
            for (int subComboIndex = 0; subComboIndex < numSubCombination; subComboIndex++)
            {
                DataRow dr_r = dt.NewRow();
                dr_r["Key"] = combo.Key;
                dr_r["Name"] = combo.Name;
                dr_r["Type"] = combo.LimitState.LimitStateEnumToLimitStateString();

                // Sub-combination rows are read from combo.Coefficient by position, so that table
                // needs at least NumSubCombination rows.
                dr_r["SubComboName"] = combo.Coefficient.Rows[subComboIndex]["SubComboName"].ToString();

                // A missing or null Schema becomes 'NoSchema'; a missing Position below becomes 0.
                if(combo.Coefficient.Columns.Contains("Schema") && 
                    combo.Coefficient.Rows[subComboIndex]["Schema"] != System.DBNull.Value)
                {
                    dr_r["Schema"] = (string)combo.Coefficient.Rows[subComboIndex]["Schema"];
                }
                else
                {
                    dr_r["Schema"] = "NoSchema";
                }

                if(combo.Coefficient.Columns.Contains("Position") && 
                    combo.Coefficient.Rows[subComboIndex]["Position"] != System.DBNull.Value)
                {
                    dr_r["Position"] = (int)combo.Coefficient.Rows[subComboIndex]["Position"];
                }
                else
                {
                    dr_r["Position"] = 0;
                }

                if(combo.Coefficient.Columns.Contains("Combination") && 
                    combo.Coefficient.Rows[subComboIndex]["Combination"] != System.DBNull.Value)
                {
                    dr_r["Combination"] = (int)combo.Coefficient.Rows[subComboIndex]["Combination"];
                }
                else
                {
                    // Without a stored Combination the sub-combination name is converted to an
                    // integer, e.g. SubComboName '3' gives Combination 3; non-numeric text makes
                    // Convert.ToInt32 throw.
                    dr_r["Combination"] = Convert.ToInt32(dr_r["SubComboName"]);
                }

                CombinationCoefficientData ccd;
                foreach (LoadCondition lc in _loadConditions.Values)
                {
                    // A cell that does not hold a CombinationCoefficientData leaves that
                    // condition's type and value cells empty.
                    ccd = combo.Coefficient.Rows[subComboIndex][lc.Name] as CombinationCoefficientData;
                    if (ccd != null)
                    {
                        dr_r[lc.GetName()] = ccd.TypeData.ToString();
                        // The value text comes from GetCoefficient; UpdateModel later parses this
                        // same text back, splitting on '*' for non-numeric types.
                        dr_r[lc.GetName() + "_Value"] = CommonObjectManagement.LoadTemplateManager.GetCoefficient(lc , ccd);
                    }
                }

                dt.Rows.Add(dr_r);
            }
        }

        /// <summary>
        /// Update the load combination data grid
        /// </summary>
        /// <param name="SelectedIndex">index to select</param>
        void UpdateDataGrid(int SelectedIndex = -1)
        {
            // update index selection
            if (SelectedIndex == -1)
                SelectedIndex = dataGrid.SelectedIndex;

            // A SelectedIndex of -1 keeps the grid's current selection; the source is cleared
            // first so the grid drops its old items before binding either the grouped view or the
            // plain view.
            dataGrid.ItemsSource = null;
            if (lw == null)
                dataGrid.ItemsSource = dt.DefaultView;
            else
                dataGrid.ItemsSource = lw;

            // The index is checked against dt's row count, so an index beyond the table, e.g.
            // after the last rows are deleted, leaves nothing selected.
            if ((SelectedIndex >= 0) && (SelectedIndex < dt.Rows.Count))
            {
                dataGrid.SelectedIndex = SelectedIndex;
            }

            // Adding and deleting are disabled whenever the model is locked; cell editing is not
            // restricted here.
            buttonDeleteRow.IsEnabled = !_model.IsLocked;
            buttonAddRow.IsEnabled = !_model.IsLocked;
        }

        /// <summary>
        /// Variables for storing which cell has been entered into editing mode
        /// </summary>
        int rowindex, colindex;

        /// <summary>
        /// Event catching new cell edit sessions
        /// </summary>
        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Store the column number
            colindex = e.Column.DisplayIndex + 1;

            // Store the row number
            rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);

            // Clears any error text left by an earlier refused edit.
            Label1.Content = "";

            // manage columns disabled for editing
            if (colindex >= 2 && colindex <= 6)
            {
                // Grid columns Type, SubCombo, Schema, Position and Combination (colindex 2 to 6)
                // are refused, leaving Name and the per-condition columns editable.
                MessageBoxWindow.Show(string.Format("You cannot edit the column named '{0}'", e.Column.Header),
                    Software.NameHiStrA,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    MessageBoxResult.OK);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Call it when you want to extract the value of a cell
        /// </summary>
        /// <param name="row">index row </param>
        /// <param name="col">index col</param>
        /// <returns>return the element readed</returns>
        object ExtractValue(int row, int col)
        {
            // row indexes the grid's items, which follow the bound view, while col indexes the
            // DataRowView's table columns, not grid columns.
            return (dataGrid.Items[row] as DataRowView)[col];
        }

        /// <summary>
        /// get the column name of this data grid
        /// </summary>
        /// <returns></returns>
        string GetColumnName(int col)
        {
            // col is a 1-based colindex, so col - 1 is the display index; for condition type
            // columns the header returned is the condition name.
            return dataGrid.Columns[col - 1].Header.ToString();
        }

        /// <summary>
        /// A column counts as numeric when its header contains 'Value', the header given to every
        /// per-condition value column.
        /// </summary>
        bool IsColumnValueNumber(int col)
        {
            return dataGrid.Columns[col - 1].Header.ToString().Contains("Value");
        }

        /// <summary>
        /// use to update the combination grid. If the name of the combination is changed, all lines associated with this combination have his name changed.
        /// </summary>
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // A cancelled edit leaves the row untouched and skips the view rebuild below.
            if (e.EditAction == DataGridEditAction.Cancel)
                return;

            // If editing a textbox, extract the value
            if (e.EditingElement is TextBox)
            {                
                TextBox tb = e.EditingElement as TextBox;
                
                if (tb != null)
                {
                    // manage the change of a value column
                    if (IsColumnValueNumber(colindex))
                    {
                        // Value cell: a parsed float is written as text into the table value
                        // column (colindex - 3) and the condition's type column (colindex - 4) is
                        // forced to 'Number'; e.g. typing 1.35 in the first condition's Value
                        // (colindex 8) writes table columns 5 and 4.
                        float v = 0;

                        // if converted without exception ...
                        if (Operations.TryParseFloat(tb.Text, ref v))
                        {
                            // set textBox foreground color as main color, since we're not editing anymore
                            // (who knows if the previous time we set it to red?)
                            tb.Foreground = System.Windows.Media.Brushes.Black;
                            Label1.Content = "";
                            // data row 
                            DataRowView rowView = dataGrid.Items[rowindex] as DataRowView;
                            rowView.Row[colindex - 3] = v.ToString();
                            rowView.Row[colindex - 4] = "Number";

                            LoadCombinationIsChanged = true;
                        }
                        else
                        {
                            // colour in red the text of the textbox since we're in edit mode
                            tb.Foreground = System.Windows.Media.Brushes.Red;
                            // Setting e.Cancel keeps the cell in edit mode with the red text so
                            // the entry can be corrected.
                            Label1.Content = " Error: \"" + tb.Text + "\" isn't a number value!";

                            e.Cancel = true;
                        }
                    }
                    else if (IsColumnSubComboName(colindex))
                    {
                        int number = 0;
                        bool isValid = false;
                        // SubCombo text is accepted only as a positive whole number with no '.' or
                        // ',', e.g. '2' passes while '0', '-1' or '2.0' are refused; accepted text
                        // is stored by the cell's binding.
                        if (!tb.Text.Contains(".") && !tb.Text.Contains(",") && int.TryParse(tb.Text, out number) && number > 0)
                        {
                            isValid = true;
                            tb.Foreground = System.Windows.Media.Brushes.Black;
                            Label1.Content = "";
                            LoadCombinationIsChanged = true;
                        }
                        if (!isValid)
                        {
                            tb.Foreground = System.Windows.Media.Brushes.Red;
                            Label1.Content = " Error: \"" + tb.Text + "\" isn't a positive integer value!";
                            e.Cancel = true;
                        }
                    }
                    else if (colindex == 1)
                    {
                        // Name edit: every row sharing the edited row's Key (ItemArray[0]) gets
                        // the new name, so all sub-combinations of a combination keep one name.
                        tb.Foreground = System.Windows.Media.Brushes.Black;
                        Label1.Content = "";
                        // rename all the rows of the edited combination
                        DataRowView rowView = dataGrid.Items[rowindex] as DataRowView;
                        int key = (int)rowView.Row.ItemArray[0];
                        var comboRows = dataGrid.Items.AsParallel().Cast<DataRowView>()
                            .Where(rv => (int)rv.Row.ItemArray[0] == key).Select(rv => rv.Row);
                        foreach (DataRow row in comboRows)
                        {
                            row[colindex] = tb.Text;
                        }
                        LoadCombinationIsChanged = true;
                    }
                }
            }
            // if editing a combo box, select the right custom ComboBox item
            else if (e.EditingElement is ComboBox && ((ComboBox)e.EditingElement).SelectedItem != null)
            {
                // Condition type chosen from the combo: the table's value column (colindex - 2)
                // gets the coefficient text and the type column (colindex - 3) the chosen name.
                ComboBox combobox = e.EditingElement as ComboBox;

                // set value
                string value;
                // Choosing 'Number' sets the value to '1'; any other type builds a coefficient
                // with value 0 that a schema coefficient may replace.
                if(!combobox.SelectedItem.Equals("Number"))
                {
                    DataRowView rowView = dataGrid.Items[rowindex] as DataRowView;
                    CombinationCoefficientData ccd = new CombinationCoefficientData(
                        CustomConverter.StringToEnum<TypeDataEnum>(combobox.SelectedItem.ToString())
                        , 0
                        , TypeDataEnum.Number); //default value of combination to update with the real value afterwards
                    
                    string colName = GetColumnName(colindex);                    
                    // The condition is found by matching the column header to its Name; when none
                    // matches, the value becomes '0'.
                    var conditionIter = _loadConditions.Values.Where(x => x.Name == colName );
                    if(conditionIter.Count() > 0)
                    {
                        LoadCondition c = conditionIter.First();
                        // null Schema name or null SecondTypeData => do not check coefficients by mean of Schemas
                        if(ccd.SecondTypeData == TypeDataEnum.Number)
                        {
                            // A schema coefficient is applied only when the row's Schema text
                            // names a template whose PurposeType is Schema and which is a Schema;
                            // otherwise the value stays 0.
                            string schemaName = rowView["Schema"] != null? rowView["Schema"].ToString() : null;
                            if(!TeltaZo.StringUti.IsNull(schemaName))
                            {
                                var schemaCnd =_model.Collections.Templates.Values.
                                    FirstOrDefault(o => o.PurposeType == TemplatePurposeEnum.Schema && o.Name == schemaName );

                                if(schemaCnd != null && schemaCnd is Schema)
                                {
                                    Schema schema = schemaCnd as Schema;
                                    // Only conditions for which IsVehicle, IsCentrifuga,
                                    // IsfrenaturaAvviamento or IsSerpeggio is true take a
                                    // coefficient from the schema; others keep 0.
                                    if(c.IsVehicle())
                                    {
                                        ccd.Value = schema.VehicleCoeff;
                                    }
                                    else if(c.IsCentrifuga())
                                    {
                                        ccd.Value = schema.CentrifugaCoeff;
                                    }
                                    else if(c.IsfrenaturaAvviamento())
                                    {
                                        ccd.Value = schema.FrenaturaCoeff;
                                    }
                                    else if(c.IsSerpeggio())
                                    {
                                        ccd.Value = schema.SerpeggioCoeff;
                                    }
                                }
                            }
                        }

                        // set combination value field
                        value = CommonObjectManagement.LoadTemplateManager.GetCoefficient(c, ccd);
                    }
                    else
                    {
                        value = "0";
                    }

                }
                else
                {
                    value = "1";
                }

                // rowindex was captured in dataGrid_BeginningEdit, so the row written is the one
                // whose edit started.
                DataRowView view = dataGrid.Items[rowindex] as DataRowView;
                view.Row[colindex - 2] = value;
                view.Row[colindex - 3] = combobox.SelectedItem.ToString();
                LoadCombinationIsChanged = true;
            }

            // LoadCombinationIsChanged stays true once set, so every later edit that is not
            // refused also rebuilds the grouped view.
            if(LoadCombinationIsChanged && !e.Cancel)
            {
                // Nothing more happens when the grid is bound to the plain DataView instead of the
                // grouped view.
                ListCollectionView collectionView = dataGrid.ItemsSource as ListCollectionView;
                if (collectionView != null)
                {
                    // The grouped view wraps a view over dt. The view is rebuilt over that table
                    // and rebound, so the groups pick up renamed names and changed schemas.
                    dt = ((DataView)collectionView.SourceCollection).Table;
                    UpdateListCollectionView();
                    // Committing the row and rebinding are posted to the dispatcher so they run
                    // after this handler returns, not while the grid is still ending the cell
                    // edit; the grid is rebound only if the row commit succeeds.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (dataGrid.CommitEdit(DataGridEditingUnit.Row, true))
                            UpdateDataGrid();
                    }));
                }
            }
        }

        /// <summary>
        /// click to add a load combination
        /// </summary>
        private void buttonAddRow_Click(object sender, RoutedEventArgs e)
        {
            // Picks an unused name of the form UserN: each pass bumps N for every row matching the
            // current candidate and repeats until a full pass finds no match; e.g. with rows User1
            // then User2, one pass yields User3 and the next confirms it.
            string noName = "User1";
            int countUser = 1;
            bool getName = true;
            bool change = false;
            while (getName)
            {
                foreach(DataRow row in dt.Rows)
                {
                    if(row["Name"].ToString().Equals(noName))
                    {
                        countUser++;
                        noName = "User" + countUser.ToString();
                        change = true;
                    }
                }
                if(change == false)
                {
                    getName = false;
                }
                change = false;
            }

            // The key is one more than the largest key among the current rows.
            Objects.Loads.LoadCombination LoadCombo = new Objects.Loads.LoadCombination(){
                Key = dt.Rows.Cast<DataRow>().Select(r => (int)r["Key"]).DefaultIfEmpty(0).Max() + 1, 
                Name = noName, 
                LimitState = LimitStateEnum.U};
            // The new combination starts with limit state U and is edited in
            // CombinationLimitStateWindow; nothing is added unless the dialog returns true.
            CombinationLimitStateWindow dialog = new CombinationLimitStateWindow(LoadCombo);

            if(!(bool)ShowDialog(dialog)) return;
            // The combination goes through LoadTemplateManager.UpdateLoadCombination with the
            // model collections before its rows are appended to the table.
            CommonObjectManagement.LoadTemplateManager.UpdateLoadCombination(_model.Collections, LoadCombo);

            addRows(LoadCombo);
            UpdateListCollectionView();
            // The index given is the table's last row, where addRows appended the new rows.
            UpdateDataGrid(dt.Rows.Count - 1);
        }

        /// <summary>
        /// Makes the dialog owned by this window and hidden from the taskbar, then shows it modally
        /// and returns its DialogResult.
        /// </summary>
        private bool? ShowDialog(Window w)
        {
            w.Owner = this;
            w.ShowInTaskbar = false;
            return w.ShowDialog();
        }

        /// <summary>
        /// Grouping is built only for bridge models and only when group is true; otherwise lw is
        /// cleared so UpdateDataGrid binds the plain table view. Callers follow this with
        /// UpdateDataGrid for the grid to show the new view.
        /// </summary>
        void UpdateListCollectionView(bool group = true)
        {
            if (_model.IsBridge && group)
            {
                DataView dv = dt.DefaultView;
                lw = new ListCollectionView(dv);
                lw.GroupDescriptions.Add(new PropertyGroupDescription("Name"));
                lw.GroupDescriptions.Add(new PropertyGroupDescription("Schema"));
            }
            else
            {
                lw = null;
            }
        }

        /// <summary>
        /// click to delete a load combination
        /// </summary>
        private void buttonDeleteRow_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no row is selected.
            if (dataGrid.SelectedIndex < 0)
            {
                return;
            }

            DataRow selectedRow = ((DataRowView)dataGrid.SelectedItem).Row;
            int deletedCombinationKey = (int)selectedRow["Key"];
            // A combination whose Key is the LoadCombinationKey of any analysis is not deleted;
            // the first such analysis is named in the message.
            var analysisIter = _analyses.Values.Where(x => x.LoadCombinationKey ==  deletedCombinationKey);
            if(analysisIter.Count() > 0)
            {
                Analysis analysis = analysisIter.First();
                MessageBoxWindow.Show(string.Format("Unable to delete the selected load combination '{0}'", selectedRow["Name"])
                    + System.Environment.NewLine + 
                    "because it is used by the analysis '" + analysis.Name + "'.",
                    Software.NameHiStrA_Small,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    MessageBoxResult.OK);
                return;
            }

            // All rows of the combination are collected by Key and copied into a list before any
            // is removed, so removing rows does not disturb the query.
            var dataRowViewIter = dataGrid.Items.AsParallel().Cast<DataRowView>()
                .Where(rv => (int)rv.Row.ItemArray[0] == deletedCombinationKey).Select(rv => rv.Row);
            List<DataRow> dataRowIter = dataRowViewIter.ToList();
            // More than one row asks about deleting the combination with all its sub-combinations;
            // a single row gets the shorter question.
            if (dataRowIter.Count() > 1)
            {
                if (MessageBoxWindow.Show(string.Format("Do you want to delete the selected load combination '{0}' and all its {1} sub-combinations?", selectedRow["Name"], dataRowIter.Count()),
                    Software.NameHiStrA_Small + " - Delete load combinations",
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Question,
                    MessageBoxResult.OK) == MessageBoxResult.No)
                {
                    return;
                }
            }
            else if (dataRowIter.Count() > 0)
            {
                if (MessageBoxWindow.Show(string.Format("Do you want to delete the selected load combination '{0}'?", selectedRow["Name"]), 
                    Software.NameHiStrA_Small, 
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Question, 
                    MessageBoxResult.OK) == MessageBoxResult.No)
                {
                    return;
                }
            }

            foreach (DataRow dr in dataRowIter)
            {
                // Removing from dt drops the rows from every view over it; the view and grid are
                // then rebuilt, keeping the current selection index when still in range.
                dt.Rows.Remove(dr);
            }

            UpdateListCollectionView();
            UpdateDataGrid();
        }

        /// <summary>
        /// If click annulla the window is closed and the changes are discarded.
        /// </summary>
        private void buttonAnnulla_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modally shown window, which raises Window_Closing
            // and its confirmation since _Accepted is still false.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Set only by Accept; Window_Closing skips its confirmation when it is true.
        /// </summary>
        private bool _Accepted;
        /// <summary>
        /// If click accetta, the data in the model will be updated
        /// </summary>
        private void buttonAccetta_Click(object sender, RoutedEventArgs e)
        {
            // The model is written before _Accepted and DialogResult are set, so the closing
            // prompt is skipped only after the update has run.
            UpdateModel();
            _Accepted = true;
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Rebuilds every combination from the table rows and replaces the model's
        /// LoadCombinations, so combinations whose rows were all deleted disappear; the first row
        /// of each Key sets its Name and limit state.
        /// </summary>
        void UpdateModel()
        {
            SortedList<int, Objects.Loads.LoadCombination> combosUpdated = new SortedList<int, Objects.Loads.LoadCombination>();
            Objects.Loads.LoadCombination lcToUpdate = null;

            ListCollectionView collectionView = dataGrid.ItemsSource as ListCollectionView;
            if (collectionView != null)
            {
                // ToTable copies the rows in the DataView's order, so sub-combination rows are
                // added to each combination in that order.
                dt = ((DataView)collectionView.SourceCollection).ToTable();
            }
            else
            {
                dt = ((DataView) dataGrid.ItemsSource).ToTable();
            }
            foreach (DataRow dr in dt.Rows)
            {
                int combinationKey = (int)dr["Key"];
                if (!combosUpdated.ContainsKey(combinationKey))
                {
                    lcToUpdate = new Objects.Loads.LoadCombination(){Key = combinationKey, Name = (string)dr["Name"], 
                        LimitState = dr["Type"].ToString().LimitStateStringToLimitStateEnum(), Description = ""};

                    // Coefficient columns: SubComboName, one CombinationCoefficientData column per
                    // condition keyed by Name, then Schema, Position and Combination, the columns
                    // addRows reads.
                    lcToUpdate.Coefficient.Columns.Add("SubComboName", typeof(string));
                    foreach (LoadCondition lc in _loadConditions.Values)
                    {
                        lcToUpdate.Coefficient.Columns.Add(lc.Name, typeof(Objects.Loads.CombinationCoefficientData));
                    }
                    lcToUpdate.Coefficient.Columns.Add("Schema", typeof(string));
                    lcToUpdate.Coefficient.Columns.Add("Position", typeof(int));
                    lcToUpdate.Coefficient.Columns.Add("Combination", typeof(int));
                }
                else
                {
                    lcToUpdate = combosUpdated[combinationKey];
                }

                DataRow drDest = lcToUpdate.Coefficient.NewRow();
                drDest["SubComboName"] = dr["SubComboName"];
                foreach (LoadCondition lc in _loadConditions.Values)
                {
                    TypeDataEnum type = dr[lc.GetName()].ToString().getTypeDataEnum();
                    // value starts at -1 and type2 at Number; types not listed in the switch keep
                    // both.
                    float value = -1.0f;
                    TypeDataEnum type2 = TypeDataEnum.Number;
                    switch (type)
                    {
                        case TypeDataEnum.Number:
                            // A Number cell takes its value text as a float.
                            Operations.TryParseFloat(dr[lc.GetName() + "_Value"].ToString(), ref value);
                            break;
                        case TypeDataEnum.Vehicle:
                        case TypeDataEnum.Centrifuga:
                        case TypeDataEnum.Frenatura:
                        case TypeDataEnum.Serpeggio:
                        case TypeDataEnum.WindWavedInput:
                        case TypeDataEnum.TemperatureTraffic:
                        case TypeDataEnum.Sismica:
                        case TypeDataEnum.Sismica1_2:
                        case TypeDataEnum.SpintaTerreno:
                        case TypeDataEnum.SpintaIncrementaleTerreno:
                        case TypeDataEnum.SpintaTerrenoAccidentale:
                        case TypeDataEnum.Spinta:
                        case TypeDataEnum.Spinta0:
                        case TypeDataEnum.Spinta6:
                            // The listed types split the value text on '*': with two parts the
                            // second is used, with three the third; e.g. 'a*1.5' gives value 1.5
                            // with second type Number, while a non-numeric last part is converted
                            // by getTypeDataEnum into the second type.
                            string[] valueSplitted = dr[lc.GetName() + "_Value"].ToString().Split('*');
                            if (valueSplitted.Length == 2)
                            {
                                if (Operations.TryParseFloat(valueSplitted[1], ref value))
                                {
                                    type2 = TypeDataEnum.Number;
                                }
                                else
                                {
                                    type2 = valueSplitted[1].getTypeDataEnum();
                                }
                            }
                            else if(valueSplitted.Length == 3)
                            {
                                if (Operations.TryParseFloat(valueSplitted[2], ref value))
                                {
                                    type2 = TypeDataEnum.Number;
                                }
                                else
                                {
                                    type2 = valueSplitted[2].getTypeDataEnum();
                                }
                            }
                            break;
                    }
                    CombinationCoefficientData combinationCoefficientData = new CombinationCoefficientData(){TypeData = type, Value = value, SecondTypeData = type2};

                    drDest[lc.Name] = combinationCoefficientData;
                }
                drDest["Schema"] = dr["Schema"];
                drDest["Position"] = dr["Position"];
                drDest["Combination"] = dr["Combination"];
                lcToUpdate.Coefficient.Rows.Add(drDest);
                // Each key is added once, on its first row; later rows with that key reuse the
                // stored combination.
                if (!combosUpdated.ContainsKey(lcToUpdate.Key))
                {
                    combosUpdated.Add(lcToUpdate.Key, lcToUpdate);
                }
            }
            // UpdateAnalysisState receives the rebuilt combinations before both model collections
            // are replaced.
            LoadTemplateManager.UpdateAnalysisState(ref _analyses, combosUpdated,false);
            _model.Collections.Analyses = _analyses;
            _model.Collections.LoadCombinations = combosUpdated;
        }

        private void ToggleButtonExpand_Checked(object sender, RoutedEventArgs e)
        {
            // Checked events raised before the window has loaded are ignored; the constructor runs
            // InitializeComponent before Init, so such events could arrive before the table and
            // view exist.
            if (!IsLoaded)
            {
                return;
            }
            // Rebinds the grid and copies the toggle state onto ToggleButtonExpandHidden.
            if (ToggleButtonExpandHidden != null)
            {
                UpdateDataGrid();
                ToggleButtonExpandHidden.IsChecked = ToggleButtonExpand.IsChecked;
            }
        }

        private void ToggleButtonGroup_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsLoaded)
            {
                return;
            }
            if (ToggleButtonGroupHidden != null)
            {
                // The grouped view is rebuilt when checked and dropped when unchecked, then the
                // grid is rebound; the expand toggle is shown only while grouping is on.
                UpdateListCollectionView((bool)ToggleButtonGroup.IsChecked);
                UpdateDataGrid();
                ToggleButtonGroupHidden.IsChecked = ToggleButtonGroup.IsChecked;
                if ((bool)ToggleButtonGroup.IsChecked)
                {
                    ToggleButtonExpand.Visibility = Visibility.Visible;
                }
                else
                {
                    ToggleButtonExpand.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Matches the 'SubCombo' grid header; col is the same 1-based colindex used by the other
        /// column helpers.
        /// </summary>
        bool IsColumnSubComboName(int col){
            return dataGrid.Columns[col - 1].Header.ToString().Contains("SubCombo");
        }
    }
}
