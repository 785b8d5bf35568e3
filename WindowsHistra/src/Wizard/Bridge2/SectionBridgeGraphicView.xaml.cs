/*
 * Draws a cross-section of a bridge deck in WPF: a backfill band, three lane strips, one vehicle
 * image for each binary in the bridge definition, and a guard rail at each edge. Each shape is
 * built in model units from the shared bridge wizard data and passed through scaleMisure, which
 * fits the section's width and stacked height into the control, flips Y so that model up is screen
 * up, and anchors the drawing to the bottom. OnRender first picks vehicle sizes from the current
 * wizard; these sizes feed the scale, so they must be set before any shape is built. A
 * double-click runs the inverse mapping and raises SelectedElementEvent with the index of the
 * abscissa interval under the cursor.
 */
using ModelLibrary;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using UtilityLibrary.Tipi;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Logica di interazione per SectionBridgeGraphicView.xaml
    /// </summary>
    public partial class SectionBridgeGraphicView : UserControl
    {
        /// <summary>
        /// Heights and lengths here are in the same model units as the bridge Width. The backfill
        /// band covers Y from 0 up to this value.
        /// </summary>
        private float hbackfill = 100;

        /// <summary>
        /// Road layer stacked on the backfill; lanes and vehicles start at hbackfill + hstreet.
        /// </summary>
        private float hstreet = 50;

        /// <summary>
        /// Height of the main vehicle rectangle. It is also a term of the total height in both
        /// scale functions, so changing it rescales the whole drawing.
        /// </summary>
        private float hVehicles = 200;

        /// <summary>
        /// Height of the car rectangle in the non-train case. It is not part of the scale height.
        /// </summary>
        private float hVehicles2 = 200;

        /// <summary>
        /// Has no initializer, so it starts at 0. It lifts vehicles above the street and adds to
        /// the scale height.
        /// </summary>
        private float hwheels;

        /// <summary>
        /// Guard rail height measured from Y = 0. At 220 the rails rise above the default backfill
        /// plus street (150).
        /// </summary>
        private float hguardrail = 220;

        /// <summary>
        /// Has no initializer, so it starts at 0. It is both the wheel width and the wheel's inset
        /// from the vehicle edge in getWheelSX/getWheelDX.
        /// </summary>
        private float lWheel;

        private float lVehicle = 150;

        private float lVehicle2 = 150;

        /// <summary>
        /// Starts at -1 in the constructor. setSelectedIndex changes it.
        /// </summary>
        private int _selectedIndex;

        public event SelectedElementEventHandler SelectedElementEvent;

        private void Raise_SelectedElementEvent(int s)
        {
            // The null-conditional invoke makes raising with no subscribers a no-op.
            SelectedElementEvent?.Invoke(this, new SelectedElementEventArgs(s));
        }

        public SectionBridgeGraphicView()
        {
            InitializeComponent();
            _selectedIndex = -1;
        }

        private static bool IsInDesignMode()
        {
            // In the designer the default of this metadata is overridden to true; at run time it
            // is false.
            return (bool)System.ComponentModel.DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(System.Windows.DependencyObject)).DefaultValue;
        }

        public void setSelectedIndex(int i)
        {
            _selectedIndex = i;
            // Setting the index forces a fresh OnRender pass.
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Returning here keeps the designer from reaching the Model singleton and the bridge
            // wizard data.
            if (IsInDesignMode())
            {
                return;
            }
            WizardEnum wizard = Model.GetIstance().Wizard;
            // These fields persist between renders. Any other wizard keeps whatever values the
            // last pass left, and the girders/box case leaves hVehicles2 and lVehicle2 unchanged.
            switch (wizard)
            {
                case WizardEnum.VERIFY_BRIDGE_GIRDERS:
                case WizardEnum.VERIFY_BRIDGE_BOX:
                    hVehicles = 380f;
                    lVehicle = 280f;
                    break;
                case WizardEnum.VERIFY_BRIDGE_BEAMS:
                    hVehicles = 250f;
                    lVehicle = 200f;
                    hVehicles2 = 150f;
                    lVehicle2 = 200f;
                    break;
            }
            Pen outline = new Pen(Brushes.Black, 1.0);
            double drawn = 0.0;
            // Lanes 0 and 2 are maroon and lane 1 is gray. They are drawn before the vehicles so
            // the images sit on top.
            for (int i = 0; i < 3; i++)
            {
                Brush fillColor;
                if (i % 2 == 0)
                {
                    fillColor = Brushes.Maroon;
                }
                else
                {
                    fillColor = Brushes.Gray;
                }
                renderPolygon(drawingContext, getBridgeSectionCorsia(i), fillColor, outline);
            }
            // drawn counts the binaries drawn so far. Outside the train wizards, even positions (0,
            // 2, ...) get the car image at the second size and odd positions get the truck image.
            foreach (ModelLibrary.Wizard.Bridge.Binary binary in ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Binaries)
            {
                // Both train wizards draw every binary as a train, using the main size set in the
                // switch.
                if (wizard == WizardEnum.VERIFY_BRIDGE_GIRDERS || wizard == WizardEnum.VERIFY_BRIDGE_BOX)
                {
                    renderImage(drawingContext, getVehicleCorsia(binary, lVehicle, hVehicles), "treno.png");
                }
                else if (drawn % 2.0 == 0.0)
                {
                    renderImage(drawingContext, getVehicleCorsia(binary, lVehicle2, hVehicles2), "LanciaY.png");
                }
                else
                {
                    renderImage(drawingContext, getVehicleCorsia(binary, lVehicle, hVehicles), "camion.png");
                }
                drawn += 1.0;
            }
            // The backfill, drawn last, does not cover the lanes because it ends at Y = hbackfill,
            // where the lanes begin. The rails, drawn after it, overlap both.
            renderPolygon(drawingContext, getBackfill(), Brushes.Orange, outline);
            renderPolygon(drawingContext, getGuardRailSX(8f), Brushes.White, outline);
            renderPolygon(drawingContext, getGuardRailDX(8f), Brushes.White, outline);
        }

        /// <summary>
        /// Rewrites each element of m in place and returns the same list. The aspect of the model
        /// (height / Width) is compared with the aspect of the control to choose the axis that
        /// limits the scale.
        /// </summary>
        private List<Point> scaleMisure(List<Point> m)
        {
            float actualWidth = Convert.ToSingle(base.ActualWidth);
            float actualHeight = Convert.ToSingle(base.ActualHeight);
            // Example: a 400x200 control has ratio 0.5. With Width 1000 and height 100+50+0+200 =
            // 350, the model ratio is 0.35, so the width-bound branch is taken.
            float windowRatio = actualHeight / actualWidth;
            float width = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Width;
            ModelLibrary.Wizard.Bridge.Abutment bridgeLeftAbutment = ModelLibrary.Model.wizardBridge.GetBridgeLeftAbutment();
            ModelLibrary.Wizard.Bridge.Span bridgeFirstSpan = ModelLibrary.Model.wizardBridge.GetBridgeFirstSpan();
            float maxHeigthElevations = ModelLibrary.Model.wizardBridge.getMaxHeigthElevations();
            float abutmentHeight = bridgeLeftAbutment.H;
            // The vertical extent fitted to the control is backfill + street + wheels + vehicle.
            // The guard rail height is not included.
            float height = hbackfill + hstreet + hwheels + hVehicles;
            float ratio = height / width;
            float offsetX = 0f;
            if (ratio > windowRatio)
            {
                for (int i = 0; i < m.Count; i++)
                {
                    // Height-bound case: scale actualHeight/height, then offset X by half the
                    // leftover width so the deck is centred.
                    m[i] = new Point((offsetX + m[i].X) * actualHeight / height + actualWidth / 2f - width * actualHeight / height / 2f, (0f - (m[i].Y * actualHeight / height)) + actualHeight);
                }
            }
            else
            {
                for (int j = 0; j < m.Count; j++)
                {
                    // Width-bound case: scale = actualWidth / Width and the drawing is
                    // left-aligned. In the 400x200 example the scale is 0.4, so (500, 100) maps to
                    // (200, 200 - 40 = 160).
                    m[j] = new Point((offsetX + m[j].X) * actualWidth / width, (0f - (m[j].Y * actualWidth / width)) + actualHeight);
                }
            }
            return m;
        }

        /// <summary>
        /// Single-point form of the list overload above, using the same formula. It must stay
        /// identical so that text positions line up with the polygons.
        /// </summary>
        private Point scaleMisure(Point m)
        {
            float actualWidth = Convert.ToSingle(base.ActualWidth);
            float actualHeight = Convert.ToSingle(base.ActualHeight);
            float windowRatio = actualHeight / actualWidth;
            float width = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Width;
            ModelLibrary.Wizard.Bridge.Abutment bridgeLeftAbutment = ModelLibrary.Model.wizardBridge.GetBridgeLeftAbutment();
            ModelLibrary.Wizard.Bridge.Span bridgeFirstSpan = ModelLibrary.Model.wizardBridge.GetBridgeFirstSpan();
            float maxHeigthElevations = ModelLibrary.Model.wizardBridge.getMaxHeigthElevations();
            float abutmentHeight = bridgeLeftAbutment.H;
            float height = hbackfill + hstreet + hwheels + hVehicles;
            float ratio = height / width;
            float offsetX = 0f;
            if (ratio > windowRatio)
            {
                m = new Point((offsetX + m.X) * actualHeight / height + actualWidth / 2f - width * actualHeight / height / 2f, (0f - (m.Y * actualHeight / height)) + actualHeight);
            }
            else
            {
                m = new Point((offsetX + m.X) * actualWidth / width, (0f - (m.Y * actualWidth / width)) + actualHeight);
            }
            return m;
        }

        /// <summary>
        /// Exact inverse of scaleMisure for both branches, used for hit-testing. It reads the same
        /// fields and control size, so it only matches what was drawn if nothing changed since the
        /// last render.
        /// </summary>
        private Point scaleMisureInverse(Point m)
        {
            float actualWidth = Convert.ToSingle(base.ActualWidth);
            float actualHeight = Convert.ToSingle(base.ActualHeight);
            float windowRatio = actualHeight / actualWidth;
            float width = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Width;
            float height = hbackfill + hstreet + hwheels + hVehicles;
            float ratio = height / width;
            float offsetX = 0f;
            if (ratio > windowRatio)
            {
                // Height-bound case: undoes the centring offset, then divides by actualHeight /
                // height. Y is recovered by removing the bottom anchor and flipping the sign.
                m = new Point((0f - offsetX) + height / actualHeight * (m.X - actualWidth / 2f + width * actualHeight / height / 2f), (0f - height / actualHeight) * (m.Y - actualHeight));
            }
            else
            {
                // Width-bound case: Width / actualWidth undoes the scale. For the 400x200 example,
                // (200, 160) maps back to (500, 100).
                m = new Point(m.X * width / actualWidth - offsetX, (0f - width / actualWidth) * (m.Y - actualHeight));
            }
            return m;
        }

        private void renderPolygon(DrawingContext dc, List<Point> points, Brush fillColor, Pen outline)
        {
            // Zero or one point cannot form an area, so nothing is drawn.
            if (points.Count <= 1)
            {
                return;
            }
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = points[0];
            PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
            for (int i = 1; i < points.Count; i++)
            {
                pathSegmentCollection.Add(new LineSegment(points[i], isStroked: true));
            }
            // The closing segment back to the start point makes the outline stroke the final edge
            // as well.
            pathSegmentCollection.Add(new LineSegment(points[0], isStroked: true));
            pathFigure.Segments = pathSegmentCollection;
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures.Add(pathFigure);
            dc.DrawGeometry(fillColor, outline, pathGeometry);
        }

        /// <summary>
        /// Expects the four corners in the order getVehicleCorsia builds them: bottom-left,
        /// bottom-right, top-right, top-left in model space.
        /// </summary>
        private void renderImage(DrawingContext dc, List<Point> points, string filename)
        {
            if(points.Count > 1)
            {
                // The image is loaded from the WpfStyle assembly's Images folder through a pack
                // URI, once for each call.
                BitmapImage img = new BitmapImage(new Uri("pack://application:,,,/WpfStyle;component/Images/" + filename));
                double width = img.Width;
                double height = img.Height;
                // The image is stretched to the scaled rectangle. After the Y flip, corner 1
                // (model bottom) has the larger screen Y, so p1.Y - p2.Y is positive.
                width = points[1].X - points[0].X;
                height = points[1].Y - points[2].Y;
                // Corner 3 is the model top-left, which after the flip is the screen top-left that
                // DrawImage needs.
                dc.DrawImage(img, new System.Windows.Rect(points[3].X, points[3].Y, width, height));
            }
        }

        /// <summary>
        /// Trapezoid whose top edge spans the full Width at Y = 0. The bottom edge is Width2 wide,
        /// centred, and lies at minus the maximum elevation, so it falls below the control's bottom
        /// edge once scaled.
        /// </summary>
        private List<Point> getSpanPoints()
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            ModelLibrary.Wizard.Bridge.Abutment bridgeLeftAbutment = ModelLibrary.Model.wizardBridge.GetBridgeLeftAbutment();
            ModelLibrary.Wizard.Bridge.Span bridgeFirstSpan = ModelLibrary.Model.wizardBridge.GetBridgeFirstSpan();
            list.Add(new Point(bridgeDefinition.Width / 2f - bridgeDefinition.Width / 2f, 0.0));
            list.Add(new Point(bridgeDefinition.Width / 2f - bridgeDefinition.Width2 / 2f, -ModelLibrary.Model.wizardBridge.getMaxHeigthElevations()));
            list.Add(new Point(bridgeDefinition.Width / 2f + bridgeDefinition.Width2 / 2f, -ModelLibrary.Model.wizardBridge.getMaxHeigthElevations()));
            list.Add(new Point(bridgeDefinition.Width / 2f + bridgeDefinition.Width / 2f, 0.0));
            return scaleMisure(list);
        }

        /// <summary>
        /// Trapezoid under the span: W wide at minus the maximum elevation, narrowing to w2,
        /// centred, a further H lower.
        /// </summary>
        private List<Point> getAbutmentPoints()
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            ModelLibrary.Wizard.Bridge.Abutment bridgeLeftAbutment = ModelLibrary.Model.wizardBridge.GetBridgeLeftAbutment();
            ModelLibrary.Wizard.Bridge.Span bridgeFirstSpan = ModelLibrary.Model.wizardBridge.GetBridgeFirstSpan();
            list.Add(new Point(bridgeLeftAbutment.W / 2f - bridgeLeftAbutment.W / 2f, -ModelLibrary.Model.wizardBridge.getMaxHeigthElevations()));
            list.Add(new Point(bridgeLeftAbutment.W / 2f - bridgeLeftAbutment.w2 / 2f, -ModelLibrary.Model.wizardBridge.getMaxHeigthElevations() - bridgeLeftAbutment.H));
            list.Add(new Point(bridgeLeftAbutment.W / 2f + bridgeLeftAbutment.w2 / 2f, -ModelLibrary.Model.wizardBridge.getMaxHeigthElevations() - bridgeLeftAbutment.H));
            list.Add(new Point(bridgeLeftAbutment.W / 2f + bridgeLeftAbutment.W / 2f, -ModelLibrary.Model.wizardBridge.getMaxHeigthElevations()));
            return scaleMisure(list);
        }

        /// <summary>
        /// Rectangle for a lane. Its X range comes from calculateYCorsia(index) plus
        /// GetCorsieWidth(index). It rises from the top of the backfill by hstreet plus that lane's
        /// own height.
        /// </summary>
        private List<Point> getBridgeSectionCorsia(int index)
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            list.Add(new Point(bridgeDefinition.calculateYCorsia(index), hbackfill));
            list.Add(new Point(bridgeDefinition.calculateYCorsia(index) + bridgeDefinition.GetCorsieWidth(index), hbackfill));
            list.Add(new Point(bridgeDefinition.calculateYCorsia(index) + bridgeDefinition.GetCorsieWidth(index), hbackfill + hstreet + bridgeDefinition.GetCorsieHeight(index)));
            list.Add(new Point(bridgeDefinition.calculateYCorsia(index), hbackfill + hstreet + bridgeDefinition.GetCorsieHeight(index)));
            return scaleMisure(list);
        }

        /// <summary>
        /// Full-width band from Y = 0 to hbackfill.
        /// </summary>
        private List<Point> getBackfill()
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            list.Add(new Point(0.0, 0.0));
            list.Add(new Point(bridgeDefinition.Width, 0.0));
            list.Add(new Point(bridgeDefinition.Width, hbackfill));
            list.Add(new Point(0.0, hbackfill));
            return scaleMisure(list);
        }

        /// <summary>
        /// Draws an open polyline. A null list, or one with fewer than two points, draws nothing.
        /// </summary>
        private void renderLine(DrawingContext dc, List<Point> points, Pen outline)
        {
            if (points == null)
            {
                return;
            }
            for (int i = 0; i < points.Count - 1; i++)
            {
                dc.DrawLine(outline, points[i], points[i + 1]);
            }
        }

        private void renderTextCorsia(DrawingContext dc, int index, Brush brush)
        {
            string text = "";
            // Lane 1 gets no label. Any index other than 0 or 2 falls through and draws an empty
            // string.
            switch (index)
            {
                case 0:
                    text = "sx";
                    break;
                case 1:
                    return;
                case 2:
                    text = "dx";
                    break;
            }
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            FormattedText formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Calibri"), 15.0, brush);
            // The anchor is the lane centre, shifted left by the text width and up by the text
            // height from mid-street. It then goes through the single-point scale.
            Point m = scaleMisure(new Point((float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f - formattedText.Width, hbackfill + hstreet / 2f + formattedText.Height));
            dc.DrawText(formattedText, m);
        }

        /// <summary>
        /// The parameters shadow the fields of the same name, so OnRender picks the size for each
        /// call. The corner order matters to renderImage.
        /// </summary>
        private List<Point> getVehicleCorsia(ModelLibrary.Wizard.Bridge.Binary bin, float lVehicle, float hVehicles)
        {
            List<Point> list = new List<Point>();
            // Position is an offset from the deck centreline. With Width 1000, Position -200 and
            // length 280, the centre is 300 and the rectangle spans X 160 to 440.
            float centreX = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().Width / 2f + (float)bin.Position;
            list.Add(new Point(centreX - lVehicle / 2f, hbackfill + hstreet + hwheels));
            list.Add(new Point(centreX + lVehicle / 2f, hbackfill + hstreet + hwheels));
            list.Add(new Point(centreX + lVehicle / 2f, hbackfill + hstreet + hwheels + hVehicles));
            list.Add(new Point(centreX - lVehicle / 2f, hbackfill + hstreet + hwheels + hVehicles));
            return scaleMisure(list);
        }

        /// <summary>
        /// Left wheel: a box lWheel wide, inset lWheel from the left edge of a vehicle centred on
        /// the lane, reaching from the street top up to hwheels.
        /// </summary>
        private List<Point> getWheelSX(int index)
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            list.Add(new Point(lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f - lVehicle / 2f, hbackfill + hstreet));
            list.Add(new Point(2f * lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f - lVehicle / 2f, hbackfill + hstreet));
            list.Add(new Point(2f * lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f - lVehicle / 2f, hbackfill + hstreet + hwheels));
            list.Add(new Point(lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f - lVehicle / 2f, hbackfill + hstreet + hwheels));
            return scaleMisure(list);
        }

        /// <summary>
        /// Right wheel: mirrors getWheelSX, with an inset of lWheel from the vehicle's right edge.
        /// </summary>
        private List<Point> getWheelDX(int index)
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            list.Add(new Point(0f - 2f * lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f + lVehicle / 2f, hbackfill + hstreet));
            list.Add(new Point(0f - lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f + lVehicle / 2f, hbackfill + hstreet));
            list.Add(new Point(0f - lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f + lVehicle / 2f, hbackfill + hstreet + hwheels));
            list.Add(new Point(0f - 2f * lWheel + (float)bridgeDefinition.calculateYCorsia(index) + (float)bridgeDefinition.GetCorsieWidth(index) / 2f + lVehicle / 2f, hbackfill + hstreet + hwheels));
            return scaleMisure(list);
        }

        /// <summary>
        /// Left rail, spessore thick, from X = 0 up to hguardrail.
        /// </summary>
        private List<Point> getGuardRailSX(float spessore)
        {
            List<Point> list = new List<Point>();
            list.Add(new Point(0.0, 0.0));
            list.Add(new Point(spessore, 0.0));
            list.Add(new Point(spessore, hguardrail));
            list.Add(new Point(0.0, hguardrail));
            return scaleMisure(list);
        }

        /// <summary>
        /// Right rail, starting at Width and extending outward by spessore.
        /// </summary>
        private List<Point> getGuardRailDX(float spessore)
        {
            List<Point> list = new List<Point>();
            ModelLibrary.Wizard.Bridge.BridgeDefinition bridgeDefinition = ModelLibrary.Model.wizardBridge.GetBridgeDefinition();
            list.Add(new Point(bridgeDefinition.Width, 0.0));
            list.Add(new Point(bridgeDefinition.Width + spessore, 0.0));
            list.Add(new Point(bridgeDefinition.Width + spessore, hguardrail));
            list.Add(new Point(bridgeDefinition.Width, hguardrail));
            return scaleMisure(list);
        }

        /// <summary>
        /// Only the X of the click is tested; Y is converted but not used.
        /// </summary>
        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            double x = e.GetPosition(this).X;
            double y = e.GetPosition(this).Y;
            Point m = new Point(x, y);
            m = scaleMisureInverse(m);
            // Each pair of consecutive abscissae bounds an element, and interval i is reported as
            // index i.
            List<double> abscissa = ModelLibrary.Model.wizardBridge.GetBridgeDefinition().GetAbscissa();
            for (int i = 0; i < abscissa.Count - 1; i++)
            {
                // Bounds are exclusive, so a click exactly on an abscissa raises nothing. With
                // fewer than two abscissae the loop never runs. Every interval containing X raises
                // an event, so one click can raise several if intervals overlap.
                if (m.X > abscissa[i] && m.X < abscissa[i + 1])
                {
                    Raise_SelectedElementEvent(i);
                }
            }
        }

        /// <summary>
        /// Carries the index of the chosen interval to SelectedElementEvent subscribers.
        /// </summary>
        public class SelectedElementEventArgs : EventArgs
        {
            public int SelectedItem
            {
                get;
                set;
            }

            public SelectedElementEventArgs(int s)
            {
                SelectedItem = s;
            }
        }

        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);
    }
}
