using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ModelLibrary;
using ModelManagement;
using XNALibrary;
using XNALibrary.Geometry;
using Objects;
using Objects.Object;
using Objects.Template;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;

namespace IDEcontrols
{
    /// <summary>
    /// 3-D view of one open model: it owns the drawing surface and its device (the XNA stand-in),
    /// the camera (view direction, target, number of views), the working level, the selection and
    /// the hidden elements, and has ModelManagement.ModelDrawer draw the model with them. It tells
    /// the main window what happens through its events.
    /// </summary>
    public class userControlModel : UserControl
    {
        public class handleEventArgs : EventArgs { public int Key; }
        public class LogStatusEventArgs : EventArgs { public string Log; }
        public class ModeOfUseEventArgs : EventArgs { public ModeOfUseEnum ModeOfUse; public ResponseTypeEnum ResponseType; }
        public class MousePositionEventArgs : EventArgs { public Vector3 Position; }
        public class NotifyDeviceIsInitializedEventArgs : EventArgs { public GraphicsDevice Device; public bool IsModelOpened; }
        public class ShowLegendEventArgs : EventArgs { public bool showLegend; public ViewColorElementEnum ViewColorElement; }

        public delegate void handleEventHandler(object sender, handleEventArgs e);
        public delegate void LogStatusEventHandler(object sender, LogStatusEventArgs e);
        public delegate void ModeOfUseEventHandler(object sender, ModeOfUseEventArgs e);
        public delegate void MousePositionEventHandler(object sender, MousePositionEventArgs e);
        public delegate void NotifyDeviceIsInitializedHandler(object sender, NotifyDeviceIsInitializedEventArgs e);
        public delegate void ShowLegendEventHandler(object sender, ShowLegendEventArgs e);
        public delegate void ResponseEventHandler(object sender, ResponseTypeEnum e);
        public delegate void UpdateComputationalModelEventHandler();

        public event EventHandler updateProperty;
        public event handleEventHandler updateWindowHandle;
        public event MousePositionEventHandler updateMousePosition;
        public event ModeOfUseEventHandler updateModeOfUseEvent;
        public event NotifyDeviceIsInitializedHandler NotifyDeviceIsInitializedEventHandler;
        public event EventHandler AnalysisExecuted;
        public event ResponseEventHandler ResponseEvent;
        public event UpdateComputationalModelEventHandler UpdateComputationalModelEvent;
        public event ShowLegendEventHandler ShowLegendEvent;
        public event LogStatusEventHandler LogStatusEvent;

        /// <summary>The tools of the view itself, beside the model's modes of use.</summary>
        private enum ViewTool { None, Copying, Stretching, LinearMeasurement, AreaMeasurement }

        public int Key;
        public Model model;
        public bool StopRendering;
        public bool SuspendEvents;
        public string SessionDirPathRelative;
        public string SessionDirPathAbsolute;
        public string UserFileName;
        public string UserFilePath;
        public string UserFilePathAndName;
        public int LastResponseAnalysisKey = -1;
        public int LastResponseCombinationKey = -1;
        public int LastResponseStep;

        private ViewTypeEnum _viewTypeCurrent = ViewTypeEnum.Geometric;
        private readonly bool _isModelOpened;
        private readonly System.Windows.Forms.Panel _surface = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Fill };
        private readonly WindowsFormsHost _host = new WindowsFormsHost();
        private readonly HashSet<Element> _hidden = new HashSet<Element>();
        private readonly List<Vector3> _picked = new List<Vector3>();
        private GraphicsDevice _device;
        private ViewDirectionEnum _viewDirection = ViewDirectionEnum.XY;
        private bool _view3D = true;
        private Vector3 _target;
        private int _numberOfViews = 1;
        private float _level;
        private ViewTool _tool;
        private ModeOfUseEnum _modeOfUse = ModeOfUseEnum.Select;
        private ViewColorElementEnum _viewColorElement = ViewColorElementEnum.None;
        private List<float> _gridX = new List<float>();
        private List<float> _gridY = new List<float>();
        private Dictionary<ComputationalElement, float> _responseValues = new Dictionary<ComputationalElement, float>();
        private bool _multipleSelection;

