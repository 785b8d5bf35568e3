/*
 * A WPF window that imports an ABAQUS .inp file into the shared collections. The user picks a
 * file; if InpIO.ReadInstances succeeds, the grid is rebuilt from the layers flagged IsInDxf, one
 * editable DataTable row per layer, holding its enabled state, handling options, material names,
 * thickness and truss area. On import, UpdateGroups writes every row back into its layer and
 * checks each material against the chosen handling option. Only if no check fails does
 * InpIO.ReadFromFile run, using a reference system and dimension read from the form. InpIO reports
 * progress and completion through events; the handlers update the progress bar and close the
 * window on its dispatcher.
 */
using CommonIDEControls.CustomStandard;
using EventLoggerAndDebug;
using Objects;
using Objects.Material;
using Objects.Object;
using Objects.Template;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using ResourcesManager;
using UtilityLibrary;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;

namespace WindowsHistra.IO
{
    /// <summary>
    /// Logica di interazione per InpImportWindow.xaml
    /// </summary>
    public partial class InpImportWindow : Window
    {
        /// <summary>
        /// Starts as a folder, either the user path or the Personal folder, and becomes the chosen
        /// file's path once ReadInstances succeeds; ReadFromFile reads this field, and the import
        /// button is enabled at that same point.
        /// </summary>
        private string _path;
        /// <summary>
        /// One row per layer flagged IsInDxf; the Key column has no grid column and is only used to
        /// find the layer again in UpdateGroups.
        /// </summary>
        private DataTable _dt;
        private Collections _collections;
        /// <summary>
        /// Set when a cell edit begins; colindex is the grid's DisplayIndex, not a DataTable column
        /// index, so it follows the column order built in InitDataGrid.
        /// </summary>
        private int rowindex;
        private int colindex;

