/*
 * Draws a cross-section of the bridge defined in the wizard model and lets the user pick an
 * element by double-clicking. OnRender reads the lanes from Model.wizardBridge and draws them left
 * to right. For each lane it can draw a vehicle or train image, a lane number, the backfill and
 * two guardrails, in that order. Every shape is built in model units, with x across the bridge
 * width and y upward, then mapped to control pixels by scaleMisure. The mouse handler reverses
 * that mapping with scaleMisureInverse and raises SelectedElementEvent. The host passes a lane
 * back through setSelectedIndex, which redraws with that lane highlighted.
 */
#region 

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using Span = ModelLibrary.Wizard.Bridge.Span;

using ModelLibrary;
using ModelLibrary.Wizard.Bridge;
using UtilityLibrary.Tipi;
#endregion

namespace WindowsHistra.Wizard.Bridge.Geometry_Definition
{
    /// <summary>
    /// Interaction logic for SectionBridgeGraphicView.xaml
    /// </summary>
    public partial class SectionBridgeGraphicView : UserControl
    {
        /// <summary>
        /// Vertical layers in model units, stacked from y=0 upward: backfill from 0 to 100, then
        /// the street slab from 100 to 150. The lane's own Height is added on top of the slab.
        /// </summary>
        float hbackfill = 100f;
        float hstreet = 50f;
        /// <summary>
        /// hwheels and lWheel have no initializer, so they start at 0. hwheels is still added into
        /// bridge_h by every scaling method.
        /// </summary>
        float hwheels;
        /// <summary>
        /// hVehicles and lVehicle are overwritten at the start of every OnRender. hVehicles is also
        /// part of bridge_h, so it changes the scale of the whole drawing, not only the vehicle
        /// size.
        /// </summary>
        float hVehicles = 200f;
        float hVehicles2 = 200f;
        float hguardrail = 220f;
        float lWheel;
        float lVehicle = 150;
        float lVehicle2 = 150;
        /// <summary>
        /// -1 means no lane is highlighted, because the lane counter in OnRender starts at 0 and
        /// never matches it.
        /// </summary>
        private int _selectedIndex;


        public event SelectedElementEventHandler SelectedElementEvent;
        /// <summary>
        /// Passes the chosen element index to any subscribers. The null check skips raising when
        /// nobody has subscribed.
        /// </summary>
        private void Raise_SelectedElementEvent(int s)
        {
            if (this.SelectedElementEvent != null)
            {
                SelectedElementEvent(this, new SelectedElementEventArgs(s));
            }

        }

        public SectionBridgeGraphicView()
        {
            InitializeComponent();
            _selectedIndex = -1;
        }

       
       static bool IsInDesignMode()
        {
            // Reads the default of the designer's IsInDesignMode property, which is true inside
            // the visual designer and false at run time. This lets OnRender skip model access
            // there.
            return (bool)System.ComponentModel.DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(System.Windows.DependencyObject)).DefaultValue;         
        }
        public void setSelectedIndex(int i)
        {
            // Only stores the index. InvalidateVisual forces OnRender to run again, so the yellow
            // highlight moves to lane i.
            _selectedIndex = i;
            this.InvalidateVisual();
        }
        
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The designer has no wizard model loaded, so drawing stops here.
            if (IsInDesignMode())
            {
                return;
            }

            Model model = Model.GetIstance();
            WizardEnum wizardType = model.Wizard;
            // Vehicle sizes must be set before any geometry is built, because scaleMisure reads
            // hVehicles through bridge_h. Geometry and tank-geometry wizards get a larger box (380
            // high, 280 long) for the train image. Other wizards use 250 by 200 for trucks and 150
            // by 200 for the other vehicle image.
            if (wizardType == WizardEnum.Wizard_Bridge_Geometryc || wizardType == WizardEnum.Wizard_Tank_Geometry)
            {
                hVehicles = 380;
                lVehicle = 280;
            }
            else
            {
                hVehicles =250;
                lVehicle = 200;
                hVehicles2 = 150;
                lVehicle2 = 200;
            }
            
            float width = Convert.ToSingle(this.Width);
            float height = Convert.ToSingle(this.Height);