        public userControlModel(WizardEnum wizard, bool isModelOpened)
        {
            _isModelOpened = isModelOpened;
            model = new Model(wizard, true);
            _host.Child = _surface;
            Content = _host;
            Loaded += UserControlModel_Loaded;
            _surface.MouseMove += (s, e) => MouseOnSurface(e.X, e.Y, false);
            _surface.MouseDown += (s, e) => MouseOnSurface(e.X, e.Y, true);
            _surface.GotFocus += (s, e) => updateWindowHandle?.Invoke(this, new handleEventArgs { Key = Key });
            // A double click on the view asks for the detail window of the response shown.
            _surface.DoubleClick += (s, e) =>
            {
                if (!SuspendEvents && IsResponseShown)
                    ResponseEvent?.Invoke(this, ModelDrawer.ResponseType);
            };
            // Collections.Draw asks the views of those collections to draw again.
            Collections.DrawEvent += (s, e) => { if (model != null && s == model.Collections) Redraw(); };
        }

        private void UserControlModel_Loaded(object sender, RoutedEventArgs e)
        {
            if (_device != null) return;
            _device = new GraphicsDevice();
            NotifyDeviceIsInitializedEventHandler?.Invoke(this, new NotifyDeviceIsInitializedEventArgs { Device = _device, IsModelOpened = _isModelOpened });
            Redraw();
        }

        /// <summary>
        /// Geometric or computational view. Switching to the computational view of a modified
        /// model raises UpdateComputationalModelEvent, so the window rebuilds it first.
        /// </summary>
        public ViewTypeEnum ViewTypeCurrent
        {
            get { return _viewTypeCurrent; }
            set
            {
                bool toComputational = (value == ViewTypeEnum.Computational || value == ViewTypeEnum.ViewComputationalModel)
                    && _viewTypeCurrent != ViewTypeEnum.Computational && _viewTypeCurrent != ViewTypeEnum.ViewComputationalModel;
                _viewTypeCurrent = value;
                if (toComputational && model != null && model.IsModified && !SuspendEvents) UpdateComputationalModelEvent?.Invoke();
                Redraw();
            }
        }

        /// <summary>
        /// What a pick in the view does: Select selects the node and the element under it, a
        /// drawing mode draws its element (ModelDesigner.Design).
        /// </summary>
        public ModeOfUseEnum ModeOfUse
        {
            get { return _modeOfUse; }
            set
            {
                _modeOfUse = value;
                _tool = ViewTool.None;
                _picked.Clear();
                ModelDesigner.Nodes.Clear();
            }
        }

        public GraphicsDevice GetDevice()
        {
            return _device;
        }

        /// <summary>Sets the view up for the model just created or read: camera fitted to it (AutoZoom), grid and working level.</summary>
        public void InitModelEvents()
        {
            AutoZoom(_viewDirection);
            UpdateGridCoordinate();
            SetCurrentLevel();
        }

        /// <summary>
        /// Brings the drawing state up to date for this view: view type and camera of the drawer
        /// and, when a response is shown, the value of each element on the colour map. The XNA
        /// stand-in device renders nothing, so this is where a frame ends.
        /// </summary>
        public void Redraw()
        {
            if (StopRendering || _device == null || model == null) return;
            ModelDrawer.ViewType = ViewTypeCurrent;
            ModelDrawer.Camera.SetView(_viewDirection, _target);
            _responseValues = IsResponseShown ? ModelDrawer.GetResponseValues(model.Collections) : new Dictionary<ComputationalElement, float>();
        }

        private static bool IsResponseShown
        {
            get { return ModelDrawer.ResponseType != ResponseTypeEnum.NONE && ModelDrawer.ResponseType != ResponseTypeEnum.Undeformed; }
        }

        public void Dispose()
        {
            StopRendering = true;
            _hidden.Clear();
            _host.Child = null;
            _surface.Dispose();
            _host.Dispose();
            _device = null;
        }

        #region Views
        public void View3D() { SetView(ViewDirectionEnum.XY, true); }
        public void View3D_XY() { SetView(ViewDirectionEnum.XY, true); }
        public void View3D_XZ() { SetView(ViewDirectionEnum.ViewXZ, true); }
        public void View3D_YZ() { SetView(ViewDirectionEnum.ViewYZ, true); SetCenterModelAsViewTarget(this, null); }
        public void ViewXY() { SetView(ViewDirectionEnum.XY, false); }
        public void ViewXZ() { SetView(ViewDirectionEnum.ViewXZ, false); }
        public void ViewYZ() { SetView(ViewDirectionEnum.ViewYZ, false); }