        /// <summary>
        /// Only the reference is stored, and the window reads and changes the caller's collections
        /// through it; a user path that is not an existing directory falls back to the Personal
        /// folder.
        /// </summary>
        public InpImportWindow(ref Collections collections, string _userPath)
        {
            _collections = collections;
            if (Directory.Exists(_userPath))
            {
                _path = _userPath;
            }
            else
            {
                _path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            // The XAML controls must exist before Init, because InitDataGrid uses CheckBoxAll and
            // dataGrid.
            this.InitializeComponent();

            this.Init();
        }

        /// <summary>
        /// Clears IsInDxf on every layer before the first grid build, so the grid lists no layers
        /// until a file has been read.
        /// </summary>
        private void Init()
        {
            this.Title = Software.NameHiStrA + " - Inp import (ABAQUS)";
            this.Icon = ImageHelper.Icon;
            // reset layersInDxf
            foreach (Layer _layer in _collections.Layers.Collection.Values)
            {
                _layer.IsInDxf = false;
            }
            // Because the flags were just cleared, this first build gives an empty grid with its
            // columns in place.
            this.InitDataGrid();
        }
        /// <summary>
        /// Builds the table and the grid columns from scratch on every call, from Init and again
        /// after each successful file read; row edits not yet written to layers are lost when it
        /// runs again.
        /// </summary>
        private void InitDataGrid()
        {
            // crea DataTable
            this._dt = new DataTable("Inp part");
            // create dgVParameters columns
            this._dt.Columns.Add("Key", typeof(int));
            DataColumn dc = new DataColumn("Instance", typeof(string));
            dc.ReadOnly = true;
            this._dt.Columns.Add(dc);
            dc = null;
            // Enabled is a string column holding the layer's bool; UpdateGroups turns it back into
            // a bool with Convert.ToBoolean.
            dc = new DataColumn("Enabled", typeof(string));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            // The handling-option columns are typed with their enums, so UpdateGroups can cast the
            // cell values straight back.
            dc = new DataColumn("Line", typeof(DxfLineEnum));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            // Material columns hold template names, not keys; UpdateGroups maps them back to keys
            // through GetTemplate.
            dc = new DataColumn("MaterialLine", typeof(string));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            // TrussArea and Thickness are floats; text typed into them is checked in
            // CellEditEnding.
            dc = new DataColumn("TrussArea", typeof(float));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            dc = new DataColumn("3DFacePolygon", typeof(Dxf3DFaceEnum));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            dc = new DataColumn("Material3DFace", typeof(string));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            dc = new DataColumn("Thickness", typeof(float));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            dc = new DataColumn("PolyfaceMesh", typeof(DxfPolyfaceMeshEnum));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            dc = new DataColumn("MaterialPolyFaceMesh", typeof(string));
            dc.ReadOnly = false;
            this._dt.Columns.Add(dc);
            dc = null;
            // create a dataProvider and assing dgVParameters ItemSource
            DataRow dr;
            // Drives the master checkbox: checked if any listed layer is enabled, unchecked when
            // none is or the table is empty.
            bool atLeastOneEnabled = false;
            foreach (Objects.Object.Layer _ogject in this._collections.Layers.Collection.Values)
            {
                if (_ogject.IsInDxf)
                {
                    dr = this._dt.NewRow();
                    dr["Key"] = _ogject.Key;
                    dr["Instance"] = _ogject.Name;
                    dr["Enabled"] = _ogject.IsEnabled;
                    if (_ogject.IsEnabled)
                    {
                        atLeastOneEnabled = true;
                    }
                    // The key lookups go through the Templates indexer, so each layer's three
                    // material keys must be present there.
                    dr["MaterialLine"] = this._collections.Templates[_ogject.MaterialKey_Line].Name;
                    dr["Material3DFace"] = this._collections.Templates[_ogject.MaterialKey_3DFace].Name;
                    dr["MaterialPolyFaceMesh"] = this._collections.Templates[_ogject.MaterialKey_PolyFaceMesh].Name;
                    dr["Thickness"] = _ogject.Thickness;
                    dr["TrussArea"] = _ogject.TrussArea;
                    dr["Line"] = _ogject.DxfLine;
                    dr["3DFacePolygon"] = _ogject.Dxf3DFacePolygon;
                    dr["PolyfaceMesh"] = _ogject.DxfPolyfaceMesh;
                    this._dt.Rows.Add(dr);
                }
            }
            this.CheckBoxAll.IsChecked = atLeastOneEnabled;
            dr = null;
            // Clearing first keeps repeated calls from adding the columns a second time.
            this.dataGrid.Columns.Clear();
            DataGridTextColumn gridColumn1 = new DataGridTextColumn();
            gridColumn1.Binding = new Binding("Instance");
            gridColumn1.Header = "Instance";
            gridColumn1.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn1);
            gridColumn1 = null;
            DataGridCheckBoxColumn gridColumn2 = new DataGridCheckBoxColumn();
            gridColumn2.Binding = new Binding("Enabled");
            gridColumn2.Header = "Enabled";
            gridColumn2.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn2);
            gridColumn2 = null;
            DataGridComboBoxColumn gridColumn3;
            gridColumn3 = new DataGridComboBoxColumn();
            // TextBinding links the combo's selected text to the row column of the same name.
            gridColumn3.TextBinding = new Binding("Line");
            gridColumn3.ItemsSource = new ComboBoxImportLine();
            gridColumn3.Header = "Line";
            gridColumn3.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn3);
            gridColumn3 = null;

