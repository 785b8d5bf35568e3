/*
 * Shows stress tensor results for one face of a quad shell element at a chosen analysis, load
 * combination and step. The constructor checks that ModelDrawer's current response type is one
 * this window supports and that the element is a Quad. Window_Loaded then runs init to resolve the
 * analysis, draws the face as a grid of colored cells sampled at their centres, and shows the
 * tensor at the face's first node. Clicking a cell maps its 2D graph position back to a 3D point,
 * and ShowResponse fills the 3x3 grid, the labels and the 3D cursor, reloading first if the model
 * control's last response keys have changed.
 */
using EventLoggerAndDebug;
using IDEcontrols;
using IDEcontrols.CustomStandard;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using Objects;
using Objects.Analyses;
using Objects.Loads;
using ResourcesManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using UtilityLibrary;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using XNALibrary.Geometry;
using ComputationalElementsOperations = ModelManagement.ComputationalElementsOperations;
using ZedGraph;

namespace WindowsHistra.Response
    {
    /// <summary>
    /// Interaction logic for WindowTensorResponse.xaml
    /// </summary>
    public partial class WindowTensorResponse : Window
        {
        /// <summary>
        /// Set true only when the response type is supported and the element is a Quad; otherwise
        /// it keeps its default of false.
        /// </summary>
        private bool _canShow;
        /// <summary>
        /// True from construction until the end of Window_Loaded, so size changes raised while the
        /// window is still being built do not call SetSize.
        /// </summary>
        bool _suspendEvents;
        private string _pathSessionDir;
        private int _analysisKey;
        private int _combination;
        private int _step;
        private int _stepMax;
        private Collections _collections;
        Element _el = null;
        /// <summary>
        /// Face index passed to every GetNodeList and GetTensorValue call, so all geometry and
        /// sampled values come from the same face.
        /// </summary>
        private int _face;
        /// <summary>
        /// Unit symbols are read once from the default unit set when the window is created; only
        /// unit_sigma is read again, in ShowResponse.
        /// </summary>
        string unit_len = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length);
        string unit_len2 = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Length2);
        string unit_force = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Force);
        string unit_forcePerLen = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.ForcePerLength);
        string unit_sigma = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Stress);
        ResponseTypeEnum _ResponseType = ResponseTypeEnum.Null;
        private Analysis _SelectedAnalysis;
        System.Drawing.Color ColorUnselected = System.Drawing.Color.Black;
        System.Drawing.Color ColorSelected = System.Drawing.Color.Red;
        /// <summary>
        /// 3D point on the face whose tensor ShowResponse lists; it starts at the face's first node
        /// and is replaced on each polygon click.
        /// </summary>
        Vector3 _PointSelected;
        private List<TensorResponseGridItem> myItems;
        private userControlModel _UcModel;
        /// <summary>
        /// Filled by init and indexed by _analysisKey, so that key must exist among the executed
        /// non-linear analyses.
        /// </summary>
        private SortedList<int, Analysis> AnalysesExecuted;
        private SortedList<int, LoadCombination> LoadCombinations;

        public bool CanShow
            {
            get { return _canShow; }
            set { _canShow = value; }
            }

        /// <summary>
        /// Returns before InitializeComponent when no analysis key is given or the current response
        /// type is not supported. In that case the XAML content is never loaded and CanShow stays
        /// false.
        /// </summary>
        public WindowTensorResponse(Collections collections, string PathSessionDir, int AnalysisKey, int Combination, int Step, userControlModel UcModel, Element obj, int face)
            {
            _suspendEvents = true;
            _collections = collections;
            _pathSessionDir = PathSessionDir;
            _analysisKey = AnalysisKey;
            _combination = Combination;
            _step = Step;
            _ResponseType = ModelDrawer.ResponseType;
            _UcModel = UcModel;
            if (_analysisKey == 0 || !ShowWindowTensorResponse())
                {
                EventLoggerAndDebug.MessageBoxWindow.Show("Unable to show results: select Response>Global stress from main menu to load result analysis", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                _canShow = false;
                return;
                }

            // For anything other than a Quad, a warning is shown and _el stays null, but
            // InitializeComponent still runs with CanShow left false.
            if (obj is Quad)
                {
                Quad q = obj as Quad;
                // The window keeps the result of q.Clone<Quad>() and reads nodes and tensor values
                // from it from here on.
                _el = q.Clone<Quad>();
                _face = face;
                _canShow = true;
                }
            else
                {
                EventLoggerAndDebug.MessageBoxWindow.Show("Unable to show response because no element is selected.", Software.NameHiStrA, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                }

            InitializeComponent();

            // Installs a cursor in the shared ModelDrawer; ShowResponse moves it and
            // Window_Closing sets it back to null.
            ModelManagement.ModelDrawer.CursorPointer = new CursorPointer();
            }

        /// <summary>
        /// Needs _collections and _analysisKey to be set. It is called again from ShowResponse
        /// whenever the model control reports a different analysis, combination or step.
        /// </summary>
        private void init()
            {
            AnalysesExecuted = _collections.GetNonLinearAnalysesExecuted();
            LoadCombinations = _collections.LoadCombinations;
            _SelectedAnalysis = AnalysesExecuted[_analysisKey];
            // Keeps the step of the last state, in the order of States.Values, whose combination
            // matches; executed or not.
            foreach (AnalysisState state in _SelectedAnalysis.States.Values)
                {
                if (state.Combination == _combination)
                    {
                    _stepMax = state.Step;
                    }
                }

            // The title with the analysis suffix is what the graph control receives as its title
            // just below; the window title itself is reset to the element type and key at the end
            // of init.
            Title = Title + " - Analysis: " + _SelectedAnalysis.GetName(LoadCombinations, _combination) + " (Step=" + _step + ")";

            GrapichsUserControl1.Set("",
                            "e1 [" + unit_len + "]",
                            "e3 [" + unit_len + "]",
                            Title,
                            DimensionalFigureEnum.Length,
                            DimensionalFigureEnum.Length, false, false, false, false, false, AxisType.Linear, AxisType.Linear,
                            false, false, false);
            GrapichsUserControl1.ShowLegend(false);
            LabelStep.Content = _step.ToString();
            if (AnalysesExecuted.Count > 0)
                {
                foreach (Analysis anal in AnalysesExecuted.Values)
                    {
                    foreach (AnalysisState state in anal.States.Values)
                        {
                        // This loop overwrites _stepMax and the analysis label with the last
                        // executed state of the selected analysis for the current combination.
                        if (state.IsExecuted() && _SelectedAnalysis.Key == anal.Key && state.Combination == _combination)
                            {
                            _stepMax = state.Step;
                            LabelAnalysis.Content = anal.GetName(LoadCombinations, state.Combination);
                            }
                        }
                    }
                }

            Column1.Header = "Col1 [" + unit_sigma + "]";
            Column2.Header = "Col2 [" + unit_sigma + "]";
            Column3.Header = "Col3 [" + unit_sigma + "]";
            Title = _el.TypeElem.ToString() + " " + _el.Key.ToString();
            Visibility = Visibility.Visible;
            }

        /// <summary>
        /// Returns true only for the sixteen membrane-shell response types listed below and false
        /// for any other value, including Null.
        /// </summary>
        private bool ShowWindowTensorResponse()
            {
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainCompressiveNormalStressesSpectardLSA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStrainsSpectraLSA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStrainsSpectraNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainTensileNormalStressesSpectardLSA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStrainsSpectraLSA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStrainsSpectraNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStressesNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStressesNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainTensileNormalStressesSpectardNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_MainCompressiveNormalStressesSpectardNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_OutOfPlaneShearStressesSpectraNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_OutOfPlaneShearStressesSpectraLSA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_PrincipalShearStressesSpectraNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_PrincipalShearStressesSpectraLSA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_xShearStressesNLA) return true;
            if (ModelDrawer.ResponseType == ResponseTypeEnum.Elem_MembraneShell_xShearStressesLSA) return true;
            return false;
            }

        /// <summary>
        /// Divides the face into a grid of cells, samples the current response at each cell centre
        /// and adds each cell as a curve plus a filled polygon colored by value.
        /// </summary>
        private void Refresh_GrapichsUserControl1()
            {
            Quad q = _el.GetAs<Quad>();
            GrapichsUserControl1.Clear();
            int r, c, nr, nc;
            double[] xvalues = new double[4];
            double[] yvalues = new double[4];
            System.Drawing.Color color = System.Drawing.Color.Red;
            Title = Title + " - Analysis: " + _SelectedAnalysis.GetName(LoadCombinations,
                _combination) + " (Step=" + _step + ")";

            _ResponseType = ModelDrawer.ResponseType;
            LabelResponse.Content = _ResponseType.ToString();
            // The four corner nodes of the selected face in 3D.
            List<Vector3> nodes = q.GetNodeList(_face);
            Vector2[] points = new Vector2[4];
            Vector2[] points2 = new Vector2[4];
            Vector2[] points3 = new Vector2[4];
            Vector2 p2 = Vector2.Zero;
            Vector3 p3 = Vector3.Zero;

            //global
            for (r = 0; r < 4; r++)
                {
                // Every corner is flattened into the plane defined by the first three nodes,
                // giving the 2D coordinates the graph is drawn in. GetVector3 uses the same three
                // nodes for the reverse mapping.
                Operations.ConvertVector3ToVector2(nodes[0], nodes[1], nodes[2], nodes[r], ref points[r]);
                xvalues[r] = points[r].X;
                yvalues[r] = points[r].Y;
                }

            // Each grid direction has at least six lines, so at least 5 x 5 = 25 cells. Larger
            // faces get more lines from the span divided by DefaultValues.InterfaceImax.
            int nr0 = nr = nc = 6;
            double Length = xvalues.Max() - xvalues.Min();
            double Height = xvalues.Max() - xvalues.Min();
            nr = Math.Max(nr0, Operations.Arrotonda(Length / DefaultValues.InterfaceImax)); 
            nc = Math.Max(nr0, Operations.Arrotonda(Height / DefaultValues.InterfaceImax)); 

            // Both loops stop one short of the line count, because each pass builds the cell
            // between lines r..r+1 and c..c+1.
            for (r = 0; r < nr - 1; r++)
                {
                for (c = 0; c < nc - 1; c++)
                    {
                    //relative
                    points2[0] = new Vector2((c * 2.0f) / (nc - 1) - 1.0f, (r * 2.0f) / (nr - 1) - 1.0f);
                    // The temporary increments and decrements walk the corners (r,c), (r,c+1),
                    // (r+1,c+1), (r+1,c) in order and then restore r and c, so the loop counters
                    // advance normally.
                    c++;
                    points2[1] = new Vector2((c * 2.0f) / (nc - 1) - 1.0f, (r * 2.0f) / (nr - 1) - 1.0f);
                    r++;
                    points2[2] = new Vector2((c * 2.0f) / (nc - 1) - 1.0f, (r * 2.0f) / (nr - 1) - 1.0f);
                    c--;
                    points2[3] = new Vector2((c * 2.0f) / (nc - 1) - 1.0f, (r * 2.0f) / (nr - 1) - 1.0f);
                    r--;

                    //perform parametric performance
                    p2 = Vector2.Zero;
                    for (int k = 0; k < 4; k++)
                        {
                        // Each relative corner is mapped through GetNaturalCoordinate against the
                        // four flattened face corners, giving the cell corner in the graph's 2D
                        // frame.
                        points3[k] = ComputationalElementsOperations.IntrinsicOperations.GetNaturalCoordinate(points2[k], points);
                        // xvalues and yvalues are reused here: after the first loop they held the
                        // face corners, now they hold the current cell's corners for AddCurve and
                        // AddPolygon.
                        xvalues[k] = points3[k].X;
                        yvalues[k] = points3[k].Y;
                        p2 += points3[k];
                        }
                    // The mean of the four corners is the cell centre. It is sampled in 3D and
                    // also passed to AddPolygon as the polygon's reference point.
                    p2 /= 4.0f; //average
                    p3 = GetVector3(p2);
                    float value = q.GetTensorValue(_face, p3, _ResponseType);
                    // The color is chosen from the value in base units against the range
                    // Patch.MapMinValue..Patch.MapMaxValue, before the value is converted to
                    // display units.
                    color = CustomConverter.GetSystemDrawingColorFromXnaColor(
                        CustomConverter.GetXNAColorFromValue(value,
                            Patch.MapMaxValue, Patch.MapMinValue,
                            DefaultValues.GetColorModeEnumByResponseTypeEnum(
                                _ResponseType), 5));
                    value = UnitsManagement.UnitSetDefault.ConvertFromBase(Convert.ToSingle(value), DimensionalFigureEnum.Stress);
                    System.Drawing.Color FillColor = ColorUnselected;
                    float width = 1;
                    GrapichsUserControl1.AddCurve(xvalues, yvalues, color, "", ZedGraph.SymbolType.None, value,
                        false, 2.0f, 7.0f,
                        false, false, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
                    GrapichsUserControl1.AddPolygon(xvalues, yvalues, color, FillColor, width, value.ToString("E") + " " + unit_sigma, p2);
                    }
                }
            GrapichsUserControl1.SetRect();
            }


        /// <summary>
        /// The order matters: the graph control is loaded first, init must run before drawing
        /// because Refresh uses _SelectedAnalysis and LoadCombinations, and events are unsuspended
        /// only after the first response is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            GrapichsUserControl1.UserControl_Loaded(sender, e);
            Icon = ResourcesManager.ImageHelper.Icon;
            init();
            List<Vector3> nodes = _el.GetAs<Quad>().GetNodeList(_face);
            _PointSelected = nodes.First();
            Refresh_GrapichsUserControl1();
            ShowResponse(_PointSelected);
            _suspendEvents = false;
            SetSize();

            }
        /// <summary>
        /// Ignored while _suspendEvents is true, so resizes during construction and loading do
        /// nothing.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
            {
            if (_suspendEvents)
                {
                return;
                }
            SetSize();
            }


        /// <summary>
        /// Clears the shared cursor installed by the constructor so the 3D view stops drawing it
        /// after this window closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
            {
            GrapichsUserControl1.Clear();
            ModelDrawer.CursorPointer = null;
            }

        private void SetSize()
            {
            GrapichsUserControl1.SetSize(0, 0);
            }

        /// <summary>
        /// Adds the clicked point's 3D coordinates to the tooltip text that ShowResponse set last.
        /// </summary>
        private void GrapichsUserControl1_MouseClickOnPoint(object sender, GraphichsUserControl.MouseClickOnPointEventArgs e)
            {
            Vector3 p3 = GetVector3(e.MousePosition);
            GrapichsUserControl1.ToolTipInMouseClick = GrapichsUserControl1.ToolTipInMouseClick +
                         "{X=" + p3.X.ToString() + " cm; Y=" + p3.Y.ToString() + " cm; Z=" + p3.Z.ToString() + " cm}";
            }

        /// <summary>
        /// A polygon click moves the selected point to the clicked graph position and refreshes the
        /// tensor grid and cursor for it.
        /// </summary>
        private void GrapichsUserControl1_MouseClickOnPolygon(object sender, GraphichsUserControl.MouseClickOnPolygonEventArgs e)
            {
            SetPointSelected(e.MousePosition);
            ShowResponse(_PointSelected);
            }

        /// <summary>
        /// Writes the 3D point straight into _PointSelected, using the same three face nodes as
        /// GetVector3.
        /// </summary>
        private void SetPointSelected(Vector2 p2)
            {
            List<Vector3> nodes = _el.GetAs<Quad>().GetNodeList(_face);
            Operations.ConvertVector2ToVector3(nodes[0], nodes[1], nodes[2], p2, ref _PointSelected);
            }

        /// <summary>
        /// Reverses the flattening done in Refresh_GrapichsUserControl1, turning a 2D graph
        /// position back into a point on the face in 3D.
        /// </summary>
        private Vector3 GetVector3(Vector2 p2)
            {
            Vector3 p3 = Vector3.Zero;
            List<Vector3> nodes = _el.GetAs<Quad>().GetNodeList(_face);
            Operations.ConvertVector2ToVector3(nodes[0], nodes[1], nodes[2], p2, ref p3);
            return p3;
            }

        /// <summary>
        /// Reads the tensor components at p, refreshes the column headers with the current stress
        /// unit, and reloads if the model's last response keys differ. It then fills the grid and
        /// labels and moves the 3D cursor. Any exception is logged at Error level and not rethrown.
        /// </summary>
        private void ShowResponse(Vector3 p)
            {
            try
                {
                Quad q = _el
                     .GetAs<Quad>();
                float t11 = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_MainCompressiveNormalStressesSpectardLSA);
                float t22 = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStrainsSpectraLSA);
                float t33 = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStrainsSpectraNLA);
                float t12 = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_MainTensileNormalStressesSpectardLSA);
                float t13 = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStrainsSpectraLSA);
                float t23 = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStrainsSpectraNLA);
                float mainCompressive = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_xShearStressesNLA);
                float mainTensile = q.GetTensorValue(_face, p, ResponseTypeEnum.Elem_MembraneShell_xShearStressesLSA);
                float val = q.GetTensorValue(_face, p, _ResponseType);

                // Read again on every call so the headers and labels follow the unit set's current
                // stress symbol.
                unit_sigma = UnitsManagement.UnitSetDefault.GetSymbol(DimensionalFigureEnum.Stress);
                Column1.Header = "Col1 [" + unit_sigma + "]";
                Column2.Header = "Col2 [" + unit_sigma + "]";
                Column3.Header = "Col3 [" + unit_sigma + "]";

                // Each click checks the window's analysis, combination and step against the model
                // control's last response. If any of them differs, the window adopts all three,
                // reruns init and redraws the grid.
                if (_analysisKey != _UcModel.LastResponseAnalysisKey ||
                    _UcModel.LastResponseCombinationKey != _combination ||
                    _UcModel.LastResponseStep != _step)
                    {
                    _analysisKey = _UcModel.LastResponseAnalysisKey;
                    _combination = _UcModel.LastResponseCombinationKey;
                    _step = _UcModel.LastResponseStep;

                    init();

                    LabelStep.Content = _step.ToString();
                    Refresh_GrapichsUserControl1();
                    }

                t11 = UnitsManagement.UnitSetDefault.ConvertFromBase(t11, DimensionalFigureEnum.Stress);
                t22 = UnitsManagement.UnitSetDefault.ConvertFromBase(t22, DimensionalFigureEnum.Stress);
                t33 = UnitsManagement.UnitSetDefault.ConvertFromBase(t33, DimensionalFigureEnum.Stress);
                t12 = UnitsManagement.UnitSetDefault.ConvertFromBase(t12, DimensionalFigureEnum.Stress);
                t13 = UnitsManagement.UnitSetDefault.ConvertFromBase(t13, DimensionalFigureEnum.Stress);
                t23 = UnitsManagement.UnitSetDefault.ConvertFromBase(t23, DimensionalFigureEnum.Stress);
                val = UnitsManagement.UnitSetDefault.ConvertFromBase(val, DimensionalFigureEnum.Stress);
                mainCompressive = UnitsManagement.UnitSetDefault.ConvertFromBase(mainCompressive, DimensionalFigureEnum.Stress);
                mainTensile = UnitsManagement.UnitSetDefault.ConvertFromBase(mainTensile, DimensionalFigureEnum.Stress);
                GrapichsUserControl1.ToolTipInMouseClick = val.ToString() + " " + unit_sigma + " " + _PointSelected.ToString();


                // The three rows reuse t12, t13 and t23 in mirrored positions, so the grid is
                // always shown as a symmetric 3x3 matrix.
                myItems = new List<TensorResponseGridItem>();
                myItems.Add(new TensorResponseGridItem() { Row = "Row1", Col1 = t11.ToString(), Col2 = t12.ToString(), Col3 = t13.ToString() });
                myItems.Add(new TensorResponseGridItem() { Row = "Row2", Col1 = t12.ToString(), Col2 = t22.ToString(), Col3 = t23.ToString() });
                myItems.Add(new TensorResponseGridItem() { Row = "Row3", Col1 = t13.ToString(), Col2 = t23.ToString(), Col3 = t33.ToString() });

                // Setting ItemsSource to null first makes the ListView let go of the old list
                // before binding the new one.
                ListView1.ItemsSource = null;
                ListView1.ItemsSource = myItems;

                LabelMainCompressive.Content = mainCompressive.ToString() + " " + unit_sigma;
                LabelMainTensile.Content = mainTensile.ToString() + " " + unit_sigma;

                // The cursor is created again here if Window_Closing or other code has cleared it.
                if (ModelDrawer.CursorPointer == null)
                    {
                    ModelDrawer.CursorPointer = new CursorPointer();
                    }
                Vector3 cursorPoint = new Vector3(_PointSelected.X, _PointSelected.Y, _PointSelected.Z);
                // When a response is active, the cursor is moved through q.DisplacementsCurrent
                // with ModelDrawer.ScaleFactorResponse, so it follows what that call returns
                // rather than the raw point.
                if (ModelDrawer.ResponseType != ResponseTypeEnum.Null)
                    {
                    cursorPoint = q.DisplacementsCurrent(ModelDrawer.ScaleFactorResponse, cursorPoint, 0, false);
                    }
                ModelDrawer.CursorPointer.Point = cursorPoint;

                // Redraws the collections so the moved cursor appears in the 3D view.
                _collections.Draw();
                }
            catch (Exception ex)
                {
                Logger.Log(ex, DebugLevel.Error);
                }
            }

        /// <summary>
        /// One row of the tensor grid. The values are stored as preformatted strings, so the
        /// ListView shows them exactly as ShowResponse formats them.
        /// </summary>
        public class TensorResponseGridItem
            {
            public string Row { get; set; }
            public string Col1 { get; set; }
            public string Col2 { get; set; }
            public string Col3 { get; set; }
            }
        }
    }