            Pen myPen = new Pen(Brushes.Black, 1);

            int c = 0;
            Brush colour = Brushes.Black;
            // In acceptance tests, a 20-unit strip as wide as the lane is drawn just above the
            // lane surface. It is coloured with the brush of the lane's load template. Lanes whose
            // template key is missing are skipped, but c still advances so indices stay aligned
            // with wn.
            if (wizardType == WizardEnum.Wizard_Tank_Acceptance_Tests)
            {
                foreach (Corsia cor in Model.wizardBridge.GetBridgeDefinition().wn)
                {
                    if (model.Collections.Templates.ContainsKey(cor.LaneLoadsSchema1))
                    {
                        colour = model.Collections.Templates[cor.LaneLoadsSchema1].Brush;
                        renderPolygon(drawingContext, getVehicleCorsia(c, cor.Width, 20), colour, myPen);


                    }
                    c++;
                }
            }
            c = 0;
            foreach (Corsia cor in Model.wizardBridge.GetBridgeDefinition().wn)
            {

                // The selected lane is yellow. Other lanes alternate between gray for even indices
                // and dark gray for odd ones, so neighbouring lanes stay distinct.
                if (c == _selectedIndex)
                {
                    colour = Brushes.Yellow;
                }
                else
                {
                    if (c % 2 == 0)
                    {
                        colour = Brushes.Gray;
                    }
                    else
                    {
                        colour = Brushes.DarkGray;  
                    }
                }
                renderPolygon(drawingContext, getBridgeSectionCorsia(c), colour, myPen);

                if (cor.AllowVehicle)
                {

                    // Geometry wizards always show the train image for lanes that allow vehicles.
                    // Other wizards choose by the lane's vehicle type code.
                    if (wizardType == WizardEnum.Wizard_Bridge_Geometryc || wizardType == WizardEnum.Wizard_Tank_Geometry)
                    {
                        renderImage(drawingContext, getVehicleCorsia(c, lVehicle, hVehicles), "treno.png");
                    
                    }
                    else
                    {

                        // These four type codes use the truck image in the large box. Any other
                        // positive code uses the second image in the smaller box. A code of 0 or
                        // below draws no vehicle.
                        if( 
                        cor.LaneLoadsSchema1Vehicle == (int)UtilityLibrary.Tipi.Schema1Lane1VehicleType.s3As1 
                            || cor.LaneLoadsSchema1Vehicle == (int)UtilityLibrary.Tipi.Schema1Lane1VehicleType.s3A17
                            || cor.LaneLoadsSchema1Vehicle == (int)UtilityLibrary.Tipi.Schema1Lane1VehicleType.s3A23
                            || cor.LaneLoadsSchema1Vehicle  == (int)UtilityLibrary.Tipi.Schema1Lane1VehicleType.s3A24                        
                            )
                        {
                            renderImage(drawingContext, getVehicleCorsia(c, lVehicle, hVehicles), "camion.png");
                        }
                        else if (cor.LaneLoadsSchema1Vehicle > 0)
                        {
                            renderImage(drawingContext, getVehicleCorsia(c, lVehicle2, hVehicles2), "LanciaY.png");                            
                        }

                    }
                }

                c++;
            }

            c = 0;
            foreach (Corsia cor in Model.wizardBridge.GetBridgeDefinition().wn)
            {

                // Labels are drawn in a separate pass, after every lane and vehicle, so no later
                // lane polygon paints over them. Labels are skipped when the control is 50 pixels
                // high or less.
                if (this.ActualHeight > 50)
                    renderTextCorsia(drawingContext, c, Brushes.Black);
                c++;
            }

            // Backfill and guardrails come last, so they are painted over anything drawn earlier
            // at the same spot.
            renderPolygon(drawingContext, getBackfill(), Brushes.Orange, myPen);