        /// <summary>Looks along direction at the whole model.</summary>
        public void AutoZoom(ViewDirectionEnum direction)
        {
            if (model != null) ModelDrawer.ZoomAll(model.Collections, direction);
            _target = ModelDrawer.Camera.Target;
            SetView(direction, _view3D);
        }

        /// <summary>Shows the model in 1 to 4 views side by side.</summary>
        public void SetNumberOfView(int number)
        {
            _numberOfViews = Math.Max(1, Math.Min(4, number));
            Redraw();
        }

        /// <summary>Aims the camera at the centre of the model's nodes.</summary>
        public void SetCenterModelAsViewTarget(object sender, RoutedEventArgs e)
        {
            Vector3 min, max;
            if (model != null && ModelDrawer.GetBoundingBox(model.Collections, out min, out max)) _target = (min + max) / 2;
            Redraw();
        }

        private void SetView(ViewDirectionEnum direction, bool view3D)
        {
            _viewDirection = direction;
            _view3D = view3D;
            Redraw();
        }
        #endregion

        #region Levels and grid
        private List<float> Levels()
        {
            return Coordinates(DirectionEnum.Z, n => n.Point.Z);
        }

        /// <summary>The levels of the model's grid along direction; where it has none, the coordinates of the nodes.</summary>
        private List<float> Coordinates(DirectionEnum direction, Func<Node, float> coordinate)
        {
            if (model == null) return new List<float>();
            List<float> grid = ModelGridOperations.GetLevels(model.Collections, direction);
            return grid.Count > 0 ? grid : model.Collections.Nodes.Collection.Values.Select(coordinate).Distinct().OrderBy(v => v).ToList();
        }

        /// <summary>The working level becomes the height of the first selected node, or the lowest level.</summary>
        public void SetCurrentLevel()
        {
            Node selected = model == null ? null : model.Collections.Nodes.Collection.Values.FirstOrDefault(n => n.Selected);
            List<float> levels = Levels();
            if (selected != null) _level = selected.Point.Z;
            else if (levels.Count > 0 && !levels.Contains(_level)) _level = levels[0];
            Redraw();
        }

        public void SetUpperLevel()
        {
            List<float> upper = Levels().Where(z => z > _level).ToList();
            if (upper.Count > 0) _level = upper[0];
            Redraw();
        }

        public void SetLowerLevel()
        {
            List<float> lower = Levels().Where(z => z < _level).ToList();
            if (lower.Count > 0) _level = lower[lower.Count - 1];
            Redraw();
        }

        /// <summary>The working level as shown in the status bar, e.g. "Z = 3.00 m".</summary>
        public string GetLevelTextCoordinate()
        {
            return "Z = " + UnitsManagement.ConvertFromBaseToString(_level, DimensionalFigureEnum.Length, true, 2);
        }

        /// <summary>Grid lines of the model's grid along x and y, or through the coordinates of the nodes.</summary>
        public void UpdateGridCoordinate()
        {
            if (model == null) return;
            _gridX = Coordinates(DirectionEnum.X, n => n.Point.X);
            _gridY = Coordinates(DirectionEnum.Y, n => n.Point.Y);
            Redraw();
        }

        /// <summary>Draws again after the textures of the model's materials changed.</summary>
        public void UpdateTexture()
        {
            Redraw();
        }
        #endregion

        #region Colours and responses
        /// <summary>Colours the elements by colorElement and asks the window to show (or hide) its legend.</summary>
        public void ColorAs(ViewColorElementEnum colorElement, bool showLegend)
        {
            _viewColorElement = colorElement;
            ShowLegendEvent?.Invoke(this, new ShowLegendEventArgs { showLegend = showLegend, ViewColorElement = colorElement });
            Redraw();
        }

        public void DrawUndeformed(ViewTypeEnum viewType, ViewColorElementEnum colorElement)
        {
            ViewTypeCurrent = viewType;
            ModelDrawer.SetResponseType(ResponseTypeEnum.Undeformed, false);
            ColorAs(colorElement, false);
        }

        /// <summary>Colours the elements by the response of the last analysis, combination and step shown.</summary>
        public void DrawResponseMap(ResponseTypeEnum responseType, ViewColorElementEnum colorElement)
        {
            ModelDrawer.SetResponseType(responseType, true);
            UpdateColorMap(true, true);
            ColorAs(colorElement, true);
            updateModeOfUseEvent?.Invoke(this, new ModeOfUseEventArgs { ModeOfUse = _modeOfUse, ResponseType = responseType });
        }

