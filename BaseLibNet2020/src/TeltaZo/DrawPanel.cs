/*
 * Provides an interactive drawing surface. Clients handle the Draw event and call
 * DrawArgs.AddShape for each shape, and each paint renders those shapes either into a cached
 * bitmap (useSolid false) or through a GLPlot (useSolid true). While a shape draws, its ShapeEntry
 * is attached to the plot as a collector, so every filled polygon is stored as a projected face;
 * those faces drive hover, click and rectangle selection. Mouse input on the inner drawArea edits
 * shared view state: middle drag pans, the wheel zooms about the cursor, right drag rotates and
 * left drag selects. In bitmap mode a view change shows only after ClearCache or Refresh drops the
 * cached image.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace TeltaZo
{
	public class DrawPanel : XtraUserControl
     {
          /// <summary>
          /// Kept separately from drawArea.BackColor so it can be set before drawArea exists; it is
          /// also passed to each plot as the clear colour.
          /// </summary>
          private Color backColor;
          /// <summary>
          /// Last bitmap-mode render, reused by every paint until ClearCache disposes it; null
          /// means the next paint redraws all shapes.
          /// </summary>
          private Bitmap cachedBitmap;
          /// <summary>
          /// Accumulated pan and zoom in y-up pixel coordinates. Mouse-up after a middle drag and
          /// the wheel handler multiply into it; Reset restores identity.
          /// </summary>
          private Transform2d viewTransf;
          private MouseButtons pressedButton;
          private bool isClick;
          /// <summary>
          /// Where the current drag began; it has a value only between a handled mouse-down and
          /// mouse-up, and several handlers treat that as "a button is held".
          /// </summary>
          private Point? mouseDownPoint;
          /// <summary>
          /// Drag distance from mouseDownPoint in screen pixels (y down). Consumers negate Y when
          /// they apply it to the y-up plot space.
          /// </summary>
          private Point panOffset;
          /// <summary>
          /// Hit-test data keyed by shape name, so two shapes with the same name share one entry.
          /// Entries whose shape was not re-added during a paint are removed afterwards.
          /// </summary>
          private Dictionary<string, ShapeEntry> dictPolyg;
          /// <summary>
          /// Holds either the hovered shape or the shapes inside the drag rectangle.
          /// ShapeEntry.IsSelected reads it to choose the selected draw state, and mouse-up sets it
          /// to null.
          /// </summary>
          private List<ShapeEntry> SelectedListShape;
          private Point3d drawMin;
          private Point3d drawMax;
          /// <summary>
          /// Pivot for rotateTransf; while it is null, rotateTransf is identity and the solid path
          /// measures the scene to compute it.
          /// </summary>
          private Point3d rotationCenter;
          /// <summary>
          /// Rotation angles captured at right-button-down. They are non-null only during a rotate
          /// drag, and mouse-move uses that to tell rotating from panning.
          /// </summary>
          private Angle startElevation;
          private Angle startAzimuth;
          private Angle elevation;
          private Angle azimuth;
          private bool m_fastMove;
          private SmoothingMode m_smoothingMode;
          public Point3d pivot;
          private bool m_useSolid;
          private bool m_lockView;
          private bool m_userInteracting;
          /// <summary>
          /// Depth range handed to the GLPlot constructor.
          /// </summary>
          public double zMin;
          public double zMax;
          private Point3d m_viewPoint;
          private bool m_canSelect;
          private bool m_canRotate;
          private Size zoomRectSize;
          /// <summary>
          /// Fitted world rectangle for the solid path; read only through zoomArea, which also
          /// checks it against zoomRectSize.
          /// </summary>
          private DRect zoomRect;
          private System.ComponentModel.IContainer components = null;
          private PanelControl drawArea;

          /// <summary>
          /// Sets defaults before InitializeComponent; the wheel handler is attached here because
          /// the designer code does not wire MouseWheel.
          /// </summary>
          public DrawPanel()
          {
               backColor = Color.White;
               viewTransf = new Transform2d();
               dictPolyg = new Dictionary<string, ShapeEntry>();
               SelectedListShape = new List<ShapeEntry>();
               elevation = new Angle(0, Angle.Deg);
               azimuth = new Angle(0, Angle.Deg);
               m_smoothingMode = SmoothingMode.AntiAlias;
               zMin = -1000;
               zMax = 1000;
               m_viewPoint = new Point3d(0, 0, 1);
               InitializeComponent();
               // DoubleBuffered set here only holds until the first solid-mode render, which turns
               // it off.
               DoubleBuffered = true;
               ResizeRedraw = true;
               drawArea.BorderStyle = BorderStyles.NoBorder;
               drawArea.BackColor = backColor;
               drawArea.MouseWheel += new MouseEventHandler(OnDrawAreaMouseWheel);
          }

          public bool fastMove
          {
               get { return m_fastMove; }
               set { m_fastMove = value; }
          }

          public SmoothingMode smoothingMode
          {
               get { return m_smoothingMode; }
               set { m_smoothingMode = value; }
          }

          /// <summary>
          /// Hides the base member so the border applies to the child panel that fills the control.
          /// </summary>
          public new BorderStyles BorderStyle
          {
               get { return drawArea.BorderStyle; }
               set { drawArea.BorderStyle = value; }
          }

          public bool useSolid
          {
               get { return m_useSolid; }
               set { m_useSolid = value; }
          }

          public bool lockView
          {
               get { return m_lockView; }
               set { m_lockView = value; }
          }

          public Transform2d transf
          {
               get { return viewTransf; }
          }

          public bool userInteracting
          {
               get { return m_userInteracting; }
               private set { m_userInteracting = value; }
          }

          /// <summary>
          /// Reads useSolid, and assignments are ignored, so automatic centring is on exactly when
          /// solid rendering is on.
          /// </summary>
          public bool autoCentrate
          {
               get { return useSolid; }
               set { }
          }

          /// <summary>
          /// When automatic centring is on, the vector is not stored; it is converted into azimuth
          /// and elevation, which rotateTransf applies around rotationCenter.
          /// </summary>
          public Point3d viewPoint
          {
               get { return m_viewPoint; }
               set
               {
                    // A null or null-valued point is ignored and leaves the view as it was.
                    if (value == null || value.IsNull())
                         return;

                    // Clearing zoomRect makes zoomArea null, so the next solid render refits the
                    // scene to the window.
                    zoomRect = null;
                    Angle azimuthAngle = null, elevationAngle = null;
                    value.GetAngles(ref azimuthAngle, ref elevationAngle);
                    if (!autoCentrate)
                    {
                         m_viewPoint = value;
                    }
                    else
                    {
                         // Cancels any rotate drag in progress so mouse-move no longer overrides
                         // the new angles.
                         startElevation = null;
                         startAzimuth = null;
                         elevation = elevationAngle;
                         azimuth = azimuthAngle;
                    }
                    Invalidate();
               }
          }

          public bool canSelect
          {
               get { return m_canSelect; }
               set { m_canSelect = value; }
          }

          public bool canRotate
          {
               get { return m_canRotate; }
               set { m_canRotate = value; }
          }

          /// <summary>
          /// The child drawArea fills the control and receives all mouse input, so these events
          /// forward subscriptions to it instead of to the outer control.
          /// </summary>
          public new event MouseEventHandler MouseClick
          {
               add { drawArea.MouseClick += value; }
               remove { drawArea.MouseClick -= value; }
          }

          public new event MouseEventHandler MouseDown
          {
               add { drawArea.MouseDown += value; }
               remove { drawArea.MouseDown -= value; }
          }

          public new event MouseEventHandler MouseUp
          {
               add { drawArea.MouseUp += value; }
               remove { drawArea.MouseUp -= value; }
          }

          public new event MouseEventHandler MouseMove
          {
               add { drawArea.MouseMove += value; }
               remove { drawArea.MouseMove -= value; }
          }

          public Color backgroundColor
          {
               get { return backColor; }
               set
               {
                    backColor = value;
                    if (drawArea != null)
                         drawArea.BackColor = backColor;
               }
          }

          protected override void OnLoad(EventArgs e)
          {
               base.OnLoad(e);
               // A cross cursor signals that mouse navigation is enabled; a locked view gets the
               // default arrow.
               drawArea.Cursor = !lockView ? Cursors.Cross : Cursors.Default;
          }

          /// <summary>
          /// Points are multiplied as row vectors (p * transform), so they are moved to the origin,
          /// turned about Z by the azimuth, then about X by the elevation, and moved back. Each
          /// angle is the drag angle plus the angle of viewPoint.
          /// </summary>
          public Transform3d rotateTransf
          {
               get
               {
                    if (rotationCenter == null || rotationCenter.IsNull())
                         return Transform3d.Identity;

                    Angle azimuthAngle = null, elevationAngle = null;
                    viewPoint.GetAngles(ref azimuthAngle, ref elevationAngle);
                    // For example, with rotationCenter (10,0,0) and a total azimuth of 90°, the
                    // point (11,0,0) becomes (1,0,0), then (0,1,0), then (10,1,0).
                    return Transform3d.Translate(-rotationCenter) *
                         Transform3d.RotateZ(azimuth + azimuthAngle) *
                         Transform3d.RotateX(elevation + elevationAngle) *
                         Transform3d.Translate(rotationCenter);
               }
          }

          /// <summary>
          /// Fits zoomArea into the drawArea rectangle, with a margin argument of
          /// min(width,height)/20 in integer division (15 for a 400x300 area), then applies
          /// viewTransf. With no valid zoomArea only viewTransf remains.
          /// </summary>
          public Transform3d lastTransf
          {
               get
               {
                    return new Transform3d((zoomArea == null
                         ? new Transform2d()
                         : Transform2d.Fit(zoomArea, new DRect(0, 0, drawArea.Width, drawArea.Height), Math.Min(drawArea.Width, drawArea.Height) / 20, true, 0.5, 0.5)) * viewTransf);
               }
          }

          /// <summary>
          /// A stored rectangle counts only while drawArea keeps the size it had when stored, so a
          /// resize makes it read as null and forces a refit on the next solid render.
          /// </summary>
          private DRect zoomArea
          {
               get
               {
                    if (zoomRect != null && zoomRectSize.Width == drawArea.Width && zoomRectSize.Height == drawArea.Height)
                         return zoomRect;
                    return null;
               }
               set
               {
                    zoomRectSize = new Size(drawArea.Width, drawArea.Height);
                    zoomRect = value;
               }
          }

          /// <summary>
          /// Draws through drawAction onto g, in one of two modes, and records the drawn bounds in
          /// drawMin and drawMax. Bitmap mode redraws only when the cache is empty; solid mode
          /// draws on every call.
          /// </summary>
          private void Render(Graphics g, Action<DrawArgs> drawAction)
          {
               if (!useSolid)
               {
                    if (cachedBitmap == null)
                    {
                         cachedBitmap = new Bitmap(drawArea.Width, drawArea.Height, g);
                         using (BitmapPlot plot = new BitmapPlot(cachedBitmap, backgroundColor))
                         {
                              plot.smoothingMode = smoothingMode;
                              plot.font = Font;
                              // In slow-move mode a middle drag is rendered by shifting the plot
                              // transform, with Y negated for y-up space; this works because
                              // mouse-move clears the cache on every move when fastMove is off.
                              bool panning = !fastMove && pressedButton == MouseButtons.Middle;
                              plot.transf = new Transform3d(viewTransf) * plot.transf *
                                   new Transform3d(Transform2d.Translate(panning ? panOffset.X : 0, panning ? -panOffset.Y : 0));
                              DrawArgs args = new DrawArgs() { panel = this };
                              args.width = drawArea.Width;
                              args.height = drawArea.Height;
                              args.plot = plot;
                              drawAction(args);
                              drawMin = plot.min;
                              drawMax = plot.max;
                         }
                    }

                    // In fast-move mode the cache is not rebuilt during a middle drag; the old
                    // image is blitted shifted by panOffset in screen pixels.
                    bool fastPanning = fastMove && pressedButton == MouseButtons.Middle;
                    g.DrawImage(cachedBitmap, fastPanning ? panOffset.X : 0, fastPanning ? panOffset.Y : 0);
               }
               else
               {
                    // Switched off because the GLPlot draws to g directly; nothing shown turns it
                    // back on.
                    DoubleBuffered = false;
                    using (GLPlot plot = new GLPlot(this, g, drawArea.Width, drawArea.Height, zMin, zMax))
                    {
                         plot.smoothingMode = smoothingMode;
                         plot.backColor = backgroundColor;
                         plot.lighting = true;
                         bool panning = !fastMove && pressedButton == MouseButtons.Middle;
                         // autoCentrate equals useSolid, so here the base transform is identity
                         // and the fit below supplies the placement.
                         plot.transf = autoCentrate
                              ? Transform3d.Identity
                              : Transform3d.View(viewPoint) * new Transform3d(viewTransf) * plot.transf *
                                   new Transform3d(Transform2d.Translate(panning ? panOffset.X : 0, panning ? -panOffset.Y : 0));

                         DrawArgs args = new DrawArgs() { panel = this };
                         args.width = drawArea.Width;
                         args.height = drawArea.Height;
                         args.plot = plot;

                         if (autoCentrate)
                         {
                              // Measuring pass with a plot that only tracks bounds; it runs when
                              // the pivot or the fitted rectangle is missing, such as after a
                              // resize or a viewPoint change.
                              if (rotationCenter == null || zoomArea == null)
                              {
                                   PlotNoDraw measure = new PlotNoDraw();
                                   measure.transf = rotateTransf;
                                   args.plot = measure;
                                   drawAction(args);
                                   // Nothing was drawn, so there is nothing to centre; the method
                                   // returns without drawing and skips the cleanup at its end.
                                   if (measure.min.IsNull())
                                        return;

                                   if (rotationCenter == null)
                                   {
                                        // The pivot is the centre of the unrotated bounds; the
                                        // scene is then measured again with the rotation applied,
                                        // so the fitted rectangle matches the rotated view.
                                        rotationCenter = (measure.min + measure.max) * 0.5;
                                        measure.transf = rotateTransf;
                                        args.plot = measure;
                                        drawAction(args);
                                   }

                                   if (zoomArea == null)
                                        zoomArea = new DRect(measure.min.X, measure.min.Y, measure.max.X, measure.max.Y);
                              }

                              args.plot = plot;
                              // Scales and centres the measured rectangle into the window with the
                              // same margin rule as lastTransf.
                              plot.transf = new Transform3d(Transform2d.Fit(zoomArea, new DRect(0, 0, drawArea.Width, drawArea.Height), Math.Min(drawArea.Width, drawArea.Height) / 20, true, 0.5, 0.5)) * plot.transf;
                         }

                         drawAction(args);
                         drawMin = plot.min;
                         drawMax = plot.max;

                         if (AfterDraw != null)
                         {
                              // Flushed first so AfterDraw handlers draw over the finished scene
                              // on the same plot.
                              plot.Flush();
                              AfterDrawArgs afterArgs = new AfterDrawArgs() { panel = this };
                              afterArgs.plot = plot;
                              afterArgs.width = drawArea.Width;
                              afterArgs.height = drawArea.Height;
                              AfterDraw?.Invoke(this, afterArgs);
                         }
                    }
               }

               // Drops entries whose shape was not re-registered during this draw, so hit-testing
               // never sees shapes that are gone.
               foreach (KeyValuePair<string, ShapeEntry> pair in ReflectUti.Secure(dictPolyg.Where(p => p.Value.shape == null)))
                    dictPolyg.Remove(pair.Key);
          }

          /// <summary>
          /// Paints the scene and then a translucent selection rectangle. Nothing is painted while
          /// no Draw handler is attached.
          /// </summary>
          private void OnDrawAreaPaint(object sender, PaintEventArgs e)
          {
               if (Draw == null)
                    return;

               // Marks every entry stale; AddShape sets shape again for each shape drawn this
               // time, so the clean-up below removes only the ones not drawn.
               foreach (ShapeEntry entry in dictPolyg.Values)
                    entry.shape = null;

               Render(e.Graphics, OnDrawShapes);

               foreach (KeyValuePair<string, ShapeEntry> pair in ReflectUti.Secure(dictPolyg.Where(p => p.Value.shape == null)))
                    dictPolyg.Remove(pair.Key);

               if (mouseDownPoint.HasValue && pressedButton == MouseButtons.Left)
               {
                    // Drawn only during a left drag. Coordinates are flipped to y-up (height - y)
                    // to match the plot, and dragging right to left (start.X > end.X) selects
                    // window mode, shown in blue, otherwise green.
                    using (Bitmap selection = new Bitmap(drawArea.Width, drawArea.Height))
                    {
                         Point down = mouseDownPoint.Value;
                         Point2d start = new Point2d(down.X, drawArea.Height - down.Y);
                         Point2d end = start + new Point2d(panOffset.X, -panOffset.Y);
                         bool windowMode = start.X > end.X;

                         using (PlotBitmap plot = new PlotBitmap(selection, Color.Transparent))
                         {
                              plot.style.Set(windowMode ? Color.Blue : Color.Green, 1);
                              plot.Rectangle(start, end, true);
                         }

                         // Matrix33 scales alpha, so the rectangle is drawn at 30% opacity over
                         // the scene.
                         ColorMatrix matrix = new ColorMatrix();
                         matrix.Matrix33 = 0.3f;
                         ImageAttributes attributes = new ImageAttributes();
                         attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                         e.Graphics.DrawImage(selection, new Rectangle(0, 0, drawArea.Width, drawArea.Height), 0, 0, drawArea.Width, drawArea.Height, GraphicsUnit.Pixel, attributes);
                    }
               }
          }

          protected override void OnResize(EventArgs e)
          {
               base.OnResize(e);
               // The cached bitmap has the old size and must be rebuilt; Invalidate(true) also
               // repaints drawArea.
               ClearCache();
               Invalidate(true);
          }

          private void ClearCache()
          {
               if (cachedBitmap == null)
                    return;

               cachedBitmap.Dispose();
               cachedBitmap = null;
          }

          /// <summary>
          /// Returns to the initial pan and zoom; angles, pivot and zoomArea are not touched.
          /// </summary>
          public void Reset()
          {
               viewTransf = new Transform2d();
               panOffset = Point.Empty;
               Refresh();
          }

          /// <summary>
          /// Overridden so every refresh first drops the bitmap cache and the scene is fully
          /// redrawn.
          /// </summary>
          public override void Refresh()
          {
               ClearCache();
               base.Refresh();
          }

          /// <summary>
          /// Starts a drag for one button and records it in pressedButton; a locked view ignores
          /// the press. isClick stays true until the pointer moves more than 2 pixels.
          /// </summary>
          private void OnDrawAreaMouseDown(object sender, MouseEventArgs e)
          {
               if (lockView)
                    return;

               pressedButton = e.Button;
               isClick = true;

               switch (e.Button)
               {
                    case MouseButtons.Left:
                         mouseDownPoint = e.Location;
                         panOffset = Point.Empty;
                         // Mouse capture keeps move and up events coming when the pointer leaves
                         // the panel during the drag.
                         drawArea.Capture = true;
                         break;

                    case MouseButtons.Right:
                         // Rotation needs drawn bounds from an earlier render; without them the
                         // right button does nothing.
                         if (canRotate && drawMin != null && drawMax != null)
                         {
                              mouseDownPoint = e.Location;
                              drawArea.Capture = true;
                              drawArea.Cursor = Cursors.Cross;
                              // Re-runs the Draw handlers on a bounds-only plot to find the
                              // scene's extent; the rotation pivot is the centre of that box.
                              PlotNoDraw measure = new PlotNoDraw();
                              measure.smoothingMode = smoothingMode;
                              DrawArgs args = new DrawArgs() { panel = this };
                              args.width = drawArea.Width;
                              args.height = drawArea.Height;
                              args.plot = measure;
                              Draw(this, args);
                              rotationCenter = (measure.min + measure.max) * 0.5;
                              startElevation = elevation;
                              startAzimuth = azimuth;
                              // Set before raising BeginUserInteracting, so handlers and later
                              // shape redraws see the interactive state.
                              userInteracting = true;
                              BeginUserInteracting?.Invoke(this, EventArgs.Empty);
                         }
                         break;

                    case MouseButtons.Middle:
                         mouseDownPoint = e.Location;
                         panOffset = Point.Empty;
                         drawArea.Capture = true;
                         drawArea.Cursor = Cursors.SizeAll;
                         userInteracting = true;
                         BeginUserInteracting?.Invoke(this, EventArgs.Empty);
                         break;
               }
          }

          /// <summary>
          /// With canSelect set, hovering highlights the top shape under the pointer and a left
          /// drag picks shapes in a rectangle. After that the same move may also rotate or pan.
          /// </summary>
          private void OnDrawAreaMouseMove(object sender, MouseEventArgs e)
          {
               if (canSelect)
               {
                    if (!mouseDownPoint.HasValue || lockView)
                    {
                         ShapeEntry hover = ShapeAt(e.Location);
                         Cursor = hover != null ? Cursors.Cross : Cursors.Default;
                         // Redraws only when the hover result changes: a different shape is under
                         // the pointer, or the pointer left all shapes while something was
                         // highlighted.
                         if (hover != null && (SelectedListShape == null || SelectedListShape.Count == 0 || SelectedListShape[0] != hover)
                              || hover == null && SelectedListShape != null && SelectedListShape.Count > 0)
                         {
                              if (SelectedListShape == null)
                                   SelectedListShape = new List<ShapeEntry>();
                              SelectedListShape.Clear();
                              if (hover != null)
                                   SelectedListShape.Add(hover);
                              // Clearing the cache is needed so shapes are redrawn with the new
                              // Selected state.
                              ClearCache();
                              drawArea.Invalidate();
                         }
                         return;
                    }

                    if (mouseDownPoint.HasValue && pressedButton == MouseButtons.Left)
                    {
                         Point down = mouseDownPoint.Value;
                         Point2d start = new Point2d(down.X, drawArea.Height - down.Y);
                         Point2d end = start + new Point2d(panOffset.X, -panOffset.Y);
                         DRect rect = new DRect(start, end);
                         bool windowMode = start.X > end.X;
                         // Replaces the selection with the shapes in the current rectangle on
                         // every move, so the preview follows the drag.
                         SelectedListShape = ShapesIn(rect, windowMode).ToList();
                         drawArea.Invalidate();
                    }
               }

               // In slow-move mode every move forces a full redraw, which the bitmap pan path and
               // the rotation preview depend on.
               if (!fastMove)
                    ClearCache();

               // Rotation is active only between right-button-down and mouse-up, when
               // startElevation is set.
               if (rotationCenter != null && startElevation != null && mouseDownPoint.HasValue)
               {
                    // Both axes are scaled by the control width, so a drag across the full width
                    // turns 180°; for example, 150 px right on a 600 px wide control adds 45° of
                    // azimuth.
                    double dx = 180.0 * (e.Location.X - mouseDownPoint.Value.X) / Width;
                    double dy = 180.0 * (e.Location.Y - mouseDownPoint.Value.Y) / Width;
                    elevation = startElevation + Angle.Deg * dy;
                    azimuth = startAzimuth + Angle.Deg * dx;
                    drawArea.Invalidate();
                    return;
               }

               if (mouseDownPoint.HasValue)
               {
                    panOffset.X = e.Location.X - mouseDownPoint.Value.X;
                    panOffset.Y = e.Location.Y - mouseDownPoint.Value.Y;
                    // Moving more than 2 pixels on either axis turns the press into a drag, so
                    // mouse-up will not treat it as a click.
                    if (Math.Max(Math.Abs(panOffset.X), Math.Abs(panOffset.Y)) > 2)
                         isClick = false;
                    drawArea.Invalidate();
               }
          }

          /// <summary>
          /// Ends any drag: commits a pan, reports a selection for the left button, then clears all
          /// drag state and redraws. EndUserInteracting is raised for every button when the view is
          /// not locked.
          /// </summary>
          private void OnDrawAreaMouseUp(object sender, MouseEventArgs e)
          {
               if (lockView)
                    return;

               userInteracting = false;
               startElevation = null;
               startAzimuth = null;
               EndUserInteracting?.Invoke(this, EventArgs.Empty);
               drawArea.Capture = false;
               drawArea.Cursor = Cursors.Cross;

               // Commits the pan into viewTransf. Y is negated because panOffset is in screen
               // pixels (y down) and viewTransf works in y-up space.
               if (pressedButton == MouseButtons.Middle)
                    viewTransf = viewTransf * Transform2d.Translate(panOffset.X, -panOffset.Y);

               panOffset = Point.Empty;
               mouseDownPoint = null;

               if (pressedButton == MouseButtons.Left)
               {
                    // A click selects the single shape under the pointer; a drag reports the
                    // rectangle selection. ShapeAt may return null, which is filtered out before
                    // the event.
                    if (isClick || SelectedListShape != null)
                    {
                         if (isClick)
                              SelectedListShape = new List<ShapeEntry>() { ShapeAt(e.Location) };

                         SelectedChanged?.Invoke(this, new SelectedChangedArgs()
                         {
                              selected = SelectedListShape.Where(s => s != null).Select(s => s.shape).ToList()
                         });
                    }
               }

               isClick = false;
               // Cleared so the next paint draws every shape in its unselected state.
               SelectedListShape = null;
               pressedButton = MouseButtons.None;
               Refresh();
          }

          private void OnDrawAreaMouseClick(object sender, MouseEventArgs e)
          {
          }

          private void OnDrawAreaClick(object sender, EventArgs e)
          {
          }

          private void OnDrawAreaMouseWheel(object sender, MouseEventArgs e)
          {
               if (lockView)
                    return;

               // Zooms about the cursor: it moves the cursor's y-up position (x, height - y) to
               // the origin, scales, then moves back, so the point under the cursor stays fixed.
               // One notch in (×1.25) and one out (×0.8) cancel exactly.
               Transform2d zoom = Transform2d.Translate(-e.Location.X, e.Location.Y - drawArea.Height) *
                    Transform2d.Scale(e.Delta > 0 ? 1.25 : 0.8);
               viewTransf = viewTransf * (zoom * Transform2d.Translate(e.Location.X, drawArea.Height - e.Location.Y));
               Refresh();
          }

          private void OnDrawAreaMouseDoubleClick(object sender, MouseEventArgs e)
          {
               Invalidate();
          }

          /// <summary>
          /// Finds the shape drawn at a screen point by testing the collected faces. On overlap the
          /// face with the largest Z wins, and null means nothing is there.
          /// </summary>
          private ShapeEntry ShapeAt(Point location)
          {
               // Converted to y-up so it matches the coordinates of the collected polygons.
               Point2d pt = new Point2d(location.X, Height - location.Y);
               ShapeEntry found = null;
               double bestZ = Defs.Null;

               // Each shape's combined bounds are checked first, so its faces are tested only when
               // the point can fall on one of them.
               foreach (ShapeEntry entry in dictPolyg.Values.Where(s => s.shape != null && s.shape.Visible && s.rFull.Contains(pt)))
               {
                    double z = double.NaN;
                    foreach (ProjectedFace face in entry.projections.Where(f => f.bounds.Contains(pt) && pt.IsInside(f.polygon)))
                    {
                         // The face plane gives the depth at the point; a null result means no
                         // usable intersection, and that face is skipped.
                         Point3d hit = face.plane.PointAt(pt);
                         if (!hit.IsNull())
                         {
                              if (double.IsNaN(z) || z < hit.Z)
                                   z = hit.Z;
                         }
                    }

                    if (!double.IsNaN(z))
                    {
                         if (double.IsNaN(bestZ) || bestZ < z)
                         {
                              found = entry;
                              bestZ = z;
                         }
                    }
               }
               return found;
          }

          /// <summary>
          /// Lists the visible shapes selected by a rectangle. In window mode every vertex of every
          /// face must lie inside it; otherwise one vertex of any face inside is enough.
          /// </summary>
          private List<ShapeEntry> ShapesIn(DRect rect, bool windowMode)
          {
               List<ShapeEntry> result = new List<ShapeEntry>();

               foreach (ShapeEntry entry in dictPolyg.Values.Where(s => s.shape != null && s.shape.Visible && s.rFull.Intersects(rect)))
               {
                    // Window mode starts true and any failing face clears it; crossing mode starts
                    // false and any qualifying vertex sets it.
                    bool take = windowMode;
                    foreach (ProjectedFace face in entry.projections)
                    {
                         if (windowMode)
                         {
                              if (!rect.Intersects(face.bounds))
                              {
                                   take = false;
                                   break;
                              }
                              foreach (Point2d pt in face.polygon)
                              {
                                   if (!pt.IsInside(rect))
                                   {
                                        take = false;
                                        break;
                                   }
                              }
                              // Moves on to the next face. Once take is false in window mode
                              // nothing sets it back, so the entry is rejected.
                              continue;
                         }

                         if (rect.Intersects(face.bounds))
                         {
                              foreach (Point2d pt in face.polygon)
                              {
                                   if (pt.IsInside(rect))
                                   {
                                        take = true;
                                        break;
                                   }
                              }
                         }

                         if (take)
                              break;
                    }

                    if (take)
                         result.Add(entry);
               }
               return result;
          }

          public event EventHandler BeginUserInteracting;

          public event EventHandler EndUserInteracting;

          public event SelectedChangedDelegate SelectedChanged;

          public event DrawEvent Draw;

          public event AfterDrawEvent AfterDraw;

          protected override void Dispose(bool disposing)
          {
               if (disposing)
               {
                    if (components != null)
                         components.Dispose();
               }
               base.Dispose(disposing);
          }

          /// <summary>
          /// Designer-generated layout: drawArea fills the control, and its paint and mouse events
          /// are routed to the handlers above.
          /// </summary>
          private void InitializeComponent()
          {
               this.drawArea = new DevExpress.XtraEditors.PanelControl();
               ((System.ComponentModel.ISupportInitialize)(this.drawArea)).BeginInit();
               this.SuspendLayout();
               // 
               // drawArea
               // 
               this.drawArea.Appearance.BackColor = System.Drawing.Color.Transparent;
               this.drawArea.Appearance.Options.UseBackColor = true;
               this.drawArea.Cursor = System.Windows.Forms.Cursors.Cross;
               this.drawArea.Dock = System.Windows.Forms.DockStyle.Fill;
               this.drawArea.Location = new System.Drawing.Point(0, 0);
               this.drawArea.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
               this.drawArea.LookAndFeel.UseDefaultLookAndFeel = false;
               this.drawArea.Name = nameof(drawArea);
               this.drawArea.Size = new System.Drawing.Size(150, 150);
               this.drawArea.TabIndex = 0;
               this.drawArea.Paint += new System.Windows.Forms.PaintEventHandler(this.OnDrawAreaPaint);
               this.drawArea.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnDrawAreaMouseClick);
               this.drawArea.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDrawAreaMouseDoubleClick);
               this.drawArea.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnDrawAreaMouseDown);
               this.drawArea.Click += new System.EventHandler(this.OnDrawAreaClick);
               this.drawArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnDrawAreaMouseMove);
               this.drawArea.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnDrawAreaMouseUp);
               // 
               // DrawPanel
               // 
               this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
               this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
               this.Controls.Add(this.drawArea);
               this.Name = nameof(DrawPanel);
               this.Size = new System.Drawing.Size(150, 150);
               ((System.ComponentModel.ISupportInitialize)(this.drawArea)).EndInit();
               this.ResumeLayout(false);
          }

          /// <summary>
          /// Adapts the Draw event to the Action that Render expects; callers make sure Draw is not
          /// null.
          /// </summary>
          private void OnDrawShapes(DrawArgs args)
          {
               Draw(this, args);
          }

          public class SelectedChangedArgs : EventArgs
          {
               public List<Plot.IShape> selected;
          }

          public class DrawArgs : EventArgs
          {
               /// <summary>
               /// pannello che scatena l'evento
               /// </summary>
               internal DrawPanel panel;
               /// <summary>
               /// oggetto Plot sul quale effettuare le operazioni di disegno
               /// </summary>
               public Plot plot;
                 /// <summary>
                 /// larghezza dell'area di disegno
                 /// </summary>
                 public int width;
                 /// <summary>
                 /// altezza dell'area di disegno
                 /// </summary>
                 public int height;

               /// <summary>
               /// aggiunge uno shape alla lista di shapes da disegnare
               /// </summary>
               /// <param name="shape"></param>
               public void AddShape(Plot.IShape shape)
               {
                    // A disabled shape is skipped together with all of its children.
                    if (!shape.Enabled)
                         return;

                    // A name seen before reuses its entry, which also marks that entry as live for
                    // the clean-up after the paint.
                    if (!panel.dictPolyg.ContainsKey(shape.Name))
                         panel.dictPolyg.Add(shape.Name, new ShapeEntry()
                         {
                              panel = this.panel,
                              shape = shape
                         });
                    else
                         panel.dictPolyg[shape.Name].shape = shape;

                    // Draws the shape and collects its faces for hit-testing; children are drawn
                    // after their parent, each through its own entry.
                    panel.dictPolyg[shape.Name].Redraw(this);

                    foreach (Plot.IShape s in shape.GetChilds)
                         AddShape(s);
               }
          }

          public class AfterDrawArgs : EventArgs
          {
               /// <summary>
               /// pannello che scatena l'evento
               /// </summary>
               internal DrawPanel panel;
                 /// <summary>
                 /// oggetto Plot sul quale effettuare le operazioni di disegno finale
                 /// </summary>
                 public Plot plot;
               /// <summary>
               /// larghezza dell'area di disegno
               /// </summary>
               public int width;
                 /// <summary>
                 /// altezza dell'area di disegno
                 /// </summary>
                 public int height;
          }

          /// <summary>
          /// Links one named shape to the faces it drew in the last paint, for hit-testing, and
          /// supplies the state the shape is drawn with.
          /// </summary>
          private class ShapeEntry
          {
               internal DrawPanel panel;
               internal Plot.IShape shape;
               /// <summary>
               /// Union of the bounds of all collected faces; ShapeAt and ShapesIn test it first.
               /// </summary>
               internal DRect rFull;
               private DrawArgs m_args;
               internal List<ProjectedFace> projections = new List<ProjectedFace>();

               internal bool IsSelectable
               {
                    get
                    {
                         return shape != null ? shape.IsSelectable : false;
                    }
               }

               /// <summary>
               /// ridisegna lo shape raccogliendo i poligoni usati per la selezione
               /// </summary>
               /// <param name="args"></param>
               internal void Redraw(DrawArgs args)
               {
                    // Faces are rebuilt on every draw, so earlier geometry never stays in the
                    // hit-test data.
                    this.m_args = args;

                    projections.Clear();
                    IPolygonCollector pl = args.plot as IPolygonCollector;

                    // No faces are collected during pan or rotate, so an interactive redraw leaves
                    // projections empty. Plots that do not implement IPolygonCollector, such as
                    // the bounds-only one, also collect nothing.
                    if (!this.panel.userInteracting)
                         pl?.SetCollector(this);

                    rFull = Defs.Null;

                    shape.Draw(args.plot, State, this.panel.userInteracting);

                    // Detached after drawing so later primitives are not credited to this shape.
                    pl?.SetCollector(null);
               }

               private bool IsSelected
               {
                    get
                    {
                         if (panel.SelectedListShape != null)
                         {
                              return panel.SelectedListShape.Contains(this);
                         }
                         return false;
                    }
               }

               /// <summary>
               /// Combines the flags: Normal, plus Selected when the panel's selection list holds
               /// this entry, plus Selectable when the shape allows it.
               /// </summary>
               private Plot.ShapeState State
               {
                    get
                    {
                         var state = Plot.ShapeState.Normal;
                         if (IsSelected)
                         {
                              state |= Plot.ShapeState.Selected;
                         }

                         if (IsSelectable)
                         {
                              state |= Plot.ShapeState.Selectable;
                         }

                         return state;
                    }
               }

               /// <summary>
               /// Only filled polygons can be picked. A polygon with no usable plane is dropped,
               /// because ShapeAt needs the plane to get depth.
               /// </summary>
               internal void AddPolyg(Polyg3d pol)
               {
                    if (!pol.Fill)
                         return;

                    Polyg3d polyg = pol;

                    Plane p = polyg.NormalPlane();

                    if (!(p.IsAvailable))
                         return;

                    Polyg2d p2 = polyg.iProject();

                    DRect r = p2.Bounds;

                    ProjectedFace pd = new ProjectedFace()
                    {
                         polygon = p2,
                         plane = p,
                         bounds = r
                    };

                    projections.Add(pd);
                    rFull |= r;
               }
          }

          private class ProjectedFace
          {
               internal DRect bounds;
               internal Plane plane;
               internal Polyg2d polygon;
          }

          /// <summary>
          /// Bitmap plot that also hands every filled polygon to the active ShapeEntry.
          /// </summary>
          private class BitmapPlot : PlotBitmap, IPolygonCollector
          {
               private ShapeEntry collector;
               internal BitmapPlot(Bitmap bitmap, Color background) : base(bitmap, background) { }
               void IPolygonCollector.SetCollector(ShapeEntry entry)
               {
                    collector = entry;
               }

               protected override void DoPolyg(Polyg3d pol)
               {
                    base.DoPolyg(pol);
                    if (collector == null) 
                         return;
                    collector.AddPolyg(pol);
               }

               /// <summary>
               /// While collecting, a circle is drawn as a polygon via DoPolyg, so it is both drawn
               /// and recorded as a face; otherwise the base circle drawing is used.
               /// </summary>
               protected override void DoCircle(Point2d pSource, Point3d pTarget, double radius, bool filled)
               {
                    if (collector == null)
                    {
                         base.DoCircle(pSource, pTarget, radius, filled);
                         return;
                    }

                    Polyg3d pol =
                         new Arc3d(pSource, radius / width, 3).GetPolyg(0.1);

                    pol.Fill = filled;

                    DoPolyg(pol);
               }
          }

          /// <summary>
          /// GLPlot-based plot that also reports faces to the active collector. It keeps its own
          /// fullTransf, built from the panel's fit, view and pan, for conversions between screen
          /// and world coordinates.
          /// </summary>
          private class GLPlot : PlotGL, IPolygonCollector
          {
               private DrawPanel panel;
               private ShapeEntry collector;
               private Transform3d localTransf = Transform3d.Identity;
               private Transform3d fullTransf = Transform3d.Identity;

               internal GLPlot(DrawPanel panel, int width, int height, double zMin, double zMax)
                    : base(width, height, zMin, zMax)
               {
                    this.panel = panel;
               }
               internal GLPlot(DrawPanel panel, Graphics g, int width, int height, double zMin, double zMax)
                    : base(g, width, height, zMin, zMax)
               {
                    this.panel = panel;
               }

               public override Transform3d transf
               {
                    get
                    {
                         return localTransf;
                    }
                    set
                    {
                         localTransf = value;
                         base.transf = value;
                         // Built from panel.lastTransf, the new local transform, viewTransf, and
                         // the live pan offset when slow-move panning; ScreenToWorld, DoTransform
                         // and fullScale all read it.
                         Transform3d m = panel.lastTransf * localTransf * new Transform3d(panel.viewTransf);
                         bool panning = !panel.fastMove && panel.pressedButton == MouseButtons.Middle;
                         fullTransf = m * new Transform3d(Transform2d.Translate(panning ? panel.panOffset.X : 0, panning ? -panel.panOffset.Y : 0));
                    }
               }

               public override Point3d ScreenToWorld(Point2d p)
               {
                    return new Point3d(p, 0) * fullTransf.Inverse();
               }

               public override double ScreenToWorld(double length)
               {
                    return length / fullTransf.Scale;
               }

               /// <summary>
               /// The caller's point gets only the fullTransf mapping; the base transform runs on a
               /// copy.
               /// </summary>
               public override void DoTransform(ref Point3d p)
               {
                    Point3d basePoint = new Point3d(p);
                    base.DoTransform(ref basePoint);
                    p = p * fullTransf;
               }

               public override void ReverseTransform(ref Point3d p)
               {
                    p = p * fullTransf.Inverse();
               }

               public override double fullScale { get { return fullTransf.Scale; } }

               void IPolygonCollector.SetCollector(ShapeEntry entry)
               {
                    collector = entry;
               }

               protected override void DoPolyg(Polyg3d pol)
               {
                    base.DoPolyg(pol);

                    if (collector == null)
                         return;

                    collector.AddPolyg(pol);
               }

               protected override void DoCircle(Point2d pSource, Point3d pTarget, double radius, bool filled)
               {
                    if (collector == null)
                    {
                         base.DoCircle(pSource, pTarget, radius, filled);
                         return;
                    }

                    Polyg3d pol =
                         new Arc3d(pSource, radius / width, 3).GetPolyg(0.1);

                    pol.Fill = filled;

                    DoPolyg(pol);
               }

               /// <summary>
               /// Each face lists three vertex indices, plus a fourth when vertex[3] is not
               /// negative, so triangles and quads are both collected as filled polygons.
               /// </summary>
               protected override void DoPolyFace(List<Point3d> points, List<Plot.Face> faces, bool smooth = false)
               {
                    base.DoPolyFace(points, faces, smooth);

                    if (collector == null)
                         return;

                    foreach (var f in faces)
                    {
                         Polyg3d pol = new Polyg3d();
                         pol.AddPolyClone(points[f.vertex[0]]);
                         pol.AddPolyClone(points[f.vertex[1]]);
                         pol.AddPolyClone(points[f.vertex[2]]);

                         if (f.vertex[3] >= 0)
                         {
                              pol.AddPolyClone(points[f.vertex[3]]);
                         }

                         pol.Fill = true;
                         collector.AddPolyg(pol);
                    }
               }

               public override void PolyFace(List<Point3d> points, List<Plot.Face> faces, IEnumerable<Color> verticesColor, bool smooth = false)
               {
                    base.PolyFace(points, faces, verticesColor, smooth);

                    if (collector == null)
                         return;

                    // These points go through DoTransform before the faces are built, so the
                    // collected polygons share the coordinates that ShapeAt tests.
                    List<Point3d> l3d = new List<Point3d>();

                    foreach (var p in points)
                    {
                         Point3d pp = p;
                         DoTransform(ref pp);
                         l3d.Add(pp);
                    }

                    foreach (var f in faces)
                    {
                         Polyg3d pol = new Polyg3d();
                         pol.AddPolyClone(l3d[f.vertex[0]]);
                         pol.AddPolyClone(l3d[f.vertex[1]]);
                         pol.AddPolyClone(l3d[f.vertex[2]]);

                         if (f.vertex[3] >= 0)
                         {
                              pol.AddPolyClone(l3d[f.vertex[3]]);
                         }

                         pol.Fill = true;
                         collector.AddPolyg(pol);
                    }
               }

               public override void Draw(IEnumerable<Plot.ColoredVertex3d> coloredVertex3d)
               {
                    base.Draw(coloredVertex3d);

                    if (collector == null)
                         return;

                    // All vertices form one filled polygon; the sequence is read twice, once by
                    // the base Draw and once here.
                    Polyg3d pol = new Polyg3d();

                    pol.Fill = true;
                    foreach (var pt in coloredVertex3d)
                    {
                         Point3d p3d = new Point3d(pt.p);
                         DoTransform(ref p3d);
                         pol.AddPolyClone(p3d);
                    }

                    collector.AddPolyg(pol);
               }
          }

          public delegate void SelectedChangedDelegate(object sender, SelectedChangedArgs e);
		public delegate void DrawEvent(object sender, DrawArgs e);
          public delegate void AfterDrawEvent(object sender, AfterDrawArgs e);

          /// <summary>
          /// Lets ShapeEntry.Redraw attach itself to either plot type through one cast.
          /// </summary>
          private interface IPolygonCollector
          {
               void SetCollector(ShapeEntry entry);
          }
	}
}