            renderPolygon(drawingContext, getGuardRailSX(8), Brushes.White, myPen);
            renderPolygon(drawingContext, getGuardRailDX(8), Brushes.White, myPen);
            
        }

        /// <summary>
        /// Maps model points to pixels in place and returns the same list. The model's
        /// height-to-width ratio is compared with the window's. If the model is relatively taller,
        /// it scales by height and centres horizontally. Otherwise it scales by width from the left
        /// edge. Y is flipped so model y=0 lies on the bottom edge of the control.
        /// </summary>
        private List<Point> scaleMisure(List<Point> m)
        {
            float finestra_w = Convert.ToSingle(this.ActualWidth);
            float finestra_h = Convert.ToSingle(this.ActualHeight);

            float ratiofinestra = finestra_h / finestra_w;

            float bridge_w = Model.wizardBridge.GetBridgeDefinition().Width;
            Abutment bridge_leftAbuttment = Model.wizardBridge.GetBridgeLeftAbutment();
            Span bridge_firstSpan = Model.wizardBridge.GetBridgeFirstSpan();

            float bridge_maxHeigthElevations = Model.wizardBridge.getMaxHeigthElevations();

            float bridge_maxspan = bridge_leftAbuttment.H;

            // Vertical extent that must fit in the window: backfill + street + wheels + vehicle
            // height.
            float bridge_h = hbackfill + hstreet + hwheels + hVehicles;

            float ratio = bridge_h / bridge_w;

            float pavframe_w = 0f;



            //if necessary scalo in base all'altezza
            if (ratio > ratiofinestra)
            {
                for (int i = 0; i < m.Count; i++)
                {

                    m[i] = new Point((pavframe_w + m[i].X) * (finestra_h / bridge_h) +
                    finestra_w / 2f - ((bridge_w * finestra_h / bridge_h)) / 2f,

                    -(m[i].Y * finestra_h / bridge_h) + finestra_h);

                }
                // se no scalo in base alla base
            }
            else
            {
                for (int i = 0; i < m.Count; i++)
                {

                    m[i] = new Point((pavframe_w + m[i].X) * (finestra_w / bridge_w)

                    , -(m[i].Y * finestra_w / bridge_w) + finestra_h);

                }
            }

            return m;

        }



        /// <summary>
        /// Single-point version of the list mapping above, with the same two branches and formulas.
        /// It returns a new Point rather than changing the caller's value.
        /// </summary>
        private Point scaleMisure(Point m)
        {
            float finestra_w = Convert.ToSingle(this.ActualWidth);
            float finestra_h = Convert.ToSingle(this.ActualHeight);

            float ratiofinestra = finestra_h / finestra_w;

            float bridge_w = Model.wizardBridge.GetBridgeDefinition().Width;
            Abutment bridge_leftAbuttment = Model.wizardBridge.GetBridgeLeftAbutment();
            Span bridge_firstSpan = Model.wizardBridge.GetBridgeFirstSpan();

            float bridge_maxHeigthElevations = Model.wizardBridge.getMaxHeigthElevations();

            float bridge_maxspan = bridge_leftAbuttment.H;

            float bridge_h = hbackfill + hstreet + hwheels + hVehicles;

            float ratio = bridge_h / bridge_w;

            float pavframe_w = 0f;



            //if necessary scalo in base all'altezza
            if (ratio > ratiofinestra)
            {

                m = new Point((pavframe_w + m.X) * (finestra_h / bridge_h) +
                finestra_w / 2f - ((bridge_w * finestra_h / bridge_h)) / 2f,

                -(m.Y * finestra_h / bridge_h) + finestra_h);

                // se no scalo in base alla base
            }
            else
            {
                m = new Point((pavframe_w + m.X) * (finestra_w / bridge_w)

                , -(m.Y * finestra_w / bridge_w) + finestra_h);

            }

            return m;

        }
        /// <summary>
        /// Inverse of scaleMisure: turns a pixel position into model units. It subtracts the
        /// centring offset and divides by the same factor in the height-fitted case. It multiplies
        /// by bridge_w/finestra_w in the width-fitted case. The branch test must match scaleMisure,
        /// so both must read the same hVehicles value.
        /// </summary>
        private Point scaleMisureInverse(Point m)
        {
            float finestra_w = Convert.ToSingle(this.ActualWidth);
            float finestra_h = Convert.ToSingle(this.ActualHeight);

            float ratiofinestra = finestra_h / finestra_w;

            float bridge_w = Model.wizardBridge.GetBridgeDefinition().Width;

            float bridge_h = hbackfill + hstreet + hwheels + hVehicles;

            

            float ratio = bridge_h / bridge_w;

            float pavframe_w = 0f;

            if (ratio > ratiofinestra)
            {

                // Continuing the example above, pixel x 11.3 gives (11.3 − 200 + 188.7)·(530/200)
                // ≈ 0, which recovers model x 0.
                m = new Point( - pavframe_w + (m.X - finestra_w / 2f  + (bridge_w * finestra_h / bridge_h) / 2f)  * (bridge_h/finestra_h)
                    ,
                ( - m.Y +  finestra_h ) * (bridge_h / finestra_h));

               
            
            // se no scalo in base alla base
            }
            else
            {

                m = new Point(m.X * (bridge_w /finestra_w) - pavframe_w,

                 ( - m.Y +  finestra_h) * (bridge_w /finestra_w));

               
            }

            return m;

        }
        /// <summary>
        /// Fills and outlines a closed polygon. Lines go from points[0] through each following
        /// point, and a final segment returns to points[0]. Lists with fewer than two points draw
        /// nothing.
        /// </summary>
        private void renderPolygon(DrawingContext dc, List<Point> points, Brush fillColor, Pen outline)
        {
            if (points.Count > 1)
            {
                PathFigure myPathFigure = new PathFigure();
                myPathFigure.StartPoint = points[0];
                PathSegmentCollection myPathSegmentCollection = new PathSegmentCollection();
                for (int i = 1; i < points.Count; i++)
                {
                    myPathSegmentCollection.Add(new LineSegment(points[i], true));

                }
                myPathSegmentCollection.Add(new LineSegment(points[0], true));
                myPathFigure.Segments = myPathSegmentCollection;
                PathGeometry myPathGeometry = new PathGeometry();
                myPathGeometry.Figures.Add(myPathFigure);
                dc.DrawGeometry(fillColor, outline, myPathGeometry);
            }
        }
        /// <summary>
        /// Expects the four corners in getVehicleCorsia's order after scaling: bottom-left,
        /// bottom-right, top-right, top-left. Width is the bottom edge's x span. Height is bottom y
        /// minus top y, which is positive because pixel y grows downward. The image is stretched
        /// into that rectangle, anchored at the top-left corner points[3]. Images are loaded from
        /// the Images folder of the WpfStyle assembly.
        /// </summary>
        private void renderImage(DrawingContext dc, List<Point> points, String filename)
        {
            if (points.Count > 1)
            {

                BitmapImage bmp=new BitmapImage(new Uri("pack://application:,,,/WpfStyle;component/Images/" + filename));
                double w = bmp.Width;
                double h = bmp.Height;
                w = points[1].X-points[0].X;
                h = points[1].Y - points[2].Y;

                dc.DrawImage(bmp, new Rect(points[3].X, points[3].Y, w, h));
            }
        }
        private List<Point> getSpanPoints()
        {
            List<Point> m = new List<Point>();

            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();
            Abutment bridge_leftAbuttment = Model.wizardBridge.GetBridgeLeftAbutment();
            Span bridge_firstSpan = Model.wizardBridge.GetBridgeFirstSpan();

           

             
                            // Trapezoid below ground level. It is the full bridge width at y=0 and
                            // narrows to WidthTopPile, centred, at depth
                            // −getMaxHeigthElevations().
                            m.Add(new Point(bridge_definition.Width / 2f - bridge_definition.Width  / 2f, 0));
                            m.Add(new Point(bridge_definition.Width / 2f-bridge_definition.WidthTopPile/2f, -Model.wizardBridge.getMaxHeigthElevations()));
                            m.Add(new Point(bridge_definition.Width / 2f + bridge_definition.WidthTopPile/2f, -Model.wizardBridge.getMaxHeigthElevations()));
                            m.Add(new Point(bridge_definition.Width / 2f + bridge_definition.Width / 2f, 0));
                        

            

            return scaleMisure(m);
        }

        private List<Point> getAbutmentPoints()
        {
            List<Point> m = new List<Point>();

            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();
            Abutment bridge_leftAbuttment = Model.wizardBridge.GetBridgeLeftAbutment();
            Span bridge_firstSpan = Model.wizardBridge.GetBridgeFirstSpan();



            // Trapezoid for the left abutment. It is width W at depth −maxElevation and narrows to
            // w2, centred, a further H lower.
            m.Add(new Point((bridge_leftAbuttment.W / 2f - bridge_leftAbuttment.W / 2f), -Model.wizardBridge.getMaxHeigthElevations()));
            m.Add(new Point((bridge_leftAbuttment.W / 2f - bridge_leftAbuttment.w2 / 2f), -Model.wizardBridge.getMaxHeigthElevations()-bridge_leftAbuttment.H));
            m.Add(new Point((bridge_leftAbuttment.W / 2f + bridge_leftAbuttment.w2/2), -Model.wizardBridge.getMaxHeigthElevations()-bridge_leftAbuttment.H));
            m.Add(new Point((bridge_leftAbuttment.W / 2f + bridge_leftAbuttment.W/2), -Model.wizardBridge.getMaxHeigthElevations()));



            return scaleMisure(m);
        }

        private List<Point> getBridgeSectionCorsia(int index)
        {
            List<Point> m = new List<Point>();
            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();


            // Lane rectangle. It spans from x = calculateYCorsia(index) for the lane's Width, and
            // from the top of the backfill up to the street top plus the lane Height. Example:
            // start 300, width 350, height 20 gives x from 300 to 650 and y from 100 to 170 before
            // scaling.
            m.Add(new Point(bridge_definition.calculateYCorsia(index), hbackfill));
            m.Add(new Point(bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width, hbackfill));
            m.Add(new Point(bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width, hbackfill + hstreet + bridge_definition.wn[index].Height));
            m.Add(new Point(bridge_definition.calculateYCorsia(index) , hbackfill + hstreet + bridge_definition.wn[index].Height));

            return scaleMisure(m);
        }
        private List<Point> getBackfill()
        {
            List<Point> m = new List<Point>();

            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();


            // Backfill rectangle across the full bridge width, from y=0 up to hbackfill.
            m.Add(new Point(0, 0));
            m.Add(new Point(bridge_definition.Width, 0));
            m.Add(new Point(bridge_definition.Width, hbackfill ));
            m.Add(new Point(0, hbackfill ));

            return scaleMisure(m);
        }

        private void renderLine(DrawingContext dc, List<Point> points, Pen outline)
        {

            // Draws an open polyline from each point to the next. It does nothing for null, and
            // draws nothing for fewer than two points.
            if (points == null)
                return;
            for (int i = 0; i < points.Count - 1; i++)
            {
                dc.DrawLine(outline, points[i], points[i + 1]);
            }
        }
        private void renderTextCorsia(DrawingContext dc, int index, Brush brush)
            {

                BridgeDefinition db = Model.wizardBridge.GetBridgeDefinition();

                // Lane numbers are shown 1-based, so index 0 is labelled "1".
                FormattedText renderText = new FormattedText(
            Convert.ToString(index+1),
            System.Globalization.CultureInfo.CurrentCulture,
            FlowDirection.LeftToRight,
            new Typeface("Calibri"),
            15,
            brush);

                // Anchor is the lane centre minus the text width, at mid-slab height plus the text
                // height. After the y flip, this point becomes the text's top-left corner in
                // pixels.
                Point origine = scaleMisure(new Point(db.calculateYCorsia(index) + (db.wn[index].Width / 2) - renderText.Width, hbackfill + hstreet/2+ renderText.Height));
            
                dc.DrawText(renderText, origine);
            }

         /// <summary>
         /// Box centred on the lane midpoint, lVehicle wide, rising hVehicles above the lane
         /// surface (street top plus lane Height). The parameters hide the fields of the same name,
         /// so callers choose the size. Example: lane start 300, width 350, lVehicle 200 gives x
         /// from 375 to 575. The point order is the one renderImage relies on.
         /// </summary>
         private List<Point> getVehicleCorsia(int index, float lVehicle, float hVehicles)
        {
            List<Point> m = new List<Point>();
            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();
            float hElementoSopra = bridge_definition.wn[index].Height;

            m.Add(new Point(bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 - lVehicle / 2, hbackfill + hstreet +hElementoSopra ));
            m.Add(new Point(bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 + lVehicle / 2, hbackfill + hstreet + hElementoSopra ));
            m.Add(new Point(bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 + lVehicle / 2, hbackfill + hstreet + hElementoSopra + hVehicles));
            m.Add(new Point(bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 - lVehicle / 2, hbackfill + hstreet + hElementoSopra + hVehicles));

            return scaleMisure(m);
        }

         private List<Point> getWheelSX(int index)
        {
            List<Point> m = new List<Point>();
            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();


            // Left wheel box, from one to two lWheel in from the left end of the field-sized
            // vehicle footprint. It is hwheels high and sits on the street top, without the lane
            // Height.
            m.Add(new Point(lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 - lVehicle / 2, hbackfill + hstreet));
            m.Add(new Point(2 * lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 - lVehicle / 2, hbackfill + hstreet));
            m.Add(new Point(2 * lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 - lVehicle / 2, hbackfill + hstreet + hwheels));
            m.Add(new Point(lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 - lVehicle / 2, hbackfill + hstreet + hwheels));


            return scaleMisure(m);
        }
        private List<Point> getWheelDX(int index)
        {
            List<Point> m = new List<Point>();
            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();

            // Mirror of the left wheel: from two to one lWheel in from the right end of the
            // vehicle footprint.
            m.Add(new Point(-2 * lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 + lVehicle / 2,
                hbackfill + hstreet));
            m.Add(new Point(-lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 + lVehicle / 2, hbackfill + hstreet));
            m.Add(new Point(-lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 + lVehicle / 2, hbackfill + hstreet + hwheels));
            m.Add(new Point(-2 * lWheel + bridge_definition.calculateYCorsia(index) + bridge_definition.wn[index].Width / 2 + lVehicle / 2,
                hbackfill + hstreet + hwheels));

            return scaleMisure(m);
        }
        
        private List<Point> getGuardRailSX(float spessore)
        {
            List<Point> m = new List<Point>();


            // Left guardrail: spessore wide and hguardrail high, starting at model x 0.
            m.Add(new Point(0, 0));
            m.Add(new Point(spessore, 0));
            m.Add(new Point(spessore, hguardrail));
            m.Add(new Point(0, hguardrail));

            return scaleMisure(m);
        }

        private List<Point> getGuardRailDX(float spessore)
        {
            List<Point> m = new List<Point>();

            BridgeDefinition bridge_definition = Model.wizardBridge.GetBridgeDefinition();

            // Right guardrail starts at the bridge width and extends spessore beyond it.
            m.Add(new Point(bridge_definition.Width, 0));
            m.Add(new Point(bridge_definition.Width +spessore , 0));
            m.Add(new Point(bridge_definition.Width +spessore, hguardrail));
            m.Add(new Point(bridge_definition.Width, hguardrail));

            return scaleMisure(m);
        }

        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            double fx = e.GetPosition(this).X;
            double fy = e.GetPosition(this).Y;
            
            // fisico
            Point p = new Point(fx, fy);
            // Converts the click to model units so it can be compared with the model's abscissa
            // list. Only X is used.
            p = scaleMisureInverse(p);


            List<double> lstAscissa= Model.wizardBridge.GetBridgeDefinition().GetAbscissa();
            // Raises the event for each i whose interval (lstAscissa[i], lstAscissa[i+1]) strictly
            // contains the click. A click exactly on a boundary, or outside the list's range,
            // raises nothing. The highlight does not move until setSelectedIndex is called.
            for (int i = 0; i < lstAscissa.Count - 1; i++)
            {
                if (p.X > lstAscissa[i] && p.X < lstAscissa[i + 1])
                {
                    Raise_SelectedElementEvent(i);                   
                }

            }
        }

        /// <summary>
        /// Carries the index of the element picked by a double-click.
        /// </summary>
        public class SelectedElementEventArgs : EventArgs
        {
            public SelectedElementEventArgs(int s)
            {
                this.SelectedItem = s;
            }
            public int SelectedItem { get; set; }


        }
        public delegate void SelectedElementEventHandler(object sender, SelectedElementEventArgs e);
    }
    
}
