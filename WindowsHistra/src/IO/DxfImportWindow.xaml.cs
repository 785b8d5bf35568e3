/*
 * Lets the user choose a DXF file, assign each of its layers an element type and a material for
 * lines, 3DFaces and polyface meshes, and then start the import into the shared model. The
 * constructor stores the model and a start folder, and Init builds an initial grid. Choosing a
 * file reads its layers through DxfIO.ReadLayers and rebuilds the grid from every layer flagged
 * IsInDxf. The grid is a DataTable shown through its DefaultView, so edits land in its rows.
 * Import copies those rows back onto the layers, validates the materials, builds a reference
 * system and calls DxfIO.ReadFromFile, listening to its static progress and ending events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Xna.Framework;
using EventLoggerAndDebug;
using ResourcesManager;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using ModelLibrary;
using Objects;
using Objects.Template;
using Objects.Object;
using Objects.Material;
using ModelManagement;
using CommonIDEControls.CustomStandard;



namespace WindowsHistra.IO
{
    /// <summary>
    /// Interaction logic for DxfImportWindow.xaml
    /// </summary>
    public partial class DxfImportWindow : Window
    {
        #region private field
        /// <summary>
        /// Starts as a folder and, after a file is read, holds the chosen file's full path; it is
        /// both the dialog's initial directory and the file that Import reads.
        /// </summary>
        private string _path;
        /// <summary>
        /// Table behind the grid, replaced on each InitDataGrid call; UpdateGroups reads the user's
        /// edits back from its rows.
        /// </summary>
        private DataTable _dt;
        /// <summary>
        /// The caller's model; layers and templates are read and changed in place, so edits made
        /// here reach the caller's collections.
        /// </summary>
        private Collections _collections = null;
        #endregion

        #region constructor
        #region public constructor
        /// <summary>
        /// If the given folder does not exist, the user's Personal (Documents) folder is used
        /// instead.
        /// </summary>
        public DxfImportWindow(ref Collections collections, string _userPath)
        {
            this._collections = collections;
            if (System.IO.Directory.Exists(_userPath))
            {
                _path = _userPath;
            }
            else
            {
                _path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            // InitializeComponent must run before Init, because InitDataGrid writes to CheckBoxAll
            // and dataGrid, which exist only after it.
            InitializeComponent();
            Init();
        }
        #endregion
        #endregion

        #region private method
        #region from object to UI
        /// <summary>
        /// Every layer's IsInDxf flag is cleared before the grid is built, so the grid made here
        /// holds no rows; only a later file read that flags layers fills it.
        /// </summary>
        private void Init()
        {
            Title = Software.NameHiStrA + " - DXF import";
            Icon = ImageHelper.Icon;
            foreach (Layer layerThis in _collections.Layers.Collection.Values)
            {
                layerThis.IsInDxf = false;
            }
            InitDataGrid();
        }
        /// <summary>
        /// Builds a table with one row per layer flagged IsInDxf, then replaces the grid columns by
        /// hand and binds them to it. The table column order is Key, Name, Enabled, Line,
        /// MaterialLine, TrussArea, 3DFacePolygon, Material3DFace, Thickness, PolyfaceMesh,
        /// MaterialPolyFaceMesh.
        /// </summary>
        private void InitDataGrid()
        {
            _dt = new DataTable("DXFlayer");
            // Key gets no grid column here; UpdateGroups uses it to find the layer each row came
            // from.
            _dt.Columns.Add("Key", typeof(int));
            DataColumn column;
            column = new DataColumn("Name", typeof(string)); column.ReadOnly = true; _dt.Columns.Add(column); column = null;
            // Enabled is a string column, so the layer's bool is stored as its text ("True" or
            // "False") and read back with Convert.ToBoolean.
            column = new DataColumn("Enabled", typeof(string)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("Line", typeof(DxfLineEnum)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("MaterialLine", typeof(string)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("TrussArea", typeof(float)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("3DFacePolygon", typeof(Dxf3DFaceEnum)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("Material3DFace", typeof(string)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("Thickness", typeof(float)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("PolyfaceMesh", typeof(DxfPolyfaceMeshEnum)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            column = new DataColumn("MaterialPolyFaceMesh", typeof(string)); column.ReadOnly = false; _dt.Columns.Add(column); column = null;
            DataRow row;
            // Set when any listed layer is enabled, so the header check box starts checked if at
            // least one row is enabled.
            bool isCheck = false;
            foreach (Layer layerThis in _collections.Layers.Collection.Values)
            {
                if (layerThis.IsInDxf)
                {
                    row = _dt.NewRow();
                    row["Key"] = layerThis.Key;
                    row["Name"] = layerThis.Name;
                    row["Enabled"] = layerThis.IsEnabled;
                    if (layerThis.IsEnabled) isCheck = true;
                    // Each listed layer's three material keys must resolve in Templates; the cells
                    // store template names, not keys.
                    row["MaterialLine"] = _collections.Templates[layerThis.MaterialKey_Line].Name;
                    row["Material3DFace"] = _collections.Templates[layerThis.MaterialKey_3DFace].Name; ;
                    row["MaterialPolyFaceMesh"] = _collections.Templates[layerThis.MaterialKey_PolyFaceMesh].Name; ;
                    row["Thickness"] = layerThis.Thickness;
                    row["TrussArea"] = layerThis.TrussArea;
                    row["Line"] = layerThis.DxfLine;
                    row["3DFacePolygon"] = layerThis.Dxf3DFacePolygon;
                    row["PolyfaceMesh"] = layerThis.DxfPolyfaceMesh;
                    _dt.Rows.Add(row);
                }
            }
            this.CheckBoxAll.IsChecked = isCheck;
            row = null;
            // Grid columns in display order are Name, Enabled, Line, Material Line, Truss Area,
            // 3DFace/Polygon, Material 3DFace, Thickness, PolyfaceMesh, Material PolyFaceMesh, so
            // the float text columns sit at display indexes 4 and 7, which CellEditEnding tests.
            dataGrid.Columns.Clear();
            // Name (string)
            DataGridTextColumn textColumn = new DataGridTextColumn();
            textColumn.Binding = new System.Windows.Data.Binding("Name");
            textColumn.Header = "Name";
            textColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(textColumn); textColumn = null;
            // Enabled (bool)
            DataGridCheckBoxColumn boolColumn = new DataGridCheckBoxColumn();
            boolColumn.Binding = new System.Windows.Data.Binding("Enabled");
            boolColumn.Header = "Enabled";
            boolColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(boolColumn); boolColumn = null;
            // Line (enum)
            DataGridComboBoxColumn comboColumn = new DataGridComboBoxColumn();
            // Combo columns bind through TextBinding, so the cell value is exchanged as the item's
            // text.
            comboColumn.TextBinding = new System.Windows.Data.Binding("Line");
            comboColumn.ItemsSource = new ComboBoxImportLine();
            comboColumn.Header = "Line";
            comboColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(comboColumn); comboColumn = null;
            // combo 'material'
            comboColumn = new DataGridComboBoxColumn();
            comboColumn.TextBinding = new System.Windows.Data.Binding("MaterialLine");
            // Each material combo gets its own list of the names of templates whose purpose type
            // is in the Material group, taken at the time the grid is built.
            comboColumn.ItemsSource = new ComboBoxMaterials(_collections);
            comboColumn.Header = "Material Line";
            comboColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(comboColumn); comboColumn = null;

            // TrussArea (float)
            textColumn = new DataGridTextColumn();
            textColumn.Binding = new System.Windows.Data.Binding("TrussArea");
            textColumn.Header = "Truss Area (Line) [cm²]";
            textColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(textColumn); textColumn = null;

            // combo '3DFacePolygon'
            comboColumn = new DataGridComboBoxColumn();
            comboColumn.TextBinding = new System.Windows.Data.Binding("3DFacePolygon");
            comboColumn.ItemsSource = new ComboBoxImporImport3DFacePolygon();
            comboColumn.Header = "3DFace/Polygon";
            comboColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(comboColumn); comboColumn = null;
            // combo 'material'
            comboColumn = new DataGridComboBoxColumn();
            comboColumn.TextBinding = new System.Windows.Data.Binding("Material3DFace");
            comboColumn.ItemsSource = new ComboBoxMaterials(_collections);
            comboColumn.Header = "Material 3DFace";
            comboColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(comboColumn); comboColumn = null;
            // Thickness (float)
            textColumn = new DataGridTextColumn();
            textColumn.Binding = new System.Windows.Data.Binding("Thickness");
            textColumn.Header = "Thickness [cm]";
            textColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(textColumn);
            textColumn = null;
            // combo 'PolyfaceMesh'
            comboColumn = new DataGridComboBoxColumn();
            comboColumn.TextBinding = new System.Windows.Data.Binding("PolyfaceMesh");
            comboColumn.ItemsSource = new ComboBoxImporImportPolyfaceMesh();
            comboColumn.Header = "PolyfaceMesh";
            comboColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(comboColumn);
            comboColumn = null;
            // combo 'material'
            comboColumn = new DataGridComboBoxColumn();
            comboColumn.TextBinding = new System.Windows.Data.Binding("MaterialPolyFaceMesh");
            comboColumn.ItemsSource = new ComboBoxMaterials(_collections);
            comboColumn.Header = "Material PolyFaceMesh";
            comboColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            dataGrid.Columns.Add(comboColumn); comboColumn = null;
            // Binding the DefaultView makes grid edits write straight into the rows of _dt.
            this.dataGrid.ItemsSource = _dt.DefaultView;
        }
        #endregion
        #region event привязка и unit & integer value and combo value
        /// <summary>
        /// Display index of the column being edited, recorded when editing begins and read when it
        /// ends.
        /// </summary>
        private int rowindex = 0;
        private int colindex = 0;
        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // DisplayIndex counts grid columns, not table columns; Name is 0, Truss Area 4 and
            // Thickness 7.
            colindex = e.Column.DisplayIndex; //Gets the ColumnIndex
            rowindex = dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row); //Gets the RowIndex
        }

        /// <summary>
        /// Validates text cells as the edit ends. For Truss Area and Thickness the text must parse
        /// as a float: "2.5" turns the text black and clears Label1, while "abc" turns it red,
        /// shows an error and cancels the edit so the bad text is not committed. A text editor in
        /// any other column only shows an error message.
        /// </summary>
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditingElement is TextBox)
            {
                TextBox t = e.EditingElement as TextBox;
                if (t != null)
                {
                    if (colindex == 4 || colindex == 7)
                    {
                        float val = 0;
                        if (UtilityLibrary.Matematics.Operations.TryParseFloat(t.Text, ref val))
                        {
                            t.Foreground = Brushes.Black;
                            this.Label1.Content = "";
                        }
                        else
                        {
                            t.Foreground = Brushes.Red;
                            MessageBoxWindow.Show(" Error: \"" + t.Text + "\" isn't a number value!" , Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        MessageBoxWindow.Show(" Error: caso non censito", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                    }

                }
            }
        }

        /// <summary>
        /// Writes the header check box's state into the Enabled cell of every row in the table.
        /// </summary>
        private void CheckBoxAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (DataRow rowThis in _dt.Rows)
            {
                rowThis["Enabled"] = CheckBoxAll.IsChecked;
            }
        }
        #endregion
        
        #region event
        /// <summary>
        /// Extract DataGrid element
        /// </summary>
        /// <param name="row">number rows</param>
        /// <param name="col">number columns</param>
        /// <returns>object of DataGrid</returns>
        private object ExtractValue(int row, int col)
        {
            // The column index counts table columns, not grid columns: col 1 returns the Name cell
            // and col 0 the Key.
            return (dataGrid.Items[row] as DataRowView)[col];
        }
        #endregion
        
        #region methods
        /// <summary>
        /// Copies every grid row back onto its layer, then checks the Line and 3DFace materials
        /// against the element types chosen. Returns true if any layer fails; each failure is
        /// collected in messageError.
        /// </summary>
        private bool UpdateGroups()
        {
            bool isMaterialError = false;
            // Capture error
            List<string> messageError = new List<string>();
            foreach (System.Data.DataRow rowThis in _dt.Rows)
            {
                // Every row's Key is expected to match a layer in the collection, and every
                // material cell must hold the name of an existing template.
                int key = (int)rowThis["Key"];
                Layer layerThis = _collections.Layers.Get(key);
                layerThis.IsEnabled = Convert.ToBoolean(rowThis["Enabled"]);
                layerThis.Thickness = Convert.ToSingle(rowThis["Thickness"]);
                layerThis.TrussArea = Convert.ToSingle(rowThis["TrussArea"]);
                string name = (string)rowThis["MaterialLine"];
                TemplateBase templateLine = _collections.GetTemplate(name);
                // All layer fields are written before any check, so even when validation fails the
                // layers keep the values edited in the grid.
                layerThis.MaterialKey_Line = templateLine.Key;
                name = (string)rowThis["Material3DFace"];
                TemplateBase template3DFace = _collections.GetTemplate(name);
                layerThis.MaterialKey_3DFace = template3DFace.Key;
                name = (string)rowThis["MaterialPolyFaceMesh"];
                TemplateBase templatePolyFaceMesh = _collections.GetTemplate(name);
                layerThis.MaterialKey_PolyFaceMesh = templatePolyFaceMesh.Key;
                layerThis.DxfLine = (DxfLineEnum)rowThis["Line"];
                layerThis.Dxf3DFacePolygon = (Dxf3DFaceEnum)rowThis["3DFacePolygon"];
                layerThis.DxfPolyfaceMesh = (DxfPolyfaceMeshEnum)rowThis["PolyfaceMesh"];
                // Line elements set to beam or column are checked against the Line material.
                switch (layerThis.DxfLine)
                {
                    case DxfLineEnum.beam:
                    case DxfLineEnum.column:
                        {
                            if (templateLine is MasonryMaterial)
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material Line' named " + templateLine.Name + " is a masonry material, please select an elastic, steel or concrete material.");
                                isMaterialError = true;
                            }
                            else if (templateLine is FiberMaterial)
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material Line' named " + templateLine.Name + " is a fiber material, please select an elastic, steel or concrete material.");
                                isMaterialError = true;
                            }
                            else if (templateLine is GeotecnicalMaterial)
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material Line' named " + templateLine.Name + " is a geotecnical material, please select an elastic, steel or concrete material.");
                                isMaterialError = true;
                            }
                        }
                        break;
                    case DxfLineEnum.truss:
                        break;
                    case DxfLineEnum.damper:
                        break;
                }
                // masonryShell and tri3_3node_membrane need a masonry material, membrane needs a
                // fiber material, and shell rejects masonry, fiber and geotecnical ones. plate_DKT
                // has no case, so it accepts any material, and the PolyfaceMesh material is never
                // checked.
                switch (layerThis.Dxf3DFacePolygon)
                {
                    case Dxf3DFaceEnum.masonryShell:
                    case Dxf3DFaceEnum.tri3_3node_membrane:
                        {
                            if (!(template3DFace is MasonryMaterial))
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material 3DFace' named " + template3DFace.Name + " is not a masonry material, please select a masonry material.");
                                isMaterialError = true;
                            }
                        }
                        break;
                    case Dxf3DFaceEnum.membrane:
                        {
                            if (!(template3DFace is FiberMaterial))
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material 3DFace' named " + template3DFace.Name + " is not a fiber material, please select a fiber material.");
                                isMaterialError = true;
                            }
                        }
                        break;
                    case Dxf3DFaceEnum.shell:
                        {
                            if (template3DFace is MasonryMaterial)
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material 3DFace' named " + template3DFace.Name + " is a masonry material, please select an elastic, steel or concrete material.");
                                isMaterialError = true;
                            }
                            else if (template3DFace is FiberMaterial)
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material 3DFace' named " + template3DFace.Name + " is a fiber material, please select an elastic, steel or concrete material.");
                                isMaterialError = true;
                            }
                            else if(template3DFace is GeotecnicalMaterial)
                            {
                                messageError.Add("Check layer named " + layerThis.Name + ": the 'Material 3DFace' named " + template3DFace.Name + " is a geotecnical material, please select an elastic, steel or concrete material.");
                                isMaterialError = true;
                            }
                        }
                        break;
                }
            }
            if (isMaterialError)
            {
                // All messages from every layer are joined, one per line, into a single message
                // box.
                MessageBoxWindow.Show(string.Join(Environment.NewLine, messageError.ToArray()), Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            }
            return isMaterialError;
        }
        #endregion
        #endregion
        
        private void ButtonSelectFileDxf_Click(object sender, RoutedEventArgs e)
        {
            // A Windows Forms dialog is used from this WPF window; its filter label names DXF but
            // the pattern lists every file, so the extension is checked afterwards.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.InitialDirectory = _path;
            openFileDialog.Filter = "DXF file (AutoCAD 2000-2010) (*.dxf)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string selectedPath = openFileDialog.FileName;
                // The grid is rebuilt, the path taken and Import enabled only when the extension is
                // .dxf, the file exists and its layers are read. On failure the path and the button
                // keep their earlier state.
                if (System.IO.Path.GetExtension(selectedPath).ToLower().Equals(".dxf") &&
                    System.IO.File.Exists(selectedPath) &&
                    DxfIO.ReadLayers(_collections, selectedPath))
                {
                    _path = selectedPath;
                    this.TextBoxPathFile.Text = _path;
                    this.InitDataGrid();
                    ButtonImport.IsEnabled = true; ;
                }
            }
        }

        private void TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Stops before touching the file when UpdateGroups reports a material error. Otherwise it
        /// builds the reference system and starts the read.
        /// </summary>
        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The import stops here when materials do not fit; the messages were already
                // shown.
                if (UpdateGroups()) return;

                ReferenceSystem rs = new ReferenceSystem();
                // The three axes and the origin come from the unit controls, one control per
                // vector component.
                Vector3 E1 = new Vector3(UnitsControlE1X.Value, UnitsControlE1Y.Value, UnitsControlE1Z.Value);
                Vector3 E2 = new Vector3(UnitsControlE2X.Value, UnitsControlE2Y.Value, UnitsControlE2Z.Value);
                Vector3 E3 = new Vector3(UnitsControlE3X.Value, UnitsControlE3Y.Value, UnitsControlE3Z.Value);
                Vector3 Origin = new Vector3(UnitsControlOriginX.Value, UnitsControlOriginY.Value, UnitsControlOriginZ.Value);
                rs.Set(E1,E2,E3,Origin);

                // attiva l'evento per la barra di avanzamento

                DxfIO.ProgressAnalysisEvent += new DxfIO.ProgressAnalysisEventHandler(ReadDxfFile_ProgressAnalysisEvent);
                // The handlers are removed when the import ends or fails.
                DxfIO.EndingEvent += new DxfIO.EndingEventHandler(ReadDxfFile_EndingEvent);
                // carica il file dxf
                DxfIO.ReadFromFile(
                    _collections,
                    _path,
                    this.UnitsControlDimension.Value,
                    rs,
                    (DxfNormalEnum)this.ComboBoxNormal.SelectedIndex);
            }
            catch (Exception err)
            {
                // On failure the handlers are detached so that later imports do not reach this
                // window; the error text and stack trace are logged at High level.
                DxfIO.ProgressAnalysisEvent -= new DxfIO.ProgressAnalysisEventHandler(ReadDxfFile_ProgressAnalysisEvent);
                DxfIO.EndingEvent -= new DxfIO.EndingEventHandler(ReadDxfFile_EndingEvent);
                Logger.Log(err.Message + err.StackTrace, DebugLevel.High);
            }
        }

        #region drops off data processed
        /// <summary>
        /// Detaching with newly created delegates works because delegate equality compares target
        /// and method. Close goes through Dispatcher.Invoke, which runs it on the window's thread
        /// whichever thread raises the event.
        /// </summary>
        private void ReadDxfFile_EndingEvent()
        {
            DxfIO.ProgressAnalysisEvent -= new DxfIO.ProgressAnalysisEventHandler(ReadDxfFile_ProgressAnalysisEvent);
            DxfIO.EndingEvent -= new DxfIO.EndingEventHandler(ReadDxfFile_EndingEvent);
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { Close(); }));
        }
        #endregion
        #region drops off data processed
        /// <summary>
        /// Drops off data processed.
        /// </summary>
        /// <param name="val">The val.</param>
        private void ReadDxfFile_ProgressAnalysisEvent(double val)
        {
            try
            {
                // BeginInvoke queues UpdateUI on the window's thread without waiting, so the
                // reader is not held up. Any exception while queuing is ignored.
                Dispatcher.BeginInvoke(new ProgressAnalysisDelegate(UpdateUI), val);
            }
            catch (Exception)
            {

            }
        }
        #endregion
        #region update UI
        /// <summary>
        /// UI Update [Delegate]
        /// </summary>
        /// <param name="val">Status</param>
        private delegate void ProgressAnalysisDelegate(double val);
        private void UpdateUI(double val)
        {
            progressBar1.Value = val;
        }
        #endregion

        /// <summary>
        /// The origin controls follow the chosen unit set, while the nine axis components are
        /// always set to DEFAULT, whatever the user chose.
        /// </summary>
        private void UnitsControlDimension_UnitSetChanged(object sender, UnitsControl.UnitSetChangedEventArgs e)
        {
            UnitsControlOriginX.UnitSetCurrent = e.newUnitSetEnum;
            UnitsControlOriginY.UnitSetCurrent = e.newUnitSetEnum;
            UnitsControlOriginZ.UnitSetCurrent = e.newUnitSetEnum;
            UnitsControlE1X.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE1Y.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE1Z.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE2X.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE2Y.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE2Z.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE3X.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE3Y.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
            UnitsControlE3Z.UnitSetCurrent = UtilityLibrary.Tipi.UnitSetEnum.DEFAULT;
        }
    }
}