            gridColumn3 = new DataGridComboBoxColumn();
            gridColumn3.TextBinding = new Binding("MaterialLine");
            // Each material combo gets its own list, built from the templates present at this
            // moment.
            gridColumn3.ItemsSource = new ComboBoxMaterials(_collections);
            gridColumn3.Header = "Material Line";
            gridColumn3.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn3);
            gridColumn3 = null;
            gridColumn1 = new DataGridTextColumn();
            gridColumn1.Binding = new Binding("TrussArea");
            gridColumn1.Header = "Truss Area (Line) [cm²]";
            gridColumn1.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn1);
            gridColumn1 = null;
            gridColumn3 = new DataGridComboBoxColumn();
            gridColumn3.TextBinding = new Binding("3DFacePolygon");
            gridColumn3.ItemsSource = new ComboBoxImporImport3DFacePolygon();
            gridColumn3.Header = "3DFace/Polygon";
            gridColumn3.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn3);
            gridColumn3 = null;

            gridColumn3 = new DataGridComboBoxColumn();
            gridColumn3.TextBinding = new Binding("Material3DFace");
            gridColumn3.ItemsSource = new ComboBoxMaterials(_collections);
            gridColumn3.Header = "Material 3DFace";
            gridColumn3.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn3);
            gridColumn3 = null;
            gridColumn1 = new DataGridTextColumn();
            gridColumn1.Binding = new Binding("Thickness");
            gridColumn1.Header = "Thickness [cm]";
            gridColumn1.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn1);
            gridColumn1 = null;
            gridColumn3 = new DataGridComboBoxColumn();
            gridColumn3.TextBinding = new Binding("PolyfaceMesh");
            gridColumn3.ItemsSource = new ComboBoxImporImportPolyfaceMesh();
            gridColumn3.Header = "PolyfaceMesh";
            gridColumn3.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn3);
            gridColumn3 = null;

            gridColumn3 = new DataGridComboBoxColumn();
            gridColumn3.TextBinding = new Binding("MaterialPolyFaceMesh");
            gridColumn3.ItemsSource = new ComboBoxMaterials(_collections);
            gridColumn3.Header = "Material PolyFaceMesh";
            gridColumn3.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            this.dataGrid.Columns.Add(gridColumn3);
            gridColumn3 = null;
            // Binding to the default view sends grid edits into the rows of _dt, which
            // UpdateGroups reads.
            this.dataGrid.ItemsSource = this._dt.DefaultView;
        }
        /// <summary>
        /// Records where the edit is so CellEditEnding knows which column it is checking.
        /// </summary>
        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            this.colindex = e.Column.DisplayIndex;
            this.rowindex = this.dataGrid.ItemContainerGenerator.IndexFromContainer(e.Row);
        }
        /// <summary>
        /// Only TextBox editors are checked here; combo and checkbox edits pass through unchecked.
        /// </summary>
        private void dataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // instance and key is column skipped (readonly)
            if (e.EditingElement is TextBox)
            {
                TextBox tBox = e.EditingElement as TextBox;
                if (tBox != null)
                {
                    // Display index 4 is Truss Area and 7 is Thickness, matching the order set in
                    // InitDataGrid.
                    if ((colindex == 4) || (colindex == 7))           // TrussArea or Thickness  
                    {
                        float number = 0;
                        if (Operations.TryParseFloat(tBox.Text, ref number))
                        {
                            tBox.Foreground = System.Windows.Media.Brushes.Black;
                            this.Label1.Content = "";
                        }
                        else
                        {
                            tBox.Foreground = System.Windows.Media.Brushes.Red;
                            MessageBoxWindow.Show(" Error: \"" + tBox.Text + "\" isn't a number value!",
                                              Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                            // Cancelling keeps the cell in edit mode, so the bad text is never
                            // committed to the row.
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        // Any other text column lands here; Instance is read-only, so it is not
                        // normally reached.
                        MessageBoxWindow.Show(" Error: caso non censito",
                                              Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                    }
                }
            }
        }
        /// <summary>
        /// Writes the checkbox state into column 2, Enabled, of every row.
        /// </summary>
        private void CheckBoxAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (DataRow dr in this._dt.Rows)
            {
                dr[2] = this.CheckBoxAll.IsChecked;
            }
        }

        // Extracts the Value from a specified cell
        private object ExtractValue(int row, int col)
        {
            DataRowView item = this.dataGrid.Items[row] as DataRowView;

            {
                return item[col];
            }
        }

        /// <summary>
        /// Returns true when at least one layer fails a check. Rows are written into their layers
        /// before the checks run, so layers keep the edited values even when import is refused.
        /// Example: a row with Line set to CustomTruss and a masonry Material Line adds one
        /// message, and the import click then stops.
        /// </summary>
        private bool UpdateGroups()
        {
            List<String> cantAssign = new List<string>();
            bool atListOneError = false;
            foreach (DataRow row in _dt.Rows)
            {
                // The hidden Key column ties the row back to its layer.
                int key = (int)row["Key"];
                Layer curLayer = _collections.Layers.Get(key);
                curLayer.IsEnabled = Convert.ToBoolean(row["Enabled"]);
                curLayer.Thickness = Convert.ToSingle(row["Thickness"]);
                curLayer.TrussArea = Convert.ToSingle(row["TrussArea"]);
                String materialName = (string)row["MaterialLine"];
                // Material names from the three combos are resolved back to templates, whose keys
                // are stored on the layer.
                TemplateBase materialLine = _collections.GetTemplate(materialName);
                curLayer.MaterialKey_Line = materialLine.Key;
                materialName = (string)row["Material3DFace"];
                TemplateBase material3DFace = _collections.GetTemplate(materialName);
                curLayer.MaterialKey_3DFace = material3DFace.Key;
                materialName = (string)row["MaterialPolyFaceMesh"];
                TemplateBase materialPolyFaceMesh = _collections.GetTemplate(materialName);
                curLayer.MaterialKey_PolyFaceMesh = materialPolyFaceMesh.Key;

                curLayer.DxfLine = (DxfLineEnum)row["Line"];
                curLayer.Dxf3DFacePolygon = (Dxf3DFaceEnum)row["3DFacePolygon"];
                curLayer.DxfPolyfaceMesh = (DxfPolyfaceMeshEnum)row["PolyfaceMesh"];
                // Custom line handling rejects masonry, fiber and geotecnical materials; External,
                // Ignore and any other value are not checked.
                switch (curLayer.DxfLine)
                {
                    case DxfLineEnum.CustomMaterial:
                    case DxfLineEnum.CustomTruss:
                        if (materialLine is MasonryMaterial)
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material Line' named " + materialLine.Name + " is a masonry material, please select an elastic, steel or concrete material.");
                            atListOneError = true;

                        }
                        else if (materialLine is FiberMaterial)
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material Line' named " + materialLine.Name + " is a fiber material, please select an elastic, steel or concrete material.");
                            atListOneError = true;
                        }
                        else if (materialLine is GeotecnicalMaterial)
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material Line' named " + materialLine.Name + " is a geotecnical material, please select an elastic, steel or concrete material.");
                            atListOneError = true;
                        }
                        break;
                    case DxfLineEnum.External:
                        break;
                    case DxfLineEnum.Ignore:
                        break;
                    default: break;
                }
                // Triangles and quadrilaterals need a masonry material, a polygon needs a fiber
                // material, and CustomMaterial rejects masonry, fiber and geotecnical materials;
                // Ignore falls to default with no check.
                switch (curLayer.Dxf3DFacePolygon)
                {
                    case Dxf3DFaceEnum.CustomTriangles:
                    case Dxf3DFaceEnum.CustomQuadriliterals:
                        if (!(material3DFace is MasonryMaterial))
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material 3DFace' named " + material3DFace.Name + " is not a masonry material, please select a masonry material.");
                            atListOneError = true;
                        }
                        break;
                    case Dxf3DFaceEnum.CustomPolygon:
                        if (!(material3DFace is FiberMaterial))
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material 3DFace' named " + material3DFace.Name + " is not a fiber material, please select a fiber material.");
                            atListOneError = true;

                        }
                        break;
                    case Dxf3DFaceEnum.CustomMaterial:
                        if (material3DFace is MasonryMaterial)
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material 3DFace' named " + material3DFace.Name + " is a masonry material, please select an elastic, steel or concrete material.");
                            atListOneError = true;

                        }
                        else if (material3DFace is FiberMaterial)
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material 3DFace' named " + material3DFace.Name + " is a fiber material, please select an elastic, steel or concrete material.");
                            atListOneError = true;
                        }
                        else if (material3DFace is GeotecnicalMaterial)
                        {
                            cantAssign.Add("Check layer named " + curLayer.Name + ": the 'Material 3DFace' named " + material3DFace.Name + " is a geotecnical material, please select an elastic, steel or concrete material.");
                            atListOneError = true;
                        }
                        break;
                    default: break;
                }
            }
            // Every problem found across all rows is shown together in one message.
            if (atListOneError)
            {
                MessageBoxWindow.Show(String.Join(Environment.NewLine, cantAssign),
                                      Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
            }
            return atListOneError;
        }
        /// <summary>
        /// Nothing changes if the dialog is cancelled or the file fails the checks or does not
        /// read; on success the path is stored, the grid is rebuilt and import is enabled.
        /// </summary>
        private void ButtonSelectFileInp_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.InitialDirectory = _path;
            openFileDialog.Filter = "Inp file (ABAQUS) (*.inp)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //Get the path of specified file
                String selectedPath = openFileDialog.FileName;
                // The extension is lowercased, so ".INP" is accepted as well; only existing .inp
                // files reach ReadInstances.
                String extension = System.IO.Path.GetExtension(selectedPath).ToLower();
                if (extension.Equals(".inp") && File.Exists(selectedPath))
                {
                    if (InpIO.ReadInstances(this._collections, selectedPath))
                    {
                        _path = selectedPath;
                        this.TextBoxPathFile.Text = _path;
                        this.InitDataGrid();
                        this.ButtonImport.IsEnabled = true;
                    }
                }

            }
        }

        private void TextBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        /// <summary>
        /// Any validation error stops here, before the reference system is built or the file is
        /// read.
        /// </summary>
        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.UpdateGroups())
                {
                    return;
                }
                ReferenceSystem referenceSystem = new ReferenceSystem();
                // The three axis directions and the origin are each built from three unit controls
                // and combined into the reference system passed to the reader.
                Vector3 xDir = new Vector3((float)this.UnitsControlE1X.Value, (float)this.UnitsControlE1Y.Value, (float)this.UnitsControlE1Z.Value);
                Vector3 yDir = new Vector3((float)this.UnitsControlE2X.Value, (float)this.UnitsControlE2Y.Value, (float)this.UnitsControlE2Z.Value);
                Vector3 zDir = new Vector3((float)this.UnitsControlE3X.Value, (float)this.UnitsControlE3Y.Value, (float)this.UnitsControlE3Z.Value);
                Vector3 origin = new Vector3((float)this.UnitsControlOriginX.Value, (float)this.UnitsControlOriginY.Value, (float)this.UnitsControlOriginZ.Value);
                referenceSystem.Set(xDir, yDir, zDir, origin);

                // Removing before adding keeps one copy of each handler attached, even after
                // repeated clicks.
                InpIO.ProgressAnalysisEvent -= new InpIO.ProgressAnalysisEventHandler(ReadInpFile_ProgressAnalysisEvent);
                InpIO.EndingEvent -= new InpIO.EndingEventHandler(ReadInpFile_EndingEvent);
                InpIO.ProgressAnalysisEvent += new InpIO.ProgressAnalysisEventHandler(ReadInpFile_ProgressAnalysisEvent);
                InpIO.EndingEvent += new InpIO.EndingEventHandler(ReadInpFile_EndingEvent);

                // The normal option comes from the combo's selected position, so the combo's item
                // order must match the values of DxfNormalEnum.
                InpIO.ReadFromFile(this._collections, this._path, this.UnitsControlDimension.Value,
                                   referenceSystem, (DxfNormalEnum)this.ComboBoxNormal.SelectedIndex);

            }
            catch (System.Exception ex)
            {
                // A failed start detaches the handlers, logs the message with its stack trace, and
                // leaves the window open.
                InpIO.ProgressAnalysisEvent -= new InpIO.ProgressAnalysisEventHandler(ReadInpFile_ProgressAnalysisEvent);
                InpIO.EndingEvent -= new InpIO.EndingEventHandler(ReadInpFile_EndingEvent);
                String s1 = ex.Message + ex.StackTrace;
                Logger.Log(s1, DebugLevel.Error);
            }

        }
        /// <summary>
        /// Detaches both handlers, then closes the window through its dispatcher, because Close has
        /// to run on the window's thread.
        /// </summary>
        private void ReadInpFile_EndingEvent()
        {
            InpIO.ProgressAnalysisEvent -= new InpIO.ProgressAnalysisEventHandler(ReadInpFile_ProgressAnalysisEvent);
            InpIO.EndingEvent -= new InpIO.EndingEventHandler(ReadInpFile_EndingEvent);
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                this.Close();
            }));
        }
        private void ReadInpFile_ProgressAnalysisEvent(double val)
        {
            try
            {
                // BeginInvoke queues the update without waiting; any exception from queuing is
                // ignored, so progress reports never stop the import.
                this.Dispatcher.BeginInvoke(new ProgressAnalysisDelegate(this.UpdateUI), new object[] { val });
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// The delegate lets UpdateUI be queued on the dispatcher with its value argument.
        /// </summary>
        private delegate void ProgressAnalysisDelegate(double val);
        private void UpdateUI(double val)
        {
            this.progressBar1.Value = val;
        }
        /// <summary>
        /// The origin controls follow the dimension's unit set, while the nine axis-component
        /// controls are set to UnitSetEnum.Others each time.
        /// </summary>
        private void UnitsControlDimension_UnitSetChanged(object sender, UnitsControl.UnitSetChangedEventArgs e)
        {
            this.UnitsControlOriginX.UnitSetCurrent = e.newUnitSetEnum;
            this.UnitsControlOriginY.UnitSetCurrent = e.newUnitSetEnum;
            this.UnitsControlOriginZ.UnitSetCurrent = e.newUnitSetEnum;

            this.UnitsControlE1X.UnitSetCurrent = UnitSetEnum.Others;
            this.UnitsControlE1Y.UnitSetCurrent = UnitSetEnum.Others;
            this.UnitsControlE1Z.UnitSetCurrent = UnitSetEnum.Others;

            this.UnitsControlE2X.UnitSetCurrent = UnitSetEnum.Others;
            this.UnitsControlE2Y.UnitSetCurrent = UnitSetEnum.Others;
            this.UnitsControlE2Z.UnitSetCurrent = UnitSetEnum.Others;

            this.UnitsControlE3X.UnitSetCurrent = UnitSetEnum.Others;
            this.UnitsControlE3Y.UnitSetCurrent = UnitSetEnum.Others;
            this.UnitsControlE3Z.UnitSetCurrent = UnitSetEnum.Others;
        }



    }
}