        public void DrawResponseDisplacements()
        {
            ModelDrawer.SetResponseType(ResponseTypeEnum.Displacements, false);
            Redraw();
        }

        /// <summary>The deformed shape while the solver runs: drawn at each step it reports.</summary>
        public void DrawResponseDisplacementsInAnalysisRunning()
        {
            ModelDrawer.DrawActive = true;
            ModelDrawer.SetResponseType(ResponseTypeEnum.Displacements, false);
            Redraw();
        }

        /// <summary>
        /// Recomputes the element values on the colour map; with updLimits the map limits are
        /// taken anew from them.
        /// </summary>
        public void UpdateColorMap(bool updColorMap, bool updLimits)
        {
            if (model == null) return;
            if (updLimits) Patch.ClearMapValues();
            if (updColorMap || updLimits) _responseValues = ModelDrawer.GetResponseValues(model.Collections);
        }

        /// <summary>Handler of the solver window's Closed: the analyses have run.</summary>
        public void WindowSolver_Closed(object sender, EventArgs e)
        {
            AnalysisExecuted?.Invoke(sender, e);
        }
        #endregion

        #region Selection, visibility and tools
        public void Deselect()
        {
            if (model != null) ModelSelector.Deselect(model.Collections);
            ModeOfUse = ModeOfUseEnum.Select;
            updateModeOfUseEvent?.Invoke(this, new ModeOfUseEventArgs { ModeOfUse = _modeOfUse, ResponseType = ModelDrawer.ResponseType });
            updateProperty?.Invoke(this, EventArgs.Empty);
            Redraw();
        }

        public void SetSelectedAsVisibleItem_Click(object sender, RoutedEventArgs e)
        {
            _hidden.Clear();
            foreach (Element el in AllElements()) if (!el.Selected) _hidden.Add(el);
            Redraw();
        }

        public void SetSelectedAsInVisibleItem_Click(object sender, RoutedEventArgs e)
        {
            foreach (Element el in AllElements()) if (el.Selected) _hidden.Add(el);
            if (model != null) ModelSelector.Deselect(model.Collections);
            Redraw();
        }

        public void SetInvertVisibilityItem_Click(object sender, RoutedEventArgs e)
        {
            List<Element> all = AllElements().ToList();
            List<Element> shown = all.Where(el => !_hidden.Contains(el)).ToList();
            _hidden.Clear();
            foreach (Element el in shown) _hidden.Add(el);
            Redraw();
        }

        public void SetAllAsVisibleItem_Click(object sender, RoutedEventArgs e)
        {
            _hidden.Clear();
            Redraw();
        }

        /// <summary>Shows only the elements of the group.</summary>
        public void SetElementsInGroupAsVisibleItem_Click(GroupObjects group)
        {
            _hidden.Clear();
            foreach (Element el in AllElements()) if (el.KeyGroupObjects != group.Key) _hidden.Add(el);
            Redraw();
        }

        public void Copying() { StartTool(ViewTool.Copying, "Copy: pick the base point and the destination point"); }
        public void Stretching() { StartTool(ViewTool.Stretching, "Stretch: pick the base point and the destination point"); }
        public void LinearMeasurement() { StartTool(ViewTool.LinearMeasurement, "Measure: pick two points"); }
        public void AreaMeasurement() { StartTool(ViewTool.AreaMeasurement, "Area: pick the corners, Enter to close"); }

        /// <summary>A point typed in the coordinate input: taken as if picked in the view.</summary>
        public void CoordPointControl(Vector3 point)
        {
            Pick(point);
        }

