using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace SectionBuilderUI
{
    /// <summary>
    /// Section builder: the outline of a cross-section given by its vertices (y, z), drawn, with
    /// its area, centroid and second moments about the centroidal axes.
    /// </summary>
    public class MainSectionBuilder : Form
    {
        /// <summary>Properties of a polygonal section.</summary>
        public struct SectionProperties
        {
            public double Area, Yg, Zg, Iy, Iz, Iyz;
        }

        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Left, Width = 220, AllowUserToAddRows = true };
        readonly PictureBox picture = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.White };
        readonly Label result = new Label { Dock = DockStyle.Bottom, Height = 60 };

        public MainSectionBuilder()
        {
            Text = UtilityLibrary.Software.NameHiStrA + " - Section builder";
            Size = new Size(700, 450);
            grid.Columns.Add("Y", "y [cm]");
            grid.Columns.Add("Z", "z [cm]");
            foreach (var p in new[] { new PointF(0, 0), new PointF(30, 0), new PointF(30, 50), new PointF(0, 50) })
                grid.Rows.Add(p.X.ToString(CultureInfo.CurrentCulture), p.Y.ToString(CultureInfo.CurrentCulture));
            grid.CellValueChanged += (s, e) => Rebuild();
            grid.RowsRemoved += (s, e) => Rebuild();
            picture.Paint += Picture_Paint;
            Controls.Add(picture);
            Controls.Add(grid);
            Controls.Add(result);
            Rebuild();
        }

        List<PointF> Outline()
        {
            var points = new List<PointF>();
            // Rows with an empty or unparsable cell are skipped, including the grid's new-row
            // placeholder.
            foreach (DataGridViewRow r in grid.Rows)
                if (float.TryParse(Convert.ToString(r.Cells[0].Value), NumberStyles.Float, CultureInfo.CurrentCulture, out float y)
                    && float.TryParse(Convert.ToString(r.Cells[1].Value), NumberStyles.Float, CultureInfo.CurrentCulture, out float z))
                    points.Add(new PointF(y, z));
            return points;
        }

        void Rebuild()
        {
            List<PointF> p = Outline();
            SectionProperties s = Compute(p);
            result.Text = p.Count < 3 ? "At least three vertices" : string.Format(CultureInfo.CurrentCulture,
                "A = {0:0.##} cm²   G = ({1:0.##}, {2:0.##}) cm\nIy = {3:0.##} cm⁴   Iz = {4:0.##} cm⁴   Iyz = {5:0.##} cm⁴", s.Area, s.Yg, s.Zg, s.Iy, s.Iz, s.Iyz);
            picture.Invalidate();
        }

        void Picture_Paint(object sender, PaintEventArgs e)
        {
            List<PointF> p = Outline();
            if (p.Count < 3)
                return;
            float minY = p.Min(o => o.X), maxY = p.Max(o => o.X), minZ = p.Min(o => o.Y), maxZ = p.Max(o => o.Y);
            // The 0.9 factor leaves a 5% margin on each side. The 1e-6 floor avoids dividing by
            // zero when every vertex shares the same y or the same z.
            float scale = 0.9f * Math.Min(picture.Width / Math.Max(1e-6f, maxY - minY), picture.Height / Math.Max(1e-6f, maxZ - minZ));
            // z is subtracted because screen coordinates grow downward.
            PointF[] screen = p.Select(o => new PointF(picture.Width * 0.05f + (o.X - minY) * scale, picture.Height * 0.95f - (o.Y - minZ) * scale)).ToArray();
            using (var brush = new SolidBrush(Color.LightGray))
                e.Graphics.FillPolygon(brush, screen);
            e.Graphics.DrawPolygon(Pens.Black, screen);
        }

        /// <summary>
        /// Area, centroid and second moments about the centroid of the polygon (vertices in
        /// order, either way round), from the sums over its edges.
        /// </summary>
        public static SectionProperties Compute(IList<PointF> p)
        {
            double a = 0, sy = 0, sz = 0, iyy = 0, izz = 0, iyz = 0;
            for (int i = 0; i < p.Count; i++)
            {
                // The modulo wraps the last vertex back to the first, so the closing edge is
                // summed too and the outline need not repeat its first point.
                double y0 = p[i].X, z0 = p[i].Y, y1 = p[(i + 1) % p.Count].X, z1 = p[(i + 1) % p.Count].Y;
                // c is twice the signed area of the triangle formed by the origin and this edge.
                // It is positive when the vertices run counter-clockwise in the (y, z) axes. For
                // the default 30 x 50 rectangle the sum gives a = 1500.
                double c = y0 * z1 - y1 * z0;
                a += c / 2;
                sy += (y0 + y1) * c / 6;
                sz += (z0 + z1) * c / 6;
                iyy += (z0 * z0 + z0 * z1 + z1 * z1) * c / 12;
                izz += (y0 * y0 + y0 * y1 + y1 * y1) * c / 12;
                iyz += (y0 * z1 + 2 * y0 * z0 + 2 * y1 * z1 + y1 * z0) * c / 24;
            }
            // Fewer than three vertices, an empty list or collinear vertices give a zero area; all
            // properties are then returned as zero, which avoids dividing by it.
            if (a == 0)
                return new SectionProperties();
            // The centroid uses the signed area, so the winding cancels. The sign then makes the
            // moments positive either way round. By the parallel-axis rule, the 30 x 50 rectangle
            // has Iy = 1,250,000 - 1500·25² = 312,500 cm⁴ and Iz = 112,500 cm⁴.
            double yg = sy / a, zg = sz / a, sign = Math.Sign(a);
            return new SectionProperties
            {
                Area = Math.Abs(a), Yg = yg, Zg = zg,
                Iy = sign * (iyy - a * zg * zg), Iz = sign * (izz - a * yg * yg), Iyz = sign * (iyz - a * yg * zg)
            };
        }
    }
}
