/*
 * Draws a side view of the bridge held in the shared Model.wizardBridge on this WPF control. It
 * shows abutments and piers with their footings, the spans and arch rings, pulvino blocks,
 * passive-thrust blocks, backfill and ballast lines, axes, labels and a dimension quote for the
 * selected item. Each point builder reads an item and its DataList neighbours, computes vertices
 * in model units through a ReferenceSystem or the model's helpers, and passes them to scaleMisure,
 * which maps model X/Y to pixels with Y flipped; renderPolygon, renderLine and Quote then draw
 * them. OnRender walks DataList several times in a fixed order, so later layers paint over earlier
 * ones, and several builders overwrite element ReferenceSystem origins that later calls read.
 * Selection comes in through setSelectedIndex and SelectedSection and goes out through
 * SelectedElementEvent, which a double-click raises after scaleMisureInverse maps the pointer back
 * to model coordinates.
 */
using Microsoft.Xna.Framework;

using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using Objects;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using static UtilityLibrary.Tipi.BridgeElementQuote;
using Shapes = System.Windows.Shapes;

namespace WindowsHistra.Wizard.Bridge2
{
    /// <summary>
    /// Logica di interazione per BridgeGraphicView.xaml
    /// </summary>
    public partial class BridgeGraphicView : UserControl
    {
        /// <summary>
        /// DataList position of the highlighted item; every render loop compares it with its
        /// running counter to pick penSelected and to decide whether to draw quotes.
        /// setSelectedIndex stores it two below the value it is given.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// Index into the elevations list of the Elevations entry; DrawSection draws the vertical
        /// section line for this index and draws nothing when the index is out of range.
        /// </summary>
        private int _selectedSection;

        public int SelectedSection
        {
            get { return _selectedSection; }
            set { _selectedSection = value; }
        }
        /// <summary>
        /// Raised only from the double-click handler, with a number built from the clicked abscissa
        /// band; UserControl_MouseDoubleClick shows how elements and spans get different numbers.
        /// </summary>
        public event SelectedElementEventHandler SelectedElementEvent;
        private void Raise_SelectedElementEvent(int s)
        {
            // With no subscriber the delegate is null, so the call is skipped instead of throwing.
            if (SelectedElementEvent != null)
            {
                SelectedElementEvent(this, new SelectedElementEventArgs(s));
            }
        }
        /// <summary>
        /// Carries the number computed by the double-click handler; SelectedItem has a public
        /// setter, so a handler can overwrite it.
        /// </summary>
        public class SelectedElementEventArgs : EventArgs
        {
            // constructor
            public SelectedElementEventArgs(int s)
            {
                SelectedItem = s;
            }
            // property id
            public int SelectedItem { get; set; }
        }
        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);

        /// <summary>
        /// Chooses the single span dimension that renderQuoteSpan draws for the selected span; None
        /// falls to the default case and draws nothing.
        /// </summary>
        public BridgeSpanQuote spanQuote;
        /// <summary>
        /// Same role for abutments and piers in renderQuoteBridgeElement; None draws no quote.
        /// </summary>
        public BridgeElementQuote bridgeElementQuote;

        /// <summary>
        /// White pen, used only to redraw both axes on top at the end of OnRender.
        /// </summary>
        Pen penWhite = new Pen(Brushes.White, 1.5);
        /// <summary>
        /// Red pen for the X axis and for the rinfianco lines; penBlue draws the Y axis.
        /// </summary>
        Pen penRed = new Pen(Brushes.Red, 2);
        Pen penBlue = new Pen(Brushes.Blue, 2);
        /// <summary>
        /// Working pen: each render loop assigns penSelected or penUnSelected to it before drawing
        /// a shape, so its value between passes is whatever the last branch set.
        /// </summary>
        Pen pen = new Pen(Brushes.Black, 1);
        /// <summary>
        /// Yellow pen for dimension quotes and for the section line drawn by DrawSection.
        /// </summary>
        Pen pen2 = new Pen(Brushes.Yellow, 1);
        /// <summary>
        /// Thicker dark red outline for the item at _selectedIndex; penUnSelected is the thin black
        /// outline used for every other item.
        /// </summary>
        Pen penSelected = new Pen(Brushes.DarkRed, 3);
        Pen penUnSelected = new Pen(Brushes.Black, 1);
        /// <summary>
        /// Dark grey pen for the backfill and ballast polylines.
        /// </summary>
        Pen penLine = new Pen(CustomConverter.GetSystemWindowsMediaBrushFromHtmlString("#292929"), 1);

        /// <summary>
        /// When non-null, scaleMisure switches to a zoom on this one element: its length and height
        /// fill the control and its origin moves to pixel X 0. When it is null, the whole bridge is
        /// fitted.
        /// </summary>
        public object currentElement;

        /// <summary>
        /// Padding in model units. scaleMisure adds it twice to the fitted length and once to the
        /// horizontal shift, so the drawing keeps a gap on the left and room on the right.
        /// </summary>
        float margin = 50;

        public BridgeGraphicView()
        {
            InitializeComponent();
            // Both quote selectors start at None, so no dimension is drawn until a caller sets
            // one.
            spanQuote = BridgeSpanQuote.None;
            bridgeElementQuote = BridgeElementQuote.None;
        }
        public BridgeGraphicView(object c)
        {
            // Stores the element to zoom on; from then on every scaleMisure call in this control
            // uses the element-zoom mapping.
            currentElement = c;
            InitializeComponent();
            spanQuote = BridgeSpanQuote.None;
            bridgeElementQuote = BridgeElementQuote.None;
        }

