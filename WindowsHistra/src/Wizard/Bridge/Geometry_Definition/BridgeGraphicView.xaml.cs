/*
 * Draws a scaled side view of the bridge built in the wizard and lets the user pick a part of it
 * with a double-click. OnRender walks Model.wizardBridge.DataList four times. The passes paint
 * span backfill and ground lines, then abutments and piers with their restraints, reinforcements
 * and foundations, then arches and labels, then the getPulvinoPoints polygons, so each later layer
 * covers the earlier ones. Each get...Points method builds a polygon in model coordinates around
 * the element origin from getOriginXElement and passes it through scaleMisure to get control
 * pixels. The fields _selectedIndex, _selectedSection, spanQuote and bridgeElementQuote are set
 * from outside and decide what is highlighted and which dimension line appears. A double-click is
 * mapped back by scaleMisureInverse and reported through SelectedElementEvent as a DataList index.
 */
using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using UtilityLibrary;
using Vector3 = Microsoft.Xna.Framework.Vector3;
using Span = ModelLibrary.Wizard.Bridge.Span;
using Tipi = UtilityLibrary.Tipi;

namespace WindowsHistra.Wizard.Bridge.Geometry_Definition
{
    /// <summary>
    /// Logica di interazione per BridgeGraphicView.xaml
    /// </summary>
    public partial class BridgeGraphicView : UserControl
    {
        /// <summary>
        /// DataList index of the highlighted entry. Every OnRender pass compares its running
        /// counter k with it to choose penSelected, and to draw the dimension line or section
        /// marker for that entry only. It starts at 0.
        /// </summary>
        int _selectedIndex = 0;
        /// <summary>
        /// Index into the Elevations list that DrawSection marks with a vertical line. DrawSection
        /// ignores values outside 0..Count-1 instead of indexing with them.
        /// </summary>
        int _selectedSection = 0;
        public int SelectedSection
        {
            get { return _selectedSection; }
            set { _selectedSection = value; }
        }
        /// <summary>
        /// Chooses the span dimension that renderQuoteSpan draws on the selected span. None and Adx
        /// draw nothing.
        /// </summary>
        public Tipi.BridgeSpanQuote spanQuote = Tipi.BridgeSpanQuote.None;
        /// <summary>
        /// Chooses the abutment or pier dimension that renderQuoteBridgeElement draws on the
        /// selected element. The values b and B, and any value without a case, draw nothing.
        /// </summary>
        public Tipi.BridgeElementQuote bridgeElementQuote = Tipi.BridgeElementQuote.None;
        /// <summary>
        /// Raised by UserControl_MouseDoubleClick with the DataList index of the element or span
        /// under the pointer.
        /// </summary>
        public event SelectedElementEventHandler SelectedElementEvent;
        /// <summary>
        /// The null check skips the call when there are no subscribers, because invoking a null
        /// delegate would throw.
        /// </summary>
        private void Raise_SelectedElementEvent(int s)
        {
            if (SelectedElementEvent != null)
                SelectedElementEvent(this, new SelectedElementEventArgs(s));
        }
        /// <summary>
        /// Working pen. OnRender assigns penSelected or penUnSelected to it before each element is
        /// drawn, so this initial black pen is replaced as soon as any element is rendered.
        /// </summary>
        System.Windows.Media.Pen pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1.0f);
        /// <summary>
        /// Yellow pen shared by the dimension lines of Quote and the section marker drawn by
        /// DrawSection.
        /// </summary>
        System.Windows.Media.Pen pen2 = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Yellow, 1.0f);
        /// <summary>
        /// Thick dark red outline that OnRender gives to the entry whose index equals
        /// _selectedIndex.
        /// </summary>
        System.Windows.Media.Pen penSelected = new System.Windows.Media.Pen(System.Windows.Media.Brushes.DarkRed, 3.0f);
        System.Windows.Media.Pen penUnSelected = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1.0f);
        /// <summary>
        /// Pen for the ground profile lines from getBackfillLines. Its brush comes from an HTML
        /// colour string through CustomConverter.
        /// </summary>
        System.Windows.Media.Pen penLine = new System.Windows.Media.Pen(UtilityLibrary.CustomConverter.GetSystemWindowsMediaBrushFromHtmlString("#292929"), 2.0f);
        public BridgeGraphicView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Reads the default value of the designer property metadata. That default is true inside a
        /// WPF designer and false at run time, so OnRender can skip touching Model when the control
        /// is only being previewed.
        /// </summary>
        private static bool IsInDesignMode()
        {
            return (bool)DesignerProperties.IsInDesignModeProperty
                            .GetMetadata(typeof(DependencyObject)).DefaultValue;
        }

        /// <summary>
        /// Only stores the index. Nothing in this class requests a redraw here, so the new
        /// selection shows on the next OnRender.
        /// </summary>
        public void setSelectedIndex(int i)
        {
            _selectedIndex = i;
        }

        /// <summary>
        /// Outline of an abutment or pier body in model coordinates. Each point is local to a
        /// reference system whose origin is shifted along x to getOriginXElement(index0), then
        /// mapped to global coordinates and finally to pixels by scaleMisure. Local y = 0 is the
        /// top of the element and -H is its base, so the body hangs below the axis.
        /// </summary>
        private List<Point> getBridgeElementsPoints(BridgeElement be, int index0)
        {
            List<Point> points = new List<Point>();
            Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();
            r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index0), 0, 0);
            // A left-kind abutment keeps its top edge to the left of the origin: the outline runs
            // (0,0), (-b2,0), (-b2-b1,-H), (b3,-H).
            if (be is Abutment && (be as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b2, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b2 - be.b1, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b3, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            // A right-kind abutment mirrors that and keeps its top edge to the right of the
            // origin, from 0 to b2. Its base runs from -b1 to B-b1 at depth -H.
            if (be is Abutment && (be as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.B - be.b1, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b1, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            // A pier top is centred on the origin, from -b2/2 to +b2/2. Its base widens by b1 on
            // the left and b3 on the right. Example: b2=2, b1=0.5, b3=0.5, H=6 gives a top from -1
            // to 1 and a base from -1.5 to 1.5 at y=-6.
            if (be is Pier)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 / 2, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b2 / 2, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b1 - be.b2 / 2, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 / 2 + be.b3, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            // Any other BridgeElement subtype leaves the list empty, and renderPolygon then draws
            // nothing for it.
            return scaleMisure(points);
        }
        /// <summary>
        /// Quadrilateral added on the left flank of the body when isReinfLeft is set. It takes the
        /// same left side line as getBridgeElementsPoints and pushes it outward by TreinfTopLeft at
        /// the top and by TreinfBotLeft at the base.
        /// </summary>
        private List<System.Windows.Point> getBridgeElementsReinforcementLeftPoints(BridgeElement be, int index0)
        {
            List<Point> points = new List<Point>();
            Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();
            r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index0), 0, 0);
            if (be is Abutment && (be as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.TreinfTopLeft - be.b2, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b2, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b2 - be.b1, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.TreinfBotLeft - be.b2 - be.b1, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            if (be is Abutment && (be as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                // For a right-kind abutment the left flank runs from the origin down to (-b1,-H),
                // so the strip lies to the left of that line.
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.TreinfTopLeft, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b1, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.TreinfBotLeft - be.b1, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            if (be is Pier)
            {
                // For a pier the left flank starts at -b2/2 on top and ends at -b1-b2/2 at the
                // base.
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.TreinfTopLeft - be.b2 / 2, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b2 / 2, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.b1 - be.b2 / 2, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-be.TreinfBotLeft - be.b1 - be.b2 / 2, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            return scaleMisure(points);
        }
        /// <summary>
        /// Right-flank strip, mirroring getBridgeElementsReinforcementLeftPoints. It uses
        /// TreinfTopRight and TreinfBotRight beyond the right side line of the body, and OnRender
        /// draws it only when isReinfRight is set.
        /// </summary>
        private List<System.Windows.Point> getBridgeElementsReinforcementRightPoints(BridgeElement be, int index0)
        {
            List<Point> points = new List<Point>();
            Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();
            r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index0), 0, 0);
            if (be is Abutment && (be as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.TreinfTopRight, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b3 + be.TreinfBotRight, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b3, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            if (be is Abutment && (be as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 + be.TreinfTopRight, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 + be.b3 + be.TreinfBotRight, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 + be.b3, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            if (be is Pier)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 / 2, 0, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b2 / 2 + be.TreinfTopRight, 0, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b3 + be.b2 / 2 + be.TreinfBotRight, -be.H, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(be.b3 + be.b2 / 2, -be.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            return scaleMisure(points);
        }

        /// <summary>
        /// Polygon standing on the top edge of an element, beneath the springing of the
        /// neighbouring span or spans. Its height and slope come from the neighbour's Tb and its
        /// Adx or Asx angle. Those angles are stored in degrees and converted to radians here. It
        /// needs a Span at the neighbouring DataList index, because a null from the as-cast would
        /// throw on s.Tb.
        /// </summary>
        private List<Point> getPulvinoPoints(BridgeElement ab, int index)
        {
            List<Point> points = new List<Point>();
            Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();
            r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);
            if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                // A left-kind abutment ends the bridge, so the span it carries is the previous
                // entry, index-1.
                Span s = Model.wizardBridge.DataList[index - 1] as Span;
                float tb = s.Tb;
                float adx = s.Adx * (float)Math.PI / 180f;
                // Horizontal reach xiPulvino = tb·cos(angle) + S2 and rise yPulvino =
                // tb·sin(angle). Example: tb=1, Adx=30 gives about 0.866+S2 across and 0.5 up.
                float xiPulvino = tb * (float)Math.Cos(adx) + s.S2;
                float yPulvino = tb * (float)Math.Sin(adx);

                Vector3 p1;
                Vector3 p2 = new Vector3();
                Vector3 p3 = new Vector3();
                Vector3 p4;
                p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, yPulvino, 0));
                // The sloping side ends at -b2+xiPulvino, measured from the left end of the top
                // edge. The base corner sits at -b2+S2, the same point where getSpanPoints starts
                // the right end of the arch.
                p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 + xiPulvino, yPulvino, 0));
                p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 + s.S2, 0, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));

            }
            if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                // A right-kind abutment starts the bridge, so its span is the next entry, index+1.
                // It uses S1 and the Asx angle and mirrors the shape from the right end of the top
                // edge, b2.
                Span s = Model.wizardBridge.DataList[index + 1] as Span;
                float tb = s.Tb;
                float asx = s.Asx * (float)Math.PI / 180f;
                float xiPulvino = tb * (float)Math.Cos(asx) + s.S1;
                float yPulvino = tb * (float)Math.Sin(asx);
                Vector3 p1;
                Vector3 p2 = new Vector3();
                Vector3 p3 = new Vector3();
                Vector3 p4;
                p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
                p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 - s.S1, 0, 0));
                p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 - xiPulvino, yPulvino, 0));
                p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, yPulvino, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            // A pier carries two spans, so the shape has six points: the right part for the next
            // span (Asx, S1) and the left part for the previous span (Adx, S2). The two parts meet
            // at x = 0 with possibly different heights.
            if (ab is Pier)
            {
                Span s = Model.wizardBridge.DataList[index - 1] as Span;
                Span sn = Model.wizardBridge.DataList[index + 1] as Span;

                float tb = s.Tb;
                float tbn = sn.Tb;

                float adx = s.Adx * (float)Math.PI / 180f;
                float asxn = sn.Asx * (float)Math.PI / 180f;
                float xiPulvino = tb * (float)Math.Cos(adx) + s.S2;
                float yPulvino = tb * (float)Math.Sin(adx);

                float xiPulvinon = tbn * (float)Math.Cos(asxn) + sn.S1;
                float yPulvinon = tbn * (float)Math.Sin(asxn);

                Vector3 p1;
                Vector3 p2 = new Vector3();
                Vector3 p3 = new Vector3();
                Vector3 p4;
                Vector3 p5 = new Vector3();
                Vector3 p6 = new Vector3();

                // The hexagon starts at the right springing corner b2/2-S1, climbs to the next
                // span's rise, steps across x=0 to the previous span's rise, and comes down to
                // -b2/2+S2.
                p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 - sn.S1, 0, 0));
                p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 - xiPulvinon, yPulvinon, 0));
                p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, yPulvinon, 0));
                p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, yPulvino, 0));
                p5 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-(ab.b2 / 2) + xiPulvino, yPulvino, 0));
                p6 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 / 2 + s.S2, 0, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
                points.Add(new Point(p5.X, p5.Y));
                points.Add(new Point(p6.X, p6.Y));
            }
            return scaleMisure(points);
        }
        /// <summary>
        /// Foundation block under an element: a rectangle from local y = -H down to -H-Hf, Bf wide.
        /// A left-kind abutment measures it rightward from its left limit -b2-b1-B1f. A right-kind
        /// abutment and a pier measure it leftward from their right limit (b2 or b2/2)+b3+B3f.
        /// </summary>
        private List<System.Windows.Point> getFoundationsPoints(BridgeElement ab, int index0)
        {
            List<Point> points = new List<Point>();
            Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();
            r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index0), 0, 0);
            if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f, -ab.H, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f, -ab.H - ab.Hf, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f + ab.Bf, -ab.H - ab.Hf, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.b2 - ab.b1 - ab.B1f + ab.Bf, -ab.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f, -ab.H, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f, -ab.H - ab.Hf, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f - ab.Bf, -ab.H - ab.Hf, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 + ab.b3 + ab.B3f - ab.Bf, -ab.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            if (ab is Pier)
            {
                Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f, -ab.H, 0));
                Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f, -ab.H - ab.Hf, 0));
                Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f - ab.Bf, -ab.H - ab.Hf, 0));
                Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.b2 / 2 + ab.b3 + ab.B3f - ab.Bf, -ab.H, 0));
                points.Add(new Point(p1.X, p1.Y));
                points.Add(new Point(p2.X, p2.Y));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p4.X, p4.Y));
            }
            return scaleMisure(points);
        }
        /// <summary>
        /// Filled area of a span between its two supports. It runs from the left support origin,
        /// along the underside of the arch (a half ellipse of height f), to the right support
        /// origin. It then climbs to the fill line and comes back from right to left along the
        /// ground profile, or along height f when there are no elevations. renderPolygon closes the
        /// outline to the first point.
        /// </summary>
        private List<System.Windows.Point> getSpanPoints(Span s, int index2)
        {
            // left case, when s should be the last span
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                // A one-point list is too short for renderPolygon, so nothing is drawn for this
                // entry.
                return new List<Point>() {
                    new Point(0, 0)
                };
            }


            List<Point> points = new List<Point>();
            // The span's neighbours are expected to be BridgeElements. If they are not, the
            // as-cast yields null and the next line throws.
            BridgeElement beLeft = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement beRight = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;
            // These lines set Origin on the neighbours' own ReferenceSystem objects, which belong
            // to the model. Every method that reads them sets them first, so the result does not
            // depend on the order in which they are called.
            beLeft.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            beRight.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);
            // Elevations, when present, are expected as the last DataList entry. Otherwise ele is
            // null and the span is closed at height f.
            Elevations ele = Model.wizardBridge.DataList.Last() as Elevations;



            Vector3 p1 = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
            points.Add(new Point(p1.X, p1.Y));

            Vector3 leftTabS;
            // A right-kind abutment has its top edge from 0 to b2, so the arch springs S1 inside
            // its right end. A pier's top edge ends at b2/2.
            if (beLeft is Abutment && (beLeft as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 - s.S1, 0, 0));
            }
            else
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 / 2 - s.S1, 0, 0));
            }
            Vector3 rightTabS;
            // Mirror case on the right support: a left-kind abutment's top edge starts at -b2, a
            // pier's at -b2/2, and the arch springs S2 inside it.
            if (beRight is Abutment && (beRight as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 + s.S2, 0, 0));

            }
            else
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 / 2 + s.S2, 0, 0));
            }
            // The ellipse centre is the midpoint of the two springing points. Example: springings
            // at x=10 and x=30 give halfWidth 10 and centre 20, with y centred on 0.
            float halfWidth = (rightTabS.X - leftTabS.X) / 2;
            float halfHeigth = s.f;
            Vector3 centerEllipse = new Vector3(leftTabS.X + halfWidth, 0, 0);
            // The clockwise sweep from angle π down to about 0 runs from the left springing over
            // the crown to the right one. This keeps the outline in left-to-right order after the
            // left support origin.
            points.AddRange(CreateEllipse(halfWidth, halfHeigth, centerEllipse.X, centerEllipse.Y, 100, (float)Math.PI, true));


            Vector3 p2 = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0));
            points.Add(new Point(p2.X, p2.Y));



            // z linea reinfocements
            float zLineReinforcements = 0;

            // ci sono sezioni relative al terreno che vengono prima della chiave dell'arco
            if (ele != null)
            {
                // Height of the fill line above the right support origin, read from the elevations
                // with GetZ using the same arguments as the other calls in this class.
                zLineReinforcements = ele.GetZ(beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0)).X, 3, 0, false);

                Vector3 p3 = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, zLineReinforcements, 0));

                points.Add(new Point(p3.X, p3.Y));
                // Walking the elevations backwards adds the profile points from right to left when
                // the list is in ascending x. Only elevations whose X lies between the two support
                // origins are used.
                for (int i = ele.elevations.Count - 1; i >= 0; i--)
                {

                    if (ele.elevations[i].X <= beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0)).X
                        &&
                        ele.elevations[i].X >= beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0)).X)
                    {
                        zLineReinforcements = ele.elevations[i].Z3;
                        Vector3 z = new Vector3(ele.elevations[i].X, zLineReinforcements, 0);
                        points.Add(new Point(z.X, z.Y));
                    }
                }
                // The last point sits above the left support origin. renderPolygon then closes the
                // outline down to that origin.
                zLineReinforcements = ele.GetZ(beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, 0, 0)).X, 3, 0, false);
                Vector3 p5 = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, zLineReinforcements, 0));
                points.Add(new Point(p5.X, p5.Y));
            }
            // quando il rinfianco parte i piedritti alla chiave dell'arco (caso senza terreno)
            // riporto sui piedritti l'altezza del ftondo chiave dell'arco
            else
            {
                // Without elevations, both supports are raised to the arch height f, so the filled
                // area ends level with the crown of the underside curve.
                zLineReinforcements = s.f;
                Vector3 p3 = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, zLineReinforcements, 0));
                Vector3 p5 = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(0, zLineReinforcements, 0));
                points.Add(new Point(p3.X, p3.Y));
                points.Add(new Point(p5.X, p5.Y));
            }
            return scaleMisure(points);
        }
        /// <summary>
        /// Ring of the arch itself. It builds an outer half ellipse, springing Tb further out on
        /// each side and f+Tt high, traced left to right. It then adds the inner half ellipse from
        /// the S1/S2 springings, f high, traced right to left so the two curves form one closed
        /// band.
        /// </summary>
        private List<System.Windows.Point> getArchPoints(Span s, int index2)
        {
            // left case, when s should be the last span
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                return new List<Point>() {
                    new Point(0, 0)
                };
            }

            List<Point> points = new List<Point>();
            BridgeElement beLeft = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement beRight = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;
            beLeft.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            beRight.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);
            Elevations ele = Model.wizardBridge.DataList.Last() as Elevations;



            Vector3 leftTabS;
            if (beLeft is Abutment && (beLeft as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                // The outer springing moves Tb beyond the inner one: b2-S1-Tb on a right-kind
                // abutment, b2/2-S1-Tb on a pier.
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 - s.S1 - s.Tb, 0, 0));
            }
            else
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 / 2 - s.S1 - s.Tb, 0, 0));
            }
            Vector3 rightTabS;
            if (beRight is Abutment && (beRight as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 + s.S2 + s.Tb, 0, 0));

            }
            else
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 / 2 + s.S2 + s.Tb, 0, 0));
            }
            float halfWidth = (rightTabS.X - leftTabS.X) / 2;
            // With f=4 and Tt=0.6 the outer crown is at y=4.6 and the inner crown at y=4, so the
            // band is 0.6 thick at the key.
            float halfHeigth = s.f + s.Tt;
            Vector3 centerEllipse = new Vector3(leftTabS.X + halfWidth, 0, 0);

            points.AddRange(CreateEllipse(halfWidth, halfHeigth, centerEllipse.X, centerEllipse.Y, 100, (float)Math.PI, true));




            // leftTabS and rightTabS are reused for the inner springings, so they no longer refer
            // to the outer ones after this point.
            if (beLeft is Abutment && (beLeft as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 - s.S1, 0, 0));
            }
            else
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 / 2 - s.S1, 0, 0));
            }
            if (beRight is Abutment && (beRight as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 + s.S2, 0, 0));
            }
            else
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 / 2 + s.S2, 0, 0));
            }
            halfWidth = (rightTabS.X - leftTabS.X) / 2;
            halfHeigth = s.f;
            centerEllipse = new Vector3(leftTabS.X + halfWidth, 0, 0);
            // Counter-clockwise runs from angle 0 up to π, so the inner curve goes from the right
            // springing back to the left one.
            points.AddRange(CreateEllipse(halfWidth, halfHeigth, centerEllipse.X, centerEllipse.Y, 100, (float)Math.PI, false));

            // Appending the inner left springing makes the band end there even if float rounding
            // stopped the sweep just short of π.
            points.Add(new Point(leftTabS.X, leftTabS.Y));
            return scaleMisure(points);
        }
        /// <summary>
        /// Band of thickness Treinf just inside the arch underside. The outer curve is the f-high
        /// half ellipse between the S1/S2 springings. The inner curve is narrowed by Treinf at both
        /// ends and lowered by Treinf at the crown. OnRender calls this only when Treinf is above
        /// zero.
        /// </summary>
        private List<System.Windows.Point> getArchReinforcementsPoints(Span s, int index2)
        {
            // left case, when s should be the last span
            if (index2 == Model.wizardBridge.DataList.Count - 1)
            {
                return new List<Point>() {
                    new Point(0, 0)
                };
            }

            List<Point> points = new List<Point>();
            BridgeElement beLeft = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement beRight = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;
            beLeft.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            beRight.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);
            Elevations ele = Model.wizardBridge.DataList.Last() as Elevations;



            Vector3 leftTabS;
            if (beLeft is Abutment && (beLeft as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 - s.S1, 0, 0));
            }
            else
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 / 2 - s.S1, 0, 0));
            }
            Vector3 rightTabS;
            if (beRight is Abutment && (beRight as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 + s.S2, 0, 0));

            }
            else
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 / 2 + s.S2, 0, 0));
            }
            // The outer curve matches the underside curve of getSpanPoints, so the band sits under
            // that arch.
            float halfWidth = (rightTabS.X - leftTabS.X) / 2;
            float halfHeigth = s.f;
            Vector3 centerEllipse = new Vector3(leftTabS.X + halfWidth, 0, 0);
            points.AddRange(CreateEllipse(halfWidth, halfHeigth, centerEllipse.X, centerEllipse.Y, 100, (float)Math.PI, true));


            // The inner springings move Treinf towards mid-span on both sides. Example: springings
            // at 10 and 30 with Treinf 1 become 11 and 29, so the inner half width is 9 around the
            // same centre.
            if (beLeft is Abutment && (beLeft as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 - s.S1 + s.Treinf, 0, 0));
            }
            else
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(beLeft.b2 / 2 - s.S1 + s.Treinf, 0, 0));
            }
            if (beRight is Abutment && (beRight as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 + s.S2 - s.Treinf, 0, 0));
            }
            else
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(-beRight.b2 / 2 + s.S2 - s.Treinf, 0, 0));
            }
            halfWidth = (rightTabS.X - leftTabS.X) / 2;
            // Crown height drops by Treinf, for example from f=4 to 3 when Treinf=1.
            halfHeigth = s.f - s.Treinf;
            centerEllipse = new Vector3(leftTabS.X + halfWidth, 0, 0);
            points.AddRange(CreateEllipse(halfWidth, halfHeigth, centerEllipse.X, centerEllipse.Y, 100, (float)Math.PI, false));


            points.Add(new Point(leftTabS.X, leftTabS.Y));
            return scaleMisure(points);
        }
        /// <summary>
        /// Ground profile polyline number j, taking Z1, Z2 or Z3 from each elevation. It returns
        /// null when the bridge has no elevations, and renderLine accepts that null. Any j other
        /// than 1 to 3 leaves both points at (0,0).
        /// </summary>
        private List<System.Windows.Point> getBackfillLines(int j)
        {
            Elevations es = Model.wizardBridge.GetBridgeElevations();
            if (es == null)
            {
                return null;
            }
            List<Point> points = new List<Point>();
            // il ponte ha sezioni terreno costanti
            if (es.elevations.Count == 1)
            {
                float lunghezzaPonte = Model.wizardBridge.getLenghtBridge();
                Elevation e1 = es.elevations[0];
                Point p1 = new Point(0, 0);
                Point p2 = new Point(0, 0);
                // j selects which height field is used for both ends of the segment.
                switch (j)
                {
                    case 1:
                        p1 = new Point(e1.X, e1.Z1);
                        p2 = new Point(e1.X + lunghezzaPonte, e1.Z1);
                        break;
                    case 2:
                        p1 = new Point(e1.X, e1.Z2);
                        p2 = new Point(e1.X + lunghezzaPonte, e1.Z2);
                        break;
                    case 3:
                        p1 = new Point(e1.X, e1.Z3);
                        p2 = new Point(e1.X + lunghezzaPonte, e1.Z3);
                        break;
                }
                points.Add(p1);
                points.Add(p2);
            }
            // qui il ponte dovrebbe avere piu di un profilo terreno (i profili terreno iniziali e finali non includono la spalla ponte)
            else
            {
                // This overwrites each elevation's X in the model with the abscissa from
                // getAbscissaElevationSections, which needs at least as many entries as there are
                // elevations. DrawSection, called later in the same pass, reads these updated X
                // values.
                List<float> cordSectionElevations = Model.wizardBridge.getAbscissaElevationSections();
                for (int i = 0; i < es.elevations.Count; i++)
                {
                    es.elevations[i].X = cordSectionElevations[i];
                }
                // Each consecutive pair of elevations adds its own two endpoints. Neighbouring
                // pairs share an endpoint, so renderLine's chain draws an unbroken profile: n
                // elevations give 2(n-1) points.
                for (int i = 0; i < es.elevations.Count - 1; i++)
                {
                    Elevation e1 = es.elevations[i];
                    Elevation e2 = es.elevations[i + 1];
                    Point p1 = new Point(0, 0);
                    Point p2 = new Point(0, 0);
                    switch (j)
                    {
                        case 1:
                            p1 = new Point(e1.X, e1.Z1);
                            p2 = new Point(e2.X, e2.Z1);
                            break;
                        case 2:
                            p1 = new Point(e1.X, e1.Z2);
                            p2 = new Point(e2.X, e2.Z2);
                            break;
                        case 3:
                            p1 = new Point(e1.X, e1.Z3);
                            p2 = new Point(e2.X, e2.Z3);
                            break;
                    }
                    points.Add(p1);
                    points.Add(p2);
                }
            }
            return scaleMisure(points);
        }
        /// <summary>
        /// Builds one closed PathFigure from the points and fills and strokes it in a single
        /// DrawGeometry call. Lists with fewer than two points are skipped, which is how the
        /// one-point placeholder from the span getters ends up invisible.
        /// </summary>
        private void renderPolygon(DrawingContext dc, List<Point> points, System.Windows.Media.Brush fillColor, System.Windows.Media.Pen outline)
        {
            if (points.Count > 1)
            {
                var figure = new PathFigure();
                figure.StartPoint = points[0];
                var segments = new PathSegmentCollection();
                for (int i = 1; i < points.Count; i++)
                {
                    segments.Add(new LineSegment(points[i], true));
                }
                segments.Add(new LineSegment(points[0], true)); //closes the polygon
                figure.Segments = segments;
                var geometry = new PathGeometry();
                geometry.Figures.Add(figure);

                dc.DrawGeometry(fillColor, outline, geometry);
            }
        }
        /// <summary>
        /// Draws an open chain of straight segments between consecutive points with no closing
        /// edge. A null list, as returned by getBackfillLines without elevations, draws nothing.
        /// </summary>
        private void renderLine(DrawingContext dc, List<Point> points, System.Windows.Media.Pen outline)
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
        /// <summary>
        /// Brown rectangle on the left side of an element, drawn only when SpintaPassivaSX is set.
        /// It rises from the foundation bottom (-H-Hf) by Hsp1, is B/2 wide, and adjoins the left
        /// end of the element's top edge. Its points go through the single-point scaleMisure, which
        /// leaves out B1f, so B1f of the left abutment is added to the origin here instead.
        /// </summary>
        private void renderLateralRestraintSX(DrawingContext dc, int index, object obj, System.Windows.Media.Pen outline)
        {
            if (obj == null)
                return;
            if (obj is BridgeElement)
            {
                BridgeElement ab = obj as BridgeElement;
                Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();

                float spinta = ab.Hsp1;

                Abutment leftAbutment = Model.wizardBridge.GetBridgeLeftAbutment();

                r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + leftAbutment.B1f, 0, 0);
                // Ground height at the element origin. It is 0 when the bridge has no elevations.
                float zFoundation = Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().GetZ(r1.Origin.X, 3, 0, false) : 0;

                // The rectangle cannot rise above the ground line. Example: H=5, Hf=1,
                // zFoundation=2 and Hsp1=10 give a cap of 8, so it spans y=-6 to y=2.
                if (spinta > ab.H + zFoundation + ab.Hf) spinta = ab.H + zFoundation + ab.Hf;
                List<Point> points = new List<Point>();

                // A right-kind abutment uses its origin directly, because its top edge starts
                // there. The rectangle extends B/2 to the left of it.
                if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
                {
                    Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, -ab.H - ab.Hf, 0));
                    Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, spinta - ab.H - ab.Hf, 0));
                    Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.B / 2, spinta - ab.H - ab.Hf, 0));
                    Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.B / 2, -ab.H - ab.Hf, 0));
                    System.Windows.Point wT1 = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    System.Windows.Point wT2 = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    System.Windows.Point wL1 = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    System.Windows.Point wL2 = scaleMisure(new System.Windows.Point(p4.X, p4.Y));
                    points.Add(wT1);
                    points.Add(wT2);
                    points.Add(wL1);
                    points.Add(wL2);
                    if (ab.SpintaPassivaSX)
                        renderPolygon(dc, points, System.Windows.Media.Brushes.Brown, outline);
                }
                else if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
                {
                    // A left-kind abutment's top edge starts at -b2, so the origin is moved there
                    // before the same rectangle is built.
                    r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f - ab.b2, 0, 0);
                    Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, -ab.H - ab.Hf, 0));
                    Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, spinta - ab.H - ab.Hf, 0));
                    Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.B / 2, spinta - ab.H - ab.Hf, 0));
                    Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.B / 2, -ab.H - ab.Hf, 0));
                    System.Windows.Point wT1 = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    System.Windows.Point wT2 = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    System.Windows.Point wL1 = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    System.Windows.Point wL2 = scaleMisure(new System.Windows.Point(p4.X, p4.Y));
                    points.Add(wT1);
                    points.Add(wT2);
                    points.Add(wL1);
                    points.Add(wL2);
                    if (ab.SpintaPassivaSX)
                        renderPolygon(dc, points, System.Windows.Media.Brushes.Brown, outline);
                }
                else if (ab is Pier)
                {
                    // A pier's top edge starts at -b2/2.
                    r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f - ab.b2 / 2, 0, 0);
                    Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, -ab.H - ab.Hf, 0));
                    Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, spinta - ab.H - ab.Hf, 0));
                    Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.B / 2, spinta - ab.H - ab.Hf, 0));
                    Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(-ab.B / 2, -ab.H - ab.Hf, 0));
                    System.Windows.Point wT1 = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    System.Windows.Point wT2 = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    System.Windows.Point wL1 = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    System.Windows.Point wL2 = scaleMisure(new System.Windows.Point(p4.X, p4.Y));
                    points.Add(wT1);
                    points.Add(wT2);
                    points.Add(wL1);
                    points.Add(wL2);
                    if (ab.SpintaPassivaSX)
                        renderPolygon(dc, points, System.Windows.Media.Brushes.Brown, outline);
                }
            }
        }
        /// <summary>
        /// Right-side mirror of renderLateralRestraintSX. It uses Hsp2 and SpintaPassivaDX, places
        /// the B/2-wide rectangle to the right of the right end of the top edge, and applies the
        /// same cap at H+zFoundation+Hf.
        /// </summary>
        private void renderLateralRestraintDX(DrawingContext dc, int index, object obj, System.Windows.Media.Pen outline)
        {
            if (obj == null)
                return;
            if (obj is BridgeElement)
            {
                BridgeElement ab = obj as BridgeElement;
                Objects.ReferenceSystem r1 = new Objects.ReferenceSystem();

                float spinta = ab.Hsp2;

                Abutment leftAbutment = Model.wizardBridge.GetBridgeLeftAbutment();

                r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + leftAbutment.B1f, 0, 0);
                float zFoundation = Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().GetZ(r1.Origin.X, 3, 0, false) : 0;

                if (spinta > ab.H + zFoundation + ab.Hf) spinta = ab.H + zFoundation + ab.Hf;
                List<Point> points = new List<Point>();

                if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
                {
                    // A right-kind abutment's top edge ends at +b2, so the origin moves there.
                    r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + leftAbutment.B1f + ab.b2, 0, 0);
                    Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, -ab.H - ab.Hf, 0));
                    Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, spinta - ab.H - ab.Hf, 0));
                    Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.B / 2, spinta - ab.H - ab.Hf, 0));
                    Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.B / 2, -ab.H - ab.Hf, 0));
                    System.Windows.Point wT1 = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    System.Windows.Point wT2 = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    System.Windows.Point wL1 = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    System.Windows.Point wL2 = scaleMisure(new System.Windows.Point(p4.X, p4.Y));
                    points.Add(wT1);
                    points.Add(wT2);
                    points.Add(wL1);
                    points.Add(wL2);
                    if (ab.SpintaPassivaDX)
                        renderPolygon(dc, points, System.Windows.Media.Brushes.Brown, outline);
                }
                else if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
                {
                    // A left-kind abutment's top edge ends at its origin, so the origin only
                    // carries the B1f shift.
                    r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f, 0, 0);
                    Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, -ab.H - ab.Hf, 0));
                    Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, spinta - ab.H - ab.Hf, 0));
                    Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.B / 2, spinta - ab.H - ab.Hf, 0));
                    Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.B / 2, -ab.H - ab.Hf, 0));
                    System.Windows.Point wT1 = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    System.Windows.Point wT2 = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    System.Windows.Point wL1 = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    System.Windows.Point wL2 = scaleMisure(new System.Windows.Point(p4.X, p4.Y));
                    points.Add(wT1);
                    points.Add(wT2);
                    points.Add(wL1);
                    points.Add(wL2);
                    if (ab.SpintaPassivaDX)
                        renderPolygon(dc, points, System.Windows.Media.Brushes.Brown, outline);
                }
                else if (ab is Pier)
                {
                    // A pier's top edge ends at +b2/2.
                    r1.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index) + Model.wizardBridge.GetBridgeLeftAbutment().B1f + ab.b2 / 2, 0, 0);
                    Vector3 p1 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, -ab.H - ab.Hf, 0));
                    Vector3 p2 = r1.GetVector3InGlobalReferenceSystem(new Vector3(0, spinta - ab.H - ab.Hf, 0));
                    Vector3 p3 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.B / 2, spinta - ab.H - ab.Hf, 0));
                    Vector3 p4 = r1.GetVector3InGlobalReferenceSystem(new Vector3(ab.B / 2, -ab.H - ab.Hf, 0));
                    System.Windows.Point wT1 = scaleMisure(new System.Windows.Point(p1.X, p1.Y));
                    System.Windows.Point wT2 = scaleMisure(new System.Windows.Point(p2.X, p2.Y));
                    System.Windows.Point wL1 = scaleMisure(new System.Windows.Point(p3.X, p3.Y));
                    System.Windows.Point wL2 = scaleMisure(new System.Windows.Point(p4.X, p4.Y));
                    points.Add(wT1);
                    points.Add(wT2);
                    points.Add(wL1);
                    points.Add(wL2);
                    if (ab.SpintaPassivaDX)
                        renderPolygon(dc, points, System.Windows.Media.Brushes.Brown, outline);
                }
            }
        }
        /// <summary>
        /// Writes a label at the top of each abutment and pier and at ground level under each span.
        /// Text is 15 units of Calibri in the given brush and is centred horizontally on the
        /// anchor. The single-point scaleMisure is used, so B1f is added to x here.
        /// </summary>
        private void renderText(DrawingContext dc, int index, object obj, System.Windows.Media.Brush brush)
        {
            if (obj == null)
                return;
            if (obj is Abutment)
            {
                float originShift = 0;
                if ((obj as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
                {
                    // A right-kind abutment is labelled AB1 and centred on its top edge, b2/2
                    // right of its origin, shifted by its own B1f.
                    originShift = (obj as Abutment).B1f;
                    FormattedText text;
                    text = new FormattedText("AB1", System.Globalization.CultureInfo.CurrentCulture,
                        System.Windows.FlowDirection.LeftToRight, new Typeface("Calibri"), 15.0, brush);
                    Vector3 v2 = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);
                    System.Windows.Point x = scaleMisure(new System.Windows.Point(v2.X + (obj as Abutment).b2 / 2 + originShift, v2.Y));
                    System.Windows.Point x2 = new System.Windows.Point(x.X - text.Width / 2, x.Y);
                    dc.DrawText(text, x2);
                }
                else
                {
                    // Any other abutment is labelled AB2, centred b2/2 left of its origin and
                    // shifted by B1f of the abutment from GetBridgeLeftAbutment.
                    originShift = Model.wizardBridge.GetBridgeLeftAbutment().B1f; ;
                    FormattedText text;
                    text = new FormattedText("AB2", System.Globalization.CultureInfo.CurrentCulture,
                        System.Windows.FlowDirection.LeftToRight, new Typeface("Calibri"), 15.0, brush);
                    Vector3 v2 = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);
                    System.Windows.Point x = scaleMisure(new System.Windows.Point(v2.X - (obj as Abutment).b2 / 2 + originShift, v2.Y));
                    System.Windows.Point x2 = new System.Windows.Point(x.X - text.Width / 2, x.Y);
                    dc.DrawText(text, x2);
                }
            }
            if (obj is Pier)
            {
                // Integer division turns the DataList index into the label number. Piers at
                // indices 3 and 5 become P1 and P2.
                int n = index / 2;
                FormattedText text;
                text = new FormattedText("P" + n.ToString(), System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight, new Typeface("Calibri"), 15.0, brush);
                Vector3 v2 = new Vector3(Model.wizardBridge.getOriginXElement(index), 0, 0);
                float originShift = Model.wizardBridge.GetBridgeLeftAbutment().B1f;

                System.Windows.Point x = scaleMisure(new System.Windows.Point(v2.X + originShift, v2.Y));
                System.Windows.Point x2 = new System.Windows.Point(x.X - text.Width / 2, x.Y);
                dc.DrawText(text, x2);
            }
            if (obj is Span)
            {
                // Spans at indices 2 and 4 become S1 and S2.
                int n = index / 2;
                float abutmentLengthOffset = Model.wizardBridge.GetBridgeLeftAbutment().B1f;
                Span s = obj as Span;
                // The label is placed half of L left of the span's origin, and its y is the ground
                // height there, or 0 without elevations.
                float xSx = Model.wizardBridge.getOriginXElement(index) - s.L / 2 + abutmentLengthOffset;
                float zFoundation = Model.wizardBridge.GetBridgeElevations() != null ? Model.wizardBridge.GetBridgeElevations().GetZ(xSx, 3, 0, false) : 0;
                FormattedText text;
                text = new FormattedText("S" + n.ToString(), System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight, new Typeface("Calibri"), 15.0, brush);
                System.Windows.Point x = scaleMisure(new System.Windows.Point(xSx, zFoundation));
                System.Windows.Point x2 = new System.Windows.Point(x.X - text.Width / 2, x.Y);
                dc.DrawText(text, x2);
            }
        }

        /// <summary>
        /// Dimension line for the selected span, chosen by spanQuote. It finds the inner ends of
        /// the supporting top edges, b2 or b2/2 from each support origin, and builds coordinates
        /// from there with s's values. B1f is added because Quote scales through the single-point
        /// scaleMisure. It needs BridgeElements at index2-1 and index2+1.
        /// </summary>
        private void renderQuoteSpan(System.Windows.Media.DrawingContext dc, ModelLibrary.Wizard.Bridge.Span s, int index2, System.Windows.Media.Brush brush, System.Windows.Media.Pen outline)
        {
            BridgeElement beLeft = Model.wizardBridge.DataList[index2 - 1] as BridgeElement;
            BridgeElement beRight = Model.wizardBridge.DataList[index2 + 1] as BridgeElement;
            beLeft.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 - 1), 0, 0);
            beRight.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2 + 1), 0, 0);
            Vector3 leftTabS;
            if (beLeft is Abutment && (beLeft as Abutment).AbutmentKind == Tipi.kindOfAbutment.right)
            {
                // The left reference is the right end of the left support's top edge, plus B1f.
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f + beLeft.b2, 0, 0));
            }
            else
            {
                leftTabS = beLeft.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f + beLeft.b2 / 2, 0, 0));
            }
            Vector3 rightTabS;
            if (beRight is Abutment && (beRight as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f + -beRight.b2, 0, 0));

            }
            else
            {
                rightTabS = beRight.ReferenceSystem.GetVector3InGlobalReferenceSystem(new Vector3(Model.wizardBridge.GetBridgeLeftAbutment().B1f + -beRight.b2 / 2, 0, 0));
            }
            // Every case places both ends in model units. Quote then scales them, draws the line
            // with end ticks and puts the label near its midpoint.
            switch (spanQuote)
            {
                case Tipi.BridgeSpanQuote.L:
                    Quote(dc, brush, outline, 10, 10, "L", new System.Windows.Point(leftTabS.X, 0), new System.Windows.Point(rightTabS.X, 0), true, 10);
                    break;
                case Tipi.BridgeSpanQuote.f:
                    // f is measured vertically at mid-span, from y=0 up to the crown height f.
                    Quote(dc, brush, outline, 10, 10, "f", new System.Windows.Point((leftTabS.X + rightTabS.X) / 2, 0), new System.Windows.Point((leftTabS.X + rightTabS.X) / 2, s.f), true, 10);
                    break;
                case Tipi.BridgeSpanQuote.Tb:
                    // Tb is measured horizontally at height Tb, just left of the S1 springing, so
                    // it matches the extra width getArchPoints gives the outer curve.
                    Quote(dc, brush, outline, 10, 10, "Tb", new System.Windows.Point(leftTabS.X - s.S1 - s.Tb, s.Tb), new System.Windows.Point(leftTabS.X - s.S1, s.Tb), true, 10);
                    break;
                case Tipi.BridgeSpanQuote.Tt:
                    Quote(dc, brush, outline, 10, 10, "Tt", new System.Windows.Point((leftTabS.X + rightTabS.X) / 2, s.f), new System.Windows.Point((leftTabS.X + rightTabS.X) / 2, s.f + s.Tt), true, 10);
                    break;
                // Adx has no drawing here, so choosing it shows no dimension.
                case Tipi.BridgeSpanQuote.Adx:
                    break;
                case Tipi.BridgeSpanQuote.S1:
                    Quote(dc, brush, outline, 10, 10, "S1", new System.Windows.Point(leftTabS.X - s.S1, s.Tb), new System.Windows.Point(leftTabS.X, s.Tb), true, 10);
                    break;
                case Tipi.BridgeSpanQuote.S2:
                    Quote(dc, brush, outline, 10, 10, "S2", new System.Windows.Point(rightTabS.X, s.Tb), new System.Windows.Point(rightTabS.X + s.S2, s.Tb), true, 10);
                    break;
                case Tipi.BridgeSpanQuote.Tr:
                    Quote(dc, brush, outline, 10, 10, "Tr", new System.Windows.Point(leftTabS.X, s.Tb), new System.Windows.Point(leftTabS.X + s.Treinf, s.Tb), true, 10);
                    break;
                case Tipi.BridgeSpanQuote.None:
                    break;
            }
        }
        /// <summary>
        /// Dimension line for the selected abutment or pier, chosen by bridgeElementQuote. It uses
        /// the element's own ReferenceSystem, which is set here, and measures along local
        /// coordinates shifted by B1f because Quote uses the single-point scaleMisure.
        /// </summary>
        private void renderQuoteBridgeElement(DrawingContext dc, BridgeElement ab, int index2, System.Windows.Media.Brush brush, System.Windows.Media.Pen outline)
        {
            ab.ReferenceSystem.Origin = new Vector3(Model.wizardBridge.getOriginXElement(index2), 0, 0);
            // pointOnXAxis becomes the left end of the top edge. It starts at the origin plus B1f,
            // which already suits a right-kind abutment whose top edge starts at the origin.
            float pointOnXAxis = Model.wizardBridge.GetBridgeLeftAbutment().B1f + ab.ReferenceSystem.Origin.X;
            // A left-kind abutment's top edge starts b2 left of its origin, and a pier's starts
            // b2/2 left.
            if (ab is Abutment && (ab as Abutment).AbutmentKind == Tipi.kindOfAbutment.left)
            {
                pointOnXAxis -= ab.b2;
            }
            else if (ab is Pier)
            {
                pointOnXAxis -= ab.b2 / 2;
            }
            // Horizontal dimensions are drawn at fixed fractions of the depth, -H/2, -H/3 or
            // -2H/3, or at mid-foundation, so that different choices do not overlap. Example: H=6
            // places b1 at y=-3, Tr2L at y=-2 and Tr1L at y=-4.
            switch (bridgeElementQuote)
            {
                case Tipi.BridgeElementQuote.H:
                    Quote(dc, brush, outline, 10, 10, "H", new System.Windows.Point(pointOnXAxis, 0), new System.Windows.Point(pointOnXAxis, -ab.H), true, 10);
                    break;
                case Tipi.BridgeElementQuote.b:
                    break;
                case Tipi.BridgeElementQuote.B:
                    break;
                case Tipi.BridgeElementQuote.b1:
                    Quote(dc, brush, outline, 10, 10, "b1", new System.Windows.Point(pointOnXAxis - ab.b1, -ab.H / 2), new System.Windows.Point(pointOnXAxis, -ab.H / 2), true, 10);
                    break;
                case Tipi.BridgeElementQuote.b2:
                    Quote(dc, brush, outline, 10, 10, "b2", new System.Windows.Point(pointOnXAxis, -ab.H / 2), new System.Windows.Point(pointOnXAxis + ab.b2, -ab.H / 2), true, 10);
                    break;
                case Tipi.BridgeElementQuote.b3:
                    Quote(dc, brush, outline, 10, 10, "b3", new System.Windows.Point(pointOnXAxis + ab.b2, -ab.H / 2), new System.Windows.Point(pointOnXAxis + ab.b2 + ab.b3, -ab.H / 2), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Hf:
                    Quote(dc, brush, outline, 10, 10, "Hf", new System.Windows.Point(pointOnXAxis - ab.B, -ab.H - ab.Hf), new System.Windows.Point(pointOnXAxis - ab.B, -ab.H), true, 10);
                    break;
                case Tipi.BridgeElementQuote.b1f:
                    Quote(dc, brush, outline, 10, 10, "b1f", new System.Windows.Point(pointOnXAxis - ab.b1 - ab.B1f, -ab.H - ab.Hf / 2), new System.Windows.Point(pointOnXAxis - ab.b1, -ab.H - ab.Hf / 2), true, 10);
                    break;
                case Tipi.BridgeElementQuote.b3f:
                    Quote(dc, brush, outline, 10, 10, "b3f", new System.Windows.Point(pointOnXAxis + ab.b2 + ab.b3, -ab.H - ab.Hf / 2), new System.Windows.Point(pointOnXAxis + ab.b2 + ab.b3 + ab.B3f, -ab.H - ab.Hf / 2), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Tr1L:
                    Quote(dc, brush, outline, 10, 10, "Tr1L", new System.Windows.Point(pointOnXAxis - ab.b1 - ab.TreinfBotLeft, -ab.H * 2 / 3), new System.Windows.Point(pointOnXAxis - ab.b1, -ab.H * 2 / 3), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Tr1R:
                    Quote(dc, brush, outline, 10, 10, "Tr1R", new System.Windows.Point(pointOnXAxis + ab.b2 + ab.b3, -ab.H * 2 / 3), new System.Windows.Point(pointOnXAxis + ab.b2 + ab.b3 + ab.TreinfBotRight, -ab.H * 2 / 3), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Tr2L:
                    Quote(dc, brush, outline, 10, 10, "Tr2L", new System.Windows.Point(pointOnXAxis - ab.TreinfTopLeft, -ab.H / 3), new System.Windows.Point(pointOnXAxis, -ab.H / 3), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Tr2R:
                    Quote(dc, brush, outline, 10, 10, "Tr2R", new System.Windows.Point(pointOnXAxis + ab.b2, -ab.H / 3), new System.Windows.Point(pointOnXAxis + ab.b2 + ab.TreinfTopRight, -ab.H / 3), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Hsp1:
                    Quote(dc, brush, outline, 10, 10, "Hsp1", new System.Windows.Point(pointOnXAxis - ab.B, (-ab.H - ab.Hf)), new System.Windows.Point(pointOnXAxis - ab.B, (-ab.H - ab.Hf + ab.Hsp1)), true, 10);
                    break;
                case Tipi.BridgeElementQuote.Hsp2:
                    Quote(dc, brush, outline, 10, 10, "Hsp2", new System.Windows.Point(pointOnXAxis + ab.B, (-ab.H - ab.Hf)), new System.Windows.Point(pointOnXAxis + ab.B, (-ab.H - ab.Hf + ab.Hsp2)), true, 10);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Draws a dimension between two model-space points. It strokes the line and, at each end,
        /// two ticks perpendicular to it and two at 45°, then centres the label s on the midpoint
        /// and shifts it by textOffsetX and textOffsetY in pixels. dimquote is both the font size
        /// and the tick half-length factor. The ticks reach 2·dimquote model units on each side
        /// before scaling, so their pixel size follows the zoom. p1 and p2 must differ, because
        /// normalizing a zero-length direction divides by zero.
        /// </summary>
        private void Quote(DrawingContext dc, System.Windows.Media.Brush brush, System.Windows.Media.Pen outline, float textOffsetX, float textOffsetY, string s,
            System.Windows.Point p1, System.Windows.Point p2, bool drawlineQuote, float dimquote = 10)//distances in meters
        {
            FormattedText text;
            text = new FormattedText(s, System.Globalization.CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight, new Typeface("Calibri"),
                (double)dimquote, brush);
            Vector3 ls = new Vector3(Convert.ToSingle(p1.X), Convert.ToSingle(p1.Y), 0);
            Vector3 le = new Vector3(Convert.ToSingle(p2.X), Convert.ToSingle(p2.Y), 0);
            Vector3 S, D, P, N, PU, PB, NU, NB;
            // v is the unit direction from p1 to p2.
            Vector3 v = le - ls;
            v.Normalize();
            // Crossing UnitZ with v rotates v by +90° in the drawing plane. Example: p1=(0,0) and
            // p2=(4,0) give v=(1,0,0) and n=(0,1,0), so with dimquote 10, S=(0,20) and D=(0,-20).
            Vector3 n = Vector3.Cross(Vector3.UnitZ, v);
            S = ls + n * 2 * dimquote;
            D = ls - n * 2 * dimquote;
            P = le + n * 2 * dimquote;
            N = le - n * 2 * dimquote;

            // vr is v turned 45° about Z. In the same example vr≈(0.707,0.707), so PU≈(14.1,14.1)
            // and PB≈(-14.1,-14.1): a slanted tick through p1.
            Vector3 vr = Vector3.Transform(v, Microsoft.Xna.Framework.Matrix.CreateRotationZ(Convert.ToSingle(Math.PI / 4)));

            PU = ls + vr * 2 * dimquote;
            PB = ls - vr * 2 * dimquote;
            NU = le + vr * 2 * dimquote;
            NB = le - vr * 2 * dimquote;



            // Only here are the model points converted to pixels. All tick endpoints go through
            // the same mapping, so the ticks stay attached to the line ends.
            System.Windows.Point pp1 = scaleMisure(p1);
            System.Windows.Point pp2 = scaleMisure(p2);

            if (drawlineQuote)
                dc.DrawLine(outline, pp1, pp2);

            System.Windows.Point s1 = scaleMisure(new System.Windows.Point(S.X, S.Y));
            System.Windows.Point d1 = scaleMisure(new System.Windows.Point(D.X, D.Y));
            System.Windows.Point n1;
            System.Windows.Point pu1 = scaleMisure(new System.Windows.Point(PU.X, PU.Y));
            System.Windows.Point pb1 = scaleMisure(new System.Windows.Point(PB.X, PB.Y));
            System.Windows.Point p22;
            // With drawlineQuote false, only the label is drawn. Every caller in this class passes
            // true.
            if (drawlineQuote)
            {
                dc.DrawLine(outline, pp1, s1);
                dc.DrawLine(outline, pp1, d1);
                dc.DrawLine(outline, pp1, pu1);
                dc.DrawLine(outline, pp1, pb1);
            }
            n1 = scaleMisure(new System.Windows.Point(N.X, N.Y));
            p22 = scaleMisure(new System.Windows.Point(P.X, P.Y));
            System.Windows.Point nu1 = scaleMisure(new System.Windows.Point(NU.X, NU.Y));
            System.Windows.Point nb1 = scaleMisure(new System.Windows.Point(NB.X, NB.Y));

            if (drawlineQuote)
            {
                dc.DrawLine(outline, pp2, p22);
                dc.DrawLine(outline, pp2, n1);
                dc.DrawLine(outline, pp2, nu1);
                dc.DrawLine(outline, pp2, nb1);
            }

            // The midpoint is taken in model space and then scaled, so the label follows the line
            // wherever the view places it.
            System.Windows.Point pm = new System.Windows.Point((p2.X + p1.X) / 2.0, (p2.Y + p1.Y) / 2.0);
            System.Windows.Point pm1 = scaleMisure(pm);
            // Subtracting half the text size centres the label on the midpoint before the fixed
            // pixel offsets are added.
            pm1 = new System.Windows.Point(pm1.X + textOffsetX - text.Width / 2, pm1.Y + textOffsetY - text.Height / 2);
            dc.DrawText(text, pm1);
        }

        /// <summary>
        /// Points on an ellipse with semi-axes a (x) and b (y) around (h,k), from angle alpha
        /// towards 0. step = 2·alpha/vertexCount, so alpha=π and vertexCount=100 give a step of
        /// π/50, about 0.0628, and a half ellipse of about 51 points. The clockwise flag picks the
        /// direction of the sweep.
        /// </summary>
        public List<Point> CreateEllipse(float a, float b,
                                 float h, float k, int vertexCount, float alpha, bool clockwise = true)
        {
            var result = new List<Point>();
            float alphaf = Convert.ToSingle(alpha);
            float step = 2 * alphaf / vertexCount;

            if (clockwise)
            {
                // The sweep runs from alpha down to zero, over the top from the left end to the
                // right end when alpha=π. The -step bound keeps the angle near 0 even when
                // rounding leaves it slightly negative, and it can add one point just below k.
                for (var i = alphaf; i >= -step; i -= step)
                {
                    var p = new Point(h + a * (float)Math.Cos(i),
                                      k + b * (float)Math.Sin(i));

                    result.Add(p);
                }
            }
            else
            {
                // The sweep runs from 0 up to alpha, from the right end back over the top to the
                // left end. Whether the point exactly at alpha is included depends on how the
                // summed float step rounds.
                for (var i = 0f; i <= alphaf; i += step)
                {
                    var p = new Point(
                                      h + a * (float)Math.Cos(i),
                                      k + b * (float)Math.Sin(i));
                    result.Add(p);
                }
            }
            return result;
        }
        /// <summary>
        /// Paints the whole view in layers, because later WPF drawing calls cover earlier ones. The
        /// first pass paints span fill and ground lines, the second element bodies with their
        /// restraints, reinforcements, foundations and selected-element dimension. The third paints
        /// arches, arch reinforcements, the selected-span dimension and labels, and the last the
        /// getPulvinoPoints polygons on top. k is reset before each pass so it always equals the
        /// DataList index of o.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // In a designer there is no model to read, so nothing is drawn.
            if (IsInDesignMode())
                return;
            float width = Convert.ToSingle(Width);
            float height = Convert.ToSingle(Height);

            int k = 0;
            k = 0;
            // Span fill goes first so that element bodies and arches painted later cover its
            // edges.
            foreach (object o in Model.wizardBridge.DataList)
            {
                if (o is Span)
                {
                    if (k == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;
                    renderPolygon(drawingContext, getSpanPoints(o as Span, k), System.Windows.Media.Brushes.Orange, pen);
                }
                if (o is Elevations)
                {
                    // All three ground profiles are drawn when the Elevations entry is reached.
                    // getBackfillLines updates the elevations' X values before DrawSection reads
                    // them below.
                    renderLine(drawingContext, getBackfillLines(1), penLine);
                    renderLine(drawingContext, getBackfillLines(2), penLine);
                    renderLine(drawingContext, getBackfillLines(3), penLine);
                    // The section marker appears only while the Elevations entry itself is the
                    // selected DataList index.
                    if (k == _selectedIndex)
                    {
                        DrawSection(drawingContext, o as Elevations);
                    }
                }
                k++;
            }
            k = 0;
            foreach (object o in Model.wizardBridge.DataList)
            {
                BridgeElement bsx = o as BridgeElement;
                if (bsx != null)
                {
                    if (k == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;
                    // Restraint rectangles are drawn before the body so the body outline lies on
                    // top. Each call creates its own sandy brown pen, 3 units wide, for the
                    // outline.
                    renderLateralRestraintSX(drawingContext, k, o, new System.Windows.Media.Pen(System.Windows.Media.Brushes.SandyBrown, 3));
                    renderLateralRestraintDX(drawingContext, k, o, new System.Windows.Media.Pen(System.Windows.Media.Brushes.SandyBrown, 3));
                    renderPolygon(drawingContext, getBridgeElementsPoints(bsx, k), System.Windows.Media.Brushes.Gray, pen);
                    if (bsx.isReinfLeft)
                        renderPolygon(drawingContext, getBridgeElementsReinforcementLeftPoints(bsx, k), System.Windows.Media.Brushes.DarkGray, pen);
                    if (bsx.isReinfRight)
                        renderPolygon(drawingContext, getBridgeElementsReinforcementRightPoints(bsx, k), System.Windows.Media.Brushes.DarkGray, pen);
                    renderPolygon(drawingContext, getFoundationsPoints(bsx, k), System.Windows.Media.Brushes.DarkGray, pen);
                    // Only the selected element gets a dimension line. Its type is chosen by
                    // bridgeElementQuote.
                    if (k == _selectedIndex)
                        renderQuoteBridgeElement(drawingContext, bsx, k, System.Windows.Media.Brushes.Yellow, pen2);
                }
                k++;
            }
            k = 0;
            // Arches are painted after the elements, so an arch band that overlaps a support top
            // is drawn over it.
            foreach (object o in Model.wizardBridge.DataList)
            {
                Span s = o as Span;
                if (s != null)
                {
                    if (k == _selectedIndex)
                        pen = penSelected;
                    else
                        pen = penUnSelected;
                    renderPolygon(drawingContext, getArchPoints(s, k), System.Windows.Media.Brushes.DarkOrange, pen);
                    // The reinforcement band is skipped when Treinf is zero or negative.
                    if (s.Treinf > 0)
                        renderPolygon(drawingContext, getArchReinforcementsPoints(s, k), System.Windows.Media.Brushes.DarkGray, pen);
                    if (k == _selectedIndex)
                        renderQuoteSpan(drawingContext, s, k, System.Windows.Media.Brushes.Yellow, pen2);
                }
                // Labels are drawn for every DataList entry but only when the control is taller
                // than 50 pixels, so a small preview stays free of text.
                if ((this.ActualHeight) > 50)
                {
                    renderText(drawingContext, k, o, System.Windows.Media.Brushes.Black);
                }
                k++;
            }
            k = 0;
            // Last pass. These polygons always use the unselected pen, so they are never
            // highlighted even on the selected element.
            foreach (object o in Model.wizardBridge.DataList)
            {
                if (o is BridgeElement)
                {
                    pen = penUnSelected;
                    renderPolygon(drawingContext, getPulvinoPoints(o as BridgeElement, k), System.Windows.Media.Brushes.DarkGray, pen);
                }
                k++;
            }
        }
        /// <summary>
        /// Vertical line at the selected ground section, from y=0 to that section's Z3, in the
        /// yellow pen2. It needs more than one elevation and a valid _selectedSection. With a
        /// single constant elevation, no marker is drawn.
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
                renderLine(drawingContext, points, pen2);
            }
        }
        /// <summary>
        /// Maps model coordinates to control pixels in place and returns the same list. Both axes
        /// share one scale, chosen to fit the preview extent (getMaxLengthForPreview by
        /// getMaxHeigthForPreview) into ActualWidth by ActualHeight. y is flipped so model up is
        /// screen up. x is shifted right by the left abutment's b1+B1f, plus B/2 when it has a left
        /// restraint.
        /// </summary>
        private List<Point> scaleMisure(List<Point> m)
        {
            float width = Convert.ToSingle(this.ActualWidth);
            float heigth = Convert.ToSingle(this.ActualHeight);
            // imgScaleRatio and ratioBridge compare height to width for the control and for the
            // bridge extent, to decide which side limits the scale.
            float imgScaleRatio = heigth / width;


            
            float lenght = Model.wizardBridge.getMaxLengthForPreview();
            float worthBridge = Model.wizardBridge.getMaxHeigthForPreview();
            float maxZPileAbutmentForeachSection = Model.wizardBridge.getMaxHeigthPileAbutmentForPreview();
            float ratioBridge = worthBridge / lenght;

            float originShiftX = 0;
            // The shift applies only when DataList entry 1 is an Abutment, and that list needs at
            // least two entries. The values come from GetBridgeLeftAbutment.
            if (Model.wizardBridge.DataList[1] is Abutment)
            {
                Abutment a = Model.wizardBridge.GetBridgeLeftAbutment();
                if (a.SpintaPassivaSX)
                    originShiftX += a.B / 2;
                originShiftX += a.B1f + a.b1;
            }
            // A bridge relatively taller than the control is fitted by height and centred
            // horizontally. Example: a 400×300 control with a 40×40 extent gives scale 7.5 and an
            // x offset of 200-150=50.
            if (ratioBridge > imgScaleRatio)
            {
                for (int i = 0; i < m.Count; i++)
                {
                    // In this branch a model y equal to -maxZPileAbutmentForeachSection lands on
                    // the bottom edge of the control, since its two terms cancel to the height.
                    m[i] = new Point((originShiftX + m[i].X) * heigth / worthBridge + width / 2 - lenght * heigth / worthBridge / 2, -m[i].Y * heigth / worthBridge + heigth - maxZPileAbutmentForeachSection * heigth / worthBridge);
                }
            }
            else
            {
                for (int i = 0; i < m.Count; i++)
                {
                    // Otherwise the bridge is fitted by width, starting at x=0. Example: 800×200
                    // pixels and a 100×20 extent give scale 8, so model x=10 with no shift maps to
                    // pixel 80. The vertical offset term still uses height/worthBridge.
                    m[i] = new Point((originShiftX + m[i].X) * width / lenght, -m[i].Y * width / lenght + heigth - maxZPileAbutmentForeachSection * heigth / worthBridge);
                }
            }
            return m;
        }
        /// <summary>
        /// Single-point version with the same fit rules, used by Quote, renderText and the
        /// restraint rectangles. Its x shift is only b1, plus B/2 with a left restraint, so callers
        /// add B1f to their x values to line up with the list version.
        /// </summary>
        private Point scaleMisure(Point m)
        {
            float width = Convert.ToSingle(this.ActualWidth);
            float heigth = Convert.ToSingle(this.ActualHeight);
            float imgScaleRatio = heigth / width;
            float lenght = Model.wizardBridge.getMaxLengthForPreview();
            float worthBridge = Model.wizardBridge.getMaxHeigthForPreview();
            float maxZPileAbutmentForeachSection = Model.wizardBridge.getMaxHeigthPileAbutmentForPreview();
            float ratioBridge = worthBridge / lenght;




            float originShiftX = 0;
            if (Model.wizardBridge.DataList[1] is Abutment)
            {
                Abutment s = Model.wizardBridge.GetBridgeLeftAbutment();
                originShiftX = s.b1;
                if (s.SpintaPassivaSX)
                    originShiftX += s.B / 2;
            }

            if (ratioBridge > imgScaleRatio)
            {
                m = new Point((originShiftX + m.X) * heigth / worthBridge + width / 2 - lenght * heigth / worthBridge / 2, -m.Y * heigth / worthBridge + heigth - maxZPileAbutmentForeachSection * heigth / worthBridge);
            }
            else
            {
                m = new Point((originShiftX + m.X) * width / lenght, -m.Y * width / lenght + heigth - maxZPileAbutmentForeachSection * heigth / worthBridge);
            }
            return m;
        }
        /// <summary>
        /// Inverse of the list scaleMisure: turns a pixel position back into model coordinates with
        /// the same fit branch and the full b1+B1f shift. Example in the width-fit case: scale 8,
        /// no shift, pixel x=80 gives model x=10.
        /// </summary>
        private Point scaleMisureInverse(Point m)
        {
            float width = Convert.ToSingle(this.ActualWidth);
            float heigth = Convert.ToSingle(this.ActualHeight);
            float imgScaleRatio = heigth / width;
            float lenght = Model.wizardBridge.getMaxLengthForPreview();
            float worthBridge = Model.wizardBridge.getMaxHeigthForPreview();
            float maxZPileAbutmentForeachSection = Model.wizardBridge.getMaxHeigthPileAbutmentForPreview();
            float ratioBridge = worthBridge / lenght;




            float originShiftX = 0;
            if (Model.wizardBridge.DataList[1] is Abutment)
            {
                Abutment s = Model.wizardBridge.GetBridgeLeftAbutment();
                originShiftX = s.b1 + s.B1f;
                if (s.SpintaPassivaSX)
                    originShiftX += s.B / 2;
            }

            if (ratioBridge > imgScaleRatio)
            {
                // Height-fit branch: the horizontal centring offset is undone, then the result is
                // divided by the scale height/worthBridge.
                m = new Point(-originShiftX + (worthBridge / heigth) * (m.X - width / 2 + lenght * heigth / worthBridge / 2), -(worthBridge / heigth) * (m.Y - heigth + maxZPileAbutmentForeachSection * heigth / worthBridge));
            }
            else
            {
                // Width-fit branch: x is divided by the scale width/lenght. y uses the same
                // vertical offset term as the forward mapping, so a round trip gives back the
                // original point.
                m = new Point(m.X * lenght / width - originShiftX, -(lenght / width) * (m.Y - heigth + maxZPileAbutmentForeachSection * heigth / worthBridge));

            }
            return m;
        }
        /// <summary>
        /// Turns a double-click into a DataList index. The pixel position becomes a model point.
        /// Points above y=0, where the arches are drawn, select a span; points at or below it
        /// select an abutment or pier. m.X is compared with the x boundaries from
        /// getWorthAbscissaBridge as if they were ascending. If no interval matches, no event is
        /// raised.
        /// </summary>
        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            double x = e.GetPosition(this).X;
            double y = e.GetPosition(this).Y;
            Point m = new Point(x, y);
            m = scaleMisureInverse(m);

            // The loops below use the even entries from index 2 as span limits and the odd entries
            // as element limits.
            List<double> asc = Model.wizardBridge.getWorthAbscissaBridge();

            if (m.Y > 0)
            {
                int cluster = -1;// the cluster if parte of, i


                int k = 0;
                // Example: with m.X below asc[2], the first step gives cluster 1. Below asc[4] but
                // not asc[2], it gives cluster 2.
                for (int i = 2; i < asc.Count; i += 2)
                {
                    k++;
                    if (m.X < asc[i])
                    {
                        cluster = k;
                        break;
                    }
                }
                if (cluster > 0)
                {
                    // Spans sit at even DataList indices from 2, so cluster 1 maps to index 2 and
                    // cluster 2 to index 4.
                    int indexEl = 2 + (cluster - 1) * 2;
                    Raise_SelectedElementEvent(indexEl);
                    return;
                }
            }
            else
            {
                int cluster = -1;
                int k = 0;
                // Example: m.X between asc[1] and asc[3] fails the first test, k=1, and passes the
                // second, k=2, giving index 3.
                for (int i = 1; i < asc.Count; i += 2)
                {
                    k++;
                    if (m.X < asc[i])
                    {
                        cluster = k;
                        break;
                    }
                }
                // After the loop k is one past the last tested interval. A point beyond
                // asc[Count-2] takes that next cluster. With six boundaries and no match, k
                // reaches 3 and becomes 4, which gives index 7. This needs at least two entries in
                // asc.
                k++;
                if (m.X > asc[asc.Count - 2])
                {
                    cluster = k;
                }
                if (cluster > 0)
                {
                    // Elements sit at odd DataList indices, so cluster 1 maps to index 1, the
                    // first abutment, and cluster 2 to index 3.
                    int indexEl = 1 + (cluster - 1) * 2;
                    Raise_SelectedElementEvent(indexEl);
                    return;
                }
            }
        }

        /// <summary>
        /// Event payload carrying the DataList index of the element that was double-clicked.
        /// </summary>
        public class SelectedElementEventArgs : EventArgs
        {
            public SelectedElementEventArgs(int s)
            {
                SelectedItem = s;
            }
            public int SelectedItem { get; set; }
        }

        /// <summary>
        /// Signature of SelectedElementEvent handlers, which receive this control as sender.
        /// </summary>
        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);
    }
}
