using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using ZedGraph;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace IDEcontrols.CustomStandard
{
    /// <summary>
    /// 2-D chart of the response windows: curves, points, polygons and texts drawn by ZedGraph in a
    /// WindowsFormsHost. Values come in base units and are shown in the default unit set by the
    /// axes' dimensional figures; with IsCb a curve's y values are divided by its reference
    /// force Fo (load factor instead of force).
    /// </summary>
    public class GraphichsUserControl : UserControl
    {
        public class MouseClickOnPointEventArgs : EventArgs
        {
            /// <summary>Chart coordinates of the mouse (or of the point hit).</summary>
            public Vector2 MousePosition;
            /// <summary>Index of the point hit in its curve, -1 when none.</summary>
            public int PointIndex;
            /// <summary>The tag of the curve hit; EventArgs.Empty when no point was hit.</summary>
            public object Tag;
        }
        public delegate void MouseClickOnPointEventHandler(object sender, MouseClickOnPointEventArgs e);
        public event MouseClickOnPointEventHandler MouseClickOnPoint;

        public class MouseClickOnPolygonEventArgs : EventArgs
        {
            public Vector2 MousePosition;
            public object ObjectSelected;
            public int KeyObjectSelected;
        }
        public delegate void MouseClickOnPolygonEventHandler(object sender, MouseClickOnPolygonEventArgs e);
        public event MouseClickOnPolygonEventHandler MouseClickOnPolygon;

        /// <summary>Raised when the user switches between load factor and force (IsCb).</summary>
        public event EventHandler SetAxisLabelEvent;

        /// <summary>
        /// X and Y are kept in base units, with Y as force. Draw rebuilds Item's points from them.
        /// Fo is never 0 (AddCurve and AddPointToLastCurve turn 0 into 1) because Y is divided by
        /// it when IsCb.
        /// </summary>
        private class CurveData
        {
            public readonly List<double> X = new List<double>();
            public readonly List<double> Y = new List<double>();
            public double Fo = 1;
            public LineItem Item;
            /// <summary>Horizontal reference line at Y[0] across the other curves' x range.</summary>
            public bool IsLevel;
        }

        /// <summary>
        /// X and Y are the caller's arrays in base units, kept by reference. Each Draw rebuilds
        /// Item's points from them, so later changes to those arrays show at the next Draw.
        /// </summary>
        private class PolygonData
        {
            public double[] X;
            public double[] Y;
            public object Tag;
            public int Key;
            public PolyObj Item;
        }

        private readonly ZedGraphControl _zed = new ZedGraphControl();
        private readonly System.Windows.Forms.ToolTip _tip = new System.Windows.Forms.ToolTip();
        private readonly WindowsFormsHost _host = new WindowsFormsHost();
        private readonly StackPanel _toolbar = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly System.Windows.Controls.Primitives.ToggleButton _buttonCb = new System.Windows.Controls.Primitives.ToggleButton { Content = "λ", ToolTip = "Load factor / force", Margin = new Thickness(1) };
        private readonly Button _buttonSave = new Button { Content = "Save image", Margin = new Thickness(1) };
        private readonly List<CurveData> _curves = new List<CurveData>();
        private readonly List<PolygonData> _polygons = new List<PolygonData>();
        private DimensionalFigureEnum _figureX;
        private DimensionalFigureEnum _figureY;
        private bool _absoluteX;
        private bool _absoluteY;
        private bool _isCb;
        private bool _showGrid;
        private bool _showFill;
        private bool _backgroundWhite;
        private bool _manualLimits;
        private bool _loaded;
        private string _toolTipInMouseClick;

        /// <summary>
        /// Blocks the mouse events and SetAxisLabelEvent.
        /// </summary>
        public bool SuspendEvents;
        /// <summary>True while a mouse click (not a hover) is being reported.</summary>
        public bool IsClicked;
        public string Title;

        public GraphichsUserControl()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _toolbar.Children.Add(_buttonCb);
            _toolbar.Children.Add(_buttonSave);
            _toolbar.Visibility = Visibility.Collapsed;
            _buttonCb.Visibility = Visibility.Collapsed;
            _buttonSave.Visibility = Visibility.Collapsed;
            Grid.SetRow(_host, 1);
            grid.Children.Add(_toolbar);
            grid.Children.Add(_host);
            Content = grid;
            _host.Child = _zed;

            _zed.IsShowContextMenu = false;
            _zed.MouseClick += (s, e) => MouseOnChart(e.Location, true);
            _zed.MouseMove += (s, e) => MouseOnChart(e.Location, false);
            _buttonCb.Click += (s, e) =>
            {
                IsCb = _buttonCb.IsChecked == true;
                if (!SuspendEvents) SetAxisLabelEvent?.Invoke(this, EventArgs.Empty);
            };
            _buttonSave.Click += (s, e) =>
            {
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { Filter = "PNG|*.png", FileName = string.IsNullOrEmpty(Title) ? "graph" : Title };
                if (dialog.ShowDialog() == true) CaptureImage(dialog.FileName, true);
            };
            Loaded += UserControl_Loaded;
        }

        private GraphPane Pane
        {
            get { return _zed.GraphPane; }
        }

        /// <summary>
        /// Curves removed from this list are dropped from the control's own data at the next Draw.
        /// Curves added to it directly are never refreshed by Draw.
        /// </summary>
        public CurveList CurveList
        {
            get { return Pane.CurveList; }
        }

        public bool IsCb
        {
            get { return _isCb; }
            // Setting IsChecked from code does not raise Click, so SetAxisLabelEvent follows only
            // a user click.
            set { _isCb = value; _buttonCb.IsChecked = value; Draw(); }
        }

        public bool ShowGrid
        {
            get { return _showGrid; }
            set { _showGrid = value; Pane.XAxis.MajorGrid.IsVisible = value; Pane.YAxis.MajorGrid.IsVisible = value; Draw(); }
        }

        /// <summary>Fills the area under each curve with a light shade of its colour.</summary>
        public bool ShowFill
        {
            get { return _showFill; }
            set { _showFill = value; Draw(); }
        }

        public bool BackgroundWhite
        {
            get { return _backgroundWhite; }
            set
            {
                _backgroundWhite = value;
                Pane.Chart.Fill = value ? new Fill(Color.White) : new Fill(Color.White, Color.LightGoldenrodYellow, 45f);
                Pane.Fill = value ? new Fill(Color.White) : new Fill(Color.White, Color.FromArgb(220, 220, 255), 45f);
                Draw();
            }
        }

        /// <summary>Text shown as tooltip where the mouse is (set by the MouseClickOnPoint handlers).</summary>
        public string ToolTipInMouseClick
        {
            get { return _toolTipInMouseClick; }
            set { _toolTipInMouseClick = value; _tip.SetToolTip(_zed, value); }
        }

        public void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree, so only the first
            // time draws.
            if (_loaded) return;
            _loaded = true;
            Draw();
        }

        /// <summary>Titles, axis labels and quantities of the chart, and its display options.</summary>
        public void Set(string title, string xLabel, string yLabel, string curveTitle,
            DimensionalFigureEnum figureX, DimensionalFigureEnum figureY,
            bool showLegend = false, bool showPointValues = false, bool isZoomEnabled = false, bool showGrid = false, bool showFill = false,
            AxisType xAxisType = AxisType.Linear, AxisType yAxisType = AxisType.Linear,
            bool showCbButton = false, bool isCb = false, bool showSaveButton = false)
        {
            Pane.Title.Text = title;
            Pane.Title.IsVisible = !string.IsNullOrEmpty(title);
            // Title (the curve title, not the chart title) is the default file name when saving
            // the image.
            Title = curveTitle;
            Pane.XAxis.Type = xAxisType;
            Pane.YAxis.Type = yAxisType;
            Pane.Legend.IsVisible = showLegend;
            _zed.IsShowPointValues = showPointValues;
            _zed.IsEnableHZoom = isZoomEnabled;
            _zed.IsEnableVZoom = isZoomEnabled;
            _zed.IsEnableWheelZoom = isZoomEnabled;
            _showFill = showFill;
            // _showFill and _isCb are set before ShowGrid and SetAxisLabels because both of them
            // draw.
            _isCb = isCb;
            _buttonCb.IsChecked = isCb;
            ShowToolbarProcedure(showCbButton, showSaveButton);
            ShowGrid = showGrid;
            SetAxisLabels(xLabel, yLabel, figureX, figureY);
        }

        public void SetAxisLabels(string xLabel, string yLabel, DimensionalFigureEnum figureX, DimensionalFigureEnum figureY)
        {
            SetXLabel(xLabel, figureX);
            SetYLabel(yLabel, figureY);
        }

        public void SetXLabel(string label, DimensionalFigureEnum figure)
        {
            Pane.XAxis.Title.Text = label;
            _figureX = figure;
            Draw();
        }

        public void SetYLabel(string label, DimensionalFigureEnum figure)
        {
            Pane.YAxis.Title.Text = label;
            _figureY = figure;
            Draw();
        }

        /// <summary>Shows the toolbar buttons: the load factor/force switch and the image saving.</summary>
        public void ShowToolbarProcedure(bool showCbButton, bool showSaveButton)
        {
            _buttonCb.Visibility = showCbButton ? Visibility.Visible : Visibility.Collapsed;
            _buttonSave.Visibility = showSaveButton ? Visibility.Visible : Visibility.Collapsed;
            _toolbar.Visibility = showCbButton || showSaveButton ? Visibility.Visible : Visibility.Collapsed;
        }

        public void ShowLegend(bool show)
        {
            Pane.Legend.IsVisible = show;
            Draw();
        }

        /// <summary>Plots |x| and/or |y|.</summary>
        public void SetAbsolute(bool absoluteX, bool absoluteY)
        {
            _absoluteX = absoluteX;
            _absoluteY = absoluteY;
            Draw();
        }

        /// <summary>
        /// Fixes the axis ranges to the given limits (in displayed units) when manual is true, else
        /// lets them follow the data; equalScale keeps one unit the same length on both axes.
        /// </summary>
        public void SetAxisLimits(bool manual, bool equalScale, double xMin, double xMax, double yMin, double yMax)
        {
            _manualLimits = manual;
            // manual false gives the axes back to ZedGraph and lets Draw call AxisChange again.
            Pane.XAxis.Scale.MinAuto = Pane.XAxis.Scale.MaxAuto = !manual;
            Pane.YAxis.Scale.MinAuto = Pane.YAxis.Scale.MaxAuto = !manual;
            if (manual)
            {
                Pane.XAxis.Scale.Min = xMin;
                Pane.XAxis.Scale.Max = xMax;
                Pane.YAxis.Scale.Min = yMin;
                Pane.YAxis.Scale.Max = yMax;
            }
            Draw();
            // With equalScale the given limits are replaced by the ones SetRect fits.
            if (equalScale) SetRect();
        }

        /// <summary>
        /// Fits the axes to all curves and polygons with the same scale on x and y, so sections
        /// and shapes keep their proportions.
        /// </summary>
        public void SetRect()
        {
            double minX, maxX, minY, maxY;
            ExtremeValues(out minX, out maxX, out minY, out maxY);
            foreach (PolygonData p in _polygons)
                for (int i = 0; i < p.X.Length; i++)
                {
                    minX = Math.Min(minX, p.X[i]); maxX = Math.Max(maxX, p.X[i]);
                    minY = Math.Min(minY, p.Y[i]); maxY = Math.Max(maxY, p.Y[i]);
                }
            if (minX > maxX) return;
            RectangleF chart = Pane.Chart.Rect;
            // At least one pixel, so a chart not yet laid out gives no division by zero.
            double w = Math.Max(chart.Width, 1), h = Math.Max(chart.Height, 1);
            // The coarser of the two scales, so both ranges fit. The 1.1 leaves a 10% margin.
            // Example: x span 200 over 400 px (0.5/px) and y span 50 over 200 px (0.25/px) give
            // 0.55/px, so x shows 220 and y 110.
            double perPixel = Math.Max((maxX - minX) / w, (maxY - minY) / h) * 1.1;
            // All points coincide: use one unit per pixel so the axes keep a non-zero range.
            if (perPixel <= 0) perPixel = 1;
            double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
            // Marks the limits as manual so Draw does not call AxisChange, which would refit the
            // axes and lose the equal scale.
            _manualLimits = true;
            Pane.XAxis.Scale.Min = cx - perPixel * w / 2;
            Pane.XAxis.Scale.Max = cx + perPixel * w / 2;
            Pane.YAxis.Scale.Min = cy - perPixel * h / 2;
            Pane.YAxis.Scale.Max = cy + perPixel * h / 2;
            Draw();
        }

        /// <summary>Sizes the chart to w x h; with no size (or 0, 0) it fills the space it is given.</summary>
        public void SetSize(double w = 0, double h = 0)
        {
            // NaN means automatic size in WPF, so the control stretches to its container.
            Width = w > 0 ? w : double.NaN;
            Height = h > 0 ? h : double.NaN;
            Draw();
        }

        public void AddCurve(double[] x, double[] y, Color color, string label, SymbolType symbol = SymbolType.None, object tag = null,
            bool isVisible = true, float lineWidth = 2f, float symbolSize = 7f, bool isSmooth = false, bool isSymbolFilled = false,
            double fo = 1, DashStyle dashStyle = DashStyle.Solid)
        {
            // Fo of 0 becomes 1 because ShownY divides by it.
            CurveData c = new CurveData { Fo = fo == 0 ? 1 : fo };
            c.X.AddRange(x);
            c.Y.AddRange(y);
            // The points list starts empty; Draw fills it from X and Y.
            c.Item = Pane.AddCurve(label, new PointPairList(), color, symbol);
            c.Item.Tag = tag;
            c.Item.IsVisible = isVisible;
            c.Item.Line.Width = lineWidth;
            c.Item.Line.Style = dashStyle;
            c.Item.Line.IsSmooth = isSmooth;
            c.Item.Symbol.Size = symbolSize;
            if (isSymbolFilled) c.Item.Symbol.Fill = new Fill(color);
            // An unlabelled curve is kept out of the legend.
            if (string.IsNullOrEmpty(label)) c.Item.Label.IsVisible = false;
            _curves.Add(c);
            Draw();
        }

        /// <summary>A single marked point, drawn as a one-point curve.</summary>
        public void AddPoint(double x, double y, Color color, float size, object tag, SymbolType symbol,
            bool showInLegend = false, string label = "", double fo = 1)
        {
            AddCurve(new[] { x }, new[] { y }, color, showInLegend ? label : "", symbol, tag, true, 1f, size, false, true, fo);
        }

        /// <summary>Adds (x, y) to curve index.</summary>
        public void AddPointToCurve(int index, double x, double y)
        {
            // No redraw here; call Draw after adding. index must be an existing curve.
            _curves[index].X.Add(x);
            _curves[index].Y.Add(y);
        }

        /// <summary>Adds a point of curve index whose y is a load factor: it is stored as force (y·Fo).</summary>
        public void AddPointToCurve2(int index, double x, double loadFactor)
        {
            _curves[index].X.Add(x);
            // Example: with Fo 50 a load factor of 0.4 is stored as 20, and with IsCb it shows as
            // 0.4 again.
            _curves[index].Y.Add(loadFactor * _curves[index].Fo);
        }

        /// <summary>
        /// Adds (x, y) to the last curve, whose reference force becomes fo; without curves one is
        /// started. draw redraws at once.
        /// </summary>
        public void AddPointToLastCurve(double x, double y, double fo, bool draw)
        {
            // A curve started here is red, unlabelled, 2 px wide.
            if (_curves.Count == 0) AddCurve(new double[0], new double[0], Color.Red, "", SymbolType.None, null, true, 2f, 7f, false, false, fo);
            CurveData c = _curves[_curves.Count - 1];
            // Fo applies to the whole curve, so changing it rescales all its points when IsCb.
            c.Fo = fo == 0 ? 1 : fo;
            c.X.Add(x);
            c.Y.Add(y);
            if (draw) Draw();
        }

        /// <summary>Makes curve index a horizontal line at y spanning the x range of the other curves.</summary>
        public void SetPointToCurve(int index, double y)
        {
            CurveData c = _curves[index];
            c.IsLevel = true;
            c.X.Clear();
            c.Y.Clear();
            // X is left empty; Draw makes the two end points from the other curves' x range. No
            // redraw here.
            c.Y.Add(y);
        }

        public void AddPolygon(double[] x, double[] y, Color lineColor, Color fillColor, float lineWidth, string label, object tag, int key = -1)
        {
            PointD[] points = new PointD[x.Length];
            for (int i = 0; i < x.Length; i++) points[i] = new PointD(x[i], y[i]);
            // The PolyObj gets the label as tag; the caller's tag and key are kept in PolygonData.
            // These base-unit points stay until the next Draw converts them, since no redraw
            // happens here.
            PolyObj poly = new PolyObj(points, lineColor, fillColor) { Tag = label, IsClosedFigure = true, ZOrder = ZOrder.E_BehindCurves };
            poly.Border.Width = lineWidth;
            Pane.GraphObjList.Add(poly);
            _polygons.Add(new PolygonData { X = x, Y = y, Tag = tag, Key = key, Item = poly });
        }

        public void AddText(double x, double y, string text, Color color)
        {
            // Text coordinates are used as given; Draw does not convert them to displayed units.
            TextObj t = new TextObj(text, x, y) { ZOrder = ZOrder.A_InFront };
            t.FontSpec.FontColor = color;
            t.FontSpec.Border.IsVisible = false;
            t.FontSpec.Fill.IsVisible = false;
            Pane.GraphObjList.Add(t);
        }

        /// <summary>Brings the polygon with this key in front of the others, highlighted when highlight.</summary>
        public void ShowPolygonInFront(int key, bool highlight)
        {
            foreach (PolygonData p in _polygons)
            {
                // C_BehindChartBorder is drawn above E_BehindCurves, so the chosen polygon shows
                // over the curves and the other polygons. A border made red is not reset here when
                // another key is chosen.
                p.Item.ZOrder = p.Key == key ? ZOrder.C_BehindChartBorder : ZOrder.E_BehindCurves;
                p.Item.Border.Color = p.Key == key && highlight ? Color.Red : p.Item.Border.Color;
                if (p.Key == key)
                {
                    // Moving it to the end of the list draws it last. It is also the first one
                    // MouseOnChart tests, since that search runs from the end.
                    Pane.GraphObjList.Remove(p.Item);
                    Pane.GraphObjList.Add(p.Item);
                }
            }
            Draw();
        }

        /// <summary>Smallest and largest displayed x and y over all curves (0 when there are none).</summary>
        public void ExtremeValues(out double minX, out double maxX, out double minY, out double maxY)
        {
            // With no points the minimum stays above the maximum, which the last line turns into
            // zeros.
            minX = minY = double.MaxValue;
            maxX = maxY = double.MinValue;
            foreach (CurveData c in _curves)
                for (int i = 0; i < c.X.Count; i++)
                {
                    // Displayed values: unit conversion, IsCb division and absolute value
                    // included.
                    double x = ShownX(c.X[i]), y = ShownY(c, c.Y[i]);
                    minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                    minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                }
            if (minX > maxX) minX = maxX = minY = maxY = 0;
        }

        /// <summary>Removes curves, polygons and texts.</summary>
        public void Clear()
        {
            // Axis limits are kept; SetClearAll also resets them.
            _curves.Clear();
            _polygons.Clear();
            Pane.CurveList.Clear();
            Pane.GraphObjList.Clear();
            Draw();
        }

        /// <summary>Clears everything and gives the axes back to automatic scaling.</summary>
        public void SetClearAll(bool draw)
        {
            _curves.Clear();
            _polygons.Clear();
            Pane.CurveList.Clear();
            Pane.GraphObjList.Clear();
            SetAxisLimits(false, false, 0, 0, 0, 0);
            if (draw) Draw();
        }

        public void Redraw(object sender, EventArgs e)
        {
            Draw();
        }

        /// <summary>Copies the stored values to the curves (in displayed units) and repaints.</summary>
        public void Draw()
        {
            // Curves removed by callers through CurveList are dropped here too.
            _curves.RemoveAll(c => !Pane.CurveList.Contains(c.Item));
            // Level lines span only the x range of the other curves. If there is none, a level
            // line gets no points.
            double minX = double.MaxValue, maxX = double.MinValue;
            foreach (CurveData c in _curves)
                if (!c.IsLevel)
                    foreach (double x in c.X) { minX = Math.Min(minX, ShownX(x)); maxX = Math.Max(maxX, ShownX(x)); }
            foreach (CurveData c in _curves)
            {
                PointPairList list = new PointPairList();
                if (c.IsLevel)
                {
                    if (minX <= maxX && c.Y.Count > 0)
                    {
                        list.Add(minX, ShownY(c, c.Y[0]));
                        list.Add(maxX, ShownY(c, c.Y[0]));
                    }
                }
                else
                    for (int i = 0; i < c.X.Count && i < c.Y.Count; i++) list.Add(ShownX(c.X[i]), ShownY(c, c.Y[i]));
                c.Item.Points = list;
                // Alpha 60 of 255 gives the light shade of the curve colour.
                c.Item.Line.Fill = _showFill ? new Fill(Color.FromArgb(60, c.Item.Color)) : new Fill();
                c.Item.Line.Fill.IsVisible = _showFill;
            }
            foreach (PolygonData p in _polygons)
            {
                PointD[] points = new PointD[p.X.Length];
                // Polygons use ShownYRaw: they are never divided by Fo, even when IsCb.
                for (int i = 0; i < p.X.Length; i++) points[i] = new PointD(ShownX(p.X[i]), ShownYRaw(p.Y[i]));
                p.Item.Points = points;
            }
            // With manual limits AxisChange is skipped so the fixed range stays.
            if (!_manualLimits) _zed.AxisChange();
            _zed.Invalidate();
        }

        /// <summary>Saves the chart as a PNG picture, with or without its legend.</summary>
        public void CaptureImage(string path, bool withLegend = false, LegendPos legendPosition = LegendPos.TopCenter)
        {
            // The legend state is saved so the picture can use its own legend settings and the
            // screen gets the old ones back.
            bool legend = Pane.Legend.IsVisible;
            LegendPos position = Pane.Legend.Position;
            Pane.Legend.IsVisible = withLegend;
            Pane.Legend.Position = legendPosition;
            Draw();
            using (Bitmap image = Pane.GetImage())
                image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            Pane.Legend.IsVisible = legend;
            Pane.Legend.Position = position;
            Draw();
        }

        private double ShownX(double x)
        {
            // Values pass through float, so precision beyond about seven significant digits is
            // lost.
            double v = UnitsManagement.UnitSetDefault.ConvertFromBase((float)x, _figureX);
            return _absoluteX ? Math.Abs(v) : v;
        }

        private double ShownYRaw(double y)
        {
            double v = UnitsManagement.UnitSetDefault.ConvertFromBase((float)y, _figureY);
            return _absoluteY ? Math.Abs(v) : v;
        }

        private double ShownY(CurveData c, double y)
        {
            // The division by Fo comes before the unit conversion.
            return ShownYRaw(_isCb ? y / c.Fo : y);
        }

        private void MouseOnChart(System.Drawing.Point location, bool click)
        {
            if (SuspendEvents) return;
            double x, y;
            // Pixel position to chart coordinates, in displayed units.
            Pane.ReverseTransform(location, out x, out y);
            IsClicked = click;
            CurveItem nearest;
            int index;
            // Defaults for a miss: mouse position, index -1, Tag EventArgs.Empty.
            MouseClickOnPointEventArgs args = new MouseClickOnPointEventArgs { MousePosition = new Vector2((float)x, (float)y), PointIndex = -1, Tag = EventArgs.Empty };
            if (Pane.FindNearestPoint(location, out nearest, out index) && nearest != null)
            {
                PointPair p = nearest[index];
                // On a hit the position snaps to the point found.
                args.MousePosition = new Vector2((float)p.X, (float)p.Y);
                args.PointIndex = index;
                args.Tag = nearest.Tag;
            }
            // Raised on mouse moves too; IsClicked tells a click from a hover.
            MouseClickOnPoint?.Invoke(this, args);
            if (click)
            {
                // Searched from the last added, so the polygon drawn on top wins. Only the first
                // hit is reported. Item.Points are in displayed units after Draw, matching x and
                // y.
                for (int i = _polygons.Count - 1; i >= 0; i--)
                    if (Inside(_polygons[i].Item.Points, x, y))
                    {
                        MouseClickOnPolygon?.Invoke(this, new MouseClickOnPolygonEventArgs { MousePosition = new Vector2((float)x, (float)y), ObjectSelected = _polygons[i].Tag, KeyObjectSelected = _polygons[i].Key });
                        break;
                    }
            }
            // Cleared after the handlers, so IsClicked is true only while a click is being
            // reported.
            IsClicked = false;
        }

        /// <summary>
        /// Even-odd ray test. An empty array gives false. The first condition guarantees the two Y
        /// differ before the division, so it never divides by zero.
        /// </summary>
        private static bool Inside(PointD[] poly, double x, double y)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].Y > y) != (poly[j].Y > y) && x < (poly[j].X - poly[i].X) * (y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                    inside = !inside;
            return inside;
        }
    }
}