        static bool IsInDesignMode()
        {
            // Reads the default value of WPF's design-mode attached property. Inside a visual
            // designer it is true, and OnRender returns early instead of touching
            // Model.wizardBridge.
            return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
        }
        public void setSelectedIndex(int i)
        {
            // Stores the value minus two: setSelectedIndex(5) highlights the item at DataList
            // position 3, and a 4 raised by the double-click handler would select position 2.
            _selectedIndex = (i - 2);
        }
        /// <summary>
        /// Builds the four-point outline of an abutment or pier body. A ReferenceSystem whose
        /// origin is the element X from getOriginXElement places the top edge at local Y 0 and the
        /// base at -H; b1 and b3 widen the base. For a pier with b2 = 2, b1 = 1, b3 = 1 and H = 10
        /// the local points are (1,0), (-1,0), (-2,-10) and (2,-10). Any other BridgeElement type
        /// leaves the list empty, and renderPolygon then draws nothing.
        /// </summary>
        List<System.Windows.Point> getBridgeElementsPoints(BridgeElement ab, int index0)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            ReferenceSystem r = new ReferenceSystem();
            // Only X is set, so local Y 0 stays at model Y 0 for every element.
            r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index0), 0, 0);

            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;

            // Left-kind abutment: the top runs from the origin back by b2, and the base runs from
            // -b2 - b1 forward to b3.
            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1, -ab.H, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b3, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            // Right-kind abutment mirrors the left one: the top runs from 0 to b2, and the base
            // from B - b1 back to -b1.
            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.B - ab.b1, -ab.H, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b1, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            // A pier is centred on its origin, with the top from +b2/2 to -b2/2 and the base
            // widened by b1 on the left and b3 on the right.
            if (ab is Pier)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b1 - ab.b2 / 2, -ab.H, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }


            // Converts to pixels; scaleMisure edits the list in place and returns the same
            // instance.
            return scaleMisure(points);

        }
        /// <summary>
        /// Builds the block between an element top and the springing of its adjoining span or
        /// spans. The span's Tb is laid along its springing angle, given in degrees: x = Tb·cos(a)
        /// + S and z = Tb·sin(a). With Tb = 1, Adx = 30 and S2 = 0.5 this gives x ≈ 1.366 and z =
        /// 0.5. A Left-kind abutment reads the span before it and a Right-kind abutment the span
        /// after it; a pier reads both and gets six points.
        /// </summary>
        List<System.Windows.Point> getPulvinoPoints(BridgeElement ab, int index)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            ReferenceSystem r = new ReferenceSystem();
            r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);

            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;
            Vector3 p5;
            Vector3 p6;

            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                Span s = Model.wizardBridge.DataList[index - 1] as Span;
                float tb = s.Tb;
                // Converts degrees to radians for Math.Cos and Math.Sin.
                float a = s.Adx * (float)Math.PI / 180;

                float x = tb * (float)Math.Cos(a) + s.S2;
                float z = tb * (float)Math.Sin(a);
                // The outline runs from the origin up to height z, across to the span side at -b2
                // + x, and back down to -b2 + S2 at local Y 0.
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, z, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 + x, z, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 + s.S2, 0, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                // A Right-kind abutment uses the following span, with its left-side angle Asx and
                // side offset S1.
                Span s = Model.wizardBridge.DataList[index + 1] as Span;
                float tb = s.Tb;
                float a = s.Asx * (float)Math.PI / 180;

                float x = tb * (float)Math.Cos(a) + s.S1;
                float z = tb * (float)Math.Sin(a);
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                // The mirrored outline runs from the origin out to b2 - S1 on the ground line, up
                // to b2 - x at height z, and back to the origin's vertical.
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 - s.S1, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 - x, z, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, z, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            if (ab is Pier)
            {

                // The pier takes s3, the span before, for its left half and s4, the span after,
                // for its right half. Each half keeps its own height, z from s3 and z1 from s4, so
                // the top can step at the centre line.
                Span s3 = Model.wizardBridge.DataList[index - 1] as Span;
                Span s4 = Model.wizardBridge.DataList[index + 1] as Span;

                float tb3 = s3.Tb;
                float tb4 = s4.Tb;
                float a = s3.Adx * (float)Math.PI / 180;
                float aa = s4.Asx * (float)Math.PI / 180;

                float x = tb3 * (float)Math.Cos(a) + s3.S2;
                float z = tb3 * (float)Math.Sin(a);
                float x1 = tb4 * (float)Math.Cos(aa) + s4.S1;
                float z1 = tb4 * (float)Math.Sin(aa);

                // The six points go from the right foot at b2/2 - S1 up to height z1, in to the
                // centre line, switch to height z, and go out and down to the left foot at -b2/2 +
                // S2.
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 - s4.S1, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 - x1, z1, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, z1, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, z, 0));
                p5 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2 + x, z, 0));
                p6 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2 + s3.S2, 0, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
                points.Add(new System.Windows.Point(p5.X, p5.Y));
                points.Add(new System.Windows.Point(p6.X, p6.Y));
            }


            return scaleMisure(points);

        }
        /// <summary>
        /// Builds the footing rectangle under an element, Bf wide and running from local Y -H down
        /// to -H - Hf. A Left-kind abutment anchors the left edge B1f beyond its base corner and
        /// extends right; a Right-kind abutment and a pier anchor the right edge B3f beyond their
        /// base corner and extend left. For example, a Left-kind abutment with b2 = 2, b1 = 1, B1f
        /// = 0.5, Bf = 5, H = 8 and Hf = 1 gives x from -3.5 to 1.5 and y from -8 to -9.
        /// </summary>
        List<System.Windows.Point> getFoundationsPoints(BridgeElement ab, int index0)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            ReferenceSystem r = new ReferenceSystem();
            r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index0), 0, 0);

            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;

            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f, -ab.H, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f, -ab.H - ab.Hf, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f + ab.Bf, -ab.H - ab.Hf, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f + ab.Bf, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f, -ab.H, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f, -ab.H - ab.Hf, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f - ab.Bf, -ab.H - ab.Hf, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f - ab.Bf, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            if (ab is Pier)
            {
                // The pier footing is measured from the right end of its base, b2/2 + b3, then out
                // by B3f.
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f, -ab.H, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f, -ab.H - ab.Hf, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f - ab.Bf, -ab.H - ab.Hf, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f - ab.Bf, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }

            return scaleMisure(points);

        }
        /// <summary>
        /// Builds the filled area under a span. The outline runs from the left element's origin
        /// along a half ellipse between the two springing points to the right element's origin,
        /// then up to the bridge Zlevel above both origins. The half-width is half the springing
        /// distance and the rise is s.f: springings at X = 10 and 30 give rx = 10 centred at 20,
        /// peaking at (20, f). The neighbours at index2 ± 1 must be BridgeElements.
        /// </summary>
        List<System.Windows.Point> getSpanPoints(Span s, int index2)
        {
            // The last DataList position has no following element, so the method returns a single
            // unscaled (0,0) point; renderPolygon needs more than one point and draws nothing.
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                return new List<System.Windows.Point>() {
                new System.Windows.Point(0,0),
                };
            }
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            BridgeElement bridgeElement1 = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement bridgeElement2 = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;

            // Overwrites the neighbours' shared ReferenceSystem origins with their
            // getOriginXElement positions; any later call that reads these origins sees these
            // values.
            bridgeElement1.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            bridgeElement2.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);



            Vector3 p0;
            p0 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
            points.Add(new System.Windows.Point(p0.X, p0.Y));


            Vector3 p1;
            // A Right-kind abutment on the left has its inner face at b2, and any other element at
            // b2/2; both are pulled back by the span's S1 to give the springing.
            if (bridgeElement1 is Abutment && (bridgeElement1 as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p1 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(bridgeElement1.b2 - s.S1, 0, 0));
            }
            else
            {
                p1 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(bridgeElement1.b2 / 2 - s.S1, 0, 0));
            }

            Vector3 p2;
            // Mirror case for the right neighbour: a Left-kind abutment's face is at -b2, any
            // other element's at -b2/2, and both move inward by S2.
            if (bridgeElement2 is Abutment && (bridgeElement2 as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p2 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-bridgeElement2.b2 + s.S2, 0, 0));
            }
            else
            {
                p2 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-bridgeElement2.b2 / 2 + s.S2, 0, 0));
            }

            float rx = (p2.X - p1.X) / 2;
            float rz = s.f;
            // The centre is built with Y 0, so the arch springs at model Y 0 whatever Y the
            // element origins hold.
            Vector3 p3 = new Vector3(p1.X + rx, 0, 0);
            // The angle overload sweeps theta from π down to 0, so the curve runs left to right
            // and continues from p0; vertexCount 100 gives about 51 points.
            points.AddRange(CreateEllipse(rx, rz, p3.X, p3.Y, 100, (float)Math.PI));

            Vector3 p4;
            p4 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));

            points.Add(new System.Windows.Point(p4.X, p4.Y));

            float z_Intradosso = 0;
            // The top edge of the fill is the bridge definition's Zlevel, at the same height above
            // both elements.
            z_Intradosso = Model.wizardBridge.GetBridgeDefinition().Zlevel;

            Vector3 p5;
            p5 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, z_Intradosso, 0));
            Vector3 p6;
            p6 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, z_Intradosso, 0));
            points.Add(new System.Windows.Point(p5.X, p5.Y));
            points.Add(new System.Windows.Point(p6.X, p6.Y));
            return scaleMisure(points);

        }

        /// <summary>
        /// Builds the arch ring as one closed band. An outer half ellipse, with springings Tb
        /// further out on each side and rise f + Tt, is traced left to right; the inner half
        /// ellipse, rise f, is traced right to left; the band closes at the inner left springing.
        /// For example, inner springings at 10 and 30 with Tb = 1 put the outer ones at 9 and 31,
        /// so the outer rx is 11 against an inner rx of 10.
        /// </summary>
        List<System.Windows.Point> getArchPoints(Span s, int index2)
        {
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                return new List<System.Windows.Point>() {
                new System.Windows.Point(0,0),
                };
            }
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            BridgeElement bridgeElement1 = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement bridgeElement2 = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;

            bridgeElement1.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            bridgeElement2.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);

            BridgeElement be = Model.wizardBridge.DataList.Last() as BridgeElement;



            Vector3 p1;
            // Outer springing on the left: the inner face minus S1, minus Tb more.
            if (bridgeElement1 is Abutment && (bridgeElement1 as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p1 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(bridgeElement1.b2 - s.S1 - s.Tb, 0, 0));
            }
            else
            {
                p1 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(bridgeElement1.b2 / 2 - s.S1 - s.Tb, 0, 0));
            }

            Vector3 p2;
            if (bridgeElement2 is Abutment && (bridgeElement2 as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p2 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-bridgeElement2.b2 + s.S2 + s.Tb, 0, 0));
            }
            else
            {
                p2 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-bridgeElement2.b2 / 2 + s.S2 + s.Tb, 0, 0));
            }

            float rx = (p2.X - p1.X) / 2;
            float rz = s.f + s.Tt;
            Vector3 p3 = new Vector3(p1.X + rx, 0, 0);
            // The extrados is traced with the default clockwise sweep, from π down to 0.
            points.AddRange(CreateEllipse(rx, rz, p3.X, p3.Y, 100, (float)Math.PI));

            // The springings are recomputed without Tb for the intrados.
            if (bridgeElement1 is Abutment && (bridgeElement1 as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p1 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(bridgeElement1.b2 - s.S1, 0, 0));
            }
            else
            {
                p1 = bridgeElement1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(bridgeElement1.b2 / 2 - s.S1, 0, 0));
            }
            if (bridgeElement2 is Abutment && (bridgeElement2 as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p2 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-bridgeElement2.b2 + s.S2, 0, 0));
            }
            else
            {
                p2 = bridgeElement2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-bridgeElement2.b2 / 2 + s.S2, 0, 0));
            }
            rx = (p2.X - p1.X) / 2;
            rz = s.f;
            p3 = new Vector3(p1.X + rx, 0, 0);
            // With clockwise false, theta runs from 0 up to π, so the inner curve goes right to
            // left and the band does not cross itself.
            points.AddRange(CreateEllipse(rx, rz, p3.X, p3.Y, 100, (float)Math.PI, false));




            // Repeats the inner left springing as the last vertex; renderPolygon then closes the
            // band back to the first outer point.
            points.Add(new System.Windows.Point(p1.X, p1.Y));



            return scaleMisure(points);

        }
        /// <summary>
        /// Same body outlines as getBridgeElementsPoints, but built through the element's own
        /// ReferenceSystem after Model.wizardBridge.setOriginBridgeElement2 has been called on it,
        /// instead of a fresh system placed by getOriginXElement. For the abutments the second and
        /// third points are both at b2/2, so the drawn shape is the same quadrilateral.
        /// </summary>
        List<System.Windows.Point> getBridgeElementsPoints2(BridgeElement ab, int index0)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            // Runs first so that ab.ReferenceSystem is in the state the model prepares for this
            // element; getFoundationsPoints2 then reads the same ReferenceSystem without preparing
            // it.
            Model.wizardBridge.setOriginBridgeElement2(ab);
            ReferenceSystem r = ab.ReferenceSystem;


            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;
            Vector3 p5;
            Vector3 p6;

            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2, 0, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2, 0, 0));
                p5 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1, -ab.H, 0));
                p6 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b3, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
                points.Add(new System.Windows.Point(p5.X, p5.Y));
                points.Add(new System.Windows.Point(p6.X, p6.Y));
            }
            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Right)
            {

                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2, 0, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2, 0, 0));
                p5 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.B - ab.b1, -ab.H, 0));
                p6 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b1, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
                points.Add(new System.Windows.Point(p5.X, p5.Y));
                points.Add(new System.Windows.Point(p6.X, p6.Y));
            }
            if (ab is Pier)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2, 0, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2, 0, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b1 - ab.b2 / 2, -ab.H, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }


            return scaleMisure(points);

        }

        /// <summary>
        /// Same footing rectangles as getFoundationsPoints, built through ab.ReferenceSystem as it
        /// stands. OnRender calls getBridgeElementsPoints2 on the same element just before this, so
        /// the reference system prepared there is the one used here.
        /// </summary>
        List<System.Windows.Point> getFoundationsPoints2(BridgeElement ab, int index0)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();


            ReferenceSystem r = ab.ReferenceSystem; 

            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;

            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f, -ab.H, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f, -ab.H - ab.Hf, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f + ab.Bf, -ab.H - ab.Hf, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f + ab.Bf, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f, -ab.H, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f, -ab.H - ab.Hf, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f - ab.Bf, -ab.H - ab.Hf, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f - ab.Bf, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }
            if (ab is Pier)
            {
                p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f, -ab.H, 0));
                p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f, -ab.H - ab.Hf, 0));
                p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f - ab.Bf, -ab.H - ab.Hf, 0));
                p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f - ab.Bf, -ab.H, 0));
                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
                points.Add(new System.Windows.Point(p3.X, p3.Y));
                points.Add(new System.Windows.Point(p4.X, p4.Y));
            }

            return scaleMisure(points);

        }
        /// <summary>
        /// Takes the pulvino outline from the model's getPulvinoPoints, keeps X and Y of each
        /// Vector3 and scales the result.
        /// </summary>
        List<System.Windows.Point> getPulvinoPoints2(BridgeElement ab)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            List<Vector3> punti = Model.wizardBridge.getPulvinoPoints(ab);

            foreach (Vector3 p in punti)
            {
                points.Add(new System.Windows.Point(p.X, p.Y));
            }

            return scaleMisure(points);

        }
        /// <summary>
        /// Builds the filled area under a span from the model's arch data. It starts at ground
        /// level under the left element, goes up to that element's Y 0 and across its pulvino top,
        /// follows the left intrados half (length L1i) and the right half (L2i), crosses the right
        /// pulvino, and ends at ground level under the right element. It reads be1 and be2
        /// ReferenceSystem origins without setting them, so the result depends on what earlier
        /// calls in the same pass left there.
        /// </summary>
        List<System.Windows.Point> getSpanIntradossoPoints(Span s, int index2)
        {
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                return new List<System.Windows.Point>() {
                new System.Windows.Point(0,0),
                };
            }
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            BridgeElement be1 = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement be2 = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;

            // Definizione dei punti per L1 L2
            Vector3 p1 = new Vector3(Model.wizardBridge.getCenterXSpanSX(s), Model.wizardBridge.getCenterZSpanIntradossoSX(s), 0);
            // p1 and p2 are the centres of the left and right intrados ellipses; X comes from the
            // span centre helpers and Z from the intrados helpers.
            Vector3 p2 = new Vector3(Model.wizardBridge.getCenterXSpanDX(s), Model.wizardBridge.getCenterZSpanIntradossoDX(s), 0);
            Vector3 p2i;
            Vector3 p3i;
            Vector3 p0i;

            // First vertex: ground level below the left element, at X = origin + ex, with the
            // height from getZlevelFromPoints at getOriginXElement2 of that element.
            p0i = new Vector3(be1.ReferenceSystem.Origin.X + be1.ex, Model.wizardBridge.getZlevelFromPoints(Model.wizardBridge.getOriginXElement2(index2 - 1)), be1.ReferenceSystem.Origin.Z);
            points.Add(new System.Windows.Point(p0i.X, p0i.Y));


            // Second vertex: the same ex offset at the element's local Y 0, which closes the
            // vertical edge from the ground.
            p0i = be1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(be1.ex, 0, 0));

            points.Add(new System.Windows.Point(p0i.X, p0i.Y));

            ReferenceSystem r = new ReferenceSystem();
            // Origin of the pulvino on be1's span side (flag false). The next two points lie on
            // the pulvino top, at ex and at the inner face minus S1.
            r.Origin = Model.wizardBridge.getPulvinoOrigin2(be1, false);

            // A Right-kind abutment's face is at b2 and any other element's at b2/2, as in the
            // other span builders.
            if (be1 is Abutment && (be1 as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                p2i = r.GetVector3InGlobalReferenceSystem(new Vector3(be1.ex, 0, 0));
                p3i = r.GetVector3InGlobalReferenceSystem(new Vector3(be1.b2 - s.S1 + be1.ex, 0, 0));
            }
            else
            {
                p2i = r.GetVector3InGlobalReferenceSystem(new Vector3(be1.ex, 0, 0));
                p3i = r.GetVector3InGlobalReferenceSystem(new Vector3(be1.b2 / 2 - s.S1 + be1.ex, 0, 0));
            }
            points.Add(new System.Windows.Point(p2i.X, p2i.Y));
            points.Add(new System.Windows.Point(p3i.X, p3i.Y));


            float rx = s.RxIntradossoSX;
            float rz = s.RzIntradossoSX;
            // Left half: the parameter runs from -L1i up to 0 around centre p1, so the curve
            // continues from p3i towards the crown.
            points.AddRange(CreateEllipse(s.L1i, rx, rz, p1.X, p1.Y, 100, true, true));
            EventLoggerAndDebug.Logger.Log("assex = " + rx.ToString());
            Console.WriteLine("assex  = " + rx.ToString());
            rx = s.RxIntradossoDX;
            rz = s.RzIntradossoDX;
            // Right half: the parameter runs from 0 to L2i around centre p2, still left to right.
            points.AddRange(CreateEllipse(s.L2i, rx, rz, p2.X, p2.Y, 100, false, true));

            // Origin of the pulvino on be2's span side (flag true); the inner point comes before
            // the ex point so the outline keeps running rightwards.
            r.Origin = Model.wizardBridge.getPulvinoOrigin2(be2, true);
            if (be2 is Abutment && (be2 as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                p2i = r.GetVector3InGlobalReferenceSystem(new Vector3(-be2.b2 + s.S2 + be2.ex, 0, 0));
                p3i = r.GetVector3InGlobalReferenceSystem(new Vector3(be2.ex, 0, 0));
            }
            else
            {
                p2i = r.GetVector3InGlobalReferenceSystem(new Vector3(-(be2.b2 / 2) + s.S2 + be2.ex, 0, 0));
                p3i = r.GetVector3InGlobalReferenceSystem(new Vector3(be2.ex, 0, 0));
            }

            points.Add(new System.Windows.Point(p2i.X, p2i.Y));
            points.Add(new System.Windows.Point(p3i.X, p3i.Y));


            // Last vertex: ground level below the right element; renderPolygon closes back to the
            // first ground point.
            p0i = new Vector3(be2.ReferenceSystem.Origin.X + be2.ex, Model.wizardBridge.getZlevelFromPoints(Model.wizardBridge.getOriginXElement2(index2 + 1)), be2.ReferenceSystem.Origin.Z);
            points.Add(new System.Windows.Point(p0i.X, p0i.Y));
            return scaleMisure(points);

        }

        /// <summary>
        /// Builds the arch ring from the model's intrados and extrados data. The left and right
        /// intrados halves are traced left to right, then the right and left extrados halves right
        /// to left, so the four half ellipses form one closed band. Each half uses 500 steps, about
        /// 501 points. The extrados halves keep the intrados X centres but take their Z centres
        /// from the Estradosso helpers.
        /// </summary>
        List<System.Windows.Point> getArchPoints2(Span s, int index2)
        {
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                return new List<System.Windows.Point>() {
                new System.Windows.Point(0,0),
                };
            }
            List<System.Windows.Point> points = new List<System.Windows.Point>();

            // Definizione dei punti per L1 L2
            Vector3 p1 = new Vector3(Model.wizardBridge.getCenterXSpanSX(s), Model.wizardBridge.getCenterZSpanIntradossoSX(s), 0);
            Vector3 p2 = new Vector3(Model.wizardBridge.getCenterXSpanDX(s), Model.wizardBridge.getCenterZSpanIntradossoDX(s), 0);

            // calcolo l'arco
            float rx = s.RxIntradossoSX;
            float rz = s.RzIntradossoSX;
            points.AddRange(CreateEllipse(s.L1i, rx, rz, p1.X, p1.Y, 500, true, true));
            rx = s.RxIntradossoDX;
            rz = s.RzIntradossoDX;
            points.AddRange(CreateEllipse(s.L2i, rx, rz, p2.X, p2.Y, 500, false, true));
            p1 = new Vector3(Model.wizardBridge.getCenterXSpanSX(s), Model.wizardBridge.getCenterZSpanEstradossoSX(s), 0);
            p2 = new Vector3(Model.wizardBridge.getCenterXSpanDX(s), Model.wizardBridge.getCenterZSpanEstradossoDX(s), 0);
            rx = s.RxEstradossoDX;
            rz = s.RzEstradossoDX;
            // With isclockwise false the sweep is reversed: the right extrados runs from L2e back
            // to 0, and the left one from 0 back to -L1e.
            points.AddRange(CreateEllipse(s.L2e, rx, rz, p2.X, p2.Y, 500, false, false));
            rx = s.RxEstradossoSX;
            rz = s.RzEstradossoSX;
            points.AddRange(CreateEllipse(s.L1e, rx, rz, p1.X, p1.Y, 500, true, false));

            return scaleMisure(points);

        }
        /// <summary>
        /// Fills a brown rectangle for passive thrust on the left side of an element, only when
        /// SpintaPassivaSX is set. Its width is LateralRestraintWidth plus B1f. Its height Hsp1 is
        /// capped at H + dz + Hf, where dz is the ground level at the element origin: Hsp1 = 15
        /// with H = 8, Hf = 2 and dz = 1 becomes 11. A null object or a non-BridgeElement draws
        /// nothing.
        /// </summary>
        void renderLateralRestraintSX2(DrawingContext dc, int index, object obj, Pen outline)
        {
            if (obj == null)
                return;
            if (obj is BridgeElement)
            {

                float thick = Model.wizardBridge.LateralRestraintWidth;
                BridgeElement el = obj as BridgeElement;

                ReferenceSystem r = new ReferenceSystem();

                float appo2 = el.Hsp1;
                // The origin takes the ground level at the element's getOriginXElement2 position
                // as its Y; dz below is the same value.
                r.Origin = new Vector3(Model.wizardBridge.getOriginXElement2(index), Model.wizardBridge.getZlevelFromPoints(Model.wizardBridge.getOriginXElement2(index)), 0);
                float dz = Model.wizardBridge.getZlevelFromPoints(Model.wizardBridge.getOriginXElement2(index));

                if (appo2 > (el.H + dz + el.Hf))
                {
                    appo2 = (el.H + dz + el.Hf);
                }

                Vector3 p1;
                Vector3 p2;
                Vector3 p3;
                Vector3 p4;

                List<System.Windows.Point> points = new List<System.Windows.Point>();
                // Right-kind abutment: the rectangle hangs from the ground-level origin down by H
                // + Hf + dz, so the capped Hsp1 does not set its height.
                if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Right)
                {
                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf - dz, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, -el.H - el.Hf - dz, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, 0, 0));

                    points.Add(new System.Windows.Point(p1.X, p1.Y));
                    points.Add(new System.Windows.Point(p2.X, p2.Y));
                    points.Add(new System.Windows.Point(p3.X, p3.Y));
                    points.Add(new System.Windows.Point(p4.X, p4.Y));

                    // This branch scales the whole list at once; the other branches scale each
                    // corner with the single-point overload.
                    List<System.Windows.Point> points2 = scaleMisure(points);
                    if (el.SpintaPassivaSX)
                        renderPolygon(dc, points2, Brushes.Brown, outline);
                    return;
                }
                else if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Left)
                {
                    // The Left-kind and pier branches replace the origin with one at Y 0: the
                    // element X plus the left abutment's B1f, moved back to the element's left
                    // face by b2 (abutment) or b2/2 (pier).
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f - el.b2, 0, 0);

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    // The rectangle starts at the footing base, -H - Hf, and rises by the capped
                    // height appo2.
                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, -el.H - el.Hf, 0));


                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));


                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);
                    if (el.SpintaPassivaSX)
                        renderPolygon(dc, points, Brushes.Brown, outline);

                    return;
                }
                else if (el is Pier)
                {
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f - el.b2 / 2, 0, 0);

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, -el.H - el.Hf, 0));


                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);
                    if (el.SpintaPassivaSX)
                        renderPolygon(dc, points, Brushes.Brown, outline);

                }
            }
        }
        /// <summary>
        /// Right-side counterpart of renderLateralRestraintSX2. The rectangle extends right by
        /// LateralRestraintWidth plus B3f and rises by Hsp2, capped at H + Zlevel + Hf using the
        /// bridge definition's Zlevel. It is drawn only when SpintaPassivaDX is set.
        /// </summary>
        void renderLateralRestraintDX2(DrawingContext dc, int index, object obj, Pen outline)
        {
            if (obj == null)
                return;
            if (obj is BridgeElement)
            {
                float thick = Model.wizardBridge.LateralRestraintWidth;
                BridgeElement el = obj as BridgeElement;
                ReferenceSystem r = new ReferenceSystem();

                float appo2 = el.Hsp2;
                r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f, 0, 0);

                float dz = Model.wizardBridge.GetBridgeDefinition().Zlevel;
                if (appo2 > (el.H + dz + el.Hf))
                {
                    appo2 = (el.H + dz + el.Hf);
                }


                Vector3 p1;
                Vector3 p2;
                Vector3 p3;
                Vector3 p4;

                // The points used by the renderer
                List<System.Windows.Point> points = new List<System.Windows.Point>();


                // Each branch moves the origin to the element's right face: b2 further for a
                // Right-kind abutment, no shift for a Left-kind one, and b2/2 for a pier.
                if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Right)
                {
                    // Set the ReferenceSystem of the bridge element that will be used to find the dimensions of the abutments and piers
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f + el.b2, 0, 0);


                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    // From the footing base, -H - Hf, up by the capped appo2, then out to the
                    // right.
                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, -el.H - el.Hf, 0));

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);

                    if (el.SpintaPassivaDX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                    return;
                }
                if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Left)
                {
                    // Set the ReferenceSystem of the bridge element that will be used to find the dimensions of the abutments and piers
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f, 0, 0);

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, -el.H - el.Hf, 0));

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);


                    if (el.SpintaPassivaDX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                    return;
                }
                else if (el is Pier)
                {
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f + el.b2 / 2, 0, 0);

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, -el.H - el.Hf, 0));

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);
                    if (el.SpintaPassivaDX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                }
            }
        }
        /// <summary>
        /// Polyline through the model's getIntersezioneRinfianco points for this element, scaled;
        /// OnRender draws it in red over the pulvino.
        /// </summary>
        List<System.Windows.Point> getRinfiancoLine2(BridgeElement ab)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            List<Vector3> punti = Model.wizardBridge.getIntersezioneRinfianco(ab);
            foreach (Vector3 p in punti)
            {
                points.Add(new System.Windows.Point(p.X, p.Y));
            }
            return scaleMisure(points);
        }
        /// <summary>
        /// One point per BridgeElement, at its getOriginXElement2 X and at the ballast level the
        /// model gives there, joined in DataList order. Spans and other entries add nothing; with
        /// fewer than two elements renderLine draws nothing.
        /// </summary>
        List<System.Windows.Point> getBallastLines()
        {
            BridgeDefinition bd = Model.wizardBridge.GetBridgeDefinition();


            List<System.Windows.Point> points = new List<System.Windows.Point>();


            foreach (object s in Model.wizardBridge.DataList)
            {
                if (s is BridgeElement)
                {
                    int index = Model.wizardBridge.getIndexOfElement(s);
                    //aggiungo i punti di intersezione
                    points.Add(new System.Windows.Point(Model.wizardBridge.getOriginXElement2(index), Model.wizardBridge.getBallastlevelFromPoints(Model.wizardBridge.getOriginXElement2(index))));


                }
            }

            return scaleMisure(points);
        }
        /// <summary>
        /// Arrow along +X from the bridge definition origin: a shaft 160 units long and two barbs
        /// that start 15 units back from the tip, 10 units to each side. p2, p4 and p6 are the same
        /// tip, so the polyline goes out, down one barb, back to the tip, down the other barb and
        /// back.
        /// </summary>
        List<System.Windows.Point> getXaxisLine()
        {
            BridgeDefinition bd = Model.wizardBridge.GetBridgeDefinition();

            List<System.Windows.Point> points = new List<System.Windows.Point>();

            System.Windows.Point p1 = new System.Windows.Point(bd.Origin.X, bd.Origin.Y);
            System.Windows.Point p2 = new System.Windows.Point(bd.Origin.X + 160, bd.Origin.Y);
            System.Windows.Point p3 = new System.Windows.Point(bd.Origin.X + 145, bd.Origin.Y + 10);
            System.Windows.Point p4 = new System.Windows.Point(bd.Origin.X + 160, bd.Origin.Y);
            System.Windows.Point p5 = new System.Windows.Point(bd.Origin.X + 145, bd.Origin.Y - 10);
            System.Windows.Point p6 = new System.Windows.Point(bd.Origin.X + 160, bd.Origin.Y);
            points.Add(p1);
            points.Add(p2);
            points.Add(p3);
            points.Add(p4);
            points.Add(p5);
            points.Add(p6);
            return scaleMisure(points);
        }
        /// <summary>
        /// Same arrow along +Y, with the barbs offset 10 units in X.
        /// </summary>
        List<System.Windows.Point> getYaxisLine()
        {
            BridgeDefinition bd = Model.wizardBridge.GetBridgeDefinition();

            List<System.Windows.Point> points = new List<System.Windows.Point>();

            System.Windows.Point p1 = new System.Windows.Point(bd.Origin.X, bd.Origin.Y);
            System.Windows.Point p2 = new System.Windows.Point(bd.Origin.X, bd.Origin.Y + 160);
            System.Windows.Point p3 = new System.Windows.Point(bd.Origin.X + 10, bd.Origin.Y + 145);
            System.Windows.Point p4 = new System.Windows.Point(bd.Origin.X, bd.Origin.Y + 160);
            System.Windows.Point p5 = new System.Windows.Point(bd.Origin.X - 10, bd.Origin.Y + 145);
            System.Windows.Point p6 = new System.Windows.Point(bd.Origin.X, bd.Origin.Y + 160);
            points.Add(p1);
            points.Add(p2);
            points.Add(p3);
            points.Add(p4);
            points.Add(p5);
            points.Add(p6);
            return scaleMisure(points);
        }
        /// <summary>
        /// Polyline for one backfill level, chosen by j: 1 gives Z1, 2 gives Z2 and 3 gives Z3; any
        /// other j leaves (0,0) points. Returns null when the model has no elevations, and
        /// renderLine accepts null.
        /// </summary>
        List<System.Windows.Point> getBackfillLines(int j)
        {
            Elevations elevations = Model.wizardBridge.GetBridgeElevations();
            if (elevations == null)
            {
                return null;
            }
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            // A single elevation gives a horizontal line from its X across the full bridge length
            // from getLenghtBridge.
            if (elevations.elevations.Count == 1)
            {
                float lenght = Model.wizardBridge.getLenghtBridge();
                var e = elevations.elevations[0];
                System.Windows.Point p1 = new System.Windows.Point(0, 0);
                System.Windows.Point p2 = new System.Windows.Point(0, 0);
                switch (j)
                {
                    case 1:
                        p1 = new System.Windows.Point(e.X, e.Z1);
                        p2 = new System.Windows.Point(e.X + lenght, e.Z1);
                        break;
                    case 2:
                        p1 = new System.Windows.Point(e.X, e.Z2);
                        p2 = new System.Windows.Point(e.X + lenght, e.Z2);
                        break;
                    case 3:
                        p1 = new System.Windows.Point(e.X, e.Z3);
                        p2 = new System.Windows.Point(e.X + lenght, e.Z3);
                        break;
                }
                points.Add(p1);
                points.Add(p2);
            }
            else
            {

                // With several elevations, the X of each elevation object returned by
                // GetBridgeElevations is overwritten with its section abscissa, so anything that
                // later reads those X values sees these abscissae. The abscissa list needs at
                // least as many items as there are elevations.
                List<float> xHorizontalElevations = Model.wizardBridge.getAbscissaElevationSections();

                for (int e = 0; e < elevations.elevations.Count; e++)
                {
                    elevations.elevations[e].X = xHorizontalElevations[e];
                }

                // Each neighbouring pair adds two points, and one pair's end equals the next
                // pair's start, so renderLine draws a continuous line with zero-length joins;
                // three elevations give four points.
                for (int i = 0; i < (elevations.elevations.Count - 1); i++)
                {
                    var e = elevations.elevations[i];
                    var e2 = elevations.elevations[i + 1];


                    System.Windows.Point p1 = new System.Windows.Point(0, 0);
                    System.Windows.Point p2 = new System.Windows.Point(0, 0);
                    switch (j)
                    {
                        case 1:
                            p1 = new System.Windows.Point(e.X, e.Z1);
                            p2 = new System.Windows.Point(e2.X, e2.Z1);
                            break;
                        case 2:
                            p1 = new System.Windows.Point(e.X, e.Z2);
                            p2 = new System.Windows.Point(e2.X, e2.Z2);
                            break;
                        case 3:
                            p1 = new System.Windows.Point(e.X, e.Z3);
                            p2 = new System.Windows.Point(e2.X, e2.Z3);
                            break;
                    }
                    points.Add(p1);
                    points.Add(p2);
                }
            }


            return scaleMisure(points);

        }
        /// <summary>
        /// Two-point line for an abutment. It runs from the model's tangency point between the
        /// adjacent extrados half arch and a line at the abutment's beta angle back to the
        /// abutment's local X 0. The start height is punto.Y minus punto.X times beta in radians:
        /// punto = (4, 6) with beta = 10 gives about 5.30. A pier or any other element yields a
        /// single (0,0) point.
        /// </summary>
        List<System.Windows.Point> getRinfiancoLine(BridgeElement be, int index)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            if (be is Abutment && (be as Abutment).AbutmentKind == kindOfAbutment.Right)
            {
                // Right-kind abutment: uses the span after it, lato true and beta2; the tangency X
                // is half the intrados length plus this abutment's B.
                Span s3 = Model.wizardBridge.DataList[index + 1] as Span;
                bool lato = true;
                float beta = be.beta2;
                float rx = s3.RxEstradosso;
                float rz = s3.RzEstradosso;

                float zExtradosso = s3.f + s3.Tt;
                float zIntrados = s3.f;
                float L = s3.Lintradosso;
                float xIntradosso = (s3.Lintradosso / 2) + be.B;
                float zIntradosso = s3.Dz;
                Vector3 punto = Model.wizardBridge.CalcolaPuntoDiTangenzaSemiarcoConRettaInclinata(xIntradosso, zIntradosso, zExtradosso, beta, rx, rz, lato);
                Vector3 p1 = be.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, punto.Y - punto.X * (beta * (float)Math.PI / 180), 0));
                Vector3 p2 = be.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(punto.X, punto.Y, 0));

                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
            }
            else if (be is Abutment && (be as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                // Left-kind abutment: uses the span before it, lato false and beta1. B and the
                // reference system of the second point come from the element two positions back,
                // on the far side of that span.
                Span s = Model.wizardBridge.DataList[index - 1] as Span;
                bool lato = false;
                float beta = be.beta1;
                float rx = s.RxEstradosso;
                float rz = s.RzEstradosso;

                float zExtradosso = s.f + s.Tt;
                float zIntrados = s.f;
                float L = s.Lintradosso;

                BridgeElement be2 = Model.wizardBridge.DataList[index - 2] as BridgeElement;

                float xIntradosso = (s.Lintradosso / 2) + be2.B;
                float zIntradosso = s.Dz;
                Vector3 punto = Model.wizardBridge.CalcolaPuntoDiTangenzaSemiarcoConRettaInclinata(xIntradosso, zIntradosso, zExtradosso, beta, rx, rz, lato);
                Vector3 p1 = be.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, punto.Y - punto.X * (beta * (float)Math.PI / 180), 0));
                Vector3 p2 = be2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(punto.X, punto.Y, 0));

                points.Add(new System.Windows.Point(p1.X, p1.Y));
                points.Add(new System.Windows.Point(p2.X, p2.Y));
            }
            else if (be is Pier)
            {
                Span s = Model.wizardBridge.DataList[index - 1] as Span;
                Span s3 = Model.wizardBridge.DataList[index + 1] as Span;


                points.Add(new System.Windows.Point(0, 0));
            }
            else points.Add(new System.Windows.Point(0, 0));



            return scaleMisure(points);

        }


        /// <summary>
        /// Fills and outlines one closed path through all the points, adding a last segment back to
        /// the first point. A single-point list, such as the (0,0) returned for the last DataList
        /// position, draws nothing, and so does an empty list.
        /// </summary>
        void renderPolygon(DrawingContext dc, List<System.Windows.Point> points, System.Windows.Media.Brush fillColor, Pen outline)
        {
            // Draw the polygon
            if (points.Count > 1)
            {
                PathFigure figure = new PathFigure();
                figure.StartPoint = points[0];
                PathSegmentCollection segments = new PathSegmentCollection();
                for (int i = 1; i < points.Count; i++)
                {
                    segments.Add(new LineSegment(points[i], true));
                }

                segments.Add(new LineSegment(points[0], true));
                figure.Segments = segments;
                PathGeometry g = new PathGeometry();
                g.Figures.Add(figure);
                dc.DrawGeometry(fillColor, outline, g);
            }
        }
        /// <summary>
        /// Draws an open polyline, one segment per consecutive pair; null, empty and single-point
        /// lists draw nothing.
        /// </summary>
        void renderLine(DrawingContext dc, List<System.Windows.Point> points, Pen outline)
        {
            if (points == null)
                return;
            for (int i = 0; i < points.Count - 1; i++)
            {
                dc.DrawLine(outline, points[i], points[i + 1]);

            }
        }

        /// <summary>
        /// Same passive-thrust rectangle as renderLateralRestraintSX2, but the origin stays at Y 0:
        /// it is the element X from getOriginXElement plus the left abutment's B1f. dz is the
        /// bridge Zlevel and is used only in the height cap.
        /// </summary>
        void renderLateralRestraintSX(DrawingContext dc, int index, object obj, Pen outline)
        {
            if (obj == null)
                return;
            if (obj is BridgeElement)
            {
                float thick = Model.wizardBridge.LateralRestraintWidth;
                BridgeElement el = obj as BridgeElement;


                ReferenceSystem r = new ReferenceSystem();

                float appo2 = el.Hsp1;
                r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f, 0, 0);

                float dz = Model.wizardBridge.GetBridgeDefinition().Zlevel;

                if (appo2 > (el.H + dz + el.Hf))
                {
                    appo2 = (el.H + dz + el.Hf);
                }

                Vector3 p1;
                Vector3 p2;
                Vector3 p3;
                Vector3 p4;

                List<System.Windows.Point> points = new List<System.Windows.Point>();

                // A Right-kind abutment keeps the unshifted origin; the Left-kind and pier
                // branches move it to the left face by b2 or b2/2.
                if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Right)
                {
                    // The rectangle runs from the footing base up by appo2, and from the face out
                    // to the left by LateralRestraintWidth plus B1f.
                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, -el.H - el.Hf, 0));

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);

                    if (el.SpintaPassivaSX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                    return;
                }
                else if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Left)
                {
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f - el.b2, 0, 0);

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, -el.H - el.Hf, 0));


                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);




                    if (el.SpintaPassivaSX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                    return;
                }
                else if (el is Pier)
                {
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f - el.b2 / 2, 0, 0);

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(-thick - el.B1f, -el.H - el.Hf, 0));


                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);

                    if (el.SpintaPassivaSX)
                        renderPolygon(dc, points, Brushes.Brown, outline);

                }
            }
        }
        /// <summary>
        /// Right-side counterpart using Hsp2, SpintaPassivaDX and B3f, with the height capped
        /// against the bridge Zlevel. The origin moves to the right face: b2 for a Right-kind
        /// abutment, no shift for a Left-kind one, b2/2 for a pier.
        /// </summary>
        void renderLateralRestraintDX(DrawingContext dc, int index, object obj, Pen outline)
        {
            if (obj == null)
                return;
            if (obj is BridgeElement)
            {
                float thick = Model.wizardBridge.LateralRestraintWidth;
                BridgeElement el = obj as BridgeElement;
                ReferenceSystem r = new ReferenceSystem();

                float appo2 = el.Hsp2;
                r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f, 0, 0);

                float dz = Model.wizardBridge.GetBridgeDefinition().Zlevel;
                if (appo2 > (el.H + dz + el.Hf))
                {
                    appo2 = (el.H + dz + el.Hf);
                }


                Vector3 p1;
                Vector3 p2;
                Vector3 p3;
                Vector3 p4;

                // The points used by the renderer
                List<System.Windows.Point> points = new List<System.Windows.Point>();


                if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Right)
                {
                    // Set the ReferenceSystem of the bridge element that will be used to find the dimensions of the abutments and piers
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f + el.b2, 0, 0);


                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, -el.H - el.Hf, 0));

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);

                    if (el.SpintaPassivaDX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                    return;
                }
                if (el is Abutment && (el as Abutment).AbutmentKind == kindOfAbutment.Left)
                {
                    // Set the ReferenceSystem of the bridge element that will be used to find the dimensions of the abutments and piers
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f, 0, 0);

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, -el.H - el.Hf, 0));

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);


                    if (el.SpintaPassivaDX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                    return;
                }
                else if (el is Pier)
                {
                    r.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f + el.b2 / 2, 0, 0);

                    p1 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, -el.H - el.Hf, 0));
                    p2 = r.GetVector3InGlobalReferenceSystem(new Vector3(0, appo2 - el.H - el.Hf, 0));
                    p3 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, appo2 - el.H - el.Hf, 0));
                    p4 = r.GetVector3InGlobalReferenceSystem(new Vector3(thick + el.B3f, -el.H - el.Hf, 0));

                    System.Windows.Point p1m;
                    System.Windows.Point p2m;
                    System.Windows.Point p3m;
                    System.Windows.Point p4m;

                    p1m = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    p2m = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    p3m = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    p4m = scaleMisure(new System.Windows.Point(p4.X, p4.Y));

                    points.Add(p1m);
                    points.Add(p2m);
                    points.Add(p3m);
                    points.Add(p4m);

                    if (el.SpintaPassivaDX)
                        renderPolygon(dc, points, Brushes.Brown, outline);
                }
            }
        }

        /// <summary>
        /// Writes a label for each DataList item: AB1 for a Right-kind abutment, AB2 for any other
        /// abutment, P plus index/2 for a pier and S plus index/2 for a span. A pier at position 4
        /// reads P2 and a span at 3 reads S1. Anchors are model points passed through scaleMisure,
        /// and each text is shifted left by half its width so it is centred there.
        /// </summary>
        void renderText(DrawingContext dc, int index, object obj, System.Windows.Media.Brush brush)
        {
            if (obj == null)
                return;

            FormattedText text;
            System.Windows.Point p2;
            float appo = 0;
            if (obj is Abutment)
            {
                Abutment el = obj as Abutment;
                if (el.AbutmentKind == kindOfAbutment.Right)
                {
                    // AB1 is anchored at this abutment's origin plus b2/2 plus its own B1f.
                    appo = el.B1f;
                    text = new FormattedText("AB1", CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                    12, brush);
                    System.Windows.Shapes.Line line;

                    Vector3 o = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);

                    p2 = scaleMisure(new System.Windows.Point(o.X + (el.b2 / 2) + appo, o.Y));

                    FormattedText text2 = new FormattedText("0", CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                    9, Brushes.White);

                    // Also writes a small white 0, anchored 20 units left of and 10 units above
                    // the origin.
                    System.Windows.Point p3 = scaleMisure(new System.Windows.Point(o.X - 20, o.Y + 10));

                    dc.DrawText(text2, p3);
                }
                else
                {
                    // AB2 is anchored at the origin minus b2/2, plus the left abutment's B1f.
                    appo = Model.wizardBridge.GetBridgeLeftAbutment().B1f;
                    text = new FormattedText("AB2", CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                    12, brush);
                    Vector3 o = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);
                    p2 = scaleMisure(new System.Windows.Point(o.X - (el.b2 / 2) + appo, o.Y));

                }
                // DrawText puts the text's top-left corner at the point, so labels anchored at
                // model Y 0 sit just below that line.
                System.Windows.Point p1 = new System.Windows.Point(p2.X - text.Width / 2, p2.Y);
                dc.DrawText(text, p1);
            }
            if (obj is Pier)
            {
                // Integer division: positions 4 and 5 both give 2.
                int i = index / 2;
                appo = Model.wizardBridge.GetBridgeLeftAbutment().B1f;
                text = new FormattedText("P" + i.ToString(), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                12, brush);
                Vector3 o = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);
                p2 = scaleMisure(new System.Windows.Point(o.X + appo, o.Y));
                System.Windows.Point p1 = new System.Windows.Point(p2.X - text.Width / 2, p2.Y);
                dc.DrawText(text, p1);
            }
            if (obj is Span)
            {
                int i = index / 2;
                appo = Model.wizardBridge.GetBridgeLeftAbutment().B1f;

                Span s = obj as Span;
                // The span label is placed at the span origin minus half its length L, plus the
                // left abutment's B1f, and 100 units above the bridge Zlevel.
                float x = Model.wizardBridge.getOriginXElement(index) - (s.L) / 2 + appo;
                float z = Model.wizardBridge.GetBridgeDefinition().Zlevel + 100;
                text = new FormattedText("S" + i.ToString(), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Calibri"),
                12, Brushes.White);
                p2 = scaleMisure(new System.Windows.Point(x, z));
                System.Windows.Point p1 = new System.Windows.Point(p2.X - text.Width / 2, p2.Y);

                dc.DrawText(text, p1);
            }
        }
        /// <summary>
        /// Draws the single span dimension chosen by spanQuote. p1 and p2 are the inner faces of
        /// the left and right elements (b2 or b2/2 from their origins), shifted by the left
        /// abutment's B1f; the heights use the span's own values. The neighbours' ReferenceSystem
        /// origins are overwritten with their getOriginXElement positions.
        /// </summary>
        void renderQuoteSpan(DrawingContext dc, Span s, int index2, System.Windows.Media.Brush brush, Pen outline)
        {
            BridgeElement be1 = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement be2 = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;
           
            be1.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            be2.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);

            Vector3 p1;
            if (be1 is Abutment && (be1 as Abutment).AbutmentKind == kindOfAbutment.Right)
                p1 = be1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f + be1.b2, 0, 0));
            else
                p1 = be1.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f + be1.b2 / 2, 0, 0));

            Vector3 p2;
            if (be2 is Abutment && (be2 as Abutment).AbutmentKind == kindOfAbutment.Left)
                p2 = be2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f - be2.b2, 0, 0));
            else
                p2 = be2.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f - be2.b2 / 2, 0, 0));


            // L lies between the two faces at Y 0; f and Tt are vertical at the midpoint; Tb, S1
            // and S2 are horizontal at height Tb beside the faces.
            switch (this.spanQuote)
            {
                case BridgeSpanQuote.DefinitionL:
                    Quote(dc, brush, outline, 10, 10, "L", new System.Windows.Point(p1.X, 0), new System.Windows.Point(p2.X, 0));
                    break;

                case BridgeSpanQuote.DefinitionF:
                    Quote(dc, brush, outline, 10, 10, "f",
                        new System.Windows.Point((p1.X + p2.X) / 2, 0), new System.Windows.Point((p1.X + p2.X) / 2, s.f));
                    break;
                case BridgeSpanQuote.DefinitionTB:
                    Quote(dc, brush, outline, 10, 10, "Tb",
                    new System.Windows.Point(p1.X - s.S1 - s.Tb, s.Tb), new System.Windows.Point(p1.X - s.S1, s.Tb));
                    break;
                case BridgeSpanQuote.DefinitionTT:
                    Quote(dc, brush, outline, 10, 10, "Tt",
                    new System.Windows.Point((p1.X + p2.X) / 2, s.f), new System.Windows.Point((p1.X + p2.X) / 2, s.f + s.Tt));
                    break;
                case BridgeSpanQuote.DefinitionS1:
                    Quote(dc, brush, outline, 10, 10, "S1", new System.Windows.Point(p1.X - s.S1, s.Tb), new System.Windows.Point(p1.X, s.Tb));
                    break;
                case BridgeSpanQuote.DefinitionS2:
                    Quote(dc, brush, outline, 10, 10, "S2", new System.Windows.Point(p2.X, s.Tb), new System.Windows.Point(p2.X + s.S2, s.Tb));
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Draws the single element dimension chosen by bridgeElementQuote. x is the element's
        /// top-left corner: the origin plus the left abutment's B1f, minus b2 for a Left-kind
        /// abutment or b2/2 for a pier, unchanged for a Right-kind abutment. Vertical quotes run
        /// down from Y 0 (H) or up from the footing base at x ∓ B (Hsp1, Hsp2, Hf); horizontal ones
        /// lie at half the body height (b1, b2, b3) or half the footing depth (b1f, b3f).
        /// </summary>
        void renderQuoteBridgeElement(DrawingContext dc, BridgeElement ab, int index2, System.Windows.Media.Brush brush, Pen outline)
        {
            // Overwrites the element's shared ReferenceSystem origin, as the span builders do for
            // neighbours.
            ab.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2), 0, 0);


            float x = Model.wizardBridge.GetBridgeLeftAbutment().B1f + ab.ReferenceSystem.Origin.X;

            if (ab is Abutment && (ab as Abutment).AbutmentKind == kindOfAbutment.Left)
            {
                x = x - ab.b2;
            }
            else if (ab is Pier)
            {
                x = x - ab.b2 / 2;
            }
            switch (this.bridgeElementQuote)
            {
                case BridgeElementQuote.DefinitionHbridgeElement:
                    Quote(dc, brush, outline, 10, 10, "H", new System.Windows.Point(x, 0), new System.Windows.Point(x, -ab.H));
                    break;

                case BridgeElementQuote.DefinitionHsp1:
                    Quote(dc, brush, outline, 10, 10, "Hsp1", new System.Windows.Point(x - ab.B, -ab.H - ab.Hf), new System.Windows.Point(x - ab.B, -ab.H - ab.Hf + ab.Hsp1));
                    break;
                case BridgeElementQuote.DefinitionHsp2:
                    Quote(dc, brush, outline, 10, 10, "Hsp2", new System.Windows.Point(x + ab.B, -ab.H - ab.Hf), new System.Windows.Point(x + ab.B, -ab.H - ab.Hf + ab.Hsp2));
                    break;
                case BridgeElementQuote.DefinitionHf:
                    Quote(dc, brush, outline, 10, 10, "Hf", new System.Windows.Point(x - ab.B, -ab.H - ab.Hf), new System.Windows.Point(x - ab.B, -ab.H));
                    break;
                case BridgeElementQuote.DefinitionB1f:
                    Quote(dc, brush, outline, 10, 10, "b1f", new System.Windows.Point(x - ab.b1 - ab.B1f, -ab.H - ab.Hf / 2), new System.Windows.Point(x - ab.b1, -ab.H - ab.Hf / 2));
                    break;
                case BridgeElementQuote.DefinitionB3f:
                    Quote(dc, brush, outline, 10, 10, "b3f", new System.Windows.Point(x + ab.b2 + ab.b3, -ab.H - ab.Hf / 2), new System.Windows.Point(x + ab.b2 + ab.b3 + ab.B3f, -ab.H - ab.Hf / 2));
                    break;
                case BridgeElementQuote.DefinitionB1:
                    Quote(dc, brush, outline, 10, 10, "b1", new System.Windows.Point(x - ab.b1, -ab.H / 2), new System.Windows.Point(x, -ab.H / 2));
                    break;
                case BridgeElementQuote.DefinitionB2:
                    Quote(dc, brush, outline, 10, 10, "b2", new System.Windows.Point(x, -ab.H / 2), new System.Windows.Point(x + ab.b2, -ab.H / 2));
                    break;
                case BridgeElementQuote.DefinitionB3:
                    Quote(dc, brush, outline, 10, 10, "b3", new System.Windows.Point(x + ab.b2, -ab.H / 2), new System.Windows.Point(x + ab.b2 + ab.b3, -ab.H / 2));
                    break;


                default:
                    break;
            }
        }
        /// <summary>
        /// Draws a dimension line between two model points, with ticks at both ends and a label at
        /// the midpoint. The ticks are built in model units before scaling, so they shrink and grow
        /// with the drawing; dimquote sets both the font size and the tick half-length, 2·dimquote.
        /// With drawlineQuote false only the label is drawn.
        /// </summary>
        void Quote(DrawingContext dc, System.Windows.Media.Brush brush, Pen outline, float textOffsetX, float textOffsetY, string s, System.Windows.Point p1, System.Windows.Point p2, bool drawlineQuote = true, float dimquote = 10)
        {
            FormattedText text = new FormattedText(s, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Calibri"), (double)dimquote, brush);

            Vector3 p_1 = new Vector3((float)p1.X, (float)p1.Y, 0);
            Vector3 p_2 = new Vector3((float)p2.X, (float)p2.Y, 0);
            Vector3 p1_1;
            Vector3 p1_2;
            Vector3 p2_1;
            Vector3 p2_2;
            Vector3 u = p_2 - p_1;
            u.Normalize();
            // v is Z × u, the in-plane perpendicular: for p1 = (0,0), p2 = (0,10) and dimquote 10,
            // u = (0,1) and v = (-1,0), so the cross tick at p1 runs from (-20,0) to (20,0).
            Vector3 v = Vector3.Cross(Vector3.UnitZ, u);
            p1_1 = p_1 + (v * 2 * dimquote);
            p1_2 = p_1 - (v * 2 * dimquote);
            p2_1 = p_2 + (v * 2 * dimquote);
            p2_2 = p_2 - (v * 2 * dimquote);
            // u turned 45 degrees about Z gives the slanted tick drawn through each end.
            Vector3 u1 = Vector3.Transform(u, Microsoft.Xna.Framework.Matrix.CreateRotationZ((float)(Math.PI / 4)));
            Vector3 p3_1;
            Vector3 p3_2;
            Vector3 p4_1;
            Vector3 p4_2;
            p3_1 = p_1 + u1 * 2 * dimquote;
            p3_2 = p_1 - u1 * 2 * dimquote;
            p4_1 = p_2 + u1 * 2 * dimquote;
            p4_2 = p_2 - u1 * 2 * dimquote;


            System.Windows.Point p_1m;
            System.Windows.Point p_2m;
            // Only the end points, the tick ends and the midpoint are scaled; the direction
            // vectors stay in model units.
            p_1m = scaleMisure(p1);
            p_2m = scaleMisure(p2);


            if (drawlineQuote)
            {
                dc.DrawLine(outline, p_1m, p_2m);
            }

            //calcolo i punti delle freccie in formato System.Windows.Point e li converto secondo la scala
            System.Windows.Point pp1_1;
            System.Windows.Point pp1_2;
            System.Windows.Point pp2_1;
            System.Windows.Point pp2_2;


            pp1_1 = scaleMisure(new System.Windows.Point(p1_1.X, p1_1.Y));
            pp1_2 = scaleMisure(new System.Windows.Point(p1_2.X, p1_2.Y));
            System.Windows.Point pp3_1;
            System.Windows.Point pp3_2;
            System.Windows.Point pp4_1;
            System.Windows.Point pp4_2;
            pp3_1 = scaleMisure(new System.Windows.Point(p3_1.X, p3_1.Y));
            pp3_2 = scaleMisure(new System.Windows.Point(p3_2.X, p3_2.Y));

            if (drawlineQuote)
            {
                dc.DrawLine(outline, p_1m, pp1_1);
                dc.DrawLine(outline, p_1m, pp1_2);
                dc.DrawLine(outline, p_1m, pp3_1);
                dc.DrawLine(outline, p_1m, pp3_2);
            }
            pp2_2 = scaleMisure(new System.Windows.Point(p2_2.X, p2_2.Y));
            pp2_1 = scaleMisure(new System.Windows.Point(p2_1.X, p2_1.Y));
            pp4_2 = scaleMisure(new System.Windows.Point(p4_2.X, p4_2.Y));
            pp4_1 = scaleMisure(new System.Windows.Point(p4_1.X, p4_1.Y));

            if (drawlineQuote)
            {
                dc.DrawLine(outline, p_2m, pp2_1);
                dc.DrawLine(outline, p_2m, pp2_2);
                dc.DrawLine(outline, p_2m, pp4_1);
                dc.DrawLine(outline, p_2m, pp4_2);
            }

            // The midpoint is taken in model units and then scaled, which matches the midpoint of
            // the scaled ends because the mapping is linear.
            System.Windows.Point p12 = new System.Windows.Point((p2.X + p1.X) / 2d, (p2.Y + p1.Y) / 2d);
            System.Windows.Point p12m = scaleMisure(p12);
            // textOffsetX and textOffsetY are added after scaling, so they are pixels; the text
            // box is centred on the offset midpoint.
            System.Windows.Point p12n = new System.Windows.Point(p12m.X + textOffsetX - (text.Width / 2), p12m.Y + textOffsetY - (text.Height / 2));


            dc.DrawText(text, p12n);
        }
        /// <summary>
        /// Samples one half of an elliptical arch with the model's GetPointEllipse, keeping the X
        /// and Z of each result. isSX selects the parameter range [-Li, 0], otherwise [0, Li];
        /// isclockwise runs the range upwards, otherwise downwards. The step is Li/vertexCount, so
        /// vertexCount 100 gives about 101 points; float accumulation decides whether the last end
        /// is hit exactly.
        /// </summary>
        public List<System.Windows.Point> CreateEllipse(float Li, float Rx, float Rz, float x0, float z0, int vertexCount, bool isSX, bool isclockwise)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();



            // Li = 0 would make the step zero and the loop would never end, so a single (0,0)
            // point is returned instead.
            if (Li == 0)
            {
                System.Windows.Point p = new System.Windows.Point(0, 0);
                points.Add(p);
                return points;
            }
            if (isclockwise)
            {
                if (isSX)
                {
                    for (float i = -Li; i <= 0; i += Li / vertexCount)
                    {
                        Vector3 p = Model.wizardBridge.GetPointEllipse(Rx, Rz, x0, z0, i);
                        System.Windows.Point pp = new System.Windows.Point(p.X, p.Z);
                        points.Add(pp);
                    }
                }
                else
                {
                    for (float i = 0; i <= Li; i += Li / vertexCount)
                    {
                        Vector3 p = Model.wizardBridge.GetPointEllipse(Rx, Rz, x0, z0, i);
                        System.Windows.Point pp = new System.Windows.Point(p.X, p.Z);
                        points.Add(pp);
                    }
                }


            }
            else
            {
                if (isSX)
                {
                    for (float i = 0; i >= -Li; i -= Li / vertexCount)
                    {
                        Vector3 p = Model.wizardBridge.GetPointEllipse(Rx, Rz, x0, z0, i);
                        System.Windows.Point pp = new System.Windows.Point(p.X, p.Z);
                        points.Add(pp);
                    }
                }
                else
                {
                    for (float i = Li; i >= 0; i -= Li / vertexCount)
                    {
                        Vector3 p = Model.wizardBridge.GetPointEllipse(Rx, Rz, x0, z0, i);
                        System.Windows.Point pp = new System.Windows.Point(p.X, p.Z);
                        points.Add(pp);
                    }
                }

            }

            return points;


        }
        /// <summary>
        /// Samples x = h + a·cos θ and y = k + b·sin θ for θ between minangle and alpha. The step
        /// is 2·(alpha - minangle)/vertexCount, so alpha = π, minangle 0 and vertexCount 100 give a
        /// step of about 0.0628 and about 51 points. clockwise, the default, runs θ down from
        /// alpha, going from (h - a, k) over the top to (h + a, k); false runs the other way.
        /// </summary>
        public List<System.Windows.Point> CreateEllipse(float a, float b, float h, float k, int vertexCount, float alpha, bool clockwise = true, float minangle = 0)
        {
            List<System.Windows.Point> points = new List<System.Windows.Point>();
            float max = (float)(alpha);
            float min = (float)(minangle);
            System.Windows.Point p;
            float dp = 2.0f * (max - min) / vertexCount;
            if (clockwise == true)
            {
                for (float theta = max; theta >= min; theta -= dp)
                {
                    p = new System.Windows.Point(
                h + a * (float)Math.Cos(theta),
                k + b * (float)Math.Sin(theta));
                    points.Add(p);
                }
            }
            else
            {
                for (float theta = min; theta <= max; theta += dp)
                {
                    p = new System.Windows.Point(
                h + a * (float)Math.Cos(theta),
                k + b * (float)Math.Sin(theta));
                    points.Add(p);
                }
            }
            return points;
        }
        /// <summary>
        /// Draw pass built on the getOriginXElement-based helpers. It draws span fills with the
        /// backfill lines and the selected section, then bodies with passive-thrust blocks and
        /// footings, then arch rings with quotes and labels, then pulvino blocks. Each loop counter
        /// follows the DataList position so it lines up with _selectedIndex.
        /// </summary>
        private void OnRenderSimplified(DrawingContext drawingContext)
        {
            if (IsInDesignMode())
                return;

            float width = Convert.ToSingle(this.Width);
            float height = Convert.ToSingle(this.Height);

            int i = 0;

            i = 0;
            foreach (object o in Model.wizardBridge.DataList)
            {
                if (o is Span)
                {
                    if (i == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;
                    // render poly
                    renderPolygon(drawingContext, getSpanPoints(o as Span, i), Brushes.Orange, pen);
                }
                // Backfill lines are drawn when the loop reaches the Elevations entry; the section
                // line only when that entry is the selected one.
                if (o is Elevations)
                {
                    renderLine(drawingContext, getBackfillLines(1), penLine);
                    renderLine(drawingContext, getBackfillLines(2), penLine);
                    renderLine(drawingContext, getBackfillLines(3), penLine);
                    if (i == _selectedIndex)
                        this.DrawSection(drawingContext, o as Elevations);

                }
                i++;
            }


            i = 0;

            foreach (object si in Model.wizardBridge.DataList)
            {
                if (si is BridgeElement)
                {
                    if (i == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;

                    // Passive-thrust blocks are drawn before the body, so the body and footing are
                    // drawn on top of them.
                    renderLateralRestraintSX(drawingContext, i, si, new Pen(Brushes.SandyBrown, 3));
                    renderLateralRestraintDX(drawingContext, i, si, new Pen(Brushes.SandyBrown, 3));
                    renderPolygon(drawingContext, getBridgeElementsPoints(si as BridgeElement, i), Brushes.Gray, pen);
                    renderPolygon(drawingContext, getFoundationsPoints(si as BridgeElement, i), Brushes.DarkGray, pen);

                    if (i == _selectedIndex)
                    {
                        renderQuoteBridgeElement(drawingContext, si as BridgeElement, i, Brushes.Yellow, pen2);
                    }
                }


                i++;


            }
            i = 0;
            foreach (object so in Model.wizardBridge.DataList)
            {
                if (so is Span)
                {
                    if (i == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;


                    renderPolygon(drawingContext, getArchPoints(so as Span, i), Brushes.DarkOrange, pen);

                    if (i == _selectedIndex)
                    {
                        renderQuoteSpan(drawingContext, so as Span, i, Brushes.Yellow, pen2);
                    }
                }
                //scrittura del testo
                if (this.ActualHeight > 50)
                {
                    renderText(drawingContext, i, so, System.Windows.Media.Brushes.Black);

                }
                i++;
            }
            i = 0;
            foreach (object si in Model.wizardBridge.DataList)
            {
                if (si is BridgeElement)
                {

                    pen = penUnSelected;
                    // Pulvino blocks are drawn last, over arches and bodies, always with the
                    // unselected pen.
                    renderPolygon(drawingContext, getPulvinoPoints(si as BridgeElement, i), Brushes.DarkGray, pen);
                }

                i++;
            }

        }

        void OnRenderAdvanced(DrawingContext drawingContext)
        {

        }


        /// <summary>
        /// Main draw pass, in the whole-bridge or element-zoom mode chosen by currentElement. It
        /// walks DataList several times: axes; bodies and footings, with quotes on the selected
        /// element; span fills and arch rings, with quotes and labels; pulvino blocks and red
        /// rinfianco lines; then the ballast line; and last the axes again in white. Later layers
        /// paint over earlier ones, so moving a loop changes what stays visible.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (IsInDesignMode())
                return;

            float width = Convert.ToSingle(this.Width);
            float height = Convert.ToSingle(this.Height);

            int i = 0;

            // render assi cartesiani
            i = 0;
            foreach (object o in Model.wizardBridge.DataList)
            {
                if (o is Span)
                {
                    if (i == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;
                }

                renderLine(drawingContext, getXaxisLine(), penRed);
                renderLine(drawingContext, getYaxisLine(), penBlue);

                i++;
            }


            // render abutments & piers
            i = 0;
            foreach (object si in Model.wizardBridge.DataList)
            {
                if (si is BridgeElement)
                {
                    if (i == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;

                    // getBridgeElementsPoints2 must run before getFoundationsPoints2, which reads
                    // the ReferenceSystem it prepares.
                    renderPolygon(drawingContext, getBridgeElementsPoints2(si as BridgeElement, i), Brushes.Gray, pen);
                    renderPolygon(drawingContext, getFoundationsPoints2(si as BridgeElement, i), Brushes.DarkGray, pen);

                    if (i == _selectedIndex)
                    {
                        renderQuoteBridgeElement(drawingContext, si as BridgeElement, i, Brushes.Yellow, pen2);
                    }
                }
                i++;
            }



            // render spans
            i = 0;
            foreach (object s in Model.wizardBridge.DataList)
            {
                if (s is Span)
                {
                    if (i == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;

                    // Fill first, then ring, so the ring's outline sits on top of the fill.
                    renderPolygon(drawingContext, getSpanIntradossoPoints(s as Span, i), Brushes.Orange, pen);
                    renderPolygon(drawingContext, getArchPoints2(s as Span, i), Brushes.DarkOrange, pen);
                    if (i == _selectedIndex)
                    {
                        renderQuoteSpan(drawingContext, s as Span, i, Brushes.Yellow, pen2);
                    }
                }
                //scrittura del testo
                if (this.ActualHeight > 50)
                {
                    renderText(drawingContext, i, s, System.Windows.Media.Brushes.Black);

                }
                i++;
            }
            i = 0;
            foreach (object si in Model.wizardBridge.DataList)
            {
                if (si is BridgeElement)
                {

                    pen = penUnSelected;


                    // Pulvino blocks and rinfianco lines come after every span, so they are not
                    // covered by a later span fill.
                    renderPolygon(drawingContext, getPulvinoPoints2(si as BridgeElement), Brushes.DarkGray, pen);
                    renderLine(drawingContext, getRinfiancoLine2(si as BridgeElement), penRed);
                }
                i++;
            }

            // renderizzazione terreno di riporto

            renderLine(drawingContext, getBallastLines(), penLine);



            // Redrawn in white so the axes stay visible above every shape.
            renderLine(drawingContext, getXaxisLine(), penWhite);
            renderLine(drawingContext, getYaxisLine(), penWhite);
        }
        /// <summary>
        /// Draws a vertical line at the selected elevation's X, from Y 0 up to its Z3. It needs
        /// more than one elevation and SelectedSection within range; otherwise nothing is drawn.
        /// </summary>
        private void DrawSection(DrawingContext drawingContext, Elevations ele)
        {
            if (ele.elevations.Count > 1 && _selectedSection >= 0 && _selectedSection < ele.elevations.Count)
            {
                float x = ele.elevations[_selectedSection].X;
                float z = ele.elevations[_selectedSection].Z3;
                List<System.Windows.Point> points = new List<System.Windows.Point>();
                points.Add(new System.Windows.Point(x, 0));
                points.Add(new System.Windows.Point(x, z));
                points = scaleMisure(points);
                renderLine(drawingContext, points, this.pen2);
            }
        }

        /// <summary>
        /// Maps model points to pixels in place, replacing each item of m and returning the same
        /// list. In the whole-bridge mode the horizontal extent wb is the preview length plus two
        /// margins and the vertical extent hb is the preview height; whichever ratio is tighter
        /// sets the scale. Y is negated because pixel Y grows downwards, and the tb·height/hb term
        /// lifts model Y 0 above the bottom edge.
        /// </summary>
        List<System.Windows.Point> scaleMisure(List<System.Windows.Point> m)
        {
            if (this.currentElement == null)
            {

                float width = Convert.ToSingle(this.ActualWidth);
                float height = Convert.ToSingle(this.ActualHeight);

                float c = height / width;
                float wb = Model.wizardBridge.getMaxLengthForPreview();
                wb += margin * 2;

                float hb = Model.wizardBridge.getMaxHeigthForPreview();
                float tb = Model.wizardBridge.getMaxHeigthPileAbutmentForPreview();
                float cb = hb / wb;
                // deltaX shifts the drawing right by the margin, plus the restraint width when the
                // left abutment has passive thrust, plus B1f + b1 when DataList[1] is an Abutment.
                float deltaX = margin;
                BridgeElement ab = Model.wizardBridge.GetBridgeLeftAbutment();

                if (ab.SpintaPassivaSX)
                {
                    deltaX = deltaX + Model.wizardBridge.LateralRestraintWidth;
                }

                if (Model.wizardBridge.DataList[1] is Abutment)
                    deltaX = deltaX + Model.wizardBridge.GetBridgeLeftAbutment().B1f + Model.wizardBridge.GetBridgeLeftAbutment().b1;

                // The bridge is taller than the control relative to its width, so the scale is
                // height/hb and the drawing is centred horizontally. For example, an 800 × 400
                // control with wb = 1000 and hb = 600 gives cb = 0.6 > c = 0.5, a scale of about
                // 0.667 and a left offset of 400 - 333.3 ≈ 66.7 pixels.
                if (cb > c)
                {
                    for (int i = 0; i < m.Count; i++)
                        m[i] = new System.Windows.Point((deltaX + m[i].X) * height / hb + width / 2 - wb * height / hb / 2, -(m[i].Y * height / hb) + height - tb * height / hb);
                }
                else
                {
                    // Otherwise the scale is width/wb, with no centring. For example, 800 × 400
                    // with wb = 1000, hb = 300 and tb = 75 gives a scale of 0.8, puts model Y 0 at
                    // 400 - 100 = 300 pixels and Y 50 at 260.
                    for (int i = 0; i < m.Count; i++)
                        m[i] = new System.Windows.Point((deltaX + m[i].X) * width / wb, -(m[i].Y * width / wb) + height - tb * height / hb);
                }

                return m;
            }
            else
            {
                float width = Convert.ToSingle(this.ActualWidth);
                float height = Convert.ToSingle(this.ActualHeight);

                float c = height / width;
                // Element-zoom mode: the element's own length and height are fitted, tb is 0 so
                // model Y 0 is the bottom edge, and deltaX moves the element's getOriginXElement2
                // origin to pixel X 0.
                float wb = Model.wizardBridge.getElementLenght(currentElement);
                float hb = Model.wizardBridge.getElementHeigth(currentElement);
                float tb = 0;
                float cb = hb / wb;
                float deltaX = -Model.wizardBridge.getOriginXElement2(Model.wizardBridge.getIndexOfElement(currentElement));

                // In element-zoom mode this overload uses the same cb > c test as the single-point
                // overload below, so both choose the same scale for the same element.
                if (cb > c)
                {
                    for (int i = 0; i < m.Count; i++)
                        m[i] = new System.Windows.Point((deltaX + m[i].X) * height / hb, -(m[i].Y * height / hb) + height - tb * height / hb);
                }
                else
                {
                    // As in the whole-bridge mode, the wider case scales by width/wb; with tb = 0
                    // the vertical offset is the full height.
                    for (int i = 0; i < m.Count; i++)
                        m[i] = new System.Windows.Point((deltaX + m[i].X) * width / wb, -(m[i].Y * width / wb) + height - tb * height / hb);
                }

                return m;
            }

        }
        /// <summary>
        /// Single-point form of the same mapping; it returns a new Point instead of editing a list.
        /// In the whole-bridge mode its deltaX is the margin, plus the restraint width when the
        /// left abutment has passive thrust, plus the left abutment's b1 when DataList[1] is an
        /// Abutment.
        /// </summary>
        System.Windows.Point scaleMisure(System.Windows.Point m)
        {
            if (this.currentElement == null)
            {

                float width = Convert.ToSingle(this.ActualWidth);
                float height = Convert.ToSingle(this.ActualHeight);

                float c = height / width;
                float wb = Model.wizardBridge.getMaxLengthForPreview();
                wb += margin * 2;
                float hb = Model.wizardBridge.getMaxHeigthForPreview();
                float tb = Model.wizardBridge.getMaxHeigthPileAbutmentForPreview();
                float cb = hb / wb;
                float deltaX = margin;
                BridgeElement ab = Model.wizardBridge.GetBridgeLeftAbutment();

                if (ab.SpintaPassivaSX)
            {
                deltaX = deltaX + Model.wizardBridge.LateralRestraintWidth;
            }

                if (Model.wizardBridge.DataList[1] is Abutment)
                    deltaX = deltaX + Model.wizardBridge.GetBridgeLeftAbutment().b1;

                if (cb > c)
                    m = new System.Windows.Point((deltaX + m.X) * height / hb + width / 2 - wb * height / hb / 2, -(m.Y * height / hb) + height - tb * height / hb);
                else
                    m = new System.Windows.Point((deltaX + m.X) * width / wb, -(m.Y * width / wb) + height - tb * height / hb);

                return m;
            }
            else
            {
                float width = Convert.ToSingle(this.ActualWidth);
                float height = Convert.ToSingle(this.ActualHeight);

                float c = height / width;
                float wb = Model.wizardBridge.getElementLenght(currentElement);
                float hb = Model.wizardBridge.getElementHeigth(currentElement);
                float tb = 0;
                float cb = hb / wb;
                float deltaX = -Model.wizardBridge.getOriginXElement2(Model.wizardBridge.getIndexOfElement(currentElement));

                if (cb > c)
                    m = new System.Windows.Point((deltaX + m.X) * height / hb, -(m.Y * height / hb) + height - tb * height / hb);
                else
                    m = new System.Windows.Point((deltaX + m.X) * width / wb, -(m.Y * width / wb) + height - tb * height / hb);

                return m;
            }

        }
        /// <summary>
        /// Turns a pixel position back into model coordinates with the whole-bridge mapping,
        /// whatever currentElement holds. With the 800 × 400, wb = 1000, hb = 300, tb = 75 case,
        /// pixel (400, 300) gives X = 500 - deltaX and Y = 0.
        /// </summary>
        System.Windows.Point scaleMisureInverse(System.Windows.Point m)
        {
            float width = Convert.ToSingle(this.ActualWidth);
            float height = Convert.ToSingle(this.ActualHeight);

            float c = height / width;
            float wb = Model.wizardBridge.getMaxLengthForPreview();
            wb += margin * 2;
            float hb = Model.wizardBridge.getMaxHeigthForPreview();
            float tb = Model.wizardBridge.getMaxHeigthPileAbutmentForPreview();
            float cb = hb / wb;
            float deltaX = margin;
            if (Model.wizardBridge.GetBridgeLeftAbutment().SpintaPassivaSX)
                deltaX = deltaX + Model.wizardBridge.LateralRestraintWidth;
            if (Model.wizardBridge.DataList[1] is Abutment)
                deltaX = deltaX + Model.wizardBridge.GetBridgeLeftAbutment().b1 + Model.wizardBridge.GetBridgeLeftAbutment().B1f;

            // Each branch undoes the matching forward branch: it removes the centring offset or
            // the plain scale, divides by the scale and subtracts deltaX, and undoes the Y flip
            // and lift.
            if (cb > c)
                m = new System.Windows.Point(-deltaX + hb / height * (m.X - width / 2 + wb * height / hb / 2),
                    -hb / height * (m.Y - height + tb * height / hb));
            else
                m = new System.Windows.Point(m.X * wb / width - deltaX,
                    -wb / width * (m.Y - height + tb * height / hb));

            return m;
        }

        /// <summary>
        /// On a double-click, maps the pointer to model coordinates and raises SelectedElementEvent
        /// with a number derived from the abscissae returned by getWorthAbscissaBridge. A point
        /// above model Y 0 selects an element and a point below selects a span; a click that
        /// matches no band raises nothing.
        /// </summary>
        private void UserControl_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            double x = e.GetPosition(this).X;
            double y = e.GetPosition(this).Y;
            System.Windows.Point p = new System.Windows.Point(x, y);
            // Maps the pixel position back to model coordinates by inverting the forward
            // scaleMisure, including its margin and lateral restraint width.
            p = scaleMisureInverse(p);
            List<double> ascisse = Model.wizardBridge.getWorthAbscissaBridge();

            //  is on the pier or abutments
            if (p.Y > 0)
            {
                int index = -1;
                int c = 0;

                // The even abscissae from index 2 are tested in turn, and the first one beyond p.X
                // fixes the count c. With abscissae 0, 10, 20, 30, 40 and p.X = 25, the one at
                // index 2 (20) fails and the one at index 4 (40) passes, so index = 2 and the
                // raised value is 4 + 2 = 6.
                for (int i = 2; i < ascisse.Count; i = i + 2)
                {

                    c++;
                    if (p.X < ascisse[i])
                    {
                        index = c;
                        break;
                    }

                }
                if (index > 0)
                {
                    int index2 = 4 + (index - 1) * 2;
                    Raise_SelectedElementEvent(index2);
                }
            }
            //  is on the span
            else
            {
                int index = -1;
                int c = 0;

                // The odd abscissae are tested the same way for spans: with the same list and p.X
                // = 25, the one at index 3 (30) passes at c = 2, so the raised value is 3 + 2 = 5.
                for (int i = 1; i < ascisse.Count; i = i + 2)
                {

                    c++;
                    if (p.X < ascisse[i])
                    {
                        index = c;
                        break;
                    }

                }
                // A point beyond the second-to-last abscissa is taken as the span after the last
                // one tested: p.X = 45 leaves c at 2, this increment makes it 3, and the raised
                // value is 7.
                c++;
                if (p.X > ascisse[ascisse.Count - 2])
                    index = c;

                if (index > 0)
                {
                    int index2 = 3 + (index - 1) * 2;
                    Raise_SelectedElementEvent(index2);
                }
            }
        }
    }
}