        public void KeyDownEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.LeftCtrl || e.Key == System.Windows.Input.Key.RightCtrl) _multipleSelection = true;
            else if (e.Key == System.Windows.Input.Key.Escape) Deselect();
            else if (e.Key == System.Windows.Input.Key.Enter && _tool == ViewTool.AreaMeasurement) EndAreaMeasurement();
        }

        public void KeyUpEvent(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.LeftCtrl || e.Key == System.Windows.Input.Key.RightCtrl) _multipleSelection = false;
        }

        private void StartTool(ViewTool tool, string log)
        {
            _tool = tool;
            _picked.Clear();
            LogStatusEvent?.Invoke(this, new LogStatusEventArgs { Log = log });
        }

        private void Pick(Vector3 point)
        {
            if (model == null) return;
            ModelSnapOperations.Snap(model.Collections, ref point, Math.Max(_surface.Height, 1));
            updateMousePosition?.Invoke(this, new MousePositionEventArgs { Position = point });
            if (_tool == ViewTool.None)
            {
                if (_modeOfUse == ModeOfUseEnum.Select) SelectAt(point);
                else
                {
                    Collections before = ModelOperations.CopyElements(model.Collections, new Collections());
                    if (Design(point) != null) ModelOperations.RecordEdit(model, _modeOfUse.ToString(), before);
                }
                return;
            }
            _picked.Add(point);
            if (_picked.Count < 2 || _tool == ViewTool.AreaMeasurement) return;
            Vector3 delta = _picked[1] - _picked[0];
            switch (_tool)
            {
                case ViewTool.LinearMeasurement:
                    Log("Distance = " + UnitsManagement.ConvertFromBaseToString(delta.Length(), DimensionalFigureEnum.Length, true, 3));
                    break;
                case ViewTool.Copying:
                    ModelOperations.Edit(model, "Copy", () =>
                    {
                        foreach (Node n in model.Collections.Nodes.Collection.Values.Where(n => n.Selected).ToList())
                            ModelDesigner.GetOrAddNode(model.Collections, n.Point + delta);
                    });
                    break;
                case ViewTool.Stretching:
                    ModelOperations.Edit(model, "Stretch", () =>
                    {
                        foreach (Node n in model.Collections.Nodes.Collection.Values.Where(n => n.Selected)) n.Point += delta;
                    });
                    break;
            }
            _tool = ViewTool.None;
            _picked.Clear();
            updateProperty?.Invoke(this, EventArgs.Empty);
            Redraw();
        }

        private void EndAreaMeasurement()
        {
            // Area of the polygon of the picked points, projected on the working plane (x, y).
            double area = 0;
            for (int i = 0, j = _picked.Count - 1; i < _picked.Count; j = i++)
                area += (_picked[j].X + _picked[i].X) * (_picked[j].Y - _picked[i].Y);
            Log("Area = " + UnitsManagement.ConvertFromBaseToString(Math.Abs(area) / 2, DimensionalFigureEnum.Area, true, 3));
            _tool = ViewTool.None;
            _picked.Clear();
        }

        private void SelectAt(Vector3 point)
        {
            if (!_multipleSelection) ModelSelector.Deselect(model.Collections);
            ModelDesigner.SelectAt(model.Collections, point, Math.Max(_surface.Height, 1));
            updateProperty?.Invoke(this, EventArgs.Empty);
            Redraw();
        }

        /// <summary>
        /// A pick in a drawing mode: ModelDesigner.Design makes the mode's element once it has its
        /// points; returns it (an undo step), null while points are missing.
        /// </summary>
        private Element Design(Vector3 point)
        {
            Element made = ModelDesigner.Design(model.Collections, _modeOfUse, point);
            model.IsModified = true;
            updateModeOfUseEvent?.Invoke(this, new ModeOfUseEventArgs { ModeOfUse = _modeOfUse, ResponseType = ModelDrawer.ResponseType });
            Redraw();
            return made;
        }

        private void MouseOnSurface(int x, int y, bool click)
        {
            if (SuspendEvents || model == null) return;
            Vector3 point = ScreenToWorld(x, y);
            if (click) Pick(point);
            else updateMousePosition?.Invoke(this, new MousePositionEventArgs { Position = point });
        }

        /// <summary>
        /// The point of the working level under pixel (x, y) of the view: the camera's view plane
        /// spans the field of view at its distance; the coordinate along the view direction is the
        /// working level in plan view.
        /// </summary>
        private Vector3 ScreenToWorld(int x, int y)
        {
            Camera camera = ModelDrawer.Camera;
            float height = Math.Max(_surface.Height, 1);
            float perPixel = camera.PerPixel(height);
            Vector3 right = Vector3.Cross(camera.Direction, camera.Up);
            Vector3 p = camera.Target + right * ((x - _surface.Width / 2f) * perPixel) + camera.Up * ((height / 2f - y) * perPixel);
            if (camera.ViewDirection == ViewDirectionEnum.XY) p.Z = _level;
            return p;
        }

        private void Log(string text)
        {
            LogStatusEvent?.Invoke(this, new LogStatusEventArgs { Log = text });
        }

        private IEnumerable<Element> AllElements()
        {
            return model == null ? Enumerable.Empty<Element>() : ModelSelector.AllElements(model.Collections);
        }
        #endregion
    }
}
